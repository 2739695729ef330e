/*
 * Commands that tag, select, label and rename boundary polylines using a '#'-separated code string
 * kept as extended data under the AGKEXPORT application name. GID builds that string from the
 * AGKID field of the Map object data record read by GetAGKId, and also writes a second string
 * under AGKDATA whose last part is the name. The other commands read these strings back. k711100
 * selects matches to LISP filter symbols, k961677 renames the first three parts in place, k09549
 * copies them into AGKOPSCNTR object data, and LNOM places text labels from the last AGKDATA part.
 * Each command does its database work inside one transaction, so a failure handled by its catch
 * block discards every change from that run.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.Gis.Map;
using System.Linq;
using System.Net;
using Npgsql;
using Autodesk.Gis.Map.ObjectData;
using Autodesk.Gis.Map.Utilities;
using MELROVAN;
using Autodesk.AutoCAD.Colors;

namespace MELROVAN
{
  public partial class PARALELISMO : System.Windows.Forms.Form
  {
    // Get the  AGKIDs #########################
    [CommandMethod("GID")]
    public static void AGKIDList()
    {
      Document doc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
      Database db = doc.Database;
      Editor editor = doc.Editor;
      Autodesk.Gis.Map.ObjectData.Tables Tabelas = HostMapApplicationServices.Application.ActiveProject.ODTables;

      // The OR filter lets the user pick both lightweight polylines and plain lines; lines are
      // converted to polylines further down so that both can carry the same extended data.
      TypedValue[] filList = new TypedValue[4] { new TypedValue((int)DxfCode.Operator, "<or"), new TypedValue((int)DxfCode.Start, "LWPOLYLINE"), new TypedValue((int)DxfCode.Start, "LINE"), new TypedValue((int)DxfCode.Operator, "or>") };
      SelectionFilter SelFiltr = new SelectionFilter(filList);
      PromptSelectionResult SelRes = editor.GetSelection(SelFiltr);

      if (SelRes.Status == PromptStatus.OK)
      {
        SelectionSet selset = SelRes.Value;
        using (Transaction tr = db.TransactionManager.StartTransaction())
        {
          try
          {
            RegAppTable rat = (RegAppTable)tr.GetObject(db.RegAppTableId, OpenMode.ForRead);
            // Extended data can only be attached under a registered application name, so both
            // names are added to the RegApp table before any object is written. The table is
            // upgraded to write only when a name is missing.
            if (!rat.Has("AGKEXPORT"))
            {
              rat.UpgradeOpen();
              RegAppTableRecord ratr = new RegAppTableRecord();
              ratr.Name = "AGKEXPORT";
              rat.Add(ratr);
              tr.AddNewlyCreatedDBObject(ratr, true);
            }
            if (!rat.Has("AGKDATA"))
            {
              rat.UpgradeOpen();
              RegAppTableRecord ratr = new RegAppTableRecord();
              ratr.Name = "AGKDATA";
              rat.Add(ratr);
              tr.AddNewlyCreatedDBObject(ratr, true);
            }

            for (int i = 0; i < selset.Count; i++)
            {
              ObjectId objid = selset[i].ObjectId;
              // An empty result means the object has no object data record, the record has no
              // AGKID field, or reading it failed; such objects are left untouched.
              string AGKId = GetAGKId(Tabelas, objid);
              if (AGKId != "")
              {
                DBObject oPl1 = tr.GetObject(objid, OpenMode.ForWrite);
                Polyline oPl = null;
                // A Line is replaced by a new two-vertex polyline on the same layer, built from
                // the X and Y of its end points, so any Z value is dropped. The original line is
                // erased and objid and oPl1 are pointed at the new polyline.
                if (oPl1.GetType().ToString() == "Autodesk.AutoCAD.DatabaseServices.Line")
                {
                  Line oL = oPl1 as Line;
                  Point3d p1 = oL.StartPoint;
                  Point3d p2 = oL.EndPoint;
                  Point2dCollection pts = new Point2dCollection();
                  pts.Add(new Point2d(p1.X, p1.Y));
                  pts.Add(new Point2d(p2.X, p2.Y));
                  objid = CriaPlineLayer(pts, oL.Layer, false, 0);
                  oPl1.Erase();
                  oPl1 = tr.GetObject(objid, OpenMode.ForWrite);
                }
                oPl = oPl1 as Polyline;

                // The AGKID value must have at least six '#' parts, and seven when the fifth part
                // is BIN. Fewer parts make the indexing below throw, which the catch turns into an
                // abort of the whole selection. Example: "A#B#C#D#BIN#T01#P" gives AGKEXPORT
                // "A#B#C#D#BIN" and AGKDATA "0.00000#S#-501#T01".
                string[] sP = AGKId.Split('#');

                // Only the first five parts go into AGKEXPORT. Any parts after them are used only
                // to build the AGKDATA string below.
                ResultBuffer valuePair = new ResultBuffer(new TypedValue((int)DxfCode.ExtendedDataRegAppName, "AGKEXPORT"), new TypedValue((int)DxfCode.ExtendedDataAsciiString, sP[0] + '#' + sP[1] + '#' + sP[2] + '#' + sP[3] + '#' + sP[4]));

                // Write Xdata
                oPl.XData = valuePair;
                valuePair.Dispose();

                // Copy data to AGKDATA
                if (sP[4] == "BIN")
                {
                  // The seventh part only picks S or N for BIN entries. The sixth part always ends
                  // up as the last part of AGKDATA, which is where LNOM reads the label text.
                  if (sP[6] == "P")
                  {
                    valuePair = new ResultBuffer(new TypedValue((int)DxfCode.ExtendedDataRegAppName, "AGKDATA"), new TypedValue((int)DxfCode.ExtendedDataAsciiString, "0.00000#S#-501#" + sP[5]));
                  }
                  else
                  {
                    valuePair = new ResultBuffer(new TypedValue((int)DxfCode.ExtendedDataRegAppName, "AGKDATA"), new TypedValue((int)DxfCode.ExtendedDataAsciiString, "0.00000#N#-501#" + sP[5]));
                  }
                }
                else if (sP[4] == "BEX")
                {
                  valuePair = new ResultBuffer(new TypedValue((int)DxfCode.ExtendedDataRegAppName, "AGKDATA"), new TypedValue((int)DxfCode.ExtendedDataAsciiString, "0.0000#S#0#" + sP[5]));
                }
                else
                {
                  // Values other than BIN and BEX produce a three-part string instead of four, but
                  // the sixth AGKID part is still last.
                  valuePair = new ResultBuffer(new TypedValue((int)DxfCode.ExtendedDataRegAppName, "AGKDATA"), new TypedValue((int)DxfCode.ExtendedDataAsciiString, "0.00000#1527#" + sP[5]));
                }

                // Write Xdata
                oPl.XData = valuePair;
                valuePair.Dispose();

              }
            }
            tr.Commit();
          }
          catch
          {
            // Any exception on any object aborts the transaction, discarding the regapp
            // registration, the converted lines and all extended data written so far in this run.
            tr.Abort();
          }
        }
      }
    }

    /// <summary>
    /// Returns the AGKID field of the first object data record attached to the object, whatever
    /// table it belongs to. Fields are matched by position against that table's field definitions,
    /// and if AGKID appears more than once the last one wins. Returns an empty string when there is
    /// no record or when reading throws, so callers treat empty as "not tagged".
    /// </summary>
    public static string GetAGKId(Autodesk.Gis.Map.ObjectData.Tables tables, ObjectId id)
    {
      Editor ed = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Editor;
      try
      {
        string sAGKId = "";
        using (Records records = tables.GetObjectRecords(0, id, Autodesk.Gis.Map.Constants.OpenMode.OpenForRead, false))
        {
          if (records.Count == 0)
          {
            return sAGKId;
          }
          Record record = records[0];
          Autodesk.Gis.Map.ObjectData.Table table = tables[record.TableName];
          for (int j = 0; j < record.Count; j++)
          {
            string FieldName = table.FieldDefinitions[j].Name;
            MapValue value = record[j];
            if (FieldName == "AGKID")
            {
              sAGKId = value.StrValue;
            }
          }

        }
        return sAGKId;
      }
      catch
      {
        return "";
      }
    }

    [CommandMethod("k711100")]
    public static void Filtro_XD()
    {
      Editor ed = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Editor;
      Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument as Document;
      // The three LISP symbols act as filters. An empty value matches anything, and comparison is
      // case-insensitive because both sides are upper-cased.
      string sCliente = Convert.ToString(doc.GetLispSymbol("AGK_CLI")).ToUpper();
      string sFazenda = Convert.ToString(doc.GetLispSymbol("AGK_FAZ")).ToUpper();
      string sTalhao = Convert.ToString(doc.GetLispSymbol("AGK_TAL")).ToUpper();
      // SelectAll scans the whole drawing without prompting, keeping only lightweight polylines
      // that already carry AGKEXPORT extended data.
      SelectionFilter Selfltr = new SelectionFilter(new TypedValue[] { new TypedValue((int)DxfCode.Operator, "<AND"), new TypedValue((int)DxfCode.Start, "LWPOLYLINE"), new TypedValue((int)DxfCode.ExtendedDataRegAppName, "AGKEXPORT"), new TypedValue((int)DxfCode.Operator, "AND>") });
      PromptSelectionResult psr = ed.SelectAll(Selfltr);
      if (psr.Status == PromptStatus.OK)
      {
        SelectionSet selSet = psr.Value;
        Editor ed2 = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Editor;
        Database db = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database;
        List<ObjectId> aIds = new List<ObjectId>();
        System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
        using (Transaction tr = db.TransactionManager.StartTransaction())
        {
          try
          {
            for (int i = 0; i < selSet.Count; i++)
            {
              ObjectId objid = selSet[i].ObjectId;
              Polyline oPl = tr.GetObject(objid, OpenMode.ForRead) as Polyline;
              ResultBuffer resb = oPl.GetXDataForApplication("AGKEXPORT");
              if (resb != null)
              {
                foreach (TypedValue tv in resb.AsArray())
                {
                  if (tv.TypeCode == 1000)
                  {
                    // The stored string needs at least three '#' parts for the indexing here.
                    // Example: AGK_CLI "abc", AGK_FAZ "" and AGK_TAL "" select every polyline
                    // whose first part is ABC, whatever its farm and field.
                    string[] sXD = tv.Value.ToString().ToUpper().Split('#');
                    if ((sXD[0] == sCliente || sCliente == "") && (sXD[1] == sFazenda || sFazenda == "") && (sXD[2] == sTalhao || sTalhao == ""))
                    {
                      aIds.Add(objid);
                    }
                  }
                }
              }
            }
            // The matches become the pickfirst selection, ready for the next command to act on. An
            // empty list leaves nothing selected.
            ed2.SetImpliedSelection(aIds.ToArray());
            tr.Commit();
          }
          catch (Autodesk.AutoCAD.Runtime.Exception ex)
          {
            System.Windows.Forms.MessageBox.Show(ex.Message.ToString());
            tr.Abort();
          }
        }
        System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
      }
    }

    [CommandMethod("LNOM")]
    public static void Label_Nome_AGKDATA()
    {
      Editor ed = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Editor;
      Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument as Document;
      SelectionFilter Selfltr = new SelectionFilter(new TypedValue[] { new TypedValue((int)DxfCode.Operator, "<AND"), new TypedValue((int)DxfCode.Start, "LWPOLYLINE"), new TypedValue((int)DxfCode.ExtendedDataRegAppName, "AGKDATA"), new TypedValue((int)DxfCode.Operator, "AND>") });
      PromptSelectionResult psr = ed.GetSelection(Selfltr);
      if (psr.Status == PromptStatus.OK)
      {
        SelectionSet selSet = psr.Value;
        Editor ed2 = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Editor;
        Database db = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database;
        // The height prompt rejects negative, zero and empty input and offers 0.5 as the default.
        PromptDistanceOptions dist = new PromptDistanceOptions("\nAltura do Texto: ");
        dist.AllowNegative = false;
        dist.AllowNone = false;
        dist.AllowZero = false;
        dist.AllowArbitraryInput = true;
        dist.DefaultValue = 0.5;
        PromptDoubleResult pdrHeigth = doc.Editor.GetDistance(dist);
        if (pdrHeigth.Status != PromptStatus.OK)
        {
          return;
        }
        double dHeigth = pdrHeigth.Value;
        System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
        using (Transaction tr = db.TransactionManager.StartTransaction())
        {
          try
          {
            for (int i = 0; i < selSet.Count; i++)
            {
              ObjectId objid = selSet[i].ObjectId;
              Polyline oPl = (Polyline)tr.GetObject(objid, OpenMode.ForRead);
              ResultBuffer resb = oPl.GetXDataForApplication("AGKDATA");
              if (resb != null)
              {
                foreach (TypedValue tv in resb.AsArray())
                {
                  if (tv.TypeCode == 1000)
                  {
                    // The label is the last '#' part of each AGKDATA string, upper-cased. Example:
                    // "0.00000#S#-501#T01" gives "T01".
                    string sName = tv.Value.ToString().ToUpper().Split('#').Last().ToUpper();
                    // Label
                    Point3d ptM = oPl.GetPointAtDist(oPl.Length / 2);
                    // A second point 0.0001 further along the curve gives the local direction at
                    // the midpoint, which is where the label is anchored.
                    Point3d ptM2 = oPl.GetPointAtDist(oPl.Length / 2 + 0.0001);
                    // Calculate Angle (With negative values)
                    double ang = Math.Atan2(ptM.Y - ptM2.Y, ptM.X - ptM2.X);
                    // Move to a read-neble angle
                    if (Math.Cos(ang) < 0)
                    {
                      // Turning any leftward angle by π keeps the text reading left to right
                      // whichever way the polyline was drawn. In the eastward example, π becomes
                      // 2π, which is horizontal.
                      ang = ang + Math.PI;
                    }

                    // Labels always go into model space, whatever space the selected polyline
                    // lives in.
                    BlockTable bt = tr.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                    BlockTableRecord btr = tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
                    DBText text = new DBText();
                    text.SetDatabaseDefaults();
                    text.HorizontalMode = TextHorizontalMode.TextCenter;
                    text.VerticalMode = TextVerticalMode.TextBase;
                    // With centred horizontal alignment the text is placed by AlignmentPoint, so
                    // both points are set to the midpoint.
                    text.AlignmentPoint = ptM;
                    text.Position = ptM;
                    text.Height = dHeigth; // Height
                    text.TextString = sName;
                    text.Rotation = ang; // Rotation
                    btr.AppendEntity(text);
                    tr.AddNewlyCreatedDBObject(text, true);
                  }
                }
              }
            }
            tr.Commit();
          }
          catch (Autodesk.AutoCAD.Runtime.Exception ex)
          {
            System.Windows.Forms.MessageBox.Show(ex.Message.ToString());
            tr.Abort();
          }
        }
        System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
      }
    }

    [CommandMethod("k09549")]
    public static void Shape_Operations_Center()
    {
      Editor ed = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Editor;
      Autodesk.Gis.Map.ObjectData.Tables Tabelas = HostMapApplicationServices.Application.ActiveProject.ODTables;
      // Any lightweight polyline can be picked, but only those carrying AGKEXPORT extended data
      // are changed.
      TypedValue[] filList = new TypedValue[1] { new TypedValue((int)DxfCode.Start, "LWPOLYLINE") };
      SelectionFilter SelFiltr = new SelectionFilter(filList);
      PromptSelectionResult SelRes = ed.GetSelection(SelFiltr);
      if (SelRes.Status == PromptStatus.OK)
      {
        SelectionSet selSet = SelRes.Value;
        Editor ed2 = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Editor;
        Database db = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database;
        Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
        System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
        using (Transaction tr = db.TransactionManager.StartTransaction())
        {
          try
          {
            for (int i = 0; i < selSet.Count; i++)
            {
              ObjectId objid = selSet[i].ObjectId;
              Polyline oPl = tr.GetObject(objid, OpenMode.ForWrite) as Polyline;
              ResultBuffer resb = oPl.GetXDataForApplication("AGKEXPORT");
              if (resb != null)
              {
                foreach (TypedValue tv in resb.AsArray())
                {
                  if (tv.TypeCode == 1000)
                  {
                    string[] sXD = tv.Value.ToString().Split('#');
                    // The first three parts are copied into the CLIENT_NAM, FARM_NAME and
                    // FIELD_NAME fields of AGKOPSCNTR, keeping their original case. A string with
                    // fewer than three parts writes "---" into all three fields instead.
                    if (sXD.Count() >= 3)
                    {
                      string sCliente = Convert.ToString(sXD[0]);
                      string sFazenda = Convert.ToString(sXD[1]);
                      string sTalhao = Convert.ToString(sXD[2]);
                      AddOrUpdOD("AGKOPSCNTR", objid, "CLIENT_NAM", sCliente);
                      AddOrUpdOD("AGKOPSCNTR", objid, "FARM_NAME", sFazenda);
                      AddOrUpdOD("AGKOPSCNTR", objid, "FIELD_NAME", sTalhao);
                    }
                    else
                    {
                      AddOrUpdOD("AGKOPSCNTR", objid, "CLIENT_NAM", "---");
                      AddOrUpdOD("AGKOPSCNTR", objid, "FARM_NAME", "---");
                      AddOrUpdOD("AGKOPSCNTR", objid, "FIELD_NAME", "---");
                    }

                  }
                }
              }
            }
            tr.Commit();
          }
          catch (Autodesk.AutoCAD.Runtime.Exception ex)
          {
            System.Windows.Forms.MessageBox.Show(ex.Message.ToString());
            tr.Abort();
          }
        }
        System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
      }
    }

    [CommandMethod("k961677")]
    public static void Reclassifica_CFT()
    {
      Editor ed = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Editor;
      Autodesk.Gis.Map.ObjectData.Tables Tabelas = HostMapApplicationServices.Application.ActiveProject.ODTables;
      TypedValue[] filList = new TypedValue[1] { new TypedValue((int)DxfCode.Start, "LWPOLYLINE") };
      SelectionFilter SelFiltr = new SelectionFilter(filList);
      PromptSelectionResult SelRes = ed.GetSelection(SelFiltr);
      if (SelRes.Status == PromptStatus.OK)
      {
        SelectionSet selSet = SelRes.Value;
        Editor ed2 = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Editor;
        Database db = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database;
        Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
        // The *_ORI symbols name the codes to replace and the *_NOV symbols their replacements.
        // All six are upper-cased, so matching ignores case and new codes are written in upper
        // case.
        string sCLI_ORI = doc.GetLispSymbol("CLI_ORI").ToString().ToUpper();
        string sCLI_NOV = doc.GetLispSymbol("CLI_NOV").ToString().ToUpper();
        string sFAZ_ORI = doc.GetLispSymbol("FAZ_ORI").ToString().ToUpper();
        string sFAZ_NOV = doc.GetLispSymbol("FAZ_NOV").ToString().ToUpper();
        string sTAL_ORI = doc.GetLispSymbol("TAL_ORI").ToString().ToUpper();
        string sTAL_NOV = doc.GetLispSymbol("TAL_NOV").ToString().ToUpper();
        System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
        using (Transaction tr = db.TransactionManager.StartTransaction())
        {
          try
          {
            RegAppTable rat = (RegAppTable)tr.GetObject(db.RegAppTableId, OpenMode.ForRead);
            // Registration matters only if the name is missing, since only existing AGKEXPORT data
            // is rewritten below.
            if (!rat.Has("AGKEXPORT"))
            {
              rat.UpgradeOpen();
              RegAppTableRecord ratr = new RegAppTableRecord();
              ratr.Name = "AGKEXPORT";
              rat.Add(ratr);
              tr.AddNewlyCreatedDBObject(ratr, true);
            }
            for (int i = 0; i < selSet.Count; i++)
            {
              ObjectId objid = selSet[i].ObjectId;
              Polyline oPl = tr.GetObject(objid, OpenMode.ForWrite) as Polyline;
              ResultBuffer resb = oPl.GetXDataForApplication("AGKEXPORT");
              if (resb != null)
              {
                foreach (TypedValue tv in resb.AsArray())
                {
                  if (tv.TypeCode == 1000)
                  {
                    string[] sXD = tv.Value.ToString().Split('#');
                    // Strings with fewer than five parts are left as they are. Only the first five
                    // parts are rewritten, so any parts after the fifth are dropped from the new
                    // string.
                    if (sXD.Count() >= 5)
                    {
                      string sCliente = Convert.ToString(sXD[0]);
                      string sFazenda = Convert.ToString(sXD[1]);
                      string sTalhao = Convert.ToString(sXD[2]);
                      string sTipo = Convert.ToString(sXD[3]);
                      string sRaio = Convert.ToString(sXD[4]);
                      // The nested transaction is committed for each polyline, but its changes
                      // only become permanent when the outer transaction commits.
                      using (Transaction acTrans = doc.TransactionManager.StartTransaction())
                      {
                        // Renaming cascades. The farm is checked only when the client matched, and
                        // the field only when the farm also matched. Example: CLI_ORI "A" → "X",
                        // FAZ_ORI "F1" → "F2", TAL_ORI "T9": "a#F1#T1#D#BIN" becomes
                        // "X#F2#T1#D#BIN".
                        if (sCliente.ToUpper() == sCLI_ORI)
                        {
                          sCliente = sCLI_NOV;
                          if (sFazenda.ToUpper() == sFAZ_ORI)
                          {
                            sFazenda = sFAZ_NOV;
                            if (sTalhao.ToUpper() == sTAL_ORI)
                            {
                              sTalhao = sTAL_NOV;
                            }
                          }
                        }
                        // The string is rewritten even when nothing matched, in which case the
                        // codes keep their stored case.
                        ResultBuffer valuePair = new ResultBuffer(new TypedValue((int)DxfCode.ExtendedDataRegAppName, "AGKEXPORT"), new TypedValue((int)DxfCode.ExtendedDataAsciiString, sCliente + '#' + sFazenda + '#' + sTalhao + '#' + sTipo + '#' + sRaio));
                        //Write XData
                        oPl.XData = valuePair;
                        valuePair.Dispose();

                        acTrans.Commit();
                      }




                    }
                  }
                }
              }
            }
            tr.Commit();
          }
          catch (Autodesk.AutoCAD.Runtime.Exception ex)
          {
            System.Windows.Forms.MessageBox.Show(ex.Message.ToString());
            tr.Abort();
          }
        }
        System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
      }
    }


  }
}
