/*
 * Reads a TMX card folder through TMXReader into summaryR, then turns its boundaries, guidance
 * patterns, landmarks and logged task samples into Teltano.GeoAPI featuresets projected to
 * EPSG_OUT. Call InstanciaCartao first so summaryR is filled. ExtraiDados is the single entry
 * point: it stores the client, farm and field names in instance fields and then picks a private
 * Extrai* method by the runtime type of the object passed in. Every extractor runs IMPORT.CS_CHECK
 * on a first coordinate, which may replace EPSG_OUT, and tags each feature with CLIENT/FARM/FIELD
 * and an AGKID from Database.CreateAGKID. The static members re-tag shapefile features from a
 * folder path in the same way and map sensor keys to translated labels.
 */
using GarraTix;
using AGK_Translation_Loader;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Teltano.FieldData;
using Teltano.GeoAPI;
using Teltano.Utils;
using System.Linq;
using Trimble.Ag.FarmModel.Guidance;
using Trimble.Ag.FarmModel.Spatial;
using Trimble.Ag.FarmModel.TMX;
using Pattern = Trimble.Ag.FarmModel.Guidance.Pattern;
using ABLine = Trimble.Ag.FarmModel.Guidance.ABLine; // Teltano.FieldData has an ABLine and a Headland too
using Headland = Trimble.Ag.FarmModel.Guidance.Headland;
using Feature = Teltano.GeoAPI.Feature;
using Teltano.IO;
using Trimble.Ag.FarmModel;
using Teltano.Licensing;

namespace GarraTix.Models
{
    /// <summary>
    /// Interface com o Trimble.Ag.FarmModel.TMX.TMXReader
    /// </summary>
    class TRIMBLE
    {
        #region Campos
        /// <summary>
        /// Three values, AgData, AgGPS and Both; in this class it only supplies the type and the
        /// AgGPS default of _tipoGS.
        /// </summary>
        public enum TrimbleFormat
        {
            AgData,
            AgGPS,
            Both
        };
        /// <summary>
        /// Target EPSG code for every coordinate conversion. It starts at 0 unless the constructor
        /// gets a positive code, and each CS_CHECK call in the extractors writes its second result
        /// back here, so the value can change partway through one extraction.
        /// </summary>
        internal int EPSG_OUT; 
        internal TrimbleFormat _tipoGS = TrimbleFormat.AgGPS;
        string _folder = string.Empty;
        /// <summary>
        /// Client, farm and field names that ExtraiDados stores. The instance AddDefaultAtts
        /// overload and every CreateAGKID call in the extractors read them, so they hold whatever
        /// the latest ExtraiDados call passed.
        /// </summary>
        private string CLIENTE;
        private string FAZENDA;
        private string TALHAO;
        /// <summary>
        /// Resumo de leitura do cartão TRIMBLE.
        /// </summary>
        internal Summary summaryR = new Summary();

        /// <summary>
        /// Leitura dos dados do cartão TRIMBLE.
        /// </summary>
        TMXReader reader = new TMXReader();
        /// <summary>
        /// Used only to format sample values as text before unit conversion, so decimal points do
        /// not depend on the machine's culture.
        /// </summary>
        readonly CultureInfo _invariantCulture = CultureInfo.InvariantCulture;
        /// <summary>
        /// Static and shared by all instances. When it is anything but 100, ExtraiTask thins task
        /// rings using _fator; at 100 every ring is kept.
        /// </summary>
        internal static int _percent = 100;
        /// <summary>
        /// Step for ring thinning in ExtraiTask. A ring is kept only when its running count modulo
        /// _fator is greater than 0 and no more than 1. With the default 0, the double remainder is
        /// NaN, both tests fail, and every ring is kept.
        /// </summary>
        internal static double _fator = 0;
        /// <summary>
        /// Static switch: when false, ExtraiTask builds task features with an empty attribute list
        /// and never fills the unit list it stores in IMPORT._LATTs.
        /// </summary>
        internal static bool ckbAtts = true;
        #endregion
        #region Construtor
        /// <summary>
        /// Stores the folder path that InstanciaCartao will read. A zero or negative EPSG_PROJ
        /// leaves EPSG_OUT at its default of 0, and the first CS_CHECK then decides the projection.
        /// </summary>
        public TRIMBLE(string folder, int EPSG_PROJ)
        {
            _folder = folder;
            if (EPSG_PROJ > 0) EPSG_OUT = EPSG_PROJ;
        }

        /// <summary>
        /// Fills summaryR from the folder and returns true on success. It returns false for a null
        /// or empty folder and when ReadFiles throws; the exception itself is discarded.
        /// </summary>
        internal bool InstanciaCartao()
        {
            if (string.IsNullOrEmpty(_folder))
                return false;

            // This call is outside the try block, so anything ValidateFolder throws reaches the
            // caller instead of turning into a false result.
            reader.ValidateFolder(_folder);

            try
            {
                // ReadFiles fills the shared summaryR, and CreateMissingCFFInLoggedData and
                // callers of ExtraiDados read it afterwards.
                this.reader.ReadFiles(this.summaryR);
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Holds a client, farm and field name plus an ID for each; the constructor takes them in
        /// name-then-id order and stores them one to one.
        /// </summary>
        class IDS {
            public string CLIENTE_ID;
            public string CLIENTE_NOME;
            public string FAZENDA_ID;
            public string FAZENDA_NOME;
            public string TALHAO_ID;
            public string TALHAO_NOME;
            public IDS(string client_name, string client_id, string farm_name, string farm_id, string field_name, string field_id) {
                this.CLIENTE_NOME = client_name;
                this.CLIENTE_ID = client_id;
                this.FAZENDA_NOME = farm_name;
                this.FAZENDA_ID = farm_id;
                this.TALHAO_NOME = field_name;
                this.TALHAO_ID = field_id;
            }
        }
        #endregion Construtor

        /// <summary>
        /// Gives every logged task in summaryR whose Field is null a shared placeholder client,
        /// farm and field, all named NoName. Each one is created only when no entry with the same
        /// key exists yet, so calling it again reuses the earlier objects.
        /// </summary>
        internal void CreateMissingCFFInLoggedData() {
            // Search tasks with field null
            var tasksWithoutField = this.summaryR.Tasks.Where(x => x.Field == null);

            // The Where query is lazy. Any() runs it here and the foreach at the end runs it
            // again, which still finds the same tasks because nothing between changes a task's
            // Field.
            if (!tasksWithoutField.Any()) return;

            // Display names for the placeholder chain. The keys are built from their lower-case
            // forms.
            var clientName = "NoName";
            var farmName = "NoName";
            var fieldName = "NoName";

            //Create client if needed
            string clientKey = clientName.ToLowerInvariant();
            // Client keys are the lower-cased client name, here "noname".
            Trimble.Ag.FarmModel.Client editClient = this.summaryR.Clients.FirstOrDefault(x => x.Key == clientKey);
            if (editClient == null) {
                editClient = new Trimble.Ag.FarmModel.Client(clientKey);
                editClient.Name = clientName;
                editClient.UpdatedUTC = DateTime.UtcNow;

                this.summaryR.Clients.Add(editClient);
            }

            //Create farm if needed
            string farmKey = clientName.ToLowerInvariant() + farmName.ToLowerInvariant();
            // Farm keys join the lower-cased client and farm names, giving "nonamenoname"; the new
            // farm is linked to the client found or created just above.
            Trimble.Ag.FarmModel.Farm farm = this.summaryR.Farms.FirstOrDefault(x => x.Key == farmKey);
            if (farm == null) {
                farm = new Trimble.Ag.FarmModel.Farm(farmKey);
                farm.Name = farmName;
                farm.Client = editClient;
                farm.UpdatedUTC = DateTime.UtcNow;

                this.summaryR.Farms.Add(farm);
            }

            // Create field if needed
            string fieldKey = clientName.ToLowerInvariant() + farmName.ToLowerInvariant() + fieldName.ToLowerInvariant();
            // Field keys join all three lower-cased names, giving "nonamenonamenoname", and the
            // field is linked to the farm above, completing the client, farm, field chain.
            Trimble.Ag.FarmModel.Field field = this.summaryR.Fields.FirstOrDefault(x => x.Key == fieldKey);
            if (field == null) {
                field = new Trimble.Ag.FarmModel.Field(fieldKey);
                field.Name = fieldName;
                field.Farm = farm;
                field.UpdatedUTC = DateTime.UtcNow;

                this.summaryR.Fields.Add(field);
            }

            // Assign the created field to the task
            foreach (var task in tasksWithoutField) {
                // Every task that had no field gets the same Field object.
                task.Field = field;
            }
        }

        #region Extrai Dados
        /// <summary>
        /// Extrai os dados para exibição e conversão do cartão TRIMBLE.
        /// </summary>
        /// <param name="fieldContent"></param>
        /// <param name="item"></param>
        /// <returns>Feature selecionada</returns>
        internal (bool, Featureset) ExtraiDados(object fieldContent, string item, string CLIENTE, string FAZENDA, string TALHAO) {
            // The license check comes before any other work, so an unlicensed call throws even
            // when fieldContent is null.
            if (!Licensing.authorized) throw LicenseProvider.exception;

            Featureset fs = new Featureset(GeometryType.NullGeometry);
            bool foi = false;
            // Null content returns false with an empty featureset of NullGeometry type, and the
            // stored client, farm and field names are left unchanged.
            if (fieldContent == null) return (foi, fs);
            // These must be set before any extractor runs, because the extractors read them for
            // attributes and AGKIDs instead of taking them as parameters.
            this.CLIENTE = CLIENTE;
            this.FAZENDA = FAZENDA;
            this.TALHAO = TALHAO;
            Type type = fieldContent.GetType();
            // Matching is by the runtime type's short name. A bare MultiPolygon and the nested
            // BOUNDARY wrapper both go to ExtraiBoundaries, which tells them apart the same way.
            if (type.Name == "MultiPolygon") {
                var n = ExtraiBoundaries(fieldContent);
                foi = n.Item1;
                fs = n.Item2;
                // Each branch forces a full garbage collection after extracting, before it
                // returns.
                GC.Collect();
                return (foi, fs);
            }
            else if (type.Name == "BOUNDARY") {
                var n = ExtraiBoundaries(fieldContent);
                foi = n.Item1;
                fs = n.Item2;
                GC.Collect();
                return (foi, fs);
            }
            else if (type.FullName.Contains("Trimble.Ag.FarmModel.Guidance.Pattern")) {
                var n = ExtraiGuidances(fieldContent);
                foi = n.Item1;
                fs = n.Item2;
                GC.Collect();
                return (foi, fs);
            }
            else if (type.Name == "Curve" | type.Name == "ABLine") {
                var n = ExtraiGuidance(fieldContent);
                foi = n.Item1;
                fs = n.Item2;
                GC.Collect();
                return (foi, fs);
            }
            else if (type.FullName.Contains("Trimble.Ag.FarmModel.Landmark")) {
                var n = ExtraiLandmarks(fieldContent);
                foi = n.Item1;
                fs = n.Item2;
                GC.Collect();
                return (foi, fs);
            }
            else if (type.Name == "Task" | type.Name == "TASK") {
                var n = ExtraiTask(fieldContent);
                foi = n.Item1;
                fs = n.Item2;
                GC.Collect();
                return (foi, fs);
            }
            // Any other type falls through to false and an empty NullGeometry featureset.
            return (foi, fs);
        }

        /// <summary>
        /// Wraps a FarmModel task with the operation name and product that ExtraiTask writes as
        /// OPERATION and PRODUCT attributes.
        /// </summary>
        internal class TASK {
            public string OPERACAO_TIPO;
            public string OPERACAO_NOME;
            public string PRODUTO;
            public Trimble.Ag.FarmModel.Task TAREFA;
            /// <summary>
            /// This constructor leaves PRODUTO null, so no PRODUCT attribute is written, while
            /// OPERACAO_NOME is an empty string and still yields an OPERATION attribute.
            /// </summary>
            public TASK(Trimble.Ag.FarmModel.Task task) {
                this.OPERACAO_NOME = string.Empty;
                this.OPERACAO_TIPO = string.Empty;
                this.TAREFA = task;
            }
            public TASK(string operacao_tipo, string operacao_nome, string produto, Trimble.Ag.FarmModel.Task task) {
                this.OPERACAO_TIPO = operacao_tipo;
                this.OPERACAO_NOME = operacao_nome;
                this.PRODUTO = produto;
                this.TAREFA = task;
            }
        }

        /// <summary>
        /// Pairs a boundary MultiPolygon with an optional date, which ExtraiBoundaries writes as
        /// the feature's DATE attribute.
        /// </summary>
        internal class BOUNDARY {
            public Trimble.Ag.FarmModel.Spatial.MultiPolygon POLYGONS;
            public DateTime? DATE;
            public BOUNDARY(Trimble.Ag.FarmModel.Spatial.MultiPolygon polygons, DateTime? date = null) {
                this.POLYGONS = polygons;
                this.DATE = date;
            }
        }

        /// <summary>
        /// Extrai as boundaries do MultiPolygon ou do BOUNDARY do TMX passado como parâmetro.
        /// </summary>
        /// <param name="item">O MultiPolygon ou o BOUNDARY que contem os Boundaries</param>
        /// <returns>Uma feature com os dados das Boundaries.</returns>
        private (bool, Featureset) ExtraiBoundaries(object item) {
            // The featureset starts with the current EPSG_OUT and is updated again if CS_CHECK
            // changes it.
            Featureset fs = new Featureset(GeometryType.MultiPolygon);
            fs.EPSG = EPSG_OUT;
            bool foi = false;
            DateTime? date = null;
            Trimble.Ag.FarmModel.Spatial.MultiPolygon Boundaries = null;
            // A BOUNDARY supplies both the polygons and a date; a bare MultiPolygon has no date,
            // so no DATE attribute is written.
            if (item.GetType().Name == "BOUNDARY") {
                var boundary1 = (BOUNDARY)item;
                Boundaries = boundary1.POLYGONS;
                date = boundary1.DATE;
            }
            else {
                Boundaries = (Trimble.Ag.FarmModel.Spatial.MultiPolygon)item;
            }

            // An empty MultiPolygon returns false with a featureset that has no features.
            if (Boundaries.Count > 0) {
                // CS_CHECK gets the first point of the first ring of the first polygon. If that
                // ring is empty the check is skipped and EPSG_OUT stays as it was.
                if (Boundaries[0].Count > 0 && Boundaries[0]?[0].Count > 0) {
                    bool result = false;
                    (result, EPSG_OUT) = IMPORT.CS_CHECK(Boundaries[0][0][0].Latitude, Boundaries[0][0][0].Longitude, EPSG_OUT);
                    // A failed coordinate check returns false at once, before any feature is
                    // built.
                    if (!result) return (false, fs);
                    fs.EPSG = EPSG_OUT;
                }
                List<Teltano.GeoAPI.Polygon> polygons = new List<Teltano.GeoAPI.Polygon>();
                var txt_import = I18n.TXT("@Adapt_obj_BoundaryExt");
                foreach (var polygon in Boundaries) {
                    // Only ring 0 of each polygon is used, as the outer ring; no other rings of
                    // that polygon are copied. Points are converted from EPSG 4326 to EPSG_OUT.
                    var item1 = polygon[0];
                    Teltano.GeoAPI.Polygon polfor = new Teltano.GeoAPI.Polygon {
                        OuterRing = item1.ToTcgPoint(4326, EPSG_OUT)
                    };
                    polygons.Add(polfor);
                }

                // One AGKID with scope "00" and type "BEX" covers every polygon, because they all
                // go into a single feature.
                var agkid = Database.CreateAGKID(CLIENTE, FAZENDA, TALHAO, "00", "BEX", txt_import);

                var mpoFeature = new Teltano.GeoAPI.MultiPolygon {
                    Attributes = this.AddDefaultAtts(txt_import, I18n.TXT("@Adapt_obj_Boundary"), null, date, agkid),
                    Polygons = polygons
                };

                // The result is always one MultiPolygon feature holding one polygon per input
                // polygon.
                fs.AddFeature(mpoFeature);
                foi = true;
            }

            return (foi, fs);
        }

        /// <summary>
        /// Turns a List&lt;Pattern&gt; into line features: an ABLine becomes a two-point line from
        /// A to B, and a Curve keeps all its points.
        /// </summary>
        private (bool, Featureset) ExtraiGuidances(object guidances) {
            Featureset fs = new Featureset(GeometryType.MultiLine);
            fs.EPSG = EPSG_OUT;
            bool foi = false;
            // Null entries are skipped. Entries that are neither ABLine nor Curve add nothing, yet
            // still count towards the non-empty test that sets foi.
            var APs = (List<Pattern>)guidances;
            string shename = string.Empty;
            if (APs.Count > 0) {
                foreach (var ap in APs) {
                    if (ap == null) continue;
                    // The type test uses the runtime short name, which the ABLine alias above
                    // resolves to the Guidance type rather than the Teltano.FieldData one.
                    if (ap.GetType().Name == "ABLine") {
                        shename = I18n.TXT("@Trimble_obj_ABLine");
                        var abline = (ABLine)ap;

                        bool result = false;
                        (result, EPSG_OUT) = IMPORT.CS_CHECK(abline.A.Latitude, abline.A.Longitude, EPSG_OUT);
                        // A failed coordinate check ends the whole list and returns false, along
                        // with any lines already added to fs.
                        if (!result) return (false, fs);
                        fs.EPSG = EPSG_OUT;
                        // An AB line is stored as just its two end points, A then B.
                        var points =
                            new List<Trimble.Ag.FarmModel.Spatial.Point> { abline.A, abline.B };

                        var agkid = Database.CreateAGKID(CLIENTE, FAZENDA, TALHAO, "00", "LAB", abline.Name);

                        Teltano.GeoAPI.Line line = new Teltano.GeoAPI.Line {
                            Attributes = AddDefaultAtts(abline.Name, shename, null, abline.UpdatedUTC, agkid),
                            Points = points.ToTcgPoint(4326, EPSG_OUT)
                        };

                        fs.AddFeature(line);
                    }
                    // A separate if, not else-if. Since the two names differ, at most one branch
                    // runs for each entry.
                    if (ap.GetType().Name == "Curve") {
                        shename = I18n.TXT("@Trimble_obj_ABCurve");
                        var curve = (Curve)ap;

                        bool result = false;
                        (result, EPSG_OUT) = IMPORT.CS_CHECK(curve.Points[0].Latitude, curve.Points[0].Longitude, EPSG_OUT);
                        if (!result) return (false, fs);
                        fs.EPSG = EPSG_OUT;
                        var points = curve.Points;

                        var agkid = Database.CreateAGKID(CLIENTE, FAZENDA, TALHAO, "00", "CAB", curve.Name);

                        Teltano.GeoAPI.Line line = new Teltano.GeoAPI.Line {
                            Attributes = this.AddDefaultAtts(curve.Name, shename, null, curve.UpdatedUTC, agkid),
                            Points = points.ToTcgPoint(4326, EPSG_OUT)
                        };
                        fs.AddFeature(line);
                    }
                }
                // foi is true whenever the list has at least one entry, whatever the entries
                // turned out to be.
                foi = true;
            }
            return (foi, fs);
        }

        /// <summary>
        /// Single-pattern version of ExtraiGuidances with the same ABLine and Curve handling, AGKID
        /// types "LAB" and "CAB", and 4326 to EPSG_OUT conversion.
        /// </summary>
        private (bool, Featureset) ExtraiGuidance(object item) {
            Featureset fs = new Featureset(GeometryType.MultiLine);
            fs.EPSG = EPSG_OUT;
            bool foi = false;
            var ap = (Pattern)item;
            string shename = string.Empty;
            // A null pattern returns false; any non-null pattern that gets past the coordinate
            // checks returns true, even one that is neither an ABLine nor a Curve.
            if (ap == null) return (foi, fs);
            if (ap.GetType().Name == "ABLine") {
                var abline = (ABLine)ap;
                shename = I18n.TXT("@Trimble_obj_ABLine");

                bool result = false;
                (result, EPSG_OUT) = IMPORT.CS_CHECK(abline.A.Latitude, abline.A.Longitude, EPSG_OUT);
                if (!result) return (false, fs);
                fs.EPSG = EPSG_OUT;
                var points = new List<Trimble.Ag.FarmModel.Spatial.Point> { abline.A, abline.B };

                var agkid = Database.CreateAGKID(CLIENTE, FAZENDA, TALHAO, "00", "LAB", abline.Name);

                Teltano.GeoAPI.Line line = new Teltano.GeoAPI.Line {
                    Attributes = this.AddDefaultAtts(abline.Name, shename, null, abline.UpdatedUTC, agkid),
                    Points = points.ToTcgPoint(4326, EPSG_OUT)
                };

                fs.AddFeature(line);
            }
            if (ap.GetType().Name == "Curve") {
                var curve = (Curve)ap;

                shename = I18n.TXT("@Trimble_obj_ABCurve");

                bool result = false;
                (result, EPSG_OUT) = IMPORT.CS_CHECK(curve.Points[0].Latitude, curve.Points[0].Longitude, EPSG_OUT);
                if (!result) return (false, fs);
                fs.EPSG = EPSG_OUT;
                var points = curve.Points;

                var agkid = Database.CreateAGKID(CLIENTE, FAZENDA, TALHAO, "00", "CAB", curve.Name);

                Teltano.GeoAPI.Line line = new Teltano.GeoAPI.Line {
                    Attributes = this.AddDefaultAtts(curve.Name, shename, null, curve.UpdatedUTC, agkid),
                    Points = points.ToTcgPoint(4326, EPSG_OUT)
                };
                fs.AddFeature(line);

            }
            // Reached only when no CS_CHECK failed.
            foi = true;
            return (foi, fs);
        }

        /// <summary>
        /// Builds one line feature from a headland's points, read through a Curve cast, with AGKID
        /// type "HBE" and a label that puts the translated headlands word in parentheses before the
        /// headland's name.
        /// </summary>
        private (bool, Featureset) ExtraiHeadlands(object item) {
            Featureset fs = new Featureset(GeometryType.MultiLine);
            fs.EPSG = EPSG_OUT;
            bool foi = false;
            var headland = (Headland)item;
            string shename = string.Empty;
            if (headland == null) return (foi, fs);

            // The check uses the first point of the headland's point list, so an empty list cannot
            // get past this line.
            bool result = false;
            (result, EPSG_OUT) = IMPORT.CS_CHECK(((Curve)headland).Points[0].Latitude, ((Curve)headland).Points[0].Longitude, EPSG_OUT);
            if (!result) return (false, fs);
            fs.EPSG = EPSG_OUT;
            var points = ((Curve)headland).Points;
            shename = "(" + I18n.TXT("@HEADLANDS") + ") " + headland.Name;

            var agkid = Database.CreateAGKID(CLIENTE, FAZENDA, TALHAO, "00", "HBE", headland.Name);

            Teltano.GeoAPI.Line line = new Teltano.GeoAPI.Line {
                Attributes = this.AddDefaultAtts(headland.Name, shename, null, headland.UpdatedUTC, agkid),
                Points = points.ToTcgPoint(4326, EPSG_OUT)
            };
            fs.AddFeature(line);

            // foi is never assigned in this method, so the flag returned is false even when the
            // line was added.
            return (foi, fs);
        }

        /// <summary>
        /// Turns a List&lt;Landmark&gt; into features by landmark type and geometry kind.
        /// AdaptiveCurve and other non-flag lines become "ADA" lines; points become "FLG" points;
        /// polygons become one "BIN" polygon per ring, tagged "P" under AdaptiveCurve and "NP"
        /// otherwise. Flag landmarks are always read as points.
        /// </summary>
        private (bool, Featureset) ExtraiLandmarks(object item) {
            Featureset fs = new Featureset(GeometryType.NullGeometry);
            fs.EPSG = EPSG_OUT;
            bool foi = false;
            var list = (List<Landmark>)item;
            string shename = string.Empty;
            foreach (var point in list) {
                if (point == null) continue;
                // fs.GeometryType is reassigned for each landmark, so a mixed list leaves it set
                // to the kind of the last geometry processed.
                if (point.Type == LandmarkType.AdaptiveCurve) {
                    if (point.Geometry.GetType().Name == "Line") {
                        fs.GeometryType = GeometryType.MultiLine;

                        shename = I18n.TXT("@Trimble_obj_AdaptiveCurve");
                        var curve = (Trimble.Ag.FarmModel.Spatial.Line)point.Geometry;

                        bool result = false;
                        (result, EPSG_OUT) = IMPORT.CS_CHECK(curve[0].Latitude, curve[0].Longitude, EPSG_OUT);
                        if (!result) return (false, fs);
                        fs.EPSG = EPSG_OUT;

                        // LOCALIZA ou ADICIONA MAIS UM
                        var (list1, escopo) = AdaptiveCurveExtension.ExtractAdaptiveGroupNumber(new List<Teltano.FieldData.Field>(), CLIENTE, FAZENDA, TALHAO, point.Name);
                        // The scope segment of the AGKID comes from ExtractAdaptiveGroupNumber,
                        // called with an empty field list; the list it returns is not used here.
                        var agkid = Database.CreateAGKID(CLIENTE, FAZENDA, TALHAO, escopo, "ADA", point.Name);
                        Teltano.GeoAPI.Line line = new Teltano.GeoAPI.Line {
                            Attributes = this.AddDefaultAtts(point.Name, shename, null, point.UpdatedUTC, agkid),
                            Points = curve.ToTcgPoint(4326, EPSG_OUT)
                        };
                        fs.AddFeature(line);
                    }
                    else if (point.Geometry.GetType().Name == "Point") {
                        fs.GeometryType = GeometryType.MultiPoint;

                        shename = I18n.TXT("@FLAGS").ToUpperInvariant();
                        var flag = (Trimble.Ag.FarmModel.Spatial.Point)point.Geometry;

                        bool result = false;
                        (result, EPSG_OUT) = IMPORT.CS_CHECK(flag.Latitude, flag.Longitude, EPSG_OUT);
                        if (!result) return (false, fs);
                        fs.EPSG = EPSG_OUT;

                        var agkid = Database.CreateAGKID(CLIENTE, FAZENDA, TALHAO, "00", "FLG", point.Name);

                        Teltano.GeoAPI.Point tcgPoint = new Teltano.GeoAPI.Point {
                            Attributes = this.AddDefaultAtts(point.Name, shename, null, point.UpdatedUTC, agkid),
                            point = flag.ToTcgPoint(4326, EPSG_OUT)
                        };
                        fs.AddFeature(tcgPoint);
                    }
                    else if (point.Geometry.GetType().Name == "Polygon") {
                        fs.GeometryType = GeometryType.Polygon;
                        var obstacle = (Trimble.Ag.FarmModel.Spatial.Polygon)point.Geometry;
                        // The coordinate check runs only if ring 0 has points; an empty first ring
                        // skips it and the rings are still converted with the current EPSG_OUT.
                        if (obstacle[0].Count > 0) {
                            bool result = false;
                            (result, EPSG_OUT) = IMPORT.CS_CHECK(obstacle[0][0].Latitude, obstacle[0][0].Longitude, EPSG_OUT);
                            if (!result) return (false, fs);
                            fs.EPSG = EPSG_OUT;
                        }
                        // Each ring becomes its own Polygon feature, using it as the outer ring,
                        // rather than a ring of one shared polygon.
                        foreach (Trimble.Ag.FarmModel.Spatial.Line polygon in obstacle) {
                            var polygon1 = polygon;
                            var agkid = Database.CreateAGKID(CLIENTE, FAZENDA, TALHAO, "00", "BIN", point.Name, "P");

                            Teltano.GeoAPI.Polygon tcgPolygon = new Teltano.GeoAPI.Polygon {
                                Attributes = this.AddDefaultAtts(point.Name, I18n.TXT("@OBSTACLES"), null, point.UpdatedUTC, agkid),
                                OuterRing = polygon1.ToTcgPoint(4326, EPSG_OUT)
                            };
                            fs.AddFeature(tcgPolygon);
                        }
                    }
                }
                else if (point.Type == LandmarkType.Flag) {
                    // A Flag landmark is cast straight to a Point, with no check of its geometry's
                    // name.
                    fs.GeometryType = GeometryType.MultiPoint;
                    shename = I18n.TXT("@FLAGS").ToUpperInvariant();
                    var flag = (Trimble.Ag.FarmModel.Spatial.Point)point.Geometry;

                    bool result = false;
                    (result, EPSG_OUT) = IMPORT.CS_CHECK(flag.Latitude, flag.Longitude, EPSG_OUT);
                    if (!result) return (false, fs);
                    fs.EPSG = EPSG_OUT;

                    var agkid = Database.CreateAGKID(CLIENTE, FAZENDA, TALHAO, "00", "FLG", point.Name);

                    Teltano.GeoAPI.Point tcgPoint = new Teltano.GeoAPI.Point {
                        Attributes = this.AddDefaultAtts(point.Name, shename, null, point.UpdatedUTC, agkid),
                        point = flag.ToTcgPoint(4326, EPSG_OUT)
                    };
                    fs.AddFeature(tcgPoint);
                }
                else {
                    // Landmarks that are neither AdaptiveCurve nor Flag land here; their line and
                    // point features get the translated obstacles label as OPERATION.
                    shename = I18n.TXT("@Trimble_obj_Obstacles");
                    if (point.Geometry.GetType().Name == "Line") {
                        fs.GeometryType = GeometryType.MultiLine;

                        var curve = (Trimble.Ag.FarmModel.Spatial.Line)point.Geometry;

                        bool result = false;
                        (result, EPSG_OUT) = IMPORT.CS_CHECK(curve[0].Latitude, curve[0].Longitude, EPSG_OUT);
                        if (!result) return (false, fs);
                        fs.EPSG = EPSG_OUT;

                        // LOCALIZA ou ADICIONA MAIS UM
                        var (list1, escopo) = AdaptiveCurveExtension.ExtractAdaptiveGroupNumber(new List<Teltano.FieldData.Field>(), CLIENTE, FAZENDA, TALHAO, point.Name);
                        // Obstacle lines reuse the "ADA" type and the adaptive group scope, the
                        // same as adaptive curves.
                        var agkid = Database.CreateAGKID(CLIENTE, FAZENDA, TALHAO, escopo, "ADA", point.Name);

                        Teltano.GeoAPI.Line line = new Teltano.GeoAPI.Line {
                            Attributes = this.AddDefaultAtts(point.Name, shename, null, point.UpdatedUTC, agkid),
                            Points = curve.ToTcgPoint(4326, EPSG_OUT)
                        };
                        fs.AddFeature(line);
                    }
                    if (point.Geometry.GetType().Name == "Polygon") {
                        fs.GeometryType = GeometryType.Polygon;
                        var obstacle = (Trimble.Ag.FarmModel.Spatial.Polygon)point.Geometry;
                        if (obstacle[0].Count > 0) {
                            bool result = false;
                            (result, EPSG_OUT) = IMPORT.CS_CHECK(obstacle[0][0].Latitude, obstacle[0][0].Longitude, EPSG_OUT);
                            if (!result) return (false, fs);
                            fs.EPSG = EPSG_OUT;
                        }
                        foreach (Trimble.Ag.FarmModel.Spatial.Line polygon in obstacle) {
                            var polygon1 = polygon;
                            // "NP" here versus "P" in the AdaptiveCurve branch is the only thing
                            // that marks the two kinds of polygon apart in the AGKID.
                            var agkid = Database.CreateAGKID(CLIENTE, FAZENDA, TALHAO, "00", "BIN", point.Name, "NP");

                            Teltano.GeoAPI.Polygon tcgPolygon = new Teltano.GeoAPI.Polygon {
                                Attributes = this.AddDefaultAtts(point.Name, I18n.TXT("@OBSTACLES"), null, point.UpdatedUTC, agkid),
                                OuterRing = polygon1.ToTcgPoint(4326, EPSG_OUT)
                            };
                            fs.AddFeature(tcgPolygon);
                        }
                    }
                    else if (point.Geometry.GetType().Name == "Point") {
                        fs.GeometryType = GeometryType.MultiPoint;
                        var flag = (Trimble.Ag.FarmModel.Spatial.Point)point.Geometry;

                        bool result = false;
                        (result, EPSG_OUT) = IMPORT.CS_CHECK(flag.Latitude, flag.Longitude, EPSG_OUT);
                        if (!result) return (false, fs);
                        fs.EPSG = EPSG_OUT;



                        var agkid = Database.CreateAGKID(CLIENTE, FAZENDA, TALHAO, "00", "FLG", point.Name);

                        Teltano.GeoAPI.Point tcgPoint = new Teltano.GeoAPI.Point {
                            Attributes = this.AddDefaultAtts(point.Name, shename, null, point.UpdatedUTC, agkid),
                            point = flag.ToTcgPoint(4326, EPSG_OUT)
                        };
                        fs.AddFeature(tcgPoint);
                    }
                }
            }
            // foi depends on features actually added, so an empty list or one where every geometry
            // kind is unmatched returns false.
            if (fs.Features.Count > 0) foi = true;
            return (foi, fs);
        }

        /// <summary>
        /// Walks sessions, datasets and samples of a logged task. Each sample whose rings survive
        /// thinning becomes one MultiPolygon feature, with its sensor values converted to metric
        /// units as attributes.
        /// </summary>
        private (bool, Featureset) ExtraiTask(object item) {
            Featureset fs = new Featureset(GeometryType.MultiPolygon);
            fs.EPSG = EPSG_OUT;
            bool foi = false;
            // Accepts either the TASK wrapper or a raw FarmModel Task, which is wrapped with empty
            // operation name and no product.
            var task1 = item as TASK ?? new TASK((Trimble.Ag.FarmModel.Task)item);
            var task = task1.TAREFA;
            // Running count of rings across every sample of the task; it is not reset per sample,
            // so thinning runs over the whole task.
            int d = 0;
            // Only the first sample with attributes fills LATTs, so the list of attribute names
            // and units reflects that sample's sensors.
            bool FIRST = true;
            List<List<string>> LATTs = new List<List<string>>();
            foreach (var session in task.Sessions) {
                foreach (var dataset in session.DataSets) {
                    foreach (var sample in dataset.Samples) {
                        var geom = new List<Teltano.GeoAPI.Polygon>();
                        var samples = (Trimble.Ag.FarmModel.Spatial.Polygon)sample.Geometry;

                        // Each sample checks its own first point, so EPSG_OUT can change between
                        // samples; a failure returns false and drops the unit list.
                        if (samples[0].Count > 0) {
                            bool result = false;
                            (result, EPSG_OUT) = IMPORT.CS_CHECK(samples[0][0].Latitude, samples[0][0].Longitude, EPSG_OUT);
                            if (!result) return (false, fs);
                            fs.EPSG = EPSG_OUT;
                        }

                        foreach (Trimble.Ag.FarmModel.Spatial.Line line in samples) {
                            d++;
                            // With _fator 2.5: d=1 gives 1, kept; d=2 gives 2, skipped; d=3 gives
                            // 0.5, kept; d=4 gives 1.5, skipped; d=5 gives 0, skipped. So 2 rings
                            // in 5 are kept.
                            if (_percent != 100) {
                                double mod = d % _fator;
                                if (mod == 0 || mod > 1) {
                                    continue;
                                }
                            }

                            Teltano.GeoAPI.Polygon Outer = new Teltano.GeoAPI.Polygon {
                                OuterRing = line.ToTcgPoint(4326, EPSG_OUT)
                            };
                            geom.Add(Outer);

                        }
                        // A sample with every ring thinned out produces no feature, and its
                        // attributes are not read.
                        if (geom.Count == 0) continue;
                        var listAtt = new List<Teltano.GeoAPI.Attribute>();
                        // The attribute list starts with CLIENT/FARM/FIELD, OPERATION, PRODUCT if
                        // set, and the sample's CreatedUTC as local DATE; there is no NAME or
                        // AGKID.
                        if (ckbAtts) {
                            listAtt = AddDefaultAtts(null, task1.OPERACAO_NOME, task1.PRODUTO, sample.CreatedUTC);

                            for (int i = 0; i < sample.SampleValues.Count; i++) {
                                var sampleValue = sample.SampleValues[i];

                                // The sensor key chooses both the attribute label, through
                                // NomeAmigavel, and whether the value is handled as GPS quality.
                                var valueType = sampleValue.SensorUseValue.SensorUse.Sensor.Key;
                                object value = sampleValue.SensorUseValue.Value;
                                var units = sampleValue.SensorUseValue.SensorUse.Sensor.Units.ToString();

                                // Trimble unit text is mapped to a unit name first; the chain
                                // below only compares against those mapped names.
                                var unit1 = TeltanoMath.UnitNameFromTrimble(units);

                                // Corrigir as unidades Trimble -> ADAPT
                                var newUnit = unit1;
                                // The first branch that matches wins. A unit that matches no
                                // branch keeps its own name, so ConvertUnit gets the same unit
                                // twice, for example "kg/ha" to "kg/ha".
                                if ((unit1 == "mm3/m2") || (unit1 == "cm3/m2") || (unit1 == "l/m2") || (unit1 == "ml/ha"))
                                    newUnit = "l/ha";
                                else if ((unit1 == "mm3") || (unit1 == "cm3") || (unit1 == "m3"))
                                    newUnit = "l";
                                else if ((unit1 == "mg/m2") || (unit1 == "g/m2") || (unit1 == "g/ha") || (unit1 == "mg/ha") || (unit1 == "lb/ac") || (unit1 == "lb/ha"))
                                    newUnit = "kg/ha";
                                else if ((unit1 == "mg") || (unit1 == "g") || (unit1 == "lb"))
                                    newUnit = "kg";
                                else if (unit1 == "lb/hr")
                                    newUnit = "kg/hr";
                                else if ((unit1 == "mg/s") || (unit1 == "mg/sec") || (unit1 == "g/s") || (unit1 == "g/sec") || (unit1 == "lb/s") || (unit1 == "lb/sec"))
                                    newUnit = "kg/s";
                                else if ((unit1 == "ac/h") || (unit1 == "ac/hr"))
                                    newUnit = "ha/hr";
                                else if (unit1 == "seeds/ac")
                                    newUnit = "seeds/ha";
                                else if (unit1 == "ac")
                                    newUnit = "ha";
                                else if ((unit1 == "m/s") || (unit1 == "m/sec") || (unit1 == "meters per second") || (unit1 == "mi/h") || (unit1 == "mi/hr"))
                                    newUnit = "km/h";
                                else if (((unit1 == ("m2")) || (unit1 == ("ac"))) && (valueType != "area"))
                                    newUnit = "ha";
                                else if ((unit1 == ("kg/m2")) || (unit1 == ("lb/m2")) || (unit1 == ("kg/ac")) || (unit1 == ("lb/ac")))
                                    newUnit = "kg/ha";

                                // Convert values to the new unit.
                                var converted = TeltanoMath.ConvertUnit(Convert.ToString(value, _invariantCulture), unit1, newUnit);
                                // Once converted, the value stored is whatever ConvertUnit
                                // returns, and units now holds the target name that LATTs records.
                                value = converted;
                                units = newUnit;

                                // For GPS quality the converted value is replaced by a label from
                                // GetGPS, worked out from the raw sensor value.
                                if (valueType == "pos_quality") {
                                    value = GetGPS(sampleValue.SensorUseValue.Value);
                                }
                                listAtt.Add(new Teltano.GeoAPI.Attribute(NomeAmigavel(valueType), value));

                                // GPS quality is written as an attribute but left out of LATTs, so
                                // that list can be one entry shorter than the attribute values.
                                if (FIRST && valueType != "pos_quality") LATTs.Add(new List<string> { NomeAmigavel(valueType), units });
                            }

                            // Set only inside the attribute block, so when ckbAtts is false LATTs
                            // stays empty.
                            FIRST = false;
                        }

                        var mpoFeature = new Teltano.GeoAPI.MultiPolygon {
                            Attributes = listAtt,
                            Polygons = geom
                        };
                        fs.AddFeature(mpoFeature);
                    }
                }
            }

            // The unit list is published to IMPORT._LATTs only when at least one feature was
            // built; otherwise the old value stays.
            if (fs.Features.Count > 0) {
                IMPORT._LATTs = LATTs;
                foi = true;
            }

            return (foi, fs);
        }

        /// <summary>
        /// Turns a GPS quality number into an enum name, or leaves it as the number's text when the
        /// shifted value is not defined.
        /// </summary>
        private static string GetGPS(double numero) {
            var texto = numero.ToString();
            // Convert.ToInt32 rounds half to even and then 1 is added: 2.0 gives 3, and 2.5 also
            // gives 3, because it rounds to 2 first.
            var int1 = Convert.ToInt32(numero) + 1;
            // IsDefined needs an int of the enum's underlying type; an undefined value keeps the
            // culture-formatted text of the original double.
            if (Enum.IsDefined(typeof(GPSQuality), int1)) {
                var gps = (GPSQuality)int1;
                texto = gps.ToString();
            }
            return texto;
        }
        #endregion Extrai Dados

        #region CFT
        /// <summary>
        /// Returns the ID and NAME attribute values as text, or two empty strings when either
        /// attribute is missing.
        /// </summary>
        internal static (string, string) GetTrimbleObjTypeAndNameAtts(Feature ft) {
            var idAttribute = ft.GetAttribute("ID");
            var nameAttribute = ft.GetAttribute("NAME");
            if (idAttribute != null && nameAttribute != null)
                return (idAttribute.Value.ToString(), nameAttribute.Value.ToString());
            else
                return ("", "");
        }

        /// <summary>
        /// Tags features read from a shapefile with CLIENT/FARM/FIELD and AGKID. The client, farm
        /// and field come from the path, and the object type comes from the file's base name. The
        /// featureset passed in is changed in place and returned.
        /// </summary>
        internal static Featureset AddCFTAtts(Featureset fs, string shpPath) {
            var agtype = string.Empty;
            string SHPOBJ = Path.GetFileNameWithoutExtension(shpPath);
            (var CLIENTE, var FAZENDA, var TALHAO) = IO.GetTrimbleCFTAtts(shpPath);
            // Matching is exact and case-sensitive. Any other file name leaves agtype empty, and
            // CreateAGKID then gets an empty type.
            switch (SHPOBJ) {
                case "Boundary":
                    agtype = "BEX";
                    break;

                case "LineFeature":
                    agtype = "ADA";
                    break;

                case "Swaths":
                    agtype = "CAB";
                    break;

                case "AreaFeature":
                    agtype = "BIN";
                    break;
            }

            // Each item is read as dynamic and assigned to Feature, which converts it at run time,
            // so an item that is not a Feature throws here.
            foreach (dynamic ft1 in fs.Features) {
                Feature ft = ft1;
                (var obj_id, var obj_nm) = GetTrimbleObjTypeAndNameAtts(ft);

                var fieldList = new List<Teltano.FieldData.Field>();
                // "00" is kept for every type except ADA, which gets its scope from the adaptive
                // group lookup on the feature's NAME.
                var escopo = "00"; // global das Adaptive
                string agtp = null;
                switch (agtype) {
                    case "ADA":
                        (fieldList, escopo) = AdaptiveCurveExtension.ExtractAdaptiveGroupNumber(new List<Teltano.FieldData.Field>(), CLIENTE, FAZENDA, TALHAO, obj_nm);
                        break;
                    case "BIN":
                        // A BIN feature gets "P" only when its ID attribute is one of these two
                        // values; a missing ID gives "", so it gets "NP".
                        var adap = obj_id == "2513" || obj_id == "2507";
                        if (adap) agtp = "P"; else agtp = "NP";
                        break;
                }

                // [0] Cliente [1] Fazenda [2] Talhão [3] Código [4] OBJeto TIPO [5] Nome [6] P ou NP
                var agkid = Database.CreateAGKID(CLIENTE, FAZENDA, TALHAO, escopo, agtype, obj_nm, agtp);
                // The static overload is used here, so only CLIENT, FARM, FIELD and AGKID are
                // appended to the feature's existing attributes.
                ft.Attributes.AddRange(AddDefaultAtts(CLIENTE, FAZENDA, TALHAO, agkid));
            }
            return fs;
        }
        #endregion

        /// <summary>
        /// Static form of the attribute header. It takes client, farm and field explicitly, so it
        /// needs no instance state; AGKID is added only when not null.
        /// </summary>
        internal static List<Teltano.GeoAPI.Attribute> AddDefaultAtts(string CLIENTE, string FAZENDA, string TALHAO, string AGKID = null) {
            var guardian_input = new List<Teltano.GeoAPI.Attribute>
                        {
                            new Teltano.GeoAPI.Attribute("CLIENT", CLIENTE),
                            new Teltano.GeoAPI.Attribute("FARM", FAZENDA),
                            new Teltano.GeoAPI.Attribute("FIELD", TALHAO)
                        };
            if (AGKID != null) guardian_input.Add(new Teltano.GeoAPI.Attribute("AGKID", AGKID));
            return guardian_input;
        }

        /// <summary>
        /// Instance form that reads the stored CLIENTE, FAZENDA and TALHAO. Calls whose fourth
        /// argument is a DateTime resolve here, not to the static overload, whose fourth parameter
        /// is a string. Optional attributes follow the header in a fixed order: AGKID, NAME,
        /// OPERATION, PRODUCT, DATE.
        /// </summary>
        private List<Teltano.GeoAPI.Attribute> AddDefaultAtts(string NOME = null, string OPERACAO = null, string PRODUTO = null, DateTime? DATA = null, string AGKID = null) {
            var guardian_input = new List<Teltano.GeoAPI.Attribute>
                        {
                            new Teltano.GeoAPI.Attribute("CLIENT", CLIENTE),
                            new Teltano.GeoAPI.Attribute("FARM", FAZENDA),
                            new Teltano.GeoAPI.Attribute("FIELD", TALHAO)
                        };
            if (AGKID != null) guardian_input.Add(new Teltano.GeoAPI.Attribute("AGKID", AGKID));
            if (NOME != null) guardian_input.Add(new Teltano.GeoAPI.Attribute("NAME", NOME));
            if (OPERACAO != null) guardian_input.Add(new Teltano.GeoAPI.Attribute("OPERATION", OPERACAO));
            if (PRODUTO != null) guardian_input.Add(new Teltano.GeoAPI.Attribute("PRODUCT", PRODUTO));
            // ToLocalTime treats an Unspecified kind as UTC, so a DateTime of unknown kind is
            // shifted like a UTC value.
            if (DATA.HasValue) guardian_input.Add(new Teltano.GeoAPI.Attribute("DATE", DATA.Value.ToLocalTime()));
            return guardian_input;
        }

        #region Acessórios
        /// <summary>
        /// Maps an object, operation or sensor key to a translated display label. Matching ignores
        /// case, and an unknown key comes back unchanged. tipo must not be null, since it is
        /// lower-cased before matching.
        /// </summary>
        internal static string NomeAmigavel(string tipo) {
            var n = tipo;
            switch (tipo.ToLowerInvariant()) {
                case "boundary":
                    n = I18n.TXT("@Trimble_obj_Boundary");
                    break;
                case "curve":
                    n = I18n.TXT("@Trimble_obj_ABCurve");
                    break;
                case "abline":
                    n = I18n.TXT("@Trimble_obj_ABLine");
                    break;
                case "adaptive":
                case "multiline":
                    n = I18n.TXT("@Trimble_obj_AdaptiveCurve");
                    break;
                case "obstacle":
                    n = I18n.TXT("@OBSTACLES").ToUpperInvariant();
                    break;
                case "flag":
                    n = I18n.TXT("@FLAGS").ToUpperInvariant();
                    break;
                case "headland":
                    n = I18n.TXT("@HEADLANDS").ToUpperInvariant();
                    break;
                case "tracks":
                    n = I18n.TXT("@TRACKS").ToUpperInvariant();
                    break;
                case "pivot":
                    n = I18n.TXT("@Adapt_obj_Pivot").ToUpperInvariant();
                    break;
                case "tasks":
                    n = I18n.TXT("@TASKS").ToUpperInvariant();
                    break;
                case "task":
                    n = I18n.TXT("@TASKS").ToUpperInvariant();
                    // Takes the upper-cased plural translation and drops its last character, for
                    // example "TAREFAS" becomes "TAREFA"; a translation of two characters or fewer
                    // is kept as it is.
                    if (n.Length > 2) n = n.Substring(0, n.Length - 1);
                    break;
                case "seeding":
                case "planting":
                    n = I18n.TXT("@Trimble_obj_Planting");
                    break;
                case "harvest":
                    n = I18n.TXT("@Trimble_obj_Harvest");
                    break;
                case "spraying":
                    n = I18n.TXT("@Trimble_obj_Spraying");
                    break;
                case "spreading":
                    n = I18n.TXT("@Trimble_obj_Spreading");
                    break;
                case "landprep":
                    n = I18n.TXT("@Trimble_obj_Tillage");
                    break;
                case "farmmaint":
                    n = I18n.TXT("@Trimble_obj_FarmMaint");
                    break;
                case "transport":
                    n = I18n.TXT("@Trimble_obj_Transport");
                    break;
                case "unknown":
                    n = I18n.TXT("@Trimble_obj_Unknown");
                    break;
                case "other":
                    n = I18n.TXT("@Trimble_obj_Unknown");
                    break;
                case "pos_quality":
                    n = I18n.TXT("@Trimble_ATT_pos_quality");
                    break;
                case "gps_status":
                    n = I18n.TXT("@Trimble_ATT_pos_quality");
                    break;
                case "height":
                    n = I18n.TXT("@Trimble_ATT_height");
                    break;
                case "speed":
                    n = I18n.TXT("@Trimble_ATT_speed");
                    break;
                case "area":
                    n = I18n.TXT("@Trimble_ATT_area");
                    break;
                case "xte":
                    n = I18n.TXT("@Trimble_ATT_xte");
                    break;
                case "target_rate":
                    n = I18n.TXT("@Adapt_ATT_TAXA_ALVO");
                    break;
                default:
                    // applied_rate is matched as a substring, so any key containing it gets the
                    // same label, while moisture and width must match exactly.
                    if (tipo.ToLowerInvariant().Contains("applied_rate")) n = I18n.TXT("@Adapt_ATT_TAXA_APLI");//Taxa aplicada
                    else if (tipo.ToLowerInvariant() == "moisture") n = I18n.TXT("@Trimble_ATT_moisture");
                    else if (tipo.ToLowerInvariant() == "width") n = I18n.TXT("@Trimble_ATT_width");
                    else n = tipo;
                    break;
            }
            // A translation that comes back null or empty falls back to the raw key, so the caller
            // never gets an empty label for a non-empty key.
            if (string.IsNullOrEmpty(n)) n = tipo;
            return n;
        }

        #endregion Acessórios

    }
}
