/*
 * Compares polygon shapefiles through DotSpatial and reports the results to the drawing's
 * interface. The k051 command looks inside one shapefile for polygons that cover others and for
 * shared parts of overlapping pairs. roda_kpli clips executed polygons against planned ones and
 * labels each piece by its executed-to-planned ratio, and EraseFeatures subtracts one polygon set
 * from another for k051clip. Each long routine first writes 0 to ltransfer.txt and shows a
 * PARALELISMO form as a progress window while it loops. At the end it saves its shapefiles under
 * c:\teltano\agrocad\data and rewrites ltransfer.txt with a result code and areas for the
 * interface to read.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;


using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;

using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Gis.Map.Project;
using Autodesk.Gis.Map.Constants;
using OpenMode = Autodesk.AutoCAD.DatabaseServices.OpenMode;

using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Windows;

using Exception = Autodesk.AutoCAD.Runtime.Exception;

using System.Runtime.InteropServices;
using System.Windows.Forms;

using DotSpatial.Data;
using DotSpatial.Topology;
using Teltano.FieldData;

namespace MELROVAN
{
    /// <summary>
    /// Doubles as the progress window. The command methods are static, and every long routine
    /// creates its own instance, shows it non-modally, updates andamento and txtAndamento once per
    /// feature and closes it when done.
    /// </summary>
    public partial class PARALELISMO : Form
    {


        /// <summary>
        /// Works on one polygon shapefile. For each polygon it finds the others whose envelopes
        /// meet it, stores polygons that cover another one in RES_COI.shp and the shared parts of
        /// partly overlapping pairs in RES_OVL.shp, then writes the area totals to ltransfer.txt.
        /// </summary>
        [CommandMethod("k051")]
        public static void ovl()  //DIFERENÇA ENTRE SHAPES
        {
            //Get the current document and database
            Document acDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;

            // The answer is passed straight to FeatureSet.Open as the shapefile path; with spaces
            // refused, a space ends the input like Enter.
            PromptStringOptions pStrOpts = new PromptStringOptions("\nAccess Nr: ");
            pStrOpts.AllowSpaces = false;

            PromptResult pStrRes = acDoc.Editor.GetString(pStrOpts);
            if (pStrRes.Status != PromptStatus.OK) return;
            string nrAcesso = pStrRes.StringResult;

            Cursor.Current = Cursors.WaitCursor;
            DotSpatial.Data.IFeatureSet fs = DotSpatial.Data.FeatureSet.Open(nrAcesso);
            Cursor.Current = Cursors.Default;
            double areaOVL = 0, areaMAP = 0, areaTGT = 0, areaBase = 0;

            // Writing 0 first resets the interface's progress indicator; the file is overwritten
            // each time, never appended.
            using (StreamWriter writer = new StreamWriter("c:\\teltano\\agrocad\\data\\ltransfer.txt"))
            {
                writer.WriteLine("0");
                writer.Close();
            }

            // Only polygon sets are processed; any other type just shows the message and leaves
            // ltransfer.txt at 0.
            if (fs.FeatureType == DotSpatial.Topology.FeatureType.Polygon)
            {
                PARALELISMO prog = new PARALELISMO();
                prog.Show();

                // Both result sets start empty, take the input's feature type and carry no
                // attribute columns.
                DotSpatial.Data.IFeatureSet FeatureSetResult = new DotSpatial.Data.FeatureSet(fs.FeatureType);
                DotSpatial.Data.IFeatureSet FeatureSetMapAerea = new DotSpatial.Data.FeatureSet(fs.FeatureType);

                prog.txtAndamento.Text = "0";
                int NReg = fs.Features.Count;
                prog.andamento.Maximum = NReg;

                // Fids of polygons already handled as i. A candidate whose Fid is listed was
                // already compared with this polygon on its own turn, so each pair is handled
                // once. Example: with polygons 1 and 2 overlapping, the overlap is stored when i
                // is 1 and skipped when i is 2.
                List<string> CHECAR_FIDS_OVL = new List<string>();  //contr./identif. fids para calculo da area fora de campo

                // The first feature's area is reported as the base area, and 0 is reported for an
                // empty set.
                if (fs.Features.Count > 0)  //primeiro osbjeto para obter area da base
                {
                    areaBase = fs.Features[0].Area();
                }
                for (int i = 0; i < fs.Features.Count; i++)
                {
                    prog.txtAndamento.Text = i.ToString();
                    prog.txtAndamento.Refresh();

                    prog.andamento.Value = i;
                    prog.andamento.Refresh();

                    // Every polygon's area counts toward the target total, whether or not it meets
                    // anything.
                    areaTGT += fs.Features[i].Area();
                    // Any exception in the candidate loop drops the remaining candidates of
                    // polygon i, but its Fid is still recorded below and the run goes on.
                    bool coberto = false;
                    try
                    {
                        // The envelope search returns every feature whose bounding box meets this
                        // polygon's, including the polygon itself; the exact tests below decide.
                        Extent env = fs.Features[i].Envelope.ToExtent();
                        List<IFeature> VETLTs = fs.Select(env);
                        for (int j = 0; j < VETLTs.Count; j++)
                        {
                            // When a candidate lies wholly inside polygon i, polygon i is added to
                            // the covered set and its area to areaMAP, once however many
                            // candidates it covers. The polygon itself fails the Fid test and
                            // falls to the other branch, where Overlaps is false for identical shapes.
                            if (VETLTs[j].CoveredBy(fs.Features[i]) && VETLTs[j].Fid != fs.Features[i].Fid)  //evita overlaps de ln tratorizado com a mesmo shape
                            {
                                if (!(CHECAR_FIDS_OVL.Contains(VETLTs[j].Fid.ToString())) && !coberto)
                                {
                                    coberto = true;
                                    FeatureSetMapAerea.AddFeature(fs.Features[i].BasicGeometry);
                                    areaMAP += fs.Features[i].Area();
                                }
                            }
                            else
                            {
                                if (!(CHECAR_FIDS_OVL.Contains(VETLTs[j].Fid.ToString())))
                                {
                                    // Only partial overlaps reach the intersection. Pairs that
                                    // just touch at an edge, or where the candidate contains
                                    // polygon i, fail Overlaps.
                                    if (VETLTs[j].Overlaps(fs.Features[i]) == true)
                                    {
                                        // A failing intersection skips only this pair.
                                        try
                                        {
                                            IFeature feature = VETLTs[j].Intersection(fs.Features[i]);
                                            if (feature != null)
                                            {
                                                for (int k = 0; k < feature.NumGeometries; k++)  //Efetua subtração para loros > 2 dentro do polígono
                                                {
                                                    // Intersections with an area of at most 1e-14 are
                                                    // treated as zero-sized slivers and dropped.
                                                    if (feature.Area() > 0.00000000000010)  //nao considero area de 0 metros
                                                    {
                                                        FeatureSetResult.AddFeature(feature.GetBasicGeometryN(k));
                                                    }
                                                }
                                                // The area is counted once for the whole intersection, not once per part.
                                                if (feature.Area() > 0.00000000000010) areaOVL += feature.Area();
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
                    catch
                    {

                    }
                    // The Fid is recorded after the candidate loop, so polygon i is still compared
                    // with all of its own candidates.
                    CHECAR_FIDS_OVL.Add(fs.Features[i].Fid.ToString());
                }

                // Result code for the interface: 1 means RES_OVL.shp was written, 2 means
                // RES_COI.shp, 3 both and 0 neither. When a set is empty, a shapefile of that name
                // from an earlier run is left untouched.
                short nResSets = 0;
                if (FeatureSetResult.Features.Count > 0)
                {
                    nResSets = (short)(nResSets + 1);
                    FeatureSetResult.SaveAs("c:\\teltano\\agrocad\\data\\RES_OVL.shp", true);
                    FeatureSetResult.Close();
                }

                if (FeatureSetMapAerea.Features.Count > 0)
                {
                    nResSets = (short)(nResSets + 2);
                    FeatureSetMapAerea.SaveAs("c:\\teltano\\agrocad\\data\\RES_COI.shp", true);
                    FeatureSetMapAerea.Close();
                }

                prog.Close();

                // The line order is the contract with the interface: result code, target area,
                // overlap area, covered area and base area, each formatted in the current culture.
                using (StreamWriter writer = new StreamWriter("c:\\teltano\\agrocad\\data\\ltransfer.txt"))
                {
                    writer.WriteLine(nResSets.ToString());  //Resultados
                    writer.WriteLine(areaTGT.ToString());   //Area da target
                    writer.WriteLine(areaOVL.ToString());   //Area de overlap
                    writer.WriteLine(areaMAP.ToString());   //Area da aérea
                    writer.WriteLine(areaBase.ToString());  //Area da base
                    writer.Close();
                }
            }
            else
            {
                MessageBox.Show("O arquivo deve conter polígonos.");
            }
        }

        /// <summary>
        /// Clips each executed polygon against every planned polygon whose envelope meets it. Each
        /// piece is labelled by the ratio of the executed value (column PosExec) to the planned
        /// value (column PosProj). The pieces are saved to a shapefile with a new random name,
        /// which is returned, and the class area totals go to LISP symbols and ltransfer.txt.
        /// </summary>
        public static string roda_kpli(Document doc, DotSpatial.Data.IFeatureSet f_proj, DotSpatial.Data.IFeatureSet f_exec, int PosProj, int PosExec, double tolUp, double tolDn, bool SOBREP)  //seta valores zero para area cinza, verif. overlape inclui razao retangulos
        {
            double area_vermelha = 0, area_verde = 0, area_azul = 0, area_total = 0;
            // The name is F followed by the first nine characters of a new GUID. For example, a
            // GUID beginning 3f2a9c1e- gives F3f2a9c1e-, so each call writes a fresh file. The
            // name is returned even when nothing was saved.
            string Lsaida = "F" + string.Format("{0}", Guid.NewGuid());     //future set de output
            Lsaida = Lsaida.Substring(0, 10);
           
            using (StreamWriter writer = new StreamWriter("c:\\teltano\\agrocad\\data\\ltransfer.txt"))  //zera posição da barrinha da interface.
            {
                writer.WriteLine("0");
                writer.Close();
            }

            if (f_exec.FeatureType == DotSpatial.Topology.FeatureType.Polygon)
            {
                PARALELISMO prog = new PARALELISMO();
                prog.Show();

                DotSpatial.Data.IFeatureSet FeatureSetResult = new DotSpatial.Data.FeatureSet(f_exec.FeatureType);

                // Each piece gets its class label, the planned and executed values, their ratio,
                // and the Fid of the planned polygon it came from, so pieces can be grouped back
                // by planned polygon.
                DataColumn cAgk = new DataColumn("AGKLASSE", typeof(string));
                DataColumn cProj = new DataColumn("PROJETADO", typeof(double));
                DataColumn cExec = new DataColumn("EXECUTADO", typeof(double));
                DataColumn cRazao = new DataColumn("RAZAO", typeof(double));
                DataColumn cGrupo = new DataColumn("GRUPO", typeof(string));

                FeatureSetResult.DataTable.Columns.Add(cAgk);
                FeatureSetResult.DataTable.Columns.Add(cProj);
                FeatureSetResult.DataTable.Columns.Add(cExec);
                FeatureSetResult.DataTable.Columns.Add(cRazao);
                FeatureSetResult.DataTable.Columns.Add(cGrupo);

                DotSpatial.Data.IFeatureSet FeatureSetSob = new DotSpatial.Data.FeatureSet(f_exec.FeatureType);  //sobreposicao verde
                DotSpatial.Data.IFeatureSet FeatureSetCinzaInpolig = new DotSpatial.Data.FeatureSet(f_exec.FeatureType);  //areas sem projetado associado

                prog.txtAndamento.Text = "0";
                int NReg = f_exec.Features.Count;
                prog.andamento.Maximum = NReg;

                for (int i = 0; i < f_exec.Features.Count; i++)
                {
                    prog.txtAndamento.Text = i.ToString();
                    prog.txtAndamento.Refresh();

                    prog.andamento.Value = i;
                    prog.andamento.Refresh();

                  
                    ToPoint(f_exec.Features[i].Coordinates);
                    Extent env = f_exec.Features[i].Envelope.ToExtent();
                    // Only planned polygons found by this envelope search are clipped against the
                    // executed polygon.
                    List<IFeature> VETLTs = f_proj.Select(env);

                    // Class areas for this executed polygon alone; they are folded into the run
                    // totals after all its candidates are done.
                    double area_vermelha_local = 0;
                    double area_verde_local = 0;
                    double area_azul_local = 0;
                   
                    for (int j = 0; j < VETLTs.Count; j++)
                    {
                        double ExecutadoX = 0, ProjetadoX = 0;
                        double razao = 0.0;
                        try
                        {
                            // Both values are read as text and converted. A missing or non-numeric
                            // attribute throws, and the empty outer catch then skips this planned
                            // candidate entirely.
                            ExecutadoX = Convert.ToDouble(f_exec.Features[i].DataRow[PosExec].ToString());
                            ProjetadoX = Convert.ToDouble(VETLTs[j].DataRow[PosProj].ToString());
                            // A planned value of zero or less leaves the ratio at 0, which is
                            // labelled NENHUMA and avoids dividing by zero.
                            if (ProjetadoX > 0)
                            {
                                razao = ExecutadoX / ProjetadoX;
                            }
                            // The class comes from a band around 1 reaching tolUp percent above
                            // and tolDn percent below. With tolUp 5 and tolDn 10, a ratio above
                            // 1.05 is AZUL, below 0.90 is VERMELHA, and from 0.90 to 1.05
                            // inclusive is VERDE. Example: executed 110 over planned 100 gives
                            // 1.1, so AZUL.
                            string Classe = "VERDE";
                            if (razao == 0)
                            {
                                Classe = "NENHUMA";
                            }
                            else if (razao > (1.0 + tolUp/100))
                            {
                                Classe = "AZUL";
                            }
                            else if (razao < (1.0 - tolDn/100))
                            {
                                Classe = "VERMELHA";
                            }
                            else
                            {
                                Classe = "VERDE"; ;
                            }

                            // Intersects already holds whenever Overlaps or Covers does, so any
                            // two polygons sharing at least one point pass.
                            if (VETLTs[j].Intersects(f_exec.Features[i]) || VETLTs[j].Overlaps(f_exec.Features[i]) || VETLTs[j].Covers(f_exec.Features[i]))
                            {
                                try
                                {
                                    IFeature feature = VETLTs[j].Intersection(f_exec.Features[i]);

                                    // When the planned polygon covers the executed one, the
                                    // executed polygon is taken whole instead of the computed
                                    // intersection.
                                    if (VETLTs[j].Covers(f_exec.Features[i]))
                                    {
                                        feature = f_exec.Features[i];
                                    }
                                       

                                    if (feature != null)
                                    {
                                        for (int k = 0; k < feature.NumGeometries; k++)  //Efetua subtração para loros > 2 dentro do polígono
                                        {
                                            // The area test looks at the whole intersection, so
                                            // all of its parts are kept or dropped together; 1e-14
                                            // is treated as zero area.
                                            if (feature.Area() > 0.000000000000010)  //nao considero area de 0 metros (erro SPAD de 10 nm2)
                                            {
                                                // Each part of a multipart intersection becomes its
                                                // own row carrying the same attributes.
                                                IFeature fnovo = FeatureSetResult.AddFeature(feature.GetBasicGeometryN(k));
                                                // The area used for every total comes from
                                                // PointExtension.Area over the piece's coordinates
                                                // converted by ToPoint, not from DotSpatial's Area.
                                                double areaGeo = PointExtension.Area(ToPoint(fnovo.Coordinates));  //Verific GeoAPI

                                                fnovo.DataRow["AGKLASSE"] = Classe;
                                                fnovo.DataRow["PROJETADO"] = ProjetadoX;
                                                fnovo.DataRow["EXECUTADO"] = ExecutadoX;
                                                fnovo.DataRow["RAZAO"] = razao;
                                                fnovo.DataRow["GRUPO"] = VETLTs[j].Fid.ToString();
                                                
                                                if (Classe.Equals("VERDE"))
                                                {
                                                    area_verde_local += areaGeo;
                                                }
                                                if (Classe.Equals("VERMELHA"))
                                                {
                                                    area_vermelha_local += areaGeo;
                                                }
                                                if (Classe.Equals("AZUL"))
                                                {
                                                    area_azul_local += areaGeo;
                                                }
                                                // NENHUMA pieces add to the overall total but to
                                                // none of the three class areas.
                                                area_total += areaGeo;
                                            }
                                        }
                                    }
                                }
                                catch
                                {

                                }
                            }
                        }
                        catch
                        {
                        }
                    }

                    // The locals are added to the run totals only when their sum is positive.
                    if (area_vermelha_local + area_verde_local + area_azul_local > 0)  //Há areas cinzas pq não tem nada sobre executado.
                    {
                        area_vermelha += area_vermelha_local;
                        area_verde += area_verde_local;
                        area_azul += area_azul_local;
                    }
                }

                // Each set that holds features is saved, closed and disposed, and adds its weight
                // to the code on the first line of ltransfer.txt.
                short nResSets = 0;
                if (FeatureSetResult.Features.Count > 0)
                {
                    nResSets = (short)(nResSets + 1);
                    FeatureSetResult.SaveAs("c:\\teltano\\agrocad\\data\\" + Lsaida + ".shp", true);
                    FeatureSetResult.Close();
                    FeatureSetResult.Dispose();
                }

                if (FeatureSetSob.Features.Count > 0)
                {
                    nResSets = (short)(nResSets + 1);
                    FeatureSetSob.SaveAs("c:\\teltano\\agrocad\\data\\RES_SOB.shp", true);
                    FeatureSetSob.Close();
                    FeatureSetSob.Dispose();
                }

                if (FeatureSetCinzaInpolig.Features.Count > 0)
                {
                    nResSets = (short)(nResSets + 2);
                    FeatureSetCinzaInpolig.SaveAs("c:\\teltano\\agrocad\\data\\RES_COI.shp", true);
                    FeatureSetCinzaInpolig.Close();
                    FeatureSetCinzaInpolig.Dispose();
                }

                prog.Close();

                // The same totals written to ltransfer.txt are also handed to LISP under these
                // four symbol names.
                doc.SetLispSymbol("AREA_TOT", area_total);
                doc.SetLispSymbol("AREA_R", area_vermelha);
                doc.SetLispSymbol("AREA_G", area_verde);
                doc.SetLispSymbol("AREA_B", area_azul);

                // Order read by the interface: result code, total area, then the VERMELHA, VERDE
                // and AZUL areas.
                using (StreamWriter writer = new StreamWriter("c:\\teltano\\agrocad\\data\\ltransfer.txt"))
                {
                    writer.WriteLine(nResSets.ToString());  //Resultados
                    writer.WriteLine(area_total.ToString());  //Area total
                    writer.WriteLine(area_vermelha.ToString());   //R
                    writer.WriteLine(area_verde.ToString());   //G
                    writer.WriteLine(area_azul.ToString());   //B
                    writer.Close();
                }
            }
            else
            {
                MessageBox.Show("O arquivo deve conter polígonos.");
            }

            return Lsaida;
        }
        
        /// <summary>
        /// Converts DotSpatial coordinates into Teltano points in the same order, as
        /// PointExtension.Area needs them.
        /// </summary>
        public static List<Teltano.FieldData.Point> ToPoint(IList<Coordinate> points)
        {
            List< Teltano.FieldData.Point> ret = new List<Teltano.FieldData.Point>();
            foreach (var item in points)
            {
                ret.Add(ToPoint(item));
            }
            return ret;
        }

        /// <summary>
        /// X, Y and Z are copied unchanged, with no reprojection.
        /// </summary>
        public static Teltano.FieldData.Point ToPoint(Coordinate point)
        {
            double z = point.Z;
            return new Teltano.FieldData.Point(point.X, point.Y, z);
        }

        /// <summary>
        /// Reads three shapefile paths from the LISP variables SHPTGT, SHPMAP and SHPDIF and erases
        /// the SHPMAP polygons from the SHPTGT polygons. What remains is saved to the SHPDIF path,
        /// and a call to the LISP function INSERE_CLIP_OVL is queued to run after this command
        /// returns. Nothing is saved or queued when every target polygon was erased completely.
        /// </summary>
        [CommandMethod("k051clip")]  //DIFERENÇA ENTRE SHAPES
        public static void kovlclip()
        {
            Document acDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;

            Cursor.Current = Cursors.WaitCursor;

            string caminho_target = acDoc.GetLispSymbol("SHPTGT").ToString();
            string caminho_overlap = acDoc.GetLispSymbol("SHPMAP").ToString();
            string caminho_diferenca = acDoc.GetLispSymbol("SHPDIF").ToString();

            DotSpatial.Data.IFeatureSet fsTGT = DotSpatial.Data.FeatureSet.Open(caminho_target);
            DotSpatial.Data.IFeatureSet fsOVL = DotSpatial.Data.FeatureSet.Open(caminho_overlap);

            Cursor.Current = Cursors.WaitCursor;
            DotSpatial.Data.IFeatureSet FeatureSetResult = new DotSpatial.Data.FeatureSet(fsTGT.FeatureType);
            FeatureSetResult = EraseFeatures(fsTGT, fsOVL);

            if (FeatureSetResult.Features.Count > 0)
            {
                FeatureSetResult.SaveAs(caminho_diferenca, true);
                Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.SendStringToExecute("(INSERE_CLIP_OVL) ", false, true, false);  //assinatura aerea
            }
        }

        /// <summary>
        /// Returns a new set holding each target polygon minus every source polygon whose envelope
        /// meets it or which contains it. Each remainder is added with the target's attributes.
        /// Returns null when either input is null or the caller cancels.
        /// </summary>
        public static DotSpatial.Data.FeatureSet EraseFeatures(DotSpatial.Data.IFeatureSet TargetFeatures, DotSpatial.Data.IFeatureSet SourceFeatures, DotSpatial.Data.ICancelProgressHandler cancelProgressHandler = null)
        {
            if (TargetFeatures == null || SourceFeatures == null) return null;

            FeatureSet result = new FeatureSet();
            // The result takes the target's column layout, so CopyAttributes can fill the same
            // fields.
            result.CopyTableSchema(TargetFeatures);

            IFeature TargetFeature, SourceFeature;
            PARALELISMO prog = new PARALELISMO();
            prog.Show();

            prog.txtAndamento.Text = "0";
            int NReg = TargetFeatures.Features.Count;
            prog.andamento.Maximum = NReg;

            for (short a = 0; a <= (TargetFeatures.Features.Count - 1); a++)  //Itera sobre cada poligono da cobertura aérea
            {
                prog.txtAndamento.Text = a.ToString();
                prog.txtAndamento.Refresh();

                prog.andamento.Value = (int)a;
                prog.andamento.Refresh();

                // TargetFeature is replaced by each difference, so later sources are subtracted
                // from what is left, not from the original polygon. Example: a strip crossed by
                // two mapped lines loses both areas, one after the other.
                TargetFeature = TargetFeatures.Features[a];  //defini cobertura de entrada

                for (short b = 0; b <= (SourceFeatures.Features.Count - 1); b++)  //Itera sobre cada LT mapeada
                {
                    // A failing Difference keeps the last remainder and moves on to the next
                    // source.
                    try
                    {
                        SourceFeature = SourceFeatures.Features[b];
                        // The envelope test is a cheap pre-filter; a Difference with a source that
                        // does not really touch the target leaves its shape unchanged.
                        if (SourceFeature.Envelope.Intersects(TargetFeature.Envelope) || SourceFeature.Contains(TargetFeature))  //envelope intersecta cobertura de sobrevoo a transecto tratorizado
                        {
                           TargetFeature = TargetFeature.Difference(SourceFeature);                                              //Faz diferença entre elas                                                     
                        }
                    
                         // A null difference means nothing is left, so the remaining sources are
                         // skipped and this target is not added to the result.
                         if (TargetFeature == null)  //nao efetua mais diferencas em cobrtural femelas que já se esgotaram de area
                            break;
                    }
                    catch
                    { }
                }

               
                if (TargetFeature != null)
                {
                    // Attributes are copied from the original target feature a, not from the
                    // reduced shape.
                    result.AddFeature(TargetFeature).CopyAttributes(TargetFeatures.GetFeature(a));  //insere cobertura sem áreas que foram tratorizadas
                }

                if (cancelProgressHandler != null)
                {
                    if (cancelProgressHandler.Cancel)
                    {
                        return null;
                    }
                    // Percent done uses integer division: a = 5 out of 20 shapes gives 25.
                    int percentual = Convert.ToInt32((a * 100) / TargetFeatures.ShapeIndices.Count);
                    cancelProgressHandler.Progress(string.Empty, percentual, string.Empty);
                }
            }
            prog.Close();
            return result;
        }

        /// <summary>
        /// Adds every source feature, with its attributes, to TargetFeatures itself and returns
        /// that same set, so the caller's target set is changed in place.
        /// </summary>
        public static DotSpatial.Data.FeatureSet AppendFeatures(DotSpatial.Data.FeatureSet TargetFeatures, DotSpatial.Data.FeatureSet SourceFeatures)
        {
            {
                IFeature shape;
                for (short i = 0; i <= ((SourceFeatures.ShapeIndices.Count) - 1); i++)
                {
                    shape = SourceFeatures.GetFeature(i);
                    TargetFeatures.AddFeature(shape).CopyAttributes(SourceFeatures.GetFeature(i));
                }
            }
            return TargetFeatures;
        }

        /// <summary>
        /// Copies each comparison polygon lying wholly inside a base polygon into RES_DIF.shp, one
        /// row per part. A comparison polygon inside several base polygons is copied once for each
        /// of them.
        /// </summary>
        public static void corta_ovl(DotSpatial.Data.IFeatureSet f_base, DotSpatial.Data.IFeatureSet f_compa)  //DIFERENÇA ENTRE SHAPES
        {
            using (StreamWriter writer = new StreamWriter("c:\\teltano\\agrocad\\data\\ltransfer.txt"))  //zera posição da barrinha da interface.
            {
                writer.WriteLine("0");
                writer.Close();
            }

            if (f_base.FeatureType == DotSpatial.Topology.FeatureType.Polygon)
            {
                PARALELISMO prog = new PARALELISMO();
                prog.Show();

                DotSpatial.Data.IFeatureSet FeatureSetResult = new DotSpatial.Data.FeatureSet(f_base.FeatureType);

                prog.txtAndamento.Text = "0";
                int NReg = f_base.Features.Count;
                prog.andamento.Maximum = NReg;

                for (int i = 0; i < f_base.Features.Count; i++)
                {
                    prog.txtAndamento.Text = i.ToString();
                    prog.txtAndamento.Refresh();

                    prog.andamento.Value = i;
                    prog.andamento.Refresh();
                    // An exception while testing one base polygon skips only its remaining
                    // comparison polygons.
                    try
                    {
                        IFeature geo_base = f_base.Features[i];
                        for (int j = 0; j < f_compa.Features.Count; j++)
                        {
                            if (geo_base.Contains(f_compa.Features[j]))
                            {
                                for (int k = 0; k < f_compa.Features[j].NumGeometries; k++)
                                {
                                    FeatureSetResult.AddFeature(f_compa.Features[j].GetBasicGeometryN(k));
                                }
                            }
                        }
                    }
                    catch
                    {

                    }
                }

                short nResSets = 0;
                if (FeatureSetResult.Features.Count > 0)
                {
                    // RES_DIF.shp is rewritten only when something matched; otherwise a file from
                    // an earlier run stays as it was.
                    nResSets = (short)(nResSets + 1);
                    FeatureSetResult.SaveAs("c:\\teltano\\agrocad\\data\\RES_DIF.shp", true);
                }

                prog.Close();

                using (StreamWriter writer = new StreamWriter("c:\\teltano\\agrocad\\data\\ltransfer.txt"))
                {
                    writer.WriteLine(nResSets.ToString());  //Resultados
                    writer.Close();
                }
            }
            else
            {
                MessageBox.Show("O arquivo deve conter polígonos.");
            }
        }

        private void pis()
        {
            Cursor.Current = Cursors.WaitCursor;
            DotSpatial.Data.IFeatureSet fs = DotSpatial.Data.FeatureSet.Open(@"d:\shapes\EIXOS.SHP");
            Cursor.Current = Cursors.WaitCursor;
            DotSpatial.Data.IFeatureSet Features_Buffer = fs.Buffer(0.5, false);

            DotSpatial.Data.IFeatureSet FeatureSetResult = new DotSpatial.Data.FeatureSet();

            for (int i = 0; i < Features_Buffer.Features.Count; i++) //For each polygon in feature set 1.
            {
                Extent env = Features_Buffer.Features[i].BasicGeometry.Envelope.ToExtent();  //pega envelope da geometria atual

                List<IFeature> VETLTs = Features_Buffer.Select(env);
                for (int j = 0; j < VETLTs.Count; j++)
                {
                    if (Features_Buffer.Features[i].Overlaps(VETLTs[j]) && Features_Buffer.Features[i].Intersects(VETLTs[j]))
                    {
                        IFeature feature = Features_Buffer.Features[i].Intersection(VETLTs[j]);
                        if (feature != null)
                        {
                            for (int k = 0; k < feature.NumGeometries; k++)
                            {
                                FeatureSetResult.AddFeature(feature.GetBasicGeometryN(k));
                            }
                        }
                    }
                }
            }
            Cursor.Current = Cursors.Default;
            Features_Buffer.SaveAs(@"d:\shapes\BUFFER.shp", true);
            FeatureSetResult.SaveAs(@"d:\shapes\OVERLAP.shp", true);
            MessageBox.Show("Finished");
        }

        /// <summary>
        /// Buffers every axis line in EIXOS_PLANTAS.SHP by 0.5 coordinate units on each side,
        /// giving strips one unit wide, and saves them as AREAS_PLANTAS.shp, overwriting any
        /// earlier file.
        /// </summary>
        [CommandMethod("kpla")]
        public static void AgkBuffer() //buffer eixo x de área de plantio.
        {
            Cursor.Current = Cursors.WaitCursor;
            DotSpatial.Data.IFeatureSet fs = DotSpatial.Data.FeatureSet.Open(@"c:\teltano\agrocad\data\EIXOS_PLANTAS.SHP");
            DotSpatial.Data.IFeatureSet Features_Buffer = fs.Buffer(0.5, false);

            Features_Buffer.SaveAs(@"c:\teltano\agrocad\data\AREAS_PLANTAS.shp", true);
            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Buffers every axis line in EIXOS_RASTROS.SHP by 0.5 coordinate units on each side and
        /// saves the strips as AREAS_RASTROS.shp.
        /// </summary>
        [CommandMethod("kras")]
        public static void AgkPiso() //buffer eixo X de área de rastros
        {
            Cursor.Current = Cursors.WaitCursor;
            DotSpatial.Data.IFeatureSet fs = DotSpatial.Data.FeatureSet.Open(@"c:\teltano\agrocad\data\EIXOS_RASTROS.SHP");
            DotSpatial.Data.IFeatureSet Features_Buffer = fs.Buffer(0.5, false);

            Features_Buffer.SaveAs(@"c:\teltano\agrocad\data\AREAS_RASTROS.shp", true);  //todos os poligonos virao com geo_projecao zerado
            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Walks every LWPOLYLINE on layer AREAS_RASTROS and draws a fence through its vertices.
        /// LWPOLYLINEs on layer AREAS_PLANTAS crossed by the fence are collected as features, then
        /// saved to OVERLAPS.shp after their count is shown.
        /// </summary>
        [CommandMethod("kpis")]
        public static void AgkPiso2()  //vers estável de op onde todos os vértices sao avaliados. Ver rotinas dict0.lisp (match pol x pol) a  dict002.lisp (separa atributos das plantas so area de exec.)
        {
            Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Editor ed = doc.Editor;
            Database acCurDb = doc.Database;

            DotSpatial.Data.IFeatureSet fsResult = new DotSpatial.Data.FeatureSet();


            TypedValue[] acTypValAr = new TypedValue[2];
            acTypValAr.SetValue(new TypedValue(Convert.ToInt32(DxfCode.Start), "LWPOLYLINE"), 0);
            acTypValAr.SetValue(new TypedValue(Convert.ToInt32(DxfCode.LayerName), "AREAS_RASTROS"), 1);  //Camada das m. áreas de rastros - um por mecanizada
            SelectionFilter acSelFtr = new SelectionFilter(acTypValAr);

            // SelectAll reads the whole drawing without asking the user; the result is kept in the
            // static acSSPrompt.
            acSSPrompt = ed.SelectAll(acSelFtr);  //SS dxf = <Selection set: 27> -> coordenadas dos limites

            if (acSSPrompt.Status == PromptStatus.OK)
            {
                SelectionSet acSSet = acSSPrompt.Value;

                // One read-only transaction serves all polylines. It is committed after the
                // shapefile is written; an AutoCAD exception aborts it and skips the save, and
                // other exception types leave the method with the transaction disposed
                // uncommitted.
                Transaction acTrans = acCurDb.TransactionManager.StartTransaction();
                using (acTrans)
                {
                    try
                    {
                        for (int s = 0; s < acSSet.Count; s++)
                        {
                            Point3dCollection ptcol1 = new Point3dCollection();
                            ObjectId elmId = acSSet.GetObjectIds()[s];
                            Polyline acPoly = acTrans.GetObject(elmId, OpenMode.ForRead) as Polyline;


                            List<Coordinate> line = new List<DotSpatial.Topology.Coordinate>();
                            if (acPoly != null)
                            {
                                // A vertex already in the collection is skipped, so a repeated
                                // point, such as a closing vertex equal to the first, enters the
                                // fence only once.
                                int nG = acPoly.NumberOfVertices;
                                for (int i = 0; i < nG; i++)
                                {
                                    Point3d item = acPoly.GetPoint3dAt(i);
                                    if (ptcol1.Contains(item) == false)
                                    {
                                        ptcol1.Add(item);
                                        line.Add(new Coordinate(item.X, item.Y));
                                    }
                                }

                                DotSpatial.Topology.Polygon p = new DotSpatial.Topology.Polygon(line);
                                TypedValue[] acTypValAr1 = new TypedValue[2];
                                acTypValAr1.SetValue(new TypedValue(Convert.ToInt32(DxfCode.Start), "LWPOLYLINE"), 0);
                                acTypValAr1.SetValue(new TypedValue(Convert.ToInt32(DxfCode.LayerName), "AREAS_PLANTAS"), 1);  //LISTA DE pLANTIOS - SELECIONA APENAS CAMADAS DE PLANTIO (FEMEA OU MACHO)
                                SelectionFilter acSelFtr1 = new SelectionFilter(acTypValAr1);

                                // SelectFence finds objects crossed by the open path through
                                // ptcol1 in vertex order; the path is not closed back to its
                                // start.
                                PromptSelectionResult plResult1 = ed.SelectFence(ptcol1, acSelFtr1);


                                if (plResult1.Status == PromptStatus.OK)
                                {
                                    SelectionSet acSSet1 = plResult1.Value;
                                    for (int s1 = 0; s1 < acSSet1.Count; s1++)
                                    {
                                        ObjectId elmId1 = acSSet1.GetObjectIds()[s1];
                                        Polyline acPoly1 = acTrans.GetObject(elmId1, OpenMode.ForRead) as Polyline;

                                        List<Coordinate> line1 = new List<DotSpatial.Topology.Coordinate>();
                                        if (acPoly1 != null)
                                        {
                                            int nG1 = acPoly1.NumberOfVertices;
                                            for (int i = 0; i < nG1; i++)
                                            {
                                                Point2d item = acPoly1.GetPoint2dAt(i);
                                                line1.Add(new Coordinate(item.X, item.Y));
                                            }

                                            DotSpatial.Topology.Polygon pol1 = new DotSpatial.Topology.Polygon(line1);
                                            fsResult.AddFeature(pol1);
                                        }
                                    }
                                }
                            }
                        }
                        MessageBox.Show(fsResult.Features.Count.ToString());
                        fsResult.SaveAs(@"d:\shapes\OVERLAPS.shp", true);
                        acTrans.Commit();
                    }
                    catch (Autodesk.AutoCAD.Runtime.Exception ex1)
                    {
                        MessageBox.Show(ex1.Message.ToString());
                        acTrans.Abort();
                    }
                }
            }
            Cursor.Current = Cursors.Default;
        }
    }
}
