using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.Geometry;
using Teltano;

using AGK_Translation_Loader;
using AGE;


using System.Windows;
using System.Windows.Forms;
using System.Xml.Linq;

using System.IO.Compression;


using NetTopologySuite.Geometries;
using NetTopologySuite.Operation.Distance;

using Application = Autodesk.AutoCAD.ApplicationServices.Application;

namespace AGE
{
    public partial class AUTOCAD
    {
        //get color list from database layer
        public static (List<string> layers, List<int> argbs) LayerColors(Database db)
        {
            List<string> layers = new List<string>();
            List<int> argbs = new List<int>();
            using (Transaction tr = db.TransactionManager.StartOpenCloseTransaction())
            {
                LayerTable lt = tr.GetObject(db.LayerTableId, OpenMode.ForRead) as LayerTable;
                foreach (ObjectId id in lt)
                {
                    LayerTableRecord ltr = tr.GetObject(id, OpenMode.ForWrite) as LayerTableRecord;
                    layers.Add(ltr.Name);
                    argbs.Add(ltr.Color.ColorValue.ToArgb());
                }
            }
            return (layers, argbs);
        }
        //merge multiple muiltipolygons with shortest connection lines
        [CommandMethod("jtal")]
        public static void monta_ltal()
        {
            Database db = Application.DocumentManager.MdiActiveDocument.Database;
            var doc = Application.DocumentManager.MdiActiveDocument;
            var editor = Application.DocumentManager.MdiActiveDocument.Editor;

            var selTypeVal = new TypedValue[] { new TypedValue((int)DxfCode.Start, "LWPOLYLINE") };
            var selTypeFil = new SelectionFilter(selTypeVal);
            var selRes = editor.GetSelection(selTypeFil);
            if (selRes.Status == PromptStatus.OK)
            {
                using (Transaction tr = doc.TransactionManager.StartTransaction())
                {
                    try
                    {
                        SelectionSet ss = (SelectionSet)selRes.Value;
                        var list_ltal = new List<MultiPolygon>();
                        for (int i = 0; i < ss.Count; i++)
                        {
                            ObjectId id_ent = ss.GetObjectIds()[i];
                            var ent = tr.GetObject(id_ent, OpenMode.ForRead);
                            Polyline pl_ent = ent as Polyline;
                            List<Coordinate> list_v = new List<Coordinate>();
                            if (pl_ent != null)
                            {
                                for (int j = 0; j < pl_ent.NumberOfVertices; j++)
                                {
                                    Point2d point = pl_ent.GetPoint2dAt(j);
                                    list_v.Add(new Coordinate(point.X, point.Y));
                                }
                                // The first vertex is repeated because a ring must end where it
                                // starts, and polyline vertices do not repeat the start point.
                                list_v.Add(list_v[0]);
                                var p = new Polygon(new LinearRing(list_v.ToArray()));
                                Polygon[] p1 = { p };
                                if (list_v.Count > 2) list_ltal.Add(new MultiPolygon(p1));
                            }
                        }

                        // At least two outlines are needed. A single selection draws nothing.
                        if (list_ltal.Count > 1)
                        {
                            var mpoly_final = conecta_talhoes(list_ltal);

                            // Each part of the merged result becomes a new polyline. The selected
                            // source polylines are left in place.
                            for (int i = 0; i < mpoly_final.NumGeometries; i++)
                            {
                                CriaPlineLayer(mpoly_final.GetGeometryN(i).Coordinates.ToList(), "0", 0, true, 0);
                            }
                        }

                        tr.Commit();
                    }
                    catch
                    {
                        tr.Abort();
                    }
                }
            }
        }
        /// <summary>
        /// Greedy merge: start from the first field and keep linking the nearest remaining field to
        /// the growing result until none are left. Example: if A–B is 5, A–C is 12 and B–C is 3, A
        /// links to B first, then C links to the AB union at distance 3. The list is emptied on
        /// return, and it must hold at least one item.
        /// </summary>
        public static Geometry conecta_talhoes(List<MultiPolygon> LTAL)

        {
            Geometry mpoly_final = LTAL[0];
            LTAL.RemoveAt(0);

            while (LTAL.Count > 0)
            {
                double x_dist = double.MaxValue;
                int int_menor = -1;
                NetTopologySuite.Geometries.Coordinate[] cl = new NetTopologySuite.Geometries.Coordinate[2];
                for (int w = 0; w < LTAL.Count; w++)
                {
                    var mpoly_input = LTAL[w];
                    var dist_r = DistaGeom(mpoly_final, mpoly_input);
                    var dist = dist_r.Item1;
                    var p1 = dist_r.Item2;
                    var p2 = dist_r.Item3;

                    if (dist < x_dist)
                    {
                        int_menor = w;
                        cl = new NetTopologySuite.Geometries.Coordinate[] { p1, p2 };
                        x_dist = dist;
                    }
                }
                if (int_menor > -1)
                {
                    // The link is buffered by 0.00001 so it becomes a thin polygon and the union
                    // stays polygonal. The field also gets the same tiny buffer so it overlaps the
                    // link's end instead of only touching it.
                    var final2 = mpoly_final.Union((new LineString(cl)).Buffer(0.00001));
                    mpoly_final = final2.Union(LTAL[int_menor].Buffer(0.00001));
                    LTAL.RemoveAt(int_menor);
                }
            }
            return mpoly_final;
        }
        /// <summary>
        /// Returns the distance and the nearest pair of points, the first on geo1 and the second on
        /// geo2. The distance is 0 when the two geometries touch or overlap.
        /// </summary>
        public static (double, NetTopologySuite.Geometries.Coordinate, NetTopologySuite.Geometries.Coordinate) DistaGeom(Geometry geo1, Geometry geo2)
        {
            var dist = geo1.Distance(geo2);
            var d1 = DistanceOp.NearestPoints(geo1, geo2);
            return (dist, d1[0], d1[1]);
        }
        [CommandMethod("k60DEL")]
        public void aedel()
        {
            if (Teltano.LicenseSystem.CheckLogin() == false) return;

            Document doc = Application.DocumentManager.MdiActiveDocument;
            Editor ed = doc.Editor;
            Database db = doc.Database;

            // If reading the symbol fails, it is set to AGKEZ, so the check below always has a
            // value to read.
            try
            {
                doc.GetLispSymbol("AGK_PRODUCT_DESCRIPTION").ToString();
            }
            catch
            {
                doc.SetLispSymbol("AGK_PRODUCT_DESCRIPTION", "AGKEZ");
            }

            // For any product other than AGKEZ, the layer names and colours come from the
            // drawing's LISP symbols. For AGKEZ the current SYNOREL values are kept.
            if (doc.GetLispSymbol("AGK_PRODUCT_DESCRIPTION").ToString() != "AGKEZ")
            {
                SYNOREL.LAY_GUIDELINES = doc.GetLispSymbol("NOM_LAY_PLANTIO").ToString();
                SYNOREL.RGB_GUIDELINES = SYNOREL.AGE_STR2COLOR(doc.GetLispSymbol("COR_LAY_PLANTIO").ToString());

                SYNOREL.LAY_OPTIMIZED_GUIDELINES = doc.GetLispSymbol("NOM_LAY_MANOBRAS").ToString();
                SYNOREL.RGB_OPTIMIZED_GUIDELINES = SYNOREL.AGE_STR2COLOR(doc.GetLispSymbol("COR_LAY_MANOBRAS").ToString());

                SYNOREL.LAY_CROPLINES = doc.GetLispSymbol("NOM_LAY_COLHEITA").ToString();
                SYNOREL.RGB_CROPLINES = SYNOREL.AGE_STR2COLOR(doc.GetLispSymbol("COR_LAY_COLHEITA").ToString());
            }
            bool flag = true;
            // Each pass removes at most one covered area. The selection is rebuilt every pass so
            // areas erased earlier are not offered again. The loop ends when the user picks
            // nothing or no covered polyline is left.
            while (flag)
            {
                var selTypeVal = new TypedValue[]
                {
                    new TypedValue((int)DxfCode.Operator, "<AND"),
                        new TypedValue((int)DxfCode.Start, "LWPOLYLINE"),
                        new TypedValue((int)DxfCode.LayerName, SYNOREL.LAY_COVERED),
                    new TypedValue((int)DxfCode.Operator, "AND>")
                };
                var selTypeFil = new SelectionFilter(selTypeVal);
                var selRes = ed.SelectAll(selTypeFil);
                if (selRes.Status == PromptStatus.OK)
                {
                    SelectionSet ss = (SelectionSet)selRes.Value;
                    using (Transaction tr = db.TransactionManager.StartTransaction())
                    {
                        try
                        {
                            // The covered layer is switched with false only while the point is
                            // picked and set back with true right after. Outside this prompt it is
                            // never left in the false state.
                            Congelar_Layer(SYNOREL.LAY_COVERED, false);
                            PromptPointOptions ppo_entity = new PromptPointOptions("") { Message = I18n.TXT("@GOFARM_string19"), AllowNone = true };
                            PromptPointResult pp_entity = doc.Editor.GetPoint(ppo_entity);
                            Congelar_Layer(SYNOREL.LAY_COVERED, true);

                            if (pp_entity.Status == PromptStatus.OK)
                            {
                                var point = pp_entity.Value;
                                var point_coord = new NetTopologySuite.Geometries.Coordinate(point.X, point.Y);
                                List<List<NetTopologySuite.Geometries.Coordinate>> List_cover = new List<List<NetTopologySuite.Geometries.Coordinate>>();
                                List<NetTopologySuite.Geometries.Coordinate> list_v = new List<NetTopologySuite.Geometries.Coordinate>();
                                List<NetTopologySuite.Geometries.Coordinate> covered_list = new List<NetTopologySuite.Geometries.Coordinate>();
                                int int_covered = 0;
                                for (int i = 0; i < ss.Count; i++)
                                {
                                    ObjectId id_ent = ss.GetObjectIds()[i];
                                    var ent = tr.GetObject(id_ent, OpenMode.ForWrite);
                                    Polyline pl_ent = ent as Polyline;
                                    var isClosed = pl_ent.Closed;
                                    if (pl_ent != null)
                                    {
                                        list_v = new List<NetTopologySuite.Geometries.Coordinate>();
                                        for (int j = 0; j < pl_ent.NumberOfVertices; j++)
                                            list_v.Add(new NetTopologySuite.Geometries.Coordinate(pl_ent.GetPoint2dAt(j).X, pl_ent.GetPoint2dAt(j).Y));
                                        if (isClosed) list_v.Add(list_v[0]);
                                        List_cover.Add(list_v);
                                    }
                                }
                                // Returns an index into List_cover and the picked outline's
                                // coordinates. The index is used directly against ss because
                                // List_cover got one entry per selected polyline, in the same
                                // order. -1 means no outline was picked.
                                var try1 = SYNOREL.AGE_SELECT_COVERED(List_cover, point_coord);
                                int_covered = try1.Item1;
                                covered_list = try1.Item2;
                                if (int_covered > -1)
                                {
                                    ObjectId id_ent = ss.GetObjectIds()[int_covered];
                                    var ent = tr.GetObject(id_ent, OpenMode.ForWrite);
                                    Polyline pl_ent = ent as Polyline;
                                    pl_ent.Erase();
                                }
                                selTypeVal = new TypedValue[]
                                {
                                    new TypedValue((int)DxfCode.Operator, "<AND"),
                                        new TypedValue((int)DxfCode.Start, "LWPOLYLINE"),
                                        new TypedValue((int)DxfCode.Operator, "<OR"),
                                            new TypedValue((int)DxfCode.LayerName, SYNOREL.LAY_GUIDELINES),
                                            new TypedValue((int)DxfCode.LayerName, SYNOREL.LAY_CROPLINES),
                                            new TypedValue((int)DxfCode.LayerName, SYNOREL.LAY_OPTIMIZED_GUIDELINES),
                                        new TypedValue((int)DxfCode.Operator, "OR>"),
                                    new TypedValue((int)DxfCode.Operator, "AND>")
                                };
                                selTypeFil = new SelectionFilter(selTypeVal);
                                selRes = ed.SelectAll(selTypeFil);
                                if (selRes.Status == PromptStatus.OK)
                                {
                                    ss = (SelectionSet)selRes.Value;
                                    for (int i = 0; i < ss.Count; i++)
                                    {
                                        ObjectId id_ent = ss.GetObjectIds()[i];
                                        var ent = tr.GetObject(id_ent, OpenMode.ForWrite);
                                        Polyline pl_ent = ent as Polyline;
                                        if (pl_ent != null)
                                        {
                                            var layer_ent = pl_ent.Layer.ToUpper();
                                            if (layer_ent == SYNOREL.LAY_GUIDELINES.ToUpper() || layer_ent == SYNOREL.LAY_CROPLINES.ToUpper() || layer_ent == SYNOREL.LAY_OPTIMIZED_GUIDELINES.ToUpper())
                                            {
                                                var isClosed = pl_ent.Closed;
                                                list_v = new List<NetTopologySuite.Geometries.Coordinate>();
                                                for (int j = 0; j < pl_ent.NumberOfVertices; j++)
                                                    list_v.Add(new NetTopologySuite.Geometries.Coordinate(pl_ent.GetPoint2dAt(j).X, pl_ent.GetPoint2dAt(j).Y));
                                                if (isClosed) list_v.Add(list_v[0]);
                                                // The outline is passed first and the line second,
                                                // which is the same order GOCHK uses.
                                                if (SYNOREL.AGE_COVERED_CONTAINS(covered_list, list_v)) pl_ent.Erase();
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                flag = false;
                            }
                            // Each pass commits on its own, so areas already deleted stay deleted
                            // even if a later pass aborts. Only AutoCAD exceptions are caught
                            // here.
                            tr.Commit();
                        }
                        catch (Autodesk.AutoCAD.Runtime.Exception er)
                        {
                            tr.Abort();
                        }
                    }
                }
                else
                {
                    flag = false;
                }
            }
        }

        //unfrozen all layers isolated
        [CommandMethod("aeu")]
        public void aeu()
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Editor ed = doc.Editor;
            Database db = doc.Database;

            // The loop runs over a copy because the list is changed inside it. A layer that fails
            // stays in LAYERSISO, so the next run tries it again.
            foreach (string layer in LAYERSISO.ToList())
            {
                try
                {
                    Congelar_Layer(layer, false);
                    LAYERSISO.Remove(layer);
                }
                catch { }
            }
        }

        //isolate layers of selected entities
        [CommandMethod("aei")]
        public void aei()
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Editor ed = doc.Editor;
            Database db = doc.Database;

            var LIST_LAYERS = LayersToList(db);

            var selRes = ed.GetSelection();
            if (selRes.Status == PromptStatus.OK)
            {
                SelectionSet ss = (SelectionSet)selRes.Value;
                using (Transaction tr = db.TransactionManager.StartTransaction())
                {
                    try
                    {
                        List<string> list_layers = new List<string>();
                        for (int i = 0; i < ss.Count; i++)
                        {
                            ObjectId id_ent = ss.GetObjectIds()[i];
                            var ent = tr.GetObject(id_ent, OpenMode.ForWrite);
                            Entity enty = ent as Entity;
                            if (enty != null)
                            {
                                var layer_ent = enty.Layer.ToUpper();
                                if (!list_layers.Contains(layer_ent)) list_layers.Add(layer_ent);
                            }
                        }

                        // Every layer not used by the selection is frozen.
                        foreach (string j in LIST_LAYERS)
                        {
                            if (list_layers.Contains(j.ToUpper()) == false)
                            {
                                try
                                {
                                    Congelar_Layer(j, true);
                                    LAYERSISO.Add(j);
                                }
                                catch { }
                            }
                        }
                        tr.Commit();
                    }
                    catch
                    {
                        tr.Abort();
                    }
                }
            }
        }
        /// <summary>
        /// Names are returned as stored in the layer table, without changing their case.
        /// </summary>
        public List<string> LayersToList(Database db)
        {
            List<string> layers = new List<string>();
            using (Transaction tr = db.TransactionManager.StartOpenCloseTransaction())
            {
                LayerTable lt = tr.GetObject(db.LayerTableId, OpenMode.ForRead) as LayerTable;
                foreach (ObjectId id in lt)
                {
                    LayerTableRecord ltr = tr.GetObject(id, OpenMode.ForWrite) as LayerTableRecord;
                    layers.Add(ltr.Name);
                }
            }
            return layers;
        }


        //check if it has unchecked trajectories
        [CommandMethod("GOCHK")]
        public void aechk()
        {
            if (Teltano.LicenseSystem.CheckLogin() == false) return;

            Document doc = Application.DocumentManager.MdiActiveDocument;
            Editor ed = doc.Editor;
            Database db = doc.Database;
            var selTypeVal0 = new TypedValue[]
            {
                    new TypedValue((int)DxfCode.Operator, "<AND"),
                        new TypedValue((int)DxfCode.Start, "LWPOLYLINE"),
                        new TypedValue((int)DxfCode.Operator, "<OR"),
                            new TypedValue((int)DxfCode.LayerName, SYNOREL.LAY_GUIDELINES),
                            new TypedValue((int)DxfCode.LayerName, SYNOREL.LAY_CROPLINES),
                            new TypedValue((int)DxfCode.LayerName, SYNOREL.LAY_OPTIMIZED_GUIDELINES),
                        new TypedValue((int)DxfCode.Operator, "OR>"),
                    new TypedValue((int)DxfCode.Operator, "AND>")
            };
            var selTypeFil0 = new SelectionFilter(selTypeVal0);
            // This set is read once and reused for every covered area.
            var selRes0 = ed.SelectAll(selTypeFil0);

            var selTypeVal = new TypedValue[]
            {
                    new TypedValue((int)DxfCode.Operator, "<AND"),
                        new TypedValue((int)DxfCode.Start, "LWPOLYLINE"),
                        new TypedValue((int)DxfCode.LayerName, SYNOREL.LAY_COVERED),
                    new TypedValue((int)DxfCode.Operator, "AND>")
            };
            var selTypeFil = new SelectionFilter(selTypeVal);
            var selRes = ed.SelectAll(selTypeFil);
            if (selRes.Status == PromptStatus.OK)
            {
                SelectionSet ss = (SelectionSet)selRes.Value;
                using (Transaction tr = db.TransactionManager.StartTransaction())
                {
                    try
                    {
                        for (int i = 0; i < ss.Count; i++)
                        {
                            ObjectId id_ent = ss.GetObjectIds()[i];
                            var ent = tr.GetObject(id_ent, OpenMode.ForWrite);
                            Polyline pl_ent = ent as Polyline;
                            if (pl_ent != null)
                            {
                                var isClosed = pl_ent.Closed;
                                List<NetTopologySuite.Geometries.Coordinate> list_v = new List<NetTopologySuite.Geometries.Coordinate>();
                                for (int j = 0; j < pl_ent.NumberOfVertices; j++)
                                    list_v.Add(new NetTopologySuite.Geometries.Coordinate(pl_ent.GetPoint2dAt(j).X, pl_ent.GetPoint2dAt(j).Y));
                                if (isClosed) list_v.Add(list_v[0]);
                                var excluded = true;
                                if (selRes0.Status == PromptStatus.OK)
                                {
                                    var ss0 = (SelectionSet)selRes0.Value;
                                    for (int k = 0; k < ss0.Count; k++)
                                    {
                                        ObjectId id_ent0 = ss0.GetObjectIds()[k];
                                        var ent0 = tr.GetObject(id_ent0, OpenMode.ForWrite);
                                        Polyline pl_ent0 = ent0 as Polyline;
                                        if (pl_ent0 != null)
                                        {
                                            isClosed = pl_ent0.Closed;
                                            List<NetTopologySuite.Geometries.Coordinate> list_v0 = new List<NetTopologySuite.Geometries.Coordinate>();
                                            for (int j = 0; j < pl_ent0.NumberOfVertices; j++)
                                                list_v0.Add(new NetTopologySuite.Geometries.Coordinate(pl_ent0.GetPoint2dAt(j).X, pl_ent0.GetPoint2dAt(j).Y));
                                            if (isClosed) list_v0.Add(list_v0[0]);
                                            if (SYNOREL.AGE_COVERED_CONTAINS(list_v, list_v0))
                                            {
                                                excluded = false;
                                                break;
                                            }
                                        }
                                        if (excluded == false) break;
                                    }
                                }
                                else excluded = true;
                                if (excluded) pl_ent.Erase();
                            }
                        }
                        tr.Commit();
                    }
                    catch (Autodesk.AutoCAD.Runtime.Exception er)
                    {
                        tr.Abort();
                    }
                }
            }
            // The message is shown even when nothing was checked or erased.
            System.Windows.Forms.MessageBox.Show(I18n.TXT("@GOFARM_string20"), I18n.TXT("@GOFARM_string21"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
        }

        [CommandMethod("GOHME")]
        public void aeHaehme()
        {
            if (Teltano.LicenseSystem.CheckLogin() == false) return;
            try
            {
                SPACING spacing = new SPACING();
                Application.ShowModalDialog(spacing);
                // The dialog's choice is read from SYNOREL._spacingRet after the modal dialog
                // closes. A value of 1 runs spacing control with the chosen min and max, 2 runs
                // vertex reduction, and any other value does nothing.
                var RET = SYNOREL._spacingRet.RETURN;
                switch (RET)
                {
                    case 1:
                        {
                            spacing_control(SYNOREL._spacingRet.SpacingMin, SYNOREL._spacingRet.SpacingMax);
                            break;
                        }
                    case 2:
                        {
                            vertices_reduction();
                            break;
                        }
                    default:
                        break;
                }
            }
            catch (Autodesk.AutoCAD.Runtime.Exception err)
            {
                // Only AutoCAD exceptions are shown here. Any other exception leaves the command.
                System.Windows.Forms.MessageBox.Show(err.ToString());
            }
        }

    }
}
