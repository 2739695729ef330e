using System;
using System.Windows.Forms;
using Teltano.AGCO;
using Teltano.CNH;
using Teltano.GeoAPI;
using Teltano.ISOXML;
using System.IO;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Linq;
using Teltano.GeoJson;
#if GARRATIX_CARDS
using static GarraTix.Models.GPS3000;
#endif
#if GARRATIX_CARDS
using static GarraTix.Models.Legado;
#endif
#if GARRATIX_CARDS
using static GarraTix.Models.GPS2000;
#endif
#if GARRATIX_CARDS
using Teltano.STARA.EO;
#endif
#if GARRATIX_CARDS
using Teltano.STARA.Pontos_Canteiro;
#endif
#if GARRATIX_CARDS
using Teltano.STARA.PSU;
#endif
using NetTopologySuite.Geometries;
using NetTopologySuite.Features;
using Teltano.JD;
using Teltano.IO;
#if GARRATIX_CARDS
using Teltano.Topcon;
#endif
using Teltano.JACTO;
using Teltano.TRIMBLE;
#if GARRATIX_CARDS
using static GarraTix.Models.GP260;
#endif
#if GARRATIX_CARDS
using Teltano.GeoAPI.Operations;
#endif
#if GARRATIX_CARDS
using Teltano.AGCO.CSV;
#endif
using Newtonsoft.Json;
using GarraTix.Models;
using static GarraTix.Models.CNH;
#if GARRATIX_CARDS
using static GarraTix.Models.PPV;
#endif
using Teltano.STARA;
using System.Drawing;
using System.Net.Http;
#if GARRATIX_CARDS
using AgGateway.ADAPT.ISOv4Plugin.ObjectModel;
#endif
#if GARRATIX_CARDS
using Teltano.GeoAPI.Spatial;
#endif
using AGK_Translation_Loader;
#if GARRATIX_CARDS
using GarraTix.Models.Fieldview;
#endif
#if GARRATIX_CARDS
using GarraTix.Models.FARMDOC.Current.ComputingDevice;
#endif
#if GARRATIX_CARDS
using AgGateway.ADAPT.ApplicationDataModel.LoggedData;
#endif
#if GARRATIX_CARDS
using Teltano.Shapefile.Core;
#endif

namespace GarraTix
{
    public partial class IMPORT : Form
    {
        #region Seleção

        /// <summary>
        /// Builds the tree from two lists. LCFTG holds boundaries, guidance lines and similar
        /// items, and LCFTT holds field operations, which are merged into the existing client, farm
        /// and field nodes by key.
        /// </summary>
        void PreencheNodes(List<CN1_OBJ> LCFTG, List<CN1_OBJ> LCFTT)
        {
            var lGrouped = LCFTG.GroupBy(x => x.CLIENTE_NOME).OrderBy(x => x.Key).ToList();

            foreach (var cliente in lGrouped.ToList()) {
                TreeNode nodeCliente = tree.Nodes.Add(cliente.Key, cliente.Key);
                List<IGrouping<string, CN1_OBJ>> lFazendas = cliente.GroupBy(x => x.FAZENDA_NOME).OrderBy(x => x.Key).ToList();

                foreach (var fazenda in lFazendas.ToList()) {
                    TreeNode nodeFazenda = nodeCliente.Nodes.Add(fazenda.Key, fazenda.Key);
                    // Ordering before grouping keeps the groups in field-name order, because
                    // GroupBy keeps the order in which keys first appear.
                    List<IGrouping<string, CN1_OBJ>> lTalhoes = fazenda.OrderBy(x => x.TALHAO_NOME).GroupBy(x => x.TALHAO_NOME).ToList();

                    foreach (var talhao in lTalhoes.ToList()) {
                        TreeNode nodeTalhao = nodeFazenda.Nodes.Add(talhao.Key, talhao.Key);
                        List<IGrouping<string, CN1_OBJ>> lNames = talhao.GroupBy(x => x.OBJ_NOME).ToList();

                        foreach (var nameItem in lNames.ToList()) {
                            string tipo = nameItem.FirstOrDefault().TIPO;
                            TreeNode nodeItem;
                            // Boundary and obstacle items are labelled by type only, while other
                            // items also show their name.
                            if (tipo == I18n.TXT("@BOUNDARIES") || tipo == I18n.TXT("@OBSTACLES"))
                                nodeItem = nodeTalhao.Nodes.Add(nameItem.Key, "(" + tipo + ")");
                            else
                                nodeItem = nodeTalhao.Nodes.Add(nameItem.Key, "(" + tipo + ") " + nameItem.Key);

                            // Only the first object of each name group is kept as the Tag, so
                            // duplicates with the same name collapse into one node.
                            nodeItem.Tag = nameItem.ToList()[0];
                        }
                    }
                }
            }

            //Trata os dados de operações de campo
            lGrouped = LCFTT.GroupBy(x => x.CLIENTE_NOME).OrderBy(x => x.Key).ToList();

            foreach (var cliente in lGrouped.ToList()) {
                // Unlike the first pass, null names here fall back to default labels, because
                // Nodes.Add and Find need a usable key.
                string txtCliente = cliente.Key ?? I18n.TXT("@Adapt_CLIENTE");
                TreeNode[] found = tree.Nodes.Find(txtCliente, false);
                TreeNode nodeCliente;
                if (found.Length == 0) nodeCliente = tree.Nodes.Add(txtCliente, txtCliente);
                else nodeCliente = found[0];
                List<IGrouping<string, CN1_OBJ>> lFazendas = cliente.GroupBy(x => x.FAZENDA_NOME).OrderBy(x => x.Key).ToList();

                foreach (var fazenda in lFazendas.ToList()) {
                    string txtFazenda = fazenda.Key ?? I18n.TXT("@Adapt_FAZENDA");
                    found = nodeCliente.Nodes.Find(txtFazenda, false);
                    TreeNode nodeFazenda;
                    if (found.Length == 0) nodeFazenda = nodeCliente.Nodes.Add(txtFazenda, txtFazenda);
                    else nodeFazenda = found[0];
                    List<IGrouping<string, CN1_OBJ>> lTalhoes = fazenda.OrderBy(x => x.TALHAO_NOME).GroupBy(x => x.TALHAO_NOME).ToList();

                    foreach (var talhao in lTalhoes.ToList()) {
                        string txtTalhao = talhao.Key ?? I18n.TXT("@Adapt_TALHAO");
                        found = nodeFazenda.Nodes.Find(txtTalhao, false);
                        TreeNode nodeTalhao;
                        if (found.Length == 0) nodeTalhao = nodeFazenda.Nodes.Add(txtTalhao, txtTalhao);
                        else nodeTalhao = found[0];
                        nodeFazenda.Expand();
                        // Operations are listed by name in descending order.
                        List<IGrouping<string, CN1_OBJ>> lNames = talhao.OrderByDescending(x => x.OBJ_NOME).GroupBy(x => x.OBJ_NOME).ToList();

                        foreach (var nameItem in lNames.ToList()) {
                            string tipo = nameItem.FirstOrDefault().TIPO;
                            TreeNode nodeItem = nodeTalhao.Nodes.Add(nameItem.Key, "(" + tipo + ") " + nameItem.Key);
                            nodeItem.Tag = nameItem.ToList()[0];
                        }
                    }
                }
            }
        }

        void ReadAdapt(List<Featureset> LFS)
        {
            GarraTix.Models.ADAPT adaptImp = (GarraTix.Models.ADAPT)_impInstance;
            // Shapefile conversion forces the output to EPSG 4326 (WGS 84 lat/long). Otherwise the
            // project's projection is used.
            if (_convert2shp) adaptImp.EPSG_OUT = 4326; else adaptImp.EPSG_OUT = EPSG_PROJ;
            ADAPT.WORKSTATUS = ckbWorkStatus.Checked;
            ADAPT.ckbAtts = ckbAtts.Checked;
            // These settings are static fields on ADAPT, so they are shared by every instance and
            // must be set before ExtraiDados runs.
            ADAPT._percent = _percent;
            ADAPT._fator = _fator;
            foreach (TreeNode node in tree.Nodes) {
                foreach (TreeNode nodeClient in node.Nodes) {
                    foreach (TreeNode nodeFarm in nodeClient.Nodes) {
                        // Each farm-level node here is really a field node (root > client > farm >
                        // field), and its Tag is the card list that PreencheNodes(List<ADAPT.IDS>)
                        // built.
                        List<ADAPT.IDS> CC = (List<ADAPT.IDS>)nodeFarm.Tag;

                        foreach (TreeNode nodeItem in nodeFarm.Nodes) {
                            if (nodeItem.Checked) {
                                // Only checked children of expanded fields are processed. An
                                // unexpanded field still holds only the placeholder, whose null
                                // Tag would make this cast fail if the placeholder were checked.
                                ADAPT.IDS card = CC[(int)nodeItem.Tag];

                                lbStatus.Text = I18n.TXT("@Adapt_lbStatus_Extrair") + ": " + card.TALHAO_NOME + " - " + nodeItem.Text + "...";
                                statusStrip.Update();

                                // Green marks the item being extracted, blue marks success and
                                // unchecks it, and red marks an empty or failed result.
                                tree.Invoke(new Action(() => { nodeItem.ForeColor = Color.Green; tree.Update(); }));

                                var (ok, featureSet) = adaptImp.ExtraiDados(card, nodeItem.Text);
                                // A result counts as a success only if it is ok and has at least
                                // one feature. Empty results set _anyEmpty and are not added to
                                // LFS.
                                if (ok && featureSet.Features.Count > 0) {
                                    // Features are given the fields they lack before export,
                                    // presumably so every feature has the same attribute set.
                                    featureSet.Features.AddMissingFields();
                                    tree.Invoke(new Action(() => { nodeItem.Checked = false; nodeItem.ForeColor = Color.Blue; tree.Update(); }));
                                    LFS.Add(featureSet);
                                    if (_LATTs?.Count > 0)
                                        ExportFullAttNames(";", _LATTs, nodeItem.Text, card.CLIENTE_NOME, card.FAZENDA_NOME, card.TALHAO_NOME);

                                    // The shown count subtracts invalid points from the imported
                                    // ones. For example, 1,000 imported with 20 invalid out of
                                    // 1,200 total shows "980 de 1,200".
                                    lbStatus.Text = string.Format("{0,0:N0} de {1,0:N0} " + I18n.TXT("@Adapt_SUCESSO") + "!!",
                                        adaptImp._qtPontosImportados - adaptImp._qtPtsInvalidos, adaptImp._qtPontosTotal);
                                    statusStrip.Update();

                                    // ativa o convertor direto para shapefile
                                    if (this.ckbGenerateSHP.Checked || _convert2shp) {
                                        Convert2Shapefile(featureSet, nodeItem.Text, card.CLIENTE_NOME, card.FAZENDA_NOME, card.TALHAO_NOME);
                                    }
                                } else {
                                    _anyEmpty = true;
                                    tree.Invoke(new Action(() => { nodeItem.ForeColor = Color.Red; tree.Update(); }));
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
        /// Builds the client &gt; farm &gt; field levels from ADAPT cards. Cards are grouped by the
        /// (client id, farm id) pair, while nodes are looked up by display name, so distinct ids
        /// with the same name share one node.
        /// </summary>
        void PreencheNodes(List<ADAPT.IDS> cardContents)
        {
            var listCardClient_CardFarm = cardContents.GroupBy(x => (x.CLIENTE_ID, x.FAZENDA_ID)).ToList();

            foreach (var objCardClient_CardFarm in listCardClient_CardFarm.ToList()) {
                // A null name falls back to a translated default label, so cards without a client,
                // farm or field name still get a node.
                string txt = objCardClient_CardFarm.ToList()[0].CLIENTE_NOME ?? I18n.TXT("@Adapt_CLIENTE");
                TreeNode[] clientNodes = tree.Nodes.Find(txt, false);
                TreeNode clientNode;
                if (clientNodes.Length == 0) clientNode = tree.Nodes.Add(txt, txt);
                else clientNode = clientNodes[0];

                txt = objCardClient_CardFarm.ToList()[0].FAZENDA_NOME ?? I18n.TXT("@Adapt_FAZENDA");
                TreeNode[] farmNodes = clientNode.Nodes.Find(txt, false);
                TreeNode farmNode;
                if (farmNodes.Length == 0) farmNode = clientNode.Nodes.Add(txt, txt);
                else farmNode = farmNodes[0];
                clientNode.Expand();

                foreach (var card in objCardClient_CardFarm.ToList()) {
                    txt = card.TALHAO_NOME ?? I18n.TXT("@Adapt_TALHAO");

                    TreeNode[] fieldNodes = farmNode.Nodes.Find(txt, false);
                    TreeNode fieldNode;
                    if (fieldNodes.Length == 0) fieldNode = farmNode.Nodes.Add(txt, txt);
                    else fieldNode = fieldNodes[0];
                    farmNode.Expand();

                    // Every card for the same field name is added to one list on the field node,
                    // and the index into that list becomes the item Tag during expansion.
                    if (fieldNode.Tag == null) fieldNode.Tag = new List<ADAPT.IDS> { card };
                    else {
                        List<ADAPT.IDS> CC = (List<ADAPT.IDS>)fieldNode.Tag;
                        CC.Add(card);
                    }
                }
            }
        }

        /// <summary>
        /// Expand das todas operações do plugin adapt para retornar aos nodes do treeview
        /// </summary>
        /// <param name="e"></param>
        void FieldNodeExpandAdapt(TreeViewCancelEventArgs e)
        {
            try {
                this.Cursor = Cursors.WaitCursor;
                lbStatus.Text = I18n.TXT("@Adapt_lbStatus_Analisar") + "...";
                statusStrip.Update();

                // Only level-2 nodes (client > farm > field) carry a List<ADAPT.IDS> in Tag. Other
                // levels return early, resetting the wait cursor and status set above.
                if (e.Node.Level != 2) { lbStatus.Text = ""; this.Cursor = Cursors.Default; return; }
                // Only a field node whose first child is still the _charTemp placeholder is filled
                // in; this makes the expansion run once, since the placeholder is removed below
                // and later expansions return here.
                if (e.Node.Nodes[0].Text != _charTemp) { lbStatus.Text = ""; this.Cursor = Cursors.Default; return; }

                GarraTix.Models.ADAPT adaptImp = (GarraTix.Models.ADAPT)_impInstance;
                // The placeholder children are cleared before the real items are added, so the
                // tree never shows the placeholder next to real entries.
                e.Node.Nodes.Clear();

                List<ADAPT.IDS> CC = (List<ADAPT.IDS>)e.Node.Tag;

                for (int i = 0; i < CC.Count; i++) {
                    ADAPT.IDS card = CC[i];
                    adaptImp.ListFieldContents(card);

                    if (card.LIMITES != null) {
                        var nomeAmigavel = ADAPT.NomeAmigavel("Boundary");

                        var nome = nomeAmigavel;
                        var counter = 1;
                        // Tree keys must be unique among siblings for Find and ContainsKey to
                        // locate the right node. A repeated name gets a counter suffix, for
                        // example "Boundary", "Boundary 1", "Boundary 2".
                        while (e.Node.Nodes.ContainsKey(nome)) {
                            nome = nomeAmigavel + " " + (counter++).ToString();
                        }
                        var nodeBoundary = e.Node.Nodes.Add(nome, nome);
                        // The Tag is the card's index in the field's list, not the card itself.
                        // ReadAdapt uses it to get the card back via CC[(int)nodeItem.Tag], so the
                        // list order must not change after expansion.
                        nodeBoundary.Tag = i;
                    }
                    if (card.GUIDANCES != null) {
                        foreach (ADAPT.Trajetorias t in card.GUIDANCES) {
                            var nome = "(" + t.TIPO + ") " + t.NOME;
                            var nomeAmigavel = nome;
                            var counter = 1;
                            while (e.Node.Nodes.ContainsKey(nome)) {
                                nome = nomeAmigavel + " " + (counter++).ToString();
                            }

                            var nodeBoundary = e.Node.Nodes.Add(nome, nome);
                            nodeBoundary.Tag = i;
                        }
                    }
                    if (card.FLAGS != null) {
                        foreach (ADAPT.Flags t in card.FLAGS) {
                            var nome = t.NOME_TELA;
                            var nomeAmigavel = nome;
                            var counter = 1;
                            while (e.Node.Nodes.ContainsKey(nome)) {
                                nome = nomeAmigavel + " " + (counter++).ToString();
                            }

                            var nodeBoundary = e.Node.Nodes.Add(nome, nome);
                            nodeBoundary.Tag = i;
                        }
                    }
                    if (card.OPERACOES != null) {
                        foreach (ADAPT.OperacaoCampo t in card.OPERACOES) {
                            string nomeProd = string.Empty;

                            // A PONTOS value of -1 means no point count, so only the display name
                            // is shown. Otherwise the count is appended, for example 12345 becomes
                            // "Name   (12,345 pts)" under an en-US culture.
                            if (t.PONTOS == -1) {
                                nomeProd = t.NOME_TELA;
                            } else {
                                var formatedNumber = string.Format("{0,0:N0}", t.PONTOS);
                                nomeProd = t.NOME_TELA + "   (" + formatedNumber + " pts)";
                            }

                            var name = nomeProd;
                            var amigavelName = name;
                            var counter = 1;
                            // The suffix is added to the full label including the point count, so
                            // two operations with the same name and count appear as "X   (10 pts)"
                            // and "X   (10 pts) 1".
                            while (e.Node.Nodes.ContainsKey(name)) {
                                name = amigavelName + " " + (counter++).ToString();
                            }
                            var nodeBoundary = e.Node.Nodes.Add(name, name);
                            nodeBoundary.Tag = i;
                        }
                    }
                }

            } catch (Exception erro) {
                lbStatus.Text = erro.Message;
                this.Cursor = Cursors.Default;
                return;
            }

            lbStatus.Text = "";
            this.Cursor = Cursors.Default;
        }


        /// <summary>
        /// The folder is only parsed if it is recognized as a CN1 folder. Otherwise an
        /// invalid-folder status is shown and the tree is left unchanged.
        /// </summary>
        void PopulateCN1_ADAPT(string selectedFolder)
        {
            var adaptImp = new GarraTix.Models.ADAPT(selectedFolder, EPSG_PROJ);

            if (adaptImp.IsCN1Folder(selectedFolder)) {
                adaptImp.CarregaPlugins();
                ADAPT.PluginFormat plugin = adaptImp._tipoGS;

                tree.Enabled = true;
                lbStatus.Text = I18n.TXT("@Adapt_lbStatus_Analisar") + "...";
                statusStrip.Update();

                adaptImp.ImportStream(loadCropsDict: 0);

                if (adaptImp._CardContents.Count > 0) {
                    PreencheNodes(adaptImp._CardContents);
                    LimpaNodesVazios(tree);
                    // The placeholder children let the fields expand lazily. _impInstance is set
                    // only when cards exist, because the expand and extract handlers cast it to
                    // ADAPT.
                    AddTempNode();
                    _impInstance = adaptImp;
                    tree.ExpandAll();
                    tree.Nodes[0].EnsureVisible();
                }
            } else {
                lbStatus.Text = I18n.TXT("@InvalidFolder");
                statusStrip.Update();
            }
        }

        void PopulateISOXML(string selectedFolder)
        {
            var adaptImp = new GarraTix.Models.ADAPT(selectedFolder, EPSG_PROJ);

            if (adaptImp.IsISOFolder(selectedFolder)) {
                adaptImp.CarregaPlugins();
                ADAPT.PluginFormat plugin = adaptImp._tipoGS;

                tree.Enabled = true;
                lbStatus.Text = I18n.TXT("@Adapt_lbStatus_Analisar") + "...";
                statusStrip.Update();

                adaptImp.ImportStream(loadCropsDict: 0);

                if (adaptImp._CardContents.Count > 0) {
                    PreencheNodes(adaptImp._CardContents);
                    LimpaNodesVazios(tree);
                    AddTempNode();
                    _impInstance = adaptImp;
                    tree.ExpandAll();
                    tree.Nodes[0].EnsureVisible();
                }
            } else {
                lbStatus.Text = I18n.TXT("@InvalidFolder");
                statusStrip.Update();
            }
        }

        void PopulatePP(string selectedFolder)
        {
            var adaptImp = new GarraTix.Models.ADAPT(selectedFolder, EPSG_PROJ);
            adaptImp._tipoGS = ADAPT.PluginFormat.Precision_Planting;
            ADAPT.PluginFormat plugin = adaptImp._tipoGS;
            adaptImp.CarregaPlugins();

            tree.Enabled = true;
            lbStatus.Text = I18n.TXT("@Adapt_lbStatus_Analisar") + "...";
            statusStrip.Update();

            var tempPath = adaptImp.selectedFolder;
            // Each *.2020 file is copied alone into its own temp folder and imported from there,
            // so every ImportStream call sees exactly one file. Cards build up in _CardContents
            // across the calls.
            var filesList = Directory.GetFiles(selectedFolder, "*.2020", SearchOption.AllDirectories);
            for (int i = 0; i < filesList.Length; i++) {
                var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
                Directory.CreateDirectory(path);
                var tempFile = Path.Combine(path, new FileInfo(filesList[i]).Name);
                try {
                    File.Copy(filesList[i], tempFile);
                    adaptImp.selectedFolder = path;
                    adaptImp.ImportStream(loadCropsDict: 0);
                } finally {
                    // Temp cleanup is best effort, so a failed delete does not stop the import.
                    try { File.Delete(tempFile); Directory.Delete(path); } catch { }
                }
            }
            // The original folder is restored after the loop so later use sees the folder the user
            // picked, not the last temp folder.
            adaptImp.selectedFolder = tempPath;
            if (adaptImp._CardContents.Count > 0) {
                PreencheNodes(adaptImp._CardContents);
                LimpaNodesVazios(tree);
                AddTempNode();
                _impInstance = adaptImp;
                tree.ExpandAll();
                tree.Nodes[0].EnsureVisible();
            }
        }

        void PopulateFieldView(string selectedFolder)
        {
            var adaptImp = new GarraTix.Models.ADAPT(selectedFolder, EPSG_PROJ);

            if (adaptImp.IsFieldViewFolder(selectedFolder)) {
                ADAPT.PluginFormat plugin = adaptImp._tipoGS;
                adaptImp.CarregaPlugins();

                tree.Enabled = true;
                lbStatus.Text = I18n.TXT("@Adapt_lbStatus_Analisar") + "...";
                statusStrip.Update();

                adaptImp.ImportStream(loadCropsDict: 0);

                if (adaptImp._CardContents.Count > 0) {
                    PreencheNodes(adaptImp._CardContents);
                    LimpaNodesVazios(tree);
                    AddTempNode();
                    _impInstance = adaptImp;
                    tree.ExpandAll();
                    tree.Nodes[0].EnsureVisible();
                }
            } else {
                lbStatus.Text = I18n.TXT("@InvalidFolder");
                statusStrip.Update();
            }
        }
        #endregion
    }
}
