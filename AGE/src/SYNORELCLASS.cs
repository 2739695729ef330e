using System;
using System.Collections.Generic;
using Teltano.FieldData;
using NetTopologySuite.IO;
using NetTopologySuite.Geometries;
using System.IO;
using System.Windows.Forms;
using Teltano.Utils;

using System.IO.Compression;
using Path = System.IO.Path;
using NetTopologySuite.GeometriesGraph;
using System.Linq.Expressions;
using Amazon.S3;
using Amazon.S3.Model;
using Amazon;
using Amazon.S3.Transfer;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using Amazon.Runtime.Internal.Transform;

namespace AGE
{
    /// <summary>
    /// Result holders for tool dialogs. Each one carries RETURN, which starts at 0 unless it is set
    /// otherwise.
    /// </summary>
    public class SURFACE_RET
    {
        public double DV;
        public double MAXSZ;
        public int RETURN = 0;

        public SURFACE_RET()
        {

        }
    }

    public class TURNS_RET
    {
        public double RG;
        public double AFA;
        public int STEP;
        public bool JOIN;
        public bool DEL;
        public double ESPV;
        public int PAT;
        public int RETURN = 0;
        public TURNS_RET()
        {
        }
    }

    public class SMOOTHING_RET
    {
        public double SpaceSamples;
        public double MinSpace;
        public double MaxSpace;
        public double IncludedAng;
        public double TurningRadius;
        public bool DeleteLines;
        public int RETURN = 0;
        public SMOOTHING_RET()
        {
        }
    }

    public class ROADS_RET
    {
        public double RoadWidth;
        public bool RoadKeep;
        public bool RoadDel;
        public int RETURN = 0;
        public ROADS_RET()
        {
        }
    }

    public class SPACING_RET
    {
        public double SpacingMin;
        public double SpacingMax;
        public int RETURN = 0;
        public SPACING_RET()
        {
        }
    }

    public class FURROWS_RET
    {
        public int CropQtdLin;
        public bool CropIncluded;
        public double CropSpc;
        public double FurrowsSpc;
        public double CarrSpc;
        public int HeadLandsQtdLin;
        public double MinVertSpc;
        public bool Round;
        public bool Confirm = false;
        public int RETURN = 0;

        public FURROWS_RET()
        {
        }
    }

    public class CROP_RET
    {
        public int CropQtdLin;
        public double CropSpc;
        public int RETURN = 0;
        public CROP_RET()
        {
        }
    }

    public class HEADLANDS_RET
    {
        public int HeadLandsQtdLin;
        public double HeadLandsSpc;
        public int RETURN = 0;
        public HEADLANDS_RET()
        {
        }
    }

    public class CONNECT_RET
    {
        public double ConnectEsp;
        public double ConnectAng;
        public bool Apagar;
        public int RETURN = 0;
        public CONNECT_RET()
        {
        }
    }

    public class COORDINATES_RET
    {

        public string CoordinateSys;
        public string CoordKMLFile;
        public int RETURN = 0;
        public COORDINATES_RET()
        {
        }
    }
    public class STATISTICS_RET
    {
        public int RETURN = 0;
        public STATISTICS_RET()
        {
        }
    }


    /// <summary>
    /// RETURN starts at 1 here, unlike most result classes in this file. The string fields stay
    /// null until assigned.
    /// </summary>
    public class CLASSIFICATION_RET
    {
        public string Client;
        public string Farm;
        public string Field;
        public string Type;
        public string Group;

        public string Theme;
        public bool b_CFT = false;
        public bool b_Type = false;
        public bool b_Group = false;

        public int RETURN = 1;
        public CLASSIFICATION_RET()
        {
        }
    }


    /// <summary>
    /// RETURN starts at 1 here, unlike most result classes in this file.
    /// </summary>
    public class LEGENDA_RET
    {

        public int RETURN = 1;
        public LEGENDA_RET()
        {
        }
    }

    public class PUBLISH_RET
    {
        public bool SIMPLIFICAR;

        public int RETURN = 0;
        public PUBLISH_RET()
        {
        }
    }
    public class BREAK_RET
    {
        public string Criterio;
        public double Distancia;
        public int Vertices;
        public double Angulo;
        public int RETURN = 0;
        public BREAK_RET()
        {
        }
    }
    public class NUMBERING_RET
    {
        public int NroInicial;
        public string UniArea;
        public int RETURN = 0;
        public NUMBERING_RET()
        {
        }
    }
    public class TRAMPLING_RET
    {
        public double MedEixo;
        public double MedPneu;
        public double MedPlanta;
        public int RETURN = 0;
        public TRAMPLING_RET()
        {
        }
    }
    public class OPTIMIZATION_RET
    {
        public double ESP;
        public double DV;
        public int RETURN = 0;
        public OPTIMIZATION_RET()
        {
        }
    }
    public class TRIM_RET
    {
        public int TIPO;
        public int RETURN = 0;
        public TRIM_RET()
        {
        }
    }
    public class ADHERE_RET
    {
        public double DMAX;

        public int RETURN = 0;
        public ADHERE_RET()
        {
        }
    }
    public class GRID_RET
    {
        public double D;
        public double A;
        public string OQDES;

        public int RETURN = 0;
        public GRID_RET()
        {
        }
    }
    public class MIDLINES_RET
    {
        public double DIST;
        public int RETURN = 0;
        public MIDLINES_RET()
        {
        }
    }

    public class SOBREP_RET
    {
        public int RETURN = 0;
        public SOBREP_RET()
        {
        }
    }

    public class MAPGRID_RET
    {
        public double DX;
        public double DY;
        public double HT;
        public int RETURN = 0;
        public MAPGRID_RET()
        {
        }
    }
    public class AEC_RET
    {
        public double HText;
        public bool CriarPol;
        public int RETURN = 0;
        public AEC_RET()
        {
        }
    }

    public class VERTICES_RET
    {
        public double HText;
        public bool AntiH;
        public bool NumerarV;
        public int LabelSegs;
        public int RETURN = 0;
        public VERTICES_RET()
        {
        }
    }

    public class BUFFER_RET
    {
        public double MedBuffer;
        public bool Unir;
        public int RETURN = 0;
        public BUFFER_RET()
        {
        }
    }

    public class TEMACONT_RET
    {
        public string FAIXAS;
        /// <summary>
        /// CORES is not created here and stays null until a caller assigns it.
        /// </summary>
        public List<List<int>> CORES;
        public int RETURN = 0;
        public TEMACONT_RET()
        {
        }
    }
    public class PIVOT_RET
    {
        public string RODADOS;
        public int RETURN = 0;
        public PIVOT_RET()
        {
        }
    }

    public class OBSTACLES_RET
    {
        public double AFA;
        public double RAIO;
        public bool INTER;
        public bool VOLTA;
        public bool LADO = false;
        public bool SELECIONAR = false;

        public int RETURN = 0;
        public OBSTACLES_RET()
        {
        }
    }

    /// <summary>
    /// Filled by REFUEL. Except for RETURN, fields are set only when the user chooses to create
    /// points; on cancel they keep their defaults.
    /// </summary>
    public class REFUEL_RET
    {
        /// <summary>
        /// Maximum travel distance in metres, 100 to 9999999. The dialog keeps it linked so that
        /// CMP × LRG ≈ ARE × 10000.
        /// </summary>
        public double CMP;
        /// <summary>
        /// Implement width in metres, 1 to 50.
        /// </summary>
        public double LRG;
        /// <summary>
        /// Maximum covered area in hectares, 0.01 to 5000.
        /// </summary>
        public double ARE;
        /// <summary>
        /// True when crossing points are preferred.
        /// </summary>
        public bool CRU;
        /// <summary>
        /// Minimum share of the path, as a percentage from 0 to 100 with one decimal.
        /// </summary>
        public double PCTMIN;

        /// <summary>
        /// 1 when points are to be created. 0 when the dialog was left by Escape or the exit
        /// button.
        /// </summary>
        public int RETURN = 0;
        public REFUEL_RET()
        {
        }
    }

    public class PARALLELISM_RET
    {
        public double MIN;
        public double MAX;
        public int RETURN = 0;
        public PARALLELISM_RET()
        {
        }
    }
}
