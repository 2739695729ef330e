using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;

namespace MELROVAN
{
    /// <summary>
    /// Estado compartilhado entre k589 e checa_vizinhos (zerado a cada execução do k589)
    /// </summary>
    public static class TMZAD
    {
        public static ObjectIdCollection ObjIds = new ObjectIdCollection();
        public static ObjectIdCollection SbpIds = new ObjectIdCollection();
        public static List<ObjectIdCollection> Hachurar = new List<ObjectIdCollection>();
        public static List<string> LHAND = new List<string>();
        public static double AREABRUTA = 0;
    }
}
