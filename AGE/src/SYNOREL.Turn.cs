using NetTopologySuite.Geometries;
using NetTopologySuite.LinearReferencing;
using NetTopologySuite.Operation.Distance;
using NetTopologySuite.Operation.Polygonize;
using NetTopologySuite.Operation.Union;
using NetTopologySuite.Precision;
using System;
using System.Collections.Generic;
using System.Linq;
using Point = NetTopologySuite.Geometries.Point;

namespace AGE
{
    public partial class SYNOREL
    {
        /// <summary>
        /// Builds the turn from the end of C1 to the start of C2 inside the closed boundary CB,
        /// with RGiro as the turning radius. It builds a loop when the lines are close enough;
        /// otherwise the path follows the boundary. isRectTriple is true only for the boundary
        /// path. workingAreas is always returned empty.
        /// </summary>
        public static (List<Coordinate> Shape, bool isRectTriple, List<List<Coordinate>> workingAreas) AGE_TURN(List<Coordinate> CV1, List<Coordinate> CV2, List<Coordinate> C1, List<Coordinate> C2, List<Coordinate> CB, double RGiro)
        {
            List<Coordinate> shape = new List<Coordinate>();
            bool recttriple = false;
            List<List<Coordinate>> workingAreas = new List<List<Coordinate>>();

            // LinearRing needs a closed ring. This closes CB in the caller's own list, so the
            // caller sees the added point.
            if (CB[0] != CB.Last()) CB.Add(CB[0]);

            LineString lineC1 = new LineString(C1.ToArray());
            LineString lineC2 = new LineString(C2.ToArray());

            LineString bufferLine = new LineString(CB.ToArray());

            LinearRing ringCB = new LinearRing(CB.ToArray());
            Polygon polyCB = new Polygon(ringCB);

            Coordinate endC1 = C1.Last();

            // ach and ach1 come from C1 and C2 through AE_ESTENDE_CURVA2. The loop's run-out
            // steers towards them.
            LineString ach = new LineString(AE_ESTENDE_CURVA2(C1, 1000, true, true).ToArray());
            LineString ach1 = new LineString(AE_ESTENDE_CURVA2(C2, 1000, true, true).ToArray());

            Point p_C1_fim = new Point(C1.Last());
            GeometryFactory geomfactory = new GeometryFactory();
            // DistanceOp returns nearest points in argument order, so cords[0] lies on C2 and
            // cords[1] is C1's end. The same holds for cords2 with C1 and C2's start.
            DistanceOp dop = new DistanceOp(lineC2, p_C1_fim);
            Coordinate[] cords = dop.NearestPoints();
            double a1 = dop.Distance();
            double a1c = angpts(cords[0], cords[1]);

            Point p_C2_inicio = new Point(C2[0]);
            geomfactory = new GeometryFactory();
            dop = new DistanceOp(lineC1, p_C2_inicio);
            Coordinate[] cords2 = dop.NearestPoints();
            double a2 = dop.Distance();
            double a2c = angpts(cords2[0], cords2[1]);

            double mindist = Math.Min(a1, a2);
            int corigiro = 1;
            double a3g = angpts(cords[0], C2[0]);
            Coordinate ctemp = PolarPoints(cords[0], a3g, 100);
            Coordinate ctemp1 = PolarPoints(cords[1], a3g, 100);
            // corigiro marks which end-to-line gap is smaller. A tie selects 2.
            if (mindist == a2)
            {
                corigiro = 2;
                a3g = angpts(cords2[0], C1.Last());
                ctemp = PolarPoints(cords2[0], a3g, 100);
                ctemp1 = PolarPoints(cords2[1], a3g, 100);
            }

            // The original lists are kept under crossed names and restored at 110. C1 and C2 are
            // extended only as new lists, so the caller's lists are untouched.
            List<Coordinate> realC2 = C1;
            List<Coordinate> realC1 = C2;

            // Each line gets one extra point 100 units out so the closeness test below also sees
            // the part toward the gap.
            if (corigiro == 1)
            {
                List<Coordinate> x1 = new List<Coordinate>();
                if (C1.Count > 0)
                    x1.AddRange(C1);
                x1.Add(ctemp1);
                C1 = x1;

                x1 = new List<Coordinate>();
                x1.Add(ctemp);
                if (C2.Count > 0)
                    x1.AddRange(C2);
                C2 = x1;
            }
            else
            {
                List<Coordinate> x1 = new List<Coordinate>();
                if (C1.Count > 0)
                    x1.AddRange(C1);
                x1.Add(ctemp);
                C1 = x1;

                x1 = new List<Coordinate>();
                x1.Add(ctemp1);
                if (C2.Count > 0)
                    x1.AddRange(C2);
                C2 = x1;
            }
            lineC1 = new LineString(C1.ToArray());
            lineC2 = new LineString(C2.ToArray());
            bool isRect = false;
            try
            {
                // Both lines are clipped to the field and buffered by RGiro. If the buffers touch,
                // the lines lie within 2*RGiro inside the field and a loop turn is chosen. A
                // topology exception leaves isRect false.
                Geometry codblg1 = polyCB.Intersection(lineC1).Buffer(RGiro);
                Geometry codblg2 = polyCB.Intersection(lineC2).Buffer(RGiro);
                if (codblg1 != null && codblg2 != null)
                    if (codblg1.Intersects(codblg2)) isRect = true;
            }
            catch { }
            C1 = realC2;
            C2 = realC1;

            lineC1 = new LineString(C1.ToArray());
            lineC2 = new LineString(C2.ToArray());

            bool RetJanela = true;
            if (isRect)
            {
                // A loop was chosen but the gap is wider than two radii, so the radius grows to
                // 1.1 times half the gap. Example: gap 30 and RGiro 10 give RGiro 16.5 and a cut
                // distance of 33.
                if (mindist > RGiro  * 2)
                {
                    RGiro = (mindist / 2) * 1.1;
                    List<Coordinate> ctemp3 = C1;
                    C1 = AGE_CUT_BYBUFFER(C1, CB, RGiro * 2);
                    // The cut may come back reversed. It is flipped so that its start is again
                    // near the original start.
                    if (C1.Last().Distance(ctemp3[0]) < C1[0].Distance(ctemp3[0])) C1.Reverse();
                    ctemp3 = C2;
                    C2 = AGE_CUT_BYBUFFER(C2, CB, RGiro * 2);
                    if (C2.Last().Distance(ctemp3[0]) < C2[0].Distance(ctemp3[0])) C2.Reverse();
                }
            }

            // A gap of two radii or less always forces the loop.
            if (mindist <= RGiro * 2) isRect = true;
            double Cdist = C1.Last().Distance(C2[0]);
            // When C1's end is nearer to C2 than C2's start is to C1, a loop is dropped if the two
            // ends are more than ten radii apart. Example: RGiro 8 allows up to 80.
            if (corigiro == 1)
                if (isRect)
                    if (Cdist > RGiro * 10) isRect = false;

            // The loop centre must lie on the field outline shrunk by RGiro, which keeps the
            // circle inside the field.
            Geometry dremainder = polyCB.Buffer(-RGiro);

            if (isRect)
            {
                recttriple = false;
                if (dremainder != null && !dremainder.IsEmpty)
                {
                    // Only the first part is used if the shrink splits the field into several
                    // pieces.
                    List<Coordinate> coordinates = dremainder.GetGeometryN(0).Coordinates.ToList();
                    if (coordinates.Last() != coordinates[0])
                        coordinates.Add(coordinates[0]);
                    LineString line1 = new LineString(coordinates.ToArray());
                    // The cross segment is 100 units long, centred on C1's last point, at ±π/2
                    // from its last segment. If it meets C2, the loop is built at C1's end.
                    // Otherwise the mirrored case at 373 builds it at C2's start.
                    double a01 = angpts(C1[C1.Count - 2], C1[C1.Count - 1]);
                    Coordinate c1 = PolarPoint(C1[C1.Count - 1], a01 + Math.PI / 2, 50);
                    Coordinate c2 = PolarPoint(C1[C1.Count - 1], a01 - Math.PI / 2, 50);
                    LineString l1 = new LineString(new List<Coordinate> { c1, c2 }.ToArray());

                    Geometry inter1 = l1.Intersection(lineC2);
                    if (inter1 != null)
                    {
                        if (inter1.NumPoints > 0)
                        {
                            double aa5 = angpts(C1[C1.Count - 1], inter1.Coordinate);
                            Coordinate ctemp4 = PolarPoints(C2[0], aa5 + Math.PI, RGiro);
                            Coordinate ctemp5 = PolarPoints(ctemp4, a01, 50);
                            LineString lctemp = new LineString(new List<Coordinate> { ctemp4, ctemp5 }.ToArray());
                            // The loop centre is taken where the field outline shrunk by RGiro
                            // meets the outline of CV2 buffered by RGiro. Of those points, the one
                            // nearest C1's end is used. If dt1 is null, shape is returned empty.
                            Geometry dt1 = line1.Intersection(new LineString(new LineString(CV2.ToArray()).Buffer(RGiro).Coordinates));

                            if (dt1 != null && !dt1.IsEmpty)
                            {
                                Coordinate dt1p = dt1.Coordinates[0];
                                double dt1d = double.MaxValue;
                                foreach (Coordinate dt in dt1.Coordinates)
                                {
                                    if (dt.Distance(C1[C1.Count - 1]) < dt1d)
                                    {
                                        dt1d = dt.Distance(C1[C1.Count - 1]);
                                        dt1p = dt;
                                    }
                                }

                                double a = C2[0].Distance(dt1p);
                                double b = RGiro;
                                // Length of the tangent from C2[0] to a circle of radius RGiro
                                // around dt1p. Example: a 13, RGiro 5 gives 12. If C2[0] lies
                                // closer than RGiro to dt1p, the result is NaN.
                                double c = Math.Sqrt(a * a - b * b);

                                double a1t = included_angle(dt1p, C1[C1.Count - 1], C2[0]);

                                double a2t = angpts(C1[C1.Count - 1], dt1p);
                                Coordinate ct2 = PolarPoint(C1[C1.Count - 1], a2t + a1t, c);

                                Coordinate ct3 = PolarPoint(C1[C1.Count - 1], a2t - a1t, c);
                                Coordinate ct = ct2;
                                // Of the two candidates, the one farther from C2[0] is kept.
                                if (ct2.Distance(C2[0]) < ct3.Distance(C2[0])) ct = ct3;

                                double p1g = angpts(dt1p, ct);

                                ct = PolarPoint(dt1p, p1g, RGiro);

                                // In this case the path begins at C2's first point.
                                shape.Add(C2[0]);

                                // ct2 and ct3 lie 9° to each side of p1g on the circle. Their
                                // distances to C1's end choose the direction of the loop.
                                ct2 = PolarPoint(dt1p, p1g + 0.15707963267948966, RGiro);
                                ct3 = PolarPoint(dt1p, p1g - 0.15707963267948966, RGiro);

                                double ctemp6 = C1[C1.Count - 1].Distance(inter1.Coordinate);

                                double ctemp7 = ctemp6;
                                // Half-chord at which a circle of radius RGiro*2 crosses the
                                // offset, with ctemp6 being the C1-end-to-C2 distance. Example:
                                // RGiro 10 and ctemp6 12 give sqrt(400 - 144) = 16. If ctemp6
                                // exceeds RGiro*2 the result is 0.
                                double ctemp8 = Math.Sqrt(Math.Max(0, Math.Pow(RGiro * 2, 2) - Math.Pow(ctemp7, 2)));
                                // cpt and cpt1 lie ctemp8 to either side of dt1p, square to aa5,
                                // and then are moved back by ctemp6 along aa5 + π. The segment
                                // from dt1p to the chosen one ends the loop arc.
                                Coordinate cpt = PolarPoint(dt1p, aa5 + Math.PI / 2, ctemp8);
                                cpt = PolarPoint(cpt, aa5 + Math.PI, ctemp6);

                                Coordinate cpt1 = PolarPoint(dt1p, aa5 - Math.PI / 2, ctemp8);
                                cpt1 = PolarPoint(cpt1, aa5 + Math.PI, ctemp6);

                                LineString linhanova = new LineString(new List<Coordinate> { dt1p, cpt1 }.ToArray());
                                double ctemp2 = angpts(cpt1, dt1p);
                                Coordinate pptemp = cpt1;
                                // The side check on ct2/ct3 picks the segment the arc stops at,
                                // the run-out start pptemp, and (at 223) the turning sense. All
                                // three must agree.
                                if (ct2.Distance(C1[C1.Count - 1]) > ct3.Distance(C1[C1.Count - 1]))
                                {
                                    linhanova = new LineString(new List<Coordinate> { dt1p, cpt }.ToArray());
                                    ctemp2 = angpts(cpt, dt1p);
                                    pptemp = cpt;
                                }

                                double ctemp3 = ctemp2;
                                double tergiro = angpts(dt1p, C2[0]);

                                // The arc starts from the direction aa5. The value computed on the
                                // line before is replaced.
                                tergiro = aa5;
                                if (ct2.Distance(C1[C1.Count - 1]) > ct3.Distance(C1[C1.Count - 1]))
                                {
                                    bool bfirst = true;
                                    // Walks the arc of radius RGiro around dt1p in 9° steps (0.157
                                    // rad). The first point has no chord before it, so the test is
                                    // skipped. The first point whose chord meets linhanova is
                                    // removed, so the arc stops short of that segment. The loop
                                    // allows at most 361 steps.
                                    for (double i = 0; i <= 360; i = i + 1)
                                    {
                                        tergiro -= 0.15707963267948966;
                                        Coordinate cx = PolarPoint(dt1p, tergiro, RGiro);
                                        shape.Add(cx);

                                        if (!bfirst)
                                        {
                                            LineString l12 = new LineString(new List<Coordinate> { shape[shape.Count - 2], shape[shape.Count - 1] }.ToArray());
                                            if (linhanova.Intersects(l12))
                                            {
                                                shape.RemoveAt(shape.Count - 1);
                                                break;
                                            }
                                        }
                                        bfirst = false;
                                    }
                                    if (RetJanela)
                                    {
                                        List<Coordinate> cpontos = new List<Coordinate>();
                                        double auzzz = double.MaxValue;
                                        int ctzzz = 0;
                                        // Sweeps around pptemp in 5° steps (0.0873 rad) at radius
                                        // RGiro, at most 21 steps. It stops as soon as a point is
                                        // no closer to ach than the one before. ctzzz is the last
                                        // step that got closer.
                                        for (int cyt = 0; cyt <= 20; cyt++)
                                        {
                                            ctemp3 = ctemp3 + 0.08726646259971647;
                                            Coordinate cpp = PolarPoint(pptemp, ctemp3, RGiro);
                                            Point p4temp = new Point(cpp);

                                            if (p4temp.Distance(ach) < auzzz)
                                            {
                                                auzzz = p4temp.Distance(ach);
                                                cpontos.Add(cpp);
                                                ctzzz = cyt;
                                            }
                                            else
                                                break;
                                        }
                                        // A ray of 1000 units from pptemp, in the last sweep
                                        // direction, is intersected with ach. The distance to that
                                        // hit sets the radius the run-out should reach.
                                        LineString zrj = new LineString(new List<Coordinate> { pptemp, PolarPoint(pptemp, ctemp3, 1000) }.ToArray());
                                        Geometry gzrj = zrj.Intersection(ach);
                                        if (gzrj != null && !gzrj.IsEmpty)
                                        {
                                            cpontos = new List<Coordinate>();
                                            double di2 = pptemp.Distance(gzrj.Coordinate);
                                            double di1 = (di2 - RGiro);
                                            // The radius moves from RGiro towards the hit distance
                                            // by an equal amount each step. Example: RGiro 10, hit
                                            // at 25, ctzzz 4 gives di1 15 and di3 3. The six
                                            // points then lie at radii 10, 13, 16, 19, 22 and 25.
                                            double di3 = Math.Abs(di1 / (ctzzz + 1));
                                            ctemp3 = ctemp2;
                                            // From here on, mindist holds the current run-out
                                            // radius, not the gap between the lines.
                                            mindist = RGiro;
                                            for (int cyt = 0; cyt <= ctzzz + 1; cyt++)
                                            {
                                                ctemp3 = ctemp3 + 0.08726646259971647;
                                                Coordinate cpp = PolarPoint(pptemp, ctemp3, mindist);
                                                cpontos.Add(cpp);
                                                if (di1 > 0) mindist = mindist + di3;
                                                else mindist = mindist - di3;
                                                shape.Add(cpp);
                                            }
                                        }
                                        else
                                        {
                                            // The recorded sweep points are used as they are, up
                                            // to the last one that got closer.
                                            for (int cyt = 0; cyt <= ctzzz; cyt++)
                                            {
                                                shape.Add(cpontos[cyt]);
                                            }
                                        }
                                        // The first point, the line end the loop starts from, is
                                        // left out of this test. The closing line end is appended
                                        // only if the loop does not cross the field shrunk by
                                        // 2*RGiro.
                                        LineString shapeTail = new LineString(shape.GetRange(1, shape.Count - 1).ToArray());

                                        if (!shapeTail.Crosses(polyCB.Buffer(-RGiro * 2))) shape.Add(C1[C1.Count - 1]);
                                    }
                                }
                                else
                                {
                                    bool bfirst = true;
                                    for (double i = 0; i <= 360; i = i + 1)
                                    {
                                        tergiro += 0.15707963267948966;
                                        Coordinate cx = PolarPoint(dt1p, tergiro, RGiro);
                                        shape.Add(cx);

                                        if (!bfirst)
                                        {
                                            LineString l12 = new LineString(new List<Coordinate> { shape[shape.Count - 2], shape[shape.Count - 1] }.ToArray());
                                            if (linhanova.Intersects(l12))
                                            {
                                                shape.RemoveAt(shape.Count - 1);
                                                break;
                                            }
                                        }
                                        bfirst = false;
                                    }
                                    
                                    if (RetJanela)
                                    {
                                        List<Coordinate> cpontos = new List<Coordinate>();
                                        double auzzz = double.MaxValue;
                                        int ctzzz = 0;
                                        for (int cyt = 0; cyt <= 20; cyt++)
                                        {
                                            ctemp3 = ctemp3 - 0.08726646259971647;
                                            Coordinate cpp = PolarPoint(pptemp, ctemp3, RGiro);
                                            Point p4temp = new Point(cpp);

                                            if (p4temp.Distance(ach) < auzzz)
                                            {
                                                auzzz = p4temp.Distance(ach);
                                                cpontos.Add(cpp);
                                                ctzzz = cyt;
                                            }
                                            else
                                                break;
                                        }
                                        LineString zrj = new LineString(new List<Coordinate> { pptemp, PolarPoint(pptemp, ctemp3, 1000) }.ToArray());
                                        Geometry gzrj = zrj.Intersection(ach);
                                        if (gzrj != null && !gzrj.IsEmpty)
                                        {
                                            cpontos = new List<Coordinate>();
                                            double di2 = pptemp.Distance(gzrj.Coordinate);
                                            double di1 = (di2 - RGiro);
                                            double di3 = Math.Abs(di1 / (ctzzz + 1));
                                            ctemp3 = ctemp2;
                                            mindist = RGiro;
                                            for (int cyt = 0; cyt <= ctzzz + 1; cyt++)
                                            {
                                                ctemp3 = ctemp3 - 0.08726646259971647;
                                                Coordinate cpp = PolarPoint(pptemp, ctemp3, mindist);
                                                cpontos.Add(cpp);
                                                if (di1 > 0) mindist = mindist + di3;
                                                else mindist = mindist - di3;
                                                shape.Add(cpp);
                                            }
                                        }
                                        else
                                        {
                                            for (int cyt = 0; cyt <= ctzzz; cyt++)
                                            {
                                                shape.Add(cpontos[cyt]);
                                            }
                                        }
                                        LineString shapeTail = new LineString(shape.GetRange(1, shape.Count - 1).ToArray());

                                        if (!shapeTail.Crosses(polyCB.Buffer(-RGiro * 2))) shape.Add(C1[C1.Count - 1]);
                                    }
                                }
                            }
                            return (shape, recttriple, workingAreas);
                        }
                        else
                        {
                            // This mirrors the case above with the roles swapped. The cross
                            // segment sits at C2's first point, along C2's first segment, and is
                            // tested against C1. CV1 and ach1 replace CV2 and ach. The path starts
                            // at C1's end and finishes at C2's start. If neither cross segment
                            // meets the other line, the final return gives an empty shape.
                            a01 = angpts(C2[1], C2[0]);
                            c1 = PolarPoint(C2[0], a01 + Math.PI / 2, 50);
                            c2 = PolarPoint(C2[0], a01 - Math.PI / 2, 50);
                            l1 = new LineString(new List<Coordinate> { c1, c2 }.ToArray());

                            inter1 = l1.Intersection(lineC1);
                            if (inter1 != null)
                            {
                                if (inter1.NumPoints > 0)
                                {
                                    double aa5 = angpts(C2[0], inter1.Coordinate);
                                    Coordinate ctemp4 = PolarPoints(C1[C1.Count - 1], aa5 + Math.PI, RGiro);
                                    Coordinate ctemp5 = PolarPoints(ctemp4, a01, 50);
                                    LineString lctemp = new LineString(new List<Coordinate> { ctemp4, ctemp5 }.ToArray());
                                    Geometry dt1 = line1.Intersection(new LineString(new LineString(CV1.ToArray()).Buffer(RGiro).Coordinates));

                                    if (dt1 != null && !dt1.IsEmpty)
                                    {
                                        Coordinate dt1p = dt1.Coordinates[0];
                                        double dt1d = double.MaxValue;
                                        foreach (Coordinate dt in dt1.Coordinates)
                                        {
                                            if (dt.Distance(C1[C1.Count - 1]) < dt1d)
                                            {
                                                dt1d = dt.Distance(C1.Last());
                                                dt1p = dt;
                                            }
                                        }

                                        double a = C1[C1.Count - 1].Distance(dt1p);
                                        double b = RGiro;
                                        double c = Math.Sqrt(a * a - b * b);

                                        double a1t = included_angle(dt1p, C1[C1.Count - 1], C2[0]);

                                        double a2t = angpts(C1[C1.Count - 1], dt1p);
                                        Coordinate ct2 = PolarPoint(C1[C1.Count - 1], a2t + a1t, c);

                                        Coordinate ct3 = PolarPoint(C1[C1.Count - 1], a2t - a1t, c);
                                        Coordinate ct = ct2;
                                        // Here the candidate farther from C1's end is kept.
                                        if (ct2.Distance(C1[C1.Count - 1]) < ct3.Distance(C1[C1.Count - 1])) ct = ct3;

                                        double p1g = angpts(dt1p, ct);

                                        ct = PolarPoint(dt1p, p1g, RGiro);

                                        shape.Add(C1[C1.Count - 1]);

                                        ct2 = PolarPoint(dt1p, p1g + 0.15707963267948966, RGiro);
                                        ct3 = PolarPoint(dt1p, p1g - 0.15707963267948966, RGiro);

                                        double ctemp6 = C2[0].Distance(inter1.Coordinate);

                                        double ctemp7 = ctemp6;
                                        double ctemp8 = Math.Sqrt(Math.Max(0, Math.Pow(RGiro * 2, 2) - Math.Pow(ctemp7, 2)));

                                        Coordinate cpt = PolarPoint(dt1p, aa5 - Math.PI / 2, ctemp8);
                                        cpt = PolarPoint(cpt, aa5 + Math.PI, ctemp6);

                                        Coordinate cpt1 = PolarPoint(dt1p, aa5 + Math.PI / 2, ctemp8);
                                        cpt1 = PolarPoint(cpt1, aa5 + Math.PI, ctemp6);

                                        LineString linhanova = new LineString(new List<Coordinate> { dt1p, cpt }.ToArray());
                                        double ctemp2 = angpts(cpt, dt1p);
                                        Coordinate pptemp = cpt;
                                        if (ct2.Distance(C2[0]) < ct3.Distance(C2[0]))
                                        {
                                            linhanova = new LineString(new List<Coordinate> { dt1p, cpt1 }.ToArray());
                                            ctemp2 = angpts(cpt1, dt1p);
                                            pptemp = cpt1;
                                        }

                                        double ctemp3 = ctemp2;
                                        double tergiro = angpts(dt1p, C1[C1.Count - 1]);

                                        tergiro = aa5;
                                        if (ct2.Distance(C2[0]) < ct3.Distance(C2[0]))
                                        {
                                            bool bfirst = true;
                                            for (double i = 0; i <= 360; i = i + 1)
                                            {
                                                tergiro -= 0.15707963267948966;
                                                Coordinate cx = PolarPoint(dt1p, tergiro, RGiro);
                                                shape.Add(cx);

                                                if (!bfirst)
                                                {
                                                    LineString l12 = new LineString(new List<Coordinate> { shape[shape.Count - 2], shape[shape.Count - 1] }.ToArray());
                                                    if (linhanova.Intersects(l12))
                                                    {
                                                        shape.RemoveAt(shape.Count - 1);
                                                        break;
                                                    }
                                                }
                                                bfirst = false;
                                            }

                                            if (RetJanela)
                                            {
                                                List<Coordinate> cpontos = new List<Coordinate>();
                                                double auzzz = double.MaxValue;
                                                int ctzzz = 0;
                                                for (int cyt = 0; cyt <= 20; cyt++)
                                                {
                                                    ctemp3 = ctemp3 + 0.08726646259971647;
                                                    Coordinate cpp = PolarPoint(pptemp, ctemp3, RGiro);
                                                    Point p4temp = new Point(cpp);

                                                    if (p4temp.Distance(ach1) < auzzz)
                                                    {
                                                        auzzz = p4temp.Distance(ach1);
                                                        cpontos.Add(cpp);
                                                        ctzzz = cyt;
                                                    }
                                                    else
                                                        break;
                                                }
                                                LineString zrj = new LineString(new List<Coordinate> { pptemp, PolarPoint(pptemp, ctemp3, 1000) }.ToArray());
                                                Geometry gzrj = zrj.Intersection(ach1);
                                                if (gzrj != null && !gzrj.IsEmpty)
                                                {
                                                    cpontos = new List<Coordinate>();
                                                    double di2 = pptemp.Distance(gzrj.Coordinate);
                                                    double di1 = (di2 - RGiro);
                                                    double di3 = Math.Abs(di1 / (ctzzz + 1));
                                                    ctemp3 = ctemp2;
                                                    mindist = RGiro;
                                                    for (int cyt = 0; cyt <= ctzzz + 1; cyt++)
                                                    {
                                                        ctemp3 = ctemp3 + 0.08726646259971647;
                                                        Coordinate cpp = PolarPoint(pptemp, ctemp3, mindist);
                                                        cpontos.Add(cpp);
                                                        if (di1 > 0) mindist = mindist + di3;
                                                        else mindist = mindist - di3;
                                                        shape.Add(cpp);
                                                    }
                                                }
                                                else
                                                {
                                                    for (int cyt = 0; cyt <= ctzzz; cyt++)
                                                    {
                                                        shape.Add(cpontos[cyt]);
                                                    }
                                                }
                                                LineString shapeTail = new LineString(shape.GetRange(1, shape.Count - 1).ToArray());

                                                if (!shapeTail.Crosses(polyCB.Buffer(-RGiro * 2))) shape.Add(C2[0]);
                                            }
                                        }
                                        else
                                        {
                                            bool bfirst = true;
                                            for (double i = 0; i <= 360; i = i + 1)
                                            {
                                                tergiro += 0.15707963267948966;
                                                Coordinate cx = PolarPoint(dt1p, tergiro, RGiro);
                                                shape.Add(cx);

                                                if (!bfirst)
                                                {
                                                    LineString l12 = new LineString(new List<Coordinate> { shape[shape.Count - 2], shape[shape.Count - 1] }.ToArray());
                                                    if (linhanova.Intersects(l12))
                                                    {
                                                        shape.RemoveAt(shape.Count - 1);
                                                        break;
                                                    }
                                                }
                                                bfirst = false;
                                            }

                                            if (RetJanela)
                                            {
                                                List<Coordinate> cpontos = new List<Coordinate>();
                                                double auzzz = double.MaxValue;
                                                int ctzzz = 0;
                                                for (int cyt = 0; cyt <= 20; cyt++)
                                                {
                                                    ctemp3 = ctemp3 - 0.08726646259971647;
                                                    Coordinate cpp = PolarPoint(pptemp, ctemp3, RGiro);
                                                    Point p4temp = new Point(cpp);

                                                    if (p4temp.Distance(ach1) < auzzz)
                                                    {
                                                        auzzz = p4temp.Distance(ach1);
                                                        cpontos.Add(cpp);
                                                        ctzzz = cyt;
                                                    }
                                                    else
                                                        break;
                                                }
                                                LineString zrj = new LineString(new List<Coordinate> { pptemp, PolarPoint(pptemp, ctemp3, 1000) }.ToArray());
                                                Geometry gzrj = zrj.Intersection(ach1);
                                                if (gzrj != null && !gzrj.IsEmpty)
                                                {
                                                    cpontos = new List<Coordinate>();
                                                    double di2 = pptemp.Distance(gzrj.Coordinate);
                                                    double di1 = (di2 - RGiro);
                                                    double di3 = Math.Abs(di1 / (ctzzz + 1));
                                                    ctemp3 = ctemp2;
                                                    mindist = RGiro;
                                                    for (int cyt = 0; cyt <= ctzzz + 1; cyt++)
                                                    {
                                                        ctemp3 = ctemp3 - 0.08726646259971647;
                                                        Coordinate cpp = PolarPoint(pptemp, ctemp3, mindist);
                                                        cpontos.Add(cpp);
                                                        if (di1 > 0) mindist = mindist + di3;
                                                        else mindist = mindist - di3;
                                                        shape.Add(cpp);
                                                    }
                                                }
                                                else
                                                {
                                                    for (int cyt = 0; cyt <= ctzzz; cyt++)
                                                    {
                                                        shape.Add(cpontos[cyt]);
                                                    }
                                                }
                                                LineString shapeTail = new LineString(shape.GetRange(1, shape.Count - 1).ToArray());

                                                if (!shapeTail.Crosses(polyCB.Buffer(-RGiro * 2))) shape.Add(C2[0]);
                                            }
                                        }
                                    }
                                    return (shape, recttriple, workingAreas);
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // Boundary path: the lines, possibly cut at 123, are extended again by the same
                // 100-unit points so that they reach CB.
                recttriple = true;
                realC2 = C1;
                realC1 = C2;

                if (corigiro == 1)
                {
                    List<Coordinate> x1 = new List<Coordinate>();
                    if (C1.Count > 0)
                        x1.AddRange(C1);
                    x1.Add(ctemp1);
                    C1 = x1;

                    x1 = new List<Coordinate>();
                    x1.Add(ctemp);
                    if (C2.Count > 0)
                        x1.AddRange(C2);
                    C2 = x1;
                }
                else
                {
                    List<Coordinate> x1 = new List<Coordinate>();
                    if (C1.Count > 0)
                        x1.AddRange(C1);
                    x1.Add(ctemp);
                    C1 = x1;

                    x1 = new List<Coordinate>();
                    x1.Add(ctemp1);
                    if (C2.Count > 0)
                        x1.AddRange(C2);
                    C2 = x1;
                }

                lineC1 = new LineString(C1.ToArray());
                lineC2 = new LineString(C2.ToArray());

                // iptcoord1 is the crossing of C1 with the boundary nearest C1's end, and
                // iptcoord2 is that nearest C2's start. With no crossing, each stays at (0,0).
                double mindiscoord1 = double.MaxValue;
                Coordinate iptcoord1 = new Coordinate(0, 0);
                if (lineC1.Intersects(bufferLine))
                {
                
                    Geometry ig1 = lineC1.Intersection(bufferLine);
                    if (ig1 != null)
                    {
                        for (int i = 0; i < ig1.NumGeometries; i++)
                        {
                            List<Coordinate> coords = ig1.GetGeometryN(i).Coordinates.ToList();
                            for (int j = 0; j < coords.Count; j++)
                            {
                                if (realC2.Last().Distance(coords[j]) < mindiscoord1)
                                {
                                    iptcoord1 = coords[j];
                                    mindiscoord1 = realC2.Last().Distance(coords[j]);
                                }
                            }
                        }
                    }
                }

                double mindiscoord2 = double.MaxValue;
                Coordinate iptcoord2 = new Coordinate(0, 0);
                if (lineC2.Intersects(bufferLine))
                {
                    Geometry ig1 = lineC2.Intersection(bufferLine);
                    if (ig1 != null)
                    {
                        for (int i = 0; i < ig1.NumGeometries; i++)
                        {
                            List<Coordinate> coords = ig1.GetGeometryN(i).Coordinates.ToList();
                            for (int j = 0; j < coords.Count; j++)
                            {
                                if (realC1[0].Distance(coords[j]) < mindiscoord2)
                                {
                                    iptcoord2 = coords[j];
                                    mindiscoord2 = realC1[0].Distance(coords[j]);
                                }
                            }
                        }
                    }
                }

                double pos1 = LengthIndexOfPoint.IndexOf(bufferLine, iptcoord1);
                double pos2 = LengthIndexOfPoint.IndexOf(bufferLine, iptcoord2);

                // Both crossings are located on the closed boundary line so the stretch between
                // them can be extracted.
                LinearLocation h = LocationIndexOfPoint.IndexOf(bufferLine, iptcoord1);
                LinearLocation h1 = LocationIndexOfPoint.IndexOf(bufferLine, iptcoord2);

                // Extract returns the boundary stretch between the two crossings and reverses it
                // when the start location lies after the end. So ldth and ldtt cover the same
                // stretch in opposite directions, and their lengths match.
                Geometry ldth = ExtractLineByLocation.Extract(bufferLine, h, h1);
                Geometry ldtt = ExtractLineByLocation.Extract(bufferLine, h1, h);

                // When the stretch between the crossings is longer than half the boundary, the
                // path goes round the other way. That way passes the ring's closing point, so it
                // is rebuilt from CB's vertices rather than extracted.
                if (ldth.Length > bufferLine.Length / 2 && ldtt.Length > bufferLine.Length / 2)
                {
                    List<Coordinate> dx = ldth.Coordinates.ToList().ToList().Distinct().ToList();
                        
                    List<Coordinate> coordsaddbefore = new List<Coordinate>();

                    // Collects CB's vertices from its start up to the first one that belongs to
                    // the stretch. If CB[0] is itself in the stretch, this list stays empty.
                    for (int i = 0; i < CB.Count; i++)
                    {
                        Coordinate a = CB[i];
                        if (!dx.Contains(a))
                            coordsaddbefore.Add(a);
                        else break;
                    }

                    List<Coordinate> coordsaddafter = new List<Coordinate>();
                    // Does the same walk backwards from CB's end. After the Reverse below, the two
                    // lists join into one run through the closing point, from one end of the
                    // stretch to the other.
                    for (int i = CB.Count - 1; i >= 0; i--)
                    {
                        Coordinate a = CB[i];
                        if (!dx.Contains(a))
                            coordsaddafter.Add(a);
                        else break;
                    }
                    coordsaddbefore.Reverse();

                    shape.AddRange(coordsaddbefore);
                    shape.AddRange(coordsaddafter);

                    // Puts the stretch's two end points, which are the crossings with the lines,
                    // onto the path. Each goes at the end nearer to it. The Reverse/Add/Reverse
                    // sequence is a prepend.
                    if (ldth.Coordinates[0].Distance(shape[0]) < ldth.Coordinates[0].Distance(shape.Last()))
                    {
                        shape.Reverse();
                        shape.Add(ldth.Coordinates[0]);
                        shape.Reverse();
                        shape.Add(ldth.Coordinates.Last());
                    }
                    else
                    {
                        shape.Reverse();
                        shape.Add(ldth.Coordinates.Last());
                        shape.Reverse();
                        shape.Add(ldth.Coordinates[0]);
                    }
                    // CB is closed, so its first and last vertices both reach the list. Distinct
                    // drops the repeat and any other repeated coordinate.
                    shape = shape.Distinct().ToList();
                }
                else
                {
                    if (ldth != null)
                    {
                        // The shorter stretch becomes the path. Equal lengths keep ldth.
                        if (ldth.Length <= ldtt.Length)
                            shape = ldth.Coordinates.ToList();
                        else
                            shape = ldtt.Coordinates.ToList();
                    }
                    else
                    {
                        shape = new List<Coordinate>();
                    }
                }
            }           
            return (shape, recttriple, workingAreas);
        }
    }
}
