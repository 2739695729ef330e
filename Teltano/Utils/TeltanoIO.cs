using System.Diagnostics;

namespace Teltano.Utils
{
    public static class TeltanoIO
    {
        /// <summary>
        /// Abre o arquivo ou a pasta com o programa associado pelo sistema
        /// </summary>
        public static void OpenFileOrFolder(string path, string args)
        {
            Process.Start(new ProcessStartInfo(path, args) { UseShellExecute = true });
        }

        /// <summary>
        /// Abre o endereço no navegador padrão
        /// </summary>
        public static void OpenURL(string url)
        {
            Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
        }
    }
}
