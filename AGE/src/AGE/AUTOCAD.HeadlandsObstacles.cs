using System;
using System.Collections.Generic;
using System.Windows.Forms;
using AGK_Translation_Loader;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using System.Drawing;

using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Colors;

namespace AGE
{
    public partial class AUTOCAD
    {
        /// <summary>
        /// Creates the layer only when no layer of that name exists. An existing layer keeps its
        /// colour even if layColor differs. Only the R, G and B components are used; alpha is
        /// ignored.
        /// </summary>
        public void Cria_Layer(string layName, System.Drawing.Color layColor)
        {
            Document acDoc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
            Database acCurDb = acDoc.Database;
            Editor ed = acDoc.Editor;

            int clc_R = layColor.R;
            int clc_G = layColor.G;
            int clc_B = layColor.B;

            using (Transaction acTrans = acCurDb.TransactionManager.StartTransaction())
            {

                LayerTable acLyrTbl = (LayerTable)acTrans.GetObject(acCurDb.LayerTableId, OpenMode.ForRead);

                if (!acLyrTbl.Has(layName))
                {
                    LayerTableRecord acLyrTblRec = new LayerTableRecord();
                    acLyrTblRec.Name = layName;
                    acLyrTblRec.Color = Autodesk.AutoCAD.Colors.Color.FromRgb((byte)clc_R, (byte)clc_G, (byte)clc_B);
                    // The table is opened for read and upgraded to write only when a record has to
                    // be added.
                    acLyrTbl.UpgradeOpen();
                    ObjectId acObjId = acLyrTbl.Add(acLyrTblRec);
                    // Registering the new record with the transaction lets it be committed with
                    // the transaction, or dropped on abort.
                    acTrans.AddNewlyCreatedDBObject(acLyrTblRec, true);
                }

                // The commit runs even when nothing was added.
                acTrans.Commit();
            }
        }

        /// <summary>
        /// Asks repeatedly for field boundaries, passes them to AGE_HEADLANDS and draws the four
        /// returned groups of polylines, each on its own layer.
        /// </summary>
        private void headlands(int NLIN, double SPC, Boolean WITHCROP, double QTDCROP, double SPCCROP, Boolean ROUND)
        {
            Document acDoc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
            Editor acDocEd = acDoc.Editor;
            Database acCurDb = acDoc.Database;

            // If reading the symbol throws, it is set to AGKEZ, so the read on the next line does
            // not fail for an unset symbol. Only when the description differs from AGKEZ are the
            // guideline and crop line names and colours taken from the LISP symbols; otherwise the
            // current SYNOREL values stay.
            try { acDoc.GetLispSymbol("AGK_PRODUCT_DESCRIPTION").ToString(); } catch { acDoc.SetLispSymbol("AGK_PRODUCT_DESCRIPTION", "AGKEZ"); }
            if (acDoc.GetLispSymbol("AGK_PRODUCT_DESCRIPTION").ToString() != "AGKEZ")
            {
                SYNOREL.LAY_GUIDELINES = acDoc.GetLispSymbol("NOM_LAY_PLANTIO").ToString();
                SYNOREL.RGB_GUIDELINES = SYNOREL.AGE_STR2COLOR(acDoc.GetLispSymbol("COR_LAY_PLANTIO").ToString());

                SYNOREL.LAY_CROPLINES = acDoc.GetLispSymbol("NOM_LAY_COLHEITA").ToString();
                SYNOREL.RGB_CROPLINES = SYNOREL.AGE_STR2COLOR(acDoc.GetLispSymbol("COR_LAY_COLHEITA").ToString());
            }
            int ori = Convert.ToInt32(acDoc.GetLispSymbol("PULAORI"));
            if (ori <= 0) ori = 1;

            // All four layers are created before any drawing. Cria_Layer leaves layers that
            // already exist unchanged.
            Cria_Layer(SYNOREL.LAY_GUIDELINES, SYNOREL.RGB_GUIDELINES);
            Cria_Layer(SYNOREL.LAY_CROPLINES, SYNOREL.RGB_CROPLINES);
            Cria_Layer(SYNOREL.LAY_FIELDS, SYNOREL.RGB_FIELDS);
            Cria_Layer(SYNOREL.LAY_COVERED, SYNOREL.RGB_COVERED);

            bool Esc = false;

            // The loop runs until a selection is not OK. Every successful pass commits its own
            // transaction, so earlier passes stay in the drawing when the user stops.
            while (!Esc)
            {
                TypedValue[] acTypValAr = new TypedValue[2];
                acTypValAr.SetValue(new TypedValue((int)DxfCode.Start, "LWPOLYLINE"), 0);
                acTypValAr.SetValue(new TypedValue((int)DxfCode.LayerName, SYNOREL.LAY_FIELDS), 1);
                SelectionFilter acSelFtr = new SelectionFilter(acTypValAr);
                PromptSelectionResult psr = acDocEd.GetSelection(acSelFtr);

                List<List<NetTopologySuite.Geometries.Coordinate>> talhoes = new List<List<NetTopologySuite.Geometries.Coordinate>> { };

                if (psr.Status == PromptStatus.OK)
                {
                    SelectionSet acSSet = psr.Value;

                    using (Transaction acTrans = acCurDb.TransactionManager.StartTransaction())
                    {
                        // Only AutoCAD runtime exceptions are caught and shown. Any other
                        // exception leaves the using block, and the uncommitted transaction is
                        // rolled back when it is disposed.
                        try
                        {
                            Cursor.Current = Cursors.Default;
                            for (int i = 0; i < acSSet.Count; i++)
                            {
                                ObjectId acObjId = acSSet.GetObjectIds()[i];
                                DBObject dbObj = acTrans.GetObject(acObjId, OpenMode.ForRead);
                                Polyline plTALHAO = dbObj as Polyline;

                                List<List<NetTopologySuite.Geometries.Coordinate>> GeoField = new List<List<NetTopologySuite.Geometries.Coordinate>> { };

                                if (plTALHAO != null)
                                {


                                    NetTopologySuite.Geometries.CoordinateList Field = new NetTopologySuite.Geometries.CoordinateList();
                                    for (int j = 0; j < plTALHAO.NumberOfVertices; j++) Field.Add(new NetTopologySuite.Geometries.Coordinate((double)plTALHAO.GetPoint2dAt(j).X, (double)plTALHAO.GetPoint2dAt(j).Y));
                                    // The first vertex is appended again so the ring is closed,
                                    // with equal first and last coordinates, as NetTopologySuite
                                    // polygon rings require. A polyline with 4 vertices gives 5
                                    // coordinates.
                                    Field.Add(new NetTopologySuite.Geometries.Coordinate((double)plTALHAO.GetPoint2dAt(0).X, (double)plTALHAO.GetPoint2dAt(0).Y));
                                    if (Field.Count > 1) talhoes.Add(Field);
                                }
                            }

                            List<List<NetTopologySuite.Geometries.Coordinate>> Guidelines = new List<List<NetTopologySuite.Geometries.Coordinate>> { };
                            List<List<NetTopologySuite.Geometries.Coordinate>> CropLines = new List<List<NetTopologySuite.Geometries.Coordinate>> { };
                            List<List<NetTopologySuite.Geometries.Coordinate>> Fields = new List<List<NetTopologySuite.Geometries.Coordinate>> { };
                            List<List<NetTopologySuite.Geometries.Coordinate>> Covered = new List<List<NetTopologySuite.Geometries.Coordinate>> { };

                            (Guidelines, CropLines, Fields, Covered) = SYNOREL.AGE_HEADLANDS(talhoes, NLIN, SPC, WITHCROP, QTDCROP, SPCCROP, ROUND);

                            for (int GL = 0; GL < Guidelines.Count; GL++)
                            {
                                List<NetTopologySuite.Geometries.Coordinate> GuidelinesXY = new List<NetTopologySuite.Geometries.Coordinate>();
                                // Only X and Y are copied, into new Coordinate objects, before
                                // drawing.
                                for (int p = 0; p < Guidelines[GL].Count; p++) GuidelinesXY.Add(new NetTopologySuite.Geometries.Coordinate(Guidelines[GL][p].X, Guidelines[GL][p].Y));

                                CriaPlineLayer(GuidelinesXY, SYNOREL.LAY_GUIDELINES, 0.0D, false, 0.0D);
                            }
                            for (int CL = 0; CL < CropLines.Count; CL++)
                            {
                                List<NetTopologySuite.Geometries.Coordinate> CropLinesXY = new List<NetTopologySuite.Geometries.Coordinate>();
                                for (int p = 0; p < CropLines[CL].Count; p++) CropLinesXY.Add(new NetTopologySuite.Geometries.Coordinate(CropLines[CL][p].X, CropLines[CL][p].Y));

                                CriaPlineLayer(CropLinesXY, SYNOREL.LAY_CROPLINES, 0.0D, false, 0.0D);
                            }
                            for (int FD = 0; FD < Fields.Count; FD++)
                            {
                                List<NetTopologySuite.Geometries.Coordinate> FieldsXY = new List<NetTopologySuite.Geometries.Coordinate>();
                                for (int p = 0; p < Fields[FD].Count; p++) FieldsXY.Add(new NetTopologySuite.Geometries.Coordinate(Fields[FD][p].X, Fields[FD][p].Y));

                                CriaPlineLayer(FieldsXY, SYNOREL.LAY_FIELDS, 0.0D, true, 0.0D);
                            }
                            for (int CO = 0; CO < Covered.Count; CO++)
                            {
                                List<NetTopologySuite.Geometries.Coordinate> CoveredXY = new List<NetTopologySuite.Geometries.Coordinate>();
                                for (int p = 0; p < Covered[CO].Count; p++) CoveredXY.Add(new NetTopologySuite.Geometries.Coordinate(Covered[CO][p].X, Covered[CO][p].Y));
                                // Each covered outline is drawn twice: once on the covered layer,
                                // and once on the fields layer with the same arguments the Fields
                                // outlines get.
                                CriaPlineLayer(CoveredXY, SYNOREL.LAY_COVERED, 1.0D, false, 0.0D);
                                CriaPlineLayer(CoveredXY, SYNOREL.LAY_FIELDS, 0.0D, true, 0.0D);
                            }

                            Cursor.Current = Cursors.Default;
                            acTrans.Commit();
                        }
                        catch (Autodesk.AutoCAD.Runtime.Exception ex)
                        {
                            System.Windows.Forms.MessageBox.Show(ex.Message);
                            acTrans.Abort();
                        }
                    }
                }
                else
                {
                    Esc = true; // AGE-153 - AGKT-714 - We need to exit the loop and do nothing if the user aborts the selection
                }

                acDocEd.UpdateScreen();
            }
        }

        /// <summary>
        /// Picks closed obstacle polylines and gathers the guidelines and crop lines. It then
        /// erases those lines and draws the lines AGE_OBSTACLES returns in their place.
        /// </summary>
        public void aeObstacles(double AFA, double RAIO, Boolean INTER, Boolean VOLTA, Boolean LADO, Boolean SELECIONAR)
        {
            Document acDoc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
            Editor acDocEd = acDoc.Editor;
            Database acCurDb = acDoc.Database;

            try { acDoc.GetLispSymbol("AGK_PRODUCT_DESCRIPTION").ToString(); } catch { acDoc.SetLispSymbol("AGK_PRODUCT_DESCRIPTION", "AGKEZ"); }
            if (acDoc.GetLispSymbol("AGK_PRODUCT_DESCRIPTION").ToString() != "AGKEZ")
            {
                SYNOREL.LAY_GUIDELINES = acDoc.GetLispSymbol("NOM_LAY_PLANTIO").ToString();
                SYNOREL.RGB_GUIDELINES = SYNOREL.AGE_STR2COLOR(acDoc.GetLispSymbol("COR_LAY_PLANTIO").ToString());

                SYNOREL.LAY_CROPLINES = acDoc.GetLispSymbol("NOM_LAY_COLHEITA").ToString();
                SYNOREL.RGB_CROPLINES = SYNOREL.AGE_STR2COLOR(acDoc.GetLispSymbol("COR_LAY_COLHEITA").ToString());
            }
            int ori = Convert.ToInt32(acDoc.GetLispSymbol("PULAORI"));
            if (ori <= 0) ori = 1;

            Cria_Layer(SYNOREL.LAY_GUIDELINES, SYNOREL.RGB_GUIDELINES);
            Cria_Layer(SYNOREL.LAY_CROPLINES, SYNOREL.RGB_CROPLINES);
            Cria_Layer(SYNOREL.LAY_FIELDS, SYNOREL.RGB_FIELDS);
            Cria_Layer(SYNOREL.LAY_COVERED, SYNOREL.RGB_COVERED);

            bool Esc = false;

            // Each pass draws the rerouted lines back onto the same layers, so a later pass reads
            // them again and reroutes them around the newly picked obstacles. The loop ends only
            // when the obstacle selection is not OK.
            while (!Esc)
            {
                acDocEd.WriteMessage(I18n.TXT("@OBSTACLES_string2"));

                TypedValue[] acTypValAr = new TypedValue[7];
                acTypValAr.SetValue(new TypedValue((int)DxfCode.Operator, "<AND"), 0);
                acTypValAr.SetValue(new TypedValue((int)DxfCode.Start, "LWPOLYLINE"), 1);
                acTypValAr.SetValue(new TypedValue((int)DxfCode.Operator, "<OR"), 2);
                // DXF group 70 holds the polyline flags. Bit 1 marks the polyline as closed and
                // bit 128 adds linetype generation, so accepting 1 or 129 admits only closed
                // polylines, with or without linetype generation.
                acTypValAr.SetValue(new TypedValue(70, 1), 3);
                acTypValAr.SetValue(new TypedValue(70, 129), 4);
                acTypValAr.SetValue(new TypedValue((int)DxfCode.Operator, "OR>"), 5);
                acTypValAr.SetValue(new TypedValue((int)DxfCode.Operator, "AND>"), 6);
                SelectionFilter acSelFtr = new SelectionFilter(acTypValAr);
                PromptSelectionResult psr = acDocEd.GetSelection(acSelFtr);

                List<List<NetTopologySuite.Geometries.Coordinate>> obstacl = new List<List<NetTopologySuite.Geometries.Coordinate>> { };
                List<List<NetTopologySuite.Geometries.Coordinate>> exclusoesGuidelines = new List<List<NetTopologySuite.Geometries.Coordinate>> { };
                List<List<NetTopologySuite.Geometries.Coordinate>> exclusoesCropLines = new List<List<NetTopologySuite.Geometries.Coordinate>> { };

                if (psr.Status == PromptStatus.OK)
                {
                    PromptSelectionOptions prompt_selection_guideline = new PromptSelectionOptions();
                    TypedValue[] acTypValGuidelines = new TypedValue[2];
                    acTypValGuidelines.SetValue(new TypedValue((int)DxfCode.Start, "LWPOLYLINE"), 0);
                    acTypValGuidelines.SetValue(new TypedValue((int)DxfCode.LayerName, SYNOREL.LAY_GUIDELINES), 1);
                    SelectionFilter acSelPlantFtr = new SelectionFilter(acTypValGuidelines);
                    // By default every guideline on its layer is rerouted; with SELECIONAR only
                    // the user's pick is. If that pick is cancelled its status is not OK, so no
                    // guideline is read or erased and the engine gets an empty guideline list.
                    PromptSelectionResult all_guideline = acDocEd.SelectAll(acSelPlantFtr);
                    if (SELECIONAR)
                    {
                        acDocEd.WriteMessage(AGK_Translation_Loader.I18n.TXT("@OBSTACLES_string3"));
                        all_guideline = acDocEd.GetSelection(acSelPlantFtr);
                    }

                    PromptSelectionOptions prompt_selection_crop_lines = new PromptSelectionOptions();
                    TypedValue[] acTypValCropLines = new TypedValue[2];
                    acTypValCropLines.SetValue(new TypedValue((int)DxfCode.Start, "LWPOLYLINE"), 0);
                    acTypValCropLines.SetValue(new TypedValue((int)DxfCode.LayerName, SYNOREL.LAY_CROPLINES), 1);
                    SelectionFilter acSelCropFtr = new SelectionFilter(acTypValCropLines);
                    // Crop lines are always taken from the whole layer, whatever SELECIONAR is.
                    PromptSelectionResult all_croplines = acDocEd.SelectAll(acSelCropFtr);

                    SelectionSet acSSetFG = psr.Value;

                    using (Transaction acTrans = acCurDb.TransactionManager.StartTransaction())
                    {
                        try
                        {
                            Cursor.Current = Cursors.Default;
                            if (all_guideline.Status == PromptStatus.OK)
                            {
                                SelectionSet acSSetFD = all_guideline.Value;

                                for (int j = 0; j < acSSetFD.Count; j++)
                                {
                                    ObjectId acObjIdFD = acSSetFD.GetObjectIds()[j];
                                    DBObject dbObjFD = acTrans.GetObject(acObjIdFD, OpenMode.ForWrite);
                                    Polyline plFIELD = dbObjFD as Polyline;

                                    if (plFIELD != null)
                                    {
                                        List<NetTopologySuite.Geometries.Coordinate> plFIELD_NTS = new List<NetTopologySuite.Geometries.Coordinate>();

                                        for (int k = 0; k < plFIELD.NumberOfVertices; k++)
                                        {
                                            plFIELD_NTS.Add(new NetTopologySuite.Geometries.Coordinate((double)plFIELD.GetPoint2dAt(k).X, (double)plFIELD.GetPoint2dAt(k).Y));
                                        }
                                        // Guidelines are read without a closing vertex, so one is
                                        // kept only if it has at least two vertices.
                                        if (plFIELD_NTS.Count > 1) exclusoesGuidelines.Add(plFIELD_NTS);

                                        // The old guideline is erased in the same transaction that
                                        // later draws the rerouted lines. The abort below, or the
                                        // rollback when an uncommitted transaction is disposed,
                                        // therefore brings the originals back.
                                        plFIELD.Erase();
                                    }
                                }

                            }

                            if (all_croplines.Status == PromptStatus.OK)
                            {
                                SelectionSet acSSetFD = all_croplines.Value;

                                for (int j = 0; j < acSSetFD.Count; j++)
                                {
                                    ObjectId acObjIdFD = acSSetFD.GetObjectIds()[j];
                                    DBObject dbObjFD = acTrans.GetObject(acObjIdFD, OpenMode.ForWrite);
                                    Polyline plFIELD = dbObjFD as Polyline;

                                    if (plFIELD != null)
                                    {
                                        List<NetTopologySuite.Geometries.Coordinate> plFIELD_NTS = new List<NetTopologySuite.Geometries.Coordinate>();

                                        for (int k = 0; k < plFIELD.NumberOfVertices; k++)
                                        {
                                            plFIELD_NTS.Add(new NetTopologySuite.Geometries.Coordinate((double)plFIELD.GetPoint2dAt(k).X, (double)plFIELD.GetPoint2dAt(k).Y));
                                        }
                                        if (plFIELD_NTS.Count > 1) exclusoesCropLines.Add(plFIELD_NTS);

                                        // Crop lines follow the same rule: they are erased here
                                        // and replaced by the engine's output before the commit.
                                        plFIELD.Erase();
                                    }
                                }

                            }

                            for (int i = 0; i < acSSetFG.Count; i++)
                            {
                                ObjectId acObjIdFG = acSSetFG.GetObjectIds()[i];
                                DBObject dbObjFG = acTrans.GetObject(acObjIdFG, OpenMode.ForRead);
                                Polyline plOBSTACLE = dbObjFG as Polyline;

                                List<List<NetTopologySuite.Geometries.Coordinate>> GeoOBSTACLE = new List<List<NetTopologySuite.Geometries.Coordinate>> { };

                                if (plOBSTACLE != null)
                                { NetTopologySuite.Geometries.CoordinateList FieldXY = new NetTopologySuite.Geometries.CoordinateList();
                                
                                for (int j = 0; j < plOBSTACLE.NumberOfVertices; j++) 
                                FieldXY.Add(new NetTopologySuite.Geometries.Coordinate((double)plOBSTACLE.GetPoint2dAt(j).X, (double)plOBSTACLE.GetPoint2dAt(j).Y));
                                    
                                // Obstacles are closed the same way. Guidelines and crop lines
                                // above are kept open because they are lines, not rings.
                                FieldXY.Add(new NetTopologySuite.Geometries.Coordinate((double)plOBSTACLE.GetPoint2dAt(0).X, (double)plOBSTACLE.GetPoint2dAt(0).Y));
                                    
                                if (FieldXY.Count > 1) obstacl.Add(FieldXY);
                                    
                                   }
                            }

                            PromptPointResult pfun_point;
                            // The point stays at (0,0) when LADO is false, or when the prompt
                            // returns anything but OK; AllowNone lets the user press Enter without
                            // giving a point.
                            NetTopologySuite.Geometries.Coordinate point = new NetTopologySuite.Geometries.Coordinate(0.0D, 0.0D);

                            if (LADO)
                            {

                                PromptPointOptions pfun_opts = new PromptPointOptions("");
                                pfun_opts.Message = I18n.TXT("@OBSTACLES_string1");
                                pfun_opts.AllowNone = true;
                                pfun_point = acDoc.Editor.GetPoint(pfun_opts);

                                if (pfun_point.Status == PromptStatus.OK)
                                    point = new NetTopologySuite.Geometries.Coordinate(pfun_point.Value.X, pfun_point.Value.Y);
                            }

                            (exclusoesGuidelines, exclusoesCropLines) = SYNOREL.AGE_OBSTACLES(obstacl, exclusoesGuidelines, exclusoesCropLines, AFA, RAIO, INTER, VOLTA, point);

                            for (int i = 0; i < exclusoesGuidelines.Count; i++)
                            CriaPlineLayer(exclusoesGuidelines[i], SYNOREL.LAY_GUIDELINES, 0.0D, false, 0.0D);

                            for (int i = 0; i < exclusoesCropLines.Count; i++)
                            CriaPlineLayer(exclusoesCropLines[i], SYNOREL.LAY_CROPLINES, 0.0D, false, 0.0D);

                            Cursor.Current = Cursors.Default;
                            acTrans.Commit();
                        }

                        catch (Autodesk.AutoCAD.Runtime.Exception ex)
                        {
                            System.Windows.Forms.MessageBox.Show(ex.Message);
                            acTrans.Abort(); 
                        }
                    }
                }
                else
                {
                    Esc = true; // AGE-153 - AGKT-714 - We need to exit the loop and do nothing if the user aborts the selection
                }

                acDocEd.UpdateScreen();
            }
        }

        /// <summary>
        /// Takes two selections: the first gives field boundaries, the second gives lines. Each
        /// line is passed with each field's multipolygon to AGK_CVR_MBUFFER, and every resulting
        /// geometry is drawn on LAY_FIELD_POINTS. With N fields and M lines that is N × M calls;
        /// for example, 2 fields and 3 lines give 6.
        /// </summary>
        [CommandMethod("AGK-OCV")]
        public void offset_cover()
        {
            // Pega referências à janela atual do AutoCAD

            Document acDoc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
            Editor ed = acDoc.Editor;
            Database acCurDb = acDoc.Database;
            Cria_Layer(SYNOREL.LAY_FIELD_POINTS, SYNOREL.RGB_FIELD_POINTS);

            TypedValue[] typedValues = new TypedValue[1];
            typedValues.SetValue(new TypedValue((int)DxfCode.Start, "LWPOLYLINE"), 0);
            SelectionFilter selectionFilter = new SelectionFilter(typedValues);
            PromptSelectionResult selectionResult = ed.GetSelection();

            if (selectionResult.Status == PromptStatus.OK)
            {
                SelectionSet selectionSet = selectionResult.Value;

                TypedValue[] typedValues1 = new TypedValue[1];
                typedValues1.SetValue(new TypedValue((int)DxfCode.Start, "LWPOLYLINE"), 0);
                SelectionFilter acSelFtr = new SelectionFilter(typedValues1);
                PromptSelectionResult psr = ed.GetSelection();

                if(psr.Status == PromptStatus.OK)

                {
                SelectionSet acSSet = psr.Value;

                // All fields and lines are read, and all results drawn, inside this one
                // transaction, so a caught AutoCAD error aborts every polyline drawn so far.
                using (Transaction acTrans = acCurDb.TransactionManager.StartTransaction())
                {
                    try
                    {
                        Cursor.Current = Cursors.Default;
                        for (int i = 0; i < selectionSet.Count; i++)
                        {
                            ObjectId acObjIdPL = selectionSet.GetObjectIds()[i];
                            DBObject dbObjPL = acTrans.GetObject(acObjIdPL, OpenMode.ForRead);
                            Polyline plFIELD = dbObjPL as Polyline;

                            List<List<NetTopologySuite.Geometries.Coordinate>> geoField = new List<List<NetTopologySuite.Geometries.Coordinate>> { };

                            if (plFIELD != null)
                            { 
                                NetTopologySuite.Geometries.CoordinateList FieldXY = new NetTopologySuite.Geometries.CoordinateList();

                                for (int j = 0; j < plFIELD.NumberOfVertices; j++) 
                                    FieldXY.Add(new NetTopologySuite.Geometries.Coordinate((double)plFIELD.GetPoint2dAt(j).X, (double)plFIELD.GetPoint2dAt(j).Y));
                                 FieldXY.Add(new NetTopologySuite.Geometries.Coordinate((double)plFIELD.GetPoint2dAt(0).X, (double)plFIELD.GetPoint2dAt(0).Y));

                                // A field is kept only with at least two vertices, because the
                                // closing vertex adds one: a 2-vertex polyline gives 3
                                // coordinates.
                                if (FieldXY.Count > 2) geoField.Add(FieldXY);

                               NetTopologySuite.Geometries.MultiPolygon Mpolygon;
                               Mpolygon = SYNOREL.AGE_MPOLYGON(geoField); // Mpolygon transformado em geometria

                                for (int j = 0; j < acSSet.Count; j++)
                                    {
                                        ObjectId acObjIdFD = acSSet.GetObjectIds()[j];
                                        DBObject dbObjFD = acTrans.GetObject(acObjIdFD, OpenMode.ForRead);
                                        Polyline plField_Id = dbObjFD as Polyline;

                                        List<NetTopologySuite.Geometries.CoordinateList> geofield = new List<NetTopologySuite.Geometries.CoordinateList> { };
                                    
                                            if (plField_Id != null)
                                            {
                                            FieldXY = new NetTopologySuite.Geometries.CoordinateList();

                                            // These lines are not closed; the first vertex is not
                                            // appended here.
                                            for (int k = 0; k < plField_Id.NumberOfVertices; k++) 
                                                    FieldXY.Add(new NetTopologySuite.Geometries.Coordinate((double)plField_Id.GetPoint2dAt(k).X, (double)plField_Id.GetPoint2dAt(k).Y));

                                            NetTopologySuite.Geometries.LineString linestring = SYNOREL.AGE_LINESTRING(FieldXY);

                                            List<NetTopologySuite.Geometries.Geometry> geometriaLinhas = SYNOREL.AGK_CVR_MBUFFER(Mpolygon, linestring, 3);

                                            foreach (NetTopologySuite.Geometries.Geometry geometriaLinha in geometriaLinhas)
                                            {
                                                // All coordinates of a result geometry are drawn as
                                                // one polyline, whatever the geometry's type.
                                                NetTopologySuite.Geometries.Coordinate[] geometria = geometriaLinha.Coordinates;
                                                List<NetTopologySuite.Geometries.Coordinate> acGeometria = new List<NetTopologySuite.Geometries.Coordinate>();

                                                foreach (NetTopologySuite.Geometries.Coordinate coordinate in geometria) { 
                                            
                                                        acGeometria.Add(new NetTopologySuite.Geometries.Coordinate(coordinate.X, coordinate.Y));
                                                }

                                                //Desenha no autoCAD 
                                                CriaPlineLayer(acGeometria, SYNOREL.LAY_FIELD_POINTS, 0.0D, false, 0.0D);
                                            }
                                        }
                                    }
                            }
                        
                        }

                        Cursor.Current = Cursors.Default;
                        acTrans.Commit();
                    }
                    catch (Autodesk.AutoCAD.Runtime.Exception e)
                    {
                        System.Windows.Forms.MessageBox.Show(e.Message);
                        acTrans.Abort();
                    }
                }

                }
            }
       }
    }
}
