/*
 * A modal form that takes a minimum and a maximum vertex spacing and stores them, with the chosen
 * action, in SYNOREL._spacingRet. Every button goes through Retorna, which replaces the record and
 * closes the form.
 */
using System;
using System.Windows.Forms;
using AGK_Translation_Loader;

namespace AGE
{
    /// <summary>
    /// Vertex spacing settings for GOHME. The outcome goes into SYNOREL._spacingRet: RETURN 1 keeps
    /// the vertex spacing between the minimum and the maximum, 2 reduces the vertices, 0 cancels.
    /// </summary>
    public class SPACING : Form
    {
        private Label lblMin;
        private NumericUpDown nrMin;
        private Label lblMax;
        private NumericUpDown nrMax;
        private Button btnEspacamento;
        private Button btnReducao;
        private Button btnCancel;

        public SPACING()
        {
            InitializeComponent();
            // A dialog closed any other way than by its buttons leaves RETURN 0.
            SYNOREL._spacingRet = new SPACING_RET();

            Text = I18n.TXT("@SPACING_SPACING");
            lblMin.Text = I18n.TXT("@SPACING_lblMin");
            lblMax.Text = I18n.TXT("@SPACING_lblMax");
            btnEspacamento.Text = I18n.TXT("@SPACING_btnEspacamento");
            btnReducao.Text = I18n.TXT("@SPACING_btnReducao");
            btnCancel.Text = I18n.TXT("@SPACING_btnCancel");
        }

        /// <summary>
        /// Both values are stored even for ret 0, so the caller must go by RETURN; only 0 yields
        /// DialogResult.Cancel.
        /// </summary>
        private void Retorna(int ret)
        {
            SYNOREL._spacingRet = new SPACING_RET();
            SYNOREL._spacingRet.SpacingMin = Convert.ToDouble(nrMin.Value);
            SYNOREL._spacingRet.SpacingMax = Convert.ToDouble(nrMax.Value);
            SYNOREL._spacingRet.RETURN = ret;
            DialogResult = ret == 0 ? DialogResult.Cancel : DialogResult.OK;
            Close();
        }

        private void btnEspacamento_Click(object sender, EventArgs e) { Retorna(1); }

        private void btnReducao_Click(object sender, EventArgs e) { Retorna(2); }

        private void btnCancel_Click(object sender, EventArgs e) { Retorna(0); }

        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Escape with no modifier counts as cancel, and the key is still handed to the base
            // handler afterwards.
            if (ModifierKeys == Keys.None && keyData == Keys.Escape) Retorna(0);
            return base.ProcessDialogKey(keyData);
        }

        /// <summary>
        /// Both fields take 0 to 10000 with two decimals and start at 1 and 10. ControlBox is off,
        /// so the three buttons and Escape are the usual ways out.
        /// </summary>
        private void InitializeComponent()
        {
            lblMin = new Label();
            nrMin = new NumericUpDown();
            lblMax = new Label();
            nrMax = new NumericUpDown();
            btnEspacamento = new Button();
            btnReducao = new Button();
            btnCancel = new Button();
            SuspendLayout();
            lblMin.Location = new System.Drawing.Point(12, 14);
            lblMin.Size = new System.Drawing.Size(260, 22);
            lblMin.Name = "lblMin";
            nrMin.DecimalPlaces = 2;
            nrMin.Maximum = 10000;
            nrMin.Location = new System.Drawing.Point(280, 12);
            nrMin.Size = new System.Drawing.Size(110, 24);
            nrMin.Name = "nrMin";
            nrMin.Value = 1;
            lblMax.Location = new System.Drawing.Point(12, 44);
            lblMax.Size = new System.Drawing.Size(260, 22);
            lblMax.Name = "lblMax";
            nrMax.DecimalPlaces = 2;
            nrMax.Maximum = 10000;
            nrMax.Location = new System.Drawing.Point(280, 42);
            nrMax.Size = new System.Drawing.Size(110, 24);
            nrMax.Name = "nrMax";
            nrMax.Value = 10;
            btnEspacamento.Location = new System.Drawing.Point(12, 78);
            btnEspacamento.Size = new System.Drawing.Size(123, 30);
            btnEspacamento.Name = "btnEspacamento";
            btnEspacamento.Click += btnEspacamento_Click;
            btnReducao.Location = new System.Drawing.Point(139, 78);
            btnReducao.Size = new System.Drawing.Size(123, 30);
            btnReducao.Name = "btnReducao";
            btnReducao.Click += btnReducao_Click;
            btnCancel.Location = new System.Drawing.Point(266, 78);
            btnCancel.Size = new System.Drawing.Size(123, 30);
            btnCancel.Name = "btnCancel";
            btnCancel.Click += btnCancel_Click;
            ClientSize = new System.Drawing.Size(402, 120);
            Controls.AddRange(new Control[] { lblMin, nrMin, lblMax, nrMax, btnEspacamento, btnReducao, btnCancel });
            ControlBox = false;
            FormBorderStyle = FormBorderStyle.FixedSingle;
            Name = "SPACING";
            StartPosition = FormStartPosition.CenterScreen;
            ResumeLayout(false);
        }
    }
}
