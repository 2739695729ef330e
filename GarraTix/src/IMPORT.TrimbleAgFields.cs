/*
 * Builds the child nodes of one field's tree node from the Trimble Ag data already loaded in
 * _trimbleAg, filtered by that field's Id. Boundaries, landmarks, guidance lines and crop-zone
 * field operations are handled in turn, and each group adds nodes only when it has matching items.
 * Each node's Tag holds the source objects, either one item or a list. Only landmarks need network
 * calls: each is fetched again in full for the organisation selected in cbxOrgs, so that its
 * geometry type can decide its group.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Teltano.TRIMBLE.AgAPI.Models;
using static GarraTix.Models.TRIMBLE;

namespace GarraTix
{
    public partial class IMPORT : Form
    {
        private void PopulateTrimbleAgFieldContents(Field field,
        TreeNode nodeTal)
        {
            #region Limites (Boundary)
            
            // All non-retired boundaries of the field share a single node, whose Tag holds the
            // whole list.
            var LBoundariesOnField = _trimbleAg._LBoundaries?.Where(x =>
                !x.IsRetired
                && x.FieldId == field.Id
                ).ToList();
            
            if (LBoundariesOnField?.Count > 0)
            {
                #region nodes

                
                var t = "(" + NomeAmigavel("Boundary") + ")";
                // The node key is the lowercased label, and the text keeps its original case.
                var nodeLimite = nodeTal.Nodes.Add(t.ToLowerInvariant(), t);
                nodeLimite.Tag = LBoundariesOnField;


                #endregion
            }

            #endregion

            #region Landmarks

            // Landmarks are sorted by name, and where names match the most recently modified comes
            // first.
            var LLandmarks = _trimbleAg._LLandmarks?
                .Where(x => !x.IsRetired && x.FieldId == field.Id)
                .OrderBy(y => y.Name)
                .ThenByDescending(y => y.ModifiedAt)
                .ToList();
            if (LLandmarks?.Count > 0)
            {
                var listaAdaptive = new List<Landmark>();
                var listaFlag = new List<Landmark>();
                var listaObstacle = new List<Landmark>();
                
                // The semaphore allows at most 20 landmark fetches in flight; WaitAsync is blocked
                // on synchronously, so the loop pauses until a slot frees.
                int maxDegreeOfParallelism = 20;
                var semaphore = new SemaphoreSlim(maxDegreeOfParallelism);
                var tasks = new List<Task<object>>();


                foreach (var landmark in LLandmarks)
                {
                    semaphore.WaitAsync().ConfigureAwait(false).GetAwaiter().GetResult();

                    // cbxOrgs.SelectedIndex must be a valid index into _LOrgs, or this indexing
                    // throws before any fetch starts.
                    var task = _trimbleAg.GetResource<Landmark>(_trimbleAg._LOrgs[cbxOrgs.SelectedIndex].Id, landmark.Id);
                    // ContinueWith runs whether the fetch succeeds, faults or is cancelled, so
                    // every permit is returned.
                    task.ContinueWith(_ => semaphore.Release());
                    tasks.Add(task);
                }

                // Blocks this thread until every fetch ends; if any fetch faulted, GetResult
                // throws and no landmark nodes are added.
                Task.WhenAll(tasks).ConfigureAwait(false).GetAwaiter().GetResult();

                

                foreach (var result in tasks)
                {
                    // Results are read as dynamic and routed by Geometry.Type; any type other than
                    // the four checked is silently dropped.
                    dynamic task = result.Result;
                    if (task.Geometry.Type == "LineString")
                    {
                        listaAdaptive.Add(task);
                        continue;
                    }

                    if (task.Geometry.Type == "Point")
                    {
                        listaObstacle.Add(task);
                        continue;
                    }

                    if (task.Geometry.Type == "Polygon" || task.Geometry.Type == "MultiPolygon")
                    {
                        listaFlag.Add(task);
                    }
                }


                if (listaFlag.Count > 0)
                {
                    // Polygon and MultiPolygon landmarks go under the label built from "Obstacle".
                    var tttt = "(" + NomeAmigavel("Obstacle") + ")";
                    var nodeLandmarks = nodeTal.Nodes.Add(tttt.ToLowerInvariant(), tttt);
                    nodeLandmarks.Tag = listaFlag;
                    
                }

                if (listaAdaptive.Count > 0)
                {
                    #region nodes

                    // Line landmarks get one node per distinct name, each tagged with all
                    // landmarks sharing that name.
                    var landmarksGroupedByName =
                        listaAdaptive.OrderBy(x => x.Name).GroupBy(x => x.Name)
                        .ToList();
                    foreach (var features in landmarksGroupedByName)
                    {

                        var tx = "(" + NomeAmigavel("Adaptive") + ") " + features.Key;
                        var nodeLandmarks = nodeTal.Nodes.Add(tx.ToLowerInvariant(), tx);
                        nodeLandmarks.Tag = features.ToList();

                    }


                    #endregion
                }

                if (listaObstacle.Count > 0)
                {
                    // Point landmarks go under the label built from "Flag".
                    var tx = "(" + NomeAmigavel("Flag") + ")";
                    var nodeLandmarks = nodeTal.Nodes.Add(tx.ToLowerInvariant(), tx);
                    nodeLandmarks.Tag = listaObstacle;
                }


            }

            #endregion

            #region GuidanceLines

            var LGuidanceLines = _trimbleAg._LGuidances?
                .Where(x => !x.IsRetired && x.FieldId == field.Id)
                .OrderBy(y => y.Name)
                .ThenByDescending(y => y.ModifiedAt)
                .ToList();
            if (LGuidanceLines?.Count > 0)
            {
                foreach (var gl in LGuidanceLines)
                {
                    var t = "(AB) " + gl.Name;
                    var glName = t;
                    int k = 1;
                    // Duplicate names get a numeric suffix: if "(AB) North" already exists, the
                    // next is "(AB) North 1", then "(AB) North 2".
                    while (nodeTal.Nodes.ContainsKey(glName))
                    {
                        glName = t + " " + (k++);
                    }

                    var nodeGl = nodeTal.Nodes.Add(glName, glName);
                    nodeGl.Tag = gl;
                }
            }

            #endregion

            #region Crop Zones

            // Unlike boundaries, landmarks and guidance lines, crop zones are not filtered by
            // IsRetired.
            var LCropZones = _trimbleAg._LCropZones?.Where(x => x.FieldId == field.Id).ToList();

            if (LCropZones?.Count > 0)
            {

                // Operations are kept when their CropZoneId matches any crop zone of this field;
                // each operation scans the whole crop-zone list.
                var LFieldOperations = _trimbleAg._LFieldOperations?
                    .Where(x => LCropZones.Any(y => y.Id == x.CropZoneId))
                    .OrderBy(y => y.Name)
                    .ThenByDescending(y => y.ModifiedAt)
                    .ToList();
                if (LFieldOperations?.Count > 0)
                {
                    foreach (var fieldOp in LFieldOperations)
                    {
                        // The label combines the operation type, the name and the local
                        // modification time, formatted with _dateFormatInfo.
                        var opName = "(" + NomeAmigavel(fieldOp.OperationType) + ") " + fieldOp.Name + " (" + fieldOp.ModifiedAt.ToLocalTime().ToString(_dateFormatInfo) + ")";
                        var nodeOp = nodeTal.Nodes.Add(opName.ToLowerInvariant(), opName);
                        nodeOp.Tag = fieldOp;
                    }
                }
            }



            #endregion
        }
        
    }
}
