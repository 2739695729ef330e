/*
 * Exports one field for Fendt-style terminals. It writes shapefiles into a new temporary folder,
 * zips that folder into the destination under farm, field and Unix-seconds, and removes the
 * temporary folder whether or not the export worked. Any failure is kept in _exception and
 * reported as false.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using Teltano.FieldData;
using Teltano.GeoAPI;
using Teltano.Shapefile;

namespace Teltano.AGCO
{
    /// <summary>
    /// Talhão para Fendt / Massey / Valtra: um zip "FAZENDA_TALHAO_EPOCA.zip" com BOUNDARY, AREA_OBSTACLES e FIXED_WAYLINES
    /// (shapefiles em 4326, o nome de cada objeto no atributo "designator")
    /// </summary>
    public class FENDT_EXPORT
    {
        /// <summary>
        /// Holds the last failure; a later successful export does not clear it.
        /// </summary>
        public Exception _exception;
        private readonly string _folder;

        public FENDT_EXPORT(string secret, string folder)
        {
            _folder = folder;
        }

        public bool ExportFENDT(Field field)
        {
            string tmp = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            try
            {
                // Every geometry is converted to EPSG 4326. ada is a list with one featureset per
                // adaptive group, while the others are single featuresets, and any of them may be
                // null.
                var (bex, bin, hbe, hbi, ada, cab, lab, flg) = field.ToFeatureset(false, false, false, null, false, 4326, 4326, true);
                Directory.CreateDirectory(tmp);
                Save(bex, Path.Combine(tmp, "BOUNDARY.shp"));
                Save(bin, Path.Combine(tmp, "AREA_OBSTACLES.shp"));
                // linhas AB, curvas AB e adaptativas vão juntas como linhas de guia fixas
                List<Featureset> lines = new List<Featureset> { lab, cab };
                if (ada != null) lines.AddRange(ada);
                // Null entries are dropped so Merge only gets real featuresets. If all are null,
                // no FIXED_WAYLINES file is written.
                lines.RemoveAll(x => x == null);
                if (lines.Count > 0)
                    Save(lines.Merge(false)[0], Path.Combine(tmp, "FIXED_WAYLINES.shp"));

                // Seconds since 1970 UTC keep the names of exports made in different seconds
                // apart.
                long epoch = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
                string name = IO.IO.RemoveInvalidFilenameChars(field.FarmName + "_" + field.FieldName + "_" + epoch) + ".zip";
                Directory.CreateDirectory(_folder);
                string zip = Path.Combine(_folder, name);
                // ZipFile.CreateFromDirectory throws if the target already exists, so a second
                // export in the same second replaces the earlier zip.
                if (File.Exists(zip)) File.Delete(zip);
                ZipFile.CreateFromDirectory(tmp, zip);
                return true;
            }
            catch (Exception ex)
            {
                _exception = ex;
                return false;
            }
            finally
            {
                // Runs on both success and failure, so a half-written temporary folder is not left
                // behind.
                if (Directory.Exists(tmp)) Directory.Delete(tmp, true);
            }
        }

        private static void Save(Featureset fs, string shp)
        {
            // A null featureset means the field has nothing of that kind, so no file is written
            // for it.
            if (fs == null) return;
            foreach (Feature f in fs.Features)
                f.Attributes.Add(new GeoAPI.Attribute("designator", f.GetAttribute("NAME")?.Value?.ToString() ?? ""));
            // A write failure becomes an exception, which ExportFENDT catches and reports as
            // false.
            if (!Writer.SaveAsSHP(fs, shp, 4326))
                throw new IOException(Writer.Error_Message);
        }
    }
}
