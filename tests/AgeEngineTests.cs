/*
 * Calls the AGE engine's static routines directly, with no drawing host, and checks their results.
 * AgeFieldDesignTests builds small rings and lines and checks the lengths, areas and positions of
 * what comes back. AgeFilesAndSettingsTests changes the culture, coordinate system, license and
 * drive root for each test, and its Dispose puts them back and deletes the temporary folder.
 * Drives redirects the code's fixed Windows paths to a private copy of the repository's data tree.
 * Dialogs runs a job while a timer answers each window it opens, one queued step at a time, and
 * fails the test if a step throws or is left undone.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using AGE;
using GarraTix.Models;
using NetTopologySuite.Geometries;
using Xunit;

namespace Tests
{
    using SYNOREL = AGE.SYNOREL;   // the commands' namespace SYNOREL (its Properties) stands beside the engine class

    /// <summary>The AGE engine's geometry jobs, as the commands call them.</summary>
    public class AgeFieldDesignTests
    {
        /// <summary>
        /// Reads the numbers as x,y pairs and closes the ring with a copy of the first point. An
        /// odd count would read past the end of the array.
        /// </summary>
        static List<Coordinate> Ring(params double[] xy)
        {
            var l = new List<Coordinate>();
            for (int i = 0; i < xy.Length; i += 2) l.Add(new Coordinate(xy[i], xy[i + 1]));
            l.Add(l[0].Copy());
            return l;
        }

        /// <summary>
        /// Gives the corners counter-clockwise from x0,y0. The ring is closed by Ring.
        /// </summary>
        static List<Coordinate> Rect(double x0, double y0, double x1, double y1) => Ring(x0, y0, x1, y0, x1, y1, x0, y1);

        /// <summary>
        /// A multipolygon with one shell and no holes, the shape the engine's field routines take.
        /// </summary>
        static MultiPolygon MPoly(List<Coordinate> ring) => new MultiPolygon(new[] { new Polygon(new LinearRing(ring.ToArray())) });

        /// <summary>
        /// Appends the first point only when the list is not already closed. This lets the results
        /// be measured whether or not the engine closes its rings.
        /// </summary>
        static double Area(List<Coordinate> ring) => new Polygon(new LinearRing(ring.Concat(ring[0].Equals2D(ring.Last()) ? new Coordinate[0] : new[] { ring[0] }).ToArray())).Area;

        [Fact]
        public void FurrowsRepeatTheGuideCurveTowardThePointAndAreClippedToTheField()
        {
            // The field spans y from -5 to 95, so furrows from y = 0 up to 45 fit inside it.
            var field = Rect(0, -5, 100, 95);
            var guide = new List<Coordinate> { new Coordinate(10, 0), new Coordinate(90, 0) };

            // The guide lies at y = 0, the point is at y = 45 and the spacing is 10, so the
            // furrows fall at 0, 10, 20, 30 and 40.
            var ret = SYNOREL.AGE_FURROWS(new List<List<Coordinate>> { field }, new List<List<Coordinate>>(), guide, new Coordinate(50, 45), 10, false, 0, 0, 1, false, 0);

            var furrows = ret.Item1;
            Assert.Equal(new[] { 0.0, 10, 20, 30, 40 }, furrows.Select(f => Math.Round(f[0].Y, 6)).OrderBy(y => y).ToArray());
            foreach (var f in furrows)
            {
                Assert.All(f, c => Assert.Equal(f[0].Y, c.Y, 6));
                // The guide is only 80 long, from x 10 to 90, but each furrow is 100 long. So the
                // furrows are stretched to the field's edges at x = 0 and 100 as well as cut
                // there.
                Assert.Equal(100, new LineString(f.ToArray()).Length, 3);
            }
        }

        [Fact]
        public void HeadlandsRunAlongTheBoundaryAtHalfThenWholeSpacings()
        {
            var boundary = Rect(0, 0, 100, 100);

            // With 2 and 4 passed, the two headlands lie 2 = 4/2 and 6 = 2 + 4 from the boundary.
            var ret = SYNOREL.AGE_HEADLANDS(new List<List<Coordinate>> { boundary }, 2, 4, false, 0, 0, false);

            var edge = new LineString(boundary.ToArray());
            // Distances are measured to the boundary as a line and not as an area, so points
            // inside it get their true offset and not zero.
            var offsets = ret.Item1.Select(h => h.Select(c => edge.Distance(new NetTopologySuite.Geometries.Point(c))).ToList()).ToList();
            Assert.Equal(2, offsets.Count);
            Assert.All(offsets[0], d => Assert.Equal(2, d, 6));
            Assert.All(offsets[1], d => Assert.Equal(6, d, 6));
        }

        [Fact]
        public void RoadsCutTheirCorridorOutOfTheFields()
        {
            var road = new LineString(new[] { new Coordinate(50, -10), new Coordinate(50, 110) });

            // The road is 10 wide down x = 50, so the corridor from 45 to 55 is taken out. That
            // leaves two parts of 45 × 100 = 4500 each.
            var ret = SYNOREL.AGE_ROAD(new List<MultiPolygon> { MPoly(Rect(0, 0, 100, 100)) }, new List<LineString> { road }, 10);

            Assert.Equal(2, ret.Item1.Count);
            Assert.Equal(9000, ret.Item1.Sum(Area), 1);
            Assert.All(ret.Item1, p => Assert.Equal(4500, Area(p), 1));
        }

        [Fact]
        public void UnionJoinsFieldsAcrossGapsNarrowerThanTheLimit()
        {
            // The squares are 4 apart. A limit of 5 bridges that gap; a limit of 1 does not.
            var fields = new List<MultiPolygon> { MPoly(Rect(0, 0, 10, 10)), MPoly(Rect(14, 0, 24, 10)) };

            Assert.Single(SYNOREL.AGE_UNION(fields, 5).Item1);
            Assert.Equal(2, SYNOREL.AGE_UNION(fields, 1).Item1.Count);
        }

        [Fact]
        public void BuffersOfPointsMergeOnlyWhenAskedTo()
        {
            var pts = new List<List<Coordinate>> { new List<Coordinate> { new Coordinate(0, 0) }, new List<Coordinate> { new Coordinate(15, 0) } };

            // The points are 15 apart and the radius is 10, so their circles overlap. With merging
            // they come back as a single ring.
            var merged = SYNOREL.AGE_BUFFER(pts, 10, true);
            var apart = SYNOREL.AGE_BUFFER(pts, 10, false);

            Assert.Single(merged);
            Assert.Equal(2, apart.Count);
            // Each circle is a polygon drawn inside the true circle, so its area is just under π ×
            // 10². The lower bound allows 1% for this.
            Assert.All(apart, r => Assert.InRange(Area(r), 0.99 * Math.PI * 100, Math.PI * 100));
        }

        [Fact]
        public void ContoursFromPointsFollowTheLevelsOfThePlane()
        {
            var pts = new List<CoordinateZ>();
            for (int i = 0; i <= 4; i++)
                for (int j = 0; j <= 4; j++)
                    pts.Add(new CoordinateZ(i * 10, j * 10, i * 10 * 0.1 + 0.5));   // z = x / 10 + 0.5

            // With an interval of 1, the whole levels 1 to 4 fall inside that range. Each lies at
            // x = (z − 0.5) × 10, that is at 5, 15, 25 and 35.
            var contours = SYNOREL.AGE_CREATE_CONTOURS(pts, 1, 100);

            Assert.Equal(new[] { 1.0, 2, 3, 4 }, contours.Select(c => c.COTA).Distinct().OrderBy(z => z).ToArray());
            foreach (var c in contours)
                Assert.All(c.COORDS, p => Assert.Equal((c.COTA - 0.5) * 10, p.X, 6));
        }

        [Fact]
        public void OverlapAreasAndTheTotalCountEveryPolygonOnce()
        {
            var areas = new List<List<Coordinate>>
            {
                Rect(0, 0, 30, 10),
                Ring(0, 5, 10, 5, 10, 15, 20, 15, 20, 5, 30, 5, 30, 25, 0, 25),   // a U whose legs overlap the first in two parts
                Rect(100, 100, 110, 110),
            };

            // The rectangle is 300. The U is 30 × 20 − 10 × 10 = 500. The far square is 100.
            var ret = SYNOREL.AGE_OVERLAP_APP(areas);

            Assert.Equal(300 + 500 + 100, ret.VALPP, 6);
            // The U's legs cover y 5 to 10 over x 0–10 and x 20–30 of the rectangle, 50 + 50 =
            // 100. These are the two overlap parts counted below.
            Assert.Equal(100, ret.VAL, 6);
            Assert.Equal(2, ret.NFEAR.Count);
        }

        [Fact]
        public void RefuelPointsFallEveryDistancePreferringABoundaryCrossingWithinReach()
        {
            var path = new List<List<Coordinate>> { new List<Coordinate> { new Coordinate(0, 0), new Coordinate(1000, 0) } };

            // The distance is 300 and the reach is 50. A boundary crossing within 50 before a due
            // point is used in its place.
            var plain = SYNOREL.AGE_REFUELPTS(path, new List<List<Coordinate>>(), 300, 50);
            var crossing = SYNOREL.AGE_REFUELPTS(path, new List<List<Coordinate>> { new List<Coordinate> { new Coordinate(250, -10), new Coordinate(250, 10) } }, 300, 50);

            Assert.Equal(new[] { 300.0, 600, 900 }, plain.Select(c => Math.Round(c.X, 6)).ToArray());
            // The crossing at 250 lies within 50 of the point due at 300, so the refuel falls at
            // 250. The count then starts again from there, giving 550 and 850.
            Assert.Equal(new[] { 250.0, 550, 850 }, crossing.Select(c => Math.Round(c.X, 6)).ToArray());
        }

        [Fact]
        public void RefuelPointsGoOnPastAFarCrossingAndFallOnTheEndOfAnExactLength()
        {
            var far = SYNOREL.AGE_REFUELPTS(new List<List<Coordinate>> { new List<Coordinate> { new Coordinate(0, 0), new Coordinate(1000, 0) } },
                new List<List<Coordinate>> { new List<Coordinate> { new Coordinate(550, -10), new Coordinate(550, 10) } }, 300, 50);
            var exact = SYNOREL.AGE_REFUELPTS(new List<List<Coordinate>> { new List<Coordinate> { new Coordinate(0, 0), new Coordinate(900, 0) } }, new List<List<Coordinate>>(), 300, 50);

            // The crossing at 550 is more than 50 before 300, so 300 stands. It then replaces 600,
            // and 850 follows from it.
            Assert.Equal(new[] { 300.0, 550, 850 }, far.Select(c => Math.Round(c.X, 6)).ToArray());
            // On a path exactly 900 long, the third point falls on the path's end.
            Assert.Equal(new[] { 300.0, 600, 900 }, exact.Select(c => Math.Round(c.X, 6)).ToArray());
        }

        [Fact]
        public void StretchCutExtendsARowToTheBoundaryAndCutsItThere()
        {
            var row = new List<Coordinate> { new Coordinate(20, 50), new Coordinate(80, 50) };

            // Take(4) passes the four corners without the closing point. The row from x 20 to 80
            // is stretched to x = 0 and 100 and cut there.
            var cut = SYNOREL.AGE_STRETCH_CUT(row, Rect(0, 0, 100, 100).Take(4).ToList());

            Assert.Equal(0, cut.Min(c => c.X), 6);
            Assert.Equal(100, cut.Max(c => c.X), 6);
            Assert.All(cut, c => Assert.Equal(50, c.Y, 6));
        }
    }

    /// <summary>The AGE engine's jobs that reproject, read and write files, settings and dialogs.</summary>
    public class AgeFilesAndSettingsTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for every test, so each test gets a folder of its own.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "age-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// The tests switch to the pt-BR culture. The culture found at start is kept here, for
        /// Dispose.
        /// </summary>
        readonly CultureInfo culture = Thread.CurrentThread.CurrentCulture;
        readonly string epsg = COORDINATES.AE_EPSG_CODE, epsgDesc = COORDINATES.AE_EPSG_DESCRIPTION;

        public AgeFilesAndSettingsTests()
        {
            Directory.CreateDirectory(dir);
            // The coordinate conversions in these tests need the GEOAPI license. Dispose refuses
            // it again.
            License.Grant("GEOAPI");
        }

        /// <summary>
        /// Puts back every piece of static state the constructor or a test may change, then deletes
        /// the test's folder with all its contents.
        /// </summary>
        public void Dispose()
        {
            License.Refuse();
            Thread.CurrentThread.CurrentCulture = culture;
            COORDINATES.AE_EPSG_CODE = epsg;
            COORDINATES.AE_EPSG_DESCRIPTION = epsgDesc;
            Drives.Release();
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// A closed 400 × 300 rectangle in projected metres, with its first corner repeated at the
        /// end.
        /// </summary>
        static List<Coordinate> Utm22S() => new List<Coordinate>
        {
            new Coordinate(500000, 7400000), new Coordinate(500400, 7400000), new Coordinate(500400, 7400300), new Coordinate(500000, 7400300), new Coordinate(500000, 7400000),
        };

        [Fact]
        public void VertexTableGivesBearingsInAllFourQuadrantsAndLatLong()
        {
            COORDINATES.AE_EPSG_CODE = "31982";
            // a rectangle turned 30 degrees: its sides run at 30, 120, 210 and 300 degrees from east
            var p = new Coordinate(500000, 7400000);
            var coords = new List<Coordinate> { p };
            // Three sides are built from angles measured counter-clockwise from east. The first
            // runs 100 at 30°, to about 586.6,7400050. The table closes the rectangle with the
            // fourth side.
            foreach (var (ang, len) in new[] { (30.0, 100.0), (120.0, 50.0), (210.0, 100.0) })
            {
                var last = coords.Last();
                coords.Add(new Coordinate(last.X + len * Math.Cos(ang * Math.PI / 180), last.Y + len * Math.Sin(ang * Math.PI / 180)));
            }

            var (ordered, segs, ll) = SYNOREL.AGE_VERTICES_TABLE(coords, p, "A");

            var bearings = segs.Select(s => s[3]).OrderBy(b => b).ToArray();
            // A side at 30° from east is 60° from north toward east, N 60 E. Likewise 120° gives N
            // 30 W, 210° gives S 60 W and 300° gives S 30 E.
            Assert.Equal(new[] { "N 30d 0' 0\" W", "N 60d 0' 0\" E", "S 30d 0' 0\" E", "S 60d 0' 0\" W" }, bearings);
            Assert.Equal(new[] { "100.00", "50.00", "100.00", "50.00" }.OrderBy(x => x), segs.Select(s => s[1]).OrderBy(x => x));
            Assert.StartsWith("-23d", ll[0][3]);   // latitude of 7400000 N in zone 22S
            Assert.StartsWith("-51d", ll[0][4]);
        }

        [Fact]
        public void DmsKeepsTheSignOfANegativeAngleUnderOneDegree()
        {
            // For -0.5 the degrees part is zero, so the minus sign has to come out before the 0d.
            Assert.Equal("-0d 30' 0\"", SYNOREL.AGE_DECIMAL_DMS(-0.5));
            // 0.5125 × 60 gives 30.75', and 0.75 × 60 gives 45".
            Assert.Equal("-12d 30' 45\"", SYNOREL.AGE_DECIMAL_DMS(-12.5125));
        }

        [Fact]
        public void KmlWrittenIsReadBackInTheProjectSystemWithTuplesSplitBySpacesOrNewlines()
        {
            // The project system is set to the same code that is passed to the writer and the
            // reader.
            COORDINATES.AE_EPSG_CODE = "32722";
            COORDINATES.AE_EPSG_DESCRIPTION = "WGS 84 / UTM zone 22S";
            string kml = Path.Combine(dir, "out.kml");
            var none = new List<List<Coordinate>>();
            var noColours = new List<string>();

            // Writes a single field outline with one colour; all other kinds of object are passed
            // as empty lists.
            Func<string, bool> write = file => SYNOREL.AE_WRITE_KMZ(file, 32722, new List<List<Coordinate>> { Utm22S() }, none, none, none, none, new List<List<object>>(), none,
                new List<string> { "ff0000ff" }, noColours, noColours, noColours, noColours, noColours, false);
            // No steps are given, so any window the writer opens is cancelled, and Run fails only
            // if a step is left over.
            Dialogs.Run(() => write(kml));
            // a folder that does not exist cannot take the file, which was reported as written all the same
            Assert.False(write(Path.Combine(dir, "missing", "out.kml")));

            var spaced = SYNOREL.AE_READ_KML(kml, 32722);
            string text = File.ReadAllText(kml);
            // the field's outline colour went to the fill style alone, so its line took the default
            Assert.Matches(@"<LineStyle>\s*<color> ff0000ff </color>", text);
            // a is just after the opening tag and b is at the closing tag. The text between them
            // is the space-separated coordinate tuples.
            int a = text.IndexOf("<coordinates>") + "<coordinates>".Length, b = text.IndexOf("</coordinates>");
            string lined = Path.Combine(dir, "lined.kml");
            // The same file is rewritten with each tuple on a line of its own. The reader must
            // then split on newlines as well as on spaces.
            File.WriteAllText(lined, text.Substring(0, a) + "\n" + string.Join("\n", text.Substring(a, b - a).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)) + "\n" + text.Substring(b));
            var newlines = SYNOREL.AE_READ_KML(lined, 32722);

            foreach (var read in new[] { spaced, newlines })
            {
                Assert.Single(read);
                Assert.Equal(5, read[0].Count);
                for (int i = 0; i < 5; i++)
                {
                    // The tuples go out as longitude and latitude and come back projected, so a
                    // tolerance of two decimals allows for the round trip.
                    Assert.Equal(Utm22S()[i].X, read[0][i].X, 2);
                    Assert.Equal(Utm22S()[i].Y, read[0][i].Y, 2);
                }
            }
        }

        [Fact]
        public void ClassificationFileIsWrittenThenReadBackAndGroupedIntoFields()
        {
            SYNOREL.AGE_CLA_FILENAME = Path.Combine(dir, "test.AGM");
            // The file does not exist yet, so reading it gives an empty list.
            SYNOREL.AGE_READ_CLASSIFICATION();
            Assert.Empty(SYNOREL._CLA_DATA.APObjects);
            var square = new List<Teltano.FieldData.Point> { new Teltano.FieldData.Point(0, 0), new Teltano.FieldData.Point(100, 0), new Teltano.FieldData.Point(100, 50), new Teltano.FieldData.Point(0, 50) };
            SYNOREL.AGE_ADD_CLASSIFICATION(new CLASSIFICATION_DATA.APObject { Code = "1A", Client = "C", Farm = "F", Field = "T1", Type = "BEX", Coords = square }, true, true, true, "");
            // The two codes differ only in case.
            SYNOREL.AGE_ADD_CLASSIFICATION(new CLASSIFICATION_DATA.APObject { Code = "1a", Client = "C", Farm = "F", Field = "T2", Type = "LAB", Coords = square }, true, false, false, "");
            SYNOREL.AGE_WRITE_CLASSIFICATION();

            // Clearing the static data makes the next read come from the file written above.
            SYNOREL._CLA_DATA = null;
            SYNOREL.AGE_READ_CLASSIFICATION();

            var obj = Assert.Single(SYNOREL._CLA_DATA.APObjects);
            // A single object is left, with the second call's field name and the first's type. The
            // second call's flags did not change the type.
            Assert.Equal(("T2", "BEX", 4), (obj.Field, obj.Type, obj.Coords.Count));
            var field = Assert.Single(CLASSIFICATION_DATA.ToLFields(SYNOREL.AGE_CLA_FILENAME));
            // ToLFields reads the same file and gives one field, with the 100 × 50 square as its
            // boundary.
            Assert.Equal(5000, Assert.Single(field.Boundaries).Area, 6);
        }

        [Fact]
        public void CsysAutoPicksTheUtmZoneOfThePointWhenTheUserAccepts()
        {
            Drives.Use(dir);
            COORDINATES.AE_EPSG_CODE = "31982";
            COORDINATES.AE_EPSG_DESCRIPTION = "SIRGAS 2000 / UTM zone 22S";
            // The stored keys are read now so that finally can put them back.
            string key1 = SYNOREL.AGE_GETKEY("COO_01", "31982"), key2 = SYNOREL.AGE_GETKEY("COO_02", "SIRGAS 2000 / UTM zone 22S");
            try
            {
                (bool, int) same = default, other = default;
                // The point is in the zone that is already set, so the result is (true, 1) and no
                // update is flagged.
                Dialogs.Run(() => same = SYNOREL.AGE_CSYS_AUTO(-23.5, -51.2));
                Assert.Equal((true, 1), same);
                Assert.False(SYNOREL.CSSYS_UPDATE);

                // The point is in another zone. The step presses Yes in the message box, so the
                // system is switched.
                Dialogs.Run(() => other = SYNOREL.AGE_CSYS_AUTO(-23.5, -46.6), Dialogs.Press("Yes"));   // São Paulo: zone 23S

                Assert.Equal((true, 1), other);
                Assert.True(SYNOREL.CSSYS_UPDATE);
                Assert.Equal(("32723", "WGS 84 / UTM zone 23S"), (COORDINATES.AE_EPSG_CODE, COORDINATES.AE_EPSG_DESCRIPTION));
                // The new code is written to the stored key as well as to the static field.
                Assert.Equal("32723", SYNOREL.AGE_GETKEY("COO_01", ""));
            }
            finally
            {
                SYNOREL.AGE_SETKEY("COO_01", key1);
                SYNOREL.AGE_SETKEY("COO_02", key2);
            }
        }

        [Fact]
        public void OptionsFileSetsTheLayerColours()
        {
            Drives.Use(dir);
            // Reads the options file from the copied data tree, so the colours come from the
            // repository's own file.
            SYNOREL.AGE_READ_OPTIONS();

            Assert.Equal(System.Drawing.Color.FromArgb(0, 255, 0), SYNOREL.RGB_FIELDS);
            Assert.Equal(System.Drawing.Color.FromArgb(128, 64, 0), SYNOREL.RGB_CONTOURS);
        }

        [Fact]
        public void SmoothingPresetSavedAsDefaultLoadsBackUnderBrazilianCulture()
        {
            string root = Drives.Use(dir);
            // pt-BR uses a comma as the decimal separator. If the save and load formats disagreed,
            // the values would be read back wrong.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("pt-BR");
            // Two decimal places and a ceiling of 1000 let every saved value, such as 12.5, be
            // held exactly.
            NumericUpDown Num(decimal v) => new NumericUpDown { DecimalPlaces = 2, Maximum = 1000, Value = v };
            var saved = new[] { Num(1.5m), Num(2.25m), Num(10), Num(12.5m), Num(6.75m) };
            var loaded = new[] { Num(0), Num(0), Num(0), Num(0), Num(0) };
            var chk = new CheckBox { Checked = true };
            var chkLoaded = new CheckBox();

            // Saving as default asks for confirmation in a message box, which the OK step answers.
            Dialogs.Run(() => SYNOREL.AE_DEFAULT_SMOOTHING(saved[0], saved[1], saved[2], saved[3], saved[4], chk), Dialogs.Press("OK"));
            // Loading opens a file dialog, and the step types the path of the default file saved
            // above.
            Dialogs.Run(() => SYNOREL.AE_LOAD_SMOOTHING(loaded[0], loaded[1], loaded[2], loaded[3], loaded[4], chkLoaded),
                Dialogs.PickFile(Path.Combine(root, "synorel", "config", "smo", "DEFAULT.SMO")));

            Assert.Equal(saved.Select(n => n.Value), loaded.Select(n => n.Value));
            Assert.True(chkLoaded.Checked);
        }

        [Fact]
        public void RefuelDialogDefaultFileLoadsBackUnderBrazilianCulture()
        {
            string root = Drives.Use(dir);
            Thread.CurrentThread.CurrentCulture = new CultureInfo("pt-BR");
            // Searches the form's controls recursively by name. Single fails if the name matches
            // no control or more than one.
            T Ctl<T>(Form f, string name) => (T)(object)f.Controls.Find(name, true).Single();

            // The steps set and save the values, confirm, overwrite two of them and load the
            // defaults back, pick the file, and finally create.
            using (var form = new REFUEL())
                Dialogs.Run(() => form.ShowDialog(),
                    Dialogs.On("REFUEL", f => { Ctl<NumericUpDown>(f, "nrLargura").Value = 2.5m; Ctl<NumericUpDown>(f, "nrArea").Value = 12.5m; Ctl<NumericUpDown>(f, "nrAntecipa").Value = 75.5m; var tornar = Ctl<Button>(f, "btnTornar"); tornar.Visible = true; tornar.PerformClick(); }),   // "Tornar Padrão" is hidden in the form as shipped
                    Dialogs.Press("OK"),
                    Dialogs.On("REFUEL", f => { Ctl<NumericUpDown>(f, "nrLargura").Value = 1; Ctl<NumericUpDown>(f, "nrAntecipa").Value = 10; Ctl<Button>(f, "btnCarregar").PerformClick(); }),
                    Dialogs.PickFile(Path.Combine(root, "synorel", "config", "ref", "DEFAULT.REF")),
                    Dialogs.On("REFUEL", f => Ctl<Button>(f, "btnCriar").PerformClick()));

            var ret = SYNOREL._refuelRet;
            // Width 2.5 and advance 75.5 came back from the file over the values 1 and 10. 50000
            // equals 12.5 × 10000 / 2.5, the loaded area over the loaded width.
            Assert.Equal((1, 2.5, 12.5, 50000.0, 75.5), (ret.RETURN, ret.LRG, ret.ARE, ret.CMP, ret.PCTMIN));
        }
    }

    /// <summary>
    /// The code's fixed c:\teltano\... paths: winpath.so (stubs/AutoCAD/prepare-run.sh, loaded by the test run's LD_PRELOAD)
    /// maps them under WINPATH_ROOT. A test points WINPATH_ROOT at a copy of teltano/ of its own, so the repo's files stay as they are.
    /// </summary>
    static class Drives
    {
        /// <summary>
        /// Holds the value WINPATH_ROOT had before the last Use, for Release to put back.
        /// </summary>
        static string saved;

        /// <summary>
        /// The copy is made under dir/drive_c/teltano, so that files the code writes land in the
        /// copy. The returned root is where a test finds them.
        /// </summary>
        public static string Use(string dir)
        {
            Assert.True(Environment.GetEnvironmentVariable("LD_PRELOAD")?.Contains("winpath") == true, "run the tests with stubs/AutoCAD/prepare-run.sh sourced (c:\\ paths)");
            string root = Path.Combine(dir, "drive_c", "teltano");
            Copy(Path.Combine(RepoRoot(), "teltano"), root);
            saved = Environment.GetEnvironmentVariable("WINPATH_ROOT");
            Environment.SetEnvironmentVariable("WINPATH_ROOT", dir);
            return root;
        }

        /// <summary>
        /// Restores the value that Use saved, if there was one, and forgets it, so a second Release
        /// does nothing.
        /// </summary>
        public static void Release()
        {
            if (saved != null) Environment.SetEnvironmentVariable("WINPATH_ROOT", saved);
            saved = null;
        }

        /// <summary>
        /// Walks up from the test binaries' folder until it finds the one that holds All.sln.
        /// </summary>
        static string RepoRoot()
        {
            var d = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!File.Exists(Path.Combine(d.FullName, "All.sln"))) d = d.Parent;
            return d.FullName;
        }

        /// <summary>
        /// Copies recursively into a new folder. File.Copy without overwrite throws if a file
        /// already exists, so the target must be empty.
        /// </summary>
        static void Copy(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (string f in Directory.GetFiles(from)) File.Copy(f, Path.Combine(to, Path.GetFileName(f)));
            foreach (string d in Directory.GetDirectories(from)) Copy(d, Path.Combine(to, Path.GetFileName(d)));
        }
    }

    /// <summary>What a user does with the windows a job opens: each one that comes up on top is handed, in turn, to the next step.</summary>
    static class Dialogs
    {
        /// <summary>
        /// Matches by the form's exact type name, so the step acts only on that kind of window.
        /// </summary>
        public static (Func<Form, bool> on, Action<Form> act) On(string formType, Action<Form> act) => (f => f.GetType().Name == formType, act);

        /// <summary>
        /// Walks the whole control tree depth-first, because the buttons and boxes sit inside
        /// panels.
        /// </summary>
        static IEnumerable<Control> All(Control c) => c.Controls.Cast<Control>().SelectMany(k => new[] { k }.Concat(All(k)));

        /// <summary>
        /// Removes the &amp; of access keys and the padding, so that button captions can be
        /// compared with plain words.
        /// </summary>
        static string Clean(string t) => (t ?? "").Replace("&", "").Trim();

        /// <summary>Presses the button of a message box.</summary>
        public static (Func<Form, bool>, Action<Form>) Press(string button) =>
            (f => f.GetType().Name.Contains("MessageBox"), f => All(f).OfType<Button>().First(b => string.Equals(Clean(b.Text), button, StringComparison.OrdinalIgnoreCase)).PerformClick());

        /// <summary>Types a file name into an open or save dialog and accepts it.</summary>
        public static (Func<Form, bool>, Action<Form>) PickFile(string path) =>
            (f => f.GetType().Name.Contains("DialogForm"), f =>
            {
                // In the file dialog, the file name box is the plain editable ComboBox. The exact
                // type check skips combo box subclasses.
                All(f).OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown && c.GetType() == typeof(ComboBox)).Text = path;
                All(f).OfType<Button>().First(b => Clean(b.Text) == "Open" || Clean(b.Text) == "Save").PerformClick();
            });

        /// <summary>
        /// A Windows Forms timer fires only while a message loop runs. That is the case while the
        /// job shows a modal window, so the steps are carried out from inside it.
        /// </summary>
        public static void Run(Action job, params (Func<Form, bool> on, Action<Form> act)[] steps)
        {
            var todo = new Queue<(Func<Form, bool> on, Action<Form> act)>(steps);
            var seen = new List<string>();
            Exception failure = null;
            Form last = null;
            int ticks = 0;
            var timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                // The last visible form in Application.OpenForms is the window on top, the one the
                // job is waiting on.
                Form top = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && !f.IsDisposed);
                if (top == null) return;
                // A new window on top restarts the count and is recorded for the failure messages.
                if (top != last) { last = top; ticks = 0; seen.Add(top.GetType().Name); }
                ++ticks;
                // Waiting three ticks, about 150 ms, gives the window time to show. Only the step
                // at the head of the queue is tried, and only if it matches the window, so the
                // order of the steps must be the order in which the windows appear.
                if (ticks == 3 && failure == null && todo.Count > 0 && todo.Peek().on(top))
                {
                    var step = todo.Dequeue();
                    // BeginInvoke runs the step after this tick returns. A step that opens another
                    // modal window then does not stop the timer, and any exception is kept to be
                    // rethrown after the job.
                    top.BeginInvoke((Action)(() => { try { step.act(top); } catch (Exception ex) { failure = ex; } }));
                    ticks = 0;
                }
                else if (ticks >= 60 && (top.Modal || top.GetType().Name.Contains("MessageBox")))
                    top.DialogResult = DialogResult.Cancel;   // a window no step is waiting for, or a step that failed
            };
            timer.Start();
            try { job(); }
            finally { timer.Stop(); timer.Dispose(); }
            // Failures are reported only after the timer stops and the job returns, with the names
            // of the windows seen, to show where the sequence went off.
            if (failure != null) throw new Exception("a step failed; windows seen: " + string.Join(", ", seen), failure);
            Assert.True(todo.Count == 0, "steps left undone; windows seen: " + string.Join(", ", seen));
        }
    }
}
