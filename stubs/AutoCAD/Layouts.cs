// Stands in for AutoCAD's paper-space layouts (Layout, the layout dictionary, LayoutManager) and their viewports (Viewport, per-viewport layer freeze).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using NetTopologySuite.Geometries;
using NtsGeometry = NetTopologySuite.Geometries.Geometry;
using AcException = Autodesk.AutoCAD.Runtime.Exception;

namespace Autodesk.AutoCAD.DatabaseServices
{
    /// <summary>A paper-space layout: its name and the block holding its sheet (viewports, tables, texts).</summary>
    public class Layout : DBObject
    {
        internal const string Dxf = "LAYOUT";
        internal string layoutName = "";
        internal ObjectId block;
        public ObjectId BlockTableRecordId => block;
        /// <summary>The viewports of the sheet in drawing order; the first is the sheet's own (paper-space) viewport.</summary>
        public ObjectIdCollection GetViewports() => new ObjectIdCollection(((BlockTableRecord)block.Obj).entities.Where(i => !i.IsErased && i.Obj is Viewport).ToArray());
    }

    /// <summary>A window of a sheet onto model space: its place on the paper, the model view it shows and the layers frozen in it alone.</summary>
    public class Viewport : Entity
    {
        internal const string Dxf = "VIEWPORT";
        internal Point3d centerPoint; internal double width, height;
        internal Point2d viewCenter; internal double viewHeight = 1;
        internal List<ObjectId> frozenLayers = new List<ObjectId>();
        public void FreezeLayersInViewport(IEnumerator layerIds) { while (layerIds.MoveNext()) if (!frozenLayers.Contains((ObjectId)layerIds.Current)) frozenLayers.Add((ObjectId)layerIds.Current); }
        public void ThawLayersInViewport(IEnumerator layerIds) { while (layerIds.MoveNext()) frozenLayers.Remove((ObjectId)layerIds.Current); }
        internal override List<Point3d> ExtentPoints() => new List<Point3d> { new Point3d(centerPoint.X - width / 2, centerPoint.Y - height / 2, 0), new Point3d(centerPoint.X + width / 2, centerPoint.Y + height / 2, 0) };
        internal override void Transform(Matrix3d m) { centerPoint = m.Apply(centerPoint); width *= m.ScaleFactor; height *= m.ScaleFactor; }
        internal override NtsGeometry Shape(GeometryFactory gf)
        {
            var p = ExtentPoints();
            return gf.ToGeometry(new Envelope(p[0].X, p[1].X, p[0].Y, p[1].Y));
        }
        internal override string Describe() =>
            "at " + F(centerPoint) + " size=" + F(width) + "x" + F(height) + " view=" + F(viewCenter.X) + "," + F(viewCenter.Y) + " height=" + F(viewHeight) +
            " frozen=" + string.Join(",", frozenLayers.Where(i => !i.IsNull && !i.IsErased).Select(i => ((LayerTableRecord)i.Obj).name));
    }

    public partial class Database
    {
        /// <summary>The layouts by name: ACAD_LAYOUT in the named-objects dictionary, made on first use.</summary>
        public ObjectId LayoutDictionaryId
        {
            get
            {
                if (NamedObjects.Contains("ACAD_LAYOUT")) return NamedObjects.GetAt("ACAD_LAYOUT");
                var d = new DBDictionary();
                Register(d, NamedObjects);
                NamedObjects.entries.Add(new KeyValuePair<string, ObjectId>("ACAD_LAYOUT", d.ObjectId));
                d.writeOpen = false;
                return d.ObjectId;
            }
        }

        /// <summary>Viewport number n (1: the sheet's own) of the current layout's sheet (the block named *Paper_Space), when a layout, not Model, is current.</summary>
        internal Viewport SheetViewport(int number)
        {
            if (TileMode || number < 1) return null;
            var sheet = BlockTableObj.Find(BlockTableRecord.PaperSpace);
            if (sheet.IsNull) return null;
            var vps = ((BlockTableRecord)sheet.Obj).entities.Where(i => !i.IsErased && i.Obj is Viewport).ToList();
            return number <= vps.Count ? (Viewport)vps[number - 1].Obj : null;
        }
    }

    public partial class LayoutManager
    {
        static DBDictionary Layouts(Database db) => (DBDictionary)db.LayoutDictionaryId.Obj;

        /// <summary>A new layout whose sheet holds its own paper-space viewport (an A4 landscape sheet).</summary>
        public ObjectId CreateLayout(string newLayoutName)
        {
            Database db = HostApplicationServices.WorkingDatabase;
            DBDictionary layouts = Layouts(db);
            if (layouts.Contains(newLayoutName) || newLayoutName.Equals("Model", StringComparison.OrdinalIgnoreCase)) throw new AcException(ErrorStatus.DuplicateRecordName);
            var sheet = new BlockTableRecord { name = FreeSheetName(db) };
            db.BlockTableObj.Add(sheet); db.TransactionManager.Created(sheet);
            sheet.AppendEntity(new Viewport { centerPoint = new Point3d(148.5, 105, 0), width = 297, height = 210, viewCenter = new Point2d(148.5, 105), viewHeight = 210 });
            var layout = new Layout { layoutName = newLayoutName, block = sheet.ObjectId };
            db.Register(layout, layouts);
            layouts.entries.Add(new KeyValuePair<string, ObjectId>(newLayoutName, layout.ObjectId));
            db.TransactionManager.Created(layout);
            return layout.ObjectId;
        }

        public ObjectId GetLayoutId(string name)
        {
            DBDictionary layouts = Layouts(HostApplicationServices.WorkingDatabase);
            return layouts.Contains(name) ? layouts.GetAt(name) : ObjectId.Null;
        }

        static string FreeSheetName(Database db)
        {
            int n = 0;
            while (db.BlockTableObj.Has(BlockTableRecord.PaperSpace + n)) n++;
            return BlockTableRecord.PaperSpace + n;
        }

        /// <summary>Makes a layout current: its sheet takes the name *Paper_Space (the sheet it replaces a free *Paper_SpaceN) and paper space is active.</summary>
        static void Activate(Database db, string name)
        {
            DBDictionary layouts = Layouts(db);
            if (!layouts.Contains(name)) throw new AcException(ErrorStatus.InvalidInput);
            var sheet = (BlockTableRecord)((Layout)layouts.GetAt(name).Obj).block.Obj;
            if (sheet.name != BlockTableRecord.PaperSpace)
            {
                ObjectId old = db.BlockTableObj.Find(BlockTableRecord.PaperSpace);
                if (!old.IsNull) ((BlockTableRecord)old.Obj).name = FreeSheetName(db);
                sheet.name = BlockTableRecord.PaperSpace;
            }
            Autodesk.AutoCAD.ApplicationServices.Core.Application.SetSystemVariable("CVPORT", 1);
        }
    }
}
