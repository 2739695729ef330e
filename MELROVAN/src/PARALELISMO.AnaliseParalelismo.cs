/*
 * Measures the spacing between neighbouring lightweight polylines in the active drawing. The
 * anvetpar command reads limits from a settings file and finds each polyline's neighbours with a
 * fence through its middle vertex. It then steps along the polyline at a fixed station interval
 * and draws a coloured station line to every neighbour crossing within range. The class counts and
 * the summed distance are passed to a LEGENDESV LISP call that runs after the command, while the
 * PARALELISMO form only shows progress during the loop. Other members add a point, build a
 * polyline from 2D points, zoom the view to selected objects, and open an OFP dialog when a fixed
 * string is typed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.EditorInput;
using AcadApp = Autodesk.AutoCAD.ApplicationServices.Application;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using System.IO;
using Autodesk.AutoCAD.Runtime;

namespace MELROVAN
{
    public partial class PARALELISMO : System.Windows.Forms.Form
    {
        /// <summary>
        /// Runs the whole analysis inside one transaction, which is committed only after every
        /// selected polyline has been processed. The legend request is sent after that commit.
        /// </summary>
        [CommandMethod("anvetpar")]
        public static void AnaliseParalelismo()
        {
            Document acDoc;
            Editor ed;
            acDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            ed = acDoc.Editor;
            Database db = acDoc.Database;

            // Restricts the selection prompt to lightweight polylines by their DXF entity name.
            TypedValue[] acTypValAr = new TypedValue[1];
            acTypValAr.SetValue(new TypedValue((int)DxfCode.Start, "LWPOLYLINE"), 0);
            SelectionFilter acSelFtr = new SelectionFilter(acTypValAr);
            acSSPrompt = ed.GetSelection(acSelFtr);

            // Continue with the command if the status is PromptStatus.OK, 
            // otherwise cancel the command. 
            if (acSSPrompt.Status == PromptStatus.OK)
            {
                string dadosLei;
                StreamReader s;
                s = new StreamReader("c:\\teltano\\agrocad\\data\\agkpllism.txt"); //dados da LEI
                dadosLei = s.ReadLine();
                s.Close();

                // The form is shown modelessly and serves only as a progress display. It is closed
                // once the legend request has been queued, or when a step before it fails.
                PARALELISMO p = new PARALELISMO();
                p.Show();
                try
                {

                string[] dL = dadosLei.Split(';');
                double Rmax = Convert.ToDouble(dL[0]); //Paralelismo Máximo Admissível  I < L
                double Rmin = Convert.ToDouble(dL[1]); //Paralelismo Mínimo Admissível  I > L
                double di = Convert.ToDouble(dL[2]); // distância entre estacas
                double Rtermin = Convert.ToDouble(dL[3]); // distância do terminal
                double distTot = Convert.ToDouble(dL[4]);
                // Totals across all polylines: f counts stations between the limits, fterm those
                // at or above Rmin, femax those below Rmax, and fem sums every accepted distance.
                double fterm = 0;
                double f = 0;
                double femax = 0;
                double fem = 0;

                SelectionSet acSSet = acSSPrompt.Value;
                using (Transaction tr =
                      db.TransactionManager.StartTransaction())
                {
                    p.andamento.Maximum = acSSet.Count;
                    p.andamento.Minimum = 0;
                    p.andamento.Value = 0;
                    p.txtAndamento.Text = "ANALISANDO PARALELISMO...";
                    p.txtAndamento.Refresh();
                    // Holds the concatenated handle strings of polyline pairs already found, so
                    // each neighbouring pair is measured from one side only.
                    List<string> sets = new List<string>();
                    string hnd = "";
                    string hndnew = "";

                    for (int i = 0; i < acSSet.Count; i++)
                    {
                        // The progress bar advances only on every tenth polyline.
                        if (i % 10 == 0)
                        {
                            p.andamento.Value = i; 
                        }
                        ObjectId acObjId = acSSet.GetObjectIds()[i];
                        Handle h = acObjId.Handle;
                        hnd = h.ToString();

                        DBObject obj = tr.GetObject(acObjId, OpenMode.ForRead);
                        Polyline pl = obj as Polyline;
                        double rSom = 0;
                        Point3dCollection p3dCol;
                        Point2d p1;
                        Point2d p2;

                        if (pl != null)
                        {
                            // Polylines no longer than one station interval get no stations and
                            // are skipped.
                            if (pl.Length > di)
                            {
                                try
                                {
                                    // Two points near the middle give the local direction. With 2
                                    // vertices these are the segment midpoint and the end, with 3
                                    // the middle and last vertex, and otherwise vertices n/2 and
                                    // n/2+1; for example, n=6 uses vertices 3 and 4.
                                    int n = pl.NumberOfVertices;

                                    //pega ângulo exato do meio
                                    switch (n)
                                    {
                                        case 2:
                                            Point2d Pini = pl.GetPoint2dAt(0);
                                            Point2d Pfin = pl.GetPoint2dAt(1);
                                            p1 = new Point2d((Pini.X + Pfin.X) / 2, (Pini.Y + Pfin.Y) / 2);
                                            p2 = Pfin;
                                            break;
                                        case 3:
                                            p1 = pl.GetPoint2dAt(1);
                                            p2 = pl.GetPoint2dAt(2);
                                            break;
                                        default:
                                            p1 = pl.GetPoint2dAt(n / 2);
                                            p2 = pl.GetPoint2dAt((n / 2) + 1);
                                            break;
                                    }
                                    // The fence is centred on p1 (vertex n/2, or the midpoint
                                    // for n=2), runs perpendicular to that direction, and reaches
                                    // Rtermin to each side, so Rtermin 8 gives a 16-unit fence.
                                    double ang = Math.Atan2(p1.Y - p2.Y, p1.X - p2.X);
                                    Point2d meioE = PolarPoints(p1, ang + (Math.PI / 2), Rtermin);
                                    Point2d meioD = PolarPoints(p1, ang - (Math.PI / 2), Rtermin);

                                    p3dCol = new Point3dCollection();
                                    p3dCol.Add(new Point3d(meioE.X, meioE.Y, 0));
                                    p3dCol.Add(new Point3d(meioD.X, meioD.Y, 0));

                                    // The fence also catches the current polyline itself, which
                                    // the handle comparison below drops.
                                    SelectionSet FenceSet = ed.SelectFence(p3dCol).Value;

                                    List<ObjectId> foundset = new List<ObjectId>();
                                    for (int fnc = 0; fnc < FenceSet.Count; fnc++)
                                    {
                                        h = FenceSet.GetObjectIds()[fnc].Handle;
                                        hndnew = h.ToString();
                                        if (hndnew != hnd)
                                        {
                                            // Both concatenation orders are checked, so a pair
                                            // found from A is not measured again from B.
                                            if (!sets.Contains(hnd + "|" + hndnew) && !sets.Contains(hndnew + "|" + hnd))
                                            {
                                                foundset.Add(FenceSet.GetObjectIds()[fnc]);
                                                sets.Add(hnd + "|" + hndnew);
                                            }
                                        }
                                    }


                                    // Walks the vertices and places stations every di units
                                    // measured along the whole polyline. rSom carries the length
                                    // left past the last station into the next segment. Segment
                                    // lengths are straight chords, so bulges are ignored.
                                    Point2d pt1 = new Point2d();
                                    double vMax = 0;
                                    int vTotal = 0;
                                    for (int ind = 0; ind < n; ind++)
                                    {
                                        Point2d Pt = pl.GetPoint2dAt(ind);
                                        if (ind > 0)
                                        {
                                            vMax = Math.Sqrt(Math.Pow(Pt.X - pt1.X, 2) + Math.Pow(Pt.Y - pt1.Y, 2));
                                            double ang2 = Math.Atan2(Pt.Y - pt1.Y, Pt.X - pt1.X);
                                            // Example with di 10: a first segment of 25 gives
                                            // vTotal 2, stations at 10 and 20, and rSom 5. A next
                                            // segment of 12 gives vTotal trunc(17/10)=1 and
                                            // dInicial 5, so the station lands 30 units along.
                                            vTotal = (int)Math.Truncate((vMax + rSom) / di);
                                            double dInicial = di - rSom;
                                            for (int v = 0; v < vTotal; v++)
                                            {
                                                Point2d pe1 = PolarPoints(pt1, ang2, dInicial);
                                                // Creates a short green helper segment, 0.2 long and
                                                // perpendicular to the segment at the station. With
                                                // ExtendThis, its intersections act as an unbounded
                                                // perpendicular through the station.
                                                ObjectId OidE = CriaEstaca(PolarPoints(pe1, ang2 + (Math.PI / 2), 0.1), PolarPoints(pe1, ang2 - (Math.PI / 2), 0.1), Color.FromRgb(0, 255, 0), "AGROCAD PLL");

                                                Polyline plE = OidE.GetObject(OpenMode.ForWrite) as Polyline;
                                                foreach (ObjectId OidF in foundset)
                                                {
                                                    // IntersectWith adds to the collection, so each neighbour gets its own.
                                                    Point3dCollection p3dc = new Point3dCollection();
                                                    Polyline plF = OidF.GetObject(OpenMode.ForRead) as Polyline;
                                                    plE.IntersectWith(plF, Intersect.ExtendThis, p3dc, IntPtr.Zero, IntPtr.Zero);
                                                    foreach (Point3d p3d in p3dc)
                                                    {
                                                        // Only crossings farther than distTot and nearer
                                                        // than Rtermin are drawn and counted.
                                                        double dist = Math.Sqrt(Math.Pow(pe1.X - p3d.X, 2) + Math.Pow(pe1.Y - p3d.Y, 2));
                                                        if (dist > distTot && dist < Rtermin)
                                                        {
                                                            fem = fem + dist;
                                                            Color cort;
                                                            // Example with Rmax 3 and Rmin 5: a distance of 2 is
                                                            // blue and counts in femax, 6 is red and counts in
                                                            // fterm, and 4 is green and counts in f. The first
                                                            // test wins, so if Rmax exceeds Rmin no station is
                                                            // ever green.
                                                            if (dist < Rmax)
                                                            {
                                                                cort = Color.FromRgb(0, 0, 255);
                                                                femax++;
                                                            }
                                                            else if (dist >= Rmin)
                                                            {
                                                                cort = Color.FromRgb(255, 0, 0);
                                                                fterm++;
                                                            }
                                                            else
                                                            {
                                                                cort = Color.FromRgb(0, 255, 0);
                                                                f++;
                                                            }
                                                            // Draws the measured line from the station point to
                                                            // the crossing in the class colour.
                                                            OidE = CriaEstaca(pe1, new Point2d(p3d.X, p3d.Y), cort, "AGROCAD PLL");
                                                        }
                                                    }
                                                }
                                                // The helper segment is erased once every neighbour
                                                // has been measured from this station.
                                                plE.Erase();
                                                dInicial = dInicial + di;
                                            }
                                            rSom = vMax + rSom - (vTotal * di);
                                        }
                                        pt1 = Pt;
                                    }
                                }
                                catch
                                {
                                    // Any exception for this polyline writes a short message and
                                    // moves on to the next one. Station lines already drawn for it
                                    // stay in the transaction.
                                    ed.WriteMessage("Erro!");
                                }
                            }
                        }
                        else
                        {
                            // Old-style 2D and 3D polylines are not analysed; their vertex
                            // positions are only listed on the command line.
                            Polyline2d pl2d = obj as Polyline2d;
                            if (pl2d != null) //Tratar autoCAD Poly2D
                            {
                                foreach (ObjectId acObjId2 in pl2d)
                                {
                                    Vertex2d v2d = (Vertex2d)tr.GetObject(acObjId2, OpenMode.ForRead);
                                    ed.WriteMessage("\n" + v2d.Position.ToString());
                                }
                            }
                            else // Tratar Polyline3D
                            {
                                Polyline3d pl3d = obj as Polyline3d;
                                if (pl3d != null) //Tratar autoCAD Poly3D
                                {
                                    foreach (ObjectId acObjId2 in pl3d)
                                    {
                                        PolylineVertex3d v3d = (PolylineVertex3d)tr.GetObject(acObjId2, OpenMode.ForRead);
                                        ed.WriteMessage("\n" + v3d.Position.ToString());
                                    }
                                }
                            }
                        }
                    }

                    // Committing keeps every station line drawn during the loop.
                    tr.Commit();
                }

                // Queues a LISP call to LEGENDESV with Rmax, Rmin, di, f, fterm, femax and fem, in
                // that order, which runs once the command returns. The numbers are formatted in
                // the invariant culture, so LISP reads a decimal point and not a list separator.
                System.Globalization.CultureInfo inv = System.Globalization.CultureInfo.InvariantCulture;
                AcadApp.DocumentManager.MdiActiveDocument.SendStringToExecute("(LEGENDESV " + Rmax.ToString(inv) + " " + Rmin.ToString(inv) + " " + di.ToString(inv) + " " + f.ToString(inv) + " " + fterm.ToString(inv) + " " + femax.ToString(inv) + " " + fem.ToString(inv) + " ) ", false, true, false);
                }
                finally
                {
                    p.Close();
                }

            }

            else
            {
                // A cancelled or empty selection ends here with an alert.
                AcadApp.ShowAlertDialog("Number of objects selected: 0");
            }
        }

        /// <summary>
        /// Prompts for a code without spaces and opens an OFP dialog modelessly only on an exact,
        /// case-sensitive match. Any other input, or a cancel, does nothing.
        /// </summary>
        [CommandMethod("k659")]
        public static void cvp()
        {
            Document acDoc;
            Editor ed;
            acDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            ed = acDoc.Editor;
            PromptStringOptions prSO = new PromptStringOptions("\nAccess Nr: ");
            prSO.AllowSpaces = false;
            if (ed.GetString(prSO).StringResult == "phNSJC")
            {
                Autodesk.AutoCAD.ApplicationServices.Application.ShowModelessDialog(new OFP());
            }
        }

        /// <summary>
        /// Adds one point entity at PT to model space in its own transaction. It then sets the
        /// drawing's PDMODE and PDSIZE, which change how every point in the drawing is displayed.
        /// </summary>
        public static void CriaPonto(Point3d PT)
        {
            Database acCurDb;
            acCurDb = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;

            using (Transaction AcTrans = acCurDb.TransactionManager.StartTransaction())
            {
                BlockTable AcBlkTbl;
                AcBlkTbl = AcTrans.GetObject(acCurDb.BlockTableId, OpenMode.ForRead) as BlockTable;
                BlockTableRecord AcBlkTblRec;
                AcBlkTblRec = AcTrans.GetObject(AcBlkTbl[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;

                using (DBPoint AcDBPoint = new DBPoint(new Point3d(PT.X, PT.Y, PT.Z)))
                {
                    AcBlkTblRec.AppendEntity(AcDBPoint);
                    AcTrans.AddNewlyCreatedDBObject(AcDBPoint, true);
                }

                acCurDb.Pdmode = 34;
                acCurDb.Pdsize = 1;
                AcTrans.Commit();
            }
        }

        /// <summary>
        /// Builds a lightweight polyline through Lpts in order, with straight segments, on layer
        /// LAYER and with REGIAO as its linetype scale, and returns its id. Fewer than two points,
        /// or any exception while building or committing, returns ObjectId.Null.
        /// </summary>
        public static ObjectId CriaCurva(Point2dCollection Lpts, string LAYER, double REGIAO)
        {
            Database acCurDb;
            acCurDb = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;

            try
            {
                if (Lpts.Count > 1)
                {
                    using (Transaction AcTrans = acCurDb.TransactionManager.StartTransaction())
                    {
                        BlockTable AcBlkTbl;
                        AcBlkTbl = AcTrans.GetObject(acCurDb.BlockTableId, OpenMode.ForRead) as BlockTable;
                        BlockTableRecord AcBlkTblRec;
                        AcBlkTblRec = AcTrans.GetObject(AcBlkTbl[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;

                        using (Polyline line = new Polyline())
                        {
                            for (int i = 0; i < Lpts.Count; ++i)
                            {
                                line.AddVertexAt(i, Lpts[i], 0, 0, 0);
                            }
                            line.Layer = LAYER;
                            line.LinetypeScale = REGIAO;

                            AcBlkTblRec.AppendEntity(line);
                            AcTrans.AddNewlyCreatedDBObject(line, true);
                            AcTrans.Commit();
                            return line.ObjectId;
                        }
                    }
                }
                else
                {
                    return ObjectId.Null;
                }
            }
            catch
            {
                return ObjectId.Null;
            }
        }

        /// <summary>
        /// Asks for any selection and zooms to it; a cancelled prompt does nothing.
        /// </summary>
        [CommandMethod("ZO")]
        public void ZO()
        {
            PromptSelectionResult sset = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor.GetSelection();
            if (sset.Status != PromptStatus.OK)
                return;

            ZoomObjects(new ObjectIdCollection(sset.Value.GetObjectIds()));
        }
        /// <summary>
        /// Fits the current view around the combined extents of idCol, and an empty collection
        /// leaves the view unchanged. Every id must open as an entity with geometric extents, or
        /// the call throws.
        /// </summary>
        public static void ZoomObjects(ObjectIdCollection idCol)
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            if (idCol.Count > 0)
            {
                using (Transaction tr = db.TransactionManager.StartTransaction())
                {
                    using (ViewTableRecord vi = ed.GetCurrentView())
                    {
                        // Builds the display-to-world transform from view direction, target and
                        // twist, then inverts it. This expresses entity extents in view
                        // coordinates, where X and Y follow the screen.
                        Matrix3d mt = Matrix3d.PlaneToWorld(vi.ViewDirection);
                        mt = Matrix3d.Displacement(vi.Target - Point3d.Origin) * mt;
                        mt = Matrix3d.Rotation(-vi.ViewTwist,
                         vi.ViewDirection,
                         vi.Target) * mt;
                        mt = mt.Inverse();


                        // Seeds the extents with the first entity; the loop adds it again, which
                        // leaves the box unchanged.
                        Entity myEnt = tr.GetObject(idCol[0], OpenMode.ForRead) as Entity;
                        Extents3d ext = myEnt.GeometricExtents;
                        ext.TransformBy(mt);

                        double myWid;
                        Point2d cPt;
                        //Traverse back to get extents
                        for (int i = 0; i < idCol.Count; i++)
                        {
                            Entity ent = tr.GetObject(idCol[i], OpenMode.ForRead) as Entity;
                            Extents3d extAdd = ent.GeometricExtents;
                            extAdd.TransformBy(mt);
                            ext.AddExtents(extAdd);
                        }

                        // When the box is relatively wider than the view, the height grows to keep
                        // the view's aspect; for example, a 2:1 view and a 300 by 100 box give
                        // height 150.
                        myWid = (vi.Width) / (vi.Height);
                        double wid = ext.MaxPoint.X - ext.MinPoint.X;
                        double hei = ext.MaxPoint.Y - ext.MinPoint.Y;
                        if (wid > hei * (myWid))
                            hei = wid * (1 / myWid);

                        cPt = new Point2d((ext.MaxPoint.X +
                           ext.MinPoint.X) * 0.5,
                           (ext.MaxPoint.Y + ext.MinPoint.Y) * 0.5);
                        // Adds a fixed 30 drawing units of padding to the height only; the width
                        // is set to the unpadded box width.
                        const double VpPadFac = 30;
                        vi.Height = hei + VpPadFac;
                        vi.Width = wid;
                        vi.CenterPoint = cPt;

                        ed.SetCurrentView(vi);
                        tr.Commit();
                    }

                }
            }
        }
    }
}
