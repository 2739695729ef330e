using System;
using System.Collections.Generic;
using System.Globalization;
using DotSpatial.Data;
using DotSpatial.Projections;
using Teltano.FieldData;

namespace Teltano.GeoAPI
{
	public static class CS_Convertion
	{
		public static double DMS2Decimal(string dmsCoord)
		{
			// When the licence check fails this returns 0, which callers cannot tell apart from a
			// real coordinate of 0° or from a malformed input.
			if (!Licensing.ValidateFeature("GEOAPI"))
				return 0;

			double resCoord = 0.0;

			// The degree, minute and second symbols must all be present, otherwise the result is
			// 0.
			if (!dmsCoord.Contains("°") || !dmsCoord.Contains("\'") || !dmsCoord.Contains("\""))
			{
				return resCoord;
			}

			// Only quote characters at the very ends are stripped, so a quote closing the seconds
			// part inside the string stays for the per-part trim below.
			dmsCoord = dmsCoord.Trim('"');
			// Exactly four space-separated parts are expected: degrees, minutes, seconds and
			// hemisphere. Example: "12° 30' 36\" S" gives 12 + 30/60 + 36/3600 = 12.51, negated to
			// -12.51.
			var dmsCoordSplit = dmsCoord.Split(' ');
			if (dmsCoordSplit.Length != 4)
			{
				return resCoord;
			}

			double d = Convert.ToDouble(dmsCoordSplit[0].Trim('°'), CultureInfo.InvariantCulture);
			double mDecimal = Convert.ToDouble(dmsCoordSplit[1].Trim('\''), CultureInfo.InvariantCulture);
			double sDecimal = Convert.ToDouble(dmsCoordSplit[2].Trim('"'), CultureInfo.InvariantCulture);
			var dir = dmsCoordSplit[3];

			resCoord = d + (mDecimal / 60.0 + sDecimal / 3600.0);
			// Only S and W (any case) flip the sign; any other hemisphere text leaves the value
			// positive.
			if (dir.ToUpper() == "S" || dir.ToUpper() == "W")
				resCoord *= -1;

			return resCoord;
		}

		/// <summary>
		/// Altera um grupo de coordenadas entre dois sistemas de coordenadas.
		/// Caso a conversao nao seja possivel, retorna a lista Coord de entrada inalterada.
		/// Caso PRJ4 seja informado, CSIn e ignorado
		/// </summary>
		/// <param name="LCoords">coordenadas de entrada</param>
		/// <param name="CSIn">Id do sistema de coordenadas de origem</param>
		/// <param name="CSOut">Id do sistema de coordenadas de saida</param>
		/// <param name="Proj4Str">String PRJ4 de origem</param>
		/// <returns>Lista contendo as coordenadas numa nova projecao</returns>
		public static List<List<double>> Reproject(this List<List<double>> LCoords, int CSIn, int CSOut, string Proj4Str = null)
		{
			// A failed licence check returns null, while every other failure path returns the
			// input list itself.
			if (!Licensing.ValidateFeature("GEOAPI"))
				return null;

			List<List<double>> LCoordsOut = LCoords;
			// No conversion is needed or possible in these cases, so the caller gets the same list
			// instance back.
			if (LCoords.Count < 1 || CSIn < 1 || CSOut < 1 || (CSIn == CSOut))
			{
				return LCoordsOut;
			}
			// Only the first point is tested: input claimed as 4326 must look like lat/long, and
			// input bound for 4326 must not already look like lat/long, or the list is returned
			// untouched.
			if (CSIn == 4326)
			{
				if (!CoordinateSystemConversion.IsLatLong(LCoords[0][0], LCoords[0][1]))
				{
					return LCoordsOut;
				}
			}
			else if (CSOut == 4326)
			{
				if (CoordinateSystemConversion.IsLatLong(LCoords[0][0], LCoords[0][1]))
				{
					return LCoordsOut;
				}
			}

			// The projection library takes a flat x,y,x,y... buffer, so point k occupies xy[2k]
			// and xy[2k+1].
			double[] xy = new double[LCoords.Count * 2];
			double[] z = null;
			bool with3 = false;
			// Whether heights exist is decided by the first point alone; every point is then
			// assumed to have the same count.
			if (LCoords[0].Count == 3)
			{
				with3 = true;
				z = new double[LCoords.Count];
			}
			int i = 0;
			int j = 0;
			foreach (List<double> point in LCoords)
			{
				xy[i] = point[0];
				xy[i+1] = point[1];
				if (with3)
					z[j] = point[2];
				i += 2;
				j++;
			}

			ProjectionInfo srcProj = null;
			// A supplied Proj4 string takes precedence and CSIn is then used only by the guards
			// above.
			if (!string.IsNullOrEmpty(Proj4Str))
				srcProj = ProjectionInfo.FromProj4String(Proj4Str);
			else
				srcProj = ProjectionInfo.FromEpsgCode(CSIn);

			ProjectionInfo dstProj = ProjectionInfo.FromEpsgCode(CSOut);
			try
			{
				// Heights are passed as null here, so z values are carried through unchanged
				// rather than reprojected.
				DotSpatial.Projections.Reproject.ReprojectPoints(xy, null, srcProj, dstProj, 0, LCoords.Count);
				// A NaN result or an unchanged first x is treated as a failed conversion and the
				// original list is returned; new point lists are built only on success.
				if (!Double.IsNaN(xy[0]) && xy[0]!=LCoords[0][0])
				{
					LCoordsOut = new List<List<double>>();
					j = 0;
					for (i = 0; i < xy.Length; i += 2)
					{
						if (with3)
							LCoordsOut.Add(new List<double> { xy[i], xy[i + 1], z[j] });
						else
							LCoordsOut.Add(new List<double> { xy[i], xy[i + 1] });
						j++;
					}
				}
			}
			catch { }

			return LCoordsOut;
		}

		public static List<double> Reproject(this List<double> Coord, int CSIn, int CSOut, string Proj4Str = null)
		{
			if (!Licensing.ValidateFeature("GEOAPI"))
				return null;

			List<double> ListOut = Coord;
			if (Coord.Count < 2 || CSIn < 1 || CSOut < 1 || (CSIn == CSOut))
			{
				return ListOut;
			}

			// The single point is wrapped in a one-element list and the first result taken, so
			// failure returns the original list object.
			return new List<List<double>> { Coord }.Reproject(CSIn, CSOut, Proj4Str)[0];
		}

		/// <summary>
		/// Altera grupos de coordenadas de Point entre dois sistemas de coordenadas.
		/// Caso a conversao nao seja possivel, retorna a lista de entrada inalterada.
		/// </summary>
		/// <param name="LLPoints">coordenadas de entrada</param>
		/// <param name="CSIn">Id do sistema de coordenadas de origem</param>
		/// <param name="CSOut">Id do sistema de coordenadas de saida</param>
		/// <returns>Lista contendo as coordenadas numa nova projecao</returns>
		public static List<List<Teltano.FieldData.Point>> Reproject(this List<List<Teltano.FieldData.Point>> LLPoints, int CSIn, int CSOut, string Proj4Str = null)
		{
			List<List<Teltano.FieldData.Point>> LLPointsOut = LLPoints;
			// This overload has no licence check of its own; each inner list call performs it.
			if (LLPoints == null || LLPoints?.Count == 0 || CSIn < 1 || CSOut < 1 || (CSIn == CSOut))
			{
				return LLPointsOut;
			}

			LLPointsOut = new List<List<Teltano.FieldData.Point>>();
			foreach(var LPoints in LLPoints)
			{
				LLPointsOut.Add(LPoints.Reproject(CSIn, CSOut, Proj4Str));
			}

			return LLPointsOut;
		}

		/// <summary>
		/// Altera um grupo de coordenadas de Point entre dois sistemas de coordenadas.
		/// Caso a conversao nao seja possivel, retorna a lista de entrada inalterada.
		/// </summary>
		/// <param name="LPoints">coordenadas de entrada</param>
		/// <param name="CSIn">Id do sistema de coordenadas de origem</param>
		/// <param name="CSOut">Id do sistema de coordenadas de saida</param>
		/// <returns>Lista contendo as coordenadas numa nova projecao</returns>
		public static List<Teltano.FieldData.Point> Reproject(this List<Teltano.FieldData.Point> LPoints, int CSIn, int CSOut)
		{
			// Forwards with no Proj4 string, so the source system always comes from the CSIn code.
			return LPoints.Reproject(CSIn, CSOut, null);
		}

		public static List<Teltano.FieldData.Point> Reproject(this List<Teltano.FieldData.Point> LPoints, int CSIn, int CSOut, string Proj4Str = null)
		{
			if (!Licensing.ValidateFeature("GEOAPI"))
				return null;

			List<Teltano.FieldData.Point> LPointsOut = LPoints;
			if (LPoints.Count < 1 || CSIn < 1 || CSOut < 1 || (CSIn == CSOut))
			{
				return LPointsOut;
			}
			bool with3 = false;
			// The first point decides whether Z is kept for the whole list; Z is read as nullable
			// and cast, so later points need a Z as well.
			if (LPoints[0].Z != null)
				with3 = true;

			List<List<double>> coord = new List<List<double>>();
			foreach (Teltano.FieldData.Point point in LPoints)
			{
				if(with3)
					coord.Add(new List<double> { point.X, point.Y, (double)point.Z });
				else
					coord.Add(new List<double> { point.X, point.Y });
			}
			List<List<double>> LStrOut = coord.Reproject(CSIn, CSOut, Proj4Str);
			// This is a reference comparison: the list overload returns the same inner list
			// objects when it did not convert, so new Points are built only after a real
			// conversion.
			if (LStrOut[0] != coord[0])
			{
				LPointsOut = new List<Teltano.FieldData.Point>();
				foreach (var point in LStrOut)
				{
					if(with3)
						LPointsOut.Add(new Teltano.FieldData.Point(point[0], point[1], point[2]));
					else
						LPointsOut.Add(new Teltano.FieldData.Point(point[0], point[1]));
				}
			}

			return LPointsOut;
		}

		/// <summary>
		/// Altera um Point entre dois sistemas de coordenadas.
		/// Caso a conversao nao seja possivel, retorna o ponto inalterado.
		/// </summary>
		/// <param name="Point">coordenada de entrada</param>
		/// <param name="CSIn">Id do sistema de coordenadas de origem</param>
		/// <param name="CSOut">Id do sistema de coordenadas de saida</param>
		/// <returns>Ponto numa nova projecao</returns>
		public static Teltano.FieldData.Point Reproject(this Teltano.FieldData.Point Point, int CSIn, int CSOut)
		{
			return Point.Reproject(CSIn, CSOut, null);
		}

		public static Teltano.FieldData.Point Reproject(this Teltano.FieldData.Point Point, int CSIn, int CSOut, string Proj4Str = null)
		{
			if (!Licensing.ValidateFeature("GEOAPI"))
				return null;

			Teltano.FieldData.Point PointOut = Point;
			if (Point == null || CSIn < 1 || CSOut < 1 || (CSIn == CSOut))
			{
				return PointOut;
			}

			// Wrapped in a one-element list; on failure the same Point instance comes back.
			PointOut = new List<Teltano.FieldData.Point> { Point }.Reproject(CSIn, CSOut, Proj4Str)[0];

			return PointOut;
		}

		/// <summary>
		/// Altera um grupo de coordenadas contidas no shp entre dois sistemas de coordenadas.
		/// Caso a conversao nao seja possivel, retorna a lista Coord de entrada inalterada.
		/// </summary>
		/// <param name="LCoords">coordenadas de entrada</param>
		/// <param name="CSIn">Id do sistema de coordenadas de origem</param>
		/// <param name="CSOut">Id do sistema de coordenadas de saida</param>
		/// <returns>Lista contendo as coordenadas numa nova projecao</returns>
		public static List<NetTopologySuite.Geometries.Coordinate> Reproject(List<NetTopologySuite.Geometries.Coordinate> LCoords, int CSIn, int CSOut)
		{
			if (!Licensing.ValidateFeature("GEOAPI"))
				return null;

			List<NetTopologySuite.Geometries.Coordinate> LCoordsOut = LCoords;
			// Heights of NetTopologySuite coordinates are not passed on; converted coordinates
			// carry only X and Y.
			if (LCoords == null || (LCoords?.Count == 0) || CSIn < 1 || CSOut < 1 || (CSIn == CSOut))
			{
				return LCoordsOut;
			}
			if (CSIn == 4326)
			{
				if (!CoordinateSystemConversion.IsLatLong(LCoords[0][0], LCoords[0][1]))
				{
					return LCoordsOut;
				}
			}
			else if (CSOut == 4326)
			{
				if (CoordinateSystemConversion.IsLatLong(LCoords[0][0], LCoords[0][1]))
				{
					return LCoordsOut;
				}
			}

			double[] xy = new double[LCoords.Count * 2];
			int i = 0;
			foreach (var point in LCoords)
			{
				xy[i] = point.X;
				xy[i + 1] = point.Y;
				i += 2;
			}

			// This overload has no Proj4 option and always builds the source system from the EPSG
			// code.
			ProjectionInfo srcProj = ProjectionInfo.FromEpsgCode(CSIn);
			ProjectionInfo dstProj = ProjectionInfo.FromEpsgCode(CSOut);
			try
			{
				DotSpatial.Projections.Reproject.ReprojectPoints(xy, null, srcProj, dstProj, 0, LCoords.Count);
				// Unlike the double-list overload, success is judged only by the first x changing,
				// without a NaN check.
				if (xy[0] != LCoords[0].X)
				{
					LCoordsOut = new List<NetTopologySuite.Geometries.Coordinate>();
					for (i = 0; i < xy.Length; i += 2)
					{
						LCoordsOut.Add(new NetTopologySuite.Geometries.Coordinate(xy[i], xy[i + 1]));
					}
				}
			}
			catch { }

			return LCoordsOut;
		}

		/// <summary>
		/// Altera um grupo de coordenadas contidas no shp entre dois sistemas de coordenadas.
		/// Caso a conversao nao seja possivel, retorna a lista Coord de entrada inalterada.
		/// </summary>
		/// <param name="LCoords">coordenadas de entrada</param>
		/// <param name="CSIn">Id do sistema de coordenadas de origem</param>
		/// <param name="CSOut">Id do sistema de coordenadas de saida</param>
		/// <returns>Lista contendo as coordenadas numa nova projecao</returns>
		public static List<List<NetTopologySuite.Geometries.Coordinate>> Reproject(List<List<NetTopologySuite.Geometries.Coordinate>> LCoords, int CSIn, int CSOut)
		{
			if (!Licensing.ValidateFeature("GEOAPI"))
				return null;
			List<List<NetTopologySuite.Geometries.Coordinate>> LShpOut = LCoords;
			if (LCoords == null || LCoords?.Count == 0 || CSIn < 1 || CSOut < 1 || (CSIn == CSOut))
			{
				return LShpOut;
			}

			LShpOut = new List<List<NetTopologySuite.Geometries.Coordinate>>();
			foreach (var LPoints in LCoords)
			{
				LShpOut.Add(Reproject(LPoints, CSIn, CSOut));
			}

			return LShpOut;
		}

		/// <summary>
		/// The feature set is modified in place and the same instance is returned.
		/// </summary>
		public static Featureset Reproject(this Featureset FS, int CSIn, int CSOut, string Proj4Str = null)
		{
			if (!Licensing.ValidateFeature("GEOAPI"))
				return null;
			if (FS.Features.Count == 0 || CSIn < 1 || CSOut < 1 || (CSIn == CSOut))
			{
				return FS;
			}
			Featureset FSOut = FS;
			// Geometry types not listed here are left as they are and keep their EPSG value.
			switch (FS.GeometryType)
			{
				case GeometryType.Point:
					foreach (var F in FS.Features)
					{
						Point PointIn = (Point)F;

						PointIn.point = PointIn.point.Reproject(CSIn, CSOut, Proj4Str);
					}
					// The stored EPSG is updated to CSOut even if individual points could not be
					// converted.
					FSOut.EPSG = CSOut;
					break;
				case GeometryType.Line:
					foreach (var F in FS.Features)
					{
						Line LIn = (Line)F;

						LIn.Points = LIn.Points.Reproject(CSIn, CSOut, Proj4Str);
					}
					FSOut.EPSG = CSOut;
					break;
				case GeometryType.Polygon:
					foreach (var F in FS.Features)
					{
						Polygon PL = (Polygon)F;

						// Outer ring and every hole are converted separately so the polygon stays
						// consistent in one system.
						PL.OuterRing = PL.OuterRing.Reproject(CSIn, CSOut, Proj4Str);
						
						foreach(var SubHole in PL.InnerRings)
						{
							SubHole.Points = SubHole.Points.Reproject(CSIn, CSOut, Proj4Str);
						}
					}
					FSOut.EPSG = CSOut;
					break;
				case GeometryType.MultiPolygon:
					foreach (var F in FS.Features)
					{
						// ToFeatureset puts Polygon features into MultiPolygon sets too
						var MP = F as MultiPolygon;
						foreach (var PL in MP?.Polygons ?? new List<Polygon> { (Polygon)F })
						{
							PL.OuterRing = PL.OuterRing.Reproject(CSIn, CSOut, Proj4Str);

							foreach (var SubHole in PL.InnerRings)
							{
								SubHole.Points = SubHole.Points.Reproject(CSIn, CSOut, Proj4Str);
							}
						}
					}
					FSOut.EPSG = CSOut;
					break;
			}

			return FSOut;
		}

		public static List<Featureset> Reproject(this List<Featureset> LFS, int CSIn, int CSOut, string Proj4Str = null)
		{
			if (!Licensing.ValidateFeature("GEOAPI"))
				return null;

			if (CSIn < 1 || CSOut < 1 || (CSIn == CSOut))
			{
				return LFS;
			}

			List<Featureset> FS = new List<Featureset>();
			foreach (var SourceFS in LFS)
			{
				FS.Add(SourceFS.Reproject(CSIn, CSOut, Proj4Str));
			}

			return FS;
		}

		/// <summary>
		/// Altera os conjuntos de feições de CSIn para WGS84 (4326); cada conjunto é alterado no lugar.
		/// </summary>
		public static List<Featureset> Reproject(this List<Featureset> LFS, int CSIn)
		{
			return LFS.Reproject(CSIn, 4326);
		}

		/// <summary>
		/// The field's geometry is replaced item by item on the same instance, which is also
		/// returned; guidance lines, boundaries and flags all use the CSIn code with no Proj4
		/// override.
		/// </summary>
		public static Teltano.FieldData.Field Reproject(this Teltano.FieldData.Field field, int CSIn, int CSOut)
		{
			if (!Licensing.ValidateFeature("GEOAPI"))
				return null;
			if (CSIn < 1 || CSOut < 1 || (CSIn == CSOut))
			{
				return field;
			}

			foreach (var item in field.Boundaries)
			{
				item.Points = item.Points.Reproject(CSIn, CSOut);
			}

			foreach (var item in field.Headlands)
			{
				item.Points = item.Points.Reproject(CSIn, CSOut);
			}

			foreach (var item in field.ABCurves)
			{
				item.Points = item.Points.Reproject(CSIn, CSOut);
			}

			foreach (var item in field.ABLines)
			{
				item.A = item.A.Reproject(CSIn, CSOut);
				item.B = item.B.Reproject(CSIn, CSOut);
			}
			foreach (var item in field.Adaptives)
			{
				item.Points = item.Points.Reproject(CSIn, CSOut);
			}

			foreach (var item in field.Flags)
			{
				item.Point = item.Point.Reproject(CSIn, CSOut);
			}

			return field;
		}

		public static List<Teltano.FieldData.Field> Reproject(this List<Teltano.FieldData.Field> LFields, int CSIn, int CSOut)
		{
			// There is no licence check here; a failed check inside the per-field call adds a null
			// entry to the result.
			if (CSIn < 1 || CSOut < 1 || (CSIn == CSOut))
			{
				return LFields;
			}

			var LFieldOut = new List<Teltano.FieldData.Field>();
			foreach (var SourceField in LFields)
			{
				LFieldOut.Add(SourceField.Reproject(CSIn, CSOut));
			}

			return LFieldOut;
		}

		/// <summary>
		/// Altera os talhões de CSIn para WGS84 (4326); cada talhão é alterado no lugar.
		/// </summary>
		public static List<Teltano.FieldData.Field> Reproject(this List<Teltano.FieldData.Field> LFields, int CSIn)
		{
			return LFields.Reproject(CSIn, 4326);
		}
	}
}
