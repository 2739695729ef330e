using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Runtime;

using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Internal;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.Windows;
using Autodesk.AutoCAD.Windows.Data;

using System.ComponentModel;



namespace MELROVAN
{
    public partial class Form1 : System.Windows.Forms.Form
    {
        /// <summary>
        /// Static, so one collection is shared by every Form1 instance and by the nested monitor
        /// class.
        /// </summary>
        public static ObjectIdCollection ENXU = new ObjectIdCollection();

        /// <summary>
        /// Builds a hover tooltip from the AGKEXPORT extended data of the curve under the cursor.
        /// </summary>
        public class PointMonitorTooltips
        {
            [CommandMethod("SMONITOR")]
            public static void StartMonitor()
            {
                Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
                Editor ed = doc.Editor;
                ed.PointMonitor += new PointMonitorEventHandler(ed_PointMonitor);
            }
            [CommandMethod("XMONITOR")]
            public static void StopMonitor()
            {
                Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
                Editor ed = doc.Editor;
                ed.PointMonitor -= new PointMonitorEventHandler(ed_PointMonitor);
            }
            /// <summary>
            /// Runs on every cursor move, so it only reads and opens a transaction only when the
            /// pickbox window finds something.
            /// </summary>
            private static void ed_PointMonitor(object sender, PointMonitorEventArgs e)
            {
                Editor ed = (Editor)sender;
                Document doc = ed.Document;
                if (!e.Context.PointComputed) return; // No point, no service                            
                try
                {
                    //Obter o tamanho do usuário do PICKBOX dynamicmente, assim a caixa tem o mesmo tamanho e é adaptável para o uso em pan e zoom
                    short pbsize = (short)Autodesk.AutoCAD.ApplicationServices.Core.Application.GetSystemVariable("PICKBOX");
                    Point2d pixelsz = e.Context.DrawContext.Viewport.GetNumPixelsInUnitSquare(e.Context.ComputedPoint);
                    // Converts the pickbox from pixels to drawing units so the window keeps the
                    // same screen size at any zoom; PICKBOX 3 at 12 pixels per unit gives 0.25
                    // units each side.
                    double sz = pbsize / pixelsz.X;
                    Vector3d vsz = new Vector3d(sz, sz, 0);
                    //Criar uma janela de seleção do tamanho do PICKBOX em torno do ponto computado
                    Autodesk.AutoCAD.EditorInput.PromptSelectionResult psr = ed.SelectCrossingWindow(e.Context.ComputedPoint - vsz, e.Context.ComputedPoint + vsz);
                    //Ao completar a seleção e descobrir que há entidades selecionadas, inicia a transação
                    if (psr.Status == PromptStatus.OK && (psr.Value.Count > 0))
                    {
                        string AgkLayerName = "";
                        String[] LXData = { };
                        Transaction tr = doc.TransactionManager.StartTransaction();
                        using (tr)
                        {
                            //Pegar o objeto inicial da lista de objetos selecionados
                            ObjectId id = ((ObjectId[])(psr.Value.GetObjectIds()))[0];
                            DBObject obj = tr.GetObject(id, OpenMode.ForRead);
                            // Non-curve entities leave the text empty, so no tooltip is added.
                            if ((obj != null) && ((obj as Curve) != null))
                            {
                                ResultBuffer resBuf = obj.GetXDataForApplication("AGKEXPORT");
                                if (resBuf != null)
                                {
                                    // Creating and configuring the ResultBufferEnumerator.
                                    ResultBufferEnumerator enumerate = resBuf.GetEnumerator();
                                    char delimiter = Convert.ToChar("#");
                                    // Each pass overwrites LXData, so only the last value in the
                                    // buffer is split and shown.
                                    while (enumerate.MoveNext())
                                    {
                                        LXData = enumerate.Current.Value.ToString().Split(delimiter);
                                    }
                                    // Field 4 holds the category code and fields 0 to 3 the shown
                                    // values; with fewer than five fields this throws, the empty
                                    // catch swallows it and no tooltip appears.
                                    switch (LXData[4])
                                    {
                                        case "BEX":
                                            AgkLayerName += AGK_Translation_Loader.I18n.TXT("@f1_string23");
                                            break;
                                        case "ADA":
                                            AgkLayerName += AGK_Translation_Loader.I18n.TXT("@f1_string24");
                                            break;
                                        case "LAB":
                                            AgkLayerName += AGK_Translation_Loader.I18n.TXT("@f1_string25");
                                            break;
                                        case "CAB":
                                            AgkLayerName += AGK_Translation_Loader.I18n.TXT("@f1_string26");
                                            break;
                                        case "BIN":
                                            AgkLayerName += AGK_Translation_Loader.I18n.TXT("@f1_string27");
                                            break;
                                        case "HBE":
                                            AgkLayerName += AGK_Translation_Loader.I18n.TXT("@f1_string28");
                                            break;
                                        case "HBI":
                                            AgkLayerName += AGK_Translation_Loader.I18n.TXT("@f1_string29");
                                            break;
                                        case "MEI":
                                            AgkLayerName += AGK_Translation_Loader.I18n.TXT("@f1_string30");
                                            break;
                                        // Any unlisted or differently cased code gets the generic
                                        // label instead of failing.
                                        default:
                                            AgkLayerName += AGK_Translation_Loader.I18n.TXT("@f1_string31");
                                            break;
                                    }
                                    AgkLayerName += AGK_Translation_Loader.I18n.TXT("@f1_string32") + LXData[0] + "\n";
                                    AgkLayerName += AGK_Translation_Loader.I18n.TXT("@f1_string33") + LXData[1] + "\n";
                                    AgkLayerName += AGK_Translation_Loader.I18n.TXT("@f1_string34") + LXData[2] + "\n";
                                    AgkLayerName += AGK_Translation_Loader.I18n.TXT("@f1_string35") + LXData[3] + "\n";
                                }
                                else
                                {
                                    // A curve without AGKEXPORT data still gets a fixed message,
                                    // so the tooltip shows that the data is missing.
                                    AgkLayerName = AGK_Translation_Loader.I18n.TXT("@f1_string36");
                                }
                            }
                            // Nothing was modified; the commit only closes the transaction.
                            tr.Commit();
                        }
                        // Empty only when the object was not a curve.
                        if (AgkLayerName != "")
                        {
                            e.AppendToolTipText(AgkLayerName);
                        }
                    }
                }
                catch
                {
                }

            }
        }

        private static List<string> _layerNames = null;




    }
}
