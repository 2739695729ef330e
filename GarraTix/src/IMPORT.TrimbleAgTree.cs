/*
 * Fetches one Trimble Ag organisation's resources from the API and lists its active clients, farms
 * and fields in the tree. GetTrimbleAgContents downloads boundaries, guidance lines, optional
 * landmarks, crop zones and field operations one after another, updating the status label before
 * each request. PopulateTrimbleAgCFTs builds the tree from the client, farm and field lists held
 * by _trimbleAg. The flags _haveReadContents and _haveReadLandmarks let repeated calls skip a
 * fetch that has already succeeded.
 */
using System;
using System.Linq;

namespace GarraTix
{
    public partial class IMPORT
    {
        /// <summary>
        /// True only when the last successful fetch included landmarks, so a later request that
        /// needs them downloads everything again.
        /// </summary>
        private bool _haveReadLandmarks;

        private void GetTrimbleAgContents(bool landMarks = false)
        {
            // A fetch runs when nothing has been read yet, or when landmarks are wanted but are
            // missing. A request without landmarks after one with them does not fetch again.
            if (!_haveReadContents || (landMarks && !_haveReadLandmarks))
            {
                bool fetchFailed = false;
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                // The selected combo box index is used directly as an index into _LOrgs, so both
                // lists must keep the same order.
                int iOrgOrFarm = cbxOrgs.SelectedIndex;
                string orgFarmId = _trimbleAg._LOrgs[iOrgOrFarm].Id;

                try
                {
                    lbStatus.Text = $"{AGK_Translation_Loader.I18n.TXT("@ObtendoDados")}: " + cbxOrgs.SelectedItem?.ToString() + " - Boundaries...";
                    // Each request is waited on synchronously. The first exception skips the
                    // remaining requests and is reported in the message box.
                    _trimbleAg.GetResource<Teltano.TRIMBLE.AgAPI.Models.Boundaries>(orgFarmId).ConfigureAwait(false).GetAwaiter().GetResult();

                    lbStatus.Text = $"{AGK_Translation_Loader.I18n.TXT("@ObtendoDados")}: " + cbxOrgs.SelectedItem?.ToString() + " - GuidanceLines...";
                    _trimbleAg.GetResource<Teltano.TRIMBLE.AgAPI.Models.GuidanceLines>(orgFarmId).ConfigureAwait(false).GetAwaiter().GetResult();

                    if (landMarks)
                    {
                        lbStatus.Text = $"{AGK_Translation_Loader.I18n.TXT("@ObtendoDados")}: " + cbxOrgs.SelectedItem?.ToString() + " - Landmarks...";
                        _trimbleAg.GetResource<Teltano.TRIMBLE.AgAPI.Models.Landmarks>(orgFarmId).ConfigureAwait(false).GetAwaiter().GetResult();
                    }

                    lbStatus.Text = $"{AGK_Translation_Loader.I18n.TXT("@ObtendoDados")}: " + cbxOrgs.SelectedItem?.ToString() + " - CropZones...";
                    _trimbleAg.GetResource<Teltano.TRIMBLE.AgAPI.Models.CropZones>(orgFarmId).ConfigureAwait(false).GetAwaiter().GetResult();

                    lbStatus.Text = $"{AGK_Translation_Loader.I18n.TXT("@ObtendoDados")}: " + cbxOrgs.SelectedItem?.ToString() + " - Tasks...";
                    _trimbleAg.GetResource<Teltano.TRIMBLE.AgAPI.Models.FieldOperations>(orgFarmId).ConfigureAwait(false).GetAwaiter().GetResult();
                }
                catch (System.Exception e)
                {
                    fetchFailed = true;
                    System.Windows.Forms.MessageBox.Show(e.Message, Text, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                }

                // The flags are set only after a fetch with no error that left at least one list
                // non-null, so any other outcome lets the next call retry.
                if (!fetchFailed && (_trimbleAg._LBoundaries != null || _trimbleAg._LGuidances != null || _trimbleAg._LLandmarks != null || _trimbleAg._LCropZones != null || _trimbleAg._LFieldOperations != null))
                {
                    _haveReadContents = true;
                    _haveReadLandmarks = landMarks;
                }

                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                lbStatus.Text = "";
            }
        }

        private void PopulateTrimbleAgCFTs()
        {
            tree.Nodes.Clear();

            // Retired entries are skipped. Farms are matched to clients by name and fields to
            // farms by id, both ignoring case, and both are sorted by name.
            foreach (Teltano.TRIMBLE.AgAPI.Models.Client client in _trimbleAg._LClients.Where(x => !x.IsRetired))
            {
                System.Windows.Forms.TreeNode tnClient = tree.Nodes.Add(client.Name);

                var lFarm = _trimbleAg._LFarms.Where(x => !x.IsRetired && string.Equals(x.ClientName, client.Name, StringComparison.InvariantCultureIgnoreCase)).OrderBy(y => y.Name).ToList();
                foreach (Teltano.TRIMBLE.AgAPI.Models.Farm farm in lFarm)
                {
                    System.Windows.Forms.TreeNode tnFarm = tnClient.Nodes.Add(farm.Name);

                    var lFields = _trimbleAg._LFields.Where(x => !x.IsRetired && string.Equals(x.FarmId, farm.Id, StringComparison.InvariantCultureIgnoreCase)).OrderBy(y => y.Name).ToList();
                    foreach (Teltano.TRIMBLE.AgAPI.Models.Field field in lFields)
                    {
                        System.Windows.Forms.TreeNode tnField = tnFarm.Nodes.Add(field.Name);
                        // Only field nodes carry a Tag, which holds the field object.
                        tnField.Tag = field;
                    }
                }
            }

            // When there are no clients, the tree stays empty and the later steps are skipped.
            if (tree.Nodes.Count > 0)
            {
                tree.ExpandAll();
                LimpaNodesVazios(tree);
                AddTempNode();
                tree.Nodes[0].EnsureVisible();
            }
        }
    }
}
