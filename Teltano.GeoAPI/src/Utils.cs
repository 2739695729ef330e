/*
 * Estimates shapefile sizes in kilobytes from entity and coordinate counts, and reads a list of
 * column and table names to leave out of conversion. Each estimate returns 0 unless the "GEOAPI"
 * licensing check passes. Otherwise it adds a 100-byte header, a fixed record size per entity (12
 * bytes for points, 56 for anything else) and 16 bytes per coordinate, then divides by 1024.
 * GeometryType maps many spellings onto five values.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Teltano.Licensing;

namespace Teltano.GeoAPI
{
    public class Utils
    {
        #region  ShapefileSize     F(X)

        /// <summary>
        /// Example: 10 polygons with 200 coordinates gives (100 + 560 + 3200) / 1024 ≈ 3.77 KB. 5
        /// points with 5 coordinates gives 240 / 1024 ≈ 0.23 KB.
        /// </summary>
        public static double ShapefileSize(int totalEntities, int totalCoords, GeometryType shpType)
        {
            if ( !Licensing.ValidateFeature("GEOAPI") ||
                shpType == GeometryType.Unspecified
            ){ return 0;}

            var kbyte = 100.0;                                      // Cabeçalho - 100 bytes
            var bytesCoord = 16.0;                              

            double bytesEntity;
            
            if (shpType == GeometryType.Point)
                bytesEntity = 12.0;
            else
                bytesEntity = 56.0;


            // Multiplying the int counts by double sizes makes the arithmetic double, so large
            // counts do not wrap around.
            return (kbyte+(totalEntities*bytesEntity)+(totalCoords*bytesCoord)) / 1024.0;
        }

        /// <summary>
        /// A long overload using the same formula.
        /// </summary>
        public static double ShapefileSize(long totalEntities, long totalCoords, GeometryType shpType)
        {
            if ( !Licensing.ValidateFeature("GEOAPI") ||
                shpType == GeometryType.Unspecified
            ){ return 0;}

            // Same estimate as above, for counts past the int range.
            double bytesEntity = shpType == GeometryType.Point ? 12.0 : 56.0;
            return (100.0 + (totalEntities * bytesEntity) + (totalCoords * 16.0)) / 1024.0;
        }

        /// <summary>
        /// Each non-empty group counts as a separate file with its own 100-byte header, and the
        /// totals are summed. A group's coordinate count is ignored when its entity count is not
        /// above zero.
        /// </summary>
        public static double ShapefileSize(int totalBoundaries, int totalCoordsBoundaries, int totalLines, int totalCoordsLines, int totalFlags)
        {
            // Returns 0 when there are no boundaries, lines or flags.
            if (! Licensing.ValidateFeature("GEOAPI") ||
                (totalBoundaries == 0 && totalLines == 0 && totalFlags == 0) 
            ){ return 0;}

            double ksize = 0;
            double kbyte = 100.0;                                      // Cabeçalho - 100 bytes
            double bytesCoord = 16.0;
            double bytesEntity = 0.0;

            if (totalFlags > 0) {                                                                                                      // FLAGS
                bytesEntity = 12.0;
                // Each flag is one point with one coordinate, so totalFlags also serves as the
                // coordinate count. Example: 2 flags plus 1 boundary with 5 coordinates gives 156
                // + 236 = 392 bytes, about 0.38 KB.
                ksize += kbyte + (totalFlags * bytesEntity) + (totalFlags * bytesCoord);
            }

            if (totalBoundaries > 0){                                                                                                 // BOUNDARYS=POLYGONS
                bytesEntity = 56.0;
                ksize += kbyte + (totalBoundaries * bytesEntity) + (totalCoordsBoundaries * bytesCoord);
            }

            if (totalLines > 0){                                                                                                       // LINES=LINESTRINGS
                bytesEntity = 56.0;
                ksize += kbyte + (totalLines * bytesEntity) + (totalCoordsLines * bytesCoord);
            }

            return ksize / 1024.0;
        }

        #endregion ShapefileSize      F(X)      

        #region  GetColumnConversionExclusions

        /// <summary>
        /// Item1 holds column names and Item2 holds table names, both in uppercase. A missing file
        /// yields two empty lists.
        /// </summary>
        public static (List<string>, List<string>) GetColumnConversionExclusions(string file = @"C:\Teltano\SynoRel\Config\NOT_CONVERTED.txt")
        {
            var exceptioncolumns = new List<string>();
            var exceptiontables = new List<string>();

            if (File.Exists(file))
            {
                foreach (var line in File.ReadAllLines(file))
                {
                    if (string.IsNullOrEmpty(line)) continue;

                    // A line containing "*" names a table and has the asterisks removed, so
                    // "roads*" becomes "ROADS". Any other line names a column.
                    if (!line.Contains("*"))
                        exceptioncolumns.Add(line.ToUpper());  
                    else
                        exceptiontables.Add(line.Replace("*", "").Replace("*", "").ToUpper());
                }
            }

            return (exceptioncolumns,exceptiontables);
        }

        #endregion GetColumnConversionExclusions

    }

    /**
         * Enum GeometryType
         * 
         * Unspecified = 0
         * POINT = 1 
         * LINE = 2
         * POLYGON = 3
         * MULTIPOLYGON = 4
         * 
         */
    public enum GeometryType
    {
        /// <summary>
        /// ShapefileSize returns 0 for this value and for its aliases Unknown, Undefined and
        /// NullGeometry.
        /// </summary>
        Unspecified = 0,
        Point = 1,
        Line = 2,
        Polygon = 3,
        MultiPolygon =4,
        // Mesmos valores com os nomes que outras partes usam (M e Z só contam como não-ponto em ShapefileSize)
        Unknown = Unspecified, Undefined = Unspecified, NullGeometry = Unspecified,
        /// <summary>
        /// MultiPoint has the same value as Point, so ShapefileSize sizes it at 12 bytes per
        /// entity, like single points.
        /// </summary>
        POINT = Point, point = Point, MultiPoint = Point,
        LineString = Line, LINESTRING = Line, line = Line, MultiLine = Line, ST_MultiLineString = Line, M = Line,
        POLYGON = Polygon, polygon = Polygon, Polyon = Polygon, Z = Polygon,
        Multipolygon = MultiPolygon, multipolygon = MultiPolygon
    }


    
}
