/*
 * Turns a polygon shapefile into drawing outlines grouped by farm, writes each farm's outlines to
 * its own drawing file, labels selected outlines with an area text, and redraws outlines with
 * evenly spaced vertices. The import command reads every feature and splits its coordinate list
 * into closed rings. It makes a layer named after the joined farm, block and plot codes, draws
 * each ring on it, and collects the new object ids per farm code. Each id group then goes to
 * GRAVA_WBLOCK, which copies the group into a new drawing, saves it and erases the group from the
 * current drawing. The spacing command works on a user selection and carries three kinds of string
 * extended data from each old outline to its replacement.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using static AGK_Translation_Loader.I18n;
using AsPolygon = Autodesk.AutoCAD.DatabaseServices.Polyline;

namespace MELROVAN
{
    public partial class PARALELISMO : System.Windows.Forms.Form
    {
        /// <summary>
        /// Import command: asks for a type code, a shapefile and an output folder. It shows this
        /// form as a progress window twice, first while drawing outlines and then while saving one
        /// drawing per farm. Any exception anywhere in the command lands in the final catch, which
        /// shows a bare message box; outlines drawn before the failure stay in the drawing.
        /// </summary>
        [CommandMethod("k1053497")]
        public static void XSMART()
        {
            try
            {
                Autodesk.AutoCAD.ApplicationServices.Document d;
                d = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
                Autodesk.AutoCAD.EditorInput.Editor ed = d.Editor;
                Autodesk.AutoCAD.DatabaseServices.Database db = d.Database;
                // The COM application object is taken as dynamic so ZoomExtents can be called
                // late-bound after drawing.
                dynamic AcadApp1 = Autodesk.AutoCAD.ApplicationServices.Application.AcadApplication;
                Autodesk.AutoCAD.EditorInput.PromptStringOptions pStr = new Autodesk.AutoCAD.EditorInput.PromptStringOptions("\nTipo: ");
                pStr.AllowSpaces = false;
                // Only the exact answer "S" selects zero-padded codes; any other answer, including
                // an empty one, uses unpadded codes.
                string TIPOUS = d.Editor.GetString(pStr).StringResult;

                // The dialog opens in a fixed start folder and lists only .shp files; cancelling
                // ends the command with nothing drawn.
                using (OpenFileDialog dialog = new OpenFileDialog())
                {
                dialog.InitialDirectory = @"D:\EXEMPLOS\CLIENTE\GERAL";
                dialog.Filter = "Arquivos SHP (*.shp)|*.shp";
                dialog.Title = "Escolha o arquivo SHP do mosáico";
                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // chave and objectsId are parallel lists: the farm code at index n in chave
                    // owns the id collection at index n in objectsId, so both must always be added
                    // to together.
                    List<string> chave = new List<string>();
                    List<ObjectIdCollection> objectsId = new List<ObjectIdCollection>();
                    DotSpatial.Data.IFeatureSet fs;
                    fs = DotSpatial.Data.FeatureSet.Open(dialog.FileName);

                    // Features are reprojected to geographic WGS 1984 before drawing, so outline
                    // coordinates become longitude and latitude degrees rather than the
                    // shapefile's own units.
                    DotSpatial.Projections.ProjectionInfo pDest = DotSpatial.Projections.KnownCoordinateSystems.Geographic.World.WGS1984;
                    fs.Reproject(pDest);

                    int TotalGruposMosaico = fs.Features.Count();
                    PARALELISMO PARALELISMO = new PARALELISMO();
                    PARALELISMO.Show();
                    // The bar counts features, and one step is added at the top of each feature
                    // loop, so Value reaches Maximum exactly at the end.
                    PARALELISMO.andamento.Maximum = TotalGruposMosaico;
                    PARALELISMO.andamento.Minimum = 0;
                    PARALELISMO.andamento.Value = 0;

                    PARALELISMO.txtAndamento.Text = "CLASSIFICANDO TALHÕES...";
                    PARALELISMO.txtAndamento.Refresh();
                    List<string> colunas = new List<string>();

                    // Column names are gathered so the farm column can be chosen by what the table
                    // actually holds.
                    for (int c = 0; c < fs.DataTable.Columns.Count; c++)
                    {
                        colunas.Add(fs.DataTable.Columns[c].ColumnName.ToString());
                    }

                    // GLEBA and QUADRA are always read by these names; a table lacking either
                    // makes the row lookup throw and ends the command through the outer catch.
                    var CD_FUNDO = "FUNDO";
                    var CD_GLEBA = "GLEBA";
                    var CD_QUADRA = "QUADRA";

                    // When both columns exist, FUNDO is checked last and wins; with neither, the
                    // default FUNDO name stays and the lookup throws.
                    if (colunas.Contains("FAZENDA")) CD_FUNDO = "FAZENDA";
                    if (colunas.Contains("FUNDO")) CD_FUNDO = "FUNDO";

                    for (int i = 0; i < fs.Features.Count(); i++)
                    {
                        PARALELISMO.andamento.Value = PARALELISMO.andamento.Value + 1;
                        System.String CD_GRPCLONE = "0";

                        // With "S", each code is padded to a fixed width of 5, 5 and 3 digits, so
                        // the key always has 13 characters; e.g. farm 12, block 3, plot 7 gives
                        // "00012" + "00003" + "007" = "0001200003007".
                        if (TIPOUS == "S")
                        {
                            CD_GRPCLONE = Convert.ToDouble(fs.DataTable.Rows[i][CD_FUNDO]).ToString("00000") +
                           Convert.ToDouble(fs.DataTable.Rows[i][CD_GLEBA]).ToString("00000") +
                           Convert.ToDouble(fs.DataTable.Rows[i][CD_QUADRA]).ToString("000");
                        }

                        else
                        {
                            // Without padding the parts are joined as plain whole numbers, so farm
                            // 12, block 3, plot 7 gives "1237"; the "0" format rounds any
                            // fractional code.
                            CD_GRPCLONE = Convert.ToDouble(fs.DataTable.Rows[i][CD_FUNDO]).ToString("0") +
                         Convert.ToDouble(fs.DataTable.Rows[i][CD_GLEBA]).ToString("0") +
                         Convert.ToDouble(fs.DataTable.Rows[i][CD_QUADRA]).ToString("0");
                        }

                        // The farm code, formatted as in the key: padded ("00012") in the "S"
                        // form, unpadded otherwise; it also becomes the output file name.
                        System.String FAZENDA = Convert.ToDouble(fs.DataTable.Rows[i][CD_FUNDO]).ToString(TIPOUS == "S" ? "00000" : "0").ToUpper();

                        // All parts of a multi-part feature arrive as one flat coordinate list;
                        // the loop below separates them again.
                        DotSpatial.Topology.Coordinate[] points = fs.Features[i].Coordinates.ToArray();

                        List<Autodesk.AutoCAD.Geometry.Point2dCollection> partes = new List<Autodesk.AutoCAD.Geometry.Point2dCollection>();
                        Autodesk.AutoCAD.Geometry.Point2d PONTO = new Autodesk.AutoCAD.Geometry.Point2d(points[0].X, points[0].Y);
                        Autodesk.AutoCAD.Geometry.Point2dCollection parte = new Autodesk.AutoCAD.Geometry.Point2dCollection();
                        // A ring ends when a point repeats the first point of the current part:
                        // that closing point is not stored, the finished part goes to partes, and
                        // the next point starts a new part. For A B C A D E F D this yields
                        // [A,B,C] and [D,E,F]. A trailing run that never returns to its first
                        // point is never added, so open parts are dropped.
                        for (int p = 0; p < points.Length; p = p + 1)
                        {

                            if (parte.Count > 0)
                            {
                                if (new Autodesk.AutoCAD.Geometry.Point2d(points[p].X, points[p].Y).GetDistanceTo(parte[0]) > 0)
                                {
                                    parte.Add(new Autodesk.AutoCAD.Geometry.Point2d(points[p].X, points[p].Y));
                                }
                                else
                                {
                                    partes.Add(parte);
                                    parte = new Autodesk.AutoCAD.Geometry.Point2dCollection();
                                }
                            }
                            else
                            {
                                parte.Add(new Autodesk.AutoCAD.Geometry.Point2d(points[p].X, points[p].Y));
                            }

                        }

                        for (int x = 0; x < partes.Count; x++)
                        {

                            Autodesk.AutoCAD.Geometry.Point2dCollection pontos3 = new Autodesk.AutoCAD.Geometry.Point2dCollection();
                            pontos3 = partes[x];
                            // Rings with fewer than three distinct points cannot enclose an area
                            // and are skipped, so no layer or outline is made for them.
                            if (pontos3.Count > 2)
                            {
                                // Creates the layer only if it is missing; the returned id is not
                                // needed because the outline is placed by layer name.
                                CriaLayer(CD_GRPCLONE, 7);
                                // true is passed in the closed-flag position, as the repeated
                                // closing point was left out of the ring.
                                ObjectId polyID1 = CriaPlineLayer(pontos3, CD_GRPCLONE, true, LineWeight.LineWeight000);
                                ObjectIdCollection objAs = new ObjectIdCollection();
                                // The first ring of a new farm starts a new id collection; later
                                // rings are appended to the collection found by the farm's index
                                // in chave.
                                if (!chave.Contains(FAZENDA))
                                {
                                    objAs.Add(polyID1);
                                    chave.Add(FAZENDA);
                                    objectsId.Add(objAs);
                                }
                                else
                                {
                                    objectsId[chave.IndexOf(FAZENDA)].Add(polyID1);
                                }
                            }

                        }

                    }
                    // The progress form is hidden, not closed, because it is reused for the saving
                    // phase.
                    PARALELISMO.Hide();
                    AcadApp1.ZoomExtents();
                    using (FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog())
                    {
                        folderBrowserDialog.Description = "Selecione a pasta onde os arquivos DWG de fazendas deverão ser gravados";
                        folderBrowserDialog.ShowNewFolderButton = false;
                        // If the folder dialog is cancelled, no files are written and the drawn
                        // outlines stay in the current drawing; the form is closed either way.
                        if (folderBrowserDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                        {
                            PARALELISMO.Show();
                            PARALELISMO.andamento.Maximum = objectsId.Count;
                            PARALELISMO.andamento.Minimum = 0;
                            PARALELISMO.andamento.Value = 0;
                            PARALELISMO.txtAndamento.Text = "Gravando Arquivos DWG";
                            PARALELISMO.txtAndamento.Refresh();
                            for (int x = 0; x < objectsId.Count; x++)
                            {
                                PARALELISMO.andamento.Value = PARALELISMO.andamento.Value + 1;
                                // Each farm is written to the chosen folder as its farm code plus
                                // ".dwg", e.g. "00012.dwg", with the base point at the origin.
                                PARALELISMO.GRAVA_WBLOCK(objectsId[x], new Autodesk.AutoCAD.Geometry.Point3d(0, 0, 0), folderBrowserDialog.SelectedPath + @"\" + chave[x] + @".dwg");
                            }
                            ed.UpdateScreen();
                            // Opens the output folder in Windows Explorer once all files are
                            // saved.
                            System.Diagnostics.Process.Start("explorer.exe", folderBrowserDialog.SelectedPath);
                        }
                        PARALELISMO.Close();
                    }

                }
                }
            }
            catch
            {
                MessageBox.Show("Error");
            }
        }

        /// <summary>
        /// Ensures a layer with the given name exists, giving a new layer the ACI color COR.
        /// Returns the new layer's id, or ObjectId.Null when the layer was already there, so
        /// callers cannot use the result to find an existing layer.
        /// </summary>
        public static ObjectId CriaLayer(String NOME, short COR)
        {
            Autodesk.AutoCAD.ApplicationServices.Document acDoc;
            acDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Autodesk.AutoCAD.DatabaseServices.Database acCurDb;
            acCurDb = acDoc.Database;

            ObjectId id = ObjectId.Null;

            using (Autodesk.AutoCAD.DatabaseServices.Transaction acTrans = acCurDb.TransactionManager.StartTransaction())
            {
                // Open the Layer table record for read.
                Autodesk.AutoCAD.DatabaseServices.LayerTable acLyrTbl;
                acLyrTbl = acTrans.GetObject(acCurDb.LayerTableId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead) as Autodesk.AutoCAD.DatabaseServices.LayerTable;

                string sLayerName = NOME;

                // Has checks by name, so a repeated call with the same plot key reuses the
                // existing layer and keeps its color.
                if (acLyrTbl.Has(sLayerName) == false)
                {
                    Autodesk.AutoCAD.DatabaseServices.LayerTableRecord acLyrTblRec;
                    acLyrTblRec = new Autodesk.AutoCAD.DatabaseServices.LayerTableRecord();
                    acLyrTblRec.Color = Autodesk.AutoCAD.Colors.Color.FromColorIndex(Autodesk.AutoCAD.Colors.ColorMethod.ByAci, COR);
                    // Assign the layer a name
                    acLyrTblRec.Name = sLayerName;
                    // Upgrade the Layer table for write
                    acLyrTbl.UpgradeOpen();
                    // Append the new layer to the Layer table and the transaction

                    acLyrTbl.Add(acLyrTblRec);
                    // id is read after Add, which gives the record its id in the database.
                    id = acLyrTblRec.Id;
                    // The new record must be registered with the transaction so it is kept when
                    // the transaction commits.
                    acTrans.AddNewlyCreatedDBObject(acLyrTblRec, true);
                }
                // Open the Block table record Model space for write
                Autodesk.AutoCAD.DatabaseServices.BlockTable acBlkTbl;
                acBlkTbl = acTrans.GetObject(acCurDb.BlockTableId,
                                             Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead) as Autodesk.AutoCAD.DatabaseServices.BlockTable;

                Autodesk.AutoCAD.DatabaseServices.BlockTableRecord acBlkTblRec;
                acBlkTblRec = acTrans.GetObject(acBlkTbl[Autodesk.AutoCAD.DatabaseServices.BlockTableRecord.ModelSpace],
                                                Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite) as Autodesk.AutoCAD.DatabaseServices.BlockTableRecord;

                // Commit the changes and dispose of the transaction
                acTrans.Commit();
            }

            return id;
        }

        /// <summary>
        /// Moves a group of entities out of the active drawing: Wblock copies them into a fresh
        /// database with ORIGEM as base point, the copy is saved to FileName, and only then are the
        /// originals erased. Because the save comes first, a failed save throws before anything is
        /// erased.
        /// </summary>
        public static void GRAVA_WBLOCK(ObjectIdCollection objIds, Autodesk.AutoCAD.Geometry.Point3d ORIGEM, String FileName)
        {
            // Get to the various databases and file objects needed to make wblock work
            Autodesk.AutoCAD.ApplicationServices.Document doc;
            Autodesk.AutoCAD.DatabaseServices.Database db;
            Editor ed;
            doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            db = doc.Database;
            ed = doc.Editor;

            // Create a new database and associated objects that we'll work with
            using (Autodesk.AutoCAD.DatabaseServices.Database db2 = new Autodesk.AutoCAD.DatabaseServices.Database(true, false))
            {
                // wblock to the new database
                db.Wblock(db2, objIds, ORIGEM, Autodesk.AutoCAD.DatabaseServices.DuplicateRecordCloning.Ignore);

                // Save the database as a new drawing and close it
                db2.SaveAs(FileName, Autodesk.AutoCAD.DatabaseServices.DwgVersion.Current);

                // Delete the original items in our file
                Autodesk.AutoCAD.DatabaseServices.Transaction tr;
                tr = db.TransactionManager.StartTransaction();
                using (tr)
                {
                    try
                    {
                        // All erasures share one transaction: if any object fails to open or
                        // erase, the catch aborts the whole transaction and every original stays,
                        // even though the file was already saved.
                        foreach (ObjectId id in objIds)
                        {
                            Autodesk.AutoCAD.DatabaseServices.Polyline Dbl = tr.GetObject(id, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite) as Autodesk.AutoCAD.DatabaseServices.Polyline;
                            Dbl.Erase();
                        }
                        tr.Commit();
                    }
                    catch
                    {
                        tr.Abort();
                    }
                }
            }
        }

        /// <summary>
        /// Label command: averages the vertices of all selected lightweight polylines and puts one
        /// centred text there with an area taken from the LISP variable SOMA. The point is the mean
        /// of all vertices, not an area centroid: a square 0,0 10,0 10,10 0,10 gives 20/4 = 5 for
        /// both axes, so the text goes at (5,5). Any exception, for example when SOMA cannot be
        /// converted to a number, ends the command silently in the empty catch.
        /// </summary>
        [CommandMethod("TxtAreaMei")]
        public static void CreateText()
        {
            Autodesk.AutoCAD.ApplicationServices.Document doc;
            doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;

            Autodesk.AutoCAD.DatabaseServices.Database db;
            db = doc.Database;

            Autodesk.AutoCAD.EditorInput.Editor ed;
            ed = doc.Editor;
            try
            {
                TypedValue[] typValue = new TypedValue[1];
                // DxfCode.Start with "LWPOLYLINE" limits the selection to lightweight polylines,
                // so the cast to Polyline below matches every picked object.
                typValue.SetValue(new TypedValue((int)DxfCode.Start, "LWPOLYLINE"), 0);
                Autodesk.AutoCAD.EditorInput.PromptSelectionResult PR;
                Autodesk.AutoCAD.EditorInput.SelectionFilter filtro = new Autodesk.AutoCAD.EditorInput.SelectionFilter(typValue);
                PR = ed.GetSelection(filtro);
                if (PR.Status == Autodesk.AutoCAD.EditorInput.PromptStatus.OK)
                {
                    // Open the selection set for write
                    Autodesk.AutoCAD.EditorInput.SelectionSet ss;
                    ss = PR.Value;
                    using (Autodesk.AutoCAD.DatabaseServices.Transaction tr = db.TransactionManager.StartTransaction())
                    {
                        Autodesk.AutoCAD.Geometry.Point2dCollection Pontos = new Autodesk.AutoCAD.Geometry.Point2dCollection();
                        // cont counts vertices over all selected outlines, while xx and yy sum
                        // their coordinates; a vertex shared by two outlines is counted twice.
                        double cont = 0;
                        double xx = 0;
                        double yy = 0;
                        for (int i = 0; i < ss.Count; i++)
                        {
                            Autodesk.AutoCAD.DatabaseServices.ObjectId id;
                            id = ss.GetObjectIds()[i];
                            AsPolygon Dbl = tr.GetObject(id, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite) as AsPolygon;

                            Autodesk.AutoCAD.DatabaseServices.Entity ent;
                            ent = (Entity)tr.GetObject(id, OpenMode.ForWrite);

                            if (Dbl != null)
                            {
                                cont = cont + Dbl.NumberOfVertices;
                                for (int pp = 0; pp < Dbl.NumberOfVertices; pp++)
                                {
                                    Autodesk.AutoCAD.Geometry.Point2d pt = Dbl.GetPoint2dAt(pp);
                                    xx = xx + pt.X;
                                    yy = yy + pt.Y;
                                }

                            }
                        }

                        // Dividing the coordinate sums by the vertex count gives the mean point,
                        // placed at elevation zero.
                        Autodesk.AutoCAD.Geometry.Point3d pontos = new Autodesk.AutoCAD.Geometry.Point3d(xx / cont, yy / cont, 0);
                        Autodesk.AutoCAD.DatabaseServices.BlockTable acBlkTbl1;
                        acBlkTbl1 = tr.GetObject(db.BlockTableId,
                                                     Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead) as Autodesk.AutoCAD.DatabaseServices.BlockTable;

                        //abre o espaço de modelo
                        Autodesk.AutoCAD.DatabaseServices.BlockTableRecord modelSpace = tr.GetObject(acBlkTbl1[Autodesk.AutoCAD.DatabaseServices.BlockTableRecord.ModelSpace], Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite) as Autodesk.AutoCAD.DatabaseServices.BlockTableRecord;

                        //cria o texto
                        Autodesk.AutoCAD.DatabaseServices.DBText dbText = new Autodesk.AutoCAD.DatabaseServices.DBText();
                        dbText.SetDatabaseDefaults();

                        // With a centred horizontal mode the text is placed by AlignmentPoint, so
                        // both points are set to the same mean point.
                        dbText.HorizontalMode = TextHorizontalMode.TextCenter;

                        dbText.AlignmentPoint = pontos;
                        dbText.Position = pontos;
                        // Height is a fixed 20 drawing units, independent of the outline size.
                        dbText.Height = 20.0;

                        // SOMA must already hold a number in the drawing's LISP environment; the
                        // quotient is shown with two decimals, e.g. 3.456 becomes "3.46 ha".
                        dbText.TextString = (Convert.ToDouble(doc.GetLispSymbol("SOMA")) / 6666).ToString("0.00") + " ha";
                        modelSpace.AppendEntity(dbText);
                        tr.AddNewlyCreatedDBObject(dbText, true);

                        tr.Commit();
                    }
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Spacing command: for each selected lightweight polyline it walks the segments, places
        /// vertices at equal steps no longer than the maximum distance, and draws a new polyline
        /// from them with the same layer, closed flag and lineweight. It copies the old outline's
        /// string extended data and erases the original. All outlines are handled in one
        /// transaction committed after the loop.
        /// </summary>
        [CommandMethod("k9463")]
        public static void Ajusta_Espaco()
        {

            Autodesk.AutoCAD.ApplicationServices.Document doc;
            doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;

            Autodesk.AutoCAD.DatabaseServices.Database db;
            db = doc.Database;
            Autodesk.AutoCAD.EditorInput.Editor ed;
            Autodesk.Gis.Map.ObjectData.Tables ODTableRecords;
            Autodesk.AutoCAD.DatabaseServices.Transaction tr;
            Autodesk.AutoCAD.DatabaseServices.ResultBuffer Xdata;
            Autodesk.AutoCAD.DatabaseServices.ObjectId PLine;

            if (db != null)
            {
                ed = doc.Editor;
                ODTableRecords = Autodesk.Gis.Map.HostMapApplicationServices.Application.ActiveProject.ODTables;
                TypedValue[] typValue = new TypedValue[1];
                typValue.SetValue(new TypedValue((int)DxfCode.Start, "LWPOLYLINE"), 0);
                Autodesk.AutoCAD.EditorInput.SelectionFilter filtro = new Autodesk.AutoCAD.EditorInput.SelectionFilter(typValue);
                acSSPrompt = ed.GetSelection(filtro);
                if (acSSPrompt.Status == Autodesk.AutoCAD.EditorInput.PromptStatus.OK)
                {
                    Autodesk.AutoCAD.EditorInput.SelectionSet ss = acSSPrompt.Value;
                    tr = db.TransactionManager.StartTransaction();
                    using (tr)
                    {
                        Autodesk.AutoCAD.EditorInput.PromptDistanceOptions PDO_msg = new Autodesk.AutoCAD.EditorInput.PromptDistanceOptions(TXT("@PADE_string1"));

                        PDO_msg.AllowNegative = false;
                        PDO_msg.AllowNone = false;
                        PDO_msg.AllowZero = false;
                        PDO_msg.AllowArbitraryInput = true;

                        // The first prompt offers 1.5 as default; negative and zero distances are
                        // refused by the prompt options.
                        PDO_msg.DefaultValue = 1.5;
                        double valorMin = doc.Editor.GetDistance(PDO_msg).Value;

                        // valorMax starts at -1 so the loop always asks at least once, and it
                        // keeps asking until the answer is at least valorMin; the prompt shows the
                        // minimum, e.g. "(>= 1.50)", and offers it as default.
                        double valorMax = -1;
                        while (valorMax < valorMin)
                        {
                            Autodesk.AutoCAD.EditorInput.PromptDistanceOptions PDO_msg1 = new Autodesk.AutoCAD.EditorInput.PromptDistanceOptions(TXT("@PADE_string2"));

                            PDO_msg1.AllowNegative = false;
                            PDO_msg1.AllowNone = false;
                            PDO_msg1.AllowZero = false;
                            PDO_msg1.AllowArbitraryInput = true;

                            PDO_msg1.DefaultValue = valorMin;
                            PDO_msg1.Message = TXT("@PADE_string2") + "(>= " + valorMin.ToString("0.00") + ")";
                            valorMax = doc.Editor.GetDistance(PDO_msg1).Value;
                        }

                        List<string> Contorno = new List<string>();
                        // Extended data can only be attached under an application name listed in
                        // this table, so AGKEXPORT and AGKDATA are added before the loop when
                        // missing.
                        Autodesk.AutoCAD.DatabaseServices.RegAppTable regTable = tr.GetObject(db.RegAppTableId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead, false) as Autodesk.AutoCAD.DatabaseServices.RegAppTable;
                        if (!regTable.Has("AGKEXPORT"))
                        {
                            regTable.UpgradeOpen();
                            Autodesk.AutoCAD.DatabaseServices.RegAppTableRecord regAppTblRec = new Autodesk.AutoCAD.DatabaseServices.RegAppTableRecord();
                            regAppTblRec.Name = "AGKEXPORT";
                            regTable.Add(regAppTblRec);
                            tr.AddNewlyCreatedDBObject(regAppTblRec, true);
                        }
                        if (!regTable.Has("AGKDATA"))
                        {
                            regTable.UpgradeOpen();
                            Autodesk.AutoCAD.DatabaseServices.RegAppTableRecord regAppTblRec = new Autodesk.AutoCAD.DatabaseServices.RegAppTableRecord();
                            regAppTblRec.Name = "AGKDATA";
                            regTable.Add(regAppTblRec);
                            tr.AddNewlyCreatedDBObject(regAppTblRec, true);
                        }
                        for (int i = 0; i < ss.Count; i++)
                        {
                            PLine = ss.GetObjectIds()[i];
                            Autodesk.AutoCAD.DatabaseServices.Polyline ExistPoly = tr.GetObject(PLine, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite) as Autodesk.AutoCAD.DatabaseServices.Polyline;


                            double raio = 0;
                            if (ExistPoly != null)
                            {
                                try
                                {
                                    // The segment loop runs numero times: for j from 1 to numero-1
                                    // the segment runs from vertex j-1 to vertex j, and the last
                                    // pass, j = numero, pairs the last vertex with vertex 0, the
                                    // closing segment of a closed outline.
                                    int numero = ExistPoly.NumberOfVertices;
                                    double somaTotal = 0;
                                    int divisor = 0;
                                    Autodesk.AutoCAD.DatabaseServices.LineWeight Espessura = ExistPoly.LineWeight;
                                    //percorrendo cada segmento da polilinha
                                    Autodesk.AutoCAD.Geometry.Point2dCollection geometria = new Autodesk.AutoCAD.Geometry.Point2dCollection();
                                    Autodesk.AutoCAD.Geometry.Point2d p1;
                                    Autodesk.AutoCAD.Geometry.Point2d p2;
                                    for (int j = 1; j <= numero; j++)
                                    {
                                        //p1 - p2
                                        bool calcular = true;
                                        p1 = ExistPoly.GetPoint2dAt(j - 1);
                                        if ((j) != numero)
                                        {
                                            p2 = ExistPoly.GetPoint2dAt(j);
                                        }
                                        else
                                        {
                                            p2 = ExistPoly.GetPoint2dAt(0);
                                            // For an open outline the closing segment is skipped
                                            // and the end point is added instead, so the last
                                            // original vertex is kept.
                                            if (ExistPoly.Closed == false)
                                                calcular = false;
                                        }
                                        if (calcular)
                                        {
                                            // raio is the segment length and angulo its direction,
                                            // used to step along the segment from p1.
                                            raio = Math.Sqrt(Math.Pow(p2.X - p1.X, 2) + Math.Pow(p2.Y - p1.Y, 2));
                                            double angulo = Math.Atan2(p2.Y - p1.Y, p2.X - p1.X);
                                            // A segment no longer than valorMax keeps a single
                                            // step of its full length, so only its start point is
                                            // added.
                                            if (raio <= valorMin)
                                            {
                                                somaTotal = raio;
                                            }
                                            else if (raio <= valorMax)
                                            {
                                                somaTotal = raio;
                                            }
                                            else
                                            {
                                                // Longer segments are cut into the smallest whole
                                                // number of equal pieces no longer than valorMax:
                                                // length 10 with maximum 3 gives 10/3 = 3.33,
                                                // truncated to 3 and raised to 4 because of the
                                                // remainder, so the step is 2.5.
                                                double x2 = Convert.ToDouble(Math.Truncate(raio / valorMax));
                                                if ((raio % valorMax) > 0) x2++;
                                                somaTotal = raio / x2;
                                            }
                                            // divisor is the number of points put on the segment,
                                            // starting at p1 itself; for length 10 and step 2.5 it
                                            // is 4, giving points at 0, 2.5, 5 and 7.5, while the
                                            // segment's end point arrives as the start of the next
                                            // segment.
                                            divisor = (int)Math.Truncate((raio) / somaTotal);
                                            double totalIncrementar = 0;
                                            for (int h = 0; h < divisor; h++)
                                            {
                                                // PolarPoints receives the segment start, the
                                                // segment angle and the running distance from p1.
                                                Autodesk.AutoCAD.Geometry.Point2d novoPonto2d = PolarPoints(p1, angulo, totalIncrementar);
                                                geometria.Add(novoPonto2d);
                                                totalIncrementar = totalIncrementar + somaTotal;
                                            }
                                        }
                                        else
                                        {
                                            geometria.Add(new Autodesk.AutoCAD.Geometry.Point2d(ExistPoly.EndPoint.X, ExistPoly.EndPoint.Y));
                                        }

                                    }

                                    //edita o poligono com os pontos gerados

                                    string AGKID = "";
                                    string AGKDADOS = "";
                                    string AGKGROUP = "";
                                    // For each of the three application names, the last string
                                    // value (code 1000) in its extended data is kept; other value
                                    // types are ignored, and a missing name leaves the string
                                    // empty so nothing is written for it.
                                    Xdata = ExistPoly.GetXDataForApplication("AGKEXPORT");
                                    if (Xdata != null)
                                    {
                                        foreach (Autodesk.AutoCAD.DatabaseServices.TypedValue tVal in Xdata.AsArray())
                                        {
                                            if (tVal.TypeCode == 1000)
                                            {
                                                AGKID = tVal.Value.ToString();
                                            }
                                        }
                                    }
                                    Xdata = ExistPoly.GetXDataForApplication("AGKDATA");
                                    if (Xdata != null)
                                    {
                                        foreach (Autodesk.AutoCAD.DatabaseServices.TypedValue tVal in Xdata.AsArray())
                                        {
                                            if (tVal.TypeCode == 1000)
                                            {
                                                AGKDADOS = tVal.Value.ToString();
                                            }
                                        }
                                    }
                                    Xdata = ExistPoly.GetXDataForApplication("AGKGROUP");
                                    if (Xdata != null)
                                    {
                                        foreach (Autodesk.AutoCAD.DatabaseServices.TypedValue tVal in Xdata.AsArray())
                                        {
                                            if (tVal.TypeCode == 1000)
                                            {
                                                AGKGROUP = tVal.Value.ToString();
                                            }
                                        }
                                    }
                                    // The new outline takes the old outline's layer, closed flag
                                    // and lineweight, with the vertices gathered above.
                                    Autodesk.AutoCAD.DatabaseServices.ObjectId PLine2 = CriaPlineLayer(geometria, ExistPoly.Layer, ExistPoly.Closed, Espessura);

                                    // Extended data is written only when a new polyline id came
                                    // back and opens as a Polyline.
                                    if (PLine2 != ObjectId.Null)
                                    {
                                        Autodesk.AutoCAD.DatabaseServices.Polyline NPoly = tr.GetObject(PLine2, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite) as Autodesk.AutoCAD.DatabaseServices.Polyline;
                                        if (NPoly != null)
                                        {
                                            if (AGKID != "")
                                            {
                                                Autodesk.AutoCAD.DatabaseServices.ResultBuffer rbNext = new Autodesk.AutoCAD.DatabaseServices.ResultBuffer(new Autodesk.AutoCAD.DatabaseServices.TypedValue((int)Autodesk.AutoCAD.DatabaseServices.DxfCode.ExtendedDataRegAppName, "AGKEXPORT"), new Autodesk.AutoCAD.DatabaseServices.TypedValue((int)Autodesk.AutoCAD.DatabaseServices.DxfCode.ExtendedDataAsciiString, AGKID));
                                                // Each buffer carries one application name and its
                                                // string value; an empty string counts as no data,
                                                // so a stored empty value is not carried over.
                                                NPoly.XData = rbNext;
                                                // The buffer is disposed once its contents have been
                                                // assigned.
                                                rbNext.Dispose();
                                            }
                                            if (AGKDADOS != "")
                                            {
                                                Autodesk.AutoCAD.DatabaseServices.ResultBuffer rbNext = new Autodesk.AutoCAD.DatabaseServices.ResultBuffer(new Autodesk.AutoCAD.DatabaseServices.TypedValue((int)Autodesk.AutoCAD.DatabaseServices.DxfCode.ExtendedDataRegAppName, "AGKDATA"), new Autodesk.AutoCAD.DatabaseServices.TypedValue((int)Autodesk.AutoCAD.DatabaseServices.DxfCode.ExtendedDataAsciiString, AGKDADOS));
                                                NPoly.XData = rbNext;
                                                rbNext.Dispose();
                                            }
                                            if (AGKGROUP != "")
                                            {
                                                Autodesk.AutoCAD.DatabaseServices.ResultBuffer rbNext = new Autodesk.AutoCAD.DatabaseServices.ResultBuffer(new Autodesk.AutoCAD.DatabaseServices.TypedValue((int)Autodesk.AutoCAD.DatabaseServices.DxfCode.ExtendedDataRegAppName, "AGKGROUP"), new Autodesk.AutoCAD.DatabaseServices.TypedValue((int)Autodesk.AutoCAD.DatabaseServices.DxfCode.ExtendedDataAsciiString, AGKGROUP));
                                                NPoly.XData = rbNext;
                                                rbNext.Dispose();
                                            }
                                        }
                                    }
                                    // The original is erased only after the new outline is drawn
                                    // and its data copied; if anything above throws, the catch
                                    // reports an error, the original stays, and the loop goes on
                                    // with the next outline.
                                    ExistPoly.Erase();
                                }
                                catch
                                {
                                    ed.WriteMessage("Error");
                                }
                            }
                        }

                        // One commit covers the new application names, all new outlines and all
                        // erasures.
                        tr.Commit();
                    }

                }
            }
        }
    }
}
