using System;
using System.Resources;
using System.IO;
using System.Windows.Forms;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Runtime;
using DotSpatial.Data;
using DotSpatial.Projections;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;


namespace MELROVAN
{
    /// <summary>
    /// Modal dialog that collects the two shapefiles, the column of each, and the two tolerances,
    /// then hands them to PARALELISMO.roda_kpli.
    /// </summary>
    public class TAXASVAR : Form
    {
        /// <summary>
        /// GetString returns null when ID is missing for Program.myCulture and its fallbacks.
        /// </summary>
        public static string TXT(string ID)
        {
            var rm = new ResourceManager("MELROVAN.Idioma", typeof(Idioma).Assembly); //Idioma = Default Namespace + Class Name
            return rm.GetString(ID, Program.myCulture);
        }

        public IFeatureSet f_proj;
        public IFeatureSet f_exec;

        private System.ComponentModel.IContainer components;
    private Button btnProjetada;
    private Button btnExecutada;
    private GroupBox groupBox1;
    private Label lblSHPProjetada;
    private Label label1;
    private ComboBox cmbProjetada;
    private GroupBox groupBox2;
    private Label lblSHPExecutada;
    private Label label2;
    private ComboBox cmbExecutada;
    private GroupBox groupBox3;
    private NumericUpDown tolAcima;
    private Label label6;
    private Label label7;
    private NumericUpDown tolAbaixo;
    private PictureBox pictureBox1;
    private PictureBox pictureBox2;
    private PictureBox pictureBox3;
    private Label label5;
    private Label label8;
    private Label label9;
    private Button btnMapear;
    private Button btnCancelar;
    private OpenFileDialog openFileDialog1;
    private CheckBox chkSobrepostas;
    private GroupBox groupBox4;
    private Panel panel1;

    public TAXASVAR()
        {
            InitializeComponent();

            // This runs after InitializeComponent because the controls are null before it.
            // Translated texts replace the designer texts.
            AGK_Translation_Loader.I18n.Load();
            Text = AGK_Translation_Loader.I18n.TXT("@TAXASVAR_TAXASVAR");
            groupBox1.Text = AGK_Translation_Loader.I18n.TXT("@TAXASVAR_groupBox1");
            btnProjetada.Text = AGK_Translation_Loader.I18n.TXT("@TAXASVAR_btnProjetada");
            label1.Text = AGK_Translation_Loader.I18n.TXT("@TAXASVAR_label1");
            groupBox2.Text = AGK_Translation_Loader.I18n.TXT("@TAXASVAR_groupBox2");
            btnExecutada.Text = AGK_Translation_Loader.I18n.TXT("@TAXASVAR_btnExecutada");
            label2.Text = AGK_Translation_Loader.I18n.TXT("@TAXASVAR_label2");
            groupBox3.Text = AGK_Translation_Loader.I18n.TXT("@TAXASVAR_groupBox3");
            groupBox4.Text = AGK_Translation_Loader.I18n.TXT("@TAXASVAR_groupBox4");
            label5.Text = AGK_Translation_Loader.I18n.TXT("@TAXASVAR_label5");
            label8.Text = AGK_Translation_Loader.I18n.TXT("@TAXASVAR_label8");
            label9.Text = AGK_Translation_Loader.I18n.TXT("@TAXASVAR_label9");
            btnMapear.Text = AGK_Translation_Loader.I18n.TXT("@TAXASVAR_btnMapear");
            btnCancelar.Text = AGK_Translation_Loader.I18n.TXT("@TAXASVAR_btnCancelar");
        }

        private void groupBox2_Enter(object sender, EventArgs e)
        {

        }

        private void label6_Click(object sender, EventArgs e)
        {

        }

        private void pictureBox1_Click(object sender, EventArgs e)
        {

        }
        /// <summary>
        /// ShowModalDialog parents the dialog to the AutoCAD window and blocks until it closes.
        /// </summary>
        [CommandMethod("k91164640")]
        public static void kpli()
        {
            Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(new TAXASVAR());
        }
        private void btnProjetada_Click(object sender, EventArgs e)
        {
            openFileDialog1.InitialDirectory = "d:\\APLICACAO";
            openFileDialog1.Filter = AGK_Translation_Loader.I18n.TXT("@TAXASVAR_string1");
            openFileDialog1.FileName = "";

            // Both conditions are needed before opening: a confirmed dialog and a file that
            // exists.
            if ((openFileDialog1.ShowDialog() == DialogResult.OK) && (File.Exists(openFileDialog1.FileName)))
            {
                Cursor.Current = Cursors.WaitCursor;

                f_proj = FeatureSet.Open(openFileDialog1.FileName);
                lblSHPProjetada.Text = openFileDialog1.FileName;

                // Cleared so that reloading a file does not keep the previous file's columns.
                cmbProjetada.Items.Clear();
                // Items are added in column order, so SelectedIndex equals the DataTable column
                // index passed to the analysis.
                for (int c = 0; c < f_proj.DataTable.Columns.Count; c++)
                {
                    cmbProjetada.Items.Add(f_proj.DataTable.Columns[c].Caption);
                }

                Cursor.Current = Cursors.Default;
            }
        }

        private void btnExecutada_Click(object sender, EventArgs e)
        {
            openFileDialog1.InitialDirectory = "d:\\APLICACAO";
            openFileDialog1.Filter = AGK_Translation_Loader.I18n.TXT("@TAXASVAR_string1");
            openFileDialog1.FileName = "";

            if ((openFileDialog1.ShowDialog() == DialogResult.OK) && (File.Exists(openFileDialog1.FileName)))
            {
                Cursor.Current = Cursors.WaitCursor;

                f_exec = FeatureSet.Open(openFileDialog1.FileName);
                lblSHPExecutada.Text = openFileDialog1.FileName;

                cmbExecutada.Items.Clear();
                for (int c = 0; c < f_exec.DataTable.Columns.Count; c++)
                {
                    cmbExecutada.Items.Add(f_exec.DataTable.Columns[c].Caption);
                }

                Cursor.Current = Cursors.Default;
            }
        }

        private void btnMapear_Click(object sender, EventArgs e)
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            // SelectedIndex is -1 when no column was picked and is passed on unchanged. f_proj and
            // f_exec stay null until a file is loaded.
            int K_projetada = cmbProjetada.SelectedIndex;
            int K_executada = cmbExecutada.SelectedIndex;
            // NumericUpDown keeps its default range of 0 to 100 with no decimals. Both start at
            // 10, read as percent.
            double K_tol_acima = Convert.ToDouble(tolAcima.Value);
            double K_tol_abaixo = Convert.ToDouble(tolAbaixo.Value);
            bool K_sobreposicao = chkSobrepostas.Checked;
            // The value is the string "TRUE" or "FALSE", not a Lisp T/nil. The checkbox is created
            // hidden and is not checked anywhere here, so this stores "FALSE".
            doc.SetLispSymbol("I_SOBREP", chkSobrepostas.Checked.ToString().ToUpper());

            // On a modal form this closes the dialog only after the handler returns, so the steps
            // below still run first.
            DialogResult = DialogResult.OK;
           
            string ARQSHP = PARALELISMO.roda_kpli(doc, f_proj, f_exec, K_projetada, K_executada, K_tol_acima, K_tol_abaixo, K_sobreposicao);
            // The profile is written before the legend command is queued.
            IPF_TAXAS(ARQSHP);
            doc.SetLispSymbol("ARQSHP", ARQSHP);
            // SendStringToExecute only queues the call, and it runs after this dialog and the
            // current command finish. The trailing space ends the Lisp input.
            Application.DocumentManager.MdiActiveDocument.SendStringToExecute("(LEGENDA_APLICACAO_TAXAS \"" + ARQSHP + "\") ", false, true, false);
        }
        
        public void IPF_TAXAS(string ARQSHP)
        {
            // The placeholder is replaced in UniqueName and in every OutputTableName, so all five
            // mapped columns land in a table named after the returned path.
            string s = "<AdMapImportProfile version=\"2.1.2\"><LoadedProfileName></LoadedProfileName><DoCoordinateConversion>1</DoCoordinateConversion><ImportPolygonsAsClosedPolylines>0</ImportPolygonsAsClosedPolylines><AuditClassifiedAfterImport>1</AuditClassifiedAfterImport><FormatName>SHP</FormatName><DriverOptions/><LocationWindowValues><LocationWindowOption>DontUse</LocationWindowOption></LocationWindowValues><ProfileTable><UniqueName>Default:XXXXXXXXXX</UniqueName><UseThisFeature>1</UseThisFeature><FeatureClassName></FeatureClassName><ContainsSubtables>0</ContainsSubtables><LayerName>AGKLASSE</LayerName><LayerNameType>Indirect</LayerNameType><NewCoordSysName>ll84</NewCoordSysName><OrigCoordSysName></OrigCoordSysName><ObjectDataName></ObjectDataName><CreateObjectData>NoODTable</CreateObjectData><DataMappingType>ImportMappingInvalid</DataMappingType><UseUniqueKeyFieldName></UseUniqueKeyFieldName><UseUniqueKeyField>0</UseUniqueKeyField><BlockName></BlockName><UseForBlockAttributes>0</UseForBlockAttributes><PointMapping>ToPoint</PointMapping><ProfileColumn><ColumnMappingType>MappedToOD</ColumnMappingType><ColumnName>FeatId</ColumnName><OutputColumnName>FeatId</OutputColumnName><OutputTableName>XXXXXXXXXX</OutputTableName><ClassColumnMappingType>NotMapped</ClassColumnMappingType><OutputClassPropertyName></OutputClassPropertyName></ProfileColumn><ProfileColumn><ColumnMappingType>MappedToOD</ColumnMappingType><ColumnName>AGKLASSE</ColumnName><OutputColumnName>AGKLASSE</OutputColumnName><OutputTableName>XXXXXXXXXX</OutputTableName><ClassColumnMappingType>NotMapped</ClassColumnMappingType><OutputClassPropertyName></OutputClassPropertyName></ProfileColumn><ProfileColumn><ColumnMappingType>MappedToOD</ColumnMappingType><ColumnName>PROJETADO</ColumnName><OutputColumnName>PROJETADO</OutputColumnName><OutputTableName>XXXXXXXXXX</OutputTableName><ClassColumnMappingType>NotMapped</ClassColumnMappingType><OutputClassPropertyName></OutputClassPropertyName></ProfileColumn><ProfileColumn><ColumnMappingType>MappedToOD</ColumnMappingType><ColumnName>EXECUTADO</ColumnName><OutputColumnName>EXECUTADO</OutputColumnName><OutputTableName>XXXXXXXXXX</OutputTableName><ClassColumnMappingType>NotMapped</ClassColumnMappingType><OutputClassPropertyName></OutputClassPropertyName></ProfileColumn><ProfileColumn><ColumnMappingType>MappedToOD</ColumnMappingType><ColumnName>RAZAO</ColumnName><OutputColumnName>RAZAO</OutputColumnName><OutputTableName>XXXXXXXXXX</OutputTableName><ClassColumnMappingType>NotMapped</ClassColumnMappingType><OutputClassPropertyName></OutputClassPropertyName></ProfileColumn></ProfileTable></AdMapImportProfile>";
            // Replace swaps every occurrence, not just the first.
            s = s.Replace("XXXXXXXXXX", ARQSHP);

            // StreamWriter without append overwrites the profile from the previous run. The folder
            // must already exist, or the constructor throws.
            using (StreamWriter outputFile = new StreamWriter(@"C:\teltano\agrocad\data\KPLI.ipf"))
            {
                outputFile.WriteLine(s);
                outputFile.Close();
            }
        }

        private void TAXASVAR_Load(object sender, EventArgs e)
        {

        }

        protected override bool ProcessDialogKey(Keys keyData)
        {

            // Escape with any modifier held is passed on untouched. With ControlBox off, Escape
            // and Cancel are the only ways to close without mapping.
            if ((Control.ModifierKeys == Keys.None) && (keyData == Keys.Escape))
            {
                DialogResult = DialogResult.Cancel;
                Close();
            }
            return base.ProcessDialogKey(keyData);
        }

        private void btnCancelar_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }

        private void checkBox1_CheckedChanged(object sender, EventArgs e)
        {

        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            btnProjetada = new Button();
            btnExecutada = new Button();
            groupBox1 = new GroupBox();
            lblSHPProjetada = new Label();
            label1 = new Label();
            cmbProjetada = new ComboBox();
            groupBox2 = new GroupBox();
            lblSHPExecutada = new Label();
            label2 = new Label();
            cmbExecutada = new ComboBox();
            groupBox3 = new GroupBox();
            label7 = new Label();
            tolAbaixo = new NumericUpDown();
            label6 = new Label();
            tolAcima = new NumericUpDown();
            pictureBox1 = new PictureBox();
            pictureBox2 = new PictureBox();
            pictureBox3 = new PictureBox();
            label5 = new Label();
            label8 = new Label();
            label9 = new Label();
            btnMapear = new Button();
            btnCancelar = new Button();
            openFileDialog1 = new OpenFileDialog();
            chkSobrepostas = new CheckBox();
            groupBox4 = new GroupBox();
            panel1 = new Panel();
            groupBox1.SuspendLayout();
            groupBox2.SuspendLayout();
            groupBox3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)tolAbaixo).BeginInit();
            ((System.ComponentModel.ISupportInitialize)tolAcima).BeginInit();
            ((System.ComponentModel.ISupportInitialize)pictureBox1).BeginInit();
            ((System.ComponentModel.ISupportInitialize)pictureBox2).BeginInit();
            ((System.ComponentModel.ISupportInitialize)pictureBox3).BeginInit();
            groupBox4.SuspendLayout();
            panel1.SuspendLayout();
            SuspendLayout();
            // 
            // btnProjetada
            // 
            btnProjetada.Location = new System.Drawing.Point(26, 49);
            btnProjetada.Name = "btnProjetada";
            btnProjetada.Size = new System.Drawing.Size(196, 28);
            btnProjetada.TabIndex = 0;
            btnProjetada.Text = "Carregar SHP...";
            btnProjetada.UseVisualStyleBackColor = true;
            btnProjetada.Click += btnProjetada_Click;
            // 
            // btnExecutada
            // 
            btnExecutada.Location = new System.Drawing.Point(25, 46);
            btnExecutada.Name = "btnExecutada";
            btnExecutada.Size = new System.Drawing.Size(196, 28);
            btnExecutada.TabIndex = 1;
            btnExecutada.Text = "Carregar SHP...";
            btnExecutada.UseVisualStyleBackColor = true;
            btnExecutada.Click += btnExecutada_Click;
            // 
            // groupBox1
            // 
            groupBox1.Controls.Add(lblSHPProjetada);
            groupBox1.Controls.Add(label1);
            groupBox1.Controls.Add(cmbProjetada);
            groupBox1.Controls.Add(btnProjetada);
            groupBox1.Location = new System.Drawing.Point(18, 24);
            groupBox1.Name = "groupBox1";
            groupBox1.Size = new System.Drawing.Size(599, 111);
            groupBox1.TabIndex = 2;
            groupBox1.TabStop = false;
            groupBox1.Text = "APLICAÇÃO PROJETADA";
            // 
            // lblSHPProjetada
            // 
            lblSHPProjetada.AutoSize = true;
            lblSHPProjetada.Location = new System.Drawing.Point(30, 80);
            lblSHPProjetada.Name = "lblSHPProjetada";
            lblSHPProjetada.Size = new System.Drawing.Size(0, 16);
            lblSHPProjetada.TabIndex = 4;
            lblSHPProjetada.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(248, 29);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(118, 16);
            label1.TabIndex = 4;
            label1.Text = "Escolher o Campo";
            // 
            // cmbProjetada
            // 
            cmbProjetada.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbProjetada.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.2f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            cmbProjetada.FormattingEnabled = true;
            cmbProjetada.Location = new System.Drawing.Point(251, 49);
            cmbProjetada.Name = "cmbProjetada";
            cmbProjetada.Size = new System.Drawing.Size(336, 28);
            cmbProjetada.TabIndex = 1;
            // 
            // groupBox2
            // 
            groupBox2.Controls.Add(lblSHPExecutada);
            groupBox2.Controls.Add(label2);
            groupBox2.Controls.Add(btnExecutada);
            groupBox2.Controls.Add(cmbExecutada);
            groupBox2.Location = new System.Drawing.Point(18, 150);
            groupBox2.Name = "groupBox2";
            groupBox2.Size = new System.Drawing.Size(599, 111);
            groupBox2.TabIndex = 3;
            groupBox2.TabStop = false;
            groupBox2.Text = "APLICAÇÃO EXECUTADA";
            groupBox2.Enter += groupBox2_Enter;
            // 
            // lblSHPExecutada
            // 
            lblSHPExecutada.AutoSize = true;
            lblSHPExecutada.Location = new System.Drawing.Point(30, 77);
            lblSHPExecutada.Name = "lblSHPExecutada";
            lblSHPExecutada.Size = new System.Drawing.Size(0, 16);
            lblSHPExecutada.TabIndex = 5;
            lblSHPExecutada.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new System.Drawing.Point(248, 26);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(118, 16);
            label2.TabIndex = 6;
            label2.Text = "Escolher o Campo";
            // 
            // cmbExecutada
            // 
            cmbExecutada.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbExecutada.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.2f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            cmbExecutada.FormattingEnabled = true;
            cmbExecutada.Location = new System.Drawing.Point(251, 46);
            cmbExecutada.Name = "cmbExecutada";
            cmbExecutada.Size = new System.Drawing.Size(336, 28);
            cmbExecutada.TabIndex = 5;
            // 
            // groupBox3
            // 
            groupBox3.Controls.Add(label7);
            groupBox3.Controls.Add(tolAbaixo);
            groupBox3.Controls.Add(label6);
            groupBox3.Controls.Add(tolAcima);
            groupBox3.Location = new System.Drawing.Point(18, 278);
            groupBox3.Name = "groupBox3";
            groupBox3.Size = new System.Drawing.Size(150, 160);
            groupBox3.TabIndex = 4;
            groupBox3.TabStop = false;
            groupBox3.Text = "TOLERÂNCIAS (%)";
            // 
            // label7
            // 
            label7.AutoSize = true;
            label7.FlatStyle = FlatStyle.System;
            label7.Font = new System.Drawing.Font("Microsoft Sans Serif", 28.2f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            label7.Location = new System.Drawing.Point(14, 90);
            label7.Name = "label7";
            label7.Size = new System.Drawing.Size(40, 54);
            label7.TabIndex = 8;
            label7.Text = "-";
            label7.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // tolAbaixo
            // 
            tolAbaixo.Font = new System.Drawing.Font("Microsoft Sans Serif", 13.8f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            tolAbaixo.Location = new System.Drawing.Point(56, 105);
            tolAbaixo.Name = "tolAbaixo";
            tolAbaixo.Size = new System.Drawing.Size(79, 34);
            tolAbaixo.TabIndex = 7;
            tolAbaixo.TextAlign = HorizontalAlignment.Center;
            tolAbaixo.Value = new decimal(new int[] { 10, 0, 0, 0 });
            // 
            // label6
            // 
            label6.AutoSize = true;
            label6.FlatStyle = FlatStyle.System;
            label6.Font = new System.Drawing.Font("Microsoft Sans Serif", 25.8f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            label6.Location = new System.Drawing.Point(6, 40);
            label6.Name = "label6";
            label6.Size = new System.Drawing.Size(48, 51);
            label6.TabIndex = 6;
            label6.Text = "+";
            label6.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            label6.Click += label6_Click;
            // 
            // tolAcima
            // 
            tolAcima.Font = new System.Drawing.Font("Microsoft Sans Serif", 13.8f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            tolAcima.Location = new System.Drawing.Point(56, 51);
            tolAcima.Name = "tolAcima";
            tolAcima.Size = new System.Drawing.Size(79, 34);
            tolAcima.TabIndex = 5;
            tolAcima.TextAlign = HorizontalAlignment.Center;
            tolAcima.Value = new decimal(new int[] { 10, 0, 0, 0 });
            // 
            // pictureBox1
            // 
            pictureBox1.BackColor = System.Drawing.Color.Blue;
            pictureBox1.Location = new System.Drawing.Point(18, 72);
            pictureBox1.Name = "pictureBox1";
            pictureBox1.Size = new System.Drawing.Size(219, 32);
            pictureBox1.TabIndex = 5;
            pictureBox1.TabStop = false;
            pictureBox1.Click += pictureBox1_Click;
            // 
            // pictureBox2
            // 
            pictureBox2.BackColor = System.Drawing.Color.Lime;
            pictureBox2.Location = new System.Drawing.Point(18, 35);
            pictureBox2.Name = "pictureBox2";
            pictureBox2.Size = new System.Drawing.Size(219, 32);
            pictureBox2.TabIndex = 6;
            pictureBox2.TabStop = false;
            // 
            // pictureBox3
            // 
            pictureBox3.BackColor = System.Drawing.Color.Red;
            pictureBox3.Location = new System.Drawing.Point(18, 108);
            pictureBox3.Name = "pictureBox3";
            pictureBox3.Size = new System.Drawing.Size(219, 32);
            pictureBox3.TabIndex = 7;
            pictureBox3.TabStop = false;
            // 
            // label5
            // 
            label5.AutoSize = true;
            label5.BackColor = System.Drawing.Color.Lime;
            label5.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.2f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            label5.Location = new System.Drawing.Point(29, 41);
            label5.Name = "label5";
            label5.Size = new System.Drawing.Size(104, 20);
            label5.TabIndex = 8;
            label5.Text = "ADEQUADA";
            // 
            // label8
            // 
            label8.AutoSize = true;
            label8.BackColor = System.Drawing.Color.Blue;
            label8.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.2f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            label8.ForeColor = System.Drawing.Color.White;
            label8.Location = new System.Drawing.Point(29, 78);
            label8.Name = "label8";
            label8.Size = new System.Drawing.Size(102, 20);
            label8.TabIndex = 9;
            label8.Text = "EXCESSIVA";
            // 
            // label9
            // 
            label9.AutoSize = true;
            label9.BackColor = System.Drawing.Color.Red;
            label9.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.2f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            label9.ForeColor = System.Drawing.Color.White;
            label9.Location = new System.Drawing.Point(29, 114);
            label9.Name = "label9";
            label9.Size = new System.Drawing.Size(122, 20);
            label9.TabIndex = 10;
            label9.Text = "INSUFICIENTE";
            // 
            // btnMapear
            // 
            btnMapear.Location = new System.Drawing.Point(460, 319);
            btnMapear.Name = "btnMapear";
            btnMapear.Size = new System.Drawing.Size(157, 44);
            btnMapear.TabIndex = 11;
            btnMapear.Text = "M A P E A R";
            btnMapear.UseVisualStyleBackColor = true;
            btnMapear.Click += btnMapear_Click;
            // 
            // btnCancelar
            // 
            btnCancelar.Location = new System.Drawing.Point(460, 374);
            btnCancelar.Name = "btnCancelar";
            btnCancelar.Size = new System.Drawing.Size(157, 44);
            btnCancelar.TabIndex = 12;
            btnCancelar.Text = "CANCELAR";
            btnCancelar.UseVisualStyleBackColor = true;
            btnCancelar.Click += btnCancelar_Click;
            // 
            // openFileDialog1
            // 
            openFileDialog1.FileName = "openFileDialog1";
            // 
            // chkSobrepostas
            // 
            chkSobrepostas.AutoSize = true;
            chkSobrepostas.Location = new System.Drawing.Point(19, 456);
            chkSobrepostas.Name = "chkSobrepostas";
            chkSobrepostas.Size = new System.Drawing.Size(238, 20);
            chkSobrepostas.TabIndex = 13;
            chkSobrepostas.Text = "Identificar Aplicações Sobrepostas";
            chkSobrepostas.UseVisualStyleBackColor = true;
            chkSobrepostas.Visible = false;
            chkSobrepostas.CheckedChanged += checkBox1_CheckedChanged;
            // 
            // groupBox4
            // 
            groupBox4.Controls.Add(label5);
            groupBox4.Controls.Add(pictureBox2);
            groupBox4.Controls.Add(label8);
            groupBox4.Controls.Add(label9);
            groupBox4.Controls.Add(pictureBox1);
            groupBox4.Controls.Add(pictureBox3);
            groupBox4.Location = new System.Drawing.Point(184, 278);
            groupBox4.Name = "groupBox4";
            groupBox4.Size = new System.Drawing.Size(256, 160);
            groupBox4.TabIndex = 14;
            groupBox4.TabStop = false;
            groupBox4.Text = "CORES";
            // 
            // panel1
            // 
            panel1.Controls.Add(btnCancelar);
            panel1.Controls.Add(btnMapear);
            panel1.Controls.Add(groupBox4);
            panel1.Controls.Add(groupBox3);
            panel1.Controls.Add(groupBox2);
            panel1.Controls.Add(groupBox1);
            panel1.Location = new System.Drawing.Point(1, 0);
            panel1.Name = "panel1";
            panel1.Size = new System.Drawing.Size(639, 453);
            panel1.TabIndex = 15;
            // 
            // TAXASVAR
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(120F, 120F);
            AutoScaleMode = AutoScaleMode.Dpi;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            ClientSize = new System.Drawing.Size(642, 454);
            ControlBox = false;
            Controls.Add(chkSobrepostas);
            Controls.Add(panel1);
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            Name = "TAXASVAR";
            ShowIcon = false;
            Text = "Análise da Eficiência da Aplicação";
            Load += TAXASVAR_Load;
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            groupBox2.ResumeLayout(false);
            groupBox2.PerformLayout();
            groupBox3.ResumeLayout(false);
            groupBox3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)tolAbaixo).EndInit();
            ((System.ComponentModel.ISupportInitialize)tolAcima).EndInit();
            ((System.ComponentModel.ISupportInitialize)pictureBox1).EndInit();
            ((System.ComponentModel.ISupportInitialize)pictureBox2).EndInit();
            ((System.ComponentModel.ISupportInitialize)pictureBox3).EndInit();
            groupBox4.ResumeLayout(false);
            groupBox4.PerformLayout();
            panel1.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();

        }
    }
}
