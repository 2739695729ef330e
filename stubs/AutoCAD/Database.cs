// Stands in for AutoCAD's drawing database (Autodesk.AutoCAD.DatabaseServices core): ids, objects, transactions, tables, dictionaries, xdata.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using AcException = Autodesk.AutoCAD.Runtime.Exception;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public enum OpenMode { ForRead = 0, ForWrite = 1, ForNotify = 2 }

    public enum DxfCode
    {
        Operator = -4, Start = 0, Text = 1, BlockName = 2, LinetypeName = 6, LayerName = 8,
        XCoordinate = 10, Real = 40, Thickness = 39, Color = 62, Int16 = 70, PolylineFlag = 70, Flags = 70,
        Int32 = 90, Handle = 5, ExtendedDataAsciiString = 1000, ExtendedDataRegAppName = 1001,
        ExtendedDataControlString = 1002, ExtendedDataLayerName = 1003, ExtendedDataHandle = 1005,
        ExtendedDataXCoordinate = 1010, ExtendedDataReal = 1040, ExtendedDataInteger16 = 1070, ExtendedDataInteger32 = 1071,
    }

    public struct Handle
    {
        public Handle(long value) { Value = value; }
        public long Value { get; }
        public override string ToString() => Value.ToString("X");
        public static bool operator ==(Handle a, Handle b) => a.Value == b.Value;
        public static bool operator !=(Handle a, Handle b) => a.Value != b.Value;
        public override bool Equals(object o) => o is Handle h && h.Value == Value;
        public override int GetHashCode() => Value.GetHashCode();
    }

    /// <summary>Run-time class of an object: its DXF name as the selection filter knows it.</summary>
    public class RXClass
    {
        internal RXClass(Type t, string dxf) { Name = "AcDb" + t.Name; DxfName = dxf; }
        public string Name { get; }
        public string DxfName { get; }
        public static RXClass GetClass(Type t) => new RXClass(t, DBObject.DxfNameOf(t)) { type = t };
        internal Type type;
        public bool IsDerivedFrom(RXClass other) => type != null && other?.type != null && other.type.IsAssignableFrom(type);
        public override bool Equals(object o) => o is RXClass c && c.Name == Name;
        public override int GetHashCode() => Name.GetHashCode();
    }

    public struct ObjectId : IComparable<ObjectId>
    {
        internal readonly DBObject Obj;
        internal ObjectId(DBObject o) { Obj = o; }
        public static ObjectId Null => default(ObjectId);
        public bool IsNull => Obj == null;
        public bool IsValid => Obj != null;
        public bool IsErased => Obj != null && Obj.erased;
        public Handle Handle => Obj == null ? new Handle(0) : Obj.handle;
        public Database Database => Obj?.db;
        public RXClass ObjectClass => Obj == null ? null : RXClass.GetClass(Obj.GetType());
        public DBObject GetObject(OpenMode mode) => GetObject(mode, false);
        /// <summary>Opens the object outside any transaction, as ObjectId.Open does.</summary>
        public DBObject Open(OpenMode mode)
        {
            if (Obj == null) throw new AcException(ErrorStatus.NullObjectId);
            if (mode == OpenMode.ForWrite) Obj.writeOpen = true;
            return Obj;
        }
        public DBObject GetObject(OpenMode mode, bool openErased)
        {
            if (Obj == null) throw new AcException(ErrorStatus.NullObjectId);
            Transaction tr = Obj.db?.TransactionManager.TopTransaction;
            if (tr == null) throw new AcException(ErrorStatus.NoActiveTransactions);
            return tr.GetObject(this, mode, openErased);
        }
        public int CompareTo(ObjectId other) => Handle.Value.CompareTo(other.Handle.Value);
        public static bool operator ==(ObjectId a, ObjectId b) => ReferenceEquals(a.Obj, b.Obj);
        public static bool operator !=(ObjectId a, ObjectId b) => !ReferenceEquals(a.Obj, b.Obj);
        public override bool Equals(object o) => o is ObjectId i && ReferenceEquals(i.Obj, Obj);
        public override int GetHashCode() => Obj == null ? 0 : Obj.GetHashCode();
        public override string ToString() => "(" + (Obj == null ? "0" : Obj.handle.Value.ToString(CultureInfo.InvariantCulture)) + ")";
    }

    public class ObjectIdCollection : List<ObjectId>
    {
        public ObjectIdCollection() { }
        public ObjectIdCollection(ObjectId[] ids) : base(ids) { }
    }

    public class DBObjectCollection : List<DBObject>, IDisposable
    {
        public void Dispose() { }
    }

    public struct TypedValue
    {
        public TypedValue(int typeCode) : this(typeCode, null) { }
        public TypedValue(int typeCode, object value) { TypeCode = (short)typeCode; Value = value; }
        public short TypeCode { get; }
        public object Value { get; }
        public override string ToString() => "(" + TypeCode + "," + Convert.ToString(Value, CultureInfo.InvariantCulture) + ")";
    }

    public class ResultBuffer : Autodesk.AutoCAD.Runtime.DisposableWrapper, IEnumerable, IDisposable
    {
        internal readonly List<TypedValue> Values = new List<TypedValue>();
        public ResultBuffer() { }
        public ResultBuffer(params TypedValue[] values) { Values.AddRange(values); }
        public void Add(TypedValue v) => Values.Add(v);
        public TypedValue[] AsArray() => Values.ToArray();
        public ResultBufferEnumerator GetEnumerator() => new ResultBufferEnumerator(Values);
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        /// <summary>
        /// Does nothing in this stub. AutoCAD's ResultBuffer.Dispose releases the native chain of
        /// result values behind the buffer.
        /// </summary>
        public void Dispose() { }
        public override string ToString() => "(" + string.Join("", Values.Select(v => v.ToString())) + ")";
    }

    public class ResultBufferEnumerator : IEnumerator
    {
        readonly List<TypedValue> values; int i = -1;
        internal ResultBufferEnumerator(List<TypedValue> v) { values = v; }
        public TypedValue Current => values[i];
        object IEnumerator.Current => Current;
        public bool MoveNext() => ++i < values.Count;
        public void Reset() { i = -1; }
    }

    /// <summary>Every database-resident object. Fields marked NonSerialized are bookkeeping, left out of copies; of them only erasure is undone.</summary>
    public abstract class DBObject : Autodesk.AutoCAD.Runtime.DisposableWrapper, IDisposable
    {
        [NonSerialized] internal Database db;
        [NonSerialized] internal Handle handle;
        [NonSerialized] internal bool writeOpen = true;
        [NonSerialized] internal bool erased;
        internal ObjectId ownerId;
        /// <summary>Extended data per registered application, in the order the applications were attached.</summary>
        internal List<KeyValuePair<string, List<TypedValue>>> xdata = new List<KeyValuePair<string, List<TypedValue>>>();

        public ObjectId ObjectId => db == null ? ObjectId.Null : new ObjectId(this);
        public ObjectId Id => ObjectId;
        public Handle Handle => handle;
        public Database Database => db;
        public bool IsErased => erased;
        /// <summary>
        /// Always false in this stub, unlike AutoCAD, where IsDisposed turns true once the managed
        /// wrapper has been disposed.
        /// </summary>
        public bool IsDisposed => false;

        public void Erase() => Erase(true);
        public void Erase(bool erasing)
        {
            if (!writeOpen) throw new AcException(ErrorStatus.NotOpenForWrite);
            // a layer of the drawing going tells the layer list's watchers the place it had
            int at = this is LayerTableRecord && erasing && !erased && db != null ? db.LayerTableObj.records.Where(i => !i.IsErased).ToList().IndexOf(ObjectId) : -1;
            erased = erasing;
            if (at >= 0) Autodesk.AutoCAD.Windows.Data.DataBindings.LayerChanged((LayerTableRecord)this, System.Collections.Specialized.NotifyCollectionChangedAction.Remove, at);
        }
        public void UpgradeOpen()
        {
            if (writeOpen) return;
            db?.TransactionManager.TopTransaction?.Snap(this);
            writeOpen = true;
        }
        public void DowngradeOpen() { if (db != null) writeOpen = false; }
        /// <summary>
        /// Does nothing in this stub. In AutoCAD, disposing a DBObject closes it if it is open, or
        /// deletes it if it was never added to a database.
        /// </summary>
        public override void Dispose() { }

        public ResultBuffer XData
        {
            get
            {
                if (xdata.Count == 0) return null;
                var rb = new ResultBuffer();
                foreach (var app in xdata) { rb.Add(new TypedValue(1001, app.Key)); foreach (var v in app.Value) rb.Add(v); }
                return rb;
            }
            set
            {
                if (value == null) return;
                string app = null; List<TypedValue> vals = null;
                void Flush()
                {
                    if (app == null) return;
                    if (db != null && !db.RegAppTableObj.Has(app)) throw new AcException(ErrorStatus.RegAppIdNotFound);
                    int i = xdata.FindIndex(k => string.Equals(k.Key, app, StringComparison.OrdinalIgnoreCase));
                    if (i >= 0) xdata.RemoveAt(i);
                    if (vals.Count > 0) xdata.Add(new KeyValuePair<string, List<TypedValue>>(app.ToUpperInvariant(), vals));
                }
                foreach (TypedValue v in value.Values)
                {
                    if (v.TypeCode == 1001) { Flush(); app = Convert.ToString(v.Value); vals = new List<TypedValue>(); }
                    else if (app == null) throw new AcException(ErrorStatus.BadDxfSequence);
                    else vals.Add(v);
                }
                Flush();
            }
        }

        public ResultBuffer GetXDataForApplication(string appName)
        {
            var app = xdata.FirstOrDefault(k => string.Equals(k.Key, appName, StringComparison.OrdinalIgnoreCase));
            if (app.Key == null) return null;
            var rb = new ResultBuffer(new TypedValue(1001, app.Key));
            foreach (var v in app.Value) rb.Add(v);
            return rb;
        }

        internal static string DxfNameOf(Type t)
        {
            var f = t.GetField("Dxf", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            return f != null ? (string)f.GetValue(null) : t.Name.ToUpperInvariant();
        }

        /// <summary>Deep copy of the object's state (bookkeeping excluded), used by undo and Clone.</summary>
        internal object Snapshot() => State.Copy(this);
        internal void Restore(object snap) => State.Restore(this, snap);
    }

    /// <summary>Copies an object's state field by field: lists, arrays and stand-in objects deeply, other objects by reference.</summary>
    static class State
    {
        static IEnumerable<FieldInfo> Fields(Type t)
        {
            for (; t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsNotSerialized) yield return f;
        }
        internal static object Copy(object o)
        {
            var c = FormatterServices.GetUninitializedObject(o.GetType());
            foreach (var f in Fields(o.GetType())) f.SetValue(c, Deep(f.GetValue(o)));
            // bookkeeping of a copy: a new, unowned, write-enabled object
            if (c is DBObject d) { d.writeOpen = true; d.ownerId = ObjectId.Null; }
            return c;
        }
        internal static void Restore(object o, object snap)
        {
            foreach (var f in Fields(o.GetType())) f.SetValue(o, f.GetValue(snap));
        }
        static object Deep(object v)
        {
            if (v == null) return null;
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType || v is DBObject || v is Database) return v;
            if (v is Array a)
            {
                var na = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(Deep(a.GetValue(i)), i);
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                foreach (var e in (IList)v) nl.Add(Deep(e));
                return nl;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>))
            {
                var src = (IDictionary)v;
                var nd = (IDictionary)Activator.CreateInstance(t, t.GetProperty("Comparer").GetValue(v));
                foreach (DictionaryEntry e in src) nd.Add(e.Key, Deep(e.Value));
                return nd;
            }
            if (t.Assembly == typeof(State).Assembly && !(v is Delegate)) return Copy(v);
            return v;
        }
    }

    public class Transaction : IDisposable
    {
        readonly TransactionManager tm;
        /// <summary>Each object's state as it was before this transaction wrote to it, erasure included.</summary>
        internal readonly List<(DBObject obj, object state, bool erased)> snaps = new List<(DBObject, object, bool)>();
        internal readonly List<DBObject> created = new List<DBObject>();
        internal readonly HashSet<DBObject> opened = new HashSet<DBObject>();
        bool done;
        internal Transaction(TransactionManager m) { tm = m; }
        public TransactionManager TransactionManager => tm;

        public DBObject GetObject(ObjectId id, OpenMode mode) => GetObject(id, mode, false);
        public DBObject GetObject(ObjectId id, OpenMode mode, bool openErased) => GetObject(id, mode, openErased, false);
        public DBObject GetObject(ObjectId id, OpenMode mode, bool openErased, bool forceOpenOnLockedLayer)
        {
            if (done) throw new AcException(ErrorStatus.NotTopTransaction);
            DBObject o = id.Obj;
            if (o == null) throw new AcException(ErrorStatus.NullObjectId);
            if (o.erased && !openErased) throw new AcException(ErrorStatus.WasErased);
            if (!opened.Contains(o) && !tm.IsOpenInOuter(this, o)) { o.writeOpen = false; opened.Add(o); }
            if (mode == OpenMode.ForWrite && !o.writeOpen) { Snap(o); o.writeOpen = true; }
            return o;
        }

        internal void Snap(DBObject o)
        {
            opened.Add(o);
            if (!snaps.Any(s => ReferenceEquals(s.obj, o))) snaps.Add((o, o.Snapshot(), o.erased));
        }

        public void AddNewlyCreatedDBObject(DBObject obj, bool add)
        {
            if (!add || obj.db == null) return;
            if (!created.Contains(obj)) created.Add(obj);
            opened.Add(obj);
        }

        public void Commit()
        {
            if (done) return;
            done = true;
            Transaction outer = tm.Pop(this);
            if (outer != null)
            {
                foreach (var s in snaps) if (!outer.snaps.Any(x => ReferenceEquals(x.obj, s.obj))) outer.snaps.Add(s);
                outer.created.AddRange(created);
                foreach (var o in opened) outer.opened.Add(o);
            }
            else Close();
        }

        public void Abort()
        {
            if (done) return;
            done = true;
            tm.Pop(this);
            for (int i = snaps.Count - 1; i >= 0; i--) { snaps[i].obj.Restore(snaps[i].state); snaps[i].obj.erased = snaps[i].erased; }
            foreach (DBObject o in created) o.db?.Unregister(o);
            if (!tm.Active) Close();
        }

        void Close() { foreach (var o in opened) o.writeOpen = o.db == null; }
        public void Dispose() { if (!done) Abort(); }
    }

    public class TransactionManager
    {
        readonly List<Transaction> stack = new List<Transaction>();
        internal readonly Database db;
        internal TransactionManager(Database d) { db = d; }
        public Transaction StartTransaction() { var t = new Transaction(this); stack.Add(t); return t; }
        /// <summary>
        /// This stub returns an ordinary Transaction with the same undo bookkeeping. AutoCAD
        /// instead returns an OpenCloseTransaction, a separate class that opens and closes objects
        /// directly rather than going through the transaction stack.
        /// </summary>
        public Transaction StartOpenCloseTransaction() => StartTransaction();
        public Transaction TopTransaction => stack.Count == 0 ? null : stack[stack.Count - 1];
        public DBObject GetObject(ObjectId id, OpenMode mode) => TopTransaction.GetObject(id, mode);
        public void AddNewlyCreatedDBObject(DBObject obj, bool add) => TopTransaction?.AddNewlyCreatedDBObject(obj, add);
        internal bool Active => stack.Count > 0;
        /// <summary>Objects added in transactions still open.</summary>
        internal HashSet<DBObject> Uncommitted() => new HashSet<DBObject>(stack.SelectMany(t => t.created));
        internal Transaction Pop(Transaction t)
        {
            int i = stack.IndexOf(t);
            if (i < 0) return null;
            // ending an outer transaction ends the ones started inside it
            while (stack.Count > i + 1) stack[stack.Count - 1].Abort();
            stack.RemoveAt(i);
            return i > 0 ? stack[i - 1] : null;
        }
        internal bool IsOpenInOuter(Transaction t, DBObject o)
        {
            for (int i = stack.IndexOf(t) - 1; i >= 0; i--) if (stack[i].opened.Contains(o)) return true;
            return false;
        }
        /// <summary>Records a new object in the innermost transaction so that an abort removes it again.</summary>
        internal void Created(DBObject o) { Transaction t = TopTransaction; if (t != null) { t.created.Add(o); t.opened.Add(o); } else o.writeOpen = false; }
    }

    // ---------- symbol tables ----------

    public abstract class SymbolTable : DBObject, IEnumerable
    {
        internal readonly List<ObjectId> records = new List<ObjectId>();
        internal ObjectId Find(string name)
        {
            foreach (ObjectId id in records)
                if (!id.IsErased && string.Equals(((SymbolTableRecord)id.Obj).name, name, StringComparison.OrdinalIgnoreCase)) return id;
            return ObjectId.Null;
        }
        public bool Has(string name) => !Find(name).IsNull;
        public bool Has(ObjectId id) => records.Contains(id) && !id.IsErased;
        public ObjectId this[string name]
        {
            get { ObjectId id = Find(name); if (id.IsNull) throw new AcException(ErrorStatus.KeyNotFound); return id; }
        }
        public ObjectId Add(SymbolTableRecord rec)
        {
            if (string.IsNullOrEmpty(rec.name)) throw new AcException(ErrorStatus.InvalidInput);
            if (Has(rec.name)) throw new AcException(ErrorStatus.DuplicateRecordName);
            db.Register(rec, this);
            records.Add(rec.ObjectId);
            if (this is LayerTable) Autodesk.AutoCAD.Windows.Data.DataBindings.LayerChanged((LayerTableRecord)rec, System.Collections.Specialized.NotifyCollectionChangedAction.Add, -1);
            return rec.ObjectId;
        }
        public IEnumerator GetEnumerator() => records.Where(i => !i.IsErased).ToList().GetEnumerator();
    }

    public abstract class SymbolTableRecord : DBObject
    {
        internal string name = "";
        public string Name
        {
            get => name;
            set
            {
                if (db != null && value != name && ((SymbolTable)ownerId.Obj).Has(value)) throw new AcException(ErrorStatus.DuplicateRecordName);
                name = value;
            }
        }
    }

    public class BlockTable : SymbolTable { internal const string Dxf = "BLOCK_TABLE"; }
    public class LayerTable : SymbolTable { internal const string Dxf = "LAYER_TABLE"; }
    public class TextStyleTable : SymbolTable { internal const string Dxf = "STYLE_TABLE"; }
    public class RegAppTable : SymbolTable { internal const string Dxf = "APPID_TABLE"; }
    public class RegAppTableRecord : SymbolTableRecord { internal const string Dxf = "APPID"; }

    public class TextStyleTableRecord : SymbolTableRecord
    {
        internal const string Dxf = "STYLE";
        internal double textSize;
        internal string fileName = "txt";
    }

    public class LayerTableRecord : SymbolTableRecord
    {
        internal const string Dxf = "LAYER";
        internal Colors.Color color = Colors.Color.FromColorIndex(Colors.ColorMethod.ByAci, 7);
        internal bool frozen, off, locked;
        internal LineWeight lineWeight = LineWeight.ByLineWeightDefault;
        public Colors.Color Color { get => color; set => color = value; }
        public bool IsFrozen { get => frozen; set => frozen = value; }
        public bool IsOff { get => off; set => off = value; }
        public bool IsLocked { get => locked; set => locked = value; }
        public LineWeight LineWeight { get => lineWeight; set => lineWeight = value; }
        internal string description = "";
        public string Description { get => description; set => description = value ?? ""; }
        /// <summary>The layer's linetype (Continuous, made on first use).</summary>
        public ObjectId LinetypeObjectId
        {
            get
            {
                // The linetype is always Continuous in this stub, and Continuous is created on
                // first read if the table lacks it. AutoCAD keeps a linetype per layer and returns
                // whatever was set on that layer.
                if (db == null) return ObjectId.Null;
                ObjectId id = db.LinetypeTableObj.Find("Continuous");
                if (id.IsNull) { var r = new LinetypeTableRecord { name = "Continuous" }; id = db.LinetypeTableObj.Add(r); r.writeOpen = false; }
                return id;
            }
        }
    }

    public class BlockTableRecord : SymbolTableRecord, IEnumerable
    {
        internal const string Dxf = "BLOCK_RECORD";
        public const string ModelSpace = "*Model_Space";
        public const string PaperSpace = "*Paper_Space";
        internal readonly List<ObjectId> entities = new List<ObjectId>();
        internal Point3d origin;
        public Point3d Origin { get => origin; set => origin = value; }
        public ObjectId AppendEntity(Entity ent)
        {
            if (db == null) throw new AcException(ErrorStatus.NotInDatabase);
            if (ent.db != null) throw new AcException(ErrorStatus.AlreadyInDb);
            ent.SetDefaultsFrom(db);
            db.Register(ent, this);
            entities.Add(ent.ObjectId);
            db.TransactionManager.Created(ent);
            return ent.ObjectId;
        }
        public IEnumerator GetEnumerator() => entities.Where(i => !i.IsErased).ToList().GetEnumerator();
    }

    public class ViewTableRecord : AbstractViewTableRecord { internal const string Dxf = "VIEW"; }

    public abstract class AbstractViewTableRecord : SymbolTableRecord
    {
        internal Point2d center; internal double width = 100, height = 100, twist;
        internal Vector3d viewDirection = Vector3d.ZAxis; internal Point3d target;
        public Point2d CenterPoint { get => center; set => center = value; }
        public double Width { get => width; set => width = value; }
        public double Height { get => height; set => height = value; }
        public double ViewTwist { get => twist; set => twist = value; }
        public Vector3d ViewDirection { get => viewDirection; set => viewDirection = value; }
        public Point3d Target { get => target; set => target = value; }
    }

    public static class SymbolUtilityServices
    {
        public static ObjectId GetBlockModelSpaceId(Database db) => db.BlockTableObj[BlockTableRecord.ModelSpace];
    }

    // ---------- dictionaries ----------

    public struct DBDictionaryEntry
    {
        internal DBDictionaryEntry(string k, ObjectId v) { Key = k; Value = v; }
        public string Key { get; }
        public ObjectId Value { get; }
    }

    public class DBDictionary : DBObject, IEnumerable
    {
        internal const string Dxf = "DICTIONARY";
        internal readonly List<KeyValuePair<string, ObjectId>> entries = new List<KeyValuePair<string, ObjectId>>();
        int Index(string key) => entries.FindIndex(e => string.Equals(e.Key, key, StringComparison.OrdinalIgnoreCase) && !e.Value.IsErased);
        public bool Contains(string key) => Index(key) >= 0;
        public int Count => entries.Count(e => !e.Value.IsErased);
        public ObjectId GetAt(string key) { int i = Index(key); if (i < 0) throw new AcException(ErrorStatus.KeyNotFound); return entries[i].Value; }
        public ObjectId SetAt(string key, DBObject value)
        {
            if (!writeOpen) throw new AcException(ErrorStatus.NotOpenForWrite);
            if (value.db == null) { db.Register(value, this); db.TransactionManager.Created(value); }
            int i = Index(key);
            if (i >= 0) { entries[i].Value.Obj.erased = true; entries[i] = new KeyValuePair<string, ObjectId>(key, value.ObjectId); }
            else entries.Add(new KeyValuePair<string, ObjectId>(key, value.ObjectId));
            return value.ObjectId;
        }
        public void Remove(string key) { int i = Index(key); if (i < 0) throw new AcException(ErrorStatus.KeyNotFound); entries.RemoveAt(i); }
        public IEnumerator GetEnumerator() => entries.Where(e => !e.Value.IsErased).Select(e => new DBDictionaryEntry(e.Key, e.Value)).ToList().GetEnumerator();
    }

    public class Xrecord : DBObject
    {
        internal const string Dxf = "XRECORD";
        internal List<TypedValue> data = new List<TypedValue>();
        public ResultBuffer Data
        {
            get => new ResultBuffer(data.ToArray());
            set => data = value == null ? new List<TypedValue>() : new List<TypedValue>(value.Values);
        }
    }

    /// <summary>Table style: only its identity is used (a table's style).</summary>
    internal class TableStyle : DBObject { internal const string Dxf = "TABLESTYLE"; internal string name = "Standard"; }

    // ---------- the database ----------

    public partial class Database : IDisposable
    {
        internal readonly Dictionary<long, DBObject> objects = new Dictionary<long, DBObject>();
        long nextHandle = 1;
        readonly TransactionManager tm;
        internal BlockTable BlockTableObj; internal LayerTable LayerTableObj; internal TextStyleTable TextStyleTableObj;
        internal RegAppTable RegAppTableObj; internal DBDictionary NamedObjects; internal TableStyle StandardTableStyle;
        internal ObjectId clayer, textStyle;
        internal Autodesk.Gis.Map.ObjectData.Store ObjectData = new Autodesk.Gis.Map.ObjectData.Store();
        /// <summary>The database names of new entities are checked against (the active drawing's).</summary>
        internal static Database Working;

        public Database(bool buildDefaultDrawing, bool noDocument)
        {
            tm = new TransactionManager(this);
            BlockTableObj = new BlockTable(); Register(BlockTableObj, null);
            LayerTableObj = new LayerTable(); Register(LayerTableObj, null);
            TextStyleTableObj = new TextStyleTable(); Register(TextStyleTableObj, null);
            RegAppTableObj = new RegAppTable(); Register(RegAppTableObj, null);
            NamedObjects = new DBDictionary(); Register(NamedObjects, null);
            if (buildDefaultDrawing) BuildDefaults();
            foreach (var o in objects.Values) o.writeOpen = false;
        }

        internal void BuildDefaults()
        {
            BlockTableObj.Add(new BlockTableRecord { name = BlockTableRecord.ModelSpace });
            BlockTableObj.Add(new BlockTableRecord { name = BlockTableRecord.PaperSpace });
            clayer = LayerTableObj.Add(new LayerTableRecord { name = "0" });
            textStyle = TextStyleTableObj.Add(new TextStyleTableRecord { name = "Standard" });
            RegAppTableObj.Add(new RegAppTableRecord { name = "ACAD" });
            StandardTableStyle = new TableStyle();
            Register(StandardTableStyle, NamedObjects);
            foreach (var o in objects.Values) o.writeOpen = false;
        }

        internal void Register(DBObject o, DBObject owner)
        {
            o.db = this;
            o.handle = new Handle(nextHandle++);
            o.ownerId = owner == null ? ObjectId.Null : owner.ObjectId;
            o.writeOpen = true;
            objects[o.handle.Value] = o;
        }

        internal void Unregister(DBObject o)
        {
            objects.Remove(o.handle.Value);
            o.erased = true;
            o.db = null;
            o.writeOpen = true;
        }

        public TransactionManager TransactionManager => tm;
        public ObjectId BlockTableId => BlockTableObj.ObjectId;
        public ObjectId LayerTableId => LayerTableObj.ObjectId;
        public ObjectId RegAppTableId => RegAppTableObj.ObjectId;
        public ObjectId NamedObjectsDictionaryId => NamedObjects.ObjectId;
        /// <summary>
        /// Always model space in this stub. In AutoCAD, CurrentSpaceId gives the paper space block
        /// of the current layout when a layout is active.
        /// </summary>
        public ObjectId CurrentSpaceId => BlockTableObj[BlockTableRecord.ModelSpace];
        public ObjectId Clayer { get => clayer; set => clayer = value; }
        public ObjectId Tablestyle => StandardTableStyle?.ObjectId ?? ObjectId.Null;
        public int Pdmode { get; set; }
        public double Pdsize { get; set; }
        public string Filename { get; internal set; } = "";

        public Point3d Extmin { get; private set; } = new Point3d(1e20, 1e20, 1e20);
        public Point3d Extmax { get; private set; } = new Point3d(-1e20, -1e20, -1e20);
        public Point3d Pextmin { get; private set; } = new Point3d(1e20, 1e20, 1e20);
        public Point3d Pextmax { get; private set; } = new Point3d(-1e20, -1e20, -1e20);

        /// <summary>Recomputes the drawing extents from the visible entities of model space.</summary>
        public void UpdateExt(bool doBestFit)
        {
            // The doBestFit argument is ignored in this stub. Only model space entities whose
            // extents can be computed count, and when there are none the extents are reset to the
            // inverted 1e20 values.
            bool any = false; Extents3d ext = new Extents3d();
            foreach (Entity e in ModelSpaceEntities())
            {
                Extents3d? x = e.TryExtents();
                if (x == null) continue;
                if (!any) { ext = x.Value; any = true; } else ext.AddExtents(x.Value);
            }
            if (any) { Extmin = ext.MinPoint; Extmax = ext.MaxPoint; }
            else { Extmin = new Point3d(1e20, 1e20, 1e20); Extmax = new Point3d(-1e20, -1e20, -1e20); }
        }

        public ObjectId GetObjectId(bool createIfNotFound, Handle objHandle, int identifier)
        {
            // The createIfNotFound and identifier arguments are ignored here, so an unknown handle
            // always throws UnknownHandle. In AutoCAD, createIfNotFound asks for an id to be
            // created for a handle the database does not yet hold.
            if (objects.TryGetValue(objHandle.Value, out DBObject o)) return o.ObjectId;
            throw new AcException(ErrorStatus.UnknownHandle);
        }

        /// <summary>Entities of model space, erased ones left out.</summary>
        internal IEnumerable<Entity> ModelSpaceEntities()
        {
            ObjectId ms = BlockTableObj.Find(BlockTableRecord.ModelSpace);
            if (ms.IsNull) yield break;
            foreach (ObjectId id in ((BlockTableRecord)ms.Obj).entities.ToList())
                if (!id.IsErased && id.Obj is Entity e) yield return e;
        }

        internal ObjectId LayerId(string name) => LayerTableObj.Find(name);

        /// <summary>Copies the model space of a source drawing into this one as a block definition.</summary>
        public ObjectId Insert(string blockName, Database dataBase, bool preserveSourceDatabase)
        {
            // The preserveSourceDatabase argument is ignored here; in AutoCAD it chooses whether
            // the source database stays usable after the insert. This stub copies only source
            // layers missing by name, plus model space entities. Text styles and other tables are
            // not merged.
            var map = new Dictionary<ObjectId, ObjectId>();
            // layers and text styles the entities use come along
            foreach (ObjectId lid in dataBase.LayerTableObj.records)
            {
                var src = (LayerTableRecord)lid.Obj;
                if (!LayerTableObj.Has(src.name)) { var c = (LayerTableRecord)src.Snapshot(); LayerTableObj.Add(c); tm.Created(c); }
            }
            BlockTableRecord btr;
            ObjectId existing = BlockTableObj.Find(blockName);
            if (!existing.IsNull) { btr = (BlockTableRecord)existing.Obj; foreach (var id in btr.entities) id.Obj.erased = true; }
            else { btr = new BlockTableRecord { name = blockName }; BlockTableObj.Add(btr); tm.Created(btr); }
            foreach (Entity e in dataBase.ModelSpaceEntities())
            {
                var c = (Entity)e.Clone();
                Register(c, btr);
                btr.entities.Add(c.ObjectId);
                tm.Created(c);
            }
            return btr.ObjectId;
        }

        /// <summary>
        /// Does nothing in this stub. AutoCAD's Database.Dispose frees the native database.
        /// </summary>
        public void Dispose() { }
    }
}
