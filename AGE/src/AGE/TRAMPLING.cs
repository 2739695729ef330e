/*
 * Collects three measures in a fixed dialog and hands them to the caller through the shared
 * SYNOREL._tramplingRet, not through properties of the form. The constructor resets that shared
 * result to RETURN 0 before any input. After that, only btnOK_Click writes the measures, while
 * Cancel and Escape each put in a fresh RETURN 0 result. Medida builds every box with the same
 * 0.01 to 100 range and two decimals.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using AGK_Translation_Loader;

namespace AGE
{
    /// <summary>
    /// Measures of the trampling analysis (GOPIS): axle width, tyre width and width of the planted
    /// row. They go back through SYNOREL._tramplingRet with RETURN 1; Cancel, Escape or closing give
    /// RETURN 0.
    /// </summary>
    public class TRAMPLING : Form
    {
        private Label lblMedEixo;
        private NumericUpDown nrMedEixo;
        private Label lblMedPneu;
        private NumericUpDown nrMedPneu;
        private Label lblMedPlanta;
        private NumericUpDown nrMedPlanta;
        private Button btnOK;
        private Button btnCancel;

        public TRAMPLING()
        {
            InitializeComponent();
            // Replacing the shared result here means a result left by an earlier dialog is not
            // read back as this one's.
            SYNOREL._tramplingRet = new TRAMPLING_RET() { RETURN = 0 };
            Text = I18n.TXT("@TRAMPLING_TRAMPLING");
            lblMedEixo.Text = I18n.TXT("@TRAMPLING_lblMedEixo");
            lblMedPneu.Text = I18n.TXT("@TRAMPLING_lblMedPneu");
            lblMedPlanta.Text = I18n.TXT("@TRAMPLING_lblMedPlanta");
            btnOK.Text = I18n.TXT("@TRAMPLING_btnOK");
            btnCancel.Text = I18n.TXT("@TRAMPLING_btnCancel");
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // A new object replaces the shared result, so no field of an earlier result is carried
            // over.
            SYNOREL._tramplingRet = new TRAMPLING_RET()
            {
                MedEixo = Convert.ToDouble(nrMedEixo.Value),
                MedPneu = Convert.ToDouble(nrMedPneu.Value),
                MedPlanta = Convert.ToDouble(nrMedPlanta.Value),
                RETURN = 1
            };
            DialogResult = DialogResult.OK;
            Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            SYNOREL._tramplingRet = new TRAMPLING_RET() { RETURN = 0 };
            DialogResult = DialogResult.Cancel;
            Close();
        }

        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Escape with no modifier goes through the Cancel handler, so the shared result is
            // reset exactly as Cancel does. Returning true stops any further handling of the key.
            if (Control.ModifierKeys == Keys.None && keyData == Keys.Escape)
            {
                btnCancel_Click(this, EventArgs.Empty);
                return true;
            }
            return base.ProcessDialogKey(keyData);
        }

        private static NumericUpDown Medida(string name, int y, decimal value)
        {
            // Minimum and Maximum are set before Value, and a Value outside 0.01..100 throws, so
            // the defaults passed in (2, 0.4, 0.5) must stay in that range.
            return new NumericUpDown() { Name = name, DecimalPlaces = 2, Minimum = 0.01M, Maximum = 100M, Increment = 0.1M, Value = value, Location = new Point(200, y), Size = new Size(90, 24) };
        }

        private void InitializeComponent()
        {
            this.lblMedEixo = new Label() { Name = "lblMedEixo", Location = new Point(10, 12), Size = new Size(185, 20) };
            this.nrMedEixo = Medida("nrMedEixo", 10, 2M);
            this.lblMedPneu = new Label() { Name = "lblMedPneu", Location = new Point(10, 42), Size = new Size(185, 20) };
            this.nrMedPneu = Medida("nrMedPneu", 40, 0.4M);
            this.lblMedPlanta = new Label() { Name = "lblMedPlanta", Location = new Point(10, 72), Size = new Size(185, 20) };
            this.nrMedPlanta = Medida("nrMedPlanta", 70, 0.5M);
            this.btnOK = new Button() { Name = "btnOK", Location = new Point(10, 110), Size = new Size(136, 30) };
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            this.btnCancel = new Button() { Name = "btnCancel", Location = new Point(154, 110), Size = new Size(136, 30) };
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            this.SuspendLayout();
            this.ClientSize = new Size(300, 150);
            this.ControlBox = false;
            this.Controls.AddRange(new Control[] { this.lblMedEixo, this.nrMedEixo, this.lblMedPneu, this.nrMedPneu, this.lblMedPlanta, this.nrMedPlanta, this.btnOK, this.btnCancel });
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.Name = "TRAMPLING";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.ResumeLayout(false);
        }
    }
}
