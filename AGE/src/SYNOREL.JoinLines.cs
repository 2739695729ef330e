using NetTopologySuite.Geometries;
using NetTopologySuite.Operation.Linemerge;
using System;
using System.Collections.Generic;
using System.Linq;

namespace AGE
{
    public partial class SYNOREL
    {

        public static List<List<Coordinate>>AGK_JOIN_LINES_2D(List<List<Coordinate>> LLCOORDS)
        {


            List<List<Coordinate>> RES = new List<List<Coordinate>>();

            
            bool joiningLines=true;
            
            while (joiningLines)
            {

                List<Coordinate> currentLine = LLCOORDS[0].ToList();
                // The slot is emptied so the seed cannot match itself. This writes into the
                // caller's outer list, and joined pieces are reversed in place. The input needs at
                // least one piece.
                LLCOORDS[0] = new List<Coordinate>();
                
                bool updated=false;
                if (currentLine.Count > 1) updated = true;

                while (updated)
                {
                    updated = false;
                    for (int i = 0; i < LLCOORDS.Count; i++)
                    {
                        List<Coordinate> toJoinLine = LLCOORDS[i];
                        if (toJoinLine.Count > 0)
                        {
                            // Bit flags for which ends touch within 0.1: 1 start-start, 2
                            // start-end, 4 end-start, 8 end-end. Only a single flag joins. A piece
                            // matching on two or more ends, such as a short or closed one, is left
                            // for a later chain.
                            int opc = 0;
                            if (toJoinLine[0].Distance(currentLine[0]) < 0.1) opc += 1;
                            if (toJoinLine[0].Distance(currentLine.Last()) < 0.1) opc += 2;
                            if (toJoinLine.Last().Distance(currentLine[0]) < 0.1) opc += 4;
                            if (toJoinLine.Last().Distance(currentLine.Last()) < 0.1) opc += 8;


                            if (opc == 1)
                            {
                                toJoinLine.Reverse();
                                // The shared vertex is kept once: the current line's first point
                                // is dropped because the joined piece already ends there.
                                toJoinLine.AddRange(currentLine.ToList().GetRange(1, currentLine.Count - 1));
                                currentLine = toJoinLine;

                            }
                            if (opc == 2)
                            {
                                toJoinLine.Reverse();
                                // Both are reversed, so the piece leads into the chain from its
                                // far end and the result runs opposite to the original chain.
                                currentLine.Reverse();
                                toJoinLine.AddRange(currentLine.ToList().GetRange(1, currentLine.Count - 1));
                                currentLine = toJoinLine;

                            }
                            if (opc == 4)
                            {
                                toJoinLine.AddRange(currentLine.ToList().GetRange(1, currentLine.Count - 1));
                                currentLine = toJoinLine;


                            }
                            if (opc == 8)
                            {
                                currentLine.Reverse();
                                toJoinLine.AddRange(currentLine.ToList().GetRange(1, currentLine.Count - 1));
                                currentLine = toJoinLine;

                            }
                            if (opc == 1 || opc == 2 || opc == 4 || opc == 8)
                            {
                                LLCOORDS[i] = new List<Coordinate>();
                                updated = true;
                                
                            }
                            
                        }
                    }


                }
                RES.Add(currentLine.ToList());
                joiningLines = false;


                List<List<Coordinate>> NLL = new List<List<Coordinate>>();
                foreach (List<Coordinate> p in LLCOORDS.ToList())
                    if (p.Count > 0)
                        NLL.Add(p.ToList());


                LLCOORDS = NLL.ToList();
                if (LLCOORDS.Count > 0) joiningLines = true;

            }

            List<List<Coordinate>> NRES = new List<List<Coordinate>>();
            foreach (List<Coordinate> l in RES)
            {
                if (l.Count > 0)
                {
                    Coordinate initial = l.First();
                    List<Coordinate> nlist = new List<Coordinate>() { initial };
                    for (int i = 1;i<l.Count;i++)
                    {
                        double dist = initial.Distance(l[i]);
                        // Points within 0.0001 of the last kept point are dropped.
                        if (dist>0.0001)
                        {
                            nlist.Add(l[i]);
                            initial = l[i];
                        }
                    }
                     
                    if (nlist.Count>1)
                    NRES.Add(nlist);


                }
            }
            // If every chain collapses to one point, the uncleaned chains are returned instead.
            if (NRES.Count > 0) RES = NRES;

            return RES;
        }
        
 
       

        public static List<List<Coordinate>> AGK_JOIN_LINES(List<List<CoordinateZ>>LCOORDS)
        {
            

            List<List<Coordinate>> RES = new List<List<Coordinate>>();


            if (LCOORDS.Count > 0)
            {
                List<LineString> linestrings = new List<LineString>();

                foreach (List<CoordinateZ> RESoGEO in LCOORDS)
                {
                    LineString lc;

                    // Each piece needs at least two points to form a LineString.
                    Coordinate[] coordinates = RESoGEO.ToArray();
                    lc = new LineString(coordinates);

                    linestrings.Add(lc);
                }


                // Pieces merge only at exactly equal endpoints. Output order may differ from input
                // order.
                LineMerger lineMerger = new LineMerger();
                lineMerger.Add(linestrings);
                var mergedLineStrings = lineMerger.GetMergedLineStrings();




                foreach (Geometry geometry in mergedLineStrings)
                {
                    RES.Add(geometry.Coordinates.ToList());
                }
            }
            return RES;

        }

        


        public static (List<List<Coordinate>> COORDS, List<string> HANDLES) AGK_JOIN_LINES_SPACE(List<List<Coordinate>> LCOORDS, List<string> LHANDLES, double MAXSP)
        {

            List<List<Coordinate>> RES = new List<List<Coordinate>>();
            List<string> RESH = new List<string>();

            List<NODES> lnodes = new List<NODES>();



            List<LineString> linestrings = new List<LineString>();


            for (int i = 0; i < LCOORDS.Count; i++)
            {

                LineString lc = new LineString(LCOORDS[i].ToArray());



                linestrings.Add(lc);

                // The hash code tags both endpoints of one piece, so a piece never bridges to
                // itself. 0 marks an endpoint already paired.
                int code = lc.GetHashCode();
                Coordinate pstart = lc.Coordinates[0];
                Coordinate pend = lc.Coordinates.Last();


                //nodes
                NODES n1 = new NODES();
                n1.CODE = code;
                n1.COORD = pstart;
                n1.HANDLE = LHANDLES[i];



                lnodes.Add(n1);


                NODES n2 = new NODES();
                n2.CODE = code;
                n2.COORD = pend;
                n2.HANDLE = LHANDLES[i];



                lnodes.Add(n2);


            }


            for (int i = 0; i < lnodes.Count; i++)
            {
                if (lnodes[i].CODE == 0) continue;



                double clsmindist = double.MaxValue;
                int clscode = -1;
                for (int ii = 0; ii < lnodes.Count; ii++)
                {

                    if (lnodes[ii].CODE != 0)
                        if (lnodes[i].CODE != lnodes[ii].CODE)
                        {



                            double dist = lnodes[i].COORD.Distance(lnodes[ii].COORD);

                            // Strictly closer than MAXSP, and only the nearest candidate is kept.
                            if (dist < MAXSP)
                            {

                                if (dist < clsmindist)
                                {

                                    clsmindist = dist;
                                    clscode = ii;

                                }

                            }

                        }
                }

                if (clscode != -1)
                {
                    lnodes[clscode].CODE = 0;
                    lnodes[i].CODE = 0;


                    // The gap becomes a two-point segment, so the merger sees the pieces as
                    // touching.
                    linestrings.Add(new LineString(new Coordinate[] { lnodes[i].COORD, lnodes[clscode].COORD }));
                    // Each linked handle is listed once. LHANDLES must have an entry for every
                    // piece.
                    if (!RESH.Contains(lnodes[i].HANDLE)) RESH.Add(lnodes[i].HANDLE);
                    if (!RESH.Contains(lnodes[clscode].HANDLE)) RESH.Add(lnodes[clscode].HANDLE);



                }
            }






            LineMerger lineMerger = new LineMerger();
            lineMerger.Add(linestrings);
            var mergedLineStrings = lineMerger.GetMergedLineStrings();







            foreach (Geometry geometry in mergedLineStrings)
            {
                RES.Add(geometry.Coordinates.ToList());


            }


            return (RES, RESH);
        }





        /////SPLINE IN 2D
        ///
        public static List<Coordinate> AGK_SPL_BY_POINTS(List<Coordinate> PONTOS)
        {
            List<Coordinate> RES = new List<Coordinate>();

            Coordinate[] COORDS = new Coordinate[4];


            double MX = 0, MY = 0;


            for (int p = 0; p < PONTOS.Count - 1; p++)
            {
                try
                {
                    int ip1 = p - 1;
                    // Indices are clamped at both ends, so the first and last segments reuse an
                    // end point as a neighbour.
                    if (p - 1 < 0) ip1 = 0;

                    int i = p;
                    int i1 = p + 1;
                    int i2 = p + 2;
                    if (p + 2 > ( PONTOS.Count - 1)) i2 = PONTOS.Count - 1;


                    // Steps 0 and 0.5 give two points per segment. The last input point itself is
                    // added after the loop.
                    for (double t = 0; t < 1; t += (0.5))
                    {

                        MX = CubicInterpolate(PONTOS[ip1].X, PONTOS[i].X, PONTOS[i1].X, PONTOS[i2].X, t);
                        MY = CubicInterpolate(PONTOS[ip1].Y, PONTOS[i].Y, PONTOS[i1].Y, PONTOS[i2].Y, t);

                        RES.Add(new Coordinate(MX, MY));


                    }



                }
                catch (Exception ex)
                {
                    // A failing segment is skipped and the rest continue. Fewer than two points
                    // give an empty list.
                    _exception = ex;

                }

            }
            if (PONTOS.Count > 1) RES.Add(PONTOS[PONTOS.Count - 1]);
            return RES;
        }

        public static List<Coordinate> AGK_CURVE_SAMPLE (List<Coordinate> LPTS, double SPC)
        {
            double CD = 0;
            List<List<double>> LLCLSS = new List<List<double>>();



            

            for (int i = 0; i < LPTS.Count - 1; i++)
            {
                double dist = Math.Sqrt(Math.Pow((LPTS[i + 1].X - LPTS[i].X), 2) + Math.Pow((LPTS[i + 1].Y - LPTS[i].Y), 2));
                CD += dist;



                double a1 = Math.Atan2(LPTS[i + 1].Y - LPTS[i].Y, LPTS[i + 1].X - LPTS[i].X);

                // Per segment: length up to its end, direction, end point.
                LLCLSS.Add(new List<double>() { CD, a1, LPTS[i + 1].X, LPTS[i+1].Y });
            }

            List<Coordinate> RES = new List<Coordinate>() { LPTS[0] };


            // Spacing is stretched so the length divides evenly: length 10, spacing 3 gives 10 / 3
            // = 3.333.
            SPC = CD / Math.Truncate(CD / SPC);


            double CCD = SPC;

            for (int i = 0; i < LLCLSS.Count; i++)
            {

                while (CCD <= LLCLSS[i][0])
                {

                    // Zero or negative, so the offset is measured back from the segment's end
                    // vertex.
                    double RCD = CCD - LLCLSS[i][0];
                    double XX = LLCLSS[i][2];
                    double YY = LLCLSS[i][3];
                    double AZIM = LLCLSS[i][1];

                    RES.Add(PolarPoint(new Coordinate(XX, YY), AZIM, RCD));




                    CCD += SPC;


                }

                if (CCD > LLCLSS.Last()[0])
                {

                    break;



                }




            }


            // Adds the last input point unless an equal coordinate is already present.
            if (!RES.Contains(LPTS.Last()))
                RES.Add(LPTS.Last());

            return RES;
        }



        public static double AE_LENGTH_FEATURES(List<List<Coordinate>>LCOORDS)
        {

            double LENG = 0;


           

            foreach (List<Coordinate> fl in LCOORDS)
            {

                // An empty outer list gives 0. Each piece needs at least two points.
                LineString LG = new LineString(fl.ToArray());

                LENG += LG.Length;

            }

            return LENG;
        }
    }

}
