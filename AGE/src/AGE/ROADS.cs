/*
 * Asks for a road width and two options and hands them back through the shared static
 * SYNOREL._roadsRet, which the constructor resets. All three buttons and Escape go through
 * Retorna, with codes 1, 2 or 0.
 */
using System;
using System.Windows.Forms;
using AGK_Translation_Loader;

namespace AGE
{
    /// <summary>
    /// Road settings for k60ROA. The outcome goes into SYNOREL._roadsRet: RETURN 1 builds roads,
    /// 2 joins fields, 0 cancels.
    /// </summary>
    public class ROADS : Form
    {
        private Label lblLargura;
        /// <summary>
        /// Width field with two decimals, from 0 to 1000, starting at 8.
        /// </summary>
        private NumericUpDown nrLargura;
        private CheckBox chkManter;
        private CheckBox chkApagar;
        private Button btnEstradas;
        private Button btnUnir;
        private Button btnCancel;

        public ROADS()
        {
            InitializeComponent();
            // A dialog closed any other way than by its buttons leaves RETURN 0.
            SYNOREL._roadsRet = new ROADS_RET();

            Text = I18n.TXT("@ROADS_ROADS");
            lblLargura.Text = I18n.TXT("@ROADS_lblLargura");
            chkManter.Text = I18n.TXT("@ROADS_chkManter");
            chkApagar.Text = I18n.TXT("@ROADS_chkApagar");
            btnEstradas.Text = I18n.TXT("@ROADS_btnEstradas");
            btnUnir.Text = I18n.TXT("@ROADS_btnUnir");
            btnCancel.Text = I18n.TXT("@ROADS_btnCancel");
        }

        /// <summary>
        /// Writes a new result with the width and both flags, whatever the code. Codes 1 and 2 both
        /// map to DialogResult.OK, so the caller must read RETURN to tell building roads from
        /// joining fields.
        /// </summary>
        private void Retorna(int ret)
        {
            SYNOREL._roadsRet = new ROADS_RET();
            SYNOREL._roadsRet.RoadWidth = Convert.ToDouble(nrLargura.Value);
            SYNOREL._roadsRet.RoadKeep = chkManter.Checked;
            SYNOREL._roadsRet.RoadDel = chkApagar.Checked;
            SYNOREL._roadsRet.RETURN = ret;
            DialogResult = ret == 0 ? DialogResult.Cancel : DialogResult.OK;
            Close();
        }

        private void btnEstradas_Click(object sender, EventArgs e) { Retorna(1); }

        private void btnUnir_Click(object sender, EventArgs e) { Retorna(2); }

        private void btnCancel_Click(object sender, EventArgs e) { Retorna(0); }

        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Escape with no modifiers records RETURN 0 and closes the form before the key reaches
            // the base handler.
            if (ModifierKeys == Keys.None && keyData == Keys.Escape) Retorna(0);
            return base.ProcessDialogKey(keyData);
        }

        private void InitializeComponent()
        {
            lblLargura = new Label();
            nrLargura = new NumericUpDown();
            chkManter = new CheckBox();
            chkApagar = new CheckBox();
            btnEstradas = new Button();
            btnUnir = new Button();
            btnCancel = new Button();
            SuspendLayout();
            lblLargura.Location = new System.Drawing.Point(12, 14);
            lblLargura.Size = new System.Drawing.Size(220, 22);
            lblLargura.Name = "lblLargura";
            nrLargura.DecimalPlaces = 2;
            nrLargura.Maximum = 1000;
            nrLargura.Location = new System.Drawing.Point(240, 12);
            nrLargura.Size = new System.Drawing.Size(110, 24);
            nrLargura.Name = "nrLargura";
            nrLargura.Value = 8;
            chkManter.Location = new System.Drawing.Point(12, 46);
            chkManter.Size = new System.Drawing.Size(338, 22);
            chkManter.Name = "chkManter";
            chkApagar.Location = new System.Drawing.Point(12, 74);
            chkApagar.Size = new System.Drawing.Size(338, 22);
            chkApagar.Name = "chkApagar";
            btnEstradas.Location = new System.Drawing.Point(12, 108);
            btnEstradas.Size = new System.Drawing.Size(110, 30);
            btnEstradas.Name = "btnEstradas";
            btnEstradas.Click += btnEstradas_Click;
            btnUnir.Location = new System.Drawing.Point(126, 108);
            btnUnir.Size = new System.Drawing.Size(110, 30);
            btnUnir.Name = "btnUnir";
            btnUnir.Click += btnUnir_Click;
            btnCancel.Location = new System.Drawing.Point(240, 108);
            btnCancel.Size = new System.Drawing.Size(110, 30);
            btnCancel.Name = "btnCancel";
            btnCancel.Click += btnCancel_Click;
            ClientSize = new System.Drawing.Size(362, 150);
            Controls.AddRange(new Control[] { lblLargura, nrLargura, chkManter, chkApagar, btnEstradas, btnUnir, btnCancel });
            ControlBox = false;
            FormBorderStyle = FormBorderStyle.FixedSingle;
            Name = "ROADS";
            StartPosition = FormStartPosition.CenterScreen;
            ResumeLayout(false);
        }
    }
}
