using System;
using System.Windows.Forms;
using System.Collections.Generic;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Teltano.GeoAPI;
using AGE;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Colors;
using AGK_Translation_Loader;

namespace MELROVAN
{
    partial class CLASS
    {
        /// <summary>
        /// Variável de designer necessária.
        /// </summary>
        public string[] PALETA_CORES = System.IO.File.ReadAllLines(@"c:\teltano\agrocad\config\COLORS_CFF.txt");
        public List<List<string>> _CLI = new List<List<string>>();
        public List<List<string>> _FAZ = new List<List<string>>();
        public List<List<string>> _TAL = new List<List<string>>();
        public List<List<string>> _CFT = new List<List<string>>();
        public string TITULOLEG = "";
        private System.ComponentModel.IContainer components = null;
        private ListView lvGrupos;
        private Button btnSair;
        private ComboBox cbCLI;
        private ComboBox cbFAZ;
        private Button button1;
        private ComboBox cbTAL;
        private Label label1;
        private Label label2;
        private Label label3;
        private Label label4;
        private ComboBox cbGLE;
        private Button button2;
        private Button btnLayers;
        private ComboBox cbLayers;
        private Button button3;
        private PictureBox pctdelCLI;
        private PictureBox pctdelFAZ;
        private PictureBox pctdelTAL;
        private ComboBox cbTipo;
        private Button button4;
        private Label label6;
        private GroupBox groupBox1;
        private GroupBox groupBox2;
        private Button btnLimpar;
        private Button btnGrupo;
        private Button btnGleba;
        private Button btnTipo;
        private Button btnCFT;
        private Button btnNome;
        private TabControl tabControl1;
        private TabPage tabPage1;
        private TabPage tabPage2;
        private ListView lvLeg;
        private Button btnLegenda;
        private GroupBox grpCritLay;
        private Button button11;
        private Button button10;
        private Button button9;
        private Button button8;
        private Button button7;
        private Button button6;
        private Button button5;
        private Button btnReconhecer;
        private TabPage tabPage3;
        private GroupBox grpLimSel;
        private NumericUpDown nrLimVer;
        private NumericUpDown nrLimTam;
        private NumericUpDown nrLimQtd;
        private CheckBox chkLimVer;
        private CheckBox chkLimTam;
        private CheckBox chkLimQtd;
        private Button btnClaDiv;
        private Panel panel1;

        /// <summary>
        /// Limpar os recursos que estão sendo usados.
        /// </summary>
        /// <param name="disposing">true caso os recursos gerenciados devam ser descartados; caso contrário, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Código gerado pelo Windows Form Designer

        /// <summary>
        /// Método necessário para suporte ao Designer - não modifique 
        /// o conteúdo deste método com o editor de código.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CLASS));
            this.lvGrupos = new System.Windows.Forms.ListView();
            this.btnSair = new System.Windows.Forms.Button();
            this.cbCLI = new System.Windows.Forms.ComboBox();
            this.cbFAZ = new System.Windows.Forms.ComboBox();
            this.button1 = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.cbTAL = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.cbGLE = new System.Windows.Forms.ComboBox();
            this.button2 = new System.Windows.Forms.Button();
            this.btnLayers = new System.Windows.Forms.Button();
            this.cbLayers = new System.Windows.Forms.ComboBox();
            this.button3 = new System.Windows.Forms.Button();
            this.pctdelCLI = new System.Windows.Forms.PictureBox();
            this.pctdelFAZ = new System.Windows.Forms.PictureBox();
            this.pctdelTAL = new System.Windows.Forms.PictureBox();
            this.cbTipo = new System.Windows.Forms.ComboBox();
            this.button4 = new System.Windows.Forms.Button();
            this.label6 = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.btnLimpar = new System.Windows.Forms.Button();
            this.btnGrupo = new System.Windows.Forms.Button();
            this.btnGleba = new System.Windows.Forms.Button();
            this.btnTipo = new System.Windows.Forms.Button();
            this.btnNome = new System.Windows.Forms.Button();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.grpCritLay = new System.Windows.Forms.GroupBox();
            this.button11 = new System.Windows.Forms.Button();
            this.button10 = new System.Windows.Forms.Button();
            this.button9 = new System.Windows.Forms.Button();
            this.button8 = new System.Windows.Forms.Button();
            this.button7 = new System.Windows.Forms.Button();
            this.button6 = new System.Windows.Forms.Button();
            this.button5 = new System.Windows.Forms.Button();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.lvLeg = new System.Windows.Forms.ListView();
            this.btnLegenda = new System.Windows.Forms.Button();
            this.btnReconhecer = new System.Windows.Forms.Button();
            this.btnCFT = new System.Windows.Forms.Button();
            this.tabPage3 = new System.Windows.Forms.TabPage();
            this.grpLimSel = new System.Windows.Forms.GroupBox();
            this.nrLimVer = new System.Windows.Forms.NumericUpDown();
            this.nrLimTam = new System.Windows.Forms.NumericUpDown();
            this.nrLimQtd = new System.Windows.Forms.NumericUpDown();
            this.chkLimVer = new System.Windows.Forms.CheckBox();
            this.chkLimTam = new System.Windows.Forms.CheckBox();
            this.chkLimQtd = new System.Windows.Forms.CheckBox();
            this.btnClaDiv = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.pctdelCLI)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pctdelFAZ)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pctdelTAL)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.grpCritLay.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.tabPage3.SuspendLayout();
            this.grpLimSel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nrLimVer)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nrLimTam)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nrLimQtd)).BeginInit();
            this.SuspendLayout();
            // 
            // lvGrupos
            // 
            this.lvGrupos.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.lvGrupos.HideSelection = false;
            this.lvGrupos.Location = new System.Drawing.Point(8, 40);
            this.lvGrupos.Name = "lvGrupos";
            this.lvGrupos.Size = new System.Drawing.Size(911, 248);
            this.lvGrupos.TabIndex = 0;
            // 
            // btnSair
            // 
            this.btnSair.Location = new System.Drawing.Point(936, 360);
            this.btnSair.Name = "btnSair";
            this.btnSair.Size = new System.Drawing.Size(75, 23);
            this.btnSair.TabIndex = 1;
            this.btnSair.Text = "Sair";
            this.btnSair.UseVisualStyleBackColor = true;
            // 
            // cbCLI
            // 
            this.cbCLI.FormattingEnabled = true;
            this.cbCLI.Location = new System.Drawing.Point(63, 14);
            this.cbCLI.Name = "cbCLI";
            this.cbCLI.Size = new System.Drawing.Size(144, 21);
            this.cbCLI.TabIndex = 2;
            // 
            // cbFAZ
            // 
            this.cbFAZ.FormattingEnabled = true;
            this.cbFAZ.Location = new System.Drawing.Point(237, 14);
            this.cbFAZ.Name = "cbFAZ";
            this.cbFAZ.Size = new System.Drawing.Size(144, 21);
            this.cbFAZ.TabIndex = 4;
            // 
            // button1
            // 
            this.button1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.button1.Location = new System.Drawing.Point(829, 360);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(101, 23);
            this.button1.TabIndex = 5;
            this.button1.Text = "Ler Arquivo";
            this.button1.UseVisualStyleBackColor = true;
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Location = new System.Drawing.Point(697, 12);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(313, 341);
            this.panel1.TabIndex = 6;
            // 
            // cbTAL
            // 
            this.cbTAL.FormattingEnabled = true;
            this.cbTAL.Location = new System.Drawing.Point(63, 41);
            this.cbTAL.Name = "cbTAL";
            this.cbTAL.Size = new System.Drawing.Size(144, 21);
            this.cbTAL.TabIndex = 7;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(5, 17);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(45, 13);
            this.label1.TabIndex = 8;
            this.label1.Text = "Cliente:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(194, 16);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(44, 13);
            this.label2.TabIndex = 9;
            this.label2.Text = "Fazenda:";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(13, 44);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(41, 13);
            this.label3.TabIndex = 10;
            this.label3.Text = "Talhão:";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(218, 44);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(20, 13);
            this.label4.TabIndex = 11;
            this.label4.Text = "Gl:";
            // 
            // cbGLE
            // 
            this.cbGLE.FormattingEnabled = true;
            this.cbGLE.Location = new System.Drawing.Point(237, 41);
            this.cbGLE.Name = "cbGLE";
            this.cbGLE.Size = new System.Drawing.Size(144, 21);
            this.cbGLE.TabIndex = 13;
            // 
            // button2
            // 
            this.button2.Location = new System.Drawing.Point(934, 269);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(75, 23);
            this.button2.TabIndex = 17;
            this.button2.Text = "Desenhar";
            this.button2.UseVisualStyleBackColor = true;
            // 
            // btnLayers
            // 
            this.btnLayers.Location = new System.Drawing.Point(563, 301);
            this.btnLayers.Name = "btnLayers";
            this.btnLayers.Size = new System.Drawing.Size(75, 23);
            this.btnLayers.TabIndex = 34;
            this.btnLayers.Text = "Transpor:";
            this.btnLayers.UseVisualStyleBackColor = true;
            // 
            // cbLayers
            // 
            this.cbLayers.FormattingEnabled = true;
            this.cbLayers.Location = new System.Drawing.Point(644, 303);
            this.cbLayers.Name = "cbLayers";
            this.cbLayers.Size = new System.Drawing.Size(241, 21);
            this.cbLayers.TabIndex = 33;
            this.cbLayers.Text = "<Selecionar uma Camada>";
            // 
            // button3
            // 
            this.button3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.button3.Location = new System.Drawing.Point(8, 360);
            this.button3.Name = "button3";
            this.button3.Size = new System.Drawing.Size(98, 23);
            this.button3.TabIndex = 45;
            this.button3.Text = "Recortar Tudo:";
            this.button3.UseVisualStyleBackColor = true;
            // 
            // pctdelCLI
            // 
            this.pctdelCLI.Image = ((System.Drawing.Image)(resources.GetObject("pctdelCLI.Image")));
            this.pctdelCLI.Location = new System.Drawing.Point(413, 17);
            this.pctdelCLI.Name = "pctdelCLI";
            this.pctdelCLI.Size = new System.Drawing.Size(15, 15);
            this.pctdelCLI.TabIndex = 48;
            this.pctdelCLI.TabStop = false;
            // 
            // pctdelFAZ
            // 
            this.pctdelFAZ.Image = ((System.Drawing.Image)(resources.GetObject("pctdelFAZ.Image")));
            this.pctdelFAZ.Location = new System.Drawing.Point(587, 17);
            this.pctdelFAZ.Name = "pctdelFAZ";
            this.pctdelFAZ.Size = new System.Drawing.Size(15, 15);
            this.pctdelFAZ.TabIndex = 48;
            this.pctdelFAZ.TabStop = false;
            // 
            // pctdelTAL
            // 
            this.pctdelTAL.Image = ((System.Drawing.Image)(resources.GetObject("pctdelTAL.Image")));
            this.pctdelTAL.Location = new System.Drawing.Point(587, 44);
            this.pctdelTAL.Name = "pctdelTAL";
            this.pctdelTAL.Size = new System.Drawing.Size(15, 15);
            this.pctdelTAL.TabIndex = 49;
            this.pctdelTAL.TabStop = false;
            // 
            // cbTipo
            // 
            this.cbTipo.FormattingEnabled = true;
            this.cbTipo.Location = new System.Drawing.Point(71, 43);
            this.cbTipo.Name = "cbTipo";
            this.cbTipo.Size = new System.Drawing.Size(144, 21);
            this.cbTipo.TabIndex = 50;
            this.cbTipo.Text = "LIM_UTIL";
            // 
            // button4
            // 
            this.button4.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.button4.Location = new System.Drawing.Point(658, 360);
            this.button4.Name = "button4";
            this.button4.Size = new System.Drawing.Size(155, 23);
            this.button4.TabIndex = 51;
            this.button4.Text = "Exportar Grupos para ShapeFile";
            this.button4.UseVisualStyleBackColor = true;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(16, 46);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(36, 13);
            this.label6.TabIndex = 52;
            this.label6.Text = "Tipo: ";
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.pctdelCLI);
            this.groupBox1.Controls.Add(this.cbCLI);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.pctdelFAZ);
            this.groupBox1.Controls.Add(this.cbFAZ);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.pctdelTAL);
            this.groupBox1.Controls.Add(this.cbTAL);
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Controls.Add(this.cbGLE);
            this.groupBox1.Location = new System.Drawing.Point(5, 297);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(612, 69);
            this.groupBox1.TabIndex = 53;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Critéro Aba";
            // 
            // groupBox2
            // 
            this.groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox2.Controls.Add(this.btnLimpar);
            this.groupBox2.Controls.Add(this.btnGrupo);
            this.groupBox2.Controls.Add(this.btnGleba);
            this.groupBox2.Controls.Add(this.btnTipo);
            this.groupBox2.Controls.Add(this.btnNome);
            this.groupBox2.Controls.Add(this.label6);
            this.groupBox2.Controls.Add(this.cbTipo);
            this.groupBox2.Location = new System.Drawing.Point(6, 293);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(419, 73);
            this.groupBox2.TabIndex = 57;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Critério Grupo";
            // 
            // btnLimpar
            // 
            this.btnLimpar.Location = new System.Drawing.Point(5, 14);
            this.btnLimpar.Name = "btnLimpar";
            this.btnLimpar.Size = new System.Drawing.Size(93, 23);
            this.btnLimpar.TabIndex = 59;
            this.btnLimpar.Text = "Limpar agora!";
            this.btnLimpar.UseVisualStyleBackColor = true;
            // 
            // btnGrupo
            // 
            this.btnGrupo.Location = new System.Drawing.Point(320, 40);
            this.btnGrupo.Name = "btnGrupo";
            this.btnGrupo.Size = new System.Drawing.Size(93, 23);
            this.btnGrupo.TabIndex = 59;
            this.btnGrupo.Text = "Dissolver Grupo";
            this.btnGrupo.UseVisualStyleBackColor = true;
            // 
            // btnGleba
            // 
            this.btnGleba.Location = new System.Drawing.Point(227, 43);
            this.btnGleba.Name = "btnGleba";
            this.btnGleba.Size = new System.Drawing.Size(93, 23);
            this.btnGleba.TabIndex = 58;
            this.btnGleba.Text = "por Gleba";
            this.btnGleba.UseVisualStyleBackColor = true;
            // 
            // btnTipo
            // 
            this.btnTipo.Location = new System.Drawing.Point(227, 14);
            this.btnTipo.Name = "btnTipo";
            this.btnTipo.Size = new System.Drawing.Size(93, 23);
            this.btnTipo.TabIndex = 57;
            this.btnTipo.Text = "por Tipo";
            this.btnTipo.UseVisualStyleBackColor = true;
            // 
            // btnNome
            // 
            this.btnNome.Location = new System.Drawing.Point(319, 14);
            this.btnNome.Name = "btnNome";
            this.btnNome.Size = new System.Drawing.Size(93, 23);
            this.btnNome.TabIndex = 56;
            this.btnNome.Text = "por Nome";
            this.btnNome.UseVisualStyleBackColor = true;
            // 
            // tabControl1
            // 
            this.tabControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Controls.Add(this.tabPage3);
            this.tabControl1.Location = new System.Drawing.Point(-1, 4);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(1020, 406);
            this.tabControl1.TabIndex = 58;
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.grpCritLay);
            this.tabPage1.Controls.Add(this.lvGrupos);
            this.tabPage1.Location = new System.Drawing.Point(4, 22);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(1012, 380);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "Classificação das áreas por Camada";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // grpCritLay
            // 
            this.grpCritLay.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.grpCritLay.BackColor = System.Drawing.Color.Transparent;
            this.grpCritLay.Controls.Add(this.button11);
            this.grpCritLay.Controls.Add(this.button10);
            this.grpCritLay.Controls.Add(this.button9);
            this.grpCritLay.Controls.Add(this.button8);
            this.grpCritLay.Controls.Add(this.button7);
            this.grpCritLay.Controls.Add(this.button6);
            this.grpCritLay.Controls.Add(this.button5);
            this.grpCritLay.Location = new System.Drawing.Point(8, 294);
            this.grpCritLay.Name = "grpCritLay";
            this.grpCritLay.Size = new System.Drawing.Size(809, 80);
            this.grpCritLay.TabIndex = 1;
            this.grpCritLay.TabStop = false;
            this.grpCritLay.Text = "Critério para Classificar as áreas por CAMADA";
            // 
            // button11
            // 
            this.button11.Location = new System.Drawing.Point(551, 17);
            this.button11.Name = "button11";
            this.button11.Size = new System.Drawing.Size(89, 23);
            this.button11.TabIndex = 6;
            this.button11.Text = "RESETAR";
            this.button11.UseVisualStyleBackColor = true;
            // 
            // button10
            // 
            this.button10.Location = new System.Drawing.Point(645, 17);
            this.button10.Name = "button10";
            this.button10.Size = new System.Drawing.Size(79, 54);
            this.button10.TabIndex = 5;
            this.button10.Text = "Classificar!";
            this.button10.UseVisualStyleBackColor = true;
            // 
            // button9
            // 
            this.button9.BackColor = System.Drawing.Color.White;
            this.button9.Location = new System.Drawing.Point(542, 50);
            this.button9.Name = "button9";
            this.button9.Size = new System.Drawing.Size(97, 23);
            this.button9.TabIndex = 4;
            this.button9.Text = "MONTAR LEGENDA";
            this.button9.UseVisualStyleBackColor = false;
            // 
            // button8
            // 
            this.button8.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.button8.Location = new System.Drawing.Point(6, 48);
            this.button8.Name = "button8";
            this.button8.Size = new System.Drawing.Size(72, 23);
            this.button8.TabIndex = 3;
            this.button8.Text = "Reverter";
            this.button8.UseVisualStyleBackColor = true;
            // 
            // button7
            // 
            this.button7.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.button7.Location = new System.Drawing.Point(6, 19);
            this.button7.Name = "button7";
            this.button7.Size = new System.Drawing.Size(72, 23);
            this.button7.TabIndex = 2;
            this.button7.Text = "ACAD";
            this.button7.UseVisualStyleBackColor = true;
            // 
            // button6
            // 
            this.button6.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.button6.Location = new System.Drawing.Point(73, 17);
            this.button6.Name = "button6";
            this.button6.Size = new System.Drawing.Size(72, 54);
            this.button6.TabIndex = 1;
            this.button6.Text = "Aplicar";
            this.button6.UseVisualStyleBackColor = true;
            // 
            // button5
            // 
            this.button5.AccessibleRole = System.Windows.Forms.AccessibleRole.Indicator;
            this.button5.Location = new System.Drawing.Point(387, 17);
            this.button5.Name = "button5";
            this.button5.Size = new System.Drawing.Size(149, 23);
            this.button5.TabIndex = 0;
            this.button5.Text = "Adicionar Linha Critério +";
            this.button5.UseVisualStyleBackColor = true;
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.lvLeg);
            this.tabPage2.Controls.Add(this.btnLegenda);
            this.tabPage2.Location = new System.Drawing.Point(4, 22);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage2.Size = new System.Drawing.Size(1012, 380);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "Legendas";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // lvLeg
            // 
            this.lvLeg.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lvLeg.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.lvLeg.HideSelection = false;
            this.lvLeg.Location = new System.Drawing.Point(3, 3);
            this.lvLeg.Name = "lvLeg";
            this.lvLeg.Size = new System.Drawing.Size(1012, 343);
            this.lvLeg.TabIndex = 17;
            this.lvLeg.UseCompatibleStateImageBehavior = false;
            this.lvLeg.View = System.Windows.Forms.View.Details;
            // 
            // btnLegenda
            // 
            this.btnLegenda.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnLegenda.Location = new System.Drawing.Point(934, 351);
            this.btnLegenda.Name = "btnLegenda";
            this.btnLegenda.Size = new System.Drawing.Size(75, 23);
            this.btnLegenda.TabIndex = 16;
            this.btnLegenda.Text = "Legenda";
            this.btnLegenda.UseVisualStyleBackColor = true;
            // 
            // btnReconhecer
            // 
            this.btnReconhecer.Location = new System.Drawing.Point(829, 302);
            this.btnReconhecer.Name = "btnReconhecer";
            this.btnReconhecer.Size = new System.Drawing.Size(136, 23);
            this.btnReconhecer.TabIndex = 59;
            this.btnReconhecer.Text = "reconhecer e atualizar";
            this.btnReconhecer.UseVisualStyleBackColor = true;
            // 
            // btnCFT
            // 
            this.btnCFT.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnCFT.Location = new System.Drawing.Point(108, 360);
            this.btnCFT.Name = "btnCFT";
            this.btnCFT.Size = new System.Drawing.Size(90, 23);
            this.btnCFT.TabIndex = 60;
            this.btnCFT.Text = "Renomear";
            this.btnCFT.UseVisualStyleBackColor = true;
            // 
            // tabPage3
            // 
            this.tabPage3.Controls.Add(this.grpLimSel);
            this.tabPage3.Location = new System.Drawing.Point(4, 22);
            this.tabPage3.Name = "tabPage3";
            this.tabPage3.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage3.Size = new System.Drawing.Size(1012, 380);
            this.tabPage3.TabIndex = 2;
            this.tabPage3.Text = "Limite das Selecões";
            this.tabPage3.UseVisualStyleBackColor = true;
            // 
            // grpLimSel
            // 
            this.grpLimSel.Controls.Add(this.nrLimVer);
            this.grpLimSel.Controls.Add(this.nrLimTam);
            this.grpLimSel.Controls.Add(this.nrLimQtd);
            this.grpLimSel.Controls.Add(this.chkLimVer);
            this.grpLimSel.Controls.Add(this.chkLimTam);
            this.grpLimSel.Controls.Add(this.chkLimQtd);
            this.grpLimSel.Location = new System.Drawing.Point(15, 15);
            this.grpLimSel.Name = "grpLimSel";
            this.grpLimSel.Size = new System.Drawing.Size(506, 207);
            this.grpLimSel.TabIndex = 0;
            this.grpLimSel.TabStop = false;
            this.grpLimSel.Text = "Limitadores de classificação das áreas";
            // 
            // nrLimVer
            // 
            this.nrLimVer.Location = new System.Drawing.Point(244, 64);
            this.nrLimVer.Maximum = new decimal(new int[] {
            90000,
            0,
            0,
            0});
            this.nrLimVer.Minimum = new decimal(new int[] {
            500,
            0,
            0,
            0});
            this.nrLimVer.Name = "nrLimVer";
            this.nrLimVer.Size = new System.Drawing.Size(120, 20);
            this.nrLimVer.TabIndex = 5;
            this.nrLimVer.Value = new decimal(new int[] {
            20000,
            0,
            0,
            0});
            // 
            // nrLimTam
            // 
            this.nrLimTam.Location = new System.Drawing.Point(244, 38);
            this.nrLimTam.Maximum = new decimal(new int[] {
            32700,
            0,
            0,
            0});
            this.nrLimTam.Minimum = new decimal(new int[] {
            256,
            0,
            0,
            0});
            this.nrLimTam.Name = "nrLimTam";
            this.nrLimTam.Size = new System.Drawing.Size(120, 20);
            this.nrLimTam.TabIndex = 4;
            this.nrLimTam.Value = new decimal(new int[] {
            32767,
            0,
            0,
            0});
            // 
            // nrLimQtd
            // 
            this.nrLimQtd.Location = new System.Drawing.Point(244, 12);
            this.nrLimQtd.Maximum = new decimal(new int[] {
            32700,
            0,
            0,
            0});
            this.nrLimQtd.Minimum = new decimal(new int[] {
            256,
            0,
            0,
            0});
            this.nrLimQtd.Name = "nrLimQtd";
            this.nrLimQtd.Size = new System.Drawing.Size(120, 20);
            this.nrLimQtd.TabIndex = 3;
            this.nrLimQtd.Value = new decimal(new int[] {
            2000,
            0,
            0,
            0});
            // 
            // chkLimVer
            // 
            this.chkLimVer.AutoSize = true;
            this.chkLimVer.Location = new System.Drawing.Point(6, 66);
            this.chkLimVer.Name = "chkLimVer";
            this.chkLimVer.Size = new System.Drawing.Size(140, 17);
            this.chkLimVer.TabIndex = 0;
            this.chkLimVer.Text = "Limitar Máx. Vértices/Área";
            this.chkLimVer.UseVisualStyleBackColor = true;
            // 
            // chkLimTam
            // 
            this.chkLimTam.AutoSize = true;
            this.chkLimTam.Location = new System.Drawing.Point(6, 41);
            this.chkLimTam.Name = "chkLimTam";
            this.chkLimTam.Size = new System.Drawing.Size(152, 17);
            this.chkLimTam.TabIndex = 0;
            this.chkLimTam.Text = "Limitar Máx. Tamanho Grupo";
            this.chkLimTam.UseVisualStyleBackColor = true;
            // 
            // chkLimQtd
            // 
            this.chkLimQtd.AutoSize = true;
            this.chkLimQtd.Location = new System.Drawing.Point(6, 19);
            this.chkLimQtd.Name = "chkLimQtd";
            this.chkLimQtd.Size = new System.Drawing.Size(157, 17);
            this.chkLimQtd.TabIndex = 0;
            this.chkLimQtd.Text = "Limitar Máx. Áreas por Grupo";
            this.chkLimQtd.UseVisualStyleBackColor = true;
            // 
            // btnClaDiv
            // 
            this.btnClaDiv.Location = new System.Drawing.Point(429, 296);
            this.btnClaDiv.Name = "btnClaDiv";
            this.btnClaDiv.Size = new System.Drawing.Size(178, 67);
            this.btnClaDiv.TabIndex = 61;
            this.btnClaDiv.Text = "Classificação por Limites";
            this.btnClaDiv.UseVisualStyleBackColor = true;
            // 
            // CLASS
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1017, 396);
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.button3);
            this.Controls.Add(this.button4);
            this.Controls.Add(this.btnClaDiv);
            this.Controls.Add(this.btnReconhecer);
            this.Controls.Add(this.btnCFT);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.btnLayers);
            this.Controls.Add(this.cbLayers);
            this.Controls.Add(this.btnSair);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.groupBox2);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CLASS";
            this.Load += new System.EventHandler(this.CLASS_Load);
            this.lvGrupos.Click += new System.EventHandler(this.lvGrupos_Click);
            this.lvGrupos.SelectedIndexChanged += new System.EventHandler(this.lvGrupos_SelectedIndexChanged);
            this.button1.Click += new System.EventHandler(this.button1_Click_1);
            this.button2.Click += new System.EventHandler(this.button2_Click);
            this.button3.Click += new System.EventHandler(this.button3_Click_1);
            this.button4.Click += new System.EventHandler(this.button4_Click);
            this.btnLayers.Click += new System.EventHandler(this.btnLayers_Click);
            this.pctdelCLI.Click += new System.EventHandler(this.pctdelCLI_Click);
            this.pctdelFAZ.Click += new System.EventHandler(this.pctdelFAZ_Click);
            this.pctdelTAL.Click += new System.EventHandler(this.pctdelTAL_Click);
            this.cbCLI.Leave += new System.EventHandler(this.cbCLI_Leave);
            this.cbFAZ.Leave += new System.EventHandler(this.cbFAZ_Leave);
            this.cbTAL.Leave += new System.EventHandler(this.cbTAL_Leave);
            this.cbCLI.SelectedIndexChanged += new System.EventHandler(this.cbCLI_SelectedIndexChanged);
            this.cbFAZ.SelectedIndexChanged += new System.EventHandler(this.cbFAZ_SelectedIndexChanged);
            this.cbTAL.SelectedIndexChanged += new System.EventHandler(this.cbTAL_SelectedIndexChanged);
            this.cbCLI.SelectedValueChanged += new System.EventHandler(this.cbCLI_SelectedValueChanged);
            this.cbFAZ.SelectedValueChanged += new System.EventHandler(this.cbFAZ_SelectedValueChanged);
            this.cbTAL.SelectedValueChanged += new System.EventHandler(this.cbTAL_SelectedValueChanged);
            this.cbCLI.TextChanged += new System.EventHandler(this.cbCLI_TextChanged);
            this.cbCLI.TextUpdate += new System.EventHandler(this.cbCLI_TextUpdate);
            this.cbCLI.Validated += new System.EventHandler(this.cbCLI_Validated);
            this.cbGLE.SelectedIndexChanged += new System.EventHandler(this.cbGLE_SelectedIndexChanged);
            this.cbTipo.SelectedIndexChanged += new System.EventHandler(this.cbTipo_SelectedIndexChanged);
            this.tabPage1.Click += new System.EventHandler(this.tabPage1_Click);
            this.btnReconhecer.Click += new System.EventHandler(this.btnReconhecer_Click);
            this.chkLimQtd.CheckedChanged += new System.EventHandler(this.chkLimQtd_CheckedChanged);
            this.chkLimTam.CheckedChanged += new System.EventHandler(this.chkLimTam_CheckedChanged);
            this.chkLimVer.CheckedChanged += new System.EventHandler(this.chkLimVer_CheckedChanged);
            this.nrLimQtd.ValueChanged += new System.EventHandler(this.nrLimQtd_ValueChanged);
            this.nrLimTam.ValueChanged += new System.EventHandler(this.nrLimTam_ValueChanged);
            this.nrLimVer.ValueChanged += new System.EventHandler(this.nrLimVer_ValueChanged);
            this.btnClaDiv.Click += new System.EventHandler(this.btnClaDiv_Click_1);
            this.btnCFT.Click += new System.EventHandler(this.button5_Click);
            this.btnGleba.Click += new System.EventHandler(this.button7_Click);
            this.btnTipo.Click += new System.EventHandler(this.button6_Click);
            this.btnGrupo.Click += new System.EventHandler(this.button8_Click);
            this.btnNome.Click += new System.EventHandler(this.button10_Click);
            this.btnLimpar.Click += new System.EventHandler(this.button9_Click);
            this.btnLegenda.Click += new System.EventHandler(this.btnLegenda_Click);
            this.button5.Click += new System.EventHandler(this.button5_Click_1);
            this.button6.Click += new System.EventHandler(this.button6_Click_1);
            this.button7.Click += new System.EventHandler(this.button7_Click_1);
            this.button8.Click += new System.EventHandler(this.button8_Click_1);
            this.button9.Click += new System.EventHandler(this.button9_Click_1);
            this.button10.Click += new System.EventHandler(this.button10_Click_1);
            this.button11.Click += new System.EventHandler(this.button11_Click);
            this.btnSair.Click += new System.EventHandler(this.btnSair_Click);
            ((System.ComponentModel.ISupportInitialize)(this.pctdelCLI)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pctdelFAZ)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pctdelTAL)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.grpCritLay.ResumeLayout(false);
            this.tabPage2.ResumeLayout(false);
            this.tabPage3.ResumeLayout(false);
            this.grpLimSel.ResumeLayout(false);
            this.grpLimSel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nrLimVer)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nrLimTam)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nrLimQtd)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        protected override bool ProcessDialogKey(Keys keyData)
        {
            if (ModifierKeys == Keys.None)
            {
                if (keyData == Keys.Escape)
                {
                    DialogResult = DialogResult.Cancel;
                    this.Close();
                }
            }
            return base.ProcessDialogKey(keyData);
        }
    }
}
