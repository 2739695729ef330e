using System.IO;
using System.Linq;

namespace Teltano.IO
{
    public static partial class IO
    {
        /// <summary>
        /// Remove os caracteres que não podem estar num nome de arquivo
        /// </summary>
        public static string RemoveInvalidFilenameChars(string filename)
        {
            char[] invalid = Path.GetInvalidFileNameChars().Concat(new[] { '\\', '/', ':', '*', '?', '"', '<', '>', '|' }).ToArray();
            return new string(filename.Where(c => !invalid.Contains(c)).ToArray());
        }
    }
}
