using NetTopologySuite.Geometries;
using NetTopologySuite.Operation.Buffer;
using System.Collections.Generic;
using System.Linq;

namespace AGE
{
    public partial class SYNOREL
    {
        /// <summary>
        /// Returns (pass centre lines, crop rows, final pass when SPC is zero or negative, final
        /// pass when SPC is positive). Each list holds one point list per buffer part, across all
        /// boundaries.
        /// </summary>
        public static (List<List<Coordinate>>
            ,List<List<Coordinate>>
            ,List<List<Coordinate>>
            ,List<List<Coordinate>>) AGE_HEADLANDS(List<List<Coordinate>> LBNDS,int NLINES,double SPC, bool WITHCROP, double QTDCROP, double SPCCROP, bool ROUND)
        {
            // Single-sided, flat caps, round joins. One BufferOp per boundary is reused for every
            // distance.
            BufferParameters BUFFPAR = new BufferParameters()
            {
                IsSingleSided = true,
                EndCapStyle = EndCapStyle.Flat,
                JoinStyle = JoinStyle.Round
            };

            List<List<Coordinate>> LHEADLANDS = new List<List<Coordinate>>();
            List<List<Coordinate>> LCROPPED = new List<List<Coordinate>>();
            List<List<Coordinate>> LFIRSTHEAD = new List<List<Coordinate>>();
            List<List<Coordinate>> LLASTHEAD = new List<List<Coordinate>>();

            bool ISPAIR = false;
            // QTDCROP counts as even only when it is a whole even number, so 3 and 3.5 both count
            // as odd.
            if (System.Math.Truncate(QTDCROP/2) * 2 == QTDCROP)
            {
                ISPAIR = true;
            }

            for (int k = 0; k < LBNDS.Count; k++)
            {
                List<Coordinate> LPTB = LBNDS[k];
                bool isok = false;
                isok = true;
                if (isok)
                {
                    LinearRing LR_TMP = new LinearRing(LPTB.ToArray());
                    Polygon POLY_TMP = new Polygon(LR_TMP);
                    Coordinate CENTHEAD = POLY_TMP.Centroid.Coordinate;
                    LineString LBOUNDARY = new LineString(LPTB.ToArray());
                    BufferOp BOP = new BufferOp(POLY_TMP,BUFFPAR);
                    double DIR = 1;
                    double DIS = 0;
                    // There are NLINES+1 steps: the first and last add half a spacing, the others
                    // a whole one. NLINES=3, SPC=4 gives centres at 2, 6 and 10, and a final edge
                    // at 12.
                    for (int i = 1; i < NLINES + 2; i++)
                    {
                        if (i == 1 || i == NLINES+1)
                        {
                            DIS += (SPC / 2);
                        }
                        else
                        {
                            DIS += SPC;
                        }

                        // A negative SPC makes every distance negative, so its sign sets the side
                        // of the offset.
                        Geometry GBUFFER = BOP.GetResultGeometry(DIS * DIR);
                        if (GBUFFER != null && !GBUFFER.IsEmpty)
                        {
                            for (int j = 0; j < GBUFFER.NumGeometries; j++)
                            {
                                List<Coordinate> LPTS = new List<Coordinate>();
                                for (int f = 0; f < GBUFFER.GetGeometryN(j).Coordinates.Count(); f++)
                                {
                                    LPTS.Add(GBUFFER.GetGeometryN(j).Coordinates[f]);
                                }
                                // The first coordinate is appended again, so a part keeps both its
                                // start and a repeated closing point.
                                LPTS.Add(GBUFFER.GetGeometryN(j).Coordinates[0]);
                                List<Coordinate> LPTSNOTBOUND = new List<Coordinate>();
                                for(int f = 0; f < LPTS.Count(); f++)
                                {
                                    // Points exactly equal to a boundary vertex are dropped,
                                    // leaving only offset points.
                                    if (!LPTB.Contains(LPTS[f]))
                                    {
                                        LPTSNOTBOUND.Add(LPTS[f]);
                                    }
                                }

                                // Only the half-spacing edge after the last pass goes to the
                                // first/last lists, and it gets no crop rows.
                                if (i != NLINES + 1)
                                {
                                    LHEADLANDS.Add(LPTSNOTBOUND);
                                }
                                else if (SPC > 0)
                                {
                                    LLASTHEAD.Add(LPTSNOTBOUND);
                                }
                                else
                                {
                                    LFIRSTHEAD.Add(LPTSNOTBOUND);
                                }

                                if (i != NLINES + 1)
                                {
                                    int DIRCROP = 1;

                                    if (WITHCROP)
                                    {
                                        // An odd count puts a row on the pass centre itself.
                                        if (System.Math.Truncate(QTDCROP / 2) * 2 < QTDCROP)
                                        {
                                            LCROPPED.Add(LPTSNOTBOUND);
                                        }

                                        // L=0 lays rows on the positive side and L=1 on the
                                        // negative side. DIS2 restarts for each side.
                                        for (int L = 0; L < 2; L++)
                                        {
                                            double DIS2 = 0;

                                            for (int p = 0; p < System.Math.Truncate(QTDCROP / 2); p++)
                                            {
                                                LPTS = new List<Coordinate>();
                                                double SPCRET = SPCCROP;

                                                // Even counts start half a row spacing from the
                                                // centre: QTDCROP=4, SPCCROP=0.5 gives ±0.25 and
                                                // ±0.75. Odd counts start a full spacing out:
                                                // QTDCROP=3 gives 0 and ±0.5.
                                                if (ISPAIR && p == 0)
                                                {
                                                    DIS2 = SPCCROP / 2;
                                                }
                                                else
                                                {
                                                    DIS2 += SPCCROP;
                                                }
                                                Geometry GBUFFERC = BOP.GetResultGeometry(DIS * DIR + DIS2 * DIRCROP);
                                                if (GBUFFERC == null || j >= GBUFFERC.NumGeometries || GBUFFERC.GetGeometryN(j).IsEmpty)
                                                {
                                                    continue;
                                                }
                                                // Takes part j of the crop buffer to match the pass
                                                // part being processed.
                                                for (int f = 0; f < GBUFFERC.GetGeometryN(j).Coordinates.Count(); f++)
                                                {
                                                    LPTS.Add(GBUFFERC.GetGeometryN(j).Coordinates[f]);
                                                }
                                                LPTS.Add(GBUFFERC.GetGeometryN(j).Coordinates[0]);
                                                LPTSNOTBOUND = new List<Coordinate>();
                                                for (int f = 0; f < LPTS.Count(); f++)
                                                {
                                                    if (!LPTB.Contains(LPTS[f]))
                                                    {
                                                        LPTSNOTBOUND.Add(LPTS[f]);
                                                    }
                                                }
                                                LCROPPED.Add(LPTSNOTBOUND);
                                            }

                                            DIRCROP = -1;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return (LHEADLANDS, LCROPPED, LFIRSTHEAD, LLASTHEAD);
        }
    }
}
