namespace MELROVAN
{
    /// <summary>
    /// Grupo de classificação (CLASS): código, totais de vértices e entidades e o cadastro cliente/fazenda/talhão/gleba
    /// </summary>
    public class GRUPOS_CLA
    {
        public int COD;
        public int VERTICES;
        public int ENTIDADES;
        public string CLIENTE = "";
        public string FAZENDA = "";
        public string TALHAO = "";
        public string GLEBA = "";
    }
}
