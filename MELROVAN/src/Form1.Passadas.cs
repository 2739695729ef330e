using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using static Autodesk.AutoCAD.DatabaseServices.Intersect;

using Autodesk.AutoCAD.Internal;

namespace MELROVAN
{
    public partial class Form1 : System.Windows.Forms.Form
    {
        /// <summary>
        /// Signed shoelace area over the vertices, ignoring bulges. With this sign order, clockwise
        /// rings come out positive. For example, the counterclockwise unit square
        /// (0,0),(1,0),(1,1),(0,1) gives -1.
        /// </summary>
        private double GetAreaDMD(Polyline oPoly)
        {
            int nVertices = oPoly.NumberOfVertices - 1;
            double lv_AreaC = 0;
            for (int i = 0; i < nVertices; i++)
            {
                lv_AreaC -= oPoly.GetPoint2dAt(i).X * oPoly.GetPoint2dAt(i + 1).Y;
                lv_AreaC += oPoly.GetPoint2dAt(i).Y * oPoly.GetPoint2dAt(i + 1).X;
            }
            // Closing term from the last vertex back to the first. A polyline with no vertices
            // throws here.
            lv_AreaC -= oPoly.GetPoint2dAt(nVertices).X * oPoly.GetPoint2dAt(0).Y;
            lv_AreaC += oPoly.GetPoint2dAt(nVertices).Y * oPoly.GetPoint2dAt(0).X;
            return (lv_AreaC) / 2;
        }


        /// <summary>
        /// Draws a number of parallel passes around each selected polyline at an even spacing.
        /// </summary>
        [Autodesk.AutoCAD.Runtime.CommandMethod("k6662")]
        public void bdd2()
        {
            Document acDoc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
            Database acCurDb = acDoc.Database;

            Editor acEd = acDoc.Editor;
            using (Transaction tr = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction())
            {
                try
                {
                    // Create a TypedValue array to define the filter criteria

                    // Request user to select LWPolylines.

                    PromptSelectionOptions pso = new PromptSelectionOptions();

                    pso.SingleOnly = false;

                    pso.SinglePickInSpace = true;

                    TypedValue[] tvs = new TypedValue[] {
            new TypedValue((int)DxfCode.Start, "LWPOLYLINE")
        };

                    // Request user to select objects

                    PromptSelectionResult oResult = acEd.GetSelection(pso, new SelectionFilter(tvs));

                    if (oResult.Status == PromptStatus.OK)
                    {

                        // Open the Block table
                        BlockTable acBlkTbl;
                        acBlkTbl = tr.GetObject(acCurDb.BlockTableId,
                                                        OpenMode.ForRead) as BlockTable;

                        // Open the Block table record Model space
                        BlockTableRecord acBlkTblRec;
                        acBlkTblRec = tr.GetObject(acBlkTbl[BlockTableRecord.ModelSpace],
                                                        OpenMode.ForWrite) as BlockTableRecord;

                        List<ObjectId> zonasProd = new List<ObjectId>();

                        SelectionSet acSSet = oResult.Value;

                        PromptDoubleOptions pdo = new PromptDoubleOptions("\nEspaçamento: ");
                        pdo.AllowNegative = false;
                        pdo.AllowNone = false;
                        // Zero and negative spacing are rejected at the prompt.
                        pdo.AllowZero = false;
                        pdo.AllowArbitraryInput = true;

                        PromptDoubleResult pdr = acDoc.Editor.GetDouble(pdo);
                        if (pdr.Status != PromptStatus.OK)
                            return;
                        double espaco = pdr.Value;


                        PromptIntegerOptions pio = new PromptIntegerOptions("\nPassadas: ");
                        // A count of zero or less draws no passes.
                        int gpmPassadas = (int)(acDoc.Editor.GetInteger(pio).Value);

                        for (int z = 0; z < acSSet.Count; z++)
                        {

                            ObjectId IdCurv = acSSet.GetObjectIds()[z];

                            Polyline curv = tr.GetObject(IdCurv, OpenMode.ForWrite) as Polyline;

                            // The first pass sits half a spacing from the boundary, and each later
                            // pass one full spacing further out. For example, spacing 3 with 3
                            // passes gives offsets of 1.5, 4.5 and 7.5.
                            double repatt = espaco / 2;

                            // +1 or -1 from the winding. This makes clockwise and counterclockwise
                            // polylines offset to the same relative side. A zero-area polyline
                            // gives NaN here and is skipped.
                            double sinal = GetAreaDMD(curv) / Math.Abs(GetAreaDMD(curv));
                            if (double.IsNaN(sinal))
                                continue;




                            for (int w = 0; w < gpmPassadas; w++)
                            {
                                var dbCol = curv.GetOffsetCurves(System.Convert.ToDouble(repatt) * sinal);
                                List<List<Point3d>> pontos = new List<List<Point3d>>();

                                foreach (Entity acEnt in dbCol)
                                {
                                    acBlkTblRec.AppendEntity(acEnt);
                                    tr.AddNewlyCreatedDBObject(acEnt, true);
                                }
                                // Offsets are always taken from the original polyline, not from
                                // the previous pass.
                                repatt += espaco;
                            }






                        }

                    }


                    // Without this, every pass drawn is discarded when the transaction is
                    // disposed.
                    tr.Commit();
                }
                catch (System.Exception ex)
                {
                    acEd.WriteMessage(ex.Message);
                    return;

                }
            }

        }
    }


}
