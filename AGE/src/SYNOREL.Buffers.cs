using System;
using System.Collections.Generic;
using System.Linq;
using NetTopologySuite;
using NetTopologySuite.Geometries;
using NetTopologySuite.Operation.Buffer;
using NetTopologySuite.Operation.Overlay.Snap;
using System.Drawing;
using Teltano.FieldData;

namespace AGE {
    public partial class SYNOREL {
        public static LineString AGE_LINESTRING(List<Coordinate> COORDS) {//Criar uma polilinha a partir da lista points.
            // An empty list gives null. LineString itself rejects a single coordinate.
            if (COORDS.Count > 0) {
                LineString curve = new LineString(COORDS.ToArray());
                return curve;
            }
            else {
                return null;
            }
        }

        public static List<Geometry> AGE_SYMM_MBUFFER(LineString CURVE, double SPC, int REP) {
            var bufferParameters = new BufferParameters {
                IsSingleSided = false,
                EndCapStyle = EndCapStyle.Flat,
                JoinStyle = JoinStyle.Round
            };
            List<Geometry> LST_R = new List<Geometry>();
            for (int i = 0; i < REP; i++) {
                // The distances are 0, SPC, ..., (REP - 1) * SPC. Multi-part buffers are split
                // into separate items. A REP of zero or less returns an empty list.
                Geometry VIZI = ((Geometry)CURVE).Buffer(SPC * i, bufferParameters);
                for (int j = 0; j < VIZI.NumGeometries; j++) {
                    LST_R.Add(VIZI.GetGeometryN(j));
                }
            }
            return LST_R;
        }

        public static List<Geometry> AGK_CVR_MBUFFER(MultiPolygon BND, LineString CURVE, double SPC) {
            var bufferParameters = new BufferParameters {
                IsSingleSided = false,
                EndCapStyle = EndCapStyle.Round,
                JoinStyle = JoinStyle.Mitre
            };
            Geometry VIZI = ((Geometry)CURVE).Buffer(SPC, bufferParameters);
            List<Geometry> LST_R = new List<Geometry>();
            int i = 2;
            // Growth stops once the buffer no longer partly overlaps BND, which happens when it
            // covers BND or misses it. If the first buffer does not overlap, the result is empty.
            while (((Geometry)BND).Overlaps(VIZI)) {
                Geometry PARTIAL = VIZI.Intersection((Geometry)BND);
                if (PARTIAL != null) {
                    for (int j = 0; j < PARTIAL.NumGeometries; j++) {
                        LST_R.Add(PARTIAL.GetGeometryN(j));
                    }
                }
                VIZI = ((Geometry)CURVE).Buffer(SPC * i, bufferParameters);
                i++;
            }
            return LST_R;
        }
        //FORMULA PARA PONTOS HOMLOGOS PARA USAR COM LSTSLAVES
        public static List<Coordinate> AGK_CVR_SBUFFER(LineString CURVE, Coordinate COO) {
            List<Coordinate> LST_R = new List<Coordinate>();
            var bufferParameters = new BufferParameters {
                IsSingleSided = true,
                EndCapStyle = EndCapStyle.Flat,
                JoinStyle = JoinStyle.Round
            };
           
            NetTopologySuite.Geometries.Point POO = new NetTopologySuite.Geometries.Point(COO.X, COO.Y);
            double DIST = POO.Distance((Geometry)CURVE);

            // A single-sided buffer with a positive distance lies on the left of CURVE and one
            // with a negative distance on the right. Both sides are built at the point's own
            // distance, and the one nearer COO is kept.
            var buffer = new BufferOp(CURVE, bufferParameters);
            Geometry LEFT_BUF = buffer.GetResultGeometry(DIST);
            Geometry RIGHT_BUF = buffer.GetResultGeometry(DIST * (-1));

            if (POO.Distance((Geometry)LEFT_BUF) < POO.Distance((Geometry)RIGHT_BUF)) {
                // Only the first component of the chosen buffer is returned.
                LST_R = LEFT_BUF.GetGeometryN(0).Coordinates.ToList();
                // The sign of DIST_FURROWS records the chosen side. AGK_COVER_OFFSET reads it back
                // to pick the offset direction and the number of furrows.
                DIST_FURROWS = DIST;
            } else {
                LST_R = RIGHT_BUF.GetGeometryN(0).Coordinates.ToList();
                DIST_FURROWS = DIST * (-1);
            }
            return LST_R;
        }
        //FORMULA PARA CALCULAR A OFFSET PARA USAR COM LST FURROWS
        public static List<Geometry> AGK_COVER_OFFSET(List<Coordinate> LCURVE, double SPC ) {
            List<Geometry> LST_R = new List<Geometry>();
            // Furrows are stored in LST_FURROWS, not in the returned list. LST_FURROWS is reset on
            // every call, and AGK_FURROWS reads it afterwards.
            LST_FURROWS = new List<Geometry>();
            if (LST_FURROWS.Count == 0) {
                var bufferParameters = new BufferParameters {
                    IsSingleSided = true,
                    EndCapStyle = EndCapStyle.Flat,
                    JoinStyle = JoinStyle.Round
                };

                // SIDE is +1 or -1. For example, DIST_FURROWS = -7.5 and SPC = 2 give SIDE = -1
                // and REP = 3, so the offsets are -2, -4 and -6.
                double SIDE = DIST_FURROWS / Math.Abs(DIST_FURROWS);
        
                int REP = Convert.ToInt32(Math.Truncate(Math.Abs(DIST_FURROWS) / SPC));
                LineString CURVE = new LineString(LCURVE.ToArray());
                var buffer = new BufferOp(CURVE, bufferParameters);
                for (int i = 1; i <= REP; i++) {
                 
                    Geometry BUF = buffer.GetResultGeometry((i * SPC) * SIDE);
                  
                    if (BUF != null) {
                        
                        for (int j = 0; j < BUF.NumGeometries; j++) {

                            List<Coordinate> lstSeg = new List<Coordinate>();
                            foreach (Coordinate c in BUF.GetGeometryN(j).Coordinates) {
                                // Drops the vertices shared with the guide curve, so only the
                                // offset side of the one-sided buffer is kept.
                                if (!LCURVE.Contains(c)) {
                                    lstSeg.Add(c);
                                }
                            }
                            double DISTANCE = Math.Sqrt(Math.Pow(lstSeg[0].X - lstSeg.Last().X, 2) + Math.Pow(lstSeg[0].Y - lstSeg.Last().Y, 2));
                            
                            // A start this close to the end means the offset came back as a closed
                            // outline. The list is rotated to begin after its widest gap, which
                            // opens the line there. For example, if the largest gap is between
                            // items 3 and 4, then POS = 3 and the order becomes 4..n, 0..3.
                            if (DISTANCE < 0.25) { //se o comeco do poligono for proximo ao final, ordenar coordenadas
                                double GAP = 0;
                                int POS = 0;
                                for (int k = 1; k < lstSeg.Count; k++) {
                                    DISTANCE = Math.Sqrt(Math.Pow(lstSeg[k].X - lstSeg[k - 1].X, 2) + Math.Pow(lstSeg[k].Y - lstSeg[k - 1].Y, 2));
                                    if (DISTANCE > GAP) {
                                        GAP = DISTANCE;
                                        POS = k - 1;
                                    }
                                }
                                List<Coordinate> NEWLIST = new List<Coordinate>();
                                List<Coordinate> LST0 = lstSeg.GetRange(0, POS + 1);
                                List<Coordinate> LST1 = lstSeg.GetRange(POS + 1, lstSeg.Count - (POS + 1));
                                NEWLIST.AddRange(LST1);
                                NEWLIST.AddRange(LST0);
                                lstSeg = NEWLIST;
                            }
                            if (lstSeg.Count > 0) LST_FURROWS.Add(new LineString(lstSeg.ToArray()));
                        }
                    }
                }
            }
            return LST_R;
        }
        public static double angpts(NetTopologySuite.Geometries.Coordinate p1, NetTopologySuite.Geometries.Coordinate p2) {
            double deltaX = p2.X - p1.X;
            double deltaY = p2.Y - p1.Y;
            return Math.Atan2(deltaY, deltaX);
        }
        public static List<Coordinate> AE_ESTENDE_CURVA(List<Coordinate> LPTS_ORI, double DELTA, bool INI, bool FIM) {
            List<Coordinate> DEFAULT = new List<Coordinate>();
           
            // angIni points from the second point toward the first, which is outward past the
            // start. angFim points outward past the end.
            double angIni = angpts(LPTS_ORI[1], LPTS_ORI[0]);
            double angFim = angpts(LPTS_ORI[LPTS_ORI.Count - 2], LPTS_ORI[LPTS_ORI.Count - 1]);
            Coordinate Point1 = PolarPoint(LPTS_ORI[0], angIni, DELTA);
            Coordinate Point2 = PolarPoint(LPTS_ORI[LPTS_ORI.Count - 1], angFim, DELTA);
            // Removes the original end points from the caller's list. Each end is replaced by its
            // extended point, or dropped when INI or FIM is false. At least two points are
            // required.
            LPTS_ORI.RemoveAt(0);
            LPTS_ORI.RemoveAt(LPTS_ORI.Count - 1);
            if (INI) DEFAULT.Add(Point1);
              if(LPTS_ORI.Count > 0)  DEFAULT.AddRange(LPTS_ORI);
            if (FIM) DEFAULT.Add(Point2);
            return DEFAULT;
        }

        public static List<Coordinate> AE_ESTENDE_CURVA2(List<Coordinate> LPTS_ORI, double DELTA, bool INI, bool FIM) {
            List<Coordinate> DEFAULT = new List<Coordinate>();

            // Unlike AE_ESTENDE_CURVA, this keeps the original points and does not alter the
            // caller's list.
            double angIni = angpts(LPTS_ORI[1], LPTS_ORI[0]);
            double angFim = angpts(LPTS_ORI[LPTS_ORI.Count - 2], LPTS_ORI[LPTS_ORI.Count - 1]);
            Coordinate Point1 = PolarPoint(LPTS_ORI[0], angIni, DELTA);
            Coordinate Point2 = PolarPoint(LPTS_ORI[LPTS_ORI.Count - 1], angFim, DELTA);
           

            if (INI) DEFAULT.Add(Point1);
            if (LPTS_ORI.Count > 0) DEFAULT.AddRange(LPTS_ORI);
            if (FIM) DEFAULT.Add(Point2);
            return DEFAULT;

        }
        public static System.Drawing.Bitmap AGE_BITMAP(List<Coordinate> COORDS, int R, int G, int B, int ESP, bool COMFUNDO) {
            double DIF_Y = double.MinValue;
            double DIF_X = double.MaxValue;
            double MIN_Y = double.MinValue;
            double MIN_X = double.MaxValue;
            foreach (NetTopologySuite.Geometries.Coordinate COO in COORDS) {
                // DIF_Y and DIF_X collect the largest and smallest X, and MIN_Y and MIN_X collect
                // the largest and smallest Y.
                if (COO.X > DIF_Y) {
                    DIF_Y = COO.X;
                }
                if (COO.Y > MIN_Y) {
                    MIN_Y = COO.Y;
                }
                if (COO.X < DIF_X) {
                    DIF_X = COO.X;
                }
                if (COO.Y < MIN_X) {
                    MIN_X = COO.Y;
                }
            }
            double AMP_Y = DIF_Y - DIF_X;
            double AMP_X = MIN_Y - MIN_X;
            // The longer extent is scaled to 700 px, leaving 50 px margins on the 800 px image.
            double FATOR = 700 / AMP_Y;
            if (AMP_Y < AMP_X) FATOR = 700 / AMP_X;
            Bitmap jb1 = new Bitmap(800, 800);
            using (Graphics g = Graphics.FromImage(jb1)) {
                // Without COMFUNDO the new bitmap's background stays transparent.
                if (COMFUNDO) g.Clear(Color.White);
                // Flips the Y axis so that larger Y values are drawn higher up.
                g.ScaleTransform(1, -1);
                g.TranslateTransform(0, -800);

                // Centres the shorter extent. For a 100 by 50 extent, FATOR is 7, espX is 50 and
                // espY is 50 + (700 - 350) / 2 = 225.
                float espX = (float)(50 + (700 - (AMP_Y * FATOR)) / 2);
                float espY = (float)(50 + (700 - (AMP_X * FATOR)) / 2);

                float PTC_X = (float)((COORDS[0].X - DIF_X) * FATOR) + espX;
                float PTC_Y = (float)((COORDS[0].Y - MIN_X) * FATOR) + espY;
                for (int i = 1; i < COORDS.Count; i++) {
                    float PTV_X = (float)((COORDS[i].X - DIF_X) * FATOR) + espX;
                    float PTV_Y = (float)((COORDS[i].Y - MIN_X) * FATOR) + espY;
                    Pen penLine = new Pen(Color.FromArgb(R, G, B), (float)ESP);
                    g.DrawLine(penLine, PTC_X, PTC_Y, PTV_X, PTV_Y);
                    PTC_X = PTV_X;
                    PTC_Y = PTV_Y;
                }
            }
            return jb1;
        }

        public static bool AGE_CHECK(List<Coordinate> COORDS_LIM, List<Coordinate> COORDS_OBJ, double TOLERANCE, double ACCEPTFACTOR, bool ASBND, bool FLEXIBLE) {
            bool WITHIN = false;
            double FAC_MATCH = 0;

            if (COORDS_OBJ.Count > 1) { //polyline
                // Closes the object ring by appending its first point. This changes the caller's
                // list.
                if (ASBND) if (COORDS_OBJ[0].Distance(COORDS_OBJ.Last()) > 0) COORDS_OBJ.Add(COORDS_OBJ[0]);
                if (ACCEPTFACTOR != 0) {
                    if (ASBND) { //as bnd
                        // In boundary mode, the tolerance band surrounds the limit outline itself.
                        // In the other modes it surrounds the whole limit area.
                        LineString LIMITBUFFER = new LineString(COORDS_LIM.ToArray());

                        Geometry polyTOL = LIMITBUFFER.Buffer(TOLERANCE);
                        // LinearRing requires a closed ring, so COORDS_LIM must repeat its first
                        // point at the end.
                        Polygon POLY = new Polygon(new LinearRing(COORDS_LIM.ToArray()));
                        LineString CURVE = new LineString(COORDS_OBJ.ToArray());
                       
                        if (POLY.Contains(CURVE)) {

                            //se estiver dentro

                           List<double> Dist = new List<double>();
                            // Inside the limit, the object is accepted when the population
                            // standard deviation of its vertex distances to the outline is below
                            // ACCEPTFACTOR. For example, distances 2, 2, 4, 4 give a mean of 3 and
                            // a deviation of 1.
                            double AvgDist = 0;
                            double DevPad = 0;
                            double qtdPs = 1;
                            foreach (Coordinate CV in COORDS_OBJ) {
                                NetTopologySuite.Geometries.Point P = new NetTopologySuite.Geometries.Point(CV);
                                double d = P.Distance(LIMITBUFFER);
                                Dist.Add(d);
                                AvgDist = AvgDist + d;
                            }
                            qtdPs = COORDS_OBJ.Count;
                            AvgDist /= qtdPs;
                            double calcDev = 0;
                            foreach (double val in Dist) {
                                calcDev = calcDev + Math.Pow(val - AvgDist, 2);
                            }
                            calcDev = calcDev / qtdPs;
                            DevPad = Math.Sqrt(calcDev);
                            if (DevPad < ACCEPTFACTOR) {
                            return true;
                            }
                            else {
                                return false;
                            }
                        }
                        else {


                            //POLYLINE
                            Geometry INTERSECTION = polyTOL.Intersection(CURVE);
                            double totalDist = CURVE.Length;
                            double lenInters = 0;
                            for (int i = 0; i < INTERSECTION.NumGeometries; i++) {
                                lenInters = lenInters + INTERSECTION.GetGeometryN(i).Length;
                            }
                            // FAC_MATCH is the share of the object's length lying inside the
                            // tolerance area, from 0 to 1.
                            FAC_MATCH = lenInters / totalDist;

                            if (FLEXIBLE) {
                                if (FAC_MATCH > ACCEPTFACTOR) { //flexibilizado 
                                    return true;
                                }
                                else {
                                    return false;
                                }
                            }
                            else {
                                // Strict mode needs the whole length to fall inside the tolerance
                                // area.
                                if (FAC_MATCH == 1) { //estrito 
                                    return true;
                                }
                                else {
                                    return false;
                                }
                            }
                        }
                    }
                    else { //as polyline
                        Geometry polyTOL = (new Polygon(new LinearRing(COORDS_LIM.ToArray()))).Buffer(TOLERANCE);
                        LineString CURVE = new LineString(COORDS_OBJ.ToArray());

                        //POLYLINE
                        Geometry INTERSECTION = polyTOL.Intersection(CURVE);
                        double totalDist = CURVE.Length;
                        double lenInters = 0;
                        for (int i = 0; i < INTERSECTION.NumGeometries; i++) {
                            lenInters = lenInters + INTERSECTION.GetGeometryN(i).Length;
                        }
                        FAC_MATCH = lenInters / totalDist;
                      
                        if (FLEXIBLE) {
                            if (FAC_MATCH > ACCEPTFACTOR) { //flexibilizado 
                                return true;
                            }
                            else {
                                return false;
                            }
                        }
                        else {
                            if (FAC_MATCH == 1) { //estrito 
                                return true;
                            }
                            else {
                                return false;
                            }
                        }
                    }
                }
                else { //zero de aceitação
                    Geometry polyTOL = (new Polygon(new LinearRing(COORDS_LIM.ToArray()))).Buffer(TOLERANCE);
                    LineString CURVE = new LineString(COORDS_OBJ.ToArray());
                    // With a zero acceptance factor, any contact with the tolerated limit is
                    // accepted.
                    if (polyTOL.Touches(CURVE) || polyTOL.Intersects(CURVE) || polyTOL.Contains(CURVE)) {
                        return true;
                    } else {
                        return false;
                    }
                }
            }
            else { //polygon
                // A single coordinate is tested as a point. An empty object returns false.
                if (COORDS_OBJ.Count > 0) {
                    Geometry polyTOL = (new Polygon(new LinearRing(COORDS_LIM.ToArray()))).Buffer(TOLERANCE);
                    if (polyTOL.Contains(new NetTopologySuite.Geometries.Point(COORDS_OBJ[0]))) {
                        WITHIN = true;
                    }
                }
                return WITHIN; //exatamente dentro
            }

        }
        public static List<List<Coordinate>> AGK_FURROWS(List<Coordinate> COVER, List<List<Coordinate>> CANDIDATES, Coordinate COO) {
            List<List<Coordinate>> LST_R = new List<List<Coordinate>>();
            LinearRing LR = new LinearRing(COVER.ToArray());
            Polygon COVERPOLY = new Polygon(LR);

            List<Polygon> SELCANDIDATES = new List<Polygon>();
            List<Polygon> NOT_SELCANDIDATES = new List<Polygon>();
            foreach (List<Coordinate> CAND in CANDIDATES) {
                LinearRing LRC = new LinearRing(CAND.ToArray());
                Polygon POLYCAND = new Polygon(LRC);
                if (IsPointInPolygon4(CAND.ToArray(), COO)) {
                    SELCANDIDATES.Add(POLYCAND);
                } else {
                    NOT_SELCANDIDATES.Add(POLYCAND);
                }
            }

            if (SELCANDIDATES.Count > 0) {

                // The candidates containing COO are merged. Every candidate not containing it is
                // then cut away, so overlaps with unselected areas are excluded before clipping to
                // COVER.
                Geometry BASE = SELCANDIDATES[0];
                for (int i = 1; i < SELCANDIDATES.Count; i++) {
                    BASE = BASE.Union(SELCANDIDATES[i]);
                }

                if (NOT_SELCANDIDATES.Count > 0) {

                    for (int i = 0; i < NOT_SELCANDIDATES.Count; i++) {
                        BASE = BASE.Difference(NOT_SELCANDIDATES[i]);
                    }
                }

                BASE = BASE.Intersection(COVERPOLY);

                //ENCONTRAR FURROWS LST_FURROWS ALI DENTRO
                foreach (Geometry GEO in LST_FURROWS) {
                    Geometry INRESULT = GEO.Intersection(BASE);
                    if (INRESULT != null) {
                        
                        for (int i = 0; i < INRESULT.NumGeometries; i++) {
                            LST_R.Add(INRESULT.GetGeometryN(i).Coordinates.ToList());
                        }
                    } 
                }
            }

          List<List<Coordinate>>  AGKCandidates = new List<List<Coordinate>>();
            foreach(List<Coordinate> SHAPE in LST_R) {
                bool isin = false;
                // A shape is kept as soon as AGE_ALLOWED_LIMITS_SELECTED has any entry. When that
                // list is empty, the result is empty.
                foreach (List<Teltano.FieldData.Point> AGB in AGE_ALLOWED_LIMITS_SELECTED) {
                   
                        isin= true;
                        if (isin) {
                            AGKCandidates.Add(SHAPE);
                            break;
                        }
                    
                    }
            }
            LST_R = AGKCandidates;

            return LST_R;
        }



        public static bool IsPointInPolygon4(Coordinate[] polygon, Coordinate testPoint) {
            bool result = false;
            int j = polygon.Count() - 1;
            for (int i = 0; i < polygon.Count(); i++) {
                // Even-odd ray test. The half-open comparison (< on one end, >= on the other)
                // counts a vertex lying on the ray only once. It also guarantees the two Y values
                // differ, so the division below is nonzero.
                if (polygon[i].Y < testPoint.Y && polygon[j].Y >= testPoint.Y || polygon[j].Y < testPoint.Y && polygon[i].Y >= testPoint.Y) {
                    if (polygon[i].X + (testPoint.Y - polygon[i].Y) / (polygon[j].Y - polygon[i].Y) * (polygon[j].X - polygon[i].X) < testPoint.X) {
                        result = !result;
                    }
                }
                j = i;
            }
            return result;
        }

       
        public static List<List<Coordinate>> join_lines_old(List<List<Coordinate>> COORDS) {
            List<List<Coordinate>> LST_R = new List<List<Coordinate>>();
            List<Coordinate> LST_MONT = new List<Coordinate>();
            while (COORDS.Count > 0) {
                if (LST_MONT.Count == 0) {
                    // Only the first two coordinates of each item are used. Each item is treated
                    // as a segment and consumed from COORDS, so the caller's list ends up empty.
                    LST_MONT = new List<Coordinate> {
                        COORDS[0][0],
                        COORDS[0][1]
                    };
                    COORDS.RemoveAt(0);
                }

                bool bol_ACHOU = false;
                // A matching segment extends the chain at whichever end it touches. After each
                // match the scan restarts. When a full pass finds nothing, the chain is finished.
                for (int i = 0; i < COORDS.Count; i++) {
                    List<Coordinate> LST_TMP = new List<Coordinate> {
                        COORDS[i][0],
                        COORDS[i][1]
                    };
                    // Endpoints match when their X and Y, written with four decimals in the
                    // current culture, are equal. For example, 1.23456 is written as "1.2346".
                    if (LST_TMP[0].X.ToString("0.0000") + LST_TMP[0].Y.ToString("0.0000") == LST_MONT[0].X.ToString("0.0000") + LST_MONT[0].Y.ToString("0.0000")) {
                        LST_MONT.Insert(0, LST_TMP[1]);
                        bol_ACHOU = true;
                    }
                    else if (LST_TMP[1].X.ToString("0.0000") + LST_TMP[1].Y.ToString("0.0000") == LST_MONT[0].X.ToString("0.0000") + LST_MONT[0].Y.ToString("0.0000")) {
                        LST_MONT.Insert(0, LST_TMP[0]);
                        bol_ACHOU = true;
                    }
                    else if (LST_TMP[0].X.ToString("0.0000") + LST_TMP[0].Y.ToString("0.0000") == LST_MONT.Last().X.ToString("0.0000") + LST_MONT.Last().Y.ToString("0.0000")) {
                        LST_MONT.Add(LST_TMP[1]);
                        bol_ACHOU = true;
                    }
                    else if (LST_TMP[1].X.ToString("0.0000") + LST_TMP[1].Y.ToString("0.0000") == LST_MONT.Last().X.ToString("0.0000") + LST_MONT.Last().Y.ToString("0.0000")) {
                        LST_MONT.Add(LST_TMP[0]);
                        bol_ACHOU = true;
                    }
                    if (bol_ACHOU) {
                        COORDS.RemoveAt(i);
                        break;
                    }
                }
                if (!bol_ACHOU) {
                    if (LST_MONT.Count > 0) LST_R.Add(LST_MONT);
                    LST_MONT = new List<Coordinate>();
                }
            }
            if (LST_MONT.Count > 0) LST_R.Add(LST_MONT);

            return LST_R;
        }
       
    }
}
