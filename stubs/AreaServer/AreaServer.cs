// Stands in for the maker's area server: GET/POST /areas/{user} lists/adds that user's registered areas (JSON), kept in a folder, one file per user.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Collections.Generic;
using System.Web.Script.Serialization;

namespace AreaServer
{
    public sealed class AreaServer
    {
        readonly HttpListener listener = new HttpListener();
        readonly string folder;

        /// <summary>Listens on url (e.g. http://127.0.0.1:58790/) and keeps the areas in folder.</summary>
        public AreaServer(string url, string folder)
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
                try { Answer(c); }
                catch (Exception ex) { c.Response.StatusCode = 500; Write(c, ex.Message); }
                c.Response.Close();
            }
        }

        void Answer(HttpListenerContext c)
        {
            string[] path = c.Request.Url.AbsolutePath.Trim('/').Split('/');
            if (path.Length != 2 || path[0] != "areas" || path[1].Length == 0) { c.Response.StatusCode = 404; return; }
            string user = Uri.UnescapeDataString(path[1]);
            string file = Path.Combine(folder, BitConverter.ToString(Encoding.UTF8.GetBytes(user)).Replace("-", "") + ".json");
            lock (this)
            {
                var json = new JavaScriptSerializer();
                var areas = File.Exists(file) ? json.Deserialize<List<object>>(File.ReadAllText(file)) : new List<object>();
                if (c.Request.HttpMethod == "POST")
                {
                    using (var r = new StreamReader(c.Request.InputStream, Encoding.UTF8)) areas.Add(json.Deserialize<Dictionary<string, object>>(r.ReadToEnd()));
                    File.WriteAllText(file, json.Serialize(areas));
                }
                else if (c.Request.HttpMethod != "GET") { c.Response.StatusCode = 405; return; }
                c.Response.ContentType = "application/json";
                Write(c, json.Serialize(areas));
            }
        }

        static void Write(HttpListenerContext c, string text)
        {
            byte[] body = Encoding.UTF8.GetBytes(text);
            c.Response.OutputStream.Write(body, 0, body.Length);
        }

        /// <summary>AreaServer.exe URL FOLDER: serves until killed.</summary>
        static void Main(string[] args)
        {
            if (args.Length != 2) { Console.Error.WriteLine("usage: AreaServer.exe http://127.0.0.1:PORT/ FOLDER"); Environment.Exit(2); }
            new AreaServer(args[0], args[1]);
            Console.WriteLine("area server on " + args[0] + ", areas in " + args[1]);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
