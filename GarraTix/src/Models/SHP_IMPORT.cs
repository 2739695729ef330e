/*
 * Tags each feature of an imported shapefile feature set with an AGKID attribute. One object type
 * code is chosen from the last '#'-separated part of the file name, and client, farm and field are
 * read from the first feature, so every feature shares them. Each feature then gets a name and
 * number for that type, and Database.CreateAGKID builds the ID from them. The feature set is
 * changed in place and returned.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using Teltano.FieldData;
using AGK_Translation_Loader;
using Teltano.Utils;
using Teltano.GeoAPI;

namespace GarraTix.Models
{
    class SHP_IMPORT
    {
        internal static Featureset AddCFTAtts(Featureset fs, string shpPath)
        {
            string cft = string.Empty;
            // With no '#' in the name, LastIndexOf gives -1, so Substring(0) keeps the whole name;
            // "_runline3", for example, stays as it is and maps to ADA.
            string filename = System.IO.Path.GetFileNameWithoutExtension(shpPath);
            // Exports name their files "CLIENT#FARM#FIELD#Boundary" (SHP_EXPORT); the type is the last part.
            filename = filename.Substring(filename.LastIndexOf('#') + 1);

            // These are read from index 0 only, so fs needs at least one feature. Attributes
            // missing there leave these null, and that null goes into every ID.
            string client, farm, field;

            // Get the CLIENT, FARM, and FIELD attributes
            client = fs.Features[0].GetAttribute("CLIENT")?.Value?.ToString();
            farm = fs.Features[0].GetAttribute("FARM")?.Value?.ToString();
            field = fs.Features[0].GetAttribute("FIELD")?.Value?.ToString();

            // Cases are tried in order, so a name such as "CAB_Boundary" becomes BEX rather than
            // CAB. "A#B#C#Boundary" gives "Boundary" and so BEX. If nothing matches, cft stays
            // empty, the name switch below matches nothing, and the ID is built from an empty code
            // and name.
            switch (filename)
            {
                case "Boundary":
                case string f when f.Contains("Boundary") || f.StartsWith("_perimeter"):
                    cft = "BEX";
                    break;
                case "LineFeature":
                case string f when f.StartsWith("_project") || f.StartsWith("_runline"):
                    cft = "ADA";
                    break;
                case "Swaths":
                case string f when f.StartsWith("CAB"):
                    cft = "CAB";
                    break;
                case var f when f == "AreaFeature":
                    cft = "BIN";
                    break;
                case var f when f == "PointFeature":
                    cft = "FLG";
                    break;
                case var f when f == "HEX":
                    cft = "HBE";
                    break;
                case var f when f == "HIN":
                    cft = "HBI";
                    break;
                case string f when f.StartsWith("LAB"):
                    cft = "LAB";
                    break;
            }

            foreach (Feature feat in fs.Features)
            {
                List<Field> placeholderFields = new List<Field>();
                // Every type but ADA keeps "00". ADA replaces it with the group number derived
                // from client, farm, field and name.
                string number = "00";
                string number2 = null;
                string name = "";

                switch (cft)
                {
                    case "ADA":
                        // An empty NAME is kept. Only a missing attribute or a null value falls
                        // back to the upper-cased localized default.
                        name = feat.GetAttribute("NAME")?.Value?.ToString() ??
                               I18n.TXT("@JD_EXP_CURVA").ToUpper();
                        (placeholderFields, number) =
                            AdaptiveCurveExtension.ExtractAdaptiveGroupNumber(new List<Field>(), client, farm, field,
                                name);
                        break;
                    case "BIN":
                        name = feat.GetAttribute("NAME")?.Value?.ToString() ??
                               I18n.TXT("@Adapt_obj_BoundaryInt").ToUpper();
                        // Only BIN passes a second number part. All other types pass null.
                        number2 = "NP";
                        break;
                    case "BEX":
                        name = feat.GetAttribute("NAME")?.Value?.ToString() ??
                               I18n.TXT("@Adapt_obj_BoundaryExt").ToUpper();
                        break;
                    case "LAB":
                        name = feat.GetAttribute("NAME")?.Value?.ToString() ??
                               I18n.TXT("@Adapt_obj_AbLine").ToUpper();
                        break;
                    case "CAB":
                        name = feat.GetAttribute("NAME")?.Value?.ToString() ??
                               I18n.TXT("@Adapt_obj_AbCurve").ToUpper();
                        break;
                    case "HBE":
                        name = feat.GetAttribute("NAME")?.Value?.ToString() ??
                               I18n.TXT("@Adapt_obj_HeadlandExt").ToUpper();
                        break;
                    case "HBI":
                        name = feat.GetAttribute("NAME")?.Value?.ToString() ??
                               I18n.TXT("@Adapt_obj_HeadlandInt").ToUpper();
                        break;
                    case "FLG":
                        name = feat.GetAttribute("NAME")?.Value?.ToString() ??
                               "FLAG";
                        break;
                }

                string agkId = Database.CreateAGKID(client, farm, field, number, cft, name, number2);

                feat.Attributes.Add(new Teltano.GeoAPI.Attribute("AGKID", agkId));

            }

            // This is the same instance that was passed in, now with an AGKID added to each
            // feature.
            return fs;
        }
    }
}
