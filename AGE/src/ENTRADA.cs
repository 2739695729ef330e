/*
 * Shows a one-value prompt that is configured entirely through static fields and returns the
 * answer in the static RETORNO. The load handler clears RETORNO and then applies the fields, so
 * they must be set before the form is shown. Each button then writes RETORNO and closes the
 * window.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SYNOREL_DISTRIBUTION
{
    /// <summary>
    /// JANELA DE ENTRADA DE DADOS (AGE_PROMPT). TIPO "N" PEDE UM NÚMERO ENTRE MIN E MAX COM DECIMAIS CASAS,
    /// OUTRO TIPO PEDE UM TEXTO. RETORNO: O VALOR DIGITADO, "" SE CANCELADO, "VOLTAR" PARA INDICAR NA TELA (CLICAR).
    /// </summary>
    public class ENTRADA : Form
    {
        public static string TITULO = "";
        public static string TIPO = "N";
        public static string MENSAGEM = "";
        public static int DECIMAIS = 0;
        public static double MIN = 0;
        public static double MAX = 100;
        public static double VAL = 0;
        public static bool CLICAR = false;
        public static string RETORNO = "";

        private Label lblMensagem;
        private NumericUpDown numValor;
        private TextBox txtValor;
        private Button btnOK;
        private Button btnCancelar;
        private Button btnClicar;

        public ENTRADA()
        {
            InitializeComponent();
        }

        private void ENTRADA_Load(object sender, EventArgs e)
        {
            RETORNO = "";
            Text = TITULO;
            lblMensagem.Text = MENSAGEM;
            bool NUMERO = TIPO == "N";
            numValor.Visible = NUMERO;
            txtValor.Visible = !NUMERO;
            if (NUMERO)
            {
                numValor.DecimalPlaces = DECIMAIS;
                numValor.Minimum = Convert.ToDecimal(MIN);
                numValor.Maximum = Convert.ToDecimal(MAX);
                // VAL is clamped before it is assigned so Value stays inside Minimum..Maximum. For
                // example, VAL 150 with MAX 100 shows 100.
                numValor.Value = Convert.ToDecimal(Math.Min(Math.Max(VAL, MIN), MAX));
            }
            btnClicar.Visible = CLICAR;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Math.Round on a decimal rounds halves to even, so 2.345 with DECIMAIS 2 gives 2.34.
            // ToString uses the current culture for the decimal separator.
            RETORNO = TIPO == "N" ? Math.Round(numValor.Value, DECIMAIS).ToString() : txtValor.Text;
            DialogResult = DialogResult.OK;
            Close();
        }

        private void btnCancelar_Click(object sender, EventArgs e)
        {
            RETORNO = "";
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void btnClicar_Click(object sender, EventArgs e)
        {
            // "VOLTAR" also reports OK, so callers must check RETORNO rather than DialogResult to
            // tell it apart from a typed value.
            RETORNO = "VOLTAR";
            DialogResult = DialogResult.OK;
            Close();
        }

        private void InitializeComponent()
        {
            lblMensagem = new Label();
            numValor = new NumericUpDown();
            txtValor = new TextBox();
            btnOK = new Button();
            btnCancelar = new Button();
            btnClicar = new Button();
            ((System.ComponentModel.ISupportInitialize)numValor).BeginInit();
            SuspendLayout();

            lblMensagem.Location = new Point(12, 9);
            lblMensagem.Size = new Size(360, 48);
            lblMensagem.Name = "lblMensagem";

            numValor.Location = new Point(12, 62);
            numValor.Size = new Size(150, 22);
            numValor.Name = "numValor";

            txtValor.Location = new Point(12, 62);
            txtValor.Size = new Size(360, 22);
            txtValor.Name = "txtValor";

            btnOK.Location = new Point(134, 98);
            btnOK.Size = new Size(75, 27);
            btnOK.Name = "btnOK";
            btnOK.Text = "OK";
            btnOK.Click += btnOK_Click;

            btnCancelar.Location = new Point(215, 98);
            btnCancelar.Size = new Size(75, 27);
            btnCancelar.Name = "btnCancelar";
            btnCancelar.Text = "Cancelar";
            btnCancelar.Click += btnCancelar_Click;

            btnClicar.Location = new Point(296, 98);
            btnClicar.Size = new Size(75, 27);
            btnClicar.Name = "btnClicar";
            btnClicar.Text = "Clicar";
            btnClicar.Click += btnClicar_Click;

            AcceptButton = btnOK;
            CancelButton = btnCancelar;
            ClientSize = new Size(384, 137);
            Controls.Add(lblMensagem);
            Controls.Add(numValor);
            Controls.Add(txtValor);
            Controls.Add(btnOK);
            Controls.Add(btnCancelar);
            Controls.Add(btnClicar);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "ENTRADA";
            StartPosition = FormStartPosition.CenterScreen;
            Load += ENTRADA_Load;
            ((System.ComponentModel.ISupportInitialize)numValor).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
