/*
 * Keeps the OAuth2 session in static state. AutenticaAsync first tries the refresh token saved
 * under the current user's registry key. Only when none is stored does it open the authorization
 * page and wait on a loopback port for the redirect that carries the code. Both paths go through
 * Token, which posts to oauth/token with apiClientAuth, saves the new refresh token and sets
 * _apiCredentials, so apiClientAuth must be set before authenticating.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using Teltano.Utils;

namespace Teltano.TRIMBLE.AgAPI
{
    /// <summary>
    /// Sessão do usuário na Trimble Ag (OAuth2): o refresh token fica guardado no registro
    /// </summary>
    public class ApiCredentials
    {
        public static string _regPath = @"HKEY_CURRENT_USER\Software\Teltano\TrimbleAg";
        public static ApiClient apiClient;
        public static ApiClient apiClientAuth;
        public static ApiCredentials _apiCredentials;

        public string AccessToken;
        public string RefreshToken;
        public DateTime ExpiresAt;

        /// <summary>
        /// Renova a sessão guardada; sem ela, abre o login no navegador e recebe o código no retorno local
        /// </summary>
        public static async Task<ApiCredentials> AutenticaAsync()
        {
            string refresh = Credencial_Ler();
            if (refresh != null)
                return _apiCredentials = await Token(new Dictionary<string, string> { { "grant_type", "refresh_token" }, { "refresh_token", refresh } });

            // Port 0 lets the system pick a free port, and the callback URL is built from it.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            try
            {
                string callback = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/";
                TeltanoIO.OpenURL(ApiURLs._baseAuth + "authorize?response_type=code&state=teltano-connect&redirect_uri=" + Uri.EscapeDataString(callback));
                string code = null;
                // Blocks until one connection arrives and reads only its first request line. "GET
                // /?code=ab%2B1&state=x HTTP/1.1" gives code "ab+1".
                using (TcpClient client = listener.AcceptTcpClient())
                using (var stream = client.GetStream())
                {
                    string request = new StreamReader(stream).ReadLine() ?? "";
                    int i = request.IndexOf("code=", StringComparison.Ordinal);
                    // Splitting on '&' and ' ' ends the code at the next parameter or at the HTTP
                    // version.
                    if (i >= 0) code = Uri.UnescapeDataString(request.Substring(i + 5).Split('&', ' ')[0]);
                    // A minimal 200 reply lets the browser finish the redirect before the
                    // connection closes.
                    byte[] answer = System.Text.Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 2\r\nConnection: close\r\n\r\nOK");
                    stream.Write(answer, 0, answer.Length);
                }
                // A request line without "code=" returns null and leaves stored credentials
                // untouched.
                if (code == null) return null;
                return _apiCredentials = await Token(new Dictionary<string, string> { { "grant_type", "authorization_code" }, { "code", code }, { "redirect_uri", callback } });
            }
            finally { listener.Stop(); }
        }

        private static async Task<ApiCredentials> Token(Dictionary<string, string> form)
        {
            // An answer without expires_in is taken as lasting 3600 seconds.
            JObject res = await apiClientAuth.PostForm("oauth/token", form);
            var cred = new ApiCredentials
            {
                AccessToken = (string)res["access_token"],
                RefreshToken = (string)res["refresh_token"],
                ExpiresAt = DateTime.UtcNow.AddSeconds((double?)res["expires_in"] ?? 3600)
            };
            // Saving the new refresh token lets the next AutenticaAsync refresh instead of opening
            // the browser again.
            Registry.SetValue(_regPath, "RefreshToken", cred.RefreshToken);
            return cred;
        }

        public static string Credencial_Ler()
        {
            return Registry.GetValue(_regPath, "RefreshToken", null) as string;
        }

        public static void Credencial_Limpar()
        {
            // Opens the same key as _regPath. A missing key is skipped, and a missing value is
            // ignored because DeleteValue is told not to throw.
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\Teltano\TrimbleAg", true))
                key?.DeleteValue("RefreshToken", false);
            _apiCredentials = null;
        }

        public static void Logout()
        {
            Credencial_Limpar();
            // Only apiClient is dropped; apiClientAuth stays for the next login.
            apiClient = null;
        }

        /// <summary>
        /// Abre no navegador a página onde o usuário autoriza as organizações
        /// </summary>
        public static void AuthorizeOrgs()
        {
            TeltanoIO.OpenURL(ApiURLs._baseAuth + "organizations");
        }
    }
}
