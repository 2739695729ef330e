/*
 * Extension methods that branch on a Feature's GeometryType to read or rewrite its coordinates,
 * plus helpers for attributes and for building polygons. IsLatLong and FindUTMZone look at one
 * vertex only: the point itself, the first line vertex, or the first outer-ring vertex of the
 * first polygon. ToLatLong and ToUTM replace every vertex list of the feature in place and return
 * the same instance. Each branch casts with `as` to the subclass that matches GeometryType, so the
 * property and the runtime type must agree. CreateMultiPolygon builds polygons from boundary lists
 * and picks holes by a containment test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Teltano.FieldData;
using Teltano.Utils;

namespace Teltano.GeoAPI
{
    public static class FeatureExtensions
    {
        /// <summary>
        /// Checks if a Feature is with Latitude/Longitude coordinates
        /// </summary>
        /// <param name="Feature"></param>
        /// <returns></returns>
        public static bool IsLatLong(this Feature feature)
        {
            // A null feature counts as not lat/long, and any geometry type other than the four
            // handled ones also gives false.
            if (feature == null)
                return false;
            switch (feature.GeometryType)
            {
                case GeometryType.Point:
                    return (feature as Point).point.IsLatLong();
                case GeometryType.Line:
                    // Only the first vertex is tested, so a line is judged by its start point, and
                    // an empty Points list makes the indexer throw instead of returning false.
                    return (feature as Line).Points[0].IsLatLong();
                case GeometryType.Polygon:
                    return (feature as Polygon).OuterRing[0].IsLatLong();
                case GeometryType.MultiPolygon:
                    // This reaches through the first polygon's outer ring, so a MultiPolygon with
                    // no polygons, or one whose first outer ring is empty, throws on the index.
                    return (feature as MultiPolygon).Polygons[0].OuterRing[0].IsLatLong();
                default:
                    return false;
            }
        }
        /// <summary>
        /// Converts coordinates of a Feature from UTM to LatLong 
        /// </summary>
        /// <param name="Feature"></param>
        /// <param name="zoneNumber"></param>
        /// <param name="hemisphere"></param>
        /// <returns></returns>
        public static Feature ToLatLong(this Feature feature, int zoneNumber, string hemisphere)
        {
            // The feature is changed in place: each vertex list is replaced by the converted list
            // and the same object is returned, so any other reference to it also sees the
            // converted coordinates. Null input and unhandled types both give null.
            if (feature == null)
                return null;
            switch (feature.GeometryType)
            {
                case GeometryType.Point:
                    (feature as Point).point = (feature as Point).point.ToLatLong(zoneNumber, hemisphere);
                    return (feature as Point);
                case GeometryType.Line:
                    (feature as Line).Points = (feature as Line).Points.ToLatLong(zoneNumber, hemisphere);
                    return (feature as Line);
                case GeometryType.Polygon:
                    Polygon PL = feature as Polygon;
                    PL.OuterRing = PL.OuterRing.ToLatLong(zoneNumber, hemisphere);
                    // Holes are kept as Ring objects, so each Ring's Points list has to be
                    // converted separately. Without this loop the holes would keep their old
                    // coordinates while the outer ring changes.
                    foreach (var ring in PL.InnerRings)
                    {
                        ring.Points = ring.Points.ToLatLong(zoneNumber, hemisphere);
                    }
                    return PL;
                case GeometryType.MultiPolygon:
                    {
                        MultiPolygon MPL = feature as MultiPolygon;
                        // Every member polygon and all of its holes are converted with the one
                        // zone and hemisphere the caller passes in.
                        foreach (var PL1 in MPL.Polygons)
                        {
                            PL1.OuterRing = PL1.OuterRing.ToLatLong(zoneNumber, hemisphere);
                            foreach (var ring in PL1.InnerRings)
                            {
                                ring.Points = ring.Points.ToLatLong(zoneNumber, hemisphere);
                            }
                        }
                        return MPL;
                    }
                default:
                    return null;
            }
        }
        /// <summary>
        /// Converts coordinates of a Feature from LatLong to UTM
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public static Feature ToUTM(this Feature feature)
        {
            // This works like ToLatLong, with the same in-place replacement and the same instance
            // returned, but no zone is passed: each vertex list goes through ToUtm with false.
            if (feature == null)
                return null;
            switch (feature.GeometryType)
            {
                case GeometryType.Point:
                    (feature as Point).point = (feature as Point).point.ToUtm(false);
                    return (feature as Point);
                case GeometryType.Line:
                    (feature as Line).Points = (feature as Line).Points.ToUtm(false);
                    return (feature as Line);
                case GeometryType.Polygon:
                    Polygon PL = feature as Polygon;
                    PL.OuterRing = PL.OuterRing.ToUtm(false);
                    foreach (var ring in PL.InnerRings)
                    {
                        ring.Points = ring.Points.ToUtm(false);
                    }
                    return PL;
                case GeometryType.MultiPolygon:
                    {
                        MultiPolygon MPL = feature as MultiPolygon;
                        foreach (var PL1 in MPL.Polygons)
                        {
                            PL1.OuterRing = PL1.OuterRing.ToUtm(false);
                            foreach (var ring in PL1.InnerRings)
                            {
                                ring.Points = ring.Points.ToUtm(false);
                            }
                        }
                        return MPL;
                    }
                default:
                    return null;
            }
        }
        /// <summary>
        /// Finds and returns the zone and hemisphere of a Feature in UTM coordinates
        /// </summary>
        /// <param name="feature"></param>
        /// <param name="zoneNumber"></param>
        /// <param name="hemisphere"></param>
        /// <returns></returns>
        public static string FindUTMZone(this Feature feature, out int zoneNumber, out string hemisphere)
        {
            // The out values are set to 0 and an empty string before any return, so callers get
            // defined values even for a null feature or an unhandled type, where the returned
            // string is null.
            zoneNumber = 0;
            hemisphere = "";
            if (feature == null)
                return null;
            switch (feature.GeometryType)
            {
                case GeometryType.Point:
                    return (feature as Point).point.FindUTMZone(out zoneNumber, out hemisphere);
                case GeometryType.Line:
                    // Zone and hemisphere come from one vertex only, so a feature that crosses a
                    // zone boundary is reported in its first vertex's zone.
                    return (feature as Line).Points[0].FindUTMZone(out zoneNumber, out hemisphere);
                case GeometryType.Polygon:
                    return (feature as Polygon).OuterRing[0].FindUTMZone(out zoneNumber, out hemisphere);
                case GeometryType.MultiPolygon:
                    return (feature as MultiPolygon).Polygons[0].OuterRing[0].FindUTMZone(out zoneNumber, out hemisphere); ;
                default:
                    return null;
            }
        }
        /// <summary>
        /// Check if a Elev(Altitude) exists within the attribute names of a Feature
        /// </summary>
        /// <param name="ft"></param>
        /// <returns></returns>
        public static bool ElevAttExists(this Feature ft)
        {
            bool found = false;
            List<string> LAttNames = ft.GetAttributesNames();
            List<string> possibleAttName = new List<string>() { "elev", "alt", "height" };
            // Attribute names are scanned in order, and each one is passed with the keywords elev,
            // alt and height to ContainsAny using an invariant-culture, case-insensitive
            // comparison. The first hit ends the loop, and a feature with no attribute names gives
            // false.
            for (int i = 0; i < LAttNames.Count; i++)
            {
                if (LAttNames[i].ContainsAny(possibleAttName, StringComparison.InvariantCultureIgnoreCase))
                {
                    found = true;
                    break;
                }
            }
            return found;
        }
        /// <summary>
        /// Generate a MultiPolygon based on a list of exterior and interior boundaries of a column 
        /// </summary>
        /// <param name="lBndExt"></param>
        /// <param name="lBndInt"></param>
        /// <returns></returns>
        public static MultiPolygon CreateMultiPolygon(this List<Boundary> lBndExt, List<Boundary> lBndInt)
        {
            // Each exterior boundary becomes one polygon, in input order.
            MultiPolygon MPolygon = new MultiPolygon();
            foreach (Boundary pl in lBndExt)
            {
                Polygon PL = new Polygon() { OuterRing = pl.Points };
                // Every exterior boundary receives the interior boundaries that lie inside it as
                // holes, and the Ring objects share the Boundary point lists rather than copying
                // them.
                if (lBndInt.Count > 0)
                {
                    List<Ring> LRings = new List<Ring>();
                    // The outer polygon is converted once per exterior boundary, so every
                    // candidate hole is tested against the same converted shape.
                    var outer = PL.To_NTS_Geometry();
                    foreach (Boundary bnd in lBndInt)
                    {
                        var inner = new Polygon() { OuterRing = bnd.Points }.To_NTS_Geometry();
                        // A hole is skipped without notice if either conversion yields null or if
                        // it is not contained in this exterior. An interior boundary that lies in
                        // no exterior ends up in no polygon, and one contained in two exteriors is
                        // added to both.
                        if (outer == null || inner == null || !outer.Contains(inner))
                            continue;
                        Ring R = new Ring() { Points = bnd.Points };
                        LRings.Add(R);
                    }
                    PL.InnerRings = LRings;
                }
                MPolygon.Polygons.Add(PL);
            }
            // Zero polygons can only come from an empty lBndExt, and in that case a bare Exception
            // is thrown instead of returning an empty MultiPolygon.
            if (MPolygon.Polygons.Count == 0)
                throw new Exception();
            return MPolygon;
        }
    }
}
