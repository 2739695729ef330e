// Stand-in for DotSpatial.Projections (not served by NuGet): coordinate systems by EPSG code, proj4 or WKT, and reprojection, worked by ProjNET.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ProjNet.CoordinateSystems;
using ProjNet.CoordinateSystems.Transformations;

namespace DotSpatial.Projections
{
    /// <summary>
    /// A coordinate system. It keeps the ProjNET system it was built from, so a system read from
    /// a .prj or made from a code goes round trips (WKT out, WKT or proj4 in) unchanged.
    /// </summary>
    public class ProjectionInfo
    {
        internal CoordinateSystem Cs { get; private set; }

        public int EpsgCode { get; set; }
        public int AuthorityCode { get; set; }
        public bool IsLatLon => Cs is GeographicCoordinateSystem;

        internal string Wkt => Cs.WKT;

        private ProjectionInfo(CoordinateSystem system, int code)
        {
            Cs = system;
            EpsgCode = AuthorityCode = code;
        }

        /// <summary>
        /// Only the codes listed in EpsgTable.Wkt are known in this stub, and any other code throws
        /// ArgumentOutOfRangeException. DotSpatial instead resolves codes from its own much larger
        /// built-in table.
        /// </summary>
        public static ProjectionInfo FromEpsgCode(int code)
        {
            return new ProjectionInfo(new CoordinateSystemFactory().CreateFromWkt(EpsgTable.Wkt(code)), code);
        }

        /// <summary>
        /// Reads a proj4 definition (+proj=longlat, +proj=utm, +proj=tmerc with +ellps/+datum/+a/+rf/+b/+towgs84).
        /// A string that does not start with '+' is read as WKT, which is what a feature set's
        /// ProjectionString holds.
        /// </summary>
        public static ProjectionInfo FromProj4String(string proj4)
        {
            // Only proj4 strings whose +proj is longlat, latlong, utm or tmerc become systems
            // here, and any other +proj value makes Proj4.ToWkt throw NotSupportedException.
            // DotSpatial reads many more projections.
            string text = proj4.Trim();
            if (!text.StartsWith("+"))
                return FromEsriString(text);
            return FromEsriString(Proj4.ToWkt(text));
        }

        /// <summary>
        /// Reads WKT (ESRI's .prj flavour or OGC's). A datum without TOWGS84 gets the shift of the
        /// known datum of that name, so SAD69 files reproject to WGS 84 with their datum shift.
        /// </summary>
        internal static ProjectionInfo FromEsriString(string wkt)
        {
            var system = (CoordinateSystem)new CoordinateSystemFactory().CreateFromWkt(wkt);
            HorizontalDatum datum = (system as HorizontalCoordinateSystem)?.HorizontalDatum;
            if (datum != null && datum.Wgs84Parameters == null)
                datum.Wgs84Parameters = EpsgTable.KnownShift(datum.Name);
            int code = 0;
            if (string.Equals(system.Authority, "EPSG", StringComparison.OrdinalIgnoreCase))
                code = (int)system.AuthorityCode;
            return new ProjectionInfo(system, code);
        }

        internal static MathTransform Transform(ProjectionInfo source, ProjectionInfo dest)
        {
            return new CoordinateTransformationFactory().CreateFromCoordinateSystems(source.Cs, dest.Cs).MathTransform;
        }
    }

    public static class Reproject
    {
        /// <summary>
        /// Reprojects numPoints points in place, from point startIndex on: xy holds x,y pairs, z
        /// (may be null) one height per point.
        /// </summary>
        public static void ReprojectPoints(double[] xy, double[] z, ProjectionInfo source, ProjectionInfo dest, int startIndex, int numPoints)
        {
            MathTransform transform = ProjectionInfo.Transform(source, dest);
            for (int i = startIndex; i < startIndex + numPoints; i++)
            {
                double[] point = z == null ? new[] { xy[2 * i], xy[2 * i + 1] } : new[] { xy[2 * i], xy[2 * i + 1], z[i] };
                double[] result = transform.Transform(point);
                xy[2 * i] = result[0];
                xy[2 * i + 1] = result[1];
                if (z != null)
                    z[i] = result[2];
            }
        }
    }

    public static class KnownCoordinateSystems
    {
        public static GeographicSystems Geographic { get; } = new GeographicSystems();
    }

    public class GeographicSystems
    {
        public GeographicCategories.World World { get; } = new GeographicCategories.World();
    }

    /// <summary>
    /// The EPSG codes the project uses, as WKT: WGS 84 (4326), SIRGAS 2000 (4674), WGS 84 / UTM
    /// (326zz north, 327zz south), SIRGAS 2000 / UTM (31965-31976 zones 11N-22N, 31977-31985
    /// zones 17S-25S) and SAD69 / UTM (29168-29172 zones 18N-22N, 29187-29195 zones 17S-25S, and
    /// the older 29177-29185 zones 17S-25S on the GRS 1967 ellipsoid), SAD69 with its TOWGS84.
    /// </summary>
    internal static class EpsgTable
    {
        private const string Wgs84 = "GEOGCS[\"WGS 84\",DATUM[\"WGS_1984\",SPHEROID[\"WGS 84\",6378137,298.257223563],TOWGS84[0,0,0,0,0,0,0]],PRIMEM[\"Greenwich\",0],UNIT[\"degree\",0.0174532925199433],AUTHORITY[\"EPSG\",\"4326\"]]";
        private const string Sirgas2000 = "GEOGCS[\"SIRGAS 2000\",DATUM[\"Sistema_de_Referencia_Geocentrico_para_las_AmericaS_2000\",SPHEROID[\"GRS 1980\",6378137,298.257222101],TOWGS84[0,0,0,0,0,0,0]],PRIMEM[\"Greenwich\",0],UNIT[\"degree\",0.0174532925199433],AUTHORITY[\"EPSG\",\"4674\"]]";
        private const string Sad69 = "GEOGCS[\"SAD69\",DATUM[\"South_American_Datum_1969\",SPHEROID[\"GRS 1967 Modified\",6378160,298.25],TOWGS84[-57,1,-41,0,0,0,0]],PRIMEM[\"Greenwich\",0],UNIT[\"degree\",0.0174532925199433],AUTHORITY[\"EPSG\",\"4618\"]]";
        private const string Sad69Old = "GEOGCS[\"SAD69\",DATUM[\"South_American_Datum_1969\",SPHEROID[\"GRS 1967\",6378160,298.247167427],TOWGS84[-57,1,-41,0,0,0,0]],PRIMEM[\"Greenwich\",0],UNIT[\"degree\",0.0174532925199433],AUTHORITY[\"EPSG\",\"4291\"]]";

        internal static string Wkt(int code)
        {
            if (code == 4326) return Wgs84;
            if (code == 4674) return Sirgas2000;
            if (code >= 32601 && code <= 32660) return Utm("WGS 84", Wgs84, code - 32600, true, code);
            if (code >= 32701 && code <= 32760) return Utm("WGS 84", Wgs84, code - 32700, false, code);
            if (code >= 31965 && code <= 31976) return Utm("SIRGAS 2000", Sirgas2000, code - 31954, true, code);
            if (code >= 31977 && code <= 31985) return Utm("SIRGAS 2000", Sirgas2000, code - 31960, false, code);
            if (code >= 29168 && code <= 29172) return Utm("SAD69", Sad69, code - 29150, true, code);
            if (code >= 29177 && code <= 29185) return Utm("SAD69", Sad69Old, code - 29160, false, code);
            if (code >= 29187 && code <= 29195) return Utm("SAD69", Sad69, code - 29170, false, code);
            throw new ArgumentOutOfRangeException(nameof(code), code, "EPSG code not known");
        }

        internal static string Utm(string datumName, string geogcs, int zone, bool north, int code)
        {
            return string.Format(CultureInfo.InvariantCulture,
                "PROJCS[\"{0} / UTM zone {1}{2}\",{3},PROJECTION[\"Transverse_Mercator\"],PARAMETER[\"latitude_of_origin\",0],PARAMETER[\"central_meridian\",{4}],PARAMETER[\"scale_factor\",0.9996],PARAMETER[\"false_easting\",500000],PARAMETER[\"false_northing\",{5}],UNIT[\"metre\",1],AUTHORITY[\"EPSG\",\"{6}\"]]",
                datumName, zone, north ? "N" : "S", geogcs, zone * 6 - 183, north ? 0 : 10000000, code);
        }

        /// <summary>The TOWGS84 shift of a datum known by name (ESRI or EPSG spelling), or null.</summary>
        internal static Wgs84ConversionInfo KnownShift(string datumName)
        {
            string name = new string((datumName ?? "").ToUpperInvariant().Where(char.IsLetterOrDigit).ToArray());
            if (name.Contains("SOUTHAMERICAN1969") || name.Contains("SAD69") || name.Contains("SAD1969"))
                return new Wgs84ConversionInfo(-57, 1, -41, 0, 0, 0, 0);
            if (name.Contains("WGS1984") || name.Contains("WGS84") || name.Contains("SIRGAS"))
                return new Wgs84ConversionInfo();
            return null;
        }
    }

    /// <summary>Turns the proj4 definitions FromProj4String reads into WKT.</summary>
    internal static class Proj4
    {
        internal static string ToWkt(string proj4)
        {
            var p = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (string token in proj4.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] kv = token.TrimStart('+').Split(new[] { '=' }, 2);
                p[kv[0]] = kv.Length > 1 ? kv[1] : "";
            }

            double a, rf;
            string ellps = Get(p, "datum") ?? Get(p, "ellps");
            switch ((ellps ?? "").ToUpperInvariant())
            {
                case "WGS84": a = 6378137; rf = 298.257223563; break;
                case "GRS80": a = 6378137; rf = 298.257222101; break;
                case "AUST_SA": a = 6378160; rf = 298.25; break;
                default:
                    a = Num(p, "a", double.NaN);
                    double b = Num(p, "b", double.NaN);
                    rf = Num(p, "rf", double.IsNaN(b) ? double.NaN : a / (a - b));
                    if (double.IsNaN(a) || double.IsNaN(rf))
                        throw new ArgumentException("proj4 string has no ellipsoid: " + proj4);
                    break;
            }
            string towgs84 = Get(p, "towgs84") ?? (string.Equals(Get(p, "datum"), "WGS84", StringComparison.OrdinalIgnoreCase) ? "0,0,0" : null);
            if (towgs84 != null)
            {
                var v = towgs84.Split(',').ToList();
                while (v.Count < 7) v.Add("0");
                towgs84 = ",TOWGS84[" + string.Join(",", v) + "]";
            }
            string geogcs = string.Format(CultureInfo.InvariantCulture,
                "GEOGCS[\"unnamed\",DATUM[\"unnamed\",SPHEROID[\"unnamed\",{0},{1}]{2}],PRIMEM[\"Greenwich\",0],UNIT[\"degree\",0.0174532925199433]]",
                a, rf, towgs84);

            string proj = Get(p, "proj") ?? "";
            switch (proj.ToLowerInvariant())
            {
                case "longlat":
                case "latlong":
                    return geogcs;
                case "utm":
                    int zone = int.Parse(Get(p, "zone"), CultureInfo.InvariantCulture);
                    bool north = !p.ContainsKey("south");
                    return Tmerc(geogcs, 0, zone * 6 - 183, 0.9996, 500000, north ? 0 : 10000000);
                case "tmerc":
                    return Tmerc(geogcs, Num(p, "lat_0", 0), Num(p, "lon_0", 0), Num(p, "k_0", Num(p, "k", 1)), Num(p, "x_0", 0), Num(p, "y_0", 0));
                default:
                    throw new NotSupportedException("proj4 projection not supported: " + proj);
            }
        }

        private static string Tmerc(string geogcs, double lat0, double lon0, double k, double x0, double y0)
        {
            return string.Format(CultureInfo.InvariantCulture,
                "PROJCS[\"unnamed\",{0},PROJECTION[\"Transverse_Mercator\"],PARAMETER[\"latitude_of_origin\",{1}],PARAMETER[\"central_meridian\",{2}],PARAMETER[\"scale_factor\",{3}],PARAMETER[\"false_easting\",{4}],PARAMETER[\"false_northing\",{5}],UNIT[\"metre\",1]]",
                geogcs, lat0, lon0, k, x0, y0);
        }

        private static string Get(Dictionary<string, string> p, string key) => p.TryGetValue(key, out string v) ? v : null;

        private static double Num(Dictionary<string, string> p, string key, double otherwise) =>
            p.TryGetValue(key, out string v) ? double.Parse(v, CultureInfo.InvariantCulture) : otherwise;
    }
}

namespace DotSpatial.Projections.GeographicCategories
{
    public class World
    {
        public ProjectionInfo WGS1984 => ProjectionInfo.FromEpsgCode(4326);
    }
}
