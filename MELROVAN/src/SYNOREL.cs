using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Linq;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Colors;

using NetTopologySuite.Geometries;
using NetTopologySuite.Operation.Buffer;
using NetTopologySuite.Operation.Distance;
using NetTopologySuite.Operation.Union;
using Teltano.Licensing;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;

namespace MELROVAN
{
    public partial class SYNOREL : Form
    {
        #region [Propriedades]

        public double DIST_FURROWS;
        private System.ComponentModel.IContainer components;
        public List<Geometry> LST_FURROWS = new List<Geometry>();

        #endregion []
        #region [Construtores]

        private string secret = "<LICENSE_SECRET>";
        public SYNOREL()
        {
            InitializeComponent();
            LicenseProvider.Initialize(secret, @"C:\Teltano\AgroCAD\DLLs");
        }


        private void SYNOREL_Load(object sender, EventArgs e)
        {
            CoordinateList OTHEREPTSLIST = new CoordinateList();
            Polygon OTHEREPTS = new Polygon(new LinearRing(OTHEREPTSLIST.ToArray()));


            MultiPolygon NTSMULTIPOL = new MultiPolygon(new Polygon[] { OTHEREPTS });


            CoordinateList NTSCURVELIST = new CoordinateList();
            LineString NTSCURVE = new LineString(NTSCURVELIST.ToArray());
            Geometry NTSCURVEBUFFER = NTSCURVE.Buffer(10, 5);
        }


        [CommandMethod("testecon")]
        public void testecon()
        {
            try
            {
            }

            catch (Autodesk.AutoCAD.Runtime.Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
        }
        
        //-----------------------------COVER-----------------------------------

        public MultiPolygon AGK_MPOLYGON(List<CoordinateList> COORDS)
        {
            // Each list must be a closed ring, first equal to last, with at least four
            // coordinates, or LinearRing rejects it. Returns null for an empty list.
            List<Polygon> POLS = new List<Polygon>();
            for (int i = 0; i < COORDS.Count; i++)
            {
                Polygon POL = new Polygon(new LinearRing(COORDS[i].ToArray()));
                POLS.Add(POL);
            }
            if(POLS.Count>0)
            {
                return new MultiPolygon(POLS.ToArray());
            }
            return null;
        }

        public LineString AGK_LINESTRING(CoordinateList COORDS)
        {
            for (int i = 0; i < COORDS.Count; i++)
            {
                CoordinateList COO = new CoordinateList();
                LineString POL = new LineString(COO.ToArray());
            }
            // Returns null for no coordinates; a single coordinate reaches LineString, which needs
            // at least two.
            if(COORDS.Count>0)
            {
                return new LineString(COORDS.ToArray());
            }
            return null;
        }

        /// <summary>
        /// Buffers of CURVE at widths SPC·i for i = 0 … REP − 1, with flat ends. A zero-width
        /// buffer of a line is empty, so REP = 4 and SPC = 3 give parts at widths 3, 6 and 9 only.
        /// </summary>
        public List<Geometry> AGK_SYMM_MBUFFER(LineString CURVE, double SPC, int REP)
        {
            BufferParameters BUFFERPARAMETERS = new BufferParameters()
            {
                IsSingleSided = false,
                EndCapStyle=EndCapStyle.Flat,
                JoinStyle=JoinStyle.Round
            };
            List<Geometry> LG = new List<Geometry>();
            for (int i = 0; i < REP; i++)
            {
                Geometry TEMP = CURVE.Buffer(SPC * i, BUFFERPARAMETERS);
                for (int j = 0; j < TEMP.NumGeometries; j++)
                {
                    LG.Add(TEMP.GetGeometryN(j));
                }
            }
            return LG;
        }


        /// <summary>
        /// Bands of CURVE's buffer clipped to BND, at widths SPC, 2·SPC, 3·SPC …, for as long as the
        /// buffer still partly overlaps BND.
        /// </summary>
        public List<Geometry> AGK_CVR_MBUFFER(MultiPolygon BND, LineString CURVE, double SPC)
        {
            BufferParameters BUFFERPARAMETERS = new BufferParameters()
            {
                IsSingleSided = false,
                EndCapStyle = EndCapStyle.Round,
                JoinStyle = JoinStyle.Mitre
            };
            Geometry GEO = CURVE.Buffer(SPC, BUFFERPARAMETERS);
            List<Geometry> LG = new List<Geometry>();
            int cont = 2;
            // Overlaps is false once the buffer covers BND entirely, and also when the buffer lies
            // wholly inside BND or misses it; in those cases the loop stops, possibly before the
            // first pass.
            while (BND.Overlaps(GEO))
            {
                Geometry TEMP = GEO.Intersection(BND);
                if (TEMP != null)
                {
                    for (int j = 0; j < TEMP.NumGeometries; j++)
                    {
                        LG.Add(TEMP.GetGeometryN(j));
                    }
                }
                GEO = CURVE.Buffer(SPC * cont, BUFFERPARAMETERS);
                cont++;
            }
            return LG;
        }

        /// <summary>
        /// Picks the side of CURVE on which COO lies and returns the outline of the single-sided
        /// buffer reaching COO: the guide plus its parallel through the point. The signed distance
        /// is kept in DIST_FURROWS for AGK_COVER_OFFSET.
        /// </summary>
        public List<Coordinate> AGK_CVR_SBUFFER(LineString CURVE, Coordinate COO)
        {
            List<Coordinate> LCURVE = new List<Coordinate>();
            BufferParameters BUFFERPARAMETERS = new BufferParameters()
            {
                IsSingleSided = true,
                EndCapStyle = EndCapStyle.Flat,
                JoinStyle = JoinStyle.Round
            };
            Point PT = new Point(COO.X, COO.Y);
            double DISTANCE = PT.Distance(CURVE);

            BufferOp BF = new BufferOp(CURVE, BUFFERPARAMETERS);
            Geometry GEO = BF.GetResultGeometry(DISTANCE);
            Geometry GEO2 = BF.GetResultGeometry(-DISTANCE);

            // The buffer on the point's side touches the point, so its distance is zero there,
            // while the other side is farther. Positive distances go to one side of the curve's
            // direction and negative to the other.
            if (PT.Distance(GEO) < PT.Distance(GEO2))
            {
                // Only the first part is used if the buffer comes out in several.
                LCURVE = GEO.GetGeometryN(0).Coordinates.ToList();
                DIST_FURROWS = DISTANCE;
            }
            else
            {
                LCURVE = GEO2.GetGeometryN(0).Coordinates.ToList();
                DIST_FURROWS = -DISTANCE;
            }




            return LCURVE;
        }

        /// <summary>
        /// Builds the furrow lines between the guide curve LCURVE and the side chosen by
        /// AGK_CVR_SBUFFER, every SPC, into LST_FURROWS, which AGK_FURROWS clips later. Reads
        /// DIST_FURROWS, so AGK_CVR_SBUFFER must run first.
        /// </summary>
        public List<Geometry> AGK_COVER_OFFSET(List<Coordinate> LCURVE, double SPC)
        {
            List<Geometry> LG = new List<Geometry>();
            // LST_FURROWS is replaced on every call, so furrows from an earlier run are discarded.
            LST_FURROWS = new List<Geometry>();

            if (LST_FURROWS.Count == 0)
            {
                BufferParameters BUFFERPARAMETERS = new BufferParameters()
                {
                    IsSingleSided = true,
                    EndCapStyle = EndCapStyle.Flat,
                    JoinStyle = JoinStyle.Round
                };

                // Unit step carrying the side, +1 or -1. A DIST_FURROWS of zero gives 0/0 = NaN
                // here.
                double DISTANCE = DIST_FURROWS / System.Math.Abs(DIST_FURROWS);
                // Number of furrows that fit up to the clicked point. Example: DIST_FURROWS = -7.5
                // and SPC = 3 give LOOP = 2 and offsets -3 and -6.
                int LOOP = Convert.ToInt32(System.Math.Truncate(System.Math.Abs(DIST_FURROWS) / SPC));

                List<Geometry> LGL = new List<Geometry>();

                BufferOp BF = new BufferOp(new LineString(LCURVE.ToArray()), BUFFERPARAMETERS);

                for (int i = 1; i <= LOOP; i++)
                {
                    Geometry GEO = BF.GetResultGeometry(i * SPC * DISTANCE);
                    if (GEO != null)
                    {
                        for (int j = 0; j < GEO.NumGeometries; j++)
                        {
                            List<Coordinate> LCOORDS = new List<Coordinate>();

                            foreach (Coordinate COO in GEO.GetGeometryN(j).Coordinates)
                            {
                                // Removes the ring vertices that lie on the guide curve, leaving
                                // the offset side. Coordinate equality is exact and compares X and
                                // Y only.
                                if (!LCURVE.Contains(COO))
                                {
                                    LCOORDS.Add(COO);
                                }
                            }

                            double DIS = System.Math.Sqrt(System.Math.Pow(LCOORDS[0].X - LCOORDS.Last().X, 2.0) + System.Math.Pow(LCOORDS[0].Y - LCOORDS.Last().Y, 2.0));


                            // The ring can start part-way along the offset side. Then, once the
                            // guide points are removed, the list begins and ends at the same point
                            // and holds the line as two runs. Example: o3 o4 o5 o1 o2 o3; the
                            // widest gap is o5 to o1, so the runs are rotated to o1 o2 o3 o3 o4
                            // o5. The 0.25 threshold decides whether the ends count as joined.
                            if (DIS < 0.25)
                            {
                                double MAXDIS = 0.0;
                                int POS = 0;

                                // The widest step between neighbours is the jump across the seam;
                                // POS is the index just before it.
                                for(int k=1;k<LCOORDS.Count;k++)
                                {
                                    DIS = System.Math.Sqrt(System.Math.Pow(LCOORDS[k].X - LCOORDS[k - 1].X, 2.0) + System.Math.Pow(LCOORDS[k].Y - LCOORDS[k - 1].Y, 2.0));
                                    if(DIS>MAXDIS)
                                    {
                                        MAXDIS = DIS;
                                        POS = k-1;
                                    }
                                }

                                List<Coordinate> P1 = new List<Coordinate>();
                                P1 = LCOORDS.GetRange(0, POS + 1);

                                List<Coordinate> P2 = new List<Coordinate>();
                                P2 = LCOORDS.GetRange(POS + 1, LCOORDS.Count - (POS + 1));

                                List<Coordinate> REORD = new List<Coordinate>();
                                REORD.AddRange(P2);
                                REORD.AddRange(P1);
                                LCOORDS = REORD;                                              
                                
                            }

                            if (LCOORDS.Count > 0)
                            {
                                LST_FURROWS.Add(new LineString(LCOORDS.ToArray()));
                            }
                        }
                    }
                }
            }           

            return LG;
        }

        /// <summary>
        /// Direction from p1 to p2 in radians, in (-π, π], counter-clockwise from +X.
        /// </summary>
        public static double angpts(Coordinate p1, Coordinate p2)
        {
            double DX = p2.X - p1.X;
            return Math.Atan2(p2.Y - p1.Y, DX);
        }

        /// <summary>
        /// Adds straight extensions of length DELTA at the start and/or end, continuing the first
        /// and last segments; needs at least two points. Example: a curve starting (10,0), (20,0)
        /// with DELTA = 100 gets the new first point (-90,0).
        /// </summary>
        public List<Coordinate> estende_curva(List<Coordinate> LPTS_ORI, double DELTA, bool INI, bool FIM)
        {
            List<Coordinate> LPTS = new List<Coordinate>();
            // Angle from the second vertex to the first, so it points outward past the start.
            double ANGINI = angpts(LPTS_ORI[1], LPTS_ORI[0]);
            double ANGFIM = angpts(LPTS_ORI[LPTS_ORI.Count - 2], LPTS_ORI[LPTS_ORI.Count - 1]);
            Coordinate PINI = PolarPoint(LPTS_ORI[0], ANGINI, DELTA);
            Coordinate PFIM = PolarPoint(LPTS_ORI[LPTS_ORI.Count - 1], ANGFIM, DELTA);
            if (INI)
            {
                LPTS.Add(PINI);
            }
            LPTS.AddRange(LPTS_ORI);
            if (FIM)
            {
                LPTS.Add(PFIM);
            }
            return LPTS;
        }

        //----------------------------HEADLANDS--------------------------------
        [CommandMethod("AGK-HEA")]
        public void headlands()
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Editor ed = doc.Editor;
            Database db = doc.Database;

            TypedValue[] tpval = { new TypedValue(0, "LWPOLYLINE") };
            SelectionFilter filter = new SelectionFilter(tpval);
            PromptSelectionResult res = ed.GetSelection();

            List<List<Coordinate>> LBNDS = new List<List<Coordinate>>();

            if (res.Status == PromptStatus.OK)
            {
                SelectionSet selSet = res.Value;
                Transaction trans = db.TransactionManager.StartTransaction();
                using (trans)
                {
                    // Only Autodesk.AutoCAD.Runtime.Exception is caught here. Errors from
                    // NetTopologySuite propagate, and leaving the using block without Commit rolls
                    // this transaction back.
                    try
                    {

                        System.Windows.Forms.Cursor.Current = Cursors.Default;

                        for (int i = 0; i < selSet.Count; i++)
                        {
                            ObjectId ID = selSet.GetObjectIds()[i];
                            Polyline POLY = trans.GetObject(ID, OpenMode.ForRead) as Polyline;
                            if (POLY != null)
                            {
                                CoordinateList COO = new CoordinateList();
                                for (int j = 0; j < POLY.NumberOfVertices; j++)
                                {
                                    COO.Add(new Coordinate(POLY.GetPoint2dAt(j).X, POLY.GetPoint2dAt(j).Y));
                                }
                                // The first vertex is repeated to close the ring for LinearRing.
                                COO.Add(new Coordinate(POLY.GetPoint2dAt(0).X, POLY.GetPoint2dAt(0).Y));
                                if (COO.Count > 1)
                                {
                                    LBNDS.Add(COO);
                                }
                            }
                        }
                        List<List<Coordinate>> HEADLINES = AGK_HEADLANDS(LBNDS, 8,-3.0);
                        for (int i = 0; i < HEADLINES.Count; i++)
                        {
                            Point2dCollection LPTS = new Point2dCollection();
                            for (int j = 0; j < HEADLINES[i].Count; j++)
                            {
                                LPTS.Add(new Point2d(HEADLINES[i][j].X, HEADLINES[i][j].Y));
                            }
                            PARALELISMO.CriaPlineLayer(LPTS, "0");
                        }
                        System.Windows.Forms.Cursor.Current = Cursors.Default;
                        trans.Commit();
                    }
                    catch (Autodesk.AutoCAD.Runtime.Exception ex)
                    {
                        MessageBox.Show(ex.Message.ToString());
                        trans.Abort();
                    }
                }
            }
        }

        /// <summary>
        /// Draws NLINES + 1 rings parallel to each field outline. The first and last steps are half
        /// a spacing: with NLINES = 8 and SPC = -3 the rings sit at -1.5, -4.5, …, -22.5 and -24. A
        /// negative distance shrinks the outline. A ring that splits into several parts gives one
        /// curve per part.
        /// </summary>
        public List<List<Coordinate>> AGK_HEADLANDS(List<List<Coordinate>> LBNDS, int NLINES, double SPC)
        {
            List<List<Coordinate>> LCURVES = new List<List<Coordinate>>();
            BufferParameters BUFFERPARAMETERS = new BufferParameters()
            {
                IsSingleSided = true,
                EndCapStyle = EndCapStyle.Flat,
                JoinStyle = JoinStyle.Round
            };
            for (int i = 0; i < LBNDS.Count; i++)
            {
                List<Coordinate> LBND = LBNDS[i];
                Polygon POLBND = new Polygon(new LinearRing(LBND.ToArray()));
                Coordinate COO = POLBND.Centroid.Coordinate;
                LineString LSTR = new LineString(LBND.ToArray());

                BufferOp BF = new BufferOp(POLBND, BUFFERPARAMETERS);



                double DIS = 0.0;

                for (int k = 1; k <= NLINES + 1; k++)
                {
                    if (k == 1 || k == NLINES + 1)
                    {
                        DIS += (SPC / 2);
                    }
                    else
                    {
                        DIS += SPC;
                    }
                    Geometry GEO = BF.GetResultGeometry(DIS);

                    if (GEO != null)
                    {
                        for (int j = 0; j < GEO.NumGeometries; j++)
                        {
                            List<Coordinate> LCOORDS = new List<Coordinate>();
                            for (int l = 0; l < GEO.GetGeometryN(j).Coordinates.Count(); l++)
                            {
                                LCOORDS.Add(GEO.GetGeometryN(j).Coordinates[l]);
                            }
                            LCOORDS.Add(GEO.GetGeometryN(j).Coordinates[0]);
                            List<Coordinate> CURVE = new List<Coordinate>();

                            for (int l = 0; l < LCOORDS.Count(); l++)
                            {
                                // Drops any ring vertex that exactly equals an outline vertex.
                                if (!LBND.Contains(LCOORDS[l]))
                                {
                                    CURVE.Add(LCOORDS[l]);
                                }
                            }
                            LCURVES.Add(CURVE);
                        }
                    }
                }
            }
            return LCURVES;
        }
        //---------------------------CROP LINES--------------------------------

        [CommandMethod("AGK-CRP")]
        public void crop_lines()
        {
            Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Editor ed = doc.Editor;
            Database db = doc.Database;


            TypedValue[] tpval = { new TypedValue(0, "LWPOLYLINE") };
            SelectionFilter filter = new SelectionFilter(tpval);
            PromptSelectionResult res = ed.GetSelection();

            List<List<Coordinate>> LCURVES = new List<List<Coordinate>>();
            List<List<Coordinate>> LBNDS = new List<List<Coordinate>>();

            if (res.Status == PromptStatus.OK)
            {
                TypedValue[] typedValues = new TypedValue[1]
                {
                    new TypedValue(0, "LWPOLYLINE")
                };

                new SelectionFilter(typedValues);

                // Second selection: field outlines. If it is cancelled, the lines are neither
                // extended nor clipped.
                PromptSelectionResult res2 = ed.GetSelection();

                SelectionSet selSet = res.Value;
                Transaction trans = db.TransactionManager.StartTransaction();
                using (trans)
                {
                    try
                    {

                        System.Windows.Forms.Cursor.Current = Cursors.Default;

                        for (int i = 0; i < selSet.Count; i++)
                        {
                            ObjectId ID = selSet.GetObjectIds()[i];
                            Polyline POLY = trans.GetObject(ID, OpenMode.ForRead) as Polyline;
                            if (POLY != null)
                            {
                                CoordinateList COO = new CoordinateList();
                                for (int j = 0; j < POLY.NumberOfVertices; j++)
                                {
                                    COO.Add(new Coordinate(POLY.GetPoint2dAt(j).X, POLY.GetPoint2dAt(j).Y));
                                }
                                if (COO.Count > 1)
                                {
                                    LCURVES.Add(COO);
                                }
                            }
                        }


                        if (res2.Status == PromptStatus.OK)
                        {
                            SelectionSet selSet2 = res2.Value;

                            for (int i = 0; i < selSet2.Count; i++)
                            {
                                ObjectId ID = selSet2.GetObjectIds()[i];
                                Polyline POLY = trans.GetObject(ID, OpenMode.ForRead) as Polyline;
                                List<CoordinateList> LPTS = new List<CoordinateList>();
                                if (POLY != null)
                                {
                                    CoordinateList COO = new CoordinateList();
                                    for (int j = 0; j < POLY.NumberOfVertices; j++)
                                    {
                                        COO.Add(new Coordinate(POLY.GetPoint2dAt(j).X, POLY.GetPoint2dAt(j).Y));
                                    }
                                    COO.Add(new Coordinate(POLY.GetPoint2dAt(0).X, POLY.GetPoint2dAt(0).Y));
                                    if (COO.Count > 2)
                                    {
                                        LBNDS.Add(COO);
                                    }
                                }
                            }
                        }
                        List<List<Coordinate>> CURVES = AGK_CROP_LINES(LCURVES, LBNDS, 5, 0.5);
                        for (int i = 0; i < CURVES.Count; i++)
                        {
                            Point2dCollection LPTS = new Point2dCollection();
                            for (int j = 0; j < CURVES[i].Count; j++)
                            {
                                LPTS.Add(new Point2d(CURVES[i][j].X, CURVES[i][j].Y));
                            }
                            PARALELISMO.CriaPlineLayer(LPTS, "0");
                        }
                        System.Windows.Forms.Cursor.Current = Cursors.Default;
                        trans.Commit();
                    }
                    catch (Autodesk.AutoCAD.Runtime.Exception ex)
                    {
                        MessageBox.Show(ex.Message.ToString());
                        trans.Abort();
                    }
                }
            }
        }

        /// <summary>
        /// Draws NLINES parallel lines centred on each guide curve, SPC apart. With odd NLINES the
        /// guide is the middle line: NLINES = 5 and SPC = 0.5 give the guide plus offsets ±0.5 and
        /// ±1.0. With even NLINES the guide is left out: NLINES = 4 gives ±0.5 and ±1.0. When
        /// boundaries are given, every line is finally clipped to each boundary.
        /// </summary>
        public List<List<Coordinate>> AGK_CROP_LINES(List<List<Coordinate>> LCURVES, List<List<Coordinate>> LBNDS, int NLINES, double SPC)
        {
            BufferParameters BUFFERPARAMETERS = new BufferParameters()
            {
                IsSingleSided = true,
                EndCapStyle = EndCapStyle.Flat,
                JoinStyle = JoinStyle.Round
            };

            bool CENTERLINE = false;
            int MOD = Convert.ToInt32(System.Math.Truncate(NLINES * 1.0 / 2));
            if (MOD * 2.0 == NLINES) { CENTERLINE = true; }

            List<List<Coordinate>> LG = new List<List<Coordinate>>();
            for (int i = 0; i < LCURVES.Count; i++)
            {
                List<Coordinate> LCURVE = LCURVES[i];
                if (!CENTERLINE)
                {
                    LG.Add(LCURVE);
                }
                if (LBNDS.Count > 0)
                {
                    // Guides are lengthened 100 units at both ends so the offsets still reach the
                    // field edge after clipping; the unextended guide was added above.
                    LCURVE = estende_curva(LCURVE, 100.0, true, true);
                }
                BufferOp BF = new BufferOp(new LineString(LCURVE.ToArray()), BUFFERPARAMETERS);

                for (int k = 1; k <= MOD; k++)
                {
                    int L = -1;
                    // Always two passes, L = +1 then -1: one offset on each side.
                    for (int l = 0; l <= (CENTERLINE ? 1 : 1); l++)
                    {
                        L *= -1;
                        Geometry GEO = BF.GetResultGeometry(k * SPC * L);
                        List<Coordinate> CURVE = new List<Coordinate>();

                        if (GEO != null)
                        {

                            for (int j = 0; j < GEO.NumGeometries; j++)
                            {
                                CURVE = new List<Coordinate>();
                                foreach (Coordinate COO in GEO.GetGeometryN(j).Coordinates)
                                {
                                    if (!LCURVE.Contains(COO))
                                    {
                                        CURVE.Add(COO);
                                    }
                                }

                                //Variável para remover loops
                                double dis = System.Math.Sqrt(System.Math.Pow(CURVE[0].X - CURVE.Last().X, 2.0) + System.Math.Pow(CURVE[0].Y - CURVE.Last().Y, 2.0));

                                //Verificar se tem intersecção indesejada
                                if (dis < 0.25)
                                {
                                    // Same seam rotation as in AGK_COVER_OFFSET: when the ends
                                    // meet, the list is split at its widest gap and the two runs
                                    // swapped.
                                    double MAXDIS = 0.0;
                                    int POS = 0;

                                    for (int k3 = 1; k3 < CURVE.Count; k3++)
                                    {
                                        dis = System.Math.Sqrt(System.Math.Pow(CURVE[k3].X - CURVE[k3 - 1].X, 2.0) + System.Math.Pow(CURVE[k3].Y - CURVE[k3 - 1].Y, 2.0));
                                        if (dis > MAXDIS)
                                        {
                                            MAXDIS = dis;
                                            POS = k3 - 1;
                                        }
                                    }

                                    List<Coordinate> P1 = new List<Coordinate>();
                                    P1 = CURVE.GetRange(0, POS + 1);

                                    List<Coordinate> P2 = new List<Coordinate>();
                                    P2 = CURVE.GetRange(POS + 1, CURVE.Count - (POS + 1));

                                    List<Coordinate> REORD = new List<Coordinate>();
                                    REORD.AddRange(P2);
                                    REORD.AddRange(P1);
                                    CURVE = REORD;

                                }


                                if (CURVE.Count > 0)
                                {
                                    LG.Add(CURVE);
                                }
                            }
                        }
                    }
                }
            }

            //aqui vamos interceptar o multistring com o núltipolygon de cada linha
            if (LBNDS.Count > 0)
            {
                // Each line is intersected with every boundary. A line crossing a field several
                // times yields one piece per crossing, and lines outside all boundaries vanish. A
                // line inside two overlapping boundaries is output once for each.
                List<LineString> LLSTR = new List<LineString>();
                for (int i = 0; i < LG.Count; i++)
                {
                    LLSTR.Add(new LineString(LG[i].ToArray()));
                }

                // LG is rebuilt from the clipped pieces only.
                LG = new List<List<Coordinate>>();
                for (int i = 0; i < LBNDS.Count; i++)
                {
                    Polygon POL = new Polygon(new LinearRing(LBNDS[i].ToArray()));
                    foreach (LineString LSTR in LLSTR)
                    {
                        Geometry GEO = POL.Intersection(LSTR);
                        if (GEO != null)
                        {
                            for (int j = 0; j < GEO.NumGeometries; j++)
                            {
                                List<Coordinate> LCOORD = new List<Coordinate>();
                                for (int l = 0; l < GEO.GetGeometryN(j).Coordinates.Count(); l++)
                                {
                                    LCOORD.Add(GEO.GetGeometryN(j).Coordinates[l]);
                                }
                                LG.Add(LCOORD);
                            }
                        }
                    }
                }
            }

            return LG;
        }


        [CommandMethod("AGK-ACA")]
        public void create_roads()
        {
            Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Editor ed = doc.Editor;
            Database db = doc.Database;


            ed.WriteMessage("\nSelecione os talhões: ");
            TypedValue[] tpval = { new TypedValue(0, "LWPOLYLINE") };
            SelectionFilter filter = new SelectionFilter(tpval);
            PromptSelectionResult res = ed.GetSelection();


            List<MultiPolygon> LBND = new List<MultiPolygon>();

            if (res.Status == PromptStatus.OK)
            {
                SelectionSet selSet = res.Value;
                ed.WriteMessage("\nSelecione os eixos dos carreadores: ");
                TypedValue[] tpval2 = { new TypedValue(0, "LWPOLYLINE") };
                SelectionFilter filter2 = new SelectionFilter(tpval2);
                PromptSelectionResult res2 = ed.GetSelection();

                if (res2.Status == PromptStatus.OK)
                {
                    SelectionSet selSet2 = res2.Value;

                    Transaction trans = db.TransactionManager.StartTransaction();
                    using (trans)
                    {
                        try
                        {
                            System.Windows.Forms.Cursor.Current = Cursors.Default;

                            for (int i = 0; i < selSet.Count; i++)
                            {
                                ObjectId ID = selSet.GetObjectIds()[i];
                                Polyline POLY = trans.GetObject(ID, OpenMode.ForRead) as Polyline;
                                List<CoordinateList> LPTS = new List<CoordinateList>();
                                if (POLY != null)
                                {
                                    CoordinateList COO = new CoordinateList();
                                    for (int j = 0; j < POLY.NumberOfVertices; j++)
                                    {
                                        COO.Add(new Coordinate(POLY.GetPoint2dAt(j).X, POLY.GetPoint2dAt(j).Y));
                                    }
                                    COO.Add(new Coordinate(POLY.GetPoint2dAt(0).X, POLY.GetPoint2dAt(0).Y));
                                    if (COO.Count > 2)
                                    {
                                        LPTS.Add(COO);
                                    }
                                    //PLINE MULTIPOLYGON
                                    MultiPolygon MP = AGK_MPOLYGON(LPTS);
                                    LBND.Add(MP);
                                }
                            }


                            //LINE STRING
                            List<LineString> LCURVE = new List<LineString>();

                            for (int i = 0; i < selSet2.Count; i++)
                            {
                                ObjectId ID = selSet2.GetObjectIds()[i];
                                Polyline POLY = trans.GetObject(ID, OpenMode.ForRead) as Polyline;
                                List<CoordinateList> LPTS = new List<CoordinateList>();
                                if (POLY != null)
                                {
                                    CoordinateList COO = new CoordinateList();
                                    for (int j = 0; j < POLY.NumberOfVertices; j++)
                                    {
                                        COO.Add(new Coordinate(POLY.GetPoint2dAt(j).X, POLY.GetPoint2dAt(j).Y));
                                    }
                                    LineString LSTR = AGK_LINESTRING(COO);
                                    LCURVE.Add(LSTR);
                                }
                            }

                            // Road strips reach 4 to each side of the axis.
                            foreach (Geometry GEO in AGK_ROAD(LBND, LCURVE, 4))
                            {
                                var COORDS = GEO.Coordinates;
                                Point2dCollection LPTS = new Point2dCollection();
                                foreach (var COO in COORDS)
                                {
                                    LPTS.Add(new Point2d(COO.X, COO.Y));
                                }
                                PARALELISMO.CriaPlineLayer(LPTS, "0");
                            }

                            System.Windows.Forms.Cursor.Current = Cursors.Default;
                            trans.Commit();
                        }
                        catch (Autodesk.AutoCAD.Runtime.Exception ex)
                        {
                            MessageBox.Show(ex.Message.ToString());
                            trans.Abort();
                        }
                    }
                }
            }

        }


        /// <summary>
        /// Cuts roads out of fields. Each axis is buffered SPC to both sides, giving a strip 2·SPC
        /// wide with round ends (8 for SPC = 4), and subtracted from every field it touches. Only
        /// fields that meet a road appear in the result, with one geometry per remaining part.
        /// </summary>
        public List<Geometry> AGK_ROAD(List<MultiPolygon> LBND, List<LineString> LCURVE, double SPC)
        {
            BufferParameters BUFFERPARAMETERS = new BufferParameters()
            {
                IsSingleSided = false,
                EndCapStyle = EndCapStyle.Round,
                JoinStyle = JoinStyle.Mitre
            };

            List<Geometry> GEOLST = new List<Geometry>();

            Polygon[] POLS = new Polygon[LCURVE.Count];

            for (int i = 0; i < LCURVE.Count; i++)
            {
                Geometry GEOBUFFER = LCURVE[i].Buffer(SPC, BUFFERPARAMETERS);
                if (GEOBUFFER != null)
                {
                    // The strip polygon is kept whole, holes included.
                    Polygon POL = (Polygon)GEOBUFFER;
                    POLS[i] = POL;
                }
            }
            MultiPolygon ROADS = new MultiPolygon(POLS);

            foreach (MultiPolygon BND in LBND)
            {
                // A field whose overlay fails is skipped so the others are still cut.
                try
                {
                    if (BND.Intersects(ROADS))
                    {
                        Geometry GEO = BND.Difference(ROADS);
                        if (GEO != null)
                        {
                            for (int j = 0; j < GEO.NumGeometries; j++)
                            {
                                GEOLST.Add(GEO.GetGeometryN(j));
                            }
                        }
                    }
                }
                catch { }
            }
            return GEOLST;
        }


        /// <summary>
        /// Merges fields lying close together: each grows by MAXW, they are unioned, and the result
        /// shrinks by MAXW. Gaps narrower than 2·MAXW close: with MAXW = 4, fields 6 apart merge
        /// and fields 10 apart stay separate parts. Mitre joins keep outer corners sharp through
        /// the grow and shrink.
        /// </summary>
        public List<Geometry> AGK_UNION(List<MultiPolygon> LBND, double MAXW)
        {
            // SimplifyFactor = 1 lets the buffer simplify its input with a tolerance equal to the
            // buffer distance, so outline details smaller than about MAXW can be lost.
            BufferParameters BUFFERPARAMETERS = new BufferParameters()
            {
                IsSingleSided = false,
                EndCapStyle = EndCapStyle.Round,
                JoinStyle = JoinStyle.Mitre,
                SimplifyFactor = 1
            };

            List<Geometry> GEOLST = new List<Geometry>();

            foreach (MultiPolygon BND in LBND)
            {
                Geometry GEOBUFFER = BND.Buffer(MAXW, BUFFERPARAMETERS);
                if (GEOBUFFER != null)
                {
                    GEOLST.Add(GEOBUFFER);
                }
            }
            if (GEOLST.Count > 0)
            {
                Geometry GEO = GEOLST[0];
                for (int i = 1; i < GEOLST.Count; i++)
                {
                    GEO = GEO.Union(GEOLST[i]);
                }
                // Shrinking by the same MAXW restores the original edges wherever no gap was
                // bridged.
                GEO = GEO.Buffer(-MAXW, BUFFERPARAMETERS);
                // Always one geometry, which may hold several polygons.
                GEOLST = new List<Geometry>() { GEO };
            }
            return GEOLST;
        }



        //------------------------UTILIZAÇÃO DAS ÁREAS
        [CommandMethod("AGK-UTA")]
        public void join_fields()
        {
            Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Editor ed = doc.Editor;
            Database db = doc.Database;


            TypedValue[] tpval = { new TypedValue(0, "LWPOLYLINE") };
            SelectionFilter filter = new SelectionFilter(tpval);
            PromptSelectionResult res = ed.GetSelection();


            List<MultiPolygon> LBND = new List<MultiPolygon>();

            if (res.Status == PromptStatus.OK)
            {
                SelectionSet selSet = res.Value;

                Transaction trans = db.TransactionManager.StartTransaction();
                using (trans)
                {
                    try
                    {
                        System.Windows.Forms.Cursor.Current = Cursors.Default;

                        for (int i = 0; i < selSet.Count; i++)
                        {
                            ObjectId ID = selSet.GetObjectIds()[i];
                            Polyline POLY = trans.GetObject(ID, OpenMode.ForRead) as Polyline;
                            List<CoordinateList> LPTS = new List<CoordinateList>();
                            if (POLY != null)
                            {
                                CoordinateList COO = new CoordinateList();
                                for (int j = 0; j < POLY.NumberOfVertices; j++)
                                {
                                    COO.Add(new Coordinate(POLY.GetPoint2dAt(j).X, POLY.GetPoint2dAt(j).Y));
                                }
                                COO.Add(new Coordinate(POLY.GetPoint2dAt(0).X, POLY.GetPoint2dAt(0).Y));
                                if (COO.Count > 2)
                                {
                                    LPTS.Add(COO);
                                }
                                //PLINE MULTIPOLYGON
                                MultiPolygon MP = AGK_MPOLYGON(LPTS);
                                LBND.Add(MP);
                            }
                        }
                        if (LBND.Count > 0)
                        {
                            // Fields closer than 2 × 4 merge.
                            foreach (Geometry GEOUNION in AGK_UNION(LBND, 4))
                            for (int k = 0; k < GEOUNION.NumGeometries; k++)
                            {
                                Geometry GEO = GEOUNION.GetGeometryN(k);
                                var COORDS = GEO.Coordinates;
                                Point2dCollection LPTS = new Point2dCollection();
                                foreach (var COO in COORDS)
                                {
                                    LPTS.Add(new Point2d(COO.X, COO.Y));
                                }
                                PARALELISMO.CriaPlineLayer(LPTS, "0");
                            }

                        }




                        System.Windows.Forms.Cursor.Current = Cursors.Default;
                        trans.Commit();
                    }
                    catch (Autodesk.AutoCAD.Runtime.Exception ex)
                    {
                        MessageBox.Show(ex.Message.ToString());
                        trans.Abort();
                    }
                }
            }

        }


        //--------------------------OFFSET-----------------------------------

        public List<List<Coordinate>> AGK_FURROWS(List<Coordinate> COVER, List<List<Coordinate>> CANDIDATES, Coordinate COO)
        {
            // Clips the furrows in LST_FURROWS to the area picked by COO. That area is the union
            // of the candidate outlines containing COO, minus every other candidate, limited to
            // COVER. Returns one coordinate list per clipped piece, and nothing when no candidate
            // contains COO.
            List<List<Coordinate>> LG = new List<List<Coordinate>>();

            Polygon POLBND = new Polygon(new LinearRing(COVER.ToArray()));

            List<Polygon> PCOVER = new List<Polygon>();
            List<Polygon> POTHERS = new List<Polygon>();

            foreach (List<Coordinate> CANDIDATE in CANDIDATES)
            {
                Polygon POL = new Polygon(new LinearRing(CANDIDATE.ToArray()));

                if (IsPointInPolygon4(CANDIDATE.ToArray(), COO))
                {
                    PCOVER.Add(POL);
                }
                else
                {
                    POTHERS.Add(POL);
                }
            }

            if (PCOVER.Count > 0)
            {
                Geometry NEWCOVER = PCOVER[0];

                for (int i = 1; i < PCOVER.Count; i++)
                {
                    NEWCOVER = NEWCOVER.Union(PCOVER[i]);
                }

                if (POTHERS.Count > 0)
                {
                    for (int i = 0; i < POTHERS.Count; i++)
                    {
                        // Subtracting every other outline removes neighbours or islands that
                        // overlap the picked ones.
                        NEWCOVER = NEWCOVER.Difference(POTHERS[i]);
                    }
                }

                NEWCOVER = NEWCOVER.Intersection(POLBND);

                Point2dCollection LPTS = new Point2dCollection();
                foreach (Coordinate PT in NEWCOVER.Coordinates)
                {
                    LPTS.Add(new Point2d(PT.X, PT.Y));
                }
                PARALELISMO.CriaPlineLayer(LPTS, "0", true);

                foreach (Geometry GEOFURROW in LST_FURROWS)
                {
                    Geometry GEO = GEOFURROW.Intersection(NEWCOVER);
                    if (GEO != null)
                    {
                        for (int i = 0; i < GEO.NumGeometries; i++)
                        {
                            LG.Add((GEO.GetGeometryN(i).Coordinates).ToList());
                        }
                    }
                }

            }
            return LG;
        }


        /// <summary>
        /// Interactive furrow layout. The user picks one guide curve and clicks target points; each
        /// click redraws a preview outline at the clicked distance. After Enter, furrows are built
        /// every 3 units toward the last point, and closed polylines crossing the preview area are
        /// collected. Each click inside an area then draws the furrows clipped to it, and the
        /// preview is erased at the end.
        /// </summary>
        [CommandMethod("AGK-OFF")]
        public void agk_offset()
        {
            Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Editor ed = doc.Editor;
            Database db = doc.Database;

            ed.WriteMessage("Selecioone a curva: ");

            TypedValue[] tpval = { new TypedValue(0, "LWPOLYLINE") };
            PromptSelectionOptions pso = new PromptSelectionOptions();
            pso.SingleOnly = true;
            SelectionFilter filter = new SelectionFilter(tpval);
            PromptSelectionResult res = ed.GetSelection(pso, filter);

            List<CoordinateList> LBND = new List<CoordinateList>();

            List<Coordinate> LCURVE = new List<Coordinate>();
            CoordinateList CURVE = new CoordinateList();

            Point2dCollection PTS = new Point2dCollection();
            Point3dCollection PTS3D = new Point3dCollection();


            if (res.Status == PromptStatus.OK)
            {
                SelectionSet selSet = res.Value;

                PromptPointResult PR;
                PromptPointOptions ppo = new PromptPointOptions("");
                ppo.Message = "\nClique no destino: ";
                ppo.AllowNone = true;
                PR = doc.Editor.GetPoint(ppo);

                ObjectId RECID = ObjectId.Null;
                ObjectId CURVEID = ObjectId.Null;


                while (PR.Status == PromptStatus.OK)
                {
                    Point3d PT = PR.Value;

                    // Each click runs in its own committed transaction so the preview is in the
                    // drawing while the next point is requested.
                    Transaction trans = db.TransactionManager.StartTransaction();
                    using (trans)
                    {
                        try
                        {
                            System.Windows.Forms.Cursor.Current = Cursors.Default;

                            CURVEID = selSet.GetObjectIds()[0];
                            Polyline POLY = trans.GetObject(CURVEID, OpenMode.ForRead) as Polyline;
                            if (POLY != null)
                            {
                                CURVE = new CoordinateList();
                                for (int j = 0; j < POLY.NumberOfVertices; j++)
                                {
                                    CURVE.Add(new Coordinate(POLY.GetPoint2dAt(j).X, POLY.GetPoint2dAt(j).Y));
                                }
                                LineString TEMPSTRING = AGK_LINESTRING(CURVE);


                                // The previous preview is erased before the new one is drawn.
                                if (RECID != ObjectId.Null)
                                {
                                    Polyline TempPoly = trans.GetObject(RECID, OpenMode.ForWrite) as Polyline;
                                    TempPoly.Erase();
                                }


                                LCURVE = AGK_CVR_SBUFFER(TEMPSTRING, new Coordinate(PT.X, PT.Y));


                                PTS = new Point2dCollection();
                                PTS3D = new Point3dCollection();

                                foreach (Coordinate COO in LCURVE)
                                {
                                    PTS.Add(new Point2d(COO.X, COO.Y));
                                    PTS3D.Add(new Point3d(COO.X, COO.Y, 0));
                                }

                                RECID = PARALELISMO.CriaPlineLayer(PTS, "0", false);
                            }
                            System.Windows.Forms.Cursor.Current = Cursors.Default;
                            trans.Commit();
                        }
                        catch (Autodesk.AutoCAD.Runtime.Exception ex)
                        {
                            MessageBox.Show(ex.Message.ToString());
                            trans.Abort();
                        }
                    }

                    PR = doc.Editor.GetPoint(ppo);
                }

                // Uses the curve and the DIST_FURROWS of the last click.
                AGK_COVER_OFFSET(CURVE, 3);
                PromptSelectionResult ReSelect = null;
                // Closed lightweight polylines only: group 70 holds the polyline flags, where 1 is
                // closed and 129 is closed plus linetype generation (128).
                TypedValue[] tpval2 = {
                    new TypedValue(-4, "<AND"),
                    new TypedValue(0, "LWPOLYLINE"),
                    new TypedValue(-4, "<OR"),
                    new TypedValue(70, 1),
                    new TypedValue(70, 129),
                    new TypedValue(-4, "OR>"),
                    new TypedValue(-4, "AND>")};
                SelectionFilter filter2 = new SelectionFilter(tpval2);

                // The preview ring is the crossing polygon. Polygon selection finds only objects
                // visible in the current view.
                ReSelect = ed.SelectCrossingPolygon(PTS3D, filter2);

                if (ReSelect.Status == PromptStatus.OK)
                {
                    SelectionSet selSet2 = ReSelect.Value;

                    List<List<Coordinate>> LLCOORD = new List<List<Coordinate>>();

                    Transaction trans = db.TransactionManager.StartTransaction();
                    using (trans)
                    {
                        try
                        {
                            foreach (ObjectId ID in selSet2.GetObjectIds())
                            {
                                // The guide curve and the preview itself are not candidates.
                                if (ID != CURVEID && ID != RECID)
                                {
                                    Polyline POLY = trans.GetObject(ID, OpenMode.ForRead) as Polyline;
                                    List<Coordinate> LPTS = new List<Coordinate>();
                                    for (int j = 0; j < POLY.NumberOfVertices; j++)
                                    {
                                        LPTS.Add(new Coordinate(POLY.GetPoint2dAt(j).X, POLY.GetPoint2dAt(j).Y));
                                    }
                                    // Repeats the first vertex so the outline can become a
                                    // LinearRing.
                                    LPTS.Add(new Coordinate(POLY.GetPoint2dAt(0).X, POLY.GetPoint2dAt(0).Y));
                                    LLCOORD.Add(LPTS);
                                }
                            }
                        }
                        catch { }
                    }

                    ppo.Message = "\nClique dentro da área: ";
                    ppo.AllowNone = true;
                    PR = doc.Editor.GetPoint(ppo);

                    while (PR.Status == PromptStatus.OK)
                    {
                        Point3d PT = PR.Value;

                        var cugger = AGK_FURROWS(LCURVE, LLCOORD, new Coordinate(PT.X, PT.Y));

                        foreach (var COORDS in cugger)
                        {
                            Point2dCollection LPTS = new Point2dCollection();
                            foreach (var COO in COORDS)
                            {
                                LPTS.Add(new Point2d(COO.X, COO.Y));
                            }
                            PARALELISMO.CriaPlineLayer(LPTS, "0");
                        }






                        ppo.Message = "\nClique dentro da área: ";
                        ppo.AllowNone = true;
                        PR = doc.Editor.GetPoint(ppo);
                    }
                }

                Transaction trans0 = db.TransactionManager.StartTransaction();
                using (trans0)
                {
                    try
                    {

                        // If no preview was ever drawn, RECID is Null; the failure is caught
                        // and this transaction aborted.
                        Polyline TempPoly = trans0.GetObject(RECID, OpenMode.ForWrite) as Polyline;
                        TempPoly.Erase();

                        trans0.Commit();

                    }
                    catch
                    {
                        trans0.Abort();
                    }
                }

            }
        }


        [CommandMethod("AGK-OCV")]
        public void offset_cover()
        {
            Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Editor ed = doc.Editor;
            Database db = doc.Database;


            TypedValue[] tpval = { new TypedValue(0, "LWPOLYLINE") };
            SelectionFilter filter = new SelectionFilter(tpval);
            PromptSelectionResult res = ed.GetSelection();

            if (res.Status == PromptStatus.OK)
            {
                SelectionSet selSet = res.Value;
                TypedValue[] tpval2 = { new TypedValue(0, "LWPOLYLINE") };
                SelectionFilter filter2 = new SelectionFilter(tpval2);
                PromptSelectionResult res2 = ed.GetSelection();

                if (res2.Status == PromptStatus.OK)
                {
                    //LINE STRING
                    SelectionSet selSet2 = res2.Value;

                    Transaction trans = db.TransactionManager.StartTransaction();
                    using (trans)
                    {
                        try
                        {
                            System.Windows.Forms.Cursor.Current = Cursors.Default;

                            for (int i = 0; i < selSet.Count; i++)
                            {
                                ObjectId ID = selSet.GetObjectIds()[i];
                                Polyline POLY = trans.GetObject(ID, OpenMode.ForRead) as Polyline;
                                List<CoordinateList> LPTS = new List<CoordinateList>();
                                if (POLY != null)
                                {
                                    CoordinateList COO = new CoordinateList();
                                    for (int j = 0; j < POLY.NumberOfVertices; j++)
                                    {
                                        COO.Add(new Coordinate(POLY.GetPoint2dAt(j).X, POLY.GetPoint2dAt(j).Y));
                                    }
                                    COO.Add(new Coordinate(POLY.GetPoint2dAt(0).X, POLY.GetPoint2dAt(0).Y));
                                    if (COO.Count > 2)
                                    {
                                        LPTS.Add(COO);
                                    }
                                    //PLINE MULTIPOLYGON
                                    MultiPolygon MP = AGK_MPOLYGON(LPTS);

                                    for (int R2 = 0; R2 < selSet2.Count; R2++)
                                    {
                                        ObjectId ID2 = selSet2.GetObjectIds()[R2];
                                        Polyline POLY2 = trans.GetObject(ID2, OpenMode.ForRead) as Polyline;
                                        List<CoordinateList> LPTS2 = new List<CoordinateList>();
                                        if (POLY2 != null)
                                        {
                                            CoordinateList COO2 = new CoordinateList();
                                            for (int j = 0; j < POLY2.NumberOfVertices; j++)
                                            {
                                                COO2.Add(new Coordinate(POLY2.GetPoint2dAt(j).X, POLY2.GetPoint2dAt(j).Y));
                                            }
                                            LineString LSTR = AGK_LINESTRING(COO2);

                                            // Every curve runs against every field, so F fields
                                            // and C curves give F × C band sets.
                                            foreach (Geometry GEO in AGK_CVR_MBUFFER(MP, LSTR, 3))
                                            {
                                                var COORDS = GEO.Coordinates;
                                                Point2dCollection LPTS9 = new Point2dCollection();
                                                foreach (var COO9 in COORDS)
                                                {
                                                    LPTS9.Add(new Point2d(COO9.X, COO9.Y));
                                                }
                                                PARALELISMO.CriaPlineLayer(LPTS9, "0");
                                            }
                                        }
                                    }
                                }
                            }
                            System.Windows.Forms.Cursor.Current = Cursors.Default;
                            trans.Commit();
                        }
                        catch (Autodesk.AutoCAD.Runtime.Exception ex)
                        {
                            MessageBox.Show(ex.Message.ToString());
                            trans.Abort();
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Even-odd ray test: counts the edges crossed by a horizontal ray to the left of
        /// testPoint. The half-open test (&lt; at one end, &gt;= at the other) counts a vertex
        /// lying exactly at testPoint.Y once, not twice. j starts at the last vertex, so an open
        /// array is closed implicitly, and a closed array's zero-length last edge never passes the
        /// Y test. Points exactly on an edge may fall either way.
        /// </summary>
        public static bool IsPointInPolygon4(Coordinate[] polygon, Coordinate testPoint)
        {
            bool result = false;
            int j = polygon.Count() - 1;
            for (int i = 0; i < polygon.Count(); i++)
            {
                if (polygon[i].Y < testPoint.Y && polygon[j].Y >= testPoint.Y || polygon[j].Y < testPoint.Y && polygon[i].Y >= testPoint.Y)
                {
                    if (polygon[i].X + (testPoint.Y - polygon[i].Y) / (polygon[j].Y - polygon[i].Y) * (polygon[j].X - polygon[i].X) < testPoint.X)
                    {
                        result = !result;
                    }
                }
                j = i;
            }
            return result;
        }







        //-----------------------CONEXÃO DOS SEGMENTOS----------------------------
        [CommandMethod("AGK-CON")]
        public void connect_lines()
        {
            Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Editor ed = doc.Editor;
            Database db = doc.Database;

            ed.WriteMessage("\nSelecione os segmentos: ");
            TypedValue[] tpval = { new TypedValue(0, "LWPOLYLINE") };
            SelectionFilter filter = new SelectionFilter(tpval);
            PromptSelectionResult res = ed.GetSelection();


            List<List<Coordinate>> LECOORDS = new List<List<Coordinate>>();

            if (res.Status == PromptStatus.OK)
            {
                SelectionSet selSet = res.Value;
                Transaction trans = db.TransactionManager.StartTransaction();
                using (trans)
                {
                    try
                    {
                        System.Windows.Forms.Cursor.Current = Cursors.Default;

                        List<List<Coordinate>> WORLDCOORDS = new List<List<Coordinate>>();

                        for (int i = 0; i < selSet.Count; i++)
                        {
                            ObjectId ID = selSet.GetObjectIds()[i];
                            Polyline POLY = trans.GetObject(ID, OpenMode.ForRead) as Polyline;
                            if (POLY != null)
                            {
                                // Only the start and end of each polyline are kept; inner vertices
                                // are not carried into the joined result.
                                Coordinate COO1 = new Coordinate(POLY.StartPoint.X, POLY.StartPoint.Y);
                                Coordinate COO2 = new Coordinate(POLY.EndPoint.X, POLY.EndPoint.Y);
                                WORLDCOORDS.Add(new List<Coordinate> { COO1, COO2 });
                            }
                        }


                        List<List<Coordinate>> COORDS = new List<List<Coordinate>>();
                        List<Coordinate> TEMPCOORDS = new List<Coordinate>();


                        // Same chaining as join_lines, applied to WORLDCOORDS.
                        while (WORLDCOORDS.Count > 0)
                        {
                            //Primeira interação cria o primeiro trecho
                            if (TEMPCOORDS.Count == 0)
                            {
                                TEMPCOORDS = new List<Coordinate>() { WORLDCOORDS[0][0], WORLDCOORDS[0][1] };
                                WORLDCOORDS.RemoveAt(0);
                            }


                            //Adicionar na frente do vetor
                            bool ADD = false;
                            for (int j = 0; j < WORLDCOORDS.Count; j++)
                            {
                                List<Coordinate> TEMPCOORD = new List<Coordinate>() { WORLDCOORDS[j][0], WORLDCOORDS[j][1] };

                                if (TEMPCOORD[0].X.ToString("0.0000") + TEMPCOORD[0].Y.ToString("0.0000") == TEMPCOORDS[0].X.ToString("0.0000") + TEMPCOORDS[0].Y.ToString("0.0000"))
                                {
                                    TEMPCOORDS.Insert(0, TEMPCOORD[1]);
                                    ADD = true;
                                }
                                else if (TEMPCOORD[1].X.ToString("0.0000") + TEMPCOORD[1].Y.ToString("0.0000") == TEMPCOORDS[0].X.ToString("0.0000") + TEMPCOORDS[0].Y.ToString("0.0000"))
                                {
                                    TEMPCOORDS.Insert(0, TEMPCOORD[0]);
                                    ADD = true;
                                }
                                else if (TEMPCOORD[0].X.ToString("0.0000") + TEMPCOORD[0].Y.ToString("0.0000") == TEMPCOORDS.Last().X.ToString("0.0000") + TEMPCOORDS.Last().Y.ToString("0.0000"))
                                {
                                    TEMPCOORDS.Add(TEMPCOORD[1]);
                                    ADD = true;
                                }
                                else if (TEMPCOORD[1].X.ToString("0.0000") + TEMPCOORD[1].Y.ToString("0.0000") == TEMPCOORDS.Last().X.ToString("0.0000") + TEMPCOORDS.Last().Y.ToString("0.0000"))
                                {
                                    TEMPCOORDS.Add(TEMPCOORD[0]);
                                    ADD = true;
                                }

                                if (ADD)
                                {
                                    WORLDCOORDS.RemoveAt(j);
                                    break;
                                }
                            }
                            if (!ADD)
                            {
                                if (TEMPCOORDS.Count > 0)
                                {
                                    COORDS.Add(TEMPCOORDS);
                                }
                                TEMPCOORDS = new List<Coordinate>();
                            }
                        }

                        if (TEMPCOORDS.Count > 0)
                        {
                            COORDS.Add(TEMPCOORDS);
                        }



                        AGK_DRAW_POLYLINE(COORDS);


                        System.Windows.Forms.Cursor.Current = Cursors.Default;
                        trans.Commit();
                    }
                    catch (Autodesk.AutoCAD.Runtime.Exception ex)
                    {
                        MessageBox.Show(ex.Message.ToString());
                        trans.Abort();
                    }
                }
            }
        }



        /// <summary>
        /// Chains two-point segments whose ends meet into polylines; COORDS is left empty.
        /// Endpoints are matched by their text at 4 decimals: 10.00004 and 9.99996 both read
        /// 10.0000 and join, while 10.00004 and 10.00006 read 10.0000 and 10.0001 and do not.
        /// </summary>
        public List<List<Coordinate>> join_lines(List<List<Coordinate>> COORDS)
        {
            List<List<Coordinate>> WCOOR = new List<List<Coordinate>>();

            List<Coordinate> TEMPCOORDS = new List<Coordinate>();

            // One chain grows at a time. After each attachment the scan restarts; when a full scan
            // attaches nothing, the chain is closed and the next one starts from the first unused
            // segment. n segments take on the order of n² comparisons.
            while (COORDS.Count > 0)
            {
                //Primeira interação cria o primeiro trecho
                if (TEMPCOORDS.Count == 0)
                {
                    TEMPCOORDS = new List<Coordinate>() { COORDS[0][0], COORDS[0][1] };
                    COORDS.RemoveAt(0);
                }


                //Adicionar na frente do vetor
                bool ADD = false;
                for (int j = 0; j < COORDS.Count; j++)
                {
                    List<Coordinate> TEMPCOORD = new List<Coordinate>() { COORDS[j][0], COORDS[j][1] };

                    // Only the first two coordinates of each entry are read; the four tests try
                    // the chain's front, then its back, and the first match wins.
                    if (TEMPCOORD[0].X.ToString("0.0000") + TEMPCOORD[0].Y.ToString("0.0000") == TEMPCOORDS[0].X.ToString("0.0000") + TEMPCOORDS[0].Y.ToString("0.0000"))
                    {
                        TEMPCOORDS.Insert(0, TEMPCOORD[1]);
                        ADD = true;
                    }
                    else if (TEMPCOORD[1].X.ToString("0.0000") + TEMPCOORD[1].Y.ToString("0.0000") == TEMPCOORDS[0].X.ToString("0.0000") + TEMPCOORDS[0].Y.ToString("0.0000"))
                    {
                        TEMPCOORDS.Insert(0, TEMPCOORD[0]);
                        ADD = true;
                    }
                    else if (TEMPCOORD[0].X.ToString("0.0000") + TEMPCOORD[0].Y.ToString("0.0000") == TEMPCOORDS.Last().X.ToString("0.0000") + TEMPCOORDS.Last().Y.ToString("0.0000"))
                    {
                        TEMPCOORDS.Add(TEMPCOORD[1]);
                        ADD = true;
                    }
                    else if (TEMPCOORD[1].X.ToString("0.0000") + TEMPCOORD[1].Y.ToString("0.0000") == TEMPCOORDS.Last().X.ToString("0.0000") + TEMPCOORDS.Last().Y.ToString("0.0000"))
                    {
                        TEMPCOORDS.Add(TEMPCOORD[0]);
                        ADD = true;
                    }

                    if (ADD)
                    {
                        COORDS.RemoveAt(j);
                        break;
                    }
                }
                if (!ADD)
                {
                    if (TEMPCOORDS.Count > 0)
                    {
                        WCOOR.Add(TEMPCOORDS);
                    }
                    TEMPCOORDS = new List<Coordinate>();
                }
            }

            // The last chain is still open when COORDS runs out and is added here.
            if (TEMPCOORDS.Count > 0)
            {
                WCOOR.Add(TEMPCOORDS);
            }

            return WCOOR;
        }





        //-----------------------------AMOSTRAGEM-----------------------------

        [CommandMethod("AGK-SMP")]
        public void pline_sampling()
        {
            Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Editor ed = doc.Editor;
            Database db = doc.Database;

            ed.WriteMessage("\nSelecione os segmentos: ");
            TypedValue[] tpval = { new TypedValue(0, "LWPOLYLINE") };
            SelectionFilter filter = new SelectionFilter(tpval);
            PromptSelectionResult res = ed.GetSelection();

            if (res.Status == PromptStatus.OK)
            {
                SelectionSet selSet = res.Value;
                Transaction trans = db.TransactionManager.StartTransaction();
                using (trans)
                {
                    try
                    {
                        System.Windows.Forms.Cursor.Current = Cursors.Default;

                        List<Coordinate> LPTS = new List<Coordinate>();
                        // Vertices of all selected polylines are joined into one path in selection
                        // order.
                        for (int i = 0; i < selSet.Count; i++)
                        {
                            ObjectId ID = selSet.GetObjectIds()[i];
                            Polyline POLY = trans.GetObject(ID, OpenMode.ForRead) as Polyline;
                            if (POLY != null)
                            {
                                for (int j = 0; j < POLY.NumberOfVertices; j++)
                                {
                                    LPTS.Add(new Coordinate(POLY.GetPoint2dAt(j).X, POLY.GetPoint2dAt(j).Y));
                                }
                            }
                        }

                        // Samples about every 60 units; the points are drawn and then smoothed.
                        List<Coordinate> PTSSAMP2 = AGK_CURVE_SAMPLE(LPTS, 60);
                        foreach (var PT in PTSSAMP2) { PARALELISMO.CriaPonto(new Point3d(PT[0], PT[1], 0)); }
                        AGK_SPL_BY_POINTS(PTSSAMP2);






                        System.Windows.Forms.Cursor.Current = Cursors.Default;
                        trans.Commit();
                    }
                    catch (Autodesk.AutoCAD.Runtime.Exception ex)
                    {
                        MessageBox.Show(ex.Message.ToString());
                        trans.Abort();
                    }
                }
            }
        }


        /// <summary>
        /// Draws a smooth polyline through PONTOS by cubic interpolation of each span. At the ends,
        /// the missing neighbours are replaced by the end points themselves. t takes 0 and 0.5, so
        /// each span adds its start point and its midpoint.
        /// </summary>
        public void AGK_SPL_BY_POINTS(List<Coordinate> PONTOS)
        {
            Point2dCollection lpts = new Point2dCollection();

            Coordinate[] LPTS = new Coordinate[4];

            double LIGPTX = 0.0;
            double LIGPTY = 0.0;

            for (int j = 0; j < PONTOS.Count - 1; j++)
            {
                try
                {
                    int P0 = j - 1;
                    if (j - 1 < 0) { P0 = 0; }
                    int P1 = j;
                    int P2 = j + 1;
                    int P3 = j + 2;
                    if (j + 2 > PONTOS.Count - 1) { P3 = PONTOS.Count - 1; }

                    for (double t = 0.0; t < 1.0; t += 0.5)
                    {
                        LIGPTX = CubicInterpolate(PONTOS[P0].X, PONTOS[P1].X, PONTOS[P2].X, PONTOS[P3].X, t);
                        LIGPTY = CubicInterpolate(PONTOS[P0].Y, PONTOS[P1].Y, PONTOS[P2].Y, PONTOS[P3].Y, t);
                        lpts.Add(new Point2d(LIGPTX, LIGPTY));
                    }
                }
                catch
                {
                    MessageBox.Show(j.ToString());
                }
            }

            if (PONTOS.Count > 1) { lpts.Add(new Point2d(PONTOS.Last().X, PONTOS.Last().Y)); }

            PARALELISMO.CriaPlineLayer(lpts, "0");
        }



        public void AGK_DRAW_POLYLINE(List<List<Coordinate>> LLPTS)
        {
            foreach (List<Coordinate> LPTL in LLPTS)
            {
                Coordinate[] LPTS = new Coordinate[LPTL.Count];
                Point2dCollection PTCOLL = new Point2dCollection();

                int l = 0;
                foreach (Coordinate COOO in LPTL)
                {
                    LPTS[l] = COOO;
                    PTCOLL.Add(new Point2d(COOO.X, COOO.Y));
                    l++;
                }



                PARALELISMO.CriaPlineLayer(PTCOLL, "0");
            }
        }

        /// <summary>
        /// Resamples the path at an even step near SPC, keeping the first and last input points.
        /// The step is adjusted so it divides the length evenly: length 250 with SPC = 60 gives 250
        /// / 4 = 62.5. A path shorter than SPC gives a zero divisor and an infinite step, so only
        /// the two ends are returned. Needs at least one point.
        /// </summary>
        public List<Coordinate> AGK_CURVE_SAMPLE(List<Coordinate> LPTS, double SPC)
        {
            double TOTDIS = 0.0;
            List<List<double>> LSEG = new List<List<double>>();
            for (int i = 0; i < LPTS.Count - 1; i++)
            {
                double DIS = Math.Sqrt(Math.Pow(LPTS[i + 1].X - LPTS[i].X, 2.0) + Math.Pow(LPTS[i + 1].Y - LPTS[i].Y, 2.0));
                TOTDIS += DIS;
                double ANG = Math.Atan2(LPTS[i + 1].Y - LPTS[i].Y, LPTS[i + 1].X - LPTS[i].X);
                // Each entry holds the cumulative length at the segment's end, its direction, and
                // its end point.
                LSEG.Add(new List<double>() { TOTDIS, ANG, LPTS[i + 1].X, LPTS[i + 1].Y });
            }

            List<Coordinate> LCOORDS = new List<Coordinate>() { LPTS[0] };
            SPC = TOTDIS / Math.Truncate(TOTDIS / SPC);
            double DIST = SPC;

            for (int s = 0; s < LSEG.Count; s++)
            {
                while (DIST <= LSEG[s][0])
                {
                    // Samples are measured back from the segment's end, since DIST minus the
                    // cumulative length is zero or negative. Example: a segment ending at
                    // cumulative 80 with DIST = 62.5 puts the sample 17.5 before that end.
                    LCOORDS.Add(PolarPoint(new Coordinate(LSEG[s][2], LSEG[s][3]), LSEG[s][1], DIST - LSEG[s][0]));
                    DIST += SPC;
                }
                if (DIST > LSEG.Last()[0])
                {
                    break;
                }
            }
            // When the step divides the length exactly, the last sample already equals this point,
            // so it can appear twice.
            LCOORDS.Add(LPTS.Last());
            return LCOORDS;
        }

        public static Coordinate PolarPoint(Coordinate pPt, double dAng, double dDis)
        {
            return new Coordinate(pPt.X + dDis * Math.Cos(dAng), pPt.Y + dDis * Math.Sin(dAng));
        }

        /// <summary>
        /// Cubic that passes through y1 at mu = 0 and y2 at mu = 1, shaped by the outer points y0
        /// and y3. Example: y = 0, 1, 2, 3 and mu = 0.5 give a0 = 2, a1 = -3, a2 = 2, a3 = 1 and
        /// the value 1.5, the straight-line result.
        /// </summary>
        private double CubicInterpolate(double y0, double y1, double y2, double y3, double mu)
        {
            double a0, a1, a2, a3;
            double mu2 = mu * mu;
            a0 = y3 - y2 - y0 + y1;
            a1 = y0 - y1 - a0;
            a2 = y2 - y0;
            a3 = y1;
            return (a0 * mu * mu2 + a1 * mu2 + a2 * mu + a3);
        }

        /// <summary>
        /// Cubic Bézier in polynomial form: t = 0 gives p0 and t = 1 gives p3; p1 and p2 pull the
        /// curve but are not passed through.
        /// </summary>
        private Coordinate GetPoint(double t, Coordinate p0, Coordinate p1, Coordinate p2, Coordinate p3)
        {
            double ax = 3.0 * (p1.X - p0.X);
            double ay = 3.0 * (p1.Y - p0.Y);
            double bx = 3.0 * (p2.X - p1.X) - ax;
            double by = 3.0 * (p2.Y - p1.Y) - ay;
            double cx = p3.X - p0.X - ax - bx;
            double cy = p3.Y - p0.Y - ay - by;

            double tHt = t * t * t; // t hight t
            double tSt = t * t; // t square of t

            double posx = (cx * tHt + bx * tSt + ax * t + p0.X);
            double posy = (cy * tHt + by * tSt + ay * t + p0.Y);
            return new Coordinate(posx, posy);
        }



        /// <summary>
        /// Suaviza a curva com spline, foi utilizado formula de interpolacao por bezier
        /// </summary>
        /// <param name="COORDS">Coordenadas da linha</param>
        /// <param name="SPCSAMPLES">Distância de amostragem para a interpolação - DEVE SER GRANDE pois ele corta no ponto mais próximo</param>
        /// <param name="MINSPC">Distância mínima entre pontos na amostragem da curva</param>
        /// <param name="MAXSPC">Distância máxima na amostragem entre os pontos</param>
        /// <param name="MINANG">Ângulo mínimo de amostragem entre os trechos</param>
        /// <param name="LENFAC">Fator de comprimento igual a 1 = 100%</param>
        /// <returns></returns>
        private List<Coordinate> Smooth_Curve(List<Coordinate> COORDS, double SPCSAMPLES, double MINSPC, double MAXSPC, double MINANG, double LENFAC)
        {
            Geometry LINE = new LineString(COORDS.ToArray());
            // The segment count is rounded up to a multiple of 4. Example: length 530 and
            // SPCSAMPLES 50 give 10, remainder 2, so 12 segments of about 44.17.
            int QTD = Convert.ToInt32(Math.Truncate(LINE.Length / SPCSAMPLES));
            int MOD = 0;
            int DIV = Math.DivRem(QTD, 4, out MOD);

            if (MOD > 0)
            {
                QTD = QTD + (4 - MOD);
            }
            SPCSAMPLES = LINE.Length / QTD;

            List<List<Coordinate>> LPTS = new List<List<Coordinate>>();

            COORDS = AGK_CURVE_SAMPLE(COORDS, SPCSAMPLES);

            // Each Bézier uses four consecutive samples, and the next one starts on the last of
            // them (step 3).
            for (int i = 0; i < COORDS.Count; i = i + 3)
            {
                int P0 = i;
                int P1 = i + 1;
                int P2 = i + 2;
                int P3 = i + 3;
                List<Coordinate> INTER = new List<Coordinate>();
                // Near the end fewer than four samples may remain; the index error is caught and
                // only the first of them is kept.
                try
                {
                    for (double j = 0; j <= 1; j += 0.05)
                    {
                        Coordinate TEMP = GetPoint(j, COORDS[P0], COORDS[P1], COORDS[P2], COORDS[P3]);
                        INTER.Add(TEMP);
                    }
                }
                catch
                {
                    INTER.Add(new Coordinate(COORDS[P0]));
                }
                LPTS.Add(INTER);
            }


            //--------------------------------------------------
            //Esta das conexões com extremidade

            List<Coordinate> LG = new List<Coordinate>();
            // Neighbouring pieces are stitched. The previous piece loses its last two points, and
            // every piece after the first also loses its first two. In their place goes a short
            // Bézier from those last two points into the first two of the next piece.
            for (int i = 1; i < LPTS.Count; i++)
            {
                // Pieces of three points or fewer, including the single-point ones, are left out.
                if (LPTS[i - 1].Count > 3)
                {
                    try
                    {
                        List<Coordinate> TEMPCOORDS = LPTS[i - 1].GetRange(0, LPTS[i - 1].Count - 2);
                        if (i > 1) { TEMPCOORDS = TEMPCOORDS.GetRange(2, TEMPCOORDS.Count - 2); }
                        Coordinate P0 = LPTS[i - 1][LPTS[i - 1].Count - 2];
                        Coordinate P1 = LPTS[i - 1][LPTS[i - 1].Count - 1];
                        Coordinate P2 = LPTS[i][0];
                        Coordinate P3 = LPTS[i][1];

                        List<Coordinate> INTER = new List<Coordinate>();

                        // Adding 0.1 ten times gives just under 1, so 11 points are made and t = 1
                        // itself is not reached.
                        for (double j = 0; j <= 1; j += 0.1)
                        {
                            Coordinate TEMP = GetPoint(j, P0, P1, P2, P3);
                            INTER.Add(TEMP);
                        }

                        LG.AddRange(TEMPCOORDS);
                        LG.AddRange(INTER);
                    }
                    catch
                    {
                        LG.AddRange(LPTS[i - 1].GetRange(2, LPTS[i - 1].Count - 2));
                    }
                }

            }
            LG.Add(COORDS.Last());
            // Final pass thins the dense points to steps between MINSPC and MAXSPC.
            LG = AGKSampleCurve(LG, MINSPC, MAXSPC, MINANG, LENFAC);
            return LG;
        }



        /// <summary>
        /// Walks the curve and places points at steps from MAXSPC down to MINSPC in 0.1 decrements.
        /// A step is accepted when the included angle at the last placed point is at least MINANG
        /// (180 being straight) and the chord is at least LENFAC of the walked length. Because the
        /// loop runs from long to short, the shortest accepted step wins. If none is accepted, the
        /// straightest candidate is used; if no candidate lies on the curve, the end point closes
        /// it.
        /// </summary>
        private static List<Coordinate> AGKSampleCurve(List<Coordinate> LPTS, double MINSPC, double MAXSPC, double MINANG, double LENFAC)
        {
            List<Coordinate> LCRV = new List<Coordinate>();

            double LENGHT = new LineString(LPTS.ToArray()).Length;

            LCRV.Add(LPTS[0]);
            double CONT = 0.0;
            // Degrees to radians: 178 becomes about 3.107.
            MINANG = MINANG / 180 * Math.PI;

            while (CONT < LENGHT)
            {
                Coordinate TEMP0 = LCRV.Count > 1 ? LCRV[LCRV.Count - 2] : new Coordinate(0, 0);
                if (CONT == 0)
                {
                    double ANG = angpts(LPTS[1], LPTS[0]);
                    TEMP0 = PolarPoint(LPTS[0], ANG, 1);
                }
                Coordinate P1 = LCRV.Last();
                Coordinate P10 = new Coordinate(0, 0);
                double SPCP10 = MAXSPC;
                Coordinate MINPT = new Coordinate(0, 0);
                double MINANGLE = 0.0;
                double SPCMINANGLE = MAXSPC;
                for (double i = MAXSPC; i >= MINSPC; i = i - 0.1)
                {
                    if (CONT + i < LENGHT)
                    {
                        Coordinate TEMP2 = GetPointAtDist(LPTS, CONT + i);
                        // GetPointAtDist returns (0,0) past the end; any point with X exactly 0 is
                        // taken as that marker.
                        if (TEMP2.X != 0)
                        {
                            double LIGANGLE = included_angle(TEMP0, P1, TEMP2);

                            if (LIGANGLE > MINANGLE)
                            {
                                MINANGLE = LIGANGLE;
                                MINPT = TEMP2;
                                SPCMINANGLE = i;
                            }
                            if (LIGANGLE >= MINANG && DistPts(P1, TEMP2) / i >= LENFAC)
                            {
                                P10 = TEMP2;
                                SPCP10 = i;
                            }
                        }
                    }
                }
                if (P10.X != 0)
                {
                    LCRV.Add(P10);
                    // With MINSPC > 0, CONT grows every round or jumps to the length, so the loop
                    // ends.
                    CONT += SPCP10;
                }
                else if (MINANGLE > 0)
                {
                    LCRV.Add(MINPT);
                    CONT += SPCMINANGLE;
                }
                else
                {
                    LCRV.Add(LPTS.Last());
                    CONT = LENGHT;
                }
            }
            return LCRV;
        }



        [CommandMethod("bnm")]
        public void bezier_spline()
        {
            Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Editor ed = doc.Editor;
            Database db = doc.Database;

            ed.WriteMessage("\nSelecione as curvas: ");
            TypedValue[] tpval = { new TypedValue(0, "LWPOLYLINE") };
            SelectionFilter filter = new SelectionFilter(tpval);
            PromptSelectionResult res = ed.GetSelection();

            if (res.Status == PromptStatus.OK)
            {
                SelectionSet selSet = res.Value;
                Transaction trans = db.TransactionManager.StartTransaction();
                using (trans)
                {
                    try
                    {
                        System.Windows.Forms.Cursor.Current = Cursors.Default;

                        for (int i = 0; i < selSet.Count; i++)
                        {
                            ObjectId ID = selSet.GetObjectIds()[i];
                            Polyline POLY = trans.GetObject(ID, OpenMode.ForRead) as Polyline;
                            if (POLY != null)
                            {
                                List<Coordinate> LPTS = new List<Coordinate>();
                                for (int j = 0; j < POLY.NumberOfVertices; j++)
                                {
                                    LPTS.Add(new Coordinate(POLY.GetPoint2dAt(j).X, POLY.GetPoint2dAt(j).Y));
                                }
                                Point2dCollection LIG = new Point2dCollection();
                                foreach (var PT in Smooth_Curve(LPTS, 50, 1.5, 10, 178, 0.95))
                                {
                                    LIG.Add(new Point2d(PT.X, PT.Y));
                                }
                                PARALELISMO.CriaPlineLayer(LIG, "0");
                            }
                        }
                        trans.Commit();
                    }
                    catch (Autodesk.AutoCAD.Runtime.Exception ex)
                    {
                        MessageBox.Show(ex.Message.ToString());
                        trans.Abort();
                    }
                }
            }
        }



        [CommandMethod("ligga")]
        public void lig_agk()
        {
            Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Editor ed = doc.Editor;
            Database db = doc.Database;

            ed.WriteMessage("\nSelecione as curvas: ");
            TypedValue[] tpval = { new TypedValue(0, "LWPOLYLINE") };
            SelectionFilter filter = new SelectionFilter(tpval);
            PromptSelectionResult res = ed.GetSelection();

            if (res.Status == PromptStatus.OK)
            {
                SelectionSet selSet = res.Value;
                Transaction trans = db.TransactionManager.StartTransaction();
                using (trans)
                {
                    try
                    {
                        System.Windows.Forms.Cursor.Current = Cursors.Default;

                        List<List<Coordinate>> WORLDCOORDS = new List<List<Coordinate>>();

                        for (int i = 0; i < selSet.Count; i++)
                        {
                            ObjectId ID = selSet.GetObjectIds()[i];
                            Polyline POLY = trans.GetObject(ID, OpenMode.ForRead) as Polyline;
                            if (POLY != null)
                            {
                                List<Coordinate> LPTS = new List<Coordinate>();
                                for (int j = 0; j < POLY.NumberOfVertices; j++)
                                {
                                    LPTS.Add(new Coordinate(POLY.GetPoint2dAt(j).X, POLY.GetPoint2dAt(j).Y));
                                }
                                WORLDCOORDS.Add(LPTS);
                            }
                        }
                        foreach (List<Coordinate> L in connect_furrows(WORLDCOORDS, 10, 0.1))
                        {
                            Point2dCollection LIG = new Point2dCollection();
                            foreach (Coordinate COO in L)
                            {
                                LIG.Add(new Point2d(COO.X, COO.Y));
                            }
                            PARALELISMO.CriaPlineLayer(LIG, "0");
                        }
                        trans.Commit();
                    }
                    catch (Autodesk.AutoCAD.Runtime.Exception ex)
                    {
                        MessageBox.Show(ex.Message.ToString());
                        trans.Abort();
                    }
                }
            }
        }





        /// <summary>
        /// Joins lines whose ends lie within MAXDIS and line up. Alignment is tested at RETA1's
        /// end: |sin| of the included angle below 0.05 means within about 2.9° of straight, or of
        /// folding back. Example: 178° gives sin ≈ 0.035 and joins, 175° gives ≈ 0.087 and does
        /// not. The input lists are reversed and extended in place, and each line joins at most one
        /// partner per call.
        /// </summary>
        private static List<List<Coordinate>> connect_furrows(List<List<Coordinate>> LLPTS, double MAXDIS, double MINANG)
        {
            List<List<Coordinate>> WCOOR = new List<List<Coordinate>>();
            List<List<Coordinate>> WLINE = new List<List<Coordinate>>();
            for (int i = 0; i < LLPTS.Count; i++)
            {
                List<Coordinate> RETA1 = LLPTS[i];
                bool LIG = false;

                for (int j = i + 1; j < LLPTS.Count; j++)
                {
                    List<Coordinate> RETA2 = LLPTS[j];
                    if (RETA1 != RETA2) //evitar comparar a mesma reta
                    {
                        List<Coordinate> TEMP = new List<Coordinate>(); //linha temporária

                        //justifica pois estão alinhados (sen1 = sen(90 - angulo))
                        if (DistPts(RETA1[0], RETA2[0]) <= MAXDIS)
                        {
                            bool Alinhados = Math.Abs(Math.Sin(included_angle(RETA1[1], RETA1[0], RETA2[0]))) < 0.05;
                            if (Alinhados)
                            {
                                // Start meets start: RETA2 is reversed so the result runs from
                                // RETA2's far end through the joint into RETA1.
                                RETA2.Reverse();
                                RETA2.AddRange(RETA1);
                                WCOOR.Add(RETA2);
                                LLPTS.RemoveAt(j);
                                LIG = true;
                                break;
                            }
                        }
                        else if (DistPts(RETA1[0], RETA2.Last()) <= MAXDIS)
                        {
                            bool Alinhados = Math.Abs(Math.Sin(included_angle(RETA1[1], RETA1[0], RETA2.Last()))) < 0.05;
                            if (Alinhados)
                            {
                                // Start meets RETA2's end: RETA2 comes first and RETA1 continues
                                // it.
                                RETA2.AddRange(RETA1);
                                WCOOR.Add(RETA2);
                                LLPTS.RemoveAt(j);
                                LIG = true;
                                break;
                            }
                        }
                        else if (DistPts(RETA1.Last(), RETA2[0]) <= MAXDIS)
                        {
                            bool Alinhados = Math.Abs(Math.Sin(included_angle(RETA1[RETA1.Count - 2], RETA1.Last(), RETA2[0]))) < 0.05;
                            if (Alinhados)
                            {
                                // RETA1's end meets RETA2's start: RETA2 continues RETA1.
                                RETA1.AddRange(RETA2);
                                WCOOR.Add(RETA1);
                                LLPTS.RemoveAt(j);
                                LIG = true;
                                break;
                            }
                        }
                        else if (DistPts(RETA1.Last(), RETA2.Last()) <= MAXDIS && Math.Abs(Math.Sin(included_angle(RETA1[RETA1.Count - 2], RETA1.Last(), RETA2.Last()))) < 0.05)
                        {
                            // End meets end: RETA2 is reversed and appended to RETA1.
                            RETA2.Reverse();
                            RETA1.AddRange(RETA2);
                            WCOOR.Add(RETA1);
                            LLPTS.RemoveAt(j);
                            LIG = true;
                            break;
                        }
                    }
                }
                if (!LIG)
                {
                    WCOOR.Add(RETA1);
                }
            }
            return WCOOR;
        }

        [CommandMethod("ooo")]
        public void offset_curve()
        {
            Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Editor ed = doc.Editor;
            Database db = doc.Database;

            ed.WriteMessage("\nSelecione as curvas: ");
            TypedValue[] tpval = { new TypedValue(0, "LWPOLYLINE") };
            SelectionFilter filter = new SelectionFilter(tpval);
            PromptSelectionResult res = ed.GetSelection();

            if (res.Status == PromptStatus.OK)
            {
                SelectionSet selSet = res.Value;
                Transaction trans = db.TransactionManager.StartTransaction();
                using (trans)
                {
                    try
                    {
                        System.Windows.Forms.Cursor.Current = Cursors.Default;

                        for (int i = 0; i < selSet.Count; i++)
                        {
                            ObjectId ID = selSet.GetObjectIds()[i];
                            Polyline POLY = trans.GetObject(ID, OpenMode.ForRead) as Polyline;
                            if (POLY != null)
                            {
                                List<Coordinate> LPTS = new List<Coordinate>();
                                for (int j = 0; j < POLY.NumberOfVertices; j++)
                                {
                                    LPTS.Add(new Coordinate(POLY.GetPoint2dAt(j).X, POLY.GetPoint2dAt(j).Y));
                                }
                                Point2dCollection LIG = new Point2dCollection();
                                foreach (var PT in AgkOffset(LPTS, -3))
                                {
                                    LIG.Add(new Point2d(PT.X, PT.Y));
                                }
                                PARALELISMO.CriaPlineLayer(LIG, "0");
                            }
                        }
                        trans.Commit();
                    }
                    catch (Autodesk.AutoCAD.Runtime.Exception ex)
                    {
                        MessageBox.Show(ex.Message.ToString());
                        trans.Abort();
                    }
                }
            }
        }


        private static List<Coordinate> AgkOffset4(List<Coordinate> LPTS, double DIS)
        {
            List<Coordinate> WGOOR = new List<Coordinate>();



            //Converter para vários segmentos de reta
            List<List<Coordinate>> LTEMPS = new List<List<Coordinate>>();
            for (int i = 1; i < LPTS.Count; i++)
            {
                double ANGLE2 = angpts(LPTS[i - 1], LPTS[i]);
                Coordinate P1T = LPTS[i - 1];
                Coordinate P2T = LPTS[i];
                LTEMPS.Add(new List<Coordinate> { P1T, P2T });
            }





            //Para gerar o segmento tem que fazer a verificação geométrica
            for (int i = 1; i < LTEMPS.Count; i++)
            {
                Coordinate NODE = LTEMPS[i][0];
                Coordinate P1 = PolarPoint(NODE, angpts(NODE, LTEMPS[i - 1][0]), 1);
                Coordinate P2 = PolarPoint(NODE, angpts(NODE, LTEMPS[i][1]), 1);
                Coordinate P3 = new Coordinate((P1.X + P2.X) / 2, (P1.Y + P2.Y) / 2);

                PARALELISMO.CriaEstaca(new Point2d(NODE.X, NODE.Y), new Point2d(P3.X, P3.Y), Color.FromColorIndex(ColorMethod.ByAci, 2), "0");
            }


            return WGOOR;
        }


        /// <summary>
        /// Signed angle from vector1 to vector2 in degrees, in (-180, 180], counter-clockwise
        /// positive. Example: (1,0) to (0,1) gives 90.
        /// </summary>
        public static double AngleBetween(Vector2d vector1, Vector2d vector2)
        {
            double sin = vector1.X * vector2.Y - vector2.X * vector1.Y;
            double cos = vector1.X * vector2.X + vector1.Y * vector2.Y;

            return Math.Atan2(sin, cos) * (180 / Math.PI);
        }

        /// <summary>
        /// Offsets each segment sideways by DIS, positive to the left of the direction of travel
        /// and negative to the right. A segment is kept only if its midpoint, or failing that a
        /// quarter point, lies 2.95 to 3.05 from the curve, i.e. is not pulled closer by another
        /// part of the curve. The band is fixed around the magnitude 3 that offset_curve passes.
        /// Kept segments are joined where their extended lines cross.
        /// </summary>
        private static List<Coordinate> AgkOffset(List<Coordinate> LPTS, double DIS)
        {
            List<Coordinate> WGOOR = new List<Coordinate>();


            List<List<Coordinate>> LGG = new List<List<Coordinate>>();

            //Converter para vários segmentos de reta
            Geometry CRV = new LineString(LPTS.ToArray());



            bool NEWADD = false;

            for (int i = 1; i < LPTS.Count; i++)
            {
                double ANGLE2 = angpts(LPTS[i - 1], LPTS[i]);
                Coordinate P1T = PolarPoint(LPTS[i - 1], ANGLE2 + Math.PI / 2, DIS);
                Coordinate P2T = PolarPoint(LPTS[i], ANGLE2 + Math.PI / 2, DIS);

                double DISTVECT = DistPts(P1T, P2T);

                //Verifica se o vetor existe
                if (DISTVECT > 0.5)
                {
                    NEWADD = false;
                    Point NTSPT1 = new Point(PolarPoint(P1T, ANGLE2, DISTVECT * 0.5));
                    double DISTNTS = NTSPT1.Distance(CRV);

                    if (DISTNTS >= 2.95 && DISTNTS <= 3.05) { NEWADD = true; }
                    else
                    {
                        Point NTSPT2 = new Point(PolarPoint(P1T, ANGLE2, DISTVECT * 0.25));
                        DISTNTS = NTSPT2.Distance(CRV);
                        if (DISTNTS >= 2.95 && DISTNTS <= 3.05) { NEWADD = true; }
                        else
                        {
                            Point NTSPT3 = new Point(PolarPoint(P1T, ANGLE2, DISTVECT * 0.75));
                            DISTNTS = NTSPT3.Distance(CRV);
                            if (DISTNTS >= 2.95 && DISTNTS <= 3.05) { NEWADD = true; }
                        }
                    }

                    if (NEWADD) { LGG.Add(new List<Coordinate> { P1T, P2T }); }
                }
            }

            //É necessário construir o nó dos segmentos para amarrar, o melhor é encontrar a intersecção com a linha mais próxima
            if (LGG.Count > 1)
            {
                // Fewer than two kept segments give an empty result.
                WGOOR.Add(LGG[0][0]);

                //Adicionar o fechamento dos segmentos
                for (int i = 1; i < LGG.Count; i++)
                {
                    // Parallel neighbours return (0,0) and add no corner.
                    Coordinate TP = lineIntersect(LGG[i - 1][0], LGG[i - 1][1], LGG[i][0], LGG[i][1], true);
                    if (TP.X != 0) { WGOOR.Add(TP); }
                }
                WGOOR.Add(LGG.Last()[1]);
            }

            return WGOOR;
        }

        /// <summary>
        /// Builds one rectangle of width DIS beside each segment and unions them. The union's
        /// vertices that are not input vertices, taken in reverse order and each once, form the
        /// result.
        /// </summary>
        private static List<Coordinate> AgkOffset2(List<Coordinate> LPTS, double DIS)
        {
            List<Coordinate> WGOOR = new List<Coordinate>();
            List<Polygon> LPOLS = new List<Polygon>();

            //Cria um retângulo para cada segmento de reta
            for (int i = 1; i < LPTS.Count; i++)
            {
                double ANGLE2 = angpts(LPTS[i - 1], LPTS[i]);
                Coordinate P1 = LPTS[i - 1];
                Coordinate P2 = LPTS[i];
                Coordinate P3 = PolarPoint(LPTS[i], ANGLE2 + Math.PI / 2, DIS);
                Coordinate P4 = PolarPoint(LPTS[i - 1], ANGLE2 + Math.PI / 2, DIS);
                Polygon POL = new Polygon(new LinearRing(new Coordinate[] { P1, P2, P3, P4, P1 }));
                LPOLS.Add(POL);
            }

            Geometry GEO = LPOLS[0];
            for (int i = 1; i < LPOLS.Count; i++)
            {
                GEO = GEO.Union(LPOLS[i]);
            }

            for (int i = 0; i < GEO.NumGeometries; i++)
            {
                foreach (Coordinate COO in Enumerable.Reverse(GEO.GetGeometryN(i).Coordinates))

                {
                    if (!LPTS.Contains(COO) && !WGOOR.Contains(COO))
                    {
                        WGOOR.Add(COO);
                    }
                }
            }

            return WGOOR;
        }

        private static List<Coordinate> AgkOffset_old(List<Coordinate> LPTS, double DIS)
        {
            List<List<Coordinate>> LTEMP = new List<List<Coordinate>>();
            //Converter para vários segmentos de reta
            for (int i = 1; i < LPTS.Count; i++)
            {
                double ANGLE2 = angpts(LPTS[i - 1], LPTS[i]);
                Coordinate P1T = PolarPoint(LPTS[i - 1], ANGLE2 + Math.PI / 2, DIS);
                Coordinate P2T = PolarPoint(LPTS[i], ANGLE2 + Math.PI / 2, DIS);
                LTEMP.Add(new List<Coordinate> { P1T, LPTS[i - 1], P2T, LPTS[i] });
            }

            //Procurar a melhor posição para cada vetor de linha
            List<List<Coordinate>> LTEMP2 = new List<List<Coordinate>>();
            bool POSOK = true;
            for (int i = 0; i < LTEMP.Count; i++)
            {
                POSOK = true;
                int CONT = 0;
                int CONT2 = 0;
                for (int j = 0; j < LTEMP.Count; j++)
                {
                    if (i != j)
                    {
                        //Verifica intersecções com o 1
                        Coordinate TP1 = lineIntersect(LTEMP[i][0], LTEMP[i][1], LTEMP[j][0], LTEMP[j][1], false);
                        if (TP1.X != 0 && TP1.Distance(LTEMP[j][1]) > 0.1) { CONT += 1; }
                        Coordinate TP10 = lineIntersect(LTEMP[i][0], LTEMP[i][1], LTEMP[j][2], LTEMP[j][3], false);
                        if (TP10.X != 0 && TP10.Distance(LTEMP[j][3]) > 0.1) { CONT += 1; }

                        //Verifica intersecções com o 2
                        Coordinate TP2 = lineIntersect(LTEMP[i][2], LTEMP[i][3], LTEMP[j][0], LTEMP[j][1], false);
                        if (TP2.X != 0 && TP2.Distance(LTEMP[j][1]) > 0.1) { CONT2 += 1; }
                        Coordinate TP20 = lineIntersect(LTEMP[i][2], LTEMP[i][3], LTEMP[j][2], LTEMP[j][3], false);
                        if (TP20.X != 0 && TP20.Distance(LTEMP[j][3]) > 0.1) { CONT2 += 1; }
                        if (CONT > 1 && CONT2 > 1) { POSOK = false; }



                        //Verificar se ambas as linha não estão sob a curva claro que posso ponderar isso mais detalhado, mas pode prejudicar performance
                        Coordinate TPTeste1 = lineIntersect(LTEMP[i][0], LTEMP[i][1], LTEMP[j][1], LTEMP[j][3], false);
                        if (TPTeste1.X != 0 && TPTeste1.Distance(LTEMP[i][1]) > 0.1) //Quando estão grudadas
                        {
                            POSOK = false;
                        }

                        Coordinate TPTeste2 = lineIntersect(LTEMP[i][2], LTEMP[i][3], LTEMP[j][1], LTEMP[j][3], false);
                        if (TPTeste2.X != 0 && TPTeste2.Distance(LTEMP[i][3]) > 0.1) //Quando estão grudadas
                        {
                            POSOK = false;
                        }

                        if (!POSOK) { break; }
                    }
                }
                if (POSOK) { LTEMP2.Add(new List<Coordinate> { LTEMP[i][0], LTEMP[i][2] }); }
            }

            System.Windows.Forms.MessageBox.Show(LTEMP2.Count.ToString());
            LTEMP = LTEMP2;

            List<Coordinate> WCOOR = new List<Coordinate>();
            WCOOR.Add(LTEMP[0][0]);

            for (int i = 0; i < LTEMP.Count; i++)
            {
                Coordinate P1 = new Coordinate(0, 0);
                double PLIGH1 = double.MaxValue;
                int DIS0 = -1;

                for (int j = i + 1; j < LTEMP.Count; j++)
                {
                    Coordinate TMP1 = lineIntersect(LTEMP[i][0], LTEMP[i][1], LTEMP[j][1], LTEMP[j][0], false);
                    if (TMP1.X != 0)
                    {
                        double DISH = DistPts(LTEMP[i][0], TMP1);
                        if (DISH < PLIGH1)
                        {
                            DIS0++;
                            P1 = TMP1;
                            PLIGH1 = DISH;
                        }
                    }
                }

                if (P1.X != 0)
                {
                    WCOOR.Add(P1);
                    if (DIS0 > 0) { i += DIS0; }
                }
                else if (WCOOR.Count < 2)
                {
                    P1 = lineIntersect(LTEMP[i][1], LTEMP[i][0], LTEMP[i + 1][1], LTEMP[i + 1][0], true);
                    WCOOR.Add(P1);
                }
                else if (lineIntersect(LTEMP[i][1], LTEMP[i][0], WCOOR[WCOOR.Count - 2], WCOOR[WCOOR.Count - 1], false).X != 0 && i + 1 < LPTS.Count - 1)
                {
                    P1 = lineIntersect(LTEMP[i][1], LTEMP[i][0], LTEMP[i + 1][1], LTEMP[i + 1][0], true);
                    WCOOR.Add(P1);
                }
            }
            WCOOR.Add(LTEMP.Last()[1]);

            return WCOOR;
        }

        [CommandMethod("pad")]
        public void pad_agk()
        {
            Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Editor ed = doc.Editor;
            Database db = doc.Database;

            ed.WriteMessage("\nSelecione as curvas: ");
            TypedValue[] tpval = { new TypedValue(0, "LWPOLYLINE") };
            SelectionFilter filter = new SelectionFilter(tpval);
            PromptSelectionResult res = ed.GetSelection();

            if (res.Status == PromptStatus.OK)
            {
                SelectionSet selSet = res.Value;
                Transaction trans = db.TransactionManager.StartTransaction();
                using (trans)
                {
                    try
                    {
                        System.Windows.Forms.Cursor.Current = Cursors.Default;

                        for (int i = 0; i < selSet.Count; i++)
                        {
                            ObjectId ID = selSet.GetObjectIds()[i];
                            Polyline POLY = trans.GetObject(ID, OpenMode.ForRead) as Polyline;
                            if (POLY != null)
                            {
                                List<Coordinate> LPTS = new List<Coordinate>();
                                for (int j = 0; j < POLY.NumberOfVertices; j++)
                                {
                                    LPTS.Add(new Coordinate(POLY.GetPoint2dAt(j).X, POLY.GetPoint2dAt(j).Y));
                                }

                                Coordinate P1 = GetPointAtDist(LPTS, 76.243);

                                PARALELISMO.CriaPonto(new Point3d(P1.X, P1.Y, 0));
                            }
                        }
                        trans.Commit();
                    }
                    catch (Autodesk.AutoCAD.Runtime.Exception ex)
                    {
                        MessageBox.Show(ex.Message.ToString());
                        trans.Abort();
                    }
                }
            }
        }

        /// <summary>
        /// Point at distance DIS along the path from its first vertex; returns (0,0) when DIS
        /// exceeds the length. Example: (0,0), (10,0), (10,10) with DIS = 15 give (10,5). A
        /// negative DIS lands before the first vertex, on the first segment's line.
        /// </summary>
        private static Coordinate GetPointAtDist(List<Coordinate> LPTS, double DIS)
        {
            Coordinate WCOR = new Coordinate(0, 0);
            double MAXDIS = 0.0;

            for (int i = 1; i < LPTS.Count; i++)
            {
                double DIS2 = DistPts(LPTS[i - 1], LPTS[i]);
                if (MAXDIS + DIS2 >= DIS)
                {
                    double ANGLE = angpts(LPTS[i - 1], LPTS[i]);

                    return WCOR = PolarPoint(LPTS[i - 1], ANGLE, DIS - MAXDIS);
                }
                MAXDIS += DIS2;
            }
            return WCOR;
        }

        /// <summary>
        /// Angle at c between c→p0 and c→p1, from the law of cosines, in radians from 0 to π; π
        /// means the points lie in a line with c between them. Example: p0 (1,0), c (0,0), p1 (0,1)
        /// give π/2.
        /// </summary>
        public static double included_angle(Coordinate p0, Coordinate c, Coordinate p1)
        {
            double b1 = Math.Sqrt(Math.Pow(c.X - p0.X, 2.0) + Math.Pow(c.Y - p0.Y, 2.0));
            double b2 = Math.Sqrt(Math.Pow(c.X - p1.X, 2.0) + Math.Pow(c.Y - p1.Y, 2.0));
            double base2 = Math.Sqrt(Math.Pow(p1.X - p0.X, 2.0) + Math.Pow(p1.Y - p0.Y, 2.0));

            // NaN comes from a zero-length side (0/0) or from rounding that pushes the cosine just
            // outside [-1, 1]; both are reported as π.
            if (double.IsNaN(Math.Acos(((b2 * b2) + (b1 * b1) - (base2 * base2)) / (2 * b2 * b1))))
            {
                return Math.PI;
            }

            return Math.Acos(((b2 * b2) + (b1 * b1) - (base2 * base2)) / (2 * b2 * b1));
        }

        private static double DistPts(Coordinate P1, Coordinate P2)
        {
            return (Math.Sqrt(Math.Pow(P2.X - P1.X, 2.0) + Math.Pow(P2.Y - P1.Y, 2.0)));
        }

        /// <summary>
        /// Intersection of segments a1–a2 and b1–b2 in parametric form; (0,0) means none. Ta and Tb
        /// run from 0 at each segment's start to 1 at its end. Example: (0,0)–(2,2) with
        /// (0,2)–(2,0) gives Ta = 0.5 and the point (1,1). Parallel lines are detected only by an
        /// exact zero denominator.
        /// </summary>
        private static Coordinate lineIntersect(Coordinate a1, Coordinate a2, Coordinate b1, Coordinate b2, bool infinite)
        {
            //Cria dois pontos em uma das direções do vetor para usar os segmentos da reta cálculado no algorítmo abaixo
            //Esse tipo de calculo não é levado em consideração a inclinação da reta em si e a verificação por si só
            if (infinite)
            {
                double A1ANG = angpts(a2, a1);
                double A2ANG = angpts(a1, a2);
                double B1ANG = angpts(b2, b1);
                double B2ANG = angpts(b1, b2);

                // With infinite set, each end is pushed 1000 units outward and the line crossing
                // is returned even outside the segments.
                a1 = PolarPoint(a1, A1ANG, 1000);
                a2 = PolarPoint(a2, A2ANG, 1000);
                b1 = PolarPoint(b1, B1ANG, 1000);
                b2 = PolarPoint(b2, B2ANG, 1000);
            }
            // Retorna 0,0 se não há intersecção
            double Azc = a2.X - a1.X;
            double Azb = a2.Y - a1.Y;
            double Bzc = b2.X - b1.X;
            double Bzb = b2.Y - b1.Y;

            if ((Bzc * Azb - Bzb * Azc) == 0)
            {
                return new Coordinate(0, 0);
            }
            else
            {
                double Ta = (Bzc * (a1.Y - b1.Y) + Bzb * (b1.X - a1.X)) / (Bzb * Azc - Bzc * Azb);
                double Tb = (Azc * (a1.Y - b1.Y) + Azb * (b1.X - a1.X)) / (Bzb * Azc - Bzc * Azb);

                if (Ta >= 0 & Ta <= 1 & Tb >= 0 & Tb <= 1)
                {
                    return new Coordinate(a1.X + Ta * Azc, a1.Y + Ta * Azb);
                }
                else
                {
                    if (infinite) { return new Coordinate(a1.X + Ta * Azc, a1.Y + Ta * Azb); }
                    return new Coordinate(0, 0);
                }
            }
        }

        public static Geometry SingleSidedBufferCurve(Geometry geom, double distance)
        {
            BufferParameters bufParams = new BufferParameters();
            bufParams.IsSingleSided = true;


            OffsetCurveBuilder ocb = new OffsetCurveBuilder(geom.Factory.PrecisionModel, bufParams);
            Coordinate[] coords = ocb.GetLineCurve(geom.Coordinates, distance);
            return geom.Factory.CreateLineString(coords);
        }

        //-----------------------------TRIANGULAÇÃO-----------------------------

        [CommandMethod("DNY2")]
        public void DNY()
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            List<List<double>> PTLST = new List<List<double>>();

            SelectionFilter filter = new SelectionFilter(new TypedValue[] { new TypedValue(0, "POINT") });
            PromptSelectionOptions pso = new PromptSelectionOptions();
            pso.MessageForAdding = "Select Points:";
            pso.AllowDuplicates = false;
            PromptSelectionResult res = ed.GetSelection(pso, filter);

            if (res.Status == PromptStatus.Error)
            {
                return;
            }
            if (res.Status == PromptStatus.Cancel)
            {
                return;
            }

            SelectionSet selSet = res.Value;
            int NPTS = selSet.Count;
            // The upper limit matches the fixed array sizes in Delaunay, which returns without
            // output for more points.
            if (NPTS < 3)
            {
                ed.WriteMessage("Minimum 3 points must be selected!");
                return;
            }
            if (NPTS > 32767)
            {
                ed.WriteMessage("Maximum nuber of points exceeded!");
                return;
            }

            ObjectId[] IDS = selSet.GetObjectIds();
            Transaction trans = db.TransactionManager.StartTransaction();
            using (trans)
            {
                for (int i = 0; i < NPTS; i++)
                {
                    // Z of each point is kept for contouring.
                    DBPoint PT = (DBPoint)trans.GetObject(IDS[i], OpenMode.ForRead, false);
                    PTLST.Add(new List<double>() { PT.Position[0], PT.Position[1], PT.Position[2] });
                }
                // Contours every 1 unit.
                Delaunay(PTLST, 1.0, 100.0);
                trans.Commit();
            }
        }

        /// <summary>
        /// Circumcentre as the crossing of two perpendicular bisectors. A horizontal side has a
        /// vertical bisector with no finite slope, so those cases take the centre X from that
        /// side's midpoint instead. Returns false for (nearly) collinear points.
        /// </summary>
        public bool circum(double x1, double y1, double x2, double y2, double x3, double y3, ref double xc, ref double yc, ref double r)
        {
            bool RESULT = true;
            double M1, M2, MX1, MX2, MY1, MY2;

            if (Math.Abs(y1 - y2) < 0.000001 && Math.Abs(y2 - y3) < 0.000001)
            {
                RESULT = false;
                xc = x1;
                yc = y1;
                r = 1e12;
            }
            else if (Math.Abs(y2 - y1) < 0.000001)
            {
                M2 = -(x3 - x2) / (y3 - y2);
                MX2 = (x2 + x3) / 2.0;
                MY2 = (y2 + y3) / 2.0;
                xc = (x2 + x1) / 2.0;
                yc = M2 * (xc - MX2) + MY2;
            }
            else if (Math.Abs(y3 - y2) < 0.000001)
            {
                M1 = -(x2 - x1) / (y2 - y1);
                MX1 = (x1 + x2) / 2.0;
                MY1 = (y1 + y2) / 2.0;
                xc = (x3 + x2) / 2.0;
                yc = M1 * (xc - MX1) + MY1;
            }
            else
            {
                M1 = -(x2 - x1) / (y2 - y1);
                M2 = -(x3 - x2) / (y3 - y2);
                if (Math.Abs(M1 - M2) < 0.000001)
                {
                    RESULT = false;
                    xc = x1;
                    yc = y1;
                    r = 1e12;
                }
                else
                {
                    MX1 = (x1 + x2) / 2.0;
                    MX2 = (x2 + x3) / 2.0;
                    MY1 = (y1 + y2) / 2.0;
                    MY2 = (y2 + y3) / 2.0;
                    xc = (M1 * MX1 - M2 * MX2 + MY2 - MY1) / (M1 - M2);
                    yc = M1 * (xc - MX1) + MY1;
                }
            }
            // r is the squared radius, measured from point 2 to the centre and not square-rooted.
            double DX = x2 - xc;
            double DY = y2 - yc;
            r = DX * DX + DY * DY;
            return RESULT;
        }

        /// <summary>
        /// Incremental Delaunay triangulation in plan (Z is carried along for contouring but plays
        /// no part in the mesh). Points are inserted one at a time. Each insertion deletes the
        /// triangles whose circumcircle holds the new point, then fills the hole with a fan of
        /// triangles to that point.
        /// </summary>
        public void Delaunay(List<List<double>> PTLST, double DV, double MAXSZ)
        {
            int NPTS = PTLST.Count;
            if (NPTS < 3)
            {
                return;
            }
            if (NPTS > 32767)
            {
                return;
            }

            int i, j, k, NTRI, NEDGE;
            // Three slots beyond the 32767-point limit hold the vertices of the enclosing
            // triangle.
            double[] PTX = new double[32770];
            double[] PTY = new double[32770];
            double[] PTZ = new double[32770];

            int SKIP = 0;
            for (i = 0; i < NPTS; i++)
            {
                PTX[i] = PTLST[i + SKIP][0];
                PTY[i] = PTLST[i + SKIP][1];
                PTZ[i] = PTLST[i + SKIP][2];
                for (j = 0; j < i; j++)
                {
                    if (PTX[i] == PTX[j] && PTY[i] == PTY[j])
                    {
                        i--;
                        NPTS--;
                        SKIP++;
                        break;
                    }
                }
            }

            // A triangulation of n points has at most 2n − 5 triangles. With n = 32767 + 3 that is
            // exactly 65535, the size of these arrays.
            int[] PT1 = new int[65535];
            int[] PT2 = new int[65535];
            int[] PT3 = new int[65535];
            double[] CX = new double[65535];
            double[] CY = new double[65535];
            double[] RS = new double[65535];
            int[] EDGE1 = new int[65535];
            int[] EDGE2 = new int[65535];

            double XMIN = PTX[0];
            double XMAX = XMIN;
            double YMIN = PTY[0];
            double YMAX = YMIN;
            double ZMIN = PTZ[0];
            double ZMAX = ZMIN;

            for (i = 0; i < NPTS; i++)
            {
                if (PTX[i] < XMIN) { XMIN = PTX[i]; }
                if (PTX[i] > XMAX) { XMAX = PTX[i]; }
                if (PTY[i] < YMIN) { YMIN = PTY[i]; }
                if (PTY[i] > YMAX) { YMAX = PTY[i]; }
                if (PTZ[i] < ZMIN) { ZMIN = PTZ[i]; }
                if (PTZ[i] > ZMAX) { ZMAX = PTZ[i]; }
            }
            // IEEERemainder rounds the quotient to the nearest integer, so ZMIN moves to the
            // nearest multiple of DV, up or down: with DV = 1, 101.3 becomes 101.0 and 101.7
            // becomes 102.0.
            ZMIN -= Math.IEEERemainder(ZMIN, DV);

            double DX = XMAX - XMIN;
            double DY = YMAX - YMIN;
            double XMID = (XMIN + XMAX) / 2.0;
            double YMID = (YMIN + YMAX) / 2.0;

            //Triângulo envolvente
            i = NPTS;
            // The enclosing triangle is scaled from DX + DY so every input point lies deep inside
            // it; for data spanning 100 by 50 its base sits 50 × 150 + 100 = 7600 below the
            // centre. Its vertices go bottom-left, bottom-right, top, i.e. counter-clockwise, and
            // every later triangle inherits that order from the edge it is built on.
            PTX[i] = XMID - 90.0 * (DX + DY) - 100.0;
            PTY[i] = YMID - 50.0 * (DX + DY) - 100.0;
            PTZ[i] = 0.0;
            PT1[0] = i;
            i++;
            PTX[i] = XMID + 90.0 * (DX + DY) + 100.0;
            PTY[i] = YMID - 50.0 * (DX + DY) - 100.0;
            PTZ[i] = 0.0;
            PT2[0] = i;
            i++;
            PTX[i] = XMID;
            PTY[i] = YMID + 100.0 * (DX + DY + 1.0);
            PTZ[i] = 0.0;
            PT3[0] = i;
            // RS receives the squared radius, and the containment test compares it with a squared
            // distance, so no square root is taken.
            circum(PTX[PT1[0]], PTY[PT1[0]], PTX[PT2[0]], PTY[PT2[0]], PTX[PT3[0]], PTY[PT3[0]], ref CX[0], ref CY[0], ref RS[0]);

            NTRI = 1;
            for (i = 0; i < NPTS; i++)
            {
                NEDGE = 0;
                double XP = PTX[i];
                double YP = PTY[i];
                for (j = 0; j < NTRI; j++)
                {
                    double DXC = CX[j] - XP;
                    double DYC = CY[j] - YP;
                    // Strict less-than: a point exactly on a circumcircle leaves that triangle in
                    // place.
                    if (DXC * DXC + DYC * DYC < RS[j])
                    {
                        EDGE1[NEDGE] = PT1[j];
                        EDGE2[NEDGE] = PT2[j];
                        NEDGE++;
                        EDGE1[NEDGE] = PT2[j];
                        EDGE2[NEDGE] = PT3[j];
                        NEDGE++;
                        EDGE1[NEDGE] = PT3[j];
                        EDGE2[NEDGE] = PT1[j];
                        NEDGE++;
                        // Swap-remove: the last triangle is copied into slot j and j is stepped
                        // back so the moved triangle is tested too; triangle order does not
                        // matter.
                        NTRI--;
                        PT1[j] = PT1[NTRI];
                        PT2[j] = PT2[NTRI];
                        PT3[j] = PT3[NTRI];
                        CX[j] = CX[NTRI];
                        CY[j] = CY[NTRI];
                        RS[j] = RS[NTRI];
                        j--;
                    }
                }

                //Remove as arestas duplicadas
                for (j = 0; j < NEDGE - 1; j++)
                {
                    // An edge shared by two removed triangles is inside the hole. Because every
                    // triangle keeps the same winding, such an edge appears once as (a, b) and
                    // once as (b, a), so only the reversed pair is tested; both copies are marked
                    // -1 and skipped when the fan is built.
                    for (k = j + 1; k < NEDGE; k++)
                    {
                        if (EDGE1[j] == EDGE2[k] && EDGE2[j] == EDGE1[k])
                        {
                            EDGE1[j] = -1;
                            EDGE2[j] = -1;
                            EDGE1[k] = -1;
                            EDGE2[k] = -1;
                        }
                    }
                }

                for (j = 0; j < NEDGE; j++)
                {
                    if (EDGE1[j] >= 0 && EDGE2[j] >= 0)
                    {
                        // Each remaining boundary edge, in its original direction, plus the new
                        // point forms a new triangle, which keeps the counter-clockwise order.
                        PT1[NTRI] = EDGE1[j];
                        PT2[NTRI] = EDGE2[j];
                        PT3[NTRI] = i;
                        circum(PTX[PT1[NTRI]], PTY[PT1[NTRI]], PTX[PT2[NTRI]], PTY[PT2[NTRI]], PTX[PT3[NTRI]], PTY[PT3[NTRI]], ref CX[NTRI], ref CY[NTRI], ref RS[NTRI]);
                        NTRI++;
                    }
                }
            }

            //Remove os triângulos ligados ao triângulo envolvente
            for (i = 0; i < NTRI; i++)
            {
                // Indices NPTS to NPTS + 2 are the enclosing triangle's vertices; any triangle
                // using one lies outside the data and is removed with the same swap-and-recheck.
                if (PT1[i] >= NPTS || PT2[i] >= NPTS || PT3[i] >= NPTS)
                {
                    NTRI--;
                    PT1[i] = PT1[NTRI];
                    PT2[i] = PT2[NTRI];
                    PT3[i] = PT3[NTRI];
                    CX[i] = CX[NTRI];
                    CY[i] = CY[NTRI];
                    RS[i] = RS[NTRI];
                    i--;
                }
            }

            draw_mesh(NPTS, NTRI, PTX, PTY, PTZ, PT1, PT2, PT3, MAXSZ, ZMIN, ZMAX, DV);
        }

        /// <summary>
        /// Cuts every triangle at each level zmin, zmin + DV, … below zmax and chains each level's
        /// cut segments into polylines.
        /// </summary>
        public void draw_mesh(int npts, int ntri, double[] ptx, double[] pty, double[] ptz, int[] pt1, int[] pt2, int[] pt3, double MAXSZ, double zmin, double zmax, double DV)
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            Point3dCollection PTS = new Point3dCollection();
            for (int i = 0; i < npts; i++)
            {
                PTS.Add(new Point3d(ptx[i], pty[i], ptz[i]));
            }

            List<double> LEVELS = new List<double>();
            List<List<List<Coordinate>>> CONTOURS = new List<List<List<Coordinate>>>();

            for (int r = 0; r < ntri; r++)
            {
                Point3d P1 = PTS[pt1[r]];
                Point3d P2 = PTS[pt2[r]];
                Point3d P3 = PTS[pt3[r]];

                double D12 = Math.Sqrt(Math.Pow(P1.X - P2.X, 2.0) + Math.Pow(P1.Y - P2.Y, 2.0));
                double D23 = Math.Sqrt(Math.Pow(P2.X - P3.X, 2.0) + Math.Pow(P2.Y - P3.Y, 2.0));
                double D31 = Math.Sqrt(Math.Pow(P3.X - P1.X, 2.0) + Math.Pow(P3.Y - P1.Y, 2.0));
                double A12 = Math.Atan2(P2.Y - P1.Y, P2.X - P1.X);
                double A23 = Math.Atan2(P3.Y - P2.Y, P3.X - P2.X);
                double A31 = Math.Atan2(P1.Y - P3.Y, P1.X - P3.X);

                int POS = 0;
                // LEVELS is filled on the first triangle; later triangles step through the same
                // sums, so the exact-equality lookup finds the same values.
                for (double Z = zmin; Z < zmax; Z += DV)
                {
                    if (!LEVELS.Contains(Z))
                    {
                        LEVELS.Add(Z);
                        CONTOURS.Add(new List<List<Coordinate>>());
                        POS = LEVELS.Count - 1;
                    }
                    else
                    {
                        POS = LEVELS.IndexOf(Z);
                    }

                    Point2dCollection LPTS = new Point2dCollection();
                    // Strict comparisons on both sides: an edge with an end exactly at Z gives no
                    // crossing, so a vertex at contour height can leave a triangle with a single
                    // crossing, which is then dropped.
                    if (P1.Z > Z && P2.Z < Z || P2.Z > Z && P1.Z < Z)
                    {
                        // SLOPE is height change per unit of horizontal edge length, and DIS the
                        // horizontal distance from P1 toward P2 where the edge reaches Z. Example:
                        // P1.Z = 10, P2.Z = 14, D12 = 8 and Z = 11 give SLOPE 0.5 and DIS 2.
                        double SLOPE = (P2.Z - P1.Z) / D12;
                        double DIS = (Z - P1.Z) / SLOPE;
                        LPTS.Add(PARALELISMO.PolarPoints(new Point2d(P1.X, P1.Y), A12, DIS));
                    }
                    if (P2.Z > Z && P3.Z < Z || P3.Z > Z && P2.Z < Z)
                    {
                        double SLOPE = (P3.Z - P2.Z) / D23;
                        double DIS = (Z - P2.Z) / SLOPE;
                        LPTS.Add(PARALELISMO.PolarPoints(new Point2d(P2.X, P2.Y), A23, DIS));
                    }
                    if (P3.Z > Z && P1.Z < Z || P1.Z > Z && P3.Z < Z)
                    {
                        double SLOPE = (P1.Z - P3.Z) / D31;
                        double DIS = (Z - P3.Z) / SLOPE;
                        LPTS.Add(PARALELISMO.PolarPoints(new Point2d(P3.X, P3.Y), A31, DIS));
                    }

                    // A level crossing a triangle cuts two of its edges; any other count is
                    // ignored.
                    if (LPTS.Count == 2)
                    {
                        List<Coordinate> SEG = new List<Coordinate>();
                        SEG.Add(new Coordinate(LPTS[0].X, LPTS[0].Y));
                        SEG.Add(new Coordinate(LPTS[1].X, LPTS[1].Y));
                        CONTOURS[POS].Add(SEG);
                    }
                }
            }

            for (int i = 0; i < CONTOURS.Count; i++)
            {
                // join_lines empties CONTOURS[i] while chaining it.
                foreach (List<Coordinate> LINE in join_lines(CONTOURS[i]))
                {
                    Point2dCollection LIG = new Point2dCollection();
                    foreach (Coordinate COO in LINE)
                    {
                        LIG.Add(new Point2d(COO.X, COO.Y));
                    }
                    PARALELISMO.CriaPolilinha(LIG, Color.FromColorIndex(ColorMethod.ByAci, 2));
                }
            }
            Autodesk.AutoCAD.ApplicationServices.Core.Application.UpdateScreen();
        }

        //-----------------------------SUAVIZAÇÃO-----------------------------

        [CommandMethod("SUAVE")]
        public void Suave()
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Editor ed = doc.Editor;
            Database db = doc.Database;

            TypedValue[] tpval = { new TypedValue(0, "LWPOLYLINE") };
            SelectionFilter filter = new SelectionFilter(tpval);
            PromptSelectionResult res = ed.GetSelection();

            List<List<double>> LXS = new List<List<double>>();
            List<List<double>> LYS = new List<List<double>>();

            if (res.Status == PromptStatus.OK)
            {
                SelectionSet selSet = res.Value;
                Transaction trans = db.TransactionManager.StartTransaction();
                using (trans)
                {
                    try
                    {
                        System.Windows.Forms.Cursor.Current = Cursors.Default;

                        for (int i = 0; i < selSet.Count; i++)
                        {
                            ObjectId ID = selSet.GetObjectIds()[i];
                            Polyline POLY = trans.GetObject(ID, OpenMode.ForRead) as Polyline;
                            if (POLY != null)
                            {
                                List<double> XS = new List<double>();
                                List<double> YS = new List<double>();
                                for (int j = 0; j < POLY.NumberOfVertices; j++)
                                {
                                    XS.Add(POLY.GetPoint2dAt(j).X);
                                    YS.Add(POLY.GetPoint2dAt(j).Y);
                                }
                                if (POLY.NumberOfVertices > 1)
                                {
                                    LXS.Add(XS);
                                    LYS.Add(YS);
                                }
                            }
                        }
                        System.Windows.Forms.Cursor.Current = Cursors.Default;
                        trans.Commit();

                        // Ten output points per input vertex, drawn after the reading transaction
                        // has committed.
                        for (int k = 0; k < LXS.Count; k++)
                        {
                            (double[] XI, double[] YI) = InterpolateXY(LXS[k].ToArray(), LYS[k].ToArray(), LXS[k].Count * 10);
                            Point2dCollection LIG = new Point2dCollection();
                            for (int l = 0; l < XI.Length; l++)
                            {
                                LIG.Add(new Point2d(XI[l], YI[l]));
                            }
                            PARALELISMO.CriaPlineLayer(LIG, "0");
                        }
                    }
                    catch (Autodesk.AutoCAD.Runtime.Exception ex)
                    {
                        MessageBox.Show(ex.Message.ToString());
                        trans.Abort();
                    }
                }
            }
        }

        /// <summary>
        /// Resamples a polyline into count points evenly spaced along its length. One spline is
        /// fitted for X and one for Y, both against cumulative distance. Example: 5 vertices from
        /// Suave give 50 points. Consecutive duplicate vertices give a zero distance step, which
        /// FitMatrix divides by.
        /// </summary>
        public static (double[], double[]) InterpolateXY(double[] xs, double[] ys, int count)
        {
            if (xs == null || ys == null || xs.Length != ys.Length)
            {
                throw new ArgumentException("xs and ys must have same length");
            }

            int NPTS = xs.Length;
            double[] DISTS = new double[NPTS];
            for (int i = 1; i < NPTS; i++)
            {
                double DX = xs[i] - xs[i - 1];
                double DY = ys[i] - ys[i - 1];
                double DIS = Math.Sqrt(DX * DX + DY * DY);
                DISTS[i] = DISTS[i - 1] + DIS;
            }

            // count − 1 gaps, so the first and last outputs fall on the two ends.
            double MEANDIST = DISTS.Last() / (count - 1);
            double[] EVENDISTS = Enumerable.Range(0, count).Select(x => x * MEANDIST).ToArray();
            double[] XSOUT = Interpolate(DISTS, xs, EVENDISTS);
            double[] YSOUT = Interpolate(DISTS, ys, EVENDISTS);
            return (XSOUT, YSOUT);
        }

        private static double[] Interpolate(double[] xOrig, double[] yOrig, double[] xInterp)
        {
            (double[] A, double[] B) = FitMatrix(xOrig, yOrig);

            double[] YINTERP = new double[xInterp.Length];
            for (int i = 0; i < YINTERP.Length; i++)
            {
                int j;
                // Linear search for the interval; values past the last knot use the last interval.
                for (j = 0; j < xOrig.Length - 2; j++)
                {
                    if (xInterp[i] <= xOrig[j + 1])
                    {
                        break;
                    }
                }

                double DX = xOrig[j + 1] - xOrig[j];
                double T = (xInterp[i] - xOrig[j]) / DX;
                // T = 0 gives yOrig[j] and T = 1 gives yOrig[j+1]; the T(1 − T) term bends the
                // straight line between them using the fitted slopes.
                double Y = (1 - T) * yOrig[j] + T * yOrig[j + 1] + T * (1 - T) * (A[j] * (1 - T) + B[j] * T);
                YINTERP[i] = Y;
            }
            return YINTERP;
        }

        /// <summary>
        /// Solves for the slope K at every knot of a cubic spline with zero second derivative at
        /// both ends. The system is tridiagonal: DIAGA below, DIAGB on and DIAGC above the
        /// diagonal, solved by forward sweep and back substitution. A and B turn the slopes into
        /// the per-interval terms used in Interpolate. Needs at least two knots and strictly
        /// increasing x.
        /// </summary>
        private static (double[], double[]) FitMatrix(double[] x, double[] y)
        {
            int N = x.Length;
            double[] A = new double[N - 1];
            double[] B = new double[N - 1];
            double[] R = new double[N];
            double[] DIAGA = new double[N];
            double[] DIAGB = new double[N];
            double[] DIAGC = new double[N];

            double DX1 = x[1] - x[0];
            DIAGC[0] = 1.0 / DX1;
            DIAGB[0] = 2.0 * DIAGC[0];
            R[0] = 3 * (y[1] - y[0]) / (DX1 * DX1);

            double DX2, DY1, DY2;
            for (int i = 1; i < N - 1; i++)
            {
                DX1 = x[i] - x[i - 1];
                DX2 = x[i + 1] - x[i];
                DIAGA[i] = 1.0 / DX1;
                DIAGC[i] = 1.0 / DX2;
                DIAGB[i] = 2.0 * (DIAGA[i] + DIAGC[i]);
                DY1 = y[i] - y[i - 1];
                DY2 = y[i + 1] - y[i];
                R[i] = 3 * (DY1 / (DX1 * DX1) + DY2 / (DX2 * DX2));
            }

            DX1 = x[N - 1] - x[N - 2];
            DY1 = y[N - 1] - y[N - 2];
            DIAGA[N - 1] = 1.0 / DX1;
            DIAGB[N - 1] = 2.0 * DIAGA[N - 1];
            R[N - 1] = 3 * (DY1 / (DX1 * DX1));

            // Forward sweep: CPRIME and DPRIME are the diagonal and right-hand side after
            // elimination.
            double[] CPRIME = new double[N];
            CPRIME[0] = DIAGC[0] / DIAGB[0];
            for (int i = 1; i < N; i++)
            {
                CPRIME[i] = DIAGC[i] / (DIAGB[i] - CPRIME[i - 1] * DIAGA[i]);
            }

            double[] DPRIME = new double[N];
            DPRIME[0] = R[0] / DIAGB[0];
            for (int i = 1; i < N; i++)
            {
                DPRIME[i] = (R[i] - DPRIME[i - 1] * DIAGA[i]) / (DIAGB[i] - CPRIME[i - 1] * DIAGA[i]);
            }

            double[] K = new double[N];
            K[N - 1] = DPRIME[N - 1];
            // Back substitution starts from the last knot.
            for (int i = N - 2; i >= 0; i--)
            {
                K[i] = DPRIME[i] - CPRIME[i] * K[i + 1];
            }

            for (int i = 1; i < N; i++)
            {
                DX1 = x[i] - x[i - 1];
                DY1 = y[i] - y[i - 1];
                A[i - 1] = K[i - 1] * DX1 - DY1;
                B[i - 1] = -K[i] * DX1 + DY1;
            }

            return (A, B);
        }

        //-----------------------------LIGAÇÃO DE TALHÕES-----------------------------

        [CommandMethod("k60NN36741")]
        public static void monta_ltal()
        {
            Database db = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Editor ed = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor;

            TypedValue[] tpval = { new TypedValue(0, "LWPOLYLINE") };
            SelectionFilter filter = new SelectionFilter(tpval);
            PromptSelectionResult res = ed.GetSelection(filter);

            if (res.Status == PromptStatus.OK)
            {
                Transaction trans = doc.TransactionManager.StartTransaction();
                using (trans)
                {
                    try
                    {
                        SelectionSet selSet = res.Value;
                        List<MultiPolygon> LTAL = new List<MultiPolygon>();
                        for (int i = 0; i < selSet.Count; i++)
                        {
                            ObjectId ID = selSet.GetObjectIds()[i];
                            Polyline POLY = trans.GetObject(ID, OpenMode.ForRead) as Polyline;
                            List<Coordinate> LPTS = new List<Coordinate>();
                            if (POLY != null)
                            {
                                for (int j = 0; j < POLY.NumberOfVertices; j++)
                                {
                                    Point2d PT = POLY.GetPoint2dAt(j);
                                    LPTS.Add(new Coordinate(PT.X, PT.Y));
                                }
                                LPTS.Add(LPTS[0]);
                                Polygon[] POLS = new Polygon[] { new Polygon(new LinearRing(LPTS.ToArray())) };
                                if (LPTS.Count > 2)
                                {
                                    LTAL.Add(new MultiPolygon(POLS));
                                }
                            }
                        }
                        // At least two fields are needed to connect.
                        if (LTAL.Count > 1)
                        {
                            Geometry GEO = conecta_talhoes(LTAL);
                            for (int k = 0; k < GEO.NumGeometries; k++)
                            {
                                // Each part of the result becomes one closed polyline.
                                CriaPlineLayerNTS(GEO.GetGeometryN(k).Coordinates.ToList(), "0", 0.0, true);
                            }
                        }
                        trans.Commit();
                    }
                    catch
                    {
                        trans.Abort();
                    }
                }
            }
        }

        /// <summary>
        /// Adds a polyline to model space in its own transaction and returns its id, or Null for
        /// fewer than two points or on any failure. Inside another open transaction this one is
        /// nested, so the entity is kept only if the outer one commits.
        /// </summary>
        public static ObjectId CriaPlineLayerNTS(List<Coordinate> Lpts, string LAYER, double WIDTH, bool fechada)
        {
            Database db = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;
            try
            {
                if (Lpts.Count > 1)
                {
                    using (Transaction trans = db.TransactionManager.StartTransaction())
                    {
                        BlockTable acBlkTbl = trans.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                        BlockTableRecord acBlkTblRec = trans.GetObject(acBlkTbl[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
                        using (Polyline acPoly = new Polyline())
                        {
                            for (int i = 0; i < Lpts.Count; i++)
                            {
                                Point2d PT = new Point2d(Lpts[i].X, Lpts[i].Y);
                                acPoly.AddVertexAt(i, PT, 0, 0, 0);
                            }
                            acPoly.Layer = LAYER;
                            acPoly.ConstantWidth = WIDTH;
                            if (fechada)
                            {
                                acPoly.Closed = true;
                            }
                            acBlkTblRec.AppendEntity(acPoly);
                            trans.AddNewlyCreatedDBObject(acPoly, true);
                            trans.Commit();
                            return acPoly.ObjectId;
                        }
                    }
                }
                return ObjectId.Null;
            }
            catch
            {
                return ObjectId.Null;
            }
        }

        /// <summary>
        /// Links all fields into one geometry. Starting from the first, it repeatedly attaches the
        /// remaining field nearest to everything joined so far, by a thin bridge along the shortest
        /// line between them. LTAL is emptied.
        /// </summary>
        public static Geometry conecta_talhoes(List<MultiPolygon> LTAL)
        {
            // Bridge half-width. IsLatLong is checked on the first vertex of the first field only,
            // and the result applies to every field.
            double TOL = 0.00001;
            if (Teltano.FieldData.CoordinateSystemConversion.IsLatLong(LTAL[0].Coordinates[0].X, LTAL[0].Coordinates[0].Y))
            {
                TOL = 1e-10;
            }

            Geometry GEO = LTAL[0];
            LTAL.RemoveAt(0);
            while (LTAL.Count > 0)
            {
                double MINDIS = double.MaxValue;
                int POS = -1;
                Coordinate[] LIG = new Coordinate[2];
                for (int i = 0; i < LTAL.Count; i++)
                {
                    MultiPolygon TAL = LTAL[i];
                    (double DIS, Coordinate P1, Coordinate P2) = DistaGeom(GEO, TAL);
                    if (DIS < MINDIS)
                    {
                        POS = i;
                        LIG = new Coordinate[] { P1, P2 };
                        MINDIS = DIS;
                    }
                }
                try
                {
                    if (POS > -1)
                    {
                        BufferParameters BUFFERPARAMETERS = new BufferParameters();
                        BUFFERPARAMETERS.JoinStyle = JoinStyle.Mitre;
                        BUFFERPARAMETERS.EndCapStyle = EndCapStyle.Flat;
                        // The bridge is the nearest-point segment buffered by TOL with square
                        // ends, so it reaches slightly into both outlines and the union stays
                        // connected; the field is buffered by TOL for the same reason.
                        GEO = GEO.Union(new LineString(LIG).Buffer(TOL, EndCapStyle.Square)).Union(LTAL[POS].Buffer(TOL, BUFFERPARAMETERS));
                        LTAL.RemoveAt(POS);
                    }
                }
                catch
                {
                    // A field that fails to union is dropped with a message and the loop
                    // continues.
                    LTAL.RemoveAt(POS);
                    MessageBox.Show("Não foi possível processar posição " + POS.ToString());
                }
            }
            return GEO;
        }

        public static (double, Coordinate, Coordinate) DistaGeom(Geometry geo1, Geometry geo2)
        {
            double DIS = geo1.Distance(geo2);
            Coordinate[] PTS = DistanceOp.NearestPoints(geo1, geo2);
            return (DIS, PTS[0], PTS[1]);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 450);
            this.Name = "SYNOREL";
            this.Text = "SYNOREL";
            this.Load += new System.EventHandler(this.SYNOREL_Load);
            this.ResumeLayout(false);
        }

    }
    #endregion []
}
