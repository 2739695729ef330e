using NetTopologySuite.Geometries;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace AGE
{
    public partial class SYNOREL
    {
        /// <summary>
        /// Returns (furrow pieces, crop-row pieces, every-STEPREF flag per furrow, side sign,
        /// covered-area flag per furrow). The first, third and fifth lists stay index-aligned
        /// because they are only appended together.
        /// </summary>
        public static (List<List<Coordinate>>, List<List<Coordinate>>, List<bool>, int, List<bool>) AGE_FURROWS(List<List<Coordinate>> LFIELDS,List<List<Coordinate>> LCOBERTURAS, List<Coordinate> CURVE, Coordinate PT, double SPC, bool WITHCROP, double QTDCROP, double SPCCROP, int STEPREF, bool ROUND, double SPCCARR)
        {
            bool CLOSED = false;
            // Ends within 0.0001 of each other make the curve a closed ring. The exact first point
            // is appended so first equals last.
            if (CURVE.Last().Distance(CURVE.First()) < 0.0001)
            {
                CURVE.Add(CURVE.First());
                CLOSED = true;
            }

            CURVE = AGE_MINIMIZE_VERTICES(CURVE);

            if (!CLOSED)
            {
                CURVE = AE_ESTENDE_CURVA(CURVE, 1000, true, true);
            }
            else
            {
                // Re-close after minimizing, because LinearRing and Polygon below need first and
                // last equal.
                if (CURVE.Last().Distance(CURVE.First()) > 0.0001)
                {
                    CURVE.Add(CURVE.First());
                }
            }

            List<List<Coordinate>> LFURROWS = new List<List<Coordinate>>();
            List<List<Coordinate>> LCROPPED = new List<List<Coordinate>>();
            List<List<Coordinate>> LCROUND = new List<List<Coordinate>>();
            List<bool> LRETO = new List<bool>();
            List<bool> LECOLORAO = new List<bool>();


            int STATFURROW = 1;
            int QTDCARR = 0;

            // A zero or negative STEPREF becomes 1, so DivRem never divides by zero and every line
            // is flagged.
            if (!(STEPREF > 0))
            {
                STEPREF = 1;
            }

            bool ISCW = true;

            try
            {
                LineString LSBC = AGE_LINESTRING(CURVE);
                Point PTREF = new Point(PT);
                double DISREF = LSBC.Distance(PTREF);
                // Offsets 0.1 to either side; whichever lies nearer PT fixes the side the furrows
                // repeat toward.
                LineString LSCURVEREFEXT = AGE_LINESTRING(AgkOffset(CURVE, 0.1, ROUND));
                LineString LSCURVEREFINT = AGE_LINESTRING(AgkOffset(CURVE, -0.1, ROUND));
                double DISREFEXT = LSCURVEREFEXT.Distance(PTREF);
                double DISREFINT = LSCURVEREFINT.Distance(PTREF);

                Polygon poly_tmp = null;

                // A closed curve uses polygon buffers instead, so +1 means growing the ring and -1
                // means shrinking it.
                if (CLOSED)
                {
                    LinearRing lrtmp1 = new LinearRing(CURVE.ToArray());
                    poly_tmp = new Polygon(lrtmp1);
                    Geometry G1 = poly_tmp.Buffer(0.1);
                    LineString LSCURVEREFEXT2 = new LineString(G1.Coordinates);
                    Geometry G2 = poly_tmp.Buffer(-0.1);
                    LineString LSCURVEREFINT2 = new LineString(G2.Coordinates);
                    DISREFEXT = LSCURVEREFEXT2.Distance(PTREF);
                    DISREFINT = LSCURVEREFINT2.Distance(PTREF);
                }

                STATFURROW = 1;
                // Equal distances keep +1.
                if (DISREFEXT > DISREFINT)
                {
                    STATFURROW = -1;
                }

                // When PT is nearer than one spacing, no furrows are made and empty lists are
                // returned.
                if (DISREF >= SPC)
                {
                    // This makes CONT+1 lines, from the curve out to the last whole spacing before
                    // PT: DISREF=10.5, SPC=3 gives offsets 0, 3, 6 and 9. An SPC of zero makes the
                    // quotient infinite or NaN; Convert.ToInt32 then throws and the outer catch
                    // reports it.
                    int CONT = System.Convert.ToInt32(System.Math.Truncate((DISREF / Math.Abs(SPC))));
                    for (int t = 0; t <= CONT; t++)
                    {

                        // At t=0 the curve is used unchanged.
                        List<Coordinate> CURVETMP = CURVE;

                        if (!CLOSED)
                        {
                            if (t > 0)
                            {
                                CURVETMP = AgkOffset(CURVE, SPC * t * STATFURROW, ROUND);
                            }
                        }
                        else
                        {
                            if (t > 0)
                            {
                                Geometry G1 = poly_tmp.Buffer(SPC * t * STATFURROW);
                                CURVETMP = G1.Coordinates.ToList();
                            }
                        }
                        bool ECOLORAO = false;
                        if (STEPREF > 0)
                        {

                            int RETO = 0;
                            int QTD = Math.DivRem(t, STEPREF, out RETO);

                            if (RETO == 0)
                            {
                                ECOLORAO = true;
                            }
                        }


                        Geometry LT = (CLOSED && t > 0) ? poly_tmp.Buffer(SPC * t * STATFURROW).Boundary : new LineString(CURVETMP.ToArray());
                        foreach (List<Coordinate> item in LFIELDS)
                        {
                            LinearRing LR_TMP = new LinearRing(item.ToArray());
                            Geometry poly_tmp2 = new Polygon(LR_TMP);
                            List<Polygon> LPOLYP = new List<Polygon>();
                            // Each covered area touching the field is cut out after growing it by
                            // SPCCARR, and is kept for the flag test below. If a topology step
                            // fails, that area is skipped without notice.
                            foreach (var item00 in LCOBERTURAS)
                            {
                                LinearRing LR_TMP0 = new LinearRing(item00.ToArray());
                                Polygon poly_tmp0 = new Polygon(LR_TMP0);
                                try
                                {
                                    if (poly_tmp0.Intersects(poly_tmp2))
                                    {
                                        poly_tmp2 = poly_tmp2.Difference(poly_tmp0.Buffer(SPCCARR));
                                        LPOLYP.Add(poly_tmp0);
                                    }
                                }
                                catch (Exception E)
                                {

                                }
                            }
                            try
                            {
                                // A line may cross the cut field several times, and each part
                                // becomes its own furrow.
                                Geometry G = poly_tmp2.Intersection(LT);
                                if (G != null)
                                {
                                    for (int j = 0; j < G.NumGeometries; j++)
                                    {
                                        bool CARREADOR = false;
                                        foreach (var item2 in LPOLYP)
                                        {
                                            // The flag is set only when SPCCARR is exactly 0.1. It
                                            // tests the whole line rather than the part, so every
                                            // part of a line near a covered area in this field is
                                            // flagged.
                                            if (SPCCARR == 0.1)
                                            {
                                                if (LT.IsWithinDistance(item2, SPCCARR))
                                                {
                                                    CARREADOR = true;
                                                    break;
                                                }
                                            }
                                        }

                                        List<Coordinate> LPTS = new List<Coordinate>();
                                        for (int k = 0; k < G.GetGeometryN(j).Coordinates.Count(); k++)
                                        {
                                            LPTS.Add(G.GetGeometryN(j).Coordinates[k]);
                                        }
                                        // Empty parts are skipped so the three lists stay aligned.
                                        if (LPTS.Count > 0)
                                        {
                                            LFURROWS.Add(LPTS);
                                            LRETO.Add(ECOLORAO);
                                            if (CARREADOR) QTDCARR += 1;
                                            LECOLORAO.Add(CARREADOR);
                                        }
                                    }
                                }
                            }
                            catch (Exception E)
                            {

                            }
                        }

                        if (WITHCROP)
                        {
                            double DIS2 = 0;

                            // Even counts shift rows by half a row spacing, as with the headland
                            // crop rows.
                            if (System.Math.Truncate(QTDCROP / 2) * 2 == QTDCROP)
                            {
                                DIS2 = SPCCROP / 2;
                            }
                            List<List<Coordinate>> LCURVES = new List<List<Coordinate>>();

                            if (!CLOSED)
                            {
                                // Odd counts add a row on the furrow line itself, since DIS2 is 0.
                                if (System.Math.Truncate(QTDCROP / 2) * 2 < QTDCROP)
                                {
                                    LCURVES.Add(AgkOffset(CURVE, (SPC * t - DIS2) * STATFURROW, ROUND));
                                }

                                // At t=0 only the side toward PT gets rows; from t=1 on, both
                                // sides do. The ±p·SPCCROP term is not multiplied by STATFURROW,
                                // so it refers to an absolute side. QTDCROP=4, SPCCROP=0.5, SPC=3,
                                // t=1, STATFURROW=1 gives rows at 3.25, 3.75, 2.75 and 2.25.
                                if (STATFURROW > 0 || t > 0)
                                {
                                    for (int p = 1; p <= System.Math.Truncate(QTDCROP / 2); p++)
                                    {
                                        LCURVES.Add(AgkOffset(CURVE, SPC * t * STATFURROW + (p * SPCCROP - DIS2), ROUND));
                                    }
                                }
                                if (STATFURROW < 0 || t > 0)
                                {
                                    for (int p = 1; p <= System.Math.Truncate(QTDCROP / 2); p++)
                                    {
                                        LCURVES.Add(AgkOffset(CURVE, SPC * t * STATFURROW - (p * SPCCROP - DIS2), ROUND));
                                    }
                                }

                            }
                            else
                            {
                                Geometry G1 = poly_tmp.Buffer(SPC * t * STATFURROW);
                                CURVETMP = G1.Coordinates.ToList();
                                // Each ring of a buffer is a row of its own, so separate parts are
                                // not chained into one line.
                                void ADDRINGS(Geometry GB) { Geometry B = GB.Boundary; for (int n = 0; n < B.NumGeometries; n++) LCURVES.Add(B.GetGeometryN(n).Coordinates.ToList()); }
                                if (System.Math.Truncate(QTDCROP / 2) * 2 < QTDCROP)
                                {
                                    ADDRINGS(poly_tmp.Buffer((SPC * t - DIS2) * STATFURROW));
                                }

                                if (STATFURROW > 0 || t > 0)
                                {
                                    for (int p = 1; p <= System.Math.Truncate(QTDCROP / 2); p++)
                                    {
                                        ADDRINGS(poly_tmp.Buffer(SPC * t * STATFURROW + (p * SPCCROP - DIS2)));
                                    }
                                }
                                if (STATFURROW < 0 || t > 0)
                                {
                                    for (int p = 1; p <= System.Math.Truncate(QTDCROP / 2); p++)
                                    {
                                        ADDRINGS(poly_tmp.Buffer(SPC * t * STATFURROW - (p * SPCCROP - DIS2)));
                                    }
                                }
                            }

                            // Crop rows are clipped the same way as furrows but carry no flags,
                            // and errors here are shown rather than ignored.
                            foreach (var LCU in LCURVES)
                            {
                                LineString LTC = new LineString(LCU.ToArray());
                                foreach (List<Coordinate> item in LFIELDS)
                                {
                                    LinearRing LR_TMP = new LinearRing(item.ToArray());
                                    Geometry poly_tmp2 = new Polygon(LR_TMP);
                                    foreach (var item00 in LCOBERTURAS)
                                    {
                                        LinearRing LR_TMP0 = new LinearRing(item00.ToArray());
                                        Polygon poly_tmp0 = new Polygon(LR_TMP0);
                                        try
                                        {
                                            if (poly_tmp0.Intersects(poly_tmp2)) poly_tmp2 = poly_tmp2.Difference(poly_tmp0.Buffer(SPCCARR));
                                        }
                                        catch (Exception E1)
                                        {
                                            MessageBox.Show(E1.Message);
                                        }
                                    }

                                    try
                                    {
                                        Geometry G = poly_tmp2.Intersection(LTC);
                                        if (G != null)
                                        {
                                            for (int j = 0; j < G.NumGeometries; j++)
                                            {
                                                List<Coordinate> LPTSCC = new List<Coordinate>();
                                                for (int k = 0; k < G.GetGeometryN(j).Coordinates.Count(); k++)
                                                {
                                                    LPTSCC.Add(G.GetGeometryN(j).Coordinates[k]);
                                                }
                                                if (LPTSCC.Count > 0) LCROPPED.Add(LPTSCC);
                                            }
                                        }
                                    }
                                    catch (Exception E2)
                                    {
                                        MessageBox.Show(E2.Message);
                                    }
                                }
                            }
                        }
                    }
                }

            }
            catch (Exception E)
            {
                // Any other failure is shown, and whatever was built so far is returned.
                MessageBox.Show("ERROR " + E.ToString());
            }

            return (LFURROWS, LCROPPED, LRETO, STATFURROW, LECOLORAO);
        }
        /// <summary>
        /// Offsets an open polyline by DIS, with the sign choosing the side. Returns an empty list
        /// when fewer than two offset segments survive.
        /// </summary>
        public static List<Coordinate> AgkOffset(List<Coordinate> LPTS, double DIS, bool ROUND)
        {
            // A two-point line gets a midpoint so it yields two segments, because a single segment
            // alone would return nothing.
            if (LPTS.Count == 2)
            {
                Coordinate CMID = new Coordinate((LPTS[0].X + LPTS.Last().X) / 2, (LPTS[0].Y + LPTS.Last().Y) / 2);
                LPTS = new List<Coordinate>() { LPTS[0], CMID, LPTS.Last() };
            }

            List<Coordinate> LPTSOFF = new List<Coordinate>();
            List<List<Coordinate>> LOFF = new List<List<Coordinate>>();
            Geometry GBOUND = new LineString(LPTS.ToArray());
            bool ISON = false;
            double DISORI = DIS;
            DIS = Math.Abs(DIS);
            // Each segment is shifted a quarter-turn from its direction, one way for a positive
            // DIS and the other way for a negative one.
            for (int i = 1; i < LPTS.Count; i++)
            {
                double ANG = angpts(LPTS[i - 1], LPTS[i]);
                Coordinate COFF1 = PolarPoint(LPTS[i - 1], ANG + Math.PI / 2, DIS);
                Coordinate COFF2 = PolarPoint(LPTS[i], ANG + Math.PI / 2, DIS);

                if (DISORI < 0)
                {
                    COFF1 = PolarPoint(LPTS[i - 1], ANG - Math.PI / 2, DIS);
                    COFF2 = PolarPoint(LPTS[i], ANG - Math.PI / 2, DIS);
                }

                double DIFF = DistPts(COFF1, COFF2);
                try
                {
                    ISON = false;

                    Coordinate CMED = PolarPoint(COFF1, ANG, DIFF * 0.5);
                    Point PTMED = new Point(CMED);
                    double DISMED = PTMED.Distance(GBOUND);
                    // A shifted segment is kept only if its middle, quarter or three-quarter point
                    // lies at DIS from the whole line, within 0.0015 short or 0.0000015 over. This
                    // drops segments whose offset falls nearer another part of the line, as inside
                    // a tight bend. A failure here also drops the segment.
                    if (DISMED >= DIS - 0.0015 && DISMED <= DIS + 0.0000015) ISON = true;
                    else
                    {
                        CMED = PolarPoint(COFF1, ANG, DIFF * 0.25);
                        PTMED = new Point(CMED);
                        DISMED = PTMED.Distance(GBOUND);
                        if (DISMED >= DIS - 0.0015 && DISMED <= DIS + 0.0000015) ISON = true;
                        else
                        {
                            CMED = PolarPoint(COFF1, ANG, DIFF * 0.75);
                            PTMED = new Point(CMED);
                            DISMED = PTMED.Distance(GBOUND);
                            if (DISMED >= DIS - 0.0015 && DISMED <= DIS + 0.0000015) ISON = true;
                        }
                    }
                    if (ISON) LOFF.Add(new List<Coordinate>() { COFF1, COFF2 });
                }
                catch
                {
                }
            }

            if (LOFF.Count > 1)
            {
                LPTSOFF.Add(LOFF[0][0]);
                for (int i = 1; i < LOFF.Count; i++)
                {
                    // Neighbouring kept segments are joined at their intersection. A result with X
                    // equal to 0 counts as no intersection and adds nothing.
                    Coordinate P1 = lineIntersect(LOFF[i - 1][0], LOFF[i - 1][1], LOFF[i][0], LOFF[i][1], true);
                    if (P1.X != 0)
                        LPTSOFF.Add(P1);
                }
                LPTSOFF.Add(LOFF.Last()[1]);
                List<Coordinate> LPTSOFF2 = new List<Coordinate>();
                for (int i = 0; i < LPTSOFF.Count; i++)
                {
                    // Where segment i crosses segment i+2, the crossing point replaces points i+1
                    // and i+2, cutting out the small loop. Otherwise point i+1 is skipped when
                    // point i is nearer to i+2 than i+1 is. The last three points are always
                    // copied.
                    if (i < LPTSOFF.Count - 3)
                    {
                        Coordinate P = lineIntersect(LPTSOFF[i], LPTSOFF[i + 1], LPTSOFF[i + 2], LPTSOFF[i + 3], false);
                        if (P.X != 0)
                        {
                            LPTSOFF2.Add(LPTSOFF[i]);
                            LPTSOFF2.Add(P);
                            i += 2;
                        }
                        else
                        {
                            if (LPTSOFF[i].Distance(LPTSOFF[i+2]) < LPTSOFF[i + 1].Distance(LPTSOFF[i + 2]))
                            {
                                LPTSOFF2.Add(LPTSOFF[i]);
                                i += 1;
                            }
                            else
                            {
                                LPTSOFF2.Add(LPTSOFF[i]);
                            }
                        }
                    }
                    else
                    {
                        LPTSOFF2.Add(LPTSOFF[i]);
                    }
                }
                LPTSOFF = LPTSOFF2;

                // Rounding replaces each bend sharper than the threshold with an arc of radius
                // DIS.
                if (ROUND)
                {
                    if (LPTSOFF.Count >= 3)
                    {
                        List<Coordinate> LPTSOFF2000 = new List<Coordinate>();
                        LPTSOFF2000.Add(LPTSOFF[0]);
                        for (int p = 2; p < LPTSOFF.Count(); p++)
                        {
                            var pa = LPTSOFF[p - 2];
                            var pb = LPTSOFF[p - 1];
                            var pc = LPTSOFF[p];

                            double INC = included_angle(pa, pb, pc);

                            // Vertices at or above this included angle are nearly straight and are
                            // kept as they are.
                            if (INC < 3.1066860685499065)
                            {
                                // Both neighbouring segments are shifted back by DIS toward the
                                // source line, and their crossing is used as the arc centre.
                                double ANG = angpts(pa, pb);
                                double ANG2 = ANG - Math.PI / 2;
                                if (DISORI < 0) ANG2 = ANG + Math.PI / 2;
                                Coordinate COFF1 = PolarPoint(pa, ANG2, DIS);
                                Coordinate COFF2 = PolarPoint(pb, ANG2, DIS);

                                ANG = angpts(pb, pc);
                                ANG2 = ANG - Math.PI / 2;
                                if (DISORI < 0) ANG2 = ANG + Math.PI / 2;
                                Coordinate COFFB1 = PolarPoint(pb, ANG2, DIS);
                                Coordinate COFFB2 = PolarPoint(pc, ANG2, DIS);

                                Coordinate INTERS = lineIntersect(COFF1, COFF2, COFFB1, COFFB2, false);

                                if (INTERS.X != 0)
                                {
                                    ANG = angpts(pa, pb);
                                    double ANGINI = ANG + Math.PI / 2;
                                    if (DISORI < 0) ANGINI = ANG - Math.PI / 2;
                                    ANG = angpts(pb, pc);
                                    double ANGFIM = ANG + Math.PI / 2;
                                    if (DISORI < 0) ANGFIM = ANG - Math.PI / 2;

                                    double DIST = DistPts(PolarPoint(INTERS, ANGINI, DIS), PolarPoint(INTERS, ANGFIM, DIS));

                                    double INCLINADO = included_angle(PolarPoint(INTERS, ANGINI, DIS), INTERS, PolarPoint(INTERS, ANGFIM, DIS));
                                    double INCLINADOGRA = INCLINADO / Math.PI * 180;
                                    double PERIMETRO = 2 * Math.PI * DIS;
                                    // QUANTOS reduces to DIS·INCLINADO, the arc length, giving one
                                    // step per 1.8 of it plus one. With DIS=3 and a quarter-turn:
                                    // 4.71 / 1.8 truncates to 2, plus 1 gives 3 steps and 4
                                    // points.
                                    double QUANTOS = PERIMETRO / 2 * (INCLINADO / Math.PI);
                                    double QTDPTS = Math.Truncate(QUANTOS / 1.8) + 1;
                                    double SWEEP = ANGFIM - ANGINI;
                                    while (SWEEP > Math.PI) SWEEP -= 2 * Math.PI;
                                    while (SWEEP < -Math.PI) SWEEP += 2 * Math.PI;
                                    double STEP = SWEEP / QTDPTS;

                                    for (double i = 0; i <= QTDPTS; i++)
                                    {
                                        double ANGLE = ANGINI + STEP * i;
                                        LPTSOFF2000.Add(PolarPoint(INTERS, ANGLE, DIS));
                                    }
                                }
                                else
                                {
                                    // When no centre is found, the vertex is kept unchanged.
                                    LPTSOFF2000.Add(pb);
                                }
                            }
                            else
                            {
                                LPTSOFF2000.Add(pb);
                            }
                        }
                        LPTSOFF2000.Add(LPTSOFF.Last());
                        LPTSOFF = LPTSOFF2000;
                    }
                }
            }

            return LPTSOFF;
        }
    }
}
