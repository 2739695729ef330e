/*
 * Builds area tables in model space and automates layer and drawing chores in the active drawing.
 * The layer summary command reads every layer through ListarLayers and keeps layers whose
 * description parses as a number. It totals each kept layer's lightweight polylines and passes the
 * rows to Tabela_Resumo_Layers, which makes a legend block per layer through BlocoLegenda and
 * shows it in the first column. Tabela_Areas_Linhas builds a per-plot table from totals the caller
 * has already gathered. The other commands set up a transparency layer filter, place points at
 * fixed spacing along picked polylines, and replace wide two-vertex polylines with crosswise ones.
 * The point and crosswise commands read their distances from the LISP variables VDES and ESP, so
 * those must hold numbers first.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Drawing;

using Autodesk.AutoCAD.Runtime;

using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.LayerManager;
using Color = System.Drawing.Color;

namespace MELROVAN
{
    public partial class PARALELISMO : Form
    {
        //-----------------------------------------------------//
        //--------------  TABELA DE ÁREAS E LINHAS ------------//
        //-----------------------------------------------------//
        public static void Tabela_Areas_Linhas(List<TAB_SOMA> DADOS, double LRG)
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            // The user picks the table's insertion point; if the prompt is cancelled, nothing is
            // built or added.
            PromptPointResult result = ed.GetPoint("\nPonto de inserção da tabela: ");
            if (result.Status == PromptStatus.OK)
            {
                Table tab = new Table();
                tab.TableStyle = db.Tablestyle;
                // Rows are the title, the header, one row per plot and a final totals row; the
                // seven columns match the header below.
                tab.SetSize(DADOS.Count + 3, 7);
                tab.SetRowHeight(50);
                tab.SetColumnWidth(100);
                tab.Position = result.Value;

                tab.Cells[0, 0].TextHeight = 10;
                tab.Cells[0, 0].Alignment = CellAlignment.MiddleCenter;
                tab.Cells[0, 0].TextString = "ÁREA DE COBERTURA POR TALHÃO";
                tab.SetRowHeight(30);

                tab.Rows[1].TextHeight = 10;
                tab.Cells[1, 0].TextString = "TALHÃO";
                tab.Cells[1, 1].TextString = "QTD";
                tab.Cells[1, 2].TextString = "COMPR. (m)";
                tab.Cells[1, 3].TextString = "LARGURA (m)";
                tab.Cells[1, 4].TextString = "ÁREA (ha)";
                tab.Cells[1, 5].TextString = "CMP. MÉDIO (m)";
                tab.Cells[1, 6].TextString = "ÁREA MÉDIA (ha)";

                // TOT indices mirror the column indices, so TOT[2] sums column 2; index 0 is never
                // filled.
                List<double> TOT = new List<double>() { 0, 0, 0, 0, 0, 0, 0 };

                for (int w = 0; w < DADOS.Count; w++)
                {
                    tab.Rows[w + 2].TextHeight = 10;
                    tab.Rows[w + 2].Alignment = CellAlignment.MiddleCenter;
                    tab.Cells[w + 2, 0].TextString = DADOS[w].COD;
                    tab.Cells[w + 2, 1].TextString = DADOS[w].QTD.ToString("0");
                    TOT[1] += DADOS[w].QTD;

                    tab.Cells[w + 2, 2].TextString = DADOS[w].CMP.ToString("0.00");
                    TOT[2] += DADOS[w].CMP;

                    tab.Cells[w + 2, 3].TextString = LRG.ToString("0.00");
                    TOT[3] = LRG;

                    // Area in hectares is length times width over 10000; for example CMP 2000 m
                    // and LRG 3 m give 6000 m², shown as 0.6000 ha.
                    tab.Cells[w + 2, 4].TextString = (DADOS[w].CMP * LRG / 10000).ToString("0.0000");
                    TOT[4] += DADOS[w].CMP * LRG / 10000;

                    // Average length and average area are per unit of QTD; with CMP 2000 and QTD 4
                    // these are 500.00 m and 0.1500 ha.
                    tab.Cells[w + 2, 5].TextString = (DADOS[w].CMP / DADOS[w].QTD).ToString("0.00");
                    TOT[5] += DADOS[w].CMP / DADOS[w].QTD;

                    tab.Cells[w + 2, 6].TextString = (DADOS[w].CMP * LRG / 10000 / DADOS[w].QTD).ToString("0.0000");
                    TOT[6] += DADOS[w].CMP * LRG / 10000 / DADOS[w].QTD;
                }
                tab.Rows[DADOS.Count + 2].TextHeight = 10;
                tab.Rows[DADOS.Count + 2].Alignment = CellAlignment.MiddleCenter;
                tab.Cells[DADOS.Count + 2, 0].TextString = "";
                tab.Cells[DADOS.Count + 2, 1].TextString = TOT[1].ToString("0");
                tab.Cells[DADOS.Count + 2, 2].TextString = TOT[2].ToString("0.00");
                tab.Cells[DADOS.Count + 2, 3].TextString = "";
                tab.Cells[DADOS.Count + 2, 4].TextString = TOT[4].ToString("0.0000");
                // Totals-row averages divide the summed length and area by the summed count, so
                // they are weighted by count. Plots of 2000 m/4 and 1000 m/1 give 3000/5 = 600.00,
                // not the mean of 500 and 1000.
                tab.Cells[DADOS.Count + 2, 5].TextString = (TOT[2] / TOT[1]).ToString("0.00");
                tab.Cells[DADOS.Count + 2, 6].TextString = (TOT[4] / TOT[1]).ToString("0.0000");

                // Layout is computed while the table is still outside the database, so it is
                // appended with final sizes.
                tab.GenerateLayout();

                // The table becomes part of the drawing only once it is appended to model space
                // and registered with this transaction before the commit.
                Transaction trans = doc.TransactionManager.StartTransaction();
                using (trans)
                {

                    BlockTable bt;
                    bt = (BlockTable)trans.GetObject(doc.Database.BlockTableId, OpenMode.ForRead);
                    BlockTableRecord btr = (BlockTableRecord)trans.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite);
                    btr.AppendEntity(tab);
                    trans.AddNewlyCreatedDBObject(tab, true);
                    trans.Commit();
                }
            }
        }

        //-----------------------------------------------------//
        //------------ COMANDO k935u33147 - RESUMO LAYERS-----//
        //-----------------------------------------------------//

        [CommandMethod("k935u33147")]
        public void ResumoLayers()
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database acCurDb = doc.Database;
            Editor ed = doc.Editor;
            // Each entry holds the layer name, color, description and linetype name in that order,
            // and the indices below depend on that order.
            List<List<object>> LST = ListarLayers(acCurDb);

            List<List<object>> LST2 = new List<List<object>>();
            foreach (List<object> LCR in LST)
            {
                // The description is read as an application width. A non-numeric description
                // throws, and the bare catch skips the layer, so only layers with numeric
                // descriptions reach the table.
                try
                {
                    //VERIFICA SE O LAYER TEM LARGURA/RAIO DE APLICAÇÃO
                    double LRG = Convert.ToDouble((string)LCR[2]);

                    // Selects every lightweight polyline on this layer across the whole drawing
                    // without prompting the user.
                    TypedValue[] acTypValAr = new TypedValue[2];
                    acTypValAr.SetValue(new TypedValue((int)DxfCode.Start, "LWPOLYLINE"), 0);
                    acTypValAr.SetValue(new TypedValue((int)DxfCode.LayerName, (string)LCR[0]), 1);
                    SelectionFilter acSelFtr = new SelectionFilter(acTypValAr);
                    PromptSelectionResult acSSPrompt = ed.SelectAll(acSelFtr);

                    // A layer with no matching polylines returns a non-OK status and adds no row.
                    if (acSSPrompt.Status == PromptStatus.OK)
                    {
                        SelectionSet acSSet = acSSPrompt.Value;
                        Transaction acTrans = acCurDb.TransactionManager.StartTransaction();
                        using (acTrans)
                        {
                            try
                            {
                                double AREA = 0;
                                int QTD = 0;
                                for (int i = 0; i < acSSet.Count; i++)
                                {
                                    ObjectId ACID = acSSet.GetObjectIds()[i];
                                    Polyline PLL = acTrans.GetObject(ACID, OpenMode.ForRead) as Polyline;
                                    if (PLL != null)
                                    {
                                        // A positive width treats each polyline as a strip: 500 m
                                        // long at 6 m wide gives 0.3 ha. Otherwise the polyline's
                                        // own enclosed area is used, so 20000 m² gives 2 ha.
                                        if (LRG > 0) { AREA += PLL.Length * LRG / 10000; } else { AREA += PLL.Area / 10000; }
                                        QTD++;
                                    }
                                }
                                // Row layout read by Tabela_Resumo_Layers: color, name, area,
                                // count, description, linetype; index 4 feeds the legend style and
                                // indices 2 and 3 are unboxed as double and int.
                                LST2.Add(new List<object>() { LCR[1], LCR[0], AREA, QTD, LCR[2], LCR[3] });

                                acTrans.Commit();

                            }
                            catch (Autodesk.AutoCAD.Runtime.Exception ex)
                            {
                                MessageBox.Show(ex.Message.ToString());
                                acTrans.Abort();
                            }
                        }
                    }
                }
                catch { }
            }
            if (LST2.Count > 0)
            {
                Tabela_Resumo_Layers(LST2);
            }
            else
            {
                MessageBox.Show("Não foram encontrados layers com largura especificada na descrição.", "Não Há Layers Adequados", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        public static void Tabela_Resumo_Layers(List<List<object>> DADOS)
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            PromptPointResult result = ed.GetPoint("\nPonto de inserção da tabela: ");
            if (result.Status == PromptStatus.OK)
            {
                Table tab = new Table();
                tab.TableStyle = db.Tablestyle;
                // Rows are the title, the header and one row per layer, with four columns: legend,
                // layer, area and count.
                tab.SetSize(DADOS.Count + 2, 4);
                tab.SetRowHeight(50);
                tab.SetColumnWidth(100);
                tab.Position = result.Value;

                tab.Cells[0, 0].TextHeight = 10;
                tab.Cells[0, 0].Alignment = CellAlignment.MiddleCenter;
                tab.Cells[0, 0].TextString = "RESUMO DE ÁREAS POR LAYER";
                tab.SetRowHeight(30);

                tab.Rows[1].TextHeight = 10;
                tab.Cells[1, 0].TextString = "COR";
                tab.Cells[1, 1].TextString = "LAYER";
                tab.Cells[1, 2].TextString = "ÁREA (ha)";
                tab.Cells[1, 3].TextString = "QTD";

                for (int w = 0; w < DADOS.Count; w++)
                {
                    tab.Rows[w + 2].TextHeight = 10;
                    tab.Rows[w + 2].Alignment = CellAlignment.MiddleCenter;

                    tab.Cells[w + 2, 0].TextString = ""; //COLUNA PARA ATRIBUIR A COR DO LAYER CORRESPONDENTE

                    ObjectId BlockId = ObjectId.Null;

                    // Width layers get a thin legend line, 2 wide and 90 long; area layers get a
                    // broad 30-wide band 100 long, hinting at a filled area.
                    double ESP = 30;
                    double LRG = 100;
                    if (Convert.ToDouble((string)DADOS[w][4]) > 0) { ESP = 2; LRG = 90; }

                    string NBLOCK = "";
                    // BlocoLegenda returns true both when it creates the block and when a block of
                    // that name already exists, so either way the name is used below.
                    if (BlocoLegenda((string)DADOS[w][1], "LEG-" + (string)DADOS[w][1], ESP, LRG)) { NBLOCK = "LEG-" + (string)DADOS[w][1]; }

                    Transaction trctn = db.TransactionManager.StartTransaction();
                    using (trctn)
                    {
                        try
                        {

                            BlockTable bt = (BlockTable)trctn.GetObject(db.BlockTableId, OpenMode.ForRead);

                            // BlockId is set only when the block table holds NBLOCK; otherwise it
                            // stays null and the cell gets no block.
                            if (bt.Has(NBLOCK))
                            {
                                BlockId = bt[NBLOCK];
                                BlockTableRecord btr = trctn.GetObject(BlockId, OpenMode.ForRead) as BlockTableRecord;
                                RXClass rxc = RXObject.GetClass(typeof(AttributeDefinition));

                                foreach (ObjectId id in btr)
                                {
                                    if (id.ObjectClass.IsDerivedFrom(rxc))
                                    {
                                        break;
                                    }
                                }
                            }

                            trctn.Commit();
                        }
                        catch (Autodesk.AutoCAD.Runtime.Exception ex)
                        {
                            MessageBox.Show(ex.Message.ToString());
                            trctn.Abort();
                        }
                    }

                    if (BlockId != ObjectId.Null)
                    {
                        // The legend cell shows the block itself instead of text.
                        tab.Cells[w + 2, 0].BlockTableRecordId = BlockId;
                    }
                    // Turning auto-scale off keeps cell contents at their set size instead of
                    // scaling them to fit the cell.
                    tab.Cells[w + 2, 0].Contents[0].IsAutoScale = false;

                    // These casts need the exact boxed types stored by ResumoLayers; any other
                    // type would throw an InvalidCastException.
                    double AREA = (double)DADOS[w][2];
                    int QTD = (int)DADOS[w][3];

                    tab.Cells[w + 2, 1].TextString = (string)DADOS[w][1];
                    tab.Cells[w + 2, 1].Contents[0].IsAutoScale = false;
                    tab.Cells[w + 2, 2].TextString = AREA.ToString("0.00");
                    tab.Cells[w + 2, 2].Contents[0].IsAutoScale = false;
                    tab.Cells[w + 2, 3].TextString = QTD.ToString("0");
                    tab.Cells[w + 2, 3].Contents[0].IsAutoScale = false;

                }

                tab.GenerateLayout();

                Transaction trans = doc.TransactionManager.StartTransaction();
                using (trans)
                {

                    BlockTable bt;
                    bt = (BlockTable)trans.GetObject(doc.Database.BlockTableId, OpenMode.ForRead);
                    BlockTableRecord btr = (BlockTableRecord)trans.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite);
                    btr.AppendEntity(tab);
                    trans.AddNewlyCreatedDBObject(tab, true);
                    trans.Commit();
                }
            }
        }



        //------------------------------------------------------//
        //------------------- LEGENDA BLOCO ---------------------//
        //------------------------------------------------------//
        public static bool BlocoLegenda(string LAYER, string NOME, double ESP, double LRG)
        {
            // Works on the active document's database, the same one the table is later placed in.
            Database db = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;

            // Start a transaction
            using (Transaction acTrans = db.TransactionManager.StartTransaction())
            {
                try
                {

                    // Open the Block table for read
                    BlockTable acBlkTbl;
                    acBlkTbl = acTrans.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;

                    // Check to see if the block already exists
                    if (acBlkTbl.Has(NOME) == false)
                    {
                        // Create our new block table record...
                        using (BlockTableRecord acBlkTblRec = new BlockTableRecord())
                        {
                            // ... and set its properties
                            acBlkTblRec.Name = NOME;
                            // A zero origin centres the legend line on the point where the table
                            // places the block.
                            acBlkTblRec.Origin = new Point3d(0, 0, 0);

                            using (Polyline PL = new Polyline())
                            {
                                // Both vertices are inserted at index 0, so the second one becomes
                                // the first and the line runs from +LRG/2 to −LRG/2. Equal start
                                // and end widths of ESP make a band of uniform thickness.
                                PL.AddVertexAt(0, new Point2d(-LRG / 2, 0), 0, ESP, ESP);
                                PL.AddVertexAt(0, new Point2d(LRG / 2, 0), 0, ESP, ESP);
                                // Placing the legend polyline on the layer it stands for ties its
                                // look to that layer.
                                PL.Layer = LAYER;

                                // Add the polyline to the block
                                acBlkTblRec.AppendEntity(PL);

                                // Add the new block to the block table
                                acBlkTbl.UpgradeOpen();
                                // The block table was opened for read, so it must be upgraded to
                                // write before a record can be added.
                                acBlkTbl.Add(acBlkTblRec);
                                acTrans.AddNewlyCreatedDBObject(acBlkTblRec, true);
                            }
                        }
                    }

                    // Commit the transaction
                    acTrans.Commit();

                    // An existing block is returned as-is, so later changes to ESP or LRG do not
                    // reshape a legend that is already defined.
                    return true;
                }
                catch
                {
                    // Any exception during creation rolls back and reports false to the caller.
                    acTrans.Abort();
                    return false;
                }
            }
        }


        //------------------------------------------------------//
        //--------------- LISTAR CAMADAS (LAYERS)---------------//
        //------------------------------------------------------//
        public List<List<object>> ListarLayers(Database db)
        {
            List<List<object>> ListaDados = new List<List<object>>();
            // An open-close transaction is used only for reading here; it is disposed in the
            // finally block without a commit, which is fine since nothing is saved.
            Transaction tr = db.TransactionManager.StartOpenCloseTransaction();
            try
            {
                LayerTable lt = tr.GetObject(db.LayerTableId, OpenMode.ForRead) as LayerTable;
                foreach (ObjectId layerId in lt)
                {
                    LayerTableRecord ltr = tr.GetObject(layerId, OpenMode.ForWrite) as LayerTableRecord;

                    LinetypeTableRecord LTT = tr.GetObject(ltr.LinetypeObjectId, OpenMode.ForRead) as LinetypeTableRecord;

                    // Stores the linetype's name rather than its id, so callers need no
                    // transaction to read it.
                    ListaDados.Add(new List<object>() { ltr.Name, ltr.Color, ltr.Description, LTT.Name });
                }

            }
            finally
            {
                tr.Dispose();
            }
            return ListaDados;
        }


        //#####################################################################################################
        //--------------------------------------- CONTROLE DE LAYERS --------------------------------------
        //#####################################################################################################

        //-----------------------------------------------------------//
        //------------  CRIA FILTRO DE LAYERS SEM TRANSPARÊNCIA -----//
        //-----------------------------------------------------------//

        [CommandMethod("FILTROLAYERSAGROCAD")]
        public static void CreateLayerFilters()
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;
            try
            {

                // Works on the root's nested filters, so the filter named AGROCAD is looked for
                // only at the top level.
                LayerFilterTree lay = db.LayerFilters;
                LayerFilterCollection lfc = lay.Root.NestedFilters;
                LayerFilter newlyNested = new LayerFilter();
                bool existing = false;
                foreach (LayerFilter lf in lfc)
                {
                    if (lf.Name == "AGROCAD")
                    {
                        existing = true;
                        newlyNested = lf;
                    }
                }
                // When the filter is absent, a new one is made that matches layers whose
                // transparency is 0. The tree is written back to the database so the added filter
                // is kept.
                if (!existing)
                {
                    newlyNested.Name = "AGROCAD";
                    newlyNested.FilterExpression = "TRANSPARENCY==\"0\"";
                    lfc.Add(newlyNested);
                    db.LayerFilters = lay;
                }
                // Writing a new tree with the filter as its current one makes AGROCAD the active
                // filter, whether it was just made or already there.
                db.LayerFilters = new LayerFilterTree(lay.Root, newlyNested);
            }
            catch (Autodesk.AutoCAD.Runtime.Exception ex)
            {
                // Only AutoCAD runtime exceptions are caught and reported to the command line; any
                // other kind propagates.
                ed.WriteMessage("\nException: {0}", ex.Message);
            }
        }

        public void TrocarTransparenciaLayer(Database db)
        {
            Transaction tr = db.TransactionManager.StartOpenCloseTransaction();

            using (tr)
            {
                LayerTableRecord ltr;
                LayerTable lt = tr.GetObject(db.LayerTableId, OpenMode.ForRead) as LayerTable;
                foreach (ObjectId layerId in lt)
                {
                    ltr = (LayerTableRecord)tr.GetObject(layerId, OpenMode.ForWrite);
                }
            }
        }

        //-----------------------------------------------------//
        //------------ COMANDO k60545a - CÁLCULO COVAS---------//
        //-----------------------------------------------------//

        [CommandMethod("k60545a")]
        public static void COV()
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Editor ed = doc.Editor;
            Database acCurDb = doc.Database;

            TypedValue[] acTypValAr = new TypedValue[1];
            acTypValAr.SetValue(new TypedValue((int)DxfCode.Start, "LWPOLYLINE"), 0);
            SelectionFilter acSelFtr = new SelectionFilter(acTypValAr);
            // The user picks the polylines; picking order decides which lines start at an offset.
            acSSPrompt = ed.GetSelection(acSelFtr);

            if (acSSPrompt.Status == PromptStatus.OK)
            {
                SelectionSet acSSet = acSSPrompt.Value;
                // The picked point decides which end of the first polyline the points start from.
                PromptPointOptions PPTS = new PromptPointOptions("\nIndique o lado para iniciar: ") { AllowNone = false, AllowArbitraryInput = true };

                PromptPointResult PPR = ed.GetPoint(PPTS);

                if (PPR.Status == PromptStatus.OK)
                {
                    Point3d PCTR = PPR.Value;

                    Transaction acTrans = acCurDb.TransactionManager.StartTransaction();
                    using (acTrans)
                    {
                        try
                        {
                            // VDES is the start offset for alternate lines and ESP is the spacing
                            // between points; both come from LISP variables as text and must hold
                            // numbers.
                            double DFV = Convert.ToDouble(doc.GetLispSymbol("VDES").ToString());
                            double ESP = Convert.ToDouble(doc.GetLispSymbol("ESP").ToString());

                            // Par alternates per selected entity, so the 2nd, 4th… lines start at
                            // offset DFV and the points stagger between neighbouring lines.
                            bool Par = false;
                            for (int i = 0; i < acSSet.Count; i++)
                            {
                                ObjectId ACID = acSSet.GetObjectIds()[i];
                                Polyline PLL = acTrans.GetObject(ACID, OpenMode.ForWrite) as Polyline;
                                if (PLL != null)
                                {

                                    // If the end is nearer the reference point, the polyline is
                                    // reversed so points always start from the near end. This is
                                    // why it is opened for write, and the commit keeps the
                                    // reversal.
                                    if (PLL.EndPoint.DistanceTo(PCTR) < PLL.StartPoint.DistanceTo(PCTR))
                                    {
                                        PLL.ReverseCurve();
                                    }

                                    double DST = 0;

                                    if (Par)
                                    {
                                        DST = DFV;
                                    }

                                    // Points run from DST up to the length: length 10, ESP 3 and
                                    // DST 0 give points at 0, 3, 6 and 9; with DFV 1.5 they fall
                                    // at 1.5, 4.5 and 7.5. The loop ends only when ESP is
                                    // positive.
                                    while (DST <= PLL.Length)
                                    {
                                        CriaPonto(PLL.GetPointAtDist(DST));
                                        DST = DST + ESP;
                                    }
                                    // The start of this line becomes the reference for the next
                                    // one, so each line is oriented from the same side as the one
                                    // before.
                                    PCTR = PLL.StartPoint;

                                }

                                // The toggle happens even for entities that are not polylines, so
                                // they still count in the alternation.
                                Par = !Par;
                            }

                            acTrans.Commit();
                        }
                        catch (Autodesk.AutoCAD.Runtime.Exception ex)
                        {
                            MessageBox.Show(ex.Message.ToString());
                            acTrans.Abort();
                        }
                    }
                }
            }
            // Restores the normal cursor whether or not the command finished.
            Cursor.Current = Cursors.Default;
        }






        //-----------------------------------------------------//
        //-------------  INSERE VALVULAS PARALELISMO-----------//
        //-----------------------------------------------------//

        [CommandMethod("k1N59")]
        public static void invp()
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Editor ed = doc.Editor;
            Database acCurDb = doc.Database;

            // ESP is read before selection; it is passed along as the width of the new crosswise
            // polyline.
            double ESP = Convert.ToDouble(doc.GetLispSymbol("ESP").ToString());

            TypedValue[] acTypValAr = new TypedValue[2];
            acTypValAr.SetValue(new TypedValue((int)DxfCode.Start, "LWPOLYLINE"), 0);
            acTypValAr.SetValue(new TypedValue((int)DxfCode.LayerName, "AGROCAD PLL"), 1);
            SelectionFilter acSelFtr = new SelectionFilter(acTypValAr);
            acSSPrompt = ed.GetSelection(acSelFtr);

            if (acSSPrompt.Status == PromptStatus.OK)
            {
                SelectionSet acSSet = acSSPrompt.Value;
                Transaction acTrans = acCurDb.TransactionManager.StartTransaction();
                // The progress form shows the status text and a bar set to one step per selected
                // entity; the bar value is updated each loop.
                PARALELISMO CODPARL = new PARALELISMO();
                CODPARL.Show();
                CODPARL.txtAndamento.Text = "PROCESSANDO...";
                CODPARL.txtAndamento.Refresh();
                CODPARL.andamento.Maximum = acSSet.Count;

                using (acTrans)
                {
                    try
                    {
                        for (int i = 0; i < acSSet.Count; i++)
                        {
                            CODPARL.andamento.Value = i;

                            ObjectId ACID = acSSet.GetObjectIds()[i];
                            Polyline PLL = acTrans.GetObject(ACID, OpenMode.ForWrite) as Polyline;
                            if (PLL != null)
                            {
                                // Only straight two-vertex polylines with a nonzero constant width
                                // are converted; the rest are left untouched.
                                if (PLL.NumberOfVertices == 2 && PLL.ConstantWidth > 0)
                                {
                                    Point3d PT1 = PLL.StartPoint;
                                    Point3d PT2 = PLL.EndPoint;
                                    // For a line from (0,0) to (10,0) of width 4, ANG is 0, DST is
                                    // 4 and PTM is (5,0).
                                    double ANG = Math.Atan2(PT2.Y - PT1.Y, PT2.X - PT1.X);
                                    double DST = PLL.ConstantWidth;

                                    Point2d PTM = new Point2d((PT1.X + PT2.X) / 2, (PT1.Y + PT2.Y) / 2);

                                    Point2dCollection lst2 = new Point2dCollection();
                                    // The two points lie half the width away on either side of the
                                    // midpoint at right angles; in that example, calls for (5,2)
                                    // and (5,−2). This gives a mark across the old line that is as
                                    // long as the old line was wide.
                                    lst2.Add(PolarPoints(PTM, ANG + (Math.PI / 2), DST / 2));
                                    lst2.Add(PolarPoints(PTM, ANG - (Math.PI / 2), DST / 2));

                                    // Both helpers get the same two points and the original layer;
                                    // the second also gets the original color and the ESP width.
                                    CriaPlineLayer(lst2, PLL.Layer, false, LineWeight.LineWeight000);
                                    CriaPlineLayerCorEsp(lst2, PLL.Layer, PLL.Color, ESP);

                                    // The original wide polyline is erased once its replacement
                                    // has been made, so only the crosswise mark remains.
                                    PLL.Erase();
                                }
                            }
                        }
                        acTrans.Commit();
                        // The progress form is closed after the commit.
                        CODPARL.Close();
                    }
                    catch (Autodesk.AutoCAD.Runtime.Exception ex)
                    {
                        MessageBox.Show(ex.Message.ToString());
                        acTrans.Abort();
                    }
                }
            }
            // Resets the cursor when the command ends, including after a cancelled selection.
            Cursor.Current = Cursors.Default;
        }





    }
}
