/*
 * Builds a list of offset rows in two parallel lists and hands both to PARALELISMO.Offset_Variavel
 * when OK is pressed. Each press of + appends one entry to OFFSETS, one to TIPOS and one line to
 * the list box, so index i matches across all three. Pressing OK with no rows passes two empty
 * lists, and Cancel passes nothing.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace MELROVAN
{
    /// <summary>
    /// Variable offsets, opened by k0754r14531: rows of a count (QTD), a spacing (ESP) and a kind, PLANTIO or
    /// COLHEITA, marked (R) when repeated in every pass, for PARALELISMO.Offset_Variavel.
    /// </summary>
    public class OFFSET_VARIAVEL : Form
    {
        private Label lblQTD;
        private Label lblESP;
        private NumericUpDown nrQTD;
        private NumericUpDown nrESP;
        private ComboBox cbTipo;
        private CheckBox chkRepetir;
        private Button btnAdicionar;
        private ListBox lstLinhas;
        private Button btnOK;
        private Button btnCancelar;

        public OFFSET_VARIAVEL()
        {
            InitializeComponent();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            base.DialogResult = DialogResult.OK;
            Hide();
            Close();
            PARALELISMO.Offset_Variavel(OFFSETS, TIPOS);
        }

        private List<List<double>> OFFSETS = new List<List<double>>();
        private List<string> TIPOS = new List<string>();

        private void btnAdicionar_Click(object sender, EventArgs e)
        {
            OFFSETS.Add(new List<double> { Convert.ToDouble(nrQTD.Value), Convert.ToDouble(nrESP.Value) });
            // Example: QTD 2, ESP 3 and PLANTIO with (R) checked store {2, 3} and "PLANTIO (R)",
            // while the unchecked box gives "PLANTIO (x)".
            TIPOS.Add(cbTipo.Text + (chkRepetir.Checked ? " (R)" : " (x)"));
            lstLinhas.Items.Add(nrQTD.Value.ToString("0") + " x " + nrESP.Value.ToString("0.00") + " " + TIPOS[TIPOS.Count - 1]);
        }

        private void InitializeComponent()
        {
            this.lblQTD = new System.Windows.Forms.Label();
            this.lblESP = new System.Windows.Forms.Label();
            this.nrQTD = new System.Windows.Forms.NumericUpDown();
            this.nrESP = new System.Windows.Forms.NumericUpDown();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancelar = new System.Windows.Forms.Button();
            this.lblQTD.Location = new System.Drawing.Point(12, 14); this.lblQTD.Text = "QTD"; this.lblQTD.AutoSize = true;
            this.nrQTD.Location = new System.Drawing.Point(110, 12); this.nrQTD.Name = "nrQTD"; this.nrQTD.DecimalPlaces = 2; this.nrQTD.Minimum = 1; this.nrQTD.Maximum = 1000; this.nrQTD.Value = 1;
            this.lblESP.Location = new System.Drawing.Point(12, 40); this.lblESP.Text = "ESP"; this.lblESP.AutoSize = true;
            this.nrESP.Location = new System.Drawing.Point(110, 38); this.nrESP.Name = "nrESP"; this.nrESP.DecimalPlaces = 2; this.nrESP.Minimum = 0; this.nrESP.Maximum = 100000; this.nrESP.Value = 3;
            this.cbTipo = new System.Windows.Forms.ComboBox();
            this.chkRepetir = new System.Windows.Forms.CheckBox();
            this.btnAdicionar = new System.Windows.Forms.Button();
            this.lstLinhas = new System.Windows.Forms.ListBox();
            this.cbTipo.Location = new System.Drawing.Point(12, 64); this.cbTipo.Name = "cbTipo"; this.cbTipo.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbTipo.Items.AddRange(new object[] { "PLANTIO", "COLHEITA" }); this.cbTipo.SelectedIndex = 0;
            this.chkRepetir.Location = new System.Drawing.Point(140, 64); this.chkRepetir.Name = "chkRepetir"; this.chkRepetir.Text = "(R)"; this.chkRepetir.AutoSize = true;
            this.btnAdicionar.Location = new System.Drawing.Point(12, 64 + 28); this.btnAdicionar.Name = "btnAdicionar"; this.btnAdicionar.Text = "+";
            this.btnAdicionar.Click += new System.EventHandler(this.btnAdicionar_Click);
            this.lstLinhas.Location = new System.Drawing.Point(12, 64 + 56); this.lstLinhas.Name = "lstLinhas"; this.lstLinhas.Size = new System.Drawing.Size(226, 95);
            this.btnOK.Location = new System.Drawing.Point(12, 229); this.btnOK.Name = "btnOK"; this.btnOK.Text = "OK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            this.btnCancelar.Location = new System.Drawing.Point(130, 229); this.btnCancelar.Name = "btnCancelar"; this.btnCancelar.Text = "Cancel";
            this.btnCancelar.DialogResult = DialogResult.Cancel;
            this.CancelButton = this.btnCancelar;
            this.ClientSize = new System.Drawing.Size(250, 264);
            this.Controls.AddRange(new Control[] { lblQTD, lblESP, nrQTD, nrESP, cbTipo, chkRepetir, btnAdicionar, lstLinhas, btnOK, btnCancelar });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Name = "OFFSET_VARIAVEL";
            this.Text = "OFFSET_VARIAVEL";
        }
    }
}
