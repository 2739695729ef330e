using System;
using System.Data;
using System.Data.OleDb;
using System.Windows.Forms;
using System.Linq;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.CompilerServices;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Internal;
using Autodesk.AutoCAD.Runtime;
using System.ComponentModel;

namespace MELROVAN
{
    public partial class Form1 : System.Windows.Forms.Form
    {
        /// <summary>
        /// Colours each TEMP polyline by how many TEMP polylines cross a short fence at the middle
        /// of its first segment.
        /// </summary>
        [Autodesk.AutoCAD.Runtime.CommandMethod("k6145535")]
        public static void classesflu()
        {
            Autodesk.AutoCAD.ApplicationServices.Document acadDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Autodesk.AutoCAD.EditorInput.Editor ed = acadDoc.Editor;
            Autodesk.AutoCAD.DatabaseServices.Database acCurDb = acadDoc.Database;
            Autodesk.AutoCAD.EditorInput.PromptSelectionOptions pOptions = new Autodesk.AutoCAD.EditorInput.PromptSelectionOptions();
            Autodesk.AutoCAD.EditorInput.SelectionFilter SF;
            pOptions.SingleOnly = false;
            pOptions.SinglePickInSpace = true;

            Autodesk.AutoCAD.DatabaseServices.TypedValue[] acTypValAr = new Autodesk.AutoCAD.DatabaseServices.TypedValue[2];
            acTypValAr.SetValue(new Autodesk.AutoCAD.DatabaseServices.TypedValue((int)Autodesk.AutoCAD.DatabaseServices.DxfCode.Start, "LWPOLYLINE"), 0);
            // Both conditions must match, so only lightweight polylines on layer TEMP are
            // selected. The same filter later limits the fence selection.
            acTypValAr.SetValue(new Autodesk.AutoCAD.DatabaseServices.TypedValue((int)Autodesk.AutoCAD.DatabaseServices.DxfCode.LayerName, "TEMP"), 1);
            SF = new Autodesk.AutoCAD.EditorInput.SelectionFilter(acTypValAr);


            Autodesk.AutoCAD.EditorInput.PromptSelectionResult psrXObj = ed.GetSelection(pOptions, SF);
            Autodesk.AutoCAD.DatabaseServices.ObjectIdCollection OIC2 = new Autodesk.AutoCAD.DatabaseServices.ObjectIdCollection();

            if (psrXObj.Status == Autodesk.AutoCAD.EditorInput.PromptStatus.OK)
            {
                Autodesk.AutoCAD.EditorInput.SelectionSet set = psrXObj.Value;

                using (Autodesk.AutoCAD.DatabaseServices.Transaction tr = acCurDb.TransactionManager.StartTransaction())
                {
                    try
                    {
                        for (int i = 0; i < set.Count; i++)
                        {
                            Autodesk.AutoCAD.DatabaseServices.ObjectId item = set.GetObjectIds()[i];
                            // OIC2 holds ids already handled. An id found there was either
                            // coloured or found as a crossing of an earlier polyline.
                            if (!OIC2.Contains(item))
                            {
                                OIC2.Add(item);
                                Autodesk.AutoCAD.DatabaseServices.Polyline poly = tr.GetObject(item, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite) as Autodesk.AutoCAD.DatabaseServices.Polyline;
                                if (poly != null)
                                {
                                    Autodesk.AutoCAD.Geometry.Point3dCollection FencePointCollection = new Autodesk.AutoCAD.Geometry.Point3dCollection();
                                    // GetPoint2dAt(1) needs at least two vertices. A polyline with
                                    // fewer throws, and the catch then aborts the whole
                                    // transaction.
                                    Autodesk.AutoCAD.Geometry.Point2d Pi = poly.GetPoint2dAt(0);
                                    Autodesk.AutoCAD.Geometry.Point2d Pf = poly.GetPoint2dAt(1);
                                    Autodesk.AutoCAD.Geometry.Point2d medio = new Autodesk.AutoCAD.Geometry.Point2d((Pi.X + Pf.X) / 2, (Pi.Y + Pf.Y) / 2);
                                    var angulo = angpts(Pi, Pf);
                                    // P4 and P5 lie 0.1 units on either side of the midpoint, at
                                    // plus and minus 90° (π/2 rad) from the segment angle, which
                                    // gives a fence 0.2 long. Only vertices 0 and 1 are used, so
                                    // later segments are never tested.
                                    Autodesk.AutoCAD.Geometry.Point2d P4 = PolarPoints(medio, angulo + (90 * (Math.PI / 180)), 0.1);
                                    Autodesk.AutoCAD.Geometry.Point2d P5 = PolarPoints(medio, angulo - (90 * (Math.PI / 180)), 0.1);
                                    FencePointCollection.Add(new Autodesk.AutoCAD.Geometry.Point3d(P4.X, P4.Y, 0));
                                    FencePointCollection.Add(new Autodesk.AutoCAD.Geometry.Point3d(P5.X, P5.Y, 0));

                                    // The fence passes through the midpoint of this polyline's
                                    // first segment, so the polyline itself is normally among the
                                    // crossings. A count of 1 then means no other TEMP polyline
                                    // crosses the 0.2-unit fence. SF is reused, so only
                                    // LWPOLYLINEs on TEMP are counted.
                                    Autodesk.AutoCAD.EditorInput.SelectionSet CrossObjects = ed.SelectFence(FencePointCollection, SF).Value;

                                    if ((CrossObjects) != null)
                                    {


                                        for (int j = 0; j < CrossObjects.Count; j++)
                                        {
                                            Autodesk.AutoCAD.DatabaseServices.ObjectId item2 = CrossObjects.GetObjectIds()[j];
                                            // Every crossing polyline also goes into OIC2, so the
                                            // outer loop skips it later. A neighbour found here is
                                            // never coloured in a pass of its own; only the
                                            // polyline reached first in selection order gets a
                                            // colour.
                                            if (!OIC2.Contains(item2))
                                            {
                                                OIC2.Add(item2);
                                            }
                                        }

                                        // Colour index by count: 1 gives 4, 2 gives 3, 3 gives 2
                                        // and 4 gives 30. Any other count takes index 1.
                                        switch (CrossObjects.Count)
                                        {
                                            case 1:
                                                poly.Color = Autodesk.AutoCAD.Colors.Color.FromColorIndex(Autodesk.AutoCAD.Colors.ColorMethod.ByAci, 4);
                                                break;
                                            case 2:
                                                poly.Color = Autodesk.AutoCAD.Colors.Color.FromColorIndex(Autodesk.AutoCAD.Colors.ColorMethod.ByAci, 3);
                                                break;
                                            case 3:
                                                poly.Color = Autodesk.AutoCAD.Colors.Color.FromColorIndex(Autodesk.AutoCAD.Colors.ColorMethod.ByAci, 2);
                                                break;
                                            case 4:
                                                poly.Color = Autodesk.AutoCAD.Colors.Color.FromColorIndex(Autodesk.AutoCAD.Colors.ColorMethod.ByAci, 30);
                                                break;
                                            default:
                                                poly.Color = Autodesk.AutoCAD.Colors.Color.FromColorIndex(Autodesk.AutoCAD.Colors.ColorMethod.ByAci, 1);
                                                break;
                                        }
                                    }

                                }
                            }
                        }
                        tr.Commit();
                    }
                    catch (System.Exception ex)
                    {
                        System.Windows.Forms.MessageBox.Show(ex.Message);
                        // Abort discards every colour set in this run, not only the failing
                        // polyline's.
                        tr.Abort();
                    }
                }
            }
        }

        [Autodesk.AutoCAD.Runtime.CommandMethod("k7137")]
        public static void classesflu2()
        {
            Autodesk.AutoCAD.ApplicationServices.Document acadDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Autodesk.AutoCAD.EditorInput.Editor ed = acadDoc.Editor;
            Autodesk.AutoCAD.DatabaseServices.Database acCurDb = acadDoc.Database;
            Autodesk.AutoCAD.EditorInput.PromptStringOptions pso = new Autodesk.AutoCAD.EditorInput.PromptStringOptions("\nAccess Nr: ");
            pso.AllowSpaces = false;
            // A cancelled prompt or any other entry ends the command without further prompts.
            if (acadDoc.Editor.GetString(pso).StringResult == "phNSJC")
            {
                Autodesk.AutoCAD.EditorInput.PromptSelectionOptions pOptions = new Autodesk.AutoCAD.EditorInput.PromptSelectionOptions();
                Autodesk.AutoCAD.EditorInput.SelectionFilter SF;
                pOptions.SingleOnly = false;
                pOptions.SinglePickInSpace = true;

                Autodesk.AutoCAD.DatabaseServices.TypedValue[] acTypValAr = new Autodesk.AutoCAD.DatabaseServices.TypedValue[1];
                // Unlike k6145535, this filter has no layer condition, so polylines on any layer
                // are passed on.
                acTypValAr.SetValue(new Autodesk.AutoCAD.DatabaseServices.TypedValue((int)Autodesk.AutoCAD.DatabaseServices.DxfCode.Start, "LWPOLYLINE"), 0);
                SF = new Autodesk.AutoCAD.EditorInput.SelectionFilter(acTypValAr);

                Autodesk.AutoCAD.EditorInput.PromptSelectionResult psrXObj = ed.GetSelection(pOptions, SF);


                if (psrXObj.Status == Autodesk.AutoCAD.EditorInput.PromptStatus.OK)
                {
                    Classifica_Enxurrada(psrXObj.Value, false);
                }
            }
        }

        public static void ApagaEnxurrada()
        {
            Autodesk.AutoCAD.ApplicationServices.Document acadDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Autodesk.AutoCAD.EditorInput.Editor ed = acadDoc.Editor;
            Autodesk.AutoCAD.DatabaseServices.Database acCurDb = acadDoc.Database;
            // With ENXU empty nothing happens, not even the wait cursor.
            if ((ENXU.Count > 0))
            {
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                using (Transaction tr = acCurDb.TransactionManager.StartTransaction())
                {
                    try
                    {
                        for (int i = 0; i <= ENXU.Count - 1; i++)
                        {
                            Autodesk.AutoCAD.DatabaseServices.ObjectId item = ENXU[i];
                            // The cast yields null for an id that is not a Polyline. The IsErased
                            // call then throws and the whole erase is rolled back.
                            Autodesk.AutoCAD.DatabaseServices.Polyline poly = tr.GetObject(item, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite) as Autodesk.AutoCAD.DatabaseServices.Polyline;
                            if (!poly.IsErased)
                            {
                                poly.Erase();
                            }
                        }

                        // ENXU is replaced only inside the try, before Commit. When any erase
                        // throws, the catch aborts and ENXU keeps its old ids, so the call can be
                        // repeated on the same set.
                        ENXU = new Autodesk.AutoCAD.DatabaseServices.ObjectIdCollection();

                        tr.Commit();
                    }
                    catch
                    {
                        tr.Abort();
                    }
                }

                // Reached after both commit and abort, because the catch swallows every exception.
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
            }
        }

        /// <summary>
        /// Adds a two-vertex polyline from P1 to P2 to model space of the active drawing, with the
        /// given layer, lineweight and colour. It works in its own transaction and returns the new
        /// id.
        /// </summary>
        public static Autodesk.AutoCAD.DatabaseServices.ObjectId CriaPolylineEspeLayCor(Autodesk.AutoCAD.Geometry.Point2d P1, Autodesk.AutoCAD.Geometry.Point2d P2, string LAYER, Autodesk.AutoCAD.DatabaseServices.LineWeight ESPE, Autodesk.AutoCAD.Colors.Color COR)
        {
            Autodesk.AutoCAD.DatabaseServices.Database cDb = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;
            Autodesk.AutoCAD.DatabaseServices.ObjectId IDRET = default(Autodesk.AutoCAD.DatabaseServices.ObjectId);
            try
            {
                using (Autodesk.AutoCAD.DatabaseServices.Transaction aTran = cDb.TransactionManager.StartTransaction())
                {
                    Autodesk.AutoCAD.DatabaseServices.BlockTable bTab = (Autodesk.AutoCAD.DatabaseServices.BlockTable)aTran.GetObject(cDb.BlockTableId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead);
                    Autodesk.AutoCAD.DatabaseServices.BlockTableRecord mSpace = (Autodesk.AutoCAD.DatabaseServices.BlockTableRecord)aTran.GetObject(bTab[Autodesk.AutoCAD.DatabaseServices.BlockTableRecord.ModelSpace], Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite);
                    using (Autodesk.AutoCAD.DatabaseServices.Polyline pLine = new Autodesk.AutoCAD.DatabaseServices.Polyline())
                    {
                        pLine.AddVertexAt(0, P1, 0, 0, 0);
                        pLine.AddVertexAt(1, P2, 0, 0, 0);
                        pLine.Color = COR;
                        pLine.Layer = LAYER;
                        pLine.LineWeight = ESPE;
                        mSpace.AppendEntity(pLine);
                        aTran.AddNewlyCreatedDBObject(pLine, true);
                        // The id is read inside the using block, before pLine is disposed; by then
                        // the polyline already belongs to the database through the transaction.
                        IDRET = pLine.ObjectId;
                    }

                    aTran.Commit();
                }
            }
            catch
            {
                // Any failure yields ObjectId.Null, for example a layer name that does not exist
                // in the drawing. The transaction is then disposed uncommitted, so no partial
                // polyline remains.
                IDRET = Autodesk.AutoCAD.DatabaseServices.ObjectId.Null;
            }

            return IDRET;
        }


        [Autodesk.AutoCAD.Runtime.CommandMethod("LAYMODS")]
        public static void GetNotifiedOnLayerChange()
        {
            // The three handlers are anonymous and never detached here. Each run of LAYMODS adds
            // another set, and every change is then reported once per run.
            Autodesk.AutoCAD.Windows.Data.DataItemCollection layerCollection = Autodesk.AutoCAD.ApplicationServices.Application.UIBindings.Collections.Layers;

            //Store the initial collection of layer names
            UpdateStoredLayerNames();

            //Handle the collection change event
            layerCollection.CollectionChanged += delegate (object s, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
            {
                Autodesk.AutoCAD.EditorInput.Editor ed = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor;

                ed.WriteMessage("\nCollection changed: {0}", e.Action);

                //If a new item was added
                if ((e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add) && (e.NewStartingIndex == -1))
                {
                    Autodesk.AutoCAD.Windows.Data.DataItemCollection layers = Autodesk.AutoCAD.ApplicationServices.Application.UIBindings.Collections.Layers;
                    ed.WriteMessage("\nNew item: \"{0}\"", GetItemValue(layers[layers.Count - 1]));
                }

                //If an item was removed
                if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove)
                {
                    // OldStartingIndex refers to the list as it was before the removal.
                    // _layerNames still holds that snapshot because it is refreshed only at the
                    // end of this handler, so the refresh must stay after this lookup.
                    ed.WriteMessage("\nRemoved item: \"{0}\"", _layerNames[e.OldStartingIndex]);
                }

                ed.WriteMessage("\nUpdated collection: ");
                foreach (ICustomTypeDescriptor item in Autodesk.AutoCAD.ApplicationServices.Application.UIBindings.Collections.Layers)
                {
                    ed.WriteMessage(" \"{0}\"", GetItemValue(item));
                }

                //Update the stored list of layer names
                UpdateStoredLayerNames();
            };

            //Handle the event of layer renaming (or, generally, any item property change)
            layerCollection.ItemsChanged += delegate (object s, Autodesk.AutoCAD.Windows.Data.NotifyCollectionItemsChangedEventArgs e)
            {
                Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor.WriteMessage("\nItem(s) changed.");

                //Update the stored list of layer names
                UpdateStoredLayerNames();
            };

            layerCollection.PropertyChanged += delegate (object s, PropertyChangedEventArgs e)
            {
                Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor.WriteMessage("\nCollection property changed: {0}", e.PropertyName);
            };
        }

        //Copies the current layer collection values to a local list for comparison
        private static void UpdateStoredLayerNames()
        {
            var layers = Autodesk.AutoCAD.ApplicationServices.Application.UIBindings.Collections.Layers;
            // The list is rebuilt in collection order, so its indexes match the positions reported
            // by later change events.
            _layerNames = new System.Collections.Generic.List<string>(layers.Count);
            foreach (ICustomTypeDescriptor item in layers)
            {
                _layerNames.Add((string)GetItemValue(item));
            }
        }

        //Retrieves a collection item's "Name" property value
        private static string GetItemValue(ICustomTypeDescriptor item)
        {
            // Every item must expose a "Name" property. The descriptor indexer returns null when
            // none matches, and GetValue then throws.
            return (string)item.GetProperties()["Name"].GetValue(item);
        }




        [Autodesk.AutoCAD.Runtime.CommandMethod("k49194")]
        public void AgkSmoothKgg()
        {
            Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Autodesk.AutoCAD.DatabaseServices.Database db = doc.Database;
            Autodesk.AutoCAD.EditorInput.Editor ed = doc.Editor;

            using (Autodesk.AutoCAD.DatabaseServices.Transaction acTrans = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction())
            {
                try
                {
                    Autodesk.AutoCAD.EditorInput.PromptEntityOptions op = new Autodesk.AutoCAD.EditorInput.PromptEntityOptions("\nSelect a Tin Surface: ");
                    op.SetRejectMessage("\nOnly Tin Surface is allowed");
                    op.AddAllowedClass(typeof(Autodesk.Civil.DatabaseServices.TinSurface), true);

                    Autodesk.AutoCAD.EditorInput.PromptEntityResult re = ed.GetEntity(op);

                    if (re.Status != Autodesk.AutoCAD.EditorInput.PromptStatus.OK)
                    {
                        // Returning inside the using disposes the transaction uncommitted; nothing
                        // has been modified yet.
                        return;
                    }

                    Autodesk.AutoCAD.DatabaseServices.ObjectId es = re.ObjectId;

                    Autodesk.AutoCAD.EditorInput.PromptEntityOptions op2 = new Autodesk.AutoCAD.EditorInput.PromptEntityOptions("\nSelect a polyline: ");
                    op2.SetRejectMessage("\nOnly polylines allowed");
                    // With exact match set, only lightweight Polyline entities are accepted, not
                    // 2D or 3D polylines, so the later cast to Polyline holds.
                    op2.AddAllowedClass(typeof(Autodesk.AutoCAD.DatabaseServices.Polyline), true);

                    Autodesk.AutoCAD.EditorInput.PromptEntityResult re2 = ed.GetEntity(op2);

                    if (re2.Status != Autodesk.AutoCAD.EditorInput.PromptStatus.OK)
                    {
                        return;
                    }

                    Autodesk.AutoCAD.DatabaseServices.ObjectId es2 = re2.ObjectId;


                    // ObjectId.GetObject opens through the top transaction, here acTrans. Both
                    // objects belong to it, and the smoothing is kept only when acTrans commits.
                    Autodesk.Civil.DatabaseServices.TinSurface curSurface = es.GetObject(Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite) as Autodesk.Civil.DatabaseServices.TinSurface;
                    Autodesk.AutoCAD.Geometry.Point3dCollection pcol2 = new Autodesk.AutoCAD.Geometry.Point3dCollection();
                    var pline = (Autodesk.AutoCAD.DatabaseServices.Polyline)es2.GetObject(Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead);
                    int numberPoints = pline.NumberOfVertices;

                    for (int i = 0; i < numberPoints; i++)
                    {
                        pcol2.Add(pline.GetPoint3dAt(i));
                    }

                    //Define the pointOptions
                    Autodesk.Civil.DatabaseServices.SurfacePointOutputOptions pointOptions = new Autodesk.Civil.DatabaseServices.SurfacePointOutputOptions();
                    // The polyline vertices, in order, form the only output region, and output
                    // points are placed inside it.
                    pointOptions.OutputRegions = new Autodesk.AutoCAD.Geometry.Point3dCollection[1] { pcol2 };
                    pointOptions.OutputLocations = Autodesk.Civil.SurfacePointOutputLocationsType.InsideRegion;
                    pointOptions.RandomPointsNumber = 1000;

                    //Define the method options
                    Autodesk.Civil.DatabaseServices.KrigingMethodOptions krigingOptions = new Autodesk.Civil.DatabaseServices.KrigingMethodOptions();
                    krigingOptions.SemivariogramModel = Autodesk.Civil.KrigingSemivariogramType.Linear;

                    Autodesk.AutoCAD.DatabaseServices.ObjectIdCollection closedPolylines = new Autodesk.AutoCAD.DatabaseServices.ObjectIdCollection();
                    closedPolylines.Add(es2);

                    // Up to 2500 vertices, the whole surface is sampled, including vertices
                    // outside the polyline. Above that, 2500 vertices are drawn at random from
                    // inside the polyline only.
                    if (curSurface.Vertices.Count <= 2500)
                    {
                        krigingOptions.SampleVertices = curSurface.Vertices;
                    }
                    else
                    {
                        krigingOptions.SampleVertices = curSurface.GetVerticesInsidePolylinesRandom(closedPolylines, 2500);
                    }

                    curSurface.SmoothSurfaceByKriging(krigingOptions, pointOptions);

                    acTrans.Commit();
                }
                catch (System.Exception ex)
                {
                    // Any failure ends here, including a null surface from the 'as' cast. The
                    // transaction is then disposed without commit and the surface stays as it was.
                    ed.WriteMessage(ex.Message);
                }
            }
        }




        [Autodesk.AutoCAD.Runtime.CommandMethod("dreno")]
        public void AgkDreno()
        {
            //get the active document
            Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            //get the databse
            Autodesk.AutoCAD.DatabaseServices.Database db = doc.Database;
            //get the editor
            Autodesk.AutoCAD.EditorInput.Editor ed = doc.Editor;




            using (Autodesk.AutoCAD.DatabaseServices.Transaction acTrans = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction())
            {
                try
                {


                    //import the tin surface
                    //create a selection to select the tin surface
                    //create the object call
                    Autodesk.AutoCAD.EditorInput.PromptEntityOptions op = new Autodesk.AutoCAD.EditorInput.PromptEntityOptions("\nSelect a Tin Surface: ");
                    //set message if the selection is not valid
                    op.SetRejectMessage("\nOnly Tin Surface is allowed");
                    op.AddAllowedClass(typeof(Autodesk.Civil.DatabaseServices.TinSurface), true);
                    //execute the entity request selection
                    Autodesk.AutoCAD.EditorInput.PromptEntityResult re = ed.GetEntity(op);
                    //if the selection is not valid then exit the process
                    if (re.Status != Autodesk.AutoCAD.EditorInput.PromptStatus.OK)
                        return;
                    //get the selected tin surface ID
                    Autodesk.AutoCAD.DatabaseServices.ObjectId es = re.ObjectId;


                    //import the polyline
                    //create a selection to select the polyline
                    //create the object call
                    Autodesk.AutoCAD.EditorInput.PromptEntityOptions op2 = new Autodesk.AutoCAD.EditorInput.PromptEntityOptions("\nSelect a polyline: ");
                    //set message if the selection is not valid
                    op2.SetRejectMessage("\nOnly polylines allowed");
                    op2.AddAllowedClass(typeof(Autodesk.AutoCAD.DatabaseServices.Polyline), true);
                    //execute the entity request selection
                    Autodesk.AutoCAD.EditorInput.PromptEntityResult re2 = ed.GetEntity(op2);
                    //if the selection is not valid then exit the process
                    if (re2.Status != Autodesk.AutoCAD.EditorInput.PromptStatus.OK)
                        return;
                    //get the selected polyline ID
                    Autodesk.AutoCAD.DatabaseServices.ObjectId es2 = re2.ObjectId;



                    Autodesk.AutoCAD.Geometry.Point3dCollection pcol2 = new Autodesk.AutoCAD.Geometry.Point3dCollection();
                    var pline = (Autodesk.AutoCAD.DatabaseServices.Polyline)es2.GetObject(Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead);
                    int numberPoints = pline.NumberOfVertices;

                    for (int i = 0; i < numberPoints; i++)
                    {
                        pcol2.Add(pline.GetPoint3dAt(i));
                    }

                    pcol2.Add(pline.GetPoint3dAt(0));

                    Autodesk.Civil.DatabaseServices.TinSurface curSurface = es.GetObject(Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite) as Autodesk.Civil.DatabaseServices.TinSurface;
                    curSurface.GetBoundedVolumes(pcol2);




                    var Points = curSurface.Vertices;

                    curSurface.ExtractWatershed(Autodesk.Civil.SurfaceExtractionSettingsType.Plan);



                    // Only a commit keeps what the extraction changed. On an exception the
                    // transaction is disposed uncommitted.
                    acTrans.Commit();
                }
                catch (System.Exception ex)
                {
                    ed.WriteMessage(ex.Message);
                }
            }



        }





        [Autodesk.AutoCAD.Runtime.CommandMethod("ctd")]
        public void ctd()
        {
            Autodesk.AutoCAD.ApplicationServices.Document acadDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Autodesk.AutoCAD.DatabaseServices.Database acCurDb = acadDoc.Database;
            Autodesk.AutoCAD.EditorInput.Editor ed = acadDoc.Editor;
            using (Autodesk.AutoCAD.DatabaseServices.Transaction tr = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction())
            {
                try
                {
                    Autodesk.AutoCAD.EditorInput.PromptSelectionOptions pOptions = new Autodesk.AutoCAD.EditorInput.PromptSelectionOptions();
                    Autodesk.AutoCAD.EditorInput.SelectionFilter SF;
                    pOptions.SingleOnly = false;
                    pOptions.SinglePickInSpace = true;

                    Autodesk.AutoCAD.DatabaseServices.TypedValue[] acTypValAr = new Autodesk.AutoCAD.DatabaseServices.TypedValue[1];
                    acTypValAr.SetValue(new Autodesk.AutoCAD.DatabaseServices.TypedValue((int)Autodesk.AutoCAD.DatabaseServices.DxfCode.Start, "LWPOLYLINE"), 0);
                    SF = new Autodesk.AutoCAD.EditorInput.SelectionFilter(acTypValAr);
                    Autodesk.AutoCAD.EditorInput.PromptSelectionResult psrXObj = ed.GetSelection(pOptions, SF);
                    if (psrXObj.Status == Autodesk.AutoCAD.EditorInput.PromptStatus.OK)
                    {
                        Autodesk.AutoCAD.DatabaseServices.BlockTable bTab = (Autodesk.AutoCAD.DatabaseServices.BlockTable)tr.GetObject(acCurDb.BlockTableId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead);
                        Autodesk.AutoCAD.DatabaseServices.BlockTableRecord mSpace = (Autodesk.AutoCAD.DatabaseServices.BlockTableRecord)tr.GetObject(bTab[Autodesk.AutoCAD.DatabaseServices.BlockTableRecord.ModelSpace], Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite);
                        Autodesk.AutoCAD.EditorInput.SelectionSet set = psrXObj.Value;
                        for (int i = 0; i < set.Count; i++)
                        {
                            var des = set.GetObjectIds()[i];
                            // The direct cast holds because the filter admits only LWPOLYLINE.
                            Autodesk.AutoCAD.DatabaseServices.Polyline poly = (Autodesk.AutoCAD.DatabaseServices.Polyline)tr.GetObject(des, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite);
                            Autodesk.AutoCAD.Geometry.Point3d pcen = FindCentroid(poly);
                            // With extend false, the closest point is taken on the polyline
                            // itself, not on an extension of its ends.
                            Autodesk.AutoCAD.Geometry.Point3d pmed = poly.GetClosestPointTo(pcen, false);
                            var angle = angpts(new Autodesk.AutoCAD.Geometry.Point2d(pcen.X, pcen.Y), new Autodesk.AutoCAD.Geometry.Point2d(pmed.X, pmed.Y));

                            // The helper line runs 10,000,000 units each way from the centroid,
                            // 20,000,000 in total, along the direction toward the nearest point of
                            // the outline. It crosses the outline on both sides unless the outline
                            // extends beyond that reach.
                            Autodesk.AutoCAD.Geometry.Point2d p1 = PolarPoints(new Autodesk.AutoCAD.Geometry.Point2d(pcen.X, pcen.Y), angle, 10000000);
                            Autodesk.AutoCAD.Geometry.Point2d p2 = PolarPoints(new Autodesk.AutoCAD.Geometry.Point2d(pcen.X, pcen.Y), angle - (Math.PI), 10000000);
                            Autodesk.AutoCAD.Geometry.Point3dCollection p3c = new Autodesk.AutoCAD.Geometry.Point3dCollection();

                            var idest = CriaEstaca(p1, p2, Autodesk.AutoCAD.Colors.Color.FromRgb(0, 255, 0));
                            Autodesk.AutoCAD.DatabaseServices.Polyline est = (Autodesk.AutoCAD.DatabaseServices.Polyline)tr.GetObject(idest, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite);

                            // OnBothOperands keeps only points lying on both the outline and the
                            // helper line. The helper is erased right after, in the same
                            // transaction.
                            poly.IntersectWith(est, Autodesk.AutoCAD.DatabaseServices.Intersect.OnBothOperands, p3c, IntPtr.Zero, IntPtr.Zero);
                            est.Erase();

                            if (p3c.Count > 0)
                            {
                                // With an even number of crossings, the midpoint of the first two
                                // intersection points is used; for example (2,4) and (8,4) give
                                // (5,4). Z is always set to 0.
                                if (p3c.Count % 2 == 0)
                                {
                                    var pnn = new Autodesk.AutoCAD.Geometry.Point3d((p3c[0].X + p3c[1].X) / 2, (p3c[0].Y + p3c[1].Y) / 2, 0);
                                    // 5016 and 5017 are the LispDataType codes for list begin and
                                    // list end, and 5001 marks a real, so $CEN becomes a list of
                                    // three reals. Each polyline overwrites $CEN, so after a
                                    // multiple selection it holds only the last polyline's value.
                                    var pnn2 = new Autodesk.AutoCAD.DatabaseServices.TypedValue[] { new Autodesk.AutoCAD.DatabaseServices.TypedValue((int)5016), new Autodesk.AutoCAD.DatabaseServices.TypedValue((int)5001, pnn.X), new Autodesk.AutoCAD.DatabaseServices.TypedValue((int)5001, pnn.Y), new Autodesk.AutoCAD.DatabaseServices.TypedValue((int)5001, 0), new Autodesk.AutoCAD.DatabaseServices.TypedValue((int)5017) };
                                    acadDoc.SetLispSymbol("$CEN", pnn2);
                                    CriaPonto(pnn);
                                }
                                else
                                {
                                    // An odd number of crossings falls back to the centroid
                                    // itself, with its own Z.
                                    var pnn = pcen;
                                    var pnn2 = new Autodesk.AutoCAD.DatabaseServices.TypedValue[] { new Autodesk.AutoCAD.DatabaseServices.TypedValue((int)5016), new Autodesk.AutoCAD.DatabaseServices.TypedValue((int)5001, pnn.X), new Autodesk.AutoCAD.DatabaseServices.TypedValue((int)5001, pnn.Y), new Autodesk.AutoCAD.DatabaseServices.TypedValue((int)5001, 0), new Autodesk.AutoCAD.DatabaseServices.TypedValue((int)5017) };
                                    acadDoc.SetLispSymbol("$CEN", pnn2);
                                    CriaPonto(pnn);
                                }
                            }
                            else
                            {
                                // With no crossings, $CEN is set to (0 0 0) and no point is
                                // created.
                                var pnn2 = new Autodesk.AutoCAD.DatabaseServices.TypedValue[] { new Autodesk.AutoCAD.DatabaseServices.TypedValue((int)5016), new Autodesk.AutoCAD.DatabaseServices.TypedValue((int)5001, 0), new Autodesk.AutoCAD.DatabaseServices.TypedValue((int)5001, 0), new Autodesk.AutoCAD.DatabaseServices.TypedValue((int)5001, 0), new Autodesk.AutoCAD.DatabaseServices.TypedValue((int)5017) };
                                acadDoc.SetLispSymbol("$CEN", pnn2);
                            }
                        }
                    }
                    tr.Commit();
                }
                catch (System.Exception ex)
                {
                    ed.WriteMessage(ex.Message);
                }
            }
        }
        [Autodesk.AutoCAD.Runtime.CommandMethod("k93646397")]
        public void pecacentroide()
        {
            Autodesk.AutoCAD.ApplicationServices.Document acadDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Autodesk.AutoCAD.DatabaseServices.Database acCurDb = acadDoc.Database;
            Autodesk.AutoCAD.EditorInput.Editor ed = acadDoc.Editor;
            using (Autodesk.AutoCAD.DatabaseServices.Transaction tr = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction())
            {
                try
                {
                    Autodesk.AutoCAD.EditorInput.PromptSelectionOptions pOptions = new Autodesk.AutoCAD.EditorInput.PromptSelectionOptions();
                    Autodesk.AutoCAD.EditorInput.SelectionFilter SF;
                    pOptions.SingleOnly = false;
                    pOptions.SinglePickInSpace = true;

                    Autodesk.AutoCAD.DatabaseServices.TypedValue[] acTypValAr = new Autodesk.AutoCAD.DatabaseServices.TypedValue[1];
                    acTypValAr.SetValue(new Autodesk.AutoCAD.DatabaseServices.TypedValue((int)Autodesk.AutoCAD.DatabaseServices.DxfCode.Start, "LWPOLYLINE"), 0);
                    SF = new Autodesk.AutoCAD.EditorInput.SelectionFilter(acTypValAr);
                    Autodesk.AutoCAD.EditorInput.PromptSelectionResult psrXObj = ed.GetSelection(pOptions, SF);
                    if (psrXObj.Status == Autodesk.AutoCAD.EditorInput.PromptStatus.OK)
                    {
                        // Only the first selected polyline is used; any further ones in the
                        // selection are ignored.
                        var des = psrXObj.Value.GetObjectIds()[0];
                        var poly = (Autodesk.AutoCAD.DatabaseServices.Polyline)tr.GetObject(des, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite);
                        CriaPonto(FindCentroid(poly));
                    }
                    tr.Commit();
                }
                catch
                {
                    // Failures end here with no message to the user.
                    tr.Abort();
                }
            }
        }
    }
}
