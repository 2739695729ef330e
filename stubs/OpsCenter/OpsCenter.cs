// Stands in for the ADAPT Operations Center program (OpsCenter.exe): "/r LANG" brings the cloud's shapefiles into the data folder and lists them in OPC.txt; "/w LANG /a FOLDER" sends a folder to the cloud. The cloud is a folder named in OpsCenter.txt beside the program (Cloud=..., Data=...).
using System;
using System.IO;
using System.Linq;

namespace OpsCenter
{
    static class OpsCenter
    {
        static int Main(string[] args)
        {
            string here = Path.GetDirectoryName(typeof(OpsCenter).Assembly.Location);
            var settings = File.ReadAllLines(Path.Combine(here, "OpsCenter.txt")).Where(l => l.Contains("="))
                .ToDictionary(l => l.Substring(0, l.IndexOf('=')).Trim(), l => l.Substring(l.IndexOf('=') + 1).Trim(), StringComparer.OrdinalIgnoreCase);
            string cloud = settings["Cloud"];
            string data = settings.TryGetValue("Data", out string d) ? d : @"C:\Teltano\SynoRel\DATA";
            string mode = args.FirstOrDefault()?.ToLowerInvariant();
            if (mode == "/r")
            {
                // every shapefile of the cloud (with its side files) into DATA\OPC, listed relative to DATA in OPC.txt
                var shps = Directory.Exists(cloud) ? Directory.GetFiles(cloud, "*.shp", SearchOption.AllDirectories) : new string[0];
                if (shps.Length == 0) { Console.Error.WriteLine("OpsCenter: nothing in " + cloud); return 1; }
                var lines = shps.Select(shp =>
                {
                    string rel = Path.Combine("OPC", shp.Substring(cloud.TrimEnd('/', '\\').Length + 1));
                    Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(data, rel)));
                    foreach (string f in Directory.GetFiles(Path.GetDirectoryName(shp), Path.GetFileNameWithoutExtension(shp) + ".*"))
                        File.Copy(f, Path.Combine(data, Path.ChangeExtension(rel, Path.GetExtension(f))), true);
                    return rel.Replace('/', '\\');
                }).ToArray();
                File.WriteAllLines(Path.Combine(data, "OPC.txt"), lines);
                return 0;
            }
            int a = Array.FindIndex(args, x => x.Equals("/a", StringComparison.OrdinalIgnoreCase));
            if (mode == "/w" && a > 0 && a + 1 < args.Length && Directory.Exists(args[a + 1]))
            {
                // the folder goes to the cloud as sent, under uploads\<time>
                string from = args[a + 1], to = Path.Combine(cloud, "uploads", DateTime.Now.ToString("yyyyMMddHHmmssfff"));
                foreach (string f in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
                {
                    string target = Path.Combine(to, f.Substring(from.TrimEnd('/', '\\').Length + 1));
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    File.Copy(f, target);
                }
                return 0;
            }
            Console.Error.WriteLine("usage: OpsCenter.exe /r LANG | /w LANG /a FOLDER");
            return 2;
        }
    }
}
