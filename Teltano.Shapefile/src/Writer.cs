using Teltano.GeoAPI;
using Teltano.IO;
using DotSpatial.Data;
using DotSpatial.Projections;
using DotSpatial.Topology;
using NetTopologySuite.Features;
using NetTopologySuite.Geometries;
using NetTopologySuite.IO;
using System;
using System.Collections.Generic;

using System.Linq;
using System.Text;
using System.IO;

namespace Teltano.Shapefile
{
    /// <summary>
    /// Shared static state: every call resets Error_Message at its start and sets it only when the
    /// save throws. Concurrent exports would overwrite each other's message.
    /// </summary>
    public static class Writer
    {
        public static string Error_Message = "";
        /// <summary>
        /// When true, the next SaveAsSHP call merges all features into one multi-geometry.
        /// SaveAsSHP always resets it to false, so it applies to one call only.
        /// </summary>
        public static bool MultiLS = false;

        /// <summary>
        /// Returns false with an empty Error_Message when the licence check fails, the input is
        /// null or empty, the geometry type is unspecified, or no feature has a geometry.
        /// </summary>
        public static bool SaveAsSHP(this Featureset fs_Teltano, string shpFile, int EPSG = 4326)
        {
            if (!Licensing.ValidateFeature("SHP-EXP")) return false;

            bool Ret = false;
            Error_Message = "";
            if ((fs_Teltano == null) | string.IsNullOrEmpty(shpFile))
                return false;

            fs_Teltano.Features.AddMissingFields();

            FeatureType GeoType = DSExtensions.GetGeoType(fs_Teltano.GeometryType);

            if (GeoType == FeatureType.Unspecified) return false;

            var fs_DotSpatial = new FeatureSet(GeoType);

            // CoordinateType
            fs_DotSpatial.CoordinateType = fs_Teltano.CoordinateType == Teltano.GeoAPI.Featureset.Coordinate_Type.CT_2D ?
                                           DotSpatial.Data.CoordinateType.Regular : DotSpatial.Data.CoordinateType.Z;

            // When this is false, geometries are written without attribute values.
            bool copyColumns = fs_Teltano.CopyColumns(fs_DotSpatial);

            if (!MultiLS)
            {
                for (int i = 0; i < fs_Teltano.Features.Count; i++)
                {
                    dynamic fgeo = fs_Teltano.Features[i];

                    Teltano.GeoAPI.Feature feat = fgeo;

                    var geom = feat.To_DotSpatial_Geometry();

                    // Features whose geometry converts to null are skipped, so the file can hold
                    // fewer records than the source.
                    if (geom != null)  // ajuste 2023.11.30 (controle quando geometria nula)
                    {
                        var DFeat = fs_DotSpatial.AddFeature(geom);

                        // Values are assigned by position, so they must follow the column order
                        // that CopyColumns created.
                        if (copyColumns)
                            DFeat.DataRow.ItemArray = (feat.Attributes.GetAttributesValues()).ToArray();
                    }
                }
            }
            else
            {
                var geom = fs_Teltano.Features.To_DotSpatial_MultiGeometry();

                if (geom != null)
                {
                    var DFeat = fs_DotSpatial.AddFeature(geom);

                    if (copyColumns)
                    {
                        // The merged shape takes its attributes from the first feature only, which
                        // must be a Line.
                        Teltano.GeoAPI.Line linp = fs_Teltano.Features[0] as Teltano.GeoAPI.Line;
                        DFeat.DataRow.ItemArray = (linp.Attributes.GetAttributesValues()).ToArray();
                    }
                }
            }

            // With nothing added, no file is written and the method returns false.
            if (fs_DotSpatial.Features.Count > 0)
            {
                try
                {
                    // A source EPSG of zero or less leaves the output without an assigned
                    // projection.
                    if (fs_Teltano.EPSG > 0)
                    {
                        ProjectionInfo Proj_4326 = KnownCoordinateSystems.Geographic.World.WGS1984;

                        if (EPSG != fs_Teltano.EPSG)
                        {
                            // A failure to build either projection or to reproject is swallowed.
                            // The file is then saved with unconverted coordinates and the source
                            // system's .prj.
                            try
                            {
                                Proj_4326 = ProjectionInfo.FromEpsgCode(EPSG);

                                fs_DotSpatial.Projection = ProjectionInfo.FromEpsgCode(fs_Teltano.EPSG);
                                fs_DotSpatial.Reproject(Proj_4326);
                            }
                            catch
                            { EPSG = fs_Teltano.EPSG; }
                        }

                        if (EPSG == 4326)
                        {
                            fs_DotSpatial.Projection = Proj_4326;
                        }
                        else
                        {
                            fs_DotSpatial.Projection = ProjectionInfo.FromEpsgCode(EPSG);
                        }

                        // Both codes are stamped with the EPSG the coordinates are in.
                        fs_DotSpatial.Projection.AuthorityCode = fs_DotSpatial.Projection.EpsgCode = EPSG;
                    }

                    // The name is normalised just before saving, so the .shp and the .cpg share
                    // it.
                    shpFile = FixSHPName(shpFile);
                    fs_DotSpatial.SaveAs(shpFile, true);
                    CreateCPG(shpFile);
                    Ret = true;
                }
                catch (Exception ex)
                {
                    MultiLS = false;
                    Error_Message = ex.Message;
                    Ret = false;
                }
            }

            // Runs on success and on failure, so the DotSpatial set is always released.
            fs_DotSpatial.Dispose();
            GC.Collect();
            MultiLS = false;
            return Ret;
        }

        /// <summary>
        /// Same flow as SaveAsSHP, but each feature may yield several shapes with its holes split
        /// out. Every piece gets its source feature's attributes. MultiLS is neither used nor reset
        /// here.
        /// </summary>
        internal static bool SaveAsSHP_SeparatedHoles(this Featureset fs_Teltano, string shpFile, int EPSG = 4326)
        {
            if (!Licensing.ValidateFeature("SHP-EXP")) return false;

            bool Ret = false;
            Error_Message = "";

            if ((fs_Teltano == null) | string.IsNullOrEmpty(shpFile))
                return false;

            fs_Teltano.Features.AddMissingFields();

            FeatureType GeoType = DSExtensions.GetGeoType(fs_Teltano.GeometryType);

            if (GeoType == FeatureType.Unspecified) return false;

            var fs_DotSpatial = new FeatureSet(GeoType);

            // CoordinateType
            fs_DotSpatial.CoordinateType = fs_Teltano.CoordinateType == Teltano.GeoAPI.Featureset.Coordinate_Type.CT_2D ?
                                           DotSpatial.Data.CoordinateType.Regular : DotSpatial.Data.CoordinateType.Z;

            bool copyColumns = fs_Teltano.CopyColumns(fs_DotSpatial);

            for (int i = 0; i < fs_Teltano.Features.Count; i++)
            {
                dynamic fgeo = fs_Teltano.Features[i];

                Teltano.GeoAPI.Feature feat = fgeo;

                var geomS = feat.SeparateHoles();

                if (geomS != null)  // ajuste 2023.11.30 (controle quando geometria nula)
                {
                    foreach (var geom in geomS)
                    {
                        if (geom != null)
                        {
                            var DFeat = fs_DotSpatial.AddFeature(geom);

                            if (copyColumns)
                                DFeat.DataRow.ItemArray = (feat.Attributes.GetAttributesValues()).ToArray();
                        }
                    }
                }
            }

            if (fs_DotSpatial.Features.Count > 0)
            {
                try
                {
                    if (fs_Teltano.EPSG > 0)
                    {
                        ProjectionInfo Proj_4326 = KnownCoordinateSystems.Geographic.World.WGS1984;

                        if (EPSG != fs_Teltano.EPSG)
                        {
                            try
                            {
                                Proj_4326 = ProjectionInfo.FromEpsgCode(EPSG);

                                fs_DotSpatial.Projection = ProjectionInfo.FromEpsgCode(fs_Teltano.EPSG);
                                fs_DotSpatial.Reproject(Proj_4326);
                            }
                            catch
                            { }
                        }

                        if (EPSG == 4326)
                        {
                            fs_DotSpatial.Projection = Proj_4326;
                        }
                        else
                        {
                            fs_DotSpatial.Projection = ProjectionInfo.FromEpsgCode(fs_Teltano.EPSG);
                        }

                        fs_DotSpatial.Projection.AuthorityCode = fs_DotSpatial.Projection.EpsgCode = EPSG;
                    }

                    shpFile = FixSHPName(shpFile);
                    fs_DotSpatial.SaveAs(shpFile, true);
                    CreateCPG(shpFile);
                    Ret = true;
                }
                catch (Exception ex)
                {
                    Error_Message = ex.Message;
                    Ret = false;
                }
            }

            fs_DotSpatial.Dispose();
            GC.Collect();

            return Ret;
        }

        public static bool SaveAsSHP_NTS(this Featureset fs_Teltano, string shpFile)
        {
            bool Ret = false;
            Error_Message = "";
            if ((fs_Teltano == null) | string.IsNullOrEmpty(shpFile))
                return false;

            fs_Teltano.Features.AddMissingFields();

            // Unlike the DotSpatial paths, this one does no licence check or reprojection.
            List<NetTopologySuite.Features.Feature> fs_NTS = fs_Teltano.To_NTS_Featureset();

            if (fs_NTS?.Count > 0)
            {
                try
                {
                    shpFile = FixSHPName(shpFile);

                    // The DBF fields are built from the first feature, so all records are written
                    // with that feature's attribute layout, in the code page the .cpg declares.
                    NetTopologySuite.IO.Esri.Shapefile.WriteAllFeatures(fs_NTS, shpFile, null, Encoding.Default);

                    // The .prj is always WGS84, whatever the source coordinates are.
                    using (var writer = new StreamWriter(System.IO.Path.ChangeExtension(shpFile, ".prj")))
                        writer.Write(ProjNet.CoordinateSystems.GeographicCoordinateSystem.WGS84.WKT);

                    // CPG - 2020.09.02
                    CreateCPG(shpFile);

                    Ret = true;
                }
                catch (Exception ex)
                {
                    Error_Message = ex.Message;
                    Ret = false;
                }
            }

            fs_NTS.Clear();
            GC.Collect();

            return Ret;
        }

        /// <summary>
        /// Forces a .shp extension and drops one short inner extension. For example, "a.b.shp"
        /// becomes "a.shp". "roads.dxf.shp" is kept, because ".dxf" has 4 characters. "parcel.txt"
        /// becomes "parcel.shp". The input path is returned unchanged when the cleaned name equals
        /// its file name.
        /// </summary>
        private static string FixSHPName(string file)
        {
            string RetFile = "";

            string dir = Path.GetDirectoryName(file); ;
            string fname = Path.GetFileName(file);
            string noext = Path.GetFileNameWithoutExtension(file);
            string nonoext = Path.GetFileNameWithoutExtension(noext);
            string ext = Path.GetExtension(file);
            string next = Path.GetExtension(noext);

            if (next.Length >= 4)
                next = "";

            if (ext.ToLowerInvariant() != ".shp")
                ext = ".shp";

            if (!string.IsNullOrEmpty(next))
            {
                RetFile = nonoext + ext;
            }
            else
            {
                RetFile = noext + ext;
            }

            RetFile = IO.IO.RemoveInvalidFilenameChars(RetFile);

            string ret = file;

            if (RetFile != fname)
            {
                ret = Path.Combine(dir, RetFile);
            }

            return ret;
        }

        /// <summary>
        /// The .cpg holds the number of the system's default ANSI code page, not UTF-8.
        /// </summary>
        private static void CreateCPG(string file)
        {
            string cpg = Encoding.Default.CodePage.ToString();

            using (StreamWriter writer = new StreamWriter(Path.ChangeExtension(file, ".cpg"), false, Encoding.UTF8))
                writer.Write(cpg);
        }

    }
}
