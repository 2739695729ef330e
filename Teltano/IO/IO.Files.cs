using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Teltano.IO
{
    public static partial class IO
    {
        /// <summary>
        /// Arquivos da pasta que casam com o filtro (ex.: "*.shp"), com ou sem subpastas
        /// </summary>
        public static List<string> BrowseFiles(string folder, bool subfolders, string filter)
        {
            if (!Directory.Exists(folder)) return new List<string>();
            return Directory.GetFiles(folder, filter, subfolders ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly).OrderBy(x => x).ToList();
        }

        /// <summary>
        /// Apaga a pasta e tudo o que há nela; com deleteRoot false só o conteúdo
        /// </summary>
        public static void DeleteFolderRecursively2(string folder, bool deleteRoot = true)
        {
            if (!Directory.Exists(folder)) return;
            if (deleteRoot)
            {
                Directory.Delete(folder, true);
                return;
            }
            foreach (string f in Directory.GetFiles(folder)) File.Delete(f);
            foreach (string d in Directory.GetDirectories(folder)) Directory.Delete(d, true);
        }

        /// <summary>
        /// Cliente, fazenda e talhão das pastas do shapefile Trimble: ...\CLIENTE\FAZENDA\TALHAO\arquivo.shp
        /// </summary>
        public static (string, string, string) GetTrimbleCFTAtts(string shpPath)
        {
            DirectoryInfo field = new FileInfo(shpPath).Directory;
            DirectoryInfo farm = field?.Parent;
            DirectoryInfo client = farm?.Parent;
            return (client?.Name ?? "", farm?.Name ?? "", field?.Name ?? "");
        }

        /// <summary>
        /// Fazenda, talhão e época da pasta do shapefile AGCO/Fendt: ...\FAZENDA_TALHAO_EPOCA\arquivo.shp
        /// </summary>
        public static (string, string, string) GetAgcoCFTAtts(string shpPath)
        {
            string dir = new FileInfo(shpPath).Directory?.Name ?? "";
            string[] parts = dir.Split('_');
            if (parts.Length < 3) return ("", dir, "");
            string epoch = parts[parts.Length - 1];
            string field = parts[parts.Length - 2];
            string farm = string.Join("_", parts.Take(parts.Length - 2));
            return (farm, field, epoch);
        }

        /// <summary>
        /// Um nome novo (guid) e a pasta temporária do sistema
        /// </summary>
        public static (string, string) GetTempFileNameAndPath()
        {
            return (Guid.NewGuid().ToString(), Path.GetTempPath());
        }
    }
}
