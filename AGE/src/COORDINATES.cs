/*
 * Lets the user pick a coordinate system from a semicolon-separated list file, or name a KML/KMZ
 * file, and reports the choice through SYNOREL._coordinatesRet. The current code and description
 * are read once from stored keys COO_01 and COO_02, with fixed defaults. On load the result is
 * reset and the list is filled, keeping _sistemas and the combo items in the same order so an
 * index in one finds the entry in the other. Every button that closes the window replaces the
 * shared result with a new one.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace AGE
{
    /// <summary>
    /// SISTEMA DE COORDENADAS DO DESENHO (AE_EPSG_CODE, AE_EPSG_DESCRIPTION, GUARDADOS EM COO_01/COO_02).
    /// A JANELA DEVOLVE SYNOREL._coordinatesRet: RETURN 1 = DEFINIR O SISTEMA (CoordinateSys "código\tdescrição"),
    /// 2 = LER O ARQUIVO KML/KMZ (CoordKMLFile), 0 = SAIR.
    /// </summary>
    public class COORDINATES : Form
    {
        public static string AE_EPSG_CODE = SYNOREL.AGE_GETKEY("COO_01", "31982");
        public static string AE_EPSG_DESCRIPTION = SYNOREL.AGE_GETKEY("COO_02", "SIRGAS 2000 / UTM zone 22S");

        private const string ARQ_SISTEMAS = @"c:\teltano\synorel\config\coordinate_systems.txt";
        /// <summary>
        /// Parallel to cbSistemas.Items: entry k holds the trimmed code and description shown at
        /// item k.
        /// </summary>
        private List<string[]> _sistemas = new List<string[]>();

        private Label lblAtual;
        private ComboBox cbSistemas;
        private Button btnDefinir;
        private TextBox txtKML;
        private Button btnProcurar;
        private Button btnKML;
        private Button btnSair;

        public COORDINATES()
        {
            InitializeComponent();
        }

        private void COORDINATES_Load(object sender, EventArgs e)
        {
            SYNOREL._coordinatesRet = new COORDINATES_RET();
            lblAtual.Text = AE_EPSG_CODE + " - " + AE_EPSG_DESCRIPTION;
            if (File.Exists(ARQ_SISTEMAS))
            {
                foreach (string LINHA in File.ReadLines(ARQ_SISTEMAS))
                {
                    var SP = LINHA.Split(';');
                    // Lines with fewer than two fields or an empty code are skipped, and fields
                    // past the second are ignored. For example, "31982;SIRGAS 2000 / UTM zone 22S"
                    // adds code 31982 with that description.
                    if (SP.Length < 2 || SP[0].Trim() == "") continue;
                    _sistemas.Add(new[] { SP[0].Trim(), SP[1].Trim() });
                    cbSistemas.Items.Add(SP[0].Trim() + " - " + SP[1].Trim());
                    // Selects the entry matching the stored code, and if several match the last
                    // one wins. With no match nothing is selected, so Definir returns without
                    // doing anything.
                    if (SP[0].Trim() == AE_EPSG_CODE) cbSistemas.SelectedIndex = cbSistemas.Items.Count - 1;
                }
            }
        }

        private void btnDefinir_Click(object sender, EventArgs e)
        {
            if (cbSistemas.SelectedIndex < 0) return;
            string[] SIS = _sistemas[cbSistemas.SelectedIndex];
            SYNOREL._coordinatesRet = new COORDINATES_RET();
            SYNOREL._coordinatesRet.CoordinateSys = SIS[0] + "\t" + SIS[1];
            SYNOREL._coordinatesRet.RETURN = 1;
            Close();
        }

        private void btnProcurar_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dlg = new OpenFileDialog())
            {
                dlg.Filter = "KML/KMZ (*.kml;*.kmz)|*.kml;*.kmz";
                if (dlg.ShowDialog() == DialogResult.OK) txtKML.Text = dlg.FileName;
            }
        }

        private void btnKML_Click(object sender, EventArgs e)
        {
            // An empty path opens the file picker first. If the picker is cancelled or the file
            // does not exist, the window stays open and the result is unchanged.
            if (txtKML.Text.Trim() == "") btnProcurar_Click(sender, e);
            if (!File.Exists(txtKML.Text.Trim())) return;
            SYNOREL._coordinatesRet = new COORDINATES_RET();
            SYNOREL._coordinatesRet.CoordKMLFile = txtKML.Text.Trim();
            SYNOREL._coordinatesRet.RETURN = 2;
            Close();
        }

        private void btnSair_Click(object sender, EventArgs e)
        {
            // A new result carries RETURN 0. Because btnSair is the CancelButton, Escape also runs
            // this handler.
            SYNOREL._coordinatesRet = new COORDINATES_RET();
            Close();
        }

        private void InitializeComponent()
        {
            lblAtual = new Label();
            cbSistemas = new ComboBox();
            btnDefinir = new Button();
            txtKML = new TextBox();
            btnProcurar = new Button();
            btnKML = new Button();
            btnSair = new Button();
            SuspendLayout();

            lblAtual.Location = new Point(12, 9);
            lblAtual.Size = new Size(440, 20);
            lblAtual.Name = "lblAtual";

            cbSistemas.DropDownStyle = ComboBoxStyle.DropDownList;
            cbSistemas.Location = new Point(12, 36);
            cbSistemas.Size = new Size(340, 24);
            cbSistemas.Name = "cbSistemas";

            btnDefinir.Location = new Point(362, 35);
            btnDefinir.Size = new Size(90, 26);
            btnDefinir.Name = "btnDefinir";
            btnDefinir.Text = "Definir";
            btnDefinir.Click += btnDefinir_Click;

            txtKML.Location = new Point(12, 74);
            txtKML.Size = new Size(300, 22);
            txtKML.Name = "txtKML";

            btnProcurar.Location = new Point(318, 73);
            btnProcurar.Size = new Size(34, 26);
            btnProcurar.Name = "btnProcurar";
            btnProcurar.Text = "...";
            btnProcurar.Click += btnProcurar_Click;

            btnKML.Location = new Point(362, 73);
            btnKML.Size = new Size(90, 26);
            btnKML.Name = "btnKML";
            btnKML.Text = "Ler KML";
            btnKML.Click += btnKML_Click;

            btnSair.Location = new Point(362, 112);
            btnSair.Size = new Size(90, 26);
            btnSair.Name = "btnSair";
            btnSair.Text = "Sair";
            btnSair.Click += btnSair_Click;

            CancelButton = btnSair;
            ClientSize = new Size(464, 150);
            Controls.Add(lblAtual);
            Controls.Add(cbSistemas);
            Controls.Add(btnDefinir);
            Controls.Add(txtKML);
            Controls.Add(btnProcurar);
            Controls.Add(btnKML);
            Controls.Add(btnSair);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "COORDINATES";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Sistema de Coordenadas";
            Load += COORDINATES_Load;
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
