using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace MELROVAN
{
    /// <summary>
    /// Tabela de estatísticas de um grupo (monta_lay_cft)
    /// </summary>
    public class STATISTICS
    {
        /// <summary>
        /// Tabela com o título na primeira linha (células fundidas) e uma linha por item de DADOS, com o canto
        /// superior esquerdo em PT, no bloco ESPACO (model ou paper space); ALTURA é a altura do texto e ESCALA
        /// multiplica todas as medidas da tabela
        /// </summary>
        public static void CriaTabStats(string TITULO, List<List<string>> DADOS, Point3d PT, double ALTURA, double ESCALA, string ESPACO)
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            double H = ALTURA * ESCALA;

            int COLUNAS = 1;
            foreach (List<string> LINHA in DADOS)
                COLUNAS = Math.Max(COLUNAS, LINHA.Count);

            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                BlockTable bt = tr.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                BlockTableRecord btr = tr.GetObject(bt[ESPACO], OpenMode.ForWrite) as BlockTableRecord;

                Table tb = new Table();
                tb.TableStyle = db.Tablestyle;
                tb.SetSize(DADOS.Count + 1, COLUNAS);
                tb.Position = PT;
                tb.SetRowHeight(2 * H);

                tb.MergeCells(CellRange.Create(tb, 0, 0, 0, COLUNAS - 1));
                tb.SetTextHeight(0, 0, H);
                tb.SetTextString(0, 0, TITULO);
                tb.SetAlignment(0, 0, CellAlignment.MiddleCenter);

                for (int j = 0; j < COLUNAS; j++)
                {
                    // Largura pelo texto mais longo da coluna
                    int CARACTERES = 1;
                    for (int i = 0; i < DADOS.Count; i++)
                    {
                        string TEXTO = j < DADOS[i].Count ? DADOS[i][j] : "";
                        CARACTERES = Math.Max(CARACTERES, TEXTO.Length);
                        tb.SetTextHeight(i + 1, j, H);
                        tb.SetTextString(i + 1, j, TEXTO);
                        tb.SetAlignment(i + 1, j, j == 0 ? CellAlignment.MiddleLeft : CellAlignment.MiddleRight);
                    }
                    tb.SetColumnWidth(j, (CARACTERES + 2) * H);
                }
                tb.GenerateLayout();

                btr.AppendEntity(tb);
                tr.AddNewlyCreatedDBObject(tb, true);
                tr.Commit();
            }
        }
    }
}
