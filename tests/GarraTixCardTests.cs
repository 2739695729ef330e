/*
 * Tests the card export and import commands of the AGE assembly end to end. A drawing is
 * classified field by field, k60EXP writes it to a card folder for each brand ticked in its tree,
 * and k60IMP reads that folder back and draws it on the FIELD_POLYGONS, FIELD_LINES and
 * FIELD_POINTS layers. The constructor creates a private temporary folder that Drives.Use maps the
 * c: drive into, logs in, grants the INTERFACES and GEOAPI features, and forces static authorized
 * flags on by reflection; Dispose undoes this after stopping the host. Run logs each transcript,
 * Drawn parses a _LIST transcript, and Near compares coordinates within a centimetre.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Host;
using Xunit;
using Xunit.Abstractions;

namespace Tests
{
    /// <summary>
    /// GarraTix machine cards: k60EXP writes the drawing's fields to a card folder (ISOXML through the ADAPT plugin, the other
    /// brands through their stand-ins), k60IMP reads it back through the card's tree and draws it; behind the login and feature checks.
    /// </summary>
    public class GarraTixCardTests : IDisposable
    {
        readonly Host host;
        readonly string dir;
        readonly ITestOutputHelper log;

        public GarraTixCardTests(ITestOutputHelper log)
        {
            this.log = log;
            // Eight hex characters of a new GUID give each test its own folder, so separate runs
            // do not share cards.
            dir = Path.Combine(Path.GetTempPath(), "garratix-cards-" + Guid.NewGuid().ToString("N").Substring(0, 8));
            // From here on, "c:\..." paths typed into the dialogs resolve under dir/drive_c, as
            // the folders created in the first test show.
            Drives.Use(dir);
            License.Login();
            License.Grant("INTERFACES", "GEOAPI");
            // The authorized property is static and non-public, so it is set by reflection on the
            // type looked up by name. A missing type or property throws here, before the host
            // starts.
            typeof(AGE.AUTOCAD).Assembly.GetType("GarraTix.Licensing").GetProperty("authorized", BindingFlags.Static | BindingFlags.NonPublic)
                .SetValue(null, true);
            // The second flag lives in another assembly and is looked up with both public and
            // non-public binding flags.
            typeof(Teltano.GeoAPI.Featureset).Assembly.GetType("Teltano.GeoAPI.Licensing")
                .GetProperty("authorized", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).SetValue(null, true);
            host = Host.Start();
            host.Load(typeof(AGE.AUTOCAD).Assembly);
        }

        public void Dispose()
        {
            // Stops the host first, then clears the flag, the licence and the drive mapping.
            // Deleting the folder swallows only IOException, so a locked file leaves the folder
            // behind without failing the test.
            host.Dispose();
            typeof(AGE.AUTOCAD).Assembly.GetType("GarraTix.Licensing").GetProperty("authorized", BindingFlags.Static | BindingFlags.NonPublic)
                .SetValue(null, false);
            License.Refuse();
            Drives.Release();
            try { Directory.Delete(dir, true); } catch (IOException) { }
        }

        string Run(params string[] lines)
        {
            // Echoes every transcript to the test output, so a failing assertion can be read
            // against the command's own messages.
            string o = host.Run(lines);
            log.WriteLine(o);
            return o;
        }

        /// <summary>
        /// Draws the entity and hands that command's transcript, with the key, to
        /// GarraTixDrawing.Classify. The key is customer#farm#field#name#type; the imported AGKID
        /// values show it as customer#farm#field#00#type#name.
        /// </summary>
        void Classified(string draw, string agkexport) => GarraTixDrawing.Classify(host, Run(draw), agkexport);

        (string geometry, string data)[] Drawn(string layer) => GarraTixDrawing.Drawn(Run("_LIST"), layer);

        /// <summary>Each point x,y of the list is drawn within a centimetre (the way through 4326 and back).</summary>
        static void Near(string geometry, params double[] xy)
        {
            // Pulls every unsigned "x,y" decimal pair out of the geometry text, parsing with the
            // invariant culture so the dot is always the decimal point.
            var drawn = System.Text.RegularExpressions.Regex.Matches(geometry, @"(\d+(?:\.\d+)?),(\d+(?:\.\d+)?)").Cast<System.Text.RegularExpressions.Match>()
                .Select(m => (x: double.Parse(m.Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture), y: double.Parse(m.Groups[2].Value, System.Globalization.CultureInfo.InvariantCulture))).ToList();
            // Walks the expected list two values at a time. Each pair must match some drawn point
            // within 0.01 on both axes, in any order.
            for (int i = 0; i < xy.Length; i += 2)
                Assert.Contains(drawn, p => Math.Abs(p.x - xy[i]) < 0.01 && Math.Abs(p.y - xy[i + 1]) < 0.01);
        }

        /// <summary>A saved drawing with one field classified the legacy way: boundary, AB line and flag.</summary>
        void Farm()
        {
            // A 1000 m square boundary, an AB line inside it and a flag point at its centre, all
            // classified under customer CLI, farm FAZ, field T1.
            Classified("_PLINE 500000,7000000 501000,7000000 501000,7001000 500000,7001000 CLOSE", "CLI#FAZ#T1#Limite#BEX");
            Classified("_PLINE 500100,7000100 500900,7000200", "CLI#FAZ#T1#AB1#LAB");
            Classified("_POINT 500500,7000500,0", "CLI#FAZ#T1#Pedra#FLG");
            string dwg = Path.Combine(dir, "farm.dwg");
            // Saves the drawing into the test folder and reopens it before any export runs.
            Run("_SAVE " + dwg, "_OPEN " + dwg);
        }

        [Fact]
        public void ExportIsoxml_ThenImport_DrawsTheSameField()
        {
            // a 400 x 300 m obstacle in the 1000 x 1000 m field; the card already holds another customer's partfield of 500000 m²
            Classified("_PLINE 500100,7000600 500500,7000600 500500,7000900 500100,7000900 CLOSE", "CLI#FAZ#T1#Sede#BIN");
            Farm();
            // TASKDATA/TASKDATA.XML is filled in before the export, so the export writes into an
            // existing file.
            string outDir = Path.Combine(dir, "iso"), taskdata = Path.Combine(outDir, "TASKDATA", "TASKDATA.XML");
            Directory.CreateDirectory(Path.GetDirectoryName(taskdata));
            File.WriteAllText(taskdata, "<ISO11783_TaskData VersionMajor=\"4\" VersionMinor=\"3\" DataTransferOrigin=\"1\"><CTR A=\"CTR1\" B=\"Joao\"/>" +
                "<PFD A=\"PFD1\" C=\"Talhao 7\" D=\"500000\" E=\"CTR1\"/></ISO11783_TaskData>");
            // Ticks the ISOXML brand; "@btnFolder" followed by "@txtPath" chooses the output
            // folder before the OK presses.
            string o = Run("k60EXP", "@Yes", "@ckbMulti=true", "@treeBrands=Isoxml", "@ckbSelectAll=true", "@btnFolder", "@txtPath=" + outDir,
                "@btnOK", "@btnOK", "@OK", "@btnCancel");
            Assert.Contains("@JD_EXP_EXPORTACAO_OK", o);
            // ISO 11783-10 PFD D: each partfield's area in m², the field's less its obstacle
            var areas = System.Xml.Linq.XDocument.Load(taskdata).Root.Elements("PFD").Select(p => ((string)p.Attribute("C"), (string)p.Attribute("D")));
            // 1000×1000 = 1000000 m² minus the 400×300 = 120000 m² obstacle gives 880000. The
            // existing partfield keeps its place and value, and T1 follows it.
            Assert.Equal(new[] { ("Talhao 7", "500000"), ("T1", "880000") }, areas);

            // Reads back the folder just written, choosing customer CLI in the tree.
            Run("k60IMP", "@treeBrands=Isoxml", "@btnFolder", "@txtPath=" + outDir, "@btnOK", "@tree=CLI", "@btnOK", "@Yes");
            var fields = Drawn("FIELD_POLYGONS");
            var lines = Drawn("FIELD_LINES");
            var points = Drawn("FIELD_POINTS");
            // The obstacle polygon is drawn on FIELD_POLYGONS too, so the boundary is found by its
            // #BEX# key.
            var field = Assert.Single(fields, f => f.data.Contains("#BEX#"));
            // The square comes back closed at elevation 0 with five vertices, as the listing
            // reports it.
            Assert.Contains("closed=1 elev=0 vertices=5", field.geometry);
            Near(field.geometry, 500000, 7000000, 501000, 7000000, 501000, 7001000, 500000, 7001000);
            Assert.Contains("AGKID=CLI#FAZ#T1#00#BEX#Limite", field.data);
            Assert.Single(lines);
            Near(lines[0].geometry, 500100, 7000100, 500900, 7000200);
            Assert.Contains("AGKID=CLI#FAZ#T1#00#LAB#AB1", lines[0].data);
            Assert.Single(points);
            Near(points[0].geometry, 500500, 7000500);
            Assert.Contains("AGKID=CLI#FAZ#T1#00#FLG#Pedra", points[0].data);

            // No to merging a card's TASKDATA, then a folder without one: the kept No cleaned a TASKDATA that is not there
            Directory.CreateDirectory(Path.Combine(dir, "drive_c", "card", "TASKDATA"));
            Directory.CreateDirectory(Path.Combine(dir, "drive_c", "other"));
            o = Run("k60EXP", "@Yes", "@ckbMulti=true", "@treeBrands=Isoxml", "@ckbSelectAll=true", "@btnFolder", "@txtPath=c:\\card\\TASKDATA", "@btnOK", "@No",
                "@btnFolder", "@txtPath=c:\\other", "@btnOK", "@btnOK", "@OK", "@btnCancel");
            Assert.Contains("@JD_EXP_EXPORTACAO_OK", o);

            // a card folder named in lower case was not found in its own path
            Directory.CreateDirectory(Path.Combine(dir, "drive_c", "card", "taskdata"));
            o = Run("k60EXP", "@Yes", "@ckbMulti=true", "@treeBrands=Isoxml", "@ckbSelectAll=true", "@btnFolder", "@txtPath=c:\\card\\taskdata", "@btnOK", "@Yes",
                "@btnOK", "@OK", "@btnCancel");
            Assert.DoesNotContain("[exception]", o);
            Assert.Contains("@JD_EXP_EXPORTACAO_OK", o);
        }

        [Fact]
        public void ImportIsoxml_WrittenByHand_DrawsNamesAndRings()
        {
            // ISO 11783-10: customer, farm, partfield with one boundary polygon (outer and inner ring) and an AB line
            string folder = Path.Combine(dir, "card", "TASKDATA");
            // The card root is dir/card, and the import is pointed at it, the parent of TASKDATA.
            Directory.CreateDirectory(folder);
            // P writes a PNT of type t with latitude in C and longitude in D. ring wraps one
            // type-2 PNT per latitude/longitude pair in an LSG of type t.
            string P(string t, double lat, double lon) => $"<PNT A=\"{t}\" C=\"{lat}\" D=\"{lon}\"/>";
            string ring(string t, params double[] c) => $"<LSG A=\"{t}\">" + string.Concat(Enumerable.Range(0, c.Length / 2).Select(i => P("2", c[2 * i], c[2 * i + 1]))) + "</LSG>";
            // The customer, farm, partfield and polygon names are the ones the AGKID must show.
            // The polygon has a four-point outer ring (type 1) spanning 0.01° each way and a
            // three-point inner ring (type 2), and group Norte holds a two-point LSG of type 5.
            File.WriteAllText(Path.Combine(folder, "TASKDATA.XML"), "<ISO11783_TaskData VersionMajor=\"4\" VersionMinor=\"3\" DataTransferOrigin=\"1\">" +
                "<CTR A=\"CTR1\" B=\"Joao\"/><FRM A=\"FRM1\" B=\"Boa Vista\" I=\"CTR1\"/>" +
                "<PFD A=\"PFD1\" C=\"Talhao 7\" D=\"0\" E=\"CTR1\" F=\"FRM1\"><PLN A=\"1\" B=\"Divisa\">" +
                ring("1", -27.10, -51.01, -27.10, -51.00, -27.09, -51.00, -27.09, -51.01) + ring("2", -27.098, -51.008, -27.098, -51.006, -27.096, -51.006) + "</PLN>" +
                "<GGP A=\"GGP1\" B=\"G\"><GPN A=\"GPN1\" B=\"Norte\" C=\"1\"><LSG A=\"5\">" + P("6", -27.099, -51.009) + P("7", -27.091, -51.009) + "</LSG></GPN></GGP></PFD></ISO11783_TaskData>");

            // The tree entry is the customer's B name, not its A identifier CTR1.
            Run("k60IMP", "@treeBrands=Isoxml", "@btnFolder", "@txtPath=" + Path.GetDirectoryName(folder), "@btnOK", "@tree=Joao", "@btnOK", "@Yes");
            var fields = Drawn("FIELD_POLYGONS");
            Assert.Equal(2, fields.Length);
            // The outer ring comes back as a BEX polygon named Divisa and the inner ring as a BIN
            // polygon with "#P" added. The lengths are the perimeters after projection.
            Assert.Contains(fields, f => f.data.Contains("AGKID=Joao#Boa Vista#Talhao 7#00#BEX#Divisa,") && f.geometry.Contains("vertices=4 length=4197"));
            Assert.Contains(fields, f => f.data.Contains("AGKID=Joao#Boa Vista#Talhao 7#00#BIN#Divisa#P") && f.geometry.Contains("vertices=3 length=717"));
            var line = Assert.Single(Drawn("FIELD_LINES"));
            Assert.Contains("AGKID=Joao#Boa Vista#Talhao 7#00#LAB#Norte", line.data);
            // The line spans 0.008° of latitude at a fixed longitude, roughly 886 m, so any length
            // in the 880s passes.
            Assert.Matches(@"length=88\d\.", line.geometry);
        }

        [Fact]
        public void ExportAdaptCards_ThenImport_DrawsTheSameFields()
        {
            // John Deere (GS3 2630 with the setup shipped in the setups folder) and Precision Planting go through the ADAPT card plugins
            Farm();
            string outDir = Path.Combine(dir, "cards");
            Directory.CreateDirectory(outDir);
            // Two brands are ticked at once, and each writes its own card under outDir.
            string o = Run("k60EXP", "@Yes", "@ckbMulti=true", "@treeBrands=John Deere", "@treeBrands=Precision Planting", "@ckbSelectAll=true",
                "@btnFolder", "@txtPath=" + outDir, "@btnOK", "@btnOK", "@OK", "@btnCancel");
            // Splitting on the marker gives one more part than there are occurrences, so the count
            // of 2 means both brands reported success.
            Assert.Equal(2, o.Split(new[] { "@JD_EXP_EXPORTACAO_OK" }, StringSplitOptions.None).Length - 1);
            // The first brand's card folder must contain setup.fds at this subfolder path.
            Assert.True(File.Exists(Path.Combine(outDir, "GS3_2630", "AgroCAD", "RCD", "EIC", "setup.fds")));

            // The brands are imported one after the other into the same drawing. So every
            // boundary, line and flag appears twice, once per card.
            Run("k60IMP", "@treeBrands=John Deere", "@btnFolder", "@txtPath=" + outDir, "@btnOK", "@tree=CLI", "@btnOK", "@Yes");
            Run("k60IMP", "@treeBrands=Precision Planting", "@btnFolder", "@txtPath=" + outDir, "@btnOK", "@tree=CLI", "@btnOK", "@Yes");
            var fields = Drawn("FIELD_POLYGONS");
            var lines = Drawn("FIELD_LINES");
            var points = Drawn("FIELD_POINTS");
            Assert.Equal(2, fields.Length);
            Assert.All(fields, f => Assert.Contains("AGKID=CLI#FAZ#T1#00#BEX#Limite", f.data));
            Assert.All(fields, f => Near(f.geometry, 500000, 7000000, 501000, 7000000, 501000, 7001000, 500000, 7001000));
            Assert.Equal(2, lines.Count(l => l.data.Contains("AGKID=CLI#FAZ#T1#00#LAB#AB1")));
            Assert.Equal(2, points.Count(p => p.data.Contains("AGKID=CLI#FAZ#T1#00#FLG#Pedra")));
        }

        [Fact]
        public void ExportTrimble_ThenImport_DrawsTheSameField()
        {
            Farm();
            string outDir = Path.Combine(dir, "trimble");
            Directory.CreateDirectory(outDir);
            string o = Run("k60EXP", "@Yes", "@ckbMulti=true", "@treeBrands=Trimble", "@ckbSelectAll=true", "@btnFolder", "@txtPath=" + outDir,
                "@btnOK", "@btnOK", "@OK", "@btnCancel");
            Assert.Contains("@JD_EXP_EXPORTACAO_OK", o);

            Run("k60IMP", "@treeBrands=Trimble", "@btnFolder", "@txtPath=" + outDir, "@btnOK", "@tree=CLI", "@btnOK", "@Yes");
            var field = Assert.Single(Drawn("FIELD_POLYGONS"));
            Near(field.geometry, 500000, 7000000, 501000, 7000000, 501000, 7001000, 500000, 7001000);
            // Only the key up to the type is checked for this boundary, not the name after it.
            Assert.Contains("AGKID=CLI#FAZ#T1#00#BEX#", field.data);
            var line = Assert.Single(Drawn("FIELD_LINES"));
            Assert.Contains("AGKID=CLI#FAZ#T1#00#LAB#AB1", line.data);
            var flag = Assert.Single(Drawn("FIELD_POINTS"));
            Assert.Contains("AGKID=CLI#FAZ#T1#00#FLG#Pedra", flag.data);
        }

        [Fact]
        public void ExportCnh_WritesTheCardAndItsIsoxml()
        {
            // CNH writes its .cn1 card and, beside it, the ISOXML that any ISOXML reader takes back
            Farm();
            string outDir = Path.Combine(dir, "cnh");
            Directory.CreateDirectory(outDir);
            string o = Run("k60EXP", "@Yes", "@ckbMulti=true", "@treeBrands=CNH Industrial", "@ckbSelectAll=true", "@btnFolder", "@txtPath=" + outDir,
                "@btnOK", "@btnOK", "@OK", "@btnCancel");
            Assert.Contains("@JD_EXP_EXPORTACAO_OK", o);
            // The card is a folder named AgroCAD.cn1, and its ADAPT.json must mention farm FAZ.
            Assert.Contains("\"FAZ\"", File.ReadAllText(Path.Combine(outDir, "AgroCAD.cn1", "ADAPT.json")));

            // The same folder is read with the ISOXML reader, which finds the ISOXML written
            // beside the card.
            Run("k60IMP", "@treeBrands=Isoxml", "@btnFolder", "@txtPath=" + outDir, "@btnOK", "@tree=CLI", "@btnOK", "@Yes");
            Assert.Contains("AGKID=CLI#FAZ#T1#00#BEX#Limite", Assert.Single(Drawn("FIELD_POLYGONS")).data);
            Assert.Single(Drawn("FIELD_LINES"));
            Assert.Single(Drawn("FIELD_POINTS"));
        }

        [Fact]
        public void ImportTrimble_FieldWithoutFarm_IsListedUnderNotDefined()
        {
            // a card whose only field has no farm (and the card no client at all) still lists it
            string tmx = Path.Combine(dir, "agdata", "AgData", "TMX", "card.tmx");
            Directory.CreateDirectory(Path.GetDirectoryName(tmx));
            // JSON with one field, T9, with no farm or client. Its boundary of three
            // latitude/longitude points is nested as a list of polygons, each a list of rings.
            File.WriteAllText(tmx, "{\"Fields\":[{\"Key\":\"t9\",\"Name\":\"T9\",\"Boundary\":[[[" +
                "{\"Latitude\":-27.10,\"Longitude\":-51.01},{\"Latitude\":-27.10,\"Longitude\":-51.00},{\"Latitude\":-27.09,\"Longitude\":-51.00}]]]}]}");
            // Fields without a customer or farm appear under the @NotDefinedName tree entry, and
            // the AGKID carries that name in both slots.
            Run("k60IMP", "@treeBrands=Trimble", "@btnFolder", "@txtPath=" + Path.Combine(dir, "agdata"), "@btnOK", "@tree=@NotDefinedName", "@btnOK", "@Yes");
            Assert.Contains("AGKID=@NotDefinedName#@NotDefinedName#T9#00#BEX#", Assert.Single(Drawn("FIELD_POLYGONS")).data);

            // a field with no boundary and a tramline: the tramline was compared with the missing boundary
            File.WriteAllText(tmx, "{\"Fields\":[{\"Key\":\"t8\",\"Name\":\"T8\",\"Landmarks\":[{\"Name\":\"TL\",\"Type\":\"Tramline\",\"Geometry\":" +
                "{\"$type\":\"Trimble.Ag.FarmModel.Spatial.Polygon, Trimble.Ag.FarmModel\",\"$values\":[[{\"Latitude\":-27.10,\"Longitude\":-51.01},{\"Latitude\":-27.10,\"Longitude\":-51.00},{\"Latitude\":-27.09,\"Longitude\":-51.00}]]}}]}]}");
            // The rewritten card has no Boundary, only a Tramline landmark with polygon geometry.
            // The import must finish without an "[exception]" marker in the transcript.
            string o = Run("k60IMP", "@treeBrands=Trimble", "@btnFolder", "@txtPath=" + Path.Combine(dir, "agdata"), "@btnOK", "@tree=@NotDefinedName", "@btnOK", "@Yes");
            Assert.DoesNotContain("[exception]", o);
        }
    }
}
