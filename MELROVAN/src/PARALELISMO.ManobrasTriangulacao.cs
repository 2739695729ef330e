/*
 * Adds AutoCAD commands that run inside the active drawing. mn1 chains the selected lightweight
 * polylines in selection order, linking the free end of one to the chosen end of the next with
 * either a hooked connector polyline or a straight stake. k99911 reads a semicolon-separated grid
 * from the CSV named by LISP variables and writes one square polygon per non-empty value, with
 * that value as an attribute, to a shapefile. TRIANG reads point entities, drops repeated XY
 * positions, runs an incremental circumcircle triangulation that relies on circum returning
 * squared radii, and draws the result as a single polyface mesh. DNY gathers the selected points
 * as coordinate triples and passes them to Delaunay.
 */
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using DotSpatial.Data;
using DotSpatial.Topology;
using Autodesk.AutoCAD.LayerManager;
using System.Data.SqlClient;
using Color = Autodesk.AutoCAD.Colors.Color;


namespace MELROVAN
{
    public partial class PARALELISMO : Form
    {


        /// <summary>
        /// Links consecutive polylines: the chain starts at the end of the first selected polyline
        /// and, for each later one, joins the current free end to one end of that polyline, then
        /// continues from its other end.
        /// </summary>
        [CommandMethod("mn1")]
        public static void mn1()
        {
            Autodesk.AutoCAD.ApplicationServices.Document acDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Autodesk.AutoCAD.EditorInput.Editor ed = acDoc.Editor;
            Database db = acDoc.Database;
            // Sets every connector size: the outward step and the sideways step are twice this (10
            // units), and the final step back is this value (5 units).
            double distance = 5;

            TypedValue[] acTypValAr = new TypedValue[1];
            // Group code 0 filters by entity type, so only lightweight polylines can be selected
            // and the Polyline cast below is expected to succeed.
            acTypValAr.SetValue(new TypedValue((int)DxfCode.Start, "LWPOLYLINE"), 0);

            Autodesk.AutoCAD.EditorInput.SelectionFilter acSelFtr = new Autodesk.AutoCAD.EditorInput.SelectionFilter(acTypValAr);

            Autodesk.AutoCAD.EditorInput.PromptSelectionResult acSSPrompt = ed.GetSelection(acSelFtr);
            
            

            if (acSSPrompt.Status == Autodesk.AutoCAD.EditorInput.PromptStatus.OK)
            {
                Autodesk.AutoCAD.EditorInput.SelectionSet acSSet = acSSPrompt.Value;
                // All reads and writes share this one transaction, which is committed only after
                // every link is made.
                Transaction tr = db.TransactionManager.StartTransaction();



                using (tr)
                {
                    try
                    {
                        // At least two polylines are needed to form a link; with one, the
                        // transaction commits without drawing anything.
                        if (acSSet.Count > 1)
                        {
                            // Per polyline, [0] holds the start pair (first vertex, second vertex)
                            // and [1] holds the end pair (last vertex, second-to-last vertex).
                            // Each pair is an end point followed by its neighbour, so
                            // neighbour-to-end gives the outward direction there. Each polyline
                            // therefore needs at least two vertices.
                            List<List<List<Point2d>>> polilinhas_final = new List<List<List<Point2d>>>();

                            for (int i = 0; i < acSSet.Count; i++)
                            {

                                Autodesk.AutoCAD.DatabaseServices.ObjectId objId = acSSet.GetObjectIds()[i];
                                Autodesk.AutoCAD.DatabaseServices.Polyline obj = tr.GetObject(objId, OpenMode.ForWrite) as Autodesk.AutoCAD.DatabaseServices.Polyline;
                                Entity obj_ent = (Entity)tr.GetObject(objId, OpenMode.ForWrite);
                            

                                   

                                if (obj != null)
                                {
                                    List<List<Point2d>> polilinha1 = new List<List<Point2d>>();


                                    // Start pair: the end point comes first and its neighbouring
                                    // vertex second.
                                    polilinha1.Add(new List<Point2d>(){ obj.GetPoint2dAt(0),obj.GetPoint2dAt(1) });
                                    // End pair, in the same end-point-then-neighbour order,
                                    // counted back from the last vertex.
                                    polilinha1.Add(new List<Point2d>(){ obj.GetPoint2dAt(obj.NumberOfVertices - 1),obj.GetPoint2dAt(obj.NumberOfVertices - 2) });

                                    polilinhas_final.Add(polilinha1);
                                }
                            }

                            Point2d p1, p2, pOriginal, pFinal;

                            // p1 is the chain's current free end and p2 is its neighbouring
                            // vertex. Together they fix the direction in which the chain leaves
                            // p1.
                            p1 = polilinhas_final[0][1][0];
                            p2 = polilinhas_final[0][1][1];

                            pOriginal = new Point2d();
                            pFinal = new Point2d();


                            // Polylines are visited in selection order, and each one is linked to
                            // the free end left by the previous one.
                            for (int i = 1;i < polilinhas_final.Count;i++)
                            {
                                
                                // AnguloInterno is called with p1 as the middle argument and each
                                // end of polyline i as the third. Both results are compared with
                                // π/2 below.
                                double verificacao = Form1.AnguloInterno(p2, p1, polilinhas_final[i][0][0]);
                                double verificacao2 = Form1.AnguloInterno(p2, p1, polilinhas_final[i][1][0]);
                                // Straight-line distances from p1 to the start and to the end of
                                // polyline i. They are used only when neither value exceeds π/2.
                                double distancia1 = Math.Sqrt(Math.Pow(p1.X - polilinhas_final[i][0][0].X, 2) + Math.Pow(p1.Y - polilinhas_final[i][0][0].Y, 2));
                                double distancia2 = Math.Sqrt(Math.Pow(p1.X - polilinhas_final[i][1][0].X, 2) + Math.Pow(p1.Y - polilinhas_final[i][1][0].Y, 2));
                                // If either value is above π/2, a bent connector polyline is
                                // drawn. Otherwise a straight stake is drawn from p1 to the nearer
                                // end.
                                if (verificacao > (Math.PI / 2) || verificacao2 > (Math.PI / 2))
                                {
                                    // The end with the larger value is the one that gets joined.
                                    // Here that is the start of polyline i.
                                    if (verificacao > verificacao2)
                                    {

                                        pOriginal = polilinhas_final[i][0][0];
                                        pFinal = polilinhas_final[i][0][1];

                                        // theta2 points from p2 through p1, past the chain's free
                                        // end. theta1 points from pFinal through pOriginal, away
                                        // from polyline i.
                                        var theta2 = Math.Atan2(p1.Y - p2.Y, p1.X - p2.X);
                                        var theta1 = Math.Atan2(pOriginal.Y - pFinal.Y, pOriginal.X - pFinal.X);
                                        double angulo1 = Form1.AnguloInterno(p2, p1, pOriginal);
                                        double angulo2 = Form1.AnguloInterno(p1, pOriginal, pFinal);

                                        // Whichever of the two values is larger decides where the
                                        // bend starts. If angulo1 is larger, the bend starts at
                                        // pOriginal and the connector is green. Otherwise it
                                        // starts at p1 and the connector is cyan.
                                        if (angulo1 > angulo2)
                                        {
                                            // With distance = 5, the path goes 10 units out along
                                            // theta1, then there is a choice of two points 10
                                            // units to either side.
                                            Point2d pProlongado = PolarPoints(pOriginal, theta1, distance*2);
                                            Point2d pProlongado_direita = PolarPoints(pProlongado, theta1 + Math.PI / 2, distance*2);
                                            Point2d pProlongado_esquerda = PolarPoints(pProlongado, theta1 - Math.PI / 2, distance*2);

                                            double distancia_direita = Math.Sqrt(Math.Pow(pProlongado_direita.X - p1.X, 2) + Math.Pow(pProlongado_direita.Y - p1.Y, 2));
                                            double distancia_esquerda = Math.Sqrt(Math.Pow(pProlongado_esquerda.X - p1.X, 2) + Math.Pow(pProlongado_esquerda.Y - p1.Y, 2));

                                            Point2dCollection polilinha = new Point2dCollection();
                                            polilinha.Add(pOriginal);
                                            polilinha.Add(pProlongado);
                                            // Keeps the side point that lies closer to p1, so the
                                            // bend turns toward the target. On a tie the
                                            // right-hand point is used.
                                            if (distancia_direita > distancia_esquerda)
                                            {
                                                polilinha.Add(pProlongado_esquerda);
                                            }
                                            else
                                            {
                                                polilinha.Add(pProlongado_direita);
                                            }
                                            // theta1 − π reverses the outward direction, so this
                                            // step comes 5 units back toward polyline i before the
                                            // path closes on p1.
                                            polilinha.Add(PolarPoints(polilinha[polilinha.Count - 1], theta1 - Math.PI, distance));
                                            polilinha.Add(p1);


                                            CriaPolilinha(polilinha, Color.FromRgb(0, 255, 0));



                                        }
                                        else
                                        {
                                            // Mirror of the branch above. The bend starts at p1,
                                            // follows theta2 and turns toward pOriginal.
                                            Point2d pProlongado = PolarPoints(p1, theta2, distance*2);
                                            Point2d pProlongado_direita = PolarPoints(pProlongado, theta2+Math.PI/2, distance*2);
                                            Point2d pProlongado_esquerda = PolarPoints(pProlongado, theta2-Math.PI/2, distance*2);

                                            double distancia_direita = Math.Sqrt(Math.Pow(pProlongado_direita.X- pOriginal.X,2)+Math.Pow(pProlongado_direita.Y- pOriginal.Y,2));
                                            double distancia_esquerda = Math.Sqrt(Math.Pow(pProlongado_esquerda.X - pOriginal.X, 2) + Math.Pow(pProlongado_esquerda.Y - pOriginal.Y, 2));


                                            Point2dCollection polilinha = new Point2dCollection();
                                            polilinha.Add(p1);
                                            polilinha.Add(pProlongado);
                                            // Picks the side point nearer pOriginal, with a tie
                                            // going to the right-hand point.
                                            if (distancia_direita > distancia_esquerda)
                                            {
                                                polilinha.Add(pProlongado_esquerda);
                                            }
                                            else
                                            {
                                                polilinha.Add(pProlongado_direita);
                                            }
                                            polilinha.Add(PolarPoints(polilinha[polilinha.Count - 1], theta2 - Math.PI, distance));
                                            polilinha.Add(pOriginal);

                                            CriaPolilinha(polilinha, Color.FromRgb(0, 255, 255));



                                        }
                                        // The start of polyline i has just been joined, so the
                                        // chain continues from its end, using the end pair's
                                        // neighbour as the new p2.
                                        p1 = polilinhas_final[i][1][0];
                                        p2 = polilinhas_final[i][1][1];
                                    }
                                    else
                                    {

                                        // Here the end of polyline i has the larger value and is
                                        // the one joined. The same bent-connector construction
                                        // follows.
                                        pOriginal = polilinhas_final[i][1][0];
                                        pFinal = polilinhas_final[i][1][1];

                                        var theta2 = Math.Atan2(p1.Y - p2.Y, p1.X - p2.X);
                                        var theta1 = Math.Atan2(pOriginal.Y - pFinal.Y, pOriginal.X - pFinal.X);
                                        double angulo1 = Form1.AnguloInterno(p2, p1, pOriginal);
                                        double angulo2 = Form1.AnguloInterno(p1, pOriginal, pFinal);

                                        // Same rule as in the start-end case: the larger value
                                        // picks whether the bend starts at pOriginal (green) or at
                                        // p1 (cyan).
                                        if (angulo1 > angulo2)
                                        {
                                            Point2d pProlongado = PolarPoints(pOriginal, theta1, distance * 2);
                                            Point2d pProlongado_direita = PolarPoints(pProlongado, theta1 + Math.PI / 2, distance * 2);
                                            Point2d pProlongado_esquerda = PolarPoints(pProlongado, theta1 - Math.PI / 2, distance * 2);

                                            double distancia_direita = Math.Sqrt(Math.Pow(pProlongado_direita.X - p1.X, 2) + Math.Pow(pProlongado_direita.Y - p1.Y, 2));
                                            double distancia_esquerda = Math.Sqrt(Math.Pow(pProlongado_esquerda.X - p1.X, 2) + Math.Pow(pProlongado_esquerda.Y - p1.Y, 2));

                                            Point2dCollection polilinha = new Point2dCollection();
                                            polilinha.Add(pOriginal);
                                            polilinha.Add(pProlongado);
                                            if (distancia_direita > distancia_esquerda)
                                            {
                                                polilinha.Add(pProlongado_esquerda);
                                            }
                                            else
                                            {
                                                polilinha.Add(pProlongado_direita);
                                            }
                                            polilinha.Add(PolarPoints(polilinha[polilinha.Count - 1], theta1 - Math.PI, distance));
                                            polilinha.Add(p1);


                                            CriaPolilinha(polilinha, Color.FromRgb(0, 255, 0));



                                        }
                                        else
                                        {
                                            Point2d pProlongado = PolarPoints(p1, theta2, distance * 2);
                                            Point2d pProlongado_direita = PolarPoints(pProlongado, theta2 + Math.PI / 2, distance * 2);
                                            Point2d pProlongado_esquerda = PolarPoints(pProlongado, theta2 - Math.PI / 2, distance * 2);

                                            double distancia_direita = Math.Sqrt(Math.Pow(pProlongado_direita.X - pOriginal.X, 2) + Math.Pow(pProlongado_direita.Y - pOriginal.Y, 2));
                                            double distancia_esquerda = Math.Sqrt(Math.Pow(pProlongado_esquerda.X - pOriginal.X, 2) + Math.Pow(pProlongado_esquerda.Y - pOriginal.Y, 2));


                                            Point2dCollection polilinha = new Point2dCollection();
                                            polilinha.Add(p1);
                                            polilinha.Add(pProlongado);
                                            if (distancia_direita > distancia_esquerda)
                                            {
                                                polilinha.Add(pProlongado_esquerda);
                                            }
                                            else
                                            {
                                                polilinha.Add(pProlongado_direita);
                                            }
                                            polilinha.Add(PolarPoints(polilinha[polilinha.Count - 1], theta2 - Math.PI, distance));
                                            polilinha.Add(pOriginal);

                                            CriaPolilinha(polilinha, Color.FromRgb(0, 255, 255));



                                        }



                                        // The end of polyline i was joined, so the next link
                                        // leaves from its start.
                                        p1 = polilinhas_final[i][0][0];
                                        p2 = polilinhas_final[i][0][1];

                                    }


                                }
                                else
                                {
                                // Neither value exceeds π/2, so the nearer end is chosen. On equal
                                // distances the end of the polyline is used.
                                if (distancia1 < distancia2)
                                {
                                    pOriginal = polilinhas_final[i][0][0];
                                    pFinal = polilinhas_final[i][0][1];

                                    var theta2 = Math.Atan2(p1.Y - p2.Y, p1.X - p2.X);
                                    var theta1 = Math.Atan2(pOriginal.Y - pFinal.Y, pOriginal.X - pFinal.X);
                                    double angulo1 = Form1.AnguloInterno(p2, p1, pOriginal);
                                    double angulo2 = Form1.AnguloInterno(p1, pOriginal, pFinal);

                                    // angulo1 and angulo2 only choose the stake colour here: green
                                    // when angulo1 is larger, cyan otherwise. The stake always
                                    // runs from p1 to pOriginal.
                                    if (angulo1 > angulo2)
                                    {
                                        CriaEstaca(p1, pOriginal, Color.FromRgb(0,255,0), "0");
                                        
                                    }
                                    else
                                    {
                                        CriaEstaca(p1, pOriginal, Color.FromRgb(0, 255, 255), "0");
                                    }


                                    // The start was joined, so the chain moves on to the end of
                                    // polyline i.
                                    p1 = polilinhas_final[i][1][0];
                                    p2 = polilinhas_final[i][1][1];

                                }
                                    else
                                {
                                    pOriginal = polilinhas_final[i][1][0];
                                    pFinal = polilinhas_final[i][1][1];

                                    var theta2 = Math.Atan2(p1.Y - p2.Y, p1.X - p2.X);
                                    var theta1 = Math.Atan2(pOriginal.Y - pFinal.Y, pOriginal.X - pFinal.X);
                                    double angulo1 = Form1.AnguloInterno(p2, p1, pOriginal);
                                    double angulo2 = Form1.AnguloInterno(p1, pOriginal, pFinal);
                                    if (angulo1 > angulo2)
                                    {
                                        CriaEstaca(p1, pOriginal, Color.FromRgb(0, 255, 0), "0");
                                        
                                    }
                                    else
                                    {
                                        CriaEstaca(p1, pOriginal, Color.FromRgb(0, 255, 255), "0");
                                    }


                                    // The end was joined, so the chain moves on to the start of
                                    // polyline i.
                                    p1 = polilinhas_final[i][0][0];
                                    p2 = polilinhas_final[i][0][1];
                                }



                                    
                                }

                            }

                        }
                        // Commits all connectors and stakes at once. Only AutoCAD runtime
                        // exceptions are caught below, and they discard every link made in this
                        // run.
                        tr.Commit();

                    }
                    catch (Autodesk.AutoCAD.Runtime.Exception ex)
                    {
                        MessageBox.Show(ex.Message.ToString());
                        tr.Abort();
                    }

                }
            }

            // Runs on every path, including a cancelled or failed selection.
            Cursor.Current = Cursors.Default;




        }

        /// <summary>
        /// Builds a polygon shapefile from a CSV grid. Position, cell size and file names come from
        /// LISP variables of the active document, which must be set beforehand.
        /// </summary>
        [CommandMethod("k99911")]
        public void gpli()
        {
            Autodesk.AutoCAD.ApplicationServices.Document acDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Autodesk.AutoCAD.DatabaseServices.Database db = Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase;
            Autodesk.AutoCAD.EditorInput.Editor ed = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor;




            // Each feature gets one double attribute, APLICADO, which holds the cell's value.
            IFeatureSet fs_saida = new FeatureSet(FeatureType.Polygon);

     

            System.Data.DataColumn l_z_col = new System.Data.DataColumn("APLICADO", typeof(double));



            fs_saida.DataTable.Columns.Add(l_z_col);

            // UTMX/UTMY give the top-right corner of the grid and CELLX/CELLY the cell width and
            // height. Rows are laid out downward and columns leftward from that corner.
            double dblOffsetX = Convert.ToDouble(acDoc.GetLispSymbol("UTMX"));
            double dblOffsetY = Convert.ToDouble(acDoc.GetLispSymbol("UTMY"));
            double dblCellX = Convert.ToDouble(acDoc.GetLispSymbol("CELLX"));
            double dblCellY = Convert.ToDouble(acDoc.GetLispSymbol("CELLY"));
            double ploteX = dblOffsetX;
            double ploteY = dblOffsetY;

            // The CSV path is taken from NOM_ARQ_CSV and upper-cased before it is opened.
            StreamReader ler = new StreamReader(acDoc.GetLispSymbol("NOM_ARQ_CSV").ToString().ToUpper());
            // This first line is read and never parsed, so the file's first row is skipped as a
            // header.
            string linha = ler.ReadLine();
            
            while ((linha = ler.ReadLine()) != null)
            {
                // Decimal commas become points, so fields are separated by semicolons only.
                linha = linha.Replace(',', '.');
                string[] quebrado = linha.Split(';');
                // Every row restarts at the right edge of the grid.
                ploteX = dblOffsetX;
                // Fields are walked from last to first. The last field lands in the column ending
                // at UTMX, and each earlier field sits one cell further left.
                for (int i = quebrado.Length - 1; i >= 0; i--)
                {



                    // An empty field produces no polygon, but x still advances below, so the gap
                    // stays in the grid.
                    if (quebrado[i] != "")
                    {



                        // Corners run top-right, top-left, bottom-left, bottom-right. For example,
                        // with UTMX = 1000, CELLX = 10 and row "1,5;;2", field "2" covers x
                        // 990–1000, the empty field is skipped and "1.5" covers x 970–980.
                        Coordinate[] c = new Coordinate[4];
                        c[0] = new Coordinate(ploteX, ploteY);
                        c[1] = new Coordinate(ploteX - dblCellX, ploteY);
                        c[2] = new Coordinate(ploteX - dblCellX, ploteY - dblCellY);
                        c[3] = new Coordinate(ploteX, ploteY - dblCellY);

                        fs_saida.AddFeature(new DotSpatial.Topology.Polygon(c));




                        fs_saida.Features.Last().DataRow["APLICADO"] = Convert.ToDouble(quebrado[i], System.Globalization.CultureInfo.InvariantCulture);
                    }
                    ploteX -= dblCellX;
                }
                // Each CSV row is one cell height below the previous one.
                ploteY -= dblCellY;
            }

            ler.Close();
           

            // If every field was empty, no shapefile is written.
            if (fs_saida.Features.Count > 0)
            {
                // The second argument allows SaveAs to replace an existing file of that name.
                fs_saida.SaveAs(acDoc.GetLispSymbol("NOM_ARQ_SHP").ToString(), true); //Lê do LSP e grava o arquivo de saída.

            }


        }

        private void andamento_Click(object sender, EventArgs e)
        {

        }


        /// <summary>
        /// Triangulates the selected points by inserting them one at a time into a mesh that starts
        /// as one large enclosing triangle. Each insertion removes triangles whose circumcircle
        /// contains the new point and refills the gap. The result is drawn as a polyface mesh.
        /// </summary>
        [CommandMethod("TRIANG")]
        public void Delaunay_Implementation()
        {
            Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            // start with all of the points
            SelectionFilter filter = new SelectionFilter(new TypedValue[] { new TypedValue((int)DxfCode.Start, "POINT"), });
            PromptSelectionOptions opts = new PromptSelectionOptions();
            opts.MessageForAdding = "Select Points:";
            opts.AllowDuplicates = false;

            // do we escape?
            PromptSelectionResult psr = ed.GetSelection(opts, filter);
            // Only Error and Cancel end the command here. Any other status goes on to read the
            // selection.
            if (Autodesk.AutoCAD.EditorInput.PromptStatus.Error == psr.Status) { return;   }
            if (Autodesk.AutoCAD.EditorInput.PromptStatus.Cancel == psr.Status) {    return;    }

            SelectionSet ss = psr.Value;
            int nPts = ss.Count;
            // At least three points are needed for one triangle.
            if (nPts < 3) { ed.WriteMessage("Minimum 3 points must be selected!"); return; }
            // The cap of 32767 keeps every 1-based vertex number within a short, which FaceRecord
            // takes as its vertex indices.
            if (nPts > 32767) { ed.WriteMessage("Maximum nuber of points exceeded!"); return; }

            int i, j, k;
            int Ncount = 0; // number of same points     
            int NTriang = 0; // number of found triangles
            int warning = 0; // Number of thin triangles    

            //используем массивы точек для ускорения процедуры нахождения треугольников
            //давайте выделим память под массивы 
            double[] xi = new double[32770];
            // 32770 slots hold up to 32767 points plus the three enclosing-triangle vertices,
            // which are stored at indices nPts to nPts+2.
            double[] yi = new double[32770];
            double[] zi = new double[32770];

            ObjectId[] idArray = ss.GetObjectIds();

            // read all points
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                // i walks the selection while index walks the compacted coordinate arrays. The two
                // drift apart once duplicates are dropped.
                i = 0;
                for (int index = 0; index < nPts; index++)
                {
                    DBPoint pt = (DBPoint)tr.GetObject(idArray[i], OpenMode.ForRead, false);

                    xi[index] = pt.Position[0];
                    yi[index] = pt.Position[1];
                    zi[index] = pt.Position[2];

                    // A repeat of an earlier XY position backs index up so the next point
                    // overwrites its slot. It also lowers nPts, so the loop still reads every
                    // selected entity exactly once. The first occurrence, including its Z, is
                    // kept.
                    for (j = 0; j < index; j++)
                    {
                        // Points are compared by exact X and Y equality only. Points that differ
                        // only in Z count as the same.
                        if ((xi[index] == xi[j]) && (yi[index] == yi[j]))
                        {
                            index--;
                            nPts--;
                            Ncount++;
                        }
                    }
                    i++;
                }
                tr.Commit();
            }

            //check if there are same points     
            if (Ncount > 0) { ed.WriteMessage("\nIgnored {0} point(s) with same coordinates.", Ncount); }

            //cоздадим массивы для индексов точек треугольников 
            int[] p1Index = new int[65535];
            // Triangle storage has a fixed capacity of 65535 entries. Slot j in p1Index, p2Index,
            // p3Index, xc, yc and rc all describe the same triangle.
            int[] p2Index = new int[65535];
            int[] p3Index = new int[65535];
            //создадим массивы для хранения координат центра и радиуса вписанной окружности
            double[] xc = new double[65535];
            double[] yc = new double[65535];
            double[] rc = new double[65535];
            //создадим временны массивы для хранения ребер 
            int[] ed1 = new int[65535];
            // ed1[k] and ed2[k] form the directed edge k of the current cavity boundary and are
            // rebuilt for each inserted point.
            int[] ed2 = new int[65535];

            // The bounding box covers only the deduplicated points, 0 to nPts−1.
            double xmin = xi[0];
            double xmax = xmin;
            double ymin = yi[0];
            double ymax = ymin;
            //Find min-max coordinates
            for (i = 0; i < nPts; i++)
            {
                if (xi[i] < xmin) { xmin = xi[i]; };
                if (xi[i] > xmax) { xmax = xi[i]; };
                if (yi[i] < ymin) { ymin = yi[i]; };
                if (yi[i] > ymax) { ymax = yi[i]; };
            }

            double dx = xmax - xmin;
            double dy = ymax - ymin;
            double xmid = (xmin + xmax) / 2.0;
            double ymid = (ymin + ymax) / 2.0;

            //добавим три новых точки соответствующих вершинам большого треугольника
            i = nPts;  // берем номер следующего элемена за последней точкой
            // The enclosing triangle is scaled from the extents. For example, with dx = 10, dy =
            // 20 and mid (0,0), its vertices are (−2800,−1600), (2800,−1600) and (0,3100), far
            // outside every point.
            xi[i] = xmid - 90.0 * (dx + dy) - 100.0;
            yi[i] = ymid - 50.0 * (dx + dy) - 100.0;
            zi[i] = 0.0;
            // Triangle 0 is the enclosing triangle. Its vertex order is counter-clockwise, and
            // every later triangle inherits its edge direction from it.
            p1Index[0] = i;
            i++;
            xi[i] = xmid + 90.0 * (dx + dy) + 100.0;
            yi[i] = ymid - 50.0 * (dx + dy) - 100.0;
            zi[i] = 0.0;
            p2Index[0] = i;
            i++;
            xi[i] = xmid;
            yi[i] = ymid + 100.0 * (dx + dy + 1);
            zi[i] = 0.0;
            p3Index[0] = i;
            //number of found triangle = 1
            NTriang = 1;
            // create first triangle
            circum(xi[p1Index[0]], yi[p1Index[0]],
                    xi[p2Index[0]], yi[p2Index[0]],
                    xi[p3Index[0]], yi[p3Index[0]],
                    ref xc[0], ref yc[0], ref rc[0]);

            Point2dCollection extents = new Point2dCollection();
            extents.Add(new Point2d(xi[p1Index[0]],yi[p1Index[0]]));
            extents.Add(new Point2d(xi[p2Index[0]], yi[p2Index[0]]));
            extents.Add(new Point2d(xi[p3Index[0]], yi[p3Index[0]]));
            extents.Add(new Point2d(xc[0], yc[0]));

            //Create triangles
            for (i = 0; i < nPts; i++)
            {
                int nedge = 0;
                double x = xi[i];
                double y = yi[i];

                for (j = 0; j < NTriang; j++)
                {
                    double dxi =xc[j] - x;
                    double dyi =yc[j] - y;

                    // rc holds squared radii, so the squared distance is compared directly. A
                    // point exactly on a circle does not remove its triangle.
                    if ((dxi * dxi + dyi * dyi) < rc[j])
                    {
                        // The three edges are stored in the triangle's own vertex order.
                        ed1[nedge]=p1Index[j];ed2[nedge]=p2Index[j]; nedge++;
                        ed1[nedge]=p2Index[j];ed2[nedge]=p3Index[j]; nedge++;
                        ed1[nedge]=p3Index[j];ed2[nedge]=p1Index[j]; nedge++;

                        // The triangle is removed by moving the last one into its slot. The j--
                        // makes the moved triangle get tested too.
                        NTriang--;
                        p1Index[j] = p1Index[NTriang];
                        p2Index[j] = p2Index[NTriang];
                        p3Index[j] = p3Index[NTriang];
                        xc[j] = xc[NTriang];
                        yc[j] = yc[NTriang];
                        rc[j] = rc[NTriang];

                        j--;
                    }
                }

                // An edge shared by two removed triangles appears once in each direction. Both
                // copies are inside the cavity and are blanked with −1. This pairwise scan costs
                // nedge² comparisons.
                for (j = 0; j < nedge - 1; j++)
                {
                    for (k = j+1; k < nedge; k++)
                    {
                        if ((ed1[j] == ed2[k]) && (ed2[j] == ed1[k]))
                        {
                            ed1[j] = -1;
                            ed2[j] = -1;
                            ed1[k] = -1;
                            ed2[k] = -1;
                        }
                    }
                }

                // Each surviving edge lies on the cavity boundary and becomes a new triangle with
                // point i. Keeping the edge's direction keeps the same orientation for all
                // triangles.
                for (j = 0; j < nedge; j++)
                {
                    if ((ed1[j] >= 0) && (ed2[j] >= 0))
                    {
                        p1Index[NTriang] = ed1[j];
                        p2Index[NTriang] = ed2[j];
                        p3Index[NTriang] = i;

                        // circum returns false for collinear vertices. Such a triangle is still
                        // kept and only counted in warning.
                        if (!circum(xi[p1Index[NTriang]], yi[p1Index[NTriang]],
                                    xi[p2Index[NTriang]], yi[p2Index[NTriang]],
                                    xi[p3Index[NTriang]], yi[p3Index[NTriang]],
                                    ref xc[NTriang], ref yc[NTriang], ref rc[NTriang]))
                            { 
                                warning++; 
                            }// показываем лишь количество "тонких треугольников"

                        NTriang ++;
                    }
                }
            }

            // Remove any triangles with vertices of the outer triangle
            for (i = 0; i < NTriang; i++)
            {
                // Indices at or above nPts belong to the enclosing triangle, so any triangle using
                // one is dropped. The same swap-with-last and j-- re-check as above is used here.
                if ((p1Index[i]>=nPts)||(p2Index[i]>=nPts)||(p3Index[i]>=nPts))
                {
                    NTriang--;

                    p1Index[i]=p1Index[NTriang];
                    p2Index[i]=p2Index[NTriang];
                    p3Index[i]=p3Index[NTriang];

                    xc[i]=xc[NTriang];
                    yc[i]=yc[NTriang];
                    rc[i]=rc[NTriang];

                    i--;
                }
            }

            // Plot the polygon mesh
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                BlockTable acblkTbl = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead, false);
                BlockTableRecord acblkTblRec = (BlockTableRecord)tr.GetObject(acblkTbl[BlockTableRecord.ModelSpace], OpenMode.ForWrite, false); // open for write

                // The mesh is added to model space and the transaction before any vertex is
                // appended, because AppendVertex works on a mesh already in the database.
                PolyFaceMesh acPolyFaceMesh = new PolyFaceMesh();
                acblkTblRec.AppendEntity(acPolyFaceMesh);
                tr.AddNewlyCreatedDBObject(acPolyFaceMesh, true);

                
                // Vertex i in the arrays becomes mesh vertex i+1. The three enclosing-triangle
                // vertices are never added.
                for (i = 0; i < nPts; i++)
                {
                    PolyFaceMeshVertex acPolyFaceMeshVertex = new PolyFaceMeshVertex(new Autodesk.AutoCAD.Geometry.Point3d(xi[i], yi[i], zi[i]));
                    acPolyFaceMesh.AppendVertex(acPolyFaceMeshVertex);
                    tr.AddNewlyCreatedDBObject(acPolyFaceMeshVertex, true);
                }

                for (i = 0; i < NTriang; i++)
                {
                    // Face indices are 1-based, and a fourth index of 0 makes the face a triangle.
                    // Each value fits in a short because nPts is at most 32767.
                    FaceRecord acFaceRecord = new FaceRecord((short)(p1Index[i]+1),
                                                             (short)(p2Index[i]+1), 
                                                             (short)(p3Index[i]+1), 
                                                             0);
                    acPolyFaceMesh.AppendFaceRecord(acFaceRecord);
                    tr.AddNewlyCreatedDBObject(acFaceRecord, true);
                }

                tr.Commit();
            }

            // The count of collinear triangles is reported after the mesh has been committed.
            if (warning > 0) { ed.WriteMessage("\nWarning! {0} thin triangle(s) found! Wrong result possible!", warning); }
            Autodesk.AutoCAD.ApplicationServices.Core.Application.UpdateScreen();    
        } 


        /// <summary>
        /// Collects the selected points as [x, y, z] lists and hands them to Delaunay.
        /// </summary>
        [CommandMethod("DNY")]
        public void DNY()
        {
            Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            //Creating points for Delaunay

            List<List<double>> list_pontos = new List<List<double>>();


            // start with all of the points
            SelectionFilter filter = new SelectionFilter(new TypedValue[] { new TypedValue((int)DxfCode.Start, "POINT"), });
            PromptSelectionOptions opts = new PromptSelectionOptions();
            opts.MessageForAdding = "Select Points:";
            opts.AllowDuplicates = false;

            // do we escape?
            PromptSelectionResult psr = ed.GetSelection(opts, filter);
            if (Autodesk.AutoCAD.EditorInput.PromptStatus.Error == psr.Status) { return; }
            if (Autodesk.AutoCAD.EditorInput.PromptStatus.Cancel == psr.Status) { return; }

            SelectionSet ss = psr.Value;
            int nPts = ss.Count;
            if (nPts < 3) { ed.WriteMessage("Minimum 3 points must be selected!"); return; }
            // Uses the same 3-to-32767 point limits as TRIANG.
            if (nPts > 32767) { ed.WriteMessage("Maximum nuber of points exceeded!"); return; }
            ObjectId[] idArray = ss.GetObjectIds();

            // Adding Points
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                for (int index = 0; index < nPts; index++)
                {
                    DBPoint pt = (DBPoint)tr.GetObject(idArray[index], OpenMode.ForRead, false);

                    // Unlike TRIANG, points sharing an XY position are not removed here.
                    list_pontos.Add(new List<double>() { pt.Position[0], pt.Position[1], pt.Position[2] });
                }

                // Delaunay runs while the transaction is still open, and its work is committed
                // together with it. The values 1 and 100 are passed unchanged.
                Delaunay(list_pontos, 1, 100);
                
                tr.Commit();

            }


        }




        /// Procedure to Create cirumcircles of triangles
        public bool circum(double x1, double y1, double x2, double y2, double x3, double y3, ref double xc, ref double yc, ref double r)
        {
            // Function returns false if the circum-center does NOT need to be calculated
            bool NeedCalc = true;

            // All three vertices lie on one horizontal line, so they are collinear and no circle
            // passes through them. The method reports false.
            if ((Math.Abs(y1 - y2) < 0.000001) && (Math.Abs(y2 - y3) < 0.000001))
            {
                NeedCalc = false;
                xc = x1;
                yc = y1;
                r = 1000000000000.0;
            }
            else if (Math.Abs(y2 - y1) < 0.000001)
            {

                // With y1 = y2, the bisector of edge 1–2 is the vertical line through its
                // midpoint. The centre is where that line meets the bisector of edge 2–3, whose
                // slope m2 is the negative reciprocal of that edge's slope. Example: (0,0), (2,0),
                // (0,2) gives m2 = 1 and a centre of (1,1).
                double m2 = -(x3 - x2) / (y3 - y2);
                double xm2 = (x2 + x3) / 2.0;
                double ym2 = (y2 + y3) / 2.0;

                xc = (x2 + x1) / 2.0;
                yc = m2 * (xc - xm2) + ym2;
            }
            else if (Math.Abs(y3 - y2) < 0.000001)
            {
                // Mirror case: edge 2–3 is horizontal, so its bisector is vertical at x =
                // (x2+x3)/2 and is intersected with the bisector of edge 1–2.
                double m1 = -(x2 - x1) / (y2 - y1);
                double xm1 = (x1 + x2) / 2.0;
                double ym1 = (y1 + y2) / 2.0;


                xc = (x3 + x2) / 2.0;
                yc = m1 * (xc - xm1) + ym1;
            }
            else
            {
                // m1 and m2 are the slopes of the perpendicular bisectors of edges 1–2 and 2–3.
                // Both edges have a non-zero y change here, so neither slope divides by zero.
                double m1 = -(x2 - x1) / (y2 - y1);
                double m2 = -(x3 - x2) / (y3 - y2);

                // Parallel bisectors mean the three points are collinear, so there is no single
                // centre.
                if (Math.Abs(m1 - m2) < 0.000001)
                {
                    NeedCalc = false;
                    xc = x1;
                    yc = y1;
                    r = 1000000000000.0;
                }
                else
                {
                    double xm1 = (x1 + x2) / 2.0;
                    double xm2 = (x2 + x3) / 2.0;
                    double ym1 = (y1 + y2) / 2.0;
                    double ym2 = (y2 + y3) / 2.0;

                    // Setting ym1 + m1(x − xm1) equal to ym2 + m2(x − xm2) and solving for x gives
                    // this expression. yc then follows from the first bisector.
                    xc = (m1 * xm1 - m2 * xm2 + ym2 - ym1) / (m1 - m2);
                    yc = m1 * (xc - xm1) + ym1;
                }
            }

            //Length of the triangle  first vertex to the center
            double dx = x2 - xc;
            // The radius is measured to vertex 2. It is left squared (2 in the (0,0), (2,0), (0,2)
            // example), which matches TRIANG's squared-distance test without needing a square
            // root.
            double dy = y2 - yc;

            // Length of the radius
            r = dx * dx + dy * dy;

            // True means a finite circumcircle was found. False marks collinear input, which
            // TRIANG counts in warning.
            return NeedCalc;
        }

    }

}
