/*
 * Implements AutoCAD commands that read Map 3D object data from the selected objects and hand the
 * results back to AutoLISP through document symbols. Valores_Unicos collects the distinct values
 * of one field. MAPVEL colors points, or draws colored centerlines through strip polygons, by
 * value class, and adds lengths or counts per class. corta_extrai extracts Civil 3D contours from
 * the first surface, clipped by each tagged polyline, at a spacing computed from that polyline's
 * xdata. The LISP side sets the input symbols before a call and reads the output symbols after it,
 * while the PARALELISMO form shows progress only.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Gis.Map;
using Autodesk.Gis.Map.ObjectData;
using Autodesk.Gis.Map.Utilities;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ACAD = Autodesk.AutoCAD.ApplicationServices.Application;
using TF = Autodesk.AutoCAD.DatabaseServices.TypedValue;
using Constants = Autodesk.Gis.Map.Constants;

namespace MELROVAN
{
    public partial class PARALELISMO : Form
    {
        #region Valores_Unicos
        /// <summary>
        /// Gathers the distinct values of the field named by the LISP symbol INFO_NOME and stores
        /// them in LVALVAL. Only the first object data record of each object is read. Any exception
        /// inside the outer try, including a missing INFO_NOME symbol, ends the command with no
        /// message. When no value is found, LVALVAL is not written and keeps whatever it held
        /// before.
        /// </summary>
        [CommandMethod("VALUN")]
        public static void Valores_Unicos()//este comando verifica os valores unicos encontrados no campo informado no parametro INFO_NOME
        {
            try
            {
                Editor ed = ACAD.DocumentManager.MdiActiveDocument.Editor;
                Document acDoc = ACAD.DocumentManager.MdiActiveDocument;
                Editor acDocEd = acDoc.Editor;
                Database acCurDb = acDoc.Database;
                Autodesk.Gis.Map.ObjectData.Tables acTables = Autodesk.Gis.Map.HostMapApplicationServices.Application.ActiveProject.ODTables;
                PromptSelectionResult AcSSPrompt;
                AcSSPrompt = ed.GetSelection();
                // The field name is upper-cased here, and text values are upper-cased below, so
                // the text values are matched without regard to case.
                string pNomeCampo = acDoc.GetLispSymbol("INFO_NOME").ToString().ToUpper();//obtem o nome do campo onde se encontra os valores unicos
                List<string> values = new List<string>();
                if (AcSSPrompt.Status == PromptStatus.OK)
                {
                    SelectionSet SS = AcSSPrompt.Value;
                    PARALELISMO paralelismo = new PARALELISMO();
                    paralelismo.Show();
                    paralelismo.andamento.Maximum = SS.Count;
                    paralelismo.andamento.Minimum = 0;
                    paralelismo.andamento.Value = 0;
                    paralelismo.txtAndamento.Visible = false;
                    // Holds the last value added, so that a run of equal values in selection order
                    // is skipped without searching the whole list.
                    string oldAux = null;
                    for (int CiclosS = 0; CiclosS < SS.Count; CiclosS++)//seleção de objetos.
                    {
                        // The test runs before each object, so the list stops growing once it
                        // holds 101 values and the rest of the selection is not read.
                        if (values.Count > 100)
                        {
                            break;
                        }
                        paralelismo.andamento.Value = paralelismo.andamento.Value + 1;
                        ObjectId EntId = SS[CiclosS].ObjectId;
                        // The using block disposes the records object, and the inner catch skips
                        // any object whose record or field cannot be read.
                        using (Records Recs = acTables.GetObjectRecords(0, EntId, Constants.OpenMode.OpenForRead, false))//lê o registro de objeto.
                        {
                            try
                            {
                                if (Recs.Count > 0)
                                {
                                    Record Rec = Recs[0];
                                    FieldDefinitions fieldDefinitions = acTables[Rec.TableName].FieldDefinitions;
                                    FieldDefinition fieldDefinition = fieldDefinitions[fieldDefinitions.GetColumnIndex(pNomeCampo)];
                                    MapValue mapValue = Rec[fieldDefinitions.GetColumnIndex(pNomeCampo)];
                                    string pValor = null;
                                    // Only Integer, Real and Character fields yield a value, and
                                    // any other type leaves pValor null so the object is ignored.
                                    // Real and integer values are formatted with the current
                                    // culture.
                                    if (mapValue.Type == Constants.DataType.Integer) { pValor = mapValue.Int32Value.ToString(); }
                                    if (mapValue.Type == Constants.DataType.Real) { pValor = mapValue.DoubleValue.ToString(); }
                                    if (mapValue.Type == Constants.DataType.Character) { pValor = mapValue.StrValue.ToUpper(); }

                                    if (pValor != null && pValor != oldAux)
                                    {
                                        if (!values.Contains(pValor))
                                        {
                                            values.Add(pValor);
                                        }
                                        oldAux = pValor;
                                    }
                                }
                            }
                            catch { }
                        }
                    }
                    // The form is closed before the symbol is written, and it stays open only if
                    // an exception leaves the loop.
                    paralelismo.Close();
                    if (values.Count > 0)//retorna uma lista para o lisp com os valores unicos
                    {
                        // The array has two extra slots for the list delimiters. For example,
                        // values A and B give ListBegin, "A", "B", ListEnd, which LISP reads as
                        // ("A" "B").
                        TypedValue[] list_types = new TypedValue[values.Count + 2];
                        list_types.SetValue(new TypedValue((int)LispDataType.ListBegin), 0);
                        for (int i = 0; i < values.Count; i++)
                        {
                            list_types.SetValue(new TypedValue((int)LispDataType.Text, values[i]), i + 1);
                        }
                        list_types.SetValue(new TypedValue((int)LispDataType.ListEnd), values.Count + 1);
                        acDoc.SetLispSymbol("LVALVAL", list_types);
                    }
                }
            }
            catch { }
        }

        #endregion

        /// <summary>
        /// Writes a fixed two-level list to the LISP symbol lst, to show how nested lists are built
        /// from TypedValue entries.
        /// </summary>
        public static void PutSymbol()//teste de desenvolvimento
        {
            Document acDoc = ACAD.DocumentManager.MdiActiveDocument;
            var acTrans = acDoc.Database.TransactionManager;

            // Setup a list with nested lists
            TypedValue[] list_types = new TypedValue[7];
            // A second ListBegin opens the inner list, and its ListEnd must come before the final
            // ListEnd that closes the outer list. The result reads in LISP as ("Main List Item 1"
            // ("Nested List Item 1" "Nested List Item 2")).
            list_types.SetValue(new TypedValue((int)LispDataType.ListBegin), 0);
            list_types.SetValue(new TypedValue((int)LispDataType.Text, "Main List Item 1"), 1);
            list_types.SetValue(new TypedValue((int)LispDataType.ListBegin), 2);
            list_types.SetValue(new TypedValue((int)LispDataType.Text, "Nested List Item 1"), 3);
            list_types.SetValue(new TypedValue((int)LispDataType.Text, "Nested List Item 2"), 4);
            list_types.SetValue(new TypedValue((int)LispDataType.ListEnd), 5);
            list_types.SetValue(new TypedValue((int)LispDataType.ListEnd), 6);
            acDoc.SetLispSymbol("lst", list_types);
        }
        /// <summary>
        /// For each selected lightweight polyline that carries AGKTERRA xdata, the polyline is
        /// clipped temporarily onto the first surface of the drawing, and contours are extracted
        /// from the top down at a spacing derived from the xdata. The surface is then rebuilt and
        /// the transaction committed once for the whole selection.
        /// </summary>
        public static void corta_extrai()
        {
            Document doc = ACAD.DocumentManager.MdiActiveDocument;
            Editor ed = doc.Editor;
            Database db = doc.Database;
            // DXF code 0 limits the selection to LWPOLYLINE entities, and code 1001 keeps only
            // those with xdata registered under AGKTERRA.
            TypedValue[] filList = new TypedValue[2] { new TF(0, "LWPOLYLINE"), new TF(1001, "AGKTERRA") };
            SelectionFilter filter = new SelectionFilter(filList);
            acSSPrompt = ed.GetSelection(filter);
            if (acSSPrompt.Status == PromptStatus.OK)
            {
                SelectionSet acSSet = acSSPrompt.Value;

                Transaction acTrans = db.TransactionManager.StartTransaction();
                using (acTrans)
                {
                    try
                    {
                        //obtem a primeira superficie do desenho ativo
                        ObjectId acDRId = Autodesk.Civil.ApplicationServices.CivilApplication.ActiveDocument.GetSurfaceIds()[0];
                        // The surface is opened for write because boundaries are added to it and
                        // removed from it inside the loop.
                        Autodesk.Civil.DatabaseServices.TinSurface acDRSurf = acTrans.GetObject(acDRId, OpenMode.ForWrite) as Autodesk.Civil.DatabaseServices.TinSurface;
                        for (int i = 0; i < acSSet.Count; i++)//seleção de objetos.
                        {
                            //obter poliries selecioandas.
                            ObjectId EntId = acSSet.GetObjectIds()[i];

                            // Get the polyline
                            Polyline pol = acTrans.GetObject(EntId, OpenMode.ForRead) as Polyline;
                            // Item 0 of the buffer is the application name and item 1 is the first
                            // data value. That value must be a string with at least three numbers
                            // separated by ';', parsed with the current culture.
                            ResultBuffer rb = acTrans.GetObject(EntId, OpenMode.ForRead).GetXDataForApplication("AGKTERRA");
                            if (rb != null)
                            {
                                string[] val = rb.AsArray()[1].Value.ToString().Split(';');
                                double tesEq = Convert.ToDouble(val[0]);
                                double tbInf = Convert.ToDouble(val[1]);
                                double tbSup = Convert.ToDouble(val[2]);
                                if (pol != null)
                                {

                                    ObjectIdCollection ids = new ObjectIdCollection();
                                    ids.Add(EntId);
                                    // The current count is the index the new boundary will get,
                                    // because AddBoundaries appends it. RemoveAt with this index
                                    // therefore removes exactly the boundary added for this
                                    // polyline.
                                    int IndexPol = acDRSurf.BoundariesDefinition.Count;
                                    // The polyline is added as a data clip boundary, with 100.0 as
                                    // the mid-ordinate distance and true as the last argument. The
                                    // slope and elevations below are read while only this
                                    // polyline's clip has been added.
                                    acDRSurf.BoundariesDefinition.AddBoundaries(ids, 100.0, Autodesk.Civil.SurfaceBoundaryType.DataClip, true);//sempre adiciona na ultima posição
                                    // The mean grade is taken as a percentage, rounded to two
                                    // decimals with halves away from zero. For example, 0.12345
                                    // becomes 12.35.
                                    double decMed = Math.Round((acDRSurf.GetTerrainProperties().MeanGradeOrSlope) * 100, 2, MidpointRounding.AwayFromZero);
                                    double mxElev = acDRSurf.GetGeneralProperties().MaximumElevation, mnElev = acDRSurf.GetGeneralProperties().MinimumElevation;
                                    // Worked example: tesEq 1, decMed 10, tbInf 2 and tbSup 4 give
                                    // 10^0.58 ≈ 3.802 and an average of 3. The spacing is then
                                    // 0.4518 × 1 × 3.802 × 3 ≈ 5.153.
                                    double Eqv = Math.Abs(0.4518 * tesEq * Math.Pow(decMed, 0.58) * ((tbInf + tbSup) / 2));//capacidade de tração máxima que a corrente 1 traciona.

                                    // The contours are extracted only when the elevation range of
                                    // the surface is larger than one spacing.
                                    if (Eqv > 0 && (mxElev - mnElev) > Eqv)//apenas se o olume for maior que a capacidade de tração da corrente 1 então extrairá as curvas!
                                    {
                                        //extrai as curvas.
                                        double elev = mxElev - Eqv;
                                        // Contour levels start one spacing below the maximum and
                                        // step down while they stay above the minimum. With a
                                        // minimum of 100, a maximum of 120 and a spacing of 5.153,
                                        // the levels are 114.847, 109.694 and 104.541, and the
                                        // loop stops at 99.388.
                                        while (elev > mnElev)
                                        {
                                            acDRSurf.ExtractContoursAt(elev);
                                            elev -= Eqv;
                                        }
                                    }
                                    // The temporary clip is removed so that the next polyline is
                                    // clipped on its own, and the extracted contours are not
                                    // affected.
                                    acDRSurf.BoundariesDefinition.RemoveAt(IndexPol);//remove o ultimo
                                }
                            }
                        }
                        // The surface is rebuilt once, after every boundary has been added and
                        // removed, before the commit.
                        acDRSurf.Rebuild();
                        acTrans.Commit();
                    }
                    catch (Autodesk.AutoCAD.Runtime.Exception ex)
                    {
                        // Only AutoCAD runtime exceptions are caught here. The transaction is
                        // aborted, so no extracted contours are kept.
                        MessageBox.Show(ex.Message.ToString());
                        acTrans.Abort();
                    }
                }
            }
            // The cursor is set back to the default whether or not the selection went ahead.
            Cursor.Current = Cursors.Default;
        }
        /// <summary>
        /// Classifies each selected polyline or point by the numeric field named in CAMPO, using
        /// the class bounds in TXT_CLASSES and the color indexes in TXT_LCORES, both separated by
        /// ';'. Polylines produce a colored centerline and add its length to their class. Points
        /// are recolored and add one to their class count. The results go to LMETRA and DISTOT, and
        /// a LISP tabulation function is queued afterwards.
        /// </summary>
        [CommandMethod("k349531")]
        public static void MAPVEL()//pega os valores informados no campo (parametro) e plota nos intervalos correspondentes
        {
            try
            {
                Document doc = ACAD.DocumentManager.MdiActiveDocument;
                Editor ed = ACAD.DocumentManager.MdiActiveDocument.Editor;
                Database db = doc.Database;
                Autodesk.Gis.Map.ObjectData.Tables acTables = Autodesk.Gis.Map.HostMapApplicationServices.Application.ActiveProject.ODTables;
                PromptSelectionResult AcSSPrompt;
                AcSSPrompt = ed.GetSelection();
                string tipo = "POLYLINE";
                if (AcSSPrompt.Status == PromptStatus.OK)
                {
                    //inicia intervalos e cores.
                    PARALELISMO paralelismo = new PARALELISMO();
                    paralelismo.Show();
                    try
                    {
                    // TXT_CLASSES and TXT_LCORES are split by position, so entry u of each
                    // describes the same class. TXT_LCORES needs at least as many entries as there
                    // are bounds used in the class search below.
                    string[] intervalos = doc.GetLispSymbol("TXT_CLASSES").ToString().Split(';');
                    string[] cores = doc.GetLispSymbol("TXT_LCORES").ToString().Split(';');
                    List<double> comprimento = new List<double>();
                    double comprimentoTotal = 0;
                    // One accumulator is kept for every bound string, so the list has as many
                    // slots as TXT_CLASSES has entries.
                    for (int i = 0; i < intervalos.Length; i++)
                    {
                        comprimento.Add(0);
                    }

                    // Unlike VALUN, the field name is used exactly as given, with no upper-casing.
                    string campo = doc.GetLispSymbol("CAMPO").ToString();//obtem o nome do campo onde se encontram os valores
                    using (Transaction trans = db.TransactionManager.StartTransaction())//seleção de objetos.
                    {
                        try
                        {

                            SelectionSet SS = AcSSPrompt.Value;
                            paralelismo.andamento.Maximum = SS.Count;
                            paralelismo.andamento.Minimum = 0;
                            paralelismo.andamento.Value = 0;
                            paralelismo.txtAndamento.Text = "MAPEANDO...";
                            paralelismo.txtAndamento.Refresh();
                            for (int i = 0; i < SS.Count; i++)
                            {
                                // The progress bar is moved only every 100 objects, so it never
                                // reaches its maximum.
                                if (i % 100 == 0)
                                {
                                    paralelismo.andamento.Value = i;
                                }
                                ObjectId IdPoligno = SS[i].ObjectId;
                                // Each object is opened for write, because points are recolored in
                                // place.
                                DBObject Poly = trans.GetObject(IdPoligno, OpenMode.ForWrite);

                                // The exact type-name match accepts only lightweight Polyline
                                // objects. Every other object goes to the point branch, and that
                                // sets tipo to POINT even if the object is not a DBPoint.
                                if (Poly.GetType().ToString() == "Autodesk.AutoCAD.DatabaseServices.Polyline")
                                {
                                    Polyline poly = Poly as Polyline;
                                    if (poly != null)
                                    {
                                        using (Records recs = acTables.GetObjectRecords(0, IdPoligno, Constants.OpenMode.OpenForRead, false))//lê o registro de objeto.
                                        {
                                            try
                                            {
                                                if (recs.Count > 0)
                                                {
                                                    Record rec = recs[0];
                                                    Autodesk.Gis.Map.ObjectData.Table table = acTables[rec.TableName];
                                                    double val = 0;
                                                    FieldDefinitions fieldDefinitions = table.FieldDefinitions;
                                                    FieldDefinition fieldDefinition = fieldDefinitions[fieldDefinitions.GetColumnIndex(campo)];
                                                    // The field is always read as a double whatever its
                                                    // declared type. A failure here falls to the inner
                                                    // catch, and the object is skipped.
                                                    val = rec[fieldDefinitions.GetColumnIndex(campo)].DoubleValue;
                                                    ObjectId idMS = SymbolUtilityServices.GetBlockModelSpaceId(db);
                                                    DBObject dbObj1 = trans.GetObject(idMS, OpenMode.ForWrite);
                                                    short cr = -1;
                                                    int p = 0;
                                                    // The last class whose lower bound is at most val
                                                    // wins, provided the bounds are in ascending order,
                                                    // and the last bound is never tested. With bounds
                                                    // 0;10;20;30 and colors 1;2;3;4, val 15 gives class
                                                    // 1 with color 2, and val 35 gives class 2 with
                                                    // color 3. A value below the first bound leaves cr
                                                    // at -1, so the object is not counted.
                                                    for (int u = 0; u < intervalos.Length - 1; u++)
                                                    {
                                                        if (val >= Convert.ToDouble(intervalos[u]))
                                                        {
                                                            cr = Convert.ToInt16(cores[u]);
                                                            p = u;
                                                        }
                                                    }
                                                    // Nothing is drawn or counted for objects that fall
                                                    // in no class.
                                                    if (cr != -1)
                                                    {
                                                        int count = poly.NumberOfVertices;
                                                        List<Point2d> li = new List<Point2d>();
                                                        for (int us = 0; us < count; us++)
                                                        {
                                                            li.Add(poly.GetPoint2dAt(us));
                                                        }
                                                        //garante que os pontos estejam na ordem certa
                                                        if (li.Count > 5)
                                                        {
                                                            // Only the value returned by Form1.AnguloInterno for
                                                            // the first three vertices is tested here, and the
                                                            // list is reversed when it is under 135.
                                                            if (Form1.AnguloInterno(li[0], li[1], li[2]) < 135)
                                                            {
                                                                li.Reverse();
                                                            }
                                                        }
                                                        else
                                                        {
                                                            // With five vertices or fewer, the lengths of the
                                                            // first two edges decide the direction instead.
                                                            // Fewer than three vertices make an index fail here,
                                                            // and the object is skipped.
                                                            double distinicio = Math.Sqrt(Math.Pow((li[1].X - li[0].X), 2) + Math.Pow((li[1].Y - li[0].Y), 2));
                                                            double distfim = Math.Sqrt(Math.Pow((li[2].X - li[1].X), 2) + Math.Pow((li[2].Y - li[1].Y), 2));
                                                            if (distinicio > distfim)
                                                            {
                                                                li.Reverse();
                                                            }
                                                        }
                                                        // The vertices are paired from both ends, so li[x]
                                                        // is matched with li[2·halfcount−1−x]. Reversing the
                                                        // list changes only the direction of the centerline,
                                                        // and with an odd vertex count it also changes which
                                                        // single vertex is left out.
                                                        int halfcount = Convert.ToInt32(Math.Truncate(((double)count) / 2));
                                                        List<Point2d> list1 = new List<Point2d>();
                                                        List<Point2d> list2 = new List<Point2d>();

                                                        for (int x = 0; x < halfcount; x++)
                                                        {
                                                            Point2d t1 = li[x];
                                                            list1.Add(t1);
                                                        }
                                                        // With an odd count, the last vertex, li[count−1],
                                                        // falls outside both halves and is ignored.
                                                        for (int x = halfcount; x < halfcount * 2; x++)
                                                        {
                                                            Point2d t2 = li[x];
                                                            list2.Add(t2);
                                                        }
                                                        // The second half is reversed so that index x pairs
                                                        // the x-th vertex from the start with the x-th
                                                        // vertex from the end of the paired range. Example:
                                                        // the strip (0,0),(10,0),(20,0),(20,2),(10,2),(0,2)
                                                        // gives the midpoints (0,1), (10,1) and (20,1).
                                                        list2.Reverse();

                                                        List<Point2d> pList = new List<Point2d>();
                                                        for (int x = 0; x < halfcount; x++)//sempre vai ser delimitado pelo list1 que contem "halfcount" conjuntos de pontos.
                                                        {
                                                            // Extract the X and Y ordinates from the point
                                                            double cenX = (list1[x].X + list2[x].X) / 2;
                                                            double cenY = (list1[x].Y + list2[x].Y) / 2;
                                                            pList.Add(new Point2d(cenX, cenY));
                                                        }
                                                        // A centerline needs at least two midpoints, which
                                                        // means at least four vertices.
                                                        if (pList.Count > 1)
                                                        {
                                                            // Create the polyline and add intial segment
                                                            Autodesk.AutoCAD.Geometry.Point2dCollection point2DCollection = new Autodesk.AutoCAD.Geometry.Point2dCollection();
                                                            double compriF = 0;
                                                            point2DCollection.Add(pList[0]);
                                                            for (int u = 1; u < pList.Count; u++)
                                                            {
                                                                point2DCollection.Add(pList[u]);
                                                                // The length is the sum of the straight distances
                                                                // between consecutive midpoints. It is 20 in the
                                                                // strip example above.
                                                                compriF += Math.Sqrt(Math.Pow((pList[u].X - pList[u - 1].X), 2) + Math.Pow((pList[u].Y - pList[u - 1].Y), 2));

                                                            }
                                                            // The length goes to the slot of the class found
                                                            // above, so the slot of the last bound is never
                                                            // increased.
                                                            comprimento[p] += compriF;
                                                            comprimentoTotal += compriF;

                                                            // The centerline is passed with the class color as
                                                            // an ACI index, and the original polygon is left as
                                                            // it is.
                                                            CriaPolilinhaEsp(point2DCollection, Autodesk.AutoCAD.Colors.Color.FromColorIndex(Autodesk.AutoCAD.Colors.ColorMethod.ByAci, cr), 1);
                                                        }

                                                    }
                                                }
                                            }
                                            catch { }
                                        }
                                    }
                                }
                                else//caso seja ponto.
                                {
                                    DBPoint poly = Poly as DBPoint;
                                    // The return symbols are written the same way for points, but
                                    // each entry is a count, not a length.
                                    tipo = "POINT";
                                    if (poly != null)
                                    {
                                        using (Records recs = acTables.GetObjectRecords(0, IdPoligno, Constants.OpenMode.OpenForRead, false))//lê o registro de objeto.
                                        {
                                            try
                                            {
                                                if (recs.Count > 0)
                                                {
                                                    Record rec = recs[0];
                                                    Autodesk.Gis.Map.ObjectData.Table table = acTables[rec.TableName];
                                                    double val = 0;
                                                    FieldDefinitions fieldDefinitions = table.FieldDefinitions;
                                                    FieldDefinition fieldDefinition = fieldDefinitions[fieldDefinitions.GetColumnIndex(campo)];
                                                    val = rec[fieldDefinitions.GetColumnIndex(campo)].DoubleValue;
                                                    ObjectId idMS = SymbolUtilityServices.GetBlockModelSpaceId(db);
                                                    DBObject dbObj1 = trans.GetObject(idMS, OpenMode.ForWrite);
                                                    short cr = -1;
                                                    int p = 0;
                                                    for (int u = 0; u < intervalos.Length - 1; u++)
                                                    {
                                                        if (val >= Convert.ToDouble(intervalos[u]))
                                                        {
                                                            cr = Convert.ToInt16(cores[u]);
                                                            p = u;
                                                        }
                                                    }
                                                    if (cr != -1)
                                                    {
                                                        // The point itself is recolored, which is why
                                                        // objects were opened for write.
                                                        poly.Color = Autodesk.AutoCAD.Colors.Color.FromColorIndex(Autodesk.AutoCAD.Colors.ColorMethod.ByAci, cr);
                                                        // Points add one per object, so if polylines and
                                                        // points are selected together, lengths and counts
                                                        // are summed in the same slots.
                                                        comprimento[p] += 1;
                                                        comprimentoTotal += 1;
                                                    }
                                                }
                                            }
                                            catch { }
                                        }
                                    }
                                }
                            }
                            // One commit covers all the recoloring. An exception that reaches the
                            // outer catch aborts the transaction and undoes the colors, and no
                            // totals are returned.
                            trans.Commit();
                        }
                        catch { trans.Abort(); throw; }
                    }
                    // Splitting a string always yields at least one entry, so this branch runs
                    // every time the symbols were read.
                    if (comprimento.Count > 0)//retorna uma lista para o lisp com os comprimentos de cada intervalo
                    {
                        TypedValue[] list_types = new TypedValue[comprimento.Count + 2];
                        list_types.SetValue(new TypedValue((int)LispDataType.ListBegin), 0);
                        for (int i = 0; i < comprimento.Count; i++)
                        {
                            list_types.SetValue(new TypedValue((int)LispDataType.Double, comprimento[i]), i + 1);
                        }
                        list_types.SetValue(new TypedValue((int)LispDataType.ListEnd), comprimento.Count + 1);
                        // LMETRA receives one double per bound in TXT_CLASSES, and DISTOT receives
                        // the sum over all classes.
                        doc.SetLispSymbol("LMETRA", list_types);
                        doc.SetLispSymbol("DISTOT", comprimentoTotal);
                    }
                    }
                    finally
                    {
                        paralelismo.Close();
                    }
                    //envia para o lisp
                    if (tipo == "POLYLINE")
                    {
                        // The call is queued and runs after this command ends, and the trailing
                        // space submits it at the command line. A single non-Polyline object in
                        // the selection is enough to switch to the points version.
                        ACAD.DocumentManager.MdiActiveDocument.SendStringToExecute("(tab_mapvel CLASSES LCORES) ", false, true, false);
                    }
                    else
                    {
                        ACAD.DocumentManager.MdiActiveDocument.SendStringToExecute("(tab_mapvel_points CLASSES LCORES) ", false, true, false);
                    }
                }
            }
            catch { }
        }
    }
}
