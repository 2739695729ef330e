using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using NetTopologySuite.Geometries;

namespace AGE
{
    public partial class AUTOCAD
    {
        /// <summary>
        /// VISUALIZA SOBREPOSIÇÕES
        /// </summary>
        [CommandMethod("VSO")]
        public void weltetra_sbp()
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Editor editor = doc.Editor;
            Database db = doc.Database;
            editor.WriteMessage("\nSelecione os limites permitidos: ");
            PromptSelectionOptions promptSelectionOptions = new PromptSelectionOptions();
            promptSelectionOptions.SingleOnly = false;

            // Definição dos parametros de entrada do filtro de seleção.
            TypedValue[] typedValues = new TypedValue[7];
            // Keeps only LWPOLYLINE entities whose Int16 group value is 1 or 129. The OR block
            // sits inside the AND, so both conditions must hold.
            typedValues.SetValue(new TypedValue((int)DxfCode.Operator, "<AND"), 0);
            typedValues.SetValue(new TypedValue((int)DxfCode.Start, "LWPOLYLINE"), 1);
            typedValues.SetValue(new TypedValue((int)DxfCode.Operator, "<OR"), 2);
            typedValues.SetValue(new TypedValue((int)DxfCode.Int16, 1), 3);
            typedValues.SetValue(new TypedValue((int)DxfCode.Int16, 129), 4);
            typedValues.SetValue(new TypedValue((int)DxfCode.Operator, "OR>"), 5);
            typedValues.SetValue(new TypedValue((int)DxfCode.Operator, "AND>"), 6);

            // Definição do filtro.
            SelectionFilter filter = new SelectionFilter(typedValues);
            PromptSelectionResult selectionRes = editor.GetSelection(promptSelectionOptions, filter);

            if (selectionRes.Status == PromptStatus.OK)
            {
                SelectionSet selSet = selectionRes.Value;
                Autodesk.AutoCAD.DatabaseServices.Transaction tr = db.TransactionManager.StartTransaction();
                using (tr)
                {
                    try
                    {
                        System.Windows.Forms.Cursor.Current = Cursors.Default;

                        var coordsTrecho = new List<List<List<Coordinate>>>();
                        var layersTrecho = new List<string>();
                        var cobjsTrecho = new List<List<ObjectId>>();
                        var trExcluir = new List<string>();

                        for (int id = 0; id < selSet.Count; id++)
                        {
                            var objTrecho = selSet.GetObjectIds()[id];
                            // Opened for write because the polyline may be erased below; erasures
                            // only take effect when the transaction commits.
                            var objPrim = tr.GetObject(objTrecho, OpenMode.ForWrite);
                            Polyline polTrecho = objPrim as Polyline;
                            if (polTrecho != null)
                            {
                                var Pontos = new List<Coordinate>();
                                for (int i = 0; i < polTrecho.NumberOfVertices; i++)
                                    Pontos.Add(new Coordinate(polTrecho.GetPoint2dAt(i).X, polTrecho.GetPoint2dAt(i).Y));
                                // Repeats the first vertex to close the ring for the comparison.
                                // This requires at least one vertex, because Pontos[0] throws on
                                // an empty list.
                                Pontos.Add(Pontos[0]);

                                // Boundaries are grouped by layer and compared only against others
                                // on the same layer. The first polyline seen on a layer is always
                                // kept, so selection order decides which of two overlapping copies
                                // survives.
                                if (!layersTrecho.Contains(polTrecho.Layer))
                                {
                                    coordsTrecho.Add(new List<List<Coordinate>> { Pontos });
                                    layersTrecho.Add(polTrecho.Layer);
                                    cobjsTrecho.Add(new List<ObjectId> { objTrecho });
                                }
                                else
                                {
                                    int curIdx = layersTrecho.IndexOf(polTrecho.Layer);
                                    bool testComparacao = false;
                                    // If AGE_CHECK throws, the exception is swallowed and
                                    // testComparacao keeps its previous value.
                                    foreach (List<Coordinate> ptsTrecho in coordsTrecho[curIdx])
                                    {
                                        try
                                        {
                                            testComparacao |= SYNOREL.AGE_CHECK(ptsTrecho, Pontos, 1, 0.8, true, false);
                                        }
                                        catch { }
                                    }

                                    // A boundary that is kept joins its layer's reference list, so
                                    // later polylines on that layer are also compared against it.
                                    if (!testComparacao)
                                    {
                                        coordsTrecho[curIdx].Add(Pontos);
                                        cobjsTrecho[curIdx].Add(objTrecho);
                                    }
                                    else
                                    {
                                        polTrecho.Erase();
                                        // Each affected layer is listed only once in the report,
                                        // however many boundaries were erased from it.
                                        if (!trExcluir.Contains(polTrecho.Layer))
                                            trExcluir.Add(polTrecho.Layer);
                                    }
                                }
                            }
                        }
                        // The commit happens before the report dialog, so cancelling the save
                        // dialog or failing to write the file does not bring back the erased
                        // boundaries.
                        tr.Commit();
                        if (trExcluir.Count > 0)
                        {
                            var sfd = new SaveFileDialog();
                            sfd.Title = "Gravação do relatório";
                            sfd.Filter = @"CSV Files (*.CSV)|*.CSV";
                            sfd.FilterIndex = 2;
                            sfd.RestoreDirectory = true;
                            sfd.InitialDirectory = @"c:\sampleco\agrocad\data\";
                            if (sfd.ShowDialog() == DialogResult.OK)
                            {
                                // Sorted with the default culture-aware string comparison, so the
                                // report lists layers alphabetically.
                                trExcluir.Sort();

                                using (StreamWriter outputFile = new StreamWriter(sfd.FileName))
                                {
                                    foreach (string linha in trExcluir)
                                        outputFile.WriteLine(linha);
                                    outputFile.Close();
                                    Teltano.Utils.TeltanoIO.OpenFileOrFolder(sfd.FileName, "");
                                }
                            }
                        }
                        else
                            System.Windows.Forms.MessageBox.Show("Nenhum talhão totalmente sobreposto foi identificado.");
                    }
                    catch (Autodesk.AutoCAD.Runtime.Exception ex)
                    {
                        System.Windows.Forms.MessageBox.Show(ex.Message);
                        tr.Abort();
                    }
                }
            }
        }

        [CommandMethod("TPAD")]
        public void teste_point_at_distance()
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Editor editor = doc.Editor;
            Database db = doc.Database;
            editor.WriteMessage("\nSelecione as polilinhas: ");

            // Definição dos parametros de entrada do filtro de seleção.
            TypedValue[] typedValues = new TypedValue[1];
            typedValues.SetValue(new TypedValue((int)DxfCode.Start, "LWPOLYLINE"), 0);

            // Definição do filtro.
            SelectionFilter filter = new SelectionFilter(typedValues);
            PromptSelectionResult selectionRes = editor.GetSelection();

            if (selectionRes.Status == PromptStatus.OK)
            {
                SelectionSet selSet = selectionRes.Value;

                PromptDistanceOptions pdo = new PromptDistanceOptions("\nDistância: ");
                // Used when the user presses Enter without typing a distance.
                pdo.DefaultValue = 1.5;
                pdo.UseDefaultValue = true;
                PromptDoubleResult ppr = editor.GetDistance(pdo);
                if (ppr.Status != PromptStatus.OK) return;
                double dist = ppr.Value;

                Autodesk.AutoCAD.DatabaseServices.Transaction tr = db.TransactionManager.StartTransaction();
                using (tr)
                {
                    try
                    {
                        System.Windows.Forms.Cursor.Current = Cursors.Default;

                        var coordsTrecho = new List<Coordinate>();
                        for (int id = 0; id < selSet.Count; id++)
                        {
                            var objTrecho = selSet.GetObjectIds()[id];
                            var objPrim = tr.GetObject(objTrecho, OpenMode.ForRead);
                            Polyline polTrecho = objPrim as Polyline;
                            if (polTrecho != null)
                            {
                                coordsTrecho.Clear();
                                for (int i = 0; i < polTrecho.NumberOfVertices; i++)
                                    coordsTrecho.Add(new Coordinate(polTrecho.GetPoint2dAt(i).X, polTrecho.GetPoint2dAt(i).Y));
                                // For closed polylines the first vertex is repeated so the closing
                                // segment counts in the length.
                                if (polTrecho.Closed)
                                    coordsTrecho.Add(coordsTrecho[0]);

                                Coordinate Result = SYNOREL.AGE_POINTATDIST(coordsTrecho, dist);
                                // A (0,0) result is taken to mean there is no point, so a point
                                // that really lies at the origin is not drawn either.
                                if (!Result.Equals2D(new Coordinate(0, 0)))
                                    CriaPonto(new Point3d(Result.X, Result.Y, 0));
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
        }

        [CommandMethod("TDAP")]
        public void teste_distance_at_point()
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Editor editor = doc.Editor;
            Database db = doc.Database;
            editor.WriteMessage("\nSelecione as polilinhas: ");

            // Definição dos parametros de entrada do filtro de seleção.
            TypedValue[] typedValues = new TypedValue[1];
            typedValues.SetValue(new TypedValue((int)DxfCode.Start, "LWPOLYLINE"), 0);

            // Definição do filtro.
            SelectionFilter filter = new SelectionFilter(typedValues);
            PromptSelectionResult selectionRes = editor.GetSelection();

            if (selectionRes.Status == PromptStatus.OK)
            {
                SelectionSet selSet = selectionRes.Value;
                Autodesk.AutoCAD.DatabaseServices.Transaction tr = db.TransactionManager.StartTransaction();

                using (tr)
                {
                    try
                    {
                        // The point is requested once and then measured against every selected
                        // polyline.
                        PromptPointOptions PPO = new PromptPointOptions("");
                        PPO.Message = "\nClique no Ponto: "; PPO.AllowNone = true;
                        PromptPointResult PPR = doc.Editor.GetPoint(PPO);
                        Point3d BaseP = PPR.Value;

                        System.Windows.Forms.Cursor.Current = Cursors.Default;

                        var coordsTrecho = new List<Coordinate>();
                        for (int id = 0; id < selSet.Count; id++)
                        {
                            var objTrecho = selSet.GetObjectIds()[id];
                            var objPrim = tr.GetObject(objTrecho, OpenMode.ForRead);
                            Polyline polTrecho = objPrim as Polyline;
                            if (polTrecho != null)
                            {
                                coordsTrecho.Clear();
                                for (int i = 0; i < polTrecho.NumberOfVertices; i++)
                                    coordsTrecho.Add(new Coordinate(polTrecho.GetPoint2dAt(i).X, polTrecho.GetPoint2dAt(i).Y));
                                if (polTrecho.Closed)
                                    coordsTrecho.Add(coordsTrecho[0]);

                                double Result = SYNOREL.AGE_DISTATPOINT(coordsTrecho, new Coordinate(BaseP.X, BaseP.Y));
                                // A result of exactly 0 is not shown, which covers a point at the
                                // very start of the polyline as well.
                                if (Result != 0)
                                    System.Windows.Forms.MessageBox.Show(Result.ToString("0.00"));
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
        }

        [CommandMethod("ITAB")]
        public void insere_tabela_dwg()
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Editor editor = doc.Editor;
            Database db = doc.Database;

            AUTOCAD.DESCRITIVO_TABELA infoSheet = new AUTOCAD.DESCRITIVO_TABELA();
            infoSheet.TIT_STEXTO = @"EXEMPLO DE TABELA";
            infoSheet.CAB_STEXTOS = new List<string> { "COR", "FAIXA", "TOTAL" };
            infoSheet.BDY_STEXTOS = new List<List<string>> { new List<string> { "||||||||||||||||", "< 1", "50" },
                                                             new List<string> { "||||||||||||||||", "1-2", "150" },
                                                             new List<string> { "||||||||||||||||", "2-3", "20" },
                                                             new List<string> { "||||||||||||||||", "> 3", "75" }};
            // The table width is the sum of these widths, 50 + 100 + 50 = 200.
            infoSheet.CAB_WCOLUNAS = new List<double> { 50, 100, 50 };
            infoSheet.ROD_STEXTOS = new List<string> { "", "TOTAL", "XXXXXXX" };

            // Both colour lists are passed empty.
            var IdxCores = new List<string> { };
            var RGBCores = new List<System.Drawing.Color> { };
            PromptPointOptions PPO = new PromptPointOptions("");
            PPO.Message = "\nClique no Ponto de Inserção da Tabela: "; PPO.AllowNone = true;
            PromptPointResult PPR = doc.Editor.GetPoint(PPO);
            if (PPR.Status == PromptStatus.OK)
            {
                Point3d PTINS = PPR.Value;
                MontaTabelaDWG(infoSheet, IdxCores, RGBCores, new Coordinate(PTINS.X, PTINS.Y));
            }
        }

        public void MontaTabelaDWG(AUTOCAD.DESCRITIVO_TABELA INFO, List<string> IDX_CORES, List<System.Drawing.Color> RGB_CORES, Coordinate PTINS)
        {
            try
            {
                double WTABELA = 0;
                foreach (double C in INFO.CAB_WCOLUNAS)
                    WTABELA += C;
                // For example, with title, header and footer heights of 10 each and four body rows
                // of 8, the height is 10 + 10 + 10 + 8 * 4 = 62.
                double HTABELA = INFO.TIT_HLINHA + INFO.CAB_HLINHA + INFO.ROD_HLINHA + INFO.BDY_HLINHA * INFO.BDY_STEXTOS.Count;

                // Trabalha a primeira linha
                Coordinate ptA, ptB, ptC, ptD; List<Coordinate> cPTLINE;
                ptA = PTINS;
                ptB = SYNOREL.PolarPoints(ptA, 0, WTABELA);
                // An angle of -π/2 points straight down, so the table grows downward from the
                // insertion point, with ptA and ptB as the top corners.
                ptC = SYNOREL.PolarPoints(ptA, -Math.PI / 2, HTABELA);
                ptD = SYNOREL.PolarPoints(ptB, -Math.PI / 2, HTABELA);
                // The frame runs A→B→D→C and repeats ptA to close the outline.
                cPTLINE = new List<Coordinate> { ptA, ptB, ptD, ptC, ptA };
                var COR_LINE = Autodesk.AutoCAD.Colors.Color.FromRgb(INFO.COR_LINHAS.R, INFO.COR_LINHAS.G, INFO.COR_LINHAS.B);
                CriaPolilinha(cPTLINE, COR_LINE);

                // Trabalha a segunda linha
                double HNIV = INFO.TIT_HLINHA + INFO.CAB_HLINHA;
                // This line separates the title from the header; it spans the full table width.
                ptA = SYNOREL.PolarPoints(PTINS, -Math.PI / 2, INFO.TIT_HLINHA);
                Coordinate ptE = SYNOREL.PolarPoints(ptB, -Math.PI / 2, INFO.TIT_HLINHA);
                cPTLINE = new List<Coordinate> { ptA, ptE };
                CriaPolilinha(cPTLINE, COR_LINE);

                // Trabalha as demais linhas
                for (int NI = 0; NI <= INFO.BDY_STEXTOS.Count; NI++)
                {
                    ptA = SYNOREL.PolarPoints(PTINS, -Math.PI / 2, HNIV + INFO.BDY_HLINHA * NI);
                    ptE = SYNOREL.PolarPoints(ptB, -Math.PI / 2, HNIV + INFO.BDY_HLINHA * NI);
                    cPTLINE = new List<Coordinate> { ptA, ptE };
                    CriaPolilinha(cPTLINE, COR_LINE);
                }

                // Trabalha colunas de divisão
                double WCOL = 0;
                // Column dividers start below the title so the title cell spans all columns, and
                // they run down to the bottom edge at ptC.
                Coordinate ptAA = SYNOREL.PolarPoints(PTINS, -Math.PI / 2, INFO.TIT_HLINHA);
                Coordinate ptBB = ptC;
                // There is no divider after the last column because the outer frame already closes
                // it. With widths 50, 100, 50, dividers fall at x + 50 and x + 150.
                for (int NC = 0; NC < INFO.CAB_WCOLUNAS.Count - 1; NC++)
                {
                    ptA = SYNOREL.PolarPoints(ptAA, 0, WCOL + INFO.CAB_WCOLUNAS[NC]);
                    ptB = SYNOREL.PolarPoints(ptBB, 0, WCOL + INFO.CAB_WCOLUNAS[NC]);
                    cPTLINE = new List<Coordinate> { ptA, ptB };
                    WCOL += INFO.CAB_WCOLUNAS[NC];
                    CriaPolilinha(cPTLINE, COR_LINE);
                }

                // Escreve o titulo da tabela
                double currhei = INFO.TIT_HTEXTO, currwid = WTABELA, currhhe = INFO.TIT_HLINHA; string curtext = INFO.TIT_STEXTO;
                System.Drawing.Color curcolor = INFO.TIT_CTEXTO;
                // The location is the cell centre, which matches the MiddleCenter attachment set
                // in CriaTextoCelula.
                Coordinate PTLOC = new Coordinate(PTINS.X + currwid / 2, PTINS.Y - currhhe / 2);
                CriaTextoCelula(currhei, PTLOC, currwid, currhhe, curtext, curcolor);

                // Trabalha a linha de cabeçalho
                double CT1INI = PTINS.X;
                double CT2INI = PTINS.Y - INFO.TIT_HLINHA;
                for (int NC = 0; NC < INFO.CAB_STEXTOS.Count; NC++)
                {
                    currhei = INFO.CAB_HTEXTO;
                    currwid = INFO.CAB_WCOLUNAS[NC];
                    currhhe = INFO.CAB_HLINHA;
                    curtext = INFO.CAB_STEXTOS[NC];
                    PTLOC = new Coordinate(CT1INI + currwid / 2, CT2INI - currhhe / 2);
                    curcolor = INFO.CAB_CTEXTO;
                    CriaTextoCelula(currhei, PTLOC, currwid, currhhe, curtext, curcolor);
                    CT1INI += currwid;
                }

                // Trabalha as linhas do corpo Tabela
                CT2INI -= INFO.CAB_HLINHA;
                for (int NL = 0; NL < INFO.BDY_STEXTOS.Count; NL++)
                {
                    CT1INI = PTINS.X;
                    for (int NC = 0; NC < INFO.BDY_STEXTOS[NL].Count; NC++)
                    {
                        currhei = INFO.BDY_HTEXTO;
                        // Body and footer cells take their width from CAB_WCOLUNAS by index, so no
                        // row may have more entries than there are header widths.
                        currwid = INFO.CAB_WCOLUNAS[NC];
                        currhhe = INFO.BDY_HLINHA;
                        curtext = INFO.BDY_STEXTOS[NL][NC];
                        PTLOC = new Coordinate(CT1INI + currwid / 2, CT2INI - currhhe / 2);
                        curcolor = INFO.BDY_CTEXTO;
                        CriaTextoCelula(currhei, PTLOC, currwid, currhhe, curtext, curcolor);
                        CT1INI += currwid;
                    }
                    CT2INI -= INFO.BDY_HLINHA;
                }

                // Trabalha a linha de rodape da Tabela
                CT1INI = PTINS.X;
                for (int NC = 0; NC < INFO.ROD_STEXTOS.Count; NC++)
                {
                    currhei = INFO.ROD_HTEXTO;
                    currwid = INFO.CAB_WCOLUNAS[NC];
                    currhhe = INFO.ROD_HLINHA;
                    curtext = INFO.ROD_STEXTOS[NC];
                    PTLOC = new Coordinate(CT1INI + currwid / 2, CT2INI - currhhe / 2);
                    curcolor = INFO.ROD_CTEXTO;
                    CriaTextoCelula(currhei, PTLOC, currwid, currhhe, curtext, curcolor);
                    CT1INI += currwid;
                }
            }
            catch { }
        }

        /// <summary>
        /// Adds one centred MText cell to model space and commits it immediately in a transaction
        /// of its own.
        /// </summary>
        public static void CriaTextoCelula(double THE, Coordinate LOC, double WID, double HEI, string TXT, System.Drawing.Color COR)
        {
            var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            var database = doc.Database;

            using (var tr = database.TransactionManager.StartTransaction())
            {
                // Abre o Block table forModelSpace Record
                var blockTable = tr.GetObject(database.BlockTableId, OpenMode.ForRead) as BlockTable;
                var blockTableRecord = tr.GetObject(blockTable[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;

                //Inicializa o Mtext
                using (var multiLineText = new MText())
                {
                    multiLineText.Color = Autodesk.AutoCAD.Colors.Color.FromRgb(COR.R, COR.G, COR.B);
                    multiLineText.TextHeight = THE;
                    multiLineText.Location = new Point3d(LOC.X, LOC.Y, 0);
                    multiLineText.Width = WID;
                    multiLineText.Height = HEI;
                    multiLineText.Contents = TXT;
                    multiLineText.Attachment = AttachmentPoint.MiddleCenter;

                    // Add the lext to the drawing
                    blockTableRecord.AppendEntity(multiLineText);
                    tr.AddNewlyCreatedDBObject(multiLineText, true);
                }

                // Commit the changes and dispose of the Transaction
                tr.Commit();
            }
        }

        /// <summary>
        /// GERA MANOBRAS
        /// </summary>
        [CommandMethod("GOTUR")]
        public void aeManeuvers()
        {

            // Without a valid login, the command ends with no message.
            if (!Teltano.LicenseSystem.CheckLogin())
                return;

            try
            {
                TURNS aeTURN = new TURNS();
                Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(aeTURN);

                // The choice is read from the shared SYNOREL._turnsRet after the modal dialog
                // closes. A value of 1 generates turns, 2 cuts lines, and any other value does
                // nothing.
                int RETORNO = SYNOREL._turnsRet.RETURN;
                switch (RETORNO)
                {
                    case 1:
                        {
                            // aeNewTurning draws its checking geometry on "CHECK", which must exist.
                            Cria_Layer("CHECK", System.Drawing.Color.Red);
                            aeNewTurning(SYNOREL._turnsRet.RG, SYNOREL._turnsRet.AFA, SYNOREL._turnsRet.ESPV,
                                                  SYNOREL._turnsRet.STEP, SYNOREL._turnsRet.JOIN, SYNOREL._turnsRet.DEL,
                                                  SYNOREL._turnsRet.PAT);
                            break;
                        }
                    case 2:
                        {
                            aeCutLines(SYNOREL._turnsRet.RG, SYNOREL._turnsRet.AFA, SYNOREL._turnsRet.ESPV,
                                                  SYNOREL._turnsRet.STEP, SYNOREL._turnsRet.JOIN, SYNOREL._turnsRet.DEL, SYNOREL._turnsRet.PAT);
                            break;
                        }
                }
            }
            catch (Autodesk.AutoCAD.Runtime.Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.ToString());
            }
        }
    }
}
