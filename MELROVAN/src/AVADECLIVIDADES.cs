using System;
using System.Collections.Generic;
using System.IO;

using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Civil;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;

using System.Windows.Forms;
using DotSpatial.Topology;

namespace MELROVAN
{
	/// <summary>
	/// Dialog that sets the slope band, the minimum run lengths and the row spacing, runs the row
	/// and slope study, and saves or loads those five values.
	/// </summary>
	public class AVADECLIVIDADES : Form
	{
		/// <summary>
		/// This is shared by the boundary, curve and keep prompts, and each prompt overwrites it.
		/// </summary>
		public static PromptSelectionResult acSSPrompt;

		private System.ComponentModel.IContainer components;

		private NumericUpDown nrMin;

		private System.Windows.Forms.Label lblMin;

		private System.Windows.Forms.Label lblMax;

		private NumericUpDown nrMax;

		private GroupBox grpDeclividade;

		private System.Windows.Forms.Label lblEspaco;

		private NumericUpDown nrEspaco;

		private NumericUpDown nrAlta;

		private GroupBox grpMarkers;

		private System.Windows.Forms.Label lblErrBaixas;

		private PictureBox pctCyan;

		private System.Windows.Forms.Label lblErrAltas;

		private PictureBox pctRed;

		private Button btnExecutar;

		private Button btnSair;

		private NumericUpDown nrBaixa;

		private GroupBox grpLargo;

		private GroupBox grpParametros;

		private Button btnCarregar;

		private Button btnPadrao;

		private Button btnSalvar;

		private System.Windows.Forms.Label lblBaixa;

		private System.Windows.Forms.Label lblAlta;

		private Panel panel1;

		public AVADECLIVIDADES()
		{
			this.InitializeComponent();
			Text = AGK_Translation_Loader.I18n.TXT("@AVADECLIVIDADES_AVADECLIVIDADES");
			lblMin.Text = AGK_Translation_Loader.I18n.TXT("@AVADECLIVIDADES_lblMin");
			lblMax.Text = AGK_Translation_Loader.I18n.TXT("@AVADECLIVIDADES_lblMax");
			grpDeclividade.Text = AGK_Translation_Loader.I18n.TXT("@AVADECLIVIDADES_grpDeclividade");
			lblEspaco.Text = AGK_Translation_Loader.I18n.TXT("@AVADECLIVIDADES_lblEspaco");
			grpMarkers.Text = AGK_Translation_Loader.I18n.TXT("@AVADECLIVIDADES_grpMarkers");
			lblErrBaixas.Text = AGK_Translation_Loader.I18n.TXT("@AVADECLIVIDADES_lblErrBaixas");
			lblErrAltas.Text = AGK_Translation_Loader.I18n.TXT("@AVADECLIVIDADES_lblErrAltas");
			btnExecutar.Text = AGK_Translation_Loader.I18n.TXT("@AVADECLIVIDADES_btnExecutar");
			btnSair.Text = AGK_Translation_Loader.I18n.TXT("@AVADECLIVIDADES_btnSair");
			grpLargo.Text = AGK_Translation_Loader.I18n.TXT("@AVADECLIVIDADES_grpLargo");
			grpParametros.Text = AGK_Translation_Loader.I18n.TXT("@AVADECLIVIDADES_grpParametros");
			btnCarregar.Text = AGK_Translation_Loader.I18n.TXT("@AVADECLIVIDADES_btnCarregar");
			btnPadrao.Text = AGK_Translation_Loader.I18n.TXT("@AVADECLIVIDADES_btnPadrao");
			btnSalvar.Text = AGK_Translation_Loader.I18n.TXT("@AVADECLIVIDADES_btnSalvar");
			lblAlta.Text = AGK_Translation_Loader.I18n.TXT("@AVADECLIVIDADES_lblAlta");
			lblBaixa.Text = AGK_Translation_Loader.I18n.TXT("@AVADECLIVIDADES_lblBaixa");
		}

		[CommandMethod("k513u1463c")]
		public static void SimulaSlopes()
		{
			 Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(new AVADECLIVIDADES());
		}

		/// <summary>
		/// MINSLOPE and MAXSLOPE are grades in percent, OFFSET is the row spacing, and MINALTA and
		/// MINBAIXA are the shortest steep and flat runs to mark, all in drawing units. ESTUDO
		/// turns on sampling and the report.
		/// </summary>
		public static void AvaliaSlopes(double MINSLOPE, double MAXSLOPE, double OFFSET, double MINALTA, double MINBAIXA, bool ESTUDO)
		{
			Document activeDocument = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
			Editor editor = activeDocument.Editor;
			Database database = activeDocument.Database;
			// PULAORI must hold integer text. It is parsed before any prompt and outside every
			// try.
			int num = Convert.ToInt32(activeDocument.GetLispSymbol("PULAORI").ToString());
			// Seeds CAN_EIXOS with the dialog spacing so the prompt below shows it. The offsets
			// further down use OFFSET.
			activeDocument.SetLispSymbol("CAN_EIXOS", OFFSET);
			CivilDocument civilDocument = CivilApplication.ActiveDocument;
			ObjectId objectId = ObjectId.Null;
			// A single surface is used directly, several require a pick limited to TIN surfaces,
			// and none ends the command.
			if (civilDocument.GetSurfaceIds().Count > 0)
			{
				if (civilDocument.GetSurfaceIds().Count == 1)
				{
					objectId = civilDocument.GetSurfaceIds()[0];
				}
				else
				{
					PromptEntityOptions promptEntityOptions = new PromptEntityOptions("\nSeleccione la Superficie: ");
					promptEntityOptions.SetRejectMessage("\nSolo se permiten superficies TIN");
					promptEntityOptions.AddAllowedClass(typeof(TinSurface), true);
					PromptEntityResult entity = editor.GetEntity(promptEntityOptions);
					if (entity.Status != PromptStatus.OK)
					{
						return;
					}
					objectId = entity.ObjectId;
				}
			}
			else
			{
				System.Windows.Forms.MessageBox.Show("No hay superficies en este proyecto.!", "Pendientes");
				return;
			}
			bool flag = false;
			PromptSelectionOptions promptSelectionOptions = new PromptSelectionOptions();
			ObjectIdCollection objectIdCollection = new ObjectIdCollection();
			// Repeats until a closed boundary is picked. Any other result asks for a new spacing,
			// and cancelling that prompt ends the command.
			while (!flag)
			{
				editor.WriteMessage("\nESPACIADO ACTUAL: " + Convert.ToDouble(activeDocument.GetLispSymbol("CAN_EIXOS").ToString()).ToString("0.00"));
				editor.WriteMessage("\nSeleccione el límite del campo (o [Enter] para definir el espaciado entre líneas): ");
				// DXF group 0 limits the pick to LWPOLYLINE. Group 70 of 1 or 129 means closed,
				// with or without the linetype generation bit 128. The curve filter below takes 0
				// or 128, so it accepts open polylines only.
				TypedValue[] values = new TypedValue[7]
				{
					new TypedValue(-4, "<AND"),
					new TypedValue(0, "LWPOLYLINE"),
					new TypedValue(-4, "<OR"),
					new TypedValue(70, 1),
					new TypedValue(70, 129),
					new TypedValue(-4, "OR>"),
					new TypedValue(-4, "AND>")
				};
				SelectionFilter filter = new SelectionFilter(values);
				acSSPrompt = editor.GetSelection(promptSelectionOptions, filter);
				if (acSSPrompt.Status == PromptStatus.OK)
				{
					flag = true;
					continue;
				}
				PromptDoubleOptions promptDoubleOptions = new PromptDoubleOptions("Nuevo Espaciado entre Líneas: ");
				promptDoubleOptions.DefaultValue = Convert.ToDouble(activeDocument.GetLispSymbol("CAN_EIXOS"));
				promptDoubleOptions.UseDefaultValue = true;
				promptDoubleOptions.AllowNegative = false;
				promptDoubleOptions.AllowZero = false;
				PromptDoubleResult @double = editor.GetDouble(promptDoubleOptions);
				if (@double.Status == PromptStatus.OK)
				{
					activeDocument.SetLispSymbol("CAN_EIXOS", @double.Value);
					OFFSET = @double.Value;
					continue;
				}
				return;
			}
			flag = false;
			// The boundary set is copied now because acSSPrompt is reused for the curve prompt.
			SelectionSet value = acSSPrompt.Value;
			// Each pass erases the previous pass's lines and markers, then asks for a curve. The
			// loop ends when the curve prompt is not OK, when the user keeps the lines, or after
			// one pass without the study.
			while (!flag)
			{
				Transaction transaction = database.TransactionManager.StartTransaction();
				Transaction transaction2 = transaction;
				try
				{
					foreach (ObjectId objectId2 in objectIdCollection)
					{
						(transaction.GetObject(objectId2, OpenMode.ForWrite) as Polyline).Erase();
					}
					objectIdCollection = new ObjectIdCollection();
					transaction.Commit();
				}
				catch
				{
					// On failure the old lines stay in the drawing, and the list is not cleared.
					transaction.Abort();
				}
				finally
				{
					if (transaction2 != null)
					{
						((IDisposable)transaction2).Dispose();
					}
				}
				transaction = database.TransactionManager.StartTransaction();
				transaction2 = transaction;
				try
				{
					TinSurface tinSurface = (transaction.GetObject(objectId, OpenMode.ForRead) as TinSurface);
					editor.WriteMessage("\nSeleccione la curva: ");
					// The curve prompt accepts one object. The keep prompt below turns this off
					// again.
					promptSelectionOptions.SingleOnly = true;
					TypedValue[] values = new TypedValue[7]
					{
						new TypedValue(-4, "<AND"),
						new TypedValue(0, "LWPOLYLINE"),
						new TypedValue(-4, "<OR"),
						new TypedValue(70, 0),
						new TypedValue(70, 128),
						new TypedValue(-4, "OR>"),
						new TypedValue(-4, "AND>")
					};
					SelectionFilter filter = new SelectionFilter(values);
					acSSPrompt = editor.GetSelection(promptSelectionOptions, filter);
					System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
					if (acSSPrompt.Status == PromptStatus.OK)
					{
						SelectionSet value2 = acSSPrompt.Value;
						double offset = OFFSET;
						for (int i = 0; i < value2.Count; i++)
						{
							ObjectId objectId3 = value2.GetObjectIds()[i];
							Polyline polyline = transaction.GetObject(objectId3, OpenMode.ForWrite) as Polyline;
							// Elevation is zeroed on both curve and boundary so the intersections
							// and offsets are planar. The change is written to the drawing when
							// the pass commits.
							polyline.Elevation = 0.0;
							for (int j = 0; j < value.Count; j++)
							{
								ObjectId objectId4 = value.GetObjectIds()[j];
								Polyline polyline2 = transaction.GetObject(objectId4, OpenMode.ForWrite) as Polyline;
								if (polyline2 == null)
								{
									continue;
								}
								polyline2.Elevation = 0.0;
								Point3dCollection point3dCollection = new Point3dCollection();
								polyline.IntersectWith(polyline2, Intersect.ExtendNone, point3dCollection, (IntPtr)0, (IntPtr)0);
								// A curve must cross the boundary at least twice to produce lines.
								// A single touch is skipped.
								if (point3dCollection.Count <= 1)
								{
									continue;
								}
								List<Coordinate> list = new List<Coordinate>();
								// Only vertices are read, so arc segments become straight chords
								// in the polygon.
								for (int k = 0; k < polyline2.NumberOfVertices; k++)
								{
									list.Add(new Coordinate(polyline2.GetPoint2dAt(k).X, polyline2.GetPoint2dAt(k).Y));
								}
								// The first vertex is repeated because a DotSpatial LinearRing
								// must be closed.
								list.Add(new Coordinate(polyline2.StartPoint.X, polyline2.StartPoint.Y));
								Polygon polygon = new Polygon(new LinearRing(list.ToArray()));
								List<Coordinate> list2 = new List<Coordinate>();
								for (int l = 0; l < polyline.NumberOfVertices; l++)
								{
									list2.Add(new Coordinate(polyline.GetPoint2dAt(l).X, polyline.GetPoint2dAt(l).Y));
								}
								list2 = PARALELISMO.XTEND(list2, 1.0);
								LineString otherGeom = new LineString(list2.ToArray());
								if (!polygon.Crosses(otherGeom))
								{
									continue;
								}
								list2 = PARALELISMO.XTEND(list2, 1000.0);
								otherGeom = new LineString(list2.ToArray());
								// The clip can return several pieces. Each piece becomes a
								// separate polyline on the layer named by NOM_LAY_PLANTIO.
								IGeometry geometry = polygon.Intersection(otherGeom);
								if (geometry != null)
								{
									for (int m = 0; m < geometry.NumGeometries; m++)
									{
										IList<Coordinate> coordinates = geometry.GetGeometryN(m).Coordinates;
										Point2dCollection point2dCollection = new Point2dCollection();
										foreach (Coordinate item in coordinates)
										{
											point2dCollection.Add(new Point2d(item.X, item.Y));
										}
										ObjectId item2 = PARALELISMO.CriaPlineLayerLw(point2dCollection, activeDocument.GetLispSymbol("NOM_LAY_PLANTIO").ToString(), false, false);
										objectIdCollection.Add(item2);
									}
								}
								int num2 = 0;
								// Pass 0 walks to one side of the curve and pass 1 to the other.
								// The curve's own clip is drawn above, so no offset of zero is
								// made here.
								for (int n = 0; n < 2; n++)
								{
									bool flag2 = true;
									// A side ends at the first step whose offset no longer meets
									// the boundary. When GetOffsetCurves returns several pieces,
									// flag2 keeps the result of the last piece only.
									while (flag2)
									{
										int num3 = default(int);
										// Throws DivideByZeroException when PULAORI is 0. The
										// catch at the end of the pass then shows the error, and
										// the curve prompt repeats.
										Math.DivRem(num2, num, out num3);
										DBObjectCollection offsetCurves = polyline.GetOffsetCurves(offset);
										flag2 = false;
										foreach (DBObject item3 in offsetCurves)
										{
											list2 = new List<Coordinate>();
											Polyline polyline3 = item3 as Polyline;
											for (int num4 = 0; num4 < polyline3.NumberOfVertices; num4++)
											{
												list2.Add(new Coordinate(polyline3.GetPoint2dAt(num4).X, polyline3.GetPoint2dAt(num4).Y));
											}
											list2 = PARALELISMO.XTEND(list2, 1000.0);
											otherGeom = new LineString(list2.ToArray());
											if (polygon.Intersects(otherGeom))
											{
												flag2 = true;
												geometry = polygon.Intersection(otherGeom);
												if (geometry != null)
												{
													for (int num5 = 0; num5 < geometry.NumGeometries; num5++)
													{
														IList<Coordinate> coordinates2 = geometry.GetGeometryN(num5).Coordinates;
														Point2dCollection point2dCollection2 = new Point2dCollection();
														foreach (Coordinate item4 in coordinates2)
														{
															point2dCollection2.Add(new Point2d(item4.X, item4.Y));
														}
														ObjectId item5 = PARALELISMO.CriaPlineLayerLw(point2dCollection2, activeDocument.GetLispSymbol("NOM_LAY_PLANTIO").ToString(), false, false);
														objectIdCollection.Add(item5);
													}
												}
											}
											else
											{
												flag2 = false;
											}
											item3.Dispose();
										}
										offset += OFFSET;
										num2++;
									}
									// Negating OFFSET once per pass leaves it at its entry value
									// after both passes, so every curve and boundary pair starts
									// on the same side with the same spacing. With OFFSET 4 the
									// first pass offsets by 4, 8, 12… and the second by -4, -8,
									// -12….
									OFFSET = 0.0 - OFFSET;
									offset = OFFSET;
								}
							}
						}
					}
					else
					{
						break;
					}
					ObjectIdCollection objectIdCollection2 = new ObjectIdCollection();
					double num6 = 0.0;
					double num7 = 0.0;
					double num8 = 0.0;
					if (ESTUDO)
					{
						foreach (ObjectId objectId5 in objectIdCollection)
						{
							// A failure on one line skips the rest of that line only. Markers
							// already made for it stay.
							try
							{
								Polyline polyline4 = transaction.GetObject(objectId5, OpenMode.ForRead) as Polyline;
								num8 += polyline4.Length;
								Point3dCollection point3dCollection2 = tinSurface.SampleElevations(objectId5);
								Point2dCollection point2dCollection3 = new Point2dCollection();
								Point2dCollection point2dCollection4 = new Point2dCollection();
								double num9 = 0.0;
								double num10 = 0.0;
								for (int num11 = 1; num11 < point3dCollection2.Count; num11++)
								{
									Point2d point2d = new Point2d(point3dCollection2[num11 - 1].X, point3dCollection2[num11 - 1].Y);
									Point2d point2d2 = new Point2d(point3dCollection2[num11].X, point3dCollection2[num11].Y);
									double z = point3dCollection2[num11 - 1].Z;
									double z2 = point3dCollection2[num11].Z;
									double distanceTo = point2d.GetDistanceTo(point2d2);
									// This is the grade in percent over one span between
									// consecutive samples, using horizontal distance only: a rise
									// of 0.3 over 10 gives 3. Two samples at the same XY give
									// infinity when their heights differ, which counts as steep.
									// When their heights are equal they give NaN, which fails both
									// tests and lands in the acceptable branch.
									double num12 = Math.Abs(z2 - z) / distanceTo * 100.0;
									// Above MAXSLOPE is steep, at or below MINSLOPE is flat, and
									// anything between is acceptable. When MINSLOPE equals
									// MAXSLOPE, a grade equal to both counts as flat.
									if (num12 > MAXSLOPE)
									{
										// A steep span closes any open flat run. That run is drawn
										// in cyan and counted only if its length reaches MINBAIXA;
										// shorter runs are dropped.
										if (point2dCollection4.Count > 0)
										{
											if (num10 >= MINBAIXA)
											{
												ObjectId objectId6 = PARALELISMO.CriaPolilinhaEsp(point2dCollection4, Autodesk.AutoCAD.Colors.Color.FromRgb(0, 255, 255), 0.5);
												polyline4 = (transaction.GetObject(objectId6, OpenMode.ForRead) as Polyline);
												// Problem lengths come from the created polylines,
												// not from the summed span distances.
												num7 += polyline4.Length;
												objectIdCollection2.Add(objectId6);
											}
											num10 = 0.0;
											point2dCollection4 = new Point2dCollection();
										}
										num9 += distanceTo;
										if (point2dCollection3.Count == 0)
										{
											Point2dCollection point2dCollection5 = new Point2dCollection();
											point2dCollection5.Add(point2d);
											point2dCollection5.Add(point2d2);
											point2dCollection3 = point2dCollection5;
										}
										else
										{
											point2dCollection3.Add(point2d2);
										}
									}
									else if (num12 <= MINSLOPE)
									{
										num10 += distanceTo;
										if (point2dCollection4.Count == 0)
										{
											Point2dCollection point2dCollection6 = new Point2dCollection();
											point2dCollection6.Add(point2d);
											point2dCollection6.Add(point2d2);
											point2dCollection4 = point2dCollection6;
										}
										else
										{
											point2dCollection4.Add(point2d2);
										}
										// A flat span closes any open steep run in the same way,
										// checked against MINALTA and drawn in red.
										if (point2dCollection3.Count > 0)
										{
											if (num9 >= MINALTA)
											{
												ObjectId objectId7 = PARALELISMO.CriaPolilinhaEsp(point2dCollection3, Autodesk.AutoCAD.Colors.Color.FromRgb(255, 0, 0), 0.5);
												polyline4 = (transaction.GetObject(objectId7, OpenMode.ForRead) as Polyline);
												num6 += polyline4.Length;
												objectIdCollection2.Add(objectId7);
											}
											num9 = 0.0;
											point2dCollection3 = new Point2dCollection();
										}
									}
									else
									{
										// An acceptable span closes both runs and resets both
										// lengths.
										if (point2dCollection4.Count > 0 && num10 >= MINBAIXA)
										{
											ObjectId objectId8 = PARALELISMO.CriaPolilinhaEsp(point2dCollection4, Autodesk.AutoCAD.Colors.Color.FromRgb(0, 255, 255), 0.5);
											polyline4 = (transaction.GetObject(objectId8, OpenMode.ForRead) as Polyline);
											num7 += polyline4.Length;
											objectIdCollection2.Add(objectId8);
										}
										if (point2dCollection3.Count > 0 && num9 >= MINALTA)
										{
											ObjectId objectId9 = PARALELISMO.CriaPolilinhaEsp(point2dCollection3, Autodesk.AutoCAD.Colors.Color.FromRgb(255, 0, 0), 0.5);
											polyline4 = (transaction.GetObject(objectId9, OpenMode.ForRead) as Polyline);
											num6 += polyline4.Length;
											objectIdCollection2.Add(objectId9);
										}
										num10 = 0.0;
										num9 = 0.0;
										point2dCollection4 = new Point2dCollection();
										point2dCollection3 = new Point2dCollection();
									}
								}
								if (point2dCollection4.Count > 0 && num10 >= MINBAIXA)
								{
									ObjectId objectId10 = PARALELISMO.CriaPolilinhaEsp(point2dCollection4, Autodesk.AutoCAD.Colors.Color.FromRgb(0, 255, 255), 0.5);
									polyline4 = (transaction.GetObject(objectId10, OpenMode.ForRead) as Polyline);
									num7 += polyline4.Length;
									objectIdCollection2.Add(objectId10);
								}
								if (point2dCollection3.Count > 0 && num9 >= MINALTA)
								{
									ObjectId objectId11 = PARALELISMO.CriaPolilinhaEsp(point2dCollection3, Autodesk.AutoCAD.Colors.Color.FromRgb(255, 0, 0), 0.5);
									polyline4 = (transaction.GetObject(objectId11, OpenMode.ForRead) as Polyline);
									num6 += polyline4.Length;
									objectIdCollection2.Add(objectId11);
								}
							}
							catch
							{
								editor.WriteMessage("\nNo se pudo evaluar una línea sobre la superficie.");
							}
						}
					}
					// Markers join the line list, so the erase at the start of the next pass
					// removes them together with the lines.
					foreach (ObjectId item6 in objectIdCollection2)
					{
						objectIdCollection.Add(item6);
					}
					System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
					transaction.Commit();
					transaction.Dispose();
					editor.UpdateScreen();
					flag = false;
					if (ESTUDO)
					{
						promptSelectionOptions.SingleOnly = false;
						// For example, a total of 1000 with 30 red and 20 cyan reports 50.00 m and
						// 5.00 %. With no lines the total is 0 and the percentage prints as NaN.
						promptSelectionOptions.MessageForAdding = "\nTotal: " + num8.ToString("0.00") + " metros\nProblemas: " + (num6 + num7).ToString("0.00") + " metros(" + ((num6 + num7) / num8 * 100.0).ToString("0.00") + " %)\nSeleccione las curvas a mantener, o [Enter] para mantener todas: ";
						filter = new SelectionFilter(values);
						acSSPrompt = editor.GetSelection(promptSelectionOptions, filter);
						System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
						bool flag3 = true;
						// Picked curves are removed from the list, so they survive the erase
						// below. Everything else, markers included, is erased, and the curve
						// prompt repeats.
						if (acSSPrompt.Status == PromptStatus.OK)
						{
							SelectionSet value3 = acSSPrompt.Value;
							for (int num13 = 0; num13 < value3.Count; num13++)
							{
								objectIdCollection.Remove(value3[num13].ObjectId);
							}
						}
						else
						{
							PromptKeywordOptions promptKeywordOptions = new PromptKeywordOptions("");
							promptKeywordOptions.Message = "\nMantener líneas? <No> ";
							promptKeywordOptions.Keywords.Add("Si");
							promptKeywordOptions.Keywords.Add("No");
							promptKeywordOptions.AllowNone = true;
							PromptResult keywords = editor.GetKeywords(promptKeywordOptions);
							string text = "N";
							text = keywords.StringResult.ToUpper();
							// Only S or SI keeps all lines, erases just the markers and ends the
							// loop. No, Enter or cancel leaves flag3 set, and everything is
							// erased.
							switch (text)
							{
								case "S":
								case "SI":
									flag3 = false;
									flag = true;
									transaction = database.TransactionManager.StartTransaction();
									transaction2 = transaction;
									try
									{
										foreach (ObjectId item7 in objectIdCollection2)
										{
											(transaction.GetObject(item7, OpenMode.ForWrite) as Polyline).Erase();
										}
										objectIdCollection2 = new ObjectIdCollection();
										transaction.Commit();
									}
									catch
									{
										transaction.Abort();
									}
									finally
									{
										if (transaction2 != null)
										{
											((IDisposable)transaction2).Dispose();
										}
									}
									break;
							}
						}
						if (flag3)
						{
							transaction = database.TransactionManager.StartTransaction();
							transaction2 = transaction;
							try
							{
								foreach (ObjectId item8 in objectIdCollection)
								{
									(transaction.GetObject(item8, OpenMode.ForWrite) as Polyline).Erase();
								}
								objectIdCollection = new ObjectIdCollection();
								transaction.Commit();
							}
							catch
							{
								transaction.Abort();
							}
							finally
							{
								if (transaction2 != null)
								{
									((IDisposable)transaction2).Dispose();
								}
							}
						}
					}
					else
					{
						// Without the study no markers exist, so the lines stay and the loop ends
						// after this pass.
						flag = true;
						transaction = database.TransactionManager.StartTransaction();
						transaction2 = transaction;
						try
						{
							foreach (ObjectId item9 in objectIdCollection2)
							{
								(transaction.GetObject(item9, OpenMode.ForWrite) as Polyline).Erase();
							}
							objectIdCollection2 = new ObjectIdCollection();
							transaction.Commit();
						}
						catch
						{
							transaction.Abort();
						}
						finally
						{
							if (transaction2 != null)
							{
								((IDisposable)transaction2).Dispose();
							}
						}
					}
					continue;
				}
				catch
				{
					// Abort rolls back this pass's lines and flattening, and the loop asks for a
					// curve again.
					System.Windows.Forms.MessageBox.Show("Erro");
					transaction.Abort();
					continue;
				}
				finally
				{
					if (transaction2 != null)
					{
						((IDisposable)transaction2).Dispose();
					}
				}
			}
		}

		/// <summary>
		/// The dialog is hidden before running so the drawing can take picks. The control values
		/// are still readable after Close because Close does not dispose a modal form.
		/// </summary>
		private void button1_Click(object sender, EventArgs e)
		{
			base.DialogResult = DialogResult.OK;
			Hide();
			Close();
			double minSlope = Convert.ToDouble(nrMin.Value);
			double maxSlope = Convert.ToDouble(nrMax.Value);
			double oFFSET = Convert.ToDouble(nrEspaco.Value);
			double mINALTA = Convert.ToDouble(nrAlta.Value);
			double mINBAIXA = Convert.ToDouble(nrBaixa.Value);
			AvaliaSlopes(minSlope, maxSlope, oFFSET, mINALTA, mINBAIXA, true);
		}

		/// <summary>
		/// Esc without modifiers cancels the dialog. The form has no control box.
		/// </summary>
		protected override bool ProcessDialogKey(Keys keyData)
		{
			if (Control.ModifierKeys == Keys.None && keyData == Keys.Escape)
			{
				base.DialogResult = DialogResult.Cancel;
				Close();
			}
			return base.ProcessDialogKey(keyData);
		}

		/// <summary>
		/// Spacing starts from CAN_EIXOS, then DEFAULT.SLA overrides all five values when readable.
		/// Errors are ignored, so fields set before the failure keep their new values.
		/// </summary>
		private void AVADECLIVIDADES_Load(object sender, EventArgs e)
		{
			// This runs outside the try. A CAN_EIXOS value beyond nrEspaco's Minimum or Maximum
			// is held to the nearest limit.
			double num = Convert.ToDouble(Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.GetLispSymbol("CAN_EIXOS").ToString());
			nrEspaco.Value = Math.Min(nrEspaco.Maximum, Math.Max(nrEspaco.Minimum, Convert.ToDecimal(num)));
			try
			{
				using (StreamReader streamReader = new StreamReader("c:\\teltano\\agrocad\\config\\SLA\\DEFAULT.SLA"))
				{
					// The file holds one line of five ';' fields: min;max;alta;baixa;espaco, in
					// the current culture, so a comma decimal separator does not clash with ';'.
					// Setting nrMin first may push nrMax up through its handler; the next line
					// then sets nrMax to the value read.
					string[] array = streamReader.ReadLine().Split(';');
					nrMin.Value = Convert.ToDecimal(array[0]);
					nrMax.Value = Convert.ToDecimal(array[1]);
					nrAlta.Value = Convert.ToDecimal(array[2]);
					nrBaixa.Value = Convert.ToDecimal(array[3]);
					nrEspaco.Value = Convert.ToDecimal(array[4]);
				}
			}
			catch
			{
			}
		}

		private void button2_Click(object sender, EventArgs e)
		{
			base.DialogResult = DialogResult.Cancel;
		}

		private void nrMin_ValueChanged(object sender, EventArgs e)
		{
			// Keeps min ≤ max. The other handler then finds its condition already met, so the pair
			// does not loop.
			if (nrMin.Value > nrMax.Value)
			{
				nrMax.Value = nrMin.Value;
			}
		}

		private void nrMax_ValueChanged(object sender, EventArgs e)
		{
			if (nrMax.Value < nrMin.Value)
			{
				nrMin.Value = nrMax.Value;
			}
		}

		private void button1_Click_1(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Writes the same one-line format that Load and btnCarregar read. A cancelled dialog
		/// leaves FileName empty, and nothing is written. Write errors are ignored.
		/// </summary>
		private void btnSalvar_Click(object sender, EventArgs e)
		{
			string text = "";
			text += nrMin.Value.ToString("0.00");
			text = text + ";" + nrMax.Value.ToString("0.00");
			text = text + ";" + nrAlta.Value.ToString("0.00");
			text = text + ";" + nrBaixa.Value.ToString("0.00");
			text = text + ";" + nrEspaco.Value.ToString("0.00");
			SaveFileDialog saveFileDialog = new SaveFileDialog();
			saveFileDialog.Filter = "Parâmetros de Declividade|*.SLA";
			saveFileDialog.Title = "Salvar Parâmetros";
			saveFileDialog.InitialDirectory = "c:\\teltano\\agrocad\\config\\SLA";
			saveFileDialog.ShowDialog();
			if (!(saveFileDialog.FileName == ""))
			{
				try
				{
					using (StreamWriter streamWriter = new StreamWriter(saveFileDialog.FileName))
					{
						streamWriter.Write(text);
					}
				}
				catch
				{
				}
			}
		}

		private void btnCarregar_Click(object sender, EventArgs e)
		{
			OpenFileDialog openFileDialog = new OpenFileDialog();
			openFileDialog.Title = "Carregar Parâmetros de Declividade";
			openFileDialog.Filter = "Parâmetros de Declividade|*.SLA";
			openFileDialog.InitialDirectory = "C:\\teltano\\agrocad\\config\\sla";
			if (openFileDialog.ShowDialog() != DialogResult.OK)
			{
				return;
			}
			try
			{
				using (StreamReader streamReader = new StreamReader(openFileDialog.FileName))
				{
					string[] array = streamReader.ReadLine().Split(';');
					nrMin.Value = Convert.ToDecimal(array[0]);
					nrMax.Value = Convert.ToDecimal(array[1]);
					nrAlta.Value = Convert.ToDecimal(array[2]);
					nrBaixa.Value = Convert.ToDecimal(array[3]);
					nrEspaco.Value = Convert.ToDecimal(array[4]);
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Overwrites DEFAULT.SLA with the current values, which the next Load applies.
		/// </summary>
		private void btnPadrao_Click(object sender, EventArgs e)
		{
			string text = "";
			text += nrMin.Value.ToString("0.00");
			text = text + ";" + nrMax.Value.ToString("0.00");
			text = text + ";" + nrAlta.Value.ToString("0.00");
			text = text + ";" + nrBaixa.Value.ToString("0.00");
			text = text + ";" + nrEspaco.Value.ToString("0.00");
			try
			{
				using (StreamWriter streamWriter = new StreamWriter("c:\\teltano\\agrocad\\config\\SLA\\DEFAULT.SLA"))
				{
					streamWriter.Write(text);
				}
			}
			catch
			{
			}
		}

		private void btnAtualizar_Click(object sender, EventArgs e)
		{
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.nrMin = new System.Windows.Forms.NumericUpDown();
			this.lblMin = new System.Windows.Forms.Label();
			this.lblMax = new System.Windows.Forms.Label();
			this.nrMax = new System.Windows.Forms.NumericUpDown();
			this.grpDeclividade = new System.Windows.Forms.GroupBox();
			this.nrAlta = new System.Windows.Forms.NumericUpDown();
			this.lblEspaco = new System.Windows.Forms.Label();
			this.nrEspaco = new System.Windows.Forms.NumericUpDown();
			this.grpMarkers = new System.Windows.Forms.GroupBox();
			this.lblErrBaixas = new System.Windows.Forms.Label();
			this.pctCyan = new System.Windows.Forms.PictureBox();
			this.lblErrAltas = new System.Windows.Forms.Label();
			this.pctRed = new System.Windows.Forms.PictureBox();
			this.btnExecutar = new System.Windows.Forms.Button();
			this.btnSair = new System.Windows.Forms.Button();
			this.nrBaixa = new System.Windows.Forms.NumericUpDown();
			this.grpLargo = new System.Windows.Forms.GroupBox();
			this.lblBaixa = new System.Windows.Forms.Label();
			this.lblAlta = new System.Windows.Forms.Label();
			this.grpParametros = new System.Windows.Forms.GroupBox();
			this.btnCarregar = new System.Windows.Forms.Button();
			this.btnPadrao = new System.Windows.Forms.Button();
			this.btnSalvar = new System.Windows.Forms.Button();
			this.panel1 = new System.Windows.Forms.Panel();
			((System.ComponentModel.ISupportInitialize)this.nrMin).BeginInit();
			((System.ComponentModel.ISupportInitialize)this.nrMax).BeginInit();
			this.grpDeclividade.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)this.nrAlta).BeginInit();
			((System.ComponentModel.ISupportInitialize)this.nrEspaco).BeginInit();
			this.grpMarkers.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)this.pctCyan).BeginInit();
			((System.ComponentModel.ISupportInitialize)this.pctRed).BeginInit();
			((System.ComponentModel.ISupportInitialize)this.nrBaixa).BeginInit();
			this.grpLargo.SuspendLayout();
			this.grpParametros.SuspendLayout();
			this.panel1.SuspendLayout();
			base.SuspendLayout();
			this.nrMin.DecimalPlaces = 2;
			this.nrMin.Increment = new decimal(new int[4] { 5, 0, 0, 131072 });
			this.nrMin.Location = new System.Drawing.Point(100, 39);
			this.nrMin.Margin = new System.Windows.Forms.Padding(4);
			this.nrMin.Maximum = new decimal(new int[4] { 75, 0, 0, 0 });
			this.nrMin.Name = "nrMin";
			this.nrMin.Size = new System.Drawing.Size(98, 28);
			this.nrMin.TabIndex = 0;
			this.nrMin.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.nrMin.ValueChanged += new System.EventHandler(nrMin_ValueChanged);
			this.lblMin.AutoSize = true;
			this.lblMin.Location = new System.Drawing.Point(27, 41);
			this.lblMin.Name = "lblMin";
			this.lblMin.Size = new System.Drawing.Size(66, 22);
			this.lblMin.TabIndex = 1;
			this.lblMin.Text = "Mínimo";
			this.lblMax.AutoSize = true;
			this.lblMax.Location = new System.Drawing.Point(246, 41);
			this.lblMax.Name = "lblMax";
			this.lblMax.Size = new System.Drawing.Size(71, 22);
			this.lblMax.TabIndex = 3;
			this.lblMax.Text = "Máximo";
			this.nrMax.DecimalPlaces = 2;
			this.nrMax.Increment = new decimal(new int[4] { 5, 0, 0, 131072 });
			this.nrMax.Location = new System.Drawing.Point(324, 39);
			this.nrMax.Margin = new System.Windows.Forms.Padding(4);
			this.nrMax.Maximum = new decimal(new int[4] { 75, 0, 0, 0 });
			this.nrMax.Name = "nrMax";
			this.nrMax.Size = new System.Drawing.Size(98, 28);
			this.nrMax.TabIndex = 2;
			this.nrMax.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.nrMax.Value = new decimal(new int[4] { 2, 0, 0, 0 });
			this.nrMax.ValueChanged += new System.EventHandler(nrMax_ValueChanged);
			this.grpDeclividade.Controls.Add(this.nrMin);
			this.grpDeclividade.Controls.Add(this.lblMax);
			this.grpDeclividade.Controls.Add(this.lblMin);
			this.grpDeclividade.Controls.Add(this.nrMax);
			this.grpDeclividade.Location = new System.Drawing.Point(11, 123);
			this.grpDeclividade.Name = "grpDeclividade";
			this.grpDeclividade.Size = new System.Drawing.Size(456, 91);
			this.grpDeclividade.TabIndex = 4;
			this.grpDeclividade.TabStop = false;
			this.grpDeclividade.Text = "Pendiente Aceptable (%)";
			this.nrAlta.DecimalPlaces = 2;
			this.nrAlta.Increment = new decimal(new int[4] { 1, 0, 0, 65536 });
			this.nrAlta.Location = new System.Drawing.Point(115, 44);
			this.nrAlta.Margin = new System.Windows.Forms.Padding(4);
			this.nrAlta.Name = "nrAlta";
			this.nrAlta.Size = new System.Drawing.Size(98, 28);
			this.nrAlta.TabIndex = 8;
			this.nrAlta.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.lblEspaco.AutoSize = true;
			this.lblEspaco.Location = new System.Drawing.Point(36, 458);
			this.lblEspaco.Name = "lblEspaco";
			this.lblEspaco.Size = new System.Drawing.Size(229, 22);
			this.lblEspaco.TabIndex = 5;
			this.lblEspaco.Text = "Espaciado entre Líneas (m)";
			this.nrEspaco.DecimalPlaces = 2;
			this.nrEspaco.Increment = new decimal(new int[4] { 25, 0, 0, 131072 });
			this.nrEspaco.Location = new System.Drawing.Point(287, 456);
			this.nrEspaco.Margin = new System.Windows.Forms.Padding(4);
			this.nrEspaco.Minimum = new decimal(new int[4] { 5, 0, 0, 65536 });
			this.nrEspaco.Name = "nrEspaco";
			this.nrEspaco.Size = new System.Drawing.Size(98, 28);
			this.nrEspaco.TabIndex = 6;
			this.nrEspaco.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.nrEspaco.Value = new decimal(new int[4] { 4, 0, 0, 0 });
			this.grpMarkers.Controls.Add(this.lblErrBaixas);
			this.grpMarkers.Controls.Add(this.pctCyan);
			this.grpMarkers.Controls.Add(this.lblErrAltas);
			this.grpMarkers.Controls.Add(this.pctRed);
			this.grpMarkers.Location = new System.Drawing.Point(11, 351);
			this.grpMarkers.Name = "grpMarkers";
			this.grpMarkers.Size = new System.Drawing.Size(456, 89);
			this.grpMarkers.TabIndex = 9;
			this.grpMarkers.TabStop = false;
			this.grpMarkers.Text = "Marcadores de Problemas en Pendientes";
			this.lblErrBaixas.AutoSize = true;
			this.lblErrBaixas.Location = new System.Drawing.Point(341, 39);
			this.lblErrBaixas.Name = "lblErrBaixas";
			this.lblErrBaixas.Size = new System.Drawing.Size(93, 22);
			this.lblErrBaixas.TabIndex = 8;
			this.lblErrBaixas.Text = "Muy Bajas";
			this.pctCyan.BackColor = System.Drawing.Color.Cyan;
			this.pctCyan.Location = new System.Drawing.Point(237, 39);
			this.pctCyan.Name = "pctCyan";
			this.pctCyan.Size = new System.Drawing.Size(98, 22);
			this.pctCyan.TabIndex = 7;
			this.pctCyan.TabStop = false;
			this.lblErrAltas.AutoSize = true;
			this.lblErrAltas.Location = new System.Drawing.Point(129, 39);
			this.lblErrAltas.Name = "lblErrAltas";
			this.lblErrAltas.Size = new System.Drawing.Size(88, 22);
			this.lblErrAltas.TabIndex = 6;
			this.lblErrAltas.Text = "Muy Altas";
			this.pctRed.BackColor = System.Drawing.Color.Red;
			this.pctRed.Location = new System.Drawing.Point(25, 39);
			this.pctRed.Name = "pctRed";
			this.pctRed.Size = new System.Drawing.Size(98, 22);
			this.pctRed.TabIndex = 0;
			this.pctRed.TabStop = false;
			this.btnExecutar.Location = new System.Drawing.Point(14, 509);
			this.btnExecutar.Name = "btnExecutar";
			this.btnExecutar.Size = new System.Drawing.Size(337, 49);
			this.btnExecutar.TabIndex = 10;
			this.btnExecutar.Text = "Ejecutar Análisis";
			this.btnExecutar.UseVisualStyleBackColor = true;
			this.btnExecutar.Click += new System.EventHandler(button1_Click);
			this.btnSair.Location = new System.Drawing.Point(357, 509);
			this.btnSair.Name = "btnSair";
			this.btnSair.Size = new System.Drawing.Size(110, 49);
			this.btnSair.TabIndex = 11;
			this.btnSair.Text = "Salir";
			this.btnSair.UseVisualStyleBackColor = true;
			this.btnSair.Click += new System.EventHandler(button2_Click);
			this.nrBaixa.DecimalPlaces = 2;
			this.nrBaixa.Increment = new decimal(new int[4] { 1, 0, 0, 65536 });
			this.nrBaixa.Location = new System.Drawing.Point(336, 44);
			this.nrBaixa.Margin = new System.Windows.Forms.Padding(4);
			this.nrBaixa.Name = "nrBaixa";
			this.nrBaixa.Size = new System.Drawing.Size(98, 28);
			this.nrBaixa.TabIndex = 10;
			this.nrBaixa.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.grpLargo.Controls.Add(this.lblBaixa);
			this.grpLargo.Controls.Add(this.lblAlta);
			this.grpLargo.Controls.Add(this.nrBaixa);
			this.grpLargo.Controls.Add(this.nrAlta);
			this.grpLargo.Location = new System.Drawing.Point(11, 229);
			this.grpLargo.Name = "grpLargo";
			this.grpLargo.Size = new System.Drawing.Size(456, 97);
			this.grpLargo.TabIndex = 12;
			this.grpLargo.TabStop = false;
			this.grpLargo.Text = "Largo Contínuo Máximo Aceptable (m)";
			this.lblBaixa.AutoSize = true;
			this.lblBaixa.Location = new System.Drawing.Point(243, 46);
			this.lblBaixa.Name = "lblBaixa";
			this.lblBaixa.Size = new System.Drawing.Size(73, 22);
			this.lblBaixa.TabIndex = 14;
			this.lblBaixa.Text = "En Baja";
			this.lblAlta.AutoSize = true;
			this.lblAlta.Location = new System.Drawing.Point(27, 46);
			this.lblAlta.Name = "lblAlta";
			this.lblAlta.Size = new System.Drawing.Size(72, 22);
			this.lblAlta.TabIndex = 13;
			this.lblAlta.Text = "Em Alta";
			this.grpParametros.Controls.Add(this.btnCarregar);
			this.grpParametros.Controls.Add(this.btnPadrao);
			this.grpParametros.Controls.Add(this.btnSalvar);
			this.grpParametros.Location = new System.Drawing.Point(11, 16);
			this.grpParametros.Name = "grpParametros";
			this.grpParametros.Size = new System.Drawing.Size(456, 86);
			this.grpParametros.TabIndex = 15;
			this.grpParametros.TabStop = false;
			this.grpParametros.Text = "Parâmetros";
			this.btnCarregar.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.2f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.btnCarregar.Location = new System.Drawing.Point(143, 33);
			this.btnCarregar.Name = "btnCarregar";
			this.btnCarregar.Size = new System.Drawing.Size(119, 36);
			this.btnCarregar.TabIndex = 17;
			this.btnCarregar.Text = "Cargar...";
			this.btnCarregar.UseVisualStyleBackColor = true;
			this.btnCarregar.Click += new System.EventHandler(btnCarregar_Click);
			this.btnPadrao.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.2f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.btnPadrao.Location = new System.Drawing.Point(268, 33);
			this.btnPadrao.Name = "btnPadrao";
			this.btnPadrao.Size = new System.Drawing.Size(166, 36);
			this.btnPadrao.TabIndex = 16;
			this.btnPadrao.Text = "Hacer por Defecto";
			this.btnPadrao.UseVisualStyleBackColor = true;
			this.btnPadrao.Click += new System.EventHandler(btnPadrao_Click);
			this.btnSalvar.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.2f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.btnSalvar.Location = new System.Drawing.Point(25, 33);
			this.btnSalvar.Name = "btnSalvar";
			this.btnSalvar.Size = new System.Drawing.Size(112, 36);
			this.btnSalvar.TabIndex = 15;
			this.btnSalvar.Text = "Guardar...";
			this.btnSalvar.UseVisualStyleBackColor = true;
			this.btnSalvar.Click += new System.EventHandler(btnSalvar_Click);
			this.panel1.Controls.Add(this.grpParametros);
			this.panel1.Controls.Add(this.grpLargo);
			this.panel1.Controls.Add(this.btnSair);
			this.panel1.Controls.Add(this.btnExecutar);
			this.panel1.Controls.Add(this.grpMarkers);
			this.panel1.Controls.Add(this.nrEspaco);
			this.panel1.Controls.Add(this.lblEspaco);
			this.panel1.Controls.Add(this.grpDeclividade);
			this.panel1.Location = new System.Drawing.Point(1, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(492, 586);
			this.panel1.TabIndex = 16;
			this.AutoScaleDimensions = new System.Drawing.SizeF(120f, 120f);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoSize = true;
			this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.ClientSize = new System.Drawing.Size(493, 583);
			this.ControlBox = false;
			base.Controls.Add(this.panel1);
			this.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.8f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Margin = new System.Windows.Forms.Padding(4);
			base.Name = "AVADECLIVIDADES";
			this.Text = "Análisis de Pendientes";
			base.Load += new System.EventHandler(AVADECLIVIDADES_Load);
			((System.ComponentModel.ISupportInitialize)this.nrMin).EndInit();
			((System.ComponentModel.ISupportInitialize)this.nrMax).EndInit();
			this.grpDeclividade.ResumeLayout(false);
			this.grpDeclividade.PerformLayout();
			((System.ComponentModel.ISupportInitialize)this.nrAlta).EndInit();
			((System.ComponentModel.ISupportInitialize)this.nrEspaco).EndInit();
			this.grpMarkers.ResumeLayout(false);
			this.grpMarkers.PerformLayout();
			((System.ComponentModel.ISupportInitialize)this.pctCyan).EndInit();
			((System.ComponentModel.ISupportInitialize)this.pctRed).EndInit();
			((System.ComponentModel.ISupportInitialize)this.nrBaixa).EndInit();
			this.grpLargo.ResumeLayout(false);
			this.grpLargo.PerformLayout();
			this.grpParametros.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			base.ResumeLayout(false);
		}
	}
}
