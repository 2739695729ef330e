/*
 * Adds drawing commands that work on lightweight polylines, points, the first surface in the
 * drawing and attached object data. desaguadouro steps along each selected polyline and sweeps
 * directions around each station. It draws short downhill lines whose slope over the terrain is
 * close to a target, and on closed outlines it keeps only the lines that point outward. d3d drapes
 * two polylines on that surface and marks where their 3D gap is largest and smallest. FIL and
 * FILTRO_OD test an object's first object data record against a field, an operator and a list of
 * values; FIL then erases or recolours the objects that match. AJEL copies a numeric field into
 * elevations, and AddOrUpdOD writes one field, attaching a default record first when the object
 * has none.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Runtime;
using AcMgd = Autodesk.AutoCAD;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Civil.DatabaseServices;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Gis.Map;
using Autodesk.Gis.Map.ObjectData;
using Autodesk.Gis.Map.Constants;
using Autodesk.Gis.Map.Utilities;
using OpenMode = Autodesk.AutoCAD.DatabaseServices.OpenMode;
using Entity = Autodesk.AutoCAD.DatabaseServices.Entity;
using Table = Autodesk.Gis.Map.ObjectData.Table;
using DataType = Autodesk.Gis.Map.Constants.DataType;

namespace MELROVAN
{
    public partial class PARALELISMO : Form
    {
        #region UPD DATABASE
        /// <summary>
        /// Sets one field of the object's record in the named object data table, attaching a record
        /// first when the object has none in that table. Returns true once the records have been
        /// walked, even when no field is named columnName. Returns false when no record exists even
        /// after the attach, or when a MapException occurs.
        /// </summary>
        public static bool AddOrUpdOD(string TableName, ObjectId objectID, string columnName, string value)
        {
            // The table lookup runs before the try block, so anything it throws is not handled by
            // the MapException catch below.
            Table dbTable = HostMapApplicationServices.Application.ActiveProject.ODTables[TableName];

            Editor ed = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor;
            int recs = 0;
            try
            {
                // The document lock covers the count, the attach and the update together, because
                // changing the database from outside a command requires the document to be locked.
                using (Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.LockDocument())
                {
                    // This first query only counts the object's records in this table, to decide
                    // whether one must be attached.
                    using (Records rec = dbTable.GetObjectTableRecords(0, objectID, Autodesk.Gis.Map.Constants.OpenMode.OpenForRead, false))
                    {
                        recs = rec.Count;
                    }

                    if (recs == 0)
                    {
                        // Create builds an empty record, InitRecord gives it the table's fields
                        // and default values, and AddRecord attaches it to the object, so the
                        // update loop below has a field to assign.
                        Record record = Record.Create();
                        dbTable.InitRecord(record);
                        dbTable.AddRecord(record, objectID);
                    }
                    // The records are queried again so that a record just attached is included.
                    // The else branch is taken only when the object still has no record after the
                    // attach. They are opened for write, since UpdateRecord writes them back.
                    using (Records rec = dbTable.GetObjectTableRecords(0, objectID, Autodesk.Gis.Map.Constants.OpenMode.OpenForWrite, false))
                    {
                        if (rec.Count > 0)
                        {
                            foreach (Record record in rec)
                            {
                                // Fields are matched by position: index i of the record is taken
                                // to be field i of the table's definitions. The name comparison
                                // with CompareTo is case-sensitive.
                                for (int i = 0; i < record.Count; i++)
                                {
                                    if (dbTable.FieldDefinitions[i].Name.CompareTo(columnName) == 0)
                                    {
                                        // UpdateRecord writes the assigned value back to the
                                        // object's record, and break stops at the first matching
                                        // name, so at most one field changes per record.
                                        record[i].Assign(value);
                                        rec.UpdateRecord(record);
                                        break;
                                    }
                                }
                            }
                        }
                        else
                        {
                            ed.WriteMessage("\nObject Data attachment failed.");
                            rec.Dispose();
                            return false;
                        }
                    }
                }
                return true;
            }
            catch (MapException ex)
            {
                // Only MapException is handled here: the message box shows the message and stack
                // trace, and the caller receives false.
                MessageBox.Show("ERROR:" + Environment.NewLine + ex.Message + Environment.NewLine + ex.StackTrace);
                return false;
            }
        }
        #endregion
        /// <summary>
        /// The load handler is empty; AJEL drives the form's controls itself and uses the form as a
        /// progress window.
        /// </summary>
        private void PARALELISMO_Load(object sender, EventArgs e)
        {

        }

        #region DESAGUADOURO
        /// <summary>
        /// Draws drainage lines. Each selected polyline is sampled every espaco along its length,
        /// and at each station the method looks for downhill directions whose slope over
        /// comprimento is within 25% of declividade. One line is drawn per run of such directions.
        /// The polylines are flattened to elevation 0, and the surface is rebuilt before commit.
        /// </summary>
        [CommandMethod("k6355105")]
        public static void desaguadouro()
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Editor ed = doc.Editor;
            Database currentDatabase = doc.Database;

            // The filter keeps only lightweight polylines; the DXF start code carries the entity
            // type name.
            TypedValue[] tvs = new TypedValue[1] { new TypedValue((int)DxfCode.Start, "LWPOLYLINE") };
            SelectionFilter sf = new SelectionFilter(tvs);
            PromptSelectionResult pselres;

            pselres = ed.GetSelection(sf);

            // All three values are prompted before the selection status is checked, so they are
            // asked even after a cancelled selection. AllowZero false keeps espaco from being
            // zero, which matters because it divides the polyline length.
            PromptDistanceOptions pdo = new PromptDistanceOptions("\nComprimento: ");
            pdo.AllowNegative = false;
            pdo.AllowNone = false;
            pdo.AllowZero = false;
            pdo.AllowArbitraryInput = true;

            double comprimento = doc.Editor.GetDistance(pdo).Value;

            PromptDistanceOptions pdoes = new PromptDistanceOptions("\nEspaçamento: ");
            pdoes.AllowNegative = false;
            pdoes.AllowNone = false;
            pdoes.AllowZero = false;
            pdoes.AllowArbitraryInput = true;

            double espaco = doc.Editor.GetDistance(pdoes).Value;

            // Declividade is a percentage compared with the fall over run times 100 computed
            // below; for example, 2 means 2 units of fall over 100 units.
            PromptDistanceOptions pdodecl = new PromptDistanceOptions("\nDeclividade: ");
            pdodecl.AllowNegative = false;
            pdodecl.AllowNone = false;
            pdodecl.AllowZero = false;
            pdodecl.AllowArbitraryInput = true;

            double declividade = doc.Editor.GetDistance(pdodecl).Value;

            if (pselres.Status == PromptStatus.OK)
            {
                SelectionSet sourceSelectionSet = pselres.Value;

                Transaction trans = currentDatabase.TransactionManager.StartTransaction();

                using (trans)
                {
                    try
                    {
                        // Only the first surface returned for the drawing is used, and it must be
                        // a TIN surface for the cast to give an object.
                        ObjectId id_superficies = CivilApplication.ActiveDocument.GetSurfaceIds()[0];
                        TinSurface objsuperficies = trans.GetObject(id_superficies, OpenMode.ForWrite) as TinSurface;
                        // Holds the lines found for the current polyline, each a pair of points
                        // from the station to the probe end. The list is rebuilt after each
                        // polyline is drawn.
                        List<Point2dCollection> LtoDraw = new List<Point2dCollection>();

                        for (int i = 0; i < sourceSelectionSet.Count; i++)
                        {
                            ObjectId Id = sourceSelectionSet.GetObjectIds()[i];
                            Polyline pol = trans.GetObject(Id, OpenMode.ForWrite) as Polyline;
                            // en is the same polyline as pol, opened again as an Entity so it can
                            // serve as the outline in the IntersectWith test.
                            Entity en = (Entity)trans.GetObject(Id, OpenMode.ForWrite);
                            if (pol != null)
                            {
                                // The number of stations is truncate(length / espaco). With length
                                // 105 and espaco 10, qtd is 10 and the stations sit at 0, 10, …,
                                // 90, so the very end of the polyline is not sampled.
                                int qtd = Convert.ToInt32(Math.Truncate(pol.Length / espaco));
                                double dist = 0;
                                // The source polyline is set to elevation 0 as a lasting side
                                // effect of the command. Only its X and Y are used for the probes.
                                pol.Elevation = 0;
                                for (int ii = 0; ii < qtd; ii++)
                                {
                                    Point3d P1 = pol.GetPointAtDist(dist);
                                    // -1 marks "no elevation". When the lookup throws, for example
                                    // off the surface, the empty catch leaves -1 and the station
                                    // is skipped. A true elevation of exactly -1 is skipped in the
                                    // same way.
                                    double z1 = -1;
                                    try
                                    {
                                        z1 = objsuperficies.FindElevationAtXY(P1.X, P1.Y);
                                    }
                                    catch
                                    {
                                    }
                                    // updado tells whether the last downhill probe was within
                                    // tolerance, that is, whether a run of accepted directions is
                                    // open. elevadad holds the smallest slope error in that run,
                                    // and 1000 means no best yet.
                                    bool updado=false;
                                    double elevadad = 1000;
                                    if (z1 != -1)
                                    {
                                        // Sweeps 180 directions in 2-degree steps (PI/90 radians)
                                        // around the station, passing each angle and comprimento
                                        // to PolarPoints to get the probe end P2.
                                        for (double rad = 0; rad < (Math.PI * 2); rad += (Math.PI / 90))
                                        {
                                            Point2d P2 = PolarPoints(new Point2d(P1.X, P1.Y), rad, comprimento);
                                            double z2 = -1;
                                            try
                                            {
                                                z2 = objsuperficies.FindElevationAtXY(P2.X, P2.Y);
                                            }
                                            catch
                                            {
                                            }
                                            // Only downhill probes that got an elevation are
                                            // considered. Uphill or level probes change nothing,
                                            // so an open run continues across them.
                                            if (z2 < z1 && z2 != -1)
                                            {
                                                // Slope in percent over the probe length: with
                                                // comprimento 50 and a drop of 1, declUsada is 2.
                                                double declUsada = ((Math.Abs(z2 - z1) / comprimento) * 100);
                                                // The tolerance is ±25% of the target, with both
                                                // ends excluded: for declividade 2, the slope must
                                                // lie strictly between 1.5 and 2.5.
                                                if (declUsada > declividade - declividade * 0.25 && declUsada < declividade + declividade * 0.25)
                                                {
                                                    Point2dCollection p2dCol = new Point2dCollection();
                                                    p2dCol.Add(new Point2d(P1.X, P1.Y));
                                                    p2dCol.Add(P2);
                                                    // Within a run, only the best direction survives: a
                                                    // slope closer to the target replaces the last line
                                                    // added, which is the run's current best. With
                                                    // target 2 and probes at 1.8, 2.1 and 2.4, only the
                                                    // 2.1 line is kept.
                                                    if (updado == true)
                                                    {
                                                        if (Math.Abs(declUsada - declividade) < elevadad)
                                                        {
                                                            elevadad = Math.Abs(declUsada - declividade);
                                                            LtoDraw.RemoveAt(LtoDraw.Count - 1);
                                                            LtoDraw.Add(p2dCol);
                                                        }
                                                    }
                                                    else
                                                    {
                                                        LtoDraw.Add(p2dCol);
                                                        elevadad = Math.Abs(declUsada - declividade);
                                                    }
                                                    updado = true;
                                                }
                                                else
                                                {
                                                    // A downhill probe outside tolerance closes the run,
                                                    // so the next accepted direction starts a new line
                                                    // for this station. The runs at the end and at the
                                                    // start of the sweep are not joined, so one valley
                                                    // spanning angle 0 can give two lines.
                                                    updado = false;
                                                    elevadad = 1000;
                                                }
                                            }
                                        }
                                    }
                                    // dist starts at 0, so the first station is the polyline's
                                    // start point.
                                    dist = dist + espaco;
                                }
                                foreach (Point2dCollection p2Col in LtoDraw)
                                {
                                    // On a closed polyline, a line is kept only when it leaves the
                                    // outline. A temporary ray is cast from the line's far end
                                    // back through its station for 100000 units, and its crossings
                                    // with the outline are counted.
                                    if (pol.Closed)
                                    {
                                        // Atan2 of the station minus the far end gives the
                                        // direction from the far end toward the station, so the
                                        // ray passes through the station, which lies on the
                                        // outline.
                                        double angulo = Math.Atan2(p2Col[0].Y - p2Col[1].Y, p2Col[0].X - p2Col[1].X);
                                        Point2d pFinal = PolarPoints(p2Col[1], angulo, 100000);
                                        Point2dCollection p2fin = new Point2dCollection();
                                        p2fin.Add(p2Col[1]);
                                        p2fin.Add(pFinal);
                                        ObjectId pln = CriaPlineLayer(p2fin, "0");
                                        Point3dCollection p3icol = new Point3dCollection();
                                        // The ray exists only for the crossing count; it is erased
                                        // right after IntersectWith, whatever the result.
                                        trans.GetObject(pln, OpenMode.ForRead);
                                        Polyline plReta = pln.GetObject(OpenMode.ForWrite) as Polyline;
                                        plReta.IntersectWith(en, Intersect.OnBothOperands, p3icol, IntPtr.Zero, IntPtr.Zero);
                                        plReta.Erase();
                                        // By the even-odd rule, an even count puts the far end
                                        // outside the closed outline. For example, a ray that
                                        // enters at the station and leaves once more gives 2
                                        // crossings, while a far end inside gives 1 and the line
                                        // is not drawn.
                                        if (p3icol.Count % 2 == 0)
                                        {
                                            CriaPlineLayer(p2Col, "0");
                                        }
                                    }
                                    else
                                    {
                                        // Open polylines have no inside, so every line found for
                                        // them is drawn.
                                        CriaPlineLayer(p2Col, "0");
                                    }
                                }
                                // A fresh list for each polyline stops lines from one polyline
                                // being drawn again while the next one is processed.
                                LtoDraw = new List<Point2dCollection>();
                            }
                        }
                        // The surface, opened for write, is rebuilt before commit. The catch below
                        // handles only AutoCAD runtime exceptions, and its abort rolls back every
                        // line drawn in this run.
                        objsuperficies.Rebuild();
                        trans.Commit();
                    }
                    catch (Autodesk.AutoCAD.Runtime.Exception ex)
                    {
                        MessageBox.Show(ex.Message.ToString());
                        trans.Abort();
                    }
                }
            }
            Cursor.Current = Cursors.Default;
        }
        #endregion

        #region Verifica 3D
        /// <summary>
        /// Measures the 3D gap between exactly two selected polylines draped on the first surface.
        /// It samples the first polyline about every 0.5 units and pairs each sample with the
        /// nearest point on the second. It reports the largest and smallest gap and marks where
        /// they occur. Any other selection count only commits the empty transaction.
        /// </summary>
        [CommandMethod("k615742614")]
        public static void d3d()
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Editor ed = doc.Editor;
            Database currentDatabase = doc.Database;

            TypedValue[] tvs = new TypedValue[1] { new TypedValue((int)DxfCode.Start, "LWPOLYLINE") };
            SelectionFilter sf = new SelectionFilter(tvs);
            PromptSelectionResult pselres;

            pselres = ed.GetSelection(sf);

            if (pselres.Status == PromptStatus.OK)
            {
                SelectionSet sourceSelectionSet = pselres.Value;

                Transaction trans = currentDatabase.TransactionManager.StartTransaction();

                using (trans)
                {
                    try
                    {
                        ObjectId id_superficies = CivilApplication.ActiveDocument.GetSurfaceIds()[0];
                        TinSurface objsuperficies = trans.GetObject(id_superficies, OpenMode.ForWrite) as TinSurface;
                        // The selection order decides which polyline is sampled and which one is
                        // projected onto, so swapping them can change both results.
                        if (sourceSelectionSet.Count == 2)
                        {
                            ObjectId Id = sourceSelectionSet.GetObjectIds()[0];
                            Polyline pol = trans.GetObject(Id, OpenMode.ForWrite) as Polyline;
                            Entity en = (Entity)trans.GetObject(Id, OpenMode.ForWrite);
                            ObjectId Id2 = sourceSelectionSet.GetObjectIds()[1];
                            Polyline pol2 = trans.GetObject(Id2, OpenMode.ForWrite) as Polyline;
                            Entity en2 = (Entity)trans.GetObject(Id2, OpenMode.ForWrite);
                            if (pol != null && pol2 != null)
                            {
                                // qtd = truncate(length / 0.5), and divdist spreads the samples
                                // evenly. A length of 10.3 gives qtd 20 and divdist 0.515, with
                                // samples from 0 to 9.785. A polyline shorter than 0.5 gives qtd 0
                                // and no samples.
                                int qtd = Convert.ToInt32(Math.Truncate(pol.Length / 0.5));
                                Double divdist = pol.Length / qtd;
                                // min starts at MaxValue and max at MinValue. If no sample
                                // qualifies, they are shown unchanged, the point lists stay empty,
                                // and nothing is marked.
                                double min = Double.MaxValue;
                                double max = Double.MinValue;
                                List<Point2d> pointDistMenor = new List<Point2d>();
                                List<Point2d> pointDistMaior = new List<Point2d>();
                                for (int topo = 0; topo < qtd; topo++)
                                {
                                    try
                                    {
                                        Point3d pontoP1 = pol.GetPointAtDist(divdist * topo);
                                        // The closest point is found without extending the second
                                        // polyline. Points within 0.1 of either of its ends are
                                        // skipped, because there the projection is clamped to the
                                        // end instead of lying across from the sample.
                                        Point3d pontoP2 = pol2.GetClosestPointTo(pontoP1, false);
                                        if (pol2.GetDistAtPoint(pontoP2) < pol2.Length - 0.1 && pol2.GetDistAtPoint(pontoP2) > 0.1)
                                        {
                                            // Both points take their Z from the surface, not from
                                            // the polylines, so the gap follows the terrain. A
                                            // lookup that throws drops only this sample, through
                                            // the empty catch.
                                            double zeta1 = objsuperficies.FindElevationAtXY(pontoP1.X, pontoP1.Y);
                                            double zeta2 = objsuperficies.FindElevationAtXY(pontoP2.X, pontoP2.Y);
                                            Point3d modP1 = new Point3d(pontoP1.X, pontoP1.Y, zeta1);
                                            Point3d modP2 = new Point3d(pontoP2.X, pontoP2.Y, zeta2);
                                            double dist3d = modP1.DistanceTo(modP2);
                                            // The comparisons are strict, so the pair kept for
                                            // each extreme is the first sample that reached it.
                                            if (dist3d < min)
                                            {
                                                min = dist3d;
                                                pointDistMenor = new List<Point2d>();
                                                pointDistMenor.Add(new Point2d(modP1.X, modP1.Y));
                                                pointDistMenor.Add(new Point2d(modP2.X, modP2.Y));
                                            }
                                            if (dist3d > max)
                                            {
                                                max = dist3d;
                                                pointDistMaior = new List<Point2d>();
                                                pointDistMaior.Add(new Point2d(modP1.X, modP1.Y));
                                                pointDistMaior.Add(new Point2d(modP2.X, modP2.Y));
                                            }
                                        }
                                    }
                                    catch
                                    {
                                    }                                
                                }
                                // Green marks the largest gap and red the smallest, matching the
                                // colours passed to CriaEstacaEsp below.
                                MessageBox.Show("Maior Distancia (VERDE): " + max.ToString("0.00") + "\nMenor Distancia (VERMELHA): " + min.ToString("0.00"));
                                if (pointDistMenor.Count == 2)
                                {
                                    CriaEstacaEsp(pointDistMenor[0], pointDistMenor[1], Autodesk.AutoCAD.Colors.Color.FromRgb(255, 0, 0), "0", 0.5);
                                }
                                if (pointDistMaior.Count == 2)
                                {
                                    CriaEstacaEsp(pointDistMaior[0], pointDistMaior[1], Autodesk.AutoCAD.Colors.Color.FromRgb(0, 255, 0), "0", 0.5);
                                }
                            }
                        }
                        trans.Commit();
                    }
                    catch (Autodesk.AutoCAD.Runtime.Exception ex)
                    {
                        MessageBox.Show(ex.Message.ToString());
                        trans.Abort();
                    }
                }
            }
            Cursor.Current = Cursors.Default;
        }
        #endregion

        #region Lê o arquivo "ltransfer.txt" na sequência de cada campo ou linha define se os objetos "visible" dos filtros serão excluídos ou recolorizados.
        /// <summary>
        /// Reads a filter from a fixed text file and applies it to the user's selection. The file's
        /// first line is the object type, the second the field name, the third the operator, the
        /// fourth the action, and every further line is a value. Matching objects are erased when
        /// the action is "0"; otherwise they are recoloured using the action as an ACI colour
        /// index.
        /// </summary>
        [CommandMethod("k700700")]
        public static void FIL()
        {
            try
            {
                AcMgd.ApplicationServices.Document doc = AcMgd.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
                Editor ed = AcMgd.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor;
                Database currentDatabase = doc.Database;
                Tables tables = HostMapApplicationServices.Application.ActiveProject.ODTables;
                // The selection is unfiltered; the type each object is opened as comes from the
                // file's first line, not from the selection.
                PromptSelectionResult psr = ed.GetSelection();
                // A failure reading the file, or a file with fewer than four lines, throws here
                // and ends the command silently through the outer empty catch.
                string[] linhas = File.ReadAllLines(@"C:\teltano\agrocad\data\ltransfer.txt");
                string TIPOBJ = linhas[0];
                string CAMPO = linhas[1];
                string OPERA = linhas[2];
                string OPCAO = linhas[3];
                List<string> LVALORES = new List<string>();
                // Every line from the fifth onward is a candidate value; an empty list accepts
                // nothing.
                for (int i = 4; i < linhas.Length; i++)
                {
                    LVALORES.Add(linhas[i]);
                }
                if (psr.Status == PromptStatus.OK)
                {
                    using (Transaction trans = currentDatabase.TransactionManager.StartTransaction())
                    {
                        try
                        {
                            SelectionSet sset = psr.Value;
                            for (int er = 0; er < sset.Count; er++)
                            {
                                ObjectId oid = sset[er].ObjectId;
                                bool aceito = false;
                                // GetObjectRecords searches all tables, and only the first record
                                // is tested, so when an object has records in several tables the
                                // result depends on which one comes first.
                                using (Records recs = tables.GetObjectRecords(0, oid, Autodesk.Gis.Map.Constants.OpenMode.OpenForWrite, false))
                                {
                                    try
                                    {
                                        if (recs.Count > 0)
                                        {
                                            Record recin = recs[0];
                                            Table tab = tables[recin.TableName];
                                            int optionint = 0;
                                            double optiondouble = 0;
                                            string optionstr = null;
                                            FieldDefinitions fd = tab.FieldDefinitions;
                                            // The field is looked up in the table of that first
                                            // record. If this lookup or any later step for the
                                            // object throws, the empty catch skips the object.
                                            int columnIndex = fd.GetColumnIndex(CAMPO);
                                            _ = fd[columnIndex];
                                            MapValue mpv = recin[fd.GetColumnIndex(CAMPO)];
                                            // Values combine with OR: aceito becomes true when any
                                            // listed value satisfies the operator, and it is never
                                            // reset. With values 3 and 5 and the operator "/=", a
                                            // field of 3 is accepted because it differs from 5.
                                            for (int i = 0; i < LVALORES.Count; i++)
                                            {
                                                if (mpv.Type == DataType.Integer)
                                                {
                                                    optionint = mpv.Int32Value;
                                                    // Each value is parsed according to the field's
                                                    // type, so a value that is not an integer makes this
                                                    // object throw and be skipped.
                                                    int valor = Convert.ToInt32(LVALORES[i]);
                                                    if (OPERA == "=")
                                                    {
                                                        if (optionint == valor) { aceito = true; }
                                                    }
                                                    if (OPERA == "/=")
                                                    {
                                                        if (optionint != valor) { aceito = true; }
                                                    }
                                                    if (OPERA == ">")
                                                    {
                                                        if (optionint > valor) { aceito = true; }
                                                    }
                                                    if (OPERA == ">=")
                                                    {
                                                        if (optionint >= valor) { aceito = true; }
                                                    }
                                                    if (OPERA == "<")
                                                    {
                                                        if (optionint < valor) { aceito = true; }
                                                    }
                                                    if (OPERA == "<=")
                                                    {
                                                        if (optionint <= valor) { aceito = true; }
                                                    }
                                                }
                                                if (mpv.Type == DataType.Real)
                                                {
                                                    optiondouble = mpv.DoubleValue;
                                                    // Real values are parsed with the current culture's
                                                    // decimal separator and compared exactly, so "="
                                                    // matches only a stored value that is exactly equal.
                                                    double valor = Convert.ToDouble(LVALORES[i]);
                                                    if (OPERA == "=")
                                                    {
                                                        if (optiondouble == valor) { aceito = true; }
                                                    }
                                                    if (OPERA == "/=")
                                                    {
                                                        if (optiondouble != valor) { aceito = true; }
                                                    }
                                                    if (OPERA == ">")
                                                    {
                                                        if (optiondouble > valor) { aceito = true; }
                                                    }
                                                    if (OPERA == ">=")
                                                    {
                                                        if (optiondouble >= valor) { aceito = true; }
                                                    }
                                                    if (OPERA == "<")
                                                    {
                                                        if (optiondouble < valor) { aceito = true; }
                                                    }
                                                    if (OPERA == "<=")
                                                    {
                                                        if (optiondouble <= valor) { aceito = true; }
                                                    }
                                                }
                                                // Text fields support only "=" and "/="; both sides
                                                // are upper-cased, so case is ignored. Any other
                                                // operator leaves aceito unchanged.
                                                if (mpv.Type == DataType.Character)
                                                {
                                                    optionstr = mpv.StrValue.ToUpper();
                                                    string valor = LVALORES[i].ToUpper();
                                                    if (OPERA == "=")
                                                    {
                                                        if (optionstr == valor) { aceito = true; }
                                                    }
                                                    if (OPERA == "/=")
                                                    {
                                                        if (optionstr != valor) { aceito = true; }
                                                    }
                                                }
                                            }
                                            if (aceito)
                                            {
                                                // Any type other than "LWPOLYLINE" is handled as a
                                                // point. An object not of the chosen type gives null
                                                // from the as cast, and the resulting exception
                                                // skips it.
                                                if (TIPOBJ == "LWPOLYLINE")
                                                {
                                                    var pline = (trans.GetObject(oid, OpenMode.ForWrite) as Polyline);
                                                    if (OPCAO == "0")
                                                    {
                                                        pline.Erase();
                                                    }
                                                    else
                                                    {
                                                        // OPCAO is parsed as a short colour index; text that
                                                        // does not parse throws and leaves the object
                                                        // unchanged.
                                                        pline.Color = AcMgd.Colors.Color.FromColorIndex(ColorMethod.ByAci, Convert.ToInt16(OPCAO));
                                                    }
                                                }
                                                else
                                                {
                                                    var pline = (trans.GetObject(oid, OpenMode.ForWrite) as DBPoint);
                                                    if (OPCAO == "0")
                                                    {
                                                        pline.Erase();
                                                    }
                                                    else
                                                    {
                                                        pline.Color = AcMgd.Colors.Color.FromColorIndex(ColorMethod.ByAci, Convert.ToInt16(OPCAO));
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    catch
                                    {
                                    }
                                }
                            }
                            // One transaction covers all objects, so the erasures and colour
                            // changes take effect together on commit. Failures on single objects
                            // were already caught inside the loop.
                            trans.Commit();
                        }
                        catch
                        {
                            trans.Abort();
                        }
                    }

                }
            }
            catch
            {
            }
        }
        #endregion

        #region FILTRO POR OD ### FILTRO DOS OBJETOS
        /// <summary>
        /// Returns whether the object's first object data record passes the same test that FIL
        /// applies inline: field CAMPO is compared with each entry of LVALORES under OPERA and is
        /// accepted when any entry matches. Returns false when the object has no records or when
        /// any step throws, such as a value that cannot be parsed.
        /// </summary>
        public static bool FILTRO_OD(Tables tables, string CAMPO, string OPERA, List<string> LVALORES, ObjectId id)
        {
            AcMgd.ApplicationServices.Document doc = AcMgd.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Editor ed = doc.Editor;
            try
            {
                bool aceito = false;
                using (Records recs = tables.GetObjectRecords(0, id, Autodesk.Gis.Map.Constants.OpenMode.OpenForWrite, false))
                {
                    if (recs.Count == 0) { return false; }
                    Record recin = recs[0];
                    Table tab = tables[recin.TableName];
                    int optionint = 0;
                    double optiondouble = 0;
                    string optionstr = null;
                    FieldDefinitions fd = tab.FieldDefinitions;
                    int columnIndex = fd.GetColumnIndex(CAMPO);
                    _ = fd[columnIndex];
                    MapValue mpv = recin[fd.GetColumnIndex(CAMPO)];
                    // With OPERA ">" and values 10 and 20, a field of 15 passes on the first
                    // value, and later values cannot undo that.
                    for (int i = 0; i < LVALORES.Count; i++)
                    {
                        if (mpv.Type == DataType.Integer)
                        {
                            optionint = mpv.Int32Value;

                            int valor = Convert.ToInt32(LVALORES[i]);

                            if (OPERA == "=")
                            {
                                if (optionint == valor) { aceito = true; }
                            }
                            if (OPERA == "/=")
                            {
                                if (optionint != valor) { aceito = true; }
                            }
                            if (OPERA == ">")
                            {
                                if (optionint > valor) { aceito = true; }
                            }
                            if (OPERA == ">=")
                            {
                                if (optionint >= valor) { aceito = true; }
                            }
                            if (OPERA == "<")
                            {
                                if (optionint < valor) { aceito = true; }
                            }
                            if (OPERA == "<=")
                            {
                                if (optionint <= valor) { aceito = true; }
                            }
                        }
                        if (mpv.Type == DataType.Real)
                        {
                            optiondouble = mpv.DoubleValue;

                            double valor = Convert.ToDouble(LVALORES[i]);

                            if (OPERA == "=")
                            {
                                if (optiondouble == valor) { aceito = true; }
                            }
                            if (OPERA == "/=")
                            {
                                if (optiondouble != valor) { aceito = true; }
                            }
                            if (OPERA == ">")
                            {
                                if (optiondouble > valor) { aceito = true; }
                            }
                            if (OPERA == ">=")
                            {
                                if (optiondouble >= valor) { aceito = true; }
                            }
                            if (OPERA == "<")
                            {
                                if (optiondouble < valor) { aceito = true; }
                            }
                            if (OPERA == "<=")
                            {
                                if (optiondouble <= valor) { aceito = true; }
                            }
                        }
                        // Text comparison ignores case and supports only equality and inequality;
                        // any other operator on a text field returns false.
                        if (mpv.Type == DataType.Character)
                        {
                            optionstr = mpv.StrValue.ToUpper();
                            string valor = LVALORES[i].ToUpper();
                            if (OPERA == "=")
                            {
                                if (optionstr == valor) { aceito = true; }
                            }
                            if (OPERA == "/=")
                            {
                                if (optionstr != valor) { aceito = true; }
                            }
                        }
                    }
                }
                return aceito;
            }
            catch
            {
                return false;
            }
        }
        #endregion

        #region Altera elevação das linhas/pontos a partir dos atributos
        /// <summary>
        /// Sets the elevation of each selected object from a field of its first object data record.
        /// The field name and the object type are read from the LISP variables CAMPO and TIPOBJ. A
        /// PARALELISMO form serves as a progress bar while objects are changed one transaction at a
        /// time.
        /// </summary>
        [CommandMethod("k4131")]
        public static void AJEL()
        {
            try
            {
                Editor ed = AcMgd.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor;
                Autodesk.AutoCAD.ApplicationServices.Document doc = AcMgd.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
                Editor editor = doc.Editor;
                Database currentDatabase = doc.Database;
                Tables tables = HostMapApplicationServices.Application.ActiveProject.ODTables;
                PromptSelectionResult psr = ed.GetSelection();
                // Both symbols are upper-cased before use. If reading either one throws, the outer
                // empty catch ends the command before anything is changed.
                string CAMPO = (doc.GetLispSymbol("CAMPO")).ToString().ToUpper();
                string TIPOBJ = (doc.GetLispSymbol("TIPOBJ")).ToString().ToUpper();
                if (psr.Status == PromptStatus.OK)
                {
                    SelectionSet sset = psr.Value;
                    PARALELISMO pp = new PARALELISMO();
                    pp.Show();
                    // The bar runs from 0 to the selection count and is advanced before each
                    // object is processed, so it reaches the maximum on the last object even if
                    // that object fails.
                    pp.andamento.Maximum = sset.Count;
                    pp.andamento.Minimum = 0;
                    pp.andamento.Value = 0;
                    pp.txtAndamento.Visible = false;
                    for (int r = 0; r < sset.Count; r++)
                    {
                        pp.andamento.Value = pp.andamento.Value + 1;
                        ObjectId id = sset[r].ObjectId;
                        using (Records rec = tables.GetObjectRecords(0, id, Autodesk.Gis.Map.Constants.OpenMode.OpenForWrite, false))
                        {
                            try
                            {
                                if (rec.Count > 0)
                                {
                                    Record record = rec[0];
                                    FieldDefinitions fieldDefinitions = tables[record.TableName].FieldDefinitions;
                                    int columnIndex = fieldDefinitions.GetColumnIndex(CAMPO);
                                    _ = fieldDefinitions[columnIndex];
                                    MapValue mpv = record[fieldDefinitions.GetColumnIndex(CAMPO)];
                                    double valor = 0;
                                    if (mpv.Type == DataType.Integer)
                                    {
                                        valor = valor + mpv.Int32Value;
                                    }
                                    if (mpv.Type == DataType.Real)
                                    {
                                        valor = valor + mpv.DoubleValue;
                                    }
                                    if (mpv.Type == DataType.Character)
                                    {
                                        valor = Convert.ToDouble(mpv.StrValue);
                                    }
                                    // Each object gets its own transaction, so a failing object
                                    // rolls back only itself; a wrong-type object throws at the
                                    // cast below and is aborted.
                                    Transaction trans = currentDatabase.TransactionManager.StartTransaction();
                                    using (trans)
                                    {
                                        try
                                        {
                                            DBObject obj = trans.GetObject(id, OpenMode.ForWrite);
                                            // Polylines take the value as their elevation.
                                            // Anything else is handled as a point that keeps its X
                                            // and Y while its Z is replaced.
                                            if (TIPOBJ == "LWPOLYLINE")
                                            {
                                                (obj as Polyline).Elevation = valor;
                                            }
                                            else
                                            {
                                                DBPoint dbp = (obj as DBPoint);
                                                dbp.Position = new Point3d(dbp.Position.X, dbp.Position.Y, valor);
                                            }
                                            trans.Commit();
                                        }
                                        catch
                                        {
                                            trans.Abort();
                                        }
                                    }
                                }
                            }
                            catch
                            {
                            }
                        }
                    }
                    // Errors for single objects are caught inside the loop, so they cannot skip
                    // this Close.
                    pp.Close();
                }
            }
            catch
            {
            }
        }
        #endregion
    }
}
