/*
 * Asks for the X and Y spacing of a coordinate grid and its text height, and hands them back
 * through the shared SYNOREL._mapgridRet. The result is reset when the form loads and again by
 * each button, which then sets DialogResult and closes the form.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using AGK_Translation_Loader;

namespace AGE
{
    /// <summary>
    /// MALHA DE COORDENADAS. DEVOLVE SYNOREL._mapgridRet: RETURN 1 = CRIAR (DX, DY ESPAÇAMENTOS; HT ALTURA DO TEXTO), 0 = SAIR.
    /// </summary>
    public class MAPGRID : Form
    {
        private Label lblDX;
        private NumericUpDown nrDX;
        private Label lblDY;
        private NumericUpDown nrDY;
        private Label lblHT;
        private NumericUpDown nrHT;
        private Button btnCriar;
        private Button btnSair;

        public MAPGRID()
        {
            InitializeComponent();
            Text = I18n.TXT("@MAPGRID_MAPGRID");
            lblDX.Text = I18n.TXT("@MAPGRID_lblDX");
            lblDY.Text = I18n.TXT("@MAPGRID_lblDY");
            lblHT.Text = I18n.TXT("@MAPGRID_lblHT");
            btnCriar.Text = I18n.TXT("@MAPGRID_btnCriar");
            btnSair.Text = I18n.TXT("@MAPGRID_btnSair");
        }

        /// <summary>
        /// Because the reset happens on Load rather than in the constructor, a form that is built
        /// but never shown leaves any earlier result in place.
        /// </summary>
        private void MAPGRID_Load(object sender, EventArgs e)
        {
            SYNOREL._mapgridRet = new MAPGRID_RET();
        }

        private void btnCriar_Click(object sender, EventArgs e)
        {
            SYNOREL._mapgridRet = new MAPGRID_RET();
            SYNOREL._mapgridRet.DX = Convert.ToDouble(nrDX.Value);
            SYNOREL._mapgridRet.DY = Convert.ToDouble(nrDY.Value);
            SYNOREL._mapgridRet.HT = Convert.ToDouble(nrHT.Value);
            SYNOREL._mapgridRet.RETURN = 1;
            DialogResult = DialogResult.OK; Close();
        }

        private void btnSair_Click(object sender, EventArgs e)
        {
            SYNOREL._mapgridRet = new MAPGRID_RET();
            // Leaving stores a new result without setting RETURN or any of the sizes.
            DialogResult = DialogResult.Cancel; Close();
        }

        /// <summary>
        /// Every value has a minimum of 0.01, so a zero spacing or text height cannot be entered.
        /// AcceptButton and CancelButton map Enter to Criar and Escape to Sair.
        /// </summary>
        private void InitializeComponent()
        {
            lblDX = new Label();
            nrDX = new NumericUpDown();
            lblDY = new Label();
            nrDY = new NumericUpDown();
            lblHT = new Label();
            nrHT = new NumericUpDown();
            btnCriar = new Button();
            btnSair = new Button();
            SuspendLayout();

            lblDX.Location = new Point(12, 14); lblDX.Size = new Size(150, 20); lblDX.Name = "lblDX";
            nrDX.Location = new Point(170, 12); nrDX.Size = new Size(100, 22); nrDX.Name = "nrDX";
            nrDX.DecimalPlaces = 2; nrDX.Minimum = 0.01m; nrDX.Maximum = 1000000; nrDX.Value = 1000;
            lblDY.Location = new Point(12, 44); lblDY.Size = new Size(150, 20); lblDY.Name = "lblDY";
            nrDY.Location = new Point(170, 42); nrDY.Size = new Size(100, 22); nrDY.Name = "nrDY";
            nrDY.DecimalPlaces = 2; nrDY.Minimum = 0.01m; nrDY.Maximum = 1000000; nrDY.Value = 1000;
            lblHT.Location = new Point(12, 74); lblHT.Size = new Size(150, 20); lblHT.Name = "lblHT";
            nrHT.Location = new Point(170, 72); nrHT.Size = new Size(100, 22); nrHT.Name = "nrHT";
            nrHT.DecimalPlaces = 2; nrHT.Minimum = 0.01m; nrHT.Maximum = 10000; nrHT.Value = 10;

            btnCriar.Location = new Point(84, 108);
            btnCriar.Size = new Size(90, 28);
            btnCriar.Name = "btnCriar";
            btnCriar.Click += btnCriar_Click;

            btnSair.Location = new Point(180, 108);
            btnSair.Size = new Size(90, 28);
            btnSair.Name = "btnSair";
            btnSair.Click += btnSair_Click;

            AcceptButton = btnCriar;
            CancelButton = btnSair;
            ClientSize = new Size(284, 148);
            Controls.Add(lblDX); Controls.Add(nrDX);
            Controls.Add(lblDY); Controls.Add(nrDY);
            Controls.Add(lblHT); Controls.Add(nrHT);
            Controls.Add(btnCriar);
            Controls.Add(btnSair);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "MAPGRID";
            StartPosition = FormStartPosition.CenterScreen;
            Load += MAPGRID_Load;
            ResumeLayout(false);
        }
    }
}
