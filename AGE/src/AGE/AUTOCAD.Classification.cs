using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.Geometry;
using System;
using System.Collections.Generic;
using AGK_Translation_Loader;
using NetTopologySuite.Geometries;
using NetTopologySuite.IO;
using NetTopologySuite.Algorithm;
using Teltano.FieldData;
using System.Windows.Forms;
using System.IO;
using Color = Autodesk.AutoCAD.Colors.Color;
using APObject = GarraTix.Models.CLASSIFICATION_DATA.APObject;

namespace AGE
{


    public partial class AUTOCAD
    {
        /// <summary>
        /// Returns ids of lightweight polylines and points that AGE_TOUCHES reports against the
        /// boundary polyline IDPOL. A non-Polyline id gives an empty list. An AutoCAD error aborts
        /// and returns the ids found so far.
        /// </summary>
        public List<Autodesk.AutoCAD.DatabaseServices.ObjectId> Ids_Crossing_Polygon(Autodesk.AutoCAD.DatabaseServices.ObjectId IDPOL)
        {
            Document acDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Editor ed = acDoc.Editor;
            Database acCurDb = acDoc.Database;
            List<Autodesk.AutoCAD.DatabaseServices.ObjectId> Ids = new List<Autodesk.AutoCAD.DatabaseServices.ObjectId>();
            // Start a transaction
            using (Transaction acTrans = acCurDb.TransactionManager.StartTransaction())
            {
                try
                {
                    DBObject acDBObj = acTrans.GetObject(IDPOL, OpenMode.ForRead, false) as DBObject;
                    if (acDBObj is Polyline poli)
                    {
                        List<Coordinate> PolPontos = new List<Coordinate>();
                        for (int i = 0; i < poli.NumberOfVertices; i++)
                        {
                            PolPontos.Add(new Coordinate(poli.GetPoint2dAt(i).X, poli.GetPoint2dAt(i).Y));
                        }
                        if (poli.Closed == true)
                        {
                            // A closed polyline does not store its closing segment as a vertex, so
                            // the first point is repeated to close the ring. Open polylines stay
                            // as lines.
                            PolPontos.Add(new Coordinate(poli.GetPoint2dAt(0).X, poli.GetPoint2dAt(0).Y));
                        }

                        List<Coordinate> bCord = SYNOREL.AGE_GET_BBOX(PolPontos);
                        Point3d PTBBOX1 = new Point3d(bCord[0].X, bCord[0].Y, 0);
                        Point3d PTBBOX2 = new Point3d(bCord[2].X, bCord[2].Y, 0);


                        TypedValue[] acTypValAr = new TypedValue[4];
                        acTypValAr.SetValue(new TypedValue((int)DxfCode.Operator, "<OR"), 0);
                        acTypValAr.SetValue(new TypedValue((int)DxfCode.Start, "LWPOLYLINE"), 1);
                        acTypValAr.SetValue(new TypedValue((int)DxfCode.Start, "POINT"), 2);
                        acTypValAr.SetValue(new TypedValue((int)DxfCode.Operator, "OR>"), 3);
                        SelectionFilter acSelFtr = new SelectionFilter(acTypValAr);

                        // The crossing window over the bounding box is only a coarse prefilter,
                        // and AGE_TOUCHES makes the exact test. Editor window selection works on
                        // what the current view shows, so shapes outside it are not found. The
                        // boundary itself lies in the box and is tested like any other polyline.
                        PromptSelectionResult acSSPrompt = acDoc.Editor.SelectCrossingWindow(PTBBOX1, PTBBOX2, acSelFtr);
                        if (acSSPrompt.Status == PromptStatus.OK)
                        {
                            SelectionSet acSSet = acSSPrompt.Value;
                            for (int i = 0; i < acSSet.Count; i++)
                            {
                                Autodesk.AutoCAD.DatabaseServices.ObjectId ID = acSSet.GetObjectIds()[i];
                                DBObject acDBObjPoly = acTrans.GetObject(ID, OpenMode.ForRead, false) as DBObject;
                                List<Coordinate> PolPontosInt = new List<Coordinate>();
                                bool intersecta = false;
                                // Exact type name, so only Polyline itself matches, in line with
                                // the LWPOLYLINE filter.
                                if (acDBObjPoly.GetType().ToString() == "Autodesk.AutoCAD.DatabaseServices.Polyline")
                                {
                                    Polyline poli2 = acDBObjPoly as Polyline;
                                    for (int j = 0; j < poli2.NumberOfVertices; j++)
                                    {
                                        PolPontosInt.Add(new Coordinate(poli2.GetPoint2dAt(j).X, poli2.GetPoint2dAt(j).Y));
                                    }
                                    if (poli2.Closed == true)
                                    {
                                        PolPontosInt.Add(new Coordinate(poli2.GetPoint2dAt(0).X, poli2.GetPoint2dAt(0).Y));
                                    }
                                    intersecta = SYNOREL.AGE_TOUCHES(PolPontos, PolPontosInt, "CURVA");
                                }
                                else if (acDBObjPoly is DBPoint poin)
                                {
                                    PolPontosInt.Add(new Coordinate(poin.Position.X, poin.Position.Y));
                                    intersecta = SYNOREL.AGE_TOUCHES(PolPontos, PolPontosInt, "PONTO");
                                }

                                if (intersecta)
                                    Ids.Add(ID);

                            }
                        }
                    }
                    acTrans.Commit();
                }
                catch (Autodesk.AutoCAD.Runtime.Exception ex)
                {
                    acTrans.Abort();
                }
            }
            return Ids;
        }

        /// <summary>
        /// Classification of the drawing's objects for export, kept in the .AGM file beside the
        /// drawing. CFT_MANAGER opens again after each remove (-1) or classify (1). A thematic map
        /// (2 CFTS, 3 TIPOS, 4 GRUPOS) ends the loop here; its legend dialog reopens the
        /// classification on "back". Exit (0) restores the layer colours and drops the entries
        /// whose objects are gone.
        /// </summary>
        [Autodesk.AutoCAD.Runtime.CommandMethod("aeClassification")]
        public void aeClassification()
        {
            if (!Teltano.LicenseSystem.CheckLogin()) { return; }
            Document acDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;

            // Same file name as k60EXP: the drawing's name with the .AGM extension.
            if (acDoc.IsNamedDrawing) SYNOREL.AGE_CLA_FILENAME = Path.GetFullPath(acDoc.Name);
            SYNOREL.AGE_CLA_FILENAME = Path.ChangeExtension(SYNOREL.AGE_CLA_FILENAME, ".AGM");
            SYNOREL.AGE_READ_CLASSIFICATION();

            while (true)
            {
                // The dialog restores its boxes from the last result; closed without a choice, it
                // leaves.
                if (SYNOREL._classificationRet != null) SYNOREL._classificationRet.RETURN = 0;
                CFT_MANAGER form = new CFT_MANAGER();
                Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(form);
                CLASSIFICATION_RET ret = SYNOREL._classificationRet;
                switch (ret == null ? 0 : ret.RETURN)
                {
                    case -1:
                        aeRemoveClass();
                        break;
                    case 1:
                        aeAddClass(ret);
                        break;
                    case 2:
                        aeTemaClass("CFTS");
                        return;
                    case 3:
                        aeTemaClass("TIPOS");
                        return;
                    case 4:
                        aeTemaClass("GRUPOS");
                        return;
                    default:
                        aeZeraTema();
                        aePurgeClass();
                        return;
                }
            }
        }

        /// <summary>
        /// Adds the selected polylines and points to the classification with the dialog's client,
        /// farm, field, type and group; only the parts whose flag is set change on objects already
        /// classified. The type of a new object left without one follows its shape: FLG for a
        /// point, BEX for a closed polyline, LAB for a two-vertex line, CAB for any other line.
        /// </summary>
        private void aeAddClass(CLASSIFICATION_RET ret)
        {
            Document acDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Editor ed = acDoc.Editor;
            Database acCurDb = acDoc.Database;

            ed.WriteMessage(I18n.TXT("@GOFARM_string9"));
            TypedValue[] acTypValAr = new TypedValue[4];
            acTypValAr.SetValue(new TypedValue((int)DxfCode.Operator, "<OR"), 0);
            acTypValAr.SetValue(new TypedValue((int)DxfCode.Start, "LWPOLYLINE"), 1);
            acTypValAr.SetValue(new TypedValue((int)DxfCode.Start, "POINT"), 2);
            acTypValAr.SetValue(new TypedValue((int)DxfCode.Operator, "OR>"), 3);
            PromptSelectionResult acSSPrompt = ed.GetSelection(new SelectionFilter(acTypValAr));
            if (acSSPrompt.Status != PromptStatus.OK) return;

            using (Transaction acTrans = acCurDb.TransactionManager.StartTransaction())
            {
                foreach (ObjectId ID in acSSPrompt.Value.GetObjectIds())
                {
                    DBObject acDBObj = acTrans.GetObject(ID, OpenMode.ForRead, false);
                    List<Teltano.FieldData.Point> coords = new List<Teltano.FieldData.Point>();
                    string autotipo;
                    if (acDBObj is Polyline poli)
                    {
                        for (int i = 0; i < poli.NumberOfVertices; i++)
                            coords.Add(new Teltano.FieldData.Point(poli.GetPoint2dAt(i).X, poli.GetPoint2dAt(i).Y));
                        if (poli.Closed)
                            coords.Add(new Teltano.FieldData.Point(poli.GetPoint2dAt(0).X, poli.GetPoint2dAt(0).Y));
                        autotipo = poli.Closed ? "BEX" : (poli.NumberOfVertices == 2 ? "LAB" : "CAB");
                    }
                    else if (acDBObj is DBPoint poin)
                    {
                        coords.Add(new Teltano.FieldData.Point(poin.Position.X, poin.Position.Y));
                        autotipo = "FLG";
                    }
                    else continue;

                    APObject ap = new APObject { Code = acDBObj.Handle.ToString(), Client = ret.Client, Farm = ret.Farm, Field = ret.Field, Type = ret.Type, Group = ret.Group, Coords = coords };
                    SYNOREL.AGE_ADD_CLASSIFICATION(ap, ret.b_CFT, ret.b_Type, ret.b_Group, autotipo);
                }
                acTrans.Commit();
            }
            SYNOREL.AGE_WRITE_CLASSIFICATION();
            // Objects already classified in the chosen kind are greyed, so the rest stand out.
            aeEscureceJaClassificados(ret.b_CFT, ret.b_Type, ret.b_Group);
        }

        public void aeRemoveClass()
        {
            Document acDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Editor ed = acDoc.Editor;
            Database acCurDb = acDoc.Database;

            ed.WriteMessage(I18n.TXT("@GOFARM_string10"));
            TypedValue[] acTypValAr = new TypedValue[4];
            acTypValAr.SetValue(new TypedValue((int)DxfCode.Operator, "<OR"), 0);
            acTypValAr.SetValue(new TypedValue((int)DxfCode.Start, "LWPOLYLINE"), 1);
            acTypValAr.SetValue(new TypedValue((int)DxfCode.Start, "POINT"), 2);
            acTypValAr.SetValue(new TypedValue((int)DxfCode.Operator, "OR>"), 3);
            SelectionFilter acSelFtr = new SelectionFilter(acTypValAr);

            PromptSelectionResult acSSPrompt;
            // Same LWPOLYLINE/POINT filter as Ids_Crossing_Polygon, so only polylines and points
            // are picked.
            acSSPrompt = ed.GetSelection(acSelFtr);
            if (acSSPrompt.Status == PromptStatus.OK)
            {
                SelectionSet acSSet = acSSPrompt.Value;
                // Start a transaction
                using (Transaction acTrans = acCurDb.TransactionManager.StartTransaction())
                {
                    try
                    {
                        for (int i = 0; i < acSSet.Count; i++)
                        {
                            Autodesk.AutoCAD.DatabaseServices.ObjectId ID = acSSet.GetObjectIds()[i];
                            DBObject acDBObj = acTrans.GetObject(ID, OpenMode.ForWrite, false) as DBObject;
                            // Handle.ToString gives the hex text used as the classification code
                            // elsewhere.
                            string HANDAC = acDBObj.Handle.ToString();

                            SYNOREL.AGE_REMOVE_CLASSIFICATION(HANDAC);

                        }
                        // Saved once after the loop. If an AutoCAD error interrupts the loop, this
                        // write is skipped and the transaction aborted.
                        SYNOREL.AGE_WRITE_CLASSIFICATION();
                        acTrans.Commit();
                    }
                    catch (Autodesk.AutoCAD.Runtime.Exception ex)
                    {
                        MessageBox.Show(ex.Message);
                        acTrans.Abort();
                    }
                }
            }
        }

        public void aePurgeClass()
        {
            Document acDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Editor ed = acDoc.Editor;
            Database acCurDb = acDoc.Database;
            SYNOREL.AGE_READ_CLASSIFICATION();
            List<string> codsToRemove = new List<string>();
            // Removal is deferred to a second loop so APObjects is not changed while it is being
            // enumerated.
            foreach (APObject ap in SYNOREL._CLA_DATA.APObjects) if (!HandleExists(ap.Code)) codsToRemove.Add(ap.Code);
            foreach (string s in codsToRemove) SYNOREL.AGE_REMOVE_CLASSIFICATION(s);
            // Written once, after all stale entries are removed.
            SYNOREL.AGE_WRITE_CLASSIFICATION();
        }

        public void aeZeraTema()
        {
            Document acDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Editor ed = acDoc.Editor;
            Database acCurDb = acDoc.Database;
            SYNOREL.AGE_READ_CLASSIFICATION();
            foreach (APObject ap in SYNOREL._CLA_DATA.APObjects)
            {
                // Index 256 with ByLayer makes objects take their layer colour again. Missing
                // handles end in TrocaCorObj's catch and are skipped.
                TrocaCorObj(ap.Code, Color.FromColorIndex(Autodesk.AutoCAD.Colors.ColorMethod.ByLayer, 256));
            }
        }

        /// <summary>
        /// Flags combine by OR, so an object is dimmed if any enabled category is filled. For bCFT
        /// only Client is checked, unlike the CFTS theme, which needs client, farm and field.
        /// </summary>
        public void aeEscureceJaClassificados(bool bCFT, bool bTYPE, bool bGROUP)
        {
            Document acDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Editor ed = acDoc.Editor;
            Database acCurDb = acDoc.Database;
            SYNOREL.AGE_READ_CLASSIFICATION();
            foreach (APObject ap in SYNOREL._CLA_DATA.APObjects)
            {
                bool escurece = false;
                if (bCFT)
                    if (ap.Client != "")
                        escurece = true;
                if (bTYPE)
                    if (ap.Type != "")
                        escurece = true;
                if (bGROUP)
                    if (ap.Group != "")
                        escurece = true;
                if (escurece)
                    TrocaCorObj(ap.Code, Color.FromColorIndex(Autodesk.AutoCAD.Colors.ColorMethod.ByLayer, 251));
            }

        }

        public void aeTemaClass(string TIPOCLA)
        {
            Document acDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Editor ed = acDoc.Editor;
            Database acCurDb = acDoc.Database;
            try
            {
                // Reset so the legend holds only the classes from this run.
                SYNOREL.FAIXAS_TEMATICAS = new LEGEND_DATA();
                List<System.Drawing.Color> paleta = new List<System.Drawing.Color>();
                // Each palette line must be "R,G,B" with values 0 to 255. A blank line or a larger
                // value makes Convert.ToByte throw, and the general catch below reports it. Line
                // order decides which colour each class gets.
                string[] arquivo = File.ReadAllLines(@"c:\teltano\synorel\config\palettes\arco-íris.txt");
                foreach (string linha in arquivo)
                {
                    string[] rgbstring = linha.Split(',');
                    paleta.Add(System.Drawing.Color.FromArgb(Convert.ToByte(rgbstring[0]), Convert.ToByte(rgbstring[1]), Convert.ToByte(rgbstring[2])));
                }
                SYNOREL.AGE_READ_CLASSIFICATION();
                List<string> cftorder = new List<string>();
                List<string> lidercof = new List<string>();
                List<string> grouporder = new List<string>();
                List<List<string>> corlist = new List<List<string>>();
                List<List<string>> cftlist = new List<List<string>>();
                List<List<string>> grouplist = new List<List<string>>();
                List<double> qtdcor = new List<double>();
                List<double> qtdcft = new List<double>();
                List<double> qtdgrp = new List<double>();

                foreach (APObject ap in SYNOREL._CLA_DATA.APObjects)
                {
                    string codigo = ap.Code;

                    switch (TIPOCLA)
                    {
                        case "TIPOS":
                            // Keys are uppercased but not trimmed, so values differing only by
                            // surrounding spaces form separate classes. Blank values are skipped.
                            // Classes keep the order in which they first appear.
                            if (ap.Type.ToUpper().Trim() != "")
                            {
                                if (cftorder.Contains(ap.Type.ToUpper()))
                                {
                                    int index = (int)cftorder.IndexOf(ap.Type.ToUpper());
                                    corlist[index].Add(codigo);
                                    // Adds this object's coordinate count to its class, which the
                                    // legend shows as Vertices.
                                    qtdcor[index] += ap.Coords.Count;
                                }
                                else
                                {
                                    cftorder.Add(ap.Type.ToUpper());
                                    corlist.Add(new List<string>() { codigo });
                                    qtdcor.Add(ap.Coords.Count);
                                }
                            }
                            break;
                        case "CFTS":
                            // An entry needs all three of client, farm and field. The key joins
                            // them with '|', which the legend turns into line breaks.
                            if (ap.Client.ToUpper().Trim() != "" && ap.Farm.ToUpper().Trim() != "" && ap.Field.ToUpper().Trim() != "")
                            {
                                if (lidercof.Contains(ap.Client.ToUpper() + "|" + ap.Farm.ToUpper() + "|" + ap.Field.ToUpper()))
                                {
                                    int index = (int)lidercof.IndexOf(ap.Client.ToUpper() + "|" + ap.Farm.ToUpper() + "|" + ap.Field.ToUpper());
                                    cftlist[index].Add(codigo);
                                    qtdcft[index] += ap.Coords.Count;
                                }
                                else
                                {
                                    lidercof.Add(ap.Client.ToUpper() + "|" + ap.Farm.ToUpper() + "|" + ap.Field.ToUpper());
                                    cftlist.Add(new List<string>() { codigo });
                                    qtdcft.Add(ap.Coords.Count);
                                }
                            }
                            break;
                        case "GRUPOS":
                            if (ap.Group.ToUpper().Trim() != "")
                            {
                                if (grouporder.Contains(ap.Group.ToUpper()))
                                {
                                    int index = (int)grouporder.IndexOf(ap.Group.ToUpper());
                                    grouplist[index].Add(codigo);
                                    qtdgrp[index] += ap.Coords.Count;
                                }
                                else
                                {
                                    grouporder.Add(ap.Group.ToUpper());
                                    grouplist.Add(new List<string>() { codigo });
                                    qtdgrp.Add(ap.Coords.Count);
                                }
                            }
                            break;
                    }


                }

                int passo = 1;
                int curValor = 0;

                switch (TIPOCLA)
                {
                    case "TIPOS":
                        if (paleta.Count < cftorder.Count)
                        {
                            passo = 1;
                        }
                        else
                        {
                            // With no entries of this class kind the count is zero and this
                            // division throws DivideByZeroException, so an empty classification
                            // ends in the catch below, which shows the error and reopens
                            // classification.
                            passo = paleta.Count / cftorder.Count;
                        }

                        for (int j = 0; j < cftorder.Count; j++)
                        {
                            // Colours are spread evenly while the palette has room. For example,
                            // 12 colours and 4 classes give step 3 and indices 0, 3, 6, 9. Past
                            // the palette end the colours start over, the class index modulo the
                            // palette size. For example, 12 colours and 15 classes give 0 to 11,
                            // then 0 to 2 for classes 12 to 14. An empty palette makes DivRem
                            // divide by zero.
                            if (j > paleta.Count - 1)
                                Math.DivRem(j, paleta.Count, out curValor);
                            else
                                curValor = j * passo;
                            for (int i = 0; i < corlist[j].Count; i++)
                            {
                                string hand = corlist[j][i];
                                TrocaCorObj(hand, Color.FromRgb(paleta[curValor].R, paleta[curValor].G, paleta[curValor].B));
                            }
                            ThematicItem ti = new ThematicItem();
                            ti.Label = cftorder[j];
                            ti.COR = paleta[curValor];
                            ti.Items = corlist[j].Count;
                            ti.Vertices = qtdcor[j];
                            SYNOREL.FAIXAS_TEMATICAS.THEMEDATA.Add(ti);
                        }

                        break;
                    case "CFTS":
                        if (paleta.Count < lidercof.Count)
                        {
                            passo = 1;
                        }
                        else
                        {
                            passo = paleta.Count / lidercof.Count;
                        }
                        for (int j = 0; j < lidercof.Count; j++)
                        {
                            // Same colour index rule as for TIPOS, applied to client|farm|field
                            // keys.
                            if (j > paleta.Count - 1)
                                Math.DivRem(j, paleta.Count, out curValor);
                            else
                                curValor = j * passo;
                            for (int i = 0; i < cftlist[j].Count; i++)
                            {
                                string hand = cftlist[j][i];
                                TrocaCorObj(hand, Color.FromRgb(paleta[curValor].R, paleta[curValor].G, paleta[curValor].B));
                            }
                            ThematicItem ti = new ThematicItem();
                            ti.Label = lidercof[j];
                            ti.COR = paleta[curValor];
                            ti.Items = cftlist[j].Count;
                            ti.Vertices = qtdcft[j];
                            SYNOREL.FAIXAS_TEMATICAS.THEMEDATA.Add(ti);
                        }
                        break;
                    case "GRUPOS":
                        if (paleta.Count < grouporder.Count)
                        {
                            passo = 1;
                        }
                        else
                        {
                            passo = paleta.Count / grouporder.Count;
                        }

                        for (int j = 0; j < grouporder.Count; j++)
                        {
                            // Same colour index rule as for TIPOS, applied to groups.
                            if (j > paleta.Count - 1)
                                Math.DivRem(j, paleta.Count, out curValor);
                            else
                                curValor = j * passo;
                            for (int i = 0; i < grouplist[j].Count; i++)
                            {
                                string hand = grouplist[j][i];
                                TrocaCorObj(hand, Color.FromRgb(paleta[curValor].R, paleta[curValor].G, paleta[curValor].B));
                            }
                            ThematicItem ti = new ThematicItem();
                            ti.Label = grouporder[j];
                            ti.COR = paleta[curValor];
                            ti.Items = grouplist[j].Count;
                            ti.Vertices = qtdgrp[j];
                            SYNOREL.FAIXAS_TEMATICAS.THEMEDATA.Add(ti);
                        }
                        break;
                }
                ed.UpdateScreen();

                LEGENDA legForm = new LEGENDA();
                Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(legForm);
                // The legend dialog reports through _legendaRet. A value of 1 places the table and
                // -1 returns to classification. Any other value keeps the colours without a
                // legend.
                int res = SYNOREL._legendaRet.RETURN;
                if (res == 1)
                {
                    InserirLegenda(TIPOCLA);
                }
                else if (res == -1)
                {
                    aeClassification();
                }
            }
            catch
            {
                MessageBox.Show(I18n.TXT("@GOFARM_string11"));
                aeClassification();
            }

        }

        /// <summary>
        /// Builds a two-column legend with a header row plus one row per THEMEDATA entry. Column 0
        /// is a colour swatch and column 1 the label.
        /// </summary>
        public static void InserirLegenda(string TIPOCLA)
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database acCurDb = doc.Database;
            Editor ed = doc.Editor;
            PromptPointResult pPtRes = ed.GetPoint(I18n.TXT("@GOFARM_string12"));

            // Exit if the user presses ESC or cancels the command
            if (pPtRes.Status == PromptStatus.OK)
            {
                Table acTable = new Table();
                acTable.TableStyle = acCurDb.Tablestyle;
                acTable.NumRows = SYNOREL.FAIXAS_TEMATICAS.THEMEDATA.Count + 1;
                acTable.NumColumns = 2;
                acTable.SetRowHeight(5);
                if (TIPOCLA == "CFTS")
                    acTable.SetColumnWidth(0, 10);
                else
                    acTable.SetColumnWidth(0, 5);
                acTable.SetColumnWidth(1, 35);
                acTable.Position = pPtRes.Value;

                acTable.SetTextHeight(0, 0, 1);
                acTable.SetAlignment(0, 0, Autodesk.AutoCAD.DatabaseServices.CellAlignment.MiddleCenter);

                switch (TIPOCLA)
                {
                    case "CFTS":
                        acTable.SetTextString(0, 0, I18n.TXT("@GOFARM_string13"));
                        // SetRowHeight without a row index sets every row, overriding the 5 above.
                        // CFTS rows are taller to hold three-line client|farm|field labels.
                        acTable.SetRowHeight(6);
                        break;
                    case "TIPOS":
                        acTable.SetTextString(0, 0, I18n.TXT("@GOFARM_string14"));
                        acTable.SetRowHeight(3);
                        break;
                    case "GRUPOS":
                        acTable.SetTextString(0, 0, I18n.TXT("@GOFARM_string15"));
                        acTable.SetRowHeight(3);
                        break;
                }

                for (int i = 1; i <= SYNOREL.FAIXAS_TEMATICAS.THEMEDATA.Count; i++)
                {
                    string lblMily = SYNOREL.FAIXAS_TEMATICAS.THEMEDATA[i - 1].Label;
                    // Known type codes are swapped for translated names. Any other label is shown
                    // as stored.
                    switch (SYNOREL.FAIXAS_TEMATICAS.THEMEDATA[i - 1].Label)
                    {
                        case "BEX":
                            lblMily = I18n.TXT("@LEGENDA_string6");
                            break;
                        case "ADA":
                            lblMily = I18n.TXT("@LEGENDA_string7");
                            break;
                        case "LAB":
                            lblMily = I18n.TXT("@LEGENDA_string8");
                            break;
                        case "CAB":
                            lblMily = I18n.TXT("@LEGENDA_string9");
                            break;
                        case "BIP":
                            lblMily = I18n.TXT("@LEGENDA_string10");
                            break;
                        case "BIN":
                            lblMily = I18n.TXT("@LEGENDA_string11");
                            break;
                        case "HBE":
                            lblMily = I18n.TXT("@LEGENDA_string12");
                            break;
                        case "HBI":
                            lblMily = I18n.TXT("@LEGENDA_string13");
                            break;
                        case "FLG":
                            lblMily = I18n.TXT("@LEGENDA_string14");
                            break;
                    }
                    // Splits client|farm|field keys onto separate lines within the cell.
                    lblMily = lblMily.Replace('|', '\n');
                    System.Drawing.Color cl = SYNOREL.FAIXAS_TEMATICAS.THEMEDATA[i - 1].COR;
                    acTable.SetTextHeight(i, 0, 1);
                    acTable.SetTextHeight(i, 1, 1);
                    acTable.SetAlignment(i, 1, Autodesk.AutoCAD.DatabaseServices.CellAlignment.MiddleLeft);
                    acTable.SetTextString(i, 1, lblMily);
                    acTable.Cells[i, 0].BackgroundColor = Color.FromRgb(cl.R, cl.G, cl.B);
                    acTable.SetMargin(i, 1, CellMargins.Left, 1);

                }
                // Layout is computed before the table joins the database.
                acTable.GenerateLayout();

                // Start a transaction
                Transaction acTrans = doc.TransactionManager.StartTransaction();
                using (acTrans)
                {
                    // Open the Block table for read
                    BlockTable acBlkTbl = acTrans.GetObject(doc.Database.BlockTableId,
                                                    OpenMode.ForRead) as BlockTable;

                    // Open the Block table record Model space for write
                    BlockTableRecord acBlkTblRec = acTrans.GetObject(acBlkTbl[BlockTableRecord.ModelSpace],
                                                    OpenMode.ForWrite) as BlockTableRecord;

                    // Add the new object to the block table record and the transaction
                    acBlkTblRec.AppendEntity(acTable);
                    acTrans.AddNewlyCreatedDBObject(acTable, true);
                    acTrans.Commit();
                }
            }
        }

        public void TrocaCorObj(string HAND, Color COR)
        {
            Document acDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Editor ed = acDoc.Editor;
            Database acCurDb = acDoc.Database;
            // One transaction per object, committed at once. Each recolour stands alone, and a
            // failure on one handle leaves the others done.
            Transaction acTrans = acCurDb.TransactionManager.StartTransaction();
            using (acTrans)
            {
                try
                {
                    // Classification codes are hex handle text, the form Handle.ToString produces
                    // in aeRemoveClass. Non-hex text makes Convert.ToInt64 throw FormatException,
                    // which the AutoCAD-only catch does not take.
                    ObjectId ID = acCurDb.GetObjectId(false, new Handle(Convert.ToInt64(HAND, 16)), 0);
                    DBObject acDBObj = acTrans.GetObject(ID, OpenMode.ForWrite, false) as DBObject;
                    // Exact type name match, so only lightweight polylines are recoloured here.
                    // Other curve types fall to the DBPoint cast, which yields null, and nothing
                    // changes.
                    if (acDBObj.GetType().ToString() == "Autodesk.AutoCAD.DatabaseServices.Polyline")
                    {
                        Polyline poli = acDBObj as Polyline;
                        if (poli != null)
                            poli.Color = COR;
                    }
                    else
                    {
                        DBPoint poin = acDBObj as DBPoint;
                        if (poin != null)
                            poin.Color = COR;
                    }
                    acTrans.Commit();
                }
                catch (Autodesk.AutoCAD.Runtime.Exception ex)
                {
                    acTrans.Abort();
                }
            }
        }

        public void ClearLayer(string LAYER)
        {
            Document acDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Editor ed = acDoc.Editor;
            Database acCurDb = acDoc.Database;
            PromptSelectionResult acSSPrompt;
            //criamos um filtro de seleção 
            TypedValue[] tvs = new TypedValue[1] {new TypedValue((int)DxfCode.LayerName, LAYER)};
            SelectionFilter selectFilter = new SelectionFilter(tvs);
            // SelectAll covers the whole drawing regardless of view. The layer name is a filter
            // pattern, so wildcard characters in LAYER match several layers.
            acSSPrompt = ed.SelectAll(selectFilter);
            if (acSSPrompt.Status == PromptStatus.OK)
            {
                SelectionSet acSSet = acSSPrompt.Value;
                // Start a transaction
                using (Transaction acTrans = acCurDb.TransactionManager.StartTransaction())
                {
                    try
                    {
                        for (int i = 0; i < acSSet.Count; i++)
                        {
                            ObjectId ID = acSSet.GetObjectIds()[i];
                            DBObject acDBObj = acTrans.GetObject(ID, OpenMode.ForWrite, false) as DBObject;
                            // All erasures share one transaction. An entity that cannot be opened
                            // for write, such as one on a locked layer, aborts the whole clear.
                            acDBObj.Erase();
                        }
                        acTrans.Commit();
                    }
                    catch (Autodesk.AutoCAD.Runtime.Exception ex)
                    {
                        MessageBox.Show(ex.Message);
                        acTrans.Abort();
                    }
                }
            }
        }

        public bool HandleExists(string HAN)
        {
            Document acDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Editor ed = acDoc.Editor;
            Database acCurDb = acDoc.Database;
            bool existeFeat = false;
            // Parsing sits outside the try, so a code that is not hex text throws to the caller
            // instead of returning false.
            long handLong = Convert.ToInt64(HAN, 16);

            Handle acHanObj = new Handle(handLong);
            try
            {
                // An unknown handle throws here and the outer catch returns false. An erased
                // object makes GetObject throw below, so erased shapes also count as absent.
                ObjectId ID = acCurDb.GetObjectId(false, acHanObj, 0);
                using (Transaction acTrans = acDoc.TransactionManager.StartTransaction())
                {
                    try
                    {
                        DBObject acDBObj = acTrans.GetObject(ID, OpenMode.ForRead, false) as DBObject;
                        if (acDBObj != null)
                        {
                            if (!acDBObj.IsDisposed)
                            {
                                // Only Polyline and DBPoint count as existing. Any other entity
                                // type under the handle gives false, so aePurgeClass purges such
                                // classifications too.
                                if (acDBObj.GetType().ToString() == "Autodesk.AutoCAD.DatabaseServices.Polyline")
                                {
                                    Polyline poli = acDBObj as Polyline;
                                    if (poli != null)
                                        existeFeat = true;
                                }
                                else
                                {
                                    DBPoint poin = acDBObj as DBPoint;
                                    if (poin != null)
                                        existeFeat = true;
                                }
                            }
                        }
                        acTrans.Commit();
                    }
                    catch
                    {
                        existeFeat = false;
                        acTrans.Abort();
                    }
                }
            }
            catch
            {
                existeFeat = false;
            }

            return existeFeat;

        }
    }
}
