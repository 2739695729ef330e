using Newtonsoft.Json;

namespace GarraTix.OAuth2
{
    /// <summary>
    /// Token returned by the authorization service. JsonProperty maps each property to its
    /// snake_case OAuth2 field. Expiration holds expires_in as given, a lifetime relative to issue
    /// rather than a timestamp.
    /// </summary>
    public class Token
    {
        /// <summary>
        /// Access token.
        /// </summary>
        [JsonProperty("access_token")]
        public string AccessToken { get; set; }
        /// <summary>
        /// Refresh token.
        /// </summary>
        [JsonProperty("refresh_token")]
        public string RefreshToken { get; set; }
        /// <summary>
        /// ID token.
        /// </summary>
        [JsonProperty("id_token")]
        public string IdToken { get; set; }
        /// <summary>
        /// The expiration time.
        /// </summary>
        [JsonProperty("expires_in")]
        public int Expiration { get; set; }
        /// <summary>
        /// The type of the token.
        /// </summary>
        [JsonProperty("token_type")]
        public string TokenType { get; set; }
        /// <summary>
        /// The list of permissions of the access token.
        /// </summary>
        [JsonProperty("scope")]
        public string Scope { get; set; }
    }
}
