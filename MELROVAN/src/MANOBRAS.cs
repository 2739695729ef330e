/*
 * Collects a turn type, a radius and a spacing, then passes them to Form1.manobras_arame when OK
 * is pressed; Cancel, or Escape through CancelButton, sets DialogResult.Cancel without making that
 * call.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace MELROVAN
{
    /// <summary>
    /// Manual turning manoeuvres, opened by mam: the turn type TIPO (0, 1, 2 or 4), the turning radius RG
    /// and the point spacing ESPT for Form1.manobras_arame, which then asks for the two curves and the border.
    /// </summary>
    public class MANOBRAS : Form
    {
        private Label lblRG;
        private Label lblESPT;
        private NumericUpDown nrRG;
        private NumericUpDown nrESPT;
        private ComboBox cbTipo;
        private Button btnOK;
        private Button btnCancelar;

        public MANOBRAS()
        {
            InitializeComponent();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            base.DialogResult = DialogResult.OK;
            Hide();
            Close();
            // This runs on a new Form1 after the dialog has closed; cbTipo is a drop-down list
            // holding only 0, 1, 2 and 4, so Convert.ToInt32 always gets one of those.
            new Form1().manobras_arame(Convert.ToInt32(cbTipo.Text), Convert.ToDouble(nrRG.Value), Convert.ToDouble(nrESPT.Value));
        }

        private void InitializeComponent()
        {
            this.lblRG = new System.Windows.Forms.Label();
            this.lblESPT = new System.Windows.Forms.Label();
            this.nrRG = new System.Windows.Forms.NumericUpDown();
            this.nrESPT = new System.Windows.Forms.NumericUpDown();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancelar = new System.Windows.Forms.Button();
            this.lblRG.Location = new System.Drawing.Point(12, 14); this.lblRG.Text = "RG"; this.lblRG.AutoSize = true;
            this.nrRG.Location = new System.Drawing.Point(110, 12); this.nrRG.Name = "nrRG"; this.nrRG.DecimalPlaces = 2; this.nrRG.Minimum = 0; this.nrRG.Maximum = 100000; this.nrRG.Value = 10;
            this.lblESPT.Location = new System.Drawing.Point(12, 40); this.lblESPT.Text = "ESPT"; this.lblESPT.AutoSize = true;
            this.nrESPT.Location = new System.Drawing.Point(110, 38); this.nrESPT.Name = "nrESPT"; this.nrESPT.DecimalPlaces = 2; this.nrESPT.Minimum = 0; this.nrESPT.Maximum = 100000; this.nrESPT.Value = 1;
            this.cbTipo = new System.Windows.Forms.ComboBox();
            this.cbTipo.Location = new System.Drawing.Point(110, 64); this.cbTipo.Name = "cbTipo"; this.cbTipo.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbTipo.Items.AddRange(new object[] { "0", "1", "2", "4" }); this.cbTipo.SelectedIndex = 0;
            this.btnOK.Location = new System.Drawing.Point(12, 100); this.btnOK.Name = "btnOK"; this.btnOK.Text = "OK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            this.btnCancelar.Location = new System.Drawing.Point(130, 100); this.btnCancelar.Name = "btnCancelar"; this.btnCancelar.Text = "Cancel";
            this.btnCancelar.DialogResult = DialogResult.Cancel;
            this.CancelButton = this.btnCancelar;
            this.ClientSize = new System.Drawing.Size(250, 135);
            this.Controls.AddRange(new Control[] { lblRG, lblESPT, nrRG, nrESPT, cbTipo, btnOK, btnCancelar });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Name = "MANOBRAS";
            this.Text = "MANOBRAS";
        }
    }
}
