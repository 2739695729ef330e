using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.Windows;
using System.Drawing;
using static AGE.COORDINATES;
using static AGE.NUMBERING;
using static AGE.ABOUT;
using static AGE.SYNOREL;
using System.Diagnostics;
using static AGE.AUTOCAD;
using AGL = AGK_Translation_Loader.I18n;
using static AGE.CONNECT;
using static AGE.REFUEL;
using System.Windows.Forms;
using NetTopologySuite.Geometries;
using System.Linq;
using static Teltano.LicenseSystem;

#pragma warning disable CS0168

namespace AGE
{
    public partial class AUTOCAD
    {
        [CommandMethod("K60CON")]
        public void aeConecta()
        {
            // Every command checks the login first and returns without prompting if it fails.
            if (!CheckLogin()) return;
            try
            {
                CONNECT modoconnect = new CONNECT();
                Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(modoconnect);
                // The result is read after the modal dialog closes; only 1 runs the link.
                int OPTRET = _connectRet.RETURN;
                if (OPTRET == 1) lig_agk(_connectRet.ConnectEsp, _connectRet.ConnectAng, _connectRet.Apagar);
            }
            catch (Autodesk.AutoCAD.Runtime.Exception e)
            {
                MessageBox.Show(e.ToString());
            }
        }

        [CommandMethod("GONUM")]
        public void aeNumbering()
        {
            if (!CheckLogin()) return;
            try
            {
                // Set before the dialog is created, so the value is in place when it opens.
                NUMBERING.PROXNUM = proximo_numero_talhao();
                NUMBERING numbering = new NUMBERING();
                Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(numbering);
                int OPTRET = _numberingRet.RETURN;
                // 1 numbers the fields, 2 inserts the area table, and any other value does
                // nothing.
                if (OPTRET == 1) numerar_talhoes(_numberingRet.NroInicial, _numberingRet.UniArea);
                if (OPTRET == 2) InserirTabelaAreas();
            }
            catch (Autodesk.AutoCAD.Runtime.Exception e)
            {
                MessageBox.Show(e.ToString());
            }
        }

        [CommandMethod("GOREF")]
        public void aeRefuel()
        {
            if (!CheckLogin()) return;
            try
            {
                REFUEL refuel = new REFUEL();
                Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(refuel);
                int OPTRET = _refuelRet.RETURN;
                if (OPTRET == 1) aePreviewRefuel(_refuelRet.LRG, _refuelRet.ARE, _refuelRet.CMP, _refuelRet.CRU, _refuelRet.PCTMIN);
            }
            catch (Autodesk.AutoCAD.Runtime.Exception e)
            {
                MessageBox.Show(e.ToString());
            }
        } 

        public void aePreviewRefuel(double LRG, double ARE, double CMP, bool CRU, double PCTMIN)
        {
            Document acDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Editor acEd = acDoc.Editor;
            Database acCurDb = acDoc.Database;

            //TALHOES
            List<List<Coordinate>> LSTPTS = new List<List<Coordinate>>();

            //CRUZADOS
            List<List<Coordinate>> LSTCRZ = new List<List<Coordinate>>();

            acEd.WriteMessage(AGL.TXT("@REFUEL_string1"));

            //Seleção dos talhões
            TypedValue[] acTypValAr = new TypedValue[1];
            // Only lightweight polylines pass the filter, so the cast to Polyline below matches
            // every selected object.
            acTypValAr.SetValue(new TypedValue((int)DxfCode.Start, "LWPOLYLINE"), 0);
            SelectionFilter acSelFtrTalhoes = new SelectionFilter(acTypValAr);
            PromptSelectionResult acSSPromptTalhoes = acEd.GetSelection(acSelFtrTalhoes);

            //Validação da seleção
            if (acSSPromptTalhoes.Status == PromptStatus.OK)
            {
                // Reset after the transaction block whether it committed or aborted.
                Cursor.Current = Cursors.WaitCursor;
                // Disposed by the using block; a caught AutoCAD exception aborts it, so no marks
                // are left from a failed run.
                Transaction acTrans = acCurDb.TransactionManager.StartTransaction();
                using (acTrans)
                {
                    try
                    {
                        List<List<Coordinate>> LSTPTSTMP = new List<List<Coordinate>>();

                        SelectionSet acSSetTalhoes = acSSPromptTalhoes.Value;

                        for (int i = 0; i < acSSetTalhoes.Count; i++)
                        {
                            ObjectId acObjIdTalhoes = acSSetTalhoes.GetObjectIds()[i];
                            DBObject acObjTalhoes = acTrans.GetObject(acObjIdTalhoes, OpenMode.ForRead);
                            Polyline acPoly = acObjTalhoes as Polyline;

                            String acLayer = acPoly.Layer.ToUpper();

                            bool isClosed = acPoly.Closed;

                            if (acPoly != null)
                            {
                                List<Coordinate> LSTCOO = new List<Coordinate>();

                                //Obtenção dos vértices do talhão
                                for (int j = 0; j < acPoly.NumberOfVertices; j++)
                                {
                                    LSTCOO.Add(new Coordinate(acPoly.GetPoint2dAt(j).X, acPoly.GetPoint2dAt(j).Y));
                                }

                                // A closed polyline does not repeat its first vertex, so it is
                                // appended to make the ring explicit. First and last point then
                                // coincide, and the reversal checks below leave a closed field's
                                // order unchanged.
                                if (isClosed) LSTCOO.Add(LSTCOO[0]);

                                // Fewer than two points give no path, so such a polyline is
                                // skipped and does not affect the orientation of the next one.
                                if (LSTCOO.Count > 1)
                                {
                                    //se existir mais de um talhão
                                    if (LSTPTSTMP.Count > 0)
                                    {
                                        //Alinhando o primeiro do próximo talhão com o último do anterior
                                        if (LSTPTSTMP.Last().Last().Distance(LSTCOO[0]) > LSTPTSTMP.Last().Last().Distance(LSTCOO.Last())) LSTCOO.Reverse();
                                    }
                                    else
                                    {
                                        //se é o primeiro talhão, orientar pelo ponto inicial
                                        PromptPointOptions opp = new PromptPointOptions("");

                                        opp.Message = AGL.TXT("@TURNS_string3");
                                        // Enter is accepted here; the first field then keeps its
                                        // drawn vertex order.
                                        opp.AllowNone = true;
                                        PromptPointResult user_point = acDoc.Editor.GetPoint(opp);

                                        if (user_point.Status == PromptStatus.OK)
                                        {
                                            Autodesk.AutoCAD.Geometry.Point3d P = user_point.Value;

                                            Coordinate PC = new Coordinate(P.X, P.Y);
                                            //find the closest coordinate
                                            if (PC.Distance(LSTCOO.First()) > PC.Distance(LSTCOO.Last())) LSTCOO.Reverse();
                                        }
                                    }
                                    // Fields are chained in selection-set order. Each one after
                                    // the first is reversed if needed so that it starts at the end
                                    // nearest the previous field's last point. The first one
                                    // starts at the end nearest the picked point.
                                    LSTPTSTMP.Add(LSTCOO);
                                }
                            }
                        } //Próximo talhão

                        //VERIFICAR CRUZADOS
                        if (CRU)
                        {
                            acEd.WriteMessage(AGL.TXT("@REFUEL_string2"));

                            //SELEÇÃO DOS TALHÕES CRUZADOS
                            TypedValue[] acTypValArCRZ = new TypedValue[1];
                            acTypValArCRZ.SetValue(new TypedValue((int)DxfCode.Start, "LWPOLYLINE"), 0);

                            SelectionFilter acSelFtrCRS = new SelectionFilter(acTypValArCRZ);
                            PromptSelectionResult pSelResult = acEd.GetSelection(acSelFtrCRS);

                            if (pSelResult.Status == PromptStatus.OK)
                            {
                                SelectionSet acSSetCRZ = pSelResult.Value;
                                Cursor.Current = Cursors.Default;
                                for (int i = 0; i < acSSetCRZ.Count; i++)
                                {
                                    ObjectId acObjIdTalhoes = acSSetCRZ.GetObjectIds()[i];
                                    DBObject acObjTalhoes = acTrans.GetObject(acObjIdTalhoes, OpenMode.ForRead);
                                    Polyline acPoly = acObjTalhoes as Polyline;

                                    // Recebendo o layer do polígono selecionado
                                    String acLayer = acPoly.Layer.ToUpper();

                                    //sera fechado?
                                    bool isClosed = acPoly.Closed;

                                    if (acPoly != null)
                                    {
                                        List<Coordinate> LSTCOO = new List<Coordinate>();

                                        for (int j = 0; j < acPoly.NumberOfVertices; j++)
                                        {
                                            LSTCOO.Add(new Coordinate(acPoly.GetPoint2dAt(j).X, acPoly.GetPoint2dAt(j).Y));
                                        }

                                        if (isClosed) LSTCOO.Add(LSTCOO[0]);

                                        // Crossing polylines are kept as drawn, with no reordering
                                        // or reversal.
                                        if (LSTCOO.Count > 1) LSTCRZ.Add(LSTCOO);
                                    }
                                }
                            }
                        }

                        // Receives the ordered field chains, the crossing polylines, CMP and
                        // PCTMIN.
                        List<Coordinate> LSTRES = SYNOREL.AGE_REFUELPTS(LSTPTSTMP, LSTCRZ, CMP, PCTMIN);
                        BlockTable bt = (BlockTable)acTrans.GetObject(acDoc.Database.BlockTableId,
                        OpenMode.ForRead);
                        BlockTableRecord btr = (BlockTableRecord)acTrans.GetObject(bt[BlockTableRecord.ModelSpace],
                        OpenMode.ForWrite);

                        //now create the circles
                        foreach (Coordinate COO in LSTRES)
                        {
                            // Each returned point becomes a yellow solid dot 5 drawing units
                            // across.
                            AddMark(btr, acTrans, new Autodesk.AutoCAD.Geometry.Point2d(COO.X, COO.Y), 5, Autodesk.AutoCAD.Colors.Color.FromRgb(255, 255, 0));
                        }

                        // Commit runs only after every mark has been appended, so a failure
                        // partway through leaves none.
                        acTrans.Commit();
                    } catch (Autodesk.AutoCAD.Runtime.Exception e)
                    {
                        MessageBox.Show(e.Message);
                        acTrans.Abort();
                    }
                }
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Draws a filled dot. There are two vertices with bulge 1, and each segment is a half
        /// circle, so the closed polyline is a circle. Its width then fills the circle to the
        /// centre.
        /// </summary>
        private static void AddMark(BlockTableRecord btr, Transaction tr, Point2d center, double diameter, Autodesk.AutoCAD.Colors.Color COR)
        {
            Polyline acPoly = new Polyline(2);

            // With diameter 5 the centreline radius is 1.25 and the width is 2.5. The band spans
            // radius 0 to 2.5, giving a solid disc 5 across.
            double Radius = diameter / 4;

            acPoly.AddVertexAt(0, new Autodesk.AutoCAD.Geometry.Point2d(center.X + Radius, center.Y), 1, 0, 0);
            acPoly.AddVertexAt(1, new Autodesk.AutoCAD.Geometry.Point2d(center.X - Radius, center.Y), 1, 0, 0);

            acPoly.Color = COR;
            acPoly.Closed = true;
            acPoly.ConstantWidth = diameter / 2;

            btr.AppendEntity(acPoly);
            tr.AddNewlyCreatedDBObject(acPoly, true);
        }

        [CommandMethod("GOCOO")]
        public void aeCoordinates()
        {
            if (!CheckLogin()) return;
            Document acDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Editor acEd = acDoc.Editor;
            Database acCurDb = acDoc.Database;

            try
            {
                using (Transaction tr = acCurDb.TransactionManager.StartTransaction())
                {
                    DBDictionary dict = (DBDictionary)tr.GetObject(acCurDb.NamedObjectsDictionaryId, OpenMode.ForWrite);
                    // A missing "SYNOREL" entry makes this lookup fail into the catch. The
                    // description then stays "NOT FOUND" and the code keeps its previous value.
                    ObjectId recordId = dict.GetAt("SYNOREL");
                    Xrecord record = (Xrecord)tr.GetObject(recordId, OpenMode.ForRead);

                    AE_EPSG_DESCRIPTION = "NOT FOUND";
                    foreach (TypedValue typedVal in record.Data)
                    {
                        // Only the last value in the record survives. WriteToNOD stores an integer
                        // and then a text value, so the text one ends up as the code.
                        AE_EPSG_CODE = typedVal.Value.ToString();
                        AE_EPSG_DESCRIPTION = "FOUND";
                    }
                    tr.Commit();
                }
            }
            catch (Autodesk.AutoCAD.Runtime.Exception e)
            {
                Debug.Print(e.ToString());
            }

            COORDINATES Coordinates = new COORDINATES();
            Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(Coordinates);
            int OPTRET = _coordinatesRet.RETURN;
            // CoordinateSys must hold at least one tab. The part before it becomes the code and
            // the part after it the description, with spaces trimmed. Without a tab, index 1
            // throws.
            if (OPTRET == 1)
                Gravar_Sistema_Coordenadas(_coordinatesRet.CoordinateSys.Split('\t')[0].Trim(' '), _coordinatesRet.CoordinateSys.Split('\t')[1].Trim(' '));
            if (OPTRET == 2) aeKmlIn(_coordinatesRet.CoordKMLFile);
            // Reset so the next GOCOO starts from "NOT FOUND" until the record is read again.
            AE_EPSG_DESCRIPTION = "NOT FOUND";
        }

        public void WriteToNOD()
        {
            Document acDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Editor acEd = acDoc.Editor;
            Database acCurDb = acDoc.Database;

            try
            {
                using (Transaction tr = acCurDb.TransactionManager.StartTransaction())
                {
                    DBDictionary dict = (DBDictionary)tr.GetObject(acCurDb.NamedObjectsDictionaryId, OpenMode.ForWrite);
                    Xrecord record = new Xrecord();
                    // DXF group 70 holds a 16-bit integer and group 1 holds a text string. SetAt
                    // replaces any entry already stored under the key.
                    record.Data = new ResultBuffer(new TypedValue(70, 1234),
                    new TypedValue(1, "EPSG1234"));
                    dict.SetAt("SYNOREL", record);
                    tr.AddNewlyCreatedDBObject(record, true);

                    // Reads the record back in the same transaction and echoes each group code and
                    // value to the command line.
                    ObjectId recordId = dict.GetAt("SYNOREL");
                    Xrecord record2 = (Xrecord)tr.GetObject(recordId, OpenMode.ForRead);

                    ResultBufferEnumerator iter = record2.Data.GetEnumerator();
                    while (iter.MoveNext())
                    {
                        TypedValue typedVal = iter.Current;
                        acEd.WriteMessage("===== OUR DATA: " + typedVal.TypeCode.ToString() +
                        ". " + typedVal.Value.ToString());
                    }
                    tr.Commit();
                }
            }
            catch (Autodesk.AutoCAD.Runtime.Exception e)
            {
                Debug.Print(e.ToString());
            }
        }

        [CommandMethod("GOABO")]
        public void aeAbout()
        {
            if (!CheckLogin()) return;
            DocumentLock acLckDoc;
            Document acDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database acCurDb = acDoc.Database;
            Editor acEd = acDoc.Editor;
            // The symbol is set and then read back, so the About label reflects the value now held
            // in the drawing's LISP environment.
            acDoc.SetLispSymbol("#EZK_RELEASE_DATE", "24/04/2024");
            ABOUT.EZK_RELEASE = "AGROCAD EZ [" + acDoc.GetLispSymbol("#EZK_RELEASE_DATE").ToString() + "]";

            ABOUT About = new ABOUT();            
            Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(About);
            
            if (ABOUT.IDIOMAEZ != ABOUT.IDIOMAATUAL)
            {
                // Queued to run after this command returns, and only when the language chosen in
                // the dialog differs from the current one.
                acDoc.SendStringToExecute("(troca_menu_ez \"" + ABOUT.IDIOMAEZ + "\") ", false, false, false);
            }
            // Always queued, after any menu switch, so it runs after that switch.
            acDoc.SendStringToExecute("(c:checkupdez) ", false, false, false);
        }

        public void aeMapsSurface(double DV, double MAXTRI)
        {
            Cria_Layer(SYNOREL.LAY_CONTOURS, SYNOREL.RGB_CONTOURS);

            Document acDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database acCurDb = acDoc.Database;
            Editor acEd = acDoc.Editor;

            // AE_EPSG_CODE must parse as an integer. This sits outside the try, so bad text throws
            // out of the method.
            int EPSG = Convert.ToInt32(AE_EPSG_CODE);

            List<Autodesk.AutoCAD.Geometry.Point3d> TIN = new List<Autodesk.AutoCAD.Geometry.Point3d>();

            try
            {
                PromptPointOptions SOL_P1 = new PromptPointOptions(AGL.TXT("@GOFARM_string16"));
                PromptPointResult RES_P1 = acEd.GetPoint(SOL_P1);

                if (!(RES_P1.Status == PromptStatus.OK)) return;

                //OBTENDO O SEGUNDO PONTO DA CAIXA                
                PromptCornerOptions SOL_P2 = new PromptCornerOptions(AGL.TXT("@GOFARM_string17"), RES_P1.Value);
                PromptPointResult RES_P2 = acEd.GetCorner(SOL_P2);
                if (!(RES_P2.Status == PromptStatus.OK)) return;

                Autodesk.AutoCAD.Geometry.Point3d P1 = RES_P1.Value;
                Autodesk.AutoCAD.Geometry.Point3d P2 = RES_P2.Value;

                // A box with zero width or zero height has no area to sample and is rejected.
                if ((P1.X == P2.X) || (P1.Y == P2.Y))
                {
                    acEd.WriteMessage(AGL.TXT("@GOFARM_string18"));
                    return;
                }

                // Corners are normalised, so C1 is always lower-left and C2 upper-right whichever
                // order they were picked in.
                double XMIN = Math.Min(P1.X, P2.X);
                double YMIN = Math.Min(P1.Y, P2.Y);
                double XMAX = Math.Max(P1.X, P2.X);
                double YMAX = Math.Max(P1.Y, P2.Y);

                Coordinate C1 = new Coordinate(XMIN, YMIN);
                Coordinate C2 = new Coordinate(XMAX, YMAX);

                List<CoordinateZ> LSTPTS = SYNOREL.AE_READ_MAPS(C1, C2, EPSG);

                List<SYNOREL.CNIVEL> ISOLINHAS = SYNOREL.AGE_CREATE_CONTOURS(LSTPTS, DV, MAXTRI);

                //CRIAR IsOLINHAS
                for (int i = 0; i < ISOLINHAS.Count; i++)
                {
                    List<Coordinate> ISO = new List<Coordinate>();

                    // Z is dropped from the vertices; the elevation is passed as COTA to the
                    // polyline instead.
                    foreach (Coordinate C in ISOLINHAS[i].COORDS)
                        ISO.Add(new Coordinate(C.X, C.Y));

                    CriaPlineLayer(ISO, SYNOREL.LAY_CONTOURS, 0, false, ISOLINHAS[i].COTA);
                }
            }
            catch(System.Exception e)
            {
                acEd.WriteMessage(e.Message + "\n" + e.StackTrace);
            }
        }

        public void aeKmlIn(string ARQUIVO)
        {
            Cria_Layer(SYNOREL.LAY_FIELDS, SYNOREL.RGB_FIELDS);

            int EPSG = Convert.ToInt32(AE_EPSG_CODE);

            if (SYNOREL.CSSYS_UPDATE) COORDS_G2A(EPSG);

            List<List<Coordinate>> KML = SYNOREL.AE_READ_KML(ARQUIVO, EPSG);

            ObjectIdCollection record_id = new ObjectIdCollection();

            foreach (List<Coordinate> PLINHA in KML)
            {
                // Boundaries with fewer than two points are skipped.
                if (PLINHA.Count > 1)
                {
                    record_id.Add(CriaPlineLayer(PLINHA, SYNOREL.LAY_FIELDS, 0, true, 0));
                }
            }

            // ZoomObjects reads idCol[0], so it is called only when at least one polyline was
            // created.
            if (record_id.Count > 0) ZoomObjects(record_id);
        }

        private void ZoomObjects(ObjectIdCollection idCol)
        {
            Document acDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database acCurDb = acDoc.Database;
            Editor acEd = acDoc.Editor;

            using (
            Transaction tr =
            acCurDb.TransactionManager.StartTransaction())
            {
                using (
                ViewTableRecord vtr = acEd.GetCurrentView())
                {
                    Matrix3d matWCS2DCS;
                    // Builds display-to-world from the view plane, the target and the twist, then
                    // inverts it. Extents are therefore measured in view coordinates, which match
                    // the view's width and height.
                    matWCS2DCS = Matrix3d.PlaneToWorld(vtr.ViewDirection);
                    matWCS2DCS = Matrix3d.Displacement(vtr.Target - Point3d.Origin) * matWCS2DCS;
                    matWCS2DCS = Matrix3d.Rotation(-vtr.ViewTwist, vtr.ViewDirection, vtr.Target) * matWCS2DCS;
                    matWCS2DCS = matWCS2DCS.Inverse();

                    Entity ent = (Entity)tr.GetObject(idCol[0], OpenMode.ForRead);

                    //Store the result in the Extents3d variable.
                    Extents3d ext = ent.GeometricExtents;
                    ext.TransformBy(matWCS2DCS);

                    //Add the entity extents to the Extents3d variable.
                    for (int i = 1; i < idCol.Count; i++)
                    {
                        ent = (Entity)tr.GetObject(idCol[i], OpenMode.ForRead);
                        Extents3d ext2 = ent.GeometricExtents;
                        ext2.TransformBy(matWCS2DCS);
                        ext.AddExtents(ext2);
                    }

                    double h, w, cH;
                    // h is the view's width-to-height ratio.
                    h = vtr.Width / vtr.Height;
                    w = ext.MaxPoint.X - ext.MinPoint.X;
                    cH = ext.MaxPoint.Y - ext.MinPoint.Y;

                    // If the extents are wider than the ratio allows, the height grows to keep the
                    // ratio. For a 16:9 view with w 100 and cH 40: 100 > 71.1, so cH becomes
                    // 56.25.
                    if (w > (cH * h))
                        cH = w / h;

                    Point2d cPt;
                    cPt = new Point2d(
                        (ext.MaxPoint.X + ext.MinPoint.X) / 2.0,
                        (ext.MaxPoint.Y + ext.MinPoint.Y) / 2.0
                        );

                    // Height already covers the extents at the view ratio; width is set to the
                    // extents' width.
                    vtr.Height = cH;
                    vtr.Width = w;
                    vtr.CenterPoint = cPt;
                    acEd.SetCurrentView(vtr);

                    //Commit any changes.
                    tr.Commit();
                }
            }
        }

        [CommandMethod("GOOUT")]
        public void aeLogout()
        {
            Logout("GoFARM");
        }

        [CommandMethod("GOLOG")]
        public void aeLogInOut()
        {
            // GOLOG toggles: it logs in when logged out and logs out otherwise, using the same
            // name as GOOUT.
            if (!IsLogged())
            {
                CheckLogin();
            }
            else
            {
                Logout("GoFARM");
            }
        }

    }
}
