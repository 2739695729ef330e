/*
 * Obtains OAuth2 tokens for the service and keeps them current. It uses a refresh token stored in
 * the registry when there is one, and otherwise a sign-in in the user's browser. AutenticaAsync
 * tries the stored refresh token first and only then calls EsperaCodigo, which opens the
 * authorization page and listens on the loopback port of _URL_Callback for the redirect carrying
 * the code. Both paths end in PedeToken, which posts the grant to the token endpoint and writes
 * any refresh token it receives to the registry. The static fields must hold the configuration
 * before AutenticaAsync runs, and _apiCredentials keeps the current credential, which CheckToken
 * later renews in place.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Win32;
using Newtonsoft.Json;
using RestSharp;

namespace GarraTix.OAuth2
{
    /// <summary>
    /// Credencial do serviço (OAuth2 por código de autorização): entrada pelo navegador, renovação do token e a
    /// credencial guardada no registro (_regPath)
    /// </summary>
    public class ApiCredentials
    {
        public static string _appName;
        public static string _clientId;
        public static string _clientSecret;
        public static string _response_type;
        public static string _URL_Callback;
        public static string _scope;
        public static string _audience;
        public static string _state;
        public static string _regPath;
        /// <summary>
        /// Extra query parameters for the authorization page; EsperaCodigo writes them last, so a
        /// key matching a standard one replaces it.
        /// </summary>
        public static Dictionary<string, string> _AuthAdditionalParams = new Dictionary<string, string>();

        public static ApiClient apiClient;
        public static ApiClient apiClientAuth;
        /// <summary>
        /// Null before sign-in, after Credencial_Limpar, or when the user does not authorize.
        /// </summary>
        public static ApiCredentials _apiCredentials;

        public string AccessToken { get; set; }
        public string RefreshToken { get; set; }
        public DateTime ExpiresAt { get; set; }

        private const string _regValue = "RefreshToken";

        /// <summary>
        /// Entra com a credencial guardada (renovando o token) ou, sem ela, pelo navegador: abre a página de
        /// autorização e espera o código no endereço de retorno. null quando o usuário não autoriza.
        /// </summary>
        public static Task<ApiCredentials> AutenticaAsync()
        {
            // Termina antes de devolver a tarefa: quem chama espera por ela na thread da janela, onde uma continuação
            // não teria onde rodar
            string refresh = Credencial_Ler();
            if (refresh != null)
            {
                _apiCredentials = Pede(new Dictionary<string, string> { { "grant_type", "refresh_token" }, { "refresh_token", refresh } });
                if (_apiCredentials != null) return Task.FromResult(_apiCredentials);
                // The service rejected the stored token, so it is removed from the registry and
                // the next start goes straight to the browser.
                Credencial_Limpar();
            }

            string code = EsperaCodigo();
            // A denial, a state mismatch or the five-minute timeout ends with null.
            if (code == null) return Task.FromResult(_apiCredentials = null);

            _apiCredentials = Pede(new Dictionary<string, string> {
                { "grant_type", "authorization_code" }, { "code", code }, { "redirect_uri", _URL_Callback } });
            return Task.FromResult(_apiCredentials);
        }

        /// <summary>
        /// PedeToken awaits with ConfigureAwait(false), so its continuation does not need the
        /// blocked calling thread and the wait cannot deadlock a UI thread.
        /// </summary>
        private static ApiCredentials Pede(Dictionary<string, string> grant) => Task.Run(() => PedeToken(grant)).GetAwaiter().GetResult();

        /// <summary>
        /// Renova o token de acesso quando vence (ou está a um minuto de vencer) e o passa aos clientes
        /// </summary>
        public static void CheckToken()
        {
            // Example: with ExpiresAt at 10:00 UTC nothing happens before 09:59, and from then on
            // each call asks for a new token.
            if (_apiCredentials == null || DateTime.UtcNow < _apiCredentials.ExpiresAt.AddMinutes(-1)) return;
            var cred = Pede(new Dictionary<string, string> { { "grant_type", "refresh_token" }, { "refresh_token", _apiCredentials.RefreshToken } });
            // On a failed renewal the old token is kept and the next call tries again.
            if (cred == null) return;
            _apiCredentials.AccessToken = cred.AccessToken;
            _apiCredentials.RefreshToken = cred.RefreshToken;
            _apiCredentials.ExpiresAt = cred.ExpiresAt;
            // The fields are updated in place so holders of _apiCredentials see the new values,
            // but only apiClient's authenticator is given the new token.
            apiClient?.authenticator?.SetBearerToken(cred.AccessToken);
        }

        /// <summary>
        /// O token de renovação guardado, ou null
        /// </summary>
        public static string Credencial_Ler()
        {
            if (string.IsNullOrEmpty(_regPath)) return null;
            // Registry.GetValue expects a full key name including its root; a missing key or
            // value, or a value that is not a string, gives null.
            return Registry.GetValue(_regPath, _regValue, null) as string;
        }

        public static void Credencial_Limpar()
        {
            _apiCredentials = null;
            if (string.IsNullOrEmpty(_regPath)) return;
            // Drops everything up to the first backslash and opens the rest under CurrentUser,
            // e.g. HKEY_CURRENT_USER\Software\X gives Software\X; a missing key or value is
            // ignored.
            string sub = _regPath.Substring(_regPath.IndexOf('\\') + 1);
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(sub, true))
                key?.DeleteValue(_regValue, false);
        }

        /// <summary>
        /// Pede o token ao serviço de autenticação; guarda o token de renovação recebido
        /// </summary>
        private static async Task<ApiCredentials> PedeToken(Dictionary<string, string> grant)
        {
            // Without apiClientAuth, a client with no token is built on _baseAuth for this call
            // only.
            var auth = apiClientAuth ?? new ApiClient(null, ApiURLs._baseAuth);
            var request = new RestRequest(ApiURLs._tokenUrl, Method.Post);
            // client_id and client_secret are added to the caller's dictionary itself, and the
            // secret only when one is configured.
            grant["client_id"] = _clientId;
            if (!string.IsNullOrEmpty(_clientSecret)) grant["client_secret"] = _clientSecret;
            foreach (var p in grant) request.AddParameter(p.Key, p.Value);
            RestResponse response = await auth.client.ExecuteAsync(request).ConfigureAwait(false);
            // An HTTP failure or an empty body gives null rather than an exception.
            if (!response.IsSuccessful || string.IsNullOrEmpty(response.Content)) return null;

            Token token = JsonConvert.DeserializeObject<Token>(response.Content);
            if (string.IsNullOrEmpty(token?.AccessToken)) return null;
            // A response without a refresh token keeps the one that was sent; an
            // authorization_code grant sends none, so the field stays null. Example: Expiration
            // 3600 puts ExpiresAt one hour from now in UTC, the clock CheckToken compares against.
            var cred = new ApiCredentials
            {
                AccessToken = token.AccessToken,
                RefreshToken = token.RefreshToken ?? grant.Where(x => x.Key == "refresh_token").Select(x => x.Value).FirstOrDefault(),
                ExpiresAt = DateTime.UtcNow.AddSeconds(token.Expiration)
            };
            // Only a non-empty refresh token is stored, replacing the previous value.
            if (!string.IsNullOrEmpty(cred.RefreshToken) && !string.IsNullOrEmpty(_regPath))
                Registry.SetValue(_regPath, _regValue, cred.RefreshToken);
            return cred;
        }

        /// <summary>
        /// Abre a página de autorização no navegador e espera (até 5 minutos) o retorno dele em _URL_Callback com o código
        /// </summary>
        private static string EsperaCodigo()
        {
            var query = new Dictionary<string, string> {
                { "response_type", _response_type }, { "client_id", _clientId }, { "redirect_uri", _URL_Callback },
                { "scope", _scope }, { "audience", _audience }, { "state", _state } };
            foreach (var p in _AuthAdditionalParams) query[p.Key] = p.Value;
            // Every value is escaped, and a null value becomes an empty parameter instead of being
            // left out.
            string url = ApiURLs._baseAuth + ApiURLs._authorizeUrl + "?" + string.Join("&", query.Select(x => x.Key + "=" + Uri.EscapeDataString(x.Value ?? "")));

            var callback = new Uri(_URL_Callback);
            // "localhost" é o endereço IPv4 ou o IPv6 desta máquina, conforme o navegador
            var listeners = new[] { IPAddress.Loopback, IPAddress.IPv6Loopback }.Select(a => new TcpListener(a, callback.Port)).ToList();
            // Both listeners start before the browser opens, so the redirect cannot arrive before
            // anything listens.
            foreach (var l in listeners) l.Start();
            try
            {
                Teltano.Utils.TeltanoIO.OpenURL(url);
                DateTime limit = DateTime.Now.AddMinutes(5);
                // Polls every 100 ms instead of blocking in AcceptTcpClient, so the five-minute
                // limit is rechecked between requests.
                while (DateTime.Now < limit)
                {
                    var listener = listeners.FirstOrDefault(l => l.Pending());
                    if (listener == null) { Thread.Sleep(100); continue; }
                    using (TcpClient browser = listener.AcceptTcpClient())
                    using (var stream = browser.GetStream())
                    {
                        var reader = new StreamReader(stream, Encoding.ASCII);
                        string[] requestLine = (reader.ReadLine() ?? "").Split(' ');
                        // Reads past the headers up to the blank line before writing the answer.
                        while (!string.IsNullOrEmpty(reader.ReadLine())) { }
                        // The request target, such as /cb?code=abc&state=xyz, is resolved against
                        // the callback URI so its query can be read.
                        var answer = requestLine.Length > 1 ? new Uri(callback, requestLine[1]) : callback;
                        var args = answer.Query.TrimStart('?').Split('&').Where(x => x.Contains('='))
                            .ToDictionary(x => x.Substring(0, x.IndexOf('=')), x => Uri.UnescapeDataString(x.Substring(x.IndexOf('=') + 1)));
                        bool done = args.ContainsKey("code") || args.ContainsKey("error");
                        byte[] page = Encoding.UTF8.GetBytes("<html><body>" + WebUtility.HtmlEncode(_appName) + "</body></html>");
                        byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 " + (done ? "200 OK" : "404 Not Found") + "\r\nContent-Type: text/html; charset=utf-8\r\nContent-Length: " + page.Length + "\r\nConnection: close\r\n\r\n");
                        stream.Write(head, 0, head.Length);
                        stream.Write(page, 0, page.Length);
                        // Requests with neither code nor error get a 404, and the wait goes on for
                        // the real redirect.
                        if (!done) continue;
                        // A code is returned only when state matches _state; an error reply or a
                        // different state ends the wait with null.
                        if (args.TryGetValue("code", out string code) && args.TryGetValue("state", out string state) && state == _state)
                            return code;
                        return null;
                    }
                }
                // The time limit passed without a redirect; the finally block stops both listeners
                // on every exit.
                return null;
            }
            finally { foreach (var l in listeners) l.Stop(); }
        }
    }
}
