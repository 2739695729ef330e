using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Colors;
using ADWin = Autodesk.Windows;
using AcGi = Autodesk.AutoCAD.GraphicsInterface;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using NetTopologySuite.Geometries;
using System.Windows;
using Wfrm = System.Windows.Forms;
using System.Windows.Media;
using Autodesk.Windows;
using Autodesk.AutoCAD.Windows.Data;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

using AGE;


#pragma warning disable CS0105
#pragma warning restore CS0105

namespace AGE
{
    public partial class AUTOCAD
    {
        #region divisao de poligonos // fatiar caminhos /slice
        /// <summary>
        /// Splits the selected field outlines along the selected cut polylines. Divided pieces go
        /// onto the fields layer. Fields that the cut lines leave whole go onto the layer that was
        /// current when the command started.
        /// </summary>
        [CommandMethod("k60div")]
        public void split_polygon()
        {
            // Get the current document and database
            Document acDoc = Application.DocumentManager.MdiActiveDocument;
            Editor ed = acDoc.Editor;
            Database acCurDb = acDoc.Database;
            // When true, the divided pieces are added and the selected outlines stay in the
            // drawing. When false, the selected outlines are erased after each divided piece is
            // drawn.
            bool FLAG_DIVIDIR_COM_LINEAR = true; // ponteiro da decisao se vai dividir com poligono ou com line que o usuario selecionar
            bool FLAG_APAGAR_SPLINES = false; // apagar ou nao apagar as splines que o usuario selecionar

            // Passed unchanged to SYNOREL.AGE_ROAD together with the cut lines.
            double factor = 0.01; //interpolacao por segmento de linha

            // capturando o layer de campos
            try
            {

                // If reading this LISP symbol throws, it is set to AGKEZ so the comparison below
                // can read it.
                acDoc.GetLispSymbol("AGK_PRODUCT_DESCRIPTION").ToString();
            }
            catch
            {
                acDoc.SetLispSymbol("AGK_PRODUCT_DESCRIPTION", "AGKEZ");//A-IND1-FIELDS-METADATA
            }
            // Layer name and colour come from the LISP symbols only when the product description
            // is not AGKEZ. Otherwise the SYNOREL values stand as they are.
            if (acDoc.GetLispSymbol("AGK_PRODUCT_DESCRIPTION").ToString() != "AGKEZ")
            {
                SYNOREL.LAY_FIELDS = acDoc.GetLispSymbol("NOM_LAY_TALHOES").ToString();
                SYNOREL.RGB_FIELDS = SYNOREL.AGE_STR2COLOR(acDoc.GetLispSymbol("COR_LAY_TALHOES").ToString());
            }
            // Read before any entity is created. Undivided fields are redrawn on this layer.
            string LAYER_LINEAR = ((string)Application.GetSystemVariable("CLAYER")).ToString();
            //cria o layer da classe fields
            Cria_Layer(SYNOREL.LAY_FIELDS, SYNOREL.RGB_FIELDS);
            ed.WriteMessage(AGK_Translation_Loader.I18n.TXT("@GOFARM_string3"));// pré-triagem
            // Construir um filtro de seleção para o objeto POLILINHA
            TypedValue[] filList = new TypedValue[2] {
                new TypedValue((int)DxfCode.Start, "LWPOLYLINE"), 
                new TypedValue((int)DxfCode.LayerName, SYNOREL.LAY_FIELDS)
                };
            SelectionFilter filter = new SelectionFilter(filList);
            // Pedir para o usuário selecionar os talhões
            PromptSelectionResult res_poly = ed.GetSelection(filter);
            // Se o prompt tiver o estado OK, objetos foram selecionados
            if (res_poly.Status == PromptStatus.OK)
            {
                SelectionSet selSetpool = res_poly.Value;
                ed.WriteMessage(AGK_Translation_Loader.I18n.TXT("@GOFARM_string22"));//selecione a spline de corte
                // Construir um filtro de seleção para o objeto POLILINHA
                TypedValue[] filListAtt = new TypedValue[1] {
                new TypedValue((int)DxfCode.Start, "LWPOLYLINE")};

                SelectionFilter filterType = new SelectionFilter(filListAtt);
                // Pedir para o usuário selecionar as linhas de corte
                PromptSelectionResult res_spliline = ed.GetSelection();
                // Se o prompt tiver o estado OK, objetos foram selecionados
                if (res_spliline.Status == PromptStatus.OK)
                {
                    SelectionSet selSetLine = res_spliline.Value;


                    // Any Autodesk runtime exception aborts the transaction, so no partial split
                    // is written. Other exceptions leave the using block uncommitted, which also
                    // discards the changes.
                    using (Transaction t = acCurDb.TransactionManager.StartTransaction())
                    {
                        try
                        {
                            // tratamento para zerar todos os poligonos do talhao selecionado
                            System.Windows.Forms.Cursor.Current = Wfrm.Cursors.Default;
                            List<NetTopologySuite.Geometries.MultiPolygon> P_POLYTALHOES = new List<NetTopologySuite.Geometries.MultiPolygon>();

                            //for com cada talhao selecionado no modelspace
                            for (int i = 0; i < selSetpool.Count; i++)
                            {

                                ObjectId acPICK_ent = selSetpool.GetObjectIds()[i];
                                DBObject acent_parts = t.GetObject(acPICK_ent, OpenMode.ForRead);
                                Polyline acLwPoly = acent_parts as Polyline;

                                //* objeto colecao de coordendas do poligono
                                List<List<NetTopologySuite.Geometries.Coordinate>> coords = new List<List<NetTopologySuite.Geometries.Coordinate>>();

                                //pegar cada vertice da polilinha selecionada, criar a colecao de coordenadas do poligono
                                if (acLwPoly != null)
                                {
                                    //* declaracao de lista de coordendas do poligono
                                    List<NetTopologySuite.Geometries.Coordinate> coordsPool = new List<NetTopologySuite.Geometries.Coordinate>();

                                    //* pegar cada vertice do poligono e adicionar na colecao
                                    for (int j = 0; j < acLwPoly.NumberOfVertices; j++) coordsPool.Add(new NetTopologySuite.Geometries.Coordinate(acLwPoly.GetPoint2dAt(j).X, acLwPoly.GetPoint2dAt(j).Y));
                                    //* adicionar a ultima coordenada no fim da lista (fechar o poligono)
                                    coordsPool.Add(new NetTopologySuite.Geometries.Coordinate(acLwPoly.GetPoint2dAt(0).X, acLwPoly.GetPoint2dAt(0).Y));
                                    // Two vertices plus the closing point give 3 coordinates and
                                    // pass. A polyline with one vertex adds no ring, so
                                    // AGE_MPOLYGON gets an empty list.
                                    if (coordsPool.Count > 2) coords.Add(coordsPool);

                                    //* transforma o poligono e buracos do ring em multipoligono
                                    NetTopologySuite.Geometries.MultiPolygon mpoly = SYNOREL.AGE_MPOLYGON(coords);
                                    // Only one ring is collected per polyline, so each entry has
                                    // an outer ring and no holes. Entries keep the order of the
                                    // selection set.
                                    P_POLYTALHOES.Add(mpoly);
                                }

                            }
                            //variavel que vai guardar todas as linhas de corte selecionadas
                            List<NetTopologySuite.Geometries.LineString> P_LINEAR = new List<NetTopologySuite.Geometries.LineString>();
                            //loop das linhas de corte selecionadas
                            for (int k = 0; k < selSetLine.Count; k++)
                            {
                                ObjectId acPICK_ent_RODOVIA_OBJ_ID = selSetLine.GetObjectIds()[k];
                                // Opened for write because the cut line is erased here when
                                // FLAG_APAGAR_SPLINES is set.
                                DBObject acent_parts_RODOVIA_OBJ_ID = t.GetObject(acPICK_ent_RODOVIA_OBJ_ID, OpenMode.ForWrite);
                                Polyline linestring_LAYER_ROAD = acent_parts_RODOVIA_OBJ_ID as Polyline;
                                List<List<NetTopologySuite.Geometries.Coordinate>> linear_coords = new List<List<NetTopologySuite.Geometries.Coordinate>>();
                                if (linestring_LAYER_ROAD != null)
                                {
                                    //pegar cada ponto da polilinha e adiciona-los numa linha 
                                    List<NetTopologySuite.Geometries.Coordinate> coordsLinear = new List<NetTopologySuite.Geometries.Coordinate>();
                                    //loop para pegar os vertices da linha
                                    for (int l = 0; l < linestring_LAYER_ROAD.NumberOfVertices; l++) coordsLinear.Add(new NetTopologySuite.Geometries.Coordinate(linestring_LAYER_ROAD.GetPoint2dAt(l).X, linestring_LAYER_ROAD.GetPoint2dAt(l).Y));
                                    //transformar o conjunto de vertices em linha 
                                    NetTopologySuite.Geometries.LineString linearfeature = SYNOREL.AGE_LINESTRING(coordsLinear);
                                    P_LINEAR.Add(linearfeature);
                                }
                                //apagando as linhas selecionadas
                                if (FLAG_APAGAR_SPLINES) linestring_LAYER_ROAD.Erase();
                            }

                            //* recebendo o valor de talhões divididos pelo synorel
                            var (TAL_DIVIDIDOS, TAL_NAODIVIDIDOS) = SYNOREL.AGE_ROAD(P_POLYTALHOES, P_LINEAR, factor);
                            // Only pieces that AGE_ROAD reports as divided are drawn on the fields
                            // layer.
                            foreach (var poligono_talhao_interno in TAL_DIVIDIDOS)
                            {
                                if (FLAG_DIVIDIR_COM_LINEAR) CriaPlineLayer(poligono_talhao_interno, SYNOREL.LAY_FIELDS, 0, true, 0);
                                else
                                {
                                    CriaPlineLayer(poligono_talhao_interno, SYNOREL.LAY_FIELDS, 0, true, 0);

                                    for (int i = 0; i < selSetpool.Count; i++)
                                    {
                                        ObjectId acPICK_ent = selSetpool.GetObjectIds()[i];
                                        DBObject acent_parts = t.GetObject(acPICK_ent, OpenMode.ForWrite);
                                        Polyline acLwPoly = acent_parts as Polyline;
                                        if (acLwPoly != null) acLwPoly.Erase();
                                    }
                                }



                            }
                            //inserindo os talhões não divididos no layer da rodovia
                            foreach (var poligono_talhao_interno in TAL_NAODIVIDIDOS)
                            {
                                // These are new copies. In the default mode the original outlines
                                // also stay on the fields layer.
                                CriaPlineLayer(poligono_talhao_interno, LAYER_LINEAR, 0, true, 0);
                            }

                            // fim tratamento

                            System.Windows.Forms.Cursor.Current = Wfrm.Cursors.Default;

                            // Committed before UpdateScreen so the new polylines are in the
                            // database when the screen is redrawn.
                            t.Commit();

                            // Atualizar a tela
                            ed.UpdateScreen();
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
        #endregion divisao de poligonos // fatiar caminhos



        #region ribbonupdate
        /// <summary>
        /// Marks an update as pending. It shows the red panel and hides the "updated" and
        /// "searching" panels for the current language.
        /// </summary>
        [CommandMethod("EZKUPDATEON")]
        public static void MostraUpdate()
        {
            Document acDoc = Application.DocumentManager.MdiActiveDocument;
            Database acCurDb = acDoc.Database;
            Editor ed = acDoc.Editor;

            //mostrar o painel de update em vermelho
            try
            {
                // The language symbol is upper-cased before matching, so "pt-br" and "PT-BR" are
                // the same. Any other value keeps the "----" name, and nothing changes unless a
                // panel carries that id.
                String language = acDoc.GetLispSymbol("#EZKLANG_").ToString().ToUpper();
                String panelname = "----";
                switch (language)
                {

                    // Each language has three panels. B3D64/4E9CC/CCDCE is the pending panel,
                    // 3469A/2B52A/ED2C5 the updated panel, and 6CE9B/4666C/4AD57 the search panel.
                    // The three commands leave exactly one of the three visible.
                    case "ES": panelname = "RBNU_243_B3D64"; break;
                    case "EN-US": panelname = "RBNU_243_4E9CC"; break;
                    case "PT-BR": panelname = "RBNU_243_CCDCE"; break;

                }
                Int32 iColorTheme = Convert.ToInt32(Application.GetSystemVariable("COLORTHEME"));

                // ComponentManager.Ribbon is null until the ribbon is loaded. The exception this
                // raises is swallowed by the empty catch.
                RibbonControl ribbonFaixas = ComponentManager.Ribbon;
                RibbonPanel panelFaixa1 = ribbonFaixas.FindPanel(panelname, false);

                if (panelFaixa1 != null)
                {

                    // Animation mode
                    panelFaixa1.AnimationMode = Autodesk.Internal.Windows.RibbonPanelAnimationMode.ExplodeOnHover;
                    // Highlight the title bar of the panel
                    panelFaixa1.HighlightPanelTitleBar = true;
                    panelFaixa1.HighlightWhenCollapsed = true;
                    panelFaixa1.CustomPanelBackground = new SolidColorBrush(System.Windows.Media.Color.FromRgb(174, 31, 36));
                    // Dark (0) and light themes get the same title-bar colour as the panel body.
                    if (iColorTheme == 0) panelFaixa1.CustomPanelTitleBarBackground = new SolidColorBrush(System.Windows.Media.Color.FromRgb(174, 31, 36));
                    else panelFaixa1.CustomPanelTitleBarBackground = new SolidColorBrush(System.Windows.Media.Color.FromRgb(174, 31, 36));

                    if (panelFaixa1 != null) panelFaixa1.IsVisible = true;
                }
            }
            catch
            { }

            //ocultar o painel de atualizado
            try
            {
                // Each panel change has its own try block. A failure on one panel, such as an
                // unset language symbol, does not stop the others.
                String language = acDoc.GetLispSymbol("#EZKLANG_").ToString().ToUpper();
                String panelname = "----";
                switch (language)
                {

                    case "ES": panelname = "RBNU_243_3469A"; break;
                    case "EN-US": panelname = "RBNU_243_2B52A"; break;
                    case "PT-BR": panelname = "RBNU_243_ED2C5"; break;

                }

                RibbonControl ribbonFaixas = ComponentManager.Ribbon;
                RibbonPanel panelFaixa1 = ribbonFaixas.FindPanel(panelname, false);
                if (panelFaixa1 != null) panelFaixa1.IsVisible = false;

            }
            catch
            { }




            //ocultar o painel de busca de update
            try
            {
                String language = acDoc.GetLispSymbol("#EZKLANG_").ToString().ToUpper();
                String panelname = "----";
                switch (language)
                {

                    case "ES": panelname = "RBNU_243_6CE9B"; break;
                    case "EN-US": panelname = "RBNU_243_4666C"; break;
                    case "PT-BR": panelname = "RBNU_243_4AD57"; break;

                }


                Int32 iColorTheme = Convert.ToInt32(Application.GetSystemVariable("COLORTHEME"));

                RibbonControl ribbonFaixas = ComponentManager.Ribbon;
                RibbonPanel panelFaixa1 = ribbonFaixas.FindPanel(panelname, false);
                if (panelFaixa1 != null) panelFaixa1.IsVisible = false;





            }
            catch
            { }
        }


        /// <summary>
        /// Marks the add-in as up to date. It hides the pending and search panels and shows the
        /// updated panel in green.
        /// </summary>
        [CommandMethod("EZKUPDATEOFF")]
        public static void OcultaUpdate()
        {
            Document acDoc = Application.DocumentManager.MdiActiveDocument;
            Database acCurDb = acDoc.Database;
            Editor ed = acDoc.Editor;
            //desativar
            try
            {
                String language = acDoc.GetLispSymbol("#EZKLANG_").ToString().ToUpper();
                String panelname = "----";
                switch (language)
                {

                    case "ES": panelname = "RBNU_243_B3D64"; break;
                    case "EN-US": panelname = "RBNU_243_4E9CC"; break;
                    case "PT-BR": panelname = "RBNU_243_CCDCE"; break;

                }

                RibbonControl ribbonFaixas = ComponentManager.Ribbon;
                RibbonPanel panelFaixa1 = ribbonFaixas.FindPanel(panelname, false);
                if (panelFaixa1 != null) panelFaixa1.IsVisible = false;

            }
            catch
            { }
            //desativar ferramenta de update
            try
            {
                String language = acDoc.GetLispSymbol("#EZKLANG_").ToString().ToUpper();
                String panelname = "----";
                switch (language)
                {

                    case "ES": panelname = "RBNU_243_6CE9B"; break;
                    case "EN-US": panelname = "RBNU_243_4666C"; break;
                    case "PT-BR": panelname = "RBNU_243_4AD57"; break;

                }

                RibbonControl ribbonFaixas = ComponentManager.Ribbon;
                RibbonPanel panelFaixa1 = ribbonFaixas.FindPanel(panelname, false);
                if (panelFaixa1 != null) panelFaixa1.IsVisible = false;

            }
            catch
            { }
            //mostrar o painel de atualizado em verde
            try
            {
                String language = acDoc.GetLispSymbol("#EZKLANG_").ToString().ToUpper();
                String panelname = "----";
                switch (language)
                {

                    case "ES": panelname = "RBNU_243_3469A"; break;
                    case "EN-US": panelname = "RBNU_243_2B52A"; break;
                    case "PT-BR": panelname = "RBNU_243_ED2C5"; break;

                }
                Int32 iColorTheme = Convert.ToInt32(Application.GetSystemVariable("COLORTHEME"));

                RibbonControl ribbonFaixas = ComponentManager.Ribbon;
                RibbonPanel panelFaixa1 = ribbonFaixas.FindPanel(panelname, false);
                if (panelFaixa1 != null)
                {
                    // Animation mode
                    panelFaixa1.AnimationMode = Autodesk.Internal.Windows.RibbonPanelAnimationMode.ExplodeOnHover;
                    // Highlight the title bar of the panel
                    panelFaixa1.HighlightPanelTitleBar = true;
                    panelFaixa1.HighlightWhenCollapsed = true;
                    panelFaixa1.CustomPanelBackground = new SolidColorBrush(System.Windows.Media.Color.FromRgb(0, 160, 00));
                    if (iColorTheme == 0) panelFaixa1.CustomPanelTitleBarBackground = new SolidColorBrush(System.Windows.Media.Color.FromRgb(0, 160, 00));
                    else panelFaixa1.CustomPanelTitleBarBackground = new SolidColorBrush(System.Windows.Media.Color.FromRgb(0, 160, 00));

                    if (panelFaixa1 != null) panelFaixa1.IsVisible = true;
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Marks an update search as available. It hides the pending and updated panels and shows
        /// the search panel in grey.
        /// </summary>
        [CommandMethod("EZKUPDATEPND")]
        public static void UpdatePendente()
        {


            Document acDoc = Application.DocumentManager.MdiActiveDocument;
            Database acCurDb = acDoc.Database;
            Editor ed = acDoc.Editor;


            //desativar ferramenta de just
            try
            {
                String language = acDoc.GetLispSymbol("#EZKLANG_").ToString().ToUpper();
                String panelname = "----";
                switch (language)
                {

                    case "ES": panelname = "RBNU_243_B3D64"; break;
                    case "EN-US": panelname = "RBNU_243_4E9CC"; break;
                    case "PT-BR": panelname = "RBNU_243_CCDCE"; break;

                }

                RibbonControl ribbonFaixas = ComponentManager.Ribbon;
                RibbonPanel panelFaixa1 = ribbonFaixas.FindPanel(panelname, false);
                if (panelFaixa1 != null) panelFaixa1.IsVisible = false;

            }
            catch
            { }


            //desativar ferramenta 
            try
            {
                String language = acDoc.GetLispSymbol("#EZKLANG_").ToString().ToUpper();
                String panelname = "----";
                switch (language)
                {

                    case "ES": panelname = "RBNU_243_3469A"; break;
                    case "EN-US": panelname = "RBNU_243_2B52A"; break;
                    case "PT-BR": panelname = "RBNU_243_ED2C5"; break;

                }

                RibbonControl ribbonFaixas = ComponentManager.Ribbon;
                RibbonPanel panelFaixa1 = ribbonFaixas.FindPanel(panelname, false);
                if (panelFaixa1 != null) panelFaixa1.IsVisible = false;

            }
            catch
            { }

            // habilitar busca de update
            try
            {
                String language = acDoc.GetLispSymbol("#EZKLANG_").ToString().ToUpper();
                String panelname = "----";
                switch (language)
                {

                    case "ES": panelname = "RBNU_243_6CE9B"; break;
                    case "EN-US": panelname = "RBNU_243_4666C"; break;
                    case "PT-BR": panelname = "RBNU_243_4AD57"; break;

                }
                Int32 iColorTheme = Convert.ToInt32(Application.GetSystemVariable("COLORTHEME"));

                RibbonControl ribbonFaixas = ComponentManager.Ribbon;
                RibbonPanel panelFaixa1 = ribbonFaixas.FindPanel(panelname, false);
                if (panelFaixa1 != null)
                {
                    // Animation mode
                    panelFaixa1.AnimationMode = Autodesk.Internal.Windows.RibbonPanelAnimationMode.ExplodeOnHover;
                    // Highlight the title bar of the panel
                    panelFaixa1.HighlightPanelTitleBar = true;
                    panelFaixa1.HighlightWhenCollapsed = true;
                    panelFaixa1.CustomPanelBackground = new SolidColorBrush(System.Windows.Media.Color.FromRgb(200, 200, 200));
                    if (iColorTheme == 0) panelFaixa1.CustomPanelTitleBarBackground = new SolidColorBrush(System.Windows.Media.Color.FromRgb(200, 200, 200));
                    else panelFaixa1.CustomPanelTitleBarBackground = new SolidColorBrush(System.Windows.Media.Color.FromRgb(200, 200, 200));

                    if (panelFaixa1 != null) panelFaixa1.IsVisible = true;
                }
            }
            catch
            { }
        }
        #endregion ribbonupdate



        #region "numerar talhoes"

        /// <summary>
        /// Labels each selected closed field polyline with a number starting at NROINI and its area
        /// in UNIDADE ("m", "ha" or "ac"). The label is a block insert at the polygon centroid.
        /// </summary>
        public void numerar_talhoes(int NROINI, string UNIDADE)
        {
            // Get the current document and database
            Document acDoc = Application.DocumentManager.MdiActiveDocument;
            Editor ed = acDoc.Editor;
            Database acCurDb = acDoc.Database;

            // ATTMODE 2 shows all attributes, including ones defined as invisible.
            Application.SetSystemVariable("ATTMODE", 2);
            double ind = 1;

            // An unknown unit leaves the factor at 1. The area stays in square metres, but the
            // label carries the unit text as given.
            switch (UNIDADE.ToLower().Trim())
            {
                case "m": ind = 1; break;
                case "ha": ind = 0.0001; break;
                // Square metres to acres. For example, 25000 m² × 0.000247105 = 6.177625, shown as
                // "6.18 ac".
                case "ac": ind = 0.000247105; break;
            }

            string fileName = @"C:\teltano\agrocad\dwg\area_de_talhao.dwg"; // Nome do arquivo em DWG da etiqueta de área
            // The block name is the file name without extension, here "area_de_talhao". A block
            // with that name already in the drawing is reused instead of the file.
            string variableName = System.IO.Path.GetFileNameWithoutExtension(fileName);

            // capturando o layer de campos
            try
            {
                acDoc.GetLispSymbol("AGK_PRODUCT_DESCRIPTION").ToString();
            }
            catch
            {
                acDoc.SetLispSymbol("AGK_PRODUCT_DESCRIPTION", "AGKEZ");//A-IND1-FIELDS-METADATA
            }
            if (acDoc.GetLispSymbol("AGK_PRODUCT_DESCRIPTION").ToString() != "AGKEZ")
            {
                SYNOREL.LAY_FIELDS = acDoc.GetLispSymbol("NOM_LAY_TALHOES").ToString();
                SYNOREL.RGB_FIELDS = SYNOREL.AGE_STR2COLOR(acDoc.GetLispSymbol("COR_LAY_TALHOES").ToString());
            }
            string LAYER_LINEAR = ((string)Application.GetSystemVariable("CLAYER")).ToString();
            //cria o layer da classe fields
            Cria_Layer(SYNOREL.LAY_FIELDS, SYNOREL.RGB_FIELDS);

            // Construir um filtro de seleção para polilinhas fechadas no layer de talhões
            TypedValue[] filList = new TypedValue[8] {
                new TypedValue((int)DxfCode.Operator, "<AND"), 
                new TypedValue((int)DxfCode.Start, "LWPOLYLINE"),
                new TypedValue((int)DxfCode.LayerName, SYNOREL.LAY_FIELDS),
                new TypedValue((int)DxfCode.Operator,"<OR"),
                new TypedValue((int)DxfCode.PolylineFlag, 1),
                new TypedValue((int)DxfCode.PolylineFlag, 129),
                new TypedValue((int)DxfCode.Operator, "OR>"),
                new TypedValue((int)DxfCode.Operator,"AND>")
                };
            // Flag 1 is a closed polyline and 129 is closed plus linetype generation (128). Open
            // polylines are never selected.
            SelectionFilter filter = new SelectionFilter(filList);
            PromptSelectionResult res_poly = ed.GetSelection(filter);
            // Se o prompt tiver o estado OK, objetos foram selecionados
            if (res_poly.Status == PromptStatus.OK)
            {
                SelectionSet selSetpool = res_poly.Value;
                using (Transaction t = acCurDb.TransactionManager.StartTransaction())
                {
                    // Abrir o Block table para leitura
                    try
                    {
                        // tratamento para zerar todos os poligonos do talhao selecionado
                        System.Windows.Forms.Cursor.Current = Wfrm.Cursors.WaitCursor;
                        // The label number is NROINI plus the position in the selection set, so
                        // the numbering follows selection order. For NROINI = 1 the labels read
                        // "01", "02", and so on, and from 100 on they grow to three digits.
                        for (int i = 0; i < selSetpool.Count; i++)
                        {

                            ObjectId acPICK_ent = selSetpool.GetObjectIds()[i];
                            DBObject acent_parts = t.GetObject(acPICK_ent, OpenMode.ForRead);
                            Polyline acLwPoly = acent_parts as Polyline;

                            //* * pegar o centroide e a area do poligono
                            if (acLwPoly != null)
                            {
                                //* declaracao de lista de coordendas do poligono
                                List<NetTopologySuite.Geometries.Coordinate> coordsPool = new List<NetTopologySuite.Geometries.Coordinate>();
                                //* pegar cada vertice do poligono e adicionar na colecao
                                for (int j = 0; j < acLwPoly.NumberOfVertices; j++) coordsPool.Add(new NetTopologySuite.Geometries.Coordinate(acLwPoly.GetPoint2dAt(j).X, acLwPoly.GetPoint2dAt(j).Y));
                                //* adicionar a ultima coordenada no fim da lista (fechar o poligono)
                                coordsPool.Add(new NetTopologySuite.Geometries.Coordinate(acLwPoly.GetPoint2dAt(0).X, acLwPoly.GetPoint2dAt(0).Y));

                                //* calcular o centroide da area
                                var (Centroide, POLYAREA) = SYNOREL.AGE_LABEL_AREA(coordsPool);
                                // The label is placed at Z = 0 whatever the polyline's elevation.
                                Point3d POS = new Point3d(Centroide.X, Centroide.Y, 0);

                                BlockTable bt = (BlockTable)t.GetObject(acCurDb.BlockTableId, OpenMode.ForRead);
                                // The attribute values are the number, the area rounded to two
                                // decimals with the unit, and the unrounded area. For example,
                                // 25000 m² in "ha" gives "2.50 ha" and "2.5". Both use the current
                                // culture, so the decimal separator can be a comma.
                                if (bt.Has(variableName)) InsertExistentBlock(variableName, POS, new List<String> { (NROINI + i).ToString("00"), (POLYAREA * ind).ToString("0.00") + " " + UNIDADE, (POLYAREA * ind).ToString() });
                                else InsertDrawingAsBlock(acDoc, fileName, variableName, POS, new List<String> { (NROINI + i).ToString("00"), (POLYAREA * ind).ToString("0.00") + " " + UNIDADE, (POLYAREA * ind).ToString() });
                            }
                        }
                        // fim tratamento
                        System.Windows.Forms.Cursor.Current = Wfrm.Cursors.Default;

                        t.Commit();

                        // Atualizar a tela
                        ed.UpdateScreen();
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
        /// Inserts a reference to a block already defined in the current drawing at POS and fills
        /// its non-constant attributes from VALATTS.
        /// </summary>
        public static void InsertExistentBlock(string blockName, Point3d POS, List<String> VALATTS)
        {

            Document document = Application.DocumentManager.MdiActiveDocument;
        Database database = document.Database;

        // When called from numerar_talhoes this is a nested transaction. Its commit only becomes
        // permanent when the outer transaction commits, and an outer abort undoes it.
        using (Transaction transaction = database.TransactionManager.StartTransaction())
        {
            BlockTable blockTable = database.BlockTableId.GetObject(OpenMode.ForRead) as BlockTable;
            // The indexer throws if the block is not defined, so callers check BlockTable.Has
            // first.
            BlockTableRecord block_buscado = blockTable[blockName].GetObject(OpenMode.ForRead) as BlockTableRecord;
            BlockTableRecord btr = blockTable[BlockTableRecord.ModelSpace].GetObject(OpenMode.ForWrite) as BlockTableRecord;
            Point3d pos = POS;
            using (BlockReference block = new BlockReference(pos, block_buscado.ObjectId))
            {
                btr.AppendEntity(block);
                transaction.AddNewlyCreatedDBObject(block, true);

                // VALATTS[q] is matched by the position of the non-constant attribute among the
                // block definition's attributes.
                int q = 0;
                foreach (ObjectId id in block_buscado)
                {

                    DBObject obj = id.GetObject(OpenMode.ForRead);
                    AttributeDefinition attdef = obj as AttributeDefinition;
                    if (attdef != null)
                    {
                        // Constant attributes keep the text fixed in the definition and get no
                        // reference.
                        if (!attdef.Constant) //verificar se o atributo eh criável varialvel
                        {
                            using (AttributeReference attref = new AttributeReference())
                            {
                                // Copies position, height and style from the definition,
                                // transformed to the insertion point of this reference.
                                attref.SetAttributeFromBlock(attdef, block.BlockTransform);
                                attref.TextString = VALATTS[q];
                                block.AttributeCollection.AppendAttribute(attref);
                                transaction.AddNewlyCreatedDBObject(attref, true);
                            }
                            q++;
                        }
                    }
                }
            }
            transaction.Commit();
        }

        }
    }
    #endregion "numerar talhoes"


}
