// Stands in for the Topcon Agriculture Platform: its sign-in (/authorize, /oauth/token) and the AgroCAD integration API (/agrocad-integration/v1: the cff tree, zipped shapefiles, uploads), fields kept in a folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Web.Script.Serialization;

namespace TAP
{
    public sealed class TapServer
    {
        const string Api = "/agrocad-integration/v1/";
        readonly HttpListener listener = new HttpListener();
        readonly string folder;
        readonly Dictionary<string, string> codes = new Dictionary<string, string>();   // code -> client_id
        readonly HashSet<string> accessTokens = new HashSet<string>(), refreshTokens = new HashSet<string>();

        /// <summary>Listens on url (e.g. http://127.0.0.1:58520/); the fields are folder/client/farm/field with
        /// boundary.zip, waylines/*.zip, obstacles/*.zip and tasks/*.zip.</summary>
        public TapServer(string url, string folder)
        {
            this.folder = System.IO.Path.GetFullPath(folder);
            Directory.CreateDirectory(this.folder);
            listener.Prefixes.Add(url);
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        void Serve()
        {
            while (true)
            {
                HttpListenerContext c = listener.GetContext();
                try { lock (this) Answer(c); }
                catch (Exception ex) { c.Response.StatusCode = 500; Write(c, ex.Message); }
                c.Response.Close();
            }
        }

        static string Id(string relative) => BitConverter.ToString(Encoding.UTF8.GetBytes(relative.Replace('\\', '/'))).Replace("-", "");
        string Folder(string id)
        {
            var bytes = Enumerable.Range(0, id.Length / 2).Select(i => Convert.ToByte(id.Substring(i * 2, 2), 16)).ToArray();
            string relative = Encoding.UTF8.GetString(bytes);
            if (relative.Split('/').Contains("..")) throw new ArgumentException(id);
            return System.IO.Path.Combine(folder, relative);
        }
        static string New() => Guid.NewGuid().ToString("N");

        void Answer(HttpListenerContext c)
        {
            string path = c.Request.Url.AbsolutePath;
            // Unlike a real OAuth authorization endpoint, no sign-in or consent page is shown: any
            // request with response_type=code, a client_id and a redirect_uri is redirected at
            // once with a fresh code.
            if (path == "/authorize")
            {
                // the user signs in and allows the app: back to the app's address with a code and its state
                var q = c.Request.QueryString;
                if (q["response_type"] != "code" || string.IsNullOrEmpty(q["client_id"]) || string.IsNullOrEmpty(q["redirect_uri"])) { c.Response.StatusCode = 400; return; }
                string code = New();
                codes[code] = q["client_id"];
                c.Response.Redirect(q["redirect_uri"] + "?code=" + code + "&state=" + Uri.EscapeDataString(q["state"] ?? ""));
                return;
            }
            if (path == "/oauth/token" && c.Request.HttpMethod == "POST")
            {
                var form = Form(c);
                // No client_secret is asked for, and the redirect_uri that OAuth requires to match
                // the authorization request is not checked, so a code and its client_id alone are
                // enough.
                bool ok = form.TryGetValue("grant_type", out string grant) && form.TryGetValue("client_id", out string client) &&
                    (grant == "authorization_code" && form.TryGetValue("code", out string code) && codes.TryGetValue(code, out string owner) && owner == client && codes.Remove(code)
                  || grant == "refresh_token" && form.TryGetValue("refresh_token", out string refresh) && refreshTokens.Contains(refresh));
                // OAuth 2.0 (RFC 6749) answers invalid_grant with status 400; this stub answers
                // 403.
                if (!ok) { c.Response.StatusCode = 403; Json(c, new Dictionary<string, object> { { "error", "invalid_grant" } }); return; }
                // A refresh hands back the same refresh token, and access tokens kept here stay
                // valid whatever expires_in says, until the process ends.
                string access = New(), newRefresh = grant == "refresh_token" ? form["refresh_token"] : New();
                accessTokens.Add(access); refreshTokens.Add(newRefresh);
                Json(c, new Dictionary<string, object> { { "access_token", access }, { "refresh_token", newRefresh }, { "expires_in", 3600 }, { "token_type", "Bearer" } });
                return;
            }
            if (!path.StartsWith(Api)) { c.Response.StatusCode = 404; return; }
            string auth = c.Request.Headers["Authorization"] ?? "";
            if (!auth.StartsWith("Bearer ") || !accessTokens.Contains(auth.Substring(7))) { c.Response.StatusCode = 401; return; }

            string[] p = path.Substring(Api.Length).Trim('/').Split('/');
            if (c.Request.HttpMethod == "GET")
            {
                if (p.Length == 1 && p[0] == "cff") { Json(c, Tree()); return; }
                if (p.Length == 2)
                {
                    string target = Folder(p[1]);
                    switch (p[0])
                    {
                        case "fields": Send(c, System.IO.Path.Combine(target, "boundary.zip")); return;
                        case "obstacles": SendAll(c, Directory.Exists(System.IO.Path.Combine(target, "obstacles")) ? Directory.GetFiles(System.IO.Path.Combine(target, "obstacles"), "*.zip") : new string[0]); return;
                        case "waylines":
                        case "tasks": Send(c, target); return;
                    }
                }
            }
            else if (c.Request.HttpMethod == "POST" && p.Last() == "upload")
            {
                (string name, byte[] zip) = Upload(c);
                if (zip == null) { c.Response.StatusCode = 400; return; }
                string field, target;
                if (p.Length == 2 && p[0] == "field")
                {
                    // a new field (or its new boundary): client#farm#field# leads the names of the files in the zip
                    string[] cft;
                    using (var a = new ZipArchive(new MemoryStream(zip)))
                        cft = a.Entries.Select(e => e.Name.Split('#')).FirstOrDefault(x => x.Length >= 4);
                    if (cft == null) { c.Response.StatusCode = 400; return; }
                    field = System.IO.Path.Combine(folder, cft[0], cft[1], cft[2]);
                    target = System.IO.Path.Combine(field, "boundary.zip");
                }
                else if (p.Length == 4 && (p[0] == "field" && p[2] == "waylines" || p[0] == "fields" && p[2] == "obstacles"))
                {
                    field = Folder(p[1]);
                    if (!File.Exists(System.IO.Path.Combine(field, "boundary.zip"))) { c.Response.StatusCode = 404; return; }
                    target = System.IO.Path.Combine(field, p[2], System.IO.Path.GetFileName(name));
                }
                else { c.Response.StatusCode = 404; return; }
                Directory.CreateDirectory(System.IO.Path.GetDirectoryName(target));
                File.WriteAllBytes(target, zip);
                Json(c, new Dictionary<string, object> { { "id", Id(target.Substring(folder.Length + 1)) } });
                return;
            }
            c.Response.StatusCode = 404;
        }

        /// <summary>Clients, farms and fields (GET /cff), with each field's boundary, obstacles, waylines and tasks.</summary>
        List<object> Tree()
        {
            string Rel(string f) => f.Substring(folder.Length + 1);
            IEnumerable<string> Dirs(string d) => Directory.GetDirectories(d).OrderBy(x => x);
            IEnumerable<string> Zips(string d, string sub) => Directory.Exists(System.IO.Path.Combine(d, sub)) ? Directory.GetFiles(System.IO.Path.Combine(d, sub), "*.zip").OrderBy(x => x) : Enumerable.Empty<string>();
            return Dirs(folder).Select(cl => (object)new Dictionary<string, object> {
                { "Name", System.IO.Path.GetFileName(cl) },
                { "Farms", Dirs(cl).Select(fa => new Dictionary<string, object> {
                    { "Name", System.IO.Path.GetFileName(fa) },
                    { "Fields", Dirs(fa).Where(t => File.Exists(System.IO.Path.Combine(t, "boundary.zip"))).Select(t => new Dictionary<string, object> {
                        { "Id", Id(Rel(t)) }, { "Name", System.IO.Path.GetFileName(t) },
                        { "Boundaries", new[] { new Dictionary<string, object> { { "Id", Id(Rel(t)) }, { "Name", System.IO.Path.GetFileName(t) + " (Boundary part)" } } }
                            .Concat(Zips(t, "obstacles").Select(o => new Dictionary<string, object> { { "Id", Id(Rel(o)) }, { "Name", System.IO.Path.GetFileName(o) } })).ToList() },
                        { "GuidanceLines", Zips(t, "waylines").Select(w => new Dictionary<string, object> {
                            { "Id", Id(Rel(w)) }, { "Name", System.IO.Path.GetFileNameWithoutExtension(w) }, { "GuidanceType", GuidanceType(w) },
                            { "CreatedAt", File.GetLastWriteTimeUtc(w).ToString("o") } }).ToList() },
                        { "Tasks", Zips(t, "tasks").Select(k => new Dictionary<string, object> {
                            { "Id", Id(Rel(k)) }, { "Name", System.IO.Path.GetFileNameWithoutExtension(k) }, { "OperationType", "Task" },
                            { "CreatedAt", File.GetLastWriteTimeUtc(k).ToString("o") } }).ToList() } }).ToList() } }).ToList() } }).ToList();
        }

        /// <summary>AB for a line of two points, Curve for more, MultiLine for several parts (the first record of the zipped .shp).</summary>
        static string GuidanceType(string zipFile)
        {
            using (var a = ZipFile.OpenRead(zipFile))
            {
                var shp = a.Entries.FirstOrDefault(e => e.Name.EndsWith(".shp", StringComparison.OrdinalIgnoreCase));
                if (shp == null) return "AB";
                var bytes = new MemoryStream();
                using (var s = shp.Open()) s.CopyTo(bytes);
                byte[] b = bytes.ToArray();
                if (b.Length < 152) return "AB";
                int parts = BitConverter.ToInt32(b, 144), points = BitConverter.ToInt32(b, 148);
                return parts > 1 ? "MultiLine" : points > 2 ? "Curve" : "AB";
            }
        }

        static Dictionary<string, string> Form(HttpListenerContext c)
        {
            using (var r = new StreamReader(c.Request.InputStream, Encoding.UTF8))
                return r.ReadToEnd().Split('&').Where(x => x.Contains('=')).ToDictionary(
                    x => WebUtility.UrlDecode(x.Substring(0, x.IndexOf('='))), x => WebUtility.UrlDecode(x.Substring(x.IndexOf('=') + 1)));
        }

        /// <summary>The part named "file" of a multipart/form-data body: its file name and bytes.</summary>
        static (string, byte[]) Upload(HttpListenerContext c)
        {
            string type = c.Request.ContentType ?? "";
            int i = type.IndexOf("boundary=");
            if (!type.StartsWith("multipart/form-data") || i < 0) return (null, null);
            byte[] sep = Encoding.ASCII.GetBytes("--" + type.Substring(i + 9).Trim('"'));
            var ms = new MemoryStream();
            c.Request.InputStream.CopyTo(ms);
            byte[] body = ms.ToArray();
            int start = Find(body, sep, 0);
            while (start >= 0)
            {
                int headEnd = Find(body, Encoding.ASCII.GetBytes("\r\n\r\n"), start);
                int next = Find(body, sep, start + sep.Length);
                if (headEnd < 0 || next < 0) break;
                string head = Encoding.UTF8.GetString(body, start, headEnd - start);
                var disposition = head.Split('\n').FirstOrDefault(l => l.StartsWith("Content-Disposition", StringComparison.OrdinalIgnoreCase)) ?? "";
                string Param(string n) { int k = disposition.IndexOf(n + "=\""); return k < 0 ? null : disposition.Substring(k + n.Length + 2, disposition.IndexOf('"', k + n.Length + 2) - k - n.Length - 2); }
                if (Param("name") == "file")
                    return (Param("filename"), body.Skip(headEnd + 4).Take(next - 2 - headEnd - 4).ToArray());
                start = next;
            }
            return (null, null);
        }

        static int Find(byte[] data, byte[] what, int from)
        {
            for (int i = from; i <= data.Length - what.Length; i++)
            {
                int j = 0;
                while (j < what.Length && data[i + j] == what[j]) j++;
                if (j == what.Length) return i;
            }
            return -1;
        }

        static void Send(HttpListenerContext c, string file)
        {
            if (!File.Exists(file)) { c.Response.StatusCode = 404; return; }
            c.Response.ContentType = "application/zip";
            byte[] b = File.ReadAllBytes(file);
            c.Response.OutputStream.Write(b, 0, b.Length);
        }

        /// <summary>The files of several zips in one zip.</summary>
        static void SendAll(HttpListenerContext c, string[] zips)
        {
            if (zips.Length == 0) { c.Response.StatusCode = 404; return; }
            var ms = new MemoryStream();
            using (var all = new ZipArchive(ms, ZipArchiveMode.Create, true))
                foreach (string z in zips)
                    using (var a = ZipFile.OpenRead(z))
                        foreach (var e in a.Entries)
                            using (var from = e.Open()) using (var to = all.CreateEntry(e.FullName).Open()) from.CopyTo(to);
            c.Response.ContentType = "application/zip";
            c.Response.OutputStream.Write(ms.ToArray(), 0, (int)ms.Length);
        }

        static void Json(HttpListenerContext c, object value)
        {
            c.Response.ContentType = "application/json";
            Write(c, new JavaScriptSerializer().Serialize(value));
        }

        static void Write(HttpListenerContext c, string text)
        {
            byte[] body = Encoding.UTF8.GetBytes(text);
            c.Response.OutputStream.Write(body, 0, body.Length);
        }

        /// <summary>TAP.exe URL FOLDER: serves until killed.</summary>
        static void Main(string[] args)
        {
            if (args.Length != 2) { Console.Error.WriteLine("usage: TAP.exe http://127.0.0.1:PORT/ FOLDER"); Environment.Exit(2); }
            new TapServer(args[0], args[1]);
            Console.WriteLine("TAP on " + args[0] + ", fields in " + args[1]);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
