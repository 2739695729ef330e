using System.Collections.Generic;
using System.Globalization;

namespace Teltano.Utils
{
    public static class TeltanoMath
    {
        // unidade -> (grandeza, fator para a unidade de referência da grandeza)
        private static readonly Dictionary<string, (string, double)> _unidades = new Dictionary<string, (string, double)>
        {
            ["l/ha"] = ("vol/area", 1), ["mm3/m2"] = ("vol/area", 0.01), ["cm3/m2"] = ("vol/area", 10), ["l/m2"] = ("vol/area", 1e4), ["ml/ha"] = ("vol/area", 1e-3),
            ["l"] = ("vol", 1), ["mm3"] = ("vol", 1e-6), ["cm3"] = ("vol", 1e-3), ["m3"] = ("vol", 1000),
            ["kg/ha"] = ("massa/area", 1), ["mg/m2"] = ("massa/area", 0.01), ["g/m2"] = ("massa/area", 10), ["g/ha"] = ("massa/area", 1e-3), ["mg/ha"] = ("massa/area", 1e-6),
            ["lb/ac"] = ("massa/area", 0.45359237 / 0.40468564224), ["lb/ha"] = ("massa/area", 0.45359237), ["kg/m2"] = ("massa/area", 1e4), ["lb/m2"] = ("massa/area", 4535.9237),
            ["kg/ac"] = ("massa/area", 1 / 0.40468564224),
            ["kg"] = ("massa", 1), ["mg"] = ("massa", 1e-6), ["g"] = ("massa", 1e-3), ["lb"] = ("massa", 0.45359237),
            ["kg/hr"] = ("massa/h", 1), ["lb/hr"] = ("massa/h", 0.45359237),
            ["kg/s"] = ("massa/s", 1), ["mg/s"] = ("massa/s", 1e-6), ["mg/sec"] = ("massa/s", 1e-6), ["g/s"] = ("massa/s", 1e-3), ["g/sec"] = ("massa/s", 1e-3),
            ["lb/s"] = ("massa/s", 0.45359237), ["lb/sec"] = ("massa/s", 0.45359237),
            ["ha/hr"] = ("area/h", 1), ["ac/h"] = ("area/h", 0.40468564224), ["ac/hr"] = ("area/h", 0.40468564224),
            ["seeds/ha"] = ("sem/area", 1), ["seeds/ac"] = ("sem/area", 1 / 0.40468564224),
            ["ha"] = ("area", 1), ["ac"] = ("area", 0.40468564224), ["m2"] = ("area", 1e-4),
            ["m"] = ("comp", 1), ["cm"] = ("comp", 0.01), ["mm"] = ("comp", 0.001), ["ml"] = ("vol", 1e-3),
            ["kg/sq m"] = ("massa/area", 1e4), ["g/sq m"] = ("massa/area", 10), ["mg/sq m"] = ("massa/area", 0.01), ["l/sq m"] = ("vol/area", 1e4), ["ml/sq m"] = ("vol/area", 10),
            ["km/h"] = ("vel", 1), ["m/s"] = ("vel", 3.6), ["m/sec"] = ("vel", 3.6), ["meters per second"] = ("vel", 3.6), ["mi/h"] = ("vel", 1.609344), ["mi/hr"] = ("vel", 1.609344),
        };

        /// <summary>
        /// Converte o valor (texto invariante) da unidade de origem para a de destino da mesma grandeza; outro caso devolve o valor como veio
        /// </summary>
        public static string ConvertUnit(string value, string from, string to)
        {
            if (from == to || from == null || to == null || !_unidades.TryGetValue(from, out var de) || !_unidades.TryGetValue(to, out var para) || de.Item1 != para.Item1
                || !double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out double v))
                return value;
            return (v * de.Item2 / para.Item2).ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Converte o valor da unidade de origem para a de destino (ex.: 2,5 m/s -> 9 km/h)
        /// </summary>
        public static double ConvertUnit(double value, string from, string to)
        {
            return double.Parse(ConvertUnit(value.ToString("R", CultureInfo.InvariantCulture), from, to), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Nome da unidade de um sensor Trimble (o cartão já traz o nome da unidade)
        /// </summary>
        public static string UnitNameFromTrimble(string units)
        {
            return units?.Trim();
        }

        /// <summary>
        /// Nome da unidade a partir do código ADAPT (unidade e expoente, ex.: "kg1ha-1" -> "kg/ha", "m1s-1" -> "m/s"); código sem expoente volta como veio
        /// </summary>
        public static string UnitNameFromAdapt(string code)
        {
            if (code == null) return null;
            var partes = System.Text.RegularExpressions.Regex.Matches(code, @"([^\d-]+)(-?\d+)");
            if (partes.Count == 0) return code;
            string num = "", den = "";
            foreach (System.Text.RegularExpressions.Match m in partes)
                if (m.Groups[2].Value.StartsWith("-")) den += (den.Length > 0 ? "." : "") + m.Groups[1].Value;
                else num += (num.Length > 0 ? "." : "") + m.Groups[1].Value;
            return den.Length > 0 ? num + "/" + den : num;
        }
    }
}
