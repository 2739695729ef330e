using System.Collections.Generic;
using Teltano.FieldData;

namespace AGAreaManager
{
    /// <summary>
    /// Retorno de AREAS: RETURN 1 = adicionar áreas, 0 = cancelar; LBoundaries são os anéis das áreas
    /// registradas no servidor e LDescriptions a descrição da área de cada anel (mesma posição)
    /// </summary>
    public class AREAS_RET
    {
        public int RETURN = 0;
        public List<List<Point>> LBoundaries = new List<List<Point>>();
        public List<string> LDescriptions = new List<string>();
    }
}
