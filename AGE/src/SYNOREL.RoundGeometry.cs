using System;
using System.Collections.Generic;
using System.Linq;
using NetTopologySuite.Geometries;
using NetTopologySuite.Operation.Buffer;
using NetTopologySuite.Operation.Distance;
using Teltano.Utils;

namespace AGE
{
    public partial class SYNOREL
    {

        /// <summary>
        /// Returns the corner list, the curve pieces, and the points where the path leaves ls1 and
        /// reaches ls2. LPTS_ENC must be a closed ring of at least four points, or the LinearRing
        /// constructor throws.
        /// </summary>
        public static (List<List<Coordinate>>, List<List<Coordinate>>, Coordinate, Coordinate) AGE_ROUND_GEOMETRY(List<Coordinate> LPTS_ENC, double RAIO, List<Coordinate> LPTS_CON, List<Coordinate> LPTS_HEA, List<Coordinate> LPTS_LIN1, List<Coordinate> LPTS_LIN2)
        {
            List<List<Coordinate>> LLCURVES = new List<List<Coordinate>>();
            Coordinate PTP = new Coordinate(0, 0);
            List<List<Coordinate>> LLCORNER = new List<List<Coordinate>>();

            LinearRing linearRing = new LinearRing(LPTS_ENC.ToArray());
            Polygon polygon = new Polygon(linearRing);
            LineString ls1 = new LineString(LPTS_LIN1.ToArray());
            LineString ls2 = new LineString(LPTS_LIN2.ToArray());
            LineString lsH = new LineString(LPTS_HEA.ToArray());
            LineString lcon = new LineString(LPTS_CON.ToArray());
            List<Coordinate> LPTS_2 = new List<Coordinate>();
            Geometry Alead, Alead_B;
            // Shrinking the boundary by RAIO and growing it back rounds every convex corner to
            // radius RAIO; concave corners stay sharp.
            if ((Alead = polygon.Buffer(-RAIO, 64)) != null)
            {
                if ((Alead_B = Alead.Buffer(RAIO, 64)) != null)
                {
                    // Square caps keep the band at full width at the ends of the connecting path.
                    // Only the part inside the rounded boundary is kept.
                    Geometry GLine1 = lcon.Buffer(2 * RAIO, 64, EndCapStyle.Square).Intersection(Alead_B);
                    if (GLine1 != null)
                    {
                        double dist_min = Double.MaxValue;
                        for (int contb = 0; contb < GLine1.NumGeometries; contb++)
                        {
                            // When the band splits into several pieces, the piece nearest the
                            // start of the connecting path is used.
                            double dist_ls = GLine1.GetGeometryN(contb).Distance(new Point(LPTS_CON.First()));
                            if (dist_ls < dist_min)
                            {
                                dist_min = dist_ls;
                                LPTS_2 = GLine1.GetGeometryN(contb).Coordinates.ToList();
                            }
                        }
                        if (LPTS_2.Count > 0)
                            LLCURVES.Add(LPTS_2);
                    }
                }
            }
            Coordinate pronto_enc_ls1 = new Coordinate(0, 0), pronto_enc_ls2 = new Coordinate(0, 0);
            // An empty LPTS_2 means no smoothed piece was found, so a fixed-radius two-arc corner
            // is built from the working lines instead.
            if (LPTS_2.Count == 0)
            {
                BufferParameters bufParams = new BufferParameters
                {
                    IsSingleSided = false,
                    EndCapStyle = EndCapStyle.Flat,
                    JoinStyle = JoinStyle.Mitre,
                    MitreLimit = 0.1,
                    QuadrantSegments = 64
                };

                // Using the buffer's coordinates as a LineString turns the area into its outline.
                // The intersection below then yields crossing points rather than an area.
                LineString bufferedLine1 = new LineString(ls1.Buffer(RAIO, bufParams).Coordinates);
                LineString bufferedLine2 = new LineString(ls2.Buffer(RAIO, bufParams).Coordinates);

                List<Coordinate> line_A = new List<Coordinate>();
                List<Coordinate> line_B = new List<Coordinate>();

                try
                {
                    // A LinearRing needs a closed ring of at least four points. If the headland is
                    // not one, the exception leaves line_A empty.
                    LinearRing linearRingh = new LinearRing(LPTS_HEA.ToArray());
                    Polygon polygonh = new Polygon(linearRingh);
                    line_A = polygonh.Buffer(-RAIO).Coordinates.ToList();
                }
                catch
                { }

                LineString Lcon = new LineString(AE_ESTENDE_CURVA2(LPTS_CON, RAIO, true, true).ToArray());
                line_B = Lcon.Buffer(RAIO, EndCapStyle.Square).Coordinates.ToList();

                LineString rInner = new LineString(line_A.ToArray());
                Geometry GLine1 = rInner.Intersection(bufferedLine1);

                int contt = 0;
                // At most two attempts. The first uses the headland shrunk by RAIO (line_A), the
                // second the outline around the connecting path (line_B). Setting contt to 2 after
                // a finished attempt ends the loop. An exception or a missed crossing with ls2
                // moves on to the second attempt.
                while (contt < 2)
                {
                    if (GLine1 != null)
                    {
                        try
                        {

                            double dist_min = Double.MaxValue;
                            Coordinate pronto1 = null;

                            // The candidate nearest the first point of ls2 becomes the centre of
                            // the first arc.
                            foreach (var vveg in GLine1.Coordinates)
                            {
                                try
                                {
                                    double dist_ls = vveg.Distance(ls2.Coordinates.First());
                                    if (dist_ls < dist_min)
                                    {
                                        dist_min = dist_ls;
                                        pronto1 = vveg;
                                    }
                                }
                                catch
                                {
                                }
                            }

                            if (pronto1 != null)
                            {
                                var ptema = new Point(pronto1);
                                GeometryFactory gmf = new GeometryFactory();
                                DistanceOp nPM = new DistanceOp(ptema, ls1);

                                // NearestPoints()[1] belongs to the second geometry, ls1. It is
                                // the foot of the perpendicular from the centre, where the first
                                // arc starts.
                                pronto_enc_ls1 = nPM.NearestPoints()[1];

                                Point lsadaema = new Point(pronto_enc_ls1);
                                nPM = new DistanceOp(lsadaema, ls2);
                                Coordinate lsadaptema = nPM.NearestPoints()[1];

                                double Dmin_curva_lsada = pronto_enc_ls1.Distance(lsadaptema);
                                double raio_curva = RAIO * 2;
                                double Dendcurva = Math.Sqrt(Math.Pow(raio_curva, 2) - Math.Pow(Dmin_curva_lsada, 2));
                                double angpt1_ls1 = angpts(LPTS_LIN1[LPTS_LIN1.Count - 1], LPTS_LIN1[LPTS_LIN1.Count - 2]);
                                Coordinate PtF_curva = PolarPoints(pronto1, angpt1_ls1, Dendcurva);

                                Coordinate Ptema = PolarPoints(PtF_curva, angpts(pronto_enc_ls1, pronto1), Dmin_curva_lsada);
                                // The touching point of two tangent circles lies on the segment
                                // that joins their centres, so the first arc is cut where it
                                // crosses this segment.
                                LineString lscorner_reta = new LineString(new List<Coordinate> { pronto1, Ptema }.ToArray());

                                double ang_begcurve = angpts(pronto1, pronto_enc_ls1);
                                Coordinate p1 = PolarPoints(pronto1, ang_begcurve + (2 * Math.PI / 360) * 2.5, RAIO);
                                Coordinate p2 = PolarPoints(pronto1, ang_begcurve - (2 * Math.PI / 360) * 2.5, RAIO);
                                double negint = 1;
                                // Picks the sweep direction. The arc turns toward whichever test
                                // point, 2.5 degrees either side of the start, is nearer the last
                                // point of LPTS_LIN1.
                                if (LPTS_LIN1.Last().Distance(p1) > LPTS_LIN1.Last().Distance(p2))
                                    negint = -1;

                                List<Coordinate> LPTS_CUR1 = new List<Coordinate> { pronto_enc_ls1 };
                                LineString Lcurve_lead_i = null;
                                // Steps of pi/36, which is 5 degrees. There are at most 71 steps,
                                // so an arc that never crosses stops just short of a full turn.
                                for (double contm = 1; contm < 72.0; contm++)
                                {
                                    LPTS_CUR1.Add(PolarPoints(pronto1, ang_begcurve + contm * Math.PI / 36.0 * negint, RAIO));
                                    if (LPTS_CUR1.Count > 1)
                                    {
                                        Lcurve_lead_i = new LineString(LPTS_CUR1.ToArray());
                                        if (Lcurve_lead_i.Intersects(lscorner_reta))
                                        {
                                            // The last step overshot the centre line, so it is
                                            // replaced by the exact crossing point.
                                            LPTS_CUR1.RemoveAt(LPTS_CUR1.Count - 1);
                                            Geometry renglo = Lcurve_lead_i.Intersection(lscorner_reta);
                                            if (renglo != null)
                                                LPTS_CUR1.Add(renglo.Coordinate);
                                            break;
                                        }
                                    }
                                }

                                List<Coordinate> LPTS_CUR2 = new List<Coordinate> { LPTS_CUR1.Last() };
                                // Moving smoothly from one circle onto a circle it touches
                                // reverses the turning sense. The sweep sign flips, and angles are
                                // now measured from Ptema.
                                negint *= -1;
                                ang_begcurve = angpts(Ptema, LPTS_CUR1.Last());
                                bool nedtcur = false;
                                double d1 = 0;
                                double d2 = 0;
                                double disbase = 0;

                                pronto_enc_ls2 = null;

                                // Probe of length 2*RAIO from Ptema, pointing the same way as from
                                // the first centre to its foot on ls1. Where it meets ls2, the
                                // second arc ends.
                                LineString Lcorner = new LineString(new List<Coordinate> { Ptema, PolarPoints(Ptema, angpts(pronto1, pronto_enc_ls1), 2 * RAIO) }.ToArray());
                                Geometry linterg = Lcorner.Intersection(ls2);
                                if (linterg != null)
                                {
                                    if (linterg.Coordinates.Count() > 0)
                                    {
                                        d1 = Ptema.Distance(LPTS_CUR1.Last());
                                        d2 = Ptema.Distance(linterg.Coordinate);

                                        // Positive when ls2 lies beyond the second arc's circle,
                                        // negative when it lies inside it.
                                        disbase = d2 - d1;
                                        nedtcur = true;

                                        pronto_enc_ls2 = linterg.Coordinate;
                                    }
                                    else//se nao houver inetercessao com ls2
                                    {
                                        if (contt == 0)
                                        {
                                            rInner = new LineString(line_B.ToArray());
                                            GLine1 = rInner.Intersection(bufferedLine1);
                                            // continue skips the increment at the bottom of the
                                            // loop, so it is done here.
                                            contt++;
                                            continue;
                                        }

                                        // When the second attempt also misses ls2, the unchanged
                                        // connecting path is returned with both end points at
                                        // (0,0).
                                        LLCURVES.Add(LPTS_CON);
                                        pronto_enc_ls1 = new Coordinate(0, 0);
                                        pronto_enc_ls2 = new Coordinate(0, 0);
                                        return (LLCORNER, LLCURVES, pronto_enc_ls1, pronto_enc_ls2);
                                    }
                                }
                                else
                                {
                                    Point nptnlead = new Point(Ptema);
                                    gmf = new GeometryFactory();
                                    DistanceOp distn = new DistanceOp(nptnlead, ls2);

                                    pronto_enc_ls2 = distn.NearestPoints()[1];
                                }

                                int cntv = 0;
                                for (double contm = 1; contm < 72.0; contm++)
                                {
                                    LPTS_CUR2.Add(PolarPoints(Ptema, ang_begcurve + contm * Math.PI / 36.0 * negint, RAIO));
                                    if (LPTS_CUR2.Count > 1)
                                    {
                                        LineString L3 = new LineString(LPTS_CUR2.ToArray());
                                        if (L3.Intersects(Lcorner))
                                        {
                                            LPTS_CUR2.RemoveAt(LPTS_CUR2.Count - 1);
                                            Geometry renglo = Lcorner.Intersection(L3);
                                            // With nedtcur set, the crossing is not added because
                                            // the arc is rebuilt below. cntv records how many
                                            // 5-degree steps were taken.
                                            if (renglo != null)
                                                if (nedtcur == false)
                                                    LPTS_CUR2.Add(renglo.Coordinate);
                                            cntv = (int)contm;
                                            break;
                                        }
                                    }
                                }
                                if (nedtcur == true)
                                {
                                    LPTS_CUR2 = new List<Coordinate> { LPTS_CUR1.Last() };
                                    // When ls2 is not exactly RAIO from the second centre, the
                                    // second arc is rebuilt as a spiral. Its radius grows linearly
                                    // from d1 to d2 over the cntv steps. For example, d1 5, d2 6
                                    // and cntv 10 add 0.1 to the radius on each 5-degree step.
                                    double spc = disbase / cntv;
                                    for (int msdc = 0; msdc < cntv; msdc++)
                                        LPTS_CUR2.Add(PolarPoints(Ptema, ang_begcurve + msdc * Math.PI / 36.0 * negint, d1 + spc * msdc));

                                    // The last spiral point stops one step short of d2, so it is
                                    // swapped for the exact crossing on ls2.
                                    LPTS_CUR2.RemoveAt(LPTS_CUR2.Count - 1);
                                    LPTS_CUR2.Add(pronto_enc_ls2);
                                }

                                pronto_enc_ls2 = LPTS_CUR2.Last();

                                LLCURVES.Add(LPTS_CUR1);
                                LLCURVES.Add(LPTS_CUR2);
                            }
                            contt = 2;
                        }
                        catch
                        {
                            if (contt > 0)
                            {
                                LLCURVES.Add(LPTS_CON);
                                return (LLCORNER, LLCURVES, new Coordinate(0, 0), new Coordinate(0, 0));
                            }
                            LineString Lcon_B = new LineString(line_B.ToArray());
                            GLine1 = Lcon_B.Intersection(bufferedLine1);
                        }
                    }
                    contt++;
                }
            }
            else
            {
                int contm = 0;
                int contm2;
                for (int tint = 0; tint < LLCURVES.Count; tint++)
                {
                    LLCURVES[tint].Reverse();
                    contm = 0;
                    double distan = double.MinValue;
                    bool pto_valido = false;
                    // The tolerance grows from 0.005 to 0.1 in steps of 0.005. The first tolerance
                    // at which any vertex lies near ls1 wins, and among those vertices the one
                    // with the largest AGE_DISTATPOINT value on LPTS_LIN1 is chosen. If none
                    // qualifies, contm stays 0.
                    for (double sp = 0.005; sp <= 0.1; sp = sp + 0.005)
                    {
                        for (int cern = 0; cern < LLCURVES[tint].Count; cern++)
                        {
                            Point hsdm = new Point(LLCURVES[tint][cern]);
                            if (hsdm.Distance(ls1) < sp)
                            {
                                double distpd = AGE_DISTATPOINT(LPTS_LIN1, LLCURVES[tint][cern]);
                                if (distpd > distan)
                                {
                                    contm = cern;
                                    distan = distpd;
                                    pto_valido = true;
                                }
                            }
                        }
                        if (pto_valido)
                            break;
                    }
                    if (pto_valido)
                    {
                        pronto_enc_ls1 = LLCURVES[tint][contm];
                        var ptema = new Point(pronto_enc_ls1);
                        GeometryFactory gmf = new GeometryFactory();
                        DistanceOp nPM = new DistanceOp(ptema, ls1);

                        pronto_enc_ls1 = nPM.NearestPoints()[1];
                    }
                    contm2 = 0;
                    distan = double.MaxValue;
                    pto_valido = false;

                    // The same search against ls2, but here the smallest AGE_DISTATPOINT value on
                    // LPTS_LIN2 wins.
                    for (double sp = 0.005; sp <= 0.1; sp = sp + 0.005)
                    {
                        for (int cern = 0; cern < LLCURVES[tint].Count; cern++)
                        {
                            Point hsdm = new Point(LLCURVES[tint][cern]);
                            if (hsdm.Distance(ls2) < sp)
                            {
                                double distpd = AGE_DISTATPOINT(LPTS_LIN2, LLCURVES[tint][cern]);
                                if (distpd < distan)
                                {
                                    contm2 = cern;
                                    distan = distpd;
                                    pto_valido = true;
                                }
                            }
                        }
                        if (pto_valido)
                            break;
                    }
                    // If no vertex comes within 0.1 of ls2, the trim end becomes the vertex within
                    // 0.01 of the connecting path with the largest AGE_DISTATPOINT value. That
                    // vertex is kept in PTP, and pronto_enc_ls2 is left unchanged.
                    if (!pto_valido)
                    {
                        distan = double.MinValue;
                        for (int cern = 0; cern < LLCURVES[tint].Count; cern++)
                        {
                            Point hsdm = new Point(LLCURVES[tint][cern]);
                            if (hsdm.Distance(lcon) < 0.01)
                            {
                                double distpd = AGE_DISTATPOINT(LPTS_CON, LLCURVES[tint][cern]);
                                if (distpd > distan)
                                {
                                    contm2 = cern;
                                    distan = distpd;
                                    PTP = LLCURVES[tint][cern];
                                }
                            }
                        }
                    }
                    if (pto_valido)
                    {
                        pronto_enc_ls2 = LLCURVES[tint][contm2];
                        var ptema = new Point(pronto_enc_ls2);
                        GeometryFactory gmf = new GeometryFactory();
                        DistanceOp nPM = new DistanceOp(ptema, ls2);

                        pronto_enc_ls2 = nPM.NearestPoints()[1];
                    }

                    // The two indices can come in either order, and the inclusive range between
                    // them is kept. For example, contm 12 and contm2 4 keep indices 4 to 12, which
                    // is 9 points.
                    if (contm > contm2)
                        LLCURVES[tint] = LLCURVES[tint].GetRange(contm2, contm - contm2 + 1);
                    else
                        LLCURVES[tint] = LLCURVES[tint].GetRange(contm, contm2 - contm + 1);
                }
                try
                {
                    // PTP stays (0,0) unless the fallback above ran, and a point with either
                    // coordinate zero counts as unset. Otherwise the part of the connecting path
                    // from PTP onward is appended.
                    if (PTP.X != 0 && PTP.Y != 0)
                    LLCURVES.Add(AGE_REMOVE_SEGMENT(LPTS_CON, PTP, 1));
                }
                catch
                {
                }
            }

            return (LLCORNER, LLCURVES, pronto_enc_ls1, pronto_enc_ls2);
        }

        /// <summary>
        /// Splits COORDS at PT, which must lie within 0.05 of one of its segments. REF 0 keeps the
        /// start up to PT; any other REF keeps PT and everything after it. Fewer than two points
        /// give an empty list.
        /// </summary>
        public static List<Coordinate> AGE_REMOVE_SEGMENT(List<Coordinate> COORDS, Coordinate PT, int REF)
        {
            List<Coordinate> LPTS = new List<Coordinate>();
            if (COORDS.Count > 1)
            {
                if (REF == 0)
                {
                    LPTS.Add(COORDS[0]);
                    for (int cntcoord = 1; cntcoord < COORDS.Count; cntcoord++)
                    {
                        double d = COORDS[cntcoord - 1].Distance(COORDS[cntcoord]);
                        double ang = angpts(COORDS[cntcoord - 1], COORDS[cntcoord]);
                        // A 0.1-long cross segment through PT, perpendicular to the current
                        // segment, finds the first segment that PT lies on.
                        Coordinate p1 = PolarPoint(PT, ang + Math.PI / 2, 0.05);
                        Coordinate p2 = PolarPoint(PT, ang - Math.PI / 2, 0.05);
                        var (Smotra, renglo) = AGE_LINES_INTERSECTION(COORDS[cntcoord - 1], COORDS[cntcoord], p1, p2);
                        if (Smotra)
                        {
                            LPTS.Add(COORDS[cntcoord - 1]);
                            LPTS.Add(PT);
                            break;
                        }
                        else
                        {
                            // If no segment is hit, REF 0 returns every point except the last, and
                            // other REF values return an empty list.
                            LPTS.Add(COORDS[cntcoord - 1]);
                        }

                    }
                }
                else
                {
                    bool anem = false;
                    for (int cntcoord = 1; cntcoord < COORDS.Count; cntcoord++)
                    {
                        if (anem == false)
                        {
                            double ang = angpts(COORDS[cntcoord - 1], COORDS[cntcoord]);
                            Coordinate p1 = PolarPoint(PT, ang + Math.PI / 2, 0.05);
                            Coordinate p2 = PolarPoint(PT, ang - Math.PI / 2, 0.05);
                            var (Smotra, renglo) = AGE_LINES_INTERSECTION(COORDS[cntcoord - 1], COORDS[cntcoord], p1, p2);
                            if (Smotra)
                            {
                                anem = true;
                                LPTS.Add(PT);
                                LPTS.Add(COORDS[cntcoord]);
                            }
                        }
                        else
                        {
                            LPTS.Add(COORDS[cntcoord]);
                        }
                    }
                }
            }
            return LPTS;
        }

        /// <summary>
        /// Cuts each headland path where it passes within 0.25 of the turn curve and bridges
        /// consecutive pieces. Everything is then joined into paths, with the first path starting
        /// at its end nearer the curve start.
        /// </summary>
        public static List<List<Coordinate>> AGE_HEADLAND_TRANSITION(List<List<Coordinate>> LLCOORDSH, List<Coordinate> LCURVE)
        {
            List<Coordinate> LPTS = new List<Coordinate>();
            List<List<Coordinate>> LLCOORDS = new List<List<Coordinate>>();
            LineString ls1 = new LineString(LCURVE.ToArray());

            Geometry beg = ls1.Buffer(0.25);
            if (beg != null)
            {
                for (int c_h = 0; c_h < LLCOORDSH.Count; c_h++)
                {

                    List<List<Coordinate>> LLCOORDSHa = new List<List<Coordinate>>();
                    LineString nlsa = new LineString(LLCOORDSH[c_h].ToArray());
                    Geometry ga_geo = nlsa.Difference(beg);
                    if (ga_geo != null)
                    {
                        for (int cntb = 0; cntb < ga_geo.NumGeometries; cntb++)
                        {
                            LLCOORDSHa.Add(ga_geo.GetGeometryN(cntb).Coordinates.ToList());
                        }
                    }
                    if (LLCOORDSHa.Count > 0)
                        LLCOORDS.AddRange(AGK_JOIN_LINES_2D(LLCOORDSHa));
                }

                List<List<Coordinate>> LLCOORDSH2 = new List<List<Coordinate>>();
                // Each bridge runs from the end of the previous piece nearer the curve start to
                // the end of the next piece farther from it. With fewer than two pieces, no bridge
                // is made.
                for (int cnta = 1; cnta < LLCOORDS.Count; cnta++)
                {
                    Coordinate pronto1 = LLCOORDS[cnta - 1].First();
                    if (LCURVE.First().Distance(LLCOORDS[cnta - 1].First()) > LCURVE.First().Distance(LLCOORDS[cnta - 1].Last()))
                    {
                        pronto1 = LLCOORDS[cnta - 1].Last();
                    }
                    Coordinate pronto2 = LLCOORDS[cnta].First();
                    if (LCURVE.First().Distance(LLCOORDS[cnta].First()) < LCURVE.First().Distance(LLCOORDS[cnta].Last()))
                    {
                        pronto2 = LLCOORDS[cnta].Last();
                    }

                    LLCOORDSH2.Add(new List<Coordinate> { pronto1, pronto2 });
                }

                if (LLCOORDSH2.Count > 0)
                    LLCOORDS.AddRange(LLCOORDSH2);

                if (LLCOORDS.Count > 0)
                {
                    LLCOORDS = AGK_JOIN_LINES_2D(LLCOORDS);
                    // Orients the first path so that it starts at the end nearer the start of
                    // LCURVE.
                    if (LLCOORDS[0].First().Distance(LCURVE.First()) > LLCOORDS[0].Last().Distance(LCURVE.First()))
                        LLCOORDS[0].Reverse();
                }
            }

            return LLCOORDS;
        }
    }
}
