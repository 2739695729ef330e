/*
 * Collects the settings for furrows, crop lines and headlands in a modal dialog and hands them
 * over through the shared SYNOREL._furrowsRet. The constructor resets that field before anything
 * else can close the form, so a caller reading it afterwards never sees a result left from an
 * earlier opening. Each of the three closing actions goes through Retorna, which builds a new
 * result from every control and sets RETURN and DialogResult together. The save, load and default
 * buttons pass the controls themselves to SYNOREL helpers and leave the window open.
 */
using System;
using System.Windows.Forms;
using AGK_Translation_Loader;

namespace AGE
{
    /// <summary>
    /// Planting design settings for k60FUR. The outcome goes into SYNOREL._furrowsRet: RETURN 1
    /// draws furrows (rbG alone, rbGC with crop lines), 2 crop lines from guidelines (rbC), 3
    /// headlands, 0 cancels.
    /// </summary>
    public class FURROWS : Form
    {
        private RadioButton rbG;
        private RadioButton rbGC;
        private RadioButton rbC;
        private Label lblEspCurvas;
        private NumericUpDown nrEspCurvas;
        private Label lblLinhas;
        private NumericUpDown nrLinhas;
        private Label lblEspac;
        private NumericUpDown nrEspac;
        private Label lblPassadas;
        private NumericUpDown nrPassadas;
        private CheckBox chkVertices;
        private NumericUpDown nrVertices;
        private CheckBox chkCarreadores;
        private NumericUpDown nrCarreadores;
        private CheckBox chkRound;
        private CheckBox chkConfirm;
        private Button btnCriar;
        private Button btnCabeceiras;
        private Button btnCancel;
        private Button btnSalvar;
        private Button btnCarregar;
        private Button btnTornar;

        public FURROWS()
        {
            InitializeComponent();
            // A dialog closed any other way than by its buttons leaves RETURN 0.
            SYNOREL._furrowsRet = new FURROWS_RET();

            Text = I18n.TXT("@FURROWS_FURROWS");
            rbG.Text = I18n.TXT("@FURROWS_rbG");
            rbGC.Text = I18n.TXT("@FURROWS_rbGC");
            rbC.Text = I18n.TXT("@FURROWS_rbC");
            lblEspCurvas.Text = I18n.TXT("@FURROWS_lblEspCurvas");
            lblLinhas.Text = I18n.TXT("@FURROWS_lblLinhas");
            lblEspac.Text = I18n.TXT("@FURROWS_lblEspac");
            lblPassadas.Text = I18n.TXT("@FURROWS_lblPassadas");
            chkVertices.Text = I18n.TXT("@FURROWS_chkVertices");
            chkCarreadores.Text = I18n.TXT("@FURROWS_chkCarreadores");
            chkRound.Text = I18n.TXT("@FURROWS_chkRound");
            chkConfirm.Text = I18n.TXT("@FURROWS_chkConfirm");
            btnCriar.Text = I18n.TXT("@FURROWS_btnCriar");
            btnCabeceiras.Text = I18n.TXT("@FURROWS_btnCabeceiras");
            btnCancel.Text = I18n.TXT("@FURROWS_btnCancel");
            btnSalvar.Text = I18n.TXT("@FURROWS_btnSalvar");
            btnCarregar.Text = I18n.TXT("@FURROWS_btnCarregar");
            btnTornar.Text = I18n.TXT("@FURROWS_btnTornar");
        }

        /// <summary>
        /// Every field is read even on Cancel, so a result with RETURN 0 still carries the current
        /// values; callers must check RETURN before using them. Any non-zero code gives
        /// DialogResult.OK, for example 3 for headlands.
        /// </summary>
        private void Retorna(int ret)
        {
            SYNOREL._furrowsRet = new FURROWS_RET();
            SYNOREL._furrowsRet.FurrowsSpc = Convert.ToDouble(nrEspCurvas.Value);
            // True only for rbGC; with rbC checked (RETURN 2) this is false, and with rbG checked
            // it is false alongside RETURN 1.
            SYNOREL._furrowsRet.CropIncluded = rbGC.Checked;
            SYNOREL._furrowsRet.CropQtdLin = Convert.ToInt32(nrLinhas.Value);
            SYNOREL._furrowsRet.CropSpc = Convert.ToDouble(nrEspac.Value);
            SYNOREL._furrowsRet.HeadLandsQtdLin = Convert.ToInt32(nrPassadas.Value);
            // An unchecked option passes 0, which the commands read as "not used".
            SYNOREL._furrowsRet.MinVertSpc = chkVertices.Checked ? Convert.ToDouble(nrVertices.Value) : 0;
            SYNOREL._furrowsRet.CarrSpc = chkCarreadores.Checked ? Convert.ToDouble(nrCarreadores.Value) : 0;
            SYNOREL._furrowsRet.Round = chkRound.Checked;
            SYNOREL._furrowsRet.Confirm = chkConfirm.Checked;
            SYNOREL._furrowsRet.RETURN = ret;
            DialogResult = ret == 0 ? DialogResult.Cancel : DialogResult.OK;
            Close();
        }

        /// <summary>
        /// rbC selects code 2, while rbG and rbGC both select 1; those two furrow modes are told
        /// apart only by CropIncluded.
        /// </summary>
        private void btnCriar_Click(object sender, EventArgs e) { Retorna(rbC.Checked ? 2 : 1); }

        /// <summary>
        /// Headlands report 3 whichever radio button is checked, and all the other fields are still
        /// filled in.
        /// </summary>
        private void btnCabeceiras_Click(object sender, EventArgs e) { Retorna(3); }

        private void btnCancel_Click(object sender, EventArgs e) { Retorna(0); }

        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Escape with no modifier cancels, and the key is then still passed on to the base
            // handler.
            if (ModifierKeys == Keys.None && keyData == Keys.Escape) Retorna(0);
            return base.ProcessDialogKey(keyData);
        }

        private void btnSalvar_Click(object sender, EventArgs e)
        {
            // Save, load and default all receive the same twelve controls in the same order;
            // chkConfirm is not among them.
            SYNOREL.AE_SAVE_LINES(rbG, rbGC, rbC, nrEspCurvas, nrLinhas, nrEspac, nrPassadas, nrVertices, chkVertices, chkRound, nrCarreadores, chkCarreadores);
        }

        private void btnCarregar_Click(object sender, EventArgs e)
        {
            SYNOREL.AE_LOAD_LINES(rbG, rbGC, rbC, nrEspCurvas, nrLinhas, nrEspac, nrPassadas, nrVertices, chkVertices, chkRound, nrCarreadores, chkCarreadores);
        }

        private void btnTornar_Click(object sender, EventArgs e)
        {
            SYNOREL.AE_DEFAULT_LINES(rbG, rbGC, rbC, nrEspCurvas, nrLinhas, nrEspac, nrPassadas, nrVertices, chkVertices, chkRound, nrCarreadores, chkCarreadores);
        }

        /// <summary>
        /// Each numeric box is usable only while its check box is ticked; both boxes start disabled
        /// in InitializeComponent, matching their unchecked boxes.
        /// </summary>
        private void chkVertices_CheckedChanged(object sender, EventArgs e) { nrVertices.Enabled = chkVertices.Checked; }

        private void chkCarreadores_CheckedChanged(object sender, EventArgs e) { nrCarreadores.Enabled = chkCarreadores.Checked; }

        private void InitializeComponent()
        {
            rbG = new RadioButton();
            rbGC = new RadioButton();
            rbC = new RadioButton();
            lblEspCurvas = new Label();
            nrEspCurvas = new NumericUpDown();
            lblLinhas = new Label();
            nrLinhas = new NumericUpDown();
            lblEspac = new Label();
            nrEspac = new NumericUpDown();
            lblPassadas = new Label();
            nrPassadas = new NumericUpDown();
            chkVertices = new CheckBox();
            nrVertices = new NumericUpDown();
            chkCarreadores = new CheckBox();
            nrCarreadores = new NumericUpDown();
            chkRound = new CheckBox();
            chkConfirm = new CheckBox();
            btnCriar = new Button();
            btnCabeceiras = new Button();
            btnCancel = new Button();
            btnSalvar = new Button();
            btnCarregar = new Button();
            btnTornar = new Button();
            SuspendLayout();
            rbG.Location = new System.Drawing.Point(12, 12);
            rbG.Size = new System.Drawing.Size(120, 24);
            rbG.Name = "rbG";
            rbG.Checked = true;
            rbGC.Location = new System.Drawing.Point(140, 12);
            rbGC.Size = new System.Drawing.Size(120, 24);
            rbGC.Name = "rbGC";
            rbC.Location = new System.Drawing.Point(268, 12);
            rbC.Size = new System.Drawing.Size(120, 24);
            rbC.Name = "rbC";
            lblEspCurvas.Location = new System.Drawing.Point(12, 48);
            lblEspCurvas.Size = new System.Drawing.Size(260, 22);
            lblEspCurvas.Name = "lblEspCurvas";
            nrEspCurvas.DecimalPlaces = 4;
            nrEspCurvas.Maximum = 10000;
            nrEspCurvas.Location = new System.Drawing.Point(280, 46);
            nrEspCurvas.Size = new System.Drawing.Size(110, 24);
            nrEspCurvas.Name = "nrEspCurvas";
            nrEspCurvas.Value = 1.5M;
            lblLinhas.Location = new System.Drawing.Point(12, 78);
            lblLinhas.Size = new System.Drawing.Size(260, 22);
            lblLinhas.Name = "lblLinhas";
            nrLinhas.Maximum = 1000;
            nrLinhas.Location = new System.Drawing.Point(280, 76);
            nrLinhas.Size = new System.Drawing.Size(110, 24);
            nrLinhas.Name = "nrLinhas";
            nrLinhas.Value = 2;
            lblEspac.Location = new System.Drawing.Point(12, 108);
            lblEspac.Size = new System.Drawing.Size(260, 22);
            lblEspac.Name = "lblEspac";
            nrEspac.DecimalPlaces = 4;
            nrEspac.Maximum = 10000;
            nrEspac.Location = new System.Drawing.Point(280, 106);
            nrEspac.Size = new System.Drawing.Size(110, 24);
            nrEspac.Name = "nrEspac";
            nrEspac.Value = 3;
            lblPassadas.Location = new System.Drawing.Point(12, 138);
            lblPassadas.Size = new System.Drawing.Size(260, 22);
            lblPassadas.Name = "lblPassadas";
            nrPassadas.Maximum = 1000;
            nrPassadas.Location = new System.Drawing.Point(280, 136);
            nrPassadas.Size = new System.Drawing.Size(110, 24);
            nrPassadas.Name = "nrPassadas";
            nrPassadas.Value = 2;
            chkVertices.Location = new System.Drawing.Point(12, 168);
            chkVertices.Size = new System.Drawing.Size(260, 22);
            chkVertices.Name = "chkVertices";
            chkVertices.CheckedChanged += chkVertices_CheckedChanged;
            nrVertices.DecimalPlaces = 2;
            nrVertices.Maximum = 10000;
            nrVertices.Enabled = false;
            nrVertices.Location = new System.Drawing.Point(280, 166);
            nrVertices.Size = new System.Drawing.Size(110, 24);
            nrVertices.Name = "nrVertices";
            nrVertices.Value = 1;
            chkCarreadores.Location = new System.Drawing.Point(12, 198);
            chkCarreadores.Size = new System.Drawing.Size(260, 22);
            chkCarreadores.Name = "chkCarreadores";
            chkCarreadores.CheckedChanged += chkCarreadores_CheckedChanged;
            nrCarreadores.DecimalPlaces = 2;
            nrCarreadores.Maximum = 10000;
            nrCarreadores.Enabled = false;
            nrCarreadores.Location = new System.Drawing.Point(280, 196);
            nrCarreadores.Size = new System.Drawing.Size(110, 24);
            nrCarreadores.Name = "nrCarreadores";
            nrCarreadores.Value = 8;
            chkRound.Location = new System.Drawing.Point(12, 228);
            chkRound.Size = new System.Drawing.Size(180, 22);
            chkRound.Name = "chkRound";
            chkConfirm.Location = new System.Drawing.Point(200, 228);
            chkConfirm.Size = new System.Drawing.Size(190, 22);
            chkConfirm.Name = "chkConfirm";
            btnSalvar.Location = new System.Drawing.Point(12, 262);
            btnSalvar.Size = new System.Drawing.Size(120, 30);
            btnSalvar.Name = "btnSalvar";
            btnSalvar.Click += btnSalvar_Click;
            btnCarregar.Location = new System.Drawing.Point(140, 262);
            btnCarregar.Size = new System.Drawing.Size(120, 30);
            btnCarregar.Name = "btnCarregar";
            btnCarregar.Click += btnCarregar_Click;
            btnTornar.Location = new System.Drawing.Point(268, 262);
            btnTornar.Size = new System.Drawing.Size(122, 30);
            btnTornar.Name = "btnTornar";
            btnTornar.Click += btnTornar_Click;
            btnCriar.Location = new System.Drawing.Point(12, 302);
            btnCriar.Size = new System.Drawing.Size(120, 30);
            btnCriar.Name = "btnCriar";
            btnCriar.Click += btnCriar_Click;
            btnCabeceiras.Location = new System.Drawing.Point(140, 302);
            btnCabeceiras.Size = new System.Drawing.Size(120, 30);
            btnCabeceiras.Name = "btnCabeceiras";
            btnCabeceiras.Click += btnCabeceiras_Click;
            btnCancel.Location = new System.Drawing.Point(268, 302);
            btnCancel.Size = new System.Drawing.Size(122, 30);
            btnCancel.Name = "btnCancel";
            btnCancel.Click += btnCancel_Click;
            ClientSize = new System.Drawing.Size(402, 344);
            Controls.AddRange(new Control[] { rbG, rbGC, rbC, lblEspCurvas, nrEspCurvas, lblLinhas, nrLinhas, lblEspac, nrEspac, lblPassadas, nrPassadas,
                chkVertices, nrVertices, chkCarreadores, nrCarreadores, chkRound, chkConfirm, btnSalvar, btnCarregar, btnTornar, btnCriar, btnCabeceiras, btnCancel });
            ControlBox = false;
            FormBorderStyle = FormBorderStyle.FixedSingle;
            Name = "FURROWS";
            StartPosition = FormStartPosition.CenterScreen;
            ResumeLayout(false);
        }
    }
}
