using System.Drawing;

namespace AGE
{
    /// <summary>
    /// CLASSE DO TEMA: RÓTULO, COR, QUANTIDADE DE OBJETOS E DE VÉRTICES
    /// </summary>
    public class ThematicItem
    {
        public string Label;
        public Color COR;
        public int Items;
        public double Vertices;
    }
}
