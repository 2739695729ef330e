// Stands in for AutoCAD's command line (Autodesk.AutoCAD.EditorInput): prompts answered from the script, selection sets and filters.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Host;
using NetTopologySuite.Geometries;

namespace Autodesk.AutoCAD.EditorInput
{
    public enum PromptStatus { OK = 5100, None = 5000, Error = -5001, Cancel = -5002, Keyword = -5005, Modeless = 5027, Other = 5028 }

    public class Keyword
    {
        internal Keyword(string g, string l, string d) { GlobalName = g; LocalName = l; DisplayName = d; }
        public string GlobalName { get; }
        public string LocalName { get; }
        public string DisplayName { get; }
    }

    public class KeywordCollection : IEnumerable
    {
        internal readonly List<Keyword> items = new List<Keyword>();
        public void Add(string globalName) => Add(globalName, globalName, globalName);
        public void Add(string globalName, string localName) => Add(globalName, localName, localName);
        public void Add(string globalName, string localName, string displayName) => items.Add(new Keyword(globalName, localName, displayName));
        public string Default { get; set; }
        public int Count => items.Count;
        public IEnumerator GetEnumerator() => items.GetEnumerator();
        /// <summary>The keyword an answer names: its whole name, or its capitalised short form.</summary>
        internal Keyword Match(string s)
        {
            s = s.Trim().TrimStart('_');
            if (s.Length == 0) return null;
            foreach (var k in items)
            {
                if (string.Equals(k.GlobalName, s, StringComparison.OrdinalIgnoreCase) || string.Equals(k.LocalName, s, StringComparison.OrdinalIgnoreCase)) return k;
                string abbr = new string(k.LocalName.TakeWhile(char.IsUpper).ToArray());
                if (abbr.Length == 0) abbr = k.LocalName;
                if (s.Length >= abbr.Length && k.LocalName.StartsWith(s, StringComparison.OrdinalIgnoreCase)) return k;
            }
            return null;
        }
    }

    public abstract class PromptOptions
    {
        protected PromptOptions(string message) { Message = message; }
        public string Message { get; set; }
        public KeywordCollection Keywords { get; } = new KeywordCollection();
        internal string Text => Keywords.Count > 0 && !Message.Contains("[") ? Message + " [" + string.Join("/", Keywords.items.Select(k => k.DisplayName)) + "]" : Message;
    }

    public class PromptPointOptions : PromptOptions
    {
        public PromptPointOptions(string message) : base(message) { }
        public PromptPointOptions(string messageAndKeywords, string globalKeywords) : base(messageAndKeywords) { foreach (var k in globalKeywords.Split(' ')) if (k.Length > 0) Keywords.Add(k); }
        public bool AllowNone { get; set; }
        public bool UseBasePoint { get; set; }
        public Point3d BasePoint { get; set; }
        public bool UseDashedLine { get; set; }
        public bool AllowArbitraryInput { get; set; }
    }

    public class PromptCornerOptions : PromptPointOptions
    {
        public PromptCornerOptions(string message, Point3d basePoint) : base(message) { BasePoint = basePoint; UseBasePoint = true; }
    }

    public class PromptDistanceOptions : PromptOptions
    {
        public PromptDistanceOptions(string message) : base(message) { }
        public bool AllowNone { get; set; }
        public bool AllowZero { get; set; } = true;
        public bool AllowNegative { get; set; } = true;
        public double DefaultValue { get; set; }
        public bool UseDefaultValue { get; set; }
        public bool UseBasePoint { get; set; }
        public Point3d BasePoint { get; set; }
        public bool UseDashedLine { get; set; }
        public bool AllowArbitraryInput { get; set; }
    }

    public class PromptDoubleOptions : PromptOptions
    {
        public PromptDoubleOptions(string message) : base(message) { }
        public bool AllowArbitraryInput { get; set; }
        public bool AllowNone { get; set; }
        public bool AllowZero { get; set; } = true;
        public bool AllowNegative { get; set; } = true;
        public double DefaultValue { get; set; }
        public bool UseDefaultValue { get; set; }
    }

    public class PromptIntegerOptions : PromptOptions
    {
        public PromptIntegerOptions(string message) : base(message) { }
        public bool AllowArbitraryInput { get; set; }
        public bool AllowNone { get; set; }
        public bool AllowZero { get; set; } = true;
        public bool AllowNegative { get; set; } = true;
        public int DefaultValue { get; set; }
        public bool UseDefaultValue { get; set; }
    }

    public class PromptStringOptions : PromptOptions
    {
        public PromptStringOptions(string message) : base(message) { }
        public bool AllowSpaces { get; set; }
        public string DefaultValue { get; set; } = "";
        public bool UseDefaultValue { get; set; }
    }

    public class PromptKeywordOptions : PromptOptions
    {
        public PromptKeywordOptions(string message) : base(message) { }
        public PromptKeywordOptions(string messageAndKeywords, string globalKeywords) : base(messageAndKeywords) { foreach (var k in globalKeywords.Split(' ')) if (k.Length > 0) Keywords.Add(k); }
        public bool AllowNone { get; set; }
    }

    public class PromptEntityOptions : PromptOptions
    {
        internal string reject = "\nInvalid object."; internal readonly List<(Type, bool)> allowed = new List<(Type, bool)>();
        public PromptEntityOptions(string message) : base(message) { }
        public bool AllowNone { get; set; }
        public void SetRejectMessage(string message) { reject = message; }
        /// <summary>
        /// No check is made here that SetRejectMessage was called first; AutoCAD throws when
        /// AddAllowedClass is called before SetRejectMessage.
        /// </summary>
        public void AddAllowedClass(Type type, bool exactMatch) => allowed.Add((type, exactMatch));
    }

    public class PromptSelectionOptions
    {
        public string MessageForAdding { get; set; }
        public bool SingleOnly { get; set; }
        public bool AllowDuplicates { get; set; }
        /// <summary>With it a single pick ends the selection, as SingleOnly does.</summary>
        public bool SinglePickInSpace { get; set; }
        public KeywordCollection Keywords { get; } = new KeywordCollection();
        /// <summary>Asks for pick details with the selection; the stand-in's picked objects carry their pick point.</summary>
        public bool PrepareOptionalDetails { get; set; }
    }

    public class PromptResult
    {
        internal PromptResult(PromptStatus s, string str) { Status = s; StringResult = str; }
        public PromptStatus Status { get; }
        public string StringResult { get; }
        public override string ToString() => "(" + Status + "," + StringResult + ")";
    }
    public class PromptPointResult : PromptResult
    {
        internal PromptPointResult(PromptStatus s, Point3d v, string str = null) : base(s, str) { Value = v; }
        public Point3d Value { get; }
    }
    public class PromptDoubleResult : PromptResult
    {
        internal PromptDoubleResult(PromptStatus s, double v, string str = null) : base(s, str) { Value = v; }
        public double Value { get; }
    }
    public class PromptIntegerResult : PromptResult
    {
        internal PromptIntegerResult(PromptStatus s, int v, string str = null) : base(s, str) { Value = v; }
        public int Value { get; }
    }
    public class PromptEntityResult : PromptResult
    {
        internal PromptEntityResult(PromptStatus s, ObjectId id, Point3d p, string str = null) : base(s, str) { ObjectId = id; PickedPoint = p; }
        public ObjectId ObjectId { get; }
        public Point3d PickedPoint { get; }
    }
    public class PromptSelectionResult
    {
        internal PromptSelectionResult(PromptStatus s, SelectionSet v) { Status = s; Value = v; }
        public PromptStatus Status { get; }
        public SelectionSet Value { get; }
    }

    public enum SelectionMethod { NonGraphical = 0, PickPoint = 1, Window = 2, Crossing = 3, Fence = 4, SubEntity = 5, Unavailable = 6 }
    public class PickPointDescriptor
    {
        internal PickPointDescriptor(Point3d p) { PointOnLine = p; }
        public Point3d PointOnLine { get; }
    }
    public class SelectedObject
    {
        internal SelectedObject(ObjectId id) { ObjectId = id; }
        public ObjectId ObjectId { get; }
        public virtual SelectionMethod SelectionMethod => SelectionMethod.NonGraphical;
    }
    /// <summary>The objects of a selection set, as a collection of SelectedObject.</summary>
    public class SelectedObjectCollection : IEnumerable
    {
        readonly SelectionSet set;
        SelectedObjectCollection(SelectionSet s) { set = s; }
        public int Count => set.Count;
        public SelectedObject this[int index] => set[index];
        public IEnumerator GetEnumerator() => set.GetEnumerator();
        public static implicit operator SelectedObjectCollection(SelectionSet s) => s == null ? null : new SelectedObjectCollection(s);
    }
    /// <summary>An object picked at a point.</summary>
    public class PickPointSelectedObject : SelectedObject
    {
        internal PickPointSelectedObject(ObjectId id, Point3d p) : base(id) { PickPoint = new PickPointDescriptor(p); }
        public override SelectionMethod SelectionMethod => SelectionMethod.PickPoint;
        public PickPointDescriptor PickPoint { get; }
    }

    public class SelectionSet : IEnumerable
    {
        readonly List<ObjectId> ids;
        internal SelectionSet(IEnumerable<ObjectId> i) { ids = i.ToList(); }
        public int Count => ids.Count;
        public ObjectId[] GetObjectIds() => ids.ToArray();
        /// <summary>Objects picked at a point (answer handle@x,y) and where.</summary>
        internal Dictionary<ObjectId, Point3d> picks;
        public SelectedObject this[int index] => picks != null && picks.TryGetValue(ids[index], out Point3d p) ? new PickPointSelectedObject(ids[index], p) : new SelectedObject(ids[index]);
        public IEnumerator GetEnumerator() => Enumerable.Range(0, ids.Count).Select(i => this[i]).ToList().GetEnumerator();
        public static SelectionSet FromObjectIds(ObjectId[] ids) => new SelectionSet(ids);
    }

    /// <summary>A DXF selection filter: group tests joined by AND, OR, NOT, XOR groups and relational tests.</summary>
    public class SelectionFilter
    {
        readonly TypedValue[] values;
        public SelectionFilter(TypedValue[] value) { values = value ?? new TypedValue[0]; }

        internal bool Matches(Entity e)
        {
            int i = 0;
            bool r = Group(e, ref i, "AND", null);
            return r;
        }

        bool Group(Entity e, ref int i, string kind, string end)
        {
            var results = new List<bool>();
            while (i < values.Length)
            {
                TypedValue v = values[i];
                if (v.TypeCode == -4)
                {
                    string op = Convert.ToString(v.Value).Trim().ToUpperInvariant();
                    if (op.StartsWith("<")) { i++; string k = op.Substring(1); results.Add(Group(e, ref i, k, k + ">")); continue; }
                    if (op.EndsWith(">")) { if (op != end) throw new Runtime.Exception(Runtime.ErrorStatus.InvalidInput, "unbalanced filter " + op); i++; break; }
                    // relational test on the next item
                    i++;
                    if (i >= values.Length) throw new Runtime.Exception(Runtime.ErrorStatus.InvalidInput, "filter ends after " + op);
                    results.Add(Test(e, values[i], op)); i++;
                    continue;
                }
                results.Add(Test(e, v, "=")); i++;
            }
            switch (kind)
            {
                case "OR": return results.Any(x => x);
                case "NOT": return !results.All(x => x);
                case "XOR": return results.Count(x => x) == 1;
                default: return results.All(x => x);
            }
        }

        static bool Test(Entity e, TypedValue v, string op)
        {
            int code = v.TypeCode;
            if (code == 1001) return e.GetXDataForApplication(Convert.ToString(v.Value)) != null;
            object actual = Dxf.Get(e, code);
            if (actual == null) return false;
            if (v.Value is string pat && !(actual is double) && !(actual is int))
                return op == "=" || op == "*" ? Dxf.WcMatch(Convert.ToString(actual, CultureInfo.InvariantCulture), pat) : op == "!=" || op == "/=" || op == "<>" ? !Dxf.WcMatch(Convert.ToString(actual), pat) : false;
            if (actual is Point3d p && v.Value is Point3d q)
                return op == "=" || op == "*" ? p.IsEqualTo(q) : op == "!=" ? !p.IsEqualTo(q) : false;
            double a = Convert.ToDouble(actual, CultureInfo.InvariantCulture), b = Convert.ToDouble(v.Value, CultureInfo.InvariantCulture);
            switch (op)
            {
                case "*": return true;
                case "=": return a == b;
                case "!=": case "/=": case "<>": return a != b;
                case "<": return a < b;
                case "<=": return a <= b;
                case ">": return a > b;
                case ">=": return a >= b;
                case "&": return ((long)a & (long)b) != 0;
                case "&=": return ((long)a & (long)b) == (long)b;
                default: throw new Runtime.Exception(Runtime.ErrorStatus.InvalidInput, "filter operator " + op);
            }
        }
    }

    /// <summary>DXF group values of entities, and AutoCAD's wildcard matching.</summary>
    static class Dxf
    {
        internal static object Get(Entity e, int code)
        {
            switch (code)
            {
                case 0: return DBObject.DxfNameOf(e.GetType());
                case 8: return e.Layer;
                case 5: return e.Handle.ToString();
                case 6: return e.linetype;
                case 62: return (int)e.ColorIndex;
                case 1:
                    if (e is DBText t) return t.TextString;
                    if (e is MText m) return m.Contents;
                    return null;
                case 2: return e is BlockReference br ? br.Name : e is AttributeDefinition ad ? ad.Tag : null;
                case 10:
                    if (e is DBPoint dp) return dp.Position;
                    if (e is DBText dt) return dt.Position;
                    if (e is BlockReference b) return b.Position;
                    if (e is Line l) return l.StartPoint;
                    if (e is Circle c) return c.Center;
                    if (e is Arc a) return a.Center;
                    if (e is MText mt) return mt.Location;
                    return null;
                case 38: return e is Polyline pe ? (object)pe.Elevation : null;
                case 39: return e is Polyline pt ? (object)pt.Thickness : null;
                case 40: return e is Circle cr ? cr.Radius : e is Arc ar ? ar.Radius : e is DBText th ? (object)th.Height : null;
                case 70:
                    if (e is Polyline p) return (p.Closed ? 1 : 0) | (p.plinegen ? 128 : 0);
                    if (e is Polyline3d p3) return 8 | (p3.Closed ? 1 : 0);
                    return null;
                case 90: return e is Polyline pn ? (object)pn.NumberOfVertices : null;
                // A group code not listed above gives null, so Test rejects the entity; AutoCAD's
                // selection filters can also test other DXF group codes of an entity.
                default: return null;
            }
        }

        /// <summary>AutoCAD wildcards: commas separate patterns, ~ negates, * any run, ? one, # digit, @ letter, . other, [..] set, ` escape.</summary>
        internal static bool WcMatch(string s, string pattern)
        {
            foreach (string alt in SplitAlternatives(pattern))
            {
                bool neg = alt.StartsWith("~") && alt.Length > 1;
                string p = neg ? alt.Substring(1) : alt;
                bool m = Regex.IsMatch(s ?? "", "^" + ToRegex(p) + "$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                if (neg ? !m : m) return true;
            }
            return false;
        }

        static IEnumerable<string> SplitAlternatives(string p)
        {
            var cur = new System.Text.StringBuilder();
            for (int i = 0; i < p.Length; i++)
            {
                if (p[i] == '`' && i + 1 < p.Length) { cur.Append(p[i]).Append(p[++i]); continue; }
                if (p[i] == ',') { yield return cur.ToString(); cur.Clear(); continue; }
                cur.Append(p[i]);
            }
            yield return cur.ToString();
        }

        static string ToRegex(string p)
        {
            var sb = new System.Text.StringBuilder();
            for (int i = 0; i < p.Length; i++)
            {
                char c = p[i];
                switch (c)
                {
                    case '`': if (i + 1 < p.Length) sb.Append(Regex.Escape(p[++i].ToString())); break;
                    case '*': sb.Append(".*"); break;
                    case '?': sb.Append('.'); break;
                    case '#': sb.Append("[0-9]"); break;
                    case '@': sb.Append("[A-Za-z]"); break;
                    case '.': sb.Append("[^A-Za-z0-9]"); break;
                    case '[':
                        int j = p.IndexOf(']', i + 1);
                        if (j < 0) { sb.Append("\\["); break; }
                        string set = p.Substring(i + 1, j - i - 1);
                        sb.Append(set.StartsWith("~") ? "[^" + Regex.Escape(set.Substring(1)).Replace("\\-", "-") + "]" : "[" + Regex.Escape(set).Replace("\\-", "-") + "]");
                        i = j; break;
                    default: sb.Append(Regex.Escape(c.ToString())); break;
                }
            }
            return sb.ToString();
        }
    }

    public sealed partial class Editor
    {
        readonly Document doc;
        SelectionSet previous, implied;
        internal Editor(Document d) { doc = d; }
        public Document Document => doc;
        public Matrix3d CurrentUserCoordinateSystem { get; set; } = Matrix3d.Identity;

        public void WriteMessage(string message) => Session.Current.Write(message);
        public void WriteMessage(string message, params object[] parameter) => Session.Current.Write(string.Format(message, parameter));
        /// <summary>
        /// Both do nothing in this stub; in AutoCAD, Regen regenerates the drawing's display and
        /// UpdateScreen redraws the screen.
        /// </summary>
        public void Regen() { }
        public void UpdateScreen() { }

        ViewTableRecord view = new ViewTableRecord();
        /// <summary>In a layout's viewport (CVPORT 2 and up) the view is that viewport's; elsewhere the editor's own.</summary>
        Viewport SheetViewport => doc.Database.SheetViewport(Convert.ToInt32(Application.GetSystemVariable("CVPORT")));
        public ViewTableRecord GetCurrentView()
        {
            Viewport vp = SheetViewport;
            if (vp == null) return (ViewTableRecord)view.Snapshot();
            return new ViewTableRecord { CenterPoint = vp.viewCenter, Height = vp.viewHeight, Width = vp.viewHeight * vp.width / vp.height };
        }
        public void SetCurrentView(ViewTableRecord value)
        {
            Viewport vp = SheetViewport;
            if (vp == null) { view = (ViewTableRecord)value.Snapshot(); return; }
            vp.viewCenter = value.CenterPoint; vp.viewHeight = Math.Max(value.Height, value.Width * vp.height / vp.width);
        }
        /// <summary>The active viewport record of the drawing's single tiled viewport.</summary>
        public ObjectId ActiveViewportId => ViewportTable.Active(doc.Database);
        /// <summary>In a layout with a viewport on its sheet, makes that viewport active (CVPORT 2); otherwise goes to the Model tab.</summary>
        public void SwitchToModelSpace()
        {
            if (!doc.Database.TileMode && doc.Database.SheetViewport(2) != null) Application.SetSystemVariable("CVPORT", 2);
            else doc.Database.TileMode = true;
        }
        public void SwitchToPaperSpace() { doc.Database.TileMode = false; Application.SetSystemVariable("CVPORT", 1); }

        // ---------- reading answers ----------

        /// <summary>Prints the prompt, reads its answer; null means cancel (ESC or the end of the script).</summary>
        string Ask(string prompt)
        {
            string p = (prompt ?? "").TrimStart('\n');
            // Under a modal dialog the user cannot reach the drawing unless the dialog started a user interaction.
            if (interactions == 0 && Session.Current.Dialogs.ModalShown) { Session.Current.Write("\n" + p + "*Cancel* (a modal dialog covers the drawing)"); return null; }
            string line = Session.Current.ReadAnswer(p);
            if (line == null) { Session.Current.Write("\n" + p + "*Cancel*"); return null; }
            Session.Current.Write("\n" + p + line);
            if (line.Trim().Equals("ESC", StringComparison.OrdinalIgnoreCase)) { Session.Current.Write(" *Cancel*"); return null; }
            return line.Trim();
        }

        static bool TryPoint(string s, out Point3d p)
        {
            p = Point3d.Origin;
            var parts = s.Split(',');
            if (parts.Length < 2 || parts.Length > 3) return false;
            var v = new double[3];
            for (int i = 0; i < parts.Length; i++) if (!double.TryParse(parts[i].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out v[i])) return false;
            p = new Point3d(v[0], v[1], v[2]);
            return true;
        }

        static bool TryNumber(string s, out double d) => double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d);

        public PromptPointResult GetPoint(string message) => GetPoint(new PromptPointOptions(message));
        public PromptPointResult GetPoint(PromptPointOptions options)
        {
            while (true)
            {
                string a = Ask(options.Text);
                if (a == null) return new PromptPointResult(PromptStatus.Cancel, Point3d.Origin);
                if (a.Length == 0) return new PromptPointResult(PromptStatus.None, Point3d.Origin);
                var k = options.Keywords.Match(a);
                if (k != null) return new PromptPointResult(PromptStatus.Keyword, Point3d.Origin, k.GlobalName);
                if (TryPoint(a, out Point3d p)) return new PromptPointResult(PromptStatus.OK, p);
                if (options.AllowArbitraryInput) return new PromptPointResult(PromptStatus.Keyword, Point3d.Origin, a);
                WriteMessage("\nInvalid point.");
            }
        }

        public PromptPointResult GetCorner(string message, Point3d basePoint) => GetCorner(new PromptCornerOptions(message, basePoint));
        public PromptPointResult GetCorner(PromptCornerOptions options) => GetPoint(options);

        public PromptDoubleResult GetDistance(string message) => GetDistance(new PromptDistanceOptions(message));
        public PromptDoubleResult GetDistance(PromptDistanceOptions options)
        {
            while (true)
            {
                string a = Ask(options.Text + (options.UseDefaultValue ? " <" + options.DefaultValue.ToString(CultureInfo.InvariantCulture) + ">" : ""));
                if (a == null) return new PromptDoubleResult(PromptStatus.Cancel, 0);
                if (a.Length == 0)
                {
                    if (options.UseDefaultValue) return new PromptDoubleResult(PromptStatus.OK, options.DefaultValue);
                    return new PromptDoubleResult(PromptStatus.None, 0);
                }
                var k = options.Keywords.Match(a);
                if (k != null) return new PromptDoubleResult(PromptStatus.Keyword, 0, k.GlobalName);
                double d;
                var pts = a.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (TryNumber(a, out d)) { }
                else if (pts.Length == 2 && TryPoint(pts[0], out Point3d p1) && TryPoint(pts[1], out Point3d p2)) d = p1.DistanceTo(p2);
                else if (pts.Length == 1 && options.UseBasePoint && TryPoint(pts[0], out Point3d p3)) d = p3.DistanceTo(options.BasePoint);
                else if (pts.Length == 1 && TryPoint(pts[0], out Point3d p4))
                {
                    // a first point: the distance runs to a second one
                    var second = GetPoint("Specify second point: ");
                    if (second.Status != PromptStatus.OK) return new PromptDoubleResult(PromptStatus.Cancel, 0);
                    d = p4.DistanceTo(second.Value);
                }
                else { WriteMessage("\nRequires numeric distance or two points."); continue; }
                if (d == 0 && !options.AllowZero) { WriteMessage("\nValue must be nonzero."); continue; }
                if (d < 0 && !options.AllowNegative) { WriteMessage("\nValue must be positive."); continue; }
                return new PromptDoubleResult(PromptStatus.OK, d);
            }
        }

        public PromptDoubleResult GetDouble(string message) => GetDouble(new PromptDoubleOptions(message));
        public PromptDoubleResult GetDouble(PromptDoubleOptions options)
        {
            while (true)
            {
                string a = Ask(options.Text + (options.UseDefaultValue ? " <" + options.DefaultValue.ToString(CultureInfo.InvariantCulture) + ">" : ""));
                if (a == null) return new PromptDoubleResult(PromptStatus.Cancel, 0);
                if (a.Length == 0)
                {
                    if (options.UseDefaultValue) return new PromptDoubleResult(PromptStatus.OK, options.DefaultValue);
                    if (options.AllowNone) return new PromptDoubleResult(PromptStatus.None, 0);
                    WriteMessage("\nRequires a real value."); continue;
                }
                var k = options.Keywords.Match(a);
                if (k != null) return new PromptDoubleResult(PromptStatus.Keyword, 0, k.GlobalName);
                if (!TryNumber(a, out double d)) { WriteMessage("\nRequires numeric value."); continue; }
                if (d == 0 && !options.AllowZero) { WriteMessage("\nValue must be nonzero."); continue; }
                if (d < 0 && !options.AllowNegative) { WriteMessage("\nValue must be positive."); continue; }
                return new PromptDoubleResult(PromptStatus.OK, d);
            }
        }

        public PromptIntegerResult GetInteger(string message) => GetInteger(new PromptIntegerOptions(message));
        public PromptIntegerResult GetInteger(PromptIntegerOptions options)
        {
            while (true)
            {
                string a = Ask(options.Text + (options.UseDefaultValue ? " <" + options.DefaultValue + ">" : ""));
                if (a == null) return new PromptIntegerResult(PromptStatus.Cancel, 0);
                if (a.Length == 0)
                {
                    if (options.UseDefaultValue) return new PromptIntegerResult(PromptStatus.OK, options.DefaultValue);
                    if (options.AllowNone) return new PromptIntegerResult(PromptStatus.None, 0);
                    WriteMessage("\nRequires an integer value."); continue;
                }
                var k = options.Keywords.Match(a);
                if (k != null) return new PromptIntegerResult(PromptStatus.Keyword, 0, k.GlobalName);
                if (!int.TryParse(a, NumberStyles.Integer, CultureInfo.InvariantCulture, out int n)) { WriteMessage("\nRequires an integer value."); continue; }
                if (n == 0 && !options.AllowZero) { WriteMessage("\nValue must be nonzero."); continue; }
                if (n < 0 && !options.AllowNegative) { WriteMessage("\nValue must be positive."); continue; }
                return new PromptIntegerResult(PromptStatus.OK, n);
            }
        }

        public PromptResult GetString(string message) => GetString(new PromptStringOptions(message));
        public PromptResult GetString(PromptStringOptions options)
        {
            string a = Ask(options.Text + (options.UseDefaultValue && options.DefaultValue.Length > 0 ? " <" + options.DefaultValue + ">" : ""));
            if (a == null) return new PromptResult(PromptStatus.Cancel, null);
            if (a.Length == 0 && options.UseDefaultValue) a = options.DefaultValue;
            // without AllowSpaces a space ends the input, as Enter does
            if (!options.AllowSpaces && a.Contains(" ")) a = a.Substring(0, a.IndexOf(' '));
            return new PromptResult(PromptStatus.OK, a);
        }

        public PromptResult GetKeywords(string message, params string[] globalKeywords)
        {
            var o = new PromptKeywordOptions(message);
            foreach (var k in globalKeywords) o.Keywords.Add(k);
            return GetKeywords(o);
        }
        public PromptResult GetKeywords(PromptKeywordOptions options)
        {
            while (true)
            {
                string a = Ask(options.Text + (options.Keywords.Default != null ? " <" + options.Keywords.Default + ">" : ""));
                if (a == null) return new PromptResult(PromptStatus.Cancel, null);
                if (a.Length == 0)
                {
                    if (options.Keywords.Default != null) return new PromptResult(PromptStatus.OK, options.Keywords.Match(options.Keywords.Default)?.GlobalName ?? options.Keywords.Default);
                    if (options.AllowNone) return new PromptResult(PromptStatus.None, "");
                }
                var k = options.Keywords.Match(a);
                if (k != null) return new PromptResult(PromptStatus.OK, k.GlobalName);
                WriteMessage("\nInvalid option keyword.");
            }
        }

        public PromptEntityResult GetEntity(string message) => GetEntity(new PromptEntityOptions(message));
        public PromptEntityResult GetEntity(PromptEntityOptions options)
        {
            while (true)
            {
                string a = Ask(options.Text);
                if (a == null) return new PromptEntityResult(PromptStatus.Cancel, ObjectId.Null, Point3d.Origin);
                if (a.Length == 0) return new PromptEntityResult(options.AllowNone ? PromptStatus.None : PromptStatus.Error, ObjectId.Null, Point3d.Origin);
                var k = options.Keywords.Match(a);
                if (k != null) return new PromptEntityResult(PromptStatus.Keyword, ObjectId.Null, Point3d.Origin, k.GlobalName);
                string h = a; Point3d? at = null;
                int i = a.IndexOf('@');
                if (i >= 0) { h = a.Substring(0, i); if (TryPoint(a.Substring(i + 1), out Point3d q)) at = q; }
                Entity e = Pickable().FirstOrDefault(x => x.Handle.ToString().Equals(h.Trim(), StringComparison.OrdinalIgnoreCase));
                if (e == null) { WriteMessage("\n*Invalid selection*"); continue; }
                if (options.allowed.Count > 0 && !options.allowed.Any(c => c.Item2 ? e.GetType() == c.Item1 : c.Item1.IsInstanceOfType(e))) { WriteMessage(options.reject); continue; }
                Point3d picked = at ?? (e is Curve c2 ? c2.StartPoint : e.TryExtents()?.MinPoint ?? Point3d.Origin);
                if (at != null && e is Curve cv) picked = cv.GetClosestPointTo(at.Value, false);
                return new PromptEntityResult(PromptStatus.OK, e.ObjectId, picked);
            }
        }

        // ---------- selection ----------

        /// <summary>Entities a user can see and pick: model space, not erased, layer neither frozen nor off.</summary>
        IEnumerable<Entity> Pickable()
        {
            Database db = doc.Database;
            foreach (Entity e in db.ModelSpaceEntities())
            {
                var l = db.LayerId(e.Layer).Obj as LayerTableRecord;
                if (l != null && (l.frozen || l.off)) continue;
                yield return e;
            }
        }

        /// <summary>What window, crossing and fence selections find on screen: the pickable entities less those added in a transaction still open, which are not drawn yet.</summary>
        IEnumerable<Entity> Shown()
        {
            var open = doc.Database.TransactionManager.Uncommitted();
            return Pickable().Where(e => !open.Contains(e));
        }

        static PromptSelectionResult Result(IEnumerable<Entity> ents, SelectionFilter filter)
        {
            var ids = ents.Where(e => filter == null || filter.Matches(e)).Select(e => e.ObjectId).Distinct().ToList();
            return ids.Count == 0 ? new PromptSelectionResult(PromptStatus.Error, null) : new PromptSelectionResult(PromptStatus.OK, new SelectionSet(ids));
        }

        Dictionary<ObjectId, Point3d> picks = new Dictionary<ObjectId, Point3d>();
        public PromptSelectionResult GetSelection() => GetSelection(new PromptSelectionOptions(), null);
        public PromptSelectionResult GetSelection(SelectionFilter filter) => GetSelection(new PromptSelectionOptions(), filter);
        public PromptSelectionResult GetSelection(PromptSelectionOptions options) => GetSelection(options, null);
        public PromptSelectionResult GetSelection(PromptSelectionOptions options, SelectionFilter filter)
        {
            var chosen = new List<Entity>();
            picks = new Dictionary<ObjectId, Point3d>();
            while (true)
            {
                string a = Ask(string.IsNullOrEmpty(options.MessageForAdding) ? "Select objects: " : options.MessageForAdding);
                if (a == null) return new PromptSelectionResult(PromptStatus.Cancel, null);
                if (a.Length == 0) break;
                var sel = Select(a, out bool ok);
                if (!ok) { WriteMessage("\n*Invalid selection*"); continue; }
                var found = sel.ToList();
                int before = found.Count;
                found = found.Where(e => filter == null || filter.Matches(e)).ToList();
                WriteMessage("\n" + before + " found" + (before > found.Count ? ", " + (before - found.Count) + " filtered out" : ""));
                chosen.AddRange(found.Where(e => options.AllowDuplicates || !chosen.Contains(e)));
                if (options.SingleOnly && chosen.Count > 0) break;
                // one answer line is one whole selection, as if Enter followed it
                break;
            }
            var r = Result(chosen, null);
            if (r.Status == PromptStatus.OK) { previous = r.Value; r.Value.picks = picks; }
            return r;
        }

        /// <summary>Entities named by one answer: ALL, LAST [n], P, W/C corners, WP/CP polygons, F fence, or handles.</summary>
        IEnumerable<Entity> Select(string a, out bool ok)
        {
            ok = true;
            var parts = a.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            string mode = parts[0].ToUpperInvariant().TrimStart('_');
            var gf = new GeometryFactory();
            List<Point3d> Pts() { var l = new List<Point3d>(); foreach (var s in parts.Skip(1)) { if (!TryPoint(s, out Point3d p)) return null; l.Add(p); } return l; }
            switch (mode)
            {
                case "ALL": return Pickable().ToList();
                case "LAST":
                    int n = parts.Length > 1 && int.TryParse(parts[1], out int m) ? m : 1;
                    var all = Pickable().ToList();
                    return all.Skip(Math.Max(0, all.Count - n)).ToList();
                case "P": return previous == null ? new List<Entity>() : previous.GetObjectIds().Where(i => !i.IsErased).Select(i => (Entity)i.Obj).ToList();
                case "W": case "C":
                    {
                        var p = Pts(); if (p == null || p.Count != 2) { ok = false; return null; }
                        return InPolygon(Box(p[0], p[1]), mode == "C");
                    }
                case "WP": case "CP":
                    {
                        var p = Pts(); if (p == null || p.Count < 3) { ok = false; return null; }
                        return InPolygon(p, mode == "CP");
                    }
                case "F":
                    {
                        var p = Pts(); if (p == null || p.Count < 2) { ok = false; return null; }
                        return Fence(p);
                    }
            }
            var res = new List<Entity>();
            var pick = Pickable().ToList();
            foreach (string hp in parts)
            {
                // handle@x,y: the object picked at that point
                int at = hp.IndexOf('@'); string h = at > 0 ? hp.Substring(0, at) : hp;
                Entity e = pick.FirstOrDefault(x => x.Handle.ToString().Equals(h, StringComparison.OrdinalIgnoreCase));
                Point3d pp = default(Point3d);
                if (e == null || (at > 0 && !TryPoint(hp.Substring(at + 1), out pp))) { ok = false; return null; }
                if (at > 0) picks[e.ObjectId] = pp;
                res.Add(e);
            }
            return res;
        }

        static List<Point3d> Box(Point3d a, Point3d b) => new List<Point3d> { new Point3d(Math.Min(a.X, b.X), Math.Min(a.Y, b.Y), 0), new Point3d(Math.Max(a.X, b.X), Math.Min(a.Y, b.Y), 0), new Point3d(Math.Max(a.X, b.X), Math.Max(a.Y, b.Y), 0), new Point3d(Math.Min(a.X, b.X), Math.Max(a.Y, b.Y), 0) };

        List<Entity> InPolygon(IList<Point3d> pts, bool crossing)
        {
            var gf = new GeometryFactory();
            var ring = pts.Select(p => new Coordinate(p.X, p.Y)).ToList(); ring.Add(ring[0]);
            NetTopologySuite.Geometries.Geometry poly = gf.CreatePolygon(ring.ToArray());
            if (!poly.IsValid) poly = poly.Buffer(0);
            return Shown().Where(e => { var g = e.Shape(gf); return crossing ? poly.Intersects(g) : poly.Covers(g); }).ToList();
        }

        List<Entity> Fence(IList<Point3d> pts)
        {
            var gf = new GeometryFactory();
            var line = gf.CreateLineString(pts.Select(p => new Coordinate(p.X, p.Y)).ToArray());
            return Shown().Where(e => line.Intersects(e.Shape(gf))).ToList();
        }

        /// <summary>
        /// Only model space entities are searched in this stub, so entities on paper space layouts
        /// are never returned; AutoCAD's SelectAll finds those as well.
        /// </summary>
        public PromptSelectionResult SelectAll() => SelectAll(null);
        /// <summary>Every entity of the drawing the filter passes, on any layer (as ssget "X").</summary>
        public PromptSelectionResult SelectAll(SelectionFilter filter) => Result(doc.Database.ModelSpaceEntities(), filter);
        public PromptSelectionResult SelectCrossingWindow(Point3d pt1, Point3d pt2) => SelectCrossingWindow(pt1, pt2, null);
        /// <summary>
        /// The region here is tested against entity geometry whatever the current view shows; in
        /// AutoCAD, crossing, polygon and fence selections find only objects visible on screen.
        /// </summary>
        public PromptSelectionResult SelectCrossingWindow(Point3d pt1, Point3d pt2, SelectionFilter filter) => Result(InPolygon(Box(pt1, pt2), true), filter);
        public PromptSelectionResult SelectCrossingPolygon(Point3dCollection polygon) => SelectCrossingPolygon(polygon, null);
        public PromptSelectionResult SelectCrossingPolygon(Point3dCollection polygon, SelectionFilter filter) => Result(InPolygon(polygon, true), filter);
        public PromptSelectionResult SelectFence(Point3dCollection fence) => SelectFence(fence, null);
        public PromptSelectionResult SelectFence(Point3dCollection fence, SelectionFilter filter) => Result(Fence(fence), filter);
        /// <summary>
        /// The stub prints the handles of the implied set to the session output; AutoCAD sets the
        /// pickfirst selection without writing to the command line.
        /// </summary>
        public void SetImpliedSelection(ObjectId[] selectedObjects) { implied = new SelectionSet(selectedObjects ?? new ObjectId[0]); Session.Current.Write("\n[pickfirst] " + string.Join(" ", implied.GetObjectIds().Select(i => i.Handle.ToString()))); }
        public void SetImpliedSelection(SelectionSet selectionSet) => SetImpliedSelection(selectionSet?.GetObjectIds());
    }
}
