/*
 * A modal report form. Static counts, lengths and geometries, filled by other code before the form
 * opens, are passed with ten editable operating parameters to SYNOREL.AE_STATISTICS, which writes
 * the report into the read-only rich text box. The report is built once on load and again on each
 * Calcular press, while the form stays open. Inserir closes with RETURN 1 in
 * SYNOREL._statisticsRet, and Sair or Escape closes with a fresh record.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using AGK_Translation_Loader;
using NetTopologySuite.Geometries;
using Point = System.Drawing.Point;

namespace AGE
{
    /// <summary>
    /// RELATÓRIO DE ESTATÍSTICAS (SYNOREL.AE_STATISTICS) DOS OBJETOS QUE O K60STS CONTOU NOS ESTÁTICOS ABAIXO.
    /// DEVOLVE SYNOREL._statisticsRet: RETURN 1 = INSERIR A TABELA (SYNOREL.LTABELA_STATS), 0 = SAIR.
    /// </summary>
    public class STATISTICS : Form
    {
        /// <summary>
        /// These are static, so the totals persist between openings and are shared with whatever
        /// code fills them; the form only reads them.
        /// </summary>
        public static List<LineString> LST_TERRACES = new List<LineString>();
        public static List<MultiPolygon> POL_FIELDS = new List<MultiPolygon>();
        public static double LEN_POINTROWS, NUM_POINTROWS, LEN_GUIDELINES, NUM_GUIDELINES, LEN_OPTIMIZEDS, NUM_OPTIMIZEDS;
        public static double LEN_CROPLINES, NUM_CROPLINES, LEN_TERRACES, NUM_TERRACES;

        private RichTextBox rtbRelatorio;
        private NumericUpDown nrVelocidadeMedia, nrConsumoMedio, nrLarguraTerracos, nrLargMaximaCar, nrDensidadeDesejada;
        private NumericUpDown nrPoderGerminativo, nrEntreLinhas, nrCapMaquina, nrPesoPor1000, nrTempoRecarga;
        private Button btnCalcular;
        private Button btnInserir;
        private Button btnSair;

        public STATISTICS()
        {
            InitializeComponent();
            Text = I18n.TXT("@STATISTICS_STATISTICS");
            btnCalcular.Text = I18n.TXT("@STATISTICS_btnCalcular");
            btnInserir.Text = I18n.TXT("@STATISTICS_btnInserir");
            btnSair.Text = I18n.TXT("@STATISTICS_btnSair");
        }

        private void STATISTICS_Load(object sender, EventArgs e)
        {
            SYNOREL._statisticsRet = new STATISTICS_RET();
            // Calling the click handler directly fills the report before the form is first shown.
            btnCalcular_Click(sender, e);
        }

        private void btnCalcular_Click(object sender, EventArgs e)
        {
            // Argument order matters: each kind goes as its count and then its length, the reverse
            // of the field declarations. The geometries follow, and then the ten parameters in the
            // order of their rows.
            SYNOREL.AE_STATISTICS(rtbRelatorio, NUM_POINTROWS, LEN_POINTROWS, NUM_GUIDELINES, LEN_GUIDELINES, NUM_CROPLINES, LEN_CROPLINES,
                NUM_OPTIMIZEDS, LEN_OPTIMIZEDS, NUM_TERRACES, LEN_TERRACES, POL_FIELDS, LST_TERRACES,
                Convert.ToDouble(nrVelocidadeMedia.Value), Convert.ToDouble(nrConsumoMedio.Value), Convert.ToDouble(nrLarguraTerracos.Value),
                Convert.ToDouble(nrLargMaximaCar.Value), Convert.ToDouble(nrDensidadeDesejada.Value), Convert.ToDouble(nrPoderGerminativo.Value),
                Convert.ToDouble(nrEntreLinhas.Value), Convert.ToDouble(nrCapMaquina.Value), Convert.ToDouble(nrPesoPor1000.Value),
                Convert.ToDouble(nrTempoRecarga.Value));
        }

        private void btnInserir_Click(object sender, EventArgs e)
        {
            SYNOREL._statisticsRet = new STATISTICS_RET();
            SYNOREL._statisticsRet.RETURN = 1;
            DialogResult = DialogResult.OK; Close();
        }

        private void btnSair_Click(object sender, EventArgs e)
        {
            SYNOREL._statisticsRet = new STATISTICS_RET();
            DialogResult = DialogResult.Cancel; Close();
        }

        /// <summary>
        /// CAMPO NUMÉRICO COM O SEU RÓTULO, NA LINHA I DA COLUNA DE PARÂMETROS
        /// </summary>
        private NumericUpDown Parametro(string NOME, int I, decimal VALOR, int DECIMAIS)
        {
            // Builds the label and field for row I. The label name drops the first two characters
            // of NOME, so "nrVelocidadeMedia" gives "lblVelocidadeMedia" and the translation key
            // "@STATISTICS_lblVelocidadeMedia". For I = 9 the label sits at y 284 and the field at
            // y 282, just above the buttons at y 314.
            Label LBL = new Label();
            LBL.Location = new Point(440, 14 + I * 30);
            LBL.Size = new Size(170, 20);
            LBL.Name = "lbl" + NOME.Substring(2);
            LBL.Text = I18n.TXT("@STATISTICS_" + LBL.Name);
            Controls.Add(LBL);
            NumericUpDown NR = new NumericUpDown();
            NR.Location = new Point(615, 12 + I * 30);
            NR.Size = new Size(100, 22);
            NR.DecimalPlaces = DECIMAIS;
            // The high maximum lets the density default of 300000 fit; the minimum stays at the
            // control's default of 0.
            NR.Maximum = 10000000;
            NR.Value = VALOR;
            NR.Name = NOME;
            Controls.Add(NR);
            return NR;
        }

        private void InitializeComponent()
        {
            rtbRelatorio = new RichTextBox();
            btnCalcular = new Button();
            btnInserir = new Button();
            btnSair = new Button();
            SuspendLayout();

            rtbRelatorio.Location = new Point(12, 12);
            rtbRelatorio.Size = new Size(416, 330);
            rtbRelatorio.ReadOnly = true;
            rtbRelatorio.Name = "rtbRelatorio";

            // VALORES INICIAIS DE config\sts\DEFAULT.STS
            nrVelocidadeMedia = Parametro("nrVelocidadeMedia", 0, 6, 2);
            nrConsumoMedio = Parametro("nrConsumoMedio", 1, 10, 2);
            nrLarguraTerracos = Parametro("nrLarguraTerracos", 2, 6, 2);
            nrLargMaximaCar = Parametro("nrLargMaximaCar", 3, 3, 2);
            nrDensidadeDesejada = Parametro("nrDensidadeDesejada", 4, 300000, 0);
            nrPoderGerminativo = Parametro("nrPoderGerminativo", 5, 90, 2);
            nrEntreLinhas = Parametro("nrEntreLinhas", 6, 0.5m, 2);
            nrCapMaquina = Parametro("nrCapMaquina", 7, 2000, 2);
            nrPesoPor1000 = Parametro("nrPesoPor1000", 8, 150, 2);
            nrTempoRecarga = Parametro("nrTempoRecarga", 9, 600, 2);

            btnCalcular.Location = new Point(440, 314);
            btnCalcular.Size = new Size(90, 28);
            btnCalcular.Name = "btnCalcular";
            btnCalcular.Click += btnCalcular_Click;

            btnInserir.Location = new Point(534, 314);
            btnInserir.Size = new Size(90, 28);
            btnInserir.Name = "btnInserir";
            btnInserir.Click += btnInserir_Click;

            btnSair.Location = new Point(628, 314);
            btnSair.Size = new Size(90, 28);
            btnSair.Name = "btnSair";
            btnSair.Click += btnSair_Click;

            CancelButton = btnSair;
            ClientSize = new Size(730, 354);
            Controls.Add(rtbRelatorio);
            Controls.Add(btnCalcular);
            Controls.Add(btnInserir);
            Controls.Add(btnSair);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "STATISTICS";
            StartPosition = FormStartPosition.CenterScreen;
            Load += STATISTICS_Load;
            ResumeLayout(false);
        }
    }
}
