using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Globalization;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.ApplicationServices;

using acApp = Autodesk.AutoCAD.ApplicationServices.Application;
using DotSpatial.Data;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.EditorInput;
using AGK_Translation_Loader;

namespace MELROVAN
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void paletas_SelectedIndexChanged(object sender, EventArgs e)
        {

            try
            {
                Globais.LPaletaCores.Clear();
                List<List<int>> l1 = new List<List<int>>();
                // The palette name picks a text file. Each line must hold at least three
                // comma-separated integers (red, green, blue). A short or non-numeric line throws
                // into the empty catch, leaving LPaletaCores empty and the controls untouched.
                if (System.IO.File.Exists("c:\\teltano\\agrocad\\config\\palettes\\" + paletas.Text + ".txt"))
                {
                    string line;
                    // Read the file line by line.
                    System.IO.StreamReader file1 = new System.IO.StreamReader("c:\\teltano\\agrocad\\config\\palettes\\" + paletas.Text + ".txt");
                    while ((line = file1.ReadLine()) != null)
                    {
                        string[] valores = line.Split(',');

                        l1.Add(new List<int> { Convert.ToInt32(valores[0]), Convert.ToInt32(valores[1]), Convert.ToInt32(valores[2]) });
                    }
                    file1.Close();
                    // After the Clear above, the list holds only this palette, so index 0 below is
                    // the file just read.
                    Globais.LPaletaCores.Add(l1);
                    // The number of breaks can never exceed the number of colours in the palette.
                    this.numQuebras.Maximum = l1.Count;
                    if (this.numQuebras.Value >= l1.Count)
                    {
                        this.numQuebras.Value = l1.Count;
                    }
                    Globais.EstaPaleta = Globais.LPaletaCores[0];

                    // Ranges are recomputed only once data has been read. METODO 0 to 3 select the
                    // fixed methods; any other value falls back to custom ranges.
                    if (Globais.LD.Count > 0)
                    {
                        switch (Globais.METODO)
                        {
                            case 0:
                                this.Calcula_faixas_iguais();
                                break;
                            case 1:
                                this.Calcula_quebras_naturais();
                                break;
                            case 2:
                                this.Calcula_faixas_discretas();
                                break;
                            case 3:
                                this.Calcula_por_desvios();
                                break;
                            default:
                                this.Calcula_customizadas();
                                break;
                        }
                    }

                }
                else
                    MessageBox.Show(I18n.TXT("@f1_string14"));
                // These controls are enabled whether or not the palette file was found.
                this.btnCarregar.Enabled = true;
                lcampos.Enabled = true;
                dataDE.Enabled = true;
                dataATE.Enabled = true;
                btnFiltraDatas.Enabled = true;
                // The discrete method (2) leaves the range-tuning controls as they were.
                if (Globais.METODO != 2)
                {
                    txtArestaMax.Enabled = true;
                    OUT_MIN.Enabled = true;
                    OUT_MAX.Enabled = true;
                    this.btnIC.Enabled = true;
                    this.btnQN.Enabled = true;
                    this.btnFC.Enabled = true;
                    this.btnDV.Enabled = true;
                    vAlvo.Enabled = true;
                    tolMais.Enabled = true;
                    tolMenos.Enabled = true;
                    numQuebras.Enabled = true;
                    txtFaixas.Enabled = true;
                    paletas.Enabled = true;
                    chkInverter.Enabled = true;
                    chkAjustar.Enabled = true;
                }
                lv.Enabled = true;
                this.btnGMT.Enabled = true;

            }
            catch
            {
            }

        }

        private void numericUpDown1_ValueChanged(object sender, EventArgs e)
        {
            // The reading step is kept at 1 or more because it is used as a divisor and as the
            // loop increment when dates are read.
            if (passoLei.Value == 0)
            {
                passoLei.Value = 1;
            }

            Globais.PassoLeitura = Convert.ToInt32(passoLei.Value);
        }

        private void numQuebras_ValueChanged(object sender, EventArgs e)
        {
            // Zero breaks is not allowed; 3 is put in its place.
            if (numQuebras.Value == 0)
            {
                numQuebras.Value = 3;
            }
        }

        private void txtArestaMax_ValueChanged(object sender, EventArgs e)
        {
            Globais.maxAresta = Convert.ToDouble(txtArestaMax.Value);
        }

        private void button5_Click(object sender, EventArgs e)
        {
            if (chkAjustar.Checked)
            {
                // Commas become dots so decimals can be typed either way; semicolons separate the
                // range values.
                string testt = txtFaixas.Text.Replace(",", ".");

                double num = 0d;


                // Relies on LINQ running Where and Select on each element in turn, so num still
                // holds the value just parsed when Select reads it. Tokens that fail to parse are
                // dropped, not zeroed.
                double[] arrResult = testt.Split(';').Where(item => Double.TryParse(item, out num)).Select(i => num).ToArray();


                // The sort matters only for the count below, since the sorted array is not kept.
                Array.Sort(arrResult);
                Globais.FATAJU = Convert.ToInt16(Math.Truncate(Convert.ToDouble(Globais.EstaPaleta.Count() / Math.Max(1, arrResult.Count()))));

            }

            Calcula_customizadas();
            this.btnCarregar.Enabled = true;
            lcampos.Enabled = true;
            OUT_MIN.Enabled = true;
            OUT_MAX.Enabled = true;
            txtArestaMax.Enabled = true;
            dataDE.Enabled = true;
            dataATE.Enabled = true;
            btnFiltraDatas.Enabled = true;
            this.btnIC.Enabled = true;
            this.btnQN.Enabled = true;
            this.btnFC.Enabled = true;
            this.btnDV.Enabled = true;
            vAlvo.Enabled = true;
            tolMais.Enabled = true;
            tolMenos.Enabled = true;
            numQuebras.Enabled = true;
            txtFaixas.Enabled = true;
            paletas.Enabled = true;
            // After custom ranges are computed, the invert and adjust options, the range list and
            // btnGMT are disabled.
            chkInverter.Enabled = false;
            chkAjustar.Enabled = false;
            lv.Enabled = false;
            this.btnGMT.Enabled = false;
        }

        private void txtFaixas_TextChanged(object sender, EventArgs e)
        {



        }

        private void txtMin_TextChanged(object sender, EventArgs e)
        {

        }

        private void txtMessage_Click(object sender, EventArgs e)
        {

        }

        private void btnCarregar_Click(object sender, EventArgs e)
        {

            if (System.IO.File.Exists(nomeArq.Text))
            {

                txtMessage.Text = I18n.TXT("@f1_string15");
                txtMessage.Update();
                Cursor.Current = Cursors.WaitCursor;
                lcampos.Items.Clear();
                barraCampos.Value = 0;
                txtMin.Clear();
                txtMax.Clear();
                txtMed.Clear();
                txtQtd.Clear();
                lv.Items.Clear();
                lv.Columns.Clear();


                Globais.fs = new FeatureSet();
                Globais.fs = FeatureSet.Open(nomeArq.Text);

                //busca campos para depois popular os dropdwon
                List<int> campos = new List<int>();
                List<string> campoOrigem = new List<string>();
                for (int i = 0; i < Globais.fs.GetColumns().Count(); i++)
                {
                    campos.Add(i);
                    campoOrigem.Add(Globais.fs.GetColumns()[i].ColumnName.ToString());
                    lcampos.Items.Add(Globais.fs.GetColumns()[i].Caption.ToString().ToUpper());
                    // Only text columns are offered as date fields, because dates are parsed from
                    // their string form.
                    if (Globais.fs.GetColumns()[i].DataType.ToString() == "System.String")
                    {
                        campoData.Items.Add(Globais.fs.GetColumns()[i].Caption.ToString().ToUpper());
                    }
                }
                rbConectado.Enabled = false;
                rbDireto.Enabled = false;
                rbInterpolado.Enabled = false;



                txtMessage.Text = "";
                txtMessage.Update();
                Cursor.Current = Cursors.Default;

                passoLei.Enabled = true;
                this.btnCarregar.Enabled = true;
                lcampos.Enabled = true;

                // Loading a file disables the classing, colouring and date controls, so nothing
                // computed for the previous data can be used with the new file.
                OUT_MIN.Enabled = false;
                OUT_MAX.Enabled = false;
                txtArestaMax.Enabled = false;
                dataDE.Enabled = false;
                dataATE.Enabled = false;
                btnFiltraDatas.Enabled = false;
                this.btnIC.Enabled = false;
                this.btnQN.Enabled = false;
                this.btnFC.Enabled = false;
                this.btnDV.Enabled = false;
                vAlvo.Enabled = false;
                tolMais.Enabled = false;
                tolMenos.Enabled = false;
                numQuebras.Enabled = false;
                txtFaixas.Enabled = false;
                paletas.Enabled = false;
                chkInverter.Enabled = false;
                chkAjustar.Enabled = false;
                lv.Enabled = false;
                this.btnStats.Enabled = false;
                this.btnGMT.Enabled = false;
                btnFiltraDatas.Enabled = false;
                dataDE.Enabled = false;
                dataATE.Enabled = false;
                chkFiltroTemp.Enabled = false;
                campoData.Enabled = false;
                btnDis.Enabled = false;

                string _title = Globais.fs.FeatureType.ToString();
                // Only Point and Polygon set TipoGeom; any other feature type leaves the previous
                // value in place.
                switch (_title)
                {
                    case "Point":
                        Globais.TipoGeom = "Pontos";
                        break;
                    case "Polygon":
                        Globais.TipoGeom = "Poligonos";
                        break;
                }
                this.lblGeometria.Text = Globais.fs.FeatureType.ToString().ToUpper();


            }
            else
            {
                MessageBox.Show(I18n.TXT("@f1_string16"));
            }

        }

        private void label10_Click(object sender, EventArgs e)
        {

        }

        private void label1_Click_1(object sender, EventArgs e)
        {

        }

        private void btnDesvio_Click(object sender, EventArgs e)
        {
            if (chkAjustar.Checked)
            {
                // The same integer division against the break count: 12 colours over 5 breaks
                // gives 2. numQuebras_ValueChanged keeps the divisor from staying at zero.
                Globais.FATAJU = Convert.ToInt16(Math.Truncate(Convert.ToDouble(Globais.EstaPaleta.Count() / Convert.ToInt16(this.numQuebras.Value))));

            }
            Calcula_por_desvios();

            passoLei.Enabled = true;
            this.btnCarregar.Enabled = true;
            lcampos.Enabled = true;
            OUT_MIN.Enabled = true;
            OUT_MAX.Enabled = true;
            txtArestaMax.Enabled = true;
            dataDE.Enabled = true;
            dataATE.Enabled = true;
            btnFiltraDatas.Enabled = true;
            this.btnIC.Enabled = true;
            this.btnQN.Enabled = true;
            this.btnFC.Enabled = true;
            this.btnDV.Enabled = true;
            vAlvo.Enabled = true;
            tolMais.Enabled = true;
            tolMenos.Enabled = true;
            numQuebras.Enabled = true;
            txtFaixas.Enabled = true;
            paletas.Enabled = true;
            chkInverter.Enabled = false;
            chkAjustar.Enabled = false;
            lv.Enabled = true;
            this.btnGMT.Enabled = true;

        }

        private void chkFiltroTemp_CheckedChanged(object sender, EventArgs e)
        {

        }

        private void campoData_SelectedIndexChanged(object sender, EventArgs e)
        {
            double j = 0.0;
            DateTime dataMIN = DateTime.Now;
            // The minimum starts at now and the maximum at 1900, so parsed dates move them inward.
            // If no row parses, the pickers receive now and 1900.
            DateTime dataMAX = DateTime.ParseExact("01/01/1900", "d", CultureInfo.InvariantCulture);
            DateTime aux = DateTime.Now;

            // The progress bar maximum is reassigned on every loop test to the row count; every
            // PassoLeitura-th row is read. For example, 1000 rows with a step of 10 read 100 rows.
            for (int i = 0; i < (barraCampos.Maximum = Globais.fs.DataTable.Rows.Count); i += Globais.PassoLeitura)
            {
                barraCampos.Value = i;
                barraCampos.Update();
                if (Globais.fs.DataTable.Rows[i][campoData.Text] != null)
                {

                    try
                    {
                        string[] formats_brasil = { "d", "dd/MM/yyyy", "dd/M/yyyy", "yyyyMMdd", "M/d/yyyy h:mm:ss tt", "M/d/yyyy h:mm tt",
                "MM/dd/yyyy hh:mm:ss", "M/d/yyyy h:mm:ss", "M/d/yyyy hh:mm tt", "M/d/yyyy hh tt", "M/d/yyyy h:mm", "M/d/yyyy h:mm",
                    "MM/dd/yyyy hh:mm", "M/dd/yyyy hh:mm" };
                        // Parsing uses pt-BR, where "d" means dd/MM/yyyy. Rows matching none of
                        // the formats are skipped without counting as errors.
                        if (DateTime.TryParseExact(Globais.fs.DataTable.Rows[i][campoData.Text].ToString(), formats_brasil, new CultureInfo("pt-BR"), DateTimeStyles.None, out aux))
                        {
                            if (DateTime.Compare(aux, dataMIN) < 0)
                            {
                                dataMIN = aux;
                            }
                            if (DateTime.Compare(aux, dataMAX) > 0)
                            {
                                dataMAX = aux;
                            }

                            // Dates are appended; this handler never clears LDATAS.
                            Globais.LDATAS.Add(aux);
                        }


                    }
                    catch
                    {
                        j++;
                    }

                }
            }
            dataDE.Value = dataMIN;
            dataATE.Value = dataMAX;
            btnFiltraDatas.Enabled = true;
            dataDE.Enabled = true;
            dataATE.Enabled = true;
            chkFiltroTemp.Enabled = true;


        }

        private void rbDireto_CheckedChanged(object sender, EventArgs e)
        {
            if (rbDireto.Checked)
            {
                txtArestaMax.Enabled = false;
            }
        }

        private void rbConectado_CheckedChanged(object sender, EventArgs e)
        {
            if (rbConectado.Checked)
            {
                txtArestaMax.Enabled = true;
            }
        }

        private void rbInterpolado_CheckedChanged(object sender, EventArgs e)
        {
            if (rbInterpolado.Checked)
            {
                txtArestaMax.Enabled = true;
            }
        }

        private void btnDis_Click(object sender, EventArgs e)
        {
            // The list is emptied first, so discrete ranges do not mix with rows from an earlier
            // method.
            lv.Clear();
            lv.Columns.Clear();
            Calcula_faixas_discretas();
            chkInverter.Enabled = false;
            chkAjustar.Enabled = false;
            lv.Enabled = false;
            this.btnGMT.Enabled = false;

        }

        private void lv_DoubleClick(object sender, EventArgs e)
        {

        }

        private void lv_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // Get the information about where the mouse was double-clicked.
            ListViewHitTestInfo info = lv.HitTest(e.X, e.Y);

            int itemIndex = info.Item.Index;
            int subItemIndex = info.Item.SubItems.IndexOf(info.SubItem);

            // Determine what item was double-clicked; none beyond the last column.
            string selectedText = info.SubItem?.Text;

            // Sub-item 3 holds the range colour. Only its background is changed, and other columns
            // ignore the double-click.
            if (subItemIndex == 3)
            {
                var dialog = new System.Windows.Forms.ColorDialog();

                dialog.SolidColorOnly = true;
                dialog.FullOpen = true;
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    this.lv.Items[info.Item.Index].SubItems[3].BackColor = dialog.Color;
                }
            }
        }

        private void barraCampos_Click(object sender, EventArgs e)
        {

        }
    }
}
