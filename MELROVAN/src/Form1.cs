using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Runtime = Autodesk.AutoCAD.Runtime;
using System.Xml.Linq;
using System.Collections.Concurrent;
using Autodesk.AutoCAD.Runtime;
using System.IO.Pipes;
using System.Reflection;
using System.Resources;

namespace MELROVAN
{
    public partial class Form1 : Form
    {
        private System.ComponentModel.IContainer components;
        private ListBox lcampos;
        private Button btnGMT;
        private GroupBox groupBox1;
        private Button button2;
        private GroupBox groupBox2;
        private NumericUpDown numQuebras;
        private TextBox txtFaixas;
        private Button btnQN;
        private Label label3;
        private Label label2;
        private TextBox txtMed;
        private Label label1;
        private TextBox txtMax;
        private TextBox txtMin;
        private Label label4;
        private TextBox txtQtd;
        private ProgressBar barraCampos;
        private Button btnIC;
        private GroupBox groupBox3;
        private TextBox nomeArq;
        private Button btnEscolheArq;
        private ListView lv;
        private OpenFileDialog openFileDialog1;
        private Label label5;
        private GroupBox groupBox4;
        private ComboBox paletas;
        private CheckBox chkAjustar;
        private CheckBox chkInverter;
        private GroupBox groupBox5;
        private NumericUpDown passoLei;
        private Label label8;
        private Label label6;
        private NumericUpDown txtArestaMax;
        private Button btnFC;
        private Label txtMessage;
        private Button btnCarregar;
        private Label label9;
        private Label label10;
        private TextBox OUT_MAX;
        private TextBox OUT_MIN;
        private Button btnFiltraDatas;
        private Button btnDV;
        private NumericUpDown tolMais;
        private NumericUpDown tolMenos;
        private TextBox vAlvo;
        private Label label16;
        private Label label15;
        private Label label14;
        private Label label13;
        private CheckBox chkFiltroTemp;
        private Label label11;
        private Label label17;
        private DateTimePicker dataDE;
        private Label label12;
        private ComboBox campoData;
        private DateTimePicker dataATE;
        private GroupBox groupBox6;
        private RadioButton rbInterpolado;
        private RadioButton rbDireto;
        private RadioButton rbConectado;
        private Button btnDis;
        private GroupBox groupBox7;
        private Label lblGeometria;
        private Button btnStats;
        private ToolTip toolTip1;
        private ToolTip toolTip2;
        private ToolTip toolTip3;
        private Panel panel1;



        #region Idioma

        /// <summary>
        /// Looks up ID in the MELROVAN.Idioma resources for Program.myCulture. ResourceManager.GetString
        /// returns null when the ID is missing.
        /// </summary>
        public static string TXT(string ID) //use como AGK_Translation_Loader.I18n.TXT("$8") 
        {
            return new ResourceManager("MELROVAN.Idioma", typeof(Idioma).Assembly).GetString(ID, Program.myCulture);
        }

        #endregion

        public List<string> VVALS = new List<string>();
        public List<double> VTOTS = new List<double>();
        public List<List<byte>> CORES = new List<List<byte>>();
        public List<List<Object>> DESE = new List<List<Object>>();
        public List<List<Point2dCollection>> DESEDISCRETO = new List<List<Point2dCollection>>();

        public Form1()
        {
            // Captions are set after InitializeComponent, overriding the designer text with the
            // translated strings.
            InitializeComponent();
            this.Text = AGK_Translation_Loader.I18n.TXT("@f1_Form1");
            groupBox3.Text = AGK_Translation_Loader.I18n.TXT("@f1_groupBox3");
            groupBox5.Text = AGK_Translation_Loader.I18n.TXT("@f1_groupBox5");
            btnCarregar.Text = AGK_Translation_Loader.I18n.TXT("@f1_btnCarregar");
            groupBox1.Text = AGK_Translation_Loader.I18n.TXT("@f1_groupBox1");
            label1.Text = AGK_Translation_Loader.I18n.TXT("@f1_label1");
            label2.Text = AGK_Translation_Loader.I18n.TXT("@f1_label2");
            label3.Text = AGK_Translation_Loader.I18n.TXT("@f1_label3");
            label4.Text = AGK_Translation_Loader.I18n.TXT("@f1_label4");
            label10.Text = AGK_Translation_Loader.I18n.TXT("@f1_label10");
            label9.Text = AGK_Translation_Loader.I18n.TXT("@f1_label9");
            label17.Text = AGK_Translation_Loader.I18n.TXT("@f1_label17");
            label11.Text = AGK_Translation_Loader.I18n.TXT("@f1_label11");
            label12.Text = AGK_Translation_Loader.I18n.TXT("@f1_label12");
            chkFiltroTemp.Text = AGK_Translation_Loader.I18n.TXT("@f1_chkFiltroTemp");
            btnFiltraDatas.Text = AGK_Translation_Loader.I18n.TXT("@f1_btnFiltraDatas");
            label6.Text = AGK_Translation_Loader.I18n.TXT("@f1_label6");
            label8.Text = AGK_Translation_Loader.I18n.TXT("@f1_label8");
            groupBox2.Text = AGK_Translation_Loader.I18n.TXT("@f1_groupBox2");
            btnIC.Text = AGK_Translation_Loader.I18n.TXT("@f1_btnIC");
            btnQN.Text = AGK_Translation_Loader.I18n.TXT("@f1_btnQN");
            btnDV.Text = AGK_Translation_Loader.I18n.TXT("@f1_btnDV");
            btnFC.Text = AGK_Translation_Loader.I18n.TXT("@f1_btnFC");
            label5.Text = AGK_Translation_Loader.I18n.TXT("@f1_label5");
            groupBox4.Text = AGK_Translation_Loader.I18n.TXT("@f1_groupBox4");
            chkInverter.Text = AGK_Translation_Loader.I18n.TXT("@f1_chkInverter");
            chkAjustar.Text = AGK_Translation_Loader.I18n.TXT("@f1_chkAjustar");
            btnGMT.Text = AGK_Translation_Loader.I18n.TXT("@f1_btnGMT");
            button2.Text = AGK_Translation_Loader.I18n.TXT("@f1_button2");
            groupBox7.Text = AGK_Translation_Loader.I18n.TXT("@f1_groupBox7");
            groupBox6.Text = AGK_Translation_Loader.I18n.TXT("@f1_groupBox6");
            rbDireto.Text = AGK_Translation_Loader.I18n.TXT("@f1_rbDireto");
            rbConectado.Text = AGK_Translation_Loader.I18n.TXT("@f1_rbConectado");
            rbInterpolado.Text = AGK_Translation_Loader.I18n.TXT("@f1_rbInterpolado");
            btnDis.Text = AGK_Translation_Loader.I18n.TXT("@f1_btnDis");

            //Adiciona explicações dos botões
            toolTip1.SetToolTip(rbDireto, AGK_Translation_Loader.I18n.TXT("@f1_tt_rbDireto"));
            toolTip2.SetToolTip(rbConectado, AGK_Translation_Loader.I18n.TXT("@f1_tt_rbConectado"));
            toolTip3.SetToolTip(rbInterpolado, AGK_Translation_Loader.I18n.TXT("@f1_tt_rbInterpolado"));
        }

        /// <summary>
        /// Being an instance method, this command runs on a Form1 that AutoCAD creates for the
        /// document on first use, so the constructor runs too.
        /// </summary>
        [CommandMethod("ssp")]
        public void select_preview()
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Autodesk.AutoCAD.EditorInput.Editor ed = doc.Editor;
            var civildoc = Autodesk.Civil.ApplicationServices.CivilApplication.ActiveDocument;

            using (Transaction tr = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction())
            {
                try
                {
                    SelectionSet ss1;
                    ObjectIdCollection idList = new ObjectIdCollection();
                    // pf is a running vertex total that always equals the sum over the currently
                    // highlighted outlines. Picking an outline again unhighlights it and subtracts
                    // its vertices.
                    var pf = 0;
                    do
                    {
                        Autodesk.AutoCAD.EditorInput.PromptSelectionOptions opts = new Autodesk.AutoCAD.EditorInput.PromptSelectionOptions();
                        opts.SingleOnly = true;
                        opts.SinglePickInSpace = true;
                        ed.WriteMessage("\nSelect: ");
                        TypedValue[] tvs = { new TypedValue((int)DxfCode.Start, "LWPOLYLINE") };
                        SelectionFilter sf = new SelectionFilter(tvs);

                        // The pick loop ends when a prompt returns no selection, for example on
                        // Enter or Esc.
                        if ((ss1 = ed.GetSelection(opts, sf).Value) != null)
                        {
                            for (int i = 0; i < ss1.Count; i++)
                            {
                                ObjectId obId = ss1[i].ObjectId;
                                Polyline poly = obId.GetObject(OpenMode.ForRead) as Polyline;
                                if (idList.Contains(obId))
                                {
                                    poly.Unhighlight();
                                    idList.RemoveAt(idList.IndexOf(obId));
                                    pf = pf - poly.NumberOfVertices;
                                }
                                else
                                {
                                    poly.Highlight();
                                    idList.Add(obId);
                                    pf = pf + poly.NumberOfVertices;
                                }
                            }
                            ed.WriteMessage("\nNúmero de vértices: " + pf.ToString());
                        }
                    } while (ss1 != null);

                    if (idList.Count > 0)
                    {
                        ObjectId[] idArray = new ObjectId[idList.Count];
                        for (int i = 0; i < idList.Count; i++)
                        {
                            idArray[i] = idList[i];
                        }
                        // The toggled set is left as the pickfirst selection, so the next command
                        // can act on the highlighted outlines.
                        SelectionSet ss = SelectionSet.FromObjectIds(idArray);
                        ed.SetImpliedSelection(ss);
                        ed.GetSelection();
                    }
                    tr.Commit();
                }
                catch (System.Exception ex)
                { ed.WriteMessage(ex.Message); }
            }
        }

        [CommandMethod("k9933")]
        public static void pree()
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Autodesk.AutoCAD.EditorInput.Editor ed = doc.Editor;
            Database db = doc.Database;

            PromptSelectionOptions opts = new PromptSelectionOptions();
            opts.SingleOnly = false;
            opts.SinglePickInSpace = true;
            ed.WriteMessage("\nSelecione as polilinhas vizinhas como referência para a correção: ");

            // The DXF name LWPOLYLINE limits picks and fence crossings to lightweight polylines.
            // 2D and 3D polylines are never selected.
            TypedValue[] tvs = { new TypedValue((int)DxfCode.Start, "LWPOLYLINE") };
            SelectionFilter sf = new SelectionFilter(tvs);

            PromptSelectionResult psr = ed.GetSelection(opts, sf);

            ObjectIdCollection REMOVE = new ObjectIdCollection();

            if (psr.Status == PromptStatus.OK)
            {
                SelectionSet ss = psr.Value;
                // Exactly two outlines are required, as the references on either side. Any other
                // count, or a cancelled prompt, ends the command without a message.
                if (ss.Count == 2)
                {
                    Transaction trans = db.TransactionManager.StartTransaction();
                    using (trans)
                    {
                        try
                        {
                            ObjectId idPoly = ss.GetObjectIds()[0];
                            // Both references are only read below, and neither is erased by this
                            // command.
                            Polyline p1 = trans.GetObject(idPoly, OpenMode.ForWrite) as Polyline;
                            ObjectId idPoly2 = ss.GetObjectIds()[1];
                            Polyline p2 = trans.GetObject(idPoly2, OpenMode.ForWrite) as Polyline;
                            if (p1 != null && p2 != null)
                            {
                                Point3dCollection ppp = new Point3dCollection();
                                Point3d pp = new Point3d();
                                ObjectIdCollection DELETE = new ObjectIdCollection();
                                double tl = p1.Length;
                                double cont = 0;
                                int passou = 0;
                                Point3d lastpoint = p1.StartPoint;
                                double ultimod = 0;

                                bool main = true;

                                while (main)
                                {
                                    Point3d np = new Point3d();

                                    if (cont < tl)
                                    {
                                        np = p1.GetPointAtDist(cont);
                                    }
                                    else
                                    {
                                        if (lastpoint != p1.EndPoint)
                                        {
                                            np = lastpoint;
                                            lastpoint = p1.EndPoint;
                                            main = false;
                                        }
                                    }

                                    // Each pass probes from lastpoint, the sample taken on the
                                    // previous pass, not from np. The last pass probes from p1's
                                    // end point.
                                    angpts(new Point2d(lastpoint.X, lastpoint.Y), new Point2d(np.X, np.Y));

                                    pp = p2.GetClosestPointTo(lastpoint, false);

                                    if (passou == 0)
                                    {
                                        // On the first probe only, this decides which way p2 runs
                                        // relative to p1. If the nearest point on p2 lies past
                                        // half its length, p2 is taken to run the opposite way
                                        // (-1); otherwise it runs the same way (1). For example,
                                        // with p2 100 long and the nearest point 70 along it, 70 >
                                        // 50 gives -1.
                                        if (p2.GetDistAtPoint(p2.GetClosestPointTo(pp, false)) > p2.Length / 2)
                                        { passou = -1; }
                                        else
                                        { passou = 1; }
                                        ultimod = p2.GetDistAtPoint(p2.GetClosestPointTo(pp, false));
                                    }

                                    if (passou == 1)
                                    {
                                        Point3dCollection pppcol = new Point3dCollection();
                                        double ang = angpts(new Point2d(lastpoint.X, lastpoint.Y), new Point2d(pp.X, pp.Y));
                                        double angreverso = angpts(new Point2d(pp.X, pp.Y), new Point2d(lastpoint.X, lastpoint.Y));
                                        // Each fence end is moved 0.1 from its anchor, using the
                                        // angle toward the other anchor, so the fence starts just
                                        // off p1 and ends just off p2. The stored vertex is the
                                        // fence midpoint, which is also the midpoint of the
                                        // anchors: (0,0) and (10,0) give ends (0.1,0) and (9.9,0)
                                        // and vertex (5,0).
                                        Point2d pll = PolarPoints(new Point2d(lastpoint.X, lastpoint.Y), ang, 0.1);
                                        Point2d ppl = PolarPoints(new Point2d(pp.X, pp.Y), angreverso, 0.1);
                                        pppcol.Add(new Point3d(pll.X, pll.Y, 0));
                                        pppcol.Add(new Point3d(ppl.X, ppl.Y, 0));
                                        SelectionSet ss23 = ed.SelectFence(pppcol, sf).Value;

                                        // Only a fence crossing exactly one lightweight polyline
                                        // ties its midpoint to that outline. With no crossing or
                                        // several, the midpoint becomes a plain vertex and no
                                        // outline is marked for removal.
                                        if (ss23 == null)
                                        {
                                            ppp.Add(new Point3d((pll.X + ppl.X) / 2, (pll.Y + ppl.Y) / 2, 0));
                                            DELETE.Add(ObjectId.Null);
                                        }
                                        else
                                        {
                                            if (ss23.Count > 1)
                                            {
                                                ppp.Add(new Point3d((pll.X + ppl.X) / 2, (pll.Y + ppl.Y) / 2, 0));
                                                DELETE.Add(ObjectId.Null);
                                            }
                                            else
                                            {
                                                ppp.Add(new Point3d((pll.X + ppl.X) / 2, (pll.Y + ppl.Y) / 2, 0));
                                                DELETE.Add(ss23[0].ObjectId);
                                            }
                                        }

                                        ultimod = p2.GetDistAtPoint(p2.GetClosestPointTo(pp, false));
                                    }
                                    else
                                    {
                                        // When p2 runs the opposite way, a probe is used only if
                                        // its nearest point on p2 has not moved forward along p2
                                        // since the last used probe. Probes that would step back
                                        // along p2 are dropped.
                                        if (p2.GetDistAtPoint(p2.GetClosestPointTo(pp, false)) <= ultimod)
                                        {
                                            Point3dCollection pppcol = new Point3dCollection();
                                            double ang = angpts(new Point2d(lastpoint.X, lastpoint.Y), new Point2d(pp.X, pp.Y));
                                            double angreverso = angpts(new Point2d(pp.X, pp.Y), new Point2d(lastpoint.X, lastpoint.Y));
                                            Point2d pll = PolarPoints(new Point2d(lastpoint.X, lastpoint.Y), ang, 0.1);
                                            Point2d ppl = PolarPoints(new Point2d(pp.X, pp.Y), angreverso, 0.1);
                                            pppcol.Add(new Point3d(pll.X, pll.Y, 0));
                                            pppcol.Add(new Point3d(ppl.X, ppl.Y, 0));
                                            SelectionSet ss23 = ed.SelectFence(pppcol, sf).Value;

                                            if (ss23 == null)
                                            {
                                                ppp.Add(new Point3d((pll.X + ppl.X) / 2, (pll.Y + ppl.Y) / 2, 0));
                                                DELETE.Add(ObjectId.Null);
                                            }
                                            else
                                            {
                                                if (ss23.Count > 1)
                                                {
                                                    ppp.Add(new Point3d((pll.X + ppl.X) / 2, (pll.Y + ppl.Y) / 2, 0));
                                                    DELETE.Add(ObjectId.Null);
                                                }
                                                else
                                                {
                                                    ppp.Add(new Point3d((pll.X + ppl.X) / 2, (pll.Y + ppl.Y) / 2, 0));
                                                    DELETE.Add(ss23[0].ObjectId);
                                                }
                                            }

                                            ultimod = p2.GetDistAtPoint(p2.GetClosestPointTo(pp, false));
                                        }
                                    }

                                    // p1 is sampled every 5 drawing units from its start. Once
                                    // cont reaches p1's length, the next pass is the last.
                                    cont = cont + 5;
                                    lastpoint = np;
                                }
                                List<Point3d> ptl = new List<Point3d>();
                                int lastio = -1;
                                var lay = "0";
                                for (int u = 0; u < ppp.Count; u++)
                                {

                                    // ppp and DELETE are filled in lockstep, one entry per used
                                    // probe, so index u pairs a midpoint with the outline its
                                    // fence crossed, or with Null.
                                    if(DELETE[u] == ObjectId.Null)
                                    {
                                        if (!ptl.Contains(ppp[u]))
                                        {
                                            ptl.Add(ppp[u]);
                                        }
                                    }
                                    else
                                    {
                                        if (!REMOVE.Contains(DELETE[u]))
                                        {
                                            REMOVE.Add(DELETE[u]);
                                        }
                                        Polyline pl = trans.GetObject(DELETE[u], OpenMode.ForWrite) as Polyline;
                                        // The new outline takes the layer of the last crossed
                                        // outline read here. It stays on layer 0 when no fence
                                        // crossed exactly one outline.
                                        lay = pl.Layer;
                                        // For a lightweight polyline the parameter is vertex index
                                        // plus fraction, so truncation gives the vertex at or
                                        // before the nearest point. A parameter of 2.6 gives
                                        // vertex 2.
                                        int io = (int)pl.GetParameterAtPoint(pl.GetClosestPointTo(ppp[u], false));
                                        // Only for the first probe, the crossed outline's vertices
                                        // from its nearer end up to io are copied first. With io =
                                        // 3 and the start nearer, vertices 0, 1 and 2 are added
                                        // here and vertex 3 just below.
                                        if (u == 0)
                                        {
                                            double jj = pl.GetParameterAtPoint(pl.GetClosestPointTo(ppp[u], false));
                                            double js = pl.GetParameterAtPoint(pl.StartPoint);
                                            double je = pl.GetParameterAtPoint(pl.EndPoint);
                                            if (Math.Abs(jj - js) < Math.Abs(jj - je))
                                            {
                                                for (int t = (int)js; t < io; t++)
                                                {
                                                    ptl.Add(pl.GetPointAtParameter(t));
                                                }
                                            }
                                            else
                                            {
                                                for (int t = (int)je; t > io; t--)
                                                {
                                                    ptl.Add(pl.GetPointAtParameter(t));
                                                }
                                            }
                                        }
                                        // Consecutive probes landing on the same segment add its
                                        // vertex once. Contains compares exact coordinates, so a
                                        // vertex already in the list is never repeated.
                                        if (io != lastio)
                                        {
                                            if (!ptl.Contains(pl.GetPointAtParameter(io)))
                                            {
                                                ptl.Add(pl.GetPointAtParameter(io));
                                                lastio = io;
                                            }
                                        }
                                    }
                                }

                                // Outlines are erased only after every probe has been turned into
                                // vertices, because the same outline can be read again for later
                                // probes. REMOVE holds each id once, and IsErased guards against
                                // an id already erased.
                                foreach (ObjectId ip in REMOVE)
                                {
                                    if (ip != ObjectId.Null)
                                    { 
                                        if (!ip.IsErased)
                                        {
                                            Polyline rm = trans.GetObject(ip, OpenMode.ForWrite) as Polyline;
                                            rm.Erase();
                                        }
                                    }
                                }

                                // This starts a transaction inside trans, so the new outline is
                                // kept only if trans commits. The Abort in the catch block
                                // discards both it and the erasures.
                                CriaPolilinhaLayer(ptl, 2, lay);
                            }
                            trans.Commit();
                        }
                        catch (System.Exception ex)
                        {
                            System.Windows.Forms.MessageBox.Show(ex.Message);
                            trans.Abort();
                        }
                    }
                }
            }
        }

        public static void CriaPolilinhaLayer(List<Point3d> LPTS, int TIPO, string LAYER)
        {
            Database db = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;
            using (Transaction trans = db.TransactionManager.StartTransaction())
            {
                BlockTable bt = trans.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                BlockTableRecord btr = trans.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
                // TIPO 2 builds a lightweight polyline on LAYER; any other value takes the
                // Polyline3d branch.
                if (TIPO == 2)
                {
                    using (Polyline p = new Polyline())
                    {
                        p.Layer = LAYER;
                        foreach (Point3d ss in LPTS)
                        {
                            // Inserting every vertex at index 0 reverses the order: points [A, B,
                            // C] become vertices C, B, A. Z is dropped, and bulge and widths are
                            // 0, so all segments are straight.
                            p.AddVertexAt(0, new Point2d(ss.X, ss.Y), 0, 0, 0);
                        }
                        btr.AppendEntity(p);
                        trans.AddNewlyCreatedDBObject(p, true);
                    }
                }
                else
                {
                    using (Polyline3d p = new Polyline3d())
                    {
                        p.SetDatabaseDefaults();
                        p.Layer = LAYER;
                        btr.AppendEntity(p);
                        foreach (Point3d ss in LPTS)
                        {
                            using (PolylineVertex3d pv3 = new PolylineVertex3d(ss))
                            {
                                p.AppendVertex(pv3);
                            }
                        }
                    }
                }
                trans.Commit();
            }
        }
    }
}
