// Stands in for Trimble.Ag.FarmModel: clients, farms, fields, guidance patterns, landmarks, tasks and the spatial types.
using System;
using System.Collections.Generic;
using System.Linq;
using Trimble.Ag.FarmModel.Guidance;

namespace Trimble.Ag.FarmModel
{
    public class Client
    {
        public Client(string key) { Key = key; }
        public string Key { get; }
        public string Name { get; set; }
        public DateTime? UpdatedUTC { get; set; }
    }

    public class Farm
    {
        public Farm(string key) { Key = key; }
        public string Key { get; }
        public string Name { get; set; }
        public Client Client { get; set; }
        public DateTime? UpdatedUTC { get; set; }
    }

    public class Field
    {
        public Field(string key) { Key = key; }
        public string Key { get; }
        public string Name { get; set; }
        public Farm Farm { get; set; }
        public DateTime? UpdatedUTC { get; set; }
        public Spatial.MultiPolygon Boundary { get; set; }
        public DateTime? BoundaryUpdatedUTC { get; set; }
        public List<GuidanceGroup> GuidanceGroups { get; set; } = new List<GuidanceGroup>();
        public List<Landmark> Landmarks { get; set; } = new List<Landmark>();

        /// <summary>The field's landmarks, the retired ones only when asked for.</summary>
        public IEnumerable<Landmark> GetLandmarks(bool active, bool retired) => Landmarks.Where(l => l.Retired ? retired : active);
    }

    public enum LandmarkType { Feature, Flag, AdaptiveCurve, Obstacle, SoilSample, Tramline, Pass, DryArea }

    public class Landmark
    {
        public string Name { get; set; }
        public LandmarkType Type { get; set; }
        /// <summary>A Spatial.Point, Line, Polygon or MultiPolygon.</summary>
        public object Geometry { get; set; }
        public DateTime? UpdatedUTC { get; set; }
        public bool Retired { get; set; }
    }

    public enum TaskType { Unknown, Seeding, Spraying, Spreading, Harvesting, Tillage }

    public class Task
    {
        public string Name { get; set; }
        public TaskType Type { get; set; }
        public Crop Crop { get; set; }
        public Field Field { get; set; }
        public DateTime? UpdatedUTC { get; set; }
        public List<Session> Sessions { get; set; } = new List<Session>();
    }

    public class Crop { public string Name { get; set; } }
    public class Product { public string Name { get; set; } }
    public class ProductUse { public Product Product { get; set; } }

    public class Session
    {
        public List<ProductUse> Products { get; set; } = new List<ProductUse>();
        public List<DataSet> DataSets { get; set; } = new List<DataSet>();
    }

    public class DataSet { public List<Sample> Samples { get; set; } = new List<Sample>(); }

    public class Sample
    {
        public object Geometry { get; set; }
        public DateTime? CreatedUTC { get; set; }
        public List<SampleValue> SampleValues { get; set; } = new List<SampleValue>();
    }

    public class SampleValue { public SensorUseValue SensorUseValue { get; set; } }
    public class SensorUseValue { public double Value { get; set; } public SensorUse SensorUse { get; set; } }
    public class SensorUse { public Sensor Sensor { get; set; } }
    public class Sensor { public string Key { get; set; } public string Units { get; set; } }

    public enum GPSQuality { Unknown, Autonomous, DGPS, RTK, FloatRTK, WAAS, OmniSTAR }
}

namespace Trimble.Ag.FarmModel.Guidance
{
    public class GuidanceGroup { public List<Pattern> Patterns { get; set; } = new List<Pattern>(); }

    public class Pattern
    {
        public string Name { get; set; }
        public DateTime? UpdatedUTC { get; set; }
    }

    public class ABLine : Pattern
    {
        public Spatial.Point A { get; set; }
        public Spatial.Point B { get; set; }
    }

    public class Curve : Pattern { public List<Spatial.Point> Points { get; set; } = new List<Spatial.Point>(); }

    public class Headland : Curve { }
}

namespace Trimble.Ag.FarmModel.Spatial
{
    public class Point
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public double? Altitude { get; set; }
    }

    public class Line : List<Point> { }
    public class Polygon : List<Line> { }
    public class MultiPolygon : List<Polygon> { }
}
