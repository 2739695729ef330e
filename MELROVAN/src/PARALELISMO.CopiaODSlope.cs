/*
 * Copies object data between entities paired by hexadecimal handles read from a text file,
 * attaches or updates object data records on single entities, moves classification extended data
 * between polylines, and traces polylines across a TIN surface that follow a reference slope. The
 * copy command reads every record of each old entity inside one transaction and buffers table
 * names, field values and target ids in three parallel lists. It then attaches them through
 * AtachaTabOD after that transaction has ended. The slope routines sample points along triangle
 * edges, pick the point whose slope from a start point is closest to SLOPE_REF, and hand the
 * resulting point lists to CriaPlineLayer. FluxoSlopeControlada shares state through the static
 * TRIS and LLPTS lists, which slope_controlado resets before each run.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime;
using System.Diagnostics;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Documents;
using System.Windows.Forms;

//OBJECT DATA
using Autodesk.Gis.Map;
using Autodesk.AutoCAD.Colors;
using Autodesk.Gis.Map.Utilities;
using Autodesk.Gis.Map.ObjectData;
using Autodesk.Gis.Map.Constants;
using Autodesk.Gis.Map.Project;

//RAIZ
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;


using Autodesk.Civil;
using Autodesk.Civil.DatabaseServices;
using Autodesk.Civil.ApplicationServices;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

using Autodesk.AutoCAD.EditorInput;

using Color = Autodesk.AutoCAD.Colors.Color;
using Exception = System.Exception;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;
using AGK_Translation_Loader;
using ObjectData = Autodesk.Gis.Map.ObjectData;

namespace MELROVAN {
	public partial class PARALELISMO : Form {
		
		/// <summary>
		/// Registers the CopiaODS command; each handles-file line after the first is old;new, both
		/// hexadecimal handles, and every object data record on the old entity is copied onto the
		/// new one.
		/// </summary>
		[CommandMethod("CopiaODS")]
		public void CopiaTabelasOD() {
			Cursor.Current = Cursors.WaitCursor;

			Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
			Database db = doc.Database;
			Editor ed = doc.Editor;
			// Tables of the active Map project; they are used again after the transaction to
			// resolve each buffered table name.
			ObjectData.Tables TABLES = HostMapApplicationServices.Application.ActiveProject.ODTables;
			Transaction acTrans = db.TransactionManager.StartTransaction();

			List<List<string>> HANDLES = new List<List<string>>();
			// The first line is skipped as a header; blank lines and lines that don't split into
			// exactly two fields are ignored, so "1A2B;3C4D" yields the pair ["1A2B", "3C4D"]
			// while "1A2B;3C4D;x" is dropped.
			string[] allLines = File.ReadAllLines("c:\\teltano\\agrocad\\data\\handles.txt");
			for (int i = 1; i < allLines.Length; i++) {
				string line = allLines[i].Trim();
				if (line != "") {
					string[] data = line.Split(';');
                    if (data.Count() == 2) {
						HANDLES.Add(data.ToList());
					}
				}
			}

			// DADOS, TABELAS and dbObjs are parallel: index n holds one record's values, its table
			// name and the entity that receives it, so an entity with two records appears twice in
			// dbObjs.
			ObjectIdCollection dbObjs = new ObjectIdCollection();
			List<List<Object>> DADOS = new List<List<Object>>();
			
			List<String> TABELAS = new List<String>();

			using (acTrans) {
				try {
					foreach (List<string> pair in HANDLES) {
						String oldHandle = pair[0];
						String newHandle = pair[1];

						ObjectId oldId = ObjectId.Null;
						ObjectId newId = ObjectId.Null;

						try {
							// Handles are parsed as base 16, so "2F" becomes 47; a parse failure
							// or an unknown handle nulls both ids and the pair is skipped.
							Int64 n = Convert.ToInt64(oldHandle, 16);
							Handle hn1 = new Handle(n);
							oldId = db.GetObjectId(false, hn1, 0);

							Int64 o = Convert.ToInt64(newHandle, 16);
							Handle hn2 = new Handle(o);
							newId = db.GetObjectId(false, hn2, 0);
						} catch {
							oldId = ObjectId.Null;
							newId = ObjectId.Null;
						}

						if (oldId != ObjectId.Null && newId != ObjectId.Null) {

							// Records are read from the old entity only; their values are copied
							// into plain objects so they outlive the Records collection disposed
							// at the end of this block.
							using (ObjectData.Records acObjDataRecords = TABLES.GetObjectRecords(0, oldId, Autodesk.Gis.Map.Constants.OpenMode.OpenForWrite, false)) {
								if (acObjDataRecords.Count > 0) {
									for (int k = 0; k < acObjDataRecords.Count; k++) {

										ObjectData.Record record = acObjDataRecords[k];
										ObjectData.Table table = TABLES[record.TableName];
										
										List<Object> LINHA_DADOS = new List<Object>();
										for (int j = 0; j < record.Count; j++) {
											string title = table.FieldDefinitions[j].Name;
											MapValue value = record[j];
											// Integers, reals, strings and points keep their value
											// and any other field type is stored as the integer 0,
											// so LINHA_DADOS always has one entry per field, in
											// field-definition order.
											switch (value.Type) {
												case Autodesk.Gis.Map.Constants.DataType.Integer:
													int ii = value.Int32Value;
													LINHA_DADOS.Add(ii);
													break;
												case Autodesk.Gis.Map.Constants.DataType.Real:
													double dd = value.DoubleValue;
													LINHA_DADOS.Add(dd);
													break;
												case Autodesk.Gis.Map.Constants.DataType.Character:
													string ss = value.StrValue;
													LINHA_DADOS.Add(ss);
													break;
												case Autodesk.Gis.Map.Constants.DataType.Point:
													Point3d pp = value.Point;
													LINHA_DADOS.Add(pp);
													break;
												default:
													LINHA_DADOS.Add(0);
													break;
											}
										}
										
										try {
											// The three Adds must stay together so the lists keep
											// equal lengths and aligned indexes.
											TABELAS.Add(record.TableName);
											DADOS.Add(LINHA_DADOS);
											dbObjs.Add(newId);
										} catch { }
									}
								}
							}

						}
					}

					// The transaction only reads here; on any exception it is aborted, and
					// whatever was buffered before the failure is still attached below.
					acTrans.Commit();
				} catch {
					acTrans.Abort();
				}
			}

			// The table object is reused while consecutive entries share a table name and is
			// looked up again only when the name changes; for names A, A, B, table A is fetched
			// once and B once.
			// With no record copied (an empty handles file) nothing is attached.
			String currentTableName = TABELAS.FirstOrDefault();
			String anteriorTableName = currentTableName;
			ObjectData.Table table2 = dbObjs.Count > 0 ? TABLES[anteriorTableName] : null;
			for (int j = 0; j < dbObjs.Count; j++) {
				try {
					currentTableName = TABELAS[j];
					if (currentTableName != anteriorTableName) {
						table2 = TABLES[currentTableName];
					}

					anteriorTableName = currentTableName;

					// A failure on one entry skips only that entry, so the remaining records are
					// still attached. Records already on the new entity are kept, so an entity with
					// two records of one table gets both.
					AtachaTabOD(table2, DADOS[j], dbObjs[j], false);
				} catch { continue; }
			}

			Cursor.Current = Cursors.Default;
			// One completion message is shown, whatever the number of pairs copied.
			System.Windows.Forms.MessageBox.Show(AGK_Translation_Loader.I18n.TXT("@SEL_string19"));

		}

		/// <summary>
		/// Attaches a new record initialised with the table's default field values to the entity;
		/// returns without change when the table isn't defined in the project of the given
		/// document.
		/// </summary>
		static void AtachaTabela(Document doc, ObjectId entId, string OD_TABLE) {
			ProjectModel projModel = HostMapApplicationServices.Application.GetProjectForDB(doc.Database);

			// Check if defined
			if (projModel.ODTables.IsTableDefined(OD_TABLE) == false) {
				return;
			}

			// Get Record instance using this table's definition
			ObjectData.Table readWriteTable = projModel.ODTables[OD_TABLE];

			using (ObjectData.Record recordForWrite = ObjectData.Record.Create()) {
				readWriteTable.InitRecord(recordForWrite);
				// Attach this record to the entity
				readWriteTable.AddRecord(recordForWrite, entId);
			}
		}
		
		/// <summary>
		/// Reads the object data table and record of the polyline through GetODRecords, plus the
		/// last string value of each of the AGKEXPORT, AGKDATA and AGKGROUP extended data
		/// applications. A missing application leaves its string empty, which aplica_cla treats as
		/// nothing to copy.
		/// </summary>
		public static (string, string, string, ObjectData.Table, ObjectData.Record) reconhece_cla(Polyline lwp, ObjectData.Tables TABLES) {

			(ObjectData.Table TABELA, ObjectData.Record REGISTRO) = GetODRecords(TABLES, lwp.ObjectId);

			String AGKEXPORT = "";
			String AGKDATA = "";
			String AGKGROUP = "";

				ResultBuffer rb = lwp.GetXDataForApplication("AGKEXPORT");

				if (rb != null) {
					TypedValue[] tvs = rb.AsArray();
					foreach (TypedValue tv in tvs) {
						// The application name arrives as code 1001, so matching code 1000 skips
						// it; when several strings exist, the last one wins.
						if (tv.TypeCode == 1000) {
							AGKEXPORT = tv.Value.ToString();
				    }
				}
			}

				rb = lwp.GetXDataForApplication("AGKDATA");

				if (rb != null) {
					TypedValue[] tvs = rb.AsArray();
					foreach (TypedValue tv in tvs) {
						if (tv.TypeCode == 1000) {
							AGKDATA = tv.Value.ToString();
						}
					}
				}

				rb = lwp.GetXDataForApplication("AGKGROUP");

				if (rb != null) {
					TypedValue[] tvs = rb.AsArray();
					foreach (TypedValue tv in tvs) {
						if (tv.TypeCode == 1000) {
							AGKGROUP = tv.Value.ToString();
				}
			}
			}
			
			return (AGKEXPORT, AGKDATA, AGKGROUP, TABELA, REGISTRO);
		}

		/// <summary>
		/// Writes each non-empty classification string as extended data on the new polyline, one
		/// buffer per application name; assigning XData replaces only the application named in the
		/// buffer, so the three assignments add up rather than overwrite each other.
		/// </summary>
		public static void aplica_cla(string AGKEXPORT, string AGKDATA, string AGKGROUP, Polyline lwpNova, ObjectData.Table TABELA, ObjectData.Record REGISTRO, Document doc) {
			if (AGKEXPORT != "") {
				ResultBuffer
				AGKEXPORTBUFFER = new ResultBuffer(new TypedValue(1001, "AGKEXPORT"), new TypedValue(1000, AGKEXPORT));
				lwpNova.XData = AGKEXPORTBUFFER;
				AGKEXPORTBUFFER.Dispose();
			}
			if (AGKDATA != "") {
				ResultBuffer
				AGKDATABUFFER = new ResultBuffer(new TypedValue(1001, "AGKDATA"), new TypedValue(1000, AGKDATA));
				lwpNova.XData = AGKDATABUFFER;
				AGKDATABUFFER.Dispose();
			}
			if (AGKGROUP != "") {
				ResultBuffer
				AGKGROUPBUFFER = new ResultBuffer(new TypedValue(1001, "AGKGROUP"), new TypedValue(1000, AGKGROUP));
				lwpNova.XData = AGKGROUPBUFFER;
				AGKGROUPBUFFER.Dispose();
			}
		}

		/// <summary>
		/// Attaches an already filled record to the entity in the named table, so the field values
		/// come from the caller; a missing table prints a message, and every exception is
		/// swallowed.
		/// </summary>
		public static void AttachOdData2(ObjectId entId, string OD_TABLE, ObjectData.Record RECORD) {
			
			try {
				Document acDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
				Editor acEd = acDoc.Editor;

				ProjectModel projModel = HostMapApplicationServices.Application.GetProjectForDB(acDoc.Database);

				// Check if defined
				if (projModel.ODTables.IsTableDefined(OD_TABLE) == false) {
					acDoc.Editor.WriteMessage("\nOD Table {0} does not exist!\n", OD_TABLE);
					return;
				}

				// Get Record instance using this table's definition
				ObjectData.Table readWriteTable = projModel.ODTables[OD_TABLE];

				readWriteTable.AddRecord(RECORD, entId);
			} catch { }
		} 

		/// <summary>
		/// Like AttachOdData2, but attaches a fresh record holding the table's default values.
		/// </summary>
		public static void AttachOdData(ObjectId entId, string OD_TABLE) {
			
			try {
				Document acDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
				Editor acEd = acDoc.Editor;

				ProjectModel projModel = HostMapApplicationServices.Application.GetProjectForDB(acDoc.Database);

				// Check if defined
				if (projModel.ODTables.IsTableDefined(OD_TABLE) == false) {
					acDoc.Editor.WriteMessage("\nOD Table {0} does not exist!\n", OD_TABLE);
					return;
				}

				// Get Record instance using this table's definition
				ObjectData.Table readWriteTable = projModel.ODTables[OD_TABLE];

				using (ObjectData.Record recordForWrite = ObjectData.Record.Create()) {
					readWriteTable.InitRecord(recordForWrite);
					// Attach this record to the entity
					readWriteTable.AddRecord(recordForWrite, entId);
				}

			} catch { }
		} 
		
		/// <summary>
		/// Sets one field, matched by exact column name, on the entity's records in the given
		/// table, first creating a default record when the entity has none. Returns false when no
		/// record exists after that attach or a MapException is raised; other exceptions propagate.
		/// </summary>
		public static bool AddOrUpdODGeneric(String TableName, ObjectId objectID, String columnName, String value) {
			ObjectData.Table table = HostMapApplicationServices.Application.ActiveProject.ODTables[TableName];
			Editor ed = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor;
			
			int count = 0;
			

			try{
				// The document lock is held across the count, the attach and the update.
				using (Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.LockDocument()) {
					using (ObjectData.Records records2 = table.GetObjectTableRecords(0, objectID, Autodesk.Gis.Map.Constants.OpenMode.OpenForWrite, false)) {
						count = records2.Count;
					}

					// A record is attached only when the entity has none in this table, so
					// repeated calls update the same record rather than stacking new ones.
					if (count == 0) {
						ObjectData.Record record = ObjectData.Record.Create();
						table.InitRecord(record);
						table.AddRecord(record, objectID);
					}

					using (ObjectData.Records records = table.GetObjectTableRecords(0, objectID, Autodesk.Gis.Map.Constants.OpenMode.OpenForWrite, false)) {
						if (records.Count == 0) {
							ed.WriteMessage("\nObject Data attachment failed.");
							return false;
						}

						// Every record of the entity in this table gets the value in the first
						// field whose name compares equal (culture-sensitive, case-sensitive); a
						// column that matches nothing leaves the records unchanged and the method
						// still returns true.
						foreach (ObjectData.Record record in records) {
							for (int i = 0; i < record.Count; i++) {
								if (table.FieldDefinitions[i].Name.CompareTo(columnName) == 0) {
									record[i].Assign(value);
									records.UpdateRecord(record);
									break;
								}
							}
						}
					}
				}

				return true;

			}
			catch (MapException ex) {
				MessageBox.Show("ERROR:" + Environment.NewLine +
					ex.Message + Environment.NewLine +
					ex.StackTrace);
				return false;

			}
		}

		/// <summary>
		/// For every triangle of the first surface in the drawing, samples its three edges and
		/// draws a line on layer "0" from the triangle's centroid to the edge point whose slope
		/// from the centroid is closest to SLOPE_REF.
		/// </summary>
		public static void slope_controlado_por_triangulo() {
            Document acDoc = Application.DocumentManager.MdiActiveDocument;
            Editor ed = acDoc.Editor;
            Database acDb = acDoc.Database;
            Transaction acTrans = acDb.TransactionManager.StartTransaction();

            using (acTrans) {
                try {

                    // Slope is in percent: -0.5 means a drop of 0.5 units per 100 units of
                    // horizontal distance.
                    double SLOPE_REF = -0.5;
                    //SLOPES -> + subida | - descida

                    ObjectId surfaceId = CivilApplication.ActiveDocument.GetSurfaceIds()[0];
                    TinSurface oSurface = acTrans.GetObject(surfaceId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead) as TinSurface;

                    foreach (TinSurfaceTriangle TRI in oSurface.Triangles) {
                        Point3d PT1 = TRI.Vertex1.Location;
                        Point3d PT2 = TRI.Vertex2.Location;
                        Point3d PT3 = TRI.Vertex3.Location;
                        List<Point3d> VERTICES = new List<Point3d>() { PT1, PT2, PT3 };

                        // Encontra o ponto central do triângulo
                        Point2d PT_CENTRAL = new Point2d((PT1.X + PT2.X + PT3.X) / 3, (PT1.Y + PT2.Y + PT3.Y) / 3);
                        Point2d PT;
                        double ALTURA_PT = 0;

                        try {
                            // Centroid elevation; a point off the surface yields 0.
                            ALTURA_PT = oSurface.FindElevationAtXY(PT_CENTRAL.X, PT_CENTRAL.Y);
                        } catch {
                            ALTURA_PT = 0;
                        }

                        // Plan lengths of the edges V1-V2, V2-V3 and V3-V1, with their directions
                        // in ANGLES, so edge i starts at VERTICES[i].
                        double DIST_1 = Math.Sqrt(Math.Pow(PT2.X - PT1.X, 2) + Math.Pow(PT2.Y - PT1.Y, 2));
                        double DIST_2 = Math.Sqrt(Math.Pow(PT3.X - PT2.X, 2) + Math.Pow(PT3.Y - PT2.Y, 2));
                        double DIST_3 = Math.Sqrt(Math.Pow(PT1.X - PT3.X, 2) + Math.Pow(PT1.Y - PT3.Y, 2));

                        List<double> DISTS = new List<double>() { DIST_1, DIST_2, DIST_3 };

                        // Encontra os ângulos das boundary lines
                        double ANGLE_1 = Math.Atan2(PT2.Y - PT1.Y, PT2.X - PT1.X);
                        double ANGLE_2 = Math.Atan2(PT3.Y - PT2.Y, PT3.X - PT2.X);
                        double ANGLE_3 = Math.Atan2(PT1.Y - PT3.Y, PT1.X - PT3.X);

                        List<double> ANGLES = new List<double>() { ANGLE_1, ANGLE_2, ANGLE_3 };

                        // Percorre as boundary lines 
                        double angulo_final = 0;

                        double raio_final = 0;
                        Point2d PT_FINAL = new Point2d();
                        double SLOPE_FINAL = double.MaxValue;
                        for (int i = 0; i < 3; i++) {
                            // Edge i is sampled every 0.01 drawing units from its start vertex; an
                            // edge 0.05 long gives samples at 0, 0.01 ... 0.05, though accumulated
                            // rounding can drop the last one.
                            for (double j = 0; j <= DISTS[i]; j = j + ((double)0.010)) { // 0.001 -> 5a casa | 0.01 -> 4a casa | 0.1 -> 3a casa
                                PT = PolarPoints(new Point2d(VERTICES[i].X, VERTICES[i].Y), ANGLES[i], j);

                                // Achar altura do ponto
                                double ALT_PONTO = 0;

                                try {
                                    ALT_PONTO = oSurface.FindElevationAtXY(PT.X, PT.Y);
                                } catch {
                                    ALT_PONTO = 0;
                                }

                                // Achar distância entre os dois pontos
                                double DIST_PONTOS = Math.Sqrt(Math.Pow(PT.X - PT_CENTRAL.X, 2) + Math.Pow(PT.Y - PT_CENTRAL.Y, 2));

                                // Achar slope
                                double SLOPE = ((ALT_PONTO - ALTURA_PT) / DIST_PONTOS) * 100;


                                // SLOPE_FINAL holds the smallest deviation from SLOPE_REF so far.
                                // For example, a rise of 0.2 over 40 units gives 0.5 %, a
                                // deviation of 1.0, and a later sample at -0.3 % (deviation 0.2)
                                // replaces it.
                                if (Math.Abs(SLOPE - SLOPE_REF) < SLOPE_FINAL) {
                                    SLOPE_FINAL = Math.Abs(SLOPE - SLOPE_REF);
                                    angulo_final = Math.Atan2(PT.Y - PT_CENTRAL.Y, PT.X - PT_CENTRAL.X);

                                    raio_final = DIST_PONTOS / 4;
                                    PT_FINAL = PT;
                                }
                            }
                        }

                        // Achar os dois pontos de controle
                        Point2dCollection polway = new Point2dCollection();

                        polway.Add(PolarPoints(PT_CENTRAL, angulo_final, 0 - raio_final));
                        polway.Add(PolarPoints(PT_CENTRAL, angulo_final, 0 + raio_final));
                        polway.Add(PolarPoints(polway[1], angulo_final - (5 * Math.PI / 6), raio_final / ((double)2.5)));
                        

                        Point2dCollection REF_WAY = new Point2dCollection();
                        REF_WAY.Add(PT_CENTRAL);
                        REF_WAY.Add(PT_FINAL);
                        // Only the segment from the centroid to the best point is drawn, one
                        // polyline per triangle.
                        CriaPlineLayer(REF_WAY, "0", false, 0);
                    }

                    // Only AutoCAD runtime exceptions are caught; any other exception leaves the
                    // using block, and the uncommitted transaction is disposed, which aborts it.
                    acTrans.Commit();
                } catch (Autodesk.AutoCAD.Runtime.Exception ex) {
                    MessageBox.Show(ex.Message.ToString());
                    acTrans.Abort();
                }
                Cursor.Current = Cursors.Default;
            }
		}		
		
		/// <summary>
		/// Asks for a start point, finds the triangle of the first surface under it and traces
		/// slope paths from there with FluxoSlopeControlada. It then draws every collected path as
		/// a polyline on layer "0".
		/// </summary>
		public static void slope_controlado() {

			Document acDoc = Application.DocumentManager.MdiActiveDocument;
			Database acDb = acDoc.Database;

			//Get the point that the user clicks
			Editor ed = acDoc.Editor;

			PromptPointResult PPR;
			PromptPointOptions PPO = new PromptPointOptions("");

			ObjectId surfaceId = CivilApplication.ActiveDocument.GetSurfaceIds()[0];

			PPO.Message = "\nClique no ponto de início: ";
			PPR = ed.GetPoint(PPO);
			if (PPR.Status == PromptStatus.Cancel) { return; }
			Point3d PT = PPR.Value;

			//SLOPES -> + subida | - descida

			double SLOPE_REF = -0.5;

			Transaction acTrans = acDb.TransactionManager.StartTransaction();
			using (acTrans) {
				try {
					TinSurface oSurface = acTrans.GetObject(surfaceId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead) as TinSurface;
					// The triangle containing the clicked point's plan position becomes the first triangle
					// of the trace.
					TinSurfaceTriangle TRI = oSurface.FindTriangleAtXY(PT.X, PT.Y);
					// TRIS must be reset before tracing because FluxoSlopeControlada uses it, across all
					// recursive calls, to avoid entering a triangle twice; LLPTS is reset likewise before
					// the run.
					TRIS = new List<TinSurfaceTriangle>();
					LLPTS = new List<Point2dCollection>();
					Cursor.Current = Cursors.WaitCursor;

					FluxoSlopeControlada(PT, SLOPE_REF, oSurface, TRI);
					
					foreach (Point2dCollection llpt in LLPTS) {
						CriaPlineLayer(llpt, "0", false, 0);
					}

					Cursor.Current = Cursors.Default;
					acTrans.Commit();
				} catch (System.Exception ex) {
					MessageBox.Show(ex.Message.ToString());
					acTrans.Abort();
				}
			}
		}
		
		/// <summary>
		/// Traces one path from PT across triangles. In each triangle it picks the edge point whose
		/// slope from PT is closest to SLOPE_REF, steps into the neighbour across that edge and
		/// repeats. The best points of the other edges start recursive branches. The path ends when
		/// the next triangle was already visited or stepping fails, and its points are then
		/// appended to LLPTS.
		/// </summary>
		public static void FluxoSlopeControlada(Point3d PT, double SLOPE_REF, TinSurface oSurface, TinSurfaceTriangle TRI) {
			// Marking the start triangle first keeps branches from entering it again.
			TRIS.Add(TRI);
			List<TinSurfaceEdge> EDGES = new List<TinSurfaceEdge>() { TRI.Edge1, TRI.Edge2, TRI.Edge3};
			
			Point2dCollection ptp = new Point2dCollection();
			// The path starts at the plan position of PT.
			ptp.Add(new Point2d(PT.X, PT.Y)); //led
			
			bool cond = true;
			// Index of an edge to leave out of the sampling; it stays -1, so all three edges are
			// sampled in every triangle.
			int prox_i = -1;
			while(cond) {

				// Encontra os vértices do triângulo (pontos 3D)
				Point3d PT1 = TRI.Vertex1.Location;
				Point3d PT2 = TRI.Vertex2.Location;
				Point3d PT3 = TRI.Vertex3.Location;
				List<Point3d> VERTICES = new List<Point3d>() { PT1, PT2, PT3 };
				Point2d PT11 = new Point2d(); //led
				Point2d PT_LINHA = new Point2d();


				// Encontra a altura inicial
				double ALTURA_PT = 0;

				try {
					// PT's elevation is read from the surface because points passed between steps
					// carry Z = 0.
					ALTURA_PT = oSurface.FindElevationAtXY(PT.X, PT.Y);
				} catch {
					ALTURA_PT = 0;
				}

				// Encontra as distâncias das boundary lines
				double DIST_1 = Math.Sqrt(Math.Pow(PT2.X - PT1.X, 2) + Math.Pow(PT2.Y - PT1.Y, 2));
				double DIST_2 = Math.Sqrt(Math.Pow(PT3.X - PT2.X, 2) + Math.Pow(PT3.Y - PT2.Y, 2));
				double DIST_3 = Math.Sqrt(Math.Pow(PT1.X - PT3.X, 2) + Math.Pow(PT1.Y - PT3.Y, 2));

				List<double> DISTS = new List<double>() { DIST_1, DIST_2, DIST_3 };

				// Encontra os ângulos das boundary lines
				double ANGLE_1 = Math.Atan2(PT2.Y - PT1.Y, PT2.X - PT1.X);
				double ANGLE_2 = Math.Atan2(PT3.Y - PT2.Y, PT3.X - PT2.X);
				double ANGLE_3 = Math.Atan2(PT1.Y - PT3.Y, PT1.X - PT3.X);

				List<double> ANGLES = new List<double>() { ANGLE_1, ANGLE_2, ANGLE_3 };

				// Percorre as boundary lines 
				//   Cria PTs
				List<double> SLOPES = new List<double>();
				Point2d PT2P = new Point2d();
				int AT_2 = 0; int AT = 0;
				double SLOPE_FINAL = double.MaxValue;

				//Acha os três pontos de maior curvatura
				List<Point2d> PTS_ARESTAS = new List<Point2d>() { };
				List<int> IDX_ARESTAS = new List<int>() { };
				for (int i = 0; i < 3; i++) {
					if (i != prox_i) {
						// Best deviation on this edge alone, while SLOPE_FINAL tracks the best
						// across all edges.
						double DIST_FINAL = double.MaxValue;

						//Percorre TODA a boundary line
						for (double j = 0; j <= DISTS[i]; j = j + ((double)0.010)) { // 0.001 -> 5a casa | 0.01 -> 4a casa | 0.1 -> 3a casa
							PT_LINHA = PolarPoints(new Point2d(VERTICES[i].X, VERTICES[i].Y), ANGLES[i], j);

							// Achar altura do ponto
							double ALT_PONTO = 0;
							try {
								ALT_PONTO = oSurface.FindElevationAtXY(PT_LINHA.X, PT_LINHA.Y);
							} catch {
								ALT_PONTO = 0;
							}

							// Achar distância entre os dois pontos
							double DIST_PONTOS = Math.Sqrt(Math.Pow(PT_LINHA.X - PT.X, 2) + Math.Pow(PT_LINHA.Y - PT.Y, 2));

							// Achar slope
							double DSLOPE = ((ALT_PONTO - ALTURA_PT) / DIST_PONTOS) * 100;


							// DSLOPE is a percentage, and the point whose deviation is nearest
							// zero wins; for example, a drop of 1.5 over 200 units is -0.75 %, a
							// deviation of 0.25 from -0.5.
							if (Math.Abs(DSLOPE - SLOPE_REF) < DIST_FINAL) {
								DIST_FINAL = Math.Abs(DSLOPE - SLOPE_REF);

								PT11 = PT_LINHA;
								AT = i;
							}

						}
						// SLOPES, PTS_ARESTAS and IDX_ARESTAS hold one entry per sampled edge: its best
						// deviation, its best point and its edge index.
						SLOPES.Add(DIST_FINAL);
						PTS_ARESTAS.Add(PT11);
						IDX_ARESTAS.Add(AT);
						//Se achou PT com curvatura menor que a atual, salva essas info
						if (DIST_FINAL < SLOPE_FINAL) {
							SLOPE_FINAL = DIST_FINAL;
							AT_2 = AT;
							PT2P = PT11;
						}

					} //Fim if
				}
				///Achado o ponto de maior curvatura
				PT11 = PT2P;
				// AT now names the winning edge and PT11 its point; the main path continues
				// through that edge.
				AT = AT_2;

				try {
					// The best point of every other edge starts a separate branch into the
					// triangle chosen from that edge, skipped when that triangle is already in
					// TRIS; any exception stops the branching for this step.
					for (int k = 0; k < IDX_ARESTAS.Count; k++) {
						int num = IDX_ARESTAS[k];
						if (num != AT ) {
							TinSurfaceTriangle TRII;
							if (EDGES[num].Triangle1.Equals(TRI)) {TRII = EDGES[num].Triangle2;} else {TRII = EDGES[num].Triangle1;}

							if (!TRIS.Contains(TRII)) {
								FluxoSlopeControlada(new Point3d(PTS_ARESTAS[k].X, PTS_ARESTAS[k].Y, 0), SLOPE_REF, oSurface, TRII);
							}
						}
					}
				} catch { }
				// The winning point is appended after the branches run, so the branch paths reach
				// LLPTS before this one.
				ptp.Add(PT11); //led
				TinSurfaceEdge filho = EDGES[AT];

				try {
					// The triangle on the far side of the winning edge becomes TRI; any exception
					// while stepping ends the path.
					if (filho.Triangle1.Equals(TRI)) {TRI = filho.Triangle2;} else {TRI = filho.Triangle1;}
					EDGES = new List<TinSurfaceEdge>() { TRI.Edge1, TRI.Edge2, TRI.Edge3 };

					if (!TRIS.Contains(TRI)) {
						TRIS.Add(TRI);
						// The next search starts from the edge point at Z 0, and its elevation is
						// read again from the surface at the top of the loop.
						PT = new Point3d(PT11.X, PT11.Y, 0);
					}
					else { cond = false; }
				} catch { cond = false; }
			} //fim while
			// Each call, recursive ones included, adds exactly one point list.
			LLPTS.Add(ptp);
		}
	}
}
