namespace GarraTix
{
    public partial class IMPORT
    {
        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(IMPORT));
            this.statusStrip = new System.Windows.Forms.StatusStrip();
            this.pbrImport = new System.Windows.Forms.ToolStripProgressBar();
            this.lbStatus = new System.Windows.Forms.ToolStripStatusLabel();
            this.treeBrands = new System.Windows.Forms.TreeView();
            this.imageListBrands = new System.Windows.Forms.ImageList(this.components);
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnFolder = new System.Windows.Forms.Button();
            this.txtFolder = new System.Windows.Forms.TextBox();
            this.cbCoords = new System.Windows.Forms.ComboBox();
            this.btnExpand = new System.Windows.Forms.Button();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.btnConvert = new System.Windows.Forms.Button();
            this.btnExpandFields = new System.Windows.Forms.Button();
            this.lbSelect = new System.Windows.Forms.Label();
            this.cbSelect = new System.Windows.Forms.ComboBox();
            this.tree = new System.Windows.Forms.TreeView();
            this.gbJD = new System.Windows.Forms.GroupBox();
            this.ckbPerfil = new System.Windows.Forms.CheckBox();
            this.cbPerfil = new System.Windows.Forms.ComboBox();
            this.gbOrgs = new System.Windows.Forms.GroupBox();
            this.btnLimpaLogin = new System.Windows.Forms.Button();
            this.ckbLandmarks = new System.Windows.Forms.CheckBox();
            this.btnAuthOrgs = new System.Windows.Forms.Button();
            this.cbxOrgs = new System.Windows.Forms.ComboBox();
            this.gbGeneric = new System.Windows.Forms.GroupBox();
            this.lbCoverageWidth = new System.Windows.Forms.Label();
            this.ckbCoverages = new System.Windows.Forms.CheckBox();
            this.txtCoverageWidth = new System.Windows.Forms.TextBox();
            this.txtDistLiga = new System.Windows.Forms.TextBox();
            this.lbDistLiga = new System.Windows.Forms.Label();
            this.ckbLinesSHP = new System.Windows.Forms.CheckBox();
            this.ckbCvtInnerRingsRate = new System.Windows.Forms.CheckBox();
            this.gbPercent = new System.Windows.Forms.GroupBox();
            this.txt100 = new System.Windows.Forms.Label();
            this.txt90 = new System.Windows.Forms.Label();
            this.txt80 = new System.Windows.Forms.Label();
            this.txt70 = new System.Windows.Forms.Label();
            this.txt60 = new System.Windows.Forms.Label();
            this.txt50 = new System.Windows.Forms.Label();
            this.txt40 = new System.Windows.Forms.Label();
            this.txt30 = new System.Windows.Forms.Label();
            this.txt20 = new System.Windows.Forms.Label();
            this.txt10 = new System.Windows.Forms.Label();
            this.trackBar = new System.Windows.Forms.TrackBar();
            this.ckbGenerateSHP = new System.Windows.Forms.CheckBox();
            this.ckbAtts = new System.Windows.Forms.CheckBox();
            this.ckbWorkStatus = new System.Windows.Forms.CheckBox();
            this.ckbSubfolders = new System.Windows.Forms.CheckBox();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.ttPerfil = new System.Windows.Forms.ToolTip(this.components);
            this.statusStrip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.gbJD.SuspendLayout();
            this.gbOrgs.SuspendLayout();
            this.gbGeneric.SuspendLayout();
            this.gbPercent.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBar)).BeginInit();
            this.SuspendLayout();
            // 
            // statusStrip
            // 
            this.statusStrip.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.pbrImport,
            this.lbStatus});
            this.statusStrip.Location = new System.Drawing.Point(0, 699);
            this.statusStrip.Name = "statusStrip";
            this.statusStrip.Size = new System.Drawing.Size(1232, 34);
            this.statusStrip.TabIndex = 7;
            this.statusStrip.Text = "statusStrip1";
            // 
            // pbrImport
            // 
            this.pbrImport.Name = "pbrImport";
            this.pbrImport.Size = new System.Drawing.Size(150, 26);
            this.pbrImport.Visible = false;
            // 
            // lbStatus
            // 
            this.lbStatus.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbStatus.ForeColor = System.Drawing.Color.Red;
            this.lbStatus.Name = "lbStatus";
            this.lbStatus.Size = new System.Drawing.Size(54, 28);
            this.lbStatus.Text = "label";
            this.lbStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // treeBrands
            // 
            this.treeBrands.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.treeBrands.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.treeBrands.HideSelection = false;
            this.treeBrands.HotTracking = true;
            this.treeBrands.ImageIndex = 0;
            this.treeBrands.ImageList = this.imageListBrands;
            this.treeBrands.Indent = 35;
            this.treeBrands.ItemHeight = 34;
            this.treeBrands.Location = new System.Drawing.Point(11, 6);
            this.treeBrands.Name = "treeBrands";
            this.treeBrands.SelectedImageIndex = 0;
            this.treeBrands.Size = new System.Drawing.Size(293, 654);
            this.treeBrands.TabIndex = 9;
            this.treeBrands.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeBrands_AfterSelect);
            // 
            // imageListBrands
            // 
            this.imageListBrands.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListBrands.ImageStream")));
            this.imageListBrands.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListBrands.Images.SetKeyName(0, "AGCO-ICON6.png");
            this.imageListBrands.Images.SetKeyName(1, "CNH3-ICON.png");
            this.imageListBrands.Images.SetKeyName(2, "FEND QUADRADO.png");
            this.imageListBrands.Images.SetKeyName(3, "HEXAGON.png");
            this.imageListBrands.Images.SetKeyName(4, "isoxml.png");
            this.imageListBrands.Images.SetKeyName(5, "JACTO2.png");
            this.imageListBrands.Images.SetKeyName(6, "JDP.bmp");
            this.imageListBrands.Images.SetKeyName(7, "OpsCenter_ico.png");
            this.imageListBrands.Images.SetKeyName(8, "LP3.png");
            this.imageListBrands.Images.SetKeyName(9, "PLA-ICON.png");
            this.imageListBrands.Images.SetKeyName(10, "pp.png");
            this.imageListBrands.Images.SetKeyName(11, "Raven_Novo.png");
            this.imageListBrands.Images.SetKeyName(12, "SHP.png");
            this.imageListBrands.Images.SetKeyName(13, "solinftec.png");
            this.imageListBrands.Images.SetKeyName(14, "stara1.png");
            this.imageListBrands.Images.SetKeyName(15, "TAP_icon.ico");
            this.imageListBrands.Images.SetKeyName(16, "Topcon_Logo_TallBlueBlackRGB.png");
            this.imageListBrands.Images.SetKeyName(17, "trimble_figura.png");
            this.imageListBrands.Images.SetKeyName(18, "TRIMBLE-ICON7.png");
            this.imageListBrands.Images.SetKeyName(19, "FENDT QUADRADO.jpg");
            this.imageListBrands.Images.SetKeyName(20, "DJI_logo.png");
            this.imageListBrands.Images.SetKeyName(21, "AGRES_logo_cropped.png");
            this.imageListBrands.Images.SetKeyName(22, "");
            this.imageListBrands.Images.SetKeyName(23, "FJDynamics_logo.png");
            this.imageListBrands.Images.SetKeyName(24, "Valtra_SYNOREL.png");
            this.imageListBrands.Images.SetKeyName(25, "");
            this.imageListBrands.Images.SetKeyName(26, "FieldView_SYNOREL.png");
            this.imageListBrands.Images.SetKeyName(27, "JSON_SYNOREL.jpg");
            this.imageListBrands.Images.SetKeyName(28, "AFS.png");
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnOK.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.2F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnOK.Location = new System.Drawing.Point(11, 665);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(108, 30);
            this.btnOK.TabIndex = 8;
            this.btnOK.Text = "&OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.2F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnCancel.Location = new System.Drawing.Point(321, 665);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(108, 30);
            this.btnCancel.TabIndex = 7;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnFolder
            // 
            this.btnFolder.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnFolder.Location = new System.Drawing.Point(739, 1);
            this.btnFolder.Name = "btnFolder";
            this.btnFolder.Size = new System.Drawing.Size(45, 28);
            this.btnFolder.TabIndex = 10;
            this.btnFolder.Text = "...";
            this.btnFolder.UseVisualStyleBackColor = true;
            this.btnFolder.Click += new System.EventHandler(this.btnFolder_Click);
            // 
            // txtFolder
            // 
            this.txtFolder.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtFolder.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtFolder.Location = new System.Drawing.Point(310, 5);
            this.txtFolder.Name = "txtFolder";
            this.txtFolder.ReadOnly = true;
            this.txtFolder.Size = new System.Drawing.Size(423, 22);
            this.txtFolder.TabIndex = 11;
            this.txtFolder.TabStop = false;
            this.txtFolder.WordWrap = false;
            // 
            // cbCoords
            // 
            this.cbCoords.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbCoords.Enabled = false;
            this.cbCoords.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.2F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cbCoords.FormattingEnabled = true;
            this.cbCoords.Location = new System.Drawing.Point(435, 666);
            this.cbCoords.Name = "cbCoords";
            this.cbCoords.Size = new System.Drawing.Size(400, 28);
            this.cbCoords.TabIndex = 15;
            // 
            // btnExpand
            // 
            this.btnExpand.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnExpand.Location = new System.Drawing.Point(790, 1);
            this.btnExpand.Name = "btnExpand";
            this.btnExpand.Size = new System.Drawing.Size(45, 28);
            this.btnExpand.TabIndex = 23;
            this.btnExpand.Text = ">>";
            this.btnExpand.UseVisualStyleBackColor = true;
            this.btnExpand.Visible = false;
            this.btnExpand.Click += new System.EventHandler(this.btnExpand_Click);
            // 
            // splitContainer1
            // 
            this.splitContainer1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.splitContainer1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.btnCancel);
            this.splitContainer1.Panel1.Controls.Add(this.btnConvert);
            this.splitContainer1.Panel1.Controls.Add(this.btnOK);
            this.splitContainer1.Panel1.Controls.Add(this.btnExpandFields);
            this.splitContainer1.Panel1.Controls.Add(this.lbSelect);
            this.splitContainer1.Panel1.Controls.Add(this.cbSelect);
            this.splitContainer1.Panel1.Controls.Add(this.btnExpand);
            this.splitContainer1.Panel1.Controls.Add(this.cbCoords);
            this.splitContainer1.Panel1.Controls.Add(this.tree);
            this.splitContainer1.Panel1.Controls.Add(this.txtFolder);
            this.splitContainer1.Panel1.Controls.Add(this.btnFolder);
            this.splitContainer1.Panel1.Controls.Add(this.treeBrands);
            this.splitContainer1.Panel1MinSize = 790;
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.AutoScroll = true;
            this.splitContainer1.Panel2.Controls.Add(this.gbJD);
            this.splitContainer1.Panel2.Controls.Add(this.gbOrgs);
            this.splitContainer1.Panel2.Controls.Add(this.gbGeneric);
            this.splitContainer1.Size = new System.Drawing.Size(1232, 699);
            this.splitContainer1.SplitterDistance = 840;
            this.splitContainer1.TabIndex = 8;
            // 
            // btnConvert
            // 
            this.btnConvert.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnConvert.Enabled = false;
            this.btnConvert.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.2F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnConvert.Location = new System.Drawing.Point(125, 665);
            this.btnConvert.Name = "btnConvert";
            this.btnConvert.Size = new System.Drawing.Size(190, 30);
            this.btnConvert.TabIndex = 8;
            this.btnConvert.Text = "&Convert";
            this.btnConvert.UseVisualStyleBackColor = true;
            this.btnConvert.Click += new System.EventHandler(this.btnConvert_Click);
            // 
            // btnExpandFields
            // 
            this.btnExpandFields.Location = new System.Drawing.Point(310, 33);
            this.btnExpandFields.Name = "btnExpandFields";
            this.btnExpandFields.Size = new System.Drawing.Size(30, 26);
            this.btnExpandFields.TabIndex = 39;
            this.btnExpandFields.Text = "+";
            this.btnExpandFields.UseVisualStyleBackColor = true;
            this.btnExpandFields.Click += new System.EventHandler(this.btnExpandFields_Click);
            // 
            // lbSelect
            // 
            this.lbSelect.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.0F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbSelect.Location = new System.Drawing.Point(345, 36);
            this.lbSelect.Name = "lbSelect";
            this.lbSelect.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.lbSelect.Size = new System.Drawing.Size(134, 20);
            this.lbSelect.TabIndex = 38;
            this.lbSelect.Text = "lbSelect";
            this.lbSelect.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cbSelect
            // 
            this.cbSelect.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbSelect.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cbSelect.FormattingEnabled = true;
            this.cbSelect.Location = new System.Drawing.Point(485, 33);
            this.cbSelect.Name = "cbSelect";
            this.cbSelect.Size = new System.Drawing.Size(350, 26);
            this.cbSelect.TabIndex = 37;
            this.cbSelect.SelectedIndexChanged += new System.EventHandler(this.cbSelect_SelectedIndexChanged);
            // 
            // tree
            // 
            this.tree.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tree.CheckBoxes = true;
            this.tree.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tree.FullRowSelect = true;
            this.tree.HotTracking = true;
            this.tree.Location = new System.Drawing.Point(310, 65);
            this.tree.Name = "tree";
            this.tree.Size = new System.Drawing.Size(525, 595);
            this.tree.TabIndex = 12;
            this.tree.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.tree_AfterCheck);
            this.tree.BeforeExpand += new System.Windows.Forms.TreeViewCancelEventHandler(this.tree_BeforeExpand);
            this.tree.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.tree_NodeMouseClick);
            // 
            // gbJD
            // 
            this.gbJD.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gbJD.Controls.Add(this.ckbPerfil);
            this.gbJD.Controls.Add(this.cbPerfil);
            this.gbJD.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.gbJD.Location = new System.Drawing.Point(4, 374);
            this.gbJD.Name = "gbJD";
            this.gbJD.Size = new System.Drawing.Size(378, 58);
            this.gbJD.TabIndex = 28;
            this.gbJD.TabStop = false;
            this.gbJD.Text = "John Deere";
            // 
            // ckbPerfil
            // 
            this.ckbPerfil.AutoSize = true;
            this.ckbPerfil.Location = new System.Drawing.Point(6, 28);
            this.ckbPerfil.Name = "ckbPerfil";
            this.ckbPerfil.Size = new System.Drawing.Size(87, 22);
            this.ckbPerfil.TabIndex = 30;
            this.ckbPerfil.Text = "ckbPerfil";
            this.ckbPerfil.UseVisualStyleBackColor = true;
            this.ckbPerfil.CheckedChanged += new System.EventHandler(this.ckbPerfil_CheckedChanged);
            // 
            // cbPerfil
            // 
            this.cbPerfil.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbPerfil.Enabled = false;
            this.cbPerfil.FormattingEnabled = true;
            this.cbPerfil.Location = new System.Drawing.Point(93, 22);
            this.cbPerfil.Name = "cbPerfil";
            this.cbPerfil.Size = new System.Drawing.Size(280, 26);
            this.cbPerfil.TabIndex = 0;
            this.cbPerfil.SelectedIndexChanged += new System.EventHandler(this.cbPerfil_SelectedIndexChanged);
            // 
            // gbOrgs
            // 
            this.gbOrgs.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gbOrgs.Controls.Add(this.btnLimpaLogin);
            this.gbOrgs.Controls.Add(this.ckbLandmarks);
            this.gbOrgs.Controls.Add(this.btnAuthOrgs);
            this.gbOrgs.Controls.Add(this.cbxOrgs);
            this.gbOrgs.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.gbOrgs.Location = new System.Drawing.Point(4, 438);
            this.gbOrgs.Name = "gbOrgs";
            this.gbOrgs.Size = new System.Drawing.Size(378, 130);
            this.gbOrgs.TabIndex = 20;
            this.gbOrgs.TabStop = false;
            this.gbOrgs.Text = "gbOrgs";
            // 
            // btnLimpaLogin
            // 
            this.btnLimpaLogin.BackColor = System.Drawing.SystemColors.Control;
            this.btnLimpaLogin.Enabled = false;
            this.btnLimpaLogin.Location = new System.Drawing.Point(6, 90);
            this.btnLimpaLogin.Name = "btnLimpaLogin";
            this.btnLimpaLogin.Size = new System.Drawing.Size(367, 32);
            this.btnLimpaLogin.TabIndex = 23;
            this.btnLimpaLogin.Text = "Apagar dados de login";
            this.btnLimpaLogin.UseVisualStyleBackColor = false;
            this.btnLimpaLogin.Click += new System.EventHandler(this.btnLimpaLogin_Click);
            // 
            // ckbLandmarks
            // 
            this.ckbLandmarks.AutoSize = true;
            this.ckbLandmarks.Location = new System.Drawing.Point(6, 60);
            this.ckbLandmarks.Name = "ckbLandmarks";
            this.ckbLandmarks.Size = new System.Drawing.Size(128, 22);
            this.ckbLandmarks.TabIndex = 22;
            this.ckbLandmarks.Text = "ckbLandmarks";
            this.ckbLandmarks.UseVisualStyleBackColor = true;
            // 
            // btnAuthOrgs
            // 
            this.btnAuthOrgs.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnAuthOrgs.Location = new System.Drawing.Point(329, 26);
            this.btnAuthOrgs.Name = "btnAuthOrgs";
            this.btnAuthOrgs.Size = new System.Drawing.Size(44, 27);
            this.btnAuthOrgs.TabIndex = 1;
            this.btnAuthOrgs.Text = "*";
            this.btnAuthOrgs.UseVisualStyleBackColor = true;
            this.btnAuthOrgs.Click += new System.EventHandler(this.btnAuthOrgs_Click);
            // 
            // cbxOrgs
            // 
            this.cbxOrgs.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbxOrgs.FormattingEnabled = true;
            this.cbxOrgs.Location = new System.Drawing.Point(6, 26);
            this.cbxOrgs.Name = "cbxOrgs";
            this.cbxOrgs.Size = new System.Drawing.Size(316, 26);
            this.cbxOrgs.TabIndex = 0;
            this.cbxOrgs.SelectedIndexChanged += new System.EventHandler(this.cbxOrgs_SelectedIndexChanged);
            // 
            // gbGeneric
            // 
            this.gbGeneric.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gbGeneric.Controls.Add(this.lbCoverageWidth);
            this.gbGeneric.Controls.Add(this.ckbCoverages);
            this.gbGeneric.Controls.Add(this.txtCoverageWidth);
            this.gbGeneric.Controls.Add(this.txtDistLiga);
            this.gbGeneric.Controls.Add(this.lbDistLiga);
            this.gbGeneric.Controls.Add(this.ckbLinesSHP);
            this.gbGeneric.Controls.Add(this.ckbCvtInnerRingsRate);
            this.gbGeneric.Controls.Add(this.gbPercent);
            this.gbGeneric.Controls.Add(this.ckbGenerateSHP);
            this.gbGeneric.Controls.Add(this.ckbAtts);
            this.gbGeneric.Controls.Add(this.ckbWorkStatus);
            this.gbGeneric.Controls.Add(this.ckbSubfolders);
            this.gbGeneric.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.gbGeneric.Location = new System.Drawing.Point(4, 12);
            this.gbGeneric.Name = "gbGeneric";
            this.gbGeneric.Size = new System.Drawing.Size(378, 355);
            this.gbGeneric.TabIndex = 19;
            this.gbGeneric.TabStop = false;
            this.gbGeneric.Text = "gbGeneric";
            // 
            // lbCoverageWidth
            // 
            this.lbCoverageWidth.AutoSize = true;
            this.lbCoverageWidth.BackColor = System.Drawing.SystemColors.Control;
            this.lbCoverageWidth.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lbCoverageWidth.Location = new System.Drawing.Point(257, 169);
            this.lbCoverageWidth.Name = "lbCoverageWidth";
            this.lbCoverageWidth.Size = new System.Drawing.Size(121, 18);
            this.lbCoverageWidth.TabIndex = 26;
            this.lbCoverageWidth.Text = "lbCoverageWidth";
            // 
            // ckbCoverages
            // 
            this.ckbCoverages.AutoSize = true;
            this.ckbCoverages.BackColor = System.Drawing.SystemColors.Control;
            this.ckbCoverages.ForeColor = System.Drawing.SystemColors.ControlText;
            this.ckbCoverages.Location = new System.Drawing.Point(6, 166);
            this.ckbCoverages.Name = "ckbCoverages";
            this.ckbCoverages.Size = new System.Drawing.Size(126, 22);
            this.ckbCoverages.TabIndex = 25;
            this.ckbCoverages.Text = "ckbCoverages";
            this.ckbCoverages.UseVisualStyleBackColor = false;
            this.ckbCoverages.CheckedChanged += new System.EventHandler(this.ckbLinesSHP_CheckedChanged);
            // 
            // txtCoverageWidth
            // 
            this.txtCoverageWidth.Enabled = false;
            this.txtCoverageWidth.Location = new System.Drawing.Point(209, 166);
            this.txtCoverageWidth.MaxLength = 5;
            this.txtCoverageWidth.Name = "txtCoverageWidth";
            this.txtCoverageWidth.Size = new System.Drawing.Size(42, 24);
            this.txtCoverageWidth.TabIndex = 24;
            this.txtCoverageWidth.Text = "0.0";
            this.txtCoverageWidth.TextChanged += new System.EventHandler(this.txtCoverageWidth_TextChanged);
            this.txtCoverageWidth.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtCoverageWidth_KeyPress);
            this.txtCoverageWidth.Leave += new System.EventHandler(this.txtCoverageWidth_Leave);
            // 
            // txtDistLiga
            // 
            this.txtDistLiga.Enabled = false;
            this.txtDistLiga.Location = new System.Drawing.Point(6, 216);
            this.txtDistLiga.MaxLength = 4;
            this.txtDistLiga.Name = "txtDistLiga";
            this.txtDistLiga.Size = new System.Drawing.Size(37, 24);
            this.txtDistLiga.TabIndex = 24;
            this.txtDistLiga.Text = "2.5";
            this.txtDistLiga.TextChanged += new System.EventHandler(this.txtDistLiga_TextChanged);
            this.txtDistLiga.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtDistLiga_KeyPress);
            this.txtDistLiga.Leave += new System.EventHandler(this.txtDistLiga_Leave);
            // 
            // lbDistLiga
            // 
            this.lbDistLiga.AutoSize = true;
            this.lbDistLiga.Location = new System.Drawing.Point(49, 219);
            this.lbDistLiga.Name = "lbDistLiga";
            this.lbDistLiga.Size = new System.Drawing.Size(72, 18);
            this.lbDistLiga.TabIndex = 23;
            this.lbDistLiga.Text = "lbDistLiga";
            // 
            // ckbLinesSHP
            // 
            this.ckbLinesSHP.AutoSize = true;
            this.ckbLinesSHP.BackColor = System.Drawing.SystemColors.Control;
            this.ckbLinesSHP.ForeColor = System.Drawing.SystemColors.ControlText;
            this.ckbLinesSHP.Location = new System.Drawing.Point(6, 193);
            this.ckbLinesSHP.Name = "ckbLinesSHP";
            this.ckbLinesSHP.Size = new System.Drawing.Size(120, 22);
            this.ckbLinesSHP.TabIndex = 22;
            this.ckbLinesSHP.Text = "ckbLinesSHP";
            this.ckbLinesSHP.UseVisualStyleBackColor = false;
            this.ckbLinesSHP.CheckedChanged += new System.EventHandler(this.ckbLinesSHP_CheckedChanged);
            // 
            // ckbCvtInnerRingsRate
            // 
            this.ckbCvtInnerRingsRate.AutoSize = true;
            this.ckbCvtInnerRingsRate.Location = new System.Drawing.Point(6, 110);
            this.ckbCvtInnerRingsRate.Name = "ckbCvtInnerRingsRate";
            this.ckbCvtInnerRingsRate.Size = new System.Drawing.Size(177, 22);
            this.ckbCvtInnerRingsRate.TabIndex = 21;
            this.ckbCvtInnerRingsRate.Text = "ckbCvtInnerRingsRate";
            this.ckbCvtInnerRingsRate.UseVisualStyleBackColor = true;
            // 
            // gbPercent
            // 
            this.gbPercent.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gbPercent.Controls.Add(this.txt100);
            this.gbPercent.Controls.Add(this.txt90);
            this.gbPercent.Controls.Add(this.txt80);
            this.gbPercent.Controls.Add(this.txt70);
            this.gbPercent.Controls.Add(this.txt60);
            this.gbPercent.Controls.Add(this.txt50);
            this.gbPercent.Controls.Add(this.txt40);
            this.gbPercent.Controls.Add(this.txt30);
            this.gbPercent.Controls.Add(this.txt20);
            this.gbPercent.Controls.Add(this.txt10);
            this.gbPercent.Controls.Add(this.trackBar);
            this.gbPercent.Location = new System.Drawing.Point(7, 248);
            this.gbPercent.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.gbPercent.Name = "gbPercent";
            this.gbPercent.Padding = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.gbPercent.Size = new System.Drawing.Size(366, 91);
            this.gbPercent.TabIndex = 20;
            this.gbPercent.TabStop = false;
            this.gbPercent.Text = "Percentual de Pontos a importar";
            // 
            // txt100
            // 
            this.txt100.AutoSize = true;
            this.txt100.Location = new System.Drawing.Point(311, 63);
            this.txt100.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.txt100.Name = "txt100";
            this.txt100.Size = new System.Drawing.Size(32, 18);
            this.txt100.TabIndex = 21;
            this.txt100.Text = "100";
            this.txt100.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // txt90
            // 
            this.txt90.AutoSize = true;
            this.txt90.Location = new System.Drawing.Point(281, 63);
            this.txt90.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.txt90.Name = "txt90";
            this.txt90.Size = new System.Drawing.Size(24, 18);
            this.txt90.TabIndex = 21;
            this.txt90.Text = "90";
            this.txt90.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // txt80
            // 
            this.txt80.AutoSize = true;
            this.txt80.Location = new System.Drawing.Point(248, 63);
            this.txt80.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.txt80.Name = "txt80";
            this.txt80.Size = new System.Drawing.Size(24, 18);
            this.txt80.TabIndex = 21;
            this.txt80.Text = "80";
            this.txt80.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // txt70
            // 
            this.txt70.AutoSize = true;
            this.txt70.Location = new System.Drawing.Point(215, 63);
            this.txt70.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.txt70.Name = "txt70";
            this.txt70.Size = new System.Drawing.Size(24, 18);
            this.txt70.TabIndex = 21;
            this.txt70.Text = "70";
            this.txt70.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // txt60
            // 
            this.txt60.AutoSize = true;
            this.txt60.Location = new System.Drawing.Point(183, 63);
            this.txt60.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.txt60.Name = "txt60";
            this.txt60.Size = new System.Drawing.Size(24, 18);
            this.txt60.TabIndex = 21;
            this.txt60.Text = "60";
            this.txt60.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // txt50
            // 
            this.txt50.AutoSize = true;
            this.txt50.Location = new System.Drawing.Point(151, 63);
            this.txt50.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.txt50.Name = "txt50";
            this.txt50.Size = new System.Drawing.Size(24, 18);
            this.txt50.TabIndex = 21;
            this.txt50.Text = "50";
            this.txt50.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // txt40
            // 
            this.txt40.AutoSize = true;
            this.txt40.Location = new System.Drawing.Point(118, 63);
            this.txt40.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.txt40.Name = "txt40";
            this.txt40.Size = new System.Drawing.Size(24, 18);
            this.txt40.TabIndex = 21;
            this.txt40.Text = "40";
            this.txt40.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // txt30
            // 
            this.txt30.AutoSize = true;
            this.txt30.Location = new System.Drawing.Point(82, 63);
            this.txt30.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.txt30.Name = "txt30";
            this.txt30.Size = new System.Drawing.Size(24, 18);
            this.txt30.TabIndex = 21;
            this.txt30.Text = "30";
            this.txt30.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // txt20
            // 
            this.txt20.AutoSize = true;
            this.txt20.Location = new System.Drawing.Point(50, 63);
            this.txt20.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.txt20.Name = "txt20";
            this.txt20.Size = new System.Drawing.Size(24, 18);
            this.txt20.TabIndex = 21;
            this.txt20.Text = "20";
            this.txt20.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // txt10
            // 
            this.txt10.AutoSize = true;
            this.txt10.Location = new System.Drawing.Point(17, 63);
            this.txt10.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.txt10.Name = "txt10";
            this.txt10.Size = new System.Drawing.Size(24, 18);
            this.txt10.TabIndex = 21;
            this.txt10.Text = "10";
            this.txt10.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // trackBar
            // 
            this.trackBar.LargeChange = 1;
            this.trackBar.Location = new System.Drawing.Point(10, 23);
            this.trackBar.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.trackBar.Maximum = 9;
            this.trackBar.Name = "trackBar";
            this.trackBar.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.trackBar.Size = new System.Drawing.Size(330, 56);
            this.trackBar.TabIndex = 20;
            this.trackBar.ValueChanged += new System.EventHandler(this.trackBar_ValueChanged);
            // 
            // ckbGenerateSHP
            // 
            this.ckbGenerateSHP.AutoSize = true;
            this.ckbGenerateSHP.Location = new System.Drawing.Point(6, 138);
            this.ckbGenerateSHP.Name = "ckbGenerateSHP";
            this.ckbGenerateSHP.Size = new System.Drawing.Size(146, 22);
            this.ckbGenerateSHP.TabIndex = 17;
            this.ckbGenerateSHP.Text = "ckbGenerateSHP";
            this.ckbGenerateSHP.UseVisualStyleBackColor = true;
            // 
            // ckbAtts
            // 
            this.ckbAtts.AutoSize = true;
            this.ckbAtts.Checked = true;
            this.ckbAtts.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckbAtts.Location = new System.Drawing.Point(6, 82);
            this.ckbAtts.Name = "ckbAtts";
            this.ckbAtts.Size = new System.Drawing.Size(121, 22);
            this.ckbAtts.TabIndex = 17;
            this.ckbAtts.Text = "Ler Atributos?";
            this.ckbAtts.UseVisualStyleBackColor = true;
            // 
            // ckbWorkStatus
            // 
            this.ckbWorkStatus.AutoSize = true;
            this.ckbWorkStatus.Enabled = false;
            this.ckbWorkStatus.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ckbWorkStatus.Location = new System.Drawing.Point(6, 54);
            this.ckbWorkStatus.Name = "ckbWorkStatus";
            this.ckbWorkStatus.Size = new System.Drawing.Size(109, 22);
            this.ckbWorkStatus.TabIndex = 15;
            this.ckbWorkStatus.Text = "WorkStatus";
            this.ckbWorkStatus.UseVisualStyleBackColor = true;
            // 
            // ckbSubfolders
            // 
            this.ckbSubfolders.AutoSize = true;
            this.ckbSubfolders.Checked = true;
            this.ckbSubfolders.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckbSubfolders.Enabled = false;
            this.ckbSubfolders.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ckbSubfolders.Location = new System.Drawing.Point(6, 26);
            this.ckbSubfolders.Name = "ckbSubfolders";
            this.ckbSubfolders.Size = new System.Drawing.Size(149, 22);
            this.ckbSubfolders.TabIndex = 16;
            this.ckbSubfolders.Text = "Incluir Sub-Pastas";
            this.ckbSubfolders.UseVisualStyleBackColor = true;
            // 
            // toolTip1
            // 
            this.toolTip1.AutoPopDelay = 10000;
            this.toolTip1.InitialDelay = 200;
            this.toolTip1.IsBalloon = true;
            this.toolTip1.ReshowDelay = 100;
            // 
            // ttPerfil
            // 
            this.ttPerfil.AutoPopDelay = 10000;
            this.ttPerfil.InitialDelay = 100;
            this.ttPerfil.IsBalloon = true;
            this.ttPerfil.ReshowDelay = 100;
            // 
            // IMPORT
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(120F, 120F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(1232, 733);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.statusStrip);
            this.MinimumSize = new System.Drawing.Size(800, 500);
            this.Name = "IMPORT";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Import Data";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.IMPORT_FormClosing);
            this.statusStrip.ResumeLayout(false);
            this.statusStrip.PerformLayout();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel1.PerformLayout();
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.gbJD.ResumeLayout(false);
            this.gbJD.PerformLayout();
            this.gbOrgs.ResumeLayout(false);
            this.gbOrgs.PerformLayout();
            this.gbGeneric.ResumeLayout(false);
            this.gbGeneric.PerformLayout();
            this.gbPercent.ResumeLayout(false);
            this.gbPercent.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBar)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
