/*
 * Lays out row polylines inside plot outlines and marks the points where polylines cross in the
 * active drawing. Offset_Variavel asks for plots, a reference curve and a side point. It extends
 * the curve at both ends, offsets it outward step by step and clips each offset to every plot with
 * DotSpatial, passing the clipped pieces to CriaPlineLayer on the planting or harvest layer.
 * IdentificarCruzamentos walks a selection of polylines, finds candidates with a fence along each
 * one's vertices, and passes each new crossing point to CriaPonto, tracking visited handles and
 * truncated coordinates to avoid repeats. Insere_Bloco_Atributos inserts a CHECK block with its
 * attributes into model space, and the dialog command opens OFFSET_VARIAVEL.
 */
using System;
using System.Collections.Generic;
using System.Security;
using System.Security.Cryptography;
using System.Windows.Forms;
using System.Xml.Serialization;

using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Internal;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;

using acAp = Autodesk.AutoCAD.ApplicationServices.Application;

using DotSpatial.Data;
using DotSpatial.Projections;
using DotSpatial.Topology;

namespace MELROVAN
{
	public partial class PARALELISMO : Form
	{

        /// <summary>
        /// Places one reference of the CHECK block at point in model space inside its own
        /// transaction. The block definition must already be in the drawing's block table, because
        /// it is looked up by name through the indexer. The reference is appended before any
        /// attribute is added, so that each AttributeReference can be set from its definition using
        /// the reference's BlockTransform.
        /// </summary>
        static public void Insere_Bloco_Atributos(Point3d point)
        {

            Autodesk.AutoCAD.DatabaseServices.Database db = Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase;
            
            using (Autodesk.AutoCAD.DatabaseServices.Transaction tr = db.TransactionManager.StartTransaction())
            {
                string strBlockName = "CHECK";

                Autodesk.AutoCAD.DatabaseServices.BlockTable blkTbl = (Autodesk.AutoCAD.DatabaseServices.BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead);
                Autodesk.AutoCAD.DatabaseServices.BlockTableRecord blkDef = (Autodesk.AutoCAD.DatabaseServices.BlockTableRecord)tr.GetObject(blkTbl[strBlockName], OpenMode.ForRead);
                Autodesk.AutoCAD.DatabaseServices.BlockTableRecord curSpaceBlkTblRec = (Autodesk.AutoCAD.DatabaseServices.BlockTableRecord)tr.GetObject(blkTbl[Autodesk.AutoCAD.DatabaseServices.BlockTableRecord.ModelSpace], OpenMode.ForWrite);

                using (Autodesk.AutoCAD.DatabaseServices.BlockReference blkRef = new Autodesk.AutoCAD.DatabaseServices.BlockReference(point, blkDef.ObjectId))
                {
                    curSpaceBlkTblRec.AppendEntity(blkRef);
                    tr.AddNewlyCreatedDBObject(blkRef, true);

                    foreach (Autodesk.AutoCAD.DatabaseServices.ObjectId objID in blkDef)
                    {
                        var blkDefsAttribs = tr.GetObject(objID, OpenMode.ForRead) as Autodesk.AutoCAD.DatabaseServices.AttributeDefinition;
                        // Constant attribute definitions are skipped because their value stays in
                        // the block definition and needs no per-reference AttributeReference.
                        // Every other definition gets a reference whose text is replaced by a
                        // fixed string.
                        if (blkDefsAttribs != null && !blkDefsAttribs.Constant)
                        {
                            using (Autodesk.AutoCAD.DatabaseServices.AttributeReference attRef = new Autodesk.AutoCAD.DatabaseServices.AttributeReference())
                            {
                                attRef.SetAttributeFromBlock(blkDefsAttribs, blkRef.BlockTransform);
                                attRef.TextString = "Hello World";
                                blkRef.AttributeCollection.AppendAttribute(attRef);
                                tr.AddNewlyCreatedDBObject(attRef, true);
                            }
                        }
                    }
                }
                // Nothing is kept unless this commit runs. An exception before it lets the using
                // block dispose the transaction without committing it.
                tr.Commit();
            }
        }

        /// <summary>
        /// Opens OFFSET_VARIAVEL modally, so the command waits until the dialog closes.
        /// </summary>
        [CommandMethod("k0754r14531")]
        public static void offset_variavel()
        {
            OFFSET_VARIAVEL frm = new OFFSET_VARIAVEL();
            Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(frm);
        }

        /// <summary>
        /// OFFSETS and TIPOS are read in parallel. For entry i1, OFFSETS[i1][0] is a repeat count
        /// and OFFSETS[i1][1] is a spacing. TIPOS[i1] holds a row kind followed by a parenthesised
        /// condition, such as PLANTIO (R). TIPOS must therefore have at least as many entries as
        /// OFFSETS.
        /// </summary>
        public static void Offset_Variavel(List<List<double>> OFFSETS, List<string> TIPOS)
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Editor ed = doc.Editor;
            Database acCurDb = doc.Database;

            // The target layer names come from the LISP symbols NOM_LAY_PLANTIO and
            // NOM_LAY_COLHEITA of the current document, so both symbols must be set before the
            // command runs.
            string layerPlantio = doc.GetLispSymbol("NOM_LAY_PLANTIO").ToString();
            string layerColheita = doc.GetLispSymbol("NOM_LAY_COLHEITA").ToString();

            // Select objects to offset
            ed.WriteMessage("\nSelecione os talhões: ");
            PromptSelectionOptions acSSPromptOptions = new PromptSelectionOptions();
            acSSPromptOptions.SingleOnly = false;
            // Create a TypedValue array to define the filter criteria

            Autodesk.AutoCAD.DatabaseServices.TypedValue[] acTypValAr = new Autodesk.AutoCAD.DatabaseServices.TypedValue[1];
            // The DXF start-code filter limits the prompt to lightweight polylines, so every
            // selected id opens as a Polyline.
            acTypValAr.SetValue(new Autodesk.AutoCAD.DatabaseServices.TypedValue((int)Autodesk.AutoCAD.DatabaseServices.DxfCode.Start, "LWPOLYLINE"), 0);
            Autodesk.AutoCAD.EditorInput.SelectionFilter acSelFtr = new Autodesk.AutoCAD.EditorInput.SelectionFilter(acTypValAr);

            PromptSelectionResult acSSPrompt = ed.GetSelection(acSSPromptOptions, acSelFtr);
            if (acSSPrompt.Status == PromptStatus.OK)
            {
                SelectionSet acSSet = acSSPrompt.Value;

                ed.WriteMessage("\nSelecione a curva: ");
                // The same options object is reused with SingleOnly set, so the second prompt ends
                // after one pick, which selects the reference curve.
                acSSPromptOptions.SingleOnly = true;
                // Create a TypedValue array to define the filter criteria

                Autodesk.AutoCAD.DatabaseServices.TypedValue[] acTypVal = new Autodesk.AutoCAD.DatabaseServices.TypedValue[1];
                acTypVal.SetValue(new Autodesk.AutoCAD.DatabaseServices.TypedValue((int)Autodesk.AutoCAD.DatabaseServices.DxfCode.Start, "LWPOLYLINE"), 0);
                Autodesk.AutoCAD.EditorInput.SelectionFilter acSelCurve = new Autodesk.AutoCAD.EditorInput.SelectionFilter(acTypVal);

                PromptSelectionResult acSSPromptCurve = ed.GetSelection(acSSPromptOptions, acSelCurve);
                if (acSSPromptCurve.Status == PromptStatus.OK)
                {
                    SelectionSet acSSetCurve = acSSPromptCurve.Value;

                    Database db = doc.Database;

                    // CLIQUE DO LADO
                    PromptPointOptions pPtOpts = new PromptPointOptions("");
                    pPtOpts.Message = "\nClique o lado: ";
                    // The side point decides which side of the curve the rows go on and how far
                    // out they reach. Its distance to the extended curve becomes the stop distance
                    // dist01.
                    PromptPointResult pPtResClique = doc.Editor.GetPoint(pPtOpts);
                    Point3d ptInicioCurva = pPtResClique.Value;
                    // Exit if the user presses ESC or cancels the command
                    if (pPtResClique.Status == PromptStatus.Cancel) return;


                    Autodesk.AutoCAD.DatabaseServices.Transaction Tr = db.TransactionManager.StartTransaction();
                    using (Tr)
                    {
                        try
                        {


                            Autodesk.AutoCAD.DatabaseServices.ObjectId IDPLINE;

                            // Only the first id of the curve selection is used.
                            IDPLINE = acSSetCurve.GetObjectIds()[0];
                            Autodesk.AutoCAD.DatabaseServices.Polyline plineCurve = Tr.GetObject(IDPLINE, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead) as Autodesk.AutoCAD.DatabaseServices.Polyline;

                            for (int i = 0; i < acSSet.Count; i++)
                            {

                                Autodesk.AutoCAD.DatabaseServices.ObjectId IDPLINE2;

                                IDPLINE2 = acSSet.GetObjectIds()[i];
                                Autodesk.AutoCAD.DatabaseServices.Polyline plineTalhao = Tr.GetObject(IDPLINE2, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite) as Autodesk.AutoCAD.DatabaseServices.Polyline;
                                if (plineTalhao != null)
                                {
                                    string layerTalhao = plineTalhao.Layer;

                                    //-------------------------------------
                                    List<DotSpatial.Topology.Coordinate> coordenadasTalhao = new List<DotSpatial.Topology.Coordinate>();

                                    for (int ii = 0; ii < plineTalhao.NumberOfVertices; ii++)
                                    {
                                        coordenadasTalhao.Add(new DotSpatial.Topology.Coordinate(plineTalhao.GetPoint2dAt(ii).X, plineTalhao.GetPoint2dAt(ii).Y));
                                    }
                                    // The start point is appended again so that the ring's first
                                    // and last coordinates match, which a LinearRing needs in
                                    // order to be closed.
                                    coordenadasTalhao.Add(new DotSpatial.Topology.Coordinate(plineTalhao.StartPoint.X, plineTalhao.StartPoint.Y));
                                    // p is the plot area that every offset line is clipped to.
                                    Polygon p = new Polygon(new DotSpatial.Topology.LinearRing(coordenadasTalhao.ToArray()));

                                    //--------------------------------------

                                    Point2dCollection VERTICES = new Point2dCollection();
                                    for (int ii = 0; ii < plineCurve.NumberOfVertices; ii++)
                                    {
                                        VERTICES.Add(new Point2d(plineCurve.GetPoint2dAt(ii).X, plineCurve.GetPoint2dAt(ii).Y));
                                    }
                                    // ang1 points from the second vertex back to the first, and
                                    // ang2 points from the second-to-last vertex onward past the
                                    // last. The two new points therefore continue the end segments
                                    // outward by 1000 drawing units. For a curve from (0,0) to
                                    // (10,0), the vertices become (-1000,0), (0,0), (10,0),
                                    // (1010,0). The curve needs at least two vertices here.
                                    double ang1 = VERTICES[1].GetVectorTo(VERTICES[0]).Angle;
                                    double ang2 = VERTICES[VERTICES.Count - 2].GetVectorTo(VERTICES[VERTICES.Count - 1]).Angle;
                                    Point2d ptNovo = PolarPoints(VERTICES[0], ang1, 1000);
                                    Point2d ptNovo2 = PolarPoints(VERTICES[VERTICES.Count - 1], ang2, 1000);

                                    VERTICES.Insert(0, ptNovo);
                                    VERTICES.Add(ptNovo2);


                                    // The extended curve is created as a separate polyline on the
                                    // curve's layer and reopened through Tr for write. From here
                                    // on, plineCurve refers to this copy, and the copy is erased
                                    // at the end of the plot.
                                    IDPLINE = CriaPlineLayer(VERTICES, plineCurve.Layer, false, Autodesk.AutoCAD.DatabaseServices.LineWeight.LineWeight000);
                                    plineCurve = Tr.GetObject(IDPLINE, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite) as Autodesk.AutoCAD.DatabaseServices.Polyline;

                                    double dist01 = plineCurve.GetClosestPointTo(ptInicioCurva, false).DistanceTo(ptInicioCurva);


                                    // Offsetting by +1 and -1 and checking which result lies
                                    // nearer the side point gives the sign direcao. The sign of an
                                    // offset distance follows the curve's drawing direction, so
                                    // this test finds the clicked side whichever way the curve was
                                    // drawn.
                                    Autodesk.AutoCAD.DatabaseServices.DBObjectCollection DBC1 = plineCurve.GetOffsetCurves(1);
                                    Autodesk.AutoCAD.DatabaseServices.DBObjectCollection DBC2 = plineCurve.GetOffsetCurves(-1);

                                    Autodesk.AutoCAD.DatabaseServices.Polyline polyA = DBC1[0] as Autodesk.AutoCAD.DatabaseServices.Polyline;
                                    Autodesk.AutoCAD.DatabaseServices.Polyline polyB = DBC2[0] as Autodesk.AutoCAD.DatabaseServices.Polyline;

                                    double distA = polyA.GetClosestPointTo(ptInicioCurva, false).DistanceTo(ptInicioCurva);
                                    double distB = polyB.GetClosestPointTo(ptInicioCurva, false).DistanceTo(ptInicioCurva);
                                    double direcao = 1;
                                    if (distB < distA) { direcao = -1; }




                                    // distanciaPonto accumulates the offset distance of the next
                                    // row. Each pass of the while loop walks OFFSETS in order.
                                    // Entries whose condition is R) are repeated in every pass,
                                    // while the others run only in the first pass, when entra is
                                    // true.
                                    double distanciaPonto = 0;
                                    if (OFFSETS.Count > 0)
                                    {
                                        bool entra = true;
                                        while (distanciaPonto <= dist01)
                                        {
                                            double distanciaPassada = distanciaPonto;
                                            for (int i1 = 0; i1 < OFFSETS.Count; i1++)
                                            {
                                                // A TIPOS entry without an opening parenthesis makes
                                                // Split return one element. Reading index 1 then
                                                // throws, and the catch below aborts the whole run.
                                                string tipo = TIPOS[i1].ToUpper().Split('(')[0].Trim();
                                                string condicao = TIPOS[i1].ToUpper().Split('(')[1].Trim();
                                                if (entra || condicao == "R)")
                                                {
                                                    // Example: OFFSETS [[3, 3.0], [1, 6.0]] with TIPOS
                                                    // PLANTIO (R) and COLHEITA (R), and dist01 of 20.
                                                    // The first pass draws planting rows at 3, 6 and 9
                                                    // and a harvest row at 15. In the second pass,
                                                    // planting draws at 18, then reaches 21 and stops.
                                                    // Harvest then reaches 27 without drawing, which
                                                    // ends the while loop.
                                                    for (int i2 = 0; i2 < OFFSETS[i1][0]; i2++)
                                                    {
                                                        distanciaPonto = distanciaPonto + OFFSETS[i1][1];
                                                        // The check runs before offsetting, so no row is
                                                        // drawn at or beyond the side point's distance.
                                                        if (distanciaPonto >= dist01) { break; }
                                                        // GetOffsetCurves can return several curves, and
                                                        // each one is clipped to the plot on its own.
                                                        Autodesk.AutoCAD.DatabaseServices.DBObjectCollection DBC = plineCurve.GetOffsetCurves(distanciaPonto * direcao);
                                                        foreach (Autodesk.AutoCAD.DatabaseServices.Entity ent in DBC)
                                                        {
                                                            List<Coordinate> coordenadasCurve = new List<Coordinate>();
                                                            Autodesk.AutoCAD.DatabaseServices.Polyline polyCurve = ent as Autodesk.AutoCAD.DatabaseServices.Polyline;
                                                            for (int ii = 0; ii < polyCurve.NumberOfVertices; ii++)
                                                            {
                                                                coordenadasCurve.Add(new DotSpatial.Topology.Coordinate(polyCurve.GetPoint2dAt(ii).X, polyCurve.GetPoint2dAt(ii).Y));
                                                            }
                                                            LineString l = new LineString(coordenadasCurve.ToArray());

                                                            // Intersecting the polygon with the offset line
                                                            // keeps only the stretches inside the plot. A line
                                                            // that crosses the plot several times yields a
                                                            // multi-part result, and each part is sent to
                                                            // CriaPlineLayer separately.
                                                            var intersects = p.Intersection(l);
                                                            if (intersects is object)
                                                            {
                                                                for (int ii = 0; ii < intersects.NumGeometries; ii++)
                                                                {

                                                                    IList<DotSpatial.Topology.Coordinate> coordenadas = (intersects.GetGeometryN(ii) as DotSpatial.Topology.IBasicGeometry).Coordinates;
                                                                    Point2dCollection VERTICES2 = new Point2dCollection();
                                                                    foreach (var coordenada in coordenadas)
                                                                    {
                                                                        VERTICES2.Add(new Point2d(coordenada.X, coordenada.Y));
                                                                    }
                                                                    string layerCriar = layerPlantio;
                                                                    // The layer is chosen from the kind part of TIPOS:
                                                                    // COLHEITA goes to the harvest layer, and any other
                                                                    // kind goes to the planting layer.
                                                                    if (tipo == "COLHEITA") { layerCriar = layerColheita; }
                                                                    IDPLINE = CriaPlineLayer(VERTICES2, layerCriar, false, Autodesk.AutoCAD.DatabaseServices.LineWeight.LineWeight000);
                                                                }
                                                            }
                                                        }
                                                        if (distanciaPonto >= dist01) { break; }
                                                    }
                                                }
                                            }
                                            entra = false;
                                            // If a whole pass adds no distance, the loop stops
                                            // here instead of repeating forever. This happens, for
                                            // example, when no entry is marked R) after the first
                                            // pass, or when every spacing is zero.
                                            if (distanciaPonto == distanciaPassada) { break; }
                                        }
                                    }




                                    // Erasing the temporary extended copy leaves only the clipped
                                    // rows from this plot in the drawing.
                                    plineCurve.Erase();
                                }

                            }
                            // One commit covers every plot. Any exception in the loop goes to the
                            // catch instead, which shows a message and aborts this transaction.
                            Tr.Commit();
                        }
                        catch
                        {
                            MessageBox.Show("Erro");
                            Tr.Abort();
                        }
                    }
                }
            }
        }





        /// <summary>
        /// Marks crossing points among the selected polylines. Each polyline is fenced along its
        /// own vertices to find candidates. Pairs are tested once, because handles of polylines
        /// already processed, including the current one, are kept in HANDLE and skipped as
        /// candidates.
        /// </summary>
        [CommandMethod("k166ru2433")]
        public void IdentificarCruzamentos()
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Editor ed = doc.Editor;
            Autodesk.AutoCAD.DatabaseServices.Database db = doc.Database;

            // Holds a key for every point already marked, built from the truncated X followed by
            // the truncated Y. A crossing at (1234.7, 56.2) gives 123456, so a later crossing with
            // the same integer parts is not marked again.
            List<string> coordenadas = new List<string>();

            Autodesk.AutoCAD.DatabaseServices.Transaction Tr = db.TransactionManager.StartTransaction();
            using (Tr)
            {
                try
                {

                    PromptSelectionOptions acSSPromptOptions = new PromptSelectionOptions();
                    Autodesk.AutoCAD.DatabaseServices.TypedValue[] acTypVal = new Autodesk.AutoCAD.DatabaseServices.TypedValue[1];
                    acTypVal.SetValue(new Autodesk.AutoCAD.DatabaseServices.TypedValue((int)Autodesk.AutoCAD.DatabaseServices.DxfCode.Start, "LWPOLYLINE"), 0);
                    Autodesk.AutoCAD.EditorInput.SelectionFilter acSelFtr = new Autodesk.AutoCAD.EditorInput.SelectionFilter(acTypVal);

                    acSSPrompt = ed.GetSelection(acSSPromptOptions, acSelFtr);
                    if (acSSPrompt.Status == PromptStatus.OK)
                    {


                        PromptKeywordOptions pKeyOpts = new PromptKeywordOptions("");
                        pKeyOpts.Message = "\nIdentificar cruzamentos entre objetos no mesmo layer? ";
                        pKeyOpts.Keywords.Add("Sim");
                        pKeyOpts.Keywords.Add("Não");
                        pKeyOpts.AllowNone = false;

                        PromptResult pKeyRes = doc.Editor.GetKeywords(pKeyOpts);
                        // Holds the chosen keyword. Only Sim lets polylines on the same layer be
                        // tested against each other; otherwise, only pairs on different layers are
                        // tested.
                        string mesmoLayer = pKeyRes.StringResult;

                        List<string> HANDLE = new List<string>();

                        SelectionSet acSSet = acSSPrompt.Value;

                        // A second instance of this form serves as a progress window. Maximum is
                        // Count minus 1, so the last index fills the bar.
                        PARALELISMO frm = new PARALELISMO();
                        frm.Show();
                        frm.andamento.Minimum = 0;
                        frm.andamento.Maximum = acSSet.Count - 1;
                        for (int i = 0; i < acSSet.Count; i++)
                        {
                            frm.andamento.Value = i;
                            frm.txtAndamento.Text = i.ToString("0") + " / " + acSSet.Count.ToString("0");
                            // Refresh repaints the label at once, because this loop keeps the
                            // thread busy and the form would otherwise not redraw until the loop
                            // ends.
                            frm.txtAndamento.Refresh();
                            Autodesk.AutoCAD.DatabaseServices.ObjectId objId = acSSet.GetObjectIds()[i];

                            Autodesk.AutoCAD.DatabaseServices.Polyline Poly = Tr.GetObject(objId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead) as Autodesk.AutoCAD.DatabaseServices.Polyline;
                            // The handle is recorded before the fence runs, so the polyline's own
                            // fence hit is skipped as already seen.
                            HANDLE.Add(Poly.Handle.Value.ToString());
                            if (Poly != null)
                            {
                                Point3dCollection coll = new Point3dCollection();
                                for (int ii = 0; ii < Poly.NumberOfVertices; ii++)
                                {
                                    coll.Add(Poly.GetPoint3dAt(ii));
                                }
                                // A fence needs at least two points, so a polyline with a single
                                // vertex is not searched.
                                if (coll.Count > 1)
                                {
                                    // The fence follows the straight legs between vertices,
                                    // without a closing segment or arc bulges, and it can also
                                    // return polylines outside the first selection. The exact
                                    // points still come from IntersectWith on the real geometry.
                                    PromptSelectionResult acFence = ed.SelectFence(coll, acSelFtr);

                                    if (acFence.Status == PromptStatus.OK)
                                    {
                                        SelectionSet acSetFence = acFence.Value;
                                        if (acSetFence is object)
                                        {
                                            for (int ii = 0; ii < acSetFence.Count; ii++)
                                            {

                                                Autodesk.AutoCAD.DatabaseServices.ObjectId objId2 = acSetFence.GetObjectIds()[ii];

                                                Autodesk.AutoCAD.DatabaseServices.Polyline Poly2 = Tr.GetObject(objId2, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead) as Autodesk.AutoCAD.DatabaseServices.Polyline;
                                                if (Poly2.Layer != Poly.Layer || mesmoLayer.ToUpper() == "SIM")
                                                {

                                                    string handle2 = Poly2.Handle.Value.ToString();
                                                    if (!HANDLE.Contains(handle2))
                                                    {
                                                        Point3dCollection cPts = new Point3dCollection();
                                                        // OnBothOperands keeps only points lying on both
                                                        // polylines, not on their extensions.
                                                        Poly.IntersectWith(Poly2, Autodesk.AutoCAD.DatabaseServices.Intersect.OnBothOperands, cPts, IntPtr.Zero, IntPtr.Zero);
                                                        foreach (Point3d cPt in cPts)
                                                        {
                                                            if (!coordenadas.Contains(Math.Truncate(cPt.X).ToString("0") + ";" + Math.Truncate(cPt.Y).ToString("0")))
                                                            {
                                                                // The key is added right after the point is created,
                                                                // so the same crossing found again from another pair
                                                                // is skipped. X and Y are kept apart by ";", so
                                                                // (12, 345) and (123, 45) are distinct crossings.
                                                                CriaPonto(cPt);
                                                                coordenadas.Add(Math.Truncate(cPt.X).ToString("0") + ";" + Math.Truncate(cPt.Y).ToString("0"));
                                                            }
                                                        }
                                                    }

                                                }
                                            }
                                        }
                                    }
                                    // PDMODE 35 draws points as a circle with an X. A negative
                                    // PDSIZE sizes them as a percentage of the viewport, here 10
                                    // percent, so the marks keep their screen size at any zoom.
                                    db.Pdmode = 35;
                                    db.Pdsize = -10;
                                }

                            }
                        }
                        frm.Close();


                    }


                    // A single commit keeps every marked point at once.
                    Tr.Commit();

                }
                catch (Autodesk.AutoCAD.Runtime.Exception e)
                {
                    // Only AutoCAD runtime exceptions are caught here. Any other exception leaves
                    // through the using block, which disposes the transaction without committing
                    // it.
                    MessageBox.Show(e.Message.ToString());
                    Tr.Abort();
                }
            }
        }

    }

}
