/*
 * Reads a data card folder through the CNHV2 library, catalogues what it holds, and converts one
 * chosen item into a Featureset of points, polygons or lines. InstanciaCartao must succeed first,
 * since it creates and opens the card that every later call reads. AnalisaCartao then walks farms,
 * fields and tasks and fills two CN1_OBJ lists, one for field geometry and one for tasks.
 * ExtraiDados takes one entry, copies its client, farm and field names into instance fields, and
 * dispatches on its TIPO label to one extractor. Each extractor finds the item on the card again
 * by its IDs, validates the projection with IMPORT.CS_CHECK, reprojects coordinates from EPSG 4326
 * to EPSG_OUT and attaches attributes.
 */
using AGK_Translation_Loader;
using Teltano.Licensing;
using CNHVoyager2;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Teltano.FieldData;
using Teltano.GeoAPI;
using Teltano.Utils;
using Attribute = Teltano.GeoAPI.Attribute;
using Lang = AGK_Translation_Loader.I18n;

namespace GarraTix.Models
{
    internal class CNH
    {
        /// <summary>
        /// One catalogue entry, holding the client, farm and field it belongs to, the object's name
        /// and ID, and TIPO, a localized label that ExtraiDados compares to choose the extractor.
        /// The ID members are plain fields, which lets them be passed by ref to the card's
        /// IsFarmInColl, IsFieldInColl and IsTaskInColl lookups; properties could not be passed
        /// that way.
        /// </summary>
        internal class CN1_OBJ
        {
            /// <summary>
            /// Values are stored exactly as given. For boundary and obstacle entries AnalisaCartao
            /// passes the same localized label as obj_name and type, and null as obj_id.
            /// </summary>
            public CN1_OBJ(string client_name,
                string client_id,
                string farm_name,
                string farm_id,
                string field_name,
                string field_id,
                string obj_name,
                string obj_id,
                string type)
            {
                this.CLIENTE_NOME = client_name;
                this.CLIENTE_ID = client_id;
                this.FAZENDA_NOME = farm_name;
                this.FAZENDA_ID = farm_id;
                this.TALHAO_NOME = field_name;
                this.TALHAO_ID = field_id;
                this.OBJ_NOME = obj_name;
                this.OBJ_ID = obj_id;
                this.TIPO = type;
            }

            public string CLIENTE_ID;
            public string CLIENTE_NOME;
            public string FAZENDA_ID;
            public string FAZENDA_NOME;
            public string TALHAO_ID;
            public string TALHAO_NOME;
            public string OBJ_ID;
            public string OBJ_NOME;
            public string TIPO;
        }

        /// <summary>
        /// Card handle assigned by InstanciaCartao. AnalisaCartao and every extractor read from it,
        /// so they depend on InstanciaCartao having returned true first.
        /// </summary>
        private ICNHV2Card m_Card;
        private List<string> lSUID = new List<string>();
        /// <summary>
        /// When false, ExtraiFieldOperation treats samples whose WorkStatus is not TRUE as errors
        /// and keeps them apart. When true, every sample is accepted. It is static, so the setting
        /// is shared by all instances.
        /// </summary>
        internal static bool WORKSTATUS;
        private string _lic_key = "YOUR-CNHV2-LICENSE-KEY";
        private string nomeDir = string.Empty;
        private string _charReplace = "";
        /// <summary>
        /// A value of 100 turns point thinning off. Any other value makes ExtraiFieldOperation keep
        /// only some samples, with _fator setting the step (see the worked example there).
        /// </summary>
        internal static int _percent = 100;
        internal static double _fator = 0;
        /// <summary>
        /// When false, the points from a field operation get an empty attribute list.
        /// </summary>
        internal static bool ckbAtts = true;
        /// <summary>
        /// Target projection. IMPORT.CS_CHECK may replace it during any extraction, and the
        /// replaced value stays in place for later calls on the same instance.
        /// </summary>
        internal int EPSG_OUT;
        private bool _cancel = true;
        private bool _soConverte = false;
        /// <summary>
        /// Set by ExtraiDados before each extraction and read by AddDefaultAtts and by every AGKID
        /// built from names. AnalisaCartao declares locals with the same names, and those locals
        /// leave these fields untouched.
        /// </summary>
        private string CLIENTE;
        private string FAZENDA;
        private string TALHAO;
        private double _distLiga = 2.5;
        /// <summary>
        /// LCFTT holds task entries and LCFTG holds boundary, obstacle and guidance entries.
        /// AnalisaCartao fills both.
        /// </summary>
        internal List<CN1_OBJ> LCFTT = new List<CN1_OBJ>();
        internal List<CN1_OBJ> LCFTG = new List<CN1_OBJ>();

        /// <summary>
        /// Only stores the folder and the starting projection. Nothing is read from disk until
        /// InstanciaCartao runs.
        /// </summary>
        public CNH(string folder, int EPSG_PROJ)
        {
            this.nomeDir = folder;
            this.EPSG_OUT = EPSG_PROJ;
        }

        /// <summary>
        /// Creates the card through the licensed factory and returns false when no instance comes
        /// back; in that case the folder is not opened. Otherwise it opens the folder given to the
        /// constructor and returns true.
        /// </summary>
        internal bool InstanciaCartao()
        {
            CNHV2ClassFactory.CreateInstanceLic(_lic_key, out m_Card);

            if (m_Card == null)
                return false;
            else
            {
                m_Card.OpenCard(this.nomeDir);
                return true;
            }
        }

        /// <summary>
        /// Rebuilds LCFTG from the farm collection and LCFTT from the task collection. Each list is
        /// replaced only when its own collection is non-null, so a null collection keeps the
        /// earlier contents. LCFTG gets at most one boundary entry, one obstacle entry and one
        /// "Multi" entry per client/farm/field name triple, plus one entry per guidance swath
        /// group.
        /// </summary>
        internal void AnalisaCartao()
        {
            //INFORMAÇÕES SOBRE AS ÁREAS
            ICNHV2FarmColl col = m_Card.FarmCollection;
            if (col != null)
            {
                this.LCFTG = new List<CN1_OBJ>();
                List<CN1_OBJ> l = new List<CN1_OBJ>();
                //INFORMAÇÕES SOBRE A FAZENDA
                foreach (ICNHV2Farm f in col)
                {
                    // These locals shadow the instance fields CLIENTE and FAZENDA. They only feed
                    // the entries built below.
                    string CLIENTE = f.GrowerName.ToUTF8();
                    string FAZENDA = f.Name.ToUTF8();

                    //INFORMAÇÕES SOBRE O TALHÃO
                    ICNHV2FieldColl fieldcol = f.FieldCollection;
                    foreach (ICNHV2Field field in fieldcol)
                    {
                        string TALHAO = field.Name.ToUTF8();

                        //INFORMAÇÕES SOBRE OS CONTORNOS
                        ICNHV2BoundaryPolygonColl collpol = field.Boundary?.BoundaryPolygonCollection;
                        // Boundary may be null. The null-conditional then yields null, and the
                        // comparison with 0 is false, so the block is skipped.
                        if (collpol?.Count > 0)
                        {
                            foreach (ICNHV2BoundaryPolygon IPol in collpol)
                                if (IPol.SpatialPolygon.Type == CNHV2PolygonType.Boundary)
                                {
                                    string name = " " + Lang.TXT("@BOUNDARIES");
                                    string tipo = Lang.TXT("@BOUNDARIES");

                                    // The duplicate check compares names, not SUIDs, so two fields
                                    // whose client, farm and field names are all equal share one
                                    // entry. The non-short-circuit & still gives the logical AND.
                                    var nex = from x in LCFTG
                                        where x.CLIENTE_NOME == CLIENTE
                                              & x.FAZENDA_NOME == FAZENDA
                                              & x.TALHAO_NOME == TALHAO
                                              & x.OBJ_NOME == Lang.TXT("@BOUNDARIES")
                                        select x;

                                    if (nex.Count() == 0)
                                    {
                                        CN1_OBJ iBOUNDARIES = new CN1_OBJ(CLIENTE,
                                            f.GrowerSUID,
                                            FAZENDA,
                                            f.SUID,
                                            TALHAO,
                                            field.SUID,
                                            tipo,
                                            null,
                                            tipo);
                                        l.Add(iBOUNDARIES);
                                        LCFTG.Add(iBOUNDARIES);
                                    }
                                }
                                else if (IPol.SpatialPolygon.Type == CNHV2PolygonType.Obstacle)
                                {
                                    string name = " " + Lang.TXT("@OBSTACLES");
                                    string tipo = Lang.TXT("@OBSTACLES");

                                    var nex = from x in LCFTG
                                        where x.CLIENTE_NOME == CLIENTE
                                              & x.FAZENDA_NOME == FAZENDA
                                              & x.TALHAO_NOME == TALHAO
                                              & x.OBJ_NOME == Lang.TXT("@OBSTACLES")
                                        select x;

                                    if (nex.Count() == 0)
                                    {
                                        CN1_OBJ iOST = new CN1_OBJ(CLIENTE,
                                            f.GrowerSUID,
                                            FAZENDA,
                                            f.SUID,
                                            TALHAO,
                                            field.SUID,
                                            tipo,
                                            null,
                                            tipo);
                                        l.Add(iOST);
                                        LCFTG.Add(iOST);
                                    }
                                }
                        }


                        //INFORMAÇÕES SOBRE OS OBSTÁCULOS
                        ICNHV2ObstacleColl cole = (ICNHV2ObstacleColl)field.GetAdditionalInterface(CNHV2DAdditionalInterface.Obstacle);
                        if (cole?.Count > 0)
                        {
                            foreach (ICNHV2Obstacle Ipol in cole)
                            {
                                string name = Ipol.Name.ToUTF8();
                                // A "Multi" obstacle is catalogued as an adaptive entry with
                                // OBJ_ID null. ExtraiDados sends it to ExtraiGuidances, whose
                                // null-ID branch draws the "Multi" obstacles as lines.
                                if (name == "Multi")
                                {
                                    string tipo = name;
                                    string name2 = Lang.TXT("@ADAPTIVES");

                                    var nex = from x in LCFTG
                                        where x.CLIENTE_NOME == CLIENTE
                                              & x.FAZENDA_NOME == FAZENDA
                                              & x.TALHAO_NOME == TALHAO
                                              & x.OBJ_NOME == tipo
                                        select x;

                                    if (nex.Count() == 0)
                                    {
                                        // OBJ_NOME is "Multi" while TIPO is the adaptive label, so
                                        // the duplicate check on OBJ_NOME == "Multi" finds this
                                        // item and later "Multi" obstacles add no further entry.
                                        CN1_OBJ iMulti = new CN1_OBJ(CLIENTE,
                                            f.GrowerSUID,
                                            FAZENDA,
                                            f.SUID,
                                            TALHAO,
                                            field.SUID,
                                            tipo,
                                            null,
                                            name2);
                                        l.Add(iMulti);
                                        LCFTG.Add(iMulti);
                                    }
                                }
                                else
                                {
                                    string name2 = " " + Lang.TXT("@OBSTACLES");
                                    string tipo = Lang.TXT("@OBSTACLES");

                                    var nex = from x in LCFTG
                                        where x.CLIENTE_NOME == CLIENTE
                                              & x.FAZENDA_NOME == FAZENDA
                                              & x.TALHAO_NOME == TALHAO
                                              & x.OBJ_NOME == Lang.TXT("@OBSTACLES")
                                        select x;

                                    if (nex.Count() == 0)
                                    {
                                        CN1_OBJ iOST = new CN1_OBJ(CLIENTE,
                                            f.GrowerSUID,
                                            FAZENDA,
                                            f.SUID,
                                            TALHAO,
                                            field.SUID,
                                            tipo,
                                            null,
                                            tipo);
                                        l.Add(iOST);
                                        LCFTG.Add(iOST);
                                    }
                                }
                            }
                        }


                        //INFORMAÇÕES SOBRE AS LINHAS DE GUIA
                        ICNHV2GuidanceColl cola = field.GuidanceCollection;
                        // Each guidance becomes a candidate. Entries are keyed by SwathGroup, so
                        // several guidances in one group produce a single catalogue entry.
                        for (int i = 0; i < cola.Count; i++)
                        {
                            // When the first two entries share a SUID, index 0 is skipped so that
                            // the pair yields only one candidate. ExtraiGuidances applies the same
                            // rule when it extracts the lines.
                            if (i == 0 & cola.Count > 1)
                                if (cola.get_Entry(0).SUID == cola.get_Entry(1).SUID) continue;

                            ICNHV2Guidance ic = cola.get_Entry(i);
                            string LinhaN = ic.Name.ToUTF8(); //Nome da linha
                            string LinhaID = ic.SwathGroup; //ID da linha

                            // This check is not limited to the current field. If a swath group ID
                            // already appears anywhere in LCFTG, for example from an earlier
                            // field, no new entry is added.
                            var nex = from x in LCFTG
                                where x.OBJ_ID == LinhaID
                                select x;

                            if (nex.Count() == 0)
                            {
                                // Both adaptive swath types share the @ADAPTIVES label. Any swath
                                // type not listed here keeps an empty label.
                                string tipo = string.Empty;
                                if (ic.SwathType == CNHV2SwathType.AdaptiveSetLine
                                    | ic.SwathType == CNHV2SwathType.AdaptiveCurveGroup)
                                    tipo = Lang.TXT("@ADAPTIVES");
                                else if (ic.SwathType == CNHV2SwathType.AB_Line)
                                    tipo = Lang.TXT("@ABLINES");
                                else if (ic.SwathType == CNHV2SwathType.AB_Curve)
                                    tipo = Lang.TXT("@ABCURVES");

                                CN1_OBJ iLINE = new CN1_OBJ(CLIENTE,
                                    f.GrowerSUID,
                                    FAZENDA,
                                    f.SUID,
                                    TALHAO,
                                    field.SUID,
                                    LinhaN,
                                    LinhaID,
                                    tipo);
                                l.Add(iLINE);
                                LCFTG.Add(iLINE);
                            }
                        }
                    }
                }
            }

            //INFORMAÇÕES SOBRE TASKS
            ICNHV2TaskColl coll = m_Card.TaskCollection;
            if (coll != null)
            {
                this.LCFTT = new List<CN1_OBJ>();
                List<CN1_OBJ> l = new List<CN1_OBJ>();

                foreach (ICNHV2Task task in coll)
                {
                    // Tasks without spatial data are left out entirely, because
                    // ExtraiFieldOperation builds points from sample coordinates.
                    if (!task.HasSpatialData) continue;

                    string CLIENTE = "NoName";
                    string FAZENDA = "NoName";
                    string TALHAO = "NoName";
                    // Reading the task's field and farm may throw. Such tasks are skipped instead
                    // of stopping the scan, so the "NoName" defaults do not reach an entry: they
                    // are either overwritten or followed by continue.
                    try
                    {
                        string op = task.OperationName;
                        CLIENTE = task.Field.Farm.GrowerName.ToUTF8();
                        FAZENDA = task.Field.Farm.Name.ToUTF8();
                        TALHAO = task.Field.Name.ToUTF8();
                    }
                    catch
                    {
                        continue;
                    }

                    // Groups operation types under a localized label, and unmatched types get
                    // @Adapt_obj_Unknown. ExtraiDados sends every TIPO other than the boundary,
                    // obstacle and guidance labels to ExtraiFieldOperation.
                    string tipo = string.Empty;
                    if (task.OperationType == CNHV2OperationType.Planting
                        |
                        task.OperationType == CNHV2OperationType.Seeding
                       ) tipo = Lang.TXT("@Adapt_obj_Planting");
                    else if (task.OperationType == CNHV2OperationType.harvesting
                             || task.OperationType == CNHV2OperationType.chopper
                             || task.OperationType == CNHV2OperationType.cotton
                             || task.OperationType == CNHV2OperationType.forage
                             || task.OperationType == CNHV2OperationType.grain
                             || task.OperationType == CNHV2OperationType.picking
                             || task.OperationType == CNHV2OperationType.reaping
                             || task.OperationType == CNHV2OperationType.sugarCane
                            ) tipo = Lang.TXT("@Adapt_obj_Harvesting");
                    else if (task.OperationType == CNHV2OperationType.fertilizeing
                             || task.OperationType == CNHV2OperationType.fertilzeingPlant
                             || task.OperationType == CNHV2OperationType.FertilizeingSoil
                             || task.OperationType == CNHV2OperationType.Lime
                            ) tipo = Lang.TXT("@Adapt_obj_Fertilizing");
                    else if (task.OperationType == CNHV2OperationType.Baling) tipo = Lang.TXT("@Adapt_obj_Baling");
                    else if (task.OperationType == CNHV2OperationType.Mowing) tipo = Lang.TXT("@Adapt_obj_Mowing");
                    else if (task.OperationType == CNHV2OperationType.Swathing)
                        tipo = Lang.TXT("@Adapt_obj_Swathing");
                    else if (task.OperationType == CNHV2OperationType.Tillage)
                        tipo = Lang.TXT("@Adapt_obj_Tillage");
                    else tipo = Lang.TXT("@Adapt_obj_Unknown");

                    // The display name combines operation and task names; an operation "Harvest"
                    // with task "T1" becomes "Harvest [T1]". The task SUID goes into OBJ_ID so
                    // that ExtraiFieldOperation can find the task again.
                    string name = ($"{task.OperationName} [{task.Name}]").ToUTF8();
                    string OT1_ID = task.SUID;
                    // task.Field is read again outside the try. This is reached only after the
                    // same chain succeeded inside it.
                    CN1_OBJ iTSK = new CN1_OBJ(CLIENTE,
                        task.Field.Farm.GrowerSUID,
                        FAZENDA,
                        task.Field.Farm.SUID,
                        TALHAO,
                        task.Field.SUID,
                        name,
                        OT1_ID,
                        tipo);
                    l.Add(iTSK);
                    LCFTT.Add(iTSK);
                }
            }
        }

        /// <summary>
        /// Throws the license exception when the license is not authorized. A null entry returns
        /// false with an empty set of unknown geometry type. The names are copied into instance
        /// fields before dispatch because the extractors and AddDefaultAtts read them from there.
        /// TIPO is compared with labels translated at call time, so if the language changed after
        /// AnalisaCartao ran, entries fall through to ExtraiFieldOperation.
        /// </summary>
        internal (bool, Featureset) ExtraiDados(CN1_OBJ fieldContent, string item)
        {
            if (!Licensing.authorized)
                throw LicenseProvider.exception;

            Featureset fs = new Featureset(GeometryType.Unknown);
            bool ft = false;
            if (fieldContent == null) return (ft, fs);

            this.CLIENTE = fieldContent.CLIENTE_NOME;
            this.FAZENDA = fieldContent.FAZENDA_NOME;
            this.TALHAO = fieldContent.TALHAO_NOME;

            if (fieldContent.TIPO == Lang.TXT("@BOUNDARIES"))
            {
                (bool S, Featureset s) = ExtraiBoundaries(fieldContent);
                ft = S;
                fs = s;
                GC.Collect();
                return (ft, fs);
            }
            else if (fieldContent.TIPO == Lang.TXT("@OBSTACLES"))
            {
                (bool S, Featureset s) = ExtraiObstacles(fieldContent);
                ft = S;
                fs = s;
                GC.Collect();
                return (ft, fs);
            }
            else if (fieldContent.TIPO == Lang.TXT("@ADAPTIVES")
                     | fieldContent.TIPO == Lang.TXT("@ABCURVES")
                     | fieldContent.TIPO == Lang.TXT("@ABLINES"))
            {
                (bool S, Featureset s) = ExtraiGuidances(fieldContent);
                ft = S;
                fs = s;
                GC.Collect();
                return (ft, fs);
            }
            else
            {
                (bool S, Featureset s) = ExtraiFieldOperation(fieldContent);
                ft = S;
                fs = s;
                GC.Collect();
                return (ft, fs);
            }
        }

        /// <summary>
        /// Builds one reprojected point per sample, using only the first dataset of the task.
        /// Samples rejected by the work-status rule go to FSerr, which replaces the result only
        /// when no accepted point exists. Returns true when at least one point ends up in the
        /// result.
        /// </summary>
        private (bool, Featureset) ExtraiFieldOperation(CN1_OBJ fieldContent)
        {
            Featureset fs = new Featureset(GeometryType.Point);
            Featureset FSerr = new Featureset(GeometryType.Point);
            fs.EPSG = this.EPSG_OUT;
            fs.CoordinateType = FSerr.CoordinateType = Featureset.Coordinate_Type.GPS;
            bool ft = false;
            ICNHV2Task task = null;
            // OBJ_ID holds the task SUID stored by AnalisaCartao. The task is dereferenced right
            // after, so the entry must come from the current card's task list.
            m_Card.TaskCollection.IsTaskInColl(ref fieldContent.OBJ_ID, ref task);

            bool hasyield = false;
            bool isharves = false;
            // Only forage and grain count as harvests here, even though AnalisaCartao labels more
            // types as harvesting.
            if (task.OperationType == CNHV2OperationType.forage
                ||
                task.OperationType == CNHV2OperationType.grain) isharves = true;

            this.CLIENTE = fieldContent.CLIENTE_NOME;
            this.FAZENDA = fieldContent.FAZENDA_NOME;
            this.TALHAO = fieldContent.TALHAO_NOME;
            string OPER = fieldContent.OBJ_NOME;
            List<ICNHV2DatasetSample> listaDSmpEqualTime = new List<ICNHV2DatasetSample>();

            ICNHV2DatasetColl L = task.DatasetCollection;
            // With no datasets the method returns false and an empty point set.
            if (L.Count == 0)
                return (ft, fs);

            int count = 0;
            ICNHV2Dataset ds = L.get_Entry(0);
            if (ds.DatasetSampleCollection.Count > 0)
            {
                foreach (ICNHV2DatasetSample dsa in ds.DatasetSampleCollection)
                {
                    //Verifica se é trabalhando antes de tudo
                    bool iserr = false;
                    if (!WORKSTATUS)
                    {
                        if (dsa.WorkStatus != CNHV2WorkStatusType.TRUE)
                            iserr = true;
                    }

                    bool rt = false;
                    (bool c, int s) E = IMPORT.CS_CHECK(dsa.Latitude, dsa.Longitude, this.EPSG_OUT);
                    rt = E.c; this.EPSG_OUT = E.s;
                    if (!rt)
                        return (false, fs);
                    else
                        fs.EPSG = this.EPSG_OUT;

                    // marcador de progresso
                    count++;

                    // A sample is kept only when count % _fator is above 0 and at most 1. With
                    // _fator 4, counts 1, 5 and 9 are kept and the others are skipped. With _fator
                    // 0 the remainder is NaN, neither test is true, and every sample is kept.
                    if (_percent != 100)
                    {
                        double pct = count % _fator;

                        if (pct == 0 | pct > 1)
                        {
                            continue;
                        }
                    }

                    // dados		
                    List<Attribute> ATT = new List<Attribute>();
                    // Attributes follow a fixed order: the four localized name columns, the sample
                    // fields, the card attributes, the merged same-time attributes, and finally
                    // Yield.
                    if (ckbAtts)
                    {
                        ATT.Add(new Attribute(Lang.TXT("@CNH_ATT_CLIENTE"), CLIENTE));
                        ATT.Add(new Attribute(Lang.TXT("@CNH_ATT_FAZENDA"), FAZENDA));
                        ATT.Add(new Attribute(Lang.TXT("@CNH_ATT_TALHAO"), TALHAO));
                        ATT.Add(new Attribute(Lang.TXT("@CNH_ATT_OPERACAO"), OPER));
                        ATT.Add(new Attribute("Latitude", dsa.Latitude));
                        ATT.Add(new Attribute("Longitude", dsa.Longitude));
                        ATT.Add(new Attribute("Elevation", dsa.Elevation));
                        ATT.Add(new Attribute("Heading", dsa.Heading));
                        ATT.Add(new Attribute("Distance", dsa.Distance));
                        // The Distance value is scaled by 3.6 unless the language is "en", where
                        // 2.2369418519393043 is used instead. These are the factors from metres
                        // per second to km/h and to mph.
                        if(Lang.language != "en")
                            ATT.Add(new Attribute("Speed", dsa.Distance * 3.6));
                        else
                            ATT.Add(new Attribute("Speed", dsa.Distance * 2.2369418519393043));
                        // Enum names of 18 or more characters lose their first 17 characters.
                        // Shorter names are kept whole.
                        string FIX = dsa.GPSFixStatus.ToString();
                        if (FIX.Length >= 18)
                            ATT.Add(new Attribute("GPSFixStatus", dsa.GPSFixStatus.ToString().Substring(17)));
                        else
                            ATT.Add(new Attribute("GPSFixStatus", dsa.GPSFixStatus.ToString()));
                        ATT.Add(new Attribute("ID", dsa.ID));
                        ATT.Add(new Attribute("Satellites", dsa.NumSatellites));
                        ATT.Add(new Attribute("SmplInt", dsa.SamplingInterval));
                        ATT.Add(new Attribute("Timestamp", dsa.Timestamp.ToLocalTime().ToString(Program._dateFormatInfo)));
                        ATT.Add(new Attribute("Width", dsa.Width));
                        // Like GPSFixStatus, a shared prefix is dropped only when the enum name is
                        // long enough; shorter names are kept whole.
                        ATT.Add(new Attribute("WorkStatus", dsa.WorkStatus.ToString().Length > 19 ? dsa.WorkStatus.ToString().Substring(19) : dsa.WorkStatus.ToString()));

                        // -9999 marks raw mass or moisture as not seen on this sample. The yield
                        // step below tests for it.
                        double RAW = -9999;
                        double WET = -9999;
                        double YLD = -9999;

                        foreach (ICNHV2Attribute atrs in dsa.AttributeCollection)
                        {
                            // Three attribute types are left out of the output and of the yield
                            // inputs.
                            if (atrs.Type == CNHV2AttributeType.YieldType
                                || atrs.Type == CNHV2AttributeType.SwathPasses
                                || atrs.Type == CNHV2AttributeType.Jitter)
                                continue;

                            // Type names of 19 or more characters lose their first 18 characters
                            // and are used as the column name. Shorter names are used unchanged.
                            string xName = atrs.Type.ToString();
                            string yName = xName;
                            if (xName.Length >= 19)
                                yName = xName.Substring(18);

                            double valorO = atrs.Value;
                            // A value of -1 is written as 0. Swath and overlap widths are
                            // multiplied by 10000, so 0.0012 becomes 12.
                            if (valorO == -1) valorO = 0;
                            if (atrs.Type == CNHV2AttributeType.SwathWidth
                                ||
                                atrs.Type == CNHV2AttributeType.OverlapWidth)
                                valorO *= 10000;

                            if (atrs.Type ==
                                CNHV2AttributeType
                                    .RawMass) //CAFE MOLHADO - PESO VERDE 	RawMass 	The Raw Mass sensor value in kilograms [kg]
                            {
                                // RawMass gets a fixed column name whatever the trimming gives,
                                // and its value is kept for the yield calculation.
                                yName = "RawMass";
                                RAW = valorO;
                            }

                            if (atrs.Type ==
                                CNHV2AttributeType.FlowMoisture)
                                WET = valorO;

                            ATT.Add(new Attribute(yName, valorO));
                        }

                        //2 - sensor inercial (grader)
                        List<ICNHV2DatasetSample> listDSmpEqualTime = listaDSmpEqualTime.FindAll(x => x.ID_VBSafe == dsa.ID_VBSafe);
                        foreach (ICNHV2DatasetSample dss in listDSmpEqualTime)
                        {
                            foreach (ICNHV2Attribute atrs in dss.AttributeCollection)
                            {
                                if (atrs.Type == CNHV2AttributeType.YieldType
                                    || atrs.Type == CNHV2AttributeType.SwathPasses
                                    || atrs.Type == CNHV2AttributeType.Jitter)
                                    continue;

                                string xName = atrs.Type.ToString();
                                string yName = xName;
                                if (xName.Length >= 19)
                                    yName = xName.Substring(18);

                                double valorO = -1;
                                // Values are read as text: "False" gives 0, "True" gives 1, and
                                // anything else is parsed. A failed parse leaves 0, because
                                // TryParse sets its out value to 0 on failure.
                                if (atrs.Value.ToString() == "False") valorO = 0;
                                else if (atrs.Value.ToString() == "True") valorO = 1;
                                else double.TryParse(atrs.Value.ToString(), out valorO);

                                if (valorO == -1) valorO = 0;

                                if (atrs.Type == CNHV2AttributeType.RawMass)//CAFE MOLHADO - PESO VERDE 	RawMass 	The Raw Mass sensor value in kilograms [kg]
                                {
                                    yName = "RawMass";
                                    RAW = valorO;
                                }

                                if (atrs.Type == CNHV2AttributeType.FlowMoisture)
                                    WET = valorO;

                                ATT.Add(new Attribute(yName, valorO));
                            }

                            // Each merged sample is removed so that its attributes attach to one
                            // point only.
                            listaDSmpEqualTime.Remove(dss);
                        }

                        // Yield is raw mass less its moisture share. For example, RAW 1000 and WET
                        // 20 give 1000 − 1000 × 0.2 = 800. It needs both sentinels replaced and
                        // both flags set.
                        if (isharves && hasyield && RAW != -9999 && WET != -9999)
                        {
                            double rw = RAW - (RAW * (WET / 100.000));
                            ATT.Add(new Attribute("Yield", rw));
                        }
                    }

                    // ponto para geor						
                    Teltano.FieldData.Point pt =
                        new Teltano.FieldData.Point(dsa.Longitude, dsa.Latitude, dsa.Elevation);
                    var p = new Teltano.GeoAPI.Point
                        { point = CS_Convertion.Reproject(pt, 4326, this.EPSG_OUT) };
                    p.Attributes = ATT;
                    var ponto = p;
                    // iserr can be true only when WORKSTATUS is false and the sample's WorkStatus
                    // is not TRUE.
                    if (!iserr)
                        fs.AddFeature(ponto);
                    else
                        FSerr.AddFeature(ponto);
                }
            }

            // When every sample was rejected, the rejected points are returned instead of an empty
            // set.
            if (fs.Features.Count == 0)
                fs.Features = FSerr.Features;

            if (fs.Features.Count > 0)
            {
                ft = true;
            }

            GC.Collect();
            return (ft, fs);
        }

        /// <summary>
        /// Finds the farm and field on the card by FAZENDA_ID and TALHAO_ID and returns false with
        /// an empty set if either is missing. Only Boundary-type polygons become features; obstacle
        /// polygons are left to ExtraiObstacles. The result is true once at least one polygon was
        /// added.
        /// </summary>
        private (bool, Featureset) ExtraiBoundaries(CN1_OBJ fieldContent)
        {
            Featureset fs = new Featureset(GeometryType.Polygon);
            fs.EPSG = this.EPSG_OUT;
            bool ft = false;

            ICNHV2Farm FARM = null;
            m_Card.FarmCollection.IsFarmInColl(ref fieldContent.FAZENDA_ID, ref FARM);
            if (FARM == null) return (ft, fs);

            ICNHV2Field FIELD = null;
            FARM.FieldCollection.IsFieldInColl(ref fieldContent.TALHAO_ID, ref FIELD);
            if (FIELD == null) return (ft, fs);

            if (FIELD.Boundary != null)
            {
                ICNHV2Boundary b = FIELD.Boundary;
                ICNHV2BoundaryPolygonColl collpol = b.BoundaryPolygonCollection;
                foreach (ICNHV2BoundaryPolygon IPol in collpol)
                {
                    if (IPol.SpatialPolygon.Type == CNHV2PolygonType.Boundary)
                    {
                        string name = IPol.Name.ToUTF8();
                        ICNHV2SpatialPolygon po = IPol.SpatialPolygon;
                        ICNHV2SpatialPointColl coll = po.SpatialPointCollection;

                        bool rt = false;
                        (bool c, int s) E = IMPORT.CS_CHECK(coll.Entry(0).Latitude, coll.Entry(0).Longitude, this.EPSG_OUT);
                        rt = E.c; this.EPSG_OUT = E.s;
                        if (!rt)
                            return (false, fs);
                        else
                            fs.EPSG = this.EPSG_OUT;


                        // The AGKID is built from the names ExtraiDados stored, the code "00",
                        // "BEX" and the polygon's own name.
                        string AGKID = Database.CreateAGKID(this.CLIENTE, this.FAZENDA, this.TALHAO, "00", "BEX",
                            name);
                        var p1 = new Polygon
                        {
                            OuterRing = coll.ToTcgPoint(4326, this.EPSG_OUT)
                        };
                        p1.Attributes = AddDefaultAtts(name, AGKID: AGKID);
                        fs.AddFeature(p1);
                    }
                }
                if (fs.Features.Count > 0) ft = true;
            }

            return (ft, fs);
        }

        /// <summary>
        /// Collects obstacles from two sources: Obstacle-type polygons inside the boundary, which
        /// get the AGKID suffix "P", and the field's obstacle collection minus "Multi" entries,
        /// which get "NP". The local TALHAO is the field object and shadows the string field, which
        /// is why the AGKID calls use this.TALHAO.
        /// </summary>
        private (bool, Featureset) ExtraiObstacles(CN1_OBJ fieldContent)
        {
            Featureset fs = new Featureset(GeometryType.Polygon);
            fs.EPSG = this.EPSG_OUT;
            bool ft = false;

            ICNHV2Farm FARM = null;
            m_Card.FarmCollection.IsFarmInColl(ref fieldContent.FAZENDA_ID, ref FARM);
            if (FARM == null) return (ft, fs);

            ICNHV2Field TALHAO = null;
            FARM.FieldCollection.IsFieldInColl(ref fieldContent.TALHAO_ID, ref TALHAO);
            if (TALHAO == null) return (ft, fs);

            if (TALHAO.Boundary != null)
            {
                ICNHV2Boundary b = TALHAO.Boundary;
                ICNHV2BoundaryPolygonColl collpol = b.BoundaryPolygonCollection;
                foreach (ICNHV2BoundaryPolygon IPol in collpol)
                {
                    if (IPol.SpatialPolygon.Type == CNHV2PolygonType.Obstacle)
                    {
                        string name = IPol.Name.ToUTF8();
                        ICNHV2SpatialPolygon po = IPol.SpatialPolygon;
                        ICNHV2SpatialPointColl coll = po.SpatialPointCollection;

                        bool rt = false;
                        (bool c, int s) E = IMPORT.CS_CHECK(coll.Entry(0).Latitude, coll.Entry(0).Longitude, this.EPSG_OUT);
                        rt = E.c; this.EPSG_OUT = E.s;
                        if (!rt)
                            return (false, fs);
                        else
                            fs.EPSG = this.EPSG_OUT;

                        string AGKID = Database.CreateAGKID(this.CLIENTE, this.FAZENDA, this.TALHAO, "00", "BIN", name,
                            "P");
                        var p1 = new Polygon
                        {
                            OuterRing = coll.ToTcgPoint(4326, this.EPSG_OUT)
                        };
                        p1.Attributes = AddDefaultAtts(name, AGKID: AGKID);
                        fs.AddFeature(p1);
                    }
                }
            }

            // This part runs whether or not the field has a boundary. TALHAO is non-null here
            // because of the earlier return.
            ICNHV2ObstacleColl cole = (ICNHV2ObstacleColl)TALHAO.GetAdditionalInterface(CNHV2DAdditionalInterface.Obstacle);
            if (cole?.Count > 0)
                foreach (ICNHV2Obstacle ost in cole)
                {
                    string name = ost.Name.ToUTF8();
                    // "Multi" obstacles are left out here; ExtraiGuidances draws them as adaptive
                    // lines.
                    if (name == "Multi")
                        continue;

                    ICNHV2SpatialPolygon po = ost.SpatialPolygon;
                    ICNHV2SpatialPointColl coll = po.SpatialPointCollection;

                    bool rt = false;
                    (bool c, int s) E = IMPORT.CS_CHECK(coll.Entry(0).Latitude, coll.Entry(0).Longitude, this.EPSG_OUT);
                    rt = E.c; this.EPSG_OUT = E.s;
                    if (!rt)
                        return (false, fs);
                    else
                        fs.EPSG = this.EPSG_OUT;

                    string AGKID = Database.CreateAGKID(this.CLIENTE, this.FAZENDA, this.TALHAO, "00", "BIN", name,
                        "NP");
                    var p1 = new Polygon
                    {
                        OuterRing = coll.ToTcgPoint(4326, this.EPSG_OUT)
                    };
                    p1.Attributes = AddDefaultAtts(name, AGKID: AGKID);
                    fs.AddFeature(p1);
                }

            if (fs.Features.Count > 0) ft = true;
            return (ft, fs);
        }

        /// <summary>
        /// Works in two modes chosen by OBJ_ID. With an ID it draws every guidance of that swath
        /// group. With a null ID, as set for the "Multi" entry, it draws the field's "Multi"
        /// obstacles as lines. Each line is checked with CS_CHECK on its first point, and a failed
        /// check returns false with the lines added so far.
        /// </summary>
        private (bool, Featureset) ExtraiGuidances(CN1_OBJ fieldContent)
        {
            Featureset fs = new Featureset(GeometryType.Line);
            fs.EPSG = this.EPSG_OUT;
            bool ft = false;

            ICNHV2Farm FARM = null;
            m_Card.FarmCollection.IsFarmInColl(ref fieldContent.FAZENDA_ID, ref FARM);
            if (FARM == null) return (ft, fs);

            ICNHV2Field TALHAO = null;
            FARM.FieldCollection.IsFieldInColl(ref fieldContent.TALHAO_ID, ref TALHAO);
            if (TALHAO == null) return (ft, fs);

            if (fieldContent.OBJ_ID != null)
            {
                // Only guidances whose SwathGroup equals the entry's ID are kept, in collection
                // order.
                List<ICNHV2Guidance> lLinhas = new List<ICNHV2Guidance>();
                foreach (ICNHV2Guidance item in TALHAO.GuidanceCollection)
                {
                    if (item.SwathGroup != fieldContent.OBJ_ID)
                        continue;

                    lLinhas.Add(item);
                }

                for (int i = 0; i < lLinhas.Count; i++)
                {
                    // This repeats the skip rule of AnalisaCartao: when the first two kept
                    // guidances share a SUID, index 0 is dropped.
                    if (i == 0 & lLinhas.Count > 1)
                        if (lLinhas[0].SUID == lLinhas[1].SUID) continue;

                    ICNHV2Guidance ic = lLinhas[i];
                    string LinhaN = ic.Name.ToUTF8(); //Nome da linha
                    ICNHV2SpatialPointColl pc = ic.SpatialPointCollection;
                    bool rt = false;
                    (bool c, int s) E = IMPORT.CS_CHECK(pc.Entry(0).Latitude, pc.Entry(0).Longitude, this.EPSG_OUT);
                    rt = E.c; this.EPSG_OUT = E.s;
                    if (!rt)
                        return (false, fs);
                    else
                        fs.EPSG = this.EPSG_OUT;

                    // The AGKID code depends on the swath type: "LAB" for AB lines and "CAB" for
                    // AB curves. For adaptive curve groups, the second item returned by
                    // ExtractAdaptiveGroupNumber takes the place that other AGKIDs fill with "00".
                    // Any other type, AdaptiveSetLine included, keeps an empty AGKID.
                    string AGKID = string.Empty;
                    if (ic.SwathType == CNHV2SwathType.AB_Line)
                    {
                        AGKID = Database.CreateAGKID(CLIENTE, FAZENDA, this.TALHAO, "00", "LAB", LinhaN);
                    }
                    else if (ic.SwathType == CNHV2SwathType.AB_Curve)
                    {
                        AGKID = Database.CreateAGKID(CLIENTE, FAZENDA, this.TALHAO, "00", "CAB", LinhaN);
                    }
                    else if (ic.SwathType == CNHV2SwathType.AdaptiveCurveGroup)
                    {

                        var ext = Teltano.FieldData.AdaptiveCurveExtension.ExtractAdaptiveGroupNumber(new List<Field>(), this.CLIENTE, this.FAZENDA,
                            this.TALHAO, ic.Name);
                        var lADA = ext.Item1;
                        var ADANUM = ext.Item2;

                        AGKID = Database.CreateAGKID(CLIENTE, FAZENDA, this.TALHAO, ADANUM, "ADA", LinhaN);
                    }


                    var l1 = new Line
                    {
                        Points = pc.ToTcgPoint(4326, this.EPSG_OUT)
                    };
                    l1.Attributes = AddDefaultAtts(LinhaN, AGKID: AGKID);
                    fs.AddFeature(l1);
                }

                // The flag here depends only on reaching this point, not on how many lines were
                // added.
                ft = true;
            }
            else
            {
                // OBJ_ID is null only for the "Multi" entry made by AnalisaCartao. Each "Multi"
                // obstacle polygon is emitted as a line with an "ADA" AGKID.
                ICNHV2ObstacleColl cole =
                    (ICNHV2ObstacleColl)TALHAO.GetAdditionalInterface(CNHV2DAdditionalInterface.Obstacle);
                if (cole?.Count > 0)
                {
                    foreach (ICNHV2Obstacle ost in cole)
                    {
                        string name = ost.Name.ToUTF8();
                        if (name != "Multi")
                            continue;

                        ICNHV2SpatialPolygon po = ost.SpatialPolygon;
                        ICNHV2SpatialPointColl coll = po.SpatialPointCollection;

                        bool rt = false;
                        (bool c, int s) E =
                            IMPORT.CS_CHECK(coll.Entry(0).Latitude, coll.Entry(0).Longitude, this.EPSG_OUT);
                        rt = E.c; this.EPSG_OUT = E.s;
                        if (!rt)
                            return (false, fs);
                        else
                            fs.EPSG = this.EPSG_OUT;

                        var ext = Teltano.FieldData.AdaptiveCurveExtension.ExtractAdaptiveGroupNumber(new List<Field>(), this.CLIENTE, this.FAZENDA,
                            this.TALHAO, name);
                        var lADA = ext.Item1;
                        var ADANUM = ext.Item2;

                        string AGKID = Database.CreateAGKID(CLIENTE, FAZENDA, this.TALHAO, ADANUM, "ADA", name);
                        var l1 = new Line
                        {
                            Points = coll.ToTcgPoint(4326, this.EPSG_OUT)
                        };
                        l1.Attributes = AddDefaultAtts(name, AGKID: AGKID);
                        fs.AddFeature(l1);
                    }

                    // True whenever the obstacle collection is non-empty, even if none of its
                    // entries is "Multi".
                    ft = true;
                }
            }

            return (ft, fs);
        }

        /// <summary>
        /// Always starts with CLIENT, FARM and FIELD taken from the instance fields set by
        /// ExtraiDados. AGKID, NAME, OPERATION, PRODUCT and DATE follow in that order, each only
        /// when its argument is non-null. DATE is converted to local time.
        /// </summary>
        private List<Attribute> AddDefaultAtts(string NOME = null,
            string OPERACAO = null, string PRODUTO = null, DateTime? DATA = null, string AGKID = null)
        {
            List<Attribute> l = new List<Attribute>
            {
                new Attribute("CLIENT", CLIENTE),
                new Attribute("FARM", FAZENDA),
                new Attribute("FIELD", TALHAO)
            };
            if (AGKID != null) l.Add(new Attribute("AGKID", AGKID));
            if (NOME != null) l.Add(new Attribute("NAME", NOME));
            if (OPERACAO != null) l.Add(new Attribute("OPERATION", OPERACAO));
            if (PRODUTO != null) l.Add(new Attribute("PRODUCT", PRODUTO));
            if (DATA != null) l.Add(new Attribute("DATE", DATA.Value.ToLocalTime()));
            return l;
        }
    }
}
