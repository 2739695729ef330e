/*
 * Parses GeoJSON text into a NetTopologySuite FeatureCollection and splits it into one Teltano
 * featureset per OGC geometry type, in order of first appearance. Malformed JSON throws to the
 * caller, and a null collection gives an empty list.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NetTopologySuite.Features;
using NetTopologySuite.IO;
using Newtonsoft.Json;
using Teltano.GeoAPI;

namespace Teltano.GeoJson
{
    /// <summary>
    /// Lê um texto GeoJSON (FeatureCollection): um Featureset por tipo de geometria
    /// </summary>
    public class GEOJSON_IMPORT
    {
        public enum OutputFormat { FeatureCollection, GeoJson }

        private readonly string _name;

        public GEOJSON_IMPORT(string secret, object options, OutputFormat format, string name)
        {
            _name = name;
        }

        public List<Featureset> GeoJson_Converter(string text)
        {
            FeatureCollection fc;
            using (var jr = new JsonTextReader(new StringReader(text)))
                fc = GeoJsonSerializer.Create().Deserialize<FeatureCollection>(jr);
            var ret = new List<Featureset>();
            if (fc == null) return ret;
            // For example, a file mixing polygons and points returns two featuresets. LineString
            // and MultiLineString are distinct types, so they also end up separate.
            foreach (var grp in fc.GroupBy(f => f.Geometry.OgcGeometryType))
            {
                Featureset fs = grp.Select(f => (NetTopologySuite.Features.Feature)f).ToList().To_Teltano_Featureset();
                ret.Add(fs);
            }
            return ret;
        }
    }
}
