/*
 * Runs AGE field-design commands in a hosted drawing and checks the entities they leave behind.
 * Each test sends one script to Run. The script draws the input geometry, names the command, sets
 * dialog controls with @name=value lines, presses a button with an @ line, and then answers the
 * prompts that follow. The constructor logs in before the host starts and loads the AGE assembly,
 * and Dispose shuts the host down before refusing the login. All<T> reads the current space back
 * after each run.
 */
using System;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Host;
using Xunit;
using Xunit.Abstractions;

namespace Tests
{
    /// <summary>AGE field-design commands driven through their dialogs, behind the login check (License.Login).</summary>
    public class AgeFieldDialogTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance of the class for each test, so each test starts its own
        /// host.
        /// </summary>
        readonly Host host;
        readonly ITestOutputHelper output;

        /// <summary>
        /// Login comes before Host.Start and Load, so the commands loaded afterwards pass their
        /// login check.
        /// </summary>
        public AgeFieldDialogTests(ITestOutputHelper output)
        {
            this.output = output;
            License.Login();
            host = Host.Start();
            host.Load(typeof(AGE.AUTOCAD).Assembly);
        }

        /// <summary>
        /// Undoes the constructor in reverse order: the host goes first, then the login.
        /// </summary>
        public void Dispose()
        {
            host.Dispose();
            License.Refuse();
        }

        /// <summary>
        /// Returns every entity of type T in the current space, opened read-only. ToArray runs
        /// inside the using block, so all objects are fetched while the transaction is still open.
        /// </summary>
        T[] All<T>() where T : Entity
        {
            using (var tr = host.Database.TransactionManager.StartTransaction())
            {
                var ms = (BlockTableRecord)tr.GetObject(host.Database.CurrentSpaceId, OpenMode.ForRead);
                return ms.Cast<ObjectId>().Select(i => tr.GetObject(i, OpenMode.ForRead)).OfType<T>().ToArray();
            }
        }

        /// <summary>
        /// Sends the lines as one script and copies the host's text output to the test log, so a
        /// failing test shows what the commands printed.
        /// </summary>
        string Run(params string[] lines) { string o = host.Run(lines); output.WriteLine(o); return o; }

        [Fact]
        public void Break_SplitsTheLineIntoEqualPiecesNoLongerThanTheDistance()
        {
            // A 250-long line with distance 100 is expected to come back as two pieces of 125
            // each. Lengths are rounded to whole units before they are compared.
            Run("_PLINE 0,0 250,0", "GOSEG", "@nrDistancia=100", "@btnOK", "ALL");
            Assert.Equal(new[] { 125.0, 125.0 }, All<Polyline>().Select(p => Math.Round(p.Length)).ToArray());
        }

        [Fact]
        public void Grid_DrawsCentrePointsInsideThePolygon()
        {
            // A 95 by 95 square with spacing 50 and the points option is expected to give four
            // centre points.
            Run("_PLINE 0,0 95,0 95,95 0,95 CLOSE", "GOGRD", "@nrDistancia=50", "@rbPontos=true", "@btnOK", "ALL");
            Assert.Equal(4, All<DBPoint>().Length);
        }

        [Fact]
        public void Spacing_KeepsTheVertexSpacingInRange()
        {
            // Min and max are both 10 on a 100-long line: ten segments of 10, so eleven vertices.
            Run("_PLINE 0,0 100,0", "GOHME", "@nrMin=10", "@nrMax=10", "@btnEspacamento", "ALL");
            Assert.Equal(11, All<Polyline>().Single().NumberOfVertices);
        }

        [Fact]
        public void Reduction_DropsTheVerticesOnAStraightLine()
        {
            // All four vertices lie on the x axis, so only the two end vertices remain after
            // reduction.
            Run("_PLINE 0,0 10,0 20,0 30,0", "GOHME", "@btnReducao", "ALL");
            Assert.Equal(2, All<Polyline>().Single().NumberOfVertices);
        }

        [Fact]
        public void Connect_JoinsGuidelinesAcrossAGap()
        {
            // Both lines are on the guidelines layer, with a 3-unit gap under the spacing of 5.
            // With chkApagar the originals are erased, leaving one polyline of 100 + 3 + 97 = 200,
            // checked to six decimals.
            Run("_LAYER " + AGE.SYNOREL.LAY_GUIDELINES, "_PLINE 0,0 100,0 LAYER=" + AGE.SYNOREL.LAY_GUIDELINES, "_PLINE 103,0 200,0 LAYER=" + AGE.SYNOREL.LAY_GUIDELINES,
                "K60CON", "@nrEsp=5", "@chkApagar=true", "@btnOK", "ALL");
            Assert.Equal(200, All<Polyline>().Single().Length, 6);
        }

        [Fact]
        public void Smoothing_AnalyseMarksTheSharpBend_ClearErasesTheMarks()
        {
            // The polyline turns 90 degrees at 50,0, and the analysis marks that spot with a
            // circle on TEMP. @btnSair closes the dialog that reopens after the analysis.
            Run("_PLINE 0,0 50,0 50,50", "GOSMO", "@nrEspMin=1", "@nrEspMax=100", "@nrAngInc=150", "@nrRaio=1", "@btnAnalisar", "ALL", "@btnSair");
            Assert.Contains(All<Circle>(), c => c.Layer == "TEMP" && c.Center.X == 50 && c.Center.Y == 0);
            // A second GOSMO run pressing Limpar must remove every entity on TEMP, including the
            // circles.
            Run("GOSMO", "@btnLimpar", "@btnSair");
            Assert.DoesNotContain(All<Entity>(), e => e.Layer == "TEMP");
        }

        [Fact]
        public void Smoothing_ADialogClosedWithoutItsButtonsEndsTheLoop()
        {
            // Reopened after an analysis (RETURN 2), closed by the host: the command ends.
            Assert.EndsWith("SMOOTHING: no @ line waiting, cancelled\n[dialog] SMOOTHING closed: Cancel",
                Run("_PLINE 0,0 50,0 50,50", "GOSMO", "@btnAnalisar", "ALL").Replace("\r", "").TrimEnd());
        }

        [Fact]
        public void Smoothing_SmoothsTheCurveAndErasesTheOriginal()
        {
            // A single bend smoothed with spacing between 2 and 10 must produce more than the
            // three original vertices. Single also shows the original line was erased.
            Run("_PLINE 0,0 50,0 100,50", "GOSMO", "@nrSpcSamples=1", "@nrEspMin=2", "@nrEspMax=10", "@nrAngInc=150", "@chkApagar=true", "@btnSuavizar", "ALL");
            Assert.True(All<Polyline>().Single().NumberOfVertices > 3);
        }

        /// <summary>
        /// These are expression-bodied, so each use reads the SYNOREL layer name as it is at that
        /// moment.
        /// </summary>
        static string F => AGE.SYNOREL.LAY_FIELDS;
        static string G => AGE.SYNOREL.LAY_GUIDELINES;

        [Fact]
        public void Roads_CutTheRoadAlongTheAxisOutOfTheField()
        {
            // A 100 by 100 field on the fields layer and a vertical axis at x = 50 that runs past
            // it; LAST picks the axis. Cutting a 10-wide road leaves 10000 - 1000 = 9000, split
            // into two halves of 4500.
            Run("_LAYER " + F, "_PLINE 0,0 100,0 100,100 0,100 CLOSE LAYER=" + F, "_PLINE 50,-10 50,110",
                "k60ROA", "@nrLargura=10", "@btnEstradas", "ALL", "LAST");
            Assert.Equal(new[] { 4500.0, 4500.0 }, All<Polyline>().Where(p => p.Layer == F).Select(p => Math.Round(p.Area)).ToArray());
        }

        [Fact]
        public void Roads_JoinFieldsAcrossAGapNarrowerThanTheWidth()
        {
            // Fields of 100 by 100 and 96 by 100 are 4 units apart, which is less than the width
            // of 10. Joined, they cover 10000 + 400 + 9600 = 20000, and the area is checked within
            // a range around that.
            Run("_LAYER " + F, "_PLINE 0,0 100,0 100,100 0,100 CLOSE LAYER=" + F, "_PLINE 104,0 200,0 200,100 104,100 CLOSE LAYER=" + F,
                "k60ROA", "@nrLargura=10", "@btnUnir", "ALL");
            Assert.InRange(All<Polyline>().Single(p => p.Layer == F).Area, 19900, 20400);
        }

        [Fact]
        public void Turns_ChainTheRowsWithinTheBoundary()
        {
            // A boundary square and two rows at x = 40 and 60. The prompts are answered with ALL
            // twice and then 40,0, a point below the row where the chain is expected to start.
            Run("_PLINE 0,0 100,0 100,100 0,100 CLOSE", "_PLINE 40,20 40,80", "_PLINE 60,20 60,80",
                "GOTUR", "@nrRaio=5", "@nrAfastamento=5", "@chkApagar=true", "@btnManobras", "ALL", "ALL", "40,0");
            // The chain is the only open polyline left, because chkApagar erases the rows.
            var chain = All<Polyline>().Single(p => !p.Closed);
            Assert.Equal(1, chain.ColorIndex);
            Assert.Equal((40.0, 60.0), (chain.GetPoint2dAt(0).X, chain.GetPoint2dAt(chain.NumberOfVertices - 1).X));
            // The original rows total 120, so a chain longer than 200 cannot be the rows alone.
            Assert.True(chain.Length > 200, "length " + chain.Length);
        }

        [Fact]
        public void Turns_CutTheRowsAtTheHeadlandOffset()
        {
            // The row runs from y = -20 to 120 across a boundary from 0 to 100. Cutting 10 inside
            // each edge leaves 10 to 90, a length of 80.
            Run("_PLINE 0,0 100,0 100,100 0,100 CLOSE", "_PLINE 50,-20 50,120",
                "GOTUR", "@nrAfastamento=10", "@btnCortar", "ALL", "ALL");
            Assert.Equal(80, All<Polyline>().Single(p => !p.Closed).Length, 6);
        }

        [Fact]
        public void Obstacles_RerouteTheGuidelineAroundTheObstacle()
        {
            // A guideline at y = 50 crosses a 20 by 20 obstacle centred on 100,50; ESC ends the
            // command after the selection.
            Run("_LAYER " + G, "_PLINE 0,50 200,50 LAYER=" + G, "_PLINE 90,40 110,40 110,60 90,60 CLOSE",
                "GOOBS", "@nrAfastamento=2", "@nrRaio=2", "@btnOK", "ALL", "ESC");
            var line = All<Polyline>().Single(p => p.Layer == G);
            // No vertex may fall inside the obstacle grown by one unit on each side. The detour
            // must also make the line longer than its straight 200.
            Assert.DoesNotContain(Enumerable.Range(0, line.NumberOfVertices).Select(line.GetPoint2dAt), v => v.X > 89 && v.X < 111 && v.Y > 39 && v.Y < 61);
            Assert.True(line.Length > 200, "length " + line.Length);
        }

        static string Cov => AGE.SYNOREL.LAY_COVERED;

        [Fact]
        public void Furrows_DrawGuidelinesAcrossTheFieldFromTheReference()
        {
            // The layer takes handle C, which a selection prompt would read as its Crossing keyword.
            Run("_LAYER " + G, "_PLINE 0,0 100,0 100,100 0,100 CLOSE", "_PLINE 0,-10 0,110");
            // Handles are collected first so the second run can pick the square and the reference
            // line by handle. h[0] and h[1] follow the order in which the space lists them.
            var h = All<Polyline>().Select(p => p.Handle.ToString()).ToArray();
            // 95,50 is a point inside the square; the empty answer and the two ESCs close the
            // remaining prompts.
            Run("k60FUR", "@nrEspCurvas=10", "@btnCriar", h[0], h[1], "95,50", "", "ESC", "ESC");
            // Spacing 10 from the reference at x = 0 across a 100-wide field gives lines starting
            // at 0, 10, ... 90. The values are rounded to six decimals and sorted before
            // comparison.
            Assert.Equal(Enumerable.Range(0, 10).Select(i => i * 10.0), All<Polyline>().Where(p => p.Layer == G).Select(p => Math.Round(p.GetPoint2dAt(0).X, 6)).OrderBy(x => x));
        }

        [Fact]
        public void Furrows_CropLinesBesideTheGuidelines()
        {
            // Two crop lines spaced 3 apart around the guideline at x = 50 sit at 50 - 1.5 and 50
            // + 1.5.
            Run("_LAYER " + Cov, "_LAYER " + G, "_PLINE 0,0 100,0 100,100 0,100 CLOSE LAYER=" + Cov, "_PLINE 50,0 50,100 LAYER=" + G,
                "k60FUR", "@rbC=true", "@nrLinhas=2", "@nrEspac=3", "@btnCriar", "ALL", "ESC");
            Assert.Equal(new[] { 48.5, 51.5 }, All<Polyline>().Where(p => p.Layer == AGE.SYNOREL.LAY_CROPLINES).Select(p => p.GetPoint2dAt(0).X).OrderBy(x => x));
        }

        [Fact]
        public void Furrows_CropLinesBesideTheGuidelinesWithNoCoveredArea()
        {
            // The covered layer exists but nothing is drawn on it. The crop lines are expected at
            // the same X values, rounded to six decimals.
            Run("_LAYER " + Cov, "_LAYER " + G, "_PLINE 50,0 50,100 LAYER=" + G,
                "k60FUR", "@rbC=true", "@nrLinhas=2", "@nrEspac=3", "@btnCriar", "ALL", "ESC");
            Assert.Equal(new[] { 48.5, 51.5 }, All<Polyline>().Where(p => p.Layer == AGE.SYNOREL.LAY_CROPLINES).Select(p => Math.Round(p.GetPoint2dAt(0).X, 6)).OrderBy(x => x));
        }

        [Fact]
        public void Refuel_AnAreaBeyondTheLongestDistanceStopsAtIt()
        {
            // An area of 1000 at width 1 along a 1000-long line. The output must contain no
            // exception marker, and the static result record's CMP field is then compared with a
            // fixed value.
            Assert.DoesNotContain("[exception]", Run("_PLINE 0,0 1000,0", "GOREF", "@nrLargura=1", "@nrArea=1000", "@btnCriar", "ALL", "0,0"));
            Assert.Equal(9999999.0, AGE.SYNOREL._refuelRet.CMP);
        }

        [Fact]
        public void Furrows_HeadlandsAlongTheFieldBorder()
        {
            // Two headland passes 10 apart along the field's left edge at x = 0. The first sits
            // half a spacing outside, at -5, and the next a full spacing further out, at -15. The
            // values are compared in the order the space lists them.
            Run("_LAYER " + F, "_PLINE 0,0 100,0 100,100 0,100 CLOSE LAYER=" + F,
                "k60FUR", "@nrPassadas=2", "@nrEspCurvas=10", "@btnCabeceiras", "ALL", "ESC");
            Assert.Equal(new[] { -5.0, -15.0 }, All<Polyline>().Where(p => p.Layer == G).Select(p => p.GetPoint2dAt(0).X));
        }
    }
}
