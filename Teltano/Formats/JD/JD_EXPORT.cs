/*
 * Exports fields to a John Deere card. The monitor format selects both the ADAPT plugin name and
 * the destination subfolder. The catalog is built by ISOXML_EXPORT.AddFields on an empty model,
 * and that plugin writes it. For GreenStar 3, a setup tree is copied onto the card first when the
 * card has no GS3_2630 folder. Failures go to _exception and the method returns false.
 */
using System;
using System.Collections.Generic;
using System.IO;
using AgGateway.ADAPT.ApplicationDataModel.ADM;
using AgGateway.ADAPT.Plugins;
using Teltano.FieldData;
using Teltano.ISOXML;

namespace Teltano.JD
{
    /// <summary>
    /// Grava os talhões (em 4326) no cartão John Deere pelo plugin ADAPT do monitor: GS3_2630\perfil (o setup padrão é copiado para
    /// GS3_2630 quando o cartão ainda não o tem), RCD (GS2 2600), GS2_1800 ou Command_Center\perfil.
    /// </summary>
    public class JD_EXPORT
    {
        public enum JDFormat { GreenStar_3, GreenStar_2_2600, GreenStar_2_1800, CommandCenter }
        public enum Units { Metric, Imperial }

        public Exception _exception;
        private readonly string _pluginDir, _folder, _setupFolder;

        public JD_EXPORT(string secret, string pluginDir, string folder, string setupFolder)
        {
            _pluginDir = pluginDir;
            _folder = folder;
            _setupFolder = setupFolder;
        }

        public bool ExportJD(List<Field> fields, JDFormat format, string profile, Units units, bool segment, bool profileOn)
        {
            try
            {
                string plugin, dest;
                switch (format)
                {
                    // With a null profile, Path.Combine with "" leaves the destination at GS3_2630
                    // itself.
                    case JDFormat.GreenStar_3: plugin = "GS3_2630"; dest = Path.Combine(_folder, "GS3_2630", profile ?? ""); break;
                    case JDFormat.GreenStar_2_2600: plugin = "GS2_2600"; dest = Path.Combine(_folder, "RCD"); break;
                    case JDFormat.GreenStar_2_1800: plugin = "GS2_1800"; dest = Path.Combine(_folder, "GS2_1800"); break;
                    // CommandCenter, and any value outside the listed ones, fall through to this
                    // default.
                    default: plugin = "GS2_CommandCenter"; dest = Path.Combine(_folder, "Command_Center", profile ?? ""); break;
                }
                // The setup is copied only when the card has no GS3_2630 folder at all; an
                // existing one is left untouched. A missing setup folder skips the copy without
                // error.
                if (format == JDFormat.GreenStar_3 && Directory.Exists(_setupFolder) && !Directory.Exists(Path.Combine(_folder, "GS3_2630")))
                    foreach (string file in Directory.GetFiles(_setupFolder, "*", SearchOption.AllDirectories))
                    {
                        // The relative path comes from cutting off the setup folder prefix and any
                        // leading separators. For example, setup "Setup" with file
                        // "Setup\Profiles\a.dat" gives "GS3_2630\Profiles\a.dat".
                        string target = Path.Combine(_folder, "GS3_2630", file.Substring(_setupFolder.Length).TrimStart('\\', '/'));
                        Directory.CreateDirectory(Path.GetDirectoryName(target));
                        // Files already at the target are overwritten.
                        File.Copy(file, target, true);
                    }
                var adm = new ApplicationDataModel();
                ISOXML_EXPORT.AddFields(adm.Catalog, fields);
                new PluginFactory(_pluginDir).GetPlugin(plugin).Export(adm, dest);
                return true;
            }
            catch (Exception ex)
            {
                _exception = ex;
                return false;
            }
        }
    }
}
