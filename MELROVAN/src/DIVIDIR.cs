/*
 * Splits a closed polyline into equal-area plots by sweeping strips away from a base line, after a
 * dialog opened by the k61549 command sets the plot size. The dialog shows the Lisp symbol ATOT, a
 * square-unit area, in hectares. For the chosen mode, each handler writes the per-plot hectares
 * into the hidden lblval. Divide turns lblval back into square units in the static AALVO and calls
 * the static execute_divide_area. That method reads the base line and polyline handle from more
 * Lisp symbols, draws each strip that reaches AALVO and finally draws the leftover piece.
 */
#pragma warning disable CS8618
#pragma warning disable CS8602
#pragma warning disable CS8604
#pragma warning disable CS8603
#pragma warning disable IDE0060
#pragma warning disable IDE0063

using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;

using DotSpatial.Data;
using DotSpatial.Projections;
using DotSpatial.Topology;


using Application = Autodesk.AutoCAD.ApplicationServices.Application;

namespace MELROVAN
{

	public class DIVIDIR : Form
	{
		/// <summary>
		/// InitializeComponent must run first, since the translated captions below are written onto
		/// the controls it creates.
		/// </summary>
		public DIVIDIR()
		{
			InitializeComponent();
			Text = AGK_Translation_Loader.I18n.TXT("@DIVIDIR_DIVIDIR"); 
			grpAreaTot.Text = AGK_Translation_Loader.I18n.TXT("@DIVIDIR_grpAreaTot"); 
			lblAreaTot.Text = AGK_Translation_Loader.I18n.TXT("@DIVIDIR_lblAreaTot");
			grpAreaAlvo.Text = AGK_Translation_Loader.I18n.TXT("@DIVIDIR_grpAreaAlvo"); 
			chkDistribuir.Text = AGK_Translation_Loader.I18n.TXT("@DIVIDIR_chkDistribuir"); 
			grpSubdividir.Text = AGK_Translation_Loader.I18n.TXT("@DIVIDIR_grpSubdividir"); 
			btnDividir.Text = AGK_Translation_Loader.I18n.TXT("@DIVIDIR_btnDividir");
			btnCancelar.Text = AGK_Translation_Loader.I18n.TXT("@DIVIDIR_btnCancelar"); 
			grpMetodo.Text = AGK_Translation_Loader.I18n.TXT("@DIVIDIR_grpMetodo"); 
			rbDivisoes.Text = AGK_Translation_Loader.I18n.TXT("@DIVIDIR_rbDivisoes"); 
			rbAlvo.Text = AGK_Translation_Loader.I18n.TXT("@DIVIDIR_rbAlvo"); 
			grpResultante.Text = AGK_Translation_Loader.I18n.TXT("@DIVIDIR_grpResultante"); 
			lblResultante.Text = AGK_Translation_Loader.I18n.TXT("@DIVIDIR_lblResultante"); 
			lblval.Text = AGK_Translation_Loader.I18n.TXT("@DIVIDIR_lblval");
		}

		protected override bool ProcessDialogKey(Keys keyData)
		{
			// Escape with no modifier closes as Cancel. The form has no control box, so this and
			// the Cancel button are the only ways to dismiss it.
			if (Control.ModifierKeys == 0)
			{
				if (keyData == Keys.Escape)
				{
					this.DialogResult = DialogResult.Cancel;
					this.Close();
				}
			}
			// The base call still runs after Close, so every other key keeps its default dialog
			// handling.
			return base.ProcessDialogKey(keyData);
		}

		/// <summary>
		/// Static, because the static execute_divide_area reads the target set by the dialog.
		/// </summary>
		private static double AALVO = 0;
		/// <summary>
		/// Total parcel area in square drawing units, from the Lisp symbol ATOT; the dialog divides
		/// it by 10000 to show hectares. The command, Load and execute_divide_area each read it
		/// again.
		/// </summary>
		private static double ATOT = 0;

		/// <summary>
		/// Base line as two points, from XP1/YP1 and XP2/YP2; rebuilt on each execute_divide_area
		/// run.
		/// </summary>
		public static List<Coordinate> COORDS1 = new List<Coordinate>();
		/// <summary>
		/// Polyline vertices with the first one repeated at the end, because the parcel polygon
		/// needs a closed ring; rebuilt on each run.
		/// </summary>
		public static List<Coordinate> COORDS2 = new List<Coordinate>();

		public static PromptSelectionResult acSSPrompt;

		private void DIVIDIR_Load(object sender, EventArgs e)
		{
			ATOT = Convert.ToDouble(Application.DocumentManager.MdiActiveDocument.GetLispSymbol("ATOT").ToString());
			// Later handlers parse this rounded text rather than ATOT, so for ATOT 123456 the
			// divisions are computed from 12.35 ha.
			lblAreaTot.Text = (ATOT / 10000).ToString("0.00");
			// Caps the target at the whole parcel, replacing the designer maximum of 1000. It is
			// set before Value so that the default third of a large parcel stays within range.
			nrAreasAlvo.Maximum = Convert.ToDecimal(ATOT / 10000);
			// Setting Value fires nrAreasAlvo_ValueChanged, which stores AALVO in hectares. The
			// next line then resets it in square units, so the two lines must stay in this order.
			// The default of a third matches the default of 3 divisions.
			nrAreasAlvo.Value = Convert.ToDecimal(ATOT / 10000 / 3);
			AALVO = ATOT / 3;
			nrDivisoes.Enabled = true;
			grpSubdividir.Enabled = true;
			grpAreaAlvo.Enabled = false;
			chkDistribuir.Enabled = false;
			// The ValueChanged call above also wrote target-mode text into both labels; these two
			// lines overwrite it with the divisions-mode result, since that mode is checked by
			// default. Example: 10.00 ha over 3 gives "3.33 (3x)".
			lblResultante.Text = (Convert.ToDouble(lblAreaTot.Text) / Convert.ToDouble(nrDivisoes.Value)).ToString("0.00") + " (" + nrDivisoes.Value.ToString("0") + "x)";
			lblval.Text = (Convert.ToDouble(lblAreaTot.Text) / Convert.ToDouble(nrDivisoes.Value)).ToString("0.00");
		}

		/// <summary>
		/// Reads ATOT and opens the dialog modally; the plots are drawn from inside the Divide
		/// click, before the dialog closes.
		/// </summary>
		[CommandMethod("k61549")]
		public static void tela_divide_area()
		{
			ATOT = Convert.ToDouble(Application.DocumentManager.MdiActiveDocument.GetLispSymbol("ATOT").ToString());
			Application.ShowModalDialog(new DIVIDIR());
		}

		/// <summary>
		/// AALVO must already hold the target in square units, as button1_Click sets it. The Lisp
		/// symbols are read before the try, so a value that fails to convert throws out of this
		/// method instead of reaching the catch below.
		/// </summary>
		public static void execute_divide_area()
		{

			Document acDoc = Application.DocumentManager.MdiActiveDocument;

			Editor acEd = acDoc.Editor;
			Database acDb = acDoc.Database;

			// ATOT, XP1, YP1, XP2, YP2 and HND must already be set as Lisp symbols. The two XP/YP
			// points form the base line.
			ATOT = Convert.ToDouble(acDoc.GetLispSymbol("ATOT").ToString());
			double XP1 = Convert.ToDouble(acDoc.GetLispSymbol("XP1").ToString());
			double YP1 = Convert.ToDouble(acDoc.GetLispSymbol("YP1").ToString());
			double XP2 = Convert.ToDouble(acDoc.GetLispSymbol("XP2").ToString());
			double YP2 = Convert.ToDouble(acDoc.GetLispSymbol("YP2").ToString());
			string HND = acDoc.GetLispSymbol("HND").ToString();

			COORDS1 = new List<Coordinate>();
			COORDS1.Add(new Coordinate(XP1, YP1));
			COORDS1.Add(new Coordinate(XP2, YP2));

			Transaction T = acDb.TransactionManager.StartTransaction();

			using (T)
			{
				try
				{
					// HND holds the entity handle as a hex string.
					Int64 longvalue = Convert.ToInt64(HND, 16);
					Handle myhandle = new Handle(longvalue);
					ObjectId myId = acDb.GetObjectId(false, myhandle, 0);

					DBObject obj = T.GetObject(myId, OpenMode.ForRead);
					Polyline P = obj as Polyline;

					COORDS2 = new List<Coordinate>();

					if (P != null)
					{
						for (int i = 0; i < P.NumberOfVertices; i++)
						{
							Point3d PT = P.GetPoint3dAt(i);
							COORDS2.Add(new Coordinate(PT.X, PT.Y, 0));
						}

						// Repeats the first vertex to close the ring for the Polygon shell. If the
						// handle is not a Polyline, COORDS2 stays empty, the index below throws,
						// and the catch aborts the transaction.
						COORDS2.Add(COORDS2[0]);
					}

					// Starting guess for the vertex farthest off the base line.
					Point2d PP0 = new Point2d(COORDS2[0].X, COORDS2[0].Y);


					// Direction of the base line in radians, from its first point to its second.
					double A1 = Math.Atan2((COORDS1[1].Y - COORDS1[0].Y), (COORDS1[1].X - COORDS1[0].X));

					Point2d PP1 = PARALELISMO.PolarPoints(new Point2d(COORDS1[0].X, COORDS1[0].Y), A1 + Math.PI / 2, 100);
					Point2d PP2 = PARALELISMO.PolarPoints(new Point2d(COORDS1[0].X, COORDS1[0].Y), A1 - Math.PI / 2, 100);

					// The score |d(PC,PP2) - d(PC,PP1)| is zero on the base line, which is the
					// perpendicular bisector of PP1 and PP2, and grows with a point's offset from
					// it. So a vertex lying on the base line scores 0 and never replaces PP0.
					foreach (Coordinate C in COORDS2)
					{
						Point2d PC = new Point2d(C.X, C.Y);
						if (Math.Abs(PC.GetDistanceTo(PP2) - PC.GetDistanceTo(PP1)) > Math.Abs(PP0.GetDistanceTo(PP2) - PP0.GetDistanceTo(PP1)))
						{
							PP0 = PC;
						}
					}

					// Points 100 units to each side of the base line show which side the vertex
					// farthest off the line lies on. The strip is then stepped toward that side,
					// the +90° side unless flip is -1.
					double flip = 1;

					if (PP0.GetDistanceTo(PP2) < PP0.GetDistanceTo(PP1))
					{
						flip = -1;
					}

					// Parcel polygon; its shell relies on the closing vertex appended above.
					Polygon POL1 = new Polygon(COORDS2);

					// Current base edge of the strip; it moves to the far edge of each plot drawn.
					Coordinate UP1 = COORDS1[0];
					Coordinate UP2 = COORDS1[1];

					// Strip width in drawing units, reset to 0 after each plot; the step at the
					// bottom of the loop adds 1 or 0.01.
					double contador = 1;

					bool exit = false;
					double AREA2 = 0;
					bool otimiza = false;

					Cursor.Current = Cursors.WaitCursor;

					// Walks a strip outward from the base line: width grows by 1 unit, then by
					// 0.01 once the cut area is within 1/90 of the target. At or above the target,
					// the strip is drawn as a plot, its far edge becomes the new base line and the
					// width restarts at 0. Example: a target of 30000 switches to fine steps above
					// 29666.67.
					while (exit == false)
					{

						Point2d P1 = PARALELISMO.PolarPoints(new Point2d(UP1.X, UP1.Y), A1 + flip * Math.PI / 2, contador);
						Point2d P2 = PARALELISMO.PolarPoints(new Point2d(UP2.X, UP2.Y), A1 + flip * Math.PI / 2, contador);

						// Rectangle from the base edge to the same edge offset by contador, closed
						// by repeating UP1.
						Polygon POL = new Polygon(new Coordinate[] {
							UP1,
							new Coordinate(P1.X, P1.Y),
							new Coordinate(P2.X, P2.Y),
							UP2,
							UP1});

						if (POL1.Intersects(POL) == true)
						{
							IGeometry NEW = POL1.Intersection(POL);

							if (NEW != null)
							{
								double NEWAREA = NEW.Area;
								// Taken before otimiza can change on this pass, so it is true only
								// when this width came from a whole-unit step. Example: target
								// 30000, width 12 gives 29000 and width 13 gives 30500. The
								// back-off below sets the width to 12, the fine step makes it
								// 12.01, and widths then climb by 0.01 until the area reaches
								// 30000.
								bool passoGrosso = otimiza == false;

								if (NEWAREA > AALVO - (AALVO /  90))
								{
									otimiza = true;
								}

								// The contador >= 1 test keeps the back-off from making the width
								// negative.
								if (NEWAREA > AALVO && passoGrosso && contador >= 1)
								{
									// A whole-unit step passed the target, so the strip backs off
									// one unit and approaches it again in fine steps.
									contador -= 1;
								}
								else if (NEWAREA >= AALVO)
								{

									// The intersection can come back as several pieces, so each
									// part becomes its own outline.
									for (int i = 0; i < NEW.NumGeometries; i++)
									{
										IGeometry G = NEW.GetGeometryN(i);

										Point2dCollection P2DC1 = new Point2dCollection();

										for (int j = 0; j < G.Coordinates.Count; j++)
										{
											P2DC1.Add(new Point2d(G.Coordinates[j].X, G.Coordinates[j].Y));
										}

										P2DC1.Add(new Point2d(G.Coordinates[0].X, G.Coordinates[0].Y));

										PARALELISMO.CriaPlineLayer(P2DC1, "0", true, LineWeight.LineWeight000);
									}

									// The far edge becomes the next base edge; contador 0 plus the
									// coarse step at the bottom makes the next strip start 1 unit
									// wide.
									UP1 = new Coordinate(P1.X, P1.Y);
									UP2 = new Coordinate(P2.X, P2.Y);
									contador = 0;
									otimiza = false;
								}
								else
								{
									// The area only stops changing once the strip has passed the
									// far side of the parcel, so this exact match detects the
									// leftover piece, draws it and ends the loop.
									if (NEWAREA == AREA2)
									{
										for (int i = 0; i < NEW.NumGeometries; i++)
										{
											IGeometry G = NEW.GetGeometryN(i);

											Point2dCollection P2DC1 = new Point2dCollection();

											for (int j = 0; j < G.Coordinates.Count; j++)
											{
												P2DC1.Add(new Point2d(G.Coordinates[j].X, G.Coordinates[j].Y));
											}

											P2DC1.Add(new Point2d(G.Coordinates[0].X, G.Coordinates[0].Y));

											PARALELISMO.CriaPlineLayer(P2DC1, "0", true, LineWeight.LineWeight000);
										}


										exit = true;
									}
								}

								// Kept for the next pass, so the loop can tell when the area stops
								// growing.
								AREA2 = NEWAREA;
							}
						}

						if (otimiza == false)
						{
							contador++;
						}
						else
						{
							contador += 0.01;
						}
					}

					// Reached only after the leftover branch sets exit.
					T.Commit();
					acEd.UpdateScreen();
				}
				catch
				{
					// Any failure inside the transaction shows this message and aborts it.
					MessageBox.Show("erro");
					T.Abort();
				}
			}
		}

		private void button1_Click(object sender, EventArgs e)
		{
			// lblval carries the per-plot area in hectares, rounded to 2 decimals. Multiplying by
			// 10000 gives the drawing-unit area the loop compares against, the same units as ATOT.
			AALVO = Convert.ToDouble(lblval.Text) * 10000;
			execute_divide_area();
			Close();
		}

		private void checkBox1_CheckedChanged(object sender, EventArgs e)
		{
			if (chkDistribuir.Checked == true)
			{
				// Rounds the plot count down, then spreads the whole area over it. Example: 10 ha
				// with a 3 ha target gives 3 plots of 3.33.
				double virtual_amount = Convert.ToDouble(Math.Truncate((Convert.ToDouble(lblAreaTot.Text) / Convert.ToDouble(nrAreasAlvo.Value))));
				lblResultante.Text = (Convert.ToDouble(lblAreaTot.Text) / virtual_amount).ToString("0.00") + " (" + virtual_amount.ToString("0") + "x)";
				lblval.Text = (Convert.ToDouble(lblAreaTot.Text) / virtual_amount).ToString("0.00");
			}
			else
			{
				// Checked is already false in this branch, so this assignment raises no new
				// CheckedChanged.
				chkDistribuir.Checked = false;
				// Here AALVO holds the target in hectares; button1_Click overwrites it in square
				// units before drawing.
				AALVO = Convert.ToDouble(nrAreasAlvo.Value);
				// Whole plots that fit, plus the leftover in hectares. Example: 10 ha with a 3 ha
				// target shows "3.00 (3x) + 1.00". Leftovers of 0.05 ha or less are not shown
				// here.
				int divisoes = AALVO > 0 ? Convert.ToInt32(Math.Truncate(ATOT / 10000 / AALVO)) : 0;
				double diferenca = ATOT / 10000 - AALVO * divisoes;
				if (diferenca < 0) { diferenca = 0; }
				if (diferenca > 0.05)
				{
					lblResultante.Text = AALVO.ToString("0.00") + " (" + divisoes.ToString("0") + "x) + " + diferenca.ToString("0.00");
					lblval.Text = AALVO.ToString("0.00");
				}
				else
				{
					lblResultante.Text = AALVO.ToString("0.00") + " (" + divisoes.ToString("0") + "x)";
					lblval.Text = AALVO.ToString("0.00");
				}
			}
		}

		private void button2_Click(object sender, EventArgs e)
		{
			Close();
		}

		private void rbAlvo_CheckedChanged(object sender, EventArgs e)
		{
			// Switching radio buttons raises CheckedChanged on both; only the newly checked one
			// acts.
			if (rbAlvo.Checked == true)
			{
				nrDivisoes.Enabled = false;
				grpSubdividir.Enabled = false;
				grpAreaAlvo.Enabled = true;
				chkDistribuir.Enabled = true;
				// If the box was checked, unchecking it runs checkBox1_CheckedChanged, whose else
				// branch shows the same plain-target text as below.
				chkDistribuir.Checked = false;
				AALVO = Convert.ToDouble(nrAreasAlvo.Value);
				int divisoes = AALVO > 0 ? Convert.ToInt32(Math.Truncate(ATOT / 10000 / AALVO)) : 0;
				double diferenca = ATOT / 10000 - AALVO * divisoes;
				if (diferenca < 0) { diferenca = 0; }
				if (diferenca > 0.05)
				{
					lblResultante.Text = AALVO.ToString("0.00") + " (" + divisoes.ToString("0") + "x) + " + diferenca.ToString("0.00");
					lblval.Text = AALVO.ToString("0.00");
				}
				else
				{
					lblResultante.Text = AALVO.ToString("0.00") + " (" + divisoes.ToString("0") + "x)";
					lblval.Text = AALVO.ToString("0.00");
				}
			}
		}

		private void rbDivisoes_CheckedChanged(object sender, EventArgs e)
		{
			if (rbDivisoes.Checked == true)
			{
				nrDivisoes.Enabled = true;
				grpSubdividir.Enabled = true;
				grpAreaAlvo.Enabled = false;
				chkDistribuir.Enabled = false;
				// nrDivisoes has a minimum of 2, so this divisor is never zero.
				lblResultante.Text = (Convert.ToDouble(lblAreaTot.Text) / Convert.ToDouble(nrDivisoes.Value)).ToString("0.00") + " (" + nrDivisoes.Value.ToString("0") + "x)";
				lblval.Text = (Convert.ToDouble(lblAreaTot.Text) / Convert.ToDouble(nrDivisoes.Value)).ToString("0.00");
			}
		}

		private void nrAreasAlvo_ValueChanged(object sender, EventArgs e)
		{
			chkDistribuir.Checked = false;
			AALVO = Convert.ToDouble(nrAreasAlvo.Value);
			// With a target of 0, ATOT/10000/0 is infinity, which Convert.ToInt32 rejects with an
			// OverflowException; the guard shows 0 plots instead.
			int divisoes = AALVO > 0 ? Convert.ToInt32(Math.Truncate(ATOT / 10000 / AALVO)) : 0;
			double diferenca = ATOT / 10000 - AALVO * divisoes;
			if (diferenca < 0) { diferenca = 0; }
			// Unlike the other two handlers, any positive leftover is shown.
			if (diferenca > 0)
			{
				lblResultante.Text = AALVO.ToString("0.00") + " (" + divisoes.ToString("0") + "x) + " + diferenca.ToString("0.00");
				lblval.Text = AALVO.ToString("0.00");
			}
			else
			{
				lblResultante.Text = AALVO.ToString("0.00") + " (" + divisoes.ToString("0") + "x)";
				lblval.Text = AALVO.ToString("0.00");
			}
		}

		private void nrDivisoes_ValueChanged(object sender, EventArgs e)
		{
			// Example: 10.00 ha over 4 divisions shows "2.50 (4x)" and puts 2.50 into lblval.
			lblResultante.Text = (Convert.ToDouble(lblAreaTot.Text) / Convert.ToDouble(nrDivisoes.Value)).ToString("0.00") + " (" + nrDivisoes.Value.ToString("0") + "x)";
			lblval.Text = (Convert.ToDouble(lblAreaTot.Text) / Convert.ToDouble(nrDivisoes.Value)).ToString("0.00");
		}

		/// <summary>
		/// Designer container; InitializeComponent never creates it, so Dispose skips it while
		/// null.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private GroupBox grpAreaTot;
		private Label lblAreaTot;
		private GroupBox grpAreaAlvo;
		/// <summary>
		/// Hectares with two decimal places; Load replaces the designer maximum with the parcel
		/// total.
		/// </summary>
		private NumericUpDown nrAreasAlvo;
		private GroupBox grpSubdividir;
		/// <summary>
		/// Minimum 2 and default 3; Load's text for the default divisions mode matches this 3.
		/// </summary>
		private NumericUpDown nrDivisoes;
		private CheckBox chkDistribuir;
		private Button btnDividir;
		private Button btnCancelar;
		private GroupBox grpMetodo;
		private RadioButton rbDivisoes;
		private RadioButton rbAlvo;
		private GroupBox grpResultante;
		private Label lblResultante;
		/// <summary>
		/// Hidden; every handler that writes lblResultante also writes the bare per-plot value
		/// here.
		/// </summary>
		private Label lblval;
		private Panel panel1;

		/// <summary>
		/// Handlers are attached only after rbDivisoes.Checked and nrDivisoes.Value get their
		/// defaults. This keeps those defaults from running handlers that would parse the
		/// placeholder text in lblAreaTot.
		/// </summary>
		private void InitializeComponent()
		{
			this.grpAreaTot = new System.Windows.Forms.GroupBox();
			this.lblAreaTot = new System.Windows.Forms.Label();
			this.grpAreaAlvo = new System.Windows.Forms.GroupBox();
			this.nrAreasAlvo = new System.Windows.Forms.NumericUpDown();
			this.chkDistribuir = new System.Windows.Forms.CheckBox();
			this.grpSubdividir = new System.Windows.Forms.GroupBox();
			this.nrDivisoes = new System.Windows.Forms.NumericUpDown();
			this.btnDividir = new System.Windows.Forms.Button();
			this.btnCancelar = new System.Windows.Forms.Button();
			this.grpMetodo = new System.Windows.Forms.GroupBox();
			this.rbDivisoes = new System.Windows.Forms.RadioButton();
			this.rbAlvo = new System.Windows.Forms.RadioButton();
			this.grpResultante = new System.Windows.Forms.GroupBox();
			this.lblResultante = new System.Windows.Forms.Label();
			this.lblval = new System.Windows.Forms.Label();
			this.panel1 = new System.Windows.Forms.Panel();
			this.grpAreaTot.SuspendLayout();
			this.grpAreaAlvo.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.nrAreasAlvo)).BeginInit();
			this.grpSubdividir.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.nrDivisoes)).BeginInit();
			this.grpMetodo.SuspendLayout();
			this.grpResultante.SuspendLayout();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// grpAreaTot
			// 
			this.grpAreaTot.Controls.Add(this.lblAreaTot);
			this.grpAreaTot.Location = new System.Drawing.Point(21, 27);
			this.grpAreaTot.Name = "grpAreaTot";
			this.grpAreaTot.Size = new System.Drawing.Size(158, 74);
			this.grpAreaTot.TabIndex = 0;
			this.grpAreaTot.TabStop = false;
			this.grpAreaTot.Text = "Área Total (ha)";
			// 
			// lblAreaTot
			// 
			this.lblAreaTot.AutoSize = true;
			this.lblAreaTot.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblAreaTot.ForeColor = System.Drawing.Color.Blue;
			this.lblAreaTot.Location = new System.Drawing.Point(36, 29);
			this.lblAreaTot.Name = "lblAreaTot";
			this.lblAreaTot.Size = new System.Drawing.Size(82, 25);
			this.lblAreaTot.TabIndex = 0;
			this.lblAreaTot.Text = "AAAAA";
			this.lblAreaTot.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// grpAreaAlvo
			// 
			this.grpAreaAlvo.Controls.Add(this.nrAreasAlvo);
			this.grpAreaAlvo.Controls.Add(this.chkDistribuir);
			this.grpAreaAlvo.Location = new System.Drawing.Point(21, 116);
			this.grpAreaAlvo.Name = "grpAreaAlvo";
			this.grpAreaAlvo.Size = new System.Drawing.Size(490, 80);
			this.grpAreaAlvo.TabIndex = 1;
			this.grpAreaAlvo.TabStop = false;
			this.grpAreaAlvo.Text = "Informar Área Desejada (ha)";
			// 
			// nrAreasAlvo
			// 
			this.nrAreasAlvo.DecimalPlaces = 2;
			this.nrAreasAlvo.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.nrAreasAlvo.Location = new System.Drawing.Point(19, 31);
			this.nrAreasAlvo.Maximum = new decimal(new int[] {
			1000,
			0,
			0,
			0});
			this.nrAreasAlvo.Name = "nrAreasAlvo";
			this.nrAreasAlvo.Size = new System.Drawing.Size(120, 30);
			this.nrAreasAlvo.TabIndex = 2;
			this.nrAreasAlvo.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.nrAreasAlvo.ValueChanged += new System.EventHandler(this.nrAreasAlvo_ValueChanged);
			// 
			// chkDistribuir
			// 
			this.chkDistribuir.AutoSize = true;
			this.chkDistribuir.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.2F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.chkDistribuir.Location = new System.Drawing.Point(155, 36);
			this.chkDistribuir.Name = "chkDistribuir";
			this.chkDistribuir.Size = new System.Drawing.Size(300, 24);
			this.chkDistribuir.TabIndex = 3;
			this.chkDistribuir.Text = "Distribuir Área Residual (se houver)";
			this.chkDistribuir.UseVisualStyleBackColor = true;
			this.chkDistribuir.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);
			// 
			// grpSubdividir
			// 
			this.grpSubdividir.Controls.Add(this.nrDivisoes);
			this.grpSubdividir.Location = new System.Drawing.Point(517, 116);
			this.grpSubdividir.Name = "grpSubdividir";
			this.grpSubdividir.Size = new System.Drawing.Size(126, 80);
			this.grpSubdividir.TabIndex = 2;
			this.grpSubdividir.TabStop = false;
			this.grpSubdividir.Text = "Subdividir em";
			// 
			// nrDivisoes
			// 
			this.nrDivisoes.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.nrDivisoes.Location = new System.Drawing.Point(20, 31);
			this.nrDivisoes.Minimum = new decimal(new int[] {
			2,
			0,
			0,
			0});
			this.nrDivisoes.Name = "nrDivisoes";
			this.nrDivisoes.Size = new System.Drawing.Size(85, 30);
			this.nrDivisoes.TabIndex = 2;
			this.nrDivisoes.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.nrDivisoes.Value = new decimal(new int[] {
			3,
			0,
			0,
			0});
			this.nrDivisoes.ValueChanged += new System.EventHandler(this.nrDivisoes_ValueChanged);
			// 
			// btnDividir
			// 
			this.btnDividir.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.btnDividir.Location = new System.Drawing.Point(393, 219);
			this.btnDividir.Name = "btnDividir";
			this.btnDividir.Size = new System.Drawing.Size(122, 37);
			this.btnDividir.TabIndex = 4;
			this.btnDividir.Text = "Dividir";
			this.btnDividir.UseVisualStyleBackColor = true;
			this.btnDividir.Click += new System.EventHandler(this.button1_Click);
			// 
			// btnCancelar
			// 
			this.btnCancelar.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.btnCancelar.Location = new System.Drawing.Point(521, 219);
			this.btnCancelar.Name = "btnCancelar";
			this.btnCancelar.Size = new System.Drawing.Size(122, 37);
			this.btnCancelar.TabIndex = 5;
			this.btnCancelar.Text = "Cancelar";
			this.btnCancelar.UseVisualStyleBackColor = true;
			this.btnCancelar.Click += new System.EventHandler(this.button2_Click);
			// 
			// grpMetodo
			// 
			this.grpMetodo.Controls.Add(this.rbDivisoes);
			this.grpMetodo.Controls.Add(this.rbAlvo);
			this.grpMetodo.Location = new System.Drawing.Point(185, 27);
			this.grpMetodo.Name = "grpMetodo";
			this.grpMetodo.Size = new System.Drawing.Size(458, 74);
			this.grpMetodo.TabIndex = 6;
			this.grpMetodo.TabStop = false;
			this.grpMetodo.Text = "Método de Divisão";
			// 
			// rbDivisoes
			// 
			this.rbDivisoes.Checked = true;
			this.rbDivisoes.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.2F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.rbDivisoes.Location = new System.Drawing.Point(215, 29);
			this.rbDivisoes.Name = "rbDivisoes";
			this.rbDivisoes.Size = new System.Drawing.Size(220, 24);
			this.rbDivisoes.TabIndex = 1;
			this.rbDivisoes.TabStop = true;
			this.rbDivisoes.Text = "Pelo Número de Divisões";
			this.rbDivisoes.UseVisualStyleBackColor = true;
			this.rbDivisoes.CheckedChanged += new System.EventHandler(this.rbDivisoes_CheckedChanged);
			// 
			// rbAlvo
			// 
			this.rbAlvo.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.2F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.rbAlvo.Location = new System.Drawing.Point(17, 29);
			this.rbAlvo.Name = "rbAlvo";
			this.rbAlvo.Size = new System.Drawing.Size(179, 24);
			this.rbAlvo.TabIndex = 0;
			this.rbAlvo.Text = "Pela Área Desejada";
			this.rbAlvo.UseVisualStyleBackColor = true;
			this.rbAlvo.CheckedChanged += new System.EventHandler(this.rbAlvo_CheckedChanged);
			// 
			// grpResultante
			// 
			this.grpResultante.Controls.Add(this.lblResultante);
			this.grpResultante.Location = new System.Drawing.Point(21, 202);
			this.grpResultante.Name = "grpResultante";
			this.grpResultante.Size = new System.Drawing.Size(360, 74);
			this.grpResultante.TabIndex = 7;
			this.grpResultante.TabStop = false;
			this.grpResultante.Text = "Área Resultante";
			// 
			// lblResultante
			// 
			this.lblResultante.AutoSize = true;
			this.lblResultante.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblResultante.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
			this.lblResultante.Location = new System.Drawing.Point(30, 29);
			this.lblResultante.Name = "lblResultante";
			this.lblResultante.Size = new System.Drawing.Size(82, 25);
			this.lblResultante.TabIndex = 1;
			this.lblResultante.Text = "AAAAA";
			this.lblResultante.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// lblval
			// 
			this.lblval.AutoSize = true;
			this.lblval.Location = new System.Drawing.Point(557, 271);
			this.lblval.Name = "lblval";
			this.lblval.Size = new System.Drawing.Size(14, 16);
			this.lblval.TabIndex = 8;
			this.lblval.Text = "0";
			this.lblval.Visible = false;
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.lblval);
			this.panel1.Controls.Add(this.grpResultante);
			this.panel1.Controls.Add(this.grpMetodo);
			this.panel1.Controls.Add(this.btnCancelar);
			this.panel1.Controls.Add(this.btnDividir);
			this.panel1.Controls.Add(this.grpSubdividir);
			this.panel1.Controls.Add(this.grpAreaAlvo);
			this.panel1.Controls.Add(this.grpAreaTot);
			this.panel1.Location = new System.Drawing.Point(0, 1);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(663, 296);
			this.panel1.TabIndex = 9;
			// 
			// DIVIDIR
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(120F, 120F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoSize = true;
			this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.ClientSize = new System.Drawing.Size(664, 297);
			this.ControlBox = false;
			this.Controls.Add(this.panel1);
			this.Name = "DIVIDIR";
			this.Text = "DIVIDIR ÁREA";
			this.Load += new System.EventHandler(this.DIVIDIR_Load);
			this.grpAreaTot.ResumeLayout(false);
			this.grpAreaTot.PerformLayout();
			this.grpAreaAlvo.ResumeLayout(false);
			this.grpAreaAlvo.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.nrAreasAlvo)).EndInit();
			this.grpSubdividir.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.nrDivisoes)).EndInit();
			this.grpMetodo.ResumeLayout(false);
			this.grpResultante.ResumeLayout(false);
			this.grpResultante.PerformLayout();
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.ResumeLayout(false);

		}
	}
}
