// Stands in for AutoCAD's drawing files (Database.SaveAs/ReadDwgFile) with the stand-in's own text format, and the LIST command's report.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Gis.Map.ObjectData;
using AcException = Autodesk.AutoCAD.Runtime.Exception;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public enum DwgVersion { Current = 0, AC1015 = 23, AC1021 = 27, AC1024 = 29, AC1027 = 31, AC1032 = 33, Newest = 0 }

    public partial class Database
    {
        /// <summary>Reads a drawing written by the stand-in (its text format) into this database.</summary>
        public void ReadDwgFile(string fileName, FileShare mode, bool allowCPConversion, string password)
        {
            if (!File.Exists(fileName)) throw new AcException(ErrorStatus.FileNotFound);
            DrawingFile.Read(this, fileName);
            Filename = fileName;
        }

        public void SaveAs(string fileName, DwgVersion version)
        {
            DrawingFile.Save(this, fileName);
            Filename = fileName;
        }

        internal long HandSeed { get => nextHandle; set => nextHandle = value; }
    }

    /// <summary>
    /// The text format: a header, then one "object" block per database object listing its fields, then the object data
    /// tables and records. Values: numbers, "strings", #handle, [lists], {"field":value} and ("type" value) where the
    /// field is declared as object.
    /// </summary>
    internal static class DrawingFile
    {
        const string Magic = "ACAD STAND-IN DRAWING 1";

        /// <summary>
        /// This report differs from AutoCAD's LIST, which prints a multi-line block per entity in
        /// its own wording. Here each model-space entity takes one line: handle, DXF name, layer
        /// and color, then lineweight only when it is not ByLayer. Indented xdata and object data
        /// lines follow each entity, and each layout's sheet entities come after all model-space
        /// entities.
        /// </summary>
        internal static string List(Database db)
        {
            var sb = new StringBuilder();
            foreach (Entity e in db.ModelSpaceEntities())
            {
                sb.Append("\n").Append(e.Handle).Append(' ').Append(DBObject.DxfNameOf(e.GetType())).Append(" layer=").Append(e.Layer)
                  .Append(" color=").Append(e.Color).Append(e.LineWeight != LineWeight.ByLayer ? " lw=" + (int)e.LineWeight : "").Append(' ').Append(e.Describe());
                foreach (var x in e.xdata) sb.Append("\n    xdata ").Append(x.Key).Append(": ").Append(string.Concat(x.Value.Select(v => v.ToString())));
                foreach (var r in db.ObjectData.Of(e.ObjectId))
                {
                    var def = db.ObjectData.Find(r.table);
                    sb.Append("\n    od ").Append(r.table).Append(": ").Append(string.Join(", ", r.values.Select((v, i) => (def != null && i < def.Fields.Count ? def.Fields[i].Name : "#" + i) + "=" + v)));
                }
            }
            // the layouts, each with what its sheet holds
            if (db.NamedObjects.Contains("ACAD_LAYOUT"))
                foreach (DBDictionaryEntry l in (DBDictionary)db.NamedObjects.GetAt("ACAD_LAYOUT").Obj)
                {
                    sb.Append("\nlayout ").Append(l.Key);
                    foreach (ObjectId id in (BlockTableRecord)((Layout)l.Value.Obj).BlockTableRecordId.Obj)
                    {
                        var e = (Entity)id.Obj;
                        sb.Append("\n  ").Append(e.Handle).Append(' ').Append(DBObject.DxfNameOf(e.GetType())).Append(" layer=").Append(e.Layer).Append(' ').Append(e.Describe());
                    }
                }
            return sb.ToString();
        }

        // ---------- writing ----------

        internal static void Save(Database db, string path)
        {
            var w = new StringBuilder();
            w.AppendLine(Magic);
            w.AppendLine("handseed " + db.HandSeed);
            w.AppendLine("tables " + string.Join(" ", new DBObject[] { db.BlockTableObj, db.LayerTableObj, db.TextStyleTableObj, db.RegAppTableObj, db.NamedObjects, db.StandardTableStyle }.Select(o => o == null ? "0" : o.handle.ToString())));
            w.AppendLine("clayer " + Enc(db.clayer, typeof(ObjectId)));
            w.AppendLine("textstyle " + Enc(db.textStyle, typeof(ObjectId)));
            w.AppendLine("pdmode " + db.Pdmode);
            w.AppendLine("pdsize " + Enc(db.Pdsize, typeof(double)));
            w.AppendLine("projection " + Enc(db.ObjectData.projection, typeof(string)));
            foreach (DBObject o in db.objects.Values.OrderBy(o => o.handle.Value))
            {
                // Erased objects are written with their flag and come back erased after Read,
                // whereas AutoCAD leaves erased objects out of a saved drawing.
                w.AppendLine("object " + o.handle + " " + o.GetType().FullName + " " + (o.erased ? 1 : 0));
                // Fields marked NonSerialized are neither written nor read back. Read builds
                // objects without running constructors or field initializers, so such fields are
                // zero or null after a round trip, unlike an AutoCAD save, which keeps the whole
                // object.
                foreach (var f in Fields(o.GetType())) w.AppendLine("  " + f.Name + " " + Enc(f.GetValue(o), f.FieldType));
            }
            foreach (var t in db.ObjectData.tables)
                w.AppendLine("odtable " + Enc(t.Name, typeof(string)) + " " + Enc(t.Description, typeof(string)) + " " +
                             Enc(t.Fields.items.Select(f => new List<string> { f.Name, f.Description, f.Type.ToString() }).ToList(), typeof(List<List<string>>)));
            foreach (var r in db.ObjectData.records)
                w.AppendLine("odrecord " + Enc(r.table, typeof(string)) + " " + Enc(r.id, typeof(ObjectId)) + " " + Enc(r.values, typeof(List<MapValue>)));
            File.WriteAllText(path, w.ToString(), new UTF8Encoding(false));
        }

        static IEnumerable<FieldInfo> Fields(Type t)
        {
            var list = new List<FieldInfo>();
            for (; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
                list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(f => !f.IsNotSerialized));
            return list;
        }

        static string Str(string s)
        {
            var sb = new StringBuilder("\"");
            foreach (char c in s)
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    default: sb.Append(c); break;
                }
            return sb.Append('"').ToString();
        }

        static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        static bool IsVector(Type t) => t == typeof(Point3d) || t == typeof(Point2d) || t == typeof(Vector3d) || t == typeof(Scale3d);

        static string Enc(object v, Type declared)
        {
            if (v == null) return "null";
            Type t = v.GetType();
            if (declared == typeof(object) || declared.IsInterface || declared.IsAbstract) return "(" + Str(t.FullName) + " " + Enc(v, t) + ")";
            switch (v)
            {
                case string s: return Str(s);
                case bool b: return b ? "true" : "false";
                case double d: return d.ToString("R", CultureInfo.InvariantCulture);
                case float f: return f.ToString("R", CultureInfo.InvariantCulture);
                case ObjectId id: return "#" + (id.IsNull ? "0" : id.Handle.ToString());
                case Point3d p: return "[" + Enc(p.X, typeof(double)) + "," + Enc(p.Y, typeof(double)) + "," + Enc(p.Z, typeof(double)) + "]";
                case Point2d p: return "[" + Enc(p.X, typeof(double)) + "," + Enc(p.Y, typeof(double)) + "]";
                case Vector3d p: return "[" + Enc(p.X, typeof(double)) + "," + Enc(p.Y, typeof(double)) + "," + Enc(p.Z, typeof(double)) + "]";
                case Scale3d p: return "[" + Enc(p.X, typeof(double)) + "," + Enc(p.Y, typeof(double)) + "," + Enc(p.Z, typeof(double)) + "]";
                case DBObject o: return "#" + o.handle;
            }
            if (t.IsEnum) return Convert.ToInt64(v).ToString(CultureInfo.InvariantCulture);
            if (t.IsPrimitive || v is decimal) return Convert.ToString(v, CultureInfo.InvariantCulture);
            if (v is Array a) return "[" + string.Join(",", a.Cast<object>().Select(x => Enc(x, t.GetElementType()))) + "]";
            if (IsList(t)) return "[" + string.Join(",", ((IList)v).Cast<object>().Select(x => Enc(x, t.GetGenericArguments()[0]))) + "]";
            // Unlike AutoCAD's SaveAs, saving fails with NotSupportedException when any saved
            // object holds a dictionary in a field.
            if (v is IDictionary) throw new NotSupportedException("dictionary field");
            return "{" + string.Join(",", Fields(t).Select(f => Str(f.Name) + ":" + Enc(f.GetValue(v), f.FieldType))) + "}";
        }

        // ---------- reading ----------

        internal static void Read(Database db, string path)
        {
            var lines = File.ReadAllLines(path);
            if (lines.Length == 0 || lines[0].Trim() != Magic) throw new AcException(ErrorStatus.BadDwgFile);
            db.objects.Clear();
            var byHandle = new Dictionary<long, DBObject>();
            // pass 1: the objects themselves
            foreach (string l in lines)
            {
                if (!l.StartsWith("object ")) continue;
                var p = l.Split(' ');
                Type t = typeof(DrawingFile).Assembly.GetType(p[2]) ?? throw new AcException(ErrorStatus.BadDwgFile, "unknown object type " + p[2]);
                var o = (DBObject)FormatterServices.GetUninitializedObject(t);
                o.db = db; o.handle = new Handle(long.Parse(p[1], NumberStyles.HexNumber)); o.erased = p[3] == "1"; o.writeOpen = false;
                byHandle[o.handle.Value] = o;
                db.objects[o.handle.Value] = o;
            }
            DBObject ById(string h) => byHandle.TryGetValue(long.Parse(h, NumberStyles.HexNumber), out var o) ? o : throw new AcException(ErrorStatus.BadDwgFile, "unknown handle " + h);
            // pass 2: fields and the rest
            DBObject cur = null;
            db.ObjectData = new Store();
            foreach (string raw in lines.Skip(1))
            {
                if (raw.Trim().Length == 0) continue;
                string l = raw.Trim();
                int sp = l.IndexOf(' ');
                string key = sp < 0 ? l : l.Substring(0, sp), rest = sp < 0 ? "" : l.Substring(sp + 1);
                if (raw.StartsWith("  ") && cur != null)
                {
                    FieldInfo f = Fields(cur.GetType()).First(x => x.Name == key);
                    f.SetValue(cur, new Reader(rest, byHandle).Value(f.FieldType));
                    continue;
                }
                var r = new Reader(rest, byHandle);
                switch (key)
                {
                    case "object": cur = ById(rest.Split(' ')[0]); break;
                    case "handseed": db.HandSeed = long.Parse(rest, CultureInfo.InvariantCulture); break;
                    case "tables":
                        {
                            var h = rest.Split(' ');
                            db.BlockTableObj = (BlockTable)ById(h[0]); db.LayerTableObj = (LayerTable)ById(h[1]); db.TextStyleTableObj = (TextStyleTable)ById(h[2]);
                            db.RegAppTableObj = (RegAppTable)ById(h[3]); db.NamedObjects = (DBDictionary)ById(h[4]); db.StandardTableStyle = h[5] == "0" ? null : (TableStyle)ById(h[5]);
                            break;
                        }
                    case "clayer": db.clayer = (ObjectId)r.Value(typeof(ObjectId)); break;
                    case "textstyle": db.textStyle = (ObjectId)r.Value(typeof(ObjectId)); break;
                    case "pdmode": db.Pdmode = int.Parse(rest, CultureInfo.InvariantCulture); break;
                    case "pdsize": db.Pdsize = (double)r.Value(typeof(double)); break;
                    case "projection": db.ObjectData.projection = (string)r.Value(typeof(string)); break;
                    case "odtable":
                        {
                            var name = (string)r.Value(typeof(string)); var desc = (string)r.Value(typeof(string));
                            var defs = new FieldDefinitions();
                            foreach (var fd in (List<List<string>>)r.Value(typeof(List<List<string>>)))
                                defs.Add(fd[0], fd[1], (Autodesk.Gis.Map.Constants.DataType)Enum.Parse(typeof(Autodesk.Gis.Map.Constants.DataType), fd[2]), defs.Count);
                            db.ObjectData.tables.Add(new TableDef { Name = name, Description = desc, Fields = defs });
                            break;
                        }
                    case "odrecord":
                        db.ObjectData.records.Add(((string)r.Value(typeof(string)), (ObjectId)r.Value(typeof(ObjectId)), (List<MapValue>)r.Value(typeof(List<MapValue>))));
                        break;
                }
            }
        }

        sealed class Reader
        {
            readonly string s; int i; readonly Dictionary<long, DBObject> objs;
            internal Reader(string text, Dictionary<long, DBObject> o) { s = text; objs = o; }
            void Ws() { while (i < s.Length && char.IsWhiteSpace(s[i])) i++; }
            void Expect(char c) { Ws(); if (i >= s.Length || s[i] != c) throw new AcException(ErrorStatus.BadDwgFile, "expected " + c + " at " + i + " in " + s); i++; }
            bool Next(char c) { Ws(); return i < s.Length && s[i] == c; }
            string Word() { Ws(); int b = i; while (i < s.Length && ",:]}) ".IndexOf(s[i]) < 0) i++; return s.Substring(b, i - b); }
            string String()
            {
                Expect('"'); var sb = new StringBuilder();
                while (s[i] != '"')
                {
                    char c = s[i++];
                    if (c == '\\') { char e = s[i++]; sb.Append(e == 'n' ? '\n' : e == 'r' ? '\r' : e == 't' ? '\t' : e); }
                    else sb.Append(c);
                }
                i++;
                return sb.ToString();
            }

            internal object Value(Type t)
            {
                Ws();
                if (s.Length - i >= 4 && s.Substring(i, 4) == "null" && (i + 4 == s.Length || ",:]}) ".IndexOf(s[i + 4]) >= 0)) { i += 4; return null; }
                if (Next('('))
                {
                    i++; string tn = String();
                    Type at = Type.GetType(tn) ?? typeof(DrawingFile).Assembly.GetType(tn) ?? throw new AcException(ErrorStatus.BadDwgFile, "unknown type " + tn);
                    object v = Value(at); Expect(')'); return v;
                }
                if (t == typeof(string)) return String();
                if (t == typeof(ObjectId))
                {
                    Expect('#'); string h = Word();
                    return h == "0" ? ObjectId.Null : new ObjectId(objs[long.Parse(h, NumberStyles.HexNumber)]);
                }
                if (typeof(DBObject).IsAssignableFrom(t)) { Expect('#'); return objs[long.Parse(Word(), NumberStyles.HexNumber)]; }
                if (IsVector(t))
                {
                    var d = ((List<double>)Value(typeof(List<double>))).ToArray();
                    if (t == typeof(Point2d)) return new Point2d(d[0], d[1]);
                    if (t == typeof(Point3d)) return new Point3d(d[0], d[1], d[2]);
                    if (t == typeof(Vector3d)) return new Vector3d(d[0], d[1], d[2]);
                    return new Scale3d(d[0], d[1], d[2]);
                }
                if (t == typeof(bool)) return Word() == "true";
                if (t.IsEnum) return Enum.ToObject(t, long.Parse(Word(), CultureInfo.InvariantCulture));
                if (t.IsPrimitive || t == typeof(decimal)) return Convert.ChangeType(Word(), t, CultureInfo.InvariantCulture);
                if (t.IsArray || IsList(t))
                {
                    Type et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                    var l = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(et));
                    Expect('[');
                    while (!Next(']')) { l.Add(Value(et)); if (Next(',')) i++; }
                    i++;
                    if (!t.IsArray) return l;
                    var a = Array.CreateInstance(et, l.Count); l.CopyTo(a, 0); return a;
                }
                object o = FormatterServices.GetUninitializedObject(t);
                var fields = Fields(t).ToDictionary(f => f.Name);
                Expect('{');
                while (!Next('}'))
                {
                    string n = String(); Expect(':');
                    var f = fields[n];
                    f.SetValue(o, Value(f.FieldType));
                    if (Next(',')) i++;
                }
                i++;
                return o;
            }
        }
    }
}
