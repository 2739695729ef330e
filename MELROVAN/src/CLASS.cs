using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Colors;
using Teltano.GeoAPI;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Windows;
using System.IO;
using System.Linq;
using AGE;
using AGK_Translation_Loader;
using DotSpatial.Projections;
using Autodesk.AutoCAD.Runtime;

namespace MELROVAN
{
    public partial class CLASS : Form
    {
        public CLASS()
        {
            // Texts are replaced after InitializeComponent, which would otherwise overwrite them
            // with the designer defaults.
            InitializeComponent();

            this.Text = I18n.TXT("@CLASS_CLASS");
            label1.Text = I18n.TXT("@CLASS_label1");
            label2.Text = I18n.TXT("@CLASS_label2");
            label3.Text = I18n.TXT("@CLASS_label3");
            label4.Text = I18n.TXT("@CLASS_label4");

            btnSair.Text = I18n.TXT("@CLASS_btnSair");
            button1.Text = I18n.TXT("@CLASS_button1");
            button1.Text = I18n.TXT("@CLASS_button1");
            button2.Text = I18n.TXT("@CLASS_button2");
            btnLayers.Text = I18n.TXT("@CLASS_btnLayers");
            button3.Text = I18n.TXT("@CLASS_button3");
            button4.Text = I18n.TXT("@CLASS_button4");
            label6.Text = I18n.TXT("@CLASS_label6");

            groupBox1.Text = I18n.TXT("@CLASS_groupBox1");
            groupBox2.Text = I18n.TXT("@CLASS_groupBox2");

            btnNome.Text = I18n.TXT("@CLASS_btnNome");
            btnGrupo.Text = I18n.TXT("@CLASS_btnGrupo");
            btnGleba.Text = I18n.TXT("@CLASS_btnGleba");
            btnLimpar.Text = I18n.TXT("@CLASS_btnLimpar");
            btnTipo.Text = I18n.TXT("@CLASS_btnTipo");
            btnCFT.Text = I18n.TXT("@CLASS_btnCFT");

            tabPage1.Text = I18n.TXT("@CLASS_tabPage1");
            grpCritLay.Text = I18n.TXT("@CLASS_grpCritLay");
            button11.Text = I18n.TXT("@CLASS_button11");
            button10.Text = I18n.TXT("@CLASS_button10");
            button9.Text = I18n.TXT("@CLASS_button9");
            button8.Text = I18n.TXT("@CLASS_button8");
            button7.Text = I18n.TXT("@CLASS_button7");
            button6.Text = I18n.TXT("@CLASS_button6");
            button5.Text = I18n.TXT("@CLASS_button5");

            tabPage2.Text = I18n.TXT("@CLASS_tabPage2");
            btnLegenda.Text = I18n.TXT("@CLASS_btnLegenda");
            btnReconhecer.Text = I18n.TXT("@CLASS_btnReconhecer");

            tabPage3.Text = I18n.TXT("@CLASS_tabPage3");
            grpLimSel.Text = I18n.TXT("@CLASS_grpLimSel");
            chkLimQtd.Text = I18n.TXT("@CLASS_chkLimQtd");
            chkLimTam.Text = I18n.TXT("@CLASS_chkLimTam");
            chkLimVer.Text = I18n.TXT("@CLASS_chkLimVer");
            btnClaDiv.Text = I18n.TXT("@CLASS_btnClaDiv");
        }

        private void CLASS_Load(object sender, EventArgs e)
        {
            // LIDX and LGRUPOS must exist before monta_lv_classificacao runs, because it looks up
            // rows in both.
            LIDX = new List<int>();

            List<string> lista = LayersToList();
            cbLayers.Items.Clear();
            foreach (string i in lista)
            {
                cbLayers.Items.Add(i);
            }
            if (cbLayers.Items.Count > 0)
            {
                cbLayers.SelectedIndex = 0;
            }


            // The layer transfer controls start disabled even when layers were found.
            btnLayers.Enabled = false;
            cbLayers.Enabled = false;

            cbTipo.Items.Clear();
            cbTipo.Items.Add(I18n.TXT("@CLASS_string1"));
            cbTipo.Items.Add(I18n.TXT("@CLASS_string2"));
            cbTipo.Items.Add(I18n.TXT("@CLASS_string3"));
            cbTipo.Items.Add(I18n.TXT("@CLASS_string4"));
            cbTipo.Items.Add(I18n.TXT("@CLASS_string5"));
            cbTipo.Items.Add(I18n.TXT("@CLASS_string6"));
            cbTipo.Items.Add(I18n.TXT("@CLASS_string7"));
            cbTipo.Items.Add(I18n.TXT("@CLASS_string8"));
            cbTipo.Items.Add(I18n.TXT("@CLASS_string9"));
            // Selecting the first type replaces the designer placeholder text.
            cbTipo.SelectedIndex = 0;


            // NumericUpDown throws when Value falls outside Minimum and Maximum. Stored values
            // must fit 256 to 32700 for both counts and 500 to 90000 for vertices. They must also
            // be numeric text, or Convert.ToDecimal throws.
            nrLimQtd.Value = Convert.ToDecimal(AGE.SYNOREL.AGE_GETKEY("KLA_01", "2000"));
            nrLimTam.Value = Convert.ToDecimal(AGE.SYNOREL.AGE_GETKEY("KLA_02", "1024"));
            nrLimVer.Value = Convert.ToDecimal(AGE.SYNOREL.AGE_GETKEY("KLA_03", "10000"));
            // Only the stored text "1" turns a limit on; any other value leaves it off.
            if (AGE.SYNOREL.AGE_GETKEY("KLA_04", "0") == "1")
            {
                chkLimQtd.Checked = true;
            }
            else
            {
                chkLimQtd.Checked = false;
            }
            if (AGE.SYNOREL.AGE_GETKEY("KLA_05", "0") == "1")
            {
                chkLimTam.Checked = true;
            }
            else
            {
                chkLimTam.Checked = false;
            }
            if (AGE.SYNOREL.AGE_GETKEY("KLA_06", "0") == "1")
            {
                chkLimVer.Checked = true;
            }
            else
            {
                chkLimVer.Checked = false;
            }
            // Classification by limits is offered only when at least one limit is on.
            if (chkLimQtd.Checked || chkLimTam.Checked || chkLimVer.Checked)
            {
                btnClaDiv.Enabled = true;
            }
            else
            {
                btnClaDiv.Enabled = false;
            }
            // Each numeric box is editable only while its checkbox is on.
            if (chkLimQtd.Checked)
            {
                nrLimQtd.Enabled = true;
            }
            else
            {
                nrLimQtd.Enabled = false;
            }
            if (chkLimTam.Checked)
            {
                nrLimTam.Enabled = true;
            }
            else
            {
                nrLimTam.Enabled = false;
            }
            if (chkLimVer.Checked)
            {
                nrLimVer.Enabled = true;
            }
            else
            {
                nrLimVer.Enabled = false;
            }

            LGRUPOS = new List<GRUPOS_CLA>();


            // The file is read again, as in the field initializer, so the expansion below always
            // starts from the file and never from an array that is already expanded.
            PALETA_CORES = System.IO.File.ReadAllLines(@"c:\teltano\agrocad\config\COLORS_CFF.txt");

            List<string> PALAUX = null;
            PALAUX = PALETA_CORES.ToList();

            List<string> PALGAP = PALETA_CORES.ToList();
            // The palette keeps one original copy and gains ten more, so it repeats 11 times. A
            // 20-line file gives 220 entries, and therefore 220 rows in lvGrupos.
            for (int i = 0; i < 10; i++)
            {
                PALAUX.AddRange(PALGAP);
            }
            PALETA_CORES = PALAUX.ToArray();
            // AutoCAD rejects xdata whose application name is not in the RegApp table, so these
            // names are added before any group work.
            AddRegAppTableRecord("AGKGROUP");
            AddRegAppTableRecord("AGKEXPORT");
            monta_lv_classificacao();
            monta_CFT();
        }

        public void monta_CFT()
        {
            string[] arqs = System.IO.Directory.GetFiles(@"c:\teltano\agrocad\config\cft");
            _CLI = new List<List<string>>();
            _FAZ = new List<List<string>>();
            _TAL = new List<List<string>>();
            _CFT = new List<List<string>>();
            cbCLI.Items.Clear();
            cbFAZ.Items.Clear();
            cbTAL.Items.Clear();
            cbGLE.Items.Clear();

            foreach (string s in arqs)
            {
                // Register entries are carried only by file names split on '#': "CA#client",
                // "FA#client#farm" and "TA#client#farm#plot". Any other prefix is skipped, which
                // is how the CX, FX and TX renames hide entries. A CA file name needs at least one
                // '#', or itens[1] throws.
                List<string> itens = Path.GetFileNameWithoutExtension(s).Split('#').ToList<string>();
                if (itens[0] == "CA")
                {
                    _CLI.Add(itens);
                    cbCLI.Items.Add(itens[1]);
                }
                if (itens[0] == "FA")
                {
                    _FAZ.Add(Path.GetFileNameWithoutExtension(s).Split('#').ToList<string>());
                }
                if (itens[0] == "TA")
                {
                    _TAL.Add(Path.GetFileNameWithoutExtension(s).Split('#').ToList<string>());
                }
            }
            // troca_CLI fills the farm and plot lists only when at least one client exists.
            if (cbCLI.Items.Count > 0)
            {
                cbCLI.SelectedIndex = 0;
                troca_CLI();
            }
            // The first entry is blank, then "00" to "99", with single digits zero-padded (7
            // becomes "07"). Index 1 selects "00".
            cbGLE.Items.Add("");
            for (int i = 0; i < 100; i++)
            {
                if (i.ToString().Length == 1)
                {
                    cbGLE.Items.Add("0" + i.ToString());
                }
                else
                {
                    cbGLE.Items.Add(i.ToString());
                }

            }
            cbGLE.SelectedIndex = 1;
        }
        public void del_CLI()
        {
            if (cbCLI.Text.Trim() == "")
            {
                return;
            }
            int ix1 = cbCLI.SelectedIndex;

            if (MessageBox.Show(I18n.TXT("@CLASS_string17") + cbCLI.Text.Trim() + "?", I18n.TXT("@CLASS_string18"), MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
            {
                string cfg = @"c:\teltano\agrocad\config\cft\";
                //move o CLI para o CLX para nn aparecer no banco!
                string ARQCA = cfg + "CA" + "#" + cbCLI.Text.Trim() + ".txt";
                string ARQCX = cfg + "CX" + "#" + cbCLI.Text.Trim() + ".txt";

                if (System.IO.File.Exists(ARQCA))
                {
                    // File.Move throws if the target already exists, so an older hidden copy is
                    // removed first. Deleting a client only hides it; its FA and TA files stay as
                    // they are.
                    if (System.IO.File.Exists(ARQCX)) { System.IO.File.Delete(ARQCX); }
                    // Renaming CA to CX takes the client out of the register while keeping the
                    // file, so add_CLI can bring it back.
                    System.IO.File.Move(ARQCA, ARQCX);
                }
                monta_CFT();

                //reposiciona!
                if (cbCLI.Items.Count > ix1)
                {
                    cbCLI.SelectedIndex = ix1;
                }
                else
                {
                    if (cbCLI.Items.Count > 0)
                    {
                        cbCLI.SelectedIndex = cbCLI.Items.Count - 1;
                    }
                }
                if (cbFAZ.Items.Count > 0) { cbFAZ.SelectedIndex = 0; }
                if (cbTAL.Items.Count > 0) { cbTAL.SelectedIndex = 0; }

            }
        }

        public void del_FAZ()
        {

            if (this.cbFAZ.Text.Trim() == "")
            {
                return;
            }

            int ix1 = cbCLI.SelectedIndex;
            int ix2 = cbFAZ.SelectedIndex;

            if (MessageBox.Show(I18n.TXT("@CLASS_string19") + cbFAZ.Text.Trim() + "?", I18n.TXT("@CLASS_string20"), MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
            {
                string cfg = @"c:\teltano\agrocad\config\cft\";
                string ARQFA = cfg + "FA" + "#" + cbCLI.Text.Trim() + "#" + cbFAZ.Text.Trim() + ".txt";
                string ARQFX = cfg + "FX" + "#" + cbCLI.Text.Trim() + "#" + cbFAZ.Text.Trim() + ".txt";
                if (System.IO.File.Exists(ARQFA))
                {
                    if (System.IO.File.Exists(ARQFX)) { System.IO.File.Delete(ARQFX); }
                    System.IO.File.Move(ARQFA, ARQFX);
                }
                monta_CFT();

                //reposiciona!
                cbCLI.SelectedIndex = ix1;
                if (cbFAZ.Items.Count > ix2)
                {
                    cbFAZ.SelectedIndex = ix2;
                }
                else
                {
                    if (cbFAZ.Items.Count > 0)
                    {
                        cbFAZ.SelectedIndex = cbFAZ.Items.Count - 1;
                    }
                }
                if (cbTAL.Items.Count > 0) { cbTAL.SelectedIndex = 0; }
            }
        }
        public void del_TAL()
        {

            if (cbTAL.Text.Trim() == "")
            {
                return;
            }

            int ix1 = cbCLI.SelectedIndex;
            int ix2 = cbFAZ.SelectedIndex;
            int ix3 = cbTAL.SelectedIndex;

            if (MessageBox.Show(I18n.TXT("@CLASS_string21") + cbTAL.Text.Trim() + "?", I18n.TXT("@CLASS_string22"), MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
            {
                string cfg = @"c:\teltano\agrocad\config\cft\";
                string ARQTA = cfg + "TA" + "#" + cbCLI.Text.Trim() + "#" + cbFAZ.Text.Trim() + "#" + cbTAL.Text.Trim() + ".txt";
                string ARQTX = cfg + "TX" + "#" + cbCLI.Text.Trim() + "#" + cbFAZ.Text.Trim() + "#" + cbTAL.Text.Trim() + ".txt";
                if (System.IO.File.Exists(ARQTA))
                {
                    if (System.IO.File.Exists(ARQTX)) { System.IO.File.Delete(ARQTX); }
                    System.IO.File.Move(ARQTA, ARQTX);
                }
                monta_CFT();

                //reposiciona!
                cbCLI.SelectedIndex = ix1;
                cbFAZ.SelectedIndex = ix2;
                if (cbTAL.Items.Count > ix3)
                {
                    cbTAL.SelectedIndex = ix3;
                }
                else
                {
                    if (cbTAL.Items.Count > 0)
                    {
                        cbTAL.SelectedIndex = cbTAL.Items.Count - 1;
                    }
                }
            }
        }
        public void add_CLI()
        {
            string cfg = @"c:\teltano\agrocad\config\cft\";
            string ARQCA = cfg + "CA" + "#" + cbCLI.Text.Trim() + ".txt";
            string ARQCX = cfg + "CX" + "#" + cbCLI.Text.Trim() + ".txt";

            string CLI;

            CLI = cbCLI.Text.Trim();
            if (cbCLI.Text.Trim() != "")
            {
                if (!System.IO.File.Exists(ARQCA))
                {

                    // A hidden client is reactivated by renaming CX back to CA. Only when no
                    // hidden copy exists is a new empty marker file created. Its content is never
                    // read; the name alone holds the data.
                    if (System.IO.File.Exists(ARQCX))
                    {
                        System.IO.File.Move(ARQCX, ARQCA);
                    }
                    else
                    {
                        StreamWriter SW = new StreamWriter(ARQCA);
                        SW.Close();
                    }

                    monta_CFT();
                    // monta_CFT reselects the first client, so the typed name is put back before
                    // troca_CLI filters farms by it.
                    cbCLI.Text = CLI;
                }
            }
            // troca_CLI runs even when nothing was added, so the farm and plot lists always follow
            // the client text.
            troca_CLI();

        }

        public void add_FAZ()
        {
            string cfg = @"c:\teltano\agrocad\config\cft\";
            string ARQFA = cfg + "FA" + "#" + cbCLI.Text.Trim() + "#" + cbFAZ.Text.Trim() + ".txt";
            string ARQFX = cfg + "FX" + "#" + cbCLI.Text.Trim() + "#" + cbFAZ.Text.Trim() + ".txt";

            string CLI;
            string FAZ;

            CLI = cbCLI.Text.Trim();
            FAZ = cbFAZ.Text.Trim();
            if (cbCLI.Text.Trim() != "" && cbFAZ.Text != "")
            {
                if (!System.IO.File.Exists(ARQFA))
                {

                    if (System.IO.File.Exists(ARQFX))
                    {
                        System.IO.File.Move(ARQFX, ARQFA);
                    }
                    else
                    {
                        StreamWriter SW = new StreamWriter(ARQFA);
                        SW.Close();

                    }
                    monta_CFT();
                    // Both texts are restored because monta_CFT reselects the first client, and
                    // troca_CLI then overwrites the farm text.
                    cbCLI.Text = CLI;
                    cbFAZ.Text = FAZ;
                }
            }
            troca_FAZ();
        }

        public void add_TAL()
        {
            string cfg = @"c:\teltano\agrocad\config\cft\";
            string ARQTA = cfg + "TA" + "#" + cbCLI.Text.Trim() + "#" + cbFAZ.Text.Trim() + "#" + cbTAL.Text.Trim() + ".txt";
            string ARQTX = cfg + "TX" + "#" + cbCLI.Text.Trim() + "#" + cbFAZ.Text.Trim() + "#" + cbTAL.Text.Trim() + ".txt";

            string CLI;
            string FAZ;
            string TAL;

            CLI = cbCLI.Text.Trim();
            FAZ = cbFAZ.Text.Trim();
            TAL = cbTAL.Text.Trim();
            if (cbCLI.Text.Trim() != "" && cbFAZ.Text != "" && cbTAL.Text != "")
            {
                if (!System.IO.File.Exists(ARQTA))
                {

                    if (System.IO.File.Exists(ARQTX))
                    {
                        System.IO.File.Move(ARQTX, ARQTA);
                    }
                    else
                    {
                        StreamWriter SW = new StreamWriter(ARQTA);
                        SW.Close();

                    }
                    monta_CFT();
                    cbCLI.Text = CLI;
                    cbFAZ.Text = FAZ;
                    cbTAL.Text = TAL;
                }
            }

        }

        public void troca_CLI()
        {
            cbFAZ.Items.Clear();
            cbTAL.Items.Clear();
            // Both lists and texts are cleared first, so a client with no farms leaves farm and
            // plot empty instead of keeping stale values.
            cbFAZ.Text = "";
            cbTAL.Text = "";
            foreach (List<string> i in _FAZ)
            {
                if (i[1] == cbCLI.Text)
                {
                    cbFAZ.Items.Add(i[2]);
                }
            }
            if (cbFAZ.Items.Count > 0)
            {
                cbFAZ.SelectedIndex = 0;
                troca_FAZ();
            }
        }
        public void troca_FAZ()
        {
            cbTAL.Items.Clear();
            cbTAL.Text = "";

            foreach (List<string> i in _TAL)
            {
                // A plot matches only when both its client and farm fields equal the current
                // texts. Farm names may repeat across clients.
                if (i[1] == cbCLI.Text && i[2] == cbFAZ.Text)
                {
                    cbTAL.Items.Add(i[3]);
                }
            }
            if (cbTAL.Items.Count > 0)
            {
                cbTAL.SelectedIndex = 0;
            }
        }
        public void monta_lv_classificacao()
        {

            lvGrupos.Items.Clear();
            // Clear also removes the columns, so re-adding them below does not duplicate them on
            // repeated calls.
            lvGrupos.Clear();
            // The palette is passed through the legend step before the rows are built, so the row
            // count equals the length of the returned array.
            PALETA_CORES = atualiza_legenda_classificacao(PALETA_CORES);

            lvGrupos.BeginUpdate();
            lvGrupos.View = System.Windows.Forms.View.Details;

            lvGrupos.Columns.Add("");
            lvGrupos.Columns.Add("");
            lvGrupos.Columns.Add("");
            lvGrupos.Columns.Add(I18n.TXT("@CLASS_string10"));
            lvGrupos.Columns.Add(I18n.TXT("@CLASS_string11"));
            lvGrupos.Columns.Add(I18n.TXT("@CLASS_string12"));
            lvGrupos.Columns.Add(I18n.TXT("@CLASS_string13"));
            lvGrupos.Columns.Add(I18n.TXT("@CLASS_string14"));
            lvGrupos.Columns.Add(I18n.TXT("@CLASS_string15"));
            lvGrupos.Columns.Add(I18n.TXT("@CLASS_string16"));
            this.lvGrupos.Columns[0].Width = 50;
            this.lvGrupos.Columns[1].Width = 25;
            this.lvGrupos.Columns[2].Width = 25;
            this.lvGrupos.Columns[3].Width = 120;
            this.lvGrupos.Columns[4].Width = 120;
            this.lvGrupos.Columns[5].Width = 120;
            this.lvGrupos.Columns[6].Width = 150;
            this.lvGrupos.Columns[7].Width = 150;
            this.lvGrupos.Columns[8].Width = 75;
            this.lvGrupos.Columns[9].Width = 75;
            this.lvGrupos.Columns[3].AutoResize(ColumnHeaderAutoResizeStyle.HeaderSize);
            this.lvGrupos.Columns[4].AutoResize(ColumnHeaderAutoResizeStyle.HeaderSize);
            this.lvGrupos.Columns[5].AutoResize(ColumnHeaderAutoResizeStyle.HeaderSize);
            this.lvGrupos.Columns[0].TextAlign = HorizontalAlignment.Center;
            this.lvGrupos.Columns[1].TextAlign = HorizontalAlignment.Center;
            this.lvGrupos.Columns[2].TextAlign = HorizontalAlignment.Center;
            this.lvGrupos.Columns[3].TextAlign = HorizontalAlignment.Center;
            this.lvGrupos.Columns[4].TextAlign = HorizontalAlignment.Center;
            this.lvGrupos.Columns[5].TextAlign = HorizontalAlignment.Center;
            this.lvGrupos.Columns[6].TextAlign = HorizontalAlignment.Center;
            this.lvGrupos.Columns[7].TextAlign = HorizontalAlignment.Center;
            this.lvGrupos.Columns[8].TextAlign = HorizontalAlignment.Center;
            this.lvGrupos.Columns[9].TextAlign = HorizontalAlignment.Center;

            for (int i = 0; i < PALETA_CORES.Length; i++)
            {
                ListViewItem LVI = new ListViewItem(new string[] { "", "", "", "", "", "", "", "", "", "", "" });
                lvGrupos.Items.Add(LVI);
                // Without this, the item style would override the per-cell BackColor and the
                // colour swatch would not show.
                lvGrupos.Items[i].UseItemStyleForSubItems = false;

                System.Drawing.Color c;
                // Each palette line is parsed as a byte colour index, so every line must be an
                // integer from 0 to 255, or Convert.ToByte throws.
                c = System.Drawing.Color.FromArgb(EntityColor.LookUpRgb(Convert.ToByte(PALETA_CORES[i])));

                lvGrupos.Items[i].SubItems[0].BackColor = c;
                lvGrupos.Items[i].SubItems[1].Text = "+";
                lvGrupos.Items[i].SubItems[1].BackColor = System.Drawing.Color.LightGray;
                lvGrupos.Items[i].SubItems[2].Text = "-";
                lvGrupos.Items[i].SubItems[2].BackColor = System.Drawing.Color.LightGray;
                // LIDX maps a palette row to its index in LGRUPOS. Rows with no group keep blank
                // count, vertex, size and register cells.
                if (LIDX.Contains(i))
                {
                    int ix1 = LIDX.IndexOf(i);
                    lvGrupos.Items[i].SubItems[3].Text = LGRUPOS[ix1].ENTIDADES.ToString();
                    lvGrupos.Items[i].SubItems[4].Text = LGRUPOS[ix1].VERTICES.ToString();
                    // Estimated shapefile size for the group's polygon count and vertex total,
                    // shown with two decimals.
                    lvGrupos.Items[i].SubItems[5].Text = Utils.ShapefileSize((long)LGRUPOS[ix1].ENTIDADES,
                                                                                              (long)LGRUPOS[ix1].VERTICES,
                                                                                              GeometryType.Polygon).ToString("0.00");
                    lvGrupos.Items[i].SubItems[6].Text = LGRUPOS[ix1].CLIENTE.ToString();
                    lvGrupos.Items[i].SubItems[7].Text = LGRUPOS[ix1].FAZENDA.ToString();
                    lvGrupos.Items[i].SubItems[8].Text = LGRUPOS[ix1].TALHAO.ToString();
                    lvGrupos.Items[i].SubItems[9].Text = LGRUPOS[ix1].GLEBA.ToString();
                }
            }

            lvGrupos.EndUpdate();
        }
        public List<string> LayersToList()
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database acCurDb;
            acCurDb = doc.Database;
            List<string> layers = new List<string>();

            // Start a transaction
            using (Transaction acTrans1 = acCurDb.TransactionManager.StartOpenCloseTransaction())
            {

                //get the layer table from the drawing
                LayerTable acLyrTbl;
                acLyrTbl = acTrans1.GetObject(acCurDb.LayerTableId, OpenMode.ForRead) as LayerTable;

                foreach (ObjectId AcObjId in acLyrTbl)
                {
                    LayerTableRecord acLyrTblRec;
                    acLyrTblRec = acTrans1.GetObject(AcObjId, OpenMode.ForWrite) as LayerTableRecord;

                    // Layers that are off or frozen are left out, so only visible layers can be
                    // picked.
                    if (acLyrTblRec.IsOff || acLyrTblRec.IsFrozen)
                    {
                        continue;
                    }

                    layers.Add(acLyrTblRec.Name);

                }
            }
            return layers;
        }
    }
}
