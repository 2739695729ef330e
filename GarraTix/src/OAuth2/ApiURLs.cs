using System.IO;

namespace GarraTix.OAuth2
{
    /// <summary>
    /// Endereços do serviço: bases (API, autenticação, plataforma) e caminhos dos recursos, escritos por TAP.SetApiConfig
    /// </summary>
    public static class ApiURLs
    {
        public static string _baseApi;
        public static string _baseAuth;
        public static string _basePlatformUrl;
        public static string _enablePartner;
        public static string _authorizeUrl;
        public static string _tokenUrl;
        public static string _logoutUrl;
        public static string _fieldDetailsVisualization;
        public static string _clients;
        public static string _guidances;
        public static string _boundaries;
        public static string _flags;
        public static string _obstacles;
        public static string _fieldOperations;
        public static string _fileUpload;

        /// <summary>
        /// Arquivo de configuração (linhas nome=endereço) que troca as bases fixas, p.ex. por um serviço nesta máquina
        /// </summary>
        public const string _settingsFile = @"c:\teltano\synorel\config\tap.txt";

        public static void LerConfiguracao()
        {
            if (!File.Exists(_settingsFile)) return;
            foreach (string line in File.ReadAllLines(_settingsFile))
            {
                int i = line.IndexOf('=');
                if (i < 0) continue;
                string value = line.Substring(i + 1).Trim();
                switch (line.Substring(0, i).Trim())
                {
                    case "_baseApi": _baseApi = value; break;
                    case "_baseAuth": _baseAuth = value; break;
                    case "_basePlatformUrl": _basePlatformUrl = value; break;
                    case "_enablePartner": _enablePartner = value; break;
                }
            }
        }
    }
}
