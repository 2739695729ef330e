// Stands in for the Trimble Ag cloud: sign-in (/authorize, /oauth/token) and the API under /api/ (organizations; per organization clients, farms, fields, boundaries, guidancelines, landmarks, cropzones, fieldoperations, files: list, get, create, update, retire, unretire), kept in a folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace TrimbleAg
{
    public sealed class TrimbleAgServer
    {
        readonly HttpListener listener = new HttpListener();
        readonly string folder;
        readonly HashSet<string> accessTokens = new HashSet<string>(), codes = new HashSet<string>();
        static readonly string[] Heavy = { "Geometry", "Sensors", "Samples" };

        /// <summary>Listens on url (e.g. http://127.0.0.1:58442/); the organizations are folder/organizations.json, an organization's
        /// objects folder/ORG/KIND.json, the refresh tokens of signed-in users folder/tokens.txt.</summary>
        public TrimbleAgServer(string url, string folder)
        {
            this.folder = folder;
            Directory.CreateDirectory(folder);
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

        void Answer(HttpListenerContext c)
        {
            string[] path = c.Request.Url.AbsolutePath.Trim('/').Split('/').Select(Uri.UnescapeDataString).ToArray();
            string method = c.Request.HttpMethod;
            var raw = new MemoryStream();
            c.Request.InputStream.CopyTo(raw);
            string body = Encoding.UTF8.GetString(raw.ToArray());
            if (path[0] == "authorize")
            {
                // the one user of the stand-in is signed in at once: back to the caller with a code
                string code = Guid.NewGuid().ToString("N");
                codes.Add(code);
                c.Response.Redirect(c.Request.QueryString["redirect_uri"] + "?code=" + code + "&state=" + c.Request.QueryString["state"]);
                return;
            }
            if (path[0] == "oauth" && path.ElementAtOrDefault(1) == "token" && method == "POST")
            {
                var form = body.Split('&').Select(p => p.Split('=')).ToDictionary(p => p[0], p => Uri.UnescapeDataString(p.ElementAtOrDefault(1) ?? "").Replace('+', ' '));
                string tokens = Path.Combine(folder, "tokens.txt");
                var known = File.Exists(tokens) ? File.ReadAllLines(tokens).ToList() : new List<string>();
                bool ok = form.TryGetValue("grant_type", out string grant) && (grant == "refresh_token" && known.Contains(form["refresh_token"])
                    || grant == "authorization_code" && codes.Remove(form["code"]));
                if (!ok) { c.Response.StatusCode = 401; Write(c, "{\"error\":\"invalid_grant\"}"); return; }
                string access = Guid.NewGuid().ToString("N"), refresh = grant == "refresh_token" ? form["refresh_token"] : Guid.NewGuid().ToString("N");
                // Access tokens here live only in the process's memory and never expire, though
                // the reply gives expires_in 3600; under OAuth 2.0 that value is the token's
                // lifetime in seconds, after which a real service refuses the token.
                accessTokens.Add(access);
                if (!known.Contains(refresh)) File.AppendAllLines(tokens, new[] { refresh });
                Json(c, new JObject { ["access_token"] = access, ["refresh_token"] = refresh, ["expires_in"] = 3600 });
                return;
            }
            if (path[0] != "api") { c.Response.StatusCode = 404; return; }
            string auth = c.Request.Headers["Authorization"] ?? "";
            if (!auth.StartsWith("Bearer ") || !accessTokens.Contains(auth.Substring(7))) { c.Response.StatusCode = 401; return; }
            if (path.Length == 2 && path[1] == "organizations" && method == "GET") { Json(c, Load(Path.Combine(folder, "organizations.json"))); return; }
            if (path.Length < 4 || path[1] != "organizations") { c.Response.StatusCode = 404; return; }
            string org = path[2], kind = path[3], id = path.ElementAtOrDefault(4), action = path.ElementAtOrDefault(5);
            string file = Path.Combine(folder, org, kind + ".json");
            JArray items = Load(file);
            if (id == null && method == "GET")
            {
                var list = new JArray(items.Select(i => { var o = (JObject)i.DeepClone(); foreach (string h in Heavy) o.Remove(h); return o; }));
                Json(c, list);
                return;
            }
            if (id == null && method == "POST")
            {
                var item = kind == "files" ? new JObject { ["Name"] = c.Request.QueryString["name"], ["Type"] = c.Request.QueryString["type"] } : JObject.Parse(body);
                item["Id"] = Guid.NewGuid().ToString();
                item["IsRetired"] = false;
                item["ModifiedAt"] = DateTime.UtcNow;
                if (kind == "files")
                {
                    Directory.CreateDirectory(Path.Combine(folder, org, "files"));
                    File.WriteAllBytes(Path.Combine(folder, org, "files", (string)item["Id"] + "_" + Path.GetFileName((string)item["Name"])), raw.ToArray());
                }
                if (kind == "farms") item["ClientName"] = Load(Path.Combine(folder, org, "clients.json")).FirstOrDefault(x => (string)x["Id"] == (string)item["ClientId"])?["Name"];
                if (kind == "fields") item["FarmName"] = Load(Path.Combine(folder, org, "farms.json")).FirstOrDefault(x => (string)x["Id"] == (string)item["FarmId"])?["Name"];
                items.Add(item);
                Save(file, items);
                Json(c, kind == "files" ? (JToken)item : new JObject { ["id"] = item["Id"], ["Links"] = new JArray() });
                return;
            }
            var one = (JObject)items.FirstOrDefault(x => (string)x["Id"] == id);
            if (one == null) { c.Response.StatusCode = 404; return; }
            if (method == "GET" && action == null) Json(c, one);
            else if (method == "GET" && (action == "sensors" || action == "samples")) Json(c, one[char.ToUpper(action[0]) + action.Substring(1)] ?? new JArray());
            else if (method == "PUT" && action == null || method == "POST" && (action == "retire" || action == "unretire"))
            {
                if (method == "PUT") one.Merge(JObject.Parse(body), new JsonMergeSettings { MergeArrayHandling = MergeArrayHandling.Replace });
                else one["IsRetired"] = action == "retire";
                one["ModifiedAt"] = DateTime.UtcNow;
                Save(file, items);
                Json(c, new JObject { ["id"] = id, ["Links"] = new JArray() });
            }
            else c.Response.StatusCode = 405;
        }

        static JArray Load(string file) => File.Exists(file) ? JArray.Parse(File.ReadAllText(file)) : new JArray();

        static void Save(string file, JArray items)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, items.ToString());
        }

        static void Json(HttpListenerContext c, JToken t)
        {
            c.Response.ContentType = "application/json";
            Write(c, t.ToString(Formatting.None));
        }

        static void Write(HttpListenerContext c, string text)
        {
            byte[] b = Encoding.UTF8.GetBytes(text);
            c.Response.OutputStream.Write(b, 0, b.Length);
        }

        /// <summary>TrimbleAg.exe URL FOLDER: serves until killed.</summary>
        static void Main(string[] args)
        {
            if (args.Length != 2) { Console.Error.WriteLine("usage: TrimbleAg.exe http://127.0.0.1:PORT/ FOLDER"); Environment.Exit(2); }
            new TrimbleAgServer(args[0], args[1]);
            Console.WriteLine("trimble ag on " + args[0] + ", data in " + args[1]);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
