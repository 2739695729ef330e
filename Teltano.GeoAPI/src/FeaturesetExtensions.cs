/*
 * Converts a field record's boundaries, headlands, adaptive lines, AB curves, AB lines and flags
 * into DotSpatial-style featuresets, and adds helpers that reshape featuresets. The helpers split
 * one featureset into size-limited chunks, merge runs of compatible featuresets, and turn point
 * sets into lines or coverage polygons. AddElevationAtt adds elevation attributes, using
 * GetFeature for typed access to the first feature and ElevAttExists as a guard. All members are
 * static, and none of them keeps state between calls. Reprojection between EPSG codes is done
 * through CS_Convertion whenever the input and output codes differ.
 */
using DotSpatial.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using Teltano.FieldData;
using Teltano.Utils;

namespace Teltano.GeoAPI
{
    public static class FeaturesetExtensions
    {
        /// <summary>
        /// Returns the feature at pos, cast to the concrete class that matches its GeometryType.
        /// The result is dynamic, so callers can assign it straight to a Point, Line, Polygon or
        /// MultiPolygon variable. A null feature list or an index past the end gives null instead
        /// of throwing.
        /// </summary>
        public static dynamic GetFeature(this Featureset fs, int pos)
        {
            if (fs.Features == null) return null;
            if (pos >= fs.Features.Count) return null;

            Feature f = fs.Features[pos];

            // The `as` casts give null when the stored object is not really of the class its
            // GeometryType names. Any other geometry type comes back as the plain Feature.
            switch (f.GeometryType)
            {
                case GeometryType.Point:
                    return f as Point;
                case GeometryType.Line:
                    return f as Line;
                case GeometryType.Polygon:
                    return f as Polygon;
                case GeometryType.MultiPolygon:
                    return f as MultiPolygon;
                default:
                    return f;
            }
        }
        /// <summary>
        /// Cuts the feature list into consecutive featuresets of at most maxFeatures features each.
        /// Every chunk copies the source's geometry type, CoordinateType and EPSG.
        /// </summary>
        public static List<Featureset> Split(this Featureset fs, int maxFeatures)
        {
            // A null input comes back as a one-element list that holds null, not as an empty list.
            if (fs == null) return new List<Featureset>() { fs };

            List<Featureset> LFS = new List<Featureset>();

            int count = fs.Features.Count;

            // When the count is below the limit, the original instance is returned inside the
            // list, not a copy. A count equal to the limit goes through the loop and yields one
            // new featureset.
            if (count < maxFeatures) return new List<Featureset>() { fs };

            int start = 0;

            // Each pass takes either a full chunk or the remainder. For example, 25 features with
            // maxFeatures 10 give chunks of 10, 10 and 5, with start advancing 0 → 10 → 20 → 25.
            while (start < count)
            {
                int rem = 0;
                if ((count - start) >= maxFeatures)
                {
                    rem = maxFeatures;
                }
                else
                {
                    rem = (count - start);
                }

                Featureset f = new Featureset(fs.GeometryType)
                {
                    CoordinateType = fs.CoordinateType,
                    EPSG = fs.EPSG
                };

                // GetRange copies only the list, so each chunk holds the same feature objects as
                // the source.
                f.Features.AddRange(fs.Features.GetRange(start, rem));

                start += rem;

                LFS.Add(f);
            }

            return LFS;
        }
        /// <summary>
        /// Concatenates runs of adjacent featuresets that share geometry type, CoordinateType and
        /// EPSG. When identicalAttsOnly is set, a run also needs the same ordered attribute names.
        /// Input order is kept, and only neighbours are compared, so equal featuresets separated by
        /// a different one stay apart.
        /// </summary>
        public static List<Featureset> Merge(this List<Featureset> LFS, bool identicalAttsOnly = false)
        {
            if (LFS == null) return null;

            // A single-element input returns the same list instance. An empty list skips the loop
            // and yields a new empty list.
            if (LFS.Count == 1) return LFS;

            List<Featureset> LR = new List<Featureset>();

            List<string> attsNames1 = new List<string>();
            List<string> attsNames2 = new List<string>();

            // Accumulates features for the run being built. It becomes the Features list of the
            // flushed featureset and is then replaced, so each output owns its own list.
            List<dynamic> L = new List<dynamic>();

            Featureset fs1 = null;
            Featureset fs2 = null;

            // Sliding window: fs1 is the current featureset and fs2 is the next one. At each step,
            // the run is flushed or continued depending on whether fs2 is compatible with fs1.
            for (int i = 0; i < LFS.Count; i++)
            {
                if (i == 0)
                {
                    fs1 = LFS[i];

                    if (fs1.Features.Count > 0)
                    {
                        attsNames1 = ((Feature)fs1.Features[0]).GetAttributesNames();
                    }
                    else
                    {
                        attsNames1 = new List<string>();
                    }
                }

                else
                {
                    // The previous step's lookahead becomes the current item, which avoids reading
                    // attribute names twice.
                    fs1 = fs2;
                    attsNames1 = attsNames2;
                }

                if (fs1.Features.Count > 0)
                {
                    L.AddRange(fs1.Features);
                }

                // The last item has no successor, so fs2 is null and the final run is always
                // flushed below.
                if (i < LFS.Count - 1) fs2 = LFS[i + 1];
                else fs2 = null;

                if (fs2 != null)
                {
                    if (fs2.Features.Count > 0)
                    {
                        // Attribute names are read from the first feature only. An empty
                        // featureset counts as having no attribute names.
                        attsNames2 = ((Feature)fs2.Features[0]).GetAttributesNames();
                    }
                    else
                    {
                        attsNames2 = new List<string>();
                    }

                    // All three properties must match for fs2 to join the current run. If
                    // identicalAttsOnly is off, matching these alone keeps the run open.
                    if (fs1.GeometryType == fs2.GeometryType
                        & fs1.CoordinateType == fs2.CoordinateType
                        & fs1.EPSG == fs2.EPSG)
                    {
                        if (identicalAttsOnly)
                        {
                            // Only a differing name sequence (same names in another order also
                            // differ) closes the run here. Matching names let the run continue.
                            if (!attsNames1.SequenceEqual(attsNames2))
                            {

                                Featureset fs = new Featureset(fs1.GeometryType)
                                {
                                    CoordinateType = fs1.CoordinateType,
                                    EPSG = fs1.EPSG,
                                    Features = L
                                };
                                LR.Add(fs);
                                L = new List<dynamic>();
                            }
                        }
                    }
                    else
                    {
                        // The flushed featureset takes its metadata from fs1, the last member of
                        // the run.
                        Featureset fs = new Featureset(fs1.GeometryType)
                        {
                            CoordinateType = fs1.CoordinateType,
                            EPSG = fs1.EPSG,
                            Features = L
                        };
                        LR.Add(fs);
                        L = new List<dynamic>();
                    }
                }
                else
                {
                    // End of the input: whatever has accumulated becomes the last output
                    // featureset.
                    Featureset fs = new Featureset(fs1.GeometryType)
                    {
                        CoordinateType = fs1.CoordinateType,
                        EPSG = fs1.EPSG,
                        Features = L
                    };
                    LR.Add(fs);
                    L = new List<dynamic>();
                }
            }

            // For example, [Point/4326, Point/4326, Line/4326] gives two featuresets: one with the
            // features of the first two, and one with the line's features.
            return LR;
        }

        /// <summary>
        /// Convenience overload: no internal subtraction, no grouping, no rate and no adaptive
        /// colours.
        /// </summary>
        public static (Featureset, Featureset, Featureset, Featureset, List<Featureset>, Featureset, Featureset, Featureset) ToFeatureset(this Field field, int CSIn = 4326, int CSOut = 4326, bool atts = false)
        {
            return field.ToFeatureset(false, false, false, null, false, CSIn, CSOut, atts);
        }
        /// <summary>
        /// Same as the overload above, but with the adaptive colour option exposed.
        /// </summary>
        public static (Featureset, Featureset, Featureset, Featureset, List<Featureset>, Featureset, Featureset, Featureset) ToFeatureset(this Field field, int CSIn = 4326, int CSOut = 4326, bool atts = false, bool addAdaptivecolors = false)
        {
            return field.ToFeatureset(false, false, false, null, addAdaptivecolors, CSIn, CSOut, atts);
        }

        /// <summary>
        /// Builds every output from the field in a fixed tuple order: external boundaries, internal
        /// boundaries, the two headland sets, one featureset per adaptive group, AB curves, AB
        /// lines, then flags. Any part the field lacks stays null. Every created featureset gets
        /// EPSG set to CSOut, and coordinates are reprojected only when CSIn and CSOut differ.
        /// </summary>
        public static (Featureset, Featureset, Featureset, Featureset, List<Featureset>, Featureset, Featureset, Featureset) ToFeatureset(this Field field, bool subtractInternals, bool addInternals, bool groupBoundaries, double? rate, bool addAdaptivecolors = false, int CSIn = 4326, int CSOut = 4326, bool atts = false)
        {
            Featureset fsm_i = null;
            Featureset fsm_e = null;
            Featureset fsm_d = null;
            Featureset fsm_t = null;

            List<Featureset> LFS_a = null;

            Featureset fsl_ab = null;
            Featureset fsl_abl = null;
            Featureset fsp_f = null;


            // A null field yields a tuple of eight nulls rather than an exception.
            if (field == null) return (fsm_e, fsm_i, fsm_t, fsm_d, LFS_a, fsl_ab, fsl_abl, fsp_f);

            // Boundaries are grouped by type and ordered by key, so the subtract branch can look
            // for the External group at index 0.
            var LBdc = field.Boundaries
            .GroupBy(x => x.Type)
            .OrderBy(x => x.Key)
            .ToList();

            if (LBdc.Count > 0)
            {
                // Without subtraction, every boundary becomes its own one-polygon MultiPolygon in
                // either the external or the internal set, with no holes cut.
                if (!subtractInternals)
                {
                    foreach (var bltype in LBdc)
                    {
                        if (bltype.Key == Boundary.BoundaryType.External)
                        {
                            fsm_e = new Featureset(GeometryType.MultiPolygon);
                            fsm_e.EPSG = CSOut;
                        }
                        else
                        {
                            fsm_i = new Featureset(GeometryType.MultiPolygon);
                            fsm_i.EPSG = CSOut;
                        }

                        // Grouping by name only decides the NAME attribute value. Each boundary in
                        // a name group still becomes a separate feature.
                        var LBns = bltype.ToList().GroupBy(x => x.Name).ToList();

                        foreach (var bnames in LBns)
                        {
                            var LBpolys = bnames.ToList();
                            foreach (var boundary in LBpolys)
                            {
                                List<Teltano.FieldData.Point> LPdc = new List<Teltano.FieldData.Point>();

                                // Points are used as they are when no reprojection is needed, so
                                // the feature shares the boundary's point list.
                                if (CSIn == CSOut)
                                {
                                    LPdc = boundary.Points;
                                }
                                else
                                {
                                    LPdc = CS_Convertion.Reproject(boundary.Points, CSIn, CSOut);
                                }

                                List<Teltano.GeoAPI.Attribute> LATT2 = new List<Teltano.GeoAPI.Attribute>();
                                if (atts)
                                {
                                    LATT2.Add(new Teltano.GeoAPI.Attribute("CLIENT", field.ClientName));
                                    LATT2.Add(new Teltano.GeoAPI.Attribute("FARM", field.FarmName));
                                    LATT2.Add(new Teltano.GeoAPI.Attribute("FIELD", field.FieldName));
                                    LATT2.Add(new Teltano.GeoAPI.Attribute("NAME", bnames.Key));
                                }
                                // A RATE comes from the boundary's own rate first. Otherwise it
                                // falls back to the rate argument for external boundaries and 0
                                // for other types. If both are null, no RATE attribute is added.
                                if (boundary.Rate != null)
                                {
                                    LATT2.Add(new Teltano.GeoAPI.Attribute("RATE", boundary.Rate));
                                }
                                else if (rate != null)
                                {
                                    if (bltype.Key == Boundary.BoundaryType.External)
                                    {
                                        LATT2.Add(new Teltano.GeoAPI.Attribute("RATE", rate));
                                    }
                                    else
                                    {
                                        LATT2.Add(new Teltano.GeoAPI.Attribute("RATE", 0));
                                    }
                                }

                                MultiPolygon mplg = new MultiPolygon()
                                {
                                    Polygons = new List<Polygon>() {
                                    new Polygon()
                                    {
                                            OuterRing = LPdc,
                                    } },
                                    Attributes = LATT2,
                                };

                                if (bltype.Key == Boundary.BoundaryType.External)
                                {
                                    fsm_e.AddFeature(mplg);
                                }
                                else
                                {
                                    fsm_i.AddFeature(mplg);
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Subtraction only runs when the first group is External. Otherwise neither
                    // boundary set is built, and both stay null.
                    if (LBdc?.Count > 0 && LBdc[0].Key == Boundary.BoundaryType.External)
                    {
                        fsm_e = new Featureset(GeometryType.MultiPolygon);
                        fsm_e.EPSG = CSOut;

                        MultiPolygon mp = null;

                        // With exactly two type groups, the second group's boundaries are passed
                        // to CreateMultiPolygon alongside the external ones. With one group, an
                        // empty list is passed.
                        if (LBdc.Count == 2)
                        {
                            mp = LBdc[0].ToList().CreateMultiPolygon(LBdc[1].ToList());
                        }
                        else
                        {
                            mp = LBdc[0].ToList().CreateMultiPolygon(new List<Boundary>());
                        }

                        // Grouping yields a single MultiPolygon feature. Without grouping, each
                        // polygon of the built shape becomes a separate feature.
                        bool? groupbds = false;

                        if (groupBoundaries)
                        {
                            groupbds = true;
                        }

                        if (groupbds == true)
                        {
                            // The grouped feature takes its NAME and RATE from the first external
                            // boundary only. The rate argument is the fallback.
                            var LB = LBdc[0].ToList();

                            List<Teltano.GeoAPI.Attribute> LATT2 = new List<Teltano.GeoAPI.Attribute>();
                            if (atts)
                            {
                                LATT2.Add(new Teltano.GeoAPI.Attribute("CLIENT", field.ClientName));
                                LATT2.Add(new Teltano.GeoAPI.Attribute("FARM", field.FarmName));
                                LATT2.Add(new Teltano.GeoAPI.Attribute("FIELD", field.FieldName));
                                LATT2.Add(new Teltano.GeoAPI.Attribute("NAME", LB[0].Name));
                            }
                            if (LB[0].Rate != null)
                            {
                                LATT2.Add(new Teltano.GeoAPI.Attribute("RATE", LB[0].Rate));
                            }
                            else if (rate != null)
                            {
                                LATT2.Add(new Teltano.GeoAPI.Attribute("RATE", rate));
                            }
                            mp.Attributes = LATT2;
                            fsm_e.AddFeature(mp);
                        }
                        else
                        {
                            var LB = LBdc[0].ToList();

                            // Polygon i takes NAME and RATE from external boundary i. This relies
                            // on CreateMultiPolygon returning its polygons in boundary order, with
                            // no more polygons than boundaries.
                            for (int i = 0; i < mp.Polygons.Count; i++)
                            {
                                Polygon poly = mp.Polygons[i];

                                List<Teltano.GeoAPI.Attribute> LATT2 = new List<Teltano.GeoAPI.Attribute>();
                                if (atts)
                                {
                                    LATT2.Add(new Teltano.GeoAPI.Attribute("CLIENT", field.ClientName));
                                    LATT2.Add(new Teltano.GeoAPI.Attribute("FARM", field.FarmName));
                                    LATT2.Add(new Teltano.GeoAPI.Attribute("FIELD", field.FieldName));
                                    LATT2.Add(new Teltano.GeoAPI.Attribute("NAME", LB[i].Name));
                                }
                                if (LB[i].Rate != null)
                                {
                                    LATT2.Add(new Teltano.GeoAPI.Attribute("RATE", LB[i].Rate));
                                }
                                else if (rate != null)
                                {
                                    LATT2.Add(new Teltano.GeoAPI.Attribute("RATE", rate));
                                }
                                poly.Attributes = LATT2;

                                fsm_e.AddFeature(poly);
                            }
                        }

                        // The external set is reprojected as a whole, because CreateMultiPolygon
                        // worked on raw input coordinates. This has to happen before internals are
                        // added to it below, or their already reprojected points would be
                        // converted twice.
                        if (CSIn != CSOut)
                        {
                            fsm_e = CS_Convertion.Reproject(fsm_e, CSIn, CSOut);
                        }

                        // Internal boundaries go to their own set only when the second type group
                        // exists. Their points are reprojected one boundary at a time.
                        if (LBdc.Count == 2)
                        {
                            fsm_i = new Featureset(GeometryType.MultiPolygon);
                            fsm_i.EPSG = CSOut;

                            bool? groupbds2 = false;

                            if (groupBoundaries)
                            {
                                groupbds2 = true;
                            }

                            if (groupbds2 == true)
                            {
                                var L1 = LBdc[1].ToList();

                                // Grouped mode collects every internal boundary as an outer ring
                                // of one MultiPolygon. NAME and RATE come from the first internal
                                // boundary.
                                List<Polygon> LPOLY = new List<Polygon>();
                                foreach (var item in LBdc[1].ToList())
                                {
                                    List<Teltano.FieldData.Point> LPdc = new List<Teltano.FieldData.Point>();

                                    if (CSIn == CSOut)
                                    {
                                        LPdc = item.Points;
                                    }
                                    else
                                    {
                                        LPdc = CS_Convertion.Reproject(item.Points, CSIn, CSOut);
                                    }
                                    LPOLY.Add(new Polygon() { OuterRing = LPdc });
                                }

                                List<Teltano.GeoAPI.Attribute> LATT2 = new List<Teltano.GeoAPI.Attribute>();
                                if (atts)
                                {
                                    LATT2.Add(new Teltano.GeoAPI.Attribute("CLIENT", field.ClientName));
                                    LATT2.Add(new Teltano.GeoAPI.Attribute("FARM", field.FarmName));
                                    LATT2.Add(new Teltano.GeoAPI.Attribute("FIELD", field.FieldName));
                                    LATT2.Add(new Teltano.GeoAPI.Attribute("NAME", LBdc[1].ToList()[0].Name));
                                }
                                // Internal rates fall back to 0, never to the rate argument. So in
                                // this branch an internal feature always carries a RATE.
                                if (L1[0].Rate != null)
                                {
                                    LATT2.Add(new Teltano.GeoAPI.Attribute("RATE", L1[0].Rate));
                                }
                                else
                                {
                                    LATT2.Add(new Teltano.GeoAPI.Attribute("RATE", 0));
                                }

                                MultiPolygon mp2 = new MultiPolygon()
                                {
                                    Polygons = LPOLY,
                                    Attributes = LATT2,
                                };
                                fsm_i.AddFeature(mp2);

                                // With addInternals, the same feature object is also added to the
                                // external set, so changing it changes both outputs.
                                if (addInternals)
                                {
                                    fsm_e.AddFeature(mp2);
                                }
                            }
                            else
                            {
                                var L1 = LBdc[1].ToList();

                                // Ungrouped mode emits one Polygon feature per internal boundary,
                                // each with its own NAME and RATE.
                                for (int i = 0; i < L1.Count; i++)
                                {
                                    var item = L1[i];

                                    List<Teltano.GeoAPI.Attribute> LATT2 = new List<Teltano.GeoAPI.Attribute>();
                                    if (atts)
                                    {
                                        LATT2.Add(new Teltano.GeoAPI.Attribute("CLIENT", field.ClientName));
                                        LATT2.Add(new Teltano.GeoAPI.Attribute("FARM", field.FarmName));
                                        LATT2.Add(new Teltano.GeoAPI.Attribute("FIELD", field.FieldName));
                                        LATT2.Add(new Teltano.GeoAPI.Attribute("NAME", L1[i].Name));
                                    }
                                    if (L1[i].Rate != null)
                                    {
                                        LATT2.Add(new Teltano.GeoAPI.Attribute("RATE", L1[i].Rate));
                                    }
                                    else
                                    {
                                        LATT2.Add(new Teltano.GeoAPI.Attribute("RATE", 0));
                                    }
                                    List<Teltano.FieldData.Point> LPdc = new List<Teltano.FieldData.Point>();

                                    if (CSIn == CSOut)
                                    {
                                        LPdc = item.Points;
                                    }
                                    else
                                    {
                                        LPdc = CS_Convertion.Reproject(item.Points, CSIn, CSOut);
                                    }
                                    Polygon plg = new Polygon()
                                    {
                                        OuterRing = LPdc,
                                        Attributes = LATT2,
                                    };

                                    fsm_i.AddFeature(plg);

                                    if (addInternals)
                                    {
                                        fsm_e.AddFeature(plg);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Headlands are grouped by type like boundaries but without ordering. External
            // headlands go to the first headland set, and every other type goes to the second.
            // Each headland becomes a one-polygon MultiPolygon with no RATE attribute.
            var LHdc = field.Headlands
            .GroupBy(x => x.Type)
            .ToList();

            if (LHdc.Count > 0)
            {
                foreach (var htype in LHdc)
                {
                    if (htype.Key == Boundary.BoundaryType.External)
                    {
                        fsm_t = new Featureset(GeometryType.MultiPolygon);
                        fsm_t.EPSG = CSOut;
                    }
                    else
                    {
                        fsm_d = new Featureset(GeometryType.MultiPolygon);
                        fsm_d.EPSG = CSOut;
                    }

                    var LHns = htype.ToList().GroupBy(x => x.Name).ToList();

                    foreach (var hnames in LHns)
                    {
                        var LHdcs = hnames.ToList();
                        foreach (var headland in LHdcs)
                        {
                            List<Teltano.FieldData.Point> LPdc = new List<Teltano.FieldData.Point>();

                            if (CSIn == CSOut)
                            {
                                LPdc = headland.Points;
                            }
                            else
                            {
                                LPdc = CS_Convertion.Reproject(headland.Points, CSIn, CSOut);
                            }

                            List<Teltano.GeoAPI.Attribute> LATT2 = new List<Teltano.GeoAPI.Attribute>();
                            if (atts)
                            {
                                LATT2.Add(new Teltano.GeoAPI.Attribute("CLIENT", field.ClientName));
                                LATT2.Add(new Teltano.GeoAPI.Attribute("FARM", field.FarmName));
                                LATT2.Add(new Teltano.GeoAPI.Attribute("FIELD", field.FieldName));
                                LATT2.Add(new Teltano.GeoAPI.Attribute("NAME", hnames.Key));
                            }

                            MultiPolygon mplg = new MultiPolygon()
                            {
                                Polygons = new List<Polygon>() {
                                    new Polygon()
                                    {
                                        OuterRing = LPdc,
                                    } },
                                Attributes = LATT2,
                            };

                            if (htype.Key == Boundary.BoundaryType.External)
                            {
                                fsm_t.AddFeature(mplg);
                            }
                            else
                            {
                                fsm_d.AddFeature(mplg);
                            }
                        }
                    }
                }
            }

            // Adaptive lines are grouped by their Group value. Each group becomes its own Line
            // featureset in LFS_a, in grouping order.
            var LAcdc = field.Adaptives
            .GroupBy(x => x.Group)
            .ToList();

            if (LAcdc.Count > 0)
            {
                // One colour index is shared by all lines of a group and advances once per group.
                int colorIndex = 0;

                List<string> CFFCOLORS = new List<string>();

                if (addAdaptivecolors)
                {
                    // Colours are read from a fixed configuration file path only when requested.
                    // Otherwise the list stays empty.
                    CFFCOLORS = AutoCAD.CFF_COLORS(@"C:\Teltano\AgroCAD\Config\COLORS_CFF.txt");
                }

                LFS_a = new List<Featureset>();

                foreach (var Anames in LAcdc)
                {
                    Featureset fs = new Featureset(GeometryType.Line);
                    fs.EPSG = CSOut;

                    var LAdcs = Anames.ToList();
                    foreach (var adaptive in LAdcs)
                    {
                        List<Teltano.GeoAPI.Attribute> LATT2 = new List<Teltano.GeoAPI.Attribute>();
                        if (atts)
                        {
                            LATT2.Add(new Teltano.GeoAPI.Attribute("CLIENT", field.ClientName));
                            LATT2.Add(new Teltano.GeoAPI.Attribute("FARM", field.FarmName));
                            LATT2.Add(new Teltano.GeoAPI.Attribute("FIELD", field.FieldName));
                            LATT2.Add(new Teltano.GeoAPI.Attribute("NAME", adaptive.Name));
                            // COLOR is added only when both atts and addAdaptivecolors are set.
                            if (addAdaptivecolors)
                            {
                                LATT2.Add(new Teltano.GeoAPI.Attribute("COLOR", CFFCOLORS[colorIndex]));
                            }
                        }

                        List<Teltano.FieldData.Point> LPdc = new List<Teltano.FieldData.Point>();

                        if (CSIn == CSOut)
                        {
                            LPdc = adaptive.Points;
                        }
                        else
                        {
                            LPdc = CS_Convertion.Reproject(adaptive.Points, CSIn, CSOut);
                        }
                        Line l = new Line()
                        {
                            Points = LPdc,
                            Attributes = LATT2,
                        };
                        fs.AddFeature(l);
                    }
                    LFS_a.Add(fs);

                    // The index wraps at the list length. For example, with 3 colours, five groups
                    // get indices 0, 1, 2, 0, 1. With an empty list, the check resets the index to
                    // 0 after every group.
                    colorIndex++;
                    if (colorIndex >= CFFCOLORS.Count)
                    {
                        colorIndex = 0;
                    }
                }
            }

            // Each AB curve becomes one Line feature built from its full point list.
            if (field.ABCurves.Count > 0)
            {
                fsl_ab = new Featureset(GeometryType.Line);
                fsl_ab.EPSG = CSOut;

                foreach (var item in field.ABCurves)
                {

                    List<Teltano.GeoAPI.Attribute> LATT2 = new List<Teltano.GeoAPI.Attribute>();
                    if (atts)
                    {
                        LATT2.Add(new Teltano.GeoAPI.Attribute("CLIENT", field.ClientName));
                        LATT2.Add(new Teltano.GeoAPI.Attribute("FARM", field.FarmName));
                        LATT2.Add(new Teltano.GeoAPI.Attribute("FIELD", field.FieldName));
                        LATT2.Add(new Teltano.GeoAPI.Attribute("NAME", item.Name));
                    }
                    List<Teltano.FieldData.Point> LPdc = new List<Teltano.FieldData.Point>();

                    if (CSIn == CSOut)
                    {
                        LPdc = item.Points;
                    }
                    else
                    {
                        LPdc = CS_Convertion.Reproject(item.Points, CSIn, CSOut);
                    }
                    Line l = new Line()
                    {
                        Points = LPdc,
                        Attributes = LATT2,
                    };

                    fsl_ab.AddFeature(l);
                }
            }

            // Each AB line becomes a two-point Line from A to B, with each end reprojected
            // separately when needed.
            if (field.ABLines.Count > 0)
            {
                fsl_abl = new Featureset(GeometryType.Line);
                fsl_abl.EPSG = CSOut;
                foreach (var item in field.ABLines)
                {

                    List<Teltano.GeoAPI.Attribute> LATT2 = new List<Teltano.GeoAPI.Attribute>();
                    if (atts)
                    {
                        LATT2.Add(new Teltano.GeoAPI.Attribute("CLIENT", field.ClientName));
                        LATT2.Add(new Teltano.GeoAPI.Attribute("FARM", field.FarmName));
                        LATT2.Add(new Teltano.GeoAPI.Attribute("FIELD", field.FieldName));
                        LATT2.Add(new Teltano.GeoAPI.Attribute("NAME", item.Name));
                    }
                    List<Teltano.FieldData.Point> LPdc = new List<Teltano.FieldData.Point>();

                    if (CSIn == CSOut)
                    {
                        LPdc = new List<Teltano.FieldData.Point>() { item.A, item.B };
                    }
                    else
                    {
                        LPdc = new List<Teltano.FieldData.Point>()
                        {
                            CS_Convertion.Reproject(item.A, CSIn, CSOut),
                            CS_Convertion.Reproject(item.B, CSIn, CSOut)
                        };
                    }
                    Line l = new Line()
                    {
                        Points = LPdc,
                        Attributes = LATT2,
                    };

                    fsl_abl.AddFeature(l);
                }
            }

            // Each flag becomes one Point feature with its single coordinate.
            if (field.Flags.Count > 0)
            {
                fsp_f = new Featureset(GeometryType.Point);
                fsp_f.EPSG = CSOut;
                foreach (var item in field.Flags)
                {

                    List<Teltano.GeoAPI.Attribute> LATT2 = new List<Teltano.GeoAPI.Attribute>();
                    if (atts)
                    {
                        LATT2.Add(new Teltano.GeoAPI.Attribute("CLIENT", field.ClientName));
                        LATT2.Add(new Teltano.GeoAPI.Attribute("FARM", field.FarmName));
                        LATT2.Add(new Teltano.GeoAPI.Attribute("FIELD", field.FieldName));
                        LATT2.Add(new Teltano.GeoAPI.Attribute("NAME", item.Name));
                    }
                    Teltano.FieldData.Point pcs = new Teltano.FieldData.Point();

                    if (CSIn == CSOut)
                    {
                        pcs = item.Point;
                    }
                    else
                    {
                        pcs = CS_Convertion.Reproject(item.Point, CSIn, CSOut);
                    }
                    Point p = new Point()
                    {
                        point = pcs,
                        Attributes = LATT2,
                    };

                    fsp_f.AddFeature(p);
                }
            }

            // The tuple order differs from the variable declaration order above. The external
            // boundary set comes first and the internal set second.
            return (fsm_e, fsm_i, fsm_t, fsm_d, LFS_a, fsl_ab, fsl_abl, fsp_f);
        }

        /// <summary>
        /// Chains consecutive points of a Point featureset into lines, starting a new line wherever
        /// two successive points are at least distLiga apart. Input order is the drawing order. A
        /// null, non-point or empty input gives null, and the output lines carry no attributes.
        /// </summary>
        public static Featureset Points2Line(Featureset fs, double distLiga)
        {
            if (fs == null || fs.GeometryType != GeometryType.Point || fs.Features.Count == 0) return null;

            Featureset fs2 = new Featureset(GeometryType.Line)
            {
                CoordinateType = Featureset.Coordinate_Type.Regular,
                EPSG = fs.EPSG
            };
            Teltano.FieldData.Point pa = null;

            List<Teltano.FieldData.Point> linepoints = new List<Teltano.FieldData.Point>();
            // Every feature is cast to Point, which the GeometryType check above makes expected.
            foreach (var item in fs.Features)
            {
                Teltano.FieldData.Point pc = ((Point)item).point;

                if (pa != null)
                {
                    // Only the distance to the immediately preceding point counts. For example,
                    // points at x = 0, 1, 2 and 10 with distLiga 5 give [0, 1, 2] and then [10].
                    if (pc.Distance(pa) < distLiga)
                    {
                        if (linepoints.Count == 0)
                        {
                            linepoints.Add(pa);
                        }
                        linepoints.Add(pc);
                    }
                    else
                    {
                        // On a gap the finished line is emitted and the current point starts the
                        // next line, so an isolated point comes out as a one-point line.
                        Line l = new Line()
                        {
                            Points = linepoints
                        };
                        fs2.AddFeature(l);
                        linepoints = new List<Teltano.FieldData.Point>() { pc };
                    }
                }
                else
                {
                    linepoints.Add(pc);
                }
                pa = pc;
            }
            // The last run is still open when the loop ends, so it is emitted here. A nonempty
            // input always yields at least one line.
            if (linepoints.Count > 0)
            {
                Line l = new Line()
                {
                    Points = linepoints
                };
                fs2.AddFeature(l);
                linepoints = new List<Teltano.FieldData.Point>();
            }

            return fs2;
        }
        /// <summary>
        /// Turns an ordered point featureset into coverage polygons, one per returned polygon. A
        /// nonzero width is applied to every point. A width of 0 means each point's width is read
        /// from an attribute. A null, non-point or empty input gives null.
        /// </summary>
        public static Featureset Points2Coverage(Featureset fs, double width, double distLiga)
        {
            bool padraowidth = true;
            if (fs == null || fs.GeometryType != GeometryType.Point || fs.Features.Count == 0) return null;

            Featureset fs2 = new Featureset(GeometryType.Polygon)
            {
                CoordinateType = Featureset.Coordinate_Type.Regular,
                EPSG = fs.EPSG
            };
            int indexWidth = -1;

            // The width attribute is chosen from the first feature's attribute names by
            // ContainsAny against the two options, ignoring case. Its index is then used for every
            // feature, so all features must share the same attribute layout.
            if (width == 0)
            {
                List<string> attNamesList = AttributeExtensions.GetAttributesNames(fs.Features[0]);

                List<string> attWidthNameOptions = new List<string>() { "width", "vrwidth" };

                for (int i = 0; i < attNamesList.Count; i++)
                {
                    if (attNamesList[i].ContainsAny(attWidthNameOptions, StringComparison.InvariantCultureIgnoreCase))
                    {
                        indexWidth = i;
                        padraowidth = false;
                        break;
                    }
                }
            }

            // Zero width with no matching attribute yields an empty Polygon featureset rather than
            // null.
            if (width == 0 & padraowidth)
            {
                return fs2;
            }

            List<Teltano.FieldData.Point> linepoints = new List<Teltano.FieldData.Point>();
            List<double> LW = new List<double>();
            List<List<Teltano.GeoAPI.Attribute>> LATTR = new List<List<Teltano.GeoAPI.Attribute>>();
            // Attributes, coordinates and per-point widths are gathered in the same order, so
            // index i refers to the same point in all three lists.
            foreach (var item in fs.Features)
            {
                Point pt = (Point)item;
                LATTR.Add(pt.Attributes);
                linepoints.Add(pt.point);
                if (!padraowidth)
                {
                    // A value that cannot be converted to double becomes a width of 0 for that
                    // point, so one bad value does not stop the others.
                    try
                    {
                        width = Convert.ToDouble(pt.Attributes[indexWidth].Value);
                    }
                    catch
                    {
                        width = 0;
                    }

                    LW.Add(width);
                }
            }

            List<Polygon> plgs = new List<Polygon>();

            // The fixed-width overload and the per-point-width overload of ToCoverage share
            // distLiga as the joining distance.
            if (padraowidth)
            {
                plgs = linepoints.ToCoverage(width, distLiga);
            }
            else
            {
                plgs = linepoints.ToCoverage(LW, distLiga);
            }

            // Polygon i gets the attributes of point i. This relies on ToCoverage returning
            // polygons in point order and no more polygons than points.
            for (int i = 0; i < plgs.Count; i++)
            {
                Polygon plg = plgs[i];
                plg.Attributes = LATTR[i];
                fs2.AddFeature(plg);
            }

            return fs2;
        }

        /// <summary>
        /// Adds an ELEVATION attribute to every feature, taken from the Z of its first coordinate.
        /// This happens only when the first feature's first Z is non-null and above 0, and the
        /// first feature has no elevation attribute yet. For example, if the first point has Z = 0,
        /// nothing is added even when later points have positive Z. Null or empty input is ignored.
        /// </summary>
        public static void AddElevationAtt(this Featureset fs)
        {
            if (fs == null || fs.Features == null || fs.Features.Count == 0) return;

            GeometryType T = fs.GeometryType;

            switch (T)
            {
                case GeometryType.Point:
                    // GetFeature returns dynamic, which lets the first feature be assigned
                    // straight to its concrete type for the probe.
                    Point pp = fs.GetFeature(0);
                    if (pp.point.Z != null)
                    {
                        if (pp.point.Z > 0 && !fs.ElevAttExists())
                        {
                            foreach (Point p in fs.Features)
                            {
                                p.Attributes.Add(new Teltano.GeoAPI.Attribute("ELEVATION", p.point.Z));
                            }
                        }
                    }
                    break;
                case GeometryType.Line:
                    Line ppl = fs.GetFeature(0);
                    if (ppl.Points.Count > 0)
                    {
                        if (ppl.Points[0].Z != null)
                        {
                            if (ppl.Points[0].Z > 0 && !fs.ElevAttExists())
                            {
                                foreach (Line l in fs.Features)
                                {
                                    // For lines and polygons, the stored elevation is the Z of the
                                    // first vertex only.
                                    l.Attributes.Add(new Teltano.GeoAPI.Attribute("ELEVATION", l.Points[0].Z));
                                }
                            }
                        }
                    }

                    break;
                case GeometryType.Polygon:
                    Polygon ppp = fs.GetFeature(0);
                    if (ppp.OuterRing.Count > 0)
                    {
                        if (ppp.OuterRing[0].Z != null)
                        {
                            if (ppp.OuterRing[0].Z > 0 && !fs.ElevAttExists())
                            {
                                foreach (Polygon p in fs.Features)
                                {
                                    p.Attributes.Add(new Teltano.GeoAPI.Attribute("ELEVATION", p.OuterRing[0].Z));
                                }
                            }
                        }
                    }

                    break;
                case GeometryType.MultiPolygon:
                    MultiPolygon mpp = fs.GetFeature(0);
                    // Multipolygons are probed and tagged through their first polygon's outer
                    // ring, so every feature needs at least one polygon.
                    if (mpp.Polygons[0].OuterRing.Count > 0)
                    {
                        if (mpp.Polygons[0].OuterRing[0].Z != null)
                        {
                            if (mpp.Polygons[0].OuterRing[0].Z > 0 && !fs.ElevAttExists())
                            {
                                foreach (MultiPolygon mp in fs.Features)
                                {
                                    mp.Attributes.Add(new Teltano.GeoAPI.Attribute("ELEVATION", mp.Polygons[0].OuterRing[0].Z));
                                }
                            }
                        }
                    }

                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Looks only at the first feature, so the featureset needs at least one feature.
        /// AddElevationAtt calls it only after checking that.
        /// </summary>
        public static bool ElevAttExists(this Featureset fs)
        {
            return FeatureExtensions.ElevAttExists(fs.Features[0]);
        }
    }
}
