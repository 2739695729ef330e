namespace AGE
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using NetTopologySuite.Geometries;
    using Teltano.FieldData;
    using Newtonsoft.Json;
    using System.Drawing.Imaging;
    using static System.Windows.Forms.VisualStyles.VisualStyleElement.TrackBar;
    using NetTopologySuite.IO;
    using System.Drawing.Text;
    using System.Windows.Forms;
    using Teltano.Licensing;
    using NetTopologySuite.Triangulate;
    using NetTopologySuite.Operation.Union;
    using NetTopologySuite.Algorithm;
    using NetTopologySuite.LinearReferencing;
    using Point = NetTopologySuite.Geometries.Point;

    public partial class SYNOREL
    {
        /// <summary>
        /// Gera as linhas deslocadas pelo raio de giro para o início, o fim e o trecho central da curva
        /// </summary>
        /// <param name="CURVE"></param>
        /// <param name="CURVE_ORI"></param>
        /// <param name="COORDSH"></param>
        /// <param name="RGiro"></param>
        /// <returns></returns>
        public static List<List<Coordinate>> AGE_FILLET3(List<Coordinate> CURVE, List<Coordinate> CURVE_ORI, List<Coordinate> COORDSH, double RGiro)
        {

            List<List<Coordinate>> resposta = new List<List<Coordinate>>();

            List<Coordinate> COORD1 = new List<Coordinate>();
            List<Coordinate> COORD2 = new List<Coordinate>();
            List<Coordinate> COORD3 = new List<Coordinate>();

            // Start is the first segment and end is the last segment. The middle keeps every point
            // except the first and the last, so CURVE needs at least three points.
            COORD1 = CURVE.GetRange(0, 2);
            COORD2 = CURVE.GetRange(1, CURVE.Count - 2);
            COORD3 = CURVE.GetRange(CURVE.Count - 2, 2);

            var COORPROL1 = AE_ESTENDE_CURVA2(COORD1, 1000, true, true);
            var COORPROL2 = AE_ESTENDE_CURVA2(COORD3, 1000, true, true);
            var COORPROL3 = AE_ESTENDE_CURVA2(COORD2, 1000, true, true);

            var CO1l = new LineString(AgkOffset(COORD1, RGiro, false).ToArray());
            var CO1r = new LineString(AgkOffset(COORD1, -RGiro, false).ToArray());

            var CO2l = new LineString(AgkOffset(COORD3, RGiro, false).ToArray());
            var CO2r = new LineString(AgkOffset(COORD3, -RGiro, false).ToArray());

            var CO3l = new LineString(AgkOffset(COORD2, RGiro, false).ToArray());
            var CO3r = new LineString(AgkOffset(COORD2, -RGiro, false).ToArray());

            // Order is start, end, then middle. Each appears as the positive RGiro offset followed
            // by the negative one.
            List<LineString> lLS = new List<LineString>() { CO1l, CO1r, CO2l, CO2r, CO3l, CO3r };

            foreach (var item in lLS)
            {
                resposta.Add(item.Coordinates.ToList());
            }

            return resposta;
        }

        public static int AGE_ORIENTATION(Coordinate p1, Coordinate p2, Coordinate p3)
        {
            // This is the sign of the cross product of the two successive edges. For (0,0), (1,0),
            // (1,1) the value is 0*0 - 1*1 = -1, giving 2.
            double val = (p2.Y - p1.Y) * (p3.X - p2.X) - (p2.X - p1.X) * (p3.Y - p2.Y);
            if (val == 0) return 0; // colinear

            return (val > 0) ? 1 : 2; // clock or counterclock wise
        }

        /// <summary>
        /// Calcula o ponto de rótulo de um polígono e a sua área
        /// </summary>
        /// <param name="LCOORDS"></param>
        /// <returns></returns>
        public static (Coordinate, double) AGE_LABEL_AREA(List<Coordinate> LCOORDS)
        {
            Coordinate COORDREF = new Coordinate(0, 0);
            double DIST = 0;
            try
            {
                // The caller's list is closed in place when its ends differ.
                if (LCOORDS.Last().Distance(LCOORDS[0]) > 0) LCOORDS.Add(LCOORDS[0]);
                LinearRing LR = new LinearRing(LCOORDS.ToArray());
                Polygon POL = new Polygon(LR);
                Point CENTROIDE = POL.Centroid;
                List<Coordinate> LCOORDS1 = new List<Coordinate>();
                LCOORDS1.Add(PolarPoint(CENTROIDE.Coordinate, 0, 10000));
                LCOORDS1.Add(PolarPoint(CENTROIDE.Coordinate, 0, -10000));
                LineString LSLINE = new LineString(LCOORDS1.ToArray());

                if (POL.Intersects(LSLINE))
                {
                    var TEMP2 = POL.Intersection(LSLINE);
                    if (TEMP2 != null)
                    {
                        Coordinate NP1 = TEMP2.GetGeometryN(0).Coordinates[0];
                        Coordinate NP2 = TEMP2.GetGeometryN(0).Coordinates[1];
                        double XC = (NP1.X + NP2.X) / 2;
                        double YC = (NP1.Y + NP2.Y) / 2;
                        COORDREF = new Coordinate(XC, YC);
                        // Area is set only when a label point was found. Otherwise, or on any
                        // exception such as too few points, the result is the origin and 0.
                        DIST = POL.Area;
                    }
                }

            }
            catch { }
            return (COORDREF, DIST);
        }
        /// <summary>
        /// Calcula as áreas especiais
        /// </summary>
        /// <param name="LPLA"></param>
        /// <param name="LVEI"></param>
        /// <param name="ESPLAN"></param>
        /// <param name="ESPNEU"></param>
        /// <param name="LEIXO"></param>
        /// <returns></returns>
        public static (List<List<Coordinate>>, List<List<Coordinate>>, List<List<Coordinate>>, List<List<Coordinate>>, double, double, double, double) AGE_TRAMPLING(List<List<Coordinate>> LPLA, List<List<Coordinate>> LVEI, double ESPLAN, double ESPNEU, double LEIXO)
        {
            List<List<Coordinate>> AREAUTIL = new List<List<Coordinate>>();
            List<List<Coordinate>> AMTRAF = new List<List<Coordinate>>();
            List<List<Coordinate>> AMUNITR = new List<List<Coordinate>>();
            List<List<Coordinate>> AMUNITP = new List<List<Coordinate>>();

            double AREUT = 0;
            double AREAT = 0;
            double AREAU = 0;
            double AREAP = 0;
            List<Geometry> vias = new List<Geometry>();
            List<Geometry> rede = new List<Geometry>();
            // Inputs are full widths and are halved here into buffer and offset radii.
            ESPLAN = ESPLAN / 2;
            ESPNEU = ESPNEU / 2;
            LEIXO = LEIXO / 2;

            //Rede nova de estradas
            List<LineString> vias2 = new List<LineString>();
            for (int i = 0; i < LVEI.Count; i++)
            {
                // Each new road becomes two wheel tracks, each half the axle spacing from the road
                // line. Each track is then buffered by half the tire width.
                List<Coordinate> l1 = AgkOffset(LVEI[i], LEIXO, false);
                List<Coordinate> l2 = AgkOffset(LVEI[i], -LEIXO, false);
                var LLEFT = new LineString(l1.ToArray());
                var LRIGHT = new LineString(l2.ToArray());
                vias2.Add(LLEFT);
                vias2.Add(LRIGHT);
            }


            MultiLineString MLLPL = new MultiLineString(vias2.ToArray());
            Geometry PVEIB = MLLPL.Buffer(ESPNEU);
            // This list holds only the one buffered network, so the loop below runs once.
            rede = new List<Geometry>() { PVEIB };
            List<Geometry> lPoli1 = new List<Geometry>();
            List<Geometry> lPoli2 = new List<Geometry>();
            List<Geometry> lPoli3 = new List<Geometry>();
            List<Geometry> lPoli4 = new List<Geometry>();
            List<LineString> lLL = new List<LineString>();
            for (int i = 0; i < LPLA.Count; i++)
            {
                LineString LL = new LineString(LPLA[i].ToArray());
                lLL.Add(LL);
            }
            //Planejadas
            MultiLineString MLLPL2 = new MultiLineString(lLL.ToArray());
            // Planned lines are split into three bands of the half width. For ESPLAN = 12 the half
            // width is 6, so the bands run 0–2, 2–4 and 4–6 from the line. The last band is the
            // outer one.
            Geometry LPOL = MLLPL2.Buffer(ESPLAN / 3);
            Geometry LPOL2 = MLLPL2.Buffer(ESPLAN / 3 * 2).Difference(LPOL);
            Geometry LPOL3 = MLLPL2.Buffer(ESPLAN).Difference(MLLPL2.Buffer(ESPLAN / 3 * 2));
            Geometry LPOL4 = MLLPL2.Buffer(ESPLAN);

            for (int i = 0; i < LPOL4.NumGeometries; i++)
            {
                Geometry GTT = LPOL4.GetGeometryN(i);
                if (GTT.Area > 0)
                {
                    AREUT = AREUT + GTT.Area;
                    // Coordinates of a piece with holes come out as shell and hole vertices in one
                    // list.
                    AREAUTIL.Add(GTT.Coordinates.ToList());
                }
            }


            foreach (var tem2 in rede)
            {
                // If an overlay throws, the exception is passed on to the caller so that partial
                // band totals are not returned.
                try
                {
                    if (tem2.Intersects(LPOL4))
                    {
                        if (tem2.Intersects(LPOL3))
                        {
                            var ptemp = tem2.Intersection(LPOL3);
                            if (ptemp != null)
                            {
                                for (int i = 0; i < ptemp.NumGeometries; i++)
                                {
                                    var GTT = ptemp.GetGeometryN(i);
                                    // Intersections can include lines or points. Only pieces with
                                    // area are counted.
                                    if (GTT.Area > 0)
                                    {
                                        AREAT = AREAT + GTT.Area;
                                        AMTRAF.Add(GTT.Coordinates.ToList());
                                    }

                                }
                            }
                        }
                        if (tem2.Intersects(LPOL2))
                        {
                            var ptemp = tem2.Intersection(LPOL2);
                            if (ptemp != null)
                            {
                                for (int i = 0; i < ptemp.NumGeometries; i++)
                                {
                                    var GTT = ptemp.GetGeometryN(i);
                                    if (GTT.Area > 0)
                                    {
                                        AREAU = AREAU + GTT.Area;
                                        AMUNITR.Add(GTT.Coordinates.ToList());
                                    }

                                }
                            }
                        }
                        if (tem2.Intersects(LPOL))
                        {
                            var ptemp = tem2.Intersection(LPOL);
                            if (ptemp != null)
                            {
                                for (int i = 0; i < ptemp.NumGeometries; i++)
                                {
                                    var GTT = ptemp.GetGeometryN(i);
                                    if (GTT.Area > 0)
                                    {
                                        AREAP = AREAP + GTT.Area;
                                        AMUNITP.Add(GTT.Coordinates.ToList());
                                    }

                                }
                            }
                        }
                    }
                }
                catch { throw; }
            }
            // Outer, middle and inner band overlaps come first, then the full planned strip. The
            // four areas follow in the same order as their lists, with the full strip's area
            // first.
            return (AMTRAF, AMUNITR, AMUNITP, AREAUTIL, AREUT, AREAT, AREAU, AREAP);


        }

        /// <summary>
        /// Identifica os segmentos de estrada muito próximos entre si
        /// </summary>
        /// <param name="LPLA"></param>
        /// <param name="MAXDIS"></param>
        /// <returns></returns>
        public static List<List<Coordinate>> AGE_TOO_CLOSE(List<List<Coordinate>> LPLA, double MAXDIS)
        {
            List<List<Coordinate>> lRES = new List<List<Coordinate>>();
            List<LineString> LLS = new List<LineString>();
            List<Geometry> LPOL = new List<Geometry>();
            for (int i = 0; i < LPLA.Count; i++)
            {
                LineString LL1 = new LineString(LPLA[i].ToArray());
                // The radius is trimmed by 0.02, so lines must be closer than MAXDIS minus 0.02 to
                // be flagged. If MAXDIS is 0.02 or less, nothing is flagged.
                LPOL.Add(LL1.Buffer(MAXDIS - 0.02));
                LLS.Add(LL1);
            }
            for (int i = 0; i < LLS.Count; i++)
            {
                for (int j = 0; j < LPOL.Count; j++)
                {
                    // Every pair is tested both ways, so one close stretch is reported once for
                    // each of the two lines. Only the part of line i inside line j's buffer is
                    // reported.
                    if (i != j)
                    {

                        if (LPOL[j].Intersects(LLS[i]))
                        {
                            var TMPL = LPOL[j].Intersection(LLS[i]);
                            if (TMPL is not null)
                            {
                                if (TMPL.NumGeometries > 0)
                                {
                                    for (int k = 0; k < TMPL.NumGeometries; k++)
                                    {
                                        lRES.Add(TMPL.GetGeometryN(k).Coordinates.ToList());
                                    }

                                }
                            }

                        }
                    }
                }
            }
            return lRES;
        }
        /// <summary>
        /// Realiza a otimização de cobertura da área utilizando linhas paralelas em cada ângulo de 0 a 179 graus
        /// </summary>
        /// <param name="LLIM"></param>
        /// <param name="ESP"></param>
        /// <returns></returns>
        public static (List<List<double>>, List<List<List<Coordinate>>>) AGE_OPTIMIZE_LINES(List<Coordinate> LLIM, double ESP)
        {
            // The caller's list is closed in place when its ends are more than 0.0001 apart.
            if (LLIM.Last().Distance(LLIM.First()) > 0.0001) LLIM.Add(LLIM.First());
            List<List<double>> INFOS = new List<List<double>>();
            List<List<List<Coordinate>>> LOTLI = new List<List<List<Coordinate>>>();

            LinearRing LR = new LinearRing(LLIM.ToArray());
            Polygon POL = new Polygon(LR);
            var ENV = POL.Envelope;
            if (ENV is not null)
            {
                Coordinate CENTROIDE = ENV.Centroid.Coordinate;

                for (double i = 0; i < 180; i++)
                {
                    List<double> COMP_ACUM = new List<double> { };
                    double NLINES = 0;
                    double COMP_ACUMT = 0;
                    List<LineString> ListaDeLinhas = new List<LineString>();
                    // The loop works in whole degrees, converted here to radians. For example, i =
                    // 90 gives TETA = π/2.
                    double TETA = i / 180 * Math.PI;
                    // Each candidate line is 20000 long and centred on the envelope centre. Parts
                    // of the area farther than 10000 from that centre along the line are not
                    // reached.
                    Coordinate C1 = PolarPoint(CENTROIDE, TETA, 10000);
                    Coordinate C2 = PolarPoint(CENTROIDE, TETA, -10000);
                    Coordinate C3 = C1;
                    Coordinate C4 = C2;
                    bool Continua = true;
                    //adiciona do centro para cima
                    while (Continua)
                    {
                        LineString TEMPC = new LineString(new Coordinate[] { C3, C4 });
                        if (POL.Intersects(TEMPC))
                        {
                            ListaDeLinhas.Add(TEMPC);
                        }
                        else
                        {
                            Continua = false;
                        }
                        // Offsets step perpendicular to the line direction by ESP. The centre line
                        // is added before the first step.
                        C3 = PolarPoint(C3, TETA + 1.5707963267948966, ESP);
                        C4 = PolarPoint(C4, TETA + 1.5707963267948966, ESP);
                    }
                    C3 = C1;
                    C4 = C2;
                    Continua = true;
                    //adiciona do centro para baixo
                    while (Continua)
                    {

                        // This side steps before testing, so the centre line is not added twice.
                        C3 = PolarPoint(C3, TETA - 1.5707963267948966, ESP);
                        C4 = PolarPoint(C4, TETA - 1.5707963267948966, ESP);
                        LineString TEMPC = new LineString(new Coordinate[] { C3, C4 });
                        if (POL.Intersects(TEMPC))
                        {
                            ListaDeLinhas.Add(TEMPC);
                        }
                        else
                        {
                            Continua = false;
                        }
                    }
                    //gera multilinestring de linhas paralelas e interseciona com a area
                    MultiLineString MLL = new MultiLineString(ListaDeLinhas.ToArray());
                    List<List<Coordinate>> LDDLL = new List<List<Coordinate>>();
                    var TEMP = POL.Intersection(MLL);
                    if (TEMP is not null)
                    {
                        if (TEMP.NumGeometries > 0)
                        {
                            for (int t = 0; t < TEMP.NumGeometries; t++)
                            {
                                var GTT = TEMP.GetGeometryN(t);
                                LDDLL.Add(GTT.Coordinates.ToList());
                                COMP_ACUMT = COMP_ACUMT + GTT.Length;
                                // NLINES counts intersection pieces, not parallel lines. A line
                                // crossing a concave area twice counts as two.
                                NLINES++;
                            }
                        }
                    }
                    // Each entry holds the angle in degrees, the total length, the mean length and
                    // the piece count. With no pieces the mean is 0/0, which is NaN.
                    INFOS.Add(new List<double> { i, COMP_ACUMT, COMP_ACUMT / NLINES, NLINES });
                    LOTLI.Add(LDDLL);
                }
            }
            return (INFOS, LOTLI);
        }
        /// <summary>
        /// Função genérica de segmentação de uma linha
        /// </summary>
        /// <param name="P1"></param>
        /// <param name="P2"></param>
        /// <param name="MAXD"></param>
        /// <returns></returns>
        public static List<Coordinate> AGE_SUBDIVIDE(Coordinate P1, Coordinate P2, double MAXD)
        {
            List<Coordinate> resposta = new List<Coordinate>();
            double dist = P1.Distance(P2);
            // A segment no longer than MAXD is returned as its two endpoints unchanged.
            if (dist <= MAXD)
            {
                resposta = new List<Coordinate> { P1, P2 };
                return resposta;
            }
            // Number of parts is the ceiling of dist / MAXD. For dist = 25 and MAXD = 10, that is
            // 3 parts of 8.33, which gives 4 points. For dist = 20 there are 2 parts.
            double NPARTIDAS = Math.Truncate(dist / MAXD);
            if (NPARTIDAS * MAXD < dist) NPARTIDAS++;
            double DISTPARTIDAS = dist / NPARTIDAS;
            double ANG = angpts(P1, P2);
            Coordinate Xcoord = P1;
            // The last point is reached by stepping from P1, not copied from P2, so it can differ
            // from P2 by rounding.
            for (double i = 0; i <= NPARTIDAS; i++)
            {
                resposta.Add(Xcoord);
                Xcoord = PolarPoint(Xcoord, ANG, DISTPARTIDAS);
            }
            return resposta;
        }
        /// <summary>
        /// Calcula o comprimento que as estradas planejadas estão próimas da rede existente / nova e a parcela necessária para adequá-las
        /// </summary>
        /// <param name="LPRO"></param>
        /// <param name="LEXE"></param>
        /// <param name="MAXDES"></param>
        /// <returns></returns>
        public static (List<List<Coordinate>>, List<List<Coordinate>>, double, double) AGE_ADHERE(List<List<Coordinate>> LPRO, List<List<Coordinate>> LEXE, double MAXDES)
        {
            double TOTL = 0;
            double TOTL2 = 0;
            List<LineString> lPRO = new List<LineString>();
            foreach (var ite in LPRO)
            {
                LineString pro = new LineString(ite.ToArray());
                lPRO.Add(pro);
            }
            MultiLineString mPRO = new MultiLineString(lPRO.ToArray());
            Geometry gPRO = mPRO.Buffer(MAXDES);
            List<LineString> lEXE = new List<LineString>();
            foreach (var jte in LEXE)
            {
                LineString exe = new LineString(jte.ToArray());
                lEXE.Add(exe);
            }
            MultiLineString mEXE = new MultiLineString(lEXE.ToArray());
            // Existing roads are clipped by the buffer around the planned roads. TOTL is the
            // existing length within MAXDES of a planned road.
            Geometry gEXE = gPRO.Intersection(mEXE);
            List<List<Coordinate>> LRESPOS = new List<List<Coordinate>>();

            if (gEXE is not null)
            {
                for (int i = 0; i < gEXE.NumGeometries; i++)
                {

                    var GTT = gEXE.GetGeometryN(i);
                    TOTL = TOTL + GTT.Length;
                    LRESPOS.Add(GTT.Coordinates.ToList());
                }

            }
            // TOTL2 is the existing length farther than MAXDES from every planned road.
            var QA = mEXE.Difference(gPRO);
            List<List<Coordinate>> LRESNEG = new List<List<Coordinate>>();

            if (QA is not null)
            {
                for (int i = 0; i < QA.NumGeometries; i++)
                {

                    var GTT = QA.GetGeometryN(i);
                    TOTL2 = TOTL2 + GTT.Length;
                    LRESNEG.Add(GTT.Coordinates.ToList());
                }

            }
            // Results come back as close pieces, far pieces, close length, far length.
            return (LRESPOS, LRESNEG, TOTL, TOTL2);
        }
    }
}
