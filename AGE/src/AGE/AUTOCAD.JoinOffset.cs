using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using static AGE.SYNOREL;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.ApplicationServices.Core;
using System.Windows.Forms;
using NetTopologySuite.Geometries;
using NetTopologySuite.Operation.Overlay;
using NetTopologySuite.Operation.Union;
using NetTopologySuite.Algorithm;
using System.Data;
using NetTopologySuite.Operation.Linemerge;
using System.Timers;
using NetTopologySuite.Operation.Valid;
using Autodesk.AutoCAD.Colors;
using NetTopologySuite.IO;
using AGK_Translation_Loader;


namespace AGE
{
    public partial class AUTOCAD
    {
        /// <summary>
        /// Joins the selected guidelines into continuous paths with AGE_CONNECT, passing MAXDIS and
        /// MINANG (in degrees) through. APAGAR decides whether the result replaces the originals on
        /// the guidelines layer or is written to the optimized layer.
        /// </summary>
        public void lig_agk(double MAXDIS, double MINANG, bool APAGAR)
        {
            Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Autodesk.AutoCAD.EditorInput.Editor ed = doc.Editor;
            Database db = doc.Database;

            //-------------------------- UPDATE INPUT VOLORS BASED ON AGK CALL --------------------------//
            try { doc.GetLispSymbol("AGK_PRODUCT_DESCRIPTION").ToString(); } catch { doc.SetLispSymbol("AGK_PRODUCT_DESCRIPTION", "AGKEZ"); }

            // If the symbol is missing, the catch above sets it to "AGKEZ", so the layer names and
            // colors already held in the fields stay. Any other value replaces all three layers
            // and their colors with the ones set from Lisp.
            if (doc.GetLispSymbol("AGK_PRODUCT_DESCRIPTION").ToString() != "AGKEZ")
            {
                LAY_GUIDELINES = doc.GetLispSymbol("NOM_LAY_PLANTIO").ToString();
                RGB_GUIDELINES = AGE_STR2COLOR(doc.GetLispSymbol("COR_LAY_PLANTIO").ToString());
                LAY_OPTIMIZED_GUIDELINES = doc.GetLispSymbol("NOM_LAY_MANOBRAS").ToString();
                RGB_OPTIMIZED_GUIDELINES = AGE_STR2COLOR(doc.GetLispSymbol("COR_LAY_MANOBRAS").ToString());
                LAY_CROPLINES = doc.GetLispSymbol("NOM_LAY_COLHEITA").ToString();
                RGB_CROPLINES = AGE_STR2COLOR(doc.GetLispSymbol("COR_LAY_COLHEITA").ToString());
            }
            //-------------------------- UPDATE INPUT VOLORS BASED ON AGK CALL --------------------------//

            Cria_Layer(LAY_OPTIMIZED_GUIDELINES, RGB_OPTIMIZED_GUIDELINES);
            // Request for objects to be selected in the drawing area

            PromptSelectionOptions pso = new PromptSelectionOptions();
            // The prompt text comes from the translation table, so the message follows the loaded
            // language.
            pso.MessageForAdding = I18n.TXT("@GOFARM_string3");
            TypedValue[] val = new TypedValue[2];
            val[0] = new TypedValue(0, "LWPOLYLINE");
            val[1] = new TypedValue(8, LAY_GUIDELINES);
            SelectionFilter sf = new SelectionFilter(val);

            PromptSelectionResult psr = ed.GetSelection(pso, sf);

            TypedValue[] val2 = new TypedValue[2];
            val2[0] = new TypedValue(0, "LWPOLYLINE");
            val2[1] = new TypedValue(8, LAY_OPTIMIZED_GUIDELINES);
            SelectionFilter sf2 = new SelectionFilter(val2);
            PromptSelectionResult psr2 = ed.SelectAll(sf2);


            TypedValue[] val3 = new TypedValue[2];
            val3[0] = new TypedValue(0, "LWPOLYLINE");
            val3[1] = new TypedValue(8, LAY_GUIDELINES);
            SelectionFilter sf3 = new SelectionFilter(val3);
            PromptSelectionResult psr3 = ed.SelectAll(sf3);

            // The work continues only on a confirmed prompt. psr2 and psr3 are taken whatever the
            // prompt returned.
            if (psr.Status == PromptStatus.OK)
            {
                SelectionSet acSSet = psr.Value;

                Transaction t = db.TransactionManager.StartTransaction();
                using (t)
                {
                    try
                    {
                        // Every polyline on the optimized layer is erased, not just the ones
                        // derived from this selection, so each run rebuilds that layer from
                        // scratch.
                        if (psr2.Status == PromptStatus.OK)
                        {
                            SelectionSet acSSet2 = psr2.Value;
                            for (int i = 0; i < acSSet2.Count; i++)
                            {
                                ObjectId tempObjID_temp1 = (ObjectId)acSSet2.GetObjectIds().GetValue(i);
                                DBObject tempDBObj_temp1 = t.GetObject(tempObjID_temp1, OpenMode.ForWrite);
                                Polyline acPoly_temp1 = tempDBObj_temp1 as Polyline;
                                if (acPoly_temp1 != null)
                                    acPoly_temp1.Erase();
                            }
                        }

                        List<List<Coordinate>> lista_entrada = new List<List<Coordinate>>();
                        for (int i = 0; i < acSSet.Count; i++)
                        {
                            ObjectId tempObjID = (ObjectId)acSSet.GetObjectIds().GetValue(i);
                            DBObject tempDBObj = t.GetObject(tempObjID, OpenMode.ForRead);
                            Polyline acPoly = tempDBObj as Polyline;
                            if (acPoly != null)
                            {
                                List<Coordinate> lista_coord = new List<Coordinate>();
                                for (int q = 0; q < acPoly.NumberOfVertices; q++)
                                    lista_coord.Add(new Coordinate(acPoly.GetPoint2dAt(q).X, acPoly.GetPoint2dAt(q).Y));
                                lista_entrada.Add(lista_coord);
                            }
                        }

                        List<List<Coordinate>> lista_duplas = new List<List<Coordinate>>();

                        if (psr3.Status == PromptStatus.OK)
                        {
                            ObjectId[] ids1 = acSSet.GetObjectIds();
                            SelectionSet acSSet3 = psr3.Value;
                            for (int i = 0; i < acSSet3.Count; i++)
                            {
                                ObjectId tempObjID3 = (ObjectId)acSSet3.GetObjectIds().GetValue(i);
                                DBObject tempDBObj3 = t.GetObject(tempObjID3, OpenMode.ForWrite);
                                Polyline acPoly3 = tempDBObj3 as Polyline;
                                if (acPoly3 != null)
                                {
                                    // ids1 holds the prompted selection, and anything on the
                                    // guidelines layer outside it is kept as lista_duplas.
                                    if (!ids1.Contains(tempObjID3))
                                    {
                                        List<Coordinate> lista_coord = new List<Coordinate>();
                                        for (int q = 0; q < acPoly3.NumberOfVertices; q++)
                                            lista_coord.Add(new Coordinate(acPoly3.GetPoint2dAt(q).X, acPoly3.GetPoint2dAt(q).Y));
                                        lista_duplas.Add(lista_coord);
                                    }
                                    else
                                    {
                                        // With APAGAR the selected originals are erased here, and
                                        // the joined result goes back onto the guidelines layer in
                                        // their place.
                                        if (APAGAR)
                                            acPoly3.Erase();
                                    }

                                }
                            }
                        }

                        // MINANG arrives in degrees, but AGE_CONNECT takes radians: 30 becomes 30
                        // / 180 * π ≈ 0.5236.
                        List<List<Coordinate>> curva_saida = AGE_CONNECT(lista_entrada, MAXDIS, MINANG / 180 * Math.PI);
                        string final_Layer = LAY_OPTIMIZED_GUIDELINES;
                        if (APAGAR) final_Layer = LAY_GUIDELINES;
                        foreach (List<Coordinate> tempc in curva_saida)
                            CriaPlineLayer(tempc, final_Layer);

                        // Without APAGAR the optimized layer must hold a full set, so the
                        // unselected guidelines are copied next to the joined ones. With APAGAR
                        // they still sit on the guidelines layer and need no copy.
                        if (!APAGAR)
                        {
                            foreach (List<Coordinate> tempc in lista_duplas)
                                CriaPlineLayer(tempc, final_Layer);
                        }

                        t.Commit();
                    }
                    catch (Autodesk.AutoCAD.Runtime.Exception ex)
                    {
                        System.Windows.Forms.MessageBox.Show(ex.Message);
                        t.Abort();
                    }
                }
            }
        }

        /// <summary>
        /// Offsets one polyline toward clicked points and previews each result. It then fills
        /// clicked fields with furrow lines built from the last offset.
        /// </summary>
        [CommandMethod("AGK-OFF")]
        public void agk_offset()
        {
            Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Autodesk.AutoCAD.EditorInput.Editor ed = doc.Editor;
            Database db = doc.Database;

            ed.WriteMessage("Selecioone a curva: ");

            TypedValue[] val = new TypedValue[1];
            val[0] = new TypedValue(0, "LWPOLYLINE");
            PromptSelectionOptions pso = new PromptSelectionOptions();
            pso.SingleOnly = true;
            SelectionFilter sf = new SelectionFilter(val);

            PromptSelectionResult psr = ed.GetSelection(pso, sf);

            List<Coordinate> INTERMED = new List<Coordinate>();

            CoordinateList tempClist = new CoordinateList();
            List<Coordinate> tempClist_lista = new List<Coordinate>();
            Point3dCollection ESPERA = new Point3dCollection();

            // If the first selection succeeded, continue
            if (psr.Status == PromptStatus.OK)
            {
                SelectionSet acSSet = psr.Value;

                PromptPointOptions ppo = new PromptPointOptions("");
                ppo.Message = "\nClique no destino: ";
                // AllowNone lets Enter end the loop with status None instead of reprompting.
                ppo.AllowNone = true;
                PromptPointResult ppr;
                ppr = doc.Editor.GetPoint(ppo);

                ObjectId TEMP_POLY_ID = ObjectId.Null;
                ObjectId OFF_POLY_ID = ObjectId.Null;

                while (ppr.Status == PromptStatus.OK && ppr.Value != null)
                {
                    Point3d pt = ppr.Value;

                    Transaction t = db.TransactionManager.StartTransaction();

                    using (t)
                    {
                        try
                        {
                            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;

                            // Each click runs its own transaction, so the source curve is reopened
                            // every time rather than reusing a Polyline from an earlier, disposed
                            // transaction.
                            OFF_POLY_ID = acSSet.GetObjectIds()[0];
                            DBObject tempDBObj_temp1 = t.GetObject(OFF_POLY_ID, OpenMode.ForRead);
                            Polyline acPoly_temp1 = tempDBObj_temp1 as Polyline;
                            if (acPoly_temp1 != null)
                            {
                                tempClist = new CoordinateList();
                                for (int q = 0; q < acPoly_temp1.NumberOfVertices; q++)
                                    tempClist.Add(new Coordinate(acPoly_temp1.GetPoint2dAt(q).X, acPoly_temp1.GetPoint2dAt(q).Y));
                                // tempClist is rebuilt on every click from the unchanged source
                                // curve, so each offset starts from the original geometry, not
                                // from the previous preview.
                                LineString ls = AGE_LINESTRING(tempClist);

                                // Only one preview exists at a time. The curve from the previous
                                // click is erased before the new offset is drawn, so only the last
                                // click's offset remains.
                                if (TEMP_POLY_ID != ObjectId.Null)
                                {
                                    DBObject tempDBObj_temp = t.GetObject(TEMP_POLY_ID, OpenMode.ForWrite);
                                    Polyline acPoly_temp = tempDBObj_temp as Polyline;
                                    acPoly_temp.Erase();
                                }

                                // INTERMED and ESPERA keep the last offset after the loop.
                                // INTERMED feeds the furrows, and ESPERA becomes the crossing
                                // polygon used to find fields.
                                INTERMED = AGK_CVR_SBUFFER(ls, new Coordinate(pt.X, pt.Y));
                                tempClist_lista = new List<Coordinate>();
                                ESPERA = new Point3dCollection();
                                foreach (Coordinate linha in (INTERMED))
                                {
                                    tempClist_lista.Add(new Coordinate(linha.X, linha.Y));
                                    ESPERA.Add(new Point3d(linha.X, linha.Y, 0));
                                }

                                // The preview goes to layer "0", not to a product layer, because
                                // it is erased later.
                                TEMP_POLY_ID = CriaPlineLayer(tempClist_lista, "0");
                            }

                            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                            t.Commit();
                        }
                        catch (Autodesk.AutoCAD.Runtime.Exception ex)
                        {
                            System.Windows.Forms.MessageBox.Show(ex.Message);
                            t.Abort();
                        }
                    }
                    ppr = doc.Editor.GetPoint(ppo);
                }

                AGK_COVER_OFFSET(tempClist, 3);


                PromptSelectionResult submatriz = null;
                // Group code 70 holds the polyline flags: 1 means closed, and 129 means closed
                // plus linetype generation (1 + 128). Only closed outlines with exactly one of
                // these two flag values are picked, so an open polyline or any other flag mix is
                // skipped.
                TypedValue[] flt1 = new TypedValue[7]
                {
                        new TypedValue((int) DxfCode.Operator, "<AND"),
                        new TypedValue((int) DxfCode.Start, "LWPOLYLINE"),
                        new TypedValue((int) DxfCode.Operator, "<OR"),
                        new TypedValue((int) DxfCode.Int16, 1),
                        new TypedValue((int) DxfCode.Int16, 129),
                        new TypedValue((int) DxfCode.Operator, "OR>"),
                        new TypedValue((int)DxfCode.Operator, "AND>")
                };

                SelectionFilter Select_All = new SelectionFilter(flt1);

                // Fields are the closed polylines that cross or lie inside the last offset curve.
                submatriz = ed.SelectCrossingPolygon(ESPERA, Select_All);
                if (submatriz.Status == PromptStatus.OK)
                {
                    SelectionSet submatriz2 = submatriz.Value;
                    List<List<Coordinate>> TALHOES = new List<List<Coordinate>>();
                    using (Transaction tr = db.TransactionManager.StartTransaction())
                    {
                        // A failure while reading stops the loop, but the fields gathered so far
                        // are still used for the furrows.
                        try
                        {
                            foreach (ObjectId ss in submatriz2.GetObjectIds())
                            {
                                // The source curve and the preview are left out even if they pass
                                // the filter.
                                if (ss != OFF_POLY_ID && ss != TEMP_POLY_ID)
                                {
                                    DBObject dbobj = tr.GetObject(ss, OpenMode.ForRead);
                                    Polyline entityPoly = dbobj as Polyline;
                                    List<Coordinate> SEG = new List<Coordinate>();
                                    for (int h = 0; h < entityPoly.NumberOfVertices; h++)
                                        SEG.Add(new NetTopologySuite.Geometries.Coordinate(entityPoly.GetPoint2dAt(h).X,
                                            entityPoly.GetPoint2dAt(h).Y));
                                    // A closed LWPOLYLINE does not repeat its first vertex.
                                    // Appending it closes the ring, as NetTopologySuite requires
                                    // for polygon rings.
                                    SEG.Add(new NetTopologySuite.Geometries.Coordinate(
                                        entityPoly.GetPoint2dAt(0).X,
                                        entityPoly.GetPoint2dAt(0).Y));
                                    TALHOES.Add(SEG);
                                }
                            }
                        }
                        catch
                        { }
                    }



                    ppo.Message = "\nClique dentro da área: ";
                    ppo.AllowNone = true;
                    ppr = doc.Editor.GetPoint(ppo);

                    // Every click inside an area adds another set of furrow lines on layer "0",
                    // built from the same last offset. Enter or Esc ends the loop.
                    while (ppr.Status == PromptStatus.OK && ppr.Value != null)
                    {
                        Point3d pt = ppr.Value;

                        List<List<Coordinate>> LinhasFinal = AGK_FURROWS(INTERMED, TALHOES, new Coordinate(pt.X, pt.Y));

                        foreach (List<Coordinate> linha in LinhasFinal)
                        {
                            List<Coordinate> tempClist_lista2 = new List<Coordinate>();
                            foreach (Coordinate coord2 in linha)
                                tempClist_lista2.Add(new NetTopologySuite.Geometries.Coordinate(
                                    coord2.X,
                                    coord2.Y));
                            CriaPlineLayer(tempClist_lista2, "0");
                        }

                        ppo.Message = "\nClique dentro da área: ";
                        ppo.AllowNone = true;
                        ppr = doc.Editor.GetPoint(ppo);
                    }

                    // TUDO JÁ CRIADO, NÃO USO MAIS O TEMP
                    Transaction t2 = db.TransactionManager.StartTransaction();
                    using (t2)
                    {
                        try
                        {
                            // The preview is only needed while furrows are placed, so it is erased
                            // once the clicking ends.
                            DBObject tempDBObj_temp1 = t2.GetObject(TEMP_POLY_ID, OpenMode.ForWrite);
                            Polyline acPoly_temp1 = tempDBObj_temp1 as Polyline;
                            acPoly_temp1.Erase();
                            t2.Commit();
                        }
                        catch
                        {
                            t2.Abort();
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Merges the selected closed field outlines with AGE_UNION, passing LG through. KEEPORI
        /// keeps the originals and writes the result to the current layer.
        /// </summary>
        public void join_fields(double LG, bool KEEPORI)
        {
            Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Autodesk.AutoCAD.EditorInput.Editor ed = doc.Editor;
            Database db = doc.Database;

            //-------------------------- UPDATE INPUT VOLORS BASED ON AGK CALL --------------------------//
            try { doc.GetLispSymbol("AGK_PRODUCT_DESCRIPTION").ToString(); } catch { doc.SetLispSymbol("AGK_PRODUCT_DESCRIPTION", "AGKEZ"); }

            // As in lig_agk, only a value other than "AGKEZ" replaces the field layer name and
            // color with the Lisp-side ones.
            if (doc.GetLispSymbol("AGK_PRODUCT_DESCRIPTION").ToString() != "AGKEZ")
            {
                LAY_FIELDS = doc.GetLispSymbol("NOM_LAY_TALHOES").ToString();
                RGB_FIELDS = AGE_STR2COLOR(doc.GetLispSymbol("COR_LAY_TALHOES").ToString());
            }
            //-------------------------- UPDATE INPUT VOLORS BASED ON AGK CALL --------------------------//

            // Storing the current layer, used for the kept and remaining outlines
            string tempLayer = Autodesk.AutoCAD.ApplicationServices.Core.Application.GetSystemVariable("CLAYER").ToString();

            Cria_Layer(LAY_FIELDS, RGB_FIELDS);
            ed.WriteMessage(I18n.TXT("@ROADS_string1"));

            // This uses the same flag test as AGK-OFF, so only closed polylines on the field layer
            // with flag 1 or 129 can be merged.
            TypedValue[] val = new TypedValue[6];
            val[0] = new TypedValue(0, "LWPOLYLINE");
            val[1] = new TypedValue((int)DxfCode.Operator, "<OR");
            val[2] = new TypedValue((int)DxfCode.Int16, 1);
            val[3] = new TypedValue((int)DxfCode.Int16, 129);
            val[4] = new TypedValue((int)DxfCode.Operator, "OR>");
            val[5] = new TypedValue(8, LAY_FIELDS);
            SelectionFilter sf = new SelectionFilter(val);
            PromptSelectionResult psr = ed.GetSelection(sf);
            List<MultiPolygon> lista_multi = new List<MultiPolygon>();

            if (psr.Status == PromptStatus.OK)
            {
                SelectionSet acSSet = psr.Value;

                Transaction t = db.TransactionManager.StartTransaction();
                using (t)
                {
                    try
                    {
                        System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;

                        for (int i = 0; i < acSSet.Count; i++)
                        {
                            ObjectId tempObjID = (ObjectId)acSSet.GetObjectIds().GetValue(i);
                            DBObject tempDBObj = t.GetObject(tempObjID, OpenMode.ForRead);
                            Polyline acPoly = tempDBObj as Polyline;
                            List<List<Coordinate>> seg = new List<List<Coordinate>>();
                            if (acPoly != null)
                            {
                                CoordinateList sample = new CoordinateList();
                                for (int q = 0; q < acPoly.NumberOfVertices; q++)
                                    sample.Add(new Coordinate(acPoly.GetPoint2dAt(q).X, acPoly.GetPoint2dAt(q).Y));
                                // The closing vertex is appended as in AGK-OFF. A one-vertex
                                // polyline then has only two coordinates and fails the count test,
                                // so AGE_MPOLYGON receives an empty list for it.
                                sample.Add(new Coordinate(acPoly.GetPoint2dAt(0).X, acPoly.GetPoint2dAt(0).Y));
                                if (sample.Count > 2)
                                    seg.Add(sample);

                                MultiPolygon tempMulti = AGE_MPOLYGON(seg);
                                lista_multi.Add(tempMulti);
                            }
                        }
                        if (lista_multi.Count > 0)
                        {
                            (List<List<Coordinate>> ListA, List<List<Coordinate>> ListB) = AGE_UNION(lista_multi, LG);

                            // The originals are erased once, on the first merged outline, and only
                            // when KEEPORI is off. If ListA comes back empty, nothing is erased.
                            bool originaisApagados = false;
                            foreach (List<Coordinate> linha in ListA)
                            {
                                // With KEEPORI the merged outlines go to the layer that was
                                // current on entry, and the originals stay on the field layer.
                                if (KEEPORI)
                                {
                                    CriaPlineLayer(linha, tempLayer, 0, true);
                                }
                                else
                                {
                                    CriaPlineLayer(linha, LAY_FIELDS, 0, true);
                                    if (!originaisApagados)
                                    {
                                        for (int i = 0; i < acSSet.Count; i++)
                                        {
                                            ObjectId tempObjID2 = (ObjectId)acSSet.GetObjectIds().GetValue(i);
                                            DBObject tempDBObj2 = t.GetObject(tempObjID2, OpenMode.ForWrite);
                                            Polyline acPoly2 = tempDBObj2 as Polyline;
                                            if (acPoly2 != null)
                                                acPoly2.Erase();
                                        }
                                        originaisApagados = true;
                                    }
                                }
                            }
                            // ListB outlines always go to the layer that was current on entry,
                            // whatever KEEPORI is.
                            foreach (List<Coordinate> linha in ListB)
                            {
                                CriaPlineLayer(linha, tempLayer, 0, true);
                            }

                        }
                        System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                        t.Commit();
                    }
                    catch (Autodesk.AutoCAD.Runtime.Exception ex)
                    {
                        System.Windows.Forms.MessageBox.Show(ex.Message);
                        t.Abort();
                    }
                }
            }
        }
    }
}
