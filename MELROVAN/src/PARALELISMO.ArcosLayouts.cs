/*
 * Replaces the curved geometry picked in a drawing with straight-segment polylines, and sets up
 * one paper layout per tagged field group. ARC2RETA reads a minimum angle from a LISP symbol,
 * splits arcs, circles and the arc segments of polylines into points, erases each source entity
 * and draws a new polyline on the same layer and colour. laycft_statistics groups entities by the
 * first three '#'-separated parts of their AGKEXPORT xdata. It returns a key list and an id list
 * that share the same indexes. monta_lay_cft needs those two lists, plus statistics in the same
 * order, to build a layout and layer for each key, move the group onto it, zoom its viewport to
 * the group's bounds and place a table; Zoom does the view maths.
 */
using Autodesk.AutoCAD.Runtime;
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using System.Windows.Forms;
using System.Linq;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;
using System.Drawing;
using AGK_Translation_Loader;



namespace MELROVAN
{
    public partial class PARALELISMO : Form
    {
		[CommandMethod("K4R32R3")]
		public static void ARC2RETA()
        {

				Document acDoc = Application.DocumentManager.MdiActiveDocument;
				Editor ed = acDoc.Editor;
				Database db = acDoc.Database;
				double skipangle;
				// A_ANGMIN is read as degrees; every step below divides a span in degrees by it to
				// get the number of segments.
				skipangle = Convert.ToDouble(acDoc.GetLispSymbol("A_ANGMIN"));
				if (skipangle == 0)
					return;
				TypedValue[] filList = new TypedValue[5] { new TypedValue(-4, "<OR"), new TypedValue(0, "ARC"), new TypedValue(0, "CIRCLE"), new TypedValue(0, "LWPOLYLINE"), new TypedValue(-4, "OR>") };
				SelectionFilter filter = new SelectionFilter(filList);

				acSSPrompt = ed.GetSelection(filter);

				if (acSSPrompt.Status == PromptStatus.OK)
				{
					SelectionSet acSSet = acSSPrompt.Value;
					using (Transaction tr = db.TransactionManager.StartTransaction())
					{
						try
						{
							for (int i = 0; i < acSSet.Count; i++)
							{
								List<Point2d> pts = new List<Point2d>();
								ObjectId Id = acSSet.GetObjectIds()[i];
								DBObject ObjBase = tr.GetObject(Id, OpenMode.ForWrite);

								// The type is matched by its exact full name, so only plain Arc
								// objects take this branch, not types derived from it.
								if (ObjBase.GetType().ToString() == "Autodesk.AutoCAD.DatabaseServices.Arc")
								{


									Point2dCollection acPts2dColl = new Point2dCollection();
								 
									Arc arc = ObjBase as Arc;
									double startAng = arc.StartAngle;
									double endAng = arc.EndAngle;
									double angDiff = arc.TotalAngle;
								 
									if (arc != null)
									{

									 
										string layer = arc.Layer;

										Point3d cen = arc.Center;

										double rad = arc.Radius;
										
										// Number of whole steps that fit in the arc. For example,
										// a 90° arc (TotalAngle π/2) with skipangle 10 gives
										// trunc(9.0) = 9 steps of π/18 each, and the loop below
										// adds 10 points from the start angle to the end angle.
										double twoPiangle = (Math.Truncate(((angDiff / Math.PI) * 180 / skipangle)));
										double aux = (angDiff / twoPiangle);
										for (int j = 0; j <= (twoPiangle); j++)
										{
											acPts2dColl.Add(PolarPoints(new Point2d(cen.X, cen.Y), startAng + aux*j, rad));
										}
									
									}
									// The source is replaced only when at least two points were
									// built, so a real segment exists.
									if (acPts2dColl.Count > 1)
									{
										arc.Erase();
										CriaPlineLayerCorEsp(acPts2dColl, arc.Layer, arc.Color, 0.0);
									}

								}

								
								if (ObjBase.GetType().ToString() == "Autodesk.AutoCAD.DatabaseServices.Circle")
								{


									Point2dCollection acPts2dColl = new Point2dCollection();

									Circle circ = ObjBase as Circle;



									if (circ != null)
									{


										string layer = circ.Layer;

										Point3d cen = circ.Center;

										double rad = circ.Radius;

										// The span is always a full turn, so 360/skipangle steps
										// are taken. With skipangle 10 that is 36 steps, and j =
										// 36 lands back on angle 0, which closes the ring with a
										// repeat of the first point.
										double twoPiangle = (Math.Truncate(((2 * Math.PI / Math.PI) * 180 / skipangle)));
										double aux = ((2*Math.PI) / twoPiangle);

										for (int j = 0; j <= (twoPiangle); j++)
										{
											acPts2dColl.Add(PolarPoints(new Point2d(cen.X, cen.Y), aux*j, rad));
										}

									}
									if (acPts2dColl.Count > 1)
									{
										circ.Erase();
										CriaPlineLayerCorEsp(acPts2dColl, circ.Layer, circ.Color, 0.0);
									}

								}

								if (ObjBase.GetType().ToString() == "Autodesk.AutoCAD.DatabaseServices.Polyline")
								{
									Polyline poly = ObjBase as Polyline;
									
									Point2dCollection acPts2dColl = new Point2dCollection();
									if (poly != null)
									{
										for (int j = 0; j < poly.NumberOfVertices; j++)
										{
											if (poly.GetSegmentType(j) == SegmentType.Arc)
											{
												CircularArc2d arc = poly.GetArcSegment2dAt(j);

												double d2pi = 2 * Math.PI * arc.Radius;
												// cVC is the arc length that skipangle degrees span
												// on a full circle of this radius. For example,
												// radius 10 and skipangle 10 give 62.83/360*10 ≈
												// 1.745.
												double cVC = (d2pi / 360) * skipangle;
												
												//para armazenar quantos vértices estarão presentes entre o start e o end point 
												int nVC = Convert.ToInt32(Math.Truncate(arc.GetInterval().Length * arc.Radius / cVC));
												// At least one sample step is kept, so short arcs
												// still give their two end points.
												if (nVC == 0)
													nVC = 1;

											   

												if (arc != null)
												{
													//adicionando vertices entre o start e o end
													List<Point2d> local = arc.GetSamplePoints(nVC).ToList();
													if (pts.Count > 0)
													{
														// The sample's first point usually repeats the
														// vertex already collected; it is dropped when it
														// lies within 0.01 of it.
														if (pts.Last().GetDistanceTo(local[0]) < 0.01)
														{
															local.RemoveAt(0);
														}
													}
														pts.AddRange(local);
												   
												}
											}
											else
											{
												Point2d novos = poly.GetPoint2dAt(j);
												if (pts.Count > 0)
												{

													// Straight-segment vertices closer than 0.01 to the
													// previous collected point are skipped, so joins
													// with a preceding arc sample are not doubled.
													if (pts.Last().GetDistanceTo(novos) > 0.01)
														pts.Add(poly.GetPoint2dAt(j));
												}
												else
													pts.Add(poly.GetPoint2dAt(j));
											}
											
										}
										// The end point is always appended, because the loop adds
										// only start vertices for straight segments; any repeat is
										// removed by the 0.001 filter below.
										pts.Add(new Point2d(poly.EndPoint.X, poly.EndPoint.Y));
										
									}
									foreach (Point2d item in pts)
									{
										acPts2dColl.Add(item);
									}

									Autodesk.AutoCAD.Colors.Color cor = poly.Color;

									if (pts.Count > 1)
									{
										poly.Erase();
										
										Point2dCollection pts3 = new Point2dCollection();
										pts3.Add(acPts2dColl[0]);
										// pts2 and pts3 are the same collection. Each point is
										// kept when it is more than 0.001 from the point before it
										// in acPts2dColl, not from the last point kept.
										Point2dCollection pts2 = pts3;
										for (int j = 1; j < (acPts2dColl.Count); j++)
										{
											if (acPts2dColl[j - 1].GetDistanceTo(acPts2dColl[j]) > 0.001)
											{
												pts2.Add(acPts2dColl[j]);
											}
										}

										acPts2dColl = pts2;
										
										// The new polyline takes the source's layer, colour and
										// constant width.
										CriaPlineLayerCorEsp(acPts2dColl, poly.Layer, poly.Color, poly.ConstantWidth);

									}
								}
						
								
							}
							// All replacements are committed together; an AutoCAD runtime
							// exception shows its message and aborts the whole batch instead.
							tr.Commit();
							
										}
						catch (Autodesk.AutoCAD.Runtime.Exception ex)
						{
							MessageBox.Show(ex.Message.ToString());
							tr.Abort();
							}


					}
				}
			System.Windows.Forms.Cursor.Current = Cursors.Default;

		}


		public static (List<string>, List<List<ObjectId>>) laycft_statistics(SelectionSet acSSet)
		{

			Document acDoc = Application.DocumentManager.MdiActiveDocument;
			Database db = acDoc.Database;
			Editor ed = acDoc.Editor;
			List<string> LCFT = new List<string>();
			List<List<ObjectId>> LOIDS = new List<List<ObjectId>>();

			using (Transaction tr = db.TransactionManager.StartTransaction())
			{
				try
				{

					// Both application names are registered so that xdata under them can be read
					// and written in this drawing.
					RegAppTable regAppTbl = (RegAppTable)tr.GetObject(db.RegAppTableId, OpenMode.ForRead);

					//cria AGKEXPORT no RegApp Table
					if (!regAppTbl.Has("AGKEXPORT"))
					{
						regAppTbl.UpgradeOpen();
						RegAppTableRecord tabrec = new RegAppTableRecord();
						tabrec.Name = "AGKEXPORT";
						regAppTbl.Add(tabrec);
						tr.AddNewlyCreatedDBObject(tabrec, true);
					}


					//cria AGKDATA no RegApp Table se não existir
					if (!regAppTbl.Has("AGKDATA"))
					{
						regAppTbl.UpgradeOpen();
						RegAppTableRecord tabrec = new RegAppTableRecord();
						tabrec.Name = "AGKDATA";
						regAppTbl.Add(tabrec);
						tr.AddNewlyCreatedDBObject(tabrec, true);
					}



					for (int i = 0; i < acSSet.Count; i++)
					{
						ObjectId Id = acSSet[i].ObjectId;
						// Get the current entity
						Entity ent = tr.GetObject(Id, OpenMode.ForWrite) as Entity;

						string xdataAdd = "";


						if (ent != null)
						{
							//retorna o xdata AGKEXPORT
							//que armazena a informação do talhão e fazenda
							ResultBuffer rb = ent.GetXDataForApplication("AGKEXPORT");
							// Entities without AGKEXPORT xdata are not grouped.
							if (rb != null)
							{
								foreach (TypedValue tv in rb)
								{
									if (tv.TypeCode == 1000) //String	
									{
										// When there are several 1000 (string) values, the last
										// one wins.
										xdataAdd = tv.Value.ToString();
									}
								}
								rb.Dispose();


								string[] camfaztalh = xdataAdd.Split('#');

								string xdatafind = "";
								if (camfaztalh.Length > 2)
								{
									// The key is the first three parts, upper-cased, so case
									// differences merge. For example, "Farm#a#12#x" gives
									// "FARM#A#12". Strings with fewer than three parts are
									// skipped.
									xdatafind = camfaztalh[0].ToUpper() + "#" + camfaztalh[1].ToUpper() + "#" + camfaztalh[2].ToUpper();
									if (!LCFT.Contains(xdatafind))
									{
										LCFT.Add(xdatafind);
										LOIDS.Add(new List<ObjectId>() { ent.ObjectId });

									}
									else
									{


										// LCFT and LOIDS are parallel: the key at index j owns the
										// id list LOIDS[j].
										int j = LCFT.IndexOf(xdatafind);
										LOIDS[j].Add(ent.ObjectId);

									}
								}

							}
						}
					}

					tr.Commit();
				}
				catch (System.Exception e)
				{
					// On failure the lists are still returned with whatever was grouped before the
					// error.
					tr.Abort();
				}
			}

			return (LCFT, LOIDS);

		}

		/// <summary>
		/// LCFTU, LOIDS and LSTAT must share their indexes; group i uses key LCFTU[i], ids LOIDS[i]
		/// and statistics LSTAT[i].
		/// </summary>
		public static void monta_lay_cft(List<string> LCFTU, List<List<ObjectId>> LOIDS, List<List<List<string>>> LSTAT)
		{

			Document acDoc = Application.DocumentManager.MdiActiveDocument;
			Database db = acDoc.Database;
			Editor ed = acDoc.Editor;
			using (Transaction tr = db.TransactionManager.StartTransaction())
			{
				try
				{
					foreach (string layer in LCFTU)
					{
						// Each key names a layout imported from the STATISTICS template, which is
						// made current by name further down.
						ImportLayout("STATISTICS", @"C:\teltano\agrocad\config\template-sts.dwg", layer);

					}

					foreach (string layer in LCFTU)
					{
						//monta a camada da fazenda através de toda selecao
						//criacamada
						CriaLayer(layer, 7);
					}
					List<List<Point3d>> vports = new List<List<Point3d>>();
					for (int i = 0; i < LOIDS.Count; i++)
					{
						SelectionSet tset = SelectionSet.FromObjectIds(LOIDS[i].ToArray());
						// The bounds start at opposite extremes, so the first entity's extents
						// replace them and later ones only widen the box.
						double sminx = double.MaxValue;
						double sminy = double.MaxValue;
						double smaxx = double.MinValue;
						double smaxy = double.MinValue;
						ObjectIdCollection obsetb = new ObjectIdCollection();
						for (int j = 0; j < LOIDS[i].Count; j++)
						{
							Entity entity = tr.GetObject(LOIDS[i][j], OpenMode.ForWrite) as Entity;
							// Moving every member onto its key's layer lets TurnLayerOnVP work on
							// the group as one layer.
							entity.Layer = LCFTU[i];
							Extents3d ext = entity.GeometricExtents;
							if (ext.MinPoint.X < sminx)
								sminx = ext.MinPoint.X;
							if (ext.MinPoint.Y < sminy)
								sminy = ext.MinPoint.Y;
							if (ext.MaxPoint.X > smaxx)
								smaxx = ext.MaxPoint.X;
							if (ext.MaxPoint.Y > smaxy)
								smaxy = ext.MaxPoint.Y;

							obsetb.Add(LOIDS[i][j]);

						}
						// One entry is added per group, so vports[i] always belongs to group i.
						vports.Add(new List<Point3d>() { new Point3d(sminx, sminy, 0.0), new Point3d(smaxx, smaxy, 0.0) });
						LayoutManager.Current.CurrentLayout = LCFTU[i];
						// Switching into model space inside the layout makes the following zoom
						// act on its viewport.
						ed.SwitchToModelSpace();

						TurnLayerOnVP(LCFTU, i);

						Point3d P1 = vports[i][0];
						Point3d P2 = vports[i][1];
						Point3d pCenter = new Point3d();

						// pCenter is the origin, so Zoom fits the box itself instead of centring
						// on a point.
						Zoom(P1, P2, pCenter, 1.0);

						//volta paraa área de desenho
						ed.SwitchToPaperSpace();
						STATISTICS.CriaTabStats(I18n.TXT("@STATISTICS_string66"), LSTAT[i],
							new Point3d(200, 170, 0.0), 3.0, 1.0, BlockTableRecord.PaperSpace);


					}


					tr.Commit();

				}
				catch (System.Exception e)
				{
					MessageBox.Show(e.Message);
					tr.Abort();
				}



			}
		}

		private static void Zoom(Point3d pMin, Point3d pMax, Point3d pCenter, double dFactor)
		{
			Document doc = Application.DocumentManager.MdiActiveDocument;
			Database db = doc.Database;

			int nCurVport = System.Convert.ToInt32(Application.GetSystemVariable("CVPORT"));
			if (db.TileMode == true)
			{
				// Two origin corners mean "no box given", and the matching drawing extents are
				// used instead: model extents when TileMode is on, paper extents in the
				// paper-space viewport (CVPORT 1), and model extents inside any other viewport.
				if (pMin.Equals(new Point3d()) && (pMax.Equals(new Point3d())))
				{
					pMin = db.Extmin;
					pMax = db.Extmax;
				}
			}
			else
			{
				if (nCurVport == 1)
				{
					if (pMin.Equals(new Point3d()) && (pMax.Equals(new Point3d())))
					{
						pMin = db.Pextmin;
						pMax = db.Pextmax;
					}
				}
				else
				{
					if (pMin.Equals(new Point3d()) && pMax.Equals(new Point3d()))
					{
						pMin = db.Extmin;
						pMax = db.Extmax;
					}
				}

			}

			using (Transaction tr = db.TransactionManager.StartTransaction())
			{

				using (ViewTableRecord view = doc.Editor.GetCurrentView()) // THE VIEW SIZE TO MODIFY
				{
					Extents3d eExtents;
					Matrix3d matWCS2DCS;
					// This builds the display-to-world transform from view direction, target and
					// twist; it is inverted before use below.
					matWCS2DCS = Matrix3d.PlaneToWorld(view.ViewDirection);
					matWCS2DCS = Matrix3d.Displacement(view.Target - Point3d.Origin) * matWCS2DCS;
					matWCS2DCS = Matrix3d.Rotation(-view.ViewTwist, view.ViewDirection, view.Target) * matWCS2DCS;

					if (pCenter.DistanceTo(Point3d.Origin) != 0)
					{
						// With a centre given, the box keeps the current view size around that
						// centre.
						pMin = new Point3d(pCenter.X - (view.Width / 2), pCenter.Y - (view.Height / 2), 0);
						pMax = new Point3d((view.Width / 2) + pCenter.X, (view.Height / 2) + pCenter.Y, 0);
					}

					using (Line line = new Line(pMin, pMax))
					{
						// A temporary line turns two corners in any order into a box with a true
						// minimum and maximum.
						eExtents = new Extents3d(line.Bounds.Value.MinPoint, line.Bounds.Value.MaxPoint);
					};

					double dViewRatio;
					dViewRatio = view.Width / view.Height;
					matWCS2DCS = matWCS2DCS.Inverse();
					eExtents.TransformBy(matWCS2DCS);
					double dWidth;
					double dHeight;
					Point2d pNewCentrePoint;
					if (pCenter.DistanceTo(Point3d.Origin) != 0)
					{
						dWidth = view.Width;
						dHeight = view.Height;
						if (dFactor == 0)
						{
							pCenter = pCenter.TransformBy(matWCS2DCS);
						}

						pNewCentrePoint = new Point2d(pCenter.X, pCenter.Y);

					}
					else              // ELSE GET THE CURRENT WIDTH
					{
						dWidth = (eExtents.MaxPoint.X - eExtents.MinPoint.X);
						dHeight = (eExtents.MaxPoint.Y - eExtents.MinPoint.Y);
						pNewCentrePoint = new Point2d(((eExtents.MaxPoint.X + eExtents.MinPoint.X) * 0.5), ((eExtents.MaxPoint.Y + eExtents.MinPoint.Y) * 0.5));

					}// ENDIF

					// Height grows to match the view's aspect ratio when the box is wider. For
					// example, a 100×50 box in a 4:3 view: 100 > 50·1.333, so height becomes 75.
					if (dWidth > (dHeight * dViewRatio))
					{
						dHeight = dWidth / dViewRatio;
					}// ENDIF

					// A factor of 0 keeps the current view size and only recentres; otherwise both
					// sides are scaled by it.
					if (dFactor != 0)
					{
						view.Height = dHeight * dFactor;
						view.Width = dWidth * dFactor;
					}
					view.CenterPoint = pNewCentrePoint;
					doc.Editor.SetCurrentView(view);
				}

				tr.Commit();
			}
		}

		public static void MudaViewport()
		{
			Document doc = Application.DocumentManager.MdiActiveDocument;
			Database db = doc.Database;

			using (Transaction tr = db.TransactionManager.StartTransaction())
			{
				ViewportTable vTable = tr.GetObject(db.ViewportTableId, OpenMode.ForWrite) as ViewportTable;
				ViewportTableRecord vCurViewPort = tr.GetObject(doc.Editor.ActiveViewportId, OpenMode.ForWrite) as ViewportTableRecord;
				ViewportTableRecord vViewPort = vCurViewPort;
				foreach (ObjectId vId in vTable)
				{
					if (vId != doc.Editor.ActiveViewportId)
					{
						vViewPort = tr.GetObject(vId, OpenMode.ForRead) as ViewportTableRecord;
						break;
					}
				}


				// Setting CVPORT changes which viewport is active.
				Application.SetSystemVariable("CVPORT", vViewPort.Number); ;

				tr.Commit();
			}
		}

	}
}
