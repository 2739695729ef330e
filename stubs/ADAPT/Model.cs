// Stands in for AgGateway ADAPT's ApplicationDataModel: catalog, growers, farms, fields, boundaries, guidance and shapes.
using System.Collections.Generic;
using AgGateway.ADAPT.ApplicationDataModel.Common;
using AgGateway.ADAPT.ApplicationDataModel.FieldBoundaries;
using AgGateway.ADAPT.ApplicationDataModel.Guidance;
using AgGateway.ADAPT.ApplicationDataModel.Logistics;

namespace AgGateway.ADAPT.ApplicationDataModel.Common
{
    /// <summary>Each new identifier takes the next reference id of the run.</summary>
    public class CompoundIdentifier
    {
        static int _next;
        int _id;
        /// <summary>An id read back from a card moves the counter past it, so later ids stay unique.</summary>
        public int ReferenceId { get => _id; set { _id = value; if (value > _next) _next = value; } }
        public CompoundIdentifier() { _id = System.Threading.Interlocked.Increment(ref _next); }
    }
}

namespace AgGateway.ADAPT.ApplicationDataModel.ADM
{
    public partial class ApplicationDataModel
    {
        public Catalog Catalog { get; set; } = new Catalog();
    }

    public partial class Catalog
    {
        public string Description { get; set; }
        public List<Grower> Growers { get; set; } = new List<Grower>();
        public List<Farm> Farms { get; set; } = new List<Farm>();
        public List<Field> Fields { get; set; } = new List<Field>();
        public List<FieldBoundary> FieldBoundaries { get; set; } = new List<FieldBoundary>();
        public List<GuidanceGroup> GuidanceGroups { get; set; } = new List<GuidanceGroup>();
        public List<GuidancePattern> GuidancePatterns { get; set; } = new List<GuidancePattern>();
        public List<PointOfInterest> PointsOfInterest { get; set; } = new List<PointOfInterest>();
    }
}

namespace AgGateway.ADAPT.ApplicationDataModel.Logistics
{
    public class Grower
    {
        public CompoundIdentifier Id { get; } = new CompoundIdentifier();
        public string Name { get; set; }
    }

    public class Farm
    {
        public CompoundIdentifier Id { get; } = new CompoundIdentifier();
        public string Description { get; set; }
        public int? GrowerId { get; set; }
    }

    public class Field
    {
        public CompoundIdentifier Id { get; } = new CompoundIdentifier();
        public string Description { get; set; }
        public int? FarmId { get; set; }
        public int? GrowerId { get; set; }
        public Representations.NumericRepresentationValue Area { get; set; }
        public List<int> GuidanceGroupIds { get; set; } = new List<int>();
    }

    /// <summary>A flag (ISO 11783-10 point) of a field.</summary>
    public class PointOfInterest
    {
        public CompoundIdentifier Id { get; } = new CompoundIdentifier();
        public int FieldId { get; set; }
        public string Description { get; set; }
        public Shapes.Point Point { get; set; }
    }
}

namespace AgGateway.ADAPT.ApplicationDataModel.FieldBoundaries
{
    public class FieldBoundary
    {
        public CompoundIdentifier Id { get; } = new CompoundIdentifier();
        public int FieldId { get; set; }
        public string Description { get; set; }
        public Shapes.MultiPolygon SpatialData { get; set; }
    }
}

namespace AgGateway.ADAPT.ApplicationDataModel.Guidance
{
    public enum GuidancePatternTypeEnum { APlus, AbLine, AbCurve, CenterPivot, Spiral }

    public class GuidanceGroup
    {
        public CompoundIdentifier Id { get; } = new CompoundIdentifier();
        public string Description { get; set; }
        public List<int> GuidancePatternIds { get; set; } = new List<int>();
    }

    public class GuidancePattern
    {
        public CompoundIdentifier Id { get; } = new CompoundIdentifier();
        public string Description { get; set; }
        public GuidancePatternTypeEnum GuidancePatternType { get; set; }
    }

    public class AbLine : GuidancePattern
    {
        public AbLine() { GuidancePatternType = GuidancePatternTypeEnum.AbLine; }
        public Shapes.Point A { get; set; }
        public Shapes.Point B { get; set; }
    }

    public class AbCurve : GuidancePattern
    {
        public AbCurve() { GuidancePatternType = GuidancePatternTypeEnum.AbCurve; }
        public List<Shapes.LineString> Shape { get; set; } = new List<Shapes.LineString>();
    }
}

namespace AgGateway.ADAPT.ApplicationDataModel.Shapes
{
    public class Point
    {
        public double X { get; set; }
        public double Y { get; set; }
        public double? Z { get; set; }
    }

    public class LineString
    {
        public List<Point> Points { get; set; } = new List<Point>();
    }

    public class LinearRing
    {
        public List<Point> Points { get; set; } = new List<Point>();
    }

    public class Polygon
    {
        public LinearRing ExteriorRing { get; set; }
        public List<LinearRing> InteriorRings { get; set; } = new List<LinearRing>();
    }

    public class MultiPolygon
    {
        public List<Polygon> Polygons { get; set; } = new List<Polygon>();
    }
}
