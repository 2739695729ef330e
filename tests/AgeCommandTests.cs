using System;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Host;
using Xunit;

namespace Tests
{
    /// <summary>AGE commands (002) run from a script in the AutoCAD stand-in, on a drawing made with the host input.</summary>
    public class AgeCommandTests
    {
        static Host Start()
        {
            var host = Host.Start();
            host.Load(typeof(AGE.AUTOCAD).Assembly);
            return host;
        }

        [Fact]
        public void Centroid_OfAFieldWhoseCentroidFallsInItsNotch_IsPutInsideTheField()
        {
            using (var host = Start())
            {
                // U-shaped field: its centroid (15, 13.57) lies in the notch between the arms.
                host.Run("_PLINE 0,0 30,0 30,30 20,30 20,10 10,10 10,30 0,30 CLOSE", "GOCEN", "ALL", "");
                using (var tr = host.Database.TransactionManager.StartTransaction())
                {
                    var ms = (BlockTableRecord)tr.GetObject(host.Database.CurrentSpaceId, OpenMode.ForRead);
                    var pt = ms.Cast<ObjectId>().Select(i => tr.GetObject(i, OpenMode.ForRead)).OfType<DBPoint>().Single().Position;
                    Assert.Equal(25, pt.X, 6);
                    Assert.Equal(95.0 / 7, pt.Y, 4);
                }
            }
        }

        [Fact]
        public void SumAreas_CountsClosedFieldsOnlyInHectares()
        {
            using (var host = Start())
            {
                host.Run("_PLINE 100,0 200,0 200,100 100,100 CLOSE", "_PLINE 300,0 400,0 400,200 300,200 CLOSE", "_PLINE 0,500 50,500",
                    "GOSUM", "ALL", "500,500");
                Assert.Contains("| " + 3.0.ToString("0.00") + " ha |", host.Run("_LIST"));
            }
        }
    }
}
