/*
 * Modal dialog that asks for a buffer size and a join option and reports them through the shared
 * static SYNOREL._bufferRet. The constructor resets that field before building the controls. Each
 * button replaces the field with a new object before closing, so a caller reads it after
 * ShowDialog returns.
 */
using System;
using System.Windows.Forms;
using AGK_Translation_Loader;

namespace AGE
{
    /// <summary>
    /// Buffer settings for GOBUF. The outcome goes into SYNOREL._bufferRet: RETURN 1 to create the
    /// buffers, 0 to cancel.
    /// </summary>
    public class BUFFER : Form
    {
        private Label lblBuffer;
        private NumericUpDown nrBuffer;
        private CheckBox chkUnir;
        private Button btnOK;
        private Button btnCancel;

        public BUFFER()
        {
            // A window closed without a button leaves RETURN 0.
            SYNOREL._bufferRet = new BUFFER_RET();
            InitializeComponent();
            Text = I18n.TXT("@BUFFER_BUFFER");
            lblBuffer.Text = I18n.TXT("@BUFFER_lblBuffer");
            chkUnir.Text = I18n.TXT("@BUFFER_chkUnir");
            btnOK.Text = I18n.TXT("@BUFFER_btnOK");
            btnCancel.Text = I18n.TXT("@BUFFER_btnCancel");
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            SYNOREL._bufferRet = new BUFFER_RET();
            // nrBuffer is limited to 0.01 through 100000 with two decimals and starts at 10, so an
            // untouched OK gives MedBuffer 10.0.
            SYNOREL._bufferRet.MedBuffer = Convert.ToDouble(nrBuffer.Value);
            SYNOREL._bufferRet.Unir = chkUnir.Checked;
            SYNOREL._bufferRet.RETURN = 1;
            DialogResult = DialogResult.OK;
            Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            SYNOREL._bufferRet = new BUFFER_RET();
            // Cancel sets only RETURN; MedBuffer and Unir keep whatever values a new BUFFER_RET
            // has.
            SYNOREL._bufferRet.RETURN = 0;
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
                // Returning true marks the key as handled, so the base form does not process
                // Escape again.
                return true;
            }
            return base.ProcessDialogKey(keyData);
        }

        private void InitializeComponent()
        {
            lblBuffer = new Label();
            nrBuffer = new NumericUpDown();
            chkUnir = new CheckBox();
            btnOK = new Button();
            btnCancel = new Button();
            ((System.ComponentModel.ISupportInitialize)nrBuffer).BeginInit();
            SuspendLayout();
            lblBuffer.Location = new System.Drawing.Point(12, 15);
            lblBuffer.Name = "lblBuffer";
            lblBuffer.Size = new System.Drawing.Size(180, 20);
            nrBuffer.Location = new System.Drawing.Point(200, 12);
            nrBuffer.Name = "nrBuffer";
            nrBuffer.Size = new System.Drawing.Size(100, 20);
            nrBuffer.DecimalPlaces = 2;
            nrBuffer.Minimum = 0.01M;
            nrBuffer.Maximum = 100000M;
            nrBuffer.Value = 10M;
            chkUnir.Location = new System.Drawing.Point(12, 42);
            chkUnir.Name = "chkUnir";
            chkUnir.Size = new System.Drawing.Size(288, 20);
            btnOK.Location = new System.Drawing.Point(120, 80);
            btnOK.Name = "btnOK";
            btnOK.Size = new System.Drawing.Size(85, 28);
            btnOK.Click += btnOK_Click;
            btnCancel.Location = new System.Drawing.Point(215, 80);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new System.Drawing.Size(85, 28);
            btnCancel.Click += btnCancel_Click;
            ClientSize = new System.Drawing.Size(312, 120);
            Controls.Add(lblBuffer);
            Controls.Add(nrBuffer);
            Controls.Add(chkUnir);
            Controls.Add(btnOK);
            Controls.Add(btnCancel);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "BUFFER";
            StartPosition = FormStartPosition.CenterScreen;
            ((System.ComponentModel.ISupportInitialize)nrBuffer).EndInit();
            ResumeLayout(false);
        }
    }
}
