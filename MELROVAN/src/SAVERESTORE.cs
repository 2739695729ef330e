/*
 * Lets the user pick one of six save or restore operations on the surface analysis ranges and a
 * file path, then runs the PARALELISMO routine of that name with the path. The drop-down's item
 * strings are the switch keys in btnOK_Click, and the "save_" prefix also decides which file
 * dialog btnArquivo_Click opens. OK closes the form first and then makes the call.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace MELROVAN
{
    /// <summary>
    /// Saves or restores the surface analysis ranges, opened by k349340: the operation (elevations, slopes or
    /// slope arrows, save_ or restore_) and the file for the PARALELISMO method of that name.
    /// </summary>
    public class SAVERESTORE : Form
    {
        private ComboBox cbOperacao;
        private TextBox txtArquivo;
        private Button btnArquivo;
        private Button btnOK;
        private Button btnCancelar;

        public SAVERESTORE()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The dialog result is set and the form hidden and closed before the chosen routine runs,
        /// so that routine runs with the dialog already gone.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            base.DialogResult = DialogResult.OK;
            Hide();
            Close();
            // DropDownList style with SelectedIndex 0 keeps Text on one of the six item strings,
            // so renaming an item means changing both the Items list and the matching case.
            switch (cbOperacao.Text)
            {
                case "save_elevations": PARALELISMO.save_elevations(txtArquivo.Text); break;
                case "save_slopes": PARALELISMO.save_slopes(txtArquivo.Text); break;
                case "save_slope_arrows": PARALELISMO.save_slope_arrows(txtArquivo.Text); break;
                case "restore_elevations": PARALELISMO.restore_elevations(txtArquivo.Text); break;
                case "restore_slopes": PARALELISMO.restore_slopes(txtArquivo.Text); break;
                case "restore_slope_arrows": PARALELISMO.restore_slope_arrows(txtArquivo.Text); break;
            }
        }

        private void btnArquivo_Click(object sender, EventArgs e)
        {
            // The cast gives the conditional a common type. For "save_slopes" a SaveFileDialog
            // opens, and for "restore_slopes" an OpenFileDialog.
            FileDialog dlg = cbOperacao.Text.StartsWith("save_") ? (FileDialog)new SaveFileDialog() : new OpenFileDialog();
            // A cancelled file dialog leaves the typed path unchanged.
            if (dlg.ShowDialog() == DialogResult.OK)
                txtArquivo.Text = dlg.FileName;
        }

        private void InitializeComponent()
        {
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancelar = new System.Windows.Forms.Button();
            this.cbOperacao = new System.Windows.Forms.ComboBox();
            this.txtArquivo = new System.Windows.Forms.TextBox();
            this.btnArquivo = new System.Windows.Forms.Button();
            this.cbOperacao.Location = new System.Drawing.Point(12, 12); this.cbOperacao.Name = "cbOperacao"; this.cbOperacao.DropDownStyle = ComboBoxStyle.DropDownList; this.cbOperacao.Width = 226;
            this.cbOperacao.Items.AddRange(new object[] { "save_elevations", "save_slopes", "save_slope_arrows", "restore_elevations", "restore_slopes", "restore_slope_arrows" }); this.cbOperacao.SelectedIndex = 0;
            this.txtArquivo.Location = new System.Drawing.Point(12, 12 + 30); this.txtArquivo.Name = "txtArquivo"; this.txtArquivo.Width = 190;
            this.btnArquivo.Location = new System.Drawing.Point(206, 12 + 29); this.btnArquivo.Name = "btnArquivo"; this.btnArquivo.Text = "..."; this.btnArquivo.Width = 32;
            this.btnArquivo.Click += new System.EventHandler(this.btnArquivo_Click);
            this.btnOK.Location = new System.Drawing.Point(12, 78); this.btnOK.Name = "btnOK"; this.btnOK.Text = "OK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            this.btnCancelar.Location = new System.Drawing.Point(130, 78); this.btnCancelar.Name = "btnCancelar"; this.btnCancelar.Text = "Cancel";
            this.btnCancelar.DialogResult = DialogResult.Cancel;
            this.CancelButton = this.btnCancelar;
            this.ClientSize = new System.Drawing.Size(250, 113);
            this.Controls.AddRange(new Control[] { cbOperacao, txtArquivo, btnArquivo, btnOK, btnCancelar });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Name = "SAVERESTORE";
            this.Text = "SAVERESTORE";
        }
    }
}
