namespace GarraTix.Models
{
    /// <summary>
    /// Marcas do EXPORT e do TAP; Name é a chave dos nós da árvore de marcas
    /// </summary>
    public static class Brands
    {
        public enum Name
        {
            None, AGCO, AGCO7, AGRES, AgPhotoPower, CNH, CNH_AFS, DJI, FENDT, FIELDVIEW, FJDYNAMICS, GEOJSON, HEXAGON, ISOXML, JACTO, JOHN_DEERE, JD_OPSCENTER,
            LAUNCH_PAD, MASSEY, PLA, PRECISION_PLANTING, RAVEN, SHP, SOLINFTEC, STARA, TOPCON, TOPCON_TAP, TOPCON_TAP_API, TRIMBLE, TRIMBLE_AG, VALTRA, VERION
        }

        /// <summary>
        /// Índices das imagens de imageListBrands do EXPORT
        /// </summary>
        public enum Icons
        {
            AGCO, CNH, FENDT, HEXAGON, ISOXML, JACTO, JOHN_DEERE, JD_OPSCENTER, LAUNCH_PAD, PLA, PRECISION_PLANTING, RAVEN, SHP, SOLINFTEC, STARA, TOPCON_TAP_API,
            TOPCON, TRIMBLE, TRIMBLE7, FENDT2, DJI, AGRES, FJDYNAMICS, VALTRA, MASSEY, GEOJSON, CNH_AFS
        }
    }
}
