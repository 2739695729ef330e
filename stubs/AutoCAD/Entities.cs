// Stands in for AutoCAD's drawable objects (Autodesk.AutoCAD.DatabaseServices Entity, points, texts, blocks with attributes, hatches, tables).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using NetTopologySuite.Geometries;
using NtsGeometry = NetTopologySuite.Geometries.Geometry;
using AcColor = Autodesk.AutoCAD.Colors.Color;
using AcException = Autodesk.AutoCAD.Runtime.Exception;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public enum LineWeight
    {
        ByLayer = -1, ByBlock = -2, ByLineWeightDefault = -3, LineWeight000 = 0, LineWeight005 = 5, LineWeight009 = 9,
        LineWeight013 = 13, LineWeight015 = 15, LineWeight018 = 18, LineWeight020 = 20, LineWeight025 = 25, LineWeight030 = 30,
        LineWeight035 = 35, LineWeight040 = 40, LineWeight050 = 50, LineWeight053 = 53, LineWeight060 = 60, LineWeight070 = 70,
        LineWeight080 = 80, LineWeight090 = 90, LineWeight100 = 100, LineWeight106 = 106, LineWeight120 = 120,
        LineWeight140 = 140, LineWeight158 = 158, LineWeight200 = 200, LineWeight211 = 211,
    }
    public enum TextHorizontalMode { TextLeft = 0, TextCenter = 1, TextRight = 2, TextAlign = 3, TextMid = 4, TextFit = 5 }
    public enum TextVerticalMode { TextBase = 0, TextBottom = 1, TextVerticalMid = 2, TextTop = 3 }
    public enum AttachmentPoint { TopLeft = 1, TopCenter = 2, TopRight = 3, MiddleLeft = 4, MiddleCenter = 5, MiddleRight = 6, BottomLeft = 7, BottomCenter = 8, BottomRight = 9 }

    public abstract class Entity : DBObject
    {
        internal string layer;
        internal AcColor color = AcColor.FromColorIndex(Colors.ColorMethod.ByLayer, 256);
        internal LineWeight lineWeight = LineWeight.ByLayer;
        internal string linetype = "ByLayer";
        internal bool visible = true;
        [NonSerialized] internal bool highlighted;

        /// <summary>The database a new entity's names are checked against: its own, else the active drawing's.</summary>
        internal Database NameDb => db ?? Database.Working;

        public string Layer
        {
            get => layer ?? "0";
            set
            {
                Database d = NameDb;
                if (d != null)
                {
                    ObjectId id = d.LayerId(value);
                    if (id.IsNull) throw new AcException(ErrorStatus.KeyNotFound);
                    value = ((LayerTableRecord)id.Obj).name;
                }
                layer = value;
            }
        }
        public AcColor Color { get => color; set => color = value; }
        public int ColorIndex { get => color.ColorIndex; set => color = AcColor.FromColorIndex(value == 256 ? Colors.ColorMethod.ByLayer : value == 0 ? Colors.ColorMethod.ByBlock : Colors.ColorMethod.ByAci, (short)value); }
        public Colors.EntityColor EntityColor => new Colors.EntityColor(color);
        public LineWeight LineWeight { get => lineWeight; set => lineWeight = value; }
        public bool Visible { get => visible; set => visible = value; }
        internal double linetypeScale = 1; internal byte alpha = 255;
        public double LinetypeScale { get => linetypeScale; set => linetypeScale = value; }
        public Colors.Transparency Transparency { get => new Colors.Transparency(alpha); set => alpha = value.Alpha; }
        public Extents3d? Bounds => TryExtents();

        /// <summary>Joins a polyline or line that touches this polyline's start or end onto it.</summary>
        public void JoinEntity(Entity secondaryEntity)
        {
            // Only a Polyline accepts a join in this stub, and only from a curve. Any other
            // pairing throws NotApplicable.
            if (!(this is Polyline pl) || !(secondaryEntity is Curve other)) throw new AcException(ErrorStatus.NotApplicable);
            if (!writeOpen) throw new AcException(ErrorStatus.NotOpenForWrite);
            // Only the other curve's vertices, or its start and end points, are taken, and each is
            // added with zero bulge and zero width. An arc or a bulged polyline segment therefore
            // joins as a straight piece in this stub, whereas AutoCAD keeps the joined arcs.
            var pts = other is Polyline op ? Enumerable.Range(0, op.NumberOfVertices).Select(i => op.GetPoint2dAt(i)).ToList()
                : new List<Point2d> { new Point2d(other.StartPoint.X, other.StartPoint.Y), new Point2d(other.EndPoint.X, other.EndPoint.Y) };
            if (pts.Count < 2 || pl.NumberOfVertices < 1 || pl.Closed) throw new AcException(ErrorStatus.InvalidInput);
            Point2d s = pl.GetPoint2dAt(0), e = pl.GetPoint2dAt(pl.NumberOfVertices - 1);
            const double tol = 1e-8;
            if (e.GetDistanceTo(pts[0]) < tol) { }
            else if (e.GetDistanceTo(pts[pts.Count - 1]) < tol) pts.Reverse();
            else if (s.GetDistanceTo(pts[pts.Count - 1]) < tol) { for (int i = pts.Count - 2; i >= 0; i--) pl.AddVertexAt(0, pts[i], 0, 0, 0); return; }
            else if (s.GetDistanceTo(pts[0]) < tol) { for (int i = 1; i < pts.Count; i++) pl.AddVertexAt(0, pts[i], 0, 0, 0); return; }
            else throw new AcException(ErrorStatus.InvalidInput);
            for (int i = 1; i < pts.Count; i++) pl.AddVertexAt(pl.NumberOfVertices, pts[i], 0, 0, 0);
        }

        /// <summary>Takes the current layer when the entity joins a database with no layer of its own.</summary>
        internal void SetDefaultsFrom(Database d)
        {
            if (layer == null) layer = d.clayer.IsNull ? "0" : ((LayerTableRecord)d.clayer.Obj).name;
        }
        public void SetDatabaseDefaults() { Database d = NameDb; if (d != null) { layer = null; SetDefaultsFrom(d); } }
        public void SetDatabaseDefaults(Database d) { layer = null; SetDefaultsFrom(d); }

        /// <summary>
        /// Copies only the layer, color, lineweight, linetype and visibility. Linetype scale and
        /// transparency keep their old values, whereas AutoCAD's SetPropertiesFrom copies those as
        /// well.
        /// </summary>
        public void SetPropertiesFrom(Entity entity)
        {
            layer = entity.layer; color = entity.color; lineWeight = entity.lineWeight; linetype = entity.linetype; visible = entity.visible;
        }

        /// <summary>
        /// Only sets a flag in this stub; AutoCAD also shows the entity highlighted in the drawing
        /// window.
        /// </summary>
        public void Highlight() { highlighted = true; }
        public void Unhighlight() { highlighted = false; }

        public Extents3d GeometricExtents
        {
            get { Extents3d? e = TryExtents(); if (e == null) throw new AcException(ErrorStatus.NullExtents); return e.Value; }
        }
        internal Extents3d? TryExtents()
        {
            var pts = ExtentPoints();
            if (pts == null || pts.Count == 0) return null;
            var e = new Extents3d(pts[0], pts[0]);
            foreach (var p in pts) e.AddPoint(p);
            return e;
        }

        public void TransformBy(Matrix3d transform) => Transform(transform);

        public object Clone()
        {
            var c = (Entity)Snapshot();
            return c;
        }

        public void IntersectWith(Entity entityPointer, Intersect intersectType, Point3dCollection points, IntPtr thisGraphicSystemMarker, IntPtr otherGraphicSystemMarker)
        {
            bool extThis = intersectType == Intersect.ExtendThis || intersectType == Intersect.ExtendBoth;
            bool extOther = intersectType == Intersect.ExtendArgument || intersectType == Intersect.ExtendBoth;
            var a = Pieces().ToList(); var b = entityPointer.Pieces().ToList();
            bool closedA = this is Curve ca && ca.Closed, closedB = entityPointer is Curve cb && cb.Closed;
            for (int i = 0; i < a.Count; i++)
                for (int j = 0; j < b.Count; j++)
                {
                    // only the open ends of a curve run on when extended
                    bool ea = extThis && !closedA && (a[i].IsArc ? a.Count == 1 : (i == 0 || i == a.Count - 1));
                    bool eb = extOther && !closedB && (b[j].IsArc ? b.Count == 1 : (j == 0 || j == b.Count - 1));
                    foreach (var (f, g) in Seg.Cross(a[i], ea, b[j], eb, false))
                    {
                        if (ea && a.Count > 1 && ((i == 0 && f > 1 + 1e-9) || (i == a.Count - 1 && f < -1e-9))) continue;
                        if (eb && b.Count > 1 && ((j == 0 && g > 1 + 1e-9) || (j == b.Count - 1 && g < -1e-9))) continue;
                        Point3d p = a[i].At(f);
                        if (!points.Any(q => q.DistanceTo(p) < 1e-9)) points.Add(p);
                    }
                }
        }
        /// <summary>
        /// The projection plane is ignored, and the intersection is found in plan exactly as in the
        /// other overload. AutoCAD first projects both entities onto that plane.
        /// </summary>
        public void IntersectWith(Entity entityPointer, Intersect intersectType, Plane projectionPlane, Point3dCollection points, IntPtr thisGraphicSystemMarker, IntPtr otherGraphicSystemMarker)
            => IntersectWith(entityPointer, intersectType, points, thisGraphicSystemMarker, otherGraphicSystemMarker);

        // ---- what each kind supplies ----
        internal abstract List<Point3d> ExtentPoints();
        internal abstract void Transform(Matrix3d m);
        /// <summary>The entity's footprint in plan, for selection by window, polygon and fence.</summary>
        internal abstract NtsGeometry Shape(GeometryFactory gf);
        /// <summary>Straight and arc pieces the entity is drawn with, for intersections.</summary>
        internal virtual IEnumerable<Seg> Pieces() => Enumerable.Empty<Seg>();
        internal abstract string Describe();

        internal static string F(double v) => v.ToString("0.####", CultureInfo.InvariantCulture);
        internal static string F(Point3d p) => F(p.X) + "," + F(p.Y) + "," + F(p.Z);
    }

    public class DBPoint : Entity
    {
        internal const string Dxf = "POINT";
        internal Point3d position;
        public DBPoint() { }
        public DBPoint(Point3d position) { this.position = position; }
        public Point3d Position { get => position; set => position = value; }
        internal override List<Point3d> ExtentPoints() => new List<Point3d> { position };
        internal override void Transform(Matrix3d m) { position = m.Apply(position); }
        internal override NtsGeometry Shape(GeometryFactory gf) => gf.CreatePoint(new Coordinate(position.X, position.Y));
        internal override string Describe() => F(position);
    }

    public class DBText : Entity
    {
        internal const string Dxf = "TEXT";
        internal Point3d position, alignmentPoint;
        internal double height = 2.5, rotation, widthFactor = 1, oblique;
        internal string text = "";
        internal TextHorizontalMode hmode; internal TextVerticalMode vmode;
        internal ObjectId style;
        public DBText() { }
        public Point3d Position { get => position; set => position = value; }
        public Point3d AlignmentPoint { get => alignmentPoint; set => alignmentPoint = value; }
        public double Height { get => height; set => height = value; }
        public double Rotation { get => rotation; set => rotation = value; }
        public string TextString { get => text; set => text = value ?? ""; }
        public TextHorizontalMode HorizontalMode { get => hmode; set => hmode = value; }
        public TextVerticalMode VerticalMode { get => vmode; set => vmode = value; }
        public ObjectId TextStyleId { get => style.IsNull ? (NameDb?.textStyle ?? ObjectId.Null) : style; set => style = value; }
        bool Aligned => hmode != TextHorizontalMode.TextLeft || vmode != TextVerticalMode.TextBase;
        /// <summary>Width of the text by a plain estimate of the glyphs (0.6 of the height each).</summary>
        internal double TextWidth => text.Length * height * 0.6 * widthFactor;

        /// <summary>Places the insertion point from the alignment point for aligned texts.</summary>
        public void AdjustAlignment(Database alternateDatabaseToUse)
        {
            // The database argument is ignored here. The width comes from the fixed per-character
            // estimate in TextWidth rather than from the text style's font, as AutoCAD measures
            // it.
            if (!Aligned) return;
            double w = TextWidth, dx = hmode == TextHorizontalMode.TextCenter || hmode == TextHorizontalMode.TextMid ? -w / 2 : hmode == TextHorizontalMode.TextRight ? -w : 0;
            double dy = vmode == TextVerticalMode.TextVerticalMid || hmode == TextHorizontalMode.TextMid ? -height / 2 : vmode == TextVerticalMode.TextTop ? -height : 0;
            double c = Math.Cos(rotation), s = Math.Sin(rotation);
            position = new Point3d(alignmentPoint.X + dx * c - dy * s, alignmentPoint.Y + dx * s + dy * c, alignmentPoint.Z);
        }

        internal Point3d[] Box()
        {
            Point3d o = position; double w = TextWidth, c = Math.Cos(rotation), s = Math.Sin(rotation);
            Point3d P(double x, double y) => new Point3d(o.X + x * c - y * s, o.Y + x * s + y * c, o.Z);
            return new[] { P(0, 0), P(w, 0), P(w, height), P(0, height) };
        }
        internal override List<Point3d> ExtentPoints() => Box().ToList();
        internal override void Transform(Matrix3d m)
        {
            Vector3d x = m.Apply(new Vector3d(Math.Cos(rotation), Math.Sin(rotation), 0));
            position = m.Apply(position); alignmentPoint = m.Apply(alignmentPoint);
            height *= m.ScaleFactor; rotation = Math.Atan2(x.Y, x.X);
        }
        internal override NtsGeometry Shape(GeometryFactory gf) { var b = Box(); return gf.CreatePolygon(b.Concat(new[] { b[0] }).Select(p => new Coordinate(p.X, p.Y)).ToArray()); }
        internal override string Describe() => F(position) + " h=" + F(height) + (rotation != 0 ? " rot=" + F(rotation) : "") + " \"" + text + "\"";
    }

    public class AttributeDefinition : DBText
    {
        internal new const string Dxf = "ATTDEF";
        internal string tag = "", prompt = ""; internal bool constant, invisible; internal int fieldLength;
        public AttributeDefinition() { }
        public AttributeDefinition(Point3d position, string text, string tag, string prompt, ObjectId style) { this.position = position; this.text = text; this.tag = tag; this.prompt = prompt; this.style = style; }
        public string Tag { get => tag; set => tag = value; }
        public string Prompt { get => prompt; set => prompt = value; }
        public bool Constant { get => constant; set => constant = value; }
        public int FieldLength { get => fieldLength; set => fieldLength = value; }
        internal override string Describe() => "tag=" + tag + " " + base.Describe();
    }

    public class AttributeReference : DBText
    {
        internal new const string Dxf = "ATTRIB";
        internal string tag = ""; internal bool invisible; internal int fieldLength;
        public AttributeReference() { }
        public string Tag { get => tag; set => tag = value; }
        public int FieldLength { get => fieldLength; set => fieldLength = value; }
        /// <summary>Takes the definition's text properties, placed by the block reference's transform.</summary>
        public void SetAttributeFromBlock(AttributeDefinition attDef, Matrix3d blockTransform)
        {
            SetPropertiesFrom(attDef);
            tag = attDef.tag; text = attDef.text; invisible = attDef.invisible; fieldLength = attDef.fieldLength;
            height = attDef.height; rotation = attDef.rotation; widthFactor = attDef.widthFactor; oblique = attDef.oblique;
            hmode = attDef.hmode; vmode = attDef.vmode; style = attDef.style;
            position = attDef.position; alignmentPoint = attDef.alignmentPoint;
            Transform(blockTransform);
        }
        internal override string Describe() => "tag=" + tag + " " + base.Describe();
    }

    public class AttributeCollection : IEnumerable
    {
        readonly BlockReference owner;
        internal AttributeCollection(BlockReference br) { owner = br; }
        public int Count => owner.attributes.Count(i => !i.IsErased);
        public ObjectId this[int index] => owner.attributes.Where(i => !i.IsErased).ElementAt(index);
        public ObjectId AppendAttribute(AttributeReference attributeToAdd)
        {
            if (owner.db == null) throw new AcException(ErrorStatus.NotInDatabase);
            owner.db.Register(attributeToAdd, owner);
            if (attributeToAdd.layer == null) attributeToAdd.layer = owner.layer;
            owner.attributes.Add(attributeToAdd.ObjectId);
            owner.db.TransactionManager.Created(attributeToAdd);
            return attributeToAdd.ObjectId;
        }
        public IEnumerator GetEnumerator() => owner.attributes.Where(i => !i.IsErased).ToList().GetEnumerator();
    }

    public class BlockReference : Entity
    {
        internal const string Dxf = "INSERT";
        internal Point3d position; internal ObjectId block; internal Scale3d scale = new Scale3d(1, 1, 1); internal double rotation;
        internal List<ObjectId> attributes = new List<ObjectId>();
        public BlockReference(Point3d position, ObjectId blockTableRecord) { this.position = position; block = blockTableRecord; }
        public Point3d Position { get => position; set => position = value; }
        public ObjectId BlockTableRecord { get => block; set => block = value; }
        public string Name => block.IsNull ? "" : ((BlockTableRecord)block.Obj).name;
        public Scale3d ScaleFactors { get => scale; set => scale = value; }
        public double Rotation { get => rotation; set => rotation = value; }
        public AttributeCollection AttributeCollection => new AttributeCollection(this);
        public Matrix3d BlockTransform
        {
            get
            {
                var btr = block.Obj as BlockTableRecord;
                Point3d org = btr?.origin ?? Point3d.Origin;
                return Matrix3d.Displacement(position - Point3d.Origin) * Matrix3d.Rotation(rotation, Vector3d.ZAxis, Point3d.Origin) * Scaling() * Matrix3d.Displacement(Point3d.Origin - org);
            }
        }
        Matrix3d Scaling() => Matrix3d.Scale(scale.X, scale.Y, scale.Z);

        IEnumerable<Entity> Content() => block.Obj is BlockTableRecord btr ? btr.entities.Where(i => !i.IsErased).Select(i => i.Obj).OfType<Entity>().Where(e => !(e is AttributeDefinition)) : Enumerable.Empty<Entity>();
        IEnumerable<Entity> Attributes() => attributes.Where(i => !i.IsErased).Select(i => (Entity)i.Obj);
        internal override List<Point3d> ExtentPoints()
        {
            Matrix3d m = BlockTransform;
            var pts = Content().SelectMany(e => e.ExtentPoints()).Select(p => m.Apply(p)).ToList();
            pts.AddRange(Attributes().Where(a => a.visible).SelectMany(a => a.ExtentPoints()));
            if (pts.Count == 0) pts.Add(position);
            return pts;
        }
        internal override void Transform(Matrix3d m)
        {
            Vector3d x = m.Apply(new Vector3d(Math.Cos(rotation), Math.Sin(rotation), 0));
            position = m.Apply(position); rotation = Math.Atan2(x.Y, x.X);
            double f = m.ScaleFactor; scale = new Scale3d(scale.X * f, scale.Y * f, scale.Z * f);
            foreach (var a in Attributes()) a.Transform(m);
        }
        internal override IEnumerable<Seg> Pieces()
        {
            Matrix3d m = BlockTransform;
            foreach (var e in Content())
                foreach (var s in e.Pieces()) yield return new Seg(m.Apply(s.A), m.Apply(s.B), s.Bulge);
        }
        internal override NtsGeometry Shape(GeometryFactory gf)
        {
            Matrix3d m = BlockTransform;
            var parts = new List<NtsGeometry>();
            foreach (var e in Content()) { var c = (Entity)e.Clone(); c.Transform(m); parts.Add(c.Shape(gf)); }
            foreach (var a in Attributes()) parts.Add(a.Shape(gf));
            if (parts.Count == 0) return gf.CreatePoint(new Coordinate(position.X, position.Y));
            return gf.BuildGeometry(parts);
        }
        internal override string Describe() =>
            "block=" + Name + " at " + F(position) + (rotation != 0 ? " rot=" + F(rotation) : "") + (scale.X != 1 ? " scale=" + F(scale.X) : "") +
            string.Concat(Attributes().OfType<AttributeReference>().Select(a => "\n    attribute " + a.tag + "=\"" + a.text + "\""));
    }

    public class MText : Entity
    {
        internal const string Dxf = "MTEXT";
        internal Point3d location; internal string contents = ""; internal double textHeight = 2.5, width, rotation;
        internal AttachmentPoint attachment = AttachmentPoint.TopLeft; internal ObjectId style;
        public MText() { }
        public Point3d Location { get => location; set => location = value; }
        public string Contents { get => contents; set => contents = value ?? ""; }
        /// <summary>The contents without format codes.</summary>
        public string Text => System.Text.RegularExpressions.Regex.Replace(contents.Replace("\\P", "\n"), @"\\[A-Za-z][^;\\{}]*;|[{}]", "");
        public double TextHeight { get => textHeight; set => textHeight = value; }
        /// <summary>
        /// In this stub the height is estimated from the number of lines, and the setter drops its
        /// value; AutoCAD keeps a height that is set.
        /// </summary>
        public double Height { get => TextLines * textHeight * 5.0 / 3.0; set { } }
        public double Width { get => width; set => width = value; }
        public double Rotation { get => rotation; set => rotation = value; }
        public AttachmentPoint Attachment { get => attachment; set => attachment = value; }
        public ObjectId TextStyleId { get => style.IsNull ? (NameDb?.textStyle ?? ObjectId.Null) : style; set => style = value; }
        int TextLines => Math.Max(1, Text.Split('\n').Length);
        internal Point3d[] Box()
        {
            double w = width > 0 ? width : Text.Split('\n').Max(l => l.Length) * textHeight * 0.6, h = Height;
            int a = (int)attachment - 1;
            double x0 = -(a % 3) * w / 2, y0 = (a / 3) * h / 2;
            double c = Math.Cos(rotation), s = Math.Sin(rotation);
            Point3d P(double x, double y) => new Point3d(location.X + x * c - y * s, location.Y + x * s + y * c, location.Z);
            return new[] { P(x0, y0 - h), P(x0 + w, y0 - h), P(x0 + w, y0), P(x0, y0) };
        }
        internal override List<Point3d> ExtentPoints() => Box().ToList();
        internal override void Transform(Matrix3d m)
        {
            Vector3d x = m.Apply(new Vector3d(Math.Cos(rotation), Math.Sin(rotation), 0));
            location = m.Apply(location); textHeight *= m.ScaleFactor; width *= m.ScaleFactor; rotation = Math.Atan2(x.Y, x.X);
        }
        internal override NtsGeometry Shape(GeometryFactory gf) { var b = Box(); return gf.CreatePolygon(b.Concat(new[] { b[0] }).Select(p => new Coordinate(p.X, p.Y)).ToArray()); }
        internal override string Describe() => F(location) + " h=" + F(textHeight) + " \"" + Text.Replace("\n", "\\n") + "\"";
    }
}
