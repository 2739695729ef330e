/*
 * Joins polyline segments on the VINHACA layer into longer lines, and turns selected points into
 * polylines. conexao_linhas_vinhaca works on the polylines held in the class-level selection
 * acSSPrompt0. It erases every lightweight polyline already on the layer, passes the vertex lists
 * to CONNECTA_LINHAS, and redraws each returned list coloured by its length. CONNECTA_LINHAS
 * repeats merging passes built on DistPts and included_angle until a pass joins nothing. The LGP
 * command orders the selected points as a nearest-neighbour chain with SortByDistance and
 * NearestPoint, then splits that chain into polylines wherever a gap reaches the chosen distance.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace MELROVAN
{
    public partial class PARALELISMO : System.Windows.Forms.Form
    {
        /// <summary>
        /// MAXDIS is the largest gap between joined endpoints. MINANG is in degrees and is
        /// converted before use. MAXLEN caps the length of a joined line and also sets the colour
        /// bands, together with MINLEN.
        /// </summary>
        public static void conexao_linhas_vinhaca(double MAXDIS, double MINANG, double MAXLEN, double MINLEN)
        {
            // The document lock covers the whole method, so the layer creation, the erasures and
            // the new polylines all run while the document is locked for writing.
            using (Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.LockDocument())
            {
                // The same layer name is used to create the layer, to filter the selections and to
                // place every new polyline.
                string layer = "VINHACA";
                Color color = Color.Aqua;
                Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
                Autodesk.AutoCAD.EditorInput.Editor ed = doc.Editor;
                Autodesk.AutoCAD.DatabaseServices.Database db = doc.Database;
                // Cria_Layer opens and commits its own transaction, so the layer already exists
                // before the main transaction below starts.
                PARALELISMO.Cria_Layer(layer, color);
                PromptSelectionOptions pso = new PromptSelectionOptions();
                // DXF group 0 filters by entity type and group 8 by layer name, so only
                // lightweight polylines on VINHACA match.
                TypedValue[] values = new TypedValue[2]
                {
          new TypedValue(0, "LWPOLYLINE"),
          new TypedValue(8, layer)
                };
                SelectionFilter filter = new SelectionFilter(values);
                // SelectAll ignores the user's picks and returns every matching entity in the
                // drawing. These are the polylines that are erased below.
                PromptSelectionResult acSSPrompt1 = ed.SelectAll(filter);
                PromptSelectionOptions pso2 = new PromptSelectionOptions();
                TypedValue[] values2 = new TypedValue[2]
                {
          new TypedValue(0, "LWPOLYLINE"),
          new TypedValue(8, layer)
                };
                SelectionFilter filter2 = new SelectionFilter(values2);
                PromptSelectionResult acSSPrompt2 = ed.SelectAll(filter2);
                // Nothing happens unless acSSPrompt0 has status OK. Its selection supplies the
                // segments that get joined.
                if (PARALELISMO.acSSPrompt0.Status == PromptStatus.OK)
                {
                    SelectionSet objetos = PARALELISMO.acSSPrompt0.Value;
                    //Start the transaction
                    using (Autodesk.AutoCAD.DatabaseServices.Transaction tr = db.TransactionManager.StartTransaction())
                    {
                        try
                        {
                            // Every existing polyline on the layer is erased before the results
                            // are drawn, so a rerun replaces the old output instead of stacking on
                            // top of it.
                            if (acSSPrompt1.Status == PromptStatus.OK)
                            {
                                SelectionSet intersect = acSSPrompt1.Value;
                                for (int i = 0; i < intersect.Count; i++)
                                {
                                    ObjectId ObjIds = intersect.GetObjectIds()[i];
                                    Polyline pl = tr.GetObject(ObjIds, OpenMode.ForWrite) as Polyline;

                                    if (pl != null)
                                    {
                                        pl.Erase();
                                    }
                                }
                            }
                            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;

                            // Only each vertex's X and Y are copied into DotSpatial coordinates,
                            // so each segment reaches CONNECTA_LINHAS as a plain list of points.
                            List<List<DotSpatial.Topology.Coordinate>> pline_pontos_all = new List<List<DotSpatial.Topology.Coordinate>>();
                            for (int i = 0; i < objetos.Count; i++)
                            {
                                ObjectId ObjIds = objetos.GetObjectIds()[i];
                                Polyline pl = tr.GetObject(ObjIds, OpenMode.ForRead) as Polyline;

                                if (pl != null)
                                {
                                    List<DotSpatial.Topology.Coordinate> pts = new List<DotSpatial.Topology.Coordinate>();
                                    for (int j = 0; j < pl.NumberOfVertices; j++)
                                    {
                                        pts.Add(new DotSpatial.Topology.Coordinate(pl.GetPoint2dAt(j).X, pl.GetPoint2dAt(j).Y));
                                    }
                                    pline_pontos_all.Add(pts);
                                }
                            }

                            List<List<DotSpatial.Topology.Coordinate>> pline_pontos_conj = new List<List<DotSpatial.Topology.Coordinate>>();
                            if (acSSPrompt2.Status == PromptStatus.OK)
                            {
                                ObjectId[] objet0 = objetos.GetObjectIds();
                                // The lines already on the layer (erased above) that are not among
                                // the selected segments are drawn again.
                                SelectionSet intersect = acSSPrompt2.Value;
                                for (int i = 0; i < intersect.Count; i++)
                                {
                                    ObjectId ObjIds = intersect.GetObjectIds()[i];
                                    Polyline pl = tr.GetObject(ObjIds, OpenMode.ForRead, true) as Polyline;

                                    if (pl != null && !objet0.Contains(ObjIds))
                                    {
                                        List<DotSpatial.Topology.Coordinate> pts = new List<DotSpatial.Topology.Coordinate>();
                                        for (int j = 0; j < pl.NumberOfVertices; j++)
                                        {
                                            pts.Add(new DotSpatial.Topology.Coordinate(pl.GetPoint2dAt(j).X, pl.GetPoint2dAt(j).Y));
                                        }
                                        pline_pontos_conj.Add(pts);
                                    }
                                }
                            }
                            // The angle is converted from degrees to radians. For example, MINANG
                            // 150 gives 150/180*π ≈ 2.618. CONNECTA_LINHAS also removes entries
                            // from pline_pontos_all and extends some of its inner lists in place.
                            List<List<DotSpatial.Topology.Coordinate>> pline_pontos_outp = CONNECTA_LINHAS(pline_pontos_all, MAXDIS, MINANG / 180 * Math.PI, MAXLEN);

                            // Any exception raised while drawing is caught by the empty handler.
                            // The transaction still commits whatever was drawn before the failure.
                            try
                            {
                                foreach (List<DotSpatial.Topology.Coordinate> coords in pline_pontos_outp)
                                {
                                    Point2dCollection pts = new Point2dCollection();
                                    foreach (DotSpatial.Topology.Coordinate coord in coords)
                                    {
                                        pts.Add(new Point2d(coord.X, coord.Y));
                                    }
                                    // CriaPlineLayer returns the new entity's ObjectId. The entity
                                    // is then opened for write in this transaction so its colour
                                    // can be set.
                                    ObjectId xline = PARALELISMO.CriaPlineLayer(pts, layer, false, LineWeight.LineWeight000);
                                    Polyline pl = tr.GetObject(xline, OpenMode.ForWrite) as Polyline;
                                    if (pl != null)
                                    {
                                        // The colour is chosen from the drawn length by ACI index.
                                        // For example, with MINLEN 50 and MAXLEN 200, a length of
                                        // 30 gets 1, 250 gets 5 and 120 gets 3. A length exactly
                                        // equal to MINLEN or MAXLEN falls in the middle band.
                                        if (pl.Length < MINLEN)
                                        {
                                            pl.Color = Autodesk.AutoCAD.Colors.Color.FromColorIndex(Autodesk.AutoCAD.Colors.ColorMethod.ByAci, (short)1);
                                        }
                                        else if (pl.Length > MAXLEN)
                                        {
                                            pl.Color = Autodesk.AutoCAD.Colors.Color.FromColorIndex(Autodesk.AutoCAD.Colors.ColorMethod.ByAci, (short)5);
                                        }
                                        else
                                        {
                                            pl.Color = Autodesk.AutoCAD.Colors.Color.FromColorIndex(Autodesk.AutoCAD.Colors.ColorMethod.ByAci, (short)3);
                                        }
                                    }
                                }
                                // The lists gathered in pline_pontos_conj are drawn on the same
                                // layer with the same length-based colouring.
                                foreach (List<DotSpatial.Topology.Coordinate> coords in pline_pontos_conj)
                                {
                                    Point2dCollection pts = new Point2dCollection();
                                    foreach (DotSpatial.Topology.Coordinate coord in coords)
                                    {
                                        pts.Add(new Point2d(coord.X, coord.Y));
                                    }
                                    ObjectId xline = PARALELISMO.CriaPlineLayer(pts, layer, false, LineWeight.LineWeight000);
                                    Polyline pl = tr.GetObject(xline, OpenMode.ForWrite) as Polyline;
                                    if (pl != null)
                                    {
                                        if (pl.Length < MINLEN)
                                        {
                                            pl.Color = Autodesk.AutoCAD.Colors.Color.FromColorIndex(Autodesk.AutoCAD.Colors.ColorMethod.ByAci, (short)1);
                                        }
                                        else if (pl.Length > MAXLEN)
                                        {
                                            pl.Color = Autodesk.AutoCAD.Colors.Color.FromColorIndex(Autodesk.AutoCAD.Colors.ColorMethod.ByAci, (short)5);
                                        }
                                        else
                                        {
                                            pl.Color = Autodesk.AutoCAD.Colors.Color.FromColorIndex(Autodesk.AutoCAD.Colors.ColorMethod.ByAci, (short)3);
                                        }
                                    }
                                }
                            }
                            catch { }

                            // The commit makes the erasures and the new polylines permanent
                            // together.
                            tr.Commit();
                        }
                        catch (Autodesk.AutoCAD.Runtime.Exception ex)
                        {
                            // Only AutoCAD runtime exceptions are reported and aborted here. Any
                            // other exception type leaves this handler.
                            System.Windows.Forms.MessageBox.Show(ex.Message.ToString());
                            tr.Abort();
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Returns the vertex lists after repeated merging passes. Every list needs at least two
        /// points, because the joint tests read index 1 and Count-2. Some inner lists of
        /// LLPTS are reversed or extended in place.
        /// </summary>
        public static List<List<DotSpatial.Topology.Coordinate>> CONNECTA_LINHAS(List<List<DotSpatial.Topology.Coordinate>> LLPTS, double MAXDIS, double MINANG, double MAXLEN)
        {
            // ANGL is π minus MINANG in radians. For example, MINANG of 150° gives π − 2.618 ≈
            // 0.524. Each joint's turn away from straight, π minus its angle, is compared against
            // this value.
            double ANGL = Math.PI - MINANG;
            List<List<DotSpatial.Topology.Coordinate>> out_LLPTS = new List<List<DotSpatial.Topology.Coordinate>>();
            List<List<DotSpatial.Topology.Coordinate>> lpts_conj = new List<List<DotSpatial.Topology.Coordinate>>();
            bool recursiva = true;
            int i2 = 1;
            // Each pass builds a new out_LLPTS. The loop repeats only if at least one merge
            // happened, so it stops after the first pass that joins nothing.
            while (recursiva)
            {
                out_LLPTS = new List<List<DotSpatial.Topology.Coordinate>>();
                lpts_conj = new List<List<DotSpatial.Topology.Coordinate>>();
                recursiva = false;

                Autodesk.AutoCAD.Runtime.ProgressMeter oProgrBar = new ProgressMeter();
                // Each pass starts its own progress meter labelled with the pass number i2.
                // DoEvents below keeps the interface responsive during long passes.
                oProgrBar.Start("Processando (" + i2.ToString("0") + ")...");
                oProgrBar.SetLimit(LLPTS.Count);

                // Lists already output in this pass (alone or merged) take no further part in it.
                HashSet<List<DotSpatial.Topology.Coordinate>> usadas = new HashSet<List<DotSpatial.Topology.Coordinate>>();
                for (int i = 0; i < LLPTS.Count; i++)
                {
                    oProgrBar.MeterProgress();
                    System.Windows.Forms.Application.DoEvents();
                    List<DotSpatial.Topology.Coordinate> pt_at = LLPTS[i];
                    if (usadas.Contains(pt_at)) continue;
                    // The length is the DotSpatial LineString length of the vertex list, which is
                    // the sum of its straight segment lengths.
                    double COMP_AT = new DotSpatial.Topology.LineString(pt_at.ToArray()).Length;

                    bool foi_associada = false;
                    for (int j = 0; j < LLPTS.Count; j++)
                    {
                        List<DotSpatial.Topology.Coordinate> pt_ot = LLPTS[j];
                        double COMP_OT = new DotSpatial.Topology.LineString(pt_ot.ToArray()).Length;
                        // Two lists are paired only if their summed lengths stay strictly below
                        // MAXLEN, without counting the gap. For example, 120 + 70 = 190 passes a
                        // MAXLEN of 200, but 120 + 80 does not. The != check compares references,
                        // so a list is never paired with itself.
                        if (MAXLEN > COMP_AT + COMP_OT && pt_at != pt_ot && !usadas.Contains(pt_ot))
                        {
                            List<DotSpatial.Topology.Coordinate> pt_final = new List<DotSpatial.Topology.Coordinate>();
                            // The four endpoint pairings are tried in a fixed order as an else-if
                            // chain. Only the first pairing within MAXDIS has its angle tested. If
                            // that angle test fails, this pair is not tried with any other ends.
                            if (DistPts(pt_at[0], pt_ot[0]) <= MAXDIS)
                            {
                                // Both ends of the joint must pass the test. The included angle is
                                // measured at each list's endpoint, between its neighbouring
                                // vertex and the other list's end. For example, an angle of 170°
                                // turns 0.174, which is below 0.524 and passes. An angle of 90°
                                // turns 1.571, and a folded-back 10° turns 2.967; both fail.
                                if (Math.PI - included_angle(pt_ot[1], pt_ot[0], pt_at[0]) < ANGL && Math.PI - included_angle(pt_at[1], pt_at[0], pt_ot[0]) < ANGL)
                                {
                                    // Start meets start, so pt_ot is reversed in place and pt_at
                                    // is appended. The result runs from pt_ot's old end to pt_at's
                                    // end.
                                    pt_ot.Reverse();
                                    pt_ot.AddRange(pt_at);
                                    out_LLPTS.Add(pt_ot);
                                    // Both lists are marked used, so neither joins again in
                                    // this pass. The merged list in out_LLPTS is pt_ot itself,
                                    // extended in place.
                                    usadas.Add(pt_ot);
                                    usadas.Add(pt_at);
                                    foi_associada = true;
                                    recursiva = true;
                                    break;
                                }
                            }
                            else if (DistPts(pt_at[0], pt_ot.Last()) <= MAXDIS)
                            {
                                // pt_at's start meets pt_ot's end. The test uses pt_ot's last two
                                // vertices and pt_at's first two.
                                if (Math.PI - included_angle(pt_ot[pt_ot.Count - 2], pt_ot[pt_ot.Count - 1], pt_at[0]) < ANGL && Math.PI - included_angle(pt_at[1], pt_at[0], pt_ot.Last()) < ANGL)
                                {
                                    // Here the order already runs through the joint, so pt_at is
                                    // appended to pt_ot without reversing either list.
                                    pt_ot.AddRange(pt_at);
                                    out_LLPTS.Add(pt_ot);
                                    usadas.Add(pt_ot);
                                    usadas.Add(pt_at);
                                    foi_associada = true;
                                    recursiva = true;
                                    break;
                                }
                            }
                            else if (DistPts(pt_at.Last(), pt_ot[0]) <= MAXDIS)
                            {
                                // pt_at's end meets pt_ot's start. The test uses pt_at's last two
                                // vertices and pt_ot's first two.
                                if (Math.PI - included_angle(pt_ot[1], pt_ot[0], pt_at.Last()) < ANGL && Math.PI - included_angle(pt_at[pt_at.Count - 2], pt_at.Last(), pt_ot[0]) < ANGL)
                                {
                                    // This time pt_at is the list that grows, by appending pt_ot,
                                    // and pt_at is added to the output.
                                    pt_at.AddRange(pt_ot);
                                    out_LLPTS.Add(pt_at);
                                    usadas.Add(pt_ot);
                                    usadas.Add(pt_at);
                                    foi_associada = true;
                                    recursiva = true;
                                    break;
                                }
                            }
                            else if (DistPts(pt_at.Last(), pt_ot.Last()) <= MAXDIS)
                            {
                                // End meets end, so both tests use the last two vertices of each
                                // list.
                                if (Math.PI - included_angle(pt_ot[pt_ot.Count - 2], pt_ot.Last(), pt_at.Last()) < ANGL && Math.PI - included_angle(pt_at[pt_at.Count - 2], pt_at.Last(), pt_ot.Last()) < ANGL)
                                {
                                    // pt_ot is reversed so that its old end follows pt_at's end
                                    // directly.
                                    pt_ot.Reverse();
                                    pt_at.AddRange(pt_ot);
                                    out_LLPTS.Add(pt_at);
                                    usadas.Add(pt_ot);
                                    usadas.Add(pt_at);
                                    foi_associada = true;
                                    recursiva = true;
                                    break;
                                }
                            }
                        }
                    }
                    // A list that found no partner in this pass moves to the next pass unchanged.
                    if (!foi_associada)
                    {
                        out_LLPTS.Add(pt_at);
                        usadas.Add(pt_at);
                    }
                }
                oProgrBar.Stop();
                // The next pass works on this pass's output, so lines joined once can be joined
                // again, always within the MAXLEN limit.
                LLPTS = out_LLPTS;
                i2++;
            }

            // After the final pass out_LLPTS holds the lists of the pass that made no merge.
            return out_LLPTS;
        }
        /// <summary>
        /// Returns the angle at vertex c between p0 and p1, in radians, from the law of cosines. a
        /// and b are the sides meeting at c, and d is the opposite side.
        /// </summary>
        public static double included_angle(DotSpatial.Topology.Coordinate p0, DotSpatial.Topology.Coordinate c, DotSpatial.Topology.Coordinate p1)
        {
            double a = Math.Sqrt(Math.Pow((c.X - p0.X), 2) + Math.Pow((c.Y - p0.Y), 2));
            double b = Math.Sqrt(Math.Pow((c.X - p1.X), 2) + Math.Pow((c.Y - p1.Y), 2));
            double d = Math.Sqrt(Math.Pow((p1.X - p0.X), 2) + Math.Pow((p1.Y - p0.Y), 2));
            // If a or b is zero the formula becomes 0/0, which gives NaN. A rounding result just
            // outside [−1, 1] also makes Acos give NaN. Both cases return π.
            if (double.IsNaN(Math.Acos((Math.Pow(b, 2) + Math.Pow(a, 2) - Math.Pow(d, 2)) / (2 * b * a))))
            { return Math.PI; } else { return Math.Acos((Math.Pow(b, 2) + Math.Pow(a, 2) - Math.Pow(d, 2)) / (2 * b * a)); }

        }
        /// <summary>
        /// Plain Euclidean distance in the XY plane. It is used for the MAXDIS endpoint tests.
        /// </summary>
        private static double DistPts(DotSpatial.Topology.Coordinate P1, DotSpatial.Topology.Coordinate P2)
        {
            return Math.Sqrt(Math.Pow(P2.X - P1.X, 2) + Math.Pow(P2.Y - P1.Y, 2));
        }

        /// <summary>
        /// The command links the selected points into polylines on layer 0.
        /// </summary>
        [CommandMethod("K11649075")]
        public void LGP()
        {
            Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;
            List<List<double>> l_LPTS = new List<List<double>>();

            SelectionFilter filter = new SelectionFilter(
                                     new TypedValue[] {
                                               new TypedValue((int)DxfCode.Start, "POINT")
                                                         });
            PromptSelectionOptions opts = new PromptSelectionOptions();

            opts.MessageForAdding = "Select Points:";
            opts.AllowDuplicates = false;
            // The filter restricts the user's pick to POINT entities, and duplicates are not
            // allowed. Only Cancel and Error statuses end the command here.
            PromptSelectionResult r = ed.GetSelection(opts, filter);

            // If the prompt status is OK, objects were selected

            if (r.Status == PromptStatus.Cancel) { return; }
            if (r.Status == PromptStatus.Error) { return; }
            SelectionSet SSET = r.Value;

            int COUNTPTS = SSET.Count;
            ObjectId[] ObjIds = SSET.GetObjectIds();
            #region data_input
            PromptDistanceOptions pdo = new PromptDistanceOptions("\nDistância Máxima: ");
            pdo.AllowNegative = false;
            pdo.AllowNone = false;
            pdo.AllowZero = false;
            pdo.AllowArbitraryInput = true;
            // The distance prompt accepts only positive values, and pressing Enter takes the
            // default of 20.
            pdo.DefaultValue = 20;
            PromptDoubleResult pdo_res = doc.Editor.GetDistance(pdo);
            if (pdo_res.Status == PromptStatus.Cancel) { return; }
            if (pdo_res.Status == PromptStatus.Error) { return; }
            double MAXDIS = pdo_res.Value;
            #endregion
            using (Autodesk.AutoCAD.DatabaseServices.Transaction tr = db.TransactionManager.StartTransaction())
            {
                Point2dCollection PT = new Point2dCollection();
                for (int i = 0; i < COUNTPTS; i++)
                {
                    // A progress form is created, shown, updated and closed again for every point.
                    PARALELISMO volta_a_granja = new PARALELISMO();
                    volta_a_granja.Show();

                    volta_a_granja.andamento.Style = ProgressBarStyle.Continuous;
                    volta_a_granja.txtAndamento.Text = "0";

                    volta_a_granja.txtAndamento.Refresh();
                    int max = COUNTPTS;
                    volta_a_granja.andamento.Maximum = max;
                    volta_a_granja.andamento.Value = i;
                    volta_a_granja.txtAndamento.Text = i.ToString("0") + " / " + COUNTPTS.ToString("0");
                    volta_a_granja.txtAndamento.Refresh();

                    // The cast to DBPoint relies on the POINT filter above.
                    DBPoint dbp = (DBPoint)tr.GetObject(ObjIds[i], OpenMode.ForRead, false);
                    // Only X and Y are kept, so any point elevation is dropped.
                    Point2d pt = new Point2d(dbp.Position[0], dbp.Position[1]);
                    PT.Add(pt);
                    volta_a_granja.Close();
                }

                // PT is reordered into a nearest-neighbour chain. SortByDistance also removes
                // entries from PT as it goes.
                Point2dCollection PTorg = SortByDistance(PT);

                PARALELISMO LP = new PARALELISMO();
                LP.Show();
                LP.andamento.Value = 0;
                LP.txtAndamento.Refresh();
                LP.andamento.Maximum = PTorg.Count;

                Point2dCollection vet = new Point2dCollection();
                // The first chained point opens the first run. This index needs at least one point
                // in the selection.
                vet.Add(PTorg[0]);

                for (int i = 1; i < PTorg.Count; i++)
                {
                    LP.andamento.Value = i;
                    // A step of 0.01 or less is skipped, so points that nearly coincide are not
                    // added twice.
                    if (PTorg[i - 1].GetDistanceTo(PTorg[i]) > 0.01)
                    {
                        // A gap strictly below MAXDIS continues the current run. For example, with
                        // MAXDIS 20, a step of 19.9 adds the point, while 20 or more closes the
                        // run.
                        if (PTorg[i - 1].GetDistanceTo(PTorg[i]) < MAXDIS)
                        {
                            vet.Add(PTorg[i]);
                        }
                        else
                        {
                            // The run is drawn only if it has at least two points, then a new run
                            // starts from the point after the gap.
                            if(vet.Count>1) CriaPlineLayer(vet, "0", false, LineWeight.LineWeight000);
                            vet = new Point2dCollection();
                            vet.Add(PTorg[i]);
                        }
                    }
                }

                // The last run is drawn after the loop, because the loop only draws a run when a
                // gap closes it.
                if (vet.Count > 1) CriaPlineLayer(vet, "0", false, LineWeight.LineWeight000);

                LP.Close();
                // Committing makes the polylines created through CriaPlineLayer permanent together
                // with this command's transaction.
                tr.Commit();
            }

        }
        /// <summary>
        /// Builds a greedy chain. It starts at the point nearest the origin (0,0), then repeatedly
        /// takes the nearest remaining point to the last point chosen. Points are removed from lst
        /// as they are taken.
        /// </summary>
        private Point2dCollection SortByDistance(Point2dCollection lst)
        {
            Point2dCollection near = new Point2dCollection();
            near.Add(lst[NearestPoint(new Point2d(0, 0), lst)]);
            lst.Remove(near[0]);
            int i2 = 0;
            PARALELISMO formProgressBar = new PARALELISMO();
            formProgressBar.Show();
            formProgressBar.andamento.Maximum = lst.Count;
            // Both i and i2 grow by one while lst shrinks by one, so lst.Count + i2 stays fixed.
            // For example, with 5 points, 4 remain after the first one is taken. The bound stays
            // at 4, and the loop runs for i = 0 to 3, taking every point.
            for (int i = 0; i < lst.Count + i2; i2++, i++)
            {
                formProgressBar.andamento.Value = i;
                formProgressBar.txtAndamento.Text = lst.Count.ToString("0");
                formProgressBar.txtAndamento.Refresh();
                // Remove deletes a point equal to the one just added. Points with identical
                // coordinates are therefore taken one at a time.
                near.Add(lst[NearestPoint(near[(near.Count - 1)], lst)]);
                lst.Remove(near[(near.Count - 1)]);
            }
            formProgressBar.Close();
            return near;
        }
        //Function is used to sort nearest
        private int NearestPoint(Point2d srcPt, Point2dCollection lookIn)
        {
            // This is a linear scan that keeps the smallest distance and its index. Because the
            // comparison is strict, a tie keeps the earlier index. An empty collection returns the
            // default index of 0.
            KeyValuePair<double, int> d = new KeyValuePair<double, int>();
            for (int i = 0; i < lookIn.Count; i++)
            {
                double dist = Math.Sqrt(Math.Pow((srcPt.X - lookIn[i].X), 2.0) + Math.Pow((srcPt.Y - lookIn[i].Y), 2.0));
                if (i == 0)
                {
                    d = new KeyValuePair<double, int>(dist, i);
                }
                else if (dist < d.Key)
                {
                    d = new KeyValuePair<double, int>(dist, i);
                }
            }
            return d.Value;
        }
        /// <summary>
        /// Creates layName with the RGB components of layColor if the layer is absent, in its own
        /// committed transaction.
        /// </summary>
        public static void Cria_Layer(string layName, Color layColor)
        {

            Autodesk.AutoCAD.ApplicationServices.Document acDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database acCurDb = acDoc.Database;
            Autodesk.AutoCAD.EditorInput.Editor ed = acDoc.Editor;
            byte corR = layColor.R;
            byte corG = layColor.G;
            byte corB = layColor.B;

            // Start a transaction
            using (Autodesk.AutoCAD.DatabaseServices.Transaction acTrans = acCurDb.TransactionManager.StartTransaction())
            {

                // Open the Layer table for read
                LayerTable acLyrTbl;
                acLyrTbl = acTrans.GetObject(acCurDb.LayerTableId, OpenMode.ForRead) as LayerTable;

                // An existing layer is left unchanged, including its colour.
                if (acLyrTbl.Has(layName) == false)
                {
                    LayerTableRecord acLyrTblRec = new LayerTableRecord();
                    // Assign the layer the color and a name
                    acLyrTblRec.Name = layName;
                    acLyrTblRec.Color = Autodesk.AutoCAD.Colors.Color.FromRgb(corR, corG, corB);
                    // The layer table is opened for read and upgraded to write only when a new
                    // layer actually has to be added.
                    acLyrTbl.UpgradeOpen();
                    // Upgrade the Layer table for write
                    acLyrTbl.Add(acLyrTblRec);
                    // The new record must be registered with the transaction, or it would not be
                    // committed to the database.
                    acTrans.AddNewlyCreatedDBObject(acLyrTblRec, true);

                }
                acTrans.Commit();
            }
        }

    }
}
