using AgGateway.ADAPT.ApplicationDataModel.Common;
using AgGateway.ADAPT.ApplicationDataModel.Shapes;
using CNHVoyager2;
using NetTopologySuite.Features;
using System;
using Brands = GarraTix.Utils.Brands;
using System.Collections.Generic;
using System.Windows.Forms;
using Teltano.FieldData;
#if GARRATIX_CARDS
using static GarraTix.Models.Helpers;
#endif
using Utils = Teltano.Utils;
using System.Drawing;
using Teltano.IO;
using Teltano.CNH;
using Teltano.JACTO;
using Teltano.PrecisionPlanting;
using Teltano.STARA;
using Teltano.TRIMBLE;
using Teltano.Topcon;
using Teltano.AGCO;
#if GARRATIX_CARDS
using AgGateway.ADAPT.Representation;
#endif
using Teltano.GeoAPI;
#if GARRATIX_CARDS
using static GarraTix.Models.JD;
#endif
using Teltano.GeoJson;
using System.Linq.Expressions;
using Teltano.Licensing;

namespace GarraTix
{
    public partial class IMPORT : Form
    {
        /// <summary>
        /// Imports every checked file under each expanded group node and appends the results to
        /// LFS. Collapsed groups are skipped entirely, even when they contain checked items.
        /// </summary>
        private void ReadGeoJson(List<Featureset> LFS)
        {
            if (!Licensing.authorized)
                throw LicenseProvider.exception;

            foreach (TreeNode node in tree.Nodes)
            {
                if (node.IsExpanded)
                {
                    foreach (TreeNode nodeItem in node.Nodes)
                    {
                        if (nodeItem.Checked)
                        {
                            lbStatus.Text = $"{AGK_Translation_Loader.I18n.TXT("@Adapt_lbStatus_Extrair")}: {nodeItem.Text}...";
                            statusStrip.Update();
                            // Tree changes go through Invoke so the node colors are applied on the
                            // control's thread.
                            tree.Invoke((Action)(() =>
                            {
                                nodeItem.ForeColor = Color.Green;
                                tree.Update();
                            }));

                            string file = nodeItem.Name;
                            string text = System.IO.File.ReadAllText(file);

                            GEOJSON_IMPORT geojson = new GEOJSON_IMPORT(secret, null, GEOJSON_IMPORT.OutputFormat.GeoJson, System.IO.Path.GetFileNameWithoutExtension(file));
                            dynamic fs = geojson.GeoJson_Converter(text);

                            List<Featureset> result = new List<Featureset>();
                            // fs is dynamic, so the type test has to come first. A non-list
                            // result, an empty list, or a first featureset with no features all
                            // fall through to the "empty" branch below.
                            if (fs is List<Featureset> && fs.Count > 0 && fs[0].Features.Count > 0)
                            {
                                result = fs;

                                List<double> coord = new List<double>();
                                // Only the first vertex of the first feature in the first
                                // featureset is sampled. The whole file is assumed to share that
                                // coordinate system.
                                switch (result[0].GeometryType)
                                {
                                    case Teltano.GeoAPI.GeometryType.point:
                                        Teltano.GeoAPI.Point point = (Teltano.GeoAPI.Point)result[0].GetFeature(0);
                                        coord = new List<double> { point.point.X, point.point.Y };
                                        break;
                                    case Teltano.GeoAPI.GeometryType.line:
                                        Teltano.GeoAPI.Line line = (Teltano.GeoAPI.Line)result[0].GetFeature(0);
                                        coord = new List<double> { line.Points[0].X, line.Points[0].Y };
                                        break;
                                    case Teltano.GeoAPI.GeometryType.polygon:
                                        Teltano.GeoAPI.Polygon poly = (Teltano.GeoAPI.Polygon)result[0].GetFeature(0);
                                        coord = new List<double> { poly.OuterRing[0].X, poly.OuterRing[0].Y };
                                        break;
                                    case Teltano.GeoAPI.GeometryType.multipolygon:
                                        Teltano.GeoAPI.MultiPolygon mpoly = (Teltano.GeoAPI.MultiPolygon)result[0].GetFeature(0);
                                        coord = new List<double> { mpoly.Polygons[0].OuterRing[0].X, mpoly.Polygons[0].OuterRing[0].Y };
                                        break;
                                    default:
                                        break;
                                }

                                bool csi = false;
                                // The coordinate check only runs when the source system is EPSG
                                // 4326. Any other source skips it and sets _CS_ALLOWED and
                                // _CS_CHECKED to true, so that file is always reprojected.
                                if (EPSG_ORI == 4326)
                                {
                                    // coord stays empty for geometry types outside the switch, and
                                    // then CS_CHECK is not called. In that case csi stays false,
                                    // so nothing from this file is added to LFS.
                                    if (coord.Count == 2)
                                    {
                                        (csi, EPSG_PROJ) = CS_CHECK(coord[1], coord[0], EPSG_PROJ);
                                    }
                                }
                                else
                                {
                                    csi = _CS_ALLOWED = _CS_CHECKED = true;
                                }

                                // When CS_CHECK rejects the system, the whole import stops here,
                                // not just this file. Items later in the tree are not processed,
                                // and this node's color goes back to the default.
                                if (!_CS_ALLOWED)
                                {
                                    tree.Invoke((Action)(() =>
                                    {
                                        nodeItem.ForeColor = Control.DefaultForeColor;
                                        tree.Update();
                                    }));
                                    return;
                                }

                                foreach (Featureset f in result)
                                {
                                    // Reproject is given EPSG_PROJ as it stands after CS_CHECK,
                                    // which may have replaced it above. For this reason the check
                                    // has to happen before this loop.
                                    Featureset f1 = Teltano.GeoAPI.CS_Convertion.Reproject(f, EPSG_ORI, EPSG_PROJ);

                                    // The projected code, coordinate type and geometry type are
                                    // copied back onto the reprojected set rather than taken from
                                    // Reproject's output.
                                    f1.EPSG = EPSG_PROJ;
                                    f1.CoordinateType = f.CoordinateType;
                                    f1.GeometryType = f.GeometryType;

                                    if (csi && f1.Features.Count > 0)
                                    {
                                        if (_selectedBrand == Brands.Name.TRIMBLE)
                                            f1 = Models.TRIMBLE.AddCFTAtts(f1, nodeItem.Name);
                                        else if (_selectedBrand == Brands.Name.FENDT || _selectedBrand == Brands.Name.VALTRA || _selectedBrand == Brands.Name.MASSEY)
                                            f1 = Models.FENDT.AddCFTAtts(f1, nodeItem.Name);

                                        tree.Invoke((Action)(() =>
                                        {
                                            // Unchecking marks the item as done, and blue means it
                                            // imported. Red means empty. Green means it is in
                                            // progress.
                                            nodeItem.Checked = false;
                                            nodeItem.ForeColor = Color.Blue;
                                            tree.Update();
                                        }));

                                        LFS.Add(f1);
                                        if (ckbGenerateSHP.Checked || _convert2shp)
                                        {
                                            Convert2Shapefile(f1, nodeItem.Text);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // This is recorded so the caller can report that at least one file
                                // produced no features.
                                _anyEmpty = true;
                                tree.Invoke((Action)(() =>
                                {
                                    nodeItem.ForeColor = Color.Red;
                                    tree.Update();
                                }));
                                lbStatus.Text = AGK_Translation_Loader.I18n.TXT("@Adapt_lbStatus_Vazio");
                                statusStrip.Update();
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Lists the zip files in the folder, extracts each one into the Fendt folder under the
        /// temp path, and shows every extracted .shp under a single SHAPEFILES node.
        /// </summary>
        private void PopulateFendtZip(string selectedFolder, string filter)
        {
            List<string> arquivos = IO.BrowseFiles(selectedFolder, ckbSubfolders.Checked, filter);
            string specificFolder = "Fendt";
            string outDir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), specificFolder);
            // The temp folder is cleared first so shapefiles left from an earlier run do not show
            // up in the list.
            IO.DeleteFolderRecursively2(outDir);
            List<string> imports = new List<string>();

            foreach (string zipFile in arquivos)
            {                
                imports.AddRange(ReadFendtZip(zipFile, specificFolder));
            }

            if (imports.Count > 0)
            {
                TreeNode node = tree.Nodes.Add("SHAPEFILES", "SHAPEFILES");

                foreach (string zip in imports)
                {
                    // The node key keeps the full extracted path, which ReadFendtZip(List) later
                    // reads. The displayed text has the temp prefix removed, for example
                    // "C:\Temp\Fendt\a\b.shp" becomes "\a\b.shp".
                    string zf = zip.Replace(outDir, "");
                    node.Nodes.Add(zip, zf);
                }

                if (tree.Nodes.Count > 0)
                {
                    tree.Enabled = true;
                    tree.ExpandAll();
                    tree.Nodes[0].EnsureVisible();
                }
            }
            else
                lbStatus.Text = "Nenhum arquivo encontrado na pasta";
        }

        /// <summary>
        /// Returns the .shp files at the top level of the extracted folder. If extraction or
        /// browsing throws, the exception is swallowed and the list is empty, so a bad zip simply
        /// adds no entries.
        /// </summary>
        internal List<string> ReadFendtZip(string zipFile, string specificFolder)
        {
            List<string> shps = new List<string>();
            try
            {
                string tmp = ZIP.Unzip(zipFile, true, specificFolder);
                shps = IO.BrowseFiles(tmp, false, "*.shp");
            }
            catch { }
            return shps;
        }

        /// <summary>
        /// Reads each checked shapefile item under an expanded node, using its full path from the
        /// node key. Reprojection from EPSG_ORI to EPSG_PROJ is left to Models.FENDT.
        /// </summary>
        private void ReadFendtZip(List<Featureset> LFS)
        {
            foreach (TreeNode node in tree.Nodes)
            {
                if (node.IsExpanded)
                {
                    foreach (TreeNode nodeItem in node.Nodes)
                    {
                        if (nodeItem.Checked)
                        {
                            List<Featureset> fs = Models.FENDT.ReadFendtZip(nodeItem.Name, EPSG_ORI, EPSG_PROJ);
                            // An empty result turns the item red and leaves it checked, so the
                            // same file would be tried again on the next run.
                            if (fs.Count > 0)
                            {
                                tree.Invoke((Action)(() =>
                                {
                                    nodeItem.Checked = false;
                                    nodeItem.ForeColor = Color.Blue;
                                    tree.Update();
                                }));
                                LFS.AddRange(fs);
                            }
                            else
                            {
                                tree.Invoke((Action)(() =>
                                {
                                    nodeItem.ForeColor = Color.Red;
                                    tree.Update();
                                }));
                                lbStatus.Text = AGK_Translation_Loader.I18n.TXT("@Adapt_lbStatus_Vazio");
                                statusStrip.Update();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Loads a data-card folder through Models.TRIMBLE and keeps the instance in _impInstance
        /// for later steps.
        /// </summary>
        private void PopulateAgData(string selectedFolder)
        {
            var i = new GarraTix.Models.TRIMBLE(selectedFolder, EPSG_PROJ);
            _impInstance = i;
            if (i.InstanciaCartao())
            {
                // Logged data that lacks a CFF gets one before the summary is put into the tree.
                i.CreateMissingCFFInLoggedData();
                PopulateTrimble(i.summaryR);
                // Nodes left empty after population are removed before anything is expanded.
                // Because of this, Nodes[0] is only touched when at least one node remains.
                LimpaNodesVazios(tree);
                if (tree.Nodes.Count > 0)
                {
                    tree.Enabled = true;
                    tree.ExpandAll();
                    tree.Nodes[0].EnsureVisible();
                }
            }
            else
            {
                lbStatus.Text = AGK_Translation_Loader.I18n.TXT("@InvalidFolder");
                statusStrip.Update();
            }
        }
    }
}
