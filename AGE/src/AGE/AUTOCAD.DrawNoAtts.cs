using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Gis.Map;
using Autodesk.Gis.Map.Constants;
using Autodesk.Gis.Map.ObjectData;
using Autodesk.Gis.Map.Utilities;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Teltano.FieldData;
using Teltano.GeoAPI;
using AGK_Translation_Loader;
using Autodesk.AutoCAD.ApplicationServices;
using System.Globalization;

namespace AGE
{
    public partial class AUTOCAD
    {
        #region  Desenha

        /// <summary>
        /// Draws each feature's geometry on the layer for its type and returns true. It returns
        /// false for any other geometry type, or after an AutoCAD runtime exception has been
        /// reported on the command line.
        /// </summary>
        private bool drawFeatureset_noatts(Featureset fs)
        {
            //Obtenha o documento e o banco de dados            
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Editor ed = doc.Editor;
            Database db = doc.Database;
            // Assigned here so the catch block always has a window to close, even if the failure
            // comes before a case creates its own.
            PROGRESS p = new PROGRESS();
            try
            {
                switch (fs.GeometryType)
                {
                    case GeometryType.Point:

                        Cria_Layer(SYNOREL.LAY_FIELD_POINTS, SYNOREL.RGB_FIELD_POINTS);

                        List<List<double>> Points = new List<List<double>>();
                        List<List<Teltano.GeoAPI.Attribute>> PointsATTS = new List<List<Teltano.GeoAPI.Attribute>>();

                        p = new PROGRESS();
                        p.Show();
                        p.andamento.Maximum = fs.Features.Count;
                        p.andamento.Minimum = 0;
                        p.andamento.Value = 0;
                        p.txtAndamento.Text = I18n.TXT("@GOFARM_string5");
                        p.txtAndamento.Refresh();

                        Cursor.Current = Cursors.WaitCursor;
                        // Every feature must be a Teltano.GeoAPI.Point, since the foreach casts
                        // each one.
                        foreach (Teltano.GeoAPI.Point point in fs.Features)
                        {
                            p.andamento.Value += 1;
                            List<double> point_list = new List<double>();
                            point_list.Add(point.point.X);
                            point_list.Add(point.point.Y);
                            // A missing Z becomes 0, so every coordinate list is [X, Y, Z]; for
                            // example, (10, 20) with no Z gives [10, 20, 0].
                            if (point.point.Z.HasValue)
                                point_list.Add(
                                    point.point.Z.Value);
                            else
                                point_list.Add(0);

                            if (point_list.Count > 0)
                            {
                                Points.Add(point_list);
                                PointsATTS.Add(point.Attributes);
                            }
                        }

                        // The bar is reset for the drawing pass and sized to the collected items
                        // rather than the input features.
                        p.andamento.Maximum = Points.Count;
                        p.andamento.Minimum = 0;
                        p.andamento.Value = 0;
                        p.txtAndamento.Text = I18n.TXT("@GOFARM_string5");
                        p.txtAndamento.Refresh();

                        int contagem = 0;

                        foreach (List<double> puntos_geo in Points)

                        {
                            p.andamento.Value += 1;
                            ObjectId id;
                            id = CriaPT(puntos_geo, SYNOREL.LAY_FIELD_POINTS);

                            contagem++;
                        }
                        Cursor.Current = Cursors.Default;
                        p.Close();
                        return true;

                    case GeometryType.LineString:
                        Cria_Layer(SYNOREL.LAY_FIELD_LINES, SYNOREL.RGB_FIELD_LINES);


                        List<List<List<double>>> MultiLines = new List<List<List<double>>>();
                        List<List<Teltano.GeoAPI.Attribute>> MultiLinesATTS = new List<List<Teltano.GeoAPI.Attribute>>();

                        p = new PROGRESS();
                        p.Show();
                        p.andamento.Maximum = fs.Features.Count;
                        p.andamento.Minimum = 0;
                        p.andamento.Value = 0;
                        p.txtAndamento.Text = I18n.TXT("@GOFARM_string5");
                        p.txtAndamento.Refresh();

                        Cursor.Current = Cursors.WaitCursor;
                        foreach (Teltano.GeoAPI.Line line in fs.Features)
                        {
                            p.andamento.Value += 1;
                            List<List<double>> newpoints = new List<List<double>>();
                            foreach (Teltano.FieldData.Point pt in line.Points)
                            {
                                List<double> doubles = new List<double>();
                                doubles.Add(pt.X);
                                doubles.Add(pt.Y);

                                if (pt.Z.HasValue)
                                    doubles.Add(
                                        pt.Z.Value);
                                else
                                    doubles.Add(0);

                                newpoints.Add(doubles);
                            }

                            // Lines with no points are skipped, so MultiLines can be shorter than
                            // fs.Features; the attribute list is filled only here so it stays
                            // aligned with it.
                            if (newpoints.Count > 0)
                            {
                                MultiLines.Add(newpoints);
                                MultiLinesATTS.Add(line.Attributes);
                            }
                        }

                        p.andamento.Maximum = MultiLines.Count;
                        p.andamento.Minimum = 0;
                        p.andamento.Value = 0;
                        p.txtAndamento.Text = I18n.TXT("@GOFARM_string5");
                        p.txtAndamento.Refresh();
                        int contlines = 0;
                        foreach (List<List<double>> puntos_geo in MultiLines)
                        {
                            p.andamento.Value += 1;
                            ObjectId id;
                            id = CriaPL(puntos_geo, SYNOREL.LAY_FIELD_LINES, false);
                            contlines++;
                        }
                        Cursor.Current = Cursors.Default;
                        p.Close();
                        return true;

                    case GeometryType.Polygon:
                        Cria_Layer(SYNOREL.LAY_FIELD_POLYGONS, SYNOREL.RGB_FIELD_POLYGONS);

                        List<List<List<double>>> MultiPonts = new List<List<List<double>>>();
                        List<List<Teltano.GeoAPI.Attribute>> MultiPontsATTS = new List<List<Teltano.GeoAPI.Attribute>>();

                        p = new PROGRESS();
                        p.Show();
                        p.andamento.Maximum = fs.Features.Count;
                        p.andamento.Minimum = 0;
                        p.andamento.Value = 0;
                        p.txtAndamento.Text = I18n.TXT("@GOFARM_string5");
                        p.txtAndamento.Refresh();

                        Cursor.Current = Cursors.WaitCursor;
                        foreach (Polygon polygon in fs.Features)
                        {
                            p.andamento.Value += 1;
                            List<List<double>> newpoints = new List<List<double>>();
                            foreach (Teltano.FieldData.Point pt in polygon.OuterRing)
                            {
                                List<double> doubles = new List<double>();
                                doubles.Add(pt.X);
                                doubles.Add(pt.Y);

                                if (pt.Z.HasValue)
                                    doubles.Add(
                                        pt.Z.Value);
                                else
                                    doubles.Add(0);

                                newpoints.Add(doubles);
                            }

                            if (newpoints.Count > 0)
                            {
                                MultiPonts.Add(newpoints);
                                MultiPontsATTS.Add(polygon.Attributes);
                            }

                            //buracos internos
                            foreach (Ring ring in polygon.InnerRings)
                            {
                                // Each hole is drawn as its own entity on the polygons layer and
                                // gets the polygon's attributes, which keeps the attribute list
                                // index-aligned with MultiPonts. For example, one outer ring with
                                // two holes gives three entries.
                                List<List<double>> buracointernos = new List<List<double>>();
                                foreach (Teltano.FieldData.Point pt in ring.Points)
                                {
                                    List<double> doubles = new List<double>();
                                    doubles.Add(pt.X);
                                    doubles.Add(pt.Y);

                                    if (pt.Z.HasValue)
                                        doubles.Add(
                                            pt.Z.Value);
                                    else
                                        doubles.Add(0);

                                    buracointernos.Add(doubles);
                                }

                                if (buracointernos.Count > 0)
                                {
                                    MultiPonts.Add(buracointernos);
                                    MultiPontsATTS.Add(polygon.Attributes);
                                }
                            }
                        }


                        // This maximum can exceed the feature count because holes add entries.
                        p.andamento.Maximum = MultiPonts.Count;
                        p.andamento.Minimum = 0;
                        p.andamento.Value = 0;
                        p.txtAndamento.Text = I18n.TXT("@GOFARM_string5");
                        p.txtAndamento.Refresh();

                        int contpoligonos = 0;
                        foreach (List<List<double>> puntos_geo in MultiPonts)
                        {
                            p.andamento.Value += 1;
                            ObjectId id;
                            id = CriaPL(puntos_geo, SYNOREL.LAY_FIELD_POLYGONS, true);
                            contpoligonos++;
                        }
                        Cursor.Current = Cursors.Default;
                        p.Close();
                        return true;

                    case GeometryType.MultiPolygon:
                        {
                            Cria_Layer(SYNOREL.LAY_FIELD_POLYGONS, SYNOREL.RGB_FIELD_POLYGONS);

                            p = new PROGRESS();
                            p.Show();
                            // Here the progress bar counts multipolygons, not rings, because each
                            // feature's rings are collected and drawn within the same iteration.
                            p.andamento.Maximum = fs.Features.Count;
                            p.andamento.Minimum = 0;
                            p.andamento.Value = 0;
                            p.txtAndamento.Text = I18n.TXT("@GOFARM_string5");
                            p.txtAndamento.Refresh();

                            Cursor.Current = Cursors.WaitCursor;
                            foreach (MultiPolygon multipolygon in fs.Features)
                            {
                                p.andamento.Value += 1;

                                List<List<List<double>>> MultiPontsMP = new List<List<List<double>>>();
                                List<List<Teltano.GeoAPI.Attribute>> MultiPontsMPATTS = new List<List<Teltano.GeoAPI.Attribute>>();

                                foreach (Polygon polygon in multipolygon.Polygons)
                                {
                                    List<List<double>> newpoints = new List<List<double>>();
                                    foreach (Teltano.FieldData.Point pt in polygon.OuterRing)
                                    {
                                        List<double> doubles = new List<double>();
                                        doubles.Add(pt.X);
                                        doubles.Add(pt.Y);

                                        if (pt.Z.HasValue)
                                            doubles.Add(
                                                pt.Z.Value);
                                        else
                                            doubles.Add(0);

                                        newpoints.Add(doubles);
                                    }

                                    // If the outer ring is empty it is skipped, but the loop below
                                    // still draws that polygon's holes.
                                    if (newpoints.Count > 0)
                                    {
                                        MultiPontsMP.Add(newpoints);
                                        // Every ring takes the multipolygon's attributes, not
                                        // those of its member polygon.
                                        MultiPontsMPATTS.Add(multipolygon.Attributes);
                                    }

                                    //buracos internos
                                    foreach (Ring ring in polygon.InnerRings)
                                    {
                                        List<List<double>> buracointernos = new List<List<double>>();
                                        foreach (Teltano.FieldData.Point pt in ring.Points)
                                        {
                                            List<double> doubles = new List<double>();
                                            doubles.Add(pt.X);
                                            doubles.Add(pt.Y);

                                            if (pt.Z.HasValue)
                                                doubles.Add(
                                                    pt.Z.Value);
                                            else
                                                doubles.Add(0);

                                            buracointernos.Add(doubles);
                                        }

                                        if (buracointernos.Count > 0)
                                        {
                                            MultiPontsMP.Add(buracointernos);
                                            MultiPontsMPATTS.Add(multipolygon.Attributes);
                                        }
                                    }

                                }


                                int contm = 0;
                                foreach (List<List<double>> puntos_geo in MultiPontsMP)
                                {
                                    ObjectId id;
                                    id = CriaPL(puntos_geo, SYNOREL.LAY_FIELD_POLYGONS, true);
                                    contm++;
                                }
                            }
                            Cursor.Current = Cursors.Default;
                            p.Close();
                            return true;
                        }
                    default:
                        break;
                }



            }
            catch (Autodesk.AutoCAD.Runtime.Exception ex)
            {
                // Only Autodesk.AutoCAD.Runtime.Exception is handled here; the cursor is restored
                // and the window closed before false is returned.
                Cursor.Current = Cursors.Default;
                p.Close();
                ed.WriteMessage(ex.Message + "\n");
            }
            return false;
        }
        #endregion
        /// <summary>
        /// Attaches a record to the object only when it has no record in this table yet; an
        /// existing record is left unchanged. Values are matched to fields by position, so ATTS
        /// must be in the table's field order and must not have more entries than the table has
        /// fields.
        /// </summary>
        public void AnexaOD(ObjectId objectID, List<Teltano.GeoAPI.Attribute> ATTS, Autodesk.Gis.Map.ObjectData.Table table)
        {


            // Get the document and database
            Document acDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Editor acEd = acDoc.Editor;
            Database acCurDb = acDoc.Database;

            int records = 0;
            // Starts a new transaction with the Transaction
            // Manager
            using (Transaction acTrans =
                acCurDb.TransactionManager.StartTransaction())
            {
                try
                {
                    //read attached tables
                    using (Records recs = table.GetObjectTableRecords(0, objectID, Autodesk.Gis.Map.Constants.OpenMode.OpenForWrite, false))
                    {
                        records = recs.Count;
                    }

                    // An object that already has a record gets nothing written, but the
                    // transaction is still committed.
                    if (records == 0)
                    {
                        #region attach objectdata

                        // Create a new ODTable record for new object
                        Record myRecord = Record.Create();
                        table.InitRecord(myRecord);

                        int fieldIndex = 0;
                        foreach (Teltano.GeoAPI.Attribute a in ATTS)
                        {
                            Autodesk.Gis.Map.Constants.DataType dataType = myRecord[fieldIndex].Type;
                            // A null Value makes GetType() yield null, so none of the type
                            // branches match and the final else sets a default by field type.
                            if (a.Value?.GetType() == typeof(DBNull))
                            {
                                // DBNull is stored as an empty string whatever the field type is.
                                myRecord[fieldIndex].Assign("");
                            }
                            else if (a.Value?.GetType() == typeof(string))
                            {
                                // A string goes into a Character field unchanged and becomes 0 in
                                // an Integer or Real field; in any other field type the value set
                                // by InitRecord is kept.
                                if (dataType == Autodesk.Gis.Map.Constants.DataType.Character)
                                {
                                    myRecord[fieldIndex].Assign(a.Value.ToString());
                                }
                                else if (dataType == Autodesk.Gis.Map.Constants.DataType.Integer || dataType == Autodesk.Gis.Map.Constants.DataType.Real)
                                {
                                    myRecord[fieldIndex].Assign(0);
                                }
                            }
                            else if (a.Value?.GetType() == typeof(double))
                            {
                                double v = 0.0;
                                // If parsing fails, v stays 0.0.
                                double.TryParse(a.Value.ToString(), NumberStyles.Any, CultureInfo.InvariantCulture, out v);
                                myRecord[fieldIndex].Assign(v);
                            }
                            else if (a.Value?.GetType() == typeof(int) || a.Value?.GetType() == typeof(long) || a.Value?.GetType() == typeof(Int16) || a.Value?.GetType() == typeof(byte))
                            {
                                // A long above Int32.MaxValue (2147483647) is written as text
                                // because Convert.ToInt32 would throw OverflowException; for
                                // example, 3000000000 is stored as "3000000000".
                                if (a.Value?.GetType() == typeof(long) && (long)a.Value > (long)2147483647)
                                    myRecord[fieldIndex].Assign(a.Value.ToString());
                                else
                                    myRecord[fieldIndex].Assign(Convert.ToInt32(a.Value));
                            }
                            else if (a.Value?.GetType() == typeof(DateTime))
                            {


                                // ToLocalTime treats an Unspecified DateTime as UTC and leaves a
                                // Local one unchanged, then formats it with the current culture.
                                myRecord[fieldIndex].Assign(Convert.ToDateTime(a.Value).ToLocalTime().ToString());
                            }
                            else
                            {
                                // Null and unhandled value types get an empty or zero default
                                // matching the field type.
                                if (dataType == Autodesk.Gis.Map.Constants.DataType.Character)
                                {
                                    myRecord[fieldIndex].Assign("");
                                }
                                else if (dataType == Autodesk.Gis.Map.Constants.DataType.Integer)
                                {
                                    myRecord[fieldIndex].Assign(0);
                                }
                                else if (dataType == Autodesk.Gis.Map.Constants.DataType.Real)
                                {
                                    myRecord[fieldIndex].Assign(0.0);
                                }
                            }

                            // fieldIndex advances for every attribute, including those left unassigned, so
                            // the i-th attribute always goes to the i-th field.
                            fieldIndex += 1;
                        }
                        table.AddRecord(myRecord, objectID);

                        #endregion
                    }
                    acTrans.Commit();
                }
                catch (Autodesk.Gis.Map.MapException)
                {
                    // Map exceptions abort the transaction and the method returns normally, so the
                    // caller gets no sign of the failure.
                    acTrans.Abort();
                }
            }
        }
        /// <summary>
        /// Sets one named column of the object's record in TableName to value, first attaching a
        /// freshly initialised record if the object has none. The value is always assigned as a
        /// string. Returns false when no record can be found after that or when a Map exception
        /// occurs.
        /// </summary>
        public static bool AddOrUpdOD(string TableName, ObjectId objectID, string columnName, string value)
        {
            // Get the document and database
            Autodesk.Gis.Map.ObjectData.Tables odTables = Autodesk.Gis.Map.HostMapApplicationServices.Application.ActiveProject.ODTables;
            // TableName must name an existing table in the active project.
            Autodesk.Gis.Map.ObjectData.Table thisODTable = odTables[TableName];

            Document acDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Editor acEd = acDoc.Editor;

            int records = 0;

            try
            {
                // Writes to the drawing from outside a command context need a document lock; it is
                // released when the using block exits, including on exceptions.
                using (Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.LockDocument())
                {
                    //read attached tables
                    using (Records recs = thisODTable.GetObjectTableRecords(0, objectID, Autodesk.Gis.Map.Constants.OpenMode.OpenForRead, false))
                    {
                        records = recs.Count;
                    }

                    #region attach objectdata
                    if (records == 0)
                    {
                        // Create a new ODTable record for new object
                        Record miRecord = Record.Create();
                        thisODTable.InitRecord(miRecord);
                        // The new record holds only InitRecord defaults; it is read back below so
                        // the new and existing cases share one update path.
                        thisODTable.AddRecord(miRecord, objectID);
                    }
                    #endregion
                    #region alterar objectdata
                    // Retrieve records from the input object
                    using (Records recordsToEdit = thisODTable.GetObjectTableRecords(0, objectID, Autodesk.Gis.Map.Constants.OpenMode.OpenForWrite, false))
                    {
                        if (recordsToEdit.Count > 0)
                        {
                            // If the object has several records in this table, each one gets the
                            // column updated.
                            foreach (Record record in recordsToEdit)
                            {
                                for (int j = 0; j < record.Count; j++)
                                {
                                    // Fields are looked up by index j, which assumes the record's
                                    // field order matches the table definitions.
                                    FieldDefinitions thsiFieldDef = thisODTable.FieldDefinitions;
                                    FieldDefinition field = null;
                                    field = thsiFieldDef[j];
                                    // Make sure we got the right Table record
                                    // name
                                    if (field.Name.CompareTo(columnName) == 0)
                                    {
                                        record[j].Assign(value);
                                        // Update the update record
                                        // If you don't call this function,
                                        // changes will not be saved.
                                        recordsToEdit.UpdateRecord(record);
                                        // Only the first column with a matching name is assigned.
                                        break;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Reached only if the record is still missing after the attach step
                            // above.
                            acEd.WriteMessage("\nObject Data attachment failed.");
                            return false;
                        }
                    }
                    #endregion

                }
                return true;
            }
            catch (Autodesk.Gis.Map.MapException ex)
            {
                System.Windows.Forms.MessageBox.Show("ERROR:" + Environment.NewLine + ex.Message + Environment.NewLine + ex.StackTrace);
                return false;
            }
        }


    }
}
