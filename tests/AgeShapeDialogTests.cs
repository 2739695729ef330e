/*
 * Runs AGE field-design commands end to end inside a started AutoCAD host and checks what they
 * leave in the drawing. Most tests draw input entities, start a command, set its dialog through
 * "@control=value" lines and "@button" presses, then answer the selection and point prompts.
 * Host.Run consumes the lines in that order, so dialog settings must come before the OK press and
 * picks must come after it. The constructor gives each test its own logged-in host and Dispose
 * tears it down. All<T> reads back the entities, which the assertions judge by length, colour
 * index, layer and elevation.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Host;
using NetTopologySuite.Geometries;
using Xunit;

namespace Tests
{
    /// <summary>AGE commands whose field-design dialog sets the job (TRIM, BUFFER, MIDLINES, PARALLELISM, PIVOT, ADHERE, AEC, SURFACE), run behind the login check.</summary>
    public class AgeShapeDialogTests : IDisposable
    {
        /// <summary>
        /// One host per test instance; xUnit builds a new instance for every test, so drawings
        /// never carry over between tests.
        /// </summary>
        readonly Host host;

        public AgeShapeDialogTests()
        {
            // Login comes before the host starts and the AGE assembly loads. Dispose reverses
            // this, stopping the host before refusing the licence.
            License.Login();
            host = Host.Start();
            host.Load(typeof(AGE.AUTOCAD).Assembly);
        }

        public void Dispose()
        {
            host.Dispose();
            License.Refuse();
        }

        T[] All<T>() where T : Entity
        {
            // Reads every object in the current space inside a transaction and keeps only those of
            // type T. ToArray materialises the result before the transaction is disposed.
            using (var tr = host.Database.TransactionManager.StartTransaction())
            {
                var ms = (BlockTableRecord)tr.GetObject(host.Database.CurrentSpaceId, OpenMode.ForRead);
                return ms.Cast<ObjectId>().Select(i => tr.GetObject(i, OpenMode.ForRead)).OfType<T>().ToArray();
            }
        }

        [Fact]
        public void Trim_Outside_KeepsThePartsOutsideTheBorder()
        {
            // LAST 2 offers the border and the line; the closed-only filter keeps the border.
            host.Run("_PLINE 0,0 10,0 10,10 0,10 CLOSE", "_PLINE -5,5 15,5", "GOTRM", "@rbExterno=true", "@btnOK", "LAST 2", "LAST");
            // The line from x=-5 to x=15 crosses the 10-wide square at x=0 and x=10. Keeping the
            // outside leaves two open pieces of length 5 each, and no open piece spans the inside.
            var pieces = All<Polyline>().Where(p => !p.Closed).ToArray();
            Assert.Equal(2, pieces.Length);
            Assert.All(pieces, p => Assert.Equal(5, p.Length, 6));
        }

        [Fact]
        public void Buffer_OutlinesAPointAtTheGivenDistance()
        {
            // Every vertex of the single outline must lie 5 from the origin; Assert.Equal with a
            // precision of 6 rounds both values to six decimals before comparing.
            host.Run("_POINT 0,0,0", "GOBUF", "@nrBuffer=5", "@btnOK", "ALL");
            var outline = All<Polyline>().Single();
            Assert.True(outline.Closed);
            Assert.All(Enumerable.Range(0, outline.NumberOfVertices), i => Assert.Equal(5, outline.GetPoint2dAt(i).GetDistanceTo(new Point2d(0, 0)), 6));
        }

        [Fact]
        public void Midlines_DrawsTheCyanLineHalfwayBetweenThePair()
        {
            // Colour index 4 is cyan. With the pair at y=0 and y=10, the middle line must lie on
            // y=5 at every vertex.
            host.Run("_PLINE 0,0 100,0", "_PLINE 0,10 100,10", "GOMID", "@nrDist=12", "@btnOK", "ALL");
            var mid = All<Polyline>().Single(p => p.ColorIndex == 4);
            Assert.All(Enumerable.Range(0, mid.NumberOfVertices), i => Assert.Equal(5, mid.GetPoint2dAt(i).Y, 6));
        }

        [Fact]
        public void Parallelism_MarksLinesCloserThanTheMinimumInWideRed()
        {
            // The lines are 1 apart, under the minimum of 2, so both are marked. That gives two
            // red (index 1) polylines, each with width 1 and the full length of 100.
            host.Run("_PLINE 0,0 100,0", "_PLINE 0,1 100,1", "GOPLL", "@nrMin=2", "@nrMax=10", "@btnOK", "ALL");
            var marks = All<Polyline>().Where(p => p.ColorIndex == 1).ToArray();
            Assert.Equal(2, marks.Length);
            Assert.All(marks, m => { Assert.Equal(1, m.ConstantWidth, 6); Assert.Equal(100, m.Length, 6); });
        }

        [Fact]
        public void Pivot_DrawsOneRingPerRadiusAroundTheCentre()
        {
            // "10, 20" asks for two rings. Each ring's first vertex lies at its radius from the
            // picked centre 50,50, and the radii are sorted so drawing order does not matter.
            host.Run("GORDD", "@txtRodados=10, 20", "@btnOK", "50,50");
            var radii = All<Polyline>().Select(p => Math.Round(p.GetPoint2dAt(0).GetDistanceTo(new Point2d(50, 50)), 6)).OrderBy(r => r);
            Assert.Equal(new[] { 10.0, 20 }, radii.ToArray());
        }

        [Fact]
        public void Pivot_CancelAsksNothingAndDrawsNothing()
        {
            // After Cancel, the following "50,50" is not taken as a centre and the drawing keeps
            // no polylines.
            host.Run("GORDD", "@txtRodados=10", "@btnCancel", "50,50");
            Assert.Empty(All<Polyline>());
        }

        [Fact]
        public void Adhere_SplitsTheExecutedLinesByDistanceAndTabulates()
        {
            // The planned line is picked first (LAST 3 starts with it), then an executed one.
            host.Run("_LAYER P", "_LAYER E", "_PLINE 0,0 100,0 LAYER=P", "_PLINE 0,1 60,1 LAYER=E", "_PLINE 60,20 100,20 LAYER=E",
                "GOADE", "@nrDMAX=2", "@btnOK", "LAST 3", "LAST 2", "ALL", "0,-20");
            // The executed line at y=1 lies within DMAX 2 of the planned line over x 0..60 and
            // counts as green (index 3), 60 long. The one at y=20 lies beyond that distance and
            // counts as red (index 1), 40 long. "0,-20" answers the last point prompt, and the
            // single table must have 5 rows.
            Assert.Equal(60, All<Polyline>().Where(p => p.ColorIndex == 3).Sum(p => p.Length), 6);
            Assert.Equal(40, All<Polyline>().Where(p => p.ColorIndex == 1).Sum(p => p.Length), 6);
            Assert.Equal(5, All<Table>().Single().NumRows);
        }

        [Fact]
        public void EnclosedAreas_OutlinesAndLabelsEachSideOfTheDividingLine()
        {
            // The 200×100 rectangle is 20000 m², or 2 ha. The vertical line at x=100 runs past
            // both long edges and cuts it into two 100×100 halves of 1 ha each.
            host.Run("_PLINE 0,0 200,0 200,100 0,100 CLOSE", "_PLINE 100,-10 100,50 100,110",
                "GOAEC", "@nrHTexto=3", "@chkCriarPol=true", "@btnOK", "LAST 2", "LAST");
            // The expected text uses the current culture's "0.00" format plus " ha", so the
            // decimal separator follows the culture. One label is expected per half.
            Assert.Equal(2, All<DBText>().Count(t => t.TextString == (1.0).ToString("0.00") + " ha"));
            // The three closed polylines are the original border plus one outline per half,
            // created because chkCriarPol is set.
            Assert.Equal(3, All<Polyline>().Count(p => p.Closed));
        }

        [Fact]
        public void Surface_ContoursThePickedPointsAtTheInterval()
        {
            // A 5×5 grid at 25 spacing with height x/10, which forms a plane from 0 to 10 rising
            // along X only.
            for (int x = 0; x <= 100; x += 25)
                for (int y = 0; y <= 100; y += 25) host.Run("_POINT " + x + "," + y + "," + x / 10.0);
            host.Run("GOCRV", "@nrDV=2", "@nrMaxSz=1000", "@btnPontos", "ALL");
            var contours = All<Polyline>().Where(p => p.Layer == AGE.SYNOREL.LAY_CONTOURS).ToArray();
            Assert.NotEmpty(contours);
            Assert.All(contours, c =>
            {
                // With interval 2, every contour elevation must be a multiple of 2; IEEERemainder
                // returns 0 for such values.
                Assert.Equal(0, Math.IEEERemainder(c.Elevation, 2), 6);
                // On the plane z = x/10, level e lies on x = 10e. For example, elevation 4 must
                // have every vertex at X 40.
                for (int i = 0; i < c.NumberOfVertices; i++) Assert.Equal(c.Elevation * 10, c.GetPoint2dAt(i).X, 6);
            });
        }

        [Fact]
        public void Surface_ContoursALevelThatRunsThroughThePoints()
        {
            // Whole-metre heights: each level meets a row of points, two corners of a triangle at once.
            for (int x = 0; x <= 100; x += 25)
                for (int y = 0; y <= 100; y += 25) host.Run("_POINT " + x + "," + y + "," + x / 25);
            // x / 25 is integer division but exact here, because x steps by 25. Heights are 0 to 4
            // along columns of points, and with interval 1 each level passes straight through a
            // column.
            host.Run("GOCRV", "@nrDV=1", "@nrMaxSz=1000", "@btnPontos", "ALL");
            var levels = All<Polyline>().Where(p => p.Layer == AGE.SYNOREL.LAY_CONTOURS).GroupBy(c => c.Elevation).OrderBy(g => g.Key).ToArray();
            // Grouping by elevation gathers every contour piece of a level, and exactly the five
            // levels 0 through 4 must appear.
            Assert.Equal(new[] { 0.0, 1, 2, 3, 4 }, levels.Select(g => g.Key));
            foreach (var level in levels)
            {
                var pts = level.SelectMany(c => Enumerable.Range(0, c.NumberOfVertices).Select(c.GetPoint2dAt)).ToArray();
                // Level k lies on x = 25k, and its pieces together must span the full grid from y
                // 0 to y 100.
                Assert.All(pts, p => Assert.Equal(level.Key * 25, p.X, 6));
                Assert.Equal((0.0, 100.0), (pts.Min(p => p.Y), pts.Max(p => p.Y)));
            }
        }

        [Fact]
        public void Surface_ContoursTheWebElevationOfThePickedBox()
        {
            // Terrain rising 10 m per 0.001° of longitude, read by the elevation stand-in at the configured address.
            string grid = Path.GetTempFileName();
            // A 2×2 grid in the ncols/nrows/xllcorner header layout. Its cells are 0.1° wide, its
            // lower-left corner is longitude -51.05, latitude -23.55, and each row holds 0 then
            // 1000.
            File.WriteAllText(grid, "ncols 2\nnrows 2\nxllcorner -51.05\nyllcorner -23.55\ncellsize 0.1\n0 1000\n0 1000\n");
            // Sets the drawing's coordinate system to code 31982, the same code the contours are
            // reprojected from below.
            AGE.COORDINATES.AE_EPSG_CODE = "31982";
            License.Grant("GEOAPI");
            // Starts the elevation server under mono, passing the grid file and the trimmed
            // settings-file contents as arguments. Both standard streams are redirected so the
            // test can wait for the server and stop it.
            var server = new ProcessStartInfo("mono", "\"" + typeof(Elevation.ElevationServer).Assembly.Location + "\" \"" + grid + "\" "
                + File.ReadAllText(@"c:\teltano\synorel\config\elevation.txt").Trim()) { UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true };
            using (var stand_in = Process.Start(server))
            {
                // Blocks until the server writes its first line, so the command does not run
                // before the server has reported.
                stand_in.StandardOutput.ReadLine();
                // The two points are opposite corners of a 1000 m square box, picked after
                // choosing the web source.
                host.Run("GOCRV", "@nrDV=10", "@nrMaxSz=1000", "@btnWeb", "500000,7400000", "501000,7401000");
                // Writes a line to the server's standard input, then waits for the process to exit
                // before the grid file is deleted.
                stand_in.StandardInput.WriteLine();
                stand_in.WaitForExit();
            }
            File.Delete(grid);
            var contours = All<Polyline>().Where(p => p.Layer == AGE.SYNOREL.LAY_CONTOURS).ToArray();
            // At least five contours are expected at interval 10; the actual count goes into the
            // failure message.
            Assert.True(contours.Length >= 5, contours.Length + " contours");
            foreach (var c in contours)
            {
                var pts = Enumerable.Range(0, c.NumberOfVertices).Select(i => new Coordinate(c.GetPoint2dAt(i).X, c.GetPoint2dAt(i).Y)).ToList();
                // Each vertex is converted to longitude/latitude (4326), where X is longitude. The
                // contour's elevation must equal 10000·(lon + 51.05) within 0.5.
                foreach (var ll in Teltano.GeoAPI.CS_Convertion.Reproject(pts, 31982, 4326))
                    Assert.Equal(c.Elevation, 10000 * (ll.X + 51.05), 0.5);
            }
        }
    }
}
