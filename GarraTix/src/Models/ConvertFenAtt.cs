/*
 * Converts CNH Voyager spatial points into Teltano points and reads Fendt shapefile exports.
 * Points are reprojected only when the input and output EPSG codes differ. ReadFendtZip unzips an
 * archive, reads every .shp file found, and keeps only featuresets that hold at least one feature.
 * AddCFTAtts then gives each feature in one featureset an AGKID attribute. That value is built
 * from farm, field and epoch values read from the shapefile path, a resource key chosen by the
 * shapefile's name, and the feature's designator.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Xml.XPath;
using Teltano.FieldData;
using Teltano.GeoAPI;
using Teltano.IO;
using Teltano.PrecisionPlanting;
using Teltano.Shapefile;
using Teltano.Utils;
using Point = Teltano.FieldData.Point;
using TimeSpan = System.TimeSpan;

namespace GarraTix.Models
{
    public static class CNHExtension
    {
        /// <summary>
        /// Longitude becomes X and latitude becomes Y. With the default 4326 on both sides, no
        /// reprojection call is made.
        /// </summary>
        internal static Point ToTcgPoint(this CNHVoyager2.ICNHV2SpatialPoint POINT, int EPSG_IN = 4326, int EPSG_OUT = 4326)
        {
            var ScriptPoint = new Point(POINT.Longitude, POINT.Latitude);
            if (EPSG_IN != EPSG_OUT)
                ScriptPoint = CS_Convertion.Reproject(ScriptPoint, EPSG_IN, EPSG_OUT);
            return ScriptPoint;
        }
        /// <summary>
        /// Keeps the collection's order and converts every point with the same EPSG pair.
        /// </summary>
        internal static List<Point> ToTcgPoint(this CNHVoyager2.ICNHV2SpatialPointColl PONTOS, int EPSG_IN = 4326, int EPSG_OUT = 4326)
        {
            List<Point> Points = new List<Point>();

            foreach (CNHVoyager2.ICNHV2SpatialPoint p in PONTOS)
            {
                Points.Add(p.ToTcgPoint(EPSG_IN, EPSG_OUT));
            }
            return Points;
        }
    }
    internal class FENDT
    {
        internal static List<Featureset> ReadFendtZip(string zipFile, int epsgIn, int epsgOut)
        {
            // The license is checked before any file is touched, so an unauthorized call unzips
            // nothing.
            if (!Licensing.authorized)
                throw Teltano.Licensing.LicenseProvider.exception;
            List<Featureset> featuresets = new List<Featureset>();
            try
            {
                // Any failure while unzipping or reading aborts the whole batch and is passed on
                // to the caller.
                string folder = ZIP.Unzip(zipFile, true, "Fendt");
                List<string> shps = IO.BrowseFiles(folder, false, "*.shp");

                foreach (var shp in shps)
                {
                    var fs = Reader.ReadSHP(shp, epsgIn, epsgOut);
                    // Shapefiles with zero features are dropped, so the returned list can be
                    // shorter than the number of .shp files, or empty.
                    if (fs.Features.Count > 0)
                        featuresets.Add(fs);
                }
            }
            catch (Exception)
            {
                throw;
            }
            return featuresets;
        }

        internal static string GetAgcoObjNameAtt(Feature ft)
        {
            // A missing designator attribute yields an empty string rather than null, so the AGKID
            // builder always receives a string name.
            var Nome = ft.GetAttribute("designator");
            if (Nome != null)
                return Nome.Value.ToString();
            else
                return "";
        }

        internal static Featureset AddCFTAtts(Featureset fs, string shpPath)
        {
            string strfxvar = null;
            string resourceKeyCFT = string.Empty;
            string shpName = System.IO.Path.GetFileNameWithoutExtension(shpPath);

            var (FarmName, FieldName, EpochTime) = IO.GetAgcoCFTAtts(shpPath);
            // Names are matched exactly, and any other shapefile name leaves the key empty and the
            // suffix null. BOUNDARY_HOLES and AREA_OBSTACLES share a key and differ only in the
            // suffix passed as strfxvar.
            switch (shpName)
            {
                case "BOUNDARY":
                    resourceKeyCFT = "BEX";
                    break;
                case "FIXED_WAYLINES":
                    resourceKeyCFT = "ADA";
                    break;
                case "BOUNDARY_HOLES":
                    resourceKeyCFT = "BIN";
                    strfxvar = "P";
                    break;
                case "AREA_OBSTACLES":
                    strfxvar = "NP";
                    resourceKeyCFT = "BIN";
                    break;
                default:
                    break;
            }

            foreach (Feature ft in fs.Features)
            {
                Feature feature = ft;
                var ObjName = FENDT.GetAgcoObjNameAtt(feature);

                List<Field> LAB_CAB_ADA = new List<Field>();

                // This is the group number used unless the multi-feature ADA branch replaces it.
                string numberCFT = "00";

                // With more than one feature, each feature gets a group number derived from farm,
                // field, epoch and its own designator.
                if (resourceKeyCFT == "ADA" && (fs.Features.Count > 1))
                {
                    (LAB_CAB_ADA, numberCFT) = LAB_CAB_ADA.ExtractAdaptiveGroupNumber(FarmName, FieldName, EpochTime, ObjName);
                }
                else if (resourceKeyCFT == "ADA")
                {
                    // Reached only when the featureset has one feature, which is read as a line.
                    // Exactly two points turn the key into LAB, and any other count turns it into
                    // CAB. The key stays changed afterwards, which only matters here because the
                    // loop makes a single pass.
                    Line L = fs.GetFeature(0);
                    if (L.Points.Count == 2)
                        resourceKeyCFT = "LAB";
                    else
                        resourceKeyCFT = "CAB";
                }


                string AGKID_str = Database.CreateAGKID(FarmName, FieldName, EpochTime, numberCFT, resourceKeyCFT, ObjName, strfxvar);
                // The attribute is added to the caller's own featureset, which is returned
                // unchanged in identity, so callers see the new AGKID on the object they passed.
                feature.Attributes.Add(new Teltano.GeoAPI.Attribute("AGKID", AGKID_str));
            }

            return fs;
        }
    }

}
