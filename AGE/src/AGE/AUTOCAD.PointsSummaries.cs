using AGK_Translation_Loader;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using NetTopologySuite.Geometries;
using System;
using System.Collections.Generic;
using System.Linq;
using static AGE.SYNOREL;

namespace AGE
{
    public partial class AUTOCAD
    {
        /// <summary>
        /// Joins picked points into polylines, starting a new line wherever the gap between
        /// consecutive points reaches the maximum distance.
        /// </summary>
        [CommandMethod("aeLGP")]
        public static void LGP()
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            List<List<double>> lglPointsName = new List<List<double>>();

            TypedValue[] oType = new TypedValue[] { new TypedValue((int)DxfCode.Start, "POINT") };
            SelectionFilter filtro = new SelectionFilter(oType);

            var pPSO = new PromptSelectionOptions();
            pPSO.MessageForAdding = "Select Points:";
            pPSO.AllowDuplicates = false;


            PromptSelectionResult pSR = ed.GetSelection(pPSO, filtro);
            if (pSR.Status == PromptStatus.Cancel) return;
            if (pSR.Status == PromptStatus.Error) return;
            SelectionSet selSet = pSR.Value;

            int Qt = selSet.Count;

            ObjectId[] selObjIds = selSet.GetObjectIds();

            PromptDistanceOptions pPRDO = new PromptDistanceOptions("\nDistância Máxima: ");

            // Define some more PromptDistanceOptions properties:
            pPRDO.AllowNegative = false;    // Nao permite valores negativos 
            // Together with AllowZero and AllowNegative, this makes the limit always a positive
            // distance.
            pPRDO.AllowNone = false;      // Valor nulo rejeitado
            pPRDO.AllowZero = false;     // Valor Zero rejeitado 
            pPRDO.AllowArbitraryInput = true;    // Numeros Decimais ou Inteiros
            pPRDO.DefaultValue = 20;

            PromptDoubleResult pDbRes = doc.Editor.GetDistance(pPRDO);
            if (pDbRes.Status == PromptStatus.Cancel) return;
            if (pDbRes.Status == PromptStatus.Error) return;

            double Distancia = pDbRes.Value;


            Transaction trans = db.TransactionManager.StartTransaction();
            using (trans)
            {


                List<Coordinate> points = new List<Coordinate>();
                DBPoint Obj;
                for (int i = 0; i < Qt; i++)
                {
                    Obj = (DBPoint)trans.GetObject(selObjIds[i], OpenMode.ForRead);

                    Coordinate PT = new Coordinate(Obj.Position.X, Obj.Position.Y);
                    points.Add(PT);
                }
                List<Coordinate> Sorted = PROGRESS.SortByDistance(points);

                List<Coordinate> PLPoins = new List<Coordinate>();
                PLPoins.Add(Sorted[0]);


                for (int i = 1; i < Sorted.Count; i++)
                {
                    // Points closer than 0.01 to the previous sorted point are skipped as
                    // duplicates. The test is against the previous sorted point, not the last
                    // vertex kept.
                    if (Sorted[i - 1].Distance(Sorted[i]) > 0.01)
                    {
                        // A gap equal to or above the limit ends the current line and starts a new
                        // one at this point.
                        if (Sorted[i - 1].Distance(Sorted[i]) < Distancia)
                        {
                            PLPoins.Add(Sorted[i]);
                        }
                        else
                        {
                            // A run is drawn only with at least two vertices, so a point isolated
                            // by gaps on both sides is dropped. Example with a limit of 20 and
                            // gaps 5, 30, 8 between A, B, C, D: lines A-B and C-D.
                            if (PLPoins.Count > 1) CriaPlineLayer(PLPoins, "0");
                            PLPoins = new List<Coordinate>();
                            PLPoins.Add(Sorted[i]);
                        }
                    }
                }
                // Flushes the last run, which the loop never closes.
                if (PLPoins.Count > 1) CriaPlineLayer(PLPoins, "0");
                trans.Commit();
            }
        }


        [CommandMethod("aePTG")]
        public void aePTG()
        {
            // The layer is created before selection, so it exists even if the command is
            // cancelled.
            Cria_Layer(LAY_FIELDS, RGB_FIELDS);

            Document doc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            List<Coordinate> coordTruck = new List<Coordinate>();

            TypedValue[] oType = new TypedValue[] { new TypedValue((int)DxfCode.Start, "POINT") };

            SelectionFilter filtro = new SelectionFilter(oType);

            var pPSO = new PromptSelectionOptions();
            pPSO.MessageForAdding = "Select Points:";
            pPSO.AllowDuplicates = false;


            PromptSelectionResult pSR = ed.GetSelection(pPSO, filtro);
            if (pSR.Status == PromptStatus.OK)
            {
                SelectionSet selSet = pSR.Value;

                ObjectId[] selObjIds = selSet.GetObjectIds();

                Transaction trans = db.TransactionManager.StartTransaction();
                using (trans)
                {
                    try
                    {
                        PromptDistanceOptions ptDoubleOp = new PromptDistanceOptions("\nTamanho da quadrícula: ");
                        ptDoubleOp.DefaultValue = 10;
                        // Pressing Enter accepts the default size of 10.
                        ptDoubleOp.UseDefaultValue = true;

                        PromptDoubleResult dbResult = ed.GetDistance(ptDoubleOp);
                        // Returning here disposes the transaction without a commit, so nothing is
                        // written.
                        if (dbResult.Status != PromptStatus.OK) return;


                        double gridSize = dbResult.Value;

                        for (int i = 0; i < selSet.Count; i++)
                        {
                            DBPoint Obj = (DBPoint)trans.GetObject(selObjIds[i], OpenMode.ForRead);

                            coordTruck.Add(new Coordinate(Obj.Position.X, Obj.Position.Y));

                        }
                        List<Coordinate> limits = SYNOREL.AGE_BOUNDARY(coordTruck);
                        List<List<Coordinate>> grids = SYNOREL.AGE_POLYGON_GRID(limits, gridSize);
                        foreach (List<Coordinate> item in grids)
                        {
                            CriaPlineLayer(item, "0",0,true,0);
                        }

                        trans.Commit();
                    }
                    catch
                    {
                        // Any failure discards the whole grid; no partial grid is left.
                        trans.Abort();
                    }
                }
            }

        }

        /// <summary>
        /// Replaces the selected points with one sample per grid cell within their boundary,
        /// keeping Z.
        /// </summary>
        [CommandMethod("aeSMG")]
        public void aeSMG()
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            List<Coordinate> coordTruck = new List<Coordinate>();
            List<CoordinateZ> coordTruckZ = new List<CoordinateZ>();
            TypedValue[] oType = new TypedValue[] { new TypedValue((int)DxfCode.Start, "POINT") };
            SelectionFilter filtro = new SelectionFilter(oType);

            var pPSO = new PromptSelectionOptions();
            pPSO.MessageForAdding = "Select Points:";
            pPSO.AllowDuplicates = false;

            PromptSelectionResult pSR = ed.GetSelection(pPSO, filtro);
            if (pSR.Status == PromptStatus.OK)
            {
                SelectionSet selSet = pSR.Value;
                ObjectId[] selObjIds = selSet.GetObjectIds();

                Transaction trans = db.TransactionManager.StartTransaction();
                using (trans)
                {
                    try
                    {
                        PromptDistanceOptions ptDoubleOp = new PromptDistanceOptions("\nTamanho da quadrícula: ");
                        ptDoubleOp.DefaultValue = 10;
                        ptDoubleOp.UseDefaultValue = true;

                        PromptDoubleResult dbResult = ed.GetDistance(ptDoubleOp);
                        if (dbResult.Status != PromptStatus.OK) return;

                        double gridSize = dbResult.Value;
                        for (int i = 0; i < selSet.Count; i++)
                        {
                            // Opened for write because the point is erased below.
                            DBPoint Obj = (DBPoint)trans.GetObject(selObjIds[i], OpenMode.ForWrite);
                            coordTruck.Add(new Coordinate(Obj.Position.X, Obj.Position.Y));
                            // Z is kept separately because the boundary below is built from 2D
                            // coordinates only.
                            coordTruckZ.Add(new CoordinateZ(Obj.Position.X, Obj.Position.Y, Obj.Position.Z));
                            // Originals are erased in the same transaction as the new samples, so
                            // an abort restores them.
                            Obj.Erase();
                        }
                        List<Coordinate> limits = SYNOREL.AGE_BOUNDARY(coordTruck);
                        List<CoordinateZ> grids = SYNOREL.AGE_SAMPLES_BYGRID(limits, coordTruckZ, gridSize);

                        foreach (Coordinate item in grids)
                        {
                            // Z is read from the stored CoordinateZ, so sample heights are kept.
                            CriaPonto(new Point3d(item.X, item.Y, item.Z));
                        }

                        trans.Commit();
                    }
                    catch
                    {
                        trans.Abort();
                    }
                }
            }

        }

        /// <summary>
        /// Labels a picked point with its projected and geographic coordinates, with the geographic
        /// pair in decimal and DMS form.
        /// </summary>
        [Autodesk.AutoCAD.Runtime.CommandMethod("GOPTO")]
        public void aePT()
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            PromptPointOptions ptPointOp = new PromptPointOptions("");
            ptPointOp.Message = I18n.TXT("@SYNOREL_041");
            ptPointOp.AllowNone = true;
            PromptPointResult dbResult = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Editor.GetPoint(ptPointOp);



            if (dbResult.Status == PromptStatus.OK)
            {
                Point3d PT = dbResult.Value;
                List<Coordinate> LLPT = SYNOREL.AGE_GET_LL(new List<Coordinate> { new Coordinate(PT.X, PT.Y) }, Convert.ToInt32(COORDINATES.AE_EPSG_CODE));
                List<string> LSTR = new List<string>();
                LSTR.Add(PT.X.ToString("0.00") + " , " + PT.Y.ToString("0.00"));
                // Y is printed before X, seven decimals for the geographic pair and two for the
                // projected one.
                LSTR.Add(LLPT[0].Y.ToString("0.0000000") + " , " + LLPT[0].X.ToString("0.0000000"));
                LSTR.Add(SYNOREL.AGE_DECIMAL_DMS(LLPT[0].Y) + " , " + SYNOREL.AGE_DECIMAL_DMS(LLPT[0].X));
                // The point is placed before the table is requested, so it stays even if placement
                // is cancelled.
                CriaPonto(PT);
                InserirResumoCoordenada(LSTR, PT);
            }

        }

        /// <summary>
        /// Expects LSTR to hold at least three lines; row 0 is the title and rows 1 to 3 show
        /// LSTR[0] to LSTR[2].
        /// </summary>
        public static void InserirResumoCoordenada(List<string> LSTR , Point3d PT)
        {



            Document doc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;


            PromptPointResult PPR = ed.GetPoint(I18n.TXT("@GOFARM_string12"));

            // Cancelling placement leaves no table and no connecting line.
            if (PPR.Status != PromptStatus.OK)
            {
                return;
            }
            // The table is built outside any transaction and becomes part of the drawing only when
            // appended below.
            Table tb = new Table();
            tb.TableStyle = db.Tablestyle;
            tb.NumRows = 4;
            tb.NumColumns = 1;
            tb.SetRowHeight(3);
            tb.Color = Autodesk.AutoCAD.Colors.Color.FromRgb(255, 255, 255);
            tb.SetColumnWidth(0, 20);
            tb.Position = PPR.Value;
            tb.SetTextHeight(0, 0, 1);
            tb.SetAlignment(0, 0, CellAlignment.MiddleCenter);
            tb.SetTextString(0, 0, I18n.TXT("@SYNOREL_042"));


            tb.SetAlignment(1, 0, CellAlignment.MiddleCenter);
            tb.SetTextHeight(1, 0, 1);
            tb.SetTextString(1, 0, LSTR[0]);

            tb.SetAlignment(2, 0, CellAlignment.MiddleCenter);
            tb.SetTextHeight(2, 0, 1);
            tb.SetTextString(2, 0, LSTR[1]);

            tb.SetAlignment(3, 0, CellAlignment.MiddleCenter);
            tb.SetTextHeight(3, 0, 1);
            tb.SetTextString(3, 0, LSTR[2]);

            tb.GenerateLayout();

            // Draws a two-vertex line from the labelled point to the table insertion point.
            List<Coordinate> PT1 = new List<Coordinate>();
            PT1.Add(new Coordinate(PT.X, PT.Y));
            PT1.Add(new Coordinate(PPR.Value.X, PPR.Value.Y));
            CriaPlineLayer(PT1, "0");

            Transaction trans = doc.TransactionManager.StartTransaction();
            using (trans)
            {
                BlockTable bt = trans.GetObject(doc.Database.BlockTableId, OpenMode.ForRead) as BlockTable;
                BlockTableRecord btr = trans.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
                btr.AppendEntity(tb);
                trans.AddNewlyCreatedDBObject(tb, true);
                trans.Commit();
            }
        }
        /// <summary>
        /// Sums the area of selected closed lightweight polylines and places the total in hectares
        /// as a table.
        /// </summary>
        [CommandMethod("GOSUM")]
        public void aeSUM()
        {
            var doc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;

            // --- BLOQUEIA O DOCUMENTO PARA IMPEDIR PUSH DENTRO DE UNDO / TRANSACAO ----------------
            using (var docLock = doc.LockDocument())
            {

                var ed = doc.Editor;
                var db = doc.Database;



                // 1) Filtrar apenas POLYLINHAS fechadas
                ed.WriteMessage(I18n.TXT("@SYNOREL_039"));
                TypedValue[] oType = new TypedValue[] {
                new TypedValue((int)DxfCode.Start, "LWPOLYLINE"),
                new TypedValue((int)DxfCode.Operator, "<OR"),
                new TypedValue((int)DxfCode.PolylineFlag, 1),
                new TypedValue((int)DxfCode.PolylineFlag, 129),
                new TypedValue((int)DxfCode.Operator, "OR>")
                };
                SelectionFilter filtro = new SelectionFilter(oType);
                PromptSelectionResult pSR = ed.GetSelection(filtro);
                if (pSR.Status != PromptStatus.OK)
                    return;

                SelectionSet selSet = pSR.Value;
                // The table is added inside this transaction. If this transaction aborts, the
                // table added by the inner commit is rolled back too.
                var trans = db.TransactionManager.StartTransaction();
                using (trans)
                {
                    try
                    {
                        List<List<Coordinate>> plinhas = new List<List<Coordinate>>();
                        for (int i = 0; i < selSet.Count; i++)
                        {
                            // 4) Obter a ObjectId, converte para Polyline (pode ser LWPolyline em 2D)
                            ObjectId objId = selSet.GetObjectIds()[i];
                            DBObject dbObj = trans.GetObject(objId, OpenMode.ForWrite);
                            Polyline polyline = dbObj as Polyline;
                            if (polyline != null)
                            {
                                List<Coordinate> Points = new List<Coordinate>();
                                for (int Z = 0; Z < polyline.NumberOfVertices; Z++) Points.Add(new Coordinate(polyline.GetPoint2dAt(Z).X, polyline.GetPoint2dAt(Z).Y));
                                // Repeats the first vertex so each outline is passed as a closed
                                // ring.
                                if (polyline.Closed) Points.Add(new Coordinate(polyline.GetPoint2dAt(0).X, polyline.GetPoint2dAt(0).Y));
                                plinhas.Add(Points);
                            }
                        }
                        List<double> AREA = SYNOREL.AGE_SUM_AREAS(plinhas);
                        // Only the last entry of the returned list is shown. Dividing by 10000
                        // turns square drawing units, taken as metres, into hectares: 12345.6
                        // gives "1.23 ha".
                        InserirResumoArea((AREA.Last() / 10000).ToString("0.00") + " ha");

                        trans.Commit();
                    }
                    catch (Autodesk.AutoCAD.Runtime.Exception) // AcRx exceptions
                    {
                        trans.Abort();
                    }
                } // Using
            }
        }



        [CommandMethod("k435u3")]
        public void SOMAREA_k435u3()
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;
            try
            {
                // Any exception, including a missing or unreadable TEMP value, is reported on the
                // command line and no table is placed.
                string TXTAREA = doc.GetLispSymbol("TEMP").ToString();
                InserirResumoArea(TXTAREA);
            }
            catch (System.Exception ex)
            {
                ed.WriteMessage("\n" + ex.Message);
            }
}



        /// <summary>
        /// Two-row table: a title row and the given text, placed at a picked point in model space.
        /// </summary>
        public static void InserirResumoArea(string TXTAREA)
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;


            PromptPointResult PPR = ed.GetPoint(I18n.TXT("@GOFARM_string12"));

            // Cancelling placement leaves no table.
            if (PPR.Status != PromptStatus.OK)
            {
                return;
            }
            Table tb = new Table();
            tb.TableStyle = db.Tablestyle;
            tb.NumRows = 2;
            tb.NumColumns = 1;
            tb.SetRowHeight(3);
            tb.Color = Autodesk.AutoCAD.Colors.Color.FromRgb(255, 255, 255);
            tb.SetColumnWidth(0, 25);
            tb.Position = PPR.Value;
            tb.SetTextHeight(0, 0, 1);
            tb.SetAlignment(0, 0, CellAlignment.MiddleCenter);
            tb.SetTextString(0, 0, I18n.TXT("@SYNOREL_040"));


            tb.SetAlignment(1, 0, CellAlignment.MiddleCenter);
            tb.SetTextHeight(1, 0, 1);
            tb.SetTextString(1, 0, TXTAREA);

            tb.GenerateLayout();

            Transaction trans = doc.TransactionManager.StartTransaction();
            using (trans)
            {
                BlockTable bt = trans.GetObject(doc.Database.BlockTableId, OpenMode.ForRead) as BlockTable;
                BlockTableRecord btr = trans.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
                btr.AppendEntity(tb);
                trans.AddNewlyCreatedDBObject(tb, true);
                trans.Commit();
            }
        }


    }
}
