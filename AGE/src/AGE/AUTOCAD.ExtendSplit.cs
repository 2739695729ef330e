using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using System.Collections.Generic;
using static AGK_Translation_Loader.I18n;

using ACa = Autodesk.AutoCAD; // Alias forçado 
using AUTODESK = Autodesk.AutoCAD.ApplicationServices; // Alias forçado 
using AcAp = Autodesk.AutoCAD.ApplicationServices;
using AcEd = Autodesk.AutoCAD.EditorInput;
using AcDb = Autodesk.AutoCAD.DatabaseServices;

namespace AGE
{
    /// <summary>
    /// Funções do Autocad
    /// </summary>
    public partial class AUTOCAD
    {
        /// <summary>
        /// Extends each selected open polyline toward one picked point. Each one is replaced by a
        /// new polyline on the same layer, and all replacements commit in a single transaction.
        /// </summary>
        [ACa.Runtime.CommandMethod("GOEXT")]
        public void aeExtendLines()
        {
            // Returns without prompting or changing anything when the licence check fails.
            if (!Teltano.LicenseSystem.CheckLogin()) return;

            // Getcurrent Document & database objects
            AcAp.Document acDoc = AcAp.Core.Application.DocumentManager.MdiActiveDocument;
            AcEd.Editor ed = acDoc.Editor;
            Database acCurDb = acDoc.Database;
            ed.WriteMessage(TXT("@SYNOREL_037"));
            // Command 1: Selects lwpolylines only
            AcEd.SelectionFilter acSlFtr = new AcEd.SelectionFilter(new AcDb.TypedValue[] {
                new AcDb.TypedValue((int)AcDb.DxfCode.Operator, "<AND"),
                new AcDb.TypedValue((int)AcDb.DxfCode.Start, "LWPOLYLINE"),
                new AcDb.TypedValue ((int)AcDb.DxfCode.Operator, "<OR"),
                new AcDb.TypedValue ((int)AcDb.DxfCode.PolylineFlag, 128),
                new AcDb.TypedValue ((int)AcDb.DxfCode.PolylineFlag, 0),
                new AcDb.TypedValue ((int)AcDb.DxfCode.Operator, "OR>"),
                new AcDb.TypedValue((int)AcDb.DxfCode.Operator,"AND>")});
            // The filter above keeps LWPOLYLINEs whose DXF group 70 flag is exactly 0 or 128
            // (linetype generation only), so closed polylines (bit 1) are never offered.
            AcEd.PromptSelectionResult acSlRs = ed.GetSelection(acSlFtr);
            if (acSlRs.Status == AcEd.PromptStatus.OK)
            {
                // Tolerance
                AcEd.PromptDistanceOptions acDistOp = new AcEd.PromptDistanceOptions(TXT("@SYNOREL_046"))
                {
                    AllowNegative = false,
                    AllowZero = false,
                    DefaultValue = 10,
                    UseDefaultValue = true
                };
                // Zero and negative distances are refused; pressing Enter takes 10 drawing units.
                AcEd.PromptDoubleResult acDistRs = ed.GetDistance(acDistOp);
                if (acDistRs.Status == AcEd.PromptStatus.OK)
                {
                    double acIni = acDistRs.Value;
                    // Command 2: asks for external point
                    AcEd.SelectionSet acSSet = acSlRs.Value;


                    // Cancelling here ends the command with nothing changed, before the wait
                    // cursor is set.
                    AcEd.PromptPointResult acPtRs = ed.GetPoint(TXT("@SYNOREL_047")); if (acPtRs.Status == AcEd.PromptStatus.OK)
                    {
                        Point3d acPt = acPtRs.Value;
                        System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                        // One transaction covers the whole set. If an AutoCAD exception occurs,
                        // every erasure and new polyline made so far is rolled back together.
                        Transaction acTrans = acCurDb.TransactionManager.StartTransaction();
                        using (acTrans)
                        {
                            // try catch
                            try
                            {
                                for (int i = 0; i < acSSet.Count; i++)
                                {
                                    ObjectId acId = acSSet.GetObjectIds()[i];
                                    // Opened for write because the polyline is erased below.
                                    DBObject acDBOb = acTrans.GetObject(acId, OpenMode.ForWrite);
                                    Polyline acPoly = acDBOb as Polyline;
                                    if (acPoly != null)
                                    {
                                        string Camada = acPoly.Layer; //camada
                                        List<NetTopologySuite.Geometries.Coordinate> acCoordList = new List<NetTopologySuite.Geometries.Coordinate>();
                                        // create coordsequence from polyline
                                        for (int j = 0; j < acPoly.NumberOfVertices; j++)
                                            acCoordList.Add(new NetTopologySuite.Geometries.Coordinate(acPoly.GetPoint2dAt(j).X, acPoly.GetPoint2dAt(j).Y));
                                        // Polylines with fewer than two vertices are skipped and
                                        // stay in the drawing unchanged.
                                        if (acCoordList.Count > 1)
                                        { // save changes, if any 
                                            // Only vertex X and Y are read, so elevation, bulges
                                            // and widths of the source are not passed on; arcs
                                            // come back as straight segments.
                                            List<NetTopologySuite.Geometries.Coordinate> HCoords = AGE.SYNOREL.AGE_EXTEND_CURVE(acCoordList, acIni, new NetTopologySuite.Geometries.Coordinate(acPt.X, acPt.Y));
                                            // The source is erased and a new polyline is drawn
                                            // instead of editing in place. Only the layer is
                                            // handed over to the new one.
                                            acPoly.Erase(); // erase the old
                                            CriaPlineLayer(HCoords, Camada);//cria pline com seccao e mostra
                                        }
                                    }
                                }
                                // commit every changes on polyline
                                acTrans.Commit();
                            }
                            catch (ACa.Runtime.Exception acEr)
                            {
                                System.Windows.Forms.MessageBox.Show(acEr.Message);
                                // Abort the operation if an exception occurs
                                acTrans.Abort();
                            }
                        }
                    }
                    // Also reached after a cancelled point prompt, so the cursor is restored on
                    // every path past the distance prompt.
                    System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                }
            }
        }

        /// <summary>
        /// Splits one polyline at any number of picked points. Each piece is added as a new
        /// polyline, and the source polyline is left in the drawing.
        /// </summary>
        [ACa.Runtime.CommandMethod("GOSPL")]
        public void aeSplitLines()
        {
            if (!Teltano.LicenseSystem.CheckLogin()) return;

            // Getcurrent Document & database objects
            AcAp.Document acDoc = AcAp.Core.Application.DocumentManager.MdiActiveDocument;
            AcEd.Editor ed = acDoc.Editor;
            Database acCurDb = acDoc.Database;
            ed.WriteMessage(TXT("@SYNOREL_037"));
            // Command 1: Selects lwpolylines only
            AcEd.SelectionFilter acSlFtr = new AcEd.SelectionFilter(new AcDb.TypedValue[] {
                new AcDb.TypedValue((int)AcDb.DxfCode.Operator, "<AND"),
                new AcDb.TypedValue((int)AcDb.DxfCode.Start, "LWPOLYLINE"),
                new AcDb.TypedValue((int)AcDb.DxfCode.Operator,"AND>")});
            AcEd.PromptSelectionOptions acPSO = new AcEd.PromptSelectionOptions();
            // Selection ends after the first pick, so index 0 further down is the only entity.
            acPSO.SingleOnly = true; //Seleciona apenas 1
            AcEd.SelectionFilter acSF = acSlFtr;
            // This filter has no flag test, so closed polylines can be split as well.
            AcEd.PromptSelectionResult acSlRs = ed.GetSelection(acPSO, acSF);
            if (acSlRs.Status == AcEd.PromptStatus.OK)
            {
                AcEd.SelectionSet acSSet1 = acSlRs.Value;
                List<NetTopologySuite.Geometries.Coordinate> HPointCoords = new List<NetTopologySuite.Geometries.Coordinate>();
                AcEd.PromptPointResult acPtRs = ed.GetPoint(TXT("@SYNOREL_038"));
                // Only Cancel (Esc) ends point picking; any other non-OK result is ignored and the
                // prompt repeats. Points are kept in picking order.
                while (acPtRs.Status != AcEd.PromptStatus.Cancel)
                {
                    if (acPtRs.Status == AcEd.PromptStatus.OK)
                    {
                        Point3d acPt = acPtRs.Value;
                        HPointCoords.Add(new NetTopologySuite.Geometries.Coordinate(acPt.X, acPt.Y));
                    }
                    acPtRs = ed.GetPoint(TXT("@SYNOREL_038"));
                }
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                Transaction acTrans1 = acCurDb.TransactionManager.StartTransaction();
                using (acTrans1)
                {
                    // try catch
                    try
                    {
                        ObjectId acId1 = acSSet1.GetObjectIds()[0];
                        DBObject acDBOb1 = acTrans1.GetObject(acId1, OpenMode.ForWrite);
                        Polyline acPoly1 = acDBOb1 as Polyline;
                        if (acPoly1 != null)
                        {
                            List<NetTopologySuite.Geometries.Coordinate> acCoordList = new List<NetTopologySuite.Geometries.Coordinate>();
                            // create coordsequence from polyline
                            for (int j = 0; j < acPoly1.NumberOfVertices; j++)
                                acCoordList.Add(new NetTopologySuite.Geometries.Coordinate(acPoly1.GetPoint2dAt(j).X, acPoly1.GetPoint2dAt(j).Y));
                            // A closed polyline gets its first vertex repeated at the end so the
                            // closing segment is part of the line being split. For example, a
                            // 4-vertex square becomes 5 coordinates.
                            if (acPoly1.Closed) acCoordList.Add(acCoordList[0]);
                            if (acCoordList.Count > 1)
                            { // save changes, if any 
                                // Each returned coordinate list becomes its own polyline, created
                                // without a layer argument.
                                System.Collections.Generic.List<List<NetTopologySuite.Geometries.Coordinate>> HCoords = AGE.SYNOREL.AGE_SPLIT_LS_BYPOINTS(acCoordList, HPointCoords.ToArray());
                                foreach (List<NetTopologySuite.Geometries.Coordinate> HCoord in HCoords)
                                    CriaPlineLayer(HCoord);//cria pline com seccao e mostra
                            }
                        }
                        // commit every changes on polyline
                        acTrans1.Commit();
                    }
                    catch (ACa.Runtime.Exception acEr)
                    {
                        System.Windows.Forms.MessageBox.Show(acEr.Message);
                        // Abort the operation if an exception occurs
                        acTrans1.Abort();
                    }
                }
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
            }
        }

        /// <summary>
        /// Finds the areas enclosed between closed parcels and dividing lines and labels each in
        /// hectares. If chosen in the dialog, it also outlines each area.
        /// </summary>
        [ACa.Runtime.CommandMethod("GOAEC")]
        public void aeAEC()
        {
            // Getcurrent Document & database objects
            AcAp.Document acDoc = AcAp.Core.Application.DocumentManager.MdiActiveDocument;
            AcEd.Editor ed = acDoc.Editor;
            Database acCurDb = acDoc.Database;
            AEC normalModalOptions = new AEC();
            // The dialog is modal; its choices come back through the static SYNOREL._aecRet, not
            // through the dialog object.
            AUTODESK.Application.ShowModalDialog(normalModalOptions);
            int returnValue = AGE.SYNOREL._aecRet.RETURN;
            // Only a RETURN of 1 proceeds; any other value ends the command before anything is
            // selected.
            if (returnValue == 1)
            {
                // altura texto
                double heigth = AGE.SYNOREL._aecRet.HText;
                bool criapol = AGE.SYNOREL._aecRet.CriarPol;

                ed.WriteMessage(TXT("@SYNOREL_039"));
                // first select parcelsNewArea
                // Command 1: Selects Polylines with close flag only ou modelar
                AcEd.SelectionFilter acSlFtr = new AcEd.SelectionFilter(new AcDb.TypedValue[] {
                    new AcDb.TypedValue((int)AcDb.DxfCode.Operator, "<AND"),
                    new AcDb.TypedValue((int)AcDb.DxfCode.Start, "LWPOLYLINE"),
                    new AcDb.TypedValue ((int)AcDb.DxfCode.Operator, "<OR"),
                    new AcDb.TypedValue ((int)AcDb.DxfCode.PolylineFlag, 1),
                    new AcDb.TypedValue ((int)AcDb.DxfCode.PolylineFlag, 129),
                    new AcDb.TypedValue ((int)AcDb.DxfCode.Operator, "OR>"),
                    new AcDb.TypedValue((int)AcDb.DxfCode.Operator,"AND>")});
                // Keeps LWPOLYLINEs whose flag is exactly 1 or 129, meaning closed, with or
                // without linetype generation.
                AcEd.PromptSelectionResult acSlRs = ed.GetSelection(acSlFtr);
                if (acSlRs.Status == AcEd.PromptStatus.OK)
                {
                    AcEd.SelectionSet selbloco = acSlRs.Value;

                    // then select midlines
                    ed.WriteMessage(TXT("@MIDLINES_string1"));
                    // Command 2: Selects lwpolylines only
                    AcEd.SelectionFilter acSlFtr1 = new AcEd.SelectionFilter(new AcDb.TypedValue[] {
                        new AcDb.TypedValue((int)AcDb.DxfCode.Operator, "<AND"),
                        new AcDb.TypedValue((int)AcDb.DxfCode.Start, "LWPOLYLINE"),
                        new AcDb.TypedValue((int)AcDb.DxfCode.Operator,"AND>")});
                    // Dividing lines may be open or closed.
                    AcEd.PromptSelectionResult acSlRs1 = ed.GetSelection(acSlFtr1);
                    if (acSlRs1.Status == AcEd.PromptStatus.OK)
                    {
                        AcEd.SelectionSet selborda1 = acSlRs1.Value;

                        // create areas from these 2

                        //obter as bordas
                        System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                        // All outlines and labels go into one transaction. An AutoCAD exception
                        // discards all of them and shows its message, as in the other two
                        // commands.
                        Transaction acTrans = acCurDb.TransactionManager.StartTransaction();
                        using (acTrans)
                        {
                            // try catch
                            try
                            {
                                List<List<NetTopologySuite.Geometries.Coordinate>> INIBORDA = new List<List<NetTopologySuite.Geometries.Coordinate>>();
                                List<List<NetTopologySuite.Geometries.Coordinate>> MIDLINEBORDA = new List<List<NetTopologySuite.Geometries.Coordinate>>();
                                List<List<NetTopologySuite.Geometries.Coordinate>> INIFIMMIDLINE = new List<List<NetTopologySuite.Geometries.Coordinate>>();
                                List<double> AREALNEW = new List<double>();

                                //EXTRAIR AS BORDAS EXISTENTES E CRIAR COORDSQ PARA CADA UMA
                                for (int i = 0; i < selbloco.Count; i++)
                                {
                                    ObjectId acId = selbloco.GetObjectIds()[i];
                                    DBObject acDBOb = acTrans.GetObject(acId, OpenMode.ForWrite);
                                    Polyline acPoly = acDBOb as Polyline;
                                    if (acPoly != null)
                                    {
                                        List<NetTopologySuite.Geometries.Coordinate> acCoordList = new List<NetTopologySuite.Geometries.Coordinate>();
                                        // create coordsequence from polyline
                                        for (int j = 0; j < acPoly.NumberOfVertices; j++)
                                            acCoordList.Add(new NetTopologySuite.Geometries.Coordinate(acPoly.GetPoint2dAt(j).X, acPoly.GetPoint2dAt(j).Y));
                                        // The first vertex is appended again so each parcel
                                        // becomes a closed ring; a triangle gives 4 coordinates.
                                        if (acPoly.Closed)
                                            acCoordList.Add(new NetTopologySuite.Geometries.Coordinate(acPoly.GetPoint2dAt(0).X, acPoly.GetPoint2dAt(0).Y));
                                        // save 
                                        if (acCoordList.Count > 2)
                                        {
                                            // More than 2 coordinates are required. With the
                                            // closing vertex added, every closed polyline of two
                                            // or more vertices passes.
                                            INIBORDA.Add(acCoordList);
                                        }
                                    }
                                }

                                //EXTRAIR AS BORDAS MIDLINE EXISTENTES E CRIAR COORDSQ PARA CADA UMA
                                for (int i1 = 0; i1 < selborda1.Count; i1++)
                                {
                                    ObjectId acId1 = selborda1.GetObjectIds()[i1];
                                    DBObject acDBOb1 = acTrans.GetObject(acId1, OpenMode.ForWrite);
                                    Polyline acPoly1 = acDBOb1 as Polyline;
                                    if (acPoly1 != null)
                                    {
                                        List<NetTopologySuite.Geometries.Coordinate> acCoordList1 = new List<NetTopologySuite.Geometries.Coordinate>();
                                        // create coordsequence from polyline
                                        for (int j1 = 0; j1 < acPoly1.NumberOfVertices; j1++)
                                            acCoordList1.Add(new NetTopologySuite.Geometries.Coordinate(acPoly1.GetPoint2dAt(j1).X, acPoly1.GetPoint2dAt(j1).Y));
                                        if (acPoly1.Closed) acCoordList1.Add(new NetTopologySuite.Geometries.Coordinate(acPoly1.GetPoint2dAt(0).X, acPoly1.GetPoint2dAt(0).Y));
                                        // save 
                                        if (acCoordList1.Count > 1)
                                        {
                                            // A dividing line needs at least two coordinates to be
                                            // kept, so a two-vertex straight segment is kept.
                                            MIDLINEBORDA.Add(acCoordList1);
                                        }
                                    }
                                }

                                //CALCULAR AS AREAS ENFRENTES
                                // call method
                                (List<List<NetTopologySuite.Geometries.Coordinate>>, List<double>) result = SYNOREL.AGE_ENCLOSED_AREAS(INIBORDA, MIDLINEBORDA);
                                INIFIMMIDLINE = result.Item1;
                                AREALNEW = result.Item2;

                                // create plines
                                for (int g = 0; g < INIFIMMIDLINE.Count; g++)
                                {
                                    // The outline is drawn on layer 0 only when chosen in the
                                    // dialog. The label is centred on the centroid, which for a
                                    // concave area can fall outside it. The area is divided by
                                    // 10000, reading square units as square metres, so 25000 gives
                                    // "2.50 ha"; the decimal separator follows the current
                                    // culture.
                                    List<NetTopologySuite.Geometries.Coordinate> midnofim = INIFIMMIDLINE[g];
                                    // fist draw the poly
                                    if (criapol) CriaPlineLayer(midnofim, "0", 0, true);
                                    //secondy create the labels
                                    //first calculate centroid
                                    NetTopologySuite.Geometries.Coordinate HCentroid = SYNOREL.AGE_CENTROID(midnofim);
                                    //então cria label
                                    CriaTexto((AREALNEW[g] / 10000).ToString("0.00") + " ha", heigth, new Autodesk.AutoCAD.Geometry.Point3d(HCentroid.X, HCentroid.Y, 0), 0, AcDb.TextHorizontalMode.TextMid, AcDb.TextVerticalMode.TextVerticalMid);
                                }

                                // commit every changes on polyline
                                acTrans.Commit();
                            }
                            catch (ACa.Runtime.Exception acEr)
                            {
                                System.Windows.Forms.MessageBox.Show(acEr.Message);
                                // Abort the operation if an exception occurs
                                acTrans.Abort();
                            }
                        }
                        // Restores the cursor after either a commit or a caught failure.
                        System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;

                    }
                }

            }

        }


    }
}
