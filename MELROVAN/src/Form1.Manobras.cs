using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Colors;
using System.Windows.Forms;
using System.Collections.Generic;
using NetTopologySuite.Geometries;
using NetTopologySuite.Algorithm;
using NetTopologySuite.Index.KdTree;
using System.Linq;
using Npgsql;
using System;
using Autodesk.AutoCAD.Internal;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;

namespace MELROVAN
{ 
    public partial class Form1 : Form
    {
        [CommandMethod("k600")]
        public static void coordcentroide()
        {
            // Boilerplate code
            Document adoc = Application.DocumentManager.MdiActiveDocument;
            Editor editor = adoc.Editor;
            Database bd = adoc.Database;
            // Polyline filter
            PromptSelectionOptions opts = new PromptSelectionOptions();
            opts.SingleOnly = false;
            opts.SinglePickInSpace = true;
            TypedValue[] typeValues = new TypedValue[1];
            typeValues.SetValue(new TypedValue((int)DxfCode.Start, "LWPOLYLINE"), 0);
            SelectionFilter filter = new SelectionFilter(typeValues);
            PromptSelectionResult ret;
            ret = editor.GetSelection(opts, filter);
            List<Point2d> pontos = new List<Point2d>();
            List<Point2d> pontosfinais = new List<Point2d>();
            List<Point2d> pontoestaca = new List<Point2d>();
            //Vai ter so o centroide escolhido
            if (ret.Status == PromptStatus.OK)
            {
                // For para percorrer diferentes objetos
                SelectionSet set = ret.Value;
                for (int k = 0; k < set.Count; k++)
                {
                    //Boilerplate
                    Transaction tr = bd.TransactionManager.StartTransaction();
                    using (tr)
                    {
                        try
                        {
                            //Abre o poligono para leitura
                            ObjectId objId = set.GetObjectIds()[k];
                            Polyline poly = tr.GetObject(objId, OpenMode.ForRead) as Polyline;

                            if (poly != null)
                            {
                                //Vai tirar os pontos repetidos e colocar os pontos do poligono em uma list<point2d>
                                Point2d pontotal = new Point2d();
                                double pontoscount = 0;
                                Point2d pontoatual = new Point2d();
                                pontosfinais = new List<Point2d>();
                                double pontox = 0.0;
                                double pontoy = 0.0;
                                for (int i = 0; i < poly.NumberOfVertices; i++)
                                {
                                    pontoatual = poly.GetPoint2dAt(i);
                                    // A vertex equal to one already kept, such as a closing vertex
                                    // repeating the first, is counted once so it does not pull the
                                    // mean.
                                    if (!pontosfinais.Contains(pontoatual))
                                    {
                                        pontosfinais.Add(pontoatual);
                                        pontox += pontoatual.X;
                                        pontoy += pontoatual.Y;
                                        pontoscount++;
                                    }
                                }
                                //Se esse poligono tiver mais de 3 pontos calcula o centroide e tira um angulo para calcular a intersecção
                                if (pontoscount > 3)
                                {
                                    Point3dCollection inters = new Point3dCollection();
                                    Point3dCollection inters2 = new Point3dCollection();
                                    // Vertex mean, not the area centroid. For example, (0,0),
                                    // (4,0), (4,2), (0,2) gives (2,1).
                                    pontotal = new Point2d(pontox / pontoscount, pontoy / pontoscount);

                                    double position = poly.Elevation;

                                    // Monta a estaca em direção ao ponto de origem
                                    ObjectId objId2 = CriaEstaca(PolarPoints(pontotal, Math.PI, -100000), PolarPoints(pontotal, Math.PI, (100000)), Autodesk.AutoCAD.Colors.Color.FromRgb(0, 255, 0));
                                    Polyline poly2 = tr.GetObject(objId2, OpenMode.ForWrite) as Polyline;
                                    // The line gets the outline's elevation so both lie in the
                                    // same plane for IntersectWith.
                                    poly2.Elevation = position;
                                    poly.IntersectWith(poly2, Autodesk.AutoCAD.DatabaseServices.Intersect.OnBothOperands, inters, IntPtr.Zero, IntPtr.Zero);
                                    poly2.Erase();


                                    // Monta a estaca em direção oposta ao ponto de origem
                                    ObjectId objId3 = CriaEstaca(pontotal, PolarPoints(pontotal, Math.PI, (100000)), Autodesk.AutoCAD.Colors.Color.FromRgb(0, 255, 0));
                                    Polyline poly3 = tr.GetObject(objId3, OpenMode.ForWrite) as Polyline;
                                    poly.IntersectWith(poly3, Autodesk.AutoCAD.DatabaseServices.Intersect.OnBothOperands, inters2, IntPtr.Zero, IntPtr.Zero);
                                    poly3.Erase();

                                    Point3d newcentroid = new Point3d();
                                    // An even number of crossings on the half-line means the mean
                                    // point lies outside the outline (ray-casting parity). In that
                                    // case the midpoint of the first two crossings on that
                                    // half-line is used. When the count is odd, the midpoint of
                                    // the first two crossings of the full line is used instead.
                                    if (inters2.Count > 0 && inters2.Count % 2 == 0)
                                    {
                                        newcentroid = new Point3d((inters2[0].X + inters2[1].X)/2, (inters2[0].Y + inters2[1].Y)/2, position);
                                    }
                                    else
                                    {
                                        newcentroid = new Point3d((inters[0].X + inters[1].X)/2, (inters[0].Y + inters[1].Y)/2, position);
                                    }
                                    

                                    // Codes 5016 and 5017 open and close a LISP list, and 5001
                                    // marks a real. TMPCEN becomes a list of X, Y and 0, so the Z
                                    // is always written as 0 rather than the elevation.
                                    TypedValue[] valoresEstaca = new TypedValue[5];
                                    valoresEstaca.SetValue(new TypedValue(5016), 0);
                                    valoresEstaca.SetValue(new TypedValue(5001, newcentroid.X), 1);
                                    valoresEstaca.SetValue(new TypedValue(5001, newcentroid.Y), 2);
                                    valoresEstaca.SetValue(new TypedValue(5001, 0), 3);
                                    valoresEstaca.SetValue(new TypedValue(5017), 4);
                                    // Each outline that gets this far overwrites TMPCEN, so after
                                    // a multiple selection only the last one's point remains.
                                    adoc.SetLispSymbol("TMPCEN", valoresEstaca);

                                }
                            }
                            tr.Commit();
                        }
                        catch (System.Exception ex)
                        {
                            editor.WriteMessage($"\n{ex.Message}");
                            tr.Abort();
                        }
                    }
                }
            }
        }
        #region manobras automáticas
        [CommandMethod("mnb")]
        public static void manobras_adv() 
        {
            // Boilerplate code
            Document adoc = Application.DocumentManager.MdiActiveDocument;
            Editor editor = adoc.Editor;
            Database bd = adoc.Database;
            // Polyline filter
            PromptSelectionOptions opts = new PromptSelectionOptions();
            opts.SingleOnly = false;
            opts.SinglePickInSpace = true;
            TypedValue[] typeValues = new TypedValue[1];
            typeValues.SetValue(new TypedValue((int)DxfCode.Start, "LWPOLYLINE"), 0);
            SelectionFilter filter = new SelectionFilter(typeValues);
            PromptSelectionResult ret;
            ret = editor.GetSelection(opts, filter);

            PromptDoubleOptions raiog = new PromptDoubleOptions("\nRaio de Giro: ");
            raiog.AllowNegative = false;
            raiog.AllowNone = false;
            raiog.AllowZero = false;
            raiog.DefaultValue = 0;
            raiog.AllowArbitraryInput = true;
            PromptDoubleResult raioRes = editor.GetDouble(raiog);
            if (raioRes.Status != PromptStatus.OK) { return; }
            double raio = raioRes.Value;
            PromptPointOptions pPtOpts = new PromptPointOptions("");
            pPtOpts.Message = "\nIndique o ponto inicial: ";
            PromptPointResult inicio = editor.GetPoint(pPtOpts);

            // The picked point is read before the cancel check below.
            Point2d ptinic = new Point2d(inicio.Value.X, inicio.Value.Y);
            List<Point2d> pontos = new List<Point2d>();
            List<Point2d> pontosfinais = new List<Point2d>();
            List<Point2d> pontoestaca = new List<Point2d>();

            if (inicio.Status == PromptStatus.Cancel) { return; } //Verifica se não foi cancelado

            if (ret.Status == PromptStatus.OK)
            {
                // For para percorrer diferentes objetos
                SelectionSet set = ret.Value;
                // Lines are handled in selection order as pairs (k-1, k). With fewer than two
                // selected, the loop never runs and DesPoly gets an empty list.
                for (int k = 1; k < set.Count; k++)
                {
                    //Boilerplate
                    Transaction tr = bd.TransactionManager.StartTransaction();
                    using (tr)
                    {
                        // pontos is a plain list, not part of the transaction, so points added
                        // before an exception stay in it even though the transaction is aborted.
                        try
                        {
                            //Abre o poligono para leitura
                            ObjectId objIdk_1 = set.GetObjectIds()[k - 1];
                            Polyline poly = tr.GetObject(objIdk_1, OpenMode.ForWrite) as Polyline;
                            ObjectId objIdk = set.GetObjectIds()[k];
                            Polyline poly2 = tr.GetObject(objIdk, OpenMode.ForWrite) as Polyline;
                            double dist1 = 0.0;
                            double dist2 = 0.0;
                            int pontotam = poly.NumberOfVertices;
                            

                            if (poly != null & poly2 != null)
                            {
                                double estacaang;
                                Point2d secondpt;
                                Point2d firstpt;
                                if (k == 1)
                                {
                                    //Adiciona em uma list o primeiro poligono
                                    pontosfinais = new List<Point2d>();
                                    for (int i = 0; i < pontotam; i++)
                                    {
                                        pontosfinais.Add(poly.GetPoint2dAt(i));
                                    }
                                    dist1 = Math.Sqrt(Math.Pow(ptinic.X - pontosfinais[0].X, 2) + Math.Pow(ptinic.Y - pontosfinais[0].Y, 2));
                                    dist2 = Math.Sqrt(Math.Pow(ptinic.X - pontosfinais[pontotam - 1].X, 2) + Math.Pow(ptinic.Y - pontosfinais[pontotam - 1].Y, 2));
                                    // The first line is reversed so it starts at the end nearer
                                    // the picked point; its last vertex then becomes the reference
                                    // for orienting the next line.
                                    if (dist2 < dist1)
                                    {
                                        //Inverte os pontos se o final estiver mais proximo do ponto inicial
                                        pontosfinais.Reverse();
                                    }
                                    //Adiciona em uma list os pontos que estão certos e não invertidos
                                    pontos.AddRange(pontosfinais);
                                    //Coloca como ponto auxiliar o ultimo ponto do primeiro poligono
                                    ptinic = pontosfinais[pontotam - 1];
                                }
                                else
                                {
                                    // From the second pair on, the first line is the previous
                                    // pair's second line, already oriented. It is taken from the
                                    // list built then rather than reread.
                                    pontosfinais = pontoestaca;
                                }
                                //Cria uma estaca verde para balizar o lado desse poligono
                                estacaang = angpts(pontosfinais[pontotam - 2], pontosfinais[pontotam - 1]);
                                // This marker is perpendicular to the last segment of the first
                                // line and centred on its end vertex, extending raio * 2 to each
                                // side. With raio 10 it is 40 units long.
                                ObjectId bal = CriaEstaca(PolarPoints(pontosfinais[pontotam - 1], estacaang + Math.PI / 2, raio * 2), PolarPoints(pontosfinais[pontotam - 1], estacaang - Math.PI / 2, raio * 2), Autodesk.AutoCAD.Colors.Color.FromRgb(0, 255, 0));
                                Polyline balizador = tr.GetObject(bal, OpenMode.ForWrite) as Polyline;
                                pontoestaca = new List<Point2d>();
                                int pantolivre = poly2.NumberOfVertices;
                                for (int i = 0; i < pantolivre; i++)
                                {
                                    //Adiciona em uma list o segundo poligono
                                    pontoestaca.Add(poly2.GetPoint2dAt(i));
                                }
                                dist1 = Math.Sqrt(Math.Pow(ptinic.X - pontoestaca[0].X, 2) + Math.Pow(ptinic.Y - pontoestaca[0].Y, 2));
                                dist2 = Math.Sqrt(Math.Pow(ptinic.X - pontoestaca[pantolivre - 1].X, 2) + Math.Pow(ptinic.Y - pontoestaca[pantolivre - 1].Y, 2));
                                //Ver angulo aonde os pontos estão mais proximos
                                double ang1 = find_angle(pontosfinais[pontosfinais.Count - 2], pontoestaca[0], pontosfinais[pontosfinais.Count - 1]);
                                double ang2 = find_angle(pontosfinais[pontosfinais.Count-2], pontoestaca[pontoestaca.Count-1], pontosfinais[pontosfinais.Count - 1]);

                                //Desinverte linha livre se for preciso
                                if (ang1 < ang2 & dist2 < dist1 * 2)
                                {
                                    pontoestaca.Reverse();
                                }
                                pontos.AddRange(pontoestaca);

                                //Começa fazer o trevo

                                double estacaang2 = angpts(pontoestaca[pantolivre - 2], pontoestaca[pantolivre - 1]);
                                // The next pair is oriented from this line's far end.
                                ptinic = pontoestaca[pantolivre - 1];
                                // Both markers are erased only inside this branch.
                                if (raio > 0)
                                {
                                    ObjectId bal2 = CriaEstaca(PolarPoints(pontoestaca[pantolivre - 1], estacaang2 + Math.PI / 2, raio * 2), PolarPoints(pontoestaca[pantolivre - 1], estacaang2 - Math.PI / 2, raio * 2), Autodesk.AutoCAD.Colors.Color.FromRgb(0, 255, 0));
                                    Polyline balizador2 = tr.GetObject(bal2, OpenMode.ForWrite) as Polyline;

                                    bool interseccao = false;
                                    bool interseccao2 = false;
                                    //Vai ver se o poligono livre corta o balisador
                                    Point3dCollection pnts = new Point3dCollection();
                                    poly2.IntersectWith(balizador, Autodesk.AutoCAD.DatabaseServices.Intersect.OnBothOperands, pnts, IntPtr.Zero, IntPtr.Zero);
                                    if (pnts.Count > 0)
                                    {
                                        interseccao = true;
                                    }
                                    //Vai ver se o balisador que acabou de criar corta o outro poligono
                                    Point3dCollection pnts2 = new Point3dCollection();
                                    poly.IntersectWith(balizador2, Autodesk.AutoCAD.DatabaseServices.Intersect.OnBothOperands, pnts2, IntPtr.Zero, IntPtr.Zero);
                                    if (pnts2.Count > 0)
                                    {
                                        interseccao2 = true;
                                    }

                                    //Caso haja uma interseção ele não pode interceptar outras coisas e vai cortar as listas ate a interseção
                                    Point3dCollection pnts5 = new Point3dCollection();
                                    Point3dCollection pnts4 = new Point3dCollection();
                                    // If each line crosses the other's end marker, or neither
                                    // does, the ends are taken as aligned and a turning path is
                                    // built. If only one crosses, the pair is reported as
                                    // misaligned and the other line is extended to the marker
                                    // instead.
                                    if (interseccao == interseccao2)
                                    {
                                        //Projeta uma poligonal para conseguir ligar o giro
                                        double dist11 = Math.Sqrt(Math.Pow(pontoestaca[pantolivre - 1].X - pontosfinais[pontotam - 1].X, 2) + Math.Pow(pontoestaca[pantolivre - 1].Y - pontosfinais[pontotam - 1].Y, 2));
                                        Point2d pv11 = new Point2d();
                                        Point2d centropto = new Point2d((pontoestaca[pantolivre - 1].X + pontosfinais[pontotam - 1].X) / 2, (pontoestaca[pantolivre - 1].Y + pontosfinais[pontotam - 1].Y) / 2);
                                        double ang11 = angpts(pontosfinais[pontotam - 1], pontoestaca[pantolivre - 1]);
                                        // Ends closer than two radii cannot be joined by two
                                        // quarter-turns, so a three-arc loop is built.
                                        if (dist11 < (2 * raio))
                                        {
                                            double alturatri = c_htri(dist11, raio);
                                            pv11 = PolarPoints(centropto, estacaang, alturatri);
                                            // Each arc centre lies raio beyond its line end on the
                                            // line through both ends. For example, with ends 12
                                            // apart and raio 10, pv1 is 16 from the midpoint, 10
                                            // past the first end.
                                            Point2d pv1 = PolarPoints(centropto, ang11 + Math.PI, raio + dist11 / 2);
                                            Point2d pv2 = PolarPoints(centropto, ang11, raio + dist11 / 2);
                                            double dpv1 = angpts(pv1, pv11);
                                            Point2d pv3 = PolarPoints(pv1, dpv1, raio);
                                            double dpv2 = angpts(pv2, pv11);
                                            Point2d pv4 = PolarPoints(pv2, dpv2, raio);
                                            double angtri = find_angle(centropto, pv3, pv1);
                                            double angtri2 = find_angle(pv3, pv4, pv11);
                                            double angtri3 = find_angle(centropto, pv4, pv2);
                                            List<Point2d> pv5 = new List<Point2d>();
                                            pv5.Add(pontosfinais[pontotam - 1]);
                                            double dir11 = orientation(centropto, pv1, pv3);
                                            double dpv11 = 1;
                                            // Orientation code 2 flips the sweep direction; the
                                            // middle arc flips on code 1 instead.
                                            if (dir11 == 2)
                                            {
                                                dpv11 = -1;
                                            }
                                            double incpt = (angtri) / 5;
                                            double angpvf = angpts(pv1, centropto);
                                            for (int i = 0; i < 5; i++)
                                            {
                                                angpvf += incpt * dpv11;
                                                pv5.Add(PolarPoints(pv1, angpvf, raio));
                                            }
                                            // The middle arc is swept the long way round, through
                                            // the complement of the angle at pv11.
                                            angtri2 = (Math.PI*2) - angtri2;
                                            double dir112 = orientation(pv3, pv11, pv4);
                                            dpv11 = 1;
                                            if (dir112 == 1)
                                            {
                                                dpv11 = -1;
                                            }
                                            // The step is a fifteenth of the angle but only 14
                                            // points are added, so the last step is left to the
                                            // third arc's points.
                                            incpt = (angtri2) / 15;
                                            angpvf = angpts(pv11, pv3);
                                            for (int i = 0; i < 14; i++)
                                            {
                                                angpvf += incpt * dpv11;
                                                pv5.Add(PolarPoints(pv11, angpvf, raio));
                                            }
                                            double dir1123 = orientation(centropto, pv2, pv4);
                                            dpv11 = 1;
                                            if (dir1123 == 2)
                                            {
                                                dpv11 = -1;
                                            }
                                            incpt = (angtri3) / 5;
                                            angpvf = angpts(pv2, centropto);
                                            List<Point2d> pvs = new List<Point2d>();
                                            for (int i = 0; i < 5; i++)
                                            {
                                                angpvf += incpt * dpv11;
                                                pvs.Add(PolarPoints(pv2, angpvf, raio));
                                            }
                                            // The third arc is generated outward from pv2's side
                                            // and then reversed so the path runs toward the second
                                            // line's end.
                                            pvs.Reverse();
                                            pv5.AddRange(pvs);
                                            pv5.Add(pontoestaca[pantolivre - 1]);
                                            pontos.AddRange(pv5);
                                        }
                                        else
                                        {
                                            //Projetar a ponta da rua com um circulo até a rua que será girada
                                            Point2d pv1 = PolarPoints(pontosfinais[pontotam - 1], ang11, raio);
                                            Point2d pv2 = PolarPoints(pv1, estacaang, raio);
                                            Point2d pv4 = PolarPoints(pontoestaca[pantolivre - 1], ang11 + Math.PI, raio);
                                            Point2d pv5 = PolarPoints(pv4, estacaang, raio);
                                            List<Point2d> pv6 = new List<Point2d>();
                                            pv6.Add(pontosfinais[pontotam - 1]);
                                            double dir11 = orientation(pontosfinais[pontotam - 1], pv1, pv2);
                                            double dpv11 = 1;
                                            if (dir11 == 2)
                                            {
                                                dpv11 = -1;
                                            }
                                            double incpt = ((Math.PI/2)/5);
                                            double angpvf = angpts(pv1, pontosfinais[pontotam - 1]);
                                            for (int i = 0; i < 5; i++)
                                            {
                                                angpvf += incpt * dpv11;
                                                pv6.Add(PolarPoints(pv1, angpvf, raio));
                                            }

                                            //Conclui o segundo
                                            double dir112 = orientation(pontoestaca[pantolivre - 1], pv4, pv5);
                                            dpv11 = 1;
                                            if (dir112 == 2)
                                            {
                                                dpv11 = -1;
                                            }
                                            incpt = ((Math.PI / 2) / 5);
                                            angpvf = angpts(pv4, pontoestaca[pantolivre - 1]);
                                            List<Point2d> pvs = new List<Point2d>();
                                            for (int i = 0; i < 5; i++)
                                            {
                                                angpvf += incpt * dpv11;
                                                Point2d pv7 = PolarPoints(pv4, angpvf, raio);
                                                // Points equal to one already on the first arc are
                                                // dropped so the joined path has no repeated vertex.
                                                if (!pv6.Contains(pv7))
                                                {
                                                    pvs.Add(pv7);
                                                }
                                            }
                                            pvs.Reverse();
                                            pv6.AddRange(pvs);
                                            pv6.Add(pontoestaca[pantolivre-1]);
                                            pontos.AddRange(pv6);
                                        }
                                    }
                                    else if (interseccao == false)
                                    {
                                        double dist11 = Math.Sqrt(Math.Pow(pontoestaca[pantolivre-1].X - pnts2[0].X, 2) + Math.Pow(pontoestaca[pantolivre-1].Y - pnts2[0].Y, 2));
                                        // A blue marker joins the line end to the crossing so the
                                        // misalignment can be seen after the command.
                                        CriaEstaca(pontoestaca[pantolivre - 1], new Point2d(pnts2[0].X, pnts2[0].Y), Autodesk.AutoCAD.Colors.Color.FromRgb(0, 0, 255));
                                        MessageBox.Show($"Desalinhadas 2: " + $"{dist11:0.00}");
                                        // ExtendThis lets the intersection fall on the extension
                                        // of the second line. The found point is appended as its
                                        // new last vertex.
                                        poly2.IntersectWith(balizador, Intersect.ExtendThis, pnts5, IntPtr.Zero, IntPtr.Zero);
                                        if (pnts5.Count > 0)
                                        {
                                            poly2.AddVertexAt(pantolivre, new Point2d(pnts5[0].X, pnts5[0].Y), 0, 0, 0);
                                        }
                                    }
                                    else
                                    {
                                        double dist11 = Math.Sqrt(Math.Pow(pontosfinais[pontotam - 1].X - pnts[0].X, 2) + Math.Pow(pontosfinais[pontotam - 1].Y - pnts[0].Y, 2));
                                        CriaEstaca(pontosfinais[pontotam - 1], new Point2d(pnts[0].X, pnts[0].Y), Autodesk.AutoCAD.Colors.Color.FromRgb(0, 0, 255));
                                        MessageBox.Show($"Desalinhadas 1: " + $"{dist11:0.00}");
                                        // Same as the other branch, mirrored: the first line is
                                        // extended to the second line's marker.
                                        poly.IntersectWith(balizador2, Intersect.ExtendThis, pnts4, IntPtr.Zero, IntPtr.Zero);
                                        if (pnts4.Count > 0)
                                        {
                                            poly.AddVertexAt(pontotam, new Point2d(pnts4[0].X, pnts4[0].Y), 0, 0, 0);
                                        }
                                    }
                                    //Vai deletar os balisadores
                                    balizador.Erase();
                                    balizador2.Erase();
                                }
                            }
                            tr.Commit();
                        }
                        catch
                        {
                            tr.Abort();
                        }
                    }
                }
                // All collected points go to DesPoly in one call, after every pair's transaction
                // has ended.
                DesPoly(pontos);
            }
        }
        #endregion
        #region manobra manual
        [CommandMethod("mam")]
        public void manobras_manuais() 
        {
            // The modal dialog blocks the command until it is closed.
            using (MANOBRAS form = new MANOBRAS())
            {
                Application.ShowModalDialog(form);
            }
        }
        #endregion

        /// <summary>
        /// Chains the groups greedily from INICIO. Each step takes the group whose nearer end is
        /// closest to the current point, orients it to start there and continues from its last
        /// point. Every group must hold at least one point.
        /// </summary>
        public void desenha_manobra(List<List<Point3d>> GPTS, Point2d INICIO)
        {
            List<Point3d> pontosmanobra = new List<Point3d>();
            int totalgrupos = GPTS.Count;
            for (int i = 0; i < totalgrupos; i++)
            {
                //Procura o grupo de pontos mais proximo do ponto atual
                double menordist = double.MaxValue;
                List<Point3d> maisproximo = new List<Point3d>();
                int indiceproximo = 0;
                int indice = 0;
                foreach (List<Point3d> grupo in GPTS)
                {
                    Point2d primeiro = new Point2d(grupo[0].X, grupo[0].Y);
                    Point2d ultimo = new Point2d(grupo[grupo.Count - 1].X, grupo[grupo.Count - 1].Y);
                    double distprimeiro = INICIO.GetDistanceTo(primeiro);
                    double distultimo = INICIO.GetDistanceTo(ultimo);
                    // Groups are reversed in place during the scan, even ones later beaten by a
                    // closer group. The caller's lists therefore come back with changed order.
                    if (distprimeiro < menordist || distultimo < menordist)
                    {
                        // On a tie between the two ends the group keeps its order, and on a tie
                        // between groups the first found wins, since only strictly smaller
                        // distances replace the choice.
                        if (distprimeiro > distultimo)
                        {
                            grupo.Reverse();
                        }
                        maisproximo = grupo;
                        menordist = Math.Min(distprimeiro, distultimo);
                        indiceproximo = indice;
                    }
                    indice++;
                }
                INICIO = new Point2d(maisproximo[maisproximo.Count - 1].X, maisproximo[maisproximo.Count - 1].Y);
                pontosmanobra.AddRange(maisproximo);
                // GPTS is consumed: it is empty when the method returns.
                GPTS.RemoveAt(indiceproximo);
            }
            CriaPolilinhaLayer(pontosmanobra, 0, "0");
        }
    }
}
