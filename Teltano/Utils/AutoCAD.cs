using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Teltano.Utils
{
    public static class AutoCAD
    {
        /// <summary>
        /// Lê COLORS_CFF.txt: um índice de cor do AutoCAD (ACI) por linha
        /// </summary>
        public static List<string> CFF_COLORS(string path)
        {
            if (!File.Exists(path)) return new List<string>();
            return File.ReadAllLines(path).Select(l => l.Trim()).Where(l => l.Length > 0).ToList();
        }
    }
}
