using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using NetTopologySuite;
using NetTopologySuite.Geometries;
using NetTopologySuite.Operation.Buffer;

namespace AGE
{
    public partial class SYNOREL
    {

        /// <summary>
        /// Returns, per contour level, a list of unordered two-point segments with Z set to 0, not
        /// joined into polylines. pt1, pt2 and pt3 index into ptx, pty and ptz, and edge lengths
        /// and angles are measured in plan only.
        /// </summary>
        public static List<List<List<CoordinateZ>>> extract_isolines(
            int npts, int ntri,
            double[] ptx,
            double[] pty,
            double[] ptz,
            int[] pt1,
            int[] pt2,
            int[] pt3,
            double MAXSZ,
            double zmin,
            double zmax,
            double DV
            )
        {
            List<List<double>> triangles = new List<List<double>>();
            List<List<List<double>>> lllc = new List<List<List<double>>>();

            for (int i = 0; i < npts; i++)
            {
                triangles.Add(new List<double> { ptx[i], pty[i], ptz[i] });
            }

            List<double> lgeraliso = new List<double>();
            List<List<List<CoordinateZ>>> isolines = new List<List<List<CoordinateZ>>>();

            for (int i = 0; i < ntri; i++)
            {
                double da = Math.Sqrt(Math.Pow(triangles[pt1[i]][0] - triangles[pt2[i]][0], 2) + Math.Pow(triangles[pt1[i]][1] - triangles[pt2[i]][1], 2));
                double db = Math.Sqrt(Math.Pow(triangles[pt2[i]][0] - triangles[pt3[i]][0], 2) + Math.Pow(triangles[pt2[i]][1] - triangles[pt3[i]][1], 2));
                double dc = Math.Sqrt(Math.Pow(triangles[pt3[i]][0] - triangles[pt1[i]][0], 2) + Math.Pow(triangles[pt3[i]][1] - triangles[pt1[i]][1], 2));

                // Each angle follows its edge in the same direction as the length above, so
                // PolarPoints from the first vertex walks toward the second.
                double ang1 = Math.Atan2(triangles[pt2[i]][1] - triangles[pt1[i]][1], triangles[pt2[i]][0] - triangles[pt1[i]][0]);
                double ang2 = Math.Atan2(triangles[pt3[i]][1] - triangles[pt2[i]][1], triangles[pt3[i]][0] - triangles[pt2[i]][0]);
                double ang3 = Math.Atan2(triangles[pt1[i]][1] - triangles[pt3[i]][1], triangles[pt1[i]][0] - triangles[pt3[i]][0]);

                int posit = 0;
                // DV must be positive or this loop never ends. Levels run zmin, zmin+DV, ...
                // strictly below zmax.
                for (double z = zmin; z < zmax; z += DV)
                {
                    List<NetTopologySuite.Geometries.Coordinate> lpoint = new List<NetTopologySuite.Geometries.Coordinate>();
                    // Levels are matched by exact double equality. Every triangle builds z by the
                    // same repeated addition from zmin, so all triangles reach the same values and
                    // share one isolines slot per level.
                    if (!lgeraliso.Contains(z))
                    {
                        lgeraliso.Add(z);
                        isolines.Add(new List<List<CoordinateZ>>());
                        posit = lgeraliso.Count - 1;
                    }
                    else
                    {
                        posit = lgeraliso.IndexOf(z);
                    }

                    // The comparisons are strict, so a vertex lying exactly on z counts as no
                    // crossing. Such a triangle yields at most one point for that level and adds
                    // no segment.
                    if (((triangles[pt1[i]][2] > z) && (triangles[pt2[i]][2] < z)) || ((triangles[pt2[i]][2] > z) && (triangles[pt1[i]][2] < z)))
                    {
                        double dif1 = (triangles[pt2[i]][2] - triangles[pt1[i]][2]) / da;
                        // Distance from pt1 along the edge to where it reaches z. dif1 is the rise
                        // per unit of plan length, so z1=10, z2=20, da=5 and z=12 give a slope of
                        // 2 and a point 1 unit from pt1 toward pt2.
                        double dif21 = (z - triangles[pt1[i]][2]) / dif1;
                        Coordinate ang11 = PolarPoints(new Coordinate(triangles[pt1[i]][0], triangles[pt1[i]][1]), ang1, dif21);
                        lpoint.Add(ang11);
                    }

                    if (((triangles[pt2[i]][2] > z) && (triangles[pt3[i]][2] < z)) || ((triangles[pt3[i]][2] > z) && (triangles[pt2[i]][2] < z)))
                    {
                        double dif2 = (triangles[pt3[i]][2] - triangles[pt2[i]][2]) / db;
                        double dif23 = (z - triangles[pt2[i]][2]) / dif2;
                        Coordinate ang22 = PolarPoints(new Coordinate(triangles[pt2[i]][0], triangles[pt2[i]][1]), ang2, dif23);
                        lpoint.Add(ang22);
                    }

                    if (((triangles[pt3[i]][2] > z) && (triangles[pt1[i]][2] < z)) || ((triangles[pt1[i]][2] > z) && (triangles[pt3[i]][2] < z)))
                    {
                        double dif3 = (triangles[pt1[i]][2] - triangles[pt3[i]][2]) / dc;
                        double dif24 = (z - triangles[pt3[i]][2]) / dif3;
                        Coordinate ang33 = PolarPoints(new Coordinate(triangles[pt3[i]][0], triangles[pt3[i]][1]), ang3, dif24);
                        lpoint.Add(ang33);
                    }

                    if (lpoint.Count == 2)
                    {
                        List<CoordinateZ> lgeralisotemp = new List<CoordinateZ>();
                        lgeralisotemp.Add(new CoordinateZ(lpoint[0].X, lpoint[0].Y, 0.0));
                        lgeralisotemp.Add(new CoordinateZ(lpoint[1].X, lpoint[1].Y, 0.0));
                        isolines[posit].Add(lgeralisotemp);
                    }
                }

                if ((da <= MAXSZ) && (db <= MAXSZ) && (dc <= MAXSZ))
                {
                    lllc.Add(new List<List<double>> { triangles[pt1[i]], triangles[pt2[i]], triangles[pt3[i]] });
                }
            }
            return isolines;
        }

        public static List<Coordinate> AGE_SMOOTH_CURVE(List<Coordinate> COORDS, double SPCSAMPLES, double MINSPC, double MAXSPC, double MINANG, double LENFAC, double RG = 0.0)
        {
            // COORDS needs at least two points for a LineString.
            LineString orig = new LineString(COORDS.ToArray());
            List<Coordinate> curva_suave = new List<Coordinate>();
            bool _OK = false;

            _OK = true;
            // A curve no longer than SPCSAMPLES comes back as an empty list.
            if (orig.Length > SPCSAMPLES)
            {
                // The sample count is rounded up to a multiple of 4 and the spacing recomputed so
                // samples fill the length evenly. Length 103 and spacing 10 give 10 samples,
                // rounded to 12, spacing about 8.58. The length test above keeps the count at 4 or
                // more.
                int SAMPLES = Convert.ToInt32(Math.Truncate(orig.Length / SPCSAMPLES));
                int rest = 0;
                Math.DivRem(SAMPLES, 4, out rest);
                if (rest > 0)
                    SAMPLES = SAMPLES + (4 - rest);
                SPCSAMPLES = orig.Length / SAMPLES;

                List<List<Coordinate>> lcoords = new List<List<Coordinate>>();

                COORDS = AGK_CURVE_SAMPLE(COORDS, SPCSAMPLES);
                List<double> LX = new List<double>();
                List<double> LY = new List<double>();
                for (int ii = 0; ii < COORDS.Count; ii++)
                {
                    LX.Add(COORDS[ii].X);
                    LY.Add(COORDS[ii].Y);
                }

                // Interpolates densely at ten times the sample count; AddPlineSuave then thins the
                // result to the spacing and angle limits.
                var result = InterpolateXY(LX.ToArray(), LY.ToArray(), LX.Count * 10);
                double[] x1 = result.Item1;
                double[] y1 = result.Item2;

                curva_suave = new List<Coordinate>();
                for (int i = 0; i < x1.Length; i++)
                    curva_suave.Add(new Coordinate(x1[i], y1[i]));
                
                curva_suave = AddPlineSuave(curva_suave, MINSPC, MAXSPC, MINANG);
            }
            return curva_suave;
        }

        public static double RG2ANG(double RG, double MINSPA)
        {
            // Angle in degrees from a radius and the minimum spacing: RG 5 and MINSPA 10 give 2 ×
            // atan(1) = 90.
            double rat = RG / (MINSPA / 2);
            double ang_sum = Math.Atan(rat) * 2.0;
            double ang_sum1 = (ang_sum / Math.PI) * 180.0;

            return ang_sum1;
        }

        /// <summary>
        /// Walks the curve from its start, choosing each next vertex among points MINSPC to MAXSPC
        /// ahead in 0.1 steps. MINANG is given in degrees.
        /// </summary>
        private static List<Coordinate> AGKSampleCurve(List<Coordinate> LPTS, double MINSPC, double MAXSPC, double MINANG, double LENFAC)
        {
            List<Coordinate> newpts = new List<Coordinate>();
            LineString ln = new LineString(LPTS.ToArray());
            double totallen = ln.Length;
            newpts.Add(LPTS[0]);
            double dst = 0;
            MINANG = (MINANG / 180.0) * Math.PI;
        
            while (dst < totallen)
            {
                Coordinate ptang = new Coordinate(0, 0);

                if (dst == 0)
                {
                    double ang = angpts(LPTS[1], LPTS[0]);
                    ptang = PolarPoint(LPTS[0], ang, 1.0);
                }
                else
                {
                    ptang = newpts[newpts.Count - 2];
                }
                Coordinate newpt = new Coordinate(0, 0);
                double newsp = MAXSPC;

                Coordinate maxanglept = new Coordinate(0, 0);
                double maxangle = 0.0;
                double maxanglesp = MAXSPC;

                // Spans are tried from longest to shortest, and each qualifying span overwrites
                // the previous one. The shortest span that passes both tests is kept.
                for (double span = MAXSPC; span >= MINSPC; span -= 0.1)
                {
                    if ((dst + span) < totallen)
                    {
                        Coordinate coord_pt = GetPointAtDist(LPTS, dst + span);
                        // A point with X exactly 0 is treated as not found, both here and in the
                        // check below.
                        if (coord_pt.X != 0.0)
                        {
                            double incl = included_angle(ptang, newpts.Last(), coord_pt);

                            if (incl > maxangle)
                            {
                                maxangle = incl;
                                maxanglept = coord_pt;
                                maxanglesp = span;
                            }
                            if (incl >= MINANG)
                            {
                                // Chord-to-span ratio test: with LENFAC 0.9, a 10-unit span is
                                // accepted only when the straight distance is at least 9.
                                if (DistPts(newpts.Last(), coord_pt) / span >= LENFAC)
                                {
                                    newpt = coord_pt;
                                    newsp = span;
                                }
                            }
                        }
                    }
                }
                if (newpt.X != 0.0)
                {
                    newpts.Add(newpt);
                    dst += newsp;
                }
                else
                {
                    // When no span passed both tests, fall back to the candidate with the largest
                    // angle. If there was none, finish at the last point.
                    if (maxangle > 0.0)
                    {
                        newpts.Add(maxanglept);
                        dst += maxanglesp;
                    }
                    else
                    {
                        newpts.Add(LPTS.Last());
                        dst = totallen;
                    }
                }
            }
            return newpts;
        }

        /// <summary>
        /// Rebuilds the line with vertices spaced between MINSPA and MAXSPA, each span growing in
        /// 0.5 steps while the angle test still holds. The original first and last points are kept.
        /// </summary>
        public static List<Coordinate> AddPlineSuave(List<Coordinate> ptColl, double MINSPA, double MAXSPA, double MINANG)
        {
            LineString ls1 = new LineString(ptColl.ToArray());
            double dstcur = 0.0;
            double maxdst = ls1.Length;
            List<Coordinate> update_pline = new List<Coordinate>();
            double ANG = (MINANG / 180.0) * Math.PI;
            Coordinate pt_ant = ptColl[0];
            Coordinate pt_atu = ptColl[0];
            update_pline.Add(new Coordinate(pt_ant.X, pt_ant.Y));
            double sobr = MAXSPA;


            while (dstcur < maxdst)
            {
                if (update_pline.Count == 1)
                {
                    // The first span uses MAXSPA only when it is under a tenth of the total
                    // length. Otherwise it shrinks by 0.5 per pass, and if it falls below MINSPA
                    // the loop stops and only the start point is returned.
                    if (sobr < maxdst / 10)
                    {
                        dstcur = sobr;
                        pt_atu = GetPointAtDist(ptColl, dstcur);
                        update_pline.Add(new Coordinate(pt_atu.X, pt_atu.Y));
                    }
                    else
                    {
                        sobr = sobr - 0.5;
                        if (sobr < MINSPA)
                        {
                            break;
                        }
                        else
                            dstcur = sobr;
                    }
                }
                else
                {
                    sobr = MINSPA;
                    bool SW = false;

                    while (SW == false)
                    {
                        Coordinate pt_new = GetPointAtDist(ptColl, dstcur + sobr);

                        // Past the end: dstcur is pushed beyond maxdst so the outer loop ends. The
                        // original end point is appended afterwards.
                        if (dstcur + sobr > maxdst)
                        {
                            dstcur = maxdst + 1;
                            SW = true;
                            break;
                        }
                        else
                        {
                            // While the angle for the last two kept points and the candidate stays
                            // at or above MINANG, the span keeps growing. The first candidate that
                            // drops below it, or reaching MAXSPA, fixes the next vertex.
                            if (included_angle(update_pline[update_pline.Count - 2], update_pline[update_pline.Count - 1]
                                , new Coordinate(pt_new.X, pt_new.Y)) >= ANG)
                            {
                                pt_atu = pt_new;
                                if (sobr + 0.5 > MAXSPA)
                                {
                                    dstcur = dstcur + sobr;
                                    update_pline.Add(new Coordinate(pt_atu.X, pt_atu.Y));
                                    SW = true;
                                    break;
                                }
                                else
                                {
                                    sobr = sobr + 0.5;
                                }
                            }
                            else
                            {
                                dstcur = dstcur + sobr;
                                pt_atu = pt_new;
                                update_pline.Add(new Coordinate(pt_atu.X, pt_atu.Y));
                                SW = true;
                                break;
                            }
                        }
                    }
                }
            }
            if (update_pline.Count > 1)
                update_pline.Add(ptColl.Last());
            return update_pline;
        }

        public static List<List<Coordinate>> AGE_ROAD_OLD(List<MultiPolygon> LBND, List<LineString> LCURVE, double SPC)
        {
            BufferParameters bufferp = new BufferParameters
            {
                IsSingleSided = false,
                EndCapStyle = EndCapStyle.Round,
                JoinStyle = NetTopologySuite.Operation.Buffer.JoinStyle.Mitre,
            };
            List<Geometry> ds = new List<Geometry>();

            Polygon[] polys = new Polygon[LCURVE.Count];
            for (int i = 0; i < LCURVE.Count; i++)
            {
                LineString ln = LCURVE[i];
                // Half of SPC on each side gives a corridor SPC wide. Mitre joins keep the
                // corridor's corners sharp.
                Geometry buffered = ln.Buffer(SPC/2.0, bufferp);
                if (buffered != null)
                {
                    Polygon poly = buffered as Polygon ?? new Polygon(new LinearRing(buffered.Coordinates));
                    polys[i] = poly;
                }
            }
            MultiPolygon multi = new MultiPolygon(polys);

            foreach (MultiPolygon ply in LBND)
            {
                try
                {
                    // Boundaries that touch no corridor, and any whose overlay throws, are left
                    // out of the result.
                    if (ply.Intersects(multi))
                    {
                        Geometry result = ply.Difference(multi);
                        if (result != null)
                        {
                            for (int i = 0; i < result.NumGeometries; i++)
                            {
                                ds.Add(result.GetGeometryN(i));
                            }
                        }
                    }
                }
                catch
                {

                }
            }

            List<List<Coordinate>> LCOORDS = new List<List<Coordinate>>();
            foreach (Geometry gm in ds)
            {
                Coordinate[] coo2 = gm.Coordinates;
                List<Coordinate> lcoo = new List<Coordinate>();
                foreach (Coordinate c in coo2)
                {
                    lcoo.Add(new Coordinate(c.X, c.Y));
                }
                LCOORDS.Add(lcoo);
            }
            return LCOORDS;
        }

        public static (List<List<Coordinate>>, List<List<Coordinate>>) AGE_ROAD(List<MultiPolygon> LBND, List<LineString> LCURVE, double SPC)
        {
            BufferParameters bufferp = new BufferParameters
            {
                IsSingleSided = false,
                EndCapStyle = EndCapStyle.Round,
                JoinStyle = NetTopologySuite.Operation.Buffer.JoinStyle.Mitre,
            };
            List<MultiPolygon> ds = new List<MultiPolygon>();
            List<List<Coordinate>> LCOORDS = new List<List<Coordinate>>();
            List<Geometry> ls_ret = new List<Geometry>();
            List<List<Coordinate>> ls_coord = new List<List<Coordinate>>();

            if (LBND.Count > 0 && LCURVE.Count > 0)
            {
                // All corridors are merged into one area and all boundaries into another before a
                // single difference, so overlapping corridors are cut only once.
                Geometry polys = LCURVE[0].Buffer(SPC / 2.0, bufferp);

                for (int i = 1; i < LCURVE.Count; i++)
                {
                    Geometry buffered = LCURVE[i].Buffer(SPC / 2.0, bufferp);
                    if (buffered != null)
                    {
                        polys = polys.Union(buffered);
                    }
                }
                Geometry multi = LBND[0];
                for (int i = 1; i < LBND.Count; i++)
                {
                    multi = multi.Union(LBND[i]);
                }

                if (multi.Intersects(polys))
                {
                    Geometry result = multi.Difference(polys);
                    if (result != null)
                    {
                        for (int i = 0; i < result.NumGeometries; i++)
                        {
                            ls_ret.Add(result.GetGeometryN(i));
                        }
                    }
                }
                else
                {
                    // With no overlap, the merged boundary is returned whole as one entry.
                    ls_ret.Add(multi);
                }

                foreach (Geometry gm in ls_ret)
                {
                    // A part with holes gives its shell and hole vertices in one flat list, with Z
                    // dropped.
                    Coordinate[] coords = gm.Coordinates;
                    List<Coordinate> lcoo = new List<Coordinate>();
                    foreach (Coordinate c in coords)
                    {
                        lcoo.Add(new Coordinate(c.X, c.Y));
                    }
                    if(lcoo.Count > 0) 
                        LCOORDS.Add(lcoo);
                }
            }
            // The second list is always empty. Both lists are empty when LBND or LCURVE is empty.
            return (LCOORDS, ls_coord);
        }

        public static (List<List<Coordinate>>, List<List<Coordinate>>) AGE_UNION(List<MultiPolygon> LBND, double MAXW)
        {
            BufferParameters bufferp = new BufferParameters
            {
                IsSingleSided = false,
                EndCapStyle = EndCapStyle.Round,
                JoinStyle = NetTopologySuite.Operation.Buffer.JoinStyle.Round,
                SimplifyFactor = 0.1,
            };
            List<MultiPolygon> ds = new List<MultiPolygon>();
            List<List<Coordinate>> LCOORDS = new List<List<Coordinate>>();
            List<Geometry> ls_ret = new List<Geometry>();
            List<List<Coordinate>> ls_coord = new List<List<Coordinate>>();

            foreach (MultiPolygon mply in LBND)
            {
                Geometry buffered = mply.Buffer(MAXW, bufferp);
                if (buffered != null)
                    ls_ret.Add(buffered);
            }

            if (ls_ret.Count > 0)
            {
                Geometry multi = ls_ret[0];
                for (int i = 1; i < ls_ret.Count; i++)
                    multi = multi.Union(ls_ret[i]);

                // Growing by MAXW, merging and shrinking by MAXW closes gaps narrower than about 2
                // × MAXW, while outer edges return close to where they were. Two squares 3 apart
                // with MAXW 2 come back joined.
                multi = multi.Buffer(-MAXW, bufferp);

                ls_ret = new List<Geometry>();
                for (int i = 0; i < multi.NumGeometries; i++)
                {
                    ls_ret.Add(multi.GetGeometryN(i));
                }

            }

            foreach (Geometry gm in ls_ret)
            {
                var coords = gm.Coordinates;
                List<Coordinate> lcoo = new List<Coordinate>();
                foreach (Coordinate c in coords)
                {
                    lcoo.Add(new Coordinate(c.X, c.Y));
                }
                if (lcoo.Count > 0)
                    LCOORDS.Add(lcoo);
            }

            // The second list is always empty.
            return (LCOORDS, ls_coord);
        }

        public static List<List<Coordinate>> AGE_MERGE(List<List<Coordinate>> LLCOORDS, double RAIO)
        {
            BufferParameters bufferp = new BufferParameters
            {
                IsSingleSided = false,
                EndCapStyle = EndCapStyle.Round,
                JoinStyle = NetTopologySuite.Operation.Buffer.JoinStyle.Round,
                SimplifyFactor = 0.1,
            };

            List<Geometry> buff_ret = new List<Geometry>();
            foreach (List<Coordinate> LCOORDS in LLCOORDS)
            {
                // Each coordinate list is a closed ring (at least four points) for a Polygon.
                Polygon line = new Polygon(new LinearRing(LCOORDS.ToArray()));
                Geometry buffered = line.Buffer(RAIO, bufferp);
                if (buffered != null)
                    buff_ret.Add(buffered);
            }

            if (buff_ret.Count > 0)
            {
                Geometry multi = buff_ret[0];
                for (int i = 1; i < buff_ret.Count; i++)
                    multi = multi.Union(buff_ret[i]);

                // Applies the same grow-merge-shrink to the area buffers, so areas within about 2
                // × RAIO merge into one, while outer edges return close to where they were.
                multi = multi.Buffer(-RAIO, bufferp);

                buff_ret = new List<Geometry>();
                for (int i = 0; i < multi.NumGeometries; i++)
                {
                    buff_ret.Add(multi.GetGeometryN(i));
                }

            }

            List<List<Coordinate>> ls_coord = new List<List<Coordinate>>();

            foreach (Geometry gm in buff_ret)
            {
                Coordinate[] coords = gm.Coordinates;
                List<Coordinate> lcoo = new List<Coordinate>();
                foreach (Coordinate c in coords)
                {
                    lcoo.Add(new Coordinate(c.X, c.Y));
                }
                if(lcoo.Count > 0)
                    ls_coord.Add(lcoo);
            }

            return ls_coord;

        }

    }
}
