/*
 * Runs AGE report, map, publishing and setup commands in a hosted drawing, setting their dialog
 * controls with @ lines. It checks the tables, hatches, texts, files and web pages they produce.
 * Every test logs in before the host starts. The publishing and language tests point the drive
 * lookup at a temporary directory with Drives.Use and release it in finally. The web test also
 * runs a local S3 server and a script that records which URL the desktop is asked to open.
 * Inserted tables are checked through the text that _LIST prints.
 */
using System;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Host;
using Xunit;

namespace Tests
{
    /// <summary>AGE's report, map and setup dialogs, driven with @ lines from their commands behind the login check.</summary>
    public class AgeReportDialogTests : IDisposable
    {
        readonly Host host;

        public AgeReportDialogTests()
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

        T[] All<T>() where T : Entity
        {
            using (var tr = host.Database.TransactionManager.StartTransaction())
            {
                var ms = (BlockTableRecord)tr.GetObject(host.Database.CurrentSpaceId, OpenMode.ForRead);
                return ms.Cast<ObjectId>().Select(i => tr.GetObject(i, OpenMode.ForRead)).OfType<T>().ToArray();
            }
        }

        /// <summary>
        /// Returns the text of each attribute of a block reference in collection order, reading
        /// them inside a short transaction.
        /// </summary>
        string[] Attributes(BlockReference b)
        {
            using (var tr = host.Database.TransactionManager.StartTransaction())
                return b.AttributeCollection.Cast<ObjectId>().Select(i => ((AttributeReference)tr.GetObject(i, OpenMode.ForRead)).TextString).ToArray();
        }

        [Fact]
        public void Numbering_LabelsFieldsFromTheNextFreeNumber_AndTablesTheirAreas()
        {
            // The first field, 100 by 100 = 10000 m², is 1.00 ha and gets 01. The second, 200 by
            // 100 and picked with LAST, is 2.00 ha and gets the next free number, 02.
            host.Run("_LAYER FIELDS", "_PLINE 0,0 100,0 100,100 0,100 CLOSE LAYER=FIELDS",
                "GONUM", "@cbUnidade=ha", "@btnNumerar", "ALL",
                "_PLINE 200,0 400,0 400,100 200,100 CLOSE LAYER=FIELDS", "GONUM", "@btnNumerar", "LAST");
            // Labels are sorted by their first attribute, so the order of the blocks in the space
            // does not matter.
            var labels = All<BlockReference>().Select(Attributes).OrderBy(a => a[0]).ToArray();
            Assert.Equal(new[] { "01", 1.0.ToString("0.00") + " ha", "1" }, labels[0]);
            Assert.Equal(new[] { "02", 2.0.ToString("0.00") + " ha", "2" }, labels[1]);
            // The table is placed at 500,0; TOTAL in the _LIST output shows it was inserted.
            host.Run("GONUM", "@btnTabela", "500,0");
            Assert.Contains("TOTAL", host.Run("_LIST"));
        }

        [Fact]
        public void Overlap_HatchesTheSharedPart_AndTablesItsShare()
        {
            // Two 100 by 100 squares overlap between x = 50 and 100; 300,0 places the table.
            host.Run("_PLINE 0,0 100,0 100,100 0,100 CLOSE", "_PLINE 50,0 150,0 150,100 50,100 CLOSE",
                "GOSOB", "@btnSobrepor", "ALL", "300,0");
            Assert.Equal(5000, All<Hatch>().Single().Area, 6);
            // 25.00 matches the shared 5000 over the 20000 of both squares together, formatted in
            // the current culture.
            Assert.Contains(25.0.ToString("0.00"), host.Run("_LIST"));
        }

        [Fact]
        public void MapGrid_DrawsLabelledLinesAtTheChosenSpacing()
        {
            // Spacing 100 in both directions over 0,0 to 250,250, with text height 5. Each line
            // gets one label, so the two counts must match.
            host.Run("GOGRI", "@nrDX=100", "@nrDY=100", "@nrHT=5", "@btnCriar", "0,0", "250,250");
            Assert.NotEmpty(All<Polyline>());
            Assert.Equal(All<Polyline>().Length, All<DBText>().Length);
        }

        [Fact]
        public void LengthTheme_ColoursEachLineByItsClassFromThePalette()
        {
            // Lines of 50, 150 and 250 against breaks at 100 and 200 fall into three classes.
            host.Run("_PLINE 0,0 50,0", "_PLINE 0,10 150,10", "_PLINE 0,20 250,20",
                "GOLEN", "@txtFaixas=100,200", "@cbPaleta=arco-íris", "@btnAplicar", "ALL", "300,0");
            // Colours are ordered by line length and masked to the low 24 bits, so alpha takes no
            // part in the comparison.
            var colours = All<Polyline>().OrderBy(p => p.Length).Select(p => p.Color.ColorValue.ToArgb() & 0xFFFFFF).ToArray();
            Assert.Equal(new[] { 0xFF0000, 0x00FF7F, 0xFF007F }, colours);
        }

        [Fact]
        public void Statistics_InsertsTheReportAsATable()
        {
            // The report's rows are the line breaks and tabs of the shipped translations.
            host.Run("_LAYER FIELDS", "_LAYER GUIDELINES", "_PLINE 0,0 100,0 100,100 0,100 CLOSE LAYER=FIELDS",
                "_PLINE 0,10 100,10 LAYER=GUIDELINES", "_PLINE 0,20 100,20 LAYER=GUIDELINES", "K60STS", "ALL", "@btnInserir", "0,200");
            // The two 100-long guidelines give the 200.00 m row. The selection is answered before
            // the dialog opens, and 0,200 places the table.
            Assert.Contains("| @SYNOREL_013 | 200.00 m |", host.Run("_LIST"));
        }

        [Fact]
        public void PointLines_JoinTheNearestPointsAndBreakAtLongGaps()
        {
            // Points at 0, 10, 20, 100 and 110 with a break distance of 30. 0-10-20 forms a line
            // of length 20, the gap of 80 breaks the chain, and 100-110 forms a line of length 10.
            host.Run("_POINT 0,0,0", "_POINT 20,0,0", "_POINT 100,0,0", "_POINT 10,0,0", "_POINT 110,0,0", "aeLGP", "ALL", "30");
            Assert.Equal(new[] { 20.0, 10.0 }, All<Polyline>().Select(p => p.Length).OrderByDescending(l => l).ToArray());
        }

        /// <summary>The ring vertices a published page lists ("{ lat: ..., lng: ... }," lines).</summary>
        static int Coordinates(string page) => page.Split('\n').Count(l => l.TrimStart().StartsWith("{ lat: ") && l.TrimEnd().EndsWith("},"));

        [Fact]
        public void Publish_Web_StoresThePageOnS3_ShowsItsLinkFor5s_AndOpensIt()
        {
            // Publishing needs the GEOAPI grant as well as the login.
            License.Grant("GEOAPI");
            // A unique temp directory serves as the drive root for this run. The S3 address comes
            // from synorel/config/s3.txt under the path Drives.Use returns.
            string dir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "pub-" + Guid.NewGuid().ToString("N"));
            string url = System.IO.File.ReadAllText(System.IO.Path.Combine(Drives.Use(dir), "synorel", "config", "s3.txt")).Trim();
            // the desktop's URL opener: records what it is asked to open
            string opened = System.IO.Path.Combine(dir, "opened.txt"), path = Environment.GetEnvironmentVariable("PATH");
            // A shell script named xdg-open appends its first argument to opened.txt. Made
            // executable and put first on PATH, it is the one found when the link is opened.
            System.IO.File.WriteAllText(System.IO.Path.Combine(dir, "xdg-open"), "#!/bin/sh\necho \"$1\" >> " + opened + "\n");
            System.Diagnostics.Process.Start("chmod", "+x " + System.IO.Path.Combine(dir, "xdg-open")).WaitForExit();
            Environment.SetEnvironmentVariable("PATH", dir + ":" + path);
            try
            {
                // the S3 stand-in in its own process, answering once it prints that it listens
                var s3 = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("mono",
                    "\"" + typeof(S3.S3Server).Assembly.Location + "\" " + new Uri(url).Port + " \"" + System.IO.Path.Combine(dir, "s3") + "\"") { UseShellExecute = false, RedirectStandardOutput = true });
                // Blocks until the server prints its first line, so the command never contacts it
                // before it is listening.
                s3.StandardOutput.ReadLine();
                // This inner try stops the server before the outer finally restores PATH and
                // deletes the directory the server stores into.
                try
                {
                    // a field with a vertex midway along its first side, which simplifying drops
                    host.Run("_LAYER FIELDS", "_PLINE 500000,7000000 500100,7000000 500200,7000000 500200,7000100 500000,7000100 CLOSE LAYER=FIELDS",
                        "K60PUB", "@chkSimplificar=true", "@btnWeb", "ALL");
                    // The link dialog is found among the open forms; Single requires exactly one.
                    var copyclip = System.Windows.Forms.Application.OpenForms.OfType<AGE.COPYCLIP>().Single();
                    string link = copyclip.Controls["txtLink"].Text;
                    Assert.StartsWith(url + "/resources.example/AG_UPLOADS/", link);
                    // The page is fetched back over HTTP from the link it published. Four listed
                    // vertices show the simplification took effect.
                    string page = new System.Net.WebClient().DownloadString(link);
                    Assert.Contains("<html>", page);
                    Assert.Equal(4, Coordinates(page));
                    // Pumps window messages for up to 100 × 100 ms = 10 s, giving the form time to
                    // close itself.
                    for (int i = 0; i < 100 && !copyclip.IsDisposed; i++) { System.Threading.Thread.Sleep(100); System.Windows.Forms.Application.DoEvents(); }
                    Assert.True(copyclip.IsDisposed);
                    // Gives the script time to write opened.txt before the file is read.
                    System.Threading.Thread.Sleep(200);
                    Assert.Equal(link, System.IO.File.ReadAllText(opened).Trim());
                }
                finally { s3.Kill(); }
            }
            finally
            {
                // Restores PATH, releases the drive lookup, then deletes the directory holding the
                // script and the server's files.
                Environment.SetEnvironmentVariable("PATH", path);
                Drives.Release();
                System.IO.Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void Publish_Kml_WritesTheFieldsInLongitudeLatitude()
        {
            License.Grant("GEOAPI");
            string dir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "kml-" + Guid.NewGuid().ToString("N"));
            // The KML is expected at synorel/data/doc.kml under the temporary drive root.
            string kml = System.IO.Path.Combine(Drives.Use(dir), "synorel", "data", "doc.kml");
            try
            {
                host.Run("_LAYER FIELDS", "_PLINE 500000,7000000 500100,7000000 500100,7000100 500000,7000100 CLOSE LAYER=FIELDS", "K60PUB", "@btnKML", "ALL");
                string text = System.IO.File.ReadAllText(kml);
                Assert.Contains("<name>FIELDS</name>", text);
                // A coordinates tag that begins with -51. shows longitude is written before
                // latitude.
                Assert.Contains("<coordinates> -51.", text);
            }
            finally
            {
                Drives.Release();
                System.IO.Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void About_SwitchesTheMenuToTheChosenLanguage()
        {
            string dir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "abo-" + Guid.NewGuid().ToString("N"));
            string languages = System.IO.Path.Combine(Drives.Use(dir), "agrocad", "interface", "languages");
            try
            {
                // An empty es-ES.txt is created in the languages directory before the dialog
                // opens.
                System.IO.Directory.CreateDirectory(languages);
                System.IO.File.WriteAllText(System.IO.Path.Combine(languages, "es-ES.txt"), "");
                // Choosing es-ES makes the command print the LISP call that switches the menu. A
                // second run that only presses OK must print no such call.
                string output = host.Run("GOABO", "@cbIdioma=es-ES", "@btnOK");
                Assert.Contains("(troca_menu_ez \"es-ES\")", output);
                Assert.DoesNotContain("troca_menu_ez", host.Run("GOABO", "@btnOK"));
            }
            finally
            {
                Drives.Release();
                System.IO.Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void Coordinates_ReadsAKmlBoundaryOntoTheFieldLayer()
        {
            License.Grant("GEOAPI");
            // GetTempFileName supplies a unique name, and .kml is appended for the file the test
            // writes.
            string kml = System.IO.Path.GetTempFileName() + ".kml";
            // A closed ring of four positions, the last repeating the first, 0.01 degrees on a
            // side.
            System.IO.File.WriteAllText(kml, "<kml><Placemark><Polygon><outerBoundaryIs><LinearRing><coordinates>-51,-27,0 -50.99,-27,0 -50.99,-26.99,0 -51,-27,0</coordinates></LinearRing></outerBoundaryIs></Polygon></Placemark></kml>");
            // the KML sets the drawing's system (kept in the registry): put the user's back afterwards
            string key1 = AGE.SYNOREL.AGE_GETKEY("COO_01", "31982"), key2 = AGE.SYNOREL.AGE_GETKEY("COO_02", "SIRGAS 2000 / UTM zone 22S");
            try
            {
                // The KML path is typed into the dialog's text box, and the button reads the file.
                host.Run("GOCOO", "@txtKML=" + kml, "@btnKML");
                var field = All<Polyline>().Single();
                Assert.Equal(AGE.SYNOREL.LAY_FIELDS, field.Layer);
                // The first vertex's X must land within 1000 of 500000 in the drawing's system.
                Assert.InRange(field.GetPoint2dAt(0).X, 499000, 501000);
            }
            finally { System.IO.File.Delete(kml); AGE.SYNOREL.AGE_SETKEY("COO_01", key1); AGE.SYNOREL.AGE_SETKEY("COO_02", key2); }
        }
    }
}
