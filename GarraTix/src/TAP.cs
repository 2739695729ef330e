using GarraTix.OAuth2;
using GarraTix.TAPModels;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Forms;
using GarraTix;
using Teltano.FieldData;
using Teltano.GeoAPI;
using Teltano.GeoJson;
#if GARRATIX_CARDS
using Teltano.JD.Adapt;
#endif
using Teltano.Licensing;
#if GARRATIX_CARDS
using Teltano.JD;
#endif
using Teltano.Shapefile;
#if GARRATIX_CARDS
using GarraTix.Enums;
#endif
using Teltano.Utils;
using RestSharp;
using Teltano.JACTO;
using static Teltano.FieldData.Boundary;
using Teltano.IO;
using GarraTix.Models;
using Brands = GarraTix.Models.Brands;
using IO = Teltano.IO.IO;
using AGK_Translation_Loader;
using Teltano.STARA;
#if GARRATIX_CARDS
using Teltano.PrecisionPlanting;
#endif

namespace GarraTix
{
    internal class TAP
    {
        /// <summary>
        /// Target EPSG for downloaded layers. It stays 0 when the constructor gets a non-positive
        /// value, and the coordinate check may replace it.
        /// </summary>
        internal int    EPSG_OUT;
        private  string CLIENTE;
        private  string FAZENDA;
        private  string TALHAO;

        /// <summary>
        /// Holds the last error caught by any method here. Several methods set it and rethrow, and
        /// some only set it.
        /// </summary>
        internal Exception exception = null;

        internal List<string> LCurvesNames = new List<string>();

        internal bool _ipts = false;

        private GarraTix.Models.Serializer serializer = new GarraTix.Models.Serializer();

        /// <summary>
        /// Both clients are static, so every TAP instance shares one sign-in.
        /// </summary>
        internal static ApiClient _apiClientAuth;

        internal string orgId = null;

        internal static ApiClient _apiClient;
        internal List<GarraTix.TAPModels.Client> _LClients = null;

        internal EXPORT _form = null;

        public enum ObjectType
        {
            NONE,
            BOUNDARIES,
            OBSTACLES,
            WAYLINES,
            FLAGS,
            TASKS
        }

        /// <summary>
        /// Always configures the production environment.
        /// </summary>
        public TAP(int EPSG_PROJ)
        {
            if (EPSG_PROJ > 0) this.EPSG_OUT = EPSG_PROJ;

            EnvType envType;
            envType = EnvType.PROD;

            SetApiConfig(envType);
        }

        /// <summary>
        /// Writes only static settings. The shared defaults are set first, and then the switch
        /// overwrites the environment-specific ones. An EnvType outside these cases keeps the
        /// defaults and any base URLs set earlier.
        /// </summary>
        public void SetApiConfig(GarraTix.OAuth2.EnvType apiType = GarraTix.OAuth2.EnvType.PROD)
        {
            ApiCredentials._appName = "TELTANO <-> TAP";
            ApiURLs._authorizeUrl = "/authorize";
            ApiURLs._tokenUrl = "/oauth/token";
            ApiURLs._logoutUrl = "/logout";
            ApiURLs._fieldDetailsVisualization = "/overview/fields/details";
            ApiURLs._clients = "/cff";
            ApiURLs._guidances = "/waylines";
            ApiURLs._boundaries = "/fields";
            ApiURLs._flags = "/obstacles";
            ApiURLs._fieldOperations = "/tasks";
            ApiURLs._fileUpload = "/upload";
            ApiCredentials._clientId = "YOUR_DEV_CLIENT_ID";
            ApiCredentials._clientSecret = "";
            ApiCredentials._response_type = "code";
            ApiCredentials._URL_Callback = "http://localhost:8080";
            ApiCredentials._scope = "openid profile email app_metadata offline_access";
            ApiCredentials._audience = "https://ta-gamete-api-dev.azure-api.net";
            ApiCredentials._state = "teltano-connect";

            switch (apiType)
            {
                case EnvType.PROD:
                    {
                        ApiCredentials._regPath = "HKEY_CURRENT_USER\\Teltano\\TAP-API";
                        ApiCredentials._clientId = "YOUR_PROD_CLIENT_ID";
                        ApiCredentials._audience = "https://tap-api.topconagriculture.com";
                        ApiURLs._basePlatformUrl = "https://tap-fields.topconagriculture.com";
                        ApiURLs._baseApi = "https://tap-api.topconagriculture.com/agrocad-integration/v1";
                        ApiURLs._baseAuth = "https://auth.topconagriculture.com";
                        ApiURLs._enablePartner = "https://tap-account.topconagriculture.com/integrations";
                        break;
                    }
                case EnvType.DEV:
                    {
                        ApiCredentials._regPath = "HKEY_CURRENT_USER\\Teltano\\TAP-API-DEV";
                        ApiCredentials._clientId = "YOUR_DEV_CLIENT_ID";
                        ApiCredentials._audience = "https://ta-gamete-api-dev.azure-api.net";
                        ApiURLs._basePlatformUrl = "https://tap-dev-fields.topconagriculture.com";
                        ApiURLs._baseApi = "https://tap-dev-api.topconagriculture.com/agrocad-integration/v1";
                        ApiURLs._baseAuth = "https://ta-gamete-dev.auth0.com"; // Dev = https://ta-gamete-dev.auth0.com Prod = https://auth.topconagriculture.com
                        ApiURLs._enablePartner = "https://tap-dev-account.topconagriculture.com/integrations";
                        break;
                    }
                case EnvType.STG:
                    {
                        ApiCredentials._regPath = "HKEY_CURRENT_USER\\Teltano\\TAP-API-BETA";
                        ApiCredentials._clientId = "YOUR_STG_CLIENT_ID";
                        ApiCredentials._audience = "https://ta-gamete-api-beta.azure-api.net";
                        ApiURLs._basePlatformUrl = "https://tap-beta-fields.topconagriculture.com";
                        ApiURLs._baseApi = "https://tap-beta-api.topconagriculture.com/agrocad-integration/v1";
                        ApiURLs._baseAuth = "https://ta-gamete-beta.auth0.com";
                        ApiURLs._enablePartner = "https://tap-beta-account.topconagriculture.com/integrations";
                        break;
                    }
            }
            // As bases fixas dão lugar às da configuração (tap.txt), quando ela existe
            ApiURLs.LerConfiguracao();

            // response_mode=query asks the authorization server to return the code in the callback
            // URL's query string.
            ApiCredentials._AuthAdditionalParams = new Dictionary<string, string>() {
                { "response_mode", "query" },
                { "auth0Client", "eyJuYW1lIjoiYXV0aDAtc3BhLWpzIiwidmVyc2lvbiI6IjEuMTMuMyJ9" },
            };
        }

        /// <summary>
        /// The auth client is created before sign-in. A null credential clears both static clients,
        /// so later API calls have no client.
        /// </summary>
        public async Task Connect()
        {
            try
            {
                _apiClientAuth = GarraTix.OAuth2.ApiCredentials.apiClientAuth = new GarraTix.OAuth2.ApiClient(new GarraTix.OAuth2.ApiCredentials(), ApiURLs._baseAuth);
                
                var cred = GarraTix.OAuth2.ApiCredentials._apiCredentials;
                cred = await GarraTix.OAuth2.ApiCredentials.AutenticaAsync();

                if (cred == null)
                {
                    _apiClient = null;
                    _apiClientAuth = null;
                }
                else
                    _apiClient = GarraTix.OAuth2.ApiCredentials.apiClient = new GarraTix.OAuth2.ApiClient(cred, ApiURLs._baseApi);
            }

            catch (Exception error)
            {
                // On an Unauthorized inner error, the stored credential is cleared and the whole
                // sign-in runs again, awaited until it ends. Other errors are stored and
                // rethrown.
                if (error.InnerException?.Message == "Request failed with status code Unauthorized")
                {
                    GarraTix.OAuth2.ApiCredentials.Credencial_Limpar();
                    await Connect();
                }
                else
                {
                    this.exception = error; 
                    throw error;
                }
            }
        }

        /// <summary>
        /// Dispatches on the simple type name. Only "Clients" is handled, and every other T returns
        /// null.
        /// </summary>
        public async Task<object> GetResource<T>(string orgId, string objId = null)

        {
            string className = typeof(T).Name;

            switch (className)
            {
                case "Clients":
                    _LClients = (await GetAllClients(orgId));
                    // The cache is kept sorted by client name. A null result from the request
                    // leaves it null.
                    return (this._LClients = _LClients?.OrderBy(x => x.Name)?.ToList());

            }
            return null;
        }

        /// <summary>
        /// Resolves a local field to the platform field by client, farm and field name, compared
        /// case-insensitively with the invariant culture. When names repeat, the first match at
        /// each level wins. Returns null as soon as one level is missing.
        /// </summary>
        private TAPModels.Field ManageCFT(Teltano.FieldData.Field cField, bool refresh = false)
        {
            // The cached list is loaded when it is empty or a refresh is asked for. This blocks
            // the caller until the request finishes.
            if (_LClients == null || _LClients?.Count == 0 || refresh)
            {
                this.GetResource<Clients>(orgId).ConfigureAwait(false).GetAwaiter().GetResult();
            }

            GarraTix.TAPModels.Field fieldRT = null;

            try
            {
                string CLIENTE = cField.ClientName; string FAZENDA = cField.FarmName; string TALHAO = cField.FieldName;

                //Get Client
                var Client = _LClients?.Find(x => String.Equals(x.Name, CLIENTE, StringComparison.InvariantCultureIgnoreCase));
                if (Client == null) return null;

                //Get Farm
                var Farm = Client?.Farms?.Find(x => String.Equals(x.Name, FAZENDA, StringComparison.InvariantCultureIgnoreCase));
                if (Farm == null) return null;

                //Get Field
                fieldRT = Farm?.Fields?.Find(x => String.Equals(x.Name, TALHAO, StringComparison.InvariantCultureIgnoreCase));
                if (fieldRT == null) return null;

            }
            catch (Exception e)
            {
                throw e;
            }

            return fieldRT;
        }

        private void UpdateStatusBar(string text)
        {
            if (_form != null)
                _form.UpdateStatusBar(I18n.TXT("@Uploading") + ": " + text);
        }


        /// <summary>
        /// Uploads each field in a fixed order: boundaries, then guidance lines, then flags.
        /// Boundaries go first because they are the only upload that works for a field not yet on
        /// the platform, and the field's Id is needed for the others. Returns true only when no
        /// upload failed. An exception is stored in exception and the method returns
        /// false.
        /// </summary>
        internal bool EXPORT(List<Teltano.FieldData.Field> LFields, bool ipts = false, exportFormat format = exportFormat.SHP, EXPORT form = null)
        {
            bool ret = false;

            _ipts = ipts;

            _form = form;

            // When no form is passed, an open window named "EXPORT" is used so status messages
            // still appear.
            if (form == null && Application.OpenForms["EXPORT"] != null)
            {
                _form = (EXPORT)Application.OpenForms["EXPORT"];
            }

            // Holds only the first field Id that had a successful upload, so with several fields
            // the browser opens that one.
            string ID_TALHAO = string.Empty;

            List<string> erros = new List<string>();
            List<string> sucessos = new List<string>();

            try
            {
                foreach (var cField in LFields)
                {
                    //boundaries
                    var Blist = (from x in cField.Boundaries
                                 where x.Type == BoundaryType.Boundary
                                 select x).ToList();

                    bool success = false;
                    TALHAO = cField.FieldName;

                    //Get Talhao
                    var talhao_TAP = this.ManageCFT(cField);

                    // A field that is unknown on the platform and has no boundary cannot be
                    // created, so it is reported and skipped.
                    if (talhao_TAP == null && Blist.Count == 0)
                    {
                        MessageBox.Show("[" + cField.ClientName + "]-[" + cField.FarmName + "]-[" + cField.FieldName + "]\n\n" + I18n.TXT("@TAP_SEM_LIMITE"), "SynoRel", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        continue;
                    }

                    //POST BOUNDARIES
                    if (Blist.Any())
                    {
                        // This copy carries all of the field's boundaries, not only the
                        // BoundaryType.Boundary ones counted in Blist.
                        Teltano.FieldData.Field bEXPORT = new Teltano.FieldData.Field
                        {
                            ClientName = cField.ClientName,
                            FarmName = cField.FarmName,
                            FieldName = cField.FieldName,
                            Boundaries = cField.Boundaries,
                        };

                        // Export to SHP            
                        string strHMSHPFile = System.IO.Path.GetTempFileName();
                        string filename = System.IO.Path.GetFileNameWithoutExtension(strHMSHPFile);
                        string Bzip_folder = string.Empty;

                        switch (format)
                        {
                            case exportFormat.SHP:
                                {
                                    Bzip_folder = System.IO.Path.Combine(System.IO.Directory.GetParent(strHMSHPFile).FullName, filename);
                                    // Both EPSG arguments are 4326, the same system the downloads
                                    // are read with.
                                    SHP_EXPORT shp_export = new SHP_EXPORT(Bzip_folder, 4326, 4326, GarraTix.Models.Brands.Name.TOPCON_TAP_API, false, true, true, true);
                                    ret = shp_export.ExportSHP(bEXPORT);

                                    var zipFile = Path.Combine(Bzip_folder, "Boundary.zip");

                                    if (ret)
                                    {
                                        // The file list is taken before the zip is created, so the
                                        // zip never contains itself.
                                        ZIP.CreateZipFile(zipFile, Directory.GetFiles(Bzip_folder));

                                        if (File.Exists(zipFile))
                                        {
                                            // Boundaries are posted to the field upload endpoint
                                            // without a field id, so this path runs even when
                                            // talhao_TAP is null.
                                            success = UploadFile(null, null, null, zipFile, ObjectType.BOUNDARIES).ConfigureAwait(false).GetAwaiter().GetResult();

                                            var sucesMessage = $"[{TALHAO}]: {I18n.TXT("@BOUNDARIES")}";
                                            this.UpdateStatusBar(sucesMessage);

                                            if (success)
                                            {
                                                sucessos.Add(sucesMessage);
                                                // For a field that was new on the platform, the
                                                // client list is reloaded so the guidance and flag
                                                // uploads below get its Id. If it still cannot be
                                                // found, those uploads are skipped.
                                                if (talhao_TAP == null) talhao_TAP = ManageCFT(cField, true);
                                                
                                                if(string.IsNullOrEmpty(ID_TALHAO)) ID_TALHAO = talhao_TAP?.Id;

                                            }
                                            else { erros.Add(sucesMessage); }
                                        }
                                    }
                                    else { erros.Add($"[{TALHAO}]: {I18n.TXT("@BOUNDARIES")}"); }
                                    break;
                                }
                        }

                        File.Delete(strHMSHPFile);
                        if (Directory.Exists(Bzip_folder)) Teltano.IO.IO.DeleteFolderRecursively2(Bzip_folder);
                    }

                    //POST WAYLINES
                    if ((cField.Adaptives.Count > 0 || cField.ABLines.Count > 0 || cField.ABCurves.Count > 0) && talhao_TAP != null)
                    {
                        Teltano.FieldData.Field wlEXPORT = new Teltano.FieldData.Field
                        {
                            ClientName = cField.ClientName,
                            FarmName = cField.FarmName,
                            FieldName = cField.FieldName,
                            Adaptives = cField.Adaptives,
                            ABCurves = cField.ABCurves,
                            ABLines = cField.ABLines,
                        };

                        // Export to SHP            
                        string strHMSHPFile = System.IO.Path.GetTempFileName();
                        string filename = System.IO.Path.GetFileNameWithoutExtension(strHMSHPFile);
                        string WLzip_folder = string.Empty;

                        switch (format)
                        {
                            case exportFormat.SHP:
                                {
                                    WLzip_folder = System.IO.Path.Combine(System.IO.Directory.GetParent(strHMSHPFile).FullName, filename);
                                    SHP_EXPORT shp_export = new SHP_EXPORT(WLzip_folder, 4326, 4326, GarraTix.Models.Brands.Name.TOPCON_TAP_API, false, true, true, true);
                                    ret = shp_export.ExportSHP(wlEXPORT);

                                    if (ret)
                                    {
                                        //one upload per line
                                        string[] shpNames = Directory.GetFiles(WLzip_folder, "*.shp");
                                        foreach (var shp in shpNames)
                                        {
                                            string lineName = System.IO.Path.GetFileNameWithoutExtension(shp);
                                            var lineFiles = Directory.GetFiles(WLzip_folder, "*" + lineName + ".*")
                                                .Where(f => string.Equals(Path.GetFileNameWithoutExtension(f), lineName, StringComparison.OrdinalIgnoreCase))
                                                .ToArray();
                                            var _zipFile = Path.Combine(WLzip_folder, lineName + ".zip");
                                            ZIP.CreateZipFile(_zipFile, lineFiles);

                                            if (File.Exists(_zipFile))
                                            {
                                                // success is overwritten by each upload, so after
                                                // the loop it reflects only the last one.
                                                success = UploadFile(null, talhao_TAP.Id, null, _zipFile, ObjectType.WAYLINES).ConfigureAwait(false).GetAwaiter().GetResult();

                                                var sucesMessage = $"[{TALHAO}]: {lineName}";
                                                this.UpdateStatusBar(sucesMessage);

                                                if (success)
                                                {
                                                    sucessos.Add(sucesMessage);
                                                    if (string.IsNullOrEmpty(ID_TALHAO)) ID_TALHAO = talhao_TAP?.Id;
                                                }
                                                else { erros.Add(sucesMessage); }
                                            }
                                        }
                                    }
                                    else { erros.Add($"[{TALHAO}]"); }
                                    break;
                                }
                        }

                        File.Delete(strHMSHPFile);
                        if (Directory.Exists(WLzip_folder)) Teltano.IO.IO.DeleteFolderRecursively2(WLzip_folder);
                    }

                    //POST FLAGS
                    if (cField.Flags.Count > 0 && talhao_TAP != null)
                    {
                        // Flags are grouped by name, and each group is exported and uploaded as
                        // its own zip named after the group key.
                        var Flags_by_Type = (from x in cField.Flags group x by x.Name into g select g).ToList();

                        foreach (var flag_Item in Flags_by_Type)
                        {
                            Teltano.FieldData.Field flagEXPORT = new Teltano.FieldData.Field
                            {
                                ClientName = cField.ClientName,
                                FarmName = cField.FarmName,
                                FieldName = cField.FieldName,
                                Flags = flag_Item.ToList()
                            };

                            // Export to SHP            
                            string flagFile = System.IO.Path.GetTempFileName();
                            string filename = System.IO.Path.GetFileNameWithoutExtension(flagFile);
                            string flagZip = string.Empty;

                            switch (format)
                            {
                                case exportFormat.SHP:
                                    {
                                        flagZip = System.IO.Path.Combine(System.IO.Directory.GetParent(flagFile).FullName, filename);
                                        SHP_EXPORT shp_export = new SHP_EXPORT(flagZip, 4326, 4326, GarraTix.Models.Brands.Name.TOPCON_TAP_API, false, true, true, true);
                                        ret = shp_export.ExportSHP(flagEXPORT);

                                        if (ret)
                                        {
                                            string[] shpNames = Directory.GetFiles(flagZip, "*.shp");
                                            foreach (var shp in shpNames)
                                            {
                                                var flagName = System.IO.Path.GetFileNameWithoutExtension(shp);

                                                var lineFiles = Directory.GetFiles(flagZip, "*" + flagName + ".*");
                                                var _zipFile = Path.Combine(flagZip, flag_Item.Key + ".zip");
                                                ZIP.CreateZipFile(_zipFile, lineFiles);

                                                if (File.Exists(_zipFile))
                                                {
                                                    success = UploadFile(null, talhao_TAP.Id, null, _zipFile, ObjectType.FLAGS).ConfigureAwait(false).GetAwaiter().GetResult();
                                                    // The zip is removed right after its upload, and the
                                                    // whole temporary folder is removed once the group
                                                    // is done.
                                                    File.Delete(_zipFile);

                                                    var sucesMessage = $"[{TALHAO}]: {I18n.TXT("@FLAGS")} - {Path.GetFileNameWithoutExtension(_zipFile)}";
                                                    this.UpdateStatusBar(sucesMessage);

                                                    if (success)
                                                    {
                                                        sucessos.Add(sucesMessage);
                                                        if (string.IsNullOrEmpty(ID_TALHAO)) ID_TALHAO = talhao_TAP?.Id;
                                                    }
                                                    else { erros.Add(sucesMessage); }
                                                }
                                            }
                                            Teltano.IO.IO.DeleteFolderRecursively2(flagZip);
                                        }
                                        else { erros.Add($"[{TALHAO}]: {I18n.TXT("@FLAGS")} - {flag_Item.Key}"); }
                                        break;
                                    }
                            }

                            File.Delete(flagFile);
                        }
                    }
                }

                if (erros.Count == 0) ret = true;
                else
                if (erros.Count > 0)
                {
                    ret = false;
                    string msg = "Erro ao tentar enviar os seguintes itens:\n";
                    foreach (var erro in erros)
                        msg += "\n" + erro;

                    MessageBox.Show(msg, "SynoRel", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }

                // The browser opens whenever at least one upload succeeded, even if others failed.
                if (sucessos.Any())
                {
                    var url = string.Empty;
                    // Example: Id "55" opens the field details page ending in
                    // "/overview/fields/details/55". Without an Id, the overview page opens.
                    if (!string.IsNullOrEmpty(ID_TALHAO)) url = ApiURLs._basePlatformUrl + ApiURLs._fieldDetailsVisualization + "/" + ID_TALHAO;
                    else url = ApiURLs._basePlatformUrl + ApiURLs._fieldDetailsVisualization;

                    Teltano.Utils.TeltanoIO.OpenURL(url);
                }
            }
            catch (Exception e)
            {
                this.exception = e;
                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// Fails first when the licence is not authorized. Boundary and Flag content are matched by
        /// a substring of the full type name, GuidanceLine and FieldOperation by the exact type
        /// name. Any other type, or null content, returns false with an empty point set.
        /// </summary>
        internal (bool retorno, Featureset fs) ExtraiDados(object fieldContent, string item, string CLIENTE, string FAZENDA, string TALHAO, object FIELD)
        {
            if (!Licensing.authorized)
                throw LicenseProvider.exception;

            Featureset fsRET = new Teltano.GeoAPI.Featureset(GeometryType.Point);

            bool retorno = false;
            if (fieldContent == null) return (retorno, fsRET);

            // These names are kept on the instance because the Extrai methods use them for the
            // output folder and the AGKID.
            this.CLIENTE = CLIENTE; this.FAZENDA = FAZENDA; this.TALHAO = TALHAO;

            var _typeSTR = fieldContent.GetType();

            //Boundary?
            var talhao = (TAPModels.Field)FIELD;

            if (_typeSTR.FullName.Contains("TAPModels.Boundary"))
            {
                (retorno, fsRET) = ExtraiBoundaries(fieldContent, talhao.Id).ConfigureAwait(false).GetAwaiter().GetResult();
                GC.Collect();
                return (retorno, fsRET);                
            }            
            else
            if (_typeSTR.FullName.Contains("TAPModels.Flag"))
            {
                (retorno, fsRET) = ExtraiFlags(fieldContent, talhao.Id).ConfigureAwait(false).GetAwaiter().GetResult();
                GC.Collect();
                return (retorno, fsRET);
            }
            else
            if (_typeSTR.Name == "GuidanceLine")
            {
                (retorno, fsRET) = ExtraiGuidance(fieldContent, talhao.Id).ConfigureAwait(false).GetAwaiter().GetResult();
                GC.Collect();
                return (retorno, fsRET);
            }
            else
            if (_typeSTR.Name == "FieldOperation")
            {
                (retorno, fsRET) = ExtraiTask(fieldContent, talhao.Id).ConfigureAwait(false).GetAwaiter().GetResult();
                GC.Collect();
                return (retorno, fsRET);
            }

            return (retorno, fsRET);
        }

        private async Task<(bool, Featureset)> ExtraiBoundaries(object item, string fieldId)
        {
            Featureset fs = new Teltano.GeoAPI.Featureset(GeometryType.Point);
            fs.EPSG = this.EPSG_OUT;
            bool sucess = false;

            var ret = await this.DownloadSHP(this.orgId, fieldId, ObjectType.BOUNDARIES);

            // A failed download returns a null feature set, not the empty one created above.
            if (ret == null) return (sucess, null);

            string shpFile = string.Empty;

            (sucess, shpFile) = ZIP.Save_zip_bytes_unzip_and_move_contents_to_folder(ret, TeltanoIO._DadosPath, this.CLIENTE, this.FAZENDA, this.TALHAO, GarraTix.Models.TRIMBLE.NomeAmigavel("Boundary"));

            if (sucess)
            {
                List<double> first_point = Reader.ReadSHPFirstCoordinate(shpFile);

                if (!IMPORT._CS_CHECKED)
                {
                    bool CSCHECK = false;
                    (CSCHECK, this.EPSG_OUT) = IMPORT.CS_CHECK(first_point[1], first_point[0], this.EPSG_OUT);
                    if (!CSCHECK) return (false, fs);
                    fs.EPSG = this.EPSG_OUT;
                }

                fs = Teltano.Shapefile.Reader.ReadSHPNoAutoFix(shpFile, 4326, 4326);
                Teltano.GeoAPI.CS_Convertion.Reproject(fs, 4326, EPSG_OUT);

                sucess = true;

                string AGKID = Teltano.Utils.Database.CreateAGKID(this.CLIENTE, this.FAZENDA, this.TALHAO, "00", "BEX", I18n.TXT("@Adapt_obj_BoundaryExt"));
                // Every boundary feature gets the same AGKID, with group "00" and type "BEX".
                foreach (Feature ft in fs.Features)
                {
                    ft.Attributes.Add(new Teltano.GeoAPI.Attribute("AGKID", AGKID));
                }
            }

            return (sucess, fs);
        }

        private async Task<(bool, Featureset)> ExtraiFlags(object item, string fieldId)
        {
            Featureset fs = new Teltano.GeoAPI.Featureset(GeometryType.Point);
            fs.EPSG = this.EPSG_OUT;
            bool sucess = false;

            var ret = await this.DownloadSHP(this.orgId, fieldId, ObjectType.FLAGS);

            if (ret == null) return (sucess, null);

            string shpFile = string.Empty;

            (sucess, shpFile) = ZIP.Save_zip_bytes_and_unzip(ret);

            if (sucess)
            {
                List<double> first_point = Reader.ReadSHPFirstCoordinate(shpFile);

                if (!IMPORT._CS_CHECKED)
                {
                    bool CSCHECK = false;
                    (CSCHECK, this.EPSG_OUT) = IMPORT.CS_CHECK(first_point[1], first_point[0], this.EPSG_OUT);
                    if (!CSCHECK) return (false, fs);
                    fs.EPSG = this.EPSG_OUT;
                }

                fs = Teltano.Shapefile.Reader.ReadSHPNoAutoFix(shpFile, 4326, 4326);
                Teltano.GeoAPI.CS_Convertion.Reproject(fs, 4326, EPSG_OUT);

                sucess = true;

                int attPos = -1;

                foreach (Feature ft in fs.Features)
                {
                    // Without a name column, every flag gets the same AGKID built from the
                    // "@FLAGS" text.
                    string objName = I18n.TXT("@FLAGS");
                    // The name column is looked up once, on the first feature, and its position is
                    // reused for every feature. A column named "des" or "name" in any case
                    // qualifies, and when both exist the later one wins.
                    if (attPos == -1)
                    {
                        var LAtts = ft.Attributes.GetAttributesNames();
                        for (int i = 0; i < LAtts.Count; i++)
                        {
                            string att = LAtts[i];
                            if (att.ToLowerInvariant() == "des" || att.ToLowerInvariant() == "name") attPos = i;
                        }
                    }
                    if (attPos != -1)
                    {
                        // Any ".zip" text is removed from the name so the AGKID and the stored
                        // attribute hold the bare flag name.
                        ft.Attributes[attPos].Value = ft.Attributes[attPos].Value.ToString().Replace(".zip", "");
                        objName = ft.Attributes[attPos].Value.ToString().Replace(".zip", "");
                    }

                    string AGKID = Teltano.Utils.Database.CreateAGKID(this.CLIENTE, this.FAZENDA, this.TALHAO, "00", "FLG", objName);

                    ft.Attributes.Add(new Teltano.GeoAPI.Attribute("AGKID", AGKID));
                }

                Teltano.IO.IO.DeleteFolderRecursively2(Path.GetDirectoryName(shpFile), true);
            }

            return (sucess, fs);
        }

        private async Task<(bool, Featureset)> ExtraiGuidance(object item, string fieldId)
        {
            Featureset fs = new Teltano.GeoAPI.Featureset(GeometryType.LineString);
            fs.EPSG = this.EPSG_OUT;
            bool sucess = false;

            GarraTix.TAPModels.GuidanceLine guidanceLine = (GarraTix.TAPModels.GuidanceLine)item;

            var ret = await this.DownloadSHP(this.orgId, guidanceLine.Id, ObjectType.WAYLINES);

            if (ret == null) return (sucess, null);

            string shpFile = string.Empty;

            try
            {
                (sucess, shpFile) = ZIP.Save_zip_bytes_and_unzip(ret);

                if (sucess)
                {
                    List<double> first_point = Reader.ReadSHPFirstCoordinate(shpFile);

                    if (!IMPORT._CS_CHECKED)
                    {
                        bool CSCHECK = false;
                        (CSCHECK, this.EPSG_OUT) = IMPORT.CS_CHECK(first_point[1], first_point[0], this.EPSG_OUT);
                        if (!CSCHECK) return (false, fs);
                        fs.EPSG = this.EPSG_OUT;
                    }

                    fs = Teltano.Shapefile.Reader.ReadSHPNoAutoFix(shpFile, 4326, 4326);
                    Teltano.GeoAPI.CS_Convertion.Reproject(fs, 4326, EPSG_OUT);

                    sucess = true;

                    //Hard setting the names

                    switch (guidanceLine.GuidanceType)
                    {
                        case "AB":

                            string objName = guidanceLine.Name;

                            string AGKID = Teltano.Utils.Database.CreateAGKID(this.CLIENTE, this.FAZENDA, this.TALHAO, "00", "LAB", objName);

                            foreach (Feature ft in fs.Features)
                            {
                                ft.Attributes.Add(new Teltano.GeoAPI.Attribute("AGKID", AGKID));
                            }
                            break;

                        case "Spiral":
                        case "Curve":

                            string CurveName = guidanceLine.Name;

                            // AGKID and objName are declared in the AB section. A switch body is
                            // one scope, so this section reuses the variable but must assign it
                            // before use.
                            AGKID = Teltano.Utils.Database.CreateAGKID(this.CLIENTE, this.FAZENDA, this.TALHAO, "00", "CAB", CurveName);

                            foreach (Feature ft in fs.Features)
                            {
                                ft.Attributes.Add(new Teltano.GeoAPI.Attribute("AGKID", AGKID));
                            }
                            break;

                        case "MultiLine":

                            string AdaptiveName = guidanceLine.Name;
                            (var LFields, var grupo) = AdaptiveCurveExtension.ExtractAdaptiveGroupNumber(null, this.CLIENTE, this.FAZENDA, this.TALHAO, AdaptiveName);

                            AGKID = Teltano.Utils.Database.CreateAGKID(this.CLIENTE, this.FAZENDA, this.TALHAO, grupo, "ADA", AdaptiveName);

                            foreach (Feature ft in fs.Features)
                            {
                                ft.Attributes.Add(new Teltano.GeoAPI.Attribute("AGKID", AGKID));
                            }
                            break;
                    }

                    Teltano.IO.IO.DeleteFolderRecursively2(Path.GetDirectoryName(shpFile), true);
                }
            }
            catch (Exception e)
            {
                // Exceptions here are stored in exception and not rethrown. The caller gets the
                // flag and feature set as they were when the failure happened.
                this.exception = e;
            }


            return (sucess, fs);
        }

        private async Task<(bool, Featureset)> ExtraiTask(object item, string fieldId)
        {
            Featureset fs = new Teltano.GeoAPI.Featureset(GeometryType.Point);
            fs.EPSG = this.EPSG_OUT;
            bool sucess = false;

            GarraTix.TAPModels.FieldOperation task = (GarraTix.TAPModels.FieldOperation)item;
            var ret = await this.DownloadSHP(this.orgId, task.Id, ObjectType.TASKS);
            if (ret == null) return (sucess, null);

            string shpFile = string.Empty;

            (sucess, shpFile) = ZIP.Save_zip_bytes_and_unzip(ret);

            if (sucess)
            {
                List<double> first_point = Reader.ReadSHPFirstCoordinate(shpFile);

                if (!IMPORT._CS_CHECKED)
                {
                    bool CSCHECK = false;
                    (CSCHECK, this.EPSG_OUT) = IMPORT.CS_CHECK(first_point[1], first_point[0], this.EPSG_OUT);
                    if (!CSCHECK) return (false, fs);
                    fs.EPSG = this.EPSG_OUT;
                }

                fs = Teltano.Shapefile.Reader.ReadSHPNoAutoFix(shpFile, 4326, 4326);
                Teltano.GeoAPI.CS_Convertion.Reproject(fs, 4326, EPSG_OUT);

                // Task features get no AGKID, and the unzipped folder is removed right after
                // reading.
                sucess = true;
                Teltano.IO.IO.DeleteFolderRecursively2(Path.GetDirectoryName(shpFile), true);
            }

            return (sucess, fs);
        }

        #region API

        public async Task<List<Client>> GetAllClients(string orgId)
        {
            GarraTix.OAuth2.ApiCredentials.CheckToken();

            string token = "0";

            List<Client> LRET = new List<Client>();

            string endpoint = string.Empty;
            // Example: orgId "42" gives "/42/cff". An empty orgId gives "/cff".
            if (string.IsNullOrEmpty(orgId))
                endpoint += ApiURLs._clients;
            else
                endpoint += $"/{orgId}{ApiURLs._clients}";

            RestRequest request = null;

            try
            {
                if (token == "0")
                    request = new RestRequest(endpoint, Method.Get);
                else
                    request = new RestRequest("/resources/" + orgId + endpoint + "?bookmark=" + token, Method.Get);

                var response = TAP._apiClient.client.ExecuteGetAsync(request).Result;

                if (response.IsSuccessful)
                {
                    string jsonContent = response?.Content;
                    // An empty body returns an empty list. A non-success status throws with the
                    // response body as the message.
                    if (!string.IsNullOrEmpty(jsonContent))
                    {
                        LRET = serializer.Deserialize<List<Client>>(jsonContent);
                    }
                }
                else
                {
                    throw new Exception(response.Content, response.ErrorException);
                }
            }
            catch (Exception e)
            {
                this.exception = e;
                throw exception;
            }
            return LRET;
        }

        public async Task<byte[]> DownloadSHP(string orgId, string fieldId, ObjectType type = ObjectType.NONE)
        {
            // Returns null without any request when the id is null or empty, or when type is NONE.
            if (string.IsNullOrEmpty(fieldId) || type == ObjectType.NONE) return null;
            GarraTix.OAuth2.ApiCredentials.CheckToken();

            string endpoint = string.Empty;

            switch (type)
            {
                case ObjectType.BOUNDARIES:
                    endpoint += ApiURLs._boundaries;
                    break;

                case ObjectType.OBSTACLES:
                    endpoint += ApiURLs._obstacles;
                    break;

                case ObjectType.WAYLINES:
                    endpoint += ApiURLs._guidances;
                    break;

                case ObjectType.FLAGS:
                    endpoint += ApiURLs._flags;
                    break;

                case ObjectType.TASKS:
                    endpoint += ApiURLs._fieldOperations;
                    break;
            }

            // Example: BOUNDARIES with fieldId "123" gives "/fields/123"; WAYLINES with "9" gives
            // "/waylines/9".
            endpoint += $"/{fieldId}";

            try
            {
                var request = new RestRequest(endpoint, Method.Get);
                var response = TAP._apiClient.client.DownloadDataAsync(request).Result;

                // A body of 50 bytes or fewer is treated as no data and gives null, the same as a
                // missing file.
                if (response != null && response.Length > 50)
                {
                    return response;
                }
                return null;
            }
            catch (Exception e)
            {
                if (e.InnerException != null) this.exception = e.InnerException; else this.exception = e;
                throw exception;
            }
        }

        /// <summary>
        /// Posts the name as a form parameter. Returns true only on 200, returns false for an empty
        /// name without a request, and rethrows errors after storing the inner exception when there
        /// is one.
        /// </summary>
        private async Task<bool> CreateClient(string clientName, string orgId = null)
        {
            if (string.IsNullOrEmpty(clientName)) return false;
            GarraTix.OAuth2.ApiCredentials.CheckToken();

            string endpoint = "/client";
            try
            {
                var request = new RestRequest(endpoint, Method.Post);
                request.AddParameter("clientName", clientName);

                var response = _apiClient.client.ExecuteAsync(request).Result;

                if (response != null && response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    return true;
                }
            }
            catch (Exception e)
            {
                if (e.InnerException != null) this.exception = e.InnerException; else this.exception = e;
                throw exception;
            }
            return false;
        }

        /// <summary>
        /// Returns false without a request when either the farm name or the client id is empty.
        /// Returns true only on 200.
        /// </summary>
        private async Task<bool> CreateFarm(string farmName, string clientId, string orgId = null)
        {
            if (string.IsNullOrEmpty(farmName) || string.IsNullOrEmpty(clientId)) return false;
            GarraTix.OAuth2.ApiCredentials.CheckToken();

            string endpoint = "/clients/" + clientId + "/farm";
            try
            {
                var request = new RestRequest(endpoint, Method.Post);
                request.AddParameter("farmName", farmName);

                var response = _apiClient.client.ExecuteAsync(request).Result;

                if (response != null && response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    return true;
                }
            }
            catch (Exception e)
            {
                if (e.InnerException != null) this.exception = e.InnerException; else this.exception = e;
                throw exception;
            }
            return false;
        }

        private async Task<bool> UploadFile(
        string orgId = null,
        string fieldId = null,
        Stream fileStream = null,
        string filePath = null,
        ObjectType type = ObjectType.NONE)
        {
            // Needs a type other than NONE and either a stream or a path.
            if (type == ObjectType.NONE || (fileStream == null && filePath == null))
                return false;
            GarraTix.OAuth2.ApiCredentials.CheckToken();

            string endpoint = string.Empty;

            // Endpoints built here: BOUNDARIES gives "/field/upload"; WAYLINES with id "7" gives
            // "/field/7/waylines/upload"; FLAGS with id "7" gives "/fields/7/obstacles/upload";
            // TASKS gives "/tasks/upload".
            switch (type)
            {
                case ObjectType.BOUNDARIES:
                    endpoint += "/field";
                    break;

                case ObjectType.WAYLINES:
                    endpoint += "/field/" + fieldId;
                    endpoint += ApiURLs._guidances;
                    break;

                case ObjectType.FLAGS:
                    endpoint += "/fields/" + fieldId;
                    endpoint += ApiURLs._flags;
                    break;

                case ObjectType.TASKS:
                    endpoint += ApiURLs._fieldOperations;
                    break;
            }

            endpoint += ApiURLs._fileUpload;

            string contentType = "application/zip";

            try
            {
                RestRequest request = new RestRequest(endpoint, Method.Post);

                request.AlwaysMultipartFormData = true;
                // O arquivo vai no campo "file" do formulário; o tipo do conteúdo é o do zip
                request.AddFile("file", filePath, contentType);

                RestResponse response = _apiClient.client.ExecuteAsync(request).Result;
                // Only a 200 status counts as success. Any other status, including other 2xx
                // codes, returns false.
                if (response != null && response.StatusCode == System.Net.HttpStatusCode.OK) return true;
            }
            catch (Exception e)
            {
                if (e.InnerException != null) this.exception = e.InnerException; else this.exception = e;
                throw exception;
            }
            return false;
        }

        private async Task UploadFileHttpClient(
            string orgId = null,
            string fieldId = null,
            Stream fileStream = null,
            string filePath = null,
            ObjectType uploadType = ObjectType.NONE)
        {
            //Force bearer
            var token = ApiCredentials._apiCredentials.AccessToken;

            string endpoint = ApiURLs._baseApi;
            if (string.IsNullOrEmpty(orgId)) endpoint += $"/field/{fieldId}"; else endpoint += $"/{orgId}/field/{fieldId}";

            switch (uploadType)
            {
                case ObjectType.BOUNDARIES:
                    endpoint += ApiURLs._boundaries;
                    break;

                case ObjectType.OBSTACLES:
                    endpoint += ApiURLs._obstacles;
                    break;

                case ObjectType.WAYLINES:
                    endpoint += ApiURLs._guidances;
                    break;

                case ObjectType.TASKS:
                    endpoint += ApiURLs._fieldOperations;
                    break;
            }


            endpoint += ApiURLs._fileUpload;

            string fileName = Path.GetFileName(filePath);
            string contentType = "application/zip";

            // Create the HttpClient instance
            using (var client = new HttpClient())
            {
                // Set the base URL of the API
                string baseUrl = "http://localhost:8080/agrocad-integration/v1/waylines/upload";

                // Add the authorization header with the bearer token
                client.DefaultRequestHeaders.Add("Authorization", "Bearer YOUR_ACCESS_TOKEN");
                using (var content = new MultipartFormDataContent())
                {
                    content.Add(new StringContent("85700"), "fieldId");

                    // Create the file content
                    byte[] fileByteArray = System.IO.File.ReadAllBytes(filePath);
                    ByteArrayContent fileContent = new ByteArrayContent(fileByteArray);
                    fileContent.Headers.ContentType = System.Net.Http.Headers.MediaTypeHeaderValue.Parse("application/octet-stream");
                    content.Add(fileContent, "file", fileName);

                    // Send the POST request
                    HttpResponseMessage response = client.PostAsync(baseUrl, content).Result;

                    // Check the response
                    if (response.IsSuccessStatusCode)
                    {
                        Console.WriteLine("File uploaded successfully.");
                    }
                    else
                    {
                        Console.WriteLine("Failed to upload file.");
                    }
                }
            }
        }
        #endregion

    }
}
