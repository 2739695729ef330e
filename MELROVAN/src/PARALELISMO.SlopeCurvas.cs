/*
 * Traces slope-limited paths on a Civil 3D TIN surface, joins neighbouring open polylines in
 * pairs, and marks elevation steps along polylines. slope_curvas_routine loops once per path
 * vertex. Each turn it extracts the contour a fixed elevation step away from the current point and
 * keeps the contour points whose percent grade from that point lies in a range. The next vertex is
 * then picked by the user, or in auto mode by an angle test. AgkPares casts a fence across the
 * middle of each selected polyline to find neighbours and writes a joined polyline per accepted
 * pair. pt_por_dv walks each selected polyline against the surface, brackets its output in a Lisp
 * list inside a transfer file, and then queues Lisp routines, as LSP_VIRGULA_PONTOS does.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Runtime;
using Acad = Autodesk.AutoCAD.ApplicationServices.Application;
using System.Linq;
using System.Windows.Forms;
using AGK_Translation_Loader;
using System.Collections.Generic;
using Autodesk.Civil;
using Autodesk.Civil.DatabaseServices;
using Autodesk.Civil.ApplicationServices;
using System;
using System.IO;

using Autodesk.AutoCAD.Windows;


namespace MELROVAN
{
    public partial class PARALELISMO: System.Windows.Forms.Form
    {

        /// <summary>
        /// Loops until the user cancels a point prompt, or until a contour end lies within 15 units
        /// of the current point. SRMIN and SRMAX are grades in percent and DELTA is the elevation
        /// step. SINAL flips the direction of the step. AUTOMODE lets the loop choose each next
        /// vertex by itself once the path has two vertices.
        /// </summary>
        public static void slope_curvas_routine(double SRMIN, double SRMAX, double DELTA, int SINAL, bool AUTOMODE) {
          
            Autodesk.AutoCAD.ApplicationServices.Document acDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Autodesk.AutoCAD.DatabaseServices.Database acCurDb;
            acCurDb = acDoc.Database;

      
            // Get the current document editor
            Autodesk.AutoCAD.EditorInput.Editor acDocEditor;
            acDocEditor = acDoc.Editor;

            PromptPointResult PPres;
            PromptPointOptions PPoptions = new PromptPointOptions(@"");

            // Only surfaces of the active Civil document are considered. With exactly one surface
            // it is used without asking; with none a message is written and the routine returns
            // before any transaction is opened.
            ObjectIdCollection listaSuperficies = Autodesk.Civil.ApplicationServices.CivilApplication.ActiveDocument.GetSurfaceIds();
            ObjectId objSuperficie = ObjectId.Null;




            if (listaSuperficies.Count > 0) { 
                objSuperficie = listaSuperficies[0]; 
                if (listaSuperficies.Count > 1) {
                    // Pergunta qual superfície usar

                    PromptSelectionOptions pso = new PromptSelectionOptions();
                    pso.MessageForAdding = I18n.TXT(@"@SLOPES_string4");
                    pso.SingleOnly = true;

                   
                    TypedValue[] acTypValAr = new TypedValue[1];
                    acTypValAr.SetValue(new TypedValue((int)DxfCode.Start, @"TINSURFACE"), 0);
                    SelectionFilter sf = new SelectionFilter(acTypValAr);
                    // Cancelling this pick ends the routine with nothing drawn; otherwise the
                    // first selected object becomes the surface.
                    acSSPrompt = acDocEditor.GetSelection(pso);
                    if (acSSPrompt.Status == PromptStatus.OK)
                    {
                      objSuperficie = acSSPrompt.Value[0].ObjectId;                    
                    }
                    else { return; }
                }

            } else { 
                acDocEditor.WriteMessage(I18n.TXT("@SLOPES_string5"));
                return; 
            }




            // Candidate points found on the last contour; the next vertex is chosen from these.
            // The list is empty on the first turn, so the first vertex always comes from a user
            // prompt.
            List<Autodesk.AutoCAD.Geometry.Point2d> PTCOL = new List<Autodesk.AutoCAD.Geometry.Point2d>();
            // The contour is taken at COTA - DELTA, so the sign decides the direction. With COTA
            // 100 and DELTA 2, SINAL 1 makes DELTA -2 and looks at 102, while SINAL 0 looks at 98.
            if (SINAL > 0) { DELTA *= -1d;  }

            // Path vertices collected so far; the whole path polyline is rebuilt from them each
            // time a vertex is added.
            Autodesk.AutoCAD.Geometry.Point2dCollection col = new Autodesk.AutoCAD.Geometry.Point2dCollection();
            

            // Id of the path polyline drawn on the last turn, erased before redrawing so that only
            // one copy of the path is kept.
            ObjectId polyObjID = ObjectId.Null;

            // Marks drawn on the last turn, erased at the start of the next turn or on cancel.
            ObjectIdCollection CONTOS_ANT = new ObjectIdCollection();

            bool RESTA = true;



            
            Autodesk.AutoCAD.Geometry.Point2d PT = new Autodesk.AutoCAD.Geometry.Point2d();
            Autodesk.AutoCAD.Geometry.Point3d PTT = new Autodesk.AutoCAD.Geometry.Point3d(); 

            while (RESTA)
            {
                // Each turn has its own transaction, so the marks and path of one step are
                // committed and visible before the next prompt.
                Autodesk.AutoCAD.DatabaseServices.Transaction acTrans = acCurDb.TransactionManager.StartTransaction();

                Autodesk.Civil.DatabaseServices.TinSurface surface = acTrans.GetObject(objSuperficie, OpenMode.ForRead) as Autodesk.Civil.DatabaseServices.TinSurface;


                // The user is asked for a point in manual mode, when no candidates are left, or
                // while the path has fewer than two vertices to give a direction.
                if (!(AUTOMODE) || PTCOL.Count == 0 || col.Count < 2)
                {
                    // PRIMEIRO PONTO
                    PPoptions.Message = I18n.TXT(@"@SLOPES_string6");
                    PPoptions.AllowNone = false;
                    PPres = acDoc.Editor.GetPoint(PPoptions);
                    // On cancel the previous marks are erased and this turn's transaction is
                    // committed so they do not stay behind; the path polyline is left in the
                    // drawing.
                    if (PPres.Status == PromptStatus.Cancel) { RESTA = false; 
                        foreach (ObjectId objId in CONTOS_ANT) {
                            Autodesk.AutoCAD.DatabaseServices.Polyline PL_OLD = acTrans.GetObject(objId, OpenMode.ForWrite) as Autodesk.AutoCAD.DatabaseServices.Polyline;
                            PL_OLD.Erase();                            
                        }
                        acTrans.Commit();
                        return; 
                    }
                    PTT = PPres.Value;
                    // Z is dropped; the elevation is read from the surface below.
                    PT = new Autodesk.AutoCAD.Geometry.Point2d(PTT.X, PTT.Y);

                }


                // APAGAR CONTORNOS ANTIGOS
                foreach (ObjectId objId in CONTOS_ANT)
                {
                    // Last turn's marks are removed before new ones are drawn; CONTOS_ANT itself
                    // is only replaced after the contour has been extracted.
                    Autodesk.AutoCAD.DatabaseServices.Polyline PL_OLD = acTrans.GetObject(objId, OpenMode.ForWrite) as Autodesk.AutoCAD.DatabaseServices.Polyline;
                    PL_OLD.Erase();
                }



                Cursor.Current = Cursors.WaitCursor;



                // Disposing the transaction without a commit aborts it, so any exit that skips the
                // commit below rolls back this turn's erasures.
                using (acTrans)
                {
                    try
                    {
                        // In manual mode, or before a direction exists, the clicked point is
                        // snapped to the nearest candidate of the last contour.
                        if (!(AUTOMODE) || col.Count < 2)
                        {
                        
                            // Buscar ponto mais proximo na LISTA PTCOL
                            if (PTCOL.Count > 0)
                            {
                                // Holds the smallest distance so far; starting at MaxValue makes
                                // the first candidate always win.
                                double menorANGULO = Double.MaxValue;
                                Autodesk.AutoCAD.Geometry.Point2d ptP = new Autodesk.AutoCAD.Geometry.Point2d();

                                foreach (Autodesk.AutoCAD.Geometry.Point2d pt in PTCOL)
                                {
                                    double distancia = PT.GetDistanceTo(pt);
                                    if (distancia < menorANGULO)
                                    {
                                        menorANGULO = distancia;
                                        ptP = pt;
                                    }
                                }

                                // Example: a click at (0,0) with candidates (3,4) at distance 5
                                // and (1,1) at 1.41 gives (1,1). With no candidates the clicked
                                // point is used as it is.
                                PT = ptP;
                            }
                        }
                        else
                        {
                            // In auto mode each candidate is scored with Form1.find_angle against
                            // the last two path vertices, and the one with the highest score is
                            // taken.
                            if (PTCOL.Count > 0) {
                                double menorANGULO = -9999d;
                                Autodesk.AutoCAD.Geometry.Point2d ptP = new Autodesk.AutoCAD.Geometry.Point2d();
                                foreach (Autodesk.AutoCAD.Geometry.Point2d pt in PTCOL)
                                {
                                    double angulo = Form1.find_angle(col[col.Count - 2], pt, col[col.Count - 1]);
                                    // The -9999 sentinel makes the first candidate win. A larger
                                    // angle replaces it. A NaN result is taken and then stored as
                                    // 9999, so a later candidate replaces it only by scoring above
                                    // 9999.
                                    if ( (angulo > menorANGULO) || (menorANGULO == -9999d) || (angulo.ToString("0.00") == "NaN")) { menorANGULO = angulo;  if (angulo.ToString("0.00") == "NaN") { menorANGULO = 9999; } ptP = pt; }
                                }

                                PT = ptP;
                            }
                        
                        }




                        // Candidates are used up here and refilled from the new contour below.
                        PTCOL = new List<Autodesk.AutoCAD.Geometry.Point2d>();

                        // The chosen point becomes a path vertex and is also the base point for
                        // this turn's contour.
                        col.Add(PT);
                        if (col.Count > 1)
                        {
                            // The path drawn on the last turn is erased so that the redrawn one
                            // replaces it.
                            if (!polyObjID.Equals(ObjectId.Null)) { 
                                Autodesk.AutoCAD.DatabaseServices.Polyline PL_OLD = acTrans.GetObject(polyObjID, OpenMode.ForWrite) as Autodesk.AutoCAD.DatabaseServices.Polyline;
                                PL_OLD.Erase();
                            }

                            // The path is rebuilt from all vertices in ACI colour 7 and its id
                            // kept for the next redraw.
                            polyObjID = CriaPolilinha(col, Color.FromColorIndex(ColorMethod.ByAci, (short)7));
 
                        }



                        ObjectIdCollection CONTOS = new ObjectIdCollection();
                        double COTA = 0;
                        // If the point lies off the surface or extraction fails, break leaves the
                        // while loop. The transaction is then disposed without a commit and the
                        // routine ends.
                        try{
                            COTA = surface.FindElevationAtXY(PT.X, PT.Y);
                            // ExtractContoursAt adds contour polylines to the drawing at the
                            // target elevation; each one is examined and then erased in the loop
                            // below.
                            CONTOS = surface.ExtractContoursAt(COTA - DELTA);
                        }
                        catch {
                            break;
                        }
                        
                        
                        
                        
                        // GRAVAR CONTORNOS ANTIGOS
                        CONTOS_ANT = new ObjectIdCollection();
                        // CONTOS_ANT has just been emptied, so it collects only the marks drawn
                        // for this turn's contours.
                        foreach (ObjectId objId in CONTOS)
                        {
                            Autodesk.AutoCAD.DatabaseServices.Polyline PL = acTrans.GetObject(objId, OpenMode.ForWrite) as Autodesk.AutoCAD.DatabaseServices.Polyline;

                            if (PL != null) { 

                                double elev = PL.Elevation;
                                bool passa = true;
                                // Only the two ends of a contour are tested. One within 15 units
                                // of the base point means the path has reached a contour end.
                                double distA = PT.GetDistanceTo(PL.GetPoint2dAt(0));
                                double distB = PT.GetDistanceTo(PL.GetPoint2dAt(PL.NumberOfVertices - 1));
                                if (distA < 15 || distB < 15)
                                {
                                    passa = false;
                                    // Stopping clears the loop flag and both point lists, so no
                                    // further candidates or vertices come from this contour.
                                    RESTA = false; //PARAR
                                    
                                    col = new Autodesk.AutoCAD.Geometry.Point2dCollection();
                                    PTCOL = new List<Autodesk.AutoCAD.Geometry.Point2d>();
                                }

                                if (passa)
                                {
                                    // Because the contour lies at COTA - DELTA, this equals
                                    // -DELTA. For example, DELTA -2 gives a rise of +2.
                                    double DPRINCIPAL = elev - COTA; // COTA FINAL - COTA PONTO BASE


                                    Autodesk.AutoCAD.Geometry.Point2dCollection col2 = new Autodesk.AutoCAD.Geometry.Point2dCollection();
                                    Autodesk.AutoCAD.Geometry.Point2d ptmenor = new Autodesk.AutoCAD.Geometry.Point2d();
                                    // Walks the contour from its start in 0.1 steps. A point is a
                                    // candidate when its grade from the base point, rise over
                                    // horizontal distance times 100, lies within SRMIN..SRMAX. A
                                    // rise of 2 over 40 gives 5%, inside a 3 to 8 range. The grade
                                    // keeps the sign of the rise, so a descending step needs a
                                    // negative range.
                                    for (double num = 0; num <= PL.Length; num += 0.1)
                                    {
                                        PTT = PL.GetPointAtDist(num);
                                        Autodesk.AutoCAD.Geometry.Point2d pt = new Autodesk.AutoCAD.Geometry.Point2d(PTT.X, PTT.Y);

                                        double DESTACA = PT.GetDistanceTo(pt);

                                        double RSP = (DPRINCIPAL / DESTACA) * 100;

                                        if ((RSP >= SRMIN) && (RSP <= SRMAX))
                                        {
         
                                            // Points already on the path are never offered again,
                                            // so the path cannot step back onto its own vertices.
                                            if (!col.Contains(pt)) { col2.Add(pt); }

                                        }
                                        else if (ptmenor == new Autodesk.AutoCAD.Geometry.Point2d() || DESTACA < PT.GetDistanceTo(ptmenor)){
                                        
                                            // Out of range: the contour point nearest the base point is kept as the fallback.
                                            if (!col.Contains(pt)) { ptmenor = pt;  }
                                            
                                        }
                                        
                                    }

                                    // Every in-range point is drawn as a temporary mark from the
                                    // base point and stored as a candidate for the next turn.
                                    if (col2.Count > 0)
                                    {
                                        System.Collections.IEnumerator enumerador = col2.GetEnumerator();
                                        while (enumerador.MoveNext())
                                        {
                                            Autodesk.AutoCAD.Geometry.Point2d pt = (Autodesk.AutoCAD.Geometry.Point2d)enumerador.Current;
                                            
                                            // Marks are drawn only when the user will choose; in
                                            // auto mode with a direction the candidates are kept
                                            // without drawing.
                                            if (!(AUTOMODE) || col.Count<2){
                                                // The returned id goes into CONTOS_ANT so that the
                                                // next turn or a cancel erases it.
                                                CONTOS_ANT.Add(CriaEstaca(PT, pt, Color.FromColorIndex(ColorMethod.ByAci, (short)3), "TEMP"));
                                                
                                            }



                                            // Duplicates are skipped because several contours may
                                            // yield the same point.
                                            if (!(PTCOL.Contains(pt))) { PTCOL.Add(pt); }
                                        }
                                    }
                                    else { 
                                        // When no point was in range, ptmenor is used only if it
                                        // lies within 15 units of the base point, drawn in ACI
                                        // colour 2.
                                        if (PT.GetDistanceTo(ptmenor) < 15) {

                                            if (!(AUTOMODE) || col.Count < 2){
                                                CONTOS_ANT.Add(CriaEstaca(PT, ptmenor, Color.FromColorIndex(ColorMethod.ByAci, (short)2), "TEMP"));
                                            }

                                            if (!(PTCOL.Contains(ptmenor))) { PTCOL.Add(ptmenor); }
                                        }
                                    }
                                }





                                // Every contour is erased once it has been examined.
                                PL.Erase();
                            }
                }




                // Committing makes this turn's path and marks persist before the next prompt.
                acTrans.Commit();



                    }
                    catch (Autodesk.AutoCAD.Runtime.Exception ex)
                    {
                        // An AutoCAD error shows its message and aborts only this turn. The loop
                        // then continues while RESTA holds.
                        MessageBox.Show(ex.Message.ToString());
                        acTrans.Abort();
                    }
                }



                Cursor.Current = Cursors.Default;
            }

        }










      








    /// <summary>
    /// Joins pairs of selected polylines that lie side by side. Each polyline's middle segment
    /// gives a direction. A fence perpendicular to it, reaching DISTANCIA to either side, finds
    /// neighbours. A neighbour that clears a shorter test line of half-length DIFERENCA is joined
    /// end to end with it into a new polyline.
    /// </summary>
    [CommandMethod("k94635")]
        public static void AgkPares()
        {
        


            Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;

            // Get the current document editor
            Autodesk.AutoCAD.EditorInput.Editor acDocEditor;
            acDocEditor = doc.Editor;

            // Get the current database ***FILTER
            Autodesk.AutoCAD.DatabaseServices.Database acCurDb;
            acCurDb = doc.Database;

            // Request for objects to be selected in the drawing area            
            TypedValue[] acTypValAr = new TypedValue[5];
            // Only lightweight polylines whose flag value is exactly 0 or 128 pass. The same
            // filter is reused for the fence search below.
            acTypValAr.SetValue(new TypedValue((int)DxfCode.Start, @"LWPOLYLINE"), 0);
            acTypValAr.SetValue(new TypedValue((int)DxfCode.Operator, @"<or"), 1);
            acTypValAr.SetValue(new TypedValue((int)DxfCode.Flags, 0), 2);
            acTypValAr.SetValue(new TypedValue((int)DxfCode.Flags, 128), 3);
            acTypValAr.SetValue(new TypedValue((int)DxfCode.Operator, @"or>"), 4);


            SelectionFilter sf = new SelectionFilter(acTypValAr);


            acSSPrompt = acDocEditor.GetSelection(sf);
            // If the prompt status is OK, objects were selected            
            if (acSSPrompt.Status == PromptStatus.OK)
            {
                PromptDistanceOptions pdo = new PromptDistanceOptions("\nDistância: ");
                pdo.AllowNegative = false;
                pdo.AllowZero = false;
                pdo.DefaultValue = 2.0;
                pdo.AllowArbitraryInput = true;
                var distRes1 = doc.Editor.GetDistance(pdo);
                // DIFERENCA is half the length of the test line drawn across each polyline's
                // middle vertex.
                double DIFERENCA = distRes1.Value;


                pdo.AllowNegative = false;
                pdo.AllowZero = false;
                pdo.DefaultValue = 2.0;
                pdo.AllowArbitraryInput = true;
                var distRes2 = doc.Editor.GetDistance(pdo);
                // DISTANCIA is both the half-length of the search fence and the minimum length a
                // polyline needs in order to be processed.
                double DISTANCIA = distRes2.Value;





                


                // A modeless progress form is shown during the work and closed at the end.
                PARALELISMO f1 = new PARALELISMO();       
         
                f1.Show();

 

                Transaction acTrans = acCurDb.TransactionManager.StartTransaction();

            using (acTrans)
                {
                


                    //  Olha todos os POLYs selecionados
                    SelectionSet acSSet = acSSPrompt.Value;


                    // The bar advances by one per selected polyline, so its maximum is the
                    // selection count.
                    f1.andamento.Maximum = acSSet.Count;
                    f1.andamento.Minimum = 0;
                    f1.andamento.Value = 0;
                    f1.txtAndamento.Text = "PROCESSANDO...";
                    f1.txtAndamento.Refresh();



                   
                // Holds concatenated handle pairs so that each unordered pair is joined only once.
                List<string> NOVA = new List<string>();
                string handle1 = "";
                string handle2 = "";
                // Ids of the test lines; all of them are erased before the commit so none remain
                // in the drawing.
                ObjectIdCollection COLEFASES = new ObjectIdCollection();
                for (int i = 0; i < acSSet.Count; i++) { 
                        f1.andamento.Value = f1.andamento.Value + 1;
                        Autodesk.AutoCAD.DatabaseServices.ObjectId idPoly = acSSet.GetObjectIds()[i];

                        handle1 = idPoly.Handle.ToString();

                        Autodesk.AutoCAD.DatabaseServices.Polyline POLYEST = acTrans.GetObject(idPoly, OpenMode.ForRead) as Autodesk.AutoCAD.DatabaseServices.Polyline;


                        Point3dCollection linEst = new Point3dCollection();

                        Autodesk.AutoCAD.Geometry.Point2d pONTEST1 = new Autodesk.AutoCAD.Geometry.Point2d();
                        Autodesk.AutoCAD.Geometry.Point2d pONTEST2 = new Autodesk.AutoCAD.Geometry.Point2d();
                        if (POLYEST != null)
                        {
                            try
                            {
                            // Only polylines whose ends are more than 0.1 apart and which are
                            // longer than DISTANCIA are processed. NV picks the middle segment
                            // below.
                            int NV = POLYEST.NumberOfVertices;
                                // PEGAR PONTO MEDIO ***
                                if (POLYEST.GetPoint2dAt(0).GetDistanceTo(POLYEST.GetPoint2dAt(POLYEST.NumberOfVertices - 1)) > 0.1 && POLYEST.Length > DISTANCIA)
                                {

                                // Two points give the direction: for 2 vertices the midpoint and
                                // the end, for 3 vertices vertices 1 and 2, otherwise NV/2 and
                                // NV/2+1 (NV 7 gives vertices 3 and 4).
                                switch (NV) { 
                                    case 2:
                                        Autodesk.AutoCAD.Geometry.Point2d p1 = POLYEST.GetPoint2dAt(0);
                                        Autodesk.AutoCAD.Geometry.Point2d p2 = POLYEST.GetPoint2dAt(1);
                                        pONTEST1 = new Autodesk.AutoCAD.Geometry.Point2d((p1.X + p2.X) / 2, (p1.Y + p2.Y) / 2);
                                        pONTEST2 = p2;
                                    break;
                                    case 3:
                                        pONTEST1 = POLYEST.GetPoint2dAt(1);
                                        pONTEST2 = POLYEST.GetPoint2dAt(2);
                                        break;
                                    default:
                                        pONTEST1 = POLYEST.GetPoint2dAt(NV/2);
                                        pONTEST2 = POLYEST.GetPoint2dAt((NV / 2) + 1);
                                        break;

                                }






                                // Angle of the direction from pONTEST2 toward pONTEST1, in
                                // radians.
                                double ang1 = Math.Atan2(pONTEST1.Y - pONTEST2.Y, pONTEST1.X - pONTEST2.X);
                                // PolarPoints is given vertex NV/2, the angle turned by plus or
                                // minus 90 degrees, and DISTANCIA. The two results become the ends
                                // of the fence.
                                Autodesk.AutoCAD.Geometry.Point2d PONTO_FINAL = PolarPoints(POLYEST.GetPoint2dAt(NV / 2), ang1 + 90*(Math.PI/180), DISTANCIA);
                                Autodesk.AutoCAD.Geometry.Point2d PONTO_INICIAL = PolarPoints(POLYEST.GetPoint2dAt(NV / 2), ang1 - 90*(Math.PI/180), DISTANCIA);


                                linEst.Add(new Autodesk.AutoCAD.Geometry.Point3d(PONTO_FINAL.X, PONTO_FINAL.Y, 0));
                                linEst.Add(new Autodesk.AutoCAD.Geometry.Point3d(PONTO_INICIAL.X, PONTO_INICIAL.Y, 0));



                                // The fence also crosses the current polyline, which the handle
                                // test below then skips.
                                SelectionSet acSSetif = acDocEditor.SelectFence(linEst, sf).Value;


                                    List<ObjectId> COLECIONADOS = new List<ObjectId>();
                                    for (int i2 = 0; i2 < acSSetif.Count; i2++)
                                    {

                                        handle2 = acSSetif.GetObjectIds()[i2].Handle.ToString();
                                    
                                         // With handles 1A and 2B the pair is stored as 1A2B. When
                                         // 2B is later the current polyline, 2B1A is rejected
                                         // because 1A2B is already present.
                                         if (handle2 != handle1 && !NOVA.Contains(handle1 + handle2) && !NOVA.Contains(handle2 + handle1)) { 
                                            
                                                                          
                                            COLECIONADOS.Add(acSSetif.GetObjectIds()[i2]);
                                            NOVA.Add(handle1 + handle2);
                                        }
        
                                    }
 
 
 

                                    Autodesk.AutoCAD.Geometry.Point2d UP_F1 = PolarPoints(POLYEST.GetPoint2dAt(NV / 2), ang1 + 90 * (Math.PI / 180), DIFERENCA);
                                    Autodesk.AutoCAD.Geometry.Point2d UP_F2 = PolarPoints(POLYEST.GetPoint2dAt(NV / 2), ang1 - 90 * (Math.PI / 180), DIFERENCA);
                                    // The short test line spans DIFERENCA each way from the middle
                                    // vertex; its id is kept in COLEFASES for later erasure.
                                    ObjectId ID_ESBOFT = CriaEstaca(UP_F1, UP_F2, Color.FromRgb(0,255,0), @"0");
                                    Autodesk.AutoCAD.DatabaseServices.Polyline PLINE = ID_ESBOFT.GetObject(OpenMode.ForRead) as Autodesk.AutoCAD.DatabaseServices.Polyline;
                                    COLEFASES.Add(ID_ESBOFT);

                                    foreach (ObjectId idPolyif in COLECIONADOS)
                                    {
                                        Autodesk.AutoCAD.DatabaseServices.Polyline POLYIF = idPolyif.GetObject(OpenMode.ForRead) as Autodesk.AutoCAD.DatabaseServices.Polyline;

                                        Point3dCollection colInt = new Point3dCollection();
                                        // Neighbours that cross the test line are nearer than
                                        // DIFERENCA along the perpendicular and are skipped. Only
                                        // those between DIFERENCA and DISTANCIA away are joined.
                                        PLINE.IntersectWith(POLYIF, Intersect.OnBothOperands, colInt, IntPtr.Zero, IntPtr.Zero);
                                        if (colInt.Count == 0)
                                        {
                                                // The neighbour must also be open, with its ends
                                                // more than 0.1 apart.
                                                if (POLYIF.GetPoint2dAt(0).GetDistanceTo(POLYIF.GetPoint2dAt(POLYIF.NumberOfVertices - 1)) > 0.1) { 

                                                    // The end of POLYEST is compared with both ends of
                                                    // the neighbour. With d1 3 and d2 50 the neighbour
                                                    // is appended in order; otherwise it is appended
                                                    // reversed, so the joined line always runs from
                                                    // POLYEST's end to the nearer end of the neighbour.
                                                    double d1 = (POLYEST.GetPoint2dAt(POLYEST.NumberOfVertices - 1)).GetDistanceTo(POLYIF.GetPoint2dAt(0));
                                                    double d2 = (POLYEST.GetPoint2dAt(POLYEST.NumberOfVertices - 1)).GetDistanceTo(POLYIF.GetPoint2dAt(POLYIF.NumberOfVertices - 1));
                                                    Autodesk.AutoCAD.Geometry.Point2dCollection PTcOL = new Autodesk.AutoCAD.Geometry.Point2dCollection();


                                                    if (d1 < d2)
                                                    {
                                                        
                                                        for (int i1 = 0; i1 < POLYEST.NumberOfVertices; i1++)
                                                        {
                                                            PTcOL.Add(POLYEST.GetPoint2dAt(i1));
                                                        }

                                                        for (int i2 = 0; i2 < POLYIF.NumberOfVertices; i2++)
                                                        {
                                                            PTcOL.Add(POLYIF.GetPoint2dAt(i2));
                                                        }

                                                    } 
                                                    else { 
                                                        for (int i1 = 0; i1 < POLYEST.NumberOfVertices; i1++)
                                                        {
                                                            PTcOL.Add(POLYEST.GetPoint2dAt(i1));
                                                        }

                                                        for (int i2 = POLYIF.NumberOfVertices - 1; i2 >= 0; i2--)
                                                        {
                                                            PTcOL.Add(POLYIF.GetPoint2dAt(i2));
                                                        }
                                                    }
                                                    // Writes the joined vertex list through
                                                    // CriaPlineLayer. Nothing here erases POLYEST or the
                                                    // neighbour.
                                                    CriaPlineLayer(PTcOL, @"0",true, LineWeight.LineWeight000);


                                            }
                                        }
                                        PLINE.Erase();                                        
                                    }



                                }
                            }
                            catch { acDocEditor.WriteMessage("Erro!"); }
                        }
                    }


                    // Test lines not already erased after their use are removed before the
                    // commit so only the joined polylines remain.
                    foreach (ObjectId IDDDD in COLEFASES){
                        if (IDDDD.IsErased) continue;
                        Autodesk.AutoCAD.DatabaseServices.Polyline POLYIDDD = IDDDD.GetObject(OpenMode.ForWrite) as Autodesk.AutoCAD.DatabaseServices.Polyline;
                        POLYIDDD.Erase();
                    }

                    acTrans.Commit();


                }




                f1.Close();
            }
            else
            {
                // If the prompt status is not OK, objects could not be selected        
                Autodesk.AutoCAD.ApplicationServices.Core.Application.ShowAlertDialog(@"Number of objects selected: 0");
            }
        }





       





        /// <summary>
        /// Opens the VIRGULAS dialog modally and returns once it has closed.
        /// </summary>
        [CommandMethod("k51961145")]
        public static void tela_virgulas()
        {
            VIRGULAS f1 = new VIRGULAS();
            
            Acad.ShowModalDialog(f1);





            return;
        }






        /// <summary>
        /// Passes the values to Lisp symbols and queues (vi2). SendStringToExecute only queues the
        /// expression, so it runs after this method returns and the wait cursor covers just the
        /// queueing.
        /// </summary>
        public static void LSP_VIRGULA_PONTOS(double R, double B, double A, double C, double S, double DV)
        {
            Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            doc.SetLispSymbol("RAIO", R);
            doc.SetLispSymbol("BASE", B);
            doc.SetLispSymbol("CMPT", C);
            doc.SetLispSymbol("LGCA", A);
            doc.SetLispSymbol("DEC", S);
            Cursor.Current = Cursors.WaitCursor;
            Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.SendStringToExecute(@"(vi2) ", false, true, false);
            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Marks each selected polyline wherever the surface elevation has changed by DV since the
        /// last mark, walking down from its higher end. Each mark calls calcula_virgula with C, S
        /// and the point. After the walk, the polylines in ESBOCOS_VIRGULAS are erased and a Lisp
        /// routine is queued.
        /// </summary>
        public static void pt_por_dv(double R, double B, double A, double C, double S, double DV)
        {
            Autodesk.AutoCAD.ApplicationServices.Document acDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;

            // Get the current document editor ***
            Autodesk.AutoCAD.EditorInput.Editor acDocEditor = acDoc.Editor;

            // Get the current database ***
            Autodesk.AutoCAD.DatabaseServices.Database acCurDb = acDoc.Database;


            //PARAMETROS
            acDoc.SetLispSymbol("RAIO", R);
            acDoc.SetLispSymbol("BASE", B);
            acDoc.SetLispSymbol("CMPT", C);
            acDoc.SetLispSymbol("LGCA", A);




            // Criar Arquivo
            StreamWriter f2 = new StreamWriter(@"c:\teltano\agrocad\data\ltransfer.txt");
            f2.WriteLine(@"(setq LVIRGS nil)");
            f2.Close();





            // Request for objects to be selected in the drawing area           
            TypedValue[] acTypValAr = new TypedValue[1];
            acTypValAr.SetValue(new TypedValue((int)DxfCode.Start, @"LWPOLYLINE"), 0);
            SelectionFilter sf = new SelectionFilter(acTypValAr);
            PromptSelectionResult acSSPrompt;
            acSSPrompt = acDocEditor.GetSelection(sf);


            if (acSSPrompt.Status == PromptStatus.OK) {

                // Criar Arquivo
                StreamWriter f1 = new StreamWriter(@"c:\teltano\agrocad\data\ltransfer.txt");
                f1.WriteLine(@"(setq LVIRGS (list ");
                f1.Close();

    



                //  Armazena os POLYs selecionados
                SelectionSet acSSet = acSSPrompt.Value;


                using (Transaction acTrans = acCurDb.TransactionManager.StartTransaction())
                {
                    try
                    {

                        // The first surface of the document is always used here, with no prompt;
                        // opening a document without surfaces throws at this index.
                        ObjectId ID_SUP = Autodesk.Civil.ApplicationServices.CivilApplication.ActiveDocument.GetSurfaceIds()[0];

                        Autodesk.Civil.DatabaseServices.TinSurface surface = (acTrans.GetObject(ID_SUP, OpenMode.ForWrite) as Autodesk.Civil.DatabaseServices.TinSurface);

                        List<Autodesk.AutoCAD.Geometry.Point2dCollection> esbECNT = new List<Autodesk.AutoCAD.Geometry.Point2dCollection>();

                        // Reset for this run so the cleanup transaction below erases only ids
                        // added while these polylines are walked.
                        ESBOCOS_VIRGULAS = new List<ObjectId>();



                        for (int i = 0; i < acSSet.Count; i++)
                        {
                            ObjectId idPoly = acSSet.GetObjectIds()[i];
                            Autodesk.AutoCAD.DatabaseServices.Polyline POLY = acTrans.GetObject(idPoly, OpenMode.ForWrite) as Autodesk.AutoCAD.DatabaseServices.Polyline;
                            Autodesk.AutoCAD.DatabaseServices.Entity ENT = acTrans.GetObject(idPoly, OpenMode.ForWrite) as Autodesk.AutoCAD.DatabaseServices.Entity;

                            if (POLY != null)
                            {
                                double distpoly = POLY.Length;
                                // Only the first and last sampled Z values are used, to tell which
                                // end of the polyline is higher.
                                Autodesk.AutoCAD.Geometry.Point3dCollection PONTOS = surface.SampleElevations(idPoly);


                                if (PONTOS.Count > 1) {
                                    double COTA_INICIAL = PONTOS[0].Z;
                                    double COTA_FINAL = PONTOS[PONTOS.Count - 1].Z;

                                    double COTA_ATUAL = COTA_INICIAL;

                                    // Inverter pl
                                    if (COTA_FINAL > COTA_INICIAL) {
                                        POLY.ReverseCurve();
                                        COTA_ATUAL = COTA_FINAL;
                                    }

                                    // Steps of 0.1 along the polyline. With DV 1 and a start at
                                    // 110, the first mark falls at the first sample at or below
                                    // 109 and the next at or below 108, each mark becoming the new
                                    // reference.
                                    for (double D = 0; D < distpoly; D += 0.1) {
                                        Autodesk.AutoCAD.Geometry.Point3d ptCurvaDist = POLY.GetPointAtDist(D);

                                        try
                                        {
                                            double COTA_FUTURA = surface.FindElevationAtXY(ptCurvaDist.X, ptCurvaDist.Y);
                                            if (Math.Abs(COTA_ATUAL - COTA_FUTURA) >= DV)
                                            {
                                                calcula_virgula(C, S, ptCurvaDist);
                                                COTA_ATUAL = COTA_FUTURA;
                                            }
                                        }
                                        catch { }
                                    }
                                }
                            }
                        }



                        acTrans.Commit();
                    }
                    catch (Autodesk.AutoCAD.Runtime.Exception ex)
                    {
                        // An AutoCAD error shows its message and rolls back the reversals and
                        // anything else done in this transaction.
                        MessageBox.Show(ex.Message.ToString());
                        acTrans.Abort();
                    }
                }





                // Opened in append mode so the entries written during the walk are kept and closed
                // by this text.
                StreamWriter f3 = new StreamWriter(@"c:\teltano\agrocad\data\ltransfer.txt", true);
                f3.WriteLine(@")) ");
                f3.Close();


            }























            // Runs whether or not a selection was made, erasing every polyline listed in
            // ESBOCOS_VIRGULAS.
            using (Transaction acTrans = acCurDb.TransactionManager.StartTransaction())
            {
                try
                {
                    foreach (var al in ESBOCOS_VIRGULAS)
                    {
                        Autodesk.AutoCAD.DatabaseServices.Polyline POLY = acTrans.GetObject(al, OpenMode.ForWrite) as Autodesk.AutoCAD.DatabaseServices.Polyline;
                        Autodesk.AutoCAD.DatabaseServices.Entity ENT = acTrans.GetObject(al, OpenMode.ForWrite) as Autodesk.AutoCAD.DatabaseServices.Entity;
                        if (POLY != null)
                        {
                            POLY.Erase();
                        }
                    }                    
                    acTrans.Commit();
                    
                }
                catch (Autodesk.AutoCAD.Runtime.Exception ex)
                {
                    // Errors during cleanup abort it silently.
                    acTrans.Abort();
                }
            }







            Cursor.Current = Cursors.WaitCursor;
            // Queued like (vi2) above, so (geometria_virgula) runs only after this method has
            // returned and the transfer file has been closed.
            Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.SendStringToExecute(@"(geometria_virgula) ", false, true, false);
            Cursor.Current = Cursors.Default;
        }



    }
}
