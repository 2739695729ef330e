/*
 * Shows a fixed dialog through the SLOPES command with three numeric fields, two check boxes and
 * four buttons. Each control's caption comes from a translation key derived from its control name.
 * Three buttons close the dialog and then call a PARALELISMO routine. Only the contour routine
 * receives the field values. The fourth button and Esc cancel.
 */
using System;
using System.Windows.Forms;

namespace MELROVAN
{
	/// <summary>
	/// Dialog that drives the slope routines on the TIN surface: the path along contours with a
	/// grade range (SRMIN, SRMAX, DELTA, SINAL, AUTOMODE), and the controlled slope paths from a
	/// point or per triangle.
	/// </summary>
	public class SLOPES : Form
	{
		private NumericUpDown nrSRMIN;
		private NumericUpDown nrSRMAX;
		private NumericUpDown nrDELTA;
		private CheckBox chkSINAL;
		private CheckBox chkAUTOMODE;
		private Button btnCurvas;
		private Button btnControlado;
		private Button btnTriangulo;
		private Button btnSair;

		public SLOPES()
		{
			this.InitializeComponent();
		}

		/// <summary>
		/// Registers the SLOPES command, which opens this form as a modal dialog through the host
		/// application.
		/// </summary>
		[Autodesk.AutoCAD.Runtime.CommandMethod("SLOPES")]
		public static void tela_slopes()
		{
			Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(new SLOPES());
		}

		/// <summary>
		/// Each routine asks for points in the drawing, so the dialog closes before it runs.
		/// </summary>
		private void btnCurvas_Click(object sender, EventArgs e)
		{
			base.DialogResult = DialogResult.OK;
			Hide();
			Close();
			// The decimal field values become doubles, and the SINAL box is passed as the integer
			// 1 when checked or 0 when clear, while AUTOMODE passes as a bool.
			PARALELISMO.slope_curvas_routine(Convert.ToDouble(nrSRMIN.Value), Convert.ToDouble(nrSRMAX.Value), Convert.ToDouble(nrDELTA.Value), chkSINAL.Checked ? 1 : 0, chkAUTOMODE.Checked);
		}

		private void btnControlado_Click(object sender, EventArgs e)
		{
			base.DialogResult = DialogResult.OK;
			Hide();
			Close();
			PARALELISMO.slope_controlado();
		}

		private void btnTriangulo_Click(object sender, EventArgs e)
		{
			base.DialogResult = DialogResult.OK;
			Hide();
			Close();
			PARALELISMO.slope_controlado_por_triangulo();
		}

		/// <summary>
		/// Setting DialogResult on a modal form closes it, so no explicit Close is needed here.
		/// </summary>
		private void btnSair_Click(object sender, EventArgs e)
		{
			base.DialogResult = DialogResult.Cancel;
		}

		/// <summary>
		/// Esc without modifiers cancels the dialog.
		/// </summary>
		protected override bool ProcessDialogKey(Keys keyData)
		{
			// With ControlBox off, Esc and this button are the only ways out. Esc with Shift or
			// Ctrl held is ignored here.
			if (Control.ModifierKeys == Keys.None && keyData == Keys.Escape)
			{
				base.DialogResult = DialogResult.Cancel;
				Close();
			}
			// The key still goes to the base handling after the cancel.
			return base.ProcessDialogKey(keyData);
		}

		private NumericUpDown Numero(string name, int y)
		{
			NumericUpDown nr = new NumericUpDown();
			nr.DecimalPlaces = 2;
			nr.Minimum = -1000;
			nr.Maximum = 1000;
			nr.Location = new System.Drawing.Point(110, y);
			nr.Name = name;
			Label lbl = new Label();
			lbl.AutoSize = true;
			lbl.Location = new System.Drawing.Point(12, y + 3);
			lbl.Text = AGK_Translation_Loader.I18n.TXT("@SLOPES_lbl" + name.Substring(2));
			base.Controls.Add(lbl);
			base.Controls.Add(nr);
			return nr;
		}

		private Button Botao(string name, int y, EventHandler click)
		{
			Button btn = new Button();
			btn.Location = new System.Drawing.Point(12, y);
			btn.Name = name;
			btn.Size = new System.Drawing.Size(230, 28);
			// Unlike Numero, the full control name is kept, so "btnCurvas" reads
			// "@SLOPES_btnCurvas".
			btn.Text = AGK_Translation_Loader.I18n.TXT("@SLOPES_" + name);
			btn.Click += click;
			base.Controls.Add(btn);
			return btn;
		}

		/// <summary>
		/// Fields step 30 pixels apart and buttons 32, and the client size fits the last button at
		/// y 232.
		/// </summary>
		private void InitializeComponent()
		{
			this.nrSRMIN = Numero("nrSRMIN", 12);
			this.nrSRMAX = Numero("nrSRMAX", 42);
			this.nrDELTA = Numero("nrDELTA", 72);
			this.chkSINAL = new CheckBox();
			this.chkSINAL.Location = new System.Drawing.Point(12, 102);
			this.chkSINAL.Name = "chkSINAL";
			this.chkSINAL.Text = AGK_Translation_Loader.I18n.TXT("@SLOPES_chkSINAL");
			this.chkAUTOMODE = new CheckBox();
			this.chkAUTOMODE.Location = new System.Drawing.Point(130, 102);
			this.chkAUTOMODE.Name = "chkAUTOMODE";
			this.chkAUTOMODE.Text = AGK_Translation_Loader.I18n.TXT("@SLOPES_chkAUTOMODE");
			base.Controls.Add(this.chkSINAL);
			base.Controls.Add(this.chkAUTOMODE);
			this.btnCurvas = Botao("btnCurvas", 136, btnCurvas_Click);
			this.btnControlado = Botao("btnControlado", 168, btnControlado_Click);
			this.btnTriangulo = Botao("btnTriangulo", 200, btnTriangulo_Click);
			this.btnSair = Botao("btnSair", 232, btnSair_Click);
			this.ClientSize = new System.Drawing.Size(256, 272);
			this.ControlBox = false;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			base.Name = "SLOPES";
			this.Text = AGK_Translation_Loader.I18n.TXT("@SLOPES_SLOPES");
		}
	}
}
