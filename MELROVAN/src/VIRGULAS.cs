/*
 * Dialog that collects six two-decimal parameters, R, B, A, C, S and DV, plus a choice among three
 * PARALELISMO routines. On OK it passes all six values as doubles, unchanged and in the same
 * order, to the routine picked by the checked radio button. Cancel closes through CancelButton
 * with DialogResult.Cancel and calls nothing.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace MELROVAN
{
    /// <summary>
    /// Comma terraces (vírgulas), opened by k51961145: R, B, A, C, S and DV, then point by point
    /// (PARALELISMO.pt_por_pt), along polylines every DV (pt_por_dv) or by the LISP routine (LSP_VIRGULA_PONTOS).
    /// </summary>
    public class VIRGULAS : Form
    {
        private Label lblR;
        private Label lblB;
        private Label lblA;
        private Label lblC;
        private Label lblS;
        private Label lblDV;
        private NumericUpDown nrR;
        private NumericUpDown nrB;
        private NumericUpDown nrA;
        private NumericUpDown nrC;
        private NumericUpDown nrS;
        private NumericUpDown nrDV;
        private RadioButton rbPonto;
        private RadioButton rbDV;
        private RadioButton rbLisp;
        private Button btnOK;
        private Button btnCancelar;

        public VIRGULAS()
        {
            InitializeComponent();
        }

        /// <summary>
        /// rbPonto starts checked, and the final else catches every other state, so
        /// LSP_VIRGULA_PONTOS runs whenever neither rbPonto nor rbDV is checked.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            base.DialogResult = DialogResult.OK;
            Hide();
            Close();
            // Only S can be negative (-100 to 100); the other five range from 0 to 100000.
            double R = Convert.ToDouble(nrR.Value), B = Convert.ToDouble(nrB.Value), A = Convert.ToDouble(nrA.Value);
            double C = Convert.ToDouble(nrC.Value), S = Convert.ToDouble(nrS.Value), DV = Convert.ToDouble(nrDV.Value);
            if (rbPonto.Checked)
                PARALELISMO.pt_por_pt(R, B, A, C, S, DV);
            else if (rbDV.Checked)
                PARALELISMO.pt_por_dv(R, B, A, C, S, DV);
            else
                PARALELISMO.LSP_VIRGULA_PONTOS(R, B, A, C, S, DV);
        }

        private void InitializeComponent()
        {
            this.lblR = new System.Windows.Forms.Label();
            this.lblB = new System.Windows.Forms.Label();
            this.lblA = new System.Windows.Forms.Label();
            this.lblC = new System.Windows.Forms.Label();
            this.lblS = new System.Windows.Forms.Label();
            this.lblDV = new System.Windows.Forms.Label();
            this.nrR = new System.Windows.Forms.NumericUpDown();
            this.nrB = new System.Windows.Forms.NumericUpDown();
            this.nrA = new System.Windows.Forms.NumericUpDown();
            this.nrC = new System.Windows.Forms.NumericUpDown();
            this.nrS = new System.Windows.Forms.NumericUpDown();
            this.nrDV = new System.Windows.Forms.NumericUpDown();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancelar = new System.Windows.Forms.Button();
            this.lblR.Location = new System.Drawing.Point(12, 14); this.lblR.Text = "R"; this.lblR.AutoSize = true;
            this.nrR.Location = new System.Drawing.Point(110, 12); this.nrR.Name = "nrR"; this.nrR.DecimalPlaces = 2; this.nrR.Minimum = 0; this.nrR.Maximum = 100000; this.nrR.Value = 10;
            this.lblB.Location = new System.Drawing.Point(12, 40); this.lblB.Text = "B"; this.lblB.AutoSize = true;
            this.nrB.Location = new System.Drawing.Point(110, 38); this.nrB.Name = "nrB"; this.nrB.DecimalPlaces = 2; this.nrB.Minimum = 0; this.nrB.Maximum = 100000; this.nrB.Value = 5;
            this.lblA.Location = new System.Drawing.Point(12, 66); this.lblA.Text = "A"; this.lblA.AutoSize = true;
            this.nrA.Location = new System.Drawing.Point(110, 64); this.nrA.Name = "nrA"; this.nrA.DecimalPlaces = 2; this.nrA.Minimum = 0; this.nrA.Maximum = 100000; this.nrA.Value = 3;
            this.lblC.Location = new System.Drawing.Point(12, 92); this.lblC.Text = "C"; this.lblC.AutoSize = true;
            this.nrC.Location = new System.Drawing.Point(110, 90); this.nrC.Name = "nrC"; this.nrC.DecimalPlaces = 2; this.nrC.Minimum = 0; this.nrC.Maximum = 100000; this.nrC.Value = 20;
            this.lblS.Location = new System.Drawing.Point(12, 118); this.lblS.Text = "S"; this.lblS.AutoSize = true;
            this.nrS.Location = new System.Drawing.Point(110, 116); this.nrS.Name = "nrS"; this.nrS.DecimalPlaces = 2; this.nrS.Minimum = -100; this.nrS.Maximum = 100; this.nrS.Value = 2;
            this.lblDV.Location = new System.Drawing.Point(12, 144); this.lblDV.Text = "DV"; this.lblDV.AutoSize = true;
            this.nrDV.Location = new System.Drawing.Point(110, 142); this.nrDV.Name = "nrDV"; this.nrDV.DecimalPlaces = 2; this.nrDV.Minimum = 0; this.nrDV.Maximum = 100000; this.nrDV.Value = 1;
            this.rbPonto = new System.Windows.Forms.RadioButton();
            this.rbDV = new System.Windows.Forms.RadioButton();
            this.rbLisp = new System.Windows.Forms.RadioButton();
            this.rbPonto.Location = new System.Drawing.Point(12, 168); this.rbPonto.Name = "rbPonto"; this.rbPonto.Text = "pt_por_pt"; this.rbPonto.Checked = true;
            this.rbDV.Location = new System.Drawing.Point(12, 168 + 24); this.rbDV.Name = "rbDV"; this.rbDV.Text = "pt_por_dv";
            this.rbLisp.Location = new System.Drawing.Point(12, 168 + 48); this.rbLisp.Name = "rbLisp"; this.rbLisp.Text = "LSP_VIRGULA_PONTOS"; this.rbLisp.AutoSize = true;
            this.btnOK.Location = new System.Drawing.Point(12, 250); this.btnOK.Name = "btnOK"; this.btnOK.Text = "OK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            this.btnCancelar.Location = new System.Drawing.Point(130, 250); this.btnCancelar.Name = "btnCancelar"; this.btnCancelar.Text = "Cancel";
            this.btnCancelar.DialogResult = DialogResult.Cancel;
            this.CancelButton = this.btnCancelar;
            this.ClientSize = new System.Drawing.Size(250, 285);
            this.Controls.AddRange(new Control[] { lblR, lblB, lblA, lblC, lblS, lblDV, nrR, nrB, nrA, nrC, nrS, nrDV, rbPonto, rbDV, rbLisp, btnOK, btnCancelar });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Name = "VIRGULAS";
            this.Text = "VIRGULAS";
        }
    }
}
