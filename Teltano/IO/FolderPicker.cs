/*
 * A small modal form where a folder path is typed or pasted. The ShowDialog overload fills the
 * title and text from Title and InputPath, shows the form, and sets ResultPath only when OK is
 * pressed and the folder exists.
 */
using System;
using System.Windows.Forms;

namespace Teltano.IO
{
    /// <summary>
    /// Escolha de pasta: o caminho digitado ou colado em txtPath; OK devolve a pasta, Cancelar/Esc nada
    /// </summary>
    public class FolderPicker : Form
    {
        public string Title;
        public string InputPath;
        public string ResultPath;
        private TextBox txtPath = new TextBox { Dock = DockStyle.Top };
        private Button btnOK = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Left };
        private Button btnCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Right };

        public FolderPicker()
        {
            Width = 500; Height = 100;
            Controls.Add(btnOK); Controls.Add(btnCancel); Controls.Add(txtPath);
            // Enter and Esc press OK and Cancel, which close the form through their DialogResult
            // values.
            AcceptButton = btnOK; CancelButton = btnCancel;
        }

        public bool? ShowDialog(IntPtr owner, bool throwOnError)
        {
            Text = Title;
            txtPath.Text = InputPath;
            // Both Cancel and a path to a missing folder return null, never false, and leave
            // ResultPath unchanged.
            if (ShowDialog() != DialogResult.OK || !System.IO.Directory.Exists(txtPath.Text))
                return null;
            ResultPath = txtPath.Text;
            return true;
        }
    }
}
