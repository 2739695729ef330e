using System;
using System.Collections.Generic;

namespace Teltano.Utils
{
    public static class TeltanoMath
    {
        // Fator de cada unidade para a unidade base da sua grandeza (m, m/s, kg, l, kg/m², l/m²)
        private static readonly Dictionary<string, double> fatores = new Dictionary<string, double>(StringComparer.OrdinalIgnoreCase)
        {
            { "m", 1 }, { "cm", 0.01 }, { "mm", 0.001 },
            { "m/s", 1 }, { "km/h", 1 / 3.6 },
            { "kg", 1 }, { "g", 0.001 }, { "mg", 0.000001 },
            { "l", 1 }, { "ml", 0.001 },
            { "kg/sq m", 1 }, { "g/sq m", 0.001 }, { "mg/sq m", 0.000001 }, { "kg/ha", 0.0001 },
            { "l/sq m", 1 }, { "ml/sq m", 0.001 }, { "l/ha", 0.0001 },
        };

        /// <summary>
        /// Converte o valor da unidade de para a unidade para (ex.: 2,5 m/s -> 9 km/h)
        /// </summary>
        public static double ConvertUnit(double value, string de, string para)
        {
            return value * fatores[de] / fatores[para];
        }
    }
}
