using System;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using System.Collections.Generic;
using NetTopologySuite.Geometries;
using Autodesk.AutoCAD.Colors;
using System.Windows.Forms;
using Teltano;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;

namespace AGE
{
    public partial class AUTOCAD
    {

        [Autodesk.AutoCAD.Runtime.CommandMethod("GOLIN")]
        public void aeOtimiza()
        {

            if (!(LicenseSystem.CheckLogin())) { return; }
            Document ACDocument = Application.DocumentManager.MdiActiveDocument;
            Editor ed = ACDocument.Editor;
            Database db = ACDocument.Database;

            // If reading or converting the symbol throws, the product defaults to "AGKEZ". The
            // check below then always has a value, and the built-in guideline layer and colour are
            // kept.
            try { ACDocument.GetLispSymbol("AGK_PRODUCT_DESCRIPTION").ToString(); }
            catch { ACDocument.SetLispSymbol("AGK_PRODUCT_DESCRIPTION", "AGKEZ"); }

            // Only other products take the guideline layer name and colour from NOM_LAY_PLANTIO
            // and COR_LAY_PLANTIO. Both symbols must then be set, because a failing ToString here
            // is not caught.
            if (ACDocument.GetLispSymbol("AGK_PRODUCT_DESCRIPTION").ToString() != "AGKEZ")
            {
                SYNOREL.LAY_GUIDELINES = ACDocument.GetLispSymbol("NOM_LAY_PLANTIO").ToString();
                SYNOREL.RGB_GUIDELINES = SYNOREL.AGE_STR2COLOR(ACDocument.GetLispSymbol("COR_LAY_PLANTIO").ToString());
            }

            // The layer is created before any guideline is drawn on it below.
            Cria_Layer(SYNOREL.LAY_GUIDELINES, SYNOREL.RGB_GUIDELINES);

            ed.WriteMessage(AGK_Translation_Loader.I18n.TXT("@SYNOREL_035"));

            TypedValue[] acTypValAr = new TypedValue[5];

            acTypValAr.SetValue(new TypedValue((int)DxfCode.Start, "LWPOLYLINE"), 0);
            acTypValAr.SetValue(new TypedValue((int)DxfCode.Operator, "<OR"), 1);
            // Group 70 of a lightweight polyline holds its flags. The exact values 1 or 129 admit
            // only closed polylines, with or without linetype generation (128). Open outlines and
            // any other flag combination are refused at the prompt.
            acTypValAr.SetValue(new TypedValue((int)DxfCode.Int16, 1), 2);
            acTypValAr.SetValue(new TypedValue((int)DxfCode.Int16, 129), 3);
            acTypValAr.SetValue(new TypedValue((int)DxfCode.Operator, "OR>"), 4);

            SelectionFilter filter = new SelectionFilter(acTypValAr);

            PromptSelectionOptions opts = new PromptSelectionOptions();
            opts.SingleOnly = true;

            PromptSelectionResult result = ed.GetSelection(opts, filter);

            if (result.Status == PromptStatus.OK)
            {

                // The list is reset before reading, so if the read fails the limits are an empty
                // list rather than the previous field's outline.
                SYNOREL.AGE_OPTIMIZE_LIMITS = new List<Coordinate>();

                SelectionSet set = result.Value;

                System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;

                using (Transaction tr = db.TransactionManager.StartTransaction())
                {
                    try
                    {
                        DBObject obj = tr.GetObject(set.GetObjectIds()[0], OpenMode.ForRead);
                        Polyline oPoly = obj as Polyline;
                        string LAY = oPoly.Layer;

                        List<List<Coordinate>> PONTOS = new List<List<Coordinate>>();

                        for (int i = 0; i < set.Count; i++)
                        {
                            ObjectId id = set.GetObjectIds()[i];
                            DBObject ob = tr.GetObject(id, OpenMode.ForRead);
                            Polyline p1 = ob as Polyline;

                            if (p1 != null)
                            {
                                List<Coordinate> LtPts = new List<Coordinate>();

                                for (int j = 0; j < p1.NumberOfVertices; j++) LtPts.Add(new Coordinate(p1.GetPoint2dAt(j).X, p1.GetPoint2dAt(j).Y));

                                // The first vertex is repeated so the list ends where it starts.
                                // The filter admits only closed outlines, so this always runs
                                // here.
                                if (p1.Closed) LtPts.Add(LtPts[0]);

                                // Each polyline replaces the list; with SingleOnly there is only
                                // one.
                                SYNOREL.AGE_OPTIMIZE_LIMITS = LtPts;

                            }
                        }
                        tr.Commit();
                    }
                    catch (Autodesk.AutoCAD.Runtime.Exception ex)
                    {
                        System.Windows.Forms.MessageBox.Show(ex.Message);
                        tr.Abort();
                    }
                }
                // The cursor is restored after the transaction closes and before the modal dialog
                // opens.
                System.Windows.Forms.Cursor.Current = Cursors.Default;

                try
                {

                    OPTIMIZATION form = new OPTIMIZATION();
                    Application.ShowModalDialog(form);

                    // The dialog reports through SYNOREL._optimizationRet. Only RETURN 1 draws
                    // lines; any other value ends the command.
                    int retorno = SYNOREL._optimizationRet.RETURN;

                    if (retorno == 1)
                    {

                        // GEOMETRIAS is indexed by the chosen ITEMSEL. Only the first two
                        // coordinates of each entry are used as end points, so each entry needs at
                        // least two; further points are ignored.
                        foreach (List<Coordinate> lstCoord in OPTIMIZATION.GEOMETRIAS[OPTIMIZATION.ITEMSEL])
                        {
                            List<Coordinate> LINES = SYNOREL.AGE_SUBDIVIDE(lstCoord[0], lstCoord[1], SYNOREL._optimizationRet.DV);

                            ObjectId id = CriaPlineLayer(LINES, SYNOREL.LAY_GUIDELINES, 0, false, 0);
                        }
                    }
                }
                catch (Autodesk.AutoCAD.Runtime.Exception ex)
                {
                    // Only AutoCAD runtime exceptions are caught; any other exception leaves the
                    // command.
                    System.Windows.Forms.MessageBox.Show(ex.ToString());
                }

            }


        }


        /// <summary>
        /// The dialog comes first. Then a single pick sets the layer whose polylines go into
        /// PONTOS, a second single pick sets the layer for POLIG, and a free selection gathers
        /// polylines on either layer. Parts are drawn green or red, then the summary table follows.
        /// </summary>
        [Autodesk.AutoCAD.Runtime.CommandMethod("GOADE")]
        public void aeAderencia()
        {

            if (!(LicenseSystem.CheckLogin())) { return; }
            Document ACDocument = Application.DocumentManager.MdiActiveDocument;
            Editor ed = ACDocument.Editor;
            Database db = ACDocument.Database;

            try
            {

                ADHERE form = new ADHERE();
                Application.ShowModalDialog(form);

                // Only RETURN 1 continues; the selections are asked after the dialog closes.
                int retorno = SYNOREL._adhereRet.RETURN;

                if (retorno == 1)
                {

                    // DMAX from the dialog goes unchanged to AGE_ADHERE.
                    double DMAX = SYNOREL._adhereRet.DMAX;

                    ed.WriteMessage(AGK_Translation_Loader.I18n.TXT("@ADHERE_string1"));
                    TypedValue[] acTypValAr = new TypedValue[1];

                    acTypValAr.SetValue(new TypedValue((int)DxfCode.Start, "LWPOLYLINE"), 0);

                    SelectionFilter filter = new SelectionFilter(acTypValAr);

                    PromptSelectionOptions Propts = new PromptSelectionOptions();
                    Propts.SingleOnly = true;

                    PromptSelectionResult Presult = ed.GetSelection(Propts, filter);

                    if (Presult.Status == PromptStatus.OK)
                    {

                        SelectionSet automacao = Presult.Value;

                        ed.WriteMessage(AGK_Translation_Loader.I18n.TXT("@ADHERE_string2"));
                        TypedValue[] acTypValPerimetro = new TypedValue[1];
                        acTypValPerimetro.SetValue(new TypedValue((int)DxfCode.Start, "LWPOLYLINE"), 0);
                        SelectionFilter filterPerimetro = new SelectionFilter(acTypValPerimetro);
                        PromptSelectionResult resultPerimetro = ed.GetSelection(Propts, filterPerimetro);

                        if (resultPerimetro.Status == PromptStatus.OK)
                        {
                            SelectionSet perimetro = resultPerimetro.Value;

                            using (Transaction tr = db.TransactionManager.StartTransaction())

                            {
                                try
                                {
                                    DBObject objPerimetro = tr.GetObject(automacao.GetObjectIds()[0], OpenMode.ForRead);
                                    Polyline perim = objPerimetro as Polyline;
                                    // The first pick only supplies a layer; every selected
                                    // polyline on it later goes into PONTOS.
                                    string LAYmaquinas = perim.Layer;//layer debase

                                    DBObject objCoberturas = tr.GetObject(perimetro.GetObjectIds()[0], OpenMode.ForRead);
                                    Polyline cober = objCoberturas as Polyline;
                                    // The second pick's layer marks the polylines that go into
                                    // POLIG.
                                    string LAYcober = cober.Layer;//layer debase

                                    ObjectIdCollection objCol_Perimetro = new ObjectIdCollection();
                                    ObjectIdCollection objCol_Cobertura = new ObjectIdCollection();

                                    ed.WriteMessage(AGK_Translation_Loader.I18n.TXT("@ADHERE_string3"));

                                    TypedValue[] acTypValCobertura = new TypedValue[7];

                                    // The filter means LWPOLYLINE AND (first pick's layer OR
                                    // second pick's layer). This selection has no SingleOnly, so
                                    // many polylines can be taken.
                                    acTypValCobertura.SetValue(new TypedValue((int)DxfCode.Operator, "<AND"), 0);
                                    acTypValCobertura.SetValue(new TypedValue((int)DxfCode.Start, "LWPOLYLINE"), 1);
                                    acTypValCobertura.SetValue(new TypedValue((int)DxfCode.Operator, "<OR"), 2);
                                    acTypValCobertura.SetValue(new TypedValue((int)DxfCode.LayerName, LAYmaquinas), 3);//layer debase
                                    acTypValCobertura.SetValue(new TypedValue((int)DxfCode.LayerName, LAYcober), 4);//layer debase
                                    acTypValCobertura.SetValue(new TypedValue((int)DxfCode.Operator, "OR>"), 5);
                                    acTypValCobertura.SetValue(new TypedValue((int)DxfCode.Operator, "AND>"), 6);

                                    SelectionFilter filterCobertura = new SelectionFilter(acTypValCobertura);

                                    PromptSelectionResult resultCobertura = ed.GetSelection(filterCobertura);

                                    if (resultCobertura.Status == PromptStatus.OK)
                                    {
                                        SelectionSet cobertura = resultCobertura.Value;

                                        for (int i = 0; i < cobertura.Count; i++)
                                        {
                                            ObjectId id = cobertura.GetObjectIds()[i];
                                            DBObject ob = tr.GetObject(id, OpenMode.ForRead);
                                            Polyline p1 = ob as Polyline;
                                            if (p1 != null)
                                            {
                                                // The layer alone decides the list. If both picks
                                                // are on the same layer, every polyline lands in
                                                // objCol_Perimetro and POLIG stays empty.
                                                if (p1.Layer == LAYmaquinas)
                                                {
                                                    objCol_Perimetro.Add(id);
                                                }

                                                else objCol_Cobertura.Add(id);
                                            }
                                        }
                                        System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;

                                        List<List<Coordinate>> PONTOS = new List<List<Coordinate>>();
                                        for (int i = 0; i < objCol_Perimetro.Count; i++)
                                        {
                                            ObjectId id = objCol_Perimetro[i];
                                            DBObject ob = tr.GetObject(id, OpenMode.ForRead);
                                            Polyline p1 = ob as Polyline;

                                            if (p1 != null)
                                            {
                                                List<Coordinate> LtPts = new List<Coordinate>();

                                                for (int j = 0; j < p1.NumberOfVertices; j++) LtPts.Add(new Coordinate(p1.GetPoint2dAt(j).X, p1.GetPoint2dAt(j).Y));
                                                // Polylines with fewer than two vertices are
                                                // dropped. The first vertex is not repeated here, so
                                                // a closed polyline's closing edge is not in the
                                                // list.
                                                if (LtPts.Count > 1) PONTOS.Add(LtPts);
                                            }

                                        }
                                        List<List<Coordinate>> POLIG = new List<List<Coordinate>>();
                                        for (int i = 0; i < objCol_Cobertura.Count; i++)
                                        {
                                            ObjectId id = objCol_Cobertura[i];
                                            DBObject ob = tr.GetObject(id, OpenMode.ForRead);
                                            Polyline p1 = ob as Polyline;

                                            if (p1 != null)
                                            {
                                                List<Coordinate> LtPts = new List<Coordinate>();
                                                for (int j = 0; j < p1.NumberOfVertices; j++) LtPts.Add(new Coordinate(p1.GetPoint2dAt(j).X, p1.GetPoint2dAt(j).Y));
                                                if (LtPts.Count > 1) POLIG.Add(LtPts);
                                            }

                                        }

                                        List<List<Coordinate>> LINESOK = new List<List<Coordinate>>();
                                        List<List<Coordinate>> LINESNO = new List<List<Coordinate>>();
                                        double Aok = 0;
                                        double Ano = 0;
                                        ObjectId myspace = SymbolUtilityServices.GetBlockModelSpaceId(db);
                                        BlockTableRecord btr = tr.GetObject(myspace, OpenMode.ForWrite) as BlockTableRecord;

                                        (LINESOK, LINESNO, Aok, Ano) = SYNOREL.AGE_ADHERE(PONTOS, POLIG, DMAX);

                                        // ACI 3 (green) marks adherent parts and ACI 1 (red) the
                                        // rest, on layer "0" with 0.1 as the last argument. The
                                        // table swatches use the same two colours.
                                        foreach (List<Coordinate> item in LINESOK)
                                        {
                                            CriaPolyLayCor(item, "0", Color.FromColorIndex(ColorMethod.ByAci, 3), 0.1);
                                        }
                                        foreach (List<Coordinate> item in LINESNO)
                                        {
                                            CriaPolyLayCor(item, "0", Color.FromColorIndex(ColorMethod.ByAci, 1), 0.1);
                                        }


                                        System.Windows.Forms.Cursor.Current = Cursors.Default;
                                        // The lines are committed before the table, which asks for
                                        // a point and uses its own transaction. Cancelling that
                                        // prompt keeps the lines and inserts no table.
                                        tr.Commit();

                                        // This guards the division when both totals are zero; then
                                        // no table is inserted. Example: Aok 30 and Ano 10 give 75
                                        // and 25 percent.
                                        if (Aok + Ano > 0)
                                        {
                                            double aderente = (Aok / (Aok + Ano)) * 100;
                                            double naoAderente = (Ano / (Aok + Ano)) * 100;
                                            // The order is fixed. The table reads indexes 0 and 1
                                            // as totals and 2 and 3 as percentages.
                                            List<double> LADERE = new List<double>() { Aok, Ano, aderente, naoAderente };

                                            InserirLegendaAderencia(LADERE);
                                        }

                                    }




                                }
                                catch (Autodesk.AutoCAD.Runtime.Exception ex)
                                {
                                    System.Windows.Forms.MessageBox.Show(ex.Message);
                                    tr.Abort();
                                }
                            }

                        }
                    }

                }

            }

            catch (Autodesk.AutoCAD.Runtime.Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// Builds a 5 by 4 table in model space at a picked point: title, header row, adherent row,
        /// non-adherent row, total row. LADERE must hold at least four values in the caller's
        /// order. Nothing is inserted if the point prompt is cancelled.
        /// </summary>
        public static void InserirLegendaAderencia(List<double> LADERE)
        {
            Document docCurrent = Application.DocumentManager.MdiActiveDocument;
            Database dwgDatabase = docCurrent.Database;
            Editor edCurrent = docCurrent.Editor;

            // This value is both the row height and the text height of every cell, in drawing
            // units.
            double line_yaxis = 1;

            #region PPT 
            PromptPointOptions PromptPointOptionsQuery = new PromptPointOptions(AGK_Translation_Loader.I18n.TXT("@GOFARM_string12"));
            PromptPointResult PromptPointResultQuery = edCurrent.GetPoint(PromptPointOptionsQuery);
            if (PromptPointResultQuery.Status == PromptStatus.OK)
            {
                Table table = new Table();

                table.TableStyle = dwgDatabase.Tablestyle;
                table.NumRows = 5;
                table.NumColumns = 4;
                table.SetRowHeight(line_yaxis);
                table.Color = Color.FromRgb(255, 255, 255);

                // The column widths total 55 drawing units.
                table.SetColumnWidth(0, 10);
                table.SetColumnWidth(1, 20);
                table.SetColumnWidth(2, 15);
                table.SetColumnWidth(3, 10);

                table.Position = PromptPointResultQuery.Value;

                //Header of the Table
                table.SetTextHeight(0, 0, line_yaxis);
                table.SetAlignment(0, 0, CellAlignment.MiddleCenter);
                table.SetTextString(0, 0, AGK_Translation_Loader.I18n.TXT("@ADHERE_string4"));
                //Body of the Table
                table.SetTextHeight(1, 0, line_yaxis);
                table.SetTextString(1, 0, AGK_Translation_Loader.I18n.TXT("@ADHERE_string5"));

                table.SetTextHeight(1, 0, line_yaxis);

                table.SetTextHeight(1, 1, line_yaxis);
                table.SetTextString(1, 1, AGK_Translation_Loader.I18n.TXT("@ADHERE_string6"));
                table.SetTextHeight(1, 2, line_yaxis);
                table.SetTextString(1, 2, AGK_Translation_Loader.I18n.TXT("@ADHERE_string7"));
                table.SetTextHeight(1, 3, line_yaxis);
                table.SetTextString(1, 3, "%");

                //ok
                table.SetTextHeight(2, 0, line_yaxis);
                // The green swatch matches the ACI 3 lines drawn for adherent parts.
                table.Cells[2, 0].BackgroundColor = Color.FromRgb(0, 255, 0);
                table.SetTextHeight(2, 1, line_yaxis);
                table.SetTextString(2, 1, AGK_Translation_Loader.I18n.TXT("@ADHERE_string8"));
                table.SetTextHeight(2, 2, line_yaxis);
                table.SetTextString(2, 2, LADERE[0].ToString("0.00"));
                table.SetTextHeight(2, 3, line_yaxis);
                // Percentages show one decimal and totals two.
                table.SetTextString(2, 3, LADERE[2].ToString("0.0"));
                //nok
                table.SetTextHeight(3, 0, line_yaxis);
                // The red swatch matches the ACI 1 lines drawn for the rest.
                table.Cells[3, 0].BackgroundColor = Color.FromRgb(255, 0, 0);
                table.SetTextHeight(3, 1, line_yaxis);
                table.SetTextString(3, 1, AGK_Translation_Loader.I18n.TXT("@ADHERE_string9"));
                table.SetTextHeight(3, 2, line_yaxis);
                table.SetTextString(3, 2, LADERE[1].ToString("0.00"));
                table.SetTextHeight(3, 3, line_yaxis);
                table.SetTextString(3, 3, LADERE[3].ToString("0.0"));

                // Columns 0 and 1 of the last row are merged so the total label spans the swatch
                // and name columns.
                CellRange crSamples = CellRange.Create(table, 4, 0, 4, 1);
                table.MergeCells(crSamples);
                table.SetTextHeight(4, 0, line_yaxis);
                table.SetTextString(4, 0, AGK_Translation_Loader.I18n.TXT("@ADHERE_string10"));
                table.SetTextHeight(4, 2, line_yaxis);
                table.SetTextString(4, 2, (LADERE[0] + LADERE[1]).ToString("0.00"));
                table.SetTextHeight(4, 3, line_yaxis);
                // This is fixed text, not a sum. The two rows above are rounded separately, so
                // their shown values can differ from it by 0.1.
                table.SetTextString(4, 3, "100.0");

                // The layout is generated before the table is added to model space.
                table.GenerateLayout();

                //insert table in layout
                using (Transaction myT = docCurrent.TransactionManager.StartTransaction())
                {

                    BlockTable bTable = (BlockTable)myT.GetObject(docCurrent.Database.BlockTableId, OpenMode.ForRead);
                    BlockTableRecord btRecord = (BlockTableRecord)myT.GetObject(bTable[BlockTableRecord.ModelSpace], OpenMode.ForWrite);
                    btRecord.AppendEntity(table);
                    myT.AddNewlyCreatedDBObject(table, true);
                    myT.Commit();
                }

            }
            #endregion
        }

        /// <summary>
        /// Draws, on layer "0" in ACI 2, the line AGE_MIDLIN returns for the first object of each
        /// of two selections, with 1.5 as its third argument. If either first object is not a
        /// Polyline, nothing is drawn and the transaction still commits.
        /// </summary>
        public void linha_intermediaria()
        {
            Document ACDocument = Application.DocumentManager.MdiActiveDocument;
            Editor ed = ACDocument.Editor;
            Database db = ACDocument.Database;

            TypedValue[] acTypVal = new TypedValue[1];
            acTypVal.SetValue(new TypedValue((int)DxfCode.Start, "LWPOLYLINE"), 0);
            SelectionFilter filter = new SelectionFilter(acTypVal);
            // Any entity type can be picked here; only the first object of the set is used.
            PromptSelectionResult result = ed.GetSelection();

            if (result.Status == PromptStatus.OK)
            {
                SelectionSet set = result.Value;
                TypedValue[] acTypValSelect = new TypedValue[1];
                acTypValSelect.SetValue(new TypedValue((int)DxfCode.Start, "LWPOLYLINE"), 0);
                SelectionFilter selectFilter = new SelectionFilter(acTypValSelect);

                PromptSelectionResult resultselect = ed.GetSelection();

                if (resultselect.Status == PromptStatus.OK)
                {
                    SelectionSet selects = resultselect.Value;
                    using (Transaction tr = db.TransactionManager.StartTransaction())
                    {
                        try
                        {
                            ObjectId idgeral = set.GetObjectIds()[0];
                            DBObject obj = tr.GetObject(idgeral, OpenMode.ForRead);
                            Polyline olinegeral = obj as Polyline;
                            if (olinegeral != null)
                            {
                                List<Coordinate> PONTOS = new List<Coordinate>();
                                // Vertices are read as 2D points. A closed polyline's first vertex
                                // is not repeated at the end.
                                for (int j = 0; j < olinegeral.NumberOfVertices; j++) PONTOS.Add(new Coordinate(olinegeral.GetPoint2dAt(j).X, olinegeral.GetPoint2dAt(j).Y));

                                ObjectId idsubline = selects.GetObjectIds()[0];
                                DBObject ob = tr.GetObject(idsubline, OpenMode.ForRead);
                                Polyline olinesub = ob as Polyline;
                                if (olinesub != null)
                                {
                                    List<Coordinate> PONTOS2 = new List<Coordinate>();
                                    for (int j = 0; j < olinesub.NumberOfVertices; j++) PONTOS2.Add(new Coordinate(olinesub.GetPoint2dAt(j).X, olinesub.GetPoint2dAt(j).Y));

                                    List<Coordinate> tesste = SYNOREL.AGE_MIDLIN(PONTOS, PONTOS2, 1.5);
                                    CriaPolyLayCor(tesste, "0", Color.FromColorIndex(ColorMethod.ByAci, 2), 0);
                                }
                            }
                            System.Windows.Forms.Cursor.Current = Cursors.Default;
                            tr.Commit();
                        }
                        catch (Autodesk.AutoCAD.Runtime.Exception ex)
                        {
                            System.Windows.Forms.MessageBox.Show(ex.Message);
                            tr.Abort();
                        }
                    }
                }
                //(End) select second line
            }
            //(End) select one line
        }

    }
}
