namespace MELROVAN {
    using Autodesk.AutoCAD.ApplicationServices;
    using Autodesk.AutoCAD.DatabaseServices;
    using Autodesk.AutoCAD.Runtime;
    using Autodesk.AutoCAD.Colors;
    using System;
    using System.Data;
    using System.Text;
    using System.Drawing;
    using System.Linq;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;
    using System.Collections.Generic;
    using Autodesk.AutoCAD.EditorInput;
    using Autodesk.AutoCAD.Windows;
    using Autodesk.AutoCAD.Geometry;
    using Autodesk.AutoCAD.Internal;

    public partial class CLASS : Form {

        private void button1_Click_1(object sender, EventArgs e) {

            if (lvGrupos.SelectedItems.Count > 0) {

                // Indices of the selected rows. They are matched later against the index stored in
                // each polyline's AGKGROUP data.
                List<int> LIDX1 = new List<int>();
                for (int f = 0; f < lvGrupos.SelectedItems.Count; f++) {

                    // A blank combo box leaves its column as it is. Columns 6 to 9 mirror cbCLI,
                    // cbFAZ, cbTAL and cbGLE.
                    if (cbCLI.Text.Trim() != "") {
                        lvGrupos.SelectedItems[f].SubItems[6].Text = cbCLI.Text;
                    }

                    if (cbFAZ.Text.Trim() != "") {
                        lvGrupos.SelectedItems[f].SubItems[7].Text = cbFAZ.Text;
                    }

                    if (cbTAL.Text.Trim() != "") {
                        lvGrupos.SelectedItems[f].SubItems[8].Text = cbTAL.Text;
                    }

                    if (cbGLE.Text.Trim() != "") {
                        lvGrupos.SelectedItems[f].SubItems[9].Text = cbGLE.Text;
                    }
                    LIDX1.Add(lvGrupos.SelectedItems[f].Index);
                }

                Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
                // Edits made from a form event run outside a command, so the document is locked
                // before the database is changed.
                using (doc.LockDocument()) {
                    Editor ed = doc.Editor;
                    Database db = doc.Database;

                    TypedValue[] filterlist = new TypedValue[2];
                    filterlist.SetValue(new TypedValue((int)DxfCode.Start, "LWPOLYLINE"), 0);
                    filterlist.SetValue(new TypedValue((int)DxfCode.ExtendedDataRegAppName, "AGKGROUP"), 1);

                    PromptSelectionResult res;
                    SelectionFilter filter = new SelectionFilter(filterlist);

                    // SelectAll scans the whole drawing without prompting. Only lightweight
                    // polylines that already carry AGKGROUP data are candidates.
                    res = ed.SelectAll(filter);

                    if (res.Status == PromptStatus.OK) {
                        SelectionSet selection = res.Value;

                        Transaction tm = db.TransactionManager.StartTransaction();

                        using (tm) {
                            try {
                                LIDX = new List<int>();
                                LGRUPOS = new List<GRUPOS_CLA>();

                                for (int ctt = 0; ctt < selection.Count; ctt++) {

                                    ObjectId ObjId = selection.GetObjectIds()[ctt];
                                    Polyline pline = tm.GetObject(ObjId, OpenMode.ForWrite) as Polyline;
                                    if (pline != null) {

                                        int idx = -1;

                                        // An application name must be in the drawing's
                                        // registered-application table before xdata under that
                                        // name can be attached. The same is done for every name
                                        // written below.
                                        AddRegAppTableRecord("AGKGROUP");

                                        ResultBuffer prcs = pline.GetXDataForApplication("AGKGROUP");
                                        if (prcs != null) {
                                            foreach (TypedValue trb in prcs) {
                                                // AGKGROUP holds a list view row index as text. Only
                                                // polylines whose stored index belongs to a selected
                                                // row are rewritten. If several values match, the
                                                // last one wins, and a value that is not an integer
                                                // throws and aborts the whole transaction.
                                                if (trb.TypeCode == 1000) {
                                                    if (LIDX1.Contains(Convert.ToInt32(trb.Value))) {
                                                        idx = Convert.ToInt32(trb.Value);
                                                    }
                                                }
                                            }

                                            prcs.Dispose();
                                        }

                                        if (idx > -1) {

                                            string var_CLI = cbCLI.Text.Trim();
                                            string var_FAZ = cbFAZ.Text.Trim();
                                            string var_TAL = cbTAL.Text.Trim();
                                            string var_GLE = cbGLE.Text.Trim();

                                            string tipoSecundaria = "";
                                            prcs = pline.GetXDataForApplication("AGKEXPORT");
                                            if (prcs != null) {
                                            foreach (TypedValue trb in prcs) {
                                                if (trb.TypeCode == 1000) {
                                                    // AGKEXPORT holds five '#' fields in the order
                                                    // cbCLI, cbFAZ, cbTAL, cbGLE, tipoSecundaria. A
                                                    // stored value with fewer than five fields throws,
                                                    // which aborts every change in this transaction.
                                                    string[] splitvalue = trb.Value.ToString().Split('#');
                                                    string patch = splitvalue[0] + " - " + splitvalue[1] + " - " + splitvalue[2];
                                                    // A blank combo box keeps the stored field. Example:
                                                    // stored "C1#F2#T3#G4#BIN" with only cbCLI set to
                                                    // "C9" is rewritten as "C9#F2#T3#G4#BIN".
                                                    if (var_CLI.Trim() == "") {
                                                        var_CLI = splitvalue[0];
                                                    }

                                                    if (var_FAZ.Trim() == "") {
                                                        var_FAZ = splitvalue[1];
                                                    }

                                                    if (var_TAL.Trim() == "") {
                                                        var_TAL = splitvalue[2];
                                                    }

                                                    if (var_GLE.Trim() == "") {
                                                        var_GLE = splitvalue[3];
                                                    }

                                                    // The fifth field is always taken from the stored
                                                    // value, so an existing secondary type survives the
                                                    // rewrite.
                                                    tipoSecundaria = splitvalue[4];

                                                }
                                            }
                                            prcs.Dispose();
                                            }

                                            // The default type depends on shape and applies only
                                            // when the stored fifth field is blank: closed gets
                                            // BEX, open gets ADA.
                                            if (pline.Closed) {

                                                if (tipoSecundaria.Trim() == "") {
                                                    tipoSecundaria = "BEX";
                                                }

                                                AddRegAppTableRecord("AGKEXPORT");

                                                ResultBuffer rb1 = new ResultBuffer(new TypedValue((int)DxfCode.ExtendedDataRegAppName, "AGKEXPORT"),
                                                                                               new TypedValue((int)DxfCode.ExtendedDataAsciiString, var_CLI + "#" + var_FAZ + "#" + var_TAL + "#" + var_GLE + "#" + tipoSecundaria));
                                                // Assigning XData with a buffer that names one
                                                // application replaces only that application's data,
                                                // so the AGKDATA write below leaves AGKEXPORT in
                                                // place.
                                                pline.XData = rb1;
                                                rb1.Dispose();

                                                // AGKDATA is written only when cbGLE was filled in
                                                // on the form, not when the value came from the
                                                // stored fields.
                                                if (cbGLE.Text.Trim() != "") {
                                                    AddRegAppTableRecord("AGKDATA");

                                                    ResultBuffer rb2 = new ResultBuffer(new TypedValue((int)DxfCode.ExtendedDataRegAppName, "AGKDATA"),
                                                                                        new TypedValue((int)DxfCode.ExtendedDataAsciiString, "0#0#0#LIMITE EXTERNO"));
                                                    pline.XData = rb2;
                                                    rb2.Dispose();
                                                }

                                            } else {

                                                if (tipoSecundaria.Trim() == "") {
                                                    tipoSecundaria = "ADA";
                                                }

                                                AddRegAppTableRecord("AGKEXPORT");

                                                ResultBuffer rb1 = new ResultBuffer(new TypedValue((int)DxfCode.ExtendedDataRegAppName, "AGKEXPORT"),
                                                                                               new TypedValue((int)DxfCode.ExtendedDataAsciiString, var_CLI + "#" + var_FAZ + "#" + var_TAL + "#" + var_GLE + "#" + tipoSecundaria));
                                                pline.XData = rb1;
                                                rb1.Dispose();

                                                if (cbGLE.Text.Trim() != "") {
                                                    AddRegAppTableRecord("AGKDATA");

                                                    ResultBuffer rb2 = new ResultBuffer(new TypedValue((int)DxfCode.ExtendedDataRegAppName, "AGKDATA"),
                                                                                        new TypedValue((int)DxfCode.ExtendedDataAsciiString, "0#0#CURVA"));
                                                    pline.XData = rb2;
                                                    rb2.Dispose();
                                                }

                                            }




                                        }

                                    }
                                }

                                tm.Commit();

                            } catch (System.Exception erro) {
                                MessageBox.Show(erro.Message);
                                tm.Abort();
                            }
                        }
                    }
                }

            } else {
                // Nothing happens to the drawing when no row is selected.
                MessageBox.Show(AGK_Translation_Loader.I18n.TXT("@CLASS_string28"), AGK_Translation_Loader.I18n.TXT("@CLASS_string29"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }




        }

        private void button3_Click(object sender, EventArgs e) {
        }

        private void button2_Click(object sender, EventArgs e) {

            Remover_Classificacao();

        }

        private void btnLayers_Click(object sender, EventArgs e) {

            this.Cursor = Cursors.WaitCursor;
            if (lvGrupos.SelectedItems.Count > 0) {

                // Only the first selected row is used. Its back colour is carried over as an RGB
                // colour.
                Autodesk.AutoCAD.Colors.Color cor = Autodesk.AutoCAD.Colors.Color.FromRgb(lvGrupos.SelectedItems[0].BackColor.R, lvGrupos.SelectedItems[0].BackColor.G, lvGrupos.SelectedItems[0].BackColor.B);

                classify_layer(cor, cbLayers.Text, lvGrupos.SelectedIndices[0]);

                monta_lv_classificacao();

            } else {
                MessageBox.Show(AGK_Translation_Loader.I18n.TXT("@CLASS_string28"), AGK_Translation_Loader.I18n.TXT("@CLASS_string29"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

            this.Cursor = Cursors.Default;
        }

        private void pctdelCLI_Click(object sender, EventArgs e) {
            del_CLI();

        }

        private void pctdelFAZ_Click(object sender, EventArgs e) {
            del_FAZ();
        }

        private void pctdelTAL_Click(object sender, EventArgs e) {
            del_TAL();
        }

        private void button4_Click(object sender, EventArgs e) {

            // cbTipo's index picks the selection filter and the two strings passed to
            // classify_type. Any index not listed, including -1, does nothing.
            switch (cbTipo.SelectedIndex) {
                case 8:
                    // Only points that already carry AGKEXPORT data are affected.
                    TypedValue[] filterlist = new TypedValue[2];
                    filterlist.SetValue(new TypedValue((int)DxfCode.Start, "POINT"), 0);
                    filterlist.SetValue(new TypedValue((int)DxfCode.ExtendedDataRegAppName, "AGKEXPORT"), 1);
                    SelectionFilter filter = new SelectionFilter(filterlist);
                    classify_type("0#0#FLAG", "FLG", filter);
                    break;
                case 1:
                    TypedValue[] filterlist1 = new TypedValue[9];
                    filterlist1.SetValue(new TypedValue((int)DxfCode.Operator, "<AND"), 0);
                    filterlist1.SetValue(new TypedValue((int)DxfCode.Start, "LWPOLYLINE"), 1);
                    filterlist1.SetValue(new TypedValue((int)DxfCode.ExtendedDataRegAppName, "AGKEXPORT"), 2);
                    filterlist1.SetValue(new TypedValue((int)DxfCode.Operator, "<OR"), 3);
                    // DxfCode.Int16 is group 70, the polyline flags. Bit 1 marks closed and bit
                    // 128 linetype generation, so 0 and 128 both mean open whichever linetype
                    // setting is on. Any other flag combination is not matched.
                    filterlist1.SetValue(new TypedValue((int)DxfCode.Int16, 0), 4); // open
                    filterlist1.SetValue(new TypedValue((int)DxfCode.Int16, 128), 5); // open
                    filterlist1.SetValue(new TypedValue((int)DxfCode.Operator, "OR>"), 6);
                    // Group 90 is the vertex count, so this case takes only open polylines with
                    // exactly two vertices.
                    filterlist1.SetValue(new TypedValue((int)DxfCode.Int32, 2), 7);
                    filterlist1.SetValue(new TypedValue((int)DxfCode.Operator, "AND>"), 8);
                    filter = new SelectionFilter(filterlist1);
                    classify_type("0#0#LINHA AB", "LAB", filter);
                    break;
                case 0:
                    // Cases 0 and 2 share the same open-polyline filter with no vertex limit, so
                    // two-vertex lines match them too. They differ only in the strings passed.
                    TypedValue[] filterlist2 = new TypedValue[8];
                    filterlist2.SetValue(new TypedValue((int)DxfCode.Operator, "<AND"), 0);
                    filterlist2.SetValue(new TypedValue((int)DxfCode.Start, "LWPOLYLINE"), 1);
                    filterlist2.SetValue(new TypedValue((int)DxfCode.ExtendedDataRegAppName, "AGKEXPORT"), 2);
                    filterlist2.SetValue(new TypedValue((int)DxfCode.Operator, "<OR"), 3);
                    filterlist2.SetValue(new TypedValue((int)DxfCode.Int16, 0), 4); // open
                    filterlist2.SetValue(new TypedValue((int)DxfCode.Int16, 128), 5); // open
                    filterlist2.SetValue(new TypedValue((int)DxfCode.Operator, "OR>"), 6);
                    filterlist2.SetValue(new TypedValue((int)DxfCode.Operator, "AND>"), 7);
                    filter = new SelectionFilter(filterlist2);
                    classify_type("0#0#CURVA", "ADA", filter);
                    break;
                case 2:
                    TypedValue[] filterlist3 = new TypedValue[8];
                    filterlist3.SetValue(new TypedValue((int)DxfCode.Operator, "<AND"), 0);
                    filterlist3.SetValue(new TypedValue((int)DxfCode.Start, "LWPOLYLINE"), 1);
                    filterlist3.SetValue(new TypedValue((int)DxfCode.ExtendedDataRegAppName, "AGKEXPORT"), 2);
                    filterlist3.SetValue(new TypedValue((int)DxfCode.Operator, "<OR"), 3);
                    filterlist3.SetValue(new TypedValue((int)DxfCode.Int16, 0), 4); // open
                    filterlist3.SetValue(new TypedValue((int)DxfCode.Int16, 128), 5); // open
                    filterlist3.SetValue(new TypedValue((int)DxfCode.Operator, "OR>"), 6);
                    filterlist3.SetValue(new TypedValue((int)DxfCode.Operator, "AND>"), 7);
                    filter = new SelectionFilter(filterlist3);
                    classify_type("0#0#CURVA AB", "CAB", filter);
                    break;
                case 3:
                    TypedValue[] filterlist4 = new TypedValue[8];
                    filterlist4.SetValue(new TypedValue((int)DxfCode.Operator, "<AND"), 0);
                    filterlist4.SetValue(new TypedValue((int)DxfCode.Start, "LWPOLYLINE"), 1);
                    filterlist4.SetValue(new TypedValue((int)DxfCode.ExtendedDataRegAppName, "AGKEXPORT"), 2);
                    filterlist4.SetValue(new TypedValue((int)DxfCode.Operator, "<OR"), 3);
                    // Closed means flag 1, or 129 when linetype generation is also on.
                    filterlist4.SetValue(new TypedValue((int)DxfCode.Int16, 1), 4); // closed
                    filterlist4.SetValue(new TypedValue((int)DxfCode.Int16, 129), 5); // closed
                    filterlist4.SetValue(new TypedValue((int)DxfCode.Operator, "OR>"), 6);
                    filterlist4.SetValue(new TypedValue((int)DxfCode.Operator, "AND>"), 7);
                    filter = new SelectionFilter(filterlist4);
                    classify_type("0#0#0#LIMITE EXTERNO", "BEX", filter);
                    break;
                case 4:
                    TypedValue[] filterlist5 = new TypedValue[8];
                    filterlist5.SetValue(new TypedValue((int)DxfCode.Operator, "<AND"), 0);
                    filterlist5.SetValue(new TypedValue((int)DxfCode.Start, "LWPOLYLINE"), 1);
                    filterlist5.SetValue(new TypedValue((int)DxfCode.ExtendedDataRegAppName, "AGKEXPORT"), 2);
                    filterlist5.SetValue(new TypedValue((int)DxfCode.Operator, "<OR"), 3);
                    filterlist5.SetValue(new TypedValue((int)DxfCode.Int16, 1), 4); // closed
                    filterlist5.SetValue(new TypedValue((int)DxfCode.Int16, 129), 5); // closed
                    filterlist5.SetValue(new TypedValue((int)DxfCode.Operator, "OR>"), 6);
                    filterlist5.SetValue(new TypedValue((int)DxfCode.Operator, "AND>"), 7);
                    filter = new SelectionFilter(filterlist5);
                    // Cases 4 and 5 share the closed filter and the BIN code, and differ only in
                    // the S or N field.
                    classify_type("0.0000#S#-501#LIMITE INTERNO", "BIN", filter);
                    break;
                case 5:
                    TypedValue[] filterlist55 = new TypedValue[8];
                    filterlist55.SetValue(new TypedValue((int)DxfCode.Operator, "<AND"), 0);
                    filterlist55.SetValue(new TypedValue((int)DxfCode.Start, "LWPOLYLINE"), 1);
                    filterlist55.SetValue(new TypedValue((int)DxfCode.ExtendedDataRegAppName, "AGKEXPORT"), 2);
                    filterlist55.SetValue(new TypedValue((int)DxfCode.Operator, "<OR"), 3);
                    filterlist55.SetValue(new TypedValue((int)DxfCode.Int16, 1), 4); // closed
                    filterlist55.SetValue(new TypedValue((int)DxfCode.Int16, 129), 5); // closed
                    filterlist55.SetValue(new TypedValue((int)DxfCode.Operator, "OR>"), 6);
                    filterlist55.SetValue(new TypedValue((int)DxfCode.Operator, "AND>"), 7);
                    filter = new SelectionFilter(filterlist55);
                    classify_type("0.0000#N#-501#LIMITE INTERNO", "BIN", filter);
                    break;
                case 6:
                    TypedValue[] filterlist6 = new TypedValue[8];
                    filterlist6.SetValue(new TypedValue((int)DxfCode.Operator, "<AND"), 0);
                    filterlist6.SetValue(new TypedValue((int)DxfCode.Start, "LWPOLYLINE"), 1);
                    filterlist6.SetValue(new TypedValue((int)DxfCode.ExtendedDataRegAppName, "AGKEXPORT"), 2);
                    filterlist6.SetValue(new TypedValue((int)DxfCode.Operator, "<OR"), 3);
                    filterlist6.SetValue(new TypedValue((int)DxfCode.Int16, 1), 4); // closed
                    filterlist6.SetValue(new TypedValue((int)DxfCode.Int16, 129), 5); // closed
                    filterlist6.SetValue(new TypedValue((int)DxfCode.Operator, "OR>"), 6);
                    filterlist6.SetValue(new TypedValue((int)DxfCode.Operator, "AND>"), 7);
                    filter = new SelectionFilter(filterlist6);
                    classify_type("0#0#0#CABECEIRA EXTERNA", "HBE", filter);
                    break;
                case 7:
                    TypedValue[] filterlist7 = new TypedValue[8];
                    filterlist7.SetValue(new TypedValue((int)DxfCode.Operator, "<AND"), 0);
                    filterlist7.SetValue(new TypedValue((int)DxfCode.Start, "LWPOLYLINE"), 1);
                    filterlist7.SetValue(new TypedValue((int)DxfCode.ExtendedDataRegAppName, "AGKEXPORT"), 2);
                    filterlist7.SetValue(new TypedValue((int)DxfCode.Operator, "<OR"), 3);
                    filterlist7.SetValue(new TypedValue((int)DxfCode.Int16, 1), 4); // closed
                    filterlist7.SetValue(new TypedValue((int)DxfCode.Int16, 129), 5); // closed
                    filterlist7.SetValue(new TypedValue((int)DxfCode.Operator, "OR>"), 6);
                    filterlist7.SetValue(new TypedValue((int)DxfCode.Operator, "AND>"), 7);
                    filter = new SelectionFilter(filterlist7);
                    classify_type("0#0#0#CABECEIRA INTERNA", "HBI", filter);
                    break;

            }


        }

        private void button3_Click_1(object sender, EventArgs e) {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            using (doc.LockDocument()) {
                Editor ed = doc.Editor;
                Database db = doc.Database;
                // The form is hidden and focus moved to the drawing so the user can pick objects.
                // It is shown again after the loop ends.
                this.Hide();
                Autodesk.AutoCAD.Internal.Utils.SetFocusToDwgView();

                bool resppa = true;
                // Selection and naming repeat until the selection prompt returns anything but OK,
                // for example on Esc.
                while (resppa) {

                    ed.WriteMessage(AGK_Translation_Loader.I18n.TXT("@CLASS_string30"));

                    // Picks lightweight polylines or points that carry AGKDATA. The application
                    // filter also ensures the AGKDATA read below returns a buffer.
                    TypedValue[] filterlist = new TypedValue[5];

                    filterlist.SetValue(new TypedValue((int)DxfCode.Operator, "<OR"), 0);
                    filterlist.SetValue(new TypedValue((int)DxfCode.Start, "LWPOLYLINE"), 1);
                    filterlist.SetValue(new TypedValue((int)DxfCode.Start, "POINT"), 2);
                    filterlist.SetValue(new TypedValue((int)DxfCode.Operator, "OR>"), 3);
                    filterlist.SetValue(new TypedValue((int)DxfCode.ExtendedDataRegAppName, "AGKDATA"), 4);

                    PromptSelectionResult res;
                    SelectionFilter filter = new SelectionFilter(filterlist);

                    res = ed.GetSelection(filter);

                    if (res.Status == PromptStatus.OK) {
                        SelectionSet selection = res.Value;

                        string var_nomeIMOVEL = "";
                        PromptStringOptions pr = 
                            new PromptStringOptions(AGK_Translation_Loader.I18n.TXT("@CLASS_string31")) {
                            AllowSpaces = true
                        };

                        PromptResult pStatus = ed.GetString(pr);
                        if (pStatus.Status == PromptStatus.OK) {
                            var_nomeIMOVEL = pStatus.StringResult;
                        }
                        // A cancelled or blank name skips the write for this round but keeps the
                        // loop going.
                        if (var_nomeIMOVEL.Trim() != "") {
                            Transaction tm = db.TransactionManager.StartTransaction();
                            using (tm) {
                                try {
                                    for (int j = 0; j < selection.Count; j++) {
                                        ObjectId ObjId = selection.GetObjectIds()[j];
                                        Entity pline = tm.GetObject(ObjId, OpenMode.ForWrite) as Entity;
                                        if (pline != null) {
                                            string data = "";
                                            AddRegAppTableRecord("AGKDATA");

                                            ResultBuffer rbs2 = pline.GetXDataForApplication("AGKDATA");
                                            foreach (TypedValue trb in rbs2) {
                                                if (trb.TypeCode == 1000) {
                                                    string[] splitvalue = trb.Value.ToString().Split('#');
                                                    // The last '#' field is overwritten with the name.
                                                    // Example: "0#0#0#LIMITE EXTERNO" with the name
                                                    // "LOTE 7" becomes "0#0#0#LOTE 7". A name containing
                                                    // '#' adds extra fields.
                                                    splitvalue[splitvalue.Count() - 1] = var_nomeIMOVEL;
                                                    foreach (string splitvalue2 in splitvalue) {
                                                        data = data + splitvalue2 + "#";
                                                    }
                                                    // Drops the trailing '#' left by the loop above.
                                                    data = data.Substring(0, data.Length - 1);
                                                }
                                            }
                                            rbs2.Dispose();

                                            ResultBuffer rb2 = new ResultBuffer(new TypedValue((int)DxfCode.ExtendedDataRegAppName, "AGKDATA"), new TypedValue((int)DxfCode.ExtendedDataAsciiString, data));
                                            pline.XData = rb2;
                                            rb2.Dispose();


                                        }
                                    }
                                    // The confirmation appears before Commit runs.
                                    MessageBox.Show(AGK_Translation_Loader.I18n.TXT("@CLASS_string32"));
                                    tm.Commit();

                                } catch (Autodesk.AutoCAD.Runtime.Exception erro) {
                                    MessageBox.Show(erro.Message);
                                    tm.Abort();
                                }

                            }
                        }
                    } else {
                        resppa = false;
                    }
                }


                this.Show();
            }
        }




    }
}
