using AGE;
using GarraTix.Models;
using NetTopologySuite.Algorithm;
using NetTopologySuite.Geometries;
using NetTopologySuite.LinearReferencing;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Security.Principal;
using System.Windows.Forms;
using RuntimeAutoCAD = Autodesk.AutoCAD.Runtime;
using Teltano.GeoAPI;
using AGK_Translation_Loader;
using System.Windows.Media.Animation;
using Point = NetTopologySuite.Geometries.Point;
using Autodesk.Gis.Map;
using GarraTix;
using OSGeo.MapGuide;

namespace AGE
{
    public partial class AUTOCAD
    {

        // Comando: ARAIO
        // Descrição: Comando responsável por unir áreas adjacentes
        // Problemas: Se uma das áreas estiver envolvida por outra o algoritmo CONVEXHULL se perde.
        [RuntimeAutoCAD.CommandMethod("ARAIO")]
        public void merge_polygons()
        {
            Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Autodesk.AutoCAD.EditorInput.Editor ed = doc.Editor;
            Autodesk.AutoCAD.DatabaseServices.Database db = doc.Database;

            // If reading the symbol fails, it is created as "AGKEZ" so the comparison below can
            // read it.
            try
            {
                _ = doc.GetLispSymbol("AGK_PRODUCT_DESCRIPTION").ToString();
            }
            catch
            {
                doc.SetLispSymbol("AGK_PRODUCT_DESCRIPTION", "AGKEZ");
            }
            // Only products other than AGKEZ take layer name and colour from LISP symbols. AGKEZ
            // keeps the SYNOREL values already set.
            if (doc.GetLispSymbol("AGK_PRODUCT_DESCRIPTION").ToString() != "AGKEZ")
            {
                SYNOREL.LAY_FIELDS = doc.GetLispSymbol("NOM_LAY_TALHOES").ToString();
                SYNOREL.RGB_FIELDS = SYNOREL.AGE_STR2COLOR(doc.GetLispSymbol("COR_LAY_TALHOES").ToString());
            }
            string oldclayer = Autodesk.AutoCAD.ApplicationServices.Core.Application.GetSystemVariable("CLAYER").ToString();

            Cria_Layer(SYNOREL.LAY_FIELDS, SYNOREL.RGB_FIELDS);
            ed.WriteMessage(I18n.TXT("@ROADS_string1"));

            // DXF group 0 is the entity type, so only lightweight polylines can be picked.
            Autodesk.AutoCAD.DatabaseServices.TypedValue[] tvs = new Autodesk.AutoCAD.DatabaseServices.TypedValue[1]
            {
       new Autodesk.AutoCAD.DatabaseServices.TypedValue(0, "LWPOLYLINE")};

            Autodesk.AutoCAD.EditorInput.SelectionFilter sf = new Autodesk.AutoCAD.EditorInput.SelectionFilter(tvs);
            Autodesk.AutoCAD.EditorInput.PromptSelectionResult selection = ed.GetSelection(sf);
            if (selection.Status == Autodesk.AutoCAD.EditorInput.PromptStatus.OK)
            {
                Autodesk.AutoCAD.EditorInput.SelectionSet objSet = selection.Value;
                Autodesk.AutoCAD.DatabaseServices.Transaction tr = db.TransactionManager.StartTransaction();
                using (tr)
                {
                    try
                    {
                        Cursor.Current = Cursors.Default;

                        List<List<Coordinate>> plines = new List<List<Coordinate>>();

                        for (int i = 0; i < objSet.Count; i++)
                        {
                            Autodesk.AutoCAD.DatabaseServices.ObjectId objectId = objSet.GetObjectIds()[i];
                            Autodesk.AutoCAD.DatabaseServices.DBObject obj = tr.GetObject(objectId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead);
                            Autodesk.AutoCAD.DatabaseServices.Polyline pline = obj as Autodesk.AutoCAD.DatabaseServices.Polyline;

                            if (pline != null)
                            {
                                CoordinateList nl = new CoordinateList();

                                for (int v = 0; v < pline.NumberOfVertices; v++)
                                {
                                    nl.Add(new Coordinate(pline.GetPoint2dAt(v).X, pline.GetPoint2dAt(v).Y));
                                }
                                // Fewer than 3 vertices cannot enclose an area, so such polylines
                                // are left out of the merge; the others go as closed rings.
                                if (nl.Count > 2) { nl.CloseRing(); plines.Add(nl); }
                            }
                        }
                        if (plines.Count > 0)
                        {
                            List<List<Coordinate>> mgs = new List<List<Coordinate>>();
                            mgs = SYNOREL.AGE_MERGE(plines, 3);
                            foreach (List<Coordinate> p in mgs)
                            {
                                // Each merged outline is drawn as a new closed polyline on the
                                // field layer.
                                CriaPlineLayer(p, SYNOREL.LAY_FIELDS, 0, true, 0);
                                for (int i = 0; i < objSet.Count; i++)
                                {
                                    Autodesk.AutoCAD.DatabaseServices.ObjectId objectId = objSet.GetObjectIds()[i];
                                    Autodesk.AutoCAD.DatabaseServices.DBObject obj = tr.GetObject(objectId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite, true);
                                    Autodesk.AutoCAD.DatabaseServices.Polyline pline = obj as Autodesk.AutoCAD.DatabaseServices.Polyline;  
                                    if (pline != null && !pline.IsErased && pline.NumberOfVertices > 2) pline.Erase();
                                }
                            }
                        }
                        Cursor.Current = Cursors.Default;

                        tr.Commit();
                    }
                    catch (Autodesk.AutoCAD.Runtime.Exception ex)
                    {
                        // Only AutoCAD runtime exceptions are reported here. Any other exception
                        // leaves the using block, and disposing the uncommitted transaction
                        // discards the new polylines.
                        MessageBox.Show(ex.Message);
                        tr.Abort();
                    }
                }
            }
        }

        // Descrição: Comando responsável por cortar linhas de guia pela áreas principal.
        private void crop_lines(int QTDLIN, double ESPLIN, Boolean ROUND)
        {

            // Repeats until the guide-line pick is not OK. Each pass sends the picked lines and
            // all covered-area boundaries to AGE_CROP_LINES in its own transaction and draws the
            // results on the crop-line layer.
            Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Autodesk.AutoCAD.EditorInput.Editor ed = doc.Editor;
            Autodesk.AutoCAD.DatabaseServices.Database db = doc.Database;

            try
            {
                _ = doc.GetLispSymbol("AGK_PRODUCT_DESCRIPTION").ToString();
            }
            catch
            {
                doc.SetLispSymbol("AGK_PRODUCT_DESCRIPTION", "AGKEZ");
            }

            // Same rule as in ARAIO: only products other than AGKEZ read layer names and colours
            // from LISP symbols.
            if (doc.GetLispSymbol("AGK_PRODUCT_DESCRIPTION").ToString() != "AGKEZ")
            {
                SYNOREL.LAY_GUIDELINES = doc.GetLispSymbol("NOM_LAY_PLANTIO").ToString();
                SYNOREL.RGB_GUIDELINES = SYNOREL.AGE_STR2COLOR(doc.GetLispSymbol("COR_LAY_PLANTIO").ToString());
                SYNOREL.LAY_CROPLINES = doc.GetLispSymbol("NOM_LAY_COLHEITA").ToString();
                SYNOREL.RGB_CROPLINES = SYNOREL.AGE_STR2COLOR(doc.GetLispSymbol("COR_LAY_COLHEITA").ToString());
            }
            Cria_Layer(SYNOREL.LAY_CROPLINES, SYNOREL.RGB_CROPLINES);
            Boolean old_arround = true;
            Boolean arround = old_arround;

            while (arround)
            {
                ed.WriteMessage(I18n.TXT("@FURROWS_string4"));
                // Group 8 is the layer name, so only polylines on the guideline layer can be
                // picked.
                Autodesk.AutoCAD.DatabaseServices.TypedValue[] tvs = new Autodesk.AutoCAD.DatabaseServices.TypedValue[2]
                {
                new Autodesk.AutoCAD.DatabaseServices.TypedValue(0, "LWPOLYLINE"),
                new Autodesk.AutoCAD.DatabaseServices.TypedValue(8, SYNOREL.LAY_GUIDELINES)
                };
                Autodesk.AutoCAD.EditorInput.SelectionFilter sf = new Autodesk.AutoCAD.EditorInput.SelectionFilter(tvs);
                Autodesk.AutoCAD.EditorInput.PromptSelectionResult selection = ed.GetSelection(sf);
                List<List<Coordinate>> cen_lines = new List<List<Coordinate>>();
                List<List<Coordinate>> bnd_plines = new List<List<Coordinate>>();

                if (selection.Status == Autodesk.AutoCAD.EditorInput.PromptStatus.OK)
                {
                    // The covered layer is switched with false only around the SelectAll below and
                    // with true right after it. It therefore ends in that state whatever it was
                    // before the command.
                    Congelar_Layer(SYNOREL.LAY_COVERED, false);

                    Autodesk.AutoCAD.DatabaseServices.TypedValue[] tvs1 = new Autodesk.AutoCAD.DatabaseServices.TypedValue[2]
                    {
                    new Autodesk.AutoCAD.DatabaseServices.TypedValue(0, "LWPOLYLINE"),
                    new Autodesk.AutoCAD.DatabaseServices.TypedValue(8, SYNOREL.LAY_COVERED)
                    };

                    Autodesk.AutoCAD.EditorInput.SelectionFilter sf1 = new Autodesk.AutoCAD.EditorInput.SelectionFilter(tvs1);
                    // Boundaries are not picked by the user. Every LWPOLYLINE on the covered layer
                    // in the whole drawing goes to the crop.
                    Autodesk.AutoCAD.EditorInput.PromptSelectionResult filedselection = ed.SelectAll(sf1);

                    Congelar_Layer(SYNOREL.LAY_COVERED, true);

                    Autodesk.AutoCAD.EditorInput.SelectionSet objSet_lin = selection.Value;
                    Autodesk.AutoCAD.DatabaseServices.Transaction tr = db.TransactionManager.StartTransaction();
                    using (tr)
                    {
                        try
                        {
                            Cursor.Current = Cursors.Default;

                            for (int i = 0; i < objSet_lin.Count; i++)
                            {
                                Autodesk.AutoCAD.DatabaseServices.ObjectId objectId = objSet_lin.GetObjectIds()[i];
                                Autodesk.AutoCAD.DatabaseServices.DBObject obj = tr.GetObject(objectId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead);
                                Autodesk.AutoCAD.DatabaseServices.Polyline pline = obj as Autodesk.AutoCAD.DatabaseServices.Polyline;
                                List<List<Coordinate>> plist = new List<List<Coordinate>>();

                                if (pline != null)
                                {
                                    CoordinateList nl = new CoordinateList();

                                    for (int v = 0; v < pline.NumberOfVertices; v++)
                                    {
                                        nl.Add(new Coordinate(pline.GetPoint2dAt(v).X, pline.GetPoint2dAt(v).Y));
                                    }
                                    // A guide line needs at least two vertices; shorter ones are
                                    // dropped.
                                    if (nl.Count > 1) cen_lines.Add(nl);
                                }
                            }
                            if (filedselection.Status == Autodesk.AutoCAD.EditorInput.PromptStatus.OK)
                            {
                                Autodesk.AutoCAD.EditorInput.SelectionSet objSet_bnd = filedselection.Value;
                                for (int i = 0; i < objSet_bnd.Count; i++)
                                {
                                    Autodesk.AutoCAD.DatabaseServices.ObjectId objectId = objSet_bnd.GetObjectIds()[i];
                                    Autodesk.AutoCAD.DatabaseServices.DBObject obj = tr.GetObject(objectId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead);
                                    Autodesk.AutoCAD.DatabaseServices.Polyline pline = obj as Autodesk.AutoCAD.DatabaseServices.Polyline;
                                    List<List<Coordinate>> plist = new List<List<Coordinate>>();

                                    if (pline != null)
                                    {
                                        CoordinateList nl = new CoordinateList();

                                        for (int v = 0; v < pline.NumberOfVertices; v++)
                                        {
                                            nl.Add(new Coordinate(pline.GetPoint2dAt(v).X, pline.GetPoint2dAt(v).Y));
                                        }
                                        // The first vertex is appended again so each boundary ring
                                        // ends where it starts, since a closed LWPOLYLINE does not
                                        // store that repeated vertex. A 3-vertex field gives 4
                                        // coordinates, and even a 2-vertex polyline gives 3 and
                                        // passes the check below.
                                        nl.Add(new Coordinate(pline.GetPoint2dAt(0).X, pline.GetPoint2dAt(0).Y));
                                        if (nl.Count > 2) bnd_plines.Add(nl);
                                    }
                                }
                            }
                            List<List<Coordinate>> Cropped_lines = new List<List<Coordinate>>();
                            // QTDLIN, ESPLIN and ROUND are passed through unchanged from the
                            // caller.
                            Cropped_lines = SYNOREL.AGE_CROP_LINES(cen_lines, bnd_plines, QTDLIN, ESPLIN, ROUND);
                            for (int i = 0; i < Cropped_lines.Count; i++)
                            {
                                List<Coordinate> nl = new List<Coordinate>();
                                for (int v = 0; v < Cropped_lines[i].Count; v++)
                                {
                                    nl.Add(new Coordinate(Cropped_lines[i][v].X, Cropped_lines[i][v].Y));
                                }
                                // Results are drawn open (false), unlike the merged field
                                // outlines.
                                if (nl.Count > 0) CriaPlineLayer(nl, SYNOREL.LAY_CROPLINES, 0, false, 0);
                            }
                            Cursor.Current = Cursors.Default;
                            tr.Commit();
                        }
                        catch (Autodesk.AutoCAD.Runtime.Exception ex)
                        {
                            MessageBox.Show(ex.Message);
                            tr.Abort();
                        }
                    }
                }
                else
                {
                    // Any status other than OK, including cancel or an empty pick, ends the loop.
                    arround = false;
                }
                // Redraws after each pass so the new crop lines show before the next prompt.
                ed.UpdateScreen();
            }
        }

        // Comando: GOCRV
        // Descrição: Gera isolinhas a partir de um arquivo em formato GeoTIFF
        [RuntimeAutoCAD.CommandMethod("GOCRV")]
        public void aeContours()
        {
            // Nothing runs without a valid login.
            if (!Teltano.LicenseSystem.CheckLogin()) return;
            try
            {
                SURFACE aesurface = new SURFACE();
                Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(aesurface);

                // The dialog leaves its choice in SYNOREL._surfaceRet. Only RETURN values 1 and 2
                // lead anywhere; any other value ends the command with nothing further run.
                if (SYNOREL._surfaceRet.RETURN == 1)
                {
                    DNY(SYNOREL._surfaceRet.DV, SYNOREL._surfaceRet.MAXSZ);
                }
                if (SYNOREL._surfaceRet.RETURN == 2)
                {
                    aeMapsSurface(SYNOREL._surfaceRet.DV, SYNOREL._surfaceRet.MAXSZ);
                }
            }
            catch (RuntimeAutoCAD.Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
        }

        // Descrição: Obtém o código e a descrição EPSG do sistema de coordenadas do mapa atual
        public void COORDS_A2G()
        {
            // The lookup only runs for products other than AGKEZ and only when GerarAGM returns
            // true. Otherwise COORDINATES is left as it was.
            Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Autodesk.AutoCAD.EditorInput.Editor ed = doc.Editor;
            Autodesk.AutoCAD.DatabaseServices.Database db = doc.Database;

            try
            {
                _ = doc.GetLispSymbol("AGK_PRODUCT_DESCRIPTION").ToString();
            }
            catch
            {
                doc.SetLispSymbol("AGK_PRODUCT_DESCRIPTION", "AGKEZ");
            }

            if (doc.GetLispSymbol("AGK_PRODUCT_DESCRIPTION").ToString() != "AGKEZ")
            {
                if (GerarAGM())
                {
                    MgCoordinateSystemFactory mgCoordFactory = null;
                    MgCoordinateSystemCatalog mgCoordCatalog = null;
                    MgCoordinateSystemDictionary mgCoordDict = null;
                    MgCoordinateSystem mgMapSrs = null;

                    mgCoordFactory = new MgCoordinateSystemFactory();
                    mgCoordCatalog = mgCoordFactory.GetCatalog();
                    mgCoordDict = mgCoordCatalog.GetCoordinateSystemDictionary();

                    // The current map's SRS string builds the coordinate system whose CsCode keys
                    // the first table.
                    string map_srs = Autodesk.Gis.Map.Platform.AcMapMap.GetCurrentMap().GetMapSRS();
                    MgCoordinateSystemFactory fact = new MgCoordinateSystemFactory();
                    MgCoordinateSystem csys = fact.Create(map_srs);

                    MgCoordinate convertedPoint = null;
                    string epsg = csys.GetEpsgCode().ToString();

                    // Each line reads "code;EPSG". Codes compare case-insensitively after trimming
                    // spaces only, so tabs stay part of a field. A later matching line overwrites
                    // an earlier one, and with no match AE_EPSG_CODE keeps its previous value.
                    if (File.Exists("c:\\teltano\\synorel\\config\\COORDS_TABLE.txt"))
                    {
                        foreach (string line in File.ReadLines("c:\\teltano\\synorel\\config\\COORDS_TABLE.txt"))
                        {
                            string[] fields = line.Split(';');
                            if(fields[0].Trim(' ').ToUpper() == csys.CsCode.ToUpper()) COORDINATES.AE_EPSG_CODE = fields[1].Trim(' ').ToUpper();
                        }
                    }

                    // This lookup depends on the EPSG code set by the table above, so the two
                    // reads must stay in this order. Lines read "EPSG;description", and the last
                    // match wins.
                    if (File.Exists("c:\\teltano\\synorel\\config\\coordinate_systems.txt"))
                    {
                        int i = 0;
                        int pos = -1;
                        foreach (string line in File.ReadLines("c:\\teltano\\synorel\\config\\coordinate_systems.txt"))
                        {
                            string[] fields = line.Split(';');
                            
                            if (fields[0].Trim(' ').ToUpper() == COORDINATES.AE_EPSG_CODE.Trim(' ').ToUpper()) COORDINATES.AE_EPSG_DESCRIPTION = fields[1].Trim(' ').ToUpper();
                        }
                    }
                }
            }
        }

        // Comando: k60EXP
        // Descrição: Call to export module
        [RuntimeAutoCAD.CommandMethod("k60EXP")]
        public void aeExport()
        {
            // Nothing runs without a valid login.
            if (!Teltano.LicenseSystem.CheckLogin()) return;
            
            Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Autodesk.AutoCAD.EditorInput.Editor ed = doc.Editor;
            Autodesk.AutoCAD.DatabaseServices.Database db = doc.Database;

            try
            {
                // Classification data starts fresh on every export.
                SYNOREL._CLA_DATA = new CLASSIFICATION_DATA();
                using (Autodesk.AutoCAD.DatabaseServices.Transaction tr = db.TransactionManager.StartTransaction())
                {
                    Autodesk.AutoCAD.DatabaseServices.DBDictionary acEntRecords = (Autodesk.AutoCAD.DatabaseServices.DBDictionary)tr.GetObject(db.NamedObjectsDictionaryId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite);
                    COORDINATES.AE_EPSG_DESCRIPTION = "NOT FOUND";
                    // The EPSG code stored in the drawing is read from an Xrecord named "SYNOREL"
                    // in the named objects dictionary.
                    Autodesk.AutoCAD.DatabaseServices.ObjectId recordId = acEntRecords.GetAt("SYNOREL");
                    Autodesk.AutoCAD.DatabaseServices.Xrecord recordEnt = (Autodesk.AutoCAD.DatabaseServices.Xrecord)tr.GetObject(recordId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead);
                    COORDINATES.AE_EPSG_DESCRIPTION = "NOT FOUND";
                    // Each typed value overwrites the code, so the last one in the record wins.
                    // "FOUND" is only a marker tested below, not a real description.
                    foreach (Autodesk.AutoCAD.DatabaseServices.TypedValue rb in recordEnt.Data)
                    {
                        COORDINATES.AE_EPSG_CODE = rb.Value.ToString();
                        COORDINATES.AE_EPSG_DESCRIPTION = "FOUND";
                    }
                    tr.Commit();
                }
            }
            catch (RuntimeAutoCAD.Exception ex)
            {
                Debug.Print(ex.ToString());
            }
            // Reached when the record gave no value. The stored keys are used, with 31982 and
            // "SIRGAS 2000 / UTM zone 22S" as their defaults.
            if (COORDINATES.AE_EPSG_DESCRIPTION != "FOUND")
            {
                COORDINATES.AE_EPSG_CODE = SYNOREL.AGE_GETKEY("COO_01", "31982");
                COORDINATES.AE_EPSG_DESCRIPTION = SYNOREL.AGE_GETKEY("COO_02", "SIRGAS 2000 / UTM zone 22S");
            }

            try
            {
                _ = doc.GetLispSymbol("AGK_PRODUCT_DESCRIPTION").ToString();
            }
            catch
            {
                doc.SetLispSymbol("AGK_PRODUCT_DESCRIPTION", "AGKEZ");
            }

            try
            {
                // For products other than AGKEZ, the map's coordinate system lookup can replace
                // the code taken from the record or the keys.
                if (doc.GetLispSymbol("AGK_PRODUCT_DESCRIPTION").ToString() != "AGKEZ")
                {
                    COORDS_A2G();
                }
                    
                AGK2AGM();

                // An unsaved drawing keeps the previous AGE_CLA_FILENAME and only its extension
                // changes. Example: plan.dwg becomes plan.AGM.
                if (doc.IsNamedDrawing) SYNOREL.AGE_CLA_FILENAME = Path.GetFullPath(doc.Name);
                SYNOREL.AGE_CLA_FILENAME = Path.ChangeExtension(SYNOREL.AGE_CLA_FILENAME, ".AGM");

                if (File.Exists(SYNOREL.AGE_CLA_FILENAME))
                {
                    // Yes exports the fields read from the existing .AGM file. No exports a fresh
                    // selection from the drawing. Cancel leaves without exporting.
                    DialogResult dr = MessageBox.Show(I18n.TXT("@GOFARM_string1"), I18n.TXT("@GOFARM_string2"), MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                    if (dr == DialogResult.Cancel)
                    {
                        return;
                    }
                    else if (dr == DialogResult.Yes)
                    {
                        List<Teltano.FieldData.Field> lf = GarraTix.Models.CLASSIFICATION_DATA.ToLFields(SYNOREL.AGE_CLA_FILENAME);
                        // The EPSG code must be a numeric string here. Convert.ToInt32 throws
                        // FormatException otherwise, and the catch below only handles AutoCAD
                        // runtime exceptions.
                        GarraTix.EXPORT at_export = new GarraTix.EXPORT(secret, Convert.ToInt32(COORDINATES.AE_EPSG_CODE), lf, false);
                        at_export.ShowDialog();
                    }
                    else if (dr == DialogResult.No)
                    {
                        ed.WriteMessage(I18n.TXT("@GOFARM_string4"));
                        // DXF group -4 brackets an OR, so the pick accepts either lightweight
                        // polylines or points.
                        Autodesk.AutoCAD.DatabaseServices.TypedValue[] tvs = new Autodesk.AutoCAD.DatabaseServices.TypedValue[4]
                        {
                            new Autodesk.AutoCAD.DatabaseServices.TypedValue(-4, "<OR"),
                            new Autodesk.AutoCAD.DatabaseServices.TypedValue(0, "LWPOLYLINE"),
                            new Autodesk.AutoCAD.DatabaseServices.TypedValue(0, "POINT"),
                            new Autodesk.AutoCAD.DatabaseServices.TypedValue(-4, "OR>")
                        };
                        Autodesk.AutoCAD.EditorInput.SelectionFilter sf = new Autodesk.AutoCAD.EditorInput.SelectionFilter(tvs);
                        Autodesk.AutoCAD.EditorInput.PromptSelectionResult selection = ed.GetSelection(sf);

                        if (selection.Status == Autodesk.AutoCAD.EditorInput.PromptStatus.OK)
                        {
                            Autodesk.AutoCAD.EditorInput.SelectionSet objSet = selection.Value;
                            List<Teltano.GeoAPI.Featureset> lf = ToFeatureset(objSet, Convert.ToInt32(COORDINATES.AE_EPSG_CODE));
                            GarraTix.EXPORT at_export = new GarraTix.EXPORT(secret, Convert.ToInt32(COORDINATES.AE_EPSG_CODE), lf, false);
                            at_export.ShowDialog();
                        }
                        else
                        {
                            return;
                        }
                    }
                }
                else
                {
                    ed.WriteMessage(I18n.TXT("@GOFARM_string4"));
                    Autodesk.AutoCAD.DatabaseServices.TypedValue[] tvs = new Autodesk.AutoCAD.DatabaseServices.TypedValue[4]
                    {
                        new Autodesk.AutoCAD.DatabaseServices.TypedValue(-4, "<OR"),
                        new Autodesk.AutoCAD.DatabaseServices.TypedValue(0, "LWPOLYLINE"),
                        new Autodesk.AutoCAD.DatabaseServices.TypedValue(0, "POINT"),
                        new Autodesk.AutoCAD.DatabaseServices.TypedValue(-4, "OR>")
                    };
                    Autodesk.AutoCAD.EditorInput.SelectionFilter sf = new Autodesk.AutoCAD.EditorInput.SelectionFilter(tvs);
                    Autodesk.AutoCAD.EditorInput.PromptSelectionResult selection = ed.GetSelection(sf);

                    if (selection.Status == Autodesk.AutoCAD.EditorInput.PromptStatus.OK)
                    {
                        Autodesk.AutoCAD.EditorInput.SelectionSet objSet = selection.Value;
                        List<Teltano.GeoAPI.Featureset> lf = ToFeatureset(objSet, Convert.ToInt32(COORDINATES.AE_EPSG_CODE));
                        GarraTix.EXPORT at_export = new GarraTix.EXPORT(secret, Convert.ToInt32(COORDINATES.AE_EPSG_CODE), lf, false);
                        at_export.ShowDialog();
                    }
                    else
                    {
                        return;
                    }
                }
    
            }
            catch (RuntimeAutoCAD.Exception ex)
            {
                MessageBox.Show("Export Error: "+ex.Message);
            }
        }

        /// <summary>
        /// Returns polygons, lines and points, in that order, each tagged with EPSG, even when a
        /// set is empty. The transaction is only read from and is never committed.
        /// </summary>
        private static List<Teltano.GeoAPI.Featureset> ToFeatureset(Autodesk.AutoCAD.EditorInput.SelectionSet sel, int EPSG)
        {
            Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;

            Autodesk.AutoCAD.EditorInput.Editor ed = doc.Editor;
            Autodesk.AutoCAD.DatabaseServices.Database db = doc.Database;
            Autodesk.Gis.Map.ObjectData.Tables tables = HostMapApplicationServices.Application.ActiveProject.ODTables;
            Teltano.GeoAPI.Featureset points_fs = new Teltano.GeoAPI.Featureset(GeometryType.POINT);
            points_fs.EPSG = EPSG;
            Teltano.GeoAPI.Featureset lines_fs = new Teltano.GeoAPI.Featureset(GeometryType.LINESTRING);
            lines_fs.EPSG = EPSG;
            Teltano.GeoAPI.Featureset polygons_fs = new Teltano.GeoAPI.Featureset(GeometryType.POLYGON);
            polygons_fs.EPSG = EPSG;

            using (Autodesk.AutoCAD.DatabaseServices.Transaction tr = db.TransactionManager.StartTransaction())
                {
                    for (int i = 0; i < sel.Count; i++)
                    {
                        Autodesk.AutoCAD.DatabaseServices.ObjectId objectId = sel.GetObjectIds()[i];
                        Autodesk.AutoCAD.DatabaseServices.DBObject obj = tr.GetObject(objectId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead);
                        // processar apenas entidades do tipo ponto
                        if (obj.GetType().ToString() == "Autodesk.AutoCAD.DatabaseServices.DBPoint")
                        {
                            Autodesk.AutoCAD.DatabaseServices.DBPoint pt = obj as Autodesk.AutoCAD.DatabaseServices.DBPoint;

                            if (pt != null)
                            {
                                // Z is kept, so point elevations go with the export.
                                Teltano.FieldData.Point p = new Teltano.FieldData.Point(pt.Position.X, pt.Position.Y, pt.Position.Z);
                                Teltano.GeoAPI.Point p1 = new Teltano.GeoAPI.Point() { point = p };
                                // Attributes come from the Map object data tables attached to this
                                // entity.
                                List<Teltano.GeoAPI.Attribute> attributes = LeTabelaOD(tables, objectId);
                                foreach (Teltano.GeoAPI.Attribute atr in attributes) p1.Attributes.Add(atr);
                                points_fs.AddFeature(p1);
                            }
                        }

                        // processar apenas entidades do tipo polilinha
                        if (obj.GetType().ToString() == "Autodesk.AutoCAD.DatabaseServices.Polyline")
                        {
                            Autodesk.AutoCAD.DatabaseServices.Polyline pline = obj as Autodesk.AutoCAD.DatabaseServices.Polyline;
                            // The Closed flag alone decides the geometry. A polyline whose last
                            // vertex lies on its first but is not flagged closed is exported as a
                            // line.
                            if (pline.Closed == false)
                            {
                                List<Teltano.FieldData.Point> nl = new List<Teltano.FieldData.Point>();
                                for (int v = 0; v < pline.NumberOfVertices; v++)
                                {
                                    nl.Add(new Teltano.FieldData.Point()
                                    {
                                        X = pline.GetPoint3dAt(v).X,
                                        Y = pline.GetPoint3dAt(v).Y,
                                        Z = pline.GetPoint3dAt(v).Z
                                    });
                                }
                                Teltano.GeoAPI.Line l = new Teltano.GeoAPI.Line() { Points = nl };
                                List<Teltano.GeoAPI.Attribute> attributes = LeTabelaOD(tables, objectId);
                                foreach (Teltano.GeoAPI.Attribute atr in attributes) l.Attributes.Add(atr);
                                lines_fs.AddFeature(l);
                            }
                            else if (pline.Closed == true)
                            {
                                List<Teltano.FieldData.Point> nl = new List<Teltano.FieldData.Point>();
                                for (int v = 0; v < pline.NumberOfVertices; v++)
                                {
                                    nl.Add(new Teltano.FieldData.Point()
                                    {
                                        X = pline.GetPoint3dAt(v).X,
                                        Y = pline.GetPoint3dAt(v).Y,
                                        Z = pline.GetPoint3dAt(v).Z
                                    });
                                }

                                // The ring is passed without repeating the first vertex, unlike
                                // the boundary rings built in crop_lines.
                                Teltano.GeoAPI.Polygon calcp = new Teltano.GeoAPI.Polygon() { OuterRing = nl };
                                List<Teltano.GeoAPI.Attribute> attributes = LeTabelaOD(tables, objectId);
                                foreach (Teltano.GeoAPI.Attribute atr in attributes) calcp.Attributes.Add(atr);
                                polygons_fs.AddFeature(calcp);
                            }
                        }
                    }

                }
            return new List<Teltano.GeoAPI.Featureset>() { polygons_fs, lines_fs, points_fs};
        }

    }
}
