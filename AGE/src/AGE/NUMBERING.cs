/*
 * Asks for a starting number and an area unit, or for an area table instead, and hands the choice
 * back through the shared SYNOREL._numberingRet. Callers set the static PROXNUM before showing the
 * form. The Load handler then resets the result and copies PROXNUM into the number box. Each
 * button replaces the result and closes the form, and RETURN 1 and 2 both give DialogResult.OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using AGK_Translation_Loader;

namespace AGE
{
    /// <summary>
    /// NUMERAÇÃO DOS TALHÕES. PROXNUM (PRÓXIMO NÚMERO LIVRE) É DEFINIDO ANTES DE ABRIR A JANELA.
    /// DEVOLVE SYNOREL._numberingRet: RETURN 1 = NUMERAR (NroInicial, UniArea "m"/"ha"/"ac"), 2 = TABELA DE ÁREAS, 0 = SAIR.
    /// </summary>
    public class NUMBERING : Form
    {
        /// <summary>
        /// Being static, the value is shared by all instances and outlives each form; this class
        /// only reads it, on Load.
        /// </summary>
        public static int PROXNUM = 1;

        private Label lblInicial;
        private NumericUpDown nrInicial;
        private Label lblUnidade;
        private ComboBox cbUnidade;
        private Button btnNumerar;
        private Button btnTabela;
        private Button btnSair;

        public NUMBERING()
        {
            InitializeComponent();
            Text = I18n.TXT("@NUMBERING_NUMBERING");
            lblInicial.Text = I18n.TXT("@NUMBERING_lblInicial");
            lblUnidade.Text = I18n.TXT("@NUMBERING_lblUnidade");
            btnNumerar.Text = I18n.TXT("@NUMBERING_btnNumerar");
            btnTabela.Text = I18n.TXT("@NUMBERING_btnTabela");
            btnSair.Text = I18n.TXT("@NUMBERING_btnSair");
        }

        private void NUMBERING_Load(object sender, EventArgs e)
        {
            SYNOREL._numberingRet = new NUMBERING_RET();
            // PROXNUM is clamped to the box's range first, because NumericUpDown throws on a value
            // outside 1..9999; for example 0 becomes 1 and 12000 becomes 9999.
            nrInicial.Value = Math.Max(nrInicial.Minimum, Math.Min(nrInicial.Maximum, PROXNUM));
        }

        private void btnNumerar_Click(object sender, EventArgs e)
        {
            SYNOREL._numberingRet = new NUMBERING_RET();
            SYNOREL._numberingRet.NroInicial = Convert.ToInt32(nrInicial.Value);
            // The combo box is a drop-down list of "m", "ha" and "ac" that starts on "ha", so the
            // text is always one of those three.
            SYNOREL._numberingRet.UniArea = cbUnidade.Text;
            SYNOREL._numberingRet.RETURN = 1;
            DialogResult = DialogResult.OK; Close();
        }

        private void btnTabela_Click(object sender, EventArgs e)
        {
            SYNOREL._numberingRet = new NUMBERING_RET();
            // The table choice carries no starting number and no unit.
            SYNOREL._numberingRet.RETURN = 2;
            DialogResult = DialogResult.OK; Close();
        }

        private void btnSair_Click(object sender, EventArgs e)
        {
            SYNOREL._numberingRet = new NUMBERING_RET();
            DialogResult = DialogResult.Cancel; Close();
        }

        private void InitializeComponent()
        {
            lblInicial = new Label();
            nrInicial = new NumericUpDown();
            lblUnidade = new Label();
            cbUnidade = new ComboBox();
            btnNumerar = new Button();
            btnTabela = new Button();
            btnSair = new Button();
            ((System.ComponentModel.ISupportInitialize)nrInicial).BeginInit();
            SuspendLayout();

            lblInicial.Location = new Point(12, 14);
            lblInicial.Size = new Size(160, 20);
            lblInicial.Name = "lblInicial";

            nrInicial.Location = new Point(180, 12);
            nrInicial.Size = new Size(90, 22);
            nrInicial.Minimum = 1;
            nrInicial.Maximum = 9999;
            nrInicial.Name = "nrInicial";

            lblUnidade.Location = new Point(12, 44);
            lblUnidade.Size = new Size(160, 20);
            lblUnidade.Name = "lblUnidade";

            cbUnidade.DropDownStyle = ComboBoxStyle.DropDownList;
            cbUnidade.Items.AddRange(new object[] { "m", "ha", "ac" });
            cbUnidade.SelectedIndex = 1;
            cbUnidade.Location = new Point(180, 42);
            cbUnidade.Size = new Size(90, 22);
            cbUnidade.Name = "cbUnidade";

            btnNumerar.Location = new Point(12, 80);
            btnNumerar.Size = new Size(84, 28);
            btnNumerar.Name = "btnNumerar";
            btnNumerar.Click += btnNumerar_Click;

            btnTabela.Location = new Point(100, 80);
            btnTabela.Size = new Size(84, 28);
            btnTabela.Name = "btnTabela";
            btnTabela.Click += btnTabela_Click;

            btnSair.Location = new Point(188, 80);
            btnSair.Size = new Size(84, 28);
            btnSair.Name = "btnSair";
            btnSair.Click += btnSair_Click;

            AcceptButton = btnNumerar;
            CancelButton = btnSair;
            ClientSize = new Size(284, 120);
            Controls.Add(lblInicial);
            Controls.Add(nrInicial);
            Controls.Add(lblUnidade);
            Controls.Add(cbUnidade);
            Controls.Add(btnNumerar);
            Controls.Add(btnTabela);
            Controls.Add(btnSair);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "NUMBERING";
            StartPosition = FormStartPosition.CenterScreen;
            Load += NUMBERING_Load;
            ((System.ComponentModel.ISupportInitialize)nrInicial).EndInit();
            ResumeLayout(false);
        }
    }
}
