/*
 * Builds a John Deere GS3 2630 card from an ADAPT data model and checks that k60IMP, driven
 * through the host with a scripted dialog, draws the card's logged planting as points. Each test
 * calls Card to export the model, runs k60IMP on the card folder and counts, through Drawn, the
 * _LIST object data lines carrying the operation's name. Card reads the elevation field for every
 * point's Z, so a test that changes it must do so before calling Card. The constructor signs in,
 * grants features and sets the licensing flags before the host starts; Dispose clears the GarraTix
 * flag and the license and removes the folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using AgGateway.ADAPT.ApplicationDataModel.ADM;
using AgGateway.ADAPT.ApplicationDataModel.Common;
using AgGateway.ADAPT.ApplicationDataModel.LoggedData;
using AgGateway.ADAPT.ApplicationDataModel.Logistics;
using AgGateway.ADAPT.ApplicationDataModel.Products;
using AgGateway.ADAPT.ApplicationDataModel.Representations;
using AgGateway.ADAPT.Plugins;
using Autodesk.AutoCAD.Host;
using Xunit;
using Xunit.Abstractions;
using Point = AgGateway.ADAPT.ApplicationDataModel.Shapes.Point;

namespace Tests
{
    /// <summary>
    /// GarraTix logged data: a John Deere card holding a logged operation is read by k60IMP through the ADAPT card plugin and
    /// the operation is drawn as points carrying the meter values; behind the login and feature checks.
    /// </summary>
    public class GarraTixLoggedDataTests : IDisposable
    {
        readonly Host host;
        readonly string dir;
        readonly ITestOutputHelper log;
        /// <summary>
        /// Z of each logged point in Card; null makes the records carry no elevation.
        /// </summary>
        double? elevation = 700;

        public GarraTixLoggedDataTests(ITestOutputHelper log)
        {
            this.log = log;
            // A fresh folder per test instance, named with 8 hex characters of a new GUID, so
            // parallel or leftover runs do not share a card.
            dir = Path.Combine(Path.GetTempPath(), "garratix-log-" + Guid.NewGuid().ToString("N").Substring(0, 8));
            Drives.Use(dir);
            License.Login();
            License.Grant("INTERFACES", "GEOAPI");
            // Sets GarraTix's private cached check through reflection.
            typeof(AGE.AUTOCAD).Assembly.GetType("GarraTix.Licensing").GetProperty("authorized", BindingFlags.Static | BindingFlags.NonPublic)
                .SetValue(null, true);
            typeof(Teltano.GeoAPI.Featureset).Assembly.GetType("Teltano.GeoAPI.Licensing")
                .GetProperty("authorized", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).SetValue(null, true);
            host = Host.Start();
            // The assembly must be loaded before any Run, since the k60IMP command run by the
            // tests lives in it.
            host.Load(typeof(AGE.AUTOCAD).Assembly);
        }

        public void Dispose()
        {
            host.Dispose();
            typeof(AGE.AUTOCAD).Assembly.GetType("GarraTix.Licensing").GetProperty("authorized", BindingFlags.Static | BindingFlags.NonPublic)
                .SetValue(null, false);
            License.Refuse();
            Drives.Release();
            // An IOException on delete is swallowed, so a file still held open leaves the folder
            // behind without failing the test.
            try { Directory.Delete(dir, true); } catch (IOException) { }
        }

        string Run(params string[] lines)
        {
            // The host output is logged to the test output and returned for the assertions.
            string o = host.Run(lines);
            log.WriteLine(o);
            return o;
        }

        /// <summary>A GS3 2630 card: grower CLI, farm FAZ, field T1 with a planting log of three points metering the seed rate in seeds/ac.</summary>
        string Card(Product product, params Product[] catalogProducts)
        {
            var adm = new ApplicationDataModel();
            var c = adm.Catalog;
            c.Description = "GS3";
            var grower = new Grower { Name = "CLI" };
            // Links go by ReferenceId: the farm points at the grower and the field at the farm,
            // giving the CLI/FAZ/T1 the first test expects.
            var farm = new Farm { Description = "FAZ", GrowerId = grower.Id.ReferenceId };
            var field = new Field { Description = "T1", FarmId = farm.Id.ReferenceId };
            c.Growers.Add(grower); c.Farms.Add(farm); c.Fields.Add(field);
            // The operation's product goes in first, then any extra catalog products, so a mix's
            // ingredient ids resolve in the catalog.
            c.Products.Add(product); c.Products.AddRange(catalogProducts);
            var rate = new NumericWorkingData { Representation = new Representation { Code = "vrSeedRateSeedsActual" } };
            var op = new OperationData { OperationType = OperationTypeEnum.SowingAndPlanting };
            op.ProductIds.Add(product.Id.ReferenceId);
            // SetMeterValue below keys each value by this same rate object, so the working data
            // must belong to the operation's device element use.
            op.DeviceElementUses.Add(new DeviceElementUse { Depth = 0, WorkingDatas = { rate } });
            for (int i = 0; i < 3; i++)
            {
                // For i = 0..2, Y is -27.095, -27.094 and -27.093, logged one second apart from
                // 08:00:00.
                var r = new SpatialRecord { Geometry = new Point { X = -51.005, Y = -27.095 + i * 0.001, Z = elevation }, Timestamp = new DateTime(2026, 10, 1, 8, 0, i) };
                // Seed rates 10000, 11000 and 12000 seeds/ac.
                r.SetMeterValue(rate, new NumericRepresentationValue { Value = new NumericValue { Value = 10000 + i * 1000, UnitOfMeasure = new UnitOfMeasure { Code = "seeds1ac-1" } } });
                op.SpatialRecords.Add(r);
            }
            adm.Documents.LoggedData.Add(new LoggedData { Description = "Plantio", FieldId = field.Id.ReferenceId, OperationData = { op } });
            string card = Path.Combine(dir, "card");
            // The plugin writes into card/GS3_2630, but the parent card folder is returned, since
            // that is the path k60IMP is given.
            new PluginFactory(null).GetPlugin("GS3_2630").Export(adm, Path.Combine(card, "GS3_2630"));
            return card;
        }

        string[] Drawn()
        {
            var lines = Run("_LIST").Split('\n').Select(l => l.TrimEnd('\r')).ToArray();
            // Only the object data lines naming the logged data "Plantio" are kept, one per drawn
            // point.
            return lines.Where(l => l.TrimStart().StartsWith("od ") && l.Contains("NAME=Plantio")).ToArray();
        }

        [Fact]
        public void ImportJohnDeere_LoggedOperation_DrawsPointsWithMeters()
        {
            string card = Card(new Product { Description = "Soja" });
            // The scripted dialog: brand, folder button, typed path, tree node CLI, then
            // confirmation.
            Run("k60IMP", "@treeBrands=John Deere", "@btnFolder", "@txtPath=" + card, "@btnOK", "@tree=CLI", "@btnOK", "@Yes");
            var pts = Drawn();
            // One drawn point per spatial record.
            Assert.Equal(3, pts.Length);
            // 10000 seeds/ac is 24710.54 seeds/ha
            Assert.Contains(pts, p => p.Contains("CLIENT=CLI, FARM=FAZ, FIELD=T1") && p.Contains("Elevation=700") && p.Contains("_Actual=24710.538"));
        }

        [Fact]
        public void ImportJohnDeere_MixProduct_StillDrawsTheOperation()
        {
            // the points are labelled with the mix's ingredients ("Ureia + KCl"), the operation with the mix's name ("Formulado")
            var a = new Product { Description = "Ureia" };
            var b = new Product { Description = "KCl" };
            var mix = new MixProduct { Description = "Formulado", ProductComponents = { new ProductComponent { IngredientId = a.Id.ReferenceId }, new ProductComponent { IngredientId = b.Id.ReferenceId } } };
            string card = Card(mix, a, b);
            Run("k60IMP", "@treeBrands=John Deere", "@btnFolder", "@txtPath=" + card, "@btnOK", "@tree=CLI", "@btnOK", "@Yes");
            Assert.Equal(3, Drawn().Length);
        }

        [Fact]
        public void ImportJohnDeere_LogWithoutElevation_DrawsEveryPoint()
        {
            // points logged without elevation are drawn all the same, their Elevation left empty
            elevation = null;
            // Must precede Card, which reads the field while building the records.
            string card = Card(new Product { Description = "Soja" });
            Run("k60IMP", "@treeBrands=John Deere", "@btnFolder", "@txtPath=" + card, "@btnOK", "@tree=CLI", "@btnOK", "@Yes");
            Assert.Equal(3, Drawn().Length);
        }
    }
}
