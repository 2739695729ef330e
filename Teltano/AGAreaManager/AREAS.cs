using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Windows.Forms;
using AGK_Translation_Loader;
using Newtonsoft.Json;
using Teltano.FieldData;
using Teltano.Licensing;

namespace AGAreaManager
{
    /// <summary>
    /// Áreas registradas do usuário no servidor de áreas. A tela lista as áreas (descrição e área na unidade dada);
    /// Adicionar devolve RETURN 1 em _areaRet, Cancelar/Esc 0. O construtor não acessa a rede: quem chama usa GetAreasFromServer.
    /// </summary>
    public class AREAS : Form
    {
        /// <summary>Servidor de áreas (linhas chave=valor: Host, Port)</summary>
        private const string CONEXAO = @"c:\teltano\agrocad\config\areas_conexao.txt";

        /// <summary>Chave do usuário dada ao último AREAS criado; as áreas no servidor são guardadas por ela</summary>
        private static string _key;
        private string _unit;

        public AREAS_RET _areaRet = new AREAS_RET();

        private ListBox lstAreas;
        private Button btnAdd;
        private Button btnCancel;

        /// <summary>Área registrada como o servidor a guarda</summary>
        internal class AREA
        {
            public string Description;
            public int EPSG;
            public List<List<Point>> Boundaries;
        }

        public AREAS(string key, string unit)
        {
            InitializeComponent();
            _key = key;
            _unit = unit;

            Text = I18n.TXT("@AREAS_AREAS");
            btnAdd.Text = I18n.TXT("@AREAS_btnAdd");
            btnCancel.Text = I18n.TXT("@AREAS_btnCancel");
        }

        /// <summary>
        /// Lê do servidor as áreas do usuário para _areaRet.LBoundaries/LDescriptions
        /// </summary>
        public void GetAreasFromServer()
        {
            List<AREA> areas = Baixa();
            _areaRet.LBoundaries = new List<List<Point>>();
            _areaRet.LDescriptions = new List<string>();
            foreach (AREA area in areas)
                foreach (List<Point> anel in area.Boundaries)
                {
                    _areaRet.LBoundaries.Add(anel);
                    _areaRet.LDescriptions.Add(area.Description);
                }
        }

        /// <summary>
        /// Registra no servidor uma área (um ou mais anéis) com sua descrição e EPSG
        /// </summary>
        public static void AddNewArea(List<List<Point>> boundaries, string description, int EPSG)
        {
            string json = JsonConvert.SerializeObject(new AREA { Description = description, EPSG = EPSG, Boundaries = boundaries });
            using (WebClient wc = Cliente())
            {
                wc.Headers[HttpRequestHeader.ContentType] = "application/json";
                wc.UploadString(Endereco(), "POST", json);
            }
        }

        /// <summary>
        /// Áreas do usuário no servidor (também para AllowOrBlockAreas)
        /// </summary>
        internal static List<AREA> Baixa()
        {
            using (WebClient wc = Cliente())
                return JsonConvert.DeserializeObject<List<AREA>>(wc.DownloadString(Endereco()));
        }

        /// <summary>
        /// O servidor só atende o usuário logado
        /// </summary>
        private static WebClient Cliente()
        {
            if (!Teltano.LicenseSystem.CheckLogin()) throw LicenseProvider.exception;
            return new WebClient { Encoding = Encoding.UTF8 };
        }

        private static string Endereco()
        {
            Dictionary<string, string> cfg = File.ReadAllLines(CONEXAO).Select(l => l.Split(new[] { '=' }, 2)).Where(p => p.Length == 2)
                .ToDictionary(p => p[0].Trim(), p => p[1].Trim(), StringComparer.OrdinalIgnoreCase);
            return "http://" + cfg["Host"] + ":" + cfg["Port"] + "/areas/" + Uri.EscapeDataString(_key);
        }

        /// <summary>
        /// Área dos anéis (fórmula do laço) na unidade da tela: "ha" divide m² por 10000
        /// </summary>
        private double Area(AREA area)
        {
            double soma = 0;
            foreach (List<Point> anel in area.Boundaries)
            {
                double s = 0;
                for (int i = 0; i < anel.Count; i++)
                {
                    Point a = anel[i], b = anel[(i + 1) % anel.Count];
                    s += a.X * b.Y - b.X * a.Y;
                }
                soma += Math.Abs(s) / 2;
            }
            return _unit == "ha" ? soma / 10000 : soma;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            _areaRet.RETURN = 0;
            lstAreas.Items.Clear();
            try
            {
                foreach (AREA area in Baixa())
                    lstAreas.Items.Add(area.Description + "    " + Area(area).ToString("0.00") + " " + _unit);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void Retorna(int ret)
        {
            _areaRet.RETURN = ret;
            DialogResult = ret == 0 ? DialogResult.Cancel : DialogResult.OK;
            Close();
        }

        private void btnAdd_Click(object sender, EventArgs e) { Retorna(1); }

        private void btnCancel_Click(object sender, EventArgs e) { Retorna(0); }

        protected override bool ProcessDialogKey(Keys keyData)
        {
            if (ModifierKeys == Keys.None && keyData == Keys.Escape) Retorna(0);
            return base.ProcessDialogKey(keyData);
        }

        private void InitializeComponent()
        {
            lstAreas = new ListBox();
            btnAdd = new Button();
            btnCancel = new Button();
            SuspendLayout();
            lstAreas.Location = new System.Drawing.Point(12, 12);
            lstAreas.Size = new System.Drawing.Size(338, 160);
            lstAreas.Name = "lstAreas";
            btnAdd.Location = new System.Drawing.Point(126, 180);
            btnAdd.Size = new System.Drawing.Size(110, 30);
            btnAdd.Name = "btnAdd";
            btnAdd.Click += btnAdd_Click;
            btnCancel.Location = new System.Drawing.Point(240, 180);
            btnCancel.Size = new System.Drawing.Size(110, 30);
            btnCancel.Name = "btnCancel";
            btnCancel.Click += btnCancel_Click;
            ClientSize = new System.Drawing.Size(362, 222);
            Controls.AddRange(new Control[] { lstAreas, btnAdd, btnCancel });
            ControlBox = false;
            FormBorderStyle = FormBorderStyle.FixedSingle;
            Name = "AREAS";
            StartPosition = FormStartPosition.CenterScreen;
            ResumeLayout(false);
        }
    }
}
