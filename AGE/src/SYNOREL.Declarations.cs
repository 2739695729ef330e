using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using NetTopologySuite.Geometries;

namespace AGE
{
    public partial class SYNOREL
    {
        //NOMES DOS LAYERS
        public static string LAY_FIELDS = "FIELDS";
        public static string LAY_GUIDELINES = "GUIDELINES";
        public static string LAY_CROPLINES = "CROPLINES";
        public static string LAY_OPTIMIZED_GUIDELINES = "OPTIMIZED_GUIDELINES";
        public static string LAY_TERRACES = "TERRACES";
        public static string LAY_COVERED = "COVERED";
        public static string LAY_CONTOURS = "CONTOURS";
        public static string LAY_FIELD_POINTS = "FIELD_POINTS";
        public static string LAY_FIELD_LINES = "FIELD_LINES";
        public static string LAY_FIELD_POLYGONS = "FIELD_POLYGONS";

        //CORES DOS LAYERS (AGE_READ_OPTIONS)
        public static Color RGB_FIELDS = Color.Black;
        public static Color RGB_GUIDELINES = Color.Black;
        public static Color RGB_CROPLINES = Color.Black;
        public static Color RGB_OPTIMIZED_GUIDELINES = Color.Black;
        public static Color RGB_TERRACES = Color.Black;
        public static Color RGB_CONTOURS = Color.Black;
        public static Color RGB_COVERED = Color.Black;
        public static Color RGB_FIELD_POINTS = Color.Black;
        public static Color RGB_FIELD_LINES = Color.Black;
        public static Color RGB_FIELD_POLYGONS = Color.Black;

        //LINHAS DO RELATÓRIO DE ESTATÍSTICAS (AE_REPORT_LINE)
        public static List<string> LTABELA_STATS = new List<string>();

        //ESTADO COMUM DE AGK_CVR_SBUFFER, AGK_COVER_OFFSET E AGK_FURROWS
        public static double DIST_FURROWS;
        public static List<Geometry> LST_FURROWS = new List<Geometry>();

        //DADOS DA LEGENDA TEMÁTICA, LIMITES DA OTIMIZAÇÃO E DESCRIÇÕES DAS ÁREAS AUTORIZADAS
        public static LEGEND_DATA FAIXAS_TEMATICAS = new LEGEND_DATA();
        public static List<Coordinate> AGE_OPTIMIZE_LIMITS = new List<Coordinate>();
        public static List<string> AGE_ALLOWED_DESCRIPTIONS = new List<string>();

        /// <summary>
        /// OPÇÕES DO ARQUIVO DEFAULT.CFG: CORES "R,G,B" DOS LAYERS
        /// </summary>
        public class AGE_OPTIONSCFG
        {
            public string COLOR_FIELDS = "0,0,0";
            public string COLOR_GUIDELINES = "0,0,0";
            public string COLOR_CROPLINES = "0,0,0";
            public string COLOR_OPTIMIZED_GUIDELINES = "0,0,0";
            public string COLOR_TERRACES = "0,0,0";
            public string COLOR_COVERED = "0,0,0";
            public string COLOR_CONTOURS = "0,0,0";
            public string COLOR_FIELD_POINTS = "0,0,0";
            public string COLOR_FIELD_LINES = "0,0,0";
            public string COLOR_FIELD_POLYGONS = "0,0,0";
        }

        /// <summary>
        /// CURVA DE NÍVEL: COORDENADAS E COTA
        /// </summary>
        public class CNIVEL
        {
            public List<Coordinate> COORDS = new List<Coordinate>();
            public double COTA;
        }

        /// <summary>
        /// TRECHO DE CURVA DE NÍVEL DENTRO DE UM TRIÂNGULO
        /// </summary>
        public class TRECHO
        {
            public double COTA;
            public CoordinateZ P1;
            public CoordinateZ P2;
        }

        /// <summary>
        /// EXTREMIDADE DE UMA LINHA (CODE = LINHA DE ORIGEM, 0 = JÁ LIGADA)
        /// </summary>
        public class NODES
        {
            public int CODE;
            public Coordinate COORD;
            public string HANDLE;
        }

        /// <summary>
        /// CANDIDATO A PONTO DE REABASTECIMENTO: PONTO E DISTÂNCIA AO LONGO DO PERCURSO
        /// </summary>
        public class REFUEL_CAND
        {
            public Coordinate POINT;
            public double DIST;
        }

        /// <summary>
        /// VETOR EM COORDENADAS POLARES
        /// </summary>
        public class PolarVector
        {
            public double Radius;
            public double Angle;
        }

        /// <summary>
        /// SUBSTITUI TODAS AS OCORRÊNCIAS DO TEXTO NO DOCUMENTO DO WORD
        /// </summary>
        public static void FindAndReplace(Microsoft.Office.Interop.Word.Application wordApp, object findText, object replaceWithText)
        {
            object matchCase = false;
            object matchWholeWord = true;
            object forward = true;
            object wrap = 1; // wdFindContinue
            object replace = 2; // wdReplaceAll
            object missing = Type.Missing;
            wordApp.Selection.Find.Execute(ref findText, ref matchCase, ref matchWholeWord, ref missing, ref missing, ref missing, ref forward, ref wrap, ref missing, ref replaceWithText, ref replace, ref missing, ref missing, ref missing, ref missing);
        }

        /// <summary>
        /// ESTENDE A LINHA ATÉ O LIMITE E A CORTA NELE (FICA O TRECHO DENTRO DO LIMITE QUE CONTÉM A LINHA ORIGINAL)
        /// </summary>
        public static List<Coordinate> AGE_STRETCH_CUT(List<Coordinate> LINHA, List<Coordinate> LIMITE)
        {
            if (LINHA.Count < 2 || LIMITE.Count < 3) return LINHA;
            Envelope ENV = new Envelope();
            foreach (Coordinate C in LIMITE) ENV.ExpandToInclude(C);
            foreach (Coordinate C in LINHA) ENV.ExpandToInclude(C);
            double EXT = Math.Sqrt(ENV.Width * ENV.Width + ENV.Height * ENV.Height) + 1.0;

            List<Coordinate> LONGA = AE_ESTENDE_CURVA2(LINHA, EXT, true, true);
            List<List<Coordinate>> PARTES = AGE_CUT_LINE(LONGA, new List<List<Coordinate>>() { new List<Coordinate>(LIMITE) });
            if (PARTES.Count == 0) return LINHA;

            LineString ORIGINAL = new LineString(LINHA.ToArray());
            return PARTES.OrderBy(P => new LineString(P.ToArray()).Distance(ORIGINAL))
                         .ThenByDescending(P => new LineString(P.ToArray()).Length).First();
        }
    }
}
