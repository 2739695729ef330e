using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Colors;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using Autodesk.AutoCAD.EditorInput;
using AGK_Translation_Loader;
using System.Linq;
using System.Drawing;

namespace MELROVAN
{
    public partial class CLASS : System.Windows.Forms.Form
    {
        /// <summary>
        /// Builds, for each entity carrying AGKEXPORT, a key from its AGKGROUP, AGKEXPORT and
        /// AGKDATA xdata.
        /// </summary>
        public void reorganiza_por_nome()
        {

            Document acActDoc = Application.DocumentManager.MdiActiveDocument;

            Autodesk.AutoCAD.EditorInput.Editor ed = acActDoc.Editor;
            Database acCurDb = acActDoc.Database;

            List<string> CONT = new List<string>();

            // Constructs the filter list
            TypedValue[] acTypValArIFC = new TypedValue[5];
            // The selection takes lightweight polylines or points, and only those carrying
            // AGKEXPORT xdata. Entities without it never reach the classification.
            acTypValArIFC.SetValue(new TypedValue((int)DxfCode.Operator, "<OR"), 0);
            acTypValArIFC.SetValue(new TypedValue((int)DxfCode.Start, "LWPOLYLINE"), 1);
            acTypValArIFC.SetValue(new TypedValue((int)DxfCode.Start, "POINT"), 2);
            acTypValArIFC.SetValue(new TypedValue((int)DxfCode.Operator, "OR>"), 3);
            acTypValArIFC.SetValue(new TypedValue((int)DxfCode.ExtendedDataRegAppName, "AGKEXPORT"), 4);

            PromptSelectionResult acSSPrompt;
            SelectionFilter acSelFtrIFC = new SelectionFilter(acTypValArIFC);

            // Any status other than OK, including no matching entity, skips all processing.
            acSSPrompt = ed.SelectAll(acSelFtrIFC);

            // Check the prompt result status
            if (acSSPrompt.Status == PromptStatus.OK)
            {
                SelectionSet acSSet = acSSPrompt.Value;

                using (Transaction acTrans = acCurDb.TransactionManager.StartTransaction())
                {
                    try
                    {

                        for (int i = 0; i < acSSet.Count; i++)
                        {
                            ObjectId acEnt = acSSet.GetObjectIds()[i];
                            Autodesk.AutoCAD.DatabaseServices.Entity acVert3d =
                                acTrans.GetObject(acEnt, OpenMode.ForRead)
                                as Autodesk.AutoCAD.DatabaseServices.Entity;

                            if (acVert3d != null)
                            {
                                string TIPO = "";
                                AddRegAppTableRecord("AGKGROUP");

                                ResultBuffer acRb = acVert3d.GetXDataForApplication("AGKGROUP") ?? new ResultBuffer();

                                foreach (TypedValue acxtype in acRb)
                                {
                                    if (acxtype.TypeCode == (int)DxfCode.ExtendedDataAsciiString)
                                    {
                                        TIPO = acxtype.Value.ToString();
                                    }
                                }
                                acRb.Dispose();

                                string TIPO2 = "";
                                AddRegAppTableRecord("AGKEXPORT");
                                acRb = acVert3d.GetXDataForApplication("AGKEXPORT");

                                foreach (TypedValue acxtype in acRb)
                                {
                                    if (acxtype.TypeCode == (int)DxfCode.ExtendedDataAsciiString)
                                    {
                                        TIPO2 = acxtype.Value.ToString();
                                    }
                                }
                                acRb.Dispose();
                                // The combined key is group, then export string, then the last
                                // AGKDATA field, each joined by '#'. For example, group "3",
                                // export "A#B#C" and data "x#y#Z" give "3#A#B#C#Z". Where several
                                // ASCII strings exist, the last one read wins.
                                TIPO = TIPO + "#" + TIPO2;

                                TIPO2 = "";
                                AddRegAppTableRecord("AGKDATA");
                                acRb = acVert3d.GetXDataForApplication("AGKDATA") ?? new ResultBuffer();

                                foreach (TypedValue acxtype in acRb)
                                {
                                    if (acxtype.TypeCode == (int)DxfCode.ExtendedDataAsciiString)
                                    {
                                        // Only the part after the last '#' of AGKDATA is kept.
                                        string[] _Parametros = acxtype.Value.ToString().Split('#');
                                        TIPO2 = _Parametros.Last();
                                    }
                                }
                                acRb.Dispose();
                                TIPO = TIPO + "#" + TIPO2;
                            }
                        }

                        // Entities are opened here only for reading. The commit just ends the
                        // transaction.
                        acTrans.Commit();
                    }
                    catch (Autodesk.AutoCAD.Runtime.Exception ex)
                    {

                        System.Windows.Forms.MessageBox.Show(ex.Message);
                        // Only AutoCAD runtime exceptions are shown and rolled back here.
                        acTrans.Abort();
                    }
                }
            }
        }

        /// <summary>
        /// Every button is reset to white first, so at most one is gold. The names are
        /// case-sensitive and differ from the kinds passed to MAPA_TEMATICO, for example "Gleba"
        /// against "GLEBA". A value that is not listed leaves all the buttons white.
        /// </summary>
        public void atu_botoes(string BOTAO)
        {
            btnCFT.BackColor = System.Drawing.Color.White;
            btnGleba.BackColor = System.Drawing.Color.White;
            btnGrupo.BackColor = System.Drawing.Color.White;
            btnNome.BackColor = System.Drawing.Color.White;
            btnTipo.BackColor = System.Drawing.Color.White;
            switch (BOTAO)
            {
                case "CFT":
                    btnCFT.BackColor = System.Drawing.Color.Gold;
                    break;
                case "Gleba":
                    btnGleba.BackColor = System.Drawing.Color.Gold;
                    break;
                case "Grupo":
                    btnGrupo.BackColor = System.Drawing.Color.Gold;
                    break;
                case "Nome":

                    btnNome.BackColor = System.Drawing.Color.Gold;
                    break;
                case "Tipo":
                    btnTipo.BackColor = System.Drawing.Color.Gold;
                    break;
            }

        }


        /// <summary>
        /// The button is highlighted and the map is built only when the selection finds matching
        /// entities. Otherwise the legend title alone changes.
        /// </summary>
        private void button5_Click(object sender, EventArgs e)
        {
            TITULOLEG = "CLASSIFICAÇÃO DE TALHÕES POR CFT";
            Document acActDoc = Application.DocumentManager.MdiActiveDocument;
            Autodesk.AutoCAD.EditorInput.Editor ed = acActDoc.Editor;
            Database acCurDb = acActDoc.Database;
            // Constructs the filter list
            TypedValue[] acTypValArIFC = new TypedValue[5];
            acTypValArIFC.SetValue(new TypedValue((int)DxfCode.Operator, "<OR"), 0);
            acTypValArIFC.SetValue(new TypedValue((int)DxfCode.Start, "LWPOLYLINE"), 1);
            acTypValArIFC.SetValue(new TypedValue((int)DxfCode.Start, "POINT"), 2); acTypValArIFC.SetValue(new TypedValue((int)DxfCode.Operator, "OR>"), 3);
            acTypValArIFC.SetValue(new TypedValue((int)DxfCode.ExtendedDataRegAppName, "AGKEXPORT"), 4);
            PromptSelectionResult acSSPrompt;
            SelectionFilter acSelFtrIFC = new SelectionFilter(acTypValArIFC);
            // This uses the same filter as the other classification buttons: lightweight polylines
            // or points with AGKEXPORT xdata.
            acSSPrompt = ed.SelectAll(acSelFtrIFC);
            if (acSSPrompt.Status == PromptStatus.OK)
            {
                atu_botoes("CFT");
                MAPA_TEMATICO(acSSPrompt, "CFT");
            }
        }


        /// <summary>
        /// Colours the selected entities by the kind given in TIPO: CFT, GLEBA, NOME, TIPO, GRUPO
        /// or CLEAR. It then builds the legend rows. An unknown kind classifies nothing, and the
        /// legend comes out empty.
        /// </summary>
        public void MAPA_TEMATICO(PromptSelectionResult acSSPrompt, string TIPO)
        {
            bool PERGUNTA = false;
            if (TIPO != "CLEAR")
            {
                // The question is asked only when there is something to classify. Answering Yes
                // moves each classified entity onto a layer named after its class.
                if (MessageBox.Show(AGK_Translation_Loader.I18n.TXT("@CLASS_string34"), "Layers?", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    PERGUNTA = true;
                }
            }

            // The lock covers both transactions and the screen update, because entities are opened
            // for write below.
            using (DocumentLock acLckDoc = Application.DocumentManager.MdiActiveDocument.LockDocument())
            {
                Document acActDoc = Application.DocumentManager.MdiActiveDocument;
                Autodesk.AutoCAD.EditorInput.Editor ed = acActDoc.Editor;
                Database acCurDb = acActDoc.Database;
                List<string> Layers_Congelados = new List<string>();
                // This read-only pass collects every layer that is locked, frozen or off. Entities
                // on those layers are later left out of the colouring, the layer moves and the
                // legend counts.
                using (Transaction acTrans = acCurDb.TransactionManager.StartOpenCloseTransaction())
                {
                    LayerTable acLyrTbl;
                    acLyrTbl = acTrans.GetObject(acCurDb.LayerTableId, OpenMode.ForRead) as LayerTable;
                    foreach (ObjectId acObjId in acLyrTbl)
                    {
                        LayerTableRecord acLyrTblRec;
                        acLyrTblRec = acTrans.GetObject(acObjId,
                                                        OpenMode.ForRead) as LayerTableRecord;
                        if (acLyrTblRec.IsLocked || acLyrTblRec.IsFrozen || acLyrTblRec.IsOff)
                        {
                            Layers_Congelados.Add(acLyrTblRec.Name);
                        }
                    }
                }

                List<List<string>> lvlegenda = new List<List<string>>();

                if (acSSPrompt.Status == PromptStatus.OK)
                {
                    SelectionSet acSSet = acSSPrompt.Value;
                    using (Transaction acTrans = acCurDb.TransactionManager.StartTransaction())
                    {
                        // Any exception in this block, for example a missing '#' field or a
                        // non-numeric group, aborts the whole transaction. No entity is then
                        // recoloured or moved, and the error message is shown.
                        try
                        {
                            // These lists run in parallel: index i of CLASSES_ENCONTRADAS matches
                            // OIC_POLIGONOS[i] and, for GRUPO only, CORES_ACLD[i]. Classes are
                            // indexed in order of first appearance, and that order decides which
                            // palette colour each class receives.
                            List<string> CLASSES_ENCONTRADAS = new List<string>();
                            List<ObjectIdCollection> OIC_POLIGONOS = new List<ObjectIdCollection>();
                            List<Autodesk.AutoCAD.Colors.Color> CORES_ACLD = new List<Autodesk.AutoCAD.Colors.Color>();
                            for (int i = 0; i < acSSet.Count; i++)
                            {
                                ObjectId acEnt = acSSet.GetObjectIds()[i];

                                Autodesk.AutoCAD.DatabaseServices.Entity acVert3d = acTrans.GetObject(acEnt, OpenMode.ForRead) as Autodesk.AutoCAD.DatabaseServices.Entity;

                                // Entities on a collected layer are dropped here, before any xdata
                                // is read.
                                if (Layers_Congelados.Contains(acVert3d.Layer))
                                {
                                    acVert3d = null;
                                }

                                if (acVert3d != null)
                                {
                                    acVert3d.UpgradeOpen();
                                    switch (TIPO)
                                    {
                                        case "CFT":
                                            AddRegAppTableRecord("AGKEXPORT");

                                            ResultBuffer acRb = acVert3d.GetXDataForApplication("AGKEXPORT");
                                            // AGKEXPORT is present on every selected entity
                                            // because of the filter. The null check still guards
                                            // the read.
                                            if (acRb != null)
                                            {
                                                foreach (TypedValue acxtype in acRb)
                                                {
                                                    if (acxtype.TypeCode == (int)DxfCode.ExtendedDataAsciiString)
                                                    {
                                                        // Each ASCII string in the xdata is classified
                                                        // separately. The class is the first three '#'
                                                        // fields joined by " | ". For example, "A#B#C#D#E"
                                                        // gives "A | B | C". A string with fewer than three
                                                        // fields throws.
                                                        string[] _Parametros = acxtype.Value.ToString().Split('#');
                                                        string Classe = _Parametros[0] + " | " + _Parametros[1] + " | " + _Parametros[2];
                                                        string LayerClasse = _Parametros[0] + " - " + _Parametros[1] + " - " + _Parametros[2];
                                                        // Only when the user answered Yes is the entity
                                                        // moved onto the class layer.
                                                        if (PERGUNTA) { PARALELISMO.Cria_Layer(LayerClasse, System.Drawing.Color.White); acVert3d.Layer = LayerClasse; }

                                                        if (!CLASSES_ENCONTRADAS.Contains(Classe))
                                                        {
                                                            CLASSES_ENCONTRADAS.Add(Classe);
                                                            OIC_POLIGONOS.Add(new ObjectIdCollection() { acEnt });
                                                        }
                                                        else
                                                        {
                                                            OIC_POLIGONOS[CLASSES_ENCONTRADAS.IndexOf(Classe)].Add(acEnt);
                                                        }
                                                    }
                                                }
                                                acRb.Dispose();
                                            }
                                            break;

                                        case "GLEBA":
                                            AddRegAppTableRecord("AGKEXPORT");

                                            acRb = acVert3d.GetXDataForApplication("AGKEXPORT");
                                            if (acRb != null)
                                            {

                                                foreach (TypedValue acxtype in acRb)
                                                {
                                                    if (acxtype.TypeCode == (int)DxfCode.ExtendedDataAsciiString)
                                                    {
                                                        string[] _Parametros = acxtype.Value.ToString().Split('#');
                                                        // The class is the fourth '#' field and the layer
                                                        // name is that value prefixed by "GLEBA ". For
                                                        // example, "A#B#C#D#E" gives class "D" on layer
                                                        // "GLEBA D".
                                                        string Classe = _Parametros[3];
                                                        string LayerClasse = "GLEBA " + Classe;
                                                        if (PERGUNTA) { PARALELISMO.Cria_Layer(LayerClasse, System.Drawing.Color.White); acVert3d.Layer = LayerClasse; }

                                                        if (!CLASSES_ENCONTRADAS.Contains(Classe))
                                                        {
                                                            CLASSES_ENCONTRADAS.Add(Classe);
                                                            OIC_POLIGONOS.Add(new ObjectIdCollection() { acEnt });
                                                        }
                                                        else
                                                        {
                                                            OIC_POLIGONOS[CLASSES_ENCONTRADAS.IndexOf(Classe)].Add(acEnt);
                                                        }
                                                    }
                                                }
                                                acRb.Dispose();
                                            }
                                            break;

                                        case "NOME":
                                            AddRegAppTableRecord("AGKDATA");

                                            acRb = acVert3d.GetXDataForApplication("AGKDATA");
                                            // AGKDATA is not required by the selection filter, so
                                            // entities without it are skipped in this kind.
                                            if (acRb != null)
                                            {
                                                foreach (TypedValue acxtype in acRb)
                                                {
                                                    if (acxtype.TypeCode == (int)DxfCode.ExtendedDataAsciiString)
                                                    {
                                                        string[] _Parametros = acxtype.Value.ToString().Split('#');
                                                        // The last '#' field is used both as the class and,
                                                        // unchanged, as the layer name. A string without '#'
                                                        // is taken as a whole.
                                                        string Classe = _Parametros.Last();
                                                        string LayerClasse = Classe;
                                                        if (PERGUNTA) { PARALELISMO.Cria_Layer(LayerClasse, System.Drawing.Color.White); acVert3d.Layer = LayerClasse; }


                                                        if (!CLASSES_ENCONTRADAS.Contains(Classe))
                                                        {
                                                            CLASSES_ENCONTRADAS.Add(Classe);
                                                            OIC_POLIGONOS.Add(new ObjectIdCollection() { acEnt });
                                                        }
                                                        else
                                                        {
                                                            OIC_POLIGONOS[CLASSES_ENCONTRADAS.IndexOf(Classe)].Add(acEnt);
                                                        }
                                                    }
                                                }
                                                acRb.Dispose();
                                            }
                                            break;

                                        case "TIPO":
                                            // This defaults to "N" for each entity and only
                                            // changes the label for "BIN". AGKDATA must be read
                                            // before AGKEXPORT below, because the BIN label
                                            // depends on it.
                                            string Classe2 = "N";

                                            AddRegAppTableRecord("AGKDATA");

                                            acRb = acVert3d.GetXDataForApplication("AGKDATA");
                                            if (acRb != null)
                                            {

                                                foreach (TypedValue acxtype in acRb)
                                                {
                                                    if (acxtype.TypeCode == (int)DxfCode.ExtendedDataAsciiString)
                                                    {
                                                        string[] _Parametros = acxtype.Value.ToString().Split('#');
                                                        string Classe = _Parametros.Last();
                                                        // The second '#' field of AGKDATA, trimmed, is
                                                        // compared against "S".
                                                        Classe2 = _Parametros[1].Trim();
                                                    }
                                                }
                                                acRb.Dispose();
                                            }

                                            AddRegAppTableRecord("AGKEXPORT");

                                            acRb = acVert3d.GetXDataForApplication("AGKEXPORT");
                                            if (acRb != null)
                                            {

                                                foreach (TypedValue acxtype in acRb)
                                                {
                                                    if (acxtype.TypeCode == (int)DxfCode.ExtendedDataAsciiString)
                                                    {
                                                        string[] _Parametros = acxtype.Value.ToString().Split('#');
                                                        // The fifth '#' field is a code. Listed codes are
                                                        // replaced by a translated label, and any other code
                                                        // is used as the class as it stands.
                                                        string Classe = _Parametros[4];
                                                        switch (Classe)
                                                        {
                                                            case "ADA":
                                                                Classe = AGK_Translation_Loader.I18n.TXT("@CLASS_string51");
                                                                break;
                                                            case "FLG":
                                                                Classe = AGK_Translation_Loader.I18n.TXT("@CLASS_string52");
                                                                break;
                                                            case "LAB":
                                                                Classe = AGK_Translation_Loader.I18n.TXT("@CLASS_string53");
                                                                break;
                                                            case "CAB":
                                                                Classe = AGK_Translation_Loader.I18n.TXT("@CLASS_string54");
                                                                break;
                                                            case "BEX":
                                                                Classe = AGK_Translation_Loader.I18n.TXT("@CLASS_string55");
                                                                break;
                                                            case "BIN":
                                                                if (Classe2 == "S")
                                                                {
                                                                    Classe = AGK_Translation_Loader.I18n.TXT("@CLASS_string56");
                                                                }
                                                                else
                                                                {
                                                                    Classe = AGK_Translation_Loader.I18n.TXT("@CLASS_string57");
                                                                }
                                                                break;
                                                            case "HBE":
                                                                Classe = AGK_Translation_Loader.I18n.TXT("@CLASS_string58");
                                                                break;
                                                            case "HBI":
                                                                Classe = AGK_Translation_Loader.I18n.TXT("@CLASS_string59");
                                                                break;
                                                        }
                                                        string LayerClasse = Classe;
                                                        if (PERGUNTA) { PARALELISMO.Cria_Layer(LayerClasse, System.Drawing.Color.White); acVert3d.Layer = LayerClasse; }

                                                        if (!CLASSES_ENCONTRADAS.Contains(Classe))
                                                        {
                                                            CLASSES_ENCONTRADAS.Add(Classe);
                                                            OIC_POLIGONOS.Add(new ObjectIdCollection() { acEnt });
                                                        }
                                                        else
                                                        {
                                                            OIC_POLIGONOS[CLASSES_ENCONTRADAS.IndexOf(Classe)].Add(acEnt);
                                                        }
                                                    }
                                                }
                                                acRb.Dispose();
                                            }

                                            break;
                                        case "GRUPO":
                                            AddRegAppTableRecord("AGKGROUP");

                                            acRb = acVert3d.GetXDataForApplication("AGKGROUP");
                                            // Entities without AGKGROUP xdata are left out of the
                                            // group map.
                                            if (acRb != null)
                                            {
                                                foreach (TypedValue acxtype in acRb)
                                                {
                                                    if (acxtype.TypeCode == (int)DxfCode.ExtendedDataAsciiString)
                                                    {
                                                        // The trimmed value must be a whole number that
                                                        // indexes a row of lvGrupos. Otherwise Convert or
                                                        // the indexer throws.
                                                        string Classe = acxtype.Value.ToString().Trim();
                                                        System.Drawing.Color cor_listview = lvGrupos.Items[Convert.ToInt32(Classe)].SubItems[0].BackColor;
                                                        Autodesk.AutoCAD.Colors.Color cor_original = Autodesk.AutoCAD.Colors.Color.FromRgb(cor_listview.R, cor_listview.G, cor_listview.B);
                                                        string LayerClasse = AGK_Translation_Loader.I18n.TXT("@CLASS_string35") + Classe;
                                                        if (PERGUNTA) { PARALELISMO.Cria_Layer(LayerClasse, System.Drawing.Color.White); acVert3d.Layer = LayerClasse; }



                                                        // The group colour is stored only on the first
                                                        // entity of each group. CORES_ACLD therefore stays
                                                        // aligned with CLASSES_ENCONTRADAS.
                                                        if (!CLASSES_ENCONTRADAS.Contains(Classe))
                                                        {
                                                            CLASSES_ENCONTRADAS.Add(Classe);
                                                            OIC_POLIGONOS.Add(new ObjectIdCollection() { acEnt });
                                                            CORES_ACLD.Add(cor_original);
                                                        }
                                                        else
                                                        {
                                                            OIC_POLIGONOS[CLASSES_ENCONTRADAS.IndexOf(Classe)].Add(acEnt);
                                                        }
                                                    }
                                                }
                                                acRb.Dispose();
                                            }
                                            break;
                                        case "CLEAR":
                                            // Colour index 256 is ByLayer. CLEAR gathers no
                                            // classes, so the legend is built from an empty list.
                                            acVert3d.ColorIndex = 256;
                                            break;


                                    }
                                    lvlegenda = new List<List<string>>();
                                }
                            }

                            if (TIPO != "CLEAR")
                            {

                                for (int i = 0; i < CLASSES_ENCONTRADAS.Count; i++)
                                {
                                    int NUM_POLIG = 0;
                                    int NUM_POLIG_SOMA = 0;
                                    int NUM_VERT = 0;
                                    int NUM_VERT_SOMA = 0;

                                    int EXT = i;

                                    // Classes beyond the palette length wrap around to the start.
                                    // For example, with 10 palette entries the class at index 12
                                    // takes entry 2, so two classes can end up with the same
                                    // colour.
                                    if (EXT > (PALETA_CORES.Count() - 1))
                                    {
                                        int Remainder;
                                        int Divisor = PALETA_CORES.Count();
                                        int TARGET_NUM = EXT;
                                        Math.DivRem(TARGET_NUM, Divisor, out Remainder);
                                        EXT = Remainder;
                                    }
                                    // Palette entries are used as colour indices: each is
                                    // converted to a byte, so a value above 255 throws, and
                                    // LookUpRgb turns it into an RGB value. Only R, G and B of
                                    // corLW are read afterwards, so the top byte of the looked-up
                                    // value has no effect.
                                    System.Drawing.Color corLW = System.Drawing.Color.FromArgb(Autodesk.AutoCAD.Colors.EntityColor.LookUpRgb(Convert.ToByte(PALETA_CORES[EXT])));
                                    Autodesk.AutoCAD.Colors.Color COR_WK = Autodesk.AutoCAD.Colors.Color.FromRgb(corLW.R, corLW.G, corLW.B);

                                    // Groups keep the colour shown in the list view instead of the
                                    // palette colour.
                                    if (TIPO == "GRUPO")
                                    {
                                        COR_WK = CORES_ACLD[i];
                                    }

                                    List<string> POLIGONOS_ENCONTRADOS = new List<string>();

                                    // The colour string is built from the final colour, after any
                                    // group override.
                                    POLIGONOS_ENCONTRADOS.Add(COR_WK.Red.ToString("0") + "," + COR_WK.Green.ToString("0") + "," + COR_WK.Blue.ToString("0"));
                                    POLIGONOS_ENCONTRADOS.Add(CLASSES_ENCONTRADAS[i]);


                                    foreach (ObjectId acEnt in OIC_POLIGONOS[i])
                                    {
                                        DBObject DBoj = acTrans.GetObject(acEnt, OpenMode.ForWrite);

                                        // The exact type name is compared, so only lightweight
                                        // polylines take this branch. Points and any other entity
                                        // count as one entity with one vertex each.
                                        if (DBoj.GetType().ToString() == "Autodesk.AutoCAD.DatabaseServices.Polyline")
                                        {
                                            Polyline acPoly;
                                            acPoly = DBoj as Polyline;

                                            // Closed and open polylines are counted apart because
                                            // their sizes are estimated with different geometry
                                            // types: open ones with M and closed ones with Z.
                                            if (acPoly.Closed)
                                            {
                                                NUM_VERT_SOMA = NUM_VERT_SOMA + acPoly.NumberOfVertices;
                                                NUM_POLIG_SOMA = NUM_POLIG_SOMA + 1;
                                            }
                                            else
                                            {
                                                NUM_VERT = NUM_VERT + acPoly.NumberOfVertices;
                                                NUM_POLIG = NUM_POLIG + 1;
                                            }
                                            // The colour is applied after counting, whether the
                                            // polyline is closed or open.
                                            acPoly.Color = COR_WK;
                                        }
                                        else
                                        {
                                            (DBoj as Autodesk.AutoCAD.DatabaseServices.Entity).Color = COR_WK;
                                            NUM_POLIG = NUM_POLIG + 1;
                                            NUM_VERT = NUM_VERT + 1;
                                        }
                                    }

                                    // The legend row is laid out as [0] "R,G,B", [1] class, [2]
                                    // entity total, [3] vertex total and [4] estimated size with
                                    // two decimals. For example, two closed polylines of 4
                                    // vertices plus one point give 3 entities and 9 vertices.
                                    POLIGONOS_ENCONTRADOS.Add((NUM_POLIG + NUM_POLIG_SOMA).ToString("0"));
                                    POLIGONOS_ENCONTRADOS.Add((NUM_VERT + NUM_VERT_SOMA).ToString("0"));
                                    // The two estimates are made separately and then summed. When
                                    // a class has no open items, the first call receives 0 and 0.
                                    double TAMANHO = Teltano.GeoAPI.Utils.ShapefileSize(NUM_POLIG, NUM_VERT, Teltano.GeoAPI.GeometryType.M);
                                    double TAMANHO2 = Teltano.GeoAPI.Utils.ShapefileSize(NUM_POLIG_SOMA, NUM_VERT_SOMA, Teltano.GeoAPI.GeometryType.Z);
                                    POLIGONOS_ENCONTRADOS.Add((TAMANHO + TAMANHO2).ToString("0.00"));

                                    lvlegenda.Add(POLIGONOS_ENCONTRADOS);
                                }

                            }
                            // The legend is filled before the commit. If it throws, the catch
                            // aborts all colour changes as well.
                            monta_lvlegenda(lvlegenda);

                            acTrans.Commit();
                        }
                        catch (System.Exception ex) { acTrans.Abort(); System.Windows.Forms.MessageBox.Show(ex.Message); }
                    }
                }
                // The screen is refreshed after the transaction has ended, so the recolouring
                // becomes visible.
                ed.UpdateScreen();
            }

        }

        /// <summary>
        /// Classifies by the fourth field of the AGKEXPORT string.
        /// </summary>
        private void button7_Click(object sender, EventArgs e)
        {
            TITULOLEG = AGK_Translation_Loader.I18n.TXT("@CLASS_string36");
            Document acActDoc = Application.DocumentManager.MdiActiveDocument;
            Autodesk.AutoCAD.EditorInput.Editor ed = acActDoc.Editor;
            Database acCurDb = acActDoc.Database;
            // Constructs the filter list
            TypedValue[] acTypValArIFC = new TypedValue[5];
            acTypValArIFC.SetValue(new TypedValue((int)DxfCode.Operator, "<OR"), 0);
            acTypValArIFC.SetValue(new TypedValue((int)DxfCode.Start, "LWPOLYLINE"), 1);
            acTypValArIFC.SetValue(new TypedValue((int)DxfCode.Start, "POINT"), 2);
            acTypValArIFC.SetValue(new TypedValue((int)DxfCode.Operator, "OR>"), 3);
            acTypValArIFC.SetValue(new TypedValue((int)DxfCode.ExtendedDataRegAppName, "AGKEXPORT"), 4);
            PromptSelectionResult acSSPrompt;
            SelectionFilter acSelFtrIFC = new SelectionFilter(acTypValArIFC);
            acSSPrompt = ed.SelectAll(acSelFtrIFC);
            if (acSSPrompt.Status == PromptStatus.OK)
            {

                atu_botoes("Gleba");
                MAPA_TEMATICO(acSSPrompt, "GLEBA");
            }
        }

        /// <summary>
        /// Classifies by the code in the fifth field of the AGKEXPORT string, mapped to a
        /// translated label.
        /// </summary>
        private void button6_Click(object sender, EventArgs e)
        {
            TITULOLEG = AGK_Translation_Loader.I18n.TXT("@CLASS_string37");
            Document acActDoc = Application.DocumentManager.MdiActiveDocument;
            Autodesk.AutoCAD.EditorInput.Editor ed = acActDoc.Editor;
            Database acCurDb = acActDoc.Database;
            // Constructs the filter list
            TypedValue[] acTypValArIFC = new TypedValue[5];
            acTypValArIFC.SetValue(new TypedValue((int)DxfCode.Operator, "<OR"), 0);
            acTypValArIFC.SetValue(new TypedValue((int)DxfCode.Start, "LWPOLYLINE"), 1);
            acTypValArIFC.SetValue(new TypedValue((int)DxfCode.Start, "POINT"), 2);
            acTypValArIFC.SetValue(new TypedValue((int)DxfCode.Operator, "OR>"), 3);
            acTypValArIFC.SetValue(new TypedValue((int)DxfCode.ExtendedDataRegAppName, "AGKEXPORT"), 4);
            PromptSelectionResult acSSPrompt;
            SelectionFilter acSelFtrIFC = new SelectionFilter(acTypValArIFC);
            acSSPrompt = ed.SelectAll(acSelFtrIFC);
            if (acSSPrompt.Status == PromptStatus.OK)
            {
                atu_botoes("Tipo");
                MAPA_TEMATICO(acSSPrompt, "TIPO");
            }
        }
    }
}
