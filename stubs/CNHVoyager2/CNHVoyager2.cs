// Stands in for CNH's CNHVoyager2 SDK: the .cn1 card (ADAPT.json in a *.cn1 folder, as the ADAPT CN1 plugin writes it) as farms, fields, boundaries (inner rings as obstacle polygons) and guidance; the model's points of interest have no place here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AgGateway.ADAPT.ApplicationDataModel.Guidance;
using AgGateway.ADAPT.Plugins;
using ADM = AgGateway.ADAPT.ApplicationDataModel.ADM;

namespace CNHVoyager2
{
    /// <summary>
    /// Reads a card folder through the ADAPT CN1 plugin and turns each imported catalog into farms,
    /// their fields, boundaries and guidance lines. OpenCard has to run before the farm and task
    /// collections are read. Fields are joined to farms, and boundaries and guidance groups to
    /// fields, by ADAPT reference ids. Each boundary polygon gives one Boundary entry for its
    /// exterior ring and one Obstacle entry for each interior ring. Only AB lines and AB curves
    /// become guidance; other patterns are skipped. X becomes longitude, Y becomes latitude, and a
    /// missing Z becomes an elevation of 0.
    /// </summary>
    public enum CNHV2PolygonType { Boundary, Obstacle }
    public enum CNHV2SwathType { AB_Line, AB_Curve, AdaptiveSetLine, AdaptiveCurveGroup }
    public enum CNHV2DAdditionalInterface { Obstacle }
    public enum CNHV2OperationType { Unknown, Planting, Seeding, harvesting, chopper, cotton, forage, grain, picking, reaping, sugarCane, fertilizeing, fertilzeingPlant, FertilizeingSoil, Lime, Baling, Mowing, Swathing, Tillage }
    public enum CNHV2WorkStatusType { FALSE, TRUE }
    public enum CNHV2GPSFixStatusType { NoFix, Fix }
    public enum CNHV2AttributeType { YieldType, SwathPasses, Jitter, SwathWidth, OverlapWidth, RawMass, FlowMoisture }

    /// <summary>Makes a card object; without a licence key there is none.</summary>
    public static class CNHV2ClassFactory
    {
        public static void CreateInstanceLic(string licenseKey, out ICNHV2Card card)
        {
            card = string.IsNullOrEmpty(licenseKey) ? null : new ICNHV2Card();
        }
    }

    /// <summary>A collection in card order; Entry and get_Entry give the item at an index.</summary>
    public class CNHV2Coll<T> : List<T>
    {
        public T Entry(int index) => this[index];
        public T get_Entry(int index) => this[index];
    }

    public class ICNHV2Card
    {
        public ICNHV2FarmColl FarmCollection { get; private set; }
        public ICNHV2TaskColl TaskCollection { get; private set; }

        /// <summary>Opens the .cn1 cards in the folder (or the .cn1 folder itself); the collections stay null when there is none.</summary>
        public void OpenCard(string path)
        {
            string root = path.TrimEnd('\\', '/');
            if (root.EndsWith(".cn1", StringComparison.OrdinalIgnoreCase))
                root = Path.GetDirectoryName(root);
            IPlugin plugin = new PluginFactory(null).GetPlugin("CN1");
            if (!plugin.IsDataCardSupported(root))
                return;
            FarmCollection = new ICNHV2FarmColl();
            TaskCollection = new ICNHV2TaskColl();
            foreach (ADM.ApplicationDataModel model in plugin.Import(root))
                Read(model.Catalog);
        }

        void Read(ADM.Catalog cat)
        {
            foreach (var farm in cat.Farms)
            {
                var grower = cat.Growers.FirstOrDefault(g => g.Id.ReferenceId == farm.GrowerId);
                var f = new ICNHV2Farm { Name = farm.Description, SUID = farm.Id.ReferenceId.ToString(), GrowerName = grower?.Name, GrowerSUID = farm.GrowerId?.ToString() };
                FarmCollection.Add(f);
                foreach (var field in cat.Fields.Where(x => x.FarmId == farm.Id.ReferenceId))
                {
                    var t = new ICNHV2Field { Name = field.Description, SUID = field.Id.ReferenceId.ToString(), Farm = f };
                    f.FieldCollection.Add(t);
                    foreach (var b in cat.FieldBoundaries.Where(x => x.FieldId == field.Id.ReferenceId))
                        foreach (var pol in b.SpatialData?.Polygons ?? new List<AgGateway.ADAPT.ApplicationDataModel.Shapes.Polygon>())
                        {
                            t.Boundary = t.Boundary ?? new ICNHV2Boundary();
                            t.Boundary.BoundaryPolygonCollection.Add(new ICNHV2BoundaryPolygon { Name = b.Description, SpatialPolygon = Polygon(CNHV2PolygonType.Boundary, pol.ExteriorRing.Points) });
                            foreach (var ring in pol.InteriorRings)
                                t.Boundary.BoundaryPolygonCollection.Add(new ICNHV2BoundaryPolygon { Name = b.Description, SpatialPolygon = Polygon(CNHV2PolygonType.Obstacle, ring.Points) });
                        }
                    foreach (var group in cat.GuidanceGroups.Where(g => field.GuidanceGroupIds.Contains(g.Id.ReferenceId)))
                        foreach (var p in cat.GuidancePatterns.Where(p => group.GuidancePatternIds.Contains(p.Id.ReferenceId)))
                        {
                            var g = new ICNHV2Guidance { Name = p.Description, SUID = p.Id.ReferenceId.ToString(), SwathGroup = group.Id.ReferenceId.ToString() };
                            if (p is AbLine ab)
                                g.SpatialPointCollection = Points(new[] { ab.A, ab.B });
                            else if (p is AbCurve c)
                            {
                                g.SwathType = CNHV2SwathType.AB_Curve;
                                g.SpatialPointCollection = Points(c.Shape.SelectMany(s => s.Points));
                            }
                            else
                                continue;
                            t.GuidanceCollection.Add(g);
                        }
                }
            }
        }

        static ICNHV2SpatialPolygon Polygon(CNHV2PolygonType type, IEnumerable<AgGateway.ADAPT.ApplicationDataModel.Shapes.Point> pts) =>
            new ICNHV2SpatialPolygon { Type = type, SpatialPointCollection = Points(pts) };

        static ICNHV2SpatialPointColl Points(IEnumerable<AgGateway.ADAPT.ApplicationDataModel.Shapes.Point> pts)
        {
            var coll = new ICNHV2SpatialPointColl();
            coll.AddRange(pts.Select(p => new ICNHV2SpatialPoint { Longitude = p.X, Latitude = p.Y, Elevation = p.Z ?? 0 }));
            return coll;
        }
    }

    public class ICNHV2FarmColl : CNHV2Coll<ICNHV2Farm>
    {
        public void IsFarmInColl(ref string suid, ref ICNHV2Farm farm) { string s = suid; farm = this.FirstOrDefault(x => x.SUID == s); }
    }

    public class ICNHV2Farm
    {
        public string Name { get; set; }
        public string SUID { get; set; }
        public string GrowerName { get; set; }
        public string GrowerSUID { get; set; }
        public ICNHV2FieldColl FieldCollection { get; } = new ICNHV2FieldColl();
    }

    public class ICNHV2FieldColl : CNHV2Coll<ICNHV2Field>
    {
        public void IsFieldInColl(ref string suid, ref ICNHV2Field field) { string s = suid; field = this.FirstOrDefault(x => x.SUID == s); }
    }

    public class ICNHV2Field
    {
        public string Name { get; set; }
        public string SUID { get; set; }
        public ICNHV2Farm Farm { get; set; }
        public ICNHV2Boundary Boundary { get; set; }
        public ICNHV2GuidanceColl GuidanceCollection { get; } = new ICNHV2GuidanceColl();
        internal ICNHV2ObstacleColl Obstacles { get; } = new ICNHV2ObstacleColl();

        public object GetAdditionalInterface(CNHV2DAdditionalInterface kind) => kind == CNHV2DAdditionalInterface.Obstacle ? Obstacles : null;
    }

    public class ICNHV2Boundary
    {
        public ICNHV2BoundaryPolygonColl BoundaryPolygonCollection { get; } = new ICNHV2BoundaryPolygonColl();
    }

    public class ICNHV2BoundaryPolygonColl : CNHV2Coll<ICNHV2BoundaryPolygon> { }

    public class ICNHV2BoundaryPolygon
    {
        public string Name { get; set; }
        public ICNHV2SpatialPolygon SpatialPolygon { get; set; }
    }

    public class ICNHV2ObstacleColl : CNHV2Coll<ICNHV2Obstacle> { }

    public class ICNHV2Obstacle
    {
        public string Name { get; set; }
        public ICNHV2SpatialPolygon SpatialPolygon { get; set; }
    }

    public class ICNHV2SpatialPolygon
    {
        public CNHV2PolygonType Type { get; set; }
        public ICNHV2SpatialPointColl SpatialPointCollection { get; set; }
    }

    public class ICNHV2SpatialPointColl : CNHV2Coll<ICNHV2SpatialPoint> { }

    public class ICNHV2SpatialPoint
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public double Elevation { get; set; }
    }

    public class ICNHV2GuidanceColl : CNHV2Coll<ICNHV2Guidance> { }

    public class ICNHV2Guidance
    {
        public string Name { get; set; }
        public string SUID { get; set; }
        public string SwathGroup { get; set; }
        public CNHV2SwathType SwathType { get; set; }
        public ICNHV2SpatialPointColl SpatialPointCollection { get; set; }
    }

    public class ICNHV2TaskColl : CNHV2Coll<ICNHV2Task>
    {
        public void IsTaskInColl(ref string suid, ref ICNHV2Task task) { string s = suid; task = this.FirstOrDefault(x => x.SUID == s); }
    }

    /// <summary>A logged task; the ADAPT card model holds none, so a card opened here lists no tasks.</summary>
    public class ICNHV2Task
    {
        public string Name { get; set; }
        public string SUID { get; set; }
        public string OperationName { get; set; }
        public CNHV2OperationType OperationType { get; set; }
        public bool HasSpatialData { get; set; }
        public ICNHV2Field Field { get; set; }
        public ICNHV2DatasetColl DatasetCollection { get; } = new ICNHV2DatasetColl();
    }

    public class ICNHV2DatasetColl : CNHV2Coll<ICNHV2Dataset> { }

    public class ICNHV2Dataset
    {
        public CNHV2Coll<ICNHV2DatasetSample> DatasetSampleCollection { get; } = new CNHV2Coll<ICNHV2DatasetSample>();
    }

    public class ICNHV2DatasetSample
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public double Elevation { get; set; }
        public double Heading { get; set; }
        public double Distance { get; set; }
        public CNHV2GPSFixStatusType GPSFixStatus { get; set; }
        public int ID { get; set; }
        public int ID_VBSafe { get; set; }
        public int NumSatellites { get; set; }
        public double SamplingInterval { get; set; }
        public DateTime Timestamp { get; set; }
        public double Width { get; set; }
        public CNHV2WorkStatusType WorkStatus { get; set; }
        public CNHV2Coll<ICNHV2Attribute> AttributeCollection { get; } = new CNHV2Coll<ICNHV2Attribute>();
    }

    public class ICNHV2Attribute
    {
        public CNHV2AttributeType Type { get; set; }
        public double Value { get; set; }
    }
}
