using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Internal;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.LayerManager;
using Autodesk.Gis.Map;
using static AGK_Translation_Loader.I18n;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using Color = System.Drawing.Color;

namespace MELROVAN
{
    public partial class CLASS : Form
    {
        private void button8_Click(object sender, EventArgs e)
        {
            TITULOLEG = TXT("@CLASS_string38");
            // Acesso ao banco de dados
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Editor ED = doc.Editor;
            Database db = doc.Database;

            // Cria os parametros de pesquisa  <OR , LWPOLYLINE , Point , OR>   , AGKExport
            TypedValue[] filter = new TypedValue[5] { new TypedValue((int)DxfCode.Operator, "<OR"), new TypedValue((int)DxfCode.Start, @"LWPOLYLINE"), new TypedValue((int)DxfCode.Start, @"POINT"), new TypedValue((int)DxfCode.Operator, "OR>"), new TypedValue((int)DxfCode.ExtendedDataRegAppName, @"AGKEXPORT") };

            PromptSelectionResult selection;
            SelectionFilter f = new SelectionFilter(filter);
            selection = ED.SelectAll(f);
            if ((selection.Status == PromptStatus.OK))
            {
                atu_botoes("Grupo");
                MAPA_TEMATICO(selection, "GRUPO");
            }

        }

        private void button9_Click(object sender, EventArgs e)
        {
            // Acesso ao banco de dados
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Editor ED = doc.Editor;
            Database db = doc.Database;

            // Cria os parametros de pesquisa 
            TypedValue[] filter = new TypedValue[2] { new TypedValue((int)DxfCode.Start, @"LWPOLYLINE"), new TypedValue((int)DxfCode.ExtendedDataRegAppName, @"AGKEXPORT") };

            PromptSelectionResult selection;
            SelectionFilter f = new SelectionFilter(filter);
            selection = ED.SelectAll(f);
            if ((selection.Status == PromptStatus.OK))
            {
                atu_botoes("Clear");
                MAPA_TEMATICO(selection, "CLEAR");
            }
        }

        private void button10_Click(object sender, EventArgs e)
        {
            TITULOLEG = TXT("@CLASS_string39");
            // Acesso ao banco de dados
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Editor ED = doc.Editor;
            Database db = doc.Database;

            // Cria os parametros de pesquisa  <OR , LWPOLYLINE , Point , OR>   , AGKExport
            TypedValue[] filter = new TypedValue[5] { new TypedValue((int)DxfCode.Operator, "<OR"), new TypedValue((int)DxfCode.Start, @"LWPOLYLINE"), new TypedValue((int)DxfCode.Start, @"POINT"), new TypedValue((int)DxfCode.Operator, "OR>"), new TypedValue((int)DxfCode.ExtendedDataRegAppName, @"AGKEXPORT") };

            PromptSelectionResult selection;
            SelectionFilter f = new SelectionFilter(filter);
            selection = ED.SelectAll(f);
            if ((selection.Status == PromptStatus.OK))
            {
                atu_botoes("Nome");
                MAPA_TEMATICO(selection, "NOME");
            }
        }

        public void monta_lvlegenda(List<List<string>> ITENSLEG)
        {
            lvLeg.Items.Clear();
            // Clear also removes the columns, so re-adding them below does not duplicate them on
            // repeated calls.
            lvLeg.Clear();
            lvLeg.View = System.Windows.Forms.View.Details;
            lvLeg.Columns.Add(TXT("@CLASS_string40"));
            lvLeg.Columns.Add(TXT("@CLASS_string41"));
            lvLeg.Columns.Add(TXT("@CLASS_string42"));
            lvLeg.Columns.Add(TXT("@CLASS_string43"));
            lvLeg.Columns.Add(TXT("@CLASS_string44"));

            lvLeg.Columns[0].Width = 150;
            lvLeg.Columns[1].Width = 400;
            lvLeg.Columns[2].Width = 120;
            lvLeg.Columns[3].Width = 120;
            lvLeg.Columns[4].Width = 150;

            lvLeg.Columns[0].TextAlign = HorizontalAlignment.Center;
            lvLeg.Columns[1].TextAlign = HorizontalAlignment.Center;
            lvLeg.Columns[2].TextAlign = HorizontalAlignment.Center;
            lvLeg.Columns[3].TextAlign = HorizontalAlignment.Center;
            lvLeg.Columns[4].TextAlign = HorizontalAlignment.Center;

            // Entries are sorted by name. Reassigning the parameter leaves the caller's list in
            // its original order.
            ITENSLEG = ITENSLEG.OrderBy(list => list[1]).ToList();

            for (int i = 0; i < ITENSLEG.Count; i++)
            {
                var itm = new ListViewItem(new[] { "", "", "", "", "" });
                lvLeg.Items.Add(itm);
                // Without this the sub-item background colour is ignored and the swatch in column
                // 0 does not show.
                lvLeg.Items[i].UseItemStyleForSubItems = false;
                // Element 0 must be "R,G,B" with each part from 0 to 255, or parsing or FromArgb
                // throws. Column 0 shows only the colour and has no text.
                string[] colos = ITENSLEG[i][0].Split(',');
                Color CorDoTexto = System.Drawing.Color.FromArgb(System.Convert.ToInt32(colos[0]), System.Convert.ToInt32(colos[1]), System.Convert.ToInt32(colos[2]));
                lvLeg.Items[i].SubItems[0].BackColor = CorDoTexto;
                lvLeg.Items[i].SubItems[1].Text = ITENSLEG[i][1];
                lvLeg.Items[i].SubItems[2].Text = ITENSLEG[i][2];
                lvLeg.Items[i].SubItems[3].Text = ITENSLEG[i][3];
                lvLeg.Items[i].SubItems[4].Text = ITENSLEG[i][4];
            }
        }

        /// <summary>
        /// Places the legend as a model-space table with a totals row. Each entry holds "R,G,B",
        /// name, two integer counts and a decimal total.
        /// </summary>
        public void Inserir_Legenda_Tema(List<List<string>> DADOS, string TITULOLEG)
        {
            using (Application.DocumentManager.MdiActiveDocument.LockDocument())
            {
                Document doc = Application.DocumentManager.MdiActiveDocument;
                Database db = doc.Database;
                Editor ed = doc.Editor;

                // The form is hidden so the user can pick the insertion point in the drawing. It
                // is shown again whether or not a point was given.
                this.Hide();
                Autodesk.AutoCAD.Internal.Utils.SetFocusToDwgView();

                PromptPointResult ponto;
                PromptPointOptions pts = new PromptPointOptions(TXT("@CLASS_string45"));

                ponto = ed.GetPoint(pts);
                if ((ponto.Status == PromptStatus.OK))
                {
                    Table table = new Autodesk.AutoCAD.DatabaseServices.Table();
                    table.TableStyle = db.Tablestyle;
                    // Row layout: row 0 holds the title, row 1 the headers, rows 2 to Count+1 the
                    // entries, and the last row the totals. For example, four entries give seven
                    // rows with the totals in row 6.
                    table.SetSize(DADOS.Count + 3, 5);
                    table.SetRowHeight(50);
                    table.SetColumnWidth(100);
                    table.Position = ponto.Value;

                    // define row1 cell style
                    table.Cells[0, 0].TextHeight = 10;
                    table.Cells[0, 0].Alignment = CellAlignment.MiddleCenter;
                    table.Cells[0, 0].TextString = TITULOLEG;
                    table.SetRowHeight(30);

                    // define row 2 cell style
                    table.Rows[1].TextHeight = 10;
                    table.Cells[1, 0].TextString = TXT("@CLASS_string40");

                    table.Cells[1, 1].TextString = TXT("@CLASS_string41");
                    table.Cells[1, 2].TextString = TXT("@CLASS_string42");
                    table.Cells[1, 3].TextString = TXT("@CLASS_string43");
                    table.Cells[1, 4].TextString = TXT("@CLASS_string44");

                    int somat = 0;
                    int somt = 0;
                    double xsomt = 0;

                    for (int i = 0; i < DADOS.Count; i++)
                    {
                        table.Rows[i + 2].TextHeight = 10;
                        table.Rows[i + 2].Alignment = CellAlignment.MiddleCenter;
                        string[] cores = DADOS[i][0].Split(',');
                        byte cr1 = System.Convert.ToByte(cores[0]);
                        byte cr2 = System.Convert.ToByte(cores[1]);
                        byte cr3 = System.Convert.ToByte(cores[2]);
                        table.Cells[i + 2, 0].BackgroundColor = Autodesk.AutoCAD.Colors.Color.FromRgb(cr1, cr2, cr3);
                        table.Cells[i + 2, 1].TextString = DADOS[i][1];
                        table.Cells[i + 2, 2].TextString = DADOS[i][2];
                        table.Cells[i + 2, 3].TextString = DADOS[i][3];
                        table.Cells[i + 2, 4].TextString = DADOS[i][4];

                        // Columns 2 and 3 must parse as whole numbers and column 4 as a number in
                        // the current culture. Otherwise Convert throws and the table is never
                        // added. For example, areas "1.5" and "2.25" total "3.75".
                        somat += System.Convert.ToInt32(DADOS[i][2]);
                        somt += System.Convert.ToInt32(DADOS[i][3]);
                        xsomt += System.Convert.ToDouble(DADOS[i][4]);
                    }

                    // The first two cells of the totals row are merged so the label spans the
                    // colour and name columns.
                    Autodesk.AutoCAD.DatabaseServices.CellRange merge_range1 = Autodesk.AutoCAD.DatabaseServices.CellRange.Create(table, DADOS.Count + 2, 0, DADOS.Count + 2, 1);
                    table.MergeCells(merge_range1);

                    table.Rows[DADOS.Count + 2].TextHeight = 10;
                    table.Rows[DADOS.Count + 2].Alignment = CellAlignment.MiddleCenter;
                    table.Cells[DADOS.Count + 2, 0].TextString = "TOTAIS ";
                    table.Cells[DADOS.Count + 2, 2].TextString = somat.ToString("0");
                    table.Cells[DADOS.Count + 2, 3].TextString = somt.ToString("0");
                    table.Cells[DADOS.Count + 2, 4].TextString = xsomt.ToString("0.00");

                    // The layout is generated while the table is still outside the database,
                    // before it is appended to model space.
                    table.GenerateLayout();
                    // Открываем транзакцию для произведения записи в БД
                    Transaction tr = doc.TransactionManager.StartTransaction();
                    using (tr)
                    {
                        // Получаем таблицу блоков для получения доступа к блоку Model Space
                        BlockTable bt;
                        bt = (BlockTable)tr.GetObject(doc.Database.BlockTableId, OpenMode.ForRead, false);
                        // Открываем блок Model Space на запись
                        BlockTableRecord btr;
                        btr = (BlockTableRecord)tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite, false);
                        btr.AppendEntity(table);
                        tr.AddNewlyCreatedDBObject(table, true);
                        // Передаем все наши изменния в БД
                        tr.Commit();
                    }
                }

                Show();
            }

        }

        private void btnLegenda_Click(object sender, EventArgs e)
        {
            List<List<string>> ITENSLEG = new List<List<string>>();
            for (int i = 0; i < lvLeg.Items.Count; i++)
            {
                List<string> DADOS = new List<string>();
                // The colour is written as "R,G,B", the same format monta_lvlegenda and
                // Inserir_Legenda_Tema parse.
                DADOS.Add(lvLeg.Items[i].SubItems[0].BackColor.R.ToString("0") + "," + lvLeg.Items[i].SubItems[0].BackColor.G.ToString("0") + "," + lvLeg.Items[i].SubItems[0].BackColor.B.ToString("0"));
                DADOS.Add(lvLeg.Items[i].SubItems[1].Text);
                DADOS.Add(lvLeg.Items[i].SubItems[2].Text);
                DADOS.Add(lvLeg.Items[i].SubItems[3].Text);
                DADOS.Add(lvLeg.Items[i].SubItems[4].Text);
                ITENSLEG.Add(DADOS);
            }

            // An empty legend gives a warning and no table.
            if (ITENSLEG.Count > 0)
            {
                Inserir_Legenda_Tema(ITENSLEG, TITULOLEG);
            }
            else
            {
                MessageBox.Show(TXT("@CLASS_string46"), TXT("@CLASS_string47"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }


        }


        private void btnTLayers_Click(object sender, EventArgs e)
        {
        }

        private void rbLayCFT_CheckedChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Moves every entity carrying AGKDATA xdata onto a layer named from one field of its
        /// AGKEXPORT string, or from its AGKDATA name. TIPO picks the field. Nothing changes unless
        /// the user answers Yes.
        /// </summary>
        private void Trocar_Layer_Class(string TIPO)
        {
            DialogResult r1 = MessageBox.Show(TXT("@CLASS_string48"), TXT("@CLASS_string49"), MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (r1 == DialogResult.Yes)
            {
                using (Application.DocumentManager.MdiActiveDocument.LockDocument())
                {
                    Document doc = Application.DocumentManager.MdiActiveDocument;
                    Editor ed = doc.Editor;
                    Database db = doc.Database;

                    //Tenta essa forma de pegar os polilinhas
                    TypedValue[] filter = new TypedValue[1] { new TypedValue((int)DxfCode.ExtendedDataRegAppName, @"AGKDATA") };
                    PromptSelectionResult selection;
                    SelectionFilter f = new SelectionFilter(filter);
                    selection = ed.SelectAll(f);

                    //se encontrou alguma polilinha
                    if ((selection.Status == PromptStatus.OK))
                    {
                        //se criou uma seleção usando os filtros setados acima.
                        SelectionSet selectedObjects = selection.Value;
                        // liga a Transaction
                        Transaction tr = db.TransactionManager.StartTransaction();
                        using (tr)
                        {
                            try
                            {
                                // passa por todos os objetos selecionados
                                for (int i = 0; i < selectedObjects.Count; i++)
                                {
                                    //pegando o Id the objeto selecionado
                                    ObjectId objId = selectedObjects.GetObjectIds()[i];
                                    Entity objeto = tr.GetObject(objId, OpenMode.ForWrite, false) as Entity;
                                    if (!(objeto is null))
                                    {
                                        AddRegAppTableRecord("AGKDATA");
                                        // The selection filter requires AGKDATA xdata, so this
                                        // buffer is not null here. The name is the last '#' field
                                        // of the last ASCII string. It stays "OBJETO" when no such
                                        // string exists.
                                        ResultBuffer rb = objeto.GetXDataForApplication("AGKDATA");

                                        string mnome = "OBJETO";
                                        foreach (TypedValue tv in rb)
                                        {
                                            if (tv.TypeCode == (int)DxfCode.ExtendedDataAsciiString)
                                            {
                                                mnome = tv.Value.ToString().Split('#').Last().ToString();
                                            }
                                        }
                                        rb.Dispose();

                                        AddRegAppTableRecord("AGKEXPORT");
                                        rb = objeto.GetXDataForApplication("AGKEXPORT");
                                        // Entities without AGKEXPORT data keep their current
                                        // layer.
                                        if (!(rb is null))
                                        {
                                            foreach (TypedValue tv in rb)
                                            {
                                                if (tv.TypeCode == (int)DxfCode.ExtendedDataAsciiString)
                                                {
                                                    // The export string needs at least five
                                                    // '#'-separated fields: client, farm, plot,
                                                    // sub-area, type. For example, "C1#F2#T3#G4#X" gives
                                                    // the CFT layer name "C1 - F2 - T3".
                                                    string[] vals = tv.Value.ToString().Split('#');
                                                    string valores = vals[0] + " - " + vals[1] + " - " + vals[2];
                                                    string mcft = vals[0];
                                                    string mfaz = vals[1];
                                                    string mtal = vals[2];
                                                    string mgle = vals[3];
                                                    string mtip = vals[4];

                                                    string layerx = "";

                                                    switch (TIPO)
                                                    {
                                                        case "CFT":
                                                            layerx = valores;
                                                            break;
                                                        case "CLIENTE":
                                                            layerx = mcft;
                                                            break;
                                                        case "FAZENDA":
                                                            layerx = mfaz;
                                                            break;
                                                        case "TALHAO":
                                                            layerx = mtal;
                                                            break;
                                                        case "GLEBA":
                                                            layerx = mgle;
                                                            break;
                                                        case "TIPO":
                                                            layerx = mtip;
                                                            break;
                                                        case "NOME":
                                                            layerx = mnome;
                                                            break;
                                                    }

                                                    // The layer is created before it is assigned,
                                                    // because an entity cannot be put on a layer missing
                                                    // from the layer table.
                                                    if (layerx.Length > 0)
                                                    {
                                                        PARALELISMO.Cria_Layer(layerx, Color.LightGray);
                                                        objeto.Layer = layerx;
                                                    }
                                                }
                                            }
                                            rb.Dispose();
                                        }
                                    }
                                }
                                // The message appears before Commit, so the changes are written
                                // only after the user closes it.
                                MessageBox.Show(TXT("@CLASS_string50"));
                                tr.Commit();
                            }
                            catch (Autodesk.AutoCAD.Runtime.Exception ex)
                            {
                                MessageBox.Show(ex.Message);
                                tr.Abort();
                                return;
                            }
                        }
                    }
                }
            }
        }

        private void button5_Click_1(object sender, EventArgs e)
        {
            Trocar_Layer_Class("CFT");
        }

        private void button6_Click_1(object sender, EventArgs e)
        {
            Trocar_Layer_Class("CLIENTE");
        }

        private void button7_Click_1(object sender, EventArgs e)
        {
            Trocar_Layer_Class("FAZENDA");
        }

        private void button8_Click_1(object sender, EventArgs e)
        {
            Trocar_Layer_Class("TALHAO");
        }

        private void button9_Click_1(object sender, EventArgs e)
        {
            Trocar_Layer_Class("GLEBA");
        }

        private void button10_Click_1(object sender, EventArgs e)
        {
            Trocar_Layer_Class("TIPO");
        }

        private void button11_Click(object sender, EventArgs e)
        {
            Trocar_Layer_Class("NOME");
        }

        private void button12_Click(object sender, EventArgs e)
        {
            Trocar_Layer_Class("GRUPO");
        }

        /// <summary>
        /// Tags each exported polyline or point with an AGKGROUP code. Entities whose AGKEXPORT
        /// strings match after the trim get the same code.
        /// </summary>
        public static void ikla()
        {
            using (Application.DocumentManager.MdiActiveDocument.LockDocument())
            {
                Document doc = Application.DocumentManager.MdiActiveDocument;
                Editor ed = doc.Editor;
                Database db = doc.Database;

                //Tenta essa forma de pegar os polilinhas
                TypedValue[] filter = new TypedValue[5] { new TypedValue((int)DxfCode.Operator, "<OR"), new TypedValue((int)DxfCode.Start, @"LWPOLYLINE"), new TypedValue((int)DxfCode.Start, @"POINT"), new TypedValue((int)DxfCode.Operator, "OR>"), new TypedValue((int)DxfCode.ExtendedDataRegAppName, @"AGKEXPORT") };
                PromptSelectionResult selection;
                SelectionFilter f = new SelectionFilter(filter);
                selection = ed.SelectAll(f);

                //se encontrou alguma polilinha
                if ((selection.Status == PromptStatus.OK))
                {
                    //se criou uma seleção usando os filtros setados acima.
                    SelectionSet selectedObjects = selection.Value;
                    // liga a Transaction
                    Transaction tr = db.TransactionManager.StartTransaction();
                    using (tr)
                    {
                        try
                        {
                            List<string> GRUPOS = new List<string>();
                            // passa por todos os objetos selecionados
                            for (int i = 0; i < selectedObjects.Count; i++)
                            {
                                //pegando o Id the objeto selecionado
                                ObjectId objId = selectedObjects.GetObjectIds()[i];

                                DBObject un = tr.GetObject(objId, OpenMode.ForWrite);

                                bool FLAG = true;

                                if (un.GetType().ToString() == "Autodesk.AutoCAD.DatabaseServices.Polyline")
                                {
                                    if ((un as Polyline).ConstantWidth > 5)
                                    {
                                        FLAG = false;
                                    }
                                }

                                Entity objeto = un as Entity;
                                // A polyline counts only when its type is exactly Polyline, which
                                // is what LWPOLYLINE entities open as. If its constant width is
                                // over 5 it is skipped, and its existing AGKGROUP data is left as
                                // it was. Points always pass this check.
                                if (!(objeto is null) & FLAG)
                                {
                                    string EXP = "";

                                    AddRegAppTableRecord("AGKEXPORT");
                                    ResultBuffer rb = objeto.GetXDataForApplication("AGKEXPORT");
                                    if (!(rb is null))
                                    {
                                        foreach (TypedValue tv in rb)
                                        {
                                            if (tv.TypeCode == (int)DxfCode.ExtendedDataAsciiString)
                                            {
                                                EXP = tv.Value.ToString();
                                            }
                                        }
                                        rb.Dispose();
                                    }

                                    if (EXP.Length > 0)
                                    {
                                        int CODGRUPO = 0;

                                        // The last four characters are dropped, so entities whose
                                        // strings differ only there share one group code. The
                                        // string must have at least four characters, or Substring
                                        // throws and the catch below aborts the whole run.
                                        EXP = EXP.Substring(0, EXP.Length - 4);

                                        // Codes start at 0 and follow the order in which keys
                                        // first appear in the selection. For example, trimmed keys
                                        // "K1", "K2", "K1" get codes 0, 1, 0. Codes are rebuilt on
                                        // every run, so a different selection order can renumber
                                        // the groups.
                                        if (!GRUPOS.Contains(EXP))
                                        {
                                            GRUPOS.Add(EXP);
                                            CODGRUPO = GRUPOS.Count - 1;
                                        }
                                        else
                                        {
                                            CODGRUPO = GRUPOS.IndexOf(EXP);
                                        }

                                        AddRegAppTableRecord("AGKGROUP");
                                        rb = new ResultBuffer(new TypedValue((int)DxfCode.ExtendedDataRegAppName, "AGKGROUP"), new TypedValue((int)DxfCode.ExtendedDataAsciiString, CODGRUPO.ToString()));
                                        // Setting XData with a buffer headed by AGKGROUP replaces
                                        // only that application's data. The AGKEXPORT and AGKDATA
                                        // data on the entity stay.
                                        objeto.XData = rb;
                                        rb.Dispose();
                                    }
                                }
                            }
                            tr.Commit();
                            Utils.SetFocusToDwgView();
                            ed.UpdateScreen();
                        }
                        catch
                        {
                            tr.Abort();
                            return;
                        }
                    }
                }
            }
        }
    }
}
