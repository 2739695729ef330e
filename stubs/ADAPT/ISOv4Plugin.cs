// Stands in for AgGateway ADAPT's ISOv4Plugin: reads and writes TASKDATA.XML (ISO 11783-10 customers, farms, partfields, polygons, guidance, points).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using AgGateway.ADAPT.ApplicationDataModel.Common;
using AgGateway.ADAPT.ApplicationDataModel.FieldBoundaries;
using AgGateway.ADAPT.ApplicationDataModel.Guidance;
using AgGateway.ADAPT.ApplicationDataModel.Logistics;
using AgGateway.ADAPT.ApplicationDataModel.Representations;
using AgGateway.ADAPT.ApplicationDataModel.Shapes;
using AgGateway.ADAPT.Plugins;
using AgGateway.ADAPT.Representation.UnitSystem.ExtensionMethods;
using ADM = AgGateway.ADAPT.ApplicationDataModel.ADM.ApplicationDataModel;

namespace AgGateway.ADAPT.ISOv4Plugin
{
    public class Plugin : IPlugin
    {
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
        static readonly Representation.UnitSystem.UnitOfMeasure M2 = new Representation.UnitSystem.UnitOfMeasure { Code = "m2" };
        // LSG A: 1 exterior, 2 interior, 5 guidance pattern; PLN A=1 partfield boundary; PFD D the field's area in m²; PNT A=1 flag; GPN C: 1 AB, 3 curve
        public string Name => "ISO v4 Plugin";

        public void Initialize(string args = null) { }

        /// <summary>TASKDATA.XML in the folder itself or in its TASKDATA subfolder (any case).</summary>
        static string TaskData(string dataPath)
        {
            if (!Directory.Exists(dataPath)) return null;
            foreach (string dir in new[] { dataPath }.Concat(Directory.GetDirectories(dataPath).Where(d => Path.GetFileName(d).Equals("TASKDATA", StringComparison.OrdinalIgnoreCase))))
            {
                string file = Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileName(f).Equals("TASKDATA.XML", StringComparison.OrdinalIgnoreCase));
                if (file != null) return file;
            }
            return null;
        }

        public bool IsDataCardSupported(string dataPath, Properties properties = null) => TaskData(dataPath) != null;

        /// <summary>
        /// Only customers, farms and partfields are read here, with their boundaries, guidance and
        /// flag points. Tasks, products, devices and time logs are ignored, so Documents.LoggedData
        /// stays empty, unlike ADAPT's ISOv4Plugin, which imports tasks and their logged data.
        /// </summary>
        public IList<ADM> Import(string dataPath, Properties properties = null)
        {
            var ret = new List<ADM>();
            string file = TaskData(dataPath);
            if (file == null) return ret;
            XElement root = XDocument.Load(file).Root;
            var adm = new ADM();
            var cat = adm.Catalog;
            cat.Description = (string)root.Attribute("ManagementSoftwareManufacturer");
            var growers = new Dictionary<string, Grower>();
            var farms = new Dictionary<string, Farm>();
            foreach (XElement ctr in root.Elements("CTR"))
            {
                var g = new Grower { Name = (string)ctr.Attribute("B") };
                growers[(string)ctr.Attribute("A")] = g;
                cat.Growers.Add(g);
            }
            foreach (XElement frm in root.Elements("FRM"))
            {
                var f = new Farm { Description = (string)frm.Attribute("B"), GrowerId = Ref(growers, frm, "I")?.Id.ReferenceId };
                farms[(string)frm.Attribute("A")] = f;
                cat.Farms.Add(f);
            }
            foreach (XElement pfd in root.Elements("PFD"))
            {
                var field = new Field { Description = (string)pfd.Attribute("C"), GrowerId = Ref(growers, pfd, "E")?.Id.ReferenceId, FarmId = Ref(farms, pfd, "F")?.Id.ReferenceId };
                if (pfd.Attribute("D") != null)
                    field.Area = new NumericRepresentationValue { Value = new NumericValue { Value = (double)pfd.Attribute("D"), UnitOfMeasure = new UnitOfMeasure { Code = "m2" } } };
                cat.Fields.Add(field);
                foreach (XElement pln in pfd.Elements("PLN").Where(p => (string)p.Attribute("A") == "1"))
                {
                    var poly = new Polygon();
                    foreach (XElement lsg in pln.Elements("LSG"))
                    {
                        var ring = new LinearRing { Points = Points(lsg) };
                        if ((string)lsg.Attribute("A") == "2") poly.InteriorRings.Add(ring);
                        else if (poly.ExteriorRing == null) poly.ExteriorRing = ring;
                    }
                    cat.FieldBoundaries.Add(new FieldBoundary { FieldId = field.Id.ReferenceId, Description = (string)pln.Attribute("B"),
                        SpatialData = new MultiPolygon { Polygons = { poly } } });
                }
                foreach (XElement ggp in pfd.Elements("GGP"))
                {
                    var group = new GuidanceGroup { Description = (string)ggp.Attribute("B") };
                    foreach (XElement gpn in ggp.Elements("GPN"))
                    {
                        List<Point> pts = gpn.Elements("LSG").SelectMany(Points).ToList();
                        // Every GPN type other than 1 becomes an AbCurve in this stub. ADAPT's
                        // plugin maps the ISO pattern types, such as A+, pivot and spiral, to
                        // their own guidance pattern classes.
                        GuidancePattern pattern = (string)gpn.Attribute("C") == "1"
                            ? new AbLine { A = pts.FirstOrDefault(), B = pts.LastOrDefault() }
                            : (GuidancePattern)new AbCurve { Shape = { new LineString { Points = pts } } };
                        pattern.Description = (string)gpn.Attribute("B");
                        cat.GuidancePatterns.Add(pattern);
                        group.GuidancePatternIds.Add(pattern.Id.ReferenceId);
                    }
                    cat.GuidanceGroups.Add(group);
                    field.GuidanceGroupIds.Add(group.Id.ReferenceId);
                }
                foreach (XElement pnt in pfd.Elements("PNT").Where(p => (string)p.Attribute("A") == "1"))
                    cat.PointsOfInterest.Add(new PointOfInterest { FieldId = field.Id.ReferenceId, Description = (string)pnt.Attribute("B"), Point = ToPoint(pnt) });
            }
            ret.Add(adm);
            return ret;
        }

        static T Ref<T>(Dictionary<string, T> map, XElement e, string attr) where T : class
        {
            string id = (string)e.Attribute(attr);
            return id != null && map.TryGetValue(id, out T v) ? v : null;
        }

        static List<Point> Points(XElement lsg) => lsg.Elements("PNT").Select(ToPoint).ToList();

        static Point ToPoint(XElement pnt)
        {
            string e = (string)pnt.Attribute("E");
            return new Point { Y = double.Parse((string)pnt.Attribute("C"), Inv), X = double.Parse((string)pnt.Attribute("D"), Inv),
                Z = e == null ? (double?)null : double.Parse(e, Inv) / 1000 };
        }

        static XElement Pnt(string type, Point p, string name = null)
        {
            var e = new XElement("PNT", new XAttribute("A", type));
            if (name != null) e.Add(new XAttribute("B", name));
            e.Add(new XAttribute("C", p.Y.ToString("0.#########", Inv)), new XAttribute("D", p.X.ToString("0.#########", Inv)));
            if (p.Z.HasValue) e.Add(new XAttribute("E", Math.Round(p.Z.Value * 1000).ToString(Inv)));
            return e;
        }

        static XElement Lsg(string type, IEnumerable<Point> pts, string pntType) => new XElement("LSG", new XAttribute("A", type), pts.Select(p => Pnt(pntType, p)));

        /// <summary>Writes exportPath\TASKDATA\TASKDATA.XML with the catalog's growers, farms and fields.</summary>
        public void Export(ADM dataModel, string exportPath, Properties properties = null)
        {
            var cat = dataModel.Catalog;
            var root = new XElement("ISO11783_TaskData", new XAttribute("VersionMajor", "4"), new XAttribute("VersionMinor", "3"),
                new XAttribute("ManagementSoftwareManufacturer", cat.Description ?? ""), new XAttribute("DataTransferOrigin", "1"));
            var ctr = new Dictionary<int, string>();
            var frm = new Dictionary<int, string>();
            foreach (Grower g in cat.Growers)
            {
                ctr[g.Id.ReferenceId] = "CTR" + (ctr.Count + 1);
                root.Add(new XElement("CTR", new XAttribute("A", ctr[g.Id.ReferenceId]), new XAttribute("B", g.Name ?? "")));
            }
            foreach (Farm f in cat.Farms)
            {
                frm[f.Id.ReferenceId] = "FRM" + (frm.Count + 1);
                var e = new XElement("FRM", new XAttribute("A", frm[f.Id.ReferenceId]), new XAttribute("B", f.Description ?? ""));
                if (f.GrowerId.HasValue && ctr.ContainsKey(f.GrowerId.Value)) e.Add(new XAttribute("I", ctr[f.GrowerId.Value]));
                root.Add(e);
            }
            int nPfd = 0, nGgp = 0, nGpn = 0;
            foreach (Field field in cat.Fields)
            {
                var pfd = new XElement("PFD", new XAttribute("A", "PFD" + ++nPfd), new XAttribute("C", field.Description ?? ""), new XAttribute("D", Math.Round(field.Area?.Value.ConvertToUnit(M2) ?? 0).ToString(Inv)));
                if (field.GrowerId.HasValue && ctr.ContainsKey(field.GrowerId.Value)) pfd.Add(new XAttribute("E", ctr[field.GrowerId.Value]));
                if (field.FarmId.HasValue && frm.ContainsKey(field.FarmId.Value)) pfd.Add(new XAttribute("F", frm[field.FarmId.Value]));
                foreach (FieldBoundary b in cat.FieldBoundaries.Where(x => x.FieldId == field.Id.ReferenceId))
                    foreach (Polygon poly in b.SpatialData.Polygons)
                    {
                        var pln = new XElement("PLN", new XAttribute("A", "1"), new XAttribute("B", b.Description ?? ""));
                        if (poly.ExteriorRing != null) pln.Add(Lsg("1", poly.ExteriorRing.Points, "2"));
                        foreach (LinearRing ring in poly.InteriorRings) pln.Add(Lsg("2", ring.Points, "2"));
                        pfd.Add(pln);
                    }
                foreach (PointOfInterest poi in cat.PointsOfInterest.Where(x => x.FieldId == field.Id.ReferenceId))
                    pfd.Add(Pnt("1", poi.Point, poi.Description ?? ""));
                foreach (GuidanceGroup group in cat.GuidanceGroups.Where(x => field.GuidanceGroupIds.Contains(x.Id.ReferenceId)))
                {
                    var ggp = new XElement("GGP", new XAttribute("A", "GGP" + ++nGgp), new XAttribute("B", group.Description ?? ""));
                    foreach (GuidancePattern pattern in cat.GuidancePatterns.Where(x => group.GuidancePatternIds.Contains(x.Id.ReferenceId)))
                    {
                        var gpn = new XElement("GPN", new XAttribute("A", "GPN" + ++nGpn), new XAttribute("B", pattern.Description ?? ""));
                        if (pattern is AbLine ab)
                            gpn.Add(new XAttribute("C", "1"), new XElement("LSG", new XAttribute("A", "5"), Pnt("6", ab.A), Pnt("7", ab.B)));
                        else if (pattern is AbCurve curve)
                            gpn.Add(new XAttribute("C", "3"), curve.Shape.Select(ls => Lsg("5", ls.Points, "9")));
                        ggp.Add(gpn);
                    }
                    pfd.Add(ggp);
                }
                root.Add(pfd);
            }
            string folder = Path.Combine(exportPath, "TASKDATA");
            Directory.CreateDirectory(folder);
            new XDocument(new XDeclaration("1.0", "UTF-8", null), root).Save(Path.Combine(folder, "TASKDATA.XML"));
        }
    }
}
