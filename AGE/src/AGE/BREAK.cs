/*
 * Modal Windows Forms dialog that collects a curve-breaking criterion and its three parameters and
 * hands them back through the shared static SYNOREL._breakRet. The constructor resets that field
 * after building the controls. The OK button, the Cancel button and Escape all go through Retorna,
 * which replaces the field with a filled result and closes the form.
 */
using System;
using System.Windows.Forms;
using AGK_Translation_Loader;

namespace AGE
{
    /// <summary>
    /// Settings for GOSEG. The outcome goes into SYNOREL._breakRet: RETURN 1 breaks the curves by
    /// the chosen criterion ("Distancia", "Vertices" or "Angulo"), 0 cancels.
    /// </summary>
    public class BREAK : Form
    {
        private Label lblDistancia;
        private NumericUpDown nrDistancia;
        private Label lblVertices;
        private NumericUpDown nrVertices;
        private Label lblAngulo;
        private NumericUpDown nrAngulo;
        private RadioButton rbDistancia;
        private RadioButton rbVertices;
        private RadioButton rbAngulo;
        private Button btnOK;
        private Button btnCancel;

        public BREAK()
        {
            InitializeComponent();
            // A dialog closed any other way than by its buttons leaves RETURN 0.
            SYNOREL._breakRet = new BREAK_RET();

            Text = I18n.TXT("@BREAK_BREAK");
            lblDistancia.Text = I18n.TXT("@BREAK_lblDistancia");
            lblVertices.Text = I18n.TXT("@BREAK_lblVertices");
            lblAngulo.Text = I18n.TXT("@BREAK_lblAngulo");
            rbDistancia.Text = I18n.TXT("@BREAK_rbDistancia");
            rbVertices.Text = I18n.TXT("@BREAK_rbVertices");
            rbAngulo.Text = I18n.TXT("@BREAK_rbAngulo");
            btnOK.Text = I18n.TXT("@BREAK_btnOK");
            btnCancel.Text = I18n.TXT("@BREAK_btnCancel");
        }

        /// <summary>
        /// Builds a new result from the current control values whatever ret is, so a cancelled
        /// result still carries the numbers on screen and callers must check RETURN first.
        /// DialogResult is set before Close, so ShowDialog returns OK for 1 and Cancel for 0.
        /// </summary>
        private void Retorna(int ret)
        {
            SYNOREL._breakRet = new BREAK_RET();
            // The radio buttons share one container, so at most one is checked. If neither
            // Vertices nor Angulo is checked, the result is Distancia, which is also the button
            // checked at start.
            SYNOREL._breakRet.Criterio = rbVertices.Checked ? "Vertices" : rbAngulo.Checked ? "Angulo" : "Distancia";
            SYNOREL._breakRet.Distancia = Convert.ToDouble(nrDistancia.Value);
            SYNOREL._breakRet.Vertices = Convert.ToInt32(nrVertices.Value);
            SYNOREL._breakRet.Angulo = Convert.ToDouble(nrAngulo.Value);
            SYNOREL._breakRet.RETURN = ret;
            DialogResult = ret == 0 ? DialogResult.Cancel : DialogResult.OK;
            Close();
        }

        private void btnOK_Click(object sender, EventArgs e) { Retorna(1); }

        private void btnCancel_Click(object sender, EventArgs e) { Retorna(0); }

        protected override bool ProcessDialogKey(Keys keyData)
        {
            // With ControlBox off there is no close box, and Escape with no modifier ends the
            // dialog as Cancel; the key is still passed on to the base handler afterwards.
            if (ModifierKeys == Keys.None && keyData == Keys.Escape) Retorna(0);
            return base.ProcessDialogKey(keyData);
        }

        private void InitializeComponent()
        {
            lblDistancia = new Label();
            nrDistancia = new NumericUpDown();
            lblVertices = new Label();
            nrVertices = new NumericUpDown();
            lblAngulo = new Label();
            nrAngulo = new NumericUpDown();
            rbDistancia = new RadioButton();
            rbVertices = new RadioButton();
            rbAngulo = new RadioButton();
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
            lblVertices.Location = new System.Drawing.Point(12, 44);
            lblVertices.Size = new System.Drawing.Size(260, 22);
            lblVertices.Name = "lblVertices";
            nrVertices.Maximum = 100000;
            nrVertices.Location = new System.Drawing.Point(280, 42);
            nrVertices.Size = new System.Drawing.Size(110, 24);
            nrVertices.Name = "nrVertices";
            nrVertices.Value = 10;
            lblAngulo.Location = new System.Drawing.Point(12, 74);
            lblAngulo.Size = new System.Drawing.Size(260, 22);
            lblAngulo.Name = "lblAngulo";
            nrAngulo.DecimalPlaces = 2;
            nrAngulo.Maximum = 360;
            nrAngulo.Location = new System.Drawing.Point(280, 72);
            nrAngulo.Size = new System.Drawing.Size(110, 24);
            nrAngulo.Name = "nrAngulo";
            nrAngulo.Value = 45;
            rbDistancia.Location = new System.Drawing.Point(12, 102);
            rbDistancia.Size = new System.Drawing.Size(378, 22);
            rbDistancia.Name = "rbDistancia";
            rbVertices.Location = new System.Drawing.Point(12, 130);
            rbVertices.Size = new System.Drawing.Size(378, 22);
            rbVertices.Name = "rbVertices";
            rbAngulo.Location = new System.Drawing.Point(12, 158);
            rbAngulo.Size = new System.Drawing.Size(378, 22);
            rbAngulo.Name = "rbAngulo";
            rbDistancia.Checked = true;
            btnOK.Location = new System.Drawing.Point(12, 192);
            btnOK.Size = new System.Drawing.Size(187, 30);
            btnOK.Name = "btnOK";
            btnOK.Click += btnOK_Click;
            btnCancel.Location = new System.Drawing.Point(203, 192);
            btnCancel.Size = new System.Drawing.Size(187, 30);
            btnCancel.Name = "btnCancel";
            btnCancel.Click += btnCancel_Click;
            ClientSize = new System.Drawing.Size(402, 234);
            Controls.AddRange(new Control[] { lblDistancia, nrDistancia, lblVertices, nrVertices, lblAngulo, nrAngulo, rbDistancia, rbVertices, rbAngulo, btnOK, btnCancel });
            ControlBox = false;
            FormBorderStyle = FormBorderStyle.FixedSingle;
            Name = "BREAK";
            StartPosition = FormStartPosition.CenterScreen;
            ResumeLayout(false);
        }
    }
}
