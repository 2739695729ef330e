/*
 * Helpers that draw points, segments, polylines, filled polygons and a colour-coded thematic layer
 * in the active drawing, plus a routine that colours copies of selected polylines by how many of
 * them cross a short fence. Each creator opens its own transaction on the active database, appends
 * to model space, commits and returns an ObjectId (CriaLayer returns the layer name instead).
 * Started while another transaction is open, that transaction is nested, and its result survives
 * only if the outer one commits. Classifica_Enxurrada shares the ENXU id collection with
 * ApagaEnxurrada, which clears earlier copies before new ones are added.
 */
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Color = Autodesk.AutoCAD.Colors.Color;

namespace MELROVAN
{
    public partial class Form1 : System.Windows.Forms.Form
    {
        /// <summary>
        /// Ponto a uma distância e ângulo (radianos) do ponto dado
        /// </summary>
        public static Point2d PolarPoints(Point2d pPt, double dAng, double dDis)
        {
            // The angle is in radians, counterclockwise from the X axis; for example (0,0), π/2
            // and 0.1 give about (0, 0.1). A negative distance points the opposite way.
            return new Point2d(pPt.X + dDis * Math.Cos(dAng), pPt.Y + dDis * Math.Sin(dAng));
        }

        /// <summary>
        /// Estaca de PARALELISMO na layer corrente
        /// </summary>
        public static ObjectId CriaEstaca(Point2d P1, Point2d P2, Color COR)
        {
            // CLAYER holds the current layer name, passed on so the stake lands there.
            return PARALELISMO.CriaEstaca(P1, P2, COR, (string)Autodesk.AutoCAD.ApplicationServices.Core.Application.GetSystemVariable("CLAYER"));
        }

        /// <summary>
        /// Ponto (DBPoint) no model space, na layer corrente
        /// </summary>
        public static ObjectId CriaPonto(Point3d PT)
        {
            Database acCurDb = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;
            // The commit is needed for the point to stay; disposing uncommitted discards it.
            using (Transaction acTrans = acCurDb.TransactionManager.StartTransaction())
            {
                BlockTable acBlkTbl = acTrans.GetObject(acCurDb.BlockTableId, OpenMode.ForRead) as BlockTable;
                BlockTableRecord acBlkTblRec = acTrans.GetObject(acBlkTbl[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
                DBPoint acPoint = new DBPoint(PT);
                acBlkTblRec.AppendEntity(acPoint);
                acTrans.AddNewlyCreatedDBObject(acPoint, true);
                acTrans.Commit();
                // The id was assigned at AppendEntity and remains usable after the transaction
                // ends.
                return acPoint.ObjectId;
            }
        }

        /// <summary>
        /// Ângulo interno (graus, de 0 a 180) no vértice B do caminho A-B-C
        /// </summary>
        public static double AnguloInterno(Point2d A, Point2d B, Point2d C)
        {
            // Both legs start at B, so the angle measured is the one at the middle vertex.
            Vector2d v1 = A - B, v2 = C - B;
            // A zero-length leg (A or C equal to B) would divide by zero, so 0 is returned instead
            // of NaN.
            if (v1.Length == 0 || v2.Length == 0) return 0;
            double cos = (v1.X * v2.X + v1.Y * v2.Y) / (v1.Length * v2.Length);
            // Rounding can push cos slightly past ±1, where Acos returns NaN, so it is clamped
            // first. For example A(1,0), B(0,0), C(0,1) gives cos 0 and 90 degrees.
            return Math.Acos(Math.Max(-1, Math.Min(1, cos))) * 180 / Math.PI;
        }

        /// <summary>
        /// Desenha o caminho da manobra como uma polilinha no model space, na layer corrente
        /// </summary>
        public static ObjectId DesPoly(List<Point2d> PTS)
        {
            Point2dCollection pc = new Point2dCollection();
            foreach (Point2d p in PTS) pc.Add(p);
            // Index 256 with ByLayer makes the polyline take its layer's colour.
            return PARALELISMO.CriaPolilinha(pc, Color.FromColorIndex(Autodesk.AutoCAD.Colors.ColorMethod.ByLayer, 256));
        }

        /// <summary>
        /// Classifica as linhas de enxurrada: cada polilinha recebe uma cópia colorida pelo número de linhas
        /// da seleção que cruzam uma cerca de 0,2 no meio do seu primeiro segmento (1 ciano, 2 verde, 3 amarelo,
        /// 4 laranja, mais vermelho). As cópias ficam em ENXU para ApagaEnxurrada; manter = false apaga antes a
        /// classificação anterior.
        /// </summary>
        public static void Classifica_Enxurrada(SelectionSet SS, bool manter)
        {
            Document acadDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Editor ed = acadDoc.Editor;
            Database acCurDb = acadDoc.Database;
            // The earlier copies are erased in a separate transaction that finishes before this
            // one starts.
            if (!manter) ApagaEnxurrada();
            // Copied into a list so fence hits can be checked against the selection; crossings
            // outside it are not counted.
            List<ObjectId> selecionados = new List<ObjectId>(SS.GetObjectIds());
            // Only the entity type is filtered here, so crossings on any layer are found, then
            // narrowed by the selection test below.
            SelectionFilter SF = new SelectionFilter(new TypedValue[] { new TypedValue((int)DxfCode.Start, "LWPOLYLINE") });
            using (Transaction tr = acCurDb.TransactionManager.StartTransaction())
            {
                BlockTable bt = tr.GetObject(acCurDb.BlockTableId, OpenMode.ForRead) as BlockTable;
                BlockTableRecord btr = tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
                foreach (ObjectId item in selecionados)
                {
                    Polyline poly = tr.GetObject(item, OpenMode.ForRead) as Polyline;
                    // Non-polylines and polylines with fewer than two vertices are skipped rather
                    // than throwing, so one bad entity does not abort the batch.
                    if (poly == null || poly.NumberOfVertices < 2) continue;
                    Point2d Pi = poly.GetPoint2dAt(0);
                    Point2d Pf = poly.GetPoint2dAt(1);
                    Point2d medio = new Point2d((Pi.X + Pf.X) / 2, (Pi.Y + Pf.Y) / 2);
                    double angulo = angpts(Pi, Pf);
                    Point2d P4 = PolarPoints(medio, angulo + Math.PI / 2, 0.1);
                    Point2d P5 = PolarPoints(medio, angulo - Math.PI / 2, 0.1);
                    Point3dCollection fence = new Point3dCollection();
                    fence.Add(new Point3d(P4.X, P4.Y, 0));
                    fence.Add(new Point3d(P5.X, P5.Y, 0));
                    // The fence crosses this polyline's own first segment, so n normally includes
                    // the polyline itself.
                    PromptSelectionResult cruz = ed.SelectFence(fence, SF);
                    int n = 0;
                    if (cruz.Status == PromptStatus.OK)
                        foreach (ObjectId id in cruz.Value.GetObjectIds())
                            if (selecionados.Contains(id)) n++;
                    // n of 0 or 1 takes index 4; for example n = 3 gives 2 and n = 7 gives 1.
                    short cor = n <= 1 ? (short)4 : n == 2 ? (short)3 : n == 3 ? (short)2 : n == 4 ? (short)30 : (short)1;
                    // The clone keeps the source's geometry and layer, leaving the original
                    // untouched; only its colour changes.
                    Polyline copia = (Polyline)poly.Clone();
                    copia.Color = Color.FromColorIndex(Autodesk.AutoCAD.Colors.ColorMethod.ByAci, cor);
                    btr.AppendEntity(copia);
                    tr.AddNewlyCreatedDBObject(copia, true);
                    // The id is read after AddNewlyCreatedDBObject, once the copy belongs to the
                    // database.
                    ENXU.Add(copia.ObjectId);
                }
                tr.Commit();
            }
        }
        /// <summary>
        /// Ponto (DBPoint) colorido no model space, na layer corrente
        /// </summary>
        public static ObjectId CriaPonto(Point2d PT, Color COR)
        {
            Database acCurDb = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;
            using (Transaction acTrans = acCurDb.TransactionManager.StartTransaction())
            {
                BlockTable acBlkTbl = acTrans.GetObject(acCurDb.BlockTableId, OpenMode.ForRead) as BlockTable;
                BlockTableRecord acBlkTblRec = acTrans.GetObject(acBlkTbl[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
                // Z is set to 0 regardless of any elevation elsewhere.
                DBPoint acPoint = new DBPoint(new Point3d(PT.X, PT.Y, 0));
                acPoint.Color = COR;
                acBlkTblRec.AppendEntity(acPoint);
                acTrans.AddNewlyCreatedDBObject(acPoint, true);
                acTrans.Commit();
                return acPoint.ObjectId;
            }
        }

        /// <summary>
        /// Segmento colorido (polilinha de 2 vértices) no model space, na layer corrente
        /// </summary>
        public static ObjectId CriaPolyline(Point2d P1, Point2d P2, Color COR)
        {
            // Delegates directly, so the segment goes on the current layer like any stake.
            return CriaEstaca(P1, P2, COR);
        }

        /// <summary>
        /// Polígono preenchido de uma classe: contorno fechado e hachura SOLID com a cor dada, na layer dada
        /// </summary>
        public static ObjectId CriaMPolygon(List<Point3d> PTS, Color COR, string LAYER)
        {
            // Fewer than three points cannot enclose an area; the database is left untouched and
            // ObjectId.Null returned.
            if (PTS.Count < 3) return ObjectId.Null;
            Database acCurDb = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;
            using (Transaction acTrans = acCurDb.TransactionManager.StartTransaction())
            {
                BlockTable acBlkTbl = acTrans.GetObject(acCurDb.BlockTableId, OpenMode.ForRead) as BlockTable;
                BlockTableRecord acBlkTblRec = acTrans.GetObject(acBlkTbl[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
                Polyline contorno = new Polyline();
                for (int i = 0; i < PTS.Count; i++)
                    contorno.AddVertexAt(i, new Point2d(PTS[i].X, PTS[i].Y), 0, 0, 0);
                // Closing adds the last-to-first side, so the first point need not be repeated in
                // PTS.
                contorno.Closed = true;
                contorno.Layer = LAYER;
                contorno.Color = COR;
                acBlkTblRec.AppendEntity(contorno);
                acTrans.AddNewlyCreatedDBObject(contorno, true);
                Hatch hachura = new Hatch();
                // The outline must already be in the database for AppendLoop to take it by
                // ObjectId.
                acBlkTblRec.AppendEntity(hachura);
                acTrans.AddNewlyCreatedDBObject(hachura, true);
                hachura.SetHatchPattern(HatchPatternType.PreDefined, "SOLID");
                hachura.Layer = LAYER;
                hachura.Color = COR;
                hachura.AppendLoop(HatchLoopTypes.Outermost, new ObjectIdCollection { contorno.ObjectId });
                // Computes the solid fill from the loop just appended.
                hachura.EvaluateHatch(true);
                acTrans.Commit();
                // The hatch id is returned, not the outline's.
                return hachura.ObjectId;
            }
        }

        /// <summary>
        /// Layer do mapa temático: cria (se não existe) a layer com a cor dada e guarda a legenda
        /// ("min;max;R,G,B;...") na descrição; devolve o nome usado
        /// </summary>
        public static string CriaLayer(string NOME, string LEGENDA, Color COR)
        {
            // Null, empty or whitespace names fall back to the default layer name.
            string nome = string.IsNullOrWhiteSpace(NOME) ? "MAPA TEMATICO" : NOME.Trim();
            // Each listed character becomes an underscore; for example "Solo: A/B" becomes "Solo_
            // A_B".
            foreach (char c in "<>/\\\":;?*|,=`") nome = nome.Replace(c, '_');
            Database acCurDb = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;
            using (Transaction acTrans = acCurDb.TransactionManager.StartTransaction())
            {
                LayerTable lt = acTrans.GetObject(acCurDb.LayerTableId, OpenMode.ForRead) as LayerTable;
                LayerTableRecord ltr;
                // An existing layer is reused, and its colour and description are overwritten
                // below.
                if (lt.Has(nome))
                    ltr = acTrans.GetObject(lt[nome], OpenMode.ForWrite) as LayerTableRecord;
                else
                {
                    ltr = new LayerTableRecord();
                    ltr.Name = nome;
                    // The table was opened for read, so it must be upgraded before a layer can be
                    // added.
                    lt.UpgradeOpen();
                    lt.Add(ltr);
                    acTrans.AddNewlyCreatedDBObject(ltr, true);
                }
                ltr.Color = COR;
                ltr.Description = LEGENDA ?? "";
                acTrans.Commit();
            }
            // Callers should use this sanitized name, which may differ from NOME.
            return nome;
        }
    }
}
