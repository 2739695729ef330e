/*
 * Saves tagged field outlines into separate drawings, writes a CSV of line counts and lengths,
 * switches three ribbon panels between update states, unpacks nested shapefile archives for a LISP
 * importer, and turns lightweight polylines into splines. Outlines are recognised by XData
 * registered under the AGKEXPORT application, whose first string value is split on '#' into
 * client, farm and plot fields. XCFT and RTM both group outlines by these fields into two parallel
 * lists, a key list and an ObjectIdCollection list that share the same index. The three update
 * commands differ only in which panels they hide and which one they colour and show. K6492 clears
 * a fixed data folder, fills it, then queues a LISP call that reads the list it wrote.
 */
using System;
using System.Collections.Generic;
using System.Text;

using System.IO.Compression;
using System.IO;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Geometry;
using System.Windows.Forms;

// This line is not mandatory, but improves loading performances
[assembly: CommandClass(typeof(MELROVAN.PARALELISMO))]
[assembly: CommandClass(typeof(MELROVAN.SYNOREL))]
[assembly: CommandClass(typeof(MELROVAN.Form1))]
[assembly: CommandClass(typeof(MELROVAN.Form1.PointMonitorTooltips))]
[assembly: CommandClass(typeof(MELROVAN.CLASS))]
[assembly: CommandClass(typeof(MELROVAN.AVADECLIVIDADES))]
[assembly: CommandClass(typeof(MELROVAN.DIVIDIR))]
[assembly: CommandClass(typeof(MELROVAN.TAXASVAR))]
[assembly: CommandClass(typeof(MELROVAN.SLOPES))]
[assembly: CommandClass(typeof(TERRACOS.TERRACOS))]


namespace MELROVAN
{
    /// <summary>
    /// Holds only static AutoCAD commands, and the attribute above registers it as the command
    /// class; none of them creates an instance of the form.
    /// </summary>
    public partial class PARALELISMO : System.Windows.Forms.Form
    {

        /// <summary>
        /// Erases everything except one group, saves the drawing under the group name, and repeats
        /// for every group. The Erase(false) step restores that group's outlines before each save.
        /// </summary>
        [CommandMethod("XCFT")]
        public static void xcft()
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;


            // Group code 1001 filters on the registered application name, so any entity carrying
            // AGKEXPORT XData matches, whatever its type.
            SelectionFilter filter = new SelectionFilter(
              new TypedValue[] {
                   new TypedValue(1001, "AGKEXPORT")
              }
              );
            // SelectAll gathers matches from the whole drawing without prompting the user.
            PromptSelectionResult res = ed.SelectAll(filter);
            if (res.Status == PromptStatus.OK)
            {
                // An OpenFileDialog stands in for a folder picker. Name and existence checks are
                // off and a placeholder file name is filled in, so the user can browse to a folder
                // and confirm.
                using (OpenFileDialog fbd = new OpenFileDialog())
                {
                    fbd.Title = "Selecione a pasta";
                    fbd.ValidateNames = false;
                    fbd.CheckFileExists = false;
                    fbd.CheckPathExists = true;
                    fbd.FileName = "Selecione a pasta onde os arquivos devem ser gravados";
                    var result1 = fbd.ShowDialog();
                    if (result1 == DialogResult.OK)
                    {
                        // Only the folder part of the chosen name is kept. The output file names
                        // come from the grouping keys.
                        string path = Path.GetDirectoryName(fbd.FileName);


                        SelectionSet ss = res.Value;
                        // Yes groups by client and farm only, while No also splits by plot.
                        DialogResult result = MessageBox.Show("Agrupar por Fazenda?", "Agrupar?", MessageBoxButtons.YesNo, MessageBoxIcon.Question);

                        // fs holds the output file names and oc holds the matching polyline ids,
                        // and the two lists always grow together so index j in one matches index j
                        // in the other.
                        List<ObjectIdCollection> oc = new List<ObjectIdCollection>();
                        List<string> fs = new List<string>();
                        Cursor.Current = Cursors.WaitCursor;
                        using (Transaction tr = db.TransactionManager.StartTransaction())
                        {
                            try
                            {

                                for (int i = 0; i < ss.Count; i++)
                                {
                                    ObjectId id = ss[i].ObjectId;
                                    string[] nom;
                                    string nfaz;
                                    // The cast requires every tagged entity to be a lightweight
                                    // Polyline.
                                    ResultBuffer rb = ((Polyline)tr.GetObject(id, OpenMode.ForRead)).GetXDataForApplication("AGKEXPORT");
                                    if (rb != null)
                                    {
                                        foreach (var r in rb.AsArray())
                                        {
                                            // Each 1000 (string) value in the XData adds the
                                            // polyline to a group, so a polyline with two such
                                            // strings lands in two groups.
                                            if (r.TypeCode == 1000)
                                            {
                                                // Upper-casing makes keys that differ only in letter
                                                // case fall into the same group. The string must
                                                // hold at least three '#'-separated fields.
                                                nom = r.Value.ToString().ToUpper().Split('#');
                                                // Example: "c1#f2#t3#x" becomes "C1#F2#T3.dwg", or
                                                // "C1#F2.dwg" when grouping by farm. Fields after
                                                // the third are ignored.
                                                nfaz = nom[0] + "#" + nom[1] + "#" + nom[2] + ".dwg";
                                                if (result == DialogResult.Yes)
                                                {
                                                    nfaz = nom[0] + "#" + nom[1] + ".dwg";
                                                }
                                                // A linear search on the key list. When the key is
                                                // found, its index selects the matching collection.
                                                if (fs.Contains(nfaz))
                                                {
                                                    int s = fs.IndexOf(nfaz);
                                                    oc[s].Add(id);
                                                }
                                                else
                                                {
                                                    fs.Add(nfaz);
                                                    oc.Add(new ObjectIdCollection { id });
                                                }
                                            }
                                        }
                                    }
                                }

                                // Reselects every entity in the drawing, unfiltered, once before
                                // any erasing. This set is reused for every group.
                                res = ed.SelectAll();
                                ss = res.Value;
                                for (int j = 0; j < fs.Count; j++)
                                {
                                    ObjectIdCollection oic = oc[j];

                                    // First erases the whole drawing, so the saved file holds only
                                    // the group restored below.
                                    for (int i = 0; i < ss.Count; i++)
                                    {
                                        ObjectId id = ss[i].ObjectId;
                                        Entity entx = (Entity)tr.GetObject(id, OpenMode.ForWrite, true);
                                        // After the first pass most of these entities are already
                                        // erased. The check skips them and touches only the
                                        // outlines restored for the previous group.
                                        if (!entx.IsErased) { entx.Erase(); };

                                    }

                                    for (int y = 0; y < oic.Count; y++)
                                    {
                                        ObjectId id1 = oic[y];
                                        Entity entx1 = (Entity)tr.GetObject(id1, OpenMode.ForWrite, true);
                                        // Erase(false) un-erases the entity, bringing back only
                                        // this group's outlines.
                                        entx1.Erase(false);
                                    }


                                    //GRAVAR
                                    string pathz = path + "\\" + fs[j];
                                    // Saves the drawing's current state, with only this group
                                    // visible, under the folder and the group's file name.
                                    db.SaveAs(pathz, DwgVersion.Current);
                                }

                            }
                            catch (Autodesk.AutoCAD.Runtime.Exception ex)
                            {
                                // Shows the error and rolls back every erase made in the
                                // transaction.
                                MessageBox.Show(ex.Message.ToString());
                                tr.Abort();
                            }
                        }
                        Cursor.Current = Cursors.Default;
                    }
                }
            }
        }


        /// <summary>
        /// Clones every entity in the active drawing's model space into a new, empty database and
        /// saves that database to a fixed path.
        /// </summary>
        [CommandMethod("CopySpaceToExtDWG")]
        public static void CopySpaceToExtDWG()
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database destDb = doc.Database;
            try
            {
                // Arguments true, true build a default drawing with its standard tables, not tied
                // to any open document.
                using (Database sourceDb = new Database(true, true))
                {
                    // Despite its name, this id is the active drawing's model space, the one whose
                    // contents are copied. The next line takes the new database's model space as
                    // the target.
                    ObjectId sourceModelSpaceId = SymbolUtilityServices.GetBlockModelSpaceId(destDb);
                    ObjectId destModelSpaceId = SymbolUtilityServices.GetBlockModelSpaceId(sourceDb);

                    ObjectIdCollection sourceIds = new ObjectIdCollection();

                    // Open is used outside a transaction, and disposing the record at the end of
                    // the using block closes it again.
                    using (BlockTableRecord btr = sourceModelSpaceId.Open(OpenMode.ForRead) as BlockTableRecord)
                    {
                        foreach (ObjectId id in btr)
                            sourceIds.Add(id);
                    }

                    IdMapping iMap = new IdMapping();
                    // Clones the collected ids into the new database's model space.
                    // DuplicateRecordCloning.Ignore keeps existing records there when names clash.
                    destDb.WblockCloneObjects(sourceIds, destModelSpaceId, iMap, DuplicateRecordCloning.Ignore, false);
                    sourceDb.SaveAs(@"d:\arquivos\resultado", DwgVersion.Current);
                }
            }
            catch (System.Exception ex)
            {
                // Any failure, including while saving, is shown in full and nothing else happens.
                MessageBox.Show(ex.ToString());
            }

        }



        /// <summary>
        /// Builds a CSV report with one row per client, farm and plot. Each row holds the number of
        /// tagged open polylines and their total and average length.
        /// </summary>
        [CommandMethod("RTM")]
        public static void rtm()
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;


            // Matches LWPOLYLINE entities that carry AGKEXPORT XData and whose group 70 flags are
            // exactly 0 or 128. A closed polyline has bit 1 set, so it never matches.
            SelectionFilter filter = new SelectionFilter(
              new TypedValue[] {
                    new TypedValue(-4,"<AND"),
                    new TypedValue(0, "LWPOLYLINE"),
                    new TypedValue(1001, "AGKEXPORT"),
                    new TypedValue(-4, "<OR"),
                    new TypedValue(70, 0),
                    new TypedValue(70, 128),
                    new TypedValue(-4,"OR>"),
                    new TypedValue(-4,"AND>")
              }
              );
            // Unlike XCFT, the user picks the objects. The filter only limits what the pick can
            // include.
            PromptSelectionResult res = ed.GetSelection(filter);
            if (res.Status == PromptStatus.OK)
            {
                using (SaveFileDialog save = new SaveFileDialog())
                {
                    save.Filter = "Texto|*.csv";
                    save.Title = "Relatório de Comprimento de Tiros";
                    // The dialog result is not checked, so cancelling is detected below by the
                    // empty file name.
                    save.ShowDialog();
                    if (save.FileName != "")
                    {
                        string path = Path.GetDirectoryName(save.FileName);

                        SelectionSet ss = res.Value;

                        List<ObjectIdCollection> oc = new List<ObjectIdCollection>();
                        List<string> fs = new List<string>();
                        Cursor.Current = Cursors.WaitCursor;
                        using (Transaction tr = db.TransactionManager.StartTransaction())
                        {
                            try
                            {

                                for (int i = 0; i < ss.Count; i++)
                                {
                                    ObjectId id = ss[i].ObjectId;
                                    string[] nom;
                                    string nfaz;
                                    ResultBuffer rb = ((Polyline)tr.GetObject(id, OpenMode.ForRead)).GetXDataForApplication("AGKEXPORT");
                                    if (rb != null)
                                    {
                                        foreach (var r in rb.AsArray())
                                        {
                                            if (r.TypeCode == 1000)
                                            {
                                                nom = r.Value.ToString().ToUpper().Split('#');
                                                // The key keeps all three fields with no extension,
                                                // so grouping here is always by plot. The report
                                                // needs the fields split again later.
                                                nfaz = nom[0] + "#" + nom[1] + "#" + nom[2];

                                                if (fs.Contains(nfaz))
                                                {
                                                    int s = fs.IndexOf(nfaz);
                                                    oc[s].Add(id);
                                                }
                                                else
                                                {
                                                    fs.Add(nfaz);
                                                    oc.Add(new ObjectIdCollection { id });
                                                }
                                            }
                                        }
                                    }
                                }

                                List<string> acs = new List<string>();

                                // The header is semicolon-separated, and every row below follows
                                // the same six columns.
                                acs.Add("Cliente;Fazenda;Talhão;Qtd;Cmp Total;Cmp Médio");
                                for (int j = 0; j < fs.Count; j++)
                                {
                                    string[] nomz = fs[j].Split('#');
                                    // Fills the first four columns from the key's fields and the
                                    // size of the group.
                                    string a = nomz[0] + ";" + nomz[1] + ";" + nomz[2] + ";" + oc[j].Count.ToString();
                                    double cmp = 0;
                                    // Sums Polyline.Length over the group. Each value is in
                                    // drawing units.
                                    for (int i = 0; i < oc[j].Count; i++)
                                    {
                                        Polyline pol = (Polyline)tr.GetObject(oc[j][i], OpenMode.ForRead);
                                        if (pol != null)
                                        {
                                            cmp += pol.Length;
                                        }
                                    }
                                    if (oc.Count > 0)
                                    {
                                        // Example: three lines of 100, 120 and 80 give "300.00"
                                        // total and "100.00" average. Formatting follows the
                                        // current culture's decimal separator.
                                        a += ";" + cmp.ToString("0.00") + ";" + (cmp / Convert.ToDouble(oc[j].Count)).ToString("0.00");
                                    }
                                    else
                                    {
                                        a += ";0;0";
                                    }

                                    acs.Add(a);


                                }

                                try
                                {
                                    // Overwrites any existing file (append is false). It uses
                                    // Encoding.Default, the system ANSI code page, so accented
                                    // header text depends on that setting.
                                    using (StreamWriter wr = new StreamWriter(save.FileName, false, Encoding.Default))
                                    {
                                        foreach (string s in acs)
                                        {
                                            wr.WriteLine(s);
                                        }
                                    }
                                }
                                catch
                                {
                                    // A failed write only shows a message. The transaction still
                                    // commits, though nothing in it was changed.
                                    System.Windows.Forms.MessageBox.Show("Não foi possível gravar os dados!\nVerifique se o arquivo está aberto em outro programa.");
                                }

                                //FIM

                                tr.Commit();
                            }
                            catch (Autodesk.AutoCAD.Runtime.Exception ex3)
                            {
                                // Only AutoCAD runtime exceptions reach here, and the transaction
                                // is rolled back without any message.
                                tr.Abort();
                            }
                        }
                        Cursor.Current = Cursors.Default;
                    }
                }
            }
        }



        /// <summary>
        /// Shows the first panel group in red, and hides the second and third groups. The same
        /// panels are switched to other states by AGKUPDATEOFF and AGKUPDATEPND.
        /// </summary>
        [CommandMethod("AGKUPDATEON")]
        public static void MostraUpdate()
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;
            try
            {
                // The language is read from a LISP variable, so it must be set first. If reading
                // it throws, the empty catch skips only this panel.
                string lang1 = doc.GetLispSymbol("#AGKMENULANG_").ToString().ToUpper();
                // Stays at this placeholder when the language is not ES, EN-US or PT-BR.
                string Params = "----";
                switch (lang1)
                {
                    case "ES":
                        Params = "RBNU_242_C43F4";
                        break;
                    case "EN-US":
                        Params = "RBNU_242_7084F";
                        break;
                    case "PT-BR":
                        Params = "RBNU_242_9BCAF";
                        break;
                }

                // Reads COLORTHEME, but both branches below apply the same title-bar colour.
                int colortheme1 = Convert.ToInt32(Autodesk.AutoCAD.ApplicationServices.Core.Application.GetSystemVariable("COLORTHEME"));

                // FindPanel returns null when no panel has this id. The block then does nothing.
                Autodesk.Windows.RibbonPanel ribbonPanel1 = Autodesk.Windows.ComponentManager.Ribbon.FindPanel(Params, false);
                if (ribbonPanel1 != null)
                {
                    ribbonPanel1.AnimationMode = Autodesk.Internal.Windows.RibbonPanelAnimationMode.Custom;
                    ribbonPanel1.HighlightPanelTitleBar = true;
                    ribbonPanel1.HighlightWhenCollapsed = true;
                    // Custom animation mode and the highlight flags above let the custom
                    // background brushes take effect.
                    ribbonPanel1.CustomPanelBackground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(174, 31, 36));
                    if (colortheme1 == 0)
                    {
                        ribbonPanel1.CustomPanelTitleBarBackground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(174, 31, 36));
                    }
                    else
                    {
                        ribbonPanel1.CustomPanelTitleBarBackground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(174, 31, 36));
                    }


                    // Shows the panel after styling it.
                    if (ribbonPanel1 != null)
                    {
                        ribbonPanel1.IsVisible = true;
                    }

                }
            }
            catch
            {
            }

            // Each panel has its own try block, so a failure on one panel does not stop the
            // others.
            try
            {
                string lang2 = doc.GetLispSymbol("#AGKMENULANG_").ToString().ToUpper();
                string Params = "----";
                switch (lang2)
                {
                    case "ES":
                        Params = "RBNU_242_3D308";
                        break;
                    case "EN-US":
                        Params = "RBNU_242_3418E";
                        break;
                    case "PT-BR":
                        Params = "RBNU_242_E2789";
                        break;
                }



                Autodesk.Windows.RibbonPanel ribbonPanel2 = Autodesk.Windows.ComponentManager.Ribbon.FindPanel(Params, false);
                if (ribbonPanel2 != null)
                {
                    // Hides the second panel group.
                    ribbonPanel2.IsVisible = false;
                }
            }
            catch
            {
            }

            try
            {
                // The third group uses its own set of panel ids per language, the same ids that
                // AGKUPDATEOFF shows in green.
                string lang3 = doc.GetLispSymbol("#AGKMENULANG_").ToString().ToUpper();
                string Params = "----";
                switch (lang3)
                {
                    case "ES":
                        Params = "RBNU_242_97BB9";
                        break;
                    case "EN-US":
                        Params = "RBNU_242_7BF17";
                        break;
                    case "PT-BR":
                        Params = "RBNU_242_AD399";
                        break;
                }

                int colortheme1 = Convert.ToInt32(Autodesk.AutoCAD.ApplicationServices.Core.Application.GetSystemVariable("COLORTHEME"));

                Autodesk.Windows.RibbonPanel ribbonPanel3 = Autodesk.Windows.ComponentManager.Ribbon.FindPanel(Params, false);
                if (ribbonPanel3 != null)
                {
                    ribbonPanel3.IsVisible = false;
                }
            }
            catch
            {
            }
        }



        /// <summary>
        /// Hides the first and second panel groups and shows the third in green. This is the
        /// opposite of AGKUPDATEON.
        /// </summary>
        [CommandMethod("AGKUPDATEOFF")]
        public static void OcultaUpdate()
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;
            try
            {
                string lang1 = doc.GetLispSymbol("#AGKMENULANG_").ToString().ToUpper();
                string Params = "----";
                switch (lang1)
                {
                    case "ES":
                        Params = "RBNU_242_C43F4";
                        break;
                    case "EN-US":
                        Params = "RBNU_242_7084F";
                        break;
                    case "PT-BR":
                        Params = "RBNU_242_9BCAF";
                        break;
                }

                // Hides the panel that AGKUPDATEON shows in red.
                Autodesk.Windows.RibbonPanel ribbonPanel1 = Autodesk.Windows.ComponentManager.Ribbon.FindPanel(Params, false);
                if (ribbonPanel1 != null)
                {
                    ribbonPanel1.IsVisible = false;
                }
            }
            catch
            {
            }

            try
            {
                string lang2 = doc.GetLispSymbol("#AGKMENULANG_").ToString().ToUpper();
                string Params = "----";
                switch (lang2)
                {
                    case "ES":
                        Params = "RBNU_242_3D308";
                        break;
                    case "EN-US":
                        Params = "RBNU_242_3418E";
                        break;
                    case "PT-BR":
                        Params = "RBNU_242_E2789";
                        break;
                }



                // The second group is hidden in every state except AGKUPDATEPND.
                Autodesk.Windows.RibbonPanel ribbonPanel2 = Autodesk.Windows.ComponentManager.Ribbon.FindPanel(Params, false);
                if (ribbonPanel2 != null)
                {
                    ribbonPanel2.IsVisible = false;
                }
            }
            catch
            {
            }


            try
            {
                string lang3 = doc.GetLispSymbol("#AGKMENULANG_").ToString().ToUpper();
                string Params = "----";
                switch (lang3)
                {
                    case "ES":
                        Params = "RBNU_242_97BB9";
                        break;
                    case "EN-US":
                        Params = "RBNU_242_7BF17";
                        break;
                    case "PT-BR":
                        Params = "RBNU_242_AD399";
                        break;
                }

                int colortheme1 = Convert.ToInt32(Autodesk.AutoCAD.ApplicationServices.Core.Application.GetSystemVariable("COLORTHEME"));

                // The third group is the only one styled and shown here.
                Autodesk.Windows.RibbonPanel ribbonPanel3 = Autodesk.Windows.ComponentManager.Ribbon.FindPanel(Params, false);
                if (ribbonPanel3 != null)
                {
                    ribbonPanel3.AnimationMode = Autodesk.Internal.Windows.RibbonPanelAnimationMode.Custom;
                    ribbonPanel3.HighlightPanelTitleBar = true;
                    ribbonPanel3.HighlightWhenCollapsed = true;
                    // The green background marks this state. The two title-bar branches below use
                    // the same colour.
                    ribbonPanel3.CustomPanelBackground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(0, 160, 0));
                    if (colortheme1 == 0)
                    {
                        ribbonPanel3.CustomPanelTitleBarBackground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(0, 160, 0));
                    }
                    else
                    {
                        ribbonPanel3.CustomPanelTitleBarBackground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(0, 160, 0));
                    }


                    if (ribbonPanel3 != null)
                    {
                        ribbonPanel3.IsVisible = true;
                    }
                }
            }
            catch
            {
            }
        }



        /// <summary>
        /// Hides the first and third panel groups and shows the second in grey, so exactly one
        /// group is visible after any of the three commands.
        /// </summary>
        [CommandMethod("AGKUPDATEPND")]
        public static void UpdatePendente()
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;
            try
            {
                string lang1 = doc.GetLispSymbol("#AGKMENULANG_").ToString().ToUpper();
                string Params = "----";
                switch (lang1)
                {
                    case "ES":
                        Params = "RBNU_242_C43F4";
                        break;
                    case "EN-US":
                        Params = "RBNU_242_7084F";
                        break;
                    case "PT-BR":
                        Params = "RBNU_242_9BCAF";
                        break;
                }

                Autodesk.Windows.RibbonPanel ribbonPanel1 = Autodesk.Windows.ComponentManager.Ribbon.FindPanel(Params, false);
                if (ribbonPanel1 != null)
                {
                    // Hides the first group.
                    ribbonPanel1.IsVisible = false;
                }
            }
            catch
            {
            }

            try
            {
                string lang2 = doc.GetLispSymbol("#AGKMENULANG_").ToString().ToUpper();
                string Params = "----";
                switch (lang2)
                {
                    case "ES":
                        Params = "RBNU_242_97BB9";
                        break;
                    case "EN-US":
                        Params = "RBNU_242_7BF17";
                        break;
                    case "PT-BR":
                        Params = "RBNU_242_AD399";
                        break;
                }



                Autodesk.Windows.RibbonPanel ribbonPanel2 = Autodesk.Windows.ComponentManager.Ribbon.FindPanel(Params, false);
                if (ribbonPanel2 != null)
                {
                    // Hides the third group, the one AGKUPDATEOFF shows.
                    ribbonPanel2.IsVisible = false;
                }
            }
            catch
            {
            }


            try
            {
                string lang3 = doc.GetLispSymbol("#AGKMENULANG_").ToString().ToUpper();
                string Params = "----";
                switch (lang3)
                {
                    case "ES":
                        Params = "RBNU_242_3D308";
                        break;
                    case "EN-US":
                        Params = "RBNU_242_3418E";
                        break;
                    case "PT-BR":
                        Params = "RBNU_242_E2789";
                        break;
                }

                int colortheme1 = Convert.ToInt32(Autodesk.AutoCAD.ApplicationServices.Core.Application.GetSystemVariable("COLORTHEME"));

                Autodesk.Windows.RibbonPanel ribbonPanel3 = Autodesk.Windows.ComponentManager.Ribbon.FindPanel(Params, false);
                if (ribbonPanel3 != null)
                {
                    ribbonPanel3.AnimationMode = Autodesk.Internal.Windows.RibbonPanelAnimationMode.Custom;
                    ribbonPanel3.HighlightPanelTitleBar = true;
                    ribbonPanel3.HighlightWhenCollapsed = true;
                    // The grey fill marks this state.
                    ribbonPanel3.CustomPanelBackground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(200, 200, 200));
                    if (colortheme1 == 0)
                    {
                        ribbonPanel3.CustomPanelTitleBarBackground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(200, 200, 200));
                    }
                    else
                    {
                        ribbonPanel3.CustomPanelTitleBarBackground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(200, 200, 200));
                    }


                    if (ribbonPanel3 != null)
                    {
                        ribbonPanel3.IsVisible = true;
                    }
                }
            }
            catch
            {
            }

        }

        /// <summary>
        /// A command wrapper that only runs the archive extraction below.
        /// </summary>
        [CommandMethod("K6492")]
        public static void car_unzip()
        {
            // Extraction and the queued LISP import both happen in this call.
            EXTRACT_CAR_ZIP();
        }
        /// <summary>
        /// Unpacks each inner .zip of the chosen archive into the data folder, and lists the .shp
        /// files it finds in ltransfer.txt for the ishpcar LISP routine.
        /// </summary>
        public static void EXTRACT_CAR_ZIP()
        {

            // Deletes every file in the data folder, including ltransfer.txt. The list opened in
            // append mode below therefore starts empty on each run.
            foreach (string s in Directory.GetFiles("c:\\teltano\\AgroCAD\\data"))
            {
                File.Delete(s);
            }
            using (OpenFileDialog Dialog = new OpenFileDialog())
            {
                Dialog.InitialDirectory = "C:\\";
                Dialog.Filter = "Arquivo do CAR (*.zip)|*.zip";
                Dialog.Title = "Selecione o ar";
                // Multiselect is on, but only Dialog.FileName, the first chosen file, is opened
                // below.
                Dialog.Multiselect = true;
                if (Dialog.ShowDialog() == DialogResult.OK)
                {
                    // Opens in append mode, which creates the file because the folder was cleared
                    // above.
                    StreamWriter wr = new StreamWriter(System.IO.Path.Combine("c:\\teltano\\agrocad\\data\\", "ltransfer.txt"), true);
                    using (ZipArchive car = ZipFile.Open(Dialog.FileName, ZipArchiveMode.Read))
                    {
                        foreach (ZipArchiveEntry entry in car.Entries)
                        {
                            // Only inner archives are handled. Loose files in the outer archive
                            // are ignored.
                            if (Path.GetExtension(entry.Name).ToUpper() == ".ZIP")
                            {
                                // Each inner archive is written to the same temp.zip, overwriting
                                // the previous one, and opened from there.
                                entry.ExtractToFile("c:\\teltano\\AgroCAD\\data\\temp.zip", true);
                                using (ZipArchive car1 = ZipFile.Open("c:\\teltano\\AgroCAD\\data\\temp.zip", ZipArchiveMode.Read))
                                {
                                    // This full folder path is the prefix that every target path
                                    // must start with; it is taken from a file path, so it is
                                    // written with the separators GetFullPath gives the targets.
                                    string pastaDados = Path.GetDirectoryName(Path.GetFullPath("c:\\teltano\\AgroCAD\\data\\temp.zip")) + Path.DirectorySeparatorChar;
                                    foreach (ZipArchiveEntry entry1 in car1.Entries)
                                    {
                                        // Uses entry1.Name, the bare file name, so the inner
                                        // folder structure is flattened into the data folder.
                                        // Same-named files overwrite each other.
                                        string destino = Path.GetFullPath(Path.Combine(pastaDados, entry1.Name));
                                        // Skips any entry whose resolved path would land outside
                                        // the data folder.
                                        if (!destino.StartsWith(pastaDados, StringComparison.OrdinalIgnoreCase))
                                        {
                                            continue;
                                        }
                                        // Extracts with overwrite on, so a later inner archive
                                        // replaces files from an earlier one.
                                        entry1.ExtractToFile(destino, true);
                                        // Only shapefile main files are listed. Their side files
                                        // are extracted next to them but not listed.
                                        if (Path.GetExtension(entry1.Name).ToUpper() == ".SHP")
                                        {

                                            wr.WriteLine("c:\\teltano\\AgroCAD\\data\\" + entry1.Name);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // Closes the list before the LISP routine reads it. Closing also flushes the
                    // buffered lines.
                    wr.Close();
                }
            }
            // Queues the LISP call to run after this command ends. The trailing space acts as
            // Enter.
            Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.SendStringToExecute("(ishpcar) ", false, true, false);
        }


        //PARALELISMO
        [CommandMethod("k9125")]
        public static void pl2spl()
        {
            // Replaces each selected lightweight polyline with a spline fitted through its
            // vertices, then erases the polyline.
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Editor ed = doc.Editor;
            Database db = doc.Database;
            // Filters the selection by DXF start code (0) so only LWPOLYLINE entities can be
            // picked.
            TypedValue[] acTypValAr = new TypedValue[1];
            acTypValAr.SetValue(new TypedValue((int)DxfCode.Start, "LWPOLYLINE"), 0);
            SelectionFilter acSelFtr = new SelectionFilter(acTypValAr);
            // Stores the result in the shared static field, not in a local variable.
            acSSPrompt = ed.GetSelection(acSelFtr);
            if (acSSPrompt.Status == PromptStatus.OK)
            {

                SelectionSet ss = acSSPrompt.Value;
                // This outer transaction holds the erases, and CriaSplineLayer's transactions are
                // nested inside it.
                Transaction tr = db.TransactionManager.StartTransaction();

                using (tr)
                {

                    try
                    {

                        for (int i = 0; i < ss.Count; i++)
                        {
                            // Gets the id array for the selection again and takes element i.
                            ObjectId id = ss.GetObjectIds()[i];
                            Polyline pl;
                            // Opens the polyline for write, which the Erase below requires.
                            pl = tr.GetObject(id, OpenMode.ForWrite) as Polyline;
                            Point3dCollection ptColl = new Point3dCollection();

                            if (pl != null)
                            {
                                // Collects vertex positions only, so bulge arcs between vertices
                                // are not carried over to the spline.
                                for (int n = 0; n < pl.NumberOfVertices; n++)
                                {
                                    ptColl.Add(pl.GetPoint3dAt(n));
                                }
                                // The spline is created and committed in a nested transaction. It
                                // still rolls back if this outer transaction is aborted.
                                CriaSplineLayer(ptColl, pl.Layer);
                            }

                            // Erases the source polyline once its spline has been added.
                            pl.Erase();
                        }


                        // Committing makes both the new splines and the erases permanent.
                        tr.Commit();

                    }

                    catch (Autodesk.AutoCAD.Runtime.Exception ex)
                    {
                        MessageBox.Show(ex.Message.ToString());
                        // Aborting undoes the erases and every nested spline commit.
                        tr.Abort();
                    }



                }

            }
            // Resets the cursor, though this command never sets a wait cursor.
            Cursor.Current = Cursors.Default;

        }
    /// <summary>
    /// Adds one spline to model space in its own transaction. The points are used as fit points,
    /// and the first and last segments give the end tangents. It needs at least two points.
    /// </summary>
    public static void CriaSplineLayer(Point3dCollection ptColl, string LAYER)
    {
        Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
        Database db = doc.Database;
        // Uses the active document's database, so the caller must be working in that same drawing.
        using (Transaction tr = db.TransactionManager.StartTransaction())
        {
            BlockTable bt;
            bt = tr.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;

            BlockTableRecord btr;
            // Model space is opened for write so the spline can be appended.
            btr = tr.GetObject(bt[BlockTableRecord.ModelSpace],
                                  OpenMode.ForWrite) as BlockTableRecord;

            // The start tangent is the first segment with Z dropped. Example: points (0,0),
            // (10,0), (10,5) give (10,0,0).
            Vector3d startvec = new Point3d(
                   ptColl[1].X - ptColl[0].X,
                   ptColl[1].Y - ptColl[0].Y,
                   0).GetAsVector();

            // The end tangent is the last segment. For the same points it is (0,5,0), and with two
            // points both tangents are equal.
            Vector3d endVec = new Point3d(
                ptColl[ptColl.Count - 1].X - ptColl[ptColl.Count - 2].X,
                ptColl[ptColl.Count - 1].Y - ptColl[ptColl.Count - 2].Y,
                0).GetAsVector();
            // Order 4 builds a cubic spline. Fit tolerance 0 makes the curve pass through every
            // point.
            Spline sp = new Spline(ptColl, startvec, endVec, 4, 0);
            // The defaults (current layer among them) come first, so the layer set after them stays.
            sp.SetDatabaseDefaults();
            sp.Layer = LAYER;

            btr.AppendEntity(sp);
            // Registers the new entity with the transaction so it is committed or rolled back
            // along with it.
            tr.AddNewlyCreatedDBObject(sp, true);
            // Commits into the caller's outer transaction when one is open.
            tr.Commit();
        }
    }
}



}
