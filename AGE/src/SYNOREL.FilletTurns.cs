using System;
using System.Collections.Generic;
using System.Linq;

using NetTopologySuite.Geometries;
using NetTopologySuite;
using NetTopologySuite.Operation.Buffer;
using NetTopologySuite.Operation.OverlayNG;
using Teltano.Utils;
using static System.Net.Mime.MediaTypeNames;
using NTS = NetTopologySuite;
using NetTopologySuite.Operation.Valid;
using NetTopologySuite.Simplify;
using NetTopologySuite.Operation.Union;
using NetTopologySuite.Noding;
using NetTopologySuite.Operation.Distance;
using NetTopologySuite.Operation.Overlay.Validate;
using NetTopologySuite.Operation.Overlay.Snap;
using NetTopologySuite.Operation.Overlay;
using NetTopologySuite.Algorithm;
using NetTopologySuite.Operation.Linemerge;

namespace AGE
{
    public partial class SYNOREL
    {
        /// <summary>
        /// Rounds the sharp corners of CURVE to radius RGiro. Corners are taken from the outline of
        /// the curve's RGiro buffer; each one is swapped for a 9-point arc around it. The result
        /// holds one curve, or nothing when the buffer has two distinct vertices or fewer.
        /// </summary>
        public static List<List<Coordinate>> AGE_FILLET(List<Coordinate> CURVE, double RGiro)
        {
            List<List<Coordinate>> OFFSETS = new List<List<Coordinate>>();
            LineString LINESTRING = new LineString(CURVE.ToArray());
            Geometry BUFFER0 = LINESTRING.Buffer(RGiro);
            if (BUFFER0 != null)
            {
                List<Coordinate> CARE = new List<Coordinate>();
                Coordinate[] COORDSB = BUFFER0.Coordinates;
                // Distinct drops the ring's repeated closing vertex. The last and first vertices
                // are therefore checked separately below, using wraparound neighbours.
                COORDSB = COORDSB.Distinct().ToArray();
                if (COORDSB.Length > 2)
                {
                    for (int r = 2; r < COORDSB.Length; r++)
                    {
                        Coordinate PO = COORDSB[r - 2];
                        Coordinate PM = COORDSB[r - 1];
                        Coordinate PF = COORDSB[r - 0];
                        double ang = included_angle(PO, PM, PF);
                        // Buffer outline vertices with an included angle under 160 degrees are
                        // corners to round. Smoother vertices come from arc segmentation.
                        if (ang / Math.PI * 180 < 160)
                            CARE.Add(COORDSB[r - 1]);
                    }
                    if (included_angle(COORDSB[COORDSB.Length - 2], COORDSB[COORDSB.Length - 1], COORDSB[0]) / Math.PI * 180 < 160)
                        CARE.Add(COORDSB[COORDSB.Length - 1]);
                    if (included_angle(COORDSB[COORDSB.Length - 1], COORDSB[0], COORDSB[1]) / Math.PI * 180 < 160)
                        CARE.Add(COORDSB[0]);
                    List<LineString> LINES = new List<LineString>();
                    for (int r = 1; r < CURVE.Count; r++)
                    {
                        LineString PLINE = new LineString(new Coordinate[] { CURVE[r - 1], CURVE[r] });
                        LINES.Add(PLINE);
                    }
                    int I = 0;
                    foreach (Coordinate ONE in CARE)
                    {
                        Point POINTBUFFER = new Point(ONE);
                        // A buffer corner lies about RGiro from the curve. The extra 0.025 makes
                        // the circle cross the nearby segments instead of only touching them.
                        Geometry FBU = POINTBUFFER.Buffer(RGiro + 0.025);
                        List<Coordinate> NOINT = new List<Coordinate>();
                        List<Coordinate> ICOINT = new List<Coordinate>();
                        List<Coordinate> REALINT = new List<Coordinate>();
                        // Segments before the first crossing go to NOINT and segments after the
                        // second go to ICOINT. Vertices between the two crossings are dropped,
                        // since the arc replaces them.
                        for (int r = 0; r < LINES.Count; r++)
                        {
                            LineString PLINE = LINES[r];
                            if (FBU.Intersects(PLINE))
                            {
                                Geometry INTER = FBU.Intersection(PLINE);
                                if (INTER.NumGeometries > 0)
                                {
                                    if (INTER.Coordinates.ToList().Count > 0)
                                        REALINT.Add(INTER.Coordinates.ToList()[0]);
                                    if (REALINT.Count > 1)
                                    {
                                        ICOINT.Add(PLINE.Coordinates[1]);
                                    }
                                    else
                                    {
                                        NOINT.Add(PLINE.Coordinates[0]);
                                    }
                                }
                            }
                            else
                            {
                                if (REALINT.Count == 0)
                                {
                                    NOINT.Add(PLINE.Coordinates[0]);
                                    NOINT.Add(PLINE.Coordinates[1]);
                                }
                                else
                                {
                                    if (REALINT.Count > 1)
                                    {
                                        ICOINT.Add(PLINE.Coordinates[0]);
                                        ICOINT.Add(PLINE.Coordinates[1]);
                                    }
                                }
                            }
                        }
                        if (REALINT.Count > 1)
                        {
                            double ANE = angpts(ONE, REALINT[0]);
                            Coordinate ASE = REALINT[0];
                            double ANF = angpts(ONE, REALINT.Last());
                            Coordinate AFE = REALINT.Last();
                            // Test points 0.10 either side of the radius at ASE; the one nearer
                            // AFE sets the turning sense of the arc.
                            Coordinate XTEST = PolarPoint(ASE, ANE + (Math.PI / 2.0), 0.10);
                            Coordinate XTER = PolarPoint(ASE, ANE - (Math.PI / 2.0), 0.10);
                            double DiRota = 1;
                            if (AFE.Distance(XTEST) > AFE.Distance(XTER))
                                DiRota = -1;
                            // Nine steps of a tenth of the angle, so the next step would reach
                            // AFE. For a 90 degree corner, arc points sit at 9, 18, ..., 81
                            // degrees, all at radius RGiro.
                            double AngROt = included_angle(ASE, ONE, AFE) / 10.0;
                            List<Coordinate> LOUTER = new List<Coordinate>();
                            LOUTER.Add(ASE);
                            for (int r = 0; r < 9; r++)
                            {
                                ANE = ANE + (AngROt * DiRota);
                                Coordinate XOUT = PolarPoint(ONE, ANE, RGiro);
                                LOUTER.Add(XOUT);
                            }
                            LOUTER.Add(AFE);
                            NOINT.AddRange(LOUTER);
                            NOINT.AddRange(ICOINT);
                            // Distinct removes endpoints shared by adjacent segments, which were
                            // added twice.
                            CURVE = NOINT.Distinct().ToList();
                            // Segments are rebuilt from the rounded curve so the next corner is
                            // cut against it, not the input.
                            LINES = new List<LineString>();
                            for (int r = 1; r < CURVE.Count; r++)
                            {
                                LineString PLINE = new LineString(new Coordinate[] { CURVE[r - 1], CURVE[r] });
                                LINES.Add(PLINE);
                            }
                        }
                        I = I + 1;
                    }
                    OFFSETS.Add(CURVE);
                }
            }
            return OFFSETS;
        }
        /// <summary>
        /// Joins turn manoeuvres (MANOBRAS) with straight passes (CAMINHOS) into routes. With JOIN
        /// true, the caller's manoeuvre lists are changed in place (reversed, first point removed)
        /// and returned inside the joined chains.
        /// </summary>
        public static List<List<Coordinate>> AGE_CONNECT_TURNS(List<List<Coordinate>> MANOBRAS, List<List<Coordinate>> CAMINHOS, Coordinate PINI, bool JOIN)
        {
            List<LineString> objLines = new List<LineString>();
            List<LineString> objLinesp = new List<LineString>();
            foreach (List<Coordinate> GRP in MANOBRAS)
            {
                // Manoeuvres with two points or fewer neither cut passes here nor get stubs.
                if (GRP.Count > 2)
                {
                    double ii1 = angpts(GRP[0], GRP[1]);
                    double ii2 = angpts(GRP[GRP.Count - 1], GRP[GRP.Count - 2]);
                    Coordinate pi1 = GRP[0];
                    // Each stub runs 0.5 from a manoeuvre end toward its neighbouring vertex, so
                    // its buffer covers only the area around that end.
                    Coordinate pf1 = PolarPoints(pi1, ii1, 0.5);
                    Coordinate pi2 = GRP[GRP.Count - 1];
                    Coordinate pf2 = PolarPoints(pi2, ii2, 0.5);
                    List<Coordinate> l1 = new List<Coordinate> { pi1, pf1 };
                    List<Coordinate> l2 = new List<Coordinate> { pi2, pf2 };
                    objLines.Add(new LineString(l1.ToArray()));
                    objLines.Add(new LineString(l2.ToArray()));
                }
            }
            foreach (List<Coordinate> GRP in CAMINHOS)
            {
                objLinesp.Add(new LineString(GRP.ToArray()));
            }
            var objMultiLine = new MultiLineString(objLines.ToArray());
            var objMultiLinebs = new MultiLineString(objLinesp.ToArray());
            List<List<Coordinate>> PARTIALI = new List<List<Coordinate>>();

            var objBufferParameters =
                new BufferParameters
                {
                    IsSingleSided = false,
                    EndCapStyle = EndCapStyle.Round,
                    JoinStyle = JoinStyle.Round,
                };

            var objBufferOp =
                new BufferOp(objMultiLine, objBufferParameters);

            // The 0.10 radius matches the 0.10 join tolerance used below. A pass cut here stops
            // about 0.10 from the turn end it touched, so that end is found again when joining.
            Geometry cleaned_buffers = objBufferOp.GetResultGeometry(0.10);

            foreach (LineString GRP in objLinesp)
            {
                // A pass crossing one or more stub buffers comes back as several pieces. Each
                // piece becomes its own entry in PARTIALI.
                Geometry inter = GRP.Difference(cleaned_buffers);
                if (inter != null)
                {
                    for (int i = 0; i < inter.NumGeometries; i++)
                    {
                        PARTIALI.Add(inter.GetGeometryN(i).Coordinates.ToList());
                    }
                }
            }
            List<List<Coordinate>> FINALJ = new List<List<Coordinate>>();
            if (JOIN == true)
            {
                bool INTERSECTED = false;
                List<int> INDEXESF = new List<int>();
                // First stage: each manoeuvre takes the first unused pass piece that has an end
                // within 0.10 of either manoeuvre end. The four branches orient both lists so the
                // piece's end meets the manoeuvre's start. INDEXESF keeps any piece from being
                // used twice.
                for (int z = 0; z < MANOBRAS.Count; z++)
                {
                    List<Coordinate> COORDS = MANOBRAS[z];
                    INTERSECTED = false;
                    for (int j = 0; j < PARTIALI.Count; j++)
                    {
                        if (PARTIALI[j].Count > 1)
                        {
                            if (!INDEXESF.Contains(j))
                            {
                                if (COORDS.Count > 1)
                                {
                                    List<Coordinate> COORDINATES1 = PARTIALI[j];
                                    if (COORDINATES1.Last().Distance(COORDS[0]) < 0.10)
                                    {
                                        // The manoeuvre's first point lies within 0.10 of the
                                        // piece's last point, so it is dropped to avoid a
                                        // near-duplicate vertex at the joint.
                                        COORDS.RemoveAt(0);
                                        COORDINATES1.AddRange(COORDS);
                                        FINALJ.Add(COORDINATES1);
                                        INDEXESF.Add(j);
                                        INTERSECTED = true;
                                        break;
                                    }
                                    else
                                    {
                                        if (COORDINATES1.Last().Distance(COORDS.Last()) < 0.10)
                                        {
                                            COORDS.Reverse();
                                            COORDS.RemoveAt(0);
                                            COORDINATES1.AddRange(COORDS);
                                            FINALJ.Add(COORDINATES1);
                                            INDEXESF.Add(j);
                                            INTERSECTED = true;
                                            break;
                                        }
                                        else
                                        {
                                            if (COORDINATES1[0].Distance(COORDS[0]) < 0.10)
                                            {
                                                COORDINATES1.Reverse();
                                                COORDS.RemoveAt(0);
                                                COORDINATES1.AddRange(COORDS);
                                                FINALJ.Add(COORDINATES1);
                                                INDEXESF.Add(j);
                                                INTERSECTED = true;
                                                break;
                                            }
                                            else
                                            {
                                                if (COORDINATES1[0].Distance(COORDS.Last()) < 0.10)
                                                {
                                                    COORDINATES1.Reverse();
                                                    COORDS.Reverse();
                                                    COORDS.RemoveAt(0);
                                                    COORDINATES1.AddRange(COORDS);
                                                    FINALJ.Add(COORDINATES1);
                                                    INDEXESF.Add(j);
                                                    INTERSECTED = true;
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // A manoeuvre with no matching pass piece still goes into the result on its
                    // own.
                    if (INTERSECTED == false)
                        FINALJ.Add(COORDS);
                }
                List<List<Coordinate>> NEWLISTING = new List<List<Coordinate>>();
                // Second stage: chains are merged until none can join. FINALJ shrinks every round,
                // either because a chain moved to NEWLISTING or because others were absorbed or
                // discarded, so the loop ends.
                while (FINALJ.Count > 0)
                {
                    List<Coordinate> NEWCOORDS = FINALJ[0];
                    FINALJ.RemoveAt(0);
                    List<List<Coordinate>> DECONSTRUIT = new List<List<Coordinate>>();
                    for (int j = 0; j < FINALJ.Count; j++)
                    {
                        bool NOTJOINED = true;
                        // Chains of one point or fewer are neither merged nor kept; they do not
                        // reach the result.
                        if (FINALJ[j].Count > 1)
                        {
                            List<Coordinate> COORDINATES1 = FINALJ[j];
                            if (COORDINATES1.Last().Distance(NEWCOORDS[0]) < 0.10)
                            {
                                NEWCOORDS.RemoveAt(0);
                                COORDINATES1.AddRange(NEWCOORDS);
                                NEWCOORDS = COORDINATES1;
                                NOTJOINED = false;
                            }
                            else if (COORDINATES1.Last().Distance(NEWCOORDS.Last()) < 0.10)
                            {
                                NEWCOORDS.Reverse();
                                NEWCOORDS.RemoveAt(0);
                                COORDINATES1.AddRange(NEWCOORDS);
                                NEWCOORDS = COORDINATES1;
                                NOTJOINED = false;
                            }
                            else if (COORDINATES1[0].Distance(NEWCOORDS[0]) < 0.10)
                            {
                                COORDINATES1.Reverse();
                                NEWCOORDS.RemoveAt(0);
                                COORDINATES1.AddRange(NEWCOORDS);
                                NEWCOORDS = COORDINATES1;
                                NOTJOINED = false;
                            }
                            else if (COORDINATES1[0].Distance(NEWCOORDS.Last()) < 0.10)
                            {
                                COORDINATES1.Reverse();
                                NEWCOORDS.Reverse();
                                NEWCOORDS.RemoveAt(0);
                                COORDINATES1.AddRange(NEWCOORDS);
                                NEWCOORDS = COORDINATES1;
                                NOTJOINED = false;
                            }
                            if (NOTJOINED == true)
                                DECONSTRUIT.Add(FINALJ[j]);
                        }
                    }
                    // When anything was absorbed, the grown chain goes back on the list so it can
                    // meet chains it did not reach this round.
                    if (DECONSTRUIT.Count < FINALJ.Count)
                    {
                        FINALJ = DECONSTRUIT;
                        FINALJ.Add(NEWCOORDS);
                    }
                    else
                    {
                        NEWLISTING.Add(NEWCOORDS);
                    }
                }
                FINALJ = NEWLISTING;
                INTERSECTED = false;
                // Third stage: a pass piece not used in the first stage may attach to a chain end.
                // Once one attachment is made, the outer loop stops. Pieces left unattached are
                // not part of the JOIN result.
                for (int z = 0; z < FINALJ.Count; z++)
                {
                    List<Coordinate> COORDS = FINALJ[z];
                    if (INTERSECTED == true)
                    {
                        break;
                    }
                    for (int j = 0; j < PARTIALI.Count; j++)
                    {
                        if (!INDEXESF.Contains(j))
                        {
                            List<Coordinate> COORDINATES1 = PARTIALI[j];
                            if (COORDINATES1.Last().Distance(COORDS[0]) < 0.10)
                            {
                                COORDS.RemoveAt(0);
                                COORDINATES1.AddRange(COORDS);
                                FINALJ[z] = COORDINATES1;
                                INTERSECTED = true;
                                break;
                            }
                            else
                            {
                                if (COORDINATES1.Last().Distance(COORDS.Last()) < 0.10)
                                {
                                    COORDS.Reverse();
                                    COORDS.RemoveAt(0);
                                    COORDINATES1.AddRange(COORDS);
                                    FINALJ[z] = COORDINATES1;
                                    INTERSECTED = true;
                                    break;
                                }
                                else
                                {
                                    if (COORDINATES1[0].Distance(COORDS[0]) < 0.10)
                                    {
                                        COORDINATES1.Reverse();
                                        COORDS.RemoveAt(0);
                                        COORDINATES1.AddRange(COORDS);
                                        FINALJ[z] = COORDINATES1;
                                        INTERSECTED = true;
                                        break;
                                    }
                                    else
                                    {
                                        if (COORDINATES1[0].Distance(COORDS.Last()) < 0.10)
                                        {
                                            COORDINATES1.Reverse();
                                            COORDS.Reverse();
                                            COORDS.RemoveAt(0);
                                            COORDINATES1.AddRange(COORDS);
                                            FINALJ[z] = COORDINATES1;
                                            INTERSECTED = true;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // Each route is turned so that it starts at whichever of its ends is nearer PINI.
                for (int z = 0; z < FINALJ.Count; z++)
                {
                    if (FINALJ[z].Last().Distance(PINI) < FINALJ[z].First().Distance(PINI))
                    {
                        List<Coordinate> OV = FINALJ[z];
                        OV.Reverse();
                        FINALJ[z] = OV;
                    }
                }
            }
            else
            {
                // Without JOIN, the result is the cut pass pieces followed by the manoeuvres
                // unchanged. FINALJ is the PARTIALI list itself.
                FINALJ = PARTIALI;
                FINALJ.AddRange(MANOBRAS);
            }
            return FINALJ;
        }
        /// <summary>
        /// Rounds CURVE on the inner side of its bend with radius RGiro. Only the parts lying
        /// outside the field polygon COORDSH shrunk by 2 * RGiro are kept, and they come back
        /// merged into one list, or nothing.
        /// </summary>
        public static List<List<Coordinate>> AGE_FILLET2(List<Coordinate> CURVE, List<Coordinate> COORDSH, double RGiro)
        {
            BufferParameters PARAMSA = new BufferParameters
            {
                IsSingleSided = false,
                EndCapStyle = EndCapStyle.Round,
                JoinStyle = JoinStyle.Round,
                SimplifyFactor = 0.1,
                QuadrantSegments = 64,
            };
            BufferParameters PARAMSB = new BufferParameters
            {
                IsSingleSided = false,
                EndCapStyle = EndCapStyle.Round,
                JoinStyle = JoinStyle.Round,
                SimplifyFactor = 0.1,
                QuadrantSegments = 64,
            };
            BufferParameters PARAMSC = new BufferParameters
            {
                IsSingleSided = false,
                EndCapStyle = EndCapStyle.Round,
                JoinStyle = JoinStyle.Round,
                SimplifyFactor = 0.1,
                QuadrantSegments = 64,
            };
            LineString LINHA = new LineString(CURVE.ToArray());
            LineString LINHAEX = new LineString(AE_ESTENDE_CURVA2(CURVE, RGiro / 4.0, true, true).ToArray());
            LinearRing LINRING = new LinearRing(COORDSH.ToArray());
            Geometry PGON = new Polygon(LINRING);

            // Example: RGiro 5 shrinks the field by 10. Arc parts inside that inner area are
            // removed later.
            Geometry BUFFERO = PGON.Buffer(-RGiro * 2, 64);

            List<List<Coordinate>> OUTTER = new List<List<Coordinate>>();
            BufferOp BUFF = new BufferOp(LINHA, PARAMSB);
            Geometry OFFSET0 = BUFF.GetResultGeometry(RGiro);
            BufferOp BUFFB = new BufferOp(LINHAEX, PARAMSC);
            // A 0.01 band along LINHAEX splits the RGiro buffer into pieces, one on each side of
            // the curve.
            Geometry OFFSET0b = BUFFB.GetResultGeometry(0.01);
            Geometry BUFFER = null;
            Geometry INT = OFFSET0.Difference(OFFSET0b);
            if (INT != null)
            {
                for (int i = 0; i < INT.NumGeometries; i++)
                {
                    if (BUFFER == null) BUFFER = INT.GetGeometryN(i);
                    else
                    {
                        // The smallest piece is kept; it is taken as the inner side of the bend.
                        if (INT.GetGeometryN(i).Area < BUFFER.Area)
                            BUFFER = INT.GetGeometryN(i);
                    }
                }
            }
            if (BUFFER != null)
            {
                BufferOp BUFFA = new BufferOp(BUFFER, PARAMSA);
                Geometry OFFSETGO = BUFFA.GetResultGeometry(0.10);
                List<Coordinate> TBC = new List<Coordinate>();
                for (int i = 0; i < BUFFER.Coordinates.Count(); i++)
                {
                    Point POINA = new Point(BUFFER.Coordinates[i]);
                    // Vertices within 0.06 of the curve lie on the cut along the band; only the
                    // outer edge of the piece is kept.
                    if (LINHA.Distance(POINA) > 0.06)
                    {
                        TBC.Add(BUFFER.Coordinates[i]);
                    }
                }
                List<Coordinate> CORDZ = new List<Coordinate>();
                // For each curve vertex, the nearest outer-edge vertex is picked. TBC then follows
                // the order of CURVE, with one entry per curve vertex.
                for (int i = 0; i < CURVE.Count; i++)
                {
                    double dzis = double.MaxValue;
                    Coordinate CYCLE = new Coordinate(0, 0);
                    for (int j = 0; j < TBC.Count; j++)
                    {
                        double dzi = CURVE[i].Distance(TBC[j]);
                        if (dzi < dzis)
                        {
                            dzis = dzi;
                            CYCLE = TBC[j];
                        }
                    }
                    // (0, 0) marks "no candidate found"; a candidate exactly at the origin is
                    // skipped too.
                    if (CYCLE != new Coordinate(0, 0))
                        CORDZ.Add(CYCLE);
                }
                TBC = CORDZ;
                LineString LINHAT = new LineString(TBC.ToArray());
                // Ends within 0.1 of each other mark a closed shape; if it also crosses itself,
                // the points go to AGE_REORDENA_COORDS.
                if (TBC[0].Distance(TBC.Last()) < 0.1)
                {
                    LineString LINHATC = new LineString(TBC.ToArray());
                    if (!LINHATC.IsSimple)
                    {
                        TBC = AGE_REORDENA_COORDS(TBC);
                    }
                }
                if (TBC.Count > 1)
                {
                    LineString LINHATu = new LineString(TBC.ToArray());
                    // 64 segments per quadrant keep the arc close to a true circle of radius
                    // RGiro.
                    BUFFER = LINHATu.Buffer(RGiro, 64);
                    if (BUFFER != null)
                    {
                        List<Coordinate> ICOORDs = BUFFER.Coordinates.ToList();
                        TBC = new List<Coordinate>();
                        for (int i = 0; i < ICOORDs.Count(); i++)
                        {
                            Point POINA = new Point(ICOORDs[i]);
                            if (LINHA.Distance(POINA) < 1.00)
                            {
                                TBC.Add(ICOORDs[i]);
                            }
                        }
                        LineString MLINE = new LineString(ICOORDs.ToArray());
                        // The buffer outline is clipped to the inner piece widened by 0.10,
                        // keeping the rounded part. It is then clipped against the shrunk field.
                        Geometry MINT = OFFSETGO.Intersection(MLINE);
                        Geometry DIFF2 = MINT.Difference(BUFFERO);
                        if (DIFF2 != null)
                        {
                            for (int i = 0; i < DIFF2.NumGeometries; i++)
                            {
                                OUTTER.Add(DIFF2.GetGeometryN(i).Coordinates.ToList());
                            }
                        }
                    }
                }
            }
            LineMerger MERGINGDATALINES = new LineMerger();
            List<LineString> MYLINES = new List<LineString>();
            foreach (List<Coordinate> COORDINATS in OUTTER)
            {
                LineString MYLINE = new LineString(COORDINATS.ToArray());
                MERGINGDATALINES.Add(MYLINE);
            }
            // LineMerger joins pieces sharing endpoints. Pieces still apart are chained onto the
            // first line, at whichever end is nearer.
            IList<Geometry> LINHASUNION = MERGINGDATALINES.GetMergedLineStrings();
            if (LINHASUNION.Count > 0)
            {
                OUTTER = new List<List<Coordinate>>();
                List<Coordinate> CORDSINI = LINHASUNION[0].Coordinates.ToList();
                for (int i = 1; i < LINHASUNION.Count; i++)
                {
                    List<Coordinate> COORDSTO = LINHASUNION[i].Coordinates.ToList();
                    // Pieces are placed at the end or the front without being reversed; their
                    // direction is kept.
                    if (COORDSTO[0].Distance(CORDSINI.Last()) < COORDSTO.Last().Distance(CORDSINI.Last()))
                    {
                        CORDSINI.AddRange(COORDSTO);
                    }
                    else
                    {
                        CORDSINI.InsertRange(0, COORDSTO);
                    }
                }
                OUTTER.Add(CORDSINI);
            }
            return OUTTER;
        }
    }
}
