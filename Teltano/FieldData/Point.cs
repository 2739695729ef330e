namespace Teltano.FieldData
{
    /// <summary>
    /// Coordenada X,Y com Z opcional (lat/long ou UTM)
    /// </summary>
    public class Point
    {
        public double X { get; set; }
        public double Y { get; set; }
        public double? Z { get; set; }

        public Point() { }

        public Point(double x, double y)
        {
            X = x;
            Y = y;
        }

        public Point(double x, double y, double? z)
        {
            X = x;
            Y = y;
            Z = z;
        }
    }
}
