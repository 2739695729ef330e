/*
 * Tests the shapefile writer and reader and their two dialogs. Features carrying NAME, RATE and
 * COUNT attributes are saved with SaveAsSHP, read back with Reader.ReadSHP and compared geometry
 * by geometry, including a reprojection to EPSG 32722 and back. Each test gets its own temporary
 * folder and a licence grant from the constructor, and Dispose refuses the licence and deletes the
 * folder. The dialog tests set a private selected-folder field by reflection, act on the form once
 * it is shown, and read the static return objects after it closes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Teltano.FieldData;
using Teltano.GeoAPI;
using Teltano.Shapefile;
using Xunit;
using P = Teltano.FieldData.Point;
using Attribute = Teltano.GeoAPI.Attribute;

namespace Tests
{
    public class ShapefileTests : IDisposable
    {
        /// <summary>
        /// Each instance gets a fresh folder, and xUnit builds a new instance for every test, so
        /// tests never share files.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "shp-" + Guid.NewGuid());

        public ShapefileTests()
        {
            Directory.CreateDirectory(dir);
            // Grants the import, export and GeoAPI licences. The licence test below withdraws them
            // partway through and grants one back.
            License.Grant("SHP-IMP", "SHP-EXP", "GEOAPI");
        }

        public void Dispose()
        {
            License.Refuse();
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// Returns five points, with the first repeated at the end to close the ring. A side of
        /// 0.02 from -51.01,-10.01 gives a square around -51,-10.
        /// </summary>
        static List<P> Square(double x, double y, double side) =>
            new List<P> { new P(x, y), new P(x + side, y), new P(x + side, y + side), new P(x, y + side), new P(x, y) };

        /// <summary>
        /// Adds the attributes in the fixed order NAME, RATE, COUNT, the order that
        /// GetAttributesNames and Values are compared against. Because RATE is a double parameter,
        /// a rate passed as 0 is stored and read back as 0.0.
        /// </summary>
        static T With<T>(T feature, string name, double rate, int count) where T : Feature
        {
            feature.Attributes.AddRange(new[] { new Attribute("NAME", name), new Attribute("RATE", rate), new Attribute("COUNT", count) });
            return feature;
        }

        static object[] Values(Feature f) => f.Attributes.Select(a => a.Value).ToArray();

        [Fact]
        public void PolygonsWithHolesAndAttributesGoThroughAShapefile()
        {
            // The hole is a square of side 0.002 from -51.001,-10.001, inside the 0.02 outer
            // square.
            var holed = new Teltano.GeoAPI.Polygon { OuterRing = Square(-51.01, -10.01, 0.02), InnerRings = { new Ring { Points = Square(-51.001, -10.001, 0.002) } } };
            var fs = new Featureset(GeometryType.Polygon);
            fs.AddFeature(With(holed, "T1", 2.5, 3));
            fs.AddFeature(With(new Teltano.GeoAPI.Polygon { OuterRing = Square(-50.9, -10, 0.01) }, "T2", 0, 7));
            string shp = Path.Combine(dir, "fields.shp");

            Assert.True(fs.SaveAsSHP(shp), Writer.Error_Message);
            var read = Reader.ReadSHP(shp);

            Assert.Equal(2, read.Features.Count);
            // A polygon is read back as a MultiPolygon, so the hole is checked on its first
            // polygon and the shape is compared topologically through NTS geometries.
            var first = (Teltano.GeoAPI.MultiPolygon)read.Features[0];
            Assert.Single(first.Polygons[0].InnerRings);
            Assert.True(first.To_NTS_Geometry().EqualsTopologically(holed.To_NTS_Geometry()));
            Assert.Equal(new[] { "NAME", "RATE", "COUNT" }, first.GetAttributesNames());
            Assert.Equal(new object[] { "T1", 2.5, 3 }, Values(first));
            Assert.Equal(new object[] { "T2", 0.0, 7 }, Values(read.Features[1]));
            // When no EPSG is passed, the .prj file describes WGS 84.
            Assert.Contains("GEOGCS[\"WGS 84\"", File.ReadAllText(Path.ChangeExtension(shp, ".prj")));
        }

        [Fact]
        public void PointsAndLinesGoThroughAShapefile()
        {
            var points = new Featureset(GeometryType.Point);
            points.AddFeature(With(new Teltano.GeoAPI.Point { point = new P(-51, -10, 420.5) }, "A", 1, 1));
            points.AddFeature(With(new Teltano.GeoAPI.Point { point = new P(-50.9, -10.1, 431) }, "B", 2, 2));
            var lines = new Featureset(GeometryType.Line);
            lines.AddFeature(With(new Line { Points = { new P(0, 0), new P(10, 0), new P(10, 5) } }, "L1", 0.5, 1));
            lines.AddFeature(With(new Line { Points = { new P(0, 20), new P(30, 20) } }, "L2", 1.5, 2));

            Assert.True(points.SaveAsSHP(Path.Combine(dir, "points.shp")), Writer.Error_Message);
            Assert.True(lines.SaveAsSHP(Path.Combine(dir, "lines.shp")), Writer.Error_Message);
            var pRead = Reader.ReadSHP(Path.Combine(dir, "points.shp"));
            var lRead = Reader.ReadSHP(Path.Combine(dir, "lines.shp"));

            // Points saved with a Z value are read back with the Z coordinate type.
            Assert.Equal(Featureset.Coordinate_Type.Z, pRead.CoordinateType);
            var b = (Teltano.GeoAPI.Point)pRead.Features[1];
            Assert.Equal(new[] { -50.9, -10.1, 431 }, new[] { b.point.X, b.point.Y, b.point.Z.Value });
            Assert.Equal(new object[] { "B", 2.0, 2 }, Values(b));
            Assert.Equal(2, lRead.Features.Count);
            var l1 = (Line)lRead.Features[0];
            // The X values and then the Y values of L1's three vertices: 0,0, 10,0 and 10,5.
            Assert.Equal(new[] { 0.0, 10, 10, 0, 0, 5 }, l1.Points.Select(p => p.X).Concat(l1.Points.Select(p => p.Y)));
            Assert.Equal(new object[] { "L2", 1.5, 2 }, Values(lRead.Features[1]));
        }

        [Fact]
        public void ReprojectsTo_UTM22S_AndBackOnKnownCoordinates()
        {
            var fs = new Featureset(GeometryType.Point);
            fs.AddFeature(With(new Teltano.GeoAPI.Point { point = new P(-51, -10) }, "A", 1, 1));
            fs.AddFeature(With(new Teltano.GeoAPI.Point { point = new P(-50.5, -10.5) }, "B", 2, 2));
            string shp = Path.Combine(dir, "utm.shp");

            // Longitude -51 is the central meridian of UTM zone 22, so point A lands on the false
            // easting of 500000 m. Its northing is checked to the nearest metre.
            Assert.True(fs.SaveAsSHP(shp, 32722), Writer.Error_Message);
            Assert.Contains("UTM zone 22S", File.ReadAllText(Path.ChangeExtension(shp, ".prj")));
            // The two EPSG arguments are the source and the target of the read: 32722 to 32722
            // keeps metres, and 32722 to 4326 returns degrees.
            var utm = Reader.ReadSHP(shp, 32722, 32722);
            var latlong = Reader.ReadSHP(shp, 32722, 4326);

            var a = ((Teltano.GeoAPI.Point)utm.Features[0]).point;
            Assert.Equal(500000, a.X, 3);
            Assert.Equal(8894587.5, a.Y, 0);
            var b = ((Teltano.GeoAPI.Point)latlong.Features[1]).point;
            Assert.Equal(4326, latlong.EPSG);
            Assert.Equal(-50.5, b.X, 7);
            Assert.Equal(-10.5, b.Y, 7);

            // EXPORT's overloads: source EPSG in, WGS 84 out, each item changed in place
            var field = new Field { Boundaries = { new Boundary { Points = { new P(a.X, a.Y) } } } };
            // The field's boundary point is A's UTM position, so reprojecting it must give back
            // -51,-10, just as the UTM featureset does.
            new List<Field> { field }.Reproject(32722);
            new List<Featureset> { utm }.Reproject(32722);
            Assert.Equal(-51, field.Boundaries[0].Points[0].X, 7);
            Assert.Equal(-10, ((Teltano.GeoAPI.Point)utm.Features[0]).point.Y, 7);
            Assert.Equal(4326, utm.EPSG);
        }

        [Fact]
        public void ReadSHPReturnsNullWhenTheLicenceRefuses()
        {
            var fs = new Featureset(GeometryType.Point);
            fs.AddFeature(new Teltano.GeoAPI.Point { point = new P(-51, -10) });
            string shp = Path.Combine(dir, "p.shp");
            Assert.True(fs.SaveAsSHP(shp));

            // While the licence is refused, reading returns null and saving returns false.
            // Granting SHP-IMP alone is enough to read again.
            License.Refuse();
            Assert.Null(Reader.ReadSHP(shp));
            Assert.False(fs.SaveAsSHP(Path.Combine(dir, "q.shp")));

            License.Grant("SHP-IMP");
            Assert.Single(Reader.ReadSHP(shp).Features);
        }

        /// <summary>
        /// Finds a control by name, searching nested containers too. Single fails the test unless
        /// exactly one control matches.
        /// </summary>
        static T Control<T>(Form form, string name) => (T)(object)form.Controls.Find(name, true).Single();

        /// <summary>Shows the dialog modally, lets the user act on it once it is up, and returns how it closed.</summary>
        static DialogResult Show(Form form, Action<Form> user)
        {
            // Hooking Shown before ShowDialog lets the test code run while the modal loop waits.
            // The using block disposes the form once ShowDialog returns.
            form.Shown += (s, e) => user(form);
            using (form)
                return form.ShowDialog();
        }

        [Fact]
        public void WriterUIHandsBackTheChosenFolderAndOptions()
        {
            // the folder a user picked last time is what the dialog opens with
            typeof(Writer_UI).GetField("_selectedFolder", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, dir);

            // Ticking ckbFolderName and clicking btnExport must close the dialog with OK. The
            // return object must then hold 1, the chosen folder, separation by TYPE, no split
            // folders and the folder name in the shapefile name.
            var result = Show(new Writer_UI(), form =>
            {
                Control<CheckBox>(form, "ckbFolderName").Checked = true;
                Control<Button>(form, "btnExport").PerformClick();
            });

            Assert.Equal(DialogResult.OK, result);
            var ret = Writer_UI._shpWriterRet;
            Assert.Equal((1, dir, SHPWRITER_RET.Separate.TYPE, false, true), (ret.RETURN, ret.FolderDestination, ret.SeparateObjects, ret.SplitFolders, ret.FolderNameInSHPName));
        }

        [Fact]
        public void ReaderUIHandsBackTheFullPathsOfTheChosenFiles()
        {
            // a.shp sits at the top and b.shp in a subfolder, both empty files, to check that the
            // list reaches into subfolders.
            Directory.CreateDirectory(Path.Combine(dir, "sub"));
            string inSub = Path.Combine(dir, "sub", "b.shp");
            File.WriteAllText(Path.Combine(dir, "a.shp"), "");
            File.WriteAllText(inSub, "");
            string[] shown = null;

            var result = Show(new Reader_UI(), form =>
            {
                // what btnBrowse_Click does once the user has picked the folder
                typeof(Reader_UI).GetField("_selectedFolder", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(form, dir);
                // With ckbNamesOnly ticked, the list shows bare names without folder or extension,
                // a and b, yet importing b must hand back its full path.
                Control<CheckBox>(form, "ckbNamesOnly").Checked = true;
                var list = Control<ListView>(form, "lstFiles");
                shown = list.Items.Cast<ListViewItem>().Select(i => i.Text).OrderBy(t => t).ToArray();
                list.Items.Cast<ListViewItem>().Single(i => i.Text == "b").Selected = true;
                Control<Button>(form, "btnImport").PerformClick();
            });

            Assert.Equal(DialogResult.OK, result);
            Assert.Equal(new[] { "a", "b" }, shown);
            Assert.Equal(1, Reader_UI._shpReaderRet.RETURN);
            Assert.Equal(new[] { inSub }, Reader_UI._shpReaderRet.LFiles);
        }
    }
}
