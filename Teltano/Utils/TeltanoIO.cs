using System.Diagnostics;

namespace Teltano.Utils
{
    public static class TeltanoIO
    {
        /// <summary>
        /// Pasta dos dados baixados dos serviços (cliente\fazenda\talhão)
        /// </summary>
        public static string _DadosPath = @"C:\Teltano\AgroCAD\Data";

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
            // Fora do Windows o endereço vai ao abridor do ambiente (xdg-open): o Mono não entrega um URL a ele sozinho
            if (System.Environment.OSVersion.Platform == System.PlatformID.Unix) Process.Start(new ProcessStartInfo("xdg-open", url) { UseShellExecute = true });
            else Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
        }

        /// <summary>
        /// Roda o programa com os argumentos; com wait, espera o fim e devolve o código de saída (senão 0)
        /// </summary>
        public static int OpenEXE(string path, string args, bool wait)
        {
            using (Process p = Process.Start(new ProcessStartInfo(path, args) { UseShellExecute = false }))
            {
                if (!wait) return 0;
                p.WaitForExit();
                return p.ExitCode;
            }
        }
    }
}
