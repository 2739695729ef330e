/*
 * Provides AutoCAD commands and helpers that work on polylines, points and Map object data.
 * checa_vizinhos walks outlines reachable by fence selection, recursing into each neighbour once
 * per handle through the shared LHAND list. It sorts the starting outline into ObjIds or SbpIds
 * depending on whether a neighbour shares its offset vertex-mean centre. k7r4c0 buffers selected
 * polylines into track outlines with xdata and erases the sources; k4367x copies a named
 * object-data field into AGKFXR xdata through GetRateField; LIGGG sorts points by an object-data
 * value and joins nearby runs into polylines. Settings come from the LISP symbols RSEG, CAMPO and
 * TOLDIST, and new polylines come from CriaPlineLayerLw.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;

using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Gis.Map.Constants;
using Autodesk.Gis.Map.ObjectData;
using Autodesk.Gis.Map.Utilities;
using DotSpatial.Topology;

using ACAD = Autodesk.AutoCAD.Runtime;
using GIS = Autodesk.Gis.Map;
using Exception = Autodesk.AutoCAD.Runtime.Exception;
using OpenMode = Autodesk.AutoCAD.DatabaseServices.OpenMode;
using System.Linq;
using static MELROVAN.TMZAD;

namespace MELROVAN
{
    public partial class PARALELISMO : Form
    {
        /// <summary>
        /// Checks one outline against every LWPOLYLINE crossed by a fence along its own vertices.
        /// The outline is coloured when a neighbour other than HANDCOM has a centre matching CENTRO
        /// to one decimal, and the method then recurses into each neighbour.
        /// </summary>
        public static ObjectIdCollection checa_vizinhos(ObjectId OID, Point2d CENTRO, string HANDCOM)
        {
            Document acDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Editor ed = acDoc.Editor;
            Database acCurDb = acDoc.Database;
            Point3dCollection pt = new Point3dCollection();
            ObjectIdCollection collectedIds = new ObjectIdCollection();
            // The handle string is the visited key. An outline already in LHAND returns at once,
            // which stops the recursion from looping between outlines that touch each other.
            string cconta = OID.Handle.ToString();
            TypedValue[] filList = new TypedValue[1] { new TypedValue((int)DxfCode.Start, "LWPOLYLINE") };
            SelectionFilter filter = new SelectionFilter(filList);

            if (LHAND.Contains(cconta)) { return collectedIds; };

            // Lock the new object for write
            using (Transaction tr = acCurDb.TransactionManager.StartTransaction())
            {
                // Opened for write because the outline may be recoloured below. The recursive
                // calls start nested transactions while this one stays open.
                Polyline OPL = tr.GetObject(OID, OpenMode.ForWrite) as Polyline;

                // Marked visited before the type check, so an id that isn't a polyline is also
                // recorded and never reopened.
                LHAND.Add(cconta);

                if (OPL == null) { return collectedIds; }

                using (tr)
                    try
                    {
                        double SX = 0;
                        double SY = 0;
                        Point3d PToff = new Point3d();
                        int vertcount = OPL.NumberOfVertices;
                        // Collects every vertex as a fence point. Bulges are ignored, so arc
                        // segments are fenced along their chords.
                        for (int i = 0; i < vertcount; i++)
                        {
                            PToff = OPL.GetPoint3dAt(i);

                            SX += PToff.X;
                            SY += PToff.Y;

                            pt.Add(PToff);
                        }

                        // Repeating the first vertex closes the fence, so the last edge back to
                        // the start is also tested.
                        PToff = OPL.GetPoint3dAt(0);
                        pt.Add(PToff);

                        if (pt.Count > 1)
                        {
                            // SelectFence returns entities crossed by the fence path, and only
                            // LWPOLYLINE entities pass the filter. The outline whose edges form
                            // the fence is normally among the hits.
                            SelectionSet SS = ed.SelectFence(pt, filter).Value;

                            // More than one hit is needed before neighbours are examined. With a
                            // single hit, the outline is put in neither ObjIds nor SbpIds.
                            if (SS != null && SS.Count > 1)
                            {
                                ObjectId[] testOjects = SS.GetObjectIds();

                                bool SOBRA = false;

                                // Each hit, possibly including this outline itself, gets its own
                                // nested transaction, so a failure on one neighbour aborts only
                                // that neighbour's work.
                                for (int i = 0; i < SS.Count; i++)
                                {
                                    var TestRegionId = testOjects[i];
                                    string ccondoB = TestRegionId.Handle.ToString();
                                    using (Transaction tr2 = acCurDb.TransactionManager.StartTransaction())
                                    {
                                        try
                                        {
                                            Point2d CENTROv;
                                            Polyline OPLv = tr2.GetObject(TestRegionId, OpenMode.ForWrite) as Polyline;
                                            double SXv = 0;
                                            double SYv = 0;
                                            Point3d PToffv = new Point3d();
                                            // With zero vertices the means below become NaN, and
                                            // no centre can match.
                                            int vertcountv = OPLv.NumberOfVertices;
                                            for (int iv = 0; iv < vertcountv; iv++)
                                            {
                                                PToffv = OPLv.GetPoint3dAt(iv);

                                                SXv += PToffv.X;
                                                SYv += PToffv.Y;

                                            }

                                            // The centre is the vertex mean shifted by +1 on both
                                            // axes, so CENTRO must be built the same way to match.
                                            // Example: a square (0,0),(10,0),(10,10),(0,10) gives
                                            // mean (5,5) and CENTROv (6,6).
                                            CENTROv = new Point2d((SXv / vertcountv) + 1, (SYv / vertcountv) + 1);

                                            // Centres are compared as one-decimal strings in the
                                            // current culture. 6.04 and 5.96 both give "6.0" and
                                            // match, while 6.04 and 6.06 give "6.0" and "6.1" and
                                            // do not. A hit whose handle equals HANDCOM is
                                            // skipped, so the outline doesn't match itself.
                                            if (CENTRO.X.ToString("0.0") == CENTROv.X.ToString("0.0") & CENTRO.Y.ToString("0.0") == CENTROv.Y.ToString("0.0") & ccondoB != HANDCOM)
                                            {
                                                // The outline being checked, not the neighbour, is
                                                // coloured ACI 3 (green).
                                                OPL.Color = Color.FromColorIndex(ColorMethod.ByAci, 3);
                                                SOBRA = true;
                                            };

                                            // The recursion passes the neighbour's own offset
                                            // centre and handle, so each neighbour is then tested
                                            // against its own fence hits. LHAND makes every handle
                                            // processed only once.
                                            checa_vizinhos(TestRegionId, CENTROv, ccondoB);

                                            tr2.Commit();
                                        }
                                        catch (Exception ex)
                                        {
                                            // Exception here is the AutoCAD runtime exception
                                            // alias, so only those errors are reported and aborted
                                            // per neighbour. Any other exception leaves this loop
                                            // and reaches the outer catch, which aborts the whole
                                            // transaction.
                                            MessageBox.Show(ex.Message);
                                            tr2.Abort();
                                        }

                                    }

                                }

                                // ObjIds receives outlines with no matching neighbour and SbpIds
                                // those with at least one. Contains keeps each id listed once.
                                if (!SOBRA)
                                {
                                    if (!ObjIds.Contains(OID)) { ObjIds.Add(OID); }
                                }
                                else
                                {
                                    if (!SbpIds.Contains(OID)) { SbpIds.Add(OID); }
                                }
                            }
                        }

                        tr.Commit();
                    }
                    catch (System.Exception ex)
                    {
                        // The outer catch takes any exception, shows its full text and abandons
                        // this outline's changes, including the colour.
                        System.Windows.Forms.MessageBox.Show(ex.ToString());
                        tr.Abort();
                    }
            }

            return collectedIds;
        }


        /// <summary>
        /// Builds two in-memory lines that are never added to model space and measures the gap
        /// between them. The closest point on the first curve to the second is projected back onto
        /// the second. For the horizontal lines at y=20 and y=50 the distance is 30. Model space is
        /// opened for write but nothing is appended, and the using blocks dispose both lines.
        /// </summary>
        [CommandMethod("TestClosestDistances")]
        public static void TestClosestDistances()
        {
            Document acDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database acCurDb = acDoc.Database;
            Editor ed = acDoc.Editor;
            System.Collections.Generic.List<ObjectId> collectedIds = new System.Collections.Generic.List<ObjectId>();
            using (Transaction tr = acCurDb.TransactionManager.StartTransaction())
            {
                BlockTable acBlkTbl;
                // Open Block table for read
                acBlkTbl = tr.GetObject(acCurDb.BlockTableId, OpenMode.ForRead) as BlockTable;

                // Open Model space for write
                BlockTableRecord acBlkTblRec;
                acBlkTblRec = tr.GetObject(acBlkTbl[BlockTableRecord.ModelSpace],
                                           OpenMode.ForWrite) as BlockTableRecord;

                using (Line lineTop = new Line(new Point3d(0, 20, 0),
                               new Point3d(200, 20, 0)))
                {
                    using (Line lineBottom = new Line(new Point3d(-500, 50, 0),
                           new Point3d(500, 50, 0)))
                    {
                        Point3d pt = lineTop.GetGeCurve().GetClosestPointTo(
                          lineBottom.GetGeCurve())[0].Point;

                        // Passing false limits the projection to the segment itself rather than
                        // its extension.
                        Point3d pt2 = lineBottom.GetClosestPointTo(pt, false);

                        double dist = pt.DistanceTo(pt2);
                    }
                }
                tr.Commit();
            }
        }


        /// <summary>
        /// Returns the fields of the entity's first object-data record as strings, in
        /// field-definition order. Integers and reals go through Convert.ToString in the current
        /// culture, and points become "x,y,z". No record, or any exception, gives an empty list.
        /// </summary>
        public static List<string> GetObjectDataInfo(GIS.ObjectData.Tables tables, ObjectId id)
        {
            Document acDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Editor ed = acDoc.Editor;

            try
            {
                List<string> RLIST = new List<string>();
                using (GIS.ObjectData.Records records = tables.GetObjectRecords(0, id, GIS.Constants.OpenMode.OpenForRead, false))
                {
                    if (records.Count == 0) { return new List<string>(); }
                    // Only the first record is read; any further records attached to the entity
                    // are ignored.
                    GIS.ObjectData.Record record = records[0];

                    var table = tables[record.TableName];

                    int intval;
                    double dbval;
                    string strval;

                    for (int j = 0; j < record.Count; j++)
                    {
                        var fieldString = table.FieldDefinitions[j].Name;
                        var fieldValue = record[j];

                        switch (fieldValue.Type)
                        {
                            case DataType.Integer:
                                intval = fieldValue.Int32Value;
                                RLIST.Add(Convert.ToString(intval));
                                break;
                            case DataType.Real:
                                dbval = fieldValue.DoubleValue;
                                RLIST.Add(Convert.ToString(dbval));
                                break;
                            case DataType.Character:
                                strval = fieldValue.StrValue;
                                RLIST.Add(strval);
                                break;
                            case DataType.Point:
                                var p = fieldValue.Point;
                                var xVal = p.X;
                                var yVal = p.Y;
                                var zVal = p.Z;
                                RLIST.Add(Convert.ToString(p.X.ToString() + "," + p.Y.ToString() + "," + p.Z.ToString()));
                                break;
                            default:
                                // An unsupported field type clears everything gathered so far, but
                                // the loop goes on, so later fields are still appended. Integer 5,
                                // then such a field, then Real 2.5 yields just ["2.5"].
                                RLIST = new List<string>();
                                break;
                        }

                    }
                }
                return RLIST;
            }
            catch
            {
                return new List<string>();
            }
        }


        /// <summary>
        /// Looks up the first object-data record attached to an entity together with its table
        /// definition. It returns (null, null) when there is none or the lookup throws, so callers
        /// must check for null before using either part.
        /// </summary>
        public static (GIS.ObjectData.Table U_Table, GIS.ObjectData.Record U_Record) GetODRecords(GIS.ObjectData.Tables tables, ObjectId id)
        {
            try
            {
                using (GIS.ObjectData.Records records = tables.GetObjectRecords(0, id, GIS.Constants.OpenMode.OpenForRead, false))
                {
                    if (records.Count == 0)
                    {
                        return (null, null);
                    }

                    GIS.ObjectData.Record record = records[0];
                    var table = tables[record.TableName];

                    return (table, record);
                }

            }
            catch
            {
                return (null, null);
            }
        }


        /// <summary>
        /// Replaces each selected polyline with a buffered outline of width RSEG, tagged with
        /// AGKTRACKS and AGKDATA xdata. All work shares one transaction, so any failure aborts
        /// every outline and every erase.
        /// </summary>
        [CommandMethod("k7r4c0")]
        public static void Cria_Tracks_Arod()
        {
            Document acDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database acCurDb = acDoc.Database;
            Editor ed = acDoc.Editor;

            GIS.ObjectData.Tables tables = GIS.HostMapApplicationServices.Application.ActiveProject.ODTables;
            // Request objects to be selected in the drawing area
            TypedValue[] filterlist = new TypedValue[3] {
                   new TypedValue((int)DxfCode.Operator, "<or"),
                   new TypedValue((int)DxfCode.Start, "LWPOLYLINE"),
                   new TypedValue((int)DxfCode.Operator, "or>")
            };

            SelectionFilter filter = new SelectionFilter(filterlist);

            PromptSelectionResult acSSPromptRes = ed.GetSelection(filter);

            // If the prompt status is OK, objects were selected
            if (acSSPromptRes.Status == PromptStatus.OK)
            {
                // RSEG is read before the transaction and parsed with the current culture. A
                // missing or non-numeric value stops the command before any change is made.
                double RSEGMENTO = Convert.ToDouble(acDoc.GetLispSymbol("RSEG").ToString());
                SelectionSet acSSet = acSSPromptRes.Value;
                Transaction tr = acCurDb.TransactionManager.StartTransaction();
                using (tr)
                {
                    try
                    {
                        // Xdata can only be attached under a registered application name, so both
                        // names are added to the RegApp table when absent. UpgradeOpen switches
                        // the table to write only when needed.
                        RegAppTable regacc = (RegAppTable)tr.GetObject(acCurDb.RegAppTableId, OpenMode.ForRead, false);

                        //Check to see if it is loaded so far, otherwise 
                        //  upgrade open and add it.
                        if (!regacc.Has("AGKTRACKS"))
                        {
                            regacc.UpgradeOpen();
                            RegAppTableRecord acRegAppTableRec = new RegAppTableRecord();
                            acRegAppTableRec.Name = "AGKTRACKS";
                            regacc.Add(acRegAppTableRec);
                            tr.AddNewlyCreatedDBObject(acRegAppTableRec, true);
                        }
                        if (!regacc.Has("AGKDATA"))
                        {
                            regacc.UpgradeOpen();
                            RegAppTableRecord acRegAppTableRec = new RegAppTableRecord();
                            acRegAppTableRec.Name = "AGKDATA";
                            regacc.Add(acRegAppTableRec);
                            tr.AddNewlyCreatedDBObject(acRegAppTableRec, true);
                        }

                        for (int i = 0; i < acSSet.Count; i++)
                        {
                            ObjectId id = acSSet[i].ObjectId;
                            Polyline pl = tr.GetObject(id, OpenMode.ForWrite) as Polyline;
                            if (pl != null)
                            {
                                List<Coordinate> lc = new List<Coordinate>();
                                // Only vertex positions are used, so bulges are dropped, arcs are
                                // buffered as straight chords and Z is discarded.
                                for (int r = 0; r < pl.NumberOfVertices; r++)
                                {
                                    Point3d pol = pl.GetPoint3dAt(r);
                                    lc.Add(new Coordinate(pol.X, pol.Y));
                                }
                                // A closed polyline repeats its first vertex, so the closing
                                // segment is buffered too.
                                if (pl.Closed && lc.Count > 1) lc.Add(lc[0]);
                                if (lc.Count > 1)
                                {
                                    // Buffering by half of RSEG gives a total width of RSEG. A
                                    // straight 100-unit line with RSEG 12 becomes a rounded
                                    // outline 12 wide and about 112 long.
                                    DotSpatial.Topology.IGeometry geom = new LineString(lc.ToArray()).Buffer(RSEGMENTO / 2);

                                    if (geom != null)
                                    {
                                        // Coordinates lists every ring of the buffer in sequence,
                                        // so any hole ring is appended to the outer ring within a
                                        // single polyline.
                                        List<Coordinate> listageom = ((DotSpatial.Topology.IBasicGeometry)geom).Coordinates.ToList();

                                        Autodesk.AutoCAD.Geometry.Point2dCollection pcol = new Autodesk.AutoCAD.Geometry.Point2dCollection();
                                        foreach (Coordinate c in listageom)
                                        {
                                            pcol.Add(new Autodesk.AutoCAD.Geometry.Point2d(c.X, c.Y));
                                        }

                                        // CriaPlineLayerLw returns the id of the new polyline,
                                        // which this transaction then opens for write.
                                        var idpol = CriaPlineLayerLw(pcol, "TRACKS", true, false);

                                        Polyline plc = tr.GetObject(idpol, OpenMode.ForWrite) as Polyline;
                                        if (plc != null)
                                        {
                                            ResultBuffer rb0 = new ResultBuffer(
                                              new TypedValue((int)DxfCode.ExtendedDataRegAppName, "AGKTRACKS"),
                                              new TypedValue((int)DxfCode.ExtendedDataAsciiString, "TRACKS"));
                                            // Each XData assignment replaces only the application
                                            // named in the buffer, so the AGKDATA write below
                                            // keeps the AGKTRACKS entry.
                                            plc.XData = rb0;
                                            rb0.Dispose();

                                            rb0 = new ResultBuffer(
                                              new TypedValue((int)DxfCode.ExtendedDataRegAppName, "AGKDATA"),
                                              new TypedValue((int)DxfCode.ExtendedDataAsciiString, "0#S#-501#TRACKS"));
                                            plc.XData = rb0;
                                            rb0.Dispose();
                                        }
                                    }

                                }
                                // The source polyline is erased whenever it opened as a Polyline,
                                // even when it had fewer than two vertices or no buffer was
                                // produced.
                                pl.Erase();
                            }
                        }

                        tr.Commit();

                    }
                    catch
                    {
                        // Any exception aborts the whole selection: no outline is kept and no
                        // source is erased.
                        tr.Abort();
                    }
                }
                ed.UpdateScreen();
            }
        }



        /// <summary>
        /// Copies the value of the object-data field named by CAMPO onto each selected polyline as
        /// a real number in AGKFXR xdata.
        /// </summary>
        [CommandMethod("k4367x")]
        public static void Taxas_Galretor()
        {
            Document acDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database acCurDb = acDoc.Database;
            Editor ed = acDoc.Editor;

            // CAMPO is upper-cased here, and GetRateField upper-cases both sides anyway, so field
            // names match in any case.
            string CAMPO = acDoc.GetLispSymbol("CAMPO").ToString().ToUpper();

            GIS.ObjectData.Tables tables = GIS.HostMapApplicationServices.Application.ActiveProject.ODTables;
            // Request objects to be selected in the drawing area
            TypedValue[] filterlist = new TypedValue[3] {
                   new TypedValue((int)DxfCode.Operator, "<or"),
                   new TypedValue((int)DxfCode.Start, "LWPOLYLINE"),
                   new TypedValue((int)DxfCode.Operator, "or>")
            };

            SelectionFilter filter = new SelectionFilter(filterlist);

            PromptSelectionResult acSSPromptRes = ed.GetSelection(filter);

            // If the prompt status is OK, objects were selected
            if (acSSPromptRes.Status == PromptStatus.OK)
            {
                SelectionSet acSSet = acSSPromptRes.Value;
                Transaction tr = acCurDb.TransactionManager.StartTransaction();
                using (tr)
                {
                    try
                    {
                        RegAppTable regacc = (RegAppTable)tr.GetObject(acCurDb.RegAppTableId, OpenMode.ForRead, false);

                        //Check to see if it is loaded so far, otherwise 
                        //  upgrade open and add it.
                        if (!regacc.Has("AGKFXR"))
                        {
                            regacc.UpgradeOpen();
                            RegAppTableRecord acRegAppTableRec = new RegAppTableRecord();
                            acRegAppTableRec.Name = "AGKFXR";
                            regacc.Add(acRegAppTableRec);
                            tr.AddNewlyCreatedDBObject(acRegAppTableRec, true);
                        }

                        for (int i = 0; i < acSSet.Count; i++)
                        {
                            ObjectId id = acSSet[i].ObjectId;
                            // An empty string means no record, no matching field or a lookup
                            // error, and the entity is left untouched.
                            string val = GetRateField(tables, CAMPO, id);
                            if (val != "")
                            {
                                Polyline pl = tr.GetObject(id, OpenMode.ForWrite) as Polyline;
                                // Parsing uses the current culture. Non-numeric text, or an entity
                                // that isn't a Polyline, throws here and is skipped silently, so
                                // one bad entity doesn't abort the rest. In a culture with a point
                                // decimal separator, "12.5" is stored as the real 12.5 under code
                                // 1040.
                                try
                                {
                                    ResultBuffer rb0 = new ResultBuffer(
                                        new TypedValue((int)DxfCode.ExtendedDataRegAppName, "AGKFXR"),
                                        new TypedValue((int)DxfCode.ExtendedDataReal, Convert.ToDouble(val)));

                                    pl.XData = rb0;
                                    rb0.Dispose();
                                }
                                catch
                                {

                                }
                            }
                        }
                        tr.Commit();
                    }
                    catch
                    {
                        // Only failures outside the per-entity try, such as registering AGKFXR,
                        // abort all changes.
                        tr.Abort();
                    }
                }

            }
        }


        /// <summary>
        /// Reads the named field from the entity's first object-data record as text, comparing
        /// names case-insensitively. If several fields share the name, the last one wins. It
        /// returns an empty string when there is no record, no such field or an exception.
        /// </summary>
        public static string GetRateField(GIS.ObjectData.Tables tables, string field, ObjectId id)
        {
            Document acDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Editor ed = acDoc.Editor;
            try
            {
                string RA = "";
                using (GIS.ObjectData.Records records = tables.GetObjectRecords(0, id, GIS.Constants.OpenMode.OpenForRead, false))
                {
                    if (records.Count == 0) { return RA; }
                    GIS.ObjectData.Record record = records[0];
                    var table = tables[record.TableName];

                    for (int j = 0; j < record.Count; j++)
                    {
                        var fieldString = table.FieldDefinitions[j].Name;
                        var fieldValue = record[j];

                        if (fieldString.ToUpper() == field.ToUpper())
                        {
                            // Integer and real fields are formatted in the current culture, which
                            // the caller's conversion to a number also uses.
                            RA = fieldValue.StrValue;
                            if (fieldValue.Type == GIS.Constants.DataType.Integer) { RA = fieldValue.Int32Value.ToString(); }
                            if (fieldValue.Type == GIS.Constants.DataType.Real) { RA = fieldValue.DoubleValue.ToString(); }
                        }

                    }
                }
                return RA;
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// Orders the selected points by the numeric value of the object-data field CAMPO.
        /// Consecutive points closer than TOLDIST are joined into polylines, and a new polyline
        /// starts at each larger gap. Because this is an instance method, AutoCAD creates an object
        /// of the class per document to run it.
        /// </summary>
        [CommandMethod("LIGGG")]
        public void Liga_por_Atributo()
        {
            Document acDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database acCurDb = acDoc.Database;
            Editor ed = acDoc.Editor;

            GIS.ObjectData.Tables tables = GIS.HostMapApplicationServices.Application.ActiveProject.ODTables;

            string CAMPO = acDoc.GetLispSymbol("CAMPO").ToString();
            // TOLDIST is parsed before the try block in the current culture, so a missing or
            // non-numeric value ends the command before anything is selected.
            double dist_tol = Convert.ToDouble(acDoc.GetLispSymbol("TOLDIST").ToString());

            try
            {
                TypedValue[] filList = new TypedValue[1] { new TypedValue((int)DxfCode.Start, "POINT") };
                SelectionFilter filter = new SelectionFilter(filList);

                //Pede para o usuário clicar na tela para que o objeto seja selecionado
                acSSPrompt = ed.GetSelection(filter);

                //Caso o usuário selecione algo
                if (acSSPrompt.Status == PromptStatus.OK)
                {
                    SelectionSet SS = acSSPrompt.Value;
                    Transaction acTrans = acCurDb.TransactionManager.StartTransaction();
                    System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;

                    using (acTrans)
                    {
                        try
                        {
                            List<List<double>> pt_vals = new List<List<double>>();

                            for (int i = 0; i < SS.Count; i++)
                            {
                                ObjectId OID = SS.GetObjectIds()[i];
                                // Only DBPoint entities are processed; the filter already limits
                                // the selection to POINT.
                                DBPoint POBJ = acTrans.GetObject(OID, OpenMode.ForRead) as DBPoint;

                                if (POBJ != null)
                                {
                                    Point3d p3d = POBJ.Position;
                                    try
                                    {
                                        // Each matching field adds one entry of value, X, Y and Z.
                                        // Points without a record or without the field are left
                                        // out, and lookup errors are swallowed, so that point is
                                        // just skipped.
                                        using (GIS.ObjectData.Records records = tables.GetObjectRecords(0, POBJ.ObjectId, GIS.Constants.OpenMode.OpenForRead, false))
                                        {
                                            if (records.Count > 0)
                                            {
                                                GIS.ObjectData.Record record = records[0];
                                                var table = tables[record.TableName];
                                                FieldDefinitions FDs = table.FieldDefinitions;

                                                for (int j = 0; j < record.Count; j++)
                                                {
                                                    var fieldString = FDs[j].Name;
                                                    var fieldValue = record[j];

                                                    if (fieldString.ToUpper() == CAMPO.ToUpper())
                                                    {
                                                        switch (fieldValue.Type)
                                                        {
                                                            case DataType.Integer:
                                                                pt_vals.Add(new List<double>() { (double)fieldValue.Int32Value, p3d.X, p3d.Y, p3d.Z });
                                                                break;
                                                            case DataType.Real:
                                                                pt_vals.Add(new List<double>() { fieldValue.DoubleValue, p3d.X, p3d.Y, p3d.Z });
                                                                break;
                                                            default:
                                                                // Fields of other types sort as -1, ahead of any
                                                                // non-negative value.
                                                                pt_vals.Add(new List<double>() { -1, p3d.X, p3d.Y, p3d.Z });
                                                                break;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    catch { }


                                }
                            }

                            // OrderBy is stable, so points with equal values keep their selection
                            // order. The order comes from the value alone, not from position.
                            List<List<double>> sorted_pt_vals = pt_vals.OrderBy(list => list[0]).ToList();

                            List<Point2dCollection> collectedPlines = new List<Point2dCollection>();
                            Point2dCollection columsubpl = new Point2dCollection();

                            // Only consecutive points in value order are measured. Example with
                            // tolerance 5 and points A(0,0), B(2,0), C(4,0), D(40,0): A and B are
                            // close, giving [A]; B and C are close, giving [A,B]; C to D is 36, so
                            // C is added, [A,B,C] is stored and a new, empty run starts (D is
                            // added as the next p1).
                            for (int i = 1; i < sorted_pt_vals.Count; i++)
                            {
                                Point2d p1 = new Point2d(sorted_pt_vals[i - 1][1], sorted_pt_vals[i - 1][2]);
                                Point2d p2 = new Point2d(sorted_pt_vals[i][1], sorted_pt_vals[i][2]);

                                // The distance is 2D, because Z is dropped when building p1 and
                                // p2.
                                if (p1.GetDistanceTo(p2) < dist_tol)
                                {
                                    columsubpl.Add(p1);
                                }
                                else
                                {
                                    columsubpl.Add(p1);
                                    // A run holding only p1 is dropped, so no point joins another
                                    // across the gap.
                                    if (columsubpl.Count > 1)
                                    {
                                        collectedPlines.Add(columsubpl);
                                    }
                                    columsubpl = new Point2dCollection();
                                }

                            }

                            // The last point is never added inside the loop, so a trailing run
                            // gets it here. In the example, D alone leaves the run empty and
                            // produces no polyline, while a run [A,B] ending on a close C becomes
                            // A-B-C.
                            if (columsubpl.Count > 0)
                            {
                                columsubpl.Add(new Point2d(sorted_pt_vals.Last()[1], sorted_pt_vals.Last()[2]));
                                collectedPlines.Add(columsubpl);
                            }

                            foreach (Point2dCollection c2dcoll in collectedPlines)
                            {
                                // Each run becomes a new polyline through CriaPlineLayerLw; the
                                // selected points themselves are not modified.
                                CriaPlineLayerLw(c2dcoll, "0", false, false);
                            }

                            acTrans.Commit();

                        }
                        catch (ACAD::Exception ex)
                        {
                            // Only AutoCAD runtime exceptions are caught here and abort the
                            // transaction; other exception types leave the method.
                            System.Windows.Forms.MessageBox.Show(ex.Message.ToString());
                            acTrans.Abort();
                        }
                    }

                    // Restores the normal cursor that was replaced before the transaction began.
                    System.Windows.Forms.Cursor.Current = Cursors.Default;

                }
            }
            catch (ACAD::Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message.ToString());
            }
        }
    }
}
