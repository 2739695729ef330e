using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using NetTopologySuite.Geometries;
using System.Windows.Forms;
using System.Dynamic;
using AGK_Translation_Loader;
using Acaddata = Autodesk.AutoCAD.DatabaseServices;
using Acadapp = Autodesk.AutoCAD.ApplicationServices;
using Acadge = Autodesk.AutoCAD.Geometry;
using Acadgi = Autodesk.AutoCAD.GraphicsInterface;
using Acadwin = Autodesk.AutoCAD.Windows;
using Color = System.Drawing.Color;

namespace AGE
{
    public partial class AUTOCAD
    {
        [CommandMethod("aeJOI")]
        public void aeJOI()
        {
            Document aeDoc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
            Editor aeEDITOR = aeDoc.Editor;
            Database outdb = aeDoc.Database;
           
            aeEDITOR.WriteMessage(I18n.TXT("@GOFARM_string3")); //Seleccione as polilinhas

            TypedValue[] filterlist = new TypedValue[1];
            filterlist.SetValue(new TypedValue((int)DxfCode.Start, "LWPOLYLINE"), 0);
            SelectionFilter selectionFilter = new SelectionFilter(filterlist);
            PromptSelectionResult selRes = aeEDITOR.GetSelection(selectionFilter);

            List<string> erro = new List<string>();
            if (selRes.Status == PromptStatus.OK)
            {
                SelectionSet set = selRes.Value;
                PromptDistanceOptions pdo1 = new PromptDistanceOptions("\nDistância Máxima: ");
                pdo1.DefaultValue = 10;
                pdo1.UseDefaultValue = true;
                PromptDoubleResult disNumb = aeEDITOR.GetDistance(pdo1);
                // Enter accepts 10. Cancelling ends the command before any transaction starts, so
                // nothing is erased.
                if (disNumb.Status != PromptStatus.OK) return;

                double MaxDist = disNumb.Value;

                Transaction acTrans = outdb.TransactionManager.StartTransaction();
                using (acTrans)
                {
                    try
                    {
                        List<List<Coordinate>> coordenadas = new List<List<Coordinate>>();
                        List<string> idEnts = new List<string>();
                        string aelayer = "0";
                        for (int i = 0; i < set.Count; i++)
                        {
                            ObjectId objId = set.GetObjectIds()[i];
                            DBObject dbObj = acTrans.GetObject(objId, OpenMode.ForWrite);

                            Polyline acEnt = dbObj as Polyline;
                            if (acEnt != null)
                            {
                                // Only the first selected object sets the layer. It stays "0" if
                                // that object is not a Polyline.
                                if (i == 0) aelayer = acEnt.Layer;
                                List<Coordinate> coord = new List<Coordinate>();
                                for (var p = 0; p < acEnt.NumberOfVertices; p++)
                                    coord.Add(new Coordinate(acEnt.GetPoint2dAt(p).X, acEnt.GetPoint2dAt(p).Y));

                                // A closed polyline gets its first vertex appended again, so the
                                // list carries the closing segment. The result is drawn closed
                                // only where its first and last entries compare equal in X and Y.
                                if (acEnt.Closed) coord.Add(new Coordinate(acEnt.GetPoint2dAt(0).X, acEnt.GetPoint2dAt(0).Y));

                                // Polylines with fewer than two coordinates are neither passed on
                                // nor erased, so they stay in the drawing unchanged.
                                if (coord.Count > 1)
                                {
                                    coordenadas.Add(coord);
                                    // Handles are kept in the same order as coordenadas, one per
                                    // coordinate list.
                                    idEnts.Add(acEnt.Handle.ToString());
                                    // The original is erased inside this transaction, so an abort
                                    // rolls the erasure back along with anything else done in it.
                                    acEnt.Erase();
                                }
                            }
                        }

                        (coordenadas, erro) = SYNOREL.AGK_JOIN_LINES_SPACE(coordenadas, idEnts, MaxDist);
                        // Every returned line is drawn on the layer of the first selected
                        // polyline, whatever layer its inputs came from.
                        foreach (var ptos in coordenadas)
                        {
                            CriaPlineLayer(ptos, aelayer, 0, ptos.First().Equals2D(ptos.Last()), 0);
                        }
                        acTrans.Commit();
                    }
                    catch (Autodesk.AutoCAD.Runtime.Exception ex)
                    {
                        acTrans.Abort();
                        aeEDITOR.WriteMessage("\n" + ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Thins a set of point objects: all selected points are erased and only the sampled ones
        /// are recreated.
        /// </summary>
        [CommandMethod("aeSMP")]
        public void aeSMP()
        {
            Document ACaeDoc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
            Database ACaeDB = ACaeDoc.Database;
            Editor ACaeED = ACaeDoc.Editor;

            List<CoordinateZ> pontosEnt = new List<CoordinateZ>();

            TypedValue[] filterlist = new TypedValue[] { new TypedValue((int)DxfCode.Start, "POINT") };
            SelectionFilter selectionFilter = new SelectionFilter(filterlist);
            var opts = new PromptSelectionOptions();
            opts.MessageForAdding = "Select Points:";
            opts.AllowDuplicates = false;
            PromptSelectionResult selRes = ACaeED.GetSelection(opts, selectionFilter);
            if (selRes.Status == PromptStatus.OK)
            {
                string ssampling = SYNOREL.AGE_PROMPT("N", "AMOSTRAGEM DE PONTOS", "Considerar uma amostra a cada quantos pontos?", 0, 2.0, 100000.0, 2.0, false);
                // An empty reply ends the command with no changes.
                if (ssampling != "")
                {
                    int sampling = Convert.ToInt32(ssampling);
                    SelectionSet set = selRes.Value;
                    // When the step is not smaller than the number of selected points, nothing is
                    // done and the points are left as they are.
                    if (sampling < set.Count)
                    {
                        ObjectId[] memberIds = set.GetObjectIds();
                        Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                        Transaction acTrans = ACaeDB.TransactionManager.StartTransaction();
                        using (acTrans)
                        {
                            try
                            {
                                for (int i = 0; i < set.Count; i++)
                                {
                                    // The filter admits only POINT entities, so the cast holds for
                                    // every id. Any failure falls to the catch below and aborts.
                                    DBPoint pt = (DBPoint)acTrans.GetObject(memberIds[i], OpenMode.ForWrite, false);
                                    pontosEnt.Add(new CoordinateZ(pt.Position[0], pt.Position[1], pt.Position[2]));
                                    pt.Erase();
                                }
                                

                                // The list keeps selection-set order and includes Z.
                                var sampled = SYNOREL.AGE_POINTS_SAMPLING_BYSTEP(pontosEnt, sampling);

                                foreach (CoordinateZ pto in sampled)
                                {
                                    CriaPonto(new Point3d(pto.X, pto.Y, pto.Z));
                                }

                                acTrans.Commit();
                            }
                            catch (System.Exception ex)
                            {
                                // Every exception aborts here with a message, which also
                                // restores the erased points.
                                acTrans.Abort();
                                ACaeED.WriteMessage("\n" + ex.Message);
                            }
                        }
                        // This line runs after both commit and abort, because the catch takes
                        // every exception.
                        Cursor.Current = System.Windows.Forms.Cursors.Default;
                    }
                }
            }
        }


        [CommandMethod("GOSEG")]
        public void aeSEG()
        {
            // The command does nothing unless the licence check passes.
            if (!Teltano.LicenseSystem.CheckLogin()) return; //Verifica se pode usar o comando
            try
            {
                BREAK form1 = new BREAK();
                Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(form1);
                // The dialog's outcome is read from the shared _breakRet after it closes. Only 1
                // runs the split; any other value ends quietly.
                int stats = SYNOREL._breakRet.RETURN;
                switch (stats)
                {
                    // All three parameters are passed, and break_curves uses only the one that
                    // matches Criterio.
                    case 1: break_curves(SYNOREL._breakRet.Criterio, SYNOREL._breakRet.Distancia, SYNOREL._breakRet.Vertices, SYNOREL._breakRet.Angulo); break; //ok
                    default: break;
                }
            }
            catch (Autodesk.AutoCAD.Runtime.Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// Splits each selected polyline by the chosen criterion and draws the pieces on the source
        /// polyline's layer.
        /// </summary>
        public void break_curves(string CRITERIO, double DISTANCIA, int VERTICES, double ANGULO)
        {
            Document aeDoc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
            Editor aeEDITOR = aeDoc.Editor;
            Database outdb = aeDoc.Database;

            aeEDITOR.WriteMessage(I18n.TXT("@GOFARM_string3")); //Seleccione as polilinhas

            TypedValue[] filterlist = new TypedValue[1];
            filterlist.SetValue(new TypedValue((int)DxfCode.Start, "LWPOLYLINE"), 0);
            SelectionFilter selectionFilter = new SelectionFilter(filterlist);
            PromptSelectionResult selRes = aeEDITOR.GetSelection(selectionFilter);

            if (selRes.Status == PromptStatus.OK)
            {
                SelectionSet set = selRes.Value;
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                Transaction acTrans = outdb.TransactionManager.StartTransaction();
                using (acTrans)
                {
                    try
                    {
                        List<List<Coordinate>> coordenadas = new List<List<Coordinate>>();
                        for (int i = 0; i < set.Count; i++)
                        {
                            ObjectId objId = set.GetObjectIds()[i];
                            DBObject dbObj = acTrans.GetObject(objId, OpenMode.ForWrite);

                            Polyline acEnt = dbObj as Polyline;
                            if (acEnt != null)
                            {
                                List<Coordinate> coord = new List<Coordinate>();
                                for (var p = 0; p < acEnt.NumberOfVertices; p++)
                                    coord.Add(new Coordinate(acEnt.GetPoint2dAt(p).X, acEnt.GetPoint2dAt(p).Y));
                                // Appending the first vertex of a closed polyline lets the closing
                                // segment be split too. The pieces themselves are always drawn
                                // open.
                                if (acEnt.Closed) coord.Add(new Coordinate(acEnt.GetPoint2dAt(0).X, acEnt.GetPoint2dAt(0).Y));
                                if (coord.Count > 1)
                                {
                                    coordenadas.Add(coord);
                                    List<List<Coordinate>> outline = new List<List<Coordinate>>();
                                    // Criterion names must match exactly. Any other value leaves
                                    // outline empty, so nothing is drawn and the original stays.
                                    switch (CRITERIO)
                                    {
                                        case "Distancia":
                                            outline = SYNOREL.AGE_BREAK_BYDIST(coord, DISTANCIA);
                                            break;

                                        case "Vertices":
                                            outline = SYNOREL.AGE_BREAK_BYVERTICES(coord, VERTICES);
                                            break;

                                        case "Angulo":
                                            outline = SYNOREL.AGE_BREAK_BYANGLE(coord, ANGULO);
                                            break;
                                    }

                                    if (outline.Count > 1)
                                    foreach (var ptos in outline)
                                    {
                                        CriaPlineLayer(ptos, acEnt.Layer, 0, false);
                                    }

                                    // The original is erased only when the split yields two or
                                    // more pieces.
                                    if (outline.Count > 1) acEnt.Erase();
                                }
                            }
                        }
                        acTrans.Commit();
                    }
                    catch (Autodesk.AutoCAD.Runtime.Exception ex)
                    {
                        acTrans.Abort();
                    }
                }
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
            }
        }

        
        /// <summary>
        /// Joins the selected points into one polyline on layer "0" and erases the point objects. Z
        /// is dropped.
        /// </summary>
        [CommandMethod("aeLIG")]
        public void aeLIG()
        {
            Document CAeDoc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
            Database CAeDB = CAeDoc.Database;
            Editor CAeED = CAeDoc.Editor;

            List<Coordinate> pontosEnt = new List<Coordinate>();

            TypedValue[] filterlist = new TypedValue[] { new TypedValue((int)DxfCode.Start, "POINT") };
            SelectionFilter selectionFilter = new SelectionFilter(filterlist);
            var opts = new PromptSelectionOptions();
            opts.MessageForAdding = "Select Points:";
            opts.AllowDuplicates = false;
            PromptSelectionResult selRes = CAeED.GetSelection(opts, selectionFilter);
            if (selRes.Status == PromptStatus.OK)
            {
                SelectionSet set = selRes.Value;
                ObjectId[] memberIds = set.GetObjectIds();
                Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                Transaction acTrans = CAeDB.TransactionManager.StartTransaction();
                using (acTrans)
                {
                    try
                    {
                        for (int i = 0; i < set.Count; i++)
                        {
                            DBPoint pt = (DBPoint)acTrans.GetObject(memberIds[i], OpenMode.ForWrite, false);
                            pontosEnt.Add(new Coordinate(pt.Position[0], pt.Position[1]));
                            pt.Erase();
                        }

                        var linhas = SYNOREL.AGE_CONNECT_POINTS(pontosEnt);
                        // The count box is modal and appears while the transaction is still open.
                        System.Windows.Forms.MessageBox.Show(linhas.Count.ToString());
                        CriaPlineLayer(linhas, "0", 0, false);

                        acTrans.Commit();
                    }
                    catch
                    {
                        acTrans.Abort();
                    }
                }
                Cursor.Current = System.Windows.Forms.Cursors.Default;
            }
        }

        
        /// <summary>
        /// Takes two polyline selections and passes them to AGE_ENCLOSED_AREAS in that order.
        /// Neither set is erased, and the results are drawn closed on layer "0".
        /// </summary>
        [CommandMethod("aeENC")]
        public void aeENC()
        {
            Document aeDoc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
            Editor aeEDITOR = aeDoc.Editor;
            Database outdb = aeDoc.Database;

            aeEDITOR.WriteMessage(I18n.TXT("@GOFARM_string8")); //Selecionar as polilinhas que definem as areas de preservação permanente
            TypedValue[] filterlist = new TypedValue[1];
            filterlist.SetValue(new TypedValue((int)DxfCode.Start, "LWPOLYLINE"), 0);
            SelectionFilter selectionFilter = new SelectionFilter(filterlist);
            PromptSelectionResult selRes = aeEDITOR.GetSelection(selectionFilter);
            if (selRes.Status == PromptStatus.OK)
            {
                SelectionSet set = selRes.Value;

                aeEDITOR.WriteMessage(I18n.TXT("@GOFARM_string3")); //Seleccione as polilinhas     
                TypedValue[] filterlist1 = new TypedValue[1];
                filterlist1.SetValue(new TypedValue((int)DxfCode.Start, "LWPOLYLINE"), 0);
                SelectionFilter selectionFilter1 = new SelectionFilter(filterlist1);
                PromptSelectionResult selRes1 = aeEDITOR.GetSelection(selectionFilter1);
                if (selRes1.Status == PromptStatus.OK)
                {
                    SelectionSet set1 = selRes1.Value;

                    Transaction acTrans = outdb.TransactionManager.StartTransaction();
                    using (acTrans)
                    {
                        try
                        {
                            List<List<Coordinate>> coordenadas = new List<List<Coordinate>>();
                            List<List<Coordinate>> coordenadas2 = new List<List<Coordinate>>();
                            List<List<Coordinate>> outenc = new List<List<Coordinate>>();
                            List<double> outare = new List<double>();
                            for (int i = 0; i < set.Count; i++)
                            {
                                ObjectId objId = set.GetObjectIds()[i];
                                DBObject dbObj = acTrans.GetObject(objId, OpenMode.ForRead);

                                Polyline acEnt = dbObj as Polyline;
                                if (acEnt != null)
                                {
                                    List<Coordinate> coord = new List<Coordinate>();
                                    for (var p = 0; p < acEnt.NumberOfVertices; p++)
                                        coord.Add(new Coordinate(acEnt.GetPoint2dAt(p).X, acEnt.GetPoint2dAt(p).Y));
                                    if (acEnt.Closed) coord.Add(new Coordinate(acEnt.GetPoint2dAt(0).X, acEnt.GetPoint2dAt(0).Y));
                                    // At least three coordinates are required, counted after the
                                    // closing point. A closed two-vertex polyline gives 3 and
                                    // passes; an open one gives 2 and is skipped.
                                    if (coord.Count > 2)
                                    {
                                        coordenadas.Add(coord);
                                    }
                                }
                            }
                            for (int i = 0; i < set1.Count; i++)
                            {
                                ObjectId objId = set1.GetObjectIds()[i];
                                DBObject dbObj = acTrans.GetObject(objId, OpenMode.ForRead);

                                Polyline acEnt = dbObj as Polyline;
                                if (acEnt != null)
                                {
                                    List<Coordinate> coord = new List<Coordinate>();
                                    for (var p = 0; p < acEnt.NumberOfVertices; p++)
                                        coord.Add(new Coordinate(acEnt.GetPoint2dAt(p).X, acEnt.GetPoint2dAt(p).Y));
                                    if (acEnt.Closed) coord.Add(new Coordinate(acEnt.GetPoint2dAt(0).X, acEnt.GetPoint2dAt(0).Y));
                                    if (coord.Count > 1)
                                    {
                                        coordenadas2.Add(coord);
                                    }
                                }
                            }

                            (outenc, outare) = SYNOREL.AGE_ENCLOSED_AREAS(coordenadas, coordenadas2);
                            foreach (var ptos in outenc)
                            {
                                CriaPlineLayer(ptos, "0", 0, true);
                            }
                            acTrans.Commit();
                        }
                        catch (Autodesk.AutoCAD.Runtime.Exception ex)
                        {
                            acTrans.Abort();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The command does nothing unless the licence check passes. Its settings come from the
        /// GRID dialog through the shared _gridRet.
        /// </summary>
        [CommandMethod("GOGRD")]
        public void aeGRD()
        {
            if (!Teltano.LicenseSystem.CheckLogin()) return; //Verifica se pode usar o comando
            // Any exception that escapes this block ends in the catch at its end, which shows
            // it in a message box.
            try
            {
                GRID form1 = new GRID();
                Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(form1);
                int stats = SYNOREL._gridRet.RETURN;
                if (stats == 1)
                {
                    Document aeDoc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
                    Editor aeEDITOR = aeDoc.Editor;
                    Database outdb = aeDoc.Database;

                    aeEDITOR.WriteMessage(I18n.TXT("@GOGRD_string1"));
                    TypedValue[] filterlist = new TypedValue[1];
                    filterlist.SetValue(new TypedValue((int)DxfCode.Start, "LWPOLYLINE"), 0);
                    SelectionFilter selectionFilter = new SelectionFilter(filterlist);
                    PromptSelectionResult selRes = aeEDITOR.GetSelection(selectionFilter);
                    if (selRes.Status == PromptStatus.OK)
                    {
                        SelectionSet set = selRes.Value;
                        double distancia = SYNOREL._gridRet.D;

                        Transaction acTrans = outdb.TransactionManager.StartTransaction();
                        using (acTrans)
                        {
                            try
                            {
                                List<List<Coordinate>> coordenadas = new List<List<Coordinate>>();
                                string aelayer = "0";
                                for (int i = 0; i < set.Count; i++)
                                {
                                    ObjectId objId = set.GetObjectIds()[i];
                                    DBObject dbObj = acTrans.GetObject(objId, OpenMode.ForRead);

                                    Polyline acEnt = dbObj as Polyline;
                                    if (acEnt != null)
                                    {
                                        if (i == 0) aelayer = acEnt.Layer;
                                        List<Coordinate> coord = new List<Coordinate>();
                                        for (var p = 0; p < acEnt.NumberOfVertices; p++)
                                            coord.Add(new Coordinate(acEnt.GetPoint2dAt(p).X, acEnt.GetPoint2dAt(p).Y));
                                        if (acEnt.Closed) coord.Add(new Coordinate(acEnt.GetPoint2dAt(0).X, acEnt.GetPoint2dAt(0).Y));
                                        if (coord.Count > 1)
                                        {
                                            coordenadas.Add(coord);
                                        }
                                    }
                                }

                                // OQDES "0" draws parcel outlines, "1" centroid points and "2"
                                // both. Any other value draws nothing.
                                string opcao = SYNOREL._gridRet.OQDES;
                                foreach (var ptos in coordenadas)
                                {
                                    // Each polygon is gridded on its own with spacing D, and the
                                    // selected polylines are kept.
                                    List<List<Coordinate>> parcelas = SYNOREL.AGE_POLYGON_GRID(ptos, distancia);
                                    foreach (var parcela in parcelas)
                                    {
                                        if (opcao == "0" || opcao == "2") CriaPlineLayer(parcela, aelayer, 0, true);
                                        if (opcao == "1" || opcao == "2")
                                        {
                                            Coordinate centroide = SYNOREL.AGE_CENTROID(parcela);
                                            // Centre points are placed at Z = 0 on the first
                                            // selected polyline's layer.
                                            CriaPT(new List<double> { centroide.X, centroide.Y, 0 }, aelayer);
                                        }
                                    }
                                }
                                acTrans.Commit();
                            }
                            catch (Autodesk.AutoCAD.Runtime.Exception)
                            {
                                // Only runtime exceptions abort here. Others reach the outer
                                // catch after the using block has disposed the uncommitted
                                // transaction.
                                acTrans.Abort();
                            }
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.ToString());
            }
        }
    }
}
