/*
 * Works out whether a coordinate pair is geographic, picks the UTM zone and hemisphere for a
 * longitude/latitude, and builds ProjNet transformations between WGS84 and the WGS84 UTM
 * projection of a given zone. The zone and hemisphere that FindUTMZone outputs are the ones
 * Transform expects, and the same pair must be used in both directions for a round trip.
 */
using System;
using ProjNet.CoordinateSystems;
using ProjNet.CoordinateSystems.Transformations;

namespace Teltano.FieldData
{
    /// <summary>
    /// Conversões WGS84 (lat/long) ↔ UTM
    /// </summary>
    public static class CoordinateSystemConversion
    {
        /// <summary>
        /// Coordenadas com |x| ≤ 180 e |y| ≤ 90 são consideradas geográficas
        /// </summary>
        public static bool IsLatLong(double x, double y)
        {
            // Only the value range decides, so small projected values such as (150, 80) also count
            // as latitude/longitude.
            return Math.Abs(x) <= 180 && Math.Abs(y) <= 90;
        }

        /// <summary>
        /// Fuso UTM da coordenada geográfica, ex.: "22S"
        /// </summary>
        public static string FindUTMZone(double lon, double lat, out int zoneNumber, out string hemisphere)
        {
            // Zones are 6° wide from -180°. For example, lon -51 gives floor(129/6)+1 = 22, and
            // lon 180 gives 61, which the next line clamps to 60.
            zoneNumber = (int)Math.Floor((lon + 180.0) / 6.0) + 1;
            if (zoneNumber > 60) zoneNumber = 60;
            // Latitude exactly 0 counts as north.
            hemisphere = lat < 0 ? "S" : "N";
            return zoneNumber.ToString() + hemisphere;
        }

        internal static double[] Transform(double x, double y, int zoneNumber, string hemisphere, bool toUtm)
        {
            // Any hemisphere string other than "S" (in any case), including null, selects the
            // northern UTM projection.
            var utm = ProjectedCoordinateSystem.WGS84_UTM(zoneNumber, !"S".Equals(hemisphere, StringComparison.OrdinalIgnoreCase));
            var factory = new CoordinateTransformationFactory();
            var transformation = toUtm
                ? factory.CreateFromCoordinateSystems(GeographicCoordinateSystem.WGS84, utm)
                : factory.CreateFromCoordinateSystems(utm, GeographicCoordinateSystem.WGS84);
            // For geographic input, x is longitude and y is latitude; for UTM input they are
            // easting and northing. The result keeps the same order.
            return transformation.MathTransform.Transform(new[] { x, y });
        }
    }
}
