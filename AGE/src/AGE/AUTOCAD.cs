using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using NetTopologySuite.Geometries;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Teltano.Licensing;
using AcadApp = Autodesk.AutoCAD.ApplicationServices.Core.Application;

#pragma warning disable CS0618
#pragma warning disable CA1416

#region SYNOREL

namespace AGE
{



    public partial class AUTOCAD
    {

        #region Teltano.LicenseSystem


        [CommandMethod("LIC")]
        public void Lic()
        {
            // Initializes the licence provider from the fixed DLL folder, then shows the resulting
            // authorization flag.
            LicenseProvider.Initialize(secret, @"c:\Teltano\AgroCAD\DLLs");
            MessageBox.Show(LicenseProvider.autorized.ToString());
        }

        [CommandMethod("kll63n53")]
        public void Check_Login()
        {

            Document doc = AcadApp.DocumentManager.MdiActiveDocument;
            Editor ed = doc.Editor;
            Database db = doc.Database;

            // The symbol is reset before the check, so a check that fails or throws leaves no
            // earlier message behind.
            doc.SetLispSymbol("_AGKLICINFO#", new TypedValue(5019));

            (bool authenticated, string message) = Teltano.LicenseSystem.CheckLogin2();

            if (message!=null) doc.SetLispSymbol("_AGKLICINFO#", message);
            else doc.SetLispSymbol("_AGKLICINFO#",new TypedValue(5019));


        }

        [CommandMethod("kl060u7")]
        public void Check_Logout()
        {

            Document doc = AcadApp.DocumentManager.MdiActiveDocument;
            Editor ed = doc.Editor;
            Database db = doc.Database;

            Teltano.LicenseSystem.Logout("Logout");
            // The symbol is reset only when the logout actually took effect.
            if (!Teltano.LicenseSystem.IsLogged()) doc.SetLispSymbol("_AGKLICINFO#", new TypedValue(5019));

        }

        #endregion


        #region FURROWS


        private bool furrowing_area(double SPC, bool WITHCROP, double QTDCROP, double SPCCROP, double MINVERTSPC, bool ROUND, double SPCCARR, bool CONFIRM)
        {

            bool res = true;

            // A zero carriage spacing is replaced by 0.1 so that AGE_FURROWS never receives a zero
            // spacing; negative values pass through unchanged.
            if (SPCCARR == 0) SPCCARR = 0.1;

            int COUNT = 1;

            AcadApp.SetSystemVariable("MODEMACRO", "");

            Document doc = AcadApp.DocumentManager.MdiActiveDocument;
            Editor ed = doc.Editor;
            Database db = doc.Database;

            try
            {

                // Reading the symbol throws when it is unset, and the catch then stores "AGKEZ" so
                // that the comparison below always has a value to read.
                doc.GetLispSymbol("AGK_PRODUCT_DESCRIPTION").ToString();

            }
            catch
            {

                doc.SetLispSymbol("AGK_PRODUCT_DESCRIPTION", "AGKEZ");

            }



            // Layer names and colours come from the LISP symbols only when the product is not
            // "AGKEZ"; otherwise the SYNOREL values already in place are used.
            if (doc.GetLispSymbol("AGK_PRODUCT_DESCRIPTION").ToString() != "AGKEZ")
            {


                SYNOREL.LAY_GUIDELINES = doc.GetLispSymbol("NOM_LAY_PLANTIO").ToString();
                SYNOREL.RGB_GUIDELINES = SYNOREL.AGE_STR2COLOR(doc.GetLispSymbol("COR_LAY_PLANTIO").ToString());

                SYNOREL.LAY_CROPLINES = doc.GetLispSymbol("NOM_LAY_COLHEITA").ToString();
                SYNOREL.RGB_CROPLINES = SYNOREL.AGE_STR2COLOR(doc.GetLispSymbol("COR_LAY_COLHEITA").ToString());

            }


            // An unset symbol converts to 0. Any value below 1 is forced to 1 because pulaori is
            // the divisor in Math.DivRem further down.
            int pulaori = Convert.ToInt32(doc.GetLispSymbol("PULAORI"));

            if (!(pulaori > 0)) pulaori = 1;


            // All three layers must exist before they are frozen, thawed or drawn on.
            Cria_Layer(SYNOREL.LAY_COVERED, SYNOREL.RGB_COVERED);
            Cria_Layer(SYNOREL.LAY_GUIDELINES, SYNOREL.RGB_GUIDELINES);
            Cria_Layer(SYNOREL.LAY_CROPLINES, SYNOREL.RGB_CROPLINES);


            try
            {
            while (true)
            {

                ed.Regen();

                ed.WriteMessage(AGK_Translation_Loader.I18n.TXT("@FURROWS_string1"));

                TypedValue[] AllEntities = new TypedValue[1];
                // Only LWPOLYLINE boundaries can be picked, which keeps the Polyline casts below
                // and in Destacar_Objetos from yielding null.
                AllEntities.SetValue(new TypedValue((int)DxfCode.Start, "LWPOLYLINE"), 0);
                SelectionFilter selEntities = new SelectionFilter(AllEntities);

                PromptSelectionResult prAREAS = ed.GetSelection(selEntities);

                if (prAREAS.Status == PromptStatus.OK)
                {

                    SelectionSet ssAREAS = prAREAS.Value;


                    // Each pass re-reads the covered areas, so lines drawn on LAY_COVERED in an
                    // earlier pass count as already planted in the next one.
                    while (true)
                    {

                        // The covered layer is thawed only around SelectAll and then frozen again,
                        // so its polylines are collected while the layer stays hidden during
                        // picking.
                        Congelar_Layer(SYNOREL.LAY_COVERED, false);

                        TypedValue[] ALLAREAS_TYPES = new TypedValue[2];
                        ALLAREAS_TYPES.SetValue(new TypedValue((int)DxfCode.Start, "LWPOLYLINE"), 0);
                        ALLAREAS_TYPES.SetValue(new TypedValue((int)DxfCode.LayerName, SYNOREL.LAY_COVERED), 1);
                        SelectionFilter ALLAREAS_FILTER = new SelectionFilter(ALLAREAS_TYPES);
                        PromptSelectionResult ALLAREAS_PR = ed.SelectAll(ALLAREAS_FILTER);

                        Congelar_Layer(SYNOREL.LAY_COVERED, true);

                        List<List<Coordinate>> ALLAREAS_PLANTED = new List<List<Coordinate>>();


                        if (ALLAREAS_PR.Status == PromptStatus.OK)
                        {
                            SelectionSet ssALLAREAS = ALLAREAS_PR.Value;

                            Transaction tran = db.TransactionManager.StartTransaction();

                            using (tran)
                            {
                                try
                                {



                                    Cursor.Current = Cursors.Default;

                                    for (int i = 0; i < ssALLAREAS.Count; i++)
                                    {
                                        ObjectId entId = ssALLAREAS.GetObjectIds()[i];
                                        DBObject dbo = tran.GetObject(entId, OpenMode.ForRead);
                                        Polyline poly = dbo as Polyline;

                                        if (poly != null)
                                        {
                                            List<Coordinate> PLANTED = new List<Coordinate>();

                                            // The first vertex is appended again so each planted
                                            // ring is closed, whether or not the polyline is
                                            // flagged Closed. A 4-vertex rectangle gives 5
                                            // coordinates.
                                            for (int c = 0; c < poly.NumberOfVertices; c++) PLANTED.Add(new Coordinate(poly.GetPoint2dAt(c).X, poly.GetPoint2dAt(c).Y)); PLANTED.Add(new Coordinate(poly.GetPoint2dAt(0).X, poly.GetPoint2dAt(0).Y));

                                            ALLAREAS_PLANTED.Add(PLANTED);
                                        }

                                    }

                                    tran.Commit();

                                }
                                catch
                                {
                                    // A failure while reading leaves ALLAREAS_PLANTED with the
                                    // rings read so far, and the pass continues with them.
                                    tran.Abort();
                                }
                            }


                        }

                        // Crop lines and covered areas are hidden while the reference curve is
                        // picked, so they cannot be selected as the reference.
                        Congelar_Layer(SYNOREL.LAY_CROPLINES, true);
                        Congelar_Layer(SYNOREL.LAY_COVERED, true);

                        // Each Congelar_Layer call ends in a Regen, so the boundaries are
                        // highlighted again after the layer changes.
                        Destacar_Objetos(ssAREAS, db);

                        ed.WriteMessage(AGK_Translation_Loader.I18n.TXT("@FURROWS_string2"));

                        PromptSelectionOptions pso = new PromptSelectionOptions();
                        // Only one reference curve is taken; only the first selected id is read
                        // further down.
                        pso.SingleOnly = true;

                        TypedValue[] acTypValFLT = new TypedValue[4];
                        // The "<or" and "or>" operators let the filter accept either an LWPOLYLINE
                        // or a SPLINE.
                        acTypValFLT.SetValue(new TypedValue((int)DxfCode.Operator, "<or"), 0);
                        acTypValFLT.SetValue(new TypedValue((int)DxfCode.Start, "LWPOLYLINE"), 1);
                        acTypValFLT.SetValue(new TypedValue((int)DxfCode.Start, "SPLINE"), 2);
                        acTypValFLT.SetValue(new TypedValue((int)DxfCode.Operator, "or>"), 3);
                        SelectionFilter acSelFlt = new SelectionFilter(acTypValFLT);

                        PromptSelectionResult pr = ed.GetSelection(pso, acSelFlt);

                        Congelar_Layer(SYNOREL.LAY_CROPLINES, false);
                        Destacar_Objetos(ssAREAS, db);

                        if (pr.Status == PromptStatus.OK)
                        {
                            SelectionSet ss = pr.Value;



                            List<List<Coordinate>> ALLAREAS = new List<List<Coordinate>>();

                            List<Coordinate> li = new List<Coordinate>();
                            List<Coordinate> ACT = new List<Coordinate>();

                            Polyline FIRSTCENTRALLINE = null;

                            Transaction mytran = db.TransactionManager.StartTransaction();

                            using (mytran)
                            {
                                try
                                {



                                    Cursor.Current = Cursors.Default;

                                    for (int i = 0; i < ssAREAS.Count; i++)
                                    {
                                        ObjectId entId = ssAREAS.GetObjectIds()[i];
                                        DBObject dbo = mytran.GetObject(entId, OpenMode.ForWrite);
                                        Polyline poly = dbo as Polyline;

                                        if (poly != null)
                                        {

                                            List<Coordinate> AREA = new List<Coordinate>();

                                            // Same closing rule as for the planted rings: the
                                            // first vertex is repeated at the end.
                                            for (int c = 0; c < poly.NumberOfVertices; c++) AREA.Add(new Coordinate(poly.GetPoint2dAt(c).X, poly.GetPoint2dAt(c).Y));AREA.Add(new Coordinate(poly.GetPoint2dAt(0).X, poly.GetPoint2dAt(0).Y));

                                            ALLAREAS.Add(AREA);

                                        }



                                    }



                                    ObjectId FRST = ss.GetObjectIds()[0];
                                    DBObject FIRST = mytran.GetObject(FRST, OpenMode.ForRead);


                                    // The type name is compared exactly, so only a Spline goes
                                    // through conversion; anything else is cast to Polyline.
                                    if (FIRST.GetType().ToString() == "Autodesk.AutoCAD.DatabaseServices.Spline")
                                    {

                                        Spline sp = FIRST as Spline;

                                        // The spline is approximated by a polyline so its vertices
                                        // can be read in the same way as an LWPOLYLINE.
                                        Curve cu = sp.ToPolylineWithPrecision(50, false, true);

                                        FIRSTCENTRALLINE = cu as Polyline;

                                    }
                                    else
                                    {


                                        FIRSTCENTRALLINE = FIRST as Polyline;



                                    }




                                    mytran.Commit();

                                }
                                catch (Autodesk.AutoCAD.Runtime.Exception ex)
                                {
                                    // After an AutoCAD error FIRSTCENTRALLINE can still be null,
                                    // and in that case the null check below ends the command.
                                    System.Windows.Forms.MessageBox.Show(ex.Message);
                                    mytran.Abort();
                                }


                                if (FIRSTCENTRALLINE != null)
                                {

                                    Coordinate FIRSTCOORD = new Coordinate(0, 0);
                                    // Holds the id of the current coverage preview polyline. Every
                                    // path that replaces or abandons the preview erases it first,
                                    // so at most one preview exists.
                                    ObjectId AREACOVER = ObjectId.Null;

                                    List<List<Coordinate>> COVEREDLINES = new List<List<Coordinate>>();
                                    List<List<Coordinate>> FURROWS = new List<List<Coordinate>>();
                                    List<List<Coordinate>> ALLPLANTLINES = new List<List<Coordinate>>();

                                    List<bool> PARTIALLINE = new List<bool>();

                                    List<bool> ROUNDOPTION = new List<bool>();

                                    while (true)
                                    {

                                        // Reset on each pass; an empty Enter at the point prompt
                                        // leaves picking and goes on to computing with the current
                                        // ACT.
                                        bool isfirsttest = true;
                                        Congelar_Layer(SYNOREL.LAY_COVERED, false);

                                        while (true)
                                        {
                                            bool COVERED = false;

                                            li = new List<Coordinate>();

                                            // The reference vertices are rebuilt for every pick. A
                                            // closed reference gets its first vertex repeated so
                                            // the ring is closed.
                                            for (int i = 0; i < FIRSTCENTRALLINE.NumberOfVertices; i++) li.Add(new Coordinate(FIRSTCENTRALLINE.GetPoint2dAt(i).X, FIRSTCENTRALLINE.GetPoint2dAt(i).Y));

                                            if (FIRSTCENTRALLINE.Closed) li.Add(li[0]);

                                            PromptPointOptions ppo = new PromptPointOptions("");
                                            ppo.Message = AGK_Translation_Loader.I18n.TXT("@FURROWS_string3");

                                            ppo.AllowNone = true;

                                            PromptPointResult ppr = doc.Editor.GetPoint(ppo);

                                            // Cancel removes the preview and ends the whole
                                            // command with false; nothing further is drawn.
                                            if (ppr.Status == PromptStatus.Cancel)
                                            {
                                                Congelar_Layer(SYNOREL.LAY_COVERED, false);

                                                if (AREACOVER != ObjectId.Null)
                                                {

                                                    Transaction LINE_TRAN = db.TransactionManager.StartTransaction();
                                                    using (LINE_TRAN)
                                                    {
                                                        try
                                                        {
                                                            DBObject db_obj = LINE_TRAN.GetObject(AREACOVER, OpenMode.ForWrite);
                                                            Polyline Line = db_obj as Polyline;

                                                            Line.Erase();

                                                            LINE_TRAN.Commit();
                                                        }
                                                        catch
                                                        {
                                                            LINE_TRAN.Abort();
                                                        }

                                                    }
                                                }

                                                ed.Regen();

                                                res = false;

                                                return res;



                                            }
                                            else if (ppr.Status == PromptStatus.None & isfirsttest)
                                            {
                                                Congelar_Layer(SYNOREL.LAY_COVERED, false);
                                                ed.Regen();
                                                isfirsttest = false;

                                                break;
                                            }
                                            else
                                            {

                                                //CLIQUE NO LOCAL PARA COMEÇAR A COBERTURA

                                                Point3d STARTP = ppr.Value;

                                                // A pick whose X and Y both format as 0.00 ends
                                                // picking without producing any coverage.
                                                if (STARTP.X.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) + "|" + STARTP.Y.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) == "0.00|0.00")
                                                {
                                                    break;

                                                }
                                                else
                                                {

                                                    // The previous preview is erased before a new one is
                                                    // built for the new start point.
                                                    if (AREACOVER != ObjectId.Null)
                                                    {

                                                        Transaction LINE_TRAN = db.TransactionManager.StartTransaction();
                                                        using (LINE_TRAN)
                                                        {
                                                            try
                                                            {
                                                                DBObject db_obj = LINE_TRAN.GetObject(AREACOVER, OpenMode.ForWrite);
                                                                Polyline Line = db_obj as Polyline;

                                                                Line.Erase();

                                                                LINE_TRAN.Commit();
                                                            }
                                                            catch
                                                            {
                                                                LINE_TRAN.Abort();
                                                            }
                                                        }
                                                    }

                                                    ACT = SYNOREL.AGE_COVER(li, new Coordinate(STARTP.X, STARTP.Y), SPC);

                                                    // An empty result means the pick produced no
                                                    // coverage, so the prompt is repeated.
                                                    if (ACT.Count > 0)
                                                    {

                                                        // The closest point may fall on the extension of the
                                                        // reference, because extend is true.
                                                        double FSTDIST = STARTP.DistanceTo(FIRSTCENTRALLINE.GetClosestPointTo(STARTP, true));


                                                        // Number of whole spacings between the pick and the
                                                        // reference. With SPC 3 and a distance of 10.5, LIN
                                                        // is 3 and the status bar shows "CURVES: 3 (10.50
                                                        // meters)".
                                                        int LIN = Convert.ToInt32(Math.Truncate(FSTDIST / SPC));

                                                        AcadApp.SetSystemVariable("MODEMACRO", "CURVES: " + LIN.ToString("0") + " (" + FSTDIST.ToString("0.00") + " meters)");


                                                        AREACOVER = CriaPlineLayer(ACT, SYNOREL.LAY_COVERED, 0, false, 0);
                                                        FIRSTCOORD = new Coordinate(STARTP.X, STARTP.Y);

                                                        // With CONFIRM set, one accepted pick ends picking.
                                                        // Without it, the user keeps re-picking until Enter
                                                        // or a pick at 0,0.
                                                        if (CONFIRM)
                                                        {

                                                            ed.UpdateScreen();

                                                            string QTDLIN_STRING = SYNOREL.AGE_PROMPT("N", AGK_Translation_Loader.I18n.TXT("@FURROWS_string5"), AGK_Translation_Loader.I18n.TXT("@FURROWS_string6"), 0, 1, 100000, LIN, false);

                                                            // An empty answer keeps the pick as it is. Otherwise
                                                            // the start point is moved to the entered number of
                                                            // spacings.
                                                            if (QTDLIN_STRING != "")
                                                            {

                                                                LIN = Convert.ToInt32(QTDLIN_STRING);

                                                                if (AREACOVER != ObjectId.Null)
                                                                {

                                                                    Transaction LINE_TRAN = db.TransactionManager.StartTransaction();
                                                                    using (LINE_TRAN)
                                                                    {
                                                                        try
                                                                        {
                                                                            DBObject db_obj = LINE_TRAN.GetObject(AREACOVER, OpenMode.ForWrite);
                                                                            Polyline Line = db_obj as Polyline;

                                                                            Line.Erase();

                                                                            LINE_TRAN.Commit();
                                                                        }
                                                                        catch
                                                                        {
                                                                            LINE_TRAN.Abort();
                                                                        }
                                                                    }
                                                                }


                                                                // The start point is placed at exactly LIN * SPC
                                                                // from the reference, along the direction from the
                                                                // closest point to the original pick. For example,
                                                                // LIN 4 and SPC 3 give 12.
                                                                FSTDIST = LIN * SPC;

                                                                Coordinate A = new Coordinate(FIRSTCENTRALLINE.GetClosestPointTo(STARTP, true).X, FIRSTCENTRALLINE.GetClosestPointTo(STARTP, true).Y);
                                                                Coordinate B = new Coordinate(STARTP.X, STARTP.Y);

                                                                double ANG = SYNOREL.angpts(A, B);

                                                                B = SYNOREL.PolarPoint(A, ANG, FSTDIST);

                                                                STARTP = new Point3d(B.X, B.Y, 0);

                                                                ACT = SYNOREL.AGE_COVER(li, new Coordinate(STARTP.X, STARTP.Y), SPC);


                                                                AREACOVER = CriaPlineLayer(ACT, SYNOREL.LAY_COVERED, 0, false, 0);
                                                                FIRSTCOORD = new Coordinate(STARTP.X, STARTP.Y);



                                                            }

                                                            break;


                                                        }



                                                    }

                                                }




                                            }



                                        }

                                        // With no coverage from picking, there is nothing to
                                        // compute and the pass ends.
                                        if (ACT.Count > 0)

                                        {

                                            // Only when both the covered lines and the furrows are
                                            // non-empty is the preview erased and the loop left.
                                            // Otherwise the user is asked again, and the preview
                                            // stays until the next pick.
                                            COVEREDLINES = SYNOREL.AGE_COVERED(ALLAREAS, ACT, ALLAREAS_PLANTED);

                                            (FURROWS, ALLPLANTLINES, PARTIALLINE, COUNT, ROUNDOPTION) = SYNOREL.AGE_FURROWS(ALLAREAS, ALLAREAS_PLANTED, li, FIRSTCOORD, SPC, WITHCROP, QTDCROP, SPCCROP, pulaori, ROUND, SPCCARR);


                                            if (COVEREDLINES.Count > 0 && FURROWS.Count > 0)
                                            {

                                                if (AREACOVER != ObjectId.Null)
                                                {

                                                    Transaction LINE_TRAN = db.TransactionManager.StartTransaction();
                                                    using (LINE_TRAN)
                                                    {
                                                        try
                                                        {
                                                            DBObject db_obj = LINE_TRAN.GetObject(AREACOVER, OpenMode.ForWrite);
                                                            Polyline Line = db_obj as Polyline;
                                                            Line.Erase();
                                                            LINE_TRAN.Commit();

                                                        }
                                                        catch (Autodesk.AutoCAD.Runtime.Exception ex)
                                                        {
                                                            System.Windows.Forms.MessageBox.Show(ex.Message);
                                                            LINE_TRAN.Abort();
                                                        }

                                                    }
                                                }

                                                break;





                                            }

                                        }
                                        else
                                        {
                                            break;
                                        }

                                    }


                                    if (COVEREDLINES.Count > 0 && FURROWS.Count > 0)
                                    {
                                        // ctline starts at -1, so ctline + 1 is the index of the
                                        // current furrow. PARTIALLINE and ROUNDOPTION must be at
                                        // least as long as FURROWS.
                                        int ctline = -1;
                                        int ctlinelwt = 0;

                                        foreach (var ln in FURROWS)
                                        {


                                            List<Coordinate> verifcleanminspac = ln;
                                            // A MINVERTSPC of 0 or less keeps the computed
                                            // vertices unchanged.
                                            if (MINVERTSPC > 0) verifcleanminspac = SYNOREL.AGE_CONTROL_SPACES(verifcleanminspac, MINVERTSPC, MINVERTSPC);
                                            Math.DivRem(ctline, pulaori, out ctlinelwt);
                                            if (!PARTIALLINE[ctline + 1])
                                            {

                                                CriaPlineLayerLWT(verifcleanminspac, SYNOREL.LAY_GUIDELINES, 0, false, false, ROUNDOPTION[ctline + 1], 0);

                                            }
                                            else
                                            {


                                                CriaPlineLayerLWT(verifcleanminspac, SYNOREL.LAY_GUIDELINES, 0, false, true, ROUNDOPTION[ctline + 1], 0);

                                            }
                                            ctline += 1;
                                        }

                                        foreach (var ln in COVEREDLINES)
                                        {

                                            List<Coordinate> verifcleanminspac = ln;
                                            if (MINVERTSPC > 0) verifcleanminspac = SYNOREL.AGE_CONTROL_SPACES(verifcleanminspac, MINVERTSPC, MINVERTSPC);
                                            // These go on LAY_COVERED, the layer the selection at
                                            // the top of the pass reads back as already planted
                                            // areas.
                                            CriaPlineLayer(verifcleanminspac, SYNOREL.LAY_COVERED, 1, true, 0);
                                        }




                                    }


                                    if (ALLPLANTLINES.Count > 0)
                                    {


                                        foreach (var ln in ALLPLANTLINES)
                                        {

                                            List<Coordinate> verifcleanminspac = ln;
                                            if (MINVERTSPC > 0) verifcleanminspac = SYNOREL.AGE_CONTROL_SPACES(verifcleanminspac, MINVERTSPC, MINVERTSPC);
                                            CriaPlineLayer(verifcleanminspac, SYNOREL.LAY_CROPLINES, 0, false, 0);
                                        }



                                    }






                                }
                                else
                                {

                                    // Without a usable reference line the status bar is cleared
                                    // and the command ends with false.
                                    ed.Regen();
                                    AcadApp.SetSystemVariable("MODEMACRO", "");
                                    res = false;
                                    return res;

                                }




                            }







                        }
                        else
                        {
                            // Cancelling the reference pick leaves this loop, and the outer loop
                            // asks for field boundaries again.
                            break;

                        }
                    }





                }
                else
                {
                    ed.Regen();
                    AcadApp.SetSystemVariable("MODEMACRO", "");
                    res = false;
                    return res;
                }


            }
            }
            catch
            {
                // Any exception not handled above clears the status bar and ends the command with
                // false.
                ed.Regen();
                AcadApp.SetSystemVariable("MODEMACRO", "");
                res = false;
                return res;

            }


        }

        /// <summary>
        /// Stores the coordinate system code in the drawing's named objects dictionary under
        /// "SYNOREL". The description is kept only in COORDINATES and is not written to the
        /// drawing.
        /// </summary>
        public void Gravar_Sistema_Coordenadas(string EPSGCODE, string DESCRIPTION)
        {

            Document doc = AcadApp.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            // The static values are set before the write, so they hold the new code even if the
            // write below fails and is ignored.
            COORDINATES.AE_EPSG_CODE = EPSGCODE.Trim(' ').ToUpper();
            COORDINATES.AE_EPSG_DESCRIPTION = DESCRIPTION;


            try
            {
                using (var transaction = db.TransactionManager.StartTransaction())
                {
                    var namedObjectsDictionary = (DBDictionary)transaction.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForWrite);
                    var myObject = new Xrecord
                    {
                        Data = new ResultBuffer(new TypedValue(70, 1000), new TypedValue(1, COORDINATES.AE_EPSG_CODE))
                    };

                    // SetAt replaces any existing "SYNOREL" entry, so only the latest code is
                    // kept.
                    namedObjectsDictionary.SetAt("SYNOREL", myObject);
                    transaction.AddNewlyCreatedDBObject(myObject, true);
                    transaction.Commit();
                }
            }
            catch (Autodesk.AutoCAD.Runtime.Exception)
            {
            }


        }

        /// <summary>
        /// Creates the layer when it is missing, then sets its frozen state. Every call ends in a
        /// Regen, which costs time on large drawings.
        /// </summary>
        public static void Congelar_Layer(string sLayerName, bool bCongelar)
        {
            Document doc = AcadApp.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;

            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                // See if the Layer exists
                LayerTable lt = tr.GetObject(db.LayerTableId, OpenMode.ForRead) as LayerTable;
                LayerTableRecord ltr;
                if (!lt.Has(sLayerName))
                {
                    ltr = new LayerTableRecord();
                    ltr.Name = sLayerName;

                    // Add the new layer to the Layer table and tell the transaction about it

                    lt.UpgradeOpen();
                    lt.Add(ltr);

                    tr.AddNewlyCreatedDBObject(ltr, true);
                }
                else
                {

                    // Get the layer and modify it
                    ltr = tr.GetObject(lt[sLayerName], OpenMode.ForWrite) as LayerTableRecord;

                }

                ltr.IsFrozen = bCongelar;
                tr.Commit();
            }
            doc.Editor.Regen();
        }

        /// <summary>
        /// Every object in SS must be a Polyline. Otherwise the cast gives null, the catch aborts,
        /// and the remaining objects are left unhighlighted.
        /// </summary>
        public static void Destacar_Objetos(SelectionSet SS, Database db)
        {

            Transaction tr = db.TransactionManager.StartTransaction();


            using (tr)
            {
                try
                {
                    for (int i = 0; i < SS.Count; i++)
                    {
                        ObjectId entId = SS.GetObjectIds()[i];
                        DBObject dbo = tr.GetObject(entId, OpenMode.ForWrite);
                        Polyline poly = dbo as Polyline;
                        poly.Highlight();

                    }

                    tr.Commit();
                }
                catch
                {
                    tr.Abort();
                }
            }
        }

        #endregion

    }
}

#endregion
