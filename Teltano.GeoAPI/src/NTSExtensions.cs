/*
 * Converts geometries, features and feature lists between the NetTopologySuite model and the
 * Teltano FieldData model in both directions, and adds geometry helpers built on those
 * conversions. Feature-level methods convert the geometry first and then copy attributes, and
 * list-level methods call the feature-level ones for each item. Only points, lines, polygons and
 * multipolygons are converted; other types come back null, and most converters to NTS return null
 * instead of throwing. The helper region uses these conversions for UTM reprojection, containment
 * grouping of boundaries and headlands, merging separate multipolygons into one geometry, and
 * Delaunay triangulation of polygons. No state is kept between calls.
 */
using NetTopologySuite.Geometries;
using NetTopologySuite.Operation.Buffer;
using NetTopologySuite.Triangulate;
using System;
using System.Collections.Generic;
using System.Linq;
using Teltano.FieldData;

namespace Teltano.GeoAPI {
    /// <summary>
    /// Classe com extensões necessárias para utilizar objetos Teltano no NetTopologySuite
    /// </summary>
    public static class NTSExtensions {

        /// <summary>
        /// Metodo que converte um geometria do NetTopologySuite para Teltano
        /// </summary>
        /// <param name="feature_NTS">geometria do NetTopologySuite</param>
        /// <returns></returns>
        public static Feature To_Teltano_Geometry(this NetTopologySuite.Geometries.Geometry feature_NTS) {
            // A null geometry gives null rather than an exception.
            if (feature_NTS == null)
                return null;
            // The OGC type picks the branch. Any type that GetGeoType does not map, such as
            // MultiLineString or GeometryCollection, becomes Unspecified and falls to the default,
            // which returns null.
            GeometryType geometryType = GetGeoType(feature_NTS.OgcGeometryType);

            switch (geometryType) {
                // Whether the result carries Z is read from the first coordinate only: a NaN Z
                // there gives a 2D point, and anything else gives a 3D one. Every branch below
                // uses the same first-coordinate test and then applies it to all points of the
                // geometry.
                case GeometryType.Point:
                    //get Point
                    var point = new Point();
                    //Converter NTS para Tec
                    if (Double.IsNaN(feature_NTS.Coordinates[0].Z)) {
                        point.point = new FieldData.Point(feature_NTS.Coordinates[0].X, feature_NTS.Coordinates[0].Y);
                    } else {
                        point.point = new FieldData.Point(feature_NTS.Coordinates[0].X, feature_NTS.Coordinates[0].Y, feature_NTS.Coordinates[0].Z);
                    }
                    return point;
                case GeometryType.Line:
                    var line = new Line();
                    // The Z decision is taken once, from the first vertex, and later vertices
                    // follow it. A line whose first vertex has a NaN Z therefore drops every Z
                    // value.
                    bool isDefaultZLine = Double.IsNaN(feature_NTS.Coordinates[0].Z);
                    foreach (var coords in feature_NTS.Coordinates) {
                        if (isDefaultZLine) {
                            line.Points.Add(new FieldData.Point(coords.X, coords.Y));
                        } else {
                            line.Points.Add(new FieldData.Point(coords.X, coords.Y, coords.Z));
                        }
                    }
                    return line;

                case GeometryType.Polygon:
                    var polygon = new Polygon();
                    bool isDefaultZPolygon = Double.IsNaN(feature_NTS.Coordinates[0].Z);
                    // GetGeometryN(0) on a single polygon returns the polygon itself, so the cast
                    // holds. The exterior ring is copied together with its closing vertex, because
                    // NTS stores rings closed.
                    var poly = (NetTopologySuite.Geometries.Polygon)feature_NTS.GetGeometryN(0);
                    foreach (var coords in poly.ExteriorRing.Coordinates) {
                        if (isDefaultZPolygon) {
                            polygon.OuterRing.Add(new FieldData.Point(coords.X, coords.Y));
                        } else {
                            polygon.OuterRing.Add(new FieldData.Point(coords.X, coords.Y, coords.Z));
                        }
                    }

                    // Each hole becomes its own Ring in InnerRings, in the order NTS holds them.
                    foreach (var inner in poly.Holes) {
                        var ring = new Ring();
                        foreach (var coords in inner.Coordinates) {
                            if (isDefaultZPolygon) {
                                ring.Points.Add(new FieldData.Point(coords.X, coords.Y));
                            } else {
                                ring.Points.Add(new FieldData.Point(coords.X, coords.Y, coords.Z));
                            }
                        }
                        polygon.InnerRings.Add(ring);
                    }

                    return polygon;
                case GeometryType.MultiPolygon:

                    var mutipolygon = new MultiPolygon();
                    // One Z decision, taken from the first coordinate of the whole multipolygon,
                    // applies to every member polygon.
                    bool isDefaultZMutiPolygon = Double.IsNaN(feature_NTS.Coordinates[0].Z);
                    // Each member is converted like the single-polygon branch: the exterior ring
                    // goes to OuterRing and each hole to a Ring. The polygon is then appended to
                    // Polygons in member order.
                    for (int i = 0; i < feature_NTS.NumGeometries; i++) {
                        var polygon1 = new Polygon();

                        var polygonGeom = (NetTopologySuite.Geometries.Polygon)feature_NTS.GetGeometryN(i);
                        foreach (var coords in polygonGeom.ExteriorRing.Coordinates) {
                            if (isDefaultZMutiPolygon) {
                                polygon1.OuterRing.Add(new FieldData.Point(coords.X, coords.Y));
                            } else {
                                polygon1.OuterRing.Add(new FieldData.Point(coords.X, coords.Y, coords.Z));
                            }
                        }
                        foreach (var inner in polygonGeom.Holes) {
                            var ring = new Ring();
                            foreach (var coords in inner.Coordinates) {
                                if (isDefaultZMutiPolygon) {
                                    ring.Points.Add(new FieldData.Point(coords.X, coords.Y));
                                } else {
                                    ring.Points.Add(new FieldData.Point(coords.X, coords.Y, coords.Z));
                                }
                            }
                            polygon1.InnerRings.Add(ring);
                        }

                        mutipolygon.Polygons.Add(polygon1);
                    }

                    return mutipolygon;

                // Unspecified lands here, so unsupported types yield null instead of a partial
                // geometry.
                default:
                    return null;
            }
        }

        /// <summary>
        /// Metodo que converte um feature do NetTopologySuite para Teltano
        /// </summary>
        /// <param name="feature_NTS">feature do NetTopologySuite</param>
        /// <returns></returns>
        public static Feature To_Teltano_Feature(this NetTopologySuite.Features.Feature feature_NTS) {
            if (feature_NTS == null)
                return null;
            // Any exception while converting the geometry or reading attributes is caught and
            // turns into null. Callers therefore see null both for unsupported and for malformed
            // input.
            try {
                //Converter geometria NTS para Tec
                var featureTec = feature_NTS.Geometry.To_Teltano_Geometry();

                // An unsupported geometry type stops the conversion here, before attributes are
                // read, so no feature is returned without geometry.
                if (featureTec == null) {
                    return null;
                }

                //Converter atributos
                string[] fieldNames = feature_NTS.Attributes.GetNames();
                // Names and values are read as two parallel arrays and paired by index.
                object[] fieldsValues = feature_NTS.Attributes.GetValues();
                for (int i = 0; i < fieldNames.Length; i++) {
                    // Values of type DBNull, which is how missing values read from tables appear,
                    // take a separate branch from real values. A null value is kept as null.
                    if (!(fieldsValues[i] is System.DBNull)) {
                        featureTec.Attributes.Add(new Attribute(fieldNames[i], fieldsValues[i]));
                    } else {
                        featureTec.Attributes.Add(new Attribute(fieldNames[i], fieldsValues[i].GetType()));
                    }
                }

                return featureTec;
            } catch (Exception e) {
                return null;
            }
        }

        /// <summary>
        /// Metodo que converte um featureset do NTS para Teltano
        /// </summary>
        /// <param name="fsl">lista de features do NetTopologySuite</param>
        /// <returns></returns>
        public static Featureset To_Teltano_Featureset(this List<NetTopologySuite.Features.Feature> fsl) {
            if (fsl == null)
                return null;
            // The featureset's geometry type comes from the first feature only. An empty list
            // gives an empty featureset of unspecified type.
            var featureset = new Featureset(fsl.Count > 0 ? GetGeoType(fsl[0].Geometry.OgcGeometryType) : GeometryType.Unspecified);
            // Features are converted in list order. A feature whose conversion fails comes back as
            // null and is still passed to AddFeature. Anything AddFeature throws is swallowed, and
            // the loop goes on to the next feature.
            foreach (var singlefsl in fsl) {
                try {
                    var feature = singlefsl.To_Teltano_Feature();
                    featureset.AddFeature(feature);
                } catch {

                }

            }
            return featureset;
        }

        /// <summary>
        /// Metodo que converte uma geometria do Teltano para NTS
        /// </summary>
        /// <param name="feature_Teltano">geometria do Teltano</param>
        /// <returns></returns>
        public static NetTopologySuite.Geometries.Geometry To_NTS_Geometry(this Feature feature_Teltano) {
            // A null feature gives null.
            if (feature_Teltano == null)
                return null;
            // Every failure inside the conversion is caught below and gives null. This includes a
            // cast mismatch, an empty point list and a missing Z.
            try {
                //Converter geometria Tec para NTS
                GeometryType geometryType = feature_Teltano.GeometryType;

                // The branch comes from the Teltano GeometryType property, and the object is then
                // cast with "as" to the matching class. If the two disagree, the cast yields null,
                // the next member access throws, and the catch turns that into null.
                switch (geometryType) {
                    case GeometryType.Point:
                        var point = feature_Teltano as Point;
                        //Converter Tec para NTS
                        bool isDefaultZPoint = point.point.Z == null;
                        // Z is nullable on the Teltano point, and null means 2D. The Coordinate
                        // created here is always replaced by one of the two branches.
                        var coord = new NetTopologySuite.Geometries.Coordinate();
                        if (isDefaultZPoint)
                        {
                            coord = new NetTopologySuite.Geometries.Coordinate(point.point.X, point.point.Y);
                        } else {
                            coord = new NetTopologySuite.Geometries.CoordinateZ(point.point.X, point.point.Y, (double)point.point.Z);
                        }

                        return new NetTopologySuite.Geometries.Point(coord);
                    case GeometryType.Line:
                        var line = feature_Teltano as Line;
                        // The first point decides 2D or 3D for the whole line. If the first point
                        // has Z but a later one does not, casting that null Z to double throws and
                        // the method returns null. An empty Points list throws on index 0 with the
                        // same result.
                        bool isDefaultZLine = line.Points[0].Z == null;
                        CoordinateList coordListLine = new CoordinateList();

                        foreach (var point1 in line.Points) {
                            if (isDefaultZLine) {
                                coordListLine.Add(new NetTopologySuite.Geometries.Coordinate(point1.X, point1.Y));
                            } else {
                                coordListLine.Add(new NetTopologySuite.Geometries.CoordinateZ(point1.X, point1.Y, (double)point1.Z));
                            }
                        }
                        return new NetTopologySuite.Geometries.LineString(coordListLine.ToArray());

                    case GeometryType.Polygon:
                        var polygon = feature_Teltano as Polygon;
                        // The outer ring's first point sets 2D or 3D for the outer ring and for
                        // every hole.
                        bool isDefaultZPolygon = polygon.OuterRing[0].Z == null;
                        CoordinateList coordListPol = new CoordinateList();

                        foreach (var point1 in polygon.OuterRing) {
                            if (isDefaultZPolygon) {
                                coordListPol.Add(new NetTopologySuite.Geometries.Coordinate(point1.X, point1.Y));
                            } else {
                                coordListPol.Add(new NetTopologySuite.Geometries.CoordinateZ(point1.X, point1.Y, (double)point1.Z));
                            }
                        }

                        // LinearRing needs its first and last coordinates to be equal. The first
                        // point is appended when the ring is not closed.
                        if (!coordListPol.LastOrDefault().Equals2D(coordListPol.FirstOrDefault())) {
                            // Example: the outer ring (0,0),(1,0),(1,1) has a last point that
                            // differs from the first in X and Y, so (0,0) is appended, giving four
                            // coordinates. Equals2D ignores Z, so a ring whose ends differ only in
                            // Z counts as closed. An empty list makes FirstOrDefault null, the
                            // comparison throws, and the method returns null.
                            coordListPol.Add(coordListPol[0]);
                        }

                        var outer = new NetTopologySuite.Geometries.LinearRing(coordListPol.ToArray());
                        int holecount = polygon.InnerRings.Count;

                        // Holes are converted in InnerRings order into an array of the same size.
                        // Each hole is closed the same way as the outer ring.
                        var inner = new NetTopologySuite.Geometries.LinearRing[holecount];
                        for (int i = 0; i < holecount; i++) {
                            var ring = polygon.InnerRings[i];
                            CoordinateList cordLisPolInner = new CoordinateList();
                            foreach (var point1 in ring.Points) {
                                if (isDefaultZPolygon) {
                                    cordLisPolInner.Add(new NetTopologySuite.Geometries.Coordinate(point1.X, point1.Y));
                                } else {
                                    cordLisPolInner.Add(new NetTopologySuite.Geometries.CoordinateZ(point1.X, point1.Y, (double)point1.Z));
                                }
                            }
                            if (!cordLisPolInner.LastOrDefault().Equals2D(cordLisPolInner.FirstOrDefault())) {
                                cordLisPolInner.Add(cordLisPolInner[0]);
                            }
                            inner[i] = new NetTopologySuite.Geometries.LinearRing(cordLisPolInner.ToArray());
                        }
                        // The polygon is built from the rings as given; this branch makes no test
                        // of whether the holes lie inside the shell.
                        return new NetTopologySuite.Geometries.Polygon(outer, inner);
                    case GeometryType.MultiPolygon:
                        var multipolygon = feature_Teltano as MultiPolygon;
                        // The first point of the first member's outer ring sets 2D or 3D for all
                        // members. An empty Polygons list throws on index 0, which gives null.
                        bool isDefaultZMultipolygon = multipolygon.Polygons[0].OuterRing[0].Z == null;
                        var polygonsNTS = new List<NetTopologySuite.Geometries.Polygon>();
                        foreach (var polTec in multipolygon.Polygons) {
                            var coordListMulti = new CoordinateList();
                            foreach (var point1 in polTec.OuterRing) {
                                if (isDefaultZMultipolygon) {
                                    coordListMulti.Add(new NetTopologySuite.Geometries.Coordinate(point1.X, point1.Y));
                                } else {
                                    coordListMulti.Add(new NetTopologySuite.Geometries.CoordinateZ(point1.X, point1.Y, (double)point1.Z));
                                }
                            }
                            if (!coordListMulti.LastOrDefault().Equals2D(coordListMulti.FirstOrDefault())) {
                                coordListMulti.Add(coordListMulti[0]);
                            }

                            var outerMulti = new NetTopologySuite.Geometries.LinearRing(coordListMulti.ToArray());
                            // A shell-only polygon is built first, so each hole can be tested
                            // against the shell without the other holes.
                            var polWithouInners = new NetTopologySuite.Geometries.Polygon(outerMulti);

                            int holecountMulti = polTec.InnerRings.Count;

                            var innerMulti = new List<LinearRing>();
                            for (int i = 0; i < holecountMulti; i++) {
                                var ring = polTec.InnerRings[i];
                                CoordinateList cordLisPolInner = new CoordinateList();
                                foreach (var point1 in ring.Points) {
                                    if (isDefaultZMultipolygon) {
                                        cordLisPolInner.Add(new NetTopologySuite.Geometries.Coordinate(point1.X, point1.Y));
                                    } else {
                                        cordLisPolInner.Add(new NetTopologySuite.Geometries.CoordinateZ(point1.X, point1.Y, (double)point1.Z));
                                    }
                                }
                                if (!cordLisPolInner.LastOrDefault().Equals2D(cordLisPolInner.FirstOrDefault())) {
                                    cordLisPolInner.Add(cordLisPolInner[0]);
                                }

                                // The hole is wrapped as a polygon so that spatial predicates can
                                // compare it with the shell.
                                var PolAux = new NetTopologySuite.Geometries.Polygon(new NetTopologySuite.Geometries.LinearRing(cordLisPolInner.ToArray()));
                                // Caso o polAux não for disjoint sentido que existe algo dentro do pai
                                if (!polWithouInners.Disjoint(PolAux)) {
                                    // caso o polAux esteja dentro do pai
                                    if (polWithouInners.Contains(PolAux)) {
                                        // A hole that lies fully inside the shell is kept with its
                                        // own coordinates.
                                        innerMulti.Add(new NetTopologySuite.Geometries.LinearRing(cordLisPolInner.ToArray()));
                                    } else if (polWithouInners.Intersects(PolAux) | polWithouInners.Overlaps(PolAux)) {
                                        // A hole that crosses the shell boundary is clipped: a
                                        // ring is built from the coordinates of its intersection
                                        // with the shell. A hole that is disjoint from the shell
                                        // fails the outer test and is dropped.
                                        var interRes = polWithouInners.Intersection(PolAux);
                                        innerMulti.Add(new NetTopologySuite.Geometries.LinearRing(interRes.Coordinates));
                                    }
                                }

                            }
                            // Holes keep their InnerRings order, minus any that were dropped.
                            var polWithInners = new NetTopologySuite.Geometries.Polygon(outerMulti, innerMulti.ToArray());
                            polygonsNTS.Add(polWithInners);
                        }
                        // Members are added in Polygons order.
                        return new NetTopologySuite.Geometries.MultiPolygon(polygonsNTS.ToArray());

                    default:
                        return null;
                }
            } catch (Exception e) {
                return null;
            }

        }

        /// <summary>
        /// Metodo que converte um feature do Teltano para NTS
        /// </summary>
        /// <param name="feature_Teltano">feature do Teltano</param>
        /// <returns></returns>
        public static NetTopologySuite.Features.Feature To_NTS_Feature(this Feature feature_Teltano) {
            if (feature_Teltano == null)
                return null;
            try {
                //Converter geometria Tec para NTS
                var featureNTS = feature_Teltano.To_NTS_Geometry();
                if (featureNTS == null) {
                    return null;
                }

                //Converter atributos

                var fieldNames = new NetTopologySuite.Features.AttributesTable();
                // Each Teltano attribute is copied by name and value, in list order. Any exception
                // while adding to the table is caught below and makes the whole feature null.
                foreach (var attr in feature_Teltano.Attributes) {
                    fieldNames.Add(attr.Name, attr.Value);
                }

                return new NetTopologySuite.Features.Feature(featureNTS, fieldNames);
            } catch (Exception e) {
                return null;
            }
        }

        /// <summary>
        /// Metodo que converte um featureset do Teltano para NTS
        /// </summary>
        /// <param name="featureset_Teltano">featureSet em  Teltano</param>
        /// <returns></returns>
        public static List<NetTopologySuite.Features.Feature> To_NTS_Featureset(this Featureset featureset_Teltano) {
            // A null featureset gives an empty list, not null.
            var list_Features_NTS = new List<NetTopologySuite.Features.Feature>();
            if (featureset_Teltano == null)
                return list_Features_NTS;
            for (int i = 0; i < featureset_Teltano.Features.Count; i++) {
                // Each feature is fetched by index and converted. A feature that fails to convert
                // is added as null, so the list always has one entry per feature, in order.
                var feature = (Feature)featureset_Teltano.GetFeature(i);
                list_Features_NTS.Add(feature.To_NTS_Feature());
            }
            return list_Features_NTS;
        }

        #region Convert Methods

        /// <summary>
        /// Only X and Y are copied, and any Z is dropped. Overloads are chosen by static type, so a
        /// CoordinateZ held as a Coordinate comes here.
        /// </summary>
        public static Teltano.FieldData.Point ToTeltanoPoint(this NetTopologySuite.Geometries.Coordinate coord) {
            return new Teltano.FieldData.Point(coord.X, coord.Y);
        }
        public static Teltano.FieldData.Point ToTeltanoPoint(this NetTopologySuite.Geometries.CoordinateZ coord) {
            // A missing Z (NaN) is stored as 0.0, so the result is always 3D.
            if (Double.IsNaN(coord.Z))
                return new Teltano.FieldData.Point(coord.X, coord.Y, 0.0);
            return new Teltano.FieldData.Point(coord.X, coord.Y, coord.Z);
        }
        /// <summary>
        /// Each element goes through the 2D single-coordinate overload, because the element type is
        /// Coordinate.
        /// </summary>
        public static List<Teltano.FieldData.Point> ToTeltanoPoint(this List<NetTopologySuite.Geometries.Coordinate> coords) {
            var cList = new List<Teltano.FieldData.Point>();
            foreach (var coord in coords) {
                cList.Add(coord.ToTeltanoPoint());
            }
            return cList;
        }
        /// <summary>
        /// Uses the CoordinateZ overload, so NaN Z values become 0.0.
        /// </summary>
        public static List<Teltano.FieldData.Point> ToTeltanoPoint(this List<NetTopologySuite.Geometries.CoordinateZ> coords) {
            var cList = new List<Teltano.FieldData.Point>();
            foreach (var coord in coords) {
                cList.Add(coord.ToTeltanoPoint());
            }
            return cList;
        }
        /// <summary>
        /// Array form of the 2D list conversion; each element keeps its position.
        /// </summary>
        public static List<FieldData.Point> ToTeltanoPoint(this NetTopologySuite.Geometries.Coordinate[] coords) {
            var cList = new List<Teltano.FieldData.Point>();
            foreach (var coord in coords) {
                cList.Add(coord.ToTeltanoPoint());
            }
            return cList;
        }
        public static List<FieldData.Point> ToTeltanoPoint(this NetTopologySuite.Geometries.CoordinateZ[] coords) {
            var cList = new List<Teltano.FieldData.Point>();
            foreach (var coord in coords) {
                cList.Add(coord.ToTeltanoPoint());
            }
            return cList;
        }
        /// <summary>
        /// Drops Z even when the point has one.
        /// </summary>
        public static NetTopologySuite.Geometries.Coordinate ToCoordinate_NTS(this Teltano.FieldData.Point coord) {
            return new NetTopologySuite.Geometries.Coordinate(coord.X, coord.Y);
        }
        public static NetTopologySuite.Geometries.CoordinateZ ToCoordinateZ_NTS(this Teltano.FieldData.Point coord) {
            // A null Z becomes 0, so the result always carries Z.
            if (coord.Z != null)
                return new NetTopologySuite.Geometries.CoordinateZ(coord.X, coord.Y, (double)coord.Z);
            else
                return new NetTopologySuite.Geometries.CoordinateZ(coord.X, coord.Y, 0);
        }
        /// <summary>
        /// Converts each point to 2D, in order.
        /// </summary>
        public static List<NetTopologySuite.Geometries.Coordinate> ToCoordinateList_NTS(this List<Teltano.FieldData.Point> coords) {
            var cList = new List<NetTopologySuite.Geometries.Coordinate>();
            foreach (var coord in coords) {
                cList.Add(coord.ToCoordinate_NTS());
            }
            return cList;
        }
        public static List<NetTopologySuite.Geometries.CoordinateZ> ToCoordinateListZ_NTS(this List<Teltano.FieldData.Point> coords) {
            var cList = new List<NetTopologySuite.Geometries.CoordinateZ>();
            foreach (var coord in coords) {
                cList.Add(coord.ToCoordinateZ_NTS());
            }
            return cList;
        }
        public static NetTopologySuite.Geometries.Coordinate ToCoordinate_NTS(this List<double> coord) {
            // A list with fewer than two values yields null, and the list-of-lists overloads below
            // keep that null as an entry. Values after the second are ignored.
            if (coord.Count < 2) {
                return null;
            }
            return new NetTopologySuite.Geometries.Coordinate(coord[0], coord[1]);
        }
        public static NetTopologySuite.Geometries.CoordinateZ ToCoordinateZ_NTS(this List<double> coord) {
            if (coord.Count < 2) {
                return null;
            }
            // Example: [5, 7] gives (5, 7, 0), [5, 7, NaN] also gives (5, 7, 0), and [5, 7, 2]
            // gives (5, 7, 2). Values after the third are ignored.
            if (coord.Count > 2 && !Double.IsNaN(coord[2]))
                return new NetTopologySuite.Geometries.CoordinateZ(coord[0], coord[1], coord[2]);
            else
                return new NetTopologySuite.Geometries.CoordinateZ(coord[0], coord[1], 0);
        }
        /// <summary>
        /// Gives one output entry per input list, in order; short inputs give null entries.
        /// </summary>
        public static List<NetTopologySuite.Geometries.Coordinate> ToCoordinateList_NTS(this List<List<double>> coords) {
            var cList = new List<NetTopologySuite.Geometries.Coordinate>();
            foreach (var coord in coords) {
                cList.Add(coord.ToCoordinate_NTS());
            }
            return cList;
        }
        public static List<NetTopologySuite.Geometries.CoordinateZ> ToCoordinateListZ_NTS(this List<List<double>> coords) {
            var cList = new List<NetTopologySuite.Geometries.CoordinateZ>();
            foreach (var coord in coords) {
                cList.Add(coord.ToCoordinateZ_NTS());
            }
            return cList;
        }
        /// <summary>
        /// Only four OGC types map to Teltano types. Every other value, including MultiPoint,
        /// MultiLineString and GeometryCollection, maps to Unspecified.
        /// </summary>
        public static GeometryType GetGeoType(this OgcGeometryType geometryType) {
            var returnType = GeometryType.Unspecified;
            switch (geometryType) {
                case (OgcGeometryType.Point):
                    returnType = GeometryType.Point;
                    break;
                case (OgcGeometryType.LineString):
                    returnType = GeometryType.Line;
                    break;
                case (OgcGeometryType.Polygon):
                    returnType = GeometryType.Polygon;
                    break;
                case (OgcGeometryType.MultiPolygon):
                    returnType = GeometryType.MultiPolygon;
                    break;
            }
            return returnType;

        }
        public static OgcGeometryType GetGeoType(this GeometryType geometryType) {
            // This is the reverse mapping. Unspecified and any other unlisted value fall back to
            // Point, because returnType starts as Point.
            var returnType = OgcGeometryType.Point;
            switch (geometryType) {
                case (GeometryType.Point):
                    returnType = OgcGeometryType.Point;
                    break;
                case (GeometryType.Line):
                    returnType = OgcGeometryType.LineString;
                    break;
                case (GeometryType.Polygon):
                    returnType = OgcGeometryType.Polygon;
                    break;
                case (GeometryType.MultiPolygon):
                    returnType = OgcGeometryType.MultiPolygon;
                    break;
            }
            return returnType;
        }
        #endregion

        #region Others

        /// <summary>
        /// Reprojeta a geometria para UTM
        /// </summary>
        /// <param name="feature_NTS">geometria</param>
        public static NetTopologySuite.Geometries.Geometry ToUTM(this NetTopologySuite.Geometries.Geometry feature_NTS) {
            // The geometry is converted to Teltano, reprojected by the Teltano ToUTM and converted
            // back. It therefore passes through both converters and keeps only the types they
            // support.
            if (feature_NTS == null)
                return null;
            var feature_Teltano = feature_NTS.To_Teltano_Geometry();
            var utm_Tec = feature_Teltano.ToUTM();
            return utm_Tec.To_NTS_Geometry();
        }

        /// <summary>
        /// For each external boundary, builds one index list. The list holds the boundary's own
        /// index, then the indices of the external headlands inside it (or a single null when there
        /// are none). Then, for each internal boundary inside it, it holds that boundary's index
        /// followed by the first internal headland containing it, or null. The second list holds
        /// the external headland count per boundary. Example: boundary 0 contains headlands 1 and 3
        /// and internal boundary 2, which lies inside internal headland 0; this gives [0, 1, 3, 2,
        /// 0] and a count of 2.
        /// </summary>
        public static (List<List<int?>>, List<int>) GroupExternalBoundariesWithInternalAndHeadlands(
            this List<Boundary> ExtBoundaries,
            List<Headland> ExtHeadlands,
            List<Boundary> IntBoundaries,
            List<Headland> IntHeadlands) {
            var extBoundaryWithIntBoundaryAndHeadlandsIndex = new List<List<int?>>();
            var extBoundaryWithHeadlandsCount = new List<int>();

            for (int idExtBoundary = 0; idExtBoundary < ExtBoundaries.Count; idExtBoundary++) {
                var extBoundary = ExtBoundaries[idExtBoundary];
                // Points pass through ToUtm before the polygon is built, so all containment tests
                // below compare geometries in the same projected coordinates.
                var externalBoundary = new Polygon {
                    OuterRing = extBoundary.Points.ToUtm()
                }.To_NTS_Geometry();
                var externalBoundaryWitInternalBoundariesAndHeadlands = new List<int?> { idExtBoundary };
                for (int idExtHeadland = 0; idExtHeadland < ExtHeadlands.Count; idExtHeadland++) {
                    var extHeadland = ExtHeadlands[idExtHeadland];

                    NetTopologySuite.Geometries.Geometry extHeadlandPolygon = new Polygon {
                        OuterRing = extHeadland.Points.ToUtm()
                    }.To_NTS_Geometry();
                    // External headlands are tested in index order, and every one fully inside the
                    // boundary is recorded. A headland inside two boundaries therefore appears in
                    // both entries.
                    if (!externalBoundary.Disjoint(extHeadlandPolygon) && externalBoundary.Contains(extHeadlandPolygon)) {
                        externalBoundaryWitInternalBoundariesAndHeadlands.Add(idExtHeadland);
                    }
                }

                // When only the boundary index is present, a null placeholder marks "no headland"
                // and the count is 0. Otherwise the count is the number of headland indices after
                // the first element.
                if (externalBoundaryWitInternalBoundariesAndHeadlands.Count == 1) {
                    externalBoundaryWitInternalBoundariesAndHeadlands.Add(null);
                    extBoundaryWithHeadlandsCount.Add(0);//Caso não tiver headlands, o valor no vetor extBoundaryWithHeadlandsCount é 0
                } else {
                    extBoundaryWithHeadlandsCount.Add(externalBoundaryWitInternalBoundariesAndHeadlands.Count - 1);
                }

                for (int idIntBoundary = 0; idIntBoundary < IntBoundaries.Count; idIntBoundary++) {
                    var intBoundary = IntBoundaries[idIntBoundary];
                    var intBoundaryGeometry = new Polygon { OuterRing = intBoundary.Points.ToUtm() }.To_NTS_Geometry();

                    if (!externalBoundary.Disjoint(intBoundaryGeometry) && externalBoundary.Contains(intBoundaryGeometry)) {
                        var intBoundaryWitHeadlands = new List<int?> { idIntBoundary };
                        for (int idIntHeadland = 0; idIntHeadland < IntHeadlands.Count; idIntHeadland++) {
                            var intHeadland = IntHeadlands[idIntHeadland];
                            NetTopologySuite.Geometries.Geometry intHeadlandPolygon = new Polygon {
                                OuterRing = intHeadland.Points.ToUtm()
                            }.To_NTS_Geometry();

                            // Here the headland must contain the internal boundary, the reverse of
                            // the external test. The search stops at the first match, so at most
                            // one internal headland is paired with each internal boundary.
                            if (!intHeadlandPolygon.Disjoint(intBoundaryGeometry) && intHeadlandPolygon.Contains(intBoundaryGeometry)) {
                                intBoundaryWitHeadlands.Add(idIntHeadland);
                                break;
                            }

                        }
                        // Keeps each internal boundary as a pair: its index plus a headland index
                        // or null.
                        if (intBoundaryWitHeadlands.Count == 1) {
                            intBoundaryWitHeadlands.Add(null);
                        }
                        externalBoundaryWitInternalBoundariesAndHeadlands.AddRange(intBoundaryWitHeadlands);
                    }
                }
                extBoundaryWithIntBoundaryAndHeadlandsIndex.Add(externalBoundaryWitInternalBoundariesAndHeadlands);
            }

            return (extBoundaryWithIntBoundaryAndHeadlandsIndex, extBoundaryWithHeadlandsCount);
        }


        /// <summary>
        /// Merges all multipolygons into one geometry. Starting from the first, it repeatedly picks
        /// the remaining member nearest to the geometry built so far, links the two with a thin
        /// buffered segment between their nearest points, and unions both in. The input list is
        /// modified, because items are removed as they are merged. Null or empty input returns
        /// null.
        /// </summary>
        public static NetTopologySuite.Geometries.Geometry conecta_talhoes(List<NetTopologySuite.Geometries.MultiPolygon> LTAL) {
            if (LTAL == null || LTAL.Count == 0)
                return null;

            //conectar talhões
            double buffDist = 0.00001;//distancia para linha de conexão
            // A much smaller buffer distance is used when IsLatLong judges the first coordinate to
            // be latitude/longitude.
            if (CoordinateSystemConversion.IsLatLong(LTAL[0].Coordinates[0].X, LTAL[0].Coordinates[0].Y))
                buffDist = 0.0000000001;
            NetTopologySuite.Geometries.Geometry geomOri = LTAL[0];
            LTAL.RemoveAt(0);

            while (LTAL.Count > 0) {
                var distRes = double.MaxValue;
                var coordRes = new Coordinate[2];
                var id = -1;
                // Each pass measures the distance from the current union to every remaining
                // member. The strict less-than keeps the earliest index on ties.
                for (int i = 0; i < LTAL.Count; i++) {
                    var geom2 = LTAL[i];
                    var disTotal = DistGeom(geomOri, geom2);
                    var dist = disTotal.Item1;
                    var coord1 = disTotal.Item2;
                    var coord2 = disTotal.Item3;

                    if (dist < distRes) {
                        id = i;
                        coordRes = new[] { coord1, coord2 };
                        distRes = dist;
                    }
                }
                try {
                    if (id > -1) {
                        var bp = new BufferParameters
                        {
                            JoinStyle = JoinStyle.Mitre,
                            EndCapStyle = EndCapStyle.Flat
                        };
                        // The connecting segment is buffered with square ends so that it overlaps
                        // both geometries. The chosen member is buffered by the same distance with
                        // mitre joins and flat caps, and both are unioned into the growing
                        // geometry. Example: with members A, B and C, where B is nearer to A than
                        // C is, A∪B is built first, and C is then linked to the nearest point of
                        // A∪B.
                        geomOri = geomOri.Union(new LineString(coordRes).Buffer(buffDist, EndCapStyle.Square)).Union(LTAL[id].Buffer(buffDist, bp));
                        LTAL.RemoveAt(id);
                    }
                } catch {
                    // If buffering or the union throws, the chosen member is discarded, so the
                    // list still shrinks on that pass.
                    LTAL.RemoveAt(id);
                }
            }

            return geomOri;
        }

        /// <summary>
        /// Returns the minimum distance together with the nearest point pair. The first coordinate
        /// lies on geo1 and the second on geo2.
        /// </summary>
        public static (double, Coordinate, Coordinate) DistGeom(NetTopologySuite.Geometries.Geometry geo1, NetTopologySuite.Geometries.Geometry geo2) {
            var dist = geo1.Distance(geo2);
            var coords = NetTopologySuite.Operation.Distance.DistanceOp.NearestPoints(geo1, geo2);

            return (dist, coords[0], coords[1]);
        }

        /// <summary>
        /// Triangula a geometria principal do featureset. Apenas Polygonos por enquanto
        /// </summary>
        /// <param name="fs">featureset</param>
        /// <returns></returns>
        public static Featureset TriangulateBoundary(this Featureset fs) {
            // The output featureset keeps the input's geometry type, EPSG and coordinate type.
            // Only Polygon and MultiPolygon featuresets are triangulated; any other type returns
            // the input featureset itself.
            Featureset fsTri = new Featureset(fs.GeometryType);
            fsTri.EPSG = fs.EPSG;
            fsTri.CoordinateType = fs.CoordinateType;

            switch (fs.GeometryType) {
                case GeometryType.Polygon:
                    for (int j = 0; j < fs.Features.Count; j++) {
                        var feature = (Polygon)fs.GetFeature(j);
                        // Each polygon is converted to NTS and triangulated. Every resulting
                        // triangle is converted back and added as its own feature, with its
                        // Attributes set to the source feature's Attributes.
                        foreach (var triangle in TriangulateBoundary(feature.To_NTS_Geometry())) {
                            var tecTri = triangle.To_Teltano_Geometry();
                            tecTri.Attributes = feature.Attributes;
                            fsTri.AddFeature(tecTri);
                        }
                    }
                    break;
                case GeometryType.MultiPolygon:
                    for (int j = 0; j < fs.Features.Count; j++) {
                        // Multipolygons take the same path. Each triangle comes back from
                        // To_Teltano_Geometry as a polygon, so one multipolygon feature becomes
                        // many polygon features inside a featureset typed MultiPolygon.
                        var feature = (Feature)fs.GetFeature(j);
                        foreach (var triangle in TriangulateBoundary(feature.To_NTS_Geometry())) {
                            var tecTri = triangle.To_Teltano_Geometry();
                            tecTri.Attributes = feature.Attributes;
                            fsTri.AddFeature(tecTri);
                        }
                    }
                    break;
                default:
                    return fs;
            }
            return fsTri;
        }
        public static NetTopologySuite.Geometries.GeometryCollection TriangulateBoundary(NetTopologySuite.Geometries.Geometry geomOri) {
            // All vertices become Delaunay sites, including hole vertices and each ring's repeated
            // closing vertex. A zero tolerance means nearby sites are not snapped together.
            var points = geomOri.Coordinates;

            var builder = new DelaunayTriangulationBuilder();
            builder.SetSites(points);
            builder.Tolerance = 0;
            var factory = NetTopologySuite.Geometries.GeometryFactory.Default;
            var result = builder.GetTriangles(factory);
            //Filtrar somente os triangulos que estão dentro do poligono
            var listT = new List<NetTopologySuite.Geometries.Geometry>();
            foreach (var geom in result) {
                // Triangles that are not fully inside the source geometry, such as those spanning
                // a hole or a concave notch, are dropped.
                if (geomOri.Contains(geom)) {
                    listT.Add(geom);
                }
            }
            // If no triangle passes the filter, the unfiltered triangulation is returned instead
            // of an empty collection.
            if (listT.Count > 0)
                result = new NetTopologySuite.Geometries.GeometryCollection(listT.ToArray());
            return result;
        }
        #endregion
    }
}
