/*
 * Writes the elevation and slope colour ranges of the drawing's first TIN surface to
 * semicolon-separated text files, and reads such files back after switching the surface style to
 * show the matching analysis. The lag command extracts that surface's border and watershed
 * polylines. It keeps basins larger than 1000 square units whose water drop ends more than 5 units
 * from every border, and merges basins that drain to the same point. Each merged group gets one
 * ACI colour, a filled disk at its low point sized from the summed area, translucent solid hatches
 * over its basins and one line in a text file. Every entry point uses only the first id from
 * GetSurfaceIds and shows a message box when the drawing has no surfaces.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Civil;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using Autodesk.Civil.DatabaseServices.Styles;
using DotSpatial.Data;
using DotSpatial.Topology;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace MELROVAN
{
    public partial class PARALELISMO : Form
    {
        public static void save_slopes(string FILE)
        {
            CivilDocument cDoc = CivilApplication.ActiveDocument;
            if (cDoc.GetSurfaceIds().Count > 0)
            {
                Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
                using (Autodesk.AutoCAD.DatabaseServices.Transaction TR = doc.Database.TransactionManager.StartTransaction())
                {
                    try
                    {
                        ObjectId suf = cDoc.GetSurfaceIds()[0];
                        // The as cast yields null for a surface that is not a TIN surface; the
                        // next line then throws, and the catch shows the message and aborts.
                        TinSurface SUPERF = TR.GetObject(suf, OpenMode.ForRead) as TinSurface;
                        SurfaceAnalysisSlopeData[] SLOPE = SUPERF.Analysis.GetSlopeData();
                        // An empty range array means no slope analysis has been set up, so no file
                        // is created and the user is asked to configure the thematic map first.
                        if (SLOPE.Length > 0)
                        {
                            using (StreamWriter file_out = new StreamWriter(FILE))
                            {
                                for (int i = 0; i < SLOPE.Length; i++)
                                {
                                    // Example: a range from 0 to 2.5 coloured (255,128,0) is
                                    // written as 0.0000;2.5000;255;128;0 under a culture whose
                                    // decimal separator is a point.
                                    string linha = (SLOPE[i].MinimumSlope.ToString("0.0000") + ";" +
                                        SLOPE[i].MaximumSlope.ToString("0.0000") + ";" +
                                        SLOPE[i].Scheme.ColorValue.R.ToString("0") + ";" +
                                        SLOPE[i].Scheme.ColorValue.G.ToString("0") + ";" +
                                        SLOPE[i].Scheme.ColorValue.B.ToString("0"));
                                    file_out.WriteLine(linha);
                                }
                                file_out.Close();
                            }
                        }
                        else
                        {
                            _ = MessageBox.Show("É preciso configurar o mapa temático antes de salvar");
                        }
                        // Nothing was changed, so committing only closes the read-only
                        // transaction.
                        TR.Commit();
                    }
                    catch (System.Exception ex)
                    {
                        _ = MessageBox.Show(ex.Message);
                        TR.Abort();
                    }
                }
            }
            else { System.Windows.Forms.MessageBox.Show("Não há superfícies neste projeto"); }
        }
        /// <summary>
        /// Uses the same five-field layout as save_slopes, but for elevation ranges.
        /// restore_elevations reads the file back through its non-.TXT branch.
        /// </summary>
        public static void save_elevations(string FILE)
        {
            CivilDocument cDoc = CivilApplication.ActiveDocument;
            if (cDoc.GetSurfaceIds().Count > 0)
            {
                Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
                using (Autodesk.AutoCAD.DatabaseServices.Transaction TR = doc.Database.TransactionManager.StartTransaction())
                {
                    try
                    {
                        ObjectId suf = cDoc.GetSurfaceIds()[0];
                        TinSurface SUPERF = TR.GetObject(suf, OpenMode.ForRead) as TinSurface;
                        // An empty array means the elevation analysis was never configured, and no
                        // file is written.
                        SurfaceAnalysisElevationData[] ELEV = SUPERF.Analysis.GetElevationData();
                        if (ELEV.Length > 0)
                        {
                            using (StreamWriter file_out = new StreamWriter(FILE))
                            {
                                for (int i = 0; i < ELEV.Length; i++)
                                {
                                    string linha = (ELEV[i].MinimumElevation.ToString("0.0000") + ";" +
                                        ELEV[i].MaximumElevation.ToString("0.0000")
                                        + ";" + ELEV[i].Scheme.ColorValue.R.ToString("0") + ";" +
                                        ELEV[i].Scheme.ColorValue.G.ToString("0") + ";" +
                                        ELEV[i].Scheme.ColorValue.B.ToString("0"));
                                    file_out.WriteLine(linha);
                                }
                                file_out.Close();
                            }
                        }
                        else
                        {
                            _ = MessageBox.Show("É preciso configurar o mapa temático antes de salvar");
                        }
                        TR.Commit();
                    }
                    catch (System.Exception ex) { _ = MessageBox.Show(ex.Message); TR.Abort(); }
                }
            }
            else
            {
                _ = System.Windows.Forms.MessageBox.Show("Não há superfícies neste projeto");
            }
        }
        /// <summary>
        /// Shows elevations in the style of the first surface, then replaces that surface's
        /// elevation ranges with the ones read from FILE. A file whose extension is .TXT, in any
        /// letter case, is read as a comma-separated table with its first two lines skipped. Any
        /// other file is read in the min;max;R;G;B layout that save_elevations writes. Any failure,
        /// such as a missing file or a bad number, aborts the whole transaction, so the style
        /// change is undone as well and no message is shown.
        /// </summary>
        public static void restore_elevations(string FILE)
        {
            CivilDocument cDoc = CivilApplication.ActiveDocument;
            Editor ed = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor;
            if (cDoc.GetSurfaceIds().Count > 0)
            {
                Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
                using (Autodesk.AutoCAD.DatabaseServices.Transaction TR = doc.Database.TransactionManager.StartTransaction())
                {
                    try
                    {
                        ObjectId suf = cDoc.GetSurfaceIds()[0];
                        TinSurface SUPERF = TR.GetObject(suf, OpenMode.ForWrite) as TinSurface;
                        // The style is looked up by the surface's style name and edited in place,
                        // so every surface sharing that style also switches which analysis it
                        // shows.
                        ObjectId displayStyleId = cDoc.Styles.SurfaceStyles[SUPERF.StyleName];
                        SurfaceStyle surfaceStyle = (SurfaceStyle)displayStyleId.GetObject(OpenMode.ForWrite);
                        // Only one of the three analysis displays is left visible, so the colours
                        // restored below are the ones that appear on screen.
                        surfaceStyle.GetDisplayStylePlan(SurfaceDisplayStyleType.Elevations).Visible = true;
                        surfaceStyle.GetDisplayStylePlan(SurfaceDisplayStyleType.SlopeArrows).Visible = false;
                        surfaceStyle.GetDisplayStylePlan(SurfaceDisplayStyleType.Slopes).Visible = false;
                        SUPERF.StyleId = displayStyleId;
                        SUPERF.Rebuild();

                        string[] mapa = System.IO.File.ReadAllLines(FILE);
                        if (Path.GetExtension(FILE).ToUpper() == ".TXT")
                        {
                            // A file with fewer than two lines gives a negative array size, which
                            // throws and aborts the restore.
                            SurfaceAnalysisElevationData[] SLOPE = new SurfaceAnalysisElevationData[mapa.Length - 2];
                            // Starting min at -1 marks the first pass through the loop.
                            double min = -1; double max = -1;
                            for (int i = 2; i < mapa.Length; i++)
                            {
                                string[] valores = mapa[i].Split(',');
                                if (min == -1)
                                {
                                    min = double.MinValue;
                                }
                                else
                                {
                                    min = max;
                                }
                                // The last line's first field is never parsed, so the top range
                                // stays open-ended.
                                if (i < mapa.Length - 1)
                                {
                                    max = Convert.ToDouble(valores[0]);
                                }
                                else
                                {
                                    max = double.MaxValue;
                                }
                                byte R = Convert.ToByte(valores[1]);
                                byte G = Convert.ToByte(valores[2]);
                                byte B = Convert.ToByte(valores[3]);
                                Autodesk.AutoCAD.Colors.Color cor = Autodesk.AutoCAD.Colors.Color.FromRgb(R, G, B);
                                SLOPE[i - 2] = new SurfaceAnalysisElevationData(min, max, cor);
                            }
                            SUPERF.Analysis.SetElevationData(SLOPE);
                        }
                        else
                        {
                            // Here there is no header: every line becomes one range with explicit
                            // bounds, and an empty file sets an empty range array.
                            SurfaceAnalysisElevationData[] SLOPE = new SurfaceAnalysisElevationData[mapa.Length];
                            for (int i = 0; i < mapa.Length; i++)
                            {
                                string[] valores = mapa[i].Split(';');
                                double min = Convert.ToDouble(valores[0]);
                                double max = Convert.ToDouble(valores[1]);
                                byte R = Convert.ToByte(valores[2]);
                                byte G = Convert.ToByte(valores[3]);
                                byte B = Convert.ToByte(valores[4]);
                                Autodesk.AutoCAD.Colors.Color cor = Autodesk.AutoCAD.Colors.Color.FromRgb(R, G, B);
                                SLOPE[i] = new SurfaceAnalysisElevationData(min, max, cor);
                            }
                            SUPERF.Analysis.SetElevationData(SLOPE);
                        }
                        TR.Commit();
                        ed.UpdateScreen();
                    }
                    catch
                    {
                        TR.Abort();
                    }
                }
            }
            else { System.Windows.Forms.MessageBox.Show("Não há superfícies neste projeto"); }
        }
        /// <summary>
        /// Works like the non-.TXT branch of restore_elevations, always using the five-field layout
        /// written by save_slopes. Only the Slopes display is left visible, and the surface's slope
        /// ranges are replaced.
        /// </summary>
        public static void restore_slopes(string FILE)
        {
            CivilDocument cDoc = CivilApplication.ActiveDocument;
            Editor ed = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor;
            if (cDoc.GetSurfaceIds().Count > 0)
            {
                Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
                using (Autodesk.AutoCAD.DatabaseServices.Transaction TR = doc.Database.TransactionManager.StartTransaction())
                {
                    try
                    {
                        ObjectId suf = cDoc.GetSurfaceIds()[0];
                        TinSurface SUPERF = TR.GetObject(suf, OpenMode.ForWrite) as TinSurface;
                        ObjectId displayStyleId = cDoc.Styles.SurfaceStyles[SUPERF.StyleName];
                        SurfaceStyle surfaceStyle = (SurfaceStyle)displayStyleId.GetObject(OpenMode.ForWrite);
                        surfaceStyle.GetDisplayStylePlan(SurfaceDisplayStyleType.Elevations).Visible = false;
                        surfaceStyle.GetDisplayStylePlan(SurfaceDisplayStyleType.SlopeArrows).Visible = false;
                        surfaceStyle.GetDisplayStylePlan(SurfaceDisplayStyleType.Slopes).Visible = true;
                        SUPERF.StyleId = displayStyleId;
                        SUPERF.Rebuild();

                        string[] mapa = System.IO.File.ReadAllLines(FILE);
                        // A line with fewer than five fields, such as a trailing blank line,
                        // throws while it is parsed, and the whole restore, style change included,
                        // is aborted.
                        SurfaceAnalysisSlopeData[] SLOPE = new SurfaceAnalysisSlopeData[mapa.Length];
                        for (int i = 0; i < mapa.Length; i++)
                        {
                            string[] valores = mapa[i].Split(';');
                            double min = Convert.ToDouble(valores[0]);
                            double max = Convert.ToDouble(valores[1]);
                            byte R = Convert.ToByte(valores[2]);
                            byte G = Convert.ToByte(valores[3]);
                            byte B = Convert.ToByte(valores[4]);
                            // Convert.ToByte throws for text outside 0 to 255 or with decimals, so
                            // colour fields must be whole numbers in that range.
                            Autodesk.AutoCAD.Colors.Color cor = Autodesk.AutoCAD.Colors.Color.FromRgb(R, G, B);
                            SLOPE[i] = new SurfaceAnalysisSlopeData(min, max, cor);
                        }
                        SUPERF.Analysis.SetSlopeData(SLOPE);
                        TR.Commit();
                        ed.UpdateScreen();
                    }
                    catch
                    {
                        TR.Abort();
                    }
                }
            }
            else
            {
                _ = MessageBox.Show("Não há superfícies neste projeto");
            }
        }
        /// <summary>
        /// Reads the same five-field layout into slope-arrow ranges and leaves only the SlopeArrows
        /// display visible, so a file written by save_slopes also fits here.
        /// </summary>
        public static void restore_slope_arrows(string FILE)
        {
            CivilDocument cDoc = CivilApplication.ActiveDocument;
            Editor ed = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor;
            if (cDoc.GetSurfaceIds().Count > 0)
            {
                Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
                using (Autodesk.AutoCAD.DatabaseServices.Transaction TR = doc.Database.TransactionManager.StartTransaction())
                {
                    try
                    {
                        ObjectId suf = cDoc.GetSurfaceIds()[0];
                        TinSurface SUPERF = TR.GetObject(suf, OpenMode.ForWrite) as TinSurface;
                        ObjectId displayStyleId = cDoc.Styles.SurfaceStyles[SUPERF.StyleName];
                        SurfaceStyle surfaceStyle = (SurfaceStyle)displayStyleId.GetObject(OpenMode.ForWrite);
                        surfaceStyle.GetDisplayStylePlan(SurfaceDisplayStyleType.Elevations).Visible = false;
                        surfaceStyle.GetDisplayStylePlan(SurfaceDisplayStyleType.SlopeArrows).Visible = true;
                        surfaceStyle.GetDisplayStylePlan(SurfaceDisplayStyleType.Slopes).Visible = false;
                        SUPERF.StyleId = displayStyleId;
                        SUPERF.Rebuild();

                        string[] mapa = System.IO.File.ReadAllLines(FILE);
                        SurfaceAnalysisSlopeArrowData[] ARROW = new SurfaceAnalysisSlopeArrowData[mapa.Length];
                        for (int i = 0; i < mapa.Length; i++)
                        {
                            string[] valores = mapa[i].Split(';');
                            double min = Convert.ToDouble(valores[0]);
                            double max = Convert.ToDouble(valores[1]);
                            byte R = Convert.ToByte(valores[2]);
                            byte G = Convert.ToByte(valores[3]);
                            byte B = Convert.ToByte(valores[4]);
                            Autodesk.AutoCAD.Colors.Color cor = Autodesk.AutoCAD.Colors.Color.FromRgb(R, G, B);
                            ARROW[i] = new SurfaceAnalysisSlopeArrowData(min, max, cor);
                        }
                        SUPERF.Analysis.SetSlopeArrowData(ARROW);
                        TR.Commit();
                        ed.UpdateScreen();
                    }
                    catch
                    {
                        TR.Abort();
                    }
                }
            }
            else { System.Windows.Forms.MessageBox.Show("Não há superfícies neste projeto"); }
        }
        /// <summary>
        /// Runs in two phases. The first phase reads the extracted basins inside one transaction
        /// and fills three parallel lists. The second phase merges basins by where their water
        /// ends, draws each group through DesenhaPoca, CriaPolilinha and HachuraTransparente,
        /// writes the area file, and finally queues a LISP call. If the first phase fails, it shows
        /// a message, and drawing goes on with whatever basins were gathered before the failure.
        /// </summary>
        [CommandMethod("lag")]
        public static void acumula_agua()
        {
            CivilDocument cDoc = CivilApplication.ActiveDocument;
            Editor ed = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor;
            if (cDoc.GetSurfaceIds().Count > 0)
            {
                Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
                Database acadDB = doc.Database;
                // The three lists stay aligned: index k holds one kept basin's closed outline, the
                // end point of its water drop and its area.
                List<Point2dCollection> poligonosBacias = new List<Point2dCollection>();
                Point3dCollection origensPoligonos = new Point3dCollection();
                List<double> areasBacias = new List<double>();
                // Reassigned for each basin, so each entry of poligonosBacias is a separate
                // collection.
                Point2dCollection bordaNova = new Point2dCollection();
                using (Autodesk.AutoCAD.DatabaseServices.Transaction tr = acadDB.TransactionManager.StartTransaction())
                {
                    try
                    {
                        ObjectId suf = cDoc.GetSurfaceIds()[0];
                        TinSurface SUPERF = tr.GetObject(suf, OpenMode.ForWrite) as TinSurface;
                        // Both extractions add entities to the drawing and return their ids. The
                        // border outlines are read later to measure how far each drop ends from
                        // the surface edge.
                        ObjectIdCollection borda = SUPERF.ExtractBorder(SurfaceExtractionSettingsType.Plan);
                        ObjectIdCollection bacias = SUPERF.ExtractWatershed(SurfaceExtractionSettingsType.Plan);
                        foreach (ObjectId poly in bacias)
                        {
                            DBObject dbObj = tr.GetObject(poly, OpenMode.ForRead);
                            // Only 3D polylines are handled; extracted objects of any other
                            // runtime type are skipped.
                            if (dbObj.GetType().ToString() == "Autodesk.AutoCAD.DatabaseServices.Polyline3d")
                            {
                                Polyline3d poliBacia = dbObj as Polyline3d;
                                bordaNova = new Point2dCollection();
                                List<Coordinate> points2 = new List<Coordinate>();
                                if (poliBacia != null)
                                {
                                    foreach (ObjectId vert in poliBacia)
                                    {
                                        PolylineVertex3d vertice3d = (PolylineVertex3d)tr.GetObject(vert, OpenMode.ForRead);
                                        bordaNova.Add(new Point2d(vertice3d.Position.X, vertice3d.Position.Y));
                                        points2.Add(new Coordinate(vertice3d.Position.X, vertice3d.Position.Y));
                                    }
                                    // Repeating the first vertex closes the ring, which DotSpatial
                                    // requires of a polygon shell. The Point2d copy that is later
                                    // drawn is closed the same way.
                                    bordaNova.Add(bordaNova[0]);
                                    points2.Add(points2[0]);
                                    DotSpatial.Topology.Polygon poli2 = new DotSpatial.Topology.Polygon(points2.ToArray());
                                    double areaBacia = poli2.Area;
                                    // Basins of 1000 square drawing units or less are dropped. The
                                    // area uses only X and Y, so it is the basin's area in plan.
                                    if (areaBacia > 1000)
                                    {
                                        // Shrinking the outline inward by 0.1 gives a first vertex
                                        // just inside the basin, so the drop starts within it and
                                        // not on the shared ridge line. A null result skips the
                                        // basin.
                                        DotSpatial.Topology.IGeometry offset = poli2.Buffer(-0.1);
                                        if (offset == null) continue;
                                        // The drop follows the surface downhill from that start.
                                        // The end point of the first resulting 2D polyline is
                                        // taken as the place where the basin's water collects.
                                        ObjectIdCollection idsPoca = SUPERF.Analysis.CreateWaterdrop(new Point2d(offset.Coordinates[0].X, offset.Coordinates[0].Y), WaterdropObjectType.Polyline2D);
                                        if (idsPoca.Count > 0)
                                        {
                                            Polyline pocaAgua = tr.GetObject(idsPoca[0], OpenMode.ForRead) as Polyline;
                                            DotSpatial.Topology.Point mediaPoca = new DotSpatial.Topology.Point(new Coordinate(pocaAgua.EndPoint.X, pocaAgua.EndPoint.Y));

                                            // Tracks the smallest distance from the collecting
                                            // point to any border outline. Starting at MaxValue
                                            // makes the first border always set it.
                                            double DistanciaCentroideBorda = Double.MaxValue;
                                            foreach (ObjectId vertB in borda)
                                            {
                                                Polyline3d margens = tr.GetObject(vertB, OpenMode.ForRead) as Polyline3d;
                                                List<Coordinate> pointsB = new List<Coordinate>();
                                                foreach (ObjectId vert in margens)
                                                {
                                                    PolylineVertex3d vertice3d = (PolylineVertex3d)tr.GetObject(vert, OpenMode.ForRead);
                                                    pointsB.Add(new Coordinate(vertice3d.Position.X, vertice3d.Position.Y));
                                                }
                                                // The border is closed the same way as the basin outline above.
                                                pointsB.Add(pointsB[0]);
                                                DotSpatial.Topology.Polygon poliBorda = new DotSpatial.Topology.Polygon(pointsB.ToArray());
                                                // ClosestPoint gives the point of the border polygon
                                                // nearest the collecting point, and the plan
                                                // distance between the two is what gets compared.
                                                Coordinate cc = poliBorda.ClosestPoint(mediaPoca.Coordinate);
                                                double dist = new Point2d(mediaPoca.X, mediaPoca.Y).GetDistanceTo(new Point2d(cc.X, cc.Y));
                                                if (dist < DistanciaCentroideBorda)
                                                {
                                                    DistanciaCentroideBorda = dist;
                                                }
                                            }
                                            // A basin is kept only when its water stops more than
                                            // 5 units from every border, so basins that drain off
                                            // the edge of the surface are left out.
                                            if (DistanciaCentroideBorda > 5)
                                            {
                                                poligonosBacias.Add(bordaNova);
                                                // Z is forced to 0 so that end points can be matched
                                                // later by X and Y alone.
                                                origensPoligonos.Add(new Point3d(pocaAgua.EndPoint.X, pocaAgua.EndPoint.Y, 0));
                                                areasBacias.Add(areaBacia);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch { _ = System.Windows.Forms.MessageBox.Show("Erro"); tr.Abort(); }
                }
                // The file is overwritten on each run. It gets one comma-separated line per group:
                // the ACI colour index, then the summed area with two decimals.
                using (StreamWriter file_out = new StreamWriter("c:\\teltano\\agrocad\\data\\watersheds.txt", false))
                {
                    // Holds the end points already handled, so each group is drawn and written
                    // only once, starting from its first basin in list order.
                    List<Point3d> centrosRepetidos = new List<Point3d>();
                    List<double> areasRepetidas = new List<double>();
                    for (int i = 0; i < poligonosBacias.Count; i++)
                    {
                        // The colour index is the 1-based position of the group's first basin, so
                        // the first basin gets ACI 1. Groups that follow skip the indices of
                        // basins merged into earlier groups; after 101 the indices start again at 1.
                        int pos = i + 1;
                        if (pos > 101) { Math.DivRem(i, 101, out pos); pos++; }
                        Autodesk.AutoCAD.Colors.Color cor = Autodesk.AutoCAD.Colors.Color.FromColorIndex(Autodesk.AutoCAD.Colors.ColorMethod.ByAci, (short)pos);
                        Point3d centro = origensPoligonos[i];
                        double AreaTotal = 0;
                        if (!centrosRepetidos.Contains(centro))
                        {
                            ObjectIdCollection polyOids = new ObjectIdCollection();
                            // Every basin with the same end point, the current one included, joins
                            // the group. Their areas are summed, and each outline goes to
                            // CriaPolilinha with the group colour; the returned id is kept for
                            // hatching.
                            for (int k = 0; k < poligonosBacias.Count; k++)
                            {
                                Point3d test = origensPoligonos[k];
                                if (centro == test)
                                {
                                    AreaTotal += areasBacias[k];
                                    polyOids.Add(CriaPolilinha(poligonosBacias[k], cor));
                                }
                            }
                            centrosRepetidos.Add(centro);
                            areasRepetidas.Add(AreaTotal);
                            // The radius makes the disk's area one twentieth of the group's area.
                            // Example: AreaTotal 6283.19 gives 6283.19 / 20 / π = 100, so the
                            // radius is 10.
                            double raio = Math.Sqrt(AreaTotal / 20.0 / Math.PI);
                            DesenhaPoca(centro, raio, cor);
                            // Each helper opens and commits its own transaction, so the disk and
                            // the hatches are committed independently of each other.
                            HachuraTransparente(polyOids, cor);
                            file_out.WriteLine(cor.ColorIndex.ToString("0") + "," + AreaTotal.ToString("0.00"));
                        }
                    }
                }

                // The call is queued to run after this command ends; the trailing space acts as
                // Enter to submit the LISP expression.
                Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.SendStringToExecute("(LEGENDA_WSHEDS) ", false, true, false);
            }
            else { System.Windows.Forms.MessageBox.Show("Não há superfícies neste projeto"); }
        }
        /// <summary>
        /// Draws a solid disk of radius RAIO around CENTRO, ignoring Z, as a closed lightweight
        /// polyline in the current space. Two vertices dia apart on a horizontal line, each with
        /// bulge 1, make two half-circle arcs of radius dia/2. A constant width of dia widens each
        /// arc by dia/2 inward and outward, so the inside closes at the centre and the outside
        /// reaches radius dia. Example: RAIO 10 puts the vertices 5 left and right of the centre,
        /// giving arcs of radius 5 with width 10 and a filled disk of radius 10.
        /// </summary>
        public static void DesenhaPoca(Point3d CENTRO, double RAIO, Autodesk.AutoCAD.Colors.Color COR)
        {
            Editor ed = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor;
            Database acDB = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;
            try
            {
                // x is an offset that is always 0 here, so dia equals RAIO.
                double x = 0;
                double dia = RAIO - x;
                Point2d p1 = new Point2d(CENTRO.X - (x + (dia / 2)), CENTRO.Y);
                Point2d p2 = new Point2d(CENTRO.X + (x + (dia / 2)), CENTRO.Y);
                Autodesk.AutoCAD.DatabaseServices.Polyline pline = new Autodesk.AutoCAD.DatabaseServices.Polyline();
                pline.AddVertexAt(0, p1, 1, dia, dia);
                pline.AddVertexAt(1, p2, 1, dia, dia);
                // The third vertex repeats the first with bulge 0, so the closing segment has zero
                // length and adds nothing visible.
                pline.AddVertexAt(2, p1, 0, dia, dia);
                pline.Closed = true;
                // Setting the colour before the polyline is added keeps the group colour passed
                // in, whatever the current drawing colour is.
                pline.Color = COR;

                using (Autodesk.AutoCAD.DatabaseServices.Transaction acTrans = acDB.TransactionManager.StartTransaction())
                {
                    BlockTableRecord acBlkTblRec = acTrans.GetObject(acDB.CurrentSpaceId, OpenMode.ForWrite) as BlockTableRecord;
                    acBlkTblRec.AppendEntity(pline);
                    acTrans.AddNewlyCreatedDBObject(pline, true);

                    acTrans.Commit();
                }
            }
            catch (Autodesk.AutoCAD.Runtime.Exception ex2)
            {
                // Only AutoCAD runtime exceptions are caught, and their stack trace is printed to
                // the command line; other exception types reach the caller.
                ed.WriteMessage(ex2.StackTrace);
            }
        }
        /// <summary>
        /// Adds one solid hatch per boundary id to model space, coloured COR and made translucent,
        /// all in one transaction. An AutoCAD error shows its message and aborts, so none of the
        /// hatches from this call remain.
        /// </summary>
        public static void HachuraTransparente(ObjectIdCollection OIDS, Autodesk.AutoCAD.Colors.Color COR)
        {
            Editor ed = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor;
            Database acDB = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;
            using (Autodesk.AutoCAD.DatabaseServices.Transaction tr = acDB.TransactionManager.StartTransaction())
            {
                try
                {
                    ObjectId msId = SymbolUtilityServices.GetBlockModelSpaceId(acDB);
                    BlockTableRecord btrMs = tr.GetObject(msId, OpenMode.ForWrite) as BlockTableRecord;
                    foreach (ObjectId obj in OIDS)
                    {
                        using (Hatch htch = new Hatch())
                        {
                            // The hatch is appended and registered first because associativity and
                            // loops built from object ids need a hatch that already lives in the
                            // database.
                            btrMs.AppendEntity(htch);
                            tr.AddNewlyCreatedDBObject(htch, true);
                            htch.Associative = true;
                            htch.Color = COR;
                            htch.SetHatchPattern(HatchPatternType.PreDefined, "SOLID");
                            // Each boundary becomes the single outermost loop of its own hatch, so
                            // overlapping basins of one group get separate fills.
                            htch.AppendLoop(HatchLoopTypes.Outermost, new ObjectIdCollection() { obj });
                            // The value is an alpha on a 0 to 255 scale where 255 is opaque, so 20
                            // leaves the fill mostly see-through and the surface stays visible
                            // beneath it.
                            Autodesk.AutoCAD.Colors.Transparency para = new Autodesk.AutoCAD.Colors.Transparency(20);
                            htch.Transparency = para;
                            // EvaluateHatch computes the fill from the loop just added; it runs
                            // after the pattern and loop are set.
                            htch.EvaluateHatch(true);
                        }
                    }
                    // Committing once, after the loop, makes every hatch of the group persist
                    // together.
                    tr.Commit();
                }
                catch (Autodesk.AutoCAD.Runtime.Exception ex2)
                {
                    System.Windows.Forms.MessageBox.Show(ex2.Message);
                    tr.Abort();
                }
            }
        }
    }
}
