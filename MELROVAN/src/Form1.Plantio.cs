using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using static Autodesk.AutoCAD.DatabaseServices.Intersect;

using Autodesk.AutoCAD.Internal;

namespace MELROVAN
{
    public partial class Form1 : System.Windows.Forms.Form
    {

        /// <summary>
        /// Returns the plain average of the vertex coordinates, not the area centroid. For example,
        /// the square (0,0),(4,0),(4,4),(0,4) gives (2,2). Bulges are ignored and Z is always 0.
        /// </summary>
        public Point3d FindCentroid(Polyline lwp)
        {
            double cx = 0, cy = 0;
            Point3d retVal = new Point3d();
            using (Transaction trans = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction())
            {
                try
                {

                    Point2dCollection lpts = new Point2dCollection();

                    //define the FOR loop to read all vertices
                    for (int i = 0; i < lwp.NumberOfVertices; i++)
                    {
                        lpts.Add(lwp.GetPoint2dAt(i));
                    }
                    //Iterate through the list of points
                    foreach (Point2d pt in lpts)
                    {
                        cx += pt.X;
                        cy += pt.Y;
                    }

                    // With no vertices this divides by zero and gives NaN coordinates, not an
                    // exception.
                    retVal = new Point3d(cx / lpts.Count, cy / lpts.Count, 0);

                }

                catch { }

                return retVal;

            }
        }



        /// <summary>
        /// Prompts twice: first for the field boundary, then for the guide line. It cuts offset
        /// copies of the guide into planting segments that lie inside the boundary.
        /// </summary>
        [Autodesk.AutoCAD.Runtime.CommandMethod("k076037")]




        public void ofcover()
        {

            Document acDoc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
            Database acCurDb = acDoc.Database;
            Editor acEd = acDoc.Editor;
            using (Transaction tr = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction())
            {
                try
                {
                    // Create a TypedValue array to define the filter criteria

                    // Request user to select LWPolylines.

                    PromptSelectionOptions pso = new PromptSelectionOptions();

                    pso.SingleOnly = false;

                    pso.SinglePickInSpace = true;

                    TypedValue[] tvs = new TypedValue[] {
            new TypedValue((int)DxfCode.Start, "LWPOLYLINE")
        };

                    // Request user to select objects

                    PromptSelectionResult oResult = acEd.GetSelection(pso, new SelectionFilter(tvs));

                    if (oResult.Status == PromptStatus.OK)
                    {

                        PromptSelectionResult oResult1 = acEd.GetSelection(pso, new SelectionFilter(tvs));

                        if (oResult1.Status == PromptStatus.OK)
                        {

                            // Open the Block table
                            BlockTable acBlkTbl;
                            acBlkTbl = tr.GetObject(acCurDb.BlockTableId,
                                                            OpenMode.ForRead) as BlockTable;

                            // Open the Block table record Model space
                            BlockTableRecord acBlkTblRec;
                            acBlkTblRec = tr.GetObject(acBlkTbl[BlockTableRecord.ModelSpace],
                                                            OpenMode.ForWrite) as BlockTableRecord;

                            

                            List<ObjectId> zonasProd = new List<ObjectId>();

                            SelectionSet acSSet = oResult.Value;
                            SelectionSet oResult2 = oResult1.Value;

                            // Only the first entity of each selection is used as geometry.
                            ObjectId idPoly = acSSet.GetObjectIds()[0];
                            Polyline poly = tr.GetObject(idPoly, OpenMode.ForWrite) as Polyline;

                            ObjectId idPolyCur = oResult2.GetObjectIds()[0];
                            Polyline poly_Cur = tr.GetObject(idPolyCur, OpenMode.ForWrite) as Polyline;



                            // Spacing between offset rows, in drawing units. The offsets are taken
                            // at 3, 6, 9 and so on, on both sides of the guide.
                            double passos = 3;
                            // No offset farther from the guide than every point of the boundary
                            // can meet it.
                            Extents3d limites = poly.GeometricExtents;
                            double alcance = limites.MinPoint.DistanceTo(limites.MaxPoint) + limites.MinPoint.DistanceTo(poly_Cur.StartPoint);
                            for (int z = 0; z < 1; z++)
                            {

                                double newspa = passos;



                                // fim and fim1 record whether the positive and negative sides hit
                                // the boundary at the current distance. fim5 keeps the outward
                                // walk going.
                                bool fim = false;
                                bool fim1 = false;


                                bool fim5 = true;

                                while (fim5 == true)
                                {

                                    // Positive side of the guide at the current distance.
                                    var dbCol = poly_Cur.GetOffsetCurves(System.Convert.ToDouble(newspa));

                                    //"FIRST LOOP TO SEE INTERSECTION FOR THE OFFSET"
                                    foreach (Entity acEnt in dbCol)
                                    {



                                        Autodesk.AutoCAD.Geometry.Point3dCollection inters = new Autodesk.AutoCAD.Geometry.Point3dCollection();
                                        // ExtendArgument extends the offset curve, so hits where
                                        // its extension would reach the boundary are also
                                        // collected.
                                        poly.IntersectWith(acEnt, ExtendArgument, inters, IntPtr.Zero, IntPtr.Zero);

                                        if (inters.Count > 0)
                                        {

                                            //Recria a lista com os pontos mais proximos
                                            Point3dCollection nInters = new Point3dCollection();
                                            Point3d p_ = new Point3d(0, 0, 0);
                                            foreach (Point3d p in inters)
                                            {
                                                if (!nInters.Contains(p))
                                                {
                                                    if (p_.DistanceTo(p) > 0.01)
                                                    {
                                                        nInters.Add(p);
                                                        p_ = p;
                                                    }
                                                }
                                            }
                                            inters = nInters;

                                            fim = true;
                                            // The offset must be in the database to get an
                                            // ObjectId and be edited. It is erased again once its
                                            // segments are drawn.
                                            acBlkTblRec.AppendEntity(acEnt);
                                            tr.AddNewlyCreatedDBObject(acEnt, true);
                                            var IdCurv = acEnt.ObjectId;
                                            var curv = IdCurv.GetObject(OpenMode.ForWrite) as Polyline;
                                            for (int i = 0; i < inters.Count; i++)
                                            {
                                                try
                                                {
                                                    // Inserts the hit as a vertex after the segment that
                                                    // contains it. For example, parameter 2.4 goes to
                                                    // index 3, between vertices 2 and 3. The parameter
                                                    // is recomputed for every hit, so earlier insertions
                                                    // do not shift later indexes.
                                                    double parametro = curv.GetParameterAtPoint(inters[i]);
                                                    curv.AddVertexAt((System.Convert.ToInt32(Math.Truncate(parametro)) + 1), new Point2d(inters[i].X, inters[i].Y), 0, 0, 0);
                                                }
                                                catch
                                                {
                                                    // The hit lies off the curve, on its extension. Its
                                                    // nearest point on the curve itself decides where
                                                    // the vertex goes.
                                                    Point3d point = curv.GetClosestPointTo(inters[i], false);
                                                    double parametro = curv.GetParameterAtPoint(point);


                                                    // Away from the end, the vertex goes at the
                                                    // truncated index. At the end parameter it is placed
                                                    // after the last vertex.
                                                    if (parametro != curv.EndParam)
                                                    {

                                                        curv.AddVertexAt((System.Convert.ToInt32(Math.Truncate(parametro))), new Point2d(inters[i].X, inters[i].Y), 0, 0, 0);

                                                    }
                                                    else
                                                    {
                                                        curv.AddVertexAt((System.Convert.ToInt32(Math.Truncate(parametro)) + 1), new Point2d(inters[i].X, inters[i].Y), 0, 0, 0);
                                                    }
                                                }
                                            }

                                            // Snapshot of the vertices, including the inserted
                                            // hits, to be sorted into segments.
                                            List<Point3d> pts = new List<Point3d>();
                                            for (int i = 0; i < curv.NumberOfVertices; i++)
                                            {
                                                pts.Add(curv.GetPoint3dAt(i));
                                            }

                                            //Loop para criar as zonas de producao a cada 2 pontos na curva [0](atual) e [2](retorno) 
                                            for (int i = 0; i < inters.Count; i += 2)
                                            {
                                                List<Point3d> pontos = new List<Point3d>();
                                                foreach (Point3d p in pts)
                                                {
                                                    try
                                                    {

                                                        // Distances along the curve decide membership. The
                                                        // bounds are ordered first because a pair can come
                                                        // in either direction. The inserted hit vertices sit
                                                        // exactly on the bounds, so the >= and <= include
                                                        // them.
                                                        double dpto = curv.GetDistAtPoint(curv.GetClosestPointTo(p, true));
                                                        double dpt1 = curv.GetDistAtPoint(inters[i]);
                                                        double dpt2 = curv.GetDistAtPoint(inters[i + 1]);
                                                        if (dpt1 > dpt2)
                                                        {
                                                            double d3 = dpt1;
                                                            dpt1 = dpt2;
                                                            dpt2 = d3;
                                                        }

                                                        if (dpto >= dpt1 && dpto <= dpt2)
                                                        {
                                                            pontos.Add(p);
                                                        }
                                                    }
                                                    catch { };
                                                }

                                                // A segment needs at least two points.
                                                if (pontos.Count > 1)
                                                {

                                                    // The layer name comes from the LISP variable
                                                    // NOM_LAY_PLANTIO. If it is undefined, the call
                                                    // fails, the outer catch reports it, and nothing
                                                    // from the command is committed.
                                                    CriaPolilinhaLayer(pontos, 1, acDoc.GetLispSymbol("NOM_LAY_PLANTIO").ToString().ToUpper());



                                                }
                                            }

                                            try
                                            {
                                                ((DBObject)acEnt).Erase();
                                            }
                                            catch { }

                                        }

                                        else
                                        {
                                            // A side that intersected before and no longer does
                                            // has walked past the boundary. The walk stops only
                                            // when the other side is also not intersecting.
                                            if (fim)
                                            {
                                                fim = false;
                                                if (!fim && !fim1)
                                                {
                                                    fim5 = false;
                                                }
                                            }
                                            continue;
                                        }
                                    }
                                    //"SECOND LOOP TO SEE INTERSECTION FOR THE OFFSET"
                                    foreach (Entity acEnt in poly_Cur.GetOffsetCurves(System.Convert.ToDouble(newspa) * -1))
                                    {


                                        Autodesk.AutoCAD.Geometry.Point3dCollection inters = new Autodesk.AutoCAD.Geometry.Point3dCollection();
                                        // ExtendArgument extends the offset curve here as well.
                                        poly.IntersectWith(acEnt, ExtendArgument, inters, IntPtr.Zero, IntPtr.Zero);

                                        if (inters.Count > 0)
                                        {

                                            //Recria a lista com os pontos mais proximos
                                            Point3dCollection nInters = new Point3dCollection();
                                            Point3d p_ = new Point3d(0, 0, 0);
                                            foreach (Point3d p in inters)
                                            {
                                                if (!nInters.Contains(p))
                                                {
                                                    if (p_.DistanceTo(p) > 0.01)
                                                    {
                                                        nInters.Add(p);
                                                        p_ = p;
                                                    }
                                                }
                                            }
                                            inters = nInters;

                                            fim1 = true;
                                            acBlkTblRec.AppendEntity(acEnt);
                                            tr.AddNewlyCreatedDBObject(acEnt, true);
                                            var IdCurv = acEnt.ObjectId;
                                            var curv = IdCurv.GetObject(OpenMode.ForWrite) as Polyline;
                                            for (int i = 0; i < inters.Count; i++)
                                            {
                                                try
                                                {
                                                    // Vertex goes after the containing segment. The
                                                    // parameter is recomputed per hit, so insertions
                                                    // stay in order.
                                                    double parametro = curv.GetParameterAtPoint(inters[i]);
                                                    curv.AddVertexAt((System.Convert.ToInt32(Math.Truncate(parametro)) + 1), new Point2d(inters[i].X, inters[i].Y), 0, 0, 0);
                                                }
                                                catch
                                                {
                                                    // Off-curve hit: place it by its nearest point on
                                                    // the curve itself.
                                                    Point3d point = curv.GetClosestPointTo(inters[i], false);
                                                    double parametro = curv.GetParameterAtPoint(point);


                                                    if (parametro != curv.EndParam)
                                                    {

                                                        curv.AddVertexAt((System.Convert.ToInt32(Math.Truncate(parametro))), new Point2d(inters[i].X, inters[i].Y), 0, 0, 0);

                                                    }
                                                    else
                                                    {
                                                        curv.AddVertexAt((System.Convert.ToInt32(Math.Truncate(parametro)) + 1), new Point2d(inters[i].X, inters[i].Y), 0, 0, 0);
                                                    }
                                                }
                                            }

                                            List<Point3d> pts = new List<Point3d>();
                                            for (int i = 0; i < curv.NumberOfVertices; i++)
                                            {
                                                pts.Add(curv.GetPoint3dAt(i));
                                            }

                                            //Loop para criar as zonas de producao a cada 2 pontos na curva [0](atual) e [2](retorno) 
                                            for (int i = 0; i < inters.Count; i += 2)
                                            {
                                                List<Point3d> pontos = new List<Point3d>();
                                                foreach (Point3d p in pts)
                                                {
                                                    try
                                                    {

                                                        // Bounds are ordered by distance along the curve, so
                                                        // the pair direction does not matter.
                                                        double dpto = curv.GetDistAtPoint(curv.GetClosestPointTo(p, true));
                                                        double dpt1 = curv.GetDistAtPoint(inters[i]);
                                                        double dpt2 = curv.GetDistAtPoint(inters[i + 1]);
                                                        if (dpt1 > dpt2)
                                                        {
                                                            double d3 = dpt1;
                                                            dpt1 = dpt2;
                                                            dpt2 = d3;
                                                        }

                                                        if (dpto >= dpt1 && dpto <= dpt2)
                                                        {
                                                            pontos.Add(p);
                                                        }
                                                    }
                                                    catch { };
                                                }

                                                if (pontos.Count > 1)
                                                {

                                                    // Writes to the same layer as the positive side,
                                                    // taken from NOM_LAY_PLANTIO.
                                                    CriaPolilinhaLayer(pontos, 1, acDoc.GetLispSymbol("NOM_LAY_PLANTIO").ToString().ToUpper());



                                                }
                                            }


                               

                                            try
                                            {
                                                ((DBObject)acEnt).Erase();
                                            }
                                            catch { }

                                        }

                                        else
                                        {
                                            // The negative side has left the boundary. The walk
                                            // ends only if the positive side has too.
                                            if (fim1)
                                            {
                                                fim1 = false;
                                                if (!fim && !fim1)
                                                {
                                                    fim5 = false;
                                                }
                                            }
                                            continue;
                                        }
                                    }

                                    // Both sides step out together by the same spacing.
                                    if (!fim && !fim1 && newspa > alcance)
                                    {
                                        fim5 = false;
                                    }
                                    newspa += passos;
                                }




                            }



                        }
                    }


                    // Nothing is saved unless this is reached. On an exception, disposing the
                    // uncommitted transaction discards every row added.
                    tr.Commit();


                }
                catch (System.Exception ex)
                {
                    acEd.WriteMessage(ex.Message);
                    return;

                }
            }

        }
    }
}
