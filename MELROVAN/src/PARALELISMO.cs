/*
 * Adds AutoCAD commands and helpers for survey drawings, all working on the active document's
 * model space. The static helpers each open their own transaction, add one point or one two-vertex
 * polyline, and commit. The command k3156 raises block references to the height held in one of
 * their attributes and can add a point at that height. k70342 copies selected polylines onto the
 * layer named by the LISP symbol NOM_LAY_MANOBRAS, and lpo does the same but first joins each
 * polyline to the nearby selected polyline whose ends meet it most closely and most nearly in
 * line. Both copying commands store their selection in the shared static acSSPrompt, so each run
 * overwrites the other's.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Reflection;
using System.Resources;
using System.Drawing;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Colors;
using OSGeo.MapGuide;
using Teltano.Licensing;
using DotSpatial.Data;
using System.Linq;
using Autodesk.AutoCAD.Internal;
using BlockReference = Autodesk.AutoCAD.DatabaseServices.BlockReference;
using DBObject = Autodesk.AutoCAD.DatabaseServices.DBObject;
using Color = Autodesk.AutoCAD.Colors.Color;

namespace MELROVAN {
	public partial class PARALELISMO : Form {
		/// <summary>
		/// Traduz a palavra contida no arquivo de idioma.
		/// </summary>
		/// <param name="ID">Identificação da palavra no arquivo de idioma.</param>
		public static string TXT(string ID) {
			// A new ResourceManager is built on every call; strings come from the Idioma resources
			// in the same assembly as the Idioma type, in the culture held by Program.myCulture,
			// and GetString returns null when the ID is absent.
			ResourceManager rm = new ResourceManager("MELROVAN.Idioma", typeof(Idioma).Assembly);
			return rm.GetString(ID, Program.myCulture);
		}

		/// <summary>
		/// Static, so the latest selection from either k70342 or lpo replaces the previous one.
		/// </summary>
		public static PromptSelectionResult acSSPrompt; //Feito desta maneira ara nao gerar warning
		public static PromptSelectionResult acSSPrompt0;

		public PARALELISMO() {
			// Only builds the progress bar and its label; the commands below are static or run on
			// the instance AutoCAD creates for the command.
			InitializeComponent();
		}

		/// <summary>
		/// Runs in its own transaction; any exception aborts it, so no point is added and
		/// ObjectId.Null comes back.
		/// </summary>
		public static ObjectId CriaPontoID(Point3d PT) {
			Database acCurDb = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;
			ObjectId newEnt = ObjectId.Null;
			using (Transaction acTrans = acCurDb.TransactionManager.StartTransaction()) {
				try {
					BlockTable acBlkTbl = acTrans.GetObject(acCurDb.BlockTableId, OpenMode.ForRead) as BlockTable;
					BlockTableRecord acBlkTblRec = acTrans.GetObject(acBlkTbl[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
					using (DBPoint acDBPoint = new DBPoint(new Point3d(PT.X, PT.Y, PT.Z))) {
						newEnt = acDBPoint.ObjectId;
						acBlkTblRec.AppendEntity(acDBPoint);
						acTrans.AddNewlyCreatedDBObject(acDBPoint, true);
					}
					// These are database-wide settings, so every point in the drawing changes its
					// display, not only the new one.
					acCurDb.Pdmode = 34;
					acCurDb.Pdsize= 1;

					acTrans.Commit();
				} catch {
					acTrans.Abort();
				}
			}

			return newEnt;
		}
		/// <summary>
		/// The angle is in radians, measured counterclockwise from +X; for example (0,0), π/2 and 5
		/// give about (0,5).
		/// </summary>
		public static Point2d PolarPoints(Point2d pPt, double dAng, double dDis) {
			return new Point2d(pPt.X + dDis * Math.Cos(dAng),
							pPt.Y + dDis * Math.Sin(dAng));
		}


		/*****************************************************************************/
		/* TORRE
		 * Parâmetros de Entrada
		 * Point2d pt1 - Ponto de inserção Inicial 
		 * Point2d pt2 - Ponto de inserção Final
		 *  Color cor - Cor da Feição
		 *  string layer - Nome da Camada
		 * 
		 * Retorna: ObjectID da Estaca do Cabo
		 * 
		 * Criar Estacas para Visualização do Paralelismo
		 *****************************************************************************/
		public static ObjectId CriaEstaca(Point2d P1, Point2d P2, Color COR, String LAYER) {
			// Any exception, for instance from a layer name not found in the drawing, is caught
			// below and ObjectId.Null is returned, so callers must check for it.
			Database acCurDb = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;
			try {
				using (Transaction acTrans = acCurDb.TransactionManager.StartTransaction()) {
					//Cria Entidade no Model Space
					BlockTable acBlkTbl = acTrans.GetObject(acCurDb.BlockTableId, OpenMode.ForRead) as BlockTable;
					BlockTableRecord acBlkTblRec = acTrans.GetObject(acBlkTbl[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;

					// Create the polyline and add a couple vertices to it
					using (Polyline pline = new Polyline()) {
						// Zero start and end widths, so the segment is drawn as a thin line from
						// P1 to P2.
						pline.AddVertexAt(0, P1, 0, 0, 0);
						pline.AddVertexAt(1, P2, 0, 0, 0);


						pline.Color = COR;
						pline.Layer = LAYER;
						// Add the new object to the block table record and the transaction
						acBlkTblRec.AppendEntity(pline);
						acTrans.AddNewlyCreatedDBObject(pline, true);

						// The id is read after Commit; the entity was already given an id when it
						// was appended to model space.
						acTrans.Commit();

						return pline.ObjectId;
					}
				}
			} catch {
				return ObjectId.Null;
			}

		}

		/*****************************************************************************/
		/* TORRE
		 * Parâmetros de Entrada
		 * Point2d pt1 - Ponto de inserção Inicial 
		 * Point2d pt2 - Ponto de inserção Final
		 * Color cor - Cor da Feição
		 * string layer - Nome da Camada
		 * double esp - Espessura do Poligono
		 * 
		 * Retorna: ObjectID da Estaca do Cabo (POLYLINE - ESTACA IDENTIFICADA POR ESPESSURA)
		 * 
		 * Criar Estacas para Visualização do Paralelismo
		 *****************************************************************************/
		public static ObjectId CriaEstacaEsp(Point2d P1, Point2d P2, Color COR, String LAYER, double ESP) {
			// Same steps as CriaEstaca, except that ESP sets a constant width so these markers can
			// be told apart by thickness.
			Database acCurDb = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;
			try {
				using (Transaction acTrans = acCurDb.TransactionManager.StartTransaction()) {
					//Cria Entidade no Model Space
					BlockTable acBlkTbl = acTrans.GetObject(acCurDb.BlockTableId, OpenMode.ForRead) as BlockTable;
					BlockTableRecord acBlkTblRec = acTrans.GetObject(acBlkTbl[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;

					// Create the polyline and add a couple vertices to it
					using (Polyline pline = new Polyline()) {
						pline.AddVertexAt(0, P1, 0, 0, 0);
						pline.AddVertexAt(1, P2, 0, 0, 0);

						pline.Color = COR;
						pline.Layer = LAYER;
						// The same ESP value applies to every segment, which for two vertices
						// means the whole marker.
						pline.ConstantWidth = ESP;
						// Add the new object to the block table record and the transaction
						acBlkTblRec.AppendEntity(pline);
						acTrans.AddNewlyCreatedDBObject(pline, true);

						acTrans.Commit();

						return pline.ObjectId;
					}
				}
			} catch {
				return ObjectId.Null;

			}
		}

		/// <summary>
		/// Asks for block references, a zero-based attribute index, a point option and a delete
		/// option, then moves each block to the height read from that attribute.
		/// </summary>
		[CommandMethod("k3156")]
		public void elvb() {
			Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
			Editor ed = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor;
			Database db = HostApplicationServices.WorkingDatabase;

			// The finally block disposes this transaction on every path, including the early
			// return when the selection is cancelled.
			Transaction tran = db.TransactionManager.StartTransaction();
			try {
				// DXF code 0 with "INSERT" limits the selection to block references.
				SelectionFilter filter = new SelectionFilter(new TypedValue[] { new TypedValue((int)DxfCode.Start, "INSERT") });
				PromptSelectionOptions opts = new PromptSelectionOptions();
				opts.MessageForAdding = "Select block references: ";
				PromptSelectionResult selRes = ed.GetSelection(opts, filter);
				if (selRes.Status != PromptStatus.OK)
					return;


				//Inserir o Número de Campo
				PromptStringOptions pr = new PromptStringOptions("\nNúmero do Campo? ");
				pr.AllowSpaces = false;
				// StringResult is read without checking the prompt status, so a cancelled prompt
				// yields an empty or null answer rather than stopping the command.
				string SEL = doc.Editor.GetString(pr).StringResult;

				//Opção de Criar Pontos
				pr = new PromptStringOptions("\nCriar Ponto? ");
				pr.AllowSpaces = false;
				string PONTO = doc.Editor.GetString(pr).StringResult;

				//Opção de Apagar os Blocos
				pr = new PromptStringOptions("\nApagar Blocos? ");
				pr.AllowSpaces = false;
				string APAGAR = doc.Editor.GetString(pr).StringResult;


				// All blocks share the one transaction, so nothing is written to the drawing until
				// the Commit after the loop.
				foreach (ObjectId id in selRes.Value.GetObjectIds()) {
					BlockReference br = (BlockReference)tran.GetObject(id, OpenMode.ForWrite);
					BlockTableRecord btr = (BlockTableRecord)tran.GetObject(br.BlockTableRecord, OpenMode.ForWrite);

					AttributeCollection attCol = br.AttributeCollection;
					// SEL is used as a zero-based index into the block's attributes; "0" picks the
					// first one. Text that is not a number throws outside the per-block try, and
					// the outer catch reports it; nothing is applied.
					AttributeReference attRef = (AttributeReference)tran.GetObject(attCol[Convert.ToInt16(SEL)], OpenMode.ForRead);

					// Per-block guard: a failed parse or point creation is swallowed and the loop
					// moves on to the next block.
					try {
						// The comma is turned into a dot before parsing with the invariant culture;
						// "12,5" becomes "12.5", which parses as 12.5 where the dot is the decimal
						// separator. X and Y stay unchanged.
						br.Position = new Point3d(br.Position.X, br.Position.Y, Convert.ToDouble(attRef.TextString.Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture));

						// Only the exact answer "1" adds a point; the point takes the block's new
						// X, Y and the same parsed height.
						if (PONTO == "1") {
							//CRIA UM PONTO (cota trena)
							BlockTable acBlkTbl;
							acBlkTbl = tran.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;

							BlockTableRecord acBlkTblRec = tran.GetObject(acBlkTbl[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;

							DBPoint acPoint = new DBPoint(new Point3d(br.Position.X, br.Position.Y, Convert.ToDouble(attRef.TextString.Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture)));

							acPoint.SetDatabaseDefaults();

							acBlkTblRec.AppendEntity(acPoint);
							tran.AddNewlyCreatedDBObject(acPoint, true);

						}
					} catch {
					}
					btr.Dispose();
				}
				tran.Commit();
			} catch (System.Exception ex) {
				// Any exception is reported here, and the transaction is disposed uncommitted.
				ed.WriteMessage("Exception: " + ex.Message);
			} finally {
				tran.Dispose();
			}
		}

		/// <summary>
		/// Defines a block named "ABCDEF" from the entities returned by AGK_VIRGULA and inserts one
		/// reference to it at the origin.
		/// </summary>
		public void CreateBlock() {
			Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
			Database db = doc.Database;
			Editor ed = doc.Editor;
			Transaction tran = db.TransactionManager.StartTransaction();
			using (tran) {
				// Create a new block table record and give it a block name
				BlockTable bt = (BlockTable)tran.GetObject(db.BlockTableId, OpenMode.ForRead);
				string blockName = "ABCDEF";
				BlockTableRecord btr = new BlockTableRecord();
				btr.Name = blockName;
				// The block table was opened for read; it must be upgraded to write before Add can
				// store the new record.
				bt.UpgradeOpen();
				ObjectId btrId = bt.Add(btr);
				tran.AddNewlyCreatedDBObject(btr, true);

				foreach (Entity e in AGK_VIRGULA(3.5, 37.5, 29)) {
					btr.AppendEntity(e);
					tran.AddNewlyCreatedDBObject(e, true);
				}


				// Now insert a block reference using this block table record
				BlockTableRecord curSpace = (BlockTableRecord)tran.GetObject(
					bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite);
				BlockReference br;
				// The reference uses the new record's id, so it shows whatever entities were
				// appended to that record above.
				br = new BlockReference(new Point3d(0, 0, 0), btrId);
				curSpace.AppendEntity(br);
				tran.AddNewlyCreatedDBObject(br, true);
				tran.Commit();
			}
		}

		private DBObjectCollection AGK_VIRGULA(double BASE, double CMPT, double RAIO) {
			DBObjectCollection results = new DBObjectCollection();

			return results;
		}


		/// <summary>
		/// Copies every selected polyline, vertex by vertex, onto the layer named by the LISP
		/// symbol NOM_LAY_MANOBRAS; the originals are left as they are.
		/// </summary>
		[CommandMethod("k70342")]
		public static void k70342() {
			Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
			Editor edd = doc.Editor;
			Database acCurDb = doc.Database;

			TypedValue[] acTypValAr = new TypedValue[1];
			acTypValAr.SetValue(new TypedValue(0, "LWPOLYLINE"), 0);
			SelectionFilter acSelFtr = new SelectionFilter(acTypValAr);

			acSSPrompt = edd.GetSelection(acSelFtr);

			if (acSSPrompt.Status == PromptStatus.OK) {
				SelectionSet acSSet = acSSPrompt.Value;
				Transaction acTrans = acCurDb.TransactionManager.StartTransaction();
				using (acTrans) {
					try {
						for (Int32 i = 0; i < acSSet.Count; i++) {
							ObjectId acObjId = acSSet.GetObjectIds()[i];
							Polyline pl = acTrans.GetObject(acObjId, OpenMode.ForRead) as Polyline;
							Point2dCollection pcl = new Point2dCollection();
							if (pl != null) {
								for (int n = 0; n < pl.NumberOfVertices; n++) {
									pcl.Add(pl.GetPoint2dAt(n));
								}
								// Only the 2D vertex positions are passed on; the layer name is
								// upper-cased, and bulges, widths and color are not copied.
								CriaPlineLayer(pcl, doc.GetLispSymbol("NOM_LAY_MANOBRAS").ToString().ToUpper(), false, LineWeight.LineWeight000);
							}
						}


						acTrans.Commit();
					} catch (Autodesk.AutoCAD.Runtime.Exception ex) {
						// Only AutoCAD runtime exceptions are caught; these show a message box and
						// abort, so no copies from this run are kept.
						MessageBox.Show(ex.Message.ToString());
						acTrans.Abort();
					}
				}
			}
			Cursor.Current = Cursors.Default;
		}


		/// <summary>
		/// Each selected polyline is erased and copied to the NOM_LAY_MANOBRAS layer, joined to at
		/// most one other selected polyline whose nearest end lies within the distance limit and
		/// meets the angle limit.
		/// </summary>
		[CommandMethod("lpo")]
		public static void lpo() {
			Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
			Editor edd = doc.Editor;
			Database acCurDb = doc.Database;

			TypedValue[] acTypValAr = new TypedValue[1];
			acTypValAr.SetValue(new TypedValue(0, "LWPOLYLINE"), 0);
			SelectionFilter acSelFtr = new SelectionFilter(acTypValAr);

			acSSPrompt = edd.GetSelection(acSelFtr);

			if (acSSPrompt.Status == PromptStatus.OK) {
				SelectionSet acSSet = acSSPrompt.Value;
				Transaction acTrans = acCurDb.TransactionManager.StartTransaction();
				using (acTrans) {
					try {
						PromptDistanceOptions ang = new PromptDistanceOptions("\nDesvio Ângular Máximo: ");
						ang.AllowNegative = false;
						ang.AllowNone = false;
						ang.AllowZero = false;
						ang.AllowArbitraryInput = true;


						// The answer is read in degrees and turned into a lower bound in radians:
						// an entry of 10 gives π − 10π/180, about 2.967 rad (170°), which both end
						// angles of a pair must reach.
						PromptDoubleResult resGrau = doc.Editor.GetDistance(ang);
						if (resGrau.Status != PromptStatus.OK) return;
						double Grau = resGrau.Value;
						//transformação em rad
						Grau = Math.PI - (Grau / 180) * Math.PI;

						PromptDistanceOptions Dist = new PromptDistanceOptions("\nDistância Máxima: ");
						Dist.AllowNegative = false;
						Dist.AllowNone = false;
						Dist.AllowZero = false;
						Dist.AllowArbitraryInput = true;

						// Ends must be strictly closer than this value; a gap equal to it does not
						// join.
						PromptDoubleResult resDist = doc.Editor.GetDistance(Dist);
						if (resDist.Status != PromptStatus.OK) return;
						double distmax = resDist.Value;

						// Ids already copied, alone or as part of a joined pair; the inner loop
						// skips them as partners, and the single-copy branch skips them too.
						List<ObjectId> retirar = new List<ObjectId>();
						for (int nn = 0; nn < acSSet.Count; nn++) {
							ObjectId acObjId = acSSet.GetObjectIds()[nn];
							Polyline pol = acTrans.GetObject(acObjId, OpenMode.ForWrite) as Polyline;
							List<Point2d> lista = new List<Point2d>();
							// The original is erased as soon as it is visited; only the new
							// polylines remain once the transaction commits.
							if (pol != null) pol.Erase();
							double menordist = double.MaxValue; //criar a deslocalizada
							double maxangulo = 0;

							if (pol != null) {
								for (int n = 0; n < pol.NumberOfVertices; n++) {
									lista.Add(pol.GetPoint2dAt(n));
								}

								// Indices 1 and NumberOfVertices − 2 need at least two vertices;
								// the _ini pair is the start vertex and its neighbour, and
								// pol_vert_ini and pol_vert2_fin are the last vertex and the one
								// before it.
								Point2d pol_vert2_ini = pol.GetPoint2dAt(1);
								Point2d pol_vert1_ini = pol.GetPoint2dAt(0);
								Point2d pol_vert_ini = pol.GetPoint2dAt(pol.NumberOfVertices - 1);
								Point2d pol_vert2_fin = pol.GetPoint2dAt(pol.NumberOfVertices - 2);

								//novo trecho
								bool juntar_novo = false;
								Color c = Color.FromRgb(255, 255, 255);
								Point2dCollection pcl = new Point2dCollection();
								ObjectId id_novo = ObjectId.Null;
								int lado = 0;
								List<Point2d> list = new List<Point2d>();

								for (int m = 0; m < acSSet.Count; m++) {
									// The search covers every other selected polyline and keeps
									// the best one in id_novo, list, lado and c.
									ObjectId acObjIdd = acSSet.GetObjectIds()[m];

									//continua se escolher a mesma polilinha ou polilinhas ja criadas

									if ((acObjId != acObjIdd) && (retirar.Contains(acObjIdd) == false)) {
										Polyline pol2 = acTrans.GetObject(acObjIdd, OpenMode.ForWrite) as Polyline;
										if (pol2 != null) {

											Point2d pol2_vert2_ini = pol2.GetPoint2dAt(1);
											Point2d pol2_vert1_ini = pol2.GetPoint2dAt(0);
											Point2d pol2_vert_ini = pol2.GetPoint2dAt(pol2.NumberOfVertices - 1);
											Point2d pol2_vert2_fin = pol2.GetPoint2dAt(pol2.NumberOfVertices - 2);
											//calculo da menordist
											double a = double.MaxValue, b = double.MaxValue, c1 = double.MaxValue, d = double.MaxValue;
											//dist inicial-inicial2
											a = Math.Sqrt(Math.Pow(pol_vert1_ini.X - pol2_vert1_ini.X, 2) + Math.Pow(pol_vert1_ini.Y - pol2_vert1_ini.Y, 2));
											//dist inicial-final2
											b = Math.Sqrt(Math.Pow(pol_vert1_ini.X - pol2_vert_ini.X, 2) + Math.Pow(pol_vert1_ini.Y - pol2_vert_ini.Y, 2));
											//dist final-inicial2
											c1 = Math.Sqrt(Math.Pow(pol_vert_ini.X - pol2_vert1_ini.X, 2) + Math.Pow(pol_vert_ini.Y - pol2_vert1_ini.Y, 2));
											//dist final-final
											d = Math.Sqrt(Math.Pow(pol_vert_ini.X - pol2_vert_ini.X, 2) + Math.Pow(pol_vert_ini.Y - pol2_vert_ini.Y, 2));

											//----------------------
											//calculo do angulo dos tramos calculados
											//menordist==INICIO-INICIO
											double a1 = Form1.find_angle(pol_vert2_ini, pol2_vert1_ini, pol_vert1_ini);
											// Each call takes the neighbour vertex of one line,
											// the end of the other line and the end of the first
											// line, so each pair gives both lines' angles at the
											// joining ends.
											double a2 = Form1.find_angle(pol2_vert2_ini, pol_vert1_ini, pol2_vert1_ini);

											//menordist==INICIO-FINAL
											double b1 = Form1.find_angle(pol_vert2_ini, pol2_vert_ini, pol_vert1_ini);
											double b2 = Form1.find_angle(pol2_vert2_fin, pol_vert1_ini, pol2_vert_ini);

											//menordist==FINAL-INICIO
											double c11 = Form1.find_angle(pol_vert2_fin, pol2_vert1_ini, pol_vert_ini);
											double c2 = Form1.find_angle(pol2_vert2_ini, pol_vert_ini, pol2_vert1_ini);

											//menordist==FINAL-FINAL
											double d1 = Form1.find_angle(pol2_vert2_fin, pol_vert_ini, pol2_vert_ini);
											double d2 = Form1.find_angle(pol_vert2_fin, pol2_vert_ini, pol_vert_ini);

											//----------------------
											// comparar as 4 distancias encontradas e ver a menor
											double dist1 = Math.Min(Math.Min(a, b), Math.Min(c1, d));

											//-----------------------
											//verificar se as distancias sao menores que a distancia especificada pelo utilizador
											if (dist1 < distmax) {

												// fazer a junção se e só se cumprir o grau especificado e a condicao de ser a maior distancia
												if (dist1 == a) {
													//os quois angulos sao maiores que o grau e relação com a menordist==grau justo é que definem quem entra
													if (a1 >= Grau && a2 >= Grau && ((a1 + a2) / 2 / dist1) >= (maxangulo / menordist)) {

														// Reached only when both angles pass Grau and the
														// mean angle divided by the gap is at least the best
														// score so far. The first score is compared with
														// 0/MaxValue, which is 0, and a tie replaces the
														// earlier choice.
														juntar_novo = true;

														//DESLOCALIZADA
														menordist = dist1;
														// Example: a stored mean of 3.0 at a gap of 2 scores
														// 1.5, and a later candidate with mean 3.1 at a gap
														// of 1 scores 3.1 and takes its place.
														maxangulo = (a1 + a2) / 2;

														id_novo = acObjIdd;
														list = new List<Point2d>();
														for (int n = 0; n < pol2.NumberOfVertices; n++) {
															list.Add(pol2.GetPoint2dAt(n));
														}
														c = Color.FromRgb(255, 0, 0);
														lado = 1;
													}

												}
												else if (dist1 == b) {
													//os quois angulos sao maiores que o grau e relação com a menordist==grau justo é que definem quem entra
													if ((b1 >= Grau) && (b2 >= Grau) && ((b1 + b2) / 2 / dist1) >= (maxangulo / menordist)) {

														juntar_novo = true;

														//DESLOCALIZADA
														menordist = dist1;
														maxangulo = (b1 + b2) / 2;

														id_novo = acObjIdd;
														//adicionar até high
														list = new List<Point2d>();

														for (int n = 0; n < pol2.NumberOfVertices; n++) {
															list.Add(pol2.GetPoint2dAt(n));
														}
														c = Color.FromRgb(0, 255, 0);
														lado = 2;
													}

												}
												else if (dist1 == c1) {
													//os quois angulos sao maiores que o grau e relação com a menordist==grau justo é que definem quem entra
													if (c11 >= Grau && c2 >= Grau && ((c11 + c2) / 2 / dist1) >= (maxangulo / menordist)) {

														juntar_novo = true;

														//DESLOCALIZADA
														menordist = dist1;
														maxangulo = (c11 + c2) / 2;

														id_novo = acObjIdd;
														//adicionar desde o principio

														list = new List<Point2d>();
														for (int n = 0; n < pol2.NumberOfVertices; n++) {
															list.Add(pol2.GetPoint2dAt(n));
														}
														c = Color.FromRgb(0, 0, 255);
														lado = 3;
													}

												}
												else if (dist1 == d) {
													//os quois angulos sao maiores que o grau e relação com a menordist==grau justo é que definem quem entra
													if (d1 >= Grau && d2 >= Grau && ((d1 + d2) / 2 / dist1) >= (maxangulo / menordist)) {

														juntar_novo = true;

														//DESLOCALIZADA
														menordist = dist1;
														maxangulo = (d1 + d2) / 2;

														id_novo = acObjIdd;
														list = new List<Point2d>();
														for (int n = 0; n < pol2.NumberOfVertices; n++) {
															list.Add(pol2.GetPoint2dAt(n));
														}
														c = Color.FromRgb(0, 255, 255);
														lado = 4;
													}
												}
											}
										}
									}
								}
								// If the gap equalled more than one of a, b, c1 and d, only the
								// first matching case in that order was tested; its angles failing
								// ruled the partner out without trying the other ends. A polyline
								// already copied as an earlier one's partner is not joined again.
								if (juntar_novo && !retirar.Contains(acObjId)) {

									// Start to start: this polyline is reversed so that its start
									// comes last and meets the partner's start, and the partner
									// then follows in its own order.
									if (lado == 1) {
										pcl = new Point2dCollection();
										lista.Reverse();
										pcl.AddRange(lista.ToArray());
										pcl.AddRange(list.ToArray());
									}

									// Start to end: both lists are reversed, so this polyline runs
									// end to start and the partner runs from its end back to its
									// start.
									if (lado == 2) {
										pcl = new Point2dCollection();
										lista.Reverse();
										list.Reverse();
										pcl.AddRange(lista.ToArray());
										pcl.AddRange(list.ToArray());
									}

									// End to start: both lists keep their order, and the partner's
									// first vertex follows this polyline's last vertex.
									if (lado == 3) {
										pcl = new Point2dCollection();
										pcl.AddRange(lista.ToArray());
										pcl.AddRange(list.ToArray());
									}

									// End to end: only the partner is reversed, so its last vertex
									// comes right after this polyline's last vertex.
									if (lado == 4) {
										pcl = new Point2dCollection();
										list.Reverse();
										pcl.AddRange(lista.ToArray());
										pcl.AddRange(list.ToArray());
									}


									// The joined vertex list keeps both meeting ends, so the gap
									// becomes a straight segment of the new polyline.
									CriaPlineLayer(pcl, doc.GetLispSymbol("NOM_LAY_MANOBRAS").ToString().ToUpper(), false, LineWeight.LineWeight000);
									// Both ids are recorded so that neither is used again as a
									// partner or copied again alone later in the loop.
									retirar.Add(id_novo);
									retirar.Add(acObjId);
									juntar_novo = false;
								}
								else {
									// A polyline with no partner is copied alone, unless it was
									// already used in an earlier join.
									if (retirar.Contains(acObjId) == false) {
										pcl = new Point2dCollection();
										pcl.AddRange(lista.ToArray());
										CriaPlineLayer(pcl, doc.GetLispSymbol("NOM_LAY_MANOBRAS").ToString().ToUpper(), false, LineWeight.LineWeight000);
										retirar.Add(acObjId);
									}
									juntar_novo = false;
								}
								pcl = new Point2dCollection();
							}
						}
						// One commit covers every erase and new polyline, so an AutoCAD exception
						// anywhere in the loop aborts the whole run.
						acTrans.Commit();
					} catch (Autodesk.AutoCAD.Runtime.Exception ex) {
						MessageBox.Show(ex.Message.ToString());
						acTrans.Abort();
					}
				}
			}
			// Restores the default cursor after the command, whether or not a selection was made.
			Cursor.Current = Cursors.Default;
		}
	}
}
