// Stands in for Amazon S3: path-style PUT/GET of objects (http://host:port/bucket/key) over HTTP on loopback, kept as files in a folder.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace S3
{
    public sealed class S3Server : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        readonly string folder;

        /// <summary>Listens on http://127.0.0.1:port/ and keeps the objects under folder/bucket/key.</summary>
        public S3Server(int port, string folder)
        {
            this.folder = Path.GetFullPath(folder);
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        /// <summary>S3 [port] [folder]: serves until killed.</summary>
        static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 59000;
            using (new S3Server(port, args.Length > 1 ? args[1] : "s3-objects"))
            {
                Console.WriteLine("S3 stand-in on http://127.0.0.1:" + port + "/");
                Thread.Sleep(Timeout.Infinite);
            }
        }

        void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext c;
                try { c = listener.GetContext(); } catch (HttpListenerException) { return; } catch (ObjectDisposedException) { return; }
                try { Handle(c); }
                catch (Exception ex) { c.Response.StatusCode = 500; Write(c.Response, ex.Message, "text/plain"); }
            }
        }

        void Handle(HttpListenerContext c)
        {
            // Unlike Amazon S3, no signature or Authorization header is checked and a bucket need
            // not exist first: a PUT to any bucket name simply creates its folder.
            string key = Uri.UnescapeDataString(c.Request.Url.AbsolutePath).TrimStart('/');
            string file = Path.GetFullPath(Path.Combine(folder, key));
            if (key.Length == 0 || !file.StartsWith(folder + Path.DirectorySeparatorChar)) { c.Response.StatusCode = 400; Write(c.Response, "bad key", "text/plain"); return; }
            switch (c.Request.HttpMethod)
            {
                case "PUT":
                    var body = new MemoryStream();
                    c.Request.InputStream.CopyTo(body);
                    // Chunked uploads are unframed below, but their chunk signatures are never
                    // verified, while S3 checks each one.
                    byte[] data = body.ToArray();
                    // signed streaming uploads come framed in chunks: "size-hex;chunk-signature=...\r\n" data "\r\n", until size 0
                    if ((c.Request.Headers["x-amz-content-sha256"] ?? "").StartsWith("STREAMING-")) data = Unchunk(data);
                    Directory.CreateDirectory(Path.GetDirectoryName(file));
                    File.WriteAllBytes(file, data);
                    c.Response.AddHeader("ETag", "\"" + BitConverter.ToString(System.Security.Cryptography.MD5.Create().ComputeHash(data)).Replace("-", "").ToLowerInvariant() + "\"");
                    c.Response.StatusCode = 200;
                    c.Response.Close();
                    break;
                case "GET":
                    if (!File.Exists(file)) { c.Response.StatusCode = 404; Write(c.Response, "<Error><Code>NoSuchKey</Code></Error>", "application/xml"); return; }
                    // S3 returns the Content-Type stored with the object at upload; this stub
                    // ignores the uploaded type and picks one from the file extension.
                    string type = file.EndsWith(".htm") || file.EndsWith(".html") ? "text/html" : "application/octet-stream";
                    c.Response.StatusCode = 200;
                    Write(c.Response, File.ReadAllBytes(file), type);
                    break;
                // Other methods that S3 supports, such as DELETE, HEAD or bucket listing, get 405
                // here.
                default:
                    c.Response.StatusCode = 405; c.Response.Close(); break;
            }
        }

        static byte[] Unchunk(byte[] data)
        {
            var output = new MemoryStream();
            int i = 0;
            while (i < data.Length)
            {
                int eol = IndexOf(data, i);
                string head = Encoding.ASCII.GetString(data, i, eol - i);
                int size = Convert.ToInt32(head.Split(';')[0], 16);
                if (size == 0) break;
                output.Write(data, eol + 2, size);
                i = eol + 2 + size + 2;
            }
            return output.ToArray();
        }

        static int IndexOf(byte[] data, int from)
        {
            for (int i = from; i < data.Length - 1; i++) if (data[i] == '\r' && data[i + 1] == '\n') return i;
            throw new InvalidDataException("bad chunk");
        }

        static void Write(HttpListenerResponse r, string text, string type) => Write(r, Encoding.UTF8.GetBytes(text), type);

        static void Write(HttpListenerResponse r, byte[] data, string type)
        {
            r.ContentType = type;
            r.ContentLength64 = data.Length;
            r.OutputStream.Write(data, 0, data.Length);
            r.Close();
        }

        public void Dispose() { listener.Close(); }
    }
}
