/*
 * Collapses fields that share client, farm and field name into a single field, so later code sees
 * each field once.
 */
using System.Collections.Generic;
using System.Linq;

namespace Teltano.FieldData
{
    public static class FieldExtension
    {
        /// <summary>
        /// Junta os talhões de mesmo cliente, fazenda e nome num só, somando as listas
        /// </summary>
        public static List<Field> MergeRepeatedFields(this List<Field> fields)
        {
            List<Field> ret = new List<Field>();
            // The anonymous-type key compares the three strings ordinally, so names that differ
            // only in case stay separate. Groups come out in order of first appearance.
            foreach (var g in fields.GroupBy(x => new { x.ClientName, x.FarmName, x.FieldName }))
            {
                // The first field of each group is changed in place and absorbs the other fields'
                // lists. The input objects are modified, not copied.
                Field f = g.First();
                foreach (Field o in g.Skip(1))
                {
                    f.Boundaries.AddRange(o.Boundaries);
                    f.Headlands.AddRange(o.Headlands);
                    f.ABLines.AddRange(o.ABLines);
                    f.ABCurves.AddRange(o.ABCurves);
                    f.Adaptives.AddRange(o.Adaptives);
                    f.Flags.AddRange(o.Flags);
                }
                ret.Add(f);
            }
            return ret;
        }
    }
}
