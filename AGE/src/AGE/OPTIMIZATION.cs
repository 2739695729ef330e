/*
 * Opening the dialog computes the layouts at once with the default spacing of 10, and the
 * calculate button recomputes them from the current spacing. GEOMETRIAS and ITEMSEL are static, so
 * they outlive the form, and the caller reads the picked rows from them after OK. ESP and DV go
 * back through SYNOREL._optimizationRet instead. OK does nothing while ITEMSEL is -1.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using AGK_Translation_Loader;
using Coordinate = NetTopologySuite.Geometries.Coordinate;

namespace AGE
{
    /// <summary>
    /// Candidate layouts of straight rows at spacing ESP inside SYNOREL.AGE_OPTIMIZE_LIMITS, one per
    /// direction from 0 to 179 degrees (SYNOREL.AGE_OPTIMIZE_LINES). They are listed with the fewest
    /// rows first, the longer mean row first among equals, and the first is preselected. GEOMETRIAS
    /// holds the rows of every direction and ITEMSEL the one picked. RETURN 1 draws it (GOLIN), 0
    /// (Cancel, Escape or closing) draws nothing.
    /// </summary>
    public class OPTIMIZATION : Form
    {
        /// <summary>
        /// Replaced as a whole by each Calcula call and shared by every instance of the form.
        /// </summary>
        public static List<List<List<Coordinate>>> GEOMETRIAS = new List<List<List<Coordinate>>>();
        /// <summary>
        /// Index into GEOMETRIAS of the picked layout, or -1 when the last calculation listed none.
        /// </summary>
        public static int ITEMSEL;

        private Label lblESP;
        private NumericUpDown nrESP;
        private Label lblDV;
        private NumericUpDown nrDV;
        private Button btnCalcular;
        private ListView lvResultados;
        private ColumnHeader colAngulo;
        private ColumnHeader colComprimento;
        private ColumnHeader colMedia;
        private ColumnHeader colLinhas;
        private Button btnOK;
        private Button btnCancel;

        public OPTIMIZATION()
        {
            InitializeComponent();
            SYNOREL._optimizationRet = new OPTIMIZATION_RET() { RETURN = 0 };
            Text = I18n.TXT("@OPTIMIZATION_OPTIMIZATION");
            lblESP.Text = I18n.TXT("@OPTIMIZATION_lblESP");
            lblDV.Text = I18n.TXT("@OPTIMIZATION_lblDV");
            btnCalcular.Text = I18n.TXT("@OPTIMIZATION_btnCalcular");
            colAngulo.Text = I18n.TXT("@OPTIMIZATION_colAngulo");
            colComprimento.Text = I18n.TXT("@OPTIMIZATION_colComprimento");
            colMedia.Text = I18n.TXT("@OPTIMIZATION_colMedia");
            colLinhas.Text = I18n.TXT("@OPTIMIZATION_colLinhas");
            btnOK.Text = I18n.TXT("@OPTIMIZATION_btnOK");
            btnCancel.Text = I18n.TXT("@OPTIMIZATION_btnCancel");
            Calcula();
        }

        /// <summary>
        /// Each item's text is the direction in degrees and its Tag the index into GEOMETRIAS.
        /// </summary>
        private void Calcula()
        {
            // Passes a new list built from the limits, so adding or removing items in the argument
            // list cannot change AGE_OPTIMIZE_LIMITS itself.
            var (INFOS, LOTLI) = SYNOREL.AGE_OPTIMIZE_LINES(new List<Coordinate>(SYNOREL.AGE_OPTIMIZE_LIMITS), Convert.ToDouble(nrESP.Value));
            GEOMETRIAS = LOTLI;
            lvResultados.Items.Clear();
            // Directions with no rows are dropped. The rest sort by row count ascending, then by
            // column 2 descending. For example, 3 rows at 0°, 4 rows with mean 150 at 30° and 4
            // rows with mean 120 at 90° are listed as 0, 30, 90.
            foreach (int i in Enumerable.Range(0, INFOS.Count).Where(k => INFOS[k][3] > 0).OrderBy(k => INFOS[k][3]).ThenByDescending(k => INFOS[k][2]))
            {
                ListViewItem item = new ListViewItem(INFOS[i][0].ToString(CultureInfo.InvariantCulture));
                // The invariant culture keeps the decimal separator a point whatever the user's
                // locale.
                item.SubItems.Add(INFOS[i][1].ToString("0.00", CultureInfo.InvariantCulture));
                item.SubItems.Add(INFOS[i][2].ToString("0.00", CultureInfo.InvariantCulture));
                item.SubItems.Add(INFOS[i][3].ToString(CultureInfo.InvariantCulture));
                // The Tag keeps the unsorted index, because after sorting a row's position in the
                // list no longer matches its index into INFOS.
                item.Tag = i;
                lvResultados.Items.Add(item);
            }
            // Resetting ITEMSEL first means an empty result leaves OK inert. ITEMSEL is also set
            // directly from the first item, rather than left only to the selection event.
            ITEMSEL = -1;
            if (lvResultados.Items.Count > 0)
            {
                lvResultados.Items[0].Selected = true;
                ITEMSEL = (int)lvResultados.Items[0].Tag;
            }
        }

        // The last item selected is the layout picked.
        private void lvResultados_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            // Deselection events are ignored, so ITEMSEL keeps the last picked item even if the
            // list ends up with nothing selected.
            if (e.IsSelected) ITEMSEL = (int)e.Item.Tag;
        }

        private void btnCalcular_Click(object sender, EventArgs e)
        {
            Calcula();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // With no layout listed, OK leaves the dialog open and the result at RETURN 0.
            if (ITEMSEL < 0) return;
            SYNOREL._optimizationRet = new OPTIMIZATION_RET()
            {
                ESP = Convert.ToDouble(nrESP.Value),
                DV = Convert.ToDouble(nrDV.Value),
                RETURN = 1
            };
            DialogResult = DialogResult.OK;
            Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            SYNOREL._optimizationRet = new OPTIMIZATION_RET() { RETURN = 0 };
            DialogResult = DialogResult.Cancel;
            Close();
        }

        protected override bool ProcessDialogKey(Keys keyData)
        {
            if (Control.ModifierKeys == Keys.None && keyData == Keys.Escape)
            {
                // Escape is handled here and reported as processed, so the base handler never sees
                // it.
                btnCancel_Click(this, EventArgs.Empty);
                return true;
            }
            return base.ProcessDialogKey(keyData);
        }

        private void InitializeComponent()
        {
            this.lblESP = new Label();
            this.nrESP = new NumericUpDown();
            this.lblDV = new Label();
            this.nrDV = new NumericUpDown();
            this.btnCalcular = new Button();
            this.lvResultados = new ListView();
            this.colAngulo = new ColumnHeader();
            this.colComprimento = new ColumnHeader();
            this.colMedia = new ColumnHeader();
            this.colLinhas = new ColumnHeader();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            ((System.ComponentModel.ISupportInitialize)this.nrESP).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this.nrDV).BeginInit();
            this.SuspendLayout();
            // 
            // lblESP / nrESP: row spacing; a spacing of 0 would never leave the field
            // 
            this.lblESP.Location = new Point(10, 12);
            this.lblESP.Name = "lblESP";
            this.lblESP.Size = new Size(150, 20);
            this.nrESP.DecimalPlaces = 2;
            this.nrESP.Minimum = 0.1M;
            this.nrESP.Maximum = 1000M;
            this.nrESP.Value = 10M;
            this.nrESP.Location = new Point(165, 10);
            this.nrESP.Name = "nrESP";
            this.nrESP.Size = new Size(90, 24);
            // 
            // lblDV / nrDV: longest segment of the drawn rows
            // 
            this.lblDV.Location = new Point(10, 42);
            this.lblDV.Name = "lblDV";
            this.lblDV.Size = new Size(150, 20);
            this.nrDV.DecimalPlaces = 2;
            this.nrDV.Minimum = 0.1M;
            this.nrDV.Maximum = 100000M;
            this.nrDV.Value = 50M;
            this.nrDV.Location = new Point(165, 40);
            this.nrDV.Name = "nrDV";
            this.nrDV.Size = new Size(90, 24);
            // 
            // btnCalcular
            // 
            this.btnCalcular.Location = new Point(265, 10);
            this.btnCalcular.Name = "btnCalcular";
            this.btnCalcular.Size = new Size(165, 30);
            this.btnCalcular.Click += new EventHandler(this.btnCalcular_Click);
            // 
            // lvResultados
            // 
            this.lvResultados.Columns.AddRange(new ColumnHeader[] { this.colAngulo, this.colComprimento, this.colMedia, this.colLinhas });
            this.lvResultados.FullRowSelect = true;
            this.lvResultados.HideSelection = false;
            this.lvResultados.MultiSelect = false;
            this.lvResultados.Location = new Point(10, 72);
            this.lvResultados.Name = "lvResultados";
            this.lvResultados.Size = new Size(420, 260);
            this.lvResultados.View = View.Details;
            this.lvResultados.ItemSelectionChanged += new ListViewItemSelectionChangedEventHandler(this.lvResultados_ItemSelectionChanged);
            this.colAngulo.Width = 80;
            this.colComprimento.Width = 120;
            this.colMedia.Width = 120;
            this.colLinhas.Width = 80;
            // 
            // btnOK / btnCancel
            // 
            this.btnOK.Location = new Point(152, 342);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(136, 30);
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            this.btnCancel.Location = new Point(294, 342);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(136, 30);
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            // 
            // OPTIMIZATION
            // 
            this.ClientSize = new Size(440, 382);
            this.ControlBox = false;
            this.Controls.Add(this.lblESP);
            this.Controls.Add(this.nrESP);
            this.Controls.Add(this.lblDV);
            this.Controls.Add(this.nrDV);
            this.Controls.Add(this.btnCalcular);
            this.Controls.Add(this.lvResultados);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.Name = "OPTIMIZATION";
            this.StartPosition = FormStartPosition.CenterScreen;
            ((System.ComponentModel.ISupportInitialize)this.nrESP).EndInit();
            ((System.ComponentModel.ISupportInitialize)this.nrDV).EndInit();
            this.ResumeLayout(false);
        }
    }
}
