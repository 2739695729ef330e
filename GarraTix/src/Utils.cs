using System.IO;

namespace GarraTix
{
    /// <summary>
    /// Pastas do GarraTix (SynoRel / AgroCAD) e lista de marcas do IMPORT
    /// </summary>
    public static class Utils
    {
        public static string basePath = @"C:\Teltano\SynoRel";
        public static string basePathAgroCAD = @"C:\Teltano\AgroCAD";
        public static string _DataFolder = Path.Combine(basePath, "DATA");
        public static string _csFile = Path.Combine(basePath, @"CONFIG\coordinate_systems.txt");

        /// <summary>
        /// Pasta de saída dos shapefiles e CSV; criada se não existir
        /// </summary>
        public static void SetDataFolder()
        {
            _DataFolder = Path.Combine(basePath, "DATA");
            Directory.CreateDirectory(_DataFolder);
        }

        /// <summary>
        /// Garante as pastas base
        /// </summary>
        public static void BasePathCheck()
        {
            Directory.CreateDirectory(basePath);
            Directory.CreateDirectory(Path.Combine(basePath, "CONFIG"));
        }

        /// <summary>
        /// A última pasta usada, se ainda existir; senão a pasta de dados
        /// </summary>
        public static string CheckLastUsedFolder(string folder)
        {
            if (!string.IsNullOrEmpty(folder) && Directory.Exists(folder))
                return folder;
            return _DataFolder;
        }

        public static class Brands
        {
            public enum Name
            {
                None, AGCO, AGCO7, AGRES, AgPhotoPower, CNH, CNH_AFS, DJI, FENDT, FIELDVIEW, FJDYNAMICS, GEOJSON, HEXAGON, ISOXML, JACTO, JOHN_DEERE, JD_OPSCENTER,
                LAUNCH_PAD, MASSEY, PLA, PRECISION_PLANTING, RAVEN, SHP, SOLINFTEC, STARA, TOPCON, TOPCON_TAP, TOPCON_TAP_API, TRIMBLE, TRIMBLE_AG, VALTRA, VERION
            }

            /// <summary>
            /// Índices das imagens de imageListBrands do IMPORT
            /// </summary>
            public enum Icon
            {
                AGCO, CHN, Fendt, Hexagon, ISOXML, JACTO, JohnDeere, JD_OPSCENTER, LaunchPad, PLA, PrecisionPlanting, Raven, SHP, Solinftec, Stara, TOPCON_TAP_API,
                TOPCON, TRIMBLE, TRIMBLE7, Massey, DJI, Agres, Verion, FJDynamics, Valtra, AgPhotoPower, FieldView, GeoJson, AFS_Connect
            }
        }
    }
}
