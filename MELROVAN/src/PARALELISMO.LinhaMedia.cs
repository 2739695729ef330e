/*
 * Draws centre polylines between neighbouring row polylines, and stores small results in AutoCAD
 * Lisp symbols for other commands to read. Both drawing commands select lines and open polylines,
 * ask for a maximum spacing ALM, and hand each pair of rows to MidLin. MidLin samples both rows,
 * takes the midpoints and joins them into a new polyline on layer 0. The first command finds pairs
 * itself with a fence laid across each row's middle, while the second pairs objects by their order
 * in the selection. MidLin starts its own transaction while the caller's is still open, so its
 * work is nested and kept only when the caller commits. The remaining commands write a new GUID, a
 * TIN surface elevation or a coordinate-system flag into Lisp symbols.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.Gis.Map;
using Autodesk.Gis.Map.ObjectData;
using AGK_Translation_Loader;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace MELROVAN
{
    public partial class PARALELISMO : System.Windows.Forms.Form
    {
        #region PARALELISMO
        /// <summary>
        /// Draws centre lines for every pair of selected rows found within ALM of each other, in
        /// three stages shown on the progress form. Lines become two-vertex polylines, pairs are
        /// collected, and then MidLin draws each pair.
        /// </summary>
        [CommandMethod("k545t3")]
        public static void processa_vantm()
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            // Acessa o banco de dados e as tabelas de objetos
            Tables records = HostMapApplicationServices.Application.ActiveProject.ODTables;

            // Accepts LINE entities, or LWPOLYLINEs whose group 70 flag (DxfCode.Int16) is exactly
            // 0 or 128. Closed polylines carry flag bit 1, so they cannot be selected.
            TypedValue[] tv = new TypedValue[10];
            tv.SetValue(new TypedValue((int)DxfCode.Operator, "<or"), 0);
            tv.SetValue(new TypedValue((int)DxfCode.Operator, "<and"), 1);
            tv.SetValue(new TypedValue((int)DxfCode.Start, "LWPOLYLINE"), 2);
            tv.SetValue(new TypedValue((int)DxfCode.Operator, "<or"), 3);
            tv.SetValue(new TypedValue((int)DxfCode.Int16, 0), 4);
            tv.SetValue(new TypedValue((int)DxfCode.Int16, 128), 5);
            tv.SetValue(new TypedValue((int)DxfCode.Operator, "or>"), 6);
            tv.SetValue(new TypedValue((int)DxfCode.Operator, "and>"), 7);
            tv.SetValue(new TypedValue((int)DxfCode.Start, "LINE"), 8);
            tv.SetValue(new TypedValue((int)DxfCode.Operator, "or>"), 9);
            SelectionFilter filter = new SelectionFilter(tv);
            PromptSelectionResult psr = ed.GetSelection(filter);
            if (psr.Status == PromptStatus.OK)
            {
                SelectionSet ss = psr.Value;
                PromptDistanceOptions pdo = new PromptDistanceOptions("\nDistância Máxima Entre linhas");
                pdo.AllowNegative = false;
                pdo.AllowZero = false;
                pdo.AllowArbitraryInput = true;
                // ALM is the largest expected gap between rows. Here it sizes the pairing fence,
                // and MidLin keeps samples up to four times it: with the default 2.00, gaps up to
                // 8 units.
                pdo.DefaultValue = 2.00;
                PromptDoubleResult resultado = doc.Editor.GetDistance(pdo);
                if (resultado.Status == PromptStatus.OK)
                {
                    double ALM = resultado.Value;

                    Transaction tr = db.TransactionManager.StartTransaction();
                    using (tr)
                    {
                        try
                        {
                            ObjectIdCollection ids = new ObjectIdCollection();
                            // The form is shown modeless, and each label change is followed by
                            // Refresh. The command keeps the thread busy, so without Refresh the
                            // text would not repaint.
                            PARALELISMO frm = new PARALELISMO();
                            frm.Show();
                            frm.txtAndamento.Text = "RECONHECENDO OBJETOS...";
                            frm.txtAndamento.Refresh();
                            frm.andamento.Maximum = ss.Count;
                            frm.andamento.Minimum = 0;
                            frm.andamento.Value = 0;

                            // Every Line is replaced by a two-vertex polyline on the same layer.
                            // This leaves every id in ids referring to a Polyline, which the
                            // pairing stage requires because it dereferences its as Polyline cast
                            // directly.
                            for (int i = 0; i < ss.Count; i++)
                            {
                                frm.andamento.Value = i;
                                ObjectId id = ss[i].ObjectId;
                                DBObject obj = tr.GetObject(id, OpenMode.ForRead);
                                // The type name is compared exactly, so only Line itself matches
                                // and a derived type would fall to the else branch.
                                if (obj.GetType().ToString() == "Autodesk.AutoCAD.DatabaseServices.Line")
                                {
                                    Line l = (Line)obj as Line;
                                    Point3d StartPoint = l.StartPoint;
                                    Point3d EndPoint = l.EndPoint;
                                    Point2dCollection Vertices = new Point2dCollection();
                                    Vertices.Add(new Point2d(StartPoint.X, StartPoint.Y));
                                    Vertices.Add(new Point2d(EndPoint.X, EndPoint.Y));
                                    id = CriaPlineLayer(Vertices, l.Layer, false, LineWeight.LineWeight000);
                                    // The object was opened ForRead and must be upgraded before
                                    // Erase. Erasing inside tr means an abort brings the Line
                                    // back.
                                    obj.UpgradeOpen();
                                    obj.Erase();
                                    ids.Add(id);
                                }
                                else
                                {
                                    ids.Add(id);
                                }
                            }

                            List<List<ObjectId>> listaPares = new List<List<ObjectId>>();
                            // jaProcurados records the handle strings of pairs already stored in
                            // listaPares.
                            List<string> jaProcurados = new List<string>();
                            frm.txtAndamento.Text = "MONTANDO PARES...";
                            frm.txtAndamento.Refresh();
                            frm.andamento.Maximum = ids.Count;
                            frm.andamento.Minimum = 0;
                            frm.andamento.Value = 0;
                            // For each polyline, a short fence is laid across its midpoint at
                            // right angles to its direction there. Every other open polyline the
                            // fence crosses is paired with it.
                            for (int j = 0; j < ids.Count; j++)
                            {
                                frm.andamento.Value = j;
                                ObjectId id = ids[j];
                                Polyline PlPrinc = tr.GetObject(id, OpenMode.ForRead) as Polyline;
                                string idPl = PlPrinc.Handle.ToString();
                                Point3d meioSegmento = PlPrinc.GetPointAtDist(PlPrinc.Length / 2);
                                // The direction at the midpoint is taken from a point 0.001 back
                                // along the curve. For a row from (0,0) to (10,0), meioSegmento is
                                // (5,0), ponto is (4.999,0) and anguloPonto is 0.
                                Point3d ponto = PlPrinc.GetPointAtDist((PlPrinc.Length / 2) - 0.001);
                                double anguloPonto = Math.Atan2(meioSegmento.Y - ponto.Y, meioSegmento.X - ponto.X);
                                // The fence ends are asked for from the midpoint at anguloPonto
                                // plus and minus a quarter turn, with distance ALM. The fence
                                // therefore runs across the row rather than along it.
                                Point2d p1 = PolarPoints(new Point2d(meioSegmento.X, meioSegmento.Y), anguloPonto + (Math.PI / 2), ALM);
                                Point2d p2 = PolarPoints(new Point2d(meioSegmento.X, meioSegmento.Y), anguloPonto - (Math.PI / 2), ALM);
                                Point3dCollection Vertices = new Point3dCollection();
                                Vertices.Add(new Point3d(p1.X, p1.Y, 0));
                                Vertices.Add(new Point3d(p2.X, p2.Y, 0));
                                PromptSelectionResult pares;
                                TypedValue[] tva = new TypedValue[7];
                                tva.SetValue(new TypedValue((int)DxfCode.Operator, "<and"), 0);
                                tva.SetValue(new TypedValue((int)DxfCode.Start, "LWPOLYLINE"), 1);
                                tva.SetValue(new TypedValue((int)DxfCode.Operator, "<or"), 2);
                                tva.SetValue(new TypedValue((int)DxfCode.Int16, 0), 3);
                                tva.SetValue(new TypedValue((int)DxfCode.Int16, 128), 4);
                                tva.SetValue(new TypedValue((int)DxfCode.Operator, "or>"), 5);
                                tva.SetValue(new TypedValue((int)DxfCode.Operator, "and>"), 6);
                                SelectionFilter fil = new SelectionFilter(tva);
                                // LINE is not in this filter because every Line was already turned
                                // into a polyline above.
                                pares = ed.SelectFence((Vertices), fil);
                                if (pares.Status == PromptStatus.OK)
                                {
                                    SelectionSet acSSPrompt2 = pares.Value;
                                    // The fence also crosses the polyline it starts from, so a
                                    // count of 1 means no neighbour was found.
                                    if (acSSPrompt2.Count > 1)
                                    {
                                        for (int i = 0; i < acSSPrompt2.Count; i++)
                                        {
                                            ObjectId par = acSSPrompt2[i].ObjectId;
                                            string idPar = par.Handle.ToString();
                                            if (idPar != idPl)
                                            {
                                                // Keys are stored in both handle orders, so when B's
                                                // fence later finds A, the pair already recorded
                                                // from A's side is not added again; listaPares keeps
                                                // the first order found.
                                                if (!jaProcurados.Contains(idPl + "|" + idPar))
                                                {
                                                    if (!jaProcurados.Contains(idPar + "|" + idPl))
                                                    {
                                                        jaProcurados.Add(idPl + "|" + idPar);
                                                        jaProcurados.Add(idPar + "|" + idPl);
                                                        listaPares.Add(new List<ObjectId>() { ids[j], par });
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                            frm.txtAndamento.Text = "GERANDO CURVAS...";
                            frm.txtAndamento.Refresh();
                            frm.andamento.Maximum = listaPares.Count;
                            frm.andamento.Minimum = 0;
                            frm.andamento.Value = 0;
                            foreach (List<ObjectId> lp in listaPares)
                            {
                                frm.andamento.Value = frm.andamento.Value + 1;
                                // EXTEND is false here, so MidLin never uses the
                                // partner-rebuilding step for samples near a row end.
                                MidLin(lp[0], lp[1], ALM, false);
                            }
                            frm.Close();
                            tr.Commit();
                        }
                        catch
                        {
                            // Aborting discards the erased Lines along with the MidLin
                            // transactions nested in this one.
                            tr.Abort();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Draws centre lines between objects paired by their order in the selection rather than by
        /// geometry. STEP, read from the Lisp symbol of that name, is how many objects are skipped
        /// after each pair.
        /// </summary>
        [CommandMethod("k601211n")]
        public static void processa_colhedora_2L()
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            ed.WriteMessage(I18n.TXT("@CO2_string1"));

            // Acessa o banco de dados e as tabelas de objetos
            Tables records = HostMapApplicationServices.Application.ActiveProject.ODTables;

            TypedValue[] tv = new TypedValue[10];
            tv.SetValue(new TypedValue((int)DxfCode.Operator, "<or"), 0);
            tv.SetValue(new TypedValue((int)DxfCode.Operator, "<and"), 1);
            tv.SetValue(new TypedValue((int)DxfCode.Start, "LWPOLYLINE"), 2);
            tv.SetValue(new TypedValue((int)DxfCode.Operator, "<or"), 3);
            tv.SetValue(new TypedValue((int)DxfCode.Int16, 0), 4);
            tv.SetValue(new TypedValue((int)DxfCode.Int16, 128), 5);
            tv.SetValue(new TypedValue((int)DxfCode.Operator, "or>"), 6);
            tv.SetValue(new TypedValue((int)DxfCode.Operator, "and>"), 7);
            tv.SetValue(new TypedValue((int)DxfCode.Start, "LINE"), 8);
            tv.SetValue(new TypedValue((int)DxfCode.Operator, "or>"), 9);
            SelectionFilter filter = new SelectionFilter(tv);
            PromptSelectionResult psr = ed.GetSelection(filter);
            if (psr.Status == PromptStatus.OK)
            {
                SelectionSet ss = psr.Value;

                //Espaçamento de plantio defalt
                int step = Convert.ToInt32(doc.GetLispSymbol("STEP").ToString());
                PromptDistanceOptions pdo = new PromptDistanceOptions(I18n.TXT("@CO2_string2"));
                pdo.AllowNegative = false;
                pdo.AllowZero = false;
                pdo.AllowArbitraryInput = true;
                pdo.DefaultValue = 2.00;
                PromptDoubleResult resultado = doc.Editor.GetDistance(pdo);
                if (resultado.Status == PromptStatus.OK)
                {
                    double ALM = resultado.Value;

                    // Pergunta sobre o calculo de meio lateral da colhedora
                    bool EXTEND = false;
                    // Answering Yes sets EXTEND, which turns on MidLin's handling of samples whose
                    // partner point lies within 0.11 of the other row's start or end.
                    if (System.Windows.Forms.MessageBox.Show(I18n.TXT("@CO2_string3"), I18n.TXT("@CO2_string4"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes)
                    {
                        EXTEND = true;
                    }
                    Transaction tr = db.TransactionManager.StartTransaction();
                    using (tr)
                    {
                        try
                        {
                            ObjectIdCollection ids = new ObjectIdCollection();

                            List<ObjectIdCollection> listaPares = new List<ObjectIdCollection>();
                            int i = 1;
                            // Each pair is (i-1, i), and i then jumps by 1 + step. With step 0 the
                            // pairs are (0,1), (1,2), (2,3); with step 1 they are (0,1), (2,3),
                            // (4,5); with step 2 they are (0,1), (3,4), (6,7). A trailing object
                            // without a partner is unused.
                            while (i < ss.Count)
                            {
                                ObjectId par1 = ss[i - 1].ObjectId;
                                ObjectId par2 = ss[i].ObjectId;
                                // Lines are not converted in this command. If either object is a
                                // LINE, MidLin's as Polyline gives null and nothing is drawn for
                                // that pair.
                                MidLin(par1, par2, ALM, EXTEND);
                                i += (1 + step);
                            }
                            // The MidLin transactions are nested in this one and take effect only
                            // through this commit.
                            tr.Commit();
                        }
                        catch
                        {
                            tr.Abort();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds the centre line of two polylines. Each one's vertices are sampled, each sample is
        /// paired with the closest point on the other row, and the midpoints are joined in order
        /// along idPL1. Any exception aborts this transaction alone and draws nothing. The result
        /// always goes on layer 0.
        /// </summary>
        public static void MidLin(ObjectId idPL1, ObjectId idPL2, double ALM, bool EXTEND)
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;
            using (Transaction tr = doc.Database.TransactionManager.StartTransaction())
            {

                try
                {
                    Polyline pl1 = tr.GetObject(idPL1, OpenMode.ForRead) as Polyline;
                    Polyline pl2 = tr.GetObject(idPL2, OpenMode.ForRead) as Polyline;
                    if (pl1 != null && pl2 != null)
                    {
                        String layer = "0";
                        List<List<double>> listaPos = new List<List<double>>();
                        bool ULTIMO = true;
                        bool PRIMEIRO = true;
                        // Every vertex of pl1 is sampled, except that the first and last are moved
                        // 0.1 inward along the curve. On a 10-unit row, the end samples sit at
                        // distances 0.1 and 9.9.
                        for (int i = 0; i < pl1.NumberOfVertices; i++)
                        {
                            try
                            {
                                Point3d p = pl1.GetPoint3dAt(i);
                                if (i == pl1.NumberOfVertices - 1 && ULTIMO == true)
                                {
                                    p = pl1.GetPointAtDist(pl1.Length - 0.1);
                                    i = pl1.NumberOfVertices - 1;
                                    ULTIMO = false;
                                }
                                if (i == 0 && PRIMEIRO == true)
                                {
                                    p = pl1.GetPointAtDist(0.1);
                                    i = 0;
                                    PRIMEIRO = false;
                                }
                                // Passing true extends pl2, so the closest point may lie on pl2's
                                // extension beyond its ends.
                                Point3d pp = pl2.GetClosestPointTo(p, true);
                                Point3d media = new Point3d((p.X + pp.X) / 2, (p.Y + pp.Y) / 2, 0);
                                double dist = p.DistanceTo(pp);
                                if (EXTEND)
                                {
                                    // A partner near pl2's start or end is replaced. The midpoint
                                    // is projected back onto pl1 as pMed, and the gap becomes
                                    // twice the offset from pMed to the midpoint. The partner is
                                    // then rebuilt from p in that offset's direction, and the
                                    // midpoint is recomputed from p and the new partner.
                                    if (pp.DistanceTo(pl2.StartPoint) < 0.11 || pp.DistanceTo(pl2.EndPoint) < 0.11)
                                    {
                                        Point3d pMed = pl1.GetClosestPointTo(media, true);
                                        dist = pMed.DistanceTo(media) * 2;
                                        double angulo1 = Math.Atan2(media.Y - pMed.Y, media.X - pMed.X);
                                        pp = new Point3d(PolarPoints(new Point2d(p.X, p.Y), (angulo1), dist).X, PolarPoints(new Point2d(p.X, p.Y), (angulo1), dist).Y, 0);
                                        media = new Point3d((p.X + pp.X) / 2, (p.Y + pp.Y) / 2, 0);
                                    }
                                }
                                // Samples whose gap exceeds four times ALM are dropped. With ALM
                                // 2.00, rows more than 8 units apart at that sample add no vertex.
                                if (dist <= ALM * 4)
                                {
                                    // The sort key is the pl1 curve parameter of the point nearest
                                    // the midpoint, without extension. Parameters start at 0 and
                                    // rise by 1 per segment, so 1.5 is halfway along the second
                                    // segment.
                                    double posicao = ((Curve)pl1).GetParameterAtPoint(((Curve)pl1).GetClosestPointTo(media, false));
                                    listaPos.Add(new List<double>() { posicao, media.X, media.Y });
                                }
                            }
                            catch
                            {
                                // A failure at any sample, such as GetPointAtDist being given a
                                // distance outside the curve, stops sampling this row. The samples
                                // gathered so far are kept.
                                break;
                            }
                        }
                        PRIMEIRO = true;
                        ULTIMO = true;
                        // The same sampling is repeated from pl2's side with the roles swapped. A
                        // stretch of either row that has no vertex opposite it still receives
                        // midpoints.
                        for (int i = 0; i < pl2.NumberOfVertices; i++)
                        {
                            try
                            {
                                Point3d p = pl2.GetPoint3dAt(i);
                                if (i == pl2.NumberOfVertices - 1 && ULTIMO == true)
                                {
                                    p = pl2.GetPointAtDist(pl2.Length - 0.1);
                                    i = pl2.NumberOfVertices - 1;
                                    ULTIMO = false;
                                }
                                if (i == 0 && PRIMEIRO == true)
                                {
                                    p = pl2.GetPointAtDist(0.1);
                                    i = 0;
                                    PRIMEIRO = false;
                                }
                                Point3d pp = pl1.GetClosestPointTo(p, true);
                                Point3d media = new Point3d((p.X + pp.X) / 2, (p.Y + pp.Y) / 2, 0);
                                double dist = p.DistanceTo(pp);
                                if (EXTEND)
                                {
                                    if (pp.DistanceTo(pl1.StartPoint) < 0.11 || pp.DistanceTo(pl1.EndPoint) < 0.11)
                                    {
                                        Point3d pMed = pl2.GetClosestPointTo(media, true);
                                        dist = pMed.DistanceTo(media) * 2;
                                        double angulo1 = Math.Atan2(media.Y - pMed.Y, media.X - pMed.X);
                                        pp = new Point3d(PolarPoints(new Point2d(p.X, p.Y), (angulo1), dist).X, PolarPoints(new Point2d(p.X, p.Y), (angulo1), dist).Y, 0);
                                        media = new Point3d((p.X + pp.X) / 2, (p.Y + pp.Y) / 2, 0);
                                    }
                                }
                                if (dist <= ALM * 4)
                                {
                                    // The key is still measured on pl1, not pl2, so the samples
                                    // from both loops fall into one ordering along pl1.
                                    double posicao = ((Curve)pl1).GetParameterAtPoint(((Curve)pl1).GetClosestPointTo(media, false));
                                    listaPos.Add(new List<double>() { posicao, media.X, media.Y });
                                }
                            }
                            catch
                            {
                                break;
                            }
                        }
                        // OrderBy is stable, so samples with equal parameters keep the order in
                        // which they were added.
                        var myOrderedList = listaPos.OrderBy(list => list[0]);
                        Point2dCollection Vertices = new Point2dCollection();
                        foreach (List<double> pos in myOrderedList)
                        {
                            Vertices.Add(new Point2d(pos[1], pos[2]));
                        }
                        // A single sample cannot form a line, so nothing is drawn in that case.
                        if (Vertices.Count > 1)
                        {
                            Point2dCollection Ver = new Point2dCollection();
                            Ver.Add(Vertices[0]);
                            for (int i = 1; i < Vertices.Count; i++)
                            {
                                // A sample is kept only if it is more than 0.5 from the last kept
                                // one. Samples at 0, 0.3, 0.7 and 1.0 along a row keep 0 and 0.7.
                                if (Ver[Ver.Count - 1].GetDistanceTo(Vertices[i]) > 0.5)
                                {
                                    Ver.Add(Vertices[i]);
                                }
                            }
                            // The last sorted sample is always appended so the line reaches the
                            // far end. In the example above, 1.0 is added here even though it is
                            // only 0.3 past the last kept sample.
                            Ver.Add(Vertices[Vertices.Count - 1]);
                            CriaPlineLayer(Ver, layer, false, LineWeight.LineWeight000);
                        }
                    }
                    tr.Commit();
                }
                catch (System.Exception)
                {
                    tr.Abort();
                }
            }
        }

        /// <summary>
        /// Stores a new GUID in the Lisp symbol AGKUUID, in the default 36-character hyphenated
        /// form. On failure, the symbol holds ERROR instead.
        /// </summary>
        [CommandMethod("UUID")]
        public static void agkuuid()
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            try
            {
                Guid miguid = Guid.NewGuid();
                doc.SetLispSymbol("AGKUUID", miguid.ToString());
            }
            catch
            {
                doc.SetLispSymbol("AGKUUID", "ERROR");
            }
        }
        /// <summary>
        /// Asks for a point and writes the elevation of the drawing's first Civil 3D surface at
        /// that X and Y into the Lisp symbol TEMP. Every failure writes 0, so a caller cannot tell
        /// a real zero elevation from a missing surface, a non-TIN surface or a point outside the
        /// surface.
        /// </summary>
        [CommandMethod("K3135")]
        public static void agkelev()
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            try
            {
                var db = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;
                PromptPointResult point;
                PromptPointOptions opts = new PromptPointOptions("");
                opts.AllowNone = true;
                point = doc.Editor.GetPoint(opts);
                // A cancelled prompt leaves TEMP exactly as it was.
                if (point.Status == PromptStatus.Cancel)
                {
                    return;
                }
                using (Transaction tr = db.TransactionManager.StartTransaction())
                {
                    // Only the first surface is used. If the drawing has no surfaces, the index
                    // throws and the outer catch writes 0.
                    ObjectId surfaceIdTin = Autodesk.Civil.ApplicationServices.CivilApplication.ActiveDocument.GetSurfaceIds()[0];
                    // When that surface is not a TinSurface, as leaves null, the elevation call
                    // then throws, and the inner catch writes 0.
                    Autodesk.Civil.DatabaseServices.TinSurface tinsurface = tr.GetObject(surfaceIdTin, OpenMode.ForRead) as Autodesk.Civil.DatabaseServices.TinSurface;
                    double user_elevation = 0;
                    try
                    {
                        user_elevation = tinsurface.FindElevationAtXY(point.Value.X, point.Value.Y);
                        doc.SetLispSymbol("TEMP", user_elevation);
                    }
                    catch
                    {
                        doc.SetLispSymbol("TEMP", 0);

                    }

                }
            }
            catch
            {
                doc.SetLispSymbol("TEMP", 0);
            }
        }

        /// <summary>
        /// Prompts for a file path, opens it as a DotSpatial feature set, and writes GEO to the
        /// Lisp symbol AGKCOORDS when the projection is latitude/longitude, otherwise PROJ. Any
        /// failure leaves AGKCOORDS unchanged, because the catch is empty.
        /// </summary>
        [CommandMethod("AGKCSYS")]
        public static void checa_ll_utm()
        {
            try
            {
                Document doc = Application.DocumentManager.MdiActiveDocument;
                PromptStringOptions pStrOptSLL = new PromptStringOptions("\nLOCAL: ");
                pStrOptSLL.AllowSpaces = true;
                PromptResult pStrResSLL = doc.Editor.GetString(pStrOptSLL);
                Cursor.Current = Cursors.WaitCursor;
                DotSpatial.Data.IFeatureSet fs123 = DotSpatial.Data.FeatureSet.Open(pStrResSLL.StringResult);
                Cursor.Current = Cursors.Default;
                // Only IsLatLon decides the flag; any projected system gives PROJ.
                if (fs123.Projection.IsLatLon)
                {
                    doc.SetLispSymbol("AGKCOORDS", "GEO");
                }
                else
                {
                    doc.SetLispSymbol("AGKCOORDS", "PROJ");
                }
            }
            catch
            {
            }
        }
        #endregion
    }
}
