/*
 * Reads four limits; OK closes the form and hands them as doubles to the static
 * PARALELISMO.conexao_linhas_vinhaca, while Cancel or Esc only closes it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace MELROVAN
{
    /// <summary>
    /// Joins the vinasse (vinhaça) lines K51N4464 selected into PARALELISMO.acSSPrompt0; modeless:
    /// MAXDIS, MINANG (degrees), MAXLEN and MINLEN for PARALELISMO.conexao_linhas_vinhaca.
    /// </summary>
    public class VINHACA : Form
    {
        private Label lblMAXDIS;
        private Label lblMINANG;
        private Label lblMAXLEN;
        private Label lblMINLEN;
        private NumericUpDown nrMAXDIS;
        private NumericUpDown nrMINANG;
        private NumericUpDown nrMAXLEN;
        private NumericUpDown nrMINLEN;
        private Button btnOK;
        private Button btnCancelar;

        public VINHACA()
        {
            InitializeComponent();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // No DialogResult is set, and Close runs before the joining starts.
            Close();
            PARALELISMO.conexao_linhas_vinhaca(Convert.ToDouble(nrMAXDIS.Value), Convert.ToDouble(nrMINANG.Value), Convert.ToDouble(nrMAXLEN.Value), Convert.ToDouble(nrMINLEN.Value));
        }

        /// <summary>
        /// Defaults: MAXDIS 10, MINANG 150 (0 to 180), MAXLEN 1000, MINLEN 100; lengths reach
        /// 1000000, all with two decimals.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblMAXDIS = new System.Windows.Forms.Label();
            this.lblMINANG = new System.Windows.Forms.Label();
            this.lblMAXLEN = new System.Windows.Forms.Label();
            this.lblMINLEN = new System.Windows.Forms.Label();
            this.nrMAXDIS = new System.Windows.Forms.NumericUpDown();
            this.nrMINANG = new System.Windows.Forms.NumericUpDown();
            this.nrMAXLEN = new System.Windows.Forms.NumericUpDown();
            this.nrMINLEN = new System.Windows.Forms.NumericUpDown();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancelar = new System.Windows.Forms.Button();
            this.lblMAXDIS.Location = new System.Drawing.Point(12, 14); this.lblMAXDIS.Text = "MAXDIS"; this.lblMAXDIS.AutoSize = true;
            this.nrMAXDIS.Location = new System.Drawing.Point(110, 12); this.nrMAXDIS.Name = "nrMAXDIS"; this.nrMAXDIS.DecimalPlaces = 2; this.nrMAXDIS.Minimum = 0; this.nrMAXDIS.Maximum = 100000; this.nrMAXDIS.Value = 10;
            this.lblMINANG.Location = new System.Drawing.Point(12, 40); this.lblMINANG.Text = "MINANG"; this.lblMINANG.AutoSize = true;
            this.nrMINANG.Location = new System.Drawing.Point(110, 38); this.nrMINANG.Name = "nrMINANG"; this.nrMINANG.DecimalPlaces = 2; this.nrMINANG.Minimum = 0; this.nrMINANG.Maximum = 180; this.nrMINANG.Value = 150;
            this.lblMAXLEN.Location = new System.Drawing.Point(12, 66); this.lblMAXLEN.Text = "MAXLEN"; this.lblMAXLEN.AutoSize = true;
            this.nrMAXLEN.Location = new System.Drawing.Point(110, 64); this.nrMAXLEN.Name = "nrMAXLEN"; this.nrMAXLEN.DecimalPlaces = 2; this.nrMAXLEN.Minimum = 0; this.nrMAXLEN.Maximum = 1000000; this.nrMAXLEN.Value = 1000;
            this.lblMINLEN.Location = new System.Drawing.Point(12, 92); this.lblMINLEN.Text = "MINLEN"; this.lblMINLEN.AutoSize = true;
            this.nrMINLEN.Location = new System.Drawing.Point(110, 90); this.nrMINLEN.Name = "nrMINLEN"; this.nrMINLEN.DecimalPlaces = 2; this.nrMINLEN.Minimum = 0; this.nrMINLEN.Maximum = 1000000; this.nrMINLEN.Value = 100;
            this.btnOK.Location = new System.Drawing.Point(12, 126); this.btnOK.Name = "btnOK"; this.btnOK.Text = "OK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            this.btnCancelar.Location = new System.Drawing.Point(130, 126); this.btnCancelar.Name = "btnCancelar"; this.btnCancelar.Text = "Cancel";
            this.btnCancelar.Click += (s, e) => Close();
            this.CancelButton = this.btnCancelar;
            this.ClientSize = new System.Drawing.Size(250, 161);
            this.Controls.AddRange(new Control[] { lblMAXDIS, lblMINANG, lblMAXLEN, lblMINLEN, nrMAXDIS, nrMINANG, nrMAXLEN, nrMINLEN, btnOK, btnCancelar });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Name = "VINHACA";
            this.Text = "VINHACA";
        }
    }
}
