/*
 * Provides the field-planning drawing commands and a table helper. The row command loops. It reads
 * the row spacing and skip count from LISP variables, then takes a set of boundary polylines and a
 * set of guide polylines. For each guide that crosses a boundary, it draws the clipped guide plus
 * offsets on both sides until an offset misses the boundary, using DotSpatial for clipping and
 * XTEND to lengthen lines so they span the field. The layer command sums polyline lengths per
 * layer into static lists and opens the SOMALAY dialog, TabelaComprimentos writes such rows as a
 * table into model space, and the last command selects curves into acSSPrompt0 and opens VINHACA.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using DotSpatial.Topology;
using Autodesk.AutoCAD.Colors;

namespace MELROVAN
{
    public partial class PARALELISMO : System.Windows.Forms.Form
    {
        /// <summary>
        /// Runs until the user cancels. Each pass either draws rows for a new pair of selections
        /// or, when the boundary selection is not made, asks for a new spacing and starts again. A
        /// successful pass also loops back, so the command ends only when the boundary selection
        /// and then the spacing prompt are both cancelled.
        /// </summary>
        [CommandMethod("k07753751")]
        static public void Offset_Simetrico()
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Editor acEd = doc.Editor;
            Database db = doc.Database;
            // Read once per command run; every PULAORI-th offset row on each side is drawn with
            // the flag set.
            int PULAORI = Convert.ToInt32(doc.GetLispSymbol("PULAORI").ToString());
            while (true)
            {
                acEd.WriteMessage(AGK_Translation_Loader.I18n.TXT("@CPS_string1") + Convert.ToDouble(doc.GetLispSymbol("CAN_EIXOS").ToString()).ToString("0.00"));

                acEd.WriteMessage(AGK_Translation_Loader.I18n.TXT("@CPS_string2"));
                PromptSelectionOptions pPSO = new PromptSelectionOptions();
                // First filter: lightweight polylines whose DxfCode.Int16 group is 1 or 129. These
                // are the boundaries later held in ss.
                TypedValue[] typedValue = new TypedValue[7];
                typedValue.SetValue(new TypedValue((int)DxfCode.Operator, "<AND"), 0);
                typedValue.SetValue(new TypedValue((int)DxfCode.Start, "LWPOLYLINE"), 1);
                typedValue.SetValue(new TypedValue((int)DxfCode.Operator, "<OR"), 2);
                typedValue.SetValue(new TypedValue((int)DxfCode.Int16, 1), 3);
                typedValue.SetValue(new TypedValue((int)DxfCode.Int16, 129), 4);
                typedValue.SetValue(new TypedValue((int)DxfCode.Operator, "OR>"), 5);
                typedValue.SetValue(new TypedValue((int)DxfCode.Operator, "AND>"), 6);
                SelectionFilter acSF = new SelectionFilter(typedValue);
                // The result goes into the shared field acSSPrompt. Its value is copied to ss
                // before the second prompt overwrites the field.
                acSSPrompt = acEd.GetSelection(pPSO, acSF);
                
                if (acSSPrompt.Status == Autodesk.AutoCAD.EditorInput.PromptStatus.OK)
                {
                    // Reread here so a spacing entered at the prompt on an earlier pass takes
                    // effect. distancia changes sign during row generation and is restored after
                    // each guide and boundary pair.
                    double distancia = Convert.ToDouble(doc.GetLispSymbol("CAN_EIXOS"));
                    SelectionSet ss = acSSPrompt.Value;
                    Transaction acTrans = db.TransactionManager.StartTransaction();
                    using (acTrans)
                    {
                        try
                        {

                            acEd.WriteMessage(AGK_Translation_Loader.I18n.TXT("@CPS_string3"));
                            // Second filter: polylines whose DxfCode.Int16 group is 0 or 128.
                            // These are the guides that rows are offset from.
                            TypedValue[] typedValue2 = new TypedValue[7];
                            typedValue2.SetValue(new TypedValue((int)DxfCode.Operator, "<AND"), 0);
                            typedValue2.SetValue(new TypedValue((int)DxfCode.Start, "LWPOLYLINE"), 1);
                            typedValue2.SetValue(new TypedValue((int)DxfCode.Operator, "<OR"), 2);
                            typedValue2.SetValue(new TypedValue((int)DxfCode.Int16, 0), 3);
                            typedValue2.SetValue(new TypedValue((int)DxfCode.Int16, 128), 4);
                            typedValue2.SetValue(new TypedValue((int)DxfCode.Operator, "OR>"), 5);
                            typedValue2.SetValue(new TypedValue((int)DxfCode.Operator, "AND>"), 6);
                            SelectionFilter acSFP = new SelectionFilter(typedValue2);
                            acSSPrompt = acEd.GetSelection(pPSO, acSFP);
                            Cursor.Current = Cursors.WaitCursor;
                            if (acSSPrompt.Status == Autodesk.AutoCAD.EditorInput.PromptStatus.OK)
                            {
                                SelectionSet acSSetP = acSSPrompt.Value;
                                // delta is the current offset distance. It starts one spacing away
                                // so the first offset row does not repeat the guide itself.
                                double delta = distancia;
                                // Each guide is tested against every boundary, so one guide can
                                // fill several fields.
                                for (int i = 0; i < acSSetP.Count; i++)
                                {
                                    Autodesk.AutoCAD.DatabaseServices.ObjectId acObjIdP = acSSetP.GetObjectIds()[i];
                                    Autodesk.AutoCAD.DatabaseServices.Polyline p = acTrans.GetObject(acObjIdP, OpenMode.ForWrite) as Autodesk.AutoCAD.DatabaseServices.Polyline;
                                    // Both curves are set to elevation 0 so IntersectWith compares
                                    // them in one plane. The change is written back when the
                                    // transaction commits.
                                    p.Elevation = 0;
                                    for (int j = 0; j < ss.Count; j++)
                                    {
                                        Autodesk.AutoCAD.DatabaseServices.ObjectId acObjId = ss.GetObjectIds()[j];
                                        Autodesk.AutoCAD.DatabaseServices.Polyline l = acTrans.GetObject(acObjId, OpenMode.ForWrite) as Autodesk.AutoCAD.DatabaseServices.Polyline;
                                        l.Elevation = 0;
                                        if (l != null)
                                        {
                                            Autodesk.AutoCAD.Geometry.Point3dCollection varReturn = new Autodesk.AutoCAD.Geometry.Point3dCollection();
                                            p.IntersectWith(l, Intersect.OnBothOperands, varReturn, new IntPtr(0), new IntPtr(0));
                                            // Needs at least two crossing points between guide and
                                            // boundary, so a guide that only touches a field or
                                            // ends inside it is skipped.
                                            if (varReturn.Count > 1)
                                            {

                                                string layer = l.Layer;
                                                // The ring uses only vertex positions, so bulged arc
                                                // segments become straight chords. The start point
                                                // is appended again because a LinearRing must be
                                                // closed.
                                                List<Coordinate> polcoords = new List<Coordinate>();
                                                for (int v = 0; v < l.NumberOfVertices; v++)
                                                    polcoords.Add(new Coordinate(l.GetPoint2dAt(v).X, l.GetPoint2dAt(v).Y));

                                                polcoords.Add(new Coordinate(l.StartPoint.X, l.StartPoint.Y));

                                                DotSpatial.Topology.Polygon pol = new DotSpatial.Topology.Polygon(new DotSpatial.Topology.LinearRing(polcoords.ToArray()));

                                                List<Coordinate> plangeometry = new List<Coordinate>();
                                                for (int v = 0; v < p.NumberOfVertices; v++)
                                                    plangeometry.Add(new Coordinate(p.GetPoint2dAt(v).X, p.GetPoint2dAt(v).Y));

                                                // XTEND changes the list in place and returns it, so
                                                // plangeometry now has two more points. The 1-unit
                                                // extension lets a guide that ends exactly on the
                                                // boundary still count as crossing.
                                                plangeometry = XTEND(plangeometry, 1);
                                                DotSpatial.Topology.LineString pList = new DotSpatial.Topology.LineString(plangeometry.ToArray());

                                                if (pol.Crosses(pList))
                                                {
                                                    // Extends the already extended list by 1000 more
                                                    // units at each end, so the clipped piece runs edge
                                                    // to edge of the field even when the drawn guide is
                                                    // shorter.
                                                    plangeometry = XTEND(plangeometry, 1000);
                                                    pList = new DotSpatial.Topology.LineString(plangeometry.ToArray());

                                                    IGeometry geoemtry = pol.Intersection(pList);

                                                    if (geoemtry != null)
                                                    {
                                                        // A concave field can cut the line into several
                                                        // pieces, and each piece becomes its own polyline.
                                                        // The guide row itself is always drawn with the flag
                                                        // true.
                                                        for (int a = 0; a < geoemtry.NumGeometries; a++)
                                                        {
                                                            IList<Coordinate> crd = geoemtry.GetGeometryN(a).Coordinates;

                                                            Point2dCollection pll = new Point2dCollection();

                                                            foreach (Coordinate cord in crd)
                                                            {
                                                                pll.Add(new Point2d(cord.X, cord.Y));
                                                            }

                                                            // Pieces go to the layer named by the LISP variable
                                                            // NOM_LAY_PLANTIO, and the last argument carries the
                                                            // row flag.
                                                            CriaPlineLayerLw(pll, doc.GetLispSymbol("NOM_LAY_PLANTIO").ToString(), false, true);

                                                        }
                                                    }

                                                    // Two passes: u = 0 offsets to one side with
                                                    // positive distances, and u = 1 offsets to the other
                                                    // side with negative ones.
                                                    for (int u = 0; u < 2; u++)
                                                    {

                                                        // numentity counts rows outward from the guide on
                                                        // this side. With PULAORI = 5, rows 5, 10 and 15 get
                                                        // bb true and all others false.
                                                        int numentity = 1;
                                                        bool next = true;

                                                        while (next)
                                                        {
                                                            bool bb = false;
                                                            int rem = 1;
                                                            if (PULAORI != 0) System.Math.DivRem(numentity, PULAORI, out rem);
                                                            if (rem == 0) { bb = true; }

                                                            // Offsets are always taken from the original guide p
                                                            // with a growing delta, not from the previous
                                                            // offset, so spacing errors do not build up row by
                                                            // row.
                                                            DBObjectCollection olines = p.GetOffsetCurves(delta);

                                                            // next is set by the last curve in olines. The side
                                                            // stops at the first offset that, even after
                                                            // extension, no longer meets the boundary.
                                                            next = false;

                                                            foreach (Autodesk.AutoCAD.DatabaseServices.DBObject obj in olines)
                                                            {

                                                                plangeometry = new List<Coordinate>();
                                                                Autodesk.AutoCAD.DatabaseServices.Polyline polyline = obj as Autodesk.AutoCAD.DatabaseServices.Polyline;
                                                                for (int v = 0; v < polyline.NumberOfVertices; v++)
                                                                    plangeometry.Add(new Coordinate(polyline.GetPoint2dAt(v).X, polyline.GetPoint2dAt(v).Y));

                                                                plangeometry = XTEND(plangeometry, 1000);
                                                                pList = new DotSpatial.Topology.LineString(plangeometry.ToArray());

                                                                // Intersects rather than Crosses is used here, so an
                                                                // offset that only touches the boundary still
                                                                // produces a row.
                                                                if (pol.Intersects(pList))
                                                                {

                                                                    next = true;
                                                                    geoemtry = pol.Intersection(pList);

                                                                    if (geoemtry != null)
                                                                    {
                                                                        for (int a = 0; a < geoemtry.NumGeometries; a++)
                                                                        {
                                                                            IList<Coordinate> crd = geoemtry.GetGeometryN(a).Coordinates;

                                                                            Point2dCollection pll = new Point2dCollection();

                                                                            foreach (Coordinate cord in crd)
                                                                            {
                                                                                pll.Add(new Point2d(cord.X, cord.Y));
                                                                            }
                                                                            CriaPlineLayerLw(pll, doc.GetLispSymbol("NOM_LAY_PLANTIO").ToString(), false, bb);
                                                                        }
                                                                    }
                                                                }
                                                                else
                                                                {

                                                                    next = false;
                                                                }
                                                            }

                                                            foreach (Autodesk.AutoCAD.DatabaseServices.DBObject obj in olines)
                                                                obj.Dispose();

                                                            // With a spacing of 3, delta on the first side goes
                                                            // 3, 6, 9 and so on.
                                                            delta = delta + distancia;
                                                            numentity = numentity + 1;
                                                        }

                                                        // After the first side, distancia and delta become
                                                        // -3, so the second side runs -3, -6, -9. The second
                                                        // negation returns both to 3, ready for the next
                                                        // guide and boundary pair.
                                                        distancia = -distancia;
                                                        delta = distancia;

                                                    }
                                                }
                                            }
                                        }

                                    }

                                }

                            }
                            // Commit saves the elevation changes and whatever was drawn in this
                            // transaction. Any exception instead shows a message and aborts the
                            // whole transaction.
                            Cursor.Current = Cursors.Default;
                            acTrans.Commit();
                        }
                        catch
                        {
                            MessageBox.Show("Error");
                            acTrans.Abort();
                        }
                    }

                }
                else
                {
                    // Reached when the boundary selection is cancelled or empty. The spacing must
                    // be positive, and the current CAN_EIXOS value is offered as the default.
                    // Cancelling here ends the command.
                    PromptDoubleOptions ppo = new PromptDoubleOptions(AGK_Translation_Loader.I18n.TXT("@CPS_string4"));
                    ppo.DefaultValue = Convert.ToDouble(doc.GetLispSymbol("CAN_EIXOS"));
                    ppo.UseDefaultValue = true;
                    ppo.AllowNegative = false;
                    ppo.AllowZero = false;
                    PromptDoubleResult result = acEd.GetDouble(ppo);
                    if (result.Status == PromptStatus.OK)
                    {
                        doc.SetLispSymbol("CAN_EIXOS", result.Value);
                        continue;
                    }
                    break;
                }
            }
        }
        /// <summary>
        /// Lengthens a coordinate list at both ends by DELTA along its first and last segments and
        /// returns the same list instance. startbearing points from the second coordinate to the
        /// first: for (0,0),(10,0) it is atan2(0,-10) = π, pointing away from the line. endbearing
        /// likewise points past the last coordinate. At least two coordinates are required.
        /// </summary>
        static public List<Coordinate> XTEND(List<Coordinate> COORDS, double DELTA)
        {

            var coordinateList = COORDS;
            var startbearing = Math.Atan2(COORDS[0].Y - COORDS[1].Y, COORDS[0].X - COORDS[1].X);
            var endbearing = Math.Atan2(COORDS.Last().Y - COORDS[COORDS.Count - 2].Y, COORDS.Last().X - COORDS[COORDS.Count - 2].X);

            var newStart = PolarPT(COORDS[0], startbearing, DELTA);

            var newEnd = PolarPT(COORDS.Last<Coordinate>(), endbearing, DELTA);

            // Reverse, add, reverse puts newStart at the front, and newEnd then goes at the back,
            // so n points become n + 2.
            coordinateList.Reverse();
            coordinateList.Add(newStart);
            coordinateList.Reverse();
            coordinateList.Add(newEnd);
            return coordinateList;

        }
        /// <summary>
        /// Groups the picked polylines by layer name, trimmed of spaces and upper-cased, into four
        /// parallel static lists with the same index: name, count, total length and mean length.
        /// For example, lengths 10 and 20 on layers " Rua" and "RUA" share the key RUA, giving
        /// count 2, total 30 and mean 15.
        /// </summary>
        [CommandMethod("K5147")]
        static public void somalayers()
        {
            Document acDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Editor acEd = acDoc.Editor;
            Database acCurDb = acDoc.Database;


            TypedValue[] typedValue = new TypedValue[1];
            typedValue.SetValue(new TypedValue((int)DxfCode.Start, "LWPOLYLINE"), 0);
            SelectionFilter acSF = new SelectionFilter(typedValue);
            acSSPrompt = acEd.GetSelection();
            if (acSSPrompt.Status == Autodesk.AutoCAD.EditorInput.PromptStatus.OK)
            {
                // The lists are replaced only after a selection is made, so results from an
                // earlier run stay in the fields until then.
                LLAY = new List<string>();
                LQTD = new List<double>();
                LCMP = new List<double>();
                LMED = new List<double>();

                SelectionSet acSSetP = acSSPrompt.Value;

                Transaction acTrans = acCurDb.TransactionManager.StartTransaction();
                using (acTrans)
                {
                    try
                    {
                        for (int i = 0; i < acSSetP.Count; i++)
                        {
                            Autodesk.AutoCAD.DatabaseServices.ObjectId acObjIdP = acSSetP.GetObjectIds()[i];
                            Autodesk.AutoCAD.DatabaseServices.Polyline polyline = 
                                acTrans.GetObject(acObjIdP, OpenMode.ForRead) as Autodesk.AutoCAD.DatabaseServices.Polyline;
                            // Picked objects that are not polylines fail the as-cast and are
                            // skipped here.
                            if (polyline != null)
                            {
                                string layer = polyline.Layer;
                                double length = polyline.Length;

                                if (!LLAY.Contains(layer.Trim(' ').ToUpper()))
                                {
                                    LLAY.Add(layer.Trim(' ').ToUpper());
                                    LCMP.Add(length);
                                    LQTD.Add(1);
                                    LMED.Add(length);
                                }
                                else
                                {
                                    int indx = LLAY.IndexOf(layer.Trim(' ').ToUpper());
                                    LCMP[indx] = LCMP[indx] + length;
                                    LQTD[indx] = LQTD[indx] + 1;
                                    // The mean is recomputed from the running total and count
                                    // after every addition.
                                    LMED[indx] = LCMP[indx] / LQTD[indx];
                                }
                            }

                        }

                        // The transaction only reads. Only AutoCAD runtime exceptions are caught
                        // and shown; other exception types pass out of the command.
                        acTrans.Commit();
                    }
                    catch (Autodesk.AutoCAD.Runtime.Exception ex)
                    {
                        MessageBox.Show(ex.Message.ToString());
                        acTrans.Abort();
                    }
                }
                // The dialog opens only when at least one polyline was counted, and only after the
                // transaction has ended.
                if (LLAY.Count > 0)
                {
                    Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(new SOMALAY());
                }
                
            }
            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Each inner list holds four strings in column order: layer name, quantity, total and
        /// mean, written as given with no formatting here. Row 0 holds the title, row 1 the
        /// headings and data start at row 2, so three layers give a five-row table.
        /// </summary>
        static public void TabelaComprimentos(List<List<string>> LLAY)
        {

            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;

            PromptPointOptions pPtOpts = new PromptPointOptions("");

            pPtOpts.Message = "\nIndique o ponto de inserção: ";

            PromptPointResult pPtRes;
            pPtRes = doc.Editor.GetPoint(pPtOpts);

            // Nothing is created when the point prompt is cancelled.
            if (pPtRes.Status == PromptStatus.OK)
            {
                using (Autodesk.AutoCAD.DatabaseServices.Table table = new Autodesk.AutoCAD.DatabaseServices.Table())
                {

                    table.TableStyle = db.Tablestyle;
                    table.Layer = "0";
                    table.Color = Autodesk.AutoCAD.Colors.Color.FromColorIndex(ColorMethod.ByAci, 7);
                    // The two extra rows are for the title and the headings.
                    table.NumRows = (LLAY.Count + 2);
                    table.NumColumns = 4;
                    table.SetRowHeight(4.0);
                    table.SetColumnWidth(15.0);
                    table.Position = pPtRes.Value;

                    // These per-column widths override the uniform width set above, giving 125
                    // units across.
                    table.Columns[0].Width = 60;
                    table.Columns[1].Width = 15;
                    table.Columns[2].Width = 25;
                    table.Columns[3].Width = 25;

                    table.SetTextHeight(0, 0, 2.0);
                    table.SetTextString(0, 0, "COMPRIMENTOS POR LAYER");
                    table.SetAlignment(0, 0, CellAlignment.MiddleCenter);

                    table.SetTextHeight(1, 0, 2.0);
                    table.SetTextString(1, 0, "NOME DO LAYER");
                    table.SetAlignment(1, 0, CellAlignment.MiddleLeft);

                    table.SetTextHeight(1, 1, 2.0);
                    table.SetTextString(1, 1, "QTD");
                    table.SetAlignment(1, 1, CellAlignment.MiddleCenter);

                    table.SetTextHeight(1, 2, 2.0);
                    table.SetTextString(1, 2, "TOTAL (m)");
                    table.SetAlignment(1, 2, CellAlignment.MiddleCenter);

                    table.SetTextHeight(1, 3, 2.0);
                    table.SetTextString(1, 3, "MÉDIA (m)");
                    table.SetAlignment(1, 3, CellAlignment.MiddleCenter);

                    for (int i = 0; i < LLAY.Count; i++)
                    {
                        table.SetTextHeight(i + 2, 0, 2.0);
                        table.SetTextString((i + 2), 0, LLAY[i][0]);
                        table.SetAlignment((i + 2), 0, CellAlignment.MiddleLeft);

                        table.SetTextHeight((i + 2), 1, 2.0);
                        table.SetTextString((i + 2), 1, LLAY[i][1]);
                        table.SetAlignment((i + 2), 1, CellAlignment.MiddleCenter);

                        table.SetTextHeight((i + 2), 2, 2.0);
                        table.SetTextString((i + 2), 2, LLAY[i][2]);
                        table.SetAlignment((i + 2), 2, CellAlignment.MiddleCenter);

                        table.SetTextHeight((i + 2), 3, 2.0);
                        table.SetTextString((i + 2), 3, LLAY[i][3]);
                        table.SetAlignment((i + 2), 3, CellAlignment.MiddleCenter);
                    }
                    // Called after every cell is filled and before the table is added to the
                    // drawing, so the layout reflects the final contents.
                    table.GenerateLayout();

                    Autodesk.AutoCAD.DatabaseServices.Transaction acTrans = doc.TransactionManager.StartTransaction();
                    using (acTrans)
                    {
                        Autodesk.AutoCAD.DatabaseServices.BlockTable acBlkTbl;
                        acBlkTbl = acTrans.GetObject(doc.Database.BlockTableId, OpenMode.ForRead) as Autodesk.AutoCAD.DatabaseServices.BlockTable;

                        // Open the Block Table Record Model space for write
                        Autodesk.AutoCAD.DatabaseServices.BlockTableRecord acBlkTblRec;
                        // The table is appended to model space and registered with the
                        // transaction. Without AddNewlyCreatedDBObject the commit would not keep
                        // it.
                        acBlkTblRec = acTrans.GetObject(acBlkTbl[BlockTableRecord.ModelSpace],
                                                        OpenMode.ForWrite) as BlockTableRecord;
                        acBlkTblRec.AppendEntity(table);
                        acTrans.AddNewlyCreatedDBObject(table, true);

                        acTrans.Commit();
                    }
                }
            }

        }

        /// <summary>
        /// Selects lightweight polylines on either layer named by NOM_LAY_PLANTIO or
        /// NOM_LAY_MATACAO whose DxfCode.Int16 group is 128 or 0. The selection is kept in
        /// acSSPrompt0, and VINHACA opens modeless, so the drawing stays usable while it is open.
        /// Cancelling the selection opens nothing.
        /// </summary>
        [CommandMethod("K51N4464")]
        public void tela_vinhaca()
        {
            Document acDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Editor acEd = acDoc.Editor;
            Database acCurDb = acDoc.Database;

            PromptSelectionOptions pso = new PromptSelectionOptions();
            pso.MessageForAdding = "\nSelecione as Curvas: ";

            TypedValue[] typedValue = new TypedValue[11];
            typedValue.SetValue(new TypedValue((int)DxfCode.Operator, "<AND"), 0);
            typedValue.SetValue(new TypedValue((int)DxfCode.Start, "LWPOLYLINE"), 1);
            typedValue.SetValue(new TypedValue((int)DxfCode.Operator, "<OR"), 2);
            typedValue.SetValue(new TypedValue((int)DxfCode.LayerName, acDoc.GetLispSymbol("NOM_LAY_PLANTIO").ToString()), 3);
            typedValue.SetValue(new TypedValue((int)DxfCode.LayerName, acDoc.GetLispSymbol("NOM_LAY_MATACAO").ToString()), 4);
            typedValue.SetValue(new TypedValue((int)DxfCode.Operator, "OR>"), 5);
            typedValue.SetValue(new TypedValue((int)DxfCode.Operator, "<OR"), 6);
            typedValue.SetValue(new TypedValue((int)DxfCode.Int16, 128), 7);
            typedValue.SetValue(new TypedValue((int)DxfCode.Int16, 0), 8);
            typedValue.SetValue(new TypedValue((int)DxfCode.Operator, "OR>"), 9);
            typedValue.SetValue(new TypedValue((int)DxfCode.Operator, "AND>"), 10);

            SelectionFilter acSF = new SelectionFilter(typedValue);
            acSSPrompt0 = acEd.GetSelection(pso, acSF);
            if (acSSPrompt0.Status == Autodesk.AutoCAD.EditorInput.PromptStatus.OK)
            {
                Autodesk.AutoCAD.ApplicationServices.Application.ShowModelessDialog(new VINHACA());
            }
        }

    }
}
