using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.DatabaseServices;
using NetTopologySuite.Geometries;
using System.Linq;
using NetTopologySuite.Operation.Union;
using NetTopologySuite.IO;
using NetTopologySuite;
using Autodesk.AutoCAD.Internal;

namespace AGE
{
    public partial class AUTOCAD
    {
        //função para exportar dados em formato kmz/kml para visualização no GOOGLE
        public void aePublishGoogle(bool SIMPLIFICAR)
        {
            List<List<Coordinate>> LIN_STRING1 = new List<List<Coordinate>>(); //historico dos limites de fazenda
            List<List<Coordinate>> LIN_STRING2 = new List<List<Coordinate>>(); //historico dos linhas de planto
            List<List<Coordinate>> LIN_STRING3 = new List<List<Coordinate>>(); //historico dos linhas de colheita
            List<List<Coordinate>> LIN_STRING4 = new List<List<Coordinate>>(); //historico dos terraços
            List<List<Coordinate>> LIN_STRING5 = new List<List<Coordinate>>(); //historico dos manobras
            List<List<Coordinate>> LIN_STRING6 = new List<List<Coordinate>>(); //historico das demais linhas
            List<List<object>> LBLS = new List<List<object>>(); //labels feature
            List<string> LSTHISTCOR_FIELD = new List<string>(); //Historico de cores do objeto
            List<string> LSTHISTCOR_CROP = new List<string>(); //Historico de cores do objeto
            List<string> LSTHISTCOR_OPTIMIZED = new List<string>(); //Historico de cores do objeto
            List<string> LSTHISTCOR_PLANTING = new List<string>(); //Historico de cores do objeto
            List<string> LSTHISTCOR_MATACAO = new List<string>(); //Historico de cores do objeto
            List<string> LSTHISTCOR_SUBTERRACO = new List<string>(); //Historico de cores do objeto
            Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Editor ed = doc.Editor; Database db = doc.Database;
            //lista de layers and corlors
            var tuple = LayerColors(db); List<string> layerNames = tuple.Item1; List<int> layerColors = tuple.Item2;

            string LAY_TALHOES = SYNOREL.LAY_FIELDS; string LAY_PLANTIO = SYNOREL.LAY_GUIDELINES; string LAY_MATACAO = ""; string LAY_COLHEITA = SYNOREL.LAY_CROPLINES; string LAY_MANOBRAS = SYNOREL.LAY_OPTIMIZED_GUIDELINES; string LAY_SUBTERRACOS = SYNOREL.LAY_TERRACES;
            // If reading the product symbol throws, it is set to "AGKEZ", so the next check keeps
            // the built-in layer names.
            try { doc.GetLispSymbol("AGK_PRODUCT_DESCRIPTION").ToString(); } catch { doc.SetLispSymbol("AGK_PRODUCT_DESCRIPTION", "AGKEZ"); }
            // Any other product description takes all layer names from the NOM_LAY_* LISP
            // variables instead.
            if (doc.GetLispSymbol("AGK_PRODUCT_DESCRIPTION").ToString() != "AGKEZ")
            {
                LAY_TALHOES = doc.GetLispSymbol("NOM_LAY_TALHOES").ToString();
                LAY_PLANTIO = doc.GetLispSymbol("NOM_LAY_PLANTIO").ToString();
                LAY_MATACAO = doc.GetLispSymbol("NOM_LAY_MATACAO").ToString();
                LAY_COLHEITA = doc.GetLispSymbol("NOM_LAY_COLHEITA").ToString();
                LAY_MANOBRAS = doc.GetLispSymbol("NOM_LAY_MANOBRAS").ToString();
                LAY_SUBTERRACOS = doc.GetLispSymbol("NOM_LAY_TERRACOS").ToString();
            }
            try //Tentativa inicial
            {
                //Solicitação de seleção de elementos/linhas a clicar na interface do autocad
                TypedValue[] typedValue = new TypedValue[6]; typedValue.SetValue(new TypedValue((int)DxfCode.Operator, "<or"), 0); typedValue.SetValue(new TypedValue((int)DxfCode.Start, "LWPOLYLINE"), 1); typedValue.SetValue(new TypedValue((int)DxfCode.Start, "TEXT"), 2); typedValue.SetValue(new TypedValue((int)DxfCode.Start, "MTEXT"), 3); typedValue.SetValue(new TypedValue((int)DxfCode.BlockName, "AREA_DE_TALHAO"), 4); typedValue.SetValue(new TypedValue((int)DxfCode.Operator, "or>"), 5); SelectionFilter filter = new SelectionFilter(typedValue); PromptSelectionResult prompt = ed.GetSelection(filter);
                if (prompt.Status == PromptStatus.OK)
                {
                    SelectionSet set = prompt.Value; Autodesk.AutoCAD.DatabaseServices.Transaction tr = db.TransactionManager.StartTransaction();
                    using (tr)
                    {
                        try
                        {
                            Cursor.Current = Cursors.Default;
                            for (int i = 0; i < set.Count; i++)
                            {
                                ObjectId o = set.GetObjectIds()[i];
                                DBObject obj = tr.GetObject(o, OpenMode.ForRead);
                                // The exact runtime type name is compared, so subclasses do not
                                // match. LWPOLYLINE selections arrive as Polyline.
                                if (obj.GetType().ToString() == "Autodesk.AutoCAD.DatabaseServices.Polyline")
                                {
                                    Polyline PL = (obj as Polyline); var layer = PL.Layer.ToUpper(); bool isClosed = PL.Closed;

                                    if (PL != null)
                                    {
                                        // Only vertex points are read, so arc segments become
                                        // straight chords. A closed polyline gets its first point
                                        // appended so the ring ends where it starts. A closed
                                        // square gives 5 coordinates.
                                        List<Coordinate> VertexPoints = new List<Coordinate>(); for (int i2 = 0; i2 < PL.NumberOfVertices; i2++) VertexPoints.Add(new Coordinate(PL.GetPoint2dAt(i2).X, PL.GetPoint2dAt(i2).Y)); if (isClosed) VertexPoints.Add(VertexPoints[0]);
                                        // ByLayer entities take their colour from the layer table.
                                        // layerNames and layerColors are parallel lists, so the
                                        // index found in one is used in the other. The lookup uses
                                        // the layer name with its original case.
                                        int colorInt = PL.Color.ColorValue.ToArgb(); if (PL.Color.IsByLayer) colorInt = layerColors[layerNames.IndexOf(PL.Layer)];
                                        Color color = Color.FromArgb(colorInt);
                                        string myHexCode = "rgb(" + color.R.ToString("0") + "," + color.G.ToString("0") + "," + color.B.ToString("0") + ")";
                                        // KML colours are written aabbggrr, so the bytes go alpha,
                                        // blue, green, red. Opaque red (ARGB FF,FF,00,00) becomes
                                        // "FF0000FF".
                                        myHexCode = color.A.ToString("X2") + color.B.ToString("X2") + color.G.ToString("X2") + color.R.ToString("X2");
                                        // The checks below are separate ifs, not else-ifs. If two
                                        // configured layer names are equal, one polyline goes into
                                        // several lists.
                                        if (layer.ToUpper() == LAY_TALHOES.ToUpper() || layer.ToUpper() == LAY_PLANTIO.ToUpper() || layer.ToUpper() == LAY_MATACAO.ToUpper() || layer.ToUpper() == LAY_COLHEITA.ToUpper() || layer.ToUpper() == LAY_MANOBRAS.ToUpper() || layer.ToUpper() == LAY_SUBTERRACOS.ToUpper())
                                        {
                                            if (layer.ToUpper() == LAY_TALHOES.ToUpper())
                                            {
                                                // Each LIN_STRING list and its colour list grow
                                                // together, so index i of the colour list belongs to
                                                // index i of the coordinate list.
                                                LIN_STRING1.Add(VertexPoints); LSTHISTCOR_FIELD.Add(myHexCode);
                                                Coordinate CenterPTO = SYNOREL.AGE_CENTROID(VertexPoints); ResultBuffer results = PL.GetXDataForApplication("AGKEXPORT");
                                                if (results != null)
                                                {
                                                    //obtendo o estágio da cultura do xdata do poligono
                                                    TypedValue[] allValues1 = results.AsArray();
                                                    foreach (TypedValue value1 in allValues1)
                                                    {
                                                        if (value1.TypeCode == (int)DxfCode.ExtendedDataAsciiString)
                                                        {
                                                            // Every ASCII string in the AGKEXPORT xdata adds one
                                                            // label at the polygon centroid. The stage is the
                                                            // third '#' field, so each string needs at least two
                                                            // '#'. "a#b#SOJA" gives "SOJA".
                                                            string STAGE = value1.Value.ToString(); string[] myCode = STAGE.Split('#'); string mystage = myCode[2]; LBLS.Add(new List<object>() { CenterPTO, mystage, myHexCode });
                                                        }
                                                    }
                                                }
                                            }
                                            if (layer.ToUpper() == LAY_PLANTIO.ToUpper()) { LIN_STRING2.Add(VertexPoints); LSTHISTCOR_PLANTING.Add(myHexCode); }
                                            // Polylines on the matacao layer are exported with the
                                            // planting lines and planting colours.
                                            if (layer.ToUpper() == LAY_MATACAO.ToUpper()) { LIN_STRING2.Add(VertexPoints); LSTHISTCOR_PLANTING.Add(myHexCode); }
                                            if (layer.ToUpper() == LAY_COLHEITA.ToUpper()) { LIN_STRING3.Add(VertexPoints); LSTHISTCOR_CROP.Add(myHexCode); }
                                            if (layer.ToUpper() == LAY_MANOBRAS.ToUpper()) { LIN_STRING5.Add(VertexPoints); LSTHISTCOR_OPTIMIZED.Add(myHexCode); }
                                            if (layer.ToUpper() == LAY_SUBTERRACOS.ToUpper()) { LIN_STRING4.Add(VertexPoints); LSTHISTCOR_SUBTERRACO.Add(myHexCode); }
                                        }
                                        else
                                        {
                                            // Polylines on any other layer are exported as the
                                            // remaining lines, with their colours kept in
                                            // LSTHISTCOR_MATACAO.
                                            LIN_STRING6.Add(VertexPoints); LSTHISTCOR_MATACAO.Add(myHexCode);
                                            Coordinate CenterPTO = SYNOREL.AGE_CENTROID(VertexPoints); ResultBuffer results = PL.GetXDataForApplication("AGKEXPORT");
                                            if (results != null)
                                            {
                                                //obtendo o estágio da cultura do xdata do poligono
                                                TypedValue[] allValues1 = results.AsArray();
                                                foreach (TypedValue value1 in allValues1)
                                                {
                                                    if (value1.TypeCode == (int)DxfCode.ExtendedDataAsciiString)
                                                    {
                                                        string STAGE = value1.Value.ToString(); string[] myCode = STAGE.Split('#'); string mystage = myCode[2]; LBLS.Add(new List<object>() { CenterPTO, mystage, myHexCode });
                                                    }
                                                }
                                            }

                                        }
                                    }
                                }

                                if (obj.GetType().ToString() == "Autodesk.AutoCAD.DatabaseServices.MText") //Caso a feição seja texto
                                {
                                    MText texto = (obj as MText);
                                    if (texto != null)
                                    {
                                        // MText is placed at its Location, the insertion point.
                                        Coordinate PTO = new Coordinate(texto.Location.X, texto.Location.Y); string STAGE = texto.Text;
                                        int colorInt = texto.Color.ColorValue.ToArgb(); if (texto.Color.IsByLayer) colorInt = layerColors[layerNames.IndexOf(texto.Layer)];
                                        Color color = Color.FromArgb(colorInt);
                                        string myHexCode = "rgb(" + color.R.ToString("0") + "," + color.G.ToString("0") + "," + color.B.ToString("0") + ")";
                                        myHexCode = color.A.ToString("X2") + color.B.ToString("X2") + color.G.ToString("X2") + color.R.ToString("X2");
                                        LBLS.Add(new List<object>() { PTO, STAGE, myHexCode });
                                    }
                                }

                                if (obj.GetType().ToString() == "Autodesk.AutoCAD.DatabaseServices.DBText") //Caso a feição seja texto
                                {
                                    DBText texto = (obj as DBText);
                                    if (texto != null)
                                    {
                                        // DBText is placed at Position, so the text's alignment
                                        // point is not used.
                                        Coordinate PTO = new Coordinate(texto.Position.X, texto.Position.Y); string STAGE = texto.TextString;
                                        int colorInt = texto.Color.ColorValue.ToArgb(); if (texto.Color.IsByLayer) colorInt = layerColors[layerNames.IndexOf(texto.Layer)];
                                        Color color = Color.FromArgb(colorInt);
                                        string myHexCode = "rgb(" + color.R.ToString("0") + "," + color.G.ToString("0") + "," + color.B.ToString("0") + ")";
                                        myHexCode = color.A.ToString("X2") + color.B.ToString("X2") + color.G.ToString("X2") + color.R.ToString("X2");
                                        LBLS.Add(new List<object>() { PTO, STAGE, myHexCode });
                                    }
                                }

                                if (obj.GetType().ToString() == "Autodesk.AutoCAD.DatabaseServices.BlockReference") //Caso a feição seja bloco
                                {
                                    BlockReference br = (obj as BlockReference);
                                    AttributeCollection attCol = br.AttributeCollection; if (attCol.Count > 0)
                                    {
                                        //obter propriedades
                                        AttributeReference ATR1 = (AttributeReference)tr.GetObject(attCol[0], OpenMode.ForRead);
                                        // Any block that has attributes must have at least three,
                                        // because the first three are read here. Only the first
                                        // one supplies the label text.
                                        AttributeReference ATR2 = (AttributeReference)tr.GetObject(attCol[1], OpenMode.ForRead);
                                        AttributeReference ATR3 = (AttributeReference)tr.GetObject(attCol[2], OpenMode.ForRead);

                                        // Any failure while building this label is swallowed, and
                                        // the block simply gets no label.
                                        try
                                        {
                                            Coordinate PTO = new Coordinate(br.Position.X, br.Position.Y); string STAGE = ATR1.TextString;
                                            int colorInt = br.Color.ColorValue.ToArgb(); if (br.Color.IsByLayer) colorInt = layerColors[layerNames.IndexOf(br.Layer)];
                                            Color color = Color.FromArgb(colorInt);
                                            string myHexCode = "rgb(" + color.R.ToString("0") + "," + color.G.ToString("0") + "," + color.B.ToString("0") + ")";
                                            myHexCode = color.A.ToString("X2") + color.B.ToString("X2") + color.G.ToString("X2") + color.R.ToString("X2");
                                            LBLS.Add(new List<object>() { PTO, STAGE, myHexCode });
                                        }
                                        catch { }
                                    }
                                }
                            }
                            // The transaction only reads, and committing ends it without rolling
                            // anything back.
                            tr.Commit();
                        }
                        catch (Autodesk.AutoCAD.Runtime.Exception ex) { System.Windows.Forms.MessageBox.Show(ex.Message); tr.Abort(); }
                    }
                    // The KML is written to a fixed path even when the transaction was aborted,
                    // using whatever was collected before the error. The argument order differs
                    // from the list numbering: fields, terraces, planting, crop, headland turns,
                    // labels, others, then the colours in the same order.
                    SYNOREL.AE_WRITE_KMZ(@"c:\teltano\synorel\data\doc.kml", Convert.ToInt32(COORDINATES.AE_EPSG_CODE), LIN_STRING1, LIN_STRING4, LIN_STRING2, LIN_STRING3, LIN_STRING5, LBLS, LIN_STRING6, LSTHISTCOR_FIELD, LSTHISTCOR_SUBTERRACO, LSTHISTCOR_PLANTING, LSTHISTCOR_CROP, LSTHISTCOR_OPTIMIZED, LSTHISTCOR_MATACAO, SIMPLIFICAR);
                }
            }
            catch (Autodesk.AutoCAD.Runtime.Exception ex) { System.Windows.Forms.MessageBox.Show(ex.Message); }
        }

        /// <summary>
        /// The license is checked before the selection prompt, and the command does nothing without
        /// a valid login.
        /// </summary>
        [CommandMethod("K60STS")]
        public void aeStatistics() //GEOESTATISTICA AGRICOLA
        {
            if (!Teltano.LicenseSystem.CheckLogin())
                return;
            vertices_objetos();
        }

        //obtem os vertices dos objetos selecionados na malha (FAZENDAS/TALHOES/MALHA/PLANTIO/COLHEITA/MANOBRAS/TERRACOS)
        public static void vertices_objetos()
        {
            List<List<Coordinate>> LIN_STRING1 = new List<List<Coordinate>>(); //Linhas dos Vertices dos Talhões
            List<List<Coordinate>> LIN_STRING2 = new List<List<Coordinate>>(); //Linhas dos Vertices dos Guias de Plantio
            List<List<Coordinate>> LIN_STRING3 = new List<List<Coordinate>>(); //Linhas dos Vertices dos Linhas de Colheita
            List<List<Coordinate>> LIN_STRING4 = new List<List<Coordinate>>(); //Linhas dos Vertices dos Manobras
            List<List<Coordinate>> LIN_STRING5 = new List<List<Coordinate>>(); //Linhas dos Vertices dos Terraços
            List<List<Coordinate>> LIN_STRING6 = new List<List<Coordinate>>(); //Linhas dos Vertices dos Área de Matação
            // Reset on every run so terraces from a previous selection are not counted again.
            STATISTICS.LST_TERRACES = new List<LineString>();
            Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Editor ed = doc.Editor; Database db = doc.Database;
            //Reconhecimento dos layers
            string LAY_TALHOES = SYNOREL.LAY_FIELDS; string LAY_PLANTIO = SYNOREL.LAY_GUIDELINES; string LAY_MATACAO = ""; string LAY_COLHEITA = SYNOREL.LAY_CROPLINES; string LAY_MANOBRAS = SYNOREL.LAY_OPTIMIZED_GUIDELINES; string LAY_TERRACOS = SYNOREL.LAY_TERRACES; string LAY_POINTROWS = "POINT_ROWS";
            try { doc.GetLispSymbol("AGK_PRODUCT_DESCRIPTION").ToString(); } catch { doc.SetLispSymbol("AGK_PRODUCT_DESCRIPTION", "AGKEZ"); }
            if (doc.GetLispSymbol("AGK_PRODUCT_DESCRIPTION").ToString() != "AGKEZ")
            {
                LAY_TALHOES = doc.GetLispSymbol("NOM_LAY_TALHOES").ToString();
                LAY_PLANTIO = doc.GetLispSymbol("NOM_LAY_PLANTIO").ToString();
                LAY_MATACAO = doc.GetLispSymbol("NOM_LAY_MATACAO").ToString();
                LAY_COLHEITA = doc.GetLispSymbol("NOM_LAY_COLHEITA").ToString();
                LAY_MANOBRAS = doc.GetLispSymbol("NOM_LAY_MANOBRAS").ToString();
                LAY_TERRACOS = doc.GetLispSymbol("NOM_LAY_TERRACOS").ToString();
                // Outside AGKEZ mode, point rows use the matacao layer name, so every matacao
                // polyline also counts as a point row.
                LAY_POINTROWS = doc.GetLispSymbol("NOM_LAY_MATACAO").ToString();
            }

            try
            {
                ed.WriteMessage(AGK_Translation_Loader.I18n.TXT("@GOFARM_string4")); TypedValue[] typedValue = new TypedValue[1]; typedValue.SetValue(new TypedValue((int)DxfCode.Start, "LWPOLYLINE"), 0); SelectionFilter filter = new SelectionFilter(typedValue); PromptSelectionResult prompt = ed.GetSelection(filter);
                if (prompt.Status == PromptStatus.OK)
                {
                    SelectionSet set = prompt.Value; Autodesk.AutoCAD.DatabaseServices.Transaction tr = db.TransactionManager.StartTransaction();
                    using (tr)
                    {
                        try
                        {
                            Cursor.Current = Cursors.Default;
                            for (int i = 0; i < set.Count; i++)
                            {
                                ObjectId o = set.GetObjectIds()[i];
                                DBObject obj = tr.GetObject(o, OpenMode.ForRead);
                                // The selection filter admits only LWPOLYLINE, so the cast is
                                // expected to give a Polyline.
                                Polyline PL = (obj as Autodesk.AutoCAD.DatabaseServices.Polyline); var layer = PL.Layer.ToUpper(); bool isClosed = PL.Closed;
                                // ColorIndex is the ACI index. ByLayer entities report 256, so
                                // they never match the 240 test below.
                                int entityColor = PL.ColorIndex;
                                if (PL != null)
                                {
                                    List<Coordinate> VertexPoints = new List<Coordinate>(); for (int i2 = 0; i2 < PL.NumberOfVertices; i2++) VertexPoints.Add(new Coordinate(PL.GetPoint2dAt(i2).X, PL.GetPoint2dAt(i2).Y)); if (isClosed) VertexPoints.Add(VertexPoints[0]);

                                    if (layer.ToUpper() == LAY_TALHOES.ToUpper()) LIN_STRING1.Add(VertexPoints);
                                    if (layer.ToUpper() == LAY_PLANTIO.ToUpper()) LIN_STRING2.Add(VertexPoints);
                                    if (layer.ToUpper() == LAY_MATACAO.ToUpper()) LIN_STRING2.Add(VertexPoints);
                                    if (layer.ToUpper() == LAY_COLHEITA.ToUpper()) LIN_STRING3.Add(VertexPoints);
                                    if (layer.ToUpper() == LAY_MANOBRAS.ToUpper()) LIN_STRING4.Add(VertexPoints);
                                    if (layer.ToUpper() == LAY_TERRACOS.ToUpper())
                                    {
                                        LIN_STRING5.Add(VertexPoints);
                                        // Terraces are also kept as LineStrings for the statistics
                                        // dialog.
                                        STATISTICS.LST_TERRACES.Add(new LineString(VertexPoints.ToArray()));
                                    }
                                    // Point rows come from their own layer, or from planting or
                                    // matacao polylines set explicitly to colour 240. Those
                                    // colour-240 polylines are also counted as guidelines above.
                                    if (layer.ToUpper() == LAY_POINTROWS.ToUpper() || (layer.ToUpper() == LAY_PLANTIO.ToUpper() && entityColor == 240) || (layer.ToUpper() == LAY_MATACAO.ToUpper() && entityColor == 240)) LIN_STRING6.Add(VertexPoints);
                                }
                            }
                            tr.Commit();
                        }
                        catch (Autodesk.AutoCAD.Runtime.Exception ex) { System.Windows.Forms.MessageBox.Show(ex.Message); tr.Abort(); }
                    }

                    //"Contando os comprimentos dos objetos selecionados..."
                    STATISTICS.LEN_POINTROWS = SYNOREL.AE_LENGTH_FEATURES(LIN_STRING6);
                    STATISTICS.NUM_POINTROWS = LIN_STRING6.Count();
                    STATISTICS.LEN_GUIDELINES = SYNOREL.AE_LENGTH_FEATURES(LIN_STRING2);
                    STATISTICS.NUM_GUIDELINES = LIN_STRING2.Count();
                    STATISTICS.LEN_OPTIMIZEDS = SYNOREL.AE_LENGTH_FEATURES(LIN_STRING4);
                    STATISTICS.NUM_OPTIMIZEDS = LIN_STRING4.Count();
                    STATISTICS.LEN_CROPLINES = SYNOREL.AE_LENGTH_FEATURES(LIN_STRING3);
                    STATISTICS.NUM_CROPLINES = LIN_STRING3.Count();
                    STATISTICS.LEN_TERRACES = SYNOREL.AE_LENGTH_FEATURES(LIN_STRING5);
                    STATISTICS.NUM_TERRACES = LIN_STRING5.Count();
                    // Field outlines are turned into polygons rather than summed as lengths.
                    STATISTICS.POL_FIELDS = SYNOREL.AE_MPOLYGONS(LIN_STRING1);
                    // Chamando a janela de estatísticas
                    STATISTICS myStat = new STATISTICS();
                    Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(myStat);
                    // The license is checked again after the dialog closes, and nothing is
                    // inserted without it.
                    if (!Teltano.LicenseSystem.CheckLogin())
                        return;
                    // A return value of 1 from the statistics dialog means insert the table; any
                    // other value ends the command.
                    int Ret = SYNOREL._statisticsRet.RETURN;
                    switch (Ret)
                    {
                        case 1:
                            InserirLegendaStats(SYNOREL.LTABELA_STATS);
                            break;
                    }
                }
            }
            catch (Autodesk.AutoCAD.Runtime.Exception ex) { System.Windows.Forms.MessageBox.Show(ex.Message); }
        }
        public static void InserirLegendaStats(List<string> TABELA)
        {
            Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database acCurDb = doc.Database; Editor ed = doc.Editor;
            //Solicitar o ponto de inserção 
            PromptPointResult res = ed.GetPoint(AGK_Translation_Loader.I18n.TXT("@GOFARM_string12"));
            //Caso escolha esse ponto
            if (res.Status == PromptStatus.OK)
            {
                Table acTable = new Table();
                acTable.TableStyle = acCurDb.Tablestyle;
                // The row count is taken from the number of entries minus two. The text joined
                // from TABELA must not split into more lines than this, because each line is
                // written to the row of its index.
                acTable.NumRows = TABELA.Count - 2;
                acTable.NumColumns = 2;
                // Row height, column widths and text heights are in drawing units.
                acTable.SetRowHeight(5);
                acTable.SetColumnWidth(0, 40);
                acTable.SetColumnWidth(1, 25);
                acTable.Position = res.Value;
                acTable.SetTextHeight(0, 0, 1);
                acTable.SetAlignment(0, 0, CellAlignment.MiddleCenter);
                string TEXTO = "";
                // Entries are joined with no separator, so rows come only from '\n' inside the
                // entries. ["Fields\t12\n", "Length\t3.4\n"] gives "Fields\t12", "Length\t3.4" and
                // an empty last line.
                for (int i = 0; i < TABELA.Count; i++)
                {
                    TEXTO += TABELA[i];
                }
                string[] LINHAS = TEXTO.Split('\n');
                for (int i = 0; i < LINHAS.Length; i++)
                {
                    acTable.SetTextHeight(i, 0, 1);
                    acTable.SetTextHeight(i, 1, 1);
                    acTable.SetAlignment(i, 0, CellAlignment.MiddleLeft);
                    acTable.SetAlignment(i, 1, CellAlignment.MiddleCenter);
                    string[] COLUNAS = LINHAS[i].Split('\t');
                    List<string> LCOLUNAS = new List<string>();
                    for (int j = 0; j < COLUNAS.Length; j++)
                    {
                        // Blank pieces are dropped, so "A\t\tB" fills two cells. Each line should
                        // hold at most two non-blank values, since the table has two columns.
                        if (COLUNAS[j].Trim() != "")
                        {
                            LCOLUNAS.Add(COLUNAS[j].Trim());
                        }
                    }
                    for (int j = 0; j < LCOLUNAS.Count; j++)
                    {
                        acTable.SetTextString(i, j, LCOLUNAS[j]);
                    }
                    // A line with one value or none becomes a title spanning both columns, centred
                    // and at height 1.5.
                    if (LCOLUNAS.Count < 2)
                    {
                        CellRange merge = CellRange.Create(acTable, i, 0, i, 1);
                        acTable.MergeCells(merge);
                        acTable.SetAlignment(i, 0, CellAlignment.MiddleCenter);
                        acTable.SetTextHeight(i, 0, 1.5);
                    }
                }
                // The layout is generated before the table is added to the drawing, so merges and
                // sizes are applied first.
                acTable.GenerateLayout();
                Autodesk.AutoCAD.DatabaseServices.Transaction Tr = doc.TransactionManager.StartTransaction();
                using (Tr)
                {
                    BlockTable acBlkTbl = (BlockTable)Tr.GetObject(doc.Database.BlockTableId, OpenMode.ForRead);
                    // The table always goes into model space, whatever space is current.
                    BlockTableRecord acBlkTblRec = (BlockTableRecord)Tr.GetObject(acBlkTbl[BlockTableRecord.ModelSpace], OpenMode.ForWrite);
                    acBlkTblRec.AppendEntity(acTable);
                    Tr.AddNewlyCreatedDBObject(acTable, true);
                    Tr.Commit();
                }
            }
        }
    }
}
