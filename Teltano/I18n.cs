using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace AGK_Translation_Loader
{
    /// <summary>
    /// Traduções: cada arquivo da pasta de idiomas chamado pelo idioma (ex.: pt-BR.txt) tem linhas "@CHAVE=texto"; no texto, \n é uma quebra de linha e \t uma tabulação
    /// </summary>
    public static class I18n
    {
        public static string language = CultureInfo.CurrentUICulture.Name;
        public static Encoding encoding = Encoding.Default;

        private static Dictionary<string, string> _texts = new Dictionary<string, string>();

        public static void Load()
        {
            LoadTranslations(@"C:\Teltano\AgroCAD\Interface\Languages");
        }

        public static void LoadTranslations(string folder)
        {
            _texts = new Dictionary<string, string>();
            if (!Directory.Exists(folder)) return;
            foreach (string file in Directory.GetFiles(folder))
            {
                string name = Path.GetFileNameWithoutExtension(file);
                if (!name.Equals(language, StringComparison.OrdinalIgnoreCase)) continue;
                foreach (string line in File.ReadAllLines(file, encoding))
                {
                    int eq = line.IndexOf('=');
                    if (eq > 0)
                        _texts[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Replace("\\n", "\n").Replace("\\t", "\t");
                }
            }
        }

        /// <summary>
        /// Texto da chave no idioma carregado, ou a própria chave quando nenhum arquivo a tem
        /// </summary>
        public static string TXT(string key)
        {
            return key != null && _texts.TryGetValue(key, out string text) ? text : key;
        }
    }
}
