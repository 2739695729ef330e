/*
 * Builds a path of straight segments and arcs of radius RG that links the end of one picked
 * polyline to the start of a second one, using a third picked polyline as the border both are
 * extended to. After three single picks, the two curves are reoriented inside one transaction, and
 * four key points are taken from their ends and from where they meet the border when extended.
 * TIPO, which the gap between those points and RG can override, then selects one of four
 * constructions (0, 1, 2 or 4). Each construction draws temporary helper lines with CriaEstaca,
 * intersects offsets of those lines to find arc centres, and adds arcs and segments to model
 * space. It samples every piece into points about ESPT apart and passes the collected lists to
 * desenha_manobra before erasing the helpers; any exception aborts the whole transaction.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using DotSpatial.Data;
using DotSpatial.Topology;
using Npgsql;
using System.IO.Compression;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using System.Drawing.Text;

namespace MELROVAN {
    public partial class Form1 : System.Windows.Forms.Form {




        /// <summary>
        /// TIPO picks the construction and can be changed inside the method before use. Only 0, 1,
        /// 2 and 4 have a branch, so any other value draws nothing, but the transaction still
        /// commits, keeping the curve reversals. RG is the radius of every arc and every offset
        /// distance, and ESPT is the smallest spacing allowed between sampled points.
        /// </summary>
        public void manobras_arame(int TIPO, double RG, double ESPT) {
            // RAIO DE GIRO  (metros)

            // ESPAÇAMENTO DOS PONTOS  (metros)


            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Editor ed = doc.Editor;
            Autodesk.AutoCAD.DatabaseServices.Database db = doc.Database;

            // Collects one point list per drawn arc or segment, in the order they are created.
            // Only one TIPO branch runs, so at the end it holds that branch's pieces only.
            List<List<Point3d>> lst = new List<List<Point3d>>();




            // ObjectIds are added in pick order: first curve, second curve, border. Later code
            // reads them back by index 0, 1 and 2, so that order must not change.
            ObjectIdCollection ids = new ObjectIdCollection();

            // SingleOnly together with SinglePickInSpace ends each selection after one pick.
            // PrepareOptionalDetails asks the selection to fill in the pick-point details read
            // below.
            PromptSelectionOptions pso = new PromptSelectionOptions();
            pso.PrepareOptionalDetails = true;
            pso.SinglePickInSpace = true;
            pso.SingleOnly = true;


            // Each flag is set on the first OK result, and any other status returns at once, so
            // every loop prompts exactly once.
            Boolean c1 = false;
            Boolean c2 = false;




            Boolean c3 = false;
            
       

            // DXF group code 0 filters on entity type, so only lightweight polylines can be
            // selected; the casts to Polyline later depend on this.
            TypedValue[] t1 = { new TypedValue(0, "LWPOLYLINE") };

            SelectionFilter f1 = new SelectionFilter(t1);


            // Holds where the user clicked on the first curve. Both curves are later oriented by
            // their distance to this point.
            Point2d ins = new Point2d();








            // Cancelling or failing this prompt leaves the method before any transaction starts,
            // so the drawing is untouched.
            while (!c1) {
                pso.MessageForAdding = "Selecione a primeira curva: ";
                var res1 = ed.GetSelection(pso, f1);

                if (res1.Status == PromptStatus.OK) {
                    c1 = true;
                    SelectionSet acSSPrompt = res1.Value;

                    // The id is stored only when the object was taken with a single pick point. A
                    // selection made another way still sets c1, but adds no id, so the ids.Count
                    // check below then skips all drawing.
                    PickPointSelectedObject ppso = acSSPrompt[0] as PickPointSelectedObject;
                    if (ppso?.SelectionMethod == SelectionMethod.PickPoint) {
                        PickPointDescriptor ppd = ppso.PickPoint;
                        ids.Add(acSSPrompt[0].ObjectId);
                        ed.WriteMessage(ppd.PointOnLine.ToString());
                        // The Z value of the pick is dropped because all of the geometry below is
                        // planar.
                        ins = new Point2d(ppd.PointOnLine.X, ppd.PointOnLine.Y);
                    }

                }
                else {
                    return;
                }
            }
           
 

            // Same single-pick prompt for the second curve. Its pick point is only echoed to the
            // command line and is not kept.
            while (!c2) {
                pso.MessageForAdding = "Selecione a segunda curva: ";
                var res2 = ed.GetSelection(pso, f1);

                if (res2.Status == PromptStatus.OK) {
                    c2 = true;
                    SelectionSet acSSPrompt = res2.Value;

                    PickPointSelectedObject ppso = acSSPrompt[0] as PickPointSelectedObject;
                    if (ppso?.SelectionMethod == SelectionMethod.PickPoint) {
                        PickPointDescriptor ppd = ppso.PickPoint;
                        ids.Add(acSSPrompt[0].ObjectId);
                        ed.WriteMessage(ppd.PointOnLine.ToString());
                    }

                }
                else {
                    return;
                }
            }

     

            // Third pick: the border polyline that both curves are extended to meet.
            while (!c3) {
                pso.MessageForAdding = "Selecione a bordadura: ";
                var res3 = ed.GetSelection(pso, f1);

                if (res3.Status == PromptStatus.OK) {
                    c3 = true;
                    SelectionSet acSSPrompt = res3.Value;

                    PickPointSelectedObject ppso = acSSPrompt[0] as PickPointSelectedObject;
                    if (ppso?.SelectionMethod == SelectionMethod.PickPoint) {
                        PickPointDescriptor ppd = ppso.PickPoint;
                        ids.Add(acSSPrompt[0].ObjectId);
                        ed.WriteMessage(ppd.PointOnLine.ToString());
                    }

                }
                else {
                    return;
                }
            }







            PromptSelectionOptions pso2 = new PromptSelectionOptions();
            pso2.SingleOnly = false;
            pso2.SinglePickInSpace = true;






            // True only when all three prompts ended in a point pick; otherwise the method ends
            // without opening a transaction.
            if (ids.Count == 3) {



                // Holds the four key points in a fixed order: [0] the end of the first curve, [1]
                // where the first curve meets the border, [2] where the second curve meets the
                // border, [3] the start of the second curve. Every branch relies on this order,
                // and TIPO 2 flips it.
                List<Point2d> idos = new List<Point2d>();


                // A single transaction covers every read, reversal, creation and erase, so Abort
                // in the catch rolls all of them back together.
                Transaction tr = db.TransactionManager.StartTransaction();





                using (tr) {



                    try {

                        ObjectId first_env = ids[0];
                        // The curve is opened for write because ReverseCurve changes the stored
                        // polyline. After Commit the drawing keeps the new vertex order.
                        Polyline poly1 = tr.GetObject(first_env, OpenMode.ForWrite) as Polyline;

                        // Reverses when the start vertex is nearer the click. Example: start 2
                        // units from ins, end 30 units: the curve is reversed, so EndPoint becomes
                        // the vertex nearest the click.
                        if (poly1.GetPoint2dAt(0).GetDistanceTo(ins) < poly1.GetPoint2dAt(poly1.NumberOfVertices - 1).GetDistanceTo(ins)) {
                            poly1.ReverseCurve();
                        }




                        int p1_size = poly1.NumberOfVertices;
                        Point2dCollection env_pts = new Point2dCollection();

                        for (int i = 0; i < p1_size; i++) {
                            env_pts.Add(poly1.GetPoint2dAt(i));
                        }
                        ObjectId second_env = ids[1];
                        Polyline poly2 = tr.GetObject(second_env, OpenMode.ForWrite) as Polyline;
                        // The opposite test is used here: the second curve is reversed when its
                        // start is farther from the first curve's click. Afterwards StartPoint is
                        // the end nearest that click.
                        if (poly2.GetPoint2dAt(0).GetDistanceTo(ins) > poly2.GetPoint2dAt(poly2.NumberOfVertices - 1).GetDistanceTo(ins)) {
                            poly2.ReverseCurve();
                        }
                        int p2_size = poly2.NumberOfVertices;
                        Point2dCollection env2_pts = new Point2dCollection();

                        for (int i = 0; i < p2_size; i++) {
                            env2_pts.Add(poly2.GetPoint2dAt(i));
                        }


                        ObjectId border = ids[2];
                        Polyline pbord = tr.GetObject(border, OpenMode.ForWrite) as Polyline;

                        int pb_size = pbord.NumberOfVertices;
                        Point2dCollection border_pts = new Point2dCollection();
                        for (int i = 0; i < pb_size; i++) {
                            border_pts.Add(pbord.GetPoint2dAt(i));
                        }


                        // Because of the reversal above, this is the end of the first curve
                        // nearest the user's click.
                        idos.Add(new Point2d(poly1.EndPoint.X, poly1.EndPoint.Y));


                        Point3dCollection intersec = new Point3dCollection();

                        // Intersect.ExtendBoth treats both polylines as extended, so a curve that
                        // stops short of the border still yields a crossing point.
                        poly1.IntersectWith(pbord, Intersect.ExtendBoth, intersec, IntPtr.Zero, IntPtr.Zero);


                        // Keeps the crossing nearest the curve's end point. If the collection is
                        // empty, the loop never runs and p_int1 stays at the default Point2d (the
                        // origin).
                        double m1 = double.MaxValue;
                        Point2d p_int1 = new Point2d();
                        foreach (Point3d p in intersec) {
                            double d1 = Math.Sqrt(Math.Pow(p.X - poly1.EndPoint.X, 2) + Math.Pow(p.Y - poly1.EndPoint.Y, 2));
                            if (d1 < m1) {
                                m1 = d1;
                                p_int1 = new Point2d(p.X, p.Y);
                            }
                        }

                        idos.Add(p_int1);


                        Point3dCollection intersec1 = new Point3dCollection();

                        // considerando que p1 está antes de p2
                        poly2.IntersectWith(pbord, Intersect.ExtendBoth, intersec1, IntPtr.Zero, IntPtr.Zero);

                        // Same search for the second curve, but measured from its StartPoint,
                        // which after orientation is the end facing the first curve.
                        double m2 = double.MaxValue;
                        Point2d p_int2 = new Point2d();
                        foreach (Point3d p in intersec1) {
                            double d1 = Math.Sqrt(Math.Pow(p.X - poly2.StartPoint.X, 2) + Math.Pow(p.Y - poly2.StartPoint.Y, 2));
                            if (d1 < m2) {
                                m2 = d1;
                                p_int2 = new Point2d(p.X, p.Y);
                            }
                        }

                        idos.Add(p_int2);

                        // The start of the second curve closes the four-point chain. The chain
                        // runs from the first curve's end, through the two border crossings, to
                        // the second curve's start.
                        idos.Add(new Point2d(poly2.StartPoint.X, poly2.StartPoint.Y));






                        // angpts results are passed to PolarPoints as directions throughout.
                        // ang_env_1 follows idos[0] to idos[1], and ang_env_2 follows idos[3] back
                        // to idos[2].
                        double ang_env_1 = angpts(idos[0], idos[1]);

                        // ang_int and ang_int2 come from find_angle. ang_int feeds the gap below,
                        // and both are compared later to decide which side of the chain is treated
                        // as the sharper turn.
                        double ang_int = find_angle(idos[0], idos[2], idos[1]);





                        double ang_env_2 = angpts(idos[3], idos[2]);
                        double ang_int2 = find_angle(idos[1], idos[3], idos[2]);

                        // determinação do meio para se traçar a mediatriz

                        double ang_med = angpts(idos[1], idos[2]);


                        // The distance between the two border points times |sin(ang_int)|, so sen
                        // reduces to |sin(ang_int)|. Example: the points are 10 apart and ang_int
                        // is 30°, giving dist_pontos 5 and sen 0.5.
                        double dist_pontos = Math.Abs(idos[1].GetDistanceTo(idos[2]) * Math.Sin(ang_int));
                        double sen = (dist_pontos) / (idos[1].GetDistanceTo(idos[2]));


                        // A TIPO 2 request becomes TIPO 1 when sen exceeds 0.75. Because the check
                        // below runs afterwards, the same call can then be turned into TIPO 4.
                        if (TIPO == 2 && sen > 0.75) {
                            TIPO = 1;
                        }

                        // TIPO 0 and 1 switch to TIPO 4 when two radii cannot span the gap.
                        // Example: RG 6 against a dist_pontos of 15 gives 12 < 15, so TIPO 4 is
                        // used. This also keeps the square roots in those branches non-negative.
                        if (TIPO == 0 || TIPO == 1) {
                            if (RG * 2 < dist_pontos) {
                                TIPO = 4;
                            }

                        }








                        // Construction 4 joins three straight pieces with two arcs of radius RG.
                        // The first arc is tangent to the first curve's line and the border
                        // segment, and the second to the border segment and a line through the
                        // second curve's start.
                        if (TIPO == 4) {









                            double esp = 0;

                            List<Point3d> lst1 = new List<Point3d>();

                            // Helper lines run 1000 units either side of their anchor point. They
                            // are only used for intersections and closest points, and all of them
                            // are erased at the end of the branch.
                            ObjectId line1_id = CriaEstaca(PolarPoints(idos[0], ang_env_1, 1000), PolarPoints(idos[0], ang_env_1, -1000), Autodesk.AutoCAD.Colors.Color.FromRgb(255, 255, 255));
                            Polyline line1 = tr.GetObject(line1_id, OpenMode.ForWrite) as Polyline;

                            ObjectId line2_id = CriaEstaca(PolarPoints(idos[3], ang_env_2, 1000), PolarPoints(idos[3], ang_env_2, -1000), Autodesk.AutoCAD.Colors.Color.FromRgb(255, 255, 255));
                            Polyline line2 = tr.GetObject(line2_id, OpenMode.ForWrite) as Polyline;


                            ObjectId line3_id = CriaEstaca(PolarPoints(idos[1], ang_med, 1000), PolarPoints(idos[1], ang_med, -1000), Autodesk.AutoCAD.Colors.Color.FromRgb(255, 255, 255));
                            Polyline line3 = tr.GetObject(line3_id, OpenMode.ForWrite) as Polyline;


                            // Offsets the border segment idos[1]–idos[2] by RG to both sides. It
                            // keeps the side whose start is nearer idos[0], and the red line
                            // becomes the locus of arc centres at distance RG from that segment.
                            Point2d start1 = PolarPoints(idos[1], ang_med + Math.PI / 2, RG);
                            Point2d end1 = PolarPoints(idos[2], ang_med + Math.PI / 2, RG);
                            Point2d ponto1 = start1;
                            Point2d ponto2 = end1;

                            Point2d  start2 = PolarPoints(idos[1], ang_med - Math.PI / 2, RG);
                            Point2d end2 = PolarPoints(idos[2], ang_med - Math.PI / 2, RG);

                            if (start1.GetDistanceTo(idos[0]) > start2.GetDistanceTo(idos[0])) {
                                ponto1 = start2;
                                ponto2 = end2;
                            }




                            ObjectId miline_id = CriaEstaca(ponto1, ponto2, Autodesk.AutoCAD.Colors.Color.FromRgb(255, 0, 0));
                            Polyline miline = tr.GetObject(miline_id, OpenMode.ForWrite) as Polyline;









                            //////// envoltória 1 

                            start1 = PolarPoints(idos[0], ang_env_1 + Math.PI / 2, RG);
                            // Same idea for the first curve's direction: offset idos[0]–idos[1] by
                            // RG and keep the side nearer idos[2], which is the inner side of the
                            // turn.
                            end1 = PolarPoints(idos[1], ang_env_1 + Math.PI / 2, RG);
                            ponto1 = start1;
                            ponto2 = end1;
                            start2 = PolarPoints(idos[0], ang_env_1 - Math.PI / 2, RG);
                            end2 = PolarPoints(idos[1], ang_env_1 - Math.PI / 2, RG);

                            if (start1.GetDistanceTo(idos[2]) > start2.GetDistanceTo(idos[2])) {
                                ponto1 = start2;
                                ponto2 = end2;
                            }




                            ObjectId env1_id = CriaEstaca(ponto1, ponto2, Autodesk.AutoCAD.Colors.Color.FromRgb(0, 255, 0));

                            Polyline env1 = tr.GetObject(env1_id, OpenMode.ForWrite) as Polyline;


                            // Offsets idos[2]–idos[3] perpendicular to ang_env_1 and keeps the
                            // side nearer idos[0]. The blue result is intersected with the red
                            // centre line below.
                            start1 = PolarPoints(idos[2], ang_env_1 + Math.PI / 2, RG);
                            end1 = PolarPoints(idos[3], ang_env_1 + Math.PI / 2, RG);
                            ponto1 = start1;
                            ponto2 = end1;
                            start2 = PolarPoints(idos[2], ang_env_1 - Math.PI / 2, RG);
                            end2 = PolarPoints(idos[3], ang_env_1 - Math.PI / 2, RG);

                            if (start1.GetDistanceTo(idos[0]) > start2.GetDistanceTo(idos[0])) {
                                ponto1 = start2;
                                ponto2 = end2;
                            }




                            ObjectId env2_id = CriaEstaca(ponto1, ponto2, Autodesk.AutoCAD.Colors.Color.FromRgb(0, 0, 255));
                            Polyline env2 = tr.GetObject(env2_id, OpenMode.ForWrite) as Polyline;




                            Point3dCollection pts0 = new Point3dCollection();

                            // The first crossing of the two offsets is the first arc's centre, RG
                            // away from both lines. If the offsets never meet, pts0[0] throws and
                            // the catch aborts everything.
                            miline.IntersectWith(env1, Intersect.ExtendBoth, pts0, IntPtr.Zero, IntPtr.Zero);
                            Point3d p0 = pts0[0];

                            Point3dCollection pts1 = new Point3dCollection();

                            miline.IntersectWith(env2, Intersect.ExtendBoth, pts1, IntPtr.Zero, IntPtr.Zero);
                            Point3d p3 = pts1[0];







                            // Perpendicular feet from each centre onto the infinite helper lines
                            // (extend = true) give the tangent points where arcs meet the straight
                            // pieces.
                            Point3d pa = line1.GetClosestPointTo(p0, true);
                            Point3d pb = line3.GetClosestPointTo(p0, true);
                            Point3d pc = line3.GetClosestPointTo(p3, true);
                            Point3d pd = line2.GetClosestPointTo(p3, true);










                            // Model space is opened for write here because the arcs are appended
                            // directly, while the straight pieces go through CriaEstaca.
                            Autodesk.AutoCAD.DatabaseServices.BlockTable bt = (Autodesk.AutoCAD.DatabaseServices.BlockTable)tr.GetObject(db.BlockTableId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead);
                            Autodesk.AutoCAD.DatabaseServices.BlockTableRecord btr_ms = (Autodesk.AutoCAD.DatabaseServices.BlockTableRecord)tr.GetObject(bt[Autodesk.AutoCAD.DatabaseServices.BlockTableRecord.ModelSpace], Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite);


                            // This is the Z component of (pa−p0)×(pb−p0). It is positive when pb
                            // lies counterclockwise of pa around p0.
                            double cross = (pa.X - p0.X) * (pb.Y - p0.Y) - (pa.Y - p0.Y) * (pb.X - p0.X);




                            Arc arc1 = new Arc();

                            // An Arc always runs counterclockwise from its start angle to its end
                            // angle. Starting at pa when pb is counterclockwise of it therefore
                            // gives the arc under 180° between the two tangent points.
                            if (cross > 0) {

                                arc1 = new Arc(new Point3d(p0.X, p0.Y, 0), RG, angpts(new Point2d(p0.X, p0.Y), new Point2d(pa.X, pa.Y)), angpts(new Point2d(p0.X, p0.Y), new Point2d(pb.X, pb.Y)));

                            }

                            else {

                                arc1 = new Arc(new Point3d(p0.X, p0.Y, 0), RG, angpts(new Point2d(p0.X, p0.Y), new Point2d(pb.X, pb.Y)), angpts(new Point2d(p0.X, p0.Y), new Point2d(pa.X, pa.Y)));

                            }



                            // The arc must be in the database before it becomes a permanent part
                            // of the drawing, and it stays after the helpers are erased.
                            btr_ms.AppendEntity(arc1);
                            tr.AddNewlyCreatedDBObject(arc1, true);



                            lst1 = new List<Point3d>();

                            // Divides the length into a whole number of equal steps no shorter
                            // than ESPT. Example: length 25 and ESPT 10 give trunc(2.5) = 2, a
                            // step of 12.5 and points at 0, 12.5 and 25. If the length is under
                            // ESPT, the step becomes infinite and only the start point is sampled.
                            esp = arc1.Length / Convert.ToDouble(Math.Truncate(arc1.Length / ESPT));

                            for (double i = 0; i <= arc1.Length; i += esp) {
                                lst1.Add(arc1.GetPointAtDist(i));
                            }

                            lst.Add(lst1);




                            // The same orientation test for the second arc, centred at p3, between
                            // its feet on the border helper and the second curve's line.
                            cross = (pc.X - p3.X) * (pd.Y - p3.Y) - (pc.Y - p3.Y) * (pd.X - p3.X);



                            Arc arc2 = new Arc();



                            if (cross > 0) {

                                arc2 = new Arc(new Point3d(p3.X, p3.Y, 0), RG, angpts(new Point2d(p3.X, p3.Y), new Point2d(pc.X, pc.Y)), angpts(new Point2d(p3.X, p3.Y), new Point2d(pd.X, pd.Y)));

                            }

                            else {

                                arc2 = new Arc(new Point3d(p3.X, p3.Y, 0), RG, angpts(new Point2d(p3.X, p3.Y), new Point2d(pd.X, pd.Y)), angpts(new Point2d(p3.X, p3.Y), new Point2d(pc.X, pc.Y)));

                            }



                            btr_ms.AppendEntity(arc2);
                            tr.AddNewlyCreatedDBObject(arc2, true);


                            lst1 = new List<Point3d>();
                            esp = arc2.Length / Convert.ToDouble(Math.Truncate(arc2.Length / ESPT));

                            for (double i = 0; i <= arc2.Length; i += esp) {
                                lst1.Add(arc2.GetPointAtDist(i));
                            }

                            lst.Add(lst1);










                            // criação dos segmentos de reta
                            ObjectId l1 = CriaEstaca(idos[0], new Point2d(pa.X, pa.Y), Autodesk.AutoCAD.Colors.Color.FromRgb(255, 255, 255));

                            start1 = idos[0];
                            end1 = new Point2d(pa.X, pa.Y);

                            // Same equal-step rule as the arcs, applied to the segment's
                            // straight-line length.
                            esp = start1.GetDistanceTo(end1) / Convert.ToDouble(Math.Truncate(start1.GetDistanceTo(end1) / ESPT));
                            lst1 = new List<Point3d>();

                            // Steps along the segment from start1 toward end1, lifting each 2D
                            // point to Z = 0 so it matches the sampled arc points.
                            for (double i = 0; i <= start1.GetDistanceTo(end1); i += esp) {
                                Point2d pt = PolarPoints(start1, angpts(start1, end1), i);
                                lst1.Add(new Point3d(pt.X, pt.Y, 0));
                            }

                            lst.Add(lst1);






                            // The middle segment runs between the two arcs' feet on the border
                            // line (pb to pc), along the offset side kept earlier.
                            ObjectId l2 = CriaEstaca(new Point2d(pb.X, pb.Y), new Point2d(pc.X, pc.Y), Autodesk.AutoCAD.Colors.Color.FromRgb(255, 255, 255));

                            start1 = new Point2d(pb.X, pb.Y);
                            end1 = new Point2d(pc.X, pc.Y);

                            esp = start1.GetDistanceTo(end1) / Convert.ToDouble(Math.Truncate(start1.GetDistanceTo(end1) / ESPT));
                            lst1 = new List<Point3d>();

                            for (double i = 0; i <= start1.GetDistanceTo(end1); i += esp) {
                                Point2d pt = PolarPoints(start1, angpts(start1, end1), i);
                                lst1.Add(new Point3d(pt.X, pt.Y, 0));
                            }

                            lst.Add(lst1);




                            // The last piece ends at idos[3], the start of the second curve, which
                            // closes the path.
                            ObjectId l3 = CriaEstaca(new Point2d(pd.X, pd.Y), idos[3], Autodesk.AutoCAD.Colors.Color.FromRgb(255, 255, 255));

                            start1 = new Point2d(pd.X, pd.Y);
                            end1 = idos[3];
                            esp = start1.GetDistanceTo(end1) / Convert.ToDouble(Math.Truncate(start1.GetDistanceTo(end1) / ESPT));
                            lst1 = new List<Point3d>();

                            for (double i = 0; i <= start1.GetDistanceTo(end1); i += esp) {
                                Point2d pt = PolarPoints(start1, angpts(start1, end1), i);
                                lst1.Add(new Point3d(pt.X, pt.Y, 0));
                            }

                            lst.Add(lst1);










                            // The lists reach desenha_manobra in creation order (arc, arc,
                            // segment, segment, segment) together with the path's starting point.
                            desenha_manobra(lst, idos[0]);

                            // Only the helpers are erased. The arcs and the three white segments
                            // made by CriaEstaca stay in the drawing once the transaction commits.
                            line1.Erase();
                            line2.Erase();
                            line3.Erase();
                            miline.Erase();
                            env1.Erase();
                            env2.Erase();







                        }





                        // Construction 1 reaches here only when 2·RG ≥ dist_pontos. It places two
                        // tangent circles of radius RG near the corner with the larger find_angle
                        // value and joins them to the curve ends with straight pieces.
                        if (TIPO == 1) {
                            List<Point3d> lst3 = new List<Point3d>();
                            double esp = 0;


                            double max_ang;
                            Point2d inter = new Point2d();

                            // The side with the larger angle supplies the corner point (idos[2] or
                            // idos[1]) that the first arc is built back from.
                            if (ang_int2 > ang_int) {
                                max_ang = ang_int2;
                                inter = idos[2];
                            }
                            else {
                                max_ang = ang_int;
                                inter = idos[1];
                            }






                            // Equals RG·tan((π − max_ang)/2), the setback along the line from the
                            // corner to the tangent point. Example: max_ang π/2 gives tan(π/4) =
                            // 1, so d2 equals RG.
                            double d2 = RG / Math.Cos((Math.PI - max_ang) / 2) * Math.Sin((Math.PI - max_ang) / 2);


                            // Chosen so that a leg of dist_pontos and a leg of d1 have a
                            // hypotenuse of 2·RG, the spacing of two tangent circles. Example: RG
                            // 5 and dist_pontos 6 give √(100 − 36) = 8.
                            double ddd1 = RG * 2;
                            double dim = dist_pontos;
                            double d1 = Math.Sqrt(Math.Pow(ddd1, 2) - Math.Pow(dim, 2));


                            // Moves the corner back by d2 against ang_env_1 to get the first
                            // tangent point.
                            Point2d interm = PolarPoints(inter, ang_env_1 + Math.PI, d2);

                            // A short stub, 3 units each way, perpendicular to ang_env_1. Only its
                            // direction matters, because the intersection below extends it.
                            Point2d sta = PolarPoints(interm, ang_env_1 + Math.PI / 2, 3);
                            Point2d end = PolarPoints(interm, ang_env_1 - Math.PI / 2, 3);






                            ObjectId linha1 = CriaEstaca(sta, end, Autodesk.AutoCAD.Colors.Color.FromRgb(255, 0, 0));
                            ObjectId linha2 = new ObjectId();

                            // The stub is crossed with a line along one side of the chain. Which
                            // side is used depends on the same angle comparison that chose the
                            // corner.
                            if (ang_int2 > ang_int) {
                                linha2 = CriaEstaca(idos[0], idos[1], Autodesk.AutoCAD.Colors.Color.FromRgb(255, 0, 0));


                            }

                            else {
                                linha2 = CriaEstaca(idos[2], idos[3], Autodesk.AutoCAD.Colors.Color.FromRgb(255, 0, 0));


                            }





                            Point3dCollection pts1 = new Point3dCollection();

                            Polyline obj1 = tr.GetObject(linha1, OpenMode.ForWrite) as Polyline;
                            Polyline obj2 = tr.GetObject(linha2, OpenMode.ForWrite) as Polyline;
                            // The helpers are needed only to find pts1[0], so both are erased
                            // right away. An empty result makes pts1[0] throw and aborts the
                            // transaction.
                            obj1.IntersectWith(obj2, Intersect.ExtendBoth, pts1, IntPtr.Zero, IntPtr.Zero);

                            obj1.Erase();
                            obj2.Erase();

                            // The first centre sits RG from interm toward the crossing. Because
                            // that crossing lies on the perpendicular stub, this direction is at
                            // right angles to ang_env_1.
                            Point2d ponto_central = PolarPoints(interm, angpts(interm, new Point2d(pts1[0].X, pts1[0].Y)), RG);
                            // pc is moved dist_pontos/2 along the perpendicular and d1 back along
                            // the first curve's direction. These two right-angle legs put the
                            // second centre 2·RG from the first.
                            Point2d pc = PolarPoints(PolarPoints(interm, angpts(interm, new Point2d(pts1[0].X, pts1[0].Y)), dist_pontos / 2), ang_env_1 + Math.PI, d1);
                            // The second centre lies RG beyond pcf along the same perpendicular,
                            // and pcf lies dist_pontos/2 beyond pc. This makes pcf exactly RG from
                            // ponto_centrob, so both points sit on the second circle.
                            Point2d ponto_centrob = PolarPoints(pc, angpts(interm, new Point2d(pts1[0].X, pts1[0].Y)), RG + dist_pontos / 2);
                            Point2d pcf = PolarPoints(pc, angpts(interm, new Point2d(pts1[0].X, pts1[0].Y)), dist_pontos / 2);






                            BlockTable bt1 = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead);
                            BlockTableRecord btr_ms1 = (BlockTableRecord)tr.GetObject(bt1[BlockTableRecord.ModelSpace], OpenMode.ForWrite);

                            // int2 is RG from ponto_centrob toward the first centre. Since the
                            // centres are 2·RG apart (RG 5, dist_pontos 6: √(6² + 8²) = 10), it is
                            // the point where the two circles touch.
                            Point2d int2 = PolarPoints(ponto_centrob, angpts(ponto_centrob, ponto_central), RG);
                            Point2d int1 = interm;



                            // The sign of this cross product about the first centre decides which
                            // of int1 and int2 becomes the start angle of the counterclockwise
                            // arc.
                            double test10 = (int2.X - ponto_central.X) * (int1.Y - ponto_central.Y) - (int2.Y - ponto_central.Y) * (int1.X - ponto_central.X);



                            Arc arc1 = new Arc();

                            if (test10 < 0) {

                                arc1 = new Arc(new Point3d(ponto_central.X, ponto_central.Y, 0), RG, angpts(ponto_central, int2), angpts(ponto_central, int1));



                            }

                            else {

                                arc1 = new Arc(new Point3d(ponto_central.X, ponto_central.Y, 0), RG, angpts(ponto_central, int1), angpts(ponto_central, int2));



                            }



                            lst3 = new List<Point3d>();

                            // Same equal-step sampling as elsewhere. The list is added before the
                            // arc is appended; that order does not affect the points.
                            esp = arc1.Length / Convert.ToDouble(Math.Truncate(arc1.Length / ESPT));

                            for (double i = 0; i <= arc1.Length; i += esp) {
                                lst3.Add(arc1.GetPointAtDist(i));

                            }


                            lst.Add(lst3);







                            btr_ms1.AppendEntity(arc1);
                            tr.AddNewlyCreatedDBObject(arc1, true);







                            // Skips the second arc when RG is within 0.1 of dist_pontos/2. In that
                            // case d1 is 0, and tracing the offsets puts int2 on pcf (both at
                            // interm + 2·RG along the perpendicular), so the arc would have no
                            // length.
                            if (Math.Abs(RG - (dist_pontos / 2)) > 0.1) {




                                int2 = PolarPoints(ponto_centrob, angpts(ponto_centrob, ponto_central), RG);
                                int1 = pcf;





                                // Orientation test about the second centre between the touch point
                                // and pcf. Unlike the first arc, a zero result starts the arc at
                                // int2 here.
                                test10 = (int2.X - ponto_centrob.X) * (int1.Y - ponto_centrob.Y) - (int2.Y - ponto_centrob.Y) * (int1.X - ponto_centrob.X);



                                Arc arc2 = new Arc();

                                if (test10 >= 0) {

                                    arc2 = new Arc(new Point3d(ponto_centrob.X, ponto_centrob.Y, 0), RG, angpts(ponto_centrob, int2), angpts(ponto_centrob, int1));



                                }

                                else {

                                    arc2 = new Arc(new Point3d(ponto_centrob.X, ponto_centrob.Y, 0), RG, angpts(ponto_centrob, int1), angpts(ponto_centrob, int2));

                                }







                                btr_ms1.AppendEntity(arc2);
                                tr.AddNewlyCreatedDBObject(arc2, true);


                                lst3 = new List<Point3d>();

                                esp = arc2.Length / Convert.ToDouble(Math.Truncate(arc2.Length / ESPT));

                                for (double i = 0; i <= arc2.Length; i += esp) {
                                    lst3.Add(arc2.GetPointAtDist(i));
                                }



                                lst.Add(lst3);









                            }



                            // Straight pieces: one runs from a curve end to interm, the first
                            // arc's tangent point, and one from pcf to the other curve end. Which
                            // end is used mirrors the earlier choice of corner.
                            if (ang_int2 > ang_int) {
                                CriaEstaca(idos[3], interm, Autodesk.AutoCAD.Colors.Color.FromRgb(0, 255, 255));
                                lst3 = new List<Point3d>();

                                esp = idos[3].GetDistanceTo(interm) / Convert.ToDouble(Math.Truncate(idos[3].GetDistanceTo(interm) / ESPT));

                                for (double k = 0; k <= idos[3].GetDistanceTo(interm); k += esp) {
                                    Point2d pt = PolarPoints(idos[3], angpts(idos[3], interm), k);

                                    lst3.Add(new Point3d(pt.X, pt.Y, 0));
                                }


                                lst.Add(lst3);








                                // This piece leaves the second arc at pcf and runs to idos[0], the
                                // first curve's end.
                                CriaEstaca(pcf, idos[0], Autodesk.AutoCAD.Colors.Color.FromRgb(0, 255, 255));

                                lst3 = new List<Point3d>();

                                esp = pcf.GetDistanceTo(idos[0]) / Convert.ToDouble(Math.Truncate(pcf.GetDistanceTo(idos[0]) / ESPT));

                                for (double k = 0; k <= pcf.GetDistanceTo(idos[0]); k += esp) {
                                    Point2d pt = PolarPoints(pcf, angpts(pcf, idos[0]), k);

                                    lst3.Add(new Point3d(pt.X, pt.Y, 0));
                                }


                                lst.Add(lst3);








                            }
                            else {
                                // The mirrored case starts the path at idos[0] and ends the last
                                // piece at idos[3].
                                CriaEstaca(idos[0], interm, Autodesk.AutoCAD.Colors.Color.FromRgb(0, 255, 255));
                                lst3 = new List<Point3d>();

                                esp = idos[0].GetDistanceTo(interm) / Convert.ToDouble(Math.Truncate(idos[0].GetDistanceTo(interm) / ESPT));

                                for (double k = 0; k <= idos[0].GetDistanceTo(interm); k += esp) {
                                    Point2d pt = PolarPoints(idos[0], angpts(idos[0], interm), k);

                                    lst3.Add(new Point3d(pt.X, pt.Y, 0));
                                }


                                lst.Add(lst3);



                                CriaEstaca(pcf, idos[3], Autodesk.AutoCAD.Colors.Color.FromRgb(0, 255, 255));

                                lst3 = new List<Point3d>();

                                esp = pcf.GetDistanceTo(idos[3]) / Convert.ToDouble(Math.Truncate(pcf.GetDistanceTo(idos[3]) / ESPT));

                                for (double k = 0; k <= pcf.GetDistanceTo(idos[3]); k += esp) {
                                    Point2d pt = PolarPoints(pcf, angpts(pcf, idos[3]), k);

                                    lst3.Add(new Point3d(pt.X, pt.Y, 0));
                                }


                                lst.Add(lst3);







                            }


                            // As in the other branches, the point lists go out in creation order
                            // together with idos[0]. Here the CriaEstaca segments are not erased.
                            desenha_manobra(lst, idos[0]);


                        }

                        // Construction 0 centres one arc on the perpendicular through the midpoint
                        // of the border gap and flanks it with two arcs of radius RG whose centres
                        // lie either side along a cross line.
                        if (TIPO == 0) {



                            List<Point3d> lst3 = new List<Point3d>();
                            // Midpoint of the two border points. The red line from it runs 1000
                            // units against ang_env_1 and carries the centre of the middle arc.
                            Point2d pm = new Point2d((idos[1].X + idos[2].X) / 2, (idos[1].Y + idos[2].Y) / 2);
                            Point2d cd = PolarPoints(pm, ang_env_1 + Math.PI, 1000);
                            ObjectId mediatriz = CriaEstaca(pm, cd, Autodesk.AutoCAD.Colors.Color.FromRgb(255, 0, 0));
                            Polyline media = tr.GetObject(mediatriz, OpenMode.ForWrite) as Polyline;

                            double ang_est1 = angpts(idos[1], idos[2]);






                            // Offsets idos[1] by RG perpendicular to the border segment and keeps
                            // the side nearer idos[0]. The green line starts there and runs 100
                            // units parallel to the segment.
                            Point2d start = PolarPoints(idos[1], ang_est1 + Math.PI / 2, RG);
                            Point2d end = PolarPoints(idos[1], ang_est1 - Math.PI / 2, RG);

                            // começo e fim da primeira curva pro estático


                            Point2d start2 = start;

                            if (start.GetDistanceTo(idos[0]) > end.GetDistanceTo(idos[0])) {
                                start2 = end;
                            }

                            Point2d start3 = PolarPoints(start2, ang_est1, 100);
                            ObjectId miline = CriaEstaca(start2, start3, Autodesk.AutoCAD.Colors.Color.FromRgb(0, 255, 0));
                            Polyline line = tr.GetObject(miline, OpenMode.ForWrite) as Polyline;









                            Point3dCollection pts01 = new Point3dCollection();


                            // Where the midpoint line meets the parallel offset gives poin1, a
                            // centre RG from the border segment's line. If they do not meet, pts01
                            // stays empty and the rest of this branch, including the erasing, is
                            // skipped.
                            media.IntersectWith(line, Intersect.ExtendBoth, pts01, IntPtr.Zero, IntPtr.Zero);

                            // raio do círculo maior





                            double ddd1 = RG * 2;
                            // Here the legs are dist_pontos/2 + RG and d1, with hypotenuse 2·RG.
                            // Example: RG 5 and dist_pontos 6 give dim 8 and d1 = √(100 − 64) = 6.
                            // The TIPO 4 switch guarantees dim ≤ 2·RG.
                            double dim = dist_pontos / 2 + RG;
                            double d1 = Math.Sqrt(Math.Pow(ddd1, 2) - Math.Pow(dim, 2));






                            if (pts01.Count > 0) {
                                // ppt1 lies d1 back along the first curve's direction from the
                                // middle centre.
                                Point2d ppt1 = PolarPoints(new Point2d(pts01[0].X, pts01[0].Y), ang_env_1 + Math.PI, d1);



                                Point2d poin1 = new Point2d(pts01[0].X, pts01[0].Y);



                                // The two side centres are dim either side of ppt1. With legs d1
                                // and dim, each is 2·RG from poin1 (example: √(6² + 8²) = 10), so
                                // each side circle touches the middle circle.
                                Point2d pc2 = PolarPoints(ppt1, ang_env_1 + Math.PI / 2, dist_pontos / 2 + RG);
                                Point2d pc1 = PolarPoints(ppt1, ang_env_1 - Math.PI / 2, dist_pontos / 2 + RG);



                                ObjectId perpend = CriaEstaca(pc2, pc1, Autodesk.AutoCAD.Colors.Color.FromRgb(0, 255, 255));
                                Polyline line2 = tr.GetObject(perpend, OpenMode.ForWrite) as Polyline;











                                // White helpers along each side of the chain are intersected with
                                // the cross line through both side centres.
                                ObjectId possib1 = CriaEstaca(idos[0], idos[1], Autodesk.AutoCAD.Colors.Color.FromRgb(255, 255, 255));
                                Polyline possiveis = tr.GetObject(possib1, OpenMode.ForWrite) as Polyline;


                                ObjectId possib2 = CriaEstaca(idos[3], idos[2], Autodesk.AutoCAD.Colors.Color.FromRgb(255, 255, 255));
                                Polyline possiveis2 = tr.GetObject(possib2, OpenMode.ForWrite) as Polyline;





                                double esp = 0;


                                Point3dCollection pts1 = new Point3dCollection();

                                // pp1 is where the cross line meets the first side. A straight
                                // white piece from idos[0] to pp1 is kept and sampled.
                                line2.IntersectWith(possiveis, Intersect.ExtendBoth, pts1, IntPtr.Zero, IntPtr.Zero);


                                Point2d pp1 = new Point2d();



                                // If the lines do not meet, pp1 stays at the default Point2d. It
                                // is still used later as an arc end.
                                if (pts1.Count > 0) {
                                    pp1 = new Point2d(pts1[0].X, pts1[0].Y);

                                    ObjectId env1 = CriaEstaca(idos[0], pp1, Autodesk.AutoCAD.Colors.Color.FromRgb(255, 255, 255));
                                    Polyline envolt = tr.GetObject(env1, OpenMode.ForWrite) as Polyline;

                                    // Sampling uses the polyline's own GetPointAtDist, which
                                    // returns 3D points directly.
                                    esp = envolt.Length / Convert.ToDouble(Math.Truncate(envolt.Length / ESPT));
                                    lst3 = new List<Point3d>();
                                    for (double i = 0; i <= envolt.Length; i += esp) {
                                        lst3.Add(envolt.GetPointAtDist(i));
                                    }





                                    lst.Add(lst3);
                                }

                                ObjectId possib1s = new ObjectId();

                                Point3dCollection pts2 = new Point3dCollection();

                                // The same search on the second side gives pp2 and a kept piece
                                // from idos[3].
                                line2.IntersectWith(possiveis2, Intersect.ExtendBoth, pts2, IntPtr.Zero, IntPtr.Zero);

                                Point2d pp2 = new Point2d();

                                if (pts2.Count > 0) {
                                    pp2 = new Point2d(pts2[0].X, pts2[0].Y);
                                    possib1s = CriaEstaca(idos[3], pp2, Autodesk.AutoCAD.Colors.Color.FromRgb(255, 255, 255));
                                    Polyline envolt = tr.GetObject(possib1s, OpenMode.ForWrite) as Polyline;

                                    esp = envolt.Length / Convert.ToDouble(Math.Truncate(envolt.Length / ESPT));
                                    lst3 = new List<Point3d>();
                                    for (double i = 0; i <= envolt.Length; i += esp) {
                                        lst3.Add(envolt.GetPointAtDist(i));
                                    }



                                    lst.Add(lst3);






                                }







                                // Each touch point lies RG from its side centre toward poin1.
                                // Because the centres are 2·RG apart, this is the exact midpoint
                                // where the circles meet.
                                double ang1 = angpts(pc2, poin1);
                                double ang2 = angpts(pc1, poin1);

                                Point2d ponto_curva1 = PolarPoints(pc2, ang1, RG);
                                Point2d ponto_curva2 = PolarPoints(pc1, ang2, RG);




                                Point2d p1 = new Point2d();
                                Point2d p2 = new Point2d();
                                Point2d p3 = new Point2d();
                                Point2d p4 = new Point2d();





                                // Orders the pairs so that p1 and p3 are the centre and touch
                                // point nearer the first curve's end, and p2 and p4 those nearer
                                // the second.
                                if (ponto_curva1.GetDistanceTo(idos[0]) < ponto_curva2.GetDistanceTo(idos[0])) {
                                    p1 = pc2;
                                    p2 = pc1;
                                    p3 = ponto_curva1;
                                    p4 = ponto_curva2;
                                }
                                else {
                                    p1 = pc1;
                                    p2 = pc2;
                                    p3 = ponto_curva2;
                                    p4 = ponto_curva1;

                                }







                                Autodesk.AutoCAD.DatabaseServices.BlockTable bt = (Autodesk.AutoCAD.DatabaseServices.BlockTable)tr.GetObject(db.BlockTableId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead);
                                Autodesk.AutoCAD.DatabaseServices.BlockTableRecord btr_ms = (Autodesk.AutoCAD.DatabaseServices.BlockTableRecord)tr.GetObject(bt[Autodesk.AutoCAD.DatabaseServices.BlockTableRecord.ModelSpace], Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite);





                                // Orientation of p3 and p4 about the middle centre. This sets
                                // which touch point starts the counterclockwise middle arc.
                                double test10 = (p3.X - poin1.X) * (p4.Y - poin1.Y) - (p3.Y - poin1.Y) * (p4.X - poin1.X);



                                Arc arc1 = new Arc();
                                if (test10 < 0) {

                                    arc1 = new Arc(new Point3d(poin1.X, poin1.Y, 0), RG, angpts(poin1, p3), angpts(poin1, p4));

                                }

                                else {

                                    arc1 = new Arc(new Point3d(poin1.X, poin1.Y, 0), RG, angpts(poin1, p4), angpts(poin1, p3));

                                }





                                lst3 = new List<Point3d>();

                                esp = arc1.Length / Convert.ToDouble(Math.Truncate(arc1.Length / ESPT));

                                for (double i = 0; i <= arc1.Length; i += esp) {
                                    lst3.Add(arc1.GetPointAtDist(i));
                                }

                                lst.Add(lst3);




                                btr_ms.AppendEntity(arc1);
                                tr.AddNewlyCreatedDBObject(arc1, true);







                                // segunda curva

                                if (Math.Abs(RG - (dist_pontos / 2)) > 0.1) {



                                    // The first flanking arc is centred at p1 and runs between pp1
                                    // and the touch point p3. Its start angle is chosen by this
                                    // sign test, and a zero result starts the arc at pp1.
                                    double test11 = (pp1.X - p1.X) * (p3.Y - p1.Y) - (pp1.Y - p1.Y) * (p3.X - p1.X);



                                    Arc arc4 = new Arc();

                                    if (test11 >= 0) {
                                        arc4 = new Arc(new Point3d(p1.X, p1.Y, 0), RG, angpts(p1, pp1), angpts(p1, p3));

                                    }

                                    else {

                                        arc4 = new Arc(new Point3d(p1.X, p1.Y, 0), RG, angpts(p1, p3), angpts(p1, pp1));

                                    }



                                    btr_ms.AppendEntity(arc4);
                                    tr.AddNewlyCreatedDBObject(arc4, true);



                                    lst3 = new List<Point3d>();

                                    esp = arc4.Length / Convert.ToDouble(Math.Truncate(arc4.Length / ESPT));

                                    for (double i = 0; i <= arc4.Length; i += esp) {
                                        lst3.Add(arc4.GetPointAtDist(i));
                                    }

                                    lst.Add(lst3);









                                    // The mirrored flanking arc is centred at p2 and runs between
                                    // pp2 and p4.
                                    double test13 = (pp2.X - p2.X) * (p4.Y - p2.Y) - (pp2.Y - p2.Y) * (p4.X - p2.X);



                                    Arc arc5 = new Arc();

                                    if (test13 >= 0) {

                                        arc5 = new Arc(new Point3d(p2.X, p2.Y, 0), RG, angpts(p2, pp2), angpts(p2, p4));
                                    }

                                    else {

                                        arc5 = new Arc(new Point3d(p2.X, p2.Y, 0), RG, angpts(p2, p4), angpts(p2, pp2));

                                    }

                                    btr_ms.AppendEntity(arc5);
                                    tr.AddNewlyCreatedDBObject(arc5, true);

                                    lst3 = new List<Point3d>();

                                    esp = arc5.Length / Convert.ToDouble(Math.Truncate(arc5.Length / ESPT));

                                    for (double i = 0; i <= arc5.Length; i += esp) {
                                        lst3.Add(arc5.GetPointAtDist(i));

                                    }

                                    lst.Add(lst3);
                                }


                                // The lists are sent in creation order: side pieces first, then
                                // the middle arc, then the flanking arcs.
                                desenha_manobra(lst, idos[0]);

                                // Removes the helper lines. The side pieces from idos[0] and
                                // idos[3] and the arcs remain.
                                media.Erase();
                                line.Erase();
                                line2.Erase();
                                possiveis.Erase();
                                possiveis2.Erase();
                            }
                        }


                        // Construction 2 fits three arcs: one in the first corner, a half circle
                        // at idos[2], and one between an offset of that half circle's diameter and
                        // the second curve. Straight pieces link them.
                        if (TIPO == 2) {





                            List<Point3d> lst3 = new List<Point3d>();
                            double esp = 0;


                            // When the second side has the larger angle, the chain is reversed, so
                            // idos[0] becomes the second curve's start. The angles computed
                            // earlier are not recomputed.
                            if (ang_int2 > ang_int) {
                                idos.Reverse();
                            }


                            // White helpers along the chain's three sides give the arc tangent
                            // points through closest-point projection.
                            ObjectId envoltp1_id = CriaEstaca(idos[0], idos[1], Autodesk.AutoCAD.Colors.Color.FromRgb(255, 255, 255));
                            Polyline envoltp1 = tr.GetObject(envoltp1_id, OpenMode.ForWrite) as Polyline;

                            ObjectId envoltp3_id = CriaEstaca(idos[2], idos[3], Autodesk.AutoCAD.Colors.Color.FromRgb(255, 255, 255));
                            Polyline envoltp3 = tr.GetObject(envoltp3_id, OpenMode.ForWrite) as Polyline;

                            ObjectId back3_id = CriaEstaca(idos[1], idos[2], Autodesk.AutoCAD.Colors.Color.FromRgb(255, 255, 255));
                            Polyline back3 = tr.GetObject(back3_id, OpenMode.ForWrite) as Polyline;

                            // Offset of the first side by RG toward idos[3]. Its crossing with the
                            // offset of the border side below is the first arc's centre.
                            Point2d start_env1 = PolarPoints(idos[0], ang_env_1 + Math.PI / 2, RG);
                            Point2d end_env1 = PolarPoints(idos[1], ang_env_1 + Math.PI / 2, RG);


                            Point2d ponto1 = start_env1;
                            Point2d ponto2 = end_env1;

                            Point2d start2_env1 = PolarPoints(idos[0], ang_env_1 - Math.PI / 2, RG);
                            Point2d end2_env1 = PolarPoints(idos[1], ang_env_1 - Math.PI / 2, RG);
                            if (ponto1.GetDistanceTo(idos[3]) > start2_env1.GetDistanceTo(idos[3])) {

                                ponto1 = start2_env1;
                                ponto2 = end2_env1;
                            }


                            ObjectId miline = CriaEstaca(ponto1, ponto2, Autodesk.AutoCAD.Colors.Color.FromRgb(255, 0, 0));
                            Polyline line = tr.GetObject(miline, OpenMode.ForWrite) as Polyline;





                            start_env1 = PolarPoints(idos[1], ang_med + Math.PI / 2, RG);
                            end_env1 = PolarPoints(idos[2], ang_med + Math.PI / 2, RG);


                            ponto1 = start_env1;
                            ponto2 = end_env1;

                            start2_env1 = PolarPoints(idos[1], ang_med - Math.PI / 2, RG);
                            end2_env1 = PolarPoints(idos[2], ang_med - Math.PI / 2, RG);
                            if (ponto1.GetDistanceTo(idos[0]) > start2_env1.GetDistanceTo(idos[0])) {

                                ponto1 = start2_env1;
                                ponto2 = end2_env1;
                            }


                            ObjectId miline2 = CriaEstaca(ponto1, ponto2, Autodesk.AutoCAD.Colors.Color.FromRgb(0, 255, 0));
                            Polyline line2 = tr.GetObject(miline2, OpenMode.ForWrite) as Polyline;




                            Point3dCollection pts = new Point3dCollection();



                            // If the two offsets are parallel, pts[0] throws and the transaction
                            // aborts.
                            line.IntersectWith(line2, Intersect.ExtendBoth, pts, IntPtr.Zero, IntPtr.Zero);


                            Point3d pt1 = pts[0];




                            // Tangent points of the first arc: its feet on the first side and on
                            // the border side.
                            Point3d p1 = envoltp1.GetClosestPointTo(pt1, true);

                            Point3d p2 = back3.GetClosestPointTo(pt1, true);





                            Point2d tgp2 = idos[2];


                            // pt1s is 2·RG from idos[2], perpendicular to the border side and
                            // toward idos[0]. ptm, their midpoint, is RG from both, so arc6 is a
                            // half circle whose start side depends on the test below.
                            start_env1 = PolarPoints(new Point2d(tgp2.X, tgp2.Y), ang_med + Math.PI / 2, RG * 2);
                            end_env1 = PolarPoints(new Point2d(tgp2.X, tgp2.Y), ang_med - Math.PI / 2, RG * 2);

                            Point2d pt1s = start_env1;
                            if (start_env1.GetDistanceTo(idos[0]) > end_env1.GetDistanceTo(idos[0])) {
                                pt1s = end_env1;
                            }



                            Point2d ptm = new Point2d((tgp2.X + pt1s.X) / 2, (tgp2.Y + pt1s.Y) / 2);



                            // A line through pt1s parallel to the border side, 1000 units each
                            // way, used as the tangent line for the third arc.
                            start_env1 = PolarPoints(pt1s, ang_med, 1000);
                            end_env1 = PolarPoints(pt1s, ang_med, -1000);


                            ObjectId medmid = CriaEstaca(start_env1, end_env1, Autodesk.AutoCAD.Colors.Color.FromRgb(0, 255, 255));

                            Polyline mid1 = tr.GetObject(medmid, OpenMode.ForWrite) as Polyline;







                            // Offsets that parallel line by RG to the side nearer idos[0] to get
                            // the third arc's centre locus.
                            start2_env1 = PolarPoints(start_env1, ang_med + Math.PI / 2, RG);
                            end2_env1 = PolarPoints(end_env1, ang_med + Math.PI / 2, RG);

                            ponto1 = start2_env1;
                            ponto2 = end2_env1;

                            start_env1 = PolarPoints(start_env1, ang_med - Math.PI / 2, RG);
                            end_env1 = PolarPoints(end_env1, ang_med - Math.PI / 2, RG);

                            if (ponto1.GetDistanceTo(idos[0]) > start_env1.GetDistanceTo(idos[0])) {
                                ponto1 = start_env1;
                                ponto2 = end_env1;
                            }


                            ObjectId mid11 = CriaEstaca(ponto1, ponto2, Autodesk.AutoCAD.Colors.Color.FromRgb(255, 255, 0));


                            Polyline mid111 = tr.GetObject(mid11, OpenMode.ForWrite) as Polyline;



                            // Offsets the last side by RG. The < test keeps the side farther from
                            // idos[0], unlike the other offsets.
                            start_env1 = PolarPoints(idos[2], ang_env_1 + Math.PI / 2, RG);
                            end_env1 = PolarPoints(idos[3], ang_env_1 + Math.PI / 2, RG);

                            ponto1 = start_env1;
                            ponto2 = end_env1;

                            start2_env1 = PolarPoints(idos[2], ang_env_1 - Math.PI / 2, RG);
                            end2_env1 = PolarPoints(idos[3], ang_env_1 - Math.PI / 2, RG);

                            if (ponto1.GetDistanceTo(idos[0]) < start2_env1.GetDistanceTo(idos[0])) {
                                ponto1 = start2_env1;
                                ponto2 = end2_env1;
                            }



                            ObjectId mid2 = CriaEstaca(ponto1, ponto2, Autodesk.AutoCAD.Colors.Color.FromRgb(0, 255, 0));


                            Polyline mid22 = tr.GetObject(mid2, OpenMode.ForWrite) as Polyline;



                            Point3dCollection pts_1 = new Point3dCollection();



                            // Crossing the two centre loci gives pt_1, the third arc's centre. Its
                            // feet on the parallel line and on the last side are that arc's
                            // tangent points.
                            mid111.IntersectWith(mid22, Intersect.ExtendBoth, pts_1, IntPtr.Zero, IntPtr.Zero);


                            Point3d pt_1 = pts_1[0];







                            Point3d p1s = mid1.GetClosestPointTo(pt_1, true);

                            Point3d p2s = envoltp3.GetClosestPointTo(pt_1, true);






                            Autodesk.AutoCAD.DatabaseServices.BlockTable bt = (Autodesk.AutoCAD.DatabaseServices.BlockTable)tr.GetObject(db.BlockTableId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead);
                            Autodesk.AutoCAD.DatabaseServices.BlockTableRecord btr_ms = (Autodesk.AutoCAD.DatabaseServices.BlockTableRecord)tr.GetObject(bt[Autodesk.AutoCAD.DatabaseServices.BlockTableRecord.ModelSpace], Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite);




                            // Same counterclockwise orientation test as construction 4, about the
                            // first arc's centre.
                            double cross = (p1.X - pt1.X) * (p2.Y - pt1.Y) - (p1.Y - pt1.Y) * (p2.X - pt1.X);



                            Arc arc1 = new Arc();

                            if (cross > 0) {

                                arc1 = new Arc(new Point3d(pt1.X, pt1.Y, 0), RG, angpts(new Point2d(pt1.X, pt1.Y), new Point2d(p1.X, p1.Y)), angpts(new Point2d(pt1.X, pt1.Y), new Point2d(p2.X, p2.Y)));

                            }

                            else {

                                arc1 = new Arc(new Point3d(pt1.X, pt1.Y, 0), RG, angpts(new Point2d(pt1.X, pt1.Y), new Point2d(p2.X, p2.Y)), angpts(new Point2d(pt1.X, pt1.Y), new Point2d(p1.X, p1.Y)));



                            }



                            btr_ms.AppendEntity(arc1);
                            tr.AddNewlyCreatedDBObject(arc1, true);

                            lst3 = new List<Point3d>();
                            esp = arc1.Length / Convert.ToDouble(Math.Truncate(arc1.Length / ESPT));

                            for (double i = 0; i <= arc1.Length; i += esp) {
                                lst3.Add(arc1.GetPointAtDist(i));
                            }



                            lst.Add(lst3);




                            // The value is also shown in a message box, so the command pauses
                            // until the user dismisses it.
                            double test1 = (tgp2.X - ptm.X) * (pt1s.Y - ptm.Y) - (tgp2.Y - ptm.Y) * (pt1s.X - ptm.X);
                            MessageBox.Show(test1.ToString());

                            Arc arc6 = new Arc();

                            // tgp2 and pt1s are opposite ends of a diameter, so the test decides
                            // which half of the circle about ptm is drawn.
                            if (test1 < 0) {

                                arc6 = new Arc(new Point3d(ptm.X, ptm.Y, 0), RG, angpts(new Point2d(ptm.X, ptm.Y), new Point2d(tgp2.X, tgp2.Y)), angpts(new Point2d(ptm.X, ptm.Y), new Point2d(pt1s.X, pt1s.Y)));



                            }

                            else {

                                arc6 = new Arc(new Point3d(ptm.X, ptm.Y, 0), RG, angpts(new Point2d(ptm.X, ptm.Y), new Point2d(pt1s.X, pt1s.Y)), angpts(new Point2d(ptm.X, ptm.Y), new Point2d(tgp2.X, tgp2.Y)));



                            }
                            btr_ms.AppendEntity(arc6);
                            tr.AddNewlyCreatedDBObject(arc6, true);

                            lst3 = new List<Point3d>();
                            esp = arc6.Length / Convert.ToDouble(Math.Truncate(arc6.Length / ESPT));

                            for (double i = 0; i <= arc6.Length; i += esp) {
                                lst3.Add(arc6.GetPointAtDist(i));
                            }





                            lst.Add(lst3);




                            // segunda curva




                            double test2 = (p1s.X - pt_1.X) * (p2s.Y - pt_1.Y) - (p1s.Y - pt_1.Y) * (p2s.X - pt_1.X);



                            // Third arc about pt_1, oriented by the sign of the cross product
                            // computed just above.
                            Arc arc2 = new Arc();

                            if (test2 > 0) {

                                arc2 = new Arc(new Point3d(pt_1.X, pt_1.Y, 0), RG, angpts(new Point2d(pt_1.X, pt_1.Y), new Point2d(p1s.X, p1s.Y)), angpts(new Point2d(pt_1.X, pt_1.Y), new Point2d(p2s.X, p2s.Y)));



                            }

                            else {

                                arc2 = new Arc(new Point3d(pt_1.X, pt_1.Y, 0), RG, angpts(new Point2d(pt_1.X, pt_1.Y), new Point2d(p2s.X, p2s.Y)), angpts(new Point2d(pt_1.X, pt_1.Y), new Point2d(p1s.X, p1s.Y)));



                            }




                            btr_ms.AppendEntity(arc2);
                            tr.AddNewlyCreatedDBObject(arc2, true);

                            lst3 = new List<Point3d>();
                            esp = arc2.Length / Convert.ToDouble(Math.Truncate(arc2.Length / ESPT));

                            for (double i = 0; i <= arc2.Length; i += esp) {
                                lst3.Add(arc2.GetPointAtDist(i));
                            }

                            lst.Add(lst3);




                            // Four straight pieces: idos[0] to the first arc, the first arc to
                            // idos[2] along the border, pt1s to the third arc, and idos[3] to the
                            // third arc.
                            CriaEstaca(idos[0], new Point2d(p1.X, p1.Y), Autodesk.AutoCAD.Colors.Color.FromRgb(255, 255, 255));


                            start_env1 = idos[0];
                            end_env1 = new Point2d(p1.X, p1.Y);

                            esp = start_env1.GetDistanceTo(end_env1) / Convert.ToDouble(Math.Truncate(start_env1.GetDistanceTo(end_env1) / ESPT));
                            lst3 = new List<Point3d>();

                            for (double i = 0; i <= start_env1.GetDistanceTo(end_env1); i += esp) {
                                Point2d pt = PolarPoints(start_env1, angpts(start_env1, end_env1), i);
                                lst3.Add(new Point3d(pt.X, pt.Y, 0));
                            }

                            lst.Add(lst3);



                            CriaEstaca(new Point2d(p2.X, p2.Y), new Point2d(tgp2.X, tgp2.Y), Autodesk.AutoCAD.Colors.Color.FromRgb(255, 255, 255));



                            start_env1 = new Point2d(p2.X, p2.Y);
                            end_env1 = new Point2d(tgp2.X, tgp2.Y);

                            esp = start_env1.GetDistanceTo(end_env1) / Convert.ToDouble(Math.Truncate(start_env1.GetDistanceTo(end_env1) / ESPT));
                            lst3 = new List<Point3d>();


                            for (double i = 0; i <= start_env1.GetDistanceTo(end_env1); i += esp) {
                                Point2d pt = PolarPoints(start_env1, angpts(start_env1, end_env1), i);
                                lst3.Add(new Point3d(pt.X, pt.Y, 0));
                            }

                            lst.Add(lst3);




                            CriaEstaca(new Point2d(pt1s.X, pt1s.Y), new Point2d(p1s.X, p1s.Y), Autodesk.AutoCAD.Colors.Color.FromRgb(255, 255, 255));



                            start_env1 = new Point2d(pt1s.X, pt1s.Y);
                            end_env1 = new Point2d(p1s.X, p1s.Y);

                            esp = start_env1.GetDistanceTo(end_env1) / Convert.ToDouble(Math.Truncate(start_env1.GetDistanceTo(end_env1) / ESPT));
                            lst3 = new List<Point3d>();


                            for (double i = 0; i <= start_env1.GetDistanceTo(end_env1); i += esp) {
                                Point2d pt = PolarPoints(start_env1, angpts(start_env1, end_env1), i);
                                lst3.Add(new Point3d(pt.X, pt.Y, 0));
                            }

                            lst.Add(lst3);






                            CriaEstaca(idos[3], new Point2d(p2s.X, p2s.Y), Autodesk.AutoCAD.Colors.Color.FromRgb(255, 255, 255));



                            start_env1 = idos[3];
                            end_env1 = new Point2d(p2s.X, p2s.Y);

                            esp = start_env1.GetDistanceTo(end_env1) / Convert.ToDouble(Math.Truncate(start_env1.GetDistanceTo(end_env1) / ESPT));
                            lst3 = new List<Point3d>();


                            for (double i = 0; i <= start_env1.GetDistanceTo(end_env1); i += esp) {
                                Point2d pt = PolarPoints(start_env1, angpts(start_env1, end_env1), i);
                                lst3.Add(new Point3d(pt.X, pt.Y, 0));
                            }

                            lst.Add(lst3);


                            // The path's lists are sent before the helpers are erased, all within
                            // the same transaction.
                            desenha_manobra(lst, idos[0]);




                            // Erases all eight helper lines of this branch. The white straight
                            // pieces drawn for the path are kept.
                            line2.Erase();

                            line.Erase();

                            mid111.Erase();

                            mid22.Erase();

                            mid1.Erase();

                            back3.Erase();

                            envoltp3.Erase();

                            envoltp1.Erase();

                        }




                        // Commits every change made since the transaction started, including the
                        // curve reversals, arcs, kept segments and erasures.
                        tr.Commit();

                    }


                    catch {
                        // Any exception, such as indexing an empty intersection result, lands
                        // here. Abort undoes all drawing and reversals, and the method returns
                        // without a message.
                        tr.Abort();
                        return;
                    }






                }
            }
        }
    }









}
