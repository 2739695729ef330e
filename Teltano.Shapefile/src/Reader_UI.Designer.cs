namespace Teltano.Shapefile
{
    partial class Reader_UI
    {
        private System.ComponentModel.IContainer components = null;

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
            this.lbFolder = new System.Windows.Forms.Label();
            this.gbFiles = new System.Windows.Forms.GroupBox();
            this.lstFiles = new System.Windows.Forms.ListView();
            this.chFile = new System.Windows.Forms.ColumnHeader();
            this.ckbNamesOnly = new System.Windows.Forms.CheckBox();
            this.ckbSubfolders = new System.Windows.Forms.CheckBox();
            this.btnBrowse = new System.Windows.Forms.Button();
            this.gbCoords = new System.Windows.Forms.GroupBox();
            this.comboBox1 = new System.Windows.Forms.ComboBox();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnImport = new System.Windows.Forms.Button();
            this.gbFiles.SuspendLayout();
            this.gbCoords.SuspendLayout();
            this.SuspendLayout();
            // 
            // lbFolder
            // 
            this.lbFolder.AutoSize = true;
            this.lbFolder.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbFolder.Location = new System.Drawing.Point(6, 59);
            this.lbFolder.Name = "lbFolder";
            this.lbFolder.Size = new System.Drawing.Size(61, 18);
            this.lbFolder.TabIndex = 1;
            this.lbFolder.Text = "lbFolder";
            // 
            // gbFiles
            // 
            this.gbFiles.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gbFiles.AutoSize = true;
            this.gbFiles.Controls.Add(this.lstFiles);
            this.gbFiles.Controls.Add(this.lbFolder);
            this.gbFiles.Controls.Add(this.ckbNamesOnly);
            this.gbFiles.Controls.Add(this.ckbSubfolders);
            this.gbFiles.Controls.Add(this.btnBrowse);
            this.gbFiles.Location = new System.Drawing.Point(12, 12);
            this.gbFiles.Name = "gbFiles";
            this.gbFiles.Size = new System.Drawing.Size(908, 425);
            this.gbFiles.TabIndex = 23;
            this.gbFiles.TabStop = false;
            this.gbFiles.Text = "Arquivos para importação";
            // 
            // lstFiles
            // 
            this.lstFiles.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lstFiles.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.chFile});
            this.lstFiles.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lstFiles.FullRowSelect = true;
            this.lstFiles.GridLines = true;
            this.lstFiles.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.lstFiles.HideSelection = false;
            this.lstFiles.LabelWrap = false;
            this.lstFiles.Location = new System.Drawing.Point(7, 80);
            this.lstFiles.Name = "lstFiles";
            this.lstFiles.Size = new System.Drawing.Size(889, 323);
            this.lstFiles.TabIndex = 2;
            this.lstFiles.UseCompatibleStateImageBehavior = false;
            this.lstFiles.View = System.Windows.Forms.View.Details;
            this.lstFiles.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.lstFiles_ItemSelectionChanged);
            // 
            // chFile
            // 
            this.chFile.Text = "Arquivos encontrados";
            this.chFile.Width = 899;
            // 
            // ckbNamesOnly
            // 
            this.ckbNamesOnly.AutoSize = true;
            this.ckbNamesOnly.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ckbNamesOnly.Location = new System.Drawing.Point(329, 27);
            this.ckbNamesOnly.Name = "ckbNamesOnly";
            this.ckbNamesOnly.Size = new System.Drawing.Size(208, 22);
            this.ckbNamesOnly.TabIndex = 1;
            this.ckbNamesOnly.Text = "Mostrar apenas os Nomes";
            this.ckbNamesOnly.UseVisualStyleBackColor = true;
            this.ckbNamesOnly.CheckedChanged += new System.EventHandler(this.ckbNamesOnly_CheckedChanged);
            // 
            // ckbSubfolders
            // 
            this.ckbSubfolders.AutoSize = true;
            this.ckbSubfolders.Checked = true;
            this.ckbSubfolders.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckbSubfolders.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ckbSubfolders.Location = new System.Drawing.Point(149, 27);
            this.ckbSubfolders.Name = "ckbSubfolders";
            this.ckbSubfolders.Size = new System.Drawing.Size(149, 22);
            this.ckbSubfolders.TabIndex = 1;
            this.ckbSubfolders.Text = "Incluir Sub-Pastas";
            this.ckbSubfolders.UseVisualStyleBackColor = true;
            // 
            // btnBrowse
            // 
            this.btnBrowse.AutoSize = true;
            this.btnBrowse.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnBrowse.Location = new System.Drawing.Point(7, 22);
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.Size = new System.Drawing.Size(112, 29);
            this.btnBrowse.TabIndex = 0;
            this.btnBrowse.Text = "Escolher...";
            this.btnBrowse.UseVisualStyleBackColor = true;
            this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
            // 
            // gbCoords
            // 
            this.gbCoords.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gbCoords.Controls.Add(this.comboBox1);
            this.gbCoords.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.gbCoords.Location = new System.Drawing.Point(12, 445);
            this.gbCoords.Name = "gbCoords";
            this.gbCoords.Size = new System.Drawing.Size(908, 69);
            this.gbCoords.TabIndex = 24;
            this.gbCoords.TabStop = false;
            this.gbCoords.Text = "Coordenadas de Campo";
            // 
            // comboBox1
            // 
            this.comboBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBox1.FormattingEnabled = true;
            this.comboBox1.Items.AddRange(new object[] {
            "Lat/Long WGS84"});
            this.comboBox1.Location = new System.Drawing.Point(9, 27);
            this.comboBox1.Name = "comboBox1";
            this.comboBox1.Size = new System.Drawing.Size(887, 26);
            this.comboBox1.TabIndex = 0;
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnCancel.AutoSize = true;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.2F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnCancel.Location = new System.Drawing.Point(435, 520);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(226, 45);
            this.btnCancel.TabIndex = 25;
            this.btnCancel.Text = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnImport
            // 
            this.btnImport.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnImport.AutoSize = true;
            this.btnImport.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnImport.Enabled = false;
            this.btnImport.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.2F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnImport.Location = new System.Drawing.Point(203, 521);
            this.btnImport.Name = "btnImport";
            this.btnImport.Size = new System.Drawing.Size(226, 45);
            this.btnImport.TabIndex = 26;
            this.btnImport.Text = "btnImport";
            this.btnImport.UseVisualStyleBackColor = true;
            this.btnImport.Click += new System.EventHandler(this.btnImport_Click);
            // 
            // Reader_UI
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(120F, 120F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoSize = true;
            this.ClientSize = new System.Drawing.Size(932, 578);
            this.ControlBox = false;
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnImport);
            this.Controls.Add(this.gbCoords);
            this.Controls.Add(this.gbFiles);
            this.Name = "Reader_UI";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Importação de Shapefile Genérico";
            this.Shown += new System.EventHandler(this.Reader_UI_Shown);
            this.gbFiles.ResumeLayout(false);
            this.gbFiles.PerformLayout();
            this.gbCoords.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.Label lbFolder;
        private System.Windows.Forms.GroupBox gbFiles;
        private System.Windows.Forms.ListView lstFiles;
        private System.Windows.Forms.ColumnHeader chFile;
        private System.Windows.Forms.CheckBox ckbNamesOnly;
        private System.Windows.Forms.CheckBox ckbSubfolders;
        private System.Windows.Forms.Button btnBrowse;
        private System.Windows.Forms.GroupBox gbCoords;
        private System.Windows.Forms.ComboBox comboBox1;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnImport;
    }
}
