/*
 * Converts geometries between AgAPI GeoJSON-style models and GeoAPI types, and imports a
 * comma-separated point file into a point Featureset. ToTcgGeometry reads nested coordinate lists
 * through the ToTcgPoint overloads, and the ToTrimbleAgGeometry overloads write GeoAPI coordinates
 * back as lists, closing polygon rings. IEnumerableComparer compares sequences element by element.
 * VERION.ImportVerion finds the lat, lon and altitude columns in the header. It checks the first
 * data row with IMPORT.CS_CHECK, thins rows using the static _percent and _fator, attaches
 * ParseAtts attributes when the static ckbAtts is set, and reprojects from EPSG 4326.
 */
using Teltano.FieldData;
using Teltano.GeoAPI;
using Teltano.IO;
using Teltano.Utils;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Point = Teltano.FieldData.Point;
using TecAttribute = Teltano.GeoAPI.Attribute;
using TecLine = Teltano.GeoAPI.Line;
using TecMultiPolygon = Teltano.GeoAPI.MultiPolygon;
using TecPoint = Teltano.GeoAPI.Point;
using TecPolygon = Teltano.GeoAPI.Polygon;
using TecRing = Teltano.GeoAPI.Ring;

namespace GarraTix.Models
{
    public static class TRIMBLEAgExtension
    {
        /// <summary>
        /// Dispatches on the Type string only, so the runtime class must match it or the cast
        /// throws. An unrecognised type returns null rather than throwing. Dynamic, so callers
        /// assign the result straight to the Point, Line, Polygon or MultiPolygon they expect.
        /// </summary>
        internal static dynamic ToTcgGeometry(this Teltano.TRIMBLE.AgAPI.Models.Geometry geometry)
        {
            switch (geometry.Type)
            {
                case "Point":
                    Teltano.TRIMBLE.AgAPI.Models.Point pt = (Teltano.TRIMBLE.AgAPI.Models.Point)geometry;
                    return new TecPoint() { point = pt.Coordinates.ToTcgPoint() };
                case "LineString":
                    Teltano.TRIMBLE.AgAPI.Models.LineString line = (Teltano.TRIMBLE.AgAPI.Models.LineString)geometry;
                    return new TecLine() { Points = line.Coordinates.ToTcgPoint() };
                case "Polygon":
                    Teltano.TRIMBLE.AgAPI.Models.Polygon poly = (Teltano.TRIMBLE.AgAPI.Models.Polygon)geometry;
                    List<Point> OuterRing = new List<Point>();
                    List<TecRing> innerRingList = new List<TecRing>();
                    // Ring 0 becomes the outer ring and each later ring a hole. An empty
                    // coordinate list gives a polygon with an empty outer ring and no holes.
                    for (int c = 0; c < poly.Coordinates.Count; c++)
                    {
                        if (c == 0) OuterRing = poly.Coordinates[c].ToTcgPoint();
                        else
                        {
                            TecRing innerRing = new TecRing() { Points = poly.Coordinates[c].ToTcgPoint() };
                            innerRingList.Add(innerRing);
                        }
                    }
                    TecPolygon plg = new TecPolygon()
                    {
                        OuterRing = OuterRing,
                        InnerRings = innerRingList
                    };
                    return plg;
                case "MultiPolygon":
                    Teltano.TRIMBLE.AgAPI.Models.MultiPolygon mplg = (Teltano.TRIMBLE.AgAPI.Models.MultiPolygon)geometry;
                    List<TecPolygon> polyList = new List<TecPolygon>();
                    // Each element is one polygon's ring list, split the same way as the Polygon
                    // case: ring 0 is the outer ring and the rest are holes.
                    foreach (var el in mplg.Coordinates)
                    {
                        List<Point> listOuterRing = new List<Point>();
                        List<TecRing> listInnerRing = new List<TecRing>();
                        for (int c = 0; c < el.Count; c++)
                        {
                            if (c == 0) listOuterRing = el[0].ToTcgPoint();
                            else
                            {
                                TecRing mpInnerRing = new TecRing() { Points = el[c].ToTcgPoint() };
                                listInnerRing.Add(mpInnerRing);
                            }
                        }
                        TecPolygon mplgEl = new TecPolygon()
                        {
                            OuterRing = listOuterRing,
                            InnerRings = listInnerRing
                        };
                        polyList.Add(mplgEl);
                    }

                    TecMultiPolygon tmPlg = new TecMultiPolygon();
                    tmPlg.Polygons = polyList;
                    return tmPlg;
                default:
                    break;

            }

            return null;
        }

        /// <summary>
        /// Two values give an X,Y point and three give X,Y,Z, so [10.5, -47.2] yields X 10.5, Y
        /// -47.2. Null or any other count returns a default-constructed Point instead of throwing.
        /// </summary>
        internal static Point ToTcgPoint(this List<double> POINT)
        {
            Point retPoint = new Point();

            if (POINT?.Count == 2)
            {
                retPoint = new Point(POINT[0], POINT[1]);
            }
            else if (POINT?.Count == 3)
            {
                retPoint = new Point(POINT[0], POINT[1], POINT[2]);

            }

            return retPoint;
        }

        /// <summary>
        /// Converts each position in order through the single-list overload. A null outer list
        /// throws in the foreach, while null or malformed inner lists become default Points.
        /// </summary>
        internal static List<Point> ToTcgPoint(this List<List<double>> POINTS)
        {
            List<Point> ret = new List<Point>();
            foreach (var item in POINTS)
            {
                ret.Add(item.ToTcgPoint());
            }
            return ret;

        }

        /// <summary>
        /// Emits two coordinates when Z is absent and three when it is present, so Point(1, 2)
        /// becomes [1, 2] and Point(1, 2, 3) becomes [1, 2, 3].
        /// </summary>
        internal static Teltano.TRIMBLE.AgAPI.Models.Point ToTrimbleAgGeometry(this Point coord)
        {
            Teltano.TRIMBLE.AgAPI.Models.Point ret = null;
            if (!coord.Z.HasValue)
            {
                ret = new Teltano.TRIMBLE.AgAPI.Models.Point()
                {
                    Type = "Point",
                    Coordinates = new List<double>() { coord.X, coord.Y }
                };
            }
            else
            {
                ret = new Teltano.TRIMBLE.AgAPI.Models.Point()
                {
                    Type = "Point",
                    Coordinates = new List<double>() { coord.X, coord.Y, (double)coord.Z }
                };
            }
            return ret;
        }

        /// <summary>
        /// Keeps only X and Y, dropping any Z. A call with just the list binds here rather than to
        /// the Polygon overload, because C# prefers the candidate that needs no default argument.
        /// Passing coordsInner, even as null, selects Polygon.
        /// </summary>
        internal static Teltano.TRIMBLE.AgAPI.Models.LineString ToTrimbleAgGeometry(this List<Point> coords)
        {
            List<List<double>> linecoords = new List<List<double>>();
            foreach (var coord in coords)
            {
                linecoords.Add(new List<double>() { coord.X, coord.Y });
            }

            Teltano.TRIMBLE.AgAPI.Models.LineString resLine = new Teltano.TRIMBLE.AgAPI.Models.LineString()
            {
                Type = "LineString",
                Coordinates = linecoords
            };

            return resLine;
        }

        /// <summary>
        /// Writes the outer ring followed by any holes, keeping only X and Y. A ring is closed by
        /// appending its first point when first and last differ: the square (0,0),(1,0),(1,1),(0,1)
        /// becomes five positions ending at (0,0), while an already closed ring is unchanged. An
        /// empty outer ring or empty hole throws at index 0.
        /// </summary>
        internal static Teltano.TRIMBLE.AgAPI.Models.Polygon ToTrimbleAgGeometry(this List<Point> coordsOuter,
            List<List<Point>> coordsInner = null)
        {
            List<List<double>> coordsoutList = new List<List<double>>();
            foreach (var coords in coordsOuter)
            {
                coordsoutList.Add(new List<double>() { coords.X, coords.Y });
            }

            // Equals(object, object) boxes the doubles and compares exact values. Endpoints that
            // differ only by rounding therefore count as open and get the first point appended.
            if (!(Equals(coordsOuter[0].X, coordsOuter.Last().X)
                && Equals(coordsOuter[0].Y, coordsOuter.Last().Y)))
                coordsoutList.Add(new List<double>() { coordsOuter[0].X, coordsOuter[0].Y });


            List<List<List<double>>> coordsinList = new List<List<List<double>>>();
            if (coordsInner != null)
            {
                foreach (var item in coordsInner)
                {
                    List<List<double>> cdnd = new List<List<double>>();
                    foreach (var coords in item)
                    {
                        cdnd.Add(new List<double>() { coords.X, coords.Y });
                    }
                    if (!(Equals(item[0].X, item.Last().X) && Equals(item[0].Y, item.Last().Y)))
                        cdnd.Add(new List<double>() { item[0].X, item[0].Y });

                    if (cdnd.Count > 0)
                        coordsinList.Add(cdnd);
                }
            }


            // Outer ring first and holes after, the same order the Polygon case of ToTcgGeometry
            // reads back.
            List<List<List<double>>> coordscomp = new List<List<List<double>>>();
            coordscomp.Add(coordsoutList);
            coordscomp.AddRange(coordsinList);

            Teltano.TRIMBLE.AgAPI.Models.Polygon resPol = new Teltano.TRIMBLE.AgAPI.Models.Polygon()
            {
                Type = "Polygon",
                Coordinates = coordscomp
            };
            return resPol;
        }

    }

    /// <summary>
    /// Sequences are equal when they are the same reference or hold equal elements in the same
    /// order under the default element comparer. Two nulls are equal; one null is not.
    /// </summary>
    public class IEnumerableComparer<T> : IEqualityComparer<IEnumerable<T>>
    {
        public bool Equals(IEnumerable<T> x, IEnumerable<T> y)
        {
            return ReferenceEquals(x, y) || (x != null && y != null && x.SequenceEqual(y));
        }

        /// <summary>
        /// Folds element hashes as 23 * running + hash, starting from 17 and skipping null
        /// elements. Ints [1, 2] give 23*17+1 = 392, then 23*392+2 = 9018. Order changes the
        /// result, matching the order-sensitive Equals. A null sequence throws.
        /// </summary>
        public int GetHashCode(IEnumerable<T> obj)
        {
            return obj.Where(e => e != null).Select(e => e.GetHashCode()).Aggregate(17, (a, b) => 23 * a + b);
        }
    }
}



namespace GarraTix.Models
{

    internal class VERION
    {
        /// <summary>
        /// These are static, so every ImportVerion call shares them. Thinning applies only while
        /// _percent is not 100, and _fator then decides which rows are kept.
        /// </summary>
        internal static int _percent = 100;
        internal static double _fator = 0;
        /// <summary>
        /// When false, imported points get an empty attribute list and ParseAtts is not called.
        /// </summary>
        internal static bool ckbAtts = true;

        private string _folder = string.Empty;
        internal int EPSG_OUT;

        private string CLIENTE;
        private string FAZENDA;
        private string TALHAO;

        static CultureInfo _invariantCulture = CultureInfo.InvariantCulture;

        /// <summary>
        /// EPSG_OUT stays 0 unless a positive code is given.
        /// </summary>
        public VERION(string folder, int EPSG_PROJ)
        {
            _folder = folder;
            if (EPSG_PROJ > 0) EPSG_OUT = EPSG_PROJ;
        }

        /// <summary>
        /// ret is false for a missing file, a file with no data row, a failed coordinate check or
        /// any exception, which the catch swallows. The featureset may then already hold some
        /// points. The returned EPSG code is whatever CS_CHECK settled on, which can differ from
        /// the argument.
        /// </summary>
        public static (bool ret, Featureset fs,  int EPSG_OUT) ImportVerion (string file, int EPSG_OUT)
        {
            Featureset featureset = new Featureset(GeometryType.Point);
            featureset.EPSG = EPSG_OUT; 
            bool ret = false;
            try
            {
                if (!File.Exists(file)) return (ret, featureset, EPSG_OUT); ;
                string[] linesVerion = File.ReadAllLines(file, Encoding.Default);
                if (linesVerion.Length < 2) return (ret, featureset, EPSG_OUT);


                // The first column is renamed Type, so each point's first attribute, holding the
                // row code such as ST or OP, carries that name. Every other header goes through
                // ValidateString.
                List<string> LHeader = linesVerion[0].Split(',').ToList();
                LHeader[0] = "Type";
                for (int c = 1; c < LHeader.Count; c++)
                {
                    string s = LHeader[c];
                    LHeader[c] = s.ValidateString("-");
                }
                // Columns are matched by case-insensitive name prefix, and the first match wins;
                // elev is the fallback for altitude. A missing lat or lon column gives -1, and
                // indexing with it throws into the catch.
                int indLat = LHeader.FindIndex(x => x.StartsWith("lat", StringComparison.OrdinalIgnoreCase));
                int indLon = LHeader.FindIndex(x => x.StartsWith("lon", StringComparison.OrdinalIgnoreCase));
                int indAlt = LHeader.FindIndex(x => x.StartsWith("alt", StringComparison.OrdinalIgnoreCase));
                if (indAlt == -1) indAlt = LHeader.FindIndex(x => x.StartsWith("elev", StringComparison.OrdinalIgnoreCase));

                // Only the presence of an altitude column marks the set GEOGRAPHIC; otherwise
                // CoordinateType keeps its initial value.
                if (!(indAlt == -1)) featureset.CoordinateType = Featureset.Coordinate_Type.GEOGRAPHIC;

                string[] dText = linesVerion[1].Split(',').ToList().ToArray();
                bool UTM = false;

                // Only the first data row is checked. CS_CHECK returns whether to proceed and the
                // EPSG code to use, and false stops the import before any point is added.
                var coordsCheck = IMPORT.CS_CHECK(Convert.ToDouble(dText[indLat], _invariantCulture),
                    Convert.ToDouble(dText[indLon], _invariantCulture), EPSG_OUT);
                UTM = coordsCheck.Item1;
                EPSG_OUT = coordsCheck.Item2;
                if (!UTM) return (ret, featureset, EPSG_OUT);
                featureset.EPSG = EPSG_OUT;

                int numberofwarnings = 0;
                // numberofwarnings counts data rows from 1. When _percent is not 100, a row is
                // skipped if count % _fator is 0 or above 1. With _fator 4 the remainders run
                // 1,2,3,0,1,... so rows 1, 5, 9 are kept, one in four. With _fator 2 the odd rows
                // are kept. With _fator 0 the remainder is NaN, which fails both tests, so nothing
                // is skipped.
                for (int i = 1; i < linesVerion.Length; i++)
                {
                    numberofwarnings++;
                    if (!(_percent == 100))
                    {
                        double rest = numberofwarnings % _fator;
                        if (rest == 0 | rest > 1) continue;
                    }
                    string line = linesVerion[i];
                    string[] split = line.Split(',');
                    double lat = Convert.ToDouble(split[indLat], _invariantCulture);
                    double lon = Convert.ToDouble(split[indLon], _invariantCulture);
                    // Altitude is read only for ST, WK and SP rows, and only when an altitude
                    // column exists; other rows get 0.
                    double alt = 0;
                    string opType = split[0];
                    switch (opType)
                    {
                        case "ST":
                        case "WK":
                        case "SP":
                            if (!(indAlt == -1)) alt = Convert.ToDouble(split[indAlt], _invariantCulture);
                            break;
                    }
                    List<TecAttribute> Attributes = new List<TecAttribute>();
                    if (ckbAtts)
                        Attributes = ParseAtts(LHeader, split);
                    // X is longitude and Y is latitude, in degrees, which is why the whole set is
                    // reprojected from EPSG 4326 below.
                    TecPoint point = new TecPoint() { point = new Point(lon, lat, alt) };
                    point.Attributes = Attributes;

                    featureset.AddFeature(point);
                }
                AttributeExtensions.AddMissingFields(featureset.Features);
                // Converts every point from EPSG 4326 to the code CS_CHECK returned; ret turns
                // true only after this succeeds.
                CS_Convertion.Reproject(featureset, 4326, EPSG_OUT);
                ret = true;
            }
            catch (Exception ex)
            {
                ret = false;
            }

            return (ret, featureset, EPSG_OUT);
        }

        /// <summary>
        /// Builds one row's attributes according to the row code in its first field; an unknown
        /// code returns an empty list. Values that parse as numbers under the invariant culture
        /// become numeric attributes, and anything else becomes a string via ToUTF8.
        /// </summary>
        private static List<TecAttribute> ParseAtts(List<string> LHeader, string[] split)
        {
            List<TecAttribute> retAtts = new List<TecAttribute>();
            switch (split[0])
            {
                // These codes pair values with headers up to the header count, so a row shorter
                // than the header throws. An empty STATUS is then added.
                case "ST":
                case "WK":
                case "SP":
                for (int c = 0; c < LHeader.Count; c++)
                {
                        string header = LHeader[c];
                        TecAttribute att = null;
                        if (double.TryParse(split[c], NumberStyles.Number, _invariantCulture, out double val))
                            att = new TecAttribute(header, val);
                        else
                            att = new TecAttribute(header, split[c].ToUTF8());
                        retAtts.Add(att);
                }
                retAtts.Add(new TecAttribute("STATUS", ""));
                    break;
                // TR pairs values up to the value count instead, so a row longer than the header
                // throws.
                case "TR":
                for (int c = 0; c < split.Length; c++)
                {
                        string header = LHeader[c];
                        TecAttribute att = null;
                        if (double.TryParse(split[c], NumberStyles.Number, _invariantCulture, out double val))
                            att = new TecAttribute(header, val);
                        else
                            att = new TecAttribute(header, split[c].ToUTF8());
                        retAtts.Add(att);
                }
                retAtts.Add(new TecAttribute("STATUS", ""));
                    break;
                case "OP":
                case "AL":
                case "AO":
                // More than five fields means the text after the fourth field contained commas.
                // Fields 4 onward are rejoined into one, so OP,a,b,c,x,y,z becomes five fields
                // with x,y,z as the last.
                if (split.Length > 5)
                {
                    List<string> splitrev = new List<string> {split[0], split[1], split[2], split[3]};
                    string altText = "";
                    for (int i = 4; i < split.Length; i++)
                    {
                        altText += split[i] + ",";
                    }

                    altText = altText.Remove(altText.Length - 1);
                    splitrev.Add(altText);
                    split = splitrev.ToArray();
                }

                for (int c = 0; c < split.Length; c++)
                {
                    string header;
                    // The last field is stored as STATUS rather than under its header, so these
                    // rows carry their own STATUS value instead of the empty one added for other
                    // codes.
                    if (c == split.Length - 1)
                        header = "STATUS";
                    else header = LHeader[c];
                    TecAttribute att = null;
                    if (double.TryParse(split[c], NumberStyles.Number, _invariantCulture, out double val))
                        att = new TecAttribute(header, val);
                    else
                        att = new TecAttribute(header, split[c].ToUTF8());
                    retAtts.Add(att);
                }
                    break;
                default:
                    break;

            }
            return retAtts;
        }

        public static void VerionExport(string shpFile) { }
    }
}
