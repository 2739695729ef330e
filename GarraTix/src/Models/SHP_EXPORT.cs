/*
 * Writes a field's geometry to ESRI shapefiles, laying out folders and file names by the selected
 * equipment brand. The constructor stores every export option on the instance, and the ExportSHP
 * overloads read those fields. ExportSHP(Field) turns the field into separate featuresets
 * (boundary, area, HEX, HIN, line groups, AB lines, LAB lines, points), picks a subfolder and a
 * file-name prefix for the brand, and saves each non-null set through Writer.SaveAsSHP.
 * ExportSHP(List<Featureset>) writes loose featuresets named by geometry type, and when internals
 * are being subtracted it sends polygon sets back through the field overload. Each overload
 * returns the result of the last save it performed, not a combined result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Teltano.FieldData;
using Teltano.GeoAPI;
using Teltano.IO;
using Teltano.Shapefile;
using Teltano.Utils;
using IO = System.IO;

namespace GarraTix.Models
{
    class SHP_EXPORT
    {
        /// <summary>
        /// The brand decides whether coordinates are written in 3D, which folder layout and prefix
        /// are used, and whether AB and LAB lines go into one file or one file per line.
        /// </summary>
        Brands.Name selectedBrand;
        string selectedFolder = string.Empty;
        int EPSG_IN = 4326;
        int EPSG_OUT = 4326;
        /// <summary>
        /// Only read by the default brand branch: true writes into Client/Farm/Field subfolders,
        /// false puts the names into a "#"-separated file-name prefix.
        /// </summary>
        bool folderSplit = false;
        /// <summary>
        /// When true, each line group gets its own shapefile; when false, all groups are merged
        /// into a single LineFeature file.
        /// </summary>
        bool groupSplit = false;
        bool includeAttributes = true;
        /// <summary>
        /// Internal so callers can change it after construction; it selects both the ToFeatureset
        /// overload and whether the boundary is written as Boundary or Multipolygon.
        /// </summary>
        internal bool subtractInternals = false;
        internal bool addInternals = false;
        /// <summary>
        /// Nullable and only passed to ToFeatureset when subtractInternals is true; it has no
        /// effect on the plain export.
        /// </summary>
        internal double? rate = 0;

        /// <summary>
        /// Stores the options unchanged. EPSG_IN is handed to the featureset conversion, and
        /// EPSG_OUT is given both to the conversion and to every SaveAsSHP call.
        /// </summary>
        public SHP_EXPORT(string folder, int EPSG_IN, int EPSG_OUT, Brands.Name brand, bool splitInSubFolders = false, bool splitGroups = false, bool includeAttributes = true, bool subtractInternals = false, bool addInternals = false, double? rate = 0)
        {
            selectedFolder = folder;
            this.EPSG_IN = EPSG_IN;
            this.EPSG_OUT = EPSG_OUT;
            selectedBrand = brand;
            folderSplit = splitInSubFolders;
            groupSplit = splitGroups;
            this.includeAttributes = includeAttributes;
            this.subtractInternals = subtractInternals; //Setar a flag de subtração de interiores
            this.addInternals = addInternals;
            this.rate = rate;
        }

        /// <summary>
        /// Converts the field once, then writes every featureset that came back non-null; a set
        /// that is null is simply not written, so a field with no AB lines produces no CAB file.
        /// </summary>
        internal bool ExportSHP(Field field)
        {
            bool exportResult = false;

            // Only the TOPCON and TOPCON_TAP_API brands ask ToFeatureset for 3D geometry;
            // TOPCON_TAP and every other brand get 2D output.
            bool is3D = false;

            if (selectedBrand == Brands.Name.TOPCON_TAP_API || selectedBrand == Brands.Name.TOPCON)
                is3D = true;


            Featureset featuresetBoundary = null;
            Featureset featuresetArea = null;
            Featureset featuresetHEX = null;
            Featureset featuresetHIN = null; 
            List<Featureset> featuresetLines = null; //lista de featuresets, para separar caso tenha varios
            Featureset featuresetABLines = null;
            Featureset featuresetLABLines = null;
            Featureset featuresetPoints = null;

            // Plain conversion: internals are neither subtracted nor added, and rate is ignored.
            if (!subtractInternals)
            {
                (featuresetBoundary, featuresetArea, featuresetHEX, featuresetHIN, featuresetLines, featuresetABLines, featuresetLABLines, (featuresetPoints)) = field.ToFeatureset(EPSG_IN, EPSG_OUT, includeAttributes, is3D);
            }
            else
            {

                // The STARA and TOPCON branch and the else branch differ only in the third
                // argument, true here and false below; every other argument is identical.
                if (selectedBrand == Brands.Name.STARA || selectedBrand == Brands.Name.TOPCON || selectedBrand == Brands.Name.TOPCON_TAP_API || selectedBrand == Brands.Name.TOPCON_TAP) //exige uma extensão mais próxima possível da multipolygon (sem realizar encontrar a extensão do combinado)
                {
                    (featuresetBoundary, featuresetArea, featuresetHEX, featuresetHIN, featuresetLines, featuresetABLines, featuresetLABLines, (featuresetPoints)) = field.ToFeatureset(subtractInternals, addInternals, true, rate, is3D, EPSG_IN, EPSG_OUT, includeAttributes);
                }
                else
                {
                    (featuresetBoundary, featuresetArea, featuresetHEX, featuresetHIN, featuresetLines, featuresetABLines, featuresetLABLines, (featuresetPoints)) = field.ToFeatureset(subtractInternals, addInternals, false, rate, is3D, EPSG_IN, EPSG_OUT, includeAttributes);
                }
            }

            // path is a prefix put in front of each file name, and finalPath is a subfolder
            // relative to selectedFolder; both start empty so a brand that sets neither writes
            // bare names straight into selectedFolder.
            var path = string.Empty;
            var finalPath = string.Empty;

            int i = 1;

            int onLoop = 1;
            for (i = 1; i <= onLoop; i++)
            {
                // Example: AGRES with client "C", farm "F" and field "T" gives finalPath "GUIAS"
                // and prefix "C#F#T#", so the boundary is saved as
                // selectedFolder/GUIAS/C#F#T#Boundary.shp.
                switch (selectedBrand)
                {
                    case Brands.Name.AGRES:
                        finalPath = IO.Path.Combine(new string[] { "GUIAS" });
                        path = field.ClientName + "#" + field.FarmName + "#" + field.FieldName + "#";
                        break;
                    case Brands.Name.DJI:
                        finalPath = IO.Path.Combine(new string[] { "DJI", "ShapeFile" });
                        break;
                    case Brands.Name.RAVEN:
                        finalPath = IO.Path.Combine(new string[] { "Raven", "GFF", field.ClientName, field.FarmName, field.FieldName});
                        break; 
                    case Brands.Name.AgPhotoPower:
                        finalPath = IO.Path.Combine(new string[] { "Dados", "Talhoes", string.Concat(field.FarmName, "-", field.FieldName) });
                        break;
                    // Leaves both finalPath and path empty, so files such as Boundary.shp land
                    // directly in selectedFolder.
                    case Brands.Name.PRECISION_PLANTING: 
                        break;
                    case Brands.Name.AGCO7:
                        finalPath = IO.Path.Combine(new string[] { "AgData", "Prescriptions" });
                        // Example: client "North Farm", farm "Main", field "Plot 1" give the
                        // prefix "NorthFarm_Main_Plot1"; no separator follows, so the boundary
                        // file is "NorthFarm_Main_Plot1Boundary.shp".
                        path = string.Concat(field.ClientName.Replace(" ", ""), "_", field.FarmName.Replace(" ", ""), "_", field.FieldName.Replace(" ", "")); //renomeia o arquivos
                        break;
                    default:
                        // Brands without a case of their own, TRIMBLE included, use folderSplit to
                        // choose between nested subfolders and a "#"-separated prefix.
                        if (folderSplit)
                        {
                            finalPath = IO.Path.Combine(new string[] { field.ClientName, field.FarmName, field.FieldName });
                        }
                        else
                        {
                            // The prefix is built only if all three names are present; if any one
                            // is null or empty, the files fall back to bare names such as
                            // Boundary.shp.
                            if (!string.IsNullOrEmpty(field.ClientName) && !string.IsNullOrEmpty(field.FarmName) && !string.IsNullOrEmpty(field.FieldName))
                            {
                                path = field.ClientName + "#" + field.FarmName + "#" + field.FieldName + "#";
                            }
                            else
                            {
                                path = "";
                            }
                        }
                        break;
                }

                // Without subtraction the boundary and area sets are saved as separate files; with
                // subtraction only the boundary set is written, as a multipolygon, and
                // featuresetArea is not saved in that mode.
                if (!subtractInternals)
                {
                    if (featuresetBoundary != null)
                    {
                        string path2 = IO.Path.Combine(selectedFolder, finalPath, string.Concat(path, "Boundary.shp"));
                        // Each save overwrites exportResult, so a failure here is hidden if a
                        // later save succeeds.
                        exportResult = Writer.SaveAsSHP(featuresetBoundary, path2, EPSG_OUT);
                    }

                    if (featuresetArea != null)
                    {
                        var pathArea = string.Empty;
                        if (i != 3)
                        {
                            pathArea = IO.Path.Combine(selectedFolder, finalPath, string.Concat(path, "AreaFeature.shp"));
                        }
                        else
                        {
                            featuresetArea = featuresetArea.TriangulateBoundary();
                            pathArea = IO.Path.Combine(selectedFolder, finalPath, "ReferenceMaps", string.Concat(path, "AreaFeature.shp"));
                        }
                        exportResult = Writer.SaveAsSHP(featuresetArea, pathArea, EPSG_OUT);
                    }
                }
                else if (featuresetBoundary != null)
                {
                    string path2 = string.Empty;
                    // Trimble uses the prefix alone as the file name. With an empty prefix the
                    // file is named "Multipolygon.shp".
                    if (selectedBrand != Brands.Name.TRIMBLE)
                        path2 = IO.Path.Combine(selectedFolder, finalPath, string.Concat(path, "Multipolygon.shp"));
                    else
                        path2 = IO.Path.Combine(selectedFolder, finalPath, string.Concat(string.IsNullOrEmpty(path) ? "Multipolygon" : path, ".shp"));


                    exportResult = Writer.SaveAsSHP(featuresetBoundary, path2, EPSG_OUT);
                }

                // HEX and HIN are written in both modes, beside the boundary files and with the
                // same prefix.
                if (featuresetHEX != null)
                {
                    string path2 = IO.Path.Combine(selectedFolder, finalPath, string.Concat(path, "HEX.shp"));
                    exportResult = Writer.SaveAsSHP(featuresetHEX, path2, EPSG_OUT);
                }

                if (featuresetHIN != null)
                {
                    string path2 = IO.Path.Combine(selectedFolder, finalPath, string.Concat(path, "HIN.shp"));
                    exportResult = Writer.SaveAsSHP(featuresetHIN, path2, EPSG_OUT);
                }

                if (featuresetLines != null)
                {
                    // featuresetLines holds one featureset per group, and groupSplit decides
                    // whether they are merged or written one by one.
                    if (!groupSplit)
                    {
                        string pathLine = string.Empty;

                        if (i != 3)
                        {
                            pathLine = IO.Path.Combine(selectedFolder, finalPath, string.Concat(path, "LineFeature.shp"));
                        }
                        else
                        {
                            pathLine = IO.Path.Combine(selectedFolder, finalPath, "multilines", string.Concat(path, "LineFeature.shp"));
                        }

                        // Merge(false) combines the groups and only the first featureset it
                        // returns is saved as LineFeature.shp.
                        Featureset fs = featuresetLines.Merge(false).FirstOrDefault();
                        exportResult = Writer.SaveAsSHP(fs, pathLine, EPSG_OUT);
                    }
                    else
                    {
                        for (int j = 0; j < featuresetLines.Count; j++)
                        {
                            Featureset fs = featuresetLines[j];
                            // The fallback name is one-based: the second group without a NAME
                            // attribute becomes "G2", so with prefix "C#F#T#" it is saved as
                            // "C#F#T#G2.shp".
                            var name = "G" + (j + 1);
                            Line firstLine = fs.GetFeature(0);
                            Teltano.GeoAPI.Attribute nameAttribute = firstLine.GetAttribute("NAME");
                            if (!string.IsNullOrEmpty(nameAttribute?.Value?.ToString()))
                                name = nameAttribute.Value.ToString();
                            // The NAME value can contain characters that are not allowed in file
                            // names, so they are stripped before the name becomes part of the
                            // path.
                            name = Teltano.IO.IO.RemoveInvalidFilenameChars(name);
                            string path2 = IO.Path.Combine(selectedFolder, finalPath, string.Concat(path, name, ".shp"));
                            if (selectedBrand != Brands.Name.FJDYNAMICS)
                                exportResult = Writer.SaveAsSHP(fs, path2, EPSG_OUT);
                            else
                            {
                                // MultiLS is a static Writer setting, so it is switched on only
                                // around the FJDYNAMICS save and reset right away to keep it from
                                // affecting other brands and later saves.
                                Writer.MultiLS = true;
                                exportResult = Writer.SaveAsSHP(fs, path2, EPSG_OUT);
                                Writer.MultiLS = false;
                            }
                        }
                    }
                }

                if (featuresetABLines != null)
                {
                    // Most brands get every AB line in one CAB.shp; RAVEN, FJDYNAMICS and
                    // TOPCON_TAP_API get one shapefile per line.
                    if (selectedBrand != Brands.Name.RAVEN && selectedBrand != Brands.Name.FJDYNAMICS && selectedBrand != Brands.Name.TOPCON_TAP_API)
                    {
                        string path2 = IO.Path.Combine(selectedFolder, finalPath, string.Concat(path, "CAB.shp"));
                        exportResult = Writer.SaveAsSHP(featuresetABLines, path2, EPSG_OUT);
                    }
                    else
                    {
                        List<string> outputList = new List<string>();

                        foreach (Line line in featuresetABLines.Features)
                        {
                            // The output name comes from the attribute at index 3 of each line,
                            // and a missing attribute or value becomes an empty string before the
                            // sequence name is built.
                            string nameOutput = line.Attributes[3]?.Value?.ToString() ?? "";
                            // outputList is created once per featureset and passed by ref, so
                            // GenerateSequenceName sees the names already produced for earlier CAB
                            // lines in this loop; LAB lines get their own list below.
                            nameOutput = nameOutput.GenerateSequenceName("CAB", ref outputList);

                            string path2 = string.Empty;

                            if (selectedBrand == Brands.Name.RAVEN) //Raven
                            {
                                // Raven puts each line in an abLines subfolder, for example
                                // selectedFolder/Raven/GFF/C/F/T/abLines/CAB - name.shp.
                                path2 = IO.Path.Combine(selectedFolder, finalPath, "abLines", string.Concat(path, "CAB - ", nameOutput, ".shp"));
                            }
                            else if (selectedBrand == Brands.Name.TOPCON_TAP_API)
                            {
                                path2 = IO.Path.Combine(selectedFolder, finalPath, string.Concat(path, nameOutput, ".shp"));
                            }
                            else
                            {
                                path2 = IO.Path.Combine(selectedFolder, finalPath, string.Concat(path, "CAB - ", nameOutput, ".shp"));
                            }

                            // Each line is wrapped in a new one-feature LineString featureset with
                            // the source EPSG copied, so every file holds exactly one AB line.
                            Featureset fs = new Featureset(GeometryType.LineString);
                            fs.EPSG = featuresetABLines.EPSG;
                            fs.Features.Add(line);

                            exportResult = Writer.SaveAsSHP(fs, path2, EPSG_OUT);
                        }
                    }
                }
                // LAB lines follow the same rules as CAB lines, using the "LAB" prefix and their
                // own name list.
                if (featuresetLABLines != null)
                {
                    if (selectedBrand != Brands.Name.RAVEN && selectedBrand != Brands.Name.FJDYNAMICS && selectedBrand != Brands.Name.TOPCON_TAP_API)
                    {
                        string path2 = IO.Path.Combine(selectedFolder, finalPath, string.Concat(path, "LAB.shp"));
                        exportResult = Writer.SaveAsSHP(featuresetLABLines, path2, EPSG_OUT);
                    }
                    else
                    {
                        List<string> outputList = new List<string>();

                        foreach (Line line in featuresetLABLines.Features)
                        {
                            string nameOutput = line.Attributes[3]?.Value?.ToString() ?? "";
                            nameOutput = nameOutput.GenerateSequenceName("LAB", ref outputList);

                            string path2 = string.Empty;

                            if (selectedBrand == Brands.Name.RAVEN) //Raven
                            {
                                path2 = IO.Path.Combine(selectedFolder, finalPath, "abLines", string.Concat(path, "LAB - ", nameOutput, ".shp"));
                            }
                            else if (selectedBrand == Brands.Name.TOPCON_TAP_API)
                            {
                                path2 = IO.Path.Combine(selectedFolder, finalPath, string.Concat(path, nameOutput, ".shp"));
                            }
                            else
                            {
                                path2 = IO.Path.Combine(selectedFolder, finalPath, string.Concat(path, "LAB - ", nameOutput, ".shp"));
                            }

                            Featureset fs = new Featureset(GeometryType.LineString);
                            fs.EPSG = featuresetLABLines.EPSG;
                            fs.Features.Add(line);

                            exportResult = Writer.SaveAsSHP(fs, path2, EPSG_OUT);
                        }
                    }
                }
                // Points always go into one PointFeature.shp, whatever the brand.
                if (featuresetPoints != null)
                {
                    string pathPoints = IO.Path.Combine(selectedFolder, finalPath, string.Concat(path, "PointFeature.shp"));
                    exportResult = Writer.SaveAsSHP(featuresetPoints, pathPoints, EPSG_OUT);
                }

            }

            // Returns false when no featureset was written at all; otherwise it returns the result
            // of the last SaveAsSHP call.
            return exportResult;
        }
        /// <summary>
        /// Writes each featureset to selectedFolder as POINTS.shp, LINES.shp or POLYGONS.shp, and
        /// these files use neither brand subfolders nor a prefix.
        /// </summary>
        internal bool ExportSHP(List<Featureset> LFeaturesets)
        {
            bool exportResult = false;

            foreach (Featureset featureset in LFeaturesets)
            {
                string name = string.Empty;
                switch (featureset.GeometryType)
                {
                    case GeometryType.Point:
                        name = "POINTS";
                        break;
                    case GeometryType.LineString:
                        name = "LINES";
                        break;
                    case GeometryType.Polyon:
                    case GeometryType.Multipolygon:
                        // With subtraction on, a polygon set is turned into a Field and exported
                        // through ExportSHP(Field), so it follows the brand layout and the
                        // Multipolygon naming instead of POLYGONS.shp.
                        if (!subtractInternals)
                            name = "POLYGONS";
                        else
                        {
                            // This sets the instance field, so attributes stay off for every later
                            // export made with this object, not only for this featureset.
                            includeAttributes = false;
                            Field f = featureset.CreateMultiPolygonField();
                            exportResult = ExportSHP(f);
                            continue;
                        }
                        break;
                }

                // Elevation attributes are added before the empty check, and the polygon sets sent
                // through the Field path above skip this step.
                featureset.AddElevationAtt();

                if (featureset.Features.Count == 0)
                    continue;

                // Every featureset of the same geometry type gets the same file name here.
                string pathResolution = IO.Path.Combine(selectedFolder, string.Concat(name, ".shp"));
                exportResult = Writer.SaveAsSHP(featureset, pathResolution, EPSG_OUT);
            }



            return exportResult;
        }

        internal bool ExportSHP(CLASSIFICATION_DATA objects)
        {
            bool exportResult = false;

            foreach (CLASSIFICATION_DATA.APObject classificatedObject in objects.APObjects)
            {
                
            }

            return exportResult;
        }


    }
}
