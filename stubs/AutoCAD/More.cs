// Stands in for further AutoCAD types the MELROVAN plug-in calls: 2D and mesh polylines, viewports, layouts, linetypes, transparency, WBLOCK, handles, LISP data types, progress meter, Ge curves.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using NetTopologySuite.Geometries;
using NtsGeometry = NetTopologySuite.Geometries.Geometry;
using AcException = Autodesk.AutoCAD.Runtime.Exception;

namespace Autodesk.AutoCAD.Runtime
{
    /// <summary>The status-bar progress meter; progress goes to standard output every tenth of the way.</summary>
    public class ProgressMeter : IDisposable
    {
        int limit, pos; string text = "";
        public void Start(string displayString) { text = displayString ?? ""; pos = 0; Autodesk.AutoCAD.Host.Session.Current.Write("\n" + text); }
        public void SetLimit(int max) { limit = max; }
        /// <summary>
        /// This only counts steps. Nothing is shown after Start's text, whereas AutoCAD advances
        /// its status-bar meter here.
        /// </summary>
        public void MeterProgress() { pos++; }
        public void Stop() { }
        public void Dispose() { }
    }

    public abstract class DisposableWrapper : IDisposable
    {
        public virtual void Dispose() { }
    }
}

namespace Autodesk.AutoCAD.Geometry
{
    public class CircularArc2d
    {
        internal CircularArc2d(Point2d center, double radius, double startAngle, double endAngle, bool clockWise)
        { Center = center; Radius = radius; StartAngle = startAngle; EndAngle = endAngle; IsClockWise = clockWise; }
        public Point2d Center { get; }
        public double Radius { get; }
        public double StartAngle { get; }
        public double EndAngle { get; }
        public bool IsClockWise { get; }
        public Point2d StartPoint => IsClockWise ? At(EndAngle) : At(StartAngle);
        public Point2d EndPoint => IsClockWise ? At(StartAngle) : At(EndAngle);
        /// <summary>The parameter range: the swept angle from 0.</summary>
        public Interval GetInterval() => new Interval(0, EndAngle - StartAngle, 1e-10);
        /// <summary>numSample points spread evenly from the start point to the end point.</summary>
        public Point2d[] GetSamplePoints(int numSample)
        {
            int n = Math.Max(2, numSample); var r = new Point2d[n];
            double sweep = EndAngle - StartAngle;
            for (int i = 0; i < n; i++) r[i] = IsClockWise ? At(EndAngle - sweep * i / (n - 1)) : At(StartAngle + sweep * i / (n - 1));
            return r;
        }
        Point2d At(double a) => new Point2d(Center.X + Radius * Math.Cos(a), Center.Y + Radius * Math.Sin(a));
    }

    public class Interval
    {
        /// <summary>
        /// The tolerance is not stored, unlike AutoCAD's Interval, which keeps it.
        /// </summary>
        public Interval(double lowerBound, double upperBound, double tolerance) { LowerBound = lowerBound; UpperBound = upperBound; }
        public double LowerBound { get; }
        public double UpperBound { get; }
        public double Length => UpperBound - LowerBound;
    }

    public class PointOnCurve3d
    {
        internal PointOnCurve3d(Point3d p, double param) { Point = p; Parameter = param; }
        public Point3d Point { get; }
        public double Parameter { get; }
    }

    public abstract class Curve3d
    {
        internal abstract Point3d A { get; }
        internal abstract Point3d B { get; }
        /// <summary>The pair of closest points between two straight curves: this one's first.</summary>
        public PointOnCurve3d[] GetClosestPointTo(Curve3d curve3d)
        {
            Point3d p1 = A, q1 = B, p2 = curve3d.A, q2 = curve3d.B;
            Vector3d d1 = q1 - p1, d2 = q2 - p2, r = p1 - p2;
            double a = d1.DotProduct(d1), e = d2.DotProduct(d2), f = d2.DotProduct(r), s, t;
            if (a <= 1e-18 && e <= 1e-18) { s = t = 0; }
            else if (a <= 1e-18) { s = 0; t = Math.Max(0, Math.Min(1, f / e)); }
            else
            {
                double c = d1.DotProduct(r);
                if (e <= 1e-18) { t = 0; s = Math.Max(0, Math.Min(1, -c / a)); }
                else
                {
                    double b = d1.DotProduct(d2), den = a * e - b * b;
                    s = den != 0 ? Math.Max(0, Math.Min(1, (b * f - c * e) / den)) : 0;
                    t = (b * s + f) / e;
                    if (t < 0) { t = 0; s = Math.Max(0, Math.Min(1, -c / a)); }
                    else if (t > 1) { t = 1; s = Math.Max(0, Math.Min(1, (b - c) / a)); }
                }
            }
            return new[] { new PointOnCurve3d(p1 + d1 * s, s), new PointOnCurve3d(p2 + d2 * t, t) };
        }
    }

    public class LineSegment3d : Curve3d
    {
        public LineSegment3d(Point3d startPoint, Point3d endPoint) { StartPoint = startPoint; EndPoint = endPoint; }
        public Point3d StartPoint { get; }
        public Point3d EndPoint { get; }
        internal override Point3d A => StartPoint;
        internal override Point3d B => EndPoint;
    }
}

namespace Autodesk.AutoCAD.Colors
{
    public struct Transparency
    {
        public Transparency(byte alpha) { Alpha = alpha; }
        public byte Alpha { get; }
    }
}

namespace Autodesk.AutoCAD.DatabaseServices
{
    public enum SegmentType { Line = 0, Arc = 1, Coincident = 2, Point = 3, Empty = 4 }
    public enum DuplicateRecordCloning { NotApplicable = 0, Ignore = 1, Replace = 2, Xref = 3, MangleName = 4, Merge = 5 }
}

namespace Autodesk.AutoCAD.Runtime
{
    public enum LispDataType
    {
        None = 5000, Double = 5001, Point2d = 5002, Int16 = 5003, Angle = 5004, Text = 5005, ObjectId = 5006, SelectionSet = 5007,
        Orientation = 5008, Point3d = 5009, Int32 = 5010, Void = 5014, ListBegin = 5016, ListEnd = 5017, DottedPair = 5018, Nil = 5019, T_atom = 5021
    }
}

namespace Autodesk.AutoCAD.DatabaseServices
{

    public static class HostApplicationServices
    {
        public static Database WorkingDatabase
        {
            get => Database.Working ?? Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument?.Database;
            set => Database.Working = value;
        }
    }

    public static class RXObject
    {
        public static RXClass GetClass(Type type) => RXClass.GetClass(type);
    }

    public class IdPair
    {
        internal IdPair(ObjectId k, ObjectId v) { Key = k; Value = v; }
        public ObjectId Key { get; }
        public ObjectId Value { get; }
    }
    public class IdMapping : IEnumerable, IDisposable
    {
        internal readonly List<IdPair> pairs = new List<IdPair>();
        public IEnumerator GetEnumerator() => pairs.GetEnumerator();
        public void Dispose() { }
    }

    public class LinetypeTableRecord : SymbolTableRecord { internal const string Dxf = "LTYPE"; }

    /// <summary>The tiled viewports of model space; the stand-in's drawing has one, "*Active".</summary>
    public class ViewportTable : SymbolTable
    {
        internal const string Dxf = "VPORT_TABLE";
        internal static ObjectId Active(Database db)
        {
            var t = db.ViewportTableObj;
            ObjectId id = t.Find("*Active");
            if (id.IsNull) { var r = new ViewportTableRecord { name = "*Active" }; id = t.Add(r); r.writeOpen = false; }
            return id;
        }
    }
    public class ViewportTableRecord : AbstractViewTableRecord
    {
        internal const string Dxf = "VPORT";
        /// <summary>The CVPORT number: 2 for the single tiled viewport.</summary>
        public int Number => 2;
    }

    /// <summary>A 2D (old-style) polyline: its vertices are Vertex2d objects it owns.</summary>
    public class Polyline2d : Curve, IEnumerable
    {
        internal const string Dxf = "POLYLINE";
        internal List<ObjectId> vertexIds = new List<ObjectId>();
        internal bool closed; internal double elevation;
        public Polyline2d() { }
        public override bool Closed { get => closed; set => closed = value; }
        public double Elevation { get => elevation; set => elevation = value; }
        public double Length => TotalLength;
        internal List<Vertex2d> Vs() => vertexIds.Where(i => !i.IsErased).Select(i => (Vertex2d)i.Obj).ToList();
        public ObjectId AppendVertex(Vertex2d vertex)
        {
            if (db == null) throw new AcException(ErrorStatus.NotInDatabase);
            db.Register(vertex, this);
            vertexIds.Add(vertex.ObjectId);
            db.TransactionManager.Created(vertex);
            return vertex.ObjectId;
        }
        public IEnumerator GetEnumerator() => vertexIds.Where(i => !i.IsErased).ToList().GetEnumerator();
        internal override List<Seg> Segs()
        {
            var v = Vs(); var s = new List<Seg>();
            Point3d P(Vertex2d x) => new Point3d(x.position.X, x.position.Y, elevation);
            for (int i = 0; i < v.Count - 1; i++) s.Add(new Seg(P(v[i]), P(v[i + 1]), v[i].bulge));
            if (closed && v.Count > 2) s.Add(new Seg(P(v[v.Count - 1]), P(v[0]), v[v.Count - 1].bulge));
            if (v.Count == 1) s.Add(new Seg(P(v[0]), P(v[0])));
            return s;
        }
        internal override void Transform(Matrix3d m) { foreach (var i in vertexIds) ((Vertex2d)i.Obj).Transform(m); }
        internal override string Describe() => "closed=" + (closed ? 1 : 0) + " vertices=" + Vs().Count + " length=" + F(Length);
    }
    public class Vertex2d : Entity
    {
        internal const string Dxf = "VERTEX";
        internal Point3d position; internal double bulge;
        public Vertex2d() { }
        /// <summary>
        /// startWidth, endWidth and tangent are dropped, so a vertex has no widths here, whereas
        /// AutoCAD's Vertex2d keeps them.
        /// </summary>
        public Vertex2d(Point3d position, double bulge, double startWidth, double endWidth, double tangent) { this.position = position; this.bulge = bulge; }
        public Point3d Position { get => position; set => position = value; }
        public double Bulge { get => bulge; set => bulge = value; }
        internal override List<Point3d> ExtentPoints() => new List<Point3d> { position };
        internal override void Transform(Matrix3d m) { position = m.Apply(position); }
        internal override NtsGeometry Shape(GeometryFactory gf) => gf.CreatePoint(new Coordinate(position.X, position.Y));
        internal override string Describe() => F(position);
    }

    /// <summary>A polyface mesh: vertices, then faces naming them by 1-based index.</summary>
    public class PolyFaceMesh : Entity, IEnumerable
    {
        internal const string Dxf = "POLYLINE";
        internal List<ObjectId> children = new List<ObjectId>();
        public PolyFaceMesh() { }
        ObjectId Own(Entity e)
        {
            if (db == null) throw new AcException(ErrorStatus.NotInDatabase);
            db.Register(e, this); children.Add(e.ObjectId); db.TransactionManager.Created(e);
            return e.ObjectId;
        }
        public ObjectId AppendVertex(PolyFaceMeshVertex vertex) => Own(vertex);
        public ObjectId AppendFaceRecord(FaceRecord face) => Own(face);
        internal List<Point3d> Vertices() => children.Where(i => !i.IsErased).Select(i => i.Obj).OfType<PolyFaceMeshVertex>().Select(v => v.position).ToList();
        internal List<FaceRecord> Faces() => children.Where(i => !i.IsErased).Select(i => i.Obj).OfType<FaceRecord>().ToList();
        public IEnumerator GetEnumerator() => children.Where(i => !i.IsErased).ToList().GetEnumerator();
        internal override List<Point3d> ExtentPoints() => Vertices();
        internal override void Transform(Matrix3d m) { foreach (var i in children) if (i.Obj is PolyFaceMeshVertex v) v.Transform(m); }
        internal override NtsGeometry Shape(GeometryFactory gf)
        {
            var v = Vertices();
            var polys = Faces().Select(f => f.idx.Where(k => k != 0).Select(k => Math.Abs((int)k) - 1).Where(k => k < v.Count).Select(k => new Coordinate(v[k].X, v[k].Y)).ToList())
                .Where(c => c.Count >= 3).Select(c => { c.Add(c[0]); return (NtsGeometry)gf.CreatePolygon(c.ToArray()); }).ToList();
            return polys.Count == 0 ? (NtsGeometry)gf.CreateMultiPointFromCoords(v.Select(p => new Coordinate(p.X, p.Y)).ToArray()) : gf.BuildGeometry(polys);
        }
        internal override string Describe() => "vertices=" + Vertices().Count + " faces=" + Faces().Count;
    }
    public class PolyFaceMeshVertex : Entity
    {
        internal const string Dxf = "VERTEX";
        internal Point3d position;
        public PolyFaceMeshVertex() { }
        public PolyFaceMeshVertex(Point3d position) { this.position = position; }
        public Point3d Position { get => position; set => position = value; }
        internal override List<Point3d> ExtentPoints() => new List<Point3d> { position };
        internal override void Transform(Matrix3d m) { position = m.Apply(position); }
        internal override NtsGeometry Shape(GeometryFactory gf) => gf.CreatePoint(new Coordinate(position.X, position.Y));
        internal override string Describe() => F(position);
    }
    public class FaceRecord : Entity
    {
        internal const string Dxf = "VERTEX";
        internal short[] idx = new short[4];
        public FaceRecord() { }
        public FaceRecord(short vertexIndex1, short vertexIndex2, short vertexIndex3, short vertexIndex4) { idx = new[] { vertexIndex1, vertexIndex2, vertexIndex3, vertexIndex4 }; }
        public short GetVertexAt(int faceIndex) => idx[faceIndex];
        internal override List<Point3d> ExtentPoints() => new List<Point3d>();
        internal override void Transform(Matrix3d m) { }
        internal override NtsGeometry Shape(GeometryFactory gf) => gf.CreatePoint();
        internal override string Describe() => string.Join(",", idx);
    }

    /// <summary>Layouts by name; the stand-in keeps the current one's name.</summary>
    public partial class LayoutManager
    {
        public static LayoutManager Current { get; } = new LayoutManager();
        string current = "Model";
        public string CurrentLayout
        {
            get => current;
            set
            {
                var db = HostApplicationServices.WorkingDatabase;
                bool model = (value ?? "Model").Equals("Model", StringComparison.OrdinalIgnoreCase);
                if (db != null && !model) Activate(db, value);
                current = value ?? "Model"; if (db != null) db.TileMode = model;
            }
        }
    }

    public partial class Database
    {
        internal ViewportTable viewportTableObj;
        internal ViewportTable ViewportTableObj { get { if (viewportTableObj == null) { viewportTableObj = new ViewportTable(); Register(viewportTableObj, null); viewportTableObj.writeOpen = false; } return viewportTableObj; } }
        public ObjectId ViewportTableId => ViewportTableObj.ObjectId;
        public bool TileMode { get; set; } = true;
        /// <summary>The next handle the drawing will give.</summary>
        public Handle Handseed => new Handle(objects.Count == 0 ? 1 : objects.Keys.Max() + 1);
        public bool TryGetObjectId(Handle handle, out ObjectId id)
        {
            id = objects.TryGetValue(handle.Value, out DBObject o) ? o.ObjectId : ObjectId.Null;
            return !id.IsNull;
        }
        internal Autodesk.AutoCAD.LayerManager.LayerFilterTree layerFilters;
        public Autodesk.AutoCAD.LayerManager.LayerFilterTree LayerFilters
        {
            get => layerFilters ?? (layerFilters = new Autodesk.AutoCAD.LayerManager.LayerFilterTree(new Autodesk.AutoCAD.LayerManager.LayerFilter { Name = "All" }, null));
            set => layerFilters = value;
        }

        /// <summary>Copies entities into another drawing's model space (with their layers), moved so basePoint lands on the origin.</summary>
        public void Wblock(Database outputDatabase, ObjectIdCollection outObjIds, Point3d basePoint, DuplicateRecordCloning cloning)
        {
            var ms = (BlockTableRecord)outputDatabase.BlockTableObj[BlockTableRecord.ModelSpace].Obj;
            var move = Matrix3d.Displacement(Point3d.Origin - basePoint);
            foreach (ObjectId id in outObjIds)
            {
                if (!(id.Obj is Entity e) || id.IsErased) continue;
                CopyLayer(outputDatabase, e.Layer);
                var c = (Entity)e.Clone();
                // The clone's database is cleared so that AppendEntity registers it as a new
                // object of the target drawing.
                c.db = null;
                c.Transform(move);
                ms.AppendEntity(c);
            }
        }

        /// <summary>Copies objects into an owner block of this or another drawing (their layers come along), recording each source and copy.</summary>
        public void WblockCloneObjects(ObjectIdCollection identifiers, ObjectId id, IdMapping mapping, DuplicateRecordCloning cloning, bool deferTranslation)
        {
            var owner = (BlockTableRecord)id.Obj;
            foreach (ObjectId src in identifiers)
            {
                if (!(src.Obj is Entity e) || src.IsErased) continue;
                CopyLayer(owner.db, e.Layer);
                var c = (Entity)e.Clone();
                c.db = null;
                owner.AppendEntity(c);
                mapping?.pairs.Add(new IdPair(src, c.ObjectId));
            }
        }

        void CopyLayer(Database to, string layer)
        {
            // An existing layer of that name is never overwritten, whatever cloning mode the
            // caller asked for.
            if (to.LayerTableObj.Has(layer)) return;
            ObjectId lid = LayerId(layer);
            // A layer missing from the source drawing is created in the target with only its name.
            var rec = lid.IsNull ? new LayerTableRecord { name = layer } : (LayerTableRecord)((LayerTableRecord)lid.Obj).Snapshot();
            to.LayerTableObj.Add(rec);
            to.TransactionManager.Created(rec);
        }
    }
}

namespace Autodesk.AutoCAD.DatabaseServices
{
    public class LinetypeTable : SymbolTable { internal const string Dxf = "LTYPE_TABLE"; }
    public partial class Database
    {
        internal LinetypeTable linetypeTableObj;
        internal LinetypeTable LinetypeTableObj { get { if (linetypeTableObj == null) { linetypeTableObj = new LinetypeTable(); Register(linetypeTableObj, null); linetypeTableObj.writeOpen = false; } return linetypeTableObj; } }
        public ObjectId LinetypeTableId => LinetypeTableObj.ObjectId;
    }
}
