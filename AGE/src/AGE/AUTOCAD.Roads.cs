using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Runtime;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;
using Exception = Autodesk.AutoCAD.Runtime.Exception;
using Autodesk.AutoCAD.Geometry;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Linq;
using System.ComponentModel;
using NetTopologySuite.Geometries;




using Autodesk.Gis.Map;

using OSGeo.MapGuide; 



namespace AGE
{
    public partial class AUTOCAD
    {
        //comando para redesenhar construir rodovias
        public void create_roads(double LG, bool KEEPORI, bool DELAXIS)
        {
            // Layer name and color come from LISP symbols only when AGK_PRODUCT_DESCRIPTION holds
            // something other than "AGKEZ"; otherwise the values already in SYNOREL are kept.
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Editor ed = doc.Editor;
            Database db = doc.Database;


            // If the symbol can't be read, it is set to "AGKEZ" so the comparison below always has
            // a value to test.
            try { doc.GetLispSymbol("AGK_PRODUCT_DESCRIPTION").ToString(); }
            catch { doc.SetLispSymbol("AGK_PRODUCT_DESCRIPTION", "AGKEZ"); }
            if (doc.GetLispSymbol("AGK_PRODUCT_DESCRIPTION").ToString() != "AGKEZ")
            {
                SYNOREL.LAY_FIELDS = doc.GetLispSymbol("NOM_LAY_TALHOES").ToString();
                SYNOREL.RGB_FIELDS = SYNOREL.AGE_STR2COLOR(doc.GetLispSymbol("COR_LAY_TALHOES").ToString());
            }

            // Read before any layer work; the rebuilt field pieces are drawn on this layer, not on
            // the fields layer.
            string LayerAtual = Application.GetSystemVariable("CLAYER").ToString();

            //Cria layer
            Cria_Layer(SYNOREL.LAY_FIELDS, SYNOREL.RGB_FIELDS);
            




            ed.WriteMessage(AGK_Translation_Loader.I18n.TXT("@ROADS_string1"));

            // Picks lightweight polylines on the fields layer whose group 70 flag is exactly 1
            // (closed) or 129 (closed with linetype generation); open outlines can't be picked.
            TypedValue[] typeValues = new TypedValue[6];

            typeValues.SetValue(new TypedValue((int)DxfCode.Start, "LWPOLYLINE"), 0);
	        typeValues.SetValue(new TypedValue((int)DxfCode.Operator, "<OR"), 1);
	        typeValues.SetValue(new TypedValue((int)DxfCode.Int16, 1), 2);
	        typeValues.SetValue(new TypedValue((int)DxfCode.Int16, 129), 3);
	        typeValues.SetValue(new TypedValue((int)DxfCode.Operator, "OR>"), 4);
            typeValues.SetValue(new TypedValue((int)DxfCode.LayerName, SYNOREL.LAY_FIELDS), 5);

            SelectionFilter filter_fields = new SelectionFilter(typeValues);

            PromptSelectionResult prompt_fields = ed.GetSelection(filter_fields);
            if (prompt_fields.Status == PromptStatus.OK)
            {
                SelectionSet fields = prompt_fields.Value;

                ed.WriteMessage(AGK_Translation_Loader.I18n.TXT("@ROADS_string2"));
                TypedValue[] typeStream = new TypedValue[1];
                typeStream.SetValue(new TypedValue((int)DxfCode.Start, "LWPOLYLINE"), 0);

                SelectionFilter filter_stream = new SelectionFilter(typeStream);

                // Anything can be picked here; entities that are not lightweight polylines give a
                // null pLine below and are neither read nor erased.
                PromptSelectionResult prompt_stream = ed.GetSelection();
                if (prompt_stream.Status == PromptStatus.OK)
                {
                    SelectionSet stream = prompt_stream.Value;

                    Transaction trans = db.TransactionManager.StartTransaction();
                    using (trans)
                    {
                        try
                        {
                            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;

                            List<MultiPolygon> lst_MPolygon_roads = new List<MultiPolygon>();
                            for (int i = 0; i < fields.Count; i++)
                            {
                                ObjectId oID = fields.GetObjectIds()[i];
                                DBObject obj = trans.GetObject(oID, OpenMode.ForRead);
                                Autodesk.AutoCAD.DatabaseServices.Polyline pLine = obj as Autodesk.AutoCAD.DatabaseServices.Polyline;
                                List<List<Coordinate>> lst_lst_Poly = new List<List<Coordinate>>();
                                if (pLine != null)
                                {

                                    //transforma pline em lista de coordenadas
                                    List<Coordinate> lstPts = new List<Coordinate>();
                                    // Only vertices are read, so bulged (arc) segments become
                                    // straight chords.
                                    for (int v = 0; v < pLine.NumberOfVertices; v++)
                                        lstPts.Add(new Coordinate(pLine.GetPoint2dAt(v).X, pLine.GetPoint2dAt(v).Y));
                                    // Repeats the first vertex to close the ring.
                                    lstPts.Add(new Coordinate(pLine.GetPoint2dAt(0).X, pLine.GetPoint2dAt(0).Y));
                                    // A one-vertex polyline gives only two points and is left out,
                                    // so an empty ring list is passed on for it.
                                    if (lstPts.Count > 2) lst_lst_Poly.Add(lstPts);

                                    //Monta Multipolygon
                                    MultiPolygon MPolygon = SYNOREL.AGE_MPOLYGON(lst_lst_Poly);
                                    // One entry per picked field outline, in selection order.
                                    lst_MPolygon_roads.Add(MPolygon);
                                }
                            }

                            List<LineString> LString_axis = new List<LineString>();
                            for (int i = 0; i < stream.Count; i++)
                            {
                                ObjectId oID = stream.GetObjectIds()[i];
                                // Opened for write because the axis may be erased below when
                                // DELAXIS is set.
                                DBObject obj = trans.GetObject(oID, OpenMode.ForWrite);//ATENÇÃO OPENMODE
                                Autodesk.AutoCAD.DatabaseServices.Polyline pLine = obj as Autodesk.AutoCAD.DatabaseServices.Polyline;
                                List<List<Coordinate>> lst_lst_Poly = new List<List<Coordinate>>();
                                if (pLine != null)
                                {

                                    //transforma pline em lista de coordenadas
                                    List<Coordinate> lstPts = new List<Coordinate>();
                                    // The first vertex is not repeated, so a closed axis polyline
                                    // loses its closing segment.
                                    for (int v = 0; v < pLine.NumberOfVertices; v++)
                                        lstPts.Add(new Coordinate(pLine.GetPoint2dAt(v).X, pLine.GetPoint2dAt(v).Y));

                                    LineString LStrings = SYNOREL.AGE_LINESTRING(lstPts);
                                    LString_axis.Add(LStrings);
                                }

                                // Erased only after its coordinates were copied, so it still
                                // counts as an axis for AGE_ROAD.
                                if (DELAXIS == true && pLine != null) //deleta eixos de estradas
                                {
                                    pLine.Erase(); //deleta eixo
                                }
                            }


                            (List<List<Coordinate>> PPOLYS_ROADS, List<List<Coordinate>> PPOLYS_FIELDS) = SYNOREL.AGE_ROAD(lst_MPolygon_roads, LString_axis, LG);

                            // Both branches draw the road polygon; KEEPORI only decides whether
                            // the picked field outlines are erased. If AGE_ROAD returns no road
                            // polygons, the originals are kept either way.
                            foreach (List<Coordinate> lst_Pts_poligono in PPOLYS_ROADS)
                            {
                                if (KEEPORI == true)
                                    CriaPlineLayer(lst_Pts_poligono, SYNOREL.LAY_FIELDS,0,true,0);
                                else
                                {
                                    CriaPlineLayer(lst_Pts_poligono, SYNOREL.LAY_FIELDS, 0, true, 0);
                                    for (int i = 0; i < fields.Count; i++)
                                    {
                                        ObjectId oID = fields.GetObjectIds()[i];
                                        // The outlines are erased on the first road polygon; this
                                        // skip keeps later passes from opening them again.
                                        if (oID.IsErased) continue;
                                        DBObject obj = trans.GetObject(oID, OpenMode.ForWrite);
                                        Autodesk.AutoCAD.DatabaseServices.Polyline pLine = obj as Autodesk.AutoCAD.DatabaseServices.Polyline;
                                        if (pLine != null) pLine.Erase();
                                    }
                                }
                            }

                            // Field pieces go to the layer that was current when the command
                            // started.
                            foreach (List<Coordinate> lst_Pts_poligono in PPOLYS_FIELDS)
                            {
                                CriaPlineLayer(lst_Pts_poligono, LayerAtual, 0, true, 0);
                            }




                            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                            trans.Commit();
                            ed.UpdateScreen();
                        }
                        catch (System.Exception ex)
                        {
                            MessageBox.Show(ex.Message);
                            trans.Abort();
                        }
                    }
                }
            }
        }

        [CommandMethod("AGK-CON")]
        public void connect_lines()
        {//conecta líneas em sentido contrario (inverte o endereço das linhas)
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Editor acaoEditor = doc.Editor;
            Database acaoBD = doc.Database;

            acaoEditor.WriteMessage("\nSelecione os segmentos: ");
            TypedValue[] typeValues = new TypedValue[1];


            typeValues.SetValue(new TypedValue((int)DxfCode.Start, "LWPOLYLINE"), 0);

            SelectionFilter filter_axis = new SelectionFilter(typeValues);

            PromptSelectionResult prompt_axis = acaoEditor.GetSelection();
            if (prompt_axis.Status == PromptStatus.OK)
            {
                SelectionSet axis = prompt_axis.Value;

                Transaction trans = acaoBD.TransactionManager.StartTransaction();
                using (trans)
                {
                    try
                    {
                        System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                        List<List<Coordinate>> LP;
                        LP = new List<List<Coordinate>>();
                        for (int i = 0; i < axis.Count; i++)
                        {
                            ObjectId oID = axis.GetObjectIds()[i];
                            DBObject obj = trans.GetObject(oID, OpenMode.ForRead);
                            Autodesk.AutoCAD.DatabaseServices.Polyline pLine = obj as Autodesk.AutoCAD.DatabaseServices.Polyline;
                            if (pLine != null)
                            {
                                Coordinate PP = new Coordinate(pLine.StartPoint.X, pLine.StartPoint.Y);
                                Coordinate PU = new Coordinate(pLine.EndPoint.X, pLine.EndPoint.Y);

                                LP.Add(new List<Coordinate> { PP,PU});

                            }
                        }
                        List<List<Coordinate>> LinhasPts = new List<List<Coordinate>>();
                        List<Coordinate> PtsSeq = new List<Coordinate>();
                        // Greedy chaining: seed a chain with the first remaining segment, then on
                        // each pass attach one segment that touches either end and rescan from the
                        // start. E.g. (0,0)-(1,0) then (2,0)-(1,0) gives the chain
                        // (0,0),(1,0),(2,0), with the second segment taken in reverse.
                        while (LP.Count > 0)
                        {
                            // Also covers the last segment: it is seeded, finds nothing to attach,
                            // and is stored on the same pass.
                            if (PtsSeq.Count == 0)
                            {
                                PtsSeq = new List<Coordinate> { LP[0][0], LP[0][1] };//ponto 0 e 1 da primeira linha da lista
                                LP.RemoveAt(0);
                            }

                            bool CONC = false;
                            for (int i=0;i< LP.Count;i++)
                            {
                                List<Coordinate> PtsPolyNow = new List<Coordinate> { LP[i][0], LP[i][1] }; 
                                // Points match when both X and Y agree after rounding to four
                                // decimals; the fixed four decimals keep the joined X and Y
                                // strings from being ambiguous.
                                if (PtsPolyNow[0].X.ToString("0.0000") + PtsPolyNow[0].Y.ToString("0.0000") == PtsSeq[0].X.ToString("0.0000") + PtsSeq[0].Y.ToString("0.0000"))
                                {
                                    // The front of the chain is tested before the back, and at a
                                    // junction the first segment in list order wins, so the result
                                    // depends on selection order.
                                    PtsSeq.Insert(0, PtsPolyNow[1]);
                                    CONC= true;
                                }
                                else if (PtsPolyNow[1].X.ToString("0.0000") + PtsPolyNow[1].Y.ToString("0.0000") == PtsSeq[0].X.ToString("0.0000") + PtsSeq[0].Y.ToString("0.0000"))
                                {
                                    PtsSeq.Insert(0, PtsPolyNow[0]);
                                    CONC = true;
                                }
                                else if (PtsPolyNow[0].X.ToString("0.0000") + PtsPolyNow[0].Y.ToString("0.0000") == PtsSeq.Last().X.ToString("0.0000") + PtsSeq.Last().Y.ToString("0.0000"))
                                {
                                    PtsSeq.Add(PtsPolyNow[1]);
                                    CONC = true;
                                }
                                else if (PtsPolyNow[1].X.ToString("0.0000") + PtsPolyNow[1].Y.ToString("0.0000") == PtsSeq.Last().X.ToString("0.0000") + PtsSeq.Last().Y.ToString("0.0000"))
                                {
                                    PtsSeq.Add(PtsPolyNow[0]);
                                    CONC = true;
                                }
                                // Removed and the scan restarted at once, since indices after i
                                // have shifted.
                                if (CONC==true)
                                {
                                    LP.RemoveAt(i);
                                    break;
                                }
                            }
                            // No segment touches either end: the chain is finished and an empty
                            // one makes the next pass seed a new chain.
                            if (CONC==false)
                            {
                                if (PtsSeq.Count > 0) LinhasPts.Add(PtsSeq);
                                PtsSeq = new List<Coordinate>();
                            }
                        }
                        // The loop ends as soon as the list is empty, which can leave the last
                        // chain open here unstored.
                        if (PtsSeq.Count > 0) LinhasPts.Add(PtsSeq);

                        AGK_DRAW_POLYLINE(LinhasPts);

                        System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                        trans.Commit();
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message);
                        trans.Abort();
                    }
                }
            }
        }
        /// <summary>
        /// Draws each coordinate list as one open polyline on layer "0".
        /// </summary>
        public void AGK_DRAW_POLYLINE(List<List<Coordinate>> LLPTS)
        {
            foreach (List<Coordinate> llPTS in LLPTS)//cada lista de coordanada é uma linha
            {
                Coordinate[] pts = new Coordinate[llPTS.Count];
                List<Coordinate> ptsn = new List<Coordinate>();

                int jj = 0;
                foreach (Coordinate PP in llPTS)
                {
                    pts[jj] = PP;
                    // New instances are passed on, so the drawing call gets its own coordinates
                    // rather than those held in the chains.
                    ptsn.Add(new Coordinate(PP.X, PP.Y));
                    jj++;
                }
                CriaPlineLayer(ptsn, "0", 0,false,0);

            }
        }
        [CommandMethod("AGK-SMP")]
        public void pline_sampling()
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Editor acaoEditor = doc.Editor;
            Database acaoBD = doc.Database;

            acaoEditor.WriteMessage("\nSelecione os segmentos: ");
            TypedValue[] typeValues = new TypedValue[1];


            typeValues.SetValue(new TypedValue((int)DxfCode.Start, "LWPOLYLINE"), 0);

            SelectionFilter filter_axis = new SelectionFilter(typeValues);

            PromptSelectionResult prompt_axis = acaoEditor.GetSelection();
            if (prompt_axis.Status == PromptStatus.OK)
            {
                SelectionSet axis = prompt_axis.Value;

                Transaction trans = acaoBD.TransactionManager.StartTransaction();
                using (trans)
                {
                    try
                    {
                        System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                        List<Coordinate> PP;
                        PP = new List<Coordinate>();
                        // Vertices of all picked polylines are joined into one list in selection
                        // order, so several picks are resampled as a single curve running from one
                        // to the next.
                        for (int i = 0; i < axis.Count; i++)
                        {
                            ObjectId oID = axis.GetObjectIds()[i];
                            DBObject obj = trans.GetObject(oID, OpenMode.ForRead);
                            Autodesk.AutoCAD.DatabaseServices.Polyline pLine = obj as Autodesk.AutoCAD.DatabaseServices.Polyline;
                            if (pLine != null)
                            {
                                for (int j = 0; j < pLine.NumberOfVertices; j++)
                                {
                                    double x = pLine.GetPoint2dAt(j).X;
                                    double y = pLine.GetPoint2dAt(j).Y;
                                    PP.Add(new Coordinate(x, y));
                                }

                            }
                        }
                        List<Coordinate> PS = SYNOREL.AGK_CURVE_SAMPLE(PP, 60);
                        foreach(Coordinate P in PS)
                        {
                            // The indexer ordinates 0 and 1 are X and Y.
                            CriaPonto(new Autodesk.AutoCAD.Geometry.Point3d(P[0], P[1], 0));
                        }
                        // The smoothed line is built through the sampled points, not through the
                        // original vertices.
                        List<Coordinate> PP2 = SYNOREL.AGK_SPL_BY_POINTS(PS);
                        CriaPlineLayer(PP2, "0",0,false,0);

                        System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                        trans.Commit();
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message);
                        trans.Abort();
                    }
                }
            }
        }
        [CommandMethod("pad")]
        public void pad_agk()
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Editor acaoEditor = doc.Editor;
            Database acaoBD = doc.Database;

            acaoEditor.WriteMessage("\nSelecione as curvas: ");
            TypedValue[] typeValues = new TypedValue[1];


            typeValues.SetValue(new TypedValue((int)DxfCode.Start, "LWPOLYLINE"), 0);

            SelectionFilter filter_axis = new SelectionFilter(typeValues);

            PromptSelectionResult prompt_axis = acaoEditor.GetSelection();
            if (prompt_axis.Status == PromptStatus.OK)
            {
                SelectionSet axis = prompt_axis.Value;

                Transaction trans = acaoBD.TransactionManager.StartTransaction();
                using (trans)
                {
                    try
                    {
                        System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                        // Each polyline is handled on its own, reading vertices only; the drawing
                        // is not changed except for the new points.
                        for (int i = 0; i < axis.Count; i++)
                        {
                            ObjectId oID = axis.GetObjectIds()[i];
                            DBObject obj = trans.GetObject(oID, OpenMode.ForRead);
                            Autodesk.AutoCAD.DatabaseServices.Polyline pLine = obj as Autodesk.AutoCAD.DatabaseServices.Polyline;
                            if (pLine != null)
                            {
                                List<Coordinate> PP = new List<Coordinate>();
                                for (int j = 0; j < pLine.NumberOfVertices; j++) PP.Add(new Coordinate(pLine.GetPoint2dAt(j).X, pLine.GetPoint2dAt(j).Y));

                                Coordinate P4 = SYNOREL.GetPointAtDist(PP, 76.243);
                                CriaPonto(new Autodesk.AutoCAD.Geometry.Point3d(P4.X, P4.Y, 0));


                            }
                        }
                        trans.Commit();
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message);
                        trans.Abort();
                    }
                }
            }
        }
    }
}
