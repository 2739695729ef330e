using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using AGK_Translation_Loader;

namespace AGE
{
    public partial class SYNOREL
    {
        /// <summary>
        /// Reads the colour settings from the fixed config path and sets the RGB_* colours. An
        /// element that is absent leaves its colour at "0,0,0", which is black. An error inside
        /// Read() itself leaves the method before any colour is set.
        /// </summary>
        public static void AGE_READ_OPTIONS()
        {
            XmlTextReader xml = null;
            var cor_CAMPOS = "0,0,0";
            var cor_GUIAS = "0,0,0";
            var cor_CORTES = "0,0,0";
            var cor_GUIAS_OPTIMIZADAS = "0,0,0";
            var cor_TERRACEAMENTOS = "0,0,0";
            var cor_COBERTURA = "0,0,0";
            var cor_CONTORNOS = "0,0,0";
            var cor_P_CAMPOS = "0,0,0";
            var cor_L_CAMPOS = "0,0,0";
            var cor_Poly_CAMPOS = "0,0,0";

            try
            {
                xml = new XmlTextReader("c:\\teltano\\synorel\\config\\cfg\\default.cfg");
                // With no resolver, no external DTD or entity is fetched while reading the file.
                xml.XmlResolver = null;
                xml.WhitespaceHandling = WhitespaceHandling.None;
                // Holds the name of the last opened element, so the next text node is assigned to
                // that setting. End tags do not reset it.
                string atexto = "";
                while (xml.Read())
                {
                    // An error on a single node is swallowed and reading goes on with the next
                    // node.
                    try
                    {
                        switch (xml.NodeType)
                        {
                            case XmlNodeType.Element: // The node is an element.
                                atexto = xml.Name;
                                break;
                            case XmlNodeType.Text:
                                switch (atexto)
                                {
                                    //SYSTEM OPTIONS
                                    case "COLOR_FIELDS":
                                        cor_CAMPOS = xml.Value;
                                        break;
                                    case "COLOR_GUIDELINES":
                                        cor_GUIAS = xml.Value;
                                        break;
                                    case "COLOR_CROPLINES":
                                        cor_CORTES = xml.Value;
                                        break;
                                    case "COLOR_OPTIMIZED_GUIDELINES":
                                        cor_GUIAS_OPTIMIZADAS = xml.Value;
                                        break;
                                    case "COLOR_TERRACES":
                                        cor_TERRACEAMENTOS = xml.Value;
                                        break;
                                    case "COLOR_COVERED":
                                        cor_COBERTURA = xml.Value;
                                        break;
                                    case "COLOR_CONTOURS":
                                        cor_CONTORNOS = xml.Value;
                                        break;
                                    case "COLOR_FIELD_POINTS":
                                        cor_P_CAMPOS = xml.Value;
                                        break;
                                    case "COLOR_FIELD_LINES":
                                        cor_L_CAMPOS = xml.Value;
                                        break;
                                    case "COLOR_FIELD_POLYGONS":
                                        cor_Poly_CAMPOS = xml.Value;
                                        break;
                                }
                                break;
                        }
                    }
                    catch
                    {
                    }
                }

                //SYSTEM FILES COLORS
                int R = Convert.ToInt32(cor_CAMPOS.Split(new char[] { ',' })[0]);
                int G = Convert.ToInt32(cor_CAMPOS.Split(new char[] { ',' })[1]);
                int B = Convert.ToInt32(cor_CAMPOS.Split(new char[] { ',' })[2]);
                // Each value must be three comma-separated integers from 0 to 255, e.g.
                // "34,139,34" gives R 34, G 139, B 34. A missing part, non-numeric text or an
                // out-of-range number throws out of the method after the reader is closed, and
                // colours already assigned keep their new values.
                RGB_FIELDS = Color.FromArgb(R, G, B);

                R = Convert.ToInt32(cor_GUIAS.Split(new char[] { ',' })[0]);
                G = Convert.ToInt32(cor_GUIAS.Split(new char[] { ',' })[1]);
                B = Convert.ToInt32(cor_GUIAS.Split(new char[] { ',' })[2]);
                RGB_GUIDELINES = Color.FromArgb(R, G, B);

                R = Convert.ToInt32(cor_CORTES.Split(new char[] { ',' })[0]);
                G = Convert.ToInt32(cor_CORTES.Split(new char[] { ',' })[1]);
                B = Convert.ToInt32(cor_CORTES.Split(new char[] { ',' })[2]);
                RGB_CROPLINES = Color.FromArgb(R, G, B);

                R = Convert.ToInt32(cor_GUIAS_OPTIMIZADAS.Split(new char[] { ',' })[0]);
                G = Convert.ToInt32(cor_GUIAS_OPTIMIZADAS.Split(new char[] { ',' })[1]);
                B = Convert.ToInt32(cor_GUIAS_OPTIMIZADAS.Split(new char[] { ',' })[2]);
                RGB_OPTIMIZED_GUIDELINES = Color.FromArgb(R, G, B);

                R = Convert.ToInt32(cor_TERRACEAMENTOS.Split(new char[] { ',' })[0]);
                G = Convert.ToInt32(cor_TERRACEAMENTOS.Split(new char[] { ',' })[1]);
                B = Convert.ToInt32(cor_TERRACEAMENTOS.Split(new char[] { ',' })[2]);
                RGB_TERRACES = Color.FromArgb(R, G, B);

                R = Convert.ToInt32(cor_CONTORNOS.Split(new char[] { ',' })[0]);
                G = Convert.ToInt32(cor_CONTORNOS.Split(new char[] { ',' })[1]);
                B = Convert.ToInt32(cor_CONTORNOS.Split(new char[] { ',' })[2]);
                RGB_CONTOURS = Color.FromArgb(R, G, B);

                R = Convert.ToInt32(cor_COBERTURA.Split(new char[] { ',' })[0]);
                G = Convert.ToInt32(cor_COBERTURA.Split(new char[] { ',' })[1]);
                B = Convert.ToInt32(cor_COBERTURA.Split(new char[] { ',' })[2]);
                RGB_COVERED = Color.FromArgb(R, G, B);

                R = Convert.ToInt32(cor_P_CAMPOS.Split(new char[] { ',' })[0]);
                G = Convert.ToInt32(cor_P_CAMPOS.Split(new char[] { ',' })[1]);
                B = Convert.ToInt32(cor_P_CAMPOS.Split(new char[] { ',' })[2]);
                RGB_FIELD_POINTS = Color.FromArgb(R, G, B);

                R = Convert.ToInt32(cor_L_CAMPOS.Split(new char[] { ',' })[0]);
                G = Convert.ToInt32(cor_L_CAMPOS.Split(new char[] { ',' })[1]);
                B = Convert.ToInt32(cor_L_CAMPOS.Split(new char[] { ',' })[2]);
                RGB_FIELD_LINES = Color.FromArgb(R, G, B);

                R = Convert.ToInt32(cor_Poly_CAMPOS.Split(new char[] { ',' })[0]);
                G = Convert.ToInt32(cor_Poly_CAMPOS.Split(new char[] { ',' })[1]);
                B = Convert.ToInt32(cor_Poly_CAMPOS.Split(new char[] { ',' })[2]);
                RGB_FIELD_POLYGONS = Color.FromArgb(R, G, B);
            }
            finally { xml?.Close(); }
        }

        /// <summary>
        /// Returns the value stored under HKCU\SOFTWARE\Teltano\SynoRel, or DEFAULTVALUE when the
        /// value is absent or any registry call throws. If the key itself is missing, it is created
        /// with DEFAULTVALUE. If the key exists but the value does not, nothing is written.
        /// </summary>
        public static string AGE_GETKEY(string KEYNAME, string DEFAULTVALUE)
        {
            string aresult = DEFAULTVALUE;
            try
            {
                Microsoft.Win32.RegistryKey rkTeltano = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Teltano\SynoRel");
                if (rkTeltano != null)
                {
                    // The stored object is turned into text, so a DWORD value comes back as its
                    // decimal string.
                    if (rkTeltano.GetValue(KEYNAME) != null)
                        aresult = rkTeltano.GetValue(KEYNAME).ToString();
                }
                else
                {
                    Microsoft.Win32.RegistryKey rkSoftware = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"SOFTWARE\Teltano\SynoRel");
                    rkSoftware.SetValue(KEYNAME, DEFAULTVALUE);
                    rkSoftware.Close();
                }
                rkTeltano?.Close();
            }
            catch
            {
                aresult = DEFAULTVALUE;
            }
            return aresult;
        }

        /// <summary>
        /// CreateSubKey opens the key or creates it, so this works on a first run. Errors are not
        /// caught here and reach the caller.
        /// </summary>
        public static void AGE_SETKEY(string KEYNAME, string VALUE)
        {
            Microsoft.Win32.RegistryKey rkSoftware = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"SOFTWARE\Teltano\SynoRel");
            rkSoftware.SetValue(KEYNAME, VALUE);
            rkSoftware.Close();
        }

        /// <summary>
        /// Builds contour lines at every multiple of DV that crosses the surface. DV must be
        /// positive. With a negative DV the level loop keeps stepping down and never passes the
        /// triangle's top. Each point uses X in [0] and Y in [1]. If no contour results, the method
        /// shows a warning and returns an empty list.
        /// </summary>
        public static List<CNIVEL> AGE_CREATE_CONTOURS(List<NetTopologySuite.Geometries.CoordinateZ> PTLST, double DV, double MAXSZ)
        {
            // Remove points with same coordinates
            PTLST = PTLST.GroupBy(x => new { X = Math.Round(x[0], 5), Y = Math.Round(x[1], 5) })
                .Select(g => g.First()).ToList();

            var PTLST_NOVO = new List<NetTopologySuite.Geometries.CoordinateZ>();

            // Thins evenly down to about 75000 points. TAX is Count/75000. With 100000 points, TAX
            // is 1.333 and the indices kept are 0, 1, 2, 4, 5, 6, 8 and so on. mIND makes sure no
            // index is taken twice.
            if (PTLST.Count > 75000)
            {
                double PASSO = PTLST.Count;
                double TAX = PASSO / 75000;
                int mIND = -1;
                for (double I = 0; I < PTLST.Count; I = I + TAX)
                {
                    if (Math.Truncate(I) > mIND)
                    {
                        mIND = Convert.ToInt32(Math.Truncate(I));
                        PTLST_NOVO.Add(PTLST[mIND]);
                    }
                }
                PTLST = PTLST_NOVO;
            }

            var DelaunayTriangulationBuilder = new NetTopologySuite.Triangulate.DelaunayTriangulationBuilder();
            DelaunayTriangulationBuilder.SetSites(PTLST.ToArray());
            // Zero tolerance means sites are not merged further. The rounding above is the only
            // merging.
            DelaunayTriangulationBuilder.Tolerance = 0;
            var gfactory = NetTopologySuite.Geometries.GeometryFactory.Default;
            // Each triangle's ring has four coordinates with the first repeated at the end, so [0]
            // to [2] are its vertices. The slicing below uses their Z values as the elevations.
            var triangles = DelaunayTriangulationBuilder.GetTriangles(gfactory);

            List<TRECHO> TRECHOS = new List<TRECHO>();

            //GERANDO TRECHOS
            foreach (var TR in triangles)
            {
                //TRIANGULO DO ESPAÇO => REDUZIR PRO PLANO, JÁ SEPARANDO AS COTAS
                NetTopologySuite.Geometries.CoordinateZ V1 = new NetTopologySuite.Geometries.CoordinateZ(TR.Coordinates[0].X, TR.Coordinates[0].Y, TR.Coordinates[0].Z);
                NetTopologySuite.Geometries.CoordinateZ V2 = new NetTopologySuite.Geometries.CoordinateZ(TR.Coordinates[1].X, TR.Coordinates[1].Y, TR.Coordinates[1].Z);
                NetTopologySuite.Geometries.CoordinateZ V3 = new NetTopologySuite.Geometries.CoordinateZ(TR.Coordinates[2].X, TR.Coordinates[2].Y, TR.Coordinates[2].Z);

                //ESPAÇAMENTO MIN E MAX
                double M_V = Math.Min(Math.Min(V1.Z, V2.Z), V3.Z);
                double T_V = Math.Max(Math.Max(V1.Z, V2.Z), V3.Z);
                double V1V2_MIN = Math.Min(V1.Z, V2.Z);
                double V1V2_MAX = Math.Max(V1.Z, V2.Z);
                double V2V3_MIN = Math.Min(V2.Z, V3.Z);
                double V2V3_MAX = Math.Max(V2.Z, V3.Z);
                double V3V1_MIN = Math.Min(V3.Z, V1.Z);
                double V3V1_MAX = Math.Max(V3.Z, V1.Z);

                //INICIO LOOP
                double NV = Math.Truncate(M_V / DV) * DV; if (NV < M_V) NV = NV + DV;
                for (double N = NV; N <= T_V; N = N + DV)
                {
                    //IDENTIFICANDO COMO TOCA A LINHA
                    var RESULTADO = 0x0000;
                    if (N >= V1V2_MIN && N <= V1V2_MAX)
                        RESULTADO += 0x0001;//V1-V2
                    if (N >= V2V3_MIN && N <= V2V3_MAX)
                        RESULTADO += 0x0002;//V2-V3
                    if (N >= V3V1_MIN && N <= V3V1_MAX)
                        RESULTADO += 0x0004;//V3-V1

                    List<NetTopologySuite.Geometries.CoordinateZ> PTS = new List<NetTopologySuite.Geometries.CoordinateZ>();
                    NetTopologySuite.Geometries.CoordinateZ PTPLUS = new NetTopologySuite.Geometries.CoordinateZ(0, 0, 0);

                    switch (RESULTADO)
                    {
                        case 0x0003: //TOCADO ENTRE V1-V2 e V2-V3

                            PTPLUS = Ponto_na_Cota(V1, V2, N);
                            PTS.Add(PTPLUS);
                            PTPLUS = Ponto_na_Cota(V2, V3, N);
                            PTS.Add(PTPLUS);

                            break;

                        case 0x0005: //TOCADO ENTRE V1-V2 e V3-V1

                            PTPLUS = Ponto_na_Cota(V1, V2, N);
                            PTS.Add(PTPLUS);
                            PTPLUS = Ponto_na_Cota(V3, V1, N);
                            PTS.Add(PTPLUS);

                            break;

                        case 0x0006: //TOCADO ENTRE V2-V3 e V3-V1

                            PTPLUS = Ponto_na_Cota(V2, V3, N);
                            PTS.Add(PTPLUS);
                            PTPLUS = Ponto_na_Cota(V3, V1, N);
                            PTS.Add(PTPLUS);

                            break;

                        // All three bits are set only when the level meets a vertex. Two of the
                        // edge points then coincide, and Contains keeps just one copy.
                        case 0x0007: //TOCADO ENTRE V1-V2, V2-V3 e V3-V1

                            PTPLUS = Ponto_na_Cota(V1, V2, N);
                            PTS.Add(PTPLUS);
                            PTPLUS = Ponto_na_Cota(V2, V3, N);
                            if (!PTS.Contains(PTPLUS)) PTS.Add(PTPLUS);
                            PTPLUS = Ponto_na_Cota(V3, V1, N);
                            if (!PTS.Contains(PTPLUS)) PTS.Add(PTPLUS);
                            break;
                    }

                    // A segment is made only from exactly two points. Any other count adds nothing
                    // for this level.
                    if (PTS.Count == 2)
                    {
                        TRECHO TR2 = new TRECHO();
                        TR2.COTA = N;
                        TR2.P1 = PTS[0];
                        TR2.P2 = PTS[1];
                        TRECHOS.Add(TR2);
                    }
                }
            }

            //ORDER ALL BY COTA
            TRECHOS = TRECHOS.OrderBy(x => x.COTA).ToList();
            // Sorting by level makes each level's segments contiguous, and the grouping loop below
            // depends on that.
            List<List<List<NetTopologySuite.Geometries.CoordinateZ>>> ISOLINHAS2 = new List<List<List<NetTopologySuite.Geometries.CoordinateZ>>>();

            //ADIÇÃO DE TRECHOS A PARTIR DE UMA COTA
            List<CNIVEL> ISOLINHAS_CNIVEL = new List<CNIVEL>();
            List<List<NetTopologySuite.Geometries.CoordinateZ>> ISOLINHAS_TRECHOS = new List<List<NetTopologySuite.Geometries.CoordinateZ>>();
            // Because ACOTA starts at 0, segments at level 0 at the start go into the first group
            // with no split. Levels are grouped only when COTA values are exactly equal.
            double ACOTA = 0;
            foreach (TRECHO TR2 in TRECHOS)
            {
                if (TR2.COTA == ACOTA)
                {
                    ISOLINHAS_TRECHOS.Add(new List<NetTopologySuite.Geometries.CoordinateZ> { TR2.P1, TR2.P2 });
                }
                else
                {
                    if (ISOLINHAS_TRECHOS.Count > 0)
                        ISOLINHAS2.Add(ISOLINHAS_TRECHOS);

                    ISOLINHAS_TRECHOS = new List<List<NetTopologySuite.Geometries.CoordinateZ>>();
                    ACOTA = TR2.COTA;
                    ISOLINHAS_TRECHOS.Add(new List<NetTopologySuite.Geometries.CoordinateZ> { TR2.P1, TR2.P2 });
                }

            }
            // Adds the group for the last level, which the loop never closes.
            if (ISOLINHAS_TRECHOS.Count > 0)
                ISOLINHAS2.Add(ISOLINHAS_TRECHOS);

            //A PARTIR DAS LINHAS DE COTA, CRIAR OS CONTORNOS
            for (int IND1 = 0; IND1 < ISOLINHAS2.Count; IND1++)
            {
                List<List<NetTopologySuite.Geometries.Coordinate>> LINHAS = AGK_JOIN_LINES(ISOLINHAS2[IND1]);

                foreach (List<NetTopologySuite.Geometries.Coordinate> LIN in LINHAS)
                {
                    CNIVEL ISO = new CNIVEL();
                    ISO.COORDS = LIN;
                    // The level is read back from a point Z. Ponto_na_Cota sets that Z to the
                    // level value exactly.
                    ISO.COTA = ISOLINHAS2[IND1][0][0].Z;
                    ISOLINHAS_CNIVEL.Add(ISO);
                }
            }


            if (ISOLINHAS_CNIVEL.Count == 0)
            {
                MessageBox.Show(I18n.TXT("@SYNOREL_006"), I18n.TXT("@SYNOREL_007"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

            return ISOLINHAS_CNIVEL;
        }

        /// <summary>
        /// Calcula um ponto baseado em uma cota a partir de um trecho de linha
        /// </summary>
        /// <param name="V1">Coordenada Inicial</param>
        /// <param name="V2">Coordenada Final</param>
        /// <param name="ELEV">Cota</param>
        /// <returns>Retorna a coordenada de cota especifica de um trecho de linha</returns>
        public static NetTopologySuite.Geometries.CoordinateZ Ponto_na_Cota(NetTopologySuite.Geometries.CoordinateZ V1, NetTopologySuite.Geometries.CoordinateZ V2, double ELEV)
        {
            // Interpolates in plan along the edge from V1 to V2. SIN is the Z change per unit of
            // horizontal distance, so a level at an end returns that end itself, V1 when the two
            // ends share a Z. For example, V1 (0,0,100), V2 (10,0,105) and ELEV 102 give SIN 0.5
            // and a distance of 4 from V1 at DIR 0.
            if (ELEV == V1.Z) return new NetTopologySuite.Geometries.CoordinateZ(V1.X, V1.Y, ELEV);
            if (ELEV == V2.Z) return new NetTopologySuite.Geometries.CoordinateZ(V2.X, V2.Y, ELEV);
            double DIST, DIR, SIN;
            DIST = Math.Sqrt(Math.Pow((V1.X - V2.X), 2) + Math.Pow((V1.Y - V2.Y), 2));
            DIR = Math.Atan2((V2.Y - V1.Y), (V2.X - V1.X));
            SIN = (V2.Z - V1.Z) / DIST;
            DIST = (ELEV - V1.Z) / SIN;
            var PTS = PolarPoints(new NetTopologySuite.Geometries.Coordinate(V1.X, V1.Y), DIR, DIST);
            return new NetTopologySuite.Geometries.CoordinateZ(PTS.X, PTS.Y, ELEV);
        }

        public static List<List<NetTopologySuite.Geometries.Coordinate>> OLD_AGE_CREATE_CONTOURS(List<List<double>> PTLST, double DV, double MAXSZ)
        {
            // Remove points with same coordinates
            PTLST = PTLST.GroupBy(x => new { X = Math.Round(x[0], 5), Y = Math.Round(x[1], 5) })
                .Select(g => g.First()).ToList();

            List<List<double>> PTLST_NOVO = new List<List<double>>();

            if (PTLST.Count > 75000)
            {
                double PASSO = PTLST.Count;
                double TAX = PASSO / 75000;
                int mIND = -1;
                for (double D = 0; D < PTLST.Count; D = D + TAX)
                {
                    if (Math.Truncate(D) > mIND)
                    {
                        mIND = Convert.ToInt32(Math.Truncate(D));
                        PTLST_NOVO.Add(PTLST[mIND]);
                    }
                }
                PTLST = PTLST_NOVO;
            }

            int NPTS = PTLST.Count;
            // Fewer than three points cannot form a triangle, so an empty list is returned.
            if (NPTS < 3)
                return new List<List<NetTopologySuite.Geometries.Coordinate>>();

            double XMIN, YMIN, XMAX, YMAX, ZMIN, ZMAX, DELTAX, DELTAY, MIDX, MIDY;
            // The arrays allow 75000 thinned points plus 3 super-triangle vertices. MAXTRI limits
            // how many triangles can be held.
            int SRTMAXL = 76003;
            int MAXTRI = 152000;
            double[] PTSX = new double[SRTMAXL];
            double[] PTSY = new double[SRTMAXL];
            double[] PTSZ = new double[SRTMAXL];
            int[] PX = new int[MAXTRI + 1], PY = new int[MAXTRI + 1], PZ = new int[MAXTRI + 1];
            double[] CT = new double[MAXTRI + 1], CX = new double[MAXTRI + 1], CY = new double[MAXTRI + 1];
            int[] BP1 = new int[MAXTRI + 1], BP2 = new int[MAXTRI + 1];
            double PX2, PY2, PKX, PKY;

            int NTRIS = 0;
            int I;

            for (I = 0; I < NPTS; I++)
            {
                PTSX[I] = PTLST[I][0];
                PTSY[I] = PTLST[I][1];
                PTSZ[I] = PTLST[I][2];

                for (int J = 0; J < I; J++)
                {
                    if (PTSX[I] == PTSX[J] && PTSY[I] == PTSY[J])
                    {
                        I -= 1;
                        NPTS -= 1;
                    }
                }
            }

            //GET MAX VALUES FROM TIN
            XMIN = PTSX[0];
            XMAX = XMIN;
            YMIN = PTSY[0];
            YMAX = YMIN;
            ZMIN = PTSZ[0];
            ZMAX = ZMIN;

            for (I = 0; I <= NPTS - 1; I++)
            {
                if (PTSX[I] < XMIN) XMIN = PTSX[I];
                if (PTSX[I] > XMAX) XMAX = PTSX[I];
                if (PTSY[I] < YMIN) YMIN = PTSY[I];
                if (PTSY[I] > YMAX) YMAX = PTSY[I];
                if (PTSZ[I] < ZMIN) ZMIN = PTSZ[I];
                if (PTSZ[I] > ZMAX) ZMAX = PTSZ[I];
            }

            // IEEERemainder rounds to the nearest multiple, so ZMIN can move up or down. With DV
            // 1, 101.4 becomes 101 and 101.6 becomes 102.
            ZMIN = ZMIN - Math.IEEERemainder(ZMIN, DV);
            DELTAX = XMAX - XMIN;
            DELTAY = YMAX - YMIN;
            MIDX = (XMIN + XMAX) * 0.5;
            MIDY = (YMIN + YMAX) * 0.5;

            I = NPTS;
            // These three vertices form a triangle far outside the bounding box, so every point
            // starts inside it. Their Z is 0.
            PTSX[(I)] = MIDX - 90 * (DELTAX + DELTAY) - 100;
            PTSY[(I)] = MIDY - 50 * (DELTAX + DELTAY) - 100;
            PTSZ[(I)] = 0;
            PX[0] = I;
            I = I + 1;
            //SET THE SECOND CHECK(E5,N5)
            PTSX[(I)] = MIDX + 90 * (DELTAX + DELTAY) + 100;
            PTSY[(I)] = MIDY - 50 * (DELTAX + DELTAY) - 100;
            PTSZ[(I)] = 0;
            PY[0] = I;
            I = I + 1;
            //SET THE THIRD CHECK(E5,N5)
            PTSX[(I)] = MIDX;
            PTSY[(I)] = MIDY + 100 * (DELTAX + DELTAY + 1);
            PTSZ[(I)] = 0;
            PZ[0] = I;

            //CALCULATE THE CIRCLE
            circum(PTSX[PX[0]], PTSY[PX[0]], PTSX[PY[0]], PTSY[PY[0]], PTSX[PZ[0]], PTSY[PZ[0]], ref CX[0], ref CY[0], ref CT[0]);
            NTRIS = 1;
            for (int PT = 0; PT <= NPTS - 1; PT++)
            {
                int DPNN = 0;
                PX2 = PTSX[(PT)];
                PY2 = PTSY[(PT)];

                for (int INDEX = 0; INDEX <= NTRIS - 1; INDEX++)
                {
                    PKX = CX[(INDEX)] - PX2;
                    PKY = CY[(INDEX)] - PY2;
                    // CT is compared with a squared distance, so it holds the squared radius.
                    // Triangles whose circle contains the new point are removed, and their three
                    // edges are kept.
                    if (PKX * PKX + PKY * PKY < CT[(INDEX)])
                    {
                        BP1[(DPNN)] = PX[(INDEX)];
                        BP2[(DPNN)] = PY[(INDEX)];
                        DPNN += 1;
                        BP1[(DPNN)] = PY[(INDEX)];
                        BP2[(DPNN)] = PZ[(INDEX)];
                        DPNN += 1;
                        BP1[(DPNN)] = PZ[(INDEX)];
                        BP2[(DPNN)] = PX[(INDEX)];
                        DPNN += 1;
                        //DELETE TRIANGLE
                        NTRIS -= 1;
                        // The last triangle is copied into this slot, and INDEX is stepped back so
                        // that triangle is tested too.
                        PX[(INDEX)] = PX[(NTRIS)];
                        PY[(INDEX)] = PY[(NTRIS)];
                        PZ[(INDEX)] = PZ[(NTRIS)];
                        CX[(INDEX)] = CX[(NTRIS)];
                        CY[(INDEX)] = CY[(NTRIS)];
                        CT[(INDEX)] = CT[(NTRIS)];
                        INDEX -= 1;
                    }
                }
                for (int INDEX = 0; INDEX <= DPNN - 2; INDEX++)
                {
                    for (int INDEX2 = INDEX + 1; INDEX2 <= DPNN - 1; INDEX2++)
                    {
                        // An edge shared by two removed triangles appears twice with opposite
                        // direction. Both copies are cleared, leaving only the boundary of the
                        // hole.
                        if (BP1[(INDEX)] == BP2[(INDEX2)] && BP2[(INDEX)] == BP1[(INDEX2)])
                        {
                            BP1[(INDEX)] = -1;
                            BP2[(INDEX)] = -1;
                            BP1[(INDEX2)] = -1;
                            BP2[(INDEX2)] = -1;
                        }
                    }
                }
                for (int INDEX = 0; INDEX <= DPNN - 1; INDEX++)
                {
                    if (BP1[(INDEX)] >= 0 && BP2[(INDEX)] >= 0)
                    {
                        // Each remaining boundary edge is joined to the new point to make a new
                        // triangle.
                        PX[(NTRIS)] = BP1[(INDEX)];
                        PY[(NTRIS)] = BP2[(INDEX)];
                        PZ[(NTRIS)] = PT;
                        circum(PTSX[(PX[(NTRIS)])], PTSY[(PX[(NTRIS)])], PTSX[(PY[(NTRIS)])], PTSY[(PY[(NTRIS)])], PTSX[(PZ[(NTRIS)])], PTSY[(PZ[(NTRIS)])], ref CX[(NTRIS)], ref CY[(NTRIS)], ref CT[(NTRIS)]);
                        NTRIS += 1;
                    }
                }
            }
            I = 0;
            while (I < NTRIS)
            {
                if (PX[(I)] >= NPTS | PY[(I)] >= NPTS | PZ[(I)] >= NPTS)
                {
                    NTRIS -= 1;
                    PX[(I)] = PX[(NTRIS)];
                    PY[(I)] = PY[(NTRIS)];
                    PZ[(I)] = PZ[(NTRIS)];
                    CX[(I)] = CX[(NTRIS)];
                    CY[(I)] = CY[(NTRIS)];
                    CT[(I)] = CT[(NTRIS)];
                    I -= 1;
                }
                I += 1;
            }
            var TRECHOS = extract_isolines(NPTS, NTRIS, PTSX, PTSY, PTSZ, PX, PY, PZ, MAXSZ, ZMIN, ZMAX, DV);

            var ISOLINHAS = new List<List<NetTopologySuite.Geometries.Coordinate>>();

            //PRÉ-REQUISITO: ORDEM DAS COTAS JÁ DEVE ESTAR CORRETA NESTE MOMENTO
            for (I = 0; I < TRECHOS.Count; I++)
            {
                List<List<NetTopologySuite.Geometries.Coordinate>> LINHAS = AGK_JOIN_LINES(TRECHOS[I]);
                foreach (List<NetTopologySuite.Geometries.Coordinate> LIN in LINHAS)
                {
                    ISOLINHAS.Add(LIN);
                }
            }

            return ISOLINHAS;
        }
    }
}
