using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.EditorInput;

namespace MELROVAN
{
    public partial class Form1: System.Windows.Forms.Form
    {
        [CommandMethod("TestMe2")]
        public void test2()
        {
            Editor ed = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor;
            ObjectIdCollection ids = new ObjectIdCollection();

            // Ask the user to select an object
            PromptSelectionOptions pso = new PromptSelectionOptions();
            pso.MessageForAdding = "Selecione a curva: ";
            // Pick details are filled in only when this is set, so PickPoint below depends on it.
            pso.PrepareOptionalDetails = true;
            // Selection ends after a single pick, with no window or crossing.
            pso.SinglePickInSpace = true;
            PromptSelectionResult psr = ed.GetSelection(pso);
            if (psr.Status != PromptStatus.OK)
                return;

            SelectedObjectCollection objs = psr.Value;

            foreach (SelectedObject obj in objs)
            {
                // Only objects chosen by a pick carry a PickPointDescriptor, so the cast is
                // limited to them.
                if (obj.SelectionMethod == SelectionMethod.PickPoint)
                {
                    PickPointDescriptor pick = (obj as PickPointSelectedObject).PickPoint;
                    // PointOnLine is a point on the pick ray through the cursor, not on the curve
                    // itself.
                    ed.WriteMessage(pick.PointOnLine.ToString());
                }
            }
        }
        [CommandMethod("Testo")]
        public void Testo()
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            // Prompt for the first end of the fillet
            PromptPointOptions optAdd = new PromptPointOptions("\nFirst point: ");
            PromptPointResult resAdd = ed.GetPoint(optAdd);
            if (resAdd.Status != PromptStatus.OK)
                return; Point3d pt1 = resAdd.Value;

            // Prompt for the second end of the fillet
            optAdd.Message = "\nSecond point: ";
            // Rubber-bands the prompt from the previous point.
            optAdd.BasePoint = pt1;
            optAdd.UseBasePoint = true;
            resAdd = ed.GetPoint(optAdd);
            if (resAdd.Status != PromptStatus.OK)
                return; Point3d pt2 = resAdd.Value;

            // Prompt for the corner point
            optAdd.Message = "\nThird point: ";
            optAdd.BasePoint = pt2;
            resAdd = ed.GetPoint(optAdd);
            if (resAdd.Status != PromptStatus.OK)
                return; Point3d pt3 = resAdd.Value;

            // Work out the points we'd need
            Plane pl =
              new Plane(Point3d.Origin, Vector3d.ZAxis);
            // GetPoint returns UCS coordinates. The polyline is built from their X and Y in that
            // frame and then moved into WCS by the TransformBy call below.
            Point2d p1 = pt1.Convert2d(pl);
            Point2d p2 = pt2.Convert2d(pl);
            Point2d p3 = pt3.Convert2d(pl);
            double ang1 = p1.GetVectorTo(p2).Angle;
            double ang2 = p2.GetVectorTo(p3).Angle;
            // Bulge is the tangent of a quarter of the arc's sweep. An arc that leaves p2 tangent
            // to p1→p2 and ends at p3 sweeps twice the turn between the two chords, so tan(turn/2)
            // is the bulge. For example, ang1 = 0 and ang2 = 45° give tan(22.5°) ≈ 0.414, a 90°
            // arc. A negative value turns the arc clockwise.
            double bul = Math.Tan((ang2 - ang1) / 2.0);
            using (Transaction tr =
              db.TransactionManager.StartTransaction())
            {
                // Get the current-space block table record
                BlockTableRecord btr =
                  (BlockTableRecord)tr.GetObject(
                    db.CurrentSpaceId,
                    OpenMode.ForWrite
                  );
                // Create our polyline with the three points
                using (Polyline acPoly = new Polyline())
                {
                    acPoly.AddVertexAt(0, p1, 0, 0, 0);
                    // The bulge sits on vertex 1, so only the segment p2→p3 is curved. The bulge
                    // of the last vertex is ignored on an open polyline.
                    acPoly.AddVertexAt(1, p2, bul, 0, 0);
                    acPoly.AddVertexAt(2, p3, 0, 0, 0);
                    // Transform the 2D polyline to the current
                    // user coordinate system
                    acPoly.TransformBy(ed.CurrentUserCoordinateSystem);
                    // Add the new object to the block table record and the transaction
                    btr.AppendEntity(acPoly);
                    tr.AddNewlyCreatedDBObject(acPoly, true);
                }
                // Commit the changes and dispose of the transaction
                tr.Commit();
            }

        }
        public static int orientation(Autodesk.AutoCAD.Geometry.Point2d p1, Autodesk.AutoCAD.Geometry.Point2d p2, Autodesk.AutoCAD.Geometry.Point2d p3)
        { 
            // This is the sign of the cross product of p1→p2 and p2→p3. For example, (0,0), (1,0),
            // (1,1) give -1, which returns 2, a counterclockwise turn. Only an exact zero counts
            // as collinear.
            double val = (p2.Y - p1.Y) * (p3.X - p2.X) - (p2.X - p1.X) * (p3.Y - p2.Y);

            if (val == 0)
                return 0;  // colinear

            return (val > 0) ? 1 : 2; // clock or counterclock wise
        }
        /// <summary>
        /// C is the vertex, and A and B are measured from it; the included angle in radians, 0 to π.
        /// </summary>
        public static double angincpts(Autodesk.AutoCAD.Geometry.Point2d A, Autodesk.AutoCAD.Geometry.Point2d C, Autodesk.AutoCAD.Geometry.Point2d B)
        {
            double ang = Math.Abs(angpts(C, A) - angpts(C, B));
            return Math.Min(ang, Math.Abs(2 * Math.PI - ang));
        }
        /// <summary>
        /// Direction from p1 to p2 in radians in (-π, π], measured counterclockwise from the X
        /// axis.
        /// </summary>
        public static double angpts(Autodesk.AutoCAD.Geometry.Point2d p1, Autodesk.AutoCAD.Geometry.Point2d p2)
        {
            double dx = p2.X - p1.X;
            double dy = p2.Y - p1.Y;

            double ang = Math.Atan2(dy, dx);

            return ang;
        }
        public static double find_angle(Autodesk.AutoCAD.Geometry.Point2d p0, Autodesk.AutoCAD.Geometry.Point2d p1, Autodesk.AutoCAD.Geometry.Point2d c)
        {
            double p0c = Math.Sqrt(Math.Pow(c.X - p0.X, 2) + Math.Pow(c.Y - p0.Y, 2));
            double p1c = Math.Sqrt(Math.Pow(c.X - p1.X, 2) + Math.Pow(c.Y - p1.Y, 2));
            double p0p1 = Math.Sqrt(Math.Pow(p1.X - p0.X, 2) + Math.Pow(p1.Y - p0.Y, 2));

            // Law of cosines, giving the angle at c between p0 and p1 in radians in [0, π]. For
            // example, p0 (1,0), p1 (0,1) and c at the origin give π/2. If c coincides with p0 or
            // p1, the division is by zero.
            return Math.Acos((p1c * p1c + p0c * p0c - p0p1 * p0p1) / (2 * p1c * p0c));
        }
        public static double c_htri(double ELIN, double RMIN)
        {
            //CALCULA LA DISTANCIA DEL CIRCULO MINIMO Y EL CIRCULO EXTERNO CUANDO HAY
            //UN ELEMENTO INTERNO EN UNA CURVA CON DIRECCION ESPIRAL.  ELIN ES LA
            //DIMENCION DEL ELEMENTO INTERNO Y RMIN ES EL RADIO DEL CIRCULO CENTRAL.
            //DONDE LA FLECHA EN -RMIN ES 0 Y -RMIN ES -2*RMIN POR EJ: EL PUNTO PC
            double aux = Math.Pow(RMIN * 2, 2) - Math.Pow(ELIN / 2 + RMIN, 2);
            double distancia = 0.0000;
            if (aux <= 0.000)
            {
                distancia = 0;
            }
            else
            {
                //Radical
                distancia = Math.Sqrt(aux);
            }
            return distancia;

        }
        [CommandMethod("AGKDNETLOADLANG")]
        public static void CARREGA()
        {
            Program.Load();
        }
        [CommandMethod("bgd")]//bigode direcao
        public static void bgd()
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Autodesk.Civil.ApplicationServices.CivilDocument civilDocument = Autodesk.Civil.ApplicationServices.CivilApplication.ActiveDocument;
            Database acCurDb = doc.Database;
            Editor ed = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor;
            Database acDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;

            PromptDistanceOptions pdo = new PromptDistanceOptions(AGK_Translation_Loader.I18n.TXT("@f1_string19"));
            pdo.AllowNegative = false;
            pdo.AllowNone = false;
            // A radius of zero is refused, which keeps the slope division by raio finite.
            pdo.AllowZero = false;
            pdo.AllowArbitraryInput = true;
            PromptDoubleResult ppr1 = doc.Editor.GetDistance(pdo);
            double raio = ppr1.Value;

            if (ppr1.Status == PromptStatus.Cancel)
            {
                return;
            }
            PromptDistanceOptions pdo1 = new PromptDistanceOptions(AGK_Translation_Loader.I18n.TXT("@f1_string20"));
            pdo1.AllowZero =true;
            pdo1.AllowArbitraryInput = true;
            PromptDoubleResult ppr1a = doc.Editor.GetDistance(pdo1);
            if (ppr1a.Status == PromptStatus.Cancel)
            {
                return;
            }
            PromptPointOptions ppo = new PromptPointOptions("");
            ppo.AllowNone = true;
            ppo.Message = AGK_Translation_Loader.I18n.TXT("@f1_string21");
            
            PromptPointResult ppr = doc.Editor.GetPoint(ppo);
            if (ppr.Status == PromptStatus.Cancel)
            {
                return;
            }
            // The command keeps taking points until the prompt is cancelled. Each point gets its
            // own transaction.
            do
            {
                Point2d pc = new Point2d(ppr.Value.X, ppr.Value.Y);
                using (Transaction tr = acDoc.TransactionManager.StartTransaction())
                {
                    try
                {
                        // This uses the first surface in the drawing. With no surface, or a
                        // non-TIN one, the outer catch ends the pick and nothing is drawn.
                        ObjectId sId = civilDocument.GetSurfaceIds()[0];
                        Autodesk.Civil.DatabaseServices.TinSurface civSurface = tr.GetObject(sId, OpenMode.ForRead) as Autodesk.Civil.DatabaseServices.TinSurface;

                        List<Point2d> pts = new List<Point2d>();
                        List<Point2d> ptss = new List<Point2d>();

                        double z1 = civSurface.FindElevationAtXY(ppr.Value.X, ppr.Value.Y);
                        
                            // The sweep walks the full circle in 0.1° steps.
                            for (double value = 0; value < 360; value+=0.1)
                            {
                                // FindElevationAtXY throws off the surface. Such samples are
                                // skipped and neither extend nor end a run.
                                try
                                {
                                    double pValor = value / 180 * Math.PI;
                                    Point2d p1 = new Point2d((pc.X + raio * Math.Cos(pValor)), (pc.Y + raio * Math.Sin(pValor)));
                                    double z2 = civSurface.FindElevationAtXY(p1.X, p1.Y);
                                    // Percent slope from the picked point out to the circle point.
                                    // It is positive when the circle point is lower. For example,
                                    // z1 = 100, z2 = 98 and raio = 20 give 10.
                                    double val = (z1 - z2) / raio * 100;
                                    // The accepted band is ±1% of the target itself, not ±1 point.
                                    // A target of 10 accepts 9.9 to 10.1, and a target of 0
                                    // accepts only an exact 0.
                                    if (val <= ppr1a.Value + ppr1a.Value * 0.01 && val >= ppr1a.Value - ppr1a.Value * 0.01)
                                    {
                                        pts.Add(p1);
                                    }
                                    else
                                    {
                                        // Consecutive accepted samples form one run, and each run
                                        // is reduced to its middle sample. Only a run ended by a
                                        // rejected sample before 360° is kept.
                                        if (pts.Count > 0)
                                        {
                                            ptss.Add(pts[pts.Count / 2]);
                                            pts.Clear();
                                        }
                                    }
                                }
                                catch
                                {

                                }
                            }

                        
                        if (ptss.Count > 0)
                        {
                            foreach (Point2d pts3 in ptss)
                            {
                                // Within one transaction this returns the same opened objects on
                                // every pass.
                                BlockTable acBlkTbl = (BlockTable)tr.GetObject(acCurDb.BlockTableId, OpenMode.ForRead);
                                BlockTableRecord acBlkTblRec =
                                 (BlockTableRecord)tr.GetObject(acBlkTbl[BlockTableRecord.ModelSpace],
                                                                OpenMode.ForWrite);
                                using (Polyline polyLine = new Polyline())
                                {
                                    polyLine.AddVertexAt(0, pc, 0, 0, 0);
                                    polyLine.AddVertexAt(1, pts3, 0, 0, 0);
                                    acBlkTblRec.AppendEntity(polyLine);
                                    tr.AddNewlyCreatedDBObject(polyLine, true);
                                }

                            }

                        }
                        else
                        {
                            ed.WriteMessage(AGK_Translation_Loader.I18n.TXT("@f1_string22"));
                        }



                    }
                    catch
                    {

                    }
                    // The commit runs even after a caught failure, so any lines added before the
                    // failure stay.
                    tr.Commit();
                }
                ppr = doc.Editor.GetPoint(ppo);

            } while (ppr.Status != PromptStatus.Cancel);

        }
        [CommandMethod("vir2")]
        public static void virgula()
        {

            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Autodesk.Civil.ApplicationServices.CivilDocument civilDocument = Autodesk.Civil.ApplicationServices.CivilApplication.ActiveDocument;
            Database acCurDb = doc.Database;
            Editor ed = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor;
            Database acDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;

            PromptDistanceOptions pdo = new PromptDistanceOptions(AGK_Translation_Loader.I18n.TXT("@f1_string19"));
            pdo.AllowNegative = false;
            pdo.AllowNone = false;
            pdo.AllowZero = false;
            pdo.AllowArbitraryInput = true;
            PromptDoubleResult ppr1 = doc.Editor.GetDistance(pdo);
            double raio = ppr1.Value;

            if (ppr1.Status == PromptStatus.Cancel)
            {
                return;
            }
            PromptDistanceOptions pdo1 = new PromptDistanceOptions(AGK_Translation_Loader.I18n.TXT("@f1_string20"));
            pdo1.AllowZero = true;
            pdo1.AllowArbitraryInput = true;
            PromptDoubleResult ppr1a = doc.Editor.GetDistance(pdo1);
            if (ppr1a.Status == PromptStatus.Cancel)
            {
                return;
            }
            PromptPointOptions ppo = new PromptPointOptions("");
            ppo.AllowNone = true;
            ppo.Message = AGK_Translation_Loader.I18n.TXT("@f1_string21");

            PromptPointResult ppr = doc.Editor.GetPoint(ppo);
            if (ppr.Status == PromptStatus.Cancel)
            {
                return;
            }
            
                // Unlike bgd, this handles a single pick. It draws nothing and only passes the
                // points on.
                Point2d pc = new Point2d(ppr.Value.X, ppr.Value.Y);
                using (Transaction tr = acDoc.TransactionManager.StartTransaction())
                {
                    try
                    {
                        ObjectId sId = civilDocument.GetSurfaceIds()[0];
                        Autodesk.Civil.DatabaseServices.TinSurface civSurface = tr.GetObject(sId, OpenMode.ForRead) as Autodesk.Civil.DatabaseServices.TinSurface;

                        List<Point2d> pts = new List<Point2d>();
                        List<Point2d> ptss = new List<Point2d>();

                        // Stays 0 when the picked point is off the surface, which makes every
                        // sample fail the test below.
                        double z1 =0;

                        try
                        {
                            z1 = civSurface.FindElevationAtXY(ppr.Value.X, ppr.Value.Y);
                        }
                        catch
                        {

                        }
                        
                        

                        for (double value = 0; value < 360; value += 0.1)
                        {
                            try
                            {
                                double pValor = value / 180 * Math.PI;
                                Point2d p1 = new Point2d((pc.X + raio * Math.Cos(pValor)), (pc.Y + raio * Math.Sin(pValor)));
                                double z2 = 0;
                                try
                                {
                                    z2 = civSurface.FindElevationAtXY(p1.X, p1.Y);
                                }
                                catch
                                {

                                }
                                

                                // An elevation of 0 stands for "not found", so samples at a true
                                // zero elevation are skipped as well. Skipped samples do not end a
                                // run.
                                if (z1 != 0 && z2 != 0)
                                {
                                    double val = (z1 - z2) / raio * 100;
                                    if (val <= ppr1a.Value + ppr1a.Value * 0.01 && val >= ppr1a.Value - ppr1a.Value * 0.01)
                                    {
                                        
                                        pts.Add(p1);
                                    }
                                    else
                                    {
                                        if (pts.Count > 0)
                                        {
                                            ptss.Add(pts[pts.Count / 2]);
                                            pts.Clear();


                                        }
                                    }
                                }
                                
                                
                            }
                            catch
                            {

                            }
                        }

                        // At least two directions are required because DesenhaVirgula reads only
                        // the first two. Any further ones are dropped.
                        if (ptss.Count > 1)
                        {
                            DesenhaVirgula(ptss, pc);
                        }
                        else
                        {
                            ed.WriteMessage(AGK_Translation_Loader.I18n.TXT("@f1_string22"));
                        }



                    }
                    catch
                    {

                    }
                    tr.Commit();
                }
                

            

        }
        public static void DesenhaVirgula(List<Point2d> PTS, Point2d PC)
        {
            Point2d p1 = PTS[0];
            Point2d p2 = PTS[1];

            

            double angl = angincpts(p1, PC, p2);

            double angle = angccw(p1, p2, PC);

            Point2d p11 = p1;
            Point2d p22 = p2;
            
            // When the two angle measures agree within 0.1, the pair is swapped. Otherwise the
            // direction found first in the sweep stays first.
            if (Math.Abs(angl - angle) < 0.1)
            {
                p11 = p2;
                p22 = p1;
            }

            

            

            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;


            // These are LispDataType codes: 5016 is ListBegin, 5002 is a 2D point and 5017 is
            // ListEnd. DADOSVIRGULA therefore becomes a Lisp list of the two points, in order.
            TypedValue[] lispArgs = new TypedValue[4];
            lispArgs.SetValue(new TypedValue(5016), 0);
            lispArgs.SetValue(new TypedValue(5002, p11), 1);
            lispArgs.SetValue(new TypedValue(5002, p22), 2);
            lispArgs.SetValue(new TypedValue(5017), 3);
            doc.SetLispSymbol("DADOSVIRGULA", lispArgs);
        }
        public static double angccw(Autodesk.AutoCAD.Geometry.Point2d A, Autodesk.AutoCAD.Geometry.Point2d B, Autodesk.AutoCAD.Geometry.Point2d C)
        {
            double angleA = Math.Atan2(A.Y - C.Y, A.X - C.X);
            double angleB = Math.Atan2(B.Y - C.Y, B.X - C.X);

            // Both Atan2 results lie in (-π, π], so their difference lies in (-2π, 2π) and one
            // wrap is enough. For example, 170° and -170° give 340°, which wraps to -20°. A
            // positive result means A lies counterclockwise of B as seen from C.
            double turnAngle = angleA - angleB;

            // Normalize the turn angle to be in the range [-π, π]
            if (turnAngle > Math.PI)
                turnAngle -= 2 * Math.PI;
            else if (turnAngle < -Math.PI)
                turnAngle += 2 * Math.PI;

            return turnAngle;
        }
        [CommandMethod("dira")]
        public static void dira()
        {

            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Autodesk.Civil.ApplicationServices.CivilDocument civilDocument = Autodesk.Civil.ApplicationServices.CivilApplication.ActiveDocument;
            Database acCurDb = doc.Database;
            Editor ed = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor;
            Database acDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;

            PromptDistanceOptions pdo = new PromptDistanceOptions("\nMedida: ");
            pdo.AllowNegative = false;
            pdo.AllowNone = false;
            pdo.AllowZero = false;
            pdo.AllowArbitraryInput = true;
            PromptDoubleResult ppr1 = doc.Editor.GetDistance(pdo);
            double raio = ppr1.Value;

            if (ppr1.Status == PromptStatus.Cancel)
            {
                return;
            }
            PromptDistanceOptions pdo1 = new PromptDistanceOptions("\nDeclividade: ");
            pdo1.AllowZero = true;
            pdo1.AllowArbitraryInput = true;
            PromptDoubleResult ppr1a = doc.Editor.GetDistance(pdo1);
            if (ppr1a.Status == PromptStatus.Cancel)
            {
                return;
            }
            PromptPointOptions ppo = new PromptPointOptions("");
            ppo.AllowNone = true;
            ppo.Message = "\nPosição: ";

            PromptPointResult ppr = doc.Editor.GetPoint(ppo);
            if (ppr.Status == PromptStatus.Cancel)
            {
                return;
            }
            do
            {
                Point2d pc = new Point2d(ppr.Value.X, ppr.Value.Y);
                using (Transaction tr = acDoc.TransactionManager.StartTransaction())
                {
                    try
                    {
                        ObjectId sId = civilDocument.GetSurfaceIds()[0];
                        Autodesk.Civil.DatabaseServices.TinSurface civSurface = tr.GetObject(sId, OpenMode.ForRead) as Autodesk.Civil.DatabaseServices.TinSurface;

                        List<Point2d> pts = new List<Point2d>();
                        List<Point2d> pts1 = new List<Point2d>();
                        List<Point2d> ptss = new List<Point2d>();
                        List<double> zs = new List<double>();
                        double z1 = civSurface.FindElevationAtXY(ppr.Value.X, ppr.Value.Y);

                        for (double value = 0; value < 360; value += 0.1)
                        {
                            try
                            {
                                double pValor = value / 180 * Math.PI;
                                // The slope is probed only 0.001 away from the centre, giving the
                                // local gradient in each direction. The drawn line still reaches
                                // the full length raio.
                                Point2d p0i = new Point2d((pc.X + 0.001 * Math.Cos(pValor)), (pc.Y + 0.001 * Math.Sin(pValor)));
                                Point2d p1 = new Point2d((pc.X + raio * Math.Cos(pValor)), (pc.Y + raio * Math.Sin(pValor)));
                                double z2 = civSurface.FindElevationAtXY(p0i.X, p0i.Y);
                                // A height difference of 0.00005 over the 0.001 step gives 5%.
                                double val = (z1 - z2) / (0.001) * 100;
                                if (val <= ppr1a.Value + ppr1a.Value * 0.01 && val >= ppr1a.Value - ppr1a.Value * 0.01)
                                {
                                    pts.Add(p1);
                                }
                                else
                                {
                                    // This tracks rejected samples only. A new one is kept when
                                    // its val is closer to the target than the last kept val.
                                    // pts1.Last() therefore ends as the rejected sample with the
                                    // slope closest to the target.
                                    if (pts1.Count > 0)
                                    {
                                        if (Math.Abs(val - ppr1a.Value) < Math.Abs(zs.Last() - ppr1a.Value))
                                        {
                                            pts1.Add(p1);
                                            zs.Add(val);
                                        }
                                    }
                                    else
                                    {
                                        pts1.Add(p1);
                                        zs.Add(val);
                                    }
                                }


                            }
                            catch
                            {

                            }
                        }
                        // When no direction falls in the band, one line is drawn toward that
                        // fallback sample. If every sample threw, Last() throws and the outer
                        // catch skips the pick.
                        if (pts.Count == 0)
                        {
                            pts.Add(pts1.Last());
                        }

                        if (pts.Count > 0)
                        {
                            // Unlike bgd, every accepted sample gets its own line, with no
                            // reduction to one per run.
                            foreach (Point2d pts3 in pts)
                            {
                                BlockTable acBlkTbl = (BlockTable)tr.GetObject(acCurDb.BlockTableId, OpenMode.ForRead);
                                BlockTableRecord acBlkTblRec =
                                 (BlockTableRecord)tr.GetObject(acBlkTbl[BlockTableRecord.ModelSpace],
                                                                OpenMode.ForWrite);
                                using (Polyline polyLine = new Polyline())
                                {
                                    polyLine.AddVertexAt(0, pc, 0, 0, 0);
                                    polyLine.AddVertexAt(1, pts3, 0, 0, 0);
                                    acBlkTblRec.AppendEntity(polyLine);
                                    tr.AddNewlyCreatedDBObject(polyLine, true);
                                }

                            }

                        }
                        else
                        {
                            ed.WriteMessage("\nImpossível criar bigode a partir deste ponto com a declividade especificada!");
                        }



                    }
                    catch
                    {

                    }
                    tr.Commit();
                }
                ppr = doc.Editor.GetPoint(ppo);

            } while (ppr.Status != PromptStatus.Cancel);

        }
        [CommandMethod("CriaEvento")]
        public void AddAppEvent()
        {
            // Every run adds another handler, so the alert repeats once per registration.
            Autodesk.AutoCAD.ApplicationServices.Core.Application.BeginQuit += new BeginQuitEventHandler(saindo);
        }
        public void saindo(object sender, EventArgs e)
        {
            Autodesk.AutoCAD.ApplicationServices.Core.Application.ShowAlertDialog("Captura de evento de saída...");
        }
        [CommandMethod("k732")]
        public void Melrovan()
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            PromptStringOptions pso = new PromptStringOptions("\nAccess Nr: ");
            pso.AllowSpaces = false;

            PromptResult pr = doc.Editor.GetString(pso);


            // The prompt status is not checked here, so a cancelled prompt just fails to match.
            if (pr.StringResult == "<ACCESS_CODE>")
            {
                Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(new Form1());
            }
        }
    }
}
