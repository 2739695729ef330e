using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using AGK_Translation_Loader;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;

namespace AGE
{
    public partial class AUTOCAD
    {
        public void InsertDrawingAsBlock(Document doc, string path, string blockname, Point3d ipt, List<string> VALATTS)
        {
            Database destDb = doc.Database;
            Editor ed = doc.Editor;
            // Database changes below need the document lock. The using releases it on every exit
            // path.
            DocumentLock loc = doc.LockDocument();
            using (loc)
            {
                ObjectId blkRecId = ObjectId.Null;
                {
                    // The side database is built without default objects and without a document.
                    // It only holds the drawing read from path.
                    Database sourceDb = new Database(false, true);
                    using (sourceDb)
                    {
                        // The file is opened with shared read access, code-page conversion allowed
                        // and an empty password.
                        sourceDb.ReadDwgFile(path, System.IO.FileShare.Read, true, "");
                        // Insert copies the drawing in as a block definition. The returned record
                        // is named blockname, and that name is set again below.
                        blkRecId = destDb.Insert(blockname, sourceDb, true);
                        using (Transaction trans = doc.TransactionManager.StartTransaction())
                        {
                            BlockTable bt = (BlockTable)trans.GetObject(destDb.BlockTableId, OpenMode.ForWrite);
                            BlockTableRecord btr = (BlockTableRecord)blkRecId.GetObject(OpenMode.ForWrite);
                            bt.UpgradeOpen();
                            btr.UpgradeOpen();
                            btr.Name = blockname;
                            btr.DowngradeOpen();
                            BlockTableRecord currentSpace = (BlockTableRecord)destDb.CurrentSpaceId.GetObject(
                                                                            OpenMode.ForWrite);
                            using (currentSpace)
                            {
                                using (BlockReference br = new BlockReference(ipt, blkRecId))
                                {
                                    Matrix3d mat = Matrix3d.Identity;
                                    br.TransformBy(mat);
                                    br.ScaleFactors = new Scale3d(1, 1, 1);
                                    currentSpace.AppendEntity(br);
                                    trans.AddNewlyCreatedDBObject(br, true);
                                    using (BlockTableRecord curBtr = (BlockTableRecord)br.BlockTableRecord.GetObject(OpenMode.ForRead))
                                    {
                                        AttributeCollection ac = br.AttributeCollection;
                                        int VAL_IND = 0;
                                        foreach (ObjectId id in curBtr)
                                        {
                                            Entity ent = (Entity)id.GetObject(OpenMode.ForRead);
                                            AttributeDefinition ad = ent as AttributeDefinition;
                                            // VALATTS is indexed by the position of the editable
                                            // attribute among the definition's attributes.
                                            if ((ad != null) && (!ad.Constant))
                                            {
                                                string v = VALATTS[VAL_IND];
                                                AttributeReference ar = new AttributeReference();
                                                ar.SetPropertiesFrom(ad);
                                                ar.Visible = true;
                                                ar.SetAttributeFromBlock(ad, br.BlockTransform);
                                                ar.HorizontalMode = ad.HorizontalMode;
                                                ar.VerticalMode = ad.VerticalMode;
                                                ar.Rotation = ad.Rotation;
                                                ar.TextStyleId = ad.TextStyleId;
                                                // The definition position is in block coordinates.
                                                // With unit scale and no rotation, adding the
                                                // insertion point moves it to drawing coordinates.
                                                ar.Position = ad.Position + ipt.GetAsVector();
                                                ar.Tag = ad.Tag;
                                                ar.FieldLength = ad.FieldLength;
                                                ar.TextString = ad.TextString;
                                                ar.AdjustAlignment(destDb);
                                                ac.AppendAttribute(ar);
                                                // This is set after the alignment and append, so the
                                                // supplied value replaces the definition's default
                                                // text.
                                                ar.TextString = v;
                                                trans.AddNewlyCreatedDBObject(ar, true);
                                                VAL_IND++;
                                            }
                                        }
                                    }
                                    br.DowngradeOpen();
                                }
                            }
                            btr.DowngradeOpen();
                            bt.DowngradeOpen();
                            trans.Commit();
                        }
                    }
                }
            }
        }

        public static void InserirTabelaAreas()
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;
            List<List<string>> data = new List<List<string>>();
            List<string> header= new List<string>() { I18n.TXT("@NUMBERING_string1"), I18n.TXT("@NUMBERING_string2"), I18n.TXT("@NUMBERING_string3"), "%" };
            double desstal = 0;
            using (Transaction trans = db.TransactionManager.StartTransaction())
            {
                try
                {
                    TypedValue[] filter = new TypedValue[1];
                    filter.SetValue(new TypedValue((int)DxfCode.BlockName,"AREA_DE_TALHAO"),0);

                    SelectionFilter selFilter = new SelectionFilter(filter);
                    PromptSelectionResult selRes = ed.SelectAll(selFilter);

                    if (selRes.Status == PromptStatus.OK)
                    {
                        SelectionSet selSet = selRes.Value;
                        ObjectId[] objectIds = selSet.GetObjectIds();

                        foreach (ObjectId objectId in objectIds)
                        {
                            BlockReference entity = (BlockReference)trans.GetObject(objectId, OpenMode.ForRead);
                            AttributeCollection attCol = entity.AttributeCollection;
                            if (attCol.Count > 0)
                            {
                                // Attributes are read by position: the first is the plot number,
                                // the second is the area and the third is the value that is summed
                                // and listed.
                                AttributeReference attNum = (AttributeReference)trans.GetObject(attCol[0], OpenMode.ForRead);
                                AttributeReference attArea = (AttributeReference)trans.GetObject(attCol[1], OpenMode.ForRead);
                                AttributeReference attDesstal = (AttributeReference)trans.GetObject(attCol[2], OpenMode.ForRead);

                                // A block whose third attribute does not parse as a number is left
                                // out of both the rows and the total.
                                try
                                {
                                    desstal += Convert.ToDouble(attDesstal.TextString);
                                    // The "%" is a placeholder. It is replaced with the share once
                                    // the total is known.
                                    data.Add(new List<string>() { attNum.TextString, Convert.ToDouble(attDesstal.TextString).ToString("0.00"), "%" });
                                }
                                catch { }
                            }
                        }
                    }
                    trans.Commit();
                }
                catch (System.Exception ex) { trans.Abort(); ed.WriteMessage("\n" + ex.Message); return; }
            }
            //Ordena a tabeladata
            data = data.OrderBy(l => { double n; return double.TryParse(l.First(), out n) ? n : double.MaxValue; }).ThenBy(l => l.First()).ToList();
            // The header goes in after sorting so that it stays at index 0.
            data.Insert(0, header);

            for (int l = 1; l < data.Count; l++)
            {
                // Share is value / total × 100, using the value already rounded to two decimals.
                // For example, 25 of a total of 200 gives "12.50". A zero total gives "0.00"
                // instead of dividing.
                if (desstal > 0) data[l][2] = (Convert.ToDouble(data[l][1]) / desstal * 100).ToString("0.00");
                else data[l][2] = "0.00";

            }
            // The table is built only when a point is picked. Cancelling leaves the drawing
            // unchanged.
            PromptPointResult po = ed.GetPoint(I18n.TXT("@NUMBERING_string4"));
            if (po.Status == (PromptStatus.OK))
            {
                Table table = new Table();
                table.TableStyle = db.Tablestyle;
                // Row 0 is the title, row 1 the column headings, data rows follow and the last row
                // is the total. With 5 plots, data.Count is 6, so the table has 8 rows. The
                // header's first entry is the title, which leaves 3 columns.
                table.SetSize(data.Count + 2, data[0].Count - 1);
                table.SetRowHeight(50);
                table.SetColumnWidth(100);
                table.Position = po.Value;

                table.Cells[0, 0].TextHeight = 10;
                table.Cells[0, 0].Alignment = CellAlignment.MiddleCenter;
                // The title takes the header's first entry.
                table.Cells[0, 0].TextString = data[0][0];

                table.SetRowHeight(30);
                table.Rows[1].TextHeight = 10;

                for(int c = 1; c < data[0].Count; c++)
                {
                    // Header entries after the title move one column left.
                    table.Cells[1, c - 1].TextString = data[0][c];
                }

                // Data row l is written to table row l + 1 because the title and heading rows come
                // first.
                for (int l = 1; l < data.Count; l++)
                {
                    for (int c = 0; c < data[l].Count; c++)
                    {
                        table.Cells[l + 1, c].TextHeight = 10;
                        table.Cells[l + 1, c].Alignment = CellAlignment.MiddleCenter;
                        table.Cells[l + 1, c].TextString = data[l][c];
                    }
                }
                List<string> FINAL = new List<string>();
                // The total's share is fixed text, whatever the computed shares add up to.
                FINAL = new List<string>() { "TOTAL", desstal.ToString("0.00"), "100.0" };
                for (int c = 0; c < FINAL.Count; c++)
                {
                    table.Cells[data.Count + 1, c].TextHeight = 10;
                    table.Cells[data.Count + 1, c].Alignment = CellAlignment.MiddleCenter;
                    table.Cells[data.Count + 1, c].TextString = FINAL[c];
                }

                table.GenerateLayout();

                Transaction Tx = doc.TransactionManager.StartTransaction();
                using (Tx)
                {
                    BlockTable bt = (BlockTable)Tx.GetObject(doc.Database.BlockTableId, OpenMode.ForRead);
                    // The table always goes to model space, whatever space is current.
                    BlockTableRecord btr = (BlockTableRecord)Tx.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite);
                    btr.AppendEntity(table);
                    Tx.AddNewlyCreatedDBObject(table, true);
                    Tx.Commit();
                }
            }
        }
        /// <summary>
        /// Returns one more than the highest plot number found. For example, plots numbered 3, 7
        /// and "A" give 8. With no plots, or on failure before the scan ends, the result is 1.
        /// </summary>
        public static int proximo_numero_talhao()
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Editor ed = doc.Editor;
            Database db = doc.Database;
            int d = 1;

            using (Transaction trans = db.TransactionManager.StartTransaction())
            {
                try
                {
                    TypedValue[] filter = new TypedValue[1];
                    filter.SetValue(new TypedValue((int)DxfCode.BlockName, "AREA_DE_TALHAO"), 0);

                    SelectionFilter selFilter = new SelectionFilter(filter);
                    PromptSelectionResult selRes = ed.SelectAll(selFilter);

                    if (selRes.Status == PromptStatus.OK)
                    {
                        SelectionSet selSet = selRes.Value;
                        ObjectId[] objectIds = selSet.GetObjectIds();
                        int num = 0;
                        foreach (ObjectId objectId in objectIds)
                        {
                            BlockReference entity = (BlockReference)trans.GetObject(objectId, OpenMode.ForRead);
                            AttributeCollection attCol = entity.AttributeCollection;
                            if (attCol.Count > 0)
                            {
                                AttributeReference attNum = (AttributeReference)trans.GetObject(attCol[0], OpenMode.ForRead);
                                int old_num = 0;
                                try
                                {
                                    // A number that is not a whole number, such as "A" or "7.5",
                                    // counts as 0. Zero and negative numbers never raise the
                                    // maximum.
                                    old_num = Convert.ToInt32(attNum.TextString);
                                }
                                catch { }
                                if (old_num > num) num = old_num;
                            }
                        }
                        d = num + 1;
                    }
                    trans.Commit();
                }
                catch { trans.Abort(); }
            }
            Cursor.Current = Cursors.Default;
            return d;
        }

        #region OPERAÇÕES

        /// <summary>
        /// Does nothing unless the user is logged in.
        /// </summary>
        public void aeTurning()
        {
            //não roda sem login
            if (!Teltano.LicenseSystem.CheckLogin())
            {
                return;
            }
            try
            {
                TURNS FORM = new TURNS();
                Application.ShowModalDialog(FORM);
                // The dialog leaves its result in SYNOREL. Only a RETURN of 1 runs the operation
                // with the values the user entered.
                int ret = SYNOREL._turnsRet.RETURN;
                if (ret == 1) aeManobras(SYNOREL._turnsRet.RG, SYNOREL._turnsRet.AFA, SYNOREL._turnsRet.ESPV, SYNOREL._turnsRet.STEP, SYNOREL._turnsRet.JOIN, SYNOREL._turnsRet.DEL);
            }
            catch (Autodesk.AutoCAD.Runtime.Exception e)
            {
                MessageBox.Show(e.ToString());
            }
        }

        /// <summary>
        /// The old name of aeNewTurning, which aeTurning still calls: the rows are taken in
        /// selection order (PAT 0).
        /// </summary>
        public void aeManobras(double RG, double AFA, double ESPV, int STEP, bool JOIN, bool DEL)
        {
            aeNewTurning(RG, AFA, ESPV, STEP, JOIN, DEL, 0);
        }

        [CommandMethod("GOOBS")] //<---GOOBS
        public void scrObstacles()
        {
            //não roda sem login
            if (!Teltano.LicenseSystem.CheckLogin())
            {
                return;
            }
            try
            {
                OBSTACLES FORM = new OBSTACLES();
                Application.ShowModalDialog(FORM);
                // A RETURN of 1 means the dialog was confirmed, and only then are the obstacle
                // values used.
                int ret = SYNOREL._obstaclesRet.RETURN;
                if (ret == 1) aeObstacles(SYNOREL._obstaclesRet.AFA, SYNOREL._obstaclesRet.RAIO, SYNOREL._obstaclesRet.INTER, SYNOREL._obstaclesRet.VOLTA, SYNOREL._obstaclesRet.LADO, SYNOREL._obstaclesRet.SELECIONAR);
            }
            catch (Autodesk.AutoCAD.Runtime.Exception e)
            {
                MessageBox.Show(e.ToString());
            }
        }

        //COMANDO DE INVOCAÇÃO 
        [CommandMethod("GOPIS")] //<---GOPIS
        public void aeTrampling()
        {
            //não roda sem login
            if (!Teltano.LicenseSystem.CheckLogin())
            {
                return;
            }
            try
            {
                TRAMPLING FORM = new TRAMPLING();
                Application.ShowModalDialog(FORM);
                // The three measurements are taken from the dialog result only when RETURN is 1.
                int ret = SYNOREL._tramplingRet.RETURN;
                if (ret == 1) aePisoteio(SYNOREL._tramplingRet.MedEixo, SYNOREL._tramplingRet.MedPneu, SYNOREL._tramplingRet.MedPlanta);
            }
            catch (Autodesk.AutoCAD.Runtime.Exception e)
            {
                MessageBox.Show(e.ToString());
            }
        }

        /// <summary>
        /// Trampling of the planted rows by a machine driven along the guidelines: its wheels run
        /// on two strips, half the axle width to each side of a guideline and as wide as the tyre.
        /// AGE_TRAMPLING splits each row's width in three bands (outer, middle, inner); the pieces
        /// of wheel strip on them are drawn closed on the current layer in yellow, orange and red,
        /// and the rows whose inner band a wheel runs over are coloured red. The areas go to the
        /// command line.
        /// </summary>
        public void aePisoteio(double medEixo, double medPneu, double medPlanta)
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Editor ed = doc.Editor;
            Database db = doc.Database;
            SelectionFilter filtro = new SelectionFilter(new TypedValue[] { new TypedValue((int)DxfCode.Start, "LWPOLYLINE") });

            ed.WriteMessage(I18n.TXT("@TRAMPLING_string1"));
            PromptSelectionResult selLinhas = ed.GetSelection(filtro);
            if (selLinhas.Status != PromptStatus.OK) return;
            ed.WriteMessage(I18n.TXT("@TRAMPLING_string2"));
            PromptSelectionResult selGuias = ed.GetSelection(filtro);
            if (selGuias.Status != PromptStatus.OK) return;

            List<ObjectId> idsLinhas = selLinhas.Value.GetObjectIds().ToList();
            List<List<NetTopologySuite.Geometries.Coordinate>> LPLA = new List<List<NetTopologySuite.Geometries.Coordinate>>();
            List<List<NetTopologySuite.Geometries.Coordinate>> LVEI = new List<List<NetTopologySuite.Geometries.Coordinate>>();
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                List<NetTopologySuite.Geometries.Coordinate> Vertices(ObjectId id)
                {
                    Polyline pl = (Polyline)tr.GetObject(id, OpenMode.ForRead);
                    return Enumerable.Range(0, pl.NumberOfVertices).Select(j => new NetTopologySuite.Geometries.Coordinate(pl.GetPoint2dAt(j).X, pl.GetPoint2dAt(j).Y)).ToList();
                }
                foreach (ObjectId id in idsLinhas) LPLA.Add(Vertices(id));
                foreach (ObjectId id in selGuias.Value.GetObjectIds()) LVEI.Add(Vertices(id));
                tr.Commit();
            }

            var (AMTRAF, AMUNITR, AMUNITP, AREAUTIL, AREUT, AREAT, AREAU, AREAP) = SYNOREL.AGE_TRAMPLING(LPLA, LVEI, medPlanta, medPneu, medEixo);

            string layer = Application.GetSystemVariable("CLAYER").ToString();
            foreach (var c in AMTRAF) CriaPolyLayCor(c, layer, Autodesk.AutoCAD.Colors.Color.FromColorIndex(Autodesk.AutoCAD.Colors.ColorMethod.ByAci, 2), 0);
            foreach (var c in AMUNITR) CriaPolyLayCor(c, layer, Autodesk.AutoCAD.Colors.Color.FromColorIndex(Autodesk.AutoCAD.Colors.ColorMethod.ByAci, 30), 0);
            foreach (var c in AMUNITP) CriaPolyLayCor(c, layer, Autodesk.AutoCAD.Colors.Color.FromColorIndex(Autodesk.AutoCAD.Colors.ColorMethod.ByAci, 1), 0);

            // A row is run over when a piece on the inner bands lies within the inner band's half
            // width (a sixth of the row width) of it.
            var pisado = new NetTopologySuite.Geometries.MultiPoint(AMUNITP.SelectMany(c => c).Select(c => new NetTopologySuite.Geometries.Point(c)).ToArray());
            int nPisadas = 0;
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                for (int i = 0; i < LPLA.Count; i++)
                {
                    if (pisado.IsEmpty || new NetTopologySuite.Geometries.LineString(LPLA[i].ToArray()).Distance(pisado) > medPlanta / 6 + 0.0001) continue;
                    ((Entity)tr.GetObject(idsLinhas[i], OpenMode.ForWrite)).Color = Autodesk.AutoCAD.Colors.Color.FromColorIndex(Autodesk.AutoCAD.Colors.ColorMethod.ByAci, 1);
                    nPisadas++;
                }
                tr.Commit();
            }
            ed.WriteMessage("\n" + I18n.TXT("@TRAMPLING_string3") + " " + AREUT.ToString("0.00") + " / " + AREAT.ToString("0.00") + " / " + AREAU.ToString("0.00") + " / " + AREAP.ToString("0.00") + " (" + nPisadas + ")");
        }
        #endregion
    }
}
