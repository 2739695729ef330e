/*
 * Exports fields as ISO 11783 TASKDATA through the ADAPT ISO plugin. It loads whatever the folder
 * already holds, adds the fields to that catalog and writes it back. AddFields is also the catalog
 * builder for the CNH and John Deere exporters, which start from an empty model. Inside it,
 * growers and farms are looked up before being created, boundaries are ordered external first, and
 * each guidance pattern gets its own group linked to the field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AgGateway.ADAPT.ApplicationDataModel.ADM;
using AgGateway.ADAPT.ApplicationDataModel.Common;
using AgGateway.ADAPT.ApplicationDataModel.FieldBoundaries;
using AgGateway.ADAPT.ApplicationDataModel.Guidance;
using AgGateway.ADAPT.ApplicationDataModel.Logistics;
using AgGateway.ADAPT.ApplicationDataModel.Representations;
using AgGateway.ADAPT.ApplicationDataModel.Shapes;
using AgGateway.ADAPT.Plugins;
using Teltano.FieldData;
using Field = Teltano.FieldData.Field;
using Point = AgGateway.ADAPT.ApplicationDataModel.Shapes.Point;

namespace Teltano.ISOXML
{
    /// <summary>
    /// Grava os talhões (em 4326) no TASKDATA da pasta pelo plugin ISO do ADAPT: cliente, fazenda, talhão, limites (internos como anéis
    /// do primeiro limite externo), linhas AB e curvas (cada uma no seu grupo) e bandeiras. Um TASKDATA.XML que já esteja na pasta é mantido.
    /// </summary>
    public class ISOXML_EXPORT
    {
        /// <summary>
        /// Holds the last failure; a later successful export does not clear it.
        /// </summary>
        public Exception _exception;
        private readonly string _pluginDir, _folder, _app;

        public ISOXML_EXPORT(string secret, string pluginDir, string folder, string app)
        {
            _pluginDir = pluginDir;
            _folder = folder;
            _app = app;
        }

        public bool ExportISOXML(List<Field> fields, bool segment)
        {
            try
            {
                IPlugin plugin = new PluginFactory(_pluginDir).GetPlugin("ISO v4 Plugin");
                // The plugin is initialized before Import and Export use it.
                plugin.Initialize();
                // Only the first imported model is used. When the folder holds nothing, a new
                // model is started.
                ApplicationDataModel adm = plugin.Import(_folder).FirstOrDefault() ?? new ApplicationDataModel();
                // A description already in the imported catalog is kept.
                adm.Catalog.Description = adm.Catalog.Description ?? _app;
                AddFields(adm.Catalog, fields);
                plugin.Export(adm, _folder);
                return true;
            }
            catch (Exception ex)
            {
                _exception = ex;
                return false;
            }
        }

        /// <summary>Acrescenta ao catálogo os talhões com seus clientes e fazendas (os já presentes, pelo nome, são reaproveitados).</summary>
        internal static void AddFields(Catalog cat, List<Field> fields)
        {
            foreach (Field f in fields)
            {
                Grower grower = cat.Growers.FirstOrDefault(x => x.Name == f.ClientName);
                if (grower == null) cat.Growers.Add(grower = new Grower { Name = f.ClientName });
                // Farms are matched by description and grower id, so the same farm name under two
                // clients becomes two farms.
                Farm farm = cat.Farms.FirstOrDefault(x => x.Description == f.FarmName && x.GrowerId == grower.Id.ReferenceId);
                if (farm == null) cat.Farms.Add(farm = new Farm { Description = f.FarmName, GrowerId = grower.Id.ReferenceId });
                // A new ADAPT field is always added. A field already in the imported TASKDATA, or
                // passed twice, appears twice.
                var field = new AgGateway.ADAPT.ApplicationDataModel.Logistics.Field { Description = f.FieldName, GrowerId = grower.Id.ReferenceId, FarmId = farm.Id.ReferenceId };
                cat.Fields.Add(field);

                FieldBoundary first = null;
                // The sort is stable within each type. Because External (0) sorts before Internal
                // (1), the first external boundary exists before any internal ring needs it.
                foreach (Boundary b in (f.Boundaries ?? new List<Boundary>()).OrderBy(x => x.Type))
                {
                    var ring = new LinearRing { Points = ToAdapt(b.Points) };
                    // Every internal boundary becomes a hole in the first external polygon, even
                    // when the field has several external boundaries.
                    if (b.Type == Boundary.BoundaryType.Internal && first != null)
                        first.SpatialData.Polygons[0].InteriorRings.Add(ring);
                    else if (b.Type == Boundary.BoundaryType.Internal)
                        continue;
                    else
                    {
                        var fb = new FieldBoundary { FieldId = field.Id.ReferenceId, Description = b.Name, SpatialData = new MultiPolygon { Polygons = { new Polygon { ExteriorRing = ring } } } };
                        cat.FieldBoundaries.Add(fb);
                        // Only the first external boundary receives holes; later external
                        // boundaries are written as polygons of their own.
                        first = first ?? fb;
                    }
                }
                // Área do talhão em m² (as áreas dos limites vêm do desenho): externos menos os internos que entraram como anéis
                double area = (f.Boundaries ?? new List<Boundary>()).Sum(b => b.Type == Boundary.BoundaryType.Internal ? (first == null ? 0 : -b.Area) : b.Area);
                field.Area = new NumericRepresentationValue { Value = new NumericValue { Value = area, UnitOfMeasure = new UnitOfMeasure { Code = "m2" } } };
                var patterns = new List<GuidancePattern>();
                foreach (ABLine ab in f.ABLines ?? new List<ABLine>())
                    patterns.Add(new AbLine { Description = ab.Name, A = ToAdapt(ab.A), B = ToAdapt(ab.B) });
                foreach (ABCurve c in f.ABCurves ?? new List<ABCurve>())
                    patterns.Add(new AbCurve { Description = c.Name, Shape = { new LineString { Points = ToAdapt(c.Points) } } });
                // Adaptive curves are written as AB curves and do not carry their Group.
                foreach (AdaptiveCurve c in f.Adaptives ?? new List<AdaptiveCurve>())
                    patterns.Add(new AbCurve { Description = c.Name, Shape = { new LineString { Points = ToAdapt(c.Points) } } });
                foreach (GuidancePattern p in patterns)
                {
                    // Each pattern gets its own group, named like the pattern and referenced by
                    // the field.
                    var group = new GuidanceGroup { Description = p.Description, GuidancePatternIds = { p.Id.ReferenceId } };
                    cat.GuidancePatterns.Add(p);
                    cat.GuidanceGroups.Add(group);
                    field.GuidanceGroupIds.Add(group.Id.ReferenceId);
                }
                foreach (Flag flag in f.Flags ?? new List<Flag>())
                    cat.PointsOfInterest.Add(new PointOfInterest { FieldId = field.Id.ReferenceId, Description = flag.Name, Point = ToAdapt(flag.Point) });
            }
        }

        /// <summary>
        /// Z is carried over as is, including null.
        /// </summary>
        private static Point ToAdapt(Teltano.FieldData.Point p) => new Point { X = p.X, Y = p.Y, Z = p.Z };

        private static List<Point> ToAdapt(List<Teltano.FieldData.Point> pts) => pts.Select(ToAdapt).ToList();
    }
}
