/*
 * Event handlers for the import form. Picking a brand sets _selectedBrand and clears the tree.
 * Picking a folder maps a long path to a drive letter and lists that brand's files. OK and Convert
 * both read the checked items through ReadSelected, which takes the source EPSG from the combo,
 * resets _anyEmpty, dispatches to the brand's reader and then turns point sets into lines or
 * coverages. btnOK hands the result back through _importRet, while btnConvert reads with EPSG_PROJ
 * forced to 4326 and writes shapefiles instead. The remaining handlers keep tree check state, the
 * side panel and the numeric options (_distLiga, _coverageWidth, _percent, _fator) in sync.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using AGK_Translation_Loader;
using Teltano.GeoAPI;
using Teltano.IO;
using static Teltano.Utils.TeltanoIO;
using Brands = GarraTix.Utils.Brands;

namespace GarraTix
{
    /// <summary>
    /// Eventos do IMPORT: marca, pasta, árvore de itens, leitura (Importar / Converter SHP) e opções
    /// </summary>
    public partial class IMPORT : Form
    {
        private void treeBrands_AfterSelect(object sender, TreeViewEventArgs e)
        {
            treeBrands.SelectedImageIndex = e.Node.ImageIndex;
            // Enum.Parse throws unless the node's Name is a member name of Brands.Name, so brand
            // nodes must be keyed by those enum names.
            var brand = Enum.Parse(typeof(Brands.Name), e.Node.Name);
            _selectedBrand = (Brands.Name)brand;
            // The org selection and the reader instance from the previous brand are discarded
            // before anything new is loaded, and the item tree is emptied.
            _currentOrgSelected = -2;
            _impInstance = null;
            tree.Nodes.Clear();

            LiberaControles();
            // Only the online sources load anything here; file-based brands wait until a folder is
            // picked in btnFolder_Click.
            switch (_selectedBrand)
            {
                case Brands.Name.TOPCON_TAP_API:
                    ConnectTAP();
                    // Conectado: a árvore cliente/fazenda/talhão da conta
                    if (TAP._apiClient != null)
                    {
                        // The tree is filled only when ConnectTAP left an API client and the
                        // client list came back non-null.
                        GetTAPCFT();
                        if (_tap._LClients != null) PopulateTAPCFTs();
                    }
                    break;
                case Brands.Name.TRIMBLE_AG:
                    ConnectTrimbleAg();
                    break;
                case Brands.Name.JD_OPSCENTER:
                    // o OpsCenter sai com 0 quando trouxe os arquivos (OPC.txt)
                    if (Models.OPC.OpenEXE("r") == 0)
                        PopulateFilesOnTreeView(Utils._DataFolder, Models.OPC.GetImportedSHPs());
                    break;
            }
        }

        private void btnFolder_Click(object sender, EventArgs e)
        {
            // The current status text is kept so it can be restored if the picker is dismissed; it
            // also serves as the picker title.
            string ori = lbStatus.Text;
            btnFolder.Enabled = false;
            FolderPicker folderPicker = new FolderPicker();
            folderPicker.Title = lbStatus.Text;
            folderPicker.InputPath = Utils.CheckLastUsedFolder(_lastFolder);
            bool? ok = folderPicker.ShowDialog(IntPtr.Zero, false);
            btnFolder.Enabled = true;
            // Only a result with no value restores the status and returns; any other result goes
            // on to list the folder.
            if (!ok.HasValue)
            {
                lbStatus.Text = ori;
                return;
            }
            // The same path is shown, used for this listing, and remembered so that the next
            // picker opens there through CheckLastUsedFolder.
            txtFolder.Text = _selectedFolder = _lastFolder = folderPicker.ResultPath;
            // This must run before the switch, because every case lists _mappedFolder rather than
            // the raw path.
            MapDriveIfNeeded(_selectedFolder);
            tree.Nodes.Clear();
            lbStatus.Text = "";
            switch (_selectedBrand)
            {
                case Brands.Name.AGCO:
                case Brands.Name.AGRES:
                case Brands.Name.DJI:
                case Brands.Name.FJDYNAMICS:
                case Brands.Name.HEXAGON:
                case Brands.Name.JACTO:
                case Brands.Name.PLA:
                case Brands.Name.RAVEN:
                case Brands.Name.SHP:
                case Brands.Name.SOLINFTEC:
                case Brands.Name.STARA:
                case Brands.Name.TOPCON:
                    // All shapefile-based brands share the same plain listing of *.shp files.
                    PopulateFilesOnTreeView(_mappedFolder, "*.shp");
                    break;
                case Brands.Name.FENDT:
                case Brands.Name.MASSEY:
                case Brands.Name.VALTRA:
                    // These brands ship zips; PopulateFendtZip extracts them to a temp folder and
                    // lists the shapefiles inside.
                    PopulateFendtZip(_mappedFolder, "*.zip");
                    break;
                case Brands.Name.GEOJSON:
                    // The pattern "*.*json" covers both .json and .geojson files.
                    PopulateFilesOnTreeView(_mappedFolder, "*.*json", "GEOJSON");
                    break;
                case Brands.Name.VERION:
                    PopulateFilesOnTreeView(_mappedFolder, "WorkReg.txt", "VERION");
                    break;
                case Brands.Name.ISOXML:
                    PopulateISOXML(_mappedFolder);
                    break;
                case Brands.Name.TRIMBLE:
                    PopulateAgData(_mappedFolder);
                    break;
                case Brands.Name.CNH:
                    PopulateCN1(_mappedFolder);
                    break;
                case Brands.Name.PRECISION_PLANTING:
                    PopulatePP(_mappedFolder);
                    break;
                case Brands.Name.FIELDVIEW:
                    PopulateFieldView(_mappedFolder);
                    break;
                case Brands.Name.JOHN_DEERE:
                    PopulateContents(_mappedFolder);
                    break;
                default:
                    // Any brand without a listing here only gets a not-supported message in the
                    // status bar.
                    lbStatus.Text = _selectedBrand + ": " + new NotSupportedException().Message;
                    break;
            }
        }

        /// <summary>
        /// Lê os itens marcados com o leitor da marca; null quando a marca não tem leitor nesta versão
        /// </summary>
        private List<Featureset> ReadSelected()
        {
            // The first field of the combo item, before ';', is read as the source EPSG code; for
            // example "31983;..." gives 31983. When the combo is disabled or empty, EPSG_ORI keeps
            // its earlier value.
            if (cbCoords.Enabled && cbCoords.SelectedItem != null)
                EPSG_ORI = Convert.ToInt32(cbCoords.SelectedItem.ToString().Split(';')[0]);
            // Reset here so that the flag reflects only this read; readers such as ReadGeoJson set
            // it when a file yields no features.
            _anyEmpty = false;
            List<Featureset> LFS = new List<Featureset>();
            switch (_selectedBrand)
            {
                case Brands.Name.AGCO:
                case Brands.Name.AGRES:
                case Brands.Name.DJI:
                case Brands.Name.FJDYNAMICS:
                case Brands.Name.HEXAGON:
                case Brands.Name.JACTO:
                case Brands.Name.JD_OPSCENTER:
                case Brands.Name.PLA:
                case Brands.Name.RAVEN:
                case Brands.Name.SHP:
                case Brands.Name.SOLINFTEC:
                case Brands.Name.STARA:
                case Brands.Name.TOPCON:
                // Fendt / Massey / Valtra: os shapefiles extraídos dos zips (PopulateFendtZip), classificados em ReadSHP
                case Brands.Name.FENDT:
                case Brands.Name.MASSEY:
                case Brands.Name.VALTRA:
                    // Fendt, Massey and Valtra reach ReadSHP because PopulateFendtZip lists the
                    // shapefiles already extracted from their zips.
                    ReadSHP(LFS);
                    break;
                case Brands.Name.GEOJSON:
                    ReadGeoJson(LFS);
                    break;
                case Brands.Name.VERION:
                    ReadVERION(LFS);
                    break;
                case Brands.Name.TRIMBLE:
                    ReadAgData(LFS);
                    break;
                case Brands.Name.CNH:
                    ReadCN1(LFS);
                    break;
                case Brands.Name.ISOXML:
                case Brands.Name.PRECISION_PLANTING:
                case Brands.Name.FIELDVIEW:
                case Brands.Name.JOHN_DEERE:
                    // These four brands share a single reader, ReadAdapt.
                    ReadAdapt(LFS);
                    break;
                case Brands.Name.TOPCON_TAP_API:
                    ReadTAPItems(LFS);
                    break;
                case Brands.Name.TRIMBLE_AG:
                    ReadTrimbleAgItems(LFS);
                    break;
                default:
                    MessageBox.Show(_selectedBrand + ": " + new NotSupportedException().Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    // Returning null rather than an empty list lets the callers tell an
                    // unsupported brand, already warned about here, apart from a read that found
                    // nothing.
                    return null;
            }
            // Pontos viram linhas (distância de ligação) ou faixas de cobertura (largura)
            for (int i = 0; i < LFS.Count; i++)
            {
                // Only point sets are converted. When both boxes are checked, coverages take
                // priority over lines.
                if (LFS[i].GeometryType != GeometryType.Point) continue;
                if (ckbCoverages.Checked)
                    LFS[i] = FeaturesetExtensions.Points2Coverage(LFS[i], _coverageWidth, _distLiga);
                else if (ckbLinesSHP.Checked)
                    LFS[i] = FeaturesetExtensions.Points2Line(LFS[i], _distLiga);
            }
            lbStatus.Text = "";
            return LFS;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            Cursor = Cursors.WaitCursor;
            List<Featureset> LFS = ReadSelected();
            Cursor = Cursors.Default;
            // Null means the brand had no reader and the warning was already shown, so the form
            // stays open without further messages.
            if (LFS == null) return;
            // An empty result also keeps the form open, so the user can check other items.
            if (LFS.Count == 0)
            {
                lbStatus.Text = I18n.TXT("@Adapt_lbStatus_Vazio");
                return;
            }
            // Some files were empty but others were read, so the user is told and the import still
            // goes ahead.
            if (_anyEmpty)
                MessageBox.Show(I18n.TXT("@Adapt_lbStatus_Vazio"), Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
            // The caller reads _importRet after the dialog closes; RETURN 1 marks a completed
            // import, while btnCancel_Click sets 0.
            _importRet.Featuresets = LFS;
            _importRet.RETURN = 1;
            DialogResult = DialogResult.OK;
            Close();
        }

        private void btnConvert_Click(object sender, EventArgs e)
        {
            // While _convert2shp is true, readers such as ReadGeoJson also write shapefiles as
            // they go. _convertSucess starts false, and the data folder is opened only if it is
            // true after the writes.
            _convert2shp = true;
            _convertSucess = false;
            int epsg = EPSG_PROJ;
            // The read is done in EPSG 4326 so the converted shapefiles stay geographic. The
            // user's projection is put back right after, which also undoes any change CS_CHECK
            // made during the read.
            EPSG_PROJ = 4326;
            Cursor = Cursors.WaitCursor;
            List<Featureset> LFS = ReadSelected();
            EPSG_PROJ = epsg;
            _convert2shp = false;
            // The cursor is restored on both exits.
            if (LFS == null) { Cursor = Cursors.Default; return; }
            for (int i = 0; i < LFS.Count; i++)
                Convert2Shapefile(LFS[i], _selectedBrand + "_" + (i + 1));
            Cursor = Cursors.Default;
            if (_convertSucess)
                OpenFileOrFolder(Utils._DataFolder, "");
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Only the return record is replaced; RETURN 0 tells the caller that nothing was
            // imported.
            _importRet = new IMPORT_RET { RETURN = 0 };
        }

        private void btnExpand_Click(object sender, EventArgs e)
        {
            ExpandCollapsePanel();
        }

        private void ExpandCollapsePanel()
        {
            // This toggles the panel: a collapsed panel is expanded and an open one is collapsed.
            ExpandCollapsePanel(splitContainer1.Panel2Collapsed);
        }

        private void ExpandCollapsePanel(bool Expand)
        {
            // Nothing happens when the panel is already in the requested state. When expanding,
            // the form grows before the panel is shown; when collapsing, the panel is hidden
            // before the form shrinks.
            if (Expand && splitContainer1.Panel2Collapsed)
            {
                ResizeForm(true);
                splitContainer1.Panel2Collapsed = false;
                btnExpand.Text = "<<";
            }
            else if (!Expand && !splitContainer1.Panel2Collapsed)
            {
                splitContainer1.Panel2Collapsed = true;
                ResizeForm(false);
                btnExpand.Text = ">>";
            }
        }

        /// <summary>
        /// Caminhos com mais de 100 caracteres passam por uma letra de unidade (Subst) sobre a pasta-mãe
        /// </summary>
        private void MapDriveIfNeeded(string folder)
        {
            // Paths longer than 100 characters are shortened by mapping their parent folder to a
            // free drive letter and keeping only the last folder name. For example, a long path
            // ending in "\Safra" mapped to Z becomes "Z:\Safra".
            if (folder.Length > 100)
            {
                // Any earlier mapping is released first; failures are ignored, for example when
                // nothing was mapped yet.
                try { Subst.UnmapDrive(letra); }
                catch { }
                DirectoryInfo diFolder = new DirectoryInfo(folder);
                letra = Subst.GetAvailable();
                Subst.MapDrive(letra, diFolder.Parent.FullName);
                _mappedFolder = letra.ToString() + ":\\" + diFolder.Name;
            }
            else
                _mappedFolder = folder;
        }

        private void IMPORT_FormClosing(object sender, FormClosingEventArgs e)
        {
            ExpandCollapsePanel(false);
            // The drive letter mapped by MapDriveIfNeeded is released when the form closes; errors
            // are ignored as in MapDriveIfNeeded.
            try { Subst.UnmapDrive(letra); } catch { }
        }

        private void tree_BeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
            // For these brands a field's contents are loaded only when its node is expanded. The
            // online brands use their own expand handlers.
            if (_selectedBrand == Brands.Name.CNH || _selectedBrand == Brands.Name.ISOXML || _selectedBrand == Brands.Name.AGCO
                || _selectedBrand == Brands.Name.PRECISION_PLANTING || _selectedBrand == Brands.Name.FIELDVIEW || _selectedBrand == Brands.Name.JOHN_DEERE)
                FieldNodeExpandAdapt(e);
            if (_selectedBrand == Brands.Name.TRIMBLE_AG)
                FieldNodeExpandTrimbleAg(e);
            else if (_selectedBrand == Brands.Name.TOPCON_TAP_API)
                FieldNodeExpandTAP(e);
        }

        /// <summary>
        /// Setting child.Checked raises AfterCheck again for that child, so the whole subtree
        /// follows the clicked node. The inequality test skips children already in the right state.
        /// </summary>
        private void tree_AfterCheck(object sender, TreeViewEventArgs e)
        {
            // Marcar um nó marca (ou desmarca) todos os que estão abaixo dele
            foreach (TreeNode child in e.Node.Nodes)
                if (child.Checked != e.Node.Checked)
                    child.Checked = e.Node.Checked;
            e.Node.ForeColor = e.Node.Checked ? Color.Blue : Color.Black;
        }

        private void tree_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            tree.SelectedNode = e.Node;
        }

        private void cbSelect_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Resetting SelectedIndex to -1 at the end raises this event again, and this test
            // makes that second call return at once.
            if (cbSelect.SelectedIndex == -1)
                return;
            string selected = cbSelect.SelectedItem.ToString();
            // Only third-level nodes are matched, by a text prefix with or without a leading "(".
            // Matching items are only ever checked, never unchecked.
            foreach (TreeNode node in tree.Nodes)
                foreach (TreeNode nodeItem in node.Nodes)
                    foreach (TreeNode item in nodeItem.Nodes)
                        if (item.Text.StartsWith(selected) || item.Text.StartsWith("(" + selected))
                            item.Checked = true;
            cbSelect.SelectedIndex = -1;
        }

        private void trackBar_ValueChanged(object sender, EventArgs e)
        {
            // Each trackBar step is 10 percent; for example, Value 4 gives _percent 50 and _fator
            // 2.0.
            _percent = (trackBar.Value + 1) * 10;
            _fator = 100.0 / _percent;
        }

        private void ckbLinesSHP_CheckedChanged(object sender, EventArgs e)
        {
            txtDistLiga.Enabled = ckbLinesSHP.Checked || ckbCoverages.Checked;
            txtCoverageWidth.Enabled = ckbCoverages.Checked;
        }

        private static double? ParseNumber(string text)
        {
            // A comma is accepted as the decimal mark, so "2,5" gives 2.5. Negative or unparsable
            // text gives null, and the handlers then keep the previous value.
            if (double.TryParse(text.Replace(',', '.'), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double v) && v >= 0)
                return v;
            return null;
        }

        private static void NumberKeyPress(KeyPressEventArgs e)
        {
            // This filters only typed keys. Pasted text is not filtered here, but ParseNumber
            // still rejects it in TextChanged.
            if (!char.IsDigit(e.KeyChar) && !char.IsControl(e.KeyChar) && e.KeyChar != '.' && e.KeyChar != ',')
                e.Handled = true;
        }

        private void txtDistLiga_TextChanged(object sender, EventArgs e)
        {
            _distLiga = ParseNumber(txtDistLiga.Text) ?? _distLiga;
        }

        private void txtDistLiga_KeyPress(object sender, KeyPressEventArgs e)
        {
            NumberKeyPress(e);
        }

        private void txtDistLiga_Leave(object sender, EventArgs e)
        {
            // On leaving, the box is rewritten with the value actually kept, in invariant format;
            // for example, "2,5" is shown as "2.5".
            txtDistLiga.Text = _distLiga.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        private void txtCoverageWidth_TextChanged(object sender, EventArgs e)
        {
            _coverageWidth = ParseNumber(txtCoverageWidth.Text) ?? _coverageWidth;
        }

        private void txtCoverageWidth_KeyPress(object sender, KeyPressEventArgs e)
        {
            NumberKeyPress(e);
        }

        private void txtCoverageWidth_Leave(object sender, EventArgs e)
        {
            txtCoverageWidth.Text = _coverageWidth.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Tira da árvore os nós de cliente/fazenda que ficaram sem itens
        /// </summary>
        private void LimpaNodesVazios(TreeView treeView)
        {
            // The node lists are copied with ToList so that nodes can be removed while looping. A
            // farm with no fields is dropped first, then a client left with no farms; empty field
            // nodes are not touched.
            foreach (TreeNode node in treeView.Nodes.Cast<TreeNode>().ToList())
            {
                foreach (TreeNode child in node.Nodes.Cast<TreeNode>().ToList())
                    if (child.Nodes.Count == 0 && child.Level < 2)
                        child.Remove();
                if (node.Nodes.Count == 0)
                    node.Remove();
            }
        }

        /// <summary>
        /// Um filho provisório (_charTemp) em cada talhão, para que ele possa ser expandido e lido sob demanda
        /// </summary>
        private void AddTempNode()
        {
            // The placeholder child gives each empty field an expand glyph, so tree_BeforeExpand
            // fires and the field can be read on demand.
            foreach (TreeNode node in tree.Nodes)
                foreach (TreeNode farm in node.Nodes)
                    foreach (TreeNode field in farm.Nodes)
                        if (field.Nodes.Count == 0)
                            field.Nodes.Add(_charTemp, _charTemp);
        }
    }
}
