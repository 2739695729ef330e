/*
 * A modal smoothing form with five numeric fields and a delete checkbox, whose values and chosen
 * action are copied into the shared SYNOREL._smoothingRet record before the form closes. The
 * constructor first reads the record left by the previous opening. If that record carried a
 * nonzero RETURN, its values go back into the fields, and the record is then replaced by a fresh
 * one. The save, load and default buttons hand the controls themselves to SYNOREL routines and
 * keep the form open.
 */
using System;
using System.Windows.Forms;
using AGK_Translation_Loader;

namespace AGE
{
    /// <summary>
    /// Smoothing settings for GOSMO, which reopens the dialog after an analysis or a clear. The
    /// outcome goes into SYNOREL._smoothingRet: RETURN 1 smooths, 2 analyses the pilot curves, 3
    /// clears the analysis marks, 0 leaves.
    /// </summary>
    public class SMOOTHING : Form
    {
        private Label lblSpcSamples;
        private NumericUpDown nrSpcSamples;
        private Label lblEspMin;
        private NumericUpDown nrEspMin;
        private Label lblEspMax;
        private NumericUpDown nrEspMax;
        private Label lblAngInc;
        private NumericUpDown nrAngInc;
        private Label lblRaio;
        private NumericUpDown nrRaio;
        private CheckBox chkApagar;
        private Button btnSuavizar;
        private Button btnAnalisar;
        private Button btnLimpar;
        private Button btnSair;
        private Button btnSalvar;
        private Button btnCarregar;
        private Button btnTornar;

        public SMOOTHING()
        {
            InitializeComponent();
            // Reopened by GOSMO after 2 or 3: the values of that round are shown again.
            SMOOTHING_RET ant = SYNOREL._smoothingRet;
            // Only an outcome with RETURN other than 0 is restored. Leaving with Sair or Escape
            // still stores the values, but with RETURN 0, so the next opening starts from the
            // defaults set in InitializeComponent.
            if (ant != null && ant.RETURN != 0)
            {
                // Each stored double must lie between 0 and 10000, the range of these fields,
                // because NumericUpDown.Value rejects anything outside it.
                nrSpcSamples.Value = Convert.ToDecimal(ant.SpaceSamples);
                nrEspMin.Value = Convert.ToDecimal(ant.MinSpace);
                nrEspMax.Value = Convert.ToDecimal(ant.MaxSpace);
                nrAngInc.Value = Convert.ToDecimal(ant.IncludedAng);
                nrRaio.Value = Convert.ToDecimal(ant.TurningRadius);
                chkApagar.Checked = ant.DeleteLines;
            }
            // A dialog closed any other way than by its buttons leaves RETURN 0.
            SYNOREL._smoothingRet = new SMOOTHING_RET();

            Text = I18n.TXT("@SMOOTHING_SMOOTHING");
            lblSpcSamples.Text = I18n.TXT("@SMOOTHING_lblSpcSamples");
            lblEspMin.Text = I18n.TXT("@SMOOTHING_lblEspMin");
            lblEspMax.Text = I18n.TXT("@SMOOTHING_lblEspMax");
            lblAngInc.Text = I18n.TXT("@SMOOTHING_lblAngInc");
            lblRaio.Text = I18n.TXT("@SMOOTHING_lblRaio");
            chkApagar.Text = I18n.TXT("@SMOOTHING_chkApagar");
            btnSuavizar.Text = I18n.TXT("@SMOOTHING_btnSuavizar");
            btnAnalisar.Text = I18n.TXT("@SMOOTHING_btnAnalisar");
            btnLimpar.Text = I18n.TXT("@SMOOTHING_btnLimpar");
            btnSair.Text = I18n.TXT("@SMOOTHING_btnSair");
            btnSalvar.Text = I18n.TXT("@SMOOTHING_btnSalvar");
            btnCarregar.Text = I18n.TXT("@SMOOTHING_btnCarregar");
            btnTornar.Text = I18n.TXT("@SMOOTHING_btnTornar");
        }

        /// <summary>
        /// Builds a new record from all five fields and the checkbox rather than editing the old
        /// one, so no value from an earlier round survives; only ret 0 maps to DialogResult.Cancel.
        /// </summary>
        private void Retorna(int ret)
        {
            SYNOREL._smoothingRet = new SMOOTHING_RET();
            SYNOREL._smoothingRet.SpaceSamples = Convert.ToDouble(nrSpcSamples.Value);
            SYNOREL._smoothingRet.MinSpace = Convert.ToDouble(nrEspMin.Value);
            SYNOREL._smoothingRet.MaxSpace = Convert.ToDouble(nrEspMax.Value);
            SYNOREL._smoothingRet.IncludedAng = Convert.ToDouble(nrAngInc.Value);
            SYNOREL._smoothingRet.TurningRadius = Convert.ToDouble(nrRaio.Value);
            SYNOREL._smoothingRet.DeleteLines = chkApagar.Checked;
            SYNOREL._smoothingRet.RETURN = ret;
            DialogResult = ret == 0 ? DialogResult.Cancel : DialogResult.OK;
            Close();
        }

        private void btnSuavizar_Click(object sender, EventArgs e) { Retorna(1); }

        private void btnAnalisar_Click(object sender, EventArgs e) { Retorna(2); }

        private void btnLimpar_Click(object sender, EventArgs e) { Retorna(3); }

        private void btnSair_Click(object sender, EventArgs e) { Retorna(0); }

        protected override bool ProcessDialogKey(Keys keyData)
        {
            // The key is still handed to the base handler after Retorna has closed the form.
            if (ModifierKeys == Keys.None && keyData == Keys.Escape) Retorna(0);
            return base.ProcessDialogKey(keyData);
        }

        private void btnSalvar_Click(object sender, EventArgs e) { SYNOREL.AE_SAVE_SMOOTHING(nrSpcSamples, nrEspMin, nrEspMax, nrAngInc, nrRaio, chkApagar); }

        private void btnCarregar_Click(object sender, EventArgs e) { SYNOREL.AE_LOAD_SMOOTHING(nrSpcSamples, nrEspMin, nrEspMax, nrAngInc, nrRaio, chkApagar); }

        private void btnTornar_Click(object sender, EventArgs e) { SYNOREL.AE_DEFAULT_SMOOTHING(nrSpcSamples, nrEspMin, nrEspMax, nrAngInc, nrRaio, chkApagar); }

        /// <summary>
        /// Lays out the five label and field pairs in rows 30 pixels apart, with defaults 1, 1, 10,
        /// 150 and 6 in the order of nomes; for EspMax (i = 2) the label sits at y 74 and the field
        /// at y 72. The three file buttons share the row at y 196, 122 wide, and the four action
        /// buttons the row at y 236, 90 wide, so Sair lands at x 300.
        /// </summary>
        private void InitializeComponent()
        {
            lblSpcSamples = new Label();
            nrSpcSamples = new NumericUpDown();
            lblEspMin = new Label();
            nrEspMin = new NumericUpDown();
            lblEspMax = new Label();
            nrEspMax = new NumericUpDown();
            lblAngInc = new Label();
            nrAngInc = new NumericUpDown();
            lblRaio = new Label();
            nrRaio = new NumericUpDown();
            chkApagar = new CheckBox();
            btnSuavizar = new Button();
            btnAnalisar = new Button();
            btnLimpar = new Button();
            btnSair = new Button();
            btnSalvar = new Button();
            btnCarregar = new Button();
            btnTornar = new Button();
            SuspendLayout();
            Label[] lbls = { lblSpcSamples, lblEspMin, lblEspMax, lblAngInc, lblRaio };
            NumericUpDown[] nrs = { nrSpcSamples, nrEspMin, nrEspMax, nrAngInc, nrRaio };
            string[] nomes = { "SpcSamples", "EspMin", "EspMax", "AngInc", "Raio" };
            decimal[] valores = { 1, 1, 10, 150, 6 };
            for (int i = 0; i < nrs.Length; i++)
            {
                lbls[i].Location = new System.Drawing.Point(12, 14 + 30 * i);
                lbls[i].Size = new System.Drawing.Size(260, 22);
                lbls[i].Name = "lbl" + nomes[i];
                nrs[i].DecimalPlaces = 2;
                nrs[i].Maximum = 10000;
                nrs[i].Location = new System.Drawing.Point(280, 12 + 30 * i);
                nrs[i].Size = new System.Drawing.Size(110, 24);
                nrs[i].Name = "nr" + nomes[i];
                nrs[i].Value = valores[i];
            }
            chkApagar.Location = new System.Drawing.Point(12, 164);
            chkApagar.Size = new System.Drawing.Size(378, 22);
            chkApagar.Name = "chkApagar";
            Button[] btns = { btnSalvar, btnCarregar, btnTornar, btnSuavizar, btnAnalisar, btnLimpar, btnSair };
            string[] bnomes = { "btnSalvar", "btnCarregar", "btnTornar", "btnSuavizar", "btnAnalisar", "btnLimpar", "btnSair" };
            for (int i = 0; i < btns.Length; i++)
            {
                btns[i].Location = i < 3 ? new System.Drawing.Point(12 + 128 * i, 196) : new System.Drawing.Point(12 + 96 * (i - 3), 236);
                btns[i].Size = new System.Drawing.Size(i < 3 ? 122 : 90, 30);
                btns[i].Name = bnomes[i];
            }
            btnSalvar.Click += btnSalvar_Click;
            btnCarregar.Click += btnCarregar_Click;
            btnTornar.Click += btnTornar_Click;
            btnSuavizar.Click += btnSuavizar_Click;
            btnAnalisar.Click += btnAnalisar_Click;
            btnLimpar.Click += btnLimpar_Click;
            btnSair.Click += btnSair_Click;
            ClientSize = new System.Drawing.Size(402, 278);
            Controls.AddRange(lbls);
            Controls.AddRange(nrs);
            Controls.Add(chkApagar);
            Controls.AddRange(btns);
            ControlBox = false;
            FormBorderStyle = FormBorderStyle.FixedSingle;
            Name = "SMOOTHING";
            StartPosition = FormStartPosition.CenterScreen;
            ResumeLayout(false);
        }
    }
}
