/*
 * Gathers data for a field-map legend and draws a plot table in the active drawing. The legend
 * command sums the areas of plot outlines on layers starting with T, takes the plot code from the
 * last outline read, and chains four database lookups: plot, then sector, property and owner. It
 * hands every legend value to LISP as LEG_* symbols. VerificaUnidadeWeltetra must run before any
 * connection is opened, because it both returns the unit code and sets the shared static
 * connection string. The table routine sorts rows by plot number and builds a grid of lines and
 * texts, each committed in its own transaction by CriaLinha and CriaTexto.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Npgsql;
using NpgsqlTypes;

namespace MELROVAN
{
    public partial class PARALELISMO : Form
    {
        /// <summary>
        /// Command that fills the legend symbols, in this order: unit lookup, crop-year prompt,
        /// polyline scan, four chained queries, then LISP symbols. If no outline matches the
        /// filter, nothing after the scan runs and no LEG_* symbol is set.
        /// </summary>
        [CommandMethod("k51951r")]
        public void LegendaWeltetra()
        {
            Document acadApp = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database acCurDb = acadApp.Database;
            Editor ed = acadApp.Editor;

            string codpro = "";
            // An empty CODPROP symbol selects the plot query without the property filter further
            // down.
            codpro = Convert.ToString(acadApp.GetLispSymbol("CODPROP"));
            // Besides returning the unit, this call sets STRCONEXAO_WELTETRA, which the connection
            // opened below depends on.
            string unidade = VerificaUnidadeWeltetra();
            acadApp.SetLispSymbol("UNIDADE_WELTETRA", unidade);

            // The current year is the fallback when the prompt below does not return OK, e.g. on
            // cancel.
            string safra = DateTime.Now.Year.ToString("0");

            PromptIntegerOptions pStringOptions = new PromptIntegerOptions("");
            pStringOptions.Message = "\nQue safra deve aparecer na legenda? ";
            // The prompt itself refuses zero and negative years, and pressing Enter takes the
            // default current year.
            pStringOptions.AllowZero = false;
            pStringOptions.AllowNegative = false;
            pStringOptions.AllowNone = false;
            pStringOptions.DefaultValue = DateTime.Now.Year;
            PromptIntegerResult res = ed.GetInteger(pStringOptions);
            if (res.Status == PromptStatus.OK)
            {
                safra = res.Value.ToString("0");
            }

            LEGENDA_VIR L = new LEGENDA_VIR();
            List<WELTETRA_TAL> _VTL = new List<WELTETRA_TAL>();
            List<PROJETO_TAL> _PTL = new List<PROJETO_TAL>();
            try
            {
                // The filter matches lightweight polylines whose layer name starts with T, e.g. a
                // layer T12.
                TypedValue[] filList = new TypedValue[4];
                filList.SetValue(new TypedValue((int)DxfCode.Operator, "<AND"), 0);
                filList.SetValue(new TypedValue((int)DxfCode.Start, "LWPOLYLINE"), 1);
                filList.SetValue(new TypedValue((int)DxfCode.LayerName, "T*"), 2);
                filList.SetValue(new TypedValue((int)DxfCode.Operator, "AND>"), 3);
                SelectionFilter selFilter = new SelectionFilter(filList);
                acSSPrompt = ed.SelectAll(selFilter);
                if (acSSPrompt.Status == PromptStatus.OK)
                {
                    SelectionSet objIds = acSSPrompt.Value;
                    string tal = "";
                    double ar = 0;
                    double UTM_E = 0;
                    double UTM_N = 0;
                    using (Transaction acTrans = acCurDb.TransactionManager.StartTransaction())
                    {
                        try
                        {
                            // ar accumulates across all outlines, but tal, UTM_E and UTM_N are
                            // overwritten on each pass, so they end up holding values from the
                            // last polyline in the selection.
                            for (int i = 0; i < objIds.Count; i++)
                            {
                                ObjectId objId = objIds.GetObjectIds()[i];

                                Polyline poly = acTrans.GetObject(objId, OpenMode.ForRead) as Polyline;
                                Point2dCollection pl = new Point2dCollection();
                                if (poly != null)
                                {
                                    // Drops the first character of the layer name, so layer T12
                                    // gives plot code 12.
                                    tal = poly.Layer.Substring(1).Trim();
                                    // Each area is converted from square metres to hectares and
                                    // rounded to two decimals before summing: 12345 m² gives
                                    // 1.2345, then 1.23.
                                    ar = ar + Convert.ToDouble((poly.Area / 10000).ToString("0.00"));
                                    // The outline's first vertex serves as its reference
                                    // coordinate.
                                    UTM_E = poly.GetPoint2dAt(0).X;
                                    UTM_N = poly.GetPoint2dAt(0).Y;
                                }
                            }
                        }
                        catch (Autodesk.AutoCAD.Runtime.Exception ex)
                        {
                            // Only AutoCAD runtime errors are caught. The transaction is aborted,
                            // but the values gathered so far are still used below.
                            MessageBox.Show(ex.Message.ToString());
                            acTrans.Abort();
                        }
                    }

                    // Conexão

                    using (NpgsqlConnection _conexao = new NpgsqlConnection(STRCONEXAO_WELTETRA))
                    {
                    // Database errors from Npgsql are shown by the last handler in this method.
                    _conexao.Open();

                    NpgsqlCommand _comando = new NpgsqlCommand("select cn02codpro, sc10km, sc07setor, cn02codemp from sc10t1 where cn02codemp = @unidade and sc10cod = @tal", _conexao);
                    // With a property code, the plot lookup is narrowed to that property. The
                    // codpro parameter is only added when the query text uses it.
                    if (codpro != "")
                    {
                        _comando = new NpgsqlCommand("select cn02codpro, sc10km, sc07setor, cn02codemp from sc10t1 where cn02codemp = @unidade and cn02codpro = @codpro and sc10cod = @tal", _conexao);
                        _comando.Parameters.Add(new NpgsqlParameter("codpro", NpgsqlDbType.Unknown) { Value = codpro });
                    }
                    _comando.Parameters.Add(new NpgsqlParameter("unidade", NpgsqlDbType.Unknown) { Value = unidade });
                    _comando.Parameters.Add(new NpgsqlParameter("tal", NpgsqlDbType.Unknown) { Value = tal });
                    NpgsqlDataReader _reader = _comando.ExecuteReader();

                    string cn02codpro = "";
                    string sc10km = "";
                    string sc07setor = "";
                    string sc07desse = "";

                    // Each read loop keeps the last row. With no rows the values stay empty
                    // strings, and the later lookups run with empty keys.
                    while (_reader.Read())
                    {
                        cn02codpro = _reader[0].ToString();
                        sc10km = _reader[1].ToString();
                        sc07setor = _reader[2].ToString();
                        sc07desse = _reader[2].ToString();
                    }
                    // Each reader is closed before the next command, since the connection carries
                    // only one open reader at a time.
                    _reader.Close();

                    // Looks up the sector description from the sector code found for the plot.
                    _comando = new NpgsqlCommand("select sc07setor, sc07dsc, sc01codemp from sc07t where sc01codemp = @unidade and sc07setor = @setor", _conexao);
                    _comando.Parameters.Add(new NpgsqlParameter("unidade", NpgsqlDbType.Unknown) { Value = unidade });
                    _comando.Parameters.Add(new NpgsqlParameter("setor", NpgsqlDbType.Unknown) { Value = sc07setor });
                    _reader = _comando.ExecuteReader();
                    string sc07dsc = "";
                    while (_reader.Read())
                    {
                        sc07dsc = _reader[1].ToString();
                    }
                    _reader.Close();

                    // The legend reference takes the sector description, replacing the sector code
                    // assigned in the first read loop.
                    sc07desse = sc07dsc;

                    // Looks up the property record, keyed by the property code returned for the
                    // plot rather than by the CODPROP symbol.
                    _comando = new NpgsqlCommand("select cn02funagr, fi15codcf, cn02cidade, cn02flacla, cn02incra from cn02t where cn02codemp = @unidade and cn02codpro = @codpro", _conexao);
                    _comando.Parameters.Add(new NpgsqlParameter("unidade", NpgsqlDbType.Unknown) { Value = unidade });
                    _comando.Parameters.Add(new NpgsqlParameter("codpro", NpgsqlDbType.Unknown) { Value = cn02codpro });
                    _reader = _comando.ExecuteReader();
                    string cn02funagr = "";
                    string fi15codcf = "";
                    string cn02cidade = "";
                    string cn02flacla = "";
                    string cn02incra = "";
                    while (_reader.Read())
                    {
                        cn02funagr = _reader[0].ToString();
                        fi15codcf = _reader[1].ToString();
                        cn02cidade = _reader[2].ToString();
                        // Upper-cased and trimmed so the switch below can match single letters.
                        cn02flacla = _reader[3].ToString().ToUpper().Trim();
                        cn02incra = _reader[4].ToString();
                    }
                    _reader.Close();

                    string cn02flacla_T = "";
                    // Any other letter, or none, leaves the type text empty.
                    switch (cn02flacla)
                    {
                        case "R":
                            cn02flacla_T = "PARCERIA";
                            break;
                        case "F":
                            cn02flacla_T = "FORNECEDOR";
                            break;
                        case "P":
                            cn02flacla_T = "PRÓPRIA";
                            break;
                    }

                    // Reads the owner name and up to three phone numbers, using the supplier code
                    // taken from the property record.
                    _comando = new NpgsqlCommand("select fi15nome,fi15fonec,fi15foner,fi15celcf from FI15T where fi15codcf = @codcf", _conexao);
                    _comando.Parameters.Add(new NpgsqlParameter("codcf", NpgsqlDbType.Unknown) { Value = fi15codcf });
                    _reader = _comando.ExecuteReader();

                    string fi15nome = "";
                    string fi15fonec = "";
                    string fi15foner = "";
                    string fi15celcf = "";

                    while (_reader.Read())
                    {
                        fi15nome = _reader[0].ToString();
                        fi15fonec = _reader[1].ToString().Trim();
                        fi15foner = _reader[2].ToString().Trim();
                        fi15celcf = _reader[3].ToString().Trim();
                    }
                    _reader.Close();

                    // Joins the non-empty numbers with slashes: fonec 123, foner empty and celcf
                    // 456 give 123/456.
                    string fi15tel = "";
                    if (fi15fonec.Length > 0)
                    {
                        fi15tel = fi15fonec;
                    }
                    if (fi15tel.Length > 0 && fi15foner.Length > 0)
                    {
                        fi15tel = fi15tel + "/";
                    }
                    if (fi15foner.Length > 0)
                    {
                        fi15tel = fi15tel + fi15foner;
                    }
                    if (fi15tel.Length > 0 && fi15celcf.Length > 0)
                    {
                        fi15tel = fi15tel + "/";
                    }
                    if (fi15celcf.Length > 0)
                    {
                        fi15tel = fi15tel + fi15celcf;
                    }

                    // Fills the legend values. The fields given fixed text are not drawn from the
                    // drawing or the database.
                    L.SF = safra;
                    L.FA = cn02funagr;
                    L.FU = cn02codpro;
                    L.PR = fi15codcf;
                    L.KM = sc10km;
                    L.PR_L1 = fi15nome;
                    L.PR_L2 = cn02funagr;
                    L.PR_L3 = cn02incra;
                    // Summed hectares, e.g. 1.23 + 2.5 gives 3.73.
                    L.ACAN = ar.ToString("0.00");
                    L.ACAR = "XXXXXXXXX";
                    L.ATOT = "XXXXXXXXX";
                    L.ESC = "1:XXXX";
                    // UTM and LL both carry the same first-vertex easting and northing.
                    L.UTM = UTM_E.ToString("0.00") + "," + UTM_N.ToString("0.00");
                    L.LL = UTM_E.ToString("0.00") + "," + UTM_N.ToString("0.00");
                    L.SE = sc07setor;
                    L.MUN = cn02cidade;
                    L.DAT = DateTime.Now.ToString("dd/MM/yyyy");
                    L.REV = "00/00/0000";
                    L.TEL = fi15tel;
                    L.DES = "MARCOS";
                    L.TIP = cn02flacla_T;
                    L.REF = sc07desse;
                    L.CSO = "--------";
                    L.UNI = "--------";

                    // Names the unit in the legend from its code. Any code other than 1 gets the
                    // same name as 22.
                    switch (unidade)
                    {
                        case "22":
                            L.UNI = "Santa Inês";
                            break;
                        case "1":
                            L.UNI = "Pitangueiras";
                            break;
                        default:
                            L.UNI = "Santa Inês";
                            break;
                    }

                    // Each value is exported trimmed as a LISP symbol for the drawing scripts to
                    // read.
                    acadApp.SetLispSymbol("LEG_SF", L.SF.Trim());
                    acadApp.SetLispSymbol("LEG_FA", L.FA.Trim());
                    acadApp.SetLispSymbol("LEG_FU", L.FU.Trim());
                    acadApp.SetLispSymbol("LEG_PR", L.PR.Trim());
                    acadApp.SetLispSymbol("LEG_KM", L.KM.Trim());
                    acadApp.SetLispSymbol("LEG_PR_L1", L.PR_L1.Trim());
                    acadApp.SetLispSymbol("LEG_PR_L2", L.PR_L2.Trim());
                    acadApp.SetLispSymbol("LEG_PR_L3", L.PR_L3.Trim());
                    acadApp.SetLispSymbol("LEG_ACAN", L.ACAN.Trim());
                    acadApp.SetLispSymbol("LEG_ACAR", L.ACAR.Trim());
                    acadApp.SetLispSymbol("LEG_ATOT", L.ATOT.Trim());
                    acadApp.SetLispSymbol("LEG_ESC", L.ESC.Trim());
                    acadApp.SetLispSymbol("LEG_UTM", L.UTM.Trim());
                    acadApp.SetLispSymbol("LEG_LL", L.LL.Trim());
                    acadApp.SetLispSymbol("LEG_SE", L.SE.Trim());
                    acadApp.SetLispSymbol("LEG_MUN", L.MUN.Trim());
                    acadApp.SetLispSymbol("LEG_DAT", L.DAT.Trim());
                    acadApp.SetLispSymbol("LEG_REV", L.REV.Trim());
                    acadApp.SetLispSymbol("LEG_TEL", L.TEL.Trim());
                    acadApp.SetLispSymbol("LEG_DES", L.DES.Trim());
                    acadApp.SetLispSymbol("LEG_TIP", L.TIP.Trim());
                    acadApp.SetLispSymbol("LEG_REF", L.REF.Trim());
                    acadApp.SetLispSymbol("LEG_CSO", L.CSO.Trim());
                    acadApp.SetLispSymbol("LEG_UNI", L.UNI.Trim());

                    // Raw coordinates are exported with default formatting, unlike the two-decimal
                    // text in the legend.
                    acadApp.SetLispSymbol("UTM_E", UTM_E.ToString());
                    acadApp.SetLispSymbol("UTM_N", UTM_N.ToString());

                    // Only reached when every query succeeded.
                    _conexao.Close();
                    }
                }
            }
            catch (Autodesk.AutoCAD.Runtime.Exception ex)
            {
                MessageBox.Show(ex.Message.ToString());
            }
            catch (NpgsqlException ex)
            {
                MessageBox.Show(ex.Message.ToString());
            }
        }

        /// <summary>
        /// Returns the unit code and, as a side effect, sets STRCONEXAO_WELTETRA. The code comes
        /// from the first line of a config file. When the file is absent, the user is prompted and
        /// the answer is saved for later runs. If that prompt is cancelled, the default 1 stands
        /// and no file is written.
        /// </summary>
        public static string VerificaUnidadeWeltetra()
        {
            string UNIDADE = "1";
            if (!File.Exists("c:\\teltano\\agrocad\\config\\weltetra.txt"))
            {
                MessageBox.Show("Atenção ao prompt, sua unidade ainda não foi registrada.", "Unidade não registrada", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);

                Document acadApp = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
                PromptIntegerOptions pStringOptions = new PromptIntegerOptions("");
                pStringOptions.Message = "\nQual o número da sua unidade? ";
                pStringOptions.AllowZero = false;
                pStringOptions.AllowNegative = false;
                pStringOptions.AllowNone = false;
                PromptIntegerResult res = acadApp.Editor.GetInteger(pStringOptions);
                if (res.Status == PromptStatus.OK)
                {
                    // The prompt refuses zero and negative numbers, so the saved text is a
                    // positive integer.
                    UNIDADE = res.Value.ToString("0").Trim();

                    using (StreamWriter outputFile = new StreamWriter("c:\\teltano\\agrocad\\config\\WELTETRA.txt"))
                    {
                        outputFile.WriteLine(UNIDADE);
                        outputFile.Close();
                    }
                    Autodesk.AutoCAD.ApplicationServices.Core.Application.ShowAlertDialog("Unidade Registrada em c:\\teltano\\agrocad\\config\\WELTETRA.txt.");
                }
            }
            else
            {
                using (StreamReader outputFile = new StreamReader("c:\\teltano\\agrocad\\config\\WELTETRA.txt", Encoding.Default))
                {
                    // Only the first line of the file is read.
                    UNIDADE = outputFile.ReadLine().Trim();
                    outputFile.Close();
                }
            }

            // Mapping looks at the first digit only: 1 stays 1, 2 becomes 22, and 3 becomes 1
            // against a different database. A stored 25, for example, also becomes 22. Any other
            // first digit returns the text as read and leaves the connection string unchanged.
            if (UNIDADE.Substring(0, 1) == "1")
            {
                UNIDADE = "1";
                STRCONEXAO_WELTETRA = "Server=10.0.3.220;User Id=<db_user>;Password=<db_password>;Database=weltetra;";
            }
            if (UNIDADE.Substring(0, 1) == "2")
            {
                UNIDADE = "22";
                STRCONEXAO_WELTETRA = "Server=10.0.3.220;User Id=<db_user>;Password=<db_password>;Database=weltetra;";
            }
            if (UNIDADE.Substring(0, 1) == "3")
            {
                UNIDADE = "1";
                STRCONEXAO_WELTETRA = "Server=192.168.1.5;User Id=<db_user>;Password=<db_password>;Database=castilho;";
            }
            // Servidor, porta, usuário e senha (linhas chave=valor) vêm de weltetra_conexao.txt, ao lado de weltetra.txt
            if (STRCONEXAO_WELTETRA != "" && File.Exists("c:\\teltano\\agrocad\\config\\weltetra_conexao.txt"))
            {
                NpgsqlConnectionStringBuilder csb = new NpgsqlConnectionStringBuilder(STRCONEXAO_WELTETRA);
                foreach (string l in File.ReadAllLines("c:\\teltano\\agrocad\\config\\weltetra_conexao.txt"))
                    if (l.Contains("=")) csb[l.Substring(0, l.IndexOf('=')).Trim()] = l.Substring(l.IndexOf('=') + 1).Trim();
                STRCONEXAO_WELTETRA = csb.ConnectionString;
            }
            return UNIDADE;
        }

        /// <summary>
        /// Draws the plot table at a point the user picks. Each row's strings are read by index: 0
        /// plot number, 2 variety, 3 planting date, 4 area in hectares, 5 an extra number; index 1
        /// is not drawn. Indexes 0, 4 and 5 must parse as numbers, or Convert throws. Cancelling
        /// the point prompt draws nothing.
        /// </summary>
        public static void InserirTabelaWeltetra(List<List<string>> LINHAS_TAB)
        {
            Cria_Layer("XREL_talhoes", System.Drawing.Color.Green);
            // ordernar de acordo com o nro de talhão
            List<int> LinhasN = new List<int>();
            // Sorting works on the numeric plot numbers, so 10 follows 9 rather than 1. Each
            // sorted number then takes the first row that carries it.
            foreach (List<string> L in LINHAS_TAB)
            {
                LinhasN.Add(Convert.ToInt32(L[0]));
            }
            LinhasN.Sort();
            List<List<string>> LinhasOrd = new List<List<string>>();
            foreach (int ln in LinhasN)
            {
                foreach (List<string> L in LINHAS_TAB)
                {
                    if (ln == Convert.ToInt32(L[0]))
                    {
                        LinhasOrd.Add(L);
                        break;
                    }
                }
            }
            // This only replaces the local reference; the caller's list keeps its original order.
            LINHAS_TAB = LinhasOrd;

            Document acadApp = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database acCurDb = acadApp.Database;
            Editor ed = acadApp.Editor;

            // The table is 500 units wide, each row is 40 high (500 / 12.5), and text is 12 high
            // (0.3 × 40).
            double L_TAB = 500;
            int QTDE_TAL = LINHAS_TAB.Count;

            double H_LIN = L_TAB / 12.5;

            PromptPointResult res = ed.GetPoint("\nPonto de inserção da tabela: ");
            if (res.Status == PromptStatus.OK)
            {
                Point3d P1 = res.Value;
                Point2d P1_1 = new Point2d(P1.X, P1.Y);
                Point2d P1_2 = PolarPoints(P1_1, 0, L_TAB);
                CriaLinha(P1_1, P1_2);
                // The frame height covers the title row, header row, one row per plot and the
                // total row: 5 plots give 40 × 8 = 320.
                Point2d P2_1 = PolarPoints(P1_2, -Math.PI / 2, H_LIN * (QTDE_TAL + 3));
                CriaLinha(P1_2, P2_1);
                Point2d P2_2 = PolarPoints(P2_1, Math.PI, L_TAB);
                CriaLinha(P2_1, P2_2);
                CriaLinha(P2_2, P1_1);

                // The P3 line closes the title row, the P4 line closes the header row, and the P5
                // line opens the total row at the bottom.
                Point2d P3_1 = PolarPoints(P1_1, -Math.PI / 2, H_LIN);
                Point2d P3_2 = PolarPoints(P3_1, 0, L_TAB);
                CriaLinha(P3_1, P3_2);

                Point2d P4_1 = PolarPoints(P3_1, -Math.PI / 2, H_LIN);
                Point2d P4_2 = PolarPoints(P4_1, 0, L_TAB);
                CriaLinha(P4_1, P4_2);

                Point2d P5_1 = PolarPoints(P2_2, Math.PI / 2, H_LIN);
                Point2d P5_2 = PolarPoints(P5_1, 0, L_TAB);
                CriaLinha(P5_1, P5_2);

                // Column dividers sit at 100, 200 and 400 across (500/5, another 500/5, then
                // 500/2.5), giving widths of 100, 100, 200 and 100 for plot, area, variety and
                // planting. They start below the title and span H_LIN × (plots + 1), covering the
                // header and data rows and stopping at the total row.
                Point2d P6_1 = PolarPoints(P3_1, 0, L_TAB / 5);
                Point2d P6_2 = PolarPoints(P6_1, -Math.PI / 2, H_LIN * (QTDE_TAL + 1));
                CriaLinha(P6_1, P6_2);

                Point2d P7_1 = PolarPoints(P6_1, 0, L_TAB / 5);
                Point2d P7_2 = PolarPoints(P7_1, -Math.PI / 2, H_LIN * (QTDE_TAL + 1));
                CriaLinha(P7_1, P7_2);

                Point2d P8_1 = PolarPoints(P7_1, 0, L_TAB / 2.5);
                Point2d P8_2 = PolarPoints(P8_1, -Math.PI / 2, H_LIN * (QTDE_TAL + 1));
                CriaLinha(P8_1, P8_2);
                CriaLinha(P7_1, P7_2);

                // Y0 is the mid-height of the header row; one H_LIN higher is the middle of the
                // title row.
                double Y0 = P6_1.Y - H_LIN / 2;
                CriaTexto(new Point2d((P1_1.X + P1_2.X) / 2, Y0 + H_LIN), 0.3 * H_LIN, "RELAÇÃO DE TALHÕES", "CEN");

                Point2d P_T_0 = new Point2d((P3_1.X + P6_1.X) / 2, Y0);
                CriaTexto(P_T_0, 0.3 * H_LIN, "TALHÃO", "CEN");

                Point2d P_AN_0 = new Point2d((P6_1.X + P7_1.X) / 2, Y0);
                CriaTexto(P_AN_0, 0.3 * H_LIN, "ÁREA", "CEN");

                Point2d P_PR_0 = new Point2d((P7_1.X + P8_1.X) / 2, Y0);
                CriaTexto(P_PR_0, 0.3 * H_LIN, "VARIEDADE", "CEN");

                Point2d P_OB_0 = new Point2d((P8_1.X + P1_2.X) / 2, Y0);
                CriaTexto(P_OB_0, 0.3 * H_LIN, "PLANTIO", "CEN");

                double AREA_TAL_TOTAL = 0;
                // Row J sits J + 1 row heights below the header centres, so the first plot appears
                // 40 below its column heading.
                for (int J = 0; J < LINHAS_TAB.Count; J++)
                {
                    CriaTexto(PolarPoints(P_T_0, -Math.PI / 2, H_LIN * (J + 1)), 0.3 * H_LIN, "T" + LINHAS_TAB[J][0], "CEN");
                    CriaTexto(PolarPoints(P_AN_0, -Math.PI / 2, H_LIN * (J + 1)), 0.3 * H_LIN, LINHAS_TAB[J][4], "CEN");
                    CriaTexto(PolarPoints(P_PR_0, -Math.PI / 2, H_LIN * (J + 1)), 0.3 * H_LIN, LINHAS_TAB[J][2], "CEN");
                    Point2d P_OB_1 = PolarPoints(P_OB_0, -Math.PI / 2, H_LIN * (J + 1));
                    CriaTexto(P_OB_1, 0.3 * H_LIN, LINHAS_TAB[J][3], "CEN");
                    // The extra value is placed 62.5 (500/8) right of the planting column's
                    // centre, left-aligned, and only when its magnitude is at least 0.02.
                    Point2d P_OB_2 = PolarPoints(P_OB_1, 0, L_TAB / 8);
                    if (Math.Abs(Convert.ToDouble(LINHAS_TAB[J][5])) >= 0.02)
                    {
                        CriaTexto(P_OB_2, 0.3 * H_LIN, LINHAS_TAB[J][5], "LEF");
                    }
                    // The total is summed from the area strings, not measured from the drawing.
                    AREA_TAL_TOTAL = AREA_TAL_TOTAL + Convert.ToDouble(LINHAS_TAB[J][4]);
                }

                // Centred between the bottom frame line and the P5 line, i.e. in the middle of the
                // total row.
                Point2d P_T_AT = new Point2d((P1_1.X + P1_2.X) / 2, (P2_1.Y + P5_1.Y) / 2);
                CriaTexto(P_T_AT, 0.3 * H_LIN, "ÁREA TOTAL: " + AREA_TAL_TOTAL.ToString("0.00") + " ha", "CEN");
            }
        }

        /// <summary>
        /// Adds one line to model space on layer XREL_talhoes with colour 7. It uses its own
        /// transaction, committed at once, so each call is a separate database change.
        /// </summary>
        public static void CriaLinha(Point2d P1, Point2d P2)
        {
            Database acCurDb = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;
            using (Transaction acTrans = acCurDb.TransactionManager.StartTransaction())
            {
                BlockTable acBlkTbl = acTrans.GetObject(acCurDb.BlockTableId, OpenMode.ForRead) as BlockTable;

                BlockTableRecord acBlkTblRec = acTrans.GetObject(acBlkTbl[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
                Line acLine = new Line(new Point3d(P1.X, P1.Y, 0), new Point3d(P2.X, P2.Y, 0));

                // Defaults are applied first so that the layer and colour set after them are kept.
                acLine.SetDatabaseDefaults();
                acLine.Layer = "XREL_talhoes";
                acLine.ColorIndex = 7;
                acBlkTblRec.AppendEntity(acLine);

                acTrans.AddNewlyCreatedDBObject(acLine, true);

                acTrans.Commit();
            }
        }

        /// <summary>
        /// Adds one single-line text to model space on layer XREL_talhoes with colour 3, always
        /// centred vertically on POS. An ALI of CEN centres it horizontally; any other value aligns
        /// it left.
        /// </summary>
        public static void CriaTexto(Point2d POS, double HEI, string TXT, string ALI)
        {
            Database acCurDb = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;
            using (Transaction acTrans = acCurDb.TransactionManager.StartTransaction())
            {
                BlockTable acBlkTbl;
                BlockTableRecord acBlkTblRec;

                acBlkTbl = acTrans.GetObject(acCurDb.BlockTableId, OpenMode.ForRead) as BlockTable;

                acBlkTblRec = acTrans.GetObject(acBlkTbl[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;

                DBText acText = new DBText();
                acText.SetDatabaseDefaults();
                acText.Layer = "XREL_talhoes";
                acText.ColorIndex = 3;
                acText.Position = new Point3d(POS.X, POS.Y, 0);

                acText.Height = HEI;
                acText.TextString = TXT;
                if (ALI == "CEN")
                {
                    acText.HorizontalMode = TextHorizontalMode.TextCenter;
                }
                else
                {
                    acText.HorizontalMode = TextHorizontalMode.TextLeft;
                }
                acText.VerticalMode = TextVerticalMode.TextVerticalMid;
                // Non-left alignments place the text by AlignmentPoint, so it is set to the same
                // point as Position to keep both modes anchored at POS.
                acText.AlignmentPoint = new Point3d(POS.X, POS.Y, 0);

                acBlkTblRec.AppendEntity(acText);

                acTrans.AddNewlyCreatedDBObject(acText, true);

                acTrans.Commit();
            }
        }

        /// <summary>
        /// Command that places a fixed sample text at 2,2 using the database defaults for layer and
        /// style.
        /// </summary>
        [CommandMethod("CreateText")]
        public static void CriaT()
        {
            Database acCurDb = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;

            using (Transaction acTrans = acCurDb.TransactionManager.StartTransaction())
            {
                BlockTable acBlkTbl;
                BlockTableRecord acBlkTblRec;

                acBlkTbl = acTrans.GetObject(acCurDb.BlockTableId, OpenMode.ForRead) as BlockTable;

                acBlkTblRec = acTrans.GetObject(acBlkTbl[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;

                DBText acText = new DBText();
                acText.SetDatabaseDefaults();

                acText.Position = new Point3d(2, 2, 0);
                acText.Height = 0.5;
                acText.TextString = "Hello, World.";

                acBlkTblRec.AppendEntity(acText);

                acTrans.AddNewlyCreatedDBObject(acText, true);

                acTrans.Commit();
            }
        }

        /// <summary>
        /// Command that calls Tabela_Dinamica_Weltetra with two identical nine-column sample rows
        /// whose cells hold 01 to 09.
        /// </summary>
        [CommandMethod("vteste")]
        public void vteste()
        {
            Document acadApp = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database acCurDb = acadApp.Database;
            Editor ed = acadApp.Editor;

            Tabela_Dinamica_Weltetra(new List<List<string>>
            {
                new List<string> { "01", "02", "03", "04", "05", "06", "07", "08", "09" },
                new List<string> { "01", "02", "03", "04", "05", "06", "07", "08", "09" }
            });
        }
    }
}
