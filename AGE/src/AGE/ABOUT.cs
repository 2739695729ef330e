/*
 * A dialog that shows the release text and lists the current language plus one entry per file in
 * the languages folder. Its result is kept in static fields that the caller reads after the dialog
 * closes. Load rebuilds the list each time, starting with the current language. OK copies the
 * selection into IDIOMAEZ, and Sair resets it to IDIOMAATUAL.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using AGK_Translation_Loader;

namespace AGE
{
    /// <summary>
    /// SOBRE O PROGRAMA: MOSTRA EZK_RELEASE E DEIXA ESCOLHER O IDIOMA. IDIOMAATUAL É O IDIOMA CARREGADO (I18n.language)
    /// E IDIOMAEZ O ESCOLHIDO; O GOABO TROCA O MENU QUANDO ELES DIFEREM.
    /// </summary>
    public class ABOUT : Form
    {
        public static string EZK_RELEASE = "";
        /// <summary>
        /// These initializers read I18n.language once, on first use of the class; Load reads it
        /// again each time the form opens.
        /// </summary>
        public static string IDIOMAATUAL = I18n.language;
        public static string IDIOMAEZ = I18n.language;

        private const string PASTA_IDIOMAS = @"C:\Teltano\AgroCAD\Interface\Languages";

        private Label lblRelease;
        private Label lblIdioma;
        private ComboBox cbIdioma;
        private Button btnOK;
        private Button btnSair;

        public ABOUT()
        {
            InitializeComponent();
            Text = I18n.TXT("@ABOUT_ABOUT");
            lblIdioma.Text = I18n.TXT("@ABOUT_lblIdioma");
            btnOK.Text = I18n.TXT("@ABOUT_btnOK");
            btnSair.Text = I18n.TXT("@ABOUT_btnSair");
        }

        private void ABOUT_Load(object sender, EventArgs e)
        {
            IDIOMAATUAL = I18n.language;
            IDIOMAEZ = IDIOMAATUAL;
            lblRelease.Text = EZK_RELEASE;
            // Added first, so SelectedIndex 0 below preselects the current language.
            cbIdioma.Items.Add(IDIOMAATUAL);
            // When the folder is missing, the list holds only the current language.
            if (Directory.Exists(PASTA_IDIOMAS))
                foreach (string ARQ in Directory.GetFiles(PASTA_IDIOMAS))
                {
                    string IDIOMA = Path.GetFileNameWithoutExtension(ARQ);
                    // Entries are file names without extension, so files with the same name and
                    // different extensions give a single entry, and so does a file named like the
                    // current language.
                    if (!cbIdioma.Items.Contains(IDIOMA)) cbIdioma.Items.Add(IDIOMA);
                }
            cbIdioma.SelectedIndex = 0;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            IDIOMAEZ = cbIdioma.Text;
            DialogResult = DialogResult.OK; Close();
        }

        private void btnSair_Click(object sender, EventArgs e)
        {
            IDIOMAEZ = IDIOMAATUAL;
            DialogResult = DialogResult.Cancel; Close();
        }

        private void InitializeComponent()
        {
            lblRelease = new Label();
            lblIdioma = new Label();
            cbIdioma = new ComboBox();
            btnOK = new Button();
            btnSair = new Button();
            SuspendLayout();

            lblRelease.Location = new Point(12, 12);
            lblRelease.Size = new Size(300, 20);
            lblRelease.Name = "lblRelease";

            lblIdioma.Location = new Point(12, 44);
            lblIdioma.Size = new Size(120, 20);
            lblIdioma.Name = "lblIdioma";

            cbIdioma.DropDownStyle = ComboBoxStyle.DropDownList;
            cbIdioma.Location = new Point(140, 42);
            cbIdioma.Size = new Size(172, 22);
            cbIdioma.Name = "cbIdioma";

            btnOK.Location = new Point(126, 76);
            btnOK.Size = new Size(90, 28);
            btnOK.Name = "btnOK";
            btnOK.Click += btnOK_Click;

            btnSair.Location = new Point(222, 76);
            btnSair.Size = new Size(90, 28);
            btnSair.Name = "btnSair";
            btnSair.Click += btnSair_Click;

            AcceptButton = btnOK;
            CancelButton = btnSair;
            ClientSize = new Size(324, 116);
            Controls.Add(lblRelease);
            Controls.Add(lblIdioma);
            Controls.Add(cbIdioma);
            Controls.Add(btnOK);
            Controls.Add(btnSair);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "ABOUT";
            StartPosition = FormStartPosition.CenterScreen;
            Load += ABOUT_Load;
            ResumeLayout(false);
        }
    }
}
