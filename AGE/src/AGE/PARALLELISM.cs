/*
 * Asks for a minimum and a maximum spacing and returns them through the shared static
 * SYNOREL._parallelismRet. The constructor resets that field before anything else, so the caller
 * sees RETURN 0 unless OK runs. Both fields take 0 to 100000 with two decimals, starting at 2 and
 * 4.
 */
using System;
using System.Windows.Forms;
using AGK_Translation_Loader;

namespace AGE
{
    /// <summary>
    /// Parallelism settings for GOPLL: the minimum and maximum distance between lines. The outcome
    /// goes into SYNOREL._parallelismRet: RETURN 1 to check, 0 to cancel.
    /// </summary>
    public class PARALLELISM : Form
    {
        private Label lblMin;
        private NumericUpDown nrMin;
        private Label lblMax;
        private NumericUpDown nrMax;
        private Button btnOK;
        private Button btnCancel;

        public PARALLELISM()
        {
            // A window closed without a button leaves RETURN 0.
            SYNOREL._parallelismRet = new PARALLELISM_RET();
            InitializeComponent();
            Text = I18n.TXT("@PARALLELISM_PARALLELISM");
            lblMin.Text = I18n.TXT("@PARALLELISM_lblMin");
            lblMax.Text = I18n.TXT("@PARALLELISM_lblMax");
            btnOK.Text = I18n.TXT("@PARALLELISM_btnOK");
            btnCancel.Text = I18n.TXT("@PARALLELISM_btnCancel");
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // A new result replaces the old one, so values from an earlier run never carry over
            // into this one.
            SYNOREL._parallelismRet = new PARALLELISM_RET();
            SYNOREL._parallelismRet.MIN = Convert.ToDouble(nrMin.Value);
            SYNOREL._parallelismRet.MAX = Convert.ToDouble(nrMax.Value);
            SYNOREL._parallelismRet.RETURN = 1;
            DialogResult = DialogResult.OK;
            Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // The cancel result carries only RETURN 0; MIN and MAX keep whatever a new
            // PARALLELISM_RET starts with.
            SYNOREL._parallelismRet = new PARALLELISM_RET();
            SYNOREL._parallelismRet.RETURN = 0;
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
            lblMin = new Label();
            nrMin = new NumericUpDown();
            lblMax = new Label();
            nrMax = new NumericUpDown();
            btnOK = new Button();
            btnCancel = new Button();
            ((System.ComponentModel.ISupportInitialize)nrMin).BeginInit();
            ((System.ComponentModel.ISupportInitialize)nrMax).BeginInit();
            SuspendLayout();
            lblMin.Location = new System.Drawing.Point(12, 15);
            lblMin.Name = "lblMin";
            lblMin.Size = new System.Drawing.Size(180, 20);
            nrMin.Location = new System.Drawing.Point(200, 12);
            nrMin.Name = "nrMin";
            nrMin.Size = new System.Drawing.Size(100, 20);
            nrMin.DecimalPlaces = 2;
            nrMin.Minimum = 0M;
            nrMin.Maximum = 100000M;
            nrMin.Value = 2M;
            lblMax.Location = new System.Drawing.Point(12, 45);
            lblMax.Name = "lblMax";
            lblMax.Size = new System.Drawing.Size(180, 20);
            nrMax.Location = new System.Drawing.Point(200, 42);
            nrMax.Name = "nrMax";
            nrMax.Size = new System.Drawing.Size(100, 20);
            nrMax.DecimalPlaces = 2;
            nrMax.Minimum = 0M;
            nrMax.Maximum = 100000M;
            nrMax.Value = 4M;
            btnOK.Location = new System.Drawing.Point(120, 80);
            btnOK.Name = "btnOK";
            btnOK.Size = new System.Drawing.Size(85, 28);
            btnOK.Click += btnOK_Click;
            btnCancel.Location = new System.Drawing.Point(215, 80);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new System.Drawing.Size(85, 28);
            btnCancel.Click += btnCancel_Click;
            ClientSize = new System.Drawing.Size(312, 120);
            Controls.Add(lblMin);
            Controls.Add(nrMin);
            Controls.Add(lblMax);
            Controls.Add(nrMax);
            Controls.Add(btnOK);
            Controls.Add(btnCancel);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "PARALLELISM";
            StartPosition = FormStartPosition.CenterScreen;
            ((System.ComponentModel.ISupportInitialize)nrMin).EndInit();
            ((System.ComponentModel.ISupportInitialize)nrMax).EndInit();
            ResumeLayout(false);
        }
    }
}
