/*
 * Reads a semicolon-separated text file into rows of fields, draws them as an AutoCAD table at a
 * picked point and adds the table to model space. The first line supplies the title (field 0) and
 * the column headers (the remaining fields). The middle lines are data, and the last line becomes
 * a total row. The file is read before the prompt, so it is read even when the user cancels.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Npgsql;
using DotSpatial.Topology;
using MELROVAN;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Internal;
using System.IO;

namespace MELROVAN
{
    public partial class PARALELISMO : Form
    {
        [Autodesk.AutoCAD.Runtime.CommandMethod("k1n5748741")]
        public static void Tabela_Areas()
        {
            Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Autodesk.AutoCAD.DatabaseServices.Database db = doc.Database;
            Autodesk.AutoCAD.EditorInput.Editor ed = doc.Editor;

            System.Collections.Generic.List<System.Collections.Generic.List<string>> DADOS = new System.Collections.Generic.List<System.Collections.Generic.List<string>>();

            // On .NET Framework, Encoding.Default is the system ANSI code page, so accented text
            // must be saved in that encoding to show correctly.
            StreamReader sr = new StreamReader(@"c:\teltano\agrocad\data\temp.txt", System.Text.Encoding.Default);

            String line = sr.ReadLine();

            while (line != null)
            {
                DADOS.Add(line.Split(';').ToList());
                line = sr.ReadLine();
            }
            sr.Close();

            PromptPointResult per = ed.GetPoint("\nPonto de inserção da tabela: ");

            if (per.Status == Autodesk.AutoCAD.EditorInput.PromptStatus.OK)
            {
                Table tb = new Table();
                tb.TableStyle = db.Tablestyle;

                // There is one column per header field, and one more row than the file has lines.
                // Example: a file of five lines whose first is "TITLE;A;B;C" gives a table of 6
                // rows by 3 columns.
                tb.SetSize(DADOS.Count + 1, DADOS[0].Count - 1);
                tb.SetRowHeight(50);
                tb.SetColumnWidth(100);

                tb.Position = per.Value;
                tb.Cells[0, 0].TextHeight = 10;
                tb.Cells[0, 0].Alignment = CellAlignment.MiddleCenter;
                tb.Cells[0, 0].TextString = DADOS[0][0];
                tb.SetRowHeight(30);

                tb.Rows[1].TextHeight = 10;

                for (int i = 1; i < DADOS[0].Count; i++)
                {
                    tb.Cells[1, i - 1].TextString = DADOS[0][i];
                }

                for (int i = 1; i < DADOS.Count - 1; i++)
                {
                    for (int j = 0; j < DADOS[i].Count; j++)
                    {
                        tb.Cells[i + 1, j].TextHeight = 10;
                        tb.Cells[i + 1, j].Alignment = CellAlignment.MiddleCenter;
                        tb.Cells[i + 1, j].TextString = DADOS[i][j];
                    }
                }

                System.Collections.Generic.List<string> TOTAL_LINHA = new System.Collections.Generic.List<string>();
                // The total row depends on the width of the last line. With exactly four fields it
                // shows fields 3 and 0; otherwise it shows fields 4, 0 and 1, so that line must
                // have at least five fields. Both forms end with "100.0".
                if (DADOS.Last().Count == 4)
                {
                    TOTAL_LINHA = new System.Collections.Generic.List<string>() { DADOS.Last()[3], DADOS.Last()[0], "100.0" };
                }
                else
                {
                    TOTAL_LINHA = new System.Collections.Generic.List<string>() { DADOS.Last()[4], DADOS.Last()[0], DADOS.Last()[1], "100.0" };
                }

                for (int i = 0; i < TOTAL_LINHA.Count; i++)
                {
                    // Row index DADOS.Count is the final row of the table, one past the last data
                    // row.
                    tb.Cells[DADOS.Count, i].TextHeight = 10;
                    tb.Cells[DADOS.Count, i].Alignment = CellAlignment.MiddleCenter;
                    tb.Cells[DADOS.Count, i].TextString = TOTAL_LINHA[i];
                }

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
