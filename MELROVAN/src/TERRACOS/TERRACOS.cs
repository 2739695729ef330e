/*
 * Runs a terrace-sizing dialog inside AutoCAD. Three grids supply erosion, land-use and tillage
 * factors, and together with a typed slope they give a vertical and horizontal spacing through
 * Calcula_EV and Calcula_EH. Atualiza_Calculos leaves the chosen factors in INFOTERRA.
 * button1_Click reads them from there and writes them, with the slope measured on the first TIN
 * surface, as an AGKTERRA XData tag on each selected closed polyline. button2_Click then runs
 * corta_extrai_terracos, which only accepts tagged outlines. That method cuts each outline into
 * strips along surface contours spaced by the tagged value and scores each strip. It draws the
 * strips, writes two transfer files and queues two LISP routines, so classifying has to come
 * before drawing.
 */
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.ApplicationServices;
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;
using Autodesk.AutoCAD.Colors;
using System.IO;
using DotSpatial.Data;
using DotSpatial.Topology;
using DotSpatial.Projections;
using NetTopologySuite.IO;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;
using AcadApp = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace TERRACOS
{
    public class TERRACOS : Form
    {
        /// <summary>
        /// Builds a new ResourceManager over the Idioma resources on each call and looks up ID in
        /// the program's current culture.
        /// </summary>
        public static string TXT(string ID)
        {
            return new System.Resources.ResourceManager("MELROVAN.Idioma", typeof(MELROVAN.Idioma).Assembly).GetString(ID, MELROVAN.Program.myCulture);
        }
        /// <summary>
        /// Last vertical and horizontal spacings computed, with their sign kept. Calcula_EV and
        /// Calcula_EH assign these as well as returning them.
        /// </summary>
        public double EV;
        public double EH;
        public double D = 5;
        public ObjectId AGKOID = ObjectId.Null;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TabControl tabs;
        private System.Windows.Forms.TabPage tab2;
        private System.Windows.Forms.TabPage tab3;
        private System.Windows.Forms.TabPage tab1;
        private System.Windows.Forms.DataGridView dgvErosao;
        private System.Windows.Forms.DataGridView dgvUso;
        private System.Windows.Forms.DataGridView dgvPreparo;
        private System.Windows.Forms.Button btnSair;
        private System.Windows.Forms.TextBox txtD;
        private System.Windows.Forms.Label lblD;
        private System.Windows.Forms.Label lblEV;
        private System.Windows.Forms.TextBox txtEV;
        private System.Windows.Forms.Label lblEH;
        private System.Windows.Forms.TextBox txtEH;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.TabPage tab4;
        private System.Windows.Forms.Label lblCobertura;
        private System.Windows.Forms.ComboBox cmbCobertura;
        private System.Windows.Forms.Label lblPrecipitacao;
        private System.Windows.Forms.Label lblTipoSolo;
        private System.Windows.Forms.NumericUpDown nrPrecipitacao;
        private System.Windows.Forms.ComboBox cmbTipoSolo;
        private System.Windows.Forms.Panel panel1;

        /// <summary>
        /// Runs the designer layout first, so every control exists, and then loads the translations
        /// before any TXT lookup. The four tab indices follow the order tab1 to tab4 were added in
        /// InitializeComponent. The translated captions replace the designer's built-in text.
        /// </summary>
        public TERRACOS()
        {
            InitializeComponent();
            AGK_Translation_Loader.I18n.Load();

            this.Text = AGK_Translation_Loader.I18n.TXT("@TERRACOS_TERRACOS");
            tabs.TabPages[0].Text = AGK_Translation_Loader.I18n.TXT("@TERRACOS_tabs0");
            tabs.TabPages[1].Text = AGK_Translation_Loader.I18n.TXT("@TERRACOS_tabs1");
            tabs.TabPages[2].Text = AGK_Translation_Loader.I18n.TXT("@TERRACOS_tabs2");
            tabs.TabPages[3].Text = AGK_Translation_Loader.I18n.TXT("@TERRACOS_tabs3");
            groupBox1.Text = AGK_Translation_Loader.I18n.TXT("@TERRACOS_groupBox1");
            lblD.Text = AGK_Translation_Loader.I18n.TXT("@TERRACOS_lblD");
            lblEV.Text = AGK_Translation_Loader.I18n.TXT("@TERRACOS_lblEV");
            lblEH.Text = AGK_Translation_Loader.I18n.TXT("@TERRACOS_lblEH");
            button1.Text = AGK_Translation_Loader.I18n.TXT("@TERRACOS_button1");
            button2.Text = AGK_Translation_Loader.I18n.TXT("@TERRACOS_button2");
            btnSair.Text = AGK_Translation_Loader.I18n.TXT("@TERRACOS_btnSair");
            lblCobertura.Text = AGK_Translation_Loader.I18n.TXT("@TERRACOS_lblCobertura");
            lblTipoSolo.Text = AGK_Translation_Loader.I18n.TXT("@TERRACOS_lblTipoSolo");
            lblPrecipitacao.Text = AGK_Translation_Loader.I18n.TXT("@TERRACOS_lblPrecipitacao");
	}

		/// <summary>
		/// Holds "Kt;U;M" from the latest Atualiza_Calculos call that got past the slope parse. It
		/// stays empty if no such call has happened yet.
		/// </summary>
		public string INFOTERRA = "";
		/// <summary>
		/// The command opens a fresh instance of the form through AutoCAD's modal dialog call, so
		/// the drawing waits until the dialog closes.
		/// </summary>
		[CommandMethod("k67377")]
		public void dterr()
		{
			Document doc = Application.DocumentManager.MdiActiveDocument;
			Editor ed = doc.Editor;
			Application.ShowModalDialog(new TERRACOS());
		}
		/// <summary>
		/// The form has no control box, so Escape without modifiers is the keyboard way to cancel
		/// it.
		/// </summary>
		protected override bool ProcessDialogKey(Keys keyData)
		{
			if (Control.ModifierKeys == 0 && keyData == Keys.Escape)
			{
				this.DialogResult = DialogResult.Cancel;
				this.Close();
			}
			return base.ProcessDialogKey(keyData);
		}
		/// <summary>
		/// Runs once when the form loads. The grids are filled before rows are selected, and the
		/// combos before their indices are set, because both must exist before the first
		/// calculation shows EV and EH for the default choices.
		/// </summary>
		private void Form1_Load(object sender, EventArgs e)
		{
			Preenche_Tab_Erosao();
			Preenche_Tab_Uso();
			Preenche_Tab_Preparo();
			// Atualiza_Calculos reads SelectedRows[0] from each grid, so a row must already be
			// selected before it runs.
			dgvErosao.Rows[0].Selected = true;
			dgvUso.Rows[0].Selected = true;
			dgvPreparo.Rows[0].Selected = true;

			// Five cover entries and three soil entries. These counts match the five rows in each
			// coefficient table and the three tables used when classifying and drawing, because
			// the combo indices pick from those tables directly.
			cmbCobertura.Items.Add(AGK_Translation_Loader.I18n.TXT("@TERRACOS_string1"));
			cmbCobertura.Items.Add(AGK_Translation_Loader.I18n.TXT("@TERRACOS_string2"));
			cmbCobertura.Items.Add(AGK_Translation_Loader.I18n.TXT("@TERRACOS_string3"));
			cmbCobertura.Items.Add(AGK_Translation_Loader.I18n.TXT("@TERRACOS_string4"));
			cmbCobertura.Items.Add(AGK_Translation_Loader.I18n.TXT("@TERRACOS_string5"));
			cmbTipoSolo.Items.Add(AGK_Translation_Loader.I18n.TXT("@TERRACOS_string6"));
			cmbTipoSolo.Items.Add(AGK_Translation_Loader.I18n.TXT("@TERRACOS_string7"));
			cmbTipoSolo.Items.Add(AGK_Translation_Loader.I18n.TXT("@TERRACOS_string8"));
			// Setting SelectedIndex raises the SelectedIndexChanged handlers wired in
			// InitializeComponent. Both handlers are empty, so nothing is recalculated here.
			cmbTipoSolo.SelectedIndex = 0;
			cmbCobertura.SelectedIndex = 0;
			Atualiza_Calculos();
		}

		private void Atualiza_Calculos()
		{//Calcula energia vertical e energia horizontal de acordo com os parâmetros de simulação.
			// Commas are replaced and InvariantCulture is used, so both "1,25" and "1.25" parse.
			// Cells 7, 2 and 4 are the factor columns of the erosion, land-use and tillage grids.
			// A selected row must exist in each grid. A slope that is empty or not a number leaves
			// the results as they were.
			double Kt = Double.Parse(dgvErosao.Rows[dgvErosao.SelectedRows[0].Index].Cells[7].Value.ToString().Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture);
			// The out variable D is a new local that hides the field D. A bad slope therefore
			// leaves the field at 5 and also leaves INFOTERRA unchanged.
			if (!Double.TryParse(txtD.Text.Replace(',', '.'), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double D)) return;
			double U = Double.Parse(dgvUso.Rows[dgvUso.SelectedRows[0].Index].Cells[2].Value.ToString().Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture);
			double M = Double.Parse(dgvPreparo.Rows[dgvPreparo.SelectedRows[0].Index].Cells[4].Value.ToString().Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture);
			// With the first row of each grid (Kt 1.25, U 0.50, M 0.50) and slope 5: EV = 0.4518 ×
			// 1.25 × 5^0.58 × 0.5 ≈ 0.4518 × 1.25 × 2.543 × 0.5 ≈ 0.72, and EH = 100 × 0.72 / 5 ≈
			// 14.36.
			EV = Calcula_EV(Kt, D, U, M);
			EH = Calcula_EH(EV, D);
			// The sign is dropped only for display. EV and EH themselves keep their sign.
			txtEV.Text = Math.Abs(EV).ToString("0.00");
			txtEH.Text = Math.Abs(EH).ToString("0.00");

			// Kt, U and M are carried in this order as the first three fields of every tag written
			// by button1_Click.
			INFOTERRA = Kt.ToString() + ";" + U.ToString() + ";" + M.ToString();
		}
		/// <summary>
		/// Writes INFO as the AGKTERRA XData of the entity OID. It opens its own transaction, which
		/// nests inside the caller's when one is active. Any exception aborts that transaction
		/// without a message, so the entity keeps its earlier XData and the caller cannot tell.
		/// </summary>
		public static void SetXData(ObjectId OID, string INFO)
		{
			Document doc = AcadApp.DocumentManager.MdiActiveDocument;
			Editor ed = doc.Editor;

			using (var tr = doc.TransactionManager.StartTransaction())
			{
				try
				{
					var obj = tr.GetObject(OID, OpenMode.ForWrite);
					// The application name must be in the RegApp table before XData naming it is
					// assigned. AutoCAD rejects XData under an unregistered name.
					AddRegAppTableRecord("AGKTERRA");
					// The layout is group 1001 for the application name, then a single 1000
					// string. The reader takes element [1] of the buffer as that string.
					using (var rb = new ResultBuffer(new TypedValue(1001, "AGKTERRA"), new TypedValue(1000, INFO)))
						obj.XData = rb;
					tr.Commit();
				}
				catch
				{
					tr.Abort();
				}
			}
		}
		/// <summary>
		/// Adds the name to the RegApp table only when it is absent, so calling this before every
		/// XData write is harmless. The transaction is committed in both cases so the read-only
		/// open is closed cleanly.
		/// </summary>
		private static void AddRegAppTableRecord(string regAppName)
		{
			Document doc = AcadApp.DocumentManager.MdiActiveDocument;
			Editor ed = doc.Editor;
			Database db = doc.Database;
			using (var tr = doc.TransactionManager.StartTransaction())
			{
				// Open the Registered Applications table for read
				var rat = (RegAppTable)tr.GetObject(db.RegAppTableId, OpenMode.ForRead, false);

				if (!rat.Has(regAppName))
				{
					// UpgradeOpen switches the table from read to write only when a record has to
					// be added, so the common case never opens it for write.
					rat.UpgradeOpen();
					// Append a new RegAppTableRecord to the RAT object
					var ratr = new RegAppTableRecord();
					ratr.Name = regAppName;
					rat.Add(ratr);
					tr.AddNewlyCreatedDBObject(ratr, true);
				}
				tr.Commit();
			}
		}
		//Metodo Calcula o EV
		private double Calcula_EV(double Kt, double D, double u, double m)
		{
			//energia vertical = 0.4518 * k * declividade ^ 0.58 * ((C + CP) / 2)
			EV = (0.4518 * Kt * (Math.Pow(D, (0.58)))) * ((u + m) / 2);
			return EV;
		}
		/// <summary>
		/// Dividing by the slope turns the vertical spacing into a horizontal one. For example, EV
		/// 0.72 at slope 5 gives 14.4, and the same EV at slope 10 gives 7.2.
		/// </summary>
		private double Calcula_EH(double EV, double D)
		{
			//Energia Horizontal = 100 * (Energia Vertical / Declividade)
			EH = 100 * (EV / D);
			return EH;
		}
		/// <summary>
		/// Five columns, where column 4 carries the factor that Atualiza_Calculos reads as M. The
		/// factor strings use a dot and are parsed with InvariantCulture, so they do not depend on
		/// the translations that fill the other cells.
		/// </summary>
		private void Preenche_Tab_Preparo()
		{
			dgvPreparo.ColumnCount = 5;
			dgvPreparo.Columns[0].Name = AGK_Translation_Loader.I18n.TXT("@TERRACOS_string9");
			dgvPreparo.Columns[0].Width = 50;
			dgvPreparo.Columns[0].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
			dgvPreparo.Columns[0].DefaultCellStyle.WrapMode = DataGridViewTriState.True;
			dgvPreparo.Columns[1].Name = AGK_Translation_Loader.I18n.TXT("@TERRACOS_string10");
			dgvPreparo.Columns[1].Width = 200;
			dgvPreparo.Columns[1].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
			dgvPreparo.Columns[1].DefaultCellStyle.WrapMode = DataGridViewTriState.True;
			dgvPreparo.Columns[2].Name = AGK_Translation_Loader.I18n.TXT("@TERRACOS_string11");
			dgvPreparo.Columns[2].Width = 150;
			dgvPreparo.Columns[2].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
			dgvPreparo.Columns[2].DefaultCellStyle.WrapMode = DataGridViewTriState.True;
			dgvPreparo.Columns[3].Name = AGK_Translation_Loader.I18n.TXT("@TERRACOS_string12");
			dgvPreparo.Columns[3].Width = 150;
			dgvPreparo.Columns[3].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
			dgvPreparo.Columns[3].DefaultCellStyle.WrapMode = DataGridViewTriState.True;
			dgvPreparo.Columns[4].Name = AGK_Translation_Loader.I18n.TXT("@TERRACOS_string13");
			dgvPreparo.Columns[4].Width = 75;
			dgvPreparo.Columns[4].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
			dgvPreparo.Columns[4].DefaultCellStyle.WrapMode = DataGridViewTriState.True;
			// The row height is set on the template before rows are added, so every added row
			// takes it.
			dgvPreparo.RowTemplate.Height = 65;

			string[] row0 = new string[] { "1", AGK_Translation_Loader.I18n.TXT("@TERRACOS_string14"), AGK_Translation_Loader.I18n.TXT("@TERRACOS_string15"), AGK_Translation_Loader.I18n.TXT("@TERRACOS_string16"), "0.50" };
			dgvPreparo.Rows.Add(row0);

			string[] row1 = new string[] { "2", AGK_Translation_Loader.I18n.TXT("@TERRACOS_string17"), AGK_Translation_Loader.I18n.TXT("@TERRACOS_string18"), AGK_Translation_Loader.I18n.TXT("@TERRACOS_string19"), "0.75" };
			dgvPreparo.Rows.Add(row1);

			string[] row2 = new string[] { "3", AGK_Translation_Loader.I18n.TXT("@TERRACOS_string20"), AGK_Translation_Loader.I18n.TXT("@TERRACOS_string21"), AGK_Translation_Loader.I18n.TXT("@TERRACOS_string22"), "1.00" };
			dgvPreparo.Rows.Add(row2);

			string[] row3 = new string[] { "4", AGK_Translation_Loader.I18n.TXT("@TERRACOS_string23"), AGK_Translation_Loader.I18n.TXT("@TERRACOS_string24"), AGK_Translation_Loader.I18n.TXT("@TERRACOS_string25"), "1.50" };
			dgvPreparo.Rows.Add(row3);

			string[] row4 = new string[] { "5", AGK_Translation_Loader.I18n.TXT("@TERRACOS_string26"), AGK_Translation_Loader.I18n.TXT("@TERRACOS_string27"), AGK_Translation_Loader.I18n.TXT("@TERRACOS_string28"), "2.00" };
			dgvPreparo.Rows.Add(row4);
		}
		/// <summary>
		/// Three columns, where column 2 holds the U factor. The seven rows run from 0.50 to 2.00
		/// in steps of 0.25.
		/// </summary>
		private void Preenche_Tab_Uso()
		{
			//tab2
			//dgvUso
			dgvUso.ColumnCount = 3;
			dgvUso.Columns[0].Name = AGK_Translation_Loader.I18n.TXT("@TERRACOS_string29");
			dgvUso.Columns[0].Width = 50;
			dgvUso.Columns[0].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
			dgvUso.Columns[0].DefaultCellStyle.WrapMode = DataGridViewTriState.True;
			dgvUso.Columns[1].Name = AGK_Translation_Loader.I18n.TXT("@TERRACOS_string30");
			dgvUso.Columns[1].Width = 350;
			dgvUso.Columns[1].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
			dgvUso.Columns[1].DefaultCellStyle.WrapMode = DataGridViewTriState.True;
			dgvUso.Columns[2].Name = AGK_Translation_Loader.I18n.TXT("@TERRACOS_string31");
			dgvUso.Columns[2].Width = 75;
			dgvUso.Columns[2].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
			dgvUso.Columns[2].DefaultCellStyle.WrapMode = DataGridViewTriState.True;
			dgvUso.RowTemplate.Height = 65;

			string[] row0 = new string[] { "1", AGK_Translation_Loader.I18n.TXT("@TERRACOS_string32"), "0.50" };
			dgvUso.Rows.Add(row0);

			string[] row1 = new string[] { "2", AGK_Translation_Loader.I18n.TXT("@TERRACOS_string33"), "0.75" };
			dgvUso.Rows.Add(row1);

			string[] row2 = new string[] { "3", AGK_Translation_Loader.I18n.TXT("@TERRACOS_string34"), "1.00" };
			dgvUso.Rows.Add(row2);

			string[] row3 = new string[] { "4", AGK_Translation_Loader.I18n.TXT("@TERRACOS_string35"), "1.25" };
			dgvUso.Rows.Add(row3);

			string[] row4 = new string[] { "5", AGK_Translation_Loader.I18n.TXT("@TERRACOS_string36"), "1.50" };
			dgvUso.Rows.Add(row4);

			string[] row5 = new string[] { "6", AGK_Translation_Loader.I18n.TXT("@TERRACOS_string37"), "1.75" };
			dgvUso.Rows.Add(row5);

			string[] row6 = new string[] { "7", AGK_Translation_Loader.I18n.TXT("@TERRACOS_string38"), "2.00" };
			dgvUso.Rows.Add(row6);
		}
		/// <summary>
		/// Eight columns, where column 7 holds the Kt factor read by Atualiza_Calculos. There are
		/// four classes, A to D, with factors 1.25, 1.10, 0.90 and 0.75.
		/// </summary>
		private void Preenche_Tab_Erosao()
		{//tab1
		 //dgvErosao
			dgvErosao.Width = 850;
			dgvErosao.ColumnCount = 8;
			dgvErosao.Columns[0].Name = AGK_Translation_Loader.I18n.TXT("@TERRACOS_string39");
			dgvErosao.Columns[0].Width = 50;
			dgvErosao.Columns[0].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
			dgvErosao.Columns[0].DefaultCellStyle.WrapMode = DataGridViewTriState.True;
			dgvErosao.Columns[1].Name = AGK_Translation_Loader.I18n.TXT("@TERRACOS_string40");
			dgvErosao.Columns[1].Width = 100;
			dgvErosao.Columns[1].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
			dgvErosao.Columns[1].DefaultCellStyle.WrapMode = DataGridViewTriState.True;
			dgvErosao.Columns[2].Name = AGK_Translation_Loader.I18n.TXT("@TERRACOS_string41");
			dgvErosao.Columns[2].Width = 150;
			dgvErosao.Columns[2].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
			dgvErosao.Columns[2].DefaultCellStyle.WrapMode = DataGridViewTriState.True;
			dgvErosao.Columns[3].Name = AGK_Translation_Loader.I18n.TXT("@TERRACOS_string42");
			dgvErosao.Columns[3].Width = 150;
			dgvErosao.Columns[3].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
			dgvErosao.Columns[3].DefaultCellStyle.WrapMode = DataGridViewTriState.True;
			dgvErosao.Columns[4].Name = AGK_Translation_Loader.I18n.TXT("@TERRACOS_string43");
			dgvErosao.Columns[4].Width = 150;
			dgvErosao.Columns[4].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
			dgvErosao.Columns[4].DefaultCellStyle.WrapMode = DataGridViewTriState.True;
			dgvErosao.Columns[5].Name = AGK_Translation_Loader.I18n.TXT("@TERRACOS_string44");
			dgvErosao.Columns[5].Width = 100;
			dgvErosao.Columns[5].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
			dgvErosao.Columns[5].DefaultCellStyle.WrapMode = DataGridViewTriState.True;
			dgvErosao.Columns[6].Name = AGK_Translation_Loader.I18n.TXT("@TERRACOS_string45");
			dgvErosao.Columns[6].Width = 60;
			dgvErosao.Columns[6].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
			dgvErosao.Columns[6].DefaultCellStyle.WrapMode = DataGridViewTriState.True;
			dgvErosao.Columns[7].Name = AGK_Translation_Loader.I18n.TXT("@TERRACOS_string46");
			dgvErosao.Columns[7].Width = 75;
			dgvErosao.Columns[7].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
			dgvErosao.Columns[7].DefaultCellStyle.WrapMode = DataGridViewTriState.True;
			dgvErosao.RowTemplate.Height = 95;

			string[] row0 = new string[] { "A", AGK_Translation_Loader.I18n.TXT("@TERRACOS_string47"), AGK_Translation_Loader.I18n.TXT("@TERRACOS_string48"), AGK_Translation_Loader.I18n.TXT("@TERRACOS_string49"), AGK_Translation_Loader.I18n.TXT("@TERRACOS_string50"), AGK_Translation_Loader.I18n.TXT("@TERRACOS_string51"), AGK_Translation_Loader.I18n.TXT("@TERRACOS_string52"), "1.25" };
			dgvErosao.Rows.Add(row0);

			string[] row1 = new string[] { "B", AGK_Translation_Loader.I18n.TXT("@TERRACOS_string53"), AGK_Translation_Loader.I18n.TXT("@TERRACOS_string54"), AGK_Translation_Loader.I18n.TXT("@TERRACOS_string55"), AGK_Translation_Loader.I18n.TXT("@TERRACOS_string56"), AGK_Translation_Loader.I18n.TXT("@TERRACOS_string57"), AGK_Translation_Loader.I18n.TXT("@TERRACOS_string58"), "1.10" };
			dgvErosao.Rows.Add(row1);

			string[] row2 = new string[] { "C", AGK_Translation_Loader.I18n.TXT("@TERRACOS_string59"), AGK_Translation_Loader.I18n.TXT("@TERRACOS_string60"), AGK_Translation_Loader.I18n.TXT("@TERRACOS_string61"), AGK_Translation_Loader.I18n.TXT("@TERRACOS_string62"), AGK_Translation_Loader.I18n.TXT("@TERRACOS_string63"), AGK_Translation_Loader.I18n.TXT("@TERRACOS_string64"), "0.90" };
			dgvErosao.Rows.Add(row2);

			string[] row3 = new string[] { "D", AGK_Translation_Loader.I18n.TXT("@TERRACOS_string65"), AGK_Translation_Loader.I18n.TXT("@TERRACOS_string66"), AGK_Translation_Loader.I18n.TXT("@TERRACOS_string67"), AGK_Translation_Loader.I18n.TXT("@TERRACOS_string68"), AGK_Translation_Loader.I18n.TXT("@TERRACOS_string69"), AGK_Translation_Loader.I18n.TXT("@TERRACOS_string70"), "0.75" };
			dgvErosao.Rows.Add(row3);
		}
		private void dgvUso_CellContentClick(object sender, DataGridViewCellEventArgs e)
		{

		}
		/// <summary>
		/// Setting DialogResult on a modal form closes it with Cancel. Escape does the same through
		/// ProcessDialogKey.
		/// </summary>
		private void btnSair_Click(object sender, EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
		}
		private void textBox1_TextChanged(object sender, EventArgs e)
		{
		}
		private void dgvErosao_SelectionChanged(object sender, EventArgs e)
		{
		}
		/// <summary>
		/// Because the grid uses FullRowSelect with MultiSelect off, exactly one row is selected:
		/// the one clicked. That is the row whose factor Atualiza_Calculos reads. The same holds
		/// for the other two grids.
		/// </summary>
		private void dgvErosao_CellClick(object sender, DataGridViewCellEventArgs e)
		{
			Atualiza_Calculos();
		}
		private void dgvUso_CellClick(object sender, DataGridViewCellEventArgs e)
		{
			Atualiza_Calculos();
		}
		private void dgvPreparo_CellClick(object sender, DataGridViewCellEventArgs e)
		{
			Atualiza_Calculos();
		}
		/// <summary>
		/// The slope is recalculated only when focus leaves the box. The TextChanged handler is
		/// empty, so typing alone does not update EV and EH.
		/// </summary>
		private void txtD_Leave(object sender, EventArgs e)
		{
			Atualiza_Calculos();
		}
		/// <summary>
		/// Selects closed lightweight polylines and tags each one with the current factors, the
		/// slope measured over it, its spacing, the two combo indices and the precipitation. It
		/// then marks each outline yellow with width 1.
		/// </summary>
		private void button1_Click(object sender, EventArgs e)
		{
			List<List<List<double>>> LENXU = new List<List<List<double>>>();
			List<List<double>> Grama = new List<List<double>>();
			// Each table has five rows, one per cover entry, and six columns, one per slope band
			// from 2.5 % to 100 %. The three tables follow the three soil entries.
			Grama.Add(new List<double> { 0.50, 0.60, 0.58, 0.76, 0.85, 0.95 });
			Grama.Add(new List<double> { 0.40, 0.48, 0.54, 0.61, 0.67, 0.75 });
			Grama.Add(new List<double> { 0.31, 0.38, 0.43, 0.48, 0.53, 0.59 });
			Grama.Add(new List<double> { 0.22, 0.26, 0.29, 0.33, 0.37, 0.41 });
			Grama.Add(new List<double> { 0.15, 0.18, 0.20, 0.22, 0.25, 0.28 });

			List<List<double>> Descoberto = new List<List<double>>();
			Descoberto.Add(new List<double> { 0.44, 0.52, 0.59, 0.66, 0.73, 0.81 });
			Descoberto.Add(new List<double> { 0.34, 0.41, 0.46, 0.52, 0.56, 0.64 });
			Descoberto.Add(new List<double> { 0.27, 0.32, 0.37, 0.41, 0.45, 0.50 });
			Descoberto.Add(new List<double> { 0.19, 0.23, 0.25, 0.28, 0.32, 0.35 });
			Descoberto.Add(new List<double> { 0.13, 0.15, 0.18, 0.20, 0.22, 0.24 });

			List<List<double>> Cobertura_Morta = new List<List<double>>();
			Cobertura_Morta.Add(new List<double> { 0.4, 0.48, 0.54, 0.61, 0.67, 0.75 });
			Cobertura_Morta.Add(new List<double> { 0.31, 0.38, 0.43, 0.48, 0.53, 0.59 });
			Cobertura_Morta.Add(new List<double> { 0.25, 0.30, 0.34, 0.38, 0.42, 0.46 });
			Cobertura_Morta.Add(new List<double> { 0.17, 0.21, 0.23, 0.26, 0.29, 0.32 });
			Cobertura_Morta.Add(new List<double> { 0.12, 0.14, 0.16, 0.18, 0.20, 0.22 });

			LENXU.Add(Grama);
			LENXU.Add(Descoberto);
			LENXU.Add(Cobertura_Morta);
			List<double> tt = new List<double>();
			// The soil index picks the table and the cover index picks the row. For example, soil
			// 1 with cover 2 gives the Descoberto row 0.27, 0.32, 0.37, 0.41, 0.45, 0.50.
			tt = LENXU[this.cmbTipoSolo.SelectedIndex][this.cmbCobertura.SelectedIndex];

			Document doc = AcadApp.DocumentManager.MdiActiveDocument;
			Editor ed = doc.Editor;
			Database db = doc.Database;

			// Group 70 is the LWPOLYLINE flag word: 1 is closed, and 129 is closed plus linetype
			// generation (128). Only those two exact values match, so open outlines are not
			// selected.
			TypedValue[] filter = new TypedValue[5]{
                new TypedValue(0, "LWPOLYLINE"),
        new TypedValue(-4, "<OR"),
        new TypedValue(70, 129),
        new TypedValue (70,      1 ),
        new TypedValue(-4, "OR>")
        };
			SelectionFilter sf = new SelectionFilter(filter);
			// The modal dialog steps aside while the outlines are picked.
			PromptSelectionResult selRes;
			using (ed.StartUserInteraction(this))
				selRes = ed.GetSelection(sf);
			// If the selection is cancelled or empty, nothing in the drawing or on the surface is
			// changed.
			if (selRes.Status == PromptStatus.OK)
			{
				SelectionSet sselections = selRes.Value;
				using (
				Transaction tr = db.TransactionManager.StartTransaction())
				{
					try
					{
						var ObjSurf = Autodesk.Civil.ApplicationServices.CivilApplication.ActiveDocument.GetSurfaceIds();
						// The first surface in the drawing is taken and must be a TIN surface. It
						// is opened for write because boundaries are added and removed on it.
						var TS = (Autodesk.Civil.DatabaseServices.TinSurface)tr.GetObject(ObjSurf[0], OpenMode.ForWrite);
						for (int i = 0; i < sselections.Count; i++)
						{
							ObjectId blkId = sselections.GetObjectIds()[i];
							// The selection filter admits only LWPOLYLINE entities, so the cast to
							// Polyline holds. The outline is opened for write because its width
							// and colour are changed below.
							Autodesk.AutoCAD.DatabaseServices.Polyline ac = (Autodesk.AutoCAD.DatabaseServices.Polyline)tr.GetObject(blkId, OpenMode.ForWrite);

							var TABA = new ObjectIdCollection();
							TABA.Add(blkId);

							// The outline is added as a temporary boundary so the mean slope is
							// measured only inside this field. It is then removed by its index and
							// the surface rebuilt, restoring the terrain for the next outline.
							var ti = TS.BoundariesDefinition.Count;
							TS.BoundariesDefinition.AddBoundaries(TABA, 100, Autodesk.Civil.SurfaceBoundaryType.Infinity, true);
							// The slope is scaled by 100 and rounded to two places, away from
							// zero. This puts it in the same percent form as the simulated slope
							// typed in txtD.
							var DD = Math.Round(TS.GetTerrainProperties().MeanGradeOrSlope * 100, 2, MidpointRounding.AwayFromZero);
							TS.BoundariesDefinition.RemoveAt(ti);

							TS.Rebuild();

							//AGK - Options SEDIMENTO
							string[] virg = INFOTERRA.Split(new string[] { ";" }, StringSplitOptions.None);
							// INFOTERRA is read again for every outline, so all outlines in one
							// click share the factors chosen in the grids. Only the measured slope
							// differs between them.
							double K = Convert.ToDouble(virg[0]);
							double U = Convert.ToDouble(virg[1]);
							double M = Convert.ToDouble(virg[2]);

							// This is the same formula as Calcula_EV, but with the slope measured
							// over the field instead of the simulated one. The result is the
							// spacing stored in the tag and later used as the contour step.
							var EVN = Math.Abs((0.4518 * K * (Math.Pow(DD, (0.58)))) * ((U + M) / 2));
							// Field order is fixed because corta_extrai_terracos reads these
							// fields by position: Kt;U;M;slope;EVN;cover index;soil
							// index;precipitation. The numbers are written with the current
							// culture and parsed back the same way, so both steps must run under
							// one culture.
							SetXData(blkId, INFOTERRA + ";" + DD.ToString() + ";" + EVN.ToString() + ";" + this.cmbCobertura.SelectedIndex.ToString()
								 + ";" + this.cmbTipoSolo.SelectedIndex.ToString() + ";" + this.nrPrecipitacao.Value.ToString());

							// The width and yellow colour mark which outlines have been
							// classified.
							ac.ConstantWidth = 1.0;
							ac.Color = Autodesk.AutoCAD.Colors.Color.FromRgb(255, 255, 0);
						}
						// Everything is committed once, after all outlines. An exception on any
						// outline aborts the whole transaction, including the surface changes and
						// the tags written by SetXData inside it, so no outline from that pick
						// stays classified.
						tr.Commit();
						// Redraws so the new width and colour of the classified outlines appear at
						// once while the dialog is still open.
						ed.UpdateScreen();
					}
					catch
					{
						tr.Abort();
					}
				}
			}
		}
		private void button2_Click(object sender, EventArgs e)
		{
			// Setting DialogResult closes the modal form only after this handler returns, so the
			// work below runs first.
			DialogResult = DialogResult.OK;
			// The same three coefficient tables as in button1_Click, indexed first by soil and
			// then by cover. Changing a value in one place without the other makes classifying and
			// drawing disagree.
			List<List<List<double>>> LENXU = new List<List<List<double>>>();
			List<List<double>> Grama = new List<List<double>>();
			Grama.Add(new List<double> { 0.50, 0.60, 0.58, 0.76, 0.85, 0.95 });
			Grama.Add(new List<double> { 0.40, 0.48, 0.54, 0.61, 0.67, 0.75 });
			Grama.Add(new List<double> { 0.31, 0.38, 0.43, 0.48, 0.53, 0.59 });
			Grama.Add(new List<double> { 0.22, 0.26, 0.29, 0.33, 0.37, 0.41 });
			Grama.Add(new List<double> { 0.15, 0.18, 0.20, 0.22, 0.25, 0.28 });

			List<List<double>> Descoberto = new List<List<double>>();
			Descoberto.Add(new List<double> { 0.44, 0.52, 0.59, 0.66, 0.73, 0.81 });
			Descoberto.Add(new List<double> { 0.34, 0.41, 0.46, 0.52, 0.56, 0.64 });
			Descoberto.Add(new List<double> { 0.27, 0.32, 0.37, 0.41, 0.45, 0.50 });
			Descoberto.Add(new List<double> { 0.19, 0.23, 0.25, 0.28, 0.32, 0.35 });
			Descoberto.Add(new List<double> { 0.13, 0.15, 0.18, 0.20, 0.22, 0.24 });

			List<List<double>> Cobertura_Morta = new List<List<double>>();
			Cobertura_Morta.Add(new List<double> { 0.4, 0.48, 0.54, 0.61, 0.67, 0.75 });
			Cobertura_Morta.Add(new List<double> { 0.31, 0.38, 0.43, 0.48, 0.53, 0.59 });
			Cobertura_Morta.Add(new List<double> { 0.25, 0.30, 0.34, 0.38, 0.42, 0.46 });
			Cobertura_Morta.Add(new List<double> { 0.17, 0.21, 0.23, 0.26, 0.29, 0.32 });
			Cobertura_Morta.Add(new List<double> { 0.12, 0.14, 0.16, 0.18, 0.20, 0.22 });

			LENXU.Add(Grama);
			LENXU.Add(Descoberto);
			LENXU.Add(Cobertura_Morta);

			// The dialog is still shown until this handler returns, so it steps aside for the
			// outline selection in corta_extrai_terracos.
			using (AcadApp.DocumentManager.MdiActiveDocument.Editor.StartUserInteraction(this))
				corta_extrai_terracos(LENXU, false);

		}
		/// <summary>
		/// Fewer than two points, or any exception, returns ObjectId.Null instead of throwing. The
		/// layer name must already exist in the drawing.
		/// </summary>
		public static ObjectId CriaPlineLayer(Point2dCollection Lpts, string LAYER, bool fechada)
		{
			Database db = AcadApp.DocumentManager.MdiActiveDocument.Database;
			ObjectId pl = ObjectId.Null;
			try
			{
				if (Lpts.Count > 1)
				{
					using (Transaction trans = db.TransactionManager.StartTransaction())
					{
						BlockTable bt = trans.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
						BlockTableRecord btr = trans.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
						using (Autodesk.AutoCAD.DatabaseServices.Polyline polyline = new Autodesk.AutoCAD.DatabaseServices.Polyline())
						{
							for (int i = 0; i < Lpts.Count; i++)
							{
								// A zero bulge and zero widths give straight segments with no
								// width, one segment between each pair of consecutive points.
								polyline.AddVertexAt(i, Lpts[i], 0.0, 0, 0);
							}

							polyline.Layer = LAYER;
							if (fechada)

							{
								polyline.Closed = true;
							}

							btr.AppendEntity(polyline);
							trans.AddNewlyCreatedDBObject(polyline, true);
							trans.Commit();
							// The id is valid once the entity is appended and committed. Leaving
							// the using block only releases the managed wrapper.
							return polyline.ObjectId;
						}
					}
				}
				else
				{
					return ObjectId.Null;
				}
			}
			catch
			{
				return ObjectId.Null;
			}
		}

		/// <summary>
		/// Processes outlines already tagged AGKTERRA. Each one is cut by contours spaced by its
		/// tagged EVN, and each resulting strip is scored from its area, the precipitation and a
		/// coefficient picked by slope band. Each scored strip is then drawn, and the results are
		/// handed to LISP through two transfer files. LENXU must be indexed [soil][cover][band].
		/// When APAGAR is true the source outlines are erased.
		/// </summary>
		public static void corta_extrai_terracos(List<List<List<double>>> LENXU, bool APAGAR)
		{
			Document doc = AcadApp.DocumentManager.MdiActiveDocument;
			Editor ed = doc.Editor;
			Database db = doc.Database;

			// Group 1001 in a selection filter keeps only polylines carrying XData for AGKTERRA,
			// meaning outlines already classified.
			TypedValue[] filter = new TypedValue[2] {
			new TypedValue(0, "LWPOLYLINE"),
				new TypedValue(1001, "AGKTERRA")
};

			SelectionFilter sf = new SelectionFilter(filter);
			// No user-interaction wrapper is opened here, so a caller running inside a modal
			// dialog has to provide one, as button2_Click does.
			PromptSelectionResult selRes = ed.GetSelection(sf);

			List<String> TIPO_SOLO = new List<string>();
			List<String> COBERTURA_SOLO = new List<string>();

			TIPO_SOLO.Add(AGK_Translation_Loader.I18n.TXT("@TERRACOS_string71"));
			TIPO_SOLO.Add(AGK_Translation_Loader.I18n.TXT("@TERRACOS_string72"));
			TIPO_SOLO.Add(AGK_Translation_Loader.I18n.TXT("@TERRACOS_string73"));
			TIPO_SOLO.Add(AGK_Translation_Loader.I18n.TXT("@TERRACOS_string74"));
			TIPO_SOLO.Add(AGK_Translation_Loader.I18n.TXT("@TERRACOS_string75"));
			COBERTURA_SOLO.Add(AGK_Translation_Loader.I18n.TXT("@TERRACOS_string76"));
			COBERTURA_SOLO.Add(AGK_Translation_Loader.I18n.TXT("@TERRACOS_string77"));
			COBERTURA_SOLO.Add(AGK_Translation_Loader.I18n.TXT("@TERRACOS_string78"));

			// When the selection is cancelled, the transfer files are not touched at all, so they
			// keep whatever an earlier run wrote.
			if (selRes.Status == PromptStatus.OK)
			{
				SelectionSet sselections = selRes.Value;
				using (
				Transaction tr = db.TransactionManager.StartTransaction())
				{
					try
					{
						var ObjSurf = Autodesk.Civil.ApplicationServices.CivilApplication.ActiveDocument.GetSurfaceIds();
						var TS = (Autodesk.Civil.DatabaseServices.TinSurface)tr.GetObject(ObjSurf[0], OpenMode.ForWrite);

						// TERRACOS is not cleared between selected outlines. Each outline is
						// therefore differenced against the contours collected for every outline
						// processed before it as well.
						FeatureSet TERRACOS = new FeatureSet(FeatureType.Line);
						FeatureSet UNIDADES = new FeatureSet(FeatureType.Polygon);

						// enxuradas gets the handle of every tagged outline whose processing
						// begins, and projeto gets one result line per strip scored above zero.
						List<string> enxuradas = new List<string>();
						List<string> projeto = new List<string>();
						// Both transfer files are reset to "0" before processing. If no result or
						// no field is produced, they keep that value instead of stale data from an
						// earlier run.
						using (StreamWriter tw = new StreamWriter("C:\\teltano\\agrocad\\data\\ltransfer.txt"))
						{
							tw.WriteLine("0");
							tw.Close();
						}
						using (StreamWriter tw = new StreamWriter("C:\\teltano\\agrocad\\data\\fields.txt"))
						{
							tw.WriteLine("0");
							tw.Close();
						}

						for (int i = 0; i < sselections.Count; i++)
						{
							ObjectId blkId = sselections.GetObjectIds()[i];
							Autodesk.AutoCAD.DatabaseServices.Polyline plineLerXdados = (Autodesk.AutoCAD.DatabaseServices.Polyline)tr.GetObject(blkId, OpenMode.ForRead);
							//LER XDADOS
							ResultBuffer exer = ((Autodesk.AutoCAD.DatabaseServices.Entity)tr.GetObject(blkId, OpenMode.ForRead)).GetXDataForApplication("AGKTERRA");
							// The filter already asks for AGKTERRA data, so this check only skips
							// an outline that somehow has none.
							if (exer != null)
							{

								// The tag string is the one built when classifying, split on ";":
								// 0 Kt, 1 U, 2 M, 3 measured slope, 4 EVN, 5 cmbCobertura index, 6
								// cmbTipoSolo index, 7 precipitation. Adding or reordering fields
								// there shifts every index read here.
								String[] ARVXDADOS = exer.AsArray()[1].Value.ToString().Split(new string[] { ";" }, StringSplitOptions.None);

								double DD = Convert.ToDouble(ARVXDADOS[4]);//Espaçamento vertical

								// Field 5 holds the cmbCobertura index (0 to 4) and selects from
								// the five-entry TIPO_SOLO list. Field 6 holds the cmbTipoSolo
								// index (0 to 2) and selects from the three-entry COBERTURA_SOLO
								// list. Keep each list the same length as its combo.
								string SOLO = TIPO_SOLO[Convert.ToInt32(ARVXDADOS[5])];
								string COBERT = COBERTURA_SOLO[Convert.ToInt32(ARVXDADOS[6])];
								// PREC and the other numeric fields are parsed with Convert and
								// the current culture. They match only when classification ran
								// under the same culture.
								double PREC = Convert.ToDouble(ARVXDADOS[7]);//Precipitacao
								List<double> BEST = new List<double>();
								// The outer index is the cmbTipoSolo value (0 to 2) and the inner
								// index is the cmbCobertura value (0 to 4). This matches the
								// lookup order in button1_Click and yields a row of six
								// coefficients, one per slope band.
								BEST = LENXU[Convert.ToInt32(ARVXDADOS[6])][Convert.ToInt32(ARVXDADOS[5])];

								Autodesk.AutoCAD.DatabaseServices.Polyline plineOFF;
								try
								{
									if (plineLerXdados != null)
									{
										//AGK - Enxuradas
										enxuradas.Add(plineLerXdados.Handle.ToString());

										var TABA = new ObjectIdCollection();

										TABA.Add(blkId);

										// The count is taken before adding the boundary so that
										// exactly the boundary added here can be removed
										// afterwards. This leaves the surface's own boundaries as
										// they were.
										var ti = TS.BoundariesDefinition.Count;
										TS.BoundariesDefinition.AddBoundaries(TABA, 100, Autodesk.Civil.SurfaceBoundaryType.Infinity, true);
										var Dclmn = Math.Round(TS.GetTerrainProperties().MeanGradeOrSlope * 100, 2, MidpointRounding.AwayFromZero);

										//VERIFICAR INTERSEÇÃO DO POLIGONO COM CN
										double maxH = TS.GetGeneralProperties().MaximumElevation;
										double minH = TS.GetGeneralProperties().MinimumElevation;

										// Only the 2D vertex positions are kept. Elevation and
										// bulges on the outline are ignored when building the
										// polygon.
										Coordinate[] COORD = new Coordinate[plineLerXdados.NumberOfVertices];
										for (int j = 0; j < plineLerXdados.NumberOfVertices; j++)
										{
											COORD[j] = new Coordinate(plineLerXdados.GetPoint2dAt(j).X, plineLerXdados.GetPoint2dAt(j).Y);
										}
										UNIDADES.AddFeature(new DotSpatial.Topology.Polygon(COORD));

										// Contours are cut only when the relief inside the outline
										// exceeds the vertical spacing. Otherwise the outline
										// stays as one strip.
										if (((maxH - minH) > DD))
										{
											// Contours start one spacing below the top and step
											// down while they stay above the lowest point. For
											// example, maxH 100, minH 87 and DD 4 give contours at
											// 96, 92 and 88.
											var dig = (maxH - DD);
											while (dig > minH)
											{
												// Each extracted contour is read only for its vertex
												// positions, which become one line in TERRACOS.
												foreach (ObjectId blok in TS.ExtractContoursAt(dig))
												{
													plineOFF = (Autodesk.AutoCAD.DatabaseServices.Polyline)tr.GetObject(blok, OpenMode.ForRead);
													if (plineOFF != null)
													{
														Coordinate[] COORDOFF = new Coordinate[plineOFF.NumberOfVertices];
														for (int j = 0; j < plineOFF.NumberOfVertices; j++)
														{
															COORDOFF[j] = new Coordinate(plineOFF.GetPoint2dAt(j).X, plineOFF.GetPoint2dAt(j).Y);
														}
														TERRACOS.AddFeature(new DotSpatial.Topology.LineString(COORDOFF));
													}
												}
												// For example, maxH 100 and DD 4 put the next level
												// at 92 after 96. The loop continues until a level
												// reaches minH or falls below it.
												dig = dig - DD;
											}
										}

										// This removes the boundary added above by its index,
										// leaving the surface's own boundaries as they were.
										TS.BoundariesDefinition.RemoveAt(ti);

										//FIM VERIFICAR INTERSEÇÃO DO POLIGONO COM CN

										IFeature terracos;
										// UNIDADES holds one polygon per outline reached, in
										// processing order, so this outline's polygon is the last
										// one added, even after an earlier outline failed.
										terracos = ((IList<IFeature>)UNIDADES.Features)[UNIDADES.Features.Count - 1];
										// Every line in TERRACOS is subtracted, including contours
										// collected from earlier outlines, as the note above
										// TERRACOS explains.
										for (int k = 0; k < TERRACOS.Features.Count; k++)
										{
											// Each contour is buffered to a 0.01-unit strip
											// because subtracting a bare line removes no area and
											// would not split the polygon. The result is pieces
											// separated by thin gaps.
											terracos = terracos.Difference(((IList<IFeature>)TERRACOS.Features)[k].Buffer(0.01));
										}

										FeatureSet unid = new FeatureSet(FeatureType.Polygon);
										List<Point2dCollection> r = new List<Point2dCollection>();
										List<double> a = new List<double>();

										// A cut polygon yields one geometry per piece, and an
										// uncut one yields a single geometry. Each piece becomes
										// one strip, with its coordinates feeding both the surface
										// boundary and the polyline drawn for it.
										for (int f = 0; f < terracos.NumGeometries; f++)
										{
											var frCoordinates = terracos.GetBasicGeometryN(f).Coordinates;
											DotSpatial.Topology.Polygon p = new DotSpatial.Topology.Polygon(frCoordinates);
											Point2dCollection pl = new Point2dCollection();
											for (int x = 0; x < frCoordinates.Count; x++)
											{
												pl.Add(new Point2d(frCoordinates[x].X, frCoordinates[x].Y));
											}
											r.Add(pl);
											a.Add(p.Area);

											unid.AddFeature(p);

											// The strip itself becomes a temporary boundary so
											// that the slope used for its coefficient is measured
											// over the strip alone.
											TS.BoundariesDefinition.AddBoundaries(pl, 100, Autodesk.Civil.SurfaceBoundaryType.Infinity, true);
											var Dclmn2 = Math.Round(TS.GetTerrainProperties().MeanGradeOrSlope * 100, 2, MidpointRounding.AwayFromZero);

											//AGK - Options SEDIMENTO
											double KUAP = 0;
											// The slope bands are ≤2.5, ≤5, ≤10, ≤20, ≤40 and ≤100
											// percent, mapped to BEST[0..5]. Above 100 no band
											// matches, so KUAP stays 0 and the strip gives EVX 0.
											if (Dclmn2 <= 2.5)
											{
												KUAP = BEST[0];
											}
											else
											{
												if (Dclmn2 <= 5)
												{
													KUAP = BEST[1];
												}
												else
												{
													// For example, a strip slope of 7.3 passes the 2.5
													// and 5 tests and stops here. With soil 0 and cover
													// 1 that gives KUAP 0.54.
													if (Dclmn2 <= 10)
													{
														KUAP = BEST[2];
													}
													else
													{
														if (Dclmn2 <= 20)
														{
															KUAP = BEST[3];
														}
														else
														{
															if (Dclmn2 <= 40)
															{
																KUAP = BEST[4];
															}
															else
															{
																if (Dclmn2 <= 100)
																{
																	KUAP = BEST[5];
																}
															}
														}
													}
												}
											}

											// Area is divided by 10000, which gives hectares when
											// drawing units are metres. For example, 25000 m²
											// gives 2.5 ha, and with precipitation 154 and KUAP
											// 0.43 the result is 2.5 × 154 × 0.43 = 165.55.
											var EVX = ((p.Area / 10000) * PREC) * KUAP;

											// The strip's boundary, the last one added, is removed.
											TS.BoundariesDefinition.RemoveAt(TS.BoundariesDefinition.Count - 1);
											// Only strips with a positive result become polylines
											// and result lines. A zero-area piece or a slope above
											// 100 % is skipped.
											if (EVX > 0)
											{
												// Layer "0" exists in every AutoCAD drawing, which
												// meets CriaPlineLayer's requirement that the layer
												// already exist. The polyline is created in its own
												// transaction nested inside this one.
												ObjectId AGKOID = CriaPlineLayer(pl, "0", true);
												// Each result line is
												// EVX;hectares;precipitation;slope;KUAP;cover
												// text;soil text;handle of the new strip polyline.
												// This is the order written to ltransfer.txt.
												projeto.Add(EVX.ToString()+";"+((p.Area / 10000)).ToString()+";"+
												PREC.ToString()+";"+ Dclmn2.ToString()+";"+ KUAP.ToString()+";"+
												COBERT +";"+ SOLO + ";" + AGKOID.Handle.ToString());
											}
										}

										// button2_Click passes false, so outlines are kept after
										// cutting.
										if (APAGAR)
										{
											plineLerXdados.Erase();
										}
									}
								}
								catch (System.Exception ex)
								{
									ed.WriteMessage("\n" + ex.Message);
								}
							}

						}

						// The results file is rewritten only when at least one strip scored above
						// zero. Otherwise the "0" written at the start stays.
						if (projeto.Count > 0)
						{
							using (StreamWriter tw = new StreamWriter("C:\\teltano\\agrocad\\data\\ltransfer.txt"))
							{
								foreach (String linha in projeto)
								{
									tw.WriteLine(linha);
								}
								tw.Close();
							}
							// SendStringToExecute queues the LISP call to run after this command
							// ends. By then the transfer file just written is complete.
							Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.SendStringToExecute("(LEGENDA_DIMENSIONAMENTO) ", false, true, false);
						}
						// The fields file lists one outline handle per line. Its LISP routine is
						// queued after the results routine, so the two run in that order once the
						// command ends.
						if (enxuradas.Count > 0)
						{
							using (StreamWriter tw = new StreamWriter("C:\\teltano\\agrocad\\data\\fields.txt"))
							{
								foreach (String linha in enxuradas)
								{
									tw.WriteLine(linha);
								}
								tw.Close();
							}
							Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.SendStringToExecute("(LEGENDA_TERRACOS) ", false, true, false);
						}

						// The surface is rebuilt after the temporary boundaries have been removed,
						// so its definition reflects the restored state.
						TS.Rebuild();
						tr.Commit();
					}
					catch (Autodesk.AutoCAD.Runtime.Exception ex)
					{
						MessageBox.Show(ex.Message.ToString());
						tr.Abort();
					}
				}
			}
			// Resets the mouse cursor to the default, whether or not a selection was made.
			Cursor.Current = Cursors.Default;
		}

		/// <summary>
		/// The combo, label and precipitation handlers are wired in InitializeComponent but have
		/// empty bodies. Their values are read only when a button is clicked.
		/// </summary>
		private void cmbCobertura_SelectedIndexChanged(object sender, EventArgs e)
		{

		}

		private void lblCobertura_Click(object sender, EventArgs e)
		{

		}

		private void lblPrecipitacao_Click(object sender, EventArgs e)
		{

		}

		private void lblTipoSolo_Click(object sender, EventArgs e)
		{

		}

		private void nrPrecipitacao_ValueChanged(object sender, EventArgs e)
		{

		}

		private void cmbTipoSolo_SelectedIndexChanged(object sender, EventArgs e)
		{

		}

		private void dgvErosao_CellContentClick(object sender, DataGridViewCellEventArgs e)
		{

		}

		/// <summary>
		/// Releases the designer's component container when it exists, then lets the form release
		/// its controls.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Designer layout. The grids are read-only to the user, with full-row single selection.
		/// The precipitation box accepts 10 to 1000 and starts at 154, and the slope box starts at
		/// "5". The form has no control box and opens centred. The grid clicks, the slope box
		/// losing focus and the three buttons are wired here to the handlers above.
		/// </summary>
		private void InitializeComponent()
		{
			this.tabs = new System.Windows.Forms.TabControl();
			this.tab1 = new System.Windows.Forms.TabPage();
			this.dgvErosao = new System.Windows.Forms.DataGridView();
			this.tab2 = new System.Windows.Forms.TabPage();
			this.dgvUso = new System.Windows.Forms.DataGridView();
			this.tab3 = new System.Windows.Forms.TabPage();
			this.dgvPreparo = new System.Windows.Forms.DataGridView();
			this.tab4 = new System.Windows.Forms.TabPage();
			this.lblCobertura = new System.Windows.Forms.Label();
			this.cmbCobertura = new System.Windows.Forms.ComboBox();
			this.lblPrecipitacao = new System.Windows.Forms.Label();
			this.lblTipoSolo = new System.Windows.Forms.Label();
			this.nrPrecipitacao = new System.Windows.Forms.NumericUpDown();
			this.cmbTipoSolo = new System.Windows.Forms.ComboBox();
			this.btnSair = new System.Windows.Forms.Button();
			this.txtD = new System.Windows.Forms.TextBox();
			this.lblD = new System.Windows.Forms.Label();
			this.lblEV = new System.Windows.Forms.Label();
			this.txtEV = new System.Windows.Forms.TextBox();
			this.lblEH = new System.Windows.Forms.Label();
			this.txtEH = new System.Windows.Forms.TextBox();
			this.button1 = new System.Windows.Forms.Button();
			this.button2 = new System.Windows.Forms.Button();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.panel1 = new System.Windows.Forms.Panel();
			this.tabs.SuspendLayout();
			this.tab1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dgvErosao)).BeginInit();
			this.tab2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dgvUso)).BeginInit();
			this.tab3.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dgvPreparo)).BeginInit();
			this.tab4.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.nrPrecipitacao)).BeginInit();
			this.groupBox1.SuspendLayout();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// tabs
			// 
			this.tabs.Controls.Add(this.tab1);
			this.tabs.Controls.Add(this.tab2);
			this.tabs.Controls.Add(this.tab3);
			this.tabs.Controls.Add(this.tab4);
			this.tabs.Location = new System.Drawing.Point(11, 11);
			this.tabs.Name = "tabs";
			this.tabs.SelectedIndex = 0;
			this.tabs.Size = new System.Drawing.Size(1014, 532);
			this.tabs.TabIndex = 0;
			// 
			// tab1
			// 
			this.tab1.Controls.Add(this.dgvErosao);
			this.tab1.Location = new System.Drawing.Point(4, 25);
			this.tab1.Name = "tab1";
			this.tab1.Padding = new System.Windows.Forms.Padding(3);
			this.tab1.Size = new System.Drawing.Size(1006, 503);
			this.tab1.TabIndex = 0;
			this.tab1.Text = "Erosão";
			this.tab1.UseVisualStyleBackColor = true;
			// 
			// dgvErosao
			// 
			this.dgvErosao.AllowUserToAddRows = false;
			this.dgvErosao.AllowUserToDeleteRows = false;
			this.dgvErosao.AllowUserToResizeColumns = false;
			this.dgvErosao.AllowUserToResizeRows = false;
			this.dgvErosao.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
			| System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.dgvErosao.BackgroundColor = System.Drawing.Color.White;
			this.dgvErosao.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.dgvErosao.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.SingleHorizontal;
			this.dgvErosao.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
			this.dgvErosao.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dgvErosao.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
			this.dgvErosao.GridColor = System.Drawing.Color.Black;
			this.dgvErosao.Location = new System.Drawing.Point(6, 6);
			this.dgvErosao.MultiSelect = false;
			this.dgvErosao.Name = "dgvErosao";
			this.dgvErosao.RowHeadersVisible = false;
			this.dgvErosao.RowHeadersWidth = 51;
			this.dgvErosao.RowTemplate.Height = 24;
			this.dgvErosao.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.dgvErosao.Size = new System.Drawing.Size(994, 490);
			this.dgvErosao.TabIndex = 0;
			this.dgvErosao.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvErosao_CellClick);
			this.dgvErosao.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvErosao_CellContentClick);
			this.dgvErosao.SelectionChanged += new System.EventHandler(this.dgvErosao_SelectionChanged);
			// 
			// tab2
			// 
			this.tab2.Controls.Add(this.dgvUso);
			this.tab2.Location = new System.Drawing.Point(4, 25);
			this.tab2.Name = "tab2";
			this.tab2.Padding = new System.Windows.Forms.Padding(3);
			this.tab2.Size = new System.Drawing.Size(1006, 503);
			this.tab2.TabIndex = 1;
			this.tab2.Text = "Uso do Solo";
			this.tab2.UseVisualStyleBackColor = true;
			// 
			// dgvUso
			// 
			this.dgvUso.AllowUserToAddRows = false;
			this.dgvUso.AllowUserToDeleteRows = false;
			this.dgvUso.AllowUserToResizeColumns = false;
			this.dgvUso.AllowUserToResizeRows = false;
			this.dgvUso.BackgroundColor = System.Drawing.Color.White;
			this.dgvUso.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.dgvUso.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.SingleHorizontal;
			this.dgvUso.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dgvUso.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
			this.dgvUso.GridColor = System.Drawing.Color.Black;
			this.dgvUso.Location = new System.Drawing.Point(6, 6);
			this.dgvUso.MultiSelect = false;
			this.dgvUso.Name = "dgvUso";
			this.dgvUso.RowHeadersVisible = false;
			this.dgvUso.RowHeadersWidth = 51;
			this.dgvUso.RowTemplate.Height = 24;
			this.dgvUso.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.dgvUso.Size = new System.Drawing.Size(994, 490);
			this.dgvUso.TabIndex = 1;
			this.dgvUso.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvUso_CellClick);
			this.dgvUso.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvUso_CellContentClick);
			// 
			// tab3
			// 
			this.tab3.BackColor = System.Drawing.Color.White;
			this.tab3.Controls.Add(this.dgvPreparo);
			this.tab3.Location = new System.Drawing.Point(4, 25);
			this.tab3.Name = "tab3";
			this.tab3.Padding = new System.Windows.Forms.Padding(3);
			this.tab3.Size = new System.Drawing.Size(1006, 503);
			this.tab3.TabIndex = 2;
			this.tab3.Text = "Preparo e Manejo";
			// 
			// dgvPreparo
			// 
			this.dgvPreparo.AllowUserToAddRows = false;
			this.dgvPreparo.AllowUserToDeleteRows = false;
			this.dgvPreparo.AllowUserToResizeColumns = false;
			this.dgvPreparo.AllowUserToResizeRows = false;
			this.dgvPreparo.BackgroundColor = System.Drawing.Color.White;
			this.dgvPreparo.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.dgvPreparo.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.SingleHorizontal;
			this.dgvPreparo.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dgvPreparo.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
			this.dgvPreparo.GridColor = System.Drawing.Color.Black;
			this.dgvPreparo.Location = new System.Drawing.Point(3, 6);
			this.dgvPreparo.MultiSelect = false;
			this.dgvPreparo.Name = "dgvPreparo";
			this.dgvPreparo.RowHeadersVisible = false;
			this.dgvPreparo.RowHeadersWidth = 51;
			this.dgvPreparo.RowTemplate.Height = 24;
			this.dgvPreparo.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.dgvPreparo.Size = new System.Drawing.Size(856, 490);
			this.dgvPreparo.TabIndex = 1;
			this.dgvPreparo.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvPreparo_CellClick);
			// 
			// tab4
			// 
			this.tab4.Controls.Add(this.lblCobertura);
			this.tab4.Controls.Add(this.cmbCobertura);
			this.tab4.Controls.Add(this.lblPrecipitacao);
			this.tab4.Controls.Add(this.lblTipoSolo);
			this.tab4.Controls.Add(this.nrPrecipitacao);
			this.tab4.Controls.Add(this.cmbTipoSolo);
			this.tab4.Location = new System.Drawing.Point(4, 25);
			this.tab4.Name = "tab4";
			this.tab4.Size = new System.Drawing.Size(1006, 503);
			this.tab4.TabIndex = 3;
			this.tab4.Text = "Cálculo de Vazão";
			this.tab4.UseVisualStyleBackColor = true;
			// 
			// lblCobertura
			// 
			this.lblCobertura.AutoSize = true;
			this.lblCobertura.Location = new System.Drawing.Point(35, 41);
			this.lblCobertura.Name = "lblCobertura";
			this.lblCobertura.Size = new System.Drawing.Size(66, 32);
			this.lblCobertura.TabIndex = 15;
			this.lblCobertura.Text = "Cobertura\r\ndo Solo";
			this.lblCobertura.Click += new System.EventHandler(this.lblCobertura_Click);
			// 
			// cmbCobertura
			// 
			this.cmbCobertura.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbCobertura.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.cmbCobertura.FormattingEnabled = true;
			this.cmbCobertura.Location = new System.Drawing.Point(148, 41);
			this.cmbCobertura.Name = "cmbCobertura";
			this.cmbCobertura.Size = new System.Drawing.Size(235, 30);
			this.cmbCobertura.TabIndex = 14;
			this.cmbCobertura.SelectedIndexChanged += new System.EventHandler(this.cmbCobertura_SelectedIndexChanged);
			// 
			// lblPrecipitacao
			// 
			this.lblPrecipitacao.AutoSize = true;
			this.lblPrecipitacao.Location = new System.Drawing.Point(35, 150);
			this.lblPrecipitacao.Name = "lblPrecipitacao";
			this.lblPrecipitacao.Size = new System.Drawing.Size(172, 48);
			this.lblPrecipitacao.TabIndex = 13;
			this.lblPrecipitacao.Text = "Precipitação Diária Mãxima\r\ncom Tempo de Retorno de\r\n10 anos (mm)";
			this.lblPrecipitacao.Click += new System.EventHandler(this.lblPrecipitacao_Click);
			// 
			// lblTipoSolo
			// 
			this.lblTipoSolo.AutoSize = true;
			this.lblTipoSolo.Location = new System.Drawing.Point(35, 95);
			this.lblTipoSolo.Name = "lblTipoSolo";
			this.lblTipoSolo.Size = new System.Drawing.Size(91, 32);
			this.lblTipoSolo.TabIndex = 12;
			this.lblTipoSolo.Text = "Tipo de Solo\r\nPredominante";
			this.lblTipoSolo.Click += new System.EventHandler(this.lblTipoSolo_Click);
			// 
			// nrPrecipitacao
			// 
			this.nrPrecipitacao.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.nrPrecipitacao.Location = new System.Drawing.Point(239, 150);
			this.nrPrecipitacao.Maximum = new decimal(new int[] { 1000, 0, 0, 0 });
			this.nrPrecipitacao.Minimum = new decimal(new int[] { 10, 0, 0, 0 });
			this.nrPrecipitacao.Name = "nrPrecipitacao";
			this.nrPrecipitacao.Size = new System.Drawing.Size(144, 30);
			this.nrPrecipitacao.TabIndex = 11;
			this.nrPrecipitacao.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.nrPrecipitacao.Value = new decimal(new int[] { 154, 0, 0, 0 });
			this.nrPrecipitacao.ValueChanged += new System.EventHandler(this.nrPrecipitacao_ValueChanged);
			// 
			// cmbTipoSolo
			// 
			this.cmbTipoSolo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbTipoSolo.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.cmbTipoSolo.FormattingEnabled = true;
			this.cmbTipoSolo.Location = new System.Drawing.Point(148, 95);
			this.cmbTipoSolo.Name = "cmbTipoSolo";
			this.cmbTipoSolo.Size = new System.Drawing.Size(235, 30);
			this.cmbTipoSolo.TabIndex = 10;
			this.cmbTipoSolo.SelectedIndexChanged += new System.EventHandler(this.cmbTipoSolo_SelectedIndexChanged);
			// 
			// btnSair
			// 
			this.btnSair.Location = new System.Drawing.Point(876, 662);
			this.btnSair.Name = "btnSair";
			this.btnSair.Size = new System.Drawing.Size(145, 39);
			this.btnSair.TabIndex = 1;
			this.btnSair.Text = "Sair";
			this.btnSair.UseVisualStyleBackColor = true;
			this.btnSair.Click += new System.EventHandler(this.btnSair_Click);
			// 
			// txtD
			// 
			this.txtD.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.2F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.txtD.Location = new System.Drawing.Point(278, 33);
			this.txtD.Name = "txtD";
			this.txtD.Size = new System.Drawing.Size(67, 27);
			this.txtD.TabIndex = 2;
			this.txtD.Text = "5";
			this.txtD.TextChanged += new System.EventHandler(this.textBox1_TextChanged);
			this.txtD.Leave += new System.EventHandler(this.txtD_Leave);
			// 
			// lblD
			// 
			this.lblD.AutoSize = true;
			this.lblD.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.2F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblD.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.lblD.Location = new System.Drawing.Point(18, 36);
			this.lblD.Name = "lblD";
			this.lblD.Size = new System.Drawing.Size(249, 20);
			this.lblD.TabIndex = 3;
			this.lblD.Text = "Declividade para Simulação (%)";
			// 
			// lblEV
			// 
			this.lblEV.AutoSize = true;
			this.lblEV.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.2F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblEV.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.lblEV.Location = new System.Drawing.Point(383, 36);
			this.lblEV.Name = "lblEV";
			this.lblEV.Size = new System.Drawing.Size(117, 20);
			this.lblEV.TabIndex = 5;
			this.lblEV.Text = "E. Vertical (m)";
			// 
			// txtEV
			// 
			this.txtEV.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.2F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.txtEV.Location = new System.Drawing.Point(513, 33);
			this.txtEV.Name = "txtEV";
			this.txtEV.Size = new System.Drawing.Size(67, 27);
			this.txtEV.TabIndex = 4;
			// 
			// lblEH
			// 
			this.lblEH.AutoSize = true;
			this.lblEH.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.2F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblEH.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.lblEH.Location = new System.Drawing.Point(620, 36);
			this.lblEH.Name = "lblEH";
			this.lblEH.Size = new System.Drawing.Size(137, 20);
			this.lblEH.TabIndex = 7;
			this.lblEH.Text = "E. Horizontal (m)";
			// 
			// txtEH
			// 
			this.txtEH.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.2F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.txtEH.Location = new System.Drawing.Point(768, 33);
			this.txtEH.Name = "txtEH";
			this.txtEH.Size = new System.Drawing.Size(67, 27);
			this.txtEH.TabIndex = 6;
			// 
			// button1
			// 
			this.button1.Location = new System.Drawing.Point(574, 662);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(145, 39);
			this.button1.TabIndex = 8;
			this.button1.Text = "Classificar";
			this.button1.UseVisualStyleBackColor = true;
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// button2
			// 
			this.button2.Location = new System.Drawing.Point(725, 662);
			this.button2.Name = "button2";
			this.button2.Size = new System.Drawing.Size(145, 39);
			this.button2.TabIndex = 9;
			this.button2.Text = "Desenhar";
			this.button2.UseVisualStyleBackColor = true;
			this.button2.Click += new System.EventHandler(this.button2_Click);
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.txtEV);
			this.groupBox1.Controls.Add(this.txtD);
			this.groupBox1.Controls.Add(this.lblD);
			this.groupBox1.Controls.Add(this.lblEH);
			this.groupBox1.Controls.Add(this.lblEV);
			this.groupBox1.Controls.Add(this.txtEH);
			this.groupBox1.Location = new System.Drawing.Point(15, 555);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(1004, 86);
			this.groupBox1.TabIndex = 10;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Simulação para uma Rampa Teórica Ideal";
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.groupBox1);
			this.panel1.Controls.Add(this.button2);
			this.panel1.Controls.Add(this.button1);
			this.panel1.Controls.Add(this.btnSair);
			this.panel1.Controls.Add(this.tabs);
			this.panel1.Location = new System.Drawing.Point(1, 1);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(1037, 723);
			this.panel1.TabIndex = 11;
			// 
			// TERRACOS
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(120F, 120F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoSize = true;
			this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.ClientSize = new System.Drawing.Size(1038, 724);
			this.ControlBox = false;
			this.Controls.Add(this.panel1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "TERRACOS";
			this.ShowIcon = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Dimensionamento de Terraços";
			this.Load += new System.EventHandler(this.Form1_Load);
			this.tabs.ResumeLayout(false);
			this.tab1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.dgvErosao)).EndInit();
			this.tab2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.dgvUso)).EndInit();
			this.tab3.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.dgvPreparo)).EndInit();
			this.tab4.ResumeLayout(false);
			this.tab4.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.nrPrecipitacao)).EndInit();
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}
