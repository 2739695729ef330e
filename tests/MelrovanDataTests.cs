/*
 * Runs the MELROVAN commands end to end. Each test starts a host with the command assembly loaded
 * and feeds it scripted input lines: drawing commands, object-data tables and records, xdata, LISP
 * setq forms and prompt answers. It then checks the resulting entities, LISP symbols, _LIST text
 * or written files. Tests that touch files run inside InFolder, which hands the job a fresh
 * temporary root and deletes it afterwards. Shapefile inputs are built with DotSpatial through Shp
 * and Box, and outputs are reopened with FeatureSet.Open. Every host lives in a using block, so no
 * drawing is shared between tests.
 */
using System;
using System.IO;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Host;
using DotSpatial.Data;
using Xunit;

namespace Tests
{
    /// <summary>MELROVAN's object data, shapefile, block and file jobs, run from their commands in the AutoCAD stand-in.</summary>
    public class MelrovanDataTests
    {
        /// <summary>
        /// Each call creates a separate host; the caller owns it and must dispose of it, which
        /// every test does with a using block.
        /// </summary>
        static Host Start()
        {
            var host = Host.Start();
            // Loading the assembly that holds MELROVAN.PARALELISMO is what lets host.Run accept
            // command names such as k4131 or LIGGG.
            host.Load(typeof(MELROVAN.PARALELISMO).Assembly);
            return host;
        }

        /// <summary>
        /// Lists the entities of the current space in database order, so the indexes and Skip
        /// counts in the tests follow the order in which entities were drawn.
        /// </summary>
        static Entity[] Entities(Host host)
        {
            using (var tr = host.Database.TransactionManager.StartTransaction())
            {
                var ms = (BlockTableRecord)tr.GetObject(host.Database.CurrentSpaceId, OpenMode.ForRead);
                // OfType drops any opened object that is not an Entity instead of throwing; the
                // transaction is never committed because nothing is changed.
                return ms.Cast<ObjectId>().Select(i => tr.GetObject(i, OpenMode.ForRead)).OfType<Entity>().ToArray();
            }
        }

        /// <summary>
        /// Keeps database order, which is why tests can Skip the input polylines to reach the ones
        /// a command drew.
        /// </summary>
        static Polyline[] Polylines(Host host) => Entities(host).OfType<Polyline>().ToArray();

        /// <summary>Runs the job with c:\teltano on a fresh copy of teltano/ (its path handed in).</summary>
        static void InFolder(Action<string> job)
        {
            // A GUID name keeps this folder apart from any other run's.
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            string root = Drives.Use(dir);
            try { job(root); }
            finally
            {
                // Release runs before the delete, and both run even when the job throws, so a
                // failed assertion leaves neither the mapping nor the folder behind.
                Drives.Release();
                Directory.Delete(dir, true);
            }
        }

        /// <summary>
        /// Two closed 100 by 10 strips (y 0 to 10 and 20 to 30) and a point, then table T1 with a
        /// text, a real and an integer field and one record each on handles C, D and E. The strips
        /// take C and D and the point takes E, so the strips carry VAL 1.5 and 7.5 and the point
        /// carries VAL 3.
        /// </summary>
        const string Strips = "_PLINE 0,0 100,0 100,10 0,10 CLOSE\n_PLINE 0,20 100,20 100,30 0,30 CLOSE\n_POINT 5,5,0\n_ODTABLE T1 NAME:CHARACTER VAL:REAL N:INTEGER\n_OD C T1 abc 1.5 3\n_OD D T1 def 7.5 4\n_OD E T1 abc 3 5";

        /// <summary>
        /// Splitting on line feeds hands each line to the host as one input, as if typed in turn.
        /// </summary>
        static string Run(Host host, string lines) => host.Run(lines.Split('\n'));

        [Fact]
        public void FieldToElevation_SetsEachPolylineElevationFromItsRecord()
        {
            using (var host = Start())
            {
                // CAMPO names the source field and TIPOBJ limits the change to polylines, so the
                // point on E is left alone; ALL answers the selection prompt.
                Run(host, Strips + "\n(setq CAMPO \"VAL\")\n(setq TIPOBJ \"LWPOLYLINE\")\nk4131\nALL");
                Assert.Equal(new[] { 1.5, 7.5 }, Polylines(host).Select(p => p.Elevation).ToArray());
            }
        }

        [Fact]
        public void UniqueValues_ListsEachValueOfTheFieldOnce()
        {
            using (var host = Start())
            {
                // VALUN gathers the NAME values abc, def and abc; the check expects each value
                // once and in upper case, so the second abc on E is merged.
                Run(host, Strips + "\n(setq INFO_NOME \"name\")\nVALUN\nALL");
                var list = (TypedValue[])host.Document.GetLispSymbol("LVALVAL");
                // The first element of the returned list is passed over and the next two are
                // compared, which also fixes the order as ABC then DEF.
                Assert.Equal(new object[] { "ABC", "DEF" }, list.Skip(1).Take(2).Select(v => v.Value).ToArray());
            }
        }

        [Fact]
        public void ClassMap_DrawsTheCentreLineOfEachStripInItsClassColour()
        {
            using (var host = Start())
            {
                // Class bounds 0;5;10 pair with colours 1;3;5: VAL 1.5 lies between 0 and 5 and
                // takes colour 1, and VAL 7.5 lies between 5 and 10 and takes colour 3.
                Run(host, Strips + "\n(setq CAMPO \"VAL\")\n(setq TXT_CLASSES \"0;5;10\")\n(setq TXT_LCORES \"1;3;5\")\nk349531\nALL");
                // Skip(2) passes over the two input strips, leaving the drawn centre lines in
                // order.
                var lines = Polylines(host).Skip(2).ToArray();
                // Each centre line starts at half the strip height: y 5 for the strip from 0 to 10
                // and y 25 for the one from 20 to 30.
                Assert.Equal(new[] { (5.0, 1), (25.0, 3) }, lines.Select(p => (p.GetPoint2dAt(0).Y, p.ColorIndex)).ToArray());
                // The point is recoloured as well, because its VAL 3 falls in the first class,
                // colour 1.
                Assert.Equal(1, Entities(host).OfType<DBPoint>().Single().ColorIndex);
            }
        }

        [Fact]
        public void ExportToObjectData_CopiesClientFarmAndFieldIntoTheRecord()
        {
            using (var host = Start())
            {
                // The AGKEXPORT string is split on #, and its first three parts fill CLIENT_NAM,
                // FARM_NAME and FIELD_NAME of the AGKOPSCNTR record on the closed polyline.
                Run(host, "_PLINE 0,0 10,0 10,10 CLOSE\n_ODTABLE AGKOPSCNTR CLIENT_NAM FARM_NAME FIELD_NAME\n_XDATA C AGKEXPORT 1000,Cli#Faz#Tal#G#T\nk09549\nALL");
                Assert.Contains("od AGKOPSCNTR: CLIENT_NAM=Cli, FARM_NAME=Faz, FIELD_NAME=Tal", host.Run("_LIST"));
            }
        }

        [Fact]
        public void JoinByField_LinksPointsInFieldOrderAndBreaksAtGaps()
        {
            using (var host = Start())
            {
                // LIGGG started the run after a gap with its first point twice, and let a lone point join across the gap.
                Run(host, "_ODTABLE P ORD:INTEGER\n_POINT 0,0,0\n_POINT 2,0,0\n_POINT 50,0,0\n_POINT 90,0,0\n_POINT 92,0,0\n_POINT 94,0,0\n" +
                          "_OD C P 1\n_OD D P 2\n_OD E P 3\n_OD F P 4\n_OD 10 P 5\n_OD 11 P 6\n(setq CAMPO \"ORD\")\n(setq TOLDIST 5)\nLIGGG\nALL");
                // Each polyline becomes its vertex X values joined by spaces. With TOLDIST 5 the
                // points at 0 and 2 join. The 48-unit jump to 50 and the 40-unit jump to 90 both
                // break the run, so the lone point at 50 yields no polyline. Handles run in hex,
                // so the fifth and sixth points are 10 and 11.
                var runs = Polylines(host).Select(p => string.Join(" ", Enumerable.Range(0, p.NumberOfVertices).Select(i => p.GetPoint2dAt(i).X))).ToArray();
                Assert.Equal(new[] { "0 2", "90 92 94" }, runs);
            }
        }

        [Fact]
        public void FilterFile_ErasesOrRecoloursTheObjectsWhoseFieldMatches()
        {
            InFolder(root =>
            {
                // Read together with the checks below, the lines give object type, field,
                // operator, an action and a value. Only the strip with VAL 7.5 passes VAL > 5, so
                // it takes colour 4, and the other strip keeps 256 (ByLayer).
                File.WriteAllText(Path.Combine(root, "agrocad", "data", "ltransfer.txt"), "LWPOLYLINE\nVAL\n>\n4\n5\n");
                using (var host = Start())
                {
                    Run(host, Strips + "\nk700700\nALL");
                    Assert.Equal(new[] { 256, 4 }, Polylines(host).Select(p => p.ColorIndex).ToArray());
                    // With action 0 a match is erased instead: NAME = ABC matches the abc record
                    // on C despite the case difference, so only the strip at y 20 is left.
                    File.WriteAllText(Path.Combine(root, "agrocad", "data", "ltransfer.txt"), "LWPOLYLINE\nNAME\n=\n0\nABC\n");
                    host.Run("k700700", "ALL");
                    Assert.Equal(20, Polylines(host).Single().GetPoint2dAt(0).Y);
                }
            });
        }

        [Fact]
        public void CoordinateSystemList_WritesTheCatalogueAsLispLists()
        {
            InFolder(root =>
            {
                using (var host = Start()) host.Run("csyslist");
                var lines = File.ReadAllLines(Path.Combine(root, "agrocad", "data", "COORDINATES.TXT"));
                // The output must have exactly one line for each line of the
                // coordinate_systems.txt catalogue that contains a semicolon.
                Assert.Equal(File.ReadAllLines(Path.Combine(root, "synorel", "config", "coordinate_systems.txt")).Count(l => l.Contains(";")), lines.Length);
                // Each line is indented and holds a LISP list of two quoted strings separated by
                // two spaces.
                Assert.All(lines, l => Assert.Matches("^\\s+\\(list \"[^\"]+\"  \"[^\"]+\"\\)$", l));
            });
        }

        [Fact]
        public void CopyObjectData_CopiesEveryRecordOntoTheNewEntity()
        {
            InFolder(root =>
            {
                // handles.txt lists OLD;NEW handle pairs after a header line; CopiaODS copies the
                // records of each OLD entity onto the NEW one.
                string handles = Path.Combine(root, "agrocad", "data", "handles.txt");
                using (var host = Start())
                {
                    // CopiaODS crashed on an empty handles file, and AtachaTabOD kept only the last record of a table.
                    File.WriteAllText(handles, "OLD;NEW\n");
                    // A second T1 record is attached to C first, so C carries two records; with
                    // only the header line present, the command must finish without an exception.
                    Assert.DoesNotContain("[exception]", Run(host, Strips + "\n_OD C T1 ghi 2 2\nCopiaODS"));
                    // One pair: from the strip C onto the strip D, which already has its own
                    // record.
                    File.WriteAllText(handles, "OLD;NEW\nC;D\n");
                    host.Run("CopiaODS");
                    // The _LIST text is cut between the entry for D and the entry for E, so only
                    // D's records are searched.
                    var d = host.Run("_LIST").Split(new[] { "\nD " }, StringSplitOptions.None)[1].Split(new[] { "\nE " }, StringSplitOptions.None)[0];
                    Assert.Contains("od T1: NAME=abc, VAL=1.5, N=3", d);
                    Assert.Contains("od T1: NAME=ghi, VAL=2, N=2", d);
                }
            });
        }

        [Fact]
        public void PropertiesTable_TagsPolylinesAndTakesFieldCodesFromTheirBlock()
        {
            using (var host = Start())
            {
                // The closed field lies on TALHOES and contains the AREA_DE_TALHAO insert with COD
                // T-07; the open line to the side carries AGKEXPORT. NOM_LAY_TALHOES is given in
                // lower case yet selects layer TALHOES. PZOD's answers are the code 5, ALL and an
                // empty line.
                Run(host, "_LAYER TALHOES\n_BLOCK AREA_DE_TALHAO COD\n_PLINE 0,0 100,0 100,100 0,100 CLOSE LAYER=TALHOES\n_INSERT AREA_DE_TALHAO 50,50 COD=T-07\n" +
                          "_PLINE 200,0 300,0\n_XDATA 12 AGKEXPORT 1000,Cli#Faz#Tal#G#T\n(setq NOM_LAY_TALHOES \"talhoes\")\nPZOD\n5\nALL\n\n");
                var list = host.Run("_LIST");
                // The field takes its code from the block inside it. Its 10000 square units show
                // as AREA=1 and its perimeter of 4 × 100 as LENGTH=400. The trailing comma leaves
                // room for the fields that follow.
                Assert.Contains("od AGKPROPS: CODE=T-07, AREA=1, LENGTH=400, VERTICES=4, ELEVATION=0, LAYER=TALHOES,", list);
                // The open line has no block around it, so it takes the typed code 5, area 0 and
                // length 100. Its client, farm, field, group and type come from its AGKEXPORT
                // parts in upper case.
                Assert.Contains("od AGKPROPS: CODE=5, AREA=0, LENGTH=100, VERTICES=2, ELEVATION=0, LAYER=0, CLIENT=CLI, FARM=FAZ, FIELD=TAL, GROUP=G, TYPE=T, NAME=", list);
                // The code is also stored as a real, group 1040, in AGKPROPS xdata.
                Assert.Contains("xdata AGKPROPS: (1040,5)", list);
            }
        }

        /// <summary>A shapefile of polygons (rings as x,y lists) or, with lines set, of lines.</summary>
        static void Shp(string path, bool lines, params double[][] shapes)
        {
            // Each shape is a flat x,y list, made into one polygon ring or one line string; the
            // feature type of the whole file follows the lines flag.
            var fs = new DotSpatial.Data.FeatureSet(lines ? DotSpatial.Topology.FeatureType.Line : DotSpatial.Topology.FeatureType.Polygon);
            foreach (var xy in shapes)
            {
                // Pairs consecutive numbers into coordinates; the integer division ignores an odd
                // trailing number.
                var c = Enumerable.Range(0, xy.Length / 2).Select(i => new DotSpatial.Topology.Coordinate(xy[2 * i], xy[2 * i + 1])).ToList();
                fs.AddFeature(lines ? (DotSpatial.Topology.IBasicGeometry)new DotSpatial.Topology.LineString(c) : new DotSpatial.Topology.Polygon(c));
            }
            // Overwrite is true, so a file of the same name left from an earlier step is replaced.
            fs.SaveAs(path, true);
        }

        /// <summary>
        /// The four corners counter-clockwise from (x0, y0), without repeating the first; for
        /// example Box(0,0,10,10) is a 10 by 10 square of area 100.
        /// </summary>
        static double[] Box(double x0, double y0, double x1, double y1) => new[] { x0, y0, x1, y0, x1, y1, x0, y1 };

        [Fact]
        public void Overlaps_CountEachAreaOnceAndTheCoveringPolygonOnce()
        {
            InFolder(root =>
            {
                // k051 counted a two-part overlap twice and added the base once per polygon it covers.
                string data = Path.Combine(root, "agrocad", "data");
                // A base square from 0 to 10, and two 2 by 2 squares that overlap each other in a
                // 1 by 1 corner. The fourth ring is a C-shape opening left, of area 32 − 12 = 20,
                // whose arms at y 1 to 3 and 7 to 9 each cross the base's right edge, giving two
                // separate 2 by 2 overlaps.
                Shp(Path.Combine(data, "in.shp"), false, Box(0, 0, 10, 10), Box(2, 2, 4, 4), Box(3, 3, 5, 5),
                    new double[] { 8, 1, 12, 1, 12, 9, 8, 9, 8, 7, 11, 7, 11, 3, 8, 3 });
                // A cancelled prompt handed no path to the shapefile reader, which threw.
                using (var host = Start()) Assert.DoesNotContain("[exception]", host.Run("k051", "ESC"));
                // With the path given, k051 writes its figures to ltransfer.txt and its results to
                // RES_COI and RES_OVL beside the input.
                using (var host = Start()) host.Run("k051", Path.Combine(data, "in.shp"));
                // Each line of ltransfer.txt is parsed as a number and the five are compared in
                // order; 128 equals the sum of the four input areas, 100 + 4 + 4 + 20.
                Assert.Equal(new[] { 3, 128, 9, 100, 100.0 }, File.ReadAllLines(Path.Combine(data, "ltransfer.txt")).Select(double.Parse).ToArray());
                Assert.Single(DotSpatial.Data.FeatureSet.Open(Path.Combine(data, "RES_COI.shp")).Features);
                Assert.Equal(3, DotSpatial.Data.FeatureSet.Open(Path.Combine(data, "RES_OVL.shp")).Features.Count);
            });
        }

        [Fact]
        public void OverlapClip_SavesTheTargetLessTheMappedAreas()
        {
            InFolder(root =>
            {
                string data = Path.Combine(root, "agrocad", "data");
                Shp(Path.Combine(data, "tgt.shp"), false, Box(0, 0, 10, 10));
                Shp(Path.Combine(data, "map.shp"), false, Box(0, 0, 4, 10), Box(8, 0, 12, 10));
                using (var host = Start())
                {
                    // The paths reach the command as LISP symbols: SHPTGT is the target, SHPMAP
                    // the mapped areas and SHPDIF the output.
                    host.Run($"(setq SHPTGT \"{data}/tgt.shp\")", $"(setq SHPMAP \"{data}/map.shp\")", $"(setq SHPDIF \"{data}/dif.shp\")");
                    // k051clip ends by calling the LISP function INSERE_CLIP_OVL, which the host
                    // echoes in its output.
                    Assert.Contains("[lisp] (INSERE_CLIP_OVL)", host.Run("k051clip"));
                }
                // The target's 100 less 40 (x 0 to 4) and 20 (x 8 to 10, the rest lying outside)
                // leaves 40; the 6 is the decimal precision of the comparison.
                Assert.Equal(40, DotSpatial.Data.FeatureSet.Open(Path.Combine(data, "dif.shp")).Features.Single().Area(), 6);
            });
        }

        [Fact]
        public void PlantAndTrackAreas_BufferTheAxesByHalfAMetre()
        {
            InFolder(root =>
            {
                string data = Path.Combine(root, "agrocad", "data");
                // EIXOS_PLANTAS holds one 10-unit line and EIXOS_RASTROS one 20-unit line; kpla
                // and kras buffer them into AREAS_PLANTAS and AREAS_RASTROS.
                Shp(Path.Combine(data, "EIXOS_PLANTAS.SHP"), true, new double[] { 0, 0, 10, 0 });
                Shp(Path.Combine(data, "EIXOS_RASTROS.SHP"), true, new double[] { 0, 5, 20, 5 });
                using (var host = Start()) host.Run("kpla", "kras");
                // A half-unit buffer makes a 10 by 1 band plus two half-discs of radius 0.5, at
                // most 10 + π/4 ≈ 10.785. The lower bound of 10.7 allows for the ends being drawn
                // as polygons.
                Assert.InRange(DotSpatial.Data.FeatureSet.Open(Path.Combine(data, "AREAS_PLANTAS.shp")).Features.Single().Area(), 10.7, 10 + Math.PI / 4);
                Assert.InRange(DotSpatial.Data.FeatureSet.Open(Path.Combine(data, "AREAS_RASTROS.shp")).Features.Single().Area(), 20.7, 20 + Math.PI / 4);
            });
        }

        [Fact]
        public void TrampledPlantings_AreSavedAsThePlantingPolygonsTheTrackCrosses()
        {
            InFolder(root =>
            {
                // kpis never filled its polygons, so every saved shape was empty.
                string shapes = Path.Combine(root, "..", "..", "drive_d", "shapes");
                // The output folder sits two levels above the root, and it must exist before kpis
                // writes OVERLAPS.shp into it.
                Directory.CreateDirectory(shapes);
                using (var host = Start())
                    host.Run("_PLINE 0,-5 5,-5 5,20 0,20 CLOSE LAYER=AREAS_RASTROS", "_PLINE -10,0 10,0 10,2 -10,2 CLOSE LAYER=AREAS_PLANTAS",
                             "_PLINE 20,0 30,0 30,2 20,2 CLOSE LAYER=AREAS_PLANTAS", "kpis");
                var fs = DotSpatial.Data.FeatureSet.Open(Path.Combine(shapes, "OVERLAPS.shp"));
                // The track (x 0 to 5) crosses only the first planting, x −10 to 10 by y 0 to 2,
                // so its area of 20 × 2 = 40 is saved; the planting at x 20 to 30 is left out.
                Assert.Equal(40, fs.Features.Single().Area(), 6);
            });
        }

        [Fact]
        public void PlantingRows_FillTheFieldFromBothEdgeLines()
        {
            using (var host = Start())
            {
                // The layer takes handle C, so D picks the field outline, and E F picks the two
                // edge lines: the bottom one level at y 5 and the top one sloping from y 36 to 34.
                // CAN_EIXOS and NOM_LAY_PLANTIO come in as LISP symbols.
                host.Run("_LAYER PLANTIO", "_PLINE 0,0 100,0 100,40 0,40 CLOSE", "_PLINE 0,5 100,5", "_PLINE 0,36 100,34",
                         "(setq CAN_EIXOS 3)", "(setq NOM_LAY_PLANTIO \"PLANTIO\")", "k31399", "D", "E F");
                var rows = Polylines(host).Where(p => p.Layer == "PLANTIO").ToArray();
                // No closed polyline may remain afterwards, the field outline included.
                Assert.DoesNotContain(Polylines(host), p => p.Closed);
                // Only level rows 100 long are kept, which leaves out the rows that follow the
                // sloping top line. From the bottom line at y 5 the rows lie 3 apart: 2 below it,
                // then 8, 11, 14 and 17 above it.
                Assert.Equal(new[] { 2.0, 8, 11, 14, 17 }, rows.Where(p => Math.Abs(p.Length - 100) < 1e-6 && p.GetPoint2dAt(0).Y == p.GetPoint2dAt(1).Y).Select(p => p.GetPoint2dAt(0).Y).OrderBy(y => y).ToArray());
                // A three-vertex row starting near y 31 shows that rows are also drawn from the
                // top line.
                Assert.Contains(rows, p => p.NumberOfVertices == 3 && Math.Abs(p.GetPoint2dAt(0).Y - 31) < 0.01);
            }
        }

        [Fact]
        public void BlockElevation_LiftsEachInsertToItsAttributeAndMarksAPoint()
        {
            using (var host = Start())
            {
                // Block COTA has the attributes ID and Z, and the Z value 12,5 uses a decimal
                // comma that must be read as 12.5. The first answer after ALL is a field number,
                // and N ends the run.
                host.Run("_BLOCK COTA ID Z", "_INSERT COTA 10,20 ID=1 Z=12,5", "k3156", "ALL", "1", "1", "N");
                // The insert is lifted to the attribute value, and a point is placed at its
                // position at that height.
                Assert.Equal(12.5, Entities(host).OfType<BlockReference>().Single().Position.Z);
                Assert.Equal(new Autodesk.AutoCAD.Geometry.Point3d(10, 20, 12.5), Entities(host).OfType<DBPoint>().Single().Position);
                // A field number that is not a number escaped the command unreported.
                var output = host.Run("k3156", "ALL", "Z", "1", "N");
                // The error text reaches the output as a message, and the absence of an
                // [exception] marker shows that nothing left the command.
                Assert.Contains("Exception: ", output);
                Assert.DoesNotContain("[exception]", output);
            }
        }

        [Fact]
        public void VehicleFlow_PlacesAnArrowEverySpacingAlongThePath()
        {
            using (var host = Start())
            {
                // Block SETA-ENT must exist before the command can insert it. The path is picked
                // as 0,0, 25,0 and 25,10, ESC ends the picking, and 10 is the spacing.
                host.Run("_BLOCK SETA-ENT", "k1061571c4", "phNSJC", "E", "10", "0,0", "25,0", "25,10", "ESC");
                var arrows = Entities(host).OfType<BlockReference>().ToArray();
                // Arrows fall every 10 units of path length: at 10 and 20 on the first leg, and at
                // 30, which is 5 up the second leg at (25, 5). The path is 35 long, so no fourth
                // arrow fits.
                Assert.Equal(new[] { (10.0, 0.0), (20, 0), (25, 5) }, arrows.Select(b => (b.Position.X, b.Position.Y)).ToArray());
                Assert.All(arrows, b => Assert.Equal(("SETA-ENT", 5.0), (b.Name, b.ScaleFactors.X)));
            }
        }

        [Fact]
        public void BlockScale_ScalesFieldBlocksAndTheirAttributes()
        {
            using (var host = Start())
            {
                // Only the insert on layer area_de_talhao is scaled by 3; the other insert stays
                // at 1.
                host.Run("_LAYER area_de_talhao", "_BLOCK AREA_DE_TALHAO COD", "_INSERT AREA_DE_TALHAO 50,50 COD=7 LAYER=area_de_talhao", "_INSERT AREA_DE_TALHAO 0,0 COD=8", "scnt", "ALL", "3");
                var blocks = Entities(host).OfType<BlockReference>().ToArray();
                Assert.Equal(new[] { 3.0, 1 }, blocks.Select(b => b.ScaleFactors.X).ToArray());
                // The attribute keeps its value, and its position scales about the insertion
                // point: one unit below becomes three, so (50, 49) moves to (50, 47).
                Assert.Contains("attribute COD=\"7\"", host.Run("_LIST"));
                // A left-justified attribute one unit below the insertion point was left where it stood.
                using (var tr = host.Database.TransactionManager.StartTransaction())
                    Assert.Equal(new Autodesk.AutoCAD.Geometry.Point3d(50, 47, 0), ((AttributeReference)tr.GetObject(blocks[0].AttributeCollection[0], OpenMode.ForRead)).Position);
            }
        }

        [Fact]
        public void KmlFiles_AreHandedToTheLispLayerAsAList()
        {
            using (var host = Start())
            {
                // The two paths are joined by a semicolon; the command splits them into the LISP
                // list lkmls and then calls inserir_kmls.
                Assert.Contains("[lisp] (inserir_kmls)", host.Run("k130315", "@/tmp/a.kml;/tmp/b.kmz"));
                // Skip(1) passes the list's first element before the two paths are compared.
                Assert.Equal(new object[] { "/tmp/a.kml", "/tmp/b.kmz" }, ((TypedValue[])host.Document.GetLispSymbol("lkmls")).Skip(1).Take(2).Select(v => v.Value).ToArray());
            }
        }

        [Fact]
        public void CarZip_EmptiesTheDataFolderAndUnpacksTheInnerShapefiles()
        {
            InFolder(root =>
            {
                // Both zips are built in the root's parent, outside the data folder, so emptying
                // that folder cannot remove them.
                string data = Path.Combine(root, "agrocad", "data"), zip = Path.Combine(root, "..", "car.zip"), inner = Path.Combine(root, "..", "AREA.zip");
                File.WriteAllText(Path.Combine(data, "old.txt"), "x");
                // AREA.zip holds two small files named as a shapefile pair; each file's content is
                // just its own name.
                using (var z = System.IO.Compression.ZipFile.Open(inner, System.IO.Compression.ZipArchiveMode.Create))
                    foreach (string n in new[] { "AREA_IMOVEL.shp", "AREA_IMOVEL.dbf" })
                        using (var w = new StreamWriter(z.CreateEntry(n).Open())) w.Write(n);
                // car.zip wraps AREA.zip, so K6492 has to unpack two levels to reach the
                // shapefile.
                using (var z = System.IO.Compression.ZipFile.Open(zip, System.IO.Compression.ZipArchiveMode.Create))
                    System.IO.Compression.ZipFileExtensions.CreateEntryFromFile(z, inner, "AREA.zip");
                using (var host = Start())
                    Assert.Contains("[lisp] (ishpcar)", host.Run("K6492", "@" + zip));
                // old.txt is gone, so the folder was emptied first. The ordinal sort puts
                // upper-case names before lower-case ones, which fixes the expected order.
                Assert.Equal(new[] { "AREA_IMOVEL.dbf", "AREA_IMOVEL.shp", "ltransfer.txt", "temp.zip" }, Directory.GetFiles(data).Select(Path.GetFileName).OrderBy(n => n, StringComparer.Ordinal).ToArray());
                // ltransfer.txt names the unpacked .shp under c:\teltano as written, not under the
                // temporary folder that path maps to.
                Assert.Equal(new[] { @"c:\teltano\AgroCAD\data\AREA_IMOVEL.shp" }, File.ReadAllLines(Path.Combine(data, "ltransfer.txt")));
            });
        }

        [Fact]
        public void EpsgWriter_StoresTheCodeInTheNamedObjectsDictionary()
        {
            using (var host = Start())
            {
                // GFEPSGWRITER put an Int64 into the Int32 code and disposed of the drawing's database.
                host.Run("(setq EPSG 31982)", "GFEPSGWRITER");
                using (var tr = host.Database.TransactionManager.StartTransaction())
                {
                    var nod = (DBDictionary)tr.GetObject(host.Database.NamedObjectsDictionaryId, OpenMode.ForRead);
                    var rec = (Xrecord)tr.GetObject(nod.GetAt("AGE_CS"), OpenMode.ForRead);
                    // The boxed int 31982 equals the stored value only when that value is an
                    // Int32, so a long stored there fails the check. Single also requires the
                    // Xrecord to hold exactly one value, and opening the dictionary at all shows
                    // the database is still usable.
                    Assert.Equal(31982, rec.Data.AsArray().Single().Value);
                }
            }
        }

        [Fact]
        public void DivideArea_CutsTheFieldIntoStripsOfTheTargetArea()
        {
            using (var host = Start())
            {
                // Handle C is the 100 by 100 field, and the base line runs along its bottom edge
                // from (0,0) to (100,0).
                host.Run("_PLINE 0,0 100,0 100,100 0,100 CLOSE", "(setq ATOT 10000)", "(setq XP1 0)", "(setq YP1 0)", "(setq XP2 100)", "(setq YP2 0)",
                         "(setq HND \"C\")", "k61549", "@btnDividir");
                // Skip(1) passes the field. The expected areas fit a target of 10000 / 3 ≈ 3333.3
                // reached in 1-unit steps of 100: 33 steps give 3300 and a 34th would overshoot.
                // Three strips of 3300 therefore leave a last piece of 100.
                Assert.Equal(new[] { 3300.0, 3300, 3300, 100 }, Polylines(host).Skip(1).Select(p => Math.Round(p.Area, 6)).ToArray());
            }
        }

        [Fact]
        public void DivideArea_StepsIntoAFieldBelowTheBaseLineAndStopsAtTheTarget()
        {
            using (var host = Start())
            {
                // the base line is the top edge, through the first vertex; one 1-unit step (300) passes 0.5 ha from 4800
                host.Run("_PLINE 0,100 0,0 300,0 300,100 CLOSE", "(setq ATOT 30000)", "(setq XP1 0)", "(setq YP1 100)", "(setq XP2 300)", "(setq YP2 100)",
                         "(setq HND \"C\")", "k61549", "@nrDivisoes=6", "@btnDividir");
                // Six divisions of 30000 make a target of 5000, and whole 300-area steps go from
                // 4800 to 5100. Areas between 5000 and 5003 show that the final step is shortened
                // to the target rather than taken whole.
                var areas = Polylines(host).Skip(1).Select(p => p.Area).ToArray();
                Assert.Equal(6, areas.Length);
                Assert.All(areas.Take(5), a => Assert.InRange(a, 5000, 5003));
            }
        }

        [Fact]
        public void SplitByVertexCount_KeepsTheClosingSideOfAClosedOutline()
        {
            using (var host = Start())
            {
                host.Run("_PLINE 0,0 10,0 10,10 0,10 CLOSE", "(setq NRVERT 3)", "dvpdnt", "ALL");
                // NRVERT 3 cuts the closed square into three-vertex pieces: (0,0) to (10,10)
                // through (10,0), and (10,10) back to (0,0) through (0,10), whose last side is the
                // closing one. Each piece is 20 long.
                Assert.Equal(new[] { 20.0, 20 }, Polylines(host).Select(p => p.Length).ToArray());
            }
        }

        [Fact]
        public void ExtendToBoundary_AddsTheBoundaryHitsOffTheLineAtItsEnds()
        {
            using (var host = Start())
            {
                // the layer takes handle C, which a selection prompt reads as Crossing
                host.Run("_LAYER L1", "_PLINE 0,0 10,0 10,10 0,10 CLOSE", "_PLINE 5,2 5,8", "beto", "D", "E");
                // D is the square boundary and E the inner line; the line keeps its own vertices
                // and gains the boundary hits (5,0) before them and (5,10) after them.
                var line = Polylines(host)[1];
                Assert.Equal(new[] { "(5,0)", "(5,2)", "(5,8)", "(5,10)" }, Enumerable.Range(0, line.NumberOfVertices).Select(i => line.GetPoint2dAt(i).ToString()).ToArray());
            }
        }

        [Fact]
        public void LoadLanguage_ReadsTheTranslationsOfTheUserLanguage_WithTheirBreaksAndTabs()
        {
            using (var host = Start())
            {
                // the start loaded them already: forget them first
                AGK_Translation_Loader.I18n.LoadTranslations(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N")));
                // AGKDNETLOADLANG reloads the translations for the user's language after loading
                // from a fresh, nonexistent folder has cleared them.
                host.Run("AGKDNETLOADLANG");
            }
            // I18n is static, so the text can still be read after the host is disposed; the
            // expected value holds a real line break before the key and a tab after it.
            Assert.Equal("\n@SYNOREL_011\t", AGK_Translation_Loader.I18n.TXT("@SYNOREL_011"));
        }

        [Fact]
        public void PointMonitor_ShowsTheExportDataUnderTheCursorUntilDetached()
        {
            using (var host = Start())
            {
                // SMONITOR attaches a point monitor; the polyline's AGKEXPORT holds client, farm,
                // field, group and type.
                host.Run("_PLINE 0,0 10,0", "_XDATA C AGKEXPORT 1000,Cli#Faz#Tal#G#BEX", "SMONITOR");
                // Hovering at 5,1, just above the line, gives a tooltip with the first four parts,
                // each after its own text key and ending in a line break.
                Assert.Contains("[tooltip] @f1_string23@f1_string32Cli\n@f1_string33Faz\n@f1_string34Tal\n@f1_string35G\n", host.Run("_HOVER 5,1"));
                // After XMONITOR, the same hover shows no client name.
                Assert.DoesNotContain("Cli", host.Run("XMONITOR", "_HOVER 5,1"));
            }
        }

        [Fact]
        public void ExportIds_TurnTheAgkIdRecordIntoExportAndDataXdata()
        {
            using (var host = Start())
            {
                // The layer takes handle C, so the line is D, and its AGKID record holds six
                // #-separated parts.
                host.Run("_LAYER L1", "_LINE 0,0 10,0 LAYER=L1", "_ODTABLE IDS AGKID", "_OD D IDS Cli#Faz#Tal#G#BEX#Nome", "GID", "ALL");
                var pl = Polylines(host).Single();
                // GID replaces the line with a polyline of the same layer and length.
                Assert.Equal(("L1", 10.0), (pl.Layer, pl.Length));
                Assert.Empty(Entities(host).OfType<Line>());
                Assert.Contains("xdata AGKEXPORT: (1000,Cli#Faz#Tal#G#BEX)", host.Run("_LIST"));
                // The first five parts go to AGKEXPORT, and the sixth part, Nome, ends the AGKDATA
                // string after three fixed parts.
                Assert.Contains("xdata AGKDATA: (1000,0.0000#S#0#Nome)", host.Run("_LIST"));
            }
        }

        [Fact]
        public void ExportFilter_PicksThePolylinesOfTheClientFarmAndField()
        {
            using (var host = Start())
            {
                // The filter values are given in upper case while the xdata holds lower case, so
                // matching ignores case; only D has the field t2.
                host.Run("_PLINE 0,0 10,0", "_PLINE 0,5 10,5", "_XDATA C AGKEXPORT 1000,cli#faz#t1#G#BEX", "_XDATA D AGKEXPORT 1000,cli#faz#t2#G#BEX",
                         "(setq AGK_CLI \"CLI\")", "(setq AGK_FAZ \"\")", "(setq AGK_TAL \"T2\")");
                // k711100 leaves its result in the pickfirst set, which the host prints.
                Assert.Contains("[pickfirst] D", host.Run("k711100"));
            }
        }

        [Fact]
        public void NameLabels_WriteTheDataNameAtTheMiddleOfEachPolyline()
        {
            using (var host = Start())
            {
                // The label text is the last AGKDATA part in upper case, and 2 is the height typed
                // in.
                host.Run("_PLINE 0,0 0,10", "_XDATA C AGKDATA 1000,0#S#0#talhao1", "LNOM", "ALL", "2");
                var label = Entities(host).OfType<DBText>().Single();
                // The polyline from (0,0) to (0,10) has its middle at (0,5), and the label is
                // aligned there.
                Assert.Equal(("TALHAO1", 2.0, 0.0, 5.0), (label.TextString, label.Height, label.AlignmentPoint.X, label.AlignmentPoint.Y));
            }
        }

        [Fact]
        public void Reclassify_RenamesClientFarmAndFieldDownTheHierarchy()
        {
            using (var host = Start())
            {
                host.Run("_PLINE 0,0 10,0", "_PLINE 0,5 10,5", "_XDATA C AGKEXPORT 1000,a#f#t#G#BEX", "_XDATA D AGKEXPORT 1000,a#g#t#G#BEX",
                         "(setq CLI_ORI \"a\")", "(setq CLI_NOV \"B\")", "(setq FAZ_ORI \"f\")", "(setq FAZ_NOV \"F2\")", "(setq TAL_ORI \"t\")", "(setq TAL_NOV \"T2\")", "k961677", "ALL");
                var list = host.Run("_LIST");
                // C matches the client, farm and field, so all three are renamed.
                Assert.Contains("(1000,B#F2#T2#G#BEX)", list);
                // D matches only the client. Its farm g is not f, so neither its farm nor its
                // field t is renamed, even though t matches TAL_ORI.
                Assert.Contains("(1000,B#g#t#G#BEX)", list);
            }
        }

        [Fact]
        public void HarvesterMidlines_DrawTheCentreOfEachPairWithTheStepFromLisp()
        {
            using (var host = Start())
            {
                // Without the STEP symbol (set by the LISP layer) the command stops on a null reference.
                host.Run("_PLINE 0,0 100,0", "_PLINE 0,5 100,5", "(setq STEP 1)", "k601211n", "ALL", "2", "@Yes");
                var mid = Polylines(host).Last();
                // The midline of the rows at y 0 and y 5 lies at y 2.5, and its ends come out at x
                // 0.1 and 99.9. Rounding to nine places drops floating-point noise.
                Assert.Equal((0.1, 2.5, 99.9), (Math.Round(mid.GetPoint2dAt(0).X, 9), mid.GetPoint2dAt(0).Y, Math.Round(mid.GetPoint2dAt(1).X, 9)));
            }
        }

        [Fact]
        public void CoverageAxes_RunAlongTheMiddleOfEachStrip()
        {
            using (var host = Start())
            {
                // The axes go on layer AXS COVERAGES: without that layer in the drawing nothing is drawn.
                host.Run("_LAYER AXS COVERAGES", "_PLINE 0,0 100,0 100,10 0,10 CLOSE", "k6512", "ALL", "@No");
                // Single fails if the axis is absent or drawn twice; @No answers the last
                // question.
                var axis = Polylines(host).Single(p => p.Layer == "AXS COVERAGES");
                // The 10-unit-wide strip gives an axis at y 5 that runs the full 100 units.
                Assert.Equal((0.0, 5.0, 100.0, 5.0), (axis.GetPoint2dAt(0).X, axis.GetPoint2dAt(0).Y, axis.GetPoint2dAt(1).X, axis.GetPoint2dAt(1).Y));
            }
        }

        [Fact]
        public void RateField_IsCopiedIntoTheRateXdata()
        {
            using (var host = Start())
            {
                // A real field has no text value, so its rate was lost.
                host.Run("_PLINE 0,0 10,0", "_PLINE 0,5 10,5", "_PLINE 0,9 10,9", "_ODTABLE R TAXA", "_OD C R 2.5", "_ODTABLE N TAXA:REAL", "_OD D N 3.5",
                         "(setq CAMPO \"taxa\")", "k4367x", "ALL");
                // TAXA is a text field in table R and a real field in table N, and CAMPO names it
                // in lower case. The third polyline has no record and must get no AGKFXR xdata,
                // hence the count of two.
                var list = host.Run("_LIST");
                Assert.Contains("xdata AGKFXR: (1040,2.5)", list);
                Assert.Contains("xdata AGKFXR: (1040,3.5)", list);
                Assert.Equal(2, list.Split('\n').Count(l => l.Contains("AGKFXR")));
            }
        }

        [Fact]
        public void LayerFilter_AgrocadIsAddedOnceAndMadeCurrent()
        {
            using (var host = Start())
            {
                // The second run must not add a second AGROCAD filter.
                host.Run("FILTROLAYERSAGROCAD", "FILTROLAYERSAGROCAD");
                var tree = host.Database.LayerFilters;
                // The filter keeps layers whose transparency is 0.
                Assert.Equal(("AGROCAD", "TRANSPARENCY==\"0\""), (tree.Current.Name, tree.Current.FilterExpression));
                Assert.Single(tree.Root.NestedFilters.Cast<Autodesk.AutoCAD.LayerManager.LayerFilter>(), f => f.Name == "AGROCAD");
            }
        }

        [Fact]
        public void CoveragePoints_AlternateTheirOffsetFromLineToLine()
        {
            using (var host = Start())
            {
                // k60545a built its LWPOLYLINE filter but selected without it.
                var output = host.Run("_LINE 0,50 10,50", "_PLINE 0,0 10,0", "_PLINE 10,3 0,3", "(setq VDES 2)", "(setq ESP 5)", "k60545a", "ALL", "0,0");
                Assert.Contains("3 found, 1 filtered out", output);
                var pts = Entities(host).OfType<DBPoint>().Select(p => (p.Position.X, p.Position.Y)).ToArray();
                // With the LINE filtered out, two polylines remain, with spacing 5. The first gets
                // points at x 0, 5 and 10. The second, though drawn from x 10 to 0, starts 2 in
                // (VDES) and gets points at x 2 and 7 on y 3.
                Assert.Equal(new[] { (0.0, 0.0), (5, 0), (10, 0), (2, 3), (7, 3) }, pts);
            }
        }

        [Fact]
        public void PointPaths_JoinNearestPointsAndBreakAtTheMaximumDistance()
        {
            using (var host = Start())
            {
                // Points are chained to their nearest neighbour up to a gap of 20: 0 to 5 to 10,
                // then the 90-unit jump to 100 breaks the path, and 100 to 108 forms the second
                // path.
                host.Run("_POINT 0,0,0", "_POINT 10,0,0", "_POINT 5,0,0", "_POINT 100,0,0", "_POINT 108,0,0", "K11649075", "ALL", "20");
                var runs = Polylines(host).Select(p => string.Join(" ", Enumerable.Range(0, p.NumberOfVertices).Select(i => p.GetPoint2dAt(i).X))).ToArray();
                Assert.Equal(new[] { "0 5 10", "100 108" }, runs);
            }
        }

        [Fact]
        public void RunLengthReport_SumsTheLengthsOfEachField()
        {
            // The CSV goes straight to the temp folder, so no InFolder root is needed; the finally
            // block deletes it.
            string csv = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".csv");
            try
            {
                using (var host = Start())
                    host.Run("_PLINE 0,0 10,0", "_PLINE 0,5 30,5", "_PLINE 0,9 5,9", "_XDATA C AGKEXPORT 1000,c#f#t1#G#BEX", "_XDATA D AGKEXPORT 1000,c#f#t1#G#BEX",
                             "_XDATA E AGKEXPORT 1000,c#f#t2#G#BEX", "RTM", "ALL", "@" + csv);
                // Field t1 has C (10) and D (30): count 2, total 40.00 and mean 20.00. t2 has only
                // E, at 5.00. Names are upper-cased, and lengths use a point with two decimals.
                Assert.Equal(new[] { "Cliente;Fazenda;Talhão;Qtd;Cmp Total;Cmp Médio", "C;F;T1;2;40.00;20.00", "C;F;T2;1;5.00;5.00" }, File.ReadAllLines(csv));
            }
            finally { File.Delete(csv); }
        }

        [Fact]
        public void PolylineToSpline_ReplacesEachPolylineBySplineOnItsLayer()
        {
            using (var host = Start())
            {
                host.Run("_LAYER EIXOS", "_PLINE 0,0 10,5 20,0 LAYER=EIXOS", "k9125", "ALL");
                Assert.Empty(Polylines(host));
                var spline = Entities(host).OfType<Spline>().Single();
                // The polyline is gone, and the spline keeps its layer and ends where the polyline
                // ended, at (20,0).
                Assert.Equal(("EIXOS", new Autodesk.AutoCAD.Geometry.Point3d(20, 0, 0)), (spline.Layer, spline.EndPoint));
            }
        }

        [Fact]
        public void ColourTracks_BufferEachLineIntoABandOfTheGivenWidth()
        {
            using (var host = Start())
            {
                host.Run("_PLINE 0,0 10,0", "ZCOR", "ALL", "2");
                var band = Polylines(host).Single(p => p.Layer == "COLOR TRACKS");
                // With width 2, the 10-unit line becomes a closed band of 10 × 2 = 20 on layer
                // COLOR TRACKS; an area of exactly 20 means the ends are flat, not rounded.
                Assert.Equal((true, 20.0), (band.Closed, Math.Round(band.Area, 9)));
                Assert.Contains("(1000,0#S#-501#TRACKS)", host.Run("_LIST"));
            }
        }

        [Fact]
        public void FieldDrawings_AreSavedOnePerFieldWithOnlyItsObjects()
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                using (var host = Start())
                {
                    // XCFT takes a base path and @No, and writes one drawing per field into the
                    // folder, named from the client, farm and field in upper case.
                    host.Run("_PLINE 0,0 10,0", "_PLINE 0,5 30,5", "_XDATA C AGKEXPORT 1000,c#f#t1#G#BEX", "_XDATA D AGKEXPORT 1000,c#f#t2#G#BEX", "XCFT", "@" + Path.Combine(dir, "x"), "@No");
                    // the erasing is never committed, so the open drawing keeps every field
                    Assert.Equal(new[] { 10.0, 30 }, Polylines(host).Select(p => p.Length).OrderBy(l => l).ToArray());
                }
                // C#F#T1.dwg should hold only the 10-unit line, and C#F#T2.dwg only the 30-unit
                // one.
                foreach (var (file, length) in new[] { ("C#F#T1.dwg", 10.0), ("C#F#T2.dwg", 30.0) })
                {
                    // No default drawing and no document, so ReadDwgFile can fill the database
                    // from the saved file.
                    var db = new Database(false, true);
                    db.ReadDwgFile(Path.Combine(dir, file), FileShare.Read, true, "");
                    using (var tr = db.TransactionManager.StartTransaction())
                    {
                        var ms = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead);
                        // Every model-space object is cast to Polyline, and Single requires
                        // exactly one.
                        Assert.Equal(length, ms.Cast<ObjectId>().Select(i => (Polyline)tr.GetObject(i, OpenMode.ForRead)).Single().Length);
                    }
                }
            }
            finally { Directory.Delete(dir, true); }
        }

        [Fact]
        public void Crossings_MarkEachCrossingOnceEvenWhenTheirCoordinatesRunTogether()
        {
            using (var host = Start())
            {
                // k166ru2433 keyed crossings by X and Y without a separator, so (12, 345) hid (123, 45).
                host.Run("_LAYER A", "_PLINE 12,300 12,400 LAYER=A", "_PLINE 0,345 200,345", "_PLINE 123,0 123,100 LAYER=A", "_PLINE 0,45 200,45", "k166ru2433", "ALL", "Não");
                var pts = Entities(host).OfType<DBPoint>().Select(p => (p.Position.X, p.Position.Y)).OrderBy(p => p.X).ToArray();
                // Points are sorted by X before the comparison, so the order in which crossings
                // are found does not matter; Não answers the last prompt.
                Assert.Equal(new[] { (12.0, 345.0), (123, 45) }, pts);
            }
        }

        [Fact]
        public void Manoeuvres_JoinTheEndsOfNeighbouringRowsAlternately()
        {
            using (var host = Start())
            {
                host.Run("_PLINE 0,0 100,0", "_PLINE 0,5 100,5", "_PLINE 0,10 100,10", "mn1", "ALL");
                var turns = Polylines(host).Skip(3).ToArray();
                // Skip(3) passes the three rows. The turns alternate ends: first the right ends of
                // rows one and two at x 100, then the left ends of rows two and three at x 0.
                Assert.Equal(new[] { ((100.0, 0.0), (100.0, 5.0)), ((0, 5), (0, 10)) },
                    turns.Select(p => ((p.StartPoint.X, p.StartPoint.Y), (p.EndPoint.X, p.EndPoint.Y))).ToArray());
                // Each turn is a polyline of five vertices.
                Assert.All(turns, p => Assert.Equal(5, p.NumberOfVertices));
            }
        }

        [Fact]
        public void OverlappingFields_AreColouredAndHatched()
        {
            using (var host = Start())
            {
                host.Run("_PLINE 0,0 100,0 100,100 0,100 CLOSE", "_PLINE 0,0 100,0 100,100 0,100 CLOSE", "_PLINE 200,0 300,0 300,100 200,100 CLOSE", "k589", "ALL");
                // The two identical squares overlap, so both take colour 3; the square at x 200
                // touches neither and keeps 256.
                Assert.Equal(new[] { 3, 3, 256 }, Polylines(host).Select(p => p.ColorIndex).ToArray());
                // One hatch fills the shared area, 100 × 100 = 10000.
                Assert.Equal(10000, Entities(host).OfType<Hatch>().Single().Area, 6);
            }
        }

        [Fact]
        public void LineLengthsPerField_AreTabulatedUnderTheFieldCode()
        {
            using (var host = Start())
            {
                // k5034r14r6 measured only the first part of a line that leaves and re-enters the field.
                host.Run("_BLOCK AREA_DE_TALHAO COD", "_PLINE 0,0 100,0 100,100 70,100 70,30 30,30 30,100 0,100 CLOSE", "_INSERT AREA_DE_TALHAO 15,15 COD=T1",
                         "_PLINE -10,20 110,20", "_PLINE -10,60 110,60", "(setq LRG 2)", "k5034r14r6", "E", "LAST 2", "500,500");
                // The field has a notch from x 30 to 70 reaching down to y 30. The line at y 20
                // crosses the whole field, and the line at y 60 lies inside it twice, from x 0 to
                // 30 and from 70 to 100. The row shows 2 lines, their total length, the LRG value
                // 2, total × 2 / 10000 (160.06 → 0.0320), then the mean 80.03 and 80.03 × 2 /
                // 10000 → 0.0160.
                Assert.Contains("| T1 | 2 | 160.06 | 2.00 | 0.0320 | 80.03 | 0.0160 |", host.Run("_LIST"));
            }
            using (var host = Start())
            {
                // A code that names two outlines put its row in the table twice.
                host.Run("_BLOCK AREA_DE_TALHAO COD", "_PLINE 0,0 100,0 100,100 0,100 CLOSE", "_INSERT AREA_DE_TALHAO 15,15 COD=T1", "_PLINE 200,0 300,0 300,100 200,100 CLOSE",
                         "_INSERT AREA_DE_TALHAO 215,15 COD=T1", "_PLINE -10,20 110,20", "_PLINE -10,60 110,60", "(setq LRG 2)", "k5034r14r6", "W -5,-5 320,120", "LAST 2", "500,500");
                // A window around both squares selects both outlines coded T1, and the table must
                // still hold one T1 row.
                Assert.Single(System.Text.RegularExpressions.Regex.Matches(host.Run("_LIST"), @"\| T1 \|"));
            }
        }

        [Fact]
        public void InnerLines_AreCutAtTheFieldOutline()
        {
            using (var host = Start())
            {
                // The layer takes handle C, so D picks the square outline and LAST 2 picks the two
                // lines.
                host.Run("_LAYER X", "_PLINE 0,0 100,0 100,100 0,100 CLOSE", "_PLINE -10,20 110,20", "_PLINE -10,60 50,60", "k791311n", "D", "LAST 2");
                var cut = Polylines(host).Skip(1).Select(p => (p.StartPoint.X, p.EndPoint.X)).ToArray();
                // The line at y 20 is cut to x 0 to 100. The line at y 60 ends inside at x 50,
                // keeps that end and loses only the part left of x 0.
                Assert.Equal(new[] { (0.0, 100.0), (0, 50) }, cut);
            }
        }

        [Fact]
        public void Grouping_JoinsOutlinesCloserThanTheBufferIntoOneShape()
        {
            InFolder(root =>
            {
                using (var host = Start())
                    host.Run("_PLINE 0,0 10,0 10,10 0,10 CLOSE", "_PLINE 30,0 40,0 40,10 30,10 CLOSE", "_PLINE 200,0 210,0 210,10 200,10 CLOSE", "agru", "ALL");
                // agru writes its result to agrocad/data/resultado.shp under the root.
                var shape = FeatureSet.Open(Path.Combine(root, "agrocad", "data", "resultado.shp")).Features.Single();
                // The squares at x 0 and 30 lie 20 apart and end up in one part, while the one at
                // x 200 stays separate, so the single feature has two geometries. An area of 400
                // to 500 exceeds the 300 of the three squares because the buffer is included.
                Assert.Equal(2, shape.NumGeometries);
                Assert.InRange(shape.Area(), 400, 500);
            });
        }

        [Fact]
        public void RoadAxes_RunMidwayBetweenNeighbouringOutlines()
        {
            InFolder(root =>
            {
                // agkpllism.txt supplies the command's settings as one semicolon-separated line.
                File.WriteAllText(Path.Combine(root, "agrocad", "data", "agkpllism.txt"), "2;2;5;15;0.5\n");
                using (var host = Start())
                {
                    host.Run("_PLINE 0,0 100,0", "_PLINE 0,10 100,10", "xcarr", "ALL");
                    var axis = Polylines(host).Skip(2).Single();
                    // The lines at y 0 and y 10 give an axis of 19 vertices, all at y 5 midway
                    // between them, with a length of 90.
                    Assert.Equal((19, 90.0), (axis.NumberOfVertices, Math.Round(axis.Length, 9)));
                    Assert.All(Enumerable.Range(0, 19), i => Assert.Equal(5, axis.GetPoint2dAt(i).Y, 9));
                }
            });
        }

        [Fact]
        public void LayerSummary_TabulatesAreaByWidthOrOutlineForLayersWithAWidth()
        {
            using (var host = Start())
            {
                // The layer descriptions set the widths: 3 for RUAS and 0 for TALHOES. RUAS has
                // 100 + 50 = 150 units of line, which at width 3 covers 450, shown to two places
                // as 0.05 with 2 objects. With width 0, the closed TALHOES outline counts its area
                // of 10000, shown as 1.00. The line on layer 0 has no description.
                host.Run("_LAYERDESC 3 RUAS", "_LAYERDESC 0 TALHOES", "_PLINE 0,0 100,0 LAYER=RUAS", "_PLINE 0,10 50,10 LAYER=RUAS",
                         "_PLINE 0,0 100,0 100,100 0,100 CLOSE LAYER=TALHOES", "_PLINE 0,0 5,5", "k935u33147", "0,0");
                var list = host.Run("_LIST");
                Assert.Contains("rows=4 columns=4", list);
                Assert.Contains("|  | RUAS | 0.05 | 2 |", list);
                Assert.Contains("|  | TALHOES | 1.00 | 1 |", list);
            }
        }

        [Fact]
        public void RateMap_ClassesEachPieceWithTheUpperAndLowerTolerances()
        {
            InFolder(root =>
            {
                // roda_kpli tested the lower side against the upper tolerance: 0.92 was VERMELHA with 5% up and 10% down.
                string data = Path.Combine(root, "agrocad", "data");
                foreach (var (name, value) in new[] { ("proj", 100.0), ("exec", 92.0) })
                {
                    // Each shapefile holds the same 10 by 10 square with a VALOR field: proj holds
                    // 100 and exec holds 92.
                    var fs = new FeatureSet(DotSpatial.Topology.FeatureType.Polygon);
                    fs.DataTable.Columns.Add("VALOR", typeof(double));
                    var c = Box(0, 0, 10, 10);
                    // The four Box corners become one polygon feature, and VALOR is set on its
                    // data row.
                    fs.AddFeature(new DotSpatial.Topology.Polygon(Enumerable.Range(0, 4).Select(i => new DotSpatial.Topology.Coordinate(c[2 * i], c[2 * i + 1])))).DataRow["VALOR"] = value;
                    fs.SaveAs(Path.Combine(data, name + ".shp"), true);
                }
                using (var host = Start())
                {
                    // The inputs name each file and its field, set the tolerances to 5% above and
                    // 10% below, and then start the mapping.
                    var output = host.Run("k91164640", "@btnProjetada", "@" + Path.Combine(data, "proj.shp"), "@cmbProjetada=VALOR", "@btnExecutada", "@" + Path.Combine(data, "exec.shp"),
                                          "@cmbExecutada=VALOR", "@tolAcima=5", "@tolAbaixo=10", "@btnMapear");
                    Assert.Contains("[lisp] (LEGENDA_APLICACAO_TAXAS", output);
                    // 92 / 100 = 0.92 lies between 0.90 and 1.05, so the whole area of 100 counts
                    // under AREA_G and none under AREA_R.
                    Assert.Equal((100.0, 0.0), (Convert.ToDouble(host.Document.GetLispSymbol("AREA_G")), Convert.ToDouble(host.Document.GetLispSymbol("AREA_R"))));
                    // ARQSHP holds the result file name without its extension, read back from the
                    // LISP side.
                    var res = FeatureSet.Open(Path.Combine(data, host.Document.GetLispSymbol("ARQSHP") + ".shp"));
                    Assert.Equal("VERDE", res.DataTable.Rows.Cast<System.Data.DataRow>().Single()["AGKLASSE"]);
                }
            });
        }
    }
}
