using System.Collections.Generic;

namespace MELROVAN
{
    /// <summary>
    /// Talhão lido do ERP Weltetra: código, área, distância, solo, tipo de solo e as listas de variedade, plantio e corte
    /// </summary>
    public class WELTETRA_TAL
    {
        public string CODTAL;
        public string ARETAL;
        public string DISTAL;
        public string SOLTAL;
        public string TSOTAL;
        public List<string> CODVAR;
        public List<string> NOMVAR;
        public List<string> PLATAL;
        public List<string> CORTAL;
    }
}
