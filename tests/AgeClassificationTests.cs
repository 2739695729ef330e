/*
 * Runs the classification, guideline, trampling and memorial commands in an AutoCAD host, each
 * test with a new temp folder mapped by Drives.Use and a logged-in license, all undone in Dispose.
 * Each test draws entities and drives the commands through host.Run steps such as @btnOK or
 * @txtGroup=North. It then reads the results back from the current space with All<T>, from the
 * farm.AGM written beside a saved drawing, or from the memorial saved as a .docx.
 */
using System;
using System.IO;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Host;
using GarraTix.Models;
using Newtonsoft.Json;
using Xunit;

namespace Tests
{
    /// <summary>The classification (with its thematic legend), guideline optimisation and trampling jobs, behind the login check.</summary>
    public class AgeClassificationTests : IDisposable
    {
        readonly Host host;
        readonly string dir = Path.Combine(Path.GetTempPath(), "agecla-" + Guid.NewGuid().ToString("N"));
        readonly string teltano;

        public AgeClassificationTests()
        {
            Directory.CreateDirectory(dir);
            teltano = Drives.Use(dir);
            License.Login();
            host = Host.Start();
            host.Load(typeof(AGE.AUTOCAD).Assembly);
        }

        public void Dispose()
        {
            host.Dispose();
            License.Refuse();
            Drives.Release();
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// Entities of type T in the current space, read in a transaction that is never committed,
        /// so the drawing is left as it was.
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
        public void Classification_GroupsTheSelectedObjects_ThemesThemByGroupWithALegend()
        {
            // Saving and reopening gives the drawing a path in dir; the classification is then
            // read from farm.AGM beside farm.dwg.
            host.Run("_PLINE 0,0 10,0 10,10 0,10 CLOSE", "_PLINE 20,0 30,0", "_POINT 25,5,0", "_SAVE " + Path.Combine(dir, "farm.dwg"), "_OPEN " + Path.Combine(dir, "farm.dwg"));
            Polyline line = All<Polyline>().Single(p => !p.Closed);
            DBPoint flag = All<DBPoint>().Single();
            // The window -1,-1 to 11,11 takes only the square, since the line and the point lie at
            // x 20 and beyond. North thus holds the square, and South the line and the point,
            // picked by handle. The legend is inserted at 50,0.
            host.Run("aeClassification", "@txtGroup=North", "@btnApplyGrupo", "W -1,-1 11,11",
                "@txtGroup=South", "@btnApplyGrupo", line.Handle + " " + flag.Handle, "@btnTemaGrupo", "@btnInserir", "50,0");

            var saved = JsonConvert.DeserializeObject<CLASSIFICATION_DATA>(File.ReadAllText(Path.Combine(dir, "farm.AGM")));
            // One entry per object: the square with 5 coordinates, then the line with 2 and the
            // point with 1, in the order their handles were typed.
            Assert.Equal(new[] { "North BEX 5", "South LAB 2", "South FLG 1" }, saved.APObjects.Select(o => o.Group + " " + o.Type + " " + o.Coords.Count).ToArray());
            // 12 palette colours for 2 classes: the first and the seventh
            Assert.Equal("255,0,0", All<Polyline>().Single(p => p.Closed).Color.ToString());
            // South's colour, the seventh of the twelve, reaches the point.
            Assert.Equal("0,255,255", All<DBPoint>().Single().Color.ToString());
            var legend = All<Table>().Single();
            Assert.Equal(new[] { "NORTH", "SOUTH" }, new[] { legend.TextString(1, 1), legend.TextString(2, 1) });
        }

        [Fact]
        public void Theme_StartsThePaletteOverForTheClassesPastItsEnd()
        {
            // Overwrites the rainbow palette with only two colours, so the third class runs past
            // its end.
            File.WriteAllLines(Path.Combine(teltano, "synorel", "config", "palettes", "arco-íris.txt"), new[] { "255,0,0", "0,0,255" });
            host.Run("_POINT 0,0,0", "_POINT 10,0,0", "_POINT 20,0,0", "_SAVE " + Path.Combine(dir, "farm.dwg"), "_OPEN " + Path.Combine(dir, "farm.dwg"));
            host.Run("aeClassification", "@txtGroup=A", "@btnApplyGrupo", "W -1,-1 1,1", "@txtGroup=B", "@btnApplyGrupo", "W 9,-1 11,1",
                "@txtGroup=C", "@btnApplyGrupo", "W 19,-1 21,1", "@btnTemaGrupo", "@btnCancelar");
            // Sorted by X, the points are A, B and C; C, the third class, gets the first colour
            // again.
            Assert.Equal(new[] { "255,0,0", "0,0,255", "255,0,0" }, All<DBPoint>().OrderBy(p => p.Position.X).Select(p => p.Color.ToString()).ToArray());
        }

        [Fact]
        public void Optimization_DrawsThePickedDirectionsRowsOnTheGuidelines()
        {
            // A 95 by 35 rectangle with row spacing 10; picking the 90 result gives rows parallel
            // to the Y axis.
            host.Run("_PLINE 0,0 95,0 95,35 0,35 CLOSE", "GOLIN", "ALL", "@nrESP=10", "@nrDV=50", "@btnCalcular", "@lvResultados=90", "@btnOK");
            var rows = All<Polyline>().Where(p => p.Layer == AGE.SYNOREL.LAY_GUIDELINES).ToArray();
            // rows 10 apart through the outline's centre, x = 47.5 - 40 ... 47.5 + 40, each across the whole 35
            Assert.Equal(Enumerable.Range(0, 9).Select(k => 7.5 + 10 * k).ToArray(), rows.Select(p => Math.Round(p.GetPoint2dAt(0).X, 6)).OrderBy(x => x).ToArray());
            // Each row spans the rectangle's full height of 35.
            Assert.All(rows, p => Assert.Equal(35, p.Length, 6));
        }

        [Fact]
        public void Trampling_MarksTheRowsTheWheelsRunOver()
        {
            // Three rows: y = 0 and y = 3 across 0..100, and y = 1 across 0..40. The fence at x 70
            // crosses only the two long rows, and the fence at x 20 only the short one.
            host.Run("_PLINE 0,0 100,0", "_PLINE 0,3 100,3", "_PLINE 0,1 40,1",
                "GOPIS", "@nrMedEixo=2", "@nrMedPneu=0.4", "@nrMedPlanta=0.6", "@btnOK", "F 70,-1 70,4", "F 20,0.5 20,1.5");
            var lines = All<Polyline>().Where(p => !p.Closed).ToArray();
            // wheels at y = 0 and y = 2: the first row is run over, the second (2.7 to 3.3) is not
            Assert.Equal("1", lines.Single(p => p.GetPoint2dAt(0).Y == 0).Color.ToString());
            Assert.Equal("BYLAYER", lines.Single(p => p.GetPoint2dAt(0).Y == 3).Color.ToString());
            var inner = All<Polyline>().Where(p => p.Closed && p.Color.ToString() == "1").ToArray();
            // The red closed outlines must total 0.2 × 40 = 8, compared after both sides are
            // rounded to whole units.
            Assert.Equal(0.2 * 40, inner.Sum(p => p.Area), 0);
        }

        [Fact]
        public void Memorial_WritesTheSidesAreaAndPerimeterIntoACopyOfTheTemplate()
        {
            License.Grant("GEOAPI");
            const string word = @"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\Winword.exe";   // Word installed: the dialog offers the memorial
            // The key is removed in finally even when the run fails; false keeps DeleteSubKeyTree
            // from throwing if the key is already gone.
            Microsoft.Win32.Registry.LocalMachine.CreateSubKey(word).Close();
            string saved = Path.Combine(dir, "memorial.docx");
            try
            {
                // A 100 by 100 square; the memorial starts at its corner 500000,7000000, and the
                // last step gives the path of the saved copy.
                host.Run("_PLINE 500000,7000000 500100,7000000 500100,7000100 500000,7000100 CLOSE", "GOVER", "@btnMemo", "ALL", "500000,7000000",
                    "@" + saved);
            }
            finally { Microsoft.Win32.Registry.LocalMachine.DeleteSubKeyTree(word, false); }
            using (var doc = DocumentFormat.OpenXml.Packaging.WordprocessingDocument.Open(saved, false))
            {
                var paragraphs = doc.MainDocumentPart.Document.Body.Elements<DocumentFormat.OpenXml.Wordprocessing.Paragraph>().Select(p => p.InnerText).ToArray();
                // The square has four sides, so the description holds four "até o vértice", and no
                // "@" is left in it.
                Assert.Equal(4, System.Text.RegularExpressions.Regex.Matches(paragraphs[0], "até o vértice").Count);
                Assert.DoesNotContain("@", paragraphs[0]);
                // The paragraphs after the first are the area and the perimeter, 1.00 and 400.00,
                // formatted with the current culture as the test formats them.
                Assert.Equal(new[] { 1.ToString("0.00"), 400.ToString("0.00") }, paragraphs.Skip(1).ToArray());
            }
        }
    }
}
