/*
 * Runs MELROVAN's curve-to-chord and valve commands in the host and checks the _LIST output. It
 * also calls laycft_statistics and monta_lay_cft directly on tagged polylines. laycft_statistics
 * turns a selection into sorted group keys and their members. monta_lay_cft then builds one layout
 * per group from those two results plus one table of rows per group. Each test starts its own
 * host, and Handle takes the last printed token as a new entity's handle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Host;
using MELROVAN;
using Xunit;

namespace Tests
{
    /// <summary>MELROVAN's curve-to-chord and valve commands, and the per-group layouts from template-sts.dwg, in the AutoCAD stand-in.</summary>
    public class MelrovanLayoutTests
    {
        static Host Start()
        {
            var host = Host.Start();
            host.Load(typeof(PARALELISMO).Assembly);
            return host;
        }

        static string Handle(string output) => output.Trim().Split().Last();

        [Fact]
        public void ArcsToChords_ReplacesACircleByChordsOnItsLayerAndSkipsOtherTypes()
        {
            using (var host = Start())
            {
                // K4R32R3 built its ARC/CIRCLE/LWPOLYLINE filter (with code 70 for -4) and selected without it.
                string output = host.Run("(setq A_ANGMIN 10)", "_CIRCLE 0,0 10 LAYER=CURVAS", "_TEXT 50,50 1 keep", "K4R32R3", "ALL", "_LIST");
                Assert.Contains("2 found, 1 filtered out", output);
                Assert.Contains("LWPOLYLINE layer=CURVAS color=BYLAYER closed=0 elev=0 vertices=37 length=62.75", output);
                Assert.DoesNotContain("CIRCLE layer", output);
                Assert.Contains("TEXT layer=0", output);
            }
        }

        [Fact]
        public void Valves_ReplaceEachWideParallelismLineByAPlainAndAWideCrossMark()
        {
            using (var host = Start())
            {
                // invp draws each mark twice, as the first commit has it: once plain, once with the color and the ESP width.
                string output = host.Run("(setq ESP 0.5)", "_PLINE 0,0 10,0 LAYER=\"AGROCAD PLL\" WIDTH=4", "_PLINE 0,20 10,20 WIDTH=4", "k1N59", "ALL", "_LIST");
                Assert.Contains("2 found, 1 filtered out", output);
                Assert.Contains("LWPOLYLINE layer=AGROCAD PLL color=BYLAYER closed=0 elev=0 vertices=2 length=4\n    5,2 5,-2", output);
                Assert.Contains("LWPOLYLINE layer=AGROCAD PLL color=BYLAYER closed=0 elev=0 width=0.5 vertices=2 length=4\n    5,2 5,-2", output);
                // Exactly two lines stay on that layer, the two marks, so the original line is
                // gone.
                Assert.Equal(2, output.Split('\n').Count(l => l.Contains("layer=AGROCAD PLL")));
                // The wide line on the default layer stays as drawn.
                Assert.Contains("width=4 vertices=2 length=10\n    0,20 10,20", output);
            }
        }

        [Fact]
        public void GroupLayouts_OneLayoutPerFieldWithOnlyItsGroupShownZoomedAndItsTable()
        {
            using (var host = Start())
            {
                // The first two keys differ only in case and in a fourth part, and both fall in
                // group FARM#A#1. Only two groups are therefore expected.
                var keys = new[] { "Farm#a#1#x", "FARM#A#1", "Farm#a#2" };
                var ids = new List<ObjectId>();
                foreach (var (pts, key) in new[] { "0,0 10,0 10,5", "100,100 120,100", "300,0 310,0" }.Zip(keys, (p, k) => (p, k)))
                {
                    string h = Handle(host.Run("_PLINE " + pts));
                    host.Run("_XDATA " + h + " AGKEXPORT 1000," + key);
                    // The printed handle is hexadecimal and is converted to get the entity's
                    // ObjectId.
                    ids.Add(host.Database.GetObjectId(false, new Handle(Convert.ToInt64(h, 16)), 0));
                }
                var (groups, members) = PARALELISMO.laycft_statistics(SelectionSet.FromObjectIds(ids.ToArray()));
                Assert.Equal(new[] { "FARM#A#1", "FARM#A#2" }, groups);
                // Each group gets a table with one row holding FIELD and the group name.
                PARALELISMO.monta_lay_cft(groups, members, groups.Select(g => new List<List<string>> { new List<string> { "FIELD", g } }).ToList());

                string list = host.Run("_LIST");
                Assert.Contains("layer=FARM#A#1 ", list.Split('\n').First(l => l.Contains("LWPOLYLINE")));
                string one = list.Substring(list.IndexOf("layout FARM#A#1"));
                // Group FARM#A#1 spans x 0..120 and y 0..100, so its view is centred at 60,50. The
                // other group's layer is frozen in this viewport.
                Assert.Contains("VIEWPORT layer=0 at 100,105,0 size=180x180 view=60,50 height=120 frozen=FARM#A#2", one);
                Assert.Contains("ACAD_TABLE layer=0 at 200,170,0 rows=2 columns=2\n    | @STATISTICS_string66 |  |\n    | FIELD | FARM#A#1 |", one);
                // Group FARM#A#2 is the line from 300 to 310 at y = 0, so its view is centred at
                // 305,0 with height 10.
                Assert.Contains("view=305,0 height=10 frozen=FARM#A#1", list.Substring(list.IndexOf("layout FARM#A#2")));
            }
        }
    }
}
