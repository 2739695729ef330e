/*
 * Shows the text on the clipboard at the moment the form is built, in a read-only box under a
 * translated caption, in a small window kept above other windows.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using AGK_Translation_Loader;

namespace AGE
{
    /// <summary>
    /// MOSTRA O ENDEREÇO PUBLICADO, QUE SYNOREL.AE_MAPS_PUBLISH DEIXA NA ÁREA DE TRANSFERÊNCIA.
    /// </summary>
    public class COPYCLIP : Form
    {
        private Label lblCopiado;
        private TextBox txtLink;

        public COPYCLIP()
        {
            InitializeComponent();
            Text = I18n.TXT("@COPYCLIP_COPYCLIP");
            lblCopiado.Text = I18n.TXT("@COPYCLIP_lblCopiado");
            // The clipboard is read only once, here; a later change to it does not update the box.
            txtLink.Text = Clipboard.GetText();
        }

        private void InitializeComponent()
        {
            lblCopiado = new Label();
            txtLink = new TextBox();
            SuspendLayout();

            lblCopiado.Location = new Point(12, 12);
            lblCopiado.Size = new Size(460, 20);
            lblCopiado.Name = "lblCopiado";

            txtLink.Location = new Point(12, 38);
            txtLink.Size = new Size(460, 22);
            txtLink.ReadOnly = true;
            txtLink.Name = "txtLink";

            ClientSize = new Size(484, 72);
            Controls.Add(lblCopiado);
            Controls.Add(txtLink);
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            Name = "COPYCLIP";
            StartPosition = FormStartPosition.CenterScreen;
            TopMost = true;
            ResumeLayout(false);
        }
    }
}
