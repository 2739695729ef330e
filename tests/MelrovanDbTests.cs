/*
 * Runs three MELROVAN commands inside the AutoCAD host against a PostgreSQL database that the
 * constructor empties and reseeds before each test. The constructor writes the unit file, calls
 * VerificaUnidadeWeltetra, opens a connection with STRCONEXAO_WELTETRA, clears eight tables and
 * inserts the fixture rows. Only after that does it start the host and load the MELROVAN assembly.
 * Each test draws field outlines, named by the field number in their layer, then runs a command
 * with its prompt answers and checks the table, CSV file or LISP symbols it produced. Dispose
 * shuts the host down and deletes the unit file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Host;
using MELROVAN;
using Npgsql;
using Xunit;

namespace Tests
{
    /// <summary>
    /// k57851r, VCK and k51951r against the farm database started by tests/pg-start.sh (settings in
    /// teltano/agrocad/config/weltetra_conexao.txt), filled here with two units: unit 1 (fields 12, 15, 20 active, 25 inactive) and unit 22.
    /// </summary>
    public class MelrovanDbTests : IDisposable
    {
        /// <summary>
        /// The unit file holds "1"; the table test checks that this value comes back as
        /// UNIDADE_WELTETRA.
        /// </summary>
        const string Unidade = "c:\\teltano\\agrocad\\config\\weltetra.txt";
        readonly Host host;

        public MelrovanDbTests()
        {
            // The file is written before VerificaUnidadeWeltetra is called, and the connection
            // string is read only after that call, so these three steps must stay in this order.
            File.WriteAllText(Unidade, "1\n");
            PARALELISMO.VerificaUnidadeWeltetra();
            using (var cn = new NpgsqlConnection(PARALELISMO.STRCONEXAO_WELTETRA))
            {
                cn.Open();
                // Each table is emptied first, so every test sees only the rows inserted below and
                // never rows from an earlier run.
                foreach (var t in new[] { "sc10t1", "sc10t3", "sc23t", "sc30t", "sc31t", "sc07t", "cn02t", "fi15t" })
                    new NpgsqlCommand("delete from " + t, cn).ExecuteNonQuery();
                // sc10t1: unidade, talhão, área, km, classe de solo, propriedade, ativo, setor
                Insert(cn, "sc10t1", 1, 12, 12.00m, 5.5m, "A1", 7, "S", 3);
                Insert(cn, "sc10t1", 1, 15, 4.00m, 6m, "B2", 7, "S", 3);
                Insert(cn, "sc10t1", 1, 20, 9m, 1m, "A1", 7, "S", 3);
                // Field 25 is the only unit-1 row with "N" in the active column, so the VCK test
                // expects it to be left out.
                Insert(cn, "sc10t1", 1, 25, 9m, 1m, "A1", 7, "N", 3);
                // Unit 22 also has a field 12, with other values. This makes the expected results
                // depend on filtering by unit 1.
                Insert(cn, "sc10t1", 22, 12, 30m, 9m, "A1", 8, "S", 4);
                Insert(cn, "sc10t1", 22, 31, 3m, 9m, "A1", 8, "S", 4);
                // sc10t3: unidade, talhão, variedade, plantio, corte, safra, área plantada
                Insert(cn, "sc10t3", 1, 12, 100, new DateTime(2019, 3, 1), 5, 2024, 8m);
                Insert(cn, "sc10t3", 1, 12, 101, new DateTime(2021, 5, 10), 3, 2024, 4m);
                Insert(cn, "sc10t3", 1, 12, 101, new DateTime(2020, 1, 1), 1, 2023, 4m);
                Insert(cn, "sc10t3", 1, 15, 100, new DateTime(2022, 1, 1), 2, 2024, 4m);
                Insert(cn, "sc10t3", 22, 12, 101, new DateTime(2018, 1, 1), 6, 2024, 30m);
                Insert(cn, "sc23t", 100, "RB 86-7515");
                Insert(cn, "sc23t", 101, "CTC 4");
                Insert(cn, "sc30t", "la", "latossolo");
                Insert(cn, "sc31t", 1, "A1", "AMBIENTE A1", "LA");
                Insert(cn, "sc31t", 1, "B2", "AMBIENTE B2", "LA");
                Insert(cn, "sc07t", 1, 3, "SETOR NORTE");
                Insert(cn, "sc07t", 22, 4, "SETOR SUL");
                Insert(cn, "cn02t", 1, 7, "FAZENDA BOA VISTA", 55, "PITANGUEIRAS", "p", "123.456");
                Insert(cn, "cn02t", 22, 8, "SITIO SUL", 56, "SERTÃOZINHO", "R", "999");
                Insert(cn, "fi15t", 55, "JOSÉ DA SILVA", "1633", "", "1699");
                Insert(cn, "fi15t", 56, "MARIA", "", "", "");
            }
            host = Host.Start();
            host.Load(typeof(PARALELISMO).Assembly);
        }

        public void Dispose()
        {
            host.Dispose();
            File.Delete(Unidade);
        }

        static void Insert(NpgsqlConnection cn, string tabela, params object[] valores)
        {
            // Placeholders are numbered by position, so three values give "values (@p0,@p1,@p2)".
            // The values must follow the table's column order, because no column names are given.
            var cmd = new NpgsqlCommand("insert into " + tabela + " values (" + string.Join(",", valores.Select((v, i) => "@p" + i)) + ")", cn);
            for (int i = 0; i < valores.Length; i++) cmd.Parameters.AddWithValue("p" + i, valores[i]);
            cmd.ExecuteNonQuery();
        }

        [Fact]
        public void FieldTable_Unit1_DrawsTheHarvestRowsOfTheDrawnFields()
        {
            // Field 12's outline is 200 × 500 = 100000 square units, which the table shows as
            // 10.00 ha. Field 15's outline is 100 × 100, shown as 1.00 ha.
            host.Run("_PLINE 0,0 200,0 200,500 0,500 CLOSE LAYER=T12", "_PLINE 0,0 100,0 100,100 0,100 CLOSE LAYER=T15",
                     "k57851r", "2024", "", "10,10");
            Table tb;
            using (var tr = host.Database.TransactionManager.StartTransaction())
            {
                var ms = (BlockTableRecord)tr.GetObject(host.Database.CurrentSpaceId, OpenMode.ForRead);
                // Single makes the test fail if the command drew no table or more than one.
                tb = ms.Cast<ObjectId>().Select(i => tr.GetObject(i, OpenMode.ForRead)).OfType<Table>().Single();
            }
            Assert.Equal("1", host.Document.GetLispSymbol("UNIDADE_WELTETRA"));
            // Reads the first eight cells of row r. Rows 2 and 3 hold fields 12 and 15, and row 4
            // holds the total.
            string[] Linha(int r) => Enumerable.Range(0, 8).Select(c => tb.Cells[r, c].TextString).ToArray();
            // Only the two 2024 harvest rows of field 12 appear, stacked in one cell; the 2023 row
            // is left out. Variety names lose their spaces and dashes. The last column is the
            // drawn 10.00 minus the registered 12.00, giving −2.00.
            Assert.Equal(new[] { "12", (10.0).ToString("0.00"), "RB867515\nCTC4", "2019\n2021", "5\n3", (5.5m).ToString(), "A1", (-2.0).ToString("0.00") }, Linha(2));
            // Field 15 gives 1.00 drawn − 4.00 registered = −3.00. Expected numbers go through
            // ToString so they follow the current culture.
            Assert.Equal(new[] { "15", (1.0).ToString("0.00"), "RB867515", "2022", "2", 6m.ToString(), "B2", (-3.0).ToString("0.00") }, Linha(3));
            // The total is 10.00 + 1.00 = 11.00 ha.
            Assert.Equal("TOTAL GERAL: " + (11.0).ToString("0.00") + " ha", tb.Cells[4, 0].TextString);
        }

        [Fact]
        public void ActiveFieldsCheck_WritesTheActiveFieldsWithNoOutline()
        {
            // A fresh GUID in the file name keeps each run's CSV apart.
            string csv = Path.Combine(Environment.GetEnvironmentVariable("WINPATH_ROOT") ?? Path.GetTempPath(), "vck-" + Guid.NewGuid().ToString("N") + ".csv");
            // The save dialog (Mono's own form) gets the file name typed and Save pressed, as a user would.
            var timer = new Timer { Interval = 10 };
            // Polls every 10 ms until the save dialog is visible, then stops the timer so the
            // dialog is filled in only once.
            timer.Tick += (s, e) =>
            {
                Form f = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.GetType().Name == "DialogForm" && x.Visible);
                if (f == null) return;
                timer.Stop();
                // The editable combo box is the dialog's file name field.
                Controles(f).OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = csv;
                // The ampersand is an accelerator marker in button text, so it is removed before
                // comparing.
                Controles(f).OfType<Button>().First(b => b.Text.Replace("&", "") == "Save").PerformClick();
            };
            timer.Start();
            // Mono cannot open the written CSV with Process.Start (no file associations): the host reports that after the file is written.
            string saida = host.Run("_PLINE 0,0 200,0 200,500 0,500 CLOSE LAYER=T12", "VCK", "2024");
            timer.Dispose();
            Assert.True(File.Exists(csv), saida);
            Assert.Equal(new[] { "15", "20" }, File.ReadAllLines(csv));
            File.Delete(csv);
        }

        /// <summary>
        /// Walks the control tree depth first, yielding each control before its children.
        /// </summary>
        static IEnumerable<Control> Controles(Control c) => c.Controls.Cast<Control>().SelectMany(k => new[] { k }.Concat(Controles(k)));

        [Fact]
        public void Legend_SetsTheLispSymbolsFromTheFieldPropertyAndOwner()
        {
            // CODPROP 7 matches the property stored for unit 1's fields.
            host.Run("_PLINE 500,800 700,800 700,1300 500,1300 CLOSE LAYER=T12", "(setq CODPROP \"7\")", "k51951r", "2024");
            string Leg(string n) => Convert.ToString(host.Document.GetLispSymbol("LEG_" + n));
            Assert.Equal("2024", Leg("SF"));
            Assert.Equal("FAZENDA BOA VISTA", Leg("FA"));
            Assert.Equal("7", Leg("FU"));
            Assert.Equal("55", Leg("PR"));
            // The km value is field 12's 5.5.
            Assert.Equal(5.5m.ToString(), Leg("KM"));
            Assert.Equal("JOSÉ DA SILVA", Leg("PR_L1"));
            Assert.Equal("123.456", Leg("PR_L3"));
            // ACAN is the drawn area, 200 × 500 = 100000 square units, shown as 10.00.
            Assert.Equal((10.0).ToString("0.00"), Leg("ACAN"));
            Assert.Equal("3", Leg("SE"));
            Assert.Equal("SETOR NORTE", Leg("REF"));
            Assert.Equal("PITANGUEIRAS", Leg("MUN"));
            // The owner's first and third phone values are joined with "/"; the empty middle value
            // does not appear.
            Assert.Equal("1633/1699", Leg("TEL"));
            // The lowercase "p" stored for property 7 still gives PRÓPRIA.
            Assert.Equal("PRÓPRIA", Leg("TIP"));
            Assert.Equal("Pitangueiras", Leg("UNI"));
            // 500 is both the x of the polyline's first vertex and its smallest x.
            Assert.Equal("500", Convert.ToString(host.Document.GetLispSymbol("UTM_E")));
        }
    }
}
