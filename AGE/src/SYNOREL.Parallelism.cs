using System;
using System.Collections.Generic;
using System.Linq;
using NetTopologySuite.Geometries;
using NetTopologySuite.Operation.Buffer;
using NetTopologySuite.Operation.Distance;

namespace AGE
{
    public partial class SYNOREL
    {
        /// <summary>
        /// One coordinate becomes a point buffer. A list whose last entry compares unequal to the
        /// first becomes a line buffer; otherwise it becomes a polygon buffer. Multi-part results
        /// are split into parts, and an empty input list returns an empty list.
        /// </summary>
        public static List<List<Coordinate>> AGE_BUFFER(List<List<Coordinate>> LLCOORDS, double DIST, bool UNIR)
        {
            List<List<Coordinate>> LLCOORDO = new List<List<Coordinate>>();
            List<Geometry> LPG = new List<Geometry>();
            foreach (List<Coordinate> LCOORDS in LLCOORDS)
            {
                if (LCOORDS.Count == 1)
                {
                    Geometry GEOMETRY = new Point(LCOORDS[0]).Buffer(DIST);
                    if (GEOMETRY!=null) LPG.Add(GEOMETRY);
                }
                else
                {
                    if (!Enumerable.Last(LCOORDS).Equals2D(LCOORDS[0]))
                    {
                        LineString LS = new LineString(LCOORDS.ToArray());
                        Geometry GEOMETRY = LS.Buffer(DIST);
                        if (GEOMETRY != null)
                        {
                            for (int p = 0; p < GEOMETRY.NumGeometries; p++)
                            {
                                LPG.Add(GEOMETRY.GetGeometryN(p));
                            }
                        }
                    }
                    else
                    {
                        LinearRing LG = new LinearRing(LCOORDS.ToArray());
                        Polygon POL = new Polygon(LG);
                        Geometry GEOMETRY = POL.Buffer(DIST);
                        if (GEOMETRY != null)
                        {
                            for (int p = 0; p < GEOMETRY.NumGeometries; p++)
                            {
                                LPG.Add(GEOMETRY.GetGeometryN(p));
                            }
                        }
                    }
                }
            }
            if (LPG.Count > 0)
            {
                if (UNIR)
                {
                    Geometry GPT = LPG[0];
                    // Overlapping buffers merge, so UNIR can return fewer lists than it received.
                    for (int i = 1; i < LPG.Count; i++) GPT = GPT.Union(LPG[i]);
                    for (int i = 0; i < GPT.NumGeometries; i++)
                    {
                        // For a polygon with holes, Coordinates gives the shell followed by the
                        // hole rings in one list.
                        List<Coordinate> LC = AGE_CONTROL_SPACES(GPT.GetGeometryN(i).Coordinates.ToList(),3,3);
                        LLCOORDO.Add(LC);
                    }
                }
                else
                {
                    for (int i = 0; i < LPG.Count; i++)
                    {
                        List<Coordinate> LC = AGE_CONTROL_SPACES(LPG[i].Coordinates.ToList(), 3, 3);
                        LLCOORDO.Add(LC);
                    }
                }
            }
            return LLCOORDO;
        }
        /// <summary>
        /// Works from the end nearer PTREF; on a tie it uses the last end. The label sits HT * 3.5
        /// out from that end, so HT = 2 gives 7 units. At least two coordinates are required.
        /// </summary>
        public static (Coordinate PTLABEL, double ANGLABEL, double TLENGTH) AGE_LABEL_LENGTH(List<Coordinate> LCOORDS, Coordinate PTREF, double HT)
        {
            Coordinate PTLABEL = PTREF; double ANGLABEL = 0; double TLENGTH = 0;
            LineString GEOMETRY = new LineString(LCOORDS.ToArray());
            // This is the full polyline length, whichever end is labelled.
            TLENGTH = GEOMETRY.Length;
            if (LCOORDS[0].Distance(PTREF)<Enumerable.Last(LCOORDS).Distance(PTREF))
            {
                ANGLABEL = angpts(LCOORDS[1], LCOORDS[0]); PTLABEL = PolarPoint(LCOORDS[0], ANGLABEL, HT*3.5);
            }
            else
            {
                ANGLABEL = angpts(LCOORDS[LCOORDS.Count-2], LCOORDS[LCOORDS.Count - 1]); PTLABEL = PolarPoint(LCOORDS[LCOORDS.Count - 1], ANGLABEL, HT*3.5);
            }
            // A left-pointing angle is turned by π so text does not run upside down; for example,
            // 2.5 becomes about 5.64.
            if (Math.Cos(ANGLABEL) < 0) ANGLABEL += Math.PI;
            return (PTLABEL,ANGLABEL,TLENGTH);
        }
        /// <summary>
        /// For each line, flat-capped buffers at DMIN and DMAX split the area around it into an
        /// inner zone and a DMIN–DMAX band. Pieces of the other lines inside either zone become
        /// 0.1-wide strips. DTOT is the total length of all lines. DPAR adds up each line's overlap
        /// with every strip, counting each strip separately.
        /// </summary>
        public static (List<List<Coordinate>> LLCOORDSA, double DTOT, double DPAR) AGE_PARALLELISM_OLD(List<List<Coordinate>> LCOORDS, double DMIN, double DMAX)
        {
            BufferParameters BUFPARAM = new BufferParameters()
            {
                IsSingleSided = false,
                EndCapStyle = EndCapStyle.Flat,
                JoinStyle = JoinStyle.Round
            };
            List<List<Coordinate>> LLCOORDSA = new List<List<Coordinate>>(),
                                   LLINT = new List<List<Coordinate>>(), LLNOINT = new List<List<Coordinate>>(), LLALL = new List<List<Coordinate>>();
            List<LineString> LBASE = new List<LineString>();
            foreach (List<Coordinate> LC in LCOORDS)
            {
                LineString LS = new LineString(LC.ToArray());
                LBASE.Add(LS);
            }
            MultiLineString MLS = new MultiLineString(LBASE.ToArray());
            List<Geometry> BUF1 = new List<Geometry>(), 
                           BUF2 = new List<Geometry>(), 
                           BUF = new List<Geometry>(), 
                           BUFDIF = new List<Geometry>();
            foreach (LineString LS in LBASE)
            {
                BufferOp BO = new BufferOp(LS, BUFPARAM);
                Geometry BUF1T = BO.GetResultGeometry(DMIN);
                // Flat caps keep both zones from reaching past the line's ends.
                Geometry BUFT = BO.GetResultGeometry(DMAX); 
                BUF1.Add(BUF1T);
                BUF2.Add((BUFT).Difference(BUF1T));
                BUF.Add(BUFT);
            }
            List<Geometry> LPARALELO = new List<Geometry>();
            for (int i = 0; i < BUF.Count; i++)
            {
                for (int j = 0; j < LBASE.Count; j++)
                {
                    if (j==i) continue;
                    // Cheap test against the DMAX buffer before the two intersections.
                    if (LBASE[j].Intersects(BUF[i]))
                    {
                        Geometry GI = LBASE[j].Intersection(BUF1[i]);
                        if (GI != null)
                        {
                            for (int k = 0; k < GI.NumGeometries; k++) LLINT.Add(GI.GetGeometryN(k).Coordinates.ToList());
                            LPARALELO.Add(GI.Buffer(0.1));
                        }
                        Geometry GII = LBASE[j].Intersection(BUF2[i]);
                        if (GII != null)
                        {
                            for (int k = 0; k < GII.NumGeometries; k++) LLNOINT.Add(GII.GetGeometryN(k).Coordinates.ToList());
                            LPARALELO.Add(GII.Buffer(0.1));
                        }
                    }
                }
            }
            List<List<Coordinate>> LINTER = new List<List<Coordinate>>();
            double DPAR = 0, DTOT = 0;
            foreach (LineString LS in LBASE)
            {
                DTOT += LS.Length;
                foreach (Geometry GP in LPARALELO)
                {
                    if (GP.Intersects(LS))
                    {
                        Geometry GI = GP.Intersection(LS);
                        if (GI != null)
                        {
                            for (int i = 0; i < GI.NumGeometries; i++)
                            {
                                LINTER.Add(GI.GetGeometryN(i).Coordinates.ToList());
                                DPAR += GI.GetGeometryN(i).Length;
                            }
                        }
                    }
                }
            }
            return (LINTER,DTOT,DPAR);
        }
        /// <summary>
        /// For each line, other lines whose buffer of 1.5 * DMAX touches it count as neighbours.
        /// The line is then clipped to the band between DMAX and 1.5 * DMAX, plus everything within
        /// DMIN. With DMAX = 10 and DMIN = 2, stretches 0–2 and 10–15 from a neighbour are kept,
        /// and 2–10 is dropped. DTOT and DPAR are never updated here, so both come back as 0.
        /// </summary>
        public static (List<List<Coordinate>> LLCOORDSA, double DTOT, double DPAR) AGE_PARALLELISM(List<List<Coordinate>> LCOORDS, double DMIN, double DMAX)
        {
            BufferParameters BUFPARAM = new BufferParameters()
            {
                IsSingleSided = false,
                EndCapStyle = EndCapStyle.Flat,
                JoinStyle = JoinStyle.Round
            };
            List<List<Coordinate>> LLCOORDSA = new List<List<Coordinate>>();
            double DTOT = 0, DPAR = 0;

            List<LineString> LBASE = new List<LineString>();
            List<Geometry> BUFT = new List<Geometry>();
            foreach (List<Coordinate> LC in LCOORDS)
            {
                LineString LS = new LineString(LC.ToArray());
                LBASE.Add(LS);
                // Buffers here use default round caps. They are built once per line and reused as
                // the neighbour filter.
                BUFT.Add(LS.Buffer(DMAX+DMAX*0.5));
            }
            for (int i=0; i<LBASE.Count; i++)
            {
                List<LineString> LPARALELOS = new List<LineString>();
                for (int j=0; j<LBASE.Count; j++)
                {
                    if (j==i) continue;
                    if (BUFT[j].Intersects(LBASE[i]))
                    {
                        LPARALELOS.Add(LBASE[j]);
                    }
                }
                if (LPARALELOS.Count > 0)
                {
                    MultiLineString MLS = new MultiLineString(LPARALELOS.ToArray());
                    Geometry BUF1 = MLS.Buffer(DMAX + DMAX*0.5);
                    Geometry BUF2 = MLS.Buffer(DMAX);
                    Geometry BUF3 = MLS.Buffer(DMIN);
                    BUF1 = BUF1.Difference(BUF2);
                    BUF1 = BUF1.Union(BUF3);
                    Geometry GI = LBASE[i].Intersection(BUF1);
                    if (GI != null)
                    {
                        for (int k = 0; k < GI.NumGeometries; k++)
                        {
                            LLCOORDSA.Add(GI.GetGeometryN(k).Coordinates.ToList());
                        }
                    }
                }
            }
            return (LLCOORDSA, DTOT, DPAR);
        }
        /// <summary>
        /// Builds a centreline between two lines. It requires at least two coordinates in each
        /// list, and it changes both caller lists by inserting vertices. DPROX and DDIST are not
        /// read. If the first pass yields no midpoints, LOUTP[0] below throws, and the catch
        /// returns the empty list.
        /// </summary>
        public static List<Coordinate> AGE_PARALLELISM(List<Coordinate> COORDS1, List<Coordinate> COORDS2, double DPROX, double DDIST, double MAXDIS)
        {
            List<Coordinate> LOUTP = new List<Coordinate>();
            // Adds a vertex 0.25 in from each end whenever the end segment is longer than 0.25.
            // Inserting at Count - 1 places the new vertex just before the last one.
            if (COORDS1[0].Distance(COORDS1[1]) > 0.25) COORDS1.Insert(1, PolarPoint(COORDS1[0], angpts(COORDS1[0], COORDS1[1]), 0.25));
            if (COORDS2[0].Distance(COORDS2[1]) > 0.25) COORDS2.Insert(1, PolarPoint(COORDS2[0], angpts(COORDS2[0], COORDS2[1]), 0.25));
            if (Enumerable.Last(COORDS1).Distance(COORDS1[COORDS1.Count - 2]) > 0.25) COORDS1.Insert(COORDS1.Count - 1, PolarPoint(Enumerable.Last(COORDS1), angpts(Enumerable.Last(COORDS1), COORDS1[COORDS1.Count - 2]), 0.25));
            if (Enumerable.Last(COORDS2).Distance(COORDS2[COORDS2.Count - 2]) > 0.25) COORDS2.Insert(COORDS2.Count - 1, PolarPoint(Enumerable.Last(COORDS2), angpts(Enumerable.Last(COORDS2), COORDS2[COORDS2.Count - 2]), 0.25));
            try
            {
                LineString LB1 = new LineString(COORDS1.ToArray());
                for (int i = 0; i < COORDS2.Count; i++)
                {
                    Point P2 = new Point(COORDS2[i]);
                    GeometryFactory GF = new GeometryFactory();
                    DistanceOp DIST2 = new DistanceOp(LB1, P2);
                    Coordinate[] PP = DIST2.NearestPoints();
                    // The first pass uses a fixed 2-unit limit. The second pass uses MAXDIS *
                    // 1.33333 instead, so MAXDIS = 3 allows about 4.
                    if (DIST2.Distance() < 2)
                    {
                        // A midpoint is skipped when a nearest point lands on an end vertex of
                        // either line. This keeps vertices lying off the ends of the other line
                        // out of the centreline.
                        if (PP[0] != COORDS1[0] && PP[0] != Enumerable.Last(COORDS1) && PP[1] != COORDS1[0] && PP[1] != Enumerable.Last(COORDS1))
                        {
                            Coordinate PC = new Coordinate((PP[0].X + PP[1].X) / 2d, (PP[0].Y + PP[1].Y) / 2d);
                            LOUTP.Add(PC);
                        }
                    }
                }
                LineString LB2 = new LineString(COORDS2.ToArray());
                for (int i = 0; i < COORDS1.Count; i++)
                {
                    Point P1 = new Point(COORDS1[i]);
                    GeometryFactory GF = new GeometryFactory();
                    DistanceOp DIST1 = new DistanceOp(LB2, P1);
                    Coordinate[] PP = DIST1.NearestPoints();
                    Coordinate PC = new Coordinate((PP[0].X + PP[1].X) / 2d, (PP[0].Y + PP[1].Y) / 2d);
                    if (DIST1.Distance() < MAXDIS * 1.33333)
                    {
                        if (PP[0] != COORDS2[0] && PP[0] != Enumerable.Last(COORDS2) && PP[1] != COORDS2[0] && PP[1] != Enumerable.Last(COORDS2))
                        {
                            // Splices PC in where the segment between the nearest points crosses a
                            // segment of LOUTP. A new point is added only if it is more than 0.25
                            // from both of its neighbours.
                            List<Coordinate> LOUTCOORDS = new List<Coordinate>() { LOUTP[0] };
                            bool INT = false, INCLU = false;
                            Coordinate PINT = new Coordinate(0, 0);
                            for (int j = 1; j < LOUTP.Count; j++)
                            {
                                (bool INT, Coordinate PINT) TINT = AGE_LINES_INTERSECTION(LOUTP[j - 1], LOUTP[j], PP[0], PP[1]);
                                INT = TINT.Item1; PINT = TINT.Item2;
                                if (INT)
                                {
                                    if (PC.Distance(LOUTP[j - 1]) > 0.25 && PC.Distance(LOUTP[j]) > 0.25) LOUTCOORDS.Add(PC);
                                    LOUTCOORDS.Add(LOUTP[j]); INCLU = true;
                                }
                                else
                                {
                                    LOUTCOORDS.Add(LOUTP[j]);
                                }
                            }
                            LOUTP = LOUTCOORDS;
                            // With no crossing, PC is attached to whichever end of LOUTP is
                            // nearer, with the same 0.25 spacing rule.
                            if (!INCLU)
                            {
                                if (LOUTP[0].Distance(PC) < Enumerable.Last(LOUTP).Distance(PC))
                                {
                                    if (PC.Distance(LOUTP[0]) > 0.25) LOUTP.Insert(0, PC);
                                }
                                else
                                {
                                    if (PC.Distance(Enumerable.Last(LOUTP)) > 0.25) LOUTP.Add(PC);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception) { }
            return LOUTP;
        }
        /// <summary>
        /// Rotates the list so it starts at the end vertex of the longest segment. With segment
        /// lengths 1, 5 and 2, POS = 2 and the order is p2, p3, p0, p1. On equal lengths the first
        /// one wins.
        /// </summary>
        public static List<Coordinate> AGE_REORDENA_COORDS(List<Coordinate> COORDS)
        {
            List<Coordinate> COORDSA = new List<Coordinate>();
            double DIST = 0;
            int POS = 0;
            for (int i=1; i<COORDS.Count; i++)
            {
                double D1 = COORDS[i - 1].Distance(COORDS[i]);
                if (D1>DIST)
                {
                    DIST = D1; POS = i; 
                }
            }
            for (int i=POS; i<COORDS.Count; i++)
            {
                COORDSA.Add(COORDS[i]);
            }
            for (int i=0; i<POS; i++)
            {
                COORDSA.Add(COORDS[i]);
            }
            // Distinct drops repeated coordinates, including the closing vertex of a ring, so the
            // result is open.
            return COORDSA.Distinct().ToList();
        }
        /// <summary>
        /// Restarts the ring at PTO by finding the first segment that crosses a 0.02-long segment
        /// through PTO. The result is PTO, then the vertices after the crossing, then those before
        /// it, then PTO again. If PTO is not on the ring, the result is PTO, every vertex but the
        /// last, then PTO.
        /// </summary>
        public static List<Coordinate> AGE_MUDA_INICIO(List<Coordinate> COORDS, Coordinate  PTO)
        {
            Coordinate PAUX1 = PolarPoint(PTO, 44, -0.01), PAUX2 = PolarPoint(PTO, 44, 0.01);
            LineString LPROX = new LineString(new List<Coordinate>() { PAUX1, PAUX2 }.ToArray());
            List<Coordinate> LP1 = new List<Coordinate>(),
                             LP2 = new List<Coordinate>() { PTO };
            bool PASSOU = false;
            for (int i=1; i < COORDS.Count; i++)
            {
                LineString LC = new LineString(new List<Coordinate>() { COORDS[i - 1], COORDS[i] }.ToArray());
                if (LC.Intersects(LPROX)) PASSOU = true;
                if (!PASSOU)
                {
                    LP1.Add(COORDS[i - 1]);
                }
                else
                {
                    // The start vertex of the crossing segment goes to LP1 only once.
                    if (LP2.Count == 1) LP1.Add(COORDS[i - 1]);
                    LP2.Add(COORDS[i]);
                }
            }
            LP2.AddRange(LP1); LP2.Add(PTO);
            return LP2;
        }
        /// <summary>
        /// Closes the caller's list in place when its ends are more than 0.001 apart, then shrinks
        /// it inward by AFA. All parts and holes of the result are merged into one distinct list
        /// and closed again. If the buffer is null, the input list itself is returned.
        /// </summary>
        public static List<Coordinate> AGE_AFASTA(List<Coordinate> COORDS, double AFA)
        {
            if (COORDS[0].Distance(Enumerable.Last(COORDS))> 0.001) COORDS.Add(COORDS[0]);
            List<Coordinate> LCORDSOUT = COORDS;
            LinearRing LR = new LinearRing(COORDS.ToArray());
            NetTopologySuite.Geometries.Polygon PP = new NetTopologySuite.Geometries.Polygon(LR);
            Geometry GB = PP.Buffer(-(AFA));
            if (GB != null)
            {
                LCORDSOUT = GB.Coordinates.Distinct().ToList();
                if (LCORDSOUT.Count > 0) LCORDSOUT.Add(Enumerable.First(LCORDSOUT));
            }
            return LCORDSOUT;
        }
        /// <summary>
        /// Same inward shrink, but each part is kept separately and parts with two or fewer
        /// coordinates are dropped. A full collapse gives an empty list.
        /// </summary>
        public static List<List<Coordinate>> AGE_AFASTA_BDY(List<Coordinate> COORDS, double AFA)
        {
            if (COORDS[0].Distance(Enumerable.Last(COORDS)) > 0.001) COORDS.Add(COORDS[0]);
            List<List<Coordinate>> LCORDSOUT = new List<List<Coordinate>>();
            LinearRing LR = new LinearRing(COORDS.ToArray());
            NetTopologySuite.Geometries.Polygon PP = new NetTopologySuite.Geometries.Polygon(LR);
            Geometry GB = PP.Buffer(-(AFA));
            if (GB != null)
            {
                for (int i=0; i<GB.NumGeometries; i++)
                {
                    if (GB.GetGeometryN(i).Coordinates.Count() > 2) LCORDSOUT.Add(GB.GetGeometryN(i).Coordinates.ToList());
                }
            }  
            return LCORDSOUT;
        }
        /// <summary>
        /// Closes each boundary in place when its ends are more than 0.1 apart. Only line pieces
        /// longer than 1 inside each polygon are kept, so point touches are dropped. Overlapping
        /// boundaries each add their own pieces.
        /// </summary>
        public static List<List<Coordinate>> AGE_CUT_LINE(List<Coordinate> COORDS, List<List<Coordinate>> LBDY)
        {
            List<List<Coordinate>> LOUT = new List<List<Coordinate>>();
            LineString LC = new LineString(COORDS.ToArray());
            foreach (List<Coordinate> LPG in LBDY)
            {
                if (Enumerable.Last(LPG).Distance(Enumerable.First(LPG)) > 0.1) LPG.Add(Enumerable.First(LPG));
                LinearRing LR = new LinearRing(LPG.ToArray());
                NetTopologySuite.Geometries.Polygon PP = new NetTopologySuite.Geometries.Polygon(LR);
                Geometry GB = PP.Intersection(LC);
                if (GB != null)
                {
                    for (int i=0; i<GB.NumGeometries; i++)
                    {
                        if (GB.GetGeometryN(i).Length > 1)
                        {
                            if (GB.GetGeometryN(i).Coordinates.Count() > 1)
                            {
                                LOUT.Add(GB.GetGeometryN(i).Coordinates.ToList());
                            }
                        }
                    }
                }
            }
            return LOUT;
        }
    }
}
