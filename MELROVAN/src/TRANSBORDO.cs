/*
 * Gathers SEG1, SEG2 and RMIN in a fixed dialog and, on OK, closes itself before passing them as
 * doubles to a new PARALELISMO's analysis.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace MELROVAN
{
    /// <summary>
    /// Overflow (transbordo) turning analysis, opened by k967: SEG1, SEG2 and RMIN for
    /// PARALELISMO.ANALISE_TRANSBORDO, which then asks for the polylines.
    /// </summary>
    public class TRANSBORDO : Form
    {
        private Label lblSEG1;
        private Label lblSEG2;
        private Label lblRMIN;
        private NumericUpDown nrSEG1;
        private NumericUpDown nrSEG2;
        private NumericUpDown nrRMIN;
        private Button btnOK;
        private Button btnCancelar;

        public TRANSBORDO()
        {
            InitializeComponent();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // The OK result is set for a ShowDialog caller, and the form is hidden and closed
            // before the analysis runs, so it is off screen while polylines are asked for.
            base.DialogResult = DialogResult.OK;
            Hide();
            Close();
            // Each spinner's decimal Value (0 to 100000, two decimals, default 10) is converted to
            // double.
            new PARALELISMO().ANALISE_TRANSBORDO(Convert.ToDouble(nrSEG1.Value), Convert.ToDouble(nrSEG2.Value), Convert.ToDouble(nrRMIN.Value));
        }

        private void InitializeComponent()
        {
            this.lblSEG1 = new System.Windows.Forms.Label();
            this.lblSEG2 = new System.Windows.Forms.Label();
            this.lblRMIN = new System.Windows.Forms.Label();
            this.nrSEG1 = new System.Windows.Forms.NumericUpDown();
            this.nrSEG2 = new System.Windows.Forms.NumericUpDown();
            this.nrRMIN = new System.Windows.Forms.NumericUpDown();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancelar = new System.Windows.Forms.Button();
            this.lblSEG1.Location = new System.Drawing.Point(12, 14); this.lblSEG1.Text = "SEG1"; this.lblSEG1.AutoSize = true;
            this.nrSEG1.Location = new System.Drawing.Point(110, 12); this.nrSEG1.Name = "nrSEG1"; this.nrSEG1.DecimalPlaces = 2; this.nrSEG1.Minimum = 0; this.nrSEG1.Maximum = 100000; this.nrSEG1.Value = 10;
            this.lblSEG2.Location = new System.Drawing.Point(12, 40); this.lblSEG2.Text = "SEG2"; this.lblSEG2.AutoSize = true;
            this.nrSEG2.Location = new System.Drawing.Point(110, 38); this.nrSEG2.Name = "nrSEG2"; this.nrSEG2.DecimalPlaces = 2; this.nrSEG2.Minimum = 0; this.nrSEG2.Maximum = 100000; this.nrSEG2.Value = 10;
            this.lblRMIN.Location = new System.Drawing.Point(12, 66); this.lblRMIN.Text = "RMIN"; this.lblRMIN.AutoSize = true;
            this.nrRMIN.Location = new System.Drawing.Point(110, 64); this.nrRMIN.Name = "nrRMIN"; this.nrRMIN.DecimalPlaces = 2; this.nrRMIN.Minimum = 0; this.nrRMIN.Maximum = 100000; this.nrRMIN.Value = 10;
            this.btnOK.Location = new System.Drawing.Point(12, 100); this.btnOK.Name = "btnOK"; this.btnOK.Text = "OK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            this.btnCancelar.Location = new System.Drawing.Point(130, 100); this.btnCancelar.Name = "btnCancelar"; this.btnCancelar.Text = "Cancel";
            this.btnCancelar.DialogResult = DialogResult.Cancel;
            this.CancelButton = this.btnCancelar;
            this.ClientSize = new System.Drawing.Size(250, 135);
            this.Controls.AddRange(new Control[] { lblSEG1, lblSEG2, lblRMIN, nrSEG1, nrSEG2, nrRMIN, btnOK, btnCancelar });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Name = "TRANSBORDO";
            this.Text = "TRANSBORDO";
        }
    }
}
