/*
 * Saves and restores line-generation settings between WinForms controls and a one-line,
 * semicolon-separated text file, and holds geometry helpers used across the partial class. The
 * loader reads fields by position, and both writers emit the same twelve fields in the same order,
 * so all three must be changed together. The helpers cover polar offsets, curve points, distance
 * along a polyline, angles, segment intersection, offset curves and circumcircles. Two readers
 * bring outside data into project coordinates: one samples a grid over a rectangle and asks an
 * elevation web service for heights, and the other pulls coordinate lists from KML or KMZ files
 * and reprojects them.
 */
using NetTopologySuite.Geometries;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using System.Xml;

namespace AGE
{
    public partial class SYNOREL
    {
        /// <summary>
        /// Only the first line of the chosen file is read, and field k goes to the control that
        /// AE_SAVE_LINES writes in position k. Fields 0 to 8 must be present, or indexing throws.
        /// Fields 9, 10 and 11 are each checked by length, so a line with 9, 10 or 11 fields still
        /// loads and leaves the later controls unchanged.
        /// </summary>
        public static void AE_LOAD_LINES(RadioButton rbG, RadioButton rbGC, RadioButton rbC, NumericUpDown nrEspCurvas, NumericUpDown nrLinhas, NumericUpDown nrEspac, NumericUpDown nrPassadas, NumericUpDown nrVertices, CheckBox chkVertices, CheckBox chkRound, NumericUpDown nrCarreadores, CheckBox chkCarreadores)
        {
            using (OpenFileDialog dlgi = new OpenFileDialog())
            {
                dlgi.InitialDirectory = @"c:\teltano\synorel\config\LIN\";
                dlgi.Filter = "LIN Files (*.LIN)|*.LIN";
                dlgi.FilterIndex = 2;
                dlgi.RestoreDirectory = true;
                if (dlgi.ShowDialog() == DialogResult.OK)
                {
                    using (System.IO.StreamReader sr = new System.IO.StreamReader(dlgi.FileName))
                    {
                        string[] str_file = sr.ReadLine().Split(';');
                        // Any value other than 1, including 0 or 2, clears the radio button, so
                        // several radio buttons can end up unchecked.
                        if (Convert.ToInt32(str_file[0], INVARIANT) == 1) rbG.Checked = true; else rbG.Checked = false;
                        if (Convert.ToInt32(str_file[1], INVARIANT) == 1) rbGC.Checked = true; else rbGC.Checked = false;
                        if (Convert.ToInt32(str_file[2], INVARIANT) == 1) rbC.Checked = true; else rbC.Checked = false;
                        // Values are parsed as invariant doubles and then turned into decimals, so
                        // "2.50" loads as 2.5. A value outside the control's Minimum and Maximum
                        // makes NumericUpDown throw.
                        nrEspCurvas.Value = Convert.ToDecimal(Convert.ToDouble(str_file[3], INVARIANT));
                        nrLinhas.Value = Convert.ToDecimal(Convert.ToDouble(str_file[4], INVARIANT));
                        nrEspac.Value = Convert.ToDecimal(Convert.ToDouble(str_file[5], INVARIANT));
                        nrPassadas.Value = Convert.ToDecimal(Convert.ToDouble(str_file[6], INVARIANT));
                        nrVertices.Value = Convert.ToDecimal(Convert.ToDouble(str_file[7], INVARIANT));
                        // The vertex flag also enables or disables the vertex count control, so
                        // its enabled state follows the saved flag.
                        if (Convert.ToInt32(str_file[8], INVARIANT) == 1)
                        {
                            chkVertices.Checked = true;
                            nrVertices.Enabled = true;
                        }
                        else
                        {
                            chkVertices.Checked = false;
                            nrVertices.Enabled = false;
                        }
                        if(str_file.Length >= 10)
                        {
                            if (Convert.ToInt32(str_file[9], INVARIANT) == 1)
                            {
                                chkRound.Checked = true;
                            }
                            else
                            {
                                chkRound.Checked = false;
                            }
                        }
                        if (str_file.Length >= 11)
                        {
                            // As with the vertex flag, this flag also drives whether nrCarreadores
                            // can be edited.
                            if (Convert.ToInt32(str_file[10], INVARIANT) == 1)
                            {
                                chkCarreadores.Checked = true;
                                nrCarreadores.Enabled = true;
                            }
                            else
                            {
                                chkCarreadores.Checked = false;
                                nrCarreadores.Enabled= false;
                            }
                        }
                        if (str_file.Length >= 12)
                        {
                            nrCarreadores.Value = Convert.ToDecimal(Convert.ToDouble(str_file[11], INVARIANT));
                        }
                        sr.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Builds the same twelve fields that AE_LOAD_LINES reads. Flags are written as "1" or "0",
        /// and numbers in invariant culture with fixed decimals. The last field has no trailing
        /// semicolon, so splitting the line on ';' gives exactly twelve fields.
        /// </summary>
        public static void AE_SAVE_LINES(RadioButton rbG, RadioButton rbGC, RadioButton rbC, NumericUpDown nrEspCurvas, NumericUpDown nrLinhas, NumericUpDown nrEspac, NumericUpDown nrPassadas, NumericUpDown nrVertices, CheckBox chkVertices, CheckBox chkRound, NumericUpDown nrCarreadores, CheckBox chkCarreadores)
        {
            SaveFileDialog dlgi = new SaveFileDialog();
            dlgi.Filter = "LIN Files (*.LIN)|*.LIN";
            dlgi.FilterIndex = 2;
            dlgi.RestoreDirectory = true;
            dlgi.InitialDirectory = @"c:\teltano\synorel\config\LIN\";
            if (dlgi.ShowDialog() == DialogResult.OK)
            {
                string strg = "0";
                string strgc = "0";
                string strc = "0";
                string strspin = "0";
                string strround = "0";
                string strcarr = "0";
                if (rbG.Checked) strg = "1";
                if (rbGC.Checked) strgc = "1";
                if (rbC.Checked) strc = "1";
                if (chkVertices.Checked) strspin = "1";
                if (chkRound.Checked) strround = "1";
                if (chkCarreadores.Checked) strcarr = "1";
                string strtext = "";
                strtext += strg + ";";
                strtext += strgc + ";";
                strtext += strc + ";";
                // Rounding to four places loses any further precision on reload. For example,
                // 1.23456 is stored as "1.2346".
                strtext += nrEspCurvas.Value.ToString("0.0000", INVARIANT) + ";";
                // Two decimals here, so 3.456 is stored and reloaded as 3.46.
                strtext += nrLinhas.Value.ToString("0.00", INVARIANT) + ";";
                strtext += nrEspac.Value.ToString("0.0000", INVARIANT) + ";";
                strtext += nrPassadas.Value.ToString("0.00", INVARIANT) + ";";
                strtext += nrVertices.Value.ToString("0.00", INVARIANT) + ";";
                strtext += strspin + ";";
                strtext += strround + ";";
                strtext += strcarr + ";";
                strtext += nrCarreadores.Value.ToString("0.00", INVARIANT);
                // StreamWriter overwrites any existing file at the chosen path.
                using (System.IO.StreamWriter sw = new System.IO.StreamWriter(dlgi.FileName))
                {
                    sw.WriteLine(strtext);
                    sw.Close();
                }
            }
        }

        /// <summary>
        /// Writes the same field line as AE_SAVE_LINES to a fixed DEFAULT.LIN path without a
        /// dialog, then shows a translated message. The text is built separately here, so a change
        /// to the field order must be repeated in both writers and in the loader.
        /// </summary>
        public static void AE_DEFAULT_LINES(RadioButton rbG, RadioButton rbGC, RadioButton rbC, NumericUpDown nrEspCurvas, NumericUpDown nrLinhas, NumericUpDown nrEspac, NumericUpDown nrPassadas, NumericUpDown nrVertices, CheckBox chkVertices, CheckBox chkRound, NumericUpDown nrCarreadores, CheckBox chkCarreadores)
        {
            string strg = "0";
            string strgc = "0";
            string strc = "0";
            string strspin = "0";
            string strround = "0";
            string strcarr = "0";
            if (rbG.Checked) strg = "1";
            if (rbGC.Checked) strgc = "1";
            if (rbC.Checked) strc = "1";
            if (chkVertices.Checked) strspin = "1";
            if (chkRound.Checked) strround = "1";
            if (chkCarreadores.Checked) strcarr = "1";
            string strtext = "";
            strtext += strg + ";";
            strtext += strgc + ";";
            strtext += strc + ";";
            strtext += nrEspCurvas.Value.ToString("0.0000", INVARIANT) + ";";
            strtext += nrLinhas.Value.ToString("0.00", INVARIANT) + ";";
            strtext += nrEspac.Value.ToString("0.0000", INVARIANT) + ";";
            strtext += nrPassadas.Value.ToString("0.00", INVARIANT) + ";";
            strtext += nrVertices.Value.ToString("0.00", INVARIANT) + ";";
            strtext += strspin + ";";
            strtext += strround + ";";
            strtext += strcarr + ";";
            strtext += nrCarreadores.Value.ToString("0.00", INVARIANT);
            using (System.IO.StreamWriter sw = new System.IO.StreamWriter(@"c:\teltano\synorel\config\lin\DEFAULT.LIN"))
            {
                sw.WriteLine(strtext);
                sw.Close();
                MessageBox.Show(AGK_Translation_Loader.I18n.TXT("@SYNOREL_008"));
            }
        }

        /// <summary>
        /// RichTextBox.SaveFile with only a path writes the box contents as RTF.
        /// </summary>
        public static void AE_SAVE_STATS(RichTextBox RTB)
        {
            SaveFileDialog dlgi = new SaveFileDialog();
            dlgi.Filter = "RTF Files (*.rtf)|*.rtf";
            dlgi.FilterIndex = 2;
            dlgi.RestoreDirectory = true;
            if (dlgi.ShowDialog() == DialogResult.OK)
            {
                RTB.SaveFile(dlgi.FileName);
            }
        }
        
        /// <summary>
        /// Each coordinate list becomes the shell of one polygon without holes. All the polygons go
        /// into a single MultiPolygon, which is returned as the only item of the list. LinearRing
        /// needs a closed ring of at least four points, and NTS throws otherwise. Empty input gives
        /// one empty MultiPolygon.
        /// </summary>
        public static List<MultiPolygon> AE_MPOLYGONS(List<List<Coordinate>> LCOORDS)
        {
            List<MultiPolygon> lmpgon = new List<MultiPolygon>();
            List<Polygon> lpgon = new List<Polygon>();
            foreach (List<Coordinate> lc in LCOORDS)
            {
                LinearRing lr = new LinearRing(lc.ToArray());
                lpgon.Add(new Polygon(lr));
            }
            MultiPolygon mp = new MultiPolygon(lpgon.ToArray());
            if(mp!=null) lmpgon.Add(mp);
            return lmpgon;
        }

        /// <summary>
        /// The angle is in radians, counterclockwise from the +X axis. From (10,5), an angle of π/2
        /// and a distance of 3 give (10,8).
        /// </summary>
        public static Coordinate PolarPoint(Coordinate pPt, double dAng, double dDis)
        {
            Coordinate plrp = new Coordinate(pPt.X + (dDis * Math.Cos(dAng)), pPt.Y + (dDis * Math.Sin(dAng)));
            return plrp;
        }

        /// <summary>
        /// The result runs between y1 and y2, with y0 and y3 shaping the slope. mu = 0 returns y1
        /// and mu = 1 returns y2. For y = 0,1,2,3 and mu = 0.5: a0 = 2, a1 = −3, a2 = 2, a3 = 1,
        /// giving 0.25 − 0.75 + 1 + 1 = 1.5.
        /// </summary>
        private static double CubicInterpolate(double y0, double y1, double y2, double y3, double mu)
        {
            double a0, a1, a2, a3;
            double mu2 = mu * mu;
            a0 = y3 - y2 - y0 + y1;
            a1 = y0 - y1 - a0;
            a2 = y2 - y0;
            a3 = y1;

            return (a0 * mu * mu2 + a1 * mu2 + a2 * mu + a3);
        }

        /// <summary>
        /// Cubic Bézier point in polynomial form: t = 0 gives p0, and t = 1 gives p3. For p0 =
        /// (0,0), p1 = (0,1), p2 = (1,1), p3 = (1,0) and t = 0.5: cx = 0, bx = 3, ax = −2, so x =
        /// 0.5. cy = 3, by = −3, ay = 0, so y = 0.75.
        /// </summary>
        public static Coordinate GetPoint(double t, Coordinate p0, Coordinate p1, Coordinate p2, Coordinate p3)
        {
            double cx = 3.0 * (p1.X - p0.X);
            double cy = 3.0 * (p1.Y - p0.Y);
            double bx = 3.0 * (p2.X - p1.X) - cx;
            double by = 3.0 * (p2.Y - p1.Y) - cy;
            double ax = p3.X - p0.X - cx - bx;
            double ay = p3.Y - p0.Y - cy - by;

            double Cube = t * t * t;
            double Square = t * t;

            double resultx = (ax * Cube) + (bx * Square) + (cx * t) + p0.X;
            double resulty = (ay * Cube) + (by * Square) + (cy * t) + p0.Y;

            return new Coordinate(resultx, resulty);
        }

        /// <summary>
        /// Walks the segments and adds up their lengths until the running total reaches DIS. It
        /// then moves DIS − dTMP from that segment's start along the angle angpts gives for the
        /// segment. With segment lengths 3 and 4 and DIS 5, the point lies 2 along the second
        /// segment. A DIS longer than the path, or fewer than two points, returns (0,0). DIS 0
        /// returns the first point.
        /// </summary>
        public static Coordinate GetPointAtDist(List<Coordinate> LPTS, double DIS)
        {
            Coordinate p = new Coordinate(0, 0);
            double dTMP = 0;
            for (int i = 1; i < LPTS.Count; i++)
            {
                double d = DistPts(LPTS[i - 1], LPTS[i]);
                if (dTMP + d >= DIS)
                {
                    double a = angpts(LPTS[i - 1], LPTS[i]);
                    return p = PolarPoint(LPTS[i - 1], a, (DIS - dTMP));
                }
                dTMP += d;
            }
            return p;
        }
        
        /// <summary>
        /// Angle at vertex c between p0 and p1 by the law of cosines, in radians from 0 to π. For
        /// p0 = (1,0), c = (0,0), p1 = (0,1): a = b = 1 and d = √2, so the cosine is 0 and the
        /// result is π/2.
        /// </summary>
        public static double included_angle(Coordinate p0, Coordinate c, Coordinate p1)
        {
            double a = Math.Sqrt(Math.Pow((c.X - p0.X), 2) + Math.Pow(c.Y - p0.Y, 2));
            double b = Math.Sqrt(Math.Pow((c.X - p1.X), 2) + Math.Pow((c.Y - p1.Y), 2));
            double d = Math.Sqrt(Math.Pow((p1.X - p0.X), 2) + Math.Pow((p1.Y - p0.Y), 2));
            // A NaN from Acos, for instance from a zero-length side dividing by zero, or a rounded
            // cosine just outside ±1, is returned as π.
            if (Double.IsNaN(Math.Acos((b * b + a * a - d * d) / (2 * b * a)))) return Math.PI; else return Math.Acos((b * b + a * a - d * d) / (2 * b * a));
        }
        
        private static double DistPts(Coordinate P1, Coordinate P2)
        {
            return Math.Sqrt(Math.Pow(P2.X - P1.X, 2) + Math.Pow(P2.Y - P1.Y, 2));
        }

        /// <summary>
        /// Parametric segment intersection: ua and ub are the fractions along segments a and b. For
        /// a = (0,0)–(2,2) and b = (0,2)–(2,0): ua_t = ub_t = −4 and u_b = −8, so ua = ub = 0.5,
        /// giving (1,1). Parallel or collinear segments (u_b = 0), and finite segments that do not
        /// meet, return (0,0).
        /// </summary>
        private static Coordinate lineIntersect(Coordinate a1, Coordinate a2, Coordinate b1, Coordinate b2, bool infinite)
        {
            // Each end is pushed 1000 units outward along its own segment. Then any crossing point
            // is returned, even one outside the 0..1 range.
            if (infinite)
            {
                double aa1 = angpts(a2, a1);
                double aa2 = angpts(a1, a2);
                double ab1 = angpts(b2, b1);
                double ab2 = angpts(b1, b2);
                a1 = PolarPoint(a1, aa1, 1000);
                a2 = PolarPoint(a2, aa2, 1000);
                b1 = PolarPoint(b1, ab1, 1000);
                b2 = PolarPoint(b2, ab2, 1000);
            }
            double ua_t = (b2.X - b1.X) * (a1.Y - b1.Y) - (b2.Y - b1.Y) * (a1.X - b1.X);
            double ub_t = (a2.X - a1.X) * (a1.Y - b1.Y) - (a2.Y - a1.Y) * (a1.X - b1.X);
            double u_b = (b2.Y - b1.Y) * (a2.X - a1.X) - (b2.X - b1.X) * (a2.Y - a1.Y);
            double ua, ub;
            if (u_b != 0)
            {
                ua = ua_t / u_b;
                ub = ub_t / u_b;
                if (0 <= ua && ua <= 1 && 0 <= ub && ub <= 1)
                {
                    return new Coordinate(a1.X + ua * (a2.X - a1.X), a1.Y + ua * (a2.Y - a1.Y));
                }
                else
                {
                    if (infinite)
                        return new Coordinate(a1.X + ua * (a2.X - a1.X), a1.Y + ua * (a2.Y - a1.Y)); else
                        return new Coordinate(0, 0);
                }
            }
            else
            {
                return new Coordinate(0, 0);
            }
        }

        /// <summary>
        /// Builds an offset line on one side of the geometry's coordinate sequence at the given
        /// distance, and the sign of the distance picks the side. Only geom.Coordinates is used, so
        /// the parts of a multi-part geometry are joined into one sequence. The result uses geom's
        /// own factory and precision model.
        /// </summary>
        public static Geometry SingleSidedBufferCurve(Geometry geom, double distance)
        {
            NetTopologySuite.Operation.Buffer.BufferParameters bufParams = new NetTopologySuite.Operation.Buffer.BufferParameters();
            bufParams.IsSingleSided = true;
            NetTopologySuite.Operation.Buffer.OffsetCurveBuilder ocb =
              new NetTopologySuite.Operation.Buffer.OffsetCurveBuilder(geom.Factory.PrecisionModel, bufParams);
            Coordinate[] coords = ocb.GetLineCurve(geom.Coordinates, distance);
            LineString sscurve = geom.Factory.CreateLineString(coords);
            return sscurve;
        }

        /// <summary>
        /// Finds the circumcircle centre as the meeting point of the perpendicular bisectors of the
        /// chords 1–2 and 2–3. It returns false for three points on one horizontal line or with
        /// equal bisector slopes, and then sets the centre to the first point and r to 1e12. On
        /// success, r holds the squared distance from the centre to the second point. For (0,0),
        /// (2,0), (0,2) this gives a centre of (1,1) and r = 2.
        /// </summary>
        public static bool circum(double x1, double y1, double x2, double y2, double x3, double y3, ref double xc, ref double yc, ref double r)
        {
            bool circ = true;
            if ((Math.Abs(y1 - y2) < 0.000001) && (Math.Abs(y2 - y3) < 0.000001))
            {
                circ = false;
                xc = x1;
                yc = y1;
                r = 1000000000000.0;
                return circ;
            }
            double p1, p2, tx1, ty1, tx2, ty2;
            // When chord 1–2 is horizontal, its bisector is the vertical line x = (x1+x2)/2. xc
            // then comes straight from that line, and yc from the other bisector with slope p2.
            if (Math.Abs(y2 - y1) < 0.000001)
            {
                p2 = -(x3 - x2) / (y3 - y2);
                tx2 = (x2 + x3) / 2;
                ty2 = (y2 + y3) / 2;
                xc = (x2 + x1) / 2;
                yc = p2 * (xc - tx2) + ty2;
            }
            else if (Math.Abs(y3 - y2) < 0.000001)
            {
                p1 = -(x2 - x1) / (y2 - y1);
                tx1 = (x1 + x2) / 2;
                ty1 = (y1 + y2) / 2;
                xc = (x3 + x2) / 2;
                yc = p1 * (xc - tx1) + ty1;
            }
            else
            {
                p1 = -(x2 - x1) / (y2 - y1);
                p2 = -(x3 - x2) / (y3 - y2);
                // Equal bisector slopes mean parallel bisectors, so the points lie on one line and
                // there is no finite circle.
                if (Math.Abs(p1 - p2) < 0.000001)
                {
                    circ = false;
                    xc = x1;
                    yc = y1;
                    r = 1000000000000.0;
                    return circ;
                }
                tx1 = (x1 + x2) / 2;
                tx2 = (x2 + x3) / 2;
                ty1 = (y1 + y2) / 2;
                ty2 = (y2 + y3) / 2;
                xc = (p1 * tx1 - p2 * tx2 + ty2 - ty1) / (p1 - p2);
                yc = p1 * (xc - tx1) + ty1;
            }
            double dx = x2 - xc;
            double dy = y2 - yc;
            r = dx * dx + dy * dy;
            return circ;
        }
        
        /// <summary>
        /// Same computation as PolarPoint.
        /// </summary>
        public static Coordinate PolarPoints(Coordinate pPt, double dAng, double dDis)
        {
            Coordinate plrp = new Coordinate(pPt.X + (dDis * Math.Cos(dAng)), pPt.Y + (dDis * Math.Sin(dAng)));
            return plrp;
        }

        /// <summary>
        /// Samples a grid over the rectangle spanned by P1 and P2, with steps of one fifteenth of
        /// each side. The points are reprojected to EPSG:4326, sent as one request to an elevation
        /// service, and the returned heights come back as Z values in EPSGPROJETO.
        /// </summary>
        public static List<CoordinateZ> AE_READ_MAPS(Coordinate P1, Coordinate P2, int EPSGPROJETO)
        {
            List<CoordinateZ> RES = new List<CoordinateZ>();
            try
            {
                double xmin = Math.Min(P1.X, P2.X);
                double ymin = Math.Min(P1.Y, P2.Y);
                double xmax = Math.Max(P1.X, P2.X);
                double ymax = Math.Max(P1.Y, P2.Y);
                double dx = Math.Abs(xmax - xmin);
                double dy = Math.Abs(ymax - ymin);
                double cellx = dx / 15;
                double celly = dy / 15;
                List<Coordinate> LPTS = new List<Coordinate>();
                // Adding cellx repeatedly collects rounding error, so the far edge xmax, and
                // likewise ymax, may or may not be reached. That gives 15 or 16 samples per axis.
                for (double i = xmin; i <= xmax; i += cellx)
                {
                    for (double j = ymin; j <= ymax; j += celly)
                    {
                        LPTS.Add(new Coordinate(i,j));
                    }
                }
                List<Coordinate> LPTS1 = Teltano.GeoAPI.CS_Convertion.Reproject(LPTS, EPSGPROJETO, 4326);
                // The service base URL is the trimmed content of a config file. Locations follow
                // as "lat,lng" pairs with eight decimals, separated by '|'.
                string strLink = File.ReadAllText(@"c:\teltano\synorel\config\elevation.txt").Trim() + "?locations=";
                for (int i = 0; i < LPTS1.Count; i++)
                {
                    if (i > 0) strLink += "|";
                    strLink += LPTS1[i].Y.ToString("0.00000000",INVARIANT) + "," + LPTS1[i].X.ToString("0.00000000", INVARIANT);
                }
                strLink += "&key=YOUR_GOOGLE_API_KEY";
                // The TLS 1.2 flag is OR-ed into a process-wide setting, so it also applies to
                // later requests elsewhere in the program.
                ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12;
                WebClient client = new WebClient();
                string response = client.DownloadString(strLink);
                // The response is read as XML. The i-th elevation, lat and lng elements are taken
                // as one result, and a result whose text fails to parse is skipped by the empty
                // catch.
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(response);
                XmlNodeList latList = xmlDoc.GetElementsByTagName("lat");
                XmlNodeList lngList = xmlDoc.GetElementsByTagName("lng");
                XmlNodeList elevList = xmlDoc.GetElementsByTagName("elevation");
                LPTS = new List<Coordinate>();
                List<double> DELEV= new List<double>();
                for (int i = 0; i < elevList.Count; i++)
                {
                    try
                    {
                        XmlNode elevNode = elevList[i];
                        XmlNode latNode = latList[i];
                        XmlNode lngNode = lngList[i];
                        DELEV.Add(Convert.ToDouble(elevNode.InnerText, INVARIANT));
                        LPTS.Add(new Coordinate(Convert.ToDouble(lngNode.InnerText, INVARIANT), Convert.ToDouble(latNode.InnerText, INVARIANT)));
                    }
                    catch { }
                }
                // The returned lat/lng pairs, not the requested grid, are reprojected back, and
                // each Z value is taken from DELEV at the same index.
                LPTS1 = Teltano.GeoAPI.CS_Convertion.Reproject(LPTS, 4326, EPSGPROJETO);
                for (int i = 0; i < LPTS1.Count; i++) RES.Add(new CoordinateZ(LPTS1[i].X, LPTS1[i].Y, DELEV[i]));
            }
            catch (IOException exa)
            {
                MessageBox.Show("Impossible to read URL: " + exa.Message);
                Application.Exit();
            }
            return RES;
        }
        /// <summary>
        /// Entry.Name ignores folders, so any doc.kml in the archive matches and is extracted over
        /// the same fixed path. If several match, the last one wins.
        /// </summary>
        public static void AE_EXTRACT_KMZ(String KMZFILE)
        {
            using (ZipArchive archive = ZipFile.Open(KMZFILE, ZipArchiveMode.Read))
                foreach (ZipArchiveEntry entry in archive.Entries)
                    if (entry.Name == "doc.kml") entry.ExtractToFile(@"c:\teltano\synorel\data\doc.kml", true);
        }
        /// <summary>
        /// Each &lt;coordinates&gt; element, matched without regard to case, becomes one coordinate
        /// list. KMZ input is first unpacked to a fixed doc.kml path. The lists are read as
        /// longitude/latitude and reprojected from EPSG:4326 to the code held in
        /// COORDINATES.AE_EPSG_CODE.
        /// </summary>
        public static List<List<Coordinate>> AE_READ_KML(String ARQUIVO, int EPSGPROJETO)
        {
            if (Path.GetExtension(ARQUIVO).ToUpper() == ".KMZ")
            {
                AE_EXTRACT_KMZ(ARQUIVO);
                ARQUIVO = @"c:\teltano\synorel\data\doc.kml";
            }
            List<List<Coordinate>> RES = new List<List<Coordinate>>();
            XmlReader xmlReader = XmlReader.Create(ARQUIVO);            
            while (xmlReader.Read())
            {
                if (xmlReader.IsStartElement())
                {
                    if (xmlReader.Name.ToString().Trim().ToUpper() == "COORDINATES")
                    {
                        List<string> LSTR = new List<string>();
                        // Splitting on each separator leaves empty strings between neighbouring
                        // separators, and these are dropped.
                        foreach (string s in xmlReader.ReadString().Split(new[] { ' ', '\n', '\r', '\t' })) if (s != " " && s != "") LSTR.Add(s);
                        List<string> LSTR2 = new List<string>();
                        for (int i = 0; i < LSTR.Count; i++)
                            LSTR2.AddRange(LSTR[i].Split(',').ToList<string>());
                        List<Coordinate> LPLACA = new List<Coordinate>();
                        // Values are taken in threes, as longitude, latitude and altitude, and
                        // altitude is discarded. "10.5,-20.25,0 11,-21,0" gives (10.5,-20.25) and
                        // (11,-21). A triple that fails to parse is skipped.
                        for (int i = 0; i < LSTR2.Count; i += 3)
                        {
                            try
                            {
                                LPLACA.Add(new Coordinate(Convert.ToDouble(LSTR2[i ], INVARIANT), 
                                    Convert.ToDouble(LSTR2[i + 1], INVARIANT)));
                            }
                            catch { }
                        }
                        RES.Add(LPLACA);
                    }
                }
            }
            // DESCOBRIR CSYS
            (bool OK, int CSYS) = AGE_CSYS_AUTO(RES[0][0].Y, RES[0][0].X);
            // AGE_CSYS_AUTO is given the first point's latitude and then its longitude. If it
            // reports failure, an empty result is returned instead of any coordinates.
            if (!OK) {return new List<List<Coordinate>>();}
            List<List<Coordinate>> NRES = new List<List<Coordinate>>();
            foreach (List<Coordinate> l in RES) { 
                List<Coordinate> l2 = Teltano.GeoAPI.CS_Convertion.Reproject(l, 4326, Convert.ToInt32(COORDINATES.AE_EPSG_CODE));
                NRES.Add(l2);
            }
            return NRES;
        }
    }
}
