/*
 * Builds a terrain model and marks features on it inside AutoCAD: Delaunay triangulates a list of
 * x, y, z points and hands the triangles to draw_mesh, which draws yellow contour segments, green
 * closed 3D polylines for triangles within a side-length limit, and one polyface mesh. Agrupa
 * grows each selected lightweight polyline outward by a fixed distance, unions the results,
 * shrinks the union back and writes it to a shapefile. pocas_linhas and bolhas_linhas sample the
 * first Civil 3D surface along selected polylines and mark local dips or peaks. pocas_terreno
 * marks surface vertices with no lower neighbour. Every marker is placed through CriaPontoPoca,
 * which commits its own transaction for each point.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace MELROVAN
{
    public partial class PARALELISMO : Form
    {
        /// <summary>
        /// Incremental (Bowyer–Watson) triangulation: each point removes the triangles whose
        /// circumcircle contains it and is joined to the edges of the cavity that remains. DV is
        /// the contour interval and MAXSZ the longest side a triangle may have to be drawn as a
        /// face. Both are passed on to draw_mesh. Fewer than 3 or more than 32767 input points
        /// return without drawing anything, and the upper limit matches the short vertex indices
        /// used by the face records.
        /// </summary>
        public void Delaunay(List<List<double>> PTLST, double DV, double MAXSZ)
        {
            int npts = PTLST.Count;
            if (npts < 3)
            {
                return;
            }
            if (npts > 32767)
            {
                return;
            }

            int i;
            int j;
            int k = 0;
            int m;
            int nmax;
            // Fixed size: room for up to 32767 points plus the three enclosing vertices appended
            // after them.
            double[] x = new double[32770], y = new double[32770], z = new double[32770];

            /* Pesquisa por pontos que estejam no mesmo lugar */
            int src = 0;
            // Copies points in and drops any that repeat an earlier x, y (z is ignored). On a
            // duplicate, i and npts step back while src moves on, so the next source point
            // overwrites the slot. For A, B, A, C the third point is discarded and C lands in slot
            // 2, leaving npts = 3.
            for (i = 0; i < npts; i++, src++)
            {
                x[i] = PTLST[src][0];
                y[i] = PTLST[src][1];
                z[i] = PTLST[src][2];

                for (j = 0; j < i; j++)
                {
                    if ((x[i] == x[j]) && (y[i] == y[j]))
                    {
                        i--;
                        npts--;
                        break;
                    }
                }
            }

            // Triangle table: tri1/tri2/tri3 hold vertex indices, and Xcentro/Ycentro/raiocentro
            // hold each triangle's circumcircle as filled in by circum. Entries 0..nmax-1 are
            // live. edge1/edge2 collect the cavity edges for the point being inserted.
            var tri1 = new int[65535];
            var tri2 = new int[65535];
            var tri3 = new int[65535];
            double[] Xcentro = new double[65535];
            double[] Ycentro = new double[65535];
            double[] raiocentro = new double[65535];
            double xmin, xmax;
            double dx, dy, xmed, ymed;
            double px4, py4, px5, py5, px6, py6;
            double zmin, zmax;
            var edge1 = new int[65535];
            var edge2 = new int[65535];

            /* determina os pontos limites da nuvem de pontos */
            xmin = x[0];
            xmax = xmin;
            double ymin = y[0];
            double ymax = ymin;
            zmin = z[0];
            zmax = zmin;

            for (i = 0; i < npts; ++i)
            {
                if (x[i] < xmin) xmin = x[i];
                if (x[i] > xmax) xmax = x[i];
                if (y[i] < ymin) ymin = y[i];
                if (y[i] > ymax) ymax = y[i];
                if (z[i] < zmin) zmin = z[i];
                if (z[i] > zmax) zmax = z[i];
            }


            // IEEERemainder rounds to the nearest multiple, so zmin snaps to the closest multiple
            // of DV, above or below. With DV = 5, 103.7 becomes 105 and 101.2 becomes 100. Contour
            // levels start there.
            zmin = zmin - Math.IEEERemainder(zmin, DV);


            /* Determina as coordenadas x e y do centro */

            dx = xmax - xmin;
            dy = ymax - ymin;

            xmed = (xmin + xmax) / 2.0;
            ymed = (ymin + ymax) / 2.0;


            /* Determina os 3 pontos de contorno */

            // ponto 4 

            i = npts;
            // Three vertices far outside the point cloud form one triangle that encloses every
            // point, so each insertion lands inside some existing triangle. They take indices
            // npts, npts+1 and npts+2, which is what the cleanup after the main loop tests for.
            x[i] = xmed - 90 * (dx + dy) - 100;
            y[i] = ymed - 50 * (dx + dy) - 100.0;
            z[i] = 0;

            tri1[0] = i;

            i += 1;
            x[i] = xmed + 90 * (dx + dy) + 100.0;
            y[i] = ymed - 50 * (dx + dy) - 100.0;
            z[i] = 0;

            tri2[0] = i;

            i += 1;
            x[i] = xmed;
            y[i] = ymed + 100.0 * (dx + dy + 1);
            z[i] = 0;

            tri3[0] = i;

            // Determina o centro e raio dos circulos circunscritos


            px4 = x[tri1[0]];
            py4 = y[tri1[0]];
            px5 = x[tri2[0]];
            py5 = y[tri2[0]];
            px6 = x[tri3[0]];
            py6 = y[tri3[0]];

            circum(px4, py4, px5, py5, px6, py6, ref Xcentro[0], ref Ycentro[0], ref raiocentro[0]);


            /* Determina as triangulacoes */

            nmax = 1;

            k = 0;

            // For each point, every triangle whose circumcircle strictly contains it is removed,
            // and its three edges are kept in the triangle's own vertex order.
            for (i = 0; i < npts; ++i)
            {

                int nadj = 0;
                double xx = x[i];
                double yy = y[i];

                for (j = 0; j < nmax; ++j)
                {
                    double d1 = Xcentro[j] - xx;
                    double d2 = Ycentro[j] - yy;
                    double h = d1 * d1 + d2 * d2; // distancia do ponto ao centro do circulo
                    // Compares the squared distance h with raiocentro exactly as circum stored it.
                    if (h < raiocentro[j])
                    {
                        edge1[nadj] = tri1[j];
                        edge2[nadj] = tri2[j];

                        nadj++;

                        edge1[nadj] = tri2[j];
                        edge2[nadj] = tri3[j];
                        nadj++;

                        edge1[nadj] = tri3[j];
                        edge2[nadj] = tri1[j];
                        nadj++;

                        /* Remove o triangulo j */

                        nmax--;
                        tri1[j] = tri1[nmax];
                        tri2[j] = tri2[nmax];
                        tri3[j] = tri3[nmax];
                        Xcentro[j] = Xcentro[nmax];
                        Ycentro[j] = Ycentro[nmax];
                        raiocentro[j] = raiocentro[nmax];
                        j--;

                    }
                }


                /*** Procura repetidos **/

                for (j = 0; j < nadj - 1; j++)
                {
                    for (m = j + 1; m < nadj; m++)
                    {
                        if ((edge1[j] == edge2[m]) && (edge2[j] == edge1[m]))
                        {
                            edge1[j] = edge2[j] = edge1[m] = edge2[m] = -1;
                        }

                    }
                }


                // Each surviving outline edge, joined to point i, becomes a new triangle at the
                // end of the table. Keeping the edge's direction keeps vertex order consistent for
                // the shared-edge test on later points.
                for (j = 0; j < nadj; j++)
                {
                    if (edge1[j] < 0 || edge2[j] < 0) continue;


                    tri1[nmax] = edge1[j];
                    tri2[nmax] = edge2[j];
                    tri3[nmax] = i;


                    // k counts the times circum returns false for a new triangle.
                    if (!circum(x[tri1[nmax]], y[tri1[nmax]],
                             x[tri2[nmax]], y[tri2[nmax]],
                             x[tri3[nmax]], y[tri3[nmax]],
                             ref Xcentro[nmax],
                             ref Ycentro[nmax],
                             ref raiocentro[nmax])) k += 1;

                    nmax++;
                }
            }

            /* Retira o triangulo que tem os vertices dos pontos
             * de contorno
             */
            for (i = 0; i < nmax; ++i)
            {
                if (tri1[i] >= npts
                 || tri2[i] >= npts
                 || tri3[i] >= npts)
                {
                    nmax--;
                    tri1[i] = tri1[nmax];
                    tri2[i] = tri2[nmax];
                    tri3[i] = tri3[nmax];

                    Xcentro[i] = Xcentro[nmax];
                    Ycentro[i] = Ycentro[nmax];
                    raiocentro[i] = raiocentro[nmax];

                    i--;
                }
            }
            draw_mesh(npts, nmax, x, y, z, tri1, tri2, tri3, MAXSZ, zmin, zmax, DV);
        
        }

        /// <summary>
        /// Draws three things from the triangle table: contour segments for each triangle, closed
        /// 3D polylines for compact triangles, and a single polyface mesh of all triangles.
        /// pt1/pt2/pt3 index into ptx/pty/ptz, and only the first npts points and ntri triangles
        /// are read.
        /// </summary>
        public void draw_mesh(int npts, int ntri, double[] ptx, double[] pty, double[] ptz, int[] pt1, int[] pt2, int[] pt3, double MAXSZ, double zmin, double zmax, double DV)
        {
            Autodesk.AutoCAD.ApplicationServices.Document docm = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Autodesk.AutoCAD.DatabaseServices.Database dbase = docm.Database;
            Autodesk.AutoCAD.EditorInput.Editor edit = docm.Editor;

            Autodesk.AutoCAD.Geometry.Point3dCollection pts = new Autodesk.AutoCAD.Geometry.Point3dCollection();
            List<Autodesk.AutoCAD.Geometry.Point3dCollection> pts1 = new List<Autodesk.AutoCAD.Geometry.Point3dCollection>();
            for (int i = 0; i < npts; i++)
            {
                pts.Add(new Autodesk.AutoCAD.Geometry.Point3d(ptx[i], pty[i], ptz[i]));
            }
            for (int j = 0; j < ntri; j++)
            {
                // Horizontal side lengths and directions of the triangle's three edges, each taken
                // from its start vertex. They are used below to place contour crossings and to
                // filter faces by MAXSZ.
                double dist1 = Math.Sqrt(Math.Pow((pts[pt1[j]].X - pts[pt2[j]].X), 2) + Math.Pow((pts[pt1[j]].Y - pts[pt2[j]].Y), 2));
                double dist2 = Math.Sqrt(Math.Pow((pts[pt2[j]].X - pts[pt3[j]].X), 2) + Math.Pow((pts[pt2[j]].Y - pts[pt3[j]].Y), 2));
                double dist3 = Math.Sqrt(Math.Pow((pts[pt3[j]].X - pts[pt1[j]].X), 2) + Math.Pow((pts[pt3[j]].Y - pts[pt1[j]].Y), 2));

                double ang1 = Math.Atan2(pts[pt2[j]].Y - pts[pt1[j]].Y, pts[pt2[j]].X - pts[pt1[j]].X);
                double ang2 = Math.Atan2(pts[pt3[j]].Y - pts[pt2[j]].Y, pts[pt3[j]].X - pts[pt2[j]].X);
                double ang3 = Math.Atan2(pts[pt1[j]].Y - pts[pt3[j]].Y, pts[pt1[j]].X - pts[pt3[j]].X);



                // Levels start at the snapped zmin and step by DV while below zmax. If DV is zero
                // or negative, z never reaches zmax and the loop does not end.
                for (double z = zmin; z < zmax; z = z + DV)
                {
                    Autodesk.AutoCAD.Geometry.Point2dCollection pf = new Autodesk.AutoCAD.Geometry.Point2dCollection();
                    // The tests are strict, so an edge crosses a level only when its ends lie on
                    // opposite sides. A vertex exactly at the level gives no crossing on its
                    // edges.
                    if ((pts[pt1[j]].Z > z && pts[pt2[j]].Z < z) || (pts[pt2[j]].Z > z && pts[pt1[j]].Z < z))
                    {
                        // The crossing is placed by linear interpolation along the edge. For an
                        // edge rising from z 10 to z 20 over length 50, inc = 0.2 per unit, and
                        // level 12 gives acre = 2 / 0.2 = 10 units from the start vertex along
                        // ang1.
                        double inc1 = ((pts[pt2[j]].Z - pts[pt1[j]].Z) / dist1);
                        double acre1 = (z - pts[pt1[j]].Z) / inc1;
                        Autodesk.AutoCAD.Geometry.Point2d pnt1 = PolarPoints(new Autodesk.AutoCAD.Geometry.Point2d(pts[pt1[j]].X, pts[pt1[j]].Y), ang1, acre1);
                        pf.Add(pnt1);
                    }
                    if ((pts[pt2[j]].Z > z && pts[pt3[j]].Z < z) || (pts[pt3[j]].Z > z && pts[pt2[j]].Z < z))
                    {
                        double inc2 = (pts[pt3[j]].Z - pts[pt2[j]].Z) / dist2;
                        double acre2 = (z - pts[pt2[j]].Z) / inc2;
                        Autodesk.AutoCAD.Geometry.Point2d pnt2 = PolarPoints(new Autodesk.AutoCAD.Geometry.Point2d(pts[pt2[j]].X, pts[pt2[j]].Y), ang2, acre2);
                        pf.Add(pnt2);
                    }
                    if ((pts[pt3[j]].Z > z && pts[pt1[j]].Z < z) || (pts[pt1[j]].Z > z && pts[pt3[j]].Z < z))
                    {
                        double inc3 = (pts[pt1[j]].Z - pts[pt3[j]].Z) / dist3;
                        double acre3 = (z - pts[pt3[j]].Z) / inc3;
                        Autodesk.AutoCAD.Geometry.Point2d pnt3 = PolarPoints(new Autodesk.AutoCAD.Geometry.Point2d(pts[pt3[j]].X, pts[pt3[j]].Y), ang3, acre3);
                        pf.Add(pnt3);
                    }
                    // Only a triangle cut on exactly two edges yields a segment, drawn in colour
                    // index 2.
                    if (pf.Count == 2)
                    {
                        CriaPolilinha(pf, Autodesk.AutoCAD.Colors.Color.FromColorIndex(Autodesk.AutoCAD.Colors.ColorMethod.ByAci, 2));
                    }

                }
                // Keeps the triangle as a face only if none of its horizontal sides is longer than
                // MAXSZ. This leaves out long thin triangles on the hull.
                if (dist1 <= MAXSZ && dist2 <= MAXSZ && dist3 <= MAXSZ)
                {
                    pts1.Add(new Autodesk.AutoCAD.Geometry.Point3dCollection() { pts[pt1[j]], pts[pt2[j]], pts[pt3[j]] });

                }

            }
            foreach (Autodesk.AutoCAD.Geometry.Point3dCollection item in pts1)
            {
                // Each face is added to the current space through a direct Open rather than a
                // transaction, and the using blocks close the polyline, its vertices and the space
                // record. Appending vertices after AppendEntity means the polyline is already
                // database-resident when they are added.
                using (Autodesk.AutoCAD.DatabaseServices.Polyline3d poly = new Autodesk.AutoCAD.DatabaseServices.Polyline3d())
                {
                    poly.SetDatabaseDefaults();

                    //open the current space for write
                    using (Autodesk.AutoCAD.DatabaseServices.BlockTableRecord btr = dbase.CurrentSpaceId.Open(Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite) as Autodesk.AutoCAD.DatabaseServices.BlockTableRecord)
                    {
                        //add the new object to the current space
                        btr.AppendEntity(poly);
                        foreach (Autodesk.AutoCAD.Geometry.Point3d itep in item)
                        {
                            using (Autodesk.AutoCAD.DatabaseServices.PolylineVertex3d polyvert = new Autodesk.AutoCAD.DatabaseServices.PolylineVertex3d(itep))
                            {
                                poly.AppendVertex(polyvert);
                            }
                            poly.Color = Autodesk.AutoCAD.Colors.Color.FromColorIndex(Autodesk.AutoCAD.Colors.ColorMethod.ByAci, 3);
                            poly.Closed = true;
                        }
                    }

                }
            }
            // The polyface mesh goes to model space in one transaction. Vertices must be appended
            // before the face records that refer to them.
            Autodesk.AutoCAD.DatabaseServices.Transaction pl = dbase.TransactionManager.StartTransaction();
            using (pl)
            {
                Autodesk.AutoCAD.DatabaseServices.BlockTable bt = (Autodesk.AutoCAD.DatabaseServices.BlockTable)pl.GetObject(dbase.BlockTableId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead);
                Autodesk.AutoCAD.DatabaseServices.BlockTableRecord btr = (Autodesk.AutoCAD.DatabaseServices.BlockTableRecord)pl.GetObject(bt[Autodesk.AutoCAD.DatabaseServices.BlockTableRecord.ModelSpace], Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite);
                Autodesk.AutoCAD.DatabaseServices.PolyFaceMesh poly = new Autodesk.AutoCAD.DatabaseServices.PolyFaceMesh();
                btr.AppendEntity(poly);
                pl.AddNewlyCreatedDBObject(poly, true);
                for (int i = 0; i < npts; i++)
                {
                    Autodesk.AutoCAD.DatabaseServices.PolyFaceMeshVertex vert = new Autodesk.AutoCAD.DatabaseServices.PolyFaceMeshVertex(new Autodesk.AutoCAD.Geometry.Point3d(ptx[i], pty[i], ptz[i]));
                    poly.AppendVertex(vert);
                    pl.AddNewlyCreatedDBObject(vert, true);
                }
                for (int j = 0; j < ntri; j++)
                {
                    // Face records use 1-based vertex numbers, hence the + 1. The fourth index 0
                    // makes each record a triangle. The short cast is what limits the mesh to
                    // 32767 vertices.
                    Autodesk.AutoCAD.DatabaseServices.FaceRecord face = new Autodesk.AutoCAD.DatabaseServices.FaceRecord((short)(pt1[j] + 1), (short)(pt2[j] + 1), (short)(pt3[j] + 1), 0);
                    poly.AppendFaceRecord(face);
                    pl.AddNewlyCreatedDBObject(face, true);
                }

                pl.Commit();
            }
            Autodesk.AutoCAD.ApplicationServices.Core.Application.UpdateScreen();
        }


        /// <summary>
        /// Command "agru": lets the user select lightweight polylines. Each one becomes a polygon
        /// buffered out by buff, and the buffered polygons are unioned into one shape, which is
        /// then buffered back in by buff. Outlines closer than twice buff (40 units) merge, and the
        /// result keeps roughly the original edges elsewhere.
        /// </summary>
        [Autodesk.AutoCAD.Runtime.CommandMethod("agru")]
        public static void Agrupa()
        {

            Autodesk.AutoCAD.ApplicationServices.Document docm = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Autodesk.AutoCAD.EditorInput.Editor edit = docm.Editor;
            Autodesk.AutoCAD.DatabaseServices.Database dbase = docm.Database;

            DotSpatial.Data.FeatureSet vft = new DotSpatial.Data.FeatureSet(DotSpatial.Topology.FeatureType.Polygon);
            double buff = 20;
            Autodesk.AutoCAD.DatabaseServices.TypedValue[] acTypValAr = new Autodesk.AutoCAD.DatabaseServices.TypedValue[1];
            acTypValAr.SetValue(new Autodesk.AutoCAD.DatabaseServices.TypedValue((int)Autodesk.AutoCAD.DatabaseServices.DxfCode.Start, "LWPOLYLINE"), 0);
            Autodesk.AutoCAD.EditorInput.SelectionFilter acSelFtr = new Autodesk.AutoCAD.EditorInput.SelectionFilter(acTypValAr);

            acSSPrompt = edit.GetSelection(acSelFtr);

            if (acSSPrompt.Status == Autodesk.AutoCAD.EditorInput.PromptStatus.OK)
            {
                Autodesk.AutoCAD.EditorInput.SelectionSet acSSet = acSSPrompt.Value;
                Autodesk.AutoCAD.DatabaseServices.Transaction trans = dbase.TransactionManager.StartTransaction();
                using (trans)
                {
                    for (int n = 0; n < acSSet.Count; n++)
                    {
                        Autodesk.AutoCAD.DatabaseServices.ObjectId pId = acSSet.GetObjectIds()[n];
                        // Entities that do not cast to Polyline are skipped, and a polyline whose
                        // polygon or buffer throws is reported with a message and left out of the
                        // union.
                        var ent = trans.GetObject(pId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead) as Autodesk.AutoCAD.DatabaseServices.Polyline;

                        if (ent != null)
                        {
                            try
                            {
                                int numVert = ent.NumberOfVertices;
                                var coords = new DotSpatial.Topology.Coordinate[numVert];
                                for (int p = 0; p < numVert; p++)
                                {
                                    coords[p] = new DotSpatial.Topology.Coordinate(ent.GetPoint2dAt(p).X, ent.GetPoint2dAt(p).Y);
                                }

                                DotSpatial.Topology.Polygon polig = new DotSpatial.Topology.Polygon(coords);
                                vft.AddFeature(polig.Buffer(buff));

                            }
                            catch
                            {
                                edit.WriteMessage("Erro!");
                            }

                        }

                    }


                    // Unions the features one by one into fe, starting from the first. A union
                    // that throws is ignored, and fe keeps its earlier value.
                    DotSpatial.Data.FeatureSet vfta = new DotSpatial.Data.FeatureSet(DotSpatial.Topology.FeatureType.Polygon);
                    DotSpatial.Data.IFeature fe = vft.Features.Count > 0 ? (DotSpatial.Data.IFeature)vft.Features[0] : null;
                    for (int i = 1; i < vft.Features.Count; i++)
                    {
                        try
                        {
                            fe = DotSpatial.Data.FeatureExt.Union(vft.Features[i], fe);
                        }
                        catch { }
                    }
                    try
                    {
                        if (fe != null)
                        {
                            vfta.AddFeature(fe.Buffer(-buff));
                        }
                    }
                    catch { }

                    // The shapefile is written, overwriting any earlier file, only when the inward
                    // buffer produced a feature. Otherwise the previous result file is deleted so
                    // no stale output remains.
                    if (vfta.Features.Count > 0)
                    {
                        vfta.SaveAs("c:\\teltano\\agrocad\\data\\resultado.shp", true);
                    }
                    else
                    {
                        System.IO.File.Delete(@"c:\teltano\agrocad\data\resultado.shp");
                    }


                    // The transaction is only read from, so Commit just closes it cleanly.
                    trans.Commit();
                }

            }

        }

        /// <summary>
        /// Marks local dips and peaks along each selected polyline on the first surface in the
        /// Civil 3D document. SampleElevations gives points along the polyline, and each run of
        /// three consecutive samples is compared by the surface elevation at their x, y. Any
        /// AutoCAD exception is shown in a message box and the transaction is aborted.
        /// </summary>
        public static void pocas_linhas()
        {
            Autodesk.AutoCAD.ApplicationServices.Document docm = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Autodesk.AutoCAD.EditorInput.Editor edit = docm.Editor;
            Autodesk.AutoCAD.DatabaseServices.Database dbase = docm.Database;

            Autodesk.AutoCAD.DatabaseServices.TypedValue[] acTypValAr = new Autodesk.AutoCAD.DatabaseServices.TypedValue[1];
            acTypValAr.SetValue(new Autodesk.AutoCAD.DatabaseServices.TypedValue((int)Autodesk.AutoCAD.DatabaseServices.DxfCode.Start, "LWPOLYLINE"), 0);
            Autodesk.AutoCAD.EditorInput.SelectionFilter acSelFtr = new Autodesk.AutoCAD.EditorInput.SelectionFilter(acTypValAr);

            Autodesk.AutoCAD.EditorInput.PromptSelectionResult result = edit.GetSelection(acSelFtr);

            if (result.Status == Autodesk.AutoCAD.EditorInput.PromptStatus.OK)
            {
                Autodesk.AutoCAD.EditorInput.SelectionSet acSSet = result.Value;
                Autodesk.AutoCAD.DatabaseServices.Transaction trans = dbase.TransactionManager.StartTransaction();
                using (trans)
                {
                    try
                    {
                        Autodesk.AutoCAD.DatabaseServices.ObjectId idSup = default(Autodesk.AutoCAD.DatabaseServices.ObjectId);
                        // Always the first surface in the drawing's list. With no surfaces,
                        // indexing the empty list throws.
                        idSup = Autodesk.Civil.ApplicationServices.CivilApplication.ActiveDocument.GetSurfaceIds()[0];
                        var superficie = trans.GetObject(idSup, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite) as Autodesk.Civil.DatabaseServices.TinSurface;
                        if (superficie == null)
                        {
                            throw new Autodesk.AutoCAD.Runtime.Exception(Autodesk.AutoCAD.Runtime.ErrorStatus.WrongObjectType);
                        }

                        for (int n = 0; n < acSSet.Count; n++)
                        {
                            Autodesk.AutoCAD.DatabaseServices.ObjectId pId = acSSet.GetObjectIds()[n];
                            var ent = trans.GetObject(pId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite) as Autodesk.AutoCAD.DatabaseServices.Polyline;

                            if (ent != null)
                            {

                                Autodesk.AutoCAD.Geometry.Point3dCollection getpts = superficie.SampleElevations(pId);
                                if (getpts.Count > 2)
                                {
                                    // The middle sample of each triple is tested against its two
                                    // neighbours. Elevations 12, 10, 11 mark a red point (a dip),
                                    // and 10, 12, 11 mark a blue point (a peak). Equal neighbours
                                    // mark nothing because the tests are strict.
                                    for (int i = 2; i < getpts.Count; i++)
                                    {
                                        double y1 = superficie.FindElevationAtXY(getpts[i - 2].X, getpts[i - 2].Y);
                                        double y2 = superficie.FindElevationAtXY(getpts[i - 1].X, getpts[i - 1].Y);
                                        double y3 = superficie.FindElevationAtXY(getpts[i].X, getpts[i].Y);
                                        if (y1 > y2 && y3 > y2)
                                        {
                                            CriaPontoPoca(getpts[i - 1], Autodesk.AutoCAD.Colors.Color.FromRgb(255, 0, 0));
                                        }


                                        if (y1 < y2 && y3 < y2)
                                        {
                                            CriaPontoPoca(getpts[i - 1], Autodesk.AutoCAD.Colors.Color.FromRgb(0, 0, 255));
                                        }
                                    }

                                }

                            }

                        }
                        // The surface was opened for write, and Rebuild runs before the commit
                        // that saves all the markers.
                        superficie.Rebuild();
                        trans.Commit();
                    }
                    catch (Autodesk.AutoCAD.Runtime.Exception ex)
                    {
                        System.Windows.Forms.MessageBox.Show(ex.Message.ToString());
                        trans.Abort();
                    }
                }

            }
            // Restores the default cursor whether or not the selection succeeded.
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
        }

        /// <summary>
        /// Same walk as pocas_linhas, but only peaks are marked, with blue points.
        /// </summary>
        public static void bolhas_linhas()
        {
            Autodesk.AutoCAD.ApplicationServices.Document docm = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Autodesk.AutoCAD.EditorInput.Editor edit = docm.Editor;
            Autodesk.AutoCAD.DatabaseServices.Database dbase = docm.Database;

            Autodesk.AutoCAD.DatabaseServices.TypedValue[] acTypValAr = new Autodesk.AutoCAD.DatabaseServices.TypedValue[1];
            acTypValAr.SetValue(new Autodesk.AutoCAD.DatabaseServices.TypedValue((int)Autodesk.AutoCAD.DatabaseServices.DxfCode.Start, "LWPOLYLINE"), 0);
            Autodesk.AutoCAD.EditorInput.SelectionFilter acSelFtr = new Autodesk.AutoCAD.EditorInput.SelectionFilter(acTypValAr);

            Autodesk.AutoCAD.EditorInput.PromptSelectionResult result = edit.GetSelection(acSelFtr);

            if (result.Status == Autodesk.AutoCAD.EditorInput.PromptStatus.OK)
            {
                Autodesk.AutoCAD.EditorInput.SelectionSet acSSet = result.Value;
                Autodesk.AutoCAD.DatabaseServices.Transaction trans = dbase.TransactionManager.StartTransaction();
                using (trans)
                {
                    try
                    {
                        Autodesk.AutoCAD.DatabaseServices.ObjectId idSup = default(Autodesk.AutoCAD.DatabaseServices.ObjectId);
                        idSup = Autodesk.Civil.ApplicationServices.CivilApplication.ActiveDocument.GetSurfaceIds()[0];
                        var superficie = trans.GetObject(idSup, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite) as Autodesk.Civil.DatabaseServices.TinSurface;
                        if (superficie == null)
                        {
                            throw new Autodesk.AutoCAD.Runtime.Exception(Autodesk.AutoCAD.Runtime.ErrorStatus.WrongObjectType);
                        }

                        for (int n = 0; n < acSSet.Count; n++)
                        {
                            Autodesk.AutoCAD.DatabaseServices.ObjectId pId = acSSet.GetObjectIds()[n];
                            var ent = trans.GetObject(pId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite) as Autodesk.AutoCAD.DatabaseServices.Polyline;

                            if (ent != null)
                            {

                                Autodesk.AutoCAD.Geometry.Point3dCollection getpts = superficie.SampleElevations(pId);
                                if (getpts.Count > 2)
                                {
                                    for (int i = 2; i < getpts.Count; i++)
                                    {
                                        double y1 = superficie.FindElevationAtXY(getpts[i - 2].X, getpts[i - 2].Y);
                                        double y2 = superficie.FindElevationAtXY(getpts[i - 1].X, getpts[i - 1].Y);
                                        double y3 = superficie.FindElevationAtXY(getpts[i].X, getpts[i].Y);
                                        // A sample is a peak only when both neighbours are
                                        // strictly lower. For 10, 12, 11 the middle sample is
                                        // marked.
                                        if (y1 < y2 && y3 < y2)
                                        {
                                            CriaPontoPoca(getpts[i - 1], Autodesk.AutoCAD.Colors.Color.FromRgb(0, 0, 255));
                                        }
                                    }

                                }

                            }

                        }
                        superficie.Rebuild();
                        trans.Commit();
                    }
                    catch (Autodesk.AutoCAD.Runtime.Exception ex)
                    {
                        System.Windows.Forms.MessageBox.Show(ex.Message.ToString());
                        trans.Abort();
                    }
                }

            }
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
        }

        /// <summary>
        /// Adds one coloured point entity at PT to model space in its own committed transaction, so
        /// each marker is saved even when the caller's transaction is still open. Callers pass red
        /// for dips and blue for peaks.
        /// </summary>
        public static void CriaPontoPoca(Autodesk.AutoCAD.Geometry.Point3d PT, Autodesk.AutoCAD.Colors.Color COR)
        {
            Autodesk.AutoCAD.DatabaseServices.Database dmc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;
            Autodesk.AutoCAD.DatabaseServices.BlockTable bt;

            using (Autodesk.AutoCAD.DatabaseServices.Transaction trans = dmc.TransactionManager.StartTransaction())
            {
                bt = trans.GetObject(dmc.BlockTableId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead) as Autodesk.AutoCAD.DatabaseServices.BlockTable;
                Autodesk.AutoCAD.DatabaseServices.BlockTableRecord btr = trans.GetObject(bt[Autodesk.AutoCAD.DatabaseServices.BlockTableRecord.ModelSpace], Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite) as Autodesk.AutoCAD.DatabaseServices.BlockTableRecord;
                using (Autodesk.AutoCAD.DatabaseServices.DBPoint pt2 = new Autodesk.AutoCAD.DatabaseServices.DBPoint(new Autodesk.AutoCAD.Geometry.Point3d(PT.X, PT.Y, PT.Z)))
                {

                    pt2.Color = COR;
                    btr.AppendEntity(pt2);
                    trans.AddNewlyCreatedDBObject(pt2, true);
                }

                // Point style and size are drawing-wide settings rather than per point. Setting
                // them on every call makes all points in the drawing, old and new, take this look.
                dmc.Pdmode = 34;
                dmc.Pdsize = -5;

                trans.Commit();
            }

        }

        /// <summary>
        /// Command "k46364": walks every vertex of the first surface and marks in red each one that
        /// no connected edge reaches below. The edges touching a vertex include the vertex itself,
        /// and a neighbour at equal height does not disqualify it, so flat spots are marked as
        /// well. Any AutoCAD exception is shown in a message box and the transaction is aborted.
        /// </summary>
        [Autodesk.AutoCAD.Runtime.CommandMethod("k46364")]
        public static void pocas_terreno()
        {

            Autodesk.AutoCAD.ApplicationServices.Document docm = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Autodesk.AutoCAD.EditorInput.Editor edit = docm.Editor;
            Autodesk.AutoCAD.DatabaseServices.Database dbase = docm.Database;
            Autodesk.AutoCAD.DatabaseServices.Transaction trans = dbase.TransactionManager.StartTransaction();
            using (trans)
            {
                try
                {
                    //Access as current tin surface
                    Autodesk.AutoCAD.DatabaseServices.ObjectId idSup = Autodesk.Civil.ApplicationServices.CivilApplication.ActiveDocument.GetSurfaceIds()[0];
                    var superficie = trans.GetObject(idSup, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite) as Autodesk.Civil.DatabaseServices.TinSurface;
                    if (superficie == null)
                    {
                        throw new Autodesk.AutoCAD.Runtime.Exception(Autodesk.AutoCAD.Runtime.ErrorStatus.WrongObjectType);
                    }
                    foreach (Autodesk.Civil.DatabaseServices.TinSurfaceVertex supVert in superficie.Vertices)
                    {
                        //now find the edges connecting to this vertex
                        Autodesk.Civil.DatabaseServices.TinSurfaceEdgeCollection myEdges = supVert.Edges;
                        Autodesk.AutoCAD.Geometry.Point3d ponto = supVert.Location;
                        bool teste = true;
                        foreach (Autodesk.Civil.DatabaseServices.TinSurfaceEdge myEdge in myEdges)
                        {
                            // The test checks both ends because an edge lists the current vertex
                            // at either Vertex1 or Vertex2. Any strictly lower end rules the
                            // vertex out, and the loop stops at the first one.
                            if ((myEdge.Vertex1.Location.Z < ponto.Z) || (myEdge.Vertex2.Location.Z < ponto.Z))
                            {
                                teste = false;
                                break;
                            }
                        }
                        if (teste)
                        {
                            CriaPontoPoca(ponto, Autodesk.AutoCAD.Colors.Color.FromRgb(255, 0, 0));
                        }

                    }

                    superficie.Rebuild();
                    trans.Commit();

                }
                catch (Autodesk.AutoCAD.Runtime.Exception ex)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message.ToString());
                    trans.Abort();
                }
            }
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;

        }
    }
}
