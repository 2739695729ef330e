/*
 * Cuts row lines at plot boundaries: the user first selects the plot outlines and then the lines,
 * both filtered to lightweight polylines. Outlines become DotSpatial polygons and each line
 * becomes a LineString. Every polygon a line meets yields new polylines on the line's layer for
 * the pieces inside it, and then the original line is erased. Lines that meet no plot are left
 * untouched. All reads, new pieces and erasures happen in one transaction, which is aborted with a
 * message on an AutoCAD exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Npgsql;
using DotSpatial.Topology;
using MELROVAN;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using System.Xml.Linq;
using Autodesk.AutoCAD.Internal;

namespace MELROVAN
{
    public partial class PARALELISMO : Form
    {
        [Autodesk.AutoCAD.Runtime.CommandMethod("k791311n")]
        public static void cortar_linhas_internas()
        {
            
            Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Autodesk.AutoCAD.EditorInput.Editor ed = doc.Editor;
            Autodesk.AutoCAD.DatabaseServices.Database db = doc.Database;

            Autodesk.AutoCAD.DatabaseServices.TypedValue[] valBlocks1 = { new Autodesk.AutoCAD.DatabaseServices.TypedValue((int)Autodesk.AutoCAD.DatabaseServices.DxfCode.Start, "LWPOLYLINE") };
            
            Autodesk.AutoCAD.EditorInput.SelectionFilter filterBlock1 = new Autodesk.AutoCAD.EditorInput.SelectionFilter(valBlocks1);

            Autodesk.AutoCAD.EditorInput.PromptSelectionResult PSR = ed.GetSelection(filterBlock1);

            // Cancelling either selection ends the command without changes.
            if (PSR.Status == Autodesk.AutoCAD.EditorInput.PromptStatus.OK)
            {
                SelectionSet SSET = PSR.Value;

                PromptSelectionResult PSR1 = ed.GetSelection(filterBlock1);

                if (PSR1.Status == Autodesk.AutoCAD.EditorInput.PromptStatus.OK)
                {
                    SelectionSet SSET1 = PSR1.Value;

                    List<Polygon> POLYGONS = new List<Polygon>();
                    List<LineString> LINES = new List<LineString>();

                    Transaction TR = db.TransactionManager.StartTransaction();
                    using (TR)
                    {
                        try
                        {
                            
                            for (int i = 0; i < SSET.Count; i++)
                            {
                                ObjectId ID = SSET.GetObjectIds()[i];
                                Polyline poly = TR.GetObject(ID, OpenMode.ForRead) as Polyline;
                                List<Coordinate> VERTICES = new List<Coordinate>();

                                if (poly != null)
                                {
                                    string Linha = ((Entity)poly).Layer;

                                    for (int j = 0; j < poly.NumberOfVertices; j++)
                                    {
                                        // Only vertices are read, so arc segments are taken as
                                        // straight chords.
                                        VERTICES.Add(new Coordinate(poly.GetPoint2dAt(j).X, poly.GetPoint2dAt(j).Y));
                                    }

                                    // A DotSpatial ring must end on its start point, so the first
                                    // vertex is repeated. Outlines are therefore treated as closed
                                    // whether or not the polyline's Closed flag is set.
                                    VERTICES.Add(VERTICES[0]);
                                    LinearRing anel = new LinearRing(VERTICES.ToArray());
                                    POLYGONS.Add(new Polygon(anel));

                                }

                            }

                            for (int i = 0; i < SSET1.Count; i++)
                            {
                                ObjectId ID = SSET1.GetObjectIds()[i];
                                // Lines are opened for write because they may be erased below.
                                Polyline poly = TR.GetObject(ID, OpenMode.ForWrite) as Polyline;
                                List<Coordinate> VERTICES = new List<Coordinate>();

                                if (poly != null)
                                {
                                    string Linha = ((Entity)poly).Layer;

                                    for (int j = 0; j < poly.NumberOfVertices; j++)
                                    {
                                        VERTICES.Add(new Coordinate(poly.GetPoint2dAt(j).X, poly.GetPoint2dAt(j).Y));
                                    }

                                    // A closed line gets its first vertex appended so that its
                                    // closing segment is part of the LineString and can be cut
                                    // too.
                                    if(poly.Closed)
                                    {
                                        VERTICES.Add(VERTICES[0]);
                                    }

                                    LineString LINE = new LineString(VERTICES.ToArray());


                                    foreach (var TALHAO in POLYGONS)
                                    {
                                        if (TALHAO.Intersects(LINE))
                                        {
                                            // Intersection returns the parts of the line that lie
                                            // inside the plot.
                                            var intersectGeom = TALHAO.Intersection(LINE);

                                            if (intersectGeom != null && intersectGeom.Length > 0)
                                            {
                                                // A line that leaves and re-enters a plot gives a
                                                // multi-part intersection, and each part becomes its
                                                // own polyline.
                                                for (int k = 0; k < intersectGeom.NumGeometries; k++)
                                                {
                                                    Point2dCollection PC = new Point2dCollection();

                                                    foreach (var vertice in intersectGeom.GetGeometryN(k).Coordinates)
                                                    {
                                                        PC.Add(new Point2d(vertice.X, vertice.Y));
                                                    }

                                                    // The piece is created on the source line's layer,
                                                    // Linha.
                                                    if (PC.Count > 1)
                                                    {
                                                        CriaPlineLayer(PC, Linha, false, LineWeight.LineWeight000);
                                                    }

                                                }

                                                // A line crossing several plots is reached once per
                                                // plot, so the erase is guarded. Pieces are still
                                                // created for every plot the line crosses.
                                                if (!poly.IsErased)
                                                {
                                                    poly.Erase();
                                                }
                                            }
                                        }
                                    }

                                }

                            }

                            // The commit comes only after every line is processed, so either all
                            // cuts and erasures land or, on an AutoCAD exception, none do.
                            TR.Commit();

                        }
                        catch (Autodesk.AutoCAD.Runtime.Exception ex)
                        {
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
