using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Teltano.Utils
{
    public static class StringExtensions
    {
        /// <summary>
        /// Troca por repl todo caractere que não seja letra, dígito ou '_' (nomes de campos e atributos)
        /// </summary>
        public static string ValidateString(this string text, string repl)
        {
            if (text == null) return text;
            StringBuilder sb = new StringBuilder();
            foreach (char c in text.Trim())
            {
                if (char.IsLetterOrDigit(c) || c == '_')
                    sb.Append(c);
                else
                    sb.Append(repl);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Verdadeiro quando algum dos itens está contido no texto
        /// </summary>
        public static bool ContainsAny(this string text, IEnumerable<string> items, StringComparison comparison)
        {
            if (text == null || items == null) return false;
            return items.Any(item => item != null && text.IndexOf(item, comparison) >= 0);
        }

        /// <summary>
        /// Filtro de teclas: letras, dígitos, espaço, teclas de controle e os caracteres permitidos passam; os demais viram '\0'
        /// </summary>
        public static char ValidateChar(this char c, List<string> allowed)
        {
            if (char.IsLetterOrDigit(c) || c == ' ' || char.IsControl(c)) return c;
            if (allowed != null && allowed.Contains(c.ToString())) return c;
            return '\0';
        }

        /// <summary>
        /// Texto lido como ANSI (1252) relido como UTF-8
        /// </summary>
        public static string ToUTF8(this string text)
        {
            if (text == null) return text;
            return Encoding.UTF8.GetString(Encoding.GetEncoding(1252).GetBytes(text));
        }

        /// <summary>
        /// Nome único na lista: o próprio nome (ou o prefixo, se vazio), com "_1", "_2"... se já usado; entra na lista
        /// </summary>
        public static string GenerateSequenceName(this string name, string prefix, ref List<string> used)
        {
            string baseName = string.IsNullOrEmpty(name) ? prefix : name;
            string ret = baseName;
            for (int i = 1; used.Contains(ret); i++)
                ret = baseName + "_" + i;
            used.Add(ret);
            return ret;
        }
    }
}
