using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Linq;

using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Windows;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.Geometry;

using NetTopologySuite.Geometries;

using Teltano;

using Application = Autodesk.AutoCAD.ApplicationServices.Application;

namespace AGE
{
    public partial class AUTOCAD
    {
        [CommandMethod("GOMID")]
        public void aeProcessa()
        {
            if (!LicenseSystem.CheckLogin())
                return;

            Document doc = Application.DocumentManager.MdiActiveDocument;
            Editor ed = doc.Editor;
            Database db = doc.Database;

            MIDLINES dlgProcessa = new MIDLINES();
            Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(dlgProcessa);

            // The dialog leaves its result in a static field, and 1 means the user confirmed. Any
            // other value ends the command without prompting.
            int aeRet = SYNOREL._midlinesRet.RETURN;
            if (aeRet == 1)
            {
                double ldist = SYNOREL._midlinesRet.DIST;
                ed.WriteMessage(AGK_Translation_Loader.I18n.TXT("@MIDLINES_string1"));

                TypedValue[] aenewValue = new TypedValue[1];
                aenewValue.SetValue(new TypedValue((int)DxfCode.Start, "LWPOLYLINE"), 0);
                SelectionFilter aef = new SelectionFilter(aenewValue);
                PromptSelectionOptions opts = new PromptSelectionOptions();
                PromptSelectionResult aePrompt = ed.GetSelection(opts, aef);

                if (aePrompt.Status == PromptStatus.OK)
                {
                    SelectionSet aeSS = aePrompt.Value;

                    Cursor.Current = Cursors.WaitCursor;
                    Transaction Trans1 = db.TransactionManager.StartTransaction();
                    using (Trans1)
                    {
                        try
                        {
                            string layerName = "0";

                            List<List<Coordinate>> LINHAS_PROCESSAR_WGS84 = new List<List<Coordinate>>();
                            for (int ids = 0; ids < aeSS.Count; ids++)
                            {
                                ObjectId objId = aeSS.GetObjectIds()[ids];

                                DBObject obj1 = Trans1.GetObject(objId, OpenMode.ForRead);
                                Polyline pline = obj1 as Polyline;
                                if (pline != null)
                                {
                                    List<Coordinate> LINHA_PROCESSAR_WGS84 = new List<Coordinate>();
                                    for (int a = 0; a < pline.NumberOfVertices; a++)
                                        LINHA_PROCESSAR_WGS84.Add(new Coordinate(pline.GetPoint2dAt(a).X, pline.GetPoint2dAt(a).Y));

                                    // For a closed polyline, the first vertex is repeated so the
                                    // coordinate list forms a closed ring.
                                    if (pline.Closed)
                                        LINHA_PROCESSAR_WGS84.Add(LINHA_PROCESSAR_WGS84[0]);

                                    LINHAS_PROCESSAR_WGS84.Add(LINHA_PROCESSAR_WGS84);
                                }
                            }

                            // Each result item holds at least two coordinate lists, and the first
                            // two are passed on as the pair of lines to draw a mid line between.
                            // The tolerance is 1.5 times the dialog distance, so a distance of 2
                            // gives 3.
                            List<List<List<Coordinate>>> INTERSCTS_PARTS = SYNOREL.AGE_PROCESSA(LINHAS_PROCESSAR_WGS84, ldist);
                            foreach (var INTERSCT in INTERSCTS_PARTS)
                            {
                                List<Coordinate> MIDLINS = SYNOREL.AGE_MIDLIN(INTERSCT[0], INTERSCT[1], ldist * 1.5);

                                // A polyline needs at least two vertices, so shorter results are
                                // skipped.
                                if (MIDLINS.Count > 1)
                                    CriaPolyLayCor(MIDLINS, layerName, Color.FromColorIndex(ColorMethod.ByAci, 4), 0);
                            }

                            Trans1.Commit();
                        }
                        catch (Autodesk.AutoCAD.Runtime.Exception ex)
                        {
                            MessageBox.Show(ex.Message);
                            Trans1.Abort();
                        }
                    }
                }
            }
        }

        [CommandMethod("GOSOB")]
        public void aeSobrepoe()
        {
            if (!LicenseSystem.CheckLogin())
                return;

            Document doc = Application.DocumentManager.MdiActiveDocument;
            Editor ed = doc.Editor;
            Database db = doc.Database;
            SOBREP dlgProcessa = new SOBREP();

            Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(dlgProcessa);
            // Only a dialog result of 1 goes on to the selection prompt.
            int aeRet = SYNOREL._sobrepRet.RETURN;
            if (aeRet == 1)
            {
                ed.WriteMessage(AGK_Translation_Loader.I18n.TXT("@SOBREP_string1"));

                // Only lightweight polylines whose group 70 flag is exactly 1 (closed) or 129
                // (closed plus linetype generation, 1 + 128) are selectable. Open polylines, and
                // closed ones with other flag bits, are left out of the overlap test.
                TypedValue[] aenewValue = new TypedValue[5];
                aenewValue.SetValue(new TypedValue((int)DxfCode.Start, "LWPOLYLINE"), 0);
                aenewValue.SetValue(new TypedValue((int)DxfCode.Operator, "<OR"), 1);
                aenewValue.SetValue(new TypedValue((int)DxfCode.Int16, 1), 2);
                aenewValue.SetValue(new TypedValue((int)DxfCode.Int16, 129), 3);
                aenewValue.SetValue(new TypedValue((int)DxfCode.Operator, "OR>"), 4);

                SelectionFilter aef = new SelectionFilter(aenewValue);
                PromptSelectionOptions opts = new PromptSelectionOptions();
                PromptSelectionResult aePrompt = ed.GetSelection(opts, aef);

                if (aePrompt.Status == PromptStatus.OK)
                {
                    SelectionSet aeSS = aePrompt.Value;
                    Cursor.Current = Cursors.WaitCursor;
                    Transaction Trans1 = db.TransactionManager.StartTransaction();
                    using (Trans1)
                    {
                        try
                        {
                            List<List<Coordinate>> LINHAS_CERCAS_WGS84 = new List<List<Coordinate>>();
                            for (int ids = 0; ids < aeSS.Count; ids++)
                            {
                                ObjectId objId = aeSS.GetObjectIds()[ids];

                                DBObject obj1 = Trans1.GetObject(objId, OpenMode.ForRead);
                                Polyline pline = obj1 as Polyline;
                                if (pline != null)
                                {
                                    List<Coordinate> LINHA_CERCA_WGS84 = new List<Coordinate>();
                                    for (int a = 0; a < pline.NumberOfVertices; a++)
                                        LINHA_CERCA_WGS84.Add(new Coordinate(pline.GetPoint2dAt(a).X, pline.GetPoint2dAt(a).Y));

                                    // Repeating the first vertex closes the ring that the overlap
                                    // test receives.
                                    if (pline.Closed)
                                        LINHA_CERCA_WGS84.Add(LINHA_CERCA_WGS84[0]);

                                    LINHAS_CERCAS_WGS84.Add(LINHA_CERCA_WGS84);
                                }
                            }

                            List<List<Coordinate>> LINHAS_SOBRE_WGS84  = new List<List<Coordinate>>();

                            double LVALPP = 0;
                            double LVAL   = 0;

                            var RET       = SYNOREL.AGE_OVERLAP_APP(LINHAS_CERCAS_WGS84);
                            LINHAS_SOBRE_WGS84 = RET.NFEAR;
                            LVALPP        = RET.VALPP;
                            LVAL          = RET.VAL;

                            ObjectId modelSpaceId = SymbolUtilityServices.GetBlockModelSpaceId(db);
                            BlockTableRecord btr = (BlockTableRecord)Trans1.GetObject(modelSpaceId, OpenMode.ForWrite);

                            foreach (var LINHA_SOBRE in LINHAS_SOBRE_WGS84)
                            { 
                                try
                                {
                                    ObjectId plineId = CriaPolyLayCor(LINHA_SOBRE, "0", Color.FromColorIndex(ColorMethod.ByAci, 2), 0);

                                    // The boundary polyline is created first because its id
                                    // becomes the hatch's outer loop. The hatch is added to model
                                    // space and the transaction before it is made associative and
                                    // given a loop, because associativity needs a hatch that is
                                    // already in the database.
                                    using (Hatch oHatch = new Hatch())
                                    {
                                        btr.AppendEntity(oHatch);
                                        Trans1.AddNewlyCreatedDBObject(oHatch, true);
                                        oHatch.Associative = true;
                                        oHatch.Color = Color.FromColorIndex(ColorMethod.ByAci, 1);
                                        oHatch.SetHatchPattern(HatchPatternType.PreDefined, "SOLID");
                                        oHatch.AppendLoop(HatchLoopTypes.Outermost, new ObjectIdCollection() { plineId });
                                        oHatch.EvaluateHatch(true);
                                    }
                                }
                                catch
                                { 
                                }
                            }

                            // The guard keeps the percentage from dividing by zero. Both areas are
                            // divided by 10000, and the overlap is given as a percentage of the
                            // first value. For example, 250000 and 12500 give 25.00, 1.25 and
                            // 5.00.
                            if (LVALPP > 0)
                                InserirLegendaSobrepo(new List<double>() { LVALPP / 10000, LVAL / 10000, LVAL / LVALPP * 100 });

                            Trans1.Commit();
                        }
                        catch (Autodesk.AutoCAD.Runtime.Exception ex)
                        {
                            MessageBox.Show(ex.Message);
                            Trans1.Abort();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Inserts a 4 x 2 table with a title row and three label/value rows at a point the user
        /// picks. The list must hold at least three values, in the order the rows show them. If the
        /// point prompt is cancelled, no table is made.
        /// </summary>
        public static void InserirLegendaSobrepo(List<Double> LSOBREP)
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            PromptPointResult ppr = ed.GetPoint(AGK_Translation_Loader.I18n.TXT("@GOFARM_string12"));
            if (ppr.Status == PromptStatus.OK)
            {
                Table ogfTb = new Table();
                ogfTb.TableStyle = db.Tablestyle;
                ogfTb.NumRows = 4;
                ogfTb.NumColumns = 2;
                ogfTb.SetRowHeight(3);
                ogfTb.Color = Color.FromRgb(255, 255, 255);
                ogfTb.SetColumnWidth(0, 20);
                ogfTb.SetColumnWidth(1, 10);
                ogfTb.Position = ppr.Value;
                ogfTb.SetTextHeight(0, 0, 1);
                ogfTb.SetAlignment(0, 0, CellAlignment.MiddleCenter);
                ogfTb.SetTextString(0, 0, AGK_Translation_Loader.I18n.TXT("@SOBREP_string2"));
                ogfTb.SetAlignment(1, 0, CellAlignment.MiddleCenter);
                ogfTb.SetTextHeight(1, 0, 1);
                ogfTb.SetTextString(1, 0, AGK_Translation_Loader.I18n.TXT("@SOBREP_string3"));
                ogfTb.SetAlignment(1, 1, CellAlignment.MiddleCenter);
                ogfTb.SetTextHeight(1, 1, 1);
                ogfTb.SetTextString(1, 1, LSOBREP[0].ToString("0.00"));
                ogfTb.SetAlignment(2, 0, CellAlignment.MiddleCenter);
                ogfTb.SetTextHeight(2, 0, 1);
                ogfTb.SetTextString(2, 0, AGK_Translation_Loader.I18n.TXT("@SOBREP_string4"));
                ogfTb.SetAlignment(2, 1, CellAlignment.MiddleCenter);
                ogfTb.SetTextHeight(2, 1, 1);
                ogfTb.SetTextString(2, 1, LSOBREP[1].ToString("0.00"));
                ogfTb.SetAlignment(3, 0, CellAlignment.MiddleCenter);
                ogfTb.SetTextHeight(3, 0, 1);
                ogfTb.SetTextString(3, 0, AGK_Translation_Loader.I18n.TXT("@SOBREP_string5"));
                ogfTb.SetAlignment(3, 1, CellAlignment.MiddleCenter);
                ogfTb.SetTextHeight(3, 1, 1);
                ogfTb.SetTextString(3, 1, LSOBREP[2].ToString("0.00"));
                // The layout is generated before the table goes into the database, so the row and
                // column sizes set above apply.
                ogfTb.GenerateLayout();

                // When this runs inside a caller's open transaction, it becomes a nested
                // transaction. Its commit only lasts if the outer transaction also commits.
                Transaction tr = doc.TransactionManager.StartTransaction();
                using (tr)
                {
                    BlockTable acBlkTbl = (BlockTable)tr.GetObject(doc.Database.BlockTableId, OpenMode.ForRead);
                    BlockTableRecord acBlkTblRec = (BlockTableRecord)tr.GetObject(acBlkTbl[BlockTableRecord.ModelSpace], OpenMode.ForWrite);
                    acBlkTblRec.AppendEntity(ogfTb);
                    tr.AddNewlyCreatedDBObject(ogfTb, true);
                    tr.Commit();
                }
            }
        }

        [CommandMethod("GOGRI")]
        public void aeGrid()
        {
            if (!LicenseSystem.CheckLogin())
                return;

            Document doc = Application.DocumentManager.MdiActiveDocument;
            Editor ed = doc.Editor;
            Database db = doc.Database;

            MAPGRID dlgProcessa = new MAPGRID();

            Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(dlgProcessa);
            // Only a dialog result of 1 goes on to the grid prompts. The spacing and text height
            // come from the same static result.
            int aeRet = SYNOREL._mapgridRet.RETURN;
            if (aeRet == 1)
            {
                Cursor.Current = Cursors.WaitCursor;

                double dx = SYNOREL._mapgridRet.DX;
                double dy = SYNOREL._mapgridRet.DY;
                double ht = SYNOREL._mapgridRet.HT;

                Transaction Trans1 = db.TransactionManager.StartTransaction();
                using (Trans1)
                {
                    try
                    {
                        PromptPointOptions ppo = new PromptPointOptions(AGK_Translation_Loader.I18n.TXT("@MAPGRID_string1"));
                        PromptPointResult ppr = ed.GetPoint(ppo);
                        // Returning here leaves the using block without a commit, so the
                        // transaction is discarded and nothing is drawn.
                        if (ppr.Status != PromptStatus.OK)
                            return;
                        PromptCornerOptions pco = new PromptCornerOptions(AGK_Translation_Loader.I18n.TXT("@MAPGRID_string2"), ppr.Value);
                        PromptPointResult pcr = ed.GetCorner(pco);
                        if (pcr.Status != PromptStatus.OK)
                            return;

                        Point3d p0WGS84 = ppr.Value;
                        Point3d pfWGS84 = pcr.Value;

                        // A rectangle of zero width or zero height gives no grid, so the command
                        // ends without drawing.
                        if (p0WGS84.X == pfWGS84.X || p0WGS84.Y == pfWGS84.Y)
                            return;
                            
                        List<List<Coordinate>> MAPGRIDV = new List<List<Coordinate>>();
                        List<List<Coordinate>> MAPGRIDH = new List<List<Coordinate>>();
                        List<List<string>> MAPGRIDTV = new List<List<string>>();
                        List<List<string>> MAPGRIDTH = new List<List<string>>();

                        var RET = SYNOREL.AGE_GRID_COORDS(new Coordinate( p0WGS84.X, p0WGS84.Y ), new Coordinate( pfWGS84.X, pfWGS84.Y ), dx , dy, 2, 7);
                        MAPGRIDV = RET.LINGRIDV;
                        MAPGRIDH = RET.LINGRIDH;
                        MAPGRIDTV = RET.LABGRIDV;
                        MAPGRIDTH = RET.LABGRIDH;

                        // The label lists are read with the same index as the line lists, so each
                        // one must have an entry for every line. Only the first label of each
                        // entry is used.
                        for (int i = 0; i < MAPGRIDV.Count; i++)
                        {

                            CriaPlineLayer(MAPGRIDV[i], "0", 0, false, 0);
                            // The label is placed ht below the first vertex of the vertical line,
                            // turned 90 degrees and right aligned, so the text ends at that point
                            // and runs down from it. With ht = 2, it ends 2 units below the line.
                            CriaTexto(MAPGRIDTV[i][0].ToString(), ht, new Point3d(MAPGRIDV[i][0].X, MAPGRIDV[i][0].Y - ht, 0), (double)90 / 180 * (double)Math.PI, TextHorizontalMode.TextRight, TextVerticalMode.TextVerticalMid);
                        }
                        for (int i = 0; i < MAPGRIDH.Count; i++)
                        {
                            CriaPlineLayer(MAPGRIDH[i], "0", 0, false, 0);
                            // The label for a horizontal line ends ht to the left of the line's
                            // first vertex, unrotated and right aligned.
                            CriaTexto(MAPGRIDTH[i][0].ToString(), ht, new Point3d(MAPGRIDH[i][0].X - ht, MAPGRIDH[i][0].Y, 0), (double)0 / 180 * (double)Math.PI, TextHorizontalMode.TextRight, TextVerticalMode.TextVerticalMid);
                        }
                        Trans1.Commit();
                    }
                    catch (Autodesk.AutoCAD.Runtime.Exception ex)
                    {
                        MessageBox.Show(ex.Message);
                        Trans1.Abort();
                    }
                }
            }
        }

        /// <summary>
        /// Adds one text entity to model space in its own transaction. When called inside an open
        /// transaction, it is nested and only kept if the outer one commits.
        /// </summary>
        public static void CriaTexto(string TEXTO, double ALTURA, Point3d POSI, double ROTACAO, TextHorizontalMode TH, TextVerticalMode TV)
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;

            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                BlockTable bt = tr.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                BlockTableRecord btr = tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
                DBText oText = new DBText();
                // Defaults are applied first so they don't overwrite the values set after them.
                oText.SetDatabaseDefaults();
                oText.Rotation = ROTACAO;
                oText.Height = ALTURA;
                oText.TextString = TEXTO;
                oText.VerticalMode = TV;
                oText.HorizontalMode = TH;
                // With alignments other than left/baseline, the text is positioned by its
                // alignment point rather than by Position.
                oText.AlignmentPoint = POSI;
                btr.AppendEntity(oText);
                tr.AddNewlyCreatedDBObject(oText, true);
                tr.Commit();
            }
        }

        [CommandMethod("GOAMO")]
        public void aeAmostragem()
        {
            if (!LicenseSystem.CheckLogin())
                return;

            Document doc = Application.DocumentManager.MdiActiveDocument;
            Editor ed = doc.Editor;
            Database db = doc.Database;

            TypedValue[] TV = { new TypedValue((int)DxfCode.Start, "POINT") };
            SelectionFilter SF = new SelectionFilter(TV);
            PromptSelectionOptions opts = new PromptSelectionOptions();
            opts.MessageForAdding = AGK_Translation_Loader.I18n.TXT("@SYNOREL_044");
            opts.AllowDuplicates = false;
            PromptSelectionResult PSR = ed.GetSelection(opts, SF);

            if (PSR.Status == PromptStatus.OK)
            {
                PromptIntegerOptions opts2 = new PromptIntegerOptions(AGK_Translation_Loader.I18n.TXT("@SYNOREL_045"));
                opts2.AllowNegative = false;
                opts2.AllowZero = false;
                opts2.DefaultValue = 10;
                opts2.UseDefaultValue = true;
                PromptIntegerResult ress2 = ed.GetInteger(opts2);
                if (ress2.Status == PromptStatus.OK)
                {
                    int X = ress2.Value;
                    SelectionSet SS = PSR.Value;
                    Cursor.Current = Cursors.WaitCursor;
                    Transaction tr = db.TransactionManager.StartTransaction();
                    using (tr)
                    {
                        try
                        {
                            // Keeps every X-th point in selection order and erases the rest. With
                            // X = 10, the items at positions 10, 20, 30... (indices 9, 19, 29)
                            // stay. X = 1 keeps everything. The prompt rejects zero and negative
                            // values, so DivRem never divides by zero.
                            for (int i = 0; i < SS.Count; i++)
                            {
                                int z = 0;
                                int q = Math.DivRem(i + 1, X, out z);
                                if (z != 0)
                                {
                                    ObjectId objId = SS.GetObjectIds()[i];
                                    DBObject obj1 = tr.GetObject(objId, OpenMode.ForWrite);
                                    Entity ent = obj1 as Entity;
                                    if (ent != null)
                                        ent.Erase();
                                }
                            }
                            tr.Commit();
                        }
                        catch (Autodesk.AutoCAD.Runtime.Exception ex)
                        {
                            MessageBox.Show(ex.Message);
                            tr.Abort();
                        }
                    }
                    // The wait cursor is reset on success and after a caught error alike.
                    Cursor.Current = Cursors.Default;
                }
            }
        }

        [CommandMethod("GOSMA")]
        public void aeDelSmall()
        {
            if (!LicenseSystem.CheckLogin())
                return;

            Document doc = Application.DocumentManager.MdiActiveDocument;
            Editor ed = doc.Editor;
            Database db = doc.Database;

            // Only lightweight polylines are selected.
            TypedValue[] TV = { new TypedValue((int)DxfCode.Start, "LWPOLYLINE") };

            SelectionFilter SF = new SelectionFilter(TV);
            PromptSelectionOptions opts = new PromptSelectionOptions();
            opts.MessageForAdding = "Select Objects:";
            opts.AllowDuplicates = false;
            PromptSelectionResult PSR = ed.GetSelection(opts, SF);

            if (PSR.Status == PromptStatus.OK)
            {
                PromptDistanceOptions ppo = new PromptDistanceOptions(AGK_Translation_Loader.I18n.TXT("@SYNOREL_043"));
                ppo.AllowNegative = false;
                ppo.AllowZero = false;
                ppo.DefaultValue = 10;
                ppo.UseDefaultValue = true;
                PromptDoubleResult ppr = ed.GetDistance(ppo);
                if (ppr.Status != PromptStatus.OK) return;
                double ldist = ppr.Value;
                SelectionSet SS = PSR.Value;
                Cursor.Current = Cursors.WaitCursor;
                Transaction Trans1 = db.TransactionManager.StartTransaction();
                using (Trans1)
                {
                    try
                    {
                        List<ObjectId> objIds = new List<ObjectId>();
                        for (int ids = 0; ids < SS.Count; ids++)
                        {
                            ObjectId objId = SS.GetObjectIds()[ids];

                            DBObject obj1 = Trans1.GetObject(objId, OpenMode.ForWrite);
                            Polyline pline = obj1 as Polyline;
                            if (pline != null)
                            {
                                List<Coordinate> LINHA_PROCESSAR_WGS84 = new List<Coordinate>();
                                for (int a = 0; a < pline.NumberOfVertices; a++)
                                    LINHA_PROCESSAR_WGS84.Add(new Coordinate(pline.GetPoint2dAt(a).X, pline.GetPoint2dAt(a).Y));

                                // For a closed polyline, the first vertex is repeated so the
                                // closing segment counts toward the length check.
                                if (pline.Closed)
                                    LINHA_PROCESSAR_WGS84.Add(LINHA_PROCESSAR_WGS84[0]);

                                if(SYNOREL.AGE_IS_LINE_SHORT(LINHA_PROCESSAR_WGS84, ldist))
                                    objIds.Add(pline.ObjectId);
                            }
                        }
                        // Short polylines are not erased. They become the pickfirst selection, so
                        // the user can inspect them or pass them to another command.
                        ed.SetImpliedSelection(objIds.ToArray());
                        Trans1.Commit();
                    }
                    catch (Autodesk.AutoCAD.Runtime.Exception ex)
                    {
                        MessageBox.Show(ex.Message);
                        Trans1.Abort();
                    }
                }
                Cursor.Current = Cursors.Default;
            }
        }
    }
}
