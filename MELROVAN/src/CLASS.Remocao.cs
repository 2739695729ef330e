using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using AGK_Translation_Loader;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using Color = System.Drawing.Color;
using PolylineModel = Autodesk.AutoCAD.DatabaseServices.Polyline;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;
using Point = System.Drawing.Point;

namespace MELROVAN
{
    public partial class CLASS : Form
    {
        public static string[] atualiza_legenda_classificacao(string[] CORES)
        {
            // Entity colours are written here, and a write outside a command needs the document
            // lock.
            using (Application.DocumentManager.MdiActiveDocument.LockDocument())
            {
                var doc = Application.DocumentManager.MdiActiveDocument;
                var ed = doc.Editor;
                var db = doc.Database;

                // A list copy is used so colours can be appended without touching the caller's
                // array.
                var coresUpdate = CORES.ToList();

                var valSBC = new[]
                    {
                        new TypedValue((int) DxfCode.Operator, "<OR"),
                        new TypedValue((int) DxfCode.Start, "LWPOLYLINE"),
                        new TypedValue((int) DxfCode.Start, "POINT"),
                        new TypedValue((int) DxfCode.Operator, "OR>"),
                        new TypedValue((int) DxfCode.ExtendedDataRegAppName, "AGKGROUP")
                    };

                PromptSelectionResult psr;
                var sfSRF = new SelectionFilter(valSBC);

                psr = ed.SelectAll(sfSRF);

                // When nothing matches, LIDX and LGRUPOS are not reset. They keep whatever the
                // previous call left in them.
                if (psr.Status == PromptStatus.OK)
                {
                    var ss = psr.Value;

                    var trx = db.TransactionManager.StartTransaction();

                    using (trx)
                    {
                        // Only AutoCAD runtime exceptions are caught here. Any other exception
                        // leaves through the using block, which disposes the uncommitted
                        // transaction and drops every colour set so far.
                        try
                        {
                            // Both lists are rebuilt from scratch on each call, so the tallies
                            // reflect only the entities found now.
                            LIDX = new List<int>();
                            LGRUPOS = new List<GRUPOS_CLA>();
                            var corGrupo = new Dictionary<int, Autodesk.AutoCAD.Colors.Color>();

                            for (var i = 0; i < ss.Count; i++)
                            {
                                var objectId = ss.GetObjectIds()[i];

                                var objSBC = trx.GetObject(objectId, OpenMode.ForWrite);
                                var entSBC = objSBC as Entity;
                                var vertices = 1;
                                // The match is on the exact type name, so only lightweight
                                // polylines report their vertex count. Points keep the default of
                                // one.
                                if (objSBC.GetType().ToString() == "Autodesk.AutoCAD.DatabaseServices.Polyline")
                                {
                                    vertices = ((PolylineModel)objSBC).NumberOfVertices;
                                }

                                var CLI = "";
                                var FAZ = "";
                                var TAL = "";
                                var GLE = "";

                                if ((entSBC != null))
                                {
                                    AddRegAppTableRecord("AGKGROUP");

                                    var rb = entSBC.GetXDataForApplication("AGKGROUP");

                                    var IDX = -1;
                                    var gru = new GRUPOS_CLA();

                                    if (rb != null)
                                    {
                                        {
                                            var withBlock = rb.GetEnumerator();
                                            // Every string in the AGKGROUP data is treated as a
                                            // group code. An entity with several codes is counted
                                            // in each of those groups and keeps the colour of the
                                            // last one.
                                            while (withBlock.MoveNext())
                                            {
                                                var typSBC2 = withBlock.Current;
                                                if (typSBC2.TypeCode == 1000)
                                                {
                                                    // Convert.ToInt32 throws for a code that is not an
                                                    // integer string.
                                                    if (!LIDX.Contains(Convert.ToInt32(typSBC2.Value)))
                                                    {
                                                        LIDX.Add(Convert.ToInt32(typSBC2.Value));
                                                        gru = new GRUPOS_CLA();
                                                        gru.COD = Convert.ToInt32(typSBC2.Value);
                                                        gru.VERTICES = vertices;
                                                        gru.ENTIDADES = 1;
                                                        
                                                        var cor2 = Convert.ToInt32(typSBC2.Value);
                                                        if ((cor2 >= coresUpdate.Count))
                                                        {
                                                            // Math.DivRem writes the remainder through the out
                                                            // argument, and cor2 keeps that remainder.
                                                            Math.DivRem(cor2, coresUpdate.Count, out cor2);
                                                        }

                                                        // This fallback is the ARGB integer 1, which is R 0,
                                                        // G 0, B 1. A group whose colour lookup fails is
                                                        // drawn in that near-black RGB.
                                                        var color = Color.FromArgb(1);
                                                        try
                                                        {
                                                            // LookUpRgb turns a colour index into a packed RGB
                                                            // integer. Convert.ToByte throws for text that is
                                                            // not a number from 0 to 255, and the catch below
                                                            // then keeps the fallback. Only R, G and B are used
                                                            // afterwards, so the alpha of this Color does not
                                                            // matter.
                                                            color = Color.FromArgb(EntityColor.LookUpRgb(Convert.ToByte(coresUpdate[cor2])));
                                                            // Each new group appends the colour entry it used.
                                                            // The returned array therefore grows by one for
                                                            // every new group whose lookup succeeded, while the
                                                            // caller's CORES array is left unchanged.
                                                            coresUpdate.Add(coresUpdate[cor2]);
                                                        }
                                                        catch
                                                        {
                                                            color = Color.FromArgb(1);
                                                        }

                                                        LGRUPOS.Add(gru);
                                                        IDX = LGRUPOS.Count - 1;
                                                        
                                                        var col = Autodesk.AutoCAD.Colors.Color.FromRgb(
                                                            color.R, color.G, color.B);
                                                        entSBC.Color = col;
                                                        corGrupo[gru.COD] = col;
                                                    }
                                                    else
                                                    {
                                                        // LIDX and LGRUPOS are always appended together, so
                                                        // a code's position in LIDX is its group's position
                                                        // in LGRUPOS.
                                                        IDX = LIDX.IndexOf(Convert.ToInt32(typSBC2.Value));
                                                        LGRUPOS[IDX].VERTICES = LGRUPOS[IDX].VERTICES + vertices;
                                                        LGRUPOS[IDX].ENTIDADES = LGRUPOS[IDX].ENTIDADES + 1;
                                                        
                                                        // The colour given to this group's first entity is
                                                        // reused.
                                                        var col = corGrupo[Convert.ToInt32(typSBC2.Value)];
                                                        entSBC.Color = col;
                                                    }
                                                }
                                            }
                                        }
                                        rb.Dispose();
                                    }
                                    
                                    AddRegAppTableRecord("AGKEXPORT");
                                    rb = entSBC.GetXDataForApplication("AGKEXPORT");
                                    if (rb != null)
                                    {
                                        var withBlock = rb.GetEnumerator();
                                        while (withBlock.MoveNext())
                                        {
                                            var typSBC2 = withBlock.Current;
                                            if (typSBC2.TypeCode == 1000)
                                            {
                                                // The AGKEXPORT string must hold at least five
                                                // '#'-separated fields, e.g. "A#B#C#D#E". The fifth
                                                // is read only so that a shorter string throws here,
                                                // before any label is stored.
                                                var strFAZ = typSBC2.Value.ToString().Split('#');
                                                CLI = strFAZ[0];
                                                FAZ = strFAZ[1];
                                                TAL = strFAZ[2];
                                                GLE = strFAZ[3];
                                                _ = strFAZ[4];

                                                // IDX is the group of the last AGKGROUP code read
                                                // for this entity. Every entity overwrites its
                                                // group's labels, so a group shows the labels of the
                                                // last entity processed.
                                                LGRUPOS[IDX].CLIENTE = CLI;
                                                LGRUPOS[IDX].FAZENDA = FAZ;
                                                LGRUPOS[IDX].TALHAO = TAL;
                                                LGRUPOS[IDX].GLEBA = GLE;
                                            }
                                        }
                                    }
                                    rb?.Dispose();
                                }
                            }
                            
                            trx.Commit();
                        }
                        catch (Autodesk.AutoCAD.Runtime.Exception ex)
                        {
                            MessageBox.Show(ex.Message);
                            trx.Abort();
                        }
                    }
                }

                // With no matching entities this returns an unchanged copy of CORES.
                return coresUpdate.ToArray();
            }
        }

        private void lvGrupos_Click(object sender, EventArgs e)
        {
            var p = lvGrupos.PointToClient(MousePosition);
            var info = lvGrupos.HitTest(p);
            var item = info.Item; 
            var index = item.Index;
            // The column is found from the clicked subitem. Column 0 has no action, column 1
            // reapplies the row's colour to its group, and column 2 removes the group.
            var minhaColuna = item.SubItems.IndexOf(info.SubItem);
            var conteudoCelula = item.SubItems[minhaColuna].Text;

            if (minhaColuna == 1)
            {
                if (lvGrupos.SelectedItems.Count > 0)
                {
                    var col = Autodesk.AutoCAD.Colors.Color.FromRgb(lvGrupos.SelectedItems[0].BackColor.R,
                        lvGrupos.SelectedItems[0].BackColor.G, lvGrupos.SelectedItems[0].BackColor.B);
                    // The row index is passed as the group number, and the row's background colour
                    // as the colour to apply.
                    classify_objects(col, lvGrupos.SelectedItems[0].Index, chkLimQtd.Checked,
                        Convert.ToDouble(nrLimQtd.Value), chkLimTam.Checked, Convert.ToDouble(nrLimTam.Value),
                        chkLimVer.Checked, Convert.ToDouble(nrLimVer.Value));
                    
                    // The list is rebuilt so the counts reflect the change just made.
                    monta_lv_classificacao();
                }
            }
            else if (minhaColuna == 2)
            {
                // This branch has no selection check, unlike column 1.
                // Remover_Classificacao_Especifica reads the first selected row directly.
                Remover_Classificacao_Especifica();
            }
        }

        private void button1_Click(object sender, EventArgs e)
        {
            Remover_Classificacao();
        }

        private void Remover_Classificacao()
        {
            using (Application.DocumentManager.MdiActiveDocument.LockDocument())
            {
                var doc = Application.DocumentManager.MdiActiveDocument;
                var ed = doc.Editor;
                var db = doc.Database;

                // The form is hidden and focus moved to the drawing so the user can pick entities.
                // Show at the end brings the form back.
                this.Hide();
                Autodesk.AutoCAD.Internal.Utils.SetFocusToDwgView();

                ed.WriteMessage(I18n.TXT("@CLASS_string24"));

                var valSBC = new[]
                    {
                        new TypedValue((int) DxfCode.Operator, "<OR"),
                        new TypedValue((int) DxfCode.Start, "LWPOLYLINE"),
                        new TypedValue((int) DxfCode.Start, "POINT"),
                        new TypedValue((int) DxfCode.Operator, "OR>"),
                        new TypedValue((int) DxfCode.ExtendedDataRegAppName, "AGKGROUP")
                    };
                PromptSelectionResult psr;
                var sfSRF = new SelectionFilter(valSBC);

                // First the user is asked to pick grouped polylines and points directly.
                psr = ed.GetSelection(sfSRF);

                var crossing = false;
                var ObjectIdCrossing = new List<ObjectId>();
                // A cancelled or empty pick switches to boundary mode. Everything crossing the
                // chosen closed outlines is collected instead.
                if (psr.Status != PromptStatus.OK)
                {
                    crossing = true;
                    ed.WriteMessage(I18n.TXT("@CLASS_string25"));

                    // Group 70 holds the lightweight polyline flags. 1 is closed and 129 is closed
                    // plus linetype generation (1 + 128). The match is exact, so open outlines and
                    // other flag combinations are not offered.
                    var valSRF = new[]
                    {
                        new TypedValue((int) DxfCode.Operator, "<AND"),
                        new TypedValue((int) DxfCode.Start, "LWPOLYLINE"),
                        new TypedValue((int) DxfCode.Operator, "<OR"),
                        new TypedValue((int) DxfCode.Int16, 1),
                        new TypedValue((int) DxfCode.Int16, 129),
                        new TypedValue((int) DxfCode.Operator, "OR>"),
                        new TypedValue((int) DxfCode.Operator, "AND>")
                    };

                    var sfSRA = new SelectionFilter(valSRF);
                    psr = ed.GetSelection(sfSRA);
                    if (psr.Status == PromptStatus.OK)
                    {
                        var ss = psr.Value;

                        var trx = db.TransactionManager.StartTransaction();

                        var pLine = new Point3dCollection();

                        using (trx)
                        {
                            try
                            {
                                for (var i = 0; i < ss.Count; i++)
                                {
                                    var objectId = ss.GetObjectIds()[i];

                                    var boundary = trx.GetObject(objectId, OpenMode.ForRead) as Polyline;
                                    if (boundary != null)
                                    {
                                        pLine = new Point3dCollection();
                                        for (var g = 0; g < boundary.NumberOfVertices; g++)
                                        {
                                            // Each vertex is kept only once, so a repeated vertex
                                            // does not enter the polygon twice.
                                            if (!pLine.Contains(boundary.GetPoint3dAt(g)
                                                    .TransformBy(ed.CurrentUserCoordinateSystem)))
                                            {
                                                pLine.Add(boundary.GetPoint3dAt(g)
                                                    .TransformBy(ed.CurrentUserCoordinateSystem));
                                            }
                                        }

                                        var valCross = new[]
                                        {
                                            new TypedValue((int) DxfCode.Operator, "<OR"),
                                            new TypedValue((int) DxfCode.Start, "LWPOLYLINE"),
                                            new TypedValue((int) DxfCode.Start, "POINT"),
                                            new TypedValue((int) DxfCode.Operator, "OR>")
                                        };

                                        // The crossing filter has no AGKGROUP condition. Ungrouped
                                        // items and the boundary itself are collected too, and the
                                        // loop below changes only items that carry the data.
                                        sfSRF = new SelectionFilter(valCross);

                                        var crossResult = ed.SelectCrossingPolygon(pLine, sfSRF);
                                        if (crossResult.Status == PromptStatus.OK)
                                        {
                                            var ssCrossin = crossResult.Value;

                                            for (var x = 0; x < ssCrossin.Count; x++)
                                            {
                                                var objectIdCross = ssCrossin.GetObjectIds()[x];
                                                // Ids from all boundaries go into one list, so an
                                                // item crossed by two outlines appears twice.
                                                // Clearing it a second time changes nothing.
                                                ObjectIdCrossing.Add(objectIdCross);
                                            }
                                        }
                                    }
                                }

                                trx.Commit();
                            }
                            catch (Autodesk.AutoCAD.Runtime.Exception ex)
                            {
                                MessageBox.Show(ex.Message);
                                trx.Abort();
                            }
                        }
                    }
                }

                // In boundary mode psr holds the boundary selection. Its own ids are then replaced
                // by ObjectIdCrossing.
                if (psr.Status == PromptStatus.OK)
                {
                    var ss = psr.Value;

                    var trx = db.TransactionManager.StartTransaction();
                    using (trx)
                    {
                        try
                        {
                            // The tallies are emptied because the entities they counted are about
                            // to lose their group data.
                            LIDX = new List<int>();
                            LGRUPOS = new List<GRUPOS_CLA>();

                            var objectIdEnv = ss.GetObjectIds().ToList();
                            if (crossing)
                            {
                                objectIdEnv = ObjectIdCrossing.ToList();
                            }
                            for (var i = 0; i < objectIdEnv.Count; i++)
                            {
                                var objectId = objectIdEnv[i];
                                var entSBC = trx.GetObject(objectId, OpenMode.ForWrite) as Entity;
                                if ((entSBC != null))
                                {
                                    AddRegAppTableRecord("AGKGROUP");
                                    var rb = entSBC.GetXDataForApplication("AGKGROUP");
                                    if (rb != null)
                                    {
                                        entSBC.UpgradeOpen();
                                        // Assigning XData that holds only the application name
                                        // removes all data stored under that name.
                                        entSBC.XData = new ResultBuffer(new TypedValue((int)DxfCode.ExtendedDataRegAppName, "AGKGROUP"));
                                        // Index 256 is ByLayer, which drops the group colour.
                                        entSBC.ColorIndex = 256;
                                        rb.Dispose();
                                    }

                                    AddRegAppTableRecord("AGKEXPORT");
                                    rb = entSBC.GetXDataForApplication("AGKEXPORT");
                                    if (rb != null)
                                    {
                                        entSBC.UpgradeOpen();
                                        entSBC.XData = new ResultBuffer(new TypedValue((int)DxfCode.ExtendedDataRegAppName, "AGKEXPORT"));
                                        rb.Dispose();
                                    }
                                    
                                    AddRegAppTableRecord("AGKDATA");
                                    rb = entSBC.GetXDataForApplication("AGKDATA");
                                    if (rb != null)
                                    {
                                        entSBC.UpgradeOpen();
                                        entSBC.XData = new ResultBuffer(new TypedValue((int)DxfCode.ExtendedDataRegAppName, "AGKDATA"));
                                        rb.Dispose();
                                    }
                                }
                            }

                            trx.Commit();
                        }
                        catch
                        {
                            // Any failure aborts the whole run, so either every removal in this
                            // transaction is kept or none is.
                            trx.Abort();
                        }
                    }
                }
                
                Show();
                monta_lv_classificacao();
            }
        }

        private void Remover_Classificacao_Especifica()
        {
            using (Application.DocumentManager.MdiActiveDocument.LockDocument())
            {
                // The selected row index is the group code being removed, and it is read before
                // the form is hidden.
                var IdxPesquisa = lvGrupos.SelectedItems[0].Index;

                var doc = Application.DocumentManager.MdiActiveDocument;
                var ed = doc.Editor;
                var db = doc.Database;

                this.Hide();
                Autodesk.AutoCAD.Internal.Utils.SetFocusToDwgView();

                ed.WriteMessage(I18n.TXT("@CLASS_string24"));

                var valSBC = new[]
                    {
                        new TypedValue((int) DxfCode.Operator, "<OR"),
                        new TypedValue((int) DxfCode.Start, "LWPOLYLINE"),
                        new TypedValue((int) DxfCode.Start, "POINT"),
                        new TypedValue((int) DxfCode.Operator, "OR>"),
                        new TypedValue((int) DxfCode.ExtendedDataRegAppName, "AGKGROUP")
                    };
                PromptSelectionResult psr;
                var sfSRF = new SelectionFilter(valSBC);

                // The whole drawing is selected by default. Answering No replaces that with a
                // manual pick, and a cancelled pick falls back to boundary mode.
                psr = ed.SelectAll(sfSRF);
                if (MessageBox.Show(I18n.TXT("@CLASS_string26"), I18n.TXT("@CLASS_string27"), MessageBoxButtons.YesNo) == DialogResult.No)
                {
                    psr = ed.GetSelection(sfSRF);
                }

                var crossing = false;
                var ObjectIdCrossing = new List<ObjectId>();
                if (psr.Status != PromptStatus.OK)
                {
                    crossing = true;
                    ed.WriteMessage(I18n.TXT("@CLASS_string25"));

                    var valSRF = new[]
                    {
                        new TypedValue((int) DxfCode.Operator, "<AND"),
                        new TypedValue((int) DxfCode.Start, "LWPOLYLINE"),
                        new TypedValue((int) DxfCode.Operator, "<OR"),
                        new TypedValue((int) DxfCode.Int16, 1),
                        new TypedValue((int) DxfCode.Int16, 129),
                        new TypedValue((int) DxfCode.Operator, "OR>"),
                        new TypedValue((int) DxfCode.Operator, "AND>")
                    };

                    var sfSRA = new SelectionFilter(valSRF);
                    psr = ed.GetSelection(sfSRA);
                    if (psr.Status == PromptStatus.OK)
                    {
                        var ss = psr.Value;

                        var trx = db.TransactionManager.StartTransaction();

                        var pLine = new Point3dCollection();

                        using (trx)
                        {
                            try
                            {
                                for (var i = 0; i < ss.Count; i++)
                                {
                                    var objectId = ss.GetObjectIds()[i];

                                    var boundary = trx.GetObject(objectId, OpenMode.ForRead) as Polyline;
                                    if (boundary != null)
                                    {
                                        pLine = new Point3dCollection();
                                        for (var g = 0; g < boundary.NumberOfVertices; g++)
                                        {
                                            if (!pLine.Contains(boundary.GetPoint3dAt(g)
                                                    .TransformBy(ed.CurrentUserCoordinateSystem)))
                                            {
                                                pLine.Add(boundary.GetPoint3dAt(g)
                                                    .TransformBy(ed.CurrentUserCoordinateSystem));
                                            }
                                        }

                                        var valCross = new[]
                                        {
                                            new TypedValue((int) DxfCode.Operator, "<OR"),
                                            new TypedValue((int) DxfCode.Start, "LWPOLYLINE"),
                                            new TypedValue((int) DxfCode.Start, "POINT"),
                                            new TypedValue((int) DxfCode.Operator, "OR>")
                                        };

                                        sfSRF = new SelectionFilter(valCross);

                                        var crossResult = ed.SelectCrossingPolygon(pLine, sfSRF);
                                        if (crossResult.Status == PromptStatus.OK)
                                        {
                                            var ssCrossin = crossResult.Value;

                                            for (var x = 0; x < ssCrossin.Count; x++)
                                            {
                                                var objectIdCross = ssCrossin.GetObjectIds()[x];
                                                ObjectIdCrossing.Add(objectIdCross);
                                            }
                                        }
                                    }
                                }

                                trx.Commit();
                            }
                            catch (Autodesk.AutoCAD.Runtime.Exception ex)
                            {
                                MessageBox.Show(ex.Message);
                                trx.Abort();
                            }
                        }
                    }
                }

                if (psr.Status == PromptStatus.OK)
                {
                    var ss = psr.Value;

                    var trx = db.TransactionManager.StartTransaction();
                    using (trx)
                    {
                        try
                        {
                            LIDX = new List<int>();
                            LGRUPOS = new List<GRUPOS_CLA>();

                            var objectIdEnv = ss.GetObjectIds().ToList();
                            if (crossing)
                            {
                                objectIdEnv = ObjectIdCrossing.ToList();
                            }
                            for (var i = 0; i < objectIdEnv.Count; i++)
                            {
                                var objectId = objectIdEnv[i];
                                var entSBC = trx.GetObject(objectId, OpenMode.ForWrite) as Entity;
                                if ((entSBC != null))
                                {
                                    AddRegAppTableRecord("AGKGROUP");
                                    var rb = entSBC.GetXDataForApplication("AGKGROUP");
                                    // Items without group data, such as those gathered by the
                                    // crossing fallback, are skipped.
                                    if (rb != null)
                                    {
                                        var IdxCoto = -1;
                                        {
                                            var withBlock = rb.GetEnumerator();
                                            while (withBlock.MoveNext())
                                            {
                                                var typSBC2 = withBlock.Current;
                                                if (typSBC2.TypeCode == 1000)
                                                {
                                                    // Only the first code string is compared, so an
                                                    // entity that belongs to several groups matches on
                                                    // its first one only.
                                                    IdxCoto = Convert.ToInt32(typSBC2.Value.ToString());
                                                    break;
                                                }
                                            }
                                        }

                                        // Entities of other groups are left untouched. A match
                                        // clears the AGKGROUP, AGKEXPORT and AGKDATA data, whether
                                        // or not each one was present.
                                        if (IdxCoto == IdxPesquisa)
                                        {
                                            entSBC.UpgradeOpen();
                                            entSBC.XData = new ResultBuffer(new TypedValue((int)DxfCode.ExtendedDataRegAppName, "AGKGROUP"));
                                            entSBC.ColorIndex = 256;
                                            
                                            entSBC.UpgradeOpen();
                                            entSBC.XData = new ResultBuffer(new TypedValue((int)DxfCode.ExtendedDataRegAppName, "AGKEXPORT"));
                                            
                                            entSBC.UpgradeOpen();
                                            entSBC.XData = new ResultBuffer(new TypedValue((int)DxfCode.ExtendedDataRegAppName, "AGKDATA"));
                                        }

                                        rb.Dispose();
                                    }
                                }
                            }

                            trx.Commit();
                        }
                        catch (System.Exception ex)
                        {
                            MessageBox.Show(ex.Message);
                            trx.Abort();
                        }
                    }
                }
                
                Show();
                monta_lv_classificacao();
            }
        }

        private void cbCLI_SelectedIndexChanged(object sender, EventArgs e)
        {
            troca_CLI();
        }

        private void cbFAZ_SelectedIndexChanged(object sender, EventArgs e)
        {
            add_FAZ();
        }
    }
}
