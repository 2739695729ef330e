using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Internal;
using System.Linq;
using AGK_Translation_Loader;
using Teltano.GeoAPI;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace MELROVAN
{
	public partial class CLASS : System.Windows.Forms.Form
    {
        public void classify_objects(Autodesk.AutoCAD.Colors.Color COR, int IDX, bool bQTD, double dQTD, bool bTAM, double dTAM, bool bVER, double dVER)
        {
            Document document = Application.DocumentManager.MdiActiveDocument;
            Editor editor = document.Editor;
            Database database = document.Database;
            Autodesk.AutoCAD.Internal.Utils.SetFocusToDwgView();
            // The form is hidden so the user can pick in the drawing. It is shown again at the end
            // of the method.
            this.Hide();

            // Writing XData and colours from a modeless form requires the document lock.
            using (DocumentLock dl = Application.DocumentManager.MdiActiveDocument.LockDocument())
            {
                editor.Regen();
                double dTotalPoly = 0;
                double dVertexTotal = 0;
                double dTamTotal = 0;
                // Existing totals of the selected group: count in column 3, vertices in 4, size in
                // 5. An empty cell counts as 0. A row must be selected, because SelectedItems[0]
                // is read throughout.
                if (lvGrupos.SelectedItems[0].SubItems[3].Text.Trim() != "")
                    dTotalPoly = Convert.ToDouble(lvGrupos.SelectedItems[0].SubItems[3].Text.Trim());
                if (lvGrupos.SelectedItems[0].SubItems[4].Text.Trim() != "")
                    dVertexTotal = Convert.ToDouble(lvGrupos.SelectedItems[0].SubItems[4].Text.Trim());
                if (lvGrupos.SelectedItems[0].SubItems[5].Text.Trim() != "")
                    dTamTotal = Convert.ToDouble(lvGrupos.SelectedItems[0].SubItems[5].Text.Trim());
                Autodesk.AutoCAD.Internal.Utils.SetFocusToDwgView();
                bool bSelAll = false;
                // NEW SELECTION
                Application.SetSystemVariable("PICKDRAG", 0);
                Application.SetSystemVariable("PICKADD", 2);
                editor.WriteMessage(I18n.TXT("@CLASS_string24"));
                TypedValue[] values = new TypedValue[4];
                values.SetValue(new TypedValue(-4, "<OR"), 0);
                values.SetValue(new TypedValue((int)DxfCode.Start, "LWPOLYLINE"), 1);
                values.SetValue(new TypedValue((int)DxfCode.Start, "POINT"), 2);

                values.SetValue(new TypedValue(-4, "OR>"), 3);

                PromptSelectionResult result;
                SelectionFilter filter = new SelectionFilter(values);
                result = editor.GetSelection(filter);
                List<ObjectId> ids = new List<ObjectId>();
                if (result.Status != PromptStatus.OK)
                {
                    Application.SetSystemVariable("PICKDRAG", 0);
                    Application.SetSystemVariable("PICKADD", 2);
                    // Prompt was cancelled or empty, so the method falls back to picking closed
                    // boundaries. Everything they cross is then gathered into ids.
                    bSelAll = true;
                    editor.WriteMessage(I18n.TXT("@CLASS_string25"));
                    values = new TypedValue[7];
                    values.SetValue(new TypedValue(-4, "<AND"), 0);
                    values.SetValue(new TypedValue((int)DxfCode.Start, "LWPOLYLINE"), 1);
                    values.SetValue(new TypedValue(-4, "<OR"), 2);
                    // Group 70 holds the polyline flags, where 1 is closed and 128 is linetype
                    // generation. So 1 or 129 selects only closed polylines, with or without that
                    // option.
                    values.SetValue(new TypedValue(70, 1), 3);
                    values.SetValue(new TypedValue(70, 129), 4);
                    values.SetValue(new TypedValue(-4, "OR>"), 5);
                    values.SetValue(new TypedValue(-4, "AND>"), 6);

                    filter = new SelectionFilter(values);
                    result = editor.GetSelection(filter);
                    if (result.Status == PromptStatus.OK)
                    {
                        SelectionSet objSS = result.Value;
                        Transaction ts = database.TransactionManager.StartTransaction();
                        Point3dCollection polypts = new Point3dCollection();
                        try
                        {
                            for (int i = 0; i < objSS.Count; i++)
                            {
                                ObjectId IDToModify = objSS.GetObjectIds()[i];
                                Polyline polyline = ts.GetObject(IDToModify, OpenMode.ForRead) as Polyline;
                                if (polyline != null)
                                {
                                    polypts = new Point3dCollection();
                                    for (int j = 0; j < polyline.NumberOfVertices; j++)
                                    {
                                        // Repeated vertices are skipped, so the polygon passed to
                                        // SelectCrossingPolygon has no duplicate corners.
                                        if (!polypts.Contains(polyline.GetPoint3dAt(j).TransformBy(editor.CurrentUserCoordinateSystem)))
                                        {
                                            polypts.Add(polyline.GetPoint3dAt(j).TransformBy(editor.CurrentUserCoordinateSystem));
                                        }
                                    }
                                    Application.SetSystemVariable("PICKDRAG", 0);
                                    Application.SetSystemVariable("PICKADD", 2);
                                    values = new TypedValue[4];
                                    values.SetValue(new TypedValue(-4, "<OR"), 0);
                                    values.SetValue(new TypedValue((int)DxfCode.Start, "LWPOLYLINE"), 1);
                                    values.SetValue(new TypedValue((int)DxfCode.Start, "POINT"), 2);

                                    values.SetValue(new TypedValue(-4, "OR>"), 3);
                                    filter = new SelectionFilter(values);
                                    // Crossing, not window, selection. Objects that only touch the
                                    // boundary are included, and so is the boundary polyline
                                    // itself.
                                    PromptSelectionResult crossResult = editor.SelectCrossingPolygon(polypts, filter);
                                    if (crossResult.Status == PromptStatus.OK)
                                    {
                                        SelectionSet objSS1 = crossResult.Value;
                                        for (int j = 0; j < objSS1.Count; j++)
                                        {
                                            ObjectId Id = objSS1.GetObjectIds()[j];
                                            ids.Add(Id);
                                        }
                                    }
                                }
                            }
                            ts.Commit();
                        }
                        catch (Autodesk.AutoCAD.Runtime.Exception exx)
                        {
                            MessageBox.Show(exx.Message);
                            ts.Abort();
                        }
                        finally
                        {
                            ts.Dispose();
                        }
                    }
                }


                if (result.Status == PromptStatus.OK)
                {
                    SelectionSet objSS = result.Value;
                    Transaction tr = database.TransactionManager.StartTransaction();
                    try
                    {
                        List<ObjectId> ids1 = objSS.GetObjectIds().ToList();
                        // In the boundary mode the entities crossed by the boundaries are
                        // processed, not the boundaries that were picked.
                        if (bSelAll == true)
                            ids1 = ids.ToList();
                        string cli = cbCLI.Text;
                        string fas = cbFAZ.Text;
                        string tal = cbTAL.Text;
                        string gle = cbGLE.Text;
                        // Non-empty values on the group row take precedence over the combo boxes.
                        if (lvGrupos.SelectedItems[0].SubItems[6].Text.Trim() != "")
                            cli = lvGrupos.SelectedItems[0].SubItems[6].Text.Trim();
                        if (lvGrupos.SelectedItems[0].SubItems[7].Text.Trim() != "")
                            fas = lvGrupos.SelectedItems[0].SubItems[7].Text.Trim();
                        if (lvGrupos.SelectedItems[0].SubItems[8].Text.Trim() != "")
                            tal = lvGrupos.SelectedItems[0].SubItems[8].Text.Trim();
                        if (lvGrupos.SelectedItems[0].SubItems[9].Text.Trim() != "")
                            gle = lvGrupos.SelectedItems[0].SubItems[9].Text.Trim();
                        double dIt = 0, dIt2 = 0, dTaman = 0;
                        for (int i = 0; i < ids1.Count; i++)
                        {
                            ObjectId IDToModify = ids1[i];
                            DBObject db = tr.GetObject(IDToModify, OpenMode.ForWrite);
                            Polyline polyline = null;
                            Entity agkEntity = db as Entity;
                            // ADA stays only for open polylines. Closed ones become BEX.
                            string sTyp = "ADA";
                            int iIDX = -1;
                            AddRegAppTableRecord("AGKGROUP");
                            ResultBuffer ru = db.GetXDataForApplication("AGKGROUP");
                            if (ru != null)
                            {
                                ResultBufferEnumerator enumerator = ru.GetEnumerator();
                                while (enumerator.MoveNext())
                                {
                                    TypedValue value = enumerator.Current;
                                    if (value.TypeCode == 1000)
                                    {
                                        // The first ASCII string in AGKGROUP is the group index.
                                        // -1 means the entity is not in any group yet.
                                        iIDX = Convert.ToInt32(value.Value.ToString());
                                        break;
                                    }
                                }
                            }
                            // An entity whose AGKGROUP index already equals IDX is already in this
                            // group, so it is retagged but not counted toward the limits. The same
                            // entity reached twice through overlapping boundaries is therefore
                            // counted once, because its first pass writes IDX within this
                            // transaction.
                            if (IDX != iIDX)
                                dIt = dIt + 1;
                            // The exact type name is compared, so only the lightweight Polyline
                            // class counts as a polyline. Anything else, such as a point, is
                            // tagged FLG and counts as one vertex.
                            if (db.GetType().ToString() == "Autodesk.AutoCAD.DatabaseServices.Polyline")
                            {
                                polyline = db as Polyline;
                                if (polyline.Closed == true)
                                {
                                    sTyp = "BEX";
                                }
                                // Only vertices of entities new to this group are added. Points
                                // add 1 each.
                                if (IDX != iIDX)
                                    dIt2 = dIt2 + polyline.NumberOfVertices;
                            }
                            else
                            {
                                sTyp = "FLG";
                                if (IDX != iIDX)
                                    dIt2 = dIt2 + 1;
                            }

                            if (IDX != iIDX)
                            {
                                if (bQTD == true)
                                {
                                    if (dTotalPoly + dIt > dQTD)
                                    {
                                        MessageBox.Show(I18n.TXT("@CLASS_string60") + dQTD.ToString("0") + I18n.TXT("@CLASS_string66"), I18n.TXT("@CLASS_string61"),
                                            MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                        // Break stops before this entity is tagged, yet the commit
                                        // after the loop still keeps every entity tagged earlier.
                                        // With a limit of 10 and 8 already in the group, the 3rd
                                        // new entity stops the run and 2 are kept.
                                        break;
                                    }
                                }
                                if (bVER == true)
                                {
                                    if (dVertexTotal + dIt2 > dVER)
                                    {
                                        MessageBox.Show(I18n.TXT("@CLASS_string62") + dVER.ToString("0") + I18n.TXT("@CLASS_string66"), I18n.TXT("@CLASS_string63"),
                                            MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                        break;
                                    }
                                }
                                if (bTAM == true)
                                {
                                    // Estimated output size for the new entities only, added to
                                    // the size already stored on the group row. For example, 3 new
                                    // entities with 40 vertices give ShapefileSize(3, 40,
                                    // Polygon), which is compared with dTAM minus dTamTotal.
                                    dTaman = Teltano.GeoAPI.Utils.ShapefileSize(Convert.ToInt32(Math.Truncate(dIt)), Convert.ToInt32(Math.Truncate(dIt2)),
                                    GeometryType.Polygon);
                                    if (dTamTotal + dTaman > dTAM)
                                    {
                                        MessageBox.Show(I18n.TXT("@CLASS_string64") + dTAM.ToString("0") + " kb" + I18n.TXT("@CLASS_string66"), I18n.TXT("@CLASS_string65"),
                                            MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                        break;
                                    }
                                }
                            }
                            if (agkEntity != null)
                            {
                                

                                // The application must be registered in this drawing before XData
                                // naming it can be assigned.
                                AddRegAppTableRecord("AGKGROUP");
                                // Assigning XData replaces only the data for the application named
                                // in the buffer. AGKGROUP, AGKEXPORT and AGKDATA therefore coexist
                                // on the entity.
                                ru = new ResultBuffer(new TypedValue((int)DxfCode.ExtendedDataRegAppName, "AGKGROUP"),
                                new TypedValue((int)DxfCode.ExtendedDataAsciiString, IDX.ToString()));
                                agkEntity.XData = ru;
                                agkEntity.Color = COR;
                                ru.Dispose();

                                AddRegAppTableRecord("AGKEXPORT");
                                // Example value: "C1#F2#T3#G4#BEX". Fields are client, farm, plot,
                                // field and type, so none of them should contain '#'.
                                ru = new ResultBuffer(new TypedValue((int)DxfCode.ExtendedDataRegAppName, "AGKEXPORT"),
                                new TypedValue((int)DxfCode.ExtendedDataAsciiString, cli + "#" + fas + "#" + tal + "#" + gle + "#" + sTyp));
                                agkEntity.XData = ru;
                                agkEntity.Color = COR;
                                ru.Dispose();

                                if (polyline != null)
                                {
                                    if (polyline.Closed == true)
                                    {
                                        AddRegAppTableRecord("AGKDATA");
                                        // Closed polylines get four fields, open ones and points
                                        // three. Readers of AGKDATA must not assume a fixed field
                                        // count.
                                        ResultBuffer ru1 = new ResultBuffer(new TypedValue((int)DxfCode.ExtendedDataRegAppName, "AGKDATA"),
                                        new TypedValue((int)DxfCode.ExtendedDataAsciiString, "0#0#0#LIMITE EXTERNO"));
                                        polyline.XData = ru1;
                                        ru1.Dispose();
                                    }
                                    else
                                    {
                                        AddRegAppTableRecord("AGKDATA");
                                        ResultBuffer ru1 = new ResultBuffer(new TypedValue((int)DxfCode.ExtendedDataRegAppName, "AGKDATA"),
                                        new TypedValue((int)DxfCode.ExtendedDataAsciiString, "0#0#CURVA"));
                                        polyline.XData = ru1;
                                        ru1.Dispose();
                                    }
                                }
                                else
                                {
                                    AddRegAppTableRecord("AGKDATA");
                                    ResultBuffer ru1 = new ResultBuffer(new TypedValue((int)DxfCode.ExtendedDataRegAppName, "AGKDATA"),
                                    new TypedValue((int)DxfCode.ExtendedDataAsciiString, "0#0#FLAG"));
                                    agkEntity.XData = ru1;
                                    ru1.Dispose();
                                }

                            }
                        }
                        tr.Commit();
                    }
                    catch (Autodesk.AutoCAD.Runtime.Exception ex)
                    {
                        MessageBox.Show(ex.Message);
                        tr.Abort();
                    }
                    finally
                    {
                        tr.Dispose();
                    }
                }
            }
            Show();
        }
        /// <summary>
        /// Tags every lightweight polyline on the layer with group IDX. Unlike classify_objects, it
        /// checks no count, vertex or size limit and retags entities already in another group.
        /// </summary>
        public void classify_layer(Autodesk.AutoCAD.Colors.Color COR, string NOMELAYER, int IDX)
        {
            using (DocumentLock dl = Application.DocumentManager.MdiActiveDocument.LockDocument())
            {
                Document document = Application.DocumentManager.MdiActiveDocument;
                Editor editor = document.Editor;
                Database database = document.Database;
                TypedValue[] values = new TypedValue[2];
                values.SetValue(new TypedValue((int)DxfCode.Start, "LWPOLYLINE"), 0);
                // Layer-name filters accept wildcard patterns, so a name with '*' can match
                // several layers.
                values.SetValue(new TypedValue((int)DxfCode.LayerName, NOMELAYER), 1);
                PromptSelectionResult result;
                SelectionFilter filter = new SelectionFilter(values);
                result = editor.SelectAll(filter);
                if (result.Status == PromptStatus.OK)
                {
                    SelectionSet objSS = result.Value;
                    Transaction tr = database.TransactionManager.StartTransaction();
                    using (tr)
                    {
                        try
                        {
                            string cli = cbCLI.Text;
                            string fas = cbFAZ.Text;
                            string tal = cbTAL.Text;
                            string gle = cbGLE.Text;
                            // Same precedence as classify_objects: non-empty group row values
                            // replace the combo box text.
                            if (lvGrupos.SelectedItems[0].SubItems[6].Text.Trim() != "")
                                cli = lvGrupos.SelectedItems[0].SubItems[6].Text.Trim();
                            if (lvGrupos.SelectedItems[0].SubItems[7].Text.Trim() != "")
                                fas = lvGrupos.SelectedItems[0].SubItems[7].Text.Trim();
                            if (lvGrupos.SelectedItems[0].SubItems[8].Text.Trim() != "")
                                tal = lvGrupos.SelectedItems[0].SubItems[8].Text.Trim();
                            if (lvGrupos.SelectedItems[0].SubItems[9].Text.Trim() != "")
                                gle = lvGrupos.SelectedItems[0].SubItems[9].Text.Trim();
                            for (int i = 0; i < objSS.Count; i++)
                            {
                                ObjectId IDToModify = objSS.GetObjectIds()[i];
                                DBObject db = tr.GetObject(IDToModify, OpenMode.ForWrite);
                                Polyline polyline = null;
                                Entity agkEntity = db as Entity;
                                string sTyp = "ADA";
                                // The filter admits only lightweight polylines, so in practice
                                // every entity here takes the polyline branch.
                                if (db.GetType().ToString() == "Autodesk.AutoCAD.DatabaseServices.Polyline")
                                {
                                    polyline = db as Polyline;
                                    if (polyline.Closed == true)
                                    {
                                        sTyp = "BEX";
                                    }
                                }
                                else
                                {
                                    sTyp = "FLG";
                                }

                                if (agkEntity != null)
                                {
                                    AddRegAppTableRecord("AGKGROUP");
                                    ResultBuffer ru = new ResultBuffer(new TypedValue((int)DxfCode.ExtendedDataRegAppName, "AGKGROUP"),
                                    new TypedValue((int)DxfCode.ExtendedDataAsciiString, IDX.ToString()));
                                    agkEntity.XData = ru;
                                    agkEntity.Color = COR;
                                    ru.Dispose();

                                    AddRegAppTableRecord("AGKEXPORT");
                                    ru = new ResultBuffer(new TypedValue((int)DxfCode.ExtendedDataRegAppName, "AGKEXPORT"),
                                    new TypedValue((int)DxfCode.ExtendedDataAsciiString, cli + "#" + fas + "#" + tal + "#" + gle + "#" + sTyp));
                                    agkEntity.XData = ru;
                                    agkEntity.Color = COR;
                                    ru.Dispose();

                                    if (polyline != null)
                                    {
                                        if (polyline.Closed == true)
                                        {
                                            AddRegAppTableRecord("AGKDATA");
                                            ResultBuffer ru1 = new ResultBuffer(new TypedValue((int)DxfCode.ExtendedDataRegAppName, "AGKDATA"),
                                            new TypedValue((int)DxfCode.ExtendedDataAsciiString, "0#0#0#LIMITE EXTERNO"));
                                            polyline.XData = ru1;
                                            ru1.Dispose();
                                        }
                                        else
                                        {
                                            AddRegAppTableRecord("AGKDATA");
                                            ResultBuffer ru1 = new ResultBuffer(new TypedValue((int)DxfCode.ExtendedDataRegAppName, "AGKDATA"),
                                            new TypedValue((int)DxfCode.ExtendedDataAsciiString, "0#0#CURVA"));
                                            polyline.XData = ru1;
                                            ru1.Dispose();
                                        }
                                    }
                                    else
                                    {
                                        AddRegAppTableRecord("AGKDATA");
                                        ResultBuffer ru1 = new ResultBuffer(new TypedValue((int)DxfCode.ExtendedDataRegAppName, "AGKDATA"),
                                        new TypedValue((int)DxfCode.ExtendedDataAsciiString, "0#0#FLAG"));
                                        agkEntity.XData = ru1;
                                        ru1.Dispose();
                                    }

                                }

                            }

                            tr.Commit();
                            // Redraws after the commit so the new colours are visible.
                            editor.UpdateScreen();
                        }
                        catch (Autodesk.AutoCAD.Runtime.Exception ex)
                        {
                            MessageBox.Show(ex.Message);
                            tr.Abort();
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Registers a regAppTableRecord in the drawing's registered app table
        /// </summary>
        /// <param name="regAppName">The name of the RegAppTableRecord to be added.</param>
        private static void AddRegAppTableRecord(string regAppName)
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Editor ed = doc.Editor;
            Database db = doc.Database;
            // Opens its own transaction, which nests inside the caller's when one is active. The
            // Has check makes repeated calls per entity harmless.
            Transaction tr = doc.TransactionManager.StartTransaction();
            using (tr)
            {
                // Get the RegApp table in read mode
                RegAppTable rat = (RegAppTable)tr.GetObject(db.RegAppTableId, OpenMode.ForRead, false);
                if (!rat.Has(regAppName))
                {
                    // The table is reopened for write only when a record is actually added.
                    rat.UpgradeOpen();
                    RegAppTableRecord ratr = new RegAppTableRecord();
                    ratr.Name = regAppName;
                    rat.Add(ratr);
                    tr.AddNewlyCreatedDBObject(ratr, true);
                }
                tr.Commit();
            }
        }
        private void btnSair_Click(object sender, System.EventArgs e)
        {
            // Cancel lets the caller tell closing from a completed action.
            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Close();
            Autodesk.AutoCAD.Internal.Utils.SetFocusToDwgView();
        }
        private void lvGrupos_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Layer classification reads SelectedItems[0], so it is enabled only with exactly one
            // group row selected.
            if (lvGrupos.SelectedItems.Count == 1)
            {
                cbLayers.Enabled = true;
                btnLayers.Enabled = true;
            }
            else
            {
                cbLayers.Enabled = false;
                btnLayers.Enabled = false;
            }

        }
    }
}
