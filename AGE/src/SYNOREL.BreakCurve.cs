using NetTopologySuite.Geometries;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace AGE
{
    public partial class SYNOREL
    {
        #region Processos-DLL-Antiga
        public static List<List<Coordinate>> AGE_BREAK_BYDIST(List<Coordinate> LIN, double SEGLEN)
        {
            LineString L = new LineString(LIN.ToArray());
            double L_Total = L.Length;

            //Total points for rotation
            double n = Math.Truncate(L_Total / SEGLEN);
            // Stretch the step so n equal segments cover the whole line, e.g. length 10 with
            // SEGLEN 3 gives n = 3 and step 3.333. A line shorter than SEGLEN gives n = 0, so the
            // loop never runs and an empty list is returned.
            SEGLEN = L_Total / n;

            //Initialize returning value
            List<List<Coordinate>> COORD = new List<List<Coordinate>>();

            //Initialize points list for buffering
            List<Geometry> l_partes = new List<Geometry>();
            Geometry LPTI = null;

            //Breaking by points in sequence
            for (int i = 1; i <= n; i++)
            {
                Coordinate C = AGE_POINTATDIST(LIN, (SEGLEN) * (i));
                Point PTI = new Point(C);
                // Each cut point becomes a 0.001 disc that the difference removes, so neighbouring
                // pieces end about 0.001 short of each other.
                Geometry BPTI = PTI.Buffer(0.001);
                if (BPTI != null)
                {
                    if (LPTI == null) LPTI = BPTI; else LPTI = LPTI.Union(BPTI);
                }
            }

            if (LPTI != null)
            {
                Geometry difference = L.Difference(LPTI);

                // Coordinates object initialization
                for (int j = 0; j < difference.NumGeometries; j++)
                {
                    COORD.Add(difference.GetGeometryN(j).Coordinates.ToList());
                }
            }

           
            //Returning value
            return COORD;
        }
        
        /// <summary>
        /// Avalia a linha e retorna os segmentos com espaçamento abaixo do mínimo,
        /// os segmentos com espaçamento acima do máximo, os vértices com ângulo
        /// incluso menor que o limite e os vértices onde o raio de giro é menor que o limite.
        /// </summary>
        /// <param name="COORDS">Lista de coordenadas a serem avaliadas</param>
        /// <param name="EspMin">Espaçamento mínimo</param>
        /// <param name="EspMax">Espaçamento máximo</param>
        /// <param name="AngInc">Ângulo limite, em graus</param>
        /// <param name="RGiro">Raio de giro limite</param>
        public static (List<List<Coordinate>>, List<List<Coordinate>>, List<Coordinate>, List<Coordinate>) AGE_EVAL_CURVE
            (List<Coordinate> COORDS, double EspMin, double EspMax, double AngInc, double RGiro)
        {
            List<List<Coordinate>> BR_EspMin = new List<List<Coordinate>>();
            List<List<Coordinate>> BR_EspMax = new List<List<Coordinate>>();
            List<Coordinate> BR_RAngIncl = new List<Coordinate>();
            List<Coordinate> BR_RGiro = new List<Coordinate>();

            // Degrees to radians, e.g. 90 becomes 1.5708.
            AngInc = (AngInc / 180) * Math.PI;
           
            // Only interior vertices are visited. Fewer than three coordinates leave the angle and
            // radius lists empty; the last segment is measured after the loop.
            for (int i = 1; ((i + 1) < COORDS.Count); i++)
            {   
                Coordinate PT1 = COORDS[i - 1];
                Coordinate PT2 = COORDS[i];
                Coordinate PT3 = COORDS[i + 1];

                double ccxr = 0;
                double ccyr = 0;
                double RRR = 0;
                double ESPMedia = COORDS[i - 1].Distance(COORDS[i]);
                if (ESPMedia < EspMin) BR_EspMin.Add(new List<Coordinate>() { COORDS[i - 1], COORDS[i] });
                
                if (ESPMedia > EspMax) BR_EspMax.Add(new List<Coordinate>() { COORDS[i - 1], COORDS[i] });

                if (included_angle(PT1, PT2, PT3) < AngInc) BR_RAngIncl.Add(COORDS[i]);

                // RRR is compared after a square root, so it holds the squared radius. Vertices
                // where circum returns false are never flagged.
                if (circum(PT1.X, PT1.Y, PT2.X, PT2.Y, PT3.X, PT3.Y, ref ccxr, ref ccyr, ref RRR))
                    if (Math.Sqrt(RRR) < RGiro) BR_RGiro.Add(PT2);
            }
            if (COORDS.Count >= 2)
            {
                double ESPUlt = COORDS[COORDS.Count - 2].Distance(COORDS[COORDS.Count - 1]);
                if (ESPUlt < EspMin) BR_EspMin.Add(new List<Coordinate>() { COORDS[COORDS.Count - 2], COORDS[COORDS.Count - 1] });
                if (ESPUlt > EspMax) BR_EspMax.Add(new List<Coordinate>() { COORDS[COORDS.Count - 2], COORDS[COORDS.Count - 1] });
            }
            return (BR_EspMin, BR_EspMax, BR_RAngIncl, BR_RGiro);
        }

        public static List<Coordinate> AGE_CUT_BYBUFFER(List<Coordinate> C1, List<Coordinate> CB, double OFFSET)
        {
            List<Coordinate> COORD = new List<Coordinate>();

            // A LinearRing must be closed. This appends to the caller's list.
            if(CB[0] != CB.Last()) CB.Add(CB[0]);
            LinearRing LRB = new LinearRing(CB.ToArray());
            Polygon POLB = new Polygon(LRB);

            // Shrinks the area for the offset specified   
             Geometry INDENT2 = POLB.Buffer(-OFFSET);

            //Polyline object initialization
            LineString LNR = new LineString(C1.ToArray());
            
            // Intersect the shrunk area with the polyline
            Geometry intersect = INDENT2.Intersection(LNR);
            if (intersect != null)
            {
                // Check if the intersection has any parts
                if (intersect.NumGeometries > 0)
                {
                    for (int i = 0; i < intersect.NumGeometries; i++)
                    {
                        // Coordinates of all parts go into one list, so nothing marks where one
                        // piece ends and the next begins.
                        COORD.AddRange(intersect.GetGeometryN(i).Coordinates.ToList());
                    }
                }
            }
            return COORD;
        }

        #endregion

      
    }
}
