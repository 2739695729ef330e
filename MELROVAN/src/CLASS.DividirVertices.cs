/*
 * Adds an AutoCAD command that splits each selected lightweight polyline into pieces of at most a
 * set number of vertices, along with event handlers for the CLASS form. The command reads the
 * limit from the LISP symbol NRVERT and copies each polyline's vertices, repeating the first one
 * when the polyline is closed. It cuts them into runs that share their end points, has
 * CriaPolyXData build each run on the original's layer, copies the last string value of the
 * AGKEXPORT and AGKDATA extended data onto each piece, and erases the original. The form handlers
 * write checkbox and numeric-field states as keys through AGE.SYNOREL.AGE_SETKEY and enable
 * btnClaDiv when any limit box is checked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Ap = Autodesk.AutoCAD.ApplicationServices;
using Rt = Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using AGE;

namespace MELROVAN
{
    public partial class CLASS : Form
    {
        /// <summary>
        /// Runs as the command dvpdnt on the active document; the selection filter lets the user
        /// pick only LWPOLYLINE entities.
        /// </summary>
        [Rt.CommandMethod("dvpdnt")]
        public static void dividir_nro_vertices()
        {
            Document doc = Ap.Core.Application.DocumentManager.MdiActiveDocument;
            Editor ed = doc.Editor;
            Database db = doc.Database;
            TypedValue[] filList = new TypedValue[1] { new TypedValue((int)DxfCode.Start, "LWPOLYLINE")};
            SelectionFilter filter = new SelectionFilter(filList);
            PromptSelectionResult selSet = ed.GetSelection(filter);
            if (selSet.Status == PromptStatus.OK)
            {
                // Defina a quantidade de vértices máximos que cada POLYLINE pode ter
                object nrVert = doc.GetLispSymbol("NRVERT");
                // The limit comes from a LISP variable set beforehand, e.g. (setq NRVERT 100);
                // when it is unset the command stops without touching the drawing.
                if (nrVert == null)
                {
                    ed.WriteMessage("\nVariável NRVERT não definida.\n");
                    return;
                }
                // The value is parsed from its text form, so text that is not an integer throws
                // here, outside the try block and before any transaction is opened.
                int maxVerticesPorPolyline = Convert.ToInt32(nrVert.ToString());
                SelectionSet ss = selSet.Value;
                // Reading the originals, creating the pieces and erasing the originals all happen
                // under this transaction; CriaPolyXData starts its own transaction while this one
                // is active, so its commit is nested and is undone as well if this one aborts.
                using (Transaction tr = db.TransactionManager.StartTransaction())
                {
                    try
                    {
                        for (int i = 0; i < ss.Count; i++)
                        {
                            ObjectId _objId = ss.GetObjectIds()[i];
                            // Opened for write because it is erased at the end; the as cast gives
                            // null for anything that is not a Polyline, and such objects are
                            // skipped.
                            Polyline polylineExistente = tr.GetObject(_objId, OpenMode.ForWrite) as Polyline;
                            List<Point2d> oriPontos = new List<Point2d>();
                            if(polylineExistente != null)
                            {
                                /*layer*/
                                string layer = polylineExistente.Layer;

                                // Copiando os vértices da Polyline selecionada para uma lista de pontos
                                for (int j = 0; j < polylineExistente.NumberOfVertices; j++)
                                {
                                    oriPontos.Add(new Point2d(polylineExistente.GetPoint2dAt(j).X, polylineExistente.GetPoint2dAt(j).Y));
                                }
                                // A closed polyline has no vertex at the end of its closing
                                // segment, so the first point is repeated; the pieces are created
                                // open, and this keeps the closing edge in the last piece.
                                if (polylineExistente.Closed)
                                {
                                    oriPontos.Add(oriPontos[0]);
                                }
                                string agkexport = "";
                                AddRegAppTableRecord("AGKEXPORT");
                                // Only the value of the last string item (group code 1000) for
                                // this application is kept; with no extended data the string stays
                                // empty and nothing is copied later.
                                ResultBuffer resBufPLine = polylineExistente.GetXDataForApplication("AGKEXPORT");
                                if (resBufPLine != null)
                                {
                                    foreach (TypedValue tv in resBufPLine)
                                    {
                                        if (tv.TypeCode == 1000)
                                        {
                                            agkexport = tv.Value.ToString();
                                        }
                                    }
                                    resBufPLine.Dispose();
                                }
                                string agkdata = "";
                                AddRegAppTableRecord("AGKDATA");
                                resBufPLine = polylineExistente.GetXDataForApplication("AGKDATA");
                                if (resBufPLine != null)
                                {
                                    foreach (TypedValue tv in resBufPLine)
                                    {
                                        if (tv.TypeCode == 1000)
                                        {
                                            agkdata = tv.Value.ToString();
                                        }
                                    }
                                    resBufPLine.Dispose();
                                }
                                // Splits the points into runs of at most maxVerticesPorPolyline
                                // points, where each run after the first starts with the last
                                // point of the previous run, so the pieces join end to end.
                                // Example with a limit of 3 and points A,B,C,D,E: A,B,C fill the
                                // first run; at D the counter equals 3, so [A,B,C] is stored and
                                // the new run is [C,D] with the counter set to 2; E then gives
                                // [C,D,E].
                                List<List<Point2d>> divpontos = new List<List<Point2d>>();
                                List<Point2d> divpontosaux = new List<Point2d>();
                                int vertices = 0;
                                for (int j = 0; j < oriPontos.Count; j++)
                                {
                                    if (vertices == maxVerticesPorPolyline)
                                    {
                                        vertices = 2;
                                        divpontos.Add(divpontosaux);
                                        // The point at index j enters the new run here rather than
                                        // through the else branch, which is why the counter
                                        // restarts at 2, not 1.
                                        divpontosaux = new List<Point2d> { divpontosaux.Last(), oriPontos[j] };
                                    }else
                                    {
                                        // Copiando os vértices da Polyline selecionada para uma lista de pontos
                                        divpontosaux.Add(oriPontos[j]);
                                        vertices++;
                                    }              
                                }
                                // An empty point list adds no run. A single leftover point arises
                                // only when the polyline had one vertex; that point is doubled so
                                // CriaPolyXData, which needs at least two points, still builds a
                                // piece.
                                if (divpontosaux.Count > 0)
                                {
                                    if (divpontosaux.Count == 1)
                                    {
                                        divpontosaux.Add(oriPontos.Last());
                                    }
                                    divpontos.Add(divpontosaux);
                                }
                                foreach (List<Point2d> lPTS in divpontos)
                                {
                                    // Each piece gets the original's layer; CriaPolyXData adds
                                    // vertices with zero bulge and zero width, so arc segments of
                                    // the original become straight in the pieces.
                                    ObjectId g_objId = CriaPolyXData(lPTS, layer);
                                    // A null id means the run had fewer than two points or
                                    // creation threw; that piece is skipped and the loop goes on.
                                    if (g_objId != ObjectId.Null)
                                    { 
                                        Polyline polyline = tr.GetObject(g_objId, OpenMode.ForWrite) as Polyline;
                                        if (polyline != null)
                                        {
                                            // Written as a buffer that names the application,
                                            // followed by one ASCII string, which is the same
                                            // layout read above.
                                            if (agkexport != "")
                                            {
                                                AddRegAppTableRecord("AGKEXPORT");
                                                ResultBuffer resBufPoly2 = new ResultBuffer(
                                                new TypedValue((int)DxfCode.ExtendedDataRegAppName, "AGKEXPORT"), 
                                                new TypedValue((int)DxfCode.ExtendedDataAsciiString, agkexport));
                                                polyline.XData = resBufPoly2;
                                                resBufPoly2.Dispose();
                                            }
                                            if (agkdata != "")
                                            {
                                                AddRegAppTableRecord("AGKDATA");
                                                ResultBuffer resBufPoly2 = new ResultBuffer(
                                                new TypedValue((int)DxfCode.ExtendedDataRegAppName, "AGKDATA"),
                                                new TypedValue((int)DxfCode.ExtendedDataAsciiString, agkdata));
                                                polyline.XData = resBufPoly2;
                                                resBufPoly2.Dispose();
                                            }
                                        }
                                    }
                                } 
                                
                               
                                // The original is erased after its pieces are created, even if
                                // some pieces came back with a null id.
                                polylineExistente.Erase();
                            }

                        }
                        tr.Commit();
                    }
                    catch (Exception ex)
                    {
                        // An exception on any polyline aborts the whole transaction, so no
                        // polyline in the selection ends up split or erased.
                        ed.WriteMessage("\nErro ao dividir polylines: " + ex.Message + "\n");
                        tr.Abort();
                    }
                }
            }
        }

        /// <summary>
        /// Creates an open lightweight polyline in model space from the points in order, on the
        /// given layer, inside a transaction that it commits itself, and returns its id. Returns
        /// ObjectId.Null when there are fewer than two points or when any step throws.
        /// </summary>
        public static Autodesk.AutoCAD.DatabaseServices.ObjectId CriaPolyXData(List<Point2d> Lpts, string LAYER)
        {
            Document ACADDocument = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database ADDB;
            ADDB = ACADDocument.Database;
            try
            {
                if (Lpts.Count > 1)
                {
                    using (Autodesk.AutoCAD.DatabaseServices.Transaction Tr = ADDB.TransactionManager.StartTransaction())
                    {
                        Autodesk.AutoCAD.DatabaseServices.BlockTable Bt = Tr.GetObject(ADDB.BlockTableId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead) as Autodesk.AutoCAD.DatabaseServices.BlockTable;
                        Autodesk.AutoCAD.DatabaseServices.BlockTableRecord Btr = Tr.GetObject(Bt[Autodesk.AutoCAD.DatabaseServices.BlockTableRecord.ModelSpace], Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite) as Autodesk.AutoCAD.DatabaseServices.BlockTableRecord;
                        using (Autodesk.AutoCAD.DatabaseServices.Polyline pl = new Autodesk.AutoCAD.DatabaseServices.Polyline())
                        {
                            for (int i = 0; i < Lpts.Count; i++)
                            {
                                // Index i always equals the current vertex count, so each point is
                                // appended at the end; bulge, start width and end width are all
                                // zero.
                                pl.AddVertexAt(i, Lpts[i], 0, 0, 0);
                            }
                            pl.Layer = LAYER;
                            Btr.AppendEntity(pl);
                            Tr.AddNewlyCreatedDBObject(pl, true);
                            Tr.Commit();
                            // The id is read inside the using block, after the commit has added
                            // the entity to the drawing.
                            return pl.ObjectId;
                        }
                    }
                    
                }else
                {
                    return Autodesk.AutoCAD.DatabaseServices.ObjectId.Null;
                }

            }
            catch
            {
                return Autodesk.AutoCAD.DatabaseServices.ObjectId.Null;
            }
        }


        private void cbTAL_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        private void cbFAZ_SelectedValueChanged(object sender, EventArgs e)
        {

        }

        private void cbCLI_SelectedValueChanged(object sender, EventArgs e)
        {

        }

        private void cbTAL_SelectedValueChanged(object sender, EventArgs e)
        {

        }

        private void cbCLI_TextChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Leaving the combo box calls add_CLI; the cbFAZ and cbTAL Leave handlers below do the
        /// same with add_FAZ and add_TAL.
        /// </summary>
        private void cbCLI_Leave(object sender, EventArgs e)
        {
            add_CLI();
        }

        private void cbCLI_TextUpdate(object sender, EventArgs e)
        {

        }

        private void cbCLI_Validated(object sender, EventArgs e)
        {
            
            
        }

        private void cbFAZ_Leave(object sender, EventArgs e)
        {
            add_FAZ();
        }

        private void cbTAL_Leave(object sender, EventArgs e)
        {
            add_TAL();
        }

        private void cbTipo_SelectedIndexChanged(object sender, EventArgs e)
        {
            
        }

        private void tabPage1_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// The form is disabled and shows a wait cursor while ikla and then monta_lv_classificacao
        /// run on the UI thread; both are restored afterwards.
        /// </summary>
        private void btnReconhecer_Click(object sender, EventArgs e)
        {
            this.Cursor = Cursors.WaitCursor;
            this.Enabled = false;
            ikla();
            monta_lv_classificacao();
            this.Enabled = true;
            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Stores the checkbox state as "1" or "0" under KLA_04 and enables or disables nrLimQtd to
        /// match; chkLimTam does the same with KLA_05 and chkLimVer with KLA_06.
        /// </summary>
        private void chkLimQtd_CheckedChanged(object sender, EventArgs e)
        {
            if (chkLimQtd.Checked)
            {
                AGE.SYNOREL.AGE_SETKEY("KLA_04", "1");
                nrLimQtd.Enabled = true;
            }
            else
            {
                AGE.SYNOREL.AGE_SETKEY("KLA_04", "0");
                nrLimQtd.Enabled = false;
            }
            // btnClaDiv is enabled when at least one of the three limits is checked; all three
            // handlers repeat this test, so the button follows whichever box changed last.
            if(chkLimQtd.Checked || chkLimTam.Checked || chkLimVer.Checked)
            {
                btnClaDiv.Enabled = true;
            }
            else
            {
                btnClaDiv.Enabled = false;
            }
        }

        private void chkLimTam_CheckedChanged(object sender, EventArgs e)
        {
            if (chkLimTam.Checked)
            {
                AGE.SYNOREL.AGE_SETKEY("KLA_05", "1");
                nrLimTam.Enabled = true;
            }
            else
            {
                AGE.SYNOREL.AGE_SETKEY("KLA_05", "0");
                nrLimTam.Enabled = false;
            }
            if (chkLimQtd.Checked || chkLimTam.Checked || chkLimVer.Checked)
            {
                btnClaDiv.Enabled = true;
            }
            else
            {
                btnClaDiv.Enabled = false;
            }
        }

        private void chkLimVer_CheckedChanged(object sender, EventArgs e)
        {
            if (chkLimVer.Checked)
            {
                AGE.SYNOREL.AGE_SETKEY("KLA_06", "1");
                nrLimVer.Enabled = true;
            }
            else
            {
                AGE.SYNOREL.AGE_SETKEY("KLA_06", "0");
                nrLimVer.Enabled = false;
            }
            if (chkLimQtd.Checked || chkLimTam.Checked || chkLimVer.Checked)
            {
                btnClaDiv.Enabled = true;
            }
            else
            {
                btnClaDiv.Enabled = false;
            }
        }

        private void nrLimQtd_ValueChanged(object sender, EventArgs e)
        {
            try
            {
                // Stores the value as whole-number text, since format "0" rounds, e.g. 2000.6
                // becomes "2001". If the write throws, the field is reset to 2000, and that change
                // raises this handler again.
                AGE.SYNOREL.AGE_SETKEY("KLA_01", nrLimQtd.Value.ToString("0"));
            }
            catch
            {
                nrLimQtd.Value = Convert.ToDecimal(2000);
            }
        }

        private void nrLimTam_ValueChanged(object sender, EventArgs e)
        {
            try
            {
                // Same pattern as nrLimQtd, under KLA_02, with a fallback value of 1024.
                AGE.SYNOREL.AGE_SETKEY("KLA_02", nrLimTam.Value.ToString("0"));
            }
            catch
            {
                nrLimTam.Value = Convert.ToDecimal(1024);
            }
        }

        private void nrLimVer_ValueChanged(object sender, EventArgs e)
        {
            try
            {
                // Same pattern as nrLimQtd, under KLA_03, with a fallback value of 10000.
                AGE.SYNOREL.AGE_SETKEY("KLA_03", nrLimVer.Value.ToString("0"));
            }
            catch
            {
                nrLimVer.Value = Convert.ToDecimal(10000);
            }
        }

        private void btnClaDiv_Click(object sender, EventArgs e)
        {

        }

        private void btnClaDiv_Click_1(object sender, EventArgs e)
        {
            // Passes the three checkbox states and the three numeric values, converted to double,
            // to classify_subdivide in the order Qtd, Tam, Ver.
            classify_subdivide(chkLimQtd.Checked, Convert.ToDouble(nrLimQtd.Value), chkLimTam.Checked, Convert.ToDouble(nrLimTam.Value), chkLimVer.Checked, Convert.ToDouble(nrLimVer.Value));
        }

        private void cbGLE_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

    }
}
