/*
 * Models GeoJSON geometries and reads them polymorphically. GeometryConverter picks the subclass
 * from the type member and then fills it. Each subclass nests Coordinates to its own depth: one
 * position for Point, a list of positions for LineString, rings for Polygon, and polygons for
 * MultiPolygon.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Teltano.TRIMBLE.AgAPI.Models
{
    /// <summary>
    /// Geometria no formato GeoJSON da Trimble Ag (WGS84): Type diz a classe
    /// </summary>
    public class Geometry
    {
        public string Type { get; set; }
    }

    public class Point : Geometry
    {
        public List<double> Coordinates { get; set; }
    }

    public class LineString : Geometry
    {
        public List<List<double>> Coordinates { get; set; }
    }

    public class Polygon : Geometry
    {
        public List<List<List<double>>> Coordinates { get; set; }
    }

    public class MultiPolygon : Geometry
    {
        public List<List<List<List<double>>>> Coordinates { get; set; }
    }

    /// <summary>
    /// Lê a geometria na classe que o seu Type indica
    /// </summary>
    public class GeometryConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType) => objectType == typeof(Geometry);
        /// <summary>
        /// Writing is left to the default serializer, because Json.NET never calls WriteJson while
        /// CanWrite is false.
        /// </summary>
        public override bool CanWrite => false;

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null) return null;
            JObject o = JObject.Load(reader);
            Geometry g;
            // Both the "Type" and "type" keys are tried. A missing or unrecognised value yields a
            // plain Geometry, which has no Coordinates property to receive the positions.
            switch ((string)(o["Type"] ?? o["type"]))
            {
                case "Point": g = new Point(); break;
                case "LineString": g = new LineString(); break;
                case "Polygon": g = new Polygon(); break;
                case "MultiPolygon": g = new MultiPolygon(); break;
                default: g = new Geometry(); break;
            }
            // Populate fills the instance already chosen instead of deserializing anew, so this
            // converter is not asked again for the same object.
            serializer.Populate(o.CreateReader(), g);
            return g;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) => throw new NotSupportedException();
    }
}
