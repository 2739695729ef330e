using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Gis.Map;
using Autodesk.Gis.Map.Constants;
using Autodesk.Gis.Map.ObjectData;
using Table = Autodesk.Gis.Map.ObjectData.Table;
using Autodesk.Gis.Map.Utilities;
using System;
using System.Collections.Generic;
using System.Windows;
using Teltano.GeoAPI;
using AGK_Translation_Loader;
using AcadExcMgd = Autodesk.AutoCAD.Runtime.Exception;
using Autodesk.AutoCAD.DatabaseServices;
using System.IO;
using Feature = Teltano.GeoAPI.Feature;
using Point = Teltano.GeoAPI.Point;
using System.Windows.Interop;
using Teltano.FieldData;
using Autodesk.AutoCAD.Colors;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;
using Line = Teltano.GeoAPI.Line;
using Database = Autodesk.AutoCAD.DatabaseServices.Database;

namespace AGE
{
    public partial class AUTOCAD
    {
        /// <summary>
        /// The prefix plus the temp file name without extension, upper-cased and with its first
        /// three characters dropped. The empty file Path.GetTempFileName creates is deleted at once.
        /// </summary>
        private static string NewODTableName(string prefix)
        {
            string tmp = Path.GetTempFileName();
            System.IO.File.Delete(tmp);
            return prefix + Path.GetFileNameWithoutExtension(tmp).ToUpper().Substring(3);
        }

        /// <summary>
        /// Draws every feature of the set into the active drawing, on one layer per geometry type,
        /// optionally attaching each feature's attributes as object data. Returns true once a
        /// Point, Line, Polygon or MultiPolygon set has been drawn. Returns false after an AutoCAD
        /// runtime exception, or when the geometry type matches no case.
        /// </summary>
        private bool drawFeatureset(Featureset fs, bool ADDATTS)
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Editor ed = doc.Editor;
            Database db = doc.Database;
            // Created before the try so the catch block always has a window to close, even when
            // the failure happens before a branch creates its own.
            PROGRESS progresso = new PROGRESS();
            try
            {
                // Only the first feature is checked. If its attribute list is empty, attribute
                // attachment is switched off for the whole set.
                if (ADDATTS && fs?.Features.Count > 0 && fs?.Features[0].Attributes?.Count == 0)
                    ADDATTS = false;

                switch (fs.GeometryType)
                {
                    case Teltano.GeoAPI.GeometryType.Point:
                        Cria_Layer(SYNOREL.LAY_FIELD_POINTS, SYNOREL.RGB_FIELD_POINTS);
                        Table odtable = null;
                        if (ADDATTS)
                        {
                            // In the point branch any failure while creating the table is
                            // reported and switches attribute attachment off, and the import goes
                            // on. The other branches have no such guard.
                            try
                            {
                                // A fresh name on each import, so an existing object data table is
                                // never reused.
                                string name = NewODTableName("AGK-PTO-");
                                // The table's fields come from the first feature's attributes, so
                                // every feature in the set is expected to share that layout.
                                Point po1 = fs.Features[0];
                                CriaODTable(po1.Attributes, name);
                                Tables odtables = HostMapApplicationServices.Application.ActiveProject.ODTables;
                                odtable = odtables[name];
                            }
                            catch (System.Exception exOD)
                            {
                                ed.WriteMessage(exOD.Message + "\n");
                                ADDATTS = false;
                            }
                        }
                        List<List<double>> newpointsPT = new List<List<double>>();
                        List<List<Teltano.GeoAPI.Attribute>> atributes = new List<List<Teltano.GeoAPI.Attribute>>();
                        // Replaces the window created before the try; the earlier one is never
                        // shown.
                        progresso = new PROGRESS();
                        progresso.Show();
                        progresso.andamento.Maximum = fs.Features.Count;
                        progresso.andamento.Minimum = 0;
                        progresso.andamento.Value = 0;
                        progresso.txtAndamento.Text = I18n.TXT("@GOFARM_string5");
                        progresso.txtAndamento.Refresh();
                        // The wait cursor is reset at the end of every branch and in the catch
                        // block.
                        System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                        foreach (dynamic feature in fs.Features)
                        {
                            Point pt = (Point)feature;
                            // Incremented once per feature, so with Maximum set to Features.Count
                            // the bar ends exactly full.
                            progresso.andamento.Value++;
                            List<double> newpt = new List<double>();
                            newpt.Add(pt.point.X);
                            newpt.Add(pt.point.Y);
                            // A missing Z becomes 0, so every coordinate list holds exactly three
                            // values (X, Y, Z).
                            if (pt.point.Z.HasValue)
                                newpt.Add(pt.point.Z.Value);
                            else
                                newpt.Add(0);
                            // Always true here, because three values were just added. The same
                            // check matters in the other branches, where a geometry can have no
                            // vertices.
                            if (newpt.Count > 0)
                            {
                                newpointsPT.Add(newpt);
                                // Added in step with newpointsPT, so index ptcount in the drawing
                                // loop pairs each entity with its own feature's attributes.
                                atributes.Add(pt.Attributes);
                            }
                        }
                        // The second pass is measured against the geometries actually kept, which
                        // can be fewer than Features.Count.
                        progresso.andamento.Maximum = newpointsPT.Count;
                        progresso.andamento.Minimum = 0;
                        progresso.andamento.Value = 0;
                        progresso.txtAndamento.Text = I18n.TXT("@GOFARM_string5");
                        progresso.txtAndamento.Refresh();
                        int ptcount = 0;
                        foreach (List<double> p in newpointsPT)
                        {
                            progresso.andamento.Value++;
                            ObjectId id = CriaPT(p, SYNOREL.LAY_FIELD_POINTS);
                            if (ADDATTS)
                                AnexaOD(id, atributes[ptcount], odtable);
                            ptcount++;
                        }
                        System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                        progresso.Close();
                        return true;
                    case Teltano.GeoAPI.GeometryType.Line:
                        Cria_Layer(SYNOREL.LAY_FIELD_LINES, SYNOREL.RGB_FIELD_LINES);
                        Table odtableL = null;
                        if (ADDATTS)
                        {
                            string nameL = NewODTableName("AGK-LIN-");
                            Line aline1 = fs.Features[0];
                            CriaODTable(aline1.Attributes, nameL);
                            Tables odtablesL = Autodesk.Gis.Map.HostMapApplicationServices.Application.ActiveProject.ODTables;
                            odtableL = odtablesL[nameL];
                        }
                        List<List<List<double>>> linepoints = new List<List<List<double>>>();
                        List<List<Teltano.GeoAPI.Attribute>> atributesL = new List<List<Teltano.GeoAPI.Attribute>>();
                        progresso = new PROGRESS();
                        progresso.Show();
                        progresso.andamento.Maximum = fs.Features.Count;
                        progresso.andamento.Minimum = 0;
                        progresso.andamento.Value = 0;
                        progresso.txtAndamento.Text = I18n.TXT("@GOFARM_string5");
                        progresso.txtAndamento.Refresh();
                        System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                        foreach (dynamic feature in fs.Features)
                        {
                            Line sl = (Line)feature;
                            progresso.andamento.Value++;
                            List<List<double>> newpoints = new List<List<double>>();
                            foreach (Teltano.FieldData.Point p in sl.Points)
                            {
                                List<double> newpt = new List<double>();
                                newpt.Add(p.X);
                                newpt.Add(p.Y);
                                if (p.Z.HasValue)
                                    newpt.Add(p.Z.Value);
                                else
                                    newpt.Add(0);
                                newpoints.Add(newpt);
                            }
                            // A line with no vertices is dropped together with its attributes,
                            // keeping linepoints and atributesL aligned. For example, if the
                            // second of three lines is empty, index 1 maps to the third line.
                            if (newpoints.Count > 0)
                            {
                                linepoints.Add(newpoints);
                                atributesL.Add(sl.Attributes);
                            }
                        }
                        progresso.andamento.Maximum = linepoints.Count;
                        progresso.andamento.Minimum = 0;
                        progresso.andamento.Value = 0;
                        progresso.txtAndamento.Text = I18n.TXT("@GOFARM_string5");
                        progresso.txtAndamento.Refresh();
                        int count1 = 0;
                        foreach (List<List<double>> line in linepoints)
                        {
                            progresso.andamento.Value++;
                            // false draws an open polyline. The polygon branches pass true for
                            // closed ones.
                            ObjectId id1 = CriaPL(line, SYNOREL.LAY_FIELD_LINES, false);
                            if (ADDATTS)
                                AnexaOD(id1, atributesL[count1], odtableL);
                            count1++;
                        }
                        System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                        progresso.Close();
                        return true;
                    case Teltano.GeoAPI.GeometryType.Polygon:
                        Cria_Layer(SYNOREL.LAY_FIELD_POLYGONS, SYNOREL.RGB_FIELD_POLYGONS);
                        Table odtableP = null;
                        if (ADDATTS)
                        {
                            string nameP = NewODTableName("AGK-POL-");
                            Polygon apoly1 = fs.Features[0];
                            CriaODTable(apoly1.Attributes, nameP);
                            Tables odtablesP = Autodesk.Gis.Map.HostMapApplicationServices.Application.ActiveProject.ODTables;
                            odtableP = odtablesP[nameP];
                        }
                        List<List<List<double>>> polypoints = new List<List<List<double>>>();
                        List<List<Teltano.GeoAPI.Attribute>> atributesP = new List<List<Teltano.GeoAPI.Attribute>>();
                        progresso = new PROGRESS();
                        progresso.Show();
                        progresso.andamento.Maximum = fs.Features.Count;
                        progresso.andamento.Minimum = 0;
                        progresso.andamento.Value = 0;
                        progresso.txtAndamento.Text = I18n.TXT("@GOFARM_string5");
                        progresso.txtAndamento.Refresh();
                        System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                        foreach (dynamic feature in fs.Features)
                        {
                            Polygon po = (Polygon)feature;
                            progresso.andamento.Value++;
                            List<List<double>> newpoints = new List<List<double>>();
                            // The outer ring and each inner ring become separate closed polylines;
                            // holes are not cut out of the outer boundary. Each ring gets its own
                            // copy of the polygon's attributes. For example, a polygon with two
                            // holes yields three polylines and three object data records.
                            foreach (Teltano.FieldData.Point p in po.OuterRing)
                            {
                                List<double> newpt = new List<double>();
                                newpt.Add(p.X);
                                newpt.Add(p.Y);
                                if (p.Z.HasValue)
                                    newpt.Add(p.Z.Value);
                                else
                                    newpt.Add(0);
                                newpoints.Add(newpt);
                            }
                            if (newpoints.Count > 0)
                            {
                                polypoints.Add(newpoints);
                                atributesP.Add(po.Attributes);
                            }
                            // Rings with no points are skipped without affecting the alignment of
                            // polypoints and atributesP.
                            List<List<double>> newpointsHoles;
                            foreach (Ring inner in po.InnerRings)
                            {
                                newpointsHoles = new List<List<double>>();
                                foreach (Teltano.FieldData.Point p in inner.Points)
                                {
                                    List<double> newpt = new List<double>();
                                    newpt.Add(p.X);
                                    newpt.Add(p.Y);
                                    if (p.Z.HasValue)
                                        newpt.Add(p.Z.Value);
                                    else
                                        newpt.Add(0);
                                    newpointsHoles.Add(newpt);
                                }
                                if (newpointsHoles.Count > 0)
                                {
                                    polypoints.Add(newpointsHoles);
                                    atributesP.Add(po.Attributes);
                                }
                            }
                        }
                        progresso.andamento.Maximum = polypoints.Count;
                        progresso.andamento.Minimum = 0;
                        progresso.andamento.Value = 0;
                        progresso.txtAndamento.Text = I18n.TXT("@GOFARM_string5");
                        progresso.txtAndamento.Refresh();
                        int count = 0;
                        foreach (List<List<double>> apoly in polypoints)
                        {
                            progresso.andamento.Value++;
                            ObjectId id = CriaPL(apoly, SYNOREL.LAY_FIELD_POLYGONS, true);
                            if (ADDATTS)
                                AnexaOD(id, atributesP[count], odtableP);
                            count++;
                        }
                        System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                        progresso.Close();
                        return true;
                    case Teltano.GeoAPI.GeometryType.MultiPolygon:
                        // Multipolygons share the polygon layer and colour.
                        Cria_Layer(SYNOREL.LAY_FIELD_POLYGONS, SYNOREL.RGB_FIELD_POLYGONS);
                        Table odtableMP = null;
                        if (ADDATTS)
                        {
                            string nameMP = NewODTableName("AGK-MPO-");
                            MultiPolygon apoly1MP = fs.Features[0];
                            CriaODTable(apoly1MP.Attributes, nameMP);
                            Tables odtablesMP = Autodesk.Gis.Map.HostMapApplicationServices.Application.ActiveProject.ODTables;
                            odtableMP = odtablesMP[nameMP];
                        }
                        progresso = new PROGRESS();
                        progresso.Show();
                        progresso.andamento.Maximum = fs.Features.Count;
                        progresso.andamento.Minimum = 0;
                        progresso.andamento.Value = 0;
                        progresso.txtAndamento.Text = I18n.TXT("@GOFARM_string5");
                        progresso.txtAndamento.Refresh();
                        System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                        foreach (dynamic feature in fs.Features)
                        {
                            MultiPolygon mpo = (MultiPolygon)feature;
                            progresso.andamento.Value++;
                            // Rebuilt for every feature, so its parts are drawn before the next
                            // feature is read, and countMP restarts at 0 each time.
                            List<List<List<double>>> polypointsMP = new List<List<List<double>>>();
                            List<List<Teltano.GeoAPI.Attribute>> atributesMP = new List<List<Teltano.GeoAPI.Attribute>>();
                            List<List<double>> newpointsHoles;
                            foreach (Polygon po in mpo.Polygons)
                            {
                                List<List<double>> newpoints = new List<List<double>>();
                                foreach (Teltano.FieldData.Point p in po.OuterRing)
                                {
                                    List<double> newpt = new List<double>();
                                    newpt.Add(p.X);
                                    newpt.Add(p.Y);
                                    if (p.Z.HasValue)
                                        newpt.Add(p.Z.Value);
                                    else
                                        newpt.Add(0);
                                    newpoints.Add(newpt);
                                }
                                if (newpoints.Count > 0)
                                {
                                    polypointsMP.Add(newpoints);
                                    // Every part and hole gets the attributes of the whole
                                    // multipolygon, not of its member polygon.
                                    atributesMP.Add(mpo.Attributes);
                                }

                                foreach (Ring inner in po.InnerRings)
                                {
                                    newpointsHoles = new List<List<double>>();
                                    foreach (Teltano.FieldData.Point p in inner.Points)
                                    {
                                        List<double> newpt = new List<double>();
                                        newpt.Add(p.X);
                                        newpt.Add(p.Y);
                                        if (p.Z.HasValue)
                                            newpt.Add(p.Z.Value);
                                        else
                                            newpt.Add(0);
                                        newpointsHoles.Add(newpt);
                                    }
                                    if (newpointsHoles.Count > 0)
                                    {
                                        polypointsMP.Add(newpointsHoles);
                                        atributesMP.Add(mpo.Attributes);
                                    }
                                }
                            }
                            // Multipolygons use a single pass. The bar advances once per feature,
                            // not once per ring.
                            int countMP = 0;
                            foreach (List<List<double>> apoly in polypointsMP)
                            {
                                ObjectId id = CriaPL(apoly, SYNOREL.LAY_FIELD_POLYGONS, true);
                                if (ADDATTS)
                                    AnexaOD(id, atributesMP[countMP], odtableMP);
                                countMP++;
                            }
                        }
                        System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                        progresso.Close();
                        return true;
                }
            }
            catch (AcadExcMgd exc2)
            {
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                progresso.Close();
                ed.WriteMessage(exc2.Message + "\n");
            }
            // Reached after a handled exception, or when GeometryType matches none of the cases.
            return false;
        }
    }
}
