/*
 * Builds a per-field table for one harvest (safra) by joining the field polylines drawn in the
 * current drawing with the field records of the farm database, and separately lists active
 * database fields that have no polyline in the drawing. Both commands start the same way: they
 * read the unit code, store it as a LISP symbol, ask for the harvest year, and then select every
 * lightweight polyline on a layer whose name starts with T. The rest of each layer name is the
 * field code, and it is the key shared by the drawing side and every query. The table command
 * opens one Npgsql connection and runs its queries in order: fields, then harvest rows, then
 * variety names, then soil types, then soil classes. It then turns the merged data into rows whose
 * columns depend on whether the unit is "1".
 */
using System;
using System.Linq;
using Npgsql;
using NpgsqlTypes;
using System.Windows.Forms;
using System.IO;
using System.Collections.Generic;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Colors;
using System.Linq.Expressions;
namespace MELROVAN
{
    public partial class PARALELISMO : Form
    
    {
        private static void AdicionarParametrosTalhao(NpgsqlCommand cmd, string unidade, List<string> codigos)
        {
            // NpgsqlDbType.Unknown sends the value as text of no declared type, so PostgreSQL
            // infers the type from the column it is compared with.
            cmd.Parameters.Add(new NpgsqlParameter("emp", NpgsqlDbType.Unknown) { Value = unidade });
            for (int i = 0; i < codigos.Count; i++)
            {
                cmd.Parameters.Add(new NpgsqlParameter("tal" + i, NpgsqlDbType.Unknown) { Value = codigos[i] });
            }
        }

        /// <summary>
        /// AutoCAD command that builds the harvest table. It reads areas from the drawing, reads
        /// the field, harvest, variety and soil data from the database, and passes the merged rows
        /// to one of two table builders chosen by the unit code.
        /// </summary>
        [CommandMethod("k57851r")]
        public void TabelaTalhoesWeltetra()
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;
            string sUNIDADE_WELTETRA = VerificaUnidadeWeltetra();
            // Publishes the unit code as a LISP symbol of the active document, so LISP code
            // running in the same drawing can read it.
            doc.SetLispSymbol("UNIDADE_WELTETRA", sUNIDADE_WELTETRA);

            string currentyear = DateTime.Now.Year.ToString("0");
            PromptIntegerOptions pIOpts = new PromptIntegerOptions("") { Message = "\nQual a SAFRA desejada? " };
            pIOpts.AllowZero = false;
            pIOpts.AllowNegative = false;
            pIOpts.AllowNone = false;
            pIOpts.DefaultValue = DateTime.Now.Year;
            // If the prompt is cancelled, currentyear keeps the current calendar year set above.
            PromptIntegerResult pIResult = ed.GetInteger(pIOpts);
            if (pIResult.Status == PromptStatus.OK)
            {
                currentyear = pIResult.Value.ToString("0");
            }
            string PROPRIEDADE = "";
            PromptIntegerOptions pIOpts2 = new PromptIntegerOptions("") { Message = "\nCódigo da Propriedade (ou [Enter] para não filtrar): " };
            pIOpts2.AllowZero = false;
            pIOpts2.AllowNegative = false;
            // AllowNone lets a bare Enter return Status None, which falls to the else branch and
            // leaves PROPRIEDADE empty, meaning no property filter.
            pIOpts2.AllowNone = true;
            PromptIntegerResult pIResult2 = ed.GetInteger(pIOpts2);
            if (pIResult2.Status == PromptStatus.OK)
            {
                PROPRIEDADE = pIResult2.Value.ToString("0");
            }
            else
            {
                PROPRIEDADE = "";
            }

            // TOdbTAL holds one entry per field returned by the database, and TOdbPRO_TAL holds
            // one entry per distinct field code found in the drawing.
            List<WELTETRA_TAL> TOdbTAL = new List<WELTETRA_TAL>();
            List<PROJETO_TAL> TOdbPRO_TAL = new List<PROJETO_TAL>();
            try
            {
                // StrCodTal becomes the text of the SQL IN list, made of parameter names only, and
                // codigosTal holds the values bound to those names.
                string StrCodTal = "";
                List<string> codigosTal = new List<string>();
                // The filter matches entities of type (code 0) LWPOLYLINE that are also on a layer
                // (code 8) matching the wildcard T*.
                TypedValue[] acTypValAr = new TypedValue[4] {new TypedValue(-4, "<AND"),
                                                                new TypedValue(0, "LWPOLYLINE"),
                                                                new TypedValue(8, "T*"),
                                                                new TypedValue(-4, "AND>")};

                SelectionFilter acSelFtr = new SelectionFilter(acTypValAr);

                acSSPrompt = ed.SelectAll(acSelFtr);
                if (acSSPrompt.Status == PromptStatus.OK)
                {
                    SelectionSet acSSet = acSSPrompt.Value;
                    Transaction acTrans;
                    acTrans = db.TransactionManager.StartTransaction();
                    using (acTrans)
                    {
                        try
                        {
                                // lstLayer and lstArea are parallel to TOdbPRO_TAL: an item is
                                // added to all three together, so one IndexOf result addresses the
                                // same field in each list.
                                List<string> lstLayer = new List<string>();
                                List<double> lstArea = new List<double>();
                            for (int i = 0; i < acSSet.Count; i++)
                            {

                                ObjectId acObjectId = acSSet.GetObjectIds()[i];
                                var pol = acTrans.GetObject(acObjectId, OpenMode.ForRead) as Polyline;
                                if (pol != null)
                                {
                                        // Drops the first character of the layer name, which the
                                        // filter guarantees is T, so layer "T12 " gives code "12".
                                        string strTal = pol.Layer.Substring(1).Trim();
                                        if (lstLayer.Contains(strTal))
                                        {
                                            // Several polylines on one layer are summed. The
                                            // project area is recomputed from the running total
                                            // divided by 10000; for example, 8000 plus 7000 gives
                                            // "1.50".
                                            lstArea[lstLayer.IndexOf(strTal)] = lstArea[lstLayer.IndexOf(strTal)] + pol.Area;
                                            TOdbPRO_TAL[lstLayer.IndexOf(strTal)].ARETAL = (lstArea[lstLayer.IndexOf(strTal)] / 10000).ToString("0.00");

                                        }
                                        else
                                        {
                                            PROJETO_TAL TOdbpro = new PROJETO_TAL();
                                            TOdbpro.CODTAL = strTal;
                                            TOdbpro.ARETAL = (pol.Area / 10000).ToString("0.00");
                                            TOdbPRO_TAL.Add(TOdbpro);
                                            lstLayer.Add(strTal);
                                            lstArea.Add(pol.Area);
                                        }
                                        // Every polyline adds a parameter, even when its code
                                        // repeats. For example, two polylines on T12 and one on
                                        // T15 give ",@tal0,@tal1,@tal2" and bind 12, 12, 15;
                                        // repeated values in an IN list do no harm.
                                        codigosTal.Add(pol.Layer.Substring(1).Trim());
                                        StrCodTal = StrCodTal + ",@tal" + (codigosTal.Count - 1).ToString();
                                                                                
                                }
                            }
                            if (StrCodTal.Length > 0)
                            {
                                // Removes the leading comma, so the example becomes
                                // "@tal0,@tal1,@tal2".
                                StrCodTal = StrCodTal.Substring(1);
                            }
                            acTrans.Commit();
                        }
                        catch (Autodesk.AutoCAD.Runtime.Exception E)
                        {
                            System.Windows.Forms.MessageBox.Show(E.Message.ToString());
                            acTrans.Abort();
                        }
                    }
                }
                    if (codigosTal.Count == 0)
                    {
                        return;
                    }
                    var cp = new NpgsqlConnection(PARALELISMO.STRCONEXAO_WELTETRA);
                    try
                    {

                    cp.Open();
                    // Reads the active fields of this unit that are drawn in the plan: code,
                    // database area, distance (sc10km) and soil class code (sc31codigo), ordered
                    // by field code.
                    var cmd = new NpgsqlCommand("select sc10cod,sc10areaha, sc10km, sc31codigo from sc10t1 where cn02codemp = @emp and sc10ativo = 'S' and sc10cod in (" + StrCodTal + ") ORDER BY sc10cod", cp);
                    if (PROPRIEDADE != "")
                    {
                        // With a property code given, the query is replaced by one that also
                        // filters on cn02codpro. The extra fifth column it selects is not read
                        // below.
                        cmd = new NpgsqlCommand("select sc10cod,sc10areaha, sc10km, sc31codigo,cn02codpro from sc10t1 where cn02codemp = @emp and sc10ativo = 'S' and cn02codpro = " + PROPRIEDADE + " and sc10cod in (" + StrCodTal + ") ORDER BY sc10cod", cp);
                    }
                    AdicionarParametrosTalhao(cmd, sUNIDADE_WELTETRA, codigosTal);
                    NpgsqlDataReader sqlreader = cmd.ExecuteReader();
                    while (sqlreader.Read())
                    {
                        // The variety, name, planting-year and cut lists start empty and are
                        // filled by the harvest query that follows. TSOTAL stays empty unless a
                        // soil class matches later.
                        WELTETRA_TAL TOdbvira = new WELTETRA_TAL();
                        TOdbvira.CODTAL = sqlreader[0].ToString();
                        TOdbvira.ARETAL = sqlreader[1].ToString();
                        TOdbvira.CODVAR = new List<string>();
                        TOdbvira.NOMVAR = new List<string>();
                        TOdbvira.PLATAL = new List<string>();
                        TOdbvira.CORTAL = new List<string>();
                        TOdbvira.DISTAL = sqlreader[2].ToString();
                        TOdbvira.SOLTAL = sqlreader[3].ToString();
                        TOdbvira.TSOTAL = "";

                        TOdbTAL.Add(TOdbvira);
                    }
                    sqlreader.Close();

                    // Harvest rows for the chosen safra are ordered by sc10arepla descending, so
                    // the largest plantings of a field are seen first and win the three-item caps
                    // below.
                    cmd = new NpgsqlCommand("select sc10cod,sc23codvar,sc10dtplan,sc10corte  from sc10t3 where cn02codemp = @emp and sc10safra = " + currentyear + " and sc10cod in (" + StrCodTal + ") ORDER BY sc10arepla DESC", cp);
                    AdicionarParametrosTalhao(cmd, sUNIDADE_WELTETRA, codigosTal);
                    sqlreader = cmd.ExecuteReader();

                    while (sqlreader.Read())
                    {
                        string ssc10cod = sqlreader[0].ToString();
                        string ssc10variedade = sqlreader[1].ToString();
                        string dtPlantio = sqlreader[2].ToString();
                        string corte = sqlreader[3].ToString();
                        for (int i = 0; i < TOdbTAL.Count; i++)
                        {
                            if (ssc10cod == TOdbTAL[i].CODTAL)
                            {
                                // Keeps at most three distinct variety codes per field. Because of
                                // the ordering above, these are the ones with the largest
                                // sc10arepla.
                                if (TOdbTAL[i].CODVAR.Count < 3 && !TOdbTAL[i].CODVAR.Contains(ssc10variedade))
                                {
                                    TOdbTAL[i].CODVAR.Add(ssc10variedade);
                                }
                                // Only the year of the planting date is kept. Planting years are
                                // deduplicated but, unlike varieties and cuts, have no cap.
                                DateTime myDate = DateTime.Parse(dtPlantio);
                                string anoPlantio = myDate.Year.ToString();
                                if (!TOdbTAL[i].PLATAL.Contains(anoPlantio))
                                {
                                    TOdbTAL[i].PLATAL.Add(anoPlantio);
                                }
                                // Cut numbers are capped at three distinct values, in the same
                                // order as the varieties.
                                if (TOdbTAL[i].CORTAL.Count < 3 && !TOdbTAL[i].CORTAL.Contains(corte))
                                {
                                    TOdbTAL[i].CORTAL.Add(corte);
                                }


                            }
                        }
                    }
                    sqlreader.Close();


                    cmd = new NpgsqlCommand("select sc23codvar,sc23desvar from sc23t", cp);

                    sqlreader = cmd.ExecuteReader();
                    List<List<string>> listaVariedades = new List<List<string>>();
                    while (sqlreader.Read())
                    {
                        // Builds a lookup of variety code to description, both trimmed, from every
                        // row of sc23t.
                        listaVariedades.Add(new List<string>() { sqlreader[0].ToString().Trim(), sqlreader[1].ToString().Trim() });

                    }
                    sqlreader.Close();


                    foreach (WELTETRA_TAL TOdbvir in TOdbTAL)
                    {
                        for (int i = 0; i < TOdbvir.CODVAR.Count; i++)
                        {
                            foreach (List<string> variedade in listaVariedades)
                            {
                                // Names are compared and stored with spaces and hyphens removed,
                                // so two descriptions that differ only by those characters count
                                // as one name. Names come out in the order of the field's variety
                                // codes.
                                if (variedade[0] == TOdbvir.CODVAR[i] && !TOdbvir.NOMVAR.Contains(variedade[1].Replace(" ", "").Replace("-", "")))
                                {
                                    TOdbvir.NOMVAR.Add(variedade[1].Replace(" ", "").Replace("-", ""));
                                }
                            }

                        }
                    }


                    cmd = new NpgsqlCommand("select sc30codigo,sc30descri from sc30t", cp);

                    sqlreader = cmd.ExecuteReader();
                    List<List<string>> listaTiposolos = new List<List<string>>();
                    while (sqlreader.Read())
                    {
                        // Soil type lookup: sc30codigo to description.
                        listaTiposolos.Add(new List<string>() { sqlreader[0].ToString().Trim(), sqlreader[1].ToString().Trim() });

                    }
                    sqlreader.Close();

                    cmd = new NpgsqlCommand("select sc31codigo,sc31descri, sc30codigo from sc31t where sc01codemp = @emp", cp);
                    // Only @emp is bound here, since this query uses no field parameters.
                    AdicionarParametrosTalhao(cmd, sUNIDADE_WELTETRA, new List<string>());

                    sqlreader = cmd.ExecuteReader();
                    List<List<string>> listaSolos = new List<List<string>>();
                    while (sqlreader.Read())
                    {
                        string valsolosubs = "";
                        foreach (List<string> tiposolo in listaTiposolos)
                        {
                            // Finds the soil type of this class by a case-insensitive code match.
                            // If several rows match, the last one wins; if none match, valsolosubs
                            // stays empty.
                            if (sqlreader[2].ToString().ToUpper() == tiposolo[0].ToString().ToUpper())
                            {
                                valsolosubs = tiposolo[1].ToString().ToUpper();
                            }

                        }
                        // Each soil class entry is [class code, class description, type code, type
                        // description in upper case].
                        listaSolos.Add(new List<string>() { sqlreader[0].ToString().Trim(), sqlreader[1].ToString().Trim(), sqlreader[2].ToString(), valsolosubs});

                    }
                    sqlreader.Close();

                    foreach (WELTETRA_TAL TOdbvir in TOdbTAL)
                    {

                        foreach (List<string> listaSolo in listaSolos)
                        {
                            // On a match, TSOTAL takes the class description and SOLTAL is
                            // overwritten with the type description. A field whose code matches no
                            // class keeps the raw code in SOLTAL and an empty TSOTAL.
                            if (listaSolo[0] == TOdbvir.SOLTAL)
                            {
                                TOdbvir.TSOTAL = listaSolo[1];
                                TOdbvir.SOLTAL = listaSolo[3];
                            }

                        }

                    }
                    List<List<string>> listaFinal = new List<List<string>>();

                    foreach (WELTETRA_TAL TOdbvir in TOdbTAL)
                    {
                        string CODTAL = TOdbvir.CODTAL;
                        string ARETAL = TOdbvir.ARETAL;
                        String NOMVAR = "";
                        String PLATAL = "";
                        // PROARETAL stays "0" and DELARETAL stays empty for a field whose code has
                        // no matching drawn entry.
                        string PROARETAL = "0";
                        string DELARETAL = "";
                        string STRCORTAL = "";
                        string DISTAL = TOdbvir.DISTAL;
                        string SOLTAL = TOdbvir.SOLTAL;
                        string TSOTAL = TOdbvir.TSOTAL;
                        for (int i = 0; i < TOdbvir.NOMVAR.Count; i++)
                        {
                            // Unit "1" joins values with line breaks, so each value sits on its
                            // own line in a table cell. Other units join them with "/". The same
                            // rule is repeated for cuts and planting years below.
                            if (sUNIDADE_WELTETRA != "1")
                            {
                                NOMVAR = NOMVAR + TOdbvir.NOMVAR[i].Trim() + "/";
                            }
                            else
                            {
                                NOMVAR = NOMVAR + TOdbvir.NOMVAR[i].Trim() + "\n";
                            }

                        }
                        if (TOdbvir.NOMVAR.Count > 0)
                        {
                            // Removes the one trailing separator; the guard keeps Substring from
                            // running on an empty string.
                            NOMVAR = NOMVAR.Substring(0, NOMVAR.Length - 1);
                        }

                        for (int i = 0; i < TOdbvir.CORTAL.Count; i++)
                        {
                            if (sUNIDADE_WELTETRA != "1")
                            {
                                STRCORTAL = STRCORTAL + TOdbvir.CORTAL[i].Trim() + "/";
                            }
                            else
                            {
                                STRCORTAL = STRCORTAL + TOdbvir.CORTAL[i].Trim() + "\n";
                            }

                        }
                        if (TOdbvir.CORTAL.Count > 0)
                        {
                            STRCORTAL = STRCORTAL.Substring(0, STRCORTAL.Length - 1);
                        }
                        if(sUNIDADE_WELTETRA == "1" && TOdbvir.NOMVAR.Count > 3)
                        {
                            NOMVAR = "CANTEIRO";
                        }
                        for (int i = 0; i < TOdbvir.PLATAL.Count; i++)
                        {
                            if (sUNIDADE_WELTETRA != "1")
                            {
                                PLATAL = PLATAL + TOdbvir.PLATAL[i].Trim() + "/";
                            }
                            else
                            {
                                PLATAL = PLATAL + TOdbvir.PLATAL[i].Trim() + "\n";
                            }

                        }
                        if (TOdbvir.PLATAL.Count > 0)
                        {
                            PLATAL = PLATAL.Substring(0, PLATAL.Length - 1);
                        }

                        foreach (PROJETO_TAL TOdbpro in TOdbPRO_TAL)
                        {
                            if (TOdbpro.CODTAL == CODTAL)
                            {
                                PROARETAL = TOdbpro.ARETAL;
                                // Difference is drawn area minus database area. For example, drawn
                                // "12.50" and database "12.00" give "0.50", and a negative value
                                // means the drawing is smaller.
                                DELARETAL = (Convert.ToDouble(TOdbpro.ARETAL) - Convert.ToDouble(ARETAL)).ToString("0.00");
                            }
                        }
                        if (sUNIDADE_WELTETRA != "1")
                        {
                            // Rows for units other than "1" have six columns: code, database area,
                            // varieties, planting years, drawn area and difference.
                            listaFinal.Add(new List<string>() { CODTAL, ARETAL, NOMVAR, PLATAL, PROARETAL, DELARETAL });
                        }
                        else
                        {
                            // Rows for unit "1" have eight columns: code, drawn area, varieties,
                            // planting years, cuts, distance, soil class description without the
                            // word AMBIENTE, and difference.
                            listaFinal.Add(new List<string>() { CODTAL, PROARETAL, NOMVAR, PLATAL, STRCORTAL, DISTAL, TSOTAL.Replace("AMBIENTE","").Trim(), DELARETAL });
                        }

                    }



                    // The connection is closed before the table is built, since the table step
                    // needs only listaFinal.
                    cp.Close();
                    if (sUNIDADE_WELTETRA != "1")
                    {
                        // The finished rows go to one of two table builders, and the choice must
                        // match the column layout picked above.
                        InserirTabelaWeltetra(listaFinal);
                    }
                    else
                    {
                        Tabela_Dinamica_Weltetra(listaFinal);
                    }
                    }
                    finally
                    {
                        cp.Dispose();
                    }
            }
            catch (Autodesk.AutoCAD.Runtime.Exception E)
            {
                System.Windows.Forms.MessageBox.Show(E.Message.ToString());
            }

        }
        /// <summary>
        /// AutoCAD command that writes to a CSV file the codes of active database fields of this
        /// unit that have no T* polyline in the drawing.
        /// </summary>
        [CommandMethod("VCK")]
        public void CheckTalhoesAtivos()
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;
            string sUNIDADE_WELTETRA = VerificaUnidadeWeltetra();
            doc.SetLispSymbol("UNIDADE_WELTETRA", sUNIDADE_WELTETRA);

            string currentyear = DateTime.Now.Year.ToString("0");
            PromptIntegerOptions pIOpts = new PromptIntegerOptions("") { Message = "\nQual a SAFRA desejada? " };
            pIOpts.AllowZero = false;
            pIOpts.AllowNegative = false;
            pIOpts.AllowNone = false;
             pIOpts.DefaultValue = DateTime.Now.Year;
            
            PromptIntegerResult pIResult = ed.GetInteger(pIOpts);
            if (pIResult.Status == PromptStatus.OK)
            {
                currentyear = pIResult.Value.ToString("0");
            }

            List<WELTETRA_TAL> TOdbTAL = new List<WELTETRA_TAL>();
            List<PROJETO_TAL> TOdbPRO_TAL = new List<PROJETO_TAL>();
            try
            {
                
                TypedValue[] acTypValAr = new TypedValue[4] {new TypedValue(-4, "<AND"),
                                                                new TypedValue(0, "LWPOLYLINE"),
                                                                new TypedValue(8, "T*"),
                                                                new TypedValue(-4, "AND>")};

                SelectionFilter acSelFtr = new SelectionFilter(acTypValAr);

                acSSPrompt = ed.SelectAll(acSelFtr);
                List<string> layerProjeto = new List<string>();
                if (acSSPrompt.Status == PromptStatus.OK)
                {
                    SelectionSet acSSet = acSSPrompt.Value;
                    Transaction acTrans;
                    acTrans = db.TransactionManager.StartTransaction();
                    using (acTrans)
                    {
                        try
                        {
                            for (int i = 0; i < acSSet.Count; i++)
                            {

                                ObjectId acObjectId = acSSet.GetObjectIds()[i];
                                var pol = acTrans.GetObject(acObjectId, OpenMode.ForRead) as Polyline;
                                if (pol != null)
                                {
                                    string strTal = pol.Layer.Substring(1).Trim();
                                    // Only distinct field codes are kept; the areas are not needed
                                    // for this check.
                                    if (!layerProjeto.Contains(strTal))
                                    {
                                        layerProjeto.Add(strTal);
                                    }
                                }
                            }
                            acTrans.Commit();
                        }
                        catch (Autodesk.AutoCAD.Runtime.Exception E)
                        {
                            System.Windows.Forms.MessageBox.Show(E.Message.ToString());
                            acTrans.Abort();
                        }
                    }
                }
                    var cp = new NpgsqlConnection(PARALELISMO.STRCONEXAO_WELTETRA);
                    try
                    {

                    cp.Open();
                    // Reads every active field of the unit, with no code filter. Only the first
                    // column is used below.
                    var cmd = new NpgsqlCommand("select sc10cod,sc10areaha, sc10km, sc31codigo from sc10t1 where cn02codemp = @emp and sc10ativo = 'S' ORDER BY sc10cod", cp);
                    AdicionarParametrosTalhao(cmd, sUNIDADE_WELTETRA, new List<string>());
                    
                    NpgsqlDataReader sqlreader = cmd.ExecuteReader();
                    List<string> codigosNaoProjeto = new List<string>();
                    while (sqlreader.Read())
                    {
                        string ssc10cod = sqlreader[0].ToString();
                        // A database code is reported when it is not among the drawn codes.
                        // Comparison is exact text, so a code that differs only by spacing or case
                        // from its layer name also counts as missing.
                        if (!layerProjeto.Contains(ssc10cod) && !codigosNaoProjeto.Contains(ssc10cod))
                        {
                            codigosNaoProjeto.Add(ssc10cod);
                        }
                    }
                    sqlreader.Close();

                    cp.Close();
                    if(codigosNaoProjeto.Count > 0)
                    {
                        
                       
                            SaveFileDialog sd = new SaveFileDialog();
                            sd.Title = "Gravação do relatório";
                            sd.Filter = "CSV Files (*.CSV)|*.CSV";
                            sd.FilterIndex = 2;
                            sd.RestoreDirectory = true;
                            sd.InitialDirectory = "c:\\teltano\\agrocad\\data\\";
                            if (sd.ShowDialog() == DialogResult.OK)
                            {
                                // Sorting is ordinal text order, so "10" comes before "9".
                                codigosNaoProjeto.Sort();
                                using (StreamWriter sw = new StreamWriter(sd.FileName))
                                {
                                    foreach (var t in codigosNaoProjeto)
                                    {
                                        // Writes one field code per line, with no header.
                                        sw.WriteLine(t);
                                    }
                                    // Closing the writer flushes the file before Process.Start
                                    // opens it with the program associated with .CSV, so that
                                    // program sees the full contents.
                                    sw.Close();
                                    System.Diagnostics.Process.Start(sd.FileName);
                                }
                            }
                        
                    }
                    else
                    {
                        // Shown only when every active field of the unit has a polyline in the
                        // drawing; no file is written in that case.
                        System.Windows.Forms.MessageBox.Show("Todos os talhões do sistema estão no projeto.");
                    }
                    }
                    finally
                    {
                        cp.Dispose();
                    }

            }
            catch (Autodesk.AutoCAD.Runtime.Exception E)
            {
                System.Windows.Forms.MessageBox.Show(E.Message.ToString());
            }

        }

        
    }

    





}
