/*
 * Asks for a grid spacing and a kind of output, and hands them back through the shared
 * SYNOREL._gridRet. The constructor resets that field, and both buttons and Escape go through
 * Retorna, which writes a new result and closes the form.
 */
using System;
using System.Windows.Forms;
using AGK_Translation_Loader;

namespace AGE
{
    /// <summary>
    /// Settings for GOGRD. The outcome goes into SYNOREL._gridRet: RETURN 1 draws a grid of side D
    /// inside the polygons, as cells (OQDES "0"), centre points ("1") or both ("2"); 0 cancels.
    /// </summary>
    public class GRID : Form
    {
        private Label lblDistancia;
        private NumericUpDown nrDistancia;
        private RadioButton rbCelulas;
        private RadioButton rbPontos;
        private RadioButton rbAmbos;
        private Button btnOK;
        private Button btnCancel;

        public GRID()
        {
            InitializeComponent();
            // A dialog closed any other way than by its buttons leaves RETURN 0.
            SYNOREL._gridRet = new GRID_RET();

            Text = I18n.TXT("@GRID_GRID");
            lblDistancia.Text = I18n.TXT("@GRID_lblDistancia");
            rbCelulas.Text = I18n.TXT("@GRID_rbCelulas");
            rbPontos.Text = I18n.TXT("@GRID_rbPontos");
            rbAmbos.Text = I18n.TXT("@GRID_rbAmbos");
            btnOK.Text = I18n.TXT("@GRID_btnOK");
            btnCancel.Text = I18n.TXT("@GRID_btnCancel");
        }

        private void Retorna(int ret)
        {
            // The spacing is stored even on cancel. OQDES is chosen by checking rbPontos first,
            // then rbAmbos, and falls back to "0" for rbCelulas, the default choice; rbAmbos
            // checked gives "2".
            SYNOREL._gridRet = new GRID_RET();
            SYNOREL._gridRet.D = Convert.ToDouble(nrDistancia.Value);
            SYNOREL._gridRet.OQDES = rbPontos.Checked ? "1" : rbAmbos.Checked ? "2" : "0";
            SYNOREL._gridRet.RETURN = ret;
            DialogResult = ret == 0 ? DialogResult.Cancel : DialogResult.OK;
            Close();
        }

        private void btnOK_Click(object sender, EventArgs e) { Retorna(1); }

        private void btnCancel_Click(object sender, EventArgs e) { Retorna(0); }

        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Escape with no modifier cancels, and the key is still passed to the base handler
            // afterwards.
            if (ModifierKeys == Keys.None && keyData == Keys.Escape) Retorna(0);
            return base.ProcessDialogKey(keyData);
        }

        /// <summary>
        /// The spacing starts at 100 and accepts 0 to 100000 with two decimals.
        /// </summary>
        private void InitializeComponent()
        {
            lblDistancia = new Label();
            nrDistancia = new NumericUpDown();
            rbCelulas = new RadioButton();
            rbPontos = new RadioButton();
            rbAmbos = new RadioButton();
            btnOK = new Button();
            btnCancel = new Button();
            SuspendLayout();
            lblDistancia.Location = new System.Drawing.Point(12, 14);
            lblDistancia.Size = new System.Drawing.Size(260, 22);
            lblDistancia.Name = "lblDistancia";
            nrDistancia.DecimalPlaces = 2;
            nrDistancia.Maximum = 100000;
            nrDistancia.Location = new System.Drawing.Point(280, 12);
            nrDistancia.Size = new System.Drawing.Size(110, 24);
            nrDistancia.Name = "nrDistancia";
            nrDistancia.Value = 100;
            rbCelulas.Location = new System.Drawing.Point(12, 42);
            rbCelulas.Size = new System.Drawing.Size(378, 22);
            rbCelulas.Name = "rbCelulas";
            rbPontos.Location = new System.Drawing.Point(12, 70);
            rbPontos.Size = new System.Drawing.Size(378, 22);
            rbPontos.Name = "rbPontos";
            rbAmbos.Location = new System.Drawing.Point(12, 98);
            rbAmbos.Size = new System.Drawing.Size(378, 22);
            rbAmbos.Name = "rbAmbos";
            rbCelulas.Checked = true;
            btnOK.Location = new System.Drawing.Point(12, 132);
            btnOK.Size = new System.Drawing.Size(187, 30);
            btnOK.Name = "btnOK";
            btnOK.Click += btnOK_Click;
            btnCancel.Location = new System.Drawing.Point(203, 132);
            btnCancel.Size = new System.Drawing.Size(187, 30);
            btnCancel.Name = "btnCancel";
            btnCancel.Click += btnCancel_Click;
            ClientSize = new System.Drawing.Size(402, 174);
            Controls.AddRange(new Control[] { lblDistancia, nrDistancia, rbCelulas, rbPontos, rbAmbos, btnOK, btnCancel });
            ControlBox = false;
            FormBorderStyle = FormBorderStyle.FixedSingle;
            Name = "GRID";
            StartPosition = FormStartPosition.CenterScreen;
            ResumeLayout(false);
        }
    }
}
