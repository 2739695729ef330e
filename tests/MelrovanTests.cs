using System;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Host;
using Xunit;

namespace Tests
{
    /// <summary>MELROVAN commands run from a script in the AutoCAD stand-in, on a drawing made with the host input.</summary>
    public class MelrovanCommandTests
    {
        static Host Start()
        {
            var host = Host.Start();
            host.Load(typeof(MELROVAN.PARALELISMO).Assembly);
            return host;
        }

        static Polyline[] Polylines(Host host)
        {
            using (var tr = host.Database.TransactionManager.StartTransaction())
            {
                var ms = (BlockTableRecord)tr.GetObject(host.Database.CurrentSpaceId, OpenMode.ForRead);
                return ms.Cast<ObjectId>().Select(i => tr.GetObject(i, OpenMode.ForRead)).OfType<Polyline>().ToArray();
            }
        }

        [Fact]
        public void Densify_AddsAVertexEveryStepAndKeepsTheEnd()
        {
            using (var host = Start())
            {
                host.Run("_PLINE 0,0 10,0", "k433", "ALL", "2.5", "0", "");
                var dense = Polylines(host).Single(p => p.NumberOfVertices > 2);
                Assert.Equal(new[] { 0, 2.5, 5, 7.5, 10 }, Enumerable.Range(0, dense.NumberOfVertices).Select(i => dense.GetPoint2dAt(i).X).ToArray());
            }
        }

        [Fact]
        public void CopyToManoeuvreLayer_PutsTheCopyOnTheLayerLispNames()
        {
            using (var host = Start())
            {
                host.Run("_LAYER MANOBRAS", "(setq NOM_LAY_MANOBRAS \"MANOBRAS\")", "_PLINE 0,0 10,0 20,5", "k70342", "ALL");
                Assert.Equal(new[] { "0", "MANOBRAS" }, Polylines(host).Select(p => p.Layer).OrderBy(l => l).ToArray());
            }
        }

        [Fact]
        public void SurfaceElevation_IsInterpolatedInTheTriangleUnderThePoint()
        {
            using (var host = Start())
            {
                host.Run("_SURFACE EG 0,0,10 100,0,20 0,100,30", "K3135", "25,25");
                Assert.Equal(17.5, Convert.ToDouble(host.Document.GetLispSymbol("TEMP")), 6);
            }
        }
    }
}
