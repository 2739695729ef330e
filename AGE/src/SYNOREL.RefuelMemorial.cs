using Microsoft.Office.Interop.Word;
using NetTopologySuite.Geometries;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Document = Microsoft.Office.Interop.Word.Document;


namespace AGE
{
    public partial class SYNOREL
    {
        public static List<Coordinate> AGE_CIRCLE(Coordinate C, double R, double E)
        {
            List<Coordinate> circ = new List<Coordinate>();
            // This is the angle of a chord of length E on a circle of radius R; it is then rounded
            // down to a whole number of steps per half turn. Example: R 10, E 2 gives about 0.199
            // rad, 15 steps per half turn, 0.209 rad each, 30 points.
            double ang = 2 * Math.Atan((E / 2) / R);
            //conversión del ángulo a una cantidad de puntos equidistantes
            double num = Math.Truncate(Math.PI / ang);
            //ajuste del ángulo en radianos
            ang = Math.PI / num;
            double ri = 0;

            for (int i = 0; i < (num * 2); i++)
            {
                // The angle grows before the first point is added, so the list starts one step
                // past angle zero and its last point lands on a full turn.
                ri = ri + ang;
                circ.Add(PolarPoints(C, ri, R));
            }
            return circ;
        }
        public static Coordinate AGE_POINTATDIST(List<Coordinate> COORDS, double DIST)
        //función que devuelve las coordenadas de un punto ubicado a determinada distancia 
        //a partir del arranque de la linea
        {
            // The result is (0,0) when there are fewer than two points or DIST is past the end;
            // a DIST equal to the full length returns the end point.
            Coordinate ret = new Coordinate(0, 0);
            if (COORDS.Count > 1)
            {
                // if there's more than one point then search...
                LineString l = new LineString(COORDS.ToArray());
                if (l.Length >= DIST)
                {
                    // test if the line is large enough to have defined point
                    double sum = 0;
                    for (int i = 1; i < COORDS.Count; i++)
                    {
                        // for each segment of the line
                        double d = COORDS[i - 1].Distance(COORDS[i]); // measure the segment lenght
                        if (sum + d >= DIST)
                        {
                            // test if the sum was reached
                            double a = angpts(COORDS[i - 1], COORDS[i]); // get the angle of the segment
                            ret = PolarPoint(COORDS[i - 1], a, DIST - sum); // get the point
                            break;
                        }
                        sum = sum + d;
                    }
                }
            }
            return ret;
        }
        public static double AGE_DISTATPOINT(List<Coordinate> COORDS, Coordinate PT)
        //função que retorna a distancia a partir do inicio da linha até um ponto
        {
            double ret = 0;
            if (COORDS.Count > 1)
            {

                // if there's more than one point ... 
                for (int i = 1; i < COORDS.Count; i++)
                {
                    // for each segment of the line
                    double d = COORDS[i - 1].Distance(COORDS[i]); // measure the segment lenght
                    double ang = angpts(COORDS[i - 1], COORDS[i]); // get the angle of the segment
                    // The two points form a 0.1-long probe across the segment through PT, so PT
                    // has to lie within 0.05 of the path to be found. If no segment is crossed,
                    // the full path length is returned.
                    Coordinate pt1 = PolarPoint(PT, ang + (Math.PI / 2), .05);// get the 1st perpendicular point
                    Coordinate pt2 = PolarPoint(PT, ang - (Math.PI / 2), .05);// get the 2nd perpendicular point
                                                                              // test if the line crosses the prependicular line

                    (bool intersect, Coordinate xy) = AGE_LINES_INTERSECTION(COORDS[i - 1], COORDS[i], pt1, pt2);
                    if (intersect == true)
                    {
                        // if intersects then
                        d = COORDS[i - 1].Distance(PT); // distance is calc'ed
                        ret = ret + d; // and sum
                        break; // exit the cycle

                    }
                    else
                    {
                        ret = ret + d;
                    }
                }
            }
            return ret;

        }

        public static List<Coordinate> AGE_REFUELPTS(List<List<Coordinate>> SEQCOORDS,
            List<List<Coordinate>> LIMITES,
            double DIS,
            double PCTMIN)
        {
            //função que determina os pontos de reabastecimento a partir das coordenadas dos 
            //segmentos provenientes do fechamento aleatório.
            //DIS é a distância dos pontos de reabastecimento em metros (parametro). OBS: Equidistante entre segmentos
            //PCTMIN  percentual mínimo de autonomia da máquina entre abastecimentos (parametro)

            List<Coordinate> ret = new List<Coordinate>();
            double vDIS = DIS;

            // Zero would make 100 / PCTMIN divide by zero below, so it is treated as 1 percent.
            if (PCTMIN == 0) PCTMIN = 1;
            for (int i = 0; i < SEQCOORDS.Count; i++)
            {
                if (SEQCOORDS[i].Count > 1)
                {
                    // if there's more than one point then search...
                    LineString LHEAD = new LineString(SEQCOORDS[i].ToArray());
                    List<REFUEL_CAND> lrefcand = new List<REFUEL_CAND>();
                    // verifica se limite cruza o segmento e os corta
                    if (LIMITES.Count > 0)
                    {
                        for (int j = 0; j < LIMITES.Count; j++)
                        {
                            // for each limit

                            LineString LLIM = new LineString(LIMITES[j].ToArray());
                            if (LHEAD.Intersects(LLIM))
                            {
                                // if rxists then intersection
                                Geometry ptres = LHEAD.Intersection(LLIM); // get the intx points
                                if (ptres != null)
                                {
                                    for (int k = 0; k < ptres.NumGeometries; k++)
                                    {
                                        // for each candidate point
                                        REFUEL_CAND rcand = new REFUEL_CAND();
                                        rcand.POINT = ptres.GetGeometryN(k).Coordinate;
                                        rcand.DIST = AGE_DISTATPOINT(SEQCOORDS[i], ptres.GetGeometryN(k).Coordinate);
                                        lrefcand.Add(rcand);
                                    }

                                }
                            }
                        }
                    }


                    double dtot = LHEAD.Length;
                    double dist = 0;
                    //implementação das distâncias relativas
                    double distback = -1;
                    bool exitwhile = false;
                    while (exitwhile == false)

                    {

                        //enquanto nao saturar 
                        try
                        {
                            // Stops the loop when the same target comes round twice, which happens
                            // when dist does not move; that pass still runs once more before the
                            // loop ends.
                            if (distback == dist + vDIS)
                                exitwhile = true;
                            distback = dist + vDIS;
                            if (dtot >= dist + vDIS)
                            {
                                //para cada trecho de uma certa distancia
                                Coordinate pt = AGE_POINTATDIST(SEQCOORDS[i], dist + vDIS);
                                //verificar se tem algum ponto na lista
                                bool contained = false;
                                for (int j = 0; j < lrefcand.Count; j++)
                                {
                                    if (lrefcand[j].DIST > dist && lrefcand[j].DIST < (dist + vDIS))
                                    {
                                        //if it's behind de distance limit
                                        if ((lrefcand[j].DIST * (100 / PCTMIN)) > (dist + vDIS))
                                        {
                                            //and it's a valid refueling point
                                            //the candidate is correct
                                            contained = true;
                                            pt = lrefcand[j].POINT;
                                            // The next target is measured from the crossing, so a
                                            // boundary stop shifts all later stops back along the
                                            // path.
                                            dist = lrefcand[j].DIST;
                                            ret.Add(pt);
                                            break;
                                        }
                                    }
                                }
                                if (contained == false)
                                {
                                    //if not contained
                                    //add the point and increment dist
                                    ret.Add(pt);
                                    dist = dist + vDIS;
                                }
                                //redefine vdist
                                vDIS = DIS;
                            }
                            else
                            {
                                //recalc distances
                                vDIS = vDIS - ((dtot - dist));
                                exitwhile = true;
                            }
                        }
                        catch
                        {
                            exitwhile = true;
                        }
                    } // end while
                } // end for
            }
            //retorna lista das coordenadas dos pontos de reabastecimento
            return ret;
        }
        public static void AGE_MEMORIAL(List<List<string>> TSEGS, List<Coordinate> VERTICES, string TEMPLATE)
        {
            //função de exportação do memorial descritivo para Word
            //TSEGS, VERTICES - segmentos de traco em tabela e array de vertices
            //template passado como parrâmetro, para permitir personalização 


            string txtsegs = "";
            List<List<string>> gabarito = new List<List<string>>();
            foreach (var seg in TSEGS)
            {
                //para cada segmento de traço concatena a frase
                string v1 = seg[0].Split('-')[0].Trim();
                string v2 = seg[0].Split('-')[1].Trim();
                string dist = seg.Last();
                string dir = seg[1];
                // Each text ends with @VERTICES so the next replacement fills the placeholder this
                // one leaves; replacements must run in list order.
                txtsegs = dist + " e " + dir + " m até o vértice " + v2 + "; @VERTICES";
                gabarito.Add(new List<string>() { "@VERTICES", txtsegs });

            }

            // The empty replacement removes the last leftover placeholder.
            gabarito.Add(new List<string>() { "@VERTICES", "" });

            // A LinearRing must be closed, so the first vertex is appended to the caller's list
            // when the ends differ.
            if (VERTICES.First().Distance(VERTICES.Last()) > 0.000001) VERTICES.Add(VERTICES.First()); // ajuste de poligono fechado
            double areaha = 0;
            double perim = 0;

            LinearRing ppoli = new LinearRing(VERTICES.ToArray());
            Polygon poli = new Polygon(ppoli);

            if (poli != null)
            {
                // Square units are divided by 10000, which gives hectares when the coordinates are
                // in metres.
                areaha = poli.Area / 10000;
                perim = poli.Length;

                gabarito.Add(new List<string>() { "@AREAHA", areaha.ToString("0.00") });
                gabarito.Add(new List<string>() { "@PERIM", perim.ToString("0.00") });

                if (File.Exists(@"C:\teltano\agrocad\config\" + TEMPLATE))
                {
                    //Open the Template
                    String randomFileName = $"{Guid.NewGuid()}.docx";
                    // The template is copied under a new GUID name so replacements never touch the
                    // template in the config folder.
                    File.Copy(@"C:\teltano\agrocad\config\" + TEMPLATE, Path.GetTempPath() + randomFileName);
                    if (File.Exists(Path.GetTempPath() + randomFileName))
                    {
                        Microsoft.Office.Interop.Word.Application wordApp = new Microsoft.Office.Interop.Word.Application();
                        Document wordDoc;
                        try
                        {
                            wordDoc = wordApp.Documents.Open(Path.GetTempPath() + randomFileName);
                            // abre o modelo de arquivo em DOCX e substitui os campos
                            foreach (var gabv in gabarito)
                            {
                                //lista os segmentos de traço no word

                                FindAndReplace(wordApp, gabv[0], gabv[1]);
                            }
                            SaveFileDialog sfDialog = new SaveFileDialog();
                            sfDialog.Filter = "DOCX Files (*.DOCX)|*.DOCX";
                            sfDialog.FilterIndex = 2;
                            sfDialog.RestoreDirectory = true;
                            sfDialog.InitialDirectory = @"c:\teltano\agrocad\data\";
                            sfDialog.RestoreDirectory = true;
                            if (sfDialog.ShowDialog() == DialogResult.OK)
                            {
                                wordDoc.SaveAs(sfDialog.FileName);
                            }
                            //Close the Word application
                            wordApp.Quit(WdSaveOptions.wdDoNotSaveChanges);
                        }
                        catch
                        // se der algum erro cancel tudo
                        {
                            wordApp.Quit(WdSaveOptions.wdDoNotSaveChanges);
                        }
                        finally
                        {
                            File.Delete(Path.GetTempPath() + randomFileName);
                        }
                    }
                }
            }

        }

        public static (List<List<Coordinate>> lord, List<Coordinate> body) AGE_REORDER_SEGMENTS(List<List<Coordinate>> LLCOORDS, Coordinate PINI)
        {
            var lord = new List<List<Coordinate>>(); // lista dos segmentos ordenados
            var body = new List<Coordinate>(); // somatório das coordenadas do corpo
            List<Coordinate> lhead = LLCOORDS.First(); // pega o primeiro como cabeça
            // The caller's list is reversed in place so the head starts at the end nearest PINI.
            if (lhead.First().Distance(PINI) > lhead.Last().Distance(PINI)) lhead.Reverse(); // orienta o traço conforme distancia da coordenada inicial
            lord.Add(lhead);
            body.AddRange(lhead); // guarda o traço no somatório
            PINI = lhead.Last(); // the node is the freshest junction 
            int counter = 1; // contador de "ojetos na tela do while"
            while (counter <= LLCOORDS.Count)
            {
                counter++;
            }

            return (lord, body);

        }
        public static List<Coordinate> AGE_GET_SHORTEST_SEGMENT(List<Coordinate> LHEAD, List<Coordinate> LIN1, List<Coordinate> LIN2)
        {
            //checar se LHEAD é fechado, se não for fechar
            //partindo do ultimo ponto de LHEAD, checar qual a menor distancia entre o ponto final de Lins 1 ou 2 contornando lhead
            List<Coordinate> ret;
            // Closes the caller's LHEAD in place so the difference below splits a ring into arcs.
            if (LHEAD.First().Distance(LHEAD.Last()) > 0.01) LHEAD.Add(LHEAD.First());
            Point ptin1 = new Point(LIN1.Last().X, LIN1.Last().Y);
            Point ptin2i = new Point(LIN2.First());
            Point ptin2e = new Point(LIN2.Last());

            LineString tmplhead = new LineString(LHEAD.ToArray());
            // The 0.05 buffers cut the ring at LIN1's end and at both ends of LIN2, leaving the
            // arcs between those points.
            Geometry bounpti1 = ptin1.Buffer(.05);
            Geometry bounpti2i = ptin2i.Buffer(.05);
            Geometry bounpti2e = ptin2e.Buffer(.05);
            List<Coordinate> SHORTEST = new List<Coordinate>();
            List<Coordinate> SRCHOR1 = new List<Coordinate>();
            List<Coordinate> SRCHOR2i = new List<Coordinate>();
            if (bounpti1 != null)
            {
                // moves the line away from points


                Geometry remaned = tmplhead.Difference(bounpti1);
                
                if (remaned != null)


                {
                    double minpath1 = double.MaxValue;
                    Geometry infr1 = remaned.Difference(bounpti2i);
                    if (infr1 != null)
                    {

                        List<List<Coordinate>> lcoords = new List<List<Coordinate>>();
                        for (int i = 0; i < infr1.NumGeometries; i++) lcoords.Add(infr1.GetGeometryN(i).Coordinates.ToList());
                        lcoords = AGE_CONNECT(lcoords, .001, Math.PI / 2);

                        foreach (List<Coordinate> lin in lcoords)
                        {
                            LineString ryi = new LineString(lin.ToArray());
                            if (ryi.Length < minpath1)
                            {
                                minpath1 = ryi.Length;
                                SRCHOR1 = lin;
                            }
                        }
                    }
                    double minpath2 = double.MaxValue;
                    Geometry infr2 = remaned.Difference(bounpti2e);
                    if (infr2 != null)
                    {

                        List<List<Coordinate>> lcoords = new List<List<Coordinate>>();
                        for (int i = 0; i < infr2.NumGeometries; i++) lcoords.Add(infr2.GetGeometryN(i).Coordinates.ToList());
                        lcoords = AGE_CONNECT(lcoords, .001, Math.PI / 2);

                        foreach (List<Coordinate> lin in lcoords)
                        {
                            LineString ryi = new LineString(lin.ToArray());
                            if (ryi.Length < minpath2)
                            {
                                minpath2 = ryi.Length;
                                SRCHOR2i = lin;
                            }
                        }
                    }
                    // When the two lengths are equal, the piece cut at LIN2's end is chosen.
                    if (minpath1 < minpath2)
                    {
                        SHORTEST = SRCHOR1;
                    }
                    else
                    {
                        SHORTEST = SRCHOR2i;
                    }
                }
            }
            // Orients the result so it starts at the end nearest the last point of LIN1.
            if (SHORTEST.First().Distance(LIN1.Last()) > SHORTEST.Last().Distance(LIN1.Last()))SHORTEST.Reverse();
            ret = SHORTEST;
            return ret;

        }
    }
}
