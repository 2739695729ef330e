using AGK_Translation_Loader;
using System;
using System.Collections.Generic;
using System.IO;
using Teltano.Utils;

namespace GarraTix.Models
{
    /// <summary>
    /// Métodos para chamar o ADAPT Operation Center (OPC)
    /// </summary>
    internal class OPC
    {
        #region globals
        /// <summary>
        /// Lists files, one per line, relative to the data folder; the "r" mode deletes it before
        /// launching.
        /// </summary>
        internal static string controlFile = Path.Combine(Utils._DataFolder, "OPC.txt");
        #endregion

        #region public methods

        /// <summary>
        /// Retorno a lista de arquivos SHAPES importados
        /// </summary>
        /// <returns>Retorna uma lista de SHAPES</returns>
        internal static List<string> GetImportedSHPs()
        {
            var _shp = new List<string>();
            if (File.Exists(controlFile))
            {
                foreach (var line in File.ReadAllLines(controlFile))
                {
                    // Each line is combined with the data folder; a rooted line replaces the
                    // folder under Path.Combine.
                    _shp.Add(Path.Combine(Utils._DataFolder, line));
                }
            }

            return _shp;
        }
        /// <summary>
        /// Chama o executável do 
        /// ADAPT Operation Center: 
        /// C:\Teltano\AgroCAD\ADAPT\OpsCenter.exe
        /// </summary>
        /// <param name="TIPO"></param>
        /// <returns>Retorna o resultado da execução ou -1 para tipo inválido</returns>
        internal static int OpenEXE(string TIPO, string _defaultGS3Folder = null)
        {
            string arg = null;
            // TIPO must not be null; Equals is called on it directly.
            if (TIPO.Equals("r", StringComparison.OrdinalIgnoreCase))
            {
                // File.Delete does not throw when the file is absent, so a first run is fine.
                File.Delete(controlFile);
                arg = $"/r {I18n.language}";
            }
            else if (TIPO.Equals("w", StringComparison.OrdinalIgnoreCase))
                arg = $"/w {I18n.language} /a {_defaultGS3Folder}";
            else
                return -1;

            // Absolute install path; the third argument true is passed through as given.
            string ADAPTOperationCenter = @"C:\Teltano\AgroCAD\ADAPT\OpsCenter.exe";
            return TeltanoIO.OpenEXE(ADAPTOperationCenter, arg, true);
        }


        #endregion public methodss
    }
}
