/*
 * Asks which side of the borders to keep and returns the choice through the shared
 * SYNOREL._trimRet. The constructor installs an empty result before it builds the controls. OK
 * then replaces it with TIPO, taken from the radio buttons, and RETURN 1. Cancel and Escape both
 * replace it with a fresh result holding RETURN 0.
 */
using System;
using System.Windows.Forms;
using AGK_Translation_Loader;

namespace AGE
{
    /// <summary>
    /// Trim settings for GOTRM: keep the parts of the lines inside the borders (TIPO 1) or
    /// outside them (TIPO 2). The outcome goes into SYNOREL._trimRet: RETURN 1 to trim, 0 to cancel.
    /// </summary>
    public class TRIM : Form
    {
        private RadioButton rbInterno;
        private RadioButton rbExterno;
        private Button btnOK;
        private Button btnCancel;

        public TRIM()
        {
            // A window closed without a button leaves RETURN 0.
            SYNOREL._trimRet = new TRIM_RET();
            InitializeComponent();
            Text = I18n.TXT("@TRIM_TRIM");
            rbInterno.Text = I18n.TXT("@TRIM_rbInterno");
            rbExterno.Text = I18n.TXT("@TRIM_rbExterno");
            btnOK.Text = I18n.TXT("@TRIM_btnOK");
            btnCancel.Text = I18n.TXT("@TRIM_btnCancel");
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            SYNOREL._trimRet = new TRIM_RET();
            // rbInterno starts checked, so TIPO is 1 unless the user has picked rbExterno.
            SYNOREL._trimRet.TIPO = rbInterno.Checked ? 1 : 2;
            SYNOREL._trimRet.RETURN = 1;
            DialogResult = DialogResult.OK;
            Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            SYNOREL._trimRet = new TRIM_RET();
            SYNOREL._trimRet.RETURN = 0;
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Escape with no modifier key acts like Cancel.
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            if (ModifierKeys == Keys.None && keyData == Keys.Escape)
            {
                // Going through the Cancel handler resets the shared result the same way the
                // Cancel button does.
                btnCancel_Click(this, EventArgs.Empty);
                return true;
            }
            return base.ProcessDialogKey(keyData);
        }

        private void InitializeComponent()
        {
            rbInterno = new RadioButton();
            rbExterno = new RadioButton();
            btnOK = new Button();
            btnCancel = new Button();
            SuspendLayout();
            rbInterno.Location = new System.Drawing.Point(12, 12);
            rbInterno.Name = "rbInterno";
            rbInterno.Size = new System.Drawing.Size(288, 20);
            rbInterno.Checked = true;
            rbExterno.Location = new System.Drawing.Point(12, 42);
            rbExterno.Name = "rbExterno";
            rbExterno.Size = new System.Drawing.Size(288, 20);
            btnOK.Location = new System.Drawing.Point(120, 80);
            btnOK.Name = "btnOK";
            btnOK.Size = new System.Drawing.Size(85, 28);
            btnOK.Click += btnOK_Click;
            btnCancel.Location = new System.Drawing.Point(215, 80);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new System.Drawing.Size(85, 28);
            btnCancel.Click += btnCancel_Click;
            ClientSize = new System.Drawing.Size(312, 120);
            Controls.Add(rbInterno);
            Controls.Add(rbExterno);
            Controls.Add(btnOK);
            Controls.Add(btnCancel);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "TRIM";
            StartPosition = FormStartPosition.CenterScreen;
            ResumeLayout(false);
        }
    }
}
