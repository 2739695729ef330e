/*
 * A synchronous wrapper over the Trimble Ag REST API. Each public method builds a relative path
 * with Org and calls Send. Send issues the request against the base URL with the bearer token set
 * at construction, throws on a non-success status, and deserializes the JSON reply with the shared
 * settings. Results come back as completed tasks, so awaiting them never yields. Get calls read
 * one item or a whole collection of an organization, Create and Update calls send anonymous
 * objects as JSON, and Retire and Unretire calls post with no body.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Teltano.TRIMBLE.AgAPI.Models;
using File = Teltano.TRIMBLE.AgAPI.Models.File;

namespace Teltano.TRIMBLE.AgAPI
{
    /// <summary>
    /// Cliente REST da Trimble Ag: organizações e, por organização, clientes, fazendas, talhões e seus conteúdos
    /// </summary>
    public class ApiClient
    {
        private readonly HttpClient http = new HttpClient();
        /// <summary>
        /// Shared by all instances and used both to serialize request bodies and to read responses.
        /// Null properties are left out of the JSON sent, so unset values are simply absent.
        /// </summary>
        private static readonly JsonSerializerSettings settings = new JsonSerializerSettings { Converters = { new GeometryConverter() }, NullValueHandling = NullValueHandling.Ignore };

        public ApiClient(ApiCredentials credentials, string baseUrl)
        {
            http.BaseAddress = new Uri(baseUrl);
            // Null credentials or a missing access token give a client that sends no Authorization
            // header.
            if (credentials?.AccessToken != null)
                http.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", credentials.AccessToken);
        }

        /// <summary>
        /// A requisição corre fora da thread de quem chama e a tarefa volta já concluída: as janelas esperam
        /// por ela (GetAwaiter().GetResult()) na própria thread, sem deixar rodar continuações
        /// </summary>
        private Task<T> Send<T>(HttpMethod method, string path, object body = null)
        {
            var req = new HttpRequestMessage(method, path);
            // An HttpContent body, such as form data or raw file bytes, is sent as it is. Any
            // other non-null object is serialized to UTF-8 JSON, and null sends no body at all.
            if (body is HttpContent content) req.Content = content;
            else if (body != null) req.Content = new StringContent(JsonConvert.SerializeObject(body, settings), Encoding.UTF8, "application/json");
            HttpResponseMessage res = Task.Run(() => http.SendAsync(req)).GetAwaiter().GetResult();
            // The body is read before the status check so that a failure message can carry the
            // server's text.
            string text = Task.Run(() => res.Content.ReadAsStringAsync()).GetAwaiter().GetResult();
            // For example, a 404 with body "{}" throws "Request failed with status code NotFound:
            // {}", with an inner exception holding only the status.
            if (!res.IsSuccessStatusCode)
                throw new Exception("Request failed with status code " + res.StatusCode + ": " + text, new Exception("Request failed with status code " + res.StatusCode));
            return Task.FromResult(JsonConvert.DeserializeObject<T>(text, settings));
        }

        private static string Org(string orgId, string kind, string id = null, string action = null)
        {
            // Ids are escaped but the action is not. Org("o 1", "fields", "f/2", "retire") gives
            // "organizations/o%201/fields/f%2F2/retire". The path has no leading slash, so it
            // resolves relative to BaseAddress, which keeps the base path only when that ends with
            // "/".
            return "organizations/" + Uri.EscapeDataString(orgId) + "/" + kind + (id == null ? "" : "/" + Uri.EscapeDataString(id)) + (action == null ? "" : "/" + action);
        }

        /// <summary>
        /// Returns the raw JObject. The token request in ApiCredentials reads its fields by name
        /// from it.
        /// </summary>
        internal Task<JObject> PostForm(string path, Dictionary<string, string> form) => Send<JObject>(HttpMethod.Post, path, new FormUrlEncodedContent(form));

        /// <summary>
        /// Each list call returns the full collection of one kind for the organization, in one
        /// request.
        /// </summary>
        public Task<List<Organization>> GetAllOrganizations() => Send<List<Organization>>(HttpMethod.Get, "organizations");
        public Task<List<Client>> GetAllClients(string orgId) => Send<List<Client>>(HttpMethod.Get, Org(orgId, "clients"));
        public Task<List<Farm>> GetAllFarms(string orgId) => Send<List<Farm>>(HttpMethod.Get, Org(orgId, "farms"));
        public Task<List<Field>> GetAllFields(string orgId) => Send<List<Field>>(HttpMethod.Get, Org(orgId, "fields"));
        public Task<List<Boundary>> GetAllBoundaries(string orgId) => Send<List<Boundary>>(HttpMethod.Get, Org(orgId, "boundaries"));
        public Task<List<GuidanceLine>> GetAllGuidanceLines(string orgId) => Send<List<GuidanceLine>>(HttpMethod.Get, Org(orgId, "guidancelines"));
        public Task<List<Landmark>> GetAllLandmarks(string orgId) => Send<List<Landmark>>(HttpMethod.Get, Org(orgId, "landmarks"));
        public Task<List<CropZone>> GetAllCropZones(string orgId) => Send<List<CropZone>>(HttpMethod.Get, Org(orgId, "cropzones"));
        public Task<List<FieldOperation>> GetAllFieldOperations(string orgId) => Send<List<FieldOperation>>(HttpMethod.Get, Org(orgId, "fieldoperations"));
        public Task<List<File>> GetAllFiles(string orgId) => Send<List<File>>(HttpMethod.Get, Org(orgId, "files"));

        public Task<Landmark> GetLandmark(string orgId, string id) => Send<Landmark>(HttpMethod.Get, Org(orgId, "landmarks", id));
        public Task<Boundary> GetBoundary(string orgId, string id) => Send<Boundary>(HttpMethod.Get, Org(orgId, "boundaries", id));
        public Task<GuidanceLine> GetGuidanceLine(string orgId, string id) => Send<GuidanceLine>(HttpMethod.Get, Org(orgId, "guidancelines", id));
        /// <summary>
        /// Sensors and samples are sub-resources of the field operation with this id.
        /// </summary>
        public Task<List<SensorValue>> GetLayerSensors(string orgId, string id) => Send<List<SensorValue>>(HttpMethod.Get, Org(orgId, "fieldoperations", id, "sensors"));
        public Task<List<LayerSample>> GetLayerSamples(string orgId, string id) => Send<List<LayerSample>>(HttpMethod.Get, Org(orgId, "fieldoperations", id, "samples"));

        public Task<File> CreateFile(string orgId, FileDataType type, string path)
        {
            // The whole file is read into memory. Its name and the enum name of type go in the
            // query string, and the bytes are the body.
            var content = new ByteArrayContent(System.IO.File.ReadAllBytes(path));
            return Send<File>(HttpMethod.Post, Org(orgId, "files") + "?name=" + Uri.EscapeDataString(Path.GetFileName(path)) + "&type=" + type, content);
        }
        public Task<Result> CreateFarm(string orgId, string name, string clientId) => Send<Result>(HttpMethod.Post, Org(orgId, "farms"), new { Name = name, ClientId = clientId });
        public Task<Result> CreateField(string orgId, string name, string farmId, double area) => Send<Result>(HttpMethod.Post, Org(orgId, "fields"), new { Name = name, FarmId = farmId, Area = area });
        public Task<Result> CreateFieldBoundary(string orgId, string fieldId, string name, Polygon geometry) => Send<Result>(HttpMethod.Post, Org(orgId, "boundaries"), new { FieldId = fieldId, Name = name, Geometry = geometry });
        public Task<Result> CreateObstacle(string orgId, string fieldId, string name, Polygon geometry) => Send<Result>(HttpMethod.Post, Org(orgId, "landmarks"), new { FieldId = fieldId, Name = name, Geometry = geometry });
        public Task<Result> CreateAdaptiveCurve(string orgId, string fieldId, string name, LineString geometry) => Send<Result>(HttpMethod.Post, Org(orgId, "landmarks"), new { FieldId = fieldId, Name = name, Geometry = geometry });
        public Task<Result> CreateFlag(string orgId, string fieldId, string name, Point geometry) => Send<Result>(HttpMethod.Post, Org(orgId, "landmarks"), new { FieldId = fieldId, Name = name, Geometry = geometry });
        /// <summary>
        /// A line with exactly two coordinates is sent as type "AB", and any other count as
        /// "Curve"; a three-point line becomes a curve.
        /// </summary>
        public Task<Result> CreateAB(string orgId, string fieldId, string name, LineString geometry) =>
            Send<Result>(HttpMethod.Post, Org(orgId, "guidancelines"), new { FieldId = fieldId, Name = name, Type = geometry.Coordinates.Count == 2 ? "AB" : "Curve", Geometry = geometry });

        /// <summary>
        /// Updates use PUT on the item's id with the same body shape as the matching create.
        /// UpdateAB sends no Type.
        /// </summary>
        public Task<Result> UpdateField(string orgId, string id, string name, string farmId, double area) => Send<Result>(HttpMethod.Put, Org(orgId, "fields", id), new { Name = name, FarmId = farmId, Area = area });
        public Task<Result> UpdateFieldBoundary(string orgId, string id, string fieldId, string name, Geometry geometry) => Send<Result>(HttpMethod.Put, Org(orgId, "boundaries", id), new { FieldId = fieldId, Name = name, Geometry = geometry });
        public Task<Result> UpdateAB(string orgId, string id, string fieldId, string name, Geometry geometry) => Send<Result>(HttpMethod.Put, Org(orgId, "guidancelines", id), new { FieldId = fieldId, Name = name, Geometry = geometry });

        /// <summary>
        /// Retire and unretire post to an action under the item id, with no body.
        /// </summary>
        public Task<Result> RetireBoundary(string orgId, string id) => Send<Result>(HttpMethod.Post, Org(orgId, "boundaries", id, "retire"));
        public Task<Result> UnretireBoundary(string orgId, string id) => Send<Result>(HttpMethod.Post, Org(orgId, "boundaries", id, "unretire"));
        public Task<Result> RetireAB(string orgId, string id) => Send<Result>(HttpMethod.Post, Org(orgId, "guidancelines", id, "retire"));
        public Task<Result> UnretireAB(string orgId, string id) => Send<Result>(HttpMethod.Post, Org(orgId, "guidancelines", id, "unretire"));
        public Task<Result> UnretireClient(string orgId, string id) => Send<Result>(HttpMethod.Post, Org(orgId, "clients", id, "unretire"));
        public Task<Result> UnretireFarm(string orgId, string id) => Send<Result>(HttpMethod.Post, Org(orgId, "farms", id, "unretire"));
        public Task<Result> UnretireField(string orgId, string id) => Send<Result>(HttpMethod.Post, Org(orgId, "fields", id, "unretire"));
    }
}
