/*
 * Builds an AutoCAD table of plot rows from the caller's list, sums the area column and adds the
 * table to model space at a point the user picks. The table has a title row, a header row, one row
 * per entry of DADOS and a merged total row, so it has DADOS.Count + 3 rows. Nothing is drawn if
 * the point prompt is cancelled.
 */
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using System;
using System.Windows.Forms;

namespace MELROVAN
{
    partial class PARALELISMO : Form
    {
        
        public static void Tabela_Dinamica_Viralcool(System.Collections.Generic.List<System.Collections.Generic.List<string>> DADOS)
        {
            
            Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            PromptPointResult per = doc.Editor.GetPoint("\nPonto de inserção da tabela: ");

            if (per.Status == Autodesk.AutoCAD.EditorInput.PromptStatus.OK)
            {
                Table tb = new Table();
                tb.TableStyle = db.Tablestyle;

                // Eight columns match the eight header labels; a DADOS row with more values gets
                // as many columns as it carries.
                int NC = 8;
                foreach (System.Collections.Generic.List<string> LINHA in DADOS) NC = Math.Max(NC, LINHA.Count);
                tb.SetSize(DADOS.Count + 3, NC);
                tb.SetRowHeight(3.5);
                tb.Columns[0].Width = 15;
                tb.Columns[1].Width = 15;
                tb.Columns[2].Width = 20;
                tb.Columns[3].Width = 10;
                tb.Columns[4].Width = 10;
                tb.Columns[5].Width = 10;
                tb.Columns[6].Width = 10;
                tb.Columns[7].Width = 20;

                System.Collections.Generic.List<string> CABEC = new System.Collections.Generic.List<string>();
                CABEC.Add("RELAÇÃO DE TALHÕES");
                CABEC.Add("TALHÃO");
                CABEC.Add("ÁREA");
                CABEC.Add("VARIEDADE");
                CABEC.Add("PL.");
                CABEC.Add("CORTE");
                CABEC.Add("DIST.");
                CABEC.Add("SOLO");
                CABEC.Add("DIVERGÊNCIA");

                tb.Position = per.Value;
                tb.Cells[0, 0].TextHeight = 1.5;
                tb.Cells[0, 0].Alignment = CellAlignment.MiddleCenter;
                tb.Cells[0, 0].TextString = CABEC[0];
                tb.SetRowHeight(3);

                tb.Rows[1].TextHeight = 1.5;

                // CABEC[0] is the title, so header label i goes to column i - 1 of row 1, filling
                // columns 0 to 7.
                for (int i = 1; i < 9;i++)
                {
                    tb.Cells[1, i-1].TextString = CABEC[i];
                }

                double AREA = 0;

                // Data start at row 2, below the title and headers, so entry i lands on row i + 2.
                for(int i=0;i<DADOS.Count;i++)
                {
                    for (int j = 0; j < DADOS[i].Count;j++)
                    {
                        tb.Cells[i + 2,j].TextHeight = 1.5;
                        tb.Cells[i + 2, j].Alignment = CellAlignment.MiddleCenter;
                        tb.Cells[i + 2, j].TextString = DADOS[i][j];
                    }

                    AREA += Convert.ToDouble(DADOS[i][1]);
                }

                // MESCLA
                CellRange rgM = CellRange.Create(tb, DADOS.Count + 2, 0, DADOS.Count + 2, NC - 1);
                // The last row, index DADOS.Count + 2, is merged across all the columns so the
                // total reads as one cell.
                tb.MergeCells(rgM);

                tb.Cells[DADOS.Count + 2, 0].TextHeight = 1.5;
                tb.Cells[DADOS.Count + 2, 0].Alignment = CellAlignment.MiddleCenter;
                tb.Cells[DADOS.Count + 2, 0].TextString = "TOTAL GERAL: " + AREA.ToString("0.00") + " ha";

                

                // Layout is computed from the sizes, texts and merges set above before the table
                // is appended.
                tb.GenerateLayout();

                Transaction t = doc.TransactionManager.StartTransaction();
                using (t)
                {
                    // Append the Table to ModelSpace of the drawing
                    BlockTable bt = (BlockTable)t.GetObject
                      (doc.Database.BlockTableId, OpenMode.ForRead);
                    ((BlockTableRecord)t.GetObject
                      (bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite)).AppendEntity(tb);

                    // Notify the Transaction of the new Table
                    t.AddNewlyCreatedDBObject(tb, true);
                    t.Commit();
                }
            }
        }
    }
}
