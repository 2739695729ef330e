using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Host;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using Xunit;
using Xunit.Abstractions;

namespace Tests
{
    /// <summary>
    /// GarraTix clouds: Trimble Ag through IMPORT and EXPORT against its stand-in (its own process, on loopback),
    /// and John Deere Operations Center through the OpsCenter stand-in; behind the login and feature checks.
    /// </summary>
    public class GarraTixCloudTests : IDisposable
    {
        // the API's address is read once per process (ApiURLs), so every test's stand-in listens on the same port
        static readonly int port = FreePort();
        readonly Host host;
        readonly string dir, root, cloud;
        readonly Process server;
        readonly ITestOutputHelper log;
        const string Reg = @"HKEY_CURRENT_USER\Software\Teltano\TrimbleAg";

        static int FreePort()
        {
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int p = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            return p;
        }

        public GarraTixCloudTests(ITestOutputHelper log)
        {
            this.log = log;
            dir = Path.Combine(Path.GetTempPath(), "garratixcloud-" + Guid.NewGuid().ToString("N").Substring(0, 8));
            root = Drives.Use(dir);
            cloud = Path.Combine(dir, "trimble");
            // the organization as the cloud keeps it: client CLI, farm FAZ, field T1 with a boundary and an AB line (WGS 84)
            Directory.CreateDirectory(Path.Combine(cloud, "org1"));
            File.WriteAllText(Path.Combine(cloud, "organizations.json"), "[{Id:'org1',Name:'Org'}]");
            File.WriteAllText(Path.Combine(cloud, "tokens.txt"), "rt1\n");
            Write("clients", "[{Id:'c1',Name:'CLI'}]");
            Write("farms", "[{Id:'f1',Name:'FAZ',ClientId:'c1',ClientName:'CLI'}]");
            Write("fields", "[{Id:'t1',Name:'T1',FarmId:'f1',FarmName:'FAZ',Area:1}]");
            Write("boundaries", "[{Id:'b1',IsRetired:false,FieldId:'t1',Name:'Limite',Geometry:{Type:'Polygon',Coordinates:[[[-51,-27],[-50.99,-27],[-50.99,-26.99],[-51,-26.99],[-51,-27]]]}}]");
            Write("guidancelines", "[{Id:'g1',IsRetired:false,FieldId:'t1',Name:'AB1',Type:'AB',Geometry:{Type:'LineString',Coordinates:[[-51,-27],[-50.99,-26.99]]}}]");
            server = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TrimbleAg.exe") + "\" http://127.0.0.1:" + port + "/ \"" + cloud + "\"")
                { UseShellExecute = false, RedirectStandardOutput = true });
            Assert.StartsWith("trimble ag on", server.StandardOutput.ReadLine());
            File.WriteAllText(Path.Combine(root, "agrocad", "config", "trimble_ag.txt"), "Auth=http://127.0.0.1:" + port + "/\nApi=http://127.0.0.1:" + port + "/api/\n");
            // the user signed in before: the refresh token the sign-in left
            Registry.SetValue(Reg, "RefreshToken", "rt1");
            License.Login();
            License.Grant("INTERFACES", "SHP-IMP", "SHP-EXP", "GEOAPI");
            Authorized(true);
            host = Host.Start();
            host.Load(typeof(AGE.AUTOCAD).Assembly);
            // a session of an earlier test ended with its stand-in
            typeof(AGE.AUTOCAD).Assembly.GetType("GarraTix.Models.TRIMBLE_AG").GetField("_apiClient", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        }

        static void Authorized(bool on)
        {
            typeof(AGE.AUTOCAD).Assembly.GetType("GarraTix.Licensing").GetProperty("authorized", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, on);
            foreach (var type in new[] { typeof(Teltano.GeoAPI.Featureset).Assembly.GetType("Teltano.GeoAPI.Licensing"),
                                         typeof(Teltano.Shapefile.Reader).Assembly.GetType("Teltano.Shapefile.Licensing") })
                type.GetProperty("authorized", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).SetValue(null, on);
        }

        void Write(string kind, string json) => File.WriteAllText(Path.Combine(cloud, "org1", kind + ".json"), JArray.Parse(json).ToString());
        JArray Cloud(string kind) => JArray.Parse(File.ReadAllText(Path.Combine(cloud, "org1", kind + ".json")));

        public void Dispose()
        {
            host.Dispose();
            server.Kill();
            server.WaitForExit();
            Authorized(false);
            License.Refuse();
            Drives.Release();
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\Teltano\TrimbleAg", true)) key?.DeleteValue("RefreshToken", false);
            try { Directory.Delete(dir, true); } catch (IOException) { }
        }

        string Run(params string[] lines)
        {
            string o = host.Run(lines);
            log.WriteLine(o);
            return o;
        }

        [Fact]
        public void TrimbleAg_ListsTheTree_ImportsAFieldsBoundaryAndGuidance()
        {
            // the organization's clients, farms and fields come as the tree; opening the field lists its contents
            string o = Run("k60IMP", "@treeBrands=Trimble (TAS)", "@tree=+T1", "@tree=(@Trimble_obj_Boundary)", "@tree=(AB) AB1", "@btnOK", "@Yes", "_LIST");
            Assert.Matches(@"LWPOLYLINE layer=FIELD_POLYGONS .*vertices=5 .*\n.*\n.*AGKID=CLI#FAZ#T1#00#BEX#Limite", o);
            Assert.Matches(@"LWPOLYLINE layer=FIELD_LINES .*vertices=2 .*\n.*\n.*AGKID=CLI#FAZ#T1#00#LAB#AB1", o);

            // a sample reading whose key the operation's sensors do not list ended the operation's import
            Write("cropzones", "[{Id:'z1',FieldId:'t1',Name:'Safra'}]");
            Write("fieldoperations", "[{Id:'o1',Name:'Plantio',CropZoneId:'z1',OperationType:'Planting',Sensors:[{Key:'speed',Unit:'meters per second'}]," +
                "Samples:[{CreatedAt:'2026-01-02T00:00:00Z',Geometry:{Type:'Polygon',Coordinates:[[[-51,-27],[-50.999,-27],[-50.999,-26.999],[-51,-27]]]},SensorValues:[{Key:'speed',Value:2.5},{Key:'rate',Value:3}]}]}]");
            o = Run("k60IMP", "@treeBrands=Trimble (TAS)", "@tree=+T1", "@tree=T1", "@btnOK", "@Yes", "_LIST");
            Assert.Matches(@"NAME=Plantio, .*speed=9, rate=3", o);
        }

        /// <summary>A drawing with field T1 of CLI / FAZ classified the legacy way: a boundary and an AB line.</summary>
        void Farm(string boundary, string line)
        {
            Classified("_PLINE 500000,7000000 501000,7000000 501000,7001000 500000,7001000 CLOSE", "CLI#FAZ#T1#" + boundary + "#BEX");
            Classified("_PLINE 500100,7000100 500900,7000200", "CLI#FAZ#T1#" + line + "#LAB");
            string dwg = Path.Combine(dir, boundary + ".dwg");
            Run("_SAVE " + dwg, "_OPEN " + dwg);
        }

        string Export() => Run("k60EXP", "@Yes", "@treeBrands=Trimble (TAS)", "@ckbSelectAll=true", "@btnOK", "@OK", "@btnCancel");

        [Fact]
        public void TrimbleAg_ExportsAField_RetiringWhatItReplaces()
        {
            Farm("Novo", "AB2");
            Export();
            // the field's old boundary and line are retired, the drawn ones created under it
            var bnd = Cloud("boundaries");
            Assert.True((bool)bnd.Single(b => (string)b["Id"] == "b1")["IsRetired"]);
            var created = bnd.Single(b => (string)b["Id"] != "b1");
            Assert.Equal("Novo", (string)created["Name"]);
            Assert.Equal("t1", (string)created["FieldId"]);
            Assert.Equal(5, created["Geometry"]["Coordinates"][0].Count());
            var lines = Cloud("guidancelines");
            Assert.True((bool)lines.Single(b => (string)b["Id"] == "g1")["IsRetired"]);
            Assert.Equal("AB2", (string)lines.Single(b => (string)b["Id"] != "g1")["Name"]);
            // the field's area follows its boundary (1 km² = 100 ha)
            Assert.Equal(100, (double)Cloud("fields").Single()["Area"], 0);
        }

        [Fact]
        public void TrimbleAg_ExportAgain_RenamesWhatExists()
        {
            string empty = Path.Combine(dir, "empty.dwg");
            Run("_SAVE " + empty);
            Farm("Limite", "AB1");
            Export();
            Run("_OPEN " + empty);
            Farm("Sede", "Linha");
            Export();
            // the same shapes are kept and renamed, nothing new made
            var bnd = Cloud("boundaries").Where(b => !(bool)b["IsRetired"]).ToList();
            Assert.Equal("Sede", (string)bnd.Single()["Name"]);
            Assert.Equal("Linha", (string)Cloud("guidancelines").Single(b => !(bool)b["IsRetired"])["Name"]);
            Assert.Equal(4, Cloud("boundaries").Count + Cloud("guidancelines").Count);
        }

        [Fact]
        public void OpsCenter_ImportsTheCloudsShapefiles()
        {
            // the Operations Center program stands beside AgroCAD as installed; the cloud holds one field boundary
            string adapt = Path.Combine(root, "agrocad", "ADAPT"), opc = Path.Combine(dir, "opc", "CLI", "FAZ");
            Directory.CreateDirectory(adapt);
            Directory.CreateDirectory(opc);
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "OpsCenter.exe"), Path.Combine(adapt, "OpsCenter.exe"));
            Process.Start("chmod", "+x \"" + Path.Combine(adapt, "OpsCenter.exe") + "\"").WaitForExit();   // Mono starts only executable files
            File.WriteAllText(Path.Combine(adapt, "OpsCenter.txt"), "Cloud=" + Path.Combine(dir, "opc") + "\n");
            var fs = new Teltano.GeoAPI.Featureset(Teltano.GeoAPI.GeometryType.Polygon);
            var ring = new[] { (-51.0, -27.0), (-50.99, -27.0), (-50.99, -26.99), (-51.0, -26.99), (-51.0, -27.0) }.Select(p => new Teltano.FieldData.Point(p.Item1, p.Item2)).ToList();
            fs.AddFeature(new Teltano.GeoAPI.Polygon { OuterRing = ring, Attributes = { new Teltano.GeoAPI.Attribute("NAME", "T1") } });
            Assert.True(Teltano.Shapefile.Writer.SaveAsSHP(fs, Path.Combine(opc, "T1.shp")));

            string o = Run("k60IMP", "@treeBrands=JD (Ops. Center)", "@btnOK", "@Yes", "_LIST");
            Assert.Matches(@"LWPOLYLINE layer=FIELD_POLYGONS .*vertices=5 .*area=109894\d\.\d+\n.*\n.*NAME=T1", o);
        }

        void Classified(string draw, string agkexport) => GarraTixDrawing.Classify(host, Run(draw), agkexport);
    }
}
