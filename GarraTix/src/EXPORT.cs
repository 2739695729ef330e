#if GARRATIX_CARDS
using AgGateway.ADAPT.ApplicationDataModel.LoggedData;
#endif
#if GARRATIX_CARDS
using AgGateway.ADAPT.ApplicationDataModel.Prescriptions;
#endif

using GarraTix.Models;
using GarraTix.OAuth2;

using Microsoft.Win32;

using NetTopologySuite.Features;

using Newtonsoft.Json;

using Teltano.AGCO;
using Teltano.CNH;
using Teltano.FieldData;
using Teltano.GeoAPI;
using Teltano.GeoJson;
using Teltano.ISOXML;
using Teltano.IO;
using Teltano.JACTO;
using Teltano.JD;
using Teltano.Licensing;
using Teltano.PrecisionPlanting;
using Teltano.STARA;
using Teltano.TRIMBLE;
using Teltano.Topcon.TAP;
using AgApiModels = Teltano.TRIMBLE.AgAPI.Models;

using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Point = System.Drawing.Point;

namespace GarraTix
{
    public class EXPORT : Form
    {
        public IMPORT_RET _importRet = new IMPORT_RET();

        object _impInstance;

        private Brands.Name _selectedBrand = Brands.Name.None;
        private String secret;
        /// <summary>
        /// Static copy of the secret; each new dialog overwrites it.
        /// </summary>
        internal static String secretback;
        private Exception _error = new Exception();

        private String _selectedFolder = "";
        /// <summary>
        /// Static, so the next dialog starts in the last chosen folder.
        /// </summary>
        private static String _lastFolder = "";
        private String _mappedFolder = "";
        /// <summary>
        /// 4326 is WGS 84. The shapefile exporters receive EPSG_WGS84 and EPSG_DEST; the SHP brand
        /// writes in the system picked in cbCoords instead, when one is picked.
        /// </summary>
        private Int32 EPSG_DEST = 4326;
        private Int32 EPSG_PROJ = 4326;
        private Int32 EPSG_WGS84 = 4326;
        /// <summary>
        /// Drive letter used with Subst; replaced by a free letter when a long path is mapped.
        /// </summary>
        private char letra = 'a';
        private string _charTemp = "$$$";
        private CNH_EXPORT.ProductType _productType = CNH_EXPORT.ProductType.Planter;
        /// <summary>
        /// The user's last segment choice, restored when the options are reset.
        /// </summary>
        private bool backSegmenta = true;

        /// <summary>
        /// Field count before the allowed-area filter, compared in EXPORT_Shown.
        /// </summary>
        private Int32 qtLFieldsOri = 0;
        private List<Field> LFields = new List<Field>();
        /// <summary>
        /// null in field mode and the featureset list in featureset mode. Many checks use it to
        /// tell the two modes apart.
        /// </summary>
        private List<Featureset> LFS_GEN = null;

        /// <summary>
        /// Set to -2 whenever the brand changes, and to the combo index when an organization is
        /// picked.
        /// </summary>
        Int32 _currentOrgSelected = -2;
        /// <summary>
        /// false makes MergeOrCleanISOFolder delete the existing TASKDATA files before an export.
        /// </summary>
        Boolean _mergeISO = true;

        private string _pathJDSetups = Path.Combine(Utils.basePath, @"CONFIG\John Deere\Setups");
        private string _pathJDDefaultSetup = Path.Combine(Utils.basePath, @"CONFIG\John Deere\Default\GS3_2630");
        private AGAreaManager.AREAS _areas_instance = new AGAreaManager.AREAS("AREAS_KEY_PLACEHOLDER", "ha");

        private TAP _tap = null;
        private Models.TRIMBLE_AG _trimbleAg = null;


        /// <summary>
        /// Field mode: LFields is filtered to allowed areas when requested, reprojected and shown
        /// as a tree. Multi-export is available.
        /// </summary>
        public EXPORT(String secret, Int32 EPSG_IN, List<Field> LFields, bool BlockNonRegisteredAreas = false)
        {
            secretback = secret;
            // Registers code-page encodings so they can be resolved by code page number.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);

            AGE.COORDINATES.AE_EPSG_CODE = EPSG_IN.ToString();
            // Counted before filtering, so EXPORT_Shown can tell "no fields at all" from "every
            // field removed by the allowed-area filter".
            qtLFieldsOri = LFields.Count;
            if (BlockNonRegisteredAreas)
                LFields = AllowOrBlockAreas.AllowedAreas(LFields);
            CS_Convertion.Reproject(LFields, EPSG_IN);

            // secret must be set before DefaultFormOptions, which initializes licensing with it.
            this.secret = secret;
            EPSG_PROJ = EPSG_IN;
            LFS_GEN = null;
            // Must be assigned before DefaultFormOptions, which sorts this list and builds the
            // tree from it. The parameter name hides the field here.
            this.LFields = LFields;
            DefaultFormOptions();

            // ckbMulti exists only after InitializeComponent has run inside DefaultFormOptions.
            ckbMulti.Enabled = true;
        }
        /// <summary>
        /// Featureset mode: only the generic shapefile brand is offered, the field tree stays empty
        /// and the dialog closes after one export.
        /// </summary>
        public EXPORT(String secret, Int32 EPSG_IN, List<Featureset> LFeaturesets, bool BlockNonRegisteredAreas = false)
        {
            secretback = secret;
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);

            if (BlockNonRegisteredAreas)
                LFeaturesets = AllowOrBlockAreas.AllowedAreas(LFeaturesets);
            CS_Convertion.Reproject(LFeaturesets, EPSG_IN);

            this.secret = secret;
            EPSG_PROJ = EPSG_IN;
            LFS_GEN = LFeaturesets;
            DefaultFormOptions(classification : false);

            ckbMulti.Enabled = false;
        }

        #region ======================== UPDATE ========================
        /// <summary>
        /// Set once Trimble boundaries or guidance lines have been read for the current export.
        /// </summary>
        Boolean _haveReadContents = false;
        /// <summary>
        /// The thread's culture before DefaultFormOptions set the invariant one; restored on close.
        /// </summary>
        System.Globalization.CultureInfo _previousCulture;
        #endregion
        /// <summary>
        /// Builds and fills the controls. classification false limits the brands to the generic
        /// shapefile.
        /// </summary>
        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            if (_previousCulture != null)
                System.Threading.Thread.CurrentThread.CurrentCulture = _previousCulture;
            base.OnFormClosed(e);
        }

        private void DefaultFormOptions(bool classification = true)
        {
            // Invariant culture keeps a decimal point in numbers formatted and parsed on this
            // thread, whatever the Windows locale, until the dialog closes.
            _previousCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
            InitializeComponent();
            #region ======================== UPDATE ========================
            // On screens up to 800 px high at 96 DPI, OK and Cancel move to the top row. The trees
            // move down by one button height plus 3 px.
            // CreateGraphics().DpiX gives the DPI that Control.DeviceDpi gives, also where DeviceDpi is missing (Mono).
            if (Screen.PrimaryScreen.Bounds.Height <= 800 && (int)CreateGraphics().DpiX == 96)
            {
                btnOK.Location = new Point(btnOK.Location.X, 5);
                btnCancel.Location = new Point(btnCancel.Location.X, 5);

                ckbMulti.Location = new Point(ckbMulti.Location.X, ckbMulti.Location.Y + btnOK.Size.Height + 3);
                treeBrands.Location = new Point(treeBrands.Location.X, treeBrands.Location.Y + btnOK.Size.Height + 3);

                btnOK.Anchor = AnchorStyles.Top | AnchorStyles.Left;
                btnCancel.Anchor = AnchorStyles.Top | AnchorStyles.Left;

                cbCoords.Location = new Point(cbCoords.Location.X, ckbSelectAll.Location.Y);
                ckbSelectAll.Location = new Point(ckbSelectAll.Location.X, tree.Location.Y + 7);
                cbSelect.Location = new Point(cbSelect.Location.X, tree.Location.Y);
                tree.Location = new Point(tree.Location.X, tree.Location.Y + 33);

                cbCoords.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            }
            #endregion

            Utils.BasePathCheck();
            AGK_Translation_Loader.I18n.LoadTranslations(@"C:\Teltano\AgroCAD\Interface\Languages");
            Utils.SetDataFolder();

            #region folder
            // The folder is shortened by TreatDisplayFolders, which may ask the user and read JD
            // profiles.
            this.txtFolder.Text = _selectedFolder = _lastFolder = TreatDisplayFolders(Utils.CheckLastUsedFolder(_lastFolder));
            #endregion

            Models.ADAPT.CheckAdaptPluginsPath();
            // Throws DirectoryNotFoundException when no JD setups folder exists, so the dialog
            // cannot be built without one.
            CheckSetupsPath();
            Text = "SynoRel - " + AGK_Translation_Loader.I18n.TXT("@GEI_EXP_title") + @"  |  V: " + ProductVersion;

            btnCancel.Text = AGK_Translation_Loader.I18n.TXT("@BT_SAIR");
            btnOK.Text = AGK_Translation_Loader.I18n.TXT("@BT_EXPORTAR");

            ckbSplitFolder.Text = AGK_Translation_Loader.I18n.TXT("@SplitFoldersByCFT");
            ckbSplitGroups.Text = AGK_Translation_Loader.I18n.TXT("@SplitGroupsInFiles");

            #region gbGeneric
            gbGeneric.Text = AGK_Translation_Loader.I18n.TXT("@GEI_gbGeneric");
            ckbSegmenta.Text = AGK_Translation_Loader.I18n.TXT("@Subdividir_Segmentos");
            #endregion

            ckbSplit.Text = AGK_Translation_Loader.I18n.TXT("@0294_$009");

            ckbSubtract.Text = AGK_Translation_Loader.I18n.TXT("@Subtrair_Limites_Internos");
            ckbAddInternals.Text = AGK_Translation_Loader.I18n.TXT("@Adicionar_Limites_Internos_Sobrepostos");

            #region gbRate
            gbRateSHP.Text = AGK_Translation_Loader.I18n.TXT("@RateSHP");
            lbRate.Text = AGK_Translation_Loader.I18n.TXT("@PP_EXP_VISUAL_lbRate");
            btnPP_Info.Text = AGK_Translation_Loader.I18n.TXT("@PP_EXO_VISUAL_btnInfo");
            #endregion

            #region gbCNH
            ckbSplitFolderByFarm.Text = AGK_Translation_Loader.I18n.TXT("@SplitFoldersByFarm");

            lbProduto.Text = AGK_Translation_Loader.I18n.TXT("@Adapt_PRODUTO") + ":";
            cbxProductType.Items.Add(AGK_Translation_Loader.I18n.TXT("@ProductSEED"));
            cbxProductType.Items.Add(AGK_Translation_Loader.I18n.TXT("@ProductSPRAY"));
            cbxProductType.Items.Add(AGK_Translation_Loader.I18n.TXT("@ProductSPREAD"));
            // Index 0 raises SelectedIndexChanged and sets Planter. The item order must match
            // cbxProductType_SelectedIndexChanged.
            cbxProductType.SelectedIndex = 0;
            #endregion

            #region gbJD
            gbJD_Perfil.Text = AGK_Translation_Loader.I18n.TXT("@JD_EXP_lbPerfil");
            ckbJD_Perfil.Text = AGK_Translation_Loader.I18n.TXT("@JD_EXP_ckbPerfil");
            #endregion

            #region gbTrimble
            ckbNewFieldPerAdaptiveGroup.Text = AGK_Translation_Loader.I18n.TXT("@NewFieldPerAdaptiveGroup");
            ckbAddFarmName.Text = AGK_Translation_Loader.I18n.TXT("@Trimble_EXP_ckbAddFarmName");
            ckbJobNames.Text = AGK_Translation_Loader.I18n.TXT("@Trimble_EXP_ckbJobNames");
            #endregion

            gbOrgs.Text = AGK_Translation_Loader.I18n.TXT("@OPC_gb1");
            btnLimpaLogin.Text = AGK_Translation_Loader.I18n.TXT("@TAP_btnLimpaLogin");

            treeBrands.ItemHeight = this.imageListBrands.ImageSize.Height + 2;
            treeBrands.Indent = 0;

            cbxSplit.Items.Add(AGK_Translation_Loader.I18n.TXT("@Adapt_CLIENTE"));
            cbxSplit.Items.Add(AGK_Translation_Loader.I18n.TXT("@Adapt_FAZENDA"));
            cbxSplit.Items.Add(AGK_Translation_Loader.I18n.TXT("@Adapt_TALHAO"));
            // Farm is the default split key. The item order must match the cases in btnOK_Click.
            cbxSplit.SelectedIndex = 1;

            #region gbSelect
            ckbSelectAll.Text = AGK_Translation_Loader.I18n.TXT("@SELECTALLNODES");
            // These labels must match those in PopulateTree, because SelectNodesbyType matches
            // node text by prefix.
            cbSelect.Items.Add(AGK_Translation_Loader.I18n.TXT("@BOUNDARIES"));
            cbSelect.Items.Add(AGK_Translation_Loader.I18n.TXT("@OBSTACLES"));
            cbSelect.Items.Add(AGK_Translation_Loader.I18n.TXT("@EXTHEADLANDS"));
            cbSelect.Items.Add(AGK_Translation_Loader.I18n.TXT("@INTHEADLANDS"));
            cbSelect.Items.Add(AGK_Translation_Loader.I18n.TXT("@ADAPTIVES"));
            cbSelect.Items.Add(AGK_Translation_Loader.I18n.TXT("@ABCURVES"));
            cbSelect.Items.Add(AGK_Translation_Loader.I18n.TXT("@ABLINES"));
            cbSelect.Items.Add(AGK_Translation_Loader.I18n.TXT("@FLAGS"));

            btnExpand.Visible = true;
            FormBorderStyle = FormBorderStyle.Sizable;

            splitContainer1.FixedPanel = FixedPanel.Panel2;
            splitContainer1.IsSplitterFixed = false;
            splitContainer1.SplitterDistance = form_SplitterDistance;
            splitContainer1.Panel1MinSize = form_Panel1MinSize;
            splitContainer1.Panel2MinSize = form_Panel2MinSize;
            // The advanced panel starts hidden, and ResizeForm(false) narrows the form by the
            // panel width to match.
            splitContainer1.Panel2Collapsed = true;
            splitContainer1.Panel2.AutoScroll = true;
            ResizeForm(false);

            // The option groups stay disabled until a brand is chosen.
            gbGeneric.Enabled =
            gbSHP.Enabled =
            gbRateSHP.Enabled =
            gbCNH.Enabled =
            gbJD.Enabled =
            gbOrgs.Enabled =
            gbTrimble.Enabled =
            false;

            #endregion
            // Sorting makes fields with the same names adjacent, so Nodes2FieldExport collects
            // their nodes into one Field.
            LFields = LFields.OrderBy(x => x.ClientName).ThenBy(x => x.FarmName).ThenBy(x => x.FieldName).ToList();

            PopolateBrands(classification);
            PopulateCS();
            PopulateTree();

            LiberaControles(false);
            Populate_cbxJD_Setup();
            LicenseProvider.Initialize(secret, Path.Combine(Utils.basePath, "DLLs"));
            Licensing.ValidateFeature("INTERFACES");

            // Releases any mapping on the current letter. Errors are ignored because it may not be
            // mapped.
            try { Subst.UnmapDrive(letra); } catch { }
        }
        double form_dpi_scale = 1;
        double form_WidthOri = 1248;
        Int32 form_difference = 486;
        Int32 form_SplitterDistance = 5000;
        Int32 form_Panel2MinSize = 405;
        Int32 form_Panel1MinSize = 300;
        /// <summary>
        /// Widens or narrows the form by the advanced panel width and shifts it by half that
        /// amount, so the form keeps its centre. The scale is taken once, from the first measured
        /// width against the 1248 design width. Example: a form 1872 wide gives scale 1.5 and a
        /// panel width of 729 instead of 486; expanding then moves the form 364 px left.
        /// </summary>
        void ResizeForm(Boolean Expand)
        {
            if (form_dpi_scale == 1)
            {
                form_dpi_scale = (Double)(Width) / form_WidthOri;
                form_difference = Convert.ToInt32(form_difference * form_dpi_scale);
            }
            if (form_dpi_scale != 1)
            {
                // The minimum panel sizes are scaled by the same factor.
                splitContainer1.SplitterDistance = form_SplitterDistance;
                splitContainer1.Panel1MinSize = Convert.ToInt32(form_Panel1MinSize * form_dpi_scale);
                splitContainer1.Panel2MinSize = Convert.ToInt32(form_Panel2MinSize * form_dpi_scale);
            }
            Size size = new Size(Width, Height);
            if (Expand)
            {
                size.Width = size.Width + form_difference;
                Location = new Point(Location.X - (form_difference / 2), Location.Y);
            }
            else
            {
                size.Width = size.Width - form_difference;
                Location = new Point(Location.X + (form_difference / 2), Location.Y);
            }
            Size = size;
        }

        /// <summary>
        /// Running from an Autodesk or AutoCAD folder selects the CAD setup paths. If the CAD
        /// setups folder is missing, the standalone paths are used instead.
        /// </summary>
        internal void CheckSetupsPath()
        {
            String MyPath = Path.GetDirectoryName(Application.ExecutablePath);
            if (MyPath.Contains("Autodesk") || MyPath.Contains("AutoCAD"))
            { // AGE-CAD
                _pathJDSetups = Path.Combine(Utils.basePathAgroCAD, @"JDPlugin\Setups");
                _pathJDDefaultSetup = Path.Combine(Utils.basePathAgroCAD, @"ADAPT\Setup\GS3_2630");
                if (!Directory.Exists(_pathJDSetups))
                { // Fallback para AGE
                    _pathJDSetups = Path.Combine(Utils.basePath, @"CONFIG\John Deere\Setups");
                    _pathJDDefaultSetup = Path.Combine(Utils.basePath, @"CONFIG\John Deere\Default\GS3_2630");
                }
            }
            else
            { // AGE
                _pathJDSetups = Path.Combine(Utils.basePath, @"CONFIG\John Deere\Setups");
                _pathJDDefaultSetup = Path.Combine(Utils.basePath, @"CONFIG\John Deere\Default\GS3_2630");
            }
            if (!Directory.Exists(_pathJDSetups))
                throw new DirectoryNotFoundException(_pathJDSetups);
        }

        /// <summary>
        /// Node names must equal Brands.Name members, because Enum.Parse reads them; the icon index
        /// comes from Brands.Icons.
        /// </summary>
        private void PopolateBrands(bool classification = true)
        {
            List<TreeNode> LnewTest = new List<TreeNode>();
            if (classification)
            {
                treeBrands.Nodes.Add("AGCO", "AGCO", (Int32)Brands.Icons.AGCO);
                treeBrands.Nodes.Add("AGRES", "Agres", (Int32)Brands.Icons.AGRES);
                treeBrands.Nodes.Add("CNH", "CNH Industrial", (Int32)Brands.Icons.CNH);
                treeBrands.Nodes.Add("CNH_AFS", "CNH (AFS Connect)", (Int32)Brands.Icons.CNH_AFS);
                treeBrands.Nodes.Add("DJI", "DJI", (Int32)Brands.Icons.DJI);
                treeBrands.Nodes.Add("FENDT", "Fendt", (Int32)Brands.Icons.FENDT);
                treeBrands.Nodes.Add("FJDYNAMICS", "FJDynamics", (Int32)Brands.Icons.FJDYNAMICS);
                treeBrands.Nodes.Add("GEOJSON", "GeoJSON", (Int32)Brands.Icons.GEOJSON);
                treeBrands.Nodes.Add("HEXAGON", "Hexagon", (Int32)Brands.Icons.HEXAGON);
                treeBrands.Nodes.Add("ISOXML", "Isoxml", (Int32)Brands.Icons.ISOXML);
                treeBrands.Nodes.Add("JACTO", "Jacto", (Int32)Brands.Icons.JACTO);
                treeBrands.Nodes.Add("JOHN_DEERE", "John Deere", (Int32)Brands.Icons.JOHN_DEERE);
                treeBrands.Nodes.Add("JD_OPSCENTER", "JD (Ops. Center)", (Int32)Brands.Icons.JD_OPSCENTER);
                treeBrands.Nodes.Add("MASSEY", "Massey Ferguson", (Int32)Brands.Icons.MASSEY);
                treeBrands.Nodes.Add("PLA", "PLA", (Int32)Brands.Icons.PLA);
                treeBrands.Nodes.Add("PRECISION_PLANTING", "Precision Planting", (Int32)Brands.Icons.PRECISION_PLANTING);
                treeBrands.Nodes.Add("RAVEN", "Raven", (Int32)Brands.Icons.RAVEN);
                treeBrands.Nodes.Add("SHP", "Shapefile " + AGK_Translation_Loader.I18n.TXT("@Generic"), (Int32)Brands.Icons.SHP);
                treeBrands.Nodes.Add("STARA", "Stara", (Int32)Brands.Icons.STARA);
                treeBrands.Nodes.Add("TOPCON", "Topcon", (Int32)Brands.Icons.TOPCON);
                treeBrands.Nodes.Add("TOPCON_TAP_API", "Topcon (TAP)", (Int32)Brands.Icons.TOPCON_TAP_API);
                treeBrands.Nodes.Add("TRIMBLE", "Trimble", (Int32)Brands.Icons.TRIMBLE);
                treeBrands.Nodes.Add("TRIMBLE_AG", "Trimble (TAS)", (Int32)Brands.Icons.TRIMBLE);
                treeBrands.Nodes.Add("VALTRA", "Valtra", (Int32)Brands.Icons.VALTRA);
            }
            else
                treeBrands.Nodes.Add("SHP", "Shapefile Genérico", (Int32)Brands.Icons.SHP);

            // Nodes placed in LnewTest get a [NEW] tag and highlight colours; the list is empty
            // here.
            foreach (TreeNode item in LnewTest)
            {
                item.Text = item.Text + " [NEW]";
                item.ForeColor = Color.Red;
                item.BackColor = Color.LightYellow;
            }

        }

        /// <summary>
        /// Update repaints immediately, so the text shows while the UI thread is busy.
        /// </summary>
        internal void UpdateStatusBar(String text)
        {
            lbStatus.Text = text;
            statusStrip.Update();
        }
        /// <summary>
        /// Enables the option groups that apply to _selectedBrand. With updateAdvanced, the shared
        /// options are reset first; without it, the user's current choices stay. The panels follow
        /// _selectedBrand only, even when several brands are checked.
        /// </summary>
        private void LiberaControles(Boolean updateAdvanced = true)
        {
            if (updateAdvanced)
            {
                btnFolder.Enabled = true;
                cbCoords.Enabled = false;
                gbGeneric.Enabled = false;
                // Restores the segment choice saved by ckbSegmenta_CheckedChanged, which GEOJSON
                // may have switched off.
                ckbSegmenta.Checked = backSegmenta;
                ckbSplit.Enabled = true;
                gbSHP.Enabled = false;
                ckbSplitFolder.Checked =
                ckbSubtract.Checked =
                gbCNH.Enabled =
                gbJD.Enabled =
                gbTrimble.Enabled = false;
                btnPP_Info.BackColor = SystemColors.Control;
                gbRateSHP.Enabled = false;
                cbxOrgs.Enabled = false;
                btnLimpaLogin.Enabled = false;
            }

            // Single mode uses the selected brand node. Multi mode, or no selection, uses the
            // checked nodes, and FindCheckedNodes unchecks cloud brands on the way.
            List<TreeNode> LNodes = new List<TreeNode>();
            if (!ckbMulti.Checked && treeBrands.SelectedNode != null)
                LNodes.Add(treeBrands.SelectedNode);
            else
                FindCheckedNodes(LNodes, treeBrands.Nodes, true);

            if (LNodes.Count > 0)
            {
                lbStatus.Text = AGK_Translation_Loader.I18n.TXT("@GEI_EXP_ExportFolder");
                switch (_selectedBrand)
                {
                    case Brands.Name.AGCO:
                        gbGeneric.Enabled = true;
                        ckbSegmenta.Enabled = false;
                        gbSHP.Enabled = true;
                        gbRateSHP.Enabled = false;
                        btnPP_Info.Enabled = false;
                        // The rate and the extra internal boundaries only apply to subtracted
                        // boundaries, so both follow ckbSubtract. The other shapefile brands below
                        // use the same pattern.
                        gbRateSHP.Enabled = ckbSubtract.Checked;
                        ckbAddInternals.Enabled = ckbSubtract.Checked;
                        break;
                    case Brands.Name.AGRES:
                        gbGeneric.Enabled = true;
                        ckbSegmenta.Enabled = false;
                        break;
                    case Brands.Name.CNH:
                        gbGeneric.Enabled = true;
                        ckbSegmenta.Enabled = true;
                        gbCNH.Enabled = true;
                        break;
                    case Brands.Name.CNH_AFS:
                        btnFolder.Enabled = false;
                        gbGeneric.Enabled = true;
                        ckbSegmenta.Enabled = true;
                        break;
                    case Brands.Name.DJI:
                        gbGeneric.Enabled = true;
                        ckbSegmenta.Enabled = false;
                        break;
                    case Brands.Name.FENDT:
                    case Brands.Name.MASSEY:
                    case Brands.Name.VALTRA:
                        gbGeneric.Enabled = true;
                        ckbSegmenta.Enabled = false;
                        break;
                    case Brands.Name.FJDYNAMICS:
                        gbGeneric.Enabled = true;
                        ckbSegmenta.Enabled = false;
                        gbSHP.Enabled = true;
                        gbRateSHP.Enabled = false;
                        btnPP_Info.Enabled = false;
                        gbRateSHP.Enabled = ckbSubtract.Checked;
                        ckbAddInternals.Enabled = ckbSubtract.Checked;
                        // FJDynamics always splits groups and never subtracts, and its rate is
                        // switched off too.
                        ckbSplitGroups.Checked = true;
                        ckbSubtract.Enabled = false;
                        ckbRate.Checked = false;
                        break;
                    case Brands.Name.GEOJSON:
                        gbGeneric.Enabled = true;
                        // GEOJSON forces segmentation off. ckbSegmenta_CheckedChanged does not
                        // store this change, so the earlier choice returns on the next reset.
                        ckbSegmenta.Checked = false;
                        break;
                    case Brands.Name.HEXAGON:
                        gbGeneric.Enabled = true;
                        ckbSegmenta.Enabled = false;
                        gbSHP.Enabled = true;
                        gbRateSHP.Enabled = false;
                        btnPP_Info.Enabled = false;
                        gbRateSHP.Enabled = ckbSubtract.Checked;
                        ckbAddInternals.Enabled = ckbSubtract.Checked;
                        break;
                    case Brands.Name.ISOXML:
                        gbGeneric.Enabled = true;
                        ckbSegmenta.Enabled = false;
                        break;
                    case Brands.Name.JACTO:
                        gbGeneric.Enabled = true;
                        ckbSegmenta.Enabled = false;
                        break;
                    case Brands.Name.JOHN_DEERE:
                        gbGeneric.Enabled = true;
                        ckbSegmenta.Enabled = true;
                        gbJD.Enabled = true;
                        // At least one display format must be chosen; Gen 4 / GreenStar 3 is the
                        // fallback.
                        if (!ckbJD_1800.Checked & !ckbJD_2600.Checked & !ckbJD_CC.Checked & !ckbJD_Gen4_GS3.Checked)
                            ckbJD_Gen4_GS3.Checked = true;
                        break;
                    case Brands.Name.JD_OPSCENTER:
                        btnFolder.Enabled = false;
                        gbGeneric.Enabled = true;
                        ckbSegmenta.Enabled = true;
                        ckbSplit.Enabled = false;
                        // Ops Center exports to a temporary folder, so OK is enabled without a
                        // target folder.
                        btnOK.Enabled = true;
                        break;
                    case Brands.Name.LAUNCH_PAD:
                        btnFolder.Enabled = false;
                        gbGeneric.Enabled = true;
                        ckbSegmenta.Enabled = false;
                        break;
                    case Brands.Name.PLA:
                        gbGeneric.Enabled = true;
                        ckbSegmenta.Enabled = false;
                        gbSHP.Enabled = true;
                        gbRateSHP.Enabled = false;
                        btnPP_Info.Enabled = false;
                        gbRateSHP.Enabled = ckbSubtract.Checked;
                        ckbAddInternals.Enabled = ckbSubtract.Checked;
                        break;
                    case Brands.Name.PRECISION_PLANTING:
                        gbGeneric.Enabled = true;
                        ckbSegmenta.Enabled = false;
                        // Precision Planting takes a rate without subtraction, and the info button
                        // is highlighted.
                        gbRateSHP.Enabled = true;
                        btnPP_Info.Enabled = true;
                        btnPP_Info.BackColor = Color.Gold;
                        break;
                    case Brands.Name.RAVEN:
                        gbGeneric.Enabled = true;
                        ckbSegmenta.Enabled = false;
                        break;
                    case Brands.Name.SHP:
                        cbCoords.Enabled = true;
                        // In featureset mode the generic split options do not apply.
                        if (LFS_GEN == null)
                        {
                            gbGeneric.Enabled = true;
                            ckbSplitFolder.Enabled = true;
                            ckbSplitGroups.Enabled = true;
                        }
                        else
                        {
                            gbGeneric.Enabled = false;
                            ckbSplitFolder.Enabled = false;
                            ckbSplitGroups.Enabled = false;
                        }
                        ckbSegmenta.Enabled = false;
                        gbSHP.Enabled = true;
                        gbRateSHP.Enabled = false;
                        btnPP_Info.Enabled = false;
                        gbRateSHP.Enabled = ckbSubtract.Checked;
                        ckbAddInternals.Enabled = ckbSubtract.Checked;
                        break;
                    case Brands.Name.SOLINFTEC:
                        gbGeneric.Enabled = true;
                        ckbSegmenta.Enabled = false;
                        break;
                    case Brands.Name.STARA:
                        gbGeneric.Enabled = true;
                        ckbSegmenta.Enabled = false;
                        gbSHP.Enabled = true;
                        ckbSplitFolder.Enabled = false;
                        gbRateSHP.Enabled = false;
                        btnPP_Info.Enabled = false;
                        gbRateSHP.Enabled = ckbSubtract.Checked;
                        ckbAddInternals.Enabled = ckbSubtract.Checked;
                        break;
                    case Brands.Name.TOPCON:
                        gbGeneric.Enabled = true;
                        ckbSegmenta.Enabled = false;
                        gbSHP.Enabled = true;
                        gbRateSHP.Enabled = false;
                        btnPP_Info.Enabled = false;
                        gbRateSHP.Enabled = ckbSubtract.Checked;
                        ckbAddInternals.Enabled = ckbSubtract.Checked;
                        break;
                    case Brands.Name.TOPCON_TAP:
                        gbGeneric.Enabled = false;
                        gbSHP.Enabled = false;
                        IMPORT_EXPORT tap = new IMPORT_EXPORT();
                        // Opens a separate modal dialog while this method is running.
                        tap.ShowDialog();
                        break;
                    case Brands.Name.TOPCON_TAP_API:
                        btnFolder.Enabled = false;
                        gbGeneric.Enabled = false;
                        TAP _tap = new TAP(4326);
                        if (ApiCredentials.Credencial_Ler() != null)
                            btnLimpaLogin.Enabled = true;
                        // ConnectTAP enables OK only after a successful login.
                        ConnectTAP();
                        break;
                    case Brands.Name.TRIMBLE:
                        gbGeneric.Enabled = true;
                        ckbSegmenta.Enabled = true;
                        gbSHP.Enabled = true;
                        ckbSplitFolder.Enabled = false;
                        ckbSplitGroups.Enabled = false;
                        gbRateSHP.Enabled = false;
                        btnPP_Info.Enabled = false;
                        gbRateSHP.Enabled = ckbSubtract.Checked;
                        ckbAddInternals.Enabled = ckbSubtract.Checked;

                        gbTrimble.Enabled = true;
                        break;
                    case Brands.Name.TRIMBLE_AG:
                        btnFolder.Enabled = false;
                        gbGeneric.Enabled = true;
                        ckbSegmenta.Enabled = true;
                        ckbSplit.Enabled = false;

                        cbxOrgs.Enabled = true;
                        // Connecting also fills the organization list; OK is enabled there once
                        // organizations arrive.
                        ConnectTrimbleAg();
                        break;
                }
                // OK needs a target folder. JD_OPSCENTER and the connected cloud brands enable it
                // on their own above.
                if (string.IsNullOrEmpty(txtFolder.Text))
                {
                    if (_selectedBrand == Brands.Name.JD_OPSCENTER)
                        lbStatus.Text = AGK_Translation_Loader.I18n.TXT("@Clique") + " " + AGK_Translation_Loader.I18n.TXT("@Em") + " '" + btnOK.Text + "' " + AGK_Translation_Loader.I18n.TXT("@GEI_EXP_ToExport");
                }
                else
                {
                    if (splitContainer1.Panel2Collapsed)
                        lbStatus.Text = AGK_Translation_Loader.I18n.TXT("@Clique") + " '" + btnOK.Text + "' " + AGK_Translation_Loader.I18n.TXT("@GEI_EXP_ToExport") + " " + AGK_Translation_Loader.I18n.TXT("Ou") + " " + AGK_Translation_Loader.I18n.TXT("Em") + " '" + btnExpand.Text + "' " + AGK_Translation_Loader.I18n.TXT("@GEI_EXP_ToAdvanced");
                    else
                        lbStatus.Text = AGK_Translation_Loader.I18n.TXT("@Clique") + " " + AGK_Translation_Loader.I18n.TXT("@Em") + " '" + btnOK.Text + "' " + AGK_Translation_Loader.I18n.TXT("@GEI_EXP_ToExport");
                    btnOK.Enabled = true;
                }
            }
            else
            {
                btnFolder.Enabled = false;
                btnOK.Enabled = false;
                lbStatus.Text = AGK_Translation_Loader.I18n.TXT("@GEI_lbStatus_SelFabricante");
            }
        }
        private void PopulateCS()
        {
            if (File.Exists(Utils._csFile))
            {
                string[] cs = File.ReadAllLines(Utils._csFile, Encoding.Default);
                cbCoords.Items.AddRange(cs);
                // Selects the entry whose line starts with "4326;". FindIndex returns -1 when
                // there is none, which leaves no selection.
                cbCoords.SelectedIndex = FindLLIndex(cs.ToList());
            }
        }
        private Int32 FindLLIndex(List<string> csList)
        {
            return csList.FindIndex(x => x.StartsWith("4326;"));
        }

        #region MULTIEXPORT & EVENTS
        /// <summary>
        /// Cloud and API brands cannot take part in a multi-export, so any such node that gets
        /// checked is unchecked again. Setting Checked raises AfterCheck once more, which calls
        /// this method with an unchecked node and stops. Node names must be members of Brands.Name,
        /// or Enum.Parse throws.
        /// </summary>
        private void UncheckCloudFormatNode(TreeNode node)
        {
            if (node.Checked && !string.IsNullOrEmpty(node.Name))
            {
                var brand = Enum.Parse(typeof(Brands.Name), node.Name);
                switch (brand)
                {
                    // NULL
                    case Brands.Name.None:
                    // JD_OPSCENTER
                    case Brands.Name.JD_OPSCENTER:
                    // TAP
                    case Brands.Name.TOPCON_TAP:
                    case Brands.Name.TOPCON_TAP_API:
                    // TrimbleAG
                    case Brands.Name.TRIMBLE_AG:
                        node.Checked = false;
                        break;
                }
            }
        }
        private void treeBrands_AfterCheck(object sender, TreeViewEventArgs e)
        {
            UncheckCloudFormatNode(e.Node);

            // Only the first brand checked while _selectedBrand is None becomes the selected
            // brand. Later checks keep it, so the option panel shows that brand's settings.
            // Unchecking a node also sets it when _selectedBrand is None.
            switch (_selectedBrand)
            {
                case Brands.Name.None:
                    var brand = Enum.Parse(typeof(Brands.Name), e.Node.Name);
                    _selectedBrand = (Brands.Name)brand;
                    _currentOrgSelected = -2;
                    break;
                default:
                    break;
            }
            LiberaControles(false);
        }
        private void treeBrands_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // An Unknown action means the selection came from code, not from the user, and must
            // not reset the brand or the options.
            if (e.Action == TreeViewAction.Unknown)
                return;

            treeBrands.SelectedImageIndex = e.Node.ImageIndex;
            var brand = Enum.Parse(typeof(Brands.Name), e.Node.Name);
            _selectedBrand = (Brands.Name)brand;
            _currentOrgSelected = -2;

            // true resets the shared options to their defaults for the newly selected brand.
            LiberaControles(true);
        }
        private void btnExpand_Click(object sender, EventArgs e)
        {
            ExpandCollapsePanel();
            LiberaControles(false);
        }
        /// <summary>
        /// In both directions the form width changes while Panel2 is collapsed.
        /// </summary>
        private void ExpandCollapsePanel()
        {
            if (splitContainer1.Panel2Collapsed == true)
            {
                ResizeForm(true);
                splitContainer1.Panel2Collapsed = false;
                btnExpand.Text = "<<";
            }
            else
            {
                splitContainer1.Panel2Collapsed = true;
                ResizeForm(false);
                btnExpand.Text = ">>";
            }
        }
        /// <summary>
        /// Acts only when the state actually changes, so repeated calls never resize the form
        /// twice.
        /// </summary>
        private void ExpandCollapsePanel(Boolean Expand)
        {
            if (Expand)
            {
                if (splitContainer1.Panel2Collapsed == true)
                {
                    ResizeForm(true);
                    splitContainer1.Panel2Collapsed = false;
                    btnExpand.Text = "<<";
                }
            }
            else
            {
                if (splitContainer1.Panel2Collapsed == false)
                {
                    splitContainer1.Panel2Collapsed = true;
                    ResizeForm(false);
                    btnExpand.Text = ">>";
                }
            }
        }
        #region TREE
        private void PopulateTree()
        {
            tree.BeginUpdate();
            LFields = LFields.MergeRepeatedFields();
            foreach (Field field in LFields)
            {
                // The node text joins the names only for display. Tag keeps them as [client, farm,
                // field], which Nodes2FieldExport reads by index.
                String text = field.ClientName + "  |  " + field.FarmName + "  |  " + field.FieldName;
                TreeNode fieldNode = tree.Nodes.Add(text);
                fieldNode.ForeColor = Color.Red;
                fieldNode.BackColor = Color.Yellow;
                fieldNode.Tag = new List<String>()
                {
                    field.ClientName,
                    field.FarmName,
                    field.FieldName
                };

                // Boundaries of type Boundary are listed as boundaries; every other type is listed
                // under obstacles.
                List<IGrouping<Boundary.BoundaryType, Boundary>> nodes = field.Boundaries.GroupBy(x => x.Type).ToList();
                foreach (IGrouping<Boundary.BoundaryType, Boundary> item in nodes)
                {
                    if (item.Key == Boundary.BoundaryType.Boundary)
                    {
                        TreeNode Node = fieldNode.Nodes.Add(AGK_Translation_Loader.I18n.TXT("@BOUNDARIES") + "   (" + item.Count().ToString() + ")");
                        Node.Tag = item.ToList();
                    }
                    else
                    {
                        TreeNode Node = fieldNode.Nodes.Add(AGK_Translation_Loader.I18n.TXT("@OBSTACLES") + "   (" + item.Count().ToString() + ")");
                        Node.Tag = item.ToList();
                    }
                }
                // Headlands use the same split: type Boundary is listed as external, any other
                // type as internal.
                List<IGrouping<Boundary.BoundaryType, Headland>> nodes2 = field.Headlands.GroupBy(x => x.Type).ToList();
                foreach (IGrouping<Boundary.BoundaryType, Headland> item in nodes2)
                {
                    if (item.Key == Boundary.BoundaryType.Boundary)
                    {
                        TreeNode Node = fieldNode.Nodes.Add(AGK_Translation_Loader.I18n.TXT("@EXTHEADLANDS") + "   (" + item.Count().ToString() + ")");
                        Node.Tag = item.ToList();
                    }
                    else
                    {
                        TreeNode Node = fieldNode.Nodes.Add(AGK_Translation_Loader.I18n.TXT("@INTHEADLANDS") + "   (" + item.Count().ToString() + ")");
                        Node.Tag = item.ToList();
                    }
                }
                if (field.Adaptives.Count > 0)
                {
                    TreeNode Node = fieldNode.Nodes.Add(AGK_Translation_Loader.I18n.TXT("@ADAPTIVES") + "   (" + field.Adaptives.Count.ToString() + ")");
                    List<IGrouping<String, AdaptiveCurve>> nodes3 = field.Adaptives.GroupBy(x => x.Group).OrderBy(x => x.Key).ToList();
                    foreach (IGrouping<String, AdaptiveCurve> subGroup in nodes3.ToList())
                    {
                        // Curves are deduplicated by name for display only; each distinct name in
                        // a group gets its own node.
                        List<AdaptiveCurve> LCurvesUnique = subGroup.GroupBy(x => x.Name).Select(x => x.First()).ToList();
                        foreach (AdaptiveCurve adapt in LCurvesUnique)
                        {
                            // When a group has more than one distinct name, the entry with the
                            // default curve label is hidden. For example, a group with "A" and the
                            // default label shows only "A". The compare ignores case.
                            if ((LCurvesUnique.Count > 1) && (adapt.Name?.ToUpperInvariant() == AGK_Translation_Loader.I18n.TXT("@JD_EXP_CURVA").ToUpperInvariant()))
                                continue;

                            String name = !String.IsNullOrEmpty(adapt.Name)
                                ? adapt.Name
                                : AGK_Translation_Loader.I18n.TXT("@JD_EXP_CURVA");
                            // The count and the Tag belong to the whole group. A group of 5 curves
                            // named "A" and "B" shows "A (5)" and "B (5)", and each node is tagged
                            // with all 5 curves.
                            TreeNode Node2 = Node.Nodes.Add(name + "   (" + subGroup.Count().ToString() + ")");
                            Node2.Tag = subGroup.ToList();
                            // The adaptives node keeps a null Tag, so Nodes2FieldExport skips it
                            // and takes the curves from the child nodes.
                            Node.Tag = null;
                        }
                    }
                }
                if (field.ABCurves.Count > 0)
                {
                    TreeNode Node = fieldNode.Nodes.Add(AGK_Translation_Loader.I18n.TXT("@ABCURVES") + "   (" + field.ABCurves.Count.ToString() + ")");
                    Node.Tag = field.ABCurves;
                }
                if (field.ABLines.Count > 0)
                {
                    TreeNode Node = fieldNode.Nodes.Add(AGK_Translation_Loader.I18n.TXT("@ABLINES") + "   (" + field.ABLines.Count.ToString() + ")");
                    Node.Tag = field.ABLines;
                }
                if (field.Flags.Count > 0)
                {
                    TreeNode Node = fieldNode.Nodes.Add(AGK_Translation_Loader.I18n.TXT("@FLAGS") + "   (" + field.Flags.Count.ToString() + ")");
                    Node.Tag = field.Flags;
                }
            }

            ExpandCollapseAll(tree, true);
            tree.EndUpdate();
            tree.TabStop = false;
            // ckbSelectAll starts unchecked in the designer, so this raises CheckedChanged and
            // checks every node. The dialog therefore opens with everything selected.
            ckbSelectAll.Checked = true;
        }
        /// <summary>
        /// Runs for user clicks and for programmatic changes alike, since e.Action is not checked.
        /// Setting Checked on a child raises AfterCheck for that child too, so the cascade reaches
        /// every level. Blue marks a checked item and black an unchecked one. Unchecking a child
        /// never changes its parent.
        /// </summary>
        private void tree_AfterCheck(object sender, TreeViewEventArgs e)
        {
            switch (e.Node.Level)
            {
                case 0:
                    foreach (TreeNode child in e.Node.Nodes)
                    {
                        if (child.Nodes.Count > 0)
                        {
                            child.Checked = e.Node.Checked;
                            foreach (TreeNode grandchild in child.Nodes)
                            {
                                grandchild.Checked = e.Node.Checked;
                                if (e.Node.Checked)
                                    grandchild.ForeColor = Color.Blue;
                                else
                                    grandchild.ForeColor = Color.Black;
                            }
                        }
                        else
                        {
                            child.Checked = e.Node.Checked;
                            if (e.Node.Checked)
                                child.ForeColor = Color.Blue;
                            else
                                child.ForeColor = Color.Black;
                        }
                    }
                    break;
                case 1:
                    if (e.Node.Nodes.Count > 0)
                    {
                        foreach (TreeNode child in e.Node.Nodes)
                        {
                            child.Checked = e.Node.Checked;
                            if (e.Node.Checked)
                                child.ForeColor = Color.Blue;
                            else
                                child.ForeColor = Color.Black;
                        }
                    }
                    else
                    {
                        if (e.Node.Checked)
                            e.Node.ForeColor = Color.Blue;
                        else
                            e.Node.ForeColor = Color.Black;
                    }
                    break;
                case 2:
                    if (e.Node.Checked)
                        e.Node.ForeColor = Color.Blue;
                    else
                        e.Node.ForeColor = Color.Black;
                    break;
            }
        }
        void ExpandCollapseAll(TreeView treeView, Boolean check)
        {
            if (check)
                treeView.ExpandAll();
            else
                treeView.CollapseAll();

            if (treeView.Nodes.Count > 0)
                treeView.Nodes[0].EnsureVisible();
        }
        void CheckAllNodes(TreeNodeCollection nodes)
        {
            foreach (TreeNode node in nodes)
            {
                node.Checked = true;
                CheckChildren(node, true);
            }

        }
        void UncheckAllNodes(TreeNodeCollection nodes)
        {
            foreach (TreeNode node in nodes)
            {
                node.Checked = false;
                CheckChildren(node, false);
            }
        }
        /// <summary>
        /// Children are set before their parent, and each change raises tree_AfterCheck.
        /// </summary>
        void CheckChildren(TreeNode rootNode, bool isChecked)
        {
            foreach (TreeNode node in rootNode.Nodes)
            {
                CheckChildren(node, isChecked);
                node.Checked = isChecked;
            }
        }
        /// <summary>
        /// Pre-order walk: a node is added before its children, and children are visited even when
        /// their parent is unchecked. For brands, cloud nodes are unchecked before the test, so
        /// they are never returned. The brands flag only applies at the top level.
        /// </summary>
        void FindCheckedNodes(List<TreeNode> checked_nodes, TreeNodeCollection nodes, bool brands = false)
        {
            foreach (TreeNode node in nodes)
            {
                if (brands)
                {
                    if (node.Checked)
                    {
                        UncheckCloudFormatNode(node);
                    }
                }
                if (node.Checked)
                    checked_nodes.Add(node);
                FindCheckedNodes(checked_nodes, node.Nodes, false);
            }
        }
        #endregion
        // TAP
        private void btnLimpaLogin_Click(object sender, EventArgs e)
        {
            switch (_selectedBrand)
            {
                case Brands.Name.TOPCON_TAP_API:
                    // Forgets the session and the stored credentials, so the next connect asks for
                    // a login again. Does nothing if this dialog has no TAP instance.
                    if (_tap != null)
                    {
                        TAP._apiClient = null;
                        TAP._apiClientAuth = null;
                        ApiCredentials.apiClient = null;
                        _tap._LClients?.Clear();
                        _tap = null;
                        ApiCredentials.Credencial_Limpar();
                        btnLimpaLogin.Enabled = false;
                    }
                    break;
            }
        }
        // TrimbleAG
        private void btnAuthOrgs_Click(object sender, EventArgs e)
        {
            switch (_selectedBrand)
            {
                case Brands.Name.TRIMBLE_AG:
                    Models.TRIMBLE_AG.AuthorizeOrgs();
                    break;
            }
        }
        private void cbxOrgs_SelectedIndexChanged(object sender, EventArgs e)
        {
            switch (_selectedBrand)
            {
                case Brands.Name.TRIMBLE_AG:
                    _currentOrgSelected = cbxOrgs.SelectedIndex;
                    // Relies on the combo holding the organizations in _LOrgs order.
                    _trimbleAg.orgId = _trimbleAg._LOrgs[_currentOrgSelected].Id;
                    break;
            }
        }

        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Escape without modifiers closes the dialog as Cancel with RETURN 0, the same result
            // as the Cancel button.
            if (ModifierKeys == Keys.None && keyData == Keys.Escape)
            {
                _importRet = new IMPORT_RET { RETURN = 0 };
                DialogResult = DialogResult.Cancel;
                Close();
            }
            return base.ProcessDialogKey(keyData);
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // The button's DialogResult closes the form; this handler only sets the return value.
            _importRet = new IMPORT_RET { RETURN = 0 };
        }
        /// <summary>
        /// Exports the checked field items once per brand, and every brand gets the same newLFields
        /// list. LReturn and LBrands stay parallel, with one entry per brand.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            List<bool> LReturn = new List<bool>();
            List<string> LBrands = new List<string>();
            _error = new Exception();
            List<TreeNode> nodes = new List<TreeNode>();
            FindCheckedNodes(nodes, tree.Nodes);
            List<Field> newLFields = Nodes2FieldExport(nodes);
            List<TreeNode> LNodesBrand = new List<TreeNode>();
            if (!ckbMulti.Checked)
                LNodesBrand.Add(treeBrands.SelectedNode);
            else
                FindCheckedNodes(LNodesBrand, treeBrands.Nodes, true);

            // Mapping happens once for all brands. The drive stays mapped until the dialog closes
            // or a TRIMBLE_AG export ends.
            MapDriveIfNeeded(_selectedFolder);
            lbStatus.Text = AGK_Translation_Loader.I18n.TXT("@Exporting") + @"...";
            statusStrip.Refresh();

            #region MULTIEXPORTTTT

            for (Int32 i = 0; i < LNodesBrand.Count; i++)
            {
                var brand = Enum.Parse(typeof(Brands.Name), LNodesBrand[i].Name);
                // DoExport and ExportJD read _selectedBrand, so it is switched per brand. After
                // the loop it holds the last brand.
                _selectedBrand = (Brands.Name)brand;
                _currentOrgSelected = -2;
                LBrands.Add(_selectedBrand.ToString());

                #region export division of farm by selected column
                // ckbSplit is disabled for the cloud brands, so they always take the full list.
                if (ckbSplit.Enabled && ckbSplit.Checked)
                {
                    List<Boolean> LReturnFarms = new List<Boolean>();
                    String ori = _mappedFolder;
                    List<IGrouping<String, Field>> LFields = new List<IGrouping<String, Field>>();
                    // Index 0 splits by client, 1 by farm and 2 by field. Any other index yields
                    // no groups.
                    switch (cbxSplit.SelectedIndex)
                    {
                        case 0:
                            LFields = newLFields.GroupBy(x => x.ClientName).ToList();
                            break;
                        case 1:
                            LFields = newLFields.GroupBy(x => x.FarmName).ToList();
                            break;
                        case 2:
                            LFields = newLFields.GroupBy(x => x.FieldName).ToList();
                            break;
                        default:
                            break;
                    }
                    foreach (IGrouping<String, Field> ListFieldByFarm in LFields)
                    {
                        List<Field> LNewFieldsByFarm = ListFieldByFarm.ToList();
                        // Each group writes into a subfolder named after its key. _mappedFolder is
                        // restored afterwards because DoExport reads it. Example: key "Farm A"
                        // under "D:\Out" gives "D:\Out\Farm A".
                        _mappedFolder = Path.Combine(_mappedFolder, IO.RemoveInvalidFilenameChars(ListFieldByFarm.Key));
                        LReturnFarms.Add(DoExport(LNewFieldsByFarm));
                        _mappedFolder = ori;
                    }
                    // One failed group marks the whole brand as failed.
                    if (LReturnFarms.Any(x => x == false))
                    {
                        LReturn.Add(false);
                    }
                    else
                    {
                        LReturn.Add(true);
                        // Successful brands are unchecked, so a second click only repeats the
                        // failed ones.
                        treeBrands.Nodes[_selectedBrand.ToString()].Checked = false;
                    }
                }
                #endregion

                #region export full list 
                else
                {
                    Boolean ret = DoExport(newLFields);
                    LReturn.Add(ret);
                    if (ret)
                        treeBrands.Nodes[_selectedBrand.ToString()].Checked = false;
                }
                #endregion
            }
            #endregion


            Boolean _okSomething = false;
            Int32 _qtOK = 0;
            String _okBrands = String.Empty;
            for (Int32 i = 0; i < LReturn.Count; i++)
            {
                Boolean retl = LReturn[i];
                if (retl)
                {
                    _okSomething = true;
                    _qtOK++;
                    _okBrands += LBrands[i] + ": " + AGK_Translation_Loader.I18n.TXT("@JD_EXP_EXPORTACAO_OK") + "\n";
                }
                else
                    _okBrands += LBrands[i] + ": " + AGK_Translation_Loader.I18n.TXT("@JD_EXP_Erro_EXPORT") + "\n";
            }
            if (_okSomething)
            {
                String str = AGK_Translation_Loader.I18n.TXT("@JD_EXP_EXPORTACAO_OK");
                lbStatus.Text = str;
                MessageBox.Show(_okBrands, Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            else
            {
                String str = AGK_Translation_Loader.I18n.TXT("@JD_EXP_Erro_EXPORT");
                lbStatus.Text = str;
                // Very long messages are cut to their first 10000 characters before they are shown.
                if (_error?.Message?.Length < 10000)
                    MessageBox.Show(str + "\n\n" + _error?.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                else
                    MessageBox.Show(str + "\n\n" + _error?.Message.Substring(0, 10000), Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            newLFields.Clear();
            newLFields = null;
            // The field lists can hold large geometries and are released here, while the dialog
            // may stay open for another export.
            GC.Collect();

            // Featureset mode allows one export per dialog.
            if (LFS_GEN != null)
                this.Close();
        }

        /// <summary>
        /// Writes newLFields for _selectedBrand into _mappedFolder. Exporters that run per field
        /// keep only the last field's result. Where an ISOXML step follows, its result replaces the
        /// shapefile result. On failure the exporter's exception is stored in _error for
        /// btnOK_Click.
        /// </summary>
        private Boolean DoExport(List<Field> newLFields)
        {
            Boolean _ok = false;

            // Nothing to write: there are no fields and no featuresets.
            if (newLFields.Count == 0 & LFS_GEN == null)
                return _ok;

            this.Cursor = Cursors.WaitCursor;

            switch (_selectedBrand)
            {
                #region none
                case Brands.Name.None:
                    break;
                #endregion none

                #region AGCO
                case Brands.Name.AGCO:
                    double? rate2 = null;
                    if (ckbRate.Enabled && ckbRate.Checked)
                        rate2 = Convert.ToDouble(nudRate.Value);
                    SHP_EXPORT AgcoExp = new SHP_EXPORT(
                        _mappedFolder,
                        EPSG_WGS84,
                        EPSG_DEST,
                        _selectedBrand,
                        ckbSplitFolder.Checked,
                        ckbSplitGroups.Checked,
                        true,
                        ckbSubtract.Checked,
                        ckbAddInternals.Checked,
                        rate2
                        );
                    foreach (Field field in newLFields)
                    {
                        _ok = AgcoExp.ExportSHP(field);
                    }
                    AgcoExp = null;
                    // ISO
                    MergeOrCleanISOFolder(_mappedFolder);
                    // The ISOXML plugin must be loaded before ISOXML_EXPORT is built. The TASKDATA
                    // cleanup above has already run, so when merging was declined only the new
                    // task data ends up there.
                    LoadAdaptPluginToMemory(Models.ADAPT.PluginFormat.ISOXML);
                    ISOXML_EXPORT isoxmlAgcoExp = new ISOXML_EXPORT(secret, Models.ADAPT._pathAdaptPlugins, _mappedFolder, "/AGROCAD");
                    _ok = isoxmlAgcoExp.ExportISOXML(newLFields, false);
                    if (!_ok)
                        _error = isoxmlAgcoExp._exception;
                    isoxmlAgcoExp = null;
                    break;
                #endregion AGCO

                #region AGRES
                case Brands.Name.AGRES:
                    double? rateAgres = null;
                    if (ckbRate.Enabled && ckbRate.Checked)
                        rateAgres = Convert.ToDouble(nudRate.Value);
                    SHP_EXPORT AgresExp = new SHP_EXPORT(
                        _mappedFolder,
                        EPSG_WGS84,
                        EPSG_DEST,
                        _selectedBrand,
                        ckbSplitFolder.Checked,
                        ckbSplitGroups.Checked,
                        true,
                        ckbSubtract.Checked,
                        ckbAddInternals.Checked,
                        rateAgres
                        );
                    foreach (Field field in newLFields)
                    {
                        _ok = AgresExp.ExportSHP(field);
                    }
                    AgresExp = null;
                    break;
                #endregion AGRES


                #region CNH
                case Brands.Name.CNH:
                    if (!ckbSplitFolderByFarm.Checked)
                    {
                        _ok = CNH_EXPORT.ExportCN1(secret, _mappedFolder, ckbSegmenta.Checked,
                        distancia: 15, newLFields, _productType);

                        // If the user kept a folder ending in cn1, the ISOXML output goes to its
                        // parent. This reassigns _mappedFolder, so later brands in the same click
                        // also use the parent.
                        if (_mappedFolder.EndsWith("cn1", StringComparison.InvariantCultureIgnoreCase))
                            _mappedFolder = _mappedFolder.Substring(0, _mappedFolder.LastIndexOf("\\"));
                        MergeOrCleanISOFolder(_mappedFolder);
                        LoadAdaptPluginToMemory(Models.ADAPT.PluginFormat.ISOXML);
                        ISOXML_EXPORT isoxmlCnhExp = new ISOXML_EXPORT(secret, Models.ADAPT._pathAdaptPlugins, _mappedFolder, "/AGROCAD");
                        _ok = isoxmlCnhExp.ExportISOXML(newLFields, ckbSegmenta.Checked);
                        if (!_ok)
                            _error = isoxmlCnhExp._exception;
                        isoxmlCnhExp = null;
                    }
                    else
                    {
                        // Writes one CN1 set and one ISOXML set per farm, each in a subfolder
                        // named after the farm. _ok keeps the last farm's result.
                        List<IGrouping<String, Field>> LFields = newLFields.GroupBy(x => x.FarmName).ToList();
                        foreach (IGrouping<String, Field> item in LFields)
                        {
                            List<Field> LNewFieldsByFarm = item.ToList();
                            String farmFolder = Path.Combine(_mappedFolder, IO.RemoveInvalidFilenameChars(item.Key));
                            _ok = CNH_EXPORT.ExportCN1(secret, farmFolder, ckbSegmenta.Checked,
                                distancia: 15, LNewFieldsByFarm, _productType);
                            if (farmFolder.EndsWith("cn1", StringComparison.InvariantCultureIgnoreCase))
                                farmFolder = farmFolder.Substring(0, farmFolder.LastIndexOf("\\"));
                            MergeOrCleanISOFolder(farmFolder);
                            LoadAdaptPluginToMemory(Models.ADAPT.PluginFormat.ISOXML);
                            ISOXML_EXPORT isoxmlFarmExp = new ISOXML_EXPORT(secret, Models.ADAPT._pathAdaptPlugins, farmFolder, "/AGROCAD");
                            _ok = isoxmlFarmExp.ExportISOXML(LNewFieldsByFarm, ckbSegmenta.Checked);
                            if (!_ok)
                                _error = isoxmlFarmExp._exception;
                            isoxmlFarmExp = null;
                        }
                    }
                    break;
                #endregion

                #region DJI
                case Brands.Name.DJI:
                    double? rate3 = null;
                    if (ckbRate.Enabled && ckbRate.Checked)
                        rate3 = Convert.ToDouble(nudRate.Value);
                    SHP_EXPORT DjiExp = new SHP_EXPORT(
                        _mappedFolder,
                        EPSG_WGS84,
                        EPSG_DEST,
                        _selectedBrand,
                        ckbSplitFolder.Checked,
                        ckbSplitGroups.Checked,
                        true,
                        ckbSubtract.Checked,
                        ckbAddInternals.Checked,
                        rate3
                        );
                    foreach (Field field in newLFields)
                    {
                        _ok = DjiExp.ExportSHP(field);
                    }
                    DjiExp = null;
                    break;
                #endregion DJI

                #region FENDT, VALTRA & MASSEY
                case Brands.Name.FENDT:
                case Brands.Name.MASSEY:
                case Brands.Name.VALTRA:
                    // SHP
                    FENDT_EXPORT FENDTExp = new FENDT_EXPORT(secret, _mappedFolder);
                    foreach (Field field in newLFields)
                    {
                        _ok = FENDTExp.ExportFENDT(field);
                        if (!_ok)
                            _error = FENDTExp._exception;
                    }
                    FENDTExp = null;
                    // ISO
                    MergeOrCleanISOFolder(_mappedFolder);
                    LoadAdaptPluginToMemory(Models.ADAPT.PluginFormat.ISOXML);
                    ISOXML_EXPORT isoxmlExp2 = new ISOXML_EXPORT(secret, Models.ADAPT._pathAdaptPlugins, _mappedFolder, "/AGROCAD");
                    _ok = isoxmlExp2.ExportISOXML(newLFields, false);
                    if (!_ok)
                        _error = isoxmlExp2._exception;
                    isoxmlExp2 = null;
                    break;
                #endregion FENDT, VALTRA & MASSEY

                #region FJD
                case Brands.Name.FJDYNAMICS:
                    double? rateFJD = null;
                    if (ckbRate.Enabled && ckbRate.Checked)
                        rateFJD = Convert.ToDouble(nudRate.Value);
                    SHP_EXPORT fjdExp = new SHP_EXPORT(
                        _mappedFolder,
                        EPSG_WGS84,
                        EPSG_DEST,
                        _selectedBrand,
                        ckbSplitFolder.Checked,
                        ckbSplitGroups.Checked,
                        true,
                        ckbSubtract.Checked,
                        ckbAddInternals.Checked,
                        rateFJD
                        );
                    foreach (Field field in newLFields)
                    {
                        _ok = fjdExp.ExportSHP(field);
                    }
                    fjdExp = null;
                    MergeOrCleanISOFolder(_mappedFolder);
                    LoadAdaptPluginToMemory(Models.ADAPT.PluginFormat.ISOXML);
                    ISOXML_EXPORT isoxmlFjdExp = new ISOXML_EXPORT(secret, Models.ADAPT._pathAdaptPlugins, _mappedFolder, "/AGROCAD");
                    _ok = isoxmlFjdExp.ExportISOXML(newLFields, false);
                    if (!_ok)
                        _error = isoxmlFjdExp._exception;
                    isoxmlFjdExp = null;
                    break;
                #endregion FJD

                #region GEOJSON
                case Brands.Name.GEOJSON:
                    // Output goes to a GeoJSON subfolder, and only the first exception is kept.
                    GEOJSON_EXPORT geojsonExp = new GEOJSON_EXPORT(secret, GEOJSON_EXPORT.OutputFormat.FeatureCollection, Path.Combine(_mappedFolder, "GeoJSON"), "AgroCAD");
                    var retValue = geojsonExp.ExportGeoJSON(newLFields, false);

                    _ok = retValue.ok;
                    var _msgERR = retValue.msgERR;

                    if (!_ok)
                        _error = geojsonExp._exceptions?.FirstOrDefault();
                    break;
                #endregion GEOJSON

                #region HEXAGON
                case Brands.Name.HEXAGON:
                    double? rate6 = null;
                    if (ckbRate.Enabled && ckbRate.Checked)
                        rate6 = Convert.ToDouble(nudRate.Value);
                    SHP_EXPORT hexagonExp = new SHP_EXPORT(
                        _mappedFolder,
                        EPSG_WGS84,
                        EPSG_DEST,
                        _selectedBrand,
                        ckbSplitFolder.Checked,
                        ckbSplitGroups.Checked,
                        true,
                        ckbSubtract.Checked,
                        ckbAddInternals.Checked,
                        rate6
                        );
                    foreach (Field field in newLFields)
                    {
                        _ok = hexagonExp.ExportSHP(field);
                    }
                    hexagonExp = null;
                    break;
                #endregion HEXAGON

                #region ISOXML
                case Brands.Name.ISOXML:
                    MergeOrCleanISOFolder(_mappedFolder);
                    LoadAdaptPluginToMemory(Models.ADAPT.PluginFormat.ISOXML);
                    ISOXML_EXPORT isoxmlExp = new ISOXML_EXPORT(secret, Models.ADAPT._pathAdaptPlugins, _mappedFolder, "/AGROCAD");
                    _ok = isoxmlExp.ExportISOXML(newLFields, false);
                    if (!_ok)
                        _error = isoxmlExp._exception;
                    isoxmlExp = null;
                    break;
                #endregion ISOXML

                #region JACTO
                case Brands.Name.JACTO:
                    JACTO_EXPORT jactoExp = new JACTO_EXPORT(secret, _mappedFolder);
                    foreach (Field field in newLFields)
                    {
                        _ok = jactoExp.ExportJACTO(field);
                        if (!_ok)
                            _error = jactoExp._exception;
                    }
                    jactoExp = null;
                    break;
                #endregion JACTO

                #region JD
                case Brands.Name.JOHN_DEERE:
                    _ok = ExportJD(newLFields, _mappedFolder);
                    break;
                #endregion JD

                #region JD (OPSCENTER)
                case Brands.Name.JD_OPSCENTER:
                    // Ops Center writes the JD files to a fresh temporary folder and hands its
                    // GS3_2630 subfolder to OPC. The temporary folder is deleted after OpenEXE
                    // returns. On failure nothing is opened or deleted.
                    var (guid, tempFolder) = IO.GetTempFileNameAndPath();
                    var newGuid = guid;
                    var newFolder = tempFolder;
                    var _mFolder = Path.Combine(newFolder, newGuid);
                    var jdFolder = Path.Combine(_mFolder, "GS3_2630");
                    // ExportJD still resolves setups through pathSetup, which looks under
                    // _mappedFolder, not under this temporary folder.
                    _ok = ExportJD(newLFields, _mFolder);
                    if (_ok)
                    {
                        OPC.OpenEXE("W", jdFolder);
                        IO.DeleteFolderRecursively2(_mFolder, true);
                    }
                    break;
                #endregion JD (OPSCENTER)

                #region PLA
                case Brands.Name.PLA:
                    double? ratePLA = null;
                    if (ckbRate.Enabled && ckbRate.Checked)
                        ratePLA = Convert.ToDouble(nudRate.Value);
                    SHP_EXPORT plaExp = new SHP_EXPORT(
                        _mappedFolder,
                        EPSG_WGS84,
                        EPSG_DEST,
                        _selectedBrand,
                        ckbSplitFolder.Checked,
                        ckbSplitGroups.Checked,
                        true,
                        ckbSubtract.Checked,
                        ckbAddInternals.Checked,
                        ratePLA
                        );
                    foreach (Field field in newLFields)
                    {
                        _ok = plaExp.ExportSHP(field);
                    }
                    plaExp = null;
                    break;
                #endregion PLA

                #region PRECISION
                case Brands.Name.PRECISION_PLANTING:
                    double? ratePrecision = null;
                    if (ckbRate.Enabled && ckbRate.Checked)
                        ratePrecision = Convert.ToDouble(nudRate.Value);
                    LoadAdaptPluginToMemory(Models.ADAPT.PluginFormat.Precision_Planting);
                    PP_EXPORT ppExp = new PP_EXPORT(secret, _mappedFolder, ratePrecision);
                    foreach (Field field in newLFields)
                    {
                        _ok = ppExp.ExportPP(field);
                    }
                    if (!_ok)
                        _error = ppExp._exception;
                    ppExp = null;
                    break;
                #endregion PRECISION

                #region RAVEN
                case Brands.Name.RAVEN:
                    double? rateRaven = null;
                    if (ckbRate.Enabled && ckbRate.Checked)
                        rateRaven = Convert.ToDouble(nudRate.Value);
                    // Raven files are never split into folders or group files, whatever the
                    // checkboxes say.
                    SHP_EXPORT ravenExp = new SHP_EXPORT(
                        _mappedFolder,
                        EPSG_WGS84,
                        EPSG_DEST,
                        _selectedBrand,
                        false,
                        false,
                        true,
                        ckbSubtract.Checked,
                        ckbAddInternals.Checked,
                        rateRaven
                        );
                    foreach (Field field in newLFields)
                    {
                        _ok = ravenExp.ExportSHP(field);
                    }
                    break;
                #endregion RAVEN

                #region SHP
                case Brands.Name.SHP:
                    Int32 epsgShp = cbCoords.SelectedItem != null ? Convert.ToInt32(cbCoords.SelectedItem.ToString().Split(';')[0]) : EPSG_DEST;
                    double? rate12 = null;
                    if (ckbRate.Enabled && ckbRate.Checked)
                        rate12 = Convert.ToDouble(nudRate.Value);
                    // Field mode exports per field. Featureset mode exports LFS_GEN in one call
                    // without splitting, and an empty LFS_GEN leaves _ok false.
                    if (LFS_GEN == null)
                    {
                        SHP_EXPORT genericoExp = new SHP_EXPORT(
                            _mappedFolder,
                            EPSG_WGS84,
                            epsgShp,
                            _selectedBrand,
                            ckbSplitFolder.Checked,
                            ckbSplitGroups.Checked,
                            true,
                            ckbSubtract.Checked,
                            ckbAddInternals.Checked,
                            rate12
                            );
                        foreach (Field field in newLFields)
                        {
                            _ok = genericoExp.ExportSHP(field);
                        }
                        genericoExp = null;
                    }
                    else
                    {
                        if (LFS_GEN?.Count > 0)
                        {
                            SHP_EXPORT genericoExp = new SHP_EXPORT(
                            _mappedFolder,
                            EPSG_WGS84,
                            epsgShp,
                            _selectedBrand,
                            false,
                            false,
                            true,
                            ckbSubtract.Checked,
                            ckbAddInternals.Checked,
                            rate12
                            );
                            _ok = genericoExp.ExportSHP(LFS_GEN);
                        }
                    }
                    break;
                #endregion SHP

                #region STARA
                case Brands.Name.STARA:
                    double? rateStara = null;
                    if (ckbRate.Enabled && ckbRate.Checked)
                        rateStara = Convert.ToDouble(nudRate.Value);
                    STARA_EXPORT staraExp = new STARA_EXPORT(secret, _mappedFolder);
                    foreach (Field field in newLFields)
                    {
                        // With subtraction, the STARA file is written without boundaries. The
                        // boundaries go to a shapefile through field2, which holds a copy of the
                        // list taken before Clear.
                        if (!ckbSubtract.Checked)
                            _ok = staraExp.ExportSTARA(field, ckbSplitGroups.Checked);
                        else
                        {
                            List<Boundary> boundaries = new List<Boundary>();
                            foreach (Boundary boundary in field.Boundaries)
                            {
                                boundaries.Add(boundary);
                            }
                            Field field2 = new Field()
                            {
                                Boundaries = boundaries,
                                ClientName = field.ClientName,
                                FarmName = field.FarmName,
                                FieldName = field.FieldName
                            };
                            // Clear empties the boundary list of the Field in newLFields itself;
                            // field2 keeps its own list.
                            field.Boundaries.Clear();
                            _ok = staraExp.ExportSTARA(field, ckbSplitGroups.Checked);

                            SHP_EXPORT staraExpSHP = new SHP_EXPORT(
                            _mappedFolder,
                            EPSG_WGS84,
                            EPSG_DEST,
                            _selectedBrand,
                            ckbSplitFolder.Checked,
                            ckbSplitGroups.Checked,
                            true,
                            ckbSubtract.Checked,
                            ckbAddInternals.Checked,
                            rateStara
                            );

                            _ok = staraExpSHP.ExportSHP(field2);
                        }
                    }
                    staraExp = null;
                    break;
                #endregion STARA

                #region TOPCON
                case Brands.Name.TOPCON:
                    double? rate14 = null;
                    if (ckbRate.Enabled && ckbRate.Checked)
                        rate14 = Convert.ToDouble(nudRate.Value);
                    SHP_EXPORT topconExp = new SHP_EXPORT(
                        _mappedFolder,
                        EPSG_WGS84,
                        EPSG_DEST,
                        _selectedBrand,
                        ckbSplitFolder.Checked,
                        ckbSplitGroups.Checked,
                        true,
                        ckbSubtract.Checked,
                        ckbAddInternals.Checked,
                        rate14
                        );
                    foreach (Field field in newLFields)
                    {
                        _ok = topconExp.ExportSHP(field);
                    }
                    topconExp = null;
                    // The folder is remembered in the registry and for IMPORT_EXPORT only after a
                    // successful shapefile export, before the ISOXML step runs.
                    if (_ok)
                    {
                        IMPORT_EXPORT._lastFolder = _mappedFolder;
                        SaveLastUsedFolder(_mappedFolder);
                    }
                    // ISO
                    MergeOrCleanISOFolder(_mappedFolder);
                    LoadAdaptPluginToMemory(Models.ADAPT.PluginFormat.ISOXML);
                    ISOXML_EXPORT isoxmlExp3 = new ISOXML_EXPORT(secret, Models.ADAPT._pathAdaptPlugins, _mappedFolder, "/AGROCAD");
                    _ok = isoxmlExp3.ExportISOXML(newLFields, false);
                    if (!_ok)
                        _error = isoxmlExp3._exception;
                    isoxmlExp3 = null;

                    break;
                #endregion TOPCON

                #region TOPCON_TAP
                case Brands.Name.TOPCON_TAP_API:
                    // Loads the TAP client list before the upload. _tap must already have been
                    // connected by ConnectTAP.
                    GetTAPCFT();

                    lbStatus.Text = AGK_Translation_Loader.I18n.TXT("@Uploading") + @", " + AGK_Translation_Loader.I18n.TXT("@PleaseWait") + @"...";
                    _ok = _tap.EXPORT(newLFields, false, exportFormat.SHP, this);
                    break;
                #endregion TOPCON_TAP

                #region TRIMBLE
                case Brands.Name.TRIMBLE:
                    TRIMBLE_EXPORT trimbleExp = new TRIMBLE_EXPORT(secret, _mappedFolder);
                    _ok = trimbleExp.Export_Trimble(newLFields, TRIMBLE_EXPORT.TrimbleFormat.Ag, ckbSegmenta.Checked, ckbAddFarmName.Checked, ckbNewFieldPerAdaptiveGroup.Checked, ckbJobNames.Checked);
                    if (!_ok)
                        _error = trimbleExp._exception;
                    else if (ckbSubtract.Checked)
                    {
                        double? rateTrimble = null;
                        if (ckbRate.Enabled && ckbRate.Checked)
                            rateTrimble = Convert.ToDouble(nudRate.Value);
                        SHP_EXPORT trimbleExp2 = new SHP_EXPORT(
                        _mappedFolder,
                        EPSG_WGS84,
                        EPSG_DEST,
                        _selectedBrand,
                        ckbSplitFolder.Checked,
                        ckbSplitGroups.Checked,
                        true,
                        ckbSubtract.Checked,
                        ckbAddInternals.Checked,
                        rateTrimble
                        );
                        foreach (Field field in newLFields)
                        {
                            Field field2 = new Field()
                            {
                                ClientName = field.ClientName,
                                FarmName = field.FarmName,
                                FieldName = field.FieldName,
                                Boundaries = field.Boundaries
                            };
                            _ok = trimbleExp2.ExportSHP(field2);
                        }
                        trimbleExp2 = null;
                    }
                    trimbleExp = null;
                    break;
                #endregion TRIMBLE

                #region TRIMBLEAG
                case Brands.Name.TRIMBLE_AG:
                    // Multi-export unchecks cloud brands, so TRIMBLE_AG only runs alone. Releasing
                    // the mapped drive in finally therefore affects no other brand.
                    try
                    {
                        GetTrimbleAgCFT();
                        // GetTrimbleAgCFT resets _haveReadContents, so boundaries and guidance
                        // lines are read again for every export.
                        GetTrimbleAgContents(newLFields);
                        lbStatus.Text = AGK_Translation_Loader.I18n.TXT("@Uploading") + @", " + AGK_Translation_Loader.I18n.TXT("@PleaseWait") + @"...";
                        _ok = _trimbleAg.EXPORT(newLFields, false);
                        if (!_ok)
                            _error = _trimbleAg.exception;
                    }
                    catch (Exception ex)
                    {
                        _error = ex;
                    }
                    finally
                    {
                        try { Subst.UnmapDrive(letra); } catch { }
                    }
                    break;
                    #endregion TRIMBLEAG
            }
            this.Cursor = Cursors.Default;
            return _ok;
        }
        /// <summary>
        /// Rebuilds export Fields from the checked nodes of the field tree. The list must be in the
        /// pre-order that FindCheckedNodes returns: a field node, then its group nodes, then its
        /// adaptive-curve nodes. That way every node belonging to the current Field arrives before
        /// the next field's nodes.
        /// </summary>
        private List<Field> Nodes2FieldExport(List<TreeNode> LNodes)
        {
            List<Field> ret = new List<Field>();
            // Starts as an empty Field that is not yet in ret. The first checked node decides
            // whether it is replaced or filled in.
            Field field = new Field();
            foreach (TreeNode node in LNodes)
            {
                switch (node.Level)
                {
                    case 0:
                        List<String> LField = (List<String>)node.Tag;
                        // A new Field starts whenever the client, farm or field name differs from
                        // the current one. While the current client is "" or "NoName", the client
                        // is not compared, so only farm and field name decide.
                        if (((field.ClientName != "" & field.ClientName != "NoName") &&
                            (field.ClientName != LField[0])) ||
                           (field.FarmName != LField[1]) ||
                           (field.FieldName != LField[2])
                            )
                        {
                            // A checked field node always carries its own three names, so the
                            // Field gets them at once.
                            field = new Field()
                            {
                                ClientName = LField[0],
                                FarmName = LField[1],
                                FieldName = LField[2]
                            };
                            ret.Add(field);
                        }
                        break;
                    case 1:
                        // A group node with a null Tag carries no data of its own. The adaptives
                        // node is one of these; its curves come from its level-2 children.
                        if (node.Tag != null)
                        {
                            List<String> LField2 = (List<String>)node.Parent.Tag;
                            if (((field.ClientName != "" & field.ClientName != "NoName") &&
                            (field.ClientName != LField2[0])) ||
                           (field.FarmName != LField2[1]) ||
                           (field.FieldName != LField2[2])
                            )
                            {
                                // This Field starts without names. The block below copies them
                                // from the parent field node while the client is still "" or
                                // "NoName".
                                field = new Field();
                                ret.Add(field);
                            }
                            if ((field.ClientName == "" | field.ClientName == "NoName"))
                            {
                                field.ClientName = LField2[0];
                                field.FarmName = LField2[1];
                                field.FieldName = LField2[2];
                            }
                            // The group kind is read back from the translated label prefix that
                            // PopulateTree wrote, so the same translations must be loaded. Tag
                            // must hold the list type of that kind, or the cast throws.
                            String text = node.Text;
                            if (text.StartsWith(AGK_Translation_Loader.I18n.TXT("@BOUNDARIES")) | text.StartsWith(AGK_Translation_Loader.I18n.TXT("@OBSTACLES")))
                                field.Boundaries.AddRange((List<Boundary>)node.Tag);
                            else
                            if (text.StartsWith(AGK_Translation_Loader.I18n.TXT("@EXTHEADLANDS")) | text.StartsWith(AGK_Translation_Loader.I18n.TXT("@INTHEADLANDS")))
                                field.Headlands.AddRange((List<Headland>)node.Tag);
                            else
                            if (text.StartsWith(AGK_Translation_Loader.I18n.TXT("@ABCURVES")))
                                field.ABCurves.AddRange((List<ABCurve>)node.Tag);
                            else
                            if (text.StartsWith(AGK_Translation_Loader.I18n.TXT("@ABLINES")))
                                field.ABLines.AddRange((List<ABLine>)node.Tag);
                            else
                            if (text.StartsWith(AGK_Translation_Loader.I18n.TXT("@FLAGS")))
                                field.Flags.AddRange((List<Flag>)node.Tag);
                        }
                        break;
                    case 2:
                        // Level-2 nodes are adaptive curves two levels below the field node, whose
                        // Tag holds the client, farm and field names.
                        List<String> LField3 = (List<String>)node.Parent.Parent.Tag;
                        if (((field.ClientName != "" & field.ClientName != "NoName") &&
                             (field.ClientName != LField3[0])) ||
                            (field.FarmName != LField3[1]) ||
                            (field.FieldName != LField3[2])
                         )
                        {
                            field = new Field();
                            ret.Add(field);
                        }
                        if ((field.ClientName == "" | field.ClientName == "NoName"))
                        {
                            field.ClientName = LField3[0];
                            field.FarmName = LField3[1];
                            field.FieldName = LField3[2];
                        }
                        // Each level-2 Tag holds the whole group list built in PopulateTree, not
                        // only the curves that carry the node's name, so a group checked under
                        // two names adds its curves once.
                        field.Adaptives.AddRange(((List<AdaptiveCurve>)node.Tag).Where(x => !field.Adaptives.Contains(x)));
                        break;
                }
            }
            return ret;
        }
        private void EXPORT_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Collapses first so the form returns to its narrow width.
            ExpandCollapsePanel(false);
            try { Subst.UnmapDrive(letra); } catch { }

            // LFields is the sorted copy made in DefaultFormOptions, so clearing it does not empty
            // the caller's list.
            LFields.Clear();
            GC.Collect();
        }
        #endregion

        private void btnFolder_Click(object sender, EventArgs e)
        {
            txtFolder.Text = "";
            String ori = lbStatus.Text;
            btnFolder.Enabled = false;
            FolderPicker folderPicker = new FolderPicker();
            folderPicker.Title = lbStatus.Text;
            folderPicker.InputPath = Utils.CheckLastUsedFolder(_lastFolder);
            // No value means the picker was cancelled, and the previous folder and status text are
            // restored.
            if (!folderPicker.ShowDialog(IntPtr.Zero, false).HasValue)
            {
                btnFolder.Enabled = true;
                txtFolder.Text = _selectedFolder;
                lbStatus.Text = ori;
                return;
            }
            else
            {
                btnFolder.Enabled = true;
                txtFolder.Text = _selectedFolder = _lastFolder = TreatDisplayFolders(folderPicker.ResultPath);
                LiberaControles(false);
            }
        }
        /// <summary>
        /// Paths longer than 100 characters are reached through a substituted drive letter that
        /// points at the parent folder. Example: a 120-character "C:\…\Export" becomes "X:\Export",
        /// where X is the letter from Subst.GetAvailable. Shorter paths are used as they are.
        /// </summary>
        private void MapDriveIfNeeded(string folder)
        {
            if (folder.Length > 100)
            {
                // Drops the previous mapping so the letter can be reused. Errors are ignored
                // because nothing may be mapped.
                try { Subst.UnmapDrive(letra); }
                catch { ; }

                string pathWithoutFolder = _mappedFolder;
                string nameFolder = "";

                DirectoryInfo diFolder = new DirectoryInfo(folder);

                // A path longer than 100 characters is never a drive root, so Parent is not null.
                pathWithoutFolder = diFolder.Parent.FullName;                
                nameFolder = diFolder.Name;
                
                letra = Subst.GetAvailable();
                Subst.MapDrive(letra, pathWithoutFolder);
                _mappedFolder = letra.ToString() + ":\\" + nameFolder;
            }
            else
                _mappedFolder = folder;
        }
        /// <summary>
        /// When the chosen folder is a known device subfolder, its parent becomes the export root.
        /// Example: "E:\Card\GS3_2630" becomes "E:\Card". For TASKDATA and cn1 the user is asked
        /// whether to merge. Answering No sets _mergeISO false, and MergeOrCleanISOFolder then
        /// deletes the existing TASKDATA files; any other folder merges.
        /// </summary>
        private String TreatDisplayFolders(String folder)
        {
            String shortFolder = folder;
            _mergeISO = true;
            if (folder.EndsWith("\\GS3_2630"))
            { // John Deere
                // Profiles are read from the card folder before the path is shortened.
                cbxPerfil_Populate(folder);
                shortFolder = folder.Substring(0, folder.LastIndexOf("\\GS3_2630"));
            }
            else if (folder.EndsWith("\\GS2_1800"))
            { // John Deere
                cbxPerfil_Populate(folder);
                shortFolder = folder.Substring(0, folder.LastIndexOf("\\GS2_1800"));
            }
            else if (folder.EndsWith("\\RCD"))
            { // John Deere
                // RCD has no profile folders to read, so only the setup name is added.
                cbxPerfil_Populate("");
                shortFolder = folder.Substring(0, folder.LastIndexOf("\\RCD"));
            }
            else if (folder.EndsWith("\\TASKDATA", StringComparison.InvariantCultureIgnoreCase))
            { // ISOXML
                if (MessageBox.Show(AGK_Translation_Loader.I18n.TXT("@MergeFolder"), Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                    _mergeISO = false;
                else
                    _mergeISO = true;
                shortFolder = folder.Substring(0, folder.LastIndexOf("\\TASKDATA", StringComparison.InvariantCultureIgnoreCase));
            }
            else if (folder.EndsWith("cn1", StringComparison.InvariantCultureIgnoreCase))
            { // CNH
                // Keeping the cn1 folder means merging, and DoExport later moves the ISOXML output
                // to its parent. Declining switches to the parent here.
                if (MessageBox.Show(AGK_Translation_Loader.I18n.TXT("@CNH_Gravacao_MergeFolder"), AGK_Translation_Loader.I18n.TXT("@CNH_APPNAME"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                {
                    DirectoryInfo dInfoPath = new DirectoryInfo(folder);
                    shortFolder = dInfoPath.Parent.FullName;
                    _mergeISO = false;
                }
                else
                    _mergeISO = true;
            }
            else if (folder.EndsWith("\\OMNI", StringComparison.InvariantCultureIgnoreCase))
            { // Hexagon
                shortFolder = folder.Substring(0, folder.LastIndexOf("\\OMNI", StringComparison.InvariantCultureIgnoreCase));
            }
            else if (folder.EndsWith("\\SendTo2020", StringComparison.InvariantCultureIgnoreCase))
            { // New Holland / Topcon
                shortFolder = folder.Substring(0, folder.LastIndexOf("\\SendTo2020", StringComparison.InvariantCultureIgnoreCase));
            }
            else if (folder.EndsWith("\\GFF", StringComparison.InvariantCultureIgnoreCase))
            { // AGCO / FENDT / MASSEY / VALTRA
                shortFolder = folder.Substring(0, folder.LastIndexOf("\\GFF", StringComparison.InvariantCultureIgnoreCase));
            }
            else if (folder.EndsWith("\\AgData", StringComparison.InvariantCultureIgnoreCase))
            { // AGCO / FENDT / MASSEY / VALTRA
                shortFolder = folder.Substring(0, folder.LastIndexOf("\\AgData", StringComparison.InvariantCultureIgnoreCase));
            }
            else if (folder.EndsWith("\\AgGPS", StringComparison.InvariantCultureIgnoreCase))
            { // AGCO / FENDT / MASSEY / VALTRA / SEE-3000 / EZ-Guide 250
                shortFolder = folder.Substring(0, folder.LastIndexOf("\\AgGPS", StringComparison.InvariantCultureIgnoreCase));
            }
            return shortFolder;
        }
        /// <summary>
        /// With merging declined, every file directly inside TASKDATA is deleted before the new
        /// export, while subfolders stay. Directory.GetFiles throws if TASKDATA does not exist
        /// under mappedFolder. With merging on, nothing happens.
        /// </summary>
        private void MergeOrCleanISOFolder(string mappedFolder)
        {
            if (!_mergeISO)
            {
                string[] arquivos = Directory.GetFiles(Path.Combine(mappedFolder, "TASKDATA"));
                foreach (string pathCadaArquivo in arquivos)
                {
                    File.Delete(pathCadaArquivo);
                }
            }
        }

        #region API AG (TOPCON / TRIMBLE)
        /// <summary>
        /// The API client is static on TAP, so a login from an earlier dialog is reused, and
        /// Connect runs only when none exists. Connecting blocks the UI thread.
        /// </summary>
        private void ConnectTAP()
        {
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                lbStatus.Text = AGK_Translation_Loader.I18n.TXT("@TAP_CONECTANDO");
                if (_tap == null)
                    _tap = new TAP(EPSG_PROJ);
                _impInstance = _tap;
                if (TAP._apiClient == null)
                {
                    _tap.Connect().ConfigureAwait(false).GetAwaiter().GetResult();
                }
                if (TAP._apiClient == null)
                {
                    lbStatus.Text = AGK_Translation_Loader.I18n.TXT("@TAP_AUTENTICACAO_ERRO");
                    // Thrown to reach the catch below, which shows the message; OK stays disabled.
                    throw new Exception(AGK_Translation_Loader.I18n.TXT("@TAP_AUTENTICACAO_ERRO"));
                }
                lbStatus.Text = AGK_Translation_Loader.I18n.TXT("@OPC_CONECTADO");
                btnOK.Enabled = true;
            }
            catch (Exception ex)
            {
                Cursor.Current = Cursors.Default;
                MessageBox.Show(ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            Cursor.Current = Cursors.Default;
        }
        /// <summary>
        /// Errors from the client request are shown but do not stop the upload that follows. The
        /// status text is cleared in every case.
        /// </summary>
        private void GetTAPCFT()
        {
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                Int32 index = cbxOrgs.SelectedIndex;
                String orgId = string.Empty;
                try
                {
                    lbStatus.Text = AGK_Translation_Loader.I18n.TXT("@ObtendoDados") + @": " + AGK_Translation_Loader.I18n.TXT("@Adapt_CLIENTE") + @"...";
                    _tap.GetResource<TAPModels.Clients>(orgId).ConfigureAwait(false).GetAwaiter().GetResult();
                }
                catch (Exception ex)
                {
                    lbStatus.Text = ex.Message;
                    MessageBox.Show(ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                _haveReadContents = false;
            }
            catch (Exception ex)
            {
                lbStatus.Text = ex.Message;
                MessageBox.Show(ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                lbStatus.Text = "";
                Cursor.Current = Cursors.Default;
            }
        }

        #region TrimbleAg
        /// <summary>
        /// Opens the advanced panel so the organization list is visible. The static client is
        /// reused. If connecting leaves it null, the method returns without a message.
        /// Organizations are fetched only while this instance's list is empty.
        /// </summary>
        private void ConnectTrimbleAg()
        {
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                lbStatus.Text = AGK_Translation_Loader.I18n.TXT("@TAP_CONECTANDO");
                ExpandCollapsePanel(true);
                if (_trimbleAg == null)
                    _trimbleAg = new Models.TRIMBLE_AG(EPSG_PROJ);
                _impInstance = _trimbleAg;
                if (Models.TRIMBLE_AG._apiClient == null)
                {
                    _trimbleAg.ConnectTrimbleAg().ConfigureAwait(false).GetAwaiter().GetResult();
                }
                if (Models.TRIMBLE_AG._apiClient == null)
                    return;
                if (_trimbleAg._LOrgs == null || _trimbleAg._LOrgs.Count == 0)
                {
                    _trimbleAg.GetOrgs().ConfigureAwait(false).GetAwaiter().GetResult();
                }
                if (_trimbleAg._LOrgs.Count > 0)
                {
                    lbStatus.Text = AGK_Translation_Loader.I18n.TXT("@OPC_CONECTADO");
                    PopulateTrimbleAgOrgs(_trimbleAg._LOrgs);
                    btnOK.Enabled = true;
                }
                else
                {
                    lbStatus.Text = AGK_Translation_Loader.I18n.TXT("@OPC_ORGANIZACAO_ERRO");
                    // Thrown to reach the catch below, which shows the message.
                    throw new Exception(AGK_Translation_Loader.I18n.TXT("@OPC_ORGANIZACAO_ERRO"));
                }
            }
            catch (Exception ex)
            {
                Cursor.Current = Cursors.Default;
                MessageBox.Show(ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            Cursor.Current = Cursors.Default;
        }

        private void PopulateTrimbleAgOrgs(List<AgApiModels.Organization> LOrgs)
        {
            // An empty list leaves the previous items in place.
            if (LOrgs?.Count == 0) return;
            cbxOrgs.Items.Clear();
            foreach (AgApiModels.Organization org in LOrgs)
            {
                cbxOrgs.Items.Add(org.Name);
            }
            // Items are added in _LOrgs order, so the combo index and the list index match.
            // Selecting 0 raises SelectedIndexChanged, which stores the first organization's id.
            cbxOrgs.SelectedIndex = 0;
        }
        /// <summary>
        /// Reads the clients, farms and fields of the selected organization before upload. A
        /// SelectedIndex of -1 makes the list index throw, and the outer catch shows that error.
        /// _haveReadContents is reset so the contents are read again.
        /// </summary>
        private void GetTrimbleAgCFT()
        {
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                Int32 index = cbxOrgs.SelectedIndex;
                String orgId = _trimbleAg._LOrgs[index].Id;
                try
                {
                    lbStatus.Text = AGK_Translation_Loader.I18n.TXT("@ObtendoDados") + @": " + cbxOrgs.SelectedItem?.ToString() + " - " + AGK_Translation_Loader.I18n.TXT("@Adapt_CLIENTE") + @"...";
                    _trimbleAg.GetResource<AgApiModels.Clients>(orgId).ConfigureAwait(false).GetAwaiter().GetResult();
                    lbStatus.Text = AGK_Translation_Loader.I18n.TXT("@ObtendoDados") + @": " + cbxOrgs.SelectedItem?.ToString() + " - " + AGK_Translation_Loader.I18n.TXT("@Adapt_FAZENDA") + @"...";
                    _trimbleAg.GetResource<AgApiModels.Farms>(orgId).ConfigureAwait(false).GetAwaiter().GetResult();
                    lbStatus.Text = AGK_Translation_Loader.I18n.TXT("@ObtendoDados") + @": " + cbxOrgs.SelectedItem?.ToString() + " - " + AGK_Translation_Loader.I18n.TXT("@Adapt_TALHAO") + @"...";
                    _trimbleAg.GetResource<AgApiModels.Fields>(orgId).ConfigureAwait(false).GetAwaiter().GetResult();
                }
                catch (Exception ex)
                {
                    lbStatus.Text = ex.Message;
                    MessageBox.Show(ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                _haveReadContents = false;
            }
            catch (Exception ex)
            {
                lbStatus.Text = ex.Message;
                MessageBox.Show(ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                lbStatus.Text = "";
                Cursor.Current = Cursors.Default;
            }
        }
        private void GetTrimbleAgContents(List<Field> newLFields)
        {
            if (!_haveReadContents)
            {
                Cursor.Current = Cursors.WaitCursor;
                Int32 index = cbxOrgs.SelectedIndex;
                String orgId = _trimbleAg._LOrgs[index].Id;
                try
                {
                    lbStatus.Text = AGK_Translation_Loader.I18n.TXT("@ObtendoDados") + @": " + cbxOrgs.SelectedItem?.ToString() + " - " + "Boundaries" + @"...";
                    _trimbleAg.GetResource<AgApiModels.Boundaries>(orgId).ConfigureAwait(false).GetAwaiter().GetResult();
                    lbStatus.Text = AGK_Translation_Loader.I18n.TXT("@ObtendoDados") + @": " + cbxOrgs.SelectedItem?.ToString() + " - " + "GuidanceLines" + @"...";
                    _trimbleAg.GetResource<AgApiModels.GuidanceLines>(orgId).ConfigureAwait(false).GetAwaiter().GetResult();
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                // Marks the contents as read only when at least one of the three lists was filled;
                // otherwise the next export tries again.
                if (_trimbleAg._LBoundaries == null & _trimbleAg._LGuidances == null & _trimbleAg._LLandmarks == null)
                { }
                else
                    _haveReadContents = true;
                Cursor.Current = Cursors.Default;
                lbStatus.Text = "";
            }
        }
        #endregion
        #endregion

        // Registry
        void SaveLastUsedFolder(String lastFolder)
        {
            if (String.IsNullOrEmpty(lastFolder))
                return;
            // Registry.SetValue creates the key under HKEY_CURRENT_USER if it is missing.
            String regKey = @"HKEY_CURRENT_USER\Teltano\TAP";
            Registry.SetValue(regKey, "LastFolder", lastFolder);
        }

        // ADAPT
        private void LoadAdaptPluginToMemory(Models.ADAPT.PluginFormat _tipoGS)
        {
            ADAPT adapt = new ADAPT("", EPSG_PROJ)
            {
                _tipoGS = _tipoGS
            };
            adapt.CarregaPlugins();
            adapt = null;
        }

        // JD
        private Boolean ExportJD(List<Field> newLFields, String tempFolder)
        {
            Boolean ok = false;
            String profileName = cbxJD_Perfil.Text;
            if (String.IsNullOrEmpty(profileName))
                profileName = cbxJD_Perfil.Text = cbxJD_Setup.Text;
            if (ckbJD_Gen4_GS3.Checked)
            {
                LoadAdaptPluginToMemory(Models.ADAPT.PluginFormat.GS3_2630);
                String setupFolder = pathSetup(JD_EXPORT.JDFormat.GreenStar_3, profileName);
                JD_EXPORT jdExp = new JD_EXPORT(secret, Models.ADAPT._pathAdaptPlugins, tempFolder, setupFolder);
                ok = jdExp.ExportJD(newLFields, JD_EXPORT.JDFormat.GreenStar_3, cbxJD_Perfil.Text, JD_EXPORT.Units.Metric, ckbSegmenta.Checked, ckbJD_Perfil.Checked);
                if (!ok)
                    _error = jdExp._exception;
                jdExp = null;
            }
            if (ckbJD_2600.Checked)
            {
                LoadAdaptPluginToMemory(Models.ADAPT.PluginFormat.GS2_2600);
                String setupFolder = pathSetup(JD_EXPORT.JDFormat.GreenStar_2_2600, profileName);
                JD_EXPORT jdExp = new JD_EXPORT(secret, Models.ADAPT._pathAdaptPlugins, tempFolder, setupFolder);
                ok = jdExp.ExportJD(newLFields, JD_EXPORT.JDFormat.GreenStar_2_2600, cbxJD_Perfil.Text, JD_EXPORT.Units.Metric, ckbSegmenta.Checked, ckbJD_Perfil.Checked);
                if (!ok)
                    _error = jdExp._exception;
                jdExp = null;
            }
            if (ckbJD_1800.Checked)
            {
                LoadAdaptPluginToMemory(Models.ADAPT.PluginFormat.GS2_1800);
                String setupFolder = pathSetup(JD_EXPORT.JDFormat.GreenStar_2_1800, profileName);
                JD_EXPORT jdExp = new JD_EXPORT(secret, Models.ADAPT._pathAdaptPlugins, tempFolder, setupFolder);
                ok = jdExp.ExportJD(newLFields, JD_EXPORT.JDFormat.GreenStar_2_1800, cbxJD_Perfil.Text, JD_EXPORT.Units.Metric, ckbSegmenta.Checked, ckbJD_Perfil.Checked);
                if (!ok)
                    _error = jdExp._exception;
                jdExp = null;
            }
            if (ckbJD_CC.Checked)
            {
                LoadAdaptPluginToMemory(Models.ADAPT.PluginFormat.GS2_CommandCenter);
                String setupFolder = pathSetup(JD_EXPORT.JDFormat.CommandCenter, profileName);
                JD_EXPORT jdExp = new JD_EXPORT(secret, Models.ADAPT._pathAdaptPlugins, tempFolder, setupFolder);
                ok = jdExp.ExportJD(newLFields, JD_EXPORT.JDFormat.CommandCenter, cbxJD_Perfil.Text, JD_EXPORT.Units.Metric, ckbSegmenta.Checked, ckbJD_Perfil.Checked);
                if (!ok)
                    _error = jdExp._exception;
                jdExp = null;
            }
            return ok;
        }
        /// <summary>
        /// Returns the default setup folder unless the target already has a setup for this format:
        /// GS3_2630\profile for GreenStar 3, or RCD for GreenStar 2 2600. Example: with
        /// D:\Card\GS3_2630\Farm1 present and profile Farm1, the result is D:\Card\GS3_2630.
        /// Otherwise, and always for the other formats, the chosen setup.fds is first copied into
        /// the default folder.
        /// </summary>
        private String pathSetup(JD_EXPORT.JDFormat format, String profileName)
        {
            String newPathSetupExists = _pathJDDefaultSetup;
            String newPathSetup = String.Empty;
            switch (format)
            {
                case JD_EXPORT.JDFormat.GreenStar_3:
                    newPathSetup = Path.Combine(_mappedFolder, "GS3_2630", profileName);
                    break;
                case JD_EXPORT.JDFormat.GreenStar_2_2600:
                    newPathSetup = Path.Combine(_mappedFolder, "RCD");
                    break;
            }
            if (!Directory.Exists(newPathSetup))
            {
                CopySetupFileToDefaultFolder(Path.Combine(_pathJDSetups, cbxJD_Setup.Text, "setup.fds"));
            }
            else
            {
                switch (format)
                {
                    case JD_EXPORT.JDFormat.GreenStar_3:
                        newPathSetupExists = Path.Combine(_mappedFolder, "GS3_2630");
                        break;
                    case JD_EXPORT.JDFormat.GreenStar_2_2600:
                        newPathSetupExists = Path.Combine(_mappedFolder, "RCD");
                        break;
                }
            }
            return newPathSetupExists;
        }
        /// <summary>
        /// Lists only setup folders that contain setup.fds. Selecting index 0 copies the name into
        /// the profile box. Farm names are offered as profile names, each only once.
        /// </summary>
        private void Populate_cbxJD_Setup()
        {
            DirectoryInfo dInfo = new DirectoryInfo(_pathJDSetups);
            DirectoryInfo[] LdInfo = dInfo.GetDirectories();
            foreach (DirectoryInfo dInfo2 in LdInfo)
            {
                if (File.Exists(Path.Combine(dInfo2.FullName, "setup.fds")))
                    cbxJD_Setup.Items.Add(dInfo2.Name);
            }
            if (cbxJD_Setup.Items.Count > 0)
                cbxJD_Setup.SelectedIndex = 0;

            foreach (var item in LFields)
            {
                if (!cbxJD_Perfil.Items.Contains(item.FarmName))
                    cbxJD_Perfil.Items.Add(item.FarmName);
            }
        }
        /// <summary>
        /// Adds each profile folder on the card and selects the first one. The current setup name
        /// is added as well when it is missing.
        /// </summary>
        private void cbxPerfil_Populate(String cardPath)
        {
            if (!String.IsNullOrEmpty(cardPath))
            {
                string selectedProfile = string.Empty;
                String[] dirs = Directory.GetDirectories(cardPath);
                for (int i = 0; i < dirs.Length; i++)
                {
                    String dir = dirs[i];
                    DirectoryInfo dirProfile = new DirectoryInfo(dir);
                    cbxJD_Perfil.Items.Add(dirProfile.Name);
                    if (i == 0)
                        selectedProfile = dirProfile.Name;
                }
                cbxJD_Perfil.SelectedItem = selectedProfile;
            }
            if (!cbxJD_Perfil.Items.Contains(cbxJD_Setup.SelectedItem))
                cbxJD_Perfil.Items.Add(cbxJD_Setup.SelectedItem);
        }
        private void cbxJD_Setup_SelectedIndexChanged(object sender, EventArgs e)
        {
            cbxJD_Perfil.Text = cbxJD_Setup.SelectedItem.ToString();
        }
        /// <summary>
        /// Overwrites any setup.fds already in the default folder's AgroCAD\RCD\EIC.
        /// </summary>
        private void CopySetupFileToDefaultFolder(String setupFile)
        {
            if (!Directory.Exists(_pathJDDefaultSetup))
            {
                Directory.CreateDirectory(_pathJDDefaultSetup);
            }
            if (Directory.Exists(_pathJDDefaultSetup))
            {
                String newPathSetup = Path.Combine(_pathJDDefaultSetup, @"AgroCAD\RCD\EIC", "setup.fds");
                Directory.CreateDirectory(Path.GetDirectoryName(newPathSetup));
                File.Copy(setupFile, newPathSetup, true);
            }
        }

        private void ckbRate_CheckedChanged(object sender, EventArgs e)
        {
            Boolean enable = ckbRate.Checked;
            nudRate.Enabled = enable;
            lbRate.Enabled = enable;
        }
        private void ckbSubtract_CheckedChanged(object sender, EventArgs e)
        {
            ckbAddInternals.Enabled = ckbSubtract.Checked;
            gbRateSHP.Enabled = ckbSubtract.Checked;
            // The Precision Planting info button is always turned off here.
            btnPP_Info.Enabled = false;
        }
        private void btnPP_Info_Click(object sender, EventArgs e)
        {
            MessageBox.Show(AGK_Translation_Loader.I18n.TXT("@PP_EXP_VISUAL_Info"), Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
        private void EXPORT_Shown(object sender, EventArgs e)
        {
            #region validation
            // Warns once the dialog is visible: no fields at all, or every field removed by the
            // allowed-area filter. For featuresets, the warning is for an empty set after
            // filtering.
            if (LFS_GEN == null)
            {
                if (LFields.Count == 0 && qtLFieldsOri == 0)
                    MessageBox.Show(AGK_Translation_Loader.I18n.TXT("@GEI_EXP_NoClassification2"), AGK_Translation_Loader.I18n.TXT("@GEI_EXP_NoClassification1"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                else
                 if (LFields.Count == 0 && qtLFieldsOri > 0)
                    MessageBox.Show(AGK_Translation_Loader.I18n.TXT("@GEI_EXP_OutOfBoundaries2"), AGK_Translation_Loader.I18n.TXT("@GEI_EXP_OutOfBoundaries1"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            else
            {
                if (LFS_GEN?.Count == 0)
                    MessageBox.Show(AGK_Translation_Loader.I18n.TXT("@GEI_EXP_OutOfBoundaries2"), AGK_Translation_Loader.I18n.TXT("@GEI_EXP_OutOfBoundaries1"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            #endregion validation
        }
        #region SELECT ALL
        /// <summary>
        /// cbSelect
        /// </summary>
        private void SelectNodesbyType(String selected)
        {
            // Only adds to the selection: matching group nodes are checked and nothing is
            // unchecked. A match is a level-1 node whose text starts with the label, or with "("
            // followed by the label.
            foreach (TreeNode node in tree.Nodes)
            {
                foreach (TreeNode nodeItem in node.Nodes)
                {
                    if (nodeItem.Text.StartsWith(selected) |
                        nodeItem.Text.StartsWith("(" + selected))
                    {
                        // Invoke runs the delegate synchronously when called on the UI thread.
                        tree.Invoke(new Action(() =>
                        {
                            nodeItem.Checked = true;
                        }));
                    }

                }
            }
        }
        private void cbSelect_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cbSelect.SelectedIndex == -1)
                return;
            SelectNodesbyType(cbSelect.SelectedItem.ToString());
            // Resetting to -1 lets the same entry be picked again. The -1 guard above ignores the
            // event that this reset raises.
            cbSelect.SelectedIndex = -1;
        }

        /// <summary>
        /// ckbSelectAll
        /// </summary>
        private void ckbSelectAll_CheckedChanged(object sender, EventArgs e)
        {
            if (ckbSelectAll.Checked)
                CheckAllNodes(tree.Nodes);
            else
                UncheckAllNodes(tree.Nodes);
        }
        #endregion

        private void ckbMulti_CheckedChanged(object sender, EventArgs e)
        {
            // Sem multi, um clique na bandeira exporta apenas aquela bandeira.
            treeBrands.CheckBoxes = ckbMulti.Checked;
            // With no brand selected, the folder button is usable only in multi mode.
            if (treeBrands.SelectedNode == null)
                btnFolder.Enabled = ckbMulti.Checked;
        }

        private void cbxProductType_SelectedIndexChanged(object sender, EventArgs e)
        {
            switch (cbxProductType.SelectedIndex)
            {
                case 0:
                    _productType = CNH_EXPORT.ProductType.Planter;
                    break;
                case 1:
                    _productType = CNH_EXPORT.ProductType.Sprayer;
                    break;
                case 2:
                    _productType = CNH_EXPORT.ProductType.Spreader;
                    break;
            }
        }

        private void ckbSegmenta_CheckedChanged(object sender, EventArgs e)
        {
            // GEOJSON forces the box off; skipping it here keeps the user's earlier choice in
            // backSegmenta.
            if (_selectedBrand == Brands.Name.GEOJSON)
                return;
            backSegmenta = ckbSegmenta.Checked;
        }
        private void ckbSplit_CheckedChanged(object sender, EventArgs e)
        {
            cbxSplit.Enabled = ckbSplit.Checked;
        }

        #region Designer
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EXPORT));
            this.imageListBrands = new System.Windows.Forms.ImageList(this.components);
            this.statusStrip = new System.Windows.Forms.StatusStrip();
            this.pbrImport = new System.Windows.Forms.ToolStripProgressBar();
            this.lbStatus = new System.Windows.Forms.ToolStripStatusLabel();
            this.gbSHP = new System.Windows.Forms.GroupBox();
            this.ckbAddInternals = new System.Windows.Forms.CheckBox();
            this.ckbSubtract = new System.Windows.Forms.CheckBox();
            this.ckbSplitGroups = new System.Windows.Forms.CheckBox();
            this.ckbSplitFolder = new System.Windows.Forms.CheckBox();
            this.gbGeneric = new System.Windows.Forms.GroupBox();
            this.cbxSplit = new System.Windows.Forms.ComboBox();
            this.ckbSplit = new System.Windows.Forms.CheckBox();
            this.ckbSegmenta = new System.Windows.Forms.CheckBox();
            this.gbJD = new System.Windows.Forms.GroupBox();
            this.ckbJD_Perfil = new System.Windows.Forms.CheckBox();
            this.gbJD_Perfil = new System.Windows.Forms.GroupBox();
            this.cbxJD_Perfil = new System.Windows.Forms.ComboBox();
            this.txtPerfil = new System.Windows.Forms.TextBox();
            this.gbJD_Setup = new System.Windows.Forms.GroupBox();
            this.cbxJD_Setup = new System.Windows.Forms.ComboBox();
            this.ckbJD_1800 = new System.Windows.Forms.CheckBox();
            this.ckbJD_2600 = new System.Windows.Forms.CheckBox();
            this.ckbJD_CC = new System.Windows.Forms.CheckBox();
            this.ckbJD_Gen4_GS3 = new System.Windows.Forms.CheckBox();
            this.gbRateSHP = new System.Windows.Forms.GroupBox();
            this.btnPP_Info = new System.Windows.Forms.Button();
            this.lbRate = new System.Windows.Forms.Label();
            this.nudRate = new System.Windows.Forms.NumericUpDown();
            this.ckbRate = new System.Windows.Forms.CheckBox();
            this.gbTrimble = new System.Windows.Forms.GroupBox();
            this.ckbAddFarmName = new System.Windows.Forms.CheckBox();
            this.ckbJobNames = new System.Windows.Forms.CheckBox();
            this.ckbNewFieldPerAdaptiveGroup = new System.Windows.Forms.CheckBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnFolder = new System.Windows.Forms.Button();
            this.txtFolder = new System.Windows.Forms.TextBox();
            this.cbCoords = new System.Windows.Forms.ComboBox();
            this.treeBrands = new System.Windows.Forms.TreeView();
            this.tree = new System.Windows.Forms.TreeView();
            this.btnExpand = new System.Windows.Forms.Button();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.ckbMulti = new System.Windows.Forms.CheckBox();
            this.ckbSelectAll = new System.Windows.Forms.CheckBox();
            this.lbSelect = new System.Windows.Forms.Label();
            this.cbSelect = new System.Windows.Forms.ComboBox();
            this.gbCNH = new System.Windows.Forms.GroupBox();
            this.lbProduto = new System.Windows.Forms.Label();
            this.cbxProductType = new System.Windows.Forms.ComboBox();
            this.ckbSplitFolderByFarm = new System.Windows.Forms.CheckBox();
            this.gbOrgs = new System.Windows.Forms.GroupBox();
            this.btnLimpaLogin = new System.Windows.Forms.Button();
            this.btnAuthOrgs = new System.Windows.Forms.Button();
            this.cbxOrgs = new System.Windows.Forms.ComboBox();
            this.statusStrip.SuspendLayout();
            this.gbSHP.SuspendLayout();
            this.gbGeneric.SuspendLayout();
            this.gbJD.SuspendLayout();
            this.gbJD_Perfil.SuspendLayout();
            this.gbJD_Setup.SuspendLayout();
            this.gbRateSHP.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudRate)).BeginInit();
            this.gbTrimble.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.gbCNH.SuspendLayout();
            this.gbOrgs.SuspendLayout();
            this.SuspendLayout();
            // imageListBrands
            this.imageListBrands.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListBrands.ImageStream")));
            this.imageListBrands.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListBrands.Images.SetKeyName(0, "AGCO-ICON6.png");
            this.imageListBrands.Images.SetKeyName(1, "CNH3-ICON.png");
            this.imageListBrands.Images.SetKeyName(2, "FEND QUADRADO.png");
            this.imageListBrands.Images.SetKeyName(3, "HEXAGON.png");
            this.imageListBrands.Images.SetKeyName(4, "isoxml.png");
            this.imageListBrands.Images.SetKeyName(5, "JACTO2.png");
            this.imageListBrands.Images.SetKeyName(6, "JDP.bmp");
            this.imageListBrands.Images.SetKeyName(7, "OpsCenter_ico.png");
            this.imageListBrands.Images.SetKeyName(8, "LP3.png");
            this.imageListBrands.Images.SetKeyName(9, "PLA-ICON.png");
            this.imageListBrands.Images.SetKeyName(10, "pp.png");
            this.imageListBrands.Images.SetKeyName(11, "Raven_Novo.png");
            this.imageListBrands.Images.SetKeyName(12, "SHP.png");
            this.imageListBrands.Images.SetKeyName(13, "solinftec.png");
            this.imageListBrands.Images.SetKeyName(14, "stara1.png");
            this.imageListBrands.Images.SetKeyName(15, "TAP_icon.ico");
            this.imageListBrands.Images.SetKeyName(16, "Topcon_Logo_TallBlueBlackRGB.png");
            this.imageListBrands.Images.SetKeyName(17, "trimble_figura.png");
            this.imageListBrands.Images.SetKeyName(18, "TRIMBLE-ICON7.png");
            this.imageListBrands.Images.SetKeyName(19, "FENDT QUADRADO.jpg");
            this.imageListBrands.Images.SetKeyName(20, "DJI_logo.png");
            this.imageListBrands.Images.SetKeyName(21, "AGRES_logo_cropped.png");
            this.imageListBrands.Images.SetKeyName(22, "FJDynamics_logo.png");
            this.imageListBrands.Images.SetKeyName(23, "Valtra_SYNOREL.png");
            this.imageListBrands.Images.SetKeyName(24, "Massey_SYNOREL.png");
            this.imageListBrands.Images.SetKeyName(25, "JSON_SYNOREL.jpg");
            this.imageListBrands.Images.SetKeyName(26, "AFS.png");
            // statusStrip
            this.statusStrip.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.pbrImport,
            this.lbStatus});
            this.statusStrip.Location = new System.Drawing.Point(0, 782);
            this.statusStrip.Name = "statusStrip";
            this.statusStrip.Size = new System.Drawing.Size(1232, 34);
            this.statusStrip.TabIndex = 17;
            this.statusStrip.Text = "statusStrip1";
            // pbrImport
            this.pbrImport.Name = "pbrImport";
            this.pbrImport.Size = new System.Drawing.Size(150, 26);
            this.pbrImport.Visible = false;
            // lbStatus
            this.lbStatus.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.lbStatus.ForeColor = System.Drawing.Color.Red;
            this.lbStatus.Name = "lbStatus";
            this.lbStatus.Size = new System.Drawing.Size(54, 28);
            this.lbStatus.Text = "label";
            this.lbStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // gbSHP
            this.gbSHP.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.gbSHP.Controls.Add(this.ckbAddInternals);
            this.gbSHP.Controls.Add(this.ckbSubtract);
            this.gbSHP.Controls.Add(this.ckbSplitGroups);
            this.gbSHP.Controls.Add(this.ckbSplitFolder);
            this.gbSHP.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.gbSHP.Location = new System.Drawing.Point(4, 88);
            this.gbSHP.Name = "gbSHP";
            this.gbSHP.Size = new System.Drawing.Size(399, 127);
            this.gbSHP.TabIndex = 0;
            this.gbSHP.TabStop = false;
            this.gbSHP.Text = "Shapefile";
            // ckbAddInternals
            this.ckbAddInternals.AutoSize = true;
            this.ckbAddInternals.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.ckbAddInternals.Location = new System.Drawing.Point(6, 97);
            this.ckbAddInternals.Name = "ckbAddInternals";
            this.ckbAddInternals.Size = new System.Drawing.Size(134, 22);
            this.ckbAddInternals.TabIndex = 1;
            this.ckbAddInternals.Text = "ckbAddInternals";
            this.ckbAddInternals.UseVisualStyleBackColor = true;
            // ckbSubtract
            this.ckbSubtract.AutoSize = true;
            this.ckbSubtract.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.ckbSubtract.Location = new System.Drawing.Point(6, 72);
            this.ckbSubtract.Name = "ckbSubtract";
            this.ckbSubtract.Size = new System.Drawing.Size(109, 22);
            this.ckbSubtract.TabIndex = 0;
            this.ckbSubtract.Text = "ckbSubtract";
            this.ckbSubtract.UseVisualStyleBackColor = true;
            this.ckbSubtract.CheckedChanged += new System.EventHandler(this.ckbSubtract_CheckedChanged);
            // ckbSplitGroups
            this.ckbSplitGroups.AutoSize = true;
            this.ckbSplitGroups.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.ckbSplitGroups.Location = new System.Drawing.Point(6, 47);
            this.ckbSplitGroups.Name = "ckbSplitGroups";
            this.ckbSplitGroups.Size = new System.Drawing.Size(132, 22);
            this.ckbSplitGroups.TabIndex = 0;
            this.ckbSplitGroups.Text = "ckbSplitGroups";
            this.ckbSplitGroups.UseVisualStyleBackColor = true;
            // ckbSplitFolder
            this.ckbSplitFolder.AutoSize = true;
            this.ckbSplitFolder.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.ckbSplitFolder.Location = new System.Drawing.Point(6, 21);
            this.ckbSplitFolder.Name = "ckbSplitFolder";
            this.ckbSplitFolder.Size = new System.Drawing.Size(124, 22);
            this.ckbSplitFolder.TabIndex = 0;
            this.ckbSplitFolder.Text = "ckbSplitFolder";
            this.ckbSplitFolder.UseVisualStyleBackColor = true;
            // gbGeneric
            this.gbGeneric.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.gbGeneric.Controls.Add(this.cbxSplit);
            this.gbGeneric.Controls.Add(this.ckbSplit);
            this.gbGeneric.Controls.Add(this.ckbSegmenta);
            this.gbGeneric.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.gbGeneric.Location = new System.Drawing.Point(4, 5);
            this.gbGeneric.Name = "gbGeneric";
            this.gbGeneric.Size = new System.Drawing.Size(399, 82);
            this.gbGeneric.TabIndex = 18;
            this.gbGeneric.TabStop = false;
            this.gbGeneric.Text = "gbGeneric";
            // cbxSplit
            this.cbxSplit.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxSplit.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.cbxSplit.FormattingEnabled = true;
            this.cbxSplit.Location = new System.Drawing.Point(197, 45);
            this.cbxSplit.Name = "cbxSplit";
            this.cbxSplit.Size = new System.Drawing.Size(194, 26);
            this.cbxSplit.TabIndex = 20;
            // ckbSplit
            this.ckbSplit.AutoSize = true;
            this.ckbSplit.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.ckbSplit.ForeColor = System.Drawing.Color.Red;
            this.ckbSplit.Location = new System.Drawing.Point(6, 49);
            this.ckbSplit.Name = "ckbSplit";
            this.ckbSplit.Size = new System.Drawing.Size(82, 22);
            this.ckbSplit.TabIndex = 19;
            this.ckbSplit.Text = "ckbSplit";
            this.ckbSplit.UseVisualStyleBackColor = true;
            this.ckbSplit.CheckedChanged += new System.EventHandler(this.ckbSplit_CheckedChanged);
            // ckbSegmenta
            this.ckbSegmenta.AutoSize = true;
            this.ckbSegmenta.Checked = true;
            this.ckbSegmenta.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckbSegmenta.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.ckbSegmenta.Location = new System.Drawing.Point(6, 21);
            this.ckbSegmenta.Name = "ckbSegmenta";
            this.ckbSegmenta.Size = new System.Drawing.Size(121, 22);
            this.ckbSegmenta.TabIndex = 18;
            this.ckbSegmenta.Text = "ckbSegmenta";
            this.ckbSegmenta.UseVisualStyleBackColor = true;
            this.ckbSegmenta.CheckedChanged += new System.EventHandler(this.ckbSegmenta_CheckedChanged);
            // gbJD
            this.gbJD.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.gbJD.Controls.Add(this.ckbJD_Perfil);
            this.gbJD.Controls.Add(this.gbJD_Perfil);
            this.gbJD.Controls.Add(this.gbJD_Setup);
            this.gbJD.Controls.Add(this.ckbJD_1800);
            this.gbJD.Controls.Add(this.ckbJD_2600);
            this.gbJD.Controls.Add(this.ckbJD_CC);
            this.gbJD.Controls.Add(this.ckbJD_Gen4_GS3);
            this.gbJD.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.gbJD.Location = new System.Drawing.Point(4, 379);
            this.gbJD.Name = "gbJD";
            this.gbJD.Size = new System.Drawing.Size(399, 170);
            this.gbJD.TabIndex = 19;
            this.gbJD.TabStop = false;
            this.gbJD.Text = "John Deere";
            // ckbJD_Perfil
            this.ckbJD_Perfil.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.ckbJD_Perfil.AutoSize = true;
            this.ckbJD_Perfil.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.ckbJD_Perfil.Location = new System.Drawing.Point(5, 142);
            this.ckbJD_Perfil.Name = "ckbJD_Perfil";
            this.ckbJD_Perfil.Size = new System.Drawing.Size(87, 22);
            this.ckbJD_Perfil.TabIndex = 11;
            this.ckbJD_Perfil.Text = "ckbPerfil";
            this.ckbJD_Perfil.UseVisualStyleBackColor = true;
            // gbJD_Perfil
            this.gbJD_Perfil.Controls.Add(this.cbxJD_Perfil);
            this.gbJD_Perfil.Controls.Add(this.txtPerfil);
            this.gbJD_Perfil.Location = new System.Drawing.Point(197, 75);
            this.gbJD_Perfil.Name = "gbJD_Perfil";
            this.gbJD_Perfil.Size = new System.Drawing.Size(185, 61);
            this.gbJD_Perfil.TabIndex = 10;
            this.gbJD_Perfil.TabStop = false;
            this.gbJD_Perfil.Text = "gbPerfil";
            // cbxJD_Perfil
            this.cbxJD_Perfil.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.cbxJD_Perfil.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.cbxJD_Perfil.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.cbxJD_Perfil.FormattingEnabled = true;
            this.cbxJD_Perfil.Location = new System.Drawing.Point(6, 26);
            this.cbxJD_Perfil.Name = "cbxJD_Perfil";
            this.cbxJD_Perfil.Size = new System.Drawing.Size(173, 26);
            this.cbxJD_Perfil.TabIndex = 10;
            // txtPerfil
            this.txtPerfil.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.txtPerfil.Location = new System.Drawing.Point(6, 26);
            this.txtPerfil.Name = "txtPerfil";
            this.txtPerfil.Size = new System.Drawing.Size(173, 24);
            this.txtPerfil.TabIndex = 0;
            this.txtPerfil.Visible = false;
            // gbJD_Setup
            this.gbJD_Setup.Controls.Add(this.cbxJD_Setup);
            this.gbJD_Setup.Location = new System.Drawing.Point(6, 75);
            this.gbJD_Setup.Name = "gbJD_Setup";
            this.gbJD_Setup.Size = new System.Drawing.Size(185, 61);
            this.gbJD_Setup.TabIndex = 9;
            this.gbJD_Setup.TabStop = false;
            this.gbJD_Setup.Text = "Setup";
            // cbxJD_Setup
            this.cbxJD_Setup.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.cbxJD_Setup.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxJD_Setup.FormattingEnabled = true;
            this.cbxJD_Setup.Location = new System.Drawing.Point(7, 26);
            this.cbxJD_Setup.Name = "cbxJD_Setup";
            this.cbxJD_Setup.Size = new System.Drawing.Size(165, 26);
            this.cbxJD_Setup.TabIndex = 0;
            this.cbxJD_Setup.SelectedIndexChanged += new System.EventHandler(this.cbxJD_Setup_SelectedIndexChanged);
            // ckbJD_1800
            this.ckbJD_1800.Location = new System.Drawing.Point(206, 48);
            this.ckbJD_1800.Name = "ckbJD_1800";
            this.ckbJD_1800.Size = new System.Drawing.Size(160, 22);
            this.ckbJD_1800.TabIndex = 0;
            this.ckbJD_1800.Text = "GreenStar 2 1800";
            this.ckbJD_1800.UseVisualStyleBackColor = true;
            // ckbJD_2600
            this.ckbJD_2600.Location = new System.Drawing.Point(206, 21);
            this.ckbJD_2600.Name = "ckbJD_2600";
            this.ckbJD_2600.Size = new System.Drawing.Size(160, 22);
            this.ckbJD_2600.TabIndex = 0;
            this.ckbJD_2600.Text = "GreenStar 2 2600";
            this.ckbJD_2600.UseVisualStyleBackColor = true;
            // ckbJD_CC
            this.ckbJD_CC.Location = new System.Drawing.Point(6, 48);
            this.ckbJD_CC.Name = "ckbJD_CC";
            this.ckbJD_CC.Size = new System.Drawing.Size(168, 22);
            this.ckbJD_CC.TabIndex = 0;
            this.ckbJD_CC.Text = "Command Ctr (GS2)";
            this.ckbJD_CC.UseVisualStyleBackColor = true;
            // ckbJD_Gen4_GS3
            this.ckbJD_Gen4_GS3.Checked = true;
            this.ckbJD_Gen4_GS3.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckbJD_Gen4_GS3.Location = new System.Drawing.Point(6, 21);
            this.ckbJD_Gen4_GS3.Name = "ckbJD_Gen4_GS3";
            this.ckbJD_Gen4_GS3.Size = new System.Drawing.Size(162, 22);
            this.ckbJD_Gen4_GS3.TabIndex = 0;
            this.ckbJD_Gen4_GS3.Text = "Gen 4 / GreenStar 3";
            this.ckbJD_Gen4_GS3.UseVisualStyleBackColor = true;
            // gbRateSHP
            this.gbRateSHP.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.gbRateSHP.Controls.Add(this.btnPP_Info);
            this.gbRateSHP.Controls.Add(this.lbRate);
            this.gbRateSHP.Controls.Add(this.nudRate);
            this.gbRateSHP.Controls.Add(this.ckbRate);
            this.gbRateSHP.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.gbRateSHP.Location = new System.Drawing.Point(4, 221);
            this.gbRateSHP.Name = "gbRateSHP";
            this.gbRateSHP.Size = new System.Drawing.Size(399, 60);
            this.gbRateSHP.TabIndex = 20;
            this.gbRateSHP.TabStop = false;
            this.gbRateSHP.Text = "gbRateSHP";
            // btnPP_Info
            this.btnPP_Info.BackColor = System.Drawing.Color.Gold;
            this.btnPP_Info.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            this.btnPP_Info.ForeColor = System.Drawing.Color.Red;
            this.btnPP_Info.Location = new System.Drawing.Point(243, 15);
            this.btnPP_Info.Name = "btnPP_Info";
            this.btnPP_Info.Size = new System.Drawing.Size(139, 35);
            this.btnPP_Info.TabIndex = 24;
            this.btnPP_Info.Text = "btnInfo";
            this.btnPP_Info.UseVisualStyleBackColor = false;
            this.btnPP_Info.Click += new System.EventHandler(this.btnPP_Info_Click);
            // lbRate
            this.lbRate.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.lbRate.Location = new System.Drawing.Point(155, 23);
            this.lbRate.Name = "lbRate";
            this.lbRate.Size = new System.Drawing.Size(57, 20);
            this.lbRate.TabIndex = 23;
            this.lbRate.Text = "lbRate";
            // nudRate
            this.nudRate.DecimalPlaces = 2;
            this.nudRate.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.nudRate.Increment = new decimal(new int[] { 1000, 0, 0, 0 });
            this.nudRate.Location = new System.Drawing.Point(29, 21);
            this.nudRate.Maximum = new decimal(new int[] { 1000000, 0, 0, 0 });
            this.nudRate.Name = "nudRate";
            this.nudRate.Size = new System.Drawing.Size(120, 24);
            this.nudRate.TabIndex = 22;
            // ckbRate
            this.ckbRate.AutoSize = true;
            this.ckbRate.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.ckbRate.Location = new System.Drawing.Point(5, 27);
            this.ckbRate.Name = "ckbRate";
            this.ckbRate.Size = new System.Drawing.Size(18, 17);
            this.ckbRate.TabIndex = 0;
            this.ckbRate.UseVisualStyleBackColor = true;
            this.ckbRate.CheckedChanged += new System.EventHandler(this.ckbRate_CheckedChanged);
            // gbTrimble
            this.gbTrimble.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.gbTrimble.Controls.Add(this.ckbAddFarmName);
            this.gbTrimble.Controls.Add(this.ckbJobNames);
            this.gbTrimble.Controls.Add(this.ckbNewFieldPerAdaptiveGroup);
            this.gbTrimble.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.gbTrimble.Location = new System.Drawing.Point(4, 555);
            this.gbTrimble.Name = "gbTrimble";
            this.gbTrimble.Size = new System.Drawing.Size(399, 106);
            this.gbTrimble.TabIndex = 21;
            this.gbTrimble.TabStop = false;
            this.gbTrimble.Text = "Trimble";
            // ckbAddFarmName
            this.ckbAddFarmName.AutoSize = true;
            this.ckbAddFarmName.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.ckbAddFarmName.Location = new System.Drawing.Point(6, 48);
            this.ckbAddFarmName.Name = "ckbAddFarmName";
            this.ckbAddFarmName.Size = new System.Drawing.Size(154, 22);
            this.ckbAddFarmName.TabIndex = 21;
            this.ckbAddFarmName.Text = "ckbAddFarmName";
            this.ckbAddFarmName.UseVisualStyleBackColor = true;
            // ckbJobNames
            this.ckbJobNames.AutoSize = true;
            this.ckbJobNames.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.ckbJobNames.Location = new System.Drawing.Point(6, 76);
            this.ckbJobNames.Name = "ckbJobNames";
            this.ckbJobNames.Size = new System.Drawing.Size(127, 22);
            this.ckbJobNames.TabIndex = 20;
            this.ckbJobNames.Text = "ckbJobNames";
            this.ckbJobNames.UseVisualStyleBackColor = true;
            // ckbNewFieldPerAdaptiveGroup
            this.ckbNewFieldPerAdaptiveGroup.AutoSize = true;
            this.ckbNewFieldPerAdaptiveGroup.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.ckbNewFieldPerAdaptiveGroup.Location = new System.Drawing.Point(6, 21);
            this.ckbNewFieldPerAdaptiveGroup.Name = "ckbNewFieldPerAdaptiveGroup";
            this.ckbNewFieldPerAdaptiveGroup.Size = new System.Drawing.Size(235, 22);
            this.ckbNewFieldPerAdaptiveGroup.TabIndex = 19;
            this.ckbNewFieldPerAdaptiveGroup.Text = "ckbNewFieldPerAdaptiveGroup";
            this.ckbNewFieldPerAdaptiveGroup.UseVisualStyleBackColor = true;
            // btnOK
            this.btnOK.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.btnOK.Enabled = false;
            this.btnOK.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.btnOK.Location = new System.Drawing.Point(11, 748);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(143, 30);
            this.btnOK.TabIndex = 13;
            this.btnOK.Text = "&OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // btnCancel
            this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.btnCancel.Location = new System.Drawing.Point(161, 748);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(143, 30);
            this.btnCancel.TabIndex = 14;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // btnFolder
            this.btnFolder.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.btnFolder.Location = new System.Drawing.Point(718, 1);
            this.btnFolder.Name = "btnFolder";
            this.btnFolder.Size = new System.Drawing.Size(45, 28);
            this.btnFolder.TabIndex = 16;
            this.btnFolder.Text = "...";
            this.btnFolder.UseVisualStyleBackColor = true;
            this.btnFolder.Click += new System.EventHandler(this.btnFolder_Click);
            // txtFolder
            this.txtFolder.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.txtFolder.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtFolder.Location = new System.Drawing.Point(310, 5);
            this.txtFolder.Name = "txtFolder";
            this.txtFolder.ReadOnly = true;
            this.txtFolder.Size = new System.Drawing.Size(402, 22);
            this.txtFolder.TabIndex = 20;
            this.txtFolder.TabStop = false;
            this.txtFolder.WordWrap = false;
            // cbCoords
            this.cbCoords.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.cbCoords.Enabled = false;
            this.cbCoords.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.2F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.cbCoords.FormattingEnabled = true;
            this.cbCoords.Location = new System.Drawing.Point(310, 749);
            this.cbCoords.Name = "cbCoords";
            this.cbCoords.Size = new System.Drawing.Size(506, 28);
            this.cbCoords.TabIndex = 19;
            // treeBrands
            this.treeBrands.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.treeBrands.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.treeBrands.HideSelection = false;
            this.treeBrands.HotTracking = true;
            this.treeBrands.ImageIndex = 0;
            this.treeBrands.ImageList = this.imageListBrands;
            this.treeBrands.Indent = 35;
            this.treeBrands.ItemHeight = 34;
            this.treeBrands.Location = new System.Drawing.Point(11, 32);
            this.treeBrands.Name = "treeBrands";
            this.treeBrands.SelectedImageIndex = 0;
            this.treeBrands.Size = new System.Drawing.Size(293, 711);
            this.treeBrands.TabIndex = 15;
            this.treeBrands.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.treeBrands_AfterCheck);
            this.treeBrands.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeBrands_AfterSelect);
            // tree
            this.tree.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.tree.CheckBoxes = true;
            this.tree.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.tree.FullRowSelect = true;
            this.tree.Location = new System.Drawing.Point(310, 65);
            this.tree.Name = "tree";
            this.tree.Size = new System.Drawing.Size(504, 678);
            this.tree.TabIndex = 18;
            this.tree.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.tree_AfterCheck);
            // btnExpand
            this.btnExpand.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.btnExpand.Location = new System.Drawing.Point(769, 1);
            this.btnExpand.Name = "btnExpand";
            this.btnExpand.Size = new System.Drawing.Size(45, 28);
            this.btnExpand.TabIndex = 22;
            this.btnExpand.Text = ">>";
            this.btnExpand.UseVisualStyleBackColor = true;
            this.btnExpand.Visible = false;
            this.btnExpand.Click += new System.EventHandler(this.btnExpand_Click);
            // splitContainer1
            this.splitContainer1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.splitContainer1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            // splitContainer1.Panel1
            this.splitContainer1.Panel1.Controls.Add(this.btnCancel);
            this.splitContainer1.Panel1.Controls.Add(this.btnOK);
            this.splitContainer1.Panel1.Controls.Add(this.ckbMulti);
            this.splitContainer1.Panel1.Controls.Add(this.ckbSelectAll);
            this.splitContainer1.Panel1.Controls.Add(this.lbSelect);
            this.splitContainer1.Panel1.Controls.Add(this.cbSelect);
            this.splitContainer1.Panel1.Controls.Add(this.btnExpand);
            this.splitContainer1.Panel1.Controls.Add(this.tree);
            this.splitContainer1.Panel1.Controls.Add(this.treeBrands);
            this.splitContainer1.Panel1.Controls.Add(this.cbCoords);
            this.splitContainer1.Panel1.Controls.Add(this.txtFolder);
            this.splitContainer1.Panel1.Controls.Add(this.btnFolder);
            this.splitContainer1.Panel1MinSize = 790;
            // splitContainer1.Panel2
            this.splitContainer1.Panel2.AutoScroll = true;
            this.splitContainer1.Panel2.Controls.Add(this.gbCNH);
            this.splitContainer1.Panel2.Controls.Add(this.gbOrgs);
            this.splitContainer1.Panel2.Controls.Add(this.gbTrimble);
            this.splitContainer1.Panel2.Controls.Add(this.gbRateSHP);
            this.splitContainer1.Panel2.Controls.Add(this.gbJD);
            this.splitContainer1.Panel2.Controls.Add(this.gbGeneric);
            this.splitContainer1.Panel2.Controls.Add(this.gbSHP);
            this.splitContainer1.Size = new System.Drawing.Size(1232, 782);
            this.splitContainer1.SplitterDistance = 820;
            this.splitContainer1.TabIndex = 18;
            // ckbMulti
            this.ckbMulti.AutoSize = true;
            this.ckbMulti.Location = new System.Drawing.Point(12, 6);
            this.ckbMulti.Name = "ckbMulti";
            this.ckbMulti.Size = new System.Drawing.Size(97, 20);
            this.ckbMulti.TabIndex = 38;
            this.ckbMulti.Text = "Multi Export";
            this.ckbMulti.UseVisualStyleBackColor = true;
            this.ckbMulti.CheckedChanged += new System.EventHandler(this.ckbMulti_CheckedChanged);
            // ckbSelectAll
            this.ckbSelectAll.AutoSize = true;
            this.ckbSelectAll.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.ckbSelectAll.Location = new System.Drawing.Point(310, 33);
            this.ckbSelectAll.Name = "ckbSelectAll";
            this.ckbSelectAll.Size = new System.Drawing.Size(110, 22);
            this.ckbSelectAll.TabIndex = 37;
            this.ckbSelectAll.Text = "ckbSelectAll";
            this.ckbSelectAll.UseVisualStyleBackColor = true;
            this.ckbSelectAll.CheckedChanged += new System.EventHandler(this.ckbSelectAll_CheckedChanged);
            // lbSelect
            this.lbSelect.AutoSize = true;
            this.lbSelect.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.2F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.lbSelect.Location = new System.Drawing.Point(310, 59);
            this.lbSelect.Name = "lbSelect";
            this.lbSelect.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.lbSelect.Size = new System.Drawing.Size(69, 20);
            this.lbSelect.TabIndex = 36;
            this.lbSelect.Text = "lbSelect";
            this.lbSelect.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lbSelect.Visible = false;
            // cbSelect
            this.cbSelect.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.cbSelect.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.cbSelect.FormattingEnabled = true;
            this.cbSelect.Location = new System.Drawing.Point(501, 33);
            this.cbSelect.Name = "cbSelect";
            this.cbSelect.Size = new System.Drawing.Size(313, 26);
            this.cbSelect.TabIndex = 35;
            this.cbSelect.SelectedIndexChanged += new System.EventHandler(this.cbSelect_SelectedIndexChanged);
            // gbCNH
            this.gbCNH.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.gbCNH.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.gbCNH.Controls.Add(this.lbProduto);
            this.gbCNH.Controls.Add(this.cbxProductType);
            this.gbCNH.Controls.Add(this.ckbSplitFolderByFarm);
            this.gbCNH.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.gbCNH.Location = new System.Drawing.Point(4, 287);
            this.gbCNH.Name = "gbCNH";
            this.gbCNH.Size = new System.Drawing.Size(399, 86);
            this.gbCNH.TabIndex = 23;
            this.gbCNH.TabStop = false;
            this.gbCNH.Text = "CNH";
            // lbProduto
            this.lbProduto.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.lbProduto.Location = new System.Drawing.Point(7, 53);
            this.lbProduto.Name = "lbProduto";
            this.lbProduto.Size = new System.Drawing.Size(108, 20);
            this.lbProduto.TabIndex = 3;
            this.lbProduto.Text = "lbProduto";
            // cbxProductType
            this.cbxProductType.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.cbxProductType.FormattingEnabled = true;
            this.cbxProductType.Location = new System.Drawing.Point(124, 49);
            this.cbxProductType.Name = "cbxProductType";
            this.cbxProductType.Size = new System.Drawing.Size(258, 26);
            this.cbxProductType.TabIndex = 2;
            this.cbxProductType.SelectedIndexChanged += new System.EventHandler(this.cbxProductType_SelectedIndexChanged);
            // ckbSplitFolderByFarm
            this.ckbSplitFolderByFarm.AutoSize = true;
            this.ckbSplitFolderByFarm.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.ckbSplitFolderByFarm.Location = new System.Drawing.Point(6, 21);
            this.ckbSplitFolderByFarm.Name = "ckbSplitFolderByFarm";
            this.ckbSplitFolderByFarm.Size = new System.Drawing.Size(176, 22);
            this.ckbSplitFolderByFarm.TabIndex = 1;
            this.ckbSplitFolderByFarm.Text = "ckbSplitFolderByFarm";
            this.ckbSplitFolderByFarm.UseVisualStyleBackColor = true;
            // gbOrgs
            this.gbOrgs.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.gbOrgs.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.gbOrgs.Controls.Add(this.btnLimpaLogin);
            this.gbOrgs.Controls.Add(this.btnAuthOrgs);
            this.gbOrgs.Controls.Add(this.cbxOrgs);
            this.gbOrgs.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.gbOrgs.Location = new System.Drawing.Point(4, 667);
            this.gbOrgs.Name = "gbOrgs";
            this.gbOrgs.Size = new System.Drawing.Size(399, 101);
            this.gbOrgs.TabIndex = 22;
            this.gbOrgs.TabStop = false;
            this.gbOrgs.Text = "gbOrgs";
            // btnLimpaLogin
            this.btnLimpaLogin.BackColor = System.Drawing.SystemColors.Control;
            this.btnLimpaLogin.Enabled = false;
            this.btnLimpaLogin.Location = new System.Drawing.Point(6, 60);
            this.btnLimpaLogin.Name = "btnLimpaLogin";
            this.btnLimpaLogin.Size = new System.Drawing.Size(376, 32);
            this.btnLimpaLogin.TabIndex = 24;
            this.btnLimpaLogin.Text = "Apagar dados de login";
            this.btnLimpaLogin.UseVisualStyleBackColor = false;
            this.btnLimpaLogin.Click += new System.EventHandler(this.btnLimpaLogin_Click);
            // btnAuthOrgs
            this.btnAuthOrgs.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.btnAuthOrgs.Location = new System.Drawing.Point(320, 26);
            this.btnAuthOrgs.Name = "btnAuthOrgs";
            this.btnAuthOrgs.Size = new System.Drawing.Size(41, 27);
            this.btnAuthOrgs.TabIndex = 1;
            this.btnAuthOrgs.Text = "*";
            this.btnAuthOrgs.UseVisualStyleBackColor = true;
            this.btnAuthOrgs.Click += new System.EventHandler(this.btnAuthOrgs_Click);
            // cbxOrgs
            this.cbxOrgs.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.cbxOrgs.FormattingEnabled = true;
            this.cbxOrgs.Location = new System.Drawing.Point(6, 26);
            this.cbxOrgs.Name = "cbxOrgs";
            this.cbxOrgs.Size = new System.Drawing.Size(298, 26);
            this.cbxOrgs.TabIndex = 0;
            this.cbxOrgs.SelectedIndexChanged += new System.EventHandler(this.cbxOrgs_SelectedIndexChanged);
            // EXPORT
            this.AutoScaleDimensions = new System.Drawing.SizeF(120F, 120F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(1232, 816);
            this.Controls.Add(this.statusStrip);
            this.Controls.Add(this.splitContainer1);
            this.MinimumSize = new System.Drawing.Size(700, 500);
            this.Name = "EXPORT";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Export Data";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.EXPORT_FormClosing);
            this.Shown += new System.EventHandler(this.EXPORT_Shown);
            this.statusStrip.ResumeLayout(false);
            this.statusStrip.PerformLayout();
            this.gbSHP.ResumeLayout(false);
            this.gbSHP.PerformLayout();
            this.gbGeneric.ResumeLayout(false);
            this.gbGeneric.PerformLayout();
            this.gbJD.ResumeLayout(false);
            this.gbJD.PerformLayout();
            this.gbJD_Perfil.ResumeLayout(false);
            this.gbJD_Perfil.PerformLayout();
            this.gbJD_Setup.ResumeLayout(false);
            this.gbRateSHP.ResumeLayout(false);
            this.gbRateSHP.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudRate)).EndInit();
            this.gbTrimble.ResumeLayout(false);
            this.gbTrimble.PerformLayout();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel1.PerformLayout();
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.gbCNH.ResumeLayout(false);
            this.gbCNH.PerformLayout();
            this.gbOrgs.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.ImageList imageListBrands;
        private System.Windows.Forms.StatusStrip statusStrip;
        private System.Windows.Forms.ToolStripProgressBar pbrImport;
        private System.Windows.Forms.ToolStripStatusLabel lbStatus;
        private System.Windows.Forms.GroupBox gbSHP;
        private System.Windows.Forms.CheckBox ckbSplitGroups;
        private System.Windows.Forms.CheckBox ckbSplitFolder;
        private System.Windows.Forms.GroupBox gbGeneric;
        private System.Windows.Forms.CheckBox ckbSegmenta;
        private System.Windows.Forms.GroupBox gbJD;
        private System.Windows.Forms.CheckBox ckbJD_Perfil;
        private System.Windows.Forms.GroupBox gbJD_Perfil;
        private System.Windows.Forms.ComboBox cbxJD_Perfil;
        private System.Windows.Forms.TextBox txtPerfil;
        private System.Windows.Forms.GroupBox gbJD_Setup;
        private System.Windows.Forms.ComboBox cbxJD_Setup;
        private System.Windows.Forms.CheckBox ckbJD_1800;
        private System.Windows.Forms.CheckBox ckbJD_2600;
        private System.Windows.Forms.CheckBox ckbJD_CC;
        private System.Windows.Forms.CheckBox ckbJD_Gen4_GS3;
        private System.Windows.Forms.GroupBox gbRateSHP;
        private System.Windows.Forms.Button btnPP_Info;
        private System.Windows.Forms.Label lbRate;
        private System.Windows.Forms.NumericUpDown nudRate;
        private System.Windows.Forms.CheckBox ckbRate;
        private System.Windows.Forms.GroupBox gbTrimble;
        private System.Windows.Forms.CheckBox ckbJobNames;
        private System.Windows.Forms.CheckBox ckbNewFieldPerAdaptiveGroup;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnFolder;
        private System.Windows.Forms.TextBox txtFolder;
        private System.Windows.Forms.ComboBox cbCoords;
        private System.Windows.Forms.TreeView treeBrands;
        private System.Windows.Forms.TreeView tree;
        private System.Windows.Forms.Button btnExpand;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.GroupBox gbOrgs;
        private System.Windows.Forms.Button btnAuthOrgs;
        private System.Windows.Forms.ComboBox cbxOrgs;
        private System.Windows.Forms.CheckBox ckbSubtract;
        private System.Windows.Forms.CheckBox ckbAddInternals;
        private System.Windows.Forms.Label lbSelect;
        private System.Windows.Forms.ComboBox cbSelect;
        private System.Windows.Forms.CheckBox ckbSelectAll;
        private System.Windows.Forms.GroupBox gbCNH;
        private System.Windows.Forms.CheckBox ckbSplitFolderByFarm;
        private System.Windows.Forms.CheckBox ckbMulti;
        private System.Windows.Forms.ComboBox cbxProductType;
        private System.Windows.Forms.Label lbProduto;
        private System.Windows.Forms.CheckBox ckbAddFarmName;
        private System.Windows.Forms.Button btnLimpaLogin;
        private System.Windows.Forms.ComboBox cbxSplit;
        private System.Windows.Forms.CheckBox ckbSplit;
        #endregion
    }
}
