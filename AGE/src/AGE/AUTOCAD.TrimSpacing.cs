using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;

using gfx2DSystem = NetTopologySuite.Geometries.Coordinate;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;

using Autodesk.AutoCAD.Colors;

using System.Linq.Expressions;

using AGK_Translation_Loader;

namespace AGE
{
    public partial class AUTOCAD
    {
        /// <summary>
        /// Rebuilds each selected polyline with simplified vertices. espMin and espMax bound the
        /// spacing between vertices.
        /// </summary>
        public void spacing_control(double espMin, double espMax)
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Editor ed = doc.Editor;
            Database db = doc.Database;
            ed.WriteMessage(I18n.TXT("@GOFARM_string3"));
            TypedValue[] filterlist = new TypedValue[1];
            filterlist[0] = new TypedValue((int)DxfCode.Start, "LWPOLYLINE");
            SelectionFilter filter = new SelectionFilter(filterlist);

            PromptSelectionResult selRes = ed.GetSelection(filter);
            if (selRes.Status == PromptStatus.OK)
            {
                SelectionSet set = selRes.Value;

                Transaction AGEAPTR_trans = db.TransactionManager.StartTransaction();
                using (AGEAPTR_trans)
                {
                    try
                    {
                        for (int i = 0; i < set.Count; i++)
                        {
                            ObjectId oid = set.GetObjectIds()[i];
                            // Opened for write because the original is erased once its replacement
                            // has been drawn.
                            DBObject myPolyline = AGEAPTR_trans.GetObject(oid, OpenMode.ForWrite);
                            Polyline pline = myPolyline as Polyline;
                            if (pline != null)
                            {
                                string layer = pline.Layer;
                                List<gfx2DSystem> pt3ds = new List<gfx2DSystem>();
                                List<gfx2DSystem> novos_vertices;
                                for (int e = 0; e < pline.NumberOfVertices; e++)
                                    pt3ds.Add(new gfx2DSystem(pline.GetPoint2dAt(e).X, pline.GetPoint2dAt(e).Y));
                                // A closed polyline gets its first vertex repeated at the end, so
                                // the engine sees the ring as closed.
                                if (pline.Closed)
                                    pt3ds.Add(new gfx2DSystem(pline.GetPoint2dAt(0).X, pline.GetPoint2dAt(0).Y));
                                // The outline is reduced first, so spacing control then works on
                                // the reduced vertex list.
                                pt3ds = SYNOREL.AGE_MINIMIZE_VERTICES(pt3ds);
                                novos_vertices = SYNOREL.AGE_CONTROL_SPACES(pt3ds, espMin, espMax);
                                CriaPlineLayer(novos_vertices, layer, 0, pline.Closed, 0);
                                // The original is erased only after its replacement is requested,
                                // so each polyline keeps its layer through CriaPlineLayer.
                                pline.Erase();
                            }
                        }
                        AGEAPTR_trans.Commit();
                    }
                    catch (Autodesk.AutoCAD.Runtime.Exception e)
                    {
                        MessageBox.Show(e.Message);
                        AGEAPTR_trans.Abort();
                    }
                }
            }
        }

        /// <summary>
        /// Same as spacing_control but only removes vertices. It applies no spacing bounds.
        /// </summary>
        public void vertices_reduction()
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Editor ed = doc.Editor;
            Database db = doc.Database;
            ed.WriteMessage(I18n.TXT("@GOFARM_string3"));
            TypedValue[] filterlist = new TypedValue[1];
            filterlist[0] = new TypedValue((int)DxfCode.Start, "LWPOLYLINE");
            SelectionFilter filter = new SelectionFilter(filterlist);

            PromptSelectionResult selRes = ed.GetSelection(filter);
            if (selRes.Status == PromptStatus.OK)
            {
                SelectionSet set = selRes.Value;

                Transaction AGEAPTR_trans = db.TransactionManager.StartTransaction();
                using (AGEAPTR_trans)
                {
                    try
                    {
                        for (int i = 0; i < set.Count; i++)
                        {
                            ObjectId oid = set.GetObjectIds()[i];
                            DBObject myPolyline = AGEAPTR_trans.GetObject(oid, OpenMode.ForWrite);
                            Polyline pline = myPolyline as Polyline;
                            if (pline != null)
                            {
                                string layer = pline.Layer;
                                List<gfx2DSystem> pt3ds = new List<gfx2DSystem>();
                                List<gfx2DSystem> novos_vertices;
                                for (int e = 0; e < pline.NumberOfVertices; e++)
                                    pt3ds.Add(new gfx2DSystem(pline.GetPoint2dAt(e).X, pline.GetPoint2dAt(e).Y));
                                if (pline.Closed)
                                    pt3ds.Add(new gfx2DSystem(pline.GetPoint2dAt(0).X, pline.GetPoint2dAt(0).Y));
                                novos_vertices = SYNOREL.AGE_MINIMIZE_VERTICES(pt3ds);
                                CriaPlineLayer(novos_vertices, layer, 0, pline.Closed, 0);
                                pline.Erase();
                            }
                        }
                        AGEAPTR_trans.Commit();
                    }
                    catch (Autodesk.AutoCAD.Runtime.Exception e)
                    {
                        MessageBox.Show(e.Message);
                        AGEAPTR_trans.Abort();
                    }
                }
            }
        }

        [CommandMethod("AETST")]
        public void aeTST()
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Editor ed = doc.Editor;
            Database db = doc.Database;

            try
            {
                string ret = "VOLTAR";
                double espacamento = 300;
                // AGE_PROMPT returns "VOLTAR" when the value should be picked on screen. The
                // picked distance then becomes the default for the next prompt, and any other
                // return ends the loop.
                while (ret == "VOLTAR")
                {
                    ret = SYNOREL.AGE_PROMPT("N", "Esoaçamento entre Vértices", "Por favor, informe o valor do espaçamento mínimo entre os vértices das curvas selecionadas", 2, 0, 100000000, espacamento, true);
                    if (ret == "VOLTAR")
                    {
                        PromptDistanceOptions pntOpts = new PromptDistanceOptions("\nClique para indicar a distância: ");
                        // Used when the user just presses Enter at the distance prompt.
                        pntOpts.DefaultValue = 1.5; // default value
                        pntOpts.UseDefaultValue = true;
                        PromptDoubleResult entPoint = ed.GetDistance(pntOpts);
                        // Cancelling the on-screen pick leaves the command without showing a
                        // result.
                        if (entPoint.Status != PromptStatus.OK)
                        {
                            return;
                        }
                        espacamento = entPoint.Value;
                    }
                }
                MessageBox.Show(ret);
            }
            catch (Autodesk.AutoCAD.Runtime.Exception es)
            {
                MessageBox.Show(es.ToString());
            }
        }

        [CommandMethod("GOTRM")]
        public static void cortar_linhas_internas()
        {
            // Nothing is prompted or changed without a valid login.
            if (Teltano.LicenseSystem.CheckLogin() == false) return;
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Editor ed = doc.Editor;
            Database db = doc.Database;

            try
            {
                TRIM dialog = new TRIM();
                Application.ShowModalDialog(dialog);
                // The dialog reports its outcome through shared state on SYNOREL rather than a
                // return value. Only 1 or 2 lets the command go on.
                int _ret = SYNOREL._trimRet.RETURN;
                if (_ret == 1 || _ret == 2)
                {
                    ed.WriteMessage(I18n.TXT("@TRIM_string1"));
                    TypedValue[] filterlist = new TypedValue[5];
                    filterlist[0] = new TypedValue((int)DxfCode.Start, "LWPOLYLINE");
                    filterlist[1] = new TypedValue((int)DxfCode.Operator, "<OR");
                    filterlist[2] = new TypedValue((int)DxfCode.PolylineFlag, 1);
                    // Group 70 of an LWPOLYLINE is matched exactly, so 1 (closed) and 129 (closed
                    // plus linetype generation) together admit every closed polyline and no open
                    // one.
                    filterlist[3] = new TypedValue((int)DxfCode.PolylineFlag, 129);
                    filterlist[4] = new TypedValue((int)DxfCode.Operator, "OR>");
                    SelectionFilter filter = new SelectionFilter(filterlist);
                    PromptSelectionResult selRes = ed.GetSelection(filter);
                    if (selRes.Status == PromptStatus.OK)
                    {
                        SelectionSet set1 = selRes.Value;
                        ed.WriteMessage(I18n.TXT("@TRIM_string2"));
                        TypedValue[] filterlist1 = new TypedValue[1];
                        filterlist1[0] = new TypedValue((int)DxfCode.Start, "LWPOLYLINE");
                        SelectionFilter filter1 = new SelectionFilter(filterlist1);
                        PromptSelectionResult selRes1 = ed.GetSelection(filter1);
                        if (selRes1.Status == PromptStatus.OK)
                        {
                            SelectionSet set2 = selRes1.Value;

                            // Border outlines, read only. Their handles in _ids keep them from
                            // being cut.
                            List<List<gfx2DSystem>> _saveLines = new List<List<gfx2DSystem>>();
                            List<List<gfx2DSystem>> _resultLines = new List<List<gfx2DSystem>>();
                            List<string> _ids = new List<string>();

                            Transaction trans1 = db.TransactionManager.StartTransaction();
                            using (trans1)
                            {
                                try
                                {
                                    string bFlag = "0";

                                    for (int i = 0; i < set1.Count; i++)
                                    {
                                        ObjectId oid = set1.GetObjectIds()[i];
                                        DBObject myPolyline = trans1.GetObject(oid, OpenMode.ForRead);
                                        Polyline pline = myPolyline as Polyline;
                                        List<gfx2DSystem> tmp1 = new List<gfx2DSystem>();
                                        if (pline != null)
                                        {
                                            for (int e = 0; e < pline.NumberOfVertices; e++)
                                                tmp1.Add(new gfx2DSystem(pline.GetPoint2dAt(e).X, pline.GetPoint2dAt(e).Y));
                                            // The first vertex is always appended because the
                                            // filter admits only closed polylines. This gives each
                                            // border an explicit closed ring.
                                            tmp1.Add(tmp1[0]);
                                            _saveLines.Add(tmp1);
                                            _ids.Add(pline.Handle.ToString());
                                        }
                                    }

                                    List<List<gfx2DSystem>> _trimLines = new List<List<gfx2DSystem>>();
                                    List<string> _trimLayers = new List<string>();
                                    List<int> _trimRemove = new List<int>();
                                    for (int i = 0; i < set2.Count; i++)
                                    {
                                        ObjectId oid = set2.GetObjectIds()[i];
                                        // Opened for write because lines to be cut are erased
                                        // here. Their trimmed pieces are added as new polylines.
                                        DBObject myPolyline = trans1.GetObject(oid, OpenMode.ForWrite);
                                        Polyline pline = myPolyline as Polyline;
                                        List<gfx2DSystem> tmp1 = new List<gfx2DSystem>();
                                        if (pline != null)
                                        {
                                            // A polyline picked in both sets is kept as a border.
                                            // It is neither erased nor trimmed, and its empty list
                                            // is skipped below.
                                            if (_ids.Contains(pline.Handle.ToString()) == false)
                                            {
                                                if (_trimLayers.Contains(pline.Layer) == false)
                                                {
                                                    _trimLayers.Add(pline.Layer);
                                                    _trimRemove.Add(1);
                                                }
                                                else
                                                {
                                                    // Counts the picked lines per layer. The layer with
                                                    // the most lines later receives every trimmed
                                                    // result.
                                                    _trimRemove[_trimLayers.IndexOf(pline.Layer)] = _trimRemove[_trimLayers.IndexOf(pline.Layer)] + 1;
                                                }
                                                for (int e = 0; e < pline.NumberOfVertices; e++)
                                                    tmp1.Add(new gfx2DSystem(pline.GetPoint2dAt(e).X, pline.GetPoint2dAt(e).Y));
                                                if (pline.Closed)
                                                    tmp1.Add(tmp1[0]);
                                                pline.Erase();
                                            }
                                            if (tmp1.Count > 0) _trimLines.Add(tmp1);
                                        }
                                    }
                                    int _index = 0;
                                    int _max = 0;
                                    for (int k = 0; k < _trimRemove.Count; k++)
                                    {
                                        // The comparison is strict, so on a tie the layer met
                                        // first in the selection wins.
                                        if (_trimRemove[k] > _max)
                                        {
                                            _max = _trimRemove[k];
                                            _index = k;
                                        }
                                    }
                                    bool _tipo = true;
                                    // TIPO 1 maps to false for AGE_TRIM, and any other value maps
                                    // to true.
                                    if (SYNOREL._trimRet.TIPO == 1) _tipo = false;
                                    _resultLines = SYNOREL.AGE_TRIM(_saveLines, _trimLines, _tipo);
                                    if (_resultLines.Count > 0)
                                    {
                                        foreach (List<gfx2DSystem> _pr2d in _resultLines)
                                        {
                                            // Results are always created as open polylines, even
                                            // where a trimmed piece closes on itself.
                                            CriaPlineLayer(_pr2d, _trimLayers[_index], 0, false, 0);
                                        }
                                    }
                                    trans1.Commit();
                                }
                                catch (Autodesk.AutoCAD.Runtime.Exception e)
                                {
                                    MessageBox.Show(e.Message);
                                    // Aborting undoes the erasures made through this transaction,
                                    // so the original lines come back if trimming fails.
                                    trans1.Abort();
                                }
                            }
                        }
                    }
                }
            }
            catch (Autodesk.AutoCAD.Runtime.Exception e)
            {
                MessageBox.Show(e.ToString());
            }
            // Resets the cursor whether or not the command succeeded.
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
        }

        [CommandMethod("aeGET")]
        public void aeGET()
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;

            Cria_Layer(SYNOREL.LAY_FIELDS, SYNOREL.RGB_FIELDS);

            // AllowNone makes Enter return a status other than OK, which ends the click loop.
            PromptPointResult pPtRes;
            PromptPointOptions pPtOpts = new PromptPointOptions("");
            pPtOpts.AllowNone = true;
            pPtOpts.Message = "\nClique dentro da área: ";
            pPtRes = doc.Editor.GetPoint(pPtOpts);
            // Value is read before the status check. It is used only while the status is OK.
            Point3d tmpPoint = pPtRes.Value;

            while (pPtRes.Status == PromptStatus.OK)
            {
                // One click may return several outlines, and each is drawn closed on the fields
                // layer.
                List<List<gfx2DSystem>> tmp1 = SYNOREL.AGE_GET_FIELD(tmpPoint.X, tmpPoint.Y);
                foreach (List<gfx2DSystem> tmp2 in tmp1)
                {
                    CriaPlineLayer(tmp2, SYNOREL.LAY_FIELDS, 0, true, 0);
                }

                pPtOpts = new PromptPointOptions("");
                pPtOpts.Message = "\nClique dentro da área: ";
                pPtOpts.AllowNone = true;
                pPtRes = doc.Editor.GetPoint(pPtOpts);
                tmpPoint = pPtRes.Value;
            }
        }

        [CommandMethod("aeCAD")]
        public void CADEADO()
        {
            DialogResult dr = MessageBox.Show("Destacar apenas os talhões cadastrados DO PROJETO ATUAL?\n\nClique NÃO se quiser destacar todos os talhões registrados,\nmesmo que não estejam desenhados neste projeto.", "Visualização de Talhões", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (dr == DialogResult.Yes)
            {

            }
            else
            {
                // Same click loop as aeGET.
                Document doc = Application.DocumentManager.MdiActiveDocument;
                Database db = doc.Database;

                Cria_Layer(SYNOREL.LAY_FIELDS, SYNOREL.RGB_FIELDS);

                PromptPointResult pPtRes;
                PromptPointOptions pPtOpts = new PromptPointOptions("");
                pPtOpts.AllowNone = true;
                pPtOpts.Message = "\nClique dentro da área: ";
                pPtRes = doc.Editor.GetPoint(pPtOpts);
                Point3d tmpPoint = pPtRes.Value;

                while (pPtRes.Status == PromptStatus.OK)
                {
                    List<List<gfx2DSystem>> tmp1 = SYNOREL.AGE_GET_FIELD(tmpPoint.X, tmpPoint.Y);
                    foreach (List<gfx2DSystem> tmp2 in tmp1)
                    {
                        CriaPlineLayer(tmp2, SYNOREL.LAY_FIELDS, 0, true, 0);
                    }

                    pPtOpts = new PromptPointOptions("");
                    pPtOpts.Message = "\nClique dentro da área: ";
                    pPtOpts.AllowNone = true;
                    pPtRes = doc.Editor.GetPoint(pPtOpts);
                    tmpPoint = pPtRes.Value;
                }
            }
        }

        [CommandMethod("GOCEN")]
        public void GET_CENTROID()
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Editor ed = doc.Editor;
            Database db = doc.Database;
            ed.WriteMessage(I18n.TXT("@SYNOREL_039"));
            // Only closed polylines can be picked, so the closing vertex below is always appended.
            TypedValue[] filterlist = new TypedValue[5];
            filterlist[0] = new TypedValue((int)DxfCode.Start, "LWPOLYLINE");
            filterlist[1] = new TypedValue((int)DxfCode.Operator, "<OR");
            filterlist[2] = new TypedValue((int)DxfCode.PolylineFlag, 1);
            filterlist[3] = new TypedValue((int)DxfCode.PolylineFlag, 129);
            filterlist[4] = new TypedValue((int)DxfCode.Operator, "OR>");

            SelectionFilter filter = new SelectionFilter(filterlist);

            PromptSelectionResult selRes = ed.GetSelection(filter);
            if (selRes.Status == PromptStatus.OK)
            {
                SelectionSet set = selRes.Value;

                Transaction trans1 = db.TransactionManager.StartTransaction();
                using (trans1)
                {
                    try
                    {
                        for (int i = 0; i < set.Count; i++)
                        {
                            ObjectId oid = set.GetObjectIds()[i];
                            DBObject myPolyline = trans1.GetObject(oid, OpenMode.ForWrite);
                            Polyline pline = myPolyline as Polyline;
                            if (pline != null)
                            {
                                List<gfx2DSystem> tmp1 = new List<gfx2DSystem>();
                                for (int e = 0; e < pline.NumberOfVertices; e++)
                                    tmp1.Add(new gfx2DSystem(pline.GetPoint2dAt(e).X, pline.GetPoint2dAt(e).Y));
                                if (pline.Closed)
                                    tmp1.Add(new gfx2DSystem(pline.GetPoint2dAt(0).X, pline.GetPoint2dAt(0).Y));
                                // One point is drawn per polyline, at the centroid AGE_CENTROID
                                // computes from its closed ring.
                                gfx2DSystem tmp2 = SYNOREL.AGE_CENTROID(tmp1);
                                CriaPonto(new Point3d(tmp2.X, tmp2.Y, 0));
                            }
                        }
                        trans1.Commit();
                    }
                    catch (Autodesk.AutoCAD.Runtime.Exception e)
                    {
                        MessageBox.Show(e.Message);
                        trans1.Abort();
                    }
                }
            }
        }

        [CommandMethod("K60BND")]
        public void borda()
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            // Nothing is prompted or changed without a valid login.
            if (Teltano.LicenseSystem.CheckLogin() == false) return;
            try
            {
                // ToString throws when the Lisp symbol is unset, and the catch-all then falls back
                // to the AGKEZ default.
                doc.GetLispSymbol("AGK_PRODUCT_DESCRIPTION").ToString();
            }
            catch
            {
                doc.SetLispSymbol("AGK_PRODUCT_DESCRIPTION", "AGKEZ");
            }
            // For any product other than AGKEZ, the field layer name and colour come from Lisp
            // symbols. These overwrite the shared SYNOREL settings used by later commands.
            if (doc.GetLispSymbol("AGK_PRODUCT_DESCRIPTION").ToString() != "AGKEZ")
            {
                SYNOREL.LAY_FIELDS = doc.GetLispSymbol("NOM_LAY_TALHOES").ToString();
                SYNOREL.RGB_FIELDS = SYNOREL.AGE_STR2COLOR(doc.GetLispSymbol("COR_LAY_TALHOES").ToString());
            }

            Cria_Layer(SYNOREL.LAY_FIELDS, SYNOREL.RGB_FIELDS);
            List<gfx2DSystem> tmp1 = new List<gfx2DSystem>();
            TypedValue[] filterlist = new TypedValue[4];
            filterlist[0] = new TypedValue((int)DxfCode.Operator, "<OR");
            filterlist[1] = new TypedValue((int)DxfCode.Start, "LWPOLYLINE");
            filterlist[2] = new TypedValue((int)DxfCode.Start, "POINT");
            filterlist[3] = new TypedValue((int)DxfCode.Operator, "OR>");

            SelectionFilter filter = new SelectionFilter(filterlist);
            PromptSelectionOptions selopts = new PromptSelectionOptions();
            // Stops the same entity from being counted twice, which would add its vertices to the
            // pool twice.
            selopts.AllowDuplicates = false;
            PromptSelectionResult selRes = ed.GetSelection(selopts, filter);
            if (selRes.Status == PromptStatus.OK)
            {
                SelectionSet set = selRes.Value;
                ObjectId[] _idLISTP = set.GetObjectIds();
                Transaction trans1 = db.TransactionManager.StartTransaction();
                using (trans1)
                {
                    try
                    {
                        for (int i = 0; i < set.Count; i++)
                        {
                            DBObject myPolyline = trans1.GetObject(_idLISTP[i], OpenMode.ForRead);
                            // The filter allows only POINT and LWPOLYLINE, so anything that is not
                            // a DBPoint is taken to be a Polyline.
                            if (myPolyline.GetType().ToString() == "Autodesk.AutoCAD.DatabaseServices.DBPoint")
                            {
                                DBPoint acPnt = (DBPoint)trans1.GetObject(_idLISTP[i], OpenMode.ForRead, false);
                                tmp1.Add(new gfx2DSystem(acPnt.Position.X, acPnt.Position.Y));
                            }
                            else
                            {
                                Polyline pline = (Polyline)trans1.GetObject(_idLISTP[i], OpenMode.ForRead, false);
                                // Vertices from every picked polyline and point go into one pool.
                                // AGE_BOUNDARY then builds a single outline from all of them.
                                for (int e = 0; e < pline.NumberOfVertices; e++)
                                {
                                    tmp1.Add(new gfx2DSystem(pline.GetPoint2dAt(e).X, pline.GetPoint2dAt(e).Y));
                                }
                            }
                        }
                        List<gfx2DSystem> tmp2 = SYNOREL.AGE_BOUNDARY(tmp1);
                        CriaPlineLayer(tmp2, SYNOREL.LAY_FIELDS, 0, true, 0);
                        trans1.Commit();
                    }
                    catch (System.Exception e)
                    {
                        MessageBox.Show(e.Message);
                        trans1.Abort();
                    }
                }
            }
        }
    }
}
