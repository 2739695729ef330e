using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using Autodesk.Civil.DatabaseServices.Styles;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using DialogResult = System.Windows.Forms.DialogResult;
using Exception = System.Exception;
using Microsoft.CSharp.RuntimeBinder;

namespace MELROVAN
{
    public partial class Form1 : System.Windows.Forms.Form
    {
        private void button1_Click(object sender, EventArgs e)
        {
            // This is a late-bound COM application object. ZoomExtents is resolved only at run
            // time, so a missing member throws a RuntimeBinderException only when the call is
            // reached.
            dynamic acadApp = Autodesk.AutoCAD.ApplicationServices.Application.AcadApplication;
            if (Globais.TipoGeom == "Pontos")
            {
                // The three options are tested with separate ifs, not else-if, so each checked one
                // runs its own transaction.
                if (rbConectado.Checked)
                {
                    // If anything below throws before Commit, disposing the transaction aborts it,
                    // and nothing from this run stays in the drawing.
                    using (Transaction tr = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction())
                    {
                        if (Globais.METODO == 2)
                        {
                            barraCampos.Minimum = 0;
                            barraCampos.Maximum = DESE.Count;
                            using (StreamWriter sw = new StreamWriter("c:\\teltano\\agrocad\\data\\legmaptema.txt", false, Encoding.Default)) {
                                for (int i = 0; i < lv.Items.Count; i++)
                                {
                                    // Writes one legend line per row: column 0;column 1;column
                                    // 2;R,G,B of column 3's back colour, e.g. "A;10;20;255,0,0".
                                    // The file is overwritten on each run and written in the
                                    // system ANSI code page. Its folder must already exist.
                                    sw.WriteLine(lv.Items[i].SubItems[0].Text + ";" + lv.Items[i].SubItems[1].Text + ";" + lv.Items[i].SubItems[2].Text + ";" + lv.Items[i].SubItems[3].BackColor.R + "," + lv.Items[i].SubItems[3].BackColor.G + "," + lv.Items[i].SubItems[3].BackColor.B);
                                }
                                sw.Close();
                            }
                            for (int j=0;j<DESE.Count;j++)
                            {
                                barraCampos.Value = j;
                                // DESE[j][0] and [1] are the segment ends, and [2] is the row in
                                // lv whose colour column gives the class colour. An index outside
                                // lv throws.
                                byte r1 = lv.Items[(int)DESE[j][2]].SubItems[3].BackColor.R;
                                byte g1 = lv.Items[(int)DESE[j][2]].SubItems[3].BackColor.G;
                                byte b1 = lv.Items[(int)DESE[j][2]].SubItems[3].BackColor.B;
                                Autodesk.AutoCAD.Colors.Color dcadColor1 = Autodesk.AutoCAD.Colors.Color.FromRgb(r1, g1, b1);
                                if (j < (DESE.Count - 1))
                                {
                                    if (j > 0)
                                    {
                                        // A segment is drawn only when both AnguloInterno values
                                        // exceed 130. The first segment (j == 0) is never drawn,
                                        // and the last one is always drawn without the angle test.
                                        if (AnguloInterno((Point2d)DESE[j - 1][0], (Point2d)DESE[j][0], (Point2d)DESE[j][1]) > 130 && AnguloInterno((Point2d)DESE[j][0], (Point2d)DESE[j][1], (Point2d)DESE[j + 1][1]) > 130)
                                        {
                                            CriaPolyline((Point2d)DESE[j][0], (Point2d)DESE[j][1], dcadColor1);
                                        }
                                    }
                                } else {
                                    CriaPolyline((Point2d)DESE[j][0], (Point2d)DESE[j][1], dcadColor1);
                                }
                                
                            }
                            barraCampos.Value = 0;
                            barraCampos.Refresh();
                            tr.Commit();
                            // When the form is shown modally, setting DialogResult closes it once
                            // the handler returns.
                            DialogResult = DialogResult.OK;
                            acadApp.ZoomExtents();
                            // SendStringToExecute only queues the command. It runs after this
                            // handler returns, so after the commit and after the legend file is
                            // complete. The trailing space ends the input like Enter. "D" is sent
                            // when METODO is 2 and "C" otherwise.
                            Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.SendStringToExecute("LMT D ", false, true, false);
                        }
                        else
                        {
                            barraCampos.Minimum = 0;
                            barraCampos.Maximum = Globais.points.Count;
                            List<double> valores = new List<double>();
                            List<Autodesk.AutoCAD.Colors.Color> cores = new List<Autodesk.AutoCAD.Colors.Color>();
                            List<object> triangs = new List<object>();
                            using (StreamWriter sw = new StreamWriter("c:\\teltano\\agrocad\\data\\legmaptema.txt", false, Encoding.Default))
                            {
                                for (int i = 0; i < lv.Items.Count; i++)
                                {
                                    valores.Add(Convert.ToDouble(lv.Items[i].SubItems[1].Text));
                                    cores.Add(Autodesk.AutoCAD.Colors.Color.FromRgb(lv.Items[i].SubItems[3].BackColor.R, lv.Items[i].SubItems[3].BackColor.G, lv.Items[i].SubItems[3].BackColor.B));
                                    sw.WriteLine(lv.Items[i].SubItems[0].Text + ";" + lv.Items[i].SubItems[1].Text + ";" + lv.Items[i].SubItems[2].Text + ";" + lv.Items[i].SubItems[3].BackColor.R + "," + lv.Items[i].SubItems[3].BackColor.G + "," + lv.Items[i].SubItems[3].BackColor.B);
                                }
                                // Appends a copy of the last class limit and colour, so valores
                                // and cores hold one entry more than lv.Items.
                                valores.Add(Convert.ToDouble(lv.Items[lv.Items.Count - 1].SubItems[1].Text));
                                cores.Add(Autodesk.AutoCAD.Colors.Color.FromRgb(lv.Items[lv.Items.Count - 1].SubItems[3].BackColor.R, lv.Items[lv.Items.Count - 1].SubItems[3].BackColor.G, lv.Items[lv.Items.Count - 1].SubItems[3].BackColor.B));
                                sw.Close();
                            }
                            Point2d ptD1 = new Point2d();
                            Point2d ptD2 = new Point2d();

                            for (int i = 0; i < Globais.points.Count; i++)
                                
                            {
                                barraCampos.Value = i;
                                if (i > 0)
                                {
                                    ptD1 = new Point2d(Globais.points[i - 1].X, Globais.points[i - 1].Y);
                                    ptD2 = new Point2d(Globais.points[i].X, Globais.points[i].Y);
                                    int ind = valores.Count - 1;
                                    for (int kk = 0; kk < valores.Count; kk++)
                                    {
                                        // The segment takes the class of its start point, which is
                                        // the first limit at or above Z. With limits 10, 20, 30, Z
                                        // = 15 gives index 1 and Z = 10 gives index 0. A Z above
                                        // every limit keeps ind at the last index, so it gets the
                                        // top colour.
                                        if (Globais.points[i - 1].Z <= valores[kk])
                                        {
                                            ind = kk;
                                            break;
                                        }
                                    }
                                    // Segments longer than txtArestaMax are not drawn. The box is
                                    // parsed on every iteration, and a non-numeric entry throws.
                                    if (Math.Sqrt(Math.Pow(ptD2.X - ptD1.X, 2) + Math.Pow(ptD2.Y - ptD1.Y, 2)) <= Convert.ToDouble(txtArestaMax.Text)) {
                                        Autodesk.AutoCAD.Colors.Color dcadColor1 = cores[ind];
                                        CriaPolyline(ptD1, ptD2, dcadColor1);
                                    }
                                }
                            }
                            barraCampos.Value = 0;
                            barraCampos.Refresh();
                            tr.Commit();
                            DialogResult = DialogResult.OK;
                            acadApp.ZoomExtents();
                            Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.SendStringToExecute("LMT C ", false, true, false);
                        }
                    }
                } 
                if (rbDireto.Checked)
                {
                    using (Transaction tr = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction())
                    {
                        if (Globais.METODO == 2)
                        {
                            barraCampos.Minimum = 0;
                            barraCampos.Maximum = DESEDISCRETO.Count;
                            using (StreamWriter sw = new StreamWriter("c:\\teltano\\agrocad\\data\\legmaptema.txt", false, Encoding.Default))
                            {
                                for (int i = 0; i < lv.Items.Count; i++)
                                {
                                    sw.WriteLine(lv.Items[i].SubItems[0].Text + ";" + lv.Items[i].SubItems[1].Text + ";" + lv.Items[i].SubItems[2].Text + ";" + lv.Items[i].SubItems[3].BackColor.R + "," + lv.Items[i].SubItems[3].BackColor.G + "," + lv.Items[i].SubItems[3].BackColor.B);
                                }
                                sw.Close();
                            }
                            for (int j=0;j<DESE.Count;j++)
                            {
                                byte r1 = lv.Items[(int)DESE[j][2]].SubItems[3].BackColor.R;
                                byte g1 = lv.Items[(int)DESE[j][2]].SubItems[3].BackColor.G;
                                byte b1 = lv.Items[(int)DESE[j][2]].SubItems[3].BackColor.B;
                                Autodesk.AutoCAD.Colors.Color dcadColor1 = Autodesk.AutoCAD.Colors.Color.FromRgb(r1, g1, b1);
                                CriaPonto((Point2d)DESE[j][0], dcadColor1);
                            }
                            barraCampos.Value = 0;
                            barraCampos.Refresh();
                            tr.Commit();
                            DialogResult = DialogResult.OK;
                            acadApp.ZoomExtents();
                            Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.SendStringToExecute("LMT D ", false, true, false);
                        }

                        else
                        {
                            barraCampos.Minimum = 0;
                            barraCampos.Maximum = Globais.points.Count;
                            List<double> valores = new List<double>();
                            List<Autodesk.AutoCAD.Colors.Color> cores = new List<Autodesk.AutoCAD.Colors.Color>();
                            List<object> triangs = new List<object>();
                            using (StreamWriter sw = new StreamWriter("c:\\teltano\\agrocad\\data\\legmaptema.txt", false, Encoding.Default))
                            {
                                for (int i = 0; i < lv.Items.Count; i++)
                                {
                                    valores.Add(Convert.ToDouble(lv.Items[i].SubItems[1].Text));
                                    cores.Add(Autodesk.AutoCAD.Colors.Color.FromRgb(lv.Items[i].SubItems[3].BackColor.R, lv.Items[i].SubItems[3].BackColor.G, lv.Items[i].SubItems[3].BackColor.B));
                                    sw.WriteLine(lv.Items[i].SubItems[0].Text + ";" + lv.Items[i].SubItems[1].Text + ";" + lv.Items[i].SubItems[2].Text + ";" + lv.Items[i].SubItems[3].BackColor.R + "," + lv.Items[i].SubItems[3].BackColor.G + "," + lv.Items[i].SubItems[3].BackColor.B);
                                }
                                valores.Add(Convert.ToDouble(lv.Items[lv.Items.Count - 1].SubItems[1].Text));
                                cores.Add(Autodesk.AutoCAD.Colors.Color.FromRgb(lv.Items[lv.Items.Count - 1].SubItems[3].BackColor.R, lv.Items[lv.Items.Count - 1].SubItems[3].BackColor.G, lv.Items[lv.Items.Count - 1].SubItems[3].BackColor.B));
                                sw.Close();
                            }
                            Point2d ptD1 = new Point2d();

                            for (int i = 0; i < Globais.points.Count; i++)
                            {
                                barraCampos.Value = i;
                                ptD1 = new Point2d(Globais.points[i].X, Globais.points[i].Y);
                                int ind = valores.Count - 1;
                                for (int kk = 0; kk < valores.Count; kk++)
                                {
                                    if (Globais.points[i].Z <= valores[kk])
                                    {
                                        ind = kk;
                                        break;
                                    }
                                }

                                Autodesk.AutoCAD.Colors.Color dcadColor1 = cores[ind];
                                CriaPonto(ptD1, dcadColor1);
                            }
                            barraCampos.Value = 0;
                            barraCampos.Refresh();
                            tr.Commit();
                            DialogResult = DialogResult.OK;
                            acadApp.ZoomExtents();
                            Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.SendStringToExecute("LMT C ", false, true, false);
                        }
                    }    
                }
                if (rbInterpolado.Checked)
                {
                    using (Transaction tr = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction())
                    {
                        CivilDocument civilDoc = CivilApplication.ActiveDocument; //get the active document
                        string surfname = Globais.txtNomeMapa;
                        // The first surface style is used only to create the surface; it is
                        // replaced further down.
                        ObjectId surfstyleid = civilDoc.Styles.SurfaceStyles[0];

                        ObjectId surfid = TinSurface.Create(surfname, surfstyleid); //create the surface object with a specified surface style
                        // GetObject opens through the top transaction, so this must stay inside
                        // the using block.
                        TinSurface surf = surfid.GetObject(OpenMode.ForWrite) as TinSurface;

                        //Verifica a classificação do mapa e cria Temas para cada classe
                        surf.AddVertices(Globais.points);
                        // CORESFX and VALORESFX are indexed together and must be the same length.
                        // VALORESFX[i] holds the low and high elevation of band i. Colour parts
                        // outside 0–255 don't fit the byte cast.
                        SurfaceAnalysisElevationData[] ed = new SurfaceAnalysisElevationData[Globais.CORESFX.Count];
                        Autodesk.AutoCAD.Colors.Color dcadColor1;
                        for (int i = 0; i < Globais.CORESFX.Count; i++)
                        {
                            dcadColor1 = Autodesk.AutoCAD.Colors.Color.FromRgb((byte)Globais.CORESFX[i][0], (byte)Globais.CORESFX[i][1], (byte)Globais.CORESFX[i][2]);
                            ed[i] = new SurfaceAnalysisElevationData(Globais.VALORESFX[i][0], Globais.VALORESFX[i][1], dcadColor1);

                        }
                             
                        
                        surf.Analysis.SetElevationData(ed);
                        double dArea = surf.Area;
                        // The maximum triangle length drops longer edges when the surface is
                        // rebuilt below, so gaps between distant points stay open.
                        surf.BuildOptions.UseMaximumTriangleLength = true;
                        surf.BuildOptions.MaximumTriangleLength = Globais.maxAresta;

                        // The style is created once per drawing. Later runs reuse it and reapply
                        // these settings.
                        if (civilDoc.Styles.SurfaceStyles.Contains("MAPAS TEMÁTICOS")==false)
                            civilDoc.Styles.SurfaceStyles.Add("MAPAS TEMÁTICOS");
                        ObjectId stId = civilDoc.Styles.SurfaceStyles["MAPAS TEMÁTICOS"];
                        SurfaceStyle surfStyle = stId.GetObject(OpenMode.ForWrite) as SurfaceStyle;
                        surfStyle.GetDisplayStylePlan(SurfaceDisplayStyleType.Triangles).Visible = false;
                        surfStyle.GetDisplayStylePlan(SurfaceDisplayStyleType.Triangles).Visible = false;
                        surfStyle.GetDisplayStyleModel(SurfaceDisplayStyleType.Triangles).Visible = true;
                        surfStyle.GetDisplayStylePlan(SurfaceDisplayStyleType.Border).Visible = false;
                        surfStyle.BoundaryStyle.DisplayExteriorBoundaries = true;
                        surfStyle.BoundaryStyle.DisplayInteriorBoundaries = false;
                        surfStyle.GetDisplayStylePlan(SurfaceDisplayStyleType.MajorContour).Visible = false;
                        surfStyle.GetDisplayStylePlan(SurfaceDisplayStyleType.MinorContour).Visible = false;
                        surfStyle.GetDisplayStylePlan(SurfaceDisplayStyleType.UserContours).Visible = false;
                        surfStyle.GetDisplayStylePlan(SurfaceDisplayStyleType.Directions).Visible = false;
                        // Elevations is the only plan component left on, so the plan view shows
                        // the colour bands set above. Triangles show only in the model view.
                        surfStyle.GetDisplayStylePlan(SurfaceDisplayStyleType.Elevations).Visible = true;
                        surfStyle.GetDisplayStylePlan(SurfaceDisplayStyleType.Slopes).Visible = false;
                        surfStyle.GetDisplayStylePlan(SurfaceDisplayStyleType.SlopeArrows).Visible = false;
                        surfStyle.GetDisplayStylePlan(SurfaceDisplayStyleType.Watersheds).Visible = false;

                        surf.StyleId = stId;
                        // Rebuild applies the build options and the style that were set after the
                        // vertices were added.
                        surf.Rebuild();
                        acadApp.ZoomExtents();
                        
                        
                        // This option writes no legend file and queues no legend command.
                        tr.Commit();
                    }
                }
            }
            else if (Globais.TipoDado == "System.Double" || Globais.TipoDado == "System.Int64" || Globais.TipoDado=="System.Single")
            {
                using (Transaction tr = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction())
                {
                    double val = 0;
                    string mmz = "";
                    // With METODO 2 the polygons go on layer "0", which exists in every drawing.
                    string lname = "0";
                    if (Globais.METODO == 2)
                    {
                        using (StreamWriter sw = new StreamWriter("c:\\teltano\\agrocad\\data\\legmaptema.txt", false, Encoding.Default))
                        {
                            for (int i = 0; i < lv.Items.Count; i++)
                            {
                                sw.WriteLine(lv.Items[i].SubItems[0].Text + ";" + lv.Items[i].SubItems[1].Text + ";" + lv.Items[i].SubItems[2].Text + ";" + lv.Items[i].SubItems[3].BackColor.R + "," + lv.Items[i].SubItems[3].BackColor.G + "," + lv.Items[i].SubItems[3].BackColor.B);
                            }
                            sw.Close();
                        }
                    }
                    else
                    {
                        for (int i = 0; i < Globais.VALORESFX.Count; i++)
                        {
                            // Builds "min;max;R,G,B;" for each class, e.g.
                            // "0;10;255,0,0;10;20;0,255,0;". ToString follows the current culture,
                            // so a limit may come out as "2,5", with a comma like the colour
                            // parts.
                            mmz = mmz + Globais.VALORESFX[i][0].ToString();
                            mmz = mmz + ";" + Globais.VALORESFX[i][1].ToString();
                            mmz = mmz + ";" + Globais.CORESFX[i][0].ToString() + "," + Globais.CORESFX[i][1].ToString() + "," + Globais.CORESFX[i][2].ToString() + ";";
                        }
                        lname = CriaLayer(Globais.txtNomeMapa, mmz, Autodesk.AutoCAD.Colors.Color.FromColorIndex(ColorMethod.ByAci, 7));
                    }
                    barraCampos.Minimum = 0;
                    barraCampos.Maximum = Globais.VPoligonos.Count;
                    barraCampos.Value = 0;
                    // This colour carries across polygons. A polygon that matches no class keeps
                    // the previous polygon's colour, and the first one gets RGB(1,1,1).
                    Autodesk.AutoCAD.Colors.Color dcadColor1 = Autodesk.AutoCAD.Colors.Color.FromRgb(1, 1, 1);
                    foreach (List<Point3d> triang in Globais.VPoligonos)
                    {
                        // Each polygon is classified by the Z of its first vertex only.
                        val = triang[0].Z;
                        if (Globais.METODO == 2)
                        {
                            for (int k = 0; k < VVALS.Count; k++)
                            {
                                // This matches on text, so VVALS must hold strings made by the
                                // same double.ToString under the same culture. k also indexes
                                // CORESFX, so the two lists must be in the same order.
                                if (val.ToString() == VVALS[k]) {
                                    dcadColor1 = Autodesk.AutoCAD.Colors.Color.FromRgb((byte)Globais.CORESFX[k][0], (byte)Globais.CORESFX[k][1], (byte)Globais.CORESFX[k][2]);
                                    break;
                                }
                                
                            }
                        }
                        else
                        { 
                            for (int k = 0; k < Globais.VALORESFX.Count; k++)
                            {
                                // Both bounds are inclusive and the loop does not stop at a match,
                                // so a value on a shared boundary takes the later class. With
                                // ranges 0–10 and 10–20, val = 10 gets the second colour.
                                if (val >= Globais.VALORESFX[k][0] && val <= Globais.VALORESFX[k][1])
                                    dcadColor1 = Autodesk.AutoCAD.Colors.Color.FromRgb((byte)Globais.CORESFX[k][0], (byte)Globais.CORESFX[k][1], (byte)Globais.CORESFX[k][2]);
                            }
                        }
                        CriaMPolygon(triang, dcadColor1, lname);
                        barraCampos.Value = barraCampos.Value + 1;
                        barraCampos.Refresh();
                    }
                    acadApp.ZoomExtents();
                    tr.Commit();
                    if(Globais.METODO==2)
                        Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.SendStringToExecute("LMT D ", false, true, false);
                    else
                        Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.SendStringToExecute("LMT C ", false, true, false);

                }
            }
            else
            {
                using (Transaction tr = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction())
                {
                    string mmz = "";
                    string lname = "";
                    barraCampos.Minimum = 0;
                    barraCampos.Maximum = DESE.Count;

                    using (StreamWriter sw = new StreamWriter("c:\\teltano\\agrocad\\data\\legmaptema.txt", false, Encoding.Default))
                    {
                        for (int i = 0; i < lv.Items.Count; i++)
                        {
                            sw.WriteLine(lv.Items[i].SubItems[0].Text + ";" + lv.Items[i].SubItems[1].Text + ";" + lv.Items[i].SubItems[2].Text + ";" + lv.Items[i].SubItems[3].BackColor.R + "," + lv.Items[i].SubItems[3].BackColor.G + "," + lv.Items[i].SubItems[3].BackColor.B);
                        }
                        sw.Close();
                    }
                    lname = CriaLayer(Globais.txtNomeMapa, mmz, Autodesk.AutoCAD.Colors.Color.FromRgb(1, 6, 19));

                    foreach (List<object> triang in DESE)
                    {
                        // triang[0] is the polygon's point list, and triang[1] is the lv row that
                        // gives its colour.
                        byte r1 = lv.Items[(int)triang[1]].SubItems[3].BackColor.R;
                        byte g1 = lv.Items[(int)triang[1]].SubItems[3].BackColor.G;
                        byte b1 = lv.Items[(int)triang[1]].SubItems[3].BackColor.B;
                        Autodesk.AutoCAD.Colors.Color dcadColor2 = Autodesk.AutoCAD.Colors.Color.FromRgb(r1, g1, b1);

                        CriaMPolygon((List<Point3d>)triang[0], dcadColor2, lname);
                        barraCampos.Value = barraCampos.Value + 1;
                    }
                    barraCampos.Value = 0;
                    barraCampos.Refresh();
                    tr.Commit();
                    DialogResult = DialogResult.OK;
                    acadApp.ZoomExtents();
                    if (Globais.METODO == 2)
                        Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.SendStringToExecute("LMT D ", false, true, false);
                    else
                        Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.SendStringToExecute("LMT C ", false, true, false);
                }
            }

            

            // This runs after every branch, even when nothing was drawn.
            acadApp.ZoomExtents();

        }

        
    }
}
