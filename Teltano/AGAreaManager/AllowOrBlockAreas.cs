using System.Collections.Generic;
using System.Linq;
using NetTopologySuite.Geometries;
using NetTopologySuite.Operation.Union;
using Teltano.FieldData;
using Teltano.GeoAPI;
using AGAreaManager;

namespace Teltano.Licensing
{
    /// <summary>
    /// Bloqueia o que está fora das áreas registradas do usuário (as do servidor de áreas, pela chave do último AREAS criado)
    /// </summary>
    public static class AllowOrBlockAreas
    {
        /// <summary>
        /// Só os talhões com contornos, todos dentro das áreas registradas
        /// </summary>
        public static List<Field> AllowedAreas(List<Field> LFields)
        {
            Geometry permitidas = Permitidas();
            return LFields.Where(f => f.Boundaries != null && f.Boundaries.Count > 0
                && f.Boundaries.All(b => permitidas.Covers(Poligono(b.Points)))).ToList();
        }

        /// <summary>
        /// Em cada featureset, só as feições dentro das áreas registradas
        /// </summary>
        public static List<Featureset> AllowedAreas(List<Featureset> LFeaturesets)
        {
            Geometry permitidas = Permitidas();
            foreach (Featureset fs in LFeaturesets)
                fs.Features = fs.Features.Where(f => permitidas.Covers(((Feature)f).To_NTS_Geometry())).ToList();
            return LFeaturesets;
        }

        private static Geometry Permitidas()
        {
            var poligonos = AREAS.Baixa().SelectMany(a => a.Boundaries).Where(b => b.Count > 2).Select(Poligono).ToList();
            return poligonos.Count == 0 ? (Geometry)GeometryFactory.Default.CreatePolygon() : UnaryUnionOp.Union(poligonos);
        }

        private static NetTopologySuite.Geometries.Polygon Poligono(List<FieldData.Point> pontos)
        {
            var coords = pontos.Select(p => new Coordinate(p.X, p.Y)).ToList();
            if (!coords[0].Equals2D(coords[coords.Count - 1])) coords.Add(coords[0]);
            return GeometryFactory.Default.CreatePolygon(coords.ToArray());
        }
    }
}
