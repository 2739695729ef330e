namespace MELROVAN
{
    /// <summary>
    /// Talhão do desenho: código e área
    /// </summary>
    public class PROJETO_TAL
    {
        public string CODTAL;
        public string ARETAL;
    }
}
