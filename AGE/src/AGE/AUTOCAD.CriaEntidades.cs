using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Colors;
using NetTopologySuite.Geometries;
using AGK_Translation_Loader;

namespace AGE
{
    public partial class AUTOCAD
    {
        [CommandMethod("GOISO")]
		public void aeIsolate()
        {
		  // When CheckLogin returns false, the command returns before it prompts or touches the
		  // drawing.
		  if (!Teltano.LicenseSystem.CheckLogin()) { return; }

			Document docMst_AC = Application.DocumentManager.MdiActiveDocument;
			Editor editor_AC = docMst_AC.Editor;
			Database _dbMst_AC = docMst_AC.Database;
            try
			{
			  editor_AC.WriteMessage(I18n.TXT("@GOFARM_string4"));

            // Only LWPOLYLINE entities can be picked, so every selected id yields a layer name.
            TypedValue[] filterlist = new TypedValue[1];
            filterlist.SetValue(new TypedValue((int)DxfCode.Start, "LWPOLYLINE"), 0);
            SelectionFilter filter = new SelectionFilter(filterlist);

                PromptSelectionResult selection = editor_AC.GetSelection(filter);
			  List<string> LAYS = new List<string>();

            ObjectIdCollection ValidList = new ObjectIdCollection();

            if (selection.Status == PromptStatus.OK)
            {
                SelectionSet set = selection.Value;

                // The reads and every erase share this one transaction, so a failure before Commit
                // erases nothing.
                Transaction tr = _dbMst_AC.TransactionManager.StartTransaction();

                using (tr)
                {
                    try
                    {
                        //Add Valid entities to list array
                        for (int i = 0; i < set.Count; i++)
                        {
                            ObjectId objectId = set.GetObjectIds()[i];

                            // All selected ids go into ValidList, so the user's own picks are
                            // never erased below.
                            DBObject dBObject = tr.GetObject(objectId, OpenMode.ForRead);
                            Polyline pl = dBObject as Polyline;

                            ValidList.Add(objectId);

                            if (pl != null) {
                                if (!LAYS.Contains(pl.Layer))
                                    LAYS.Add(pl.Layer);
                            }
                            
                        }

                        //Filter to see excluded entities
                        TypedValue[] FilterByLayer = new TypedValue[LAYS.Count + 2];

                        // The array holds "<or", one LayerName entry per collected layer, then
                        // "or>"; with two layers that is four entries at indexes 0 to 3.
                        FilterByLayer.SetValue(new TypedValue((int)DxfCode.Operator, "<or"),0);

                        for(int i = 1; i<=LAYS.Count;i++)
                        {
                            FilterByLayer.SetValue(new TypedValue((int)DxfCode.LayerName, LAYS[i-1]), i);
                        }

                        FilterByLayer.SetValue(new TypedValue((int)DxfCode.Operator, "or>"),LAYS.Count+1);

                        SelectionFilter filter2 = new SelectionFilter(FilterByLayer);
                        // SelectAll searches the whole drawing. The filter has no type condition,
                        // so text, hatches and other entities on those layers are returned too.
                        PromptSelectionResult selection2 = editor_AC.SelectAll(filter2);

                        if (selection2.Status == PromptStatus.OK)
                        {
                            SelectionSet set2 = selection2.Value;

                            for (int i = 0; i < set2.Count; i++)
                            {
                                ObjectId objectId = set2.GetObjectIds()[i];

                                DBObject dBObject = tr.GetObject(objectId, OpenMode.ForWrite);
                                Polyline pl = dBObject as Polyline;

                                // The Polyline cast drops non-polyline entities, so only polylines
                                // on the picked layers that were not picked are erased.
                                if (pl != null) {
                                    if (!ValidList.Contains(objectId))
                                        pl.Erase();
                                }
                                    
                            }
                        }
                        tr.Commit();
                    }
                    catch (Autodesk.AutoCAD.Runtime.Exception exx)
                    {
                        System.Windows.Forms.MessageBox.Show(exx.Message);
                        // Aborting discards every erase already made in this run of the command.
                        tr.Abort();
                    }

                }

               
            }
        }
			catch (Autodesk.AutoCAD.Runtime.Exception)
			{ }
        }

        [CommandMethod("k60ROA")]
        public void aeRoads()
        {
		  if (!Teltano.LicenseSystem.CheckLogin()) { return; }
				
				try{
					
					ROADS FRMRODIN = new ROADS();	
					Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(FRMRODIN);
					// The dialog reports its choice through SYNOREL._roadsRet rather than a
					// dialog result. 1 builds roads, 2 merges fields, and any other value changes
					// nothing here.
					int wRet=SYNOREL._roadsRet.RETURN;
					switch (wRet)
					{
						case 1:
							create_roads((double)SYNOREL._roadsRet.RoadWidth,SYNOREL._roadsRet.RoadKeep, SYNOREL._roadsRet.RoadDel);
							break;
						case 2:
							join_fields((double)SYNOREL._roadsRet.RoadWidth,SYNOREL._roadsRet.RoadKeep);
							break;
					}
					
					
				}catch(Autodesk.AutoCAD.Runtime.Exception ex)
				{
					System.Windows.Forms.MessageBox.Show(ex.ToString());
				}
			
		}
		
		
        [CommandMethod("k60FUR")]
        public void aeFurrows()
        {
		
			if (!Teltano.LicenseSystem.CheckLogin()) { return; }
			
            try
            {
			
				Congelar_Layer(SYNOREL.LAY_COVERED,true);
                FURROWS FRMFur = new FURROWS();
                Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(FRMFur);
				
			// Values 1, 2 and 3 run furrows, crop lines or headlands. Any other value runs none of
			// them.
			int Ret=SYNOREL._furrowsRet.RETURN;
			if(Ret==1)
			furrowing_area(SYNOREL._furrowsRet.FurrowsSpc,
			SYNOREL._furrowsRet.CropIncluded,SYNOREL._furrowsRet.CropQtdLin,SYNOREL._furrowsRet.CropSpc,SYNOREL._furrowsRet.MinVertSpc,SYNOREL._furrowsRet.Round,SYNOREL._furrowsRet.CarrSpc,SYNOREL._furrowsRet.Confirm);
			
			if(Ret==2)
			crop_lines(SYNOREL._furrowsRet.CropQtdLin,SYNOREL._furrowsRet.CropSpc,SYNOREL._furrowsRet.Round);
			
			if(Ret==3)
			headlands(SYNOREL._furrowsRet.HeadLandsQtdLin,SYNOREL._furrowsRet.FurrowsSpc,SYNOREL._furrowsRet.CropIncluded,SYNOREL._furrowsRet.CropQtdLin,SYNOREL._furrowsRet.CropSpc,SYNOREL._furrowsRet.Round);
			
			// This second call is reached only when the chosen operation returns without an
			// AutoCAD exception.
			Congelar_Layer(SYNOREL.LAY_COVERED,true);
            }
            catch (Autodesk.AutoCAD.Runtime.Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.ToString());
            }

        }


        [CommandMethod("GOSMO")]
        public void aeSmoothings()
        {
			
			if (!Teltano.LicenseSystem.CheckLogin()) { return; }
			
			bool FRMON=true;
			// The dialog reopens until it returns 0 or 1. Values 2 and 3 bring it back after
			// analysing or clearing, and any other value also reopens it. An AutoCAD exception
			// reopens it as well, because FRMON is still true.
			while (FRMON)
			{
				try
				{

                    SMOOTHING FRMSMO = new SMOOTHING();
                    Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(FRMSMO);
					int Ret=SYNOREL._smoothingRet.RETURN;
				switch (Ret)
				{
					case 0:
						FRMON=false;
						break;
						
					case 1:
						// 0.6 is passed as a fixed value and is not taken from the dialog.
						bezier_spline(SYNOREL._smoothingRet.SpaceSamples,SYNOREL._smoothingRet.MinSpace,SYNOREL._smoothingRet.MaxSpace,SYNOREL._smoothingRet.IncludedAng,0.6,SYNOREL._smoothingRet.DeleteLines);
						FRMON=false;
						break;
						
					case 2:
						analisar_curvas_piloto(SYNOREL._smoothingRet.MinSpace,SYNOREL._smoothingRet.MaxSpace,SYNOREL._smoothingRet.IncludedAng,SYNOREL._smoothingRet.TurningRadius);
						FRMON=true;
						break;
					
					case 3:
						clear_temp();
						FRMON=true;
						break;
				}
				
				}
				catch(Autodesk.AutoCAD.Runtime.Exception ex)
				{
					System.Windows.Forms.MessageBox.Show(ex.ToString());
				}
			}

           
            
        }

        /// <summary>
        /// Marks, on the temporary layer, what in the selected pilot curves stands outside the
        /// smoothing settings: segments shorter than MINSPC or longer than MAXSPC (a red copy of
        /// the segment), vertices whose included angle is below MINANG degrees (a yellow circle
        /// on the vertex) and three-vertex bends of radius below RAIO (a red circle of that
        /// radius). clear_temp erases the marks.
        /// </summary>
        public void analisar_curvas_piloto(double MINSPC, double MAXSPC, double MINANG, double RAIO)
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Editor ed = doc.Editor;
            Database db = doc.Database;

            Cria_Layer(LAY_TEMP, System.Drawing.Color.Red);
            ed.WriteMessage(I18n.TXT("@GOFARM_string3"));
            TypedValue[] filterList = new TypedValue[1];
            filterList.SetValue(new TypedValue((int)DxfCode.Start, "LWPOLYLINE"), 0);
            PromptSelectionResult selRes = ed.GetSelection(new SelectionFilter(filterList));
            if (selRes.Status != PromptStatus.OK) return;

            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                BlockTableRecord btr = (BlockTableRecord)tr.GetObject(db.CurrentSpaceId, OpenMode.ForWrite);
                foreach (ObjectId id in selRes.Value.GetObjectIds())
                {
                    Polyline pl = tr.GetObject(id, OpenMode.ForRead) as Polyline;
                    if (pl == null) continue;
                    List<Point3d> v = new List<Point3d>();
                    for (int i = 0; i < pl.NumberOfVertices; i++) v.Add(pl.GetPoint3dAt(i));
                    if (pl.Closed && v.Count > 2) v.Add(v[0]);

                    for (int i = 1; i < v.Count; i++)
                    {
                        double spc = v[i - 1].DistanceTo(v[i]);
                        if (spc < MINSPC || spc > MAXSPC) Marca(tr, btr, new Line(v[i - 1], v[i]), 1);
                    }
                    for (int i = 1; i < v.Count - 1; i++)
                    {
                        Vector3d a = v[i - 1] - v[i], b = v[i + 1] - v[i];
                        if (a.Length == 0 || b.Length == 0) continue;
                        double cos = Math.Max(-1.0, Math.Min(1.0, a.DotProduct(b) / (a.Length * b.Length)));
                        if (Math.Acos(cos) * 180.0 / Math.PI < MINANG)
                            Marca(tr, btr, new Circle(v[i], Vector3d.ZAxis, Math.Min(a.Length, b.Length) / 2), 2);

                        // Circle through the three vertices: its centre v + c solves
                        // 2c·a = |a|² and 2c·b = |b|², and its radius is |c|.
                        double cruz = a.X * b.Y - a.Y * b.X;
                        if (cruz == 0) continue;
                        double aa = a.DotProduct(a), bb = b.DotProduct(b);
                        Vector3d c = new Vector3d((b.Y * aa - a.Y * bb) / (2 * cruz), (a.X * bb - b.X * aa) / (2 * cruz), 0);
                        if (c.Length < RAIO) Marca(tr, btr, new Circle(v[i] + c, Vector3d.ZAxis, c.Length), 1);
                    }
                }
                tr.Commit();
            }
        }

        // Layer of the marks analisar_curvas_piloto draws and clear_temp erases.
        public const string LAY_TEMP = "TEMP";

        private static void Marca(Transaction tr, BlockTableRecord btr, Entity ent, short cor)
        {
            ent.Layer = LAY_TEMP;
            ent.ColorIndex = cor;
            btr.AppendEntity(ent);
            tr.AddNewlyCreatedDBObject(ent, true);
        }

        /// <summary>
        /// Erases everything on the temporary layer of analisar_curvas_piloto.
        /// </summary>
        public void clear_temp()
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            TypedValue[] filterList = { new TypedValue((int)DxfCode.LayerName, LAY_TEMP) };
            PromptSelectionResult selRes = doc.Editor.SelectAll(new SelectionFilter(filterList));
            if (selRes.Status != PromptStatus.OK) return;
            using (Transaction tr = doc.Database.TransactionManager.StartTransaction())
            {
                foreach (ObjectId id in selRes.Value.GetObjectIds()) tr.GetObject(id, OpenMode.ForWrite).Erase();
                tr.Commit();
            }
        }

        /// <summary>
        /// Builds a lightweight polyline in model space on the current layer, and Z values are
        /// ignored. With fewer than two points, or on any exception, it returns ObjectId.Null, and
        /// nothing is added because the transaction is not committed.
        /// </summary>
        public static ObjectId CriaPolilinha(List<Coordinate> Lpts, Color COR)
        {
            Document _docMst_AC = Application.DocumentManager.MdiActiveDocument;
            Database _dbMst_AC = _docMst_AC.Database;
            try
            {
                if (Lpts.Count > 1)
                {
                    using (Transaction tr = _dbMst_AC.TransactionManager.StartTransaction())
                    {
                        BlockTable bt = tr.GetObject(_dbMst_AC.BlockTableId, OpenMode.ForRead) as BlockTable;

                        // Abra o espaço de modelo para gravação. 

                        BlockTableRecord btr = tr.GetObject(bt[BlockTableRecord.ModelSpace],
                            OpenMode.ForWrite) as BlockTableRecord;

                        // Crie um objeto polilinha. 

                        using (Polyline _Polyline = new Polyline())
                        {
                            for (int i = 0; i < Lpts.Count; i++)
                            {
                                Point2d vert = new Point2d(Lpts[i].X, Lpts[i].Y);
                                _Polyline.AddVertexAt(i, vert, 0, 0, 0);
                            }

                            _Polyline.Color = COR;
                            // Adicione a nova polilinha ao espaço de modelo e ao transação
                            btr.AppendEntity(_Polyline);
                            tr.AddNewlyCreatedDBObject(_Polyline, true);


                            // Confirme as alterações e descarte a transação. 
                            tr.Commit();

                            // The id is read inside the using block. Disposing the wrapper
                            // afterwards leaves the committed entity in the database.
                            return _Polyline.ObjectId;
                        }
                    }
                }
                else { return ObjectId.Null; }
            }
            catch
            {
                return ObjectId.Null;
            }
        }



        /// <summary>
        /// Like CriaPolilinha, but it also sets the layer and an optional width, and it closes the
        /// polyline when the ends meet. Any failure, including one raised while setting the layer,
        /// returns ObjectId.Null and adds nothing.
        /// </summary>
        public static ObjectId CriaPolyLayCor(List<Coordinate> Lpts, string LAYER, Color COR, double ESPE)
        {
            Document _docMst_AC = Application.DocumentManager.MdiActiveDocument;
            Database _dbMst_AC = _docMst_AC.Database;
            try
            {
                if (Lpts.Count > 1)
                {
                    using (Transaction tr = _dbMst_AC.TransactionManager.StartTransaction())
                    {
                        BlockTable bt = tr.GetObject(_dbMst_AC.BlockTableId, OpenMode.ForRead) as BlockTable;

                        // Abra o espaço de modelo para gravação. 
                        BlockTableRecord btr = tr.GetObject(bt[BlockTableRecord.ModelSpace],
                            OpenMode.ForWrite) as BlockTableRecord;

                        // Crie um objeto polilinha. 
                        using (Polyline _Polyline = new Polyline())
                        {
                            for (int i = 0; i < Lpts.Count; i++)
                            {
                                Point2d vert = new Point2d(Lpts[i].X, Lpts[i].Y);
                                _Polyline.AddVertexAt(i, vert, 0, 0, 0);
                            }

                            _Polyline.Color = COR;
                            _Polyline.Layer = LAYER;
                            // A zero or negative ESPE keeps the default width.
                            if (ESPE > 0) _Polyline.ConstantWidth = ESPE;
                            // Ends closer than 0.01 drawing units close the polyline, and the
                            // repeated end vertex is kept. For example,
                            // (0,0),(10,0),(10,10),(0,0.005) gives four vertices and a closing
                            // segment of length 0.005.
                            if (Lpts.First().Distance(Lpts.Last() ) < 0.01) _Polyline.Closed = true;
                            // Add the new polyline to the model space and the transaction
                            btr.AppendEntity(_Polyline);
                            tr.AddNewlyCreatedDBObject(_Polyline, true);


                            // Confirme as alterações e descarte a transação. 
                            tr.Commit();
                            return _Polyline.ObjectId;
                        }
                    }
                }
                else { return ObjectId.Null; }
            }
            catch
            {
                return ObjectId.Null;
            }
        }

        /// <summary>
        /// Unlike CriaPolyLayCor, WIDTH is always applied, 0 included. Closure comes only from
        /// fechada and never from how far apart the ends are. No color is set, so the entity keeps
        /// its default.
        /// </summary>
        public static ObjectId CriaPlineLayer(List<Coordinate> Lpts, string LAYER, double WIDTH,bool fechada, double ELEV=0)
        {
            Document _docMst_AC = Application.DocumentManager.MdiActiveDocument;
            Database _dbMst_AC = _docMst_AC.Database;
            try
            {
                if (Lpts.Count > 1)
                {
                    using (Transaction tr = _dbMst_AC.TransactionManager.StartTransaction())
                    {
                        BlockTable bt = tr.GetObject(_dbMst_AC.BlockTableId, OpenMode.ForRead) as BlockTable;

                        // Abra o espaço de modelo para gravação. 
                        BlockTableRecord btr = tr.GetObject(bt[BlockTableRecord.ModelSpace],
                            OpenMode.ForWrite) as BlockTableRecord;

                        // Crie um objeto polilinha. 
                        using (Polyline _Polyline = new Polyline())
                        {
                            for (int i = 0; i < Lpts.Count; i++)
                            {
                                Point2d vert = new Point2d(Lpts[i].X, Lpts[i].Y);
                                _Polyline.AddVertexAt(i, vert, 0, 0, 0);
                            }

                            _Polyline.Layer = LAYER;
                            _Polyline.Elevation = ELEV;
                            _Polyline.ConstantWidth = WIDTH;
                            if(fechada) _Polyline.Closed = true;
                            // Add the new polyline to the model space and the transaction
                            btr.AppendEntity(_Polyline);
                            tr.AddNewlyCreatedDBObject(_Polyline, true);


                            // Confirme as alterações e descarte a transação. 
                            tr.Commit();
                            return _Polyline.ObjectId;
                        }
                    }
                }
                else { return ObjectId.Null; }
            }
            catch
            {
                return ObjectId.Null;
            }
        }

        // Open polyline, no width, on the given layer.
        public static ObjectId CriaPlineLayer(List<Coordinate> Lpts, string LAYER)
        {
            return CriaPlineLayer(Lpts, LAYER, 0, false);
        }

        // Open polyline, no width, on the current layer.
        public static ObjectId CriaPlineLayer(List<Coordinate> Lpts)
        {
            return CriaPlineLayer(Lpts, Application.GetSystemVariable("CLAYER").ToString());
        }

        public static ObjectId CriaPlineLayerLWT(List<Coordinate> Lpts, string LAYER, double WIDTH, bool fechada,bool LWT,bool MATA, double ELEV = 0)
        {
            Document _docMst_AC = Application.DocumentManager.MdiActiveDocument;
            Database _dbMst_AC = _docMst_AC.Database;
            try
            {
                if (Lpts.Count > 1)
                {
                    using (Transaction tr = _dbMst_AC.TransactionManager.StartTransaction())
                    {
                        BlockTable bt = tr.GetObject(_dbMst_AC.BlockTableId, OpenMode.ForRead) as BlockTable;

                        // Abra o espaço de modelo para gravação. 
                        BlockTableRecord btr = tr.GetObject(bt[BlockTableRecord.ModelSpace],
                            OpenMode.ForWrite) as BlockTableRecord;

                        // Crie um objeto polilinha. 
                        using (Polyline _Polyline = new Polyline())
                        {
                            for (int i = 0; i < Lpts.Count; i++)
                            {
                                Point2d vert = new Point2d(Lpts[i].X, Lpts[i].Y);
                                _Polyline.AddVertexAt(i, vert, 0, 0, 0);
                            }

                            _Polyline.Layer = LAYER;
                            _Polyline.Elevation = ELEV;
                            _Polyline.ConstantWidth = WIDTH;
                            
                            // LWT true gives a 0.50 mm lineweight. False forces 0.00 instead of
                            // leaving the default.
                            if(LWT) _Polyline.LineWeight =LineWeight.LineWeight050;
                            else _Polyline.LineWeight = LineWeight.LineWeight000;
                            
                            // Without MATA the color is left at the new entity's default.
                            if (MATA) _Polyline.ColorIndex=240;
                            
                            if (fechada) _Polyline.Closed = true;
                            // Add the new polyline to the model space and the transaction
                            btr.AppendEntity(_Polyline);
                            tr.AddNewlyCreatedDBObject(_Polyline, true);


                            // Confirme as alterações e descarte a transação. 
                            tr.Commit();
                            return _Polyline.ObjectId;
                        }
                    }
                }
                else { return ObjectId.Null; }
            }
            catch
            {
                return ObjectId.Null;
            }
        }

        /// <summary>
        /// Defines one object data field per attribute, in list order, and registers the table in
        /// the active Map project. The field type comes from the runtime type of each attribute's
        /// Value.
        /// </summary>
        public static void CriaODTable(List<Teltano.GeoAPI.Attribute> ATTS,string TableName)
        {
            Autodesk.Gis.Map.MapApplication _mapApp = Autodesk.Gis.Map.HostMapApplicationServices.Application;

            // Create an instance of the FieldDefinitions class
            Autodesk.Gis.Map.ObjectData.FieldDefinitions fdfDef1 = _mapApp.ActiveProject.MapUtility.NewODFieldDefinitions();
            int PropCount=0;
			foreach(Teltano.GeoAPI.Attribute prop in ATTS)
			{
				// A null Value makes every type test false, so it falls through to Character, as
				// do float, decimal, bool and any other type.
				if(prop.Value?.GetType()==typeof(String)) fdfDef1.Add(prop.Name ,prop.Name,Autodesk.Gis.Map.Constants.DataType.Character,PropCount);
				else if(prop.Value?.GetType()==typeof(double))fdfDef1.Add(prop.Name ,prop.Name,Autodesk.Gis.Map.Constants.DataType.Real,PropCount);
				else if( prop.Value?.GetType() == typeof(int) || prop.Value?.GetType() ==typeof(long) || prop.Value?.GetType() == typeof(short) || prop.Value?.GetType()==typeof(byte) )
				{
					// A long above Int32.MaxValue becomes a Character field. Smaller longs and all
					// int, short and byte values become Integer.
					if(prop.Value?.GetType() == typeof(long) && (long)prop.Value>Int32.MaxValue)
					fdfDef1.Add(prop.Name ,prop.Name,Autodesk.Gis.Map.Constants.DataType.Character,PropCount);
					else
					fdfDef1.Add(prop.Name ,prop.Name,Autodesk.Gis.Map.Constants.DataType.Integer,PropCount);
					
				}
				else
					fdfDef1.Add(prop.Name ,prop.Name,Autodesk.Gis.Map.Constants.DataType.Character,PropCount);
			
				// The field index is the attribute's position, so three attributes get indexes 0,
				// 1 and 2.
				PropCount+=1;
			}


            // Get the Tables collection from the active project
            Autodesk.Gis.Map.ObjectData.Tables odTables1 = _mapApp.ActiveProject.ODTables;

            // Attach the table
            odTables1.Add(TableName, fdfDef1, "AgroCAD Data", true);
            

        }

        /// <summary>
        /// Each point is a list holding x, y and optionally z. Fewer than two points returns
        /// ObjectId.Null. An inner list with fewer than two values throws inside the try, so that
        /// also returns ObjectId.Null.
        /// </summary>
        public static ObjectId CriaPL(List<List<double>> Lpts, string LAYER, bool fechada)
        {
            Document _docMst_AC = Application.DocumentManager.MdiActiveDocument;
            Database _dbMst_AC = _docMst_AC.Database;
            try
            {
                if (Lpts.Count > 1)
                {
                    using (Transaction tr = _dbMst_AC.TransactionManager.StartTransaction())
                    {
                        BlockTable bt = tr.GetObject(_dbMst_AC.BlockTableId, OpenMode.ForRead) as BlockTable;

                        // Abra o espaço de modelo para gravação. 
                        BlockTableRecord btr = tr.GetObject(bt[BlockTableRecord.ModelSpace],
                            OpenMode.ForWrite) as BlockTableRecord;

                        // Crie um objeto polilinha. 
                        using (Polyline _Polyline = new Polyline())
                        {
                            for (int i = 0; i < Lpts.Count; i++)
                            {
                                Point2d vert = new Point2d(Lpts[i][0], Lpts[i][1]);
                                _Polyline.AddVertexAt(i, vert, 0, 0, 0);
                            }
							
							double Elev=0;
							// Elevation comes only from the first point, and only when it has
							// exactly three values and a positive z. A zero, negative or missing z
							// leaves the elevation at 0, and the z values of the other points are
							// ignored.
							if(Lpts[0].Count==3 && Lpts[0][2] >0)
							{Elev=Lpts[0][2];}

                            _Polyline.Elevation = Elev;
                            _Polyline.Layer=LAYER;
                            if(fechada) _Polyline.Closed = true;
                            // Add the new polyline to the model space and the transaction
                            btr.AppendEntity(_Polyline);
                            tr.AddNewlyCreatedDBObject(_Polyline, true);


                            // Confirme as alterações e descarte a transação. 
                            tr.Commit();
                            return _Polyline.ObjectId;
                        }
                    }
                }
                else { return ObjectId.Null; }
            }
            catch
            {
                return ObjectId.Null;
            }
        }
		
		/// <summary>
		/// PT needs at least three values. There is no try here, so a short list or a failing layer
		/// assignment throws to the caller.
		/// </summary>
		public static ObjectId CriaPT(List<double> PT, string LAYER)
		{
			
            Document _docMst_AC = Application.DocumentManager.MdiActiveDocument;
            Database _dbMst_AC = _docMst_AC.Database;

            using (Transaction tr = _dbMst_AC.TransactionManager.StartTransaction())
            {
			
                        BlockTable bt = tr.GetObject(_dbMst_AC.BlockTableId, OpenMode.ForRead) as BlockTable;

                        // Abra o espaço de modelo para gravação. 
                        BlockTableRecord btr = tr.GetObject(bt[BlockTableRecord.ModelSpace],
                            OpenMode.ForWrite) as BlockTableRecord;

                        // Crie um objeto ponto 
                        using (DBPoint pt = new DBPoint(new Point3d(PT[0], PT[1], PT[2])))
                        {
							pt.Layer=LAYER;
                            btr.AppendEntity(pt);
                            tr.AddNewlyCreatedDBObject(pt, true);
							// Pdmode and Pdsize belong to the drawing, so they restyle every point
							// already in it. CriaPonto sets a different Pdmode, and whichever
							// method ran last decides how all points look.
							_dbMst_AC.Pdmode = 0;
							_dbMst_AC.Pdsize = 1;
							
							tr.Commit();
				
				
                            return pt.ObjectId;
					 }
			}

		}
       /// <summary>
       /// Adds the point on the current layer and returns no id.
       /// </summary>
       public static void CriaPonto(Point3d PT)
		{
			
            Document _docMst_AC = Application.DocumentManager.MdiActiveDocument;
            Database _dbMst_AC = _docMst_AC.Database;

            using (Transaction tr = _dbMst_AC.TransactionManager.StartTransaction())
            {
			
                        BlockTable bt = tr.GetObject(_dbMst_AC.BlockTableId, OpenMode.ForRead) as BlockTable;

                        // Abra o espaço de modelo para gravação. 
                        BlockTableRecord btr = tr.GetObject(bt[BlockTableRecord.ModelSpace],
                            OpenMode.ForWrite) as BlockTableRecord;

                        // Crie um objeto ponto 
                        using (DBPoint pt = new DBPoint(new Point3d(PT.X, PT.Y, PT.Z)))
                        {
                            btr.AppendEntity(pt);
                            tr.AddNewlyCreatedDBObject(pt, true);
							
					 }
				// This overrides the point style CriaPT sets, for every point in the drawing.
				_dbMst_AC.Pdmode = 34;
				_dbMst_AC.Pdsize = 1;
							
							tr.Commit();
			}

		}
	
	 }
}
