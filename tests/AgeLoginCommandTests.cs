/*
 * Runs AGE commands that begin with the login check from a script and inspects the drawing they
 * leave. Each test logs in, starts a host with the AGE assembly loaded, and answers the command's
 * prompts in the same script. It then reads the entities back through All<T>, and Dispose closes
 * the host and refuses the login. Some tests also set LISP variables, write SYNOREL's static layer
 * names, or grant the GEOAPI feature before running.
 */
using System;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Host;
using Xunit;

namespace Tests
{
    /// <summary>AGE commands that begin with CheckLogin, run behind the check (License.Login) from a script.</summary>
    public class AgeLoginCommandTests : IDisposable
    {
        readonly Host host;

        /// <summary>
        /// Login comes before Host.Start, so the commands loaded afterwards pass their CheckLogin.
        /// </summary>
        public AgeLoginCommandTests()
        {
            License.Login();
            host = Host.Start();
            host.Load(typeof(AGE.AUTOCAD).Assembly);
        }

        public void Dispose()
        {
            host.Dispose();
            License.Refuse();
        }

        /// <summary>
        /// Reads every entity of type T from the current space. The array is built before the
        /// transaction ends, so no object is read after it closes.
        /// </summary>
        T[] All<T>() where T : Entity
        {
            using (var tr = host.Database.TransactionManager.StartTransaction())
            {
                var ms = (BlockTableRecord)tr.GetObject(host.Database.CurrentSpaceId, OpenMode.ForRead);
                return ms.Cast<ObjectId>().Select(i => tr.GetObject(i, OpenMode.ForRead)).OfType<T>().ToArray();
            }
        }

        [Fact]
        public void Isolate_ErasesTheOtherPolylinesOfThePickedLayerOnly()
        {
            // Three lines on two layers. LAST picks the line at y = 9 on layer A, so the other A
            // line at y = 0 is erased while the B line at y = 5 stays.
            host.Run("_LAYER A", "_LAYER B", "_PLINE 0,0 10,0 LAYER=A", "_PLINE 0,5 10,5 LAYER=B", "_PLINE 0,9 10,9 LAYER=A",
                "GOISO", "LAST");
            Assert.Equal(new[] { 5.0, 9.0 }, All<Polyline>().Select(p => p.GetPoint2dAt(0).Y).OrderBy(y => y).ToArray());
        }

        [Fact]
        public void Boundary_OutlinesThePointsAndVerticesOnTheFieldLayer()
        {
            // The outline of the points and polyline vertices is the square 0..10 by 0..10, with
            // area 100. The point 5,5 and the vertex 2,8 lie inside that square and add nothing to
            // the outline.
            host.Run("_POINT 0,0,0", "_POINT 10,0,0", "_POINT 10,10,0", "_POINT 5,5,0", "_PLINE 0,10 2,8", "K60BND", "ALL");
            var outline = All<Polyline>().Single(p => p.Closed);
            Assert.Equal(AGE.SYNOREL.LAY_FIELDS, outline.Layer);
            Assert.Equal(100, outline.Area, 6);
        }

        [Fact]
        public void Sampling_KeepsEveryNthPoint()
        {
            // Six points at x = 0 to 5 sampled with step 3 leave two points.
            host.Run("_POINT 0,0,0", "_POINT 1,0,0", "_POINT 2,0,0", "_POINT 3,0,0", "_POINT 4,0,0", "_POINT 5,0,0", "GOAMO", "ALL", "3");
            Assert.Equal(2, All<DBPoint>().Length);
        }

        [Fact]
        public void ShortLines_BecomeThePickfirstSet_AndCancelLeavesNone()
        {
            // One 5-long line and one 30-long line; only the first is shorter than the limit of
            // 10.
            host.Run("_PLINE 0,0 5,0", "_PLINE 0,10 30,10");
            string shortOne = All<Polyline>().Single(p => p.Length < 10).Handle.ToString();
            // A newline is appended so the handle must be followed by a line break, even when it
            // ends the output. Otherwise a longer handle starting with the same characters would
            // also match.
            Assert.Contains("[pickfirst] " + shortOne + "\n", host.Run("GOSMA", "ALL", "10") + "\n");
            // Answering ESC at the length prompt cancels the command, and no pickfirst line is
            // printed.
            Assert.DoesNotContain("[pickfirst]", host.Run("GOSMA", "ALL", "ESC"));
        }

        [Fact]
        public void Extend_ReplacesTheOpenLineWithOneReachingThePoint()
        {
            // The 10-long line on layer L, answered with 5 and the point 20,0. Single shows that
            // only one polyline remains, and the checks require it to keep layer L.
            host.Run("_LAYER L", "_PLINE 0,0 10,0 LAYER=L", "GOEXT", "ALL", "5", "20,0");
            var line = All<Polyline>().Single();
            Assert.Equal("L", line.Layer);
            Assert.True(line.Length > 10, "length " + line.Length);
        }

        [Fact]
        public void Split_CutsThePolylineAtEachPickedPoint()
        {
            // Picks at 10,0 and 20,0 on a 30-long line. The expected lengths are three 10-long
            // pieces and a 30-long polyline, rounded to six decimals and sorted.
            host.Run("_PLINE 0,0 30,0", "GOSPL", "ALL", "10,0", "20,0", "ESC");
            Assert.Equal(new[] { 10.0, 10.0, 10.0, 30.0 }, All<Polyline>().Select(p => Math.Round(p.Length, 6)).OrderBy(l => l).ToArray());
        }

        [Fact]
        public void BreakByDistance_LeavesALineThatGivesOnePieceAlone()
        {
            // With distance 20, a 30-long line stays as one polyline of length 30.
            host.Run("_PLINE 0,0 30,0", "GOSEG", "@nrDistancia=20", "@btnOK", "ALL");
            Assert.Equal(30, All<Polyline>().Single().Length, 6);
        }

        [Fact]
        public void LengthLabels_WriteEachSelectedLineLength()
        {
            // Label height 2; 12,5 answers the placement prompt and ESC ends the command.
            host.Run("_PLINE 0,0 25,0", "GOLLB", "@numValor=2", "@btnOK", "ALL", "12,5", "ESC");
            var label = All<DBText>().Single();
            // The expected text is built with the current culture's decimal separator.
            Assert.Equal(25.0.ToString("0.00"), label.TextString);
            Assert.Equal(2, label.Height, 6);
        }
            [Fact]
        public void CheckTrajectories_KeepsCoveredAreasWithAnyTrajectoryAndErasesEmptyOnes()
        {
            // Three covered squares at x = 0, 200 and 400. The first holds a guideline, the second
            // an optimised guideline and the third nothing, so only the third is erased.
            host.Run("_LAYER COVERED", "_LAYER GUIDELINES", "_LAYER OPTIMIZED_GUIDELINES",
                "_PLINE 0,0 100,0 100,100 0,100 CLOSE LAYER=COVERED", "_PLINE 10,50 90,50 LAYER=GUIDELINES",
                "_PLINE 200,0 300,0 300,100 200,100 CLOSE LAYER=COVERED", "_PLINE 210,50 290,50 LAYER=OPTIMIZED_GUIDELINES",
                "_PLINE 400,0 500,0 500,100 400,100 CLOSE LAYER=COVERED", "GOCHK");
            Assert.Equal(new[] { 0.0, 200.0 }, All<Polyline>().Where(p => p.Layer == "COVERED").Select(p => p.GetPoint2dAt(0).X).OrderBy(x => x).ToArray());
        }

        [Fact]
        public void DeleteCovered_ErasesThePickedAreaAndTheLinesInsideOnLispNamedLayers()
        {
            // The layer names and colours are read from the LISP variables set below and can end
            // up in SYNOREL's static fields. They are saved here and put back in finally so later
            // tests see the original values.
            string[] saved = { AGE.SYNOREL.LAY_GUIDELINES, AGE.SYNOREL.LAY_OPTIMIZED_GUIDELINES, AGE.SYNOREL.LAY_CROPLINES };
            var colours = new[] { AGE.SYNOREL.RGB_GUIDELINES, AGE.SYNOREL.RGB_OPTIMIZED_GUIDELINES, AGE.SYNOREL.RGB_CROPLINES };
            try
            {
                // 50,50 picks inside the covered square and the empty answer ends picking. The
                // square and the Plantio line inside it are erased, while the Plantio line from
                // 200 to 300 lies outside and stays.
                host.Run("(setq AGK_PRODUCT_DESCRIPTION \"AGKPRO\")", "(setq NOM_LAY_PLANTIO \"Plantio\")", "(setq COR_LAY_PLANTIO \"0,255,0\")",
                    "(setq NOM_LAY_MANOBRAS \"Manobras\")", "(setq COR_LAY_MANOBRAS \"0,0,255\")",
                    "(setq NOM_LAY_COLHEITA \"Colheita\")", "(setq COR_LAY_COLHEITA \"255,0,0\")",
                    "_LAYER COVERED", "_LAYER Plantio", "_PLINE 0,0 100,0 100,100 0,100 CLOSE LAYER=COVERED",
                    "_PLINE 10,50 90,50 LAYER=Plantio", "_PLINE 200,50 300,50 LAYER=Plantio", "k60DEL", "50,50", "");
                Assert.Equal(new[] { 200.0 }, All<Polyline>().Select(p => p.GetPoint2dAt(0).X).ToArray());
            }
            finally
            {
                AGE.SYNOREL.LAY_GUIDELINES = saved[0]; AGE.SYNOREL.LAY_OPTIMIZED_GUIDELINES = saved[1]; AGE.SYNOREL.LAY_CROPLINES = saved[2];
                AGE.SYNOREL.RGB_GUIDELINES = colours[0]; AGE.SYNOREL.RGB_OPTIMIZED_GUIDELINES = colours[1]; AGE.SYNOREL.RGB_CROPLINES = colours[2];
            }
        }

        [Fact]
        public void ClassifyByLayer_MovesClosedOutlinesToTheTypedCategory_AndAnUnknownWordMovesNothing()
        {
            // The category is typed in lower case, yet the closed square ends up on FIELDS; the
            // open line stays on layer 0.
            host.Run("_PLINE 0,0 10,0 10,10 CLOSE", "_PLINE 0,20 10,20", "_POINT 5,5,0", "GOLAY", "fields", "ALL");
            Assert.Equal(new[] { "0", "FIELDS" }, All<Polyline>().Select(p => p.Layer).OrderBy(l => l).ToArray());
            // An unknown category ends the command before any selection prompt appears and leaves
            // the point on layer 0.
            string output = host.Run("GOLAY", "PASTURE");
            Assert.DoesNotContain("Selecione", output);
            Assert.Equal("0", All<DBPoint>().Single().Layer);
        }

        [Fact]
        public void Refuel_MarksRefuelPointsAlongTheChainedFields()
        {
            // Crossings off, with a refuel point every 250 along a 1000-long line starting at 0,0.
            host.Run("_PLINE 0,0 1000,0", "GOREF", "@chkCruzamentos=false", "@nrDistancia=250", "@btnCriar", "ALL", "0,0");
            // Marks are found as closed two-vertex polylines, which is the shape each dot is drawn
            // with.
            var marks = All<Polyline>().Where(p => p.Closed && p.NumberOfVertices == 2).ToArray();
            // Each mark is a solid dot 5 across: two half circles of radius 1.25 around the point, width 2.5.
            Assert.Equal(new[] { 250.0, 500, 750, 1000 }, marks.Select(m => Math.Round(m.GetPoint2dAt(0).X - 1.25, 6)).OrderBy(x => x).ToArray());
            Assert.All(marks, m => Assert.Equal(2.5, m.ConstantWidth, 6));
        }

        [Fact]
        public void IsolateLayers_LeavesTheSelectedMixedCaseLayerThawed()
        {
            // LAST picks the line on Fields, the layer whose name is in mixed case.
            host.Run("_LAYER Other", "_LAYER Fields", "_PLINE 0,0 10,0 LAYER=Other", "_PLINE 0,5 10,5 LAYER=Fields", "aei", "LAST");
            using (var tr = host.Database.TransactionManager.StartTransaction())
            {
                // Layers are looked up by the exact names they were created with.
                var lt = (LayerTable)tr.GetObject(host.Database.LayerTableId, OpenMode.ForRead);
                Assert.False(((LayerTableRecord)tr.GetObject(lt["Fields"], OpenMode.ForRead)).IsFrozen);
                Assert.True(((LayerTableRecord)tr.GetObject(lt["Other"], OpenMode.ForRead)).IsFrozen);
            }
        }

        [Fact]
        public void Vertices_NumbersTheCornersFromTheReferencePointAndTabulatesSidesAndCoordinates()
        {
            // Besides the login, this command needs the GEOAPI grant.
            License.Grant("GEOAPI");
            // Text height 2 with numbering on. 500100,7000100 is the reference corner, so it gets
            // number 1, and 500200,7000000 is the second point answered, where one of the tables
            // is expected.
            host.Run("_PLINE 500000,7000000 500100,7000000 500100,7000100 500000,7000100 CLOSE", "GOVER", "@nrHTexto=2", "@chkNumerar=true", "@btnCriar",
                "ALL", "500100,7000100", "500200,7000000");
            var first = All<DBText>().Single(t => t.TextString == "1");
            Assert.Equal(500100, first.AlignmentPoint.X, 6);
            Assert.Equal(7000100, first.AlignmentPoint.Y, 6);
            // Four single-character texts: the corner numbers 1 to 4.
            Assert.Equal(4, All<DBText>().Count(t => t.TextString.Length == 1));
            var tables = All<Table>();
            // Two tables with six rows each. The table at x = 500200 must give a side of 100.00 in
            // row 2, column 1.
            Assert.Equal(2, tables.Length);
            Assert.All(tables, t => Assert.Equal(6, t.NumRows));
            Assert.Equal(100.ToString("0.00"), tables.Single(t => t.Position.X == 500200).TextString(2, 1));
        }
    }
}
