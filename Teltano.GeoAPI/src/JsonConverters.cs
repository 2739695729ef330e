/*
 * Builds a Featureset from JSON by reading its header fields, then re-parsing each raw feature as
 * the geometry class that GeometryType names. For geometry types without a case, the features stay
 * as untyped JSON objects. Writing is turned off, so Json.NET serializes Featureset with its
 * default behaviour.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Linq;

namespace Teltano.GeoAPI
{
    class JsonConverters
    {
        internal class FeaturesetConverter : JsonConverter
        {
            #region inherited
            public override bool CanConvert(System.Type objectType)
            {
                return objectType == typeof(Featureset);
            }

            public override object ReadJson(JsonReader reader, System.Type objectType, object existingValue, JsonSerializer serializer)
            {
                JObject jObject = JObject.Load(reader);

                // Features are read as untyped objects first, because their concrete type is only
                // known once GeometryType has been read.
                var features = jObject["Features"].ToObject<object[]>().ToList();
                var geometryType = jObject["GeometryType"].ToObject<GeometryType>();
                var coordinateType = jObject["CoordinateType"].ToObject<Featureset.Coordinate_Type>();
                var EPSG = jObject["EPSG"].ToObject<int>();

                var listFeatureGeom = new System.Collections.Generic.List<object>();

                switch (geometryType)
                {
                    case GeometryType.Point:
                        foreach (var feature in features)
                        {
                            // Each feature is turned back into a JSON string and deserialized
                            // again as the concrete geometry, using the default JsonConvert
                            // settings rather than the serializer passed in.
                            var strFea = System.Convert.ToString(feature);
                            listFeatureGeom.Add(JsonConvert.DeserializeObject<Point>(strFea));
                        }
                        break;
                    case GeometryType.Line:
                        foreach (var feature in features)
                        {
                            var strFea = System.Convert.ToString(feature);
                            listFeatureGeom.Add(JsonConvert.DeserializeObject<Line>(strFea));
                        }
                        break;
                    case GeometryType.Polygon:
                        foreach (var feature in features)
                        {
                            var strFea = System.Convert.ToString(feature);
                            listFeatureGeom.Add(JsonConvert.DeserializeObject<Polygon>(strFea));
                        }
                        break;
                    case GeometryType.MultiPolygon:
                        foreach (var feature in features)
                        {
                            var strFea = System.Convert.ToString(feature);
                            listFeatureGeom.Add(JsonConvert.DeserializeObject<MultiPolygon>(strFea));
                        }
                        break;
                    // Other geometry types add nothing, so the count check below keeps the untyped
                    // features.
                    default:
                        break;
                }

                // The typed list replaces the original only when its count matches. For example, 3
                // features with GeometryType.Line give 3 Line objects, while the default case
                // leaves 0 and the originals are kept.
                if (listFeatureGeom.Count == features.Count)
                    features = listFeatureGeom;

                // GeometryType goes to the constructor and is also set again in the initializer.
                return new Featureset(geometryType)
                {
                    Features = features,
                    GeometryType = geometryType,
                    CoordinateType = coordinateType,
                    EPSG = EPSG
                };
            }

            public override bool CanWrite
            {
                get { return false; }
            }

            /// <summary>
            /// Not called by Json.NET while CanWrite returns false.
            /// </summary>
            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                throw new System.NotSupportedException();
            }
            #endregion
        }
    }
}
