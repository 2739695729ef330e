/*
 * Drives MELROVAN dialogs through host.Run, where lines starting with "@" set a control's value or
 * press a button. These are mixed with drawing commands and with picks written as "handle@point".
 * Each test starts its own host through Start and reads the resulting entities back through All, a
 * read-only transaction over the current space. Each test instance gets a unique temporary
 * directory, which Drives.Use maps and whose mapped root is kept. Dispose closes any forms still
 * open, releases the mapping and deletes the directory.
 */
using System;
using System.IO;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Host;
using Xunit;

namespace Tests
{
    /// <summary>MELROVAN's dialogs driven with @ lines from their commands, on drawings made with the host input.</summary>
    public class MelrovanDialogTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own directory.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "mdlg-" + Guid.NewGuid().ToString("N"));
        readonly string root;

        /// <summary>
        /// The Virgulas test reads agrocad/data/ltransfer.txt under this root.
        /// </summary>
        public MelrovanDialogTests() { root = Drives.Use(dir); }

        public void Dispose()
        {
            // OpenForms is copied first because closing a form removes it from that collection
            // while it is being enumerated.
            foreach (var f in System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().ToList()) f.Close();
            Drives.Release();
            // A failure to delete the directory is ignored, so cleanup never fails a test.
            try { Directory.Delete(dir, true); } catch (IOException) { }
        }

        static Host Start()
        {
            var host = Host.Start();
            host.Load(typeof(MELROVAN.PARALELISMO).Assembly);
            return host;
        }

        /// <summary>
        /// Returns every entity of type T in the current space, opened for read inside one
        /// transaction.
        /// </summary>
        static T[] All<T>(Host host) where T : Entity
        {
            using (var tr = host.Database.TransactionManager.StartTransaction())
            {
                var ms = (BlockTableRecord)tr.GetObject(host.Database.CurrentSpaceId, OpenMode.ForRead);
                return ms.Cast<ObjectId>().Select(i => tr.GetObject(i, OpenMode.ForRead)).OfType<T>().ToArray();
            }
        }

        /// <summary>
        /// Split with no arguments splits on whitespace, so the last token of the printed output is
        /// taken as the new entity's handle.
        /// </summary>
        static string Handle(string printed) => printed.Trim().Split().Last();

        [Fact]
        public void Transbordo_MarksTheTightTurnInRed()
        {
            using (var host = Start())
            {
                // circum gives the squared radius, so RMIN 100 flags windows whose circle is under 10 units
                var output = host.Run("_PLINE 0,0 30,0 30,30", "k967", "@nrSEG1=5", "@nrSEG2=5", "@nrRMIN=100", "@btnOK", "ALL");
                Assert.Contains("Comprimento Total do Pisoteio", output);
                // The marks are the red polylines drawn with width 3.
                var red = All<Polyline>(host).Where(p => p.Color.ColorValue.R == 255 && p.Color.ColorValue.G == 0 && p.ConstantWidth == 3).ToArray();
                Assert.NotEmpty(red);
                // Every mark must lie within 6 units of 30,0, the only corner of the drawn path.
                Assert.All(red, p => Assert.True(p.GetClosestPointTo(new Autodesk.AutoCAD.Geometry.Point3d(30, 0, 0), false).DistanceTo(new Autodesk.AutoCAD.Geometry.Point3d(30, 0, 0)) < 6));
            }
        }

        [Fact]
        public void Aderencia_MeanDeviationIsTheNearestCrossingOfEachStation()
        {
            using (var host = Start())
            {
                // stations 0..40 cross EXE at 0.5 (and, farther, at 4), 50 crosses nothing, 60..100 cross at 3
                host.Run("(setq LAYPRO \"PRO\")", "(setq LAYEXE \"EXE\")", "_PLINE 0,0 100,0 LAYER=PRO THICKNESS=0.1",
                         "_PLINE -5,0.5 45,0.5 LAYER=EXE THICKNESS=0.2", "_PLINE -5,-4 45,-4 LAYER=EXE THICKNESS=0.2", "_PLINE 55,3 105,3 LAYER=EXE THICKNESS=0.2");
                // A step of 10 along 0..100 gives 11 stations. Stations 0 to 40 are 0.5 off,
                // within the allowed 1, so 5 are counted with mean 0.5. Stations 60 to 100 are 3
                // off, beyond 1, so 5 are counted with mean 3. Station 50 reaches nothing within
                // 5, so 1 is counted.
                var output = host.Run("k46373", "@nrALCANCE_MAX=5", "@nrDESVIO_MAX=1", "@nrPASSO=10", "@btnOK");
                Assert.Contains("[lisp] (LEGENDA_ADERE)", output);
                var doc = host.Document;
                Assert.Equal(5.0, Convert.ToDouble(doc.GetLispSymbol("AMO_AC")));
                Assert.Equal(0.5, Convert.ToDouble(doc.GetLispSymbol("DSV_AC")), 9);
                Assert.Equal(5.0, Convert.ToDouble(doc.GetLispSymbol("AMO_IN")));
                Assert.Equal(3.0, Convert.ToDouble(doc.GetLispSymbol("DSV_IN")), 9);
                Assert.Equal(1.0, Convert.ToDouble(doc.GetLispSymbol("AMO_FA")));
            }
            using (var host = Start())
            {
                // out of reach at 50 only: 60 was counted by the line kept from 40 and again by the fence search
                host.Run("(setq LAYPRO \"PRO\")", "(setq LAYEXE \"EXE\")", "_PLINE 0,0 100,0 LAYER=PRO THICKNESS=0.1",
                         "_PLINE -5,0.5 45,0.5 50,8 55,0.5 105,0.5 LAYER=EXE THICKNESS=0.2");
                // At station 50 the bent EXE line is at y = 8, beyond the reach of 5. The other
                // ten stations are 0.5 off, so they give AMO_AC 10 and AMO_FA 1.
                host.Run("k46373", "@nrALCANCE_MAX=5", "@nrDESVIO_MAX=1", "@nrPASSO=10", "@btnOK");
                Assert.Equal((10.0, 1.0), (Convert.ToDouble(host.Document.GetLispSymbol("AMO_AC")), Convert.ToDouble(host.Document.GetLispSymbol("AMO_FA"))));
            }
        }

        [Fact]
        public void SaveRestore_ElevationRangesGoThroughAFile()
        {
            string from = Path.Combine(dir, "ranges.elv"), to = Path.Combine(dir, "saved.elv");
            // Writes two ranges, 0 to 1.5 and 1.5 to 3, each followed by three numbers, formatted
            // in the current culture. The surface below spans the same 0 to 3 in z.
            string ranges = string.Format(System.Globalization.CultureInfo.CurrentCulture, "{0:0.0000};{1:0.0000};255;0;0\n{1:0.0000};{2:0.0000};0;255;0\n", 0.0, 1.5, 3.0);
            File.WriteAllText(from, ranges);
            using (var host = Start())
            {
                host.Run("_SURFACE S 0,0,0 10,0,1 0,10,2 10,10,3",
                         "k349340", "@cbOperacao=restore_elevations", "@txtArquivo=" + from, "@btnOK",
                         "k349340", "@cbOperacao=save_elevations", "@txtArquivo=" + to, "@btnOK");
                // The saved file uses the platform's line endings, so the expected text is
                // converted before comparing.
                Assert.Equal(ranges.Replace("\n", Environment.NewLine), File.ReadAllText(to));
                // A file that cannot be written was given up without a word.
                Assert.Contains("[MessageBox]", host.Run("k349340", "@cbOperacao=save_elevations", "@txtArquivo=" + Path.Combine(dir, "missing", "saved.elv"), "@btnOK"));
            }
        }

        [Fact]
        public void SomaLay_DrawsTheLengthTablePerLayer()
        {
            using (var host = Start())
            {
                // Layer A has lines of 10 and 20 (2 lines, total 30, mean 15). Layer B has one
                // line of 5.
                host.Run("_PLINE 0,0 10,0 LAYER=A", "_PLINE 0,0 0,20 LAYER=A", "_PLINE 0,0 5,0 LAYER=B", "K5147", "ALL", "@btnOK", "100,100");
                var list = host.Run("_LIST");
                Assert.Contains("| A | 2 | 30.00 | 15.00 |", list);
                Assert.Contains("| B | 1 | 5.00 | 5.00 |", list);
            }
        }

        [Fact]
        public void Vinhaca_JoinsTheChainOnceAndRedrawsTheLinesAlreadyThere()
        {
            using (var host = Start())
            {
                // CONNECTA_LINHAS left the middle segment in play after a join, so it went out in two lines;
                // the lines already on VINHACA were erased and never drawn again.
                host.Run("(setq NOM_LAY_PLANTIO \"PLANTIO\")", "(setq NOM_LAY_MATACAO \"MATACAO\")", "_PLINE 0,50 30,50 LAYER=VINHACA",
                         "_PLINE 12,0 22,0 LAYER=PLANTIO", "_PLINE 0,0 10,0 LAYER=PLANTIO", "_PLINE 24,0 34,0 LAYER=PLANTIO");
                // The three PLANTIO pieces are 2 apart, under MAXDIS 5, so they join into one line
                // from 0 to 34. The line already on VINHACA must remain at length 30.
                host.Run("K51N4464", "ALL", "@nrMAXDIS=5", "@nrMINANG=150", "@nrMAXLEN=100", "@nrMINLEN=15", "@btnOK");
                var vinhaca = All<Polyline>(host).Where(p => p.Layer == "VINHACA").OrderBy(p => p.Length).ToArray();
                Assert.Equal(new[] { 30.0, 34.0 }, vinhaca.Select(p => Math.Round(p.Length, 9)));
                Assert.All(vinhaca, p => Assert.Equal(3, p.ColorIndex));
            }
            using (var host = Start())
            {
                // a joint folded back on itself has the |sin| of a straight one, so the hairpin was joined
                host.Run("(setq NOM_LAY_PLANTIO \"PLANTIO\")", "(setq NOM_LAY_MATACAO \"MATACAO\")", "_PLINE 51,0 41,1 LAYER=PLANTIO", "_PLINE 40,0 50,0 LAYER=PLANTIO");
                // The second piece turns back on the first at the 50/51 joint, so the result must
                // stay two separate lines.
                host.Run("K51N4464", "ALL", "@nrMAXDIS=5", "@nrMINANG=150", "@nrMAXLEN=100", "@nrMINLEN=15", "@btnOK");
                Assert.Equal(2, All<Polyline>(host).Count(p => p.Layer == "VINHACA"));
            }
        }

        [Fact]
        public void OffsetVariavel_DrawsTheRowsOfEachKindOnItsLayer()
        {
            using (var host = Start())
            {
                // picked at a point, so no handle reads as a selection keyword (C, F ...)
                host.Run("(setq NOM_LAY_PLANTIO \"PLANTIO\")", "(setq NOM_LAY_COLHEITA \"COLHEITA\")", "_LAYER PLANTIO", "_LAYER COLHEITA");
                // Handles are captured so the command can be given picks in the form handle@point.
                string field = Handle(host.Run("_PLINE 0,0 100,0 100,100 0,100 CLOSE"));
                string curve = Handle(host.Run("_PLINE 0,0 0,100"));
                // Two PLANTIO rows 10 apart fall at x = 10 and 20. The COLHEITA row, 20 further
                // on, falls at 20 + 20 = 40. The last point picks the side.
                host.Run("k0754r14531", "@nrQTD=2", "@nrESP=10", "@cbTipo=PLANTIO", "@chkRepetir=true", "@btnAdicionar",
                         "@nrQTD=1", "@nrESP=20", "@cbTipo=COLHEITA", "@chkRepetir=true", "@btnAdicionar", "@btnOK", field + "@100,50", curve + "@0,50", "50,50");
                var rows = All<Polyline>(host).Where(p => p.Layer == "PLANTIO" || p.Layer == "COLHEITA")
                    .Select(p => p.Layer + "@" + Math.Round(p.GetPoint2dAt(0).X, 6)).OrderBy(s => s).ToArray();
                // Strings are sorted before comparing, so the order in which rows are drawn does
                // not matter.
                Assert.Equal(new[] { "COLHEITA@40", "PLANTIO@10", "PLANTIO@20" }, rows);
            }
        }

        [Fact]
        public void Manobras_DrawsTheTurnBetweenTwoRows()
        {
            using (var host = Start())
            {
                // The rows lie at y = 0 and y = 20, and the border runs at x = −10.
                string row1 = Handle(host.Run("_PLINE 0,0 100,0")), row2 = Handle(host.Run("_PLINE 0,20 100,20")), border = Handle(host.Run("_PLINE -10,-50 -10,50"));
                host.Run("mam", "@cbTipo=0", "@nrRG=5", "@nrESPT=1", "@btnOK", row1 + "@5,0", row2 + "@5,20", border + "@-10,10");
                // TIPO 0 with 2·RG under the 20 between the rows turns as two quarter turns along the border
                var path = All<Polyline3d>(host).Single();
                Assert.Equal(new Autodesk.AutoCAD.Geometry.Point3d(0, 0, 0), path.StartPoint);
                Assert.Equal(new Autodesk.AutoCAD.Geometry.Point3d(0, 20, 0), path.EndPoint);
                // Two 10-unit legs plus two quarter arcs of radius 5 give 20 + 5π ≈ 35.71, checked
                // to one decimal.
                Assert.Equal(10 + 10 + Math.PI * 5, path.Length, 1);
            }
            using (var host = Start())
            {
                // TIPO 2 at this steep angle becomes TIPO 1 after the radius check, and 2·RG under the gap gave a root of a negative
                string row1 = Handle(host.Run("_PLINE 0,0 100,0")), row2 = Handle(host.Run("_PLINE 0,20 100,20")), border = Handle(host.Run("_PLINE -10,-50 -10,50"));
                host.Run("mam", "@cbTipo=2", "@nrRG=5", "@nrESPT=1", "@btnOK", row1 + "@5,0", row2 + "@5,20", border + "@-10,10");
                Assert.Equal(10 + 10 + Math.PI * 5, All<Polyline3d>(host).Single().Length, 1);
                // a window instead of a pick has no pick point to read
                Assert.DoesNotContain("[exception]", host.Run("mam", "@cbTipo=0", "@nrRG=5", "@nrESPT=1", "@btnOK", "W -1,-1 101,1", row2 + "@5,20", border + "@-10,10"));
            }
        }

        [Fact]
        public void Virgulas_SketchesAtEachPickedPointAndHandsTheListToLisp()
        {
            using (var host = Start())
            {
                host.Run("_SURFACE S 0,0,0 100,0,5 0,100,0 100,100,5");
                // The surface rises 5 over 100 along x, a 5% slope, and the single pick is at
                // 50,50.
                var output = host.Run("k51961145", "@nrR=12", "@nrB=4", "@nrA=3", "@nrC=20", "@nrS=2", "@rbPonto", "@btnOK", "50,50", "");
                Assert.Contains("[lisp] (geometria_virgula)", output);
                Assert.Equal(12.0, Convert.ToDouble(host.Document.GetLispSymbol("RAIO")));
                // 5% across x: the 2% directions 20 units away lie 8 back in x, 18.33 to each side
                string lista = File.ReadAllText(Path.Combine(root, "agrocad", "data", "ltransfer.txt"));
                // The list starts with the picked point, and the next x is 50 − 8.01 ≈ 41.99.
                Assert.Contains("(list (list 50 50)(list 41.99", lista);
                // 50 + 18.327 = 68.327 and 50 − 18.328 = 31.672, one for each side.
                Assert.Contains(" 68.327", lista);
                Assert.Contains(" 31.672", lista);
                Assert.EndsWith("))", lista.Trim());
            }
        }

        [Fact]
        public void Class_PutsTheLayersPolylinesInTheChosenGroup()
        {
            using (var host = Start())
            {
                host.Run("_PLINE 0,0 10,0 10,10 CLOSE LAYER=T1", "_PLINE 20,0 30,0 30,10 CLOSE LAYER=T1", "_PLINE 50,0 60,0 60,10 CLOSE LAYER=T2");
                // Both T1 polylines are put in the group and the T2 polyline is not, so two
                // AGKGROUP lines are expected.
                host.Run("k6145517164640", "@lvGrupos=", "@cbLayers=T1", "@btnLayers");
                var list = host.Run("_LIST");
                Assert.Equal(2, list.Split('\n').Count(l => l.Contains("AGKGROUP")));
            }
        }

        [Fact]
        public void ThematicMap_ColoursEachPolygonByItsClass()
        {
            string shp = Path.Combine(dir, "talhoes.shp");
            var fs = new DotSpatial.Data.FeatureSet(DotSpatial.Topology.FeatureType.Polygon);
            fs.DataTable.Columns.Add("PROD", typeof(double));
            double[] prod = { 1, 2, 10 };
            for (int i = 0; i < prod.Length; i++)
            {
                // Each feature is a triangle 10 units wide, and each is placed 20 units to the
                // right of the one before.
                var c = new[] { new DotSpatial.Topology.Coordinate(i * 20, 0), new DotSpatial.Topology.Coordinate(i * 20 + 10, 0), new DotSpatial.Topology.Coordinate(i * 20 + 10, 10), new DotSpatial.Topology.Coordinate(i * 20, 0) };
                fs.AddFeature(new DotSpatial.Topology.Polygon(c)).DataRow["PROD"] = prod[i];
            }
            fs.SaveAs(shp, true);
            using (var host = Start())
            {
                // k732 asks for an access number that is redacted in this copy: the dialog opens as it would after it
                var form = new MELROVAN.Form1();
                form.Show();
                // Two equal intervals over 1..10 have width 4.5, so the break falls at 5.5.
                var output = host.Run("@nomeArq=" + shp, "@btnCarregar", "@lcampos=PROD", "@paletas=DEFAULT", "@numQuebras=2", "@btnIC", "@btnGMT");
                Assert.Contains("[lisp] LMT", output);
                var hatches = All<Hatch>(host);
                Assert.Equal(3, hatches.Length);
                Assert.All(hatches, h => Assert.Equal("PROD", h.Layer));
                // equal intervals of 1..10: 1 and 2 in the first class (red), 10 in the second (yellow)
                Assert.Equal(new[] { "255,0,0", "255,0,0", "255,255,0" }, hatches.Select(h => h.Color.ColorValue.R + "," + h.Color.ColorValue.G + "," + h.Color.ColorValue.B).OrderBy(s => s).ToArray());
            }
        }

        [Fact]
        public void ThematicMap_DateRangeScansEveryReadRow()
        {
            string shp = Path.Combine(dir, "pontos.shp");
            var fs = new DotSpatial.Data.FeatureSet(DotSpatial.Topology.FeatureType.Point);
            fs.DataTable.Columns.Add("PROD", typeof(double));
            fs.DataTable.Columns.Add("DATA", typeof(string));
            for (int i = 0; i < 4; i++)
            {
                var row = fs.AddFeature(new DotSpatial.Topology.Point(new DotSpatial.Topology.Coordinate(i, 0))).DataRow;
                row["PROD"] = i;
                // PROD runs 0 to 3 and DATA from 01/01/2020 to 04/01/2020.
                row["DATA"] = "0" + (i + 1) + "/01/2020";
            }
            fs.SaveAs(shp, true);
            using (var host = Start())
            {
                var form = new MELROVAN.Form1();
                form.Show();
                // with a reading step of 2 the scan stopped at rows/2, so only the first date was seen
                host.Run("@nomeArq=" + shp, "@btnCarregar", "@lcampos=PROD", "@passoLei=2", "@campoData=DATA");
                // dataATE is a private field, so it is read through reflection.
                var ate = (System.Windows.Forms.DateTimePicker)typeof(MELROVAN.Form1).GetField("dataATE", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(form);
                Assert.Equal(new DateTime(2020, 1, 3), ate.Value);
                // adjusting to ranges with no number in them divided the palette by zero
                Assert.DoesNotContain("[exception]", host.Run("@paletas=DEFAULT", "@chkAjustar=true", "@txtFaixas=;", "@btnFC"));
                MELROVAN.Globais.FATAJU = 1;   // the adjusted colour step stays for the session's next map
            }
        }
    }
}
