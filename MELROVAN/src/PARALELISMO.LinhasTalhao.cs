/*
 * Counts the row lines falling in each plot and totals their length, then passes the per-plot
 * totals to Tabela_Areas_Linhas. The user selects plot outlines and then row lines. Each outline
 * is named by the first attribute of an AREA_DE_TALHAO block lying inside it, or by its own handle
 * when none is found. A first transaction shrinks every AREA_DE_TALHAO attribute height by a
 * factor of 1000 and commits before the outlines are searched with crossing selections. A second
 * transaction then measures the lines, restores the heights, sets the blocks' scale and draws the
 * table, all committed together.
 */
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Npgsql;
using DotSpatial.Topology;
using MELROVAN;

namespace MELROVAN
{
    public partial class PARALELISMO : Form
    {
        [Autodesk.AutoCAD.Runtime.CommandMethod("k5034r14r6")]
        public static void somar_larguras()
        {
            
            Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Autodesk.AutoCAD.EditorInput.Editor ed = doc.Editor;
            Autodesk.AutoCAD.DatabaseServices.Database db = doc.Database;

            Autodesk.AutoCAD.DatabaseServices.TypedValue[] valBlocks1 = { new Autodesk.AutoCAD.DatabaseServices.TypedValue((int)Autodesk.AutoCAD.DatabaseServices.DxfCode.Start, "LWPOLYLINE") };

            Autodesk.AutoCAD.EditorInput.SelectionFilter filterBlock1 = new Autodesk.AutoCAD.EditorInput.SelectionFilter(valBlocks1);

            Autodesk.AutoCAD.EditorInput.PromptSelectionResult PSR = ed.GetSelection(filterBlock1);

            if (PSR.Status == Autodesk.AutoCAD.EditorInput.PromptStatus.OK)
            {
                SelectionSet SSET = PSR.Value;

                PromptSelectionResult PSR1 = ed.GetSelection(filterBlock1);

                if (PSR1.Status == Autodesk.AutoCAD.EditorInput.PromptStatus.OK)
                {
                    SelectionSet SSET1 = PSR1.Value;

                    List<Polygon> POLYGONS = new List<Polygon>();

                    List<string> TALHOES = new List<string>();

                    Transaction Tran1 = db.TransactionManager.StartTransaction(); //Creates a transaction

                    using (Tran1)
                    {
                        try
                        {
                            // Every AREA_DE_TALHAO reference in the drawing is selected, not only
                            // those near the chosen plots.
                            TypedValue[] valBlocks11 = { new TypedValue((int)Autodesk.AutoCAD.DatabaseServices.DxfCode.BlockName, "AREA_DE_TALHAO") };
                            SelectionFilter filterBlock11 = new SelectionFilter(valBlocks11);
                            PromptSelectionResult PSR11 = ed.SelectAll(filterBlock11);

                            if (PSR11.Status == PromptStatus.OK)
                            {
                                foreach (ObjectId id in PSR11.Value.GetObjectIds())
                                {
                                    AttributeCollection atColl = ((BlockReference)Tran1.GetObject(id, OpenMode.ForWrite)).AttributeCollection;

                                    if (atColl.Count > 0)
                                    {
                                        foreach (ObjectId id1 in atColl)
                                        {
                                            var at_ref = Tran1.GetObject(id1, OpenMode.ForWrite) as AttributeReference;
                                            // Multiplying by 0.001 here and by 1000 in the second
                                            // transaction returns each attribute to its height. If
                                            // the second transaction aborts, the reduced heights
                                            // stay committed.
                                            at_ref.Height = at_ref.Height * 0.001;
                                        }
                                    }
                                }
                            }

                            Tran1.Commit();
                        }
                        catch
                        {
                            // This catch takes any exception and aborts only this step; the
                            // command still goes on to measure lines.
                            Tran1.Abort();
                        }
                    }

                    Transaction TR = db.TransactionManager.StartTransaction(); //Creates a transaction

                    using (TR)
                    {
                        try
                        {

                            // PEGA TALHÕES:
                            TypedValue[] valBlocks11 = { new TypedValue((int)Autodesk.AutoCAD.DatabaseServices.DxfCode.BlockName, "AREA_DE_TALHAO") };
                            // The same block filter is used for the per-plot crossing searches and
                            // for the final SelectAll.
                            SelectionFilter filterBlock11 = new SelectionFilter(valBlocks11);

                            for (int i = 0; i < SSET.Count; i++)
                            {
                                ObjectId ID = SSET.GetObjectIds()[i];
                                Polyline poly = TR.GetObject(ID, OpenMode.ForRead) as Polyline;
                                List<Coordinate> VERTICES = new List<Coordinate>();
                                Point3dCollection PC2 = new Point3dCollection();

                                if (poly != null)
                                {
                                    string Linha = ((Entity)poly).Layer;

                                    for (int j = 0; j < poly.NumberOfVertices; j++)
                                    {
                                        VERTICES.Add(new Coordinate(poly.GetPoint2dAt(j).X, poly.GetPoint2dAt(j).Y));
                                        // Contains skips repeats, so PC2 holds each outline vertex
                                        // once and serves as the boundary of the crossing
                                        // selection.
                                        if (!PC2.Contains(new Point3d(poly.GetPoint2dAt(j).X, poly.GetPoint2dAt(j).Y, 0)))
                                        {
                                            PC2.Add(new Point3d(poly.GetPoint2dAt(j).X, poly.GetPoint2dAt(j).Y, 0));
                                        }
                                    }

                                    // The first vertex closes the DotSpatial ring, while the
                                    // Contains test keeps that duplicate out of PC2.
                                    VERTICES.Add(VERTICES[0]);
                                    if (!PC2.Contains(new Point3d(poly.GetPoint2dAt(0).X, poly.GetPoint2dAt(0).Y, 0)))
                                    {
                                        PC2.Add(new Point3d(poly.GetPoint2dAt(0).X, poly.GetPoint2dAt(0).Y, 0));
                                    }

                                    LinearRing anel = new LinearRing(VERTICES.ToArray());
                                    POLYGONS.Add(new Polygon(anel));

                                    // The handle is the fallback name for a plot with no labelled
                                    // block inside it.
                                    string COD_TAL = poly.Handle.ToString();
                                    PromptSelectionResult PSR3 = ed.SelectCrossingPolygon(PC2, filterBlock11);

                                    if (PSR3.Status == PromptStatus.OK)
                                    {
                                        // If several blocks cross the outline, each overwrites
                                        // COD_TAL, so the last one found names the plot.
                                        foreach (ObjectId id in PSR3.Value.GetObjectIds())
                                        {

                                            BlockReference block = (BlockReference)TR.GetObject(id, OpenMode.ForRead);
                                            ((BlockTableRecord)TR.GetObject(block.BlockTableRecord, OpenMode.ForRead)).Dispose();
                                            AttributeCollection atColl = block.AttributeCollection;

                                            if (atColl.Count > 0)
                                            {
                                                // Only the first attribute of the block is read as
                                                // the plot code.
                                                ObjectId key1 = atColl[0];
                                                var at_ref1 = TR.GetObject(key1, OpenMode.ForRead) as AttributeReference;
                                                COD_TAL = at_ref1.TextString;

                                            }
                                        }
                                    }

                                    // TALHOES is filled in step with POLYGONS, because both are
                                    // added only for non-null polylines, so index k of one names
                                    // index k of the other.
                                    TALHOES.Add(COD_TAL);

                                }
                            }

                            // LISTA_DE_LISTA holds the plot codes in the same order as the
                            // TAB_SOMA entries in TSM, so IndexOf a code finds its totals.
                            List<string> LISTA_DE_LISTA = new List<string>();
                            List<TAB_SOMA> TSM = new List<TAB_SOMA>();

                            double LARGURA_GEO = Convert.ToDouble(doc.GetLispSymbol("LRG"));

                            for (int i = 0; i < SSET1.Count; i++)
                            {
                                ObjectId ID = SSET1.GetObjectIds()[i];
                                Polyline poly = TR.GetObject(ID, OpenMode.ForWrite) as Polyline;
                                List<Coordinate> VERTICES = new List<Coordinate>();

                                if (poly != null)
                                {
                                    string Linha = ((Entity)poly).Layer;

                                    for (int j = 0; j < poly.NumberOfVertices; j++)
                                    {
                                        VERTICES.Add(new Coordinate(poly.GetPoint2dAt(j).X, poly.GetPoint2dAt(j).Y));
                                    }


                                    // The first vertex is not appended here, so a closed row line
                                    // is measured without its closing segment.
                                    LineString LINE = new LineString(VERTICES.ToArray());

                                    // aux tracks the position in POLYGONS, so TALHOES[aux] gives
                                    // the code of the plot being tested.
                                    int aux = 0;
                                    foreach (var TALHAO in POLYGONS)
                                    {
                                        // The 0.01 buffer widens each plot slightly, so lines
                                        // lying on its boundary or ending at it still count.
                                        if (TALHAO.Buffer(0.01).Intersects(LINE) || TALHAO.Buffer(0.01).Touches(LINE) || TALHAO.Buffer(0.01).Crosses(LINE))
                                        {
                                            var intersectGeom = TALHAO.Buffer(0.01).Intersection(LINE);

                                            if (intersectGeom != null)
                                            {
                                                string COD_TALHAO = TALHOES[aux];
                                                // Every part counts, so a line that leaves and re-enters the plot is measured whole.
                                                double CMP_Intersec = intersectGeom.Length;

                                                if (LISTA_DE_LISTA.Contains(COD_TALHAO))
                                                {
                                                    int indice = LISTA_DE_LISTA.IndexOf(COD_TALHAO);

                                                    // Example: two lines of 80 and 75 in plot T1 give
                                                    // QTD 2 and CMP 155.
                                                    TSM[indice].QTD = TSM[indice].QTD + 1;
                                                    TSM[indice].CMP = TSM[indice].CMP + CMP_Intersec;

                                                }
                                                else
                                                {
                                                    LISTA_DE_LISTA.Add(COD_TALHAO);
                                                    TAB_SOMA Ts = new TAB_SOMA();
                                                    Ts.COD = COD_TALHAO;
                                                    Ts.QTD = 1;
                                                    Ts.CMP = CMP_Intersec;
                                                    TSM.Add(Ts);

                                                }
                                            }
                                        }
                                        aux += 1;
                                    }
                                }

                            }

                            // All AREA_DE_TALHAO references are reopened to undo the earlier
                            // height reduction.
                            PromptSelectionResult PSR2 = ed.SelectAll(filterBlock11);

                            if (PSR2.Status == PromptStatus.OK)
                            {
                                foreach (ObjectId id in PSR2.Value.GetObjectIds())
                                {
                                    BlockReference block = (BlockReference)TR.GetObject(id, OpenMode.ForWrite);
                                    BlockTableRecord BTR = (BlockTableRecord)TR.GetObject(block.BlockTableRecord, OpenMode.ForWrite);

                                    double Scalex = block.ScaleFactors.X;
                                    double Scaley = block.ScaleFactors.Y;
                                    double Scalez = block.ScaleFactors.Z;

                                    // Every block gets scale 2, 2, 1 whatever its previous scale
                                    // was.
                                    Scale3d NewScale = new Scale3d(2, 2, 1);
                                    block.ScaleFactors = NewScale;

                                    AttributeCollection atColl = block.AttributeCollection;

                                    if (atColl.Count > 0)
                                    {
                                        foreach (ObjectId id1 in atColl)
                                        {
                                            var at_ref = TR.GetObject(id1, OpenMode.ForWrite) as AttributeReference;
                                            at_ref.Height = at_ref.Height * 1000;
                                        }
                                    }


                                }
                            }

                            // The table is drawn only when at least one line met a plot.
                            if (TSM.Count > 0)
                            {
                                // Sort uses the current culture's string order, and the table
                                // follows that order of codes. Plots with no lines have no TSM
                                // entry, so they are left out.
                                TALHOES.Sort();
                                List<TAB_SOMA> LISTAORDENADA = new List<TAB_SOMA>();
                                foreach(string talhao in TALHOES)
                                {
                                    foreach(TAB_SOMA tab in TSM)
                                    {
                                        // Codes are matched case-insensitively by upper-casing
                                        // both. A code that names several plots, or differs only
                                        // by case, still adds each entry once.
                                        if(tab.COD.ToUpper() == talhao.ToUpper() && !LISTAORDENADA.Contains(tab))
                                        {
                                            LISTAORDENADA.Add(tab);
                                        }
                                    }
                                }
                                TSM = LISTAORDENADA;
                                // The table is built inside this transaction, before the commit.
                                Tabela_Areas_Linhas(TSM, LARGURA_GEO);
                            }

                            TR.Commit();
                        }
                        catch (Autodesk.AutoCAD.Runtime.Exception ex)
                        {
                            // Only AutoCAD exceptions are caught here. On one, the message is
                            // shown, and the height restore, scale changes and table are all
                            // rolled back.
                            MessageBox.Show(ex.Message.ToString());
                            TR.Abort();
                        }
                    }

                }
            }
            // The cursor is reset on every exit path, including cancelled selections.
            Cursor.Current = Cursors.Default;
        }
    }
}
