/*
 * Collects obstacle-clearance settings and hands them to the caller through the shared static
 * SYNOREL._obstaclesRet rather than through properties of the form. The constructor resets that
 * field, so the caller should read it only after the dialog closes. Every button and Escape go
 * through Retorna, which writes a fresh result holding all six control values and the chosen code.
 */
using System;
using System.Windows.Forms;
using AGK_Translation_Loader;

namespace AGE
{
    /// <summary>
    /// Obstacle settings for GOOBS. The outcome goes into SYNOREL._obstaclesRet: RETURN 1 reroutes
    /// the lines around the obstacles, 0 cancels.
    /// </summary>
    public class OBSTACLES : Form
    {
        private Label lblAfastamento;
        /// <summary>
        /// Distance field with two decimals, from 0 to 10000, starting at 3; nrRaio below uses the
        /// same range and starts at 6.
        /// </summary>
        private NumericUpDown nrAfastamento;
        private Label lblRaio;
        private NumericUpDown nrRaio;
        private CheckBox chkInter;
        private CheckBox chkVolta;
        private CheckBox chkLado;
        private CheckBox chkSelecionar;
        private Button btnOK;
        private Button btnCancel;

        public OBSTACLES()
        {
            InitializeComponent();
            // A dialog closed any other way than by its buttons leaves RETURN 0.
            SYNOREL._obstaclesRet = new OBSTACLES_RET();

            Text = I18n.TXT("@OBSTACLES_OBSTACLES");
            lblAfastamento.Text = I18n.TXT("@OBSTACLES_lblAfastamento");
            lblRaio.Text = I18n.TXT("@OBSTACLES_lblRaio");
            chkInter.Text = I18n.TXT("@OBSTACLES_chkInter");
            chkVolta.Text = I18n.TXT("@OBSTACLES_chkVolta");
            chkLado.Text = I18n.TXT("@OBSTACLES_chkLado");
            chkSelecionar.Text = I18n.TXT("@OBSTACLES_chkSelecionar");
            btnOK.Text = I18n.TXT("@OBSTACLES_btnOK");
            btnCancel.Text = I18n.TXT("@OBSTACLES_btnCancel");
        }

        /// <summary>
        /// Builds a new result object instead of editing the one from the constructor, so nothing
        /// from an earlier opening survives. The settings are recorded even when ret is 0, and any
        /// ret other than 0 maps to DialogResult.OK.
        /// </summary>
        private void Retorna(int ret)
        {
            SYNOREL._obstaclesRet = new OBSTACLES_RET();
            SYNOREL._obstaclesRet.AFA = Convert.ToDouble(nrAfastamento.Value);
            SYNOREL._obstaclesRet.RAIO = Convert.ToDouble(nrRaio.Value);
            SYNOREL._obstaclesRet.INTER = chkInter.Checked;
            SYNOREL._obstaclesRet.VOLTA = chkVolta.Checked;
            SYNOREL._obstaclesRet.LADO = chkLado.Checked;
            SYNOREL._obstaclesRet.SELECIONAR = chkSelecionar.Checked;
            SYNOREL._obstaclesRet.RETURN = ret;
            DialogResult = ret == 0 ? DialogResult.Cancel : DialogResult.OK;
            Close();
        }

        private void btnOK_Click(object sender, EventArgs e) { Retorna(1); }

        private void btnCancel_Click(object sender, EventArgs e) { Retorna(0); }

        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Escape with no modifiers records RETURN 0 through Retorna and closes the form before
            // the key is passed on to the base handler.
            if (ModifierKeys == Keys.None && keyData == Keys.Escape) Retorna(0);
            return base.ProcessDialogKey(keyData);
        }

        private void InitializeComponent()
        {
            lblAfastamento = new Label();
            nrAfastamento = new NumericUpDown();
            lblRaio = new Label();
            nrRaio = new NumericUpDown();
            chkInter = new CheckBox();
            chkVolta = new CheckBox();
            chkLado = new CheckBox();
            chkSelecionar = new CheckBox();
            btnOK = new Button();
            btnCancel = new Button();
            SuspendLayout();
            lblAfastamento.Location = new System.Drawing.Point(12, 14);
            lblAfastamento.Size = new System.Drawing.Size(260, 22);
            lblAfastamento.Name = "lblAfastamento";
            nrAfastamento.DecimalPlaces = 2;
            nrAfastamento.Maximum = 10000;
            nrAfastamento.Location = new System.Drawing.Point(280, 12);
            nrAfastamento.Size = new System.Drawing.Size(110, 24);
            nrAfastamento.Name = "nrAfastamento";
            nrAfastamento.Value = 3;
            lblRaio.Location = new System.Drawing.Point(12, 44);
            lblRaio.Size = new System.Drawing.Size(260, 22);
            lblRaio.Name = "lblRaio";
            nrRaio.DecimalPlaces = 2;
            nrRaio.Maximum = 10000;
            nrRaio.Location = new System.Drawing.Point(280, 42);
            nrRaio.Size = new System.Drawing.Size(110, 24);
            nrRaio.Name = "nrRaio";
            nrRaio.Value = 6;
            chkInter.Location = new System.Drawing.Point(12, 72);
            chkInter.Size = new System.Drawing.Size(378, 22);
            chkInter.Name = "chkInter";
            chkVolta.Location = new System.Drawing.Point(12, 100);
            chkVolta.Size = new System.Drawing.Size(378, 22);
            chkVolta.Name = "chkVolta";
            chkLado.Location = new System.Drawing.Point(12, 128);
            chkLado.Size = new System.Drawing.Size(378, 22);
            chkLado.Name = "chkLado";
            chkSelecionar.Location = new System.Drawing.Point(12, 156);
            chkSelecionar.Size = new System.Drawing.Size(378, 22);
            chkSelecionar.Name = "chkSelecionar";
            btnOK.Location = new System.Drawing.Point(12, 190);
            btnOK.Size = new System.Drawing.Size(187, 30);
            btnOK.Name = "btnOK";
            btnOK.Click += btnOK_Click;
            btnCancel.Location = new System.Drawing.Point(203, 190);
            btnCancel.Size = new System.Drawing.Size(187, 30);
            btnCancel.Name = "btnCancel";
            btnCancel.Click += btnCancel_Click;
            ClientSize = new System.Drawing.Size(402, 232);
            Controls.AddRange(new Control[] { lblAfastamento, nrAfastamento, lblRaio, nrRaio, chkInter, chkVolta, chkLado, chkSelecionar, btnOK, btnCancel });
            ControlBox = false;
            FormBorderStyle = FormBorderStyle.FixedSingle;
            Name = "OBSTACLES";
            StartPosition = FormStartPosition.CenterScreen;
            ResumeLayout(false);
        }
    }
}
