/*
 * Runs the GeoAPI conversions and geometry helpers as xUnit facts. Each fact builds points,
 * polygons or a field from axis-aligned squares made by Square. It then runs one operation and
 * checks counts, areas, coordinates or attribute values. The operations covered are attribute
 * merging, NetTopologySuite round trips, triangulation, hole assignment, point grouping, the JSON
 * index, UTM conversion and licence gating. The constructor and Dispose bracket every fact with a
 * granted and then refused licence.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Teltano.FieldData;
using Teltano.GeoAPI;
using Xunit;
using Polygon = Teltano.GeoAPI.Polygon;
using MultiPolygon = Teltano.GeoAPI.MultiPolygon;
using Attribute = Teltano.GeoAPI.Attribute;

namespace Tests
{
    public class GeoApiTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each fact, so the grant lasts for one test. Dispose
        /// clears the grants and the libraries' cached authorized flags again.
        /// </summary>
        public GeoApiTests() { License.Grant("GEOAPI"); }
        public void Dispose() { License.Refuse(); }

        /// <summary>
        /// Corners run counterclockwise from (x, y). Square(0, 0, 100) gives (0,0) (100,0)
        /// (100,100) (0,100), plus a repeated (0,0) when closed, so five points closed and four
        /// open.
        /// </summary>
        static List<Teltano.FieldData.Point> Square(double x, double y, double side, bool closed = true)
        {
            var pts = new List<Teltano.FieldData.Point> { new Teltano.FieldData.Point(x, y), new Teltano.FieldData.Point(x + side, y), new Teltano.FieldData.Point(x + side, y + side), new Teltano.FieldData.Point(x, y + side) };
            if (closed) pts.Add(new Teltano.FieldData.Point(x, y));
            return pts;
        }

        /// <summary>
        /// The outer ring covers 100 × 100 and the hole covers 40..60 on both axes, so the area is
        /// 10000 − 400 = 9600. The hole ring is passed open, with four points.
        /// </summary>
        static Polygon SquareWithHole() => new Polygon { OuterRing = Square(0, 0, 100), InnerRings = { new Ring { Points = Square(40, 40, 20, false) } } };

        [Fact]
        public void AddMissingFieldsGivesEveryFeatureTheSameAttributesInOrder()
        {
            var fs = new Featureset(GeometryType.Point);
            fs.AddFeature(new Teltano.GeoAPI.Point { Attributes = { new Attribute("NAME", "a"), new Attribute("RATE", 1.5) } });
            fs.AddFeature(new Teltano.GeoAPI.Point { Attributes = { new Attribute("COUNT", 3) } });

            // The second point lacks NAME and RATE, and the first lacks COUNT. The asserts below
            // expect the union in first-seen order, with defaults of "" for text and 0.0 for
            // numbers.
            fs.Features.AddMissingFields();

            foreach (Feature f in fs.Features)
                Assert.Equal(new[] { "NAME", "RATE", "COUNT" }, f.GetAttributesNames());
            Feature second = fs.Features[1];
            // The lowercase "name" still finds NAME, so the assertion relies on a case-insensitive
            // lookup.
            Assert.Equal("", second.GetAttribute("name").Value);
            Assert.Equal(0.0, second.GetAttribute("RATE").Value);
            Assert.Equal(3, second.GetAttribute("COUNT").Value);
        }

        [Fact]
        public void NtsRoundTripKeepsHolesAndClosesRingsOnce()
        {
            var nts = SquareWithHole().To_NTS_Geometry();
            Assert.Equal(10000 - 400, nts.Area, 6);
            // The outer square is already closed, so five points here means the ring was not
            // closed a second time.
            Assert.Equal(5, ((NetTopologySuite.Geometries.Polygon)nts).ExteriorRing.NumPoints);

            var back = (Polygon)nts.To_Teltano_Geometry();
            // The open four-point hole survives the trip out and back as exactly one inner ring.
            Assert.Single(back.InnerRings);

            // a 2D multipolygon converts too
            var multi = new MultiPolygon { Polygons = { SquareWithHole(), new Polygon { OuterRing = Square(200, 0, 10) } } };
            // The second polygon is a plain 10 × 10 square, so the total area is 9600 + 100 =
            // 9700.
            Assert.Equal(9600 + 100, multi.To_NTS_Geometry().Area, 6);

            // no features give an empty featureset; the first one's type was read regardless
            Assert.Empty(new List<NetTopologySuite.Features.Feature>().To_Teltano_Featureset().Features);

            // a null attribute value turned the whole feature into null
            var table = new NetTopologySuite.Features.AttributesTable();
            table.Add("NAME", null);
            // The converted feature exists, and its NAME attribute carries the null through.
            Assert.Null(new NetTopologySuite.Features.Feature(nts, table).To_Teltano_Feature().GetAttribute("NAME").Value);
        }

        [Fact]
        public void TriangulateBoundaryCoversThePolygonButNotItsHole()
        {
            var fs = new Featureset(GeometryType.MultiPolygon);
            fs.AddFeature(new MultiPolygon { Polygons = { SquareWithHole() }, Attributes = { new Attribute("NAME", "T1") } });

            // A ring with n = 8 vertices and h = 1 hole triangulates into n + 2h − 2 = 8
            // triangles, which is why at least 8 are expected.
            var tri = fs.TriangulateBoundary();

            Assert.True(tri.Features.Count >= 8);
            double area = tri.Features.Sum(f => ((Feature)f).To_NTS_Geometry().Area);
            // The triangle areas summing to 9600 rather than 10000 shows that no triangle covers
            // the hole.
            Assert.Equal(9600, area, 6);
            Assert.All(tri.Features, f => Assert.Equal("T1", ((Feature)f).GetAttribute("NAME").Value));
        }

        [Fact]
        public void FieldToFeaturesetSubtractsInternalsAndReprojects()
        {
            var field = new Field { ClientName = "C", FarmName = "F", FieldName = "T" };
            field.Boundaries.Add(new Boundary { Type = Boundary.BoundaryType.External, Name = "EXT", Points = Square(-51.01, -10.01, 0.02), Rate = 2 });
            field.Boundaries.Add(new Boundary { Type = Boundary.BoundaryType.Internal, Name = "INT", Points = Square(-51.001, -10.001, 0.002) });
            field.ABLines.Add(new ABLine { Name = "AB", A = new Teltano.FieldData.Point(-51.01, -10), B = new Teltano.FieldData.Point(-50.99, -10) });

            // Both squares are centred on (−51, −10), and the internal one sits wholly inside the
            // external one. EPSG 4326 is WGS 84 longitude/latitude and 32722 is UTM zone 22S.
            var (ext, inte, _, _, _, _, abl, _) = field.ToFeatureset(true, false, false, null, false, 4326, 32722, true);

            Feature outer = ext.Features[0];
            var nts = outer.To_NTS_Geometry();
            Assert.Single(((NetTopologySuite.Geometries.Polygon)nts).Holes);
            // Longitude −51 is the central meridian of zone 22, and UTM puts its false easting of
            // 500000 there. The centroid therefore lands within 10 m of 500000.
            Assert.InRange(nts.Centroid.X, 499990, 500010);
            Assert.Equal(2.0, outer.GetAttribute("RATE").Value);
            Assert.Equal("INT", ((Feature)inte.Features[0]).GetAttribute("NAME").Value);
            // The internal boundary was given no Rate, so it reads back as 0.
            Assert.Equal(0, ((Feature)inte.Features[0]).GetAttribute("RATE").Value);
            Assert.Equal(32722, abl.EPSG);
        }

        [Fact]
        public void EachHoleGoesOnlyToTheFieldAroundIt()
        {
            // a featureset: two separate fields, each with a hole feature inside it
            var fs = new Featureset(GeometryType.Polygon);
            fs.AddFeature(new Polygon { OuterRing = Square(0, 0, 100) });
            fs.AddFeature(new Polygon { OuterRing = Square(200, 0, 100) });
            fs.AddFeature(new Polygon { OuterRing = Square(40, 40, 20) });
            fs.AddFeature(new Polygon { OuterRing = Square(240, 40, 20) });
            var mp = fs.CreateMultiPolygon();
            Assert.Equal(2, mp.Polygons.Count);
            // Each hole's first X must be its outer ring's first X plus 40. This pairs the hole at
            // 40 with the field at 0 and the hole at 240 with the field at 200.
            Assert.All(mp.Polygons, p => Assert.Equal(p.OuterRing[0].X + 40, Assert.Single(p.InnerRings).Points[0].X));

            // a field's boundaries: the hole lies inside the first external boundary only
            var ext = new List<Boundary> { new Boundary { Points = Square(0, 0, 100) }, new Boundary { Points = Square(200, 0, 100) } };
            var holes = ext.CreateMultiPolygon(new List<Boundary> { new Boundary { Points = Square(40, 40, 20) } }).Polygons;
            // The hole lies in 40..60, inside the first boundary (0..100) and outside the second
            // (200..300), giving counts 1 and 0.
            Assert.Equal(new[] { 1, 0 }, holes.Select(p => p.InnerRings.Count));
        }

        [Fact]
        public void Points2LineKeepsPointsIsolatedByGaps()
        {
            var fs = new Featureset(GeometryType.Point);
            foreach (double x in new[] { 0, 1, 100, 200, 201, 300 })
                fs.AddFeature(new Teltano.GeoAPI.Point { point = new Teltano.FieldData.Point(x, 0) });

            var lines = FeaturesetExtensions.Points2Line(fs, 10);

            // With a gap of 10, x = 0 and 1 are 1 apart and join, while 1 to 100 is 99 and splits.
            // That gives four lines, and a point with no neighbour still becomes a one-point line.
            Assert.Equal(new[] { "0 1", "100", "200 201", "300" }, lines.Features.Select(f => string.Join(" ", ((Line)f).Points.Select(p => p.X))));
        }

        [Fact]
        public void JsonFilesWrittenThroughTheIndexReadBack()
        {
            // A fresh GUID-named folder keeps the index and data files of each run apart.
            string dir = Path.Combine(Path.GetTempPath(), "geoapi-json-" + Guid.NewGuid());
            Directory.CreateDirectory(dir);
            var fs = new Featureset(GeometryType.Polygon) { EPSG = 31982 };
            for (int i = 0; i < 3; i++)
                fs.AddFeature(new Polygon { OuterRing = Square(i * 10, 0, 5), Attributes = { new Attribute("NAME", "P" + i) } });

            var json = new Json(dir);
            json.Serialize2File(fs, "fields", 2);
            var read = json.DeserializeIndexFile();

            // Three features are written with 2 as the last argument, and the index lists two
            // entries.
            Assert.Equal(2, json.ReadIndexFile().Count);
            var merged = Assert.Single(read);
            Assert.Equal(31982, merged.EPSG);
            Assert.Equal(new[] { "P0", "P1", "P2" }, merged.Features.Select(f => (string)((Feature)f).GetAttribute("NAME").Value));
            // The second feature (i = 1) starts at x = 1 × 10, so the merge kept feature order.
            Assert.Equal(10, ((Polygon)merged.Features[1]).OuterRing[0].X);
            Directory.Delete(dir, true);
        }

        [Fact]
        public void UtmAndLatLongConvertOnKnownPoints()
        {
            Feature p = new Teltano.GeoAPI.Point { point = new Teltano.FieldData.Point(-51, -10) };
            // Longitude −51 falls in zone 22 (−54 to −48), and the negative latitude gives
            // hemisphere S.
            Assert.Equal("22S", p.FindUTMZone(out int zone, out string hemi));

            var utm = ((Teltano.GeoAPI.Point)p.ToUTM()).point;
            Assert.Equal(500000, utm.X, 3);
            // The point sits on the central meridian, so X is exactly 500000. The southern false
            // northing of 10000000, less about 1105412 m to 10° S, gives Y.
            Assert.Equal(8894587.6, utm.Y, 0);

            utm.X += 1000;
            // 1000 m east at 10° S is roughly 0.009° of longitude, so the result must fall between
            // −51 and −50.99 while the latitude stays at −10.
            var ll = ((Teltano.GeoAPI.Point)new Teltano.GeoAPI.Point { point = utm }.ToLatLong(zone, hemi)).point;
            Assert.True(ll.X > -51 && ll.X < -50.99);
            Assert.Equal(-10, ll.Y, 3);
        }

        [Fact]
        public void RefusedLicenceGivesNoResult()
        {
            License.Refuse();
            // With the grants cleared and the cached authorized flags reset, the size call returns
            // 0 and the reprojection returns null.
            Assert.Equal(0, Utils.ShapefileSize(10, 10, GeometryType.Point));
            Assert.Null(CS_Convertion.Reproject(new Featureset(GeometryType.Point), 4326, 32722));

            License.Grant("GEOAPI");
            // The re-grant is seen by the next call, which now returns (100 + 120 + 160) / 1024 ≈
            // 0.371.
            Assert.Equal((100 + 120 + 160) / 1024.0, Utils.ShapefileSize(10, 10, GeometryType.Point), 6);
        }
    }
}
