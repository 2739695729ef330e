using DotSpatial.Data;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using Teltano.GeoAPI;

using Teltano.Licensing;
using DotSpatial.Topology;
using Polygon = DotSpatial.Topology.Polygon;
using MultiPolygon = DotSpatial.Topology.MultiPolygon;
using Point = DotSpatial.Topology.Point;


namespace Teltano.Shapefile
{
    /// <summary>
    /// Process-wide cache: once a check succeeds it is never repeated, but a failed check is
    /// retried on every call.
    /// </summary>
    internal class Licensing
    {
        internal static bool authorized { get; private set; }

        internal static bool ValidateFeature(string feature)
        {
            if (!authorized)
                authorized = LicenseProvider.ValidateFeature(feature);
            return authorized;
        }
    }
    /// <summary>
    /// Every entry point returns null when the licence check fails or the file is missing, without
    /// setting Error_Message.
    /// </summary>
    public class Reader
    {
        /// <summary>
        /// Cleared at the start of each ReadSHP or ReadSHPNoAutoFix call and set only when an
        /// exception escapes. Shared by all callers because it is static.
        /// </summary>
        public static string Error_Message = "";

        public static Featureset ReadSHP(string shpFile, int epsgIn = 4326, int epsgOut = 4326)
        {
            return ReadSHP(shpFile, true, false, epsgIn, epsgOut);
        }

        /// <summary>
        /// Opens a shapefile and, when DotSpatial cannot build its feature list, first rebuilds the
        /// geometry shape by shape from ShapeIndices. If conversion fails after the geometry type
        /// is known, an empty Featureset is returned with Error_Message set.
        /// </summary>
        public static Featureset ReadSHP(string shpFile, bool includeAtts, bool cvtInnerRingsRate = false, int epsgIn = 4326, int epsgOut = 4326)
        {
            if (!Licensing.ValidateFeature("SHP-IMP"))
                return null;
            Error_Message = "";

            Featureset retorno = null;

            if (!File.Exists(shpFile))
                return retorno;

            IFeatureSet featureSet = null;

            try
            {
                featureSet = FeatureSet.Open(shpFile);

                FeatureSet NewfeatureSet = null;
                bool ERROR = false;
               
                // Reading Count forces DotSpatial to build the feature list. A throw here is the
                // only signal that the rebuild below is needed.
                try
                {
                    int XX = featureSet.Features.Count;
                }
                catch (Exception Ex)
                {
                    ERROR = true;

                }



                if (ERROR == true)
                {
                    try
                    {

                        NewfeatureSet = new DotSpatial.Data.FeatureSet(featureSet.FeatureType);
                        NewfeatureSet.CoordinateType = featureSet.CoordinateType;

                        NewfeatureSet.CopyTableSchema(featureSet);

                        // TOT is the number of shapes that have a matching attribute row. For
                        // example, 120 shapes and 100 rows give TOT = 100. Polygons and points
                        // rebuild every shape; those beyond the rows get empty attributes.
                        int TOT = 0;
                        if (featureSet.ShapeIndices.Count > featureSet.DataTable.Rows.Count)
                        {
                            TOT = featureSet.DataTable.Rows.Count;
                        }
                        else
                        {
                            TOT = featureSet.ShapeIndices.Count;
                        }
                        switch (featureSet.FeatureType)
                        {
                            //Polygons
                            case FeatureType.Polygon:
                                {
                                    for (int i = 0; i < featureSet.ShapeIndices.Count; i++)
                                    {
                                        ShapeRange shape = featureSet.ShapeIndices[i];
                                        List<Polygon> polys = new List<Polygon>();

                                        // Every part becomes its own polygon inside the
                                        // MultiPolygon, inner rings included. Parts with a
                                        // negative start or fewer than three segments are skipped.
                                        foreach (PartRange part in shape.Parts)
                                        {
                                            try
                                            {
                                                if (part.StartIndex >= 0)
                                                {
                                                    if (part.Segments?.Count() > 2)
                                                    {
                                                        List<Coordinate> coordinates = new List<Coordinate>();
                                                        foreach (Segment segment in part.Segments)
                                                        {
                                                            // Only each segment's start point is taken. This is
                                                            // enough for a ring, whose last segment ends where
                                                            // the first begins.
                                                            coordinates.Add(new Coordinate(segment.P1.X, segment.P1.Y));
                                                        }

                                                        Polygon poly = new Polygon(coordinates);
                                                        polys.Add(poly);
                                                    }
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                            }
                                        }
                                        MultiPolygon MP = new MultiPolygon(polys.ToArray());
                                        IFeature outfeature = NewfeatureSet.AddFeature(MP);
                                        if (i < featureSet.DataTable.Rows.Count)
                                        {
                                            outfeature.DataRow.ItemArray = featureSet.DataTable.Rows[i].ItemArray;
                                        }
                                    }

                                    break;
                                }
                            case FeatureType.Line:
                                {
                                    // With more shapes than rows, all lines of every shape are
                                    // merged into one MultiLineString that carries row 0.
                                    bool SPR = true;
                                    if (featureSet.ShapeIndices.Count > featureSet.DataTable.Rows.Count)
                                    {
                                        SPR = true;
                                    }
                                    else
                                    {
                                        SPR = false;
                                    }

                                    List<LineString> allFeatures = new List<LineString>();

                                    for (int i = 0; i < (SPR ? featureSet.ShapeIndices.Count : TOT); i++)
                                    {
                                        foreach (PartRange part in  featureSet.ShapeIndices[i].Parts)
                                        {
                                            try
                                            {
                                                if (part.StartIndex >= 0)
                                                {
                                                    if (part.Segments?.Count() >= 1)
                                                    {
                                                        List<Coordinate> coordinates = new List<Coordinate>();
                                                        foreach (Segment segment in part.Segments)
                                                        {
                                                            coordinates.Add(new Coordinate(segment.P1.X, segment.P1.Y));
                                                        }

                                                        // Start points alone would lose the final vertex of
                                                        // an open line, so the last segment's end point is
                                                        // appended.
                                                        Segment last = part.Segments.Last();
                                                        coordinates.Add(new Coordinate(last.P2.X, last.P2.Y));


                                                        LineString ls = new LineString(coordinates);
                                                        // With enough rows, each part becomes a separate
                                                        // feature carrying row i. A multi-part shape
                                                        // therefore yields several features with the same
                                                        // attributes.
                                                        if (SPR == false)
                                                        {
                                                            IFeature outfeature = NewfeatureSet.AddFeature(ls);
                                                            if (i < featureSet.DataTable.Rows.Count)
                                                            {
                                                                outfeature.DataRow.ItemArray = featureSet.DataTable.Rows[i].ItemArray;
                                                            }
                                                        }
                                                        else
                                                        {
                                                            allFeatures.Add(ls);
                                                        }

                                                    }
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                            }
                                        }

                                    }
                                    if (SPR == true)
                                    {
                                        MultiLineString ML;
                                        IBasicLineString[] LLL = allFeatures.ToArray();
                                        ML = new MultiLineString(LLL);
                                        IFeature outfeature = NewfeatureSet.AddFeature(ML);
                                        outfeature.DataRow.ItemArray = featureSet.DataTable.Rows[0].ItemArray;
                                    }

                                    break;
                                }
                            case FeatureType.Point:
                                {
                                    for (int i = 0; i < featureSet.ShapeIndices.Count; i++)
                                    {
                                        ShapeRange shape = featureSet.ShapeIndices[i];

                                        foreach (PartRange part in shape.Parts)
                                        {
                                            try
                                            {
                                                if (part.StartIndex >= 0)
                                                {
                                                    if (part.Vertices?.Length >= 2)
                                                    {
                                                        // Vertices hold the whole file's interleaved X,Y
                                                        // values; the part's own pairs start at StartIndex.
                                                        // Each pair becomes its own point feature, and all
                                                        // of them share row i.
                                                        for (int j = 2 * part.StartIndex; j < 2 * (part.StartIndex + part.NumVertices); j = j + 2) // pede as coordenadas pares (X, Y)
                                                        {
                                                            Coordinate cord = new Coordinate();
                                                            if (featureSet.CoordinateType == CoordinateType.Regular)
                                                            {
                                                                cord = new Coordinate(part.Vertices[j], part.Vertices[j + 1]);
                                                            }
                                                            else if (featureSet.CoordinateType == CoordinateType.Z)
                                                            {
                                                                if (featureSet.Z?.Length >0)
                                                                {
                                                                    cord = new Coordinate(part.Vertices[j], part.Vertices[j + 1], featureSet.Z[j/2]);

                                                                }
                                                            }
                                                            Point pp = new Point(cord);

                                                            IFeature outfeature = NewfeatureSet.AddFeature(pp);
                                                            if (i < featureSet.DataTable.Rows.Count)
                                                            {
                                                                outfeature.DataRow.ItemArray = featureSet.DataTable.Rows[i].ItemArray;
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                            }
                                        }
                                    }

                                    break;
                                }
                        }
                        // The rebuilt set takes the source's DataTable object as a whole.
                        NewfeatureSet.DataTable = featureSet.DataTable;
                    }
                    catch (Exception exx)
                    {
                        throw exx;
                    }
                }

                if (NewfeatureSet != null)
                {
                    featureSet = NewfeatureSet;
                    // Builds the vertex arrays from the rebuilt features so the conversion below
                    // reads the new geometry.
                    featureSet.InitializeVertices();
                }


                GeometryType GT = featureSet.FeatureType.GetGeoType();
                if (GT == GeometryType.Undefined) return retorno;
                retorno = new Featureset(GT);
                if (featureSet.CoordinateType == CoordinateType.Regular) retorno.CoordinateType = Featureset.Coordinate_Type.XY;
                else retorno.CoordinateType = Featureset.Coordinate_Type.XYZ;

                // Dropping the columns before conversion leaves every converted feature without
                // attributes.
                if (!includeAtts) featureSet.DataTable.Columns.Clear();
                retorno = featureSet.To_Teltano_Featureset(cvtInnerRingsRate);
                // EPSG is set to the target first and falls back to epsgIn if reprojection throws.
                // It therefore names the system the coordinates are actually in. With the
                // 4326/4326 defaults, no reprojection runs.
                retorno.EPSG = epsgOut;
                if (epsgIn != epsgOut)
                {
                    try
                    {
                        CS_Convertion.Reproject(retorno, epsgIn, epsgOut, featureSet.ProjectionString);
                    }
                    catch
                    {
                        // Não foi possível reprojetar. Mantém o EPSG IN
                        retorno.EPSG = epsgIn;
                    }
                }
            }
            catch (Exception ex)
            {
                Error_Message = ex.Message;
            }

            if (featureSet != null)
            {
                featureSet.Dispose();
            }
            GC.Collect();

            return retorno;
        }

        public static Featureset ReadSHPNoAutoFix(string shpFile, int epsgIn = 4326, int epsgOut = 4326)
        {
            return ReadSHPNoAutoFix(shpFile,true,false, epsgIn, epsgOut);
        }

        /// <summary>
        /// Same as ReadSHP without the probe and rebuild. A file whose features cannot be built
        /// fails during conversion, leaving an empty Featureset and Error_Message set.
        /// </summary>
        public static Featureset ReadSHPNoAutoFix(string shpFile, bool includeAtts, bool cvtInnerRingsRate = false, int epsgIn = 4326, int epsgOut = 4326)
        {
            if (!Licensing.ValidateFeature("SHP-IMP"))
                return null;

            Error_Message = "";

            Featureset retorno = null;

            if (!File.Exists(shpFile))
                return retorno;


            IFeatureSet featureSet = null;

            try
            {

                featureSet = FeatureSet.Open(shpFile);

                GeometryType GT = featureSet.FeatureType.GetGeoType();
                if (GT == GeometryType.Undefined) return retorno;
                retorno = new Featureset(GT);
                if (featureSet.CoordinateType == CoordinateType.Regular) retorno.CoordinateType = Featureset.Coordinate_Type.XY;
                else retorno.CoordinateType = Featureset.Coordinate_Type.XYZ;
                if (!includeAtts) featureSet.DataTable.Columns.Clear();
                retorno = featureSet.To_Teltano_Featureset(cvtInnerRingsRate);
                retorno.EPSG = epsgOut;
                if (epsgIn != epsgOut)
                {
                    try
                    {
                        CS_Convertion.Reproject(retorno, epsgIn, epsgOut, featureSet.ProjectionString);
                    }
                    catch
                    {
                        // Não foi possível reprojetar. Mantém o EPSG IN
                        retorno.EPSG = epsgIn;
                    }
                }
            }
            catch(Exception ex)
            {
                Error_Message = ex.Message;
            }

            if (featureSet != null)
            {
                featureSet.Dispose();
            }
            GC.Collect();

            return retorno;
        }

        /// <summary>
        /// Returns [X, Y] of the first part holding at least one vertex pair. The list is empty
        /// when the file is missing or no such part exists. No licence check is made, and errors go
        /// to a message box instead of Error_Message.
        /// </summary>
        public static List<double> ReadSHPFirstCoordinate(string shpFile)
        {

            List<double> retorno = new List<double>();

            if (!File.Exists(shpFile))
                return retorno;




            IFeatureSet featureSet = null;

            try
            {
                featureSet = FeatureSet.Open(shpFile);

                // Parts that throw while being read are passed over, and the search goes on to the
                // next part.
                foreach (ShapeRange shape in featureSet.ShapeIndices)
                {
                    foreach (PartRange part in shape.Parts)
                    {
                        try
                        {
                            if (part.StartIndex >= 0)
                            {
                                if (part.Vertices?.Length >= 2)
                                {
                                    retorno.AddRange(new List<double> { part.Vertices[0], part.Vertices[1] });
                                    return retorno;
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.ToString());
            }

            if (featureSet != null)
            {
                featureSet.Dispose();
            }
            GC.Collect();

            return retorno;
        }
    }
}
