/*
 * Registers AutoCAD commands that rebuild selected polylines. krcu and k433 add vertices at a
 * fixed spacing, k61597 places points along each line, and sua replaces a polyline with fewer,
 * straighter segments chosen by an angle tolerance. Each command asks for a selection filtered by
 * entity type, stores it in the shared acSSPrompt, opens one transaction, reads the spacing and
 * answers from the editor, and then walks the selected ids. New polylines are written by helpers
 * that start their own transaction, which is nested inside the command's open one, so the
 * command's commit or abort decides whether they persist. In the spacing commands a source is
 * erased only after its replacement is made and only when the user answers "6"; sua always erases
 * it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using System.Windows.Forms;
using System.Collections;
using Autodesk.Gis.Map.ObjectData;
using Autodesk.Gis.Map.Project;
using Autodesk.Gis.Map.Platform;
using Autodesk.AutoCAD.Colors;
using DotSpatial.Topology;


namespace MELROVAN

{

    public partial class PARALELISMO : Form
    {


        /// <summary>
        /// Builds an open or closed lightweight polyline in model space from 2D points with zero
        /// bulge and width, and returns its id. It returns ObjectId.Null for fewer than two points
        /// or when anything throws.
        /// </summary>
        public static ObjectId CriaPlineLayer(Point2dCollection Lpts, string LAYER, bool fechada = false, LineWeight LW = LineWeight.LineWeight000)

        {
            Document Dwg = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = Dwg.Database;
            try
            {
                // A single point cannot form a polyline, so one- or zero-point input falls through
                // to the null return without opening a transaction.
                if (Lpts.Count > 1)
                {
                    using (Transaction trans = db.TransactionManager.StartTransaction())
                    {
                        BlockTable blocktable = trans.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                        BlockTableRecord btrecord = trans.GetObject(blocktable[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
                        // The ObjectId is read before the using block disposes the managed
                        // wrapper, so the returned id stays valid after disposal.
                        using (Polyline pline = new Polyline())
                        {
                            for (int i = 0; i < Lpts.Count; i++)
                            {
                                pline.AddVertexAt(i, Lpts[i], 0, 0, 0);
                            }
                            pline.Layer = LAYER;
                            // Only a positive weight overrides the default. LineWeight000 (zero)
                            // and the negative ByLayer, ByBlock and default values leave the new
                            // entity's own lineweight.
                            if ((int)LW > 0) pline.LineWeight = LW;
                            if (fechada == true) pline.Closed = true;
                            btrecord.AppendEntity(pline);
                            trans.AddNewlyCreatedDBObject(pline, true);
                            trans.Commit();
                            return pline.ObjectId;
                        }
                    }
                }
                return ObjectId.Null;
            }
            catch
            {
                return ObjectId.Null;
            }
        }

        /// <summary>
        /// Same build as CriaPlineLayer, but it always applies the given color and constant width
        /// and never closes the polyline.
        /// </summary>
        public static ObjectId CriaPlineLayerCorEsp(Point2dCollection Lpts, string LAYER, Color COR, double ESP)
        {
            Document Dwg = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = Dwg.Database;
            try
            {
                if (Lpts.Count > 1)
                {
                    using (Transaction trans = db.TransactionManager.StartTransaction())
                    {
                        BlockTable blocktable = trans.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                        BlockTableRecord btrecord = trans.GetObject(blocktable[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
                        using (Polyline pline = new Polyline())
                        {
                            for (int i = 0; i < Lpts.Count; i++)
                            {
                                pline.AddVertexAt(i, Lpts[i], 0, 0, 0);
                            }
                            pline.Layer = LAYER;
                            pline.Color = COR;
                            pline.ConstantWidth = ESP;
                            btrecord.AppendEntity(pline);
                            trans.AddNewlyCreatedDBObject(pline, true);
                            trans.Commit();
                            return pline.ObjectId;
                        }
                    }
                }
                return ObjectId.Null;
            }
            catch
            {
                return ObjectId.Null;
            }
        }
        /// <summary>
        /// Same build as CriaPlineLayer, but lineweight is chosen by a flag: mark true gives
        /// LineWeight050, false keeps the entity default.
        /// </summary>
        public static ObjectId CriaPlineLayerLw(Point2dCollection Lpts, string LAYER, bool fechada,bool mark)
        {
            Document Dwg = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = Dwg.Database;
            try
            {
                if (Lpts.Count > 1)
                {
                    using (Transaction trans = db.TransactionManager.StartTransaction())
                    {
                        BlockTable blocktable = trans.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                        BlockTableRecord btrecord = trans.GetObject(blocktable[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
                        using (Polyline pline = new Polyline())
                        {
                            for (int i = 0; i < Lpts.Count; i++)
                            {
                                pline.AddVertexAt(i, Lpts[i], 0, 0, 0);
                            }
                            pline.Layer = LAYER;
                            if (mark==true) pline.LineWeight = LineWeight.LineWeight050;
                            if (fechada == true) pline.Closed = true;
                            btrecord.AppendEntity(pline);
                            trans.AddNewlyCreatedDBObject(pline, true);
                            trans.Commit();
                            return pline.ObjectId;
                        }
                    }
                }
                return ObjectId.Null;
            }
            catch
            {
                return ObjectId.Null;
            }
        }



        /// <summary>
        /// Resamples each selected lightweight polyline by arc length at the chosen spacing, and
        /// hands the resampled points to AddPlineDensa together with whatever reconhece_cla returns
        /// for the source.
        /// </summary>
        [CommandMethod("krcu")]
        public static void krcu()
        {
            Document Dwg = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Editor ed = Dwg.Editor;
            Database db = Dwg.Database;
            // The Map object-data tables of the active project are passed to reconhece_cla for
            // each polyline.
            Autodesk.Gis.Map.ObjectData.Tables Tables = Autodesk.Gis.Map.HostMapApplicationServices.Application.ActiveProject.ODTables;
            TypedValue[] acTypValAr = new TypedValue[1];
            acTypValAr.SetValue(new TypedValue((int)DxfCode.Start, "LWPOLYLINE"), 0);
            SelectionFilter acSelFtr = new SelectionFilter(acTypValAr);
            acSSPrompt = ed.GetSelection(acSelFtr);

            if (acSSPrompt.Status == Autodesk.AutoCAD.EditorInput.PromptStatus.OK)
            {
                SelectionSet acSSet = acSSPrompt.Value;
                Transaction tr = db.TransactionManager.StartTransaction();
                using (tr)
                {
                    PromptDistanceOptions pDist = new PromptDistanceOptions("\nEspaçamento: ");
                    pDist.AllowNegative = false; pDist.AllowNone = false; pDist.AllowZero = false; pDist.AllowArbitraryInput = true;
                    pDist.DefaultValue = 2;
                    // The prompt's options reject zero, negative and empty input, so ESP is
                    // positive whenever the prompt succeeds.
                    double ESP = Dwg.Editor.GetDistance(pDist).Value;
                    PromptStringOptions pStrOpts = new PromptStringOptions("\nExcluir: ");
                    // EXCL is true only when the typed answer is exactly "6"; any other answer
                    // keeps the source polylines.
                    pStrOpts.AllowSpaces = false; PromptResult pStrRes = Dwg.Editor.GetString(pStrOpts); bool EXCL = false; if (pStrRes.StringResult == "6") EXCL = true;
                    PromptStringOptions pStrOpts1 = new PromptStringOptions("\nArredondar Cima ou Baixo: ");
                    // ARR follows the same rule: it is true only for the answer "6".
                    pStrOpts1.AllowSpaces = false; PromptResult pStrRes1 = Dwg.Editor.GetString(pStrOpts1); bool ARR = false; if (pStrRes1.StringResult == "6") ARR = true;
                    for (int i = 0; i < acSSet.Count; i++)
                    {
                        ObjectId acObjId = acSSet.GetObjectIds()[i];
                        Polyline lwp = tr.GetObject(acObjId, OpenMode.ForWrite) as Polyline;
                        string LayerPL = lwp.Layer;
                        // Polylines no longer than the spacing are left untouched, because they
                        // would get no intermediate points.
                        if (lwp != null && lwp.Length > ESP)
                        {
                            // The five values returned by reconhece_cla are passed on unchanged to
                            // AddPlineDensa. A throw here or in the resampling is reported as
                            // "Erro!" and the loop moves on to the next polyline.
                            try
                            {
                                //Reconhecimento da CLA
                                (string ir1, string ir2, string ir3, Autodesk.Gis.Map.ObjectData.Table irTab, Autodesk.Gis.Map.ObjectData.Record irRec) = reconhece_cla(lwp, Tables);
                                Point3dCollection vertices = new Point3dCollection();
                                int qvert = lwp.NumberOfVertices;
                                vertices.Add(lwp.GetPoint3dAt(0));
                                // Interior points sit at ESP, 2·ESP and so on, up to
                                // trunc(L/ESP)−1 steps. For example, with L=10 and ESP=3 the
                                // points are at 3 and 6, then the end at 10, so the last gap is 4.
                                // Curved segments are followed, because the positions come from
                                // GetPointAtDist.
                                for (int j = 1; j < Convert.ToInt32(Math.Truncate(lwp.Length / ESP)); j++)
                                {
                                    Point3d PT = lwp.GetPointAtDist(ESP * j);
                                    // Interior points are flattened to Z=0, while the start and
                                    // end points keep the Z that the polyline reports.
                                    vertices.Add(new Point3d(PT.X, PT.Y, 0));
                                }
                                vertices.Add(lwp.GetPointAtDist(lwp.Length));
                                try
                                {
                                    // If AddPlineDensa throws, the failure is reported as "Erro!"
                                    // and the Erase below is skipped, so the source survives
                                    // whenever its replacement was not made.
                                    AddPlineDensa(vertices, LayerPL, 99, ir1, ir2, ir3, irTab, irRec);
                                    if (EXCL == true) lwp.Erase();
                                }
                                catch
                                {
                                    ed.WriteMessage("Erro!");


                                }



                            }
                            catch
                            {
                                ed.WriteMessage("Erro!");

                            }


                        }

                    }
                    // The commit makes the erasures and the nested helper transactions permanent
                    // together.
                    tr.Commit();
                }

            }



        }
        /// <summary>
        /// Rebuilds each lightweight polyline vertex by vertex. Each segment is cut at a fixed step
        /// from its start vertex, or, when ARR is set, at equal parts that land on its end vertex.
        /// The original vertices are always kept.
        /// </summary>
        [CommandMethod("k433")]
        public static void padronizar_espacamentos()
        {
            Document Dwg = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Editor ed = Dwg.Editor;
            Database db = Dwg.Database;
            TypedValue[] acTypValAr = new TypedValue[1];
            acTypValAr.SetValue(new TypedValue((int)DxfCode.Start, "LWPOLYLINE"), 0);
            SelectionFilter acSelFtr = new SelectionFilter(acTypValAr);
            acSSPrompt = ed.GetSelection(acSelFtr);
            if (acSSPrompt.Status == Autodesk.AutoCAD.EditorInput.PromptStatus.OK)
            {
                SelectionSet acSSet = acSSPrompt.Value;
                Transaction tr = db.TransactionManager.StartTransaction();
                using (tr)
                {
                    PromptDistanceOptions pDist = new PromptDistanceOptions("\nEspaçamento: ");
                    pDist.AllowNegative = false; pDist.AllowNone = false; pDist.AllowZero = false; pDist.AllowArbitraryInput = true;
                    pDist.DefaultValue = 2;
                    double ESP = Dwg.Editor.GetDistance(pDist).Value;
                    PromptStringOptions pStrOpts = new PromptStringOptions("\nExcluir: ");
                    pStrOpts.AllowSpaces = false; PromptResult pStrRes = Dwg.Editor.GetString(pStrOpts); bool EXCL = false; if (pStrRes.StringResult == "6") EXCL = true;
                    PromptStringOptions pStrOpts1 = new PromptStringOptions("\nArredondar Cima ou Baixo: ");
                    pStrOpts1.AllowSpaces = false; PromptResult pStrRes1 = Dwg.Editor.GetString(pStrOpts1); bool ARR = false; if (pStrRes1.StringResult == "6") ARR = true;
                    for (int i = 0; i < acSSet.Count; i++)
                    {
                        ObjectId acObjId = acSSet.GetObjectIds()[i];
                        Polyline lwp = tr.GetObject(acObjId, OpenMode.ForWrite) as Polyline;
                        string LayerPL = lwp.Layer;
                        if (lwp != null && lwp.Length > ESP)
                        {
                            try
                            {
                                // The closed flag is copied, so the replacement is closed exactly
                                // when the source was.
                                bool FECHADA = lwp.Closed;
                                Point2dCollection vertices = new Point2dCollection();
                                int qvert = lwp.NumberOfVertices;
                                vertices.Add(lwp.GetPoint2dAt(0));
                                // Bulges are not read; each segment is treated as the straight
                                // chord between its two vertices, so arc segments come back as
                                // straight pieces.
                                for (int j = 1; j < qvert; j++)
                                {
                                    Point2d pt1 = lwp.GetPoint2dAt(j);
                                    Point2d pt0 = lwp.GetPoint2dAt(j - 1);
                                    double d1 = Math.Sqrt(Math.Pow(pt1.X - pt0.X, 2) + Math.Pow(pt1.Y - pt0.Y, 2));
                                    double ang = Math.Atan2(pt1.Y - pt0.Y, pt1.X - pt0.X);
                                    // qtde is the number of whole steps that fit in the segment.
                                    // For example, with d1=10 and ESP=3, qtde is 3.
                                    int qtde = Convert.ToInt32(Math.Truncate(d1 / ESP));
                                    double step = ESP;
                                    // With ARR, the step becomes d1/qtde so that the last point
                                    // lands on the end vertex: 10/3 ≈ 3.333 gives 3.333, 6.667 and
                                    // 10. Without ARR the points are 3, 6 and 9, and the end
                                    // vertex 10 follows.
                                    if (ARR == true)
                                    {
                                        if (qtde > 0)
                                        {
                                            step = d1 / qtde;
                                        }
                                        else
                                        {
                                            qtde = 0;
                                        }
                                    }
                                    Point2d anterior = new Point2d(pt0.X, pt0.Y);
                                    // Each new point is stepped from the previously stored one
                                    // with PolarPoints, along the segment's angle in radians.
                                    for (int k = 0; k < qtde; k++)
                                    {
                                        Point2d storePT = PolarPoints(new Point2d(anterior.X, anterior.Y), ang, step);
                                        // The Contains checks keep a point already in the list
                                        // from being added twice. This matters where a step lands
                                        // on the end vertex, for example with ARR or when d1 is an
                                        // exact multiple of ESP.
                                        if (vertices.Contains(storePT) == false) vertices.Add(storePT);
                                        anterior = new Point2d(storePT.X, storePT.Y);
                                    }
                                    if (vertices.Contains(pt1) == false) vertices.Add(pt1);
                                }
                                // For a closed source, the closing segment from the last vertex
                                // back to the first is densified the same way. The final Contains
                                // then skips the first vertex, because it is already at the head
                                // of the list, and the Closed flag supplies the link.
                                if (lwp.Closed == true)
                                {
                                    Point2d pt1 = lwp.GetPoint2dAt(0);
                                    Point2d pt0 = lwp.GetPoint2dAt(qvert - 1);
                                    double d1 = Math.Sqrt(Math.Pow(pt1.X - pt0.X, 2) + Math.Pow(pt1.Y - pt0.Y, 2));
                                    double ang = Math.Atan2(pt1.Y - pt0.Y, pt1.X - pt0.X);
                                    int qtde = Convert.ToInt32(Math.Truncate(d1 / ESP));
                                    double step = ESP;
                                    if (ARR == true) step = d1 / qtde;
                                    Point2d anterior = new Point2d(pt0.X, pt0.Y);
                                    for (int k = 0; k < qtde; k++)
                                    {
                                        Point2d storePT = PolarPoints(new Point2d(anterior.X, anterior.Y), ang, step);
                                        if (vertices.Contains(storePT) == false) vertices.Add(storePT);
                                        anterior = new Point2d(storePT.X, storePT.Y);
                                    }
                                    if (vertices.Contains(pt1) == false) vertices.Add(pt1);
                                }
                                // The replacement goes on the source's layer with no lineweight
                                // override. It is made in a transaction nested inside tr, so it is
                                // undone if tr is not committed.
                                CriaPlineLayer(vertices, LayerPL, FECHADA, LineWeight.LineWeight000);
                                // Erasing through tr keeps the removal in the same undo unit as
                                // the new polyline.
                                if (EXCL == true) lwp.Erase();
                            }
                            catch
                            {
                                ed.WriteMessage("Erro!");

                            }


                        }

                    }
                    tr.Commit();
                }

            }



        }

        /// <summary>
        /// Places points along each selected polyline at an equal spacing of at least ESP. The
        /// points are created with CriaPonto, one per position, including both ends.
        /// </summary>
        [CommandMethod("k61597")]
        public static void autolisp_dvpt()
        {
            Document Dwg = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Editor ed = Dwg.Editor;
            Database db = Dwg.Database;
            // The <or ... or> pair accepts either lightweight (LWPOLYLINE) or old-style (POLYLINE)
            // polylines in the same selection.
            TypedValue[] acTypValAr = new TypedValue[4];
            acTypValAr.SetValue(new TypedValue((int)DxfCode.Operator, "<or"), 0);
            acTypValAr.SetValue(new TypedValue((int)DxfCode.Start, "LWPOLYLINE"), 1);
            acTypValAr.SetValue(new TypedValue((int)DxfCode.Start, "POLYLINE"), 2);
            acTypValAr.SetValue(new TypedValue((int)DxfCode.Operator, "or>"), 3);
            SelectionFilter acSelFtr = new SelectionFilter(acTypValAr);
            acSSPrompt = ed.GetSelection(acSelFtr);
            if (acSSPrompt.Status == Autodesk.AutoCAD.EditorInput.PromptStatus.OK)
            {
                SelectionSet acSSet = acSSPrompt.Value;
                Transaction tr = db.TransactionManager.StartTransaction();
                using (tr)
                {
                    PromptDistanceOptions pDist = new PromptDistanceOptions("\nEspaçamento: ");
                    pDist.AllowNegative = false; pDist.AllowNone = false; pDist.AllowZero = false; pDist.AllowArbitraryInput = true;
                    pDist.DefaultValue = 2;
                    PromptDoubleResult pDistRes = Dwg.Editor.GetDistance(pDist);
                    if (pDistRes.Status != Autodesk.AutoCAD.EditorInput.PromptStatus.OK) return;
                    double ESP = pDistRes.Value;
                    PromptStringOptions pStrOpts = new PromptStringOptions("\nExcluir: ");
                    pStrOpts.AllowSpaces = false; PromptResult pStrRes = Dwg.Editor.GetString(pStrOpts); bool EXCL = false; if (pStrRes.StringResult == "6") EXCL = true;
                    for (int i = 0; i < acSSet.Count; i++)
                    {
                        ObjectId acObjId = acSSet.GetObjectIds()[i];
                        DBObject dbo = tr.GetObject(acObjId, OpenMode.ForWrite);
                        // Only a 3D polyline takes this branch, matched by its full type name. Any
                        // other object is cast to the lightweight Polyline below, where an
                        // old-style 2D polyline becomes null and is skipped.
                        if (dbo.GetType().ToString() == "Autodesk.AutoCAD.DatabaseServices.Polyline3d")
                        {
                            Polyline3d lwp = dbo as Polyline3d;
                            string LayerPL = lwp.Layer;
                            if (lwp != null)
                            {
                                double lpl = lwp.Length;
                                int qtde_pt = 1;
                                // qtde_pt is trunc(length/ESP), or 1 when the line is shorter than
                                // ESP. Dividing the length by it gives a spacing of at least ESP.
                                if (lpl >= ESP) qtde_pt = Convert.ToInt32(Math.Truncate(lpl / ESP));
                                // For example, with length 10 and ESP 3: qtde_pt is 3 and espmin
                                // is 3.333, so the points fall at 0, 3.333, 6.667 and 10. A line
                                // of 2 gives just its two ends.
                                double espmin = lpl / Convert.ToDouble(qtde_pt);
                                Point3d pt_ini = lwp.StartPoint;
                                // The loop stops before the end distance, and EndPoint is added
                                // separately after it.
                                for (int j = 0; j < qtde_pt; j++)
                                {
                                    CriaPonto(lwp.GetPointAtDist(espmin * j));
                                }
                                CriaPonto(lwp.EndPoint);
                                if (EXCL == true) lwp.Erase();
                            }
                        }
                        else
                        {
                            // The ?. on Layer lets a non-lightweight object, for which the cast
                            // yields null, pass without throwing, and the null check then skips
                            // it.
                            Polyline lwp = dbo as Polyline;
                            string LayerPL = lwp?.Layer;
                            if (lwp != null)
                            {
                                double lpl = lwp.Length;
                                int qtde_pt = 1;
                                if (lpl >= ESP) qtde_pt = Convert.ToInt32(Math.Truncate(lpl / ESP));
                                double espmin = lpl / Convert.ToDouble(qtde_pt);
                                // The <= bound includes distance qtde_pt·espmin, which equals the
                                // full length, so the end point comes from GetPointAtDist rather
                                // than a separate call. The count matches the 3D branch.
                                for (int j = 0; j <= qtde_pt; j++)
                                {
                                    CriaPonto(lwp.GetPointAtDist(espmin * j));
                                }
                                if (EXCL == true) lwp.Erase();
                            }
                        }

                    }
                    tr.Commit();
                }

            }

        }



        /// <summary>
        /// Returns the 2D point at distance dDis from pPt in direction dAng, measured in radians
        /// counterclockwise from +X. Any Z of pPt is not carried over.
        /// </summary>
        public static DotSpatial.Topology.Coordinate PolarPT(DotSpatial.Topology.Coordinate pPt, double dAng, double dDis)
        {
            return new DotSpatial.Topology.Coordinate(pPt.X + dDis * Math.Cos(dAng), pPt.Y + dDis * Math.Sin(dAng));

        }

        /// <summary>
        /// Densifies a coordinate chain so that no straight gap between consecutive output points
        /// is longer than DMAX. The original coordinates are kept and equally spaced points are
        /// inserted between them. An empty input gives an empty list.
        /// </summary>
        public static IList<DotSpatial.Topology.Coordinate> Espacamento_Minimo(IList<DotSpatial.Topology.Coordinate> COORDS, double DMAX)
        {
            List<DotSpatial.Topology.Coordinate> RESP = new List<DotSpatial.Topology.Coordinate>();
            DotSpatial.Topology.Coordinate pt0 = new DotSpatial.Topology.Coordinate();
            DotSpatial.Topology.Coordinate pt1 = new DotSpatial.Topology.Coordinate();
            for (int i = 0; i < COORDS.Count; i++)
            {
                pt1 = COORDS[i];
                if (i > 0)
                {
                    double d1 = Math.Sqrt(Math.Pow(pt1.X - pt0.X, 2) + Math.Pow(pt1.Y - pt0.Y, 2));
                    double bng = Math.Atan2(pt1.Y - pt0.Y, (pt1.X - pt0.X));
                    // n = trunc(d1/DMAX) points are inserted, splitting the segment into n+1 equal
                    // parts. For example, with d1=10 and DMAX=3: n=3, the parts are 2.5 long, and
                    // points fall at 2.5, 5 and 7.5. When d1 < DMAX, n is 0 and nothing is
                    // inserted.
                    for (int j = 1; j < Convert.ToInt32(Math.Truncate(d1 / DMAX)) + 1; j++)
                    {
                        RESP.Add(PolarPT(pt0, bng, (d1 / (Convert.ToInt32(Math.Truncate(d1 / DMAX)) + 1)) * j));
                    }
                }
                // Every input coordinate is appended after its inserted points, so the order along
                // the chain is kept. pt0 is then read only from i=1 onward, so its initial empty
                // value never enters a distance.
                RESP.Add(pt1);
                pt0 = pt1;
            }
            return RESP;
        }

        /// <summary>
        /// Replaces each selected lightweight polyline with the straighter version built by
        /// Suaviza_Curva.
        /// </summary>
        [CommandMethod("sua")]
        public static void suavizar_curvas()
        {
            Document Dwg = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Editor ed = Dwg.Editor;
            Database db = Dwg.Database;
            TypedValue[] acTypValAr = new TypedValue[1];
            acTypValAr.SetValue(new TypedValue((int)DxfCode.Start, "LWPOLYLINE"), 0);
            SelectionFilter acSelFtr = new SelectionFilter(acTypValAr);
            acSSPrompt = ed.GetSelection(acSelFtr);
            if (acSSPrompt.Status == Autodesk.AutoCAD.EditorInput.PromptStatus.OK)
            {
                SelectionSet acSSet = acSSPrompt.Value;
                Transaction tr = db.TransactionManager.StartTransaction();
                using (tr)
                {
                    try
                    {
                        for (int i = 0; i < acSSet.Count; i++)
                        {
                            ObjectId acObjId = acSSet.GetObjectIds()[i];
                            // The inner loop runs exactly once. Because the returned id of the new
                            // polyline replaces acObjId, raising the bound would smooth the
                            // previous result again.
                            for (int k = 0; k < 1; k++) acObjId = Suaviza_Curva(tr.GetObject(acObjId, OpenMode.ForWrite) as Polyline);

                        }
                        tr.Commit();
                    }
                    catch
                    {
                        // Any throw aborts the whole transaction. This rolls back every erase in
                        // the selection, together with the nested transactions that created the
                        // replacements, so the drawing is left as it was.
                        tr.Abort();
                    }
                }
            }
        }

        /// <summary>
        /// Returns the absolute difference of two angles in radians. When that difference exceeds
        /// π, it returns 2π minus that difference.
        /// </summary>
        public static double Desvio_Angular(double ANG1, double ANG2)
        {
            double desviositaed = 0;
            int QUADRANTE1 = 1;
            int QUADRANTE2 = 1;
            double sANG1 = Math.Sin(ANG1);
            double cANG1 = Math.Cos(ANG1);
            double sANG2 = Math.Sin(ANG2);
            double cANG2 = Math.Cos(ANG2);
            //ATRIBUCAO DOS QUADRANTES
            if ((sANG1 >= 0) && (cANG1 >= 0)) QUADRANTE1 = 1;
            // Angles that match no test, such as π or −π/2, keep the default quadrant 1.
            if ((sANG1 > 0) && (cANG1 < 0)) QUADRANTE1 = 2;
            if ((sANG1 < 0) && (cANG1 < 0)) QUADRANTE1 = 3;
            if ((sANG1 < 0) && (cANG1 > 0)) QUADRANTE1 = 4;
            if ((sANG2 >= 0) && (cANG2 >= 0)) QUADRANTE2 = 1;
            if ((sANG2 > 0) && (cANG2 < 0)) QUADRANTE2 = 2;
            if ((sANG2 < 0) && (cANG2 < 0)) QUADRANTE2 = 3;
            if ((sANG2 < 0) && (cANG2 > 0)) QUADRANTE2 = 4;
            // Worked case: for 5.9 (quadrant 4) and 0.2 (quadrant 1), the result is 2π − 5.7 ≈
            // 0.583. For 0.3 and 0.1, both in quadrant 1, it is simply 0.2.
            if (Math.Abs(ANG1 - ANG2) > Math.PI)
            {
                desviositaed = 2 * Math.PI - Math.Abs(ANG1 - ANG2);
            }
            else
            {
                desviositaed = Math.Abs(ANG1 - ANG2);
            }
            return desviositaed;
        }
        /// <summary>
        /// Walks along the polyline and keeps a vertex only where the chord direction changes by
        /// more than a small tolerance. It then erases the source and returns the id of a new open
        /// polyline on the same layer made from the kept vertices; bulges and the closed flag are
        /// not carried over.
        /// </summary>
        public static ObjectId Suaviza_Curva(Polyline lwp)
        {
            string Layerpl = lwp.Layer;
            Point2dCollection vertices = new Point2dCollection();
            int nvert = lwp.NumberOfVertices;
            double lpl = lwp.Length;
            // Candidate chords range from stepmax (18) down to espmin (1.5) in steps of 0.10,
            // which is about 166 tries per vertex. A remaining length of espmin or less ends the
            // walk.
            double espmin = 1.5;//metros
            double stepmax = 18;
            // An ang1 of −1 marks that no reference direction exists yet.
            double ang1 = -1;
            // The tolerance is in radians; 0.043 is about 2.46 degrees.
            double dif_ang = 0.043;
            Point3d pt1 = new Point3d();
            double ANG = 0;
            double best_ang_meter = 0;
            bool ENCONTROU_PONTO = false;
            Point3d pt_teste = lwp.GetPoint3dAt(0);
            double par0 = lwp.GetDistAtPoint(pt_teste);
            vertices.Add(new Point2d(pt_teste.X, pt_teste.Y));
            if (lpl > espmin)
            {
                // par0 is the arc distance of the last kept vertex. The walk continues while more
                // than espmin of the line remains beyond it.
                while (lpl - par0 > espmin)
                {
                    double step = stepmax;
                    double best_ang = 999;
                    ENCONTROU_PONTO = false;
                    // Steps go from long to short, so the first candidate within tolerance is the
                    // longest acceptable chord.
                    for (; step >= espmin; step -= 0.10)
                    {
                        try
                        {
                            // A distance past the end of the line makes GetPointAtDist throw. The
                            // empty catch skips that candidate, so near the end only the steps
                            // that still fit are tried.
                            Point3d pt_next = lwp.GetPointAtDist(par0 + step);
                            double ang0 = Math.Atan2((pt_next.Y - pt_teste.Y), (pt_next.X - pt_teste.X));
                            // On the very first try no direction exists, so the first reachable
                            // candidate sets ang1, becomes a vertex and the new pt_teste, and the
                            // search for this vertex stops.
                            if (ang1 != -1)
                            {
                                double desvio = Desvio_Angular(ang1, ang0);
                                // Within tolerance: the candidate becomes a vertex and the new
                                // reference point and direction, and the search for this vertex
                                // stops.
                                if (desvio <= dif_ang)
                                {
                                    vertices.Add(new Point2d(pt_next.X, pt_next.Y));
                                    pt_teste = pt_next;
                                    ang1 = ang0;
                                    ENCONTROU_PONTO = true;
                                    break;
                                }
                                else
                                {
                                    // Otherwise, the candidate with the smallest deviation so far
                                    // is remembered, together with its step, as the fallback.
                                    if (desvio < best_ang)
                                    {
                                        best_ang = desvio;
                                        pt1 = pt_next;
                                        ANG = ang0;
                                        best_ang_meter = step;
                                    }
                                }
                            }
                            else
                            {
                                vertices.Add(new Point2d(pt_next.X, pt_next.Y));
                                ang1 = ang0;
                                pt_teste = pt_next;
                                ENCONTROU_PONTO = true;
                                break;
                            }

                        }
                        catch { }
                    }
                    // When no step could be reached at all, the walk ends here.
                    if (!ENCONTROU_PONTO && best_ang == 999) break;
                    // When no step fell within tolerance, the best fallback is kept instead. Its
                    // step replaces the loop variable, which has by then fallen below espmin.
                    if (!ENCONTROU_PONTO)
                    {
                        vertices.Add(new Point2d(pt1.X, pt1.Y));
                        step = best_ang_meter;
                        pt_teste = pt1;
                        ang1 = ANG;
                    }
                    // The advance is by arc length, so par0 follows the curve while the deviations
                    // are measured on chords.
                    par0 = par0 + step;
                }
            }
            // The last vertex is always appended, so the result ends exactly where the source did.
            pt_teste = lwp.GetPoint3dAt(nvert - 1);
            vertices.Add(new Point2d(pt_teste.X, pt_teste.Y));
            // The erase happens in the caller's transaction, so it is undone if that transaction
            // aborts.
            lwp.Erase();
            // The literal 0 converts to LineWeight000, so the new polyline keeps its default
            // lineweight.
            return CriaPlineLayer(vertices, Layerpl,false, 0);
        }

    }
}
