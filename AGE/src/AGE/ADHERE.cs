/*
 * A small modal dialog that asks for a maximum distance and reports through the static
 * SYNOREL._adhereRet, which the caller reads after the dialog closes. Every exit path, whether OK,
 * Cancel or Escape, replaces that field with a fresh ADHERE_RET, so no value from an earlier run
 * survives.
 */
using System;
using System.Windows.Forms;
using AGK_Translation_Loader;

namespace AGE
{
    /// <summary>
    /// Adherence settings for GOADE: DMAX is the largest distance at which an executed line still
    /// adheres to the planned one. The outcome goes into SYNOREL._adhereRet: RETURN 1 to analyse, 0 to cancel.
    /// </summary>
    public class ADHERE : Form
    {
        private Label lblDMAX;
        private NumericUpDown nrDMAX;
        private Button btnOK;
        private Button btnCancel;

        public ADHERE()
        {
            // A window closed without a button leaves RETURN 0.
            SYNOREL._adhereRet = new ADHERE_RET();
            InitializeComponent();
            Text = I18n.TXT("@ADHERE_ADHERE");
            lblDMAX.Text = I18n.TXT("@ADHERE_lblDMAX");
            btnOK.Text = I18n.TXT("@ADHERE_btnOK");
            btnCancel.Text = I18n.TXT("@ADHERE_btnCancel");
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            SYNOREL._adhereRet = new ADHERE_RET();
            // The spinner holds 0.01 to 100000 with two decimals and starts at 1, so DMAX is
            // always positive; for example, 2.50M becomes 2.5.
            SYNOREL._adhereRet.DMAX = Convert.ToDouble(nrDMAX.Value);
            SYNOREL._adhereRet.RETURN = 1;
            DialogResult = DialogResult.OK;
            Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            SYNOREL._adhereRet = new ADHERE_RET();
            SYNOREL._adhereRet.RETURN = 0;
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
                // Returning true marks Escape as handled, so the base class does not process it
                // again.
                return true;
            }
            return base.ProcessDialogKey(keyData);
        }

        /// <summary>
        /// No CancelButton is set, so Escape reaches ProcessDialogKey and goes through
        /// btnCancel_Click.
        /// </summary>
        private void InitializeComponent()
        {
            lblDMAX = new Label();
            nrDMAX = new NumericUpDown();
            btnOK = new Button();
            btnCancel = new Button();
            ((System.ComponentModel.ISupportInitialize)nrDMAX).BeginInit();
            SuspendLayout();
            lblDMAX.Location = new System.Drawing.Point(12, 15);
            lblDMAX.Name = "lblDMAX";
            lblDMAX.Size = new System.Drawing.Size(180, 20);
            nrDMAX.Location = new System.Drawing.Point(200, 12);
            nrDMAX.Name = "nrDMAX";
            nrDMAX.Size = new System.Drawing.Size(100, 20);
            nrDMAX.DecimalPlaces = 2;
            nrDMAX.Minimum = 0.01M;
            nrDMAX.Maximum = 100000M;
            nrDMAX.Value = 1M;
            btnOK.Location = new System.Drawing.Point(120, 50);
            btnOK.Name = "btnOK";
            btnOK.Size = new System.Drawing.Size(85, 28);
            btnOK.Click += btnOK_Click;
            btnCancel.Location = new System.Drawing.Point(215, 50);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new System.Drawing.Size(85, 28);
            btnCancel.Click += btnCancel_Click;
            ClientSize = new System.Drawing.Size(312, 90);
            Controls.Add(lblDMAX);
            Controls.Add(nrDMAX);
            Controls.Add(btnOK);
            Controls.Add(btnCancel);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "ADHERE";
            StartPosition = FormStartPosition.CenterScreen;
            ((System.ComponentModel.ISupportInitialize)nrDMAX).EndInit();
            ResumeLayout(false);
        }
    }
}
