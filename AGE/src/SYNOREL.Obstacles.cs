using System;
using System.Collections.Generic;
using System.Linq;
using NetTopologySuite.Geometries;
using NetTopologySuite.Operation.Distance;
using NetTopologySuite.LinearReferencing;
using NetTopologySuite.Operation.Buffer;
namespace AGE
{
    public partial class SYNOREL
    {        
        /// <summary>
        /// Returns the rebuilt lines first. Each input line appears either as given or as the
        /// joined pieces around the obstacles it crosses. AFA is the clearance added around every
        /// ring in LOBS, and RAIO the radius of each turn. INTER cuts lines only, without detours.
        /// VOLTA makes the detour run right round the obstacle. PTLADO picks the side when both its
        /// coordinates are non-zero.
        /// </summary>
        public static (List<List<Coordinate>>, List<List<Coordinate>>) AGE_OBSTACLES(List<List<Coordinate>> LOBS, List<List<Coordinate>> LSUL, List<List<Coordinate>> LPLA, double AFA, double RAIO, bool INTER, bool VOLTA, Coordinate PTLADO)
        {
            List<List<Coordinate>> LNVSUL = new List<List<Coordinate>>();
            List<List<Coordinate>> LNVIP = new List<List<Coordinate>>();
            LNVSUL = new List<List<Coordinate>>();
            // Each line is handled on its own. Detours built for one line take no account of the
            // others.
            for (int i = 0; i < LSUL.Count; i++)
            {
                // create the base line
                LineString l1 = new LineString(LSUL[i].ToArray());
                List<List<Coordinate>> LROT = new List<List<Coordinate>>();

                List<Geometry> lpols = new List<Geometry>();

                // check intersections with OBS
                for (int j = 0; j < LOBS.Count; j++)
                {
                    // Any exception while handling one obstacle skips the rest of that obstacle.
                    // Arcs already added to LROT stay, and the remaining obstacles are still
                    // processed.
                    try
                    {
                        List<LineString> circles = new List<LineString>();

                        // compose the obstacle polygon
                        // NTS OBS PROCESS
                        LinearRing lr = new LinearRing(LOBS[j].ToArray());
                        Polygon pol = new Polygon(lr);
                        
                        Geometry buffer = pol.Buffer(AFA);

                        if (buffer != null)
                        {
                            // An obstacle whose widened outline the line does not touch is
                            // skipped.
                            if (l1.Intersects(buffer))
                            {
                                // With INTER set, no turns or detours are built, and the line is
                                // only cut by the widened obstacles below.
                                if (!INTER)
                                {
                                    // intersection circles
                                    LineString bf1 = new LineString(l1.Buffer(RAIO).Coordinates);
                                    LineString bf2 = new LineString(buffer.Buffer(RAIO).Coordinates);
                                    Geometry ebf1bf2 = bf1.Intersection(bf2);

                                    List<Coordinate> lptosrl = new List<Coordinate>();
                                    List<Coordinate> lptenrl = new List<Coordinate>();

                                    // test the intersection between the line and the obstacle
                                    Geometry inter = l1.Intersection(buffer);
                                    if (inter != null)
                                    {
                                        // recover points
                                        List<Coordinate> novosptsbuffer = AGE_MUDA_INICIO(buffer.Coordinates.ToList(), inter.Coordinates.Last());
                                        LineString buffer1 = new LineString(novosptsbuffer.ToArray());

                                        // other orientation
                                        novosptsbuffer.Reverse();
                                        LineString buffer2 = new LineString(novosptsbuffer.ToArray());

                                        // Locations of the first and last intersection
                                        // coordinates. When the line crosses the obstacle several
                                        // times, everything between its first and last crossing is
                                        // handled as one crossing.
                                        LinearLocation liptsbuffer = LocationIndexOfPoint.IndexOf(buffer1, inter.Coordinates[0]);
                                        LinearLocation lfptsbuffer = LocationIndexOfPoint.IndexOf(buffer1, inter.Coordinates.Last());

                                        LinearLocation liptsbuffer2 = LocationIndexOfPoint.IndexOf(buffer2, inter.Coordinates[0]);
                                        LinearLocation lfptsbuffer2 = LocationIndexOfPoint.IndexOf(buffer2, inter.Coordinates.Last());

                                        Geometry pts1 = ExtractLineByLocation.Extract(buffer1, liptsbuffer, lfptsbuffer);
                                        Geometry pts2 = ExtractLineByLocation.Extract(buffer2, liptsbuffer2, lfptsbuffer2);

                                        if (pts1 != null && pts2 != null)
                                        {
                                            // Without a side point the shorter way round wins.
                                            // True means pts1 is longer, so pts2 is taken.
                                            bool ptsclado = pts1.Length > pts2.Length;

                                            // A side point with either coordinate equal to zero is
                                            // ignored, and the shorter way round is kept.
                                            if (PTLADO.X != 0 && PTLADO.Y != 0)
                                            {
                                                // Test if PTCAR path in correct 
                                                double avgcoord1 = 0;
                                                double avgcoord2 = 0;

                                                // An empty path leaves its average at 0 instead of
                                                // dividing by zero.
                                                if (pts1.Coordinates.Count() > 0)
                                                {
                                                    foreach (Coordinate coord in pts1.Coordinates)
                                                    {
                                                        avgcoord1 += PTLADO.Distance(coord);
                                                    }

                                                    avgcoord1 /= Convert.ToDouble(pts1.Coordinates.Count());
                                                }

                                                if (pts2.Coordinates.Count() > 0)
                                                {
                                                    foreach (Coordinate coord in pts2.Coordinates)
                                                    {
                                                        avgcoord2 += PTLADO.Distance(coord);
                                                    }
                                                    avgcoord2 /= Convert.ToDouble(pts2.Coordinates.Count());
                                                }

                                                // The way whose points lie closer on average to
                                                // PTLADO is taken. Averages of 12 and 5 give true,
                                                // so pts2 is used. Equal averages give false, so
                                                // pts1 is used.
                                                ptsclado = avgcoord1 > avgcoord2;
                                            }

                                            if (ptsclado)
                                            {
                                                if (!VOLTA)
                                                {

                                                    // Distinct drops every repeated coordinate, not only
                                                    // neighbouring ones, so a way round that closes on
                                                    // itself loses its repeated end.
                                                    List<Coordinate> AUX = pts2.Coordinates.Distinct().ToList();
                                                    LineString pts3 = new LineString(AUX.ToArray());

                                                    if (ebf1bf2 != null)
                                                    {
                                                        for (int pi = 0; pi < ebf1bf2.Coordinates.Length; pi++)
                                                        {
                                                            List<Coordinate> LCIRC = AGE_CIRCLE(ebf1bf2.Coordinates[pi], RAIO, RAIO / 10);
                                                            LineString ST1 = new LineString(LCIRC.ToArray());
                                                            // Only centres whose circle comes within 0.1 of the
                                                            // chosen way round are kept, so turns on the other
                                                            // side of the obstacle are dropped.
                                                            if (ST1.IsWithinDistance(pts2, 0.1))
                                                            {
                                                                circles.Add(ST1);

                                                                Point pt1 = new Point(ebf1bf2.Coordinates[pi]);
                                                                GeometryFactory gf1 = new GeometryFactory();
                                                                // The nearest point on the line to the centre is
                                                                // where the turn leaves the line, and the nearest
                                                                // point on pts3 is where it meets the detour. These
                                                                // two lists later decide which stretch of line is
                                                                // cut and how the detour is trimmed.
                                                                DistanceOp distOp11 = new DistanceOp(l1, pt1);
                                                                Coordinate[] nearestPoints11 = distOp11.NearestPoints();

                                                                lptosrl.Add(nearestPoints11[0]);

                                                                DistanceOp distOp12 = new DistanceOp(pts3, pt1);
                                                                Coordinate[] nearestPoints12 = distOp12.NearestPoints();

                                                                lptenrl.Add(nearestPoints12[0]);

                                                                double angi = angpts(ebf1bf2.Coordinates[pi], nearestPoints11[0]);
                                                                double angf = angpts(ebf1bf2.Coordinates[pi], nearestPoints12[0]);

                                                                double incr = (angf - angi) / 6;

                                                                // The turn is split into six equal steps of the
                                                                // included angle, giving seven points from angi. An
                                                                // included angle of 1.2 gives a step of 0.2, so the
                                                                // points sit at angi, angi + 0.2, ..., angi + 1.2,
                                                                // all at distance RAIO from the centre.
                                                                incr = included_angle(nearestPoints11[0], ebf1bf2.Coordinates[pi], nearestPoints12[0]) / 6;

                                                                // When AGE_ORIENTATION returns 2 the step is
                                                                // negated, so the arc is walked the other way round
                                                                // the centre.
                                                                if (AGE_ORIENTATION(nearestPoints11[0], ebf1bf2.Coordinates[pi], nearestPoints12[0]) == 2)
                                                                {
                                                                    incr *= -1;
                                                                }

                                                                List<Coordinate> LST = new List<Coordinate>();
                                                                for (int n = 0; n <= 6; n++)
                                                                {
                                                                    LST.Add(PolarPoint(ebf1bf2.Coordinates[pi], angi  , RAIO));
                                                                    angi += incr;
                                                                }
                                                                LROT.Add(LST);
                                                            }
                                                        }
                                                    }

                                                    List<Coordinate> ENCLOSEP = AUX.ToList();
                                                    // With at least two tangent points on the detour, it
                                                    // is trimmed to run between the first and last of
                                                    // them. With none or one, the whole way round is
                                                    // kept.
                                                    if (lptenrl.Count > 1)
                                                    {
                                                        LinearLocation liptsencp = LocationIndexOfPoint.IndexOf(pts3, lptenrl[0]);
                                                        LinearLocation lfptsencp = LocationIndexOfPoint.IndexOf(pts3, lptenrl.Last());

                                                        Geometry geompdepen = ExtractLineByLocation.Extract(pts3, liptsencp, lfptsencp);

                                                        ENCLOSEP = geompdepen.Coordinates.ToList();
                                                    }

                                                    LROT.Add(ENCLOSEP);
                                                }
                                                else
                                                {
                                                    // Same turn construction as the branch without
                                                    // VOLTA, with pts2 as the chosen way round.
                                                    List<Coordinate> AUX = pts2.Coordinates.Distinct().ToList();
                                                    LineString pts3 = new LineString(AUX.ToArray());

                                                    if (ebf1bf2 != null)
                                                    {
                                                        for (int pi = 0; pi < ebf1bf2.Coordinates.Length; pi++)
                                                        {
                                                            List<Coordinate> LCIRC = AGE_CIRCLE(ebf1bf2.Coordinates[pi], RAIO, RAIO / 10);
                                                            LineString ST1 = new LineString(LCIRC.ToArray());
                                                            if (ST1.IsWithinDistance(pts2, 0.1))
                                                            {
                                                                circles.Add(ST1);

                                                                Point pt1 = new Point(ebf1bf2.Coordinates[pi]);
                                                                GeometryFactory gf1 = new GeometryFactory();
                                                                DistanceOp distOp11 = new DistanceOp(l1, pt1);
                                                                Coordinate[] nearestPoints11 = distOp11.NearestPoints();

                                                                lptosrl.Add(nearestPoints11[0]);

                                                                DistanceOp distOp12 = new DistanceOp(pts3, pt1);
                                                                Coordinate[] nearestPoints12 = distOp12.NearestPoints();

                                                                lptenrl.Add(nearestPoints12[0]);

                                                                double angi = angpts(ebf1bf2.Coordinates[pi], nearestPoints11[0]);
                                                                double angf = angpts(ebf1bf2.Coordinates[pi], nearestPoints12[0]);

                                                                double incr = (angf - angi) / 6;

                                                                incr = included_angle(nearestPoints11[0], ebf1bf2.Coordinates[pi], nearestPoints12[0]) / 6;

                                                                if (AGE_ORIENTATION(nearestPoints11[0], ebf1bf2.Coordinates[pi], nearestPoints12[0]) == 2)
                                                                {
                                                                    incr *= -1;
                                                                }

                                                                List<Coordinate> LST = new List<Coordinate>();
                                                                for (int n = 0; n <= 6; n++)
                                                                {
                                                                    LST.Add(PolarPoint(ebf1bf2.Coordinates[pi], angi  , RAIO));
                                                                    angi += incr;
                                                                }
                                                                LROT.Add(LST);
                                                            }
                                                        }
                                                    }

                                                    // With VOLTA the detour is one long path. ENLINES
                                                    // runs from the first tangent point to an end of the
                                                    // chosen way. The other way is then walked to its
                                                    // far end, and ENCLOSEP is appended reversed to
                                                    // finish at the last tangent point.
                                                    List<Coordinate> ENCLOSEP = AUX.ToList();
                                                    List<Coordinate> ENLINES = AUX.ToList();

                                                    if (lptenrl.Count > 1)
                                                    {
                                                        // create buffer vs points
                                                        LinearLocation liptslinescl = LocationIndexOfPoint.IndexOf(pts3, lptenrl[0]);
                                                        LinearLocation lfptslinescl = LocationIndexOfPoint.IndexOf(pts3, AUX.Last());

                                                        Geometry geompdenlines = ExtractLineByLocation.Extract(pts3, liptslinescl, lfptslinescl);

                                                        // enclose rota that envolve car points
                                                        liptslinescl = LocationIndexOfPoint.IndexOf(pts3, lptenrl.Last());
                                                        lfptslinescl = LocationIndexOfPoint.IndexOf(pts3, AUX.First());                                                    

                                                        Geometry geompdenlines2 = ExtractLineByLocation.Extract(pts3, liptslinescl, lfptslinescl);

                                                        // When the first tangent point lies nearer the last
                                                        // coordinate of AUX, the two pieces are swapped.
                                                        // This way ENLINES still ends at AUX.Last, where the
                                                        // other way is joined on.
                                                        if (lptenrl[0].Distance(AUX.First()) > lptenrl[0].Distance(AUX.Last()))
                                                        {
                                                            liptslinescl = LocationIndexOfPoint.IndexOf(pts3, lptenrl[0]);
                                                            lfptslinescl = LocationIndexOfPoint.IndexOf(pts3, AUX.First());

                                                            geompdenlines2 = ExtractLineByLocation.Extract(pts3, liptslinescl, lfptslinescl);

                                                            liptslinescl = LocationIndexOfPoint.IndexOf(pts3, lptenrl.Last());
                                                            lfptslinescl = LocationIndexOfPoint.IndexOf(pts3, AUX.Last());

                                                            geompdenlines = ExtractLineByLocation.Extract(pts3, liptslinescl, lfptslinescl);
                                                        }

                                                        ENLINES = geompdenlines.Coordinates.ToList();
                                                        ENCLOSEP = geompdenlines2.Coordinates.ToList();
                                                    }

                                                    List<Coordinate> pts1u = pts1.Coordinates.Distinct().ToList();

                                                    // The other way is turned so it starts next to
                                                    // AUX.Last, where ENLINES ends.
                                                    if (AUX.Last().Distance(pts1u.First()) > AUX.Last().Distance(pts1u.Last())) pts1u.Reverse();

                                                    // ROTLIST is the ENLINES list itself, so the appends
                                                    // below grow it.
                                                    List<Coordinate> ROTLIST = ENLINES;
                                                    // Its first and last coordinates coincide with the
                                                    // intersection coordinates, which already end
                                                    // ENLINES and start the reversed ENCLOSEP. With
                                                    // fewer than two distinct coordinates GetRange
                                                    // throws, and the catch skips this obstacle.
                                                    List<Coordinate> middle = pts1u.ToList().GetRange(1, pts1u.Count - 2);
                                                    List<Coordinate> secondpath = ENCLOSEP.ToList();
                                                    secondpath.Reverse();

                                                    foreach (Coordinate coord in middle.ToList()) ROTLIST.Add(coord);
                                                    foreach (Coordinate coord in secondpath.ToList()) ROTLIST.Add(coord);

                                                    LROT.Add(ROTLIST);
                                                }
                                            }
                                            else
                                            {
                                                if (!VOLTA)
                                                {
                                                    // Mirror of the pts2 branch, with pts1 as the chosen
                                                    // way round.
                                                    List<Coordinate> AUX = pts1.Coordinates.Distinct().ToList();
                                                    LineString pts3 = new LineString(AUX.ToArray());
                                                    // NTS
                                                    if (ebf1bf2 != null)
                                                    {
                                                        for (int pi = 0; pi < ebf1bf2.Coordinates.Length; pi++)
                                                        {
                                                            List<Coordinate> LCIRC = AGE_CIRCLE(ebf1bf2.Coordinates[pi], RAIO, RAIO / 10);
                                                            LineString ST1 = new LineString(LCIRC.ToArray());
                                                            if (ST1.IsWithinDistance(pts1, 0.1))
                                                            {
                                                                circles.Add(ST1);

                                                                Point pt1 = new Point(ebf1bf2.Coordinates[pi]);
                                                                GeometryFactory gf1 = new GeometryFactory();
                                                                DistanceOp distOp11 = new DistanceOp(l1, pt1);
                                                                Coordinate[] nearestPoints11 = distOp11.NearestPoints();

                                                                lptosrl.Add(nearestPoints11[0]);

                                                                DistanceOp distOp12 = new DistanceOp(pts3, pt1);
                                                                Coordinate[] nearestPoints12 = distOp12.NearestPoints();

                                                                lptenrl.Add(nearestPoints12[0]);

                                                                double angi = angpts(ebf1bf2.Coordinates[pi], nearestPoints11[0]);
                                                                double angf = angpts(ebf1bf2.Coordinates[pi], nearestPoints12[0]);

                                                                double incr = (angf - angi) / 6;

                                                                incr = included_angle(nearestPoints11[0], ebf1bf2.Coordinates[pi], nearestPoints12[0]) / 6;

                                                                if (AGE_ORIENTATION(nearestPoints11[0], ebf1bf2.Coordinates[pi], nearestPoints12[0]) == 2)
                                                                {
                                                                    incr *= -1;
                                                                }

                                                                List<Coordinate> LST = new List<Coordinate>();
                                                                for (int n = 0; n <= 6; n++)
                                                                {
                                                                    LST.Add(PolarPoint(ebf1bf2.Coordinates[pi], angi  , RAIO));
                                                                    angi += incr;
                                                                }
                                                                LROT.Add(LST);
                                                            }
                                                        }
                                                    }

                                                    List<Coordinate> ENCLOSEP = AUX.ToList();
                                                    if (lptenrl.Count > 1)
                                                    {
                                                        LinearLocation liptsencp = LocationIndexOfPoint.IndexOf(pts3, lptenrl[0]);
                                                        LinearLocation lfptsencp = LocationIndexOfPoint.IndexOf(pts3, lptenrl.Last());

                                                        Geometry geompdepen = ExtractLineByLocation.Extract(pts3, liptsencp, lfptsencp);

                                                        ENCLOSEP = geompdepen.Coordinates.ToList();
                                                    }

                                                    LROT.Add(ENCLOSEP);
                                                }
                                                else
                                                {
                                                    // Mirror of the VOLTA branch above, with pts1 chosen
                                                    // and pts2 as the other way.
                                                    List<Coordinate> AUX = pts1.Coordinates.Distinct().ToList();
                                                    LineString pts3 = new LineString(AUX.ToList().ToArray());

                                                    List<Coordinate> ENCLOSEP = AUX.ToList();
                                                    List<Coordinate> ENLINES = AUX.ToList();

                                                    if (ebf1bf2 != null)
                                                    {
                                                        for (int pi = 0; pi < ebf1bf2.Coordinates.Length; pi++)
                                                        {
                                                            List<Coordinate> LCIRC = AGE_CIRCLE(ebf1bf2.Coordinates[pi], RAIO, RAIO / 10);
                                                            LineString ST1 = new LineString(LCIRC.ToArray());
                                                            if (ST1.IsWithinDistance(pts1, 0.1))
                                                            {
                                                                circles.Add(ST1);

                                                                Point pt1 = new Point(ebf1bf2.Coordinates[pi]);
                                                                GeometryFactory gf1 = new GeometryFactory();
                                                                DistanceOp distOp11 = new DistanceOp(l1, pt1);
                                                                Coordinate[] nearestPoints11 = distOp11.NearestPoints();

                                                                lptosrl.Add(nearestPoints11[0]);

                                                                DistanceOp distOp12 = new DistanceOp(pts3, pt1);
                                                                Coordinate[] nearestPoints12 = distOp12.NearestPoints();

                                                                lptenrl.Add(nearestPoints12[0]);

                                                                double angi = angpts(ebf1bf2.Coordinates[pi], nearestPoints11[0]);
                                                                double angf = angpts(ebf1bf2.Coordinates[pi], nearestPoints12[0]);

                                                                double incr = (angf - angi) / 6;

                                                                incr = included_angle(nearestPoints11[0], ebf1bf2.Coordinates[pi], nearestPoints12[0]) / 6;

                                                                if (AGE_ORIENTATION(nearestPoints11[0], ebf1bf2.Coordinates[pi], nearestPoints12[0]) == 2)
                                                                {
                                                                    incr *= -1;
                                                                }

                                                                List<Coordinate> LST = new List<Coordinate>();
                                                                for (int n = 0; n <= 6; n++)
                                                                {
                                                                    LST.Add(PolarPoint(ebf1bf2.Coordinates[pi], angi  , RAIO));
                                                                    angi += incr;
                                                                }
                                                                LROT.Add(LST);
                                                            }
                                                        }
                                                    }

                                                    if (lptenrl.Count > 1)
                                                    {
                                                        // create buffer vs points
                                                        LinearLocation liptslinescl = LocationIndexOfPoint.IndexOf(pts3, lptenrl[0]);
                                                        LinearLocation lfptslinescl = LocationIndexOfPoint.IndexOf(pts3, AUX.Last());

                                                        Geometry geompdenlines = ExtractLineByLocation.Extract(pts3, liptslinescl, lfptslinescl);

                                                        // enclose rota that envolve car points
                                                        liptslinescl = LocationIndexOfPoint.IndexOf(pts3, lptenrl.Last());
                                                        lfptslinescl = LocationIndexOfPoint.IndexOf(pts3, AUX.First());

                                                        Geometry geompdenlines2 = ExtractLineByLocation.Extract(pts3, liptslinescl, lfptslinescl);

                                                        if (lptenrl[0].Distance(AUX.First()) > lptenrl[0].Distance(AUX.Last()))
                                                        {
	                                                        liptslinescl = LocationIndexOfPoint.IndexOf(pts3, lptenrl[0]);
	                                                        lfptslinescl = LocationIndexOfPoint.IndexOf(pts3, AUX.First());

	                                                        geompdenlines2 = ExtractLineByLocation.Extract(pts3, liptslinescl, lfptslinescl);

	                                                        liptslinescl = LocationIndexOfPoint.IndexOf(pts3, lptenrl.Last());
	                                                        lfptslinescl = LocationIndexOfPoint.IndexOf(pts3, AUX.Last());

	                                                        geompdenlines = ExtractLineByLocation.Extract(pts3, liptslinescl, lfptslinescl);
	                                                    }    

                                                        ENLINES = geompdenlines.Coordinates.ToList();
                                                        ENCLOSEP = geompdenlines2.Coordinates.ToList();
                                                    }

                                                    List<Coordinate> pts2u = pts2.Coordinates.Distinct().ToList();

                                                    if (AUX.Last().Distance(pts2u.First()) > AUX.Last().Distance(pts2u.Last())) pts2u.Reverse();

                                                    List<Coordinate> ROTLIST = ENLINES;
                                                    List<Coordinate> middle = pts2u.ToList().GetRange(1, pts2u.Count - 2);
                                                    List<Coordinate> secondpath = ENCLOSEP.ToList();
                                                    secondpath.Reverse();

                                                    foreach (Coordinate coord in middle.ToList()) ROTLIST.Add(coord);
                                                    foreach (Coordinate coord in secondpath.ToList()) ROTLIST.Add(coord);

                                                    LROT.Add(ROTLIST);
                                                }
                                            }
                                        }
                                    }

                                    // substitute "TO" points
                                    if (lptosrl.Count > 1)
                                    {
                                        LinearLocation liptsor = LocationIndexOfPoint.IndexOf(l1, lptosrl[0]);
                                        LinearLocation lfptsor = LocationIndexOfPoint.IndexOf(l1, lptosrl.Last());

                                        Geometry linearl = ExtractLineByLocation.Extract(l1, liptsor, lfptsor);
                                        linearl = linearl.Buffer(1, new BufferParameters
                                        {
                                            IsSingleSided = false,
                                            EndCapStyle = EndCapStyle.Flat,
                                            JoinStyle = NetTopologySuite.Operation.Buffer.JoinStyle.Round,
                                            QuadrantSegments = 64
                                        });

                                        lpols.Add(linearl);
                                    }
                                }
                            }
                        }
                    }
                    catch {}
                }

                // With no cut strip and INTER false, the line is kept unchanged, even if it
                // crosses an obstacle whose detour failed.
                if (lpols.Count > 0 | INTER)
                {
                    // Isolate areas of line obstacles
                    Geometry union = null;

                    // join all obstacles rested of the intersection
                    if (lpols.Count > 0)
                    {
                        union = lpols[0];

                        for (int j = 1; j < lpols.Count; j++)
                        {
                            union = union.Union(lpols[j]);
                        }
                    }

                    // additionally, review the polygon obstacles
                    List<Polygon> polyunion = new List<Polygon>();

                    // This loop has no catch, so a ring or buffer that fails here aborts the whole
                    // call.
                    for (int j = 0; j < LOBS.Count; j++)
                    {
                        LinearRing lr = new LinearRing(LOBS[j].ToArray());
                        Polygon pol = new Polygon(lr);
                        Geometry buffer = pol.Buffer(AFA);

                        for (int g = 0; g < buffer.NumGeometries; g++)
                        {
                            if (buffer.GetGeometryN(g) is Polygon newpol) polyunion.Add(newpol);
                        }

                        // The union holds the cut strips and every widened obstacle, so the line
                        // is removed wherever it runs inside any of them.
                        if (union != null) union = union.Union(buffer);
                        else union = buffer;
                    }

                    // union
                    MultiPolygon multipolyunion = new MultiPolygon(polyunion.ToArray());

                    if (l1.Intersects(union))
                    {
                        // What is left of the line outside all obstacles and strips. A multi-part
                        // result gives one piece per part.
                        Geometry difference = l1.Difference(union);

                        if (difference != null)
                        {
                            for (int c = 0; c < difference.NumGeometries; c++)
                            {
                                LROT.Add(difference.GetGeometryN(c).Coordinates.ToList());
                            }
                        }

                        // Remaining line parts, turns and detours go together to
                        // AGK_JOIN_LINES_2D. If LROT is empty, the line produces no output at all,
                        // for example a line lying wholly inside widened obstacles with no
                        // detours.
                        if (LROT.Count > 0)
                        {
                            List<List<Coordinate>> LUNION = AGK_JOIN_LINES_2D(LROT);
                            LNVSUL.AddRange(LUNION);
                        }
                    }
                    else
                    {
                        // The input list itself is added, not a copy, so the output shares it with
                        // LSUL.
                        LNVSUL.Add(LSUL[i]);
                    }
                }
                else
                {
                    LNVSUL.Add(LSUL[i]);
                }
            }

            LSUL = LNVSUL;

            return (LNVSUL, LNVIP);
        }
    }
}
