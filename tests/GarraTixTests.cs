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
    /// GarraTix: k60EXP writes the drawing's classified fields to brand folders through the EXPORT dialog, k60IMP reads
    /// them back through the IMPORT dialog and draws them; run behind the login and feature checks.
    /// </summary>
    public class GarraTixTests : IDisposable
    {
        readonly Host host;
        readonly string dir, root;
        readonly ITestOutputHelper log;

        public GarraTixTests(ITestOutputHelper log)
        {
            this.log = log;
            dir = Path.Combine(Path.GetTempPath(), "garratix-" + Guid.NewGuid().ToString("N").Substring(0, 8));
            root = Drives.Use(dir);
            License.Login();
            License.Grant("INTERFACES", "SHP-IMP", "SHP-EXP", "GEOAPI");
            // GarraTix's own cached check (Licensing.authorized), as a granted ValidateFeature would leave it
            typeof(AGE.AUTOCAD).Assembly.GetType("GarraTix.Licensing").GetProperty("authorized", BindingFlags.Static | BindingFlags.NonPublic)
                .SetValue(null, true);
            foreach (var type in new[] { typeof(Teltano.GeoAPI.Featureset).Assembly.GetType("Teltano.GeoAPI.Licensing"),
                                         typeof(Teltano.Shapefile.Reader).Assembly.GetType("Teltano.Shapefile.Licensing") })
                type.GetProperty("authorized", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).SetValue(null, true);
            host = Host.Start();
            host.Load(typeof(AGE.AUTOCAD).Assembly);
        }

        public void Dispose()
        {
            host.Dispose();
            typeof(AGE.AUTOCAD).Assembly.GetType("GarraTix.Licensing").GetProperty("authorized", BindingFlags.Static | BindingFlags.NonPublic)
                .SetValue(null, false);
            License.Refuse();
            Drives.Release();
            try { Directory.Delete(dir, true); } catch (IOException) { }
        }

        string Run(params string[] lines)
        {
            string o = host.Run(lines);
            log.WriteLine(o);
            return o;
        }

        void Classified(string draw, string agkexport) => GarraTixDrawing.Classify(host, Run(draw), agkexport);

        (string geometry, string data)[] Drawn(string layer) => GarraTixDrawing.Drawn(Run("_LIST"), layer);

        /// <summary>A saved drawing with one field classified the legacy way: boundary, AB line and flag.</summary>
        string Farm()
        {
            Classified("_PLINE 500000,7000000 501000,7000000 501000,7001000 500000,7001000 CLOSE", "CLI#FAZ#T1#Limite#BEX");
            Classified("_PLINE 500100,7000100 500900,7000200", "CLI#FAZ#T1#AB1#LAB");
            Classified("_POINT 500500,7000500,0", "CLI#FAZ#T1#Pedra#FLG");
            string dwg = Path.Combine(dir, "farm.dwg");
            Run("_SAVE " + dwg, "_OPEN " + dwg);
            return dwg;
        }

        [Fact]
        public void ExportToBrands_ThenImport_DrawsTheSameFields()
        {
            string dwg = Farm(), outDir = Path.Combine(dir, "out");
            Directory.CreateDirectory(outDir);
            // k60EXP: the legacy classification becomes farm.AGM; its fields go to every brand checked, in one run
            string o = Run("k60EXP", "@Yes", "@ckbMulti=true", "@treeBrands=Agres", "@treeBrands=DJI", "@treeBrands=Raven", "@treeBrands=Stara",
                "@treeBrands=Shapefile @Generic", "@treeBrands=GeoJSON", "@treeBrands=Fendt",
                "@ckbSelectAll=true", "@btnFolder", "@txtPath=" + outDir, "@btnOK", "@btnOK", "@OK", "@btnCancel");
            Assert.Equal(7, o.Split(new[] { "@JD_EXP_EXPORTACAO_OK" }, StringSplitOptions.None).Length - 1);
            Assert.True(File.Exists(Path.ChangeExtension(dwg, ".AGM")));

            // k60IMP: every shapefile layout (subfolders), the GeoJSON and the Fendt zip, drawn with their data
            Run("k60IMP", "@treeBrands=Shapefile @Generic", "@ckbSubfolders=true", "@btnFolder", "@txtPath=" + outDir, "@btnOK",
                "@tree=SHAPEFILES", "@btnOK", "@Yes");
            Run("k60IMP", "@treeBrands=GeoJSON", "@btnFolder", "@txtPath=" + Path.Combine(outDir, "GeoJSON"), "@btnOK",
                "@tree=GEOJSON", "@btnOK", "@Yes");
            Run("k60IMP", "@treeBrands=Fendt", "@btnFolder", "@txtPath=" + outDir, "@btnOK", "@tree=SHAPEFILES", "@btnOK", "@Yes");

            var fields = Drawn("FIELD_POLYGONS");
            var lines = Drawn("FIELD_LINES");
            var points = Drawn("FIELD_POINTS");
            Assert.Equal(7, fields.Length);
            Assert.Equal(7, lines.Length);
            Assert.Equal(6, points.Length);   // the Fendt zip holds no flags
            // boundaries and lines come back where they were drawn (reprojected to 4326 and back: within a centimetre)
            Assert.All(fields, f => Assert.Contains("closed=1 elev=0 vertices=5 length=4000 area=1000000.00", f.geometry));
            Assert.All(fields, f => Assert.All(new[] { "500000,6999999.99", "501000,6999999.99", "501000,7000999.99", "500000,7000999.99" },
                corner => Assert.Contains(corner, f.geometry)));
            Assert.All(lines, l => Assert.Matches(@"length=806\.22\d* 500100,7000099\.99\d* 500900,7000199\.99", l.geometry));
            Assert.All(points, p => Assert.Matches(@"POINT layer=FIELD_POINTS color=BYLAYER 500500,7000499\.99\d*,0", p.geometry));
            // each object keeps client, farm, field, its type and name in AGKID
            Assert.Equal(6, fields.Count(f => f.data.Contains("AGKID=CLI#FAZ#T1#00#BEX#Limite")));
            Assert.Equal(6, lines.Count(l => l.data.Contains("AGKID=CLI#FAZ#T1#00#LAB#AB1")));
            Assert.All(points, p => Assert.Contains("AGKID=CLI#FAZ#T1#00#FLG#Pedra", p.data));
            // the Fendt zip: farm, field and date in its name; type and name from its file names and designators
            Assert.Equal(7, fields.Count(f => f.data.Contains("#00#BEX#Limite")));
            Assert.Equal(7, lines.Count(l => l.data.Contains("#00#LAB#AB1")));
        }

        [Fact]
        public void Export_IntoALongPathEndingLikeADeviceFolder_WritesThere()
        {
            // "MyAgData" ends like a Trimble AgData folder but is none: the export goes into it, not into its parent;
            // a path over 100 characters is reached through a mapped drive letter
            foreach (var (y, name) in new[] { (7000300, "A"), (7000400, "B") })
            {
                string drawn = Run("_PLINE 500100," + y + " 500900," + y);
                GarraTixDrawing.Classify(host, drawn, "CLI#FAZ#T1#" + name + "#ADA");
                Run("_XDATA " + drawn.Trim().Split('\n').Last().Trim() + " AGKGROUP 1000,1");
            }
            Farm();
            string outDir = Path.Combine(dir, new string('x', 90), "MyAgData");
            Directory.CreateDirectory(outDir);
            Run("k60EXP", "@Yes", "@ckbMulti=true", "@treeBrands=Shapefile @Generic", "@ckbSelectAll=true", "@btnFolder", "@txtPath=" + outDir, "@btnOK",
                "@cbCoords=31982;SIRGAS 2000 / UTM zone 22S", "@btnOK", "@OK", "@btnCancel");
            // written in the coordinate system picked in the dialog, not in WGS 84
            Assert.Equal(500000, DotSpatial.Data.FeatureSet.Open(Path.Combine(outDir, "CLI#FAZ#T1#Boundary.shp")).Features[0].Coordinates.Min(c => c.X), 0);
            // two names in one adaptive group: each name's node held the whole group, so both curves went out twice
            Assert.Equal(2, DotSpatial.Data.FeatureSet.Open(Path.Combine(outDir, "CLI#FAZ#T1#LineFeature.shp")).Features.Count);
        }

        [Fact]
        public void ImportFromCnhAfs_SaysItIsNotAvailable()
        {
            // the brand's node key must be a Brands.Name (CNH_AFS); AFS Connect has no reader yet and says so
            string o = Run("k60IMP", "@treeBrands=CNH (AFS Connect)", "@btnOK", "@OK", "@btnCancel");
            Assert.Contains("CNH_AFS: ", o);
            Assert.Contains("IMPORT closed: Cancel", o);
        }

        /// <summary>A Verion WorkReg.txt (geographic points) in a folder of its own.</summary>
        string WorkReg()
        {
            string folder = Path.Combine(dir, "verion");
            Directory.CreateDirectory(folder);
            File.WriteAllLines(Path.Combine(folder, "WorkReg.txt"), new[] { "Code,Lat,Lon,Alt,Rate", "ST,-27.1,-45,100,5", "WK,-27.2,-45,101,6" });
            return folder;
        }

        [Fact]
        public void ImportVerion_IntoTheMapsCoordinateSystem()
        {
            // a Map 3D product whose drawing is in UTM 23S: k60IMP takes the EPSG code from the map through COORDS_TABLE.txt
            File.WriteAllLines(Path.Combine(root, "synorel", "config", "COORDS_TABLE.txt"), new[] { "UTM22S;31982", "UTM23S;31983" });
            Autodesk.Gis.Map.HostMapApplicationServices.Application.ActiveProject.Projection = "UTM23S";
            Run("(setq AGK_PRODUCT_DESCRIPTION \"AGE\")", "(setq AGK_ISMAPORCIVIL \"YES\")");
            Run("k60IMP", "@treeBrands=Verion", "@btnFolder", "@txtPath=" + WorkReg(), "@btnOK", "@tree=VERION", "@btnOK", "@Yes");
            var points = Drawn("FIELD_POINTS");
            Assert.Equal(2, points.Length);
            // longitude -45 is the central meridian of zone 23: easting 500000
            Assert.All(points, p => Assert.Matches(@"POINT layer=FIELD_POINTS color=BYLAYER 500000(\.0+\d*)?,(699|700)\d{4}\.\d+,10[01]", p.geometry));
            Assert.Contains("Type=ST", points[0].data + points[1].data);
            Assert.Contains("Rate=6", points[0].data + points[1].data);
        }

        [Fact]
        public void ImportVerion_TwiceKeepingTheDrawingsSystem_DrawsBoth()
        {
            // the drawing is in UTM 22S, the points lie in 23S: the user keeps the drawing's system (Cancel) and the points
            // load into it, the second import as the first
            var import = typeof(AGE.AUTOCAD).Assembly.GetType("GarraTix.IMPORT");
            var checks = new[] { "_CS_ALLOWED", "_CS_CHECKED" }.Select(n => import.GetField(n, BindingFlags.Static | BindingFlags.NonPublic)).ToArray();
            object[] kept = checks.Select(f => f.GetValue(null)).ToArray();
            string code = AGE.COORDINATES.AE_EPSG_CODE, description = AGE.COORDINATES.AE_EPSG_DESCRIPTION;
            try
            {
                foreach (var f in checks) f.SetValue(null, false);
                AGE.COORDINATES.AE_EPSG_CODE = "31982";
                AGE.COORDINATES.AE_EPSG_DESCRIPTION = "SIRGAS 2000 / UTM zone 22S";
                string folder = WorkReg();
                Run("k60IMP", "@treeBrands=Verion", "@btnFolder", "@txtPath=" + folder, "@btnOK", "@tree=VERION", "@btnOK", "@Cancel", "@OK", "@Yes");
                Run("k60IMP", "@treeBrands=Verion", "@btnFolder", "@txtPath=" + folder, "@btnOK", "@tree=VERION", "@btnOK", "@Yes");
                Assert.Equal(4, Drawn("FIELD_POINTS").Length);
            }
            finally
            {
                for (int i = 0; i < checks.Length; i++) checks[i].SetValue(null, kept[i]);
                AGE.COORDINATES.AE_EPSG_CODE = code;
                AGE.COORDINATES.AE_EPSG_DESCRIPTION = description;
            }
        }

        [Fact]
        public void ImportWithoutAttributes_DrawsWithoutAskingForData()
        {
            // the question "entities with data?" comes only when the first feature has attributes
            string o = Run("k60IMP", "@treeBrands=Verion", "@ckbAtts=false", "@btnFolder", "@txtPath=" + WorkReg(), "@btnOK", "@tree=VERION", "@btnOK");
            Assert.DoesNotContain("@GOIMP_string1", o);
            var points = Drawn("FIELD_POINTS");
            Assert.Equal(2, points.Length);
            Assert.All(points, p => Assert.Equal("", p.data));
        }
    }

    /// <summary>What the GarraTix tests draw and read back through the host.</summary>
    static class GarraTixDrawing
    {
        /// <summary>Tags the entity the host input just drew (its handle ends the output) with the legacy classification (AGKEXPORT xdata).</summary>
        public static void Classify(Host host, string drawn, string agkexport)
        {
            string handle = drawn.Trim().Split('\n').Last().Trim();
            var db = host.Database;
            using (var tr = db.TransactionManager.StartTransaction())
            {
                var apps = (RegAppTable)tr.GetObject(db.RegAppTableId, OpenMode.ForWrite);
                if (!apps.Has("AGKEXPORT"))
                {
                    var app = new RegAppTableRecord { Name = "AGKEXPORT" };
                    apps.Add(app);
                    tr.AddNewlyCreatedDBObject(app, true);
                }
                var ent = (Entity)tr.GetObject(db.GetObjectId(false, new Handle(Convert.ToInt64(handle, 16)), 0), OpenMode.ForWrite);
                ent.XData = new ResultBuffer(new TypedValue((int)DxfCode.ExtendedDataRegAppName, "AGKEXPORT"),
                    new TypedValue((int)DxfCode.ExtendedDataAsciiString, agkexport));
                tr.Commit();
            }
        }

        /// <summary>The drawn entities of a layer in a _LIST output: geometry line and object data line.</summary>
        public static (string geometry, string data)[] Drawn(string list, string layer)
        {
            var lines = list.Split('\n').Select(l => l.TrimEnd('\r')).ToList();
            return lines.Select((l, i) => (l, i)).Where(x => x.l.Contains(" layer=" + layer + " "))
                .Select(x => (x.l + " " + lines.ElementAtOrDefault(x.i + 1)?.Trim(), lines.Skip(x.i + 1).TakeWhile(k => k.StartsWith(" ")).FirstOrDefault(k => k.Trim().StartsWith("od ")) ?? "")).ToArray();
        }
    }
}
