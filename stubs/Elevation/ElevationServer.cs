// Stand-in for the web elevation service (elevation/xml?locations=lat,lng|...): answers from a terrain grid file.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

namespace Elevation
{
    /// <summary>
    /// Serves GET URL?locations=lat,lng|lat,lng... with an ElevationResponse XML holding, for each
    /// location, lat, lng and the elevation interpolated (bilinear) in an ESRI ASCII grid whose nodes
    /// are in degrees: ncols, nrows, xllcorner (lng), yllcorner (lat), cellsize, then the rows from
    /// north to south.
    /// </summary>
    public class ElevationServer : IDisposable
    {
        static readonly CultureInfo INV = CultureInfo.InvariantCulture;
        readonly HttpListener listener = new HttpListener();
        readonly int ncols, nrows;
        readonly double xll, yll, cell;
        readonly double[,] z;

        public ElevationServer(string gridFile, string url)
        {
            string[] tok = File.ReadAllText(gridFile).Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            ncols = int.Parse(tok[1]); nrows = int.Parse(tok[3]);
            xll = double.Parse(tok[5], INV); yll = double.Parse(tok[7], INV); cell = double.Parse(tok[9], INV);
            z = new double[nrows, ncols];
            for (int r = 0; r < nrows; r++)
                for (int c = 0; c < ncols; c++) z[r, c] = double.Parse(tok[10 + r * ncols + c], INV);
            listener.Prefixes.Add(new Uri(url).GetLeftPart(UriPartial.Authority) + "/");
            listener.Start();
            listener.BeginGetContext(Answer, null);
        }

        /// <summary>Elevation at a point, from the four grid nodes around it (clamped to the grid).</summary>
        double At(double lat, double lng)
        {
            double gx = Math.Max(0, Math.Min(ncols - 1, (lng - xll) / cell));
            double gy = Math.Max(0, Math.Min(nrows - 1, (lat - yll) / cell));
            int c = Math.Min((int)gx, ncols - 2), s = Math.Min((int)gy, nrows - 2);
            double fx = gx - c, fy = gy - s;
            // Row 0 is the north edge, so the node s rows above the south edge is row nrows-1-s.
            double z00 = z[nrows - 1 - s, c], z10 = z[nrows - 1 - s, c + 1], z01 = z[nrows - 2 - s, c], z11 = z[nrows - 2 - s, c + 1];
            return (z00 * (1 - fx) + z10 * fx) * (1 - fy) + (z01 * (1 - fx) + z11 * fx) * fy;
        }

        void Answer(IAsyncResult ar)
        {
            HttpListenerContext ctx;
            try { ctx = listener.EndGetContext(ar); listener.BeginGetContext(Answer, null); }
            catch (Exception) { return; }
            var xml = new StringBuilder("<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<ElevationResponse>\n <status>OK</status>\n");
            foreach (string loc in (ctx.Request.QueryString["locations"] ?? "").Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries))
            {
                double[] ll = loc.Split(',').Select(v => double.Parse(v, INV)).ToArray();
                xml.AppendFormat(INV, " <result>\n  <location>\n   <lat>{0}</lat>\n   <lng>{1}</lng>\n  </location>\n  <elevation>{2}</elevation>\n </result>\n",
                    ll[0], ll[1], At(ll[0], ll[1]));
            }
            byte[] body = Encoding.UTF8.GetBytes(xml.Append("</ElevationResponse>\n").ToString());
            ctx.Response.ContentType = "application/xml; charset=UTF-8";
            ctx.Response.OutputStream.Write(body, 0, body.Length);
            ctx.Response.Close();
        }

        public void Dispose() => listener.Close();

        /// <summary>Elevation GRIDFILE URL: serves until Enter.</summary>
        public static void Main(string[] args)
        {
            using (new ElevationServer(args[0], args[1]))
            {
                Console.WriteLine("elevation service on " + args[1]);
                Console.ReadLine();
            }
        }
    }
}
