/*
 * Tests two card export paths and one guard of the card code. They cover uploading an exported
 * folder through a copied upload program, writing a .cn1 card and importing it into an empty
 * drawing, and refusing a card instance whose licence key field has been emptied. Setup matches
 * the card tests: a private temporary folder mapped through Drives.Use, whose returned root also
 * receives the agrocad/ADAPT tools, a login with two features, and the two static authorized flags
 * that Authorized switches together. Dispose stops the host before switching all of it off again.
 */
using System;
using System.Diagnostics;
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
    /// GarraTix: the John Deere Operations Center upload and the CNH .cn1 card read back through CNH.cs (the CNHVoyager2 stand-in);
    /// behind the login and feature checks.
    /// </summary>
    public class GarraTixCardsRestTests : IDisposable
    {
        readonly Host host;
        readonly string dir, root;
        readonly ITestOutputHelper log;

        public GarraTixCardsRestTests(ITestOutputHelper log)
        {
            this.log = log;
            dir = Path.Combine(Path.GetTempPath(), "garratix-cardsrest-" + Guid.NewGuid().ToString("N").Substring(0, 8));
            // root is the path Drives.Use returns; the upload test puts its tools under it.
            root = Drives.Use(dir);
            License.Login();
            License.Grant("INTERFACES", "GEOAPI");
            Authorized(true);
            host = Host.Start();
            host.Load(typeof(AGE.AUTOCAD).Assembly);
        }

        static void Authorized(bool on)
        {
            // Both flags move together. The first is looked up as non-public only, the second with
            // public and non-public binding.
            typeof(AGE.AUTOCAD).Assembly.GetType("GarraTix.Licensing").GetProperty("authorized", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, on);
            typeof(Teltano.GeoAPI.Featureset).Assembly.GetType("Teltano.GeoAPI.Licensing")
                .GetProperty("authorized", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).SetValue(null, on);
        }

        public void Dispose()
        {
            // Stops the host before clearing the flags, the licence and the drive mapping. A
            // leftover locked file makes the folder deletion give up quietly on IOException.
            host.Dispose();
            Authorized(false);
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

        /// <summary>A saved drawing with one field classified the legacy way: boundary, AB line and flag.</summary>
        void Farm()
        {
            Classified("_PLINE 500000,7000000 501000,7000000 501000,7001000 500000,7001000 CLOSE", "CLI#FAZ#T1#Limite#BEX");
            Classified("_PLINE 500100,7000100 500900,7000200", "CLI#FAZ#T1#AB1#LAB");
            Classified("_POINT 500500,7000500,0", "CLI#FAZ#T1#Pedra#FLG");
            string dwg = Path.Combine(dir, "farm.dwg");
            Run("_SAVE " + dwg, "_OPEN " + dwg);
        }

        [Fact]
        public void ExportOpsCenter_UploadsTheJohnDeereFolder()
        {
            // The tools folder lives under root, while the upload target lives under the test
            // folder.
            string adapt = Path.Combine(root, "agrocad", "ADAPT"), cloud = Path.Combine(dir, "opc");
            Directory.CreateDirectory(adapt);
            // Copies the upload program from the test's output folder.
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "OpsCenter.exe"), Path.Combine(adapt, "OpsCenter.exe"));
            Process.Start("chmod", "+x \"" + Path.Combine(adapt, "OpsCenter.exe") + "\"").WaitForExit();   // Mono starts only executable files
            // The settings file is one line, "Cloud=" followed by the target folder.
            File.WriteAllText(Path.Combine(adapt, "OpsCenter.txt"), "Cloud=" + cloud + "\n");
            Farm();

            // No folder is chosen for this brand; after ticking it and selecting all, the OK
            // presses go straight to the upload.
            string o = Run("k60EXP", "@Yes", "@treeBrands=JD (Ops. Center)", "@ckbSelectAll=true", "@btnOK", "@OK", "@btnCancel");
            Assert.Contains("@JD_EXP_EXPORTACAO_OK", o);
            // the GS3 folder went up as written: its card with the field
            string card = Assert.Single(Directory.GetFiles(Path.Combine(cloud, "uploads"), "ADAPT.json", SearchOption.AllDirectories));
            Assert.Contains("\"T1\"", File.ReadAllText(card));
        }

        [Fact]
        public void ExportCnh_ThenImportTheCard_DrawsTheSameField()
        {
            // An empty drawing is saved first and reopened after the export, so the import's
            // entities are the only ones listed.
            string empty = Path.Combine(dir, "empty.dwg");
            Run("_SAVE " + empty);
            Farm();
            string outDir = Path.Combine(dir, "cnh");
            Directory.CreateDirectory(outDir);
            Run("k60EXP", "@Yes", "@ckbMulti=true", "@treeBrands=CNH Industrial", "@ckbSelectAll=true", "@btnFolder", "@txtPath=" + outDir,
                "@btnOK", "@btnOK", "@OK", "@btnCancel");
            Run("_OPEN " + empty);

            // "_LIST" runs in the same call, so its listing is part of the transcript checked
            // below.
            string o = Run("k60IMP", "@treeBrands=CNH Industrial", "@btnFolder", "@txtPath=" + outDir, "@btnOK", "@tree=CLI", "@btnOK", "@Yes", "_LIST");
            // the boundary and the AB line as drawn (through 4326 and back); the flag stays in the ISOXML beside the card, as CNH.cs reads no flags
            Assert.Matches(@"LWPOLYLINE layer=FIELD_POLYGONS .*vertices=5 length=4000 area=1000000\.0\d*\n +500000,6999999\.99\d* .*\n.*AGKID=CLI#FAZ#T1#00#BEX#Limite", o);
            // The AB line from 500100,7000100 to 500900,7000200 has length √(800² + 100²) =
            // √650000 ≈ 806.2258, hence 806.22.
            Assert.Matches(@"LWPOLYLINE layer=FIELD_LINES .*vertices=2 length=806\.22\d*\n +500100,7000099\.99\d* 500900,7000199\.99\d*\n.*AGKID=CLI#FAZ#T1#00#LAB#AB1", o);
        }

        [Fact]
        public void CnhCard_WithoutAnSdkInstance_IsRefused()
        {
            // the SDK gives no card without its licence key: the folder is refused, not a NullReferenceException
            var type = typeof(AGE.AUTOCAD).Assembly.GetType("GarraTix.Models.CNH");
            // Builds the instance by reflection through the public (string, int) constructor,
            // passing the test folder and 4326.
            object cnh = Activator.CreateInstance(type, BindingFlags.Public | BindingFlags.Instance, null, new object[] { dir, 4326 }, null);
            type.GetField("_lic_key", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(cnh, "");
            // InstanciaCartao is non-public and is invoked by reflection; with the key field
            // emptied, it must return false.
            Assert.False((bool)type.GetMethod("InstanciaCartao", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(cnh, null));
        }
    }
}
