using System.Collections.Generic;
using System.Linq;

namespace Teltano.FieldData
{
    public static class AdaptiveCurveExtension
    {
        /// <summary>
        /// Número do grupo ("00", "01", ...) da curva adaptativa de nome name no talhão: o mesmo
        /// nome devolve o mesmo grupo; um nome novo recebe o próximo número
        /// </summary>
        public static (List<Field>, string) ExtractAdaptiveGroupNumber(this List<Field> fields, string client, string farm, string field, string name)
        {
            Field f = fields.FirstOrDefault(x => x.ClientName == client && x.FarmName == farm && x.FieldName == field);
            if (f == null)
            {
                f = new Field { ClientName = client, FarmName = farm, FieldName = field };
                fields.Add(f);
            }
            AdaptiveCurve ada = f.Adaptives.FirstOrDefault(x => x.Name == name);
            if (ada == null)
            {
                ada = new AdaptiveCurve { Name = name, Group = f.Adaptives.Count.ToString("00") };
                f.Adaptives.Add(ada);
            }
            return (fields, ada.Group);
        }

        /// <summary>
        /// O nome mais frequente entre as curvas (null quando nenhuma tem nome)
        /// </summary>
        public static string FindMostCommonName(List<AdaptiveCurve> curves)
        {
            return curves.Where(x => !string.IsNullOrEmpty(x.Name)).GroupBy(x => x.Name).OrderByDescending(g => g.Count()).Select(g => g.Key).FirstOrDefault();
        }
    }
}
