/*
 * Builds strip-shaped coverage polygons along a path of points, compares nested coordinate lists,
 * and defines the Feature classes these routines work with. Both ToCoverage overloads project
 * lat/long input to UTM and walk the points once, emitting one four-corner polygon per point. Each
 * polygon runs from a centre point behind the current point to one halfway toward the next, with
 * corners width/2 to each side at angle ±π/2. The corners are converted back using the zone of the
 * first point. Each Feature subclass constructor calls NewFeature, so at creation GeometryType
 * matches the concrete class and Attributes is an empty list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Teltano.FieldData;

namespace Teltano.GeoAPI
{
    public static class GeometryExtensions
    {

        /// <summary>
        /// Converts a list of points into a list of polygons (coverage) of fixed width using the angle bysector between two points
        /// </summary>
        /// <param name="LPTS"></param>
        /// <param name="width">Width in meters</param>
        /// <param name="maxDist">Max distance allowed between two points (m)</param>
        /// <returns></returns>
        public static List<Polygon> ToCoverage(this List<FieldData.Point> LPTS, double width, double? maxDist = null)
        {
            // A null or non-positive maxDist means no gap limit. A positive value splits the path
            // wherever two consecutive points are farther apart than that.
            double MAXDist = double.MaxValue;
            if (maxDist != null && maxDist > 0)
                MAXDist = (double)maxDist;
            List<Polygon> LPOL = new List<Polygon>();
            // Fewer than two points give an empty list, because no segment angle can be formed.
            if (LPTS.Count >= 2)
            {
                // The coordinate system of the whole list is decided by its first point, and that
                // point's zone and hemisphere are used to convert every corner back. For projected
                // input, zone 0 and hemi "S" are never read.
                bool isLatLong = LPTS[0].IsLatLong();
                int zoneNumber = 0; string hemi = "S";
                if (isLatLong)
                {
                    LPTS[0].FindUTMZone(out zoneNumber, out hemi);
                }
                // This state is carried across iterations. PT_CEN is the start of the current quad
                // on the path and PT_ATU1 is its end, the _I and _F pairs are its start and end
                // corners on the two sides, and angle and dist hold the last segment that passed
                // the gap test.
                FieldData.Point PT_ANT = null;
                FieldData.Point PT_CEN = null;
                FieldData.Point PT_TRA_I = null;
                FieldData.Point PT_DIA_I = null;
                FieldData.Point PT_TRA_F = null;
                FieldData.Point PT_DIA_F = null;
                FieldData.Point PT_ATU = null;
                FieldData.Point PT_ATU1 = null;
                double angle = 0.0;
                double dist = 0.0;
                for (int i = 0; i < LPTS.Count; i++)
                {
                    if (isLatLong)
                        PT_ANT = LPTS[i].ToUtm(false);
                    else
                        PT_ANT = LPTS[i];
                    if (i < LPTS.Count - 1)
                    {
                        if (isLatLong)
                            PT_ATU = LPTS[i + 1].ToUtm(false);
                        else
                            PT_ATU = LPTS[i + 1];
                        // When the next point is too far away, PT_ATU becomes null to mark the end
                        // of a run, and angle and dist keep the previous segment's values. The
                        // quad for this point is then shaped by that earlier segment, and the same
                        // happens for the last point.
                        if (PT_ANT.Distance(PT_ATU) <= MAXDist)
                        {
                            dist = PT_ANT.Distance(PT_ATU);
                            angle = PT_ANT.Angle(PT_ATU);
                        }
                        else
                            PT_ATU = null;
                    }
                    else
                        PT_ATU = null;
                    // At the start of a run, PT_CEN is computed from PT_ANT using angle+π and
                    // dist/2. Inside a run it is the previous quad's end point, so consecutive
                    // quads meet. For example, with points 10 m apart every centre offset is
                    // dist/2 = 5.
                    if (PT_CEN == null)
                    {
                        PT_CEN = FieldData.PointExtension.CalculateCoordinate(angle + Math.PI, dist / 2.0, PT_ANT);
                    }
                    else
                    {
                        PT_CEN = PT_ATU1;
                    }
                    // PT_ATU1 uses the current angle and half the current segment length; it is
                    // the end of this quad and the start of the next one.
                    PT_ATU1 = FieldData.PointExtension.CalculateCoordinate(angle, dist / 2.0, PT_ANT);
                    // Inside a run, the start corners reuse the previous quad's end corners
                    // instead of being recomputed with the new angle. A change of direction
                    // therefore bends the strip without leaving gaps between neighbouring quads.
                    if (PT_TRA_I == null)
                    {
                        PT_TRA_I = FieldData.PointExtension.CalculateCoordinate(angle - Math.PI / 2, width / 2.0, PT_CEN);
                    }
                    else
                    {
                        PT_TRA_I = PT_TRA_F;
                    }
                    if (PT_DIA_I == null)
                    {
                        PT_DIA_I = FieldData.PointExtension.CalculateCoordinate(angle + Math.PI / 2, width / 2.0, PT_CEN);
                    }
                    else
                    {
                        PT_DIA_I = PT_DIA_F;
                    }
                    // End corners are placed width/2 from PT_ATU1 at angle ±π/2, so with width 4
                    // each corner is offset by 2.
                    PT_DIA_F = FieldData.PointExtension.CalculateCoordinate(angle + Math.PI / 2, width / 2.0, PT_ATU1);
                    PT_TRA_F = FieldData.PointExtension.CalculateCoordinate(angle - Math.PI / 2, width / 2.0, PT_ATU1);

                    // The order TRA_I, DIA_I, DIA_F, TRA_F goes around the quad because the TRA
                    // and DIA corners lie on opposite sides. The ring is not closed by repeating
                    // its first point.
                    if (isLatLong)
                    {
                        LPOL.Add(new Polygon()
                        {
                            OuterRing = new List<FieldData.Point>() {
                                PT_TRA_I.ToLatLong(zoneNumber, hemi),
                                PT_DIA_I.ToLatLong(zoneNumber, hemi),
                                PT_DIA_F.ToLatLong(zoneNumber, hemi),
                                PT_TRA_F.ToLatLong(zoneNumber, hemi),
                            }
                        });
                    }
                    else
                    {
                        LPOL.Add(new Polygon()
                        {
                            OuterRing = new List<FieldData.Point>() {
                                PT_TRA_I,
                                PT_DIA_I,
                                PT_DIA_F,
                                PT_TRA_F,
                            }
                        });
                    }
                    // Clearing the start state makes the next point open a new run with freshly
                    // computed start corners. This is what leaves a break in coverage where
                    // maxDist was exceeded.
                    if (PT_ATU == null)
                    {
                        PT_DIA_I = null;
                        PT_TRA_I = null;
                        PT_CEN = null;
                    }
                }
            }

            return LPOL;
        }
        /// <summary>
        /// Converts a list of points into a list of polygons (coverage) of variable width using the angle bysector between two points
        /// </summary>
        /// <param name="LPTS"></param>
        /// <param name="LWidth">Width in meters</param>
        /// <param name="maxDist">Max distance allowed between two points (m)</param>
        /// <returns></returns>
        public static List<Polygon> ToCoverage(this List<FieldData.Point> LPTS, List<double> LWidth, double? maxDist = null)
        {
            // This follows the same walk as the fixed-width overload; the only difference is that
            // width is looked up for each point.
            double MAXDist = double.MaxValue;
            if (maxDist != null && maxDist > 0)
                MAXDist = (double)maxDist;
            List<Polygon> LPOL = new List<Polygon>();
            if (LPTS.Count >= 2)
            {
                bool isLatLong = LPTS[0].IsLatLong();
                int zoneNumber = 0; string hemi = "S";
                if (isLatLong)
                {
                    LPTS[0].FindUTMZone(out zoneNumber, out hemi);
                }
                FieldData.Point PT_ANT = null;
                FieldData.Point PT_CEN = null;
                FieldData.Point PT_TRA_I = null;
                FieldData.Point PT_DIA_I = null;
                FieldData.Point PT_TRA_F = null;
                FieldData.Point PT_DIA_F = null;
                FieldData.Point PT_ATU = null;
                FieldData.Point PT_ATU1 = null;
                double angle = 0.0;
                double dist = 0.0;
                for (int i = 0; i < LPTS.Count; i++)
                {
                    // LWidth is indexed by point position, so it needs at least as many entries as
                    // LPTS or the indexer throws.
                    double width = LWidth[i];
                    if (isLatLong)
                        PT_ANT = LPTS[i].ToUtm(false);
                    else
                        PT_ANT = LPTS[i];
                    if (i < LPTS.Count - 1)
                    {
                        if (isLatLong)
                            PT_ATU = LPTS[i + 1].ToUtm(false);
                        else
                            PT_ATU = LPTS[i + 1];
                        if (PT_ANT.Distance(PT_ATU) <= MAXDist)
                        {
                            dist = PT_ANT.Distance(PT_ATU);
                            angle = PT_ANT.Angle(PT_ATU);
                        }
                        else
                            PT_ATU = null;
                    }
                    else
                        PT_ATU = null;
                    if (PT_CEN == null)
                    {
                        PT_CEN = FieldData.PointExtension.CalculateCoordinate(angle + Math.PI, dist / 2.0, PT_ANT);
                    }
                    else
                    {
                        PT_CEN = PT_ATU1;
                    }
                    PT_ATU1 = FieldData.PointExtension.CalculateCoordinate(angle, dist / 2.0, PT_ANT);
                    // Because the start corners are copied from the previous quad, a quad's start
                    // edge keeps the previous point's width and only its end edge uses this
                    // point's width, so a width change tapers across one quad. At the start of a
                    // run, both edges use this point's width.
                    if (PT_TRA_I == null)
                    {
                        PT_TRA_I = FieldData.PointExtension.CalculateCoordinate(angle - Math.PI / 2, width / 2.0, PT_CEN);
                    }
                    else
                    {
                        PT_TRA_I = PT_TRA_F;
                    }
                    if (PT_DIA_I == null)
                    {
                        PT_DIA_I = FieldData.PointExtension.CalculateCoordinate(angle + Math.PI / 2, width / 2.0, PT_CEN);
                    }
                    else
                    {
                        PT_DIA_I = PT_DIA_F;
                    }
                    PT_DIA_F = FieldData.PointExtension.CalculateCoordinate(angle + Math.PI / 2, width / 2.0, PT_ATU1);
                    PT_TRA_F = FieldData.PointExtension.CalculateCoordinate(angle - Math.PI / 2, width / 2.0, PT_ATU1);

                    if (isLatLong)
                    {
                        LPOL.Add(new Polygon()
                        {
                            OuterRing = new List<FieldData.Point>() {
                                PT_TRA_I.ToLatLong(zoneNumber, hemi),
                                PT_DIA_I.ToLatLong(zoneNumber, hemi),
                                PT_DIA_F.ToLatLong(zoneNumber, hemi),
                                PT_TRA_F.ToLatLong(zoneNumber, hemi),
                            }
                        });
                    }
                    else
                    {
                        LPOL.Add(new Polygon()
                        {
                            OuterRing = new List<FieldData.Point>() {
                                PT_TRA_I,
                                PT_DIA_I,
                                PT_DIA_F,
                                PT_TRA_F,
                            }
                        });
                    }
                    // This is the same run reset as in the fixed-width overload: clearing the
                    // state starts a fresh strip at the next point.
                    if (PT_ATU == null)
                    {
                        PT_DIA_I = null;
                        PT_TRA_I = null;
                        PT_CEN = null;
                    }
                }
            }

            return LPOL;
        }

        /// <summary>
        /// Checks if list of doubles are identical
        /// </summary>
        /// <param name="l1"></param>
        /// <param name="l2"></param>
        /// <returns></returns>
        public static bool IsGeometryIdentical(this List<double> l1, List<double> l2)
        {
            // SequenceEqual already fails on different lengths; the Count test only returns early.
            // Values use exact double equality, so 0.1+0.2 and 0.3 differ, while two NaN values
            // count as equal.
            if (l1.Count != l2.Count)
                return false;
            if (!l1.SequenceEqual(l2))
                return false;
            return true;
        }
        /// <summary>
        /// Checks if 2 geometries are identical
        /// </summary>
        /// <param name="L1"></param>
        /// <param name="L2"></param>
        /// <returns></returns>
        public static bool IsGeometryIdentical(this List<List<double>> l1, List<List<double>> l2)
        {
            // Coordinate lists are compared position by position, so the same vertices in a
            // different order or from a different start point count as different.
            if (l1.Count != l2.Count)
                return false;
            for (int i = 0; i < l1.Count; i++)
            {
                List<double> L1_TMP = l1[i];
                List<double> L2_TMP = l2[i];
                if (!L1_TMP.SequenceEqual(L2_TMP))
                    return false;
            }
            return true;
        }
        /// <summary>
        /// Checks if 2 geometries are identical
        /// </summary>
        /// <param name="L1"></param>
        /// <param name="L2"></param>
        /// <returns></returns>
        public static bool IsGeometryIdentical(this List<List<List<double>>> l1, List<List<List<double>>> l2)
        {
            // Both the ring count and each ring's vertex count must match before coordinates are
            // compared, and the first mismatch returns false.
            if (l1.Count != l2.Count)
                return false;
            for (int i = 0; i < l1.Count; i++)
            {
                List<List<double>> L1_TMP = l1[i];
                List<List<double>> L2_TMP = l2[i];
                if (L1_TMP.Count != L2_TMP.Count)
                    return false;
                for (int j = 0; j < L1_TMP.Count; j++)
                {
                    List<double> ll1 = L1_TMP[j];
                    List<double> ll2 = L2_TMP[j];
                    if (!ll1.SequenceEqual(ll2))
                        return false;
                }
            }
            return true;
        }
    }

    /// <summary>
    /// GeometryType is the value the extension methods switch on before casting. It has a public
    /// setter, yet it must stay in step with the runtime subclass.
    /// </summary>
    public abstract class Feature
    {
        /// <summary>
        /// Gets or sets the geometry type
        /// </summary>
        public GeometryType GeometryType { get; set; }
        /// <summary>
        /// Gets or sets the attributes
        /// </summary>
        public List<Attribute> Attributes { get; set; }

        /// <summary>
        /// Replaces Attributes with a new empty list and sets the type. Every subclass in this file
        /// calls it first in its constructor.
        /// </summary>
        internal virtual void NewFeature(GeometryType geometryType)
        {
            Attributes = new List<Attribute>();
            this.GeometryType = geometryType;
        }

        ///<summary>
        ///Gets an attribute by position
        ///</summary>
        ///<param name="pos">The position of the attribute within the attribute collection</param>
        ///<returns></returns>
        public virtual Attribute GetAttribute(int pos)
        {
            // This is a positional lookup through ElementAt, so a position outside the list throws
            // instead of returning null.
            return Attributes.ElementAt(pos);
        }

        ///<summary>
        ///Gets an attribute by name
        ///The comparison is not case sensitive
        ///</summary>
        ///<param name="name">The attribute name</param>
        ///<returns></returns>
        public virtual Attribute GetAttribute(string name)
        {
            // Both names are upper-cased with invariant rules, and the first match is returned, or
            // null if none matches. A null name, or an attribute whose Name is null, throws.
            return Attributes.FirstOrDefault(x => x.Name.ToUpperInvariant() == name.ToUpperInvariant());
        }
    }

    public class Point : Feature
    {
        /// <summary>
        /// The property holds the FieldData coordinate, while this class is the Feature wrapper
        /// that carries attributes and GeometryType.
        /// </summary>
        public FieldData.Point point { get; set; }
        public Point()
        {
            NewFeature(GeometryType.Point);
            this.point = new FieldData.Point();
        }
    }
    public class Line : Feature
    {
        public List<FieldData.Point> Points { get; set; }
        public Line()
        {
            NewFeature(GeometryType.Line);
            this.Points = new List<FieldData.Point>();
        }

    }
    public class MultiPolygon : Feature
    {
        /// <summary>
        /// Member polygons are full Polygon features, each with its own attribute list, apart from
        /// the MultiPolygon's own attributes.
        /// </summary>
        public List<Polygon> Polygons { get; set; }
        public MultiPolygon()
        {
            NewFeature(GeometryType.MultiPolygon);
            this.Polygons = new List<Polygon>();
        }
    }
    public class Polygon : Feature
    {
        /// <summary>
        /// OuterRing is a plain vertex list while holes are Ring objects, which is why the
        /// conversion methods handle the two separately.
        /// </summary>
        public List<FieldData.Point> OuterRing { get; set; }
        public List<Ring> InnerRings { get; set; }

        public Polygon()
        {
            NewFeature(GeometryType.Polygon);
            this.OuterRing = new List<FieldData.Point>();
            this.InnerRings = new List<Ring>();
        }
    }

    /// <summary>
    /// Ring is not a Feature: it carries only a vertex list, with no attributes or GeometryType.
    /// </summary>
    public class Ring
    {
        public List<FieldData.Point> Points { get; set; }
        public Ring()
        {
            this.Points = new List<FieldData.Point>();
        }
    }
}
