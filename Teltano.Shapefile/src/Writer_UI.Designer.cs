namespace Teltano.Shapefile
{
    partial class Writer_UI
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.GroupBox gb2;
        private System.Windows.Forms.CheckBox ckbFolderName;
        private System.Windows.Forms.CheckBox ckbDividir;
        private System.Windows.Forms.RadioButton rbLayer;
        private System.Windows.Forms.RadioButton rbTipo;
        private System.Windows.Forms.RadioButton rbCFT;
        private System.Windows.Forms.GroupBox gb1;
        private System.Windows.Forms.Button btnFolder;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnExport;
        private System.Windows.Forms.Label lbFolder;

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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.gb2 = new System.Windows.Forms.GroupBox();
            this.ckbFolderName = new System.Windows.Forms.CheckBox();
            this.ckbDividir = new System.Windows.Forms.CheckBox();
            this.rbLayer = new System.Windows.Forms.RadioButton();
            this.rbTipo = new System.Windows.Forms.RadioButton();
            this.rbCFT = new System.Windows.Forms.RadioButton();
            this.gb1 = new System.Windows.Forms.GroupBox();
            this.btnFolder = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnExport = new System.Windows.Forms.Button();
            this.lbFolder = new System.Windows.Forms.Label();
            this.gb2.SuspendLayout();
            this.gb1.SuspendLayout();
            this.SuspendLayout();
            // 
            // gb2
            // 
            this.gb2.Controls.Add(this.ckbFolderName);
            this.gb2.Controls.Add(this.ckbDividir);
            this.gb2.Controls.Add(this.rbLayer);
            this.gb2.Controls.Add(this.rbTipo);
            this.gb2.Controls.Add(this.rbCFT);
            this.gb2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.gb2.Location = new System.Drawing.Point(183, 12);
            this.gb2.Name = "gb2";
            this.gb2.Size = new System.Drawing.Size(518, 91);
            this.gb2.TabIndex = 3;
            this.gb2.TabStop = false;
            this.gb2.Text = "Separar por";
            // 
            // ckbFolderName
            // 
            this.ckbFolderName.AutoSize = true;
            this.ckbFolderName.Location = new System.Drawing.Point(244, 57);
            this.ckbFolderName.Name = "ckbFolderName";
            this.ckbFolderName.Size = new System.Drawing.Size(226, 22);
            this.ckbFolderName.TabIndex = 1;
            this.ckbFolderName.Text = "Incluir nome da pasta no SHP";
            this.ckbFolderName.UseVisualStyleBackColor = true;
            // 
            // ckbDividir
            // 
            this.ckbDividir.AutoSize = true;
            this.ckbDividir.Enabled = false;
            this.ckbDividir.Location = new System.Drawing.Point(22, 57);
            this.ckbDividir.Name = "ckbDividir";
            this.ckbDividir.Size = new System.Drawing.Size(143, 22);
            this.ckbDividir.TabIndex = 1;
            this.ckbDividir.Text = "Dividir em pastas";
            this.ckbDividir.UseVisualStyleBackColor = true;
            // 
            // rbLayer
            // 
            this.rbLayer.AutoSize = true;
            this.rbLayer.Enabled = false;
            this.rbLayer.Location = new System.Drawing.Point(420, 24);
            this.rbLayer.Name = "rbLayer";
            this.rbLayer.Size = new System.Drawing.Size(65, 22);
            this.rbLayer.TabIndex = 0;
            this.rbLayer.Text = "Layer";
            this.rbLayer.UseVisualStyleBackColor = true;
            this.rbLayer.CheckedChanged += new System.EventHandler(this.LiberaControles);
            // 
            // rbTipo
            // 
            this.rbTipo.AutoSize = true;
            this.rbTipo.Checked = true;
            this.rbTipo.Location = new System.Drawing.Point(244, 24);
            this.rbTipo.Name = "rbTipo";
            this.rbTipo.Size = new System.Drawing.Size(123, 22);
            this.rbTipo.TabIndex = 0;
            this.rbTipo.TabStop = true;
            this.rbTipo.Text = "Tipo de objeto";
            this.rbTipo.UseVisualStyleBackColor = true;
            this.rbTipo.CheckedChanged += new System.EventHandler(this.LiberaControles);
            // 
            // rbCFT
            // 
            this.rbCFT.AutoSize = true;
            this.rbCFT.Enabled = false;
            this.rbCFT.Location = new System.Drawing.Point(22, 24);
            this.rbCFT.Name = "rbCFT";
            this.rbCFT.Size = new System.Drawing.Size(200, 22);
            this.rbCFT.TabIndex = 0;
            this.rbCFT.Text = "Cliente, Fazenda e Talhão";
            this.rbCFT.UseVisualStyleBackColor = true;
            this.rbCFT.CheckedChanged += new System.EventHandler(this.LiberaControles);
            // 
            // gb1
            // 
            this.gb1.AutoSize = true;
            this.gb1.Controls.Add(this.btnFolder);
            this.gb1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.gb1.Location = new System.Drawing.Point(12, 12);
            this.gb1.Name = "gb1";
            this.gb1.Size = new System.Drawing.Size(165, 91);
            this.gb1.TabIndex = 5;
            this.gb1.TabStop = false;
            this.gb1.Text = "Pasta de destino";
            // 
            // btnFolder
            // 
            this.btnFolder.AutoSize = true;
            this.btnFolder.Location = new System.Drawing.Point(11, 33);
            this.btnFolder.Name = "btnFolder";
            this.btnFolder.Size = new System.Drawing.Size(144, 33);
            this.btnFolder.TabIndex = 1;
            this.btnFolder.Text = "Escolher...";
            this.btnFolder.UseVisualStyleBackColor = true;
            this.btnFolder.Click += new System.EventHandler(this.btnFolder_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.AutoSize = true;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnCancel.Location = new System.Drawing.Point(155, 156);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(138, 33);
            this.btnCancel.TabIndex = 6;
            this.btnCancel.Text = "Cancelar";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnExport
            // 
            this.btnExport.AutoSize = true;
            this.btnExport.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnExport.Enabled = false;
            this.btnExport.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnExport.Location = new System.Drawing.Point(11, 156);
            this.btnExport.Name = "btnExport";
            this.btnExport.Size = new System.Drawing.Size(138, 33);
            this.btnExport.TabIndex = 7;
            this.btnExport.Text = "Exportar";
            this.btnExport.UseVisualStyleBackColor = true;
            this.btnExport.Click += new System.EventHandler(this.btnExport_Click);
            // 
            // lbFolder
            // 
            this.lbFolder.AutoSize = true;
            this.lbFolder.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbFolder.Location = new System.Drawing.Point(11, 116);
            this.lbFolder.Name = "lbFolder";
            this.lbFolder.Size = new System.Drawing.Size(61, 18);
            this.lbFolder.TabIndex = 4;
            this.lbFolder.Text = "lbFolder";
            // 
            // Writer_UI
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(716, 206);
            this.Controls.Add(this.gb2);
            this.Controls.Add(this.gb1);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnExport);
            this.Controls.Add(this.lbFolder);
            this.Name = "Writer_UI";
            this.Text = "Writer_UI";
            this.gb2.ResumeLayout(false);
            this.gb2.PerformLayout();
            this.gb1.ResumeLayout(false);
            this.gb1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
