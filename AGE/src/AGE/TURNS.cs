/*
 * Gathers turn parameters and returns them through SYNOREL._turnsRet, with every button and Escape
 * running through Retorna. Retorna copies all four numeric boxes and three check boxes into a
 * fresh result whatever the button, so even a cancel carries the current values. RETURN tells the
 * caller which button closed the window. The constructor installs an empty result after building
 * the controls, covering a close that never reaches Retorna.
 */
using System;
using System.Windows.Forms;
using AGK_Translation_Loader;

namespace AGE
{
    /// <summary>
    /// Turn settings for GOTUR. The outcome goes into SYNOREL._turnsRet: RETURN 1 builds the turns,
    /// 2 cuts the rows at the headland offset, 0 cancels. chkPadrao chooses the two-ended row order (PAT 1).
    /// </summary>
    public class TURNS : Form
    {
        private Label lblRaio;
        private NumericUpDown nrRaio;
        private Label lblAfastamento;
        private NumericUpDown nrAfastamento;
        private Label lblEspVertices;
        private NumericUpDown nrEspVertices;
        private Label lblPasso;
        private NumericUpDown nrPasso;
        private CheckBox chkUnir;
        private CheckBox chkApagar;
        private CheckBox chkPadrao;
        private Button btnManobras;
        private Button btnCortar;
        private Button btnCancel;

        public TURNS()
        {
            InitializeComponent();
            // A dialog closed any other way than by its buttons leaves RETURN 0.
            SYNOREL._turnsRet = new TURNS_RET();

            Text = I18n.TXT("@TURNS_TURNS");
            lblRaio.Text = I18n.TXT("@TURNS_lblRaio");
            lblAfastamento.Text = I18n.TXT("@TURNS_lblAfastamento");
            lblEspVertices.Text = I18n.TXT("@TURNS_lblEspVertices");
            lblPasso.Text = I18n.TXT("@TURNS_lblPasso");
            chkUnir.Text = I18n.TXT("@TURNS_chkUnir");
            chkApagar.Text = I18n.TXT("@TURNS_chkApagar");
            chkPadrao.Text = I18n.TXT("@TURNS_chkPadrao");
            btnManobras.Text = I18n.TXT("@TURNS_btnManobras");
            btnCortar.Text = I18n.TXT("@TURNS_btnCortar");
            btnCancel.Text = I18n.TXT("@TURNS_btnCancel");
        }

        private void Retorna(int ret)
        {
            SYNOREL._turnsRet = new TURNS_RET();
            SYNOREL._turnsRet.RG = Convert.ToDouble(nrRaio.Value);
            SYNOREL._turnsRet.AFA = Convert.ToDouble(nrAfastamento.Value);
            SYNOREL._turnsRet.ESPV = Convert.ToDouble(nrEspVertices.Value);
            // nrPasso has a minimum of 1, which keeps STEP at 1 or more.
            SYNOREL._turnsRet.STEP = Convert.ToInt32(nrPasso.Value);
            SYNOREL._turnsRet.JOIN = chkUnir.Checked;
            SYNOREL._turnsRet.DEL = chkApagar.Checked;
            SYNOREL._turnsRet.PAT = chkPadrao.Checked ? 1 : 0;
            SYNOREL._turnsRet.RETURN = ret;
            // Only 0 maps to Cancel. Both 1 and 2 report OK, so callers must read RETURN to tell
            // building turns from cutting rows.
            DialogResult = ret == 0 ? DialogResult.Cancel : DialogResult.OK;
            Close();
        }

        private void btnManobras_Click(object sender, EventArgs e) { Retorna(1); }

        private void btnCortar_Click(object sender, EventArgs e) { Retorna(2); }

        private void btnCancel_Click(object sender, EventArgs e) { Retorna(0); }

        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Escape closes through Retorna(0), which still records the current values. The key
            // then goes on to the base handler.
            if (ModifierKeys == Keys.None && keyData == Keys.Escape) Retorna(0);
            return base.ProcessDialogKey(keyData);
        }

        private void InitializeComponent()
        {
            lblRaio = new Label();
            nrRaio = new NumericUpDown();
            lblAfastamento = new Label();
            nrAfastamento = new NumericUpDown();
            lblEspVertices = new Label();
            nrEspVertices = new NumericUpDown();
            lblPasso = new Label();
            nrPasso = new NumericUpDown();
            chkUnir = new CheckBox();
            chkApagar = new CheckBox();
            chkPadrao = new CheckBox();
            btnManobras = new Button();
            btnCortar = new Button();
            btnCancel = new Button();
            SuspendLayout();
            lblRaio.Location = new System.Drawing.Point(12, 14);
            lblRaio.Size = new System.Drawing.Size(260, 22);
            lblRaio.Name = "lblRaio";
            nrRaio.DecimalPlaces = 2;
            nrRaio.Maximum = 10000;
            nrRaio.Location = new System.Drawing.Point(280, 12);
            nrRaio.Size = new System.Drawing.Size(110, 24);
            nrRaio.Name = "nrRaio";
            nrRaio.Value = 6;
            lblAfastamento.Location = new System.Drawing.Point(12, 44);
            lblAfastamento.Size = new System.Drawing.Size(260, 22);
            lblAfastamento.Name = "lblAfastamento";
            nrAfastamento.DecimalPlaces = 2;
            nrAfastamento.Maximum = 10000;
            nrAfastamento.Location = new System.Drawing.Point(280, 42);
            nrAfastamento.Size = new System.Drawing.Size(110, 24);
            nrAfastamento.Name = "nrAfastamento";
            nrAfastamento.Value = 3;
            lblEspVertices.Location = new System.Drawing.Point(12, 74);
            lblEspVertices.Size = new System.Drawing.Size(260, 22);
            lblEspVertices.Name = "lblEspVertices";
            nrEspVertices.DecimalPlaces = 2;
            nrEspVertices.Maximum = 10000;
            nrEspVertices.Location = new System.Drawing.Point(280, 72);
            nrEspVertices.Size = new System.Drawing.Size(110, 24);
            nrEspVertices.Name = "nrEspVertices";
            nrEspVertices.Value = 1;
            lblPasso.Location = new System.Drawing.Point(12, 104);
            lblPasso.Size = new System.Drawing.Size(260, 22);
            lblPasso.Name = "lblPasso";
            nrPasso.Maximum = 1000;
            nrPasso.Location = new System.Drawing.Point(280, 102);
            nrPasso.Size = new System.Drawing.Size(110, 24);
            nrPasso.Name = "nrPasso";
            nrPasso.Value = 1;
            chkUnir.Location = new System.Drawing.Point(12, 132);
            chkUnir.Size = new System.Drawing.Size(378, 22);
            chkUnir.Name = "chkUnir";
            chkApagar.Location = new System.Drawing.Point(12, 160);
            chkApagar.Size = new System.Drawing.Size(378, 22);
            chkApagar.Name = "chkApagar";
            chkPadrao.Location = new System.Drawing.Point(12, 188);
            chkPadrao.Size = new System.Drawing.Size(378, 22);
            chkPadrao.Name = "chkPadrao";
            nrPasso.Minimum = 1;
            btnManobras.Location = new System.Drawing.Point(12, 222);
            btnManobras.Size = new System.Drawing.Size(123, 30);
            btnManobras.Name = "btnManobras";
            btnManobras.Click += btnManobras_Click;
            btnCortar.Location = new System.Drawing.Point(139, 222);
            btnCortar.Size = new System.Drawing.Size(123, 30);
            btnCortar.Name = "btnCortar";
            btnCortar.Click += btnCortar_Click;
            btnCancel.Location = new System.Drawing.Point(266, 222);
            btnCancel.Size = new System.Drawing.Size(123, 30);
            btnCancel.Name = "btnCancel";
            btnCancel.Click += btnCancel_Click;
            ClientSize = new System.Drawing.Size(402, 264);
            Controls.AddRange(new Control[] { lblRaio, nrRaio, lblAfastamento, nrAfastamento, lblEspVertices, nrEspVertices, lblPasso, nrPasso, chkUnir, chkApagar, chkPadrao, btnManobras, btnCortar, btnCancel });
            ControlBox = false;
            FormBorderStyle = FormBorderStyle.FixedSingle;
            Name = "TURNS";
            StartPosition = FormStartPosition.CenterScreen;
            ResumeLayout(false);
        }
    }
}
