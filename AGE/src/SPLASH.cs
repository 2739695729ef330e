/*
 * Borderless, topmost window that shows the title centred. It has no timer or closing logic of its
 * own.
 */
using System.Drawing;
using System.Windows.Forms;

namespace SYNOREL_DISTRIBUTION
{
    /// <summary>
    /// TELA INICIAL (AGE_SPLASH), MOSTRADA POR 3 SEGUNDOS
    /// </summary>
    public class SPLASH : Form
    {
        private Label lblTitulo;

        public SPLASH()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            lblTitulo = new Label();
            SuspendLayout();

            lblTitulo.Dock = DockStyle.Fill;
            lblTitulo.Font = new Font("Microsoft Sans Serif", 20F, FontStyle.Bold);
            lblTitulo.Name = "lblTitulo";
            lblTitulo.Text = "AGE";
            lblTitulo.TextAlign = ContentAlignment.MiddleCenter;

            ClientSize = new Size(400, 200);
            Controls.Add(lblTitulo);
            FormBorderStyle = FormBorderStyle.None;
            Name = "SPLASH";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            TopMost = true;
            ResumeLayout(false);
        }
    }
}
