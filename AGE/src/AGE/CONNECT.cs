/*
 * Modal dialog that collects the maximum gap, maximum angle and erase option for connecting
 * guidelines and returns them through the shared static SYNOREL._connectRet. The constructor
 * resets that field after building the controls. OK, Cancel and Escape all pass through Retorna,
 * which fills a new object and closes the form.
 */
using System;
using System.Windows.Forms;
using AGK_Translation_Loader;

namespace AGE
{
    /// <summary>
    /// Settings for K60CON. The outcome goes into SYNOREL._connectRet: RETURN 1 connects the
    /// guidelines (maximum gap, maximum angle in degrees, erase the originals), 0 cancels.
    /// </summary>
    public class CONNECT : Form
    {
        private Label lblEsp;
        private NumericUpDown nrEsp;
        private Label lblAng;
        private NumericUpDown nrAng;
        private CheckBox chkApagar;
        private Button btnOK;
        private Button btnCancel;

        public CONNECT()
        {
            InitializeComponent();
            // A dialog closed any other way than by its buttons leaves RETURN 0.
            SYNOREL._connectRet = new CONNECT_RET();

            Text = I18n.TXT("@CONNECT_CONNECT");
            lblEsp.Text = I18n.TXT("@CONNECT_lblEsp");
            lblAng.Text = I18n.TXT("@CONNECT_lblAng");
            chkApagar.Text = I18n.TXT("@CONNECT_chkApagar");
            btnOK.Text = I18n.TXT("@CONNECT_btnOK");
            btnCancel.Text = I18n.TXT("@CONNECT_btnCancel");
        }

        /// <summary>
        /// Reads every control even when ret is 0, so RETURN decides whether ConnectEsp, ConnectAng
        /// and Apagar should be used. With the controls left untouched they are 5.0, 30.0 and
        /// false.
        /// </summary>
        private void Retorna(int ret)
        {
            SYNOREL._connectRet = new CONNECT_RET();
            SYNOREL._connectRet.ConnectEsp = Convert.ToDouble(nrEsp.Value);
            SYNOREL._connectRet.ConnectAng = Convert.ToDouble(nrAng.Value);
            SYNOREL._connectRet.Apagar = chkApagar.Checked;
            SYNOREL._connectRet.RETURN = ret;
            DialogResult = ret == 0 ? DialogResult.Cancel : DialogResult.OK;
            Close();
        }

        private void btnOK_Click(object sender, EventArgs e) { Retorna(1); }

        private void btnCancel_Click(object sender, EventArgs e) { Retorna(0); }

        protected override bool ProcessDialogKey(Keys keyData)
        {
            // With ControlBox off there is no close box; Escape ends the dialog as Cancel and is
            // then passed on to the base handler.
            if (ModifierKeys == Keys.None && keyData == Keys.Escape) Retorna(0);
            return base.ProcessDialogKey(keyData);
        }

        private void InitializeComponent()
        {
            lblEsp = new Label();
            nrEsp = new NumericUpDown();
            lblAng = new Label();
            nrAng = new NumericUpDown();
            chkApagar = new CheckBox();
            btnOK = new Button();
            btnCancel = new Button();
            SuspendLayout();
            lblEsp.Location = new System.Drawing.Point(12, 14);
            lblEsp.Size = new System.Drawing.Size(260, 22);
            lblEsp.Name = "lblEsp";
            nrEsp.DecimalPlaces = 2;
            nrEsp.Maximum = 10000;
            nrEsp.Location = new System.Drawing.Point(280, 12);
            nrEsp.Size = new System.Drawing.Size(110, 24);
            nrEsp.Name = "nrEsp";
            nrEsp.Value = 5;
            lblAng.Location = new System.Drawing.Point(12, 44);
            lblAng.Size = new System.Drawing.Size(260, 22);
            lblAng.Name = "lblAng";
            nrAng.DecimalPlaces = 2;
            nrAng.Maximum = 360;
            nrAng.Location = new System.Drawing.Point(280, 42);
            nrAng.Size = new System.Drawing.Size(110, 24);
            nrAng.Name = "nrAng";
            nrAng.Value = 30;
            chkApagar.Location = new System.Drawing.Point(12, 72);
            chkApagar.Size = new System.Drawing.Size(378, 22);
            chkApagar.Name = "chkApagar";
            btnOK.Location = new System.Drawing.Point(12, 106);
            btnOK.Size = new System.Drawing.Size(187, 30);
            btnOK.Name = "btnOK";
            btnOK.Click += btnOK_Click;
            btnCancel.Location = new System.Drawing.Point(203, 106);
            btnCancel.Size = new System.Drawing.Size(187, 30);
            btnCancel.Name = "btnCancel";
            btnCancel.Click += btnCancel_Click;
            ClientSize = new System.Drawing.Size(402, 148);
            Controls.AddRange(new Control[] { lblEsp, nrEsp, lblAng, nrAng, chkApagar, btnOK, btnCancel });
            ControlBox = false;
            FormBorderStyle = FormBorderStyle.FixedSingle;
            Name = "CONNECT";
            StartPosition = FormStartPosition.CenterScreen;
            ResumeLayout(false);
        }
    }
}
