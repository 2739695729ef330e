// Stands in for Map 3D's managed API (Autodesk.Gis.Map object data and project, OSGeo.MapGuide coordinate systems) and the ribbon (Autodesk.Windows).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Gis.Map.Constants;
using Autodesk.Gis.Map.ObjectData;
using Autodesk.Gis.Map.Project;
using Autodesk.Gis.Map.Utilities;
using OpenMode = Autodesk.Gis.Map.Constants.OpenMode;

namespace Autodesk.Gis.Map
{
    /// <summary>
    /// The error code is dropped and only the message is kept, whereas Map 3D's MapException
    /// exposes the code as ErrorCode.
    /// </summary>
    public class MapException : System.Exception
    {
        public MapException(int errorCode, string message) : base(message) { }
    }

    public static class HostMapApplicationServices
    {
        static readonly MapApplication app = new MapApplication();
        public static MapApplication Application => app;
    }

    public class MapApplication
    {
        public ProjectModel GetProjectForDB(Database db) => db == null ? null : new ProjectModel(db);
        /// <summary>The project of the active drawing.</summary>
        public ProjectModel ActiveProject
        {
            get
            {
                Database db = AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument?.Database;
                return db == null ? null : new ProjectModel(db);
            }
        }
    }
}

namespace Autodesk.Gis.Map.Project
{
    public class ProjectModel
    {
        readonly Database db;
        internal ProjectModel(Database d) { db = d; }
        public Tables ODTables => new Tables(db.ObjectData);
        public MapUtility MapUtility => new MapUtility();
        /// <summary>The drawing's coordinate system code ("" when none is assigned).</summary>
        public string Projection { get => db.ObjectData.projection; set => db.ObjectData.projection = value ?? ""; }
    }
}

namespace Autodesk.Gis.Map.Utilities
{
    public class MapUtility
    {
        public FieldDefinitions NewODFieldDefinitions() => new FieldDefinitions();
    }
}

namespace Autodesk.Gis.Map.Constants
{
    public enum DataType { UnknownType = 0, Integer = 1, Real = 2, Character = 3, Point = 4 }
    public enum OpenMode { OpenForRead = 0, OpenForWrite = 1 }
}

namespace Autodesk.Gis.Map.ObjectData
{
    /// <summary>The object data of one drawing: table definitions and the records attached to entities.</summary>
    internal class Store
    {
        internal readonly List<TableDef> tables = new List<TableDef>();
        internal readonly List<(string table, ObjectId id, List<MapValue> values)> records = new List<(string, ObjectId, List<MapValue>)>();
        internal string projection = "";
        internal TableDef Find(string name) => tables.FirstOrDefault(t => string.Equals(t.Name, name, StringComparison.OrdinalIgnoreCase));
        internal IEnumerable<(string table, ObjectId id, List<MapValue> values)> Of(ObjectId id) => records.Where(r => r.id == id);
    }

    internal class TableDef
    {
        internal string Name, Description; internal FieldDefinitions Fields;
    }

    public class FieldDefinition
    {
        internal FieldDefinition(string name, string description, DataType type) { Name = name; Description = description; Type = type; }
        public string Name { get; }
        public string Description { get; }
        public DataType Type { get; }
    }

    public class FieldDefinitions : IEnumerable
    {
        internal readonly List<FieldDefinition> items = new List<FieldDefinition>();
        public int Count => items.Count;
        public FieldDefinition this[int index] => items[index];
        /// <summary>Index of the field with that name, -1 when none has it.</summary>
        public int GetColumnIndex(string name) => items.FindIndex(f => string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase));
        public FieldDefinition Add(string name, string description, DataType type, int index)
        {
            if (items.Any(f => string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase))) throw new MapException(2, "duplicate field " + name);
            var f = new FieldDefinition(name, description, type);
            items.Insert(Math.Max(0, Math.Min(index, items.Count)), f);
            return f;
        }
        public IEnumerator GetEnumerator() => items.GetEnumerator();
    }

    public class MapValue
    {
        internal MapValue(DataType t) { Type = t; }
        internal object value;
        public DataType Type { get; internal set; }
        public int Int32Value => Type == DataType.Integer ? Convert.ToInt32(value ?? 0) : 0;
        public double DoubleValue => Type == DataType.Real ? Convert.ToDouble(value ?? 0.0) : 0;
        public string StrValue => Type == DataType.Character ? (string)value ?? "" : "";
        public Point3d Point => value is Point3d p ? p : Point3d.Origin;
        /// <summary>Takes a value, converted to the field's type where Map 3D converts it.</summary>
        public MapValue Assign(object v)
        {
            switch (Type)
            {
                case DataType.Integer: value = Convert.ToInt32(v, System.Globalization.CultureInfo.InvariantCulture); break;
                case DataType.Real: value = Convert.ToDouble(v, System.Globalization.CultureInfo.InvariantCulture); break;
                case DataType.Character: value = Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture); break;
                case DataType.Point: value = (Point3d)v; break;
                default: value = v; break;
            }
            return this;
        }
        public MapValue Assign(string v) => Assign((object)v);
        public MapValue Assign(int v) => Assign((object)v);
        public MapValue Assign(double v) => Assign((object)v);
        public MapValue Assign(Point3d v) => Assign((object)v);
        internal MapValue Copy() => new MapValue(Type) { value = value };
        public override string ToString() => Type == DataType.Point ? Point.ToString() : Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
    }

    public class Record : IEnumerable, IDisposable
    {
        public void Dispose() { }
        internal List<MapValue> values = new List<MapValue>();
        internal int stored = -1;
        internal Record() { }
        public static Record Create() => new Record();
        public string TableName { get; internal set; }
        public int Count => values.Count;
        public MapValue this[int index] => values[index];
        public IEnumerator GetEnumerator() => values.GetEnumerator();
    }

    public class Records : IEnumerable, IDisposable
    {
        readonly Store store; readonly List<Record> list; readonly bool write;
        internal Records(Store s, IEnumerable<int> indexes, bool forWrite)
        {
            store = s; write = forWrite;
            list = indexes.Select(i => new Record { TableName = s.records[i].table, values = s.records[i].values.Select(v => v.Copy()).ToList(), stored = i }).ToList();
        }
        public int Count => list.Count;
        public Record this[int index] => list[index];
        int current = -1;
        public IEnumerator GetEnumerator() { for (current = 0; current < list.Count; current++) yield return list[current]; }
        /// <summary>Detaches the record the enumeration stands on from its object; the records must have been opened for write.</summary>
        public void RemoveRecord()
        {
            // A removed record is not deleted from the store. Its object id is set to null, so no
            // later lookup by id finds it.
            if (!write) throw new MapException(3, "records opened for read");
            if (current < 0 || current >= list.Count) throw new MapException(4, "no current record");
            var r = store.records[list[current].stored];
            store.records[list[current].stored] = (r.table, ObjectId.Null, r.values);
        }
        /// <summary>Writes a changed record back; the records must have been opened for write.</summary>
        public void UpdateRecord(Record record)
        {
            if (!write) throw new MapException(3, "records opened for read");
            var r = store.records[record.stored];
            store.records[record.stored] = (r.table, r.id, record.values.Select(v => v.Copy()).ToList());
        }
        public void Dispose() { }
    }

    public class Table
    {
        readonly Store store; readonly TableDef def;
        internal Table(Store s, TableDef d) { store = s; def = d; }
        public string Name => def.Name;
        public FieldDefinitions FieldDefinitions => def.Fields;
        public void InitRecord(Record record)
        {
            record.TableName = def.Name;
            record.values = def.Fields.items.Select(f => new MapValue(f.Type) { value = f.Type == DataType.Integer ? (object)0 : f.Type == DataType.Real ? (object)0.0 : f.Type == DataType.Character ? "" : (object)Point3d.Origin }).ToList();
        }
        public void AddRecord(Record record, ObjectId id)
        {
            if (id.IsNull) throw new MapException(4, "null object id");
            if (!string.Equals(record.TableName, def.Name, StringComparison.OrdinalIgnoreCase) || record.Count != def.Fields.Count) throw new MapException(5, "record does not fit table " + def.Name);
            store.records.Add((def.Name, id, record.values.Select(v => v.Copy()).ToList()));
        }
        public Records GetObjectTableRecords(uint options, ObjectId id, OpenMode openMode, bool openErasedRecords) =>
            new Records(store, Enumerable.Range(0, store.records.Count).Where(i => store.records[i].id == id && string.Equals(store.records[i].table, def.Name, StringComparison.OrdinalIgnoreCase)), openMode == OpenMode.OpenForWrite);
    }

    public class Tables
    {
        readonly Store store;
        internal Tables(Store s) { store = s; }
        public Table this[string name]
        {
            get { var d = store.Find(name); if (d == null) throw new MapException(1, "object data table not defined: " + name); return new Table(store, d); }
        }
        public bool IsTableDefined(string name) => store.Find(name) != null;
        /// <summary>
        /// xdFlag is ignored, and records always live in the in-memory store, whereas Map 3D uses
        /// this flag to choose whether object data is kept as extended entity data.
        /// </summary>
        public void Add(string name, FieldDefinitions fieldDefinitions, string description, bool xdFlag)
        {
            if (store.Find(name) != null) throw new MapException(6, "object data table already defined: " + name);
            store.tables.Add(new TableDef { Name = name, Description = description, Fields = fieldDefinitions });
        }
        /// <summary>
        /// options and openErasedRecords are ignored. Each call returns copies of the stored
        /// values, so changes reach the drawing only through UpdateRecord.
        /// </summary>
        public Records GetObjectRecords(uint options, ObjectId id, OpenMode openMode, bool openErasedRecords) =>
            new Records(store, Enumerable.Range(0, store.records.Count).Where(i => store.records[i].id == id), openMode == OpenMode.OpenForWrite);
    }
}

namespace Autodesk.Gis.Map.Platform
{
    public class AcMapMap
    {
        readonly Database db;
        AcMapMap(Database d) { db = d; }
        public static AcMapMap GetCurrentMap() => new AcMapMap(AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database);
        /// <summary>The drawing's coordinate system as a WKT-like definition naming its code.</summary>
        public string GetMapSRS() => db.ObjectData.projection.Length == 0 ? "" : "PROJCS[\"" + db.ObjectData.projection + "\"]";
    }
}

namespace OSGeo.MapGuide
{
    public class MgCoordinate { }
    /// <summary>The coordinate-system dictionary: the catalogue file c:\teltano\synorel\config\coordinate_systems.txt ("code;name" lines), by name.</summary>
    public class MgCoordinateSystemDictionary
    {
        readonly List<(string name, string code)> items = new List<(string, string)>();
        internal MgCoordinateSystemDictionary()
        {
            const string file = @"c:\teltano\synorel\config\coordinate_systems.txt";
            // A missing catalogue file leaves the dictionary empty without an error, whereas
            // MapGuide reads its installed coordinate-system dictionaries.
            if (!System.IO.File.Exists(file)) return;
            foreach (var line in System.IO.File.ReadAllLines(file))
            {
                int i = line.IndexOf(';');
                if (i > 0) items.Add((line.Substring(i + 1).Trim(), line.Substring(0, i).Trim()));
            }
        }
        public int GetSize() => items.Count;
        public MgCoordinateSystemEnum GetEnum() => new MgCoordinateSystemEnum(items.Select(i => i.name).ToList());
        public MgCoordinateSystem GetCoordinateSystem(string csName)
        {
            var it = items.FirstOrDefault(i => i.name == csName);
            if (it.name == null) throw new ArgumentException("unknown coordinate system " + csName);
            return new MgCoordinateSystem(it.code, int.TryParse(it.code, out int e) ? e : 0);
        }
    }
    public class MgCoordinateSystemEnum
    {
        readonly List<string> names; int pos;
        internal MgCoordinateSystemEnum(List<string> n) { names = n; }
        public MgStringCollection NextName(int nMaxCount)
        {
            var r = new MgStringCollection(names.Skip(pos).Take(Math.Max(0, nMaxCount)).ToList());
            pos += r.GetCount();
            return r;
        }
        public void Reset() { pos = 0; }
    }
    public class MgStringCollection
    {
        readonly List<string> items;
        internal MgStringCollection(List<string> i) { items = i; }
        public int GetCount() => items.Count;
        public string GetItem(int index) => items[index];
    }
    public class MgCoordinateSystemCatalog
    {
        public MgCoordinateSystemDictionary GetCoordinateSystemDictionary() => new MgCoordinateSystemDictionary();
    }
    public class MgCoordinateSystemFactory
    {
        public MgCoordinateSystemCatalog GetCatalog() => new MgCoordinateSystemCatalog();
        /// <summary>A coordinate system from its definition: the code is its name, the EPSG number its AUTHORITY entry (0 when absent).</summary>
        public MgCoordinateSystem Create(string srsWkt)
        {
            // Only the first quoted name and an EPSG AUTHORITY entry at the very end of the text
            // are read; everything else in the definition is ignored. MapGuide parses the whole
            // WKT.
            var name = Regex.Match(srsWkt ?? "", "^\\s*\\w+\\[\"([^\"]*)\"");
            var epsg = Regex.Match(srsWkt ?? "", "AUTHORITY\\[\"EPSG\",\\s*\"?(\\d+)\"?\\]\\s*\\]\\s*$");
            return new MgCoordinateSystem(name.Success ? name.Groups[1].Value : "", epsg.Success ? int.Parse(epsg.Groups[1].Value) : 0);
        }
    }
    public class MgCoordinateSystem
    {
        readonly int epsg;
        internal MgCoordinateSystem(string code, int e) { CsCode = code; epsg = e; }
        public string CsCode { get; }
        public int GetEpsgCode() => epsg;
    }
}

namespace Autodesk.Internal.Windows
{
    public enum RibbonPanelAnimationMode { None = 0, Auto = 1, ExplodeOnHover = 2, Custom = 3 }
}

namespace Autodesk.Windows
{
    public static class ComponentManager
    {
        /// <summary>The ribbon; its panels come from the menu file, which the stand-in has none of.</summary>
        public static RibbonControl Ribbon { get; } = new RibbonControl();
    }

    public class RibbonControl
    {
        internal readonly List<RibbonPanel> panels = new List<RibbonPanel>();
        /// <summary>
        /// searchActiveTabOnly is ignored. Nothing in the stub fills the panel list, so this
        /// returns null for any id, whereas AutoCAD searches the loaded ribbon tabs.
        /// </summary>
        public RibbonPanel FindPanel(string id, bool searchActiveTabOnly) => panels.FirstOrDefault(p => p.Id == id);
    }

    public class RibbonPanel
    {
        public string Id { get; set; }
        public bool IsVisible { get; set; } = true;
        public Autodesk.Internal.Windows.RibbonPanelAnimationMode AnimationMode { get; set; }
        public bool HighlightPanelTitleBar { get; set; }
        public bool HighlightWhenCollapsed { get; set; }
        /// <summary>A WPF brush in AutoCAD; kept as an object so the stand-in needs no WPF.</summary>
        public object CustomPanelBackground { get; set; }
        public object CustomPanelTitleBarBackground { get; set; }
    }
}
