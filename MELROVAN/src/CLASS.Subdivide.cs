using Acad = Autodesk.AutoCAD.ApplicationServices;
using AcadDB = Autodesk.AutoCAD.DatabaseServices;
using AGK_Translation_Loader;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Teltano.GeoAPI;
using OSGeo.MapGuide;

namespace MELROVAN
{
    public partial class CLASS : Form
    {
        /// <summary>
        ///  SELECIONAR POR POLILINEA
        /// </summary>
		[Autodesk.AutoCAD.Runtime.CommandMethod("SelectByPolyline")]
		public void SelectByPolyline()
		{			
			// Get the current document and database
			Autodesk.AutoCAD.ApplicationServices.Document acDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
			Autodesk.AutoCAD.DatabaseServices.Database acCurDb = acDoc.Database;

			// Request for objects to be selected in the drawing area
			Editor acDocEd = acDoc.Editor;			
			PromptEntityOptions acSelEntOpts = new PromptEntityOptions("\nSelect polyline: ");
			acSelEntOpts.SetRejectMessage("Must be a polyline.");
			acSelEntOpts.AddAllowedClass(typeof(Autodesk.AutoCAD.DatabaseServices.Polyline), true);
			// The exact-match flag admits only lightweight polylines, not 2D or 3D polylines.
			Autodesk.AutoCAD.EditorInput.PromptEntityResult acSSPrevRes = acDocEd.GetEntity(acSelEntOpts);
			
			// If the prompt status is OK, objects were selected
			if (acSSPrevRes.Status != PromptStatus.OK)
			{
				return;
			}
			
			Point3dCollection pointCol = new Point3dCollection();
			// GetPoint3dAt returns world coordinates. The inverse of the current UCS matrix maps
			// them into the UCS that SelectCrossingPolygon expects.
			Matrix3d UCS2WC = acDocEd.CurrentUserCoordinateSystem.Inverse();
			using (Autodesk.AutoCAD.DatabaseServices.Transaction acTrans = acCurDb.TransactionManager.StartTransaction())
			{
				{
					Autodesk.AutoCAD.DatabaseServices.Polyline poly = (Autodesk.AutoCAD.DatabaseServices.Polyline)acTrans.GetObject(acSSPrevRes.ObjectId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead);
					for (int i = 0; i < poly.NumberOfVertices; i++)
					{
						// Only vertices are read, so bulged segments are treated as straight
						// chords between vertices.
						pointCol.Add(poly.GetPoint3dAt(i).TransformBy(UCS2WC));
					}

					acTrans.Commit();
				}
			}

			dynamic acadObj = Autodesk.AutoCAD.ApplicationServices.Application.AcadApplication;
			// Graphical selection only finds objects shown on screen. Zooming to the extents puts
			// the whole drawing in view, and the next zoom restores the user's view.
			acadObj.ZoomExtents();
			
			Autodesk.AutoCAD.EditorInput.PromptSelectionResult acSSPrompt = acDocEd.SelectCrossingPolygon(pointCol);
			// This runs right after the selection so the user's view is restored.
			acadObj.ZoomPrevious();

			if (acSSPrompt.Status == PromptStatus.OK)
			{
				acDocEd.WriteMessage("\nNumber of selected objects = {0}", acSSPrompt.Value.Count);
				// The result becomes the pickfirst selection, so the next command can act on it.
				acDocEd.SetImpliedSelection(acSSPrompt.Value);
			}
			else
			{
				acDocEd.WriteMessage("\nNone object selected");
			}
		}

        /// <summary>
        /// CLASSIFICACAO MULTIPLA MODELESS DIALOG
        /// </summary>     
        [Autodesk.AutoCAD.Runtime.CommandMethod("k6145517164640")]        
		public static void kcla() { Acad.Application.ShowModelessDialog(new CLASS());}

        /// <summary>
        /// CLASSIFYING
        /// </summary>        
        public void classify_type(string STRDATA, string SFX, SelectionFilter acSelFtr)
		{
			// The dialog is modeless, so the document must be locked before the database is
			// changed.
			using (Acad.Core.Application.DocumentManager.MdiActiveDocument.LockDocument())
			{
				Acad.Document doc = Acad.Core.Application.DocumentManager.MdiActiveDocument;
                Autodesk.AutoCAD.EditorInput.Editor ed = doc.Editor;
                Autodesk.AutoCAD.DatabaseServices.Database db = doc.Database;
                // The form is hidden and focus moved to the drawing so the user can pick objects.
                this.Hide(); Autodesk.AutoCAD.Internal.Utils.SetFocusToDwgView();
                ed.WriteMessage(I18n.TXT("@CLASS_string23"));
                Autodesk.AutoCAD.EditorInput.PromptSelectionResult psr = ed.GetSelection(acSelFtr);
    			if (psr.Status == Autodesk.AutoCAD.EditorInput.PromptStatus.OK)
    			{
    				Autodesk.AutoCAD.EditorInput.SelectionSet ss = psr.Value;
                    AcadDB.Transaction myT = db.TransactionManager.StartTransaction();
    				using (myT)
    				{
                        try
                        {
                            System.Collections.Generic.List<AcadDB.ObjectId> myArrIDS = ss.GetObjectIds().ToList<AcadDB.ObjectId>();
                            for (int k = 0; k < myArrIDS.Count; k++)
                            {
                                AcadDB.ObjectId myItemID = myArrIDS[k];
                                // Objects that are not entities are skipped and left untagged.
                                AcadDB.Entity myItem = myT.GetObject(myItemID, AcadDB.OpenMode.ForWrite) as AcadDB.Entity;
                                if (myItem != null)
                                {
                                    // An application name must be registered in the RegApp table
                                    // before XData can name it.
                                    AddRegAppTableRecord("AGKDATA");
                                    AcadDB.ResultBuffer myRB = new AcadDB.ResultBuffer(new AcadDB.TypedValue(1001, "AGKDATA"), new AcadDB.TypedValue(1000, STRDATA));
                                    // Assigning XData replaces only the data of the application
                                    // named in the 1001 entry. Because of this, the AGKEXPORT data
                                    // read below survives this write.
                                    myItem.XData = myRB;
                                    myRB.Dispose();
                                    /* Reserva das informações de exportação de SIG (AGE) */
                                    string myAGEstr = ""; AddRegAppTableRecord("AGKEXPORT");
                                    AcadDB.ResultBuffer resbuf = myItem.GetXDataForApplication("AGKEXPORT");
                                    // Without AGKEXPORT data, myAGEstr stays empty and an empty
                                    // AGKEXPORT string is written.
                                    if (resbuf != null)
                                    {
                                        foreach (AcadDB.TypedValue myRBD in resbuf)
                                        {
                                            if (myRBD.TypeCode == 1000)
                                            {
                                                // Only the last '#' field is replaced. Example:
                                                // "A#B#C#D#BEX" with SFX "ADA" becomes
                                                // "A#B#C#D#ADA". A value with no '#' is replaced
                                                // entirely by SFX.
                                                string[] data = myRBD.Value.ToString().Split('#');
                                                data[data.Count() - 1] = SFX;
                                                foreach (string myData in data) { myAGEstr = myAGEstr + myData + "#"; }
                                                myAGEstr = myAGEstr.Substring(0, myAGEstr.Length - 1);
                                            }
                                        }
                                        resbuf.Dispose();
                                    }
                                    AddRegAppTableRecord("AGKEXPORT");
                                    AcadDB.ResultBuffer myAGERB = new AcadDB.ResultBuffer(new AcadDB.TypedValue(1001, "AGKEXPORT"), new AcadDB.TypedValue(1000, myAGEstr));
                                    myItem.XData = myAGERB;
                                    myAGERB.Dispose();
                                }
                            }
                            // Commit happens only after every object is tagged. An Autodesk
                            // exception aborts the transaction, so none of the objects in this run
                            // keep new data.
                            myT.Commit();
                        }
                        catch (Autodesk.AutoCAD.Runtime.Exception ex)
                        {
                            MessageBox.Show(ex.Message);
                            myT.Abort();
                        }
    				}
                }
                // The form is shown again whether or not a selection was made.
                this.Show();
            }
        }

        public void classify_subdivide(bool bQTD, double dQTD, bool bTAM, double dTAM, bool bVER, double dVER)
        {
            // With no limit switched on, nothing is selected or changed, and only the message
            // below is shown.
            if (bQTD || bTAM || bVER)
            {
                System.Collections.Generic.List<int> freeGroups = new System.Collections.Generic.List<int>();
                System.Collections.Generic.List<Autodesk.AutoCAD.Colors.Color> freeColors = new System.Collections.Generic.List<Autodesk.AutoCAD.Colors.Color>();
                // The list must hold at least 550 rows. Rows whose fourth column is blank are the
                // free groups, and their index and background colour are taken in list order.
                for (int k = 0; k < 550; k++)
                {
                    if (lvGrupos.Items[k].SubItems[3].Text.Trim() == "")
                    {
                        freeGroups.Add(k);
                        Color mycol = lvGrupos.Items[k].SubItems[0].BackColor;
                        freeColors.Add(Autodesk.AutoCAD.Colors.Color.FromRgb(mycol.R, mycol.G, mycol.B));
                    }
                }
                using (Acad.Core.Application.DocumentManager.MdiActiveDocument.LockDocument())
                {
                    Acad.Document doc = Acad.Core.Application.DocumentManager.MdiActiveDocument;
                    Autodesk.AutoCAD.EditorInput.Editor ed = doc.Editor;
                    Autodesk.AutoCAD.DatabaseServices.Database db = doc.Database;
                    this.Hide();
                    double soma_tam_parte = 0;
                    Autodesk.AutoCAD.Internal.Utils.SetFocusToDwgView();
                    ed.WriteMessage(I18n.TXT("@CLASS_string24"));
                    // Only lightweight polylines and points can be picked.
                    Autodesk.AutoCAD.DatabaseServices.TypedValue[] acTypValAr = new Autodesk.AutoCAD.DatabaseServices.TypedValue[4];
                    acTypValAr.SetValue(new Autodesk.AutoCAD.DatabaseServices.TypedValue((int)Autodesk.AutoCAD.DatabaseServices.DxfCode.Operator, "<OR"), 0);
                    acTypValAr.SetValue(new Autodesk.AutoCAD.DatabaseServices.TypedValue((int)Autodesk.AutoCAD.DatabaseServices.DxfCode.Start, "LWPOLYLINE"), 1);
                    acTypValAr.SetValue(new Autodesk.AutoCAD.DatabaseServices.TypedValue((int)Autodesk.AutoCAD.DatabaseServices.DxfCode.Start, "POINT"), 2);
                    acTypValAr.SetValue(new Autodesk.AutoCAD.DatabaseServices.TypedValue((int)Autodesk.AutoCAD.DatabaseServices.DxfCode.Operator, "OR>"), 3);
                    Autodesk.AutoCAD.EditorInput.SelectionFilter acSelFtr = new Autodesk.AutoCAD.EditorInput.SelectionFilter(acTypValAr);
                    Autodesk.AutoCAD.EditorInput.PromptSelectionResult psr = ed.GetSelection(acSelFtr);
                    System.Collections.Generic.List<AcadDB.ObjectId> myArrIDS = new System.Collections.Generic.List<AcadDB.ObjectId>();
                    if (psr.Status == Autodesk.AutoCAD.EditorInput.PromptStatus.OK)
                    {
                        Autodesk.AutoCAD.EditorInput.SelectionSet ss = psr.Value;
                        AcadDB.Transaction myT = db.TransactionManager.StartTransaction();
                        using (myT)
                        {
                            try
                            {
                                myArrIDS = ss.GetObjectIds().ToList<AcadDB.ObjectId>();
                                // These texts are read once, so every object in this run gets the
                                // same values. A '#' inside any of them adds a field to the
                                // '#'-separated string.
                                string mySTR1 = cbCLI.Text;
                                string mySTR2 = cbFAZ.Text;
                                string mySTR3 = cbTAL.Text;
                                string mySTR4 = cbGLE.Text;
                                double parte_qtd = 0, parte_ver = 0, parte_tam = 0;
                                List<AcadDB.ObjectIdCollection> it_parte = new List<AcadDB.ObjectIdCollection>();
                                AcadDB.ObjectIdCollection parte = new AcadDB.ObjectIdCollection();
                                for (int k = 0; k < myArrIDS.Count; k++)
                                {
                                    AcadDB.ObjectId it_myItemID = myArrIDS[k];
                                    AcadDB.DBObject it_myItem = myT.GetObject(it_myItemID, AcadDB.OpenMode.ForWrite);
                                    AcadDB.Polyline it_myItem_poly = null;
                                    AcadDB.Entity it_myItemEELM = it_myItem as AcadDB.Entity;
                                    // it_myItem_Vert is always 1, so parte_qtd counts objects. A
                                    // point counts as one vertex. An open polyline keeps the kind
                                    // "ADA".
                                    string it_myItemKind = "ADA"; int it_myItem_Vert = 1; int novo_ver = 1;
                                    // The exact type name is compared, which matches lightweight
                                    // polylines. Under the filter, anything else is a point and is
                                    // tagged "FLG".
                                    if (it_myItem.GetType().ToString() == "Autodesk.AutoCAD.DatabaseServices.Polyline")
                                    {
                                        it_myItem_poly = it_myItem as AcadDB.Polyline;
                                        if (it_myItem_poly.Closed) { it_myItemKind = "BEX"; }
                                        novo_ver = it_myItem_poly.NumberOfVertices;
                                    }
                                    else
                                    {
                                        it_myItemKind = "FLG";
                                    }
                                    bool muda_parte = false;
                                    // The checks run in order (object count, then vertices, then
                                    // estimated size), and the first limit exceeded starts a new
                                    // part. Example: with dQTD = 3 and five objects, the parts are
                                    // objects 1–3 and objects 4–5.
                                    if (bQTD && parte_qtd + it_myItem_Vert > dQTD) { muda_parte = true; }
                                    else if (bVER && parte_ver + novo_ver > dVER) { muda_parte = true; }
                                    else if (bTAM)
                                    {
                                        // This estimates the size of the current part if this
                                        // object were added. dTAM must use the same unit that
                                        // ShapefileSize returns.
                                        parte_tam = Utils.ShapefileSize(Convert.ToInt32(Math.Truncate(parte_qtd + it_myItem_Vert)), Convert.ToInt32(Math.Truncate(parte_ver + novo_ver)), GeometryType.Polygon);
                                        if (soma_tam_parte + parte_tam > dTAM) { muda_parte = true; }
                                    }
                                    // The new part starts with the current object, so the counters
                                    // restart from its values.
                                    if (muda_parte)
                                    {
                                        parte_qtd = it_myItem_Vert;
                                        parte_ver = novo_ver;
                                        parte_tam = Utils.ShapefileSize(Convert.ToInt32(Math.Truncate(parte_qtd)), Convert.ToInt32(Math.Truncate(parte_ver)), GeometryType.Polygon);
                                        // An empty part is never stored. An object that exceeds a
                                        // limit by itself still forms its own part of one.
                                        if (parte.Count > 0) { it_parte.Add(parte); }
                                        parte = new AcadDB.ObjectIdCollection();
                                    }
                                    else { parte_qtd += it_myItem_Vert; parte_ver += novo_ver; parte_tam = Utils.ShapefileSize(Convert.ToInt32(Math.Truncate(parte_qtd)), Convert.ToInt32(Math.Truncate(parte_ver)), GeometryType.Polygon); }
                                    parte.Add(it_myItemID);
                                    if (it_myItemEELM != null)
                                    {
                                        AddRegAppTableRecord("AGKEXPORT");
                                        AcadDB.ResultBuffer myRB = new AcadDB.ResultBuffer(new AcadDB.TypedValue(1001, "AGKEXPORT"), new AcadDB.TypedValue(1000, mySTR1 + "#" + mySTR2 + "#" + mySTR3 + "#" + mySTR4 + "#" + it_myItemKind));
                                        it_myItemEELM.XData = myRB;
                                        myRB.Dispose();
                                        if (it_myItem_poly != null)
                                        {
                                            if (it_myItem_poly.Closed)
                                            {
                                                AddRegAppTableRecord("AGKDATA");
                                                // Closed polylines are marked as an outer limit,
                                                // open ones as a curve, and points as a flag.
                                                AcadDB.ResultBuffer myRB_2 = new AcadDB.ResultBuffer(new AcadDB.TypedValue(1001, "AGKDATA"), new AcadDB.TypedValue(1000, "0#0#0#LIMITE EXTERNO"));
                                                it_myItem_poly.XData = myRB_2;
                                                myRB_2.Dispose();
                                            }
                                            else
                                            {
                                                AddRegAppTableRecord("AGKDATA");
                                                AcadDB.ResultBuffer myRB_2 = new AcadDB.ResultBuffer(new AcadDB.TypedValue(1001, "AGKDATA"), new AcadDB.TypedValue(1000, "0#0#CURVA"));
                                                it_myItem_poly.XData = myRB_2;
                                                myRB_2.Dispose();
                                            }
                                        }
                                        else
                                        {
                                            AddRegAppTableRecord("AGKDATA");
                                            AcadDB.ResultBuffer myRB_2 = new AcadDB.ResultBuffer(new AcadDB.TypedValue(1001, "AGKDATA"), new AcadDB.TypedValue(1000, "0#0#FLAG"));
                                            it_myItemEELM.XData = myRB_2;
                                            myRB_2.Dispose();
                                        }
                                    }
                                }
                                // The last open part is stored here because no later object closes
                                // it.
                                if (parte.Count > 0) { it_parte.Add(parte); }
                                int idx_parte = 0;
                                // Group tags are written only after all parts are known. Each
                                // object gets the group row index and that row's colour.
                                foreach (AcadDB.ObjectIdCollection item_parte in it_parte)
                                {
                                    foreach (AcadDB.ObjectId item_obj_parte in item_parte)
                                    {
                                        AcadDB.Entity it_myItemEELM = myT.GetObject(item_obj_parte, AcadDB.OpenMode.ForWrite) as AcadDB.Entity;
                                        if (it_myItemEELM != null)
                                        {
                                            AddRegAppTableRecord("AGKGROUP");
                                            // Parts take free rows in order. There must be no more
                                            // parts than free rows, or freeGroups is indexed past
                                            // its end.
                                            AcadDB.ResultBuffer myRB = new AcadDB.ResultBuffer(new AcadDB.TypedValue(1001, "AGKGROUP"), new AcadDB.TypedValue(1000, freeGroups[idx_parte].ToString()));
                                            it_myItemEELM.XData = myRB; it_myItemEELM.Color = freeColors[idx_parte];
                                            myRB.Dispose();
                                        }
                                    }
                                    idx_parte += 1;
                                }

                                myT.Commit();
                            }
                            catch (Autodesk.AutoCAD.Runtime.Exception ex)
                            {
                                MessageBox.Show(ex.Message);
                                myT.Abort();
                            }
                        }
                    }
                    this.Show();
                    monta_lv_classificacao();
                }
            }
            else { MessageBox.Show("Você deve configurar os Limites de Seleção na aba Opções Avançadas para poder utilizar este comando.", "Ligar Limites de Seleção", MessageBoxButtons.OK, MessageBoxIcon.Information); }    // END CHECK
        }
    } // END CLASS 
} // END NAMESPACE
