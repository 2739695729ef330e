/*
 * Reads the Trimble Ag authentication and API base addresses once, on first use of the class, from
 * the key=value lines of a fixed settings file.
 */
using System;
using System.IO;
using System.Linq;

namespace Teltano.TRIMBLE.AgAPI
{
    /// <summary>
    /// Endereços da Trimble Ag: lidos de c:\teltano\agrocad\config\trimble_ag.txt (linhas Auth=... e Api=...)
    /// </summary>
    public static class ApiURLs
    {
        public static string _settings = @"c:\teltano\agrocad\config\trimble_ag.txt";
        /// <summary>
        /// _settings is declared above these two fields, so static initialisation in textual order
        /// has the path set before Setting reads it. A missing file or key leaves the address null.
        /// </summary>
        public static string _baseAuth = Setting("Auth");
        public static string _baseApi = Setting("Api");

        private static string Setting(string key)
        {
            if (!File.Exists(_settings)) return null;
            string line = File.ReadAllLines(_settings).FirstOrDefault(l => l.StartsWith(key + "=", StringComparison.OrdinalIgnoreCase));
            return line?.Substring(key.Length + 1).Trim();
        }
    }
}
