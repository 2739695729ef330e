/*
 * Finds, around each picked point, the directions in which the first TIN surface falls at a target
 * percent slope over a fixed radius, draws each result as a comma-shaped sketch, and hands the
 * coordinates to a Lisp script through document symbols and a transfer file. pt_por_pt writes the
 * opening of an LVIRGS list and resets the shared static ESBOCOS_VIRGULAS. For each pick it calls
 * calcula_virgula, which calls DesenhaVirgula to append one list entry and record the sketch id.
 * It then closes the list, erases the recorded sketches and queues (geometria_virgula).
 * Separately, the k31399 command offsets rows from two guide polylines with DotSpatial buffers,
 * clips them to a field boundary and draws them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;

using DotSpatial.Data;
using DotSpatial.Projections;
using DotSpatial.Topology;
using System.IO;
using AGK_Translation_Loader;


namespace MELROVAN
{
    public partial class PARALELISMO : System.Windows.Forms.Form
    {
        /// <summary>
        /// Runs the pick loop and brackets the transfer file: it writes the opening of the LVIRGS
        /// list, lets each accepted pick append one entry, then writes the closing parentheses so
        /// the file holds a single setq form. C is passed on as the sampling radius and S as the
        /// target slope percent.
        /// </summary>
        public static void pt_por_pt(double R, double B, double A, double C, double S, double DV)
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
            Editor ed = doc.Editor;
            Database db = doc.Database;

            // These symbols stay set in the document's Lisp environment, where the script queued
            // at the end can read them.
            doc.SetLispSymbol("RAIO", R);
            doc.SetLispSymbol("BASE", B);
            doc.SetLispSymbol("CMPT", C);
            doc.SetLispSymbol("LGCA", A);

            StreamWriter blspw = new StreamWriter("c:\\teltano\\agrocad\\data\\ltransfer.txt");
            blspw.WriteLine("(setq LVIRGS nil)");
            blspw.Close();
            // Opening without the append flag truncates the file, so only this opening text
            // remains; every later writer passes true and appends after it.
            StreamWriter lspw = new StreamWriter("c:\\teltano\\agrocad\\data\\ltransfer.txt");
            lspw.WriteLine("(setq LVIRGS (list ");
            lspw.Close();

            PromptPointOptions PPO = new PromptPointOptions("\nIndique o ponto de inserção: ");
            // AllowNone lets Enter end picking: any status other than OK leaves the loop.
            PPO.AllowNone = true;
            PPO.AllowArbitraryInput = true;
            PromptPointResult PPR = ed.GetPoint(PPO);

            // Shared with DesenhaVirgula, which adds the id of every sketch polyline it draws; it
            // must be reset here before the first calcula_virgula call.
            ESBOCOS_VIRGULAS = new List<ObjectId>();

            while (PPR.Status == PromptStatus.OK)
            {
                Point3d Pt = PPR.Value;

                // Each pick appends at most one entry: calcula_virgula reaches DesenhaVirgula only
                // when it finds two slope directions, and otherwise only prints a message.
                calcula_virgula(C, S, Pt);

                PPR = ed.GetPoint(PPO);
            }

            // Appending closes both the list and the setq opened above; with no accepted picks the
            // file holds an empty list.
            StreamWriter lspw1 = new StreamWriter("c:\\teltano\\agrocad\\data\\ltransfer.txt", true);

            lspw1.WriteLine(")) ");
            lspw1.Close();

            // The sketches are temporary and are erased in one transaction after picking ends; if
            // AutoCAD throws, the transaction is aborted and all sketches stay.
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                try
                {
                    foreach (ObjectId id in ESBOCOS_VIRGULAS)
                    {
                        // The as cast yields null for anything that isn't a Polyline, and only
                        // polylines are erased.
                        Polyline obj = tr.GetObject(id, OpenMode.ForWrite) as Polyline;
                        Autodesk.AutoCAD.DatabaseServices.Entity ent = (Autodesk.AutoCAD.DatabaseServices.Entity)tr.GetObject(id, OpenMode.ForWrite);

                        if (obj != null)
                        {

                            obj.Erase();
                        }
                    }
                    tr.Commit();
                }
                catch (Autodesk.AutoCAD.Runtime.Exception) {
                    tr.Abort();
                }
            }

            

            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
            // SendStringToExecute queues the expression on the command line, so the Lisp routine
            // runs after this method returns, when the transfer file is already complete.
            Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.SendStringToExecute("(geometria_virgula) ", false, true, false);

            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
        }
        

        
        /// <summary>
        /// Samples the first surface on a circle of radius distance around the pick and looks for
        /// the directions where the drop from the centre matches pSloRes percent. Each run of
        /// matching samples contributes its middle point. The first two of these points go to
        /// DesenhaVirgula.
        /// </summary>
        public static void calcula_virgula(double distance, double pSloRes, Point3d pPtRes)
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
            CivilDocument civildoc = Autodesk.Civil.ApplicationServices.CivilApplication.ActiveDocument;
            Database db2 = doc.Database;
            Editor ed2 = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Editor;
            Database db = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database;
            Point2d PC = new Point2d(pPtRes.X, pPtRes.Y);
            using (Transaction trans = db.TransactionManager.StartTransaction())
            {
                // Any failure in the body below, including a drawing with no surface, ends this
                // pick silently because the catch is empty.
                try

                {
                    // Always uses the first surface in the drawing. A non-TIN surface makes
                    // tinsurf null, so every lookup fails, all elevations stay 0.0 and the
                    // not-found message is printed.
                    ObjectId surfaceId = civildoc.GetSurfaceIds()[0];
                    TinSurface tinsurf = trans.GetObject(surfaceId, OpenMode.ForRead) as TinSurface;

                    List<Point2d> PTSPOS = new List<Point2d>();
                    List<Point2d> PTSFIM = new List<Point2d>();

                    double z1 = 0.0;
                    // A failed lookup, for instance a pick outside the surface, leaves z1 at 0.0,
                    // and the check below then rejects every sample.
                    try
                    {
                        z1 = tinsurf.FindElevationAtXY(pPtRes.X, pPtRes.Y);
                    }
                    catch
                    {
                    }

                    // Sweeps a full circle in 0.1-degree steps, about 3600 samples at the given
                    // radius.
                    for (double b = 0.0; b < 360.0; b = b + 0.1)
                    {
                        try
                        {
                            double ba1 = b / 180 * Math.PI;
                            Point2d p1 = new Point2d(PC.X + distance * Math.Cos(ba1), PC.Y + distance * Math.Sin(ba1));

                            double z2 = 0.0;
                            try
                            {
                                z2 = tinsurf.FindElevationAtXY(p1.X, p1.Y);
                            }
                            catch
                            {
                            }

                            // An elevation of exactly 0.0 is treated as missing, both at the
                            // centre and at the sample.
                            if (z1 != 0.0 && z2 != 0.0)
                            {
                                // Percent slope from the centre down to the sample, positive where
                                // the terrain falls outwards. Example: distance 10, z1 100, z2
                                // 99.5 gives 0.5 / 10 * 100 = 5.
                                double sl = (z1 - z2) / distance * 100;
                                // The tolerance is 1% of the target value, not one slope point: a
                                // target of 5 accepts 4.95 to 5.05.
                                if (sl <= pSloRes * 1.01 && sl >= pSloRes * 0.99)
                                {
                                    PTSPOS.Add(p1);
                                }
                                else
                                {
                                    // Consecutive accepted samples form a run, and when a rejected
                                    // sample ends it, the run's middle sample stands for it.
                                    // Example: hits at 30.0 to 30.4 degrees give five points,
                                    // index 5 / 2 = 2, so 30.2 degrees. A run still open when the
                                    // sweep reaches 360 degrees is not recorded.
                                    if (PTSPOS.Count > 0)
                                    {
                                        PTSFIM.Add(PTSPOS[PTSPOS.Count / 2]);
                                        PTSPOS.Clear();
                                    }
                                }
                            }
                        }
                        catch
                        {
                        }
                    }

                    // Two directions are needed because DesenhaVirgula reads PTS[0] and PTS[1];
                    // when more are found, only the two with the lowest sweep angles are used.
                    if (PTSFIM.Count > 1)
                    {
                        DesenhaVirgula(PTSFIM, PC);
                    }
                    else
                    {
                        ed2.WriteMessage(I18n.TXT("@f1_string22"));
                    }
                }

                catch { }

                trans.Commit();
            }
            
        }

        //------------------------------ Desenha Exemplo ------------------------------//
        public static void DesenhaVirgula(List<Point2d> PTS,Point2d PC)
        {
            // Draws the comma for one pick and appends its entry to the transfer file. The ends
            // are ordered by which side of the first arm is lower on the surface. The file must
            // already hold the opening written by pt_por_pt, and ESBOCOS_VIRGULAS must already
            // exist.
            Document doc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
            CivilDocument civildoc = Autodesk.Civil.ApplicationServices.CivilApplication.ActiveDocument;
            Database db2 = doc.Database;
            Editor ed2 = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Editor;
            Database db = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database;

            // The first two run midpoints, in sweep order, become the two arm ends.
            Point2d p2dA1 = PTS[0];
            Point2d p2dA2 = PTS[1];

            // Midpoint of each arm, from the pick to its end.
            Point2d ptmeio1 = new Point2d((PC.X + p2dA1.X) / 2.0, (PC.Y + p2dA1.Y) / 2.0);
            Point2d ptmeio2 = new Point2d((PC.X + p2dA2.X) / 2.0, (PC.Y + p2dA2.Y) / 2.0);

            double direcao1 = PC.GetVectorTo(p2dA1).Angle;
            double direcao2 = PC.GetVectorTo(p2dA2).Angle;

            // Points taken with PolarPoints 0.25 units to the left (+90°) and right (−90°) of the
            // first arm's direction at its midpoint; their elevations decide the order of the ends
            // below.
            Point2d p2dM11 = PolarPoints(ptmeio1, direcao1 + (Math.PI / 2), 0.25);
            Point2d p2dM12 = PolarPoints(ptmeio1, direcao1 - (Math.PI / 2), 0.25);

            Point2d p2dM21 = PolarPoints(ptmeio2, direcao2 + (Math.PI / 2), 0.25);
            Point2d p2dM22 = PolarPoints(ptmeio2, direcao2 - (Math.PI / 2), 0.25);

            double z2 = 0.0;
            double z3 = 0.0;
            
            // This transaction only reads the surface, so disposing it without a commit changes
            // nothing.
            using (Transaction trans = db.TransactionManager.StartTransaction())
            {
                try

                {
                    ObjectId surfaceId = civildoc.GetSurfaceIds()[0];
                    TinSurface tinsurf = trans.GetObject(surfaceId, OpenMode.ForRead) as TinSurface;

                    List<Point2d> PTSPOS = new List<Point2d>();
                    List<Point2d> PTSFIM = new List<Point2d>();
                    
                    // A failed lookup leaves its value at 0.0: if both fail, no swap happens; if
                    // only the second fails, any positive z2 triggers the swap.
                    try
                    {
                        z2 = tinsurf.FindElevationAtXY(p2dM11.X, p2dM11.Y);
                        z3 = tinsurf.FindElevationAtXY(p2dM12.X, p2dM12.Y);
                    }
                    catch
                    {
                    }
                }
                catch
                {
                }
            }

            double ang1 = Form1.angincpts(p2dA1, PC, p2dA2);
            double ang2 = Form1.angccw(p2dA1, p2dA2, PC);

            Point2dCollection NOVO5 = new Point2dCollection();
            NOVO5.Add(p2dA1);
            NOVO5.Add(PC);
            NOVO5.Add(p2dA2);
            // Draws end A1, then the pick, then end A2 on layer 0; a valid id is recorded so
            // pt_por_pt can erase the sketch when picking ends.
            ObjectId Plin5 = CriaPlineLayer(NOVO5, "0", false, (LineWeight)0);
            if (Plin5 != ObjectId.Null)
            {
                ESBOCOS_VIRGULAS.Add(Plin5);
            }

            Point2d A1 = p2dA1;
            Point2d A2 = p2dA2;
            // When the right side of the first arm is lower than its left, the second arm's end is
            // listed first; the symbol and the file line both use this order.
            if (z3 < z2)
            {
                A1 = p2dA2;
                A2 = p2dA1;
            }

            Document Doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;

            // ListBegin and ListEnd wrap the two Point2d values, so the symbol receives a Lisp
            // list of two points.
            TypedValue[] aTypedValue =
                new TypedValue[]  
                {
                    new TypedValue((int)LispDataType.ListBegin),
                    new TypedValue((int)LispDataType.Point2d, A1),
                    new TypedValue((int)LispDataType.Point2d, A2),
                    new TypedValue((int)LispDataType.ListEnd)
                };

            // DADOSVIRGULA holds only the latest pick, while the file line below accumulates every
            // pick.
            Doc.SetLispSymbol("DADOSVIRGULA", aTypedValue); //Cria LispList

            StreamWriter lspw2 = new StreamWriter("c:\\teltano\\agrocad\\data\\ltransfer.txt", true);

            // One entry per pick, centre first and then both ends. InvariantCulture keeps '.' as
            // the decimal separator, so the Lisp reader sees numbers even under a locale that
            // writes decimal commas.
            lspw2.WriteLine("(list (list " + PC.X.ToString(CultureInfo.InvariantCulture) + " " + PC.Y.ToString(CultureInfo.InvariantCulture) + ")(list " + A1.X.ToString(CultureInfo.InvariantCulture) + " " + A1.Y.ToString(CultureInfo.InvariantCulture) + ")(list " + A2.X.ToString(CultureInfo.InvariantCulture) + " " + A2.Y.ToString(CultureInfo.InvariantCulture) + "))");
            lspw2.Close();
        }

        /// <summary>
        /// Draws the same sketch and writes the same symbol and file entry as DesenhaVirgula, but
        /// orders the ends by comparing Form1.angincpts with Form1.angccw instead of surface
        /// elevations. PTS needs at least two points. Its sketch id isn't added to
        /// ESBOCOS_VIRGULAS, so pt_por_pt's clean-up doesn't erase it. The file entry is valid Lisp
        /// only between the list opening and closing written by pt_por_pt.
        /// </summary>
        public static void DesenhaVirgula2(List<Point2d> PTS, Point2d PC, ObjectId SurfaceId)
        {
            Point2d p2dA1 = PTS[0];
            Point2d p2dA2 = PTS[1];

            double ang1 = Form1.angincpts(p2dA1, PC, p2dA2);
            double ang2 = Form1.angccw(p2dA1, p2dA2, PC);

            Point2dCollection coll1 = new Point2dCollection();
            coll1.Add(p2dA1);
            coll1.Add(PC);
            coll1.Add(p2dA2);
            ObjectId Plin5 = CriaPlineLayer(coll1, "0", false,0);

            Point2d p2dA1_ = p2dA1;
            Point2d p2dA2_ = p2dA2;
            // The ends are swapped when the two angles agree within 0.1.
            if (Math.Abs(ang1 - ang2) < 0.1)
            {
                p2dA1_ = p2dA2;
                p2dA2_ = p2dA1;
            }

            Document Doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;

            TypedValue[] aTypedValue =
                new TypedValue[]  
                    {
                        new TypedValue((int)LispDataType.ListBegin),
                        new TypedValue((int)LispDataType.Point2d, p2dA1_),
                        new TypedValue((int)LispDataType.Point2d, p2dA2_),
                        new TypedValue((int)LispDataType.ListEnd)
                    };

            Doc.SetLispSymbol("DADOSVIRGULA", aTypedValue); //Cria LispList

            StreamWriter lspw2 = new StreamWriter("c:\\teltano\\agrocad\\data\\ltransfer.txt", true);

            lspw2.WriteLine("(list (list " + PC.X.ToString(CultureInfo.InvariantCulture) + " " + PC.Y.ToString(CultureInfo.InvariantCulture) + ")(list " + p2dA1_.X.ToString(CultureInfo.InvariantCulture) + " " + p2dA1_.Y.ToString(CultureInfo.InvariantCulture) + ")(list " + p2dA2_.X.ToString(CultureInfo.InvariantCulture) + " " + p2dA2_.Y.ToString(CultureInfo.InvariantCulture) + "))");
            lspw2.Close();
            
        }

        
        
        /// <summary>
        /// The user selects the field boundary polyline, then the two guide polylines. Rows spaced
        /// CAN_EIXOS apart are offset from both guides, clipped to the boundary and drawn on layer
        /// NOM_LAY_PLANTIO, and the boundary polyline is erased. Everything runs in one
        /// transaction, and on any exception only its message is printed.
        /// </summary>
        [CommandMethod("k31399")]
        public void minpr()
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            using (Transaction trans = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction())
            {
                try
                {
                    // CAN_EIXOS must hold a positive number; with zero, the row counts below
                    // become infinite, the integer conversion throws and the command ends with
                    // that message.
                    double CAN_EIXOS = Convert.ToDouble(doc.GetLispSymbol("CAN_EIXOS"));

                    PromptSelectionOptions pso = new PromptSelectionOptions();
                    pso.SingleOnly = false;
                    pso.SinglePickInSpace = true;

                    // DXF group code 0 filters by entity type, so both selections accept only
                    // lightweight polylines.
                    TypedValue[] tva2 = new TypedValue[1] { new TypedValue(0, "LWPOLYLINE") };
                    SelectionFilter sf2 = new SelectionFilter(tva2);

                    // First selection: the field boundary; only its first object is used.
                    PromptSelectionResult psr1 = ed.GetSelection(pso, sf2);

                    if (psr1.Status == PromptStatus.OK)
                    {

                        TypedValue[] tva3 = new TypedValue[1] { new TypedValue(0, "LWPOLYLINE") };
                        SelectionFilter sf3 = new SelectionFilter(tva3);

                        // Second selection: the guide lines; the first two objects are used, so
                        // selecting fewer than two throws.
                        PromptSelectionResult psr2 = ed.GetSelection(pso, sf3);
                        if (psr2.Status == PromptStatus.OK)
                        {
                            // fres holds the boundary polygon, fres3 and fres4 the extended
                            // guides, fres5 and fres6 the row outlines from each guide, and fres8
                            // the clipped pieces to draw.
                            FeatureSet fres = new FeatureSet(FeatureType.Polygon);

                            FeatureSet fres2 = new FeatureSet(FeatureType.Polygon);

                            FeatureSet fres3 = new FeatureSet(FeatureType.Line);

                            FeatureSet fres4 = new FeatureSet(FeatureType.Line);

                            FeatureSet fres5 = new FeatureSet(FeatureType.Line);

                            FeatureSet fres6 = new FeatureSet(FeatureType.Line);

                            FeatureSet fres7 = new FeatureSet(FeatureType.Line);

                            FeatureSet fres8 = new FeatureSet(FeatureType.Line);

                            BlockTable bt = (BlockTable)trans.GetObject(db.BlockTableId, OpenMode.ForRead);
                            BlockTableRecord btr = (BlockTableRecord)trans.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite);

                            SelectionSet ss1 = psr1.Value;
                            SelectionSet ss2 = psr2.Value;

                            ObjectId id_ = ss2.GetObjectIds()[0];
                            Polyline poly_ = trans.GetObject(id_, OpenMode.ForWrite) as Polyline;
                            // Directions pointing out of the start (vertex 1 toward vertex 0) and
                            // out of the end (second-last toward last vertex), so the additions
                            // below extend the guide along its end segments.
                            double ang1 = CalcAng(poly_.GetPoint2dAt(1), poly_.GetPoint2dAt(0));
                            double ang2 = CalcAng(poly_.GetPoint2dAt(poly_.NumberOfVertices - 2), poly_.GetPoint2dAt(poly_.NumberOfVertices - 1));

                            Point2dCollection pts5 = new Point2dCollection();

                            // The guide is copied with an extra point 25 units before its start
                            // and another 25 units past its end, so rows built from it run beyond
                            // the drawn guide until the boundary clips them.
                            pts5.Add(PolarPoints(poly_.GetPoint2dAt(0), ang1, 25.0));

                            for (int i = 0; i < poly_.NumberOfVertices; i++)
                            {
                                pts5.Add(poly_.GetPoint2dAt(i));
                            }

                            pts5.Add(PolarPoints(poly_.GetPoint2dAt(poly_.NumberOfVertices - 1), ang2, 25.0));

                            Coordinate[] Coords2 = new Coordinate[pts5.Count];

                            for (int i = 0; i < pts5.Count; i++)
                            {
                                Coords2[i] = new Coordinate(pts5[i].X, pts5[i].Y);
                            }

                            fres3.AddFeature(new LineString(Coords2));

                            // The second guide is extended by 25 units at both ends in the same
                            // way.
                            ObjectId id2_ = ss2.GetObjectIds()[1];
                            Polyline poly2_ = trans.GetObject(id2_, OpenMode.ForWrite) as Polyline;
                            double ang3 = CalcAng(poly2_.GetPoint2dAt(1), poly2_.GetPoint2dAt(0));
                            double ang4 = CalcAng(poly2_.GetPoint2dAt(poly2_.NumberOfVertices - 2), poly2_.GetPoint2dAt(poly2_.NumberOfVertices - 1));

                            Point2dCollection pts6 = new Point2dCollection();

                            pts6.Add(PolarPoints(poly2_.GetPoint2dAt(0), ang3, 25.0));
                            for (int i = 0; i < poly2_.NumberOfVertices; i++)
                            {
                                pts6.Add(poly2_.GetPoint2dAt(i));
                            }
                            pts6.Add(PolarPoints(poly2_.GetPoint2dAt(poly2_.NumberOfVertices - 1), ang4, 25.0));

                            Coords2 = new Coordinate[pts6.Count];

                            for (int i = 0; i < pts6.Count; i++)
                            {
                                Coords2[i] = new Coordinate(pts6[i].X, pts6[i].Y);
                            }

                            fres4.AddFeature(new LineString(Coords2));

                            int count = poly2_.NumberOfVertices;

                            double closedist = double.MaxValue;
                            double fardist = double.MinValue;
                            Point2d closept = new Point2d();
                            Point2d closept2 = new Point2d();
                            Point2d farpt = new Point2d();
                            Point2d farpt2 = new Point2d();

                            // For each vertex of the second guide, finds the nearest point on the
                            // first guide, extended because of the true argument, and keeps the
                            // closest and farthest pairs; cor1, the closest gap, sets how many
                            // rows each guide gets.
                            for (int i = 0; i < count; i++)
                            {
                                Point3d ptt = poly_.GetClosestPointTo(poly2_.GetPoint3dAt(i), true);
                                if (ptt.DistanceTo(poly2_.GetPoint3dAt(i)) < closedist)
                                {
                                    closedist = ptt.DistanceTo(poly2_.GetPoint3dAt(i));
                                    closept2 = poly2_.GetPoint2dAt(i);
                                    closept = new Point2d(ptt.X, ptt.Y);
                                }
                                if (ptt.DistanceTo(poly2_.GetPoint3dAt(i)) > fardist)
                                {
                                    fardist = ptt.DistanceTo(poly2_.GetPoint3dAt(i));
                                    farpt2 = poly2_.GetPoint2dAt(i);
                                    farpt = new Point2d(ptt.X, ptt.Y);
                                }
                            }


                            double cor1 = closept.GetDistanceTo(closept2);
                            double cor2 = farpt.GetDistanceTo(farpt2);

                            // Direction from the first guide toward the second at their closest
                            // pair.
                            double angulo = Math.Atan2(closept2.Y - closept.Y, closept2.X - closept.X);

                            // A point 0.001 in parameter before closept gives the first guide's
                            // local direction there.
                            double param = poly_.GetParameterAtPoint(poly_.GetClosestPointTo(new Point3d(closept.X, closept.Y, poly_.Elevation), false));

                            Point3d pt1 = poly_.GetPointAtParameter(Math.Max(param - 0.001, poly_.StartParam));

                            double angul = Math.Atan2(closept.Y - pt1.Y, closept.X - pt1.X);

                            Point2d p1 = PolarPoints(closept, angul + (Math.PI / 2.0), 1.0);
                            Point2d p2 = PolarPoints(closept, angul - (Math.PI / 2.0), 1.0);
                            Point2d p3 = PolarPoints(closept, angulo, 1.0);

                            double dist1 = p3.GetDistanceTo(p1);
                            double dist2 = p3.GetDistanceTo(p2);

                            // Rows from the first guide fill half the closest gap. Example: cor1
                            // 50 with CAN_EIXOS 3 gives 25 / 3 = 8.33, truncated to 8 rows at 3,
                            // 6, … 24.
                            int i1 = Convert.ToInt32(Math.Truncate((cor1 / 2.0) / CAN_EIXOS));


                            Polyline poly = new Polyline();
                            IFeatureSet fa5 = new FeatureSet(FeatureType.Polygon);
                            for (int i = 1; i <= i1; i++)
                            {
                                // The buffer of an open line is a band around both sides, and its
                                // outline, stored as a line, forms one row on each side joined
                                // around the ends. fa5 is replaced on each pass, so after the loop
                                // it holds the widest band.
                                fa5 = fres3.Buffer(CAN_EIXOS * i, false);

                                for (int h = 0; h < fa5.Features.Count; h++)
                                {
                                    fres5.AddFeature(new LineString(fa5.Features[h].Coordinates));

                                }
                            }

                            double param2 = poly2_.GetParameterAtPoint(poly2_.GetClosestPointTo(new Point3d(closept2.X, closept2.Y, poly2_.Elevation), false));

                            Point3d pt2 = poly2_.GetPointAtParameter(Math.Max(param2 - 0.001, poly2_.StartParam));

                            double angul1 = Math.Atan2(closept2.Y - pt2.Y, closept2.X - pt2.X);

                            Point2d p11 = PolarPoints(closept2, angul1 + (Math.PI / 2.0), 1.0);
                            Point2d p21 = PolarPoints(closept2, angul1 - (Math.PI / 2.0), 1.0);

                            Point2d p31 = PolarPoints(closept2, angulo + Math.PI, 1.0);

                            double dist11 = p31.GetDistanceTo(p11);
                            double dist21 = p31.GetDistanceTo(p21);

                            // Rows from the second guide span the whole closest gap: with 50 and
                            // 3, that gives 16 rows at 3 … 48.
                            int i2 = Convert.ToInt32(Math.Truncate(cor1 / CAN_EIXOS));


                            IFeatureSet fa6 = new FeatureSet(FeatureType.Line);

                            for (int i = 1; i <= i2; i++)
                            {
                                fa6 = fres4.Buffer(CAN_EIXOS * i, false);

                                for (int h = 0; h < fa6.Features.Count; h++)
                                {
                                    fres6.AddFeature(new LineString(fa6.Features[h].Coordinates));

                                }
                            }

                            FeatureSet fam = new FeatureSet(FeatureType.Line);

                            // Removes from each second-guide row the part inside the first guide's
                            // widest band, so the two row families meet near the middle of the
                            // gap. This needs at least one first-guide band: when cor1 is under
                            // twice CAN_EIXOS, i1 is 0, fa5 has no features and the indexing
                            // throws.
                            for (int k = 0; k < fres6.Features.Count; k++)
                            {
                                fam.AddFeature(fres6.Features[k].Difference(fa5.Features[0]));
                            }

                            ObjectId id1_ = ss1.GetObjectIds()[0];
                            Polyline poly1_ = trans.GetObject(id1_, OpenMode.ForWrite) as Polyline;

                            // converto uma polinha em shp
                            Coordinate[] Coords = new Coordinate[poly1_.NumberOfVertices];

                            for (int i = 0; i < poly1_.NumberOfVertices; i++)
                            {
                                Coords[i] = new Coordinate(poly1_.GetPoint2dAt(i).X, poly1_.GetPoint2dAt(i).Y);
                            }

                            // The boundary's vertices become the clip polygon, and the boundary
                            // polyline itself is erased, so a completed command leaves the rows in
                            // its place.
                            fres.AddFeature(new Polygon(Coords));
                            poly1_.Erase();

                            for (int j = 0; j < fres5.Features.Count; j++)
                            {
                                // Clipping to the boundary can give nothing, one piece or a
                                // multi-part result; each part is added separately so that each
                                // becomes its own polyline.
                                IFeature fsingle = fres5.Features[j].Intersection(fres.Features[0]);

                                if (fsingle != null)
                                {
                                    for (int i = 0; i < fsingle.NumGeometries; i++)
                                    {
                                        fres8.AddFeature(fsingle.GetBasicGeometryN(i));
                                    }
                                }
                            }

                            for (int j = 0; j < fam.Features.Count; j++)
                            {
                                IFeature fsingle = fam.Features[j].Intersection(fres.Features[0]);

                                if (fsingle != null)
                                {
                                    for (int i = 0; i < fsingle.NumGeometries; i++)
                                    {
                                        fres8.AddFeature(fsingle.GetBasicGeometryN(i));
                                    }
                                }
                            }

                            
                            // The row layer name comes from the Lisp symbol NOM_LAY_PLANTIO, which
                            // must be set before the command runs.
                            string NOM_LAY_PLANTIO = doc.GetLispSymbol("NOM_LAY_PLANTIO").ToString();
                            for (int j = 0; j < fres8.Features.Count; j++)
                            {
                                List<Coordinate> lst22 = fres8.Features[j].Coordinates.ToList();
                                Point2dCollection p2c1 = new Point2dCollection();
                                for (int i = 0; i < lst22.Count; i++)
                                {
                                    p2c1.Add(new Point2d(lst22[i].X, lst22[i].Y));
                                }
                                // Each clipped piece is drawn as an open polyline with lineweight
                                // 0.
                                CriaPlineLayer(p2c1, NOM_LAY_PLANTIO, false, (LineWeight)0);
                                
                    
                            }

                        }

                    }

                    // The commit is reached only when no step threw. Otherwise the catch prints
                    // the message and the transaction is disposed uncommitted, which undoes the
                    // boundary erase.
                    trans.Commit();

                }
                catch (System.Exception ex)
                {
                    ed.WriteMessage(ex.Message);
                }

            }

        }



        /// <summary>
        /// Returns the direction from P1 to P2 in radians, between −π and π, computed with Atan2.
        /// Example: (0,0) to (0,2) gives π/2.
        /// </summary>
        public static double CalcAng(Point2d P1, Point2d P2)
        {
            return Math.Atan2(P2.Y - P1.Y, P2.X - P1.X);
        }

    }
}
