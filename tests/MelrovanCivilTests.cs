/*
 * Runs MELROVAN commands inside the AutoCAD/Civil 3D Host. Start loads the assembly and feeds
 * lines in order: a _SURFACE grid, polylines, LISP setq lines, a command name and its prompt or
 * dialog answers. All and Vertices then read entities back from the current space in read-only
 * transactions. Most facts use Plane, whose z = 100 − 0.05 x lets Z and Grade check results
 * against exact heights. Facts that write files run inside WithData, which maps a temporary
 * teltano folder and deletes it afterwards.
 */
using System;
using System.IO;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Host;
using Autodesk.Civil.DatabaseServices;
using Xunit;

namespace Tests
{
    /// <summary>MELROVAN's jobs on a Civil 3D TIN surface, run from their commands in the AutoCAD stand-in.</summary>
    public class MelrovanCivilTests
    {
        // a plane falling 5 % towards +x (z = 100 - 0.05 x) and a bowl with its pit at (50,50,100)
        static readonly string Plane = "_SURFACE S1 " + string.Join(" ", from x in Enumerable.Range(0, 6) from y in Enumerable.Range(0, 6) select $"{x * 20},{y * 20},{100 - x}");
        /// <summary>
        /// This is an 11 × 11 grid at spacing 10 with z = 100 + 0.002 r² about (50,50), so the
        /// corners sit at 100 + 0.002 × 5000 = 110. Invariant formatting keeps '.' decimals, while
        /// Plane's heights are integers and need none.
        /// </summary>
        static readonly string Bowl = "_SURFACE B1 " + string.Join(" ", from x in Enumerable.Range(0, 11) from y in Enumerable.Range(0, 11) select FormattableString.Invariant($"{x * 10},{y * 10},{100 + 0.002 * ((x * 10 - 50) * (x * 10 - 50) + (y * 10 - 50) * (y * 10 - 50))}"));

        /// <summary>
        /// The host comes back undisposed, so each caller wraps it in using.
        /// </summary>
        static Host Start(params string[] lines)
        {
            var host = Host.Start();
            host.Load(typeof(MELROVAN.PARALELISMO).Assembly);
            host.Run(lines);
            return host;
        }

        /// <summary>
        /// The transaction is never committed, because it only reads the current space and keeps
        /// entities of type T.
        /// </summary>
        static T[] All<T>(Host host) where T : Entity
        {
            using (var tr = host.Database.TransactionManager.StartTransaction())
            {
                var ms = (BlockTableRecord)tr.GetObject(host.Database.CurrentSpaceId, OpenMode.ForRead);
                // The entities stay in use after the transaction is disposed, and the tests only
                // read their properties.
                return ms.Cast<ObjectId>().Select(i => tr.GetObject(i, OpenMode.ForRead)).OfType<T>().ToArray();
            }
        }

        /// <summary>
        /// A Polyline3d enumerates vertex ObjectIds, and each id is opened to read its position.
        /// </summary>
        static Point3d[] Vertices(Host host, Polyline3d p)
        {
            using (var tr = host.Database.TransactionManager.StartTransaction())
                return p.Cast<ObjectId>().Select(i => ((PolylineVertex3d)tr.GetObject(i, OpenMode.ForRead)).Position).ToArray();
        }

        /// <summary>
        /// Heights come from Z, not from the polyline. From x = 10 to x = 30 along x, z goes 99.5 →
        /// 98.5, which is −1 over 20, or −5 %.
        /// </summary>
        static double Grade(Polyline p, int i) => (Z(p.GetPoint2dAt(i + 1)) - Z(p.GetPoint2dAt(i))) / p.GetPoint2dAt(i).GetDistanceTo(p.GetPoint2dAt(i + 1)) * 100;
        static double Z(Point2d p) => 100 - 0.05 * p.X;

        /// <summary>Runs a job that writes c:\teltano\agrocad\data\ in a copy of teltano/ of its own.</summary>
        static void WithData(Action<string> job)
        {
            // The N format gives a GUID without dashes, so each run gets its own folder.
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            string data = Path.Combine(Drives.Use(dir), "agrocad", "data");
            // Release and delete run even when the job throws, so a failed test leaves no mapped
            // drive behind.
            try { job(data); }
            finally { Drives.Release(); Directory.Delete(dir, true); }
        }

        [Fact]
        public void ElevationAtPoint_GoesToLispTemp()
        {
            // On the plane, y plays no part: at x = 50, z = 100 − 0.05 × 50 = 97.5.
            using (var host = Start(Plane, "K3135", "50,30"))
                Assert.Equal(97.5, (double)host.Document.GetLispSymbol("TEMP"), 9);
        }

        [Fact]
        public void Drains_RunDownhillAtTheAskedSlopeFromEachStation()
        {
            using (var host = Start(Plane, "_PLINE 10,50 90,50 ELEV=5", "k6355105", "LAST", "20", "40", "5"))
            {
                // Only drains are 20 long, since the source line is 80. Their starts at x = 10 and
                // 50 put stations 40 apart, and none starts at x = 90.
                var drains = All<Polyline>(host).Where(p => p.Length == 20).ToArray();
                Assert.Equal(new[] { 10.0, 50 }, drains.Select(p => p.StartPoint.X).Distinct().OrderBy(x => x));
                // The plane falls 5 % along +x, and a drain of length 20 is kept within ±1.25 % of
                // it.
                Assert.All(drains, d => Assert.InRange(Grade(d, 0), -6.25, -3.75));
                // The source line was drawn at elevation 5 and must end at elevation 0.
                Assert.Equal(0, All<Polyline>(host).Single(p => p.Length == 80).Elevation);
            }
        }

        [Fact]
        public void Gap3d_ReportsAndMarksLargestAndSmallest()
        {
            using (var host = Start(Plane, "_PLINE 10,20 90,20", "_PLINE 10,30 90,35"))
            {
                // The lines are 10 apart at x = 10 and 15 apart at x = 90. The report must give
                // 14.94 as the largest gap and 10.04 as the smallest.
                Assert.Contains("Maior Distancia (VERDE): 14.94 Menor Distancia (VERMELHA): 10.04", host.Run("k615742614", "LAST 2"));
                var marks = All<Polyline>(host).Where(p => p.ConstantWidth == 0.5).ToArray();
                // The two marker lines are told apart by width 0.5. The ordinal sort of their
                // colour strings puts green ("0,255,0") before red.
                Assert.Equal(new[] { "0,255,0", "255,0,0" }, marks.Select(p => $"{p.Color.Red},{p.Color.Green},{p.Color.Blue}").OrderBy(c => c));
            }
        }

        [Fact]
        public void Pits_MarkTheVertexWithNoLowerNeighbour()
        {
            // Corners and edges of the bowl are higher inward, so (50,50,100) is the single vertex
            // with no lower neighbour.
            using (var host = Start(Bowl, "k46364"))
                Assert.Equal(new Point3d(50, 50, 100), All<DBPoint>(host).Single().Position);
        }

        [Fact]
        public void KrigingSmoothing_AddsPointsInsideThePolylineOnTheTerrain()
        {
            using (var host = Start(Plane, "_PLINE 10,10 90,10 90,90 10,90 CLOSE", "k49194", "D", "E"))
            {
                var surface = All<TinSurface>(host).Single();
                // The original grid vertices sit on multiples of 20 in both x and y, so any vertex
                // off that lattice was added by the command.
                var added = surface.Vertices.Cast<TinSurfaceVertex>().Select(v => v.Location).Where(p => p.X % 20 != 0 || p.Y % 20 != 0).ToArray();
                Assert.Equal(1000, added.Length);
                // Each added point must lie within 0.5 of the plane's true height.
                Assert.All(added, p => Assert.InRange(p.Z - Z(new Point2d(p.X, p.Y)), -0.5, 0.5));
            }
        }

        [Fact]
        public void Dreno_ExtractsTheWatershedOfTheBowl()
        {
            using (var host = Start(Bowl, "_PLINE 20,20 80,20 80,80 20,80 CLOSE", "dreno", "D", "E"))
            {
                var basin = All<Polyline3d>(host).Single();
                Assert.True(basin.Closed);
                // The basin reaches the surface edge and not just the 20..80 square. The grid has
                // 4 × 11 − 4 = 40 border vertices, and all of them are on it.
                Assert.Equal(40, Vertices(host, basin).Count(p => p.X == 0 || p.X == 100 || p.Y == 0 || p.Y == 100));
            }
        }

        [Fact]
        public void Whiskers_PointWhereTheRadiusFallsAtTheSlope()
        {
            using (var host = Start(Plane, "bgd", "20", "2.5", "50,50", "ESC"))
            {
                // Radius 20 at 2.5 % means a drop of 0.5, which the plane gives at dx = 10. Then
                // dy = ±√(400 − 100) = ±17.32, so the ends are (60, 32.7) and (60, 67.3).
                var ends = All<Polyline>(host).Select(p => p.EndPoint).OrderBy(p => p.Y).ToArray();
                Assert.Equal(2, ends.Length);
                Assert.Equal(new[] { 60.0, 60 }, ends.Select(p => Math.Round(p.X, 1)));
                Assert.Equal(new[] { 32.7, 67.3 }, ends.Select(p => Math.Round(p.Y, 1)));
            }
        }

        [Fact]
        public void Virgula_HandsTheTwoDirectionsToLisp()
        {
            using (var host = Start(Plane, "vir2", "20", "2.5", "50,50"))
            {
                // Entries with type code 5002 carry the Point2d values, which are the same two
                // directions as in the whisker test.
                var data = ((TypedValue[])host.Document.GetLispSymbol("DADOSVIRGULA")).Where(v => v.TypeCode == 5002).Select(v => (Point2d)v.Value).ToArray();
                Assert.Equal(new[] { 32.7, 67.3 }, data.Select(p => Math.Round(p.Y, 1)));
            }
        }

        [Fact]
        public void Direction_WithNoMatchTakesTheNearestSlope()
        {
            // dira kept the lowest slope (uphill) instead of the one nearest the target when none matched.
            using (var host = Start(Plane, "dira", "20", "6", "50,50", "ESC"))
                Assert.Equal(new Point3d(70, 50, 0), All<Polyline>(host).Single().EndPoint);
        }

        [Fact]
        public void Drape_FollowsTheSurface()
        {
            using (var host = Start(Plane, "_PLINE 10,50 90,50", "TAT", "LAST"))
            {
                var draped = All<Polyline3d>(host).Single();
                // The draped result is a Polyline3d with colour index 4, and each of its vertices
                // sits exactly on the plane.
                Assert.Equal(4, (int)draped.Color.ColorIndex);
                Assert.All(Vertices(host, draped), p => Assert.Equal(Z(new Point2d(p.X, p.Y)), p.Z, 9));
            }
        }

        [Fact]
        public void Watersheds_DrawTheBasinItsPitAndTheAreaFile()
        {
            WithData(data =>
            {
                using (var host = Start(Bowl))
                {
                    Assert.Contains("(LEGENDA_WSHEDS)", host.Run("lag"));
                    // A single hatch of area 10000 covers the whole 100 × 100 surface, so the bowl
                    // drains into one basin.
                    Assert.Equal(10000, All<Hatch>(host).Single().Area, 6);
                    Assert.All(All<Polyline>(host), p => Assert.Equal(1, (int)p.Color.ColorIndex));
                    // The file holds one line per basin: its number and its area to two decimals.
                    Assert.Equal("1,10000.00", File.ReadAllText(Path.Combine(data, "watersheds.txt")).Trim());
                }
            });
        }

        [Fact]
        public void Pits_AlongLine_EveryDropAndNoStaleTransferFile()
        {
            WithData(data =>
            {
                // The transfer file is pre-filled with a non-empty LVIRGS list, which the command
                // must overwrite.
                File.WriteAllText(Path.Combine(data, "ltransfer.txt"), "(setq LVIRGS (list (1 2)))");
                using (var host = Start(Plane, "_PLINE 90,50 10,50", "(setq DV 0.5)", "(setq R 2)"))
                {
                    Assert.Contains("(geometria_virgula)", host.Run("k613845", "LAST"));
                    // Along y = 50 the plane drops 0.5 (DV) every 10 units, so the drops fall at x
                    // = 20 through 80, giving 7 circles.
                    Assert.Equal(new[] { 20.0, 30, 40, 50, 60, 70, 80 }, All<Circle>(host).Select(c => Math.Round(c.Center.X)).OrderBy(x => x));
                    Assert.Equal("(setq LVIRGS nil)", File.ReadAllText(Path.Combine(data, "ltransfer.txt")).Trim());
                }
                // with no surface the index of the first one escaped the command's handler
                using (var host = Start("_PLINE 90,50 10,50", "(setq DV 0.5)", "(setq R 2)"))
                    Assert.DoesNotContain("[exception]", host.Run("k613845", "LAST"));
            });
        }

        [Fact]
        public void SlopePath_FollowsContoursAtTheGradeUntilCancelled()
        {
            using (var host = Start(Plane))
            {
                // The path goes from x = 80 toward x = 0, uphill at 5 % per 20, and stops at the
                // surface edge. With AUTOMODE on, no further picks are needed after the second
                // point.
                host.Run("_LAYER TEMP", "SLOPES", "@nrSRMIN=3", "@nrSRMAX=5", "@nrDELTA=1", "@chkSINAL=true", "@chkAUTOMODE=true", "@btnCurvas", "80,50", "60,50", "ESC");
                var path = All<Polyline>(host).Single();
                Assert.Equal(new[] { 80.0, 60, 40, 20, 0 }, Enumerable.Range(0, path.NumberOfVertices).Select(i => Math.Round(path.GetPoint2dAt(i).X, 1)));
                // Going toward −x, each step rises 1 over 20, giving +5 %, inside the asked 3..5.
                Assert.All(Enumerable.Range(0, path.NumberOfVertices - 1), i => Assert.InRange(Grade(path, i), 2.99, 5.01));
            }
        }

        [Fact]
        public void SlopePath_WithNoPointInRangeOffersTheNearestContourPoint()
        {
            // The fallback's condition repeated the in-range one, so it never held and nothing was offered.
            using (var host = Start(Plane))
            {
                // No direction on the plane reaches 8..9 %. The point offered instead is (70,50),
                // which rises 0.5 over 10, giving 5 %, the steepest the plane has.
                host.Run("_LAYER TEMP", "SLOPES", "@nrSRMIN=8", "@nrSRMAX=9", "@nrDELTA=0.5", "@chkSINAL=true", "@btnCurvas", "80,50", "71,52", "ESC");
                var path = All<Polyline>(host).Single();
                Assert.True(path.GetPoint2dAt(1).GetDistanceTo(new Point2d(70, 50)) < 1e-6, path.GetPoint2dAt(1).ToString());
            }
        }

        [Fact]
        public void ControlledSlope_BranchesIntoTheNeighbourTriangles()
        {
            // The branch took the triangle it came from, so no branch ever ran and one path was drawn.
            using (var host = Start(Plane))
            {
                host.Run("SLOPES", "@btnControlado", "50,50");
                var paths = All<Polyline>(host);
                Assert.True(paths.Length > 1);
                // The path starting at the pick must fall at 0.5 % (±0.01) on its first segment.
                Assert.InRange(Grade(paths.Single(p => p.StartPoint == new Point3d(50, 50, 0)), 0), -0.51, -0.49);
                // a start off the surface threw before the transaction's using, and out of the button's handler
                Assert.DoesNotContain("[exception]", host.Run("SLOPES", "@btnControlado", "500,500"));
            }
        }

        [Fact]
        public void ControlledSlopePerTriangle_OneSegmentFromEachCentroid()
        {
            using (var host = Start(Plane))
            {
                host.Run("SLOPES", "@btnTriangulo");
                var segments = All<Polyline>(host);
                // Each triangle of the surface yields exactly one segment.
                Assert.Equal(All<TinSurface>(host).Single().Triangles.Count, segments.Length);
                Assert.All(segments, p => Assert.InRange(Grade(p, 0), -0.55, -0.45));
            }
        }

        [Fact]
        public void Terraces_ClassifyThenCutStripsAlongContours_KeepingTheSurfaceBoundary()
        {
            WithData(data =>
            {
                using (var host = Start(Plane, "_PLINE 0,0 100,0 100,100 0,100 CLOSE", "_PLINE 10,10 90,10 90,90 10,90 CLOSE"))
                {
                    // the surface's own boundary, which the strips' temporary boundaries used to take away
                    using (var tr = host.Database.TransactionManager.StartTransaction())
                    {
                        var s = All<TinSurface>(host).Single();
                        // The 0..100 square becomes the surface's outer boundary. The commit makes
                        // it part of the surface before the command runs.
                        s.BoundariesDefinition.AddBoundaries(new ObjectIdCollection { All<Polyline>(host).First().ObjectId }, 1, Autodesk.Civil.SurfaceBoundaryType.Outer, true);
                        tr.Commit();
                    }
                    host.Run("k67377", "@button1", "LAST", "@button2", "ALL");
                    // The area below 6000 excludes the 80 × 80 (6400) and 100 × 100 (10000) source
                    // squares.
                    var strips = All<Polyline>(host).Where(p => p.Closed && p.Layer == "0" && p.ConstantWidth == 0 && p.Area < 6000).ToArray();
                    Assert.Equal(6, strips.Length);
                    // The six strips together nearly fill the 6400 inner square.
                    Assert.InRange(strips.Sum(p => p.Area), 6380, 6400);
                    Assert.Equal(6, File.ReadAllLines(Path.Combine(data, "ltransfer.txt")).Count(l => l.Contains(";154;5;0.6;")));
                    var kept = All<TinSurface>(host).Single().BoundariesDefinition;
                    // After the command, only the outer boundary added above remains on the
                    // surface.
                    Assert.Equal(Autodesk.Civil.SurfaceBoundaryType.Outer, Assert.Single(kept.Cast<SurfaceBoundary>()).BoundaryType);
                }
            });
        }

        [Fact]
        public void SlopeCheck_RowsAcrossTheFieldAndTheirSteepRuns()
        {
            // a slope of 5 % up to x = 50, flat after it
            string valley = "_SURFACE V " + string.Join(" ", from x in Enumerable.Range(0, 11) from y in Enumerable.Range(0, 6) select FormattableString.Invariant($"{x * 10},{y * 20},{100 - 0.5 * Math.Min(x, 5)}"));
            using (var host = Start(valley, "_LAYER PLANTIO", "_PLINE 10,10 90,10 90,90 10,90 CLOSE", "_PLINE 0,50 100,50", "(setq PULAORI 1)", "(setq CAN_EIXOS 20)", "(setq NOM_LAY_PLANTIO \"PLANTIO\")"))
            {
                var output = host.Run("k513u1463c", "@nrMin=1", "@nrMax=3", "@nrAlta=5", "@nrBaixa=5", "@nrEspaco=20", "@btnExecutar", "ALL", "10", "", "Si");
                // Five rows cross the 80-wide field, 5 × 80 = 400 m. Each row runs 40 m at 5 %,
                // above the 3 maximum, and 40 m flat, below the 1 minimum, so every metre is a
                // problem.
                Assert.Contains("Total: 400.00 metros\nProblemas: 400.00 metros(100.00 %)", output);
                // Rows are 20 apart from y = 10, matching the spacing of 20.
                Assert.Equal(new[] { 10.0, 30, 50, 70, 90 }, All<Polyline>(host).Where(p => p.Layer == "PLANTIO").Select(p => p.StartPoint.Y).OrderBy(y => y));
            }
        }
    }
}
