using AGE;
using Amazon.S3;
using Amazon.S3.Model;
using NetTopologySuite;
using NetTopologySuite.Geometries;
using NetTopologySuite.LinearReferencing;
using NetTopologySuite.Operation.Distance;
using NetTopologySuite.Operation.Union;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Windows.Forms;
using static System.Windows.Forms.VisualStyles.VisualStyleElement;
using Image = System.Drawing.Image;
using Point = NetTopologySuite.Geometries.Point;
namespace AGE
{
    public partial class SYNOREL
    {
        #region "AGE REGION B: TOPOGRAPHY-AGE_TOPOGRAFY"
        //MINIMUM LINE OR POLYGON
        public static List<Coordinate> AGE_MIDLIN(List<Coordinate> COORDS1, List<Coordinate> COORDS2, double MAXDIS)
        {
            // Any exception stops the build and returns the midpoints collected so far.
            List<Coordinate> RESULT = new List<Coordinate>();
            // Adds a vertex 0.25 in from each end of both lines when the end segment is longer, so
            // each end has a sample point besides the end vertices compared against below. Both
            // input lists are changed in place, and each needs at least two coordinates.
            if (COORDS1[0].Distance(COORDS1[1]) > 0.25) { COORDS1.Insert(0, PolarPoint(COORDS1[0], angpts(COORDS1[0], COORDS1[1]), 0.25)); }
            if (COORDS2[0].Distance(COORDS2[1]) > 0.25) { COORDS2.Insert(0, PolarPoint(COORDS2[0], angpts(COORDS2[0], COORDS2[1]), 0.25)); }
            // Inserting at Count - 1 puts the new vertex just before the last one, so the end
            // vertex stays last.
            if (COORDS1.Last().Distance(COORDS1[COORDS1.Count - 2]) > 0.25) { COORDS1.Insert(COORDS1.Count - 1, PolarPoint(COORDS1.Last(), angpts(COORDS1.Last(), COORDS1[COORDS1.Count - 2]), 0.25)); }
            if (COORDS2.Last().Distance(COORDS2[COORDS2.Count - 2]) > 0.25) { COORDS2.Insert(COORDS2.Count - 1, PolarPoint(COORDS2.Last(), angpts(COORDS2.Last(), COORDS2[COORDS2.Count - 2]), 0.25)); }

            try
            {
                LineString L1 = new LineString(COORDS1.ToArray());
                for (int i = 0; i < COORDS2.Count; i++)
                {
                    Point PT = new Point(COORDS2[i]);
                    DistanceOp distanceOp = new DistanceOp(L1, PT);
                    Coordinate[] nearestPoints = distanceOp.NearestPoints();
                    if (distanceOp.Distance() < MAXDIS)
                    {
                        if (nearestPoints[0] != COORDS1[0] & nearestPoints[0] != COORDS1.Last() & nearestPoints[1] != COORDS1[0] & nearestPoints[1] != COORDS1.Last())
                        {
                            // The midpoint lies halfway between the COORDS2 vertex and its closest
                            // point on COORDS1.
                            Coordinate MIDCOORD = new Coordinate((nearestPoints[0].X + nearestPoints[1].X) / 2.0, (nearestPoints[0].Y + nearestPoints[1].Y) / 2.0);
                            RESULT.Add(MIDCOORD);
                        }

                    }
                }

                LineString L2 = new LineString(COORDS2.ToArray());
                for (int i = 0; i < COORDS1.Count; i++)
                {
                    Point PT = new Point(COORDS1[i]);
                    DistanceOp distanceOp = new DistanceOp(L2, PT);
                    Coordinate[] nearestPoints = distanceOp.NearestPoints();
                    Coordinate MIDCOORD = new Coordinate((nearestPoints[0].X + nearestPoints[1].X) / 2.0, (nearestPoints[0].Y + nearestPoints[1].Y) / 2.0);
                    // This pass accepts distances a third larger than the first, so MAXDIS 3.0
                    // allows about 4.0.
                    if (distanceOp.Distance() < MAXDIS * 1.33333)
                    {
                        if (nearestPoints[0] != COORDS2[0] & nearestPoints[0] != COORDS2.Last() & nearestPoints[1] != COORDS2[0] & nearestPoints[1] != COORDS2.Last())
                        {
                            // RESULT[0] throws when the first pass found no midpoint, and the
                            // catch then returns an empty list. The loop rebuilds RESULT and puts
                            // MIDCOORD before RESULT[w] wherever the connector from this vertex to
                            // its nearest point on COORDS2 crosses segment w-1..w. It skips this
                            // when MIDCOORD is within 0.25 of either end of that segment, and
                            // repeats it for each crossing.
                            List<Coordinate> LCOORDSV1 = new List<Coordinate>() { RESULT[0] };
                            bool INTER = false;
                            bool EXISTE = false;
                            Coordinate COORD_INTER = new Coordinate(0.0, 0.0);
                            for (int w = 1; w < RESULT.Count; w++)
                            {
                                (INTER, COORD_INTER) = AGE_LINES_INTERSECTION(RESULT[w - 1], RESULT[w], nearestPoints[0], nearestPoints[1]);
                                if (INTER)
                                {
                                    if (MIDCOORD.Distance(RESULT[w - 1]) > 0.25 & MIDCOORD.Distance(RESULT[w]) > 0.25) { LCOORDSV1.Add(MIDCOORD); }
                                    LCOORDSV1.Add(RESULT[w]);
                                    EXISTE = true;
                                }
                                else
                                {
                                    LCOORDSV1.Add(RESULT[w]);
                                }
                            }
                            RESULT = LCOORDSV1;

                            // With no crossing, MIDCOORD goes on whichever end of RESULT is
                            // nearer, so the middle line grows past its current ends. It is again
                            // skipped when within 0.25 of that end.
                            if (EXISTE == false)// IS NOT EXIST INTERSECTION BETWEEN COORDS 
                            {
                                if (RESULT[0].Distance(MIDCOORD) < RESULT.Last().Distance(MIDCOORD))
                                {
                                    if (MIDCOORD.Distance(RESULT[0]) > 0.25) { RESULT.Insert(0, MIDCOORD); }
                                }
                                else
                                {
                                    if (MIDCOORD.Distance(RESULT.Last()) > 0.25) { RESULT.Add(MIDCOORD); }
                                }
                            }


                        }
                    }

                }
            }
            catch (Exception)
            {
            }
            return RESULT;
        }

        public static (bool, Coordinate) AGE_LINES_INTERSECTION(Coordinate P1, Coordinate P2, Coordinate P3, Coordinate P4)//GET THE INTESECTION FULL POINTS
        {
            bool existe = false;
            Coordinate COORD_INTER = new Coordinate(0.0, 0.0);
            LineString L1 = new LineString(new List<Coordinate>() { P1, P2 }.ToArray());
            LineString L2 = new LineString(new List<Coordinate>() { P3, P4 }.ToArray());

            // With no crossing the result is (false, (0, 0)). For collinear overlapping segments,
            // the coordinate is the first one of the shared piece.
            if (L1.Intersects(L2))
            {
                existe = true;
                Geometry GINTER = L1.Intersection(L2);
                if (GINTER != null)
                {
                    COORD_INTER = GINTER.Coordinate;
                }
            }
            return (existe, COORD_INTER);
        }

        //PROJECT AGE CADASTRE
        public static List<List<List<Coordinate>>> AGE_PROCESSA(List<List<Coordinate>> LINHAS, double DIST)
        {
            List<List<List<Coordinate>>> RESULT = new List<List<List<Coordinate>>>();

            List<LineString> PT_LINHAS = new List<LineString>();

            //Agrupa as linhas:

            foreach (List<Coordinate> LINHA in LINHAS)
                PT_LINHAS.Add(new LineString(LINHA.ToArray()));
            for (int i = 0; i < PT_LINHAS.Count; i++)
            {
                LineString L = PT_LINHAS[i];
                for (int j = i; j < PT_LINHAS.Count; j++)
                {
                    if (j != i)
                    {
                        // Each pair i < j within DIST becomes its own two-line group. A line near
                        // several others appears in several groups, and groups are not merged.
                        if (L.IsWithinDistance(PT_LINHAS[j], DIST))
                        {
                            RESULT.Add(new List<List<Coordinate>>
                            {
                                L.Coordinates.ToList(),
                                PT_LINHAS[j].Coordinates.ToList()
                            });
                        }
                    }
                }
            }

            return RESULT;
        }
        public static (List<List<Coordinate>> NFEAR, double VALPP, double VAL) AGE_OVERLAP_APP(List<List<Coordinate>> AREAS)
        {
            List<List<Coordinate>> RESULT = new List<List<Coordinate>>();
            double AREA = 0.0;
            double AREAINTER = 0.0;
            List<Polygon> PT_AREAS = new List<Polygon>();

            foreach (List<Coordinate> LINHA in AREAS)
            {
                try
                {
                    // A ring that is not closed or has fewer than four coordinates throws and is
                    // dropped. PT_AREAS can then be shorter than AREAS, and positions no longer
                    // match.
                    LinearRing LINEAR = new LinearRing(LINHA.ToArray());
                    Polygon POLIG = new Polygon(LINEAR);
                    PT_AREAS.Add(POLIG);
                }
                catch
                {

                }

            }
            for (int i = 0; i < PT_AREAS.Count; i++)
            {
                AREA = AREA + PT_AREAS[i].Area;
                for (int j = i + 1; j < PT_AREAS.Count; j++)
                {
                    if (PT_AREAS[i].Intersects(PT_AREAS[j]))
                    {
                        try
                        {
                            // Buffer(0.0) rebuilds each polygon as a valid geometry before
                            // intersecting. A pair that still throws is skipped by the catch.
                            Geometry GEOINTERSET = PT_AREAS[i].Buffer(0.0).Intersection(PT_AREAS[j].Buffer(0.0));
                            if (GEOINTERSET is not null)
                            {
                                // Overlaps of 0.1 square units or less give no output, including
                                // pairs that only share an edge or a vertex.
                                if (GEOINTERSET.Area > 0.1)
                                {
                                    AREAINTER = AREAINTER + GEOINTERSET.Area;
                                    for (int cv = 0; cv < GEOINTERSET.NumGeometries; cv++)
                                    {

                                        Geometry poly = GEOINTERSET.GetGeometryN(cv);
                                        RESULT.Add(poly.Coordinates.ToList());
                                    }
                                }
                            }
                        }
                        catch
                        {

                        }


                    }
                }
            }
            return (RESULT, AREA, AREAINTER);
        }
        public static (List<List<Coordinate>> LINGRIDV, List<List<Coordinate>> LINGRIDH, List<List<string>> LABGRIDV, List<List<string>> LABGRIDH) AGE_GRID_COORDS(Coordinate C1, Coordinate C2, double ESPX, double ESPY, int PRECPROJ, int PRECLL)
        {
            //CREATE LINES
            List<List<Coordinate>> VERTICE = new List<List<Coordinate>>();
            List<List<Coordinate>> VERTICELL = new List<List<Coordinate>>();

            List<List<string>> VERTICETXT = new List<List<string>>();
            List<List<string>> VERTICELLTXT = new List<List<string>>();

            List<double> CORDX = new List<double>();
            List<double> CORDY = new List<double>();

            double XORI = Math.Min(C1.X, C2.X);
            double YORI = Math.Min(C1.Y, C2.Y);

            CORDX.Add(XORI);
            CORDY.Add(YORI);

            // Math.Truncate rounds toward zero. X from 1234.5 to 1480 with ESPX 100 gives 1200, so
            // inner lines start at 1300 and the list is 1234.5, 1300, 1400, 1480.
            double mod1 = Math.Truncate(XORI / ESPX) * ESPX;
            double mod2 = Math.Truncate(YORI / ESPY) * ESPY;

            XORI = mod1 + ESPX;
            YORI = mod2 + ESPY;

            double ENDX = Math.Max(C1.X, C2.X);
            double ENDY = Math.Max(C1.Y, C2.Y);

            // ESPX and ESPY must be positive, because with zero the step never advances and the
            // loop does not end. The strict bound means a corner on a multiple of the spacing
            // appears once.
            for (double i = XORI; i < ENDX; i += ESPX)
                CORDX.Add(i);

            for (double i = YORI; i < ENDY; i += ESPY)
                CORDY.Add(i);

            CORDX.Add(ENDX);
            CORDY.Add(ENDY);

            foreach (double CORD in CORDX)
            {
                // VERTICE holds lines of constant X over the full Y range, and VERTICELL holds
                // lines of constant Y. Each label is the constant with two decimals.
                VERTICE.Add(new List<Coordinate>() { new Coordinate(CORD, CORDY.Min()), new Coordinate(CORD, CORDY.Max()) });
                VERTICETXT.Add(new List<string>() { CORD.ToString("0.00") });
            }

            foreach (double CORD in CORDY)
            {
                VERTICELL.Add(new List<Coordinate>() { new Coordinate(CORDX.Min(), CORD), new Coordinate(CORDX.Max(), CORD) });
                VERTICELLTXT.Add(new List<string>() { CORD.ToString("0.00") });
            }

            return (VERTICE, VERTICELL, VERTICETXT, VERTICELLTXT);
        }
        public static List<Coordinate> AGE_EXTEND_CURVE(List<Coordinate> LINHA, double DIST, Coordinate PT)
        {
            List<Coordinate> RESULT = new List<Coordinate>();
            bool INI = false;
            bool END = false;

            // A point at (0.0, 0.0) means extend both ends, so a real point at the origin cannot
            // pick one end. Otherwise the end nearer PT is extended, and a tie picks the last end.
            if (PT.Equals2D(new Coordinate(0.0, 0.0)))
            {
                INI = true;
                END = true;//EXTEND BOTH SIDE
            }
            else
            {
                if (PT.Distance(LINHA[0]) < PT.Distance(LINHA.Last()))
                {
                    INI = true;
                    END = false;
                }
                else
                {
                    INI = false;
                    END = true;
                }
            }

            RESULT = AE_ESTENDE_CURVA2(LINHA, DIST, INI, END);

            return RESULT;
        }
        //SPLIT LINESTRING BY POINTS
        public static List<List<Coordinate>> AGE_SPLIT_LS_BYPOINTS(List<Coordinate> LCOORDS, Coordinate[] pts)
        {
            List<List<Coordinate>> SEGMENTS = new List<List<Coordinate>>();

            LineString line = new LineString(LCOORDS.ToArray());
            LengthLocationMap locMap = new LengthLocationMap(line);
            LengthIndexedLine indLine = new LengthIndexedLine(line);

            ExtractLineByLocation ext = new ExtractLineByLocation(line);

            List<LineString> segments = new List<LineString>();
            LinearLocation last = null;
            LinearLocation lastl = null;
            //using SortedList because the Project() method does not guarantee that it returns locations 
            //in the same order as specified by the points array
            SortedList<double, LinearLocation> locList = new SortedList<double, LinearLocation>();
            locList.Add(0, new LinearLocation(0, 0));
            foreach (var p in pts)
            {
                var projectedLength = indLine.Project(p);
                // SortedList.Add throws ArgumentException on a repeated key. So a point projecting
                // to the start (0), to the end (line.Length), or to the same length as another
                // point ends the split with that exception. Points off the line split it at their
                // nearest position.
                locList.Add(projectedLength, locMap.GetLocation(projectedLength));
            }
            lastl = new LinearLocation();
            lastl.SetToEnd(line);
            locList.Add(line.Length, lastl);

            last = null;
            // Consecutive sorted locations bound each piece, so N distinct interior points give N
            // + 1 pieces in order from the start.
            foreach (var l in locList.Values)
            {
                if (last != null)
                {
                    segments.Add((LineString)ext.Extract(last, l));
                }
                last = l;
            }

            foreach (LineString SEG in segments)
                SEGMENTS.Add(SEG.Coordinates.ToList());

            return SEGMENTS;
        }

        //BASIC POINTS
        public static (List<Coordinate>, List<List<string>>, List<List<string>>) AGE_VERTICES_TABLE(List<Coordinate> COORDS, Coordinate PT, string SEN_D)
        {
            List<List<string>> RESULT = new List<List<string>>();
            List<List<string>> RESULT_LL = new List<List<string>>();

            //CHECK BY ORIENTATION-------------------
            int ORI = AGE_ORIENTATION(COORDS[0], COORDS[1], COORDS[2]);
            // Orientation comes from the first three vertices only, so at least three are needed.
            // When it differs from SEN_D in upper case, the caller's list is reversed in place.
            string ORIENTATION = "H";
            if (ORI == 1) ORIENTATION = "A";

            if (ORIENTATION != SEN_D.ToUpper()) COORDS.Reverse();
            //--------------------------------


            int IND = 0;
            double DIST = double.MaxValue;
            for (int i = 0; i < COORDS.Count; i++)
            {
                Coordinate COOR = COORDS[i];
                // Strict < keeps the first of equally near vertices. The list is then rotated so
                // that vertex becomes number 1.
                if (COOR.Distance(PT) < DIST)
                {
                    IND = i;
                    DIST = COOR.Distance(PT);
                }
            }

            List<Coordinate> COORDSV1 = new List<Coordinate>();

            for (int i = IND; i < COORDS.Count; i++)
                COORDSV1.Add(COORDS[i]);

            for (int i = 0; i < IND; i++)
                COORDSV1.Add(COORDS[i]);

            RESULT = new List<List<string>>();
            RESULT_LL = new List<List<string>>();
            List<string> ROW = new List<string>();
            List<string> ROW_LL = new List<string>();

            double BEARING = 0.0;
            double DISTANCE = 0;
            string AZIMUTH = "";
            string UNIQUESIMBOL = "";

            List<Coordinate> LLCOORD = new List<Coordinate>();

            for (int i = 1; i < COORDSV1.Count; i++)
            {
                ROW = new List<string>();
                ROW_LL = new List<string>();

                ROW_LL.Add(i.ToString("0"));
                // Northing comes before easting, and latitude before longitude.
                ROW_LL.Add(COORDSV1[i - 1].Y.ToString("0.00"));
                ROW_LL.Add(COORDSV1[i - 1].X.ToString("0.00"));

                LLCOORD = AGE_GET_LL(new List<Coordinate>() { new Coordinate(COORDSV1[i - 1].X, COORDSV1[i - 1].Y) }, Convert.ToInt32(COORDINATES.AE_EPSG_CODE));

                ROW_LL.Add(AGE_DECIMAL_DMS(LLCOORD[0].Y));
                ROW_LL.Add(AGE_DECIMAL_DMS(LLCOORD[0].X));

                ROW.Add(i.ToString("0") + " - " + (i + 1).ToString("0"));

                DISTANCE = COORDSV1[i - 1].Distance(COORDSV1[i]);

                ROW.Add(DISTANCE.ToString("0.00"));

                BEARING = 0.0;
                UNIQUESIMBOL = "";
                AZIMUTH = "";

                (BEARING, UNIQUESIMBOL, AZIMUTH) = AGE_BEARING_AZIMUTH(COORDSV1[i - 1], COORDSV1[i]);

                // The number is the direction in degrees counter-clockwise from east, not the
                // azimuth.
                ROW.Add(BEARING.ToString("0.00"));
                ROW.Add(UNIQUESIMBOL);
                ROW.Add(AZIMUTH);

                RESULT.Add(ROW);
                RESULT_LL.Add(ROW_LL);
            }

            ROW = new List<string>();
            ROW_LL = new List<string>();

            // This closing row runs from the last vertex back to vertex 1. If COORDS repeats its
            // first vertex at the end, one row has zero length.
            ROW_LL.Add(COORDSV1.Count.ToString("0"));
            ROW_LL.Add(COORDSV1.Last().Y.ToString("0.00"));
            ROW_LL.Add(COORDSV1.Last().X.ToString("0.00"));

            LLCOORD = AGE_GET_LL(new List<Coordinate>() { new Coordinate(COORDSV1.Last().X, COORDSV1.Last().Y) }, Convert.ToInt32(COORDINATES.AE_EPSG_CODE));

            ROW_LL.Add(AGE_DECIMAL_DMS(LLCOORD[0].Y));
            ROW_LL.Add(AGE_DECIMAL_DMS(LLCOORD[0].X));

            ROW.Add(COORDSV1.Count.ToString("0") + " - 1");

            DISTANCE = COORDSV1.Last().Distance(COORDSV1[0]);

            ROW.Add(DISTANCE.ToString("0.00"));

            BEARING = 0.0;
            UNIQUESIMBOL = "";
            AZIMUTH = "";

            (BEARING, UNIQUESIMBOL, AZIMUTH) = AGE_BEARING_AZIMUTH(COORDSV1.Last(), COORDSV1[0]);

            ROW.Add(BEARING.ToString("0.00"));
            ROW.Add(UNIQUESIMBOL);
            ROW.Add(AZIMUTH);

            RESULT.Add(ROW);
            RESULT_LL.Add(ROW_LL);

            return (COORDSV1, RESULT, RESULT_LL);
        }
        #endregion
        public static (double, string, string) AGE_BEARING_AZIMUTH(Coordinate P1, Coordinate P2)
        {
            // The cases below treat this angle as counter-clockwise from east. Negative values are
            // moved into 0 to 2π.
            double angle = angpts(P1, P2);
            if (angle < 0) angle += 2 * Math.PI;
            double bearing = angle / Math.PI * 180;

            double azimuth = bearing;
            double qudr = azimuth / 90;
            string bear = "";
            string azi = "";

            //CALC BEARING
            switch (qudr)
            {
                case 0:
                    {
                        bear = "E";
                        break;
                    }

                case 1:
                    {
                        bear = "N";
                        break;
                    }

                case 2:
                    {
                        bear = "W";
                        break;
                    }

                case 3:
                    {
                        bear = "S";
                        break;
                    }

                default:
                    {
                        // From the east-based angle, 30 gives N 60 E, 120 gives N 30 W, 210 gives
                        // S 60 W and 300 gives S 30 E, with the angle in degrees-minutes-seconds.
                        if (qudr > 0 && qudr < 1)
                            bear = "N " + AGE_DECIMAL_DMS((90 - azimuth)) + " E";
                        if (qudr > 1 && qudr < 2)
                            bear = "N " + AGE_DECIMAL_DMS((azimuth - 90)) + " W";
                        if (qudr > 2 && qudr < 3)
                            bear = "S " + AGE_DECIMAL_DMS((270 - azimuth)) + " W";
                        if (qudr > 3 && qudr < 4)
                            bear = "S " + AGE_DECIMAL_DMS((azimuth - 270)) + " E";
                        break;
                    }
            }

            //CALC AZIMUTH
            azimuth = bearing;
            // This converts to azimuth clockwise from north: 30 gives 60, 120 gives 330, 210 gives
            // 240 and 300 gives 150.
            if (Math.Sin(angle) > 0 && Math.Cos(angle) > 0)
                azimuth = 90 - azimuth;
            if (Math.Sin(angle) > 0 && Math.Cos(angle) < 0)
                azimuth = 360 - (azimuth - 90);
            if (Math.Sin(angle) < 0 && Math.Cos(angle) < 0)
                azimuth = 270 - (azimuth - 180);
            if (Math.Sin(angle) < 0 && Math.Cos(angle) > 0)
                azimuth = 180 - (azimuth - 270);
            azi = AGE_DECIMAL_DMS(azimuth);

            return (bearing, bear, azi);
        }
    }
}
