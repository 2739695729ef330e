using System;
using System.Collections.Generic;
using System.Linq;

namespace Teltano.FieldData
{
    public static class PointExtension
    {
        /// <summary>
        /// Distância plana entre dois pontos
        /// </summary>
        public static double Distance(this Point p1, Point p2)
        {
            return Math.Sqrt(Math.Pow(p2.X - p1.X, 2) + Math.Pow(p2.Y - p1.Y, 2));
        }

        /// <summary>
        /// Ângulo (radianos, anti-horário a partir do eixo X) de p1 para p2
        /// </summary>
        public static double Angle(this Point p1, Point p2)
        {
            return Math.Atan2(p2.Y - p1.Y, p2.X - p1.X);
        }

        /// <summary>
        /// Ponto a uma distância e ângulo (mesma convenção de Angle) da origem
        /// </summary>
        public static Point CalculateCoordinate(double angle, double dist, Point origin)
        {
            return new Point(origin.X + dist * Math.Cos(angle), origin.Y + dist * Math.Sin(angle), origin.Z);
        }

        public static bool IsLatLong(this Point point)
        {
            return CoordinateSystemConversion.IsLatLong(point.X, point.Y);
        }

        public static string FindUTMZone(this Point point, out int zoneNumber, out string hemisphere)
        {
            return CoordinateSystemConversion.FindUTMZone(point.X, point.Y, out zoneNumber, out hemisphere);
        }

        /// <summary>
        /// WGS84 → UTM no fuso do próprio ponto; forceNorth usa a falsa origem norte mesmo ao sul do equador
        /// </summary>
        public static Point ToUtm(this Point point, bool forceNorth)
        {
            point.FindUTMZone(out int zoneNumber, out string hemisphere);
            return point.ToUtm(zoneNumber, forceNorth ? "N" : hemisphere);
        }

        /// <summary>
        /// WGS84 → UTM, todos no fuso do primeiro ponto
        /// </summary>
        public static List<Point> ToUtm(this List<Point> points, bool forceNorth = false)
        {
            if (points == null || points.Count == 0) return points;
            points[0].FindUTMZone(out int zoneNumber, out string hemisphere);
            return points.Select(p => p.ToUtm(zoneNumber, forceNorth ? "N" : hemisphere)).ToList();
        }

        private static Point ToUtm(this Point point, int zoneNumber, string hemisphere)
        {
            var xy = CoordinateSystemConversion.Transform(point.X, point.Y, zoneNumber, hemisphere, true);
            return new Point(xy[0], xy[1], point.Z);
        }

        /// <summary>
        /// UTM (fuso e hemisfério dados) → WGS84
        /// </summary>
        public static Point ToLatLong(this Point point, int zoneNumber, string hemisphere)
        {
            var xy = CoordinateSystemConversion.Transform(point.X, point.Y, zoneNumber, hemisphere, false);
            return new Point(xy[0], xy[1], point.Z);
        }

        public static List<Point> ToLatLong(this List<Point> points, int zoneNumber, string hemisphere)
        {
            return points.Select(p => p.ToLatLong(zoneNumber, hemisphere)).ToList();
        }
    }
}
