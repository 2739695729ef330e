/*
 * Fills a tree view with client, farm and field nodes from the TRIMBLE_AG, TAP or CNH importer,
 * fills field nodes with their items when they are expanded, and extracts each checked item into a
 * Featureset. The field _impInstance holds the active importer. ConnectTAP or PopulateCN1 sets it,
 * and each Read method casts it back to its own type, so the matching connect or populate step
 * must run before the read. Each Read method walks the tree four levels deep (client, farm, field,
 * item) and colors each checked item green while it works, blue on success and red when nothing
 * was extracted. Successful featuresets go into the caller's list and, if asked, to
 * Convert2Shapefile.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GarraTix.Models;
using GarraTix.OAuth2;
using GarraTix.TAPModels;
using Teltano.GeoAPI;
using Teltano.Utils;
using AGK_Translation_Loader;
using Action = System.Action;

// ReSharper disable InconsistentNaming
// ReSharper disable UnusedMember.Local
// ReSharper disable ForCanBeConvertedToForeach

namespace GarraTix
{


    public partial class IMPORT : Form
    {
        /// <summary>
        /// Replaces the placeholder child of a level-2 (field) node with that field's real items.
        /// Levels 0 and 1 are client and farm nodes, so they return at once. After the first
        /// expansion the first child is no longer the placeholder, so the work runs only once per
        /// node. A field node with no children makes Nodes[0] throw, and the catch shows that
        /// message in lbStatus.
        /// </summary>
        private void FieldNodeExpandTrimbleAg(TreeViewCancelEventArgs e)
        {
            try
            {
                if (e.Node.Level != 2) return; //se o no nao for FIELD, eh FARM, E O EVENTO NAO NE NECESSARIO.

                //verifica se o no pai (field node) tem um na temporario.
                if (e.Node.Nodes[0].Text != _charTemp)
                    return;

                // Contents are loaded before the node is cleared. An exception here leaves the
                // placeholder in place, so a later expansion tries again.
                GetTrimbleAgContents(ckbLandmarks.Checked);

                // The Tag must hold a field of this model. Otherwise the cast throws before the
                // placeholder is removed.
                var field = (Teltano.TRIMBLE.AgAPI.Models.Field)e.Node.Tag;

                // The placeholder is removed before the real children are added, so it never sits
                // among them.
                e.Node.Nodes.Clear();

                Cursor = Cursors.WaitCursor;

                lbStatus.Text = I18n.TXT("@Adapt_lbStatus_Analisar") + @": " + e.Node.FullPath + @"...";

                PopulateTrimbleAgFieldContents(field, e.Node);
            }
            catch (Exception ex)
            {
                // On failure the error text stays in the status bar, and the early return skips
                // the reset below.
                lbStatus.Text = ex.Message;
                Cursor = Cursors.Default;
                return;
            }

            lbStatus.Text = "";
            Cursor = Cursors.Default;
        }

        /// <summary>
        /// Appends to the caller's list LFS one featureset for each checked item that yields at
        /// least one feature. Items that yield nothing only set _anyEmpty.
        /// </summary>
        private void ReadTrimbleAgItems(List<Featureset> LFS)
        {
            var trimbleAg = (TRIMBLE_AG)_impInstance;

            // 4326 is geographic WGS 84 and is used in shapefile mode. Otherwise output stays in
            // the project's EPSG_PROJ, and the importer reads EPSG_OUT during ExtraiDados.
            if (_convert2shp)
                trimbleAg.EPSG_OUT = 4326;
            else
                trimbleAg.EPSG_OUT = EPSG_PROJ;

            // Only level-3 item nodes are extracted. A checked client, farm or field node adds
            // nothing by itself.
            foreach (TreeNode nodeCFT in tree.Nodes)
            {
                foreach (TreeNode nodeFarm in nodeCFT.Nodes)
                {
                    foreach (TreeNode nodeFIELD in nodeFarm.Nodes)
                    {
                        foreach (TreeNode nodeItem in nodeFIELD.Nodes)
                        {
                            if (nodeItem.Checked)
                            {
                                var item = nodeItem.Tag; //item tem o TIPO

                                lbStatus.Text = I18n.TXT("@Adapt_lbStatus_Extrair") + @": " + nodeItem.Text + @"...";
                                // Forces a repaint so the label shows during this long synchronous
                                // loop.
                                statusStrip.Update();

                                //DEFINE COR DA FONTE DO NODE COMO VERDE PARA INDICAR QUE ESTA SENDO PROCESSADO
                                tree.Invoke(new Action(() =>
                                {
                                    nodeItem.ForeColor = Color.Green;
                                    tree.Update();
                                }));

                                (var r, var fieldset) = trimbleAg.ExtraiDados(item, nodeItem.Text, nodeCFT.Text, nodeFarm.Text, nodeFIELD.Text);

                                // Success needs both the importer's flag and at least one feature.
                                // Either one failing leads to the red branch.
                                if (r & fieldset.Features.Count > 0)
                                {
                                    //faz o tratamento para evitar valores nulos nos atributos //
                                    fieldset.Features.AddMissingFields();

                                    //DEFINE COR DA FONTE DO NODE COMO AZUL PARA INDICAR QUE O PROCESSAMENTO FOI FINALIZADO COM SUCESSO
                                    tree.Invoke(new Action(() =>
                                    {
                                        // The item is unchecked only on success, so a second run
                                        // skips items already done and retries the ones that
                                        // failed or were empty.
                                        nodeItem.Checked = false;
                                        nodeItem.ForeColor = Color.Blue;
                                        tree.Update();
                                    }));

                                    // The featureset is added whether or not a shapefile is also
                                    // written below.
                                    LFS.Add(fieldset);

                                    // A shapefile is written when the user asks for one or when
                                    // the whole import is in shapefile mode.
                                    if (ckbGenerateSHP.Checked || _convert2shp)
                                    {
                                        //CARREGA OS DADOS DO NODE PARA GERAR OS SHAPEFILES. (CFT/fazenda/talhao)
                                        Convert2Shapefile(fieldset, nodeItem.Text, nodeCFT.Text, nodeFarm.Text, nodeFIELD.Text);
                                    }
                                }
                                else
                                {
                                    // Nothing in these methods resets this flag, so one empty item
                                    // marks the whole run.
                                    _anyEmpty = true;

                                    //DEFINE COR DA FONTE DO NODE COMO VERMELHO PARA INDICAR QUE O PROCESSAMENTO FOI FINALIZADO MAS SEM OBJETOS PARA EXPORTAR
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

        /// <summary>
        /// Creates the TAP importer once with EPSG_PROJ and reuses it on later calls. It is always
        /// made the active importer. Errors are shown in a message box and not rethrown, so callers
        /// can only tell success from TAP._apiClient.
        /// </summary>
        private void ConnectTAP()
        {
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                lbStatus.Text = I18n.TXT("@TAP_CONECTANDO");

                if (_tap == null)
                    _tap = new TAP(EPSG_PROJ);

                // This is set before authentication is checked, so _impInstance points to the TAP
                // object even when the connection fails.
                _impInstance = _tap;

                // _apiClient is static, so once any connection succeeds every later call skips
                // Connect. The call blocks the UI thread until Connect finishes.
                if (TAP._apiClient == null)
                {
                    _tap.Connect().ConfigureAwait(false).GetAwaiter().GetResult();
                }
                
                // This is checked again after Connect, which can return without a client. That
                // case becomes an exception so the catch below shows the error box.
                if (TAP._apiClient == null)
                {
                    lbStatus.Text = I18n.TXT("@TAP_AUTENTICACAO_ERRO");
                    throw new Exception(I18n.TXT("@TAP_AUTENTICACAO_ERRO"));
                }

                lbStatus.Text = I18n.TXT("@OPC_CONECTADO");
            }
            catch (Exception Erro)
            {
                Cursor.Current = Cursors.Default;
                MessageBox.Show(Erro.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            // Reached on both the success path and the error path, so the wait cursor is always
            // cleared.
            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Requests the clients resource from _tap and blocks until it returns. _tap must already
        /// exist from ConnectTAP. Otherwise the null reference is caught by the outer catch.
        /// </summary>
        private void GetTAPCFT()
        {
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                int idx = cbxOrgs.SelectedIndex;
                string partnerId = "";

                try
                {
                    lbStatus.Text = I18n.TXT("@ObtendoDados") + ": " + I18n.TXT("@Adapt_CLIENTE") + @"...";
                    _tap.GetResource<TAPModels.Clients>(partnerId, null).ConfigureAwait(false).GetAwaiter().GetResult();
                }
                catch (Exception ex)
                {
                    lbStatus.Text = ex.Message;

                    // A permission failure is recognised only by this exact inner message text.
                    // Any other wording falls through to the generic error box.
                    if (ex.InnerException != null && ex.InnerException.Message == "Request failed with status code Forbidden")
                    {
                        // Yes opens the partner-enable URL. No shows a second box about the
                        // missing permission.
                        if (MessageBox.Show(ex.Message + "\n\n" + I18n.TXT("@TAP_status_EnablePartner"), Text, MessageBoxButtons.YesNo, MessageBoxIcon.Error) == DialogResult.Yes)
                        {
                            string url = ApiURLs._enablePartner;
                            TeltanoIO.OpenURL(url);
                        }
                        else
                            MessageBox.Show(ex.Message + "\n\n" + I18n.TXT("@TAP_SEM_PERMISSAO"), Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    else
                    {
                        MessageBox.Show(ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }

                // This runs even after the inner catch has handled a request failure.
                _haveReadContents = false;
            }
            catch (Exception ex)
            {
                lbStatus.Text = ex.Message;
                MessageBox.Show(ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                // The finally clears the status text after either catch sets it, so the user sees
                // the error only in the message box.
                lbStatus.Text = "";
                Cursor.Current = Cursors.Default;
            }
        }

        private void GetTAPFieldContents()
        {
        }

        /// <summary>
        /// Rebuilds the whole tree from _tap._LClients, sorted by name at each level. Field nodes
        /// are tagged with their model object, which FieldNodeExpandTAP later casts back.
        /// </summary>
        private void PopulateTAPCFTs()
        {
            tree.Nodes.Clear();

            foreach (var ent in _tap._LClients.OrderBy(x => x.Name))
            {
                var nodeTal = tree.Nodes.Add(ent.Name);

                foreach (var fazenda in ent.Farms.OrderBy(x => x.Name))
                {
                    var nodeFazenda = nodeTal.Nodes.Add(fazenda.Name);
                    foreach (var campo in fazenda.Fields.OrderBy(x => x.Name))
                    {
                        var nodeCampo = nodeFazenda.Nodes.Add(campo.Name);

                        nodeCampo.Tag = campo;
                    }
                }
            }

            // An empty client list leaves the tree empty and skips everything below, so
            // tree.Nodes[0] is never read when there are no nodes.
            if (tree.Nodes.Count > 0)
            {
                // ExpandAll runs first, then LimpaNodesVazios and AddTempNode run on the fully
                // expanded tree.
                tree.ExpandAll();
                LimpaNodesVazios(tree);
                AddTempNode();
                tree.Nodes[0].EnsureVisible();
            }
        }

        /// <summary>
        /// Adds item nodes under a field node in a fixed order: one boundary group, the guidance
        /// lines, the tasks, then one flag group. Each node's key is its display text in lowercase,
        /// and its Tag is what ExtraiDados later receives.
        /// </summary>
        private void PopulateTAPFieldContents(TAPModels.Field field, TreeNode nodeTal)
        {
            // Boundaries are split by name. Names containing "(Boundary part)" form one boundary
            // node whose Tag is the whole list, and the rest form the flag node below. When
            // Boundaries is null, the ?. chain gives a null count, the test is false and no node
            // is added.
            var boundariesGroup = field.Boundaries?.Where(x => x.Name.Contains("(Boundary part)")).ToList();

            if (boundariesGroup?.Count > 0)
            {
                string nodeName = "(" + TRIMBLE.NomeAmigavel("Boundary") + ")";
                var nodeChild = nodeTal.Nodes.Add(nodeName.ToLowerInvariant(), nodeName);

                nodeChild.Tag = boundariesGroup;
            }

            // Guidance lines are grouped by type, newest first within a type, then by name.
            foreach (var guidanceLine in field.GuidanceLines.OrderBy(x => x.GuidanceType).ThenByDescending(x => x.CreatedAt).ThenBy(x => x.Name))
            {
                // For example, a line named "North.zip" is shown as "(<friendly type>) North
                // (<local date>)". Replace removes ".zip" wherever it occurs in the name, and
                // CreatedAt is converted to local time before it is formatted with
                // _dateFormatInfo.
                string nodeName = "(" + TRIMBLE.NomeAmigavel(guidanceLine.GuidanceType) + ") " + guidanceLine.Name.Replace(".zip", "") + " (" + guidanceLine.CreatedAt.ToLocalTime().ToString(_dateFormatInfo) + ")";
                var nodeChild = nodeTal.Nodes.Add(nodeName.ToLowerInvariant(), nodeName);

                nodeChild.Tag = guidanceLine;
            }

            // Tasks are listed newest first, and ties are ordered by name.
            foreach (var item in field.Tasks.OrderByDescending(x => x.CreatedAt).ThenBy(x => x.Name))
            {
                string nodeName = "(" + TRIMBLE.NomeAmigavel(item.OperationType) + ") " + item.Name + " (" + item.CreatedAt.ToLocalTime().ToString(_dateFormatInfo) + ")";
                var nodeChild = nodeTal.Nodes.Add(nodeName.ToLowerInvariant(), nodeName);

                nodeChild.Tag = item;
            }

            var flagGroups = field.Boundaries?.Where(x => !x.Name.Contains("(Boundary part)")).ToList();

            if (flagGroups?.Count > 0)
            {
                string nodeName;

                // With more than one distinct name the node gets a generic flag label. With
                // exactly one it includes that name. For example, two entries both named "A.zip"
                // count as one name and give "(<flag>) A".
                if (flagGroups.GroupBy(x => x.Name).Count() > 1)
                    nodeName = "(" + TRIMBLE.NomeAmigavel("Flag") + ")";
                else
                    nodeName = "(" + TRIMBLE.NomeAmigavel("Flag") + ") " + flagGroups[0].Name.Replace(".zip", "");

                var nodeChild = nodeTal.Nodes.Add(nodeName.ToLowerInvariant(), nodeName);

                // The Tag is a new list of Flag objects that copy only Name and Id, not the
                // boundary objects themselves.
                List<Flag> lFlags = new List<Flag>();

                foreach (var flag in flagGroups)
                {
                    lFlags.Add(new Flag() { Name = flag.Name, Id = flag.Id });
                }

                nodeChild.Tag = lFlags;
            }
        }

        /// <summary>
        /// Works like FieldNodeExpandTrimbleAg with the TAP models. It relies on PopulateTAPCFTs
        /// having put a TAPModels.Field in each field node's Tag.
        /// </summary>
        private void FieldNodeExpandTAP(TreeViewCancelEventArgs e)
        {
            try
            {
                if (e.Node.Level != 2) return; //se o no nao for FIELD, eh FARM, E O EVENTO NAO NE NECESSARIO.

                //verifica se o no pai (field node) tem um na temporario.
                if (e.Node.Nodes[0].Text != _charTemp)
                    return;

                GetTAPFieldContents();

                TAPModels.Field field = (TAPModels.Field)e.Node.Tag;

                e.Node.Nodes.Clear();

                Cursor = Cursors.WaitCursor;

                lbStatus.Text = I18n.TXT("@Adapt_lbStatus_Analisar") + @": " + e.Node.FullPath + @"...";

                PopulateTAPFieldContents(field, e.Node);
            }
            catch (Exception ex)
            {
                lbStatus.Text = ex.Message;
                Cursor = Cursors.Default;
                return;
            }

            lbStatus.Text = "";
            Cursor = Cursors.Default;
        }

        /// <summary>
        /// Walks the tree the same way as ReadTrimbleAgItems, with three differences. ExtraiDados
        /// also receives the field node's Tag. &amp;&amp; means fieldset is not read when r is
        /// false. In shapefile mode, MultiPoint results are not converted unless the checkbox asks
        /// for it.
        /// </summary>
        private void ReadTAPItems(List<Featureset> LFS)
        {
            TAP trimbleAg = (TAP)_impInstance;

            if (_convert2shp)
                trimbleAg.EPSG_OUT = 4326;
            else
                trimbleAg.EPSG_OUT = EPSG_PROJ;

            foreach (TreeNode nodeCFT in tree.Nodes)
            {
                foreach (TreeNode nodeFarm in nodeCFT.Nodes)
                {
                    foreach (TreeNode nodeFIELD in nodeFarm.Nodes)
                    {
                        foreach (TreeNode nodeItem in nodeFIELD.Nodes)
                        {
                            if (nodeItem.Checked)
                            {
                                var item = nodeItem.Tag; //item tem o TIPO

                                lbStatus.Text = I18n.TXT("@Adapt_lbStatus_Extrair") + @": " + nodeItem.Text + @"...";
                                statusStrip.Update();

                                //DEFINE COR DA FONTE DO NODE COMO VERDE PARA INDICAR QUE ESTA SENDO PROCESSADO
                                tree.Invoke(new Action(() =>
                                {
                                    nodeItem.ForeColor = Color.Green;
                                    tree.Update();
                                }));

                                (var r, var fieldset) = trimbleAg.ExtraiDados(item, nodeItem.Text, nodeCFT.Text, nodeFarm.Text, nodeFIELD.Text, nodeFIELD.Tag);

                                if (r && fieldset.Features.Count > 0)
                                {
                                    //faz o tratamento para evitar valores nulos nos atributos //
                                    fieldset.Features.AddMissingFields();

                                    //DEFINE COR DA FONTE DO NODE COMO AZUL PARA INDICAR QUE O PROCESSAMENTO FOI FINALIZADO COM SUCESSO
                                    tree.Invoke(new Action(() =>
                                    {
                                        nodeItem.Checked = false;
                                        nodeItem.ForeColor = Color.Blue;
                                        tree.Update();
                                    }));

                                    LFS.Add(fieldset);

                                    // For example, a MultiPoint fieldset with _convert2shp true
                                    // and ckbGenerateSHP off goes into LFS but gets no shapefile.
                                    // With ckbGenerateSHP on, a shapefile is written.
                                    if (ckbGenerateSHP.Checked || (_convert2shp && fieldset.GeometryType != GeometryType.MultiPoint))
                                    {
                                        //CARREGA OS DADOS DO NODE PARA GERAR OS SHAPEFILES. (CFT/fazenda/talhao)
                                        Convert2Shapefile(fieldset, nodeItem.Text, nodeCFT.Text, nodeFarm.Text, nodeFIELD.Text);
                                    }
                                }
                                else
                                {
                                    _anyEmpty = true;

                                    //DEFINE COR DA FONTE DO NODE COMO VERMELHO PARA INDICAR QUE O PROCESSAMENTO FOI FINALIZADO MAS SEM OBJETOS PARA EXPORTAR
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

        //=*=*********************************************

        private void PopulateCN1(string selectedFolder)
        {
            // The CNH reader is built for the chosen folder in the project's coordinate system.
            // InstanciaCartao must succeed before AnalisaCartao and PreencheNodes run.
            CNH cnh = new CNH(selectedFolder, EPSG_PROJ);

            if (cnh.InstanciaCartao())
            {
                cnh.AnalisaCartao();

                PreencheNodes(cnh.LCFTG, cnh.LCFTT);

                if (tree.Nodes.Count > 0)
                {
                    // The reader becomes the active importer only when the tree has nodes, so a
                    // folder that yields none leaves the previous importer in place.
                    _impInstance = cnh;

                    tree.ExpandAll();

                    tree.Nodes[0].EnsureVisible();
                }
                else
                {
                    string msg = I18n.TXT("@CONVERTER_MSG_CVT2");
                    lbStatus.Text = msg;
                    statusStrip.Update();
                    MessageBox.Show(msg);
                }
            }
            else
            {
                // An invalid folder is reported only in the status bar, while an empty result
                // above also shows a message box.
                lbStatus.Text = I18n.TXT("@InvalidFolder");
                statusStrip.Update();
            }
        }

        /// <summary>
        /// Extracts checked CN1 items the same way as the other Read methods. Options are first
        /// copied to static CNH members, so they apply to every CNH instance and must be set before
        /// ExtraiDados runs.
        /// </summary>
        private void ReadCN1(List<Featureset> LFS)
        {
            var cnh = (CNH)_impInstance;

            //define o sistema de coordenadas de saida
            if (_convert2shp)
                cnh.EPSG_OUT = 4326;
            else
                cnh.EPSG_OUT = EPSG_PROJ;

            // The work-status and attribute checkboxes and the _percent and _fator values are read
            // only through these static members during extraction.
            CNH.WORKSTATUS = ckbWorkStatus.Checked;
            CNH.ckbAtts = ckbAtts.Checked;

            CNH._percent = _percent;
            CNH._fator = _fator;

            foreach (TreeNode nodeCFT in tree.Nodes)
            {
                foreach (TreeNode nodeFarm in nodeCFT.Nodes)
                {
                    foreach (TreeNode nodeFIELD in nodeFarm.Nodes)
                    {
                        foreach (TreeNode nodeItem in nodeFIELD.Nodes)
                        {
                            if (nodeItem.Checked)
                            {
                                // The Tag must be a CN1_OBJ set by PreencheNodes. Any other type
                                // throws and stops the loop.
                                var cn1_o = (CNH.CN1_OBJ)nodeItem.Tag;

                                lbStatus.Text = I18n.TXT("@Adapt_lbStatus_Extrair") + @": " + cn1_o.TALHAO_NOME + " - " + nodeItem.Text + @"...";
                                statusStrip.Update();

                                //DEFINE COR DA FONTE DO NODE COMO VERDE PARA INDICAR QUE ESTA SENDO PROCESSADO
                                tree.Invoke(new Action(() =>
                                {
                                    nodeItem.ForeColor = Color.Green;
                                    tree.Update();
                                }));

                                (var r, var fieldset) = cnh.ExtraiDados(cn1_o, nodeItem.Text);

                                if (r & fieldset.Features.Count > 0)
                                {
                                    //faz o tratamento para evitar valores nulos nos atributos //
                                    fieldset.Features.AddMissingFields();

                                    //DEFINE COR DA FONTE DO NODE COMO AZUL PARA INDICAR QUE O PROCESSAMENTO FOI FINALIZADO COM SUCESSO
                                    tree.Invoke(new Action(() =>
                                    {
                                        nodeItem.Checked = false;
                                        nodeItem.ForeColor = Color.Blue;
                                        tree.Update();
                                    }));

                                    LFS.Add(fieldset);

                                    // Shapefile names come from the CN1 object's client, farm and
                                    // field names, not from the tree node text used by the other
                                    // importers.
                                    if (ckbGenerateSHP.Checked || _convert2shp)
                                    {
                                        //CARREGA OS DADOS DO NODE PARA GERAR OS SHAPEFILES. (CFT/fazenda/talhao)
                                        Convert2Shapefile(fieldset, nodeItem.Text, cn1_o.CLIENTE_NOME, cn1_o.FAZENDA_NOME, cn1_o.TALHAO_NOME);
                                    }
                                }
                                else
                                {
                                    _anyEmpty = true;

                                    //DEFINE COR DA FONTE DO NODE COMO VERMELHO PARA INDICAR QUE O PROCESSAMENTO FOI FINALIZADO MAS SEM OBJETOS PARA EXPORTAR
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
    }
}
