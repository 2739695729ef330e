using System.Collections.Generic;
using System.Windows.Forms;

namespace MELROVAN
{
    public partial class CLASS : Form
    {
        // Linha da paleta → índice em LGRUPOS (-1 sem grupo), e os grupos reconhecidos no desenho
        public static List<int> LIDX = new List<int>();
        public static List<GRUPOS_CLA> LGRUPOS = new List<GRUPOS_CLA>();
    }
}
