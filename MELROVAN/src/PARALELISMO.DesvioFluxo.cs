/*
 * Two drawing commands work on selected lightweight polylines, each inside one transaction.
 * agkdesvp walks the first selected polyline and places sample stations at a fixed spacing that
 * carries over from segment to segment. At each station it crosses a short temporary tick with the
 * first two selected polylines. It then draws a red line from the station to any crossing whose
 * distance falls in a range set by the maximum offset. cflu tallies how often each rounded vertex
 * recurs across all selected polylines, turns consecutive newly seen vertices into text-keyed
 * segments, and hands each one to PLTema, which draws it in a nested transaction with a colour and
 * width taken from the tally. AddDonut builds a filled ring inside a transaction the caller
 * supplies.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Colors;

using Form = System.Windows.Forms.Form;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using Color = Autodesk.AutoCAD.Colors.Color;


namespace MELROVAN
{
    public partial class PARALELISMO : Form
    {
        [CommandMethod("agkdesvp")]
        public static void AgkDesvP()
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Editor ed = doc.Editor;
            Database db = doc.Database;

            TypedValue[] acTypValAr = new TypedValue[1];
            // DxfCode.Start matches the entity type name, so the selection only offers lightweight
            // polylines.
            acTypValAr.SetValue(new TypedValue((int)DxfCode.Start, "LWPOLYLINE"), 0);
            SelectionFilter acSSFtrs = new SelectionFilter(acTypValAr);
            acSSPrompt = ed.GetSelection(acSSFtrs);

            if (acSSPrompt.Status == PromptStatus.OK)
            {
                SelectionSet acSSet = acSSPrompt.Value;

                // LEITURA DAS VARIAVEIS CONTROLE
                // PromptDistanceOptions - DESLOCAMENTO MÁXIMO
                PromptDistanceOptions pdesmax = new PromptDistanceOptions("\nDeslocamento Máximo: ");
                // Both distance prompts reject zero, negative and empty input and accept typed
                // text. The maximum offset is asked before the spacing, and each defaults to 2.
                pdesmax.AllowNegative = false; pdesmax.AllowNone = false; pdesmax.AllowZero = false; pdesmax.AllowArbitraryInput = true;
                pdesmax.DefaultValue = 2;
                // desmax is the lower bound of a flagged offset, and offsets of ten times it or
                // more are ignored as well.
                double desmax = doc.Editor.GetDistance(pdesmax).Value;
                // PromptDistanceOptions - ESPAÇAMENTO ENTRE AS ESTACAS
                PromptDistanceOptions pesp = new PromptDistanceOptions("\nEspaçamento Amostras: ");
                pesp.AllowNegative = false; pesp.AllowNone = false; pesp.AllowZero = false; pesp.AllowArbitraryInput = true;
                pesp.DefaultValue = 2;
                // desp is the step between stations along the sampled polyline and the divisor for
                // the station count below.
                double desp = doc.Editor.GetDistance(pesp).Value;

                using (Transaction Trans = db.TransactionManager.StartTransaction())
                {
                    // The list starts empty on every run, so at the check below only equal handles
                    // can exclude the pair.
                    List<string> polycombinados = new List<string>() { };
                    string ph1 = ""; string ph2 = "";

                    // The first object is sampled, the first two become the lines tested for
                    // crossings, and any further objects are ignored. With a single object ph2
                    // equals ph1, so no line is tested.
                    ObjectId ID_Poly1 = acSSPrompt.Value.GetObjectIds()[0];
                    ph1 = ID_Poly1.Handle.ToString();
                    ph2 = acSSPrompt.Value.GetObjectIds()[Math.Min(1, acSSPrompt.Value.Count - 1)].Handle.ToString();

                    DBObject obg = Trans.GetObject(ID_Poly1, OpenMode.ForRead);
                    Polyline Poline = (obg as Polyline);

                    Point2d PONTO_INT;
                    double Distancia = 0;
                    double sobra = 0;


                    if (Poline != null)
                    {

                        // A polyline no longer than one spacing gets no stations and nothing is
                        // drawn for it.
                        if (Poline.Length > desp)
                        {
                            try
                            {
                                int NumVertex = Poline.NumberOfVertices;
                                Point2d P1, P2;
                                switch (NumVertex)
                                {
                                    case 2:
                                        Point2d P0 = Poline.GetPoint2dAt(0);
                                        P1 = Poline.GetPoint2dAt(1);
                                        P2 = new Point2d((P0.X + P1.X) / 2, (P0.Y + P1.Y) / 2);

                                        break;
                                    case 3:
                                        P1 = Poline.GetPoint2dAt(1);
                                        P2 = Poline.GetPoint2dAt(2);
                                        break;
                                    default:
                                        P1 = Poline.GetPoint2dAt(NumVertex / 2);
                                        P2 = Poline.GetPoint2dAt((NumVertex / 2) + 1);
                                        break;
                                }


                                List<ObjectId> LINHA = new List<ObjectId> { };

                                // LINHA ends up holding the sampled polyline as well as the second
                                // one. The sampled one crosses each tick at its own station, a
                                // distance near zero that fails the desmax test for any positive
                                // desmax.
                                if (ph2 != ph1 && polycombinados.Contains(ph1 + ph2) == false && polycombinados.Contains(ph2 + ph1) == false)
                                {
                                    LINHA.Add(acSSPrompt.Value.GetObjectIds()[0]);
                                    LINHA.Add(acSSPrompt.Value.GetObjectIds()[1]);
                                    polycombinados.Add(ph1 + ph2);
                                }

                                PONTO_INT = new Point2d();
                                double dist = 0;
                                int Qtd = 0;
                                double D1 = 0;
                                Color COR = new Color();


                                // Walks the vertices in order. P1 is set to vertex 0 on the first
                                // pass and is read from the second pass on, so each pass handles
                                // the segment from P1 to pt.
                                for (int i = 0; i < NumVertex; i++)
                                {
                                    Point2d pt = Poline.GetPoint2dAt(i);

                                    if (i > 0)
                                    {
                                        Distancia = Math.Sqrt(Math.Pow((pt.X - P1.X), 2) + Math.Pow((pt.Y - P1.Y), 2));
                                        double ang = Math.Atan2(pt.Y - P1.Y, pt.X - P1.X);
                                        // sobra is the distance already walked past the last
                                        // station. With desp 2, a first segment of 5 gives Qtd 2,
                                        // stations at 2 and 4, and sobra 1. A next segment of 3.5
                                        // then gives Qtd trunc(4.5 / 2) = 2, a first d of 1,
                                        // stations at 1 and 3, and sobra 0.5.
                                        Qtd = (int)Math.Truncate((Distancia + sobra) / desp);
                                        double d = desp - sobra;
                                        for (int j = 0; j < Qtd; j++)
                                        {
                                            // A fresh collection per station gathers the crossings
                                            // of every polyline in LINHA, so points found for the
                                            // first polyline are still in it when the second is
                                            // tested.
                                            Point3dCollection INTERSEC = new Point3dCollection();
                                            Point2d pt4 = PolarPoints(P1, ang, d);
                                            // The tick's ends are asked of PolarPoints at 0.1 from
                                            // the station, at the segment angle plus and minus a
                                            // quarter turn. The tick is green, sits on layer TEMP
                                            // and serves only as the line for the crossing test.
                                            ObjectId OBJ = CriaEstaca(PolarPoints(pt4, ang + (Math.PI / 2), 0.1), PolarPoints(pt4, ang - (Math.PI / 2), 0.1), Color.FromRgb(0, 255, 0), "TEMP");

                                            Polyline PolyTemp = OBJ.GetObject(OpenMode.ForWrite) as Polyline;

                                            foreach (ObjectId LININHAS in LINHA)
                                            {
                                                Polyline PLaux = LININHAS.GetObject(OpenMode.ForRead) as Polyline;

                                                // ExtendThis lets the tick act as an unbounded line,
                                                // so a crossing is found even when the other
                                                // polyline lies far beyond the tick's 0.1
                                                // half-length.
                                                PolyTemp.IntersectWith(PLaux, Intersect.ExtendThis, INTERSEC, IntPtr.Zero, IntPtr.Zero);
                                                foreach (Point3d PONTOS in INTERSEC)
                                                {
                                                    D1 = Math.Sqrt(Math.Pow(pt4.X - PONTOS.X, 2) + Math.Pow(pt4.Y - PONTOS.Y, 2));

                                                    // Flags offsets in [desmax, 10 × desmax). With
                                                    // desmax 2, a crossing 2 or 15 away is marked, while
                                                    // one 1.5 or 20 away is not.
                                                    if ((D1 >= desmax) & (D1 < desmax * 10))
                                                    {
                                                        COR = Color.FromRgb(255, 0, 0);
                                                        // The red mark runs from the station to the crossing
                                                        // on layer 0. OBJ is reassigned here, but PolyTemp
                                                        // still refers to the tick, so the erase below still
                                                        // targets the tick.
                                                        OBJ = CriaEstaca(pt4, new Point2d(PONTOS.X, PONTOS.Y), COR, "0");
                                                    }
                                                }
                                            }
                                            // Removes the temporary tick once every crossing at
                                            // this station was tested, and d then moves one
                                            // spacing further along the segment.
                                            PolyTemp.Erase(true);
                                            d = d + desp;
                                        }
                                        // Carries the unfinished part of the walk into the next
                                        // segment. Its value is always at least 0 and less than
                                        // desp.
                                        sobra = Distancia + sobra - (Qtd * desp);
                                    }

                                    P1 = pt;
                                }
                            }
                            catch
                            {
                                // Any exception ends the sampling with this message, and the
                                // transaction is still committed after it.
                                ed.WriteMessage("Erro!");
                            }
                        }
                    }
                    else
                    {
                        // Determine se a entidade é uma Polyline 2D
                        Polyline2d poly2d = obg as Polyline2d;
                        // These branches only echo vertex positions to the command line and draw
                        // nothing.
                        if (poly2d != null)
                        {
                            foreach (ObjectId vertexId in poly2d)
                            {
                                // Lógica para a Polyline 2D
                                Vertex2d P1 = (Vertex2d)Trans.GetObject(vertexId, OpenMode.ForRead);
                                ed.WriteMessage("\n" + P1.Position.ToString());
                            }
                        }
                        else
                        {
                            // Determine se a entidade é uma Polyline 3D
                            Polyline3d poly3d = obg as Polyline3d;
                            if (poly3d != null)
                            {
                                foreach (ObjectId objId in poly3d)
                                {
                                    // Lógica para a Polyline 3D
                                    PolylineVertex3d vert = (PolylineVertex3d)Trans.GetObject(objId, OpenMode.ForRead);
                                    ed.WriteMessage("\n" + vert.Position.ToString());
                                }
                            }
                        }
                    }
                    Trans.Commit();
                }
            }
            else
            {
                // Reached when the selection is cancelled or finds nothing.
                Application.ShowAlertDialog("Number of objects selected: 0");
            }
        }


        /// <summary>
        /// Draws one two-vertex polyline in model space with the given colour, layer and constant
        /// width, in a transaction of its own. When called from cflu while tr is open, it runs
        /// nested, so its commit becomes final only when the outer transaction commits. Any failure
        /// returns ObjectId.Null instead of throwing.
        /// </summary>
        public static ObjectId PLTema(Point2d P1, Point2d P2, Color COR, string LAYER, double ESPE)
        {
            Database acCurDb = Application.DocumentManager.MdiActiveDocument.Database;
            try
            {
                using (Transaction acTrans = acCurDb.TransactionManager.StartTransaction())
                {
                    BlockTable acBlkTbl;
                    acBlkTbl = acTrans.GetObject(acCurDb.BlockTableId, OpenMode.ForRead) as BlockTable;
                    BlockTableRecord acBlkTblRec;
                    acBlkTblRec = acTrans.GetObject(acBlkTbl[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;

                    // Disposing the polyline after it has been added to the database closes it,
                    // and the ObjectId is read before that happens.
                    using (Polyline acPoly = new Polyline())
                    {
                        acPoly.AddVertexAt(0, P1, 0, 0, 0);
                        acPoly.AddVertexAt(1, P2, 0, 0, 0);
                        acPoly.Color = COR;
                        acPoly.Layer = LAYER;
                        acPoly.ConstantWidth = ESPE;

                        // Adicionando a nova polyline no model space.
                        acBlkTblRec.AppendEntity(acPoly);
                        acTrans.AddNewlyCreatedDBObject(acPoly, true);

                        // Salvando modificações realizadas...
                        acTrans.Commit();
                        return acPoly.ObjectId;
                    }
                }
            }
            catch
            {
                return ObjectId.Null;
            }
        }

        /// <summary>
        /// Works in three passes over parallel lists: it tallies vertices, pairs them into
        /// segments, then draws each segment.
        /// </summary>
        [CommandMethod("cflu")]
        public static void cflu() // This method can have any name.
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Editor ed = doc.Editor;
            Database db = doc.Database;

            // These three lists share one index: a rounded key, how often it was seen, and the
            // first point seen with that key.
            List<string> polytestados = new List<string>() { };
            List<double> polyqtd = new List<double>() { };
            List<Point2d> polyPTS = new List<Point2d>() { };

            TypedValue[] acTypValAr = new TypedValue[1];
            acTypValAr.SetValue(new TypedValue((int)DxfCode.Start, "LWPOLYLINE"), 0);
            SelectionFilter acSSFtrs = new SelectionFilter(acTypValAr);
            acSSPrompt = ed.GetSelection(acSSFtrs);

            if (acSSPrompt.Status == PromptStatus.OK)
            {
                SelectionSet objIds = acSSPrompt.Value;

                using (Transaction tr = db.TransactionManager.StartTransaction())
                {
                    // The current space is opened for write and discarded. PLTema appends the
                    // segments to model space whatever the current space is.
                    _ = (BlockTableRecord)tr.GetObject(db.CurrentSpaceId, OpenMode.ForWrite);

                    for (int i = 0; i < objIds.Count; i++)
                    {
                        ObjectId objId = objIds.GetObjectIds()[i];
                        Polyline Poly = tr.GetObject(objId, OpenMode.ForRead) as Polyline;
                        string textein;
                        if (Poly != null)
                        {
                            try
                            {
                                int NumVertex1 = Poly.NumberOfVertices;

                                //Converter PONTOS em TEXTOS
                                for (int j = 0; j < NumVertex1; j++)
                                {
                                    Point2d pt = Poly.GetPoint2dAt(j);

                                    // Keys round X and Y to one decimal and join them with no
                                    // separator. So (10.04, 3) and (10.01, 3) both give 10.03.0
                                    // and count as one vertex, while X values 10.04 and 10.06 fall
                                    // apart into 10.0 and 10.1.
                                    textein = pt.X.ToString("0.0") + pt.Y.ToString("0.0");

                                    if (polytestados.Contains(textein) == true)
                                    {
                                        // A repeat only raises the count and its point isn't
                                        // appended, so polyPTS holds each key once, at its first
                                        // sighting.
                                        polyqtd[polytestados.IndexOf(textein)] = polyqtd[polytestados.IndexOf(textein)] + 1;
                                    }
                                    else
                                    {
                                        polytestados.Add(textein);
                                        polyqtd.Add(1);
                                        polyPTS.Add(pt);
                                    }
                                }
                            }
                            catch
                            {
                                ed.WriteMessage("Erro!");
                            }
                        }

                        // After every selected object, polyline or not, a separator entry with
                        // count 0 and point (0, 0) goes into all three lists. This keeps them
                        // aligned and marks where one object's points end.
                        polytestados.Add("---");
                        polyqtd.Add(0);
                        polyPTS.Add(new Point2d(0, 0));
                    }

                    //2a Camada - Contagem de trechos no Hash - armazena o resultado em listas

                    List<string> hashtrecw = new List<string>() { };
                    List<double> polyqtd2 = new List<double>() { };
                    List<List<Point2d>> hashPTS1 = new List<List<Point2d>>();
                    double qtd1;
                    string tp1;
                    string tp2;

                    // Starts at 1 so every entry has a predecessor, and stops before the last
                    // entry, which is always a separator. Counts are read only here, after every
                    // polyline was tallied, so qtd1 is the final total for the segment's end
                    // point.
                    for (int i = 1; i < polyPTS.Count - 1; i++)
                    {
                        // Any point equal to (0, 0) counts as a separator, including a real vertex
                        // at the origin.
                        if (polyPTS[i] != new Point2d(0, 0))
                        {
                            // A segment runs from the previous entry to this one, so right after a
                            // separator it starts at (0, 0). The drawing pass drops those
                            // segments.
                            tp1 = polyPTS[i - 1].X.ToString("0.0") + polyPTS[i - 1].Y.ToString("0.0");
                            tp2 = polyPTS[i].X.ToString("0.0") + polyPTS[i].Y.ToString("0.0");

                            qtd1 = Convert.ToDouble(polyqtd[i]);

                            if (hashtrecw.Contains(tp1 + tp2))
                            {
                                // A repeated segment key takes the newer count rather than adding
                                // to it.
                                polyqtd2[hashtrecw.IndexOf(tp1 + tp2)] = qtd1;
                            }
                            else
                            {
                                hashtrecw.Add(tp1 + tp2);
                                hashPTS1.Add(new List<Point2d>() { polyPTS[i - 1], polyPTS[i] });
                                polyqtd2.Add(qtd1);
                            }
                        }
                        else
                        {
                            // Vertice em branco, coloco alguns valores em branco apenas para contar na lista originar e poder referenciar na proxima lista!!!
                            hashtrecw.Add("---");
                            // Appending on every pass keeps entry i - 1 of hashtrecw, hashPTS1 and
                            // polyqtd2 tied to entry i of polyPTS.
                            hashPTS1.Add(new List<Point2d>() { new Point2d(0, 0), new Point2d(0, 0) });
                            polyqtd2.Add(0);
                        }
                    }


                    // 3a Camada - Desenhar cores diferentes de acordo com a quantidade de trechos somados
                    for (int i = 0; i < hashPTS1.Count; i++)
                    {
                        // Skips separators and any segment with an end at (0, 0), such as the one
                        // leading out of a separator.
                        if (hashtrecw[i] != "---" & hashPTS1[i][0] != new Point2d(0, 0) & hashPTS1[i][1] != new Point2d(0, 0))
                        {
                            // Colour and width come from the end point's count. A count of 1 is
                            // blue with width 0, 2 is green with width 1, 3 to 9 is red with width
                            // equal to the count, and 10 or more is red with width 5. So 7 draws
                            // red at width 7 and 12 draws red at width 5.
                            if (polyqtd2[i] == 1)
                            {
                                PLTema(hashPTS1[i][0], hashPTS1[i][1], Color.FromRgb(0, 0, 255), "0", 0);
                            }
                            else if (polyqtd2[i] == 2)
                            {
                                PLTema(hashPTS1[i][0], hashPTS1[i][1], Color.FromRgb(0, 255, 0), "0", 1);
                            }
                            else if (polyqtd2[i] < 10)
                            {
                                PLTema(hashPTS1[i][0], hashPTS1[i][1], Color.FromRgb(255, 0, 0), "0", polyqtd2[i]);
                            }
                            else
                            {
                                PLTema(hashPTS1[i][0], hashPTS1[i][1], Color.FromRgb(255, 0, 0), "0", 5);
                            }
                        }
                    }

                    // Committing the outer transaction is what makes the segments drawn by the
                    // nested PLTema calls final.
                    tr.Commit();
                }
            }
            else
            {
                Application.ShowAlertDialog("Number of objects selected: 0");
            }
        }
        /// <summary>
        /// Appends to btr inside the caller's transaction and doesn't commit, so btr must be open
        /// for write and the caller must commit tr.
        /// </summary>
        private static void AddDonut(BlockTableRecord btr, Transaction tr, Point2d center, double diameter, Color COR)
        {
            // Create the donut as a closed, wide 2d polyline
            Polyline donut = new Polyline(2);
            double d = (diameter) / 4;

            // Two vertices d either side of the centre, each with bulge 1 (a half circle), close
            // into a circle of radius diameter / 4.
            donut.AddVertexAt(0, new Point2d(center.X + d, center.Y), 1.0, 0, 0);
            donut.AddVertexAt(1, new Point2d(center.X - d, center.Y), 1.0, 0, 0);
            donut.Color = COR;
            donut.Closed = true;

            // Set the polyline width to a value slightly larger than the polyline radius
            donut.ConstantWidth = (diameter ) / 2;

            // Add the donut to the model space
            btr.AppendEntity(donut);
            tr.AddNewlyCreatedDBObject(donut, true);
        }
    }
}
