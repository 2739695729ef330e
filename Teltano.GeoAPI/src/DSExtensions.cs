  /*
   * Converts geometries and attribute rows between DotSpatial and the FieldData model in both
   * directions, and derives field boundaries from polygon layers. Layer conversion runs
   * To_Teltano_Featureset, which sends each shape to To_Teltano_Feature or
   * To_Teltano_MultiFeature. Those turn BasicGeometry into FieldData geometry through the Geometry
   * overloads, then copy the parent layer's DataRow into Attributes. The reverse path,
   * To_DotSpatial_Geometry, feeds SeparateInternalAndExternalBoundaries, whose DE-9IM
   * classification drives CreateMultiPolygon and CreateMultiPolygonField. conecta_talhoes joins
   * polygons using DistaGeom, closestPoints and ClosestPoint. Most methods return null instead of
   * throwing when input is null or conversion fails.
   */
  using System;
  using System.Collections.Generic;
  using System.Data;
  using System.Globalization;
  using System.Linq;
  using Teltano.FieldData;
  using Teltano.Utils;
  using DotSpatial.Data;
  using DotSpatial.Topology;
  using StringExtensions = Teltano.Utils.StringExtensions;
  using Topology = DotSpatial.Topology;

  namespace Teltano.GeoAPI
  {
      /// <summary>
      /// Holds no state; every member is static. Most geometry converters make the 2D or 3D choice
      /// once per geometry or part, from its first coordinate. A NaN Z on the DotSpatial side, or a
      /// null or zero Z on the FieldData side, means every coordinate of that geometry or part is
      /// written without Z.
      /// </summary>
      public static class DSExtensions
      {
          /// <summary>
          /// Converte uma lista de FieldData.Points para Topology.Coordinates
          /// </summary>
          /// <param name="points"></param>
          /// <returns></returns>
          public static IList<Coordinate> ToCoordinate(this List<FieldData.Point> points)
          {
              IList<Coordinate> listCoord = new List<Coordinate>();
              foreach (FieldData.Point p in points)
              {
                  // A missing Z becomes 0, not NaN, so a 2D FieldData point turns into a
                  // Coordinate with Z 0. Converting that back with ToPoint keeps the 0 as a real Z
                  // value. A null list throws on the foreach.
                  listCoord.Add(new Coordinate(p.X, p.Y, p.Z ?? 0));
              }
              return listCoord;
          }

          /// <summary>
          /// Converte um FieldData.Point para Topology.Coordinate
          /// </summary>
          /// <param name="point"></param>
          /// <returns></returns>
          public static Coordinate ToCoordinate(this FieldData.Point point)
          {
              // Same rule as the list overload: a null Z is stored as 0.
              return new Coordinate(point.X, point.Y, point.Z ?? 0);
          }

          /// <summary>
          /// Converte uma lista de Topology.Coordinates para FieldData.Points
          /// </summary>
          /// <param name="points"></param>
          /// <returns></returns>
          public static List<FieldData.Point> ToPoint(this IList<Coordinate> points)
          {
              List<FieldData.Point> listPoint = new List<FieldData.Point>();
              foreach (Coordinate c in points)
              {
                  // Each element goes through the single-Coordinate ToPoint, so the 2D or 3D
                  // choice is made per point here, not once for the whole list.
                  listPoint.Add(c.ToPoint());
              }
              return listPoint;
          }

          /// <summary>
          /// Converte um Topology.Coordinate para FieldData.Point
          /// </summary>
          /// <param name="point"></param>
          /// <returns></returns>
          public static FieldData.Point ToPoint(this Coordinate point)
          {
              // NaN Z marks a 2D coordinate in DotSpatial. Example: (1, 2, NaN) gives Point(1, 2),
              // while (1, 2, 0) gives Point(1, 2, 0) with the zero Z kept.
              if (double.IsNaN(point.Z))
              {
                  return new FieldData.Point(point.X, point.Y);
              }
              else
              {
                  return new FieldData.Point(point.X, point.Y, point.Z);
              }
          }

          /// <summary>
          /// Converte uma geometria DotSpatial em uma geometria Teltano
          /// </summary>
          /// <param name="geometry_DotSpatial"></param>
          /// <returns></returns>
          public static Feature To_Teltano_Geometry(this DotSpatial.Topology.Geometry geometry_DotSpatial)
          {
              // Null in gives null out. This overload has no catch, so exceptions from malformed
              // geometry reach the caller.
              if (geometry_DotSpatial == null)
              {
                  return null;
              }

              // With no argument the call binds to the GetGeoType overload without the optional
              // flag, which maps FeatureType.Polygon to MultiPolygon. So geometries whose
              // FeatureType is Polygon are converted by the MultiPolygon case.
              GeometryType geometryType = geometry_DotSpatial.FeatureType.GetGeoType();
              switch (geometryType)
              {
                  case GeometryType.Point:
                      Point point = new Point();
                      DotSpatial.Topology.Geometry geo_dotspatial = geometry_DotSpatial;
                      // Only the first coordinate is read; a point geometry with no coordinates
                      // makes this index fail.
                      if (double.IsNaN(geo_dotspatial.Coordinates[0].Z))
                      {
                          point.point = new FieldData.Point(geo_dotspatial.Coordinates[0].X, geo_dotspatial.Coordinates[0].Y);
                      }
                      else
                      {
                          point.point = new FieldData.Point(geo_dotspatial.Coordinates[0].X, geo_dotspatial.Coordinates[0].Y, geo_dotspatial.Coordinates[0].Z);
                      }
                      return point;

                  case GeometryType.Line:
                  {
                      Line line = new Line();
                      DotSpatial.Topology.Geometry geoline_dotspatial = geometry_DotSpatial;
                      // The first vertex decides for the whole line. Example: if the first vertex
                      // has Z 5, every vertex is written with its own Z, even a NaN one; if the
                      // first has NaN Z, all Z values are dropped.
                      bool withoutZ = double.IsNaN(geoline_dotspatial.Coordinates[0].Z);
                      foreach (Coordinate c in geoline_dotspatial.Coordinates)
                      {
                          if (withoutZ)
                          {
                              line.Points.Add(new FieldData.Point(c.X, c.Y));
                          }
                          else
                          {
                              line.Points.Add(new FieldData.Point(c.X, c.Y, c.Z));
                          }
                      }
                      return line;
                  }

                  case GeometryType.Polygon:
                      {
                          Polygon polygon = new Polygon();
                          DotSpatial.Topology.Geometry geopol_dotspatial = geometry_DotSpatial;
                          bool withoutZ = double.IsNaN(geopol_dotspatial.Coordinates[0].Z);

                          // Only the first basic geometry is read, so any further parts are not
                          // copied into this Polygon.
                          Topology.Polygon polygon1 = (Topology.Polygon)geopol_dotspatial.GetBasicGeometryN(0);
                          foreach (Coordinate c in polygon1.ExteriorRing.Coordinates)
                          {
                              if (withoutZ)
                              {
                                  polygon.OuterRing.Add(new FieldData.Point(c.X, c.Y));
                              }
                              else
                              {
                                  polygon.OuterRing.Add(new FieldData.Point(c.X, c.Y, c.Z));
                              }
                          }

                          // Each hole becomes a Ring in InnerRings, in DotSpatial's hole order,
                          // using the Z choice made from the first coordinate of the whole
                          // geometry.
                          foreach (Topology.ILinearRing iLinearRing in polygon1.Holes)
                          {
                              Ring ring = new Ring();
                              foreach (Coordinate c in iLinearRing.Coordinates)
                              {
                                  if (withoutZ)
                                  {
                                      ring.Points.Add(new FieldData.Point(c.X, c.Y));
                                  }
                                  else
                                  {
                                      ring.Points.Add(new FieldData.Point(c.X, c.Y, c.Z));
                                  }
                              }
                              polygon.InnerRings.Add(ring);
                          }
                          return polygon;
                      }
                  case GeometryType.MultiPolygon:
                      {
                          MultiPolygon polygon = new MultiPolygon();
                          DotSpatial.Topology.Geometry geopol_dotspatial = geometry_DotSpatial;
                          bool withoutZ = double.IsNaN(geopol_dotspatial.Coordinates[0].Z);

                          // One FieldData Polygon per part, in part order. Each part is cast to
                          // Topology.Polygon, so a non-polygon part throws out of this method.
                          for (int i = 0; i < geopol_dotspatial.NumGeometries; i++)
                          {
                              Feature outerPolygon = new Polygon();
                              Topology.Polygon polygon1 = (Topology.Polygon)geopol_dotspatial.GetBasicGeometryN(i);
                              foreach (Coordinate c in polygon1.ExteriorRing.Coordinates)
                              {
                                  if (withoutZ)
                                  {
                                      ((Polygon)outerPolygon).OuterRing.Add(new FieldData.Point(c.X, c.Y));
                                  }
                                  else
                                  {
                                      ((Polygon)outerPolygon).OuterRing.Add(new FieldData.Point(c.X, c.Y, c.Z));
                                  }
                              }
                              foreach (Topology.ILinearRing iLinearRing in polygon1.Holes)
                              {

                                  Ring ring = new Ring();
                                  foreach (Coordinate c in iLinearRing.Coordinates)
                                  {
                                      if (withoutZ)
                                      {
                                          ring.Points.Add(new FieldData.Point(c.X, c.Y));
                                      }
                                      else
                                      {
                                          ring.Points.Add(new FieldData.Point(c.X, c.Y, c.Z));
                                      }
                                  }
                                  ((Polygon)outerPolygon).InnerRings.Add(ring);
                              }
                              // Holes stay attached to their own part as InnerRings, unlike the
                              // list-returning To_Teltano_MultiGeometry, which splits them out.
                              polygon.Polygons.Add((Polygon)outerPolygon);
                          }

                          return polygon;
                      }
                  default:
                      break;
              }

              // Types other than Point, Line, Polygon and MultiPolygon give null.
              return null;
          }

          /// <summary>
          /// Converte uma geometria DotSpatial em uma lista de geometrias Teltano
          /// </summary>
          /// <param name="geometry_DotSpatial"></param>
          /// <returns></returns>
          public static List<Feature> To_Teltano_MultiGeometry(this DotSpatial.Topology.Geometry geometry_DotSpatial)
          {
              // Null in gives null out. Exceptions from casts or indexing are not caught in this
              // method.
              if (geometry_DotSpatial == null)
              {
                  return null;
              }

              // Same parameterless GetGeoType binding as in To_Teltano_Geometry, so geometries
              // whose FeatureType is Polygon reach the MultiPolygon case.
              GeometryType geometryType = geometry_DotSpatial.FeatureType.GetGeoType();
              switch (geometryType)
              {
                  case GeometryType.Line:
                      List<Feature> lines = new List<Feature>();
                      // Each sub-geometry becomes its own Line, and each decides 2D or 3D from its
                      // own first vertex. Example: a MultiLineString of three parts yields a list
                      // of three Lines.
                      for (int i = 0; i < geometry_DotSpatial.NumGeometries; i++)
                      {
                          var geo_dotspatial = geometry_DotSpatial.GetGeometryN(i);
                          Line line = new Line();
                          bool withoutZ = double.IsNaN(geo_dotspatial.Coordinates[0].Z);

                          foreach (Coordinate c in geo_dotspatial.Coordinates)
                          {
                              if (withoutZ)
                              {
                                  line.Points.Add(new FieldData.Point(c.X, c.Y));
                              }
                              else
                              {
                                  line.Points.Add(new FieldData.Point(c.X, c.Y, c.Z));
                              }
                          }
                          lines.Add(line);
                      }

                      return lines;

                  case GeometryType.Polygon:
                      {
                          List<Feature> polygons = new List<Feature>();
                          for (int i = 0; i < geometry_DotSpatial.NumGeometries; i++)
                          {
                              var geopol_dotspatial = geometry_DotSpatial.GetGeometryN(i);
                              // A part that is not a Topology.Polygon fails this cast and throws
                              // out of the method.
                              Topology.Polygon polygon1 = (Topology.Polygon)geopol_dotspatial;

                              Polygon outerPolygon = new Polygon();
                              bool withoutZ = double.IsNaN(geopol_dotspatial.Coordinates[0].Z);
                              foreach (Coordinate c in polygon1.ExteriorRing.Coordinates)
                              {
                                  if (withoutZ)
                                  {
                                      outerPolygon.OuterRing.Add(new FieldData.Point(c.X, c.Y));
                                  }
                                  else
                                  {
                                      outerPolygon.OuterRing.Add(new FieldData.Point(c.X, c.Y, c.Z));
                                  }
                              }
                              // The exterior is added as a Polygon with no inner rings. Hole
                              // coordinates are then written as the outer ring of the Polygon
                              // created on the next line, which is added to the list once for each
                              // hole.
                              polygons.Add(outerPolygon);
                              outerPolygon = new Polygon();

                              foreach (Topology.ILinearRing iLinearRing in polygon1.Holes)
                              {

                                  foreach (Coordinate c in iLinearRing.Coordinates)
                                  {
                                      if (withoutZ)
                                      {
                                          outerPolygon.OuterRing.Add(new FieldData.Point(c.X, c.Y));
                                      }
                                      else
                                      {
                                          outerPolygon.OuterRing.Add(new FieldData.Point(c.X, c.Y, c.Z));
                                      }
                                  }
                                  polygons.Add(outerPolygon);
                              }
                          }
                          return polygons;
                      }
                  case GeometryType.MultiPolygon:
                      {
                          // For each part the list receives the exterior wrapped in a one-polygon
                          // MultiPolygon, then one such MultiPolygon per hole, with the hole's
                          // ring as its outer ring. Example: a single part with two holes gives
                          // [exterior, hole1, hole2]. To_Teltano_MultiFeature relies on entries
                          // after the first being MultiPolygons when it zeroes rate attributes.
                          List<Feature> polygons = new List<Feature>();
                          for (int i = 0; i < geometry_DotSpatial.NumGeometries; i++)
                          {
                              var geopol_dotspatial = geometry_DotSpatial.GetGeometryN(i);

                              Topology.Polygon polygon1 = (Topology.Polygon)geopol_dotspatial;

                              MultiPolygon multiPolygon = new MultiPolygon();
                              Polygon outerPolygon = new Polygon();
                              // The Z choice is made per part, from that part's first coordinate.
                              bool withoutZ = double.IsNaN(geopol_dotspatial.Coordinates[0].Z);

                              foreach (Coordinate c in polygon1.ExteriorRing.Coordinates)
                              {
                                  if (withoutZ)
                                  {
                                      outerPolygon.OuterRing.Add(new FieldData.Point(c.X, c.Y));
                                  }
                                  else
                                  {
                                      outerPolygon.OuterRing.Add(new FieldData.Point(c.X, c.Y, c.Z));
                                  }
                              }
                              multiPolygon.Polygons.Add(outerPolygon);
                              polygons.Add(multiPolygon);

                              foreach (Topology.ILinearRing iLinearRing in polygon1.Holes)
                              {
                                  multiPolygon = new MultiPolygon();
                                  outerPolygon = new Polygon();
                                  foreach (Coordinate c in iLinearRing.Coordinates)
                                  {
                                      if (withoutZ)
                                      {
                                          outerPolygon.OuterRing.Add(new FieldData.Point(c.X, c.Y));
                                      }
                                      else
                                      {
                                          outerPolygon.OuterRing.Add(new FieldData.Point(c.X, c.Y, c.Z));
                                      }
                                  }
                                  multiPolygon.Polygons.Add(outerPolygon);
                                  polygons.Add(multiPolygon);
                              }

                          }
                          return polygons;
                      }
                  default:
                      break;
              }

              // Other geometry types give null.
              return null;
          }

          /// <summary>
          /// Returns null both for a null feature and for any exception, such as BasicGeometry not
          /// being a DotSpatial.Topology.Geometry. Unlike To_Teltano_Feature, no attributes are
          /// copied.
          /// </summary>
          public static Feature To_Teltano_Geometry(this IFeature feature_DotSpatial)
          {
              if (feature_DotSpatial == null)
              {
                  return null;
              }

              try
              {
                  return ((DotSpatial.Topology.Geometry)feature_DotSpatial.BasicGeometry).To_Teltano_Geometry();
              }
              catch (Exception)
              {
                  return null;
              }
          }

          /// <summary>
          /// Converts the geometry, then copies the feature's DataRow into Attributes in two
          /// passes. The first pass may retype string columns whose value in this row parses as a
          /// number; the second builds one Attribute per column. Any exception in either pass makes
          /// the whole result null, so one bad value drops the feature.
          /// </summary>
          public static Feature To_Teltano_Feature(this IFeature feature_DotSpatial)
          {
              if (feature_DotSpatial == null)
              {
                  return null;
              }

              try
              {
                  Feature geometry_Teltano = ((DotSpatial.Topology.Geometry)feature_DotSpatial.BasicGeometry).To_Teltano_Geometry();
                  // A geometry type the converter does not handle yields null here, before any
                  // attribute work.
                  if (geometry_Teltano == null)
                  {
                      return null;
                  }

                  // Set when the first five columns match a fixed name layout; it switches string
                  // values to the truncation rules of the second pass.
                  bool isCOT = false;
                  // When the feature has no parent featureset, or its table has no columns, the
                  // first pass is skipped.
                  if ((feature_DotSpatial.ParentFeatureSet?.DataTable.Columns?.Count ?? 0) > 0)
                  {
                      var dcs = feature_DotSpatial.ParentFeatureSet.GetColumns();
                      if (dcs.Length >= 5)
                      {
                          // Names must match exactly and in this order; columns after the fifth do
                          // not affect the test.
                          if ((dcs[0].ColumnName == "StartTime") && (dcs[1].ColumnName == "StopTime") &&
                              (dcs[2].ColumnName == "Product-01") && (dcs[3].ColumnName == "Value-01") &&
                              (dcs[4].ColumnName == "Unit-01"))
                          {
                              isCOT = true;
                          }
                      }

                      // Columns whose upper-cased name equals one of these are never retyped,
                      // whatever their content.
                      List<string> matchAttrsNotText = new List<string>() { "GROWER", "CLIENT", "CLIENTE", "CLI", "FARM", "FAZENDA", "FAZ", "GRANJA", "FIELD", "TALHAO", "TAL", "CAMPO", "NOME", "NAME", "NOMBRE", "COR", "COLOR", "HDA", "STE", "LET", "TAB" };
                      // Column names for which ContainsAny finds any of these entries are also
                      // left as text.
                      List<string> exceptionsMatchAttrsNotText = new List<string>() { "NAME", "COD" };
                      // Each list returned by GetColumnConversionExclusions replaces its default
                      // only when it is non-empty; a null or empty list leaves that default in
                      // place.
                      var exclusions = Utils.GetColumnConversionExclusions("C:\\Teltano\\SynoRel\\Config\\NOT_CONVERTED.txt");
                      var matchAttrsNotTextExclusions = exclusions.Item1;
                      var exceptionsMatchAttrsNotTextExclusions = exclusions.Item2;
                      if (matchAttrsNotTextExclusions?.Count > 0)
                      {
                          matchAttrsNotText = matchAttrsNotTextExclusions;
                      }
                      if (exceptionsMatchAttrsNotTextExclusions?.Count > 0)
                      {
                          exceptionsMatchAttrsNotText = exceptionsMatchAttrsNotTextExclusions;
                      }
                      // Only string-typed columns that pass both name filters are tested, and only
                      // against this feature's value. Because NumberStyles.Number allows thousands
                      // separators, "1,250" parses as 1250 and also causes the retype.
                      for (int i = 0; i < dcs.Length; i++)
                      {
                          Type type = dcs[i].DataType;
                          string colNameUpperCase = dcs[i].ToString().ToUpper();
                          if ((type == typeof(string)) && (!matchAttrsNotText.Contains(colNameUpperCase)) &&
                              ((!colNameUpperCase.ContainsAny(exceptionsMatchAttrsNotText, StringComparison.CurrentCultureIgnoreCase))))
                          {
                              double doubleValue = 0.0;
                              if (double.TryParse(feature_DotSpatial.DataRow[i].ToString(), NumberStyles.Number,
                                  CultureInfo.InvariantCulture, out doubleValue))
                              {
                                  // The column is marked double by changing its DataType; the
                                  // second pass parses string values of any column whose DataType
                                  // reads double.
                                  dcs[i].DataType = typeof(double);
                              }
                          }
                      }
                  }

                  // A feature with no parent featureset throws here, and the outer catch returns
                  // null.
                  if (feature_DotSpatial.ParentFeatureSet.DataTable.Columns != null)
                  {
                      var dcs = feature_DotSpatial.ParentFeatureSet.GetColumns();
                      // Values are read by column position, so the row and GetColumns must list
                      // columns in the same order.
                      DataRow dr = feature_DotSpatial.DataRow;

                      for (int i = 0; i < dcs.Length; i++)
                      {
                          // Attribute names are column names passed through ValidateString with
                          // "_", as CopyColumns also does. The COT checks below compare against
                          // this adjusted name.
                          string fieldName = dcs[i].ColumnName.ValidateString("_");
                          Type drType = dr[i].GetType();
                          if (drType != typeof(DBNull))
                          {
                              if (drType == typeof(string))
                              {
                                  // Strings starting with "-nan" or "***" after trimming are
                                  // stored as a value-less double attribute, as DBNull is, and
                                  // skip the rest of the handling.
                                  if (((string)dr[i]).Trim().StartsWith("-nan", StringComparison.OrdinalIgnoreCase) ||
                                     ((string)dr[i]).Trim().StartsWith("***", StringComparison.OrdinalIgnoreCase))
                                  {
                                      geometry_Teltano.Attributes.Add(new Attribute(fieldName, typeof(double)));
                                      continue;
                                  }
                              }
                              if ((isCOT) && (drType == typeof(string)))
                              {
                                  // if we have a COT file, reformat the COT particular fields
                                  string strDataContent = (string)dr[i];
                                  // By default the whole string is kept; each branch below narrows
                                  // how many leading characters remain.
                                  int strCharToExtract = strDataContent.Length;
                                  if ((fieldName == "StartTime") || (fieldName == "StopTime"))
                                  {
                                      // Time fields keep their first 9 characters. A shorter value
                                      // makes Substring throw, and the feature converts to null.
                                      strCharToExtract = 9;
                                  }
                                  else if (fieldName.StartsWith("Product"))
                                  {
                                      // Product fields keep their first 7 characters.
                                      strCharToExtract = 7;
                                  }
                                  else if (fieldName.StartsWith("Value"))
                                  {
                                      // When there is no '.', the whole value is kept.
                                      int dotIndex = ((string)dr[i]).IndexOf(".");
                                      // Keeps at most two digits after the dot, without rounding.
                                      // Example: "12.3456" has its dot at index 2, so min(5, 7) =
                                      // 5 and the result is "12.34".
                                      strCharToExtract = dotIndex < 0 ? strDataContent.Length : Math.Min(dotIndex + 3, strDataContent.Length);
                                  }
                                  else if (fieldName.StartsWith("Unit"))
                                  {
                                      // Keeps up to two characters after the first "/". Example:
                                      // "kg/ha" has "/" at index 2, giving 5 and the whole
                                      // "kg/ha". A value with no "/" gives -1 + 3 = 2, keeping two
                                      // characters.
                                      strCharToExtract = ((string)dr[i]).IndexOf("/") + 3;
                                  }
                                  string strAdjustedContent = strDataContent.Substring(0, strCharToExtract);
                                  geometry_Teltano.Attributes.Add(new Attribute(fieldName, strAdjustedContent));
                              }
                              else
                              {
                                  // String values in a double column are parsed with the invariant
                                  // culture. A value that fails, for example "n/a", becomes the
                                  // integer 0 rather than a double.
                                  if ((drType == typeof(string)) && (dcs[i].DataType == typeof(double)))
                                  {
                                      double doubleValue = 0.0;
                                      if (double.TryParse(((string)dr[i]), NumberStyles.Number,
                                          CultureInfo.InvariantCulture, out doubleValue))
                                      {
                                          geometry_Teltano.Attributes.Add(new Attribute(fieldName, doubleValue));
                                      }
                                      else
                                      {
                                          geometry_Teltano.Attributes.Add(new Attribute(fieldName, 0));
                                      }
                                  }
                                  else
                                  {
                                      // Any other value is stored as the DataRow holds it, with no
                                      // conversion.
                                      geometry_Teltano.Attributes.Add(new Attribute(fieldName, dr[i]));
                                  }
                              }
                          }
                          else
                          {
                              // DBNull becomes an attribute that carries only the column's
                              // DataType.
                              geometry_Teltano.Attributes.Add(new Attribute(fieldName, dcs[i].DataType));
                          }
                      }
                  }
                  return geometry_Teltano;
              }
              catch (Exception)
              {
                  return null;
              }
          }

          /// <summary>
          /// Converte uma geometria DotSpatial em uma geometria, existente ou não, do Teltano.FieldData.Feature
          /// </summary>
          /// <param name="feature_DotSpatial"></param>
          /// <returns></returns>
          public static List<Feature> To_Teltano_MultiGeometry(this IFeature feature_DotSpatial)
          {
              // && binds tighter than ||, so the guard reads: null, or neither a Line feature nor
              // a "MultiLineString". Polygon and point features therefore return null.
              if (feature_DotSpatial == null || feature_DotSpatial?.FeatureType != FeatureType.Line &&
                                             feature_DotSpatial?.GeometryType != "MultiLineString")
              {
                  return null;
              }

              try
              {
                  // Exceptions, including a failed cast of BasicGeometry, give null.
                  return ((DotSpatial.Topology.Geometry)feature_DotSpatial.BasicGeometry).To_Teltano_MultiGeometry();
              }
              catch (Exception)
              {
                  return null;
              }
          }

          /// <summary>
          /// Converte uma geometria DotSpatial em uma geometria, existente ou não, do Teltano.FieldData.Feature
          /// </summary>
          /// <param name="feature_DotSpatial"></param>
          /// <returns></returns>
          public static List<Feature> To_Teltano_MultiFeature(this IFeature feature_DotSpatial)
          {
              // Accepts Line features, "MultiLineString" geometries and Polygon features; all
              // others, and null, give null.
              if (feature_DotSpatial == null || (feature_DotSpatial?.FeatureType != FeatureType.Line &&
                  feature_DotSpatial?.GeometryType != "MultiLineString" && feature_DotSpatial?.FeatureType != FeatureType.Polygon))
              {
                  return null;
              }

              try
              {
                  // Going through the Geometry overload, polygons expand to the list form, with
                  // each exterior and each hole as a separate entry.
                  var geometries_Teltano = ((DotSpatial.Topology.Geometry)feature_DotSpatial.BasicGeometry).To_Teltano_MultiGeometry();
                  if (geometries_Teltano == null)
                  {
                      return null;
                  }

                  // Attributes are copied only when the parent table has columns. A null parent
                  // featureset throws, and the catch returns null.
                  if (feature_DotSpatial.ParentFeatureSet.DataTable.Columns?.Count > 0)
                  {
                      var dcs = feature_DotSpatial.ParentFeatureSet.GetColumns();
                      DataRow dr = feature_DotSpatial.DataRow;

                      // Every entry gets its own Attribute list built from the same DataRow, so
                      // all entries of one feature carry the same values except under the rate
                      // rule below.
                      for (int j = 0; j < geometries_Teltano.Count; j++)
                      {
                          Feature geometry_Teltano = geometries_Teltano[j];
                          for (int i = 0; i < dcs.Length; i++)
                          {
                              string fieldName = dcs[i].ColumnName.ValidateString("_");
                              if (dr[i].GetType() != typeof(DBNull))
                              {
                                  // For polygons, entries after the first have rate columns set to
                                  // 0. This applies only to double columns named RATE, TAXA or
                                  // TASA, ignoring case. Example: a single-part polygon with one
                                  // hole and RATE 120 gives the exterior RATE 120 and the hole
                                  // entry RATE 0. For a multi-part polygon the second part's
                                  // exterior is also past the first entry and is zeroed too. The
                                  // non-short-circuit | gives the same result as ||.
                                  if ((j > 0) && (geometry_Teltano.GeometryType == GeometryType.MultiPolygon) &&
                                      (dcs[i].DataType == typeof(double)) && (fieldName.Equals("RATE", StringComparison.InvariantCultureIgnoreCase) |
                                                                              fieldName.Equals("TAXA", StringComparison.InvariantCultureIgnoreCase) |
                                                                              fieldName.Equals("TASA", StringComparison.InvariantCultureIgnoreCase)))
                                  {
                                      geometry_Teltano.Attributes.Add(new Attribute(fieldName, 0));
                                  }
                                  else
                                  {
                                      geometry_Teltano.Attributes.Add(new Attribute(fieldName, dr[i]));
                                  }
                              }
                              else
                              {
                                  // DBNull again becomes a typed attribute with no value.
                                  geometry_Teltano.Attributes.Add(new Attribute(fieldName, dcs[i].DataType));
                              }
                          }
                      }
                  }
                  return geometries_Teltano;
              }
              catch (Exception)
              {
                  return null;
              }
          }

          /// <summary>
          /// Converte um conjunto de feições DotSpatial em um conjunto de feições, existente ou não, do Teltano.FieldData.Featureset
          /// </summary>
          /// <param name="fs"></param>
          /// <returns></returns>
          public static Featureset To_Teltano_Featureset(this IFeatureSet fs)
          {
              // Calling To_Teltano_Featureset() with no argument binds to this overload, which
              // keeps polygons on the single-feature path.
              return To_Teltano_Featureset(fs, false);
          }

          /// <summary>
          /// Converte um conjunto de feições DotSpatial em um conjunto de feições, existente ou não, do Teltano.FieldData.Featureset
          /// </summary>
          /// <param name="fs"></param>
          /// <returns></returns>
          public static Featureset To_Teltano_Featureset(this IFeatureSet fs, bool cvtInnerRingsRate = false)
          {
              if (fs == null)
              {
                  return null;
              }

              // The layer type comes from the parameterless GetGeoType, so a polygon layer becomes
              // a MultiPolygon Featureset.
              Featureset fs_Teltano = new Featureset(fs.FeatureType.GetGeoType());
              // Features are read by position, from 0 to ShapeIndices.Count - 1.
              for (int i = 0; i < fs.ShapeIndices.Count; i++)
              {
                  // An exception for one shape skips only that shape; the loop continues with the
                  // next.
                  try
                  {
                      var feature_DotSpatial = fs.GetFeature(i);
                      // MultiLineString shapes always take the splitting path; polygons take it
                      // only when cvtInnerRingsRate is set.
                      if ((feature_DotSpatial.GeometryType == "MultiLineString") ||
                          ((cvtInnerRingsRate) && (feature_DotSpatial.FeatureType == FeatureType.Polygon)))
                      {
                          var allFeatures = feature_DotSpatial.To_Teltano_MultiFeature();
                          // A null or empty result adds nothing.
                          if (allFeatures?.Count > 0)
                              fs_Teltano.Features.AddRange(allFeatures);
                      }
                      else
                      {
                          var feature_Teltano = feature_DotSpatial.To_Teltano_Feature();
                          // A failed conversion gives null, which is still passed to AddFeature.
                          fs_Teltano.AddFeature(feature_Teltano);
                      }
                  }
                  catch { };
              }
              return fs_Teltano;
          }

          /// <summary>
          /// Converte uma geometria Teltano em geometria DotSpatial
          /// </summary>
          /// <param name="feature_Teltano"></param>
          /// <returns></returns>
          public static DotSpatial.Topology.Geometry To_DotSpatial_Geometry(this Feature feature_Teltano)
          {
              // Null in gives null out; any exception while building the geometry also gives null.
              if (feature_Teltano == null)
              {
                  return null;
              }

              try
              {
                  GeometryType geoType = feature_Teltano.GeometryType;
                  switch (geoType)
                  {
                      case GeometryType.Point:
                          var point = feature_Teltano as Point;

                          Coordinate c = new Coordinate();
                          // A null or exactly zero Z means 2D. Example: (3, 4, 0) becomes
                          // Coordinate(3, 4), so a real elevation of 0 does not survive the round
                          // trip.
                          bool with2D = true;
                          if (point.point.Z != null)
                          {
                              if (point.point.Z != 0)
                              {
                                  with2D = false;
                              }
                          }
                          if (with2D)
                          {
                              c = new Coordinate(point.point.X, point.point.Y);
                          }
                          else
                          {
                              // This cast is reached only after Z was found to be non-null.
                              c = new Coordinate(point.point.X, point.point.Y, (double)point.point.Z);
                          }
                          return new DotSpatial.Topology.Point(c);
                      case GeometryType.Line:
                          Line line_Teltano = feature_Teltano as Line;

                          bool withoutZLine = true;
                          // The first point decides for the whole line, and an empty Points list
                          // throws here, so the method returns null. If the first Z is non-zero
                          // and a later one is null, the (double) cast throws and the result is
                          // also null.
                          if (line_Teltano.Points[0].Z != null)
                          {
                              if (line_Teltano.Points[0].Z != 0)
                              {
                                  withoutZLine = false;
                              }
                          }

                          CoordinateList coordinateList = new CoordinateList();

                          foreach (var c1 in line_Teltano.Points)
                          {
                              if (withoutZLine)
                              {
                                  coordinateList.Add(new Coordinate(c1.X, c1.Y));
                              }
                              else
                              {
                                  coordinateList.Add(new Coordinate(c1.X, c1.Y, (double)c1.Z));
                              }
                          }
                          // Line features come back as a single LineString.
                          return new LineString(coordinateList);

                      case GeometryType.Polygon:
                          {
                              Polygon polygon_Teltano = feature_Teltano as Polygon;
                              bool withoutZPolygon = true;
                              // The same first-point rule, applied to the outer ring and to all
                              // inner rings.
                              if (polygon_Teltano.OuterRing[0].Z != null)
                              {
                                  if (polygon_Teltano.OuterRing[0].Z != 0)
                                  {
                                      withoutZPolygon = false;
                                  }
                              }
                              CoordinateList coordinatesOuterRing = new CoordinateList();
                              ILinearRing outerRing;
                              Topology.Polygon outerPolygon;
                              int nInnerRings;
                              List<ILinearRing> innerRings;

                              foreach (var c1 in polygon_Teltano.OuterRing)
                              {
                                  if (withoutZPolygon)
                                  {
                                      coordinatesOuterRing.Add(new Coordinate(c1.X, c1.Y));
                                  }
                                  else
                                  {
                                      coordinatesOuterRing.Add(new Coordinate(c1.X, c1.Y, (double)c1.Z));
                                  }
                              }
                              outerRing = new LinearRing(coordinatesOuterRing);
                              // This polygon only serves to test each hole; the returned polygon
                              // is built again from outerRing with the kept holes.
                              outerPolygon = new Topology.Polygon(outerRing);

                              nInnerRings = polygon_Teltano.InnerRings.Count;
                              innerRings = new List<ILinearRing>();

                              for (int i = 0; i < nInnerRings; i++)
                              {
                                  Ring ring = polygon_Teltano.InnerRings[i];
                                  CoordinateList coordinatesInnerRing = new CoordinateList();

                                  foreach (var c1 in ring.Points)
                                  {
                                      if (withoutZPolygon)
                                      {
                                          coordinatesInnerRing.Add(new Coordinate(c1.X, c1.Y));
                                      }
                                      else
                                      {
                                          coordinatesInnerRing.Add(new Coordinate(c1.X, c1.Y, (double)c1.Z));
                                      }
                                  }
                                  Topology.Polygon innerPolygon = new Topology.Polygon(new LinearRing(coordinatesInnerRing));

                                  // Holes are filtered against the outer polygon. Example: a hole
                                  // fully inside is kept as it is; a hole that crosses the
                                  // boundary is replaced by its intersection with the outer
                                  // polygon; a hole wholly outside is dropped.
                                  if (!(outerPolygon.Disjoint(innerPolygon)))
                                  {
                                      if (outerPolygon.Contains(innerPolygon))
                                      {
                                          innerRings.Add(new LinearRing(coordinatesInnerRing));
                                      }
                                      else if (outerPolygon.Intersects(innerPolygon) | outerPolygon.Overlaps(innerPolygon))
                                      {
                                          // The intersection's coordinates, taken in order, form
                                          // the new ring.
                                          var coordinatesIntersectionPolygon = outerPolygon.Intersection(innerPolygon);
                                          innerRings.Add(new LinearRing(coordinatesIntersectionPolygon.Coordinates));
                                      }
                                  }
                                  else
                                  {
                                      continue;
                                  }
                              }
                              // Holes appear in the order of InnerRings, minus any that were
                              // dropped.
                              return new Topology.Polygon(outerRing, innerRings.ToArray());
                          }

                      case GeometryType.MultiPolygon:
                          {
                              MultiPolygon multipolygon_Teltano = feature_Teltano as MultiPolygon;
                              bool withoutZPolygon = true;
                              // The first point of the first part decides for every part.
                              if (multipolygon_Teltano.Polygons[0].OuterRing[0].Z != null)
                              {
                                  if (multipolygon_Teltano.Polygons[0].OuterRing[0].Z != 0)
                                  {
                                      withoutZPolygon = false;
                                  }
                              }
                              List<DotSpatial.Topology.Polygon> polygons = new List<DotSpatial.Topology.Polygon>();
                              // Each part gets the same hole filtering as the Polygon case, tested
                              // only against its own exterior.
                              foreach (Polygon polygon_Teltano in multipolygon_Teltano.Polygons)
                              {
                                  CoordinateList coordinatesOuterRing = new CoordinateList();
                                  ILinearRing outerRing;
                                  Topology.Polygon outerPolygon;
                                  int nInnerRings;
                                  List<ILinearRing> innerRings;

                                  foreach (var c1 in polygon_Teltano.OuterRing)
                                  {
                                      if (withoutZPolygon)
                                      {
                                          coordinatesOuterRing.Add(new Coordinate(c1.X, c1.Y));
                                      }
                                      else
                                      {
                                          coordinatesOuterRing.Add(new Coordinate(c1.X, c1.Y, (double)c1.Z));
                                      }
                                  }
                                  outerRing = new LinearRing(coordinatesOuterRing);
                                  outerPolygon = new Topology.Polygon(outerRing);

                                  nInnerRings = polygon_Teltano.InnerRings.Count;
                                  innerRings = new List<ILinearRing>();

                                  for (int i = 0; i < nInnerRings; i++)
                                  {
                                      Ring ring = polygon_Teltano.InnerRings[i];
                                      CoordinateList coordinatesInnerRing = new CoordinateList();

                                      foreach (var c1 in ring.Points)
                                      {
                                          if (withoutZPolygon)
                                          {
                                              coordinatesInnerRing.Add(new Coordinate(c1.X, c1.Y));
                                          }
                                          else
                                          {
                                              coordinatesInnerRing.Add(new Coordinate(c1.X, c1.Y, (double)c1.Z));
                                          }
                                      }
                                      Topology.Polygon innerPolygon = new Topology.Polygon(new LinearRing(coordinatesInnerRing));

                                      if (!(outerPolygon.Disjoint(innerPolygon)))
                                      {
                                          if (outerPolygon.Contains(innerPolygon))
                                          {
                                              innerRings.Add(new LinearRing(coordinatesInnerRing));
                                          }
                                          else if (outerPolygon.Intersects(innerPolygon) | outerPolygon.Overlaps(innerPolygon))
                                          {
                                              var coordinatesIntersectionPolygon = outerPolygon.Intersection(innerPolygon);
                                              innerRings.Add(new LinearRing(coordinatesIntersectionPolygon.Coordinates));
                                          }
                                      }
                                      else
                                      {
                                          continue;
                                      }
                                  }
                                  polygons.Add(new Topology.Polygon(outerRing, innerRings.ToArray()));
                              }
                              // Parts keep their order in the resulting MultiPolygon.
                              return new Topology.MultiPolygon(polygons.ToArray());
                          }
                      default:
                          break;
                  }
              }
              catch (Exception)
              {
                  return null;
              }
              // Other geometry types give null.
              return null;
          }

          /// <summary>
          /// Splits a polygon layer into boundaries that reach outside some other feature and
          /// boundaries that lie inside one, comparing every pair of converted features. Each
          /// result polygon carries one part's exterior ring only, and shares the source feature's
          /// Attributes.
          /// </summary>
          public static System.ValueTuple<List<Polygon>, List<Polygon>> SeparateInternalAndExternalBoundaries(this Featureset fs_Teltano)
          {
              // Null layers and non-polygon layers return a tuple of two nulls, not two empty
              // lists.
              var theNullValueTuple = new System.ValueTuple<List<Polygon>, List<Polygon>>(null, null);
              if (fs_Teltano == null || ((fs_Teltano.GeometryType != GeometryType.MultiPolygon) &&
                  (fs_Teltano.GeometryType != GeometryType.Polygon)))
              {
                  return theNullValueTuple;
              }

              List<Polygon> polyExternal = new List<Polygon>();
              List<Polygon> polyInternal = new List<Polygon>();
              try
              {
                  List<DotSpatial.Topology.Geometry> geometries = new List<DotSpatial.Topology.Geometry>();
                  for (int i = 0; i < fs_Teltano.Features.Count; i++)
                  {
                      Feature feature = fs_Teltano.GetFeature(i);
                      // A feature that fails to convert leaves a null entry. This keeps indexes
                      // aligned with Features, and the entry is skipped below.
                      geometries.Add(feature.To_DotSpatial_Geometry());
                  }
                  List<int> indexIsInside = new List<int>();
                  List<int> indexIsOutside = new List<int>();

                  for (int i = 0; i < geometries.Count; i++)
                  {
                      DotSpatial.Topology.Geometry geoI = geometries[i];
                      if (geoI == null)
                          continue;
                      for (int j = 0; j < geometries.Count; j++)
                      {
                          if (j == i || geometries[j] == null)
                              continue;
                          DotSpatial.Topology.Geometry geoJ = geometries[j];
                          // Relate gives the DE-9IM matrix of geoI against geoJ. The
                          // Interior/Interior cell is Surface when the interiors share area. The
                          // Interior/Exterior cell is Surface when part of geoI's interior lies
                          // outside geoJ, and False when none of it does.
                          IIntersectionMatrix intersectionMatrix = geoI.Relate(geoJ);
                          DimensionType contains = intersectionMatrix.Get(LocationType.Interior, LocationType.Interior);
                          DimensionType touches = intersectionMatrix.Get(LocationType.Interior, LocationType.Exterior);
                          if (contains == DimensionType.Surface)
                          {
                              // Example: field A with island B inside it. For i = A, j = B, both
                              // cells are Surface, so A goes to the external list. For i = B, j =
                              // A, the second cell is False, so B goes to the internal list. A
                              // feature that shares no area with any other lands in neither list.
                              if (touches == DimensionType.Surface && !indexIsOutside.Contains(i))
                              {
                                  // Each part's exterior ring becomes the outer ring of its own
                                  // polygon; holes are not copied. The attribute list is
                                  // shared with the source feature, not copied.
                                  for (int k = 0; k < geoI.NumGeometries; k++)
                                  {
                                      polyExternal.Add(new Polygon()
                                      {
                                          Attributes = fs_Teltano.Features[i].Attributes,
                                          OuterRing = ((Topology.Polygon)geoI.GetGeometryN(k)).ExteriorRing.Coordinates.ToPoint()
                                      });
                                  }
                                  // Recording i stops it being added again when it overlaps
                                  // several features. A feature can still appear in both lists:
                                  // external against one neighbour and internal against another.
                                  indexIsOutside.Add(i);
                              }
                              else if (touches == DimensionType.False && !indexIsInside.Contains(i))
                              {
                                  for (int k = 0; k < geoI.NumGeometries; k++)
                                  {
                                      polyInternal.Add(new Polygon()
                                      {
                                          Attributes = fs_Teltano.Features[i].Attributes,
                                          OuterRing = ((Topology.Polygon)geoI.GetGeometryN(k)).ExteriorRing.Coordinates.ToPoint()
                                      });
                                  }
                                  indexIsInside.Add(i);
                              }
                          }
                      }
                  }
              }
              catch (Exception)
              {
              }
              // An exception ends the scan, and whatever was collected so far is returned.
              return (polyExternal, polyInternal);
          }

          /// <summary>
          /// Cria um MultiPolygon do Teltano a partir de um conjunto de features
          /// </summary>
          /// <param name="fs_Teltano"></param>
          /// <returns></returns>
          public static MultiPolygon CreateMultiPolygon(this Featureset fs_Teltano)
          {
              // Builds one MultiPolygon from the external boundaries, giving each the internal
              // boundaries it contains as inner rings.
              if (fs_Teltano == null || ((fs_Teltano.GeometryType != GeometryType.MultiPolygon) &&
                  (fs_Teltano.GeometryType != GeometryType.Polygon)))
              {
                  return null;
              }

              MultiPolygon multiPolygon = new MultiPolygon();

              try
              {
                  List<DotSpatial.Topology.Geometry> geometries = new List<DotSpatial.Topology.Geometry>();
                  for (int i = 0; i < fs_Teltano.Features.Count; i++)
                  {
                      Feature feature = fs_Teltano.GetFeature(i);
                      geometries.Add(feature.To_DotSpatial_Geometry());
                  }

                  List<Polygon> polyExternal = new List<Polygon>();
                  List<Polygon> polyInternal = new List<Polygon>();
                  // Both lists are non-null here, because the same type check has already passed.
                  var (theExternal, theInternal) = fs_Teltano.SeparateInternalAndExternalBoundaries();
                  polyExternal = theExternal;
                  polyInternal = theInternal;

                  foreach (var extPoly in polyExternal)
                  {
                      // With no internal boundaries, the externals are added with their InnerRings
                      // left unchanged.
                      if (polyInternal.Count > 0)
                      {
                          List<Ring> innerRings = new List<Ring>();
                          var extGeometry = extPoly.To_DotSpatial_Geometry();
                          foreach (var pol in polyInternal)
                          {
                              var intGeometry = pol.To_DotSpatial_Geometry();
                              // Containment is tested on the DotSpatial geometries. An internal
                              // polygon contained by several externals becomes a hole of each of
                              // them.
                              if (extGeometry == null || intGeometry == null || !extGeometry.Contains(intGeometry))
                                  continue;
                              Ring ring = new Ring()
                              {
                                  Points = pol.OuterRing,
                              };
                              innerRings.Add(ring);
                          }
                          // The same Ring objects, and the point lists behind them, are shared by
                          // every external polygon that contains them.
                          extPoly.InnerRings = innerRings;
                      }

                      multiPolygon.Polygons.Add(extPoly);
                  }
                  // An empty result is turned into an exception, which the catch below rethrows to
                  // the caller.
                  if (multiPolygon.Polygons.Count == 0)
                  {
                      throw new Exception();
                  }
              }
              catch (Exception e)
              {
                  throw e;
              }
              return multiPolygon;
          }

          /// <summary>
          /// Cria um Field com os limites externos e internos a partir de um conjunto de features
          /// </summary>
          /// <param name="fs_Teltano"></param>
          /// <returns></returns>
          public static Field CreateMultiPolygonField(this Featureset fs_Teltano)
          {
              // Takes the same inputs as CreateMultiPolygon, but returns a Field holding separate
              // external and internal Boundary entries instead of polygons with holes.
              if (fs_Teltano == null || ((fs_Teltano.GeometryType != GeometryType.MultiPolygon) &&
                  (fs_Teltano.GeometryType != GeometryType.Polygon)))
              {
                  return null;
              }

              // Client, farm and field names are left empty.
              Field fieldMultiPolygon = new Field()
              {
                  ClientName = "",
                  FarmName = "",
                  FieldName = "",
              };

              try
              {
                  List<DotSpatial.Topology.Geometry> geometries = new List<DotSpatial.Topology.Geometry>();
                  for (int i = 0; i < fs_Teltano.Features.Count; i++)
                  {
                      Feature feature = fs_Teltano.GetFeature(i);
                      geometries.Add(feature.To_DotSpatial_Geometry());
                  }

                  List<Polygon> polyExternal = new List<Polygon>();
                  List<Polygon> polyInternal = new List<Polygon>();
                  var (theExternal, theInternal) = fs_Teltano.SeparateInternalAndExternalBoundaries();
                  polyExternal = theExternal;
                  polyInternal = theInternal;

                  List<Boundary> boundariesPolyExternal = new List<Boundary>();
                  foreach (var extPoly in polyExternal)
                  {
                      // Boundary points share the polygon's OuterRing list rather than copying it.
                      Boundary limitExternalEntity = new Boundary()
                      {
                          Type = Boundary.BoundaryType.External,
                          Points = extPoly.OuterRing,
                          Name = "EXT"
                      };
                      var attrRate = extPoly.GetAttribute("RATE");
                      if (attrRate != null)
                      {
                          limitExternalEntity.Rate = Convert.ToDouble(attrRate.Value);
                      }
                      boundariesPolyExternal.Add(limitExternalEntity);
                  }

                  List<Boundary> boundariesPolyInternal = new List<Boundary>();
                  foreach (var intPoly in polyInternal)
                  {
                      // Internal boundaries are marked as not passable.
                      Boundary limitInternalEntity = new Boundary()
                      {
                          Type = Boundary.BoundaryType.Internal,
                          Points = intPoly.OuterRing,
                          Name = "INT",
                          Passable = false
                      };
                      var attrRate = intPoly.GetAttribute("RATE");
                      if (attrRate != null)
                      {
                          limitInternalEntity.Rate = Convert.ToDouble(attrRate.Value);
                      }
                      boundariesPolyInternal.Add(limitInternalEntity);
                  }

                  // Externals come first in Boundaries, then internals.
                  fieldMultiPolygon.Boundaries.AddRange(boundariesPolyExternal);
                  fieldMultiPolygon.Boundaries.AddRange(boundariesPolyInternal);
              }
              catch (Exception e)
              {
                  throw e;
              }

              return fieldMultiPolygon;
          }

          /// <summary>
          /// Builds a MultiLineString from a list of lines. Only the first item's GeometryType is
          /// checked, and only Line is handled, so any other first type gives null.
          /// </summary>
          public static DotSpatial.Topology.Geometry To_DotSpatial_MultiGeometry(this List<dynamic> features_Teltano)
          {
              if (features_Teltano == null || features_Teltano.Count == 0)
              {
                  return null;
              }

              try
              {
                  GeometryType geoType = features_Teltano[0].GeometryType;
                  if (geoType == GeometryType.Line)
                  {
                      List<Topology.LineString> lineStrings = new List<Topology.LineString>();
                      for (int i = 0; i < features_Teltano.Count; i++)
                      {
                          // An item that is not a Line becomes null through "as"; reading its
                          // Points then throws, so the whole result is null.
                          Line line_Teltano = features_Teltano[i] as Line;
                          // Each line decides 2D or 3D from its own first point, so the parts of
                          // the result can differ.
                          bool withoutZLine = true;
                          if (line_Teltano.Points[0].Z != null)
                          {
                              if (line_Teltano.Points[0].Z != 0)
                              {
                                  withoutZLine = false;
                              }
                          }

                          CoordinateList coordinateList = new CoordinateList();

                          foreach (var c1 in line_Teltano.Points)
                          {
                              if (withoutZLine)
                              {
                                  coordinateList.Add(new Coordinate(c1.X, c1.Y));
                              }
                              else
                              {
                                  coordinateList.Add(new Coordinate(c1.X, c1.Y, (double)c1.Z));
                              }
                          }
                          Topology.LineString line = new Topology.LineString(coordinateList);
                          lineStrings.Add(line);
                      }
                      // Lines keep their list order as parts of the MultiLineString.
                      return new MultiLineString(lineStrings.ToArray());
                  }
              }
              catch (Exception)
              {
                  return null;
              }

              return null;
          }

          /// <summary>
          /// Recorta os furos do polígono. Tal quais recortes nos furos do polígono principal.
          /// </summary>
          /// <param name="feature_Teltano"></param>
          /// <returns></returns>
          public static List<DotSpatial.Topology.Geometry> SeparateHoles(this Feature feature_Teltano)
          {
              // Returns the hole areas of a polygon as DotSpatial polygons clipped to the
              // exterior. Null input, unsupported types and any exception give null.
              if (feature_Teltano == null)
              {
                  return null;
              }

              try
              {
                  List<DotSpatial.Topology.Geometry> polygons = new List<DotSpatial.Topology.Geometry>();

                  GeometryType geoType = feature_Teltano.GeometryType;
                  switch (geoType)
                  {
                      case GeometryType.Polygon:
                          Polygon polygon_Teltano = feature_Teltano as Polygon;
                          bool withoutZPolygon = true;
                          // The first point of the outer ring decides 2D or 3D for the outer ring
                          // and every hole.
                          if (polygon_Teltano.OuterRing[0].Z != null)
                          {
                              if (polygon_Teltano.OuterRing[0].Z != 0)
                              {
                                  withoutZPolygon = false;
                              }
                          }
                          CoordinateList coordinatesOuterRing = new CoordinateList();
                          Topology.Polygon outerPolygon;
                          int nInnerRings;

                          foreach (var c1 in polygon_Teltano.OuterRing)
                          {
                              if (withoutZPolygon)
                              {
                                  coordinatesOuterRing.Add(new Coordinate(c1.X, c1.Y));
                              }
                              else
                              {
                                  coordinatesOuterRing.Add(new Coordinate(c1.X, c1.Y, (double)c1.Z));
                              }
                          }
                          outerPolygon = new Topology.Polygon(new LinearRing(coordinatesOuterRing));

                          nInnerRings = polygon_Teltano.InnerRings.Count;

                          for (int i = 0; i < nInnerRings; i++)
                          {
                              Ring ring = polygon_Teltano.InnerRings[i];
                              CoordinateList coordinatesInnerRing = new CoordinateList();

                              foreach (var c1 in ring.Points)
                              {
                                  if (withoutZPolygon)
                                  {
                                      coordinatesInnerRing.Add(new Coordinate(c1.X, c1.Y));
                                  }
                                  else
                                  {
                                      coordinatesInnerRing.Add(new Coordinate(c1.X, c1.Y, (double)c1.Z));
                                  }
                              }
                              Topology.Polygon innerPolygon = new Topology.Polygon(new LinearRing(coordinatesInnerRing));

                              // Each hole that shares any point with the exterior yields one
                              // polygon: its intersection with the exterior. Example: with two
                              // holes inside and one outside, the list holds two polygons. A
                              // polygon without holes gives an empty list.
                              if (!(outerPolygon.Disjoint(innerPolygon)))
                              {
                                  var coordinatesIntersectionPolygon = outerPolygon.Intersection(innerPolygon);
                                  // The polygon is rebuilt from the intersection's coordinates,
                                  // taken in order.
                                  Topology.Polygon polyInter = new Topology.Polygon(coordinatesIntersectionPolygon.Coordinates);
                                  polygons.Add(polyInter);
                              }
                          }
                          return polygons;

                      case GeometryType.MultiPolygon:
                          MultiPolygon multipolygon_Teltano = feature_Teltano as MultiPolygon;
                          bool withoutZPolygon2 = true;
                          // The first point of the first part decides for all parts.
                          if (multipolygon_Teltano.Polygons[0].OuterRing[0].Z != null)
                          {
                              if (multipolygon_Teltano.Polygons[0].OuterRing[0].Z != 0)
                              {
                                  withoutZPolygon2 = false;
                              }
                          }
                          foreach (Polygon polygon_Teltano2 in multipolygon_Teltano.Polygons)
                          {
                              CoordinateList coordinatesOuterRing2 = new CoordinateList();
                              foreach (var c1 in polygon_Teltano2.OuterRing)
                              {
                                  if (withoutZPolygon2)
                                  {
                                      coordinatesOuterRing2.Add(new Coordinate(c1.X, c1.Y));
                                  }
                                  else
                                  {
                                      coordinatesOuterRing2.Add(new Coordinate(c1.X, c1.Y, (double)c1.Z));
                                  }
                              }
                              LinearRing outerRing2 = new LinearRing(coordinatesOuterRing2);
                              Topology.Polygon outerPolygon2 = new Topology.Polygon(outerRing2);

                              int nInnerRings2 = polygon_Teltano2.InnerRings.Count;
                              // Marks where this part's results begin, so they can be collapsed to
                              // one entry below.
                              int partStart = polygons.Count;

                              for (int i = 0; i < nInnerRings2; i++)
                              {
                                  Ring ring = polygon_Teltano2.InnerRings[i];
                                  CoordinateList coordinatesInnerRing = new CoordinateList();

                                  foreach (var c1 in ring.Points)
                                  {
                                      if (withoutZPolygon2)
                                      {
                                          coordinatesInnerRing.Add(new Coordinate(c1.X, c1.Y));
                                      }
                                      else
                                      {
                                          coordinatesInnerRing.Add(new Coordinate(c1.X, c1.Y, (double)c1.Z));
                                      }
                                  }
                                  LinearRing innerRing = new LinearRing(coordinatesInnerRing);
                                  Topology.Polygon innerPolygon = new Topology.Polygon(innerRing);

                                  // The test is against the shape left by the previous hole, not
                                  // against the original exterior.
                                  if (!(outerPolygon2.Disjoint(innerPolygon)))
                                  {
                                      // The symmetric difference with the hole's ring replaces the
                                      // working shape, so each hole is applied to the result of
                                      // the one before.
                                      var coordinatesIntersectionPolygon = outerPolygon2.SymmetricDifference(innerRing);
                                      Topology.Polygon polyInter = new Topology.Polygon(coordinatesIntersectionPolygon.Coordinates);
                                      polygons.Add(polyInter);
                                      outerPolygon2 = polyInter;
                                  }
                              }
                              // Only the last result of this part is kept and then clipped back to
                              // the original exterior. A part with no intersecting holes adds
                              // nothing.
                              if (polygons.Count > partStart)
                              {
                                  var theFinalOne = polygons.LastOrDefault().Intersection(new Topology.Polygon(outerRing2));
                                  polygons.RemoveRange(partStart, polygons.Count - partStart);
                                  polygons.Add(new Topology.Polygon(theFinalOne.Coordinates));
                              }
                          }
                          // The list holds at most one polygon per part that had an intersecting
                          // hole.
                          return polygons;

                      default:
                          break;
                  }
              }
              catch (Exception)
              {
                  return null;
              }
              return null;
          }

          /// <summary>
          /// Maps a DotSpatial FeatureType to a GeometryType, sending Polygon to MultiPolygon.
          /// Calls with no argument bind here rather than to the overload with the optional flag.
          /// Unknown types give Unspecified.
          /// </summary>
          public static GeometryType GetGeoType(this FeatureType geometryType)
          {
              var type = GeometryType.Unspecified;
              switch (geometryType)
              {
                  case FeatureType.Point:
                      type = GeometryType.Point;
                      break;
                  case FeatureType.Line:
                      type = GeometryType.Line;
                      break;
                  case FeatureType.Polygon:
                      type = GeometryType.MultiPolygon;
                      break;
                  default:
                      break;
              }
              return type;
          }

          /// <summary>
          /// Same mapping, except that Polygon becomes Polygon unless multiPolygon is true. This
          /// overload is chosen only when the flag is passed explicitly.
          /// </summary>
          public static GeometryType GetGeoType(this FeatureType geometryType, bool multiPolygon = false)
          {
              var type = GeometryType.Unspecified;
              switch (geometryType)
              {
                  case FeatureType.Point:
                      type = GeometryType.Point;
                      break;
                  case FeatureType.Line:
                      type = GeometryType.Line;
                      break;
                  case FeatureType.Polygon:
                      if (!multiPolygon)
                      {
                          type = GeometryType.Polygon;
                      }
                      else
                      {
                          type = GeometryType.MultiPolygon;
                      }
                      break;
                  default:
                      break;
              }
              return type;
          }

          /// <summary>
          /// Reverse mapping: Polygon and MultiPolygon both become FeatureType.Polygon, so the two
          /// cannot be told apart afterwards. Other types give Unspecified.
          /// </summary>
          public static FeatureType GetGeoType(this GeometryType geometryType)
          {
              FeatureType type = FeatureType.Unspecified;
              switch (geometryType)
              {
                  case GeometryType.Point:
                      type = FeatureType.Point;
                      break;
                  case GeometryType.Line:
                      type = FeatureType.Line;
                      break;
                  case GeometryType.Polygon:
                      type = FeatureType.Polygon;
                      break;
                  case GeometryType.MultiPolygon:
                      type = FeatureType.Polygon;
                      break;
                  default:
                      break;
              }
              return type;
          }

          /// <summary>
          /// Adds one DataTable column to fs_out for each attribute of the first feature. Returns
          /// true only when at least one attribute exists and every column was added.
          /// </summary>
          public static bool CopyColumns(this Featureset fs_in, FeatureSet fs_out)
          {
              if (fs_in == null)
              {
                  return false;
              }

              if (fs_in.Features.Count == 0)
              {
                  return false;
              }

              List<Attribute> attrs = new List<Attribute>();

              // Only the first feature's attributes define the columns; later features are not
              // checked.
              Feature firstFeature = fs_in.GetFeature(0);
              switch (firstFeature.GeometryType)
              {
                  case GeometryType.Point:
                      attrs = (firstFeature as Point).Attributes;
                      break;
                  case GeometryType.Line:
                      attrs = (firstFeature as Line).Attributes;
                      break;
                  case GeometryType.Polygon:
                      attrs = (firstFeature as Polygon).Attributes;
                      break;
                  case GeometryType.MultiPolygon:
                      attrs = (firstFeature as MultiPolygon).Attributes;
                      break;
                  // Other geometry types leave attrs empty, which ends in false.
                  default:
                      break;
              }

              try
              {
                  foreach (var a in attrs)
                  {
                      // The name is rewritten in place, so the first feature's own attribute is
                      // renamed.
                      a.Name = a.Name.ValidateString("_");
                      // "FEATID" in any letter case becomes the column "Feat_ID".
                      if (a.Name.ToUpperInvariant() != "FEATID")
                      {
                          // The column type is the runtime type of the value. A null Value or a
                          // repeated name throws, and the method returns false, leaving in place
                          // the columns added so far.
                          fs_out.DataTable.Columns.Add(new DataColumn(a.Name, a.Value.GetType()));
                      }
                      else
                      {
                          fs_out.DataTable.Columns.Add(new DataColumn("Feat_ID", a.Value.GetType()));
                      }
                  }
              }
              catch
              {
                  return false;
              }

              if (attrs.Count > 0)
              {
                  return true;
              }

              return false;
          }

          /// <summary>
          /// Retorna a lista de colunas para Criação de um arquivo poligono do Teltano
          /// </summary>
          /// <param name="fs_DotSpatial"></param>
          /// <returns></returns>
          public static List<Attribute> CopyColumns(this IFeatureSet fs_DotSpatial)
          {
              // Never returns null: a null layer or a table with no columns gives an empty list.
              // Each Attribute carries only a name and a type.
              List<Attribute> attrs = new List<Attribute>();

              if (fs_DotSpatial == null)
              {
                  return attrs;
              }

              if (fs_DotSpatial.DataTable.Columns.Count == 0)
              {
                  return attrs;
              }

              foreach (DataColumn item in fs_DotSpatial.DataTable.Columns)
              {
                  string colname = item.ColumnName.ValidateString("_");
                  attrs.Add(new Attribute(colname, item.DataType));
              }
              return attrs;
          }

          /// <summary>
          /// Greedily joins the polygons into one geometry. Starting from the first, it repeatedly
          /// picks the remaining polygon nearest to what has been joined so far, bridges the gap
          /// with a thin buffered line between their closest vertices, and unions both in. The
          /// input list is consumed and ends empty.
          /// </summary>
          public static IGeometry conecta_talhoes(List<Topology.MultiPolygon> LTAL)
          {
              if (LTAL == null || LTAL.Count == 0)
              {
                  return null;
              }

              // The buffer width is 0.00001 in the layer's units, or 0.0000000001 when IsLatLong
              // reports the first coordinate as geographic.
              double deviation = 0.00001;
              if (Teltano.FieldData.CoordinateSystemConversion.IsLatLong(LTAL[0].Coordinates[0].X, LTAL[0].Coordinates[0].Y))
                  deviation = 0.0000000001;
              IGeometry poly_before = LTAL[0];
              // The starting polygon leaves the list, so only the other polygons are candidates.
              LTAL.RemoveAt(0);
              while (LTAL.Count > 0)
              {
                  double minDist = double.MaxValue;
                  int curIndex = -1;
                  var bestPoints = new Coordinate[2];
                  // Example: with A first and B, C remaining, if B is nearer to A, round one joins
                  // A and B. Round two then measures C against the joined A and B, not against A
                  // alone.
                  for (int i = 0; i < LTAL.Count; i++)
                  {
                      Topology.MultiPolygon next_poly = LTAL[i];
                      var (dist, minPoints, minPointsP) = DistaGeom(poly_before, next_poly);
                      if (dist < minDist)
                      {
                          curIndex = i;
                          bestPoints = new Coordinate[2] { minPoints, minPointsP };
                          minDist = dist;
                      }
                  }

                  try
                  {
                      if (curIndex > -1)
                      {
                          // The bridge line is buffered by deviation so that it has area; the
                          // chosen polygon is buffered by the same amount, with square caps,
                          // before the union.
                          poly_before = (poly_before.Union(new LineString(bestPoints).Buffer(deviation)))
                          .Union(LTAL[curIndex].Buffer(deviation, BufferStyle.CapSquare));
                          LTAL.RemoveAt(curIndex);
                      }
                  }
                  catch (Exception)
                  {
                      // If the union fails, that polygon is dropped and the join carries on
                      // without it.
                      LTAL.RemoveAt(curIndex);
                  }
              }
              return poly_before;
          }

          /// <summary>
          /// Returns DotSpatial's distance between the geometries together with their closest pair
          /// of vertices. The vertices can be farther apart than dist when the nearest points lie
          /// on edges rather than at corners.
          /// </summary>
          public static (double dist, Coordinate minPoints, Coordinate minPointsP) DistaGeom(IGeometry geo1, IGeometry geo2)
          {
              double dist = geo1.Distance(geo2);
              var minPointsList = closestPoints(geo1, geo2);
              Coordinate minPoints = minPointsList[0];
              Coordinate minPointsP = minPointsList[1];

              return (dist, minPoints, minPointsP);
          }

          /// <summary>
          /// Returns [vertex of geo1, vertex of geo2] at the smallest vertex-to-vertex distance,
          /// comparing each vertex of geo2 with all of geo1's vertices. When geo1 has no
          /// coordinates, both entries are null.
          /// </summary>
          public static List<Coordinate> closestPoints(IGeometry geo1, IGeometry geo2)
          {
              IList<Coordinate> pontos = geo1.Coordinates;
              int indexp = -1;
              int indexponto = -1;
              double minDist = 999999999;
              double distancia = 999999999;
              Coordinate minPoints = null;
              Coordinate minPointsP = null;
              if (pontos.Count > 0)
              {
                  for (int p = 0; p < geo2.Coordinates.Count; p++)
                  {
                      Coordinate coord = geo2.Coordinates[p];
                      indexp = ClosestPoint(coord, pontos, out distancia);
                      if (distancia < minDist)
                      {
                          minDist = distancia;
                          indexponto = indexp;
                          minPointsP = coord;
                      }
                  }
                  minPoints = pontos[indexponto];
              }
              return new List<Coordinate>() { minPoints, minPointsP }; ;
          }

          /// <summary>
          /// Scans LCoords in order, using plane distance on X and Y only; Z is ignored. Returns
          /// the index of the first nearest point, or -1 for an empty list, with its distance in
          /// distancia. Example: for (0, 0) against (3, 4) and (1, 1), it returns 1 with a distance
          /// of about 1.414.
          /// </summary>
          public static int ClosestPoint(Coordinate ponto, IList<Coordinate> LCoords, out double distancia)
          {
              double x = ponto.X;
              double y = ponto.Y;
              int closest = -1;
              double minDist = 999999999;
              distancia = 9999999999;

              for (int i = 0; i < LCoords.Count; ++i)
              {
                  Coordinate coordinate = LCoords[i];

                  double xm = coordinate.X;
                  double ym = coordinate.Y;

                  double distv = Math.Sqrt(Math.Pow(xm - x, 2) + Math.Pow(ym - y, 2));
                  // Strict < keeps the earliest point when two are equally near.
                  if (distv < minDist)
                  {
                      minDist = distv;
                      closest = i;
                      distancia = distv;
                  }
              }

              return closest;
          }
      }
  }
