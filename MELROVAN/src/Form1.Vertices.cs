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
        /// Prompts for a boundary, then a line, and adds a vertex to the line wherever it meets the
        /// boundary. The selected line itself is edited.
        /// </summary>
        [Autodesk.AutoCAD.Runtime.CommandMethod("beto")]

        public void ofcv()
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

                            ObjectId idPoly = acSSet.GetObjectIds()[0];
                            Polyline poly = tr.GetObject(idPoly, OpenMode.ForWrite) as Polyline;

                            ObjectId idPolyCur = oResult2.GetObjectIds()[0];
                            Polyline poly_Cur = tr.GetObject(idPolyCur, OpenMode.ForWrite) as Polyline;



                            Point3dCollection inters = new Point3dCollection();
                            // ExtendArgument extends the line, so points where its extension would
                            // meet the boundary are included.
                            poly.IntersectWith(poly_Cur, ExtendArgument, inters, IntPtr.Zero, IntPtr.Zero);

                            if (inters.Count > 0)
                            {

                                Point3dCollection tras = new Point3dCollection();

                                for (int i = 0; i < poly_Cur.NumberOfVertices; i++)
                                {
                                    tras.Add(poly_Cur.GetPoint3dAt(i));
                                }

                                List<double> parametros_tiro = new List<double>();
                                List<List<double>> passadas = new List<List<double>>();

                                for (int i = 0; i < inters.Count; i++)
                                {
                                    try
                                    {
                                        // The parameter is recomputed for each hit, so vertices
                                        // added for earlier hits do not throw off the index.
                                        double parametro = poly_Cur.GetParameterAtPoint(inters[i]);
                                        if (parametro != poly_Cur.EndParam)
                                        {
                                            // Inserts after the segment containing the point. For
                                            // example, parameter 1.7 goes to index 2.
                                            poly_Cur.AddVertexAt((Convert.ToInt32(Math.Truncate(parametro)) + 1), new Point2d(inters[i].X, inters[i].Y), 0, 0, 0);
                                        }
                                        else
                                        {
                                            poly_Cur.AddVertexAt((Convert.ToInt32(Math.Truncate(parametro)) + 1), new Point2d(inters[i].X, inters[i].Y), 0, 0, 0);
                                        }
                                    }


                                    catch
                                    {
                                        // The point is not on the line itself, only on its
                                        // extension. Its nearest point on the line itself
                                        // decides the index.
                                        Point3d point = poly_Cur.GetClosestPointTo(inters[i], false);
                                        double parametro = poly_Cur.GetParameterAtPoint(point);



                                        if (parametro != poly_Cur.EndParam)
                                        {

                                            // Away from the end, the vertex goes at the truncated
                                            // index. At the end parameter it goes after the last
                                            // vertex.
                                            poly_Cur.AddVertexAt((Convert.ToInt32(Math.Truncate(parametro))), new Point2d(inters[i].X, inters[i].Y), 0, 0, 0);
                                        }
                                        else
                                        {
                                            poly_Cur.AddVertexAt((Convert.ToInt32(Math.Truncate(parametro)) + 1), new Point2d(inters[i].X, inters[i].Y), 0, 0, 0);
                                        }

                                        // Only hits that needed this fallback are marked with a
                                        // point.
                                        CriaPonto(inters[i]);
                                    }


                                }
                            }



                        }
                    }


                    // The added vertices are kept only if this commit is reached.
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
