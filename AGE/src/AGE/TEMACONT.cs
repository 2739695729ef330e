/*
 * A modal form that turns a typed list of class limits and a palette file into per-class colors
 * for a thematic map by length. Load lists the *.txt files of the fixed palette folder. Aplicar
 * reads the selected file, counts the limits that parse as numbers, picks one palette color per
 * class, and stores both in SYNOREL._temacontRet.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using AGK_Translation_Loader;

namespace AGE
{
    /// <summary>
    /// TEMÁTICO POR COMPRIMENTO. DEVOLVE SYNOREL._temacontRet: RETURN 1 = CLASSIFICAR, COM FAIXAS ("a,b,...", LIMITES CRESCENTES)
    /// E CORES (R,G,B DE CADA CLASSE, UMA A MAIS QUE OS LIMITES, TOMADAS A INTERVALOS IGUAIS DA PALETA ESCOLHIDA); 0 = SAIR.
    /// </summary>
    public class TEMACONT : Form
    {
        private const string PASTA_PALETAS = @"c:\teltano\synorel\config\palettes";

        private Label lblFaixas;
        private TextBox txtFaixas;
        private Label lblPaleta;
        private ComboBox cbPaleta;
        private Button btnAplicar;
        private Button btnSair;

        public TEMACONT()
        {
            InitializeComponent();
            Text = I18n.TXT("@TEMACONT_TEMACONT");
            lblFaixas.Text = I18n.TXT("@TEMACONT_lblFaixas");
            lblPaleta.Text = I18n.TXT("@TEMACONT_lblPaleta");
            btnAplicar.Text = I18n.TXT("@TEMACONT_btnAplicar");
            btnSair.Text = I18n.TXT("@TEMACONT_btnSair");
        }

        private void TEMACONT_Load(object sender, EventArgs e)
        {
            SYNOREL._temacontRet = new TEMACONT_RET();
            // A missing folder leaves the list empty, and then Aplicar does nothing because no
            // palette is selected.
            if (Directory.Exists(PASTA_PALETAS))
                foreach (string ARQ in Directory.GetFiles(PASTA_PALETAS, "*.txt"))
                    cbPaleta.Items.Add(Path.GetFileNameWithoutExtension(ARQ));
            if (cbPaleta.Items.Count > 0) cbPaleta.SelectedIndex = 0;
        }

        private void btnAplicar_Click(object sender, EventArgs e)
        {
            if (cbPaleta.SelectedIndex < 0) return;
            List<List<int>> PALETA = new List<List<int>>();
            // The combo is a DropDownList, so its text is always a listed file name and the path
            // is rebuilt by adding ".txt" back. Lines with fewer than three comma parts are
            // skipped.
            foreach (string LINHA in File.ReadAllLines(Path.Combine(PASTA_PALETAS, cbPaleta.Text + ".txt")))
            {
                string[] RGB = LINHA.Split(',');
                if (RGB.Length >= 3) PALETA.Add(new List<int>() { Convert.ToInt32(RGB[0]), Convert.ToInt32(RGB[1]), Convert.ToInt32(RGB[2]) });
            }
            // With no color lines, the form stays open and nothing is stored.
            if (PALETA.Count == 0) return;

            int LIMITES = 0;
            foreach (string F in txtFaixas.Text.Split(','))
                if (double.TryParse(F, out double V)) LIMITES++;

            List<List<int>> CORES = new List<List<int>>();
            // LIMITES limits give LIMITES + 1 classes, with colors spread by integer division. For
            // example, a palette of 10 colors and "100,200,300" gives indexes 0, 3, 6 and 9, while
            // empty text gives no limit and the single color PALETA[0].
            for (int i = 0; i <= LIMITES; i++)
                CORES.Add(PALETA[LIMITES == 0 ? 0 : i * (PALETA.Count - 1) / LIMITES]);

            SYNOREL._temacontRet = new TEMACONT_RET();
            // The raw text is passed as typed; only the number of colors depends on which entries
            // parsed.
            SYNOREL._temacontRet.FAIXAS = txtFaixas.Text;
            SYNOREL._temacontRet.CORES = CORES;
            SYNOREL._temacontRet.RETURN = 1;
            DialogResult = DialogResult.OK; Close();
        }

        private void btnSair_Click(object sender, EventArgs e)
        {
            SYNOREL._temacontRet = new TEMACONT_RET();
            DialogResult = DialogResult.Cancel; Close();
        }

        private void InitializeComponent()
        {
            lblFaixas = new Label();
            txtFaixas = new TextBox();
            lblPaleta = new Label();
            cbPaleta = new ComboBox();
            btnAplicar = new Button();
            btnSair = new Button();
            SuspendLayout();

            lblFaixas.Location = new Point(12, 14);
            lblFaixas.Size = new Size(120, 20);
            lblFaixas.Name = "lblFaixas";

            txtFaixas.Location = new Point(140, 12);
            txtFaixas.Size = new Size(180, 22);
            txtFaixas.Name = "txtFaixas";

            lblPaleta.Location = new Point(12, 44);
            lblPaleta.Size = new Size(120, 20);
            lblPaleta.Name = "lblPaleta";

            cbPaleta.DropDownStyle = ComboBoxStyle.DropDownList;
            cbPaleta.Location = new Point(140, 42);
            cbPaleta.Size = new Size(180, 22);
            cbPaleta.Name = "cbPaleta";

            btnAplicar.Location = new Point(134, 78);
            btnAplicar.Size = new Size(90, 28);
            btnAplicar.Name = "btnAplicar";
            btnAplicar.Click += btnAplicar_Click;

            btnSair.Location = new Point(230, 78);
            btnSair.Size = new Size(90, 28);
            btnSair.Name = "btnSair";
            btnSair.Click += btnSair_Click;

            AcceptButton = btnAplicar;
            CancelButton = btnSair;
            ClientSize = new Size(332, 118);
            Controls.Add(lblFaixas);
            Controls.Add(txtFaixas);
            Controls.Add(lblPaleta);
            Controls.Add(cbPaleta);
            Controls.Add(btnAplicar);
            Controls.Add(btnSair);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "TEMACONT";
            StartPosition = FormStartPosition.CenterScreen;
            Load += TEMACONT_Load;
            ResumeLayout(false);
        }
    }
}
