/*
 * Asks for one distance and hands it back through the shared SYNOREL._midlinesRet. The field is
 * reset before the controls are even built. Each button writes a new result before closing, and
 * Escape runs the Cancel handler directly.
 */
using System;
using System.Windows.Forms;
using AGK_Translation_Loader;

namespace AGE
{
    /// <summary>
    /// Mid-line settings for GOMID: DIST is the distance between the paired lines. The outcome
    /// goes into SYNOREL._midlinesRet: RETURN 1 to draw, 0 to cancel.
    /// </summary>
    public class MIDLINES : Form
    {
        private Label lblDist;
        private NumericUpDown nrDist;
        private Button btnOK;
        private Button btnCancel;

        public MIDLINES()
        {
            // A window closed without a button leaves RETURN 0.
            SYNOREL._midlinesRet = new MIDLINES_RET();
            InitializeComponent();
            Text = I18n.TXT("@MIDLINES_MIDLINES");
            lblDist.Text = I18n.TXT("@MIDLINES_lblDist");
            btnOK.Text = I18n.TXT("@MIDLINES_btnOK");
            btnCancel.Text = I18n.TXT("@MIDLINES_btnCancel");
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Starting from a fresh object means only DIST and RETURN are set here, and nothing
            // carries over from an earlier run.
            SYNOREL._midlinesRet = new MIDLINES_RET();
            SYNOREL._midlinesRet.DIST = Convert.ToDouble(nrDist.Value);
            SYNOREL._midlinesRet.RETURN = 1;
            DialogResult = DialogResult.OK;
            Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            SYNOREL._midlinesRet = new MIDLINES_RET();
            SYNOREL._midlinesRet.RETURN = 0;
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
                // Calling the Cancel handler keeps Escape and the button in step, and returning
                // true stops the key from reaching the base handler.
                btnCancel_Click(this, EventArgs.Empty);
                return true;
            }
            return base.ProcessDialogKey(keyData);
        }

        /// <summary>
        /// The distance starts at 10 and ranges from 0.01 to 100000 with two decimals. BeginInit
        /// and EndInit around the setup defer range checks on nrDist until all its limits are set.
        /// </summary>
        private void InitializeComponent()
        {
            lblDist = new Label();
            nrDist = new NumericUpDown();
            btnOK = new Button();
            btnCancel = new Button();
            ((System.ComponentModel.ISupportInitialize)nrDist).BeginInit();
            SuspendLayout();
            lblDist.Location = new System.Drawing.Point(12, 15);
            lblDist.Name = "lblDist";
            lblDist.Size = new System.Drawing.Size(180, 20);
            nrDist.Location = new System.Drawing.Point(200, 12);
            nrDist.Name = "nrDist";
            nrDist.Size = new System.Drawing.Size(100, 20);
            nrDist.DecimalPlaces = 2;
            nrDist.Minimum = 0.01M;
            nrDist.Maximum = 100000M;
            nrDist.Value = 10M;
            btnOK.Location = new System.Drawing.Point(120, 50);
            btnOK.Name = "btnOK";
            btnOK.Size = new System.Drawing.Size(85, 28);
            btnOK.Click += btnOK_Click;
            btnCancel.Location = new System.Drawing.Point(215, 50);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new System.Drawing.Size(85, 28);
            btnCancel.Click += btnCancel_Click;
            ClientSize = new System.Drawing.Size(312, 90);
            Controls.Add(lblDist);
            Controls.Add(nrDist);
            Controls.Add(btnOK);
            Controls.Add(btnCancel);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "MIDLINES";
            StartPosition = FormStartPosition.CenterScreen;
            ((System.ComponentModel.ISupportInitialize)nrDist).EndInit();
            ResumeLayout(false);
        }
    }
}
