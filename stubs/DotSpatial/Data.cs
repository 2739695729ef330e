// Stand-in for DotSpatial.Data (not served by NuGet): feature sets with an attribute DataTable, shapefiles (.shp/.shx/.dbf/.prj) read and written through NetTopologySuite.IO.Esri.Shapefile.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using DotSpatial.Projections;
using DotSpatial.Topology;
using NetTopologySuite.IO.Esri;
using NetTopologySuite.IO.Esri.Dbf.Fields;
using NetTopologySuite.IO.Esri.Shapefiles.Readers;
using NetTopologySuite.IO.Esri.Shapefiles.Writers;
using N = NetTopologySuite.Geometries;

namespace DotSpatial.Data
{
    /// <summary>
    /// Keeps features in memory over NetTopologySuite geometries, where each feature is tied to one
    /// row of an attribute DataTable, and reads and writes them as shapefiles through
    /// NetTopologySuite.IO.Esri. Open maps the reader's shape type to a FeatureType and each dbf
    /// field to a column type, skips deleted records, turns a multi-polygon or multi-line holding
    /// one member into that single member, and adds each record with AddFeature. AddFeature gives
    /// every new feature a fresh table row and clears the cached ShapeIndices, so
    /// InitializeVertices rebuilds the shared x,y array, Z and part ranges the next time
    /// ShapeIndices or Z is read. SaveAs cuts column names to ten characters, numbering duplicates,
    /// picks a dbf field type per column, and writes any feature whose type differs or whose
    /// geometry is empty as an empty shape.
    /// </summary>
    public enum CoordinateType { Regular, Z }

    public interface ICancelProgressHandler
    {
        bool Cancel { get; }
        void Progress(string key, int percent, string message);
    }

    /// <summary>A rectangle to search features with.</summary>
    public class Extent
    {
        public double MinX { get; }
        public double MinY { get; }
        public double MaxX { get; }
        public double MaxY { get; }

        internal Extent(double minX, double minY, double maxX, double maxY)
        {
            MinX = minX; MinY = minY; MaxX = maxX; MaxY = maxY;
        }
    }

    public static class EnvelopeExt
    {
        public static Extent ToExtent(this IEnvelope envelope) => new Extent(envelope.MinX, envelope.MinY, envelope.MaxX, envelope.MaxY);
    }

    public struct Vertex
    {
        public double X { get; }
        public double Y { get; }
        internal Vertex(double x, double y) { X = x; Y = y; }
    }

    public class Segment
    {
        public Vertex P1 { get; }
        public Vertex P2 { get; }
        internal Segment(Vertex p1, Vertex p2) { P1 = p1; P2 = p2; }
    }

    /// <summary>
    /// One part (ring, line or points) of a shape. Vertices is the feature set's whole x,y array;
    /// the part's own vertices are NumVertices pairs from StartIndex on.
    /// </summary>
    public class PartRange
    {
        public double[] Vertices { get; }
        public int StartIndex { get; }
        public int NumVertices { get; }

        internal PartRange(double[] vertices, int startIndex, int numVertices)
        {
            Vertices = vertices; StartIndex = startIndex; NumVertices = numVertices;
        }

        public IEnumerable<Segment> Segments
        {
            get
            {
                for (int i = StartIndex; i < StartIndex + NumVertices - 1; i++)
                    yield return new Segment(new Vertex(Vertices[2 * i], Vertices[2 * i + 1]), new Vertex(Vertices[2 * i + 2], Vertices[2 * i + 3]));
            }
        }
    }

    public class ShapeRange
    {
        public List<PartRange> Parts { get; } = new List<PartRange>();
    }

    public interface IFeature
    {
        IBasicGeometry BasicGeometry { get; }
        DataRow DataRow { get; }
        IFeatureSet ParentFeatureSet { get; }
        int Fid { get; }
        FeatureType FeatureType { get; }
        string GeometryType { get; }
        IList<Coordinate> Coordinates { get; }
        int NumGeometries { get; }
        IBasicGeometry GetBasicGeometryN(int index);
        IEnvelope Envelope { get; }
        void CopyAttributes(IFeature source);
        IFeature Buffer(double distance);
    }

    internal class Feature : IFeature
    {
        internal Feature(IBasicGeometry geometry) { BasicGeometry = geometry; }

        public IBasicGeometry BasicGeometry { get; internal set; }
        public DataRow DataRow { get; internal set; }
        public IFeatureSet ParentFeatureSet { get; internal set; }
        public int Fid { get; internal set; }
        public FeatureType FeatureType => BasicGeometry.FeatureType;
        public string GeometryType => BasicGeometry.GeometryType;
        public IList<Coordinate> Coordinates => BasicGeometry.Coordinates;
        public int NumGeometries => BasicGeometry.NumGeometries;
        public IBasicGeometry GetBasicGeometryN(int index) => BasicGeometry.GetBasicGeometryN(index);
        public IEnvelope Envelope => BasicGeometry.Envelope;
        public IFeature Buffer(double distance) => FeatureExt.Buffer(this, distance);

        /// <summary>Copies the values of the source's columns that this feature's table also has.</summary>
        public void CopyAttributes(IFeature source)
        {
            if (DataRow == null || source.DataRow == null)
                return;
            foreach (DataColumn column in DataRow.Table.Columns)
                if (source.DataRow.Table.Columns.Contains(column.ColumnName))
                    DataRow[column.ColumnName] = source.DataRow[column.ColumnName];
        }
    }

    /// <summary>
    /// Geometry operations on features. Overlays (Intersection, Difference, Union) give a new
    /// feature without attributes, or null when nothing is left.
    /// </summary>
    public static class FeatureExt
    {
        private static IGeometry G(IFeature feature) => (IGeometry)feature.BasicGeometry;

        private static IFeature Result(IGeometry geometry) => geometry.NumGeometries == 0 ? null : new Feature(geometry);

        public static double Area(this IFeature self) => G(self).Area;
        public static IFeature Intersection(this IFeature self, IFeature other) => Result(G(self).Intersection(G(other)));
        public static IFeature Difference(this IFeature self, IFeature other) => Result(G(self).Difference(G(other)));
        public static IFeature Union(this IFeature self, IFeature other) => Result(G(self).Union(G(other)));
        public static IFeature Buffer(this IFeature self, double distance) => new Feature(G(self).Buffer(distance));
        public static bool Intersects(this IFeature self, IFeature other) => G(self).Intersects(G(other));
        public static bool Overlaps(this IFeature self, IFeature other) => G(self).Overlaps(G(other));
        public static bool Contains(this IFeature self, IFeature other) => G(self).Contains(G(other));
        public static bool Covers(this IFeature self, IFeature other) => Geometry.ToNts(self.BasicGeometry).Covers(Geometry.ToNts(other.BasicGeometry));
        public static bool CoveredBy(this IFeature self, IFeature other) => Geometry.ToNts(self.BasicGeometry).CoveredBy(Geometry.ToNts(other.BasicGeometry));
    }

    public interface IFeatureSet : IDisposable
    {
        FeatureType FeatureType { get; }
        CoordinateType CoordinateType { get; set; }
        List<IFeature> Features { get; }
        DataTable DataTable { get; set; }
        List<ShapeRange> ShapeIndices { get; }
        double[] Z { get; }
        ProjectionInfo Projection { get; set; }
        string ProjectionString { get; }
        IFeature GetFeature(int index);
        DataColumn[] GetColumns();
        IFeature AddFeature(IBasicGeometry geometry);
        IFeature AddFeature(IFeature feature);
        void CopyTableSchema(IFeatureSet source);
        List<IFeature> Select(Extent region);
        IFeatureSet Buffer(double distance, bool copyAttributes);
        void Reproject(ProjectionInfo targetProjection);
        void InitializeVertices();
        void SaveAs(string fileName, bool overwrite);
        void Close();
    }

    /// <summary>
    /// Features in memory, each with its row of DataTable (feature i has row i). ShapeIndices,
    /// the vertex array and Z are built from the features when first asked for after a change.
    /// </summary>
    public class FeatureSet : IFeatureSet
    {
        private DataTable _dataTable = new DataTable();
        private ProjectionInfo _projection;
        private string _projectionString;
        private List<ShapeRange> _shapeIndices;
        private double[] _z;

        public FeatureSet() : this(FeatureType.Unspecified) { }

        public FeatureSet(FeatureType featureType)
        {
            FeatureType = featureType;
        }

        public FeatureType FeatureType { get; private set; }
        public CoordinateType CoordinateType { get; set; }
        public List<IFeature> Features { get; } = new List<IFeature>();

        /// <summary>Setting a table gives feature i the table's row i.</summary>
        public DataTable DataTable
        {
            get { return _dataTable; }
            set
            {
                _dataTable = value;
                for (int i = 0; i < Features.Count; i++)
                    ((Feature)Features[i]).DataRow = i < value.Rows.Count ? value.Rows[i] : null;
            }
        }

        public ProjectionInfo Projection
        {
            get { return _projection; }
            set { _projection = value; _projectionString = null; }
        }

        /// <summary>The .prj text the set was opened with, else the WKT of Projection.</summary>
        public string ProjectionString => _projectionString ?? _projection?.Wkt;

        public List<ShapeRange> ShapeIndices
        {
            get
            {
                if (_shapeIndices == null)
                    InitializeVertices();
                return _shapeIndices;
            }
        }

        public double[] Z
        {
            get
            {
                if (_shapeIndices == null)
                    InitializeVertices();
                return _z;
            }
        }

        public IFeature GetFeature(int index) => Features[index];

        /// <summary>Copies of the columns (name, type, caption), detached from the table.</summary>
        public DataColumn[] GetColumns() =>
            DataTable.Columns.Cast<DataColumn>().Select(c => new DataColumn(c.ColumnName, c.DataType) { Caption = c.Caption }).ToArray();

        public IFeature AddFeature(IBasicGeometry geometry)
        {
            if (FeatureType == FeatureType.Unspecified)
                FeatureType = geometry.FeatureType;
            DataRow row = DataTable.NewRow();
            DataTable.Rows.Add(row);
            var feature = new Feature(geometry) { ParentFeatureSet = this, DataRow = row, Fid = Features.Count };
            Features.Add(feature);
            _shapeIndices = null;
            return feature;
        }

        public IFeature AddFeature(IFeature feature)
        {
            IFeature added = AddFeature(feature.BasicGeometry);
            added.CopyAttributes(feature);
            return added;
        }

        /// <summary>Adds the source's columns this table lacks.</summary>
        public void CopyTableSchema(IFeatureSet source)
        {
            foreach (DataColumn column in source.DataTable.Columns)
                if (!DataTable.Columns.Contains(column.ColumnName))
                    DataTable.Columns.Add(new DataColumn(column.ColumnName, column.DataType) { Caption = column.Caption });
        }

        /// <summary>Features whose envelope meets the region.</summary>
        public List<IFeature> Select(Extent region)
        {
            var box = new N.Envelope(region.MinX, region.MaxX, region.MinY, region.MaxY);
            return Features.Where(f => Geometry.ToNts(f.BasicGeometry).EnvelopeInternal.Intersects(box)).ToList();
        }

        public IFeatureSet Buffer(double distance, bool copyAttributes)
        {
            var result = new FeatureSet(FeatureType.Polygon) { Projection = Projection };
            if (copyAttributes)
                result.CopyTableSchema(this);
            foreach (IFeature feature in Features)
            {
                IFeature added = result.AddFeature(((IGeometry)feature.BasicGeometry).Buffer(distance));
                if (copyAttributes)
                    added.CopyAttributes(feature);
            }
            return result;
        }

        /// <summary>Reprojects every feature from Projection to the target, which becomes Projection. Without a Projection nothing changes.</summary>
        public void Reproject(ProjectionInfo targetProjection)
        {
            if (Projection == null)
                return;
            var filter = new TransformFilter(ProjectionInfo.Transform(Projection, targetProjection));
            foreach (Feature feature in Features)
            {
                N.Geometry geometry = Geometry.ToNts(feature.BasicGeometry).Copy();
                geometry.Apply(filter);
                geometry.GeometryChanged();
                feature.BasicGeometry = Geometry.FromNts(geometry);
            }
            Projection = targetProjection;
            _shapeIndices = null;
        }

        private class TransformFilter : N.ICoordinateSequenceFilter
        {
            private readonly ProjNet.CoordinateSystems.Transformations.MathTransform _transform;
            internal TransformFilter(ProjNet.CoordinateSystems.Transformations.MathTransform transform) { _transform = transform; }
            public bool Done => false;
            public bool GeometryChanged => true;
            public void Filter(N.CoordinateSequence seq, int i)
            {
                double[] result = _transform.Transform(new[] { seq.GetX(i), seq.GetY(i) });
                seq.SetX(i, result[0]);
                seq.SetY(i, result[1]);
            }
        }

        /// <summary>Builds ShapeIndices, the x,y vertex array shared by every part, and Z (0 where a vertex has none).</summary>
        public void InitializeVertices()
        {
            var xy = new List<double>();
            var z = new List<double>();
            var parts = new List<List<int[]>>();
            foreach (IFeature feature in Features)
            {
                var shapeParts = new List<int[]>();
                foreach (N.Geometry part in Parts(Geometry.ToNts(feature.BasicGeometry)))
                {
                    shapeParts.Add(new[] { xy.Count / 2, part.NumPoints });
                    foreach (N.Coordinate c in part.Coordinates)
                    {
                        xy.Add(c.X);
                        xy.Add(c.Y);
                        z.Add(double.IsNaN(c.Z) ? 0 : c.Z);
                    }
                }
                parts.Add(shapeParts);
            }
            double[] vertices = xy.ToArray();
            _z = z.ToArray();
            _shapeIndices = new List<ShapeRange>();
            foreach (var shapeParts in parts)
            {
                var shape = new ShapeRange();
                foreach (int[] p in shapeParts)
                    shape.Parts.Add(new PartRange(vertices, p[0], p[1]));
                _shapeIndices.Add(shape);
            }
        }

        private static IEnumerable<N.Geometry> Parts(N.Geometry geometry)
        {
            if (geometry.IsEmpty)
                yield break;
            if (geometry is N.Polygon polygon)
            {
                yield return polygon.ExteriorRing;
                foreach (N.LineString hole in polygon.InteriorRings)
                    yield return hole;
            }
            else if (geometry is N.GeometryCollection collection)
            {
                for (int i = 0; i < collection.NumGeometries; i++)
                    foreach (N.Geometry part in Parts(collection.GetGeometryN(i)))
                        yield return part;
            }
            else
                yield return geometry;
        }

        public static IFeatureSet Open(string fileName)
        {
            var fs = new FeatureSet();
            using (ShapefileReader reader = Shapefile.OpenRead(fileName, new ShapefileReaderOptions { GeometryBuilderMode = GeometryBuilderMode.IgnoreInvalidShapes }))
            {
                switch (reader.ShapeType)
                {
                    case ShapeType.Point: case ShapeType.PointM: case ShapeType.PointZM: fs.FeatureType = FeatureType.Point; break;
                    case ShapeType.MultiPoint: case ShapeType.MultiPointM: case ShapeType.MultiPointZM: fs.FeatureType = FeatureType.MultiPoint; break;
                    case ShapeType.PolyLine: case ShapeType.PolyLineM: case ShapeType.PolyLineZM: fs.FeatureType = FeatureType.Line; break;
                    case ShapeType.Polygon: case ShapeType.PolygonM: case ShapeType.PolygonZM: fs.FeatureType = FeatureType.Polygon; break;
                }
                if (reader.ShapeType == ShapeType.PointZM || reader.ShapeType == ShapeType.MultiPointZM ||
                    reader.ShapeType == ShapeType.PolyLineZM || reader.ShapeType == ShapeType.PolygonZM)
                    fs.CoordinateType = CoordinateType.Z;

                var types = new List<Type>();
                for (int i = 0; i < reader.Fields.Count; i++)
                {
                    DbfField field = reader.Fields[i];
                    Type type = field is DbfCharacterField ? typeof(string)
                        : field is DbfNumericInt32Field ? typeof(int)
                        : field is DbfNumericInt64Field ? typeof(long)
                        : field is DbfLogicalField ? typeof(bool)
                        : field is DbfDateField ? typeof(DateTime)
                        : typeof(double);
                    types.Add(type);
                    fs.DataTable.Columns.Add(field.Name, type);
                }

                while (reader.Read(out bool deleted))
                {
                    if (deleted)
                        continue;
                    var values = new object[types.Count];
                    for (int i = 0; i < types.Count; i++)
                    {
                        object value = reader.Fields[i].Value;
                        values[i] = value == null ? DBNull.Value : Convert.ChangeType(value, types[i], CultureInfo.InvariantCulture);
                    }
                    N.Geometry geometry = reader.Geometry ?? Geometry.Factory.CreateGeometryCollection();
                    // Single-part shapes come as a Polygon or LineString, multi-part ones as a Multi*.
                    if ((geometry is N.MultiPolygon || geometry is N.MultiLineString) && geometry.NumGeometries == 1)
                        geometry = geometry.GetGeometryN(0);
                    fs.AddFeature(Geometry.FromNts(geometry)).DataRow.ItemArray = values;
                }

                if (!string.IsNullOrWhiteSpace(reader.Projection))
                {
                    try
                    {
                        fs.Projection = ProjectionInfo.FromEsriString(reader.Projection);
                    }
                    catch
                    {
                        // A .prj ProjNET cannot read leaves the set without Projection, but its text stays in ProjectionString.
                    }
                    fs._projectionString = reader.Projection;
                }
            }
            return fs;
        }

        /// <summary>Writes .shp, .shx, .dbf and, when Projection is set, .prj. A feature whose geometry does not fit the file's shape type is written as a null shape.</summary>
        public void SaveAs(string fileName, bool overwrite)
        {
            if (!overwrite && File.Exists(fileName))
                throw new IOException("File exists: " + fileName);
            // the folder of the file is made when missing, as DotSpatial's shapefile SaveAs does
            string folder = Path.GetDirectoryName(Path.GetFullPath(fileName));
            if (!Directory.Exists(folder)) Directory.CreateDirectory(folder);

            FeatureType type = FeatureType != FeatureType.Unspecified ? FeatureType : Features.Select(f => f.FeatureType).FirstOrDefault();
            bool z = CoordinateType == CoordinateType.Z;
            ShapeType shapeType;
            switch (type)
            {
                case FeatureType.Point: shapeType = z ? ShapeType.PointZM : ShapeType.Point; break;
                case FeatureType.MultiPoint: shapeType = z ? ShapeType.MultiPointZM : ShapeType.MultiPoint; break;
                case FeatureType.Line: shapeType = z ? ShapeType.PolyLineZM : ShapeType.PolyLine; break;
                case FeatureType.Polygon: shapeType = z ? ShapeType.PolygonZM : ShapeType.Polygon; break;
                default: throw new InvalidOperationException("Feature set has no feature type.");
            }

            var fields = new List<DbfField>();
            var types = new List<Type>();
            var names = new List<string>();
            foreach (DataColumn column in DataTable.Columns)
            {
                string name = column.ColumnName.Length > 10 ? column.ColumnName.Substring(0, 10) : column.ColumnName;
                for (int n = 1; names.Contains(name, StringComparer.OrdinalIgnoreCase); n++)
                    name = name.Substring(0, Math.Min(name.Length, 10 - n.ToString().Length)) + n;
                names.Add(name);
                Type t = column.DataType;
                if (t == typeof(bool)) { fields.AddLogicalField(name); types.Add(typeof(bool)); }
                else if (t == typeof(DateTime)) { fields.AddDateField(name); types.Add(typeof(DateTime)); }
                else if (t == typeof(int) || t == typeof(short) || t == typeof(byte) || t == typeof(sbyte) || t == typeof(ushort)) { fields.AddNumericInt32Field(name); types.Add(typeof(int)); }
                else if (t == typeof(long) || t == typeof(uint) || t == typeof(ulong)) { fields.AddNumericInt64Field(name); types.Add(typeof(long)); }
                else if (t == typeof(double) || t == typeof(float) || t == typeof(decimal)) { fields.AddNumericDoubleField(name); types.Add(typeof(double)); }
                else
                {
                    int length = DataTable.Rows.Cast<DataRow>().Select(r => Encoding.Default.GetByteCount(Convert.ToString(r[column], CultureInfo.InvariantCulture))).DefaultIfEmpty(1).Max();
                    fields.AddCharacterField(name, Math.Max(1, Math.Min(254, length)));
                    types.Add(typeof(string));
                }
            }

            N.GeometryFactory factory = Geometry.Factory;
            N.Geometry empty = type == FeatureType.Point ? factory.CreatePoint() : type == FeatureType.MultiPoint ? factory.CreateMultiPoint()
                : type == FeatureType.Line ? (N.Geometry)factory.CreateMultiLineString() : factory.CreateMultiPolygon();
            var options = new ShapefileWriterOptions(shapeType, fields.ToArray()) { Projection = Projection?.Wkt, Encoding = Encoding.Default };
            using (ShapefileWriter writer = Shapefile.OpenWrite(fileName, options))
            {
                foreach (IFeature feature in Features)
                {
                    N.Geometry geometry = Geometry.ToNts(feature.BasicGeometry);
                    bool fits = feature.FeatureType == type && !geometry.IsEmpty;
                    writer.Geometry = fits ? geometry : empty;
                    var values = new object[types.Count];
                    for (int i = 0; i < types.Count; i++)
                    {
                        object value = feature.DataRow?[i];
                        values[i] = value == null || value is DBNull ? null : Convert.ChangeType(value, types[i], CultureInfo.InvariantCulture);
                    }
                    if (values.Length > 0)
                        writer.Fields.SetValues(values);
                    writer.Write();
                }
            }
        }

        public void Close() { }

        public void Dispose()
        {
            Features.Clear();
            _shapeIndices = null;
        }
    }
}
