using System;
using System.Collections.Generic;
using System.Windows.Forms;
using NetTopologySuite.Geometries;
using NetTopologySuite.Operation.Union;
using System.IO;
using System.Drawing;
using NetTopologySuite.LinearReferencing;
using System.Drawing.Drawing2D;
using Newtonsoft.Json;
using System.IO.Compression;
using Console = System.Console;
using System.Linq;
using AGK_Translation_Loader;

namespace AGE
{
    public partial class SYNOREL
    {
        //************************************************************************************************************
        //                                                   STATISTICS                                             **
        //************************************************************************************************************
        public static void AE_STATISTICS(RichTextBox RTB, double NUM_POINTROWS, double LEN_POINTROWS, double NUM_GUIDELINES,
                                         double LEN_GUIDELINES, double NUM_CROPLINES, double LEN_CROPLINES, double NUM_OPTIMIZEDS,
                                         double LEN_OPTIMIZEDS, double NUM_TERRACES, double LEN_TERRACES, List<MultiPolygon> POL_FIELDS,
                                         List<LineString> LST_TERRACES, double VMED, double CONSUMO_MEDIO, double LARG_TERRACOS,
                                         double LARG_CARREADORES, double G_DENSIDADE, double G_GERMINATIVO, double G_ESPACAMENTO,
                                         double G_CAPACIDADE, double G_PESO1000, double G_TEMPORECARGA)
        {
            // Writes the whole report into RTB and rebuilds LTABELA_STATS from scratch. Section
            // order is fixed by the call order below. Lengths are in metres, areas in square
            // metres (divided by 10000 for ha), and times in hours.
            double TOTAL;
            double AGRICOLA;
            double CARREADOR;
            double nTEMPO_MANOBRA;
            double nTEMPO_LINHAS;
            double nHora;
            double nMinuto;
            double nMANOBRA_GUIAS, nMANOBRA_GUIAS_H, nMANOBRA_GUIAS_MIN;
            double nMANOBRA_OTIM, nMANOBRA_OTIM_H, nMANOBRA_OTIM_MIN;
            double nLINHAS_GUIAS, nLINHAS_GUIAS_H, nLINHAS_GUIAS_MIN;
            double nLINHAS_OTIM, nLINHAS_OTIM_H, nLINHAS_OTIM_MIN;
            double nTOTAL_GUIAS, nTOTAL_GUIAS_H, nTOTAL_GUIAS_MIN;
            double nTOTAL_OTIM, nTOTAL_OTIM_H, nTOTAL_OTIM_MIN;

            RTB.Clear();
            LTABELA_STATS = new List<string>();
            AE_REPORT_LINE(RTB, Color.Black, "Arial Black", 12, FontStyle.Regular, I18n.TXT("@SYNOREL_009"));
            AE_REPORT_LINE(RTB, Color.Blue, "Arial", 10, FontStyle.Bold, I18n.TXT("@SYNOREL_010"));
            AE_REPORT_LINE(RTB, Color.Blue, "Courier New", 10, FontStyle.Regular, I18n.TXT("@SYNOREL_011"));
            AE_REPORT_LINE(RTB, Color.Black, "Courier New", 10, FontStyle.Bold, NUM_GUIDELINES.ToString("0") + I18n.TXT("@SYNOREL_012"));
            AE_REPORT_LINE(RTB, Color.Blue, "Courier New", 10, FontStyle.Regular, I18n.TXT("@SYNOREL_013"));
            AE_REPORT_LINE(RTB, Color.Black, "Courier New", 10, FontStyle.Bold, LEN_GUIDELINES.ToString("0.00") + " m");
            AE_REPORT_LINE(RTB, Color.Blue, "Courier New", 10, FontStyle.Regular, I18n.TXT("@SYNOREL_014"));
            // The counts and lengths are doubles, so a zero count gives NaN or Infinity in this
            // average rather than an exception. The same holds for the other averages and the
            // percentage below.
            AE_REPORT_LINE(RTB, Color.Black, "Courier New", 10, FontStyle.Bold, (LEN_GUIDELINES / NUM_GUIDELINES).ToString("0.00") + " m");

            AE_REPORT_LINE(RTB, Color.Blue, "Arial", 10, FontStyle.Bold, I18n.TXT("@SYNOREL_015"));
            AE_REPORT_LINE(RTB, Color.Blue, "Courier New", 10, FontStyle.Regular, I18n.TXT("@SYNOREL_011"));
            AE_REPORT_LINE(RTB, Color.Black, "Courier New", 10, FontStyle.Bold, NUM_OPTIMIZEDS.ToString("0") + I18n.TXT("@SYNOREL_012"));
            AE_REPORT_LINE(RTB, Color.Blue, "Courier New", 10, FontStyle.Regular, I18n.TXT("@SYNOREL_013"));
            AE_REPORT_LINE(RTB, Color.Black, "Courier New", 10, FontStyle.Bold, LEN_OPTIMIZEDS.ToString("0.00") + " m");
            AE_REPORT_LINE(RTB, Color.Blue, "Courier New", 10, FontStyle.Regular, I18n.TXT("@SYNOREL_014"));
            AE_REPORT_LINE(RTB, Color.Black, "Courier New", 10, FontStyle.Bold, (LEN_OPTIMIZEDS / NUM_OPTIMIZEDS).ToString("0.00") + " m");

            AE_REPORT_LINE(RTB, Color.Black, "Arial Black", 12, FontStyle.Regular, I18n.TXT("@SYNOREL_016"));
            AE_REPORT_LINE(RTB, Color.Blue, "Courier New", 10, FontStyle.Regular, I18n.TXT("@SYNOREL_011"));
            AE_REPORT_LINE(RTB, Color.Black, "Courier New", 10, FontStyle.Bold, NUM_CROPLINES.ToString("0") + I18n.TXT("@SYNOREL_012"));
            AE_REPORT_LINE(RTB, Color.Blue, "Courier New", 10, FontStyle.Regular, I18n.TXT("@SYNOREL_013"));
            AE_REPORT_LINE(RTB, Color.Black, "Courier New", 10, FontStyle.Bold, LEN_CROPLINES.ToString("0.00") + " m");
            AE_REPORT_LINE(RTB, Color.Blue, "Courier New", 10, FontStyle.Regular, I18n.TXT("@SYNOREL_014"));
            AE_REPORT_LINE(RTB, Color.Black, "Courier New", 10, FontStyle.Bold, (LEN_CROPLINES / NUM_CROPLINES).ToString("0.00") + " m");

            AE_REPORT_LINE(RTB, Color.Black, "Arial Black", 12, FontStyle.Regular, I18n.TXT("@SYNOREL_033"));
            AE_REPORT_LINE(RTB, Color.Blue, "Courier New", 10, FontStyle.Regular, I18n.TXT("@SYNOREL_011"));
            AE_REPORT_LINE(RTB, Color.Black, "Courier New", 10, FontStyle.Bold, NUM_POINTROWS.ToString("0") + I18n.TXT("@SYNOREL_012"));
            AE_REPORT_LINE(RTB, Color.Blue, "Courier New", 10, FontStyle.Regular, I18n.TXT("@SYNOREL_013"));
            AE_REPORT_LINE(RTB, Color.Black, "Courier New", 10, FontStyle.Bold, LEN_POINTROWS.ToString("0.00") + " m");
            AE_REPORT_LINE(RTB, Color.Blue, "Courier New", 10, FontStyle.Regular, I18n.TXT("@SYNOREL_014"));
            AE_REPORT_LINE(RTB, Color.Black, "Courier New", 10, FontStyle.Bold, (LEN_POINTROWS / NUM_POINTROWS).ToString("0.00") + " m");
            AE_REPORT_LINE(RTB, Color.Blue, "Courier New", 10, FontStyle.Regular, I18n.TXT("@SYNOREL_034"));
            // This is the point-row length as a percentage of the guide-line length.
            AE_REPORT_LINE(RTB, Color.Black, "Courier New", 10, FontStyle.Bold, ((LEN_POINTROWS / LEN_GUIDELINES) * 100).ToString("0.00") + "%");

            // Each line is charged a fixed 80 seconds of manoeuvre, converted to hours. For
            // example, 100 lines give 8000 / 3600 = 2.222 h, shown as 2 h 13 min.
            nMANOBRA_GUIAS = (NUM_GUIDELINES * 80) / 3600;
            nMANOBRA_GUIAS_H = Math.Truncate(nMANOBRA_GUIAS);
            // Minutes are truncated, not rounded, so 2.222 h shows as 13 min, not 13.3. The same
            // applies to every h/min pair below.
            nMANOBRA_GUIAS_MIN = Math.Truncate((nMANOBRA_GUIAS - nMANOBRA_GUIAS_H) * 60);
            nMANOBRA_OTIM = (NUM_OPTIMIZEDS * 80) / 3600;
            nMANOBRA_OTIM_H = Math.Truncate(nMANOBRA_OTIM);
            nMANOBRA_OTIM_MIN = Math.Truncate((nMANOBRA_OTIM - nMANOBRA_OTIM_H) * 60);

            // Metres are turned into km and divided by VMED, giving hours when VMED is in km/h.
            // For example, 30000 m at 6 gives 5 h.
            nLINHAS_GUIAS = (LEN_GUIDELINES / 1000) / VMED;
            nLINHAS_GUIAS_H = Math.Truncate(nLINHAS_GUIAS);
            nLINHAS_GUIAS_MIN = Math.Truncate((nLINHAS_GUIAS - nLINHAS_GUIAS_H) * 60);
            nLINHAS_OTIM = (LEN_OPTIMIZEDS / 1000) / VMED;
            nLINHAS_OTIM_H = Math.Truncate(nLINHAS_OTIM);
            nLINHAS_OTIM_MIN = Math.Truncate((nLINHAS_OTIM - nLINHAS_OTIM_H) * 60);

            nTOTAL_GUIAS = nMANOBRA_GUIAS + nLINHAS_GUIAS;
            nTOTAL_GUIAS_H = Math.Truncate(nTOTAL_GUIAS);
            nTOTAL_GUIAS_MIN = Math.Truncate((nTOTAL_GUIAS - nTOTAL_GUIAS_H) * 60);
            nTOTAL_OTIM = nMANOBRA_OTIM + nLINHAS_OTIM;
            nTOTAL_OTIM_H = Math.Truncate(nTOTAL_OTIM);
            nTOTAL_OTIM_MIN = Math.Truncate((nTOTAL_OTIM - nTOTAL_OTIM_H) * 60);

            AE_REPORT_LINE(RTB, Color.Black, "Arial Black", 12, FontStyle.Regular, I18n.TXT("@SYNOREL_017"));
            AE_REPORT_LINE(RTB, Color.Blue, "Arial", 10, FontStyle.Bold, I18n.TXT("@SYNOREL_010"));
            AE_REPORT_LINE(RTB, Color.Black, "Courier New", 10, FontStyle.Regular, I18n.TXT("@SYNOREL_018") + nMANOBRA_GUIAS_H.ToString("0") + " h " + nMANOBRA_GUIAS_MIN.ToString("0") + " min ");
            AE_REPORT_LINE(RTB, Color.Black, "Courier New", 10, FontStyle.Regular, I18n.TXT("@SYNOREL_019") + "\t" + nLINHAS_GUIAS_H.ToString("0") + " h " + nLINHAS_GUIAS_MIN.ToString("0") + " min ");
            AE_REPORT_LINE(RTB, Color.Black, "Courier New", 10, FontStyle.Regular, I18n.TXT("@SYNOREL_020") + nTOTAL_GUIAS_H.ToString("0") + " h " + nTOTAL_GUIAS_MIN.ToString("0") + " min ");

            AE_REPORT_LINE(RTB, Color.Blue, "Arial", 10, FontStyle.Bold, I18n.TXT("@SYNOREL_015"));
            AE_REPORT_LINE(RTB, Color.Black, "Courier New", 10, FontStyle.Regular, I18n.TXT("@SYNOREL_018") + nMANOBRA_OTIM_H.ToString("0") + " h " + nMANOBRA_OTIM_MIN.ToString("0") + " min ");
            AE_REPORT_LINE(RTB, Color.Black, "Courier New", 10, FontStyle.Regular, I18n.TXT("@SYNOREL_019") + "\t" + nLINHAS_OTIM_H.ToString("0") + " h " + nLINHAS_OTIM_MIN.ToString("0") + " min ");
            AE_REPORT_LINE(RTB, Color.Black, "Courier New", 10, FontStyle.Regular, I18n.TXT("@SYNOREL_020") + nTOTAL_OTIM_H.ToString("0") + " h " + nTOTAL_OTIM_MIN.ToString("0") + " min ");

            AE_REPORT_LINE(RTB, Color.Black, "Arial Black", 12, FontStyle.Regular, I18n.TXT("@SYNOREL_021"));
            AE_REPORT_LINE(RTB, Color.Blue, "Arial", 10, FontStyle.Regular, I18n.TXT("@SYNOREL_010"));
            // Fuel multiplies only the manoeuvre hours (the same 80 s per line) by CONSUMO_MEDIO.
            // The line-travel time is not included.
            AE_REPORT_LINE(RTB, Color.Black, "Courier New", 10, FontStyle.Regular, ((NUM_GUIDELINES * 80) / 3600 * CONSUMO_MEDIO).ToString("0.00") + I18n.TXT("@SYNOREL_022"));
            AE_REPORT_LINE(RTB, Color.Blue, "Arial", 10, FontStyle.Regular, I18n.TXT("@SYNOREL_015"));
            AE_REPORT_LINE(RTB, Color.Black, "Courier New", 10, FontStyle.Regular, ((NUM_OPTIMIZEDS * 80) / 3600 * CONSUMO_MEDIO).ToString("0.00") + I18n.TXT("@SYNOREL_022"));

            TOTAL = 0;
            CARREADOR = 0;
            AGRICOLA = 0;
            // POL_FIELDS[0] is read below, so an empty list skips the block and all three areas
            // report 0. TOTAL is a plain sum of areas, so overlapping fields are counted twice in
            // it.
            if (POL_FIELDS.Count > 0)
            {
                foreach (MultiPolygon POL in POL_FIELDS)
                    TOTAL = TOTAL + POL.Area;

                // Each field is grown outward by LARG_CARREADORES, the grown shapes are unioned,
                // and the union is shrunk back by the same width. This fills gaps between fields
                // narrower than twice the width. For example, two fields 10 m apart with a width
                // of 6 get their 10 m gap closed, since 12 > 10. What the closing adds beyond the
                // summed field area is reported as road area.
                Geometry GEO_BUFFER = POL_FIELDS[0].Buffer(LARG_CARREADORES);

                for (int I = 1; I < POL_FIELDS.Count; I++)
                    GEO_BUFFER = GEO_BUFFER.Union(POL_FIELDS[I].Buffer(LARG_CARREADORES));

                GEO_BUFFER = GEO_BUFFER.Buffer(-(LARG_CARREADORES));
                CARREADOR = GEO_BUFFER.Area - TOTAL;

                GEO_BUFFER = POL_FIELDS[0];
                for (int I = 1; I < POL_FIELDS.Count; I++)
                    GEO_BUFFER = GEO_BUFFER.Union(POL_FIELDS[I]);

                // Each terrace line is widened on both sides by LARG_TERRACOS, so each strip is
                // twice that wide. Every strip is cut from the union of the fields.
                for (int I = 0; I < LST_TERRACES.Count; I++)
                    GEO_BUFFER = GEO_BUFFER.Difference(LST_TERRACES[I].Buffer(LARG_TERRACOS));
                AGRICOLA = TOTAL - GEO_BUFFER.Area;
            }

            AE_REPORT_LINE(RTB, Color.Black, "Arial Black", 12, FontStyle.Regular, I18n.TXT("@SYNOREL_023"));
            AE_REPORT_LINE(RTB, Color.Blue, "Arial", 10, FontStyle.Regular, I18n.TXT("@SYNOREL_024"));
            AE_REPORT_LINE(RTB, Color.Black, "Courier New", 10, FontStyle.Regular, (TOTAL / 10000).ToString("0.0000") + " ha");
            AE_REPORT_LINE(RTB, Color.Blue, "Arial", 10, FontStyle.Regular, I18n.TXT("@SYNOREL_025"));
            AE_REPORT_LINE(RTB, Color.Black, "Courier New", 10, FontStyle.Regular, (CARREADOR / 10000).ToString("0.0000") + " ha");
            AE_REPORT_LINE(RTB, Color.Blue, "Arial", 10, FontStyle.Regular, I18n.TXT("@SYNOREL_026"));
            AE_REPORT_LINE(RTB, Color.Black, "Courier New", 10, FontStyle.Regular, (AGRICOLA / 10000).ToString("0.0000") + " ha");

            AE_REPORT_LINE(RTB, Color.Black, "Arial Black", 12, FontStyle.Regular, I18n.TXT("@SYNOREL_027"));
            AE_REPORT_LINE(RTB, Color.Blue, "Arial", 10, FontStyle.Regular, I18n.TXT("@SYNOREL_028"));
            // Seed count is spacing × crop-line length / 10000 × (100 / germination) × density.
            // For example, 0.5 × 200000 / 10000 = 10, then × 1.25 at 80 germination = 12.5, then ×
            // 10 density = 125.
            nTEMPO_MANOBRA = G_ESPACAMENTO * LEN_CROPLINES / 10000 * (100 / G_GERMINATIVO) * G_DENSIDADE;
            AE_REPORT_LINE(RTB, Color.Black, "Courier New", 10, FontStyle.Regular, nTEMPO_MANOBRA.ToString("0"));
            AE_REPORT_LINE(RTB, Color.Blue, "Arial", 10, FontStyle.Regular, I18n.TXT("@SYNOREL_029"));
            // This count is divided by 1000 and scaled by G_PESO1000 / 1000, and the result is
            // labelled kg. For example, 125 seeds with G_PESO1000 = 400 give 0.125 × 0.4 = 0.05.
            nTEMPO_LINHAS = nTEMPO_MANOBRA / 1000 * (G_PESO1000 / 1000);
            AE_REPORT_LINE(RTB, Color.Black, "Courier New", 10, FontStyle.Regular, nTEMPO_LINHAS.ToString("0.00") + " kg");
            AE_REPORT_LINE(RTB, Color.Blue, "Arial", 10, FontStyle.Regular, I18n.TXT("@SYNOREL_030"));
            // Truncating and adding one gives at least one refill, even for zero weight. An exact
            // multiple still adds one: 50 kg with a capacity of 25 gives 3.
            AGRICOLA = Math.Truncate(nTEMPO_LINHAS / G_CAPACIDADE) + 1;
            AE_REPORT_LINE(RTB, Color.Black, "Courier New", 10, FontStyle.Regular, AGRICOLA.ToString("0"));
            AE_REPORT_LINE(RTB, Color.Blue, "Arial", 10, FontStyle.Regular, I18n.TXT("@SYNOREL_031"));
            // TOTAL and AGRICOLA are reused here for the refill count and refill seconds. The area
            // lines above must therefore be written before these assignments, or they would print
            // these values instead.
            TOTAL = AGRICOLA * G_TEMPORECARGA * 60;
            nHora = Math.Truncate(TOTAL / 3600);
            // G_TEMPORECARGA is multiplied by 60 to get seconds, then split into whole hours and
            // truncated minutes. For example, 3 refills × 15 = 2700 s, shown as 0 h 45 min.
            nMinuto = Math.Truncate((TOTAL / 3600 - nHora) * 60);
            AE_REPORT_LINE(RTB, Color.Black, "Courier New", 10, FontStyle.Regular, nHora.ToString("0") + " h " + nMinuto.ToString("0") + " min");
        }

        /// <summary>
        /// Appends one piece of text to RTB and records it in LTABELA_STATS.
        /// </summary>
        public static void AE_REPORT_LINE(RichTextBox RTB, Color COLOR, string FONT, int SIZE, FontStyle STYLE, string TEXT)
        {
            // The font and colour are set on the selection first, so the text appended next takes
            // them. LTABELA_STATS must already exist; AE_STATISTICS creates it.
            RTB.SelectionFont = new System.Drawing.Font(FONT, SIZE, STYLE);
            RTB.SelectionColor = COLOR;
            // No line break is added here; any break has to be in TEXT itself.
            RTB.AppendText(TEXT);
            LTABELA_STATS.Add(TEXT);
        }

        /// <summary>
        /// Writes the eleven report settings to the fixed default file and confirms with a message
        /// box.
        /// </summary>
        public static void AE_DEFAULT_STATISTICS(NumericUpDown nrTempoManobra, NumericUpDown nrVelocidadeMedia, NumericUpDown nrConsumoMedio, NumericUpDown nrLarguraTerracos,
                                                 NumericUpDown nrLargMaximaCar, NumericUpDown nrDensidadeDesejada, NumericUpDown nrPoderGerminativo, NumericUpDown nrEntreLinhas,
                                                 NumericUpDown nrCapMaquina, NumericUpDown nrPesoPor1000, NumericUpDown nrTempoRecarga)
        {
            string sLINE = "";

            // The file format is one line of eleven semicolon-separated values, two decimals each,
            // in exactly this order. The loader reads them by position.
            sLINE = sLINE + nrTempoManobra.Value.ToString("0.00", INVARIANT) + ";";
            sLINE = sLINE + nrVelocidadeMedia.Value.ToString("0.00", INVARIANT) + ";";
            sLINE = sLINE + nrConsumoMedio.Value.ToString("0.00", INVARIANT) + ";";
            sLINE = sLINE + nrLarguraTerracos.Value.ToString("0.00", INVARIANT) + ";";
            sLINE = sLINE + nrLargMaximaCar.Value.ToString("0.00", INVARIANT) + ";";
            sLINE = sLINE + nrDensidadeDesejada.Value.ToString("0.00", INVARIANT) + ";";
            sLINE = sLINE + nrPoderGerminativo.Value.ToString("0.00", INVARIANT) + ";";
            sLINE = sLINE + nrEntreLinhas.Value.ToString("0.00", INVARIANT) + ";";
            sLINE = sLINE + nrCapMaquina.Value.ToString("0.00", INVARIANT) + ";";
            sLINE = sLINE + nrPesoPor1000.Value.ToString("0.00", INVARIANT) + ";";
            sLINE = sLINE + nrTempoRecarga.Value.ToString("0.00", INVARIANT);

            // StreamWriter overwrites an existing file. It throws if the folder does not exist,
            // and the message box is then never shown.
            using (StreamWriter SW = new StreamWriter("c:\\teltano\\synorel\\config\\sts\\DEFAULT.STS"))
            {
                SW.WriteLine(sLINE);
                SW.Close();
                MessageBox.Show(I18n.TXT("@SYNOREL_008"));
            }
        }

        /// <summary>
        /// Asks for a file name and writes the same eleven-value line as the default file. Nothing
        /// is written if the dialog is cancelled.
        /// </summary>
        public static void AE_SAVE_STATISTICS(NumericUpDown nrTempoManobra, NumericUpDown nrVelocidadeMedia, NumericUpDown nrConsumoMedio, NumericUpDown nrLarguraTerracos,
                                      NumericUpDown nrLargMaximaCar, NumericUpDown nrDensidadeDesejada, NumericUpDown nrPoderGerminativo, NumericUpDown nrEntreLinhas,
                                      NumericUpDown nrCapMaquina, NumericUpDown nrPesoPor1000, NumericUpDown nrTempoRecarga)
        {
            SaveFileDialog openFileDialog1 = new SaveFileDialog();
            string sLINE = "";

            openFileDialog1.Filter = "STS Files (*.STS)|*.STS";
            openFileDialog1.FilterIndex = 2;
            openFileDialog1.RestoreDirectory = true;
            openFileDialog1.InitialDirectory = "c:\\teltano\\synorel\\config\\STS\\";
            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                sLINE = sLINE + nrTempoManobra.Value.ToString("0.00", INVARIANT) + ";";
                sLINE = sLINE + nrVelocidadeMedia.Value.ToString("0.00", INVARIANT) + ";";
                sLINE = sLINE + nrConsumoMedio.Value.ToString("0.00", INVARIANT) + ";";
                sLINE = sLINE + nrLarguraTerracos.Value.ToString("0.00", INVARIANT) + ";";
                sLINE = sLINE + nrLargMaximaCar.Value.ToString("0.00", INVARIANT) + ";";
                sLINE = sLINE + nrDensidadeDesejada.Value.ToString("0.00", INVARIANT) + ";";
                sLINE = sLINE + nrPoderGerminativo.Value.ToString("0.00", INVARIANT) + ";";
                sLINE = sLINE + nrEntreLinhas.Value.ToString("0.00", INVARIANT) + ";";
                sLINE = sLINE + nrCapMaquina.Value.ToString("0.00", INVARIANT) + ";";
                sLINE = sLINE + nrPesoPor1000.Value.ToString("0.00", INVARIANT) + ";";
                sLINE = sLINE + nrTempoRecarga.Value.ToString("0.00", INVARIANT);
                using (StreamWriter SW = new StreamWriter(openFileDialog1.FileName))
                {
                    SW.WriteLine(sLINE);
                    SW.Close();
                }
            }
        }

        /// <summary>
        /// Fills the eleven controls from a chosen file, in the order the save methods write them.
        /// </summary>
        public static void AE_LOAD_STATISTICS(NumericUpDown nrTempoManobra, NumericUpDown nrVelocidadeMedia, NumericUpDown nrConsumoMedio, NumericUpDown nrLarguraTerracos,
                                     NumericUpDown nrLargMaximaCar, NumericUpDown nrDensidadeDesejada, NumericUpDown nrPoderGerminativo, NumericUpDown nrEntreLinhas,
                                     NumericUpDown nrCapMaquina, NumericUpDown nrPesoPor1000, NumericUpDown nrTempoRecarga)
        {
            using (OpenFileDialog openFileDialog1 = new OpenFileDialog())
            {
                openFileDialog1.InitialDirectory = "c:\\teltano\\synorel\\config\\STS\\";
                openFileDialog1.Filter = "STS Files (*.STS)|*.STS";
                openFileDialog1.FilterIndex = 2;
                openFileDialog1.RestoreDirectory = true;
                if (openFileDialog1.ShowDialog() == DialogResult.OK)
                {
                    string[] sLINE;
                    using (StreamReader SR = new StreamReader(openFileDialog1.FileName))
                    {
                        // Only the first line is read. On an empty file ReadLine returns null and
                        // Split throws. Fewer than eleven fields makes the indexing below throw.
                        sLINE = SR.ReadLine().Split(';');
                        // Fields are parsed with INVARIANT. A NumericUpDown throws if a value lies
                        // outside its Minimum–Maximum range, so controls after a bad field keep
                        // their old values.
                        nrTempoManobra.Value = Convert.ToDecimal(Convert.ToDouble(sLINE[0], INVARIANT));
                        nrVelocidadeMedia.Value = Convert.ToDecimal(Convert.ToDouble(sLINE[1], INVARIANT));
                        nrConsumoMedio.Value = Convert.ToDecimal(Convert.ToDouble(sLINE[2], INVARIANT));
                        nrLarguraTerracos.Value = Convert.ToDecimal(Convert.ToDouble(sLINE[3], INVARIANT));
                        nrLargMaximaCar.Value = Convert.ToDecimal(Convert.ToDouble(sLINE[4], INVARIANT));
                        nrDensidadeDesejada.Value = Convert.ToDecimal(Convert.ToDouble(sLINE[5], INVARIANT));
                        nrPoderGerminativo.Value = Convert.ToDecimal(Convert.ToDouble(sLINE[6], INVARIANT));
                        nrEntreLinhas.Value = Convert.ToDecimal(Convert.ToDouble(sLINE[7], INVARIANT));
                        nrCapMaquina.Value = Convert.ToDecimal(Convert.ToDouble(sLINE[8], INVARIANT));
                        nrPesoPor1000.Value = Convert.ToDecimal(Convert.ToDouble(sLINE[9], INVARIANT));
                        nrTempoRecarga.Value = Convert.ToDecimal(Convert.ToDouble(sLINE[10], INVARIANT));

                        SR.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Writes the five smoothing values and the check box state to the fixed default file, then
        /// shows a message box.
        /// </summary>
        public static void AE_DEFAULT_SMOOTHING(NumericUpDown nrSpcSamples, NumericUpDown nrEspMin, NumericUpDown nrEspMax, NumericUpDown nrAngInc,
                                                NumericUpDown nrRaio, CheckBox chkApagar)
        {
            string sLINE = "";

            sLINE = sLINE + nrSpcSamples.Value.ToString("0.00", INVARIANT) + ";";
            sLINE = sLINE + nrEspMin.Value.ToString("0.00", INVARIANT) + ";";
            sLINE = sLINE + nrEspMax.Value.ToString("0.00", INVARIANT) + ";";
            sLINE = sLINE + nrAngInc.Value.ToString("0.00", INVARIANT) + ";";
            sLINE = sLINE + nrRaio.Value.ToString("0.00", INVARIANT) + ";";
            // The sixth field stores the check box as 1 or 0.
            if (chkApagar.Checked)
                sLINE = sLINE + "1";
            else
                sLINE = sLINE + "0";

            using (StreamWriter SW = new StreamWriter("c:\\teltano\\synorel\\config\\smo\\DEFAULT.SMO"))
            { 
                SW.WriteLine(sLINE);
                SW.Close();
                MessageBox.Show(I18n.TXT("@SYNOREL_008"));
            }
        }

        /// <summary>
        /// Asks for a file name and writes the same six-field line as the default file. Nothing is
        /// written if the dialog is cancelled.
        /// </summary>
        public static void AE_SAVE_SMOOTHING(NumericUpDown nrSpcSamples, NumericUpDown nrEspMin, NumericUpDown nrEspMax, NumericUpDown nrAngInc,
                                                NumericUpDown nrRaio, CheckBox chkApagar)
        {
            SaveFileDialog openFileDialog1 = new SaveFileDialog();
            string sLINE = "";

            openFileDialog1.Filter = "SMO Files (*.SMO)|*.SMO";
            openFileDialog1.FilterIndex = 2;
            openFileDialog1.RestoreDirectory = true;
            openFileDialog1.InitialDirectory = "c:\\teltano\\synorel\\config\\SMO\\";
            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                sLINE = sLINE + nrSpcSamples.Value.ToString("0.00", INVARIANT) + ";";
                sLINE = sLINE + nrEspMin.Value.ToString("0.00", INVARIANT) + ";";
                sLINE = sLINE + nrEspMax.Value.ToString("0.00", INVARIANT) + ";";
                sLINE = sLINE + nrAngInc.Value.ToString("0.00", INVARIANT) + ";";
                sLINE = sLINE + nrRaio.Value.ToString("0.00", INVARIANT) + ";";
                if (chkApagar.Checked)
                    sLINE = sLINE + "1";
                else
                    sLINE = sLINE + "0";
                                
                using (StreamWriter SW = new StreamWriter(openFileDialog1.FileName))
                {
                    SW.WriteLine(sLINE);
                    SW.Close();
                }
            }
        }

        /// <summary>
        /// Fills the smoothing controls from the first line of a chosen file.
        /// </summary>
        public static void AE_LOAD_SMOOTHING(NumericUpDown nrSpcSamples, NumericUpDown nrEspMin, NumericUpDown nrEspMax, NumericUpDown nrAngInc, NumericUpDown nrRaio, CheckBox chkApagar)
        {
            using (OpenFileDialog openFileDialog1 = new OpenFileDialog())
            {
                openFileDialog1.InitialDirectory = "c:\\teltano\\synorel\\config\\SMO\\";
                openFileDialog1.Filter = "SMO Files (*.SMO)|*.SMO";
                openFileDialog1.FilterIndex = 2;
                openFileDialog1.RestoreDirectory = true;
                if (openFileDialog1.ShowDialog() == DialogResult.OK)
                {
                    string[] sLINE;
                    using (StreamReader SR = new StreamReader(openFileDialog1.FileName))
                    {
                        sLINE = SR.ReadLine().Split(';');
                        nrSpcSamples.Value = Convert.ToDecimal(Convert.ToDouble(sLINE[0], INVARIANT));
                        nrEspMin.Value = Convert.ToDecimal(Convert.ToDouble(sLINE[1], INVARIANT));
                        nrEspMax.Value = Convert.ToDecimal(Convert.ToDouble(sLINE[2], INVARIANT));
                        nrAngInc.Value = Convert.ToDecimal(Convert.ToDouble(sLINE[3], INVARIANT));
                        nrRaio.Value = Convert.ToDecimal(Convert.ToDouble(sLINE[4], INVARIANT));
                        // Only a value exactly equal to 1 checks the box; any other number clears
                        // it.
                        if (Convert.ToDouble(sLINE[5], INVARIANT) == 1)
                            chkApagar.Checked = true;
                        else
                            chkApagar.Checked = false;

                        SR.Close();
                    }
                }
            }
        }
    }
}
