using System.IO;
using System.IO.Compression;

namespace Teltano.IO
{
    public static class ZIP
    {
        /// <summary>
        /// Descompacta em %TEMP%\subfolder\nome-do-zip (limpa antes quando clean) e devolve a pasta
        /// </summary>
        public static string Unzip(string zipFile, bool clean, string subfolder)
        {
            string dir = Path.Combine(Path.GetTempPath(), subfolder, Path.GetFileNameWithoutExtension(zipFile));
            if (clean && Directory.Exists(dir)) Directory.Delete(dir, true);
            Directory.CreateDirectory(dir);
            ZipFile.ExtractToDirectory(zipFile, dir);
            return dir;
        }
    }
}
