using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using AGK_Translation_Loader;
using NetTopologySuite.Geometries;
using System.Linq;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace AGE
{
public partial class AUTOCAD
    {
        [CommandMethod("GOVER")]
        public void aeVerticesTable()
{
            
            // The command stops before the dialog opens when the check fails.
            if (!Teltano.LicenseSystem.CheckLogin()) return;

            Document doc = Application.DocumentManager.MdiActiveDocument;
Editor ed = doc.Editor;
                Database db = doc.Database;
            
            VERTICES dlg_VERTICES = new VERTICES();
            Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(dlg_VERTICES);
            // The dialog writes its choices into the static SYNOREL._verticesRet, so they are
            // read only after ShowModalDialog returns. RETURN 1 draws labels and tables, 2 draws
            // labels and writes the document, and any other value does nothing.
            int verticesRet = SYNOREL._verticesRet.RETURN;
            double GOV_th = SYNOREL._verticesRet.HText;
            bool AHtype = SYNOREL._verticesRet.AntiH;
            bool gov_num = SYNOREL._verticesRet.NumerarV;
            int gov_lab = SYNOREL._verticesRet.LabelSegs;
            // AntiH true gives "H" and false gives "A"; the letter is passed to AGE_VERTICES_TABLE
            // unchanged.
            string tipHV = "H";
            if (AHtype == false) tipHV = "A";



if (verticesRet == 1)
    {

            ed.WriteMessage(I18n.TXT("@VERTICES_string1"));           
// The flag group is compared as a whole value, so each accepted combination is listed: 1 is
// closed, and 129 is closed plus the 128 bit. Open polylines (0 or 128) never pass, so the picked
// boundary is always closed.
TypedValue[] filList = new TypedValue[7] {
new TypedValue((int)DxfCode.Operator, "<AND"),

           new TypedValue((int)DxfCode.Start, "LWPOLYLINE"),       // Step 1: Select only polylines

            new TypedValue((int)DxfCode.Operator, "<OR"),        // Step 2: Filter by the flag values
            new TypedValue((int)DxfCode.Int16, 1),      // Closed polylines
            new TypedValue((int)DxfCode.Int16, 129),    // Closed polylines with specific flags (e.g., 129)
            new TypedValue((int)DxfCode.Operator, "OR>"),        // End OR group
            new TypedValue((int)DxfCode.Operator, "AND>") };       // End AND group
            PromptSelectionOptions prSelOp = new PromptSelectionOptions();
            // SingleOnly ends the prompt after the first pick, and only the first id is used
            // below.
            prSelOp.SingleOnly = true;
            SelectionFilter selfil = new SelectionFilter(filList);
            PromptSelectionResult prSelRes = ed.GetSelection(prSelOp,selfil);       
            if (prSelRes.Status == PromptStatus.OK)
            {            
            SelectionSet acSelect = prSelRes.Value;
            PromptPointResult ppr = ed.GetPoint(I18n.TXT("@VERTICES_string2"));
            if (ppr.Status == PromptStatus.OK)
                {
                    Point3d Cgt = ppr.Value;
                    // The cursor is restored at the end of the block after a successful selection,
                    // so cancelling the selection leaves it unchanged.
                    System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
                    // Start a transaction

                    using (Transaction transaction = db.TransactionManager.StartTransaction())
                    {
                        // Only AutoCAD runtime exceptions are caught below. Any other exception
                        // leaves through the using block, whose disposal ends the transaction
                        // without committing.
                        try
                        {
                            // Open the selected polyline in write mode
                            ObjectId polylineId = acSelect.GetObjectIds()[0];
                            DBObject dtPW = transaction.GetObject(polylineId, OpenMode.ForWrite);
                            Polyline polyline = dtPW as Polyline;
                            if (polyline != null)
                            {
                                List<Coordinate> ptsPoly = new List<Coordinate>();
                                for (int i = 0; i < polyline.NumberOfVertices; i++)
                                {
                                    Point2d idpt = polyline.GetPoint2dAt(i);
                                    double ptx = idpt.X;
                                    double pty = idpt.Y;
                                    Coordinate ptNovo = new Coordinate(ptx, pty);
                                    ptsPoly.Add(ptNovo);
                                }



                            // A closed polyline with fewer than three vertices produces nothing,
                            // yet the transaction is still committed.
                            if (ptsPoly.Count>2)
                                { 
                        
                            List<List<string>> listPol = new List<List<string>>();
                            List<List<string>> listVRT = new List<List<string>>();
                            List<Coordinate> apexV = new List<Coordinate>();

                           (apexV, listPol, listVRT)= SYNOREL.AGE_VERTICES_TABLE(ptsPoly, new Coordinate(Cgt.X,Cgt.Y), tipHV);

                                        if (gov_num)
                                        {
                                            for (int i = 0; i < apexV.Count; i++)
                                            {
                                                // Corner numbers are 1-based, follow the order of
                                                // apexV, and are centred on the corner with no
                                                // rotation.
                                                CriaTexto((i + 1).ToString("0"), GOV_th, new Autodesk.AutoCAD.Geometry.Point3d(apexV[i].X, apexV[i].Y, 0), 0, TextHorizontalMode.TextMid, TextVerticalMode.TextVerticalMid);
                                            }
                                        }



                                        if (gov_lab > 0)
                                        {
                                            
                                                // i runs from 1 to apexV.Count inclusive, so there
                                                // are Count sides. While i < Count it labels the
                                                // side from corner i−1 to corner i; when i == Count
                                                // it labels the closing side from the last corner
                                                // back to the first. Row i−1 of listPol must
                                                // describe that same side, so listPol needs at least
                                                // apexV.Count rows.
                                                for (int i = 1; i < apexV.Count+1; i++)
                                            {
                                    if (i < apexV.Count)
                                        { 
                                                    double AZ1 = SYNOREL.angpts(apexV[i -1], apexV[i]);
                                                    // When the side points toward negative X (cosine
                                                    // below zero), the angle is turned by π so the
                                                    // label, which gets this angle as rotation, never
                                                    // reads upside down. For example, 200° becomes 380°,
                                                    // the same as 20°.
                                                    if (Math.Cos(AZ1) < 0) AZ1 += Math.PI;

                                                    Coordinate ptL1 = new Coordinate((apexV[i - 1].X + apexV[i].X) / 2, (apexV[i - 1].Y + apexV[i].Y) / 2);
                                                    // ptL2 and ptL3 sit one text height from the
                                                    // midpoint, on opposite sides of the side. Because
                                                    // of the flip above, ptL2 is never below the side,
                                                    // so column 1 always goes on the upper side and
                                                    // column 3 or 4 on the lower side.
                                                    Coordinate ptL2 = SYNOREL.PolarPoint(ptL1, AZ1 + Math.PI / 2, GOV_th);
                                                    Coordinate ptL3 = SYNOREL.PolarPoint(ptL1, AZ1 - Math.PI / 2, GOV_th);
                                                    CriaTexto(listPol[i - 1][1], GOV_th, new Autodesk.AutoCAD.Geometry.Point3d(ptL2.X, ptL2.Y, 0), AZ1, TextHorizontalMode.TextMid, TextVerticalMode.TextVerticalMid);
                                                    // gov_lab 1 draws only column 1; 2 adds column 3 and
                                                    // 3 adds column 4, both below the side. Any other
                                                    // positive value behaves like 1.
                                                    switch (gov_lab)
                                                    {
                                                        case 2:
                                                            CriaTexto(listPol[i - 1][3], GOV_th, new Autodesk.AutoCAD.Geometry.Point3d(ptL3.X, ptL3.Y, 0), AZ1, TextHorizontalMode.TextMid, TextVerticalMode.TextVerticalMid);
                                                            break;
                                                        case 3:
                                                            CriaTexto(listPol[i - 1][4], GOV_th, new Autodesk.AutoCAD.Geometry.Point3d(ptL3.X, ptL3.Y, 0), AZ1, TextHorizontalMode.TextMid, TextVerticalMode.TextVerticalMid);
                                                            break;
                                                    }
                                                }
                                                    else
                                                        {
                                                    // This is the closing side: the same placement as
                                                    // above, but from the last corner back to the first,
                                                    // so row i−1 is the last row, Count−1.
                                                    double AZ1 = SYNOREL.angpts(apexV.Last(), apexV[0]);
                                                    if (Math.Cos(AZ1) < 0) AZ1 += Math.PI;

                                                    Coordinate ptL1 = new Coordinate((apexV.Last().X + apexV[0].X) / 2, (apexV.Last().Y + apexV[0].Y) / 2);
                                                    Coordinate ptL2 = SYNOREL.PolarPoint(ptL1, AZ1 + Math.PI / 2, GOV_th);
                                                    Coordinate ptL3 = SYNOREL.PolarPoint(ptL1, AZ1 - Math.PI / 2, GOV_th);
                                                    CriaTexto(listPol[i-1][1], GOV_th, new Autodesk.AutoCAD.Geometry.Point3d(ptL2.X, ptL2.Y, 0), AZ1, TextHorizontalMode.TextMid, TextVerticalMode.TextVerticalMid);
                                                    switch (gov_lab)
                                                    {
                                                        case 2:
                                                            CriaTexto(listPol[i-1][3], GOV_th, new Autodesk.AutoCAD.Geometry.Point3d(ptL3.X, ptL3.Y, 0), AZ1, TextHorizontalMode.TextMid, TextVerticalMode.TextVerticalMid);
                                                            break;
                                                        case 3:
                                                            CriaTexto(listPol[i-1][4], GOV_th, new Autodesk.AutoCAD.Geometry.Point3d(ptL3.X, ptL3.Y, 0), AZ1, TextHorizontalMode.TextMid, TextVerticalMode.TextVerticalMid);
                                                            break;
                                                    }
                                                }
                                        
                                            }

                               
                                        }


                                    // This runs inside the open transaction, so the transactions
                                    // it starts are nested and its tables are kept only if the
                                    // outer commit below succeeds. It also prompts for the table
                                    // position; cancelling that prompt skips both tables.
                                    InserirTabVertices(listPol, listVRT, GOV_th);
                        }

                        }

                            // Commit the transaction
                            transaction.Commit();
                        }
                        catch (Autodesk.AutoCAD.Runtime.Exception ex)
                        {
                            // Handle potential errors
                            MessageBox.Show(ex.Message);
                            transaction.Abort();
                        }
                    }
                }
           System.Windows.Forms.Cursor.Current = Cursors.Default;
            }
      }


// This mode uses the same selection, labelling and prompts as mode 1, but ends with the written
// document instead of the tables. The dialog values are read again into separate variables.
if (verticesRet == 2)
    {
            double GOV_th2 = SYNOREL._verticesRet.HText;
            bool AHtype2 = SYNOREL._verticesRet.AntiH;
            bool gov_num2 = SYNOREL._verticesRet.NumerarV;
            int gov_lab2 = SYNOREL._verticesRet.LabelSegs;
            string tipHV2 = "H";
            if (AHtype2 == false) tipHV2 = "A";

            ed.WriteMessage(I18n.TXT("@VERTICES_string1"));           
TypedValue[] filList = new TypedValue[7] {
new TypedValue((int)DxfCode.Operator, "<AND"),

           new TypedValue((int)DxfCode.Start, "LWPOLYLINE"),       // Step 1: Select only polylines

            new TypedValue((int)DxfCode.Operator, "<OR"),        // Step 2: Filter by the flag values
            new TypedValue((int)DxfCode.Int16, 1),      // Closed polylines
            new TypedValue((int)DxfCode.Int16, 129),    // Closed polylines with specific flags (e.g., 129)
            new TypedValue((int)DxfCode.Operator, "OR>"),        // End OR group
            new TypedValue((int)DxfCode.Operator, "AND>") };       // End AND group
            PromptSelectionOptions prSelOp = new PromptSelectionOptions();
            prSelOp.SingleOnly = true;
            SelectionFilter selfil = new SelectionFilter(filList);
            PromptSelectionResult prSelRes = ed.GetSelection(prSelOp,selfil);       
            if (prSelRes.Status == PromptStatus.OK)
            {            
            SelectionSet acSelect = prSelRes.Value;
            PromptPointResult ppr = ed.GetPoint(I18n.TXT("@VERTICES_string2"));
            if (ppr.Status == PromptStatus.OK)
                {
                    Point3d Cgt = ppr.Value;
                    System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
                    // Start a transaction

                    using (Transaction transaction = db.TransactionManager.StartTransaction())
                    {
                        try
                        {
                            // Open the selected polyline in write mode
                            ObjectId polylineId = acSelect.GetObjectIds()[0];
                            DBObject dtPW = transaction.GetObject(polylineId, OpenMode.ForWrite);
                            Polyline polyline = dtPW as Polyline;
                            if (polyline != null)
                            {
                                List<Coordinate> ptsPoly = new List<Coordinate>();
                                for (int i = 0; i < polyline.NumberOfVertices; i++)
                                {
                                    Point2d idpt = polyline.GetPoint2dAt(i);
                                    double ptx = idpt.X;
                                    double pty = idpt.Y;
                                    Coordinate ptNovo = new Coordinate(ptx, pty);
                                    ptsPoly.Add(ptNovo);
                                }
                                // Area divided by 10 000. With drawing units in metres this gives
                                // hectares, e.g. 25 000 m² → 2.5.
                                double AreaPol = polyline.Area/10000;
                                double MemPerim = polyline.Length;

                                if (ptsPoly.Count>2)
                                { 
                        
                            List<List<string>> listPol = new List<List<string>>();
                            List<List<string>> listVRT = new List<List<string>>();
                            List<Coordinate> apexV = new List<Coordinate>();

                           (apexV, listPol, listVRT)= SYNOREL.AGE_VERTICES_TABLE(ptsPoly, new Coordinate(Cgt.X,Cgt.Y), tipHV2);

                                        if (gov_num2)
                                        {
                                            for (int i = 0; i < apexV.Count; i++)
                                            {
                                                CriaTexto((i + 1).ToString("0"), GOV_th2, new Autodesk.AutoCAD.Geometry.Point3d(apexV[i].X, apexV[i].Y, 0), 0, TextHorizontalMode.TextMid, TextVerticalMode.TextVerticalMid);
                                            }
                                        }



                                        if (gov_lab2 > 0)
                                        {
                                            
                                                for (int i = 1; i < apexV.Count+1; i++)
                                            {
                                    if (i < apexV.Count)
                                        { 
                                                    double AZ1 = SYNOREL.angpts(apexV[i -1], apexV[i]);
                                                    if (Math.Cos(AZ1) < 0) AZ1 += Math.PI;

                                                    Coordinate ptL1 = new Coordinate((apexV[i - 1].X + apexV[i].X) / 2, (apexV[i - 1].Y + apexV[i].Y) / 2);
                                                    Coordinate ptL2 = SYNOREL.PolarPoint(ptL1, AZ1 + Math.PI / 2, GOV_th2);
                                                    Coordinate ptL3 = SYNOREL.PolarPoint(ptL1, AZ1 - Math.PI / 2, GOV_th2);
                                                    CriaTexto(listPol[i - 1][1], GOV_th2, new Autodesk.AutoCAD.Geometry.Point3d(ptL2.X, ptL2.Y, 0), AZ1, TextHorizontalMode.TextMid, TextVerticalMode.TextVerticalMid);
                                                    switch (gov_lab2)
                                                    {
                                                        case 2:
                                                            CriaTexto(listPol[i - 1][3], GOV_th2, new Autodesk.AutoCAD.Geometry.Point3d(ptL3.X, ptL3.Y, 0), AZ1, TextHorizontalMode.TextMid, TextVerticalMode.TextVerticalMid);
                                                            break;
                                                        case 3:
                                                            CriaTexto(listPol[i - 1][4], GOV_th2, new Autodesk.AutoCAD.Geometry.Point3d(ptL3.X, ptL3.Y, 0), AZ1, TextHorizontalMode.TextMid, TextVerticalMode.TextVerticalMid);
                                                            break;
                                                    }
                                                }
                                                    else
                                                        {
                                                    double AZ1 = SYNOREL.angpts(apexV.Last(), apexV[0]);
                                                    if (Math.Cos(AZ1) < 0) AZ1 += Math.PI;

                                                    Coordinate ptL1 = new Coordinate((apexV.Last().X + apexV[0].X) / 2, (apexV.Last().Y + apexV[0].Y) / 2);
                                                    Coordinate ptL2 = SYNOREL.PolarPoint(ptL1, AZ1 + Math.PI / 2, GOV_th2);
                                                    Coordinate ptL3 = SYNOREL.PolarPoint(ptL1, AZ1 - Math.PI / 2, GOV_th2);
                                                    CriaTexto(listPol[i-1][1], GOV_th2, new Autodesk.AutoCAD.Geometry.Point3d(ptL2.X, ptL2.Y, 0), AZ1, TextHorizontalMode.TextMid, TextVerticalMode.TextVerticalMid);
                                                    switch (gov_lab2)
                                                    {
                                                        case 2:
                                                            CriaTexto(listPol[i-1][3], GOV_th2, new Autodesk.AutoCAD.Geometry.Point3d(ptL3.X, ptL3.Y, 0), AZ1, TextHorizontalMode.TextMid, TextVerticalMode.TextVerticalMid);
                                                            break;
                                                        case 3:
                                                            CriaTexto(listPol[i-1][4], GOV_th2, new Autodesk.AutoCAD.Geometry.Point3d(ptL3.X, ptL3.Y, 0), AZ1, TextHorizontalMode.TextMid, TextVerticalMode.TextVerticalMid);
                                                            break;
                                                    }
                                                }
                                        
                                            }

                               
                                        }

                                // The document receives listPol and the polyline's own vertices
                                // (ptsPoly), not apexV. The template is given by file name only.
                                SYNOREL.AGE_MEMORIAL( listPol, ptsPoly, "MEMORIAL_TEMPLATE.docx");

                        }

                        }

                            // Commit the transaction
                            transaction.Commit();
                        }
                        catch (Autodesk.AutoCAD.Runtime.Exception ex)
                        {
                            // Handle potential errors
                            MessageBox.Show(ex.Message);
                            transaction.Abort();
                        }
                    }
                }
           System.Windows.Forms.Cursor.Current = Cursors.Default;
            }
      }



}

/// <summary>
/// Places two tables at a picked point: one for sides (TSEGS) and one for corners (TVRTS). Each row
/// of both lists needs at least five strings. Nothing is placed if the point prompt is cancelled.
/// </summary>
public static void InserirTabVertices(List<List<string>> TSEGS, List<List<string>> TVRTS,  double HT)
    {
        Document doc = Application.DocumentManager.MdiActiveDocument;
        Database db = doc.Database;
            Editor ed = doc.Editor;


                   PromptPointResult pPoint = ed.GetPoint(I18n.TXT("@GOFARM_string12"));
                   if (pPoint.Status == PromptStatus.OK)
                   {



   
       //Create and set up the table
        Table tab = new Table();
        tab.TableStyle = db.Tablestyle;
        // Row 0 is the title, row 1 holds the column headers, and data start at row 2, hence Count
        // + 2 rows.
        tab.NumRows = TSEGS.Count + 2;
        tab.NumColumns = 5;
        // Every row is three text heights tall, e.g. HT = 2.5 gives 7.5 units.
        tab.SetRowHeight(HT * 3);
        // The colour is an explicit white RGB, so the table does not follow its layer colour.
        tab.Color = Autodesk.AutoCAD.Colors.Color.FromRgb(255, 255, 255);
        tab.SetColumnWidth(0, HT *13);
        tab.SetColumnWidth(1, HT *13);
        tab.SetColumnWidth(2, HT *13);
        tab.SetColumnWidth(3, HT *13);
        tab.SetColumnWidth(4, HT *13);
        tab.Position = pPoint.Value; 
        tab.SetTextHeight(0, 0, HT);
        tab.SetAlignment(0, 0, Autodesk.AutoCAD.DatabaseServices.CellAlignment.MiddleCenter);
        tab.SetTextString(0, 0, I18n.TXT("@VERTICES_string3"));
        tab.SetAlignment(1, 0, Autodesk.AutoCAD.DatabaseServices.CellAlignment.MiddleCenter);
        tab.SetTextHeight(1, 0, HT);
        tab.SetTextString(1, 0,  I18n.TXT("@VERTICES_string4"));
        tab.SetAlignment(1, 1, Autodesk.AutoCAD.DatabaseServices.CellAlignment.MiddleCenter);
        tab.SetTextHeight(1, 1, HT);
        tab.SetTextString(1, 1,  I18n.TXT("@VERTICES_string5"));
        tab.SetAlignment(1, 2, Autodesk.AutoCAD.DatabaseServices.CellAlignment.MiddleCenter);
        tab.SetTextHeight(1, 2, HT);
        tab.SetTextString(1, 2,  I18n.TXT("@VERTICES_string6"));
        tab.SetAlignment(1, 3, Autodesk.AutoCAD.DatabaseServices.CellAlignment.MiddleCenter);
        tab.SetTextHeight(1, 3, HT);
        // Every letter d in the translated header becomes the %%d degree code plus a space, so the
        // translation must contain d only where a degree sign is meant.
        tab.SetTextString(1, 3,  I18n.TXT("@VERTICES_string7").Replace("d", "%%d "));
        tab.SetAlignment(1, 4, Autodesk.AutoCAD.DatabaseServices.CellAlignment.MiddleCenter);
        tab.SetTextHeight(1, 4, HT);
        tab.SetTextString(1, 4,  I18n.TXT("@VERTICES_string8").Replace("d", "%%d "));
                

                
                for (int i = 0; i < TSEGS.Count; i++)
                {
                    tab.SetAlignment(i + 2, 0, Autodesk.AutoCAD.DatabaseServices.CellAlignment.MiddleCenter);
                    tab.SetTextHeight(i + 2, 0, HT);
                    tab.SetTextString(i + 2, 0, TSEGS[i][0]);
                    tab.SetAlignment(i + 2, 1, Autodesk.AutoCAD.DatabaseServices.CellAlignment.MiddleCenter);
                    tab.SetTextHeight(i + 2, 1, HT);
                    tab.SetTextString(i + 2, 1, TSEGS[i][1]);
                    tab.SetAlignment(i + 2, 2, Autodesk.AutoCAD.DatabaseServices.CellAlignment.MiddleCenter);
                    tab.SetTextHeight(i + 2, 2, HT);
                    tab.SetTextString(i + 2, 2, TSEGS[i][2]);                                                                              
                    tab.SetAlignment(i + 2, 3, Autodesk.AutoCAD.DatabaseServices.CellAlignment.MiddleCenter);
                    tab.SetTextHeight(i + 2, 3, HT);
                    tab.SetTextString(i + 2, 3, TSEGS[i][3]);                                                                              
                    tab.SetAlignment(i + 2, 4, Autodesk.AutoCAD.DatabaseServices.CellAlignment.MiddleCenter);
                    tab.SetTextHeight(i + 2, 4, HT);
                    tab.SetTextString(i + 2, 4, TSEGS[i][4]);
                }


        // The layout is generated before the table is added, so cell sizes reflect the text
        // heights and widths set above.
        tab.GenerateLayout();



        // Add the table to the model space
        using (Transaction trans = doc.TransactionManager.StartTransaction())
        {
            // Each table gets its own transaction; when called from GOVER, these are nested in the
            // command's transaction.
            BlockTable bt = (BlockTable)trans.GetObject(doc.Database.BlockTableId, OpenMode.ForRead);
            BlockTableRecord btr = (BlockTableRecord)trans.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite);
            btr.AppendEntity(tab);
            trans.AddNewlyCreatedDBObject(tab, true);
            trans.Commit();
        }



        Table tab2 = new Table();
        tab2.TableStyle = db.Tablestyle;
        tab2.NumRows = TVRTS.Count+ 2;
        tab2.NumColumns = 5;
        tab2.SetRowHeight(HT * 3);
        tab2.Color = Autodesk.AutoCAD.Colors.Color.FromRgb(255, 255, 255);
        // A narrow first column (6·HT) plus four 11·HT columns makes 50·HT in all.
        tab2.SetColumnWidth(0, HT *6);
        tab2.SetColumnWidth(1, HT *11);
        tab2.SetColumnWidth(2, HT *11);
        tab2.SetColumnWidth(3, HT *11);
        tab2.SetColumnWidth(4, HT *11);
        // The first table is 5 × 13·HT = 65·HT wide, so starting the second one 70·HT to the right
        // leaves a 5·HT gap. With HT = 2 it starts 140 units right of the picked point. Keep this
        // offset in step with the column widths of both tables.
        tab2.Position = new Autodesk.AutoCAD.Geometry.Point3d(pPoint.Value.X+HT*70, pPoint.Value.Y, 0); 
        tab2.SetTextHeight(0, 0, HT);
        tab2.SetAlignment(0, 0, Autodesk.AutoCAD.DatabaseServices.CellAlignment.MiddleCenter);
        tab2.SetTextString(0, 0, I18n.TXT("@VERTICES_string9"));
        tab2.SetAlignment(1, 0, Autodesk.AutoCAD.DatabaseServices.CellAlignment.MiddleCenter);
        tab2.SetTextHeight(1, 0, HT);
        tab2.SetTextString(1, 0,  I18n.TXT("@VERTICES_string10"));
        tab2.SetAlignment(1, 1, Autodesk.AutoCAD.DatabaseServices.CellAlignment.MiddleCenter);
        tab2.SetTextHeight(1, 1, HT);
        tab2.SetTextString(1, 1,  I18n.TXT("@VERTICES_string11"));
        tab2.SetAlignment(1, 2, Autodesk.AutoCAD.DatabaseServices.CellAlignment.MiddleCenter);
        tab2.SetTextHeight(1, 2, HT);
        tab2.SetTextString(1, 2,  I18n.TXT("@VERTICES_string12"));
        tab2.SetAlignment(1, 3, Autodesk.AutoCAD.DatabaseServices.CellAlignment.MiddleCenter);
        tab2.SetTextHeight(1, 3, HT);
        tab2.SetTextString(1, 3,  I18n.TXT("@VERTICES_string13"));
        tab2.SetAlignment(1, 4, Autodesk.AutoCAD.DatabaseServices.CellAlignment.MiddleCenter);
        tab2.SetTextHeight(1, 4, HT);
        tab2.SetTextString(1, 4,  I18n.TXT("@VERTICES_string14"));


                for (int i = 0; i < TVRTS.Count; i++)
                {
                    tab2.SetAlignment(i + 2, 0, Autodesk.AutoCAD.DatabaseServices.CellAlignment.MiddleCenter);
                    tab2.SetTextHeight(i + 2, 0, HT);
                    tab2.SetTextString(i + 2, 0, TVRTS[i][0]);
                    tab2.SetAlignment(i + 2, 1, Autodesk.AutoCAD.DatabaseServices.CellAlignment.MiddleCenter);
                    tab2.SetTextHeight(i + 2, 1, HT);
                    tab2.SetTextString(i + 2, 1, TVRTS[i][1]);
                    tab2.SetAlignment(i + 2, 2, Autodesk.AutoCAD.DatabaseServices.CellAlignment.MiddleCenter);
                    tab2.SetTextHeight(i + 2, 2, HT);
                    tab2.SetTextString(i + 2, 2, TVRTS[i][2]);                                                                              
                    tab2.SetAlignment(i + 2, 3, Autodesk.AutoCAD.DatabaseServices.CellAlignment.MiddleCenter);
                    tab2.SetTextHeight(i + 2, 3, HT);
                    tab2.SetTextString(i + 2, 3, TVRTS[i][3]);                                                                              
                    tab2.SetAlignment(i + 2, 4, Autodesk.AutoCAD.DatabaseServices.CellAlignment.MiddleCenter);
                    tab2.SetTextHeight(i + 2, 4, HT);
                    tab2.SetTextString(i + 2, 4, TVRTS[i][4]);
                }


        tab2.GenerateLayout();



        // Add the table to the model space
        using (Transaction trans = doc.TransactionManager.StartTransaction())
        {
            BlockTable bt = (BlockTable)trans.GetObject(doc.Database.BlockTableId, OpenMode.ForRead);
            BlockTableRecord btr = (BlockTableRecord)trans.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite);
            btr.AppendEntity(tab2);
            trans.AddNewlyCreatedDBObject(tab2, true);
            trans.Commit();
        }



        }
    }


}
}
