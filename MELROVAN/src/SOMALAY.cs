/*
 * Lists, per layer, four parallel PARALELISMO lists read by the same index. OK rebuilds the rows
 * from those lists and passes them to TabelaComprimentos. LLAY's count drives both loops, so the
 * other three lists must be at least as long.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace MELROVAN
{
    /// <summary>
    /// Count, total and mean length per layer counted by K5147 (PARALELISMO.LLAY, LQTD, LCMP, LMED);
    /// OK draws them as a table through PARALELISMO.TabelaComprimentos.
    /// </summary>
    public class SOMALAY : Form
    {
        private ListView lv;
        private Button btnOK;
        private Button btnCancelar;

        public SOMALAY()
        {
            InitializeComponent();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            base.DialogResult = DialogResult.OK;
            Hide();
            Close();
            List<List<string>> linhas = new List<List<string>>();
            // Counts are written with no decimals and lengths with two, so a count of 3 and a
            // total of 12.5 become "3" and "12.50".
            for (int i = 0; i < PARALELISMO.LLAY.Count; i++)
                linhas.Add(new List<string> { PARALELISMO.LLAY[i], PARALELISMO.LQTD[i].ToString("0"), PARALELISMO.LCMP[i].ToString("0.00"), PARALELISMO.LMED[i].ToString("0.00") });
            PARALELISMO.TabelaComprimentos(linhas);
        }

        /// <summary>
        /// The list view is filled once at construction, while OK reads the lists again when
        /// clicked.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancelar = new System.Windows.Forms.Button();
            this.lv = new System.Windows.Forms.ListView();
            this.lv.Location = new System.Drawing.Point(12, 12); this.lv.Name = "lv"; this.lv.Size = new System.Drawing.Size(226, 150); this.lv.View = View.Details;
            this.lv.Columns.Add("LLAY", 80); this.lv.Columns.Add("LQTD", 40); this.lv.Columns.Add("LCMP", 50); this.lv.Columns.Add("LMED", 50);
            for (int i = 0; i < PARALELISMO.LLAY.Count; i++)
                this.lv.Items.Add(new ListViewItem(new string[] { PARALELISMO.LLAY[i], PARALELISMO.LQTD[i].ToString("0"), PARALELISMO.LCMP[i].ToString("0.00"), PARALELISMO.LMED[i].ToString("0.00") }));
            this.btnOK.Location = new System.Drawing.Point(12, 172); this.btnOK.Name = "btnOK"; this.btnOK.Text = "OK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            this.btnCancelar.Location = new System.Drawing.Point(130, 172); this.btnCancelar.Name = "btnCancelar"; this.btnCancelar.Text = "Cancel";
            this.btnCancelar.DialogResult = DialogResult.Cancel;
            this.CancelButton = this.btnCancelar;
            this.ClientSize = new System.Drawing.Size(250, 207);
            this.Controls.AddRange(new Control[] { lv, btnOK, btnCancelar });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Name = "SOMALAY";
            this.Text = "SOMALAY";
        }
    }
}
