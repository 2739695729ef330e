/*
 * Runs the MELROVAN commands end to end. Each test starts a host with the command assembly loaded,
 * builds a drawing by passing command and LISP lines to Run, runs one command with its prompt
 * answers, and then checks the printed output, a LISP symbol or the entities read back from the
 * current space. Several tests take the handle that Run prints after drawing an entity, as the
 * last hexadecimal token, and rely on handles being handed out one after another. Tests that need
 * data files write them under the root that Drives.Use returns, then release it and delete the
 * folder in a finally block, restoring the thread culture wherever they change it.
 */
using System;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Host;
using Xunit;

namespace Tests
{
    /// <summary>MELROVAN commands run from a script in the AutoCAD stand-in, on a drawing made with the host input.</summary>
    public class MelrovanCommandTests
    {
        /// <summary>
        /// Starts a host and loads the assembly that holds MELROVAN.PARALELISMO, so the tests can
        /// call its commands by name through Run.
        /// </summary>
        static Host Start()
        {
            var host = Host.Start();
            host.Load(typeof(MELROVAN.PARALELISMO).Assembly);
            return host;
        }

        /// <summary>
        /// Opens a read transaction on the current space and keeps only the polylines. ToArray runs
        /// inside the using block, so every object is fetched before the transaction is disposed.
        /// The order is the space's iteration order, and the tests' Skip(n) calls rely on it to
        /// pass over the entities they drew themselves.
        /// </summary>
        static Polyline[] Polylines(Host host)
        {
            using (var tr = host.Database.TransactionManager.StartTransaction())
            {
                var ms = (BlockTableRecord)tr.GetObject(host.Database.CurrentSpaceId, OpenMode.ForRead);
                return ms.Cast<ObjectId>().Select(i => tr.GetObject(i, OpenMode.ForRead)).OfType<Polyline>().ToArray();
            }
        }

        /// <summary>
        /// Same walk as Polylines, but it keeps every Entity, so points, texts, lines, 3D polylines
        /// and meshes can be filtered by type in the asserts.
        /// </summary>
        static Entity[] Entities(Host host)
        {
            using (var tr = host.Database.TransactionManager.StartTransaction())
            {
                var ms = (BlockTableRecord)tr.GetObject(host.Database.CurrentSpaceId, OpenMode.ForRead);
                return ms.Cast<ObjectId>().Select(i => tr.GetObject(i, OpenMode.ForRead)).OfType<Entity>().ToArray();
            }
        }

        /// <summary>
        /// Rows at y = 0 and y = 3 with the answers 2 and 2 should give one 3-long mark at each of
        /// x = 2, 4, 6, 8 and 10, and leave no polyline on TEMP.
        /// </summary>
        [Fact]
        public void DisplacementCheck_MarksEachStationAndErasesItsTemporaryTick()
        {
            using (var host = Start())
            {
                // agkdesvp erased its tick opened for read, so it stopped with "Erro!" at the first station.
                var output = host.Run("_LAYER TEMP", "_PLINE 0,0 10,0", "_PLINE 0,3 10,3", "agkdesvp", "ALL", "2", "2");
                Assert.DoesNotContain("Erro!", output);
                // Marks are told apart from the two 10-long source rows by their length of 3,
                // which is the gap between the rows.
                var marks = Polylines(host).Where(p => Math.Abs(p.Length - 3) < 1e-9).ToArray();
                Assert.Equal(new[] { 2.0, 4, 6, 8, 10 }, marks.Select(p => p.GetPoint2dAt(0).X).OrderBy(x => x).ToArray());
                Assert.DoesNotContain(Polylines(host), p => p.Layer == "TEMP");
            }
            // With only one row drawn, the command must end without an exception in its output.
            using (var host = Start())
            {
                // A single polyline has no second one to read, and the command stopped on the index.
                Assert.DoesNotContain("[exception]", host.Run("_LAYER TEMP", "_PLINE 0,0 10,0", "agkdesvp", "ALL", "2", "2"));
            }
        }

        /// <summary>
        /// k61597 on a 20-long two-segment polyline, with the answers 3 and 6, should erase the
        /// polyline and leave seven points, one of them a third of the way along the first 10-long
        /// segment (x = 10/3). sua should leave one smoothed polyline that still ends at 20,30, and
        /// UUID should store a parseable GUID in AGKUUID.
        /// </summary>
        [Fact]
        public void PointsAlongAndSmoothing_ReplaceTheirSource()
        {
            using (var host = Start())
            {
                host.Run("_PLINE 0,0 10,0 10,10", "k61597", "ALL", "3", "6");
                Assert.Empty(Polylines(host));
                Assert.Equal(7, Entities(host).OfType<DBPoint>().Count());
                Assert.Contains(Entities(host).OfType<DBPoint>(), p => Math.Abs(p.Position.X - 10 / 3.0) < 1e-9 && p.Position.Y == 0);

                host.Run("_PLINE 0,20 5,20.01 10,20 15,20.2 20,30", "sua", "LAST");
                // No other polyline is left in the drawing, so Single shows that sua replaced its
                // source rather than adding a polyline beside it.
                var smooth = Polylines(host).Single();
                Assert.True(smooth.NumberOfVertices >= 2);
                Assert.Equal(new Autodesk.AutoCAD.Geometry.Point2d(20, 30), smooth.GetPoint2dAt(smooth.NumberOfVertices - 1));

                host.Run("UUID");
                Assert.True(Guid.TryParse(Convert.ToString(host.Document.GetLispSymbol("AGKUUID")), out _));
            }
        }

        /// <summary>
        /// Four rows are placed by handle: D at y = 0, 101 at y = 1, 10 at y = 100 and 1D at y =
        /// 101. Written back to back, both pairs' handles read 101D, so midlines at both 0.5 and
        /// 100.5 appear only if the pairs are told apart by more than that text.
        /// </summary>
        [Fact]
        public void MiddleLines_PairsWhoseHandlesRunTogetherAreBothDrawn()
        {
            using (var host = Start())
            {
                // k545t3 keyed each pair by the two handles without a separator, so pair (D, 101) hid pair (10, 1D).
                var rows = new System.Collections.Generic.Dictionary<int, int> { { 0xD, 0 }, { 0x101, 1 }, { 0x10, 100 }, { 0x1D, 101 } };
                // Run returns the new polyline's handle as the last token of its output. Parsed as
                // hexadecimal and increased by one, it is the handle the next polyline should get.
                int next = Convert.ToInt32(host.Run("_PLINE 0,5000 10,5000").Trim().Split().Last(), 16) + 1;
                for (; next <= 0x101; next++)
                {
                    // Rows not in the table go at y = 1000 + handle × 10, so they are 10 apart and
                    // well away from the four test rows.
                    int y = rows.TryGetValue(next, out int r) ? r : 1000 + next * 10;
                    // This assert checks that handles really come one after another, which the
                    // placement of the rows depends on.
                    Assert.Equal(next, Convert.ToInt32(host.Run($"_PLINE 0,{y} 10,{y}").Trim().Split().Last(), 16));
                }
                host.Run("k545t3", "ALL", "2");
                // Midlines are picked out as the polylines with three vertices and sorted by the Y
                // of their first vertex.
                var middles = Polylines(host).Where(p => p.NumberOfVertices == 3).Select(p => p.GetPoint2dAt(0).Y).OrderBy(y => y).ToArray();
                Assert.Equal(new[] { 0.5, 100.5 }, middles);
            }
        }

        /// <summary>
        /// TRIANG on four 3D points should make one mesh of four vertices and two faces. DNY on the
        /// same points should add a second such mesh and two 3D polylines, and the listing must
        /// carry the first three points in order with their heights 1, 2 and 3.
        /// </summary>
        [Fact]
        public void Triangulation_MeshesFourPointsIntoTwoFaces()
        {
            using (var host = Start())
            {
                host.Run("_POINT 0,0,1", "_POINT 10,0,2", "_POINT 0,10,3", "_POINT 10,10,4", "TRIANG", "ALL");
                Assert.Contains("vertices=4 faces=2", host.Run("_LIST"));
                host.Run("DNY", "ALL");
                var list = host.Run("_LIST");
                Assert.Equal(2, list.Split('\n').Count(l => l.Contains("vertices=4 faces=2")));
                Assert.Equal(2, Entities(host).OfType<Polyline3d>().Count());
                Assert.Contains("0,0,1 10,0,2 0,10,3", list);
            }
        }

        /// <summary>
        /// temp.txt holds a header line, two class rows with HA 10 and share 50, and a last line
        /// whose first field 20 and last field TOTAL feed the total row. The table placed at 5,5
        /// must have five rows and three columns.
        /// </summary>
        [Fact]
        public void AreaTable_IsBuiltFromTheAreasFileWithATotalRow()
        {
            // Each file test uses its own folder, named by a fresh GUID, so test runs do not share
            // data.
            string dir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            string root = Drives.Use(dir);
            try
            {
                System.IO.File.WriteAllText(System.IO.Path.Combine(root, "agrocad", "data", "temp.txt"), "AREAS;CLASSE;HA;%\nA;10;50\nB;10;50\n20;x;y;TOTAL\n");
                using (var host = Start())
                {
                    host.Run("k1n5748741", "5,5");
                    var list = host.Run("_LIST");
                    Assert.Contains("ACAD_TABLE layer=0 color=BYLAYER at 5,5,0 rows=5 columns=3", list);
                    Assert.Contains("| CLASSE | HA | % |", list);
                    Assert.Contains("| B | 10 | 50 |", list);
                    // The total row shows 20 from the last line and 100.0, which equals 50 + 50
                    // from the class rows. The x and y fields of the last line do not reach the
                    // table.
                    Assert.Contains("| TOTAL | 20 | 100.0 |", list);
                }
            }
            finally
            {
                Drives.Release();
                System.IO.Directory.Delete(dir, true);
            }
        }

        /// <summary>
        /// Rows D and 101 lie 1 apart, with 101 ending at x = 5, and rows 10 and 1D lie 3 apart.
        /// Written back to back, both pairs' handles give the same text, 101D.
        /// </summary>
        [Fact]
        public void Parallelism_MarksStationsOfEveryPairEvenWhenHandlesRunTogether()
        {
            string dir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            string root = Drives.Use(dir);
            try
            {
                System.IO.File.WriteAllText(System.IO.Path.Combine(root, "agrocad", "data", "agkpllism.txt"), "2;4;2;10;0.5\n");
                using (var host = Start())
                {
                    // anvetpar erased its tick opened for read ("Erro!"), and keyed pairs by the handles without a
                    // separator, so pair (10, 1D) hid pair (101, D). Only 101's fence (at its end, x = 5) reaches D.
                    var rows = new System.Collections.Generic.Dictionary<int, string> { { 0xD, "0,0 10,0" }, { 0x101, "0,1 5,1" }, { 0x10, "0,100 10,100" }, { 0x1D, "0,103 10,103" } };
                    int next = Convert.ToInt32(host.Run("_PLINE 0,5000 10,5000").Trim().Split().Last(), 16) + 1;
                    for (; next <= 0x101; next++)
                    {
                        // Filler rows are 30 apart, starting from y = 1000 + handle × 30, far from
                        // the four test rows.
                        string pts = rows.TryGetValue(next, out string r) ? r : $"0,{1000 + next * 30} 10,{1000 + next * 30}";
                        Assert.Equal(next, Convert.ToInt32(host.Run("_PLINE " + pts).Trim().Split().Last(), 16));
                    }
                    var output = host.Run("_LAYER AGROCAD PLL", "anvetpar", "ALL");
                    Assert.DoesNotContain("Erro!", output);
                    var marks = Polylines(host).Where(p => p.Layer == "AGROCAD PLL").ToArray();
                    // Only the stations at x = 2 and 4 lie where row 101 runs beside row D, so
                    // they get 1-long marks. The full-length pair gets five 3-long marks.
                    Assert.Equal(new[] { 2.0, 4 }, marks.Where(p => Math.Abs(p.Length - 1) < 1e-9).Select(p => p.GetPoint2dAt(0).X).OrderBy(x => x).ToArray());
                    Assert.Equal(5, marks.Count(p => Math.Abs(p.Length - 3) < 1e-9));
                }
            }
            finally
            {
                Drives.Release();
                System.IO.Directory.Delete(dir, true);
            }
        }

        /// <summary>
        /// A line and two polylines that end 0.5 apart are drawn. k70342 must find three objects,
        /// filter out the line and add one polyline for each of the two. lpo with the answers 10
        /// and 2 must join the two polylines on MANOBRAS into one polyline of 4 vertices and length
        /// 20 (10 + the 0.5 gap + 9.5), leaving the line alone.
        /// </summary>
        [Fact]
        public void JoinToManoeuvreLayer_SelectsOnlyPolylinesAndJoinsCloseEnds()
        {
            using (var host = Start())
            {
                // lpo and k70342 built their LWPOLYLINE filter but selected without it.
                host.Run("_LAYER MANOBRAS", "(setq NOM_LAY_MANOBRAS \"MANOBRAS\")", "_LINE 50,50 60,60", "_PLINE 0,0 10,0", "_PLINE 10.5,0 20,0");
                Assert.Contains("3 found, 1 filtered out", host.Run("k70342", "ALL"));
                Assert.Equal(4, Polylines(host).Length);
            }
            using (var host = Start())
            {
                host.Run("_LAYER MANOBRAS", "(setq NOM_LAY_MANOBRAS \"MANOBRAS\")", "_LINE 50,50 60,60", "_PLINE 0,0 10,0", "_PLINE 10.5,0 20,0");
                var output = host.Run("lpo", "ALL", "10", "2");
                Assert.Contains("3 found, 1 filtered out", output);
                var joined = Polylines(host).Single();
                Assert.Equal(("MANOBRAS", 4, 20.0), (joined.Layer, joined.NumberOfVertices, joined.Length));
                Assert.Single(Entities(host).OfType<Line>());
            }
            using (var host = Start())
            {
                // A cancelled distance was taken as 0, and every polyline was still moved to the layer alone.
                host.Run("_LAYER MANOBRAS", "(setq NOM_LAY_MANOBRAS \"MANOBRAS\")", "_PLINE 0,0 10,0", "_PLINE 10.5,0 20,0", "_PLINE 20.5,0 30,0", "lpo", "ALL", "10", "ESC");
                // Cancelling at the second prompt must leave every polyline on layer 0.
                Assert.All(Polylines(host), p => Assert.Equal("0", p.Layer));
                // The middle one, joined as the first one's partner, was joined to the last one as well.
                host.Run("lpo", "ALL", "10", "2");
                // Three polylines lie 0.5 apart. The first two join into one polyline 20 long,
                // while the third, from 20.5 to 30, stays 9.5 long, so a polyline that is already
                // joined takes no second partner.
                Assert.Equal(new[] { 9.5, 20 }, Polylines(host).Select(p => p.Length).OrderBy(l => l));
            }
        }

        /// <summary>
        /// Under pt-BR, the CSV field 1,5 must reach the shapefile's APLICADO column as 1.5, not
        /// 15. The row 1,5;;2 yields the two values 2 and 1.5 in that order, and the empty field
        /// yields none.
        /// </summary>
        [Fact]
        public void ApplicationGrid_ReadsDecimalCommasUnderBrazilianCulture()
        {
            string dir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            string root = Drives.Use(dir);
            // The thread culture is saved here and put back in finally, so pt-BR does not carry
            // over to later tests on this thread.
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            try
            {
                // k99911 turned "1,5" into "1.5" and parsed it with the current culture: 15 under pt-BR.
                System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("pt-BR");
                System.IO.File.WriteAllText(System.IO.Path.Combine(root, "agrocad", "data", "in.csv"), "h\n1,5;;2\n");
                using (var host = Start())
                {
                    host.Run("(setq UTMX 1000)", "(setq UTMY 500)", "(setq CELLX 10)", "(setq CELLY 10)",
                        @"(setq NOM_ARQ_CSV ""c:\\teltano\\agrocad\\data\\in.csv"")", @"(setq NOM_ARQ_SHP ""c:\\teltano\\agrocad\\data\\out.shp"")", "k99911");
                }
                // The shapefile is opened with DotSpatial from the data folder under the root,
                // after the host has been disposed.
                var fs = DotSpatial.Data.FeatureSet.Open(System.IO.Path.Combine(root, "agrocad", "data", "out.shp"));
                Assert.Equal(new[] { 2, 1.5 }, fs.DataTable.Rows.Cast<System.Data.DataRow>().Select(r => Convert.ToDouble(r["APLICADO"])).ToArray());
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
                Drives.Release();
                System.IO.Directory.Delete(dir, true);
            }
        }

        /// <summary>
        /// Two polylines share the segment from 10,0 to 10,10, running in opposite directions, and
        /// a third stands apart. cflu should draw the shared segment once with width 1, and the
        /// lone segment from 50,50 to 60,50 with width 0.
        /// </summary>
        [Fact]
        public void SharedSegments_AreDrawnOnceWhereTwoPolylinesRunTogether()
        {
            using (var host = Start())
            {
                // cflu stopped one entry short, so the last track's last segment was never drawn.
                host.Run("_PLINE 0,0 10,0 10,10", "_PLINE 10,10 10,0 20,0", "_PLINE 50,50 60,50", "cflu", "ALL");
                // Skip(3) passes over the three source polylines, which come first in the space.
                var drawn = Polylines(host).Skip(3).Select(p => (p.NumberOfVertices, p.ConstantWidth, p.GetPoint2dAt(0).X, p.GetPoint2dAt(0).Y, p.GetPoint2dAt(1).X, p.GetPoint2dAt(1).Y));
                Assert.Equal(new[] { (2, 1.0, 10.0, 0.0, 10.0, 10.0), (2, 0, 50, 50, 60, 50) }, drawn.ToArray());
            }
        }

        /// <summary>
        /// The rows at y = 0 and y = 10 are 10 apart, the row at y = 500 is far off, and a closed
        /// triangle lies to one side. With the answers 2 and 15, exactly one closed four-vertex
        /// polygon of area 100 × 10 = 1000 must appear, joining the two near rows.
        /// </summary>
        [Fact]
        public void Pairs_JoinNeighboursButNotTheTemporaryTick()
        {
            using (var host = Start())
            {
                // k94635 left each tick in the drawing until the end, so the next fence joined the second line to it.
                host.Run("_PLINE 0,0 100,0", "_PLINE 0,10 100,10", "_PLINE 0,500 100,500", "_PLINE 200,0 300,0 300,100 CLOSE", "k94635", "ALL", "2", "15");
                var joined = Polylines(host).Skip(4).Single();
                Assert.Equal((4, true, 1000.0), (joined.NumberOfVertices, joined.Closed, joined.Area));
            }
        }

        /// <summary>
        /// The field is 10 × 10 with a guide at x = 5. k076037, given the two handles, should draw
        /// 10-long rows at x = 2 and x = 8 on PLANTIO, even though the LISP symbol names the layer
        /// in lower case.
        /// </summary>
        [Fact]
        public void PlantingRows_GoOnThePlantingLayer()
        {
            using (var host = Start())
            {
                // CriaPolilinhaLayer set the layer, then SetDatabaseDefaults put the current layer back.
                host.Run("_LAYER PLANTIO", "(setq NOM_LAY_PLANTIO \"plantio\")");
                // Run's output ends with each new polyline's handle, and the test passes these
                // handles straight to the command as its answers.
                string field = host.Run("_PLINE 0,0 10,0 10,10 0,10 CLOSE").Trim().Split().Last(), guide = host.Run("_PLINE 5,-5 5,15").Trim().Split().Last();
                host.Run("k076037", field, guide);
                var list = host.Run("_LIST");
                Assert.Contains("POLYLINE layer=PLANTIO color=BYLAYER closed=0 vertices=2 length=10\n    2,0,0 2,10,0", list);
                Assert.Contains("POLYLINE layer=PLANTIO color=BYLAYER closed=0 vertices=2 length=10\n    8,0,0 8,10,0", list);
            }
        }

        /// <summary>
        /// vteste at 5,5 builds a table of five rows and nine columns: eight named headers plus a
        /// blank one, a row numbered 01 to 09, and a grand total of 4.00 ha.
        /// </summary>
        [Fact]
        public void FieldTableOfUnit1_CarriesEveryColumnItIsGiven()
        {
            using (var host = Start())
            {
                // Tabela_Dinamica_Weltetra handed vteste's nine columns to an eight-column table: eInvalidIndex.
                host.Run("vteste", "5,5");
                var list = host.Run("_LIST");
                Assert.Contains("ACAD_TABLE layer=0 color=BYLAYER at 5,5,0 rows=5 columns=9", list);
                Assert.Contains("| TALHÃO | ÁREA | VARIEDADE | PL. | CORTE | DIST. | SOLO | DIVERGÊNCIA |  |\n    | 01 | 02 | 03 | 04 | 05 | 06 | 07 | 08 | 09 |", list);
                // The expected total is formatted with the current culture, so the assert holds
                // under a decimal comma as well.
                Assert.Contains("| TOTAL GERAL: " + 4.0.ToString("0.00") + " ha |", list);
            }
        }

        /// <summary>
        /// The field is 100 × 100 with a guide down x = 50. AGK-OCV should draw bands whose first
        /// vertex lies 3, 6, …, 48 to the right of the guide: sixteen widths in steps of 3. The
        /// next width, 51, would pass the field edge, which is 50 away.
        /// </summary>
        [Fact]
        public void OffsetCover_DrawsEachBandWidthOnce()
        {
            using (var host = Start())
            {
                // The band counter started at 1, so the second pass built the first width (3) again.
                host.Run("_LAYER X");
                string field = host.Run("_PLINE 0,0 100,0 100,100 0,100 CLOSE").Trim().Split().Last(), guide = host.Run("_PLINE 50,-20 50,120").Trim().Split().Last();
                host.Run("AGK-OCV", field, guide);
                // Skip(2) passes over the field and the guide.
                var bands = Polylines(host).Skip(2).Select(p => p.GetPoint2dAt(0).X - 50).ToArray();
                Assert.Equal(Enumerable.Range(1, 16).Select(i => 3.0 * i), bands);
            }
        }

        /// <summary>
        /// Buffering a 10-long polyline by half of RSEG 4 gives a 10 × 4 rectangle plus two half
        /// circles of radius 2, an area of 40 + 4π ≈ 52.57. The lower bound of 52 leaves room for
        /// arcs drawn as chords.
        /// </summary>
        [Fact]
        public void Tracks_BufferEachPolylineByHalfTheRowWidth()
        {
            using (var host = Start())
            {
                host.Run("_LAYER TRACKS", "(setq RSEG 4)", "_PLINE 0,0 10,0", "k7r4c0", "ALL");
                // Single shows that only the closed track, on TRACKS, remains as a polyline.
                var track = Polylines(host).Single();
                Assert.Equal(("TRACKS", true), (track.Layer, track.Closed));
                Assert.InRange(track.Area, 52, 40 + Math.PI * 4);
                Assert.Contains("(1000,0#S#-501#TRACKS)", host.Run("_LIST"));
            }
            using (var host = Start())
            {
                // A closed polyline's closing side was left out, so the track had no inner corner at 1,1.
                host.Run("_LAYER TRACKS", "(setq RSEG 2)", "_PLINE 0,0 10,0 10,10 0,10 CLOSE", "k7r4c0", "ALL");
                var track = Polylines(host).Single();
                // With RSEG 2 the 10 × 10 square is buffered by 1, so an inner outline has a
                // corner at 1,1 only if the closing side, from 0,10 to 0,0, is buffered too.
                Assert.Contains(Enumerable.Range(0, track.NumberOfVertices).Select(track.GetPoint2dAt), p => Math.Abs(p.X - 1) < 1e-6 && Math.Abs(p.Y - 1) < 1e-6);
            }
        }

        /// <summary>
        /// TxtAreaMei should put one text reading 10.00 ha at the centre, 50,50, of the 100 × 100
        /// square. k9463 on the last polyline, with the answers 1 and 4, should give a 12-vertex
        /// open polyline whose fifth vertex sits 3.75 above the starting height.
        /// </summary>
        [Fact]
        public void AreaLabelAndRevertexing_WorkOnTheirSelection()
        {
            using (var host = Start())
            {
                host.Run("(setq SOMA 66660)", "_PLINE 0,0 100,0 100,100 0,100 CLOSE", "TxtAreaMei", "ALL");
                var label = Entities(host).OfType<DBText>().Single();
                Assert.Equal(("10.00 ha", 50.0, 50.0), (label.TextString, label.AlignmentPoint.X, label.AlignmentPoint.Y));

                host.Run("_PLINE 0,200 10,200 10,230", "k9463", "LAST", "1", "4");
                var xs = Polylines(host).Single(p => !p.Closed);
                Assert.Equal(12, xs.NumberOfVertices);
                Assert.Equal(3.75, xs.GetPoint2dAt(4).Y - 200, 9);
            }
        }

        /// <summary>
        /// Rows 1 apart from x = 0 to 10 should get a 1-long mark at x = 2, 4, 6, 8 and 10. The
        /// line below them is not a polyline, so it is no neighbour and is also absent from
        /// Polylines.
        /// </summary>
        [Fact]
        public void MinimumSpacing_MarksEveryStationCloserThanTheLimit()
        {
            string dir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            string root = Drives.Use(dir);
            try
            {
                System.IO.File.WriteAllText(System.IO.Path.Combine(root, "agrocad", "data", "agkpllism.txt"), "2;10;2\n");
                using (var host = Start())
                {
                    // A line across the fence is no neighbour: reading it as a polyline stopped the row with "Erro!".
                    var output = host.Run("_PLINE 0,0 10,0", "_PLINE 0,1 10,1", "_LINE 5,-3 15,-3", "agkespmin", "ALL");
                    Assert.DoesNotContain("Erro!", output);
                    // Skip(2) drops the two rows. The line is not a Polyline, so it is never
                    // counted.
                    var marks = Polylines(host).Skip(2).ToArray();
                    Assert.Equal(new[] { 2.0, 4, 6, 8, 10 }, marks.Select(p => p.GetPoint2dAt(0).X).OrderBy(x => x).ToArray());
                    Assert.All(marks, p => Assert.Equal(1, p.Length, 9));
                }
                using (var host = Start())
                {
                    // agkespmin keyed pairs by the handles without a separator, so pair (10, 1D) hid pair (101, D).
                    var rows = new System.Collections.Generic.Dictionary<int, string> { { 0xD, "0,0 10,0" }, { 0x101, "0,1 5,1" }, { 0x10, "0,100 10,100" }, { 0x1D, "0,103 10,103" } };
                    int next = Convert.ToInt32(host.Run("_PLINE 0,5000 10,5000").Trim().Split().Last(), 16) + 1;
                    for (; next <= 0x101; next++)
                        host.Run("_PLINE " + (rows.TryGetValue(next, out string r) ? r : $"0,{1000 + next * 30} 10,{1000 + next * 30}"));
                    host.Run("agkespmin", "ALL");
                    // As in the parallelism test, only x = 2 and 4 lie where row 101 runs beside
                    // row D.
                    Assert.Equal(new[] { 2.0, 4 }, Polylines(host).Where(p => Math.Abs(p.Length - 1) < 1e-9).Select(p => p.GetPoint2dAt(0).X).OrderBy(x => x).ToArray());
                }
            }
            finally
            {
                Drives.Release();
                System.IO.Directory.Delete(dir, true);
            }
        }

        /// <summary>
        /// k433 with a step of 2.5 on a 10-long line must give vertices at 0, 2.5, 5, 7.5 and 10,
        /// keeping the end point.
        /// </summary>
        [Fact]
        public void Densify_AddsAVertexEveryStepAndKeepsTheEnd()
        {
            using (var host = Start())
            {
                host.Run("_PLINE 0,0 10,0", "k433", "ALL", "2.5", "0", "");
                var dense = Polylines(host).Single(p => p.NumberOfVertices > 2);
                Assert.Equal(new[] { 0, 2.5, 5, 7.5, 10 }, Enumerable.Range(0, dense.NumberOfVertices).Select(i => dense.GetPoint2dAt(i).X).ToArray());
            }
        }

        /// <summary>
        /// k70342 must add a copy on MANOBRAS, the layer that NOM_LAY_MANOBRAS names, and leave the
        /// source on layer 0.
        /// </summary>
        [Fact]
        public void CopyToManoeuvreLayer_PutsTheCopyOnTheLayerLispNames()
        {
            using (var host = Start())
            {
                host.Run("_LAYER MANOBRAS", "(setq NOM_LAY_MANOBRAS \"MANOBRAS\")", "_PLINE 0,0 10,0 20,5", "k70342", "ALL");
                Assert.Equal(new[] { "0", "MANOBRAS" }, Polylines(host).Select(p => p.Layer).OrderBy(l => l).ToArray());
            }
        }

        /// <summary>
        /// The surface triangle lies in the plane z = 10 + 0.1x + 0.2y, so K3135 at 25,25 must
        /// store 10 + 2.5 + 5 = 17.5 in TEMP.
        /// </summary>
        [Fact]
        public void SurfaceElevation_IsInterpolatedInTheTriangleUnderThePoint()
        {
            using (var host = Start())
            {
                host.Run("_SURFACE EG 0,0,10 100,0,20 0,100,30", "K3135", "25,25");
                Assert.Equal(17.5, Convert.ToDouble(host.Document.GetLispSymbol("TEMP")), 6);
            }
        }

        // ---- jobs that rely on what AutoCAD does: layer events, pick points, quitting, what selections see, point equality ----

        [Fact]
        public void LayerWatch_ReportsANewLayer()
        {
            // After LAYMODS has run, creating layer NOVA must be reported as a new item.
            using (var host = Start())
                Assert.Contains("New item: \"NOVA\"", host.Run("LAYMODS", "_LAYER NOVA"));
        }

        [Fact]
        public void PickedCurve_PrintsWhereItWasPicked()
        {
            using (var host = Start())
            {
                // Trim leaves the bare handle, and handle + @5,0 picks the polyline at 5,0, which
                // TestMe2 must print back as (5,0,0).
                string h = host.Run("_PLINE 0,0 10,0").Trim();
                Assert.EndsWith("(5,0,0)", host.Run("TestMe2", h + "@5,0"));
            }
        }

        [Fact]
        public void QuitWatch_AlertsWhenTheSessionEnds()
        {
            // The host is disposed by hand here, outside a using block, so the alert raised when
            // the session ends can still be read from Output afterwards.
            var host = Start();
            host.Run("CriaEvento");
            host.Dispose();
            Assert.Contains("[alert] Captura de evento de sa", host.Output);
        }

        [Fact]
        public void Parallelism_CountsEachNeighbourOnceAndNotItsOwnMarks()
        {
            string dir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            string root = Drives.Use(dir);
            try
            {
                // The rows at y = 3, 0 and 9 are drawn with the y = 3 row first. The legend must
                // start with the file's first three values, 4, 5 and 10.
                System.IO.File.WriteAllText(System.IO.Path.Combine(root, "agrocad", "data", "agkpllism.txt"), "4;5;10;8;0.5\n");
                using (var host = Start())
                {
                    // Rows 3 and 6 apart, the middle one first: ten stations of each pair, 3 and 6 long.
                    // One collection of crossings served both neighbours of a station, so the first one counted twice.
                    var output = host.Run("_LAYER AGROCAD PLL", "_PLINE 0,3 100,3", "_PLINE 0,0 100,0", "_PLINE 0,9 100,9", "anvetpar", "ALL");
                    Assert.Contains("(LEGENDESV 4 5 10 0 10 10 90 )", output);
                }
                using (var host = Start())
                {
                    // A tilted row's ten stations reach the other row 3.3 to 6 away: 3 below 4, 3 between, 4 from 5.
                    // The other row's fence crosses a mark not yet committed, which AutoCAD's editor does not see.
                    var output = host.Run("_LAYER AGROCAD PLL", "_PLINE 0,3 100,6", "_PLINE 0,0 50,0 110,0", "anvetpar", "ALL");
                    Assert.Contains("(LEGENDESV 4 5 10 3 4 3 ", output);
                }
                using (var host = Start())
                {
                    // A neighbour only beside 30 units mid-row: extending it as well gave every station a crossing.
                    // A two-vertex row's fence stood at its end, not its midpoint, so only the short one found the pair.
                    host.Run("_LAYER AGROCAD PLL", "_PLINE 0,0 100,0", "_PLINE 45,3 75,3", "anvetpar", "ALL");
                    var marks = Polylines(host).Where(p => p.Layer == "AGROCAD PLL" && Math.Abs(p.Length - 3) < 1e-9);
                    // The short row spans x = 45 to 75, so only the stations at x = 50, 60 and 70
                    // lie beside it and get 3-long marks. X is rounded to six places before the
                    // comparison.
                    Assert.Equal(new[] { 50.0, 60, 70 }, marks.Select(p => Math.Round(p.GetPoint2dAt(0).X, 6)).OrderBy(x => x).ToArray());
                }
                // Under a decimal comma the legend's numbers reached LISP as "4,5".
                var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
                System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("pt-BR");
                // The same settings are written with decimal commas, and the legend must still
                // carry 4.5 with a point.
                System.IO.File.WriteAllText(System.IO.Path.Combine(root, "agrocad", "data", "agkpllism.txt"), "4,5;5;10;8;0,5\n");
                try
                {
                    using (var host = Start())
                        Assert.Contains("(LEGENDESV 4.5 5 10 0 10 10 90 )", host.Run("_LAYER AGROCAD PLL", "_PLINE 0,3 100,3", "_PLINE 0,0 100,0", "_PLINE 0,9 100,9", "anvetpar", "ALL"));
                }
                finally { System.Threading.Thread.CurrentThread.CurrentCulture = culture; }
            }
            finally
            {
                Drives.Release();
                System.IO.Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void MinimumSpacing_MarksOnlyBetweenRowsNotAlongABorder()
        {
            string dir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            string root = Drives.Use(dir);
            try
            {
                // The rows lie at y = 0, 3 and 11, with a border at x = 100 across their ends.
                // Only the pair 3 apart gets marks, ten of them at x = 10 to 100, each 3 long. No
                // mark lies along the border or between the rows 8 apart.
                System.IO.File.WriteAllText(System.IO.Path.Combine(root, "agrocad", "data", "agkpllism.txt"), "4;10;10\n");
                using (var host = Start())
                {
                    // Rows 3 and 8 apart, and a border along their ends, in line with the last stakes: AutoCAD
                    // finds no crossing of lines that run together, so the border gets no marks.
                    host.Run("_PLINE 0,0 100,0", "_PLINE 0,3 100,3", "_PLINE 0,11 100,11", "_PLINE 100,-2 100,14", "agkespmin", "ALL");
                    // Skip(4) drops the three rows and the border.
                    var marks = Polylines(host).Skip(4).ToArray();
                    Assert.Equal(Enumerable.Range(1, 10).Select(i => i * 10.0), marks.Select(p => p.GetPoint2dAt(0).X).OrderBy(x => x));
                    Assert.All(marks, p => Assert.Equal(3, p.Length, 9));
                }
            }
            finally
            {
                Drives.Release();
                System.IO.Directory.Delete(dir, true);
            }
        }

        /// <summary>
        /// The closed triangle 0,0 / 30,40 / 60,0 has sides of 50, 50 and 60. A step of 10
        /// therefore gives 5 + 5 + 6 = 16 vertices when neither a corner nor the start is repeated.
        /// </summary>
        [Fact]
        public void Densify_LeavesNoRepeatedVertexAtCorners()
        {
            using (var host = Start())
            {
                host.Run("_PLINE 0,0 30,40 60,0 CLOSE", "k433", "ALL", "10", "", "");
                var dense = Polylines(host).Single(p => p.NumberOfVertices > 3);
                // Steps ending a hair off a corner (or the start, closing) were kept beside it: 19 vertices.
                Assert.Equal(16, dense.NumberOfVertices);
            }
        }

        /// <summary>
        /// Guides at y = 20 and y = 80 span the 100 × 100 plot. k31399 on the plot, with the answer
        /// D E, must leave no closed polyline and draw a 100-long row at y = 50, midway between the
        /// guides.
        /// </summary>
        [Fact]
        public void GuideRows_BetweenTwoParallelGuidesOfEqualLength()
        {
            using (var host = Start())
            {
                // The closest pair fell on the guides' first vertices, and the direction was read at parameter -0.001: the command aborted.
                host.Run("(setq CAN_EIXOS 10)", "(setq NOM_LAY_PLANTIO \"0\")", "_POINT 0,0,0", "_PLINE 0,20 100,20", "_PLINE 0,80 100,80");
                host.Run("_PLINE 0,0 100,0 100,100 0,100 CLOSE", "k31399", "LAST", "D E");
                Assert.DoesNotContain(Polylines(host), p => p.Closed);
                Assert.Contains(Polylines(host), p => p.GetPoint2dAt(0).Y == 50 && p.Length == 100);
            }
        }

        /// <summary>
        /// The 10 × 10 plot is crossed by the line from -5,2 to 15,2 and only touched, at 10,5, by
        /// the line from 10,5 to 20,5. k791311n must leave two open polylines 10 long: the crossing
        /// line cut to its 10 units inside the plot, and the touching line whole.
        /// </summary>
        [Fact]
        public void CutLines_KeepALineThatOnlyTouchesAPlot()
        {
            using (var host = Start())
            {
                // A line meeting the plot at one point was erased and replaced by a one-point polyline.
                host.Run("_POINT 0,0,0", "_PLINE 10,5 20,5", "_PLINE -5,2 15,2", "_PLINE 0,0 10,0 10,10 0,10 CLOSE", "k791311n", "LAST", "D E");
                Assert.Equal(new[] { 10.0, 10 }, Polylines(host).Where(p => !p.Closed).Select(p => p.Length).ToArray());
            }
        }

        /// <summary>
        /// Two points share 0,0, at heights 0.2 and 9. The expected vertices are where height 2
        /// crosses the mesh edges: (2 − 0.2) / 2.7 × 10 = 6.6667 up x = 0; 0.75 of the way from
        /// 0,10 to 10,0, since (2.9 − 2) / 1.2 = 0.75; and (2 − 1.7) / 1.9 × 10 = 1.5789 up x = 10.
        /// So the first of the two heights at 0,0 is the one used.
        /// </summary>
        [Fact]
        public void Contours_KeepThePointsAfterADuplicate()
        {
            using (var host = Start())
            {
                // A repeated point was re-read on every pass, dropping every point after it from the mesh.
                host.Run("_POINT 0,0,0.2", "_POINT 10,0,1.7", "_POINT 0,0,9", "_POINT 0,10,2.9", "_POINT 10,10,3.6", "DNY2", "ALL");
                Assert.Equal(3, Polylines(host).Length);
                Assert.Contains("0,6.6667 7.5,2.5 10,1.5789", host.Run("_LIST"));
            }
        }
    }
}
