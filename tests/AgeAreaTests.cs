/*
 * Runs the AGE area commands inside an AutoCAD host against a separate area server process on
 * loopback, with a new temp folder and port for each test. The constructor logs in, maps the
 * folder with Drives.Use, starts the server on a port the system picked, writes that port into
 * areas_conexao.txt and loads AGE into the host. Dispose undoes these steps. Tests register areas
 * either through GOREG or by posting squares straight to the server's url. They then check the
 * server's list, the polylines drawn in the current space, or the fields AllowedAreas keeps.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Host;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Teltano.FieldData;
using Xunit;

namespace Tests
{
    /// <summary>Registered-area jobs (GOREG, GOUNL, aeGET, aeCAD) behind the login check, against the area-server stand-in on loopback.</summary>
    public class AgeAreaTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance, and so a new folder, for each test, so every test starts
        /// with a server holding no areas.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "areas-" + Guid.NewGuid().ToString("N"));
        readonly Process server;
        readonly string url;
        readonly Host host;

        public AgeAreaTests()
        {
            License.Login();
            string teltano = Drives.Use(dir);
            // Binding port 0 lets the system choose an unused loopback port; the listener is
            // stopped at once so the server process can bind that same port.
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            // its own process, as the real server is: it answers once it prints that it listens
            server = Process.Start(new ProcessStartInfo("mono", "\"" + typeof(AreaServer.AreaServer).Assembly.Location + "\" http://127.0.0.1:" + port + "/ \"" + Path.Combine(dir, "areas") + "\"")
                { UseShellExecute = false, RedirectStandardOutput = true });
            // ReadLine blocks until the server's first line, so no request goes out before it
            // listens; any other line, or null when the process has already exited, fails the
            // constructor.
            Assert.StartsWith("area server on", server.StandardOutput.ReadLine());
            File.WriteAllText(Path.Combine(teltano, "agrocad", "config", "areas_conexao.txt"), "Host=127.0.0.1\nPort=" + port + "\n");
            // Key is escaped because it forms one path segment; Areas reads this url with GET and
            // RegisterSquare posts to it.
            url = "http://127.0.0.1:" + port + "/areas/" + Uri.EscapeDataString(Key);
            host = Host.Start();
            host.Load(typeof(AGE.AUTOCAD).Assembly);
        }

        public void Dispose()
        {
            host.Dispose();
            // The host is closed first, and the server is waited for before the folder holding its
            // areas is deleted.
            server.Kill();
            server.WaitForExit();
            License.Refuse();
            Drives.Release();
            Directory.Delete(dir, true);
        }

        /// <summary>The key the commands give AREAS (AUTOCAD.secret): the user the server keeps areas for.</summary>
        static string Key => (string)typeof(AGE.AUTOCAD).GetField("secret", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);

        /// <summary>The user's areas as the server keeps them; a posted square registers one.</summary>
        JArray Areas() => JArray.Parse(new WebClient().DownloadString(url));

        /// <summary>
        /// One area with a single ring, corners in the order (x,y), (x+side,y), (x+side,y+side),
        /// (x,y+side): RegisterSquare(0, 0, 100) covers 0..100 on both axes, an area of 10000.
        /// </summary>
        void RegisterSquare(double x, double y, double side)
        {
            var ring = new[] { new Point(x, y), new Point(x + side, y), new Point(x + side, y + side), new Point(x, y + side) };
            new WebClient().UploadString(url, JsonConvert.SerializeObject(new { Description = "T", EPSG = 31982, Boundaries = new[] { ring } }));
        }

        Polyline[] Polylines()
        {
            using (var tr = host.Database.TransactionManager.StartTransaction())
            {
                var ms = (BlockTableRecord)tr.GetObject(host.Database.CurrentSpaceId, OpenMode.ForRead);
                return ms.Cast<ObjectId>().Select(i => tr.GetObject(i, OpenMode.ForRead)).OfType<Polyline>().ToArray();
            }
        }

        [Fact]
        public void Registry_RegistersThePickedOutlineWithItsDescriptionOnTheServer()
        {
            // Draws the square, opens GOREG, presses btnAdd, picks the last drawn entity and types
            // its description; the X values checked below show the vertices are kept in drawing
            // order.
            host.Run("_PLINE 0,0 100,0 100,100 0,100 CLOSE", "GOREG", "@btnAdd", "LAST", "Talhao 1", "ESC");
            JToken area = Areas().Single();
            Assert.Equal("Talhao 1", (string)area["Description"]);
            Assert.Equal(new[] { 0.0, 100, 100, 0 }, area["Boundaries"].Single().Select(p => (double)p["X"]).ToArray());
        }

        [Fact]
        public void WorkingLimits_RejectTheOutlineOutsideTheRegisteredAreas()
        {
            RegisterSquare(0, 0, 100);
            // The first outline matches the registered square; the second, 500..600, lies wholly
            // outside it, so it is the single rejected limit and starts at x 500.
            host.Run("_PLINE 0,0 100,0 100,100 0,100 CLOSE", "_PLINE 500,500 600,500 600,600 500,600 CLOSE");
            Assert.Contains("Alguns limites não foram autorizados", host.Run("GOUNL", "ALL"));
            Assert.Equal(500, AGE.SYNOREL.AGE_ALLOWED_LIMITS_REJECTED.Single()[0].X);
        }

        [Fact]
        public void Get_DrawsTheRegisteredAreaAroundTheClick()
        {
            RegisterSquare(0, 0, 100);
            RegisterSquare(500, 500, 10);
            // The click at 50,50 lies only in the 0..100 square, so just that one is drawn, with
            // area 100 × 100 = 10000, and the 10-unit square at 500,500 is not.
            host.Run("GOUNL", "ESC", "aeGET", "50,50", "");
            var field = Polylines().Single();
            Assert.Equal(AGE.SYNOREL.LAY_FIELDS, field.Layer);
            Assert.Equal(10000, field.Area, 6);
        }

        [Fact]
        public void Cadeado_AnsweredNo_DrawsTheRegisteredAreaAroundTheClick()
        {
            RegisterSquare(0, 0, 100);
            host.Run("GOUNL", "ESC", "aeCAD", "@No", "50,50", "");
            Assert.Equal(10000, Polylines().Single().Area, 6);
        }

        [Fact]
        public void AllowedAreas_DropsTheFieldsOutsideTheRegisteredAreas()
        {
            RegisterSquare(0, 0, 100);
            new AGAreaManager.AREAS(Key, "ha").Dispose();   // as EXPORT's field does before the gate
            // inside spans 10..60, wholly in the registered square; across spans 80..130 and
            // leaves it, so only inside is kept, and Assert.Same checks that the very object
            // passed in comes back.
            Field inside = Square(10, 10, 50), across = Square(80, 80, 50);
            Assert.Same(inside, Teltano.Licensing.AllowOrBlockAreas.AllowedAreas(new List<Field> { inside, across }).Single());
        }

        static Field Square(double x, double y, double side)
        {
            var f = new Field();
            f.Boundaries.Add(new Boundary { Points = { new Point(x, y), new Point(x + side, y), new Point(x + side, y + side), new Point(x, y + side) } });
            return f;
        }
    }
}
