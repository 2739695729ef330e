using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Host;
using Xunit;
using Xunit.Abstractions;

namespace Tests
{
    /// <summary>
    /// GarraTix's Topcon TAP cloud (k60EXP / k60IMP, brand "Topcon (TAP)") against the TAP stand-in (stubs/TAP) started here,
    /// reached through teltano/synorel/config/tap.txt; the test plays the user's browser for the sign-in.
    /// </summary>
    public class GarraTixTapTests : IDisposable
    {
        readonly Host host;
        readonly string dir, root, opened, path;
        readonly ITestOutputHelper log;
        readonly Process tap;
        readonly Thread browser;
        volatile bool done;

        public GarraTixTapTests(ITestOutputHelper log)
        {
            this.log = log;
            dir = Path.Combine(Path.GetTempPath(), "garratix-tap-" + Guid.NewGuid().ToString("N").Substring(0, 8));
            root = Drives.Use(dir);
            License.Login();
            License.Grant("INTERFACES", "SHP-IMP", "SHP-EXP", "GEOAPI");
            typeof(AGE.AUTOCAD).Assembly.GetType("GarraTix.Licensing").GetProperty("authorized", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, true);
            foreach (var type in new[] { typeof(Teltano.GeoAPI.Featureset).Assembly.GetType("Teltano.GeoAPI.Licensing"),
                                         typeof(Teltano.Shapefile.Reader).Assembly.GetType("Teltano.Shapefile.Licensing") })
                type.GetProperty("authorized", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).SetValue(null, true);

            // the desktop's URL opener records what it is asked to open; the "browser" below goes there
            opened = Path.Combine(dir, "opened.txt");
            path = Environment.GetEnvironmentVariable("PATH");
            File.WriteAllText(Path.Combine(dir, "xdg-open"), "#!/bin/sh\necho \"$1\" >> " + opened + "\n");
            Process.Start("chmod", "+x " + Path.Combine(dir, "xdg-open")).WaitForExit();
            Environment.SetEnvironmentVariable("PATH", dir + ":" + path);
            browser = new Thread(Browse) { IsBackground = true };
            browser.Start();

            string auth = File.ReadAllLines(Path.Combine(root, "synorel", "config", "tap.txt")).First(l => l.StartsWith("_baseAuth=")).Substring(10);
            tap = Process.Start(new ProcessStartInfo("mono", "\"" + typeof(TAP.TapServer).Assembly.Location + "\" " + auth + "/ \"" + Path.Combine(dir, "tap") + "\"")
            { UseShellExecute = false, RedirectStandardOutput = true });
            tap.StandardOutput.ReadLine();

            host = Host.Start();
            host.Load(typeof(AGE.AUTOCAD).Assembly);
        }

        /// <summary>The user's browser: opens each sign-in page it is sent to and lets the sign-in send it back to the program.</summary>
        void Browse()
        {
            int seen = 0;
            while (!done)
            {
                Thread.Sleep(100);
                string[] urls = File.Exists(opened) ? File.ReadAllLines(opened) : new string[0];
                for (; seen < urls.Length; seen++)
                    if (urls[seen].Contains("/authorize?"))
                        try { new WebClient().DownloadString(urls[seen]); } catch (WebException) { }
            }
        }

        public void Dispose()
        {
            done = true;
            host.Dispose();
            tap.Kill();
            // the sign-in belongs to this stand-in: the next test signs in again
            var tapType = typeof(AGE.AUTOCAD).Assembly.GetType("GarraTix.TAP");
            tapType.GetField("_apiClient", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
            typeof(AGE.AUTOCAD).Assembly.GetType("GarraTix.OAuth2.ApiCredentials").GetMethod("Credencial_Limpar").Invoke(null, null);
            typeof(AGE.AUTOCAD).Assembly.GetType("GarraTix.Licensing").GetProperty("authorized", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
            License.Refuse();
            Environment.SetEnvironmentVariable("PATH", path);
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

        [Fact]
        public void ExportAField_ThenListTheTreeAndImportItsBoundaryAndGuidance()
        {
            Classified("_PLINE 500000,7000000 501000,7000000 501000,7001000 500000,7001000 CLOSE", "CLI#FAZ#T1#Limite#BEX");
            Classified("_PLINE 500100,7000100 500900,7000200", "CLI#FAZ#T1#AB1#LAB");
            string dwg = Path.Combine(dir, "farm.dwg");
            Run("_SAVE " + dwg, "_OPEN " + dwg);

            // k60EXP: signs in through the browser, uploads the field's boundary and AB line; the stand-in keeps them
            Run("k60EXP", "@Yes", "@treeBrands=Topcon (TAP)", "@ckbSelectAll=true", "@btnOK", "@OK", "@btnCancel");
            string field = Path.Combine(dir, "tap", "CLI", "FAZ", "T1");
            Assert.True(File.Exists(Path.Combine(field, "boundary.zip")));
            Assert.Single(Directory.GetFiles(Path.Combine(field, "waylines"), "*.zip"));
            // then the browser shows the field's page on the platform
            Assert.EndsWith("/overview/fields/details/" + BitConverter.ToString(System.Text.Encoding.UTF8.GetBytes("CLI/FAZ/T1")).Replace("-", ""), File.ReadAllLines(opened).Last());

            // a new session signs in with the stored credential, without the browser
            typeof(AGE.AUTOCAD).Assembly.GetType("GarraTix.TAP").GetField("_apiClient", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
            // k60IMP: the account's client/farm/field tree; the field's boundary and guidance drawn with their AGKIDs
            string o = Run("k60IMP", "@treeBrands=Topcon (TAP)", "@tree=+T1", "@tree=T1", "@btnOK", "@Yes", "_LIST");
            Assert.Single(File.ReadAllLines(opened), u => u.Contains("/authorize?"));
            Assert.Matches(@"FIELD_POLYGONS .* vertices=5 length=4000 .*\n.* 501000,7000999\.99\d*.*\n.*AGKID=CLI#FAZ#T1#00#BEX#", o);
            Assert.Matches(@"FIELD_LINES .* length=806\.22\d*\n +500100,7000099\.99\d* 500900,7000199\.99\d*\n.*AGKID=CLI#FAZ#T1#00#LAB#CLI#FAZ#T1#AB1", o);
        }
    }
}
