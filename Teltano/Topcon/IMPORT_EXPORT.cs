using System;
using System.Windows.Forms;
using AGK_Translation_Loader;

namespace Teltano.Topcon.TAP
{
    /// <summary>
    /// Diálogo antigo do Topcon TAP (por arquivos): mostra a pasta da última exportação Topcon (_lastFolder) e a abre
    /// para o envio à plataforma; Fechar/Esc sai
    /// </summary>
    public class IMPORT_EXPORT : Form
    {
        public static string _lastFolder = "";

        private TextBox txtFolder = new TextBox { Name = "txtFolder", Dock = DockStyle.Top, ReadOnly = true };
        private Button btnOpen = new Button { Name = "btnOpen", Text = "...", Dock = DockStyle.Left };
        private Button btnCancel = new Button { Name = "btnCancel", Text = "X", DialogResult = DialogResult.Cancel, Dock = DockStyle.Right };

        public IMPORT_EXPORT()
        {
            Name = "IMPORT_EXPORT";
            Text = "Topcon TAP - " + I18n.TXT("@GEI_EXP_ExportFolder");
            Width = 500; Height = 100;
            Controls.Add(btnOpen); Controls.Add(btnCancel); Controls.Add(txtFolder);
            CancelButton = btnCancel;
            txtFolder.Text = _lastFolder;
            btnOpen.Enabled = System.IO.Directory.Exists(_lastFolder ?? "");
            btnOpen.Click += (s, e) => Teltano.Utils.TeltanoIO.OpenFileOrFolder(_lastFolder, "");
        }
    }
}
