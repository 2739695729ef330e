using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml.Linq;
using Teltano.FieldData;
using Teltano.GeoAPI;
using NetTopologySuite.Geometries;
using NetTopologySuite.IO;
using System.Xml.Serialization;
using Newtonsoft.Json;
using AGK_Translation_Loader;
using GarraTix.Models;
using static GarraTix.Models.CLASSIFICATION_DATA;
using static AGE.COORDINATES;
using Point = Teltano.FieldData.Point;

namespace AGE
{
    public partial class SYNOREL
    {

        public static Exception _exception;
        public static SURFACE_RET _surfaceRet;
        public static SMOOTHING_RET _smoothingRet;
        public static ROADS_RET _roadsRet;
        public static SPACING_RET _spacingRet;
        public static FURROWS_RET _furrowsRet;
        public static CROP_RET _cropRet;
        public static HEADLANDS_RET _headlandsRet;
        public static CONNECT_RET _connectRet;
        public static COORDINATES_RET _coordinatesRet;
        public static STATISTICS_RET _statisticsRet;
        public static CLASSIFICATION_RET _classificationRet;
        public static LEGENDA_RET _legendaRet;
        public static PUBLISH_RET _publishRet;
        public static BREAK_RET _breakRet;
        public static NUMBERING_RET _numberingRet;
        public static TURNS_RET _turnsRet;
        public static TRAMPLING_RET _tramplingRet;
        public static OPTIMIZATION_RET _optimizationRet;
        public static TRIM_RET _trimRet;
        public static ADHERE_RET _adhereRet;
        public static GRID_RET _gridRet;
        public static MIDLINES_RET _midlinesRet;
        public static SOBREP_RET _sobrepRet;
        public static MAPGRID_RET _mapgridRet;
        public static AEC_RET _aecRet;
        public static VERTICES_RET _verticesRet;
        public static BUFFER_RET _bufferRet;
        public static TEMACONT_RET _temacontRet;
        public static PIVOT_RET _pivotRet;
        public static OBSTACLES_RET _obstaclesRet;
        public static REFUEL_RET _refuelRet;
        public static PARALLELISM_RET _parallelismRet;
        
        public static string AGE_CLA_FILENAME;
        public static List<List<Point>> AGE_ALLOWED_LIMITS;
        public static List<List<Point>> AGE_ALLOWED_LIMITS_SELECTED;
        public static List<List<Point>> AGE_ALLOWED_LIMITS_REJECTED;
        public static List<string> AGE_ALLOWED_DESCRIPTIONS_SELECTED;
        public static bool CSSYS_UPDATE;
        public static CLASSIFICATION_DATA _CLA_DATA;


        /// <summary>
        /// JANELA DE ENTRADA DE DADOS
        /// </summary>
        /// <param name="TIPO"></param>
        /// <param name="TITULO"></param>
        /// <param name="MENSAGEM"></param>
        /// <param name="DECIMAIS"></param>
        /// <param name="MIN"></param>
        /// <param name="MAX"></param>
        /// <param name="VAL"></param>
        /// <param name="CLICAR"></param>
        /// <returns></returns>
        public static string AGE_PROMPT(string TIPO, string TITULO, string MENSAGEM, int DECIMAIS, double MIN, double MAX, double VAL, bool CLICAR)
        {
            // VAL is clamped into [MIN, MAX]. When MIN > MAX, the second check wins and VAL ends
            // as MIN.
            if (VAL > MAX) VAL = MAX;
            if (VAL < MIN) VAL = MIN;

            // The dialog takes its inputs through static members, so they are set before
            // ShowDialog. RETORNO is read only after the modal dialog returns.
            SYNOREL_DISTRIBUTION.ENTRADA TELA = new SYNOREL_DISTRIBUTION.ENTRADA();
            SYNOREL_DISTRIBUTION.ENTRADA.TITULO = TITULO;
            SYNOREL_DISTRIBUTION.ENTRADA.TIPO = TIPO;
            SYNOREL_DISTRIBUTION.ENTRADA.MENSAGEM = MENSAGEM;
            SYNOREL_DISTRIBUTION.ENTRADA.DECIMAIS = DECIMAIS;
            SYNOREL_DISTRIBUTION.ENTRADA.MIN = MIN;
            SYNOREL_DISTRIBUTION.ENTRADA.MAX = MAX;
            SYNOREL_DISTRIBUTION.ENTRADA.VAL = VAL;
            SYNOREL_DISTRIBUTION.ENTRADA.CLICAR = CLICAR;

            TELA.ShowDialog();
            TELA.Dispose();

            return SYNOREL_DISTRIBUTION.ENTRADA.RETORNO;
        }

        /// <summary>
        /// CONVERTE CORES EM STRING PARA COLOR COM BASE NO FORMATO [R,G,B]
        /// </summary>
        /// <param name="COR"></param>
        /// <returns></returns>
        public static Color AGE_STR2COLOR(string COR)
        {
            // The expected text is "R,G,B", for example "255,128,0", with each part from 0 to 255.
            // A value out of that range or a non-number throws. Fewer than three parts throws
            // IndexOutOfRangeException, and extra parts are ignored. Alpha is always 255.
            string[] RGB = COR.Split(',');
            byte R = Convert.ToByte(RGB[0]);
            byte G = Convert.ToByte(RGB[1]);
            byte B = Convert.ToByte(RGB[2]);
            return Color.FromArgb(R, G, B);            
        }

        /// <summary>
        /// ENCONTRA SE O PONTO ESTÁ DENTRO DE ALGUM POLÍGONO ALLOWED
        /// </summary>
        /// <param name="X"></param>
        /// <param name="Y"></param>
        /// <returns></returns>
        public static List<List<Coordinate>> AGE_GET_FIELD(double X, double Y)
        {
            var PTO = new NetTopologySuite.Geometries.Point(X, Y);
            var RET = new List<List<Coordinate>>();
            // AGE_ALLOWED_LIMITS must be assigned before this call, because a null list throws
            // outside any try.
            foreach (var ALLOW in AGE_ALLOWED_LIMITS)
            {
                // Outlines with fewer than three points are skipped. Each list is closed by
                // appending its first point, and the returned lists include that closing point.
                if (ALLOW.Count > 2)
                {
                    List<Coordinate> LPL = new List<Coordinate>();
                    for (int x = 0; x < ALLOW.Count; x++) LPL.Add(new Coordinate(ALLOW[x].X, ALLOW[x].Y));
                    LPL.Add(LPL[0]);
                    var RLRING = new LinearRing(LPL.ToArray());
                    var LINPOL = new NetTopologySuite.Geometries.Polygon(RLRING);
                    // Contains is false for a point lying exactly on the outline. Overlapping
                    // fields all get returned, and a point in no field gives an empty list.
                    if (LINPOL.Contains(PTO)) RET.Add(LPL);
                }
            }
            return RET;
        }

        /// <summary>
        /// OBTÉM BBOX GEORREFERENCIADO A QUALQUER SISTEMA DE REFERÊNCIA
        /// </summary>
        /// <param name="LPOL"></param>
        /// <returns></returns>
        public static List<Coordinate> AGE_GET_BBOX(List<Coordinate> LPOL)
        {
            List<Coordinate> RET = new List<Coordinate>();
            try
            {
                // LPOL must already be closed, with at least four coordinates. Otherwise the ring
                // constructor throws and an empty list is returned.
                var RLRING = new LinearRing(LPOL.ToArray());
                var POX = new NetTopologySuite.Geometries.Polygon(RLRING);
                var BB = POX.Envelope;
                // For a non-degenerate outline the envelope ring has five coordinates, with the
                // first repeated last.
                RET = BB.GetGeometryN(0).Coordinates.ToList();;
            }
            catch
            {
                
            }
            
            return RET;
        }

        /// <summary>
        /// CRIA UMA GRADE DE POLÍGONOS SOBRE UMA ÁREA E RECORTA OS POLÍGONOS
        /// </summary>
        /// <param name="LPOL"></param>
        /// <param name="SIZE"></param>
        /// <returns></returns>
        public static List<List<Coordinate>> AGE_POLYGON_GRID(List<Coordinate> LPOL, double SIZE)
        {
            List<List<Coordinate>> RET = new List<List<Coordinate>>();
            try
            {
                var RLRING = new LinearRing(LPOL.ToArray());
                var POX = new NetTopologySuite.Geometries.Polygon(RLRING);
                var BB = POX.Envelope;
                List<Coordinate> BBX = BB.GetGeometryN(0).Coordinates.ToList();

                double MINX = double.MaxValue;
                double MINY = double.MaxValue;
                double MAXX = double.MinValue;
                double MAXY = double.MinValue;

                foreach (var PT in BBX)
                {
                    if (PT.X > MAXX) MAXX = PT.X;
                    if (PT.X < MINX) MINX = PT.X;
                    if (PT.Y > MAXY) MAXY = PT.Y;
                    if (PT.Y < MINY) MINY = PT.Y;
                }

                double DX = Math.Abs(MAXX - MINX);
                double DY = Math.Abs(MAXY - MINY);

                // The count of cells is truncate(span / SIZE) + 1. For example, 95 m with SIZE 10
                // gives 10 cells covering 100 m, and exactly 100 m gives 11. A SIZE of zero
                // overflows Convert.ToInt32 and ends in the catch with an empty list.
                int NX = Convert.ToInt32(Math.Truncate(DX / SIZE)) + 1;
                int NY = Convert.ToInt32(Math.Truncate(DY / SIZE)) + 1;

                var LVECX = new List<NetTopologySuite.Geometries.Polygon>();
                // The outer loop walks columns along X and advances MINX, which no longer holds
                // the minimum afterwards. The inner loop restarts Y at MINY for each column.
                for (int y = 0; y < NX; y++)
                {
                    var YREF = MINY;
                    for (int x = 0; x < NY; x++)
                    {
                        var PTL = new List<Coordinate>() {
                            new Coordinate(MINX, YREF),
                            new Coordinate(MINX + SIZE, YREF),
                            new Coordinate(MINX + SIZE, YREF + SIZE),
                            new Coordinate(MINX, YREF + SIZE),
                            new Coordinate(MINX, YREF)
                        };
                        LVECX.Add(new NetTopologySuite.Geometries.Polygon(new LinearRing(PTL.ToArray())));
                        YREF += SIZE;
                    }
                    MINX += SIZE;
                }

                foreach (var LV in LVECX)
                {
                    // Cells that only touch the outline also pass Intersects, so a part can be a
                    // line or a point. Each part of a multi-part intersection becomes its own
                    // list, so one cell can add several lists.
                    if (LV.Intersects(POX))
                    {
                        var PINT = LV.Intersection(POX);
                        if (PINT != null)
                        {
                            for (int p = 0; p < PINT.NumGeometries; p++)
                            {
                                var PGEO = PINT.GetGeometryN(p);
                                if (PGEO!=null)
                                    RET.Add(PGEO.Coordinates.ToList());
                            }
                        }
                    }
                }
            }
            catch
            {

            }

            return RET;
        }

        /// <summary>
        /// AMOSTRAGEM POR GRADE DE POLÍGONOS SOBRE UMA ÁREA E RECORTA OS POLÍGONOS E OBTÉM OS VALORES MAIS PRÓXIMOS DO CENTRO DA GRADE
        /// </summary>
        /// <param name="LPOL"></param>
        /// <param name="PTLST"></param>
        /// <param name="SIZE"></param>
        /// <returns></returns>
        public static List<CoordinateZ> AGE_SAMPLES_BYGRID(List<Coordinate> LPOL, List<CoordinateZ> PTLST, double SIZE)
        {
            var MODEL = new GeometryFactory();
            var WKT = new WKTReader(MODEL);
            // An empty PTLST builds an empty multipoint, so no cell intersects it and an empty
            // list is returned.
            NetTopologySuite.Geometries.Point[] PT3S = new NetTopologySuite.Geometries.Point[PTLST.Count];

            for (int i = 0; i < PTLST.Count; i++)
            {
                PT3S[i] = new NetTopologySuite.Geometries.Point(PTLST[i].X, PTLST[i].Y, PTLST[i].Z);
            }

            var POINTS = MODEL.CreateMultiPoint(PT3S);
            POINTS.Normalize();

            var RET = new List<CoordinateZ>();
            try
            {
                var RLRING = new LinearRing(LPOL.ToArray());
                var POX = new NetTopologySuite.Geometries.Polygon(RLRING);
                var BB = POX.Envelope;
                List<Coordinate> BBX = BB.GetGeometryN(0).Coordinates.ToList();

                double MINX = double.MaxValue;
                double MINY = double.MaxValue;
                double MAXX = double.MinValue;
                double MAXY = double.MinValue;

                foreach (var PT in BBX)
                {
                    if (PT.X > MAXX) MAXX = PT.X;
                    if (PT.X < MINX) MINX = PT.X;
                    if (PT.Y > MAXY) MAXY = PT.Y;
                    if (PT.Y < MINY) MINY = PT.Y;
                }

                double DX = Math.Abs(MAXX - MINX);
                double DY = Math.Abs(MAXY - MINY);

                int NX = Convert.ToInt32(Math.Truncate(DX / SIZE)) + 1;
                int NY = Convert.ToInt32(Math.Truncate(DY / SIZE)) + 1;

                var LVECX = new List<NetTopologySuite.Geometries.Polygon>();
                for (int y = 0; y < NX; y++)
                {
                    var YREF = MINY;
                    for (int x = 0; x < NY; x++)
                    {
                        var PTL = new List<Coordinate>() {
                            new Coordinate(MINX, YREF),
                            new Coordinate(MINX + SIZE, YREF),
                            new Coordinate(MINX + SIZE, YREF + SIZE),
                            new Coordinate(MINX, YREF + SIZE),
                            new Coordinate(MINX, YREF)
                        };
                        LVECX.Add(new NetTopologySuite.Geometries.Polygon(new LinearRing(PTL.ToArray())));
                        YREF += SIZE;
                    }
                    MINX += SIZE;
                }

                foreach (var LV in LVECX)
                {
                    // The grid covers the outline's bounding box, and only points that also
                    // touch the outline are sampled. A point on an edge shared by two cells
                    // intersects both and can be returned twice.
                    if (LV.Intersects(POINTS))
                    {
                        var PINT = LV.Intersection(POINTS);
                        if (PINT != null)
                        {
                            // Each cell keeps one sample: the point of the cell, inside the
                            // outline, nearest the cell centre. A cell with a single such point
                            // returns that point.
                            var CEN = LV.Centroid;
                            NetTopologySuite.Geometries.Geometry PGEO = null;
                            for (int g = 0; g < PINT.NumGeometries; g++)
                            {
                                var GP = PINT.GetGeometryN(g);
                                if (GP == null || GP.IsEmpty || !POX.Intersects(GP)) continue;
                                if (PGEO == null || GP.Distance(CEN) < PGEO.Distance(CEN)) PGEO = GP;
                            }
                            if (PGEO != null)
                            {
                                RET.Add(new CoordinateZ(PGEO.Coordinate.X, PGEO.Coordinate.Y, PGEO.Coordinate.Z));
                            }
                        }
                    }
                }
            }
            catch
            {

            }

            return RET;
        }

        /// <summary>
        /// INFORMA SE DETERMINADO OBJETO TOCA/INTERSECTA/CONTÉM UMA LINHA OU PONTO
        /// </summary>
        /// <param name="LPOL"></param>
        /// <param name="LCRV"></param>
        /// <param name="TIPO"></param>
        /// <returns></returns>
        public static bool AGE_TOUCHES(List<Coordinate> LPOL, List<Coordinate> LCRV, string TIPO)
        {
            bool RET = false;
            try
            {
                var RLRING = new LinearRing(LPOL.ToArray());
                var POX = new NetTopologySuite.Geometries.Polygon(RLRING);
                // The match on "CURVA" is case-sensitive. Any other TIPO tests only LCRV[0] as a
                // point and ignores the rest. An empty LCRV throws and gives false.
                if (TIPO == "CURVA")
                {
                    var LINHA = new NetTopologySuite.Geometries.LineString(LCRV.ToArray());
                    // The result is true for contact with the boundary as well as with the
                    // interior.
                    RET = POX.Intersects(LINHA) || POX.Touches(LINHA) ||  POX.Contains(LINHA);
                }
                else
                {
                    var PTO = new NetTopologySuite.Geometries.Point(LCRV[0]);
                    RET = POX.Intersects(PTO) || POX.Touches(PTO) || POX.Contains(PTO);
                }
            }
            catch
            {
                
            }
            
            return RET;
        }

        /// <summary>
        /// AUTO-SELECIONA O DATUM COM BASE NA LAT/LONG ENTRADAS - se RET>0 - sistema foi alterado , -1 sistema não foi alterado, 0 sistema compatível
        /// </summary>
        /// <param name="LAT"></param>
        /// <param name="LONG"></param>
        /// <returns></returns>
        public static (bool, int) AGE_CSYS_AUTO(double LAT, double LONG)
        {
            // CSSYS_UPDATE is reset on every call and becomes true only when the user accepts the
            // new system.
            CSSYS_UPDATE = false;
            int RET = 0;
            bool CHECK = false;
            Teltano.FieldData.CoordinateSystemConversion.FindUTMZone(LONG, LAT, out int zn, out string hz);
            string UTMEPSG = COORDINATES.AE_EPSG_DESCRIPTION.Split(' ').Last().Trim().ToUpper();
            List<List<string>> LLTXTS = new List<List<string>>();
            if (File.Exists(@"c:\teltano\synorel\config\coordinate_systems.txt"))
            {
                foreach (string LINO in File.ReadLines(@"c:\teltano\synorel\config\coordinate_systems.txt"))
                {
                    var SP = LINO.Split(';');
                    if (SP != null)
                    {
                        if (SP.Length > 1)
                        {
                            // Only lines whose second field starts with "WGS", in any case, become
                            // candidates for the zone match.
                            if (SP[1].StartsWith("WGS", StringComparison.OrdinalIgnoreCase))
                                LLTXTS.Add(new List<string>() { SP[1].Split(' ').Last().Trim().ToUpper(),SP[1].Trim(),SP[0].Trim() }); // ULTIMO, FINAL, CÓDIGO
                        }
                    }
                }
            }

            // The key is the zone number plus the hemisphere string from FindUTMZone. For example,
            // if hz is "S", zone 22 gives "22S". It is compared with the last word of the current
            // EPSG description, upper-cased.
            if (UTMEPSG!=(zn.ToString("0")+hz))
            {
                bool ENCTEXT = false;
                string STXT = "";
                string SCOD = "";
                foreach (var LIN in LLTXTS)
                {
                    if (zn.ToString("0") + hz == LIN[0])
                    {
                        ENCTEXT = true;
                        STXT = LIN[1];
                        SCOD = LIN[2];
                        break;
                    }
                }
                if (ENCTEXT)
                {
                    DialogResult RESUPD = MessageBox.Show(I18n.TXT("@SYNOREL_001") + STXT, I18n.TXT("@SYNOREL_002"), MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                    switch (RESUPD)
                    {
                        case DialogResult.Yes:
                            COORDINATES.AE_EPSG_DESCRIPTION = STXT;
                            COORDINATES.AE_EPSG_CODE = SCOD;
                            AGE_SETKEY("COO_01", COORDINATES.AE_EPSG_CODE);
                            AGE_SETKEY("COO_02", COORDINATES.AE_EPSG_DESCRIPTION);
                            RET = 1;
                            CHECK = true;
                            CSSYS_UPDATE = true;
                            break;
                        case DialogResult.No:
                            RET = 0;
                            CHECK = true;
                            break;
                        case DialogResult.Cancel:
                            MessageBox.Show(I18n.TXT("@SYNOREL_003") + zn.ToString("0") + hz + I18n.TXT("@SYNOREL_004"), I18n.TXT("@SYNOREL_005"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            RET = -1;
                            break;
                    }

                }
                else
                {
                    MessageBox.Show(I18n.TXT("@SYNOREL_003") + zn.ToString("0") + hz + I18n.TXT("@SYNOREL_004"), I18n.TXT("@SYNOREL_005"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    CHECK = false;
                }
            }
            else
            {
                RET = 1;
                CHECK = true;
            }

            // The results are: already matching gives (true, 1); the user accepts the switch gives
            // (true, 1) with CSSYS_UPDATE set; the user declines gives (true, 0); the user cancels
            // gives (false, -1); no listed system for the zone gives (false, 0). Only CSSYS_UPDATE
            // separates "changed" from "already matching".
            return (CHECK,RET);
        }

        /// <summary>
        /// TELAS INICIAIS
        /// </summary>
        public static async void AGE_SPLASH()
        {
            SYNOREL_DISTRIBUTION.SPLASH TELA = new SYNOREL_DISTRIBUTION.SPLASH();
            TELA.Show();
            TELA.Refresh();
            // As async void, this returns to the caller at the await. The splash closes three
            // seconds later, and the caller cannot observe exceptions from it.
            await Task.Delay(TimeSpan.FromSeconds(3));
            TELA.Close();
        }

        /// <summary>
        /// LE O JSON DA CLASSIFICAÇÃO OU CRIA UM NOVO SE NÃO EXISTIR
        /// </summary>
        public static void AGE_READ_CLASSIFICATION()
        {
            if (File.Exists(AGE_CLA_FILENAME))
            {
                // A missing file yields an empty classification. A file holding only the JSON null
                // leaves _CLA_DATA null.
                _CLA_DATA = JsonConvert.DeserializeObject<CLASSIFICATION_DATA>(File.ReadAllText(AGE_CLA_FILENAME, System.Text.Encoding.Default));
            }
            else
            {
                _CLA_DATA = new CLASSIFICATION_DATA();

            }
        }

        /// <summary>
        /// FILTRA E ELIMINA CANDIDATOS DE ACORDO COM OS CAMPOS PERMITIDOS
        /// </summary>
        /// <param name="LLCANDIDATES"></param>
        /// <param name="TOLERANCE"></param>
        /// <param name="ACCEPTFACTOR"></param>
        /// <param name="ASBND"></param>
        /// <param name="FLEXIBLE"></param>
        /// <returns></returns>
        public static bool AGE_FILTER_CANDIDATES(List<List<Point>> LLCANDIDATES, double TOLERANCE, double ACCEPTFACTOR, bool ASBND, bool FLEXIBLE)
        {
            AGE_ALLOWED_LIMITS_SELECTED = new List<List<Point>>();
            AGE_ALLOWED_LIMITS_REJECTED = new List<List<Point>>();
            // The three lists are replaced on every call, so references taken earlier keep the old
            // contents. The descriptions list is only emptied here.
            AGE_ALLOWED_DESCRIPTIONS_SELECTED = new List<string>();
            bool RES = false;
            foreach (List<Point> CAND in LLCANDIDATES)
            {
                int p = 0;
                bool SWITCH = false;
                foreach (List<Point> AL in AGE_ALLOWED_LIMITS)
                {
                    // The registered areas come open (GOREG sends them without repeating the first vertex,
                    // as AGE_GET_FIELD expects), while AGE_CHECK needs the limit closed.
                    List<Coordinate> LIM = AL.ToCoordinateList_NTS();
                    if (LIM[0].Distance(LIM.Last()) > 0) LIM.Add(LIM[0]);
                    SWITCH = AGE_CHECK(LIM, CAND.ToCoordinateList_NTS(), TOLERANCE, ACCEPTFACTOR, ASBND, FLEXIBLE);
                    if (SWITCH)
                    {
                        // This stores the first allowed limit that accepts the candidate, not the
                        // candidate itself. The same limit is added again for every candidate it
                        // accepts.
                        AGE_ALLOWED_LIMITS_SELECTED.Add(AL);

                        break;
                    }
                    p++;
                }

                if (!SWITCH)
                {
                    AGE_ALLOWED_LIMITS_REJECTED.Add(CAND);
                    RES = true;
                }
            }

            // The result is true when at least one candidate matched no allowed limit.
            return RES;
        }

        /// <summary>
        /// OBTÉM O CENTRÓIDE DE UM CAMPO EM COORDENADAS EM GRAUS
        /// </summary>
        /// <param name="LCOORDS"></param>
        /// <returns></returns>
        public static Coordinate AGE_CENTROID(List<Coordinate> LCOORDS) // RETORNA EM DEGREE
        {
            Coordinate RET = new Coordinate(0, 0);
            
            try
            {
                // This appends the first point to the caller's own list when it is not closed, so
                // the caller's list gains a closing point.
                if (LCOORDS.Last().Distance(LCOORDS[0]) > 0) LCOORDS.Add(LCOORDS[0]);
                var RLRING = new LinearRing(LCOORDS.ToArray());
                var POX = new NetTopologySuite.Geometries.Polygon(RLRING);
                var NPT = POX.Centroid;
                var LCE = new List<Coordinate>();
                // Two points at distances 10000 and -10000 from the centroid at angle 0 make a
                // line crossing the centroid. The result is taken where this line cuts the field.
                LCE.Add(PolarPoint(NPT.Coordinate, 0, 10000));
                LCE.Add(PolarPoint(NPT.Coordinate, 0, -10000));
                var CRV = new NetTopologySuite.Geometries.LineString(LCE.ToArray());
                if (POX.Intersects(CRV))
                {
                    var INT = POX.Intersection(CRV);
                    if (INT != null)
                    {
                        // The result is the midpoint of the first piece the line cuts out of the
                        // field. For example, (10,5) and (10,25) give (10,15). When there is no
                        // cut or anything throws, the result stays (0,0), and the caller cannot
                        // tell this apart from a real origin.
                        var P1 = INT.GetGeometryN(0).Coordinates[0];
                        var P2 = INT.GetGeometryN(0).Coordinates[1];
                        var XP = (P1.X + P2.X) / 2;
                        var YP = (P1.Y + P2.Y) / 2;
                        RET = new Coordinate(XP,YP);
                    }
                }
            }
            catch
            {
                
            }

            return RET;
        }

        /// <summary>
        /// ESCREVE O JSON COM AS CLASSIFICAÇÕES
        /// </summary>
        public static void AGE_WRITE_CLASSIFICATION()
        {
            string jsonOut = JsonConvert.SerializeObject(_CLA_DATA);
            // The whole file is overwritten, in the system's default code page.
            File.WriteAllText(AGE_CLA_FILENAME, jsonOut, System.Text.Encoding.Default);
        }

        /// <summary>
        /// ESCREVE ARQUIVO QUE CONTÊM AS ULTIMAS SELEÇÕES DE CAMPO REALIZADAS E NOVAS SELEÇÕES
        /// </summary>
        /// <param name="COORDS"></param>
        public static void AGE_WRITE_COORDS(List<Point> COORDS)
        {
            // Properties that would loop back to an object already being written are skipped
            // instead of throwing.
            var jsonOut = JsonConvert.SerializeObject(COORDS, new JsonSerializerSettings
            {
                ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            });

            // This fixed file is replaced on every call.
            File.WriteAllText(@"c:\teltano\agrocad\data\thumb.js", jsonOut, System.Text.Encoding.Default);
        }

        /// <summary>
        /// ADICIONA OBJETO A CLASSIFICAÇÃO
        /// </summary>
        /// <param name="ObjectData"></param>
        /// <param name="updCFT"></param>
        /// <param name="updType"></param>
        /// <param name="updGroup"></param>
        public static void AGE_ADD_CLASSIFICATION(APObject ObjectData, bool updCFT, bool updType, bool updGroup, string AUTOTIPO)
        {
            // Codes are matched ignoring case, so "a1" and "A1" are the same object.
            var EO = _CLA_DATA.APObjects.Find(x => x.Code.Equals(ObjectData.Code, StringComparison.InvariantCultureIgnoreCase));
            if (EO == null)
            {
                // cria um novo objeto
                if (!updCFT)
                {
                    ObjectData.Client = "";
                    ObjectData.Farm = "";
                    ObjectData.Field = "";
                }

                if (!updType)
                {
                    ObjectData.Type = AUTOTIPO;
                }

                if (!updGroup)
                {
                    ObjectData.Group = "";
                }

                // The passed object itself is stored, after the fields its flags leave out have
                // been cleared or given AUTOTIPO.
                _CLA_DATA.APObjects.Add(ObjectData);
            }
            else
            {
                // atualiza o objeto existente
                int indexOf = _CLA_DATA.APObjects.FindIndex(x => x.Code.Equals(ObjectData.Code, StringComparison.InvariantCultureIgnoreCase));
                // For an existing object, only the groups whose flag is set are copied over. All
                // other fields keep their stored values.
                if (updCFT)
                {
                    _CLA_DATA.APObjects[indexOf].Client = ObjectData.Client;
                    _CLA_DATA.APObjects[indexOf].Farm = ObjectData.Farm;
                    _CLA_DATA.APObjects[indexOf].Field = ObjectData.Field;
                }

                if (updType)
                {
                    _CLA_DATA.APObjects[indexOf].Type = ObjectData.Type;
                }

                if (updGroup)
                {
                    _CLA_DATA.APObjects[indexOf].Group = ObjectData.Group;
                }
            }
        }

        /// <summary>
        /// ELIMINA OBJETO DA CLASSIFICAÇÃO
        /// </summary>
        /// <param name="CODE"></param>
        public static void AGE_REMOVE_CLASSIFICATION(string CODE)
        {
            var EO = _CLA_DATA.APObjects.Find(x => x.Code.Equals(CODE, StringComparison.InvariantCultureIgnoreCase));
            if (EO!=null)
            {
                int indexOf = _CLA_DATA.APObjects.FindIndex(x => x.Code.Equals(CODE, StringComparison.InvariantCultureIgnoreCase));
                // Only the first case-insensitive match is removed. An unknown code changes
                // nothing.
                _CLA_DATA.APObjects.RemoveAt(indexOf);
            }
        }

        /// <summary>
        /// GRAVA AS OPÇÕES EM ARQUIVO PARA A CARGA NA ABERTURA
        /// </summary>
        /// <param name="options"></param>
        public static void AGE_SAVE_OPTIONS(SYNOREL.AGE_OPTIONSCFG options)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(AGE_OPTIONSCFG));
            string PATH = @"c:\teltano\synorel\config\CFG\DEFAULT.CFG";
            // File.Create replaces any previous options file.
            FileStream fs = File.Create(PATH);
            serializer.Serialize(fs, options);
            fs.Close();
        }
    }
}
