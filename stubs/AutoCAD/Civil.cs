// Stands in for Civil 3D's managed API (Autodesk.Civil, Autodesk.Aec): the civil document, TIN surfaces built from points by Delaunay triangulation, their analysis, boundaries, contours, watersheds and styles.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using Autodesk.Civil.DatabaseServices.Styles;
using NetTopologySuite.Geometries;
using NetTopologySuite.Triangulate;
using AcColor = Autodesk.AutoCAD.Colors.Color;
using AcEntity = Autodesk.AutoCAD.DatabaseServices.Entity;
using NtsGeometry = NetTopologySuite.Geometries.Geometry;

namespace Autodesk.Civil
{
    /// <summary>Outer, DataClip and Infinity keep what lies inside the boundary; Hide takes it away; Show puts hidden parts back.</summary>
    public enum SurfaceBoundaryType { Outer = 0, Hide = 1, Show = 2, DataClip = 3, Infinity = 4 }
    public enum SurfaceExtractionSettingsType { Plan = 0, Model = 1 }
    public enum SurfacePointOutputLocationsType { InsideRegion = 0, Grid = 1, Centroid = 2 }
    public enum KrigingSemivariogramType { Spherical = 0, Exponential = 1, Gaussian = 2, Linear = 3 }
    public enum WaterdropObjectType { Polyline2D = 0, Polyline3D = 1 }
}

namespace Autodesk.Civil.ApplicationServices
{
    public static class CivilApplication
    {
        static readonly ConditionalWeakTable<Database, CivilDocument> docs = new ConditionalWeakTable<Database, CivilDocument>();
        /// <summary>The civil document of the active drawing.</summary>
        public static CivilDocument ActiveDocument => GetCivilDocument(Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument?.Database);
        public static CivilDocument GetCivilDocument(Database db) => db == null ? null : docs.GetValue(db, d => new CivilDocument(d));
    }

    public class CivilDocument
    {
        internal readonly Database db;
        internal CivilDocument(Database d) { db = d; Styles = new StylesRoot(this); }
        /// <summary>The surfaces of model space, in the order they were made.</summary>
        public ObjectIdCollection GetSurfaceIds()
        {
            var ids = new ObjectIdCollection();
            foreach (var e in db.ModelSpaceEntities()) if (e is Surface) ids.Add(e.ObjectId);
            return ids;
        }
        public StylesRoot Styles { get; }
    }

    public class StylesRoot
    {
        internal StylesRoot(CivilDocument d) { SurfaceStyles = new SurfaceStyleCollection(d); }
        public SurfaceStyleCollection SurfaceStyles { get; }
    }

    public class SurfaceStyleCollection : IEnumerable
    {
        readonly CivilDocument doc;
        readonly List<ObjectId> styles = new List<ObjectId>();
        internal SurfaceStyleCollection(CivilDocument d) { doc = d; }
        List<ObjectId> Live { get { if (styles.Count == 0) Add("Standard"); styles.RemoveAll(i => i.IsErased); return styles; } }
        public int Count => Live.Count;
        public ObjectId this[int index] => Live[index];
        public ObjectId this[string name]
        {
            get
            {
                foreach (var id in Live) if (string.Equals(((SurfaceStyle)id.Obj).Name, name, StringComparison.OrdinalIgnoreCase)) return id;
                throw new ArgumentException("no surface style named " + name);
            }
        }
        public bool Contains(string name) => Live.Any(i => string.Equals(((SurfaceStyle)i.Obj).Name, name, StringComparison.OrdinalIgnoreCase));
        public ObjectId Add(string name)
        {
            if (styles.Count > 0 && Contains(name)) throw new ArgumentException("surface style already exists: " + name);
            var s = new SurfaceStyle { Name = name };
            doc.db.Register(s, doc.db.NamedObjects);
            s.writeOpen = false;
            styles.Add(s.ObjectId);
            return s.ObjectId;
        }
        public IEnumerator GetEnumerator() => Live.GetEnumerator();
    }
}

namespace Autodesk.Aec.DatabaseServices
{
    public abstract class Entity : AcEntity
    {
        internal ObjectId styleId;
        public ObjectId StyleId { get => styleId; set => styleId = value; }
    }
}

namespace Autodesk.Civil.DatabaseServices
{
    public abstract class Surface : Autodesk.Aec.DatabaseServices.Entity
    {
        public string Name { get; set; } = "";
        public abstract SurfaceAnalysis Analysis { get; }
        public string StyleName
        {
            get => styleId.IsNull ? "Standard" : ((SurfaceStyle)styleId.Obj).Name;
            set => styleId = CivilApplication.GetCivilDocument(db ?? Database.Working).Styles.SurfaceStyles[value];
        }
    }

    public sealed class SurfaceBuildOptions
    {
        public bool UseMaximumTriangleLength { get; set; }
        public double MaximumTriangleLength { get; set; }
    }

    public class GeneralSurfaceProperties
    {
        public double MinimumElevation { get; internal set; }
        public double MaximumElevation { get; internal set; }
        public double MeanElevation { get; internal set; }
        public int NumberOfPoints { get; internal set; }
    }

    public class TerrainSurfaceProperties
    {
        /// <summary>Area-weighted mean slope of the triangles, rise over run.</summary>
        public double MeanGradeOrSlope { get; internal set; }
        public double MinimumGradeOrSlope { get; internal set; }
        public double MaximumGradeOrSlope { get; internal set; }
    }

    public class SurfaceVolumeInfo
    {
        public double Cut { get; internal set; }
        public double Fill { get; internal set; }
        public double Net => Fill - Cut;
    }

    public class SurfaceBoundary
    {
        internal Polygon area; internal Autodesk.Civil.SurfaceBoundaryType type;
        public Autodesk.Civil.SurfaceBoundaryType BoundaryType => type;
    }

    public class SurfaceDefinitionBoundaries : IEnumerable
    {
        readonly TinSurface s;
        internal SurfaceDefinitionBoundaries(TinSurface surface) { s = surface; }
        public int Count => s.boundaries.Count;
        public SurfaceBoundary this[int index] => s.boundaries[index];
        /// <summary>Each closed curve becomes a boundary (its vertices, arcs taken as chords).</summary>
        public void AddBoundaries(ObjectIdCollection boundaryEntities, double midOrdinateDistance, Autodesk.Civil.SurfaceBoundaryType boundaryType, bool useNonDestructiveBreakline)
        {
            // midOrdinateDistance and useNonDestructiveBreakline are not read in this stub. Arcs
            // always become plain chords between vertices, and triangles a boundary crosses are
            // always cut along it (see TinMesh). Civil 3D uses the distance to split arcs into
            // chords. It cuts crossed triangles only when the breakline flag is true, and
            // otherwise keeps or drops them whole.
            foreach (ObjectId id in boundaryEntities)
            {
                var ring = TinSurface.RingOf(id.Obj as AcEntity);
                if (ring != null) s.boundaries.Add(new SurfaceBoundary { area = ring, type = boundaryType });
            }
            s.Dirty();
        }
        public void AddBoundaries(Point3dCollection points, double midOrdinateDistance, Autodesk.Civil.SurfaceBoundaryType boundaryType, bool useNonDestructiveBreakline)
        {
            var ring = TinSurface.RingOf(points.Cast<Point3d>().ToList());
            if (ring != null) { s.boundaries.Add(new SurfaceBoundary { area = ring, type = boundaryType }); s.Dirty(); }
        }
        public void AddBoundaries(Point2dCollection points, double midOrdinateDistance, Autodesk.Civil.SurfaceBoundaryType boundaryType, bool useNonDestructiveBreakline)
        {
            var ring = TinSurface.RingOf(points.Cast<Point2d>().Select(p => new Point3d(p.X, p.Y, 0)).ToList());
            if (ring != null) { s.boundaries.Add(new SurfaceBoundary { area = ring, type = boundaryType }); s.Dirty(); }
        }
        public void RemoveAt(int index) { s.boundaries.RemoveAt(index); s.Dirty(); }
        public IEnumerator GetEnumerator() => s.boundaries.GetEnumerator();
    }

    public class SurfaceAnalysis
    {
        internal SurfaceAnalysisElevationData[] elevations = new SurfaceAnalysisElevationData[0];
        internal SurfaceAnalysisSlopeData[] slopes = new SurfaceAnalysisSlopeData[0];
        internal SurfaceAnalysisSlopeArrowData[] arrows = new SurfaceAnalysisSlopeArrowData[0];
        [NonSerialized] internal TinSurface s;
        public SurfaceAnalysisElevationData[] GetElevationData() => (SurfaceAnalysisElevationData[])elevations.Clone();
        public void SetElevationData(SurfaceAnalysisElevationData[] data) { elevations = (SurfaceAnalysisElevationData[])data.Clone(); }
        public SurfaceAnalysisSlopeData[] GetSlopeData() => (SurfaceAnalysisSlopeData[])slopes.Clone();
        public void SetSlopeData(SurfaceAnalysisSlopeData[] data) { slopes = (SurfaceAnalysisSlopeData[])data.Clone(); }
        public SurfaceAnalysisSlopeArrowData[] GetSlopeArrowData() => (SurfaceAnalysisSlopeArrowData[])arrows.Clone();
        public void SetSlopeArrowData(SurfaceAnalysisSlopeArrowData[] data) { arrows = (SurfaceAnalysisSlopeArrowData[])data.Clone(); }

        /// <summary>The path a drop of water takes downhill from a point, drawn as a polyline in model space.</summary>
        public ObjectIdCollection CreateWaterdrop(Point2d location, Autodesk.Civil.WaterdropObjectType objectType) => s.Waterdrop(location, objectType);
    }

    public class AnalysisColorScheme
    {
        internal AnalysisColorScheme(AcColor c) { ColorValue = c.ColorValue; }
        public System.Drawing.Color ColorValue { get; }
    }

    public class SurfaceAnalysisElevationData
    {
        public SurfaceAnalysisElevationData(double minimumElevation, double maximumElevation, AcColor scheme) { MinimumElevation = minimumElevation; MaximumElevation = maximumElevation; color = scheme; }
        internal AcColor color;
        public double MinimumElevation { get; set; }
        public double MaximumElevation { get; set; }
        public AnalysisColorScheme Scheme => new AnalysisColorScheme(color);
    }
    public class SurfaceAnalysisSlopeData
    {
        public SurfaceAnalysisSlopeData(double minimumSlope, double maximumSlope, AcColor scheme) { MinimumSlope = minimumSlope; MaximumSlope = maximumSlope; color = scheme; }
        internal AcColor color;
        public double MinimumSlope { get; set; }
        public double MaximumSlope { get; set; }
        public AnalysisColorScheme Scheme => new AnalysisColorScheme(color);
    }
    public class SurfaceAnalysisSlopeArrowData
    {
        public SurfaceAnalysisSlopeArrowData(double minimumSlope, double maximumSlope, AcColor scheme) { MinimumSlope = minimumSlope; MaximumSlope = maximumSlope; color = scheme; }
        internal AcColor color;
        public double MinimumSlope { get; set; }
        public double MaximumSlope { get; set; }
        public AnalysisColorScheme Scheme => new AnalysisColorScheme(color);
    }

    public class SurfacePointOutputOptions
    {
        public Point3dCollection[] OutputRegions { get; set; }
        public Autodesk.Civil.SurfacePointOutputLocationsType OutputLocations { get; set; }
        public int RandomPointsNumber { get; set; }
        public double GridSpacingX { get; set; } = 10;
        public double GridSpacingY { get; set; } = 10;
    }

    public class KrigingMethodOptions
    {
        public Autodesk.Civil.KrigingSemivariogramType SemivariogramModel { get; set; }
        public TinSurfaceVertexCollection SampleVertices { get; set; }
        /// <summary>Nugget, sill and range of the model (the linear model uses the slope sill/range).</summary>
        public double NuggetEffect { get; set; }
        public double Sill { get; set; } = 1;
        public double Range { get; set; } = 1;
    }

    public class TinSurfaceVertex
    {
        internal readonly TinSurface s; internal readonly int i;
        internal TinSurfaceVertex(TinSurface surface, int index) { s = surface; i = index; }
        public Point3d Location => s.mesh.pts[i];
        public TinSurfaceEdgeCollection Edges => new TinSurfaceEdgeCollection(s.mesh.edges.Where(e => e.a == i || e.b == i).Select(e => new TinSurfaceEdge(s, e)));
        public override bool Equals(object o) => o is TinSurfaceVertex v && v.s == s && v.i == i;
        public override int GetHashCode() => i;
    }

    public class TinSurfaceEdge
    {
        internal readonly TinSurface s; internal readonly TinMesh.Edge e;
        internal TinSurfaceEdge(TinSurface surface, TinMesh.Edge edge) { s = surface; e = edge; }
        public TinSurfaceVertex Vertex1 => new TinSurfaceVertex(s, e.a);
        public TinSurfaceVertex Vertex2 => new TinSurfaceVertex(s, e.b);
        /// <summary>The triangles on each side; null on the border.</summary>
        public TinSurfaceTriangle Triangle1 => e.t1 < 0 ? null : new TinSurfaceTriangle(s, e.t1);
        public TinSurfaceTriangle Triangle2 => e.t2 < 0 ? null : new TinSurfaceTriangle(s, e.t2);
        public override bool Equals(object o) => o is TinSurfaceEdge x && x.s == s && x.e == e;
        public override int GetHashCode() => e.a * 31 + e.b;
    }

    public class TinSurfaceTriangle
    {
        internal readonly TinSurface s; internal readonly int t;
        internal TinSurfaceTriangle(TinSurface surface, int index) { s = surface; t = index; }
        int[] V => s.mesh.tris[t];
        public TinSurfaceVertex Vertex1 => new TinSurfaceVertex(s, V[0]);
        public TinSurfaceVertex Vertex2 => new TinSurfaceVertex(s, V[1]);
        public TinSurfaceVertex Vertex3 => new TinSurfaceVertex(s, V[2]);
        public TinSurfaceEdge Edge1 => new TinSurfaceEdge(s, s.mesh.EdgeOf(V[0], V[1]));
        public TinSurfaceEdge Edge2 => new TinSurfaceEdge(s, s.mesh.EdgeOf(V[1], V[2]));
        public TinSurfaceEdge Edge3 => new TinSurfaceEdge(s, s.mesh.EdgeOf(V[2], V[0]));
        public override bool Equals(object o) => o is TinSurfaceTriangle x && x.s == s && x.t == t;
        public override int GetHashCode() => t;
        public static bool operator ==(TinSurfaceTriangle a, TinSurfaceTriangle b) => ReferenceEquals(a, null) ? ReferenceEquals(b, null) : a.Equals(b);
        public static bool operator !=(TinSurfaceTriangle a, TinSurfaceTriangle b) => !(a == b);
    }

    public class TinSurfaceVertexCollection : IEnumerable
    {
        internal readonly List<TinSurfaceVertex> items;
        internal TinSurfaceVertexCollection(IEnumerable<TinSurfaceVertex> v) { items = v.ToList(); }
        public int Count => items.Count;
        public TinSurfaceVertex this[int i] => items[i];
        public IEnumerator GetEnumerator() => items.GetEnumerator();
    }
    public class TinSurfaceEdgeCollection : IEnumerable
    {
        internal readonly List<TinSurfaceEdge> items;
        internal TinSurfaceEdgeCollection(IEnumerable<TinSurfaceEdge> v) { items = v.ToList(); }
        public int Count => items.Count;
        public TinSurfaceEdge this[int i] => items[i];
        public IEnumerator GetEnumerator() => items.GetEnumerator();
    }
    public class TinSurfaceTriangleCollection : IEnumerable
    {
        internal readonly List<TinSurfaceTriangle> items;
        internal TinSurfaceTriangleCollection(IEnumerable<TinSurfaceTriangle> v) { items = v.ToList(); }
        public int Count => items.Count;
        public TinSurfaceTriangle this[int i] => items[i];
        public IEnumerator GetEnumerator() => items.GetEnumerator();
    }

    /// <summary>The triangulation in use: Delaunay triangles of the points, less those the options take away, cut where boundaries cross them.</summary>
    internal sealed class TinMesh
    {
        internal sealed class Edge { public int a, b, t1 = -1, t2 = -1; }
        internal readonly List<Point3d> pts;
        internal readonly List<int[]> tris = new List<int[]>();
        internal readonly List<Edge> edges = new List<Edge>();
        readonly Dictionary<long, Edge> byKey = new Dictionary<long, Edge>();
        static long Key(int a, int b) => a < b ? ((long)a << 32) | (uint)b : ((long)b << 32) | (uint)a;

        internal TinMesh(TinSurface s)
        {
            // one vertex per plan position: the last elevation given wins
            var index = new Dictionary<(double, double), int>();
            pts = new List<Point3d>();
            foreach (var p in s.points)
            {
                if (index.TryGetValue((p.X, p.Y), out int k)) pts[k] = p;
                else { index[(p.X, p.Y)] = pts.Count; pts.Add(p); }
            }
            if (pts.Count < 3) return;
            var gf = new GeometryFactory();
            var b = new DelaunayTriangulationBuilder();
            b.SetSites(pts.Select(p => new Coordinate(p.X, p.Y)).ToArray());
            var result = b.GetTriangles(gf);
            var kept = s.KeptArea(result);
            // points made where boundaries cut triangles, found again by their rounded position
            var near = new Dictionary<(double, double), int>();
            foreach (var kv in index) near[(Math.Round(kv.Key.Item1, 9), Math.Round(kv.Key.Item2, 9))] = kv.Value;
            for (int g = 0; g < result.NumGeometries; g++)
            {
                var c = result.GetGeometryN(g).Coordinates;
                int[] v = { index[(c[0].X, c[0].Y)], index[(c[1].X, c[1].Y)], index[(c[2].X, c[2].Y)] };
                if (s.BuildOptions.UseMaximumTriangleLength && s.BuildOptions.MaximumTriangleLength > 0 &&
                    (D(v[0], v[1]) > s.BuildOptions.MaximumTriangleLength || D(v[1], v[2]) > s.BuildOptions.MaximumTriangleLength || D(v[2], v[0]) > s.BuildOptions.MaximumTriangleLength)) continue;
                var tri = gf.CreatePolygon(new[] { C(v[0]), C(v[1]), C(v[2]), C(v[0]) });
                if (kept == null || kept.Covers(tri)) { tris.Add(v); continue; }
                // a boundary cuts the triangle: what it keeps is triangulated again, the new points on the triangle's plane
                var piece = tri.Intersection(kept);
                if (piece.Area <= 1e-12) continue;
                foreach (var part in TinSurface.Polygons(piece))
                {
                    var pieces = NetTopologySuite.Triangulate.Polygon.PolygonTriangulator.Triangulate(part);
                    for (int q = 0; q < pieces.NumGeometries; q++)
                    {
                        var pc = pieces.GetGeometryN(q).Coordinates;
                        var nv = new int[3];
                        for (int k = 0; k < 3; k++)
                        {
                            var key = (Math.Round(pc[k].X, 9), Math.Round(pc[k].Y, 9));
                            if (!near.TryGetValue(key, out nv[k])) { near[key] = nv[k] = pts.Count; pts.Add(new Point3d(pc[k].X, pc[k].Y, PlaneZ(v, pc[k].X, pc[k].Y))); }
                        }
                        if (nv[0] != nv[1] && nv[1] != nv[2] && nv[2] != nv[0]) tris.Add(nv);
                    }
                }
            }
            for (int t = 0; t < tris.Count; t++)
                for (int k = 0; k < 3; k++)
                {
                    int a = tris[t][k], bb = tris[t][(k + 1) % 3];
                    if (!byKey.TryGetValue(Key(a, bb), out Edge e)) { e = new Edge { a = Math.Min(a, bb), b = Math.Max(a, bb) }; byKey[Key(a, bb)] = e; edges.Add(e); }
                    if (e.t1 < 0) e.t1 = t; else e.t2 = t;
                }
        }
        /// <summary>Elevation at (x,y) on the plane of the three vertices v.</summary>
        double PlaneZ(int[] v, double x, double y)
        {
            Point3d a = pts[v[0]], b = pts[v[1]], c = pts[v[2]];
            double det = (b.Y - c.Y) * (a.X - c.X) + (c.X - b.X) * (a.Y - c.Y);
            double l1 = ((b.Y - c.Y) * (x - c.X) + (c.X - b.X) * (y - c.Y)) / det, l2 = ((c.Y - a.Y) * (x - c.X) + (a.X - c.X) * (y - c.Y)) / det;
            return l1 * a.Z + l2 * b.Z + (1 - l1 - l2) * c.Z;
        }
        double D(int a, int b) => Math.Sqrt((pts[a].X - pts[b].X) * (pts[a].X - pts[b].X) + (pts[a].Y - pts[b].Y) * (pts[a].Y - pts[b].Y));
        internal Edge EdgeOf(int a, int b) => byKey[Key(a, b)];

        /// <summary>Barycentric weights of (x,y) in triangle t, or null when it lies outside.</summary>
        internal double[] Weights(int t, double x, double y)
        {
            Point3d a = pts[tris[t][0]], b = pts[tris[t][1]], c = pts[tris[t][2]];
            double det = (b.Y - c.Y) * (a.X - c.X) + (c.X - b.X) * (a.Y - c.Y);
            if (Math.Abs(det) < 1e-15) return null;
            double l1 = ((b.Y - c.Y) * (x - c.X) + (c.X - b.X) * (y - c.Y)) / det;
            double l2 = ((c.Y - a.Y) * (x - c.X) + (a.X - c.X) * (y - c.Y)) / det;
            double l3 = 1 - l1 - l2;
            const double eps = -1e-9;
            return l1 >= eps && l2 >= eps && l3 >= eps ? new[] { l1, l2, l3 } : null;
        }
        internal int TriangleAt(double x, double y)
        {
            for (int t = 0; t < tris.Count; t++) if (Weights(t, x, y) != null) return t;
            return -1;
        }
        internal double Z(int t, double[] w) => w[0] * pts[tris[t][0]].Z + w[1] * pts[tris[t][1]].Z + w[2] * pts[tris[t][2]].Z;
        /// <summary>Slope of triangle t as rise over run, and its downhill direction (unit vector in plan).</summary>
        internal double Slope(int t, out Vector2d down)
        {
            Point3d a = pts[tris[t][0]], b = pts[tris[t][1]], c = pts[tris[t][2]];
            Vector3d n = (b - a).CrossProduct(c - a);
            down = new Vector2d(0, 0);
            if (Math.Abs(n.Z) < 1e-15) return 0;
            double gx = -n.X / n.Z, gy = -n.Y / n.Z; // dz/dx, dz/dy
            double g = Math.Sqrt(gx * gx + gy * gy);
            if (g > 0) down = new Vector2d(-gx / g, -gy / g);
            return g;
        }
        internal Polygon TrianglePolygon(GeometryFactory gf, int t)
        {
            var v = tris[t];
            return gf.CreatePolygon(new[] { C(v[0]), C(v[1]), C(v[2]), C(v[0]) });
        }
        Coordinate C(int i) => new Coordinate(pts[i].X, pts[i].Y);
    }

    public class TinSurface : Surface
    {
        internal List<Point3d> points = new List<Point3d>();
        internal List<SurfaceBoundary> boundaries = new List<SurfaceBoundary>();
        internal SurfaceBuildOptions buildOptions = new SurfaceBuildOptions();
        internal SurfaceAnalysis analysis = new SurfaceAnalysis();
        [NonSerialized] TinMesh cache;
        static readonly GeometryFactory gf = new GeometryFactory();

        public TinSurface() { }

        /// <summary>Makes an empty TIN surface in the active drawing's model space.</summary>
        public static ObjectId Create(string surfaceName, ObjectId styleId) => Create(Database.Working ?? Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database, surfaceName, styleId);
        public static ObjectId Create(Database database, string surfaceName) => Create(database, surfaceName, ObjectId.Null);
        static ObjectId Create(Database db, string name, ObjectId styleId)
        {
            var s = new TinSurface { Name = name ?? "" };
            // every surface has a style: the drawing's first (Standard) when none is given
            s.styleId = styleId.IsNull ? CivilApplication.GetCivilDocument(db).Styles.SurfaceStyles[0] : styleId;
            var ms = (BlockTableRecord)db.BlockTableObj[BlockTableRecord.ModelSpace].Obj;
            return ms.AppendEntity(s);
        }

        internal TinMesh mesh { get { if (cache == null) cache = new TinMesh(this); return cache; } }
        internal void Dirty() { cache = null; }

        public SurfaceBuildOptions BuildOptions => buildOptions;
        public SurfaceDefinitionBoundaries BoundariesDefinition => new SurfaceDefinitionBoundaries(this);
        public override SurfaceAnalysis Analysis { get { analysis.s = this; return analysis; } }

        public void AddVertices(Point3dCollection points) { foreach (Point3d p in points) this.points.Add(p); Dirty(); }
        public void AddVertex(Point3d location) { points.Add(location); Dirty(); }
        public void Rebuild() => Dirty();

        public TinSurfaceVertexCollection Vertices
        {
            get
            {
                var m = mesh; var used = new HashSet<int>(m.tris.SelectMany(t => t));
                return new TinSurfaceVertexCollection(used.OrderBy(i => i).Select(i => new TinSurfaceVertex(this, i)));
            }
        }
        public TinSurfaceTriangleCollection Triangles => new TinSurfaceTriangleCollection(Enumerable.Range(0, mesh.tris.Count).Select(t => new TinSurfaceTriangle(this, t)));

        /// <summary>Plan area of the triangles in use.</summary>
        public double Area { get { var m = mesh; return Enumerable.Range(0, m.tris.Count).Sum(t => m.TrianglePolygon(gf, t).Area); } }

        public double FindElevationAtXY(double x, double y)
        {
            var m = mesh;
            for (int t = 0; t < m.tris.Count; t++) { var w = m.Weights(t, x, y); if (w != null) return m.Z(t, w); }
            throw new ArgumentException("The point is outside the surface.");
        }
        public TinSurfaceTriangle FindTriangleAtXY(double x, double y)
        {
            int t = mesh.TriangleAt(x, y);
            if (t < 0) throw new ArgumentException("The point is outside the surface.");
            return new TinSurfaceTriangle(this, t);
        }

        public GeneralSurfaceProperties GetGeneralProperties()
        {
            var v = Vertices.items.Select(x => x.Location.Z).ToList();
            return new GeneralSurfaceProperties { NumberOfPoints = v.Count, MinimumElevation = v.Count == 0 ? 0 : v.Min(), MaximumElevation = v.Count == 0 ? 0 : v.Max(), MeanElevation = v.Count == 0 ? 0 : v.Average() };
        }
        public TerrainSurfaceProperties GetTerrainProperties()
        {
            var m = mesh; double sum = 0, area = 0, mn = double.MaxValue, mx = 0;
            for (int t = 0; t < m.tris.Count; t++)
            {
                double a = m.TrianglePolygon(gf, t).Area, sl = m.Slope(t, out _);
                sum += a * sl; area += a; mn = Math.Min(mn, sl); mx = Math.Max(mx, sl);
            }
            return new TerrainSurfaceProperties { MeanGradeOrSlope = area > 0 ? sum / area : 0, MinimumGradeOrSlope = area > 0 ? mn : 0, MaximumGradeOrSlope = mx };
        }

        /// <summary>Points along a curve where it crosses the triangle edges, plus its vertices, with the surface's elevation.</summary>
        public Point3dCollection SampleElevations(ObjectId curveId)
        {
            var m = mesh; var res = new Point3dCollection();
            var path = PathOf(curveId.Obj as AcEntity);
            if (path == null) throw new ArgumentException("not a curve");
            for (int i = 0; i + 1 < path.Count; i++)
            {
                Point3d a = path[i], b = path[i + 1];
                var fs = new List<double> { 0, 1 };
                foreach (var e in m.edges)
                {
                    Point3d p = m.pts[e.a], q = m.pts[e.b];
                    double d = (b.X - a.X) * (q.Y - p.Y) - (b.Y - a.Y) * (q.X - p.X);
                    if (Math.Abs(d) < 1e-15) continue;
                    double f = ((p.X - a.X) * (q.Y - p.Y) - (p.Y - a.Y) * (q.X - p.X)) / d;
                    double g = ((p.X - a.X) * (b.Y - a.Y) - (p.Y - a.Y) * (b.X - a.X)) / d;
                    if (f > 1e-12 && f < 1 - 1e-12 && g >= -1e-12 && g <= 1 + 1e-12) fs.Add(f);
                }
                foreach (double f in fs.Distinct().OrderBy(f => f))
                {
                    if (i > 0 && f == 0) continue;
                    double x = a.X + (b.X - a.X) * f, y = a.Y + (b.Y - a.Y) * f;
                    int t = m.TriangleAt(x, y);
                    if (t >= 0) res.Add(new Point3d(x, y, m.Z(t, m.Weights(t, x, y))));
                }
            }
            return res;
        }

        /// <summary>Contour polylines at one elevation, added to model space (one per chain of triangle crossings).</summary>
        public ObjectIdCollection ExtractContoursAt(double elevation)
        {
            var m = mesh; var segs = new List<(Coordinate, Coordinate)>();
            for (int t = 0; t < m.tris.Count; t++)
            {
                var cut = new List<Coordinate>();
                for (int k = 0; k < 3; k++)
                {
                    // each edge taken from its lower-numbered vertex, so both triangles of an edge cut it at the same point
                    int i0 = Math.Min(m.tris[t][k], m.tris[t][(k + 1) % 3]), i1 = Math.Max(m.tris[t][k], m.tris[t][(k + 1) % 3]);
                    Point3d p = m.pts[i0], q = m.pts[i1];
                    if ((p.Z - elevation) * (q.Z - elevation) < 0 || (p.Z == elevation && q.Z != elevation))
                    {
                        double f = (elevation - p.Z) / (q.Z - p.Z);
                        var c = new Coordinate(p.X + (q.X - p.X) * f, p.Y + (q.Y - p.Y) * f);
                        if (!cut.Any(x => x.Distance(c) < 1e-9)) cut.Add(c);
                    }
                }
                if (cut.Count == 2) segs.Add((cut[0], cut[1]));
            }
            var merger = new NetTopologySuite.Operation.Linemerge.LineMerger();
            foreach (var s in segs) merger.Add(gf.CreateLineString(new[] { s.Item1, s.Item2 }));
            var ids = new ObjectIdCollection();
            foreach (LineString ls in merger.GetMergedLineStrings()) ids.Add(AddPolyline(ls.Coordinates, elevation, ls.IsClosed));
            return ids;
        }

        /// <summary>The outline(s) of the surface as closed 3D polylines through its vertices, in model space.</summary>
        public ObjectIdCollection ExtractBorder(Autodesk.Civil.SurfaceExtractionSettingsType settings)
        {
            // The settings argument is not read: the border is built from the triangles alone,
            // whereas Civil 3D extracts from the plan or the model display of the surface's style.
            var ids = new ObjectIdCollection();
            foreach (var poly in Polygons(Union(Enumerable.Range(0, mesh.tris.Count))))
                ids.Add(AddPolyline3d(poly.ExteriorRing.Coordinates));
            return ids;
        }

        /// <summary>
        /// Drainage basins: every vertex drains to its lowest lower neighbour until a vertex with none (a sink);
        /// a triangle belongs to the sink of its lowest vertex; each basin's outline becomes a closed 3D polyline.
        /// </summary>
        public ObjectIdCollection ExtractWatershed(Autodesk.Civil.SurfaceExtractionSettingsType settings)
        {
            // The settings argument is not read here, unlike in Civil 3D, where it picks
            // extraction from the plan or the model display of the style.
            var m = mesh; int n = m.pts.Count;
            var next = Enumerable.Range(0, n).ToArray();
            foreach (var e in m.edges)
            {
                if (m.pts[e.b].Z < m.pts[e.a].Z && m.pts[e.b].Z < m.pts[next[e.a]].Z) next[e.a] = e.b;
                if (m.pts[e.a].Z < m.pts[e.b].Z && m.pts[e.a].Z < m.pts[next[e.b]].Z) next[e.b] = e.a;
            }
            int Sink(int v) { while (next[v] != v) v = next[v]; return v; }
            var ids = new ObjectIdCollection();
            foreach (var basin in Enumerable.Range(0, m.tris.Count).GroupBy(t => Sink(m.tris[t].OrderBy(v => m.pts[v].Z).First())))
                foreach (var poly in Polygons(Union(basin)))
                    ids.Add(AddPolyline3d(poly.ExteriorRing.Coordinates));
            return ids;
        }

        /// <summary>Cut and fill between the surface and elevation 0 inside a polygon (prism volumes of the clipped triangles).</summary>
        public SurfaceVolumeInfo GetBoundedVolumes(Point3dCollection polygon) => GetBoundedVolumes(polygon, 0);
        public SurfaceVolumeInfo GetBoundedVolumes(Point3dCollection polygon, double elevation)
        {
            var m = mesh; var area = RingOf(polygon.Cast<Point3d>().ToList());
            var info = new SurfaceVolumeInfo();
            if (area == null) return info;
            for (int t = 0; t < m.tris.Count; t++)
            {
                var piece = m.TrianglePolygon(gf, t).Intersection(area);
                if (piece.IsEmpty || piece.Area <= 0) continue;
                var c = piece.Centroid.Coordinate;
                double z = FindElevationAtXY(c.X, c.Y) - elevation, v = piece.Area * Math.Abs(z);
                if (z > 0) info.Fill += v; else info.Cut += v;
            }
            return info;
        }

        /// <summary>Up to count vertices picked at random among those inside the closed polylines.</summary>
        public TinSurfaceVertexCollection GetVerticesInsidePolylinesRandom(ObjectIdCollection polylineIds, int count)
        {
            var areas = polylineIds.Cast<ObjectId>().Select(i => RingOf(i.Obj as AcEntity)).Where(r => r != null).ToList();
            var inside = Vertices.items.Where(v => areas.Any(a => a.Covers(gf.CreatePoint(new Coordinate(v.Location.X, v.Location.Y))))).ToList();
            var rnd = new Random(inside.Count);
            return new TinSurfaceVertexCollection(inside.OrderBy(_ => rnd.Next()).Take(count));
        }

        /// <summary>
        /// Adds points estimated by ordinary kriging from the sample vertices (the 16 nearest to each point, with the
        /// chosen semivariogram) at random places inside the output regions, then rebuilds.
        /// </summary>
        public void SmoothSurfaceByKriging(KrigingMethodOptions krigingOptions, SurfacePointOutputOptions outputOptions)
        {
            var samples = (krigingOptions.SampleVertices ?? Vertices).items.Select(v => v.Location).ToList();
            if (samples.Count < 3 || outputOptions.OutputRegions == null) return;
            var rnd = new Random(samples.Count);
            var added = new List<Point3d>();
            // OutputLocations, GridSpacingX and GridSpacingY are not read. Points always go at
            // random places inside each region, whereas Civil 3D can also place them on a grid of
            // those spacings.
            foreach (var region in outputOptions.OutputRegions)
            {
                var area = RingOf(region.Cast<Point3d>().ToList());
                if (area == null) continue;
                var env = area.EnvelopeInternal;
                int want = Math.Max(1, outputOptions.RandomPointsNumber), tries = 0;
                for (int k = 0; k < want && tries < want * 100; tries++)
                {
                    double x = env.MinX + rnd.NextDouble() * env.Width, y = env.MinY + rnd.NextDouble() * env.Height;
                    if (!area.Covers(gf.CreatePoint(new Coordinate(x, y)))) continue;
                    added.Add(new Point3d(x, y, Krige(samples, x, y, krigingOptions)));
                    k++;
                }
            }
            foreach (var p in added) points.Add(p);
            Dirty();
        }

        static double Gamma(KrigingMethodOptions o, double h)
        {
            double c0 = o.NuggetEffect, c = o.Sill, a = o.Range <= 0 ? 1 : o.Range;
            if (h == 0) return 0;
            switch (o.SemivariogramModel)
            {
                case Autodesk.Civil.KrigingSemivariogramType.Spherical: return h >= a ? c0 + c : c0 + c * (1.5 * h / a - 0.5 * Math.Pow(h / a, 3));
                case Autodesk.Civil.KrigingSemivariogramType.Exponential: return c0 + c * (1 - Math.Exp(-3 * h / a));
                case Autodesk.Civil.KrigingSemivariogramType.Gaussian: return c0 + c * (1 - Math.Exp(-3 * h * h / (a * a)));
                default: return c0 + c * h / a;
            }
        }

        static double Krige(List<Point3d> samples, double x, double y, KrigingMethodOptions o)
        {
            var near = samples.OrderBy(p => (p.X - x) * (p.X - x) + (p.Y - y) * (p.Y - y)).Take(16).ToList();
            int n = near.Count;
            var A = new double[n + 1, n + 2];
            for (int i = 0; i < n; i++)
            {
                for (int j = 0; j < n; j++) A[i, j] = Gamma(o, Math.Sqrt((near[i].X - near[j].X) * (near[i].X - near[j].X) + (near[i].Y - near[j].Y) * (near[i].Y - near[j].Y)));
                A[i, n] = 1; A[n, i] = 1;
                A[i, n + 1] = Gamma(o, Math.Sqrt((near[i].X - x) * (near[i].X - x) + (near[i].Y - y) * (near[i].Y - y)));
            }
            A[n, n + 1] = 1;
            // Gauss-Jordan with partial pivoting
            int m = n + 1;
            for (int c = 0; c < m; c++)
            {
                int piv = c;
                for (int r = c + 1; r < m; r++) if (Math.Abs(A[r, c]) > Math.Abs(A[piv, c])) piv = r;
                if (Math.Abs(A[piv, c]) < 1e-12) return near.Average(p => p.Z);
                for (int k = 0; k <= m; k++) { double tmp = A[c, k]; A[c, k] = A[piv, k]; A[piv, k] = tmp; }
                for (int r = 0; r < m; r++)
                {
                    if (r == c) continue;
                    double f = A[r, c] / A[c, c];
                    for (int k = c; k <= m; k++) A[r, k] -= f * A[c, k];
                }
            }
            double z = 0;
            for (int i = 0; i < n; i++) z += A[i, m] / A[i, i] * near[i].Z;
            return z;
        }

        internal ObjectIdCollection Waterdrop(Point2d start, Autodesk.Civil.WaterdropObjectType type)
        {
            var m = mesh; var path = new List<Point3d>();
            double x = start.X, y = start.Y;
            double step = 0.5;
            if (m.tris.Count > 0)
            {
                var e = m.TrianglePolygon(gf, 0).EnvelopeInternal; step = Math.Max(1e-3, Math.Min(e.Width, e.Height) / 10);
            }
            int t = m.TriangleAt(x, y);
            for (int k = 0; t >= 0 && k < 100000; k++)
            {
                double z = m.Z(t, m.Weights(t, x, y));
                path.Add(new Point3d(x, y, z));
                if (m.Slope(t, out Vector2d down) <= 0) break;
                double nx = x + down.X * step, ny = y + down.Y * step;
                int nt = m.TriangleAt(nx, ny);
                if (nt < 0) break;
                double nz = m.Z(nt, m.Weights(nt, nx, ny));
                if (nz >= z) break;
                x = nx; y = ny; t = nt;
            }
            var ids = new ObjectIdCollection();
            if (path.Count < 2) return ids;
            var ms = (BlockTableRecord)db.BlockTableObj[BlockTableRecord.ModelSpace].Obj;
            if (type == Autodesk.Civil.WaterdropObjectType.Polyline3D)
            {
                var p3 = new Polyline3d();
                ids.Add(ms.AppendEntity(p3));
                foreach (var p in path) p3.AppendVertex(new PolylineVertex3d(p));
            }
            else ids.Add(AddPolyline(path.Select(p => new Coordinate(p.X, p.Y)).ToArray(), 0, false));
            return ids;
        }

        ObjectId AddPolyline(Coordinate[] cs, double elevation, bool closed)
        {
            var pl = new Polyline();
            int n = closed && cs.Length > 1 && cs[0].Equals2D(cs[cs.Length - 1]) ? cs.Length - 1 : cs.Length;
            for (int i = 0; i < n; i++) pl.AddVertexAt(i, new Point2d(cs[i].X, cs[i].Y), 0, 0, 0);
            pl.Closed = closed; pl.Elevation = elevation;
            var ms = (BlockTableRecord)db.BlockTableObj[BlockTableRecord.ModelSpace].Obj;
            return ms.AppendEntity(pl);
        }

        /// <summary>A closed 3D polyline through ring coordinates that are surface vertices, at their elevations.</summary>
        ObjectId AddPolyline3d(Coordinate[] ring)
        {
            var z = new Dictionary<(double, double), double>();
            foreach (var p in mesh.pts) z[(p.X, p.Y)] = p.Z;
            var p3 = new Polyline3d();
            var ms = (BlockTableRecord)db.BlockTableObj[BlockTableRecord.ModelSpace].Obj;
            var id = ms.AppendEntity(p3);
            for (int i = 0; i + 1 < ring.Length; i++)
                p3.AppendVertex(new PolylineVertex3d(new Point3d(ring[i].X, ring[i].Y, z.TryGetValue((ring[i].X, ring[i].Y), out double e) ? e : FindElevationAtXY(ring[i].X, ring[i].Y))));
            p3.Closed = true;
            return id;
        }

        NtsGeometry Union(IEnumerable<int> tris)
        {
            var m = mesh;
            var parts = tris.Select(t => (NtsGeometry)m.TrianglePolygon(gf, t)).ToList();
            return parts.Count == 0 ? gf.CreatePolygon() : NetTopologySuite.Operation.Union.CascadedPolygonUnion.Union(parts);
        }
        internal static IEnumerable<Polygon> Polygons(NtsGeometry g)
        {
            for (int i = 0; i < g.NumGeometries; i++) if (g.GetGeometryN(i) is Polygon p && !p.IsEmpty) yield return p;
        }

        /// <summary>
        /// The plan area the boundaries keep, in their order (outer kinds keep what lies inside, Hide takes away,
        /// Show puts back), starting from the whole triangulation; null when there are none.
        /// </summary>
        internal NtsGeometry KeptArea(NtsGeometry triangles)
        {
            if (boundaries.Count == 0) return null;
            NtsGeometry all = triangles.ConvexHull(), keep = all;
            foreach (var b in boundaries)
                switch (b.type)
                {
                    case Autodesk.Civil.SurfaceBoundaryType.Hide: keep = keep.Difference(b.area); break;
                    case Autodesk.Civil.SurfaceBoundaryType.Show: keep = keep.Union(b.area.Intersection(all)); break;
                    default: keep = keep.Intersection(b.area); break;
                }
            return keep;
        }

        /// <summary>The plan path of a curve entity (vertices; arcs taken as chords), or null.</summary>
        internal static List<Point3d> PathOf(AcEntity e)
        {
            switch (e)
            {
                case Polyline pl:
                    var l = Enumerable.Range(0, pl.NumberOfVertices).Select(i => pl.GetPoint3dAt(i)).ToList();
                    if (pl.Closed && l.Count > 1) l.Add(l[0]);
                    return l;
                case Line ln: return new List<Point3d> { ln.StartPoint, ln.EndPoint };
                case Polyline3d p3:
                    var v = p3.Cast<ObjectId>().Select(i => ((PolylineVertex3d)i.Obj).Position).ToList();
                    if (p3.Closed && v.Count > 1) v.Add(v[0]);
                    return v;
                case Curve c:
                    return c.Pieces().SelectMany(s => new[] { s.A, s.B }).ToList();
                default: return null;
            }
        }
        internal static Polygon RingOf(AcEntity e) { var p = PathOf(e); return p == null ? null : RingOf(p); }
        internal static Polygon RingOf(List<Point3d> p)
        {
            var cs = p.Select(q => new Coordinate(q.X, q.Y)).ToList();
            if (cs.Count > 0 && !cs[0].Equals2D(cs[cs.Count - 1])) cs.Add(cs[0]);
            if (cs.Count < 4) return null;
            var poly = gf.CreatePolygon(cs.ToArray());
            return poly.IsValid ? poly : (Polygon)Polygons(poly.Buffer(0)).OrderByDescending(q => q.Area).FirstOrDefault();
        }

        internal override List<Point3d> ExtentPoints() => points.ToList();
        internal override void Transform(Matrix3d m) { for (int i = 0; i < points.Count; i++) points[i] = points[i].TransformBy(m); foreach (var b in boundaries) { } Dirty(); }
        internal override NtsGeometry Shape(GeometryFactory f) => points.Count == 0 ? f.CreatePoint() : f.CreateMultiPointFromCoords(points.Select(p => new Coordinate(p.X, p.Y)).ToArray()).ConvexHull();
        internal override string Describe() => "name=" + Name + " points=" + points.Count + " triangles=" + mesh.tris.Count;
    }
}

namespace Autodesk.Civil.DatabaseServices.Styles
{
    public enum SurfaceDisplayStyleType { Points, Triangles, Border, MajorContour, MinorContour, UserContours, Gridded, Directions, Elevations, Slopes, SlopeArrows, Watersheds }
    public class DisplayStyle
    {
        public bool Visible { get; set; } = true;
    }
    public class SurfaceBoundaryStyle
    {
        public bool DisplayExteriorBoundaries { get; set; } = true;
        public bool DisplayInteriorBoundaries { get; set; } = true;
    }
    public class SurfaceBaseStyle
    {
        public double ExaggerateElevationBy { get; set; } = 1;
    }
    public class SurfaceStyle : DBObject
    {
        internal string name = "";
        internal Dictionary<SurfaceDisplayStyleType, DisplayStyle> plan = new Dictionary<SurfaceDisplayStyleType, DisplayStyle>();
        internal Dictionary<SurfaceDisplayStyleType, DisplayStyle> model = new Dictionary<SurfaceDisplayStyleType, DisplayStyle>();
        internal SurfaceBoundaryStyle boundaryStyle = new SurfaceBoundaryStyle();
        internal SurfaceBaseStyle triangleStyle = new SurfaceBaseStyle();
        public string Name { get => name; set => name = value ?? ""; }
        public DisplayStyle GetDisplayStylePlan(SurfaceDisplayStyleType type) { if (!plan.TryGetValue(type, out var d)) plan[type] = d = new DisplayStyle(); return d; }
        public DisplayStyle GetDisplayStyleModel(SurfaceDisplayStyleType type) { if (!model.TryGetValue(type, out var d)) model[type] = d = new DisplayStyle(); return d; }
        public SurfaceBoundaryStyle BoundaryStyle => boundaryStyle;
        public SurfaceBaseStyle TriangleStyle => triangleStyle;
    }
}
