/*
 * Reads farm-data cards through ADAPT plugins and turns a chosen item into a Featureset. A format
 * is picked by setting _tipoGS, which the Is*Folder checks do as a side effect. CarregaPlugins
 * loads that format's plugin, and ImportStream imports selectedFolder and adds one IDS per field.
 * ListFieldContents then fills an IDS with its boundaries, guidance patterns, flags and logged
 * operations. ExtraiDados matches a node text against those lists to build polygons, lines or
 * points, or hands operations to ExtraiDadosOperacaoJD. Every coordinate check may replace
 * EPSG_OUT, and later extractions on the same instance start from the replaced value.
 */
using AgGateway.ADAPT.ApplicationDataModel.ADM;
using AgGateway.ADAPT.ApplicationDataModel.FieldBoundaries;
using AgGateway.ADAPT.ApplicationDataModel.Common;
using AgGateway.ADAPT.ApplicationDataModel.Equipment;
using AgGateway.ADAPT.ApplicationDataModel.Guidance;
using AgGateway.ADAPT.ApplicationDataModel.LoggedData;
using AgGateway.ADAPT.Representation.UnitSystem.ExtensionMethods;
using AgGateway.ADAPT.ApplicationDataModel.Logistics;
using AgGateway.ADAPT.Plugins;
using AGK_Translation_Loader;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Teltano.GeoAPI;
using Teltano.Utils;
using Attribute = Teltano.GeoAPI.Attribute;

namespace GarraTix.Models
{
    /// <summary>
    /// Cartões lidos pelos plugins do ADAPT: carrega o plugin do formato, importa a pasta, lista cliente/fazenda/talhão e o que cada
    /// talhão tem (limites, linhas, bandeiras, operações) e extrai o item escolhido como Featureset no EPSG de saída.
    /// </summary>
    internal partial class ADAPT
    {
        /// <summary>
        /// Except ISOXML, each name is passed to the plugin factory as is through ToString, so a
        /// renamed member looks up a different plugin.
        /// </summary>
        internal enum PluginFormat { ISOXML, GS3_2630, GS2_2600, GS2_1800, GS2_CommandCenter, Precision_Planting, CN1, FieldView }

        internal static string _pathAdaptPlugins;
        /// <summary>
        /// Static switches shared by every instance. WORKSTATUS false sets recording-off points
        /// aside in the operation reader, and ckbAtts turns on per-point meter attributes.
        /// </summary>
        internal static bool WORKSTATUS;
        internal static bool ckbAtts;
        /// <summary>
        /// Any value other than 100 turns on point sampling by _fator in the operation reader.
        /// </summary>
        internal static int _percent = 100;
        internal static double _fator = 1;

        internal string selectedFolder;
        /// <summary>
        /// Replaced by the second value of each IMPORT.CS_CHECK call, so it can differ from the
        /// EPSG given to the constructor.
        /// </summary>
        internal int EPSG_OUT;
        internal PluginFormat _tipoGS;
        /// <summary>
        /// Only ever appended to here, so repeated ImportStream calls add the same fields again.
        /// </summary>
        internal List<IDS> _CardContents = new List<IDS>();
        /// <summary>
        /// These counters are only added to and subtracted from in this class, so they add up
        /// across extractions on one instance.
        /// </summary>
        internal int _qtPontosImportados, _qtPontosTotal, _qtPontosIgnorados, _qtPtsInvalidos;
        internal double _impWidth;
        private readonly CultureInfo _invariantCulture = CultureInfo.InvariantCulture;
        /// <summary>
        /// Set by ExtraiDados and read by Atributos and the operation reader, so ExtraiDados must
        /// run before either of them.
        /// </summary>
        private string CLIENTE, FAZENDA, TALHAO;
        private IPlugin _plugin;
        /// <summary>
        /// Holds the model from the last Import pass. ListFieldContents reads logged operations
        /// from it, not from the card's own catalog.
        /// </summary>
        private ApplicationDataModel _dataModel;
        private Catalog _catalog;

        internal ADAPT(string folder, int EPSG)
        {
            selectedFolder = folder;
            EPSG_OUT = EPSG;
        }

        internal static void CheckAdaptPluginsPath()
        {
            _pathAdaptPlugins = Path.Combine(Utils.basePathAgroCAD, "ADAPT", "Plugins");
        }

        internal void CarregaPlugins()
        {
            // The path is built on first use only.
            if (_pathAdaptPlugins == null) CheckAdaptPluginsPath();
            var factory = new PluginFactory(_pathAdaptPlugins);
            // For example, GS3_2630 asks for a plugin named "GS3_2630", while ISOXML asks for "ISO
            // v4 Plugin".
            string name = _tipoGS == PluginFormat.ISOXML ? "ISO v4 Plugin" : _tipoGS.ToString();
            _plugin = factory.GetPlugin(name);
            // When the factory gives null, Initialize is skipped and _plugin stays null, which
            // every caller checks.
            _plugin?.Initialize();
        }

        internal bool IsISOFolder(string dir)
        {
            // Overwrites _tipoGS and _plugin, so running several folder checks in a row leaves the
            // last format loaded.
            _tipoGS = PluginFormat.ISOXML;
            CarregaPlugins();
            return _plugin != null && _plugin.IsDataCardSupported(dir);
        }

        internal bool IsCN1Folder(string dir)
        {
            // Only sets the format and looks for a subfolder ending in ".cn1". ImportStream loads
            // a plugin by _tipoGS only while _plugin is still null.
            _tipoGS = PluginFormat.CN1;
            return Directory.Exists(dir) && Directory.GetDirectories(dir).Any(d => d.EndsWith(".cn1", StringComparison.OrdinalIgnoreCase));
        }

        internal bool IsFieldViewFolder(string dir)
        {
            _tipoGS = PluginFormat.FieldView;
            CarregaPlugins();
            return _plugin != null && _plugin.IsDataCardSupported(dir);
        }

        /// <summary>Importa a pasta pelo plugin carregado e acrescenta um IDS por talhão (também os que não têm fazenda).</summary>
        internal void ImportStream(int loadCropsDict)
        {
            if (_plugin == null) CarregaPlugins();
            // With no plugin, nothing is imported and _CardContents is left unchanged.
            if (_plugin == null) return;
            // Each imported model replaces _dataModel and _catalog. Each IDS keeps the catalog it
            // came from.
            foreach (ApplicationDataModel adm in _plugin.Import(selectedFolder))
            {
                _dataModel = adm;
                _catalog = adm.Catalog;
                foreach (Field field in _catalog.Fields)
                {
                    Farm farm = field.FarmId.HasValue ? ADAPTExtension.GetFarm(field.FarmId.Value, _catalog) : null;
                    // The field's own grower wins, and the farm's grower is used only when the
                    // field has none.
                    int? growerId = field.GrowerId ?? farm?.GrowerId;
                    Grower grower = growerId.HasValue ? ADAPTExtension.GetGrower(growerId.Value, _catalog) : null;
                    // A missing grower or farm gives ID -1 and a null name.
                    _CardContents.Add(new IDS
                    {
                        CLIENTE_ID = grower?.Id.ReferenceId ?? -1, CLIENTE_NOME = grower?.Name,
                        FAZENDA_ID = farm?.Id.ReferenceId ?? -1, FAZENDA_NOME = farm?.Description,
                        TALHAO_ID = field.Id.ReferenceId, TALHAO_NOME = field.Description,
                        _catalog = _catalog
                    });
                }
            }
        }

        internal void ListFieldContents(IDS card)
        {
            Catalog cat = card._catalog;
            // First throws when the card's field id is not in its catalog.
            Field field = cat.Fields.First(x => x.Id.ReferenceId == card.TALHAO_ID);
            List<FieldBoundary> limites = cat.FieldBoundaries.Where(x => x.FieldId == card.TALHAO_ID).ToList();
            // Null rather than an empty list, because ExtraiDados tests LIMITES for null.
            card.LIMITES = limites.Count > 0 ? limites : null;
            // Patterns are reached through the field's guidance groups. Any pattern that is not an
            // AbLine is labelled as a curve, and TIPO holds the translated label, not the type
            // name.
            card.GUIDANCES = cat.GuidanceGroups.Where(g => field.GuidanceGroupIds.Contains(g.Id.ReferenceId))
                .SelectMany(g => cat.GuidancePatterns.Where(p => g.GuidancePatternIds.Contains(p.Id.ReferenceId)))
                .Select(p => new Trajetorias { TIPO = NomeAmigavel(p is AbLine ? "ABLine" : "Curve"), NOME = p.Description, PADRAO = p }).ToList();
            card.FLAGS = cat.PointsOfInterest.Where(x => x.FieldId == card.TALHAO_ID)
                .Select(x => new Flags { NOME_TELA = "(" + NomeAmigavel("Flag") + ") " + x.Description, PONTO = x }).ToList();
            // PONTOS enumerates every spatial record of every operation data set. PRODUTO is the
            // description of the first product id, or null when that id is not in the catalog.
            card.OPERACOES = _dataModel.Documents.LoggedData.Where(x => x.FieldId == card.TALHAO_ID).Select(x => new OperacaoCampo
            {
                NOME_TELA = "(" + (x.OperationData.FirstOrDefault()?.OperationType.ToString() ?? "") + ") " + x.Description, NOME_OPERACAO = x.Description,
                PRODUTO = x.OperationData.SelectMany(o => o.ProductIds).Select(id => cat.Products.FirstOrDefault(p => p.Id.ReferenceId == id)?.Description).FirstOrDefault(),
                PONTOS = x.OperationData.Sum(o => o.GetSpatialRecords().Count()), LOGS = new List<LoggedData> { x }, LOPDATAS = x.OperationData
            }).ToList();
        }

        /// <summary>
        /// Matching ignores case. Unknown types come back unchanged, so the caller gets the raw
        /// text.
        /// </summary>
        internal static string NomeAmigavel(string tipo)
        {
            switch (tipo.ToLowerInvariant())
            {
                case "boundary": return I18n.TXT("@BOUNDARIES");
                case "abline": return I18n.TXT("@ABLINES");
                case "curve": return I18n.TXT("@ABCURVES");
                case "flag": return I18n.TXT("@FLAGS");
                default: return tipo;
            }
        }

        /// <summary>
        /// O item é reconhecido pelo texto do nó (o mesmo que FieldNodeExpandAdapt escreveu, com ou sem o contador de repetidos):
        /// limites (anel externo BEX, internos BIN), linhas (LAB/CAB), bandeiras (FLG) ou operações.
        /// </summary>
        internal (bool, Featureset) ExtraiDados(IDS card, string itemText)
        {
            // Stored in fields because Atributos and the operation reader read them.
            CLIENTE = card.CLIENTE_NOME; FAZENDA = card.FAZENDA_NOME; TALHAO = card.TALHAO_NOME;
            // A prefix match on the translated label extracts every boundary of the field,
            // whichever boundary node was chosen.
            if (itemText.StartsWith(NomeAmigavel("Boundary")) && card.LIMITES != null)
            {
                var fs = new Featureset(GeometryType.Polygon) { EPSG = EPSG_OUT };
                foreach (FieldBoundary b in card.LIMITES)
                    foreach (var poly in b.SpatialData.Polygons)
                    {
                        // Only the first point of each polygon is checked. A failed check returns
                        // at once with the features built so far.
                        if (!Confere(poly.ExteriorRing.Points[0], fs)) return (false, fs);
                        // Points are passed with source EPSG 4326 and target EPSG_OUT.
                        var p = new Polygon { OuterRing = poly.ExteriorRing.Points.ToTcgPoint(4326, EPSG_OUT) };
                        p.Attributes = Atributos(b.Description, Database.CreateAGKID(CLIENTE, FAZENDA, TALHAO, "00", "BEX", b.Description));
                        fs.AddFeature(p);
                        foreach (var ring in poly.InteriorRings)
                        {
                            // Each interior ring becomes its own polygon, with BIN and an extra
                            // "P" in its AGKID.
                            var pi = new Polygon { OuterRing = ring.Points.ToTcgPoint(4326, EPSG_OUT) };
                            pi.Attributes = Atributos(b.Description, Database.CreateAGKID(CLIENTE, FAZENDA, TALHAO, "00", "BIN", b.Description, "P"));
                            fs.AddFeature(pi);
                        }
                    }
                return (fs.Features.Count > 0, fs);
            }
            // An exact match comes first and a prefix match second. For example, node "(T) Linha
            // 10" finds "Linha 10" exactly before the prefix pass could stop at "Linha 1".
            Trajetorias t = card.GUIDANCES?.FirstOrDefault(x => itemText == "(" + x.TIPO + ") " + x.NOME)
                ?? card.GUIDANCES?.FirstOrDefault(x => itemText.StartsWith("(" + x.TIPO + ") " + x.NOME));
            if (t != null)
            {
                var fs = new Featureset(GeometryType.Line) { EPSG = EPSG_OUT };
                // An AbLine gives a two-point line from A to B. Every other pattern is cast to
                // AbCurve, and its shapes' points are joined into one line.
                List<AgGateway.ADAPT.ApplicationDataModel.Shapes.Point> pts = t.PADRAO is AbLine ab
                    ? new List<AgGateway.ADAPT.ApplicationDataModel.Shapes.Point> { ab.A, ab.B }
                    : ((AbCurve)t.PADRAO).Shape.SelectMany(s => s.Points).ToList();
                if (!Confere(pts[0], fs)) return (false, fs);
                var l = new Line { Points = pts.ToTcgPoint(4326, EPSG_OUT) };
                l.Attributes = Atributos(t.NOME, Database.CreateAGKID(CLIENTE, FAZENDA, TALHAO, "00", t.PADRAO is AbLine ? "LAB" : "CAB", t.NOME));
                fs.AddFeature(l);
                return (true, fs);
            }
            // Flags use the same exact-then-prefix match on the full screen name.
            Flags f = card.FLAGS?.FirstOrDefault(x => itemText == x.NOME_TELA) ?? card.FLAGS?.FirstOrDefault(x => itemText.StartsWith(x.NOME_TELA));
            if (f != null)
            {
                var fs = new Featureset(GeometryType.Point) { EPSG = EPSG_OUT };
                if (!Confere(f.PONTO.Point, fs)) return (false, fs);
                var p = new Point { point = f.PONTO.Point.ToTcgPoint(4326, EPSG_OUT) };
                p.Attributes = Atributos(f.PONTO.Description, Database.CreateAGKID(CLIENTE, FAZENDA, TALHAO, "00", "FLG", f.PONTO.Description));
                fs.AddFeature(p);
                return (true, fs);
            }
            // Operations are matched by prefix only, so the first operation whose screen name
            // starts the node text wins.
            OperacaoCampo op = card.OPERACOES?.FirstOrDefault(x => itemText.StartsWith(x.NOME_TELA));
            if (op != null)
                return ExtraiDadosOperacaoJD(op);
            // Unmatched text gives false and an empty Unknown featureset.
            return (false, new Featureset(GeometryType.Unknown));
        }

        /// <summary>Confere o sistema de coordenadas pelo primeiro ponto (IMPORT.CS_CHECK) e o guarda no Featureset.</summary>
        private bool Confere(AgGateway.ADAPT.ApplicationDataModel.Shapes.Point p, Featureset fs)
        {
            (bool c, int s) E = IMPORT.CS_CHECK(p.Y, p.X, EPSG_OUT);
            // Replaced even when the check fails, so later extractions use the new EPSG.
            EPSG_OUT = E.s;
            fs.EPSG = EPSG_OUT;
            return E.c;
        }

        private List<Attribute> Atributos(string nome, string AGKID)
        {
            return new List<Attribute>
            {
                new Attribute("CLIENT", CLIENTE), new Attribute("FARM", FAZENDA), new Attribute("FIELD", TALHAO),
                new Attribute("AGKID", AGKID), new Attribute("NAME", nome)
            };
        }

        /// <summary>
        /// One per field from ImportStream. The lists stay null until ListFieldContents fills them.
        /// </summary>
        internal class IDS
        {
            internal int CLIENTE_ID, FAZENDA_ID, TALHAO_ID;
            internal string CLIENTE_NOME, FAZENDA_NOME, TALHAO_NOME;
            internal Catalog _catalog;
            internal List<FieldBoundary> LIMITES;
            internal List<Trajetorias> GUIDANCES;
            internal List<Flags> FLAGS;
            internal List<OperacaoCampo> OPERACOES;
        }

        internal class Trajetorias
        {
            internal string TIPO, NOME;
            internal GuidancePattern PADRAO;
        }

        internal class Flags
        {
            internal string NOME_TELA;
            internal PointOfInterest PONTO;
        }

        internal class OperacaoCampo
        {
            internal string NOME_TELA, NOME_OPERACAO, PRODUTO;
            /// <summary>
            /// The total of spatial records over all of the operation's data sets.
            /// </summary>
            internal int PONTOS;
            internal List<AgGateway.ADAPT.ApplicationDataModel.LoggedData.LoggedData> LOGS;
            internal List<AgGateway.ADAPT.ApplicationDataModel.LoggedData.OperationData> LOPDATAS;
        }

        internal class MeterValue
        {
            internal string key, value, unit;
        }

        /// <summary>
        /// productId is the key the operation reader groups points by before building features.
        /// </summary>
        internal class SpatialValue
        {
            internal string productId;
            internal double latitude, longitude;
            internal double? elevation;
            internal List<MeterValue> atts;
            internal DateTime timeStamp;
        }

        /// <summary>As seções do implemento são os usos mais fundos da operação; a largura é a soma das larguras configuradas delas (m).</summary>
        private List<DeviceElementUse> ProcessImplementSections(OperationData operationData, Catalog catalog, out double width)
        {
            width = 0;
            // Only the deepest uses count as sections. For example, uses at depths 0, 1 and 2 keep
            // only those at depth 2, and no uses gives depth 0 and an empty list.
            int fundo = operationData.DeviceElementUses.Count > 0 ? operationData.DeviceElementUses.Max(x => x.Depth) : 0;
            List<DeviceElementUse> secoes = operationData.DeviceElementUses.Where(x => x.Depth == fundo).ToList();
            foreach (DeviceElementUse sec in secoes)
                if (catalog.DeviceElementConfigurations.FirstOrDefault(x => x.Id.ReferenceId == sec.DeviceConfigurationId) is ImplementConfiguration c && c.Width != null)
                    width += c.Width.Value.ConvertToUnit(new UnitOfMeasure { Code = "m" }.ToInternalUom());
            return secoes;
        }

        private Dictionary<DeviceElementUse, List<WorkingData>> GetMetersBySection(List<DeviceElementUse> secoes)
        {
            // The working data of each section is read once into a list, so the per-point loop
            // does not enumerate it again.
            return secoes.ToDictionary(x => x, x => x.GetWorkingDatas().ToList());
        }

        /// <summary>Um ponto por registro, no EPSG de saída, com o cliente/fazenda/talhão, o nome da operação e os medidores como atributos.</summary>
        private Featureset ToFeatureset(List<SpatialValue> valores, string C, string F, string T, string opName, int EPSG)
        {
            var fs = new Featureset(GeometryType.Point) { EPSG = EPSG };
            foreach (SpatialValue v in valores)
            {
                // Longitude goes to X, latitude to Y and elevation to Z before the conversion from
                // 4326.
                var p = new Point { point = new AgGateway.ADAPT.ApplicationDataModel.Shapes.Point { X = v.longitude, Y = v.latitude, Z = v.elevation }.ToTcgPoint(4326, EPSG) };
                p.Attributes = new List<Attribute> { new Attribute("CLIENT", C), new Attribute("FARM", F), new Attribute("FIELD", T), new Attribute("NAME", opName) };
                foreach (MeterValue m in v.atts)
                    if (!p.Attributes.Any(a => a.Name == m.key)) p.Attributes.Add(new Attribute(m.key, m.value));
                fs.AddFeature(p);
            }
            return fs;
        }
    }
}
