/*
 * Asks for the wheel-track radii as free text and returns them through the shared static
 * SYNOREL._pivotRet, which is reset before the controls are built.
 */
using System;
using System.Windows.Forms;
using AGK_Translation_Loader;

namespace AGE
{
    /// <summary>
    /// Wheel-track settings for GORDD: RODADOS holds the radii separated by commas ("r1,r2"). The
    /// outcome goes into SYNOREL._pivotRet: RETURN 1 to draw, 0 to cancel.
    /// </summary>
    public class PIVOT : Form
    {
        private Label lblRodados;
        private TextBox txtRodados;
        private Button btnOK;
        private Button btnCancel;

        public PIVOT()
        {
            // A window closed without a button leaves RETURN 0.
            SYNOREL._pivotRet = new PIVOT_RET();
            InitializeComponent();
            Text = I18n.TXT("@PIVOT_PIVOT");
            lblRodados.Text = I18n.TXT("@PIVOT_lblRodados");
            btnOK.Text = I18n.TXT("@PIVOT_btnOK");
            btnCancel.Text = I18n.TXT("@PIVOT_btnCancel");
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            SYNOREL._pivotRet = new PIVOT_RET();
            // The text is passed on exactly as typed. This form does not split, trim or check it,
            // so parsing the comma-separated radii and handling bad input fall to the code that
            // reads RODADOS.
            SYNOREL._pivotRet.RODADOS = txtRodados.Text;
            SYNOREL._pivotRet.RETURN = 1;
            DialogResult = DialogResult.OK;
            Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Cancel stores a fresh result with RETURN 0 and no RODADOS, so text typed before
            // cancelling is not passed on.
            SYNOREL._pivotRet = new PIVOT_RET();
            SYNOREL._pivotRet.RETURN = 0;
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
                btnCancel_Click(this, EventArgs.Empty);
                return true;
            }
            return base.ProcessDialogKey(keyData);
        }

        private void InitializeComponent()
        {
            lblRodados = new Label();
            txtRodados = new TextBox();
            btnOK = new Button();
            btnCancel = new Button();
            SuspendLayout();
            lblRodados.Location = new System.Drawing.Point(12, 15);
            lblRodados.Name = "lblRodados";
            lblRodados.Size = new System.Drawing.Size(180, 20);
            txtRodados.Location = new System.Drawing.Point(200, 12);
            txtRodados.Name = "txtRodados";
            txtRodados.Size = new System.Drawing.Size(100, 20);
            btnOK.Location = new System.Drawing.Point(120, 50);
            btnOK.Name = "btnOK";
            btnOK.Size = new System.Drawing.Size(85, 28);
            btnOK.Click += btnOK_Click;
            btnCancel.Location = new System.Drawing.Point(215, 50);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new System.Drawing.Size(85, 28);
            btnCancel.Click += btnCancel_Click;
            ClientSize = new System.Drawing.Size(312, 90);
            Controls.Add(lblRodados);
            Controls.Add(txtRodados);
            Controls.Add(btnOK);
            Controls.Add(btnCancel);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "PIVOT";
            StartPosition = FormStartPosition.CenterScreen;
            ResumeLayout(false);
        }
    }
}
