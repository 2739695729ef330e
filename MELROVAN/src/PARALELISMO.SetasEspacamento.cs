/*
 * Implements three editor commands over the active drawing. The first places entry or exit arrow
 * blocks at a fixed spacing along a path the user clicks, carrying the leftover distance from one
 * segment to the next. The second reads three thresholds from a text file and samples each
 * selected lightweight polyline at a fixed step. At each sample it draws a red line wherever a
 * neighbouring polyline, found by a fence across the middle of that polyline, lies within the
 * threshold. The third turns each closed strip outline into a centre line, chains centre lines
 * whose ends meet and can then hand the result to a LISP routine for joining. Both batch commands
 * show this form as a progress window while one transaction holds all their reads and writes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Colors;
using System.IO;
namespace MELROVAN
{
    public partial class PARALELISMO : Form
    {
        /// <summary>
        /// Path arrow command: it asks for an access reply, an arrow type, a spacing and a start
        /// point, then loops on further points until the point prompt is cancelled.
        /// </summary>
        [CommandMethod("k1061571c4")]
        public static void FluxoVeiculos()
        {

            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Editor ed = doc.Editor;
            Database db = doc.Database;

            PromptStringOptions pso = new PromptStringOptions("\nAccess Nr: ");
            pso.AllowSpaces = false;

            // The command ends quietly unless the reply equals this fixed string.
            if (doc.Editor.GetString(pso).StringResult != "phNSJC" ) { return; }


            PromptStringOptions pso1 = new PromptStringOptions("\nType: ");
            pso1.AllowSpaces = false;
            // A reply of exactly "E" later selects the entry arrow block. Any other reply,
            // including lower-case "e" or an empty one, selects the exit arrow.
            string strIE = doc.Editor.GetString(pso1).StringResult;

            // Spacing must be positive and non-zero and defaults to 150. It sets both the gap
            // between arrows and, halved, their scale.
            PromptDistanceOptions pdio = new PromptDistanceOptions("\nEspaçamento: ");
            pdio.AllowNegative = false;
            pdio.AllowNone = false;
            pdio.AllowZero = false;
            pdio.AllowArbitraryInput = true;
            pdio.DefaultValue = 150.0;

            double esp = doc.Editor.GetDistance(pdio).Value;

            PromptPointOptions ppo = new PromptPointOptions("");
            ppo.Message = "\nPonto Inicial: ";

            PromptPointResult ppr = doc.Editor.GetPoint(ppo);
            Autodesk.AutoCAD.Geometry.Point3d ptPrev = ppr.Value;

            if(ppr.Status== PromptStatus.Cancel ) { return; }

            // pt is the start of the current segment, and dif is the distance already walked since
            // the last arrow, carried across segments so spacing stays even around corners.
            double d = 0;


            Point2d pt = new Point2d(ptPrev.X, ptPrev.Y);
            double dif = 0;
            int q = 0;
            while(true)
            {
                // Each clicked segment gets its own transaction, so an error in one segment
                // discards only that segment's arrows before the loop moves on.
                using (Transaction tr = db.TransactionManager.StartTransaction())
                {
                    try
                    {
                        ppo.Message = "\nPróximo Ponto: ";
                        ppo.UseBasePoint= true;
                        ppo.BasePoint = ptPrev;
                        PromptPointResult ppr2 = doc.Editor.GetPoint(ppo);
                        Autodesk.AutoCAD.Geometry.Point3d ptAtual = ppr2.Value;
                        // Cancelling the next-point prompt is the only way out of the loop.
                        if (ppr2.Status == PromptStatus.Cancel) { break; }
                        ptPrev = ptAtual;
                        Point2d pt2 = new Point2d(ptAtual.X, ptAtual.Y);
                        d = Math.Sqrt(Math.Pow(pt2.X - pt.X, 2) + Math.Pow(pt2.Y - pt.Y, 2));
                        double ang = Math.Atan2(pt2.Y - pt.Y, pt2.X - pt.X);
                        // Worked example with esp 150: a first 400-long segment gives q = 2 arrows
                        // at 150 and 300, and dif becomes 100. A next 120-long segment gives q =
                        // trunc(220/150) = 1 arrow, 50 along it, which is 150 from the previous
                        // arrow, and dif becomes 70.
                        q = (int)Math.Truncate((d + dif) / esp);
                        // First arrow offset on this segment: the spacing minus what was already
                        // walked on earlier segments.
                        double semEspacoIni = esp - dif;
                        for(int i = 0; i< q; i++)
                        {
                            Point2d ptNext = (PolarPoints(pt, ang, semEspacoIni));
                            // Arrows are rotated to the segment direction in radians from Atan2
                            // and scaled to half the spacing, e.g. 75 for the default of 150.
                            if (strIE == "E") { InsereSetaLog("SETA-ENT", ptNext, esp / 2, ang); } else { InsereSetaLog("SETA-SAI", ptNext, esp / 2, ang); }
                            semEspacoIni += esp;
                        }
                        // Distance past the last arrow placed, handed on to the next segment.
                        dif = (d + dif) - q * esp;
                        pt = pt2;
                        // The arrow inserts run in their own transactions opened while this one is
                        // active, so they become final only through this commit.
                        tr.Commit();
                    }
                    catch
                    {
                        // The message is written and the loop asks for the next point again.
                        ed.WriteMessage("Erro!");
                    }
                }
            }
        }

        /// <summary>
        /// Inserts one reference to the named block at Pt (Z = 0) in the current space, with
        /// uniform scale esp and rotation rot in radians. It runs in its own transaction, which
        /// nests inside any transaction the caller has open.
        /// </summary>
        public static void InsereSetaLog(string strBloco, Point2d Pt, double esp, double rot)
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database dB = doc.Database;

            using (Transaction tr = dB.TransactionManager.StartTransaction())
            {
                BlockTable bt;
                bt = tr.GetObject(dB.BlockTableId, OpenMode.ForRead) as BlockTable;
                ObjectId obj = ObjectId.Null;
                obj = bt[strBloco];

                // A null id means no block is placed. The transaction still commits with nothing
                // changed.
                if (obj != ObjectId.Null)
                {

                    using (BlockReference br = new BlockReference(new Point3d(Pt.X, Pt.Y, 0), obj))
                    {
                        BlockTableRecord ms = (BlockTableRecord)tr.GetObject(dB.CurrentSpaceId, OpenMode.ForWrite);

                        br.ScaleFactors = new Scale3d(esp, esp, esp);
                        br.Rotation = rot;

                        ms.AppendEntity(br);
                        tr.AddNewlyCreatedDBObject(br, true);


                    }
                }
                tr.Commit();

            }
        }
        /// <summary>
        /// Proximity command: for each selected lightweight polyline longer than the step, it finds
        /// neighbours crossed by a perpendicular fence and marks spots along the polyline where a
        /// neighbour is within the threshold.
        /// </summary>
        [CommandMethod("agkespmin")]
        public static void AgkEspMin()
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Editor ed = doc.Editor;
            Database db = doc.Database;

            TypedValue[] acTypValAr = new TypedValue[1];
            acTypValAr.SetValue(new TypedValue((int)DxfCode.Start, "LWPOLYLINE"), 0);
            SelectionFilter acSelFtr = new SelectionFilter(acTypValAr);
            acSSPrompt = ed.GetSelection(acSelFtr);
            if (acSSPrompt.Status == PromptStatus.OK)
            {
                // Only the first line is read. It must hold three numbers separated by semicolons,
                // parsed with the current culture's number format.
                StreamReader sr = new StreamReader("c:\\teltano\\agrocad\\data\\agkpllism.txt");
                string str = sr.ReadLine();
                sr.Close();

                PARALELISMO parFrm = new PARALELISMO();
                parFrm.Show();
                try
                {

                string[] str2 = str.Split(';');
                // Field 0, stored in anguloParalelo, is used as the largest gap that still gets
                // marked. Field 1 is half the fence length, and field 2 is both the sampling step
                // and the minimum polyline length.
                double anguloParalelo = Convert.ToDouble(str2[0]);
                double offset = Convert.ToDouble(str2[1]);
                double distancia = Convert.ToDouble(str2[2]);

                

                SelectionSet acSSet = acSSPrompt.Value;
                
                using (Transaction trx = db.TransactionManager.StartTransaction())
                {
                    // The progress bar runs from 0 to the selection count and is stepped once per
                    // selected object, whether or not that object is processed.
                    parFrm.andamento.Maximum = acSSet.Count;
                    parFrm.andamento.Minimum = 0;
                    parFrm.andamento.Value = 0;
                    parFrm.txtAndamento.Text = "PROCESSANDO...";
                    parFrm.txtAndamento.Refresh();

                    // Holds handle pairs already linked, stored as base+neighbour. Both orders are
                    // checked, so each pair of polylines is compared from only one side.
                    List<string> lstPl = new List<string>();
                    string strBase = "";
                    string strJoin = "";
                    for (int i = 0; i < acSSet.Count; i++)
                    {
                        parFrm.andamento.Value++;

                        ObjectId objId = acSSet.GetObjectIds()[i];

                        strBase = objId.Handle.ToString();

                        DBObject obj = trx.GetObject(objId, OpenMode.ForRead);

                        

                        Polyline p = obj as Polyline;

                        double d = 0;
                        Point3dCollection pc = new Point3dCollection();
                        Point2d ptPerp1 = new Point2d();
                        Point2d ptPerp2 = new Point2d();

                        if (p != null)
                        {
                            // Polylines no longer than the sampling step are skipped.
                            if (p.Length > distancia)
                            {

                                try
                                {

                                    int numOfvertex = p.NumberOfVertices;
                                    // Picks the middle segment that sets the fence direction. With
                                    // 2 vertices it is the midpoint to the end, with 3 it is
                                    // vertices 1 to 2, and otherwise it is vertex n/2 to n/2+1,
                                    // e.g. vertices 3 and 4 for n = 6.
                                    switch (numOfvertex)
                                    {
                                        case 2:
                                            Point2d p1 = p.GetPoint2dAt(0);
                                            Point2d p2 = p.GetPoint2dAt(1);
                                            ptPerp1 = new Point2d((p1.X + p2.X) / 2, (p1.Y + p2.Y) / 2);
                                            ptPerp2 = p2;
                                            break;
                                        case 3:
                                            ptPerp1 = p.GetPoint2dAt(1);
                                            ptPerp2 = p.GetPoint2dAt(2);
                                            break;
                                        default:
                                            ptPerp1 = p.GetPoint2dAt(numOfvertex / 2);
                                            ptPerp2 = p.GetPoint2dAt((numOfvertex / 2) + 1);
                                            break;
                                    }

                                    
                                    double ang = Math.Atan2(ptPerp1.Y - ptPerp2.Y, ptPerp1.X - ptPerp2.X);
                                    // The fence runs through vertex n/2, perpendicular to that
                                    // segment, reaching offset on each side. For 2 vertices, n/2
                                    // is the end vertex.
                                    Point2d ptPara1 = PolarPoints(p.GetPoint2dAt(numOfvertex / 2), ang + (Math.PI / 2), offset);
                                    Point2d ptPara2 = PolarPoints(p.GetPoint2dAt(numOfvertex / 2), ang - (Math.PI / 2), offset);

                                    pc.Add(new Point3d(ptPara1.X, ptPara1.Y, 0));
                                    pc.Add(new Point3d(ptPara2.X, ptPara2.Y, 0));


                                    // As an editor selection, the fence only picks up objects
                                    // shown in the current view, and it includes the polyline
                                    // itself, which the handle test below drops.
                                    PromptSelectionResult psr = ed.SelectFence(pc);
                                    SelectionSet ss = psr.Value;

                                    List<ObjectId> lstOID = new List<ObjectId>();

                                    for (int j = 0; j < ss.Count; j++)
                                    {
                                        strJoin = ss.GetObjectIds()[j].Handle.ToString();
                                        // A neighbour is kept only if it is not the base polyline
                                        // and the pair has not been recorded in either order.
                                        if (strJoin != strBase && !lstPl.Contains(strBase + "|" + strJoin) && !lstPl.Contains(strJoin + "|" + strBase))
                                        {
                                            lstOID.Add(ss.GetObjectIds()[j]) ;
                                            lstPl.Add(strBase + "|" + strJoin);
                                        }
                                        
                                    }

                                    Point2d ptPrev = new Point2d();
                                    double d_perim = 0;
                                    int n_perim = 0;
                                    List<string> lstBlcs = new List<string>();
                                    // Walks the polyline's segments with the same carry-over
                                    // scheme as the arrow command, using distancia as the step, so
                                    // samples stay evenly spaced around vertices.
                                    for (int bl = 0; bl < numOfvertex; bl++)
                                    {
                                        Point2d ptAtual = p.GetPoint2dAt(bl);

                                        if (bl > 0)
                                        {
                                            d = Math.Sqrt(Math.Pow(ptAtual.X - ptPrev.X, 2) + Math.Pow(ptAtual.Y - ptPrev.Y, 2));
                                            double ang2 = Math.Atan2(ptAtual.Y - ptPrev.Y, ptAtual.X - ptPrev.X);
                                            n_perim = (int)Math.Truncate((d + d_perim) / distancia);
                                            double semEspaco = distancia - d_perim;

                                            for (int j = 0; j < n_perim; j++)
                                            {
                                                Point3dCollection pc2 = new Point3dCollection();
                                                Point2d ptNext = (PolarPoints(ptPrev, ang2, semEspaco));

                                                // A short perpendicular stake, 0.2 long, green on
                                                // layer 0, is drawn at the sample. It exists only to
                                                // be intersected and is erased after the neighbours
                                                // are checked.
                                                ObjectId objIdPerp = CriaEstaca(PolarPoints(ptNext, ang2 + (Math.PI / 2), 0.1),
                                                    PolarPoints(ptNext, ang2 - (Math.PI / 2), 0.1), Color.FromRgb(0, 255, 0), "0");
                                                Polyline plPerp = objIdPerp.GetObject(OpenMode.ForWrite) as Polyline;

                                                foreach (ObjectId oid in lstOID)
                                                {
                                                    Polyline plOuter = oid.GetObject(OpenMode.ForRead) as Polyline;
                                                    if (plOuter == null) continue;
                                                    // ExtendThis treats the short stake as an unbounded
                                                    // line, so it meets a neighbour at any distance.
                                                    // Points go into pc2, which is shared across all
                                                    // neighbours of this sample.
                                                    plPerp.IntersectWith(plOuter, Intersect.ExtendThis, pc2, IntPtr.Zero, IntPtr.Zero);
                                                    foreach (Point3d pp in pc2)
                                                    {
                                                        // Only crossings no farther than the threshold from
                                                        // the sample are marked.
                                                        if (Math.Sqrt(Math.Pow(ptNext.X - pp.X, 2) + Math.Pow(ptNext.Y - pp.Y, 2)) <= anguloParalelo )
                                                        {
                                                            // Keys are built from coordinates rounded to one
                                                            // decimal in both orders, so the same
                                                            // sample-to-crossing pair is not drawn twice. This
                                                            // includes points revisited because pc2 keeps
                                                            // earlier neighbours' crossings.
                                                            string str1 = ptNext.X.ToString("0.0") +
                                                                ptNext.Y.ToString("0.0") +
                                                                pp.X.ToString("0.0") +
                                                                pp.Y.ToString("0.0");
                                                            string str2b = pp.X.ToString("0.0") +
                                                                pp.Y.ToString("0.0") +
                                                                ptNext.X.ToString("0.0") +
                                                                ptNext.Y.ToString("0.0");

                                                            if (!lstBlcs.Contains(str1) && !lstBlcs.Contains(str2b))
                                                            {
                                                                Color col = Color.FromRgb(255, 0, 0);
                                                                // The red line runs from the sample to the crossing
                                                                // point, on layer 0.
                                                                objIdPerp = CriaEstaca(ptNext, new Point2d(pp.X, pp.Y), col, "0");
                                                                lstBlcs.Add(str1);
                                                            }
                                                        }
                                                    }
                                                }
                                                plPerp.Erase(true);
                                                semEspaco += distancia;
                                            }
                                            // Leftover distance past the last sample, carried into
                                            // the next segment.
                                            d_perim = d + d_perim - n_perim * distancia;
                                        }
                                        ptPrev = ptAtual;
                                    }
                                }
                                catch { ed.WriteMessage("Erro!"); }
                            }
                        }
                        else
                        {
                            // For the older 2D and 3D polyline types, the vertex positions are
                            // only written to the command line.
                            Polyline2d p2 = obj as Polyline2d;

                            if (p2 != null)
                            {
                                foreach (ObjectId vert in p2)
                                {
                                    Vertex2d v2d = trx.GetObject(vert, OpenMode.ForRead) as Vertex2d;
                                    ed.WriteMessage("\n" + v2d.Position.ToString());
                                }
                            }
                            else
                            {
                                Polyline3d p3 = obj as Polyline3d;

                                if (p3 != null)
                                {
                                    foreach (ObjectId vert in p3)
                                    {
                                        PolylineVertex3d v3d = trx.GetObject(vert, OpenMode.ForRead) as PolylineVertex3d;
                                        ed.WriteMessage("\n" + v3d.Position.ToString());
                                    }
                                }
                            }
                        }

                        
                        
                    }
                    // All marking lines and stake erasures are kept by this single commit. The
                    // progress form is closed afterwards.
                    trx.Commit();
                }
                }
                finally
                {
                    parFrm.Close();
                }
            }
            else
            {
                Autodesk.AutoCAD.ApplicationServices.Core.Application.ShowAlertDialog("Number of objects selected: 0");
            }
        }



        /// <summary>
        /// Centre-line command: each selected closed strip outline is folded in half to get a
        /// centre line. Centre lines whose ends touch are chained into one polyline on layer AXS
        /// COVERAGES.
        /// </summary>
        [CommandMethod("k6512")]
        public static void Cvl()
        {

            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Editor ed = doc.Editor;
            Database db = doc.Database;
            TypedValue[] acTypValAr = new TypedValue[1];
            acTypValAr.SetValue(new TypedValue((int)DxfCode.Start, "LWPOLYLINE"), 0);
            SelectionFilter acSelFtr = new SelectionFilter(acTypValAr);
            acSSPrompt = ed.GetSelection(acSelFtr);
            if (acSSPrompt.Status == PromptStatus.OK)
            {

                PARALELISMO parFrm = new PARALELISMO();
                parFrm.Show();

                SelectionSet acSSet = acSSPrompt.Value;
                using (Transaction trx = db.TransactionManager.StartTransaction())
                {

                    parFrm.andamento.Maximum = acSSet.Count;
                    parFrm.andamento.Minimum = 0;
                    parFrm.andamento.Value = 0;
                    parFrm.txtAndamento.Text = "PROCESSANDO...";
                    parFrm.txtAndamento.Refresh();

                    // Running chain of centre-line points, carried across polylines in selection
                    // order.
                    Point2dCollection ptFinal = new Point2dCollection();

                    for (int i = 0; i < acSSet.Count; i++)
                    {

                        parFrm.andamento.Value++;

                        ObjectId objId = acSSet.GetObjectIds()[i];
                        Polyline p = trx.GetObject(objId, OpenMode.ForRead) as Polyline;


                        if (p != null)
                        {
                            try
                            {

                                int numOfvertex = p.NumberOfVertices;

                                    

                                    List<Point2d> lstP = new List<Point2d>();
                                    for (int l = 0; l < numOfvertex; l++)
                                    {
                                        lstP.Add(p.GetPoint2dAt(l));
                                    }



                                    // With more than 5 vertices, the order is reversed when
                                    // Form1.AnguloInterno for the first three vertices is under
                                    // 135. The result decides which half pairs with which.
                                    if (lstP.Count > 5)
                                    {
                                        Point2d pTest0 = lstP[0]; Point2d pTest1 = lstP[1]; Point2d pTest2 = lstP[2];
                                        if (MELROVAN.Form1.AnguloInterno(pTest0, pTest1, pTest2) < 135)
                                        {
                                            lstP.Reverse();
                                        }
                                    }
                                    else
                                    {
                                        
                                        // Shorter outlines need at least 3 vertices here.
                                        // Otherwise the index throws and the catch below reports
                                        // the error.
                                        double dVert1 = Math.Sqrt(Math.Pow(lstP[1].X - lstP[0].X, 2) + Math.Pow(lstP[1].Y - lstP[0].Y, 2));
                                        double dVert2 = Math.Sqrt(Math.Pow(lstP[2].X - lstP[1].X, 2) + Math.Pow(lstP[2].Y - lstP[1].Y, 2));
                                        // Example with 4 vertices A(0,0) B(100,0) C(100,10)
                                        // D(0,10): A is added again, the first edge (100) is
                                        // longer than the second (10), so the list reverses to A D
                                        // C B A. Dropping the first point gives D C B A, which
                                        // makes the long edges pair up.
                                        if (lstP.Count == 5)
                                        {
                                            if (dVert2 > dVert1) { lstP.Reverse(); }
                                            lstP.RemoveAt(4); 
                                        }
                                        else
                                        {
                                            lstP.Add(lstP[0]);
                                            if (dVert1 > dVert2) { lstP.Reverse(); }
                                            lstP.RemoveAt(0);
                                        }
                                    }

                                    // Uses the original vertex count. For the example, fim1 = 2,
                                    // the first half is D C, the reversed second half is A B, and
                                    // the midpoints are (0,5) and (100,5).
                                    int fim1 = Convert.ToInt32(Math.Truncate(numOfvertex / 2.0));
                                    List<Point2d> ptListIni = new List<Point2d>();
                                    List<Point2d> ptListFim = new List<Point2d>();
                                    for (int j = 0; j < fim1; j++)
                                    {
                                        Point2d pp1 = lstP[j];
                                        ptListIni.Add(pp1);
                                    }
                                    for (int j = fim1; j < fim1 * 2; j++)
                                    {
                                        Point2d pf1 = lstP[j];
                                        ptListFim.Add(pf1);
                                    }
                                    ptListFim.Reverse();

                                    List<Point2d> ptFinalPoly = new List<Point2d>();
                                    for (int j = 0; j < fim1; j++)
                                    {
                                        double cx = (ptListIni[j].X + ptListFim[j].X) / 2;
                                        double cy = (ptListIni[j].Y + ptListFim[j].Y) / 2;

                                        ptFinalPoly.Add(new Point2d(cx, cy));
                                    }
                                    // A centre line with a single point is dropped.
                                    if (ptFinalPoly.Count > 1)
                                    {

                                        if (ptFinal.Count > 0)
                                        {
                                            Point2d ptLast2 = ptFinal[ptFinal.Count - 1];
                                            Point2d ptCurr1 = ptFinalPoly[0];
                                            Point2d ptCurr2 = ptFinalPoly[ptFinalPoly.Count - 1];

                                            double dTest1 = Math.Sqrt(Math.Pow(ptCurr1.X - ptLast2.X, 2) + Math.Pow(ptCurr1.Y - ptLast2.Y, 2));
                                            double dTest3 = Math.Sqrt(Math.Pow(ptCurr2.X - ptLast2.X, 2) + Math.Pow(ptCurr2.Y - ptLast2.Y, 2));

                                            // If the new line starts within 1 unit of the chain's
                                            // end, it is appended as is. If it ends there, it is
                                            // reversed first. Otherwise the chain so far is drawn
                                            // and a new chain begins.
                                            if (dTest1 < 1)
                                            {
                                                ptFinal.AddRange(ptFinalPoly.ToArray());
                                            }
                                            else if (dTest3 < 1)
                                            {
                                                ptFinalPoly.Reverse();
                                                ptFinal.AddRange(ptFinalPoly.ToArray());
                                            }
                                            else
                                            {
                                                CriaPlineLayer(ptFinal, "AXS COVERAGES", false, LineWeight.LineWeight000);
                                                ptFinal.Clear();
                                                ptFinal.AddRange(ptFinalPoly.ToArray());
                                            }
                                        }
                                        else
                                        {
                                            ptFinal.AddRange(ptFinalPoly.ToArray());
                                        }

                                    }
                            
                        }
                            catch { ed.WriteMessage("Erro!"); }
                        }



                    }

                    // The last chain is drawn only if it has at least two points.
                    if (ptFinal.Count > 1)
                    {
                        CriaPlineLayer(ptFinal, "AXS COVERAGES", false, LineWeight.LineWeight000);
                    }
                    trx.Commit();
                }
                parFrm.Close();
                // The answer is asked after the transaction commits. A Yes queues the LISP call to
                // run once this command has returned.
                if (System.Windows.Forms.MessageBox.Show("Deseja unir os segmentos como polilinhas?", "Unir?", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.
                        SendStringToExecute("(junta_eixos_cvg) ", false, true, false);
                }
            }
        }

        /// <summary>
        /// Joins the entity joinId into srcId and erases joinId, all in one transaction.
        /// </summary>
        public static void JuntaPolylines(ObjectId srcId, ObjectId joinId)
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Editor ed = doc.Editor;
            Database db = doc.Database;
            try
            {
                using (Transaction tr = db.TransactionManager.StartTransaction())
                {
                    Entity srcEnt = tr.GetObject(srcId, OpenMode.ForRead) as Entity;
                    Entity joinEnt = tr.GetObject(joinId, OpenMode.ForRead) as Entity;

                    // Upgrade the source entity and perform the Join operation
                    srcEnt.UpgradeOpen();
                    srcEnt.JoinEntity(joinEnt);

                    // Remove the join entity and commit the transaction
                    joinEnt.UpgradeOpen();
                    joinEnt.Erase();
                    tr.Commit();
                }
            }
            catch (System.Exception ex)
            {
                // Any exception leaves the transaction uncommitted, so neither the join nor the
                // erase is kept, and the message goes to the command line.
                ed.WriteMessage(ex.Message);
            }
        }
    }
}
