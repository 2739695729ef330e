/*
 * Writes each field to its own GeoJSON FeatureCollection file named from client, farm and field
 * joined with '#'. Each featureset gets a type code and a group ("00", except adaptive groups
 * numbered by position). Every feature is tagged with an AGKID built from those, then converted to
 * NetTopologySuite features. The first exception ends the loop: files already written remain, and
 * the exception is recorded and its message returned.
 */
using System;
using System.Collections.Generic;
using System.IO;
using NetTopologySuite.Features;
using NetTopologySuite.IO;
using Newtonsoft.Json;
using Teltano.FieldData;
using Teltano.GeoAPI;
using Teltano.IO;

namespace Teltano.GeoJson
{
    /// <summary>
    /// Grava cada talhão num .geojson (FeatureCollection em 4326): limites, cabeceiras, linhas AB, curvas e bandeiras com o AGKID
    /// </summary>
    public class GEOJSON_EXPORT
    {
        public enum OutputFormat { FeatureCollection, GeoJson }

        /// <summary>
        /// Accumulates across calls; each call adds at most one exception.
        /// </summary>
        public List<Exception> _exceptions = new List<Exception>();
        private readonly string _folder;
        private readonly string _app;

        public GEOJSON_EXPORT(string secret, OutputFormat format, string folder, string app)
        {
            _folder = folder;
            _app = app;
        }

        public (bool ok, string msgERR) ExportGeoJSON(List<Field> fields, bool segment)
        {
            try
            {
                Directory.CreateDirectory(_folder);
                foreach (Field field in fields)
                {
                    var (bex, bin, hbe, hbi, ada, cab, lab, flg) = field.ToFeatureset(false, false, false, null, false, 4326, 4326, true);
                    var lfs = new List<(Featureset, string, string)> { (bex, "BEX", "00"), (bin, "BIN", "00"), (hbe, "HBE", "00"), (hbi, "HBI", "00"), (cab, "CAB", "00"), (lab, "LAB", "00"), (flg, "FLG", "00") };
                    // Adaptive featuresets get "00", "01", and so on by list index, the same
                    // two-digit form as AdaptiveCurve.Group.
                    for (int g = 0; ada != null && g < ada.Count; g++) lfs.Add((ada[g], "ADA", g.ToString("00")));
                    var fc = new FeatureCollection();
                    foreach (var (fs, type, group) in lfs)
                    {
                        // A null featureset means the field has nothing of that kind.
                        if (fs == null) continue;
                        // cada feição leva o seu AGKID, que o IMPORT usa para reclassificar o que lê
                        foreach (Teltano.GeoAPI.Feature f in fs.Features)
                            f.Attributes.Add(new Teltano.GeoAPI.Attribute("AGKID", Utils.Database.CreateAGKID(field.ClientName, field.FarmName, field.FieldName, group, type, f.GetAttribute("NAME")?.Value?.ToString())));
                        foreach (var f in fs.To_NTS_Featureset()) fc.Add(f);
                    }
                    // Removing invalid characters can map two fields to the same name.
                    // StreamWriter then overwrites the earlier file.
                    string name = IO.IO.RemoveInvalidFilenameChars(field.ClientName + "#" + field.FarmName + "#" + field.FieldName) + ".geojson";
                    using (var sw = new StreamWriter(Path.Combine(_folder, name)))
                        GeoJsonSerializer.Create().Serialize(sw, fc);
                }
                return (true, "");
            }
            catch (Exception ex)
            {
                _exceptions.Add(ex);
                return (false, ex.Message);
            }
        }
    }
}
