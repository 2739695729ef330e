using System.Collections.Generic;

namespace AGE
{
    /// <summary>
    /// FAIXAS DA LEGENDA TEMÁTICA (UMA POR CLASSE DO TEMA)
    /// </summary>
    public class LEGEND_DATA
    {
        public List<ThematicItem> THEMEDATA = new List<ThematicItem>();
    }
}
