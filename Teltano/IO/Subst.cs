using System;
using System.Diagnostics;
using System.IO;

namespace Teltano.IO
{
    /// <summary>
    /// Letra de unidade mapeada sobre uma pasta: subst no Windows; fora dele um link drive_x na raiz das unidades
    /// (WINPATH_ROOT), como os de c: e d: da pasta de trabalho
    /// </summary>
    public static class Subst
    {
        static bool Windows => Environment.OSVersion.Platform == PlatformID.Win32NT;

        static string Link(char letter) =>
            Path.Combine(Environment.GetEnvironmentVariable("WINPATH_ROOT") ?? Environment.CurrentDirectory, "drive_" + char.ToLowerInvariant(letter));

        public static void MapDrive(char letter, string path)
        {
            if (Windows) Run("subst", letter + ": \"" + path + "\"");
            else Run("ln", "-sfn \"" + path + "\" \"" + Link(letter) + "\"");
        }

        public static void UnmapDrive(char letter)
        {
            if (Windows) Run("subst", letter + ": /D");
            else if (Directory.Exists(Link(letter)) && new DirectoryInfo(Link(letter)).Attributes.HasFlag(FileAttributes.ReparsePoint)) File.Delete(Link(letter));
        }

        /// <summary>
        /// A primeira letra livre, de Z para trás
        /// </summary>
        public static char GetAvailable()
        {
            for (char c = 'Z'; c > 'D'; c--)
                if (!Directory.Exists(c + ":\\"))
                    return c;
            throw new IOException("no drive letter");
        }

        static void Run(string exe, string args)
        {
            using (Process p = Process.Start(new ProcessStartInfo(exe, args) { UseShellExecute = false, CreateNoWindow = true }))
                p.WaitForExit();
        }
    }
}
