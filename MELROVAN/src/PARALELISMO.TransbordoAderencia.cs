/*
 * Holds the plug-in's analysis commands on the partial PARALELISMO form, which also serves as a
 * modeless progress window through its andamento bar and txtAndamento label. Each command reads
 * its settings from a dialog or from AutoCAD LISP symbols and walks selected lightweight polylines
 * by distance inside one outer transaction. Helpers that draw results open their own transactions,
 * which nest inside the outer one and become permanent only when it commits. Several commands
 * write LISP symbols and then queue a LISP function with SendStringToExecute, which runs only
 * after the .NET command returns, so the symbols must be set before the call. The file also covers
 * KML/KMZ import, drain-pit circles placed along surface drops, and export of the first surface's
 * slope-arrow ranges to a text file.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Windows.Forms;

using Autodesk.Civil.DatabaseServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;

using Autodesk.AutoCAD.Runtime;
using Autodesk.Civil.ApplicationServices;
using AcCor = Autodesk.AutoCAD.Colors;
using AcGe = Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Geometry;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;

using Surface = Autodesk.Civil.DatabaseServices.Surface;
using TinSurface = Autodesk.Civil.DatabaseServices.TinSurface;
using Point3d = Autodesk.AutoCAD.Geometry.Point3d;
using MPoint = Autodesk.AutoCAD.Geometry.Point2d;
using MPts = Autodesk.AutoCAD.Geometry.Point2dCollection;

using AcCoor = Autodesk.AutoCAD.ApplicationServices;

namespace MELROVAN
{
    public partial class PARALELISMO : Form
    {
        /// <summary>
        /// Adds one polyline to model space from the 2D points, with straight segments (bulge 0),
        /// the given colour and a constant width, and returns its ObjectId. With fewer than two
        /// points, or on any exception while creating it, it returns the null ObjectId instead of
        /// throwing, so a caller cannot tell these two cases apart. When an outer transaction is
        /// open, the one started here is nested, and its commit becomes permanent only when the
        /// outer transaction commits.
        /// </summary>
        public static ObjectId CriaPolilinhaEsp(Point2dCollection Lpts, AcCor.Color COR, double ESP)
        {
            Autodesk.AutoCAD.DatabaseServices.Database db = AcCoor.Application.DocumentManager.MdiActiveDocument.Database;
            try
            {
                if (Lpts.Count > 1)
                {
                    using (Autodesk.AutoCAD.DatabaseServices.Transaction tr = db.TransactionManager.StartTransaction())
                    {
                        BlockTable bt;
                        bt = tr.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                        BlockTableRecord btr = tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;

                        using (Polyline acPoly = new Polyline())
                        {
                            // Start and end widths are given as 0 for each vertex; the
                            // ConstantWidth set below then applies one width to the whole
                            // polyline.
                            for (int i = 0; i < Lpts.Count; i++)
                                acPoly.AddVertexAt(i, Lpts[i], 0, 0, 0);
                            acPoly.Color = COR;
                            acPoly.ConstantWidth = ESP;
                            btr.AppendEntity(acPoly);
                            tr.AddNewlyCreatedDBObject(acPoly, true);
                            tr.Commit();
                            return acPoly.ObjectId;
                        }
                    }
                }
                else
                {
                    return new ObjectId();
                }
            }
            catch
            {
                return new ObjectId();
            }
        }

        /// <summary>
        /// Only opens the TRANSBORDO dialog modally; this command runs no analysis itself.
        /// </summary>
        [CommandMethod("k967")]
        public static void tela_raiogirotrsnsbordo()
        {
            AcCoor.Application.ShowModalDialog(new TRANSBORDO());
        }
        /// <summary>
        /// Slides a three-point window along each selected polyline in steps of INCREMENTO. P1 is
        /// at the current distance, P2 is SEG2 further on, and P3 is SEG1 beyond P2. Each P2 that
        /// passes the circum/RMIN test joins the current run, and any other outcome closes the run.
        /// A run of two or more points is drawn as a red polyline of width 3. Example: with SEG2 5,
        /// SEG1 10 and a 30-unit polyline, DIST_ACUM runs from 0 to 15, which tests 16 windows, and
        /// the last P2 lies at 20.
        /// </summary>
        public void ANALISE_TRANSBORDO(double SEG1, double SEG2, double RMIN)
        {
            double INCREMENTO = 1;
            AcCoor.Document doc = AcCoor.Application.DocumentManager.MdiActiveDocument;
            Autodesk.AutoCAD.EditorInput.Editor ed = doc.Editor;
            Autodesk.AutoCAD.DatabaseServices.Database db = doc.Database;
            Autodesk.AutoCAD.DatabaseServices.TypedValue[] acTypValAr = new Autodesk.AutoCAD.DatabaseServices.TypedValue[1];
            acTypValAr.SetValue(new Autodesk.AutoCAD.DatabaseServices.TypedValue((int)Autodesk.AutoCAD.DatabaseServices.DxfCode.Start, "LWPOLYLINE"), 0);
            Autodesk.AutoCAD.EditorInput.SelectionFilter acSelFtr = new Autodesk.AutoCAD.EditorInput.SelectionFilter(acTypValAr);
            // acSSPrompt is not a local variable, so this result stays in that member after the
            // method ends and is overwritten by the next command that assigns it.
            acSSPrompt = ed.GetSelection();
            if (acSSPrompt.Status == Autodesk.AutoCAD.EditorInput.PromptStatus.OK)
            {
                Autodesk.AutoCAD.EditorInput.SelectionSet SS = acSSPrompt.Value;
                Autodesk.AutoCAD.DatabaseServices.Transaction Tr = db.TransactionManager.StartTransaction();
                using (Tr)
                {
                    try
                    {
                        double COMPRIMENTO_TOT = 0;

                        // A fresh PARALELISMO instance is used only as a progress display; its bar
                        // runs from 0 to the selection count, advancing one step per selected
                        // object.
                        PARALELISMO frmPARALELISMO = new PARALELISMO();
                        frmPARALELISMO.Show();
                        frmPARALELISMO.txtAndamento.Text = "0";
                        frmPARALELISMO.andamento.Minimum = 0;
                        frmPARALELISMO.andamento.Maximum = SS.Count;

                        for (int x = 0; x < SS.Count; x++)
                        {
                            frmPARALELISMO.txtAndamento.Text = x.ToString() + " / " + SS.Count.ToString();
                            frmPARALELISMO.txtAndamento.Refresh();
                            frmPARALELISMO.andamento.Value = x;
                            frmPARALELISMO.andamento.Refresh();

                            ObjectId V_TRACADO = SS.GetObjectIds()[x];
                            Polyline POL_TRACADO = Tr.GetObject(V_TRACADO, OpenMode.ForRead) as Polyline;

                            MPts ALINHAMENTO_PISOTEIO = new MPts();

                            // Objects that are not polylines give null from the as cast and are
                            // skipped without drawing or counting anything.
                            if (POL_TRACADO != null)
                            {
                                double TRACADO_LENGTH = POL_TRACADO.Length;

                                double DIST_ACUM = 0;
                                double RAIO_ANT = 0, XC_ANT = 0, YC_ANT = 0;

                                // DIST_RAIO is the distance of P3, so the loop stops before P3
                                // would fall past the end of the curve, where GetPointAtDist would
                                // fail.
                                double DIST_RAIO = DIST_ACUM + SEG2 + SEG1;

                                MPts PRO_PISOTEIO = new MPts();

                                MPts ALINHAMENTO_PISOTEIO_PARCIAL = new MPts();
                                while (DIST_RAIO <= TRACADO_LENGTH)
                                {
                                    AcGe.Point3d P1 = POL_TRACADO.GetPointAtDist(DIST_ACUM);
                                    AcGe.Point3d P2 = POL_TRACADO.GetPointAtDist(DIST_ACUM + SEG2);
                                    AcGe.Point3d P3 = POL_TRACADO.GetPointAtDist(DIST_ACUM + SEG2 + SEG1);

                                    // circum receives the three window points and writes into the
                                    // three ref variables. Only when it returns true is the last
                                    // of those values compared with RMIN. A value below RMIN adds
                                    // P2 to the run; anything else flushes and restarts the run.
                                    if (circum(P1.X, P1.Y, P2.X, P2.Y, P3.X, P3.Y, ref RAIO_ANT, ref XC_ANT, ref YC_ANT))
                                        if (YC_ANT < RMIN)
                                            PRO_PISOTEIO.Add(new MPoint(P2.X, P2.Y));
                                        else
                                        {
                                            if (PRO_PISOTEIO.Count > 1)
                                            {
                                                CriaPolilinhaEsp(PRO_PISOTEIO, AcCor.Color.FromRgb(255, 0, 0), 3);
                                                // The total adds the point count of each drawn run,
                                                // not a measured length; for example, a run of 12
                                                // points adds 12.
                                                COMPRIMENTO_TOT += PRO_PISOTEIO.Count;
                                            }
                                            PRO_PISOTEIO = new MPts();
                                        }
                                    else
                                    {
                                        if (PRO_PISOTEIO.Count > 1)
                                        {
                                            CriaPolilinhaEsp(PRO_PISOTEIO, AcCor.Color.FromRgb(255, 0, 0), 3);
                                            COMPRIMENTO_TOT += PRO_PISOTEIO.Count;
                                        }
                                        PRO_PISOTEIO = new MPts();
                                    }

                                    // The window spans SEG1+SEG2 but advances only one unit, so
                                    // windows overlap and consecutive flagged P2 points lie one
                                    // unit apart along the path.
                                    DIST_ACUM += INCREMENTO;

                                    DIST_RAIO = DIST_ACUM + SEG2 + SEG1;
                                }

                                // A run still open when the window reaches the end is flushed
                                // here; without this step, a tight stretch at the end of the
                                // polyline would never be drawn.
                                if (PRO_PISOTEIO.Count > 1)
                                {
                                    CriaPolilinhaEsp(PRO_PISOTEIO, AcCor.Color.FromRgb(255, 0, 0), 3);
                                    COMPRIMENTO_TOT += PRO_PISOTEIO.Count;
                                }
                                PRO_PISOTEIO = new MPts();

                            }
                        }

                        frmPARALELISMO.txtAndamento.Text = SS.Count.ToString() + " / " + SS.Count.ToString();
                        frmPARALELISMO.txtAndamento.Refresh();
                        frmPARALELISMO.andamento.Value = SS.Count;
                        frmPARALELISMO.andamento.Refresh();

                        // A zero total covers both "nothing flagged" and "only single-point runs",
                        // because runs of one point are discarded without being counted.
                        if (COMPRIMENTO_TOT > 0)
                            System.Windows.Forms.MessageBox.Show("Comprimento Total do Pisoteio: " + COMPRIMENTO_TOT.ToString("0.00") + " metros.", "PISOTEIO DO TRANSBORDO");
                        else
                            System.Windows.Forms.MessageBox.Show("Não foi Detectado Nenhum Ponto com Risco de Pisoteio", "PISOTEIO DO TRANSBORDO");

                        frmPARALELISMO.Close();

                        // Committing here makes the red polylines from the nested transactions
                        // permanent; an AutoCAD exception aborts instead and discards them too.
                        Tr.Commit();

                    }
                    catch (Autodesk.AutoCAD.Runtime.Exception e)
                    {
                        System.Windows.Forms.MessageBox.Show(e.Message.ToString());
                        Tr.Abort();
                    }
                }
            }
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
        }

        /// <summary>
        /// Passes the chosen KML/KMZ paths to LISP: the paths are packed into a list stored in the
        /// symbol lkmls, and then (inserir_kmls) is queued. Cancelling the dialog returns without
        /// touching LISP.
        /// </summary>
        [CommandMethod("k130315")]
        public void leKMLs()
        {
            using (AcCoor.Application.DocumentManager.MdiActiveDocument.LockDocument())
            {
                Autodesk.AutoCAD.ApplicationServices.Document doc = AcCoor.Application.DocumentManager.MdiActiveDocument;
                Autodesk.AutoCAD.EditorInput.Editor ed = AcCoor.Application.DocumentManager.MdiActiveDocument.Editor;
                Autodesk.AutoCAD.DatabaseServices.Database db = doc.Database;

                object acadApp = AcCoor.Application.AcadApplication;

                using (OpenFileDialog Abrir = new OpenFileDialog())
                {
                    Abrir.Filter = "KML/KMZ Files | *.kml; *.kmz";
                    Abrir.Title = "Select KML or KMZ Files";
                    Abrir.Multiselect = true;
                    Abrir.RestoreDirectory = true;

                    if (Abrir.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        // The array holds ListBegin, one Text entry per file, then ListEnd, so its
                        // length is the file count plus 2; for example, three files give entries
                        // at indexes 0 to 4.
                        Autodesk.AutoCAD.DatabaseServices.TypedValue[] data = new Autodesk.AutoCAD.DatabaseServices.TypedValue[Abrir.FileNames.Length + 2];

                        data.SetValue(new Autodesk.AutoCAD.DatabaseServices.TypedValue((int)Autodesk.AutoCAD.Runtime.LispDataType.ListBegin), 0);
                        for (int i = 0; i < Abrir.FileNames.Length; i++)
                            data.SetValue(new Autodesk.AutoCAD.DatabaseServices.TypedValue((int)Autodesk.AutoCAD.Runtime.LispDataType.Text, Abrir.FileNames[i]), i + 1);

                        data.SetValue(new Autodesk.AutoCAD.DatabaseServices.TypedValue((int)Autodesk.AutoCAD.Runtime.LispDataType.ListEnd), Abrir.FileNames.Length + 1);

                        doc.SetLispSymbol("lkmls", data);

                        // This call runs only after the current command ends, so lkmls is already
                        // set when inserir_kmls reads it. The trailing space ends the input the
                        // way Enter does.
                        AcCoor.Application.DocumentManager.MdiActiveDocument.SendStringToExecute("(inserir_kmls) ", false, true, false);
                    }
                    else
                        return;
                }
            }
        }

        /// <summary>
        /// Opens the COLPV dialog modally; nothing else happens here.
        /// </summary>
        [CommandMethod("COLPV")]
        public static void colpv()
        {
            AcCoor.Document doc = AcCoor.Application.DocumentManager.MdiActiveDocument;
            AcCoor.Application.ShowModalDialog(new COLPV());
        }

        /// <summary>
        /// Opens the ADERENCIA dialog modally.
        /// </summary>
        [CommandMethod("k46373")]
        public static void AnaliseAderencia()
        {
            AcCoor.Application.ShowModalDialog(new ADERENCIA());
        }

        /// <summary>
        /// Measures how well executed polylines follow design polylines. Each design line is cut
        /// into equal steps, and at every station a cross line reaching ALCANCE_MAX to each side is
        /// drawn. The nearest executed line that crosses it sets the station's deviation. A
        /// deviation up to DESVIO_MAX counts as a hit (ACERTOS), a larger one as a miss (ERROS),
        /// and a station with no crossing as missing (FALTA). Counts, lengths and ratios are
        /// returned as LISP symbols, and then (LEGENDA_ADERE) is queued.
        /// </summary>
        public static void AnaliseAderenciaProcedure(double ALCANCE_MAX, double DESVIO_MAX, double PASSO)
        {
            AcCoor.Document doc = AcCoor.Application.DocumentManager.MdiActiveDocument;
            Autodesk.AutoCAD.EditorInput.Editor ed = doc.Editor;
            Autodesk.AutoCAD.DatabaseServices.Database db = doc.Database;

            // The LISP symbols LAYPRO and LAYEXE must already hold the design and executed layer
            // names before this procedure runs.
            string PROJETO = doc.GetLispSymbol("LAYPRO").ToString();
            string PAVIMENTO = doc.GetLispSymbol("LAYEXE").ToString();

            Autodesk.AutoCAD.DatabaseServices.TypedValue[] acTypValAr = new Autodesk.AutoCAD.DatabaseServices.TypedValue[3];
            acTypValAr.SetValue(new Autodesk.AutoCAD.DatabaseServices.TypedValue((int)Autodesk.AutoCAD.DatabaseServices.DxfCode.Start, "LWPOLYLINE"), 0);
            acTypValAr.SetValue(new Autodesk.AutoCAD.DatabaseServices.TypedValue((int)Autodesk.AutoCAD.DatabaseServices.DxfCode.LayerName, PROJETO), 1);
            // Thickness works as a tag here: design lines are taken with thickness 0.1, while
            // executed lines are searched below with thickness 0.2.
            acTypValAr.SetValue(new Autodesk.AutoCAD.DatabaseServices.TypedValue((int)Autodesk.AutoCAD.DatabaseServices.DxfCode.Thickness, 0.1), 2);
            Autodesk.AutoCAD.EditorInput.SelectionFilter acSelFtr = new Autodesk.AutoCAD.EditorInput.SelectionFilter(acTypValAr);
            // SelectAll applies the filter to the whole drawing without asking the user to pick
            // anything.
            acSSPrompt = ed.SelectAll(acSelFtr);

            if (acSSPrompt.Status == Autodesk.AutoCAD.EditorInput.PromptStatus.OK)
            {
                Autodesk.AutoCAD.EditorInput.SelectionSet SS = acSSPrompt.Value;
                Autodesk.AutoCAD.DatabaseServices.Transaction Tr = db.TransactionManager.StartTransaction();
                using (Tr)
                {
                    try
                    {
                        PARALELISMO frmPARALELISMO = new PARALELISMO();
                        frmPARALELISMO.Show();
                        double AREA_ACERTOS = 0, AREA_ERROS = 0, AREA_FALTA = 0;
                        double SOMA_DESVIO_AC = 0, SOMA_DESVIO_IN = 0;
                        double ACERTOS = 0, ERROS = 0, FALTA = 0;

                        frmPARALELISMO.andamento.Maximum = SS.Count;
                        frmPARALELISMO.txtAndamento.Text = "";
                        Point3dCollection PONTOS_VERIFICACAO = new Point3dCollection();
                        for (int j = 0; j < SS.Count; j++)
                        {
                            frmPARALELISMO.andamento.Value = j;

                            ObjectId V_TRACADO = SS.GetObjectIds()[j];
                            Polyline POL_TRACADO = Tr.GetObject(V_TRACADO, OpenMode.ForRead) as Polyline;
                            List<DotSpatial.Topology.Coordinate> PTS_POL_TRACADO = new List<DotSpatial.Topology.Coordinate>();
                            // Lines no longer than PASSO are skipped, because trunc(length /
                            // PASSO) would be zero and the step division would make no sense.
                            if (POL_TRACADO != null && POL_TRACADO.Length > PASSO)
                            {
                                // The step is stretched so that a whole number of steps fits the
                                // line. Example: length 103 and PASSO 10 give trunc(10.3) = 10 and
                                // PASSO1 = 10.3, so stations fall at 0, 10.3, 20.6 and so on.
                                double PASSO1 = POL_TRACADO.Length / Math.Truncate(POL_TRACADO.Length / PASSO);
                                // REJEITO holds the executed polyline matched most recently on
                                // this design line; the next station tries it first and skips the
                                // fence search while it still crosses.
                                bool REJEICAO = false;
                                Polyline REJEITO = null;
                                // The first station has no point behind it, so the heading uses a
                                // point half a step ahead. The bearing then points backwards,
                                // which only swaps the two ends of the symmetric cross line.
                                Point3d ANT = POL_TRACADO.GetPointAtDist((PASSO1 / 2));
                                double DIST_ACUM = 0;
                                while (DIST_ACUM <= POL_TRACADO.Length)
                                {
                                    if (DIST_ACUM > 0)
                                    {
                                        ANT = POL_TRACADO.GetPointAtDist(DIST_ACUM - (PASSO1 / 2));
                                    }
                                    Point3d ATU = POL_TRACADO.GetPointAtDist(DIST_ACUM);

                                    // The bearing of the half-step chord ending at ATU stands in
                                    // for the design line's direction at the station.
                                    double ANGULO_RUMO = Math.Atan2(ATU.Y - ANT.Y, ATU.X - ANT.X);

                                    // The ends are set at ±90° from the bearing, ALCANCE_MAX each
                                    // way, so the cross line is 2 × ALCANCE_MAX long and centred
                                    // on ATU.
                                    MPoint ESTACA_E = PolarPoints(new MPoint(ATU.X, ATU.Y), ANGULO_RUMO + (Math.PI / 2), ALCANCE_MAX);
                                    MPoint ESTACA_D = PolarPoints(new MPoint(ATU.X, ATU.Y), ANGULO_RUMO - (Math.PI / 2), ALCANCE_MAX);
                                    // Each cross line is drawn permanently with ACI colour 12;
                                    // once the station is classified, the colour is replaced by 3
                                    // for a hit or 30 for a miss.
                                    ObjectId V_ESTACA = CriaEstaca(ESTACA_E, ESTACA_D, AcCor.Color.FromColorIndex(AcCor.ColorMethod.ByAci, 12), "0");
                                    Polyline POL_ESTACA = V_ESTACA.GetObject(OpenMode.ForWrite) as Polyline;
                                    double DIST_ESTACA = 0;
                                    if (REJEITO != null)
                                    {
                                        Point3dCollection IPONTOS = new Point3dCollection();
                                        // OnBothOperands reports only points that lie on both
                                        // polylines, so the executed line must cross within
                                        // ALCANCE_MAX of ATU. The deviation is the distance to the
                                        // first point returned.
                                        POL_ESTACA.IntersectWith(REJEITO, Intersect.OnBothOperands, IPONTOS, IntPtr.Zero, IntPtr.Zero);
                                        if (IPONTOS.Count > 0)
                                        {
                                            REJEICAO = true;
                                            DIST_ESTACA = ATU.DistanceTo(IPONTOS[0]);
                                            if (DIST_ESTACA <= DESVIO_MAX)
                                            {
                                                POL_ESTACA.Color = AcCor.Color.FromColorIndex(AcCor.ColorMethod.ByAci, 3);
                                                AREA_ACERTOS += PASSO1;
                                                ACERTOS++;
                                                SOMA_DESVIO_AC += DIST_ESTACA;
                                            }
                                            else
                                            {
                                                POL_ESTACA.Color = AcCor.Color.FromColorIndex(AcCor.ColorMethod.ByAci, 30);
                                                AREA_ERROS += PASSO1;
                                                ERROS++;
                                                SOMA_DESVIO_IN += DIST_ESTACA;
                                            }
                                        }
                                        else
                                        {
                                            // Once the cached line no longer crosses, clearing
                                            // REJEICAO forces a fresh fence search at this same
                                            // station.
                                            REJEICAO = false;
                                        }
                                    }
                                    // The bar width follows the nominal PASSO, not the stretched
                                    // PASSO1.
                                    POL_ESTACA.ConstantWidth = PASSO / 2;

                                    if (!REJEICAO)
                                    {
                                        PONTOS_VERIFICACAO = new Point3dCollection();
                                        PONTOS_VERIFICACAO.Add(new Point3d(ESTACA_E.X, ESTACA_E.Y, 0));
                                        PONTOS_VERIFICACAO.Add(new Point3d(ESTACA_D.X, ESTACA_D.Y, 0));
                                        Autodesk.AutoCAD.DatabaseServices.TypedValue[] acTypValAr1 = new Autodesk.AutoCAD.DatabaseServices.TypedValue[3];
                                        acTypValAr1.SetValue(new Autodesk.AutoCAD.DatabaseServices.TypedValue((int)Autodesk.AutoCAD.DatabaseServices.DxfCode.Start, "LWPOLYLINE"), 0);
                                        acTypValAr1.SetValue(new Autodesk.AutoCAD.DatabaseServices.TypedValue((int)Autodesk.AutoCAD.DatabaseServices.DxfCode.LayerName, PAVIMENTO), 1);
                                        acTypValAr1.SetValue(new Autodesk.AutoCAD.DatabaseServices.TypedValue((int)Autodesk.AutoCAD.DatabaseServices.DxfCode.Thickness, 0.2), 2);
                                        PromptSelectionResult PP;
                                        {
                                            Autodesk.AutoCAD.EditorInput.SelectionFilter acSelFtr1 = new Autodesk.AutoCAD.EditorInput.SelectionFilter(acTypValAr1);
                                            // The fence is the cross line itself, so only executed
                                            // polylines crossing it are returned, limited by the
                                            // layer and 0.2 thickness filter.
                                            PP = ed.SelectFence(PONTOS_VERIFICACAO, acSelFtr1);
                                            if (PP.Status == Autodesk.AutoCAD.EditorInput.PromptStatus.OK)
                                            {
                                                Autodesk.AutoCAD.EditorInput.SelectionSet SS1 = PP.Value;

                                                // Among the crossed lines, the one whose first
                                                // intersection is nearest to ATU wins and becomes
                                                // REJEITO. For example, crossings at 1.8 and 0.6
                                                // select the 0.6 line.
                                                double DTEMP = double.MaxValue;
                                                for (int i = 0; i < SS1.Count; i++)
                                                {
                                                    ObjectId V_ALVO = SS1.GetObjectIds()[i];
                                                    DBObject OBJ = Tr.GetObject(V_ALVO, OpenMode.ForRead);
                                                    Polyline POL_ALVO = V_ALVO.GetObject(OpenMode.ForRead) as Polyline;
                                                    Point3dCollection IPONTOS = new Point3dCollection();
                                                    POL_ESTACA.IntersectWith(POL_ALVO, Intersect.OnBothOperands, IPONTOS, IntPtr.Zero, IntPtr.Zero);
                                                    if (IPONTOS.Count > 0)
                                                    {
                                                        DIST_ESTACA = ATU.DistanceTo(IPONTOS[0]);
                                                        if (DIST_ESTACA < DTEMP)
                                                        {
                                                            DTEMP = DIST_ESTACA;
                                                            REJEITO = POL_ALVO;
                                                            REJEICAO = true;
                                                        }
                                                    }
                                                }
                                                // The limit is inclusive: a deviation exactly equal
                                                // to DESVIO_MAX counts as a hit.
                                                // The nearest crossing (DTEMP) is the station's
                                                // deviation; a fence hit with no actual crossing
                                                // leaves the station to the missing count below.
                                                if (DTEMP <= DESVIO_MAX)
                                                {
                                                    POL_ESTACA.Color = AcCor.Color.FromColorIndex(AcCor.ColorMethod.ByAci, 3);
                                                    AREA_ACERTOS += PASSO1;
                                                    ACERTOS++;
                                                    SOMA_DESVIO_AC += DTEMP;
                                                }
                                                else if (REJEICAO)
                                                {
                                                    POL_ESTACA.Color = AcCor.Color.FromColorIndex(AcCor.ColorMethod.ByAci, 30);
                                                    AREA_ERROS += PASSO1;
                                                    ERROS++;
                                                    SOMA_DESVIO_IN += DTEMP;
                                                }
                                            }
                                            // REJEICAO is still false only when no executed line
                                            // crossed this station, which adds one step of length
                                            // to the missing total.
                                            if (!REJEICAO)
                                            {
                                                AREA_FALTA += PASSO1;
                                                FALTA++;
                                            }
                                        }
                                    }
                                    DIST_ACUM += PASSO1;
                                }
                            }
                        }
                        frmPARALELISMO.Close();
                        // The symbol prefixes mean: AMO_ station counts, MED_ lengths (PASSO1 per
                        // station), DSV_ mean deviation, PCT_ share of all stations. Example: 40
                        // hits, 8 misses and 2 missing give PCT_AC 80, PCT_IN 16 and PCT_FA 4. The
                        // counts are doubles, so a zero count yields NaN or infinity instead of an
                        // exception.
                        doc.SetLispSymbol("AMO_AC", ACERTOS);
                        doc.SetLispSymbol("MED_AC", AREA_ACERTOS);
                        doc.SetLispSymbol("DSV_AC", (SOMA_DESVIO_AC / ACERTOS));
                        doc.SetLispSymbol("PCT_AC", (ACERTOS / (ACERTOS + ERROS + FALTA)) * 100);
                        doc.SetLispSymbol("AMO_IN", ERROS);
                        doc.SetLispSymbol("MED_IN", AREA_ERROS);
                        doc.SetLispSymbol("DSV_IN", (SOMA_DESVIO_IN / ERROS));
                        doc.SetLispSymbol("PCT_IN", (ERROS / (ACERTOS + ERROS + FALTA)) * 100);
                        doc.SetLispSymbol("AMO_FA", FALTA);
                        doc.SetLispSymbol("MED_FA", AREA_FALTA);
                        doc.SetLispSymbol("PCT_FA", (FALTA / (ACERTOS + ERROS + FALTA)) * 100);
                        doc.SetLispSymbol("TOT_AMO", (ACERTOS + ERROS + FALTA));
                        doc.SetLispSymbol("TOT_MED", (AREA_ACERTOS + AREA_ERROS + AREA_FALTA));
                        // ESP_MED is the total length divided by the station count, which is the
                        // mean step; for example, 515 units over 50 stations gives 10.3.
                        doc.SetLispSymbol("ESP_MED", ((AREA_ACERTOS + AREA_ERROS + AREA_FALTA) / (ACERTOS + ERROS + FALTA)));
                        doc.SetLispSymbol("ALC_MAX", ALCANCE_MAX);
                        Tr.Commit();
                        // The legend routine is queued after Commit, so it runs after this command
                        // with the cross lines and symbols already in place.
                        AcCoor.Application.DocumentManager.MdiActiveDocument.SendStringToExecute("(LEGENDA_ADERE) ", false, true, false);
                    }
                    catch (Autodesk.AutoCAD.Runtime.Exception e)
                    {
                        System.Windows.Forms.MessageBox.Show(e.Message.ToString());
                        Tr.Abort();
                    }
                }
            }
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
        }

        /// <summary>
        /// Places drain-pit circles along selected polylines by following the terrain of the first
        /// Civil 3D surface from the high end downhill. A circle of radius R is drawn each time the
        /// terrain has changed by DV since the last pit. Afterwards, (geometria_virgula) is queued
        /// in LISP.
        /// </summary>
        [CommandMethod("k613845")]
        public static void kcimba()
        {
            AcCoor.Document doc = AcCoor.Application.DocumentManager.MdiActiveDocument;
            Autodesk.AutoCAD.EditorInput.Editor ed = doc.Editor;
            Autodesk.AutoCAD.DatabaseServices.Database db = doc.Database;

            // DV and R must already be set as LISP symbols; they are read back by converting their
            // string form to double.
            double DV = Convert.ToDouble(doc.GetLispSymbol("DV").ToString());
            double R = Convert.ToDouble(doc.GetLispSymbol("R").ToString());

            Autodesk.AutoCAD.DatabaseServices.TypedValue[] acTypValAr = new Autodesk.AutoCAD.DatabaseServices.TypedValue[1];
            acTypValAr.SetValue(new Autodesk.AutoCAD.DatabaseServices.TypedValue((int)Autodesk.AutoCAD.DatabaseServices.DxfCode.Start, "LWPOLYLINE"), 0);
            Autodesk.AutoCAD.EditorInput.SelectionFilter acSelFtr = new Autodesk.AutoCAD.EditorInput.SelectionFilter(acTypValAr);
            PromptSelectionResult PSR = ed.GetSelection(acSelFtr);

            if (PSR.Status == Autodesk.AutoCAD.EditorInput.PromptStatus.OK)
            {
                Autodesk.AutoCAD.EditorInput.SelectionSet SS = PSR.Value;
                Autodesk.AutoCAD.DatabaseServices.Transaction Tr = db.TransactionManager.StartTransaction();
                using (Tr)
                {
                    try
                    {
                        // The first surface in the drawing is always the one used, whatever the
                        // user has selected.
                        ObjectId V_MDT = Autodesk.Civil.ApplicationServices.CivilApplication.ActiveDocument.GetSurfaceIds()[0];
                        TinSurface FMDT = Tr.GetObject(V_MDT, OpenMode.ForWrite) as TinSurface;
                        List<MPts> PTS = new List<MPts>();

                        for (int i = 0; i < SS.Count; i++)
                        {
                            ObjectId V_OBJ = SS.GetObjectIds()[i];
                            Polyline POL_OBJ = Tr.GetObject(V_OBJ, OpenMode.ForWrite) as Polyline;
                            Autodesk.AutoCAD.DatabaseServices.Entity E1 = Tr.GetObject(V_OBJ, OpenMode.ForWrite) as Autodesk.AutoCAD.DatabaseServices.Entity;
                            if (POL_OBJ != null)
                            {
                                double L1 = POL_OBJ.Length;

                                // SampleElevations samples the terrain along the polyline; only
                                // the first and last Z values are used, to decide which end is
                                // higher.
                                AcGe.Point3dCollection dr = FMDT.SampleElevations(V_OBJ);
                                if (dr.Count > 1)
                                {
                                    double Z_INI = dr[0].Z;
                                    double Z_FIM = dr[dr.Count - 1].Z;


                                    double ZC = Z_INI;

                                    // Reversing makes the walk start at the higher end. Example:
                                    // Z_INI 98 and Z_FIM 102 reverse the polyline and set ZC to
                                    // 102. The reversal is committed with the transaction, so the
                                    // polyline's direction stays changed in the drawing.
                                    if (Z_FIM > Z_INI) { POL_OBJ.ReverseCurve(); ZC = Z_FIM; }

                                    // The walk samples every 0.1 units. With DV 0.5 and terrain
                                    // falling steadily from 102, pits appear where it reaches
                                    // 101.5, 101.0 and so on. Math.Abs means a rise of DV also
                                    // places a pit.
                                    for (double d1 = 0; d1 < L1; d1 += 0.1)
                                    {
                                        AcGe.Point3d ptO = POL_OBJ.GetPointAtDist(d1);
                                        try
                                        {
                                            // FindElevationAtXY throws for points off the surface;
                                            // the empty catch skips such points and leaves ZC
                                            // unchanged.
                                            double Z_TERRENO = FMDT.FindElevationAtXY(ptO.X, ptO.Y);

                                            if (Math.Abs(ZC - Z_TERRENO) >= DV)
                                            {
                                                // The pit is centred on the polyline point itself,
                                                // including its Z, and ZC resets so the next drop is
                                                // measured from here.
                                                desenha_cacimba(ptO, R);
                                                ZC = Z_TERRENO;
                                            }
                                        }
                                        catch { }
                                    }
                                }
                            }
                        }
                        Tr.Commit();
                    }
                    catch (System.Exception e)
                    {
                        System.Windows.Forms.MessageBox.Show(e.Message.ToString());
                        Tr.Abort();
                    }
                }
            }
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
            // The LISP call is queued whether or not a selection was made or the analysis
            // succeeded, and it runs only after this command returns. Pits make no vírgulas, so
            // the transfer file it reads is emptied first rather than left from an earlier run.
            using (StreamWriter f = new StreamWriter(@"c:\teltano\agrocad\data\ltransfer.txt")) f.WriteLine(@"(setq LVIRGS nil)");
            AcCoor.Application.DocumentManager.MdiActiveDocument.SendStringToExecute("(geometria_virgula) ", false, true, false);
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
        }

        /// <summary>
        /// Adds one circle with the database defaults (current layer, colour and similar) to model
        /// space in its own transaction. Called from kcimba, it nests in the outer transaction and
        /// becomes permanent only when that commits.
        /// </summary>
        public static void desenha_cacimba(AcGe.Point3d CENTRO, double RAIO)
        {
            Autodesk.AutoCAD.DatabaseServices.Database db = AcCoor.Application.DocumentManager.MdiActiveDocument.Database;

            using (Autodesk.AutoCAD.DatabaseServices.Transaction tr = db.TransactionManager.StartTransaction())
            {
                BlockTable bt;
                bt = tr.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                BlockTableRecord btr = tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;

                Autodesk.AutoCAD.DatabaseServices.Circle c = new Autodesk.AutoCAD.DatabaseServices.Circle();
                c.SetDatabaseDefaults();
                c.Center = CENTRO;
                c.Radius = RAIO;
                btr.AppendEntity(c);


                tr.AddNewlyCreatedDBObject(c, true);
                tr.Commit();
            }
        }

        /// <summary>
        /// Opens the SAVERESTORE dialog only when the drawing has at least one surface; otherwise
        /// it only shows a message.
        /// </summary>
        [CommandMethod("k349340")]
        public static void mapman()
        {
            if (Autodesk.Civil.ApplicationServices.CivilApplication.ActiveDocument.GetSurfaceIds().Count > 0)
            {
                AcCoor.Application.ShowModalDialog(new SAVERESTORE());
            }
            else
                System.Windows.Forms.MessageBox.Show("Não há superfícies neste projeto.");
        }

        /// <summary>
        /// Writes the slope-arrow ranges of the first surface to FILE, one line per range in the
        /// form minimum;maximum;R;G;B, with slopes to four decimals. Example: a range from 0 to 5
        /// in pure red gives "0.0000;5.0000;255;0;0". The numbers are formatted with the current
        /// culture, so the decimal separator follows system settings, and any existing file is
        /// overwritten.
        /// </summary>
        public static void save_slope_arrows(string FILE)
        {
            Autodesk.Civil.ApplicationServices.CivilDocument doc = Autodesk.Civil.ApplicationServices.CivilApplication.ActiveDocument;
            if (doc.GetSurfaceIds().Count > 0)
            {
                AcCoor.Document acDoc = AcCoor.Application.DocumentManager.MdiActiveDocument;
                using (Autodesk.AutoCAD.DatabaseServices.Transaction acTrans = acDoc.Database.TransactionManager.StartTransaction())
                {
                    try
                    {
                        ObjectId V_MDT = doc.GetSurfaceIds()[0];
                        Surface FMDT = acTrans.GetObject(V_MDT, OpenMode.ForRead) as TinSurface;
                        SurfaceAnalysisSlopeArrowData[] SAS_DATA = FMDT.Analysis.GetSlopeArrowData();
                        // An empty array means no thematic ranges are set; the user is told, and
                        // no file is written.
                        if (SAS_DATA.Length > 0)
                        {
                            using (System.IO.StreamWriter sw = new System.IO.StreamWriter(FILE))
                            {
                                for (int i = 0; i < SAS_DATA.Length; i++)
                                {
                                    string line = SAS_DATA[i].MinimumSlope.ToString("0.0000") + ";" +
                                        SAS_DATA[i].MaximumSlope.ToString("0.0000") + ";" +
                                        SAS_DATA[i].Scheme.ColorValue.R.ToString("0") + ";" +
                                        SAS_DATA[i].Scheme.ColorValue.G.ToString("0") + ";" +
                                        SAS_DATA[i].Scheme.ColorValue.B.ToString("0");
                                    sw.WriteLine(line);
                                }
                                sw.Close();
                            }
                        }
                        else
                            System.Windows.Forms.MessageBox.Show("É preciso configurar o mapa temático antes de salvar");
                        acTrans.Commit();
                    }
                    catch (System.Exception ex)
                    {
                        // Any exception, including a failure to open FILE, ends here with its
                        // message.
                        System.Windows.Forms.MessageBox.Show(ex.Message);
                        acTrans.Abort();
                    }
                }
            }
            else
                System.Windows.Forms.MessageBox.Show("Não há superfícies neste projeto");
        }

    }
}
