using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Teltano.GeoAPI;
using Teltano.Licensing;
using Newtonsoft.Json;
using NetTopologySuite.Features;
using NetTopologySuite.Geometries;
using GarraTix.Models;
using AgGateway.ADAPT.ApplicationDataModel.ADM;

namespace GarraTix
{
    public partial class IMPORT : Form
    {
        /// <summary>
        /// Imports every checked item under expanded top-level nodes and adds each non-empty result
        /// to LFS. Item colours show progress: green while reading, blue once imported, red when
        /// empty.
        /// </summary>
        private void ReadVERION(List<Featureset> LFS)
        {
            if (!Licensing.authorized) throw LicenseProvider.exception;
            Models.VERION.ckbAtts = ckbAtts.Checked;
            Models.VERION._percent = _percent;
            Models.VERION._fator = _fator;
            foreach (System.Windows.Forms.TreeNode node in tree.Nodes)
            {
                // Children of collapsed nodes are skipped, even if they are checked.
                if (node.IsExpanded)
                {
                    foreach (System.Windows.Forms.TreeNode nodeItem in node.Nodes)
                    {
                        if (nodeItem.Checked)
                        {
                            lbStatus.Text = AGK_Translation_Loader.I18n.TXT("@Adapt_lbStatus_Extrair") + ": " + nodeItem.Text + "...";
                            statusStrip.Update();
                            tree.Invoke((Action)(() =>
                            {
                                nodeItem.ForeColor = System.Drawing.Color.Green;
                                tree.Update();
                            }));

                            var schemaVERION = EPSG_PROJ;
                            // Shapefile conversion always imports in EPSG 4326, not the project
                            // projection.
                            if (_convert2shp) schemaVERION = 4326;

                            var (c, fs, t) = Models.VERION.ImportVerion(nodeItem.Name, schemaVERION);

                            if (fs.Features.Count > 0)
                            {
                                tree.Invoke((Action)(() =>
                                {
                                    // Unchecking an imported item keeps a later run from importing
                                    // it again. Empty items stay checked.
                                    nodeItem.Checked = false;
                                    nodeItem.ForeColor = System.Drawing.Color.Blue;
                                    tree.Update();
                                }));

                                LFS.Add(fs);

                                if (ckbGenerateSHP.Checked || _convert2shp)
                                {
                                    // The parent folder prefixes the name so that files with the
                                    // same name in different folders don't collide, e.g.
                                    // "FieldA\\data.x" gives "FieldA_data".
                                    var folder = new DirectoryInfo(nodeItem.Name).Parent.Name;
                                    var dataset = folder + "_" + Path.GetFileNameWithoutExtension(nodeItem.Name);
                                    Convert2Shapefile(fs, dataset);
                                }
                            }
                            else
                            {
                                // This flag is only ever set here, never cleared.
                                _anyEmpty = true;
                                tree.Invoke((Action)(() =>
                                {
                                    nodeItem.ForeColor = System.Drawing.Color.Red;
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

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
