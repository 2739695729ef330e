/*
 * Adds drawing commands that run inside AutoCAD on the active document, each opening its own
 * transaction and committing or aborting as a whole. ZCOR turns each selected lightweight polyline
 * into a closed strip polygon on the COLOR TRACKS layer, using a DotSpatial buffer. It then tags
 * the strip with extended data under two registered application names, one of them holding the
 * source polyline's length. scnt multiplies the scale of blocks on the area_de_talhao layer and
 * rescales their attributes to match. The remaining methods write or read Xrecords in the named
 * objects dictionary, including the EPSG value taken from a LISP symbol and stored under AGE_CS.
 */
#define AUTOCAD
#define DPI_PER_INCH

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using System.Linq;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Runtime;
using AcDb = Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Gis.Map.ObjectData;
using Autodesk.AutoCAD.Windows.Data;
using Autodesk.AutoCAD.Geometry;
using DotSpatial.Topology;

namespace MELROVAN
{
    public partial class PARALELISMO : System.Windows.Forms.Form
    {
        /// <summary>
        /// Builds one 3D polyline in model space from the given points in their order, with Cor as
        /// its colour index, and commits straight away in its own transaction.
        /// </summary>
        public static void Cria3DPoly(Point3dCollection acPts3dPoly, int Cor) //cria polyline 3D
        {
            Document acDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database acCurDb = acDoc.Database;

            // Start a transaction
            using (Transaction acTrans = acCurDb.TransactionManager.StartTransaction())
            {
                BlockTable acBlkTbl;
                acBlkTbl = acTrans.GetObject(acCurDb.BlockTableId,
                                                OpenMode.ForRead) as BlockTable;

                // Open the Block table record Model space for write
                BlockTableRecord acBlkTblRec;
                // Model space is opened for write because the new polyline is appended to it.
                acBlkTblRec = acTrans.GetObject(acBlkTbl[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
                // Create a 3D polyline from the given points
                Polyline3d acPoly3d = new Polyline3d();

                // Add the new object to the block table record and the transaction
                acPoly3d.SetDatabaseDefaults();
                acPoly3d.ColorIndex = Cor;
                // The polyline is made database-resident before any vertex exists, so each vertex
                // appended below must also be registered with the transaction.
                acBlkTblRec.AppendEntity(acPoly3d);
                acTrans.AddNewlyCreatedDBObject(acPoly3d, true);

                // An empty point collection still commits a polyline with no vertices.
                foreach (Point3d acPt3d in acPts3dPoly)
                {
                    PolylineVertex3d acPolVer3d = new PolylineVertex3d(acPt3d);
                    acPoly3d.AppendVertex(acPolVer3d);
                    acTrans.AddNewlyCreatedDBObject(acPolVer3d, true);
                }
                // Save the new object to the database
                acTrans.Commit();
            }
        }

        /// <summary>
        /// Asks for lightweight polylines and a strip width, then draws one closed strip polygon
        /// per polyline and tags each strip with extended data.
        /// </summary>
        [CommandMethod("ZCOR")]
        public static void Colore_Linhas_Display()
        {
            var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            var db = doc.Database;
            var ed = doc.Editor;
            var projectCoords = Autodesk.Gis.Map.HostMapApplicationServices.Application.ActiveProject.ODTables;
            // The or-group holds a single entity type, so only LWPOLYLINE objects can be selected.
            var filterlist = new TypedValue[3] { new TypedValue((int)DxfCode.Operator, "<or"),new TypedValue((int)DxfCode.Start, "LWPOLYLINE"), new TypedValue((int)DxfCode.Operator, "or>") };
            var filter = new SelectionFilter(filterlist);
            var acSSPrompt = ed.GetSelection(filter);

            if (acSSPrompt.Status == PromptStatus.OK)
            {
                // Zero and negative widths are refused at the prompt, so the buffer distance below
                // is always positive.
                var opts = new PromptDistanceOptions($"\nLargura da Faixa de Cores no Monitor (m): ");
                opts.AllowNegative = false;
                opts.AllowNone = true;
                opts.AllowZero = false;
                opts.AllowArbitraryInput = true;
                opts.DefaultValue = 1;

                var result = doc.Editor.GetDistance(opts);
                // Anything other than OK, such as a cancel, ends the command without opening a
                // transaction.
                if (result.Status == PromptStatus.OK)
                {
                    // The width entered is the full strip width; it is halved below for the buffer
                    // distance on each side.
                    double bufferValue = result.Value;

                    // Redundante mas ok
                    CriaLayer("COLOR TRACKS", 0x09);
                    var selection = acSSPrompt.Value;
                    using (var tr = db.TransactionManager.StartTransaction())
                    {
                        try
                        {
                            // Carrega e cria Xdata
                            var regAppTable = (RegAppTable)tr.GetObject(db.RegAppTableId, OpenMode.ForRead);
                            // Extended data may only use application names registered in the
                            // RegAppTable, so both names are added here, in the same transaction,
                            // before any strip is tagged.
                            if (!regAppTable.Has("AGKDATA"))
                            {
                                // The table is opened for read and upgraded only when a name is
                                // actually missing.
                                regAppTable.UpgradeOpen();
                                var acRegAppTableRecord = new RegAppTableRecord();
                                acRegAppTableRecord.Name = "AGKDATA";
                                regAppTable.Add(acRegAppTableRecord);
                                tr.AddNewlyCreatedDBObject(acRegAppTableRecord, true);
                            }
                            if (!regAppTable.Has("AGKFXR"))
                            {
                                regAppTable.UpgradeOpen();
                                var acRegAppTableRecord = new RegAppTableRecord();
                                acRegAppTableRecord.Name = "AGKFXR";
                                regAppTable.Add(acRegAppTableRecord);
                                tr.AddNewlyCreatedDBObject(acRegAppTableRecord, true);
                            }



                            // Objects that do not open as a Polyline are skipped; a failure on any
                            // polyline aborts the whole transaction, so no strips from that run
                            // are kept.
                            for (int i = 0; i < selection.Count; i++)
                            {
                                var id = selection[i].ObjectId;
                                var poly = tr.GetObject(id, OpenMode.ForWrite) as Polyline;
                                if (poly != null)
                                {
                                    var coords = new List<Coordinate>();
                                    // Only X and Y are kept; elevation and bulges are dropped, so
                                    // arc segments become straight chords in the buffer.
                                    for (int j = 0; j < poly.NumberOfVertices; j++)
                                    {
                                        var p = poly.GetPoint3dAt(j);

                                        coords.Add(new Coordinate(p.X, p.Y));
                                    }

                                    // A single-vertex polyline cannot form a LineString, so it
                                    // gets no strip.
                                    if (coords.Count > 1)
                                    {
                                        // A butt-capped buffer of half the width on each side
                                        // gives a strip exactly as wide as entered, ending flush
                                        // with the line's ends; for example, 1 m entered gives 0.5
                                        // m on each side.
                                        var q = new LineString(coords.ToArray()).Buffer(bufferValue / 2, BufferStyle.CapButt);
                                        if (q != null)
                                        {
                                            // The polygon's coordinates run round its outline and
                                            // end with a repeat of the first point, and they are
                                            // copied as they stand into the new polyline.
                                            var outerCoords = q.Coordinates.ToList();

                                            var Pline2d = new Point2dCollection();
                                            foreach (var c in outerCoords)
                                            {
                                                Pline2d.Add(new Point2d(c.X, c.Y));
                                            }

                                            // The strip is created on the COLOR TRACKS layer, and
                                            // the returned id is reopened for write in this
                                            // transaction to add the tags.
                                            var dId = CriaPlineLayerLw(Pline2d, "COLOR TRACKS", true, false);
                                            var npoly = tr.GetObject(dId, OpenMode.ForWrite) as Polyline;
                                            if (npoly != null)
                                            {
                                                // Assigning XData carrying one application name
                                                // replaces only that application's data, so the
                                                // AGKFXR assignment below keeps the AGKDATA string
                                                // set here.
                                                using (var rb = new ResultBuffer(
                                                            new TypedValue((int)DxfCode.ExtendedDataRegAppName, "AGKDATA"),
                                                            new TypedValue((int)DxfCode.ExtendedDataAsciiString, "0#S#-501#TRACKS")))
                                                {
                                                    npoly.XData = rb;
                                                }
                                                // Stores the source polyline's length, so each strip
                                                // carries the length of the line it was built from.
                                                using (var rb = new ResultBuffer(
                                                            new TypedValue((int)DxfCode.ExtendedDataRegAppName, "AGKFXR"),
                                                            new TypedValue((int)DxfCode.ExtendedDataReal, poly.Length)))
                                                {
                                                    npoly.XData = rb;
                                                }
                                                // Marking the polyline closed joins its last vertex
                                                // to its first, so the strip is drawn as a closed
                                                // outline.
                                                npoly.Closed = true;
                                            }


                                        }
                                    }
                                }
                            }
                            // All strips and tags become permanent together in this single commit.
                            tr.Commit();

                        }
                        catch
                        {
                            tr.Abort();
                        }
                    }
                    // Redraws the screen after the transaction ends, whether it committed or
                    // aborted.
                    ed.UpdateScreen();
                }
            }
        }

        /// <summary>
        /// Multiplies the scale of selected blocks on the area_de_talhao layer by one factor and
        /// moves and resizes their attributes to match.
        /// </summary>
        [CommandMethod("scnt")]
        public static void scnt()
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Editor ed = doc.Editor;
            Database db = doc.Database;
            var projectCoords = Autodesk.Gis.Map.HostMapApplicationServices.Application.ActiveProject.ODTables;
            // The filter only matches the layer name, so any entity on that layer can be selected;
            // entities that are not block references are skipped in the loop.
            var filterlist = new TypedValue[1] { new TypedValue((int)DxfCode.LayerName, "area_de_talhao") };
            var filter = new SelectionFilter(filterlist);
            acSSPrompt = ed.GetSelection(filter);

            if (acSSPrompt.Status == PromptStatus.OK)
            {
                SelectionSet acSSet = acSSPrompt.Value;

                // Start a transaction
                using (Transaction acTrans = db.TransactionManager.StartTransaction())
                {
                    try
                    {
                        // Zero, negative and empty input are refused; pressing Enter is not
                        // accepted as input here.
                        var opts = new PromptDistanceOptions($"\nFator de Escala: ");
                        opts.AllowNegative = false;
                        opts.AllowNone = false;
                        opts.AllowZero = false;
                        opts.AllowArbitraryInput = true;
                        opts.DefaultValue = 2;

                        var result = doc.Editor.GetDistance(opts);
                        // The factor multiplies the current scale rather than replacing it, so
                        // running the command twice with 2 leaves blocks at four times their
                        // starting scale.
                        double fatorescala = result.Value;
                        for (int i = 0; i < acSSet.Count; ++i)
                        {
                            // Get the current Object id
                            ObjectId acObjId = acSSet.GetObjectIds()[i];

                            // Open the current object in write mode
                            var objeto = acTrans.GetObject(acObjId, OpenMode.ForWrite) as BlockReference;
                            if (objeto != null)
                            {
                                // An error while updating one block is swallowed so the others are
                                // still processed; changes already made to that block before the
                                // error remain.
                                try
                                {
                                    // Each axis is multiplied separately, so unequal scales keep
                                    // their ratio; for example, (1, 2, 1) with factor 2 becomes
                                    // (2, 4, 2).
                                    var offsetX = objeto.ScaleFactors.X * fatorescala;
                                    var offsetY = objeto.ScaleFactors.Y * fatorescala;
                                    var offsetZ = objeto.ScaleFactors.Z * fatorescala;
                                    objeto.ScaleFactors = new Scale3d(offsetX, offsetY, offsetZ);

                                    var atts = objeto.AttributeCollection;
                                    if (atts.Count > 0)
                                    {
                                        foreach (ObjectId arId in atts)
                                        {
                                            var obj = (AttributeReference)acTrans.GetObject(arId, OpenMode.ForWrite);
                                            // The text height grows by the same factor as the
                                            // block.
                                            obj.Height = obj.Height * fatorescala;
                                            // The attribute's distance from the insertion point is
                                            // stretched by the factor on both axes; for example,
                                            // block at (100, 100), attribute at (101, 103) and
                                            // factor 2 give (102, 106), at Z 0. Left-justified text
                                            // is placed by its position, other justifications by
                                            // their alignment point.
                                            bool esquerda = obj.HorizontalMode == TextHorizontalMode.TextLeft && obj.VerticalMode == TextVerticalMode.TextBase;
                                            Point3d atual = esquerda ? obj.Position : obj.AlignmentPoint;
                                            var newX = objeto.Position.X + (atual.X - objeto.Position.X) * fatorescala;
                                            var newY = objeto.Position.Y + (atual.Y - objeto.Position.Y) * fatorescala;
                                            if (esquerda) obj.Position = new Point3d(newX, newY, 0);
                                            else obj.AlignmentPoint = new Point3d(newX, newY, 0);
                                        }
                                    }
                                }
                                catch { }

                            }
                        }

                        // Save the new object to the database
                        acTrans.Commit();

                    }

                    // AutoCAD runtime exception handler
                    catch
                    {

                        acTrans.Abort();
                    }
                }
            }

        }
        /// <summary>
        /// Walks every handle from the block table's handle up to the handle seed, groups the
        /// existing objects by their runtime class name, and shows each class name in a message
        /// box, one per object found.
        /// </summary>
        public static void cata()
        {
            // Get the current document and database
            Document acDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database acCurDb = acDoc.Database;

            Dictionary<string, List<ObjectId>> objectsByType = new Dictionary<string, List<ObjectId>>();

            // Start a transaction
            using (Transaction acTrans = acCurDb.TransactionManager.StartTransaction())
            {
                // Handseed is the next handle the database will assign, so every handle in use
                // lies below it.
                for (long i = acCurDb.BlockTableId.Handle.Value; i < acCurDb.Handseed.Value; i++)
                {
                    ObjectId testObject = ObjectId.Null;
                    // Handles with no object, such as ones freed by erasing, return false and are
                    // skipped.
                    if (acCurDb.TryGetObjectId(new Handle(i), out testObject))
                    {
                        string k = testObject.ObjectClass.Name;

                        // The first object of a class creates that class's list.
                        if (!objectsByType.Keys.Contains(k)) objectsByType.Add(k, new List<ObjectId>());
                        objectsByType[k].Add(testObject);
                        MessageBox.Show(k);

                    }
                }



                // Save the new object to the database
                acTrans.Commit();
            }
        }

        /// <summary>
        /// Stores the EPSG code from the LISP symbol of the same name as an Xrecord called AGE_CS
        /// in the named objects dictionary.
        /// </summary>
        [CommandMethod("GFEPSGWRITER")]
        public void WriteGFEPSG()
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Editor acEd = doc.Editor;

            Database db = doc.Database;
            // Convert.ToInt64 returns 0 for a null value, so an unset symbol is written as code 0.
            long code = Convert.ToInt64(doc.GetLispSymbol("EPSG"));

            try
            {

                using (Transaction acTrans = db.TransactionManager.StartTransaction())
                {
                    // We get the NOD,
                    DBDictionary nod =
                        (DBDictionary)acTrans.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForWrite);

                    // Add our data to it
                    Xrecord dataXRecord = new Xrecord();

                    // The code is stored as a single 32-bit integer value (cast, as code 1071 holds an Int32).
                    dataXRecord.Data = new ResultBuffer(
                       new TypedValue((int)DxfCode.ExtendedDataInteger32, (int)code)
                    );
                    // SetAt replaces an existing AGE_CS entry, so running the command again
                    // overwrites the stored code.
                    nod.SetAt("AGE_CS", dataXRecord);
                    // The Xrecord becomes owned by the dictionary through SetAt and is then
                    // registered with the transaction.
                    acTrans.AddNewlyCreatedDBObject(dataXRecord, true);



                    // Commit the DB transaction
                    acTrans.Commit();
                }
            }
            catch (Autodesk.AutoCAD.Runtime.Exception ex)
            {

            }
            // The active drawing's database is not disposed here: the document still uses it.


        }

        /// <summary>
        /// Writes a fixed integer and text Xrecord under the key MyData in the named objects
        /// dictionary, then reads it back inside the same transaction and shows each stored value
        /// in a message box.
        /// </summary>
        public void WriteToNOD()
        {

            // First we get the current document and database
            Document acDoc =
                Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Editor acEd = acDoc.Editor;

            Database acCurDb = acDoc.Database;

            try
            {

                using (Transaction acTrans = acCurDb.TransactionManager.StartTransaction())
                {
                    // We get the NOD,
                    DBDictionary nod =
                        (DBDictionary)acTrans.GetObject(
                        acCurDb.NamedObjectsDictionaryId,
                        OpenMode.ForWrite);

                    // Add our data to it
                    Xrecord dataXRecord = new Xrecord();

                    // The record holds a 16-bit integer followed by a text string, and the display
                    // loop below shows them in that order.
                    dataXRecord.Data = new ResultBuffer(
                       new TypedValue((int)DxfCode.Int16, 1234),
                       new TypedValue((int)DxfCode.Text,
                                      "This drawing has been processed")
                    );
                    // An existing MyData entry is replaced.
                    nod.SetAt("MyData", dataXRecord);
                    acTrans.AddNewlyCreatedDBObject(dataXRecord, true);

                    // List the data
                    ObjectId myDataId = nod.GetAt("MyData");

                    // The entry is looked up again by key, so the message boxes show what the
                    // dictionary now holds rather than the local object.
                    Xrecord myData =
                          (Xrecord)acTrans.GetObject(myDataId, OpenMode.ForRead);

                    // Iterate and display
                    foreach (TypedValue rb in myData.Data)
                    {
                        // Each message shows the DXF type code followed by the value.
                        MessageBox.Show(
                            "===== OUR DATA: " +
                            rb.TypeCode.ToString() + ". " +
                            rb.Value.ToString()
                        );
                    }

                    // Commit the DB transaction
                    acTrans.Commit();
                }
            }
            catch (Autodesk.AutoCAD.Runtime.Exception ex)
            {

            }

        }

        /// <summary>
        /// Looks up the Xrecord named by the LISP symbol TABLE in the named objects dictionary and
        /// walks through its stored values.
        /// </summary>
        public void Le_dados_propriedades()
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Editor acEd = doc.Editor;

            Database db = doc.Database;
            // The symbol's value is turned into the dictionary key; this happens before the try
            // block, so a failure here is not caught.
            string t = doc.GetLispSymbol("TABLE").ToString();

            try
            {

                using (Transaction acTrans = db.TransactionManager.StartTransaction())
                {
                    // We get the NOD,
                    DBDictionary nod =
                         (DBDictionary)acTrans.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForWrite);

                    // GetAt needs the key to exist in the dictionary.
                    ObjectId id = nod.GetAt(t);

                    Xrecord return_data =
                         (Xrecord)acTrans.GetObject(id, OpenMode.ForRead);

                    // Only the Xrecord's Data is enumerated, one typed value at a time in stored
                    // order.
                    var iter = return_data.Data.GetEnumerator();
                    while (iter.MoveNext())
                    {
                        var val = iter.Current;
                    }

                    // Commit the DB transaction
                    acTrans.Commit();
                }
            }
            catch (Autodesk.AutoCAD.Runtime.Exception ex)
            {

            }

        }


    }


}
