/*
 * Drives AGE's AutoCAD commands end to end. Each test starts a host and gives it a script: the
 * drawing commands, then the command under test, then the answers to its prompts. It then checks
 * the result through the text of _LIST, or by reading objects from the host database inside a
 * transaction. Every test keeps its host in a using block, so the drawing is discarded when the
 * test ends. Tests that change static state (the coordinate code, the license, the registered
 * limits, the drive root) put it back in finally blocks so that later tests see the original
 * values.
 */
using System;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Host;
using Xunit;

namespace Tests
{
    /// <summary>AGE commands run from a script in the AutoCAD stand-in, on a drawing made with the host input.</summary>
    public class AgeCommandTests
    {
        /// <summary>
        /// Loads the assembly that holds AGE.AUTOCAD into a new host, so that its commands can be
        /// called by name in Run. The caller owns the returned host and disposes it.
        /// </summary>
        static Host Start()
        {
            var host = Host.Start();
            host.Load(typeof(AGE.AUTOCAD).Assembly);
            return host;
        }

        /// <summary>The entity lines of _LIST (handle, type, layer ...), without their geometry lines.</summary>
        static string[] Entities(Host host) =>
            host.Run("_LIST").Split('\n').Select(l => l.TrimEnd('\r')).Where(l => l.Length > 0 && !l.StartsWith(" ") && l.Contains(" layer=")).ToArray();

        [Fact]
        public void Centroid_OfAFieldWhoseCentroidFallsInItsNotch_IsPutInsideTheField()
        {
            // The script draws a closed U, runs GOCEN, answers the selection with ALL and ends it
            // with an empty answer. The only DBPoint in the current space is then the point the
            // command placed.
            using (var host = Start())
            {
                // U-shaped field: its centroid (15, 13.57) lies in the notch between the arms.
                host.Run("_PLINE 0,0 30,0 30,30 20,30 20,10 10,10 10,30 0,30 CLOSE", "GOCEN", "ALL", "");
                // A read-only transaction is enough, because the test only inspects the objects
                // that GOCEN left behind.
                using (var tr = host.Database.TransactionManager.StartTransaction())
                {
                    var ms = (BlockTableRecord)tr.GetObject(host.Database.CurrentSpaceId, OpenMode.ForRead);
                    // Single fails if the command drew no point or more than one, so this also
                    // checks the number of points drawn.
                    var pt = ms.Cast<ObjectId>().Select(i => tr.GetObject(i, OpenMode.ForRead)).OfType<DBPoint>().Single().Position;
                    // The point keeps the centroid's y and takes x = 25, the middle of the right
                    // arm between x = 20 and 30. The centroid's y is 95/7 ≈ 13.571: the area is
                    // 900 − 200 = 700 and the moment is 15 × 900 − 20 × 200 = 9500.
                    Assert.Equal(25, pt.X, 6);
                    Assert.Equal(95.0 / 7, pt.Y, 4);
                }
            }
        }

        [Fact]
        public void SumAreas_CountsClosedFieldsOnlyInHectares()
        {
            using (var host = Start())
            {
                // The two closed rectangles measure 100 × 100 = 10000 and 100 × 200 = 20000, so
                // together they make 30000, which is 3.00 ha. The open two-vertex line is not
                // counted. The answer 500,500 is where the result table is placed.
                host.Run("_PLINE 100,0 200,0 200,100 100,100 CLOSE", "_PLINE 300,0 400,0 400,200 300,200 CLOSE", "_PLINE 0,500 50,500",
                    "GOSUM", "ALL", "500,500");
                // The expected text is formatted with the current culture, the same way the
                // command's output is, so the check holds whatever the decimal separator is.
                Assert.Contains("| " + 3.0.ToString("0.00") + " ha |", host.Run("_LIST"));
            }
        }

        [Fact]
        public void JoinLines_ReplacesTheOriginalsByOneLine()
        {
            using (var host = Start())
            {
                // The two open lines end at x = 10 and start at x = 12, and the answer 5 is the
                // join distance. A 2-wide gap is within that distance, so the lines are joined.
                host.Run("_PLINE 0,0 10,0", "_PLINE 12,0 20,0", "aeJOI", "ALL", "5");
                var ents = Entities(host);
                Assert.Single(ents);
                // The joined line has four vertices, 0,0 10,0 12,0 20,0. Its length is 10 + 2 + 8
                // = 20, so the gap is bridged and not dropped.
                Assert.Contains("vertices=4 length=20", ents[0]);
            }
        }

        [Fact]
        public void SamplePoints_KeepsEveryNthPointWithItsZ_AndErasesTheRest()
        {
            using (var host = Start())
            {
                // The answers that start with @ fill the command's dialog: first the step 2, then
                // the OK button. Keeping every second point out of the six leaves the ones at
                // positions 0, 2 and 4.
                host.Run("_POINT 0,0,1", "_POINT 1,0,2", "_POINT 2,0,3", "_POINT 3,0,4", "_POINT 4,0,5", "_POINT 5,0,6",
                    "aeSMP", "ALL", "@numValor=2", "@btnOK");
                var ents = Entities(host);
                Assert.Equal(3, ents.Length);
                // Entity lines come out in drawing order, and each ends with the point's x,y,z.
                // The kept points therefore show Z 1, 3 and 5.
                Assert.EndsWith(" 0,0,1", ents[0]);
                Assert.EndsWith(" 2,0,3", ents[1]);
                Assert.EndsWith(" 4,0,5", ents[2]);
            }
        }

        [Fact]
        public void ConnectPoints_ChainsThePointsByNearestNeighbourIntoOneLine()
        {
            using (var host = Start())
            {
                // Picked out of order: the chain from the first point goes to each nearest point not yet joined.
                string output = host.Run("_POINT 0,0,0", "_POINT 20,0,0", "_POINT 10,0,0", "_POINT 30,0,0", "aeLIG", "ALL");
                // The message box reports the number of points that were joined into the chain.
                Assert.Contains("[MessageBox] : 4", output);
                // Nearest-neighbour order from 0,0 goes 10, 20, 30, so the line's length is 3 ×
                // 10. The drawing order, 0, 20, 10, 30, would give 20 + 10 + 20 = 50.
                Assert.Contains(" vertices=4 length=30", Assert.Single(Entities(host)));
                Assert.Contains(" 0,0 10,0 20,0 30,0", host.Run("_LIST"));
            }
        }

        [Fact]
        public void MergeFields_ReplacesTheOriginalsByOneOutlineEnclosingBoth()
        {
            using (var host = Start())
            {
                // Grown by 3, the 2-wide gap closes; shrunk back, the outline holds both fields and the gap (2 × 2500 + 2 × 50),
                // less what the buffer's simplification (0.1 × 3) shaves off the edges.
                host.Run("_PLINE 0,0 50,0 50,50 0,50 CLOSE", "_PLINE 52,0 102,0 102,50 52,50 CLOSE", "ARAIO", "ALL");
                // Assert.Single checks that both squares were erased and that only the new outline
                // is left.
                var ent = Assert.Single(Entities(host));
                Assert.Contains(" layer=FIELDS ", ent);
                // This parse relies on area being the last field of the entity line. The upper
                // bound 5100 is the two fields plus the whole gap.
                Assert.InRange(double.Parse(ent.Substring(ent.IndexOf(" area=") + 6), System.Globalization.CultureInfo.InvariantCulture), 5075, 5100);
            }
        }

        [Fact]
        public void Overlaps_EraseAnOutlineCoveredByAnyEarlierOneOnItsLayer()
        {
            using (var host = Start())
            {
                // The copy of the first outline is compared with both earlier outlines; the last of them does not cover it.
                host.Run("_PLINE 0,0 10,0 10,10 0,10 CLOSE", "_PLINE 100,0 110,0 110,10 100,10 CLOSE", "_PLINE 0,0 10,0 10,10 0,10 CLOSE",
                    "_PLINE 200,0 210,0 210,10 200,10 CLOSE LAYER=OTHER", "VSO", "ALL");
                // The four outlines drawn get handles C, D, E and F in order, the same run of
                // handles that the sampling test below lists.
                var ents = Entities(host);
                Assert.Equal(3, ents.Length);
                // The first two outlines are kept, so E, the copy of C, is the one erased. The
                // outline on layer OTHER is only compared with outlines on its own layer, and it
                // stays.
                Assert.Equal(new[] { "C", "D" }, ents.Take(2).Select(e => e.Split(' ')[0]));
                Assert.Contains(" layer=OTHER ", ents[2]);
            }
        }

        [Fact]
        public void DivideFields_TakesOnlyFieldsOnTheFieldsLayer()
        {
            using (var host = Start())
            {
                // The first ALL selects the fields and the second selects the dividing lines. Of
                // the two squares, only the one on FIELDS is split by the line at x = 5.
                host.Run("_PLINE 0,0 10,0 10,10 0,10 CLOSE LAYER=FIELDS", "_PLINE 20,0 30,0 30,10 20,10 CLOSE", "_PLINE 5,-5 5,15",
                    "k60div", "ALL", "ALL");
                var ents = Entities(host);
                // Five objects remain: the three drawn, plus the two halves of the FIELDS square.
                // The square on layer 0 gives no halves.
                Assert.Equal(5, ents.Length);
                // Each half is 5 × 10 = 50 at most. The check takes an area that starts with 49.,
                // so a part just under 50 passes.
                Assert.Equal(2, ents.Skip(3).Count(e => e.Contains(" layer=FIELDS ") && e.Contains("area=49.")));
            }
        }

        [Fact]
        public void OffsetCover_DrawsTheBuffersOfTheLinesInsideTheFieldOnTheFieldPointsLayer()
        {
            using (var host = Start())
            {
                // _LAYER X takes handle C, so D and E pick the square field and the vertical line
                // by handle.
                host.Run("_LAYER X", "_PLINE 0,0 100,0 100,100 0,100 CLOSE", "_PLINE 50,-20 50,120", "AGK-OCV", "D", "E");
                var ents = Entities(host);
                // The first two entries are the field and the line as drawn. Everything after them
                // must be new bands.
                Assert.True(ents.Length > 2);
                Assert.All(ents.Skip(2), e => Assert.Contains(" layer=FIELD_POINTS ", e));
                // AGK_CVR_MBUFFER's band counter started at 1, so the first band was drawn twice.
                Assert.Single(host.Run("_LIST").Split('\n'), l => l.Contains("53,100 53,0 47,0 47,100 53,100"));
            }
        }

        [Fact]
        public void Segments_AreChainedAndCurvesResampledAndMeasured()
        {
            using (var host = Start())
            {
                // AGK-CON: the two touching segments make one chain, the lone one is drawn again.
                host.Run("_LAYER X", "_PLINE 0,0 10,0", "_PLINE 20,0 10,0", "_PLINE 50,50 60,50", "AGK-CON", "ALL");
                // The two segments meet at 10,0; the second one is drawn from 20 toward 10, so the
                // chain joins it reversed.
                string list = host.Run("_LIST");
                Assert.Contains("vertices=3 length=20\n    0,0 10,0 20,0", list.Replace("\r", ""));
                // The three segments, the chain of two, and the lone segment drawn again make five
                // objects.
                Assert.Equal(5, Entities(host).Length);
            }
            using (var host = Start())
            {
                // The 200-long polyline gives four sample points, at 0, 200/3, 400/3 and 200. The
                // one at 66.6667 is 200/3 rounded by the listing.
                host.Run("_LAYER X", "_PLINE 0,0 100,0 200,0", "AGK-SMP", "D");
                var ents = Entities(host);
                Assert.Equal(4, ents.Count(e => e.Contains(" POINT ")));
                Assert.Contains(ents, e => e.EndsWith(" 66.6667,0,0"));
                // One LWPOLYLINE is the original; the other is the one the command drew.
                Assert.Equal(2, ents.Count(e => e.Contains(" LWPOLYLINE ")));
            }
            using (var host = Start())
            {
                // pad: a fixed 76.243 along the curve; TPAD: the distance asked; TDAP: the distance along the curve to a point on it.
                host.Run("_LAYER X", "_PLINE 0,0 100,0", "pad", "D", "TPAD", "D", "30");
                var ents = Entities(host);
                // ents[0] is the picked line, so ents[1] is the point placed by pad and ents[2] is
                // the point placed by TPAD.
                Assert.EndsWith(" 76.243,0,0", ents[1]);
                Assert.EndsWith(" 30,0,0", ents[2]);
                // The picked point 40,0.01 lies 0.01 off the line. The command still reports 40.00
                // along the curve, so the distance is measured at the point's nearest spot on the
                // line.
                Assert.Contains("[MessageBox] : " + 40.0.ToString("0.00") + " -> OK", host.Run("TDAP", "D", "40,0.01"));
            }
            using (var host = Start())
            {
                // SUAVE turns the three-vertex bend into a 30-vertex curve, which is drawn after
                // the original.
                host.Run("_LAYER X", "_PLINE 0,0 10,0 20,10", "SUAVE", "D");
                var smooth = Entities(host)[1];
                Assert.Contains(" vertices=30 ", smooth);
                // The smoothed curve starts at the first vertex. Its second vertex dips below y =
                // 0, so the curve does not pass through the straight first segment.
                Assert.Contains("    0,0 0.8826,-0.1211 ", host.Run("_LIST"));
            }
        }

        [Fact]
        public void JoinFields_BridgesNeighboursIntoOneOutline()
        {
            using (var host = Start())
            {
                // Two 10 × 10 squares, 2 apart, are joined by jtal into one outline, drawn after
                // both squares.
                host.Run("_PLINE 0,0 10,0 10,10 0,10 CLOSE", "_PLINE 12,0 22,0 22,10 12,10 CLOSE", "jtal", "ALL");
                var joined = Entities(host)[2];
                Assert.Contains(" closed=1 ", joined);
                // The check matches an area that starts with 200.0. That is the two squares' 100 +
                // 100, plus less than 0.1 for the bridge.
                Assert.Contains(" area=200.0", joined);
            }
        }

        [Fact]
        public void IsolateLayers_FreezesTheOthers_AndUnisolateThawsThem()
        {
            using (var host = Start())
            {
                // The layers take handles C and D, so the two lines are E, on layer A, and F, on
                // layer B. Picking E isolates layer A, so only B is frozen.
                host.Run("_LAYER A", "_LAYER B", "_PLINE 0,0 1,0 LAYER=A", "_PLINE 0,0 1,0 LAYER=B", "aei", "E");
                Assert.Equal((false, true), (Frozen(host, "A"), Frozen(host, "B")));
                // aeu takes no selection and thaws the layer that aei froze.
                host.Run("aeu");
                Assert.Equal((false, false), (Frozen(host, "A"), Frozen(host, "B")));
            }
        }

        /// <summary>
        /// Reads whether the named layer is frozen, in a transaction of its own, so each check sees
        /// the layer table as it stands after the last command.
        /// </summary>
        static bool Frozen(Host host, string layer)
        {
            using (var tr = host.Database.TransactionManager.StartTransaction())
            {
                var lt = (LayerTable)tr.GetObject(host.Database.LayerTableId, OpenMode.ForRead);
                return ((LayerTableRecord)tr.GetObject(lt[layer], OpenMode.ForRead)).IsFrozen;
            }
        }

        [Fact]
        public void EnclosedAreas_SplitTheFieldByTheDividingLine()
        {
            using (var host = Start())
            {
                // The dividing line crosses the 100 × 100 field at x = 50 with a middle vertex
                // inside it. D picks the field and E picks the line.
                host.Run("_LAYER X", "_PLINE 0,0 100,0 100,100 0,100 CLOSE", "_PLINE 50,-20 50,50 50,120", "aeENC", "D", "E");
                var ents = Entities(host);
                Assert.Equal(4, ents.Length);
                // Each half runs 50 + 100 + 50 + 100 = 300 round, has 5 vertices because it is
                // closed back onto its first vertex, and has an area just under 50 × 100.
                Assert.All(ents.Skip(2), e => Assert.Contains(" closed=1 elev=0 vertices=5 length=300 area=4999.9", e));
            }
        }

        [Fact]
        public void EnclosedAreas_AStraightTwoVertexDividingLineSplitsTheField()
        {
            using (var host = Start())
            {
                host.Run("_LAYER X", "_PLINE 0,0 100,0 100,100 0,100 CLOSE", "_PLINE 50,-20 50,120", "aeENC", "D", "E");
                Assert.Equal(2, Entities(host).Count(e => e.Contains(" area=4999.9")));
            }
            using (var host = Start())
            {
                // The 200 × 100 field is cut at x = 100 into two 10000 m² parts, which is 1.00 ha
                // each. The @nrHTexto answer sets the dialog's text height. LAST 2 and LAST pick
                // the last-drawn objects.
                host.Run("_PLINE 0,0 200,0 200,100 0,100 CLOSE", "_PLINE 100,-10 100,110", "GOAEC", "@nrHTexto=3", "@btnOK", "LAST 2", "LAST");
                // Each text ends with the area in quotes, formatted with the current culture, the
                // same way the command formats it.
                Assert.Equal(2, Entities(host).Count(e => e.EndsWith(" \"" + 1.0.ToString("0.00") + " ha\"")));
            }
        }

        [Fact]
        public void PointGrid_AndSamplesByGrid()
        {
            using (var host = Start())
            {
                // The five points span 20 × 20, and the answer 10 is the cell size. That gives
                // four cells, each with a perimeter of 40 and an area of 100.
                host.Run("_POINT 0,0,0", "_POINT 20,0,0", "_POINT 20,20,0", "_POINT 0,20,0", "_POINT 10,10,0", "aePTG", "ALL", "10");
                Assert.Equal(4, Entities(host).Count(e => e.Contains(" vertices=5 length=40 area=100")));
            }
            using (var host = Start())
            {
                // Every picked point is replaced by the samples, which keep their heights.
                host.Run("_POINT 0,0,1", "_POINT 20,0,2", "_POINT 20,20,3", "_POINT 0,20,4", "_POINT 2,3,5", "_POINT 3,2,6", "aeSMG", "ALL", "10");
                var ents = Entities(host);
                Assert.NotEmpty(ents);
                // The six points drawn got handles C to F, then 10 and 11 in hex. None of them is
                // left.
                Assert.DoesNotContain(ents, e => new[] { "C", "D", "E", "F", "10", "11" }.Contains(e.Split(' ')[0]));
                // The sample at 2,3 keeps the height 5 of the picked point there, not the height
                // of a grid corner.
                Assert.Contains(ents, e => e.EndsWith(" POINT layer=0 color=BYLAYER 2,3,5"));
            }
        }

        [Fact]
        public void CoordinateLabel_ShowsProjectedAndGeographicCoordinates()
        {
            // GOPTO needs the GEOAPI license to convert coordinates. The finally block refuses it
            // again.
            License.Grant("GEOAPI");
            // The coordinate code is static and shared by every test, so it is saved here and
            // restored in finally.
            string epsg = AGE.COORDINATES.AE_EPSG_CODE;
            try
            {
                using (var host = Start())
                {
                    AGE.COORDINATES.AE_EPSG_CODE = "31982";
                    // The first point is the point to label and the second is where the label
                    // goes.
                    host.Run("GOPTO", "500000,7500000", "500100,7500100");
                    string list = host.Run("_LIST");
                    Assert.Contains("POINT layer=0 color=BYLAYER 500000,7500000,0", list);
                    // The label shows the projected easting and northing, formatted with the
                    // current culture.
                    Assert.Contains("| " + 500000.0.ToString("0.00") + " , " + 7500000.0.ToString("0.00") + " |", list);
                    // An easting of 500000 lies on the zone's central meridian, so the label's
                    // longitude comes out as exactly -51.
                    Assert.Contains(" , " + (-51.0).ToString("0.0000000") + " |", list);
                }
            }
            finally
            {
                AGE.COORDINATES.AE_EPSG_CODE = epsg;
                License.Refuse();
            }
        }

        [Fact]
        public void AreaTable_FromTheLispVariable()
        {
            using (var host = Start())
            {
                // The command writes whatever text the Lisp variable TEMP holds into the table it
                // places at 10,10.
                host.Run("(setq TEMP \"12.50 ha\")", "k435u3", "10,10");
                Assert.Contains("| 12.50 ha |", host.Run("_LIST"));
            }
        }

        [Fact]
        public void Thumbnail_WritesTheOutlineAndItsPicture()
        {
            // A fresh folder for each run, so the files CBMP writes never meet files left by an
            // earlier run.
            string dir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "cbmp-" + Guid.NewGuid().ToString("N"));
            // Drives.Use copies the repository's data tree under dir and redirects the code's
            // fixed drive paths there. The data folder is a path inside that copy.
            string data = System.IO.Path.Combine(Drives.Use(dir), "agrocad", "data");
            try
            {
                // Made here so that CBMP can write into it, even if the copied tree has no such
                // folder.
                System.IO.Directory.CreateDirectory(data);
                using (var host = Start())
                    host.Run("_PLINE 0,0 100,0 100,100 0,100 CLOSE", "CBMP", "ALL");
                // thumb.js holds the outline's vertices as JSON. The 100,100 corner of the square
                // must appear in it.
                Assert.Contains("{\"X\":100.0,\"Y\":100.0,", System.IO.File.ReadAllText(System.IO.Path.Combine(data, "thumb.js")));
                Assert.True(new System.IO.FileInfo(System.IO.Path.Combine(data, "THUMB.png")).Length > 0);
            }
            finally
            {
                // Release comes before Delete, so the paths are no longer redirected into a folder
                // that is being removed.
                Drives.Release();
                System.IO.Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void CheckInsideLimit_ColoursMatchesGreenAndOthersRed()
        {
            using (var host = Start())
            {
                // The inner square lies 0.5 inside the outer limit; the third square lies wholly
                // outside it. D is the limit, and E F are the outlines to check.
                host.Run("_LAYER X", "_PLINE 0,0 100,0 100,100 0,100 CLOSE", "_PLINE 0.5,0.5 99.5,0.5 99.5,99.5 0.5,99.5 CLOSE",
                    "_PLINE 200,200 210,200 210,210 200,210 CLOSE", "CCX", "D", "E F");
                var ents = Entities(host);
                // AutoCAD colour index 3 is green and 1 is red. The inner outline, E, is green and
                // the far one, F, is red.
                Assert.Contains(" color=3 ", ents[1]);
                Assert.Contains(" color=1 ", ents[2]);
            }
        }

        [Fact]
        public void TestCommands_PromptAndSampleTable()
        {
            using (var host = Start())
            {
                // AETST shows back, in a message box, the number typed into its dialog.
                Assert.Contains("[MessageBox] : 3 -> OK", host.Run("AETST", "@numValor=3", "@btnOK"));
                host.Run("ITAB", "0,0");
                var ents = Entities(host);
                // The sample table at 0,0 is drawn as nine polylines, with its title at 100,-12.5
                // and a text height of 5.
                Assert.Equal(9, ents.Count(e => e.Contains(" LWPOLYLINE ")));
                Assert.Contains(ents, e => e.EndsWith(" 100,-12.5,0 h=5 \"EXEMPLO DE TABELA\""));
            }
        }

        [Fact]
        public void HeadlandTransition_ConnectsTheLoopsCrossedByTheFence()
        {
            using (var host = Start())
            {
                // Both loops are open polylines that end on their first vertex. The fence from
                // 50,-5 to 50,15 crosses both bottom edges.
                host.Run("_PLINE 0,0 100,0 100,100 0,100 0,0 LAYER=GUIDELINES", "_PLINE 10,10 90,10 90,90 10,90 10,10 LAYER=GUIDELINES",
                    "GOTRA", "50,-5", "50,15");
                var line = Assert.Single(Entities(host));
                Assert.Contains(" layer=GUIDELINES ", line);
                // The outer loop is cut at 49.75 and 50.25, 0.5 apart, around the fence. It runs
                // round to the inner loop's cut at 50.25,10, follows the inner loop, and ends at
                // 49.75,10.
                Assert.Contains("    49.75,0 0,0 0,100 100,100 100,0 50.25,0 50.25,10 90,10 90,90 10,90 10,10 49.75,10", host.Run("_LIST"));
            }
        }

        [Fact]
        public void LoginCommands_ReportTheRefusal()
        {
            try
            {
                using (var host = Start())
                {
                    // Without a license, LIC reports False.
                    Assert.Contains("[MessageBox] : False -> OK", host.Run("LIC"));
                    // kll63n53 leaves the refusal text in the Lisp symbol, where scripts can read
                    // it.
                    host.Run("kll63n53");
                    Assert.Equal("License refused", host.Document.GetLispSymbol("_AGKLICINFO#")?.ToString());
                    host.Run("GOLOG");
                    Assert.False(Teltano.LicenseSystem.IsLogged());

                    // Each following command is run straight after a fresh License.Login. This
                    // shows that it leaves the license system logged out.
                    License.Login();
                    host.Run("kl060u7");
                    Assert.False(Teltano.LicenseSystem.IsLogged());
                    // kl060u7 also removes the refusal text from the Lisp symbol.
                    Assert.Null(host.Document.GetLispSymbol("_AGKLICINFO#"));
                    License.Login();
                    host.Run("GOOUT");
                    Assert.False(Teltano.LicenseSystem.IsLogged());
                    License.Login();
                    host.Run("GOLOG");
                    Assert.False(Teltano.LicenseSystem.IsLogged());
                }
            }
            finally
            {
                // The license state is shared between tests, so it is refused again whatever the
                // result.
                License.Refuse();
            }
        }

        [Fact]
        public void OffsetFurrows_FillTheClickedFieldInsideARegisteredArea()
        {
            // The registered limits are static, so they are saved here and put back in finally.
            var registered = AGE.SYNOREL.AGE_ALLOWED_LIMITS_SELECTED;
            try
            {
                // The registered area the server would have matched (GOUNL).
                AGE.SYNOREL.AGE_ALLOWED_LIMITS_SELECTED = new System.Collections.Generic.List<System.Collections.Generic.List<Teltano.FieldData.Point>> {
                    new System.Collections.Generic.List<Teltano.FieldData.Point>() };
                using (var host = Start())
                {
                    // The 120 × 120 field runs from -10 to 110, and the guide line at y = 20
                    // crosses it. E picks the guide; the clicks and the empty answers follow the
                    // command's prompts.
                    host.Run("_LAYER X", "_PLINE -10,-10 110,-10 110,110 -10,110 CLOSE", "_PLINE -20,20 120,20", "AGK-OFF", "E", "50,50", "", "50,30", "");
                    // Furrows every 3 from the curve to the offset, cut by the field; the preview is gone.
                    var ents = Entities(host);
                    // Ten furrows, each a two-vertex line cut to the field's width of 120, besides
                    // the field and the guide.
                    Assert.Equal(10, ents.Skip(2).Count(e => e.Contains(" vertices=2 length=120")));
                    // Entity lines start with the handle, so this checks that the object with
                    // handle F no longer exists.
                    Assert.DoesNotContain(ents, e => e.StartsWith("F "));
                    Assert.Contains("    -10,50 110,50", host.Run("_LIST"));
                }
            }
            finally
            {
                AGE.SYNOREL.AGE_ALLOWED_LIMITS_SELECTED = registered;
            }
        }
    }
}
