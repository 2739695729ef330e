/*
 * Reads one attribute column of the loaded feature set (Globais.fs) into shared lists: numeric
 * values in Globais.LD, the text of each value in VDISCRETOS, and the geometry, with the value as
 * Z, in points or VPoligonos. The classifiers filter and sort LD, compute class limits (equal
 * intervals, Jenks, standard deviations or typed limits) and pass them to PreencheClasses;
 * Calcula_faixas_discretas instead makes one class per distinct value. Each classifier resets
 * VALORESFX, CORESFX and the list view and records its method code in Globais.METODO. Colours come
 * from Globais.EstaPaleta, stepped by FATAJU. CarregaValores must run first, since every
 * classifier reads the lists it fills.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.AutoCAD.Geometry;

namespace MELROVAN
{
    public partial class Form1 : System.Windows.Forms.Form
    {
        private const string PASTA_PALETAS = "c:\\teltano\\agrocad\\config\\palettes";

        /// <summary>
        /// Uma paleta por arquivo config\palettes\*.txt (linhas "R,G,B"), pelo nome sem extensão; passo de leitura e
        /// aresta máxima dos valores iniciais dos controles
        /// </summary>
        private void Form1_Load(object sender, EventArgs e)
        {
            // A missing folder leaves the palette list empty; names are added sorted by path.
            if (Directory.Exists(PASTA_PALETAS))
                foreach (string arq in Directory.GetFiles(PASTA_PALETAS, "*.txt").OrderBy(a => a))
                    paletas.Items.Add(Path.GetFileNameWithoutExtension(arq));
            // The globals take the controls' initial values here, and CarregaValores reads
            // PassoLeitura later.
            Globais.PassoLeitura = Convert.ToInt32(passoLei.Value);
            Globais.maxAresta = Convert.ToDouble(txtArestaMax.Value);
        }

        private void btnEscolheArq_Click(object sender, EventArgs e)
        {
            if (openFileDialog1.ShowDialog() == DialogResult.OK)
                nomeArq.Text = openFileDialog1.FileName;
        }

        private void button2_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void lcampos_SelectedIndexChanged(object sender, EventArgs e)
        {
            CarregaValores();
        }

        private void btnFiltraDatas_Click(object sender, EventArgs e)
        {
            // Checking the box makes the reload below apply the date range.
            chkFiltroTemp.Checked = true;
            CarregaValores();
        }

        /// <summary>
        /// Lê o campo escolhido de Globais.fs, a cada PassoLeitura linhas (e só as datas entre dataDE e dataATE
        /// quando chkFiltroTemp está marcado): valores numéricos em LD, o texto de cada valor em VDISCRETOS e a
        /// geometria com o valor em Z (points para pontos, VPoligonos para cada parte de polígono)
        /// </summary>
        private void CarregaValores()
        {
            // Nothing is read until a feature set is loaded and a field is selected.
            if (Globais.fs == null || lcampos.SelectedIndex < 0) return;
            DataTable tab = Globais.fs.DataTable;
            // The field list's index is used as the column index, so lcampos must list the columns
            // in table order.
            DataColumn col = tab.Columns[lcampos.SelectedIndex];
            Globais.TipoDado = col.DataType.ToString();
            Globais.txtNomeMapa = lcampos.Text;
            // Only these six types count as numeric; any other column fills VDISCRETOS but leaves
            // LD empty, and Calcula_faixas_discretas uses an empty LD to mean text values.
            bool numerico = col.DataType == typeof(double) || col.DataType == typeof(float) || col.DataType == typeof(decimal)
                || col.DataType == typeof(short) || col.DataType == typeof(int) || col.DataType == typeof(long);
            // Every shared list is reset, so a new field or filter replaces the earlier data
            // instead of appending to it.
            Globais.LD.Clear();
            Globais.VDISCRETOS.Clear();
            Globais.points = new Point3dCollection();
            Globais.VPoligonos.Clear();
            DESE.Clear();
            bool filtrar = chkFiltroTemp.Checked && campoData.SelectedIndex >= 0;
            // With PassoLeitura 3, rows 0, 3, 6 and so on are read; Math.Max keeps a step of zero
            // or less from stalling the loop.
            for (int i = 0; i < tab.Rows.Count; i += Math.Max(1, Globais.PassoLeitura))
            {
                object v = tab.Rows[i][col];
                // A null cell skips the whole row, geometry included.
                if (v == null || v == DBNull.Value) continue;
                if (filtrar)
                {
                    DateTime dt;
                    // Dates are parsed as pt-BR (day/month/year) and compared by day with both
                    // ends inclusive; while filtering, an unparseable date drops the row.
                    if (!DateTime.TryParse(Convert.ToString(tab.Rows[i][campoData.Text]), new CultureInfo("pt-BR"), DateTimeStyles.None, out dt)
                        || dt.Date < dataDE.Value.Date || dt.Date > dataATE.Value.Date) continue;
                }
                // Text columns get Z = 0.
                double dv = numerico ? Convert.ToDouble(v) : 0;
                // Features are indexed by row number, so feature order must match the table rows.
                DotSpatial.Data.IFeature f = Globais.fs.Features[i];
                // Each part of a multi-part feature adds its own entries, keeping LD, VDISCRETOS
                // and points/VPoligonos index-aligned; a row with three parts adds its value three
                // times.
                for (int k = 0; k < f.NumGeometries; k++)
                {
                    IList<DotSpatial.Topology.Coordinate> cs = f.GetBasicGeometryN(k).Coordinates;
                    // Empty parts are skipped before anything is added, so the alignment holds.
                    if (cs.Count == 0) continue;
                    if (numerico) Globais.LD.Add(dv);
                    Globais.VDISCRETOS.Add(v.ToString());
                    if (Globais.TipoGeom == "Pontos")
                        Globais.points.Add(new Point3d(cs[0].X, cs[0].Y, dv));
                    else
                        Globais.VPoligonos.Add(cs.Select(c => new Point3d(c.X, c.Y, dv)).ToList());
                }
            }
            btnStats.Enabled = true;
            btnStats_Click(sender: null, e: null);
            paletas.Enabled = true;
            btnDis.Enabled = true;
            campoData.Enabled = true;
            chkFiltroTemp.Enabled = true;
            // The direct, connected and interpolated options are enabled only for point data.
            bool pontos = Globais.TipoGeom == "Pontos";
            rbDireto.Enabled = pontos;
            rbConectado.Enabled = pontos;
            rbInterpolado.Enabled = pontos;
        }

        /// <summary>
        /// Mínimo, máximo, média e quantidade dos valores lidos
        /// </summary>
        private void btnStats_Click(object sender, EventArgs e)
        {
            txtQtd.Text = Globais.VDISCRETOS.Count.ToString();
            // For text fields LD is empty, so minimum, maximum and mean keep their earlier text
            // and only the count changes.
            if (Globais.LD.Count > 0)
            {
                txtMin.Text = Globais.LD.Min().ToString();
                txtMax.Text = Globais.LD.Max().ToString();
                txtMed.Text = Globais.LD.Average().ToString("0.####");
            }
        }

        private void btnIC_Click(object sender, EventArgs e)
        {
            AjustaPaleta();
            Calcula_faixas_iguais();
        }

        private void btnQN_Click(object sender, EventArgs e)
        {
            AjustaPaleta();
            Calcula_quebras_naturais();
        }

        /// <summary>
        /// Como em btnDesvio_Click: com chkAjustar as cores são tomadas espaçadas pela paleta
        /// </summary>
        private void AjustaPaleta()
        {
            // With 20 colours and 5 breaks FATAJU is 4, so classes take colours 0, 4, 8, 12, 16.
            // Unchecked, FATAJU keeps its earlier value.
            if (chkAjustar.Checked && Globais.EstaPaleta.Count > 0)
                Globais.FATAJU = Math.Max(1, Globais.EstaPaleta.Count / Math.Max(1, Convert.ToInt32(numQuebras.Value)));
        }

        /// <summary>
        /// Valores de LD, sem os que ficam fora de OUT_MIN/OUT_MAX quando preenchidos
        /// </summary>
        private List<double> ValoresClassificar()
        {
            double omin, omax;
            // An empty or unparseable box means no bound on that side; parsing uses the current
            // culture.
            bool temMin = double.TryParse(OUT_MIN.Text, out omin), temMax = double.TryParse(OUT_MAX.Text, out omax);
            // The classifiers rely on this ascending order: the first item is the minimum and the
            // last the maximum.
            return Globais.LD.Where(v => (!temMin || v >= omin) && (!temMax || v <= omax)).OrderBy(v => v).ToList();
        }

        public void Calcula_faixas_iguais()
        {
            List<double> vals = ValoresClassificar();
            if (vals.Count == 0) return;
            int n = Convert.ToInt32(numQuebras.Value);
            List<double> lim = new List<double>();
            // This gives n+1 evenly spaced limits; values from 0 to 10 with n = 4 give 0, 2.5, 5,
            // 7.5, 10.
            for (int k = 0; k <= n; k++)
                lim.Add(vals[0] + (vals[vals.Count - 1] - vals[0]) * k / n);
            PreencheClasses(lim, 0);
        }

        /// <summary>
        /// Quebras naturais de Jenks: limites que minimizam a variância dentro das classes
        /// </summary>
        public void Calcula_quebras_naturais()
        {
            List<double> v = ValoresClassificar();
            if (v.Count == 0) return;
            // The class count is capped at the number of distinct values. The arrays are 1-based,
            // so row 0 and column 0 go unused.
            int n = v.Count, k = Math.Min(Convert.ToInt32(numQuebras.Value), v.Distinct().Count());
            double[,] vari = new double[n + 1, k + 1];
            int[,] inf = new int[n + 1, k + 1];
            for (int j = 1; j <= k; j++)
            {
                inf[1, j] = 1;
                // MaxValue marks splits not yet computed, so the first real candidate replaces it.
                for (int i = 2; i <= n; i++) vari[i, j] = double.MaxValue;
            }
            // l is the length of the prefix being split, and m is the size of its last class,
            // which starts at 1-based index i3. s1 and s2 are running sums over that class, and vv
            // is its sum of squared deviations.
            for (int l = 2; l <= n; l++)
            {
                double s1 = 0, s2 = 0;
                for (int m = 1; m <= l; m++)
                {
                    int i3 = l - m + 1;
                    s1 += v[i3 - 1];
                    s2 += v[i3 - 1] * v[i3 - 1];
                    double vv = s2 - s1 * s1 / m;
                    if (i3 > 1)
                        for (int j = 2; j <= k; j++)
                            if (vari[l, j] >= vv + vari[i3 - 1, j - 1])
                            {
                                inf[l, j] = i3;
                                vari[l, j] = vv + vari[i3 - 1, j - 1];
                            }
                    // When m reaches l, the whole prefix forms one class.
                    if (m == l) { inf[l, 1] = 1; vari[l, 1] = vv; }
                }
            }
            double[] lim = new double[k + 1];
            lim[0] = v[0];
            lim[k] = v[n - 1];
            // The limits are traced back from the full list. inf[idx, c] is where the last class
            // of the first idx values starts, so the limit below it is the previous value. For v =
            // 1, 2, 10, 11 and k = 2, inf[4,2] = 3, so lim[1] = v[1] = 2, giving 1, 2, 11.
            for (int c = k, idx = n; c >= 2; c--)
            {
                lim[c - 1] = v[inf[idx, c] - 2];
                idx = inf[idx, c] - 1;
            }
            PreencheClasses(lim.ToList(), 1);
        }

        /// <summary>
        /// Classes de um desvio padrão de largura, centradas na média; as das pontas vão até o mínimo e o máximo
        /// </summary>
        public void Calcula_por_desvios()
        {
            List<double> vals = ValoresClassificar();
            if (vals.Count == 0) return;
            int n = Convert.ToInt32(numQuebras.Value);
            // This is the population standard deviation, dividing by the count.
            double med = vals.Average(), dp = Math.Sqrt(vals.Sum(x => (x - med) * (x - med)) / vals.Count);
            List<double> lim = new List<double> { vals[0] };
            for (int k = 1; k < n; k++)
            {
                // With n = 4, mean 50 and dp 10, the breaks are 40, 50 and 60. A break not above
                // the previous limit, or not below the maximum, is dropped, so fewer classes can
                // result.
                double b = med + (k - n / 2.0) * dp;
                if (b > lim[lim.Count - 1] && b < vals[vals.Count - 1]) lim.Add(b);
            }
            lim.Add(vals[vals.Count - 1]);
            PreencheClasses(lim, 3);
        }

        /// <summary>
        /// Limites digitados em txtFaixas ("a;b;c"), entre o mínimo e o máximo
        /// </summary>
        public void Calcula_customizadas()
        {
            List<double> vals = ValoresClassificar();
            if (vals.Count == 0) return;
            List<double> lim = new List<double> { vals[0] };
            // Commas become dots, so "1,5;3" gives 1.5 and 3. Values outside the open range from
            // minimum to maximum are ignored, and duplicates are removed.
            foreach (string s in txtFaixas.Text.Replace(",", ".").Split(';'))
            {
                double b;
                if (double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out b) && b > vals[0] && b < vals[vals.Count - 1]) lim.Add(b);
            }
            lim = lim.Distinct().OrderBy(b => b).ToList();
            lim.Add(vals[vals.Count - 1]);
            PreencheClasses(lim, 4);
        }

        /// <summary>
        /// Uma classe por valor distinto (VVALS); para pontos e para polígonos de texto monta DESE com a classe
        /// de cada ponto ([ponto, próximo ponto, classe]) ou polígono ([vértices, classe])
        /// </summary>
        public void Calcula_faixas_discretas()
        {
            bool numerico = Globais.LD.Count > 0;
            // Numbers are ordered by value and then turned into text; text values use string
            // order.
            VVALS = numerico ? Globais.LD.Distinct().OrderBy(x => x).Select(x => x.ToString()).ToList()
                             : Globais.VDISCRETOS.Distinct().OrderBy(x => x).ToList();
            IniciaClasses();
            for (int i = 0; i < VVALS.Count; i++)
            {
                double x = numerico ? Convert.ToDouble(VVALS[i]) : 0;
                AdicionaClasse(i, VVALS.Count, x, x, Globais.VDISCRETOS.Count(s => s == VVALS[i]), VVALS[i], VVALS[i]);
            }
            DESE.Clear();
            for (int j = 0; j < Globais.VDISCRETOS.Count; j++)
            {
                // The class is found by string match. LD[j] lines up with VDISCRETOS[j] because
                // CarregaValores adds to both for each part of a numeric field.
                int cls = numerico ? VVALS.IndexOf(Globais.LD[j].ToString()) : VVALS.IndexOf(Globais.VDISCRETOS[j]);
                if (Globais.TipoGeom == "Pontos")
                {
                    // Each point is paired with the next one, and the last point is paired with
                    // itself.
                    Point3d p = Globais.points[j], q = Globais.points[Math.Min(j + 1, Globais.points.Count - 1)];
                    DESE.Add(new List<object> { new Point2d(p.X, p.Y), new Point2d(q.X, q.Y), cls });
                }
                else
                    DESE.Add(new List<object> { Globais.VPoligonos[j], cls });
            }
            Globais.METODO = 2;
        }

        /// <summary>
        /// Classes entre limites sucessivos de LIM: VALORESFX [mín, máx], CORESFX [r, g, b] da paleta e uma
        /// linha de lv (mín, máx, quantidade, cor)
        /// </summary>
        private void PreencheClasses(List<double> LIM, int METODO)
        {
            IniciaClasses();
            // n+1 limits give n classes.
            int n = LIM.Count - 1;
            for (int i = 0; i < n; i++)
            {
                double a = LIM[i], b = LIM[i + 1];
                // Each class counts LD values in [a, b), and the last class also includes b. With
                // limits 0, 5, 10, a value of 5 is counted in the second class and 10 in the last.
                AdicionaClasse(i, n, a, b, Globais.LD.Count(x => x >= a && (x < b || (i == n - 1 && x <= b))), a.ToString(), b.ToString());
            }
            Globais.METODO = METODO;
        }

        private void IniciaClasses()
        {
            Globais.VALORESFX = new List<List<double>>();
            Globais.CORESFX = new List<List<int>>();
            lv.Items.Clear();
            // The columns are created on the first call only and reused afterwards.
            if (lv.Columns.Count == 0)
            {
                lv.Columns.Add("", 100);
                lv.Columns.Add("", 100);
                lv.Columns.Add("", 80);
                lv.Columns.Add("", 60);
            }
        }

        private void AdicionaClasse(int i, int n, double MIN, double MAX, int QTD, string TMIN, string TMAX)
        {
            List<List<int>> pal = Globais.EstaPaleta;
            List<int> cor = new List<int> { 0, 0, 0 };
            if (pal.Count > 0)
            {
                // Colour indexes wrap around the palette: with 8 colours and FATAJU 3, class 3
                // gets 9 % 8 = 1, or 8 - 1 - 1 = 6 when inverted.
                int k = (i * Globais.FATAJU) % pal.Count;
                cor = pal[chkInverter.Checked ? pal.Count - 1 - k : k];
            }
            Globais.VALORESFX.Add(new List<double> { MIN, MAX });
            Globais.CORESFX.Add(cor);
            ListViewItem item = new ListViewItem(new string[] { TMIN, TMAX, QTD.ToString(), "" });
            // Without this, the row style would override the colour cell's background.
            item.UseItemStyleForSubItems = false;
            item.SubItems[3].BackColor = System.Drawing.Color.FromArgb(cor[0], cor[1], cor[2]);
            lv.Items.Add(item);
        }
    }
}
