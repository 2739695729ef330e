// Stand-in for DotSpatial.Topology (not served by NuGet): the geometry types and operations the project calls, worked by NetTopologySuite.
using System.Collections.Generic;
using System.Linq;
using NetTopologySuite.Operation.Buffer;
using NetTopologySuite.Operation.Distance;
using N = NetTopologySuite.Geometries;

namespace DotSpatial.Topology
{
    public enum FeatureType { Unspecified, Point, Line, Polygon, MultiPoint }

    /// <summary>Dimension of a DE-9IM cell; same values as NetTopologySuite's Dimension.</summary>
    public enum DimensionType { DontCare = -3, True = -2, False = -1, Point = 0, Curve = 1, Surface = 2 }

    /// <summary>Location of a DE-9IM row or column; same values as NetTopologySuite's Location.</summary>
    public enum LocationType { Interior = 0, Boundary = 1, Exterior = 2 }

    /// <summary>End cap of a buffer; same values as NetTopologySuite's EndCapStyle.</summary>
    public enum BufferStyle { CapRound = 1, CapButt = 2, CapSquare = 3 }

    /// <summary>A vertex. Z is NaN when the coordinate has no height.</summary>
    public class Coordinate
    {
        /// <summary>
        /// X, Y and Z are read-only properties in this stub, so a vertex cannot be moved in place.
        /// DotSpatial's Coordinate exposes them as settable public fields.
        /// </summary>
        public double X { get; }
        public double Y { get; }
        public double Z { get; }

        public Coordinate() : this(0, 0) { }
        public Coordinate(double x, double y) : this(x, y, double.NaN) { }
        public Coordinate(double x, double y, double z) { X = x; Y = y; Z = z; }

        internal N.Coordinate ToNts() => double.IsNaN(Z) ? new N.Coordinate(X, Y) : new N.CoordinateZ(X, Y, Z);
        internal static Coordinate FromNts(N.Coordinate c) => new Coordinate(c.X, c.Y, c.Z);
    }

    public class CoordinateList : List<Coordinate> { }

    public interface IEnvelope
    {
        double MinX { get; }
        double MinY { get; }
        double MaxX { get; }
        double MaxY { get; }
        bool Intersects(IEnvelope other);
    }

    internal class Envelope : IEnvelope
    {
        internal readonly N.Envelope Inner;
        internal Envelope(N.Envelope env) { Inner = env; }
        public double MinX => Inner.MinX;
        public double MinY => Inner.MinY;
        public double MaxX => Inner.MaxX;
        public double MaxY => Inner.MaxY;
        public bool Intersects(IEnvelope other) => Inner.Intersects(((Envelope)other).Inner);
    }

    public interface IIntersectionMatrix
    {
        DimensionType Get(LocationType row, LocationType column);
    }

    internal class IntersectionMatrix : IIntersectionMatrix
    {
        private readonly N.IntersectionMatrix _m;
        internal IntersectionMatrix(N.IntersectionMatrix m) { _m = m; }
        public DimensionType Get(LocationType row, LocationType column) => (DimensionType)(int)_m.Get((N.Location)(int)row, (N.Location)(int)column);
    }

    public interface IBasicGeometry
    {
        IList<Coordinate> Coordinates { get; }
        int NumGeometries { get; }
        IBasicGeometry GetBasicGeometryN(int index);
        IEnvelope Envelope { get; }
        FeatureType FeatureType { get; }
        string GeometryType { get; }
    }

    public interface IGeometry : IBasicGeometry
    {
        double Area { get; }
        double Length { get; }
        IGeometry GetGeometryN(int index);
        IGeometry Buffer(double distance);
        IGeometry Buffer(double distance, BufferStyle endCapStyle);
        IGeometry Intersection(IGeometry other);
        IGeometry Union(IGeometry other);
        IGeometry Difference(IGeometry other);
        IGeometry SymmetricDifference(IGeometry other);
        bool Intersects(IGeometry other);
        bool Disjoint(IGeometry other);
        bool Contains(IGeometry other);
        bool Overlaps(IGeometry other);
        bool Touches(IGeometry other);
        bool Crosses(IGeometry other);
        IIntersectionMatrix Relate(IGeometry other);
        double Distance(IGeometry other);
    }

    public interface IBasicLineString : IBasicGeometry { }

    public interface ILinearRing : IGeometry, IBasicLineString { }

    /// <summary>
    /// Base of every geometry: holds the NetTopologySuite geometry it stands for and hands each
    /// operation to it. Results of overlays that are empty come back as an empty collection
    /// (no parts).
    /// </summary>
    public abstract class Geometry : IGeometry
    {
        internal static readonly N.GeometryFactory Factory = new N.GeometryFactory();

        internal readonly N.Geometry Inner;

        internal Geometry(N.Geometry geometry) { Inner = geometry; }

        internal static N.Geometry ToNts(IBasicGeometry geometry) => ((Geometry)geometry).Inner;

        internal static N.Coordinate[] ToNts(IEnumerable<Coordinate> coordinates) => coordinates.Select(c => c.ToNts()).ToArray();

        /// <summary>Wraps a NetTopologySuite geometry in the matching type of this library.</summary>
        internal static Geometry FromNts(N.Geometry g)
        {
            switch (g)
            {
                case N.Point p: return new Point(p);
                case N.LinearRing r: return new LinearRing(r);
                case N.LineString l: return new LineString(l);
                case N.Polygon p: return new Polygon(p);
                case N.MultiPolygon m: return new MultiPolygon(m);
                case N.MultiLineString m: return new MultiLineString(m);
                default: return new GeometryCollection((N.GeometryCollection)g);
            }
        }

        private static IGeometry Result(N.Geometry g) => g.IsEmpty ? new GeometryCollection(Factory.CreateGeometryCollection()) : FromNts(g);

        public IList<Coordinate> Coordinates => Inner.Coordinates.Select(Coordinate.FromNts).ToList();
        public int NumGeometries => Inner.NumGeometries;
        public IBasicGeometry GetBasicGeometryN(int index) => GetGeometryN(index);
        public IGeometry GetGeometryN(int index) => FromNts(Inner.GetGeometryN(index));
        public IEnvelope Envelope => new Envelope(Inner.EnvelopeInternal);
        public string GeometryType => Inner.GeometryType;
        public double Area => Inner.Area;
        public double Length => Inner.Length;

        public FeatureType FeatureType
        {
            get
            {
                switch (Inner.OgcGeometryType)
                {
                    case N.OgcGeometryType.Point: return FeatureType.Point;
                    case N.OgcGeometryType.MultiPoint: return FeatureType.MultiPoint;
                    case N.OgcGeometryType.LineString:
                    case N.OgcGeometryType.MultiLineString: return FeatureType.Line;
                    case N.OgcGeometryType.Polygon:
                    case N.OgcGeometryType.MultiPolygon: return FeatureType.Polygon;
                    default: return FeatureType.Unspecified;
                }
            }
        }

        public IGeometry Buffer(double distance) => FromNts(Inner.Buffer(distance));
        public IGeometry Buffer(double distance, BufferStyle endCapStyle) =>
            FromNts(Inner.Buffer(distance, new BufferParameters { EndCapStyle = (EndCapStyle)(int)endCapStyle }));
        public IGeometry Intersection(IGeometry other) => Result(Inner.Intersection(ToNts(other)));
        public IGeometry Union(IGeometry other) => Result(Inner.Union(ToNts(other)));
        public IGeometry Difference(IGeometry other) => Result(Inner.Difference(ToNts(other)));
        public IGeometry SymmetricDifference(IGeometry other) => Result(Inner.SymmetricDifference(ToNts(other)));
        public bool Intersects(IGeometry other) => Inner.Intersects(ToNts(other));
        public bool Disjoint(IGeometry other) => Inner.Disjoint(ToNts(other));
        public bool Contains(IGeometry other) => Inner.Contains(ToNts(other));
        public bool Overlaps(IGeometry other) => Inner.Overlaps(ToNts(other));
        public bool Touches(IGeometry other) => Inner.Touches(ToNts(other));
        public bool Crosses(IGeometry other) => Inner.Crosses(ToNts(other));
        public IIntersectionMatrix Relate(IGeometry other) => new IntersectionMatrix(Inner.Relate(ToNts(other)));
        public double Distance(IGeometry other) => Inner.Distance(ToNts(other));

        /// <summary>The point of this geometry's lines nearest to the given coordinate (a polygon's boundary, also from inside it).</summary>
        public Coordinate ClosestPoint(Coordinate point) =>
            Coordinate.FromNts(DistanceOp.NearestPoints(Inner.Dimension == N.Dimension.Surface ? Inner.Boundary : Inner, Factory.CreatePoint(point.ToNts()))[0]);
    }

    public class Point : Geometry
    {
        internal Point(N.Point p) : base(p) { }
        public Point(Coordinate coordinate) : base(Factory.CreatePoint(coordinate.ToNts())) { }
        public Coordinate Coordinate => Coordinate.FromNts(Inner.Coordinate);
        public double X => ((N.Point)Inner).X;
        public double Y => ((N.Point)Inner).Y;
    }

    public class LineString : Geometry, IBasicLineString
    {
        internal LineString(N.LineString l) : base(l) { }
        public LineString(IEnumerable<Coordinate> coordinates) : base(Factory.CreateLineString(ToNts(coordinates))) { }
    }

    /// <summary>A closed line; an open list of coordinates is closed by repeating its first one.</summary>
    public class LinearRing : LineString, ILinearRing
    {
        internal LinearRing(N.LinearRing r) : base(r) { }
        public LinearRing(IEnumerable<Coordinate> coordinates) : base(Ring(coordinates)) { }

        internal static N.LinearRing Ring(IEnumerable<Coordinate> coordinates)
        {
            var list = ToNts(coordinates).ToList();
            if (list.Count > 0 && !list[0].Equals2D(list[list.Count - 1]))
                list.Add(list[0].Copy());
            return Factory.CreateLinearRing(list.ToArray());
        }
    }

    public class Polygon : Geometry
    {
        internal Polygon(N.Polygon p) : base(p) { }
        public Polygon(IEnumerable<Coordinate> shell) : base(Factory.CreatePolygon(LinearRing.Ring(shell))) { }
        public Polygon(ILinearRing shell) : this(shell, null) { }
        public Polygon(ILinearRing shell, ILinearRing[] holes)
            : base(Factory.CreatePolygon((N.LinearRing)ToNts(shell), holes?.Select(h => (N.LinearRing)ToNts(h)).ToArray())) { }

        public ILinearRing ExteriorRing => new LinearRing((N.LinearRing)((N.Polygon)Inner).ExteriorRing);
        public ILinearRing[] Holes => ((N.Polygon)Inner).InteriorRings.Select(r => (ILinearRing)new LinearRing((N.LinearRing)r)).ToArray();
    }

    /// <summary>
    /// This type is internal in this stub, so callers can get one back from an overlay or FromNts
    /// but cannot construct or name it, unlike DotSpatial's public GeometryCollection.
    /// </summary>
    internal class GeometryCollection : Geometry
    {
        internal GeometryCollection(N.GeometryCollection g) : base(g) { }
    }

    public class MultiLineString : Geometry
    {
        internal MultiLineString(N.MultiLineString m) : base(m) { }
        public MultiLineString(IBasicLineString[] lineStrings)
            : base(Factory.CreateMultiLineString(lineStrings.Select(l => (N.LineString)ToNts(l)).ToArray())) { }
    }

    public class MultiPolygon : Geometry
    {
        internal MultiPolygon(N.MultiPolygon m) : base(m) { }
        public MultiPolygon(Polygon[] polygons)
            : base(Factory.CreateMultiPolygon(polygons.Select(p => (N.Polygon)p.Inner).ToArray())) { }
    }
}
