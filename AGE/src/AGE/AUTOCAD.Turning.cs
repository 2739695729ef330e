using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Gis.Map;
using Autodesk.Gis.Map.ObjectData;
using Autodesk.Gis.Map.Constants;
using OpenMode = Autodesk.AutoCAD.DatabaseServices.OpenMode;
using Autodesk.Gis.Map.Platform;
using NetTopologySuite;
using NetTopologySuite.Geometries;
using AGK_Translation_Loader;

namespace AGE
{
    public partial class AUTOCAD
    {

        /// <summary>
        /// Offsets the first selected closed boundary by AFA, draws the offset loops, then cuts
        /// each selected open line against those loops. Each source line is replaced by its cut
        /// pieces. RGIRO, ESPV, STEP, JOIN, DEL and PAT are accepted but not read here.
        /// </summary>
        public static void aeCutLines(double RGIRO, double AFA, double ESPV, int STEP, bool JOIN, bool DEL, int PAT)
        {
            Autodesk.AutoCAD.ApplicationServices.Document acDoc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
            Autodesk.AutoCAD.EditorInput.Editor ed = acDoc.Editor;
            Autodesk.AutoCAD.DatabaseServices.Database db = acDoc.Database;
            
            PromptSelectionOptions pSelOp = new PromptSelectionOptions();
            pSelOp.MessageForAdding = I18n.TXT("@TURNS_string1");
            // DXF group 70 for LWPOLYLINE: bit 1 means closed and bit 128 means linetype
            // generation. This filter accepts closed boundaries with or without that bit.
            TypedValue[] filList = new TypedValue[7] {
            new TypedValue((int)DxfCode.Operator,"<AND"), //And filter
            new TypedValue((int)DxfCode.Start,"LWPOLYLINE"),
            new TypedValue((int)DxfCode.Operator, "<OR"),  //Or filter
            new TypedValue((int)DxfCode.PolylineFlag, 129),
            new TypedValue((int)DxfCode.PolylineFlag, 1),
            new TypedValue((int)DxfCode.Operator,"OR>"), //Or filter end
            new TypedValue((int)DxfCode.Operator,"AND>") }; //And filter end
            SelectionFilter sF = new SelectionFilter(filList);
                                                               // Ask the user to select entities in the drawing
            PromptSelectionResult selRes = ed.GetSelection(pSelOp, sF);

            // If the prompt status is OK, objects were selected
            if (selRes.Status == PromptStatus.OK)
            {
                List<Coordinate> GEO_B1 = new List<Coordinate>();
                List<List<Coordinate>> GEO_U = new List<List<Coordinate>>();
                string cLAY = "0";
                Color cCOLOR = Color.FromColorIndex(ColorMethod.ByAci, 7);

                Transaction acTransHeadlands = db.TransactionManager.StartTransaction();

                using (acTransHeadlands)
                {
                    try
                    {
                        SelectionSet SS_B1 = selRes.Value;
                        // Only the first selected boundary is used, even if several were picked.
                        ObjectId eId = SS_B1.GetObjectIds()[0];
                        DBObject ent = acTransHeadlands.GetObject(eId, OpenMode.ForRead);

                        Polyline p = ent as Polyline;
                        if (p != null)
                        {
                            for (int i = 0; i < p.NumberOfVertices; i++) GEO_B1.Add(new Coordinate(p.GetPoint2dAt(i).X, p.GetPoint2dAt(i).Y));
                        }
                        // The offset loops are drawn with the boundary's layer and colour.
                        cLAY = ((Entity)p).Layer;
                        cCOLOR = ((Entity)p).Color;

                        // The offset can give back several loops, and all of them are used as the
                        // cutting limit. If an error occurs in this block, GEO_U stays empty and
                        // the line prompt below is skipped.
                        GEO_U = SYNOREL.AGE_AFASTA_BDY(GEO_B1, AFA);
                    }
                    catch
                    {
                    }
                }

                // Caso contorno nao seja criado verificar a necessidade de sair
                if (GEO_U.Count > 0)
                {
                    // Prompt user for AOI that should be contained in headlands area
                    PromptSelectionOptions pSelOpTracks = new PromptSelectionOptions();
                    pSelOpTracks.MessageForAdding = I18n.TXT("@GOFARM_string3");
                    // Flag 0 or 128 without bit 1 means the guide lines must be open polylines.
                    TypedValue[] filList2 = new TypedValue[7] {
                        new TypedValue((int)DxfCode.Operator,"<AND"), //And filter
                        new TypedValue((int)DxfCode.Start,"LWPOLYLINE"),
                        new TypedValue((int)DxfCode.Operator, "<OR"),  //Or filter
                        new TypedValue((int)DxfCode.PolylineFlag, 128),
                        new TypedValue((int)DxfCode.PolylineFlag, 0),
                        new TypedValue((int)DxfCode.Operator,"OR>"), //Or filter end
                        new TypedValue((int)DxfCode.Operator,"AND>") }; //And filter end
                    SelectionFilter sF2 = new SelectionFilter(filList2);
                                                                         // Ask the user to select entities in the drawing
                    PromptSelectionResult selRes2 = ed.GetSelection(pSelOpTracks, sF2);

                    // If the prompt status is OK, objects were selected
                    if (selRes2.Status == PromptStatus.OK)
                    {
                        SelectionSet SS_LINE_DRAW = selRes2.Value;
                        Transaction acTransLines = db.TransactionManager.StartTransaction();
                        using (acTransLines)
                        {
                            try
                            {
                                foreach (List<Coordinate> geo in GEO_U)
                                {
                                    // The offset loops are drawn in the same transaction as the
                                    // cuts, so an abort discards them too.
                                    CriaPolyLayCor(geo, cLAY, cCOLOR, 0);
                                }

                                for (int i = 0; i < SS_LINE_DRAW.Count; i++)
                                {
                                    List<Coordinate> GEO_LN = new List<Coordinate>();                                    
                                    ObjectId eId = SS_LINE_DRAW.GetObjectIds()[i];

                                    // The line is opened for write because it is erased after
                                    // being cut.
                                    DBObject ent = acTransLines.GetObject(eId, OpenMode.ForWrite);
                                    Polyline pPoly_IN = ent as Polyline;

                                    if (pPoly_IN != null)
                                    {
                                        // The layer and colour are overwritten for every line, so
                                        // each line's pieces keep that line's own layer and
                                        // colour.
                                        cLAY = ((Entity)pPoly_IN).Layer;
                                        cCOLOR = ((Entity)pPoly_IN).Color;

                                        GEO_LN = new List<Coordinate>();
                                        for (int j = 0; j < pPoly_IN.NumberOfVertices; j++) GEO_LN.Add(new Coordinate(pPoly_IN.GetPoint2dAt(j).X, pPoly_IN.GetPoint2dAt(j).Y));

                                        // A single-vertex line produces no pieces but is still
                                        // erased below.
                                        if (GEO_LN.Count > 1)
                                        {
                                            List <List<Coordinate>> GEO_LN_OUT = new List<List<Coordinate>>();
                                            GEO_LN_OUT = SYNOREL.AGE_CUT_LINE(GEO_LN, GEO_U);
                                            foreach (List<Coordinate> geo in GEO_LN_OUT)
                                            {
                                                CriaPolyLayCor(geo, cLAY, cCOLOR, 0);
                                            }
                                        }
                                        pPoly_IN.Erase();           
                                    }
                                }
                                // Nothing is committed until every line has been handled. An
                                // AutoCAD exception aborts the transaction, and that abort
                                // includes the erasures.
                                acTransLines.Commit();
                            }
                            catch (Autodesk.AutoCAD.Runtime.Exception ex)
                            {
                                MessageBox.Show(ex.Message);
                                acTransLines.Abort();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds rounded turns that chain the selected rows inside the first selected boundary,
        /// starting from a picked point. Every pass of z is drawn in its own colour.
        /// </summary>
        public static void aeNewTurning(double RGIRO, double AFA, double ESPV, int STEP, bool JOIN, bool DEL, int PAT)
        {
            Autodesk.AutoCAD.ApplicationServices.Document acDoc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
            Autodesk.AutoCAD.EditorInput.Editor ed = acDoc.Editor;
            Autodesk.AutoCAD.DatabaseServices.Database db = acDoc.Database;

            // Prompt user for area that will be used to calculate turning
            PromptSelectionOptions pSelOp = new PromptSelectionOptions();
            pSelOp.MessageForAdding = I18n.TXT("@TURNS_string1");
            // The boundary must be a closed LWPOLYLINE (group 70 bit 1).
            TypedValue[] filList = new TypedValue[7] {
            new TypedValue((int)DxfCode.Operator,"<AND"), //And filter
            new TypedValue((int)DxfCode.Start,"LWPOLYLINE"),
            new TypedValue((int)DxfCode.Operator, "<OR"),  //Or filter
            new TypedValue((int)DxfCode.PolylineFlag, 129),
            new TypedValue((int)DxfCode.PolylineFlag, 1),
            new TypedValue((int)DxfCode.Operator,"OR>"), //Or filter end
            new TypedValue((int)DxfCode.Operator,"AND>") }; //And filter end
            SelectionFilter sF = new SelectionFilter(filList);
            // Ask the user to select entities in the drawing
            PromptSelectionResult selRes = ed.GetSelection(pSelOp, sF);
            if (selRes.Status == PromptStatus.OK)
            {
                List<Coordinate> GEO_B1 = new List<Coordinate>();
                Transaction acTransHeadlands = db.TransactionManager.StartTransaction();

                using (acTransHeadlands)
                {
                    try
                    {
                        SelectionSet SS_B1 = selRes.Value;
                        // Only the first selected boundary becomes GEO_B1.
                        ObjectId eId = SS_B1.GetObjectIds()[0];
                        DBObject ent = acTransHeadlands.GetObject(eId, OpenMode.ForRead);
                        Polyline p = ent as Polyline;
                        if (p != null) // do something with polyline
                        {
                            for (int i = 0; i < p.NumberOfVertices; i++) GEO_B1.Add(new Coordinate(p.GetPoint2dAt(i).X, p.GetPoint2dAt(i).Y));
                        }
                    }
                    catch
                    {
                    }
                }

                // Prompt user for AOI (interior)
                PromptSelectionOptions pSelOpTracks = new PromptSelectionOptions();
                pSelOpTracks.MessageForAdding = I18n.TXT("@TURNS_string2");
                // The rows must be open LWPOLYLINEs.
                TypedValue[] filList2 = new TypedValue[7] {
                        new TypedValue((int)DxfCode.Operator,"<AND"), //And filter
                        new TypedValue((int)DxfCode.Start,"LWPOLYLINE"),
                        new TypedValue((int)DxfCode.Operator, "<OR"),  //Or filter
                        new TypedValue((int)DxfCode.PolylineFlag, 128),
                        new TypedValue((int)DxfCode.PolylineFlag, 0),
                        new TypedValue((int)DxfCode.Operator,"OR>"), //Or filter end
                        new TypedValue((int)DxfCode.Operator,"AND>") }; //And filter end
                SelectionFilter sF2 = new SelectionFilter(filList2);
                                                                     // Ask the user to select entities in the drawing
                PromptSelectionResult selRes2 = ed.GetSelection(pSelOpTracks, sF2);

                // If the prompt status is OK, objects were selected
                if (selRes2.Status == PromptStatus.OK)
                {
                    SelectionSet SS_AREA = selRes2.Value;

                    // Pega o primeiro ponto em bdy external
                    PromptPointOptions PtOp = new PromptPointOptions("");
                    PtOp.Message = I18n.TXT("@TURNS_string3");
                    PtOp.AllowNone = false;
                    // AllowNone is false, so Enter alone does not finish the prompt. The start
                    // point is needed to orient the whole chain.
                    PromptPointResult Op1 = ed.GetPoint(PtOp);

                    if (Op1.Status == PromptStatus.OK)
                    {
                        Transaction acTransLines = db.TransactionManager.StartTransaction();

                        using (acTransLines)
                        {
                            try
                            {
                                // PatternTUrns                            
                                int ITER = STEP;
                                // PAT 1 makes a single pass that uses the two-ended order below.
                                // Otherwise there are STEP passes, and pass z takes every STEP-th
                                // row from index z. For example, with 7 rows and STEP 3, pass 0
                                // takes 0, 3, 6, pass 1 takes 1, 4, and pass 2 takes 2, 5.
                                if (PAT == 1) ITER = 1;
                                for (int z = 0; z < ITER; z++)
                                {
                                    List<Coordinate> GEO_AREA = new List<Coordinate>();
                                    
                                    List<List<Coordinate>> TMP_AREAS = new List<List<Coordinate>>();
                                    List<List<Coordinate>> TMP_POLYS_IN = new List<List<Coordinate>>();
                                    List<List<Coordinate>> TMP_POLYS_OUT = new List<List<Coordinate>>();

                                    #region create_multi_step_lines
                                    int POSITION_A = 0;
                                    int POSITION_B = SS_AREA.Count - 1;
                                    bool SEQUENCE = false;
                                    int POS_LST = 0;
                                    // With PAT 1, picks alternate between the front and the back
                                    // of the selection, each side moving by STEP. With 6 rows and
                                    // STEP 1 the order is 0, 5, 1, 4, 2, 3. With STEP 2 only three
                                    // rows are visited, in the order 0, 5, 2.
                                    for (int y = z; y < SS_AREA.Count; y += STEP)
                                    {
                                        SEQUENCE = !SEQUENCE;
                                        if (PAT == 1)
                                        {
                                            if (SEQUENCE)
                                            {
                                                POS_LST = POSITION_A;
                                                POSITION_A += STEP;
                                            }
                                            else
                                            {
                                                POS_LST = POSITION_B;
                                                POSITION_B -= STEP;
                                            }
                                        }
                                        else
                                        {
                                            POS_LST = y;
                                        }

                                        ObjectId eId = SS_AREA.GetObjectIds()[POS_LST];
                                        DBObject ent = acTransLines.GetObject(eId, OpenMode.ForWrite);
                                        Polyline pPoly_IN = ent as Polyline;
                                        GEO_AREA = new List<Coordinate>();
                                        if (pPoly_IN != null)
                                        {
                                            for (int i = 0; i < pPoly_IN.NumberOfVertices; i++)
                                            {
                                                GEO_AREA.Add(new Coordinate(pPoly_IN.GetPoint2dAt(i).X, pPoly_IN.GetPoint2dAt(i).Y));
                                            }

                                            if (GEO_AREA.Count > 1)
                                            {
                                                // Cut geo
                                                GEO_AREA = SYNOREL.AGE_STRETCH_CUT(GEO_AREA, GEO_B1);
                                                // Both lists hold the same list object. A Reverse
                                                // through one index is therefore seen through the
                                                // other, until TMP_POLYS_IN gets a new list from
                                                // AGE_REMOVE_SEGMENT.
                                                TMP_POLYS_IN.Add(GEO_AREA);
                                                TMP_AREAS.Add(GEO_AREA);

                                                // The erase is inside acTransLines, so an abort
                                                // brings the row back.
                                                if (DEL == true) pPoly_IN.Erase(); // delete line
                                            }
                                        }
                                    }
                                    #endregion

                                    // A pass with no usable row draws nothing. The next pass still
                                    // moves on to the next colour.
                                    if (TMP_POLYS_IN.Count == 0) continue;

                                    #region Ajusta_direcao_POINT0

                                    Coordinate Coorg_AABB = new Coordinate(Op1.Value.X, Op1.Value.Y);
                                    // The first row starts at its end nearest the picked point, so
                                    // the chain begins where the user clicked.
                                    if (Coorg_AABB.Distance(TMP_POLYS_IN[0].First()) > Coorg_AABB.Distance(TMP_POLYS_IN[0].Last())) TMP_POLYS_IN[0].Reverse();

                                    #endregion Ajusta_direcao_POINT0                       

                                    #region inner_loops
                                    List<Coordinate> ALL_SEGS = new List<Coordinate>();
                                    for (int j = 1; j < TMP_POLYS_IN.Count; j++)
                                    {
                                        List<Coordinate> POLY_AUX = new List<Coordinate>();
                                        // The connector runs from row j-1 to row j. Row j is
                                        // reversed when needed so that it starts where the
                                        // connector ends and the path continues without a jump.
                                        ALL_SEGS = SYNOREL.AGE_GET_SHORTEST_SEGMENT(GEO_B1, TMP_AREAS[j - 1], TMP_AREAS[j]);
                                        if (ALL_SEGS.Count > 0)
                                        {
                                            if (ALL_SEGS.Last().Distance(TMP_POLYS_IN[j].First()) > ALL_SEGS.Last().Distance(TMP_POLYS_IN[j].Last()))
                                            {
                                                TMP_POLYS_IN[j].Reverse();
                                            }
                                            // Because of the shared lists, this test sees a row
                                            // already turned above.
                                            if (ALL_SEGS.Last().Distance(TMP_AREAS[j].First()) > ALL_SEGS.Last().Distance(TMP_AREAS[j].Last()))
                                            {
                                                TMP_AREAS[j].Reverse();
                                            }
                                        }

                                        // Order matters here: previous row, then connector, then
                                        // current row, then back to the previous row's start. This
                                        // makes a closed ring for the rounding step.
                                        POLY_AUX.AddRange(TMP_AREAS[j - 1]);
                                        POLY_AUX.AddRange(ALL_SEGS);
                                        POLY_AUX.AddRange(TMP_AREAS[j]);
                                        POLY_AUX.Add(TMP_AREAS[j - 1].First());

                                        List<List<Coordinate>> GEO_SEG_PARTIAL = new List<List<Coordinate>>();
                                        List<List<Coordinate>> GEO_PLINES = new List<List<Coordinate>>();
                                        Coordinate COR_ADJ_PARAM_0 = new Coordinate(0, 0);
                                        Coordinate COR_ADJ_PARAM_1 = new Coordinate(0, 0);

                                        // If rounding fails for one pair of rows, that pair gets
                                        // no turn. The pair's rows are still output below.
                                        try
                                        {
                                            (GEO_PLINES, GEO_SEG_PARTIAL, COR_ADJ_PARAM_0, COR_ADJ_PARAM_1) = SYNOREL.AGE_ROUND_GEOMETRY(POLY_AUX, RGIRO, ALL_SEGS, GEO_B1, TMP_POLYS_IN[j - 1], TMP_POLYS_IN[j]);
                                            foreach (List<Coordinate> geo in GEO_PLINES)
                                            {
                                                // These geometries go to layer "CHECK" and are kept
                                                // apart from the output.
                                                if (geo.Count > 1) CriaPlineLayer(geo, "CHECK", 0, false, 0);
                                            }

                                            //fazer a adequacao evitando que as extremidades cruzem o contorno.
                                            if (COR_ADJ_PARAM_0.Distance(new Coordinate(0, 0)) > 0.01)
                                            {
                                                // An adjustment point within 0.01 of the origin
                                                // means no trim. Row j-1 is trimmed with mode 0 and
                                                // row j with mode 1.
                                                TMP_POLYS_IN[j - 1] = SYNOREL.AGE_REMOVE_SEGMENT(TMP_POLYS_IN[j - 1], COR_ADJ_PARAM_0, 0);
                                            }

                                            if (COR_ADJ_PARAM_1.Distance(new Coordinate(0, 0)) > 0.01)
                                            {
                                                TMP_POLYS_IN[j] = SYNOREL.AGE_REMOVE_SEGMENT(TMP_POLYS_IN[j], COR_ADJ_PARAM_1, 1);
                                            }

                                            foreach (List<Coordinate> geo in GEO_SEG_PARTIAL)
                                            {
                                                // Turn pieces are passed ESPV/4 and ESPV. For
                                                // example, ESPV 3 gives 0.75 and 3.
                                                TMP_POLYS_OUT.Add(SYNOREL.AGE_CONTROL_SPACES(geo, ESPV / 4, ESPV));
                                            }
                                        }
                                        catch
                                        {
                                        }
                                    }
                                    // Rows are added after the turns. Order does not matter here
                                    // because the join below links the pieces.
                                    for (int j = 0; j < TMP_POLYS_IN.Count; j++)
                                    {
                                        TMP_POLYS_OUT.Add(TMP_POLYS_IN[j]);
                                    }
                                    #endregion inner_loops

                                    #region Join_Correct_Direction
                                    // The rows and turns are merged into longer polylines before
                                    // they are drawn.
                                    TMP_POLYS_OUT = SYNOREL.AGK_JOIN_LINES_2D(TMP_POLYS_OUT);
                                    #endregion join_p2p

                                    #region draw_polys_out
                                    // identifica sentido                                    
                                    for (int j = 0; j < TMP_POLYS_OUT.Count; j++)
                                    {
                                        if (TMP_POLYS_OUT[j].Count > 1)
                                        {
                                            // Each piece is made to start at the end nearest where
                                            // the previous piece ended. The first piece starts
                                            // nearest the picked point.
                                            if (Coorg_AABB.Distance(TMP_POLYS_OUT[j].First()) > Coorg_AABB.Distance(TMP_POLYS_OUT[j].Last()))
                                            {
                                                TMP_POLYS_OUT[j].Reverse();
                                            }
                                            // Each pass gets ACI colour z+1 on layer "0", so pass
                                            // 0 draws in colour 1 and pass 2 in colour 3.
                                            CriaPolyLayCor(TMP_POLYS_OUT[j], "0", Color.FromColorIndex(ColorMethod.ByAci, Convert.ToInt16(z + 1)), 0);
                                            Coorg_AABB = TMP_POLYS_OUT[j].Last();
                                        }
                                    }
                                    #endregion draw_polys_out
                                }
                                // One commit covers all passes. An AutoCAD exception drops every
                                // pass and every erased row.
                                acTransLines.Commit();
                            }
                            catch (Autodesk.AutoCAD.Runtime.Exception ex)
                            {
                                MessageBox.Show(ex.Message);
                                acTransLines.Abort();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Links the headland loops crossed by a user-drawn exit line, replacing the loops with the
        /// result on the guideline layer.
        /// </summary>
        [CommandMethod("GOTRA")]
        public void conectar_headlands()
        {
            #region declaracao 
            Autodesk.AutoCAD.ApplicationServices.Document acDoc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
            Autodesk.AutoCAD.EditorInput.Editor ed = acDoc.Editor;
            Autodesk.AutoCAD.DatabaseServices.Database db = acDoc.Database;
            #endregion

            try
            {
                // If reading the symbol throws, it is set to "AGKEZ", so the check below always
                // has a value to read.
                acDoc.GetLispSymbol("AGK_PRODUCT_DESCRIPTION").ToString();
            }
            catch
            {
                acDoc.SetLispSymbol("AGK_PRODUCT_DESCRIPTION", "AGKEZ");
            }

            //AGK
            if (acDoc.GetLispSymbol("AGK_PRODUCT_DESCRIPTION").ToString() != "AGKEZ")
            {
                // For products other than "AGKEZ", the guideline layer name and colour come from
                // LISP symbols. Otherwise the SYNOREL values stay as they are.
                SYNOREL.LAY_GUIDELINES = acDoc.GetLispSymbol("NOM_LAY_PLANTIO").ToString();
                SYNOREL.RGB_GUIDELINES = SYNOREL.AGE_STR2COLOR(acDoc.GetLispSymbol("COR_LAY_PLANTIO").ToString());
            }
            String[] CUR_LAYER = Autodesk.AutoCAD.ApplicationServices.Application.GetSystemVariable("CLAYER").ToString().Split(',');

            // Create a linear layer
            Cria_Layer(SYNOREL.LAY_GUIDELINES, SYNOREL.RGB_GUIDELINES);

            Point3dCollection pts = new Point3dCollection();
            PromptPointOptions PtOp = new PromptPointOptions("Start Point: ");
            PromptPointResult Op1 = ed.GetPoint(PtOp);
            if (Op1.Status == PromptStatus.OK)
            {
                PromptPointOptions PtOp3 = new PromptPointOptions("End Point: ");
                // A dashed rubber band runs from the start point while the end point is picked.
                PtOp3.BasePoint = Op1.Value;
                PtOp3.UseBasePoint = true;
                PtOp3.UseDashedLine = true;
                PromptPointResult Op3 = ed.GetPoint(PtOp3);
                if (Op3.Status == PromptStatus.OK)
                {
                    pts.Add(Op1.Value);
                    pts.Add(Op3.Value);
                }
                else
                {
                    return;
                }
            }
            else
            {
                return;
            }

            ed.WriteMessage(I18n.TXT("@ROADS_string1"));
            TypedValue[] filList = new TypedValue[4] {
            new TypedValue((int)DxfCode.Operator,"<AND"), //And filter
            new TypedValue((int)DxfCode.Start,"LWPOLYLINE"),
            new TypedValue((int)DxfCode.LayerName,SYNOREL.LAY_GUIDELINES), //layer
            new TypedValue((int)DxfCode.Operator,"AND>") }; //And filter end
            SelectionFilter sF = new SelectionFilter(filList);

            // Ask the user to select entities in the drawing
            PromptSelectionResult selRes = ed.SelectFence(pts, sF);

            // If the prompt status is OK, delete objects
            if (selRes.Status == PromptStatus.OK)
            {
                SelectionSet SS = selRes.Value;
                Transaction acTransLines = db.TransactionManager.StartTransaction();
                using (acTransLines)
                {
                    try
                    {
                        List<List<Coordinate>> BDYS = new List<List<Coordinate>>();
                        for (int i = 0; i < SS.Count; i++)
                        {
                            ObjectId eId = SS.GetObjectIds()[i];

                            DBObject ent = acTransLines.GetObject(eId, OpenMode.ForWrite);
                            Polyline pPoly_IN = ent as Polyline;

                            if (pPoly_IN != null) // do something with polyline
                            {
                                // Only loops whose start and end lie within 0.01 of each other are
                                // taken. Open lines crossed by the fence are left untouched.
                                if (pPoly_IN.StartPoint.DistanceTo(pPoly_IN.EndPoint) < 0.01)
                                {
                                    List<Coordinate> BDY = new List<Coordinate>();
                                    for (int j = 0; j < pPoly_IN.NumberOfVertices; j++) BDY.Add(new Coordinate(pPoly_IN.GetPoint2dAt(j).X, pPoly_IN.GetPoint2dAt(j).Y));
                                    // Vertex 0 is repeated so that each ring ends where it starts.
                                    BDY.Add(new Coordinate(pPoly_IN.GetPoint2dAt(0).X, pPoly_IN.GetPoint2dAt(0).Y));
                                    BDYS.Add(BDY);
                                    // The source loop is erased, and the output of
                                    // AGE_HEADLAND_TRANSITION is drawn in its place.
                                    pPoly_IN.Erase();
                                }
                            }
                        }

                        // The exit keeps the picked order: start point first, then end point.
                        List<Coordinate> EXIT = new List<Coordinate> { new Coordinate(pts[0].X, pts[0].Y), new Coordinate(pts[1].X, pts[1].Y) };
                        // call main function
                        List<List<Coordinate>> PLOTS = SYNOREL.AGE_HEADLAND_TRANSITION(BDYS, EXIT);


                        // draw
                        foreach (List<Coordinate> geo in PLOTS)
                        {
                            CriaPlineLayerLWT(geo, SYNOREL.LAY_GUIDELINES, 0, false, false, false, 0);
                        }
                        // Commit happens only after drawing, so an AutoCAD exception restores the
                        // erased loops.
                        acTransLines.Commit();
                        // update screen
                        ed.UpdateScreen();
                    }
                    catch (Autodesk.AutoCAD.Runtime.Exception ex)
                    {
                        MessageBox.Show(ex.Message);
                        acTransLines.Abort();
                    }
                }
            }
        }

        #region ADDED_ON_13_03_2024
        private FURROWS tela_furrows = new FURROWS();
        private ROADS tela_roads = new ROADS();

        private AGAreaManager.AREAS TELA_REG = new AGAreaManager.AREAS(AUTOCAD.secret, "ha");
        #endregion

        #region ALL_AUXILIART_FUNTIONS

        public List<string> LAYERSISO = new List<string>();
        #endregion ALL_AUXILIART_FUNTIONS

        internal static string secret = "YOUR_SECRET_HERE";

    }
}
