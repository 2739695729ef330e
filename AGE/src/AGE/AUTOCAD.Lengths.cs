using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using AGK_Translation_Loader;
using Form = System.Windows.Forms.Form;
using Image = System.Drawing.Image;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;
using Document = Autodesk.AutoCAD.ApplicationServices.Document;
using Editor = Autodesk.AutoCAD.EditorInput.Editor;
using OpenMode = Autodesk.AutoCAD.DatabaseServices.OpenMode;
using Table = Autodesk.AutoCAD.DatabaseServices.Table;
using Color = Autodesk.AutoCAD.Colors.Color;
using Coordinate = NetTopologySuite.Geometries.Coordinate;
namespace AGE
{
    using static SYNOREL;

    public partial class AUTOCAD
    {
        #region GEOPROCESSAMENTO (BUFFER)
        /// <summary>
        /// Monta uma área de abrangência ao redor de feições selecionadas.
        /// </summary>
        [Autodesk.AutoCAD.Runtime.CommandMethod("GOBUF")]
        public void aeBuffer()
        {
            // VERIFICA A LICENÇA E RESTABELECE, SE FOR O CASO
            if (!Teltano.LicenseSystem.CheckLogin()) return;

            // RECUPERA A REFERÊNCIA PARA O DOCUMENTO ATUAL, PARA O EDITOR E PARA O BANCO DE DADOS
            Document acDoc = Application.DocumentManager.MdiActiveDocument;
            Editor acDocEd = acDoc.Editor;
            Autodesk.AutoCAD.DatabaseServices.Database acCurDb = acDoc.Database;

            //CHAMADA DA FORM BUFFER
            BUFFER frmBUFFER = new BUFFER();
            Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(frmBUFFER);

            // Only a RETURN of 1 from the dialog continues; any other value ends the command
            // without prompting.
            int iRETURN = _bufferRet.RETURN;
            if (iRETURN == 1)
            {
                // RECUPERA AS PROPRIEDADES DEFINIDAS NA FORM
                double MedBuffer = _bufferRet.MedBuffer;
                bool Unir = _bufferRet.Unir;

                // "Selecionar os polígonos..."
                acDocEd.WriteMessage(I18n.TXT("@BUFFER_string1"));

                // DEFINE O FILTRO DE SELEÇÃO E SELECIONA AS FEIÇÕES
                Autodesk.AutoCAD.DatabaseServices.TypedValue[] acTypValAr = new Autodesk.AutoCAD.DatabaseServices.TypedValue[4];
                // LWPOLYLINE entities surface in .NET as Polyline, which is why the checks below
                // compare against that class name rather than the DXF name.
                acTypValAr.SetValue(new Autodesk.AutoCAD.DatabaseServices.TypedValue((int)Autodesk.AutoCAD.DatabaseServices.DxfCode.Operator, "<OR"), 0);
                acTypValAr.SetValue(new Autodesk.AutoCAD.DatabaseServices.TypedValue((int)Autodesk.AutoCAD.DatabaseServices.DxfCode.Start, "POINT"), 1);
                acTypValAr.SetValue(new Autodesk.AutoCAD.DatabaseServices.TypedValue((int)Autodesk.AutoCAD.DatabaseServices.DxfCode.Start, "LWPOLYLINE"), 2);
                acTypValAr.SetValue(new Autodesk.AutoCAD.DatabaseServices.TypedValue((int)Autodesk.AutoCAD.DatabaseServices.DxfCode.Operator, "OR>"), 3);
                Autodesk.AutoCAD.EditorInput.PromptSelectionOptions acSSOPrompt = new Autodesk.AutoCAD.EditorInput.PromptSelectionOptions();
                Autodesk.AutoCAD.EditorInput.SelectionFilter acFilt = new Autodesk.AutoCAD.EditorInput.SelectionFilter(acTypValAr);
                Autodesk.AutoCAD.EditorInput.PromptSelectionResult acSSPrompt = acDocEd.GetSelection(acSSOPrompt, acFilt);

                // SE ADEQUADO...
                if (acSSPrompt.Status == Autodesk.AutoCAD.EditorInput.PromptStatus.OK)
                {
                    // RECUPERA O CONJUNTO DE SELEÇÃO...
                    Autodesk.AutoCAD.EditorInput.SelectionSet acSSet = acSSPrompt.Value;

                    System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

                    // INICIA A TRANSAÇÃO...
                    using (Autodesk.AutoCAD.DatabaseServices.Transaction acTrans = acCurDb.TransactionManager.StartTransaction())
                    {
                        // MANIPULA AS FEIÇÕES SELECIONADAS
                        try
                        {
                            List<List<Coordinate>> ListaFeicoes = new List<List<Coordinate>>();
                            for (int i = 0; i <= (acSSet.Count) - 1; i++)
                            {
                                //RECUPERA OBJETO POR OBJETO
                                Autodesk.AutoCAD.DatabaseServices.ObjectId acSSObjId = acSSet.GetObjectIds()[i];
                                Autodesk.AutoCAD.DatabaseServices.DBObject acEnt = acTrans.GetObject(acSSObjId, OpenMode.ForRead);

                                // FEIÇÃO = POINT
                                if (acEnt.GetType().ToString() == "Autodesk.AutoCAD.DatabaseServices.DBPoint")
                                {
                                    List<Coordinate> Coordinates = new List<Coordinate>();
                                    Autodesk.AutoCAD.DatabaseServices.DBPoint acPoint = acEnt as Autodesk.AutoCAD.DatabaseServices.DBPoint;
                                    if (acPoint != null)
                                    {
                                        Coordinates.Add(new Coordinate(acPoint.Position.X, acPoint.Position.Y));
                                        ListaFeicoes.Add(Coordinates);
                                    }
                                }

                                // FEIÇÃO = LWPOLYLINE
                                if (acEnt.GetType().ToString() == "Autodesk.AutoCAD.DatabaseServices.Polyline")
                                {
                                    List<Coordinate> Coordinates = new List<Coordinate>();
                                    Autodesk.AutoCAD.DatabaseServices.Polyline acPoly = acEnt as Autodesk.AutoCAD.DatabaseServices.Polyline;
                                    if (acPoly != null)
                                    {
                                        for (int j = 0; j < acPoly.NumberOfVertices; j++)
                                        {
                                            Autodesk.AutoCAD.Geometry.Point2d acPoint = acPoly.GetPoint2dAt(j);
                                            Coordinates.Add(new Coordinate(acPoint.X, acPoint.Y));
                                        }
                                        // A closed polyline gets its first vertex repeated at the
                                        // end so the coordinate list returns to its start, as a
                                        // closed ring does. Open polylines keep only their own
                                        // vertices.
                                        if (acPoly.Closed) Coordinates.Add(Coordinates[0]);
                                        ListaFeicoes.Add(Coordinates);
                                    }
                                }
                            }

                            // With no usable feature nothing is buffered, but the transaction is
                            // still committed.
                            if (ListaFeicoes.Count > 0)
                            {
                                // REALIZA O GEOPROCESSAMENTO (BUFFER)
                                var saida = AGE_BUFFER(ListaFeicoes, MedBuffer, Unir);
                                foreach (var linha in saida)
                                {
                                    // Every result line is drawn on layer "0".
                                    CriaPlineLayerLWT(linha, "0", 0, true, false, false);
                                }
                            }

                            // CONCLUI A TRANSAÇÃO
                            acTrans.Commit();
                        }
                        catch (Autodesk.AutoCAD.Runtime.Exception ex)
                        {
                            // Only AutoCAD runtime exceptions are shown and aborted here. Any
                            // other exception leaves the using block, and disposing an uncommitted
                            // transaction rolls back its changes.
                            System.Windows.Forms.MessageBox.Show(ex.Message);
                            acTrans.Abort();
                        }
                    }

                    System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                }
            }
        }
        #endregion

        #region TEMÁTICO COMPRIMENTO
        /// <summary>
        /// Classifica a feição linha selecionada, de acordo com os parâmetros e cores determinados pelo usuário.
        /// </summary>
        [Autodesk.AutoCAD.Runtime.CommandMethod("GOLEN")]
        public void aeLength()
        {
            // VERIFICA A LICENÇA E RESTABELECE, SE FOR O CASO
            if (!Teltano.LicenseSystem.CheckLogin()) return;

            // RECUPERA A REFERÊNCIA PARA O DOCUMENTO ATUAL, PARA O EDITOR E PARA O BANCO DE DADOS
            Document acDoc = Application.DocumentManager.MdiActiveDocument;
            Editor acDocEd = acDoc.Editor;
            Autodesk.AutoCAD.DatabaseServices.Database acCurDb = acDoc.Database;

            // CHAMADA DA FORM PARA ENTRADA DE DADOS
            TEMACONT frmTEMACONT = new TEMACONT();
            Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(frmTEMACONT);

            int iRETURN = _temacontRet.RETURN;
            if (iRETURN == 1)
            {
                //ENTRADA DE DADOS (FAIXAS = límites de classes [separados por virgula] e CORES = lista definida de cores RGB)
                string FAIXAS = _temacontRet.FAIXAS;
                List<List<int>> CORES = _temacontRet.CORES;

                // "Selecionar as linhas..."
                acDocEd.WriteMessage(I18n.TXT("@BUFFER_string1"));

                // DEFINE O FILTRO DE SELEÇÃO E SELECIONA AS FEIÇÕES
                Autodesk.AutoCAD.DatabaseServices.TypedValue[] acTypValAr = new Autodesk.AutoCAD.DatabaseServices.TypedValue[3];
                // An OR with a single member matches just the LWPOLYLINE entities.
                acTypValAr.SetValue(new Autodesk.AutoCAD.DatabaseServices.TypedValue((int)Autodesk.AutoCAD.DatabaseServices.DxfCode.Operator, "<OR"), 0);
                acTypValAr.SetValue(new Autodesk.AutoCAD.DatabaseServices.TypedValue((int)Autodesk.AutoCAD.DatabaseServices.DxfCode.Start, "LWPOLYLINE"), 1);
                acTypValAr.SetValue(new Autodesk.AutoCAD.DatabaseServices.TypedValue((int)Autodesk.AutoCAD.DatabaseServices.DxfCode.Operator, "OR>"), 2);
                Autodesk.AutoCAD.EditorInput.PromptSelectionOptions acSSOPrompt = new Autodesk.AutoCAD.EditorInput.PromptSelectionOptions();
                Autodesk.AutoCAD.EditorInput.SelectionFilter acFilt = new Autodesk.AutoCAD.EditorInput.SelectionFilter(acTypValAr);
                Autodesk.AutoCAD.EditorInput.PromptSelectionResult acSSPrompt = acDocEd.GetSelection(acSSOPrompt, acFilt);

                // SE ADEQUADO...
                if (acSSPrompt.Status == Autodesk.AutoCAD.EditorInput.PromptStatus.OK)
                {
                    // RECUPERA O CONJUNTO DE SELEÇÃO...
                    Autodesk.AutoCAD.EditorInput.SelectionSet acSSet = acSSPrompt.Value;

                    System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

                    // INICIA A TRANSAÇÃO...
                    using (Autodesk.AutoCAD.DatabaseServices.Transaction acTrans = acCurDb.TransactionManager.StartTransaction())
                    {
                        // MANIPULA AS FEIÇÕES SELECIONADAS
                        try
                        {
                            // Lista para acumular comprimento por classe
                            List<double> LCMPS = new List<double>();
                            // One accumulator is kept per colour, so LCMPS is indexed by the same
                            // class index as CORES.
                            foreach (List<int> i in CORES) LCMPS.Add(0);

                            for (int i = 0; i <= (acSSet.Count) - 1; i++)
                            {
                                //RECUPERA OBJETO POR OBJETO
                                Autodesk.AutoCAD.DatabaseServices.ObjectId acSSObjId = acSSet.GetObjectIds()[i];

                                //r/w
                                Autodesk.AutoCAD.DatabaseServices.DBObject acEnt = acTrans.GetObject(acSSObjId, OpenMode.ForWrite);

                                // FEIÇÃO = LWPOLYLINE
                                if (acEnt.GetType().ToString() == "Autodesk.AutoCAD.DatabaseServices.Polyline")
                                {
                                    List<Coordinate> Coordinates = new List<Coordinate>();
                                    Autodesk.AutoCAD.DatabaseServices.Polyline acPoly = acEnt as Autodesk.AutoCAD.DatabaseServices.Polyline;
                                    if (acPoly != null)
                                    {
                                        // Polyline.Length follows arc segments, so bulged segments
                                        // count with their arc length, not their chord.
                                        double MED = acPoly.Length;

                                        // Obter INDEX
                                        var resultado = identifica_indice_cor(MED, FAIXAS, CORES);
                                        List<int> cor = resultado.Item1;
                                        int index_ = resultado.Item2;

                                        if (index_ > -1)
                                        {
                                            LCMPS[index_] = LCMPS[index_] + MED;
                                            // Each colour needs at least three components, each in
                                            // 0 to 255. Convert.ToByte throws OverflowException
                                            // outside that range, and the AutoCAD-only catch below
                                            // does not handle it.
                                            acPoly.Color = Color.FromRgb(Convert.ToByte(cor[0]), Convert.ToByte(cor[1]), Convert.ToByte(cor[2]));
                                        }
                                    }
                                }
                            }

                            // GERA TABELA COM RESUMO DE COMPRIMENTOS
                            LegendaComprimentos(CORES, FAIXAS, LCMPS);

                            // CONCLUI A TRANSAÇÃO
                            acTrans.Commit();
                        }
                        catch (Autodesk.AutoCAD.Runtime.Exception ex)
                        {
                            System.Windows.Forms.MessageBox.Show(ex.Message);
                            acTrans.Abort();
                        }
                    }

                    System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                }
            }
        }
        /// <summary>
        /// Maps a length to a class. It returns the colour and index of the first limit in FAIXAS
        /// that the length does not exceed, or the index one past the last limit when the length
        /// exceeds them all. With FAIXAS "100,200", a length of 100 gives index 0, 150 gives 1 and
        /// 250 gives 2. LCORES therefore needs one more entry than there are limits, or the last
        /// lookup throws.
        /// </summary>
        public (List<int>, int) identifica_indice_cor(double MED, string FAIXAS, List<List<int>> LCORES)
        {
            List<int> cor = new List<int>();
            string[] df = FAIXAS.Split(',');
            List<double> faixas = new List<double>();
            foreach (string f in df)
            {
                try
                {
                    faixas.Add(Convert.ToDouble(f));
                }
                catch
                {

                }
            }

            int index_ = -1;

            // Limits are tested in the order written and the first match wins, so they must be in
            // ascending order. With "200,100", anything up to 100 already matches 200, so index 1
            // can never be chosen.
            for (int i = 0; i < faixas.Count; i++)
            {
                if (MED <= faixas[i])
                {
                    cor = LCORES[i];
                    index_ = i;
                    break;
                }
            }
            // An empty or wholly unparseable FAIXAS leaves no limits, so every length falls into
            // index 0.
            if (index_ == -1)
            {
                index_ = faixas.Count;
                cor = LCORES[index_];
            }

            return (cor, index_);
        }
        /// <summary>
        /// Builds and places a three-column summary table with a colour swatch, the class range and
        /// the summed length for each class, plus a total row at the bottom. LCORES and LCMPS are
        /// read by class index and must each hold at least as many entries as there are classes.
        /// </summary>
        public static void LegendaComprimentos(List<List<int>> LCORES, string FAIXAS, List<double> LCMPS)
        {
            // Recuperar Faixas
            string[] df = FAIXAS.Split(',');
            List<double> faixas = new List<double>();
            foreach (string f in df)
            {
                try
                {
                    faixas.Add(Convert.ToDouble(f));
                }
                catch
                {

                }
            }
            // N limits give N+1 labels. "100,200" yields "<= 100.00", "100.00 - 200.00" and ">
            // 200.00", matching the indices produced by identifica_indice_cor. With no limits the
            // list is empty and the table gets no class rows.
            List<string> classes = new List<string>();
            for (int j = 0; j < faixas.Count; j++)
            {
                if (j == 0) classes.Add("<= " + faixas[j].ToString("0.00"));
                if (j >= 0 && j < faixas.Count - 1) classes.Add(faixas[j].ToString("0.00") + " - " + faixas[(j + 1)].ToString("0.00"));
                if (j == faixas.Count - 1) classes.Add("> " + faixas[j].ToString("0.00"));
            }

            // Get the current document and database, and start a transaction
            Document acDoc = Application.DocumentManager.MdiActiveDocument;
            Autodesk.AutoCAD.DatabaseServices.Database acCurDb = acDoc.Database;
            Editor acEd = acDoc.Editor;

            //LOCAL PARA INSERIR A TABELA
            Autodesk.AutoCAD.EditorInput.PromptPointResult promptLocal = acEd.GetPoint(I18n.TXT("@GOFARM_string12"));
            // Any status other than OK returns without creating the table.
            if (promptLocal.Status == Autodesk.AutoCAD.EditorInput.PromptStatus.OK)
            {
                // CRIAÇÃO DE TABELAS NO AUTOCAD...

                // CRIAÇÃO
                Table Tabela = new Table();
                Tabela.TableStyle = acCurDb.Tablestyle;
                // Row 0 holds the title, row 1 the headers, rows 2 onward one class each, and the
                // final row the total. With one colour per class that is classes.Count + 3 rows,
                // and the total row at classes.Count + 2 is the last one.
                Tabela.NumRows = LCORES.Count + 3;
                Tabela.NumColumns = 3;
                Tabela.SetRowHeight(3);
                Tabela.Color = Color.FromRgb(255, 255, 255);
                Tabela.SetColumnWidth(0, 15);
                Tabela.SetColumnWidth(1, 15);
                Tabela.SetColumnWidth(2, 15);
                Tabela.Position = promptLocal.Value;

                // TEXTO
                Tabela.SetTextHeight(0, 0, 1);
                Tabela.SetAlignment(0, 0, Autodesk.AutoCAD.DatabaseServices.CellAlignment.MiddleCenter);
                Tabela.SetTextString(0, 0, I18n.TXT("@TEMACONT_string4"));
                Tabela.SetAlignment(1, 0, Autodesk.AutoCAD.DatabaseServices.CellAlignment.MiddleCenter);
                Tabela.SetTextHeight(1, 0, 1);
                Tabela.SetTextString(1, 0, I18n.TXT("@TEMACONT_string5"));
                Tabela.SetAlignment(1, 1, Autodesk.AutoCAD.DatabaseServices.CellAlignment.MiddleCenter);
                Tabela.SetTextHeight(1, 1, 1);
                Tabela.SetTextString(1, 1, I18n.TXT("@TEMACONT_string6"));
                Tabela.SetAlignment(1, 2, Autodesk.AutoCAD.DatabaseServices.CellAlignment.MiddleCenter);
                Tabela.SetTextHeight(1, 2, 1);
                Tabela.SetTextString(1, 2, I18n.TXT("@TEMACONT_string7"));

                double total_comprimentos = 0;
                // Class rows start at row 2, below the title and header rows; LCORES[i] and
                // LCMPS[i] must exist for every label.
                for (int i = 0; i < classes.Count; i++)
                {
                    Tabela.SetAlignment(i + 2, 0, Autodesk.AutoCAD.DatabaseServices.CellAlignment.MiddleCenter);
                    Tabela.SetTextHeight(i + 2, 0, 1);
                    Tabela.SetTextString(i + 2, 0, "   ");
                    Tabela.Cells[i + 2, 0].BackgroundColor = Color.FromRgb(Convert.ToByte(LCORES[i][0]), Convert.ToByte(LCORES[i][1]), Convert.ToByte(LCORES[i][2]));
                    Tabela.SetAlignment(i + 2, 1, Autodesk.AutoCAD.DatabaseServices.CellAlignment.MiddleCenter);
                    Tabela.SetTextHeight(i + 2, 1, 1);
                    Tabela.SetTextString(i + 2, 1, classes[i]);
                    Tabela.SetAlignment(i + 2, 2, Autodesk.AutoCAD.DatabaseServices.CellAlignment.MiddleCenter);
                    Tabela.SetTextHeight(i + 2, 2, 1);
                    Tabela.SetTextString(i + 2, 2, LCMPS[i].ToString("0.00"));
                    total_comprimentos = total_comprimentos + LCMPS[i];
                }

                // Columns 0 and 1 of the total row are merged to carry the label, which leaves
                // column 2 for the sum.
                Autodesk.AutoCAD.DatabaseServices.CellRange range = Autodesk.AutoCAD.DatabaseServices.CellRange.Create(Tabela, classes.Count + 2, 0, classes.Count + 2, 1);
                Tabela.MergeCells(range);
                Tabela.SetAlignment(classes.Count + 2, 0, Autodesk.AutoCAD.DatabaseServices.CellAlignment.MiddleCenter);
                Tabela.SetTextHeight(classes.Count + 2, 0, 1);
                Tabela.SetTextString(classes.Count + 2, 0, I18n.TXT("@TEMACONT_string8"));
                Tabela.SetTextString(classes.Count + 2, 2, total_comprimentos.ToString("0.00"));
                Tabela.SetTextHeight(classes.Count + 2, 2, 1);

                // Layout is generated after all cell text is set so that row and column sizes
                // reflect the content.
                Tabela.GenerateLayout();

                // CONCLUSÃO DA CRIAÇÃO DE TABELA NO AUTOCAD.

                // INICIA A TRANSAÇÃO PARA COLOCAR A TABELA NO DESENHO.
                using (Autodesk.AutoCAD.DatabaseServices.Transaction acTrans = acDoc.TransactionManager.StartTransaction())
                {
                    // ABRE A TABELA DE BLOCOS PARA GRAVAÇÃO
                    Autodesk.AutoCAD.DatabaseServices.BlockTable acBlkTbl;
                    acBlkTbl = acTrans.GetObject(acDoc.Database.BlockTableId, OpenMode.ForRead) as Autodesk.AutoCAD.DatabaseServices.BlockTable;

                    // ABRE O BLOCO MODELSPACE PARA GRAVAÇÃO
                    Autodesk.AutoCAD.DatabaseServices.BlockTableRecord acBlkTblRec;
                    // Model space is opened for write because the table is appended to it and then
                    // registered with the transaction as a new object.
                    acBlkTblRec = acTrans.GetObject(acBlkTbl[Autodesk.AutoCAD.DatabaseServices.BlockTableRecord.ModelSpace], OpenMode.ForWrite) as Autodesk.AutoCAD.DatabaseServices.BlockTableRecord;

                    // ANEXA A NOVA TABELA AO ESPAÇO DO MODELO
                    acBlkTblRec.AppendEntity(Tabela);

                    // INFORMA À TRANSAÇÃO SOBRE A NOVA TABELA
                    acTrans.AddNewlyCreatedDBObject(Tabela, true);

                    // CONCLUI...
                    acTrans.Commit();
                }
            }
        }
        #endregion

        #region COMPRIMENTOS EM LINKAGENS DE DECLIVIDADE
        /// <summary>
        /// Gera etiquetas indicando o comprimento de linkagens selecionadas.
        /// </summary>
        [Autodesk.AutoCAD.Runtime.CommandMethod("GOLLB")]
        public void aeLabelLength()
        {
            // VERIFICA A LICENÇA E RESTABELECE, SE FOR O CASO
            if (!Teltano.LicenseSystem.CheckLogin()) return;

            // RECUPERA A REFERÊNCIA PARA O DOCUMENTO ATUAL, PARA O EDITOR E PARA O BANCO DE DADOS
            Document acDoc = Application.DocumentManager.MdiActiveDocument;
            Editor acDocEd = acDoc.Editor;
            Autodesk.AutoCAD.DatabaseServices.Database acCurDb = acDoc.Database;

            //VALIDAÇÃO DO VALOR DA ALTURA DA FONTE (STRING)
            string ALTURA_STR = SYNOREL.AGE_PROMPT("N", "AlURA DO TEXTO", "Informe a altura do texto", 2, 0.1, 100, 0.6, false);

            // An empty string from AGE_PROMPT ends the command before any selection is made.
            if (ALTURA_STR != "")
            {
                // Selecionar as linhas...
                acDocEd.WriteMessage(I18n.TXT("@SYNOREL_037"));

                // DEFINE O FILTRO DE SELEÇÃO E SELECIONA AS FEIÇÕES
                Autodesk.AutoCAD.DatabaseServices.TypedValue[] acTypValAr = new Autodesk.AutoCAD.DatabaseServices.TypedValue[7];
                // The filter keeps only LWPOLYLINE entities whose polyline flag is exactly 0 or
                // 128, that is, open polylines with or without linetype generation. Closed
                // polylines (flag bit 1 set) are never selected.
                acTypValAr.SetValue(new Autodesk.AutoCAD.DatabaseServices.TypedValue((int)Autodesk.AutoCAD.DatabaseServices.DxfCode.Operator, "<AND"), 0);
                acTypValAr.SetValue(new Autodesk.AutoCAD.DatabaseServices.TypedValue((int)Autodesk.AutoCAD.DatabaseServices.DxfCode.Start, "LWPOLYLINE"), 1);
                acTypValAr.SetValue(new Autodesk.AutoCAD.DatabaseServices.TypedValue((int)Autodesk.AutoCAD.DatabaseServices.DxfCode.Operator, "<OR"), 2);
                acTypValAr.SetValue(new Autodesk.AutoCAD.DatabaseServices.TypedValue((int)Autodesk.AutoCAD.DatabaseServices.DxfCode.PolylineFlag, 128), 3);
                acTypValAr.SetValue(new Autodesk.AutoCAD.DatabaseServices.TypedValue((int)Autodesk.AutoCAD.DatabaseServices.DxfCode.PolylineFlag, 0), 4);
                acTypValAr.SetValue(new Autodesk.AutoCAD.DatabaseServices.TypedValue((int)Autodesk.AutoCAD.DatabaseServices.DxfCode.Operator, "OR>"), 5);
                acTypValAr.SetValue(new Autodesk.AutoCAD.DatabaseServices.TypedValue((int)Autodesk.AutoCAD.DatabaseServices.DxfCode.Operator, "AND>"), 6);
                Autodesk.AutoCAD.EditorInput.SelectionFilter acFilt = new Autodesk.AutoCAD.EditorInput.SelectionFilter(acTypValAr);
                Autodesk.AutoCAD.EditorInput.PromptSelectionResult acSSPrompt = acDocEd.GetSelection(acFilt);

                //LOOP DE SELEÇÃO PARA A LEGENDA
                while (acSSPrompt.Status == Autodesk.AutoCAD.EditorInput.PromptStatus.OK)
                {
                    // PARAMETRIZAÇÃO DE VALOR DA ALTURA DO TEXTO A SER INSERIDO
                    double ALTURA = Convert.ToDouble(ALTURA_STR);

                    // RECUPERA O CONJUNTO DE SELEÇÃO...
                    Autodesk.AutoCAD.EditorInput.SelectionSet acSSet = acSSPrompt.Value;

                    // Recupera o PONTO
                    Autodesk.AutoCAD.EditorInput.PromptPointResult promptLocalResult = acDocEd.GetPoint(I18n.TXT("@SYNOREL_047"));

                    // SE ADEQUADO...
                    if (promptLocalResult.Status == Autodesk.AutoCAD.EditorInput.PromptStatus.OK)
                    {
                        // RECUPERA LOCAL
                        Autodesk.AutoCAD.Geometry.Point3d LOCAL = promptLocalResult.Value;

                        System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

                        // INICIA A TRANSAÇÃO...
                        using (Autodesk.AutoCAD.DatabaseServices.Transaction acTrans = acCurDb.TransactionManager.StartTransaction())
                        {
                            // MANIPULA AS FEIÇÕES SELECIONADAS
                            try
                            {
                                for (int i = 0; i <= (acSSet.Count) - 1; i++)
                                {
                                    //RECUPERA OBJETO POR OBJETO
                                    Autodesk.AutoCAD.DatabaseServices.ObjectId acSSObjId = acSSet.GetObjectIds()[i];
                                    Autodesk.AutoCAD.DatabaseServices.DBObject acEnt = acTrans.GetObject(acSSObjId, OpenMode.ForWrite);

                                    Autodesk.AutoCAD.DatabaseServices.Polyline acPoly = acEnt as Autodesk.AutoCAD.DatabaseServices.Polyline;
                                    if (acPoly != null)
                                    {
                                        //PEGA O LAYER
                                        string LAYER = acPoly.Layer;

                                        // CRIA LIST DE COORDINATES
                                        List<Coordinate> Pts = new List<Coordinate>();
                                        for (int j = 0; j < acPoly.NumberOfVertices; j++) Pts.Add(new Coordinate(acPoly.GetPoint2dAt(j).X, acPoly.GetPoint2dAt(j).Y));

                                        // At least two vertices are needed to measure and label a
                                        // length, so single-vertex polylines are passed over.
                                        if (Pts.Count > 1)
                                        {
                                            //NOVA ROTINA
                                            var ptoReferencia = new Coordinate(LOCAL.X, LOCAL.Y);
                                            // Every polyline in one selection is labelled from the
                                            // same picked reference point.
                                            var resultado = SYNOREL.AGE_LABEL_LENGTH(Pts, ptoReferencia, ALTURA);

                                            //PONTO DE INSERÇÃO
                                            Coordinate PontoInsercao = resultado.Item1;

                                            //ANGULO
                                            double ANGLE = resultado.Item2;

                                            //COMPRIMENTO
                                            double COMPRIMENTO = resultado.Item3;

                                            // INSERE O TEXTO
                                            CriaTexto(COMPRIMENTO.ToString("0.00"), ALTURA, new Autodesk.AutoCAD.Geometry.Point3d(PontoInsercao.X, PontoInsercao.Y, 0), ANGLE,
                                                    Autodesk.AutoCAD.DatabaseServices.TextHorizontalMode.TextMid, Autodesk.AutoCAD.DatabaseServices.TextVerticalMode.TextVerticalMid);
                                        }
                                    }
                                }
                                // CONCLUI A TRANSAÇÃO
                                acTrans.Commit();
                            }
                            catch (Autodesk.AutoCAD.Runtime.Exception ex)
                            {
                                System.Windows.Forms.MessageBox.Show(ex.Message);
                                acTrans.Abort();
                            }
                        }
                    }

                    // "Selecionar as linhas..."
                    acDocEd.WriteMessage(I18n.TXT("@SYNOREL_037"));

                    // NOVA SELEÇÃO (para o LOOP continue...
                    acSSPrompt = acDocEd.GetSelection(acFilt);
                }

                // The wait cursor is restored only after the whole selection loop has ended.
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
            }
        }
        #endregion

        #region PARALELISMO DE LINHAS
        /// <summary>
        /// Gera feições OFFSET ao redor de linhas selecionadas.
        /// </summary>
        [Autodesk.AutoCAD.Runtime.CommandMethod("GOPLL")]
        public void aeParallelism()
        {
            // VERIFICA A LICENÇA E RESTABELECE, SE FOR O CASO
            if (!Teltano.LicenseSystem.CheckLogin()) return;

            // CHAMADA DA FORM
            PARALLELISM frmPARALLELISM = new PARALLELISM();
            Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(frmPARALLELISM);

            int iRETURN = _parallelismRet.RETURN;
            if (iRETURN == 1)
            {
                // RECUPERA A REFERÊNCIA PARA O DOCUMENTO ATUAL, PARA O EDITOR E PARA O BANCO DE DADOS
                Document acDoc = Application.DocumentManager.MdiActiveDocument;
                Editor acDocEd = acDoc.Editor;
                Autodesk.AutoCAD.DatabaseServices.Database acCurDb = acDoc.Database;

                // Selecionar as linhas...
                acDocEd.WriteMessage(I18n.TXT("@SYNOREL_037"));

                // DEFINE O FILTRO DE SELEÇÃO E SELECIONA AS FEIÇÕES
                Autodesk.AutoCAD.DatabaseServices.TypedValue[] acTypValAr = new Autodesk.AutoCAD.DatabaseServices.TypedValue[3];
                acTypValAr.SetValue(new Autodesk.AutoCAD.DatabaseServices.TypedValue((int)Autodesk.AutoCAD.DatabaseServices.DxfCode.Operator, "<AND"), 0);
                acTypValAr.SetValue(new Autodesk.AutoCAD.DatabaseServices.TypedValue((int)Autodesk.AutoCAD.DatabaseServices.DxfCode.Start, "LWPOLYLINE"), 1);
                acTypValAr.SetValue(new Autodesk.AutoCAD.DatabaseServices.TypedValue((int)Autodesk.AutoCAD.DatabaseServices.DxfCode.Operator, "AND>"), 2);
                Autodesk.AutoCAD.EditorInput.PromptSelectionOptions acSSOPrompt = new Autodesk.AutoCAD.EditorInput.PromptSelectionOptions();
                Autodesk.AutoCAD.EditorInput.SelectionFilter acFilt = new Autodesk.AutoCAD.EditorInput.SelectionFilter(acTypValAr);
                Autodesk.AutoCAD.EditorInput.PromptSelectionResult acSSPrompt = acDocEd.GetSelection(acSSOPrompt, acFilt);

                // SE ADEQUADO...
                if (acSSPrompt.Status == Autodesk.AutoCAD.EditorInput.PromptStatus.OK)
                {
                    // RECUPERA O CONJUNTO DE SELEÇÃO...
                    Autodesk.AutoCAD.EditorInput.SelectionSet acSSet = acSSPrompt.Value;

                    System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

                    // INICIA A TRANSAÇÃO...
                    using (Autodesk.AutoCAD.DatabaseServices.Transaction acTrans = acCurDb.TransactionManager.StartTransaction())
                    {
                        // MANIPULA AS FEIÇÕES SELECIONADAS
                        try
                        {
                            // LISTA DE FEIÇÕES
                            List<List<Coordinate>> ListaFeicoes = new List<List<Coordinate>>();
                            for (int i = 0; i <= (acSSet.Count) - 1; i++)
                            {
                                //RECUPERA OBJETO POR OBJETO
                                Autodesk.AutoCAD.DatabaseServices.ObjectId acSSObjId = acSSet.GetObjectIds()[i];
                                Autodesk.AutoCAD.DatabaseServices.DBObject acEnt = acTrans.GetObject(acSSObjId, OpenMode.ForWrite);

                                // FEIÇÃO = LWPOLYLINE
                                Autodesk.AutoCAD.DatabaseServices.Polyline acPoly = acEnt as Autodesk.AutoCAD.DatabaseServices.Polyline;
                                if (acPoly != null)
                                {
                                    List<Coordinate> Coordinates = new List<Coordinate>();
                                    for (int j = 0; j < acPoly.NumberOfVertices; j++)
                                    {
                                        Autodesk.AutoCAD.Geometry.Point2d acPoint = acPoly.GetPoint2dAt(j);
                                        Coordinates.Add(new Coordinate(acPoint.X, acPoint.Y));
                                    }
                                    // Closed polylines repeat the first vertex at the end so the
                                    // closing side is part of the coordinate list.
                                    if (acPoly.Closed) Coordinates.Add(Coordinates[0]);

                                    // Features with fewer than two coordinates are left out of the
                                    // offset input.
                                    if (Coordinates.Count > 1)
                                    {
                                        //COLOCA NA LISTA DAS FEIÇÕES
                                        ListaFeicoes.Add(Coordinates);
                                    }
                                }
                            }
                            // O METODO RETORNA A LISTA, MAS TAMBÉM O RAIO MINIMO E O RAIO MAXIMO DO OFFSET
                            var resultado = SYNOREL.AGE_PARALLELISM(ListaFeicoes, _parallelismRet.MIN, _parallelismRet.MAX);

                            List<List<Coordinate>> NovasFeicoes = resultado.Item1;

                            // INSERE AS FEIÇÕES NO AUTOCAD
                            foreach (List<Coordinate> i in NovasFeicoes)
                            {
                                // INSERE A POLYLINE
                                CriaPolyLayCor(i, "0", Color.FromColorIndex(Autodesk.AutoCAD.Colors.ColorMethod.ByAci, 1), _parallelismRet.MIN / 2);
                            }
                            // CONCLUI A TRANSAÇÃO
                            acTrans.Commit();
                        }
                        catch (Autodesk.AutoCAD.Runtime.Exception ex)
                        {
                            System.Windows.Forms.MessageBox.Show(ex.Message);
                            acTrans.Abort();
                        }
                    }

                    System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                }
            }
        }
        #endregion

        #region RODADOS
        /// <summary>
        /// Cria rodados ao redor de um pivô.
        /// </summary>
        [Autodesk.AutoCAD.Runtime.CommandMethod("GORDD")]
        public void aeRodados()
        {
            // VERIFICA A LICENÇA E RESTABELECE, SE FOR O CASO
            if (!Teltano.LicenseSystem.CheckLogin()) return;

            // RECUPERA A REFERÊNCIA PARA O DOCUMENTO ATUAL, PARA O EDITOR E PARA O BANCO DE DADOS
            Document acDoc = Application.DocumentManager.MdiActiveDocument;
            Autodesk.AutoCAD.DatabaseServices.Database acCurDb = acDoc.Database;
            Editor acDocEd = acDoc.Editor;

            // CHAMADA DA FORM
            PIVOT frmPIVOT = new PIVOT();
            Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(frmPIVOT);

            int iRETURN = _pivotRet.RETURN;
            if (iRETURN == 1)
            {
                // Recupera o PONTO
                Autodesk.AutoCAD.EditorInput.PromptPointResult promptLocalResult = acDocEd.GetPoint("\nPonto central do pivô: ");
                string RODADOS = _pivotRet.RODADOS;

                //VALIDAÇÃO DOS RODADOS
                List<double> Rodados = new List<double>();
                // Each comma-separated value is trimmed and parsed, and entries that fail are
                // dropped silently. An empty result draws nothing. Because of the comma split, a
                // decimal value cannot use a comma separator.
                string[] AR = RODADOS.Split(',');
                foreach (string ST in AR)
                {
                    try
                    {
                        double VAL = Convert.ToDouble(ST.Trim());
                        Rodados.Add(VAL);
                    }
                    catch
                    {

                    }
                }

                // SE ADEQUADO...
                if (promptLocalResult.Status == Autodesk.AutoCAD.EditorInput.PromptStatus.OK)
                {
                    // RECUPERA LOCAL
                    Autodesk.AutoCAD.Geometry.Point3d LOCAL = promptLocalResult.Value;

                    // Each parsed value draws one ring around the picked centre, in the order
                    // given; a repeated value draws the same ring twice.
                    foreach (double RODADO in Rodados)
                    {
                        List<Coordinate> PTS = SYNOREL.AGE_CIRCLE(new Coordinate(LOCAL.X, LOCAL.Y), RODADO, 5);
                        // A result with fewer than two points draws nothing.
                        if (PTS.Count > 1) CriaPlineLayerLWT(PTS, "0", 0, true, false, false);
                    }
                }
            }
        }
        #endregion
    }
}
