using RestSharp;
using RestSharp.Authenticators;

namespace GarraTix.OAuth2
{
    /// <summary>
    /// Cliente REST de uma base do serviço; com credencial, cada pedido leva o token de acesso (Bearer)
    /// </summary>
    public class ApiClient
    {
        public RestClient client;
        internal JwtAuthenticator authenticator;

        public ApiClient(ApiCredentials credentials, string baseUrl)
        {
            var options = new RestClientOptions(baseUrl);
            if (!string.IsNullOrEmpty(credentials?.AccessToken))
                options.Authenticator = authenticator = new JwtAuthenticator(credentials.AccessToken);
            client = new RestClient(options);
        }
    }
}
