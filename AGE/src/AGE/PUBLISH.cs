/*
 * Lets the user choose how to publish the drawing and whether to simplify it first, returning the
 * choice through the shared static SYNOREL._publishRet.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using AGK_Translation_Loader;

namespace AGE
{
    /// <summary>
    /// PUBLICAÇÃO DO DESENHO. DEVOLVE SYNOREL._publishRet: RETURN 1 = MAPA NA WEB, 2 = ARQUIVO KML, 0 = SAIR;
    /// SIMPLIFICAR REDUZ OS VÉRTICES ANTES DE PUBLICAR.
    /// </summary>
    public class PUBLISH : Form
    {
        private CheckBox chkSimplificar;
        private Button btnWeb;
        private Button btnKML;
        private Button btnSair;

        public PUBLISH()
        {
            InitializeComponent();
            Text = I18n.TXT("@PUBLISH_PUBLISH");
            chkSimplificar.Text = I18n.TXT("@PUBLISH_chkSimplificar");
            btnWeb.Text = I18n.TXT("@PUBLISH_btnWeb");
            btnKML.Text = I18n.TXT("@PUBLISH_btnKML");
            btnSair.Text = I18n.TXT("@PUBLISH_btnSair");
        }

        private void PUBLISH_Load(object sender, EventArgs e)
        {
            // The default result is set when the form loads, not in the constructor, so an earlier
            // result is replaced only once the dialog is shown.
            SYNOREL._publishRet = new PUBLISH_RET();
        }

        /// <summary>
        /// Both 1 and 2 give DialogResult.OK, so the caller must read RETURN to tell web from KML.
        /// The simplify flag is recorded even on exit.
        /// </summary>
        private void Retorna(int RETURN)
        {
            SYNOREL._publishRet = new PUBLISH_RET();
            SYNOREL._publishRet.SIMPLIFICAR = chkSimplificar.Checked;
            SYNOREL._publishRet.RETURN = RETURN;
            DialogResult = RETURN == 0 ? DialogResult.Cancel : DialogResult.OK; Close();
        }

        private void btnWeb_Click(object sender, EventArgs e) { Retorna(1); }

        private void btnKML_Click(object sender, EventArgs e) { Retorna(2); }

        /// <summary>
        /// Also reached by Escape, since InitializeComponent makes btnSair the CancelButton.
        /// </summary>
        private void btnSair_Click(object sender, EventArgs e) { Retorna(0); }

        private void InitializeComponent()
        {
            chkSimplificar = new CheckBox();
            btnWeb = new Button();
            btnKML = new Button();
            btnSair = new Button();
            SuspendLayout();

            chkSimplificar.Location = new Point(12, 12);
            chkSimplificar.Size = new Size(280, 22);
            chkSimplificar.Name = "chkSimplificar";

            btnWeb.Location = new Point(12, 44);
            btnWeb.Size = new Size(90, 28);
            btnWeb.Name = "btnWeb";
            btnWeb.Click += btnWeb_Click;

            btnKML.Location = new Point(106, 44);
            btnKML.Size = new Size(90, 28);
            btnKML.Name = "btnKML";
            btnKML.Click += btnKML_Click;

            btnSair.Location = new Point(200, 44);
            btnSair.Size = new Size(90, 28);
            btnSair.Name = "btnSair";
            btnSair.Click += btnSair_Click;

            CancelButton = btnSair;
            ClientSize = new Size(302, 84);
            Controls.Add(chkSimplificar);
            Controls.Add(btnWeb);
            Controls.Add(btnKML);
            Controls.Add(btnSair);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "PUBLISH";
            StartPosition = FormStartPosition.CenterScreen;
            Load += PUBLISH_Load;
            ResumeLayout(false);
        }
    }
}
