/*
 * Event handlers and helpers for the import form: they list shapefiles as checked tree nodes, read
 * the checked ones into featuresets, and write featuresets back as shapefiles or attribute CSVs in
 * Utils._DataFolder. PopulateFilesOnTreeView puts each file's full path in the node Name and Tag,
 * and ReadSHP later opens files by that Name and appends each non-empty result to the caller's
 * list. Node colors and checkmarks are the state shared between these steps, so a file read once
 * is unchecked and skipped on the next pass. Other handlers clear the Topcon login, authorize or
 * switch Trimble AG organizations, or reload contents when the profile changes.
 */
using System;
using Brands = GarraTix.Utils.Brands;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using AGK_Translation_Loader;
using Microsoft.CSharp;
using static Teltano.Shapefile.Reader;
using static Teltano.Shapefile.Writer;
using static Teltano.Utils.TeltanoIO;

namespace GarraTix
{
    public partial class IMPORT : Form
    {
        private void btnExpandFields_Click(object sender, EventArgs e)
        {
            bool allow = true;
            // For John Deere, expanding every node asks for confirmation first; answering No
            // leaves the tree as it is.
            if (_selectedBrand == Brands.Name.JOHN_DEERE) // pergunta de carrega todas as pastas
            {
                allow = false;
                if (MessageBox.Show(I18n.TXT("@Adapt_btnExpandFieldsMsg"), I18n.TXT("@Adapt_APPNAME"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes)
                {
                    allow = true;
                }
            }
            else allow = true;
            if (allow)
            {
                // BeginUpdate and EndUpdate hold back repainting until every node is expanded;
                // scrolling to the first node afterwards brings the view back to the top.
                tree.BeginUpdate();
                tree.ExpandAll();
                tree.EndUpdate();
                if (tree.Nodes.Count > 0) tree.Nodes[0].EnsureVisible();
            }
        }

        private void ckbPerfil_CheckedChanged(object sender, EventArgs e)
        {
            cbPerfil.Enabled = ckbPerfil.Checked; // combo do JD
        }

        private void cbPerfil_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Changing the profile rebuilds the contents from the folder mapped earlier, so
            // _mappedFolder must already be set.
            PopulateContents(_mappedFolder);
        }

        private void btnLimpaLogin_Click(object sender, EventArgs e)
        {
            if (_selectedBrand == Brands.Name.TOPCON_TAP_API)  // Limpar credenciais para Topcon
            {
                // Acts only while a Topcon session exists; it drops the listed nodes, the static
                // API clients, the client list and the stored credentials, and disables the button
                // so it cannot run twice.
                if (_tap != null)
                {
                    tree.Nodes.Clear();
                    TAP._apiClient = null;
                    TAP._apiClientAuth = null;
                    OAuth2.ApiCredentials.apiClient = null;
                    _tap._LClients.Clear();
                    _tap = null;
                    OAuth2.ApiCredentials.Credencial_Limpar();
                    btnLimpaLogin.Enabled = false;
                }
            }
        }

        private void btnAuthOrgs_Click(object sender, EventArgs e)
        {
            if (_selectedBrand == Brands.Name.TRIMBLE_AG) // Autorizar novas orgs para o AG da Trimble
                GarraTix.Models.TRIMBLE_AG.AuthorizeOrgs();
        }

        private void cbxOrgs_SelectedIndexChanged(object sender, EventArgs e) // trocar de empresa no AG da Trimble
        {
            // Choosing the organization already loaded asks whether to reload it; No leaves
            // everything unchanged. This prompt appears for any brand.
            if (_currentOrgSelected == cbxOrgs.SelectedIndex) // selecionou a mesama organização
            {
                string selectedOrg = cbxOrgs.SelectedItem?.ToString() + " - " + I18n.TXT("@GEI_ReloadOrg"); // confirm
                if (MessageBox.Show(selectedOrg, Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No) return;
            }
            if (_selectedBrand == Brands.Name.TRIMBLE_AG)
            {
                // The combo index is used directly as an index into _LOrgs, so the combo items
                // must be in the same order as that list.
                _currentOrgSelected = cbxOrgs.SelectedIndex;
                _trimbleAg.orgId = _trimbleAg._LOrgs[_currentOrgSelected].Id;
                GetTrimbleAgCFT();
            }
        }
        private void Convert2Shapefile(Teltano.GeoAPI.Featureset fs, string baseName, string CLIENTE = null, string FAZENDA = null, string TALHAO = null)
        {
            string outPath = Utils._DataFolder;
            if (!Directory.Exists(outPath)) Directory.CreateDirectory(outPath);
            string outFileName = baseName;
            // The header is added only when all three names are non-empty, e.g. baseName
            // "Colheita" with A, B and C gives "Colheita_[A]-[B]-[C].shp" inside the data folder.
            if (!string.IsNullOrEmpty(CLIENTE) && !string.IsNullOrEmpty(FAZENDA) && !string.IsNullOrEmpty(TALHAO)) // adiciona cabeçalhos no nome do arquivo
                outFileName = baseName + "_[" + CLIENTE + "]-[" + FAZENDA + "]-[" + TALHAO + "]";
            outFileName = Teltano.IO.IO.RemoveInvalidFilenameChars(outFileName);
            outFileName = Path.Combine(outPath, outFileName + ".shp"); //Todos os arquivos estão sendo convertidos naturalmente para Shapefiles.

            // The status text is set and repainted before writing, so the file name shows while
            // the save runs.
            lbStatus.Text = I18n.TXT("@Adapt_GRAVANDO") + ":\n" + new FileInfo(outFileName).Name;
            statusStrip.Update();
            try
            {
                if (!Directory.Exists(outPath))
                {
                    Directory.CreateDirectory(outPath);
                }
                // The output is always written as 4326, whatever EPSG the featureset carries.
                // The writer keeps a write failure in Error_Message instead of throwing it.
                if (!Teltano.Shapefile.Writer.SaveAsSHP(fs, outFileName, 4326) && !string.IsNullOrEmpty(Teltano.Shapefile.Writer.Error_Message))
                    throw new IOException(Teltano.Shapefile.Writer.Error_Message);
                // Set by the first write that gets this far and never cleared here, so it tells
                // whether any conversion in the run reached this point.
                if (!_convertSucess) _convertSucess = true; // passou por aqui
            }
            catch(Exception ex)
            {
                // A write failure is shown to the user, and _convertSucess keeps its
                // earlier value.
                MessageBox.Show(ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        /// <summary>
        /// Método para exportar arquivo CSV, com abreviações para Units e ATTs em separadores; separador ";"; "
        /// </summary>
        private void ExportFullAttNames(string separador, List<List<string>> atts, string ITEM, string CLIENTE, string FAZENDA, string TALHAO)
        {
            // An empty list returns at once and no CSV is created.
            if (atts?.Count == 0) return;
            string outPath = Utils._DataFolder;
            if (!Directory.Exists(outPath)) Directory.CreateDirectory(outPath);
            // Unlike Convert2Shapefile, the bracketed client, farm and field header is always
            // added here, even when those values are empty.
            string outFileName = ITEM + "_[" + CLIENTE + "]-[" + FAZENDA + "]-[" + TALHAO + "]";
            outFileName = Teltano.IO.IO.RemoveInvalidFilenameChars(outFileName);
            outFileName += ".csv";
            outFileName = Path.Combine(outPath, outFileName);
            FileStream fs = new FileStream(outFileName, FileMode.Create, FileAccess.Write);
            // Disposing the writer also closes the FileStream; FileMode.Create overwrites an
            // earlier CSV with the same name.
            using (StreamWriter sw = new StreamWriter(fs, System.Text.Encoding.UTF8)) // UTF8 melhor para o Excel
            {
                sw.WriteLine("ATT" + separador + "UNIT");
                foreach (List<string> att in atts)
                {
                    // Each entry is read as a pair: item 0 is the attribute name and item 1 its
                    // unit; entries without a unit are left out, so a row looks like "Yield;t/ha"
                    // with ";" as separator.
                    if (att[1] != null)
                    {
                        sw.WriteLine(att[0] + separador + att[1]);
                    }
                }
            }
            // The prompt to open the data folder is shown at most once, because the flag is
            // cleared after the first export.
            if (_ATTsShow)
            {
                if (MessageBox.Show(I18n.TXT("@GEI_IMP_UNITS_txt"), Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    OpenFileOrFolder(Utils._DataFolder, "");
            }
            _ATTsShow = false;
        }
       
       
        private void PopulateFilesOnTreeView(string selectedFolder, List<string> LFiles)
        {
            string nodeText = "SHAPEFILES";
            // An empty list adds no root node and only shows the no-file message in the status
            // bar.
            if (LFiles.Count > 0)
            {
                TreeNode rootNode = tree.Nodes.Add(nodeText, nodeText);

                foreach (string file in LFiles)
                {
                    // Node text is the path with the selected folder removed, e.g.
                    // "C:\data\a\x.shp" under "C:\data" shows "\a\x.shp"; the full path stays the
                    // node key, which ReadSHP uses to open the file.
                    string display = file.Replace(selectedFolder, "");
                    TreeNode subNode = rootNode.Nodes.Add(file, display);
                    subNode.Tag = file;
                    // Files from a list start checked, so ReadSHP reads them without the user
                    // selecting them.
                    subNode.Checked = true;
                }
                if (tree.Nodes.Count > 0)
                {
                    tree.Enabled = true;
                    tree.ExpandAll();
                    tree.Nodes[0].EnsureVisible();
                }
            }
            else lbStatus.Text = I18n.TXT("@GEI_IMP_NoFile");
        }
        private void PopulateFilesOnTreeView(string selectedFolder, string filter, string type = "SHAPEFILES")
        {
            // The subfolder checkbox decides whether the search goes into subfolders; nodes added
            // by this overload start unchecked, and the root node's text and key come from type.
            List<string> files = Teltano.IO.IO.BrowseFiles(selectedFolder, ckbSubfolders.Checked, filter);

            if (files.Count > 0)
            {
                TreeNode rootNode = tree.Nodes.Add(type, type);

                foreach (string file in files)
                {
                    string display = file.Replace(selectedFolder, "");
                    TreeNode subNode = rootNode.Nodes.Add(file, display);
                    subNode.Tag = file;
                }
                if (tree.Nodes.Count > 0)
                {
                    tree.Enabled = true;
                    tree.ExpandAll();
                    tree.Nodes[0].EnsureVisible();
                }
            }
            else lbStatus.Text = I18n.TXT("@GEI_IMP_NoFile");
        }
        private void ReadSHP(List<Teltano.GeoAPI.Featureset> LFS, bool fix = false)
        {
            // Reading stops with the licensing exception before any node is touched when the
            // program is not authorized.
            if (!Licensing.authorized) throw Teltano.Licensing.LicenseProvider.exception;
            foreach (TreeNode node in tree.Nodes)
            {
                // Only expanded root nodes are scanned, so files under a collapsed root are
                // skipped even when checked.
                if (node.IsExpanded)
                {
                    foreach (TreeNode nodeItem in node.Nodes)
                    {
                        if (nodeItem.Checked)
                        {
                            lbStatus.Text = I18n.TXT("@Adapt_lbStatus_Extrair")+": " + nodeItem.Text + "...";
                            statusStrip.Update();
                            // Node color and visibility are changed through the tree's Invoke so
                            // the UI updates run on the thread that owns the control.
                            tree.Invoke(new Action(() =>
                            {
                                nodeItem.ForeColor = Color.Green; // colore o nome da fazenda em execução
                                nodeItem.EnsureVisible();
                                tree.Update();
                            }));
                            bool CS_checked = false;
                            // With a 4326 source, the first coordinate is checked and may replace
                            // EPSG_PROJ; a file without a readable first point leaves CS_checked
                            // false and is treated as empty below.
                            if (EPSG_ORI == 4326)
                            {
                                List<double> CS = ReadSHPFirstCoordinate(nodeItem.Name); // verifica a primeira coordenada do shapefile.
                                if (CS.Count == 2)
                                {
                                    (bool, int) cs_check = CS_CHECK(CS[1], CS[0], EPSG_PROJ);
                                    CS_checked = cs_check.Item1;
                                    EPSG_PROJ = cs_check.Item2;
                                }
                            }
                            else
                            {
                                // Any other source EPSG skips the check and allows conversion; in
                                // the 4326 branch this method does not set _CS_ALLOWED, so it
                                // keeps the value it already holds.
                                bool B_liberar = true;
                                CS_checked = B_liberar;
                                _CS_ALLOWED = B_liberar;
                                _CS_CHECKED = B_liberar;
                            }
                            Teltano.GeoAPI.Featureset fs = null;
                            // When conversion is not allowed, the node color is reset and the
                            // whole method returns, so the remaining checked files are not read
                            // either.
                            if (!_CS_ALLOWED) // false não deixa converter
                            {
                                tree.Invoke(new Action(() =>
                                {
                                    nodeItem.ForeColor = Control.DefaultForeColor;
                                    tree.Update();
                                }));
                                return;
                            }
                            if (fix) fs = Teltano.Shapefile.Reader.ReadSHP(nodeItem.Name, ckbAtts.Checked, ckbCvtInnerRingsRate.Checked, EPSG_ORI, EPSG_PROJ); // com geometria automática
                            else fs = ReadSHPNoAutoFix(nodeItem.Name, ckbAtts.Checked, ckbCvtInnerRingsRate.Checked, EPSG_ORI, EPSG_PROJ); // sem geometria automática apenas fecha a geometria
                            if (CS_checked && fs?.Features.Count > 0)
                            {
                                if (_percent != 100)
                                {
                                    Teltano.GeoAPI.Featureset _fs = new Teltano.GeoAPI.Featureset(fs.GeometryType) // gerar featureset vazio com mesmo CS e tipo de geometria
                                    { CoordinateType = fs.CoordinateType, EPSG = fs.EPSG };
                                    // Thinning keeps feature i (counted from 1) only when i %
                                    // _fator equals 1 or lies between 0 and 1; with _fator 3 it
                                    // keeps features 1, 4, 7 and so on.
                                    for (int i = 1; i <= fs.Features.Count; i++)
                                    {
                                        double resto = i % _fator;
                                        if (resto == 0 || resto > 1) continue;
                                        _fs.Features.Add(fs.Features[i - 1]); // baixa a quantidade de registros
                                    }
                                    fs = _fs;
                                }
                                // Trimble, the Fendt group (Fendt, Valtra, Massey) and all other
                                // brands each add CFT attributes to the featureset in their own
                                // way.
                                if(_selectedBrand == Brands.Name.TRIMBLE)
                                    fs = GarraTix.Models.TRIMBLE.AddCFTAtts(fs, nodeItem.Name); // agrupar informações do CFT no Shapefile da Trimble
                                else if(_selectedBrand == Brands.Name.FENDT || _selectedBrand == Brands.Name.VALTRA || _selectedBrand == Brands.Name.MASSEY)
                                    fs = GarraTix.Models.FENDT.AddCFTAtts(fs, nodeItem.Name); // agrupar informações do CFT no Shapefile
                                else
                                    fs = GarraTix.Models.SHP_IMPORT.AddCFTAtts(fs, nodeItem.Name); // agrupar informações do CFT no Shapefile
                                // A node read successfully turns blue and is unchecked, so a later
                                // call skips it.
                                tree.Invoke(new Action(() =>
                                {
                                    nodeItem.Checked = false;
                                    nodeItem.ForeColor = Color.Blue;  // marca de pesquisado feito
                                    tree.Update();
                                }));
                                LFS.Add(fs); // Salva o arquivo na memória para convertê-lo após a verificação de conformidade de shapefile (ENUNCIADO)
                            }
                            else
                            {
                                // Records that at least one checked file gave no usable features;
                                // its node turns red and stays checked.
                                _anyEmpty = true;
                                tree.Invoke(new Action(() =>
                                {
                                    nodeItem.ForeColor = Color.Red; // marca de pesquisado e vazio
                                    tree.Update();
                                }));
                                lbStatus.Text = I18n.TXT("@Adapt_lbStatus_Vazio");
                                statusStrip.Update();
                            }
                        }
                    }
                    // After a root's children are processed, that root is scrolled into view.
                    node.EnsureVisible();
                }
            }
        }
    }
}
