// Stands in for AutoCAD's curve entities (Autodesk.AutoCAD.DatabaseServices Curve, Polyline, Line, Circle, Arc, Spline, Polyline3d) and their geometry.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using NetTopologySuite.Geometries;
using NtsGeometry = NetTopologySuite.Geometries.Geometry;
using NetTopologySuite.Operation.Buffer;
using AcException = Autodesk.AutoCAD.Runtime.Exception;

namespace Autodesk.AutoCAD.DatabaseServices
{
    /// <summary>
    /// Imitates AutoCAD curve entities by having each kind describe itself as a chain of Seg
    /// pieces, each a straight line or a bulged arc in the XY plane. The shared Curve methods then
    /// answer point, distance, parameter, closest-point, area and offset queries from that chain.
    /// Each subclass only supplies its pieces and its own parameter mapping, plus transforms and
    /// text descriptions. Offsets of closed all-straight outlines go through a NetTopologySuite
    /// mitred buffer, while all other curves are offset piece by piece and then joined.
    /// </summary>
    public enum Intersect { OnBothOperands = 0, ExtendThis = 1, ExtendArgument = 2, ExtendBoth = 3, ExtendNone = OnBothOperands }

    /// <summary>A piece of a curve: a straight line or, with a bulge, a circular arc in the XY plane.</summary>
    internal struct Seg
    {
        public Point3d A, B; public double Bulge;
        public Seg(Point3d a, Point3d b, double bulge = 0) { A = a; B = b; Bulge = bulge; }
        public bool IsArc => Math.Abs(Bulge) > 1e-12 && A.DistanceTo(B) > 1e-12;
        public double Sweep => 4 * Math.Atan(Bulge);

        public void Arc(out Point2d c, out double r, out double a0)
        {
            double dx = B.X - A.X, dy = B.Y - A.Y, ch = Math.Sqrt(dx * dx + dy * dy);
            double h = ch * (1 - Bulge * Bulge) / (4 * Bulge);
            c = new Point2d((A.X + B.X) / 2 - dy / ch * h, (A.Y + B.Y) / 2 + dx / ch * h);
            r = Math.Abs(ch * (1 + Bulge * Bulge) / (4 * Bulge));
            a0 = Math.Atan2(A.Y - c.Y, A.X - c.X);
        }

        public double Length
        {
            get
            {
                if (!IsArc) return A.DistanceTo(B);
                Arc(out _, out double r, out _);
                return r * Math.Abs(Sweep);
            }
        }

        /// <summary>Point at a fraction (0..1, or beyond for an extension) of the piece.</summary>
        public Point3d At(double f)
        {
            if (!IsArc) return A + (B - A) * f;
            Arc(out Point2d c, out double r, out double a0);
            double a = a0 + Sweep * f;
            return new Point3d(c.X + r * Math.Cos(a), c.Y + r * Math.Sin(a), A.Z + (B.Z - A.Z) * f);
        }

        public Vector3d Tangent(double f)
        {
            if (!IsArc) return (B - A).GetNormal();
            Arc(out _, out _, out double a0);
            double a = a0 + Sweep * f, s = Math.Sign(Bulge);
            return new Vector3d(-Math.Sin(a) * s, Math.Cos(a) * s, 0);
        }

        /// <summary>Fraction of the closest point; unclamped when extend is set (lines only).</summary>
        public double Project(Point3d p, bool extend = false)
        {
            if (!IsArc)
            {
                Vector3d d = B - A; double l2 = d.DotProduct(d);
                if (l2 == 0) return 0;
                double f = (p - A).DotProduct(d) / l2;
                return extend ? f : Math.Max(0, Math.Min(1, f));
            }
            Arc(out Point2d c, out _, out double a0);
            double sw = Sweep;
            double ang = Math.Atan2(p.Y - c.Y, p.X - c.X) - a0;
            if (sw < 0) ang = -ang;
            ang = ((ang % (2 * Math.PI)) + 2 * Math.PI) % (2 * Math.PI);
            if (ang <= Math.Abs(sw)) return ang / Math.Abs(sw);
            // off the arc: nearer end
            return At(0).DistanceTo(p) <= At(1).DistanceTo(p) ? 0 : 1;
        }

        /// <summary>The piece moved sideways: positive to the right of its direction.</summary>
        public Seg Offset(double d)
        {
            if (!IsArc)
            {
                Vector3d t = (B - A).GetNormal(); var n = new Vector3d(t.Y, -t.X, 0) * d;
                return new Seg(A + n, B + n);
            }
            Arc(out Point2d c, out double r, out _);
            double nr = Bulge > 0 ? r + d : r - d;
            if (nr <= 1e-9) return new Seg(new Point3d(c.X, c.Y, A.Z), new Point3d(c.X, c.Y, A.Z));
            Point3d a = new Point3d(c.X + (A.X - c.X) * nr / r, c.Y + (A.Y - c.Y) * nr / r, A.Z);
            Point3d b = new Point3d(c.X + (B.X - c.X) * nr / r, c.Y + (B.Y - c.Y) * nr / r, B.Z);
            return new Seg(a, b, Bulge);
        }

        /// <summary>Crossings with another piece, as fractions along both; extension lets a line run on as a full line and an arc as its circle.
        /// Collinear lines give the ends they share only with overlap (AutoCAD's IntersectWith gives none).</summary>
        public static IEnumerable<(double, double)> Cross(Seg s, bool extS, Seg t, bool extT, bool overlap = true)
        {
            var res = new List<(double, double)>();
            if (!s.IsArc && !t.IsArc)
            {
                double x1 = s.A.X, y1 = s.A.Y, dx1 = s.B.X - x1, dy1 = s.B.Y - y1;
                double x2 = t.A.X, y2 = t.A.Y, dx2 = t.B.X - x2, dy2 = t.B.Y - y2;
                double den = dx1 * dy2 - dy1 * dx2;
                if (Math.Abs(den) < 1e-15 * (Math.Abs(dx1) + Math.Abs(dy1) + 1) * (Math.Abs(dx2) + Math.Abs(dy2) + 1))
                {
                    // collinear overlap: report the shared end points
                    if (!overlap || Math.Abs((x2 - x1) * dy1 - (y2 - y1) * dx1) > 1e-9 * (Math.Abs(dx1) + Math.Abs(dy1) + 1)) return res;
                    foreach (var p in new[] { t.A, t.B }) { double f = s.Project(p, true), g = t.Project(p, true); if (Ok(f, extS) && Ok(g, extT)) res.Add((f, g)); }
                    foreach (var p in new[] { s.A, s.B }) { double f = s.Project(p, true), g = t.Project(p, true); if (Ok(f, extS) && Ok(g, extT) && !res.Any(r => Math.Abs(r.Item1 - f) < 1e-12)) res.Add((f, g)); }
                    return res;
                }
                double u = ((x2 - x1) * dy2 - (y2 - y1) * dx2) / den;
                double v = ((x2 - x1) * dy1 - (y2 - y1) * dx1) / den;
                if (Ok(u, extS) && Ok(v, extT)) res.Add((u, v));
                return res;
            }
            foreach (Point3d p in CirclePoints(s, t))
            {
                double f = Frac(s, p, extS), g = Frac(t, p, extT);
                if (!double.IsNaN(f) && !double.IsNaN(g)) res.Add((f, g));
            }
            return res;
        }

        static bool Ok(double f, bool ext) => ext || (f >= -1e-9 && f <= 1 + 1e-9);

        /// <summary>Fraction of a point known to lie on the piece's line or circle, NaN when outside it.</summary>
        static double Frac(Seg s, Point3d p, bool ext)
        {
            if (!s.IsArc) { double f = s.Project(p, true); return Ok(f, ext) ? f : double.NaN; }
            s.Arc(out Point2d c, out _, out double a0);
            double sw = s.Sweep, ang = Math.Atan2(p.Y - c.Y, p.X - c.X) - a0;
            if (sw < 0) ang = -ang;
            ang = ((ang % (2 * Math.PI)) + 2 * Math.PI) % (2 * Math.PI);
            if (ang > 2 * Math.PI - 1e-9) ang = 0;
            double fr = ang / Math.Abs(sw);
            if (ext) return fr;
            if (fr <= 1 + 1e-9) return Math.Min(fr, 1);
            return ang > 2 * Math.PI - 1e-9 * 10 ? 0 : double.NaN;
        }

        /// <summary>Points shared by the line or circle of each piece (at least one is an arc).</summary>
        static IEnumerable<Point3d> CirclePoints(Seg s, Seg t)
        {
            if (!s.IsArc) { foreach (var p in LineCircle(s, t)) yield return p; yield break; }
            if (!t.IsArc) { foreach (var p in LineCircle(t, s)) yield return p; yield break; }
            s.Arc(out Point2d c1, out double r1, out _); t.Arc(out Point2d c2, out double r2, out _);
            double d = c1.DistanceTo(c2);
            if (d < 1e-12 || d > r1 + r2 + 1e-9 || d < Math.Abs(r1 - r2) - 1e-9) yield break;
            double a = (r1 * r1 - r2 * r2 + d * d) / (2 * d), h = Math.Sqrt(Math.Max(0, r1 * r1 - a * a));
            double mx = c1.X + a * (c2.X - c1.X) / d, my = c1.Y + a * (c2.Y - c1.Y) / d;
            yield return new Point3d(mx + h * (c2.Y - c1.Y) / d, my - h * (c2.X - c1.X) / d, s.A.Z);
            if (h > 1e-12) yield return new Point3d(mx - h * (c2.Y - c1.Y) / d, my + h * (c2.X - c1.X) / d, s.A.Z);
        }

        static IEnumerable<Point3d> LineCircle(Seg line, Seg arc)
        {
            arc.Arc(out Point2d c, out double r, out _);
            double dx = line.B.X - line.A.X, dy = line.B.Y - line.A.Y, fx = line.A.X - c.X, fy = line.A.Y - c.Y;
            double a = dx * dx + dy * dy, b = 2 * (fx * dx + fy * dy), cc = fx * fx + fy * fy - r * r;
            double disc = b * b - 4 * a * cc;
            if (a == 0 || disc < -1e-12 * a) yield break;
            disc = Math.Sqrt(Math.Max(0, disc));
            yield return line.At((-b - disc) / (2 * a));
            if (disc > 1e-12) yield return line.At((-b + disc) / (2 * a));
        }
    }

    public abstract class Curve : Entity
    {
        /// <summary>The curve as a chain of pieces, start to end.</summary>
        internal abstract List<Seg> Segs();
        /// <summary>Parameter of the start of each piece and of the end (AutoCAD's parametrisation of each kind).</summary>
        internal virtual double ParamAt(int seg, double f) => seg + f;
        internal virtual (int, double) SegOfParam(double p) { int i = (int)Math.Floor(p); int n = Segs().Count; if (i >= n) i = n - 1; if (i < 0) i = 0; return (i, p - i); }

        public virtual Point3d StartPoint { get { var s = Segs(); return s.Count == 0 ? Point3d.Origin : s[0].A; } set => throw new AcException(ErrorStatus.NotApplicable); }
        public virtual Point3d EndPoint { get { var s = Segs(); return s.Count == 0 ? Point3d.Origin : s[s.Count - 1].B; } set => throw new AcException(ErrorStatus.NotApplicable); }
        public virtual bool Closed { get => false; set { } }
        public virtual double Area => Math.Abs(SignedArea());
        public double StartParam => ParamAt(0, 0);
        public double EndParam { get { var s = Segs(); return s.Count == 0 ? 0 : ParamAt(s.Count - 1, 1); } }

        internal double TotalLength => Segs().Sum(s => s.Length);

        internal double SignedArea()
        {
            // shoelace on a fine sampling of the pieces
            var pts = Sample(64);
            double a = 0;
            for (int i = 0; i < pts.Count; i++) { var p = pts[i]; var q = pts[(i + 1) % pts.Count]; a += p.X * q.Y - q.X * p.Y; }
            return a / 2;
        }

        /// <summary>The curve as points: line pieces by their ends, arcs by n points each.</summary>
        internal List<Point3d> Sample(int perArc)
        {
            var pts = new List<Point3d>();
            var segs = Segs();
            foreach (var s in segs)
            {
                if (pts.Count == 0) pts.Add(s.A);
                if (s.IsArc) for (int k = 1; k < perArc; k++) pts.Add(s.At(k / (double)perArc));
                pts.Add(s.B);
            }
            return pts;
        }

        internal Coordinate[] Coords(int perArc = 32) => Sample(perArc).Select(p => new Coordinate(p.X, p.Y)).ToArray();

        public double GetDistAtPoint(Point3d point)
        {
            double best = double.MaxValue, dist = 0, acc = 0;
            foreach (var s in Segs())
            {
                double f = s.Project(point), d = s.At(f).DistanceTo(point);
                if (d < best) { best = d; dist = acc + f * s.Length; }
                acc += s.Length;
            }
            if (best > 1e-6 * Math.Max(1, acc)) throw new AcException(ErrorStatus.InvalidInput);
            return dist;
        }

        public Point3d GetPointAtDist(double value)
        {
            var segs = Segs(); double acc = 0;
            if (value < -1e-9 || value > TotalLength + 1e-9) throw new AcException(ErrorStatus.InvalidInput);
            for (int i = 0; i < segs.Count; i++)
            {
                double l = segs[i].Length;
                if (value <= acc + l || i == segs.Count - 1) return segs[i].At(l == 0 ? 0 : Math.Min(1, Math.Max(0, (value - acc) / l)));
                acc += l;
            }
            return StartPoint;
        }

        public double GetParameterAtPoint(Point3d point)
        {
            var segs = Segs(); double best = double.MaxValue, par = 0, acc = 0;
            for (int i = 0; i < segs.Count; i++)
            {
                double f = segs[i].Project(point), d = segs[i].At(f).DistanceTo(point);
                if (d < best) { best = d; par = ParamAt(i, f); }
                acc += segs[i].Length;
            }
            if (best > 1e-6 * Math.Max(1, acc)) throw new AcException(ErrorStatus.InvalidInput);
            return par;
        }

        public Point3d GetPointAtParameter(double value)
        {
            if (value < StartParam - 1e-9 || value > EndParam + 1e-9) throw new AcException(ErrorStatus.InvalidInput);
            var (i, f) = SegOfParam(value);
            return Segs()[i].At(f);
        }



        public Point3d GetClosestPointTo(Point3d givenPoint, bool extend)
        {
            var segs = Segs();
            if (segs.Count == 0) return StartPoint;
            Point3d best = segs[0].A; double bd = double.MaxValue;
            for (int i = 0; i < segs.Count; i++)
            {
                bool ext = extend && !Closed && !segs[i].IsArc && ((i == 0) || (i == segs.Count - 1));
                double f = segs[i].Project(givenPoint, ext);
                if (ext && segs.Count > 1) f = i == 0 ? Math.Min(f, 1) : Math.Max(f, 0);
                Point3d q = segs[i].At(f); double d = q.DistanceTo(givenPoint);
                if (d < bd) { bd = d; best = q; }
            }
            return best;
        }
        /// <summary>
        /// The direction argument is ignored in this stub, so this gives the plain closest point.
        /// AutoCAD's overload instead finds the closest point as seen along that direction.
        /// </summary>
        public Point3d GetClosestPointTo(Point3d givenPoint, Vector3d direction, bool extend) => GetClosestPointTo(givenPoint, extend);

        /// <summary>Copies of the curve moved sideways by the distance: positive to the right of its direction (outward for a counter-clockwise outline).</summary>
        public virtual DBObjectCollection GetOffsetCurves(double offsetDist)
        {
            var res = new DBObjectCollection();
            var segs = Segs();
            if (segs.Count == 0) return res;
            if (Closed && segs.All(s => !s.IsArc))
            {
                // closed outlines of straight pieces: a mitred buffer, which also trims the corners that fold over
                var gf = new GeometryFactory();
                var ring = Coords(); var cl = ring.ToList(); cl.Add(cl[0]);
                var poly = gf.CreatePolygon(cl.ToArray());
                bool ccw = SignedArea() > 0;
                var bp = new BufferParameters { JoinStyle = NetTopologySuite.Operation.Buffer.JoinStyle.Mitre, MitreLimit = 1e6, EndCapStyle = EndCapStyle.Flat };
                NtsGeometry g = BufferOp.Buffer(poly.Buffer(0), ccw ? offsetDist : -offsetDist, bp);
                for (int k = 0; k < g.NumGeometries; k++)
                {
                    var shell = ((NetTopologySuite.Geometries.Polygon)g.GetGeometryN(k)).Shell.Coordinates.ToList();
                    shell.RemoveAt(shell.Count - 1);
                    if (shell.Count < 3) continue;
                    bool sccw = NetTopologySuite.Algorithm.Orientation.IsCCW(g.GetGeometryN(k).Coordinates);
                    if (sccw != ccw) shell.Reverse();
                    // start at the vertex nearest the source's start
                    int s0 = 0; double bd = double.MaxValue;
                    for (int q = 0; q < shell.Count; q++) { double d = shell[q].Distance(new Coordinate(StartPoint.X, StartPoint.Y)); if (d < bd) { bd = d; s0 = q; } }
                    var pl = new Polyline();
                    CopyCommon(pl);
                    for (int q = 0; q < shell.Count; q++) { var c = shell[(s0 + q) % shell.Count]; pl.AddVertexAt(q, new Point2d(c.X, c.Y), 0, 0, 0); }
                    pl.Closed = true; pl.Elevation = StartPoint.Z;
                    res.Add(pl);
                }
                return res;
            }
            // piece by piece, joined where neighbouring offsets meet
            var off = segs.Where(s => s.Length > 1e-12).Select(s => s.Offset(offsetDist)).ToList();
            var pts = new List<(Point3d, double)>();
            int n = off.Count;
            for (int i = 0; i < n; i++)
            {
                Seg s = off[i];
                Point3d start = s.A;
                if (i > 0 || Closed)
                {
                    Seg p = off[(i - 1 + n) % n];
                    var x = Seg.Cross(p, true, s, true).OrderBy(c => p.At(c.Item1).DistanceTo(segs[i].A)).ToList();
                    if (x.Count > 0) start = s.At(x[0].Item2);
                    else if (pts.Count > 0) pts.Add((p.B, 0));
                }
                Point3d end = s.B;
                if (i < n - 1 || Closed)
                {
                    Seg q = off[(i + 1) % n];
                    var x = Seg.Cross(s, true, q, true).OrderBy(c => s.At(c.Item1).DistanceTo(segs[i].B)).ToList();
                    if (x.Count > 0) end = s.At(x[0].Item1);
                }
                double bulge = 0;
                if (s.IsArc)
                {
                    s.Arc(out Point2d c, out _, out _);
                    double a1 = Math.Atan2(start.Y - c.Y, start.X - c.X), a2 = Math.Atan2(end.Y - c.Y, end.X - c.X), sw = a2 - a1;
                    if (s.Bulge > 0) { while (sw <= 0) sw += 2 * Math.PI; } else { while (sw >= 0) sw -= 2 * Math.PI; }
                    bulge = Math.Tan(sw / 4);
                }
                pts.Add((start, bulge));
                if (i == n - 1 && !Closed) pts.Add((end, 0));
            }
            res.Add(MakeLike(pts));
            return res;
        }

        /// <summary>An offset result of the same kind as the source where that fits, else a polyline.</summary>
        internal virtual Curve MakeLike(List<(Point3d, double)> pts)
        {
            var pl = new Polyline();
            CopyCommon(pl);
            for (int i = 0; i < pts.Count; i++) pl.AddVertexAt(i, new Point2d(pts[i].Item1.X, pts[i].Item1.Y), pts[i].Item2, 0, 0);
            pl.Closed = Closed; pl.Elevation = pts.Count > 0 ? pts[0].Item1.Z : 0;
            return pl;
        }

        internal void CopyCommon(Entity e) { e.layer = layer; e.color = color; e.lineWeight = lineWeight; e.linetype = linetype; }

        internal override NtsGeometry Shape(GeometryFactory gf)
        {
            var c = Coords();
            if (c.Length == 1) return gf.CreatePoint(c[0]);
            if (Closed && c.Length > 2) { var l = c.ToList(); if (!l[0].Equals2D(l[l.Count - 1])) l.Add(l[0]); return gf.CreateLinearRing(l.ToArray()); }
            return gf.CreateLineString(c);
        }

        internal override List<Point3d> ExtentPoints() => Sample(32);
        internal override IEnumerable<Seg> Pieces() => Segs();
    }

    public class Polyline : Curve
    {
        internal const string Dxf = "LWPOLYLINE";
        internal struct Vertex { public Point2d P; public double Bulge, Sw, Ew; }
        internal List<Vertex> verts = new List<Vertex>();
        internal bool closed, plinegen;
        internal double elevation, thickness;

        public Polyline() { }
        public Polyline(int vertices) { }

        public int NumberOfVertices => verts.Count;
        public override bool Closed { get => closed; set => closed = value; }
        public double Elevation { get => elevation; set => elevation = value; }
        public double Thickness { get => thickness; set => thickness = value; }
        public double Length => TotalLength;
        public double ConstantWidth
        {
            get => verts.Count == 0 ? 0 : verts[0].Sw;
            set { for (int i = 0; i < verts.Count; i++) { var v = verts[i]; v.Sw = v.Ew = value; verts[i] = v; } }
        }

        Vertex V(int i) { if (i < 0 || i >= verts.Count) throw new AcException(ErrorStatus.InvalidIndex); return verts[i]; }
        public void AddVertexAt(int index, Point2d pt, double bulge, double startWidth, double endWidth)
        {
            if (index < 0 || index > verts.Count) throw new AcException(ErrorStatus.InvalidIndex);
            verts.Insert(index, new Vertex { P = pt, Bulge = bulge, Sw = startWidth, Ew = endWidth });
        }
        public Point2d GetPoint2dAt(int index) => V(index).P;
        /// <summary>Runs the polyline the other way: vertices in reverse order, bulges negated, widths swapped.</summary>
        public void ReverseCurve()
        {
            int n = verts.Count; if (n < 2) return;
            var r = new List<Vertex>();
            for (int k = 0; k < n; k++)
            {
                int seg = k < n - 1 ? n - 2 - k : n - 1; // original segment now run backwards
                var v = verts[n - 1 - k]; var s = verts[seg];
                r.Add(new Vertex { P = v.P, Bulge = -s.Bulge, Sw = s.Ew, Ew = s.Sw });
            }
            verts = r;
        }
        public SegmentType GetSegmentType(int index)
        {
            if (verts.Count == 1) return SegmentType.Point;
            if (index >= verts.Count - 1 && !closed) return SegmentType.Empty;
            Vertex a = V(index), b = verts[(index + 1) % verts.Count];
            if (a.P.GetDistanceTo(b.P) < 1e-12) return SegmentType.Coincident;
            return Math.Abs(a.Bulge) > 1e-12 ? SegmentType.Arc : SegmentType.Line;
        }
        public CircularArc2d GetArcSegment2dAt(int index)
        {
            if (GetSegmentType(index) != SegmentType.Arc) throw new AcException(ErrorStatus.InvalidInput);
            var s = new Seg(new Point3d(V(index).P.X, V(index).P.Y, 0), new Point3d(verts[(index + 1) % verts.Count].P.X, verts[(index + 1) % verts.Count].P.Y, 0), V(index).Bulge);
            s.Arc(out Point2d c, out double r, out double a0);
            double sweep = s.Sweep;
            return new CircularArc2d(c, r, sweep > 0 ? a0 : a0 + sweep, sweep > 0 ? a0 + sweep : a0, sweep < 0);
        }
        public Point3d GetPoint3dAt(int index) { var p = V(index).P; return new Point3d(p.X, p.Y, elevation); }

        internal override List<Seg> Segs()
        {
            var s = new List<Seg>();
            int n = verts.Count;
            Point3d P(int i) => new Point3d(verts[i].P.X, verts[i].P.Y, elevation);
            for (int i = 0; i < n - 1; i++) s.Add(new Seg(P(i), P(i + 1), verts[i].Bulge));
            if (closed && n > 1) s.Add(new Seg(P(n - 1), P(0), verts[n - 1].Bulge));
            if (n == 1) s.Add(new Seg(P(0), P(0)));
            return s;
        }

        internal override void Transform(Matrix3d m)
        {
            double sc = m.ScaleFactor;
            for (int i = 0; i < verts.Count; i++)
            {
                var v = verts[i]; var p = m.Apply(new Point3d(v.P.X, v.P.Y, elevation));
                v.P = new Point2d(p.X, p.Y); v.Sw *= sc; v.Ew *= sc; verts[i] = v;
                if (i == 0) elevation = p.Z;
            }
            // a mirror turns arcs the other way
            Vector3d x = m.Apply(Vector3d.XAxis), y = m.Apply(Vector3d.YAxis);
            if (x.X * y.Y - x.Y * y.X < 0) for (int i = 0; i < verts.Count; i++) { var v = verts[i]; v.Bulge = -v.Bulge; verts[i] = v; }
        }

        internal override string Describe() =>
            "closed=" + (closed ? 1 : 0) + " elev=" + F(elevation) + (ConstantWidth != 0 ? " width=" + F(ConstantWidth) : "") + " vertices=" + verts.Count + " length=" + F(Length) + (closed ? " area=" + F(Area) : "") + "\n    " +
            string.Join(" ", verts.Select(v => F(v.P.X) + "," + F(v.P.Y) + (v.Bulge != 0 ? "(b" + F(v.Bulge) + ")" : "")));
    }

    public class Line : Curve
    {
        internal const string Dxf = "LINE";
        internal Point3d a, b;
        public Line() { }
        public Line(Point3d pointer1, Point3d pointer2) { a = pointer1; b = pointer2; }
        public override Point3d StartPoint { get => a; set => a = value; }
        public override Point3d EndPoint { get => b; set => b = value; }
        public double Length => a.DistanceTo(b);
        public double Angle { get { double x = Math.Atan2(b.Y - a.Y, b.X - a.X); return x < 0 ? x + 2 * Math.PI : x; } }
        public LineSegment3d GetGeCurve() => new LineSegment3d(a, b);
        internal override List<Seg> Segs() => new List<Seg> { new Seg(a, b) };
        internal override double ParamAt(int seg, double f) => f * Length;
        internal override (int, double) SegOfParam(double p) => (0, Length == 0 ? 0 : p / Length);
        internal override void Transform(Matrix3d m) { a = m.Apply(a); b = m.Apply(b); }
        internal override Curve MakeLike(List<(Point3d, double)> pts) { var l = new Line(pts[0].Item1, pts[pts.Count - 1].Item1); CopyCommon(l); return l; }
        internal override string Describe() => F(a) + " " + F(b) + " length=" + F(Length);
    }

    public class Circle : Curve
    {
        internal const string Dxf = "CIRCLE";
        internal Point3d center; internal double radius;
        public Circle() { }
        /// <summary>
        /// The normal argument is ignored and the circle always lies parallel to the XY plane,
        /// unlike AutoCAD, which sets the circle's Normal from it.
        /// </summary>
        public Circle(Point3d center, Vector3d normal, double radius) { this.center = center; this.radius = radius; }
        public Point3d Center { get => center; set => center = value; }
        public double Radius { get => radius; set { if (value <= 0) throw new AcException(ErrorStatus.InvalidInput); radius = value; } }
        public override bool Closed => true;
        public override double Area => Math.PI * radius * radius;
        internal override List<Seg> Segs()
        {
            Point3d p0 = center + new Vector3d(radius, 0, 0), p1 = center - new Vector3d(radius, 0, 0);
            return new List<Seg> { new Seg(p0, p1, 1), new Seg(p1, p0, 1) };
        }
        internal override double ParamAt(int seg, double f) => (seg + f) * Math.PI;
        internal override (int, double) SegOfParam(double p) => p >= Math.PI ? (1, p / Math.PI - 1) : (0, p / Math.PI);
        internal override void Transform(Matrix3d m) { center = m.Apply(center); radius *= m.ScaleFactor; }
        public override DBObjectCollection GetOffsetCurves(double offsetDist)
        {
            var r = new DBObjectCollection();
            if (radius + offsetDist > 0) { var c = new Circle(center, Vector3d.ZAxis, radius + offsetDist); CopyCommon(c); r.Add(c); }
            return r;
        }
        internal override string Describe() => "center=" + F(center) + " r=" + F(radius);
    }

    public class Arc : Curve
    {
        internal const string Dxf = "ARC";
        internal Point3d center; internal double radius, startAngle, endAngle;
        public Arc() { }
        public Arc(Point3d center, double radius, double startAngle, double endAngle) { this.center = center; this.radius = radius; this.startAngle = Norm(startAngle); this.endAngle = Norm(endAngle); }
        /// <summary>
        /// The normal argument is ignored here, so the arc always lies parallel to the XY plane,
        /// unlike AutoCAD, which orients the arc by this normal.
        /// </summary>
        public Arc(Point3d center, Vector3d normal, double radius, double startAngle, double endAngle) : this(center, radius, startAngle, endAngle) { }
        static double Norm(double a) { a %= 2 * Math.PI; return a < 0 ? a + 2 * Math.PI : a; }
        public Point3d Center { get => center; set => center = value; }
        public double Radius { get => radius; set => radius = value; }
        public double StartAngle { get => startAngle; set => startAngle = Norm(value); }
        public double EndAngle { get => endAngle; set => endAngle = Norm(value); }
        public double TotalAngle { get { double s = endAngle - startAngle; return s <= 0 ? s + 2 * Math.PI : s; } }
        public double Length => radius * TotalAngle;
        internal override List<Seg> Segs()
        {
            Point3d p0 = center + new Vector3d(radius * Math.Cos(startAngle), radius * Math.Sin(startAngle), 0);
            Point3d p1 = center + new Vector3d(radius * Math.Cos(endAngle), radius * Math.Sin(endAngle), 0);
            return new List<Seg> { new Seg(p0, p1, Math.Tan(TotalAngle / 4)) };
        }
        internal override double ParamAt(int seg, double f) => startAngle + f * TotalAngle;
        internal override (int, double) SegOfParam(double p) => (0, (p - startAngle) / TotalAngle);
        internal override void Transform(Matrix3d m)
        {
            var s = Segs()[0]; Point3d a = m.Apply(s.A), b = m.Apply(s.B);
            center = m.Apply(center); radius *= m.ScaleFactor;
            startAngle = Norm(Math.Atan2(a.Y - center.Y, a.X - center.X)); endAngle = Norm(Math.Atan2(b.Y - center.Y, b.X - center.X));
        }
        internal override string Describe() => "center=" + F(center) + " r=" + F(radius) + " start=" + F(startAngle) + " end=" + F(endAngle);
    }

    /// <summary>A smooth curve through fit points (a Catmull-Rom curve through them, sampled).</summary>
    public class Spline : Curve
    {
        internal const string Dxf = "SPLINE";
        internal List<Point3d> fit = new List<Point3d>();
        internal bool closedSpline;
        public Spline() { }
        /// <summary>
        /// The start and end tangents, the order and the fit tolerance are all ignored in this
        /// stub; only the fit points are kept. AutoCAD uses these values to shape the fitted
        /// spline.
        /// </summary>
        public Spline(Point3dCollection fitPoints, Vector3d startTangent, Vector3d endTangent, int order, double fitTolerance) { fit.AddRange(fitPoints); }
        /// <summary>
        /// The order and fit tolerance are ignored here; only the fit points are kept, unlike
        /// AutoCAD, which uses both when fitting the spline.
        /// </summary>
        public Spline(Point3dCollection fitPoints, int order, double fitTolerance) { fit.AddRange(fitPoints); }
        public override bool Closed => closedSpline;

        List<Point3d> Dense(int per)
        {
            var r = new List<Point3d>();
            int n = fit.Count;
            if (n < 3) return new List<Point3d>(fit);
            Point3d P(int i) => closedSpline ? fit[((i % n) + n) % n] : fit[Math.Max(0, Math.Min(n - 1, i))];
            int spans = closedSpline ? n : n - 1;
            for (int i = 0; i < spans; i++)
                for (int k = 0; k < per; k++)
                {
                    double t = k / (double)per, t2 = t * t, t3 = t2 * t;
                    Point3d p0 = P(i - 1), p1 = P(i), p2 = P(i + 1), p3 = P(i + 2);
                    double C(double a, double b, double c, double d) => 0.5 * (2 * b + (-a + c) * t + (2 * a - 5 * b + 4 * c - d) * t2 + (-a + 3 * b - 3 * c + d) * t3);
                    r.Add(new Point3d(C(p0.X, p1.X, p2.X, p3.X), C(p0.Y, p1.Y, p2.Y, p3.Y), C(p0.Z, p1.Z, p2.Z, p3.Z)));
                }
            r.Add(closedSpline ? fit[0] : fit[n - 1]);
            return r;
        }

        internal override List<Seg> Segs()
        {
            var d = Dense(16); var s = new List<Seg>();
            for (int i = 0; i < d.Count - 1; i++) s.Add(new Seg(d[i], d[i + 1]));
            if (d.Count == 1) s.Add(new Seg(d[0], d[0]));
            return s;
        }

        /// <summary>The spline as a polyline: precision points per fit span.</summary>
        public Curve ToPolylineWithPrecision(int precision, bool mergeArcs, bool bulges)
        {
            // The mergeArcs and bulges arguments are ignored in this stub, so the result has
            // straight vertices only. AutoCAD can use these flags to produce arc segments.
            var pl = new Polyline(); CopyCommon(pl);
            var d = Dense(Math.Max(1, precision));
            if (closedSpline && d.Count > 1) d.RemoveAt(d.Count - 1);
            for (int i = 0; i < d.Count; i++) pl.AddVertexAt(i, new Point2d(d[i].X, d[i].Y), 0, 0, 0);
            pl.Closed = closedSpline; pl.Elevation = d.Count > 0 ? d[0].Z : 0;
            return pl;
        }

        internal override void Transform(Matrix3d m) { for (int i = 0; i < fit.Count; i++) fit[i] = m.Apply(fit[i]); }
        internal override string Describe() => "fit=" + fit.Count + " " + string.Join(" ", fit.Select(F));
    }

    public class PolylineVertex3d : Entity
    {
        internal const string Dxf = "VERTEX";
        internal Point3d position;
        public PolylineVertex3d() { }
        public PolylineVertex3d(Point3d position) { this.position = position; }
        public Point3d Position { get => position; set => position = value; }
        internal override List<Point3d> ExtentPoints() => new List<Point3d> { position };
        internal override void Transform(Matrix3d m) { position = m.Apply(position); }
        internal override NtsGeometry Shape(GeometryFactory gf) => gf.CreatePoint(new Coordinate(position.X, position.Y));
        internal override string Describe() => F(position);
    }

    public class Polyline3d : Curve, IEnumerable
    {
        internal const string Dxf = "POLYLINE";
        internal List<ObjectId> vertexIds = new List<ObjectId>();
        internal bool closed;
        public Polyline3d() { }
        public override bool Closed { get => closed; set => closed = value; }
        public double Length => TotalLength;
        internal List<Point3d> Points() => vertexIds.Where(i => !i.IsErased).Select(i => ((PolylineVertex3d)i.Obj).position).ToList();
        public ObjectId AppendVertex(PolylineVertex3d vertex)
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
            var p = Points(); var s = new List<Seg>();
            for (int i = 0; i < p.Count - 1; i++) s.Add(new Seg(p[i], p[i + 1]));
            if (closed && p.Count > 2) s.Add(new Seg(p[p.Count - 1], p[0]));
            if (p.Count == 1) s.Add(new Seg(p[0], p[0]));
            return s;
        }
        internal override void Transform(Matrix3d m) { foreach (var i in vertexIds) ((PolylineVertex3d)i.Obj).Transform(m); }
        internal override string Describe() => "closed=" + (closed ? 1 : 0) + " vertices=" + Points().Count + " length=" + F(Length) + "\n    " + string.Join(" ", Points().Select(p => F(p.X) + "," + F(p.Y) + "," + F(p.Z)));
    }
}
