/*
 * Tags selected points and lightweight polylines with running numeric codes and attaches a
 * property record to each, then drapes selected outlines on a terrain surface as 3D lines. The
 * PZOD command ensures the AGKPROPS object data table exists and then repeats a tagging loop in
 * adiciona_od. Each pass finds the highest code already stored in AGKPROPS xdata, asks where to
 * start, and gathers code, geometry, layer and AGKEXPORT/AGKDATA strings into a value list that
 * AtachaTabOD writes field by field. The value list must follow the field order that DefineTabOD
 * was given. The TAT command samples a chosen TIN surface along each selected polyline and scales
 * the heights by the style's exaggeration.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Gis.Map;
using Autodesk.Gis.Map.Constants;
using Autodesk.Gis.Map.ObjectData;
using Autodesk.Gis.Map.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using OpenMode = Autodesk.AutoCAD.DatabaseServices.OpenMode;
using DataType = Autodesk.Gis.Map.Constants.DataType;
using Table = Autodesk.Gis.Map.ObjectData.Table;

namespace MELROVAN
{
  public partial class PARALELISMO : Form
  {
    /// <summary>
    /// Defines the twelve AGKPROPS fields as name, description and type triples, then starts the
    /// tagging loop.
    /// </summary>
    [CommandMethod("PZOD")]
    public static void cria_od()
    {
      // Each inner list is name, description, type. AtachaTabOD fills record fields by position,
      // so the order here must match the order adiciona_od adds values: code, area, length,
      // vertices, elevation, layer, client, farm, field, group, type, name.
      System.Collections.Generic.List<System.Collections.Generic.List<string>> stringListList = new System.Collections.Generic.List<System.Collections.Generic.List<string>>();
      stringListList.Add(new System.Collections.Generic.List<string>()
      {
        "CODE",
        "OBJECT CODE",
        "CHARACTER"
      });
      stringListList.Add(new System.Collections.Generic.List<string>()
      {
        "AREA",
        "OBJECT AREA",
        "REAL"
      });
      stringListList.Add(new System.Collections.Generic.List<string>()
      {
        "LENGTH",
        "OBJECT LENGTH",
        "REAL"
      });
      stringListList.Add(new System.Collections.Generic.List<string>()
      {
        "VERTICES",
        "OBJECT VERTICES",
        "INTEGER"
      });
      stringListList.Add(new System.Collections.Generic.List<string>()
      {
        "ELEVATION",
        "OBJECT ELEVATION",
        "REAL"
      });
      stringListList.Add(new System.Collections.Generic.List<string>()
      {
        "LAYER",
        "OBJECT LAYER",
        "CHARACTER"
      });
      stringListList.Add(new System.Collections.Generic.List<string>()
      {
        "CLIENT",
        "CLIENT NAME",
        "CHARACTER"
      });
      stringListList.Add(new System.Collections.Generic.List<string>()
      {
        "FARM",
        "FARM NAME",
        "CHARACTER"
      });
      stringListList.Add(new System.Collections.Generic.List<string>()
      {
        "FIELD",
        "FIELD NAME",
        "CHARACTER"
      });
      stringListList.Add(new System.Collections.Generic.List<string>()
      {
        "GROUP",
        "OBJECT NAME",
        "CHARACTER"
      });
      stringListList.Add(new System.Collections.Generic.List<string>()
      {
        "TYPE",
        "OBJECT TYPE",
        "CHARACTER"
      });
      stringListList.Add(new System.Collections.Generic.List<string>()
      {
        "NAME",
        "OBJECT NAME",
        "CHARACTER"
      });
      // Any exception from defining the table is swallowed, and tagging still proceeds.
      // adiciona_od then looks the table up by name.
      try
      {
        PARALELISMO.DefineTabOD("AGKPROPS", "OBJECT PROPERTIES", stringListList);
      }
      catch
      {
      }
      // Runs after the table definition step, whether or not that step succeeded.
      PARALELISMO.adiciona_od();
    }

    /// <summary>
    /// Repeats select-and-tag passes, one transaction per pass, until a selection is cancelled or
    /// empty. Codes continue from the highest value already stored on any entity in the drawing.
    /// </summary>
    public static void adiciona_od()
    {
      Document mdiActiveDocument = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
      Editor editor = mdiActiveDocument.Editor;
      Database database = mdiActiveDocument.Database;
      // The same table object is reused for every pass and handed to AtachaTabOD.
      Table table = Autodesk.Gis.Map.HostMapApplicationServices.Application.ActiveProject.ODTables["AGKPROPS"];
      // Closed outlines on this layer take their code from a block inside them instead of a
      // running number. The comparison is made in upper case on both sides.
      string fieldLayer = mdiActiveDocument.GetLispSymbol("NOM_LAY_TALHOES").ToString().ToUpper();
      bool done = false;
      // done is set only when the entity selection is not OK. A caught AutoCAD exception aborts
      // the pass and the loop then prompts again.
      while (!done)
      {
        Transaction transaction = database.TransactionManager.StartTransaction();
        using (transaction)
        {
          try
          {
            // The AGKPROPS application name must be registered before xdata under it can be
            // written. Because this runs inside the pass transaction, it is rolled back when the
            // pass is not committed.
            RegAppTable regAppTable = (RegAppTable) transaction.GetObject(database.RegAppTableId, OpenMode.ForRead, false);
                        if (!regAppTable.Has("AGKPROPS"))
                        {
                            regAppTable.UpgradeOpen();
                            RegAppTableRecord regAppTableRecord = new RegAppTableRecord();
                            regAppTableRecord.Name = "AGKPROPS";
                            regAppTable.Add((SymbolTableRecord)regAppTableRecord);
                            transaction.AddNewlyCreatedDBObject((DBObject)regAppTableRecord, true);
                        }
                        // Group code 1001 filters on the xdata application name, so SelectAll
                        // returns only entities that already carry AGKPROPS data.
                        SelectionFilter propsFilter = new SelectionFilter(new TypedValue[1]
            {
              new TypedValue(1001, "AGKPROPS")
            });
            PromptSelectionResult selectionResult = editor.SelectAll(propsFilter);
            // maxCode ends as the largest 1040 real found across all tagged entities, or 0 when
            // none exist. Values that fail to convert are skipped.
            double code = 0.0;
            double maxCode = 0.0;
            if (selectionResult.Status == PromptStatus.OK)
            {
              SelectionSet selectionSet = selectionResult.Value;
              for (int index = 0; index < selectionSet.Count; ++index)
              {
                ObjectId objectId = selectionSet.GetObjectIds()[index];
                Entity entity = transaction.GetObject(objectId, OpenMode.ForRead) as Entity;
                if (!(entity == null))
                {
                  ResultBuffer xdataForApplication = entity.GetXDataForApplication("AGKPROPS");
                  if (xdataForApplication != null)
                  {
                    foreach (TypedValue typedValue in xdataForApplication.AsArray())
                    {
                      try
                      {
                        if (typedValue.TypeCode == 1040)
                        {
                          code = Convert.ToDouble(typedValue.Value);
                          if (code > maxCode)
                            maxCode = code;
                        }
                      }
                      catch
                      {
                      }
                    }
                  }
                }
              }
            }
            // The default shown is maxCode + 1. For example, a highest stored code of 12 offers
            // <13>.
            PromptIntegerOptions options = new PromptIntegerOptions("\nIniciar Códigos Em <" + (maxCode + 1.0).ToString() + ">: ");
            options.AllowNegative = false;
            options.AllowNone = true;
            options.AllowZero = false;
            options.AllowArbitraryInput = true;
            PromptIntegerResult integer = mdiActiveDocument.Editor.GetInteger(options);
            // Any status other than OK, such as pressing Enter under AllowNone, falls back to the
            // truncated maxCode + 1.
            int nextCode = integer.Value;
            if (integer.Status != PromptStatus.OK)
              nextCode = Convert.ToInt32(Math.Truncate(maxCode + 1.0));
            // The filter accepts entities of type POINT or LWPOLYLINE. The outer and-group wraps
            // the single or-group.
            TypedValue[] filterlist = new TypedValue[6];
            filterlist.SetValue(new TypedValue(-4, "<and"), 0);
            filterlist.SetValue(new TypedValue(-4, "<or"), 1);
            filterlist.SetValue(new TypedValue(0, "POINT"), 2);
            filterlist.SetValue(new TypedValue(0, "LWPOLYLINE"), 3);
            filterlist.SetValue(new TypedValue(-4, "or>"), 4);
            filterlist.SetValue(new TypedValue(-4, "and>"), 5);
            SelectionFilter entityFilter = new SelectionFilter(filterlist);
            PARALELISMO.acSSPrompt = editor.GetSelection(entityFilter);
            if (PARALELISMO.acSSPrompt.Status == PromptStatus.OK)
            {
              SelectionSet selectionSet = PARALELISMO.acSSPrompt.Value;
              for (int index = 0; index < selectionSet.Count; ++index)
              {
                ObjectId objectId = selectionSet.GetObjectIds()[index];
                DBObject dbObject = transaction.GetObject(objectId, OpenMode.ForWrite);
                // The exact runtime type name is compared, so only the lightweight Polyline class
                // takes this branch. Every other selected object is tried as a DBPoint.
                if (dbObject.GetType().ToString() == "Autodesk.AutoCAD.DatabaseServices.Polyline")
                {
                  Polyline polyline = dbObject as Polyline;
                  if (polyline != null)
                  {
                    System.Collections.Generic.List<object> values = new System.Collections.Generic.List<object>();
                    string codeText = nextCode.ToString();
                    // This branch neither writes AGKPROPS xdata nor advances nextCode. If no block
                    // is found, codeText keeps the current nextCode.
                    if (polyline.Closed && polyline.Layer.ToUpper() == fieldLayer)
                    {
                      // Group code 2 filters by block name, so only AREA_DE_TALHAO inserts are
                      // considered.
                      TypedValue[] filterlist1 = new TypedValue[1];
                      filterlist1.SetValue(new TypedValue(2, "AREA_DE_TALHAO"), 0);
                      SelectionFilter blockFilter = new SelectionFilter(filterlist1);
                      // Vertices are flattened to Z 0 and duplicates are dropped before they form
                      // the crossing polygon.
                      Point3dCollection pts = new Point3dCollection();
                      for (int vertexNumber = 0; vertexNumber < polyline.NumberOfVertices; ++vertexNumber)
                      {
                        if (!pts.Contains(new Point3d(polyline.GetPoint2dAt(vertexNumber).X, polyline.GetPoint2dAt(vertexNumber).Y, 0.0)))
                          pts.Add(new Point3d(polyline.GetPoint2dAt(vertexNumber).X, polyline.GetPoint2dAt(vertexNumber).Y, 0.0));
                      }
                      if (!pts.Contains(new Point3d(polyline.GetPoint2dAt(0).X, polyline.GetPoint2dAt(0).Y, 0.0)))
                        pts.Add(new Point3d(polyline.GetPoint2dAt(0).X, polyline.GetPoint2dAt(0).Y, 0.0));
                      // When several matching blocks cross the outline, the loop overwrites
                      // codeText each time, so the last block's first attribute wins.
                      PromptSelectionResult blockSelection = editor.SelectCrossingPolygon(pts, blockFilter);
                      if (blockSelection.Status == PromptStatus.OK)
                      {
                        // The direct cast assumes the filter returned only block references.
                        // Blocks without attributes leave codeText unchanged.
                        foreach (ObjectId id in blockSelection.Value.GetObjectIds())
                        {
                          BlockReference blockReference = (BlockReference) transaction.GetObject(id, OpenMode.ForRead);
                          ((BlockTableRecord) transaction.GetObject(blockReference.BlockTableRecord, OpenMode.ForRead)).Dispose();
                          AttributeCollection attributes = blockReference.AttributeCollection;
                          if (attributes.Count > 0)
                          {
                            ObjectId attributeId = attributes[0];
                            codeText = ((AttributeReference) transaction.GetObject(attributeId, OpenMode.ForRead)).TextString;
                          }
                        }
                      }
                    }
                    else
                    {
                      // For outlines without a code, nextCode is stored as a 1040 real and then
                      // incremented. For outlines that already have one, the existing value is
                      // kept, truncated and formatted with no decimals, so 7.0 becomes "7".
                      ResultBuffer propsData = polyline.GetXDataForApplication("AGKPROPS");
                      if (propsData == null)
                      {
                        ResultBuffer resultBuffer = new ResultBuffer(new TypedValue[2]
                        {
                          new TypedValue(1001, "AGKPROPS"),
                          new TypedValue(1040, Convert.ToDouble(nextCode))
                        });
                        polyline.XData = resultBuffer;
                        resultBuffer.Dispose();
                        codeText = nextCode.ToString();
                        ++nextCode;
                      }
                      else
                      {
                        // If several 1040 entries exist, the last one read sets the code.
                        foreach (TypedValue typedValue in propsData.AsArray())
                        {
                          try
                          {
                            if (typedValue.TypeCode == 1040)
                              codeText = Math.Truncate(Convert.ToDouble(typedValue.Value)).ToString("0");
                          }
                          catch
                          {
                          }
                        }
                      }
                    }
                    // Values from here on must follow the AGKPROPS field order, since AtachaTabOD
                    // assigns them by index.
                    values.Add(codeText);
                    // Open polylines get area 0. Closed ones are divided by 10000, so an area of
                    // 25000 square drawing units is stored as 2.5.
                    double area = 0.0;
                    if (polyline.Closed)
                      area = polyline.Area / 10000.0;
                    values.Add(area);
                    double length = polyline.Length;
                    values.Add(length);
                    // Added as a double. AtachaTabOD converts it with Convert.ToInt32 for the
                    // INTEGER field.
                    double numberOfVertices = polyline.NumberOfVertices;
                    values.Add(numberOfVertices);
                    double elevation = polyline.Elevation;
                    values.Add(elevation);
                    string layer = polyline.Layer;
                    values.Add(layer);
                    string client = "";
                    string farm = "";
                    string field = "";
                    string group = "";
                    string type = "";
                    // AGKEXPORT strings are upper-cased and split on '#'. "A#B#C#D#E" gives client
                    // A, farm B, field C, group D and type E. Strings with fewer than five parts
                    // leave the fields empty, and a later matching string overwrites an earlier
                    // one.
                    ResultBuffer exportData = polyline.GetXDataForApplication("AGKEXPORT");
                    if (exportData != null)
                    {
                      foreach (TypedValue typedValue in exportData.AsArray())
                      {
                        if (typedValue.TypeCode == 1000)
                        {
                          // Parts beyond the fifth are ignored.
                          string[] source = typedValue.Value.ToString().ToUpper().Split('#');
                          if (source.Count() >= 5)
                          {
                            client = source[0];
                            farm = source[1];
                            field = source[2];
                            group = source[3];
                            type = source[4];
                          }
                        }
                      }
                    }
                    values.Add(client);
                    values.Add(farm);
                    values.Add(field);
                    values.Add(group);
                    values.Add(type);
                    string name = "";
                    // The name is the last '#'-separated part of an AGKDATA string. For example,
                    // "X#Y#Z" gives "Z". A later 1000 entry overrides an earlier one.
                    ResultBuffer nameData = polyline.GetXDataForApplication("AGKDATA");
                    if (nameData != null)
                    {
                      foreach (TypedValue typedValue in nameData.AsArray())
                      {
                        if (typedValue.TypeCode == 1000)
                        {
                          // Splitting always yields at least one element, so a string with no '#'
                          // becomes the whole name.
                          string[] source = typedValue.Value.ToString().ToUpper().Split('#');
                          if (source.Count() > 0)
                            name = source.Last();
                        }
                      }
                    }
                    values.Add(name);
                    // Replaces any existing record on the polyline with this value list.
                    PARALELISMO.AtachaTabOD(table, values, polyline.Id);
                    // Cyan marks the outline as processed in this pass.
                    polyline.Color = Color.FromRgb(0, byte.MaxValue, byte.MaxValue);
                  }
                }
                else
                {
                  // Points follow the same coding rules as open polylines: reuse a stored AGKPROPS
                  // code, or assign nextCode and advance it.
                  DBPoint dbPoint = dbObject as DBPoint;
                  if (dbPoint != null)
                  {
                    System.Collections.Generic.List<object> pointValues = new System.Collections.Generic.List<object>();
                    string pointCode = nextCode.ToString();
                    ResultBuffer xdataForApplication = dbPoint.GetXDataForApplication("AGKPROPS");
                    // Writing XData with only this buffer sets the AGKPROPS entry on the point.
                    if (xdataForApplication == null)
                    {
                      ResultBuffer resultBuffer = new ResultBuffer(new TypedValue[2]
                      {
                        new TypedValue(1001, "AGKPROPS"),
                        new TypedValue(1040, Convert.ToDouble(nextCode))
                      });
                      dbPoint.XData = resultBuffer;
                      resultBuffer.Dispose();
                      pointCode = nextCode.ToString();
                      ++nextCode;
                    }
                    else
                    {
                      foreach (TypedValue typedValue in xdataForApplication.AsArray())
                      {
                        try
                        {
                          if (typedValue.TypeCode == 1040)
                            pointCode = Math.Truncate(Convert.ToDouble(typedValue.Value)).ToString("0");
                        }
                        catch
                        {
                        }
                      }
                    }
                    pointValues.Add(pointCode);
                    // Fixed geometry for a point: area 0, length 0, one vertex, and its Z as the
                    // elevation.
                    double pointArea = 0.0;
                    pointValues.Add(pointArea);
                    double pointLength = 0.0;
                    pointValues.Add(pointLength);
                    double pointVertices = 1.0;
                    pointValues.Add(pointVertices);
                    double z = dbPoint.Position.Z;
                    pointValues.Add(z);
                    string pointLayer = dbPoint.Layer;
                    pointValues.Add(pointLayer);
                    string pointClient = "";
                    string pointFarm = "";
                    string pointField = "";
                    string pointGroup = "";
                    string pointType = "";
                    string pointName = "";
                    ResultBuffer pointExportData = dbPoint.GetXDataForApplication("AGKEXPORT");
                    if (pointExportData != null)
                    {
                      foreach (TypedValue typedValue in pointExportData.AsArray())
                      {
                        if (typedValue.TypeCode == 1000)
                        {
                          string[] source = typedValue.Value.ToString().ToUpper().Split('#');
                          if (source.Count() >= 5)
                          {
                            pointClient = source[0];
                            pointFarm = source[1];
                            pointField = source[2];
                            pointGroup = source[3];
                            pointType = source[4];
                          }
                        }
                      }
                    }
                    pointValues.Add(pointClient);
                    pointValues.Add(pointFarm);
                    pointValues.Add(pointField);
                    pointValues.Add(pointGroup);
                    pointValues.Add(pointType);
                    ResultBuffer pointNameData = dbPoint.GetXDataForApplication("AGKDATA");
                    if (pointNameData != null)
                    {
                      foreach (TypedValue typedValue in pointNameData.AsArray())
                      {
                        if (typedValue.TypeCode == 1000)
                        {
                          string[] source = typedValue.Value.ToString().ToUpper().Split('#');
                          if (source.Count() > 0)
                            pointName = source.Last();
                        }
                      }
                    }
                    pointValues.Add(pointName);
                    PARALELISMO.AtachaTabOD(table, pointValues, dbPoint.Id);
                    dbPoint.Color = Color.FromRgb(0, byte.MaxValue, byte.MaxValue);
                  }
                }
              }
              // Commits xdata, colours and the registered application name for the whole selection
              // at once. The object data records are written through the Map table in AtachaTabOD.
              transaction.Commit();
            }
            else
              done = true;
          }
          catch (Autodesk.AutoCAD.Runtime.Exception ex)
          {
            // The message is shown, the pass is rolled back, and the while loop prompts again.
            MessageBox.Show(ex.Message.ToString());
            transaction.Abort();
          }
        }
      }
    }

    /// <summary>
    /// Builds field definitions from name, description and type triples and adds the table to the
    /// active Map project. Each field's position is its index in DEFINICAO.
    /// </summary>
    public static void DefineTabOD(
      string NOMETAB,
      string DESCRITAB,
      System.Collections.Generic.List<System.Collections.Generic.List<string>> DEFINICAO)
    {
      Document mdiActiveDocument = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
      Editor editor = mdiActiveDocument.Editor;
      Database database = mdiActiveDocument.Database;
      FieldDefinitions fieldDefinitions = Autodesk.Gis.Map.HostMapApplicationServices.Application.ActiveProject.MapUtility.NewODFieldDefinitions();
      for (int index = 0; index < DEFINICAO.Count; ++index)
      {
        string Name = DEFINICAO[index][0];
        string description = DEFINICAO[index][1];
        // Any type text other than INTEGER or REAL becomes a character field.
        DataType Type = DataType.Character;
        switch (DEFINICAO[index][2])
        {
          case "INTEGER":
            Type = DataType.Integer;
            break;
          case "REAL":
            Type = DataType.Real;
            break;
        }
        // The list index is passed as the field position, which keeps the table order equal to the
        // list order.
        fieldDefinitions.Add(Name, description, Type, index);
      }
      Autodesk.Gis.Map.HostMapApplicationServices.Application.ActiveProject.ODTables.Add(NOMETAB, fieldDefinitions, DESCRITAB, true);
    }

    /// <summary>
    /// Removes every existing record of this table on the object (unless substituir is false), then
    /// adds one new record filled from VALORES by position. Any exception, including a VALORES list
    /// shorter than the table's field count, is swallowed and leaves whatever state was reached.
    /// </summary>
    public static void AtachaTabOD(Table table, System.Collections.Generic.List<object> VALORES, ObjectId OBJID, bool substituir = true)
    {
      try
      {
        // Records are opened for write so they can be removed. Each RemoveRecord deletes the
        // record at the enumerator's current position.
        using (Records objectTableRecords = table.GetObjectTableRecords(0U, OBJID, Autodesk.Gis.Map.Constants.OpenMode.OpenForWrite, true))
        {
          if (substituir && objectTableRecords.Count > 0)
          {
            System.Collections.IEnumerator enumerator = objectTableRecords.GetEnumerator();
            while (enumerator.MoveNext())
              objectTableRecords.RemoveRecord();
          }
        }
        // InitRecord shapes the new record to the table, so record.Count equals the number of
        // table fields.
        Record record = Record.Create();
        table.InitRecord(record);
        // Null values leave the field at its initialised default.
        for (int index = 0; index < record.Count; ++index)
        {
          MapValue mapValue = record[index];
          if (VALORES[index] != null)
          {
            // Values are converted to the field's declared type. For example, a vertex count of
            // 5.0 becomes integer 5, and a real code becomes its string form for a character
            // field.
            switch (mapValue.Type)
            {
              case DataType.Integer:
                mapValue.Assign(Convert.ToInt32(VALORES[index]));
                continue;
              case DataType.Real:
                mapValue.Assign(Convert.ToDouble(VALORES[index]));
                continue;
              case DataType.Character:
                mapValue.Assign(Convert.ToString(VALORES[index]));
                continue;
              default:
                continue;
            }
          }
        }
        // The record is attached to the object by its ObjectId.
        table.AddRecord(record, OBJID);
      }
      catch
      {
      }
    }

    /// <summary>
    /// Drapes selected polylines on a Civil 3D TIN surface and draws 3D polylines through the
    /// sampled, exaggerated heights.
    /// </summary>
    [CommandMethod("TAT")]
    public static void tatoo()
    {
      Document mdiActiveDocument = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
      Editor editor = mdiActiveDocument.Editor;
      Database database = mdiActiveDocument.Database;
      Autodesk.Civil.ApplicationServices.CivilDocument activeDocument = Autodesk.Civil.ApplicationServices.CivilApplication.ActiveDocument;
      // Without any surface in the drawing, only a message is written.
      if (activeDocument.GetSurfaceIds().Count > 0)
      {
        TypedValue[] filterlist = new TypedValue[1];
        filterlist.SetValue(new TypedValue(0, "LWPOLYLINE"), 0);
        SelectionFilter selectionFilter = new SelectionFilter(filterlist);
        PARALELISMO.acSSPrompt = editor.GetSelection();
        if (PARALELISMO.acSSPrompt.Status == PromptStatus.OK)
        {
          SelectionSet selectionSet = PARALELISMO.acSSPrompt.Value;
          Transaction transaction = database.TransactionManager.StartTransaction();
          Cursor.Current = Cursors.WaitCursor;
          using (transaction)
          {
            try
            {
              // With one surface, it is used directly. With several, the user must pick one
              // TINSURFACE.
              ObjectIdCollection surfaceIds = activeDocument.GetSurfaceIds();
              ObjectId surfaceId = surfaceIds[0];
              // Cancelling the surface pick returns with nothing drawn.
              if (surfaceIds.Count > 1)
              {
                PromptSelectionOptions options = new PromptSelectionOptions();
                options.MessageForAdding = AGK_Translation_Loader.I18n.TXT("@SLOPES_string4");
                options.SingleOnly = true;
                TypedValue[] filterlist1 = new TypedValue[1];
                filterlist1.SetValue(new TypedValue(0, "TINSURFACE"), 0);
                SelectionFilter filter = new SelectionFilter(filterlist1);
                PARALELISMO.acSSPrompt = editor.GetSelection(options, filter);
                if (PARALELISMO.acSSPrompt.Status == PromptStatus.OK)
                  surfaceId = PARALELISMO.acSSPrompt.Value[0].ObjectId;
                else
                  return;
              }
              // Defaults to 1, so heights are unchanged unless the surface style supplies another
              // factor.
              double exaggeration = 1.0;
              Autodesk.Civil.DatabaseServices.TinSurface tinSurface = transaction.GetObject(surfaceId, OpenMode.ForWrite) as Autodesk.Civil.DatabaseServices.TinSurface;
              Autodesk.Civil.DatabaseServices.Styles.SurfaceStyle surfaceStyle = (Autodesk.Civil.DatabaseServices.Styles.SurfaceStyle) tinSurface.StyleId.GetObject(OpenMode.ForRead);
              if (surfaceStyle != null)
                exaggeration = ((Autodesk.Civil.DatabaseServices.Styles.SurfaceBaseStyle)surfaceStyle.TriangleStyle).ExaggerateElevationBy;
              for (int index1 = 0; index1 < selectionSet.Count; ++index1)
              {
                ObjectId id = selectionSet.GetObjectIds()[index1];
                if (transaction.GetObject(id, OpenMode.ForRead) is Polyline polyline)
                {
                  // Polylines that cannot be sampled raise an exception, which aborts the whole
                  // transaction, including lines already created in it.
                  Point3dCollection points = tinSurface.SampleElevations(polyline.ObjectId);
                  // Only Z is scaled. For example, a sampled height of 100 with an exaggeration of
                  // 2 is drawn at 200.
                  for (int index2 = 0; index2 < points.Count; ++index2)
                    points[index2] = new Point3d(points[index2][0], points[index2][1], points[index2][2] * exaggeration);
                  // At least two points are needed to form a line.
                  if (points.Count > 1)
                    PARALELISMO.Cria3DPoly(points, 4);
                }
              }
              // Commits the lines created for all polylines in one step.
              transaction.Commit();
            }
            catch (Autodesk.AutoCAD.Runtime.Exception ex)
            {
              MessageBox.Show(ex.Message.ToString());
              transaction.Abort();
            }
          }
        }
      }
      else
        editor.WriteMessage(AGK_Translation_Loader.I18n.TXT("@SLOPES_string5"));
      Cursor.Current = Cursors.Default;
    }
  }
}
