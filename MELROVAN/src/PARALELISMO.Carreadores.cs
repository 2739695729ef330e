/*
 * Three drawing commands share this class's static fields and helper methods. xcarr reads five
 * numeric settings from a one-line text file and walks each selected outline at a fixed step. At
 * each step it casts a perpendicular probe and records where the probe meets the nearest other
 * outline. Consecutive steps that face the same neighbour are joined through midpoints into yellow
 * polylines. csyslist writes every coordinate system name and code from the Map 3D catalog to a
 * text file. k589 adds up the areas of the selected outlines, hands each one to checa_vizinhos
 * with an interior reference point, and then hatches the ids gathered in the shared ObjIds and
 * SbpIds collections.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using Autodesk;
using Autodesk.AutoCAD;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Colors;
using OSGeo.MapGuide;
using static MELROVAN.TMZAD;

namespace MELROVAN
{
    public partial class PARALELISMO : Form
    {

        /// <summary>
        /// Only lightweight polylines can be selected. Each one is treated as a closed ring: its
        /// edges are walked from the last vertex back to vertex 0. The command creates and erases
        /// one temporary probe per sample, and all the new centre lines are committed together in a
        /// single transaction at the end.
        /// </summary>
        [CommandMethod("xcarr")]
        public static void EixosCarreadores()
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Editor ed = doc.Editor;
            Database db = doc.Database;
            TypedValue[] acTypValAr = new TypedValue[1];
            acTypValAr.SetValue(new TypedValue((int)DxfCode.Start, "LWPOLYLINE"), 0);
            SelectionFilter acSelFtrAr = new SelectionFilter(acTypValAr);
            // acSSPrompt is a class-level field, so the selection result is shared with the other
            // commands rather than held locally.
            acSSPrompt = ed.GetSelection(acSelFtrAr);
            if (acSSPrompt.Status == PromptStatus.OK)
            {
                StreamReader telaepropriedades = new System.IO.StreamReader(@"c:\teltano\agrocad\data\agkpllism.txt");
                string conteudo = telaepropriedades.ReadLine();
                telaepropriedades.Close();
                // The progress form is shown before the parameters are parsed, and closed once the
                // transaction block is over, whether or not it finished normally.
                PARALELISMO f = new PARALELISMO();
                f.Show();
                try
                {
                string[] parametros = conteudo.Split(';');
                double extremidadePali = Convert.ToDouble(parametros[0]);
                double extremidadePalj = Convert.ToDouble(parametros[1]);
                // eixoLinAgrup plays two roles: it is the spacing between samples along an
                // outline, and the length an outline must exceed before it is processed.
                double eixoLinAgrup = Convert.ToDouble(parametros[2]);
                // alinhaEixos is the perpendicular offset distance. It sets both the search
                // polygon's offset and the length of each probe.
                double alinhaEixos = Convert.ToDouble(parametros[3]);
                // cotaEliminaEixos is a minimum distance. An intersection that lies this close to
                // its sample point or closer is dropped.
                double cotaEliminaEixos = Convert.ToDouble(parametros[4]);

                SelectionSet impliedSelection = acSSPrompt.Value;
                List<Point2dCollection> primeiraPolilist = new List<Point2dCollection>();
                using (Autodesk.AutoCAD.DatabaseServices.Transaction acTrans = db.TransactionManager.StartTransaction())
                {
                    // The progress bar counts selected objects, one tick per outer iteration,
                    // whether or not the object gets processed.
                    f.andamento.Maximum = impliedSelection.Count;
                    f.andamento.Minimum = 0;
                    f.andamento.Value = 0;
                    f.txtAndamento.Text = "GERANDO EIXOS...";
                    f.txtAndamento.Refresh();
                    // jaAgrupados stores principal+secondary handle pairs, in both orders, that
                    // earlier outlines have already joined. A later outline therefore adds no
                    // midpoints for the same pair of outlines a second time.
                    List<string> jaAgrupados = new List<string>();
                    string handlePrincipal = "";
                    string handleSecundario = "";
                    for (int j = 0; j < impliedSelection.Count; j++)
                    {
                        f.andamento.Value = f.andamento.Value + 1;
                        Autodesk.AutoCAD.DatabaseServices.ObjectId idObj = impliedSelection.GetObjectIds()[j];
                        handlePrincipal = idObj.Handle.ToString();
                        // jaAgrup gathers the pairs found for the current outline only. It is
                        // merged into jaAgrupados after that outline is finished, so the pairs it
                        // finds don't suppress its own later samples.
                        List<string> jaAgrup = new List<string>();
                        var entidade = acTrans.GetObject(idObj, OpenMode.ForRead);
                        Polyline ent = entidade as Polyline;
                        double distancia = 0;
                        if (ent != null)
                        {
                            // Outlines no longer than one sample spacing are skipped entirely.
                            if (ent.Length > eixoLinAgrup)
                            {
                                Point3dCollection acPntCol1 = new Point3dCollection();
                                Point3dCollection acPnts = new Point3dCollection();
                                Point2d firstPoint ;
                                Point2d secondPoint ;

                                try
                                {
                                    int numberOfVertices = ent.NumberOfVertices;
                                    // acPnts gets the vertices with consecutive duplicates
                                    // dropped. It serves as the polygon for the IsPointInPolygon
                                    // side test.
                                    for (int i = 0; i < numberOfVertices; i++)
                                    {
                                        if (acPnts.Count > 0)
                                        {
                                            if (acPnts[acPnts.Count - 1] != ent.GetPoint3dAt(i))
                                            {
                                                acPnts.Add(ent.GetPoint3dAt(i));
                                            }
                                        }
                                        else
                                        {
                                            acPnts.Add(ent.GetPoint3dAt(i));
                                        }

                                    }

                                    //obtendo o primeiro e segundo ponto do gráfico

                                    switch (numberOfVertices)
                                    {
                                        case 2:
                                            Point2d pont1 = ent.GetPoint2dAt(0);
                                            Point2d pont2 = ent.GetPoint2dAt(1);
                                            firstPoint = new Point2d((pont1.X + pont2.X) / 2, (pont1.Y + pont2.Y) / 2);
                                            secondPoint = pont2;
                                            break;
                                        case 3:
                                            firstPoint = ent.GetPoint2dAt(1);
                                            secondPoint = ent.GetPoint2dAt(2);
                                            break;
                                        default:
                                            firstPoint = ent.GetPoint2dAt(numberOfVertices / 2);
                                            secondPoint = ent.GetPoint2dAt((numberOfVertices / 2) + 1);
                                            break;
                                    }

                                    // The angle runs from the second point towards the first. The
                                    // two probe points sit 0.1 units off the segment midpoint, one
                                    // at +90° and one at −90° from that angle.
                                    double ang = Math.Atan2(firstPoint.Y - secondPoint.Y, firstPoint.X - secondPoint.X);
                                    Point2d left = PolarPoints(new Point2d((firstPoint.X + secondPoint.X) / 2, (firstPoint.Y + secondPoint.Y) / 2), ang + (Math.PI / 2), 0.1);
                                    var right = PolarPoints(new Point2d((firstPoint.X + secondPoint.X) / 2, (firstPoint.Y + secondPoint.Y) / 2), ang - (Math.PI / 2), 0.1);

                                    // side becomes 1 when IsPointInPolygon accepts the left probe
                                    // point, and −1 otherwise. Every later offset uses angle +
                                    // side·90°, so each outline is probed consistently on one side
                                    // of its edges.
                                    int side = 1;

                                    if (IsPointInPolygon(acPnts, left))
                                    {
                                        side = 1;
                                    }
                                    else
                                    {
                                        side = -1;
                                    }


                                    Point2d prevPoint = new Point2d();
                                    double restDist = 0.0;
                                    int numIntervals = 0;
                                    double restDist2 = 0.0;
                                    Point2d pt = new Point2d();
                                    // The loop runs numberOfVertices+1 times. The extra pass sets
                                    // pt back to vertex 0, which adds the closing edge from the
                                    // last vertex. Edges of zero length are skipped.
                                    for (int i = 0; i <= numberOfVertices; i++)
                                    {
                                        if (i < numberOfVertices)
                                        {
                                            pt = ent.GetPoint2dAt(i);
                                        }
                                        if (i > 0)
                                        {
                                            if (i == numberOfVertices)
                                            {
                                                pt = ent.GetPoint2dAt(0);
                                            }
                                            if (pt != prevPoint)
                                            {
                                                distancia = Math.Sqrt(Math.Pow((pt.X - prevPoint.X), 2) + Math.Pow((pt.Y - prevPoint.Y), 2));
                                                double angle = Math.Atan2(pt.Y - prevPoint.Y, pt.X - prevPoint.X);
                                                // Samples are spaced along the whole ring, and
                                                // restDist carries the unused distance from one edge
                                                // to the next. Example: with spacing 10, restDist 4
                                                // and an edge of length 27, there are trunc(31/10) =
                                                // 3 samples at 6, 16 and 26 along the edge, and the
                                                // new restDist is 31 − 30 = 1.
                                                numIntervals = (int)(Math.Truncate((distancia + restDist) / eixoLinAgrup));
                                                double posInterval = eixoLinAgrup - restDist;
                                                for (int k = 0; k < numIntervals; k++)
                                                {
                                                    Point3dCollection acPntCol = new Point3dCollection();
                                                    // Each sample is pushed sideways by alinhaEixos. The
                                                    // points collected in acPntCol1 form the polygon and
                                                    // fence that limit which outlines become candidates.
                                                    Point2d startPoint = PolarPoints(PolarPoints(prevPoint, angle, posInterval), angle + (Math.PI * side / 2), alinhaEixos);
                                                    acPntCol1.Add(new Point3d(startPoint.X, startPoint.Y, 0));
                                                    posInterval = posInterval + eixoLinAgrup;
                                                }
                                                restDist = (distancia + restDist) - numIntervals * eixoLinAgrup;
                                            }
                                        }
                                        prevPoint = pt;
                                    }
                                    List<ObjectId> arrayList = new List<ObjectId>();
                                    try
                                    {
                                        // A crossing-polygon selection over the offset points
                                        // finds outlines inside or crossing that ring. The current
                                        // outline is left out by comparing handles. If this
                                        // selection throws, the empty catch leaves the candidate
                                        // list as whatever it held before.
                                        PromptSelectionResult acSSPrompts1 = ed.SelectCrossingPolygon(acPntCol1);
                                        SelectionSet impliedSelection1 = acSSPrompts1.Value;
                                        for (int i = 0; i < impliedSelection1.Count; i++)
                                        {
                                            
                                            handleSecundario = impliedSelection1.GetObjectIds()[i].Handle.ToString();
                                            if (handleSecundario != handlePrincipal)
                                            {
                                                arrayList.Add(impliedSelection1.GetObjectIds()[i]);
                                             }
                                        }
                                    }
                                    catch
                                    {

                                    }
                                    // A fence along the same offset points adds outlines that the
                                    // polygon missed. Ids already found are not added twice.
                                    PromptSelectionResult acSSPrompts = ed.SelectFence(acPntCol1);
                                    SelectionSet impliedSelection2 = acSSPrompts.Value;
                                    for (int i = 0; impliedSelection2 != null && i < impliedSelection2.Count; i++)
                                    {
                                        handleSecundario = impliedSelection2.GetObjectIds()[i].Handle.ToString();
                                        if (handleSecundario != handlePrincipal)
                                        {
                                            if (!arrayList.Contains(impliedSelection2.GetObjectIds()[i]))
                                            {
                                                arrayList.Add(impliedSelection2.GetObjectIds()[i]);
                                            }
                                        }
                                    }

                                    Point2dCollection pl = new Point2dCollection();
                                    bool tocou = false;
                                    // If no candidate was found, reading arrayList[0] throws. The
                                    // outer catch then prints its message and this outline
                                    // produces no centre line.
                                    ObjectId ObjI = arrayList[0];
                                    ObjectId ObjIDAnterior = ObjectId.Null;


                                    // This second pass repeats the sample spacing of the first,
                                    // from the start again (restDist back to 0), so its stations
                                    // are the first pass's. At each sample it builds a probe from
                                    // the outline point along the same side-chosen perpendicular.
                                    restDist = 0.0;
                                    for (int i = 0; i <= numberOfVertices; i++)
                                    {
                                        if (i < numberOfVertices)
                                        {
                                            pt = ent.GetPoint2dAt(i);
                                        }
                                        if (i > 0)
                                        {
                                            if (i == numberOfVertices)
                                            {
                                                pt = ent.GetPoint2dAt(0);
                                            }
                                            if (pt != prevPoint)
                                            {
                                                distancia = Math.Sqrt(Math.Pow((pt.X - prevPoint.X), 2) + Math.Pow((pt.Y - prevPoint.Y), 2));
                                                double angle = Math.Atan2(pt.Y - prevPoint.Y, pt.X - prevPoint.X);
                                                numIntervals = (int)(Math.Truncate((distancia + restDist) / eixoLinAgrup));
                                                double posInterval = eixoLinAgrup - restDist;
                                                for (int k = 0; k < numIntervals; k++)
                                                {
                                                    Point3dCollection acPntCol = new Point3dCollection();
                                                    Point2d startPoint = PolarPoints(prevPoint, angle, posInterval);
                                                    Point2d endPoint = PolarPoints(startPoint, angle + (Math.PI * side / 2), alinhaEixos);
                                                    // CriaEstaca is given the sample point, the offset
                                                    // point, a green colour and "0". Its returned id is
                                                    // read as a Polyline so it can be intersected with
                                                    // the candidates. It is erased once all candidates
                                                    // have been tested.
                                                    ObjectId id = CriaEstaca(startPoint, endPoint, Autodesk.AutoCAD.Colors.Color.FromRgb((byte)0, (byte)255, (byte)0), "0");

                                                    Polyline ent1 = id.GetObject(OpenMode.ForWrite) as Polyline;
                                                    List<List<object>> lista = new List<List<object>>();

                                                    tocou = false;
                                                    foreach (var objectId in arrayList)
                                                    {
                                                        double mindist;
                                                        try
                                                        {
                                                            Polyline ent2 = objectId.GetObject(OpenMode.ForRead) as Polyline;
                                                            // If intersecting the probe with a candidate throws
                                                            // (for example when the candidate isn't a Polyline),
                                                            // the catch clears the point buffer and that
                                                            // candidate counts as not touched.
                                                            ent1.IntersectWith(ent2, Intersect.OnBothOperands, acPntCol, IntPtr.Zero, IntPtr.Zero);
                                                        }
                                                        catch
                                                        {
                                                            acPntCol.Clear();
                                                        }
                                                        mindist = double.MaxValue;
                                                        if (acPntCol.Count > 0)
                                                        {
                                                            Autodesk.AutoCAD.Geometry.Point3d intersecPoint = acPntCol[0];
                                                            tocou = true;
                                                            // For each candidate only the intersection nearest
                                                            // the sample point is kept. The candidate is then
                                                            // stored as {sample, intersection, distance, id},
                                                            // but only when that distance is greater than
                                                            // cotaEliminaEixos.
                                                            for (int i1 = 0; i1 < acPntCol.Count; i1++)
                                                            {
                                                                restDist2 = Math.Sqrt(Math.Pow((startPoint.X - acPntCol[i1].X), 2) + Math.Pow((startPoint.Y - acPntCol[i1].Y), 2));
                                                                if (restDist2 < mindist)
                                                                {
                                                                    mindist = restDist2;
                                                                    intersecPoint = acPntCol[i1];
                                                                }
                                                            }
                                                            restDist2 = Math.Sqrt(Math.Pow((startPoint.X - intersecPoint.X), 2) + Math.Pow((startPoint.Y - intersecPoint.Y), 2));
                                                            if (restDist2 > cotaEliminaEixos)
                                                            {
                                                                lista.Add(new List<object>() { startPoint, intersecPoint, restDist2, objectId });
                                                            }
                                                            acPntCol.Clear();
                                                        }

                                                    }
                                                    ent1.Erase();
                                                    // A probe that touched nothing ends the current run.
                                                    // The run is saved only if it already has at least
                                                    // two midpoints; otherwise it is discarded.
                                                    if (tocou == false)
                                                    {
                                                        if (pl.Count > 1)
                                                        {
                                                            primeiraPolilist.Add(pl);
                                                            pl = new Point2dCollection();
                                                        }
                                                        else
                                                        {
                                                            pl = new Point2dCollection();
                                                        }
                                                    }
                                                    else
                                                    {
                                                        double menordist = double.MaxValue;
                                                        List<object> novaLista = new List<object>();

                                                        // The nearest stored candidate across all outlines
                                                        // wins. If every hit was too close and lista is
                                                        // empty, novaLista stays empty and the run goes on
                                                        // unchanged.
                                                        for (int id2 = 0; id2 < lista.Count; id2++)
                                                        {
                                                            if (Convert.ToDouble(lista[id2][2]) < menordist)
                                                            {
                                                                menordist = Convert.ToDouble(lista[id2][2]);
                                                                novaLista = lista[id2];
                                                            }
                                                        }
                                                        if (novaLista.Count > 0)
                                                        {
                                                            // When the winner is the same neighbour as in the
                                                            // previous sample, the midpoint between the sample
                                                            // and the intersection joins the current run. This
                                                            // is skipped if an earlier outline already joined
                                                            // this pair.
                                                            if ((ObjectId)novaLista[3] == ObjIDAnterior)
                                                            {
                                                                
                                                                Autodesk.AutoCAD.Geometry.Point3d pagina = (Autodesk.AutoCAD.Geometry.Point3d)novaLista[1];
                                                                handleSecundario = ObjIDAnterior.Handle.ToString();
                                                                if (!jaAgrupados.Contains(handlePrincipal + "|" + handleSecundario) && !jaAgrupados.Contains(handleSecundario + "|" + handlePrincipal))
                                                                {
                                                                    pl.Add(new Point2d((startPoint.X + pagina.X) / 2, (startPoint.Y + pagina.Y) / 2));
                                                                    if (!jaAgrup.Contains(handlePrincipal + "|" + handleSecundario) && !jaAgrup.Contains(handleSecundario + "|" + handlePrincipal))
                                                                    {
                                                                        jaAgrup.Add(handlePrincipal + "|" + handleSecundario);
                                                                        jaAgrup.Add(handleSecundario + "|" + handlePrincipal);
                                                                    }
                                                                }

                                                            }
                                                            else
                                                            {
                                                                
                                                                // A different neighbour closes the current run and
                                                                // starts an empty one. The switching sample adds no
                                                                // midpoint itself, so a new run begins at the next
                                                                // sample that faces the same neighbour.
                                                                if (pl.Count > 1)
                                                                {
                                                                    primeiraPolilist.Add(pl);
                                                                }
                                                                pl = new Point2dCollection();
                                                                ObjIDAnterior = ((ObjectId)novaLista[3]);
                                                                
                                                            }

                                                        }
                                                        
                                                    }
                                                    posInterval = posInterval + eixoLinAgrup;
                                                }
                                                restDist = (distancia + restDist) - numIntervals * eixoLinAgrup;
                                                
                                            }
                                            
                                        }
                                        prevPoint = pt;
                                    }
                                    // A run that is still open when the ring ends is saved if it
                                    // has at least two points.
                                    if (pl.Count > 1)
                                    {
                                        primeiraPolilist.Add(pl);
                                        pl = new Point2dCollection();
                                    }
                                }
                                catch
                                {
                                    ed.WriteMessage("Erro!");
                                }

                            }
                        }
                        else
                        {
                            // When the object is not a lightweight polyline, the vertex positions
                            // of 2D and 3D polylines are printed to the command line instead of
                            // being processed.
                            if (entidade is Polyline2d ent2D)
                            {
                                foreach (ObjectId vId in ent2D)
                                {
                                    Vertex2d vertex = (Vertex2d)acTrans.GetObject(vId, OpenMode.ForRead);
                                    ed.WriteMessage("\n" + vertex.Position.ToString());
                                }
                            }
                            else if (entidade is Polyline3d ent3D)
                            {
                                foreach (ObjectId vId in ent3D)
                                {
                                    PolylineVertex3d vertex = (PolylineVertex3d)acTrans.GetObject(vId, OpenMode.ForRead);
                                    ed.WriteMessage("\n" + vertex.Position.ToString());
                                }
                            }
                        }
                        
                        if (jaAgrup.Count > 0)
                        {
                        jaAgrupados.AddRange(jaAgrup);
                        }


                    }
                    if (primeiraPolilist.Count > 0)
                    {

                        // Every saved run becomes one yellow polyline through CriaPolilinha,
                        // inside the same transaction that created and erased the probes.
                        for (int p = 0; p < primeiraPolilist.Count; p++)
                        {
                             CriaPolilinha(primeiraPolilist[p], Autodesk.AutoCAD.Colors.Color.FromRgb((byte)255, (byte)255, (byte)0));

                        }
                    }

                    acTrans.Commit();
                }
                }
                finally
                {
                    f.Close();
                }

            }
            else
            {
                Autodesk.AutoCAD.ApplicationServices.Core.Application.ShowAlertDialog("Number of objects selected: 0");
            }
        }
        /// <summary>
        /// NextName(n) is asked for all n names at once, where n is the dictionary size. Each name
        /// is then looked up again to read its code.
        /// </summary>
        [CommandMethod("csyslist")]
        public static void csysList()
        {
            MgCoordinateSystemFactory csFactory = new MgCoordinateSystemFactory();
            MgCoordinateSystemDictionary csDict = csFactory.GetCatalog().GetCoordinateSystemDictionary();

            MgCoordinateSystemEnum csEnum = csDict.GetEnum();

            Editor ed = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor;

            int n = csDict.GetSize();
            MgStringCollection csStrings = csEnum.NextName(n);
            string csName = null;
            MgCoordinateSystem csObj = null;
            
                // The output file is overwritten on every run. It holds one Lisp-style (list
                // "name" "code") line per coordinate system, in dictionary order.
                using (StreamWriter oSw = new StreamWriter(@"C:\teltano\agrocad\data\COORDINATES.TXT"))
                {
                    for (int i = 0; i < n; ++i)
                    {
                        csName = csStrings.GetItem(i);
                        csObj = csDict.GetCoordinateSystem(csName);
                        oSw.WriteLine("        (list \"" + csName + "\"  \"" + csObj.CsCode + "\")");
                    }
                }
            
        }

        /// <summary>
        /// The shared collections and the area total are reset here, so each run starts empty. The
        /// hatching below uses only what the selection loop has put into ObjIds and SbpIds.
        /// </summary>
        [CommandMethod("k589")]
        public static void TalhoesSobrepostos()
        {
            Autodesk.AutoCAD.ApplicationServices.Document adoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Editor ed = adoc.Editor;
            Database db = adoc.Database;
            ObjIds = new ObjectIdCollection();
            SbpIds = new ObjectIdCollection();
            Hachurar = new List<ObjectIdCollection>();
            LHAND = new List<string>();
            AREABRUTA = 0;
            try
            {
                TypedValue[] acTypValAr = new TypedValue[1];
                acTypValAr.SetValue(new TypedValue((int)DxfCode.Start, "LWPOLYLINE"), 0);
                SelectionFilter acSelFtrAr = new SelectionFilter(acTypValAr);
                acSSPrompt = ed.GetSelection(acSelFtrAr);

                if (acSSPrompt.Status == PromptStatus.OK)
                {
                    SelectionSet impliedSelection = acSSPrompt.Value;
                    List<Point2dCollection> primeiraPolilist = new List<Point2dCollection>();

                    // Each outline gets its own transaction. An AutoCAD exception shows its
                    // message and aborts that outline only, and the loop moves on. Any other
                    // exception jumps to the outer catch and ends the loop, but the hatching steps
                    // still run.
                    for (int i = 0; i < impliedSelection.Count; i++)
                    {

                        Autodesk.AutoCAD.DatabaseServices.ObjectId idObj = impliedSelection.GetObjectIds()[i];
                        using (Autodesk.AutoCAD.DatabaseServices.Transaction acTrans = db.TransactionManager.StartTransaction())
                        {
                            try
                            {
                                Polyline ent = acTrans.GetObject(idObj, OpenMode.ForWrite) as Polyline;
                                // AREABRUTA sums the Area of every outline processed up to the
                                // first failure. It is published to Lisp only in the red-hatch
                                // step.
                                AREABRUTA = AREABRUTA + ent.Area;
                                Point2d ptCentral = new Point2d();
                                double sumX = 0;
                                double sumY = 0;
                                Autodesk.AutoCAD.Geometry.Point3d acPs = new Autodesk.AutoCAD.Geometry.Point3d();
                                int numVertices = ent.NumberOfVertices;
                                 
                                for (int j = 0; j < numVertices; j++) 
                                { 
                                    acPs = ent.GetPoint3dAt(j);
                                    sumX = sumX + acPs.X; 
                                    sumY = sumY + acPs.Y; 
                                } 
                                 
                                // The reference point is the plain average of the vertices,
                                // shifted by +1 in X and in Y. Example: the square (0,0), (10,0),
                                // (10,10), (0,10) averages to (5,5), which gives (6,6).
                                ptCentral = new Point2d((sumX / numVertices) + 1, (sumY / numVertices) + 1); 
                                 
                                checa_vizinhos(idObj, ptCentral, idObj.Handle.ToString()); 
                                

                                acTrans.Commit();
                            }
                            catch (Autodesk.AutoCAD.Runtime.Exception ex)
                            {
                                System.Windows.Forms.MessageBox.Show(ex.Message);
                                acTrans.Abort();
                            }

                        }
                    }


                }
            }
            catch (System.Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.ToString());
            }

            // The first id in SbpIds is removed and never hatched, so hatching needs at least two
            // entries. Each remaining outline gets its own solid green associative hatch.
            if (SbpIds.Count > 1)
            {
                using (Autodesk.AutoCAD.DatabaseServices.Transaction acTrans = db.TransactionManager.StartTransaction())
                {
                    SbpIds.RemoveAt(0);

                    try
                    {

                        ObjectId btrId = SymbolUtilityServices.GetBlockModelSpaceId(db);
                        BlockTableRecord recordModelSpace = acTrans.GetObject(btrId, OpenMode.ForWrite) as BlockTableRecord;
                        foreach (ObjectId polilinhaID in SbpIds)
                        {
                            using (Hatch acHatch = new Hatch())
                            {
                                // The hatch is appended to model space and registered with the
                                // transaction before Associative is set and the loop is appended.
                                // Associative loops built from object ids need the hatch to be in
                                // the database first.
                                recordModelSpace.AppendEntity(acHatch);

                                acTrans.AddNewlyCreatedDBObject(acHatch, true);
                                acHatch.Associative = true;
                                acHatch.Color = Autodesk.AutoCAD.Colors.Color.FromRgb((byte)0, (byte)255, (byte)0); 
                                acHatch.SetHatchPattern(HatchPatternType.PreDefined, "SOLID");
                                acHatch.AppendLoop(HatchLoopTypes.Outermost, new ObjectIdCollection(new ObjectId[] { polilinhaID }));
                                acHatch.EvaluateHatch(true);
                            }
                        }
                        acTrans.Commit();
                    }
                    catch (Autodesk.AutoCAD.Runtime.Exception ex)
                    {
                        System.Windows.Forms.MessageBox.Show(ex.Message);
                        acTrans.Abort();

                    }
                }
            }
            // The first id in ObjIds becomes the outer boundary of one solid red hatch. Every
            // other id is added as a derived loop of that same hatch.
            if (ObjIds.Count > 1)
            {
                using (Autodesk.AutoCAD.DatabaseServices.Transaction acTrans = db.TransactionManager.StartTransaction())
                {
                    ObjectIdCollection outer = new ObjectIdCollection();
                    outer.Add(ObjIds[0]);
                    ObjIds.RemoveAt(0);

                    try
                    {
                        // The area total is handed to Lisp as AREABRUTA_VB only here, so it is
                        // published only when ObjIds holds more than one id.
                        adoc.SetLispSymbol("AREABRUTA_VB", AREABRUTA);
                        ObjectId btrId = SymbolUtilityServices.GetBlockModelSpaceId(db);
                        BlockTableRecord recordModelSpace = acTrans.GetObject(btrId, OpenMode.ForWrite) as BlockTableRecord;

                        using (Hatch acHatch = new Hatch())
                        {
                            recordModelSpace.AppendEntity(acHatch);

                            acTrans.AddNewlyCreatedDBObject(acHatch, true);
                            acHatch.Associative = true;
                            acHatch.Color = Autodesk.AutoCAD.Colors.Color.FromRgb((byte)255, (byte)0, (byte)0);
                            acHatch.SetHatchPattern(HatchPatternType.PreDefined, "SOLID");
                            acHatch.AppendLoop(HatchLoopTypes.Outermost, outer);

                            foreach (ObjectId polilinhaID in ObjIds)
                            {

                                acHatch.AppendLoop(HatchLoopTypes.Derived, new ObjectIdCollection(new ObjectId[] { polilinhaID }));
                            }
                            // EvaluateHatch runs after all the loops are appended, so the fill is
                            // computed once from the full boundary set.
                            acHatch.EvaluateHatch(true);

                            ObjectId acHatchId = acHatch.Id;
                        }

                        acTrans.Commit();
                    }
                    catch (Autodesk.AutoCAD.Runtime.Exception ex)
                    {
                        System.Windows.Forms.MessageBox.Show(ex.Message);
                        acTrans.Abort();

                    }
                }
            }


        }
    }

}
