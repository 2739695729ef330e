using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using GarraTix.Models;
using NetTopologySuite.Geometries;
#if GARRATIX_CARDS
using Teltano.DateTimeUtils;
#endif
#if GARRATIX_CARDS
using Teltano.FieldData.Models;
#endif
using Teltano.GeoAPI;
#if GARRATIX_CARDS
using Teltano.GeoAPI.Shapefile;
#endif
using Teltano.IO;
#if GARRATIX_CARDS
using Teltano.JD.Models;
#endif
#if GARRATIX_CARDS
using Teltano.Topcon.Models;
#endif
using Teltano.Utils;
#if GARRATIX_CARDS
using Teltano.STARA.Models;
#endif
using System.Drawing;
using AGK_Translation_Loader;
#if GARRATIX_CARDS
using static Teltano.Topcon.Models.Prescription;
#endif
using Trimble.Ag.FarmModel;
using Trimble.Ag.FarmModel.Guidance;
using Trimble.Ag.FarmModel.Spatial;
#if GARRATIX_CARDS
using Trimble.Ag.FarmModel.Extensions;
#endif
using Teltano.TRIMBLE;
using Geometry = NetTopologySuite.Geometries.Geometry;
using Line = Trimble.Ag.FarmModel.Spatial.Line;
using Point = Trimble.Ag.FarmModel.Spatial.Point;
using Polygon = Trimble.Ag.FarmModel.Spatial.Polygon;
using Field = Trimble.Ag.FarmModel.Field;
using Client = Trimble.Ag.FarmModel.Client;
using Farm = Trimble.Ag.FarmModel.Farm;
using Convert = System.Convert;
#if GARRATIX_CARDS
using Teltano.GeoAPI.Print;
#endif
using Trimble.Ag.FarmModel.TMX;
#if GARRATIX_CARDS
using Trimble.Ag.DataTransfer;
#endif
#if GARRATIX_CARDS
using View = Trimble.Ag.FarmModel.View;
#endif
using System.Data;
#if GARRATIX_CARDS
using Teltano.AGCO.Models;
#endif
#if GARRATIX_CARDS
using Teltano.GeoJson.Models;
#endif
#if GARRATIX_CARDS
using Teltano.JACTO.Models;
#endif
#if GARRATIX_CARDS
using Teltano.ISOXML.Models;
#endif
#if GARRATIX_CARDS
using AgGateway.ADAPT.ApplicationDataModel.LoggedData;
#endif

namespace GarraTix
{
    public partial class IMPORT : Form
    {

        #region TRIMBLE_AG

        /// <summary>
        /// Builds the client &gt; farm &gt; field tree from the catalog. Fields without a farm go
        /// under one extra node labelled with the not-defined text.
        /// </summary>
        private void PopulateTrimble(Summary _catalog)
        {
            // Counts every client, farm and field visited, including unassigned fields.
            int cnt = -1;

            TreeNode _node;
            TreeNode _nodeFAZ;
            TreeNode _nodeTAL;

            TreeNode[] foundFAZ;
            TreeNode[] foundTAL;
            TreeNode[] foundNodes;

            // Fields with no farm are listed after the loops under the not-defined node (taken here, outside
            // the farm loop, so a catalog without farms lists them too).
            List<Field> fields = _catalog.Fields.Where(x => x.Farm == null).OrderBy(n => n.Name).ToList();

            // Clients are sorted by name, so the tree shows them alphabetically whatever order the
            // catalog uses.
            List<Client> _growers = _catalog.Clients.OrderBy(n => n.Name).ToList();

            for (int i = 0; i < _growers.Count; i++)
            {
                cnt++;
                Client grower = _growers.ElementAt(i);

                // Nodes are looked up before being added, so two catalog entries with the same
                // name share one tree node.
                foundNodes = tree.Nodes.Find(grower.Name, false);
                if (foundNodes.Length == 0)
                    _node = tree.Nodes.Add(grower.Name.ToLowerInvariant(), grower.Name);
                else
                    _node = foundNodes[0];

                // Farms are matched to their client by key, not by name.
                List<Farm> _farms = _catalog.Farms.Where(
                    n => n.Client.Key == grower.Key).OrderBy(n => n.Name).ToList();
                for (int f = 0; f < _farms.Count; f++)
                {
                    cnt++;
                    Farm farm = _farms[f];
                    foundFAZ = _node.Nodes.Find(farm.Name.ToLowerInvariant(), false);
                    if (foundFAZ.Length == 0)
                        _nodeFAZ = _node.Nodes.Add(farm.Name.ToLowerInvariant(), farm.Name);
                    else
                        _nodeFAZ = foundFAZ[0];


                    // Only fields whose farm key matches the current farm. Fields with a null farm
                    // are excluded here to avoid a null dereference.
                    List<Field> _fields = _catalog.Fields.Where(
                        x => x.Farm != null && x.Farm.Key == farm.Key).OrderBy(n => n.Name).ToList();
                    for (int t = 0; t < _fields.Count; t++)
                    {
                        cnt++;
                        Field field = _fields[t];

                        // Node keys are lowercased, so a field whose name differs only in case
                        // reuses the existing node.
                        foundTAL = _nodeFAZ.Nodes.Find(field.Name.ToLowerInvariant(), false);
                        if (foundTAL.Length == 0)
                            _nodeTAL = _nodeFAZ.Nodes.Add(field.Name.ToLowerInvariant(), field.Name);
                        else
                            _nodeTAL = foundTAL[0];

                        AddFieldContents(field, _nodeTAL);
                    }
                }
            }

            // Fields without a farm get one not-defined client node with one not-defined farm node
            // beneath it, both labelled with the same translated text.
            if (fields.Count > 0)
            {
                string _gNone = I18n.TXT("@NotDefinedName");
                _node = tree.Nodes.Add(_gNone, _gNone);
                _nodeFAZ = _node.Nodes.Add(_gNone, _gNone);
                foreach (var field in fields)
                {
                    cnt++;
                    foundTAL = _nodeFAZ.Nodes.Find(field.Name.ToLowerInvariant(), false);
                    if (foundTAL.Length == 0)
                        _nodeTAL = _nodeFAZ.Nodes.Add(field.Name.ToLowerInvariant(), field.Name);
                    else
                        _nodeTAL = foundTAL[0];

                    AddFieldContents(field, _nodeTAL);
                }
            }
        }

        /// <summary>
        /// Adds one child node per importable item of the field. Each node's Tag holds what
        /// extraction needs: a BOUNDARY, a Pattern, a list of Landmark, or a TASK.
        /// </summary>
        private void AddFieldContents(Field field, TreeNode nodeTal)
        {
            TreeNode _itemNode;

            List<Landmark> Landmarks;

            List<Landmark> LandmarksLines = new List<Landmark>();
            List<Landmark> LandmarksPolys = new List<Landmark>();
            List<Landmark> LandmarksPoints = new List<Landmark>();

            if (field.Boundary != null)
            {
                // boundary
                TRIMBLE.BOUNDARY _boundary = new TRIMBLE.BOUNDARY(field.Boundary, field.BoundaryUpdatedUTC);
                string sNode = "(" + TRIMBLE.NomeAmigavel("Boundary") + ")";
                // The timestamp is stored in UTC and shown in local time, e.g. " [dd/MM/yyyy ...]"
                // as given by _dateFormatInfo.
                if (field.BoundaryUpdatedUTC.HasValue)
                    sNode += " [" + field.BoundaryUpdatedUTC.Value.ToLocalTime().ToString(_dateFormatInfo) + "]";

                _itemNode = nodeTal.Nodes.Add(sNode.ToLowerInvariant(), sNode);
                _itemNode.Tag = _boundary;
            }

            if (field.GuidanceGroups.Count > 0)
            {
                List<Pattern> LinePatterns = new List<Pattern>();
                List<Pattern> ABLines = new List<Pattern>();

                foreach (var item in field.GuidanceGroups)
                {
                    List<Pattern> patterns = item.Patterns.ToList();
                    foreach (var pattern in patterns)
                    {
                        // Patterns are classified by runtime type name. Only Curve and ABLine are
                        // listed, and other pattern kinds are skipped.
                        if (pattern.GetType().Name == "Curve")
                            LinePatterns.Add(pattern);
                        else if (pattern.GetType().Name == "ABLine")
                            ABLines.Add(pattern);
                    }
                }

                if (LinePatterns.Count > 0)
                {
                    foreach (var pattern in LinePatterns.OrderBy(x => x.Name).ToList())
                    {
                        string sNode = "(" + TRIMBLE.NomeAmigavel("Curve") + ") " + pattern.Name;
                        if (pattern.UpdatedUTC.HasValue)
                            sNode += " [" + pattern.UpdatedUTC.Value.ToLocalTime().ToString(_dateFormatInfo) + "]";

                        _itemNode = nodeTal.Nodes.Add(sNode.ToLowerInvariant(), sNode);
                        _itemNode.Tag = pattern;
                    }
                }

                if (ABLines.Count > 0)
                {
                    foreach (var pattern in ABLines.OrderBy(x => x.Name).ToList())
                    {
                        string sNode = "(" + TRIMBLE.NomeAmigavel("ABLine") + ") " + pattern.Name;
                        if (pattern.UpdatedUTC.HasValue)
                            sNode += " [" + pattern.UpdatedUTC.Value.ToLocalTime().ToString(_dateFormatInfo) + "]";

                        _itemNode = nodeTal.Nodes.Add(sNode.ToLowerInvariant(), sNode);
                        _itemNode.Tag = pattern;
                    }
                }
            }

            // Landmarks are sorted into lines, polygons and points. Each group becomes its own
            // node type below.
            Landmarks = field.GetLandmarks(true, false).ToList();
            if (Landmarks.Count > 0)
            {
                foreach (var ob in Landmarks)
                {
                    // objetos topograficos
                    if (ob.Type == LandmarkType.Feature)
                    {
                        string _tipo = ob.Geometry.GetType().ToString();
                        // The comparison uses the full type name, so the Trimble Spatial types
                        // must stay in this namespace for the match to hold.
                        if (_tipo == "Trimble.Ag.FarmModel.Spatial.Line")
                        {
                            LandmarksLines.Add(ob);
                        }
                        else if (_tipo == "Trimble.Ag.FarmModel.Spatial.Point")
                        {
                            LandmarksPoints.Add(ob);
                        }
                        else if (_tipo == "Trimble.Ag.FarmModel.Spatial.Polygon" | _tipo == "Trimble.Ag.FarmModel.Spatial.MultiPolygon")
                        {
                            LandmarksPolys.Add(ob);
                        }
                    }
                    // coleta de amostra de solo
                    else if (ob.Type == LandmarkType.SoilSample)
                    {
                        // Soil samples are listed with the point features under the flag node.
                        LandmarksPoints.Add(ob);
                    }
                    else
                    {
                        if (ob.Type == LandmarkType.Tramline || ob.Type == LandmarkType.Pass || ob.Type == LandmarkType.DryArea)
                        {
                            // nao guardar as fronteiras/boundaries como objetos
                            Polygon poly = (Polygon)ob.Geometry;
                            // A tramline, pass or dry area is taken to repeat the boundary when
                            // the first vertex of its first ring exactly equals the first vertex
                            // of any boundary polygon. The coordinates must be equal with no
                            // tolerance.
                            Point pp = poly[0][0];

                            bool _contidoBoundary = false;
                            if (field.Boundary != null)
                            foreach (Polygon pbnd in field.Boundary)
                            {
                                Point pb = pbnd[0][0];
                                if (pp.Latitude == pb.Latitude && pp.Longitude == pb.Longitude)
                                {
                                    _contidoBoundary = true;
                                    break;
                                }
                            }
                            if (_contidoBoundary) continue;
                        }
                        // Every other landmark type, and any tramline, pass or dry area not
                        // matched to the boundary, is listed as an obstacle.
                        LandmarksPolys.Add(ob);
                    }
                }

                if (LandmarksLines.Count > 0)
                {
                    // Line landmarks that share a name become one node, and its Tag is the whole
                    // group. For example, three lines named "Ditch" give one node tagged with a
                    // list of three.
                    List<IGrouping<string, Landmark>> LandmarksAdapt = LandmarksLines.OrderBy(x => x.Name).GroupBy(x => x.Name).ToList();

                    foreach (var lm in LandmarksAdapt)
                    {
                        string sNode = "(" + TRIMBLE.NomeAmigavel("Adaptive") + ") " + lm.Key;
                        // The group's date is taken from its first member only.
                        Landmark oneLM = lm.ToList()[0];
                        if (oneLM.UpdatedUTC.HasValue)
                            sNode += " [" + oneLM.UpdatedUTC.Value.ToLocalTime().ToString(_dateFormatInfo) + "]";

                        _itemNode = nodeTal.Nodes.Add(sNode.ToLowerInvariant(), sNode);
                        _itemNode.Tag = lm.ToList();
                    }
                }

                // All polygon landmarks go under a single obstacle node. The date shown comes from
                // the first one in the list.
                if (LandmarksPolys.Count > 0)
                {
                    string sNode = TRIMBLE.NomeAmigavel("Obstacle");
                    Landmark ala = LandmarksPolys[0];
                    if (ala.UpdatedUTC.HasValue)
                        sNode += " [" + ala.UpdatedUTC.Value.ToLocalTime().ToString(_dateFormatInfo) + "]";

                    _itemNode = nodeTal.Nodes.Add(sNode.ToLowerInvariant(), sNode);
                    _itemNode.Tag = LandmarksPolys;
                }

                // All point landmarks and soil samples share one flag node, dated from the first
                // of them.
                if (LandmarksPoints.Count > 0)
                {
                    string sNode = TRIMBLE.NomeAmigavel("Flag");
                    Landmark f1 = LandmarksPoints[0];
                    if (f1.UpdatedUTC.HasValue)
                        sNode += " [" + f1.UpdatedUTC.Value.ToLocalTime().ToString(_dateFormatInfo) + "]";

                    _itemNode = nodeTal.Nodes.Add(sNode.ToLowerInvariant(), sNode);
                    _itemNode.Tag = LandmarksPoints;
                }
            }

            TRIMBLE trimble = (TRIMBLE)_impInstance;
            // Tasks are matched to the field by reference and listed newest first. Tasks with no
            // updated date sort last.
            List<Trimble.Ag.FarmModel.Task> tarefas = trimble.summaryR.Tasks.Where(
                x => x.Field == field).OrderByDescending(x => x.UpdatedUTC).ToList();
             foreach (var task in tarefas)
             {
                 // A task with no sessions is not listed, since product names are read from its
                 // first session.
                 if (task.Sessions == null) continue;
                 if (task.Sessions.Count == 0) continue;

                TRIMBLE.TASK _task = new TRIMBLE.TASK(task);

                // Only the first session's products are shown and stored.
                Trimble.Ag.FarmModel.Session ses = task.Sessions[0];

                string nomeAmigavel = TRIMBLE.NomeAmigavel(task.Type.ToString());
                string sNode = "(" + nomeAmigavel + ")";
                 _task.OPERACAO_TIPO = "(" + nomeAmigavel + ")";

                 if (!string.IsNullOrEmpty(task.Name))
                 {
                    sNode += " " + task.Name;
                    _task.OPERACAO_NOME = task.Name;
                }

                if (task.Crop != null)
                 {
                    sNode += " - " + task.Crop.Name;
                    _task.PRODUTO = task.Crop.Name;
                }

                if (ses.Products != null)
                {
                    if (ses.Products.Count > 0)
                    {
                        sNode += " - ";
                        foreach (Trimble.Ag.FarmModel.ProductUse prodCalda in ses.Products)
                        {
                            if (prodCalda.Product != null)
                            {
                                sNode += prodCalda.Product.Name + " + ";
                                _task.PRODUTO += prodCalda.Product.Name + " + ";
                            }
                        }
                        // Each product name is followed by " + ", so the trailing separator is
                        // cut. For example, "Seed + Fert + " becomes "Seed + Fert".
                        if (sNode.EndsWith(" + "))
                        {
                            sNode = sNode.Substring(0, sNode.Length - 3);
                            _task.PRODUTO = _task.PRODUTO.Substring(0, _task.PRODUTO.Length - 3);
                        }
                    }
                }

                if (task.UpdatedUTC.HasValue)
                    sNode += " [" + task.UpdatedUTC.Value.ToLocalTime().ToString(_dateFormatInfo) + "]";

                // The node key is the task type name, so tasks of the same type share one key
                // while keeping their own display text.
                _itemNode = nodeTal.Nodes.Add(nomeAmigavel.ToLowerInvariant(), sNode);
                _itemNode.Tag = _task;
             }
        }

        // importacao dos dados extraidos via API
        private void ReadAgData(List<Featureset> LFS)
        {

            // Extracts every checked item node into a featureset and appends each result to LFS.
            TRIMBLE AGImp = (TRIMBLE)_impInstance;
            // Shapefile conversion works in geographic coordinates (EPSG 4326). Otherwise output
            // uses the projected EPSG chosen on the form.
            if (_convert2shp)
                AGImp.EPSG_OUT = 4326;
            else
                AGImp.EPSG_OUT = EPSG_PROJ;
            // Options are copied into static members of TRIMBLE before extraction reads them.
            TRIMBLE.ckbAtts = ckbAtts.Checked;
            TRIMBLE._percent = _percent;
            TRIMBLE._fator = _fator;

            foreach (TreeNode nodeCliente in tree.Nodes)
            {
                foreach (TreeNode nodeFazenda in nodeCliente.Nodes)
                {
                    foreach (TreeNode nodeTalhao in nodeFazenda.Nodes)
                    {
                        // Only the fourth level of the tree (client, farm, field, item) is scanned
                        // for checked items.
                        foreach (TreeNode nodeItem in nodeTalhao.Nodes)
                        {
                            // marcado para importar
                            if (nodeItem.Checked)
                            {
                                object _tag = nodeItem.Tag;
                                lbStatus.Text = I18n.TXT("@Adapt_lbStatus_Extrair") + ": " + nodeItem.Text + "...";
                                statusStrip.Update();
                                // Colour changes run through Invoke so they are applied on the
                                // control's thread. Green marks an item in progress.
                                tree.Invoke(new Action(() =>
                                {
                                    nodeItem.ForeColor = Color.Green;
                                    tree.Update();
                                }));
                                (bool _ok, Featureset _FS) = AGImp.ExtraiDados(_tag, nodeItem.Text, nodeCliente.Text, nodeFazenda.Text, nodeTalhao.Text);
                                // An item counts as extracted only when extraction succeeds and
                                // yields at least one feature. Anything else is marked red and
                                // sets _anyEmpty.
                                if (_ok & _FS.Features.Count > 0)
                                {
                                    // adiciona campos ausentes de algum feature
                                    _FS.Features.AddMissingFields();

                                    // zera o check node e coloca node concluido na cor azul
                                    tree.Invoke(new Action(() =>
                                    {
                                        // Unchecking a finished item means a later run will not
                                        // extract it again.
                                        nodeItem.Checked = false;
                                        nodeItem.ForeColor = Color.Blue;
                                        tree.Update();
                                    }));

                                    // adiciona na Lista dos Featuresets
                                    LFS.Add(_FS);
                                    
                                    // Attribute names are exported only when _LATTs holds entries.
                                    if (_LATTs?.Count>0) ExportFullAttNames(";",_LATTs, nodeItem.Text, nodeCliente.Text, nodeFazenda.Text, nodeTalhao.Text);

                                    // converte shape
                                    if (ckbGenerateSHP.Checked || _convert2shp) Convert2Shapefile(_FS, nodeItem.Text, nodeCliente.Text, nodeFazenda.Text, nodeTalhao.Text);

                                }
                                else
                                {
                                    _anyEmpty = true;
                                    tree.Invoke(new Action(() =>
                                    {
                                        nodeItem.ForeColor = Color.Red;
                                        tree.Update();
                                    }));
                                    lbStatus.Text = I18n.TXT("@Adapt_lbStatus_Vazio");
                                    statusStrip.Update();
                                }
                            }
                        }
                    }
                }
            }
        }
        
        private void ConnectTrimbleAg()
        {
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                lbStatus.Text = I18n.TXT("@TAP_CONECTANDO");
                ExpandCollapsePanel(true);
                // The TRIMBLE_AG instance is created once and reused across connects.
                if (_trimbleAg == null) _trimbleAg = new TRIMBLE_AG(EPSG_PROJ);
                _impInstance = _trimbleAg;
                
                // The asynchronous token exchange is waited on synchronously, so the UI blocks
                // until it finishes.
                if (TRIMBLE_AG._apiClient == null)
                {
                    // realiza a troca de refresh tokens, parte 1
                    _trimbleAg.ConnectTrimbleAg().ConfigureAwait(false).GetAwaiter().GetResult();
                }

                // A still-null client means token generation failed. The method returns silently
                // without populating organisations.
                if (TRIMBLE_AG._apiClient == null) return; // nao conseguiu gerar os Tokens

                // Organisations are fetched only when none are cached, so reconnecting reuses the
                // earlier list.
                if (_trimbleAg._LOrgs == null || _trimbleAg._LOrgs.Count == 0)
                {
                    // renova os refresh tokens, parte 2
                    _trimbleAg.GetOrgs().ConfigureAwait(false).GetAwaiter().GetResult();
                }

                if (_trimbleAg._LOrgs.Count > 0)
                {
                    lbStatus.Text = I18n.TXT("@OPC_CONECTADO");
                    PopulateTrimbleAgOrgs(_trimbleAg._LOrgs);
                }
                else
                {
                    lbStatus.Text = I18n.TXT("@OPC_ORGANIZACAO_ERRO");
                    // Throwing here sends the error through the catch below, which shows it in a
                    // message box.
                    throw new Exception(I18n.TXT("@OPC_ORGANIZACAO_ERRO"));
                }
            }
            catch (Exception ex)
            {
                Cursor.Current = Cursors.Default;
                MessageBox.Show(ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            Cursor.Current = Cursors.Default;
        }

        private void PopulateTrimbleAgOrgs(List<Teltano.TRIMBLE.AgAPI.Models.Organization> LOrgs)
        {
            // An empty list leaves the combo box and its current entries unchanged.
            if (LOrgs?.Count == 0) return;
            cbxOrgs.Items.Clear();
            foreach (Teltano.TRIMBLE.AgAPI.Models.Organization organization in LOrgs)
            {
                cbxOrgs.Items.Add(organization.Name);
            }
            // The first organisation is selected by default.
            cbxOrgs.SelectedIndex = 0;
        }

        private void GetTrimbleAgCFT()
        {//obtém o CFT
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                int index = cbxOrgs.SelectedIndex;
                // The combo index maps directly onto _LOrgs because the combo is filled in the
                // same order.
                string orgID = _trimbleAg._LOrgs[index].Id;

                // A failed request only shows its message. The tree is still repopulated from
                // whatever data is already held.
                try
                {
                    lbStatus.Text = I18n.TXT("@ObtendoDados") + ": " + cbxOrgs.SelectedItem?.ToString() + " - " + I18n.TXT("@Adapt_CLIENTE") + "...";
                    // Clients, farms and fields are requested in this order, one at a time, and
                    // each request is awaited before the next.
                    Task<object> agClients =
                        _trimbleAg.GetResource<Teltano.TRIMBLE.AgAPI.Models.Clients>(orgID, null);
                    agClients.ConfigureAwait(false).GetAwaiter().GetResult();

                    lbStatus.Text = I18n.TXT("@ObtendoDados") + ": " + cbxOrgs.SelectedItem?.ToString() + " - " + I18n.TXT("@Adapt_FAZENDA") + "...";
                    Task<object> agFarms =
                        _trimbleAg.GetResource<Teltano.TRIMBLE.AgAPI.Models.Farms>(orgID, null);
                    agFarms.ConfigureAwait(false).GetAwaiter().GetResult();

                    lbStatus.Text = I18n.TXT("@ObtendoDados") + ": " + cbxOrgs.SelectedItem?.ToString() + " - " + I18n.TXT("@Adapt_TALHAO") + "...";
                    Task<object> agFields =
                        _trimbleAg.GetResource<Teltano.TRIMBLE.AgAPI.Models.Fields>(orgID, null);
                    agFields.ConfigureAwait(false).GetAwaiter().GetResult();
                }
                catch (Exception ex)
                {
                    lbStatus.Text = ex.Message;
                    MessageBox.Show(ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }

                // The contents flag is reset so the newly fetched catalog is read again when the
                // tree is built.
                _haveReadContents = false;
                PopulateTrimbleAgCFTs();
            }
            catch (Exception ex)
            {
                lbStatus.Text = ex.Message;
                MessageBox.Show(ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                // The status text is cleared even after an error, so the message box is the only
                // place the error stays visible.
                lbStatus.Text = "";
                Cursor.Current = Cursors.Default;
            }
        }
        #endregion
    }
}
