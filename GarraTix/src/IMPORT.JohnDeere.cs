using System.IO;
using System.Linq;
using AGK_Translation_Loader;
using GarraTix.Models;

namespace GarraTix
{
    public partial class IMPORT
    {
        /// <summary>
        /// Cartão John Deere pelos plugins do ADAPT: lê cada formato cuja pasta está no cartão (GS3_2630, RCD, GS2_1800, Command_Center).
        /// Os perfis do GS3_2630 vão para a combo; com o perfil marcado, só o escolhido é lido.
        /// </summary>
        void PopulateContents(string selectedFolder)
        {
            tree.Nodes.Clear();
            string gs3 = Path.Combine(selectedFolder, "GS3_2630");
            if (cbPerfil.Items.Count == 0 && Directory.Exists(gs3))
                cbPerfil.Items.AddRange(Directory.GetDirectories(gs3).Select(Path.GetFileName).ToArray());

            var adaptImp = new ADAPT(selectedFolder, EPSG_PROJ);
            foreach (var (formato, pasta) in new[] { (ADAPT.PluginFormat.GS3_2630, "GS3_2630"), (ADAPT.PluginFormat.GS2_2600, "RCD"),
                (ADAPT.PluginFormat.GS2_1800, "GS2_1800"), (ADAPT.PluginFormat.GS2_CommandCenter, "Command_Center") })
            {
                if (!Directory.Exists(Path.Combine(selectedFolder, pasta))) continue;
                adaptImp._tipoGS = formato;
                adaptImp.CarregaPlugins();
                adaptImp.selectedFolder = formato == ADAPT.PluginFormat.GS3_2630 && ckbPerfil.Checked && cbPerfil.Text != ""
                    ? Path.Combine(gs3, cbPerfil.Text) : selectedFolder;
                adaptImp.ImportStream(loadCropsDict: 0);
            }
            adaptImp.selectedFolder = selectedFolder;

            if (adaptImp._CardContents.Count > 0) {
                tree.Enabled = true;
                PreencheNodes(adaptImp._CardContents);
                LimpaNodesVazios(tree);
                AddTempNode();
                _impInstance = adaptImp;
                tree.ExpandAll();
                tree.Nodes[0].EnsureVisible();
            } else {
                lbStatus.Text = I18n.TXT("@InvalidFolder");
                statusStrip.Update();
            }
        }
    }
}
