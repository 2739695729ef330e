/*
 * Dialog that reads three values on OK and hands them, as doubles, to
 * PARALELISMO.AnaliseAderenciaProcedure. Each field accepts 0 to 100000 with two decimals and
 * starts at 5, 1 and 10. Cancel, also bound to Esc, closes the form without running the analysis.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace MELROVAN
{
    /// <summary>
    /// Adherence of executed lines to design lines, opened by k46373: ALCANCE_MAX, DESVIO_MAX and PASSO
    /// for PARALELISMO.AnaliseAderenciaProcedure (layers from the LISP symbols LAYPRO and LAYEXE).
    /// </summary>
    public class ADERENCIA : Form
    {
        private Label lblALCANCE_MAX;
        private Label lblDESVIO_MAX;
        private Label lblPASSO;
        private NumericUpDown nrALCANCE_MAX;
        private NumericUpDown nrDESVIO_MAX;
        private NumericUpDown nrPASSO;
        private Button btnOK;
        private Button btnCancelar;

        public ADERENCIA()
        {
            InitializeComponent();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            base.DialogResult = DialogResult.OK;
            Hide();
            Close();
            // The form is already closed when the analysis starts, so it cannot block it.
            PARALELISMO.AnaliseAderenciaProcedure(Convert.ToDouble(nrALCANCE_MAX.Value), Convert.ToDouble(nrDESVIO_MAX.Value), Convert.ToDouble(nrPASSO.Value));
        }

        private void InitializeComponent()
        {
            this.lblALCANCE_MAX = new System.Windows.Forms.Label();
            this.lblDESVIO_MAX = new System.Windows.Forms.Label();
            this.lblPASSO = new System.Windows.Forms.Label();
            this.nrALCANCE_MAX = new System.Windows.Forms.NumericUpDown();
            this.nrDESVIO_MAX = new System.Windows.Forms.NumericUpDown();
            this.nrPASSO = new System.Windows.Forms.NumericUpDown();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancelar = new System.Windows.Forms.Button();
            this.lblALCANCE_MAX.Location = new System.Drawing.Point(12, 14); this.lblALCANCE_MAX.Text = "ALCANCE_MAX"; this.lblALCANCE_MAX.AutoSize = true;
            this.nrALCANCE_MAX.Location = new System.Drawing.Point(110, 12); this.nrALCANCE_MAX.Name = "nrALCANCE_MAX"; this.nrALCANCE_MAX.DecimalPlaces = 2; this.nrALCANCE_MAX.Minimum = 0; this.nrALCANCE_MAX.Maximum = 100000; this.nrALCANCE_MAX.Value = 5;
            this.lblDESVIO_MAX.Location = new System.Drawing.Point(12, 40); this.lblDESVIO_MAX.Text = "DESVIO_MAX"; this.lblDESVIO_MAX.AutoSize = true;
            this.nrDESVIO_MAX.Location = new System.Drawing.Point(110, 38); this.nrDESVIO_MAX.Name = "nrDESVIO_MAX"; this.nrDESVIO_MAX.DecimalPlaces = 2; this.nrDESVIO_MAX.Minimum = 0; this.nrDESVIO_MAX.Maximum = 100000; this.nrDESVIO_MAX.Value = 1;
            this.lblPASSO.Location = new System.Drawing.Point(12, 66); this.lblPASSO.Text = "PASSO"; this.lblPASSO.AutoSize = true;
            this.nrPASSO.Location = new System.Drawing.Point(110, 64); this.nrPASSO.Name = "nrPASSO"; this.nrPASSO.DecimalPlaces = 2; this.nrPASSO.Minimum = 0; this.nrPASSO.Maximum = 100000; this.nrPASSO.Value = 10;
            this.btnOK.Location = new System.Drawing.Point(12, 100); this.btnOK.Name = "btnOK"; this.btnOK.Text = "OK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            this.btnCancelar.Location = new System.Drawing.Point(130, 100); this.btnCancelar.Name = "btnCancelar"; this.btnCancelar.Text = "Cancel";
            this.btnCancelar.DialogResult = DialogResult.Cancel;
            this.CancelButton = this.btnCancelar;
            this.ClientSize = new System.Drawing.Size(250, 135);
            this.Controls.AddRange(new Control[] { lblALCANCE_MAX, lblDESVIO_MAX, lblPASSO, nrALCANCE_MAX, nrDESVIO_MAX, nrPASSO, btnOK, btnCancelar });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Name = "ADERENCIA";
            this.Text = "ADERENCIA";
        }
    }
}
