/*
 * A modal dialog that asks for a label text height and whether to outline each area. It hands the
 * answer back through the static SYNOREL._aecRet, which the caller reads once the dialog closes.
 * OK, Cancel and Escape each put a fresh AEC_RET there, so fields from an earlier run never carry
 * over.
 */
using System;
using System.Windows.Forms;
using AGK_Translation_Loader;

namespace AGE
{
    /// <summary>
    /// Settings for GOAEC: the label text height and whether each area is outlined. The outcome
    /// goes into SYNOREL._aecRet: RETURN 1 to create, 0 to cancel.
    /// </summary>
    public class AEC : Form
    {
        private Label lblHTexto;
        private NumericUpDown nrHTexto;
        private CheckBox chkCriarPol;
        private Button btnOK;
        private Button btnCancel;

        public AEC()
        {
            // A window closed without a button leaves RETURN 0.
            SYNOREL._aecRet = new AEC_RET();
            InitializeComponent();
            Text = I18n.TXT("@AEC_AEC");
            lblHTexto.Text = I18n.TXT("@AEC_lblHTexto");
            chkCriarPol.Text = I18n.TXT("@AEC_chkCriarPol");
            btnOK.Text = I18n.TXT("@AEC_btnOK");
            btnCancel.Text = I18n.TXT("@AEC_btnCancel");
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            SYNOREL._aecRet = new AEC_RET();
            // The text height is limited to 0.01 to 1000 with two decimals and starts at 2.
            SYNOREL._aecRet.HText = Convert.ToDouble(nrHTexto.Value);
            // The box starts unchecked, so CriarPol stays false unless the user ticks it.
            SYNOREL._aecRet.CriarPol = chkCriarPol.Checked;
            SYNOREL._aecRet.RETURN = 1;
            DialogResult = DialogResult.OK;
            Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            SYNOREL._aecRet = new AEC_RET();
            SYNOREL._aecRet.RETURN = 0;
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Escape with no modifier key acts like Cancel.
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Any other key, or Escape while a modifier is held, falls through to the base
            // handling.
            if (ModifierKeys == Keys.None && keyData == Keys.Escape)
            {
                btnCancel_Click(this, EventArgs.Empty);
                return true;
            }
            return base.ProcessDialogKey(keyData);
        }

        /// <summary>
        /// No CancelButton is set, so only ProcessDialogKey turns Escape into a cancel.
        /// </summary>
        private void InitializeComponent()
        {
            lblHTexto = new Label();
            nrHTexto = new NumericUpDown();
            chkCriarPol = new CheckBox();
            btnOK = new Button();
            btnCancel = new Button();
            ((System.ComponentModel.ISupportInitialize)nrHTexto).BeginInit();
            SuspendLayout();
            lblHTexto.Location = new System.Drawing.Point(12, 15);
            lblHTexto.Name = "lblHTexto";
            lblHTexto.Size = new System.Drawing.Size(180, 20);
            nrHTexto.Location = new System.Drawing.Point(200, 12);
            nrHTexto.Name = "nrHTexto";
            nrHTexto.Size = new System.Drawing.Size(100, 20);
            nrHTexto.DecimalPlaces = 2;
            nrHTexto.Minimum = 0.01M;
            nrHTexto.Maximum = 1000M;
            nrHTexto.Value = 2M;
            chkCriarPol.Location = new System.Drawing.Point(12, 42);
            chkCriarPol.Name = "chkCriarPol";
            chkCriarPol.Size = new System.Drawing.Size(288, 20);
            btnOK.Location = new System.Drawing.Point(120, 80);
            btnOK.Name = "btnOK";
            btnOK.Size = new System.Drawing.Size(85, 28);
            btnOK.Click += btnOK_Click;
            btnCancel.Location = new System.Drawing.Point(215, 80);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new System.Drawing.Size(85, 28);
            btnCancel.Click += btnCancel_Click;
            ClientSize = new System.Drawing.Size(312, 120);
            Controls.Add(lblHTexto);
            Controls.Add(nrHTexto);
            Controls.Add(chkCriarPol);
            Controls.Add(btnOK);
            Controls.Add(btnCancel);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "AEC";
            StartPosition = FormStartPosition.CenterScreen;
            ((System.ComponentModel.ISupportInitialize)nrHTexto).EndInit();
            ResumeLayout(false);
        }
    }
}
