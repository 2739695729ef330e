/*
 * Shows a small dialog whose OK and Cancel buttons both only close it, with Escape mapped to
 * Cancel; it hands no values back to its caller.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace MELROVAN
{
    /// <summary>
    /// Opened modelessly by the command behind the access number in PARALELISMO.AnaliseParalelismo.cs; nothing else of it is known.
    /// </summary>
    public class OFP : Form
    {
        private Button btnOK;
        private Button btnCancelar;

        public OFP()
        {
            InitializeComponent();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void InitializeComponent()
        {
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancelar = new System.Windows.Forms.Button();
            this.btnOK.Location = new System.Drawing.Point(12, 22); this.btnOK.Name = "btnOK"; this.btnOK.Text = "OK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            this.btnCancelar.Location = new System.Drawing.Point(130, 22); this.btnCancelar.Name = "btnCancelar"; this.btnCancelar.Text = "Cancel";
            this.btnCancelar.Click += (s, e) => Close();
            this.CancelButton = this.btnCancelar;
            this.ClientSize = new System.Drawing.Size(250, 57);
            this.Controls.AddRange(new Control[] { btnOK, btnCancelar });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Name = "OFP";
            this.Text = "OFP";
        }
    }
}
