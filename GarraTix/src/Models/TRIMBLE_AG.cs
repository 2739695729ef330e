/*
 * Connects to the Trimble Ag cloud API and moves field data in both directions. EXPORT pushes
 * local Teltano.FieldData fields into the client–farm–field hierarchy there, and ExtraiDados turns
 * downloaded boundaries, guidance lines, landmarks and field operations into reprojected
 * Featuresets. ConnectTrimbleAg must succeed first, because it fills the static _apiClient that
 * every other call uses, and orgId must be set before exporting or extracting. Downloaded lists
 * are cached in the _L* fields. The export loads the ones it needs when they are null, then edits
 * them in place as it creates, renames, retires or unretires cloud objects. Both EXPORT overloads
 * record errors in the exception field and return false instead of throwing.
 */
using AGK_Translation_Loader;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Teltano.FieldData;
using Teltano.GeoAPI;
using Teltano.Licensing;
using Teltano.TRIMBLE.AgAPI;
using Teltano.TRIMBLE.AgAPI.Models;
using Teltano.Utils;
using AdaptiveCurve = Teltano.FieldData.AdaptiveCurve;
using Attribute = Teltano.GeoAPI.Attribute;
using Boundary = Teltano.TRIMBLE.AgAPI.Models.Boundary;
using Feature = Teltano.GeoAPI.Feature;
using Field = Teltano.TRIMBLE.AgAPI.Models.Field;
using Geometry = Teltano.TRIMBLE.AgAPI.Models.Geometry;
using Line = Teltano.GeoAPI.Line;
using Point = Teltano.TRIMBLE.AgAPI.Models.Point;
using Polygon = Teltano.TRIMBLE.AgAPI.Models.Polygon;

namespace GarraTix.Models
{
    /// <summary>
    /// The API clients are static and so shared by every instance, while orgId, the caches and
    /// EPSG_OUT belong to each instance.
    /// </summary>
    internal class TRIMBLE_AG
    {
        /// <summary>
        /// Target EPSG code for extracted data. The constructor sets it only for positive codes,
        /// and IMPORT.CS_CHECK may replace it during any extraction; the new value persists for
        /// later calls on this instance.
        /// </summary>
        internal int EPSG_OUT;
        /// <summary>
        /// Client, farm and field names captured by ExtraiDados and written into every extracted
        /// feature's attributes and AGKID. ManageCFT declares locals with the same names, so
        /// exporting leaves these untouched.
        /// </summary>
        private string CLIENTE;
        private string FAZENDA;
        private string TALHAO;
        /// <summary>
        /// Static, so all instances share one authentication client and one API client;
        /// ConnectTrimbleAg also copies them into ApiCredentials. Both are null after an
        /// authentication that returns no credential, and every API call in this class goes through
        /// _apiClient.
        /// </summary>
        internal static ApiClient _apiClientAuth;
        internal static ApiClient _apiClient;
        /// <summary>
        /// Last error caught by this instance. The EXPORT overloads leave it set and return false,
        /// so callers read it after a false result; nothing here resets it to null on success.
        /// </summary>
        internal Exception exception = null;
        /// <summary>
        /// Names handed out during the current naming pass. AddAdaptiveCurve resets it once per
        /// call, and AddABTracks resets it separately for AB lines and for AB curves, so uniqueness
        /// holds only within one of those passes.
        /// </summary>
        internal List<string> LCurvesNames = new List<string>();
        /// <summary>
        /// Set by the list overload of EXPORT; when true, AddAdaptiveCurve passes each curve's
        /// points through Espacamento_Minimo(15) before upload.
        /// </summary>
        internal bool _ipts = false;
        /// <summary>
        /// Organization id passed to every API call made by export and extraction, so it must be
        /// set before those run. GetResource and GetLandmarkAsync take their own orgId parameter
        /// instead.
        /// </summary>
        internal string orgId = null;
        /// <summary>
        /// Cached API lists, where null means not yet loaded. EXPORT fetches clients, farms,
        /// fields, boundaries and guidance lines only when their field is null, so a non-null cache
        /// is reused as it stands. The export adds newly created farms and fields here and changes
        /// IsRetired, Name and Geometry on cached entries.
        /// </summary>
        internal List<Organization> _LOrgs = null;
        internal List<Client> _LClients = null;
        internal List<Farm> _LFarms = null;
        internal List<Field> _LFields = null;
        internal List<Boundary> _LBoundaries = null;
        internal List<GuidanceLine> _LGuidances = null;
        internal List<Landmark> _LLandmarks = null;
        internal List<CropZone> _LCropZones = null;
        internal List<FieldOperation> _LFieldOperations = null;
        internal List<File> _LFiles = null;

        /// <summary>
        /// Classe responsável pela conexão com a Trimble AG
        /// </summary>
        public TRIMBLE_AG(int EPSG_PROJ)
        {
            // A code of zero or below leaves EPSG_OUT at 0, which is then the value the coordinate
            // system checks receive.
            if (EPSG_PROJ > 0) EPSG_OUT = EPSG_PROJ;
        }

        /// <summary>
        /// Autentica a sessão com servidor da Trimble AG
        /// </summary>
        public async Task ConnectTrimbleAg()
        {
            try
            {
                // The authentication client is built first and stored both here and in
                // ApiCredentials.apiClientAuth before AutenticaAsync is called.
                _apiClientAuth = ApiCredentials.apiClientAuth = new ApiClient(new ApiCredentials(), ApiURLs._baseAuth);
                ApiCredentials credencial = ApiCredentials._apiCredentials;
                credencial = await ApiCredentials.AutenticaAsync();
                // A null credential clears both static clients, so no client from an earlier
                // connection stays in use.
                if (credencial == null)
                {
                    _apiClient = null;
                    _apiClientAuth = null;
                }
                else
                {
                    // The working client combines the returned credential with the API base URL
                    // rather than the auth URL, and is also published to ApiCredentials.apiClient.
                    _apiClient = ApiCredentials.apiClient = new ApiClient(credencial, ApiURLs._baseApi);
                }
            }
            catch (Exception error)
            {
                // An Unauthorized failure, recognised by the exact inner exception message, clears
                // the stored credential and reconnects by blocking on a fresh call to this method;
                // each further Unauthorized repeats this. Any other error is recorded and
                // rethrown.
                if (error.InnerException?.Message == "Request failed with status code Unauthorized")
                {
                    ApiCredentials.Credencial_Limpar();
                    ConnectTrimbleAg().ConfigureAwait(false).GetAwaiter().GetResult();
                }
                else
                {
                    exception = error;
                    throw error;
                }
            }
        }

        /// <summary>
        /// Faz o logout do usuario local.
        /// </summary> 
        public static void Logout()
        {
            ApiCredentials.Logout();
        }

        /// <summary>
        /// Autoriza um usuario a acessar os recursos da interface da trimble.
        /// </summary> 
        public static void AuthorizeOrgs()
        {
            ApiCredentials.AuthorizeOrgs();
        }

        /// <summary>
        /// Puxa as organizações para uma lista local
        /// </summary> 
        public async Task GetOrgs()
        {
            try
            {
                // An empty list asks the user to authorize organizations and leaves _LOrgs empty;
                // a non-empty list is sorted by name.
                _LOrgs = await _apiClient.GetAllOrganizations();
                if (_LOrgs?.Count == 0)
                    AuthorizeOrgs();
                else
                    _LOrgs = _LOrgs.OrderBy(x => x.Name).ToList();
            }
            catch (Exception error)
            {
                exception = error;
                throw error;
            }
        }

        /// <summary>
        /// Fetches one landmark straight from the API without touching _LLandmarks.
        /// </summary>
        public async Task<Landmark> GetLandmarkAsync(string orgId, string objId = null)
        {
            return await _apiClient.GetLandmark(orgId, objId);
        }

        /// <summary>
        /// Puxa uma lista de capsulas
        /// </summary> 
        public async Task<object> GetResource<T>(string orgId, string objId = null)
        {
            // Dispatches on the simple name of T, so only types named exactly Clients, Farms,
            // Fields, Boundaries, GuidanceLines, Landmarks, Landmark, CropZones, FieldOperations
            // or Files are served, and any other T returns null. Each list case also stores its
            // result in the matching cache field, which is how EXPORT fills its caches.
            switch (typeof(T).Name)
            {
                case "Clients":
                    // Only clients are sorted by name; every other list keeps the order the API
                    // returned.
                    return _LClients = (await _apiClient.GetAllClients(orgId)).OrderBy(x => x.Name).ToList();

                case "Farms":
                    List<Farm> resFarms = await _apiClient.GetAllFarms(orgId);
                    return _LFarms = resFarms;

                case "Fields":
                    List<Field> resFields = await _apiClient.GetAllFields(orgId);
                    return _LFields = resFields;

                case "Boundaries":
                    List<Boundary> resBoundaries = await _apiClient.GetAllBoundaries(orgId);
                    return _LBoundaries = resBoundaries;

                case "GuidanceLines":
                    List<GuidanceLine> resGuidanceLines = await _apiClient.GetAllGuidanceLines(orgId);
                    return _LGuidances = resGuidanceLines;

                case "Landmarks":
                    List<Landmark> resFlags = await _apiClient.GetAllLandmarks(orgId);
                    return _LLandmarks = resFlags;

                case "Landmark":
                    // The single-landmark case returns the fetched object without caching it.
                    return await _apiClient.GetLandmark(orgId, objId);

                case "CropZones":
                    List<CropZone> resCropZones = await _apiClient.GetAllCropZones(orgId);
                    return _LCropZones = resCropZones;

                case "FieldOperations":
                    List<FieldOperation> resFieldOperations = await _apiClient.GetAllFieldOperations(orgId);
                    return _LFieldOperations = resFieldOperations;

                case "Files":
                    List<File> resFiles = await _apiClient.GetAllFiles(orgId);
                    return _LFiles = resFiles;

                default:
                    return null;
            }
        }

        /// <summary>
        /// Faz o upload de um caminho arquivo para a nuvem da Trimble AG.
        /// </summary>
        /// <param name="file">Caminho do arquivo a enviar</param>
        internal bool EXPORT(string file, string format)
        {
            bool sucess = false;
            try
            {
                // Formats are matched case-insensitively, and anything other than AGGPS or AGDATA
                // falls back to AgGPSBoundaries.
                FileDataType type = FileDataType.AgGPSBoundaries;
                switch (format.ToUpperInvariant())
                {
                    case "AGGPS": type = FileDataType.AgGPSBoundaries; break;
                    case "AGDATA": type = FileDataType.AgData; break;
                }
                // Blocks on the upload. Success means only that CreateFile returned without
                // throwing, since the returned file is not inspected. Any exception, including the
                // one a null format raises, is stored and turns into false.
                File res = _apiClient.CreateFile(orgId, type, file).ConfigureAwait(false).GetAwaiter().GetResult();
                sucess = true;
            }
            catch (Exception error)
            {
                exception = error;
            }
            return sucess;
        }

        /// <summary>
        /// Faz o upload de capsulas para a nuvem da Trimble AG.
        /// </summary>
        /// <param name="LFields">Lista de Capsulas que serão salvas na nuvem</param>
        internal bool EXPORT(List<Teltano.FieldData.Field> LFields, bool ipts = false)
        {
            bool sucess = false;
            // _ipts stays set after the call and governs adaptive-curve thinning for this export.
            _ipts = ipts;
            Field field = null;
            try
            {
                // Each cache is loaded once per instance, and a non-null cache, even one from an
                // earlier export, is reused. All five must be present because ManageCFT and the
                // boundary and guidance syncs search them.
                if (_LClients == null) GetResource<Clients>(orgId).ConfigureAwait(false).GetAwaiter().GetResult();
                if (_LFarms == null) GetResource<Farms>(orgId).ConfigureAwait(false).GetAwaiter().GetResult();
                if (_LFields == null) GetResource<Fields>(orgId).ConfigureAwait(false).GetAwaiter().GetResult();
                if (_LBoundaries == null) GetResource<Boundaries>(orgId).ConfigureAwait(false).GetAwaiter().GetResult();
                if (_LGuidances == null) GetResource<GuidanceLines>(orgId).ConfigureAwait(false).GetAwaiter().GetResult();

                // Local fields are processed in turn. An exception in any step ends the whole
                // loop: fields handled earlier keep their cloud changes, later ones are not
                // touched, and the method returns false.
                foreach (Teltano.FieldData.Field cField in LFields)
                {
                    // ManageCFT returns null when no cloud client matches the client name, or when
                    // creating the field returns no result; such a field is skipped without
                    // counting as an error.
                    field = ManageCFT(cField);
                    if (field == null)
                        continue;
                    bool hasAdaptives = false;
                    bool hasExternal = false;
                    bool hasExternalHeadlands = false;
                    bool hasInternal = false;
                    bool hasInternalHeadlands = false;
                    bool hasABLines = false;
                    bool hasABCurves = false;
                    bool hasFlags = false;

                    if (cField.Adaptives?.Count > 0)
                    {
                        hasAdaptives = true;
                    }

                    if (cField.ABLines?.Count > 0)
                    {
                        hasABLines = true;
                    }

                    if (cField.ABCurves?.Count > 0)
                    {
                        hasABCurves = true;
                    }

                    if (cField.Flags?.Count > 0)
                    {
                        hasFlags = true;
                    }
                    List<Teltano.FieldData.Boundary> Ext = new List<Teltano.FieldData.Boundary>();
                    List<Teltano.FieldData.Boundary> Int = new List<Teltano.FieldData.Boundary>();
                    List<Headland> HeadExt = new List<Headland>();
                    List<Headland> HeadInt = new List<Headland>();
                    // External headlands are collected only when at least one external boundary
                    // exists.
                    Ext = cField.Boundaries?.Where(x => x.Type == Teltano.FieldData.Boundary.BoundaryType.External).ToList();
                    if (Ext.Count > 0)
                    {
                        hasExternal = true;
                        HeadExt = cField.Headlands?.Where(x => x.Type == Teltano.FieldData.Boundary.BoundaryType.External).ToList() ?? new List<Headland>();
                        if (HeadExt.Count > 0)
                            hasExternalHeadlands = true;
                    }
                    // Internal headlands are gathered only when internal boundaries exist. They
                    // are synced together with the external boundaries below, so they reach the
                    // cloud only if the field also has an external boundary.
                    Int = cField.Boundaries?.Where(x => x.Type == Teltano.FieldData.Boundary.BoundaryType.Internal).ToList();
                    if (Int.Count > 0)
                    {
                        hasInternal = true;
                        HeadInt = cField.Headlands?.Where(x => x.Type == Teltano.FieldData.Boundary.BoundaryType.Internal).ToList() ?? new List<Headland>();
                        if (HeadInt.Count > 0)
                            hasInternalHeadlands = true;
                    }
                    if (hasExternal)
                    {
                        // External boundaries and both kinds of headland are synced together
                        // against the field's existing cloud boundaries, so one pass decides what
                        // to keep, rename, retire or create.
                        AddExternalBoundary(field, Ext, HeadExt, HeadInt);
                    }

                    if (hasInternal)
                    {
                        // Internal boundaries become obstacles rather than field boundaries.
                        AddInternalBoundary(field, Int);
                    }
                    // AB lines and AB curves share one sync call because both are matched against
                    // the same existing guidance lines. Separate calls would retire the lines
                    // matched by the other kind.
                    if (hasABCurves | hasABLines)
                    {
                        AddABTracks(field, cField.ABCurves, cField.ABLines);
                    }

                    if (hasAdaptives)
                    {
                        AddAdaptiveCurve(field, cField.Adaptives);
                    }

                    if (hasFlags)
                    {
                        AddFlags(field, cField.Flags);
                    }
                }
                sucess = true;
            }
            catch (Exception error)
            {
                exception = error;
            }
            return sucess;
        }

        /// <summary>
        /// Looks for an existing boundary whose polygon coordinates are identical to obj and
        /// returns its index in testList, or (false, -1) for a null or empty list or no match. The
        /// first match wins. A boundary listed without geometry is fetched on demand, replaced in
        /// testList, and has its geometry copied to the matching _LBoundaries entry so later
        /// searches can reuse it.
        /// </summary>
        private (bool, int) BoundaryExists(Polygon obj, List<Boundary> testList)
        {
            if (testList == null || testList?.Count == 0)
                return (false, -1);

            for (int i = 0; i < testList.Count; i++)
            {
                Boundary testObj = testList[i];
                if (testObj.Geometry == null)
                {
                    testObj = _apiClient.GetBoundary(orgId, testObj.Id).ConfigureAwait(false).GetAwaiter().GetResult();
                    testList[i] = testObj;
                    _LBoundaries.Find(x => x.Id == testObj.Id).Geometry = testObj.Geometry;
                }
                // Stored boundary geometries must be Polygon for this cast to succeed.
                Polygon test = (Polygon)testObj.Geometry;
                if (obj.Coordinates.IsGeometryIdentical(test.Coordinates))
                    return (true, i);
            }
            return (false, -1);
        }

        /// <summary>
        /// Same search as BoundaryExists, applied to guidance lines: identical LineString
        /// coordinates, lazy fetch of missing geometry, and (false, -1) on a null or empty list or
        /// no match.
        /// </summary>
        private (bool, int) ABExists(LineString obj, List<GuidanceLine> testList)
        {
            if (testList == null || testList?.Count == 0)
                return (false, -1);

            for (int i = 0; i < testList.Count; i++)
            {
                GuidanceLine testObj = testList[i];
                if (testObj.Geometry == null)
                {
                    testObj = _apiClient.GetGuidanceLine(orgId, testObj.Id).ConfigureAwait(false).GetAwaiter().GetResult();
                    testList[i] = testObj;
                    _LGuidances.Find(x => x.Id == testObj.Id).Geometry = testObj.Geometry;
                }
                LineString test = (LineString)testObj.Geometry;
                if (obj.Coordinates.IsGeometryIdentical(test.Coordinates))
                    return (true, i);
            }
            return (false, -1);
        }

        #region[ADD BOUNDARIES]

        /// <summary>
        /// Adiciona os limites de uma capsula a capsula cadastrada na Trimble AG
        /// </summary>
        /// <param name="field">Capsula criada previamente</param>
        /// <param name="LBndExt">Lista de limites externos a adicionar a capsula.</param>
        /// <param name="LHeadExt">Lista de cabeceiras externas a adicionar a capsula.</param>
        /// <param name="LHeadInt">Lista de cabeceiras internas a adicionar a capsula.</param>
        private void AddExternalBoundary(Field field, List<Teltano.FieldData.Boundary> LBndExt, List<Headland> LHeadExt, List<Headland> LHeadInt)
        {
            // New shapes are kept as single-entry dictionaries in a list, which keeps their input
            // order and allows two new shapes with the same name. ExistingBoundaries maps the Id
            // of each matched cloud boundary to the name it should carry.
            List<Dictionary<string, Polygon>> NewBoundaries = new List<Dictionary<string, Polygon>>();
            Dictionary<string, string> ExistingBoundaries = new Dictionary<string, string>();
            // Only boundaries already attached to this cloud field take part, so boundaries of
            // other fields are never retired or renamed here.
            List<Boundary> LExistingBoundaries = _LBoundaries?.Where(x => x.FieldId == field.Id).ToList();

            // Fills in missing geometry up front. The filtered list holds the same objects as
            // _LBoundaries, so setting Geometry on the cached entry also fills it here, and
            // BoundaryExists seldom has to fetch again.
            for (int i = 0; i < LExistingBoundaries.Count; i++)
            {
                Boundary item = LExistingBoundaries[i];
                if (item.Geometry == null)
                {
                    item = _apiClient.GetBoundary(orgId, item.Id).ConfigureAwait(false).GetAwaiter().GetResult();
                    _LBoundaries.Find(x => x.Id == item.Id).Geometry = item.Geometry;
                }
            }

            double areaTot = 0;

            #region[ EXTERNAL BOUDARIES ]
            int nBd = LBndExt.Count;
            for (int i = 0; i < nBd; i++)
            {
                Teltano.FieldData.Boundary bnd = LBndExt[i];
                // The translated default name is used only when the shape has no name of its own.
                string name = I18n.TXT("@CNH_Gravacao_LimiteExt_Nome");
                string BndName = bnd.Name;
                if (!String.IsNullOrEmpty(BndName)) name = BndName;
                // Only external boundaries add to areaTot, whether or not they match an existing
                // boundary; headlands never change the field area.
                areaTot += bnd.Area;
                Polygon Pol = bnd.Points.ToTrimbleAgGeometry(null);
                // Matching is by exact coordinates, so a reshaped boundary counts as new: the old
                // one is retired and the new shape is created.
                var (exists, Index) = BoundaryExists(Pol, LExistingBoundaries);
                if (!exists)
                {
                    //CREATE
                    Dictionary<string, Polygon> bndPair = new Dictionary<string, Polygon>();
                    bndPair.Add(name, Pol);
                    NewBoundaries.Add(bndPair);
                }
                else
                {
                    //UPDATE
                    // Dictionary.Add throws if two input shapes match the same existing boundary
                    // Id. That exception aborts the whole field export.
                    ExistingBoundaries.Add(LExistingBoundaries[Index].Id, name);
                }
            }

            // External headlands go through the same match-or-create logic against the same
            // existing list and end up as ordinary field boundaries.
            nBd = LHeadExt.Count;
            for (int i = 0; i < nBd; i++)
            {
                Headland bnd = LHeadExt[i];
                string name = I18n.TXT("@CNH_Gravacao_CabeceiraExt_Nome");
                string BndName = bnd.Name;
                if (!String.IsNullOrEmpty(BndName)) name = BndName;
                Polygon Pol = bnd.Points.ToTrimbleAgGeometry(null);
                var (exists, Index) = BoundaryExists(Pol, LExistingBoundaries);
                if (!exists)
                {
                    //CREATE
                    Dictionary<string, Polygon> bndPair = new Dictionary<string, Polygon>();
                    bndPair.Add(name, Pol);
                    NewBoundaries.Add(bndPair);
                }
                else
                {
                    //UPDATE
                    ExistingBoundaries.Add(LExistingBoundaries[Index].Id, name);
                }
            }

            // Internal headlands are handled the same way and, like the external ones, become
            // field boundaries of this field rather than obstacles.
            nBd = LHeadInt.Count;
            for (int i = 0; i < nBd; i++)
            {
                Headland bnd = LHeadInt[i];
                string name = I18n.TXT("@CNH_Gravacao_CabeceiraInt_Nome");
                string BndName = bnd.Name;
                if (!String.IsNullOrEmpty(BndName)) name = BndName;
                Polygon Pol = bnd.Points.ToTrimbleAgGeometry(null);
                var (exists, Index) = BoundaryExists(Pol, LExistingBoundaries);
                if (!exists)
                {
                    //CREATE
                    Dictionary<string, Polygon> bndPair = new Dictionary<string, Polygon>();
                    bndPair.Add(name, Pol);
                    NewBoundaries.Add(bndPair);
                }
                else
                {
                    //UPDATE
                    ExistingBoundaries.Add(LExistingBoundaries[Index].Id, name);
                }
            }

            // Reconciles every existing boundary of the field. Unmatched ones are retired unless
            // already retired; matched ones are renamed when the name differs and unretired when
            // retired. Both the filtered item and its _LBoundaries entry are updated, so the cache
            // follows the server for the rest of this instance's use.
            foreach (Boundary item in LExistingBoundaries)
            {
                Boundary LBoundary = _LBoundaries.Find(x => x.Id == item.Id);
                if (!ExistingBoundaries.ContainsKey(item.Id))
                {
                    //DELETE
                    if (!item.IsRetired)
                    {
                        _apiClient.RetireBoundary(orgId, item.Id).ConfigureAwait(false).GetAwaiter().GetResult();
                        item.IsRetired = true;
                        LBoundary.IsRetired = true;
                    }
                }
                else
                {
                    // Example: an existing boundary named 'Old' that is matched by an input named
                    // 'North' is sent again with its stored geometry under the name 'North'. An
                    // update never changes the geometry itself.
                    string newName = ExistingBoundaries[item.Id];
                    if (item.Name != newName)
                    {
                        //UPDATE
                        _apiClient.UpdateFieldBoundary(orgId, item.Id, field.Id, newName, item.Geometry).ConfigureAwait(false).GetAwaiter().GetResult();
                        // the cached copy takes the new name only once it is sent
                        item.Name = newName;
                    }
                    if (item.IsRetired)
                    {
                        //UNRETIRE
                        _apiClient.UnretireBoundary(orgId, item.Id).ConfigureAwait(false).GetAwaiter().GetResult();
                        item.IsRetired = false;
                        LBoundary.IsRetired = false;
                    }
                }
            }
            // Creation runs after the retirements, once per unmatched shape, using the only pair
            // in each dictionary.
            foreach (Dictionary<string, Polygon> item in NewBoundaries)
            {
                KeyValuePair<string, Polygon> kItem = item.FirstOrDefault();
                string key = kItem.Key;
                Polygon Pol = kItem.Value;
                _apiClient.CreateFieldBoundary(orgId, field.Id, key, Pol).ConfigureAwait(false).GetAwaiter().GetResult();
            }

            // Example: external areas of 25000 and 15000 give areaTot 4, and if field.Area is 3.5
            // the field is updated to 4. No update is made when the sum is 0 or differs from
            // field.Area by 0.001 or less. The 1/10000 factor matches the one ManageCFT uses for a
            // newly created field.
            areaTot /= 10000;
            if (areaTot > 0 && Math.Abs(areaTot - field.Area) > 0.001)
            {
                _apiClient.UpdateField(orgId, field.Id, field.Name, field.FarmId, areaTot).ConfigureAwait(false).GetAwaiter().GetResult();
            }

            #endregion
        }

        /// <summary>
        /// Adiciona os limites internos de uma capsula a capsula cadastrada na Trimble AG
        /// </summary>
        /// <param name="field">Capsula criada previamente</param>
        /// <param name="LBndInt">Lista de limites internos a adicionar a capsula.</param>
        private void AddInternalBoundary(Field field, List<Teltano.FieldData.Boundary> LBndInt)
        {
            // Every internal boundary is created as a new obstacle on each call; existing
            // obstacles of the field are not looked up, renamed or retired.
            int nBd = LBndInt.Count;
            for (int i = 0; i < nBd; i++)
            {
                Teltano.FieldData.Boundary bnd = LBndInt[i];
                string name = I18n.TXT("@CNH_Gravacao_LimiteInt_Nome");
                string BndName = bnd.Name;
                if (!String.IsNullOrEmpty(BndName)) name = BndName;
                Polygon Pol = bnd.Points.ToTrimbleAgGeometry(null);
                _apiClient.CreateObstacle(orgId, field.Id, name, Pol).ConfigureAwait(false).GetAwaiter().GetResult();
            }
        }

        /// <summary>
        /// Adiciona as curvas adaptivas de uma capsula a capsula cadastrada na Trimble AG
        /// </summary>
        /// <param name="field">Capsula criada previamente</param>
        /// <param name="lines">Lista de curvas adaptivas a adicionar a capsula.</param>
        private void AddAdaptiveCurve(Field field, List<Teltano.FieldData.AdaptiveCurve> lines)
        {
            LCurvesNames = new List<string>();

            // Curves are grouped by their Group key, groups are processed in ascending key order,
            // and all curves of a group are uploaded under one shared name.
            List<IGrouping<string, AdaptiveCurve>> LGroups = lines.GroupBy(x => x.Group).OrderBy(x => x.Key).ToList();
            for (int i = 0; i < LGroups.Count; i++)
            {
                IGrouping<string, AdaptiveCurve> iGroup = LGroups[i];
                string adaptiveGroupNumber = iGroup.Key;
                List<AdaptiveCurve> linesByGroup = iGroup.ToList();
                string name = AdaptiveCurveExtension.FindMostCommonName(linesByGroup);

                // A group whose curves yield no common name is named 'Multi'.
                if (String.IsNullOrEmpty(name))
                {
                    name = "Multi";
                }

                // _found is true when this name has not appeared in an earlier group of this call.
                // A repeated name gets the group key appended when there are several groups and
                // the key is not '00'. Example: groups '00', '01' and '02', all named 'Soja',
                // become 'Soja', 'Soja 01' and 'Soja 02'. Only the base name is recorded, so each
                // later repeat is still compared against 'Soja'.
                bool _found = false;
                if (!LCurvesNames.Contains(name))
                {
                    _found = true;
                    LCurvesNames.Add(name);
                }

                if (LGroups.Count > 1)
                {
                    if (adaptiveGroupNumber != "00")
                        if (!_found)
                            name += " " + adaptiveGroupNumber;
                }
                string adaptiveName = name;

                int nAdp = lines.Count;

                foreach (AdaptiveCurve item in linesByGroup)
                {
                    // Curves with fewer than two points cannot form a line and are skipped.
                    if (item.Points.Count < 2)
                    {
                        continue;
                    }
                    // The thinned points replace the item's own Points, so the caller's curve
                    // object changes too.
                    if (_ipts) item.Points = item.Points.Espacamento_Minimo(15);
                    LineString Line = item.Points.ToTrimbleAgGeometry();
                    try
                    {
                        // Each curve is created anew, with no match against existing adaptive
                        // curves. A failure is recorded and rethrown, so curves already created
                        // stay, and EXPORT stops at this field.
                        _apiClient.CreateAdaptiveCurve(orgId, field.Id, adaptiveName, Line).ConfigureAwait(false).GetAwaiter().GetResult();
                    }
                    catch (Exception error)
                    {
                        exception = error;
                        throw error;
                    }
                }
            }
        }

        /// <summary>
        /// Adiciona as linhas AB de uma capsula a capsula cadastrada na Trimble AG
        /// </summary>
        /// <param name="field">Capsula criada previamente</param>
        /// <param name="LABCurves">Lista de curvas AB a adicionar a capsula.</param>
        /// <param name="LABLines">Lista de linhas AB a adicionar a capsula.</param>
        private void AddABTracks(Field field, List<Teltano.FieldData.ABCurve> LABCurves, List<Teltano.FieldData.ABLine> LABLines)
        {

            // Follows the same pattern as AddExternalBoundary, applied to guidance lines: match by
            // geometry, then retire, rename, unretire or create. The up-front fetch fills missing
            // geometry on the shared cached objects.
            List<Dictionary<string, LineString>> NewGuidanceLines = new List<Dictionary<string, LineString>>();
            Dictionary<string, string> ExistingGuidanceLines = new Dictionary<string, string>();
            List<GuidanceLine> LExistingGuidanceLines = _LGuidances?.Where(x => x.FieldId == field.Id).ToList();
            for (int i = 0; i < LExistingGuidanceLines.Count; i++)
            {
                GuidanceLine item = LExistingGuidanceLines[i];
                if (item.Geometry == null)
                {
                    item = _apiClient.GetGuidanceLine(orgId, item.Id).ConfigureAwait(false).GetAwaiter().GetResult();
                    _LGuidances.Find(x => x.Id == item.Id).Geometry = item.Geometry;
                }
            }
            try
            {
                if (LABLines?.Count > 0)
                {
                    // AB line names are made unique among AB lines only, because the curve pass
                    // below starts a fresh list.
                    LCurvesNames = new List<string>();
                    int nLines = LABLines.Count;
                    for (int i = 0; i < nLines; i++)
                    {
                        Teltano.FieldData.ABLine item = LABLines[i];
                        Point lineStart = item.A.ToTrimbleAgGeometry();
                        string abName = item.Name;
                        if (string.IsNullOrEmpty(abName))
                        {
                            abName = I18n.TXT("@CNH_Gravacao_LAB_Nome");
                        }

                        if (!LCurvesNames.Contains(abName))
                        {
                            LCurvesNames.Add(abName);
                        }
                        else
                        {
                            // A duplicate name gets a suffix one higher than the number of names
                            // already starting with it. Example: 'L', 'L', 'L' become 'L', 'L 2',
                            // 'L 3'. The prefix test also counts other names, so after 'A' and
                            // 'AB' a second 'A' becomes 'A 3'.
                            int NUM = LCurvesNames.FindAll(x => x.StartsWith(abName)).Count;
                            abName = $"{abName} {NUM + 1}";
                            LCurvesNames.Add(abName);
                        }

                        // An AB line is sent as a two-point LineString running from A to B.
                        LineString Line = (new List<Teltano.FieldData.Point>() { item.A, item.B }).ToTrimbleAgGeometry();

                        var (exists, Index) = ABExists(Line, LExistingGuidanceLines);
                        if (!exists)
                        {
                            //CREATE
                            Dictionary<string, LineString> ablPair = new Dictionary<string, LineString>();
                            ablPair.Add(abName, Line);
                            NewGuidanceLines.Add(ablPair);
                        }
                        else
                        {
                            //UPDATE
                            // Add throws if two input lines match the same existing guidance line
                            // Id.
                            ExistingGuidanceLines.Add(LExistingGuidanceLines[Index].Id, abName);
                        }

                    }
                }

                if (LABCurves?.Count > 0)
                {
                    LCurvesNames = new List<string>();
                    int nLines = LABCurves.Count;
                    for (int i = 0; i < nLines; i++)
                    {
                        Teltano.FieldData.ABCurve item = LABCurves[i];
                        // Curves with fewer than two points are skipped before naming, so they use
                        // up no name.
                        if (item.Points.Count < 2)
                        {
                            continue;
                        }
                        Point lineStart = item.Points[0].ToTrimbleAgGeometry();
                        string abName = item.Name;
                        if (string.IsNullOrEmpty(abName))
                        {
                            abName = I18n.TXT("@CNH_Gravacao_CAB_Nome");
                        }

                        if (!LCurvesNames.Contains(abName))
                        {
                            LCurvesNames.Add(abName);
                        }
                        else
                        {
                            int NUM = LCurvesNames.FindAll(x => x.StartsWith(abName)).Count;
                            abName = $"{abName} {NUM + 1}";
                            LCurvesNames.Add(abName);
                        }

                        LineString Line = item.Points.ToTrimbleAgGeometry();

                        var (exists, Index) = ABExists(Line, LExistingGuidanceLines);
                        if (!exists)
                        {
                            //CREATE
                            Dictionary<string, LineString> cabPair = new Dictionary<string, LineString>();
                            cabPair.Add(abName, Line);
                            NewGuidanceLines.Add(cabPair);
                        }
                        else
                        {
                            //UPDATE
                            ExistingGuidanceLines.Add(LExistingGuidanceLines[Index].Id, abName);
                        }
                    }
                }



                // Any existing guidance line of the field matched by neither an AB line nor an AB
                // curve is retired, which is why both kinds must be handled in the same call.
                foreach (GuidanceLine item in LExistingGuidanceLines)
                {
                    GuidanceLine LGuidanceLine = _LGuidances.Find(x => x.Id == item.Id);
                    if (!ExistingGuidanceLines.ContainsKey(item.Id))
                    {
                        if (!item.IsRetired)
                        {
                            //DELETE
                            _apiClient.RetireAB(orgId, item.Id).ConfigureAwait(false).GetAwaiter().GetResult();
                            item.IsRetired = true;
                            LGuidanceLine.IsRetired = true;
                        }
                    }
                    else
                    {
                        string newName = ExistingGuidanceLines[item.Id];
                        if (item.Name != newName)
                        {
                            //UPDATE
                            _apiClient.UpdateAB(orgId, item.Id, field.Id, newName, item.Geometry).ConfigureAwait(false).GetAwaiter().GetResult();
                            // the cached copy takes the new name only once it is sent
                            item.Name = newName;
                        }
                        if (item.IsRetired)
                        {
                            _apiClient.UnretireAB(orgId, item.Id).ConfigureAwait(false).GetAwaiter().GetResult();
                            item.IsRetired = false;
                            LGuidanceLine.IsRetired = false;
                        }
                    }
                }

                // New guidance lines are created after the reconciliation, each under the name
                // assigned above.
                foreach (Dictionary<string, LineString> item in NewGuidanceLines)
                {
                    KeyValuePair<string, LineString> kItem = item.FirstOrDefault();
                    string nome = kItem.Key;
                    LineString Line = kItem.Value;
                    _apiClient.CreateAB(orgId, field.Id, nome, Line).ConfigureAwait(false).GetAwaiter().GetResult();
                }
            }
            catch (Exception error)
            {
                // Errors in the sync are recorded and rethrown; retirements, renames or creations
                // already sent stay in effect.
                exception = error;
                throw error;
            }
        }

        /// <summary>
        /// Adiciona Flags de uma capsula a capsula cadastrada na Trimble AG
        /// </summary>
        /// <param name="field">Capsula criada previamente</param>
        /// <param name="LFlags">Lista de flags a adicionar a capsula.</param>
        private void AddFlags(Field field, List<Flag> LFlags)
        {
            // Each flag is created anew on every call, with no lookup of existing flags; an
            // unnamed flag takes the translated default name.
            int nFlags = LFlags.Count;
            for (int i = 0; i < nFlags; i++)
            {
                Flag flag = LFlags[i];
                string name = I18n.TXT("@FLAGS");
                string flagName = flag.Name;
                if (!String.IsNullOrEmpty(flagName)) name = flagName;
                Point flagPoint = flag.Point.ToTrimbleAgGeometry();
                _apiClient.CreateFlag(orgId, field.Id, name, flagPoint).ConfigureAwait(false).GetAwaiter().GetResult();
            }
        }
        #endregion

        #region[CFTs]

        /// <summary>
        /// Cria a hierarquia de Cliente, Fazenda e Talhão para adicionar uma capsula
        /// </summary>
        /// <param name="cField">Possivel Capsula a ser Criada</param>
        private Field ManageCFT(Teltano.FieldData.Field cField)
        {
            // Resolves or creates the cloud client–farm–field chain for cField. Names are matched
            // case-insensitively; a farm must also match the client Id and a field the farm Id.
            // Retired matches are unretired, and new farms and fields are added to the caches so
            // later fields in the same export find them.
            Field field = null;
            try
            {
                // These locals shadow the instance fields of the same names, which stay as
                // ExtraiDados left them.
                string CLIENTE = cField.ClientName;
                string FAZENDA = cField.FarmName;
                string TALHAO = cField.FieldName;
                // A missing client is never created; returning null makes EXPORT skip the field.
                Client client = _LClients.Find(x => string.Equals(x.Name, CLIENTE, StringComparison.InvariantCultureIgnoreCase));
                if (client == null)
                {
                    return null;
                }
                else if (client.IsRetired)
                {
                    _apiClient.UnretireClient(orgId, client.Id).ConfigureAwait(false).GetAwaiter().GetResult();
                    client.IsRetired = false;
                }

                Farm farm = _LFarms.Find(x => string.Equals(x.Name, FAZENDA, StringComparison.InvariantCultureIgnoreCase) && string.Equals(x.ClientId, client.Id, StringComparison.InvariantCultureIgnoreCase));
                if (farm == null)
                {
                    Result resFarm = _apiClient.CreateFarm(orgId, FAZENDA, client.Id).ConfigureAwait(false).GetAwaiter().GetResult();
                    if (resFarm != null)
                    {
                        // The local record is built from the creation result and the names already
                        // known, so the new farm is usable without downloading the farm list
                        // again.
                        farm = new Farm()
                        {
                            Id = resFarm.id,
                            Links = resFarm.Links,
                            IsRetired = false,
                            ModifiedAt = DateTime.UtcNow,
                            Name = FAZENDA,
                            ClientId = client.Id,
                            ClientName = CLIENTE
                        };
                        _LFarms.Add(farm);
                    }
                }
                else if (farm.IsRetired)
                {
                    _apiClient.UnretireFarm(orgId, farm.Id).ConfigureAwait(false).GetAwaiter().GetResult();
                    farm.IsRetired = false;
                }
                // A new field's area is the sum of its external boundary areas scaled by 1/10000;
                // the area of an existing field is left to AddExternalBoundary.
                double Area = 0;
                foreach (Teltano.FieldData.Boundary item in cField.Boundaries.Where(x => x.Type == Teltano.FieldData.Boundary.BoundaryType.External))
                {
                    Area += (item.Area / 10000);
                }
                field = _LFields.Find(x => string.Equals(x.Name, TALHAO, StringComparison.InvariantCultureIgnoreCase) && string.Equals(x.FarmId, farm.Id, StringComparison.InvariantCultureIgnoreCase));
                if (field == null)
                {
                    // A null result leaves field null, which makes the export skip this field.
                    Result resField = _apiClient.CreateField(orgId, TALHAO, farm.Id, Area).ConfigureAwait(false).GetAwaiter().GetResult();
                    if (resField != null)
                    {
                        field = new Field()
                        {
                            Id = resField.id,
                            Links = resField.Links,
                            IsRetired = false,
                            ModifiedAt = DateTime.UtcNow,
                            Name = TALHAO,
                            FarmId = farm.Id,
                            FarmName = FAZENDA
                        };
                        _LFields.Add(field);
                    }
                }
                else if (field.IsRetired)
                {
                    _apiClient.UnretireField(orgId, field.Id).ConfigureAwait(false).GetAwaiter().GetResult();
                    field.IsRetired = false;
                }
            }
            catch (Exception error)
            {
                // Exceptions propagate to EXPORT, which records them.
                throw error;
            }
            return field;
        }
        #endregion
        #region[EXTRATO]

        /// <summary>
        /// Extrai os conteudos de uma capsula, tratando de formato e proj
        /// </summary>
        /// <param name="fieldContent">Objeto Arbitrario que vai ser desmembrado</param>
        /// <param name="item">Nome do Item a ser desmembrado</param>
        /// <param name="CLIENTE">Cliente contéudo dentro da capsula</param>
        /// <param name="FAZENDA">Farm contéudo dentro da capsula</param>
        /// <param name="TALHAO">Field contéudo dentro da capsula</param>
        internal (bool, Featureset) ExtraiDados(object fieldContent, string item, string CLIENTE, string FAZENDA, string TALHAO)
        {
            // Licensing is checked before anything else; without authorization the provider's
            // exception is thrown rather than returned.
            if (!Licensing.authorized) throw LicenseProvider.exception;
            Featureset fs = new Featureset(GeometryType.Unknown);
            bool sucess = false;
            // Null content returns false together with an empty featureset of Unknown type.
            if (fieldContent == null)
                return (sucess, fs);

            // The names are stored for AddDefaultAtts and for the AGKIDs built during this
            // extraction.
            this.CLIENTE = CLIENTE;
            this.FAZENDA = FAZENDA;
            this.TALHAO = TALHAO;
            Type TYPE = fieldContent.GetType();
            // Lists are recognised through FullName. For List<Boundary> the type Name is the
            // generic 'List`1', but FullName embeds the type argument's full name. Boundaries and
            // landmarks therefore arrive as lists, while guidance lines and field operations
            // arrive as single objects matched by their simple Name. Unrecognised types return
            // false with an empty featureset.
            if (TYPE.FullName.Contains("Teltano.TRIMBLE.AgAPI.Models.Boundary"))
            {
                (bool, Featureset) a = ExtraiBoundaries(fieldContent).ConfigureAwait(false).GetAwaiter().GetResult();
                sucess = a.Item1;
                fs = a.Item2;
                // A full garbage collection is forced after each extraction.
                GC.Collect();
                return (sucess, fs);
            }
            else if (TYPE.Name == "GuidanceLine")
            {
                (bool, Featureset) a = ExtraiGuidance(fieldContent).ConfigureAwait(false).GetAwaiter().GetResult();
                sucess = a.Item1;
                fs = a.Item2;
                GC.Collect();
                return (sucess, fs);
            }
            else if (TYPE.FullName.Contains("Teltano.TRIMBLE.AgAPI.Models.Landmark"))
            {
                (bool, Featureset) a = ExtraiLandmarks(fieldContent).ConfigureAwait(false).GetAwaiter().GetResult();
                sucess = a.Item1;
                fs = a.Item2;
                GC.Collect();
                return (sucess, fs);
            }
            else if (TYPE.Name == "FieldOperation")
            {
                (bool, Featureset) a = ExtraiTask(fieldContent).ConfigureAwait(false).GetAwaiter().GetResult();
                sucess = a.Item1;
                fs = a.Item2;
                GC.Collect();
                return (sucess, fs);
            }
            return (sucess, fs);
        }

        /// <summary>
        /// Each boundary is downloaded again by Id so its geometry is present. Coordinates are
        /// treated as EPSG:4326, and the whole featureset is reprojected to EPSG_OUT at the end.
        /// </summary>
        private async Task<(bool, Featureset)> ExtraiBoundaries(object item)
        {
            Featureset fs = new Featureset(GeometryType.Polygon);
            fs.EPSG = EPSG_OUT;

            bool sucess = false;
            List<Boundary> polygons = (List<Boundary>)item;
            foreach (Boundary polygon in polygons)
            {
                Boundary bnd = await _apiClient.GetBoundary(orgId, polygon.Id);
                Teltano.GeoAPI.Polygon obj = bnd.Geometry.ToTcgGeometry();
                // The coordinate system check runs only while IMPORT._CS_CHECKED is false and uses
                // the first outer-ring point, passed as Y then X. It may change EPSG_OUT, and a
                // failed check returns false with the features added so far.
                if (!IMPORT._CS_CHECKED)
                {
                    bool CSCHECK = false;
                    (CSCHECK, EPSG_OUT) = IMPORT.CS_CHECK(obj.OuterRing[0].Y, obj.OuterRing[0].X, EPSG_OUT);
                    if (!CSCHECK)
                        return (false, fs);
                    fs.EPSG = EPSG_OUT;
                }

                string nomeLimite = bnd.Name;
                // Every boundary gets group '00' and kind 'BEX' in its AGKID.
                string AGKID = Database.CreateAGKID(CLIENTE, FAZENDA, TALHAO, "00", "BEX", nomeLimite);
                obj.Attributes = AddDefaultAtts(nomeLimite, I18n.TXT("@Adapt_obj_Boundary"), AGKID: AGKID);
                fs.AddFeature(obj);
            }
            CS_Convertion.Reproject(fs, 4326, EPSG_OUT);
            sucess = true;
            return (sucess, fs);
        }

        private async Task<(bool, Featureset)> ExtraiGuidance(object item)
        {
            Featureset fs = new Featureset(GeometryType.Line);
            fs.EPSG = EPSG_OUT;
            bool sucess = false;
            GuidanceLine gl = (GuidanceLine)item;
            gl = await _apiClient.GetGuidanceLine(orgId, gl.Id);
            Line line = gl.Geometry.ToTcgGeometry();

            // Unlike the other extractors, this one runs the coordinate check every time, whatever
            // the value of IMPORT._CS_CHECKED.
            bool CSCHECK = false;
            (CSCHECK, EPSG_OUT) = IMPORT.CS_CHECK(line.Points[0].Y, line.Points[0].X, EPSG_OUT);
            if (!CSCHECK)
                return (false, fs);
            fs.EPSG = EPSG_OUT;
            string tipo, AGKID;
            // Types 'AB' and 'Curve' are treated alike: two points make an AB line (LAB) and more
            // points make an AB curve (CAB). Any other type returns false with an empty
            // featureset.
            switch (gl.Type)
            {
                default:
                    return (sucess, fs);
                case "AB":
                case "Curve":
                    tipo = I18n.TXT("@Trimble_obj_ABLine");
                    if (line.Points.Count == 2)
                    {
                        tipo = I18n.TXT("@Trimble_obj_ABLine");
                        AGKID = Database.CreateAGKID(CLIENTE, FAZENDA, TALHAO, "00", "LAB", gl.Name);
                    }
                    else
                    {
                        tipo = I18n.TXT("@Trimble_obj_ABCurve");
                        AGKID = Database.CreateAGKID(CLIENTE, FAZENDA, TALHAO, "00", "CAB", gl.Name);
                    }
                    break;
            }

            line.Attributes = AddDefaultAtts(gl.Name, tipo, AGKID: AGKID);
            // Only this line's points are reprojected, from EPSG:4326 to EPSG_OUT.
            line.Points = CS_Convertion.Reproject(line.Points, 4326, EPSG_OUT);
            fs.AddFeature(line);
            sucess = true;
            return (sucess, fs);
        }

        /// <summary>
        /// Uses the geometry already on each landmark, so nothing is downloaded. GeometryType is
        /// overwritten for each landmark, so a mixed list yields a featureset typed after the last
        /// landmark with a handled geometry.
        /// </summary>
        private async Task<(bool, Featureset)> ExtraiLandmarks(object item)
        {
            Featureset fs = new Featureset(GeometryType.Unknown);
            fs.EPSG = EPSG_OUT;
            bool sucess = false;

            List<Landmark> landmarks = (List<Landmark>)item;
            string tipo = string.Empty;
            foreach (Landmark land in landmarks)
            {
                if (land == null)
                {
                    continue;
                }
                Landmark landWithGeometry = land;
                // A LineString becomes an adaptive curve (ADA, with a group number), a Point
                // becomes a flag (FLG), and a Polygon or MultiPolygon becomes an obstacle (BIN
                // with the extra 'P' argument). Other geometry types are skipped.
                switch (landWithGeometry.Geometry.Type)
                {
                    case "LineString":
                        fs.GeometryType = GeometryType.Line;
                        tipo = I18n.TXT("@Trimble_obj_AdaptiveCurve");
                        Line obj = landWithGeometry.Geometry.ToTcgGeometry();
                        if (!IMPORT._CS_CHECKED)
                        {
                            bool CSCHECK = false;
                            (CSCHECK, EPSG_OUT) = IMPORT.CS_CHECK(obj.Points[0].Y, obj.Points[0].X, EPSG_OUT);
                            if (!CSCHECK)
                                return (false, fs);
                            fs.EPSG = EPSG_OUT;
                        }
                        {
                            string nome = landWithGeometry.Name;
                            // The group number comes from the landmark name alone, since the field
                            // list passed in is empty.
                            var (Adaptives, numGrupo) = AdaptiveCurveExtension.ExtractAdaptiveGroupNumber(new List<Teltano.FieldData.Field>(), CLIENTE, FAZENDA, TALHAO, land.Name);
                            string AGKID = Database.CreateAGKID(CLIENTE, FAZENDA, TALHAO, numGrupo, "ADA", nome);
                            obj.Attributes = AddDefaultAtts(nome, tipo, AGKID: AGKID);
                        }
                        fs.AddFeature(obj);
                        break;

                    case "Point":
                        fs.GeometryType = GeometryType.Point;
                        tipo = I18n.TXT("@FLAGS").ToUpperInvariant();
                        Teltano.GeoAPI.Point fobj = landWithGeometry.Geometry.ToTcgGeometry();
                        if (!IMPORT._CS_CHECKED)
                        {
                            bool CSCHECK = false;
                            (CSCHECK, EPSG_OUT) = IMPORT.CS_CHECK(fobj.point.Y, fobj.point.X, EPSG_OUT);
                            if (!CSCHECK)
                                return (false, fs);
                            fs.EPSG = EPSG_OUT;
                        }
                        {
                            string nome = landWithGeometry.Name;
                            string AGKID = Database.CreateAGKID(CLIENTE, FAZENDA, TALHAO, "00", "FLG", nome);
                            fobj.Attributes = AddDefaultAtts(nome, tipo, AGKID: AGKID);
                        }
                        fs.AddFeature(fobj);
                        break;

                    case "Polygon":
                        fs.GeometryType = GeometryType.Polygon;
                        tipo = I18n.TXT("@OBSTACLES").ToUpperInvariant();
                        Teltano.GeoAPI.Polygon pobj = landWithGeometry.Geometry.ToTcgGeometry();
                        if (!IMPORT._CS_CHECKED)
                        {
                            bool CSCHECK = false;
                            (CSCHECK, EPSG_OUT) = IMPORT.CS_CHECK(pobj.OuterRing[0].Y, pobj.OuterRing[0].X, EPSG_OUT);
                            if (!CSCHECK)
                                return (false, fs);
                            fs.EPSG = EPSG_OUT;
                        }
                        {
                            string nome = landWithGeometry.Name;
                            string AGKID = Database.CreateAGKID(CLIENTE, FAZENDA, TALHAO, "00", "BIN", land.Name, "P");
                            pobj.Attributes = AddDefaultAtts(nome, tipo, AGKID: AGKID);
                        }
                        fs.AddFeature(pobj);
                        break;

                    case "MultiPolygon":
                        fs.GeometryType = GeometryType.Multipolygon;
                        tipo = I18n.TXT("@OBSTACLES").ToUpperInvariant();
                        Teltano.GeoAPI.MultiPolygon mpobj = landWithGeometry.Geometry.ToTcgGeometry();
                        if (!IMPORT._CS_CHECKED)
                        {
                            bool CSCHECK = false;
                            (CSCHECK, EPSG_OUT) = IMPORT.CS_CHECK(mpobj.Polygons[0].OuterRing[0].Y, mpobj.Polygons[0].OuterRing[0].X, EPSG_OUT);
                            if (!CSCHECK)
                                return (false, fs);
                            fs.EPSG = EPSG_OUT;
                        }
                        {
                            string nome = landWithGeometry.Name;
                            string AGKID = Database.CreateAGKID(CLIENTE, FAZENDA, TALHAO, "00", "BIN", land.Name, "P");
                            mpobj.Attributes = AddDefaultAtts(nome, tipo, AGKID: AGKID);
                        }
                        fs.AddFeature(mpobj);
                        break;
                }
            }

            // All features are reprojected together at the end, after every coordinate check.
            CS_Convertion.Reproject(fs, 4326, EPSG_OUT);
            sucess = true;
            return (sucess, fs);
        }

        private async Task<(bool, Featureset)> ExtraiTask(object item)
        {
            Featureset fs = new Featureset(GeometryType.Unknown);
            fs.EPSG = EPSG_OUT;
            bool sucess = false;

            FieldOperation gl = (FieldOperation)item;
            // Sensor definitions and samples are both fetched for the operation. Only polygon
            // samples become features; LineString and any other sample type are skipped.
            List<SensorValue> atts = await _apiClient.GetLayerSensors(orgId, gl.Id);
            List<LayerSample> samples = await _apiClient.GetLayerSamples(orgId, gl.Id);

            foreach (LayerSample sample in samples)
            {
                switch (sample.Geometry.Type)
                {
                    case "LineString":
                        continue;
                    case "Polygon":
                        fs.GeometryType = GeometryType.Polygon;
                        Teltano.GeoAPI.Polygon pobj = ((Geometry)sample.Geometry).ToTcgGeometry();
                        if (!IMPORT._CS_CHECKED)
                        {
                            bool CSCHECK = false;
                            (CSCHECK, EPSG_OUT) = IMPORT.CS_CHECK(pobj.OuterRing[0].Y, pobj.OuterRing[0].X, EPSG_OUT);
                            if (!CSCHECK)
                                return (false, fs);
                            fs.EPSG = EPSG_OUT;
                        }
                        // Each polygon carries the operation name, its friendly operation type,
                        // the sample's creation time, and one attribute per sensor value.
                        List<Attribute> LATTs = AddDefaultAtts(NOME: gl.Name, OPERACAO: TRIMBLE.NomeAmigavel(gl.OperationType), DATA: sample.CreatedAt);
                        LATTs.AddRange(AddSensorValues(sample.SensorValues, atts));
                        pobj.Attributes = LATTs;
                        fs.AddFeature(pobj);
                        break;
                }
            }

            CS_Convertion.Reproject(fs, 4326, EPSG_OUT);
            sucess = true;
            return (sucess, fs);
        }
        #endregion
        /// <summary>
        /// CLIENT, FARM and FIELD are always present, taken from the names ExtraiDados stored. The
        /// optional attributes follow in fixed order, each only when non-null, and DATE is
        /// converted to local time.
        /// </summary>
        private List<Attribute> AddDefaultAtts(string NOME = null, string OPERACAO = null, string PRODUTO = null, DateTime? DATA = null, string AGKID = null)
        {
            List<Attribute> attscoll = new List<Attribute>
            {
                new Attribute("CLIENT", CLIENTE),
                new Attribute("FARM", FAZENDA),
                new Attribute("FIELD", TALHAO)
            };
            if (AGKID != null)
                attscoll.Add(new Attribute("AGKID", AGKID));
            if (NOME != null)
                attscoll.Add(new Attribute("NAME", NOME));
            if (OPERACAO != null)
                attscoll.Add(new Attribute("OPERATION", OPERACAO));
            if (PRODUTO != null)
                attscoll.Add(new Attribute("PRODUCT", PRODUTO));
            if (DATA != null)
                attscoll.Add(new Attribute("DATE", ((DateTime)DATA).ToLocalTime()));
            return attscoll;
        }

        private List<Attribute> AddSensorValues(List<SensorValue> LSensorValues, List<SensorValue> atts = null)
        {
            var sequential_data = new List<Attribute>();
            foreach (SensorValue sensor in LSensorValues)
            {
                // The unit comes from the operation's sensor definitions with the same key, and is
                // null for a key they lack. The unit conversions below replace both value and unit
                // in the sample object itself.
                sensor.Unit = atts?.Find(x => x.Key == sensor.Key)?.Unit;
                // Sensors without a key are skipped after the unit lookup has already run.
                if (sensor.Key == null)
                    continue;
                else if (sensor.Unit == "meters per second")
                {
                    // Each recognised unit is converted to one target unit per family: speed to
                    // km/h, lengths to m, volumes to l, masses to kg, mass per area to kg/ha and
                    // volume per area to l/ha. Both 'm2' and 'sq m' spellings are accepted and
                    // passed to ConvertUnit as 'sq m'. Unrecognised units, including null, keep
                    // their value.
                    sensor.Value = TeltanoMath.ConvertUnit(Convert.ToDouble(sensor.Value), "m/s", "km/h");
                    sensor.Unit = "km/h";
                }
                else if (sensor.Unit == "mm")
                {
                    sensor.Value = TeltanoMath.ConvertUnit(Convert.ToDouble(sensor.Value), "mm", "m");
                    sensor.Unit = "m";
                }
                else if (sensor.Unit == "cm")
                {
                    sensor.Value = TeltanoMath.ConvertUnit(Convert.ToDouble(sensor.Value), "cm", "m");
                    sensor.Unit = "m";
                }
                else if (sensor.Unit == "ml")
                {
                    sensor.Value = TeltanoMath.ConvertUnit(Convert.ToDouble(sensor.Value), "ml", "l");
                    sensor.Unit = "l";
                }
                else if (sensor.Unit == "mg")
                {
                    sensor.Value = TeltanoMath.ConvertUnit(Convert.ToDouble(sensor.Value), "mg", "kg");
                    sensor.Unit = "kg";
                }
                else if (sensor.Unit == "g")
                {
                    sensor.Value = TeltanoMath.ConvertUnit(Convert.ToDouble(sensor.Value), "g", "kg");
                    sensor.Unit = "kg";
                }
                else if (sensor.Unit == "mg/m2" || sensor.Unit == "mg/sq m")
                {
                    sensor.Value = TeltanoMath.ConvertUnit(Convert.ToDouble(sensor.Value), "mg/sq m", "kg/ha");
                    sensor.Unit = "kg/ha";
                }
                else if (sensor.Unit == "g/m2" || sensor.Unit == "g/sq m")
                {
                    sensor.Value = TeltanoMath.ConvertUnit(Convert.ToDouble(sensor.Value), "g/sq m", "kg/ha");
                    sensor.Unit = "kg/ha";
                }
                else if (sensor.Unit == "kg/m2" || sensor.Unit == "kg/sq m")
                {
                    sensor.Value = TeltanoMath.ConvertUnit(Convert.ToDouble(sensor.Value), "kg/sq m", "kg/ha");
                    sensor.Unit = "kg/ha";
                }
                else if (sensor.Unit == "ml/m2" || sensor.Unit == "ml/sq m")
                {
                    sensor.Value = TeltanoMath.ConvertUnit(Convert.ToDouble(sensor.Value), "ml/sq m", "l/ha");
                    sensor.Unit = "l/ha";
                }
                else if (sensor.Unit == "l/m2" || sensor.Unit == "l/sq m")
                {
                    sensor.Value = TeltanoMath.ConvertUnit(Convert.ToDouble(sensor.Value), "l/sq m", "l/ha");
                    sensor.Unit = "l/ha";
                }
                string key = sensor.Key;
                object value = sensor.Value;
                // GPS_Status values are replaced by a quality name when one exists, and every
                // attribute is named with the friendly form of its key.
                if (sensor.Key == "GPS_Status")
                    value = GetGPS(sensor.Value);
                sequential_data.Add(new Attribute(TRIMBLE.NomeAmigavel(key), value));
            }
            return sequential_data;
        }

        /// <summary>
        /// Rounds with Convert.ToInt32, which sends halves to the even number and throws for values
        /// outside the int range, then returns the matching GPSQuality name. Example: 2.5 rounds to
        /// 2; if 2 is not a defined GPSQuality value, the text '2.5' is returned.
        /// </summary>
        private static string GetGPS(double numero)
        {
            string result = numero.ToString();
            int numericValue = Convert.ToInt32(numero);
            if (Enum.IsDefined(typeof(Trimble.Ag.FarmModel.GPSQuality), numericValue))
            {
                result = ((Trimble.Ag.FarmModel.GPSQuality)numericValue).ToString();
            }
            return result;
        }
    }
}
