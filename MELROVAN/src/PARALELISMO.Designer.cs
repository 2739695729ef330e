namespace MELROVAN {
	partial class PARALELISMO {
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.andamento = new System.Windows.Forms.ProgressBar();
			this.txtAndamento = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// andamento
			// 
			this.andamento.Location = new System.Drawing.Point(1, 27);
			this.andamento.Margin = new System.Windows.Forms.Padding(1, 1, 1, 1);
			this.andamento.Name = "andamento";
			this.andamento.Size = new System.Drawing.Size(215, 15);
			this.andamento.TabIndex = 0;
			// 
			// txtAndamento
			// 
			this.txtAndamento.AutoSize = true;
			this.txtAndamento.Location = new System.Drawing.Point(3, 9);
			this.txtAndamento.Margin = new System.Windows.Forms.Padding(1, 0, 1, 0);
			this.txtAndamento.Name = "txtAndamento";
			this.txtAndamento.Size = new System.Drawing.Size(79, 13);
			this.txtAndamento.TabIndex = 1;
			this.txtAndamento.Text = "Andamento:....";
			// 
			// PARALELISMO
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(232, 55);
			this.ControlBox = false;
			this.Controls.Add(this.txtAndamento);
			this.Controls.Add(this.andamento);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
			this.Margin = new System.Windows.Forms.Padding(1, 1, 1, 1);
			this.Name = "PARALELISMO";
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "MELROVAN";
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		public System.Windows.Forms.ProgressBar andamento;
		public System.Windows.Forms.Label txtAndamento;
	}
}
