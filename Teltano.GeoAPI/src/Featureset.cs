/*
 * Holds a list of features of one geometry type, together with a coordinate dimension flag and an
 * EPSG code. AddFeature drops null or Unknown features and, only while the list is empty, reads
 * the Z of the incoming feature's first vertex to switch CoordinateType to Z. Is3D runs the same
 * first-vertex test on an existing set's first feature, so it also works on a list that was filled
 * by other means. Both can only raise the flag to Z; neither lowers it back to Regular.
 */
using System.Collections.Generic;
using System.Linq;

namespace Teltano.GeoAPI
{
    /// <summary>
    /// Conjunto de feições 
    /// </summary>
    public class Featureset
    {
        /// <summary>
        /// Tipo de datagem das coordenadas
        /// </summary>
        public enum Coordinate_Type
        {
            Regular,    // X,Y
            Z,          // X,Y,Z
            // Mesmos valores com os nomes que outras partes usam
            XY = Regular, CT_2D = Regular,
            XYZ = Z, GEOGRAPHIC = Z, GPS = Z,
        }

        #region PUBLIC_VARS

        /// <summary>
        /// Lista de feições
        /// </summary>
        public List<dynamic> Features { get; set; }

        /// <summary>
        /// Tipo de geometria do conjunto de feições
        /// </summary>
        public GeometryType GeometryType { get; set; }

        /// <summary>
        /// Tipo de datagem das coordenadas
        /// </summary>
        public Coordinate_Type CoordinateType { get; set; }

        /// <summary>
        /// Código EPSG da projeção utilizada
        /// </summary>
        public int EPSG { get; set; }

        #endregion

        #region CONSTRUCTOR

        /// <summary>
        /// Construtor padrão
        /// </summary>
        /// <param name="geometryType">Tipo de geometria</param>
        public Featureset(GeometryType geometryType)
        {
            GeometryType = geometryType;
            Features = new List<object>();
            // Every new set starts as 2D in EPSG 4326 (WGS 84 latitude/longitude); AddFeature or
            // Is3D may later switch the coordinate type to Z.
            CoordinateType = Coordinate_Type.Regular;
            EPSG = 4326;
        }

        #endregion

        #region PUBLIC_METHODS

        /// <summary>
        /// Adiciona uma Feature ao conjunto.
        /// </summary>
        /// <param name="ft">Feição</param>
        public void AddFeature(Feature ft)
        {
            // Null and Unknown features are ignored without error, so the list never grows for
            // them.
            if (ft == null) return;
            if (ft.GeometryType == GeometryType.Unknown) return;

            // Ajustando o tipo de coordenada
            if (this.Features.Count == 0)
            {
                // The dimension is decided from the first feature only; later features are
                // appended without touching CoordinateType. Each cast relies on the feature's
                // GeometryType matching its runtime class.
                if (ft.GeometryType == GeometryType.Point)
                {
                    Point p = (Point)ft;
                    // A Z of null or exactly 0 counts as 2D, so a point at Z = 0 leaves the set
                    // Regular while Z = 12.5 sets it to Z.
                    if (p.point.Z != null && p.point.Z != 0)
                    {
                        this.CoordinateType = GeoAPI.Featureset.Coordinate_Type.Z;
                    }
                }
                else if (ft.GeometryType == GeometryType.Line)
                {
                    Line l = (Line)ft;
                    if (l.Points[0].Z != null && l.Points[0].Z != 0)
                    {
                        this.CoordinateType = GeoAPI.Featureset.Coordinate_Type.Z;
                    }
                }
                else if (ft.GeometryType == GeometryType.Polygon)
                {
                    Polygon p = (Polygon)ft;
                    if (p.OuterRing[0].Z != null && p.OuterRing[0].Z != 0)
                    {
                        this.CoordinateType = GeoAPI.Featureset.Coordinate_Type.Z;
                    }
                }
                else if (ft.GeometryType == GeometryType.MultiPolygon)
                {
                    MultiPolygon mp = (MultiPolygon)ft;
                    // Only the first vertex of the first polygon's outer ring is tested; inner
                    // rings and the other polygons are not examined.
                    if (mp.Polygons[0].OuterRing[0].Z != null && mp.Polygons[0].OuterRing[0].Z != 0)
                    {
                        this.CoordinateType = GeoAPI.Featureset.Coordinate_Type.Z;
                    }
                }
            }

            // The feature is added whether or not its geometry type matches the set's
            // GeometryType.
            this.Features.Add(ft);
        }

        /// <summary>
        /// Ajusta o conjunto de geometrias para indicar se contém Z.
        /// </summary>
        /// <param name="fs">Conjunto de feições</param>
        /// <returns>Indica se contém coordenada Z</returns>
        public static bool Is3D(Featureset fs)
        {
            // A null or empty set reports false and keeps its CoordinateType unchanged.
            if (fs == null) return false;
            if (fs.Features.Any() == false) return false;

            // Dispatch follows the set's GeometryType, not the feature's, and casts Features[0] to
            // the matching class.
            switch (fs.GeometryType)
            {
                case GeometryType.Point:
                    Point p = (Point)fs.Features[0];
                    if (p.point.Z != null && p.point.Z != 0)
                    {
                        fs.CoordinateType = Coordinate_Type.Z;
                        return true;
                    }
                    break;

                case GeometryType.Line:
                    Line l = (Line)fs.Features[0];
                    if (l.Points[0].Z != null && l.Points[0].Z != 0)
                    {
                        fs.CoordinateType = Coordinate_Type.Z;
                        return true;
                    }

                    break;

                case GeometryType.Polygon:
                    Polygon p2 = (Polygon)fs.Features[0];
                    if (p2.OuterRing[0].Z != null && p2.OuterRing[0].Z != 0)
                    {
                        fs.CoordinateType = Coordinate_Type.Z;
                        return true;
                    }
                    break;

                case GeometryType.MultiPolygon:
                    MultiPolygon mp = (MultiPolygon)fs.Features[0];
                    if (mp.Polygons[0].OuterRing[0].Z != null && mp.Polygons[0].OuterRing[0].Z != 0)
                    {
                        fs.CoordinateType = Coordinate_Type.Z;
                        return true;
                    }
                    break;
            }

            // Reached for geometry types outside the switch, or when the tested Z is null or 0;
            // CoordinateType is left as it was, so a set already marked Z stays Z even though this
            // returns false.
            return false;
        }
        #endregion
    }


}
