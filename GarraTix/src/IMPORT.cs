using System;
using System.Windows.Forms;
using System.IO;
using System.Linq;
using AgGateway.ADAPT.Plugins;
using AgGateway.ADAPT.ApplicationDataModel.ADM;
using System.Collections.Generic;
using Brands = GarraTix.Utils.Brands;
using Teltano.AGCO;
using Teltano.Shapefile;
using Teltano.CNH;
using Teltano.Topcon;
using Teltano.Topcon.TAP;
using System.Text;
using Teltano.ISOXML;
using Teltano.JD;
using Teltano.JACTO;
using Teltano.TRIMBLE;
#if GARRATIX_CARDS
using Teltano.TRIMBLE.TAS_Cloud_API;
#endif
using Teltano.FieldData;
using Teltano.STARA;
using Teltano.PrecisionPlanting;
#if GARRATIX_CARDS
using Teltano.PrecisionPlanting.Utils;
#endif
using System.Drawing;
using System.Drawing.Drawing2D;
using GarraTix.Models;
using static GarraTix.Utils;
using Teltano.GeoJson;
using GarraTix.OAuth2;
using Point = System.Drawing.Point;

namespace GarraTix
{
    /// <summary>
    /// Plugin de importacao de dados de diversos fabricantes
    /// </summary>
    public partial class IMPORT : Form
    {
        private object _impInstance = null;

        public IMPORT_RET _importRet = new IMPORT_RET();

        private Brands.Name _selectedBrand = Brands.Name.None;
        private string _selectedFolder = "";
        private string _mappedFolder = "";
        /// <summary>
        /// Both codes start as 4326. The constructor then replaces EPSG_PROJ with the caller's
        /// code.
        /// </summary>
        private int EPSG_ORI = 4326;
        private int EPSG_PROJ = 4326;

        /// <summary>
        /// This drive letter is unmapped when the dialog opens.
        /// </summary>
        private char letra = 'a';
        private string _charTemp = "$$$";
        private List<string> LOpcFiles = new List<string>();

        private bool _convert2shp = false;
        private bool _convertSucess = false;
        private bool _anyEmpty = false;
        /// <summary>
        /// The value -2 marks that no organisation has been selected yet.
        /// </summary>
        private int _currentOrgSelected = -2;
        internal double _fator = 0;
        internal double _distLiga = 2.5;
        internal double _coverageWidth = 0;

        private double form_dpi_scale = 1;
        private double form_WidthOri = 1248;
        private int form_SplitterDistance = 5000;
        private int form_Panel2MinSize = 385;
        private int form_Panel1MinSize = 300;
        private int form_difference = 486;

        private string secret;

        private TRIMBLE_AG _trimbleAg = null;

        private bool _haveReadContents = false;
        private TAP _tap = null;

        private System.ComponentModel.IContainer components = null;
        private StatusStrip statusStrip;
        private ToolStripStatusLabel lbStatus;
        private ToolStripProgressBar pbrImport;
        private TreeView treeBrands;
        private ImageList imageListBrands;
        private Button btnOK;
        private Button btnCancel;
        private Button btnFolder;
        private TextBox txtFolder;
        private ComboBox cbCoords;
        private Button btnExpand;
        private SplitContainer splitContainer1;
        private TreeView tree;
        private GroupBox gbGeneric;
        private CheckBox ckbWorkStatus;
        private CheckBox ckbSubfolders;
        private GroupBox gbOrgs;
        private ComboBox cbxOrgs;
        private Button btnAuthOrgs;
        private CheckBox ckbLandmarks;
        private CheckBox ckbAtts;
        private GroupBox gbPercent;
        private Label txt100;
        private Label txt90;
        private Label txt80;
        private Label txt70;
        private Label txt60;
        private Label txt50;
        private Label txt40;
        private Label txt30;
        private Label txt20;
        private Label txt10;
        private TrackBar trackBar;
        private Label lbSelect;
        private ComboBox cbSelect;
        private Button btnExpandFields;
        private ToolTip toolTip1;
        private GroupBox gbJD;
        private ComboBox cbPerfil;
        private CheckBox ckbPerfil;
        private ToolTip ttPerfil;
        private Button btnConvert;
        private CheckBox ckbGenerateSHP;
        private CheckBox ckbCvtInnerRingsRate;
        private Button btnLimpaLogin;
        private CheckBox ckbCoverages;
        private TextBox txtDistLiga;
        private Label lbDistLiga;
        private CheckBox ckbLinesSHP;
        private TextBox txtCoverageWidth;
        private Label lbCoverageWidth;

        public IMPORT(string secret, int EPSG)
        {
            this.secret = secret;

            // Registering the code-page provider makes legacy encodings available to later file
            // reads.
            System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance);

            InitializeComponent();

            BasePathCheck();

            // Translations must be loaded before any TXT lookup below. Otherwise every label would
            // receive an untranslated key.
            AGK_Translation_Loader.I18n.LoadTranslations(@"C:\Teltano\AgroCAD\Interface\Languages");

            // The language code is cut to its first two letters, such as "pt" from a longer
            // locale. It stays unchanged when the language string has one letter or none.
            if (AGK_Translation_Loader.I18n.language.Length > 1)
                lang = AGK_Translation_Loader.I18n.language.Substring(0, 2);

            Utils.SetDataFolder();

            this.Text = "SynoRel - " + AGK_Translation_Loader.I18n.TXT("@GEI_IMP_title") + "  |  V: " + this.ProductVersion.ToString();
            btnCancel.Text = AGK_Translation_Loader.I18n.TXT("@BT_SAIR");
            btnOK.Text = AGK_Translation_Loader.I18n.TXT("@BT_IMPORTAR");
            btnConvert.Text = AGK_Translation_Loader.I18n.TXT("@CONVERTER_VISUAL_gbConvert") + " SHP";

            lbStatus.Text = "";
            toolTip1.SetToolTip(this.btnExpandFields, AGK_Translation_Loader.I18n.TXT("@Adapt_btnExpandFields"));
            treeBrands.ItemHeight = imageListBrands.ImageSize.Height + 2;

            gbGeneric.Text = AGK_Translation_Loader.I18n.TXT("@GEI_gbGeneric");
            ckbWorkStatus.Text = AGK_Translation_Loader.I18n.TXT("@Adapt_ckbWorkStatus");
            ckbSubfolders.Text = AGK_Translation_Loader.I18n.TXT("@SEL_chkSubpastas");
            gbPercent.Text = AGK_Translation_Loader.I18n.TXT("@Adapt_gb2");
            ckbAtts.Text = AGK_Translation_Loader.I18n.TXT("@GEI_IMP_ckbAtts");
            ckbCvtInnerRingsRate.Text = AGK_Translation_Loader.I18n.TXT("@GEI_IMP_ckbCvtInnerRingsRate");
            ckbGenerateSHP.Text = AGK_Translation_Loader.I18n.TXT("@CONVERTER_VISUAL_gbConvert") + " SHP";
            ckbCoverages.Text = AGK_Translation_Loader.I18n.TXT("@Adapt_ckbCoverages");
            lbCoverageWidth.Text = AGK_Translation_Loader.I18n.TXT("@Trimble_ATT_width");
            ckbLinesSHP.Text = AGK_Translation_Loader.I18n.TXT("@Adapt_ckbLinesSHP");
            lbDistLiga.Text = AGK_Translation_Loader.I18n.TXT("@Adapt_lbDistLiga");
            this.ckbPerfil.Text = AGK_Translation_Loader.I18n.TXT("@JD_IMP_lbPerfil");
            this.ttPerfil.SetToolTip(this.ckbPerfil, AGK_Translation_Loader.I18n.TXT("@GEI_IMP_ttPerfil"));
            gbOrgs.Text = AGK_Translation_Loader.I18n.TXT("@OPC_gb1");
            btnLimpaLogin.Text = AGK_Translation_Loader.I18n.TXT("@TAP_btnLimpaLogin");
            ckbLandmarks.Text = AGK_Translation_Loader.I18n.TXT("@GEI_IMP_ckbLandmarks");

            lbSelect.Text = AGK_Translation_Loader.I18n.TXT("@AUTOSELECT") + ":";

            cbSelect.Items.Add(AGK_Translation_Loader.I18n.TXT("@Adapt_obj_Boundary"));
            cbSelect.Items.Add(AGK_Translation_Loader.I18n.TXT("@Adapt_obj_AdaptiveCurve"));
            cbSelect.Items.Add(AGK_Translation_Loader.I18n.TXT("@Adapt_obj_AbLine"));
            cbSelect.Items.Add(AGK_Translation_Loader.I18n.TXT("@Adapt_obj_AbCurve"));
            cbSelect.Items.Add(AGK_Translation_Loader.I18n.TXT("@Adapt_obj_Pivot"));
            cbSelect.Items.Add(AGK_Translation_Loader.I18n.TXT("@Adapt_obj_Flags"));
            cbSelect.Items.Add(AGK_Translation_Loader.I18n.TXT("@Adapt_obj_Planting"));
            cbSelect.Items.Add(AGK_Translation_Loader.I18n.TXT("@Adapt_obj_Harvesting"));
            cbSelect.Items.Add(AGK_Translation_Loader.I18n.TXT("@Adapt_obj_Fertilizing"));
            cbSelect.Items.Add(AGK_Translation_Loader.I18n.TXT("@Adapt_obj_Tillage"));
            cbSelect.Items.Add(AGK_Translation_Loader.I18n.TXT("@Adapt_obj_DataCollection"));
            cbSelect.Items.Add(AGK_Translation_Loader.I18n.TXT("@Adapt_obj_Unknown"));

            btnExpand.Visible = true;
            this.FormBorderStyle = FormBorderStyle.Sizable;
            this.splitContainer1.FixedPanel = FixedPanel.Panel2;
            this.splitContainer1.IsSplitterFixed = false;
            this.splitContainer1.SplitterDistance = form_SplitterDistance;
            this.splitContainer1.Panel1MinSize = form_Panel1MinSize;
            this.splitContainer1.Panel2MinSize = form_Panel2MinSize;
            this.splitContainer1.Panel2Collapsed = true;
            this.splitContainer1.Panel2.AutoScroll = true;
            // The form is built at full width with the options pane collapsed, so this first call
            // narrows it by form_difference and also fixes the DPI scale for later calls.
            ResizeForm(false);

            // The projection code comes from the caller, while EPSG_ORI keeps its default of 4326.
            EPSG_PROJ = EPSG;

            // The brand list and coordinate list are filled before the controls are enabled,
            // because LiberaControles reads the tree selection.
            PopolateBrands();

            PopulateCS();

            LiberaControles();

            TRIMBLE_AG._apiClient = null;

            // The license provider must be initialised before the feature is validated.
            Teltano.Licensing.LicenseProvider.Initialize(secret, Path.Combine(Utils.basePath, "DLLs"));
            Licensing.ValidateFeature("INTERFACES");

            try
            {
                // Any mapping left on drive letter 'a' is removed. Failure is ignored because the
                // drive may not be mapped.
                Teltano.IO.Subst.UnmapDrive(letra);
            }
            catch { }

            SIGNAL_ATT = AGK_Translation_Loader.I18n.TXT("@SignalType");
            // The rate attribute names depend on the language. For any language other than pt, en
            // or es, both names keep whatever values they held before.
            if (lang == "pt")
            {
                RATEACTUAL_ATT = "vrTX_Aplicada";
                RATETARGET_ATT = "vrTX_Alvo";
            }
            else if (lang == "en")
            {
                RATEACTUAL_ATT = "vrRate_Actual";
                RATETARGET_ATT = "vrRate_Target";
            }
            else if (lang == "es")
            {
                RATEACTUAL_ATT = "vrTS_Aplicada";
                RATETARGET_ATT = "vrTS_Ideal";
            }
        }

        /// <summary>
        /// Widens or narrows the form by form_difference while keeping it centred. The first call
        /// measures the DPI scale from the real width against the 1248 design width and scales
        /// form_difference once. For example, a width of 1560 gives a scale of 1.25, which turns
        /// 486 into 608.
        /// </summary>
        private void ResizeForm(bool Expand)
        {
            // A scale of exactly 1 means "not measured yet". If the measured width is exactly 1248
            // the scale stays 1, so the measurement repeats on each call with the same result.
            if (form_dpi_scale == 1)
            {
                form_dpi_scale = (double)this.Width / form_WidthOri;
                form_difference = Convert.ToInt32(form_difference * form_dpi_scale);
            }

            // The pane minimum sizes are scaled only when the scale differs from 1, because
            // unscaled values already match the design layout.
            if (form_dpi_scale != 1)
            {
                this.splitContainer1.SplitterDistance = form_SplitterDistance;
                this.splitContainer1.Panel1MinSize = Convert.ToInt32(form_Panel1MinSize * form_dpi_scale);
                this.splitContainer1.Panel2MinSize = Convert.ToInt32(form_Panel2MinSize * form_dpi_scale);
            }

            Size size = new Size(this.Width, this.Height);
            if (Expand)
            {
                size.Width += (form_difference);
                // Half the width change moves the left edge, so the form grows or shrinks equally
                // on both sides. For example, 608 added moves the form 304 pixels to the left.
                this.Location = new Point(this.Location.X - (form_difference / 2), this.Location.Y);
            }
            else
            {
                size.Width -= (form_difference);
                this.Location = new Point(this.Location.X + (form_difference / 2), this.Location.Y);
            }

            this.Size = size;
        }

        private void PopolateBrands()
        {
            // Any node added to this list is marked as new. As shown, the list stays empty, so no
            // node is marked.
            List<TreeNode> new_brands = new List<TreeNode>();

            // Each node key is the lookup name for its brand, and the icon index must match the
            // order of images in imageListBrands.
            treeBrands.Nodes.Add("AGCO", "AGCO", (int)Brands.Icon.AGCO);
            treeBrands.Nodes.Add("AGRES", "Agres", (int)Brands.Icon.Agres);
            treeBrands.Nodes.Add("CNH", "CNH Industrial", (int)Brands.Icon.CHN);
            treeBrands.Nodes.Add("CNH_AFS", "CNH (AFS Connect)", (int)Brands.Icon.AFS_Connect);
            treeBrands.Nodes.Add("DJI", "DJI", (int)Brands.Icon.DJI);
            treeBrands.Nodes.Add("FENDT", "Fendt", (int)Brands.Icon.Fendt);
            treeBrands.Nodes.Add("FIELDVIEW", "FieldView", (int)Brands.Icon.FieldView);
            treeBrands.Nodes.Add("FJDYNAMICS", "FJDynamics", (int)Brands.Icon.FJDynamics);
            treeBrands.Nodes.Add("GEOJSON", "GeoJSON", (int)Brands.Icon.GeoJson);
            treeBrands.Nodes.Add("HEXAGON", "Hexagon", (int)Brands.Icon.Hexagon);
            treeBrands.Nodes.Add("ISOXML", "Isoxml", (int)Brands.Icon.ISOXML);
            treeBrands.Nodes.Add("JACTO", "Jacto", (int)Brands.Icon.JACTO);
            treeBrands.Nodes.Add("JOHN_DEERE", "John Deere", (int)Brands.Icon.JohnDeere);
            treeBrands.Nodes.Add("JD_OPSCENTER", "JD (Ops. Center)", (int)Brands.Icon.JD_OPSCENTER);
            treeBrands.Nodes.Add("MASSEY", "Massey Ferguson", (int)Brands.Icon.Massey);
            treeBrands.Nodes.Add("PLA", "PLA", (int)Brands.Icon.PLA);
            treeBrands.Nodes.Add("PRECISION_PLANTING", "Precision Planting", (int)Brands.Icon.PrecisionPlanting);
            treeBrands.Nodes.Add("RAVEN", "Raven", (int)Brands.Icon.Raven);
            treeBrands.Nodes.Add("SHP", "Shapefile " + AGK_Translation_Loader.I18n.TXT("@Generic"), (int)Brands.Icon.SHP);
            treeBrands.Nodes.Add("SOLINFTEC", "Solinftec", (int)Brands.Icon.Solinftec);
            treeBrands.Nodes.Add("STARA", "Stara", (int)Brands.Icon.Stara);
            treeBrands.Nodes.Add("TOPCON", "Topcon", (int)Brands.Icon.TOPCON);
            treeBrands.Nodes.Add("TOPCON_TAP_API", "Topcon (TAP)", (int)Brands.Icon.TOPCON_TAP_API);
            treeBrands.Nodes.Add("TRIMBLE", "Trimble", (int)Brands.Icon.TRIMBLE);
            // This node reuses the TRIMBLE icon, so the two Trimble entries differ only by key and
            // text.
            treeBrands.Nodes.Add("TRIMBLE_AG", "Trimble (TAS)", (int)Brands.Icon.TRIMBLE);
            treeBrands.Nodes.Add("VALTRA", "Valtra", (int)Brands.Icon.Valtra);
            treeBrands.Nodes.Add("VERION", "Verion", (int)Brands.Icon.Verion);

            foreach (TreeNode node in new_brands)
            {
                node.Text += " [NEW]";
                node.ForeColor = Color.Red;
                node.BackColor = Color.LightYellow;
            }
        }

        /// <summary>
        /// Returns whether data can be loaded and the EPSG code to use. Once coordinates are
        /// allowed, every later call returns the input code unchanged without asking the engine
        /// again.
        /// </summary>
        internal static (bool, int) CS_CHECK(double lat, double lon, int EPSG_IN)
        {
            if (_CS_ALLOWED)
                return (true, EPSG_IN);

            int status = 0;
            bool canLoad = _CS_CHECKED;
            int EPSG = EPSG_IN;

            // Input in EPSG 4326 (geographic lat/lon) needs no check, so coordinates are allowed
            // and the result is remembered for later calls.
            if(EPSG == 4326)
            {
                _CS_ALLOWED = _CS_CHECKED = canLoad = true;
            }

            // The engine lookup runs only while no earlier call has settled the check, so at most
            // one call asks the engine for a decision.
            if (!_CS_CHECKED)
            {
                (_CS_ALLOWED, status) = AGE.SYNOREL.AGE_CSYS_AUTO(lat, lon);

                switch (status)
                {
                    // Status 1 and 0 both allow coordinates and loading.
                    case 1:
                    case 0:
                        _CS_CHECKED = _CS_ALLOWED = true;
                        canLoad = true;
                        break;
                    // Status -1 still lets the data load but turns coordinates off. Because the
                    // check is marked done, later calls do not ask the engine again.
                    case -1:
                        _CS_CHECKED = true;
                        _CS_ALLOWED = false;
                        canLoad = true;
                        break;
                }

                // After an engine lookup the returned code is the one the engine reports, which
                // replaces the input code. Any status other than 1, 0 or -1 leaves canLoad false
                // and the check unsettled, so the next call asks again.
                EPSG = Convert.ToInt32(AGE.COORDINATES.AE_EPSG_CODE);
            }

            return (canLoad, EPSG);
        }

        /// <summary>
        /// Sets which controls are enabled for the selected brand and builds a status hint telling
        /// the user which folder or files to pick. It first resets the shared controls to disabled,
        /// so each brand enables only what it needs.
        /// </summary>
        private void LiberaControles()
        {
            btnFolder.Enabled = true;
            cbCoords.Enabled = false;
            gbGeneric.Enabled = false;
            cbxOrgs.Enabled = false;
            btnLimpaLogin.Enabled = false;
            ckbLandmarks.Enabled = false;
            ckbAtts.Enabled = false;
            gbJD.Enabled = false;

            // With no brand selected, only the hint to choose a manufacturer is shown, and the
            // folder button is disabled again.
            if (treeBrands.SelectedNode != null)
            {
                gbGeneric.Enabled = true;
                string tipolog = string.Empty;
                switch (this._selectedBrand)
                {
                    case Brands.Name.AGCO:
                        {
                            ckbSubfolders.Enabled = false;
                            ckbWorkStatus.Enabled = true;
                            ckbAtts.Enabled = true;
                            gbPercent.Enabled = true;
                            tipolog = "\"Taskdata\" " + AGK_Translation_Loader.I18n.TXT("@Ou") + " " + AGK_Translation_Loader.I18n.TXT("@QueContenham") + " " + AGK_Translation_Loader.I18n.TXT("@Files") + " \".shp\"";
                            break;
                        }
                    case Brands.Name.AGRES:
                        {
                            ckbSubfolders.Enabled = true;
                            ckbWorkStatus.Enabled = false;
                            ckbAtts.Enabled = true;
                            gbPercent.Enabled = true;
                            tipolog = AGK_Translation_Loader.I18n.TXT("@QueContenham") + " " + AGK_Translation_Loader.I18n.TXT("@Files") + " \".shp\"";

                            break;
                        }
                    case Brands.Name.CNH:
                        {
                            ckbSubfolders.Enabled = false;
                            ckbWorkStatus.Enabled = true;
                            ckbAtts.Enabled = true;
                            gbPercent.Enabled = true;
                            tipolog = "\".cn1\" " + AGK_Translation_Loader.I18n.TXT("@Ou") + " \"Taskdata\"";
                            break;
                        }
                    case Brands.Name.DJI:
                        {
                            ckbSubfolders.Enabled = true;
                            ckbWorkStatus.Enabled = false;
                            ckbAtts.Enabled = true;
                            gbPercent.Enabled = true;
                            tipolog = AGK_Translation_Loader.I18n.TXT("@QueContenham") + " " + AGK_Translation_Loader.I18n.TXT("@Files") + " \".shp\"";
                            break;
                        }
                    case Brands.Name.FENDT:
                    case Brands.Name.MASSEY:
                    case Brands.Name.VALTRA:
                        {
                            ckbSubfolders.Enabled = true;
                            ckbWorkStatus.Enabled = false;
                            ckbAtts.Enabled = true;
                            gbPercent.Enabled = true;
                            tipolog = AGK_Translation_Loader.I18n.TXT("@QueContenham") + " " + AGK_Translation_Loader.I18n.TXT("@Files") + " \".zip\"";
                            break;
                        }
                    case Brands.Name.FIELDVIEW:
                        {
                            ckbSubfolders.Enabled = false;
                            ckbWorkStatus.Enabled = true;
                            ckbAtts.Enabled = true;
                            gbPercent.Enabled = true;
                            tipolog = AGK_Translation_Loader.I18n.TXT("@QueContenham") + " " + AGK_Translation_Loader.I18n.TXT("@Files") + " \".dat\"";
                            break;
                        }
                    // FJDynamics and Shapefile are the only brands that enable the coordinate
                    // system list.
                    case Brands.Name.FJDYNAMICS:
                        {
                            cbCoords.Enabled = true;
                            ckbSubfolders.Enabled = true;
                            ckbWorkStatus.Enabled = false;
                            ckbAtts.Enabled = true;
                            gbPercent.Enabled = true;
                            tipolog = AGK_Translation_Loader.I18n.TXT("@QueContenham") + " " + AGK_Translation_Loader.I18n.TXT("@Files") + " \".shp\"";
                            break;
                        }
                    // GeoJSON changes only the hint, so the subfolder, attribute and percent
                    // options keep their states from the previously selected brand.
                    case Brands.Name.GEOJSON:
                        {
                            tipolog = AGK_Translation_Loader.I18n.TXT("@QueContenham") + " " + AGK_Translation_Loader.I18n.TXT("@Files") + " \".gjson\"";
                            break;
                        }
                    case Brands.Name.HEXAGON:
                        {
                            ckbSubfolders.Enabled = true;
                            ckbWorkStatus.Enabled = false;
                            ckbAtts.Enabled = true;
                            gbPercent.Enabled = true;
                            tipolog = AGK_Translation_Loader.I18n.TXT("@QueContenham") + " " + AGK_Translation_Loader.I18n.TXT("@Files") + " \".shp\"";
                            break;
                        }
                    case Brands.Name.ISOXML:
                        {
                            ckbSubfolders.Enabled = false;
                            ckbWorkStatus.Enabled = true;
                            ckbAtts.Enabled = true;
                            gbPercent.Enabled = true;
                            tipolog = "\"Taskdata\"";
                            break;
                        }
                    case Brands.Name.JACTO:
                        {
                            ckbSubfolders.Enabled = true;
                            ckbWorkStatus.Enabled = false;
                            ckbAtts.Enabled = true;
                            gbPercent.Enabled = true;
                            tipolog = AGK_Translation_Loader.I18n.TXT("@QueContenham") + " " + AGK_Translation_Loader.I18n.TXT("@Files") + " \".shp\"";

                            break;
                        }
                    case Brands.Name.JOHN_DEERE:
                        {
                            ckbSubfolders.Enabled = false;
                            ckbWorkStatus.Enabled = true;
                            ckbAtts.Enabled = true;
                            gbPercent.Enabled = true;
                            gbJD.Enabled = true;

                            tipolog = "\"GS3_2630\", \"JD-Data\", \"Gen4\", \"GS2_1800\", \"RCD\" " + AGK_Translation_Loader.I18n.TXT("@Ou") + " \"Command_Center\"";
                            break;
                        }
                    // Ops Center data is not read from a folder, so folder picking and every
                    // generic option are turned off. btnConvert and ckbGenerateSHP are disabled
                    // here but are never re-enabled in this method.
                    case Brands.Name.JD_OPSCENTER:
                        {
                            btnConvert.Enabled = false;
                            ckbGenerateSHP.Enabled = false;
                            ckbSubfolders.Enabled = false;
                            ckbWorkStatus.Enabled = false;
                            ckbAtts.Enabled = false;
                            gbPercent.Enabled = false;
                            gbGeneric.Enabled = false;
                            btnFolder.Enabled = false;
                            tipolog = "";
                            break;
                        }
                    case Brands.Name.PLA:
                        {
                            ckbSubfolders.Enabled = true;
                            ckbWorkStatus.Enabled = false;
                            ckbAtts.Enabled = true;
                            gbPercent.Enabled = true;
                            tipolog = AGK_Translation_Loader.I18n.TXT("@QueContenham") + " " + AGK_Translation_Loader.I18n.TXT("@Files") + " \".shp\"";
                            break;
                        }
                    case Brands.Name.PRECISION_PLANTING:
                        {
                            ckbSubfolders.Enabled = false;
                            ckbWorkStatus.Enabled = true;
                            ckbAtts.Enabled = true;
                            gbPercent.Enabled = true;
                            tipolog = "\"SendTo2020\" " + AGK_Translation_Loader.I18n.TXT("@Ou") + " " + AGK_Translation_Loader.I18n.TXT("@QueContenham") + " " + AGK_Translation_Loader.I18n.TXT("@Files") + " \".2020\" " + AGK_Translation_Loader.I18n.TXT("@Ou") + " \".dat\"";
                            break;
                        }
                    case Brands.Name.RAVEN:
                        {
                            ckbSubfolders.Enabled = true;
                            ckbWorkStatus.Enabled = false;
                            ckbAtts.Enabled = true;
                            gbPercent.Enabled = true;
                            tipolog = AGK_Translation_Loader.I18n.TXT("@QueContenham") + " " + AGK_Translation_Loader.I18n.TXT("@Files") + " \".shp\"";

                            break;
                        }
                    case Brands.Name.SHP:
                        {
                            cbCoords.Enabled = true;
                            ckbSubfolders.Enabled = true;
                            ckbWorkStatus.Enabled = false;
                            ckbAtts.Enabled = true;
                            gbPercent.Enabled = true;
                            tipolog = AGK_Translation_Loader.I18n.TXT("@QueContenham") + " " + AGK_Translation_Loader.I18n.TXT("@Files") + " \".shp\"";

                            break;
                        }
                    case Brands.Name.SOLINFTEC:
                        {
                            ckbSubfolders.Enabled = true;
                            ckbWorkStatus.Enabled = false;
                            ckbAtts.Enabled = true;
                            gbPercent.Enabled = true;
                            tipolog = AGK_Translation_Loader.I18n.TXT("@QueContenham") + " " + AGK_Translation_Loader.I18n.TXT("@Files") + " \".shp\"";
                            break;
                        }
                    case Brands.Name.STARA:
                        {
                            ckbSubfolders.Enabled = true;
                            ckbWorkStatus.Enabled = false;
                            ckbAtts.Enabled = true;
                            gbPercent.Enabled = true;
                            tipolog = AGK_Translation_Loader.I18n.TXT("@QueContenham") + " " + AGK_Translation_Loader.I18n.TXT("@Files") + " \".shp\"";
                            break;
                        }
                    case Brands.Name.TOPCON:
                        {
                            ckbSubfolders.Enabled = true;
                            ckbWorkStatus.Enabled = false;
                            ckbAtts.Enabled = true;
                            gbPercent.Enabled = true;
                            tipolog = AGK_Translation_Loader.I18n.TXT("@QueContenham") + " " + AGK_Translation_Loader.I18n.TXT("@Files") + " \".shp\"";
                            break;
                        }
                    // Selecting this brand opens the import/export dialog modally from inside the
                    // control update, so the status text is set only after that dialog closes.
                    case Brands.Name.TOPCON_TAP:
                        {
                            ckbSubfolders.Enabled = false;
                            ckbWorkStatus.Enabled = false;
                            ckbAtts.Enabled = false;
                            gbPercent.Enabled = false;
                            tipolog = "";
                            var teste = new IMPORT_EXPORT();
                            teste.ShowDialog();
                            teste.Dispose();
                            break;
                        }
                    // The clear-login button is enabled only when stored credentials already
                    // exist. This case has no braces and leaves the hint empty.
                    case Brands.Name.TOPCON_TAP_API:
                        var teste1 = new TAP(4326);

                        if (ApiCredentials.Credencial_Ler() != null)
                            btnLimpaLogin.Enabled = true;

                        gbGeneric.Enabled = true;
                        btnFolder.Enabled = false;
                        ckbCvtInnerRingsRate.Enabled = false;
                        ckbGenerateSHP.Enabled = false;
                        break;
                    case Brands.Name.TRIMBLE:
                        {
                            ckbSubfolders.Enabled = true;
                            ckbWorkStatus.Enabled = false;
                            ckbAtts.Enabled = true;
                            gbPercent.Enabled = true;
                            tipolog = "\"AgGPS\" " + AGK_Translation_Loader.I18n.TXT("@Ou") + " \"AgData\"";
                            break;
                        }
                    // Trimble TAS works through organisations instead of a folder, so the
                    // organisation list and landmarks option replace the folder controls.
                    case Brands.Name.TRIMBLE_AG:
                        {
                            gbGeneric.Enabled = false;
                            cbxOrgs.Enabled = true;
                            btnFolder.Enabled = false;
                            ckbLandmarks.Enabled = true;
                            break;
                        }
                    case Brands.Name.VERION:
                        {
                            cbCoords.Enabled = false;
                            ckbSubfolders.Enabled = true;
                            ckbWorkStatus.Enabled = false;
                            ckbAtts.Enabled = true;
                            gbPercent.Enabled = true;
                            tipolog = AGK_Translation_Loader.I18n.TXT("@QueContenham") + " " + AGK_Translation_Loader.I18n.TXT("@Files") + " \"WorkReg.txt\"";
                            break;
                        }
                }

                // Brands that set no hint leave tipolog empty, so only the "pick folder" text is
                // shown.
                lbStatus.Text = AGK_Translation_Loader.I18n.TXT("@PickFolder") + " " + tipolog;
            }
            else
            {
                btnFolder.Enabled = false;
                lbStatus.Text = AGK_Translation_Loader.I18n.TXT("@GEI_lbStatus_SelFabricante");
            }
        }

        /// <summary>
        /// Loads one coordinate system per line from the CS file and preselects the 4326 entry. If
        /// the file is missing, the list stays empty.
        /// </summary>
        private void PopulateCS()
        {
            if (File.Exists(Utils._csFile))
            {
                string[] linesCS = File.ReadAllLines(Utils._csFile, Encoding.Default);
                cbCoords.Items.AddRange(linesCS);
                // If no line starts with "4326;", the index is -1 and nothing is selected.
                cbCoords.SelectedIndex = FindLLIndex(linesCS.ToList<string>());
            }
        }

        /// <summary>
        /// Returns the index of the first line starting with "4326;", or -1 if there is none.
        /// </summary>
        private int FindLLIndex(List<string> csList)
        {
            return csList.FindIndex(x => x.StartsWith("4326;"));
        }
    }
}
