using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Linq;
using NetTopologySuite.Geometries;
using NetTopologySuite;
using NetTopologySuite.Operation;
using NetTopologySuite.IO;
using System.IO;

using Amazon.S3;
using Amazon.S3.Model;
using Teltano.GeoAPI;
using NetTopologySuite.Operation.Overlay;
using NetTopologySuite.Noding.Snapround;
using NetTopologySuite.Triangulate;
using NetTopologySuite.Algorithm;
using NetTopologySuite.Algorithm.Hull;
using Amazon;
using Coord = NetTopologySuite.Geometries.Coordinate;
using Point = NetTopologySuite.Geometries.Point;
using Polygon = NetTopologySuite.Geometries.Polygon;
using MultiPolygon = NetTopologySuite.Geometries.MultiPolygon;

namespace AGE
{
    public partial class SYNOREL
    {
        public static string UploadS3(string localFile)
        {
            // The S3 service address comes from a setting (one line, e.g. http://127.0.0.1:59000).
            string S3URL = File.ReadAllText(@"c:\teltano\synorel\config\s3.txt").Trim().TrimEnd('/');
            IAmazonS3 client = new AmazonS3Client("YOUR_AWS_ACCESS_KEY_ID", "YOUR_AWS_SECRET_ACCESS_KEY", new AmazonS3Config { ServiceURL = S3URL, ForcePathStyle = true });
            FileInfo arquivo = new FileInfo(localFile);			
            // The key uses only the file name, so files with the same name from different folders
            // land on the same key and replace each other.
            string s3File = "AG_UPLOADS/"+arquivo.Name;		
            PutObjectRequest request = new PutObjectRequest()
            {
                CannedACL = S3CannedACL.PublicRead,
                InputStream = arquivo.OpenRead(),
                BucketName = "resources.example",
                Key = s3File
            };						
            PutObjectResponse response = client.PutObject(request);
            
            return S3URL + "/resources.example/"+ s3File;
        }

        //faz interpolação linear de XY e devolve os valores parametrizados
        public static (double[], double[]) InterpolateXY(double[] xs, double[] ys, int count)
        {
            if (xs == null || ys == null || xs.Length != ys.Length)
            {
                throw new ArgumentException("xs and ys must have same length");
            }
            int n = xs.Length;
            double[] distance = new double[n];
            // Cumulative arc length is the spline parameter. Consecutive duplicate points give a
            // zero step and break the fit.
            for (int i = 1; i < n; ++i)
            {
                double dx = xs[i] - xs[i - 1];
                double dy = ys[i] - ys[i - 1];
                double d = Math.Sqrt(dx * dx + dy * dy);
                distance[i] = distance[i - 1] + d;
            }

            // count must be at least 2. For example, a path 100 long with count 5 is sampled at 0,
            // 25, 50, 75 and 100 along its length.
            double meanDistance = distance.Last() / (count - 1);
            double[] uniformDistance = Enumerable.Range(0, count).Select(x => x * meanDistance).ToArray();
            double[] newXs = Interpolate(distance, xs, uniformDistance);
            double[] newYs = Interpolate(distance, ys, uniformDistance);

            return (newXs, newYs);
        }
        private static double[] Interpolate(double[] xOrig, double[] yOrig, double[] xInterp)
        {
            var (c1, c2) = FitMatrix(xOrig, yOrig);
            double[] yInterp = new double[xInterp.Length];
            for (int i = 0; i < yInterp.Length; i++)
            {
                int j = 0;
                // Stops at the first segment whose end reaches the target. Targets beyond the last
                // knot fall into the last segment, so t can exceed 1.
                for (; j < xOrig.Length - 2; j++)
                {
                    if (xInterp[i] <= xOrig[j + 1])
                        break;
                }
                double diff = xOrig[j + 1] - xOrig[j];
                double t = (xInterp[i] - xOrig[j]) / diff;
                double y = (1 - t) * yOrig[j] + t * yOrig[j + 1] + t * (1 - t) * ((c1[j] * (1 - t) + c2[j] * t));
                yInterp[i] = y;
            }
            return yInterp;
        }
        /// <summary>
        /// Fits a cubic spline by solving a tridiagonal system for the slope at each knot. The
        /// first and last rows use the natural end condition (zero second derivative). x must
        /// strictly increase and have at least two values, or a zero step divides by zero.
        /// </summary>
        private static (double[] c1, double[] c2) FitMatrix(double[] x, double[] y)
        {
            int n = x.Length;
            double[] c1 = new double[n - 1];
            double[] c2 = new double[n - 1];
            double[] D = new double[n];
            double[] A = new double[n];
            double[] S = new double[n];
            double[] e = new double[n];

            double h = x[1] - x[0];
            e[0] = 1.0f / (h);
            S[0] = 2 * e[0];
            D[0] = 3 * (y[1] - y[0]) / (h * h);

            for (int r = 1; r < n - 1; ++r)
            {
                h = x[r] - x[r - 1];
                double g = x[r + 1] - x[r];
                A[r] = 1 / h;
                e[r] = 1 / g;
                S[r] = 2 * (A[r] + e[r]);

                double y1 = y[r] - y[r - 1];
                double y2 = y[r + 1] - y[r];
                D[r] = 3 * (y1 / (h * h) + y2 / (g * g));
            }

            h = x[n - 1] - x[n - 2];
            double y0 = y[n - 1] - y[n - 2];
            A[n - 1] = 1 / h;
            S[n - 1] = 2 * A[n - 1];
            D[n - 1] = 3 * (y0 / (h * h));

            // Thomas algorithm: this forward sweep eliminates the sub-diagonal, and the loop at
            // dres substitutes back from the last knot.
            double[] B1 = new double[n];
            B1[0] = e[0] / S[0];
            for (int r = 1; r < n; ++r)
                B1[r] = e[r] / (S[r] - B1[r - 1] * A[r]);

            double[] d = new double[n];
            d[0] = D[0] / S[0];
            for (int r = 1; r < n; ++r)
                d[r] = (D[r] - d[r - 1] * A[r]) / (S[r] - B1[r - 1] * A[r]);

            double[] dres = new double[n];
            dres[n - 1] = d[n - 1];
            for (int r = n - 2; r >= 0; r--)
                dres[r] = d[r] - B1[r] * dres[r + 1];

            // Turns knot slopes into the two bulge terms per segment, which Interpolate uses in
            // the form (1-t)y0 + t·y1 + t(1-t)((1-t)c1 + t·c2).
            for (int i = 1; i < n; i++)
            {
                h = x[i] - x[i - 1];
                double diff = y[i] - y[i - 1];
                c1[i - 1] = dres[i - 1] * h - diff;
                c2[i - 1] = -dres[i] * h + diff;
            }
            return (c1, c2);
        }

        //acha o COVERED de menor area no qual o ponto PT esta dentro
        public static (int, List<Coord>) AGE_SELECT_COVERED(List<List<Coord>> LCOVEREDS, Coord PT)
        {
            List<Coord> FINALCOVERED = new List<Coord>();
            int CONTALLOOP = 0;
            int CONTCOVERED = -1;
            double ALLAREA = double.MaxValue;

            foreach (List<Coord> COVERED in LCOVEREDS)
            {
                if (AGE_CHECK(COVERED, new List<Coord>() { PT }, 0.0, 0, true, false))
                {
                    // Rings must be closed (first point equals last) for LinearRing.
                    LinearRing linearRing = new LinearRing(COVERED.ToArray());
                    Polygon polyRing = new Polygon(linearRing);
                    double CURRAREA = polyRing.Area;
                    // Strict comparison, so among equal areas the first in the list wins. If no
                    // area holds the point, the result is (-1, empty list).
                    if (CURRAREA < ALLAREA)
                    {
                        ALLAREA = CURRAREA;
                        FINALCOVERED = COVERED;
                        CONTCOVERED = CONTALLOOP;
                    }
                }
                CONTALLOOP++;
            }
            return (CONTCOVERED, FINALCOVERED);
        }

        //testa se abreviatura esta dentro do COVERED
        public static bool AGE_COVERED_CONTAINS(List<Coord> COVERED, List<Coord> OBJECT)
        {
            bool CONTAINS = false;

            LinearRing linearRing = new LinearRing(COVERED.ToArray());
            Polygon polyRing = new Polygon(linearRing);
            LineString lineString = new LineString(OBJECT.ToArray());
            // Contains and Touches both imply Intersects, so this is true whenever the line shares
            // any point with the area, boundary included.
            if ((polyRing.Contains(lineString)||polyRing.Touches(lineString))||polyRing.Intersects(lineString) )
                CONTAINS = true;
            return CONTAINS;
        }

        // valida as distancias de abreviaturas extremas
        // caso seja maior que espMax, cria novos pontos no meio do caminho
        public static List<Coord> AGE_CONTROL_SPACES(List<Coord> LWP, double espMin, double espMax)
        {
            List<Coord> NEWWP = new List<Coord>();
            try
            {
                int QTDWP = LWP.Count;
                double ESPACO = 0.0;
                double ESPACONORMAL = 0.0;
                int QTESPACO = 0;
                Coord wp1 = new Coord();
                Coord wp2 = new Coord();
                // The last pass pairs the last point with the first, so a closed path gets its
                // closing segment split too.
                for (int CONTDOR = 1; CONTDOR <= QTDWP; CONTDOR++)
                {
                    bool OK = true;
                    wp1 = LWP[CONTDOR - 1];
                    if (CONTDOR != QTDWP)
                        wp2 = LWP[CONTDOR];
                    else
                    {
                        wp2 = LWP[0];
                        // An open path (ends more than 0.1 apart) skips the closing segment and
                        // just appends its last point.
                        if (LWP[0].Distance(LWP.Last()) > 0.1)
                            OK = false;
                    }
                    if (OK)
                    {
                        double DIST = Math.Sqrt(Math.Pow(wp2.X - wp1.X, 2) + Math.Pow(wp2.Y - wp1.Y, 2));
                        double ANGULODIST = Math.Atan2(wp2.Y - wp1.Y, wp2.X - wp1.X);
                        double NEWSTEP;
                        if (DIST <= espMin)
                        {
                            ESPACONORMAL = DIST;
                        }
                        else if (DIST <= espMax)
                        {
                            ESPACONORMAL = DIST;
                        }
                        else
                        {
                            // A segment longer than espMax is cut into ceil(DIST/espMax) equal
                            // pieces. For example, DIST 25 and espMax 10 give 3 pieces of 8.33,
                            // emitting points at 0, 8.33 and 16.67.
                            double RQTD = Math.Truncate(DIST / espMax);
                            if ((DIST % espMax) > 0)
                                RQTD += 1;
                            ESPACONORMAL = DIST / RQTD;
                        }
                        QTESPACO = (int)Math.Truncate((DIST / ESPACONORMAL));
                        NEWSTEP = 0;
                        // Each segment emits its start point but never its end, which is emitted
                        // as the next segment's start. A segment up to espMax emits only its
                        // start.
                        for (int x = 0; x < QTESPACO; x++)
                        {
                            Coord NEWPNT = PolarPoints(wp1, ANGULODIST, NEWSTEP);
                            NEWWP.Add(NEWPNT);
                            NEWSTEP += ESPACONORMAL;
                        }
                    }
                    else
                        NEWWP.Add(new Coord(LWP.Last().X, LWP.Last().Y));
                }
            }
            catch
            {
                // Any failure, including an empty input, yields an empty list rather than a
                // partial one.
                NEWWP = new List<Coord>();
            }
            return NEWWP;
        }

        // desconsidera vertices que se tornaram inuteis após o controle de espaco
        public static List<Coord> AGE_MINIMIZE_VERTICES(List<Coord> LWP)
        {
            List<Coord> ORIGINALLWP = new List<Coord>();
            try
            {
                ORIGINALLWP.Add(LWP[0]);
                if (LWP.Count > 2)
                {
                    for (int x = 2; x < LWP.Count; x++)
                    {
                        double anguloNovoWP = included_angle(LWP[x - 2], LWP[x - 1], LWP[x]);
                        // Keeps a vertex only when its included angle is below this value, which
                        // is just under π. Nearly straight vertices are dropped. The first and
                        // last points are always kept.
                        if ((anguloNovoWP < 3.140964335059075))
                            ORIGINALLWP.Add(LWP[x - 1]);
                    }
                }
                ORIGINALLWP.Add(LWP.Last());
            }
            catch
            {
                ORIGINALLWP = new List<Coord>();
            }
            return ORIGINALLWP;
        }

        // remove LLCOORDS que estão fora de qualquer LLIMS
        // QUANDO INVERTE e false, REMOVE ABREVIATURAS FORA DE LEY (padrao)
        //QUANDO INVERTE == true, isso sinaliza que é uma REDE OU ABERTURA SEM AREA
        // é necessario remover os elementos dentro das areas
        public static List<List<Coord>> AGE_TRIM(List<List<Coord>> LLIMS, List<List<Coord>> LLCOORDS, bool INVERTE)
        {
            List<List<Coord>> LLCOK = new List<List<Coord>>();
            List<Polygon> LPOL = new List<Polygon>();
            List<LineString> LLS = new List<LineString>();
            foreach (List<Coord> LCOORDS in LLIMS)
            {
                LinearRing linearRing = new LinearRing(LCOORDS.ToArray());
                LPOL.Add(new Polygon(linearRing));
            }
            MultiPolygon multiPoly = new MultiPolygon(LPOL.ToArray());
            foreach (List<Coord> LIN in LLCOORDS)
            {
                LineString linestr = new LineString(LIN.ToArray());
                // With INVERTE false, only the parts inside the areas are kept and lines entirely
                // outside are dropped. With INVERTE true, only the parts outside are kept and
                // untouched lines pass whole.
                if (multiPoly.Intersects(linestr))
                {
                    if (!INVERTE)
                    {
                        Geometry result = multiPoly.Intersection(linestr);
                        if (result != null)
                        {
                            // Each part of the overlay result becomes its own output list.
                            for (int x = 0; x < result.NumGeometries; x++)
                            {
                                List<Coord> LL = result.GetGeometryN(x).Coordinates.ToList();
                                LLCOK.Add(LL);
                            }
                        }
                    }
                    else
                    {
                        Geometry result = linestr.Difference(multiPoly);
                        if (result != null)
                        {
                            for (int x = 0; x < result.NumGeometries; x++)
                            {
                                List<Coord> LL = result.GetGeometryN(x).Coordinates.ToList();
                                LLCOK.Add(LL);
                            }
                        }
                    }
                }
                else
                {
                    if (INVERTE)
                        LLCOK.Add(linestr.Coordinates.ToList());
                }
            }
            return LLCOK;
        }

        public static List<Coord> AGE_BOUNDARY_OLD(List<Coord> COORDS)
        {
            Coord[] aux = new Coord[COORDS.Count];
            COORDS.CopyTo(aux);
            List<Coord> FINALLIST = new List<Coord>();
            FINALLIST = ConvexHull(aux);
            return FINALLIST;
        }

        /// <summary>
        /// Gift wrapping: starts from the leftmost point, which is always on the hull, and steps
        /// until it returns there.
        /// </summary>
        public static List<Coord> ConvexHull(IList<Coord> points)
        {
            Coord currentPoint = LeftMost(points);
            //HULL IS GOING TO HOLD
            //THE POINTS ON THE CONVEX HULL
            List<Coord> hullPoints = new List<Coord>();
            Coord lastPoint;
            do
            {
                hullPoints.Add(currentPoint);
                lastPoint = points[0]; 
                foreach (var nextPoint in points.Skip(1))
                {
                    // The candidate is replaced whenever the next point lies counterclockwise of
                    // it, so the chosen point has no other point counterclockwise of it.
                    if (lastPoint == currentPoint || IsLeft(nextPoint, currentPoint, lastPoint))
                    {
                        lastPoint = nextPoint;
                    }
                }
                currentPoint = lastPoint;
            } while (lastPoint != hullPoints[0]);

            return hullPoints;
        }
        private static Coord LeftMost(IEnumerable<Coord> points)
        {
            return points.Aggregate((v1, v2) => v2.X < v1.X ? v2 : v1);
        }
        private static bool IsLeft(Coord nextPoint, Coord lastPoint, Coord currentPoint)
        {
            var vector1 = ToPolar(nextPoint, lastPoint);
            var vector2 = ToPolar(currentPoint, lastPoint);
            // Zero radius excludes the current hull point itself.
            return vector1.Radius != 0.0 && Normalize(vector1.Angle - vector2.Angle) > 0;
        }
        private static PolarVector ToPolar(Coord target, Coord start)
        {
            var cartesian = new Coord(target.X - start.X, target.Y - start.Y);
            return new PolarVector
            {
                Radius = Math.Sqrt(cartesian.Y * cartesian.Y + cartesian.X * cartesian.X),
                Angle = Math.Atan2(cartesian.Y, cartesian.X)
            };
        }
        /// <summary>
        /// Wraps an angle difference into [-π, π] so the sign tells the turn direction.
        /// </summary>
        private static double Normalize(double radians)
        {
            while (radians > Math.PI)
            {
                radians -= 2 * Math.PI;
            }
            while (radians < -Math.PI)
            {
                radians += 2 * Math.PI;
            }
            return radians;
        }
        public static List<Coord> AGE_BOUNDARY(List<Coord> coordinates)
        {
            GeometryFactory factory = new GeometryFactory();
            WKTReader r1 = new WKTReader(factory);
            Point[] arrPoints = new Point[coordinates.Count];
            for(int x = 0; x < coordinates.Count; x++)
            {
                arrPoints[x] = new Point(coordinates[x].X, coordinates[x].Y);
            }
            MultiPoint multiPoint = factory.CreateMultiPoint(arrPoints);
            // Normalize orders the points so the hull does not depend on input order.
            multiPoint.Normalize();

            ConcaveHull concaveHullA = new ConcaveHull(multiPoint);
            // Hull edges longer than 30, in coordinate units, are not allowed, which lets the
            // outline follow concave gaps.
            concaveHullA.MaximumEdgeLength = 30;

            Geometry resultado = concaveHullA.GetHull();
            List<Coord> LUNI = new List<Coord>();
            for(int x = 0 ; x < resultado.Coordinates.Count();x++) 
            {
                LUNI.Add(resultado.Coordinates[x]);
            }
            return LUNI;
        }
        /// <summary>
        /// conecta pontos que estao sem conexao
        /// </summary>
        /// <param name="COORDS"></param>
        /// <returns></returns>
        public static List<Coord> AGE_CONNECT_POINTS(List<Coord> COORDS)
        {
            List<Coord> newCoords = COORDS.Take(1).ToList();
            List<LineString> LCONNLIM = new List<LineString>();
            List<Coord> TEMPCOORD = COORDS.Skip(1).ToList();
            for (int i = 0; i < COORDS.Count; i++)
            {
                double dist = double.MaxValue;
                Point point = new Point(newCoords.Last().X, newCoords.Last().Y);
                Coord NEWCD = new Coord();
                for (int x = 0; x < TEMPCOORD.Count; x++)
                {
                    Coord CD = TEMPCOORD[x];
                    Point point2 = new Point(CD.X, CD.Y);
                    double CURDIST = point.Distance(point2);
                    if (CURDIST>0)
                    {
                        if (CURDIST<dist)
                        {
                            dist = CURDIST;
                            NEWCD = CD;
                        }
                    }
                }
                // The nearest point not yet chained (and its copies) continues the line.
                if (dist < double.MaxValue) { newCoords.Add(NEWCD); TEMPCOORD.RemoveAll(NEWCD.Equals2D); }
            }
            return newCoords;
        }

        /// <summary>
        /// devolve areas fechadas + area total devido a colocação de uma camada de linhas (INICIALMENTE PODE SER UMA ARVORE) 
        /// </summary>
        /// <param name="POLS"></param>
        /// <param name="CVS"></param>
        /// <returns></returns>
        public static (List<List<Coord>>DATA,List<double>AREAS) AGE_ENCLOSED_AREAS(List<List<Coord>> POLS, List<List<Coord>> CVS)
        {
            List<List<Coord>> newLIMS = new List<List<Coord>>();
            List<double> AREAS = new List<double>();
            //cria todos os poligonos de limite
            List<Polygon> Plgns = new List<Polygon>();
            //cria todas as linhas
            List<LineString> LineStrings = new List<LineString>();
            for (int i = 0; i < POLS.Count; i++)
            {
                LinearRing linearRing = new LinearRing(POLS[i].ToArray());
                Polygon Plgn = new Polygon(linearRing);
                Plgns.Add(Plgn);
            }
            for (int i = 0; i < CVS.Count; i++)
            {
                LineString Line1 = new LineString(CVS[i].ToArray());
                LineStrings.Add(Line1);
            }
            //transforma as linhas em apenas 1 objeto
            MultiLineString MLine = new MultiLineString(LineStrings.ToArray());
            for (int i = 0; i < Plgns.Count; i++)
            {
                if (Plgns[i].Intersects(MLine))
                {
                    // A zero-width line cannot cut an area, so the lines are widened slightly to
                    // split each polygon into separate pieces. Polygons no line crosses are left
                    // out of the result.
                    Geometry result = Plgns[i].Difference(MLine.Buffer(0.00001));
                    if (result != null)
                    {
                        for (int x = 0; x < result.NumGeometries; x++)
                        {
                            Geometry PARTIAL = result.GetGeometryN(x);
                            // DATA and AREAS stay parallel: entry x of each describes the same
                            // piece.
                            newLIMS.Add(PARTIAL.Coordinates.ToList());
                            AREAS.Add(PARTIAL.Area);
                        }
                    }
                }
            }
            return (newLIMS,AREAS);
        }

        /// <summary>
        /// filtra pontos de uma lista com base no STEP passado
        /// </summary>
        /// <param name="LCOORDS"></param>
        /// <param name="STEP"></param>
        /// <returns></returns>
        public static List<CoordinateZ> AGE_POINTS_SAMPLING_BYSTEP(List<CoordinateZ> LCOORDS, int STEP)
        {
            List<CoordinateZ> COORDS = new List<CoordinateZ>();
            if (STEP < LCOORDS.Count)
            {
                // Keeps indices 0, STEP, 2·STEP and so on; for example, 10 points with STEP 3 keep
                // 0, 3, 6 and 9. If STEP is not below the count, the result is empty. STEP must be
                // positive.
                for (int x = 0; x < LCOORDS.Count; x += STEP)
                {
                    COORDS.Add(LCOORDS[x]);
                }
            }
            return COORDS;
        }

        /// <summary>
        /// converte de coordenadas de projeto em LAT LON
        /// </summary>
        /// <param name="LCOORDS"></param>
        /// <returns></returns>
        public static List<Coord> AGE_GET_LL(List<Coord> LCOORDS, int EPSGPROJETO)
        {
            // 4326 is the EPSG code for WGS 84 latitude/longitude.
            List<Coord> COORDS = CS_Convertion.Reproject(LCOORDS, EPSGPROJETO, 4326);
            return COORDS;
        }


        public static string AGE_DECIMAL_DMS(double DEC_ANGLE)
        {
            // Rounds to whole seconds first so 59.9999" carries into the next minute. For example,
            // 12.5125 gives 45045 s, shown as 12d 30' 45".
            int num = (int)Math.Round(DEC_ANGLE * 3600);
            int gr = (int)(num) / 3600;
            string sign = (num < 0 && gr == 0) ? "-" : "";
            // The sign is kept only on degrees; minutes and seconds are shown without sign.
            num = (int)(Math.Abs(num % 3600));
            int mm = (int)(num) / 60;
            num = (int)(num % 60);
            return sign + gr.ToString("0") + "d " + mm.ToString() + "' " + num.ToString() + "\"";
        }

        /// <summary>
        /// soma as areas de poligonos passados em lims e retona um vetor de areas com aa soma no final
        /// </summary>
        /// <param name="LLIMS"></param>
        /// <returns></returns>
        public static List<double> AGE_SUM_AREAS(List<List<Coord>> LLIMS)
        {
            List<double> AREAS = new List<double>();
            double TOTALREA = 0;
            foreach (List<Coord> LIMS in LLIMS)
            {
                try
                {
                    LinearRing linearRing = new LinearRing(LIMS.ToArray());
                    LineString limLine = new LineString(LIMS.ToArray());

                    Polygon MULTIPOL = new Polygon(linearRing);
                    double AREA = 0;
                    {
                        // Buffer(0) rebuilds a self-intersecting ring so opposite-wound lobes do
                        // not cancel each other's area.
                        AREA = MULTIPOL.Buffer(0).Area;
                    }
                    AREAS.Add(AREA);
                    TOTALREA += AREA;
                }
                catch
                {
                    // A ring that cannot be built counts as 0. The list always has one entry per
                    // input plus the total at the end.
                    MessageBox.Show("ERRO");
                    AREAS.Add(0.0);
                }
            }
            AREAS.Add(TOTALREA);
            return AREAS;
        }
        public static List<Coord> AGE_STRETCH_LINE(List<Coord> LIN, double INC, Coord PSIDE)
        {
            // LIN2 is the same list as LIN, so the caller's list is changed in place.
            List<Coord> LIN2 = LIN;
            // Directions point outward from each end, so the ends move INC away from the line.
            // Needs at least two points.
            double AngA1A2 = Math.Atan2((LIN[0].Y - LIN[1].Y), (LIN[0].X - LIN[1].X));
            double AngAN_1AN = Math.Atan2((LIN[LIN.Count - 1].Y - LIN[LIN.Count - 2].Y), (LIN[LIN.Count - 1].X - LIN[LIN.Count - 2].X));
            Coord front = PolarPoint(LIN[0], AngA1A2, INC);
            Coord back = PolarPoint(LIN.Last(), AngAN_1AN, INC);
            double DISTSIDEFRONT = PSIDE.Distance(front);
            double DISTSIDEBACK = PSIDE.Distance(back);
            // A PSIDE at the origin extends both ends. Otherwise only the end nearer PSIDE moves,
            // or both on a tie.
            if (PSIDE.Equals2D(new Coord(0, 0)) || DISTSIDEFRONT <= DISTSIDEBACK)
            {
                LIN.RemoveAt(0);
                LIN.Insert(0, front);
            }
            if (PSIDE.Equals2D(new Coord(0, 0)) || DISTSIDEFRONT >= DISTSIDEBACK)
            {
                LIN.RemoveAt(LIN.Count - 1);
                LIN.Add(back);
            }
            return LIN2;
        }
        public static bool AGE_IS_LINE_SHORT(List<Coord> LIN, double LEN)
        {
            bool SHORT = false;
            LineString ls = new LineString(LIN.ToArray());
            // The limit is inclusive: a line exactly LEN long counts as short.
            if (ls.Length <= LEN)
                SHORT = true;
            return SHORT;
        }
        public static List<List<Coord>> AGE_BREAK_BYVERTICES(List<Coord> LIN,int NUMVERT)
        {
            List<List<Coord>> LLOUTPUT = new List<List<Coord>>();
            // If NUMVERT is not below Count-1, the result is empty.
            if(NUMVERT< LIN.Count-1)
            {
                // Chunks step by NUMVERT-1 so consecutive pieces share a vertex and stay
                // connected. For example, 10 points with NUMVERT 4 give 0–3, 3–6 and 6–9. NUMVERT
                // must be at least 2.
                for(int i=0;i< LIN.Count; i+=(NUMVERT-1))
                {
                    if ((i +NUMVERT) < LIN.Count)
                    {
                        List<Coord> TOADD = LIN.GetRange(i, NUMVERT);
                        LLOUTPUT.Add(TOADD);
                    }
                    else
                    {
                        List<Coord> TOADD = LIN.GetRange(i, (LIN.Count-i));
                        LLOUTPUT.Add(TOADD);
                        break;
                    }
                }
                    
            }

            return LLOUTPUT;
        }
        public static List<List<Coord>> AGE_BREAK_BYANGLE(List<Coord> LIN,double MINANG)
        {
            List<List<Coord>> LLOUTPUT = new List<List<Coord>>();
            // MINANG is given in degrees.
            MINANG = (MINANG/180)*Math.PI;
            if (LIN.Count>2)
            {
                List<Coord> CURLIST = new List<Coord>() { LIN[0] };
                for (int x=2;x<LIN.Count;x++)
                {
                    double ang = included_angle(LIN[x - 2], LIN[x - 1], LIN[x]);
                    if (ang> MINANG)
                    {
                        CURLIST.Add(LIN[x-1]);
                    }
                    else
                    {
                        // A vertex at an angle at or below MINANG ends one piece and starts the
                        // next, so it appears in both.
                        CURLIST.Add(LIN[x - 1]);
                        LLOUTPUT.Add(CURLIST);
                        CURLIST = new List<Coord>() { LIN[x - 1] };
                    }
                }
                CURLIST.Add(LIN.Last());
                LLOUTPUT.Add(CURLIST);
            }
            else
            {
                // Two points or fewer come back as a single piece, the same list instance.
                LLOUTPUT.Add(LIN);
            }
            return LLOUTPUT;
        }
    }
}
