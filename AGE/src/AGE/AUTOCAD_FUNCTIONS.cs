using System.Collections.Generic;
using System;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.EditorInput;
using System.Windows.Forms;
using Autodesk.AutoCAD.Geometry;
using System.Data;
using NetTopologySuite.Algorithm;
using NetTopologySuite.Algorithm.Locate;
using NetTopologySuite.Operation.Union;
using NetTopologySuite.Geometries;
using AGK_Translation_Loader;
using Point3d = Autodesk.AutoCAD.Geometry.Point3d;
using Plane = Autodesk.AutoCAD.Geometry.Plane;
using Point2d = Autodesk.AutoCAD.Geometry.Point2d;
using Line3d = Autodesk.AutoCAD.Geometry.Line3d;
using Vector3d = Autodesk.AutoCAD.Geometry.Vector3d;
using Point3dCollection = Autodesk.AutoCAD.Geometry.Point3dCollection;

namespace AGE
{
	public partial class AUTOCAD
	{
        // cria as curvas de nível
        public void DNY(double DV, double MAXTRI)
        {
            Cria_Layer(SYNOREL.LAY_CONTOURS, SYNOREL.RGB_CONTOURS);
            // pega o documento AutoCAD
            var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            var db = doc.Database;
            var ed = doc.Editor;

            // extrai a lista de pontos aos quais estão associadas as cotas
            List<CoordinateZ> pto_list = new List<CoordinateZ>();

            // Define the filter to select only points
            TypedValue[] filterlist = new TypedValue[1] {
            new TypedValue((int)DxfCode.Start, "POINT") };
            SelectionFilter filter = new SelectionFilter(filterlist);

            // Prompt the user to select points
            PromptSelectionOptions promptOptions = new PromptSelectionOptions();
            promptOptions.MessageForAdding = "Select Points:";
            promptOptions.AllowDuplicates = false;
            PromptSelectionResult selectionResult = ed.GetSelection(promptOptions, filter);

            // Check if the selection was successful
            if (selectionResult.Status == PromptStatus.Cancel) { return; }
            else if (selectionResult.Status == PromptStatus.Error) { return; }

            // extrai os pontos digitalizados
            SelectionSet selectedPoints = selectionResult.Value;
            int npts = selectedPoints.Count;
            // Triangulation needs at least three points. Above 500000 the command stops before
            // reading any point.
            if (npts < 3) { ed.WriteMessage("Minimum 3 points must be selected!"); return; }
            else if (npts > 500000) { ed.WriteMessage("Maximum nuber of points exceeded!"); return; }

            ObjectId[] pointObjectIds = selectedPoints.GetObjectIds();
            using (Transaction transaction = db.TransactionManager.StartTransaction())
            {
                for (int i = 0; i < npts; i++)
                {
                    // The POINT filter on the selection means every id here is a DBPoint.
                    DBPoint pointEnt = transaction.GetObject(pointObjectIds[i], OpenMode.ForRead) as DBPoint;
                    pto_list.Add(new CoordinateZ(pointEnt.Position[0], pointEnt.Position[1], pointEnt.Position[2]));
                }
                // DV is the contour spacing and MAXTRI is passed through to the contour builder
                // unchanged.
                List<SYNOREL.CNIVEL> cnivel = SYNOREL.AGE_CREATE_CONTOURS(pto_list, DV, MAXTRI);
                for (int i = 0; i < cnivel.Count; i++)
                {
                    List<Coordinate> clist = new List<Coordinate>();
                    // Z is dropped from the vertices, and the level elevation is passed separately
                    // as COTA.
                    foreach (Coordinate k in cnivel[i].COORDS) clist.Add(new Coordinate(k.X, k.Y));
                    CriaPlineLayer(clist, SYNOREL.LAY_CONTOURS, 0, false, cnivel[i].COTA);
                }
                // The contour polylines are created while this transaction is open, before the
                // commit.
                transaction.Commit();
            }
        }

        // desenha as triangulações
        public void draw_mesh(int npts, int ntri, double[] ptx, double[] pty, double[] ptz, int[] pt1, int[] pt2, int[] pt3, double MAXSZ, double zmin, double zmax, double DV)
        {
            // pega o documento AutoCAD
            var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            var db = doc.Database;
            var ed = doc.Editor;
            Point3dCollection pto = new Point3dCollection();
            List<Point3dCollection> listpt3d = new List<Point3dCollection>();
            for (int i = 0; i < npts; i++) pto.Add(new Point3d(ptx[i], pty[i], ptz[i]));

            List<double> cnivel = new List<double>();
            List<List<List<CoordinateZ>>> lcontour = new List<List<List<CoordinateZ>>>();
            for (int i = 0; i < ntri; i++)
            {
                // These are plan (XY) edge lengths and bearings. Z is used only for the crossing
                // test and the interpolation.
                double dist12 = Math.Sqrt(Math.Pow(pto[pt1[i]].X - pto[pt2[i]].X, 2) + Math.Pow(pto[pt1[i]].Y - pto[pt2[i]].Y, 2));
                double dist23 = Math.Sqrt(Math.Pow(pto[pt2[i]].X - pto[pt3[i]].X, 2) + Math.Pow(pto[pt2[i]].Y - pto[pt3[i]].Y, 2));
                double dist31 = Math.Sqrt(Math.Pow(pto[pt3[i]].X - pto[pt1[i]].X, 2) + Math.Pow(pto[pt3[i]].Y - pto[pt1[i]].Y, 2));
                double alfa12 = (Math.Atan2(pto[pt2[i]].Y - pto[pt1[i]].Y, pto[pt2[i]].X - pto[pt1[i]].X));
                double alfa23 = (Math.Atan2(pto[pt3[i]].Y - pto[pt2[i]].Y, pto[pt3[i]].X - pto[pt2[i]].X));
                double alfa31 = (Math.Atan2(pto[pt1[i]].Y - pto[pt3[i]].Y, pto[pt1[i]].X - pto[pt3[i]].X));
                int p = 0;
                // DV must be greater than zero or this loop never ends. Levels run from zmin up to
                // but not including zmax. Example: zmin=100, zmax=102, DV=0.5 gives 100, 100.5,
                // 101 and 101.5.
                for (double j = zmin; j < zmax; j += DV)
                {
                    // Every triangle builds j by the same repeated additions from zmin, so each
                    // level is the same double every time and Contains finds it. lcontour is kept
                    // index-parallel to cnivel, so p addresses the segment list of level j.
                    if (!cnivel.Contains(j)) { cnivel.Add(j); lcontour.Add(new List<List<CoordinateZ>>()); p = cnivel.Count - 1; }
                    else { p = cnivel.IndexOf(j); }
                    List<Coordinate> pint = new List<Coordinate>();

                    // Crossings use strict inequalities, so a vertex lying exactly on level j
                    // gives no point on its two edges. That triangle can then yield 0, 1 or 3
                    // points, and only the case of exactly 2 becomes a segment.
                    if (pto[pt1[i]].Z > j && pto[pt2[i]].Z < j || pto[pt2[i]].Z > j && pto[pt1[i]].Z < j)
                    {
                        double slope = (pto[pt2[i]].Z - pto[pt1[i]].Z) / (dist12);
                        // This is the horizontal distance from the first vertex along the edge to
                        // level j. Example: z1=10, z2=14, dist12=8 gives slope 0.5, so j=12 gives
                        // dist 4, the midpoint. The slope is never zero here because a strict
                        // crossing needs z1 and z2 to differ.
                        double dist = (j - pto[pt1[i]].Z) / (slope);
                        Coordinate ptf = SYNOREL.PolarPoints(new Coordinate(pto[pt1[i]].X, pto[pt1[i]].Y), alfa12, dist);
                        pint.Add(ptf);
                    }
                    if (pto[pt2[i]].Z > j && pto[pt3[i]].Z < j || pto[pt3[i]].Z > j && pto[pt2[i]].Z < j)
                    {
                        double slope = (pto[pt3[i]].Z - pto[pt2[i]].Z) / (dist23);
                        double dist = (j - pto[pt2[i]].Z) / (slope);
                        Coordinate ptf = SYNOREL.PolarPoints(new Coordinate(pto[pt2[i]].X, pto[pt2[i]].Y), alfa23, dist);
                        pint.Add(ptf);
                    }
                    if (pto[pt3[i]].Z > j && pto[pt1[i]].Z < j || pto[pt1[i]].Z > j && pto[pt3[i]].Z < j)
                    {
                        double slope = (pto[pt1[i]].Z - pto[pt3[i]].Z) / (dist31);
                        double dist = (j - pto[pt3[i]].Z) / (slope);
                        Coordinate ptf = SYNOREL.PolarPoints(new Coordinate(pto[pt3[i]].X, pto[pt3[i]].Y), alfa31, dist);
                        pint.Add(ptf);
                    }
                    if (pint.Count == 2)
                    {
                        List<CoordinateZ> segment = new List<CoordinateZ>();
                        segment.Add(new CoordinateZ(pint[0].X, pint[0].Y, 0));
                        segment.Add(new CoordinateZ(pint[1].X, pint[1].Y, 0));
                        lcontour[p].Add(segment);
                    }
                }

                // Triangles with any edge longer than MAXSZ are left out of listpt3d, but they
                // have already contributed contour segments above.
                if (dist12 <= MAXSZ && dist23 <= MAXSZ && dist31 <= MAXSZ)
                {
                    listpt3d.Add(
                        new Point3dCollection(new Point3d[] { pto[pt1[i]], pto[pt2[i]], pto[pt3[i]] })
                        );
                }
            }

            for (int i = 0; i < lcontour.Count; i++)
            {
                // Segments are joined per level, so lines of different elevations are never
                // merged.
                List<List<Coordinate>> lcontourlist = SYNOREL.AGK_JOIN_LINES(lcontour[i]);
                foreach (List<Coordinate> l in lcontourlist)
                {
                    List<Coordinate> l2 = new List<Coordinate>();
                    // Z is dropped, and the curves are drawn with color index 2 without the level
                    // value, unlike DNY, which passes COTA.
                    foreach (Coordinate c in l) l2.Add(new Coordinate(c.X, c.Y));
                    CriaPolilinha(l2, Autodesk.AutoCAD.Colors.Color.FromColorIndex(Autodesk.AutoCAD.Colors.ColorMethod.ByAci, 2)); 
                }
            }
            Autodesk.AutoCAD.ApplicationServices.Core.Application.UpdateScreen();
        }

        // geração das curvas suavizadas a partir das polilinhas selecionadas
        [CommandMethod("SUAVE")]
        public void Suave()
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Editor ed = doc.Editor;
            Database db = doc.Database;

            // Set up the filter to select only polylines
            TypedValue[] filterList = new TypedValue[1];
            filterList.SetValue(new TypedValue((int)DxfCode.Start, "LWPOLYLINE"), 0);
            SelectionFilter filter = new SelectionFilter(filterList);
            // Entities that are not lightweight polylines are skipped by the null check below.
            PromptSelectionResult selRes = ed.GetSelection();

            // Check if the user made a selection
            List<List<double>> XCOORDS = new List<List<double>>();
            List<List<double>> YCOORDS = new List<List<double>>();
            if (selRes.Status == PromptStatus.OK)
            {
                SelectionSet selSet = selRes.Value;

                // Start a transaction to read the selected objects
                Transaction trans = db.TransactionManager.StartTransaction();
                using (trans)
                {
                    try
                    {
                        // Loop through the selected objects and collect the vertices of each polyline
                        Cursor.Current = Cursors.Default;
                        for (int i = 0; i < selSet.Count; i++)
                        {
                            ObjectId objId = selSet.GetObjectIds()[i];
                            DBObject obj = trans.GetObject(objId, OpenMode.ForRead) as DBObject;
                            Polyline pl = obj as Polyline;
                            List<List<Coordinate>> XY_SIMPLES = new List<List<Coordinate>>();

                            // Check if the object is a polyline
                            if (pl != null)
                            {
                                List<double> XCOORD = new List<double>();
                                List<double> YCOORD = new List<double>();
                                for (int j = 0; j < pl.NumberOfVertices; j++)
                                {
                                    XCOORD.Add(pl.GetPoint2dAt(j).X);
                                    YCOORD.Add(pl.GetPoint2dAt(j).Y);
                                }
                                // Polylines with fewer than two vertices are skipped, because
                                // interpolation needs at least two points.
                                if (pl.NumberOfVertices > 1)
                                {
                                    XCOORDS.Add(XCOORD);
                                    YCOORDS.Add(YCOORD);
                                }
                            }
                        }
                        Cursor.Current = Cursors.Default;
                        // Vertex coordinates are copied into plain lists before the commit, so the
                        // drawing below does not read from the polylines.
                        trans.Commit();

                        for (int k = 0; k < XCOORDS.Count; k++)
                        {
                            // The output has ten times as many points as the source. Example: 5
                            // vertices give 50 interpolated points.
                            var (x, y) = SYNOREL.InterpolateXY(XCOORDS[k].ToArray(), YCOORDS[k].ToArray(), XCOORDS[k].Count*10);
                            List<Coordinate> COORDS_INTERPOLATED = new List<Coordinate>();
                            for (int kk = 0; kk < x.Length; kk++) COORDS_INTERPOLATED.Add(new Coordinate(x[kk], y[kk]));
                            // Smoothed curves always go to layer "0", open and at elevation 0,
                            // whatever the layer or closed state of the source.
                            CriaPlineLayer(COORDS_INTERPOLATED, "0", 0, false, 0);
                        }
                    }
                    catch (Autodesk.AutoCAD.Runtime.Exception ex)
                    {
                        MessageBox.Show(ex.Message);
                        trans.Abort();
                    }
                }
            }
        }
        
        // suavização de linhas utilizando o método das Bezier Splines consagrado por Pierre Bezier na fábrica da RENAULT em 1962 e depois utilizado intensamente em CAD
        public void bezier_spline(double SPCSAMPLES, double MINSPC, double MAXSPC, double MINANG, double LENFAC, bool APAG)
        {
            // Get the current document and database
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Editor ed = doc.Editor;
            Database db = doc.Database;
            ed.WriteMessage(I18n.TXT("@GOFARM_string3"));
            TypedValue[] filterList = new TypedValue[1];
            filterList.SetValue(new TypedValue((int)DxfCode.Start, "LWPOLYLINE"), 0);
            SelectionFilter filter = new SelectionFilter(filterList);
            PromptSelectionResult selRes = ed.GetSelection();
            if (selRes.Status == PromptStatus.OK)
            {
                SelectionSet selSet = selRes.Value;
                Transaction trans = db.TransactionManager.StartTransaction();
                using (trans)
                {
                    try
                    {
                        Cursor.Current = Cursors.Default;
                        for (int i = 0; i < selSet.Count; i++)
                        {
                            ObjectId objId = selSet.GetObjectIds()[i];
                            // The polyline is opened for write because it may be erased below.
                            DBObject obj = trans.GetObject(objId, OpenMode.ForWrite) as DBObject;
                            Polyline pl = obj as Polyline;
                            List<Coordinate> XY = new List<Coordinate>();
                            if (pl != null)
                            {
                                string cama = pl.Layer;
                                // The new curve keeps the source layer and closed state.
                                bool CLOSED = pl.Closed;
                                List<Coordinate> c = new List<Coordinate>();
                                for (int j = 0; j < pl.NumberOfVertices; j++) c.Add(new Coordinate(pl.GetPoint2dAt(j).X, pl.GetPoint2dAt(j).Y));
                                List<Coordinate> cbez = SYNOREL.AGE_SMOOTH_CURVE(c, SPCSAMPLES, MINSPC, MAXSPC, MINANG, LENFAC, 0);
                                // An empty smoothing result leaves the source polyline in place
                                // and draws nothing.
                                if (cbez.Count > 0)
                                {
                                    foreach (Coordinate cc in cbez) XY.Add(new Coordinate(cc.X, cc.Y));
                                    CriaPlineLayer(XY, cama, 0,CLOSED,0);
                                    // With APAG false the original and the smoothed curve both
                                    // remain.
                                    if(APAG) pl.Erase(true);
                                }
                            }
                        }
                        trans.Commit();
                    }
                    catch (Autodesk.AutoCAD.Runtime.Exception ex)
                    {
                        MessageBox.Show(ex.Message);
                        trans.Abort();
                    }
                }
            }
        }

        // deslocamento da linha (transforma, por exemplo, as GUIDELINES em CROPLINES)
        public void offset_curve(double SPC)
        {
            // Get the current document and database
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Editor ed = doc.Editor;
            Database db = doc.Database;
            ed.WriteMessage(I18n.TXT("@GOFARM_string3"));
            TypedValue[] filterList = new TypedValue[1];
            filterList.SetValue(new TypedValue((int)DxfCode.Start, "LWPOLYLINE"), 0);
            SelectionFilter filter = new SelectionFilter(filterList);
            PromptSelectionResult selRes = ed.GetSelection();
            if (selRes.Status == PromptStatus.OK)
            {
                SelectionSet selSet = selRes.Value;
                Transaction trans = db.TransactionManager.StartTransaction();
                using (trans)
                {

                    try
                    {
                        Cursor.Current = Cursors.Default;
                        for (int i = 0; i < selSet.Count; i++)
                        {
                            ObjectId objId = selSet.GetObjectIds()[i];
                            // Read access is enough here because the source polyline is never
                            // modified.
                            DBObject obj = trans.GetObject(objId, OpenMode.ForRead) as DBObject;
                            Polyline pl = obj as Polyline;
                            if (pl != null)
                            {
                                string cama = pl.Layer;
                                List<Coordinate> c = new List<Coordinate>();
                                for (int j = 0; j < pl.NumberOfVertices; j++) c.Add(new Coordinate(pl.GetPoint2dAt(j).X, pl.GetPoint2dAt(j).Y));
                                List<Coordinate> XY = new List<Coordinate>();
                                List<Coordinate> cbez = SYNOREL.AgkOffset(c, SPC,true);
                                foreach (Coordinate cc in cbez) XY.Add(new Coordinate(cc.X, cc.Y));
                                // The offset result is always drawn open on the source layer, and
                                // the source polyline is kept.
                                CriaPlineLayer(XY, cama, 0,false,0);
                            }
                        }
                        trans.Commit();
                    }
                    catch (Autodesk.AutoCAD.Runtime.Exception ex)
                    {
                        MessageBox.Show(ex.Message);
                        trans.Abort();
                    }
                }
            }
        }
        // classifica polígonos e entidades de desenho em diferentes
        // camadas para otimizar a exibição da geração no AutoCAD
        [CommandMethod("GOLAY")]
        public void classifica_por_layer()
        {
            // Verifica se o usuário está logado
            Boolean ok = Teltano.LicenseSystem.CheckLogin();
            if (!ok) { return; }
            // Obtém o documento atual, o editor e o banco de dados
            var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            var ed = doc.Editor;
            var db = doc.Database;

            // Solicita ao usuário que especifique um criterio
            var promptStringOptions = new PromptStringOptions("\nType: ");
            // A space ends the entry, so a category is always a single word.
            promptStringOptions.AllowSpaces = false;
            var userString = doc.Editor.GetString(promptStringOptions);
            if (userString.Status == PromptStatus.OK)
            {
                // Upper-casing makes the typed category case-insensitive for the comparisons
                // below.
                string TYPE_SELECTION = userString.StringResult.ToUpper();

                // Solicita ao usuário que selecione os objetos que deseja classificar
                bool flg = false;
                PromptSelectionResult selRes = null;
                // These polyline filters compare the whole flag value (group 70) for equality, not
                // single bits. Only polylines whose flag is exactly one of the two listed values
                // are selected.
                if (TYPE_SELECTION == "FIELDS" || TYPE_SELECTION == "COVERED" || TYPE_SELECTION == "FIELD_POLYGONS")
                {
                    ed.WriteMessage("\nSelecione os objetos (POLÍGONOS FECHADOS): ");
                    TypedValue[] filterList = new TypedValue[]
                   {
                    new TypedValue((int)DxfCode.Operator, "<AND"),
                    new TypedValue((int)DxfCode.Start, "LWPOLYLINE"),
                    new TypedValue((int)DxfCode.Operator, "<OR"),
                    new TypedValue((int)DxfCode.Int16, 129),
                    new TypedValue((int)DxfCode.Int16, 1),
                    new TypedValue((int)DxfCode.Operator, "OR>"),
                    new TypedValue((int)DxfCode.Operator, "AND>")
                   };
                    SelectionFilter filter = new SelectionFilter(filterList);
                    selRes = ed.GetSelection(filter);
                    if (selRes.Status == PromptStatus.OK) flg = true;
                }
                else if (TYPE_SELECTION == "GUIDELINES" || TYPE_SELECTION == "CROPLINES" || TYPE_SELECTION == "OPTIMIZED_GUIDELINES" || TYPE_SELECTION == "TERRACES" || TYPE_SELECTION == "CONTOURS" || TYPE_SELECTION == "FIELD_LINES")
                {
                    ed.WriteMessage("\nSelecione os objetos: ");
                    TypedValue[] filterList = new TypedValue[]
                   {
                    new TypedValue((int)DxfCode.Operator, "<AND"),
                    new TypedValue((int)DxfCode.Start, "LWPOLYLINE"),
                    new TypedValue((int)DxfCode.Operator, "<OR"),
                    new TypedValue((int)DxfCode.Int16, 128),
                    new TypedValue((int)DxfCode.Int16, 0),
                    new TypedValue((int)DxfCode.Operator, "OR>"),
                    new TypedValue((int)DxfCode.Operator, "AND>")
                   };
                    SelectionFilter filter = new SelectionFilter(filterList);
                    selRes = ed.GetSelection(filter);
                    if (selRes.Status == PromptStatus.OK) flg = true;
                }
                else if (TYPE_SELECTION == "FIELD_POINTS")
                {
                    ed.WriteMessage("\nSelecione os objetos (PONTOS): ");
                    TypedValue[] filterList = new TypedValue[]
                   {
                    new TypedValue((int)DxfCode.Start, "POINT")
                   };
                    SelectionFilter filter = new SelectionFilter(filterList);
                    selRes = ed.GetSelection(filter);
                    if (selRes.Status == PromptStatus.OK) flg = true;
                }
                // When the selection is cancelled, no layers are created and nothing is moved.
                if (flg)
                {
                    // All category layers are created before any entity is moved, whichever
                    // category was typed.
                    Cria_Layer(SYNOREL.LAY_FIELDS, SYNOREL.RGB_FIELDS);
                    Cria_Layer(SYNOREL.LAY_GUIDELINES, SYNOREL.RGB_GUIDELINES);
                    Cria_Layer(SYNOREL.LAY_CROPLINES, SYNOREL.RGB_CROPLINES);
                    Cria_Layer(SYNOREL.LAY_OPTIMIZED_GUIDELINES, SYNOREL.RGB_OPTIMIZED_GUIDELINES);
                    Cria_Layer(SYNOREL.LAY_TERRACES, SYNOREL.RGB_TERRACES);
                    Cria_Layer(SYNOREL.LAY_COVERED, SYNOREL.RGB_COVERED);
                    Cria_Layer(SYNOREL.LAY_CONTOURS, SYNOREL.RGB_CONTOURS);
                    Cria_Layer(SYNOREL.LAY_FIELD_POINTS, SYNOREL.RGB_FIELD_POINTS);
                    Cria_Layer(SYNOREL.LAY_FIELD_LINES, SYNOREL.RGB_FIELD_LINES);
                    Cria_Layer(SYNOREL.LAY_FIELD_POLYGONS, SYNOREL.RGB_FIELD_POLYGONS);

                    SelectionSet selSet = selRes.Value;

                    // Inicia uma transação para renomear as layers dos objetos
                    Transaction trans = db.TransactionManager.StartTransaction();
                    using (trans)
                    {
                        try
                        {
                            // Percorre os objetos selecionados e renomeia suas camadas
                            for (int i = 0; i < selSet.Count; i++)
                            {
                                ObjectId objId = selSet.GetObjectIds()[i];
                                DBObject obj = trans.GetObject(objId, OpenMode.ForWrite) as DBObject;
                                // This is an exact type name comparison, so only the lightweight
                                // Polyline class enters this branch. Every other type goes to the
                                // DBPoint cast, and anything that is neither is left unchanged.
                                if (obj.GetType().ToString() == "Autodesk.AutoCAD.DatabaseServices.Polyline")
                                {
                                    Polyline pl = obj as Polyline;
                                    if (pl != null)
                                    {
                                        // The typed text itself becomes the layer name, so the
                                        // entry decides the target layer directly.
                                        pl.Layer = TYPE_SELECTION;
                                        // Color index 256 with ByLayer makes the entity take the
                                        // color of its new layer.
                                        pl.Color = Autodesk.AutoCAD.Colors.Color.FromColorIndex(Autodesk.AutoCAD.Colors.ColorMethod.ByLayer, 256);
                                    }
                                }
                                else
                                {
                                    DBPoint pl = obj as DBPoint;
                                    if (pl != null)
                                    {
                                        pl.Layer = TYPE_SELECTION;
                                        pl.Color = Autodesk.AutoCAD.Colors.Color.FromColorIndex(Autodesk.AutoCAD.Colors.ColorMethod.ByLayer, 256);
                                    }
                                }
                            }
                            // Confirma a transação
                            trans.Commit();
                        }
                        catch (Autodesk.AutoCAD.Runtime.Exception ex)
                        {
                            MessageBox.Show(ex.Message);
                            trans.Abort();
                        }
                    }
                }
            }
        }
    }
}
