namespace MELROVAN
{
    /// <summary>
    /// Totais de linhas por talhão (k5034r14r6): código, quantidade de linhas e comprimento somado
    /// </summary>
    public class TAB_SOMA
    {
        public string COD;
        public int QTD;
        public double CMP;
    }
}
