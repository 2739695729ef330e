using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using NetTopologySuite.Geometries;
using Keys = System.Windows.Forms.Keys;
using Color = System.Drawing.Color;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Colors;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

using AGAreaManager;




namespace AGE
{
    public partial class AUTOCAD
    {

        [CommandMethod("CBMP")]
        public void cria_bmp()
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Editor ed = doc.Editor;
            Database db = doc.Database;





            ed.WriteMessage("\nSelecione os limites permitidos: ");

            PromptSelectionOptions sellim = new PromptSelectionOptions();
            // SingleOnly ends the prompt after one pick, but a window pick can still return
            // several outlines.
            sellim.SingleOnly = true;

            // DXF group 70 must equal exactly 1 (closed) or 129 (closed plus linetype generation).
            // Open polylines, with 0 or 128, are filtered out at the prompt.
            TypedValue[] acTypValist = new TypedValue[7] {
                    new TypedValue((int)DxfCode.Operator, "<AND"),
                    new TypedValue((int)DxfCode.Start, "LWPOLYLINE"),
                    new TypedValue((int)DxfCode.Operator, "<OR"),
                    new TypedValue((int)DxfCode.PolylineFlag, 1),
                        new TypedValue((int)DxfCode.PolylineFlag, 129),
                    new TypedValue((int)DxfCode.Operator, "OR>"),
                    new TypedValue((int)DxfCode.Operator, "AND>")
                };

            SelectionFilter acSelLimites = new SelectionFilter(acTypValist);
            PromptSelectionResult acSSPromptLIMITES = ed.GetSelection(sellim, acSelLimites);

            List<List<NetTopologySuite.Geometries.Coordinate>> LIMITES = new List<List<Coordinate>>();

            if (acSSPromptLIMITES.Status == PromptStatus.OK)
            {

                SelectionSet acSSetLIMITE = acSSPromptLIMITES.Value;

                using (Transaction AsTransaction = db.TransactionManager.StartTransaction())
                {
                    try
                    {
                        System.Windows.Forms.Cursor.Current = Cursors.Default;


                        for (int j = 0; j < acSSetLIMITE.Count; j++)
                        {
                            ObjectId OID1 = acSSetLIMITE.GetObjectIds()[j];
                            DBObject obj1 = AsTransaction.GetObject(OID1, OpenMode.ForRead);
                            Polyline lwp1 = obj1 as Polyline;
                            if (lwp1 != null)
                            {
                                List<Coordinate> COORDS1 = new List<Coordinate>();
                                for (int k = 0; k < lwp1.NumberOfVertices; k++)
                                    COORDS1.Add(new Coordinate(lwp1.GetPoint2dAt(k).X, lwp1.GetPoint2dAt(k).Y));
                                // Repeats the first vertex so the ring ends where it starts. A
                                // four-vertex outline gives five coordinates.
                                COORDS1.Add(COORDS1[0]);

                                List<Teltano.FieldData.Point> geo = new List<Teltano.FieldData.Point>();

                                foreach(Coordinate coords in COORDS1)
                                {
                                    geo.Add(new Teltano.FieldData.Point(coords.X,coords.Y));
                                }

                                SYNOREL.AGE_WRITE_COORDS(geo);
                                Bitmap BMP = SYNOREL.AGE_BITMAP(COORDS1, 66, 200, 246, 10, true);
                                // Every outline in the set is saved to the same path, so the last
                                // one processed is what remains on disk.
                                BMP.Save(@"c:\teltano\AgroCAD\Data\THUMB.png");
                                BMP.Dispose();
                            }

                        }


                        AsTransaction.Commit();



                    }
                    catch (Autodesk.AutoCAD.Runtime.Exception ex)
                    {
                        MessageBox.Show(ex.Message);
                        AsTransaction.Abort();
                    }
                }
            }

        }




        [CommandMethod("GOREG")]
        public void aeRegistry()
        {
            try
            {
                Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(TELA_REG);
                int RETORNO = TELA_REG._areaRet.RETURN;

                // Refreshes the allowed limits from the server whatever button closed the dialog.
                // Descriptions are updated only on return code 1.
                TELA_REG.GetAreasFromServer();
                SYNOREL.AGE_ALLOWED_LIMITS = TELA_REG._areaRet.LBoundaries;


                // Only return code 1 goes on to register new areas in the drawing.
                if (RETORNO == 1)
                {
                    SYNOREL.AGE_ALLOWED_LIMITS = TELA_REG._areaRet.LBoundaries;
                    SYNOREL.AGE_ALLOWED_DESCRIPTIONS = TELA_REG._areaRet.LDescriptions;
                    adiciona_limites();
                }
            }
            catch (Autodesk.AutoCAD.Runtime.Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }

        }



        public void adiciona_limites()
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Editor ed = doc.Editor;
            Database db = doc.Database;
            bool blocos = true;

            // Keeps asking for outlines until a pick ends without OK, such as on Esc or an empty
            // selection. Each successful pick registers one area.
            while (blocos == true)
            {

                ed.WriteMessage("\nSelecione o limite a ser adicionado: ");
                // Without SingleOnly, several outlines in one pick become several rings of a
                // single area.
                PromptSelectionOptions opts1 = new PromptSelectionOptions();


                TypedValue[] acTypValist = new TypedValue[7] {
                    new TypedValue((int)DxfCode.Operator, "<AND"),
                    new TypedValue((int)DxfCode.Start, "LWPOLYLINE"),
                    new TypedValue((int)DxfCode.Operator, "<OR"),
                    new TypedValue((int)DxfCode.PolylineFlag, 1),
                        new TypedValue((int)DxfCode.PolylineFlag, 129),
                    new TypedValue((int)DxfCode.Operator, "OR>"),
                    new TypedValue((int)DxfCode.Operator, "AND>")
                };

                SelectionFilter acSelFtr = new SelectionFilter(acTypValist);
                PromptSelectionResult acSSPrompt;
                acSSPrompt = ed.GetSelection(opts1, acSelFtr);

                List<List<NetTopologySuite.Geometries.Coordinate>> LIMITES = new List<List<Coordinate>>();

                if (acSSPrompt.Status == PromptStatus.OK)
                {

                    SelectionSet acSSet = acSSPrompt.Value;


                    using (Transaction acTrans = db.TransactionManager.StartTransaction())

                    {
                        try
                        {
                            System.Windows.Forms.Cursor.Current = Cursors.Default;


                            PromptStringOptions options = new PromptStringOptions("\nDescrição do limite: ");
                            options.AllowSpaces = true;
                            PromptResult pResult = doc.Editor.GetString(options);

                            if(pResult.Status == PromptStatus.OK){
                                List<List<Teltano.FieldData.Point>> geoParent = new List<List<Teltano.FieldData.Point>>();
                                for (int j = 0; j < acSSet.Count; j++)
                                {
                                    ObjectId OID1 = acSSet.GetObjectIds()[j];
                                    DBObject obj1 = acTrans.GetObject(OID1, OpenMode.ForRead);
                                    Polyline lwp1 = obj1 as Polyline;
                                    if (lwp1 != null)
                                    {
                                        List<Teltano.FieldData.Point> COORDS1 = new List<Teltano.FieldData.Point>();
                                        // Rings are sent open here, with no repeat of the first
                                        // vertex, unlike the other commands.
                                        for (int k = 0; k < lwp1.NumberOfVertices; k++)
                                            COORDS1.Add(new Teltano.FieldData.Point(lwp1.GetPoint2dAt(k).X, lwp1.GetPoint2dAt(k).Y));


                                        geoParent.Add(COORDS1);


                                    }

                                }

                                string LABEL = pResult.StringResult;
                                // A non-numeric EPSG value makes Convert.ToInt32 throw a
                                // FormatException. The catch below does not handle it.
                                AREAS.AddNewArea(geoParent, LABEL, Convert.ToInt32(COORDINATES.AE_EPSG_CODE));
                            }

                           

                            acTrans.Commit();



                        }
                        catch (Autodesk.AutoCAD.Runtime.Exception ex)
                        {
                            MessageBox.Show(ex.Message);
                            acTrans.Abort();
                        }
                    }



                }
                else
                {
                    blocos = false;
                }


            }


            


        }

        [CommandMethod("GOUNL")]
        public void working_limits()
        {
            // Reloads the server areas first so the check runs against the current allowed limits.
            TELA_REG.GetAreasFromServer();
            SYNOREL.AGE_ALLOWED_LIMITS = TELA_REG._areaRet.LBoundaries;

            Document doc = Application.DocumentManager.MdiActiveDocument;
            Editor ed = doc.Editor;
            Database db = doc.Database;

            ed.WriteMessage("\nSelecione os limites de trabalho: ");

            PromptSelectionOptions sellim = new PromptSelectionOptions();

            TypedValue[] acTypValist = new TypedValue[7] {
                    new TypedValue((int)DxfCode.Operator, "<AND"),
                    new TypedValue((int)DxfCode.Start, "LWPOLYLINE"),
                    new TypedValue((int)DxfCode.Operator, "<OR"),
                    new TypedValue((int)DxfCode.PolylineFlag, 1),
                        new TypedValue((int)DxfCode.PolylineFlag, 129),
                    new TypedValue((int)DxfCode.Operator, "OR>"),
                    new TypedValue((int)DxfCode.Operator, "AND>")
                };

            SelectionFilter acSelLimites = new SelectionFilter(acTypValist);
            PromptSelectionResult acSSPromptLIMITES = ed.GetSelection(sellim, acSelLimites);

            List<List<Teltano.FieldData.Point>> LIMITES = new List<List<Teltano.FieldData.Point>>();

            if (acSSPromptLIMITES.Status == PromptStatus.OK)
            {

                SelectionSet acSSetLIMITE = acSSPromptLIMITES.Value;

                using (Transaction AsTransaction = db.TransactionManager.StartTransaction())
                {
                    try
                    {
                        System.Windows.Forms.Cursor.Current = Cursors.Default;


                        for (int j = 0; j < acSSetLIMITE.Count; j++)
                        {
                            ObjectId OID1 = acSSetLIMITE.GetObjectIds()[j];
                            DBObject obj1 = AsTransaction.GetObject(OID1, OpenMode.ForRead);
                            Polyline lwp1 = obj1 as Polyline;
                            if (lwp1 != null)
                            {
                                List<Teltano.FieldData.Point> COORDS1 = new List<Teltano.FieldData.Point>();
                                for (int k = 0; k < lwp1.NumberOfVertices; k++)
                                    COORDS1.Add(new Teltano.FieldData.Point(lwp1.GetPoint2dAt(k).X, lwp1.GetPoint2dAt(k).Y));
                                COORDS1.Add(COORDS1[0]);
                                LIMITES.Add(COORDS1);
                            }

                        }

                        // A true result means at least one outline was not authorised.
                        bool ERRO = SYNOREL.AGE_FILTER_CANDIDATES(LIMITES, 1.0, 0.2, true, true);
                        if (ERRO)
                        {
                            MessageBox.Show("Alguns limites não foram autorizados");
                        }
                        else
                        {
                            MessageBox.Show("Todos os limites foram autorizados com sucesso");
                        }

                        AsTransaction.Commit();

                    }
                    catch (Autodesk.AutoCAD.Runtime.Exception ex)
                    {
                        MessageBox.Show(ex.Message);
                        AsTransaction.Abort();
                    }
                }
            }

        }



        [CommandMethod("CCX")]
        public void check_coords()
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Editor acDocEd = doc.Editor;
            Database acCurDb = doc.Database;

            acDocEd.WriteMessage("\nSelecione os limites permitidos: ");

            PromptSelectionOptions sellim = new PromptSelectionOptions();
            sellim.SingleOnly = true;

            TypedValue[] acTypValist = new TypedValue[7] {
                    new TypedValue((int)DxfCode.Operator, "<AND"),
                    new TypedValue((int)DxfCode.Start, "LWPOLYLINE"),
                    new TypedValue((int)DxfCode.Operator, "<OR"),
                    new TypedValue((int)DxfCode.PolylineFlag, 1),
                        new TypedValue((int)DxfCode.PolylineFlag, 129),
                    new TypedValue((int)DxfCode.Operator, "OR>"),
                    new TypedValue((int)DxfCode.Operator, "AND>")
                };

            SelectionFilter acSelLimites = new SelectionFilter(acTypValist);
            PromptSelectionResult acSSPromptLIMITES = acDocEd.GetSelection(sellim, acSelLimites);

            List<List<NetTopologySuite.Geometries.Coordinate>> LIMITES = new List<List<Coordinate>>();

            if (acSSPromptLIMITES.Status == PromptStatus.OK)
            {

                SelectionSet acSSetLIMITE = acSSPromptLIMITES.Value;

                using (Transaction AsTransaction = acCurDb.TransactionManager.StartTransaction())
                {
                    try
                    {
                        System.Windows.Forms.Cursor.Current = Cursors.Default;


                        for (int j = 0; j < acSSetLIMITE.Count; j++)
                        {
                            ObjectId OID1 = acSSetLIMITE.GetObjectIds()[j];
                            DBObject obj1 = AsTransaction.GetObject(OID1, OpenMode.ForRead);
                            Polyline lwp1 = obj1 as Polyline;
                            if (lwp1 != null)
                            {
                                List<Coordinate> COORDS1 = new List<Coordinate>();
                                for (int k = 0; k < lwp1.NumberOfVertices; k++)
                                    COORDS1.Add(new Coordinate(lwp1.GetPoint2dAt(k).X, lwp1.GetPoint2dAt(k).Y));
                                COORDS1.Add(COORDS1[0]);
                                LIMITES.Add(COORDS1);
                            }

                        }
                        AsTransaction.Commit();

                    }
                    catch (Autodesk.AutoCAD.Runtime.Exception ex)
                    {
                        MessageBox.Show(ex.Message);
                        AsTransaction.Abort();
                    }
                }
            }

            // LIMITES stays empty when the pick was cancelled or an AutoCAD error aborted the
            // read, so no test prompt follows.
            if (LIMITES.Count > 0)
            {
                // Only the first selected outline is used as the limit, even if the pick returned
                // several.
                List<Coordinate> LIM1 = LIMITES[0];

                acDocEd.WriteMessage("\nSelecione os objetos a serem testados: ");

                TypedValue[] polTypValist = new TypedValue[1] {
                    new TypedValue((int)DxfCode.Start, "LWPOLYLINE")
                };


                SelectionFilter acSelFtr = new SelectionFilter(polTypValist);
                PromptSelectionResult acSSPrompt;
                acSSPrompt = acDocEd.GetSelection(acSelFtr);


                if (acSSPrompt.Status == PromptStatus.OK)
                {

                    SelectionSet acSSet = acSSPrompt.Value;


                    using (Transaction acTrans = acCurDb.TransactionManager.StartTransaction())

                    {
                        try
                        {
                            System.Windows.Forms.Cursor.Current = Cursors.Default;
                            for (int j = 0; j < acSSet.Count; j++)
                            {
                                ObjectId OID1 = acSSet.GetObjectIds()[j];
                                // Opened for write because the test result is stored as the entity
                                // colour.
                                DBObject obj1 = acTrans.GetObject(OID1, OpenMode.ForWrite);
                                Polyline lwp1 = obj1 as Polyline;
                                bool closed = false;

                                // Treated as closed when the Closed flag is set or the two ends
                                // lie under 0.1 drawing units apart. For example, a start at (0,0)
                                // and an end at (0.05,0) are 0.05 apart, so the outline counts as
                                // closed.
                                if (lwp1.Closed || lwp1.GetPoint2dAt(0).GetDistanceTo(lwp1.GetPoint2dAt(lwp1.NumberOfVertices - 1)) < 0.1)
                                    closed = true;
                                if (lwp1 != null)
                                {
                                    List<Coordinate> COORDS1 = new List<Coordinate>();
                                    for (int k = 0; k < lwp1.NumberOfVertices; k++)
                                        COORDS1.Add(new Coordinate(lwp1.GetPoint2dAt(k).X, lwp1.GetPoint2dAt(k).Y));


                                    // Coordinates are passed open, and closure travels in the flag
                                    // instead. The second numeric argument is 0.8 here, against
                                    // 0.2 in GOUNL.
                                    bool res = SYNOREL.AGE_CHECK(LIM1, COORDS1, 1.0, 0.8, closed, true);

                                    // ACI 3 is green (inside the limit) and ACI 1 is red
                                    // (outside).
                                    if (res)
                                        lwp1.Color = Autodesk.AutoCAD.Colors.Color.FromColorIndex(ColorMethod.ByAci, 3);
                                    else
                                        lwp1.Color = Autodesk.AutoCAD.Colors.Color.FromColorIndex(ColorMethod.ByAci, 1);
                                }

                            }
                            // Committing keeps every recolour from this run. An abort in the catch
                            // drops all of them together.
                            acTrans.Commit();

                        }
                        catch (Autodesk.AutoCAD.Runtime.Exception ex)
                        {
                            MessageBox.Show(ex.Message);
                            acTrans.Abort();
                        }
                    }



                }
            }
        }

        [CommandMethod("K60PUB")]
        public void aeMaps()
        {
            // Without a valid login the command exits silently.
            if (!Teltano.LicenseSystem.CheckLogin()) return;


            try
            {   COORDS_A2G();
                PUBLISH publish_form = new PUBLISH();
                Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(publish_form);
                // The choice is read from SYNOREL after the dialog closes, not from the form
                // object.
                int RETORNO = SYNOREL._publishRet.RETURN;
                // Code 1 publishes to the map and code 2 goes to aePublishGoogle. Any other code
                // does nothing.
                if(RETORNO == 1)
                    maps_publish(SYNOREL._publishRet.SIMPLIFICAR);
                if (RETORNO == 2)
                    aePublishGoogle(SYNOREL._publishRet.SIMPLIFICAR);
            }
            catch (Autodesk.AutoCAD.Runtime.Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
        }



        /// <summary>
        /// Being async void, this method's exceptions never reach the try block in aeMaps. Its own
        /// code catches nothing.
        /// </summary>
        public static async void maps_publish(bool SIMPLIFICAR) 
        {
            Database db = Application.DocumentManager.MdiActiveDocument.Database;
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Editor acDocEd = Application.DocumentManager.MdiActiveDocument.Editor;



            (List<string> sLayers, List<int> iCores) = LayerColors(db);

                TypedValue[] acTypValAr = new TypedValue[4];
                acTypValAr.SetValue(new TypedValue((int)DxfCode.Operator, "<OR"), 0);
                acTypValAr.SetValue(new TypedValue((int)DxfCode.Start, "LWPOLYLINE"), 1);
                acTypValAr.SetValue(new TypedValue((int)DxfCode.Start, "POINT"), 2);
                acTypValAr.SetValue(new TypedValue((int)DxfCode.Operator, "OR>"), 3);

                SelectionFilter acSelFtr = new SelectionFilter(acTypValAr);
                PromptSelectionResult acSSPrompt = acDocEd.GetSelection(acSelFtr);

                if (acSSPrompt.Status == PromptStatus.OK)
                {

                    using (Transaction tr = doc.TransactionManager.StartTransaction())
                    {
                        SelectionSet acSSet = acSSPrompt.Value;
                        List<string> LNOMES_POL = new List<string>();
                        List<string> LNOMES_LIN = new List<string>();
                        List<string> LNOMES_PTO = new List<string>();
                        List<List<Coordinate>> LCOORDS_POL = new List<List<Coordinate>>();
                        List<List<Coordinate>> LCOORDS_LIN = new List<List<Coordinate>>();
                        List<Coordinate> LCOORDS_PTO = new List<Coordinate>();
                        List<string> LCORES_POL = new List<string>();
                        List<string> LCORES_LIN = new List<string>();
                        List<string> LCORES_PTO = new List<string>();



                        for (int j = 0; j < acSSet.Count; j++)
                        {
                            ObjectId OID1 = acSSet.GetObjectIds()[j];
                            DBObject obj1 = tr.GetObject(OID1, OpenMode.ForRead);


                            // The exact runtime type name must match, so a class derived from
                            // Polyline would fall through to the point branch.
                            if (obj1.GetType().ToString() == "Autodesk.AutoCAD.DatabaseServices.Polyline")
                            {
                                Polyline lwp1 = obj1 as Polyline;
                                List<Coordinate> COORDS1 = new List<Coordinate>();
                                if (lwp1 != null)
                                {
                                    for (int m = 0; m < lwp1.NumberOfVertices; m++)
                                    {
                                        Point2d COORD = lwp1.GetPoint2dAt(m);
                                        COORDS1.Add(new Coordinate(COORD.X, COORD.Y));
                                    }
                                    int RES = lwp1.Color.ColorValue.ToArgb();
                                    if (lwp1.Color.IsByLayer)
                                        RES = iCores[sLayers.IndexOf(lwp1.Layer)];
                                    System.Drawing.Color COR = System.Drawing.Color.FromArgb(RES);
                                    // Produces text such as "rgb(255,0,0)".
                                    string sCOR = "rgb(" + COR.R.ToString("0") + "," + COR.G.ToString("0") + "," + COR.B.ToString("0") + ")";
                                    // Handles are unique within a drawing, so names cannot
                                    // collide. For example, handle 2A3 becomes "AGK2A3".
                                    string NOME = "AGK" + lwp1.Handle.ToString();
                                    // Only the Closed flag splits polygons from lines here. Unlike
                                    // CCX, ends that merely touch still count as a line.
                                    if (lwp1.Closed)
                                    {
                                        LNOMES_POL.Add(NOME);
                                        LCOORDS_POL.Add(COORDS1);
                                        LCORES_POL.Add(sCOR);
                                    }
                                    else
                                    {
                                        LNOMES_LIN.Add(NOME);
                                        LCOORDS_LIN.Add(COORDS1);
                                        LCORES_LIN.Add(sCOR);
                                    }
                                }
                            }

                            else
                            {
                                // The selection filter admits only LWPOLYLINE and POINT, so
                                // anything else that reaches here is expected to be a point.
                                DBPoint bloco = obj1 as DBPoint;
                                if (bloco != null)
                                {
                                    // Points use their own RGB directly. No ByLayer lookup is done
                                    // for them, unlike polylines.
                                    string sCOR = "rgb(" + bloco.EntityColor.Red.ToString("0") + "," + bloco.EntityColor.Green.ToString("0") + "," + bloco.EntityColor.Blue.ToString("0") + ")";
                                    Point3d POSI = bloco.Position;
                                    string VARNAME = "AGK" + bloco.Handle.ToString();
                                    LNOMES_PTO.Add(VARNAME);
                                    LCOORDS_PTO.Add(new Coordinate(POSI.X, POSI.Y));
                                    LCORES_PTO.Add(sCOR);
                                }
                            }

                        }
                        // Index i of a names list, its coordinates list and its colours list
                        // describe the same entity, so all three must be filled together. Polygon
                        // rings go out without a repeated first vertex.
                        bool RETORNO = SYNOREL.AE_MAPS_PUBLISH(LCOORDS_POL, LCOORDS_LIN, LCOORDS_PTO, LNOMES_POL, LNOMES_LIN, LNOMES_PTO, LCORES_POL, LCORES_LIN, LCORES_PTO, Convert.ToInt32(COORDINATES.AE_EPSG_CODE),SIMPLIFICAR);
                        tr.Commit();

                        if (RETORNO)
                        {
                            // The link window closes by itself after five seconds.
                            COPYCLIP COPYLINK = new COPYCLIP();
                            COPYLINK.Show();
                            // The transaction was already committed above, so it does not stay
                            // open through this five-second wait.
                            await Task.Delay(5000);
                            COPYLINK.Close();
                        }
                        


                    }

                }


        }



    }




}
