/*
 * A two-button modal form that only records whether the user chose to overlay areas: Sobrepor
 * stores RETURN 1 in SYNOREL._sobrepRet with DialogResult.OK, and Sair stores a fresh record with
 * Cancel.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using AGK_Translation_Loader;

namespace AGE
{
    /// <summary>
    /// SOBREPOSIÇÃO DE ÁREAS. DEVOLVE SYNOREL._sobrepRet: RETURN 1 = SELECIONAR AS ÁREAS E CALCULAR, 0 = SAIR.
    /// </summary>
    public class SOBREP : Form
    {
        private Button btnSobrepor;
        private Button btnSair;

        public SOBREP()
        {
            InitializeComponent();
            Text = I18n.TXT("@SOBREP_SOBREP");
            btnSobrepor.Text = I18n.TXT("@SOBREP_btnSobrepor");
            btnSair.Text = I18n.TXT("@SOBREP_btnSair");
        }

        /// <summary>
        /// Resetting on load means a form closed through its title bar leaves the same fresh record
        /// as Sair.
        /// </summary>
        private void SOBREP_Load(object sender, EventArgs e)
        {
            SYNOREL._sobrepRet = new SOBREP_RET();
        }

        private void btnSobrepor_Click(object sender, EventArgs e)
        {
            SYNOREL._sobrepRet = new SOBREP_RET();
            SYNOREL._sobrepRet.RETURN = 1;
            DialogResult = DialogResult.OK; Close();
        }

        private void btnSair_Click(object sender, EventArgs e)
        {
            SYNOREL._sobrepRet = new SOBREP_RET();
            DialogResult = DialogResult.Cancel; Close();
        }

        /// <summary>
        /// Enter presses Sobrepor and Escape presses Sair, through AcceptButton and CancelButton.
        /// </summary>
        private void InitializeComponent()
        {
            btnSobrepor = new Button();
            btnSair = new Button();
            SuspendLayout();

            btnSobrepor.Location = new Point(12, 12);
            btnSobrepor.Size = new Size(130, 28);
            btnSobrepor.Name = "btnSobrepor";
            btnSobrepor.Click += btnSobrepor_Click;

            btnSair.Location = new Point(148, 12);
            btnSair.Size = new Size(90, 28);
            btnSair.Name = "btnSair";
            btnSair.Click += btnSair_Click;

            AcceptButton = btnSobrepor;
            CancelButton = btnSair;
            ClientSize = new Size(250, 52);
            Controls.Add(btnSobrepor);
            Controls.Add(btnSair);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "SOBREP";
            StartPosition = FormStartPosition.CenterScreen;
            Load += SOBREP_Load;
            ResumeLayout(false);
        }
    }
}
