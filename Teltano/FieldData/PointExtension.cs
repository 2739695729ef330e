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

        /// <summary>
        /// Rumo (graus de 0 a 360, horário a partir do norte) de p1 para p2
        /// </summary>
        public static double Heading(Point p1, Point p2)
        {
            double heading = Math.Atan2(p2.X - p1.X, p2.Y - p1.Y) * 180.0 / Math.PI;
            return heading < 0 ? heading + 360.0 : heading;
        }

        /// <summary>
        /// Área plana do polígono formado pelos pontos (fórmula de Gauss; fechado ou não)
        /// </summary>
        public static double Area(this List<Point> points)
        {
            double sum = 0;
            for (int i = 0; i < points.Count; i++)
            {
                Point p1 = points[i];
                Point p2 = points[(i + 1) % points.Count];
                sum += p1.X * p2.Y - p2.X * p1.Y;
            }
            return Math.Abs(sum) / 2.0;
        }

        /// <summary>
        /// Comprimento da linha formada pelos pontos
        /// </summary>
        public static double Length(this List<Point> points)
        {
            double length = 0;
            for (int i = 1; i < points.Count; i++) length += points[i - 1].Distance(points[i]);
            return length;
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

        /// <summary>
        /// Afina a linha: mantém o primeiro ponto, os que distam ao menos espacamento do último mantido, e o último
        /// </summary>
        public static List<Point> Espacamento_Minimo(this List<Point> points, double espacamento)
        {
            var ret = new List<Point>();
            for (int i = 0; i < points.Count; i++)
                if (i == 0 || i == points.Count - 1 || points[i].Distance(ret[ret.Count - 1]) >= espacamento) ret.Add(points[i]);
            return ret;
        }
    }
}
