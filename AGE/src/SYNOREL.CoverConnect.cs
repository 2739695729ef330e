using System;
using System.Collections.Generic;
using Teltano.FieldData;
using System.Linq;
using NetTopologySuite.Geometries;
using System.Windows.Forms;
using NetTopologySuite.Operation.Buffer;
using Point = NetTopologySuite.Geometries.Point;

namespace AGE
{
    public partial class SYNOREL
    {

        /// <summary>
        /// Builds the area from a guide curve to the pass edge nearest PT, with SPC as the pass
        /// spacing. An open curve gives a strip ring, and a closed curve gives a buffered polygon's
        /// coordinates.
        /// </summary>
        public static List<Coordinate> AGE_COVER(List<Coordinate> CURVE, Coordinate PT, double SPC)
        {
            bool Fechada = false;

            // A curve whose ends are within 0.0001 is treated as closed. The closing point is
            // appended to the caller's list, not to a copy.
            if (CURVE.Last().Distance(CURVE.First()) < 0.0001)
            {
                CURVE.Add(CURVE.First());
                Fechada = true;
            }

            CURVE = AGE_MINIMIZE_VERTICES(CURVE);

            // Open curves are lengthened by 1000 at both ends so the offsets run far beyond the
            // original ends.
            if (!Fechada)
                CURVE = AE_ESTENDE_CURVA(CURVE, 1000, true, true);
            else
            {
                // Closes the ring again if the ends are apart after vertex reduction, as
                // LinearRing below requires.
                if (CURVE.Last().Distance(CURVE.First()) > 0.0001)
                    CURVE.Add(CURVE.First());
            }

            List<Coordinate> COORD_LINE = new List<Coordinate>();

            if (!Fechada)
            {
                // Any failure here leaves COORD_LINE empty, so the caller gets an empty list
                // instead of an exception.
                try
                {
                    LineString L1 = AGE_LINESTRING(CURVE);

                    Point PT1 = new Point(PT);
                    double Distances = L1.Distance(PT1);
                    LineString Buffer1 = AGE_LINESTRING(AgkOffset(CURVE, +0.1, false));
                    LineString Buffer2 = AGE_LINESTRING(AgkOffset(CURVE, -0.1, false));
                    double Desl = 1;
                    double Distancesbuffer1 = Buffer1.Distance(PT1);
                    double Distancesbuffer2 = Buffer2.Distance(PT1);
                    // The ±0.1 offsets only find which side PT lies on: Desl becomes -1 when PT is
                    // nearer the -0.1 offset.
                    if (Distancesbuffer1 > Distancesbuffer2)
                        Desl = -1;

                    // Rounds the point's distance to the middle of the pass band it falls in. With
                    // a distance of 7.3 and SPC 3 this gives 2*3 + 1.5 = 7.5.
                    Distances = Math.Truncate(Distances / SPC) * SPC + SPC / 2;
                    // The offset is Distances minus SPC/2 on the point's side, which is the band's
                    // near edge: 7.5 - 1.5 = 6 in the example above. A point inside the first band
                    // gives 0, and the strip collapses onto the curve.
                    List<Coordinate> Pontos1 = AgkOffset(CURVE, Distances * Desl - SPC / 2 * Desl, false);
                    // The two terms cancel to zero, so Pontos2 is the curve itself at offset zero.
                    // The strip then runs from the curve out to Pontos1.
                    List<Coordinate> Pontos2 = AgkOffset(CURVE, (SPC / 2 * (-Desl)) + (SPC / 2 * Desl), false);
                    // Whatever direction AgkOffset returns, Pontos1 is turned so it starts near
                    // the curve's far end. The curve out and the offset back then form one ring,
                    // which the final point closes.
                    if (CURVE[0].Distance(Pontos1[0]) < CURVE[0].Distance(Pontos1.Last()))
                        Pontos1.Reverse();

                    COORD_LINE.AddRange(Pontos2);
                    COORD_LINE.AddRange(Pontos1);
                    COORD_LINE.Add(Pontos2[0]);
                }
                catch (Exception e)
                {

                }
            }
            else
            {
                try
                {
                    LinearRing poly = new LinearRing(CURVE.ToArray());
                    Polygon polygon = new Polygon(poly);
                    LineString L1 = new LineString(CURVE.ToArray());
                    Point PT1 = new Point(PT);
                    double Distances = L1.Distance(PT1);
                    var Buffer1 = polygon.Buffer(0.1);
                    LineString Buffer11 = new LineString(Buffer1.Coordinates);
                    var Buffer2 = polygon.Buffer(-0.1);
                    LineString Buffer22 = new LineString(Buffer2.Coordinates);
                    double Desl = 1;
                    double Distancesbuffer1 = Buffer11.Distance(PT1);
                    double Distancesbuffer2 = Buffer22.Distance(PT1);
                    // Same side test for a closed curve. Desl becomes -1 when PT is nearer the
                    // inward 0.1 buffer, so the later buffer shrinks the polygon.
                    if (Distancesbuffer1 > Distancesbuffer2)
                        Desl = -1;

                    Distances = Math.Truncate(Distances / SPC) * SPC + SPC / 2;
                    // The buffer distance is the near edge of PT's band, for example 6 for a
                    // distance of 7.3 and SPC 3. A point inside the first band gives Buffer(0),
                    // the polygon itself. Only the coordinates are returned, so a result with
                    // holes or several parts comes back as one flat sequence.
                    var X = polygon.Buffer(Distances * Desl - SPC / 2 * Desl);
                    if (X != null)
                        COORD_LINE = X.Coordinates.ToList();

                }
                catch (Exception e)
                {

                }
            }

            return COORD_LINE;
        }

        /// <summary>
        /// Returns what remains of each field after removing earlier covered areas, limited to the
        /// cover polygon. All rings must be closed. A bad cover ring ends the call with an empty
        /// result. A bad field ring stops work on later fields but keeps what was already
        /// collected.
        /// </summary>
        public static List<List<Coordinate>> AGE_COVERED(List<List<Coordinate>> LFIELDS, List<Coordinate> COORDS_COVER, List<List<Coordinate>> LCOBERTURAS)
        {
            List<List<Coordinate>> POLYGONS = new List<List<Coordinate>>();

            try
            {
                LinearRing ring_cover = new LinearRing(COORDS_COVER.ToArray());

                Polygon polygon_cover = new Polygon(ring_cover);

                foreach(List<Coordinate> X in LFIELDS)
                {
                    LinearRing ring = new LinearRing(X.ToArray());

                    Geometry polygon = new Polygon(ring);

                    foreach(List<Coordinate> Y in LCOBERTURAS)
                    {
                        LinearRing coverered_ring = new LinearRing(Y.ToArray());
                       Polygon covered_polygon = new Polygon(coverered_ring);

                        try
                        {
                            if (covered_polygon.Intersects(polygon))
                                polygon = polygon.Difference(covered_polygon.Buffer(.1));
                        }
                        catch
                        {

                        }
                    }
                    try
                    {
                        // Buffer(0) rebuilds the cover polygon as a valid geometry before the
                        // intersection.
                        var SOBRAS = polygon.Intersection(polygon_cover.Buffer(0));
                        if (SOBRAS != null)
                        {
                            for (int i = 0; i < SOBRAS.NumGeometries; i++)
                            {
                                List<Coordinate> TEMP = new List<Coordinate>();
                                // A part with holes lists shell and hole points in one sequence
                                // here. Parts that are lines or points are added as coordinate
                                // lists too.
                                for (int j = 0; j < SOBRAS.GetGeometryN(i).Coordinates.Count(); j++)
                                {
                                    TEMP.Add(SOBRAS.GetGeometryN(i).Coordinates[j]);
                                }
                                if (TEMP.Count > 0)
                                    POLYGONS.Add(TEMP);
                            }
                        }
                    }
                    catch
                    {

                    }
                }

            }
            catch (Exception e)
            {

            }

            return POLYGONS;
        }

        public static List<List<Coordinate>> AGE_CROP_LINES(List<List<Coordinate>> LCURVES, List<List<Coordinate>> LBNDS, int NLINES, double SPC, bool ROUND)
        {
            // Parâmetros da função 

            BufferParameters bufferParameters = new BufferParameters() { IsSingleSided = true, EndCapStyle = EndCapStyle.Flat, JoinStyle = JoinStyle.Mitre };

            bool ColocarAproxPar = false;
            int NumDesDois = Convert.ToInt32(Math.Truncate((double)NLINES / 2)); // Vê quantas espiras cabem no NLines.
            if (NumDesDois * 2 == NLINES)
                ColocarAproxPar = true; // Verdadeiro quando NLines é múltiplo de 2.
            // Even NLINES gives offsets SPC/2, 3SPC/2, ... on each side with no centre line. Odd
            // NLINES gives the guide plus SPC, 2SPC, .... For example, NLINES 4 with SPC 3 gives
            // ±1.5 and ±4.5, and NLINES 5 gives the guide plus ±3 and ±6.
            double ValorAprox = 0;
            if (ColocarAproxPar)
                ValorAprox = SPC / 2;

            List<List<Coordinate>> LPTS = new List<List<Coordinate>>();
            List<List<Coordinate>> LPTSCROP = new List<List<Coordinate>>();

            for (int i = 0; i < LCURVES.Count; i++)
            {

                // Ends more than 0.1 apart mark an open guide; otherwise it is handled as a closed
                // ring.
                if (LCURVES[i][0].Distance(LCURVES[i].Last()) > .1)
                {
                    List<Coordinate> COORDS = AE_ESTENDE_CURVA(LCURVES[i], 0.05, true, true);

                    LineString LSTR1 = new LineString(COORDS.ToArray());

                    List<Coordinate> COORDS2 = COORDS;
                    // When boundaries are present, the guide is extended by a further 10 at each
                    // end so the offsets pass beyond them before clipping.
                    if (LBNDS.Count > 0)
                        COORDS2 = AE_ESTENDE_CURVA(COORDS2, 10, true, true);

                    // For odd NLINES the guide itself is one of the lines.
                    if (!ColocarAproxPar)
                        LPTS.Add(COORDS2);

                    LineString LSTR = new LineString(COORDS2.ToArray());

                    // This is a single-sided, flat-capped buffer: the sign of the distance picks
                    // the side. The resulting ring contains the guide as well as the offset line.
                    BufferOp bufOp = new BufferOp(LSTR, bufferParameters);

                    double DIST = SPC;

                    for (int j = 1; j <= NumDesDois; j++)
                    {
                        int desl = -1;
                        for (int k = 0; k <= 1; k++)
                        {
                            desl = desl * -1;

                            var geom = bufOp.GetResultGeometry(((j) * DIST - ValorAprox) * desl);

                            List<Coordinate> S = new List<Coordinate>();

                            if (geom != null)
                            {
                                for (int i2 = 0; i2 < geom.NumGeometries; i2++)
                                {
                                    S = new List<Coordinate>();
                                    // Points shared with the guide are dropped, leaving only the
                                    // offset side of the single-sided buffer.
                                    foreach (var X in geom.GetGeometryN(i2).Coordinates)
                                        if (!COORDS2.Contains(X))
                                            S.Add(X);

                                    // Tirar o encabeçamento na espira

                                    double Dist = Math.Sqrt(Math.Pow(S[0].X - S.Last().X, 2) + Math.Pow(S[0].Y - S.Last().Y, 2));
                                    // Ends closer than 0.25 mean the points wrap around the ring.
                                    // The longest leg is taken as the gap, and the list is rotated
                                    // to start just after it. For example, legs of 2, 40 and 3
                                    // between points 0..3 give the order 2, 3, 0, 1.
                                    if (Dist < .25)
                                    {
                                        double Dist2 = 0;
                                        int PosMaior = 0;
                                        for (int k2 = 1; k2 < S.Count; k2++)
                                        {
                                            Dist = Math.Sqrt(Math.Pow(S[k2].X - S[k2 - 1].X, 2) + Math.Pow(S[k2].Y - S[k2 - 1].Y, 2));
                                            if (Dist > Dist2)
                                            {
                                                Dist2 = Dist;
                                                PosMaior = k2 - 1;
                                            }
                                        }

                                        List<Coordinate> PTS1 = new List<Coordinate>();
                                        List<Coordinate> PTS2 = S.GetRange(0, PosMaior + 1);
                                        List<Coordinate> PTS3 = S.GetRange(PosMaior + 1, S.Count - (PosMaior + 1));
                                        PTS1.AddRange(PTS3);
                                        PTS1.AddRange(PTS2);

                                        S = PTS1;
                                    }

                                    if (S.Count > 0)
                                        LPTS.Add(S); // Lista de coordenadas individuais para cada espira gerada.
                                }
                            }
                            DIST = SPC;
                        }
                    }
                    // NOVO
                    if (LBNDS.Count > 0)
                    {
                        List<LineString> LSTR1S = new List<LineString>();
                        for (int j = 0; j < LPTS.Count; j++)
                        {
                            LSTR1S.Add(new LineString(LPTS[j].ToArray()));
                        }
                        // LPTS is emptied after each open guide that has boundaries, so lines are
                        // clipped only once.
                        LPTS = new List<List<Coordinate>>();

                        for (int j = 0; j < LBNDS.Count; j++)
                        {
                            Polygon P1 = new Polygon(new LinearRing(LBNDS[j].ToArray()));
                            // Only boundaries within 0.1 of the guide clip its lines; that guide
                            // is extended by just 0.05. Each piece of each intersection becomes
                            // its own line.
                            if (LSTR1.IsWithinDistance(P1, 0.1))
                                foreach (LineString L1 in LSTR1S)
                                {
                                    Geometry INTERS = P1.Intersection(L1);
                                    if (INTERS != null)
                                    {
                                        for (int K1 = 0; K1 < INTERS.NumGeometries; K1++)
                                        {
                                            List<Coordinate> PIECE = new List<Coordinate>();

                                            for (int K2 = 0; K2 < INTERS.GetGeometryN(K1).Coordinates.Count(); K2++)
                                            {
                                                PIECE.Add(INTERS.GetGeometryN(K1).Coordinates[K2]);
                                            }
                                            LPTSCROP.Add(PIECE);
                                        }
                                    }

                                }
                        }

                    }
                    else
                    {
                        LPTSCROP.AddRange(LPTS);
                        LPTS = new List<List<Coordinate>>();
                    }
                }
                else
                {
                    LineString LSTR1 = new LineString(LCURVES[i].ToArray());

                    BufferOp bufOp = new BufferOp(LSTR1, bufferParameters);

                    int asd = 1;
                    // Odd NLINES keeps the closed guide as it is.
                    if (Math.Truncate((double)NLINES / 2) * 2 < NLINES)
                    {
                        LPTSCROP.Add(LCURVES[i]);
                    }

                    double DIST = SPC;
                    for (int k = 0; k < 2; k++)
                    {
                        for (int j = 0; j < Math.Truncate((double)NLINES / 2); j++)
                        {
                            List<Coordinate> COORDS = new List<Coordinate>();
                            // Distance for ring j+1 on side asd. With NLINES 4 and SPC 3, the
                            // first side gets 1.5 and 4.5, then asd = -1 gives the other side.
                            Geometry PLUSGEOM1 = bufOp.GetResultGeometry(((j + 1) * DIST - ValorAprox) * asd);
                            for (int i2 = 0; i2 < PLUSGEOM1.NumGeometries; i2++)
                            {
                                COORDS = new List<Coordinate>();
                                for (int K1 = 0; K1 < PLUSGEOM1.GetGeometryN(i2).Coordinates.Count(); K1++)
                                    COORDS.Add(PLUSGEOM1.GetGeometryN(i2).Coordinates[K1]);
                                // The first point is repeated to close each part.
                                COORDS.Add(PLUSGEOM1.GetGeometryN(i2).Coordinates[0]);

                                List<Coordinate> S = new List<Coordinate>();
                                for (int K1 = 0; K1 < COORDS.Count(); K1++)
                                    if (!LCURVES[i].Contains(COORDS[K1]))
                                        S.Add(COORDS[K1]);

                                bool VAI = false;

                                // S is kept once when AGE_ALLOWED_LIMITS_SELECTED has any entry.
                                // When it is empty, no offset ring from a closed guide is
                                // returned.
                                foreach (List<Teltano.FieldData.Point> L1 in AGE_ALLOWED_LIMITS_SELECTED)
                                {
                                    VAI = true;

                                    if (VAI)
                                    {
                                        LPTSCROP.Add(S);
                                        break;
                                    }
                                }
                            }
                        }
                        asd = -1;
                    }
                }
            }

            return LPTSCROP;
        }

        /// <summary>
        /// Joins each line to the first later line with an end within MAXDIS that passes the angle
        /// test. End pairs are tried in the order start-start, start-end, end-start, end-end. Only
        /// the first pair within MAXDIS gets the angle test; if it fails, later pairs are not
        /// tried. Input lists are changed in place, and the partner is removed from LLPTS.
        /// </summary>
        public static List<List<Coordinate>> AGE_CONNECT_OLD(List<List<Coordinate>> LLPTS, double MAXDIS, double MINANG)
        {
            // The test compares π minus each angle against this value, so an angle passes when it
            // exceeds MINANG.
            double PIMinAngInRad = Math.PI - MINANG;

            List<List<Coordinate>> LLPTS2 = new List<List<Coordinate>>();


            List<List<Coordinate>> RES = new List<List<Coordinate>>();

            for (int i = 0; i < LLPTS.Count; i++)
            {
                List<Coordinate> LPTS = LLPTS[i];
                bool COLOCOU = false;
                for (int x = i + 1; x < LLPTS.Count; x++)
                {
                    List<Coordinate> LPTS1 = LLPTS[x];
                    if (LPTS != LPTS1)
                    {
                        List<Coordinate> PTS_T = new List<Coordinate>();

                        if (DistPts(LPTS[0], LPTS1[0]) <= MAXDIS)
                        {
                            if (Math.PI - included_angle(LPTS1[1], LPTS1[0], LPTS[0]) < PIMinAngInRad)
                            {
                                if (Math.PI - included_angle(LPTS[1], LPTS[0], LPTS1[0]) < PIMinAngInRad)
                                {
                                    LPTS1.Reverse();
                                    LPTS1.AddRange(LPTS);
                                    RES.Add(LPTS1);
                                    LLPTS.RemoveAt(x);
                                    COLOCOU = true;
                                    break;
                                }
                            }
                        }
                        else
                        {
                            if (DistPts(LPTS[0], LPTS1.Last()) <= MAXDIS)
                            {
                                if (Math.PI - included_angle(LPTS1[LPTS1.Count - 2], LPTS1.Last(), LPTS[0]) < PIMinAngInRad)
                                {
                                    if (Math.PI - included_angle(LPTS[1], LPTS[0], LPTS1.Last()) < PIMinAngInRad)
                                    {

                                        LPTS1.AddRange(LPTS);
                                        RES.Add(LPTS1);
                                        LLPTS.RemoveAt(x);
                                        COLOCOU = true;
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                if (DistPts(LPTS.Last(), LPTS1[0]) <= MAXDIS)
                                {
                                    if (Math.PI - included_angle(LPTS1[1], LPTS1[0], LPTS.Last()) < PIMinAngInRad)
                                    {
                                        if (Math.PI - included_angle(LPTS[LPTS.Count - 2], LPTS.Last(), LPTS1[0]) < PIMinAngInRad)
                                        {
                                            LPTS.AddRange(LPTS1);
                                            RES.Add(LPTS);
                                            LLPTS.RemoveAt(x);
                                            COLOCOU = true;
                                            break;
                                        }
                                    }
                                }
                                else
                                {
                                    if (DistPts(LPTS.Last(), LPTS1.Last()) <= MAXDIS)
                                    {
                                        if (Math.PI - included_angle(LPTS1[LPTS1.Count - 2], LPTS1.Last(), LPTS.Last()) < PIMinAngInRad)
                                        {
                                            if (Math.PI - included_angle(LPTS[LPTS.Count - 2], LPTS.Last(), LPTS1.Last()) < PIMinAngInRad)
                                            {
                                                LPTS1.Reverse();
                                                LPTS.AddRange(LPTS1);
                                                RES.Add(LPTS);
                                                LLPTS.RemoveAt(x);
                                                COLOCOU = true;
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                if (!COLOCOU)
                    RES.Add(LPTS);
            }

            return RES;
        }

        /// <summary>
        /// Works in two passes. First pass: a line joins its best partner only when that partner's
        /// best is the line itself, and lines without a mutual match wait in LLPTS2. Second pass:
        /// each waiting line takes its best remaining partner without the mutual check. Lines with
        /// no partner in reach go to RES unchanged. Input lists are reversed and extended in place.
        /// </summary>
        public static List<List<Coordinate>> AGE_CONNECT(List<List<Coordinate>> LLPTS, double MAXDIS, double MINANG)
        {
            List<List<Coordinate>> LLPTS2 = new List<List<Coordinate>>();
            List<List<Coordinate>> RES = new List<List<Coordinate>>();
            List<int> Usadas = new List<int>();

            for (int i = 0; i < LLPTS.Count; i++)
            {
                if (!Usadas.Contains(i))
                {
                    List<int> myRES = AGE_BEST_CONNECTION(i, LLPTS, Usadas, MAXDIS, MINANG); // Dados da melhor ligação.

                    if (myRES[0] >= 0)
                    {
                        List<int> myRES2 = AGE_BEST_CONNECTION(myRES[0], LLPTS, Usadas, MAXDIS, MINANG);
                        if (myRES2[0] == i)
                        {
                            Usadas.Add(i);
                            Usadas.Add(myRES[0]);
                            LLPTS2.Remove(LLPTS[myRES[0]]);

                            List<Coordinate> LPTS1 = LLPTS[i];
                            List<Coordinate> LPTS2 = LLPTS[myRES[0]];

                            // These are the codes from AGE_BEST_CONNECTION. Code 1 (start-start)
                            // reverses the first line, 2 (start to the other's end) reverses both,
                            // 3 (end-start) joins as is, and 4 (end-end) reverses the second. The
                            // result always runs from the first line's far end into the second.
                            if (myRES[1] == 1)
                            {
                                LPTS1.Reverse();
                            }
                            else if (myRES[1] == 2)
                            {

                                LPTS1.Reverse();
                                LPTS2.Reverse();
                            }
                            else if (myRES[1] == 4)
                            {
                                LPTS2.Reverse();
                            }

                            LPTS1.AddRange(LPTS2);
                            RES.Add(LPTS1);

                        }
                        else
                        {
                            LLPTS2.Add(LLPTS[i]);

                        }
                    }
                    else
                    {
                        /*Não encontrou*/
                        RES.Add(LLPTS[i]);
                    }

                }
            }

            Usadas = new List<int>();
            // Indices in the second pass refer to LLPTS2, so Usadas starts over.
            LLPTS = LLPTS2;
            for (int i = 0; i < LLPTS.Count; i++)
            {
                if (!Usadas.Contains(i))
                {
                    List<int> myRES = AGE_BEST_CONNECTION(i, LLPTS, Usadas, MAXDIS, MINANG); // Dados da melhor ligação.
                    if (myRES[0] >= 0)
                    {
                        Usadas.Add(i);
                        Usadas.Add(myRES[0]);
                        List<Coordinate> LPTS1 = LLPTS[i];
                        List<Coordinate> LPTS2 = LLPTS[myRES[0]];

                        if (myRES[1] == 1)
                        {
                            LPTS1.Reverse();
                        }
                        else if (myRES[1] == 2)
                        {
                            LPTS1.Reverse();
                            LPTS2.Reverse();
                        }
                        else if (myRES[1] == 4)
                        {
                            LPTS2.Reverse();
                        }

                        LPTS1.AddRange(LPTS2);
                        RES.Add(LPTS1);
                    }
                    else
                    {
                        RES.Add(LLPTS[i]);
                    }
                }
            }

            return RES;
        }

        /// <summary>
        /// Returns {partner index, end code} for the partner with the largest sum of the two angles
        /// at the joined ends, or {-1, -1} if none qualifies. Each end pair must be within MAXDIS,
        /// and both angles must be at least MINANG. Every line needs two or more points. Codes: 1
        /// start-start, 2 this start to the other's end, 3 this end to the other's start, 4
        /// end-end.
        /// </summary>
        public static List<int> AGE_BEST_CONNECTION(int i, List<List<Coordinate>> LLPTS, List<int> USADAS, double MAXDIS, double MINANG)
        {
            List<int> RES = new List<int> { -1, -1 };

            Coordinate PinicioX = LLPTS[i][0];
            Coordinate PinicioX1 = LLPTS[i][1];

            Coordinate PfinalX = LLPTS[i][LLPTS[i].Count - 1];
            Coordinate PfinalX1 = LLPTS[i][LLPTS[i].Count - 2];
            double BestAng = 0;

            int Best_pY = -1;
            int Best_posY = -1;

            for (int y = 0; y < LLPTS.Count; y++)
            {

                if (!USADAS.Contains(y))
                {
                    if (i != y)
                    {
                        Coordinate PinicioY = LLPTS[y][0];
                        Coordinate PinicioY1 = LLPTS[y][1];

                        Coordinate PfinalY = LLPTS[y][LLPTS[y].Count - 1];
                        Coordinate PfinalY1 = LLPTS[y][LLPTS[y].Count - 2];

                        if (PinicioX.Distance(PinicioY) <= MAXDIS)
                        {
                            double ANGTEMP = included_angle(PinicioX1, PinicioX, PinicioY);
                            double ANGTEMP1 = included_angle(PinicioY1, PinicioY, PinicioX);

                            if ((ANGTEMP >= MINANG) && (ANGTEMP1 >= MINANG))
                            {
                                double ANGTotal = ANGTEMP + ANGTEMP1;
                                // With >=, later candidates and later codes win ties, and any
                                // accepted pair beats the starting 0.
                                if (ANGTotal >= BestAng)
                                {
                                    BestAng = ANGTotal;
                                    RES = new List<int> { y, 1 };
                                    Best_pY = y;
                                    Best_posY = 1;
                                }
                            }
                        }

                        if (PinicioX.Distance(PfinalY) <= MAXDIS)
                        {
                            double ANGTEMP = included_angle(PinicioX1, PinicioX, PfinalY);
                            double ANGTEMP1 = included_angle(PfinalY1, PfinalY, PinicioX);

                            if ((ANGTEMP >= MINANG) && (ANGTEMP1 >= MINANG))
                            {
                                double ANGTotal = ANGTEMP + ANGTEMP1;
                                if (ANGTotal >= BestAng)
                                {
                                    BestAng = ANGTotal;
                                    RES = new List<int> { y, 2 };
                                    Best_pY = y;
                                    Best_posY = 2;
                                }
                            }
                        }

                        if (PfinalX.Distance(PinicioY) <= MAXDIS)
                        {
                            double ANGTEMP = included_angle(PfinalX1, PfinalX, PinicioY);
                            double ANGTEMP1 = included_angle(PinicioY1, PinicioY, PfinalX);

                            if ((ANGTEMP >= MINANG) && (ANGTEMP1 >= MINANG))
                            {
                                double ANGTotal = ANGTEMP + ANGTEMP1;
                                if (ANGTotal >= BestAng)
                                {
                                    BestAng = ANGTotal;
                                    RES = new List<int> { y, 3 };
                                    Best_pY = y;
                                    Best_posY = 3;
                                }
                            }
                        }

                        if (PfinalX.Distance(PfinalY) <= MAXDIS)
                        {
                            double ANGTEMP = included_angle(PfinalX1, PfinalX, PfinalY);
                            double ANGTEMP1 = included_angle(PfinalY1, PfinalY, PfinalX);

                            if ((ANGTEMP >= MINANG) && (ANGTEMP1 >= MINANG))
                            {
                                double ANGTotal = ANGTEMP + ANGTEMP1;
                                if (ANGTotal >= BestAng)
                                {
                                    BestAng = ANGTotal;
                                    RES = new List<int> { y, 4 };
                                    Best_pY = y;
                                    Best_posY = 4;
                                }
                            }
                        }

                    }
                }
            }

            return RES;
        }
        #region Polygon
        /// <summary>
        /// Each list must be a closed ring, or the LinearRing constructor throws; nothing here
        /// catches it. Empty input returns null, not an empty MultiPolygon.
        /// </summary>
        public static MultiPolygon AGE_MPOLYGON(List<List<Coordinate>> COORDS)
        {
            List<Polygon> POLYGONS = new List<Polygon>();

            for (int i = 0; i < COORDS.Count; i++)
            {
                List<Coordinate> COORD = COORDS[i];

                LinearRing ring = new LinearRing(COORD.ToArray());

                Polygon POLY = new Polygon(ring);

                POLYGONS.Add(POLY);
            }

            if(POLYGONS.Count > 0)
            {
                MultiPolygon LC = new MultiPolygon(POLYGONS.ToArray());
                return LC;
            }
            return null;
        }
        #endregion
    }
}
