using System;
using System.Collections.Generic;
using System.Linq;

namespace Teltano.GeoAPI
{
    public static class AttributeExtensions
    {
        public static List<object> GetAttributesValues(this List<Attribute> list)
        {
            List<object> lv = new List<object>();
            
            foreach (var item in list)
                lv.Add(item.Value);

            return lv;
        }

        public static List<object> GetAttributesValues(this Feature feature)
        {
            List<object> lv = new List<object>();

            if (feature == null)
                return lv;

            foreach (var item in feature.Attributes)
                lv.Add(item.Value);

            return lv;
        }

        public static List<string> GetAttributesNames(this List<Attribute> list)
        {
            List<string> lv = new List<string>();
            
            foreach (var item in list)
                lv.Add(item.Name);

            return lv;
        }

        public static List<string> GetAttributesNames(this Feature feature)
        {
            List<string> lv = new List<string>();

            if (feature == null)
                return lv;

            foreach (var item in feature.Attributes)
                lv.Add(item.Name);

            return lv;
        }

        /// <summary>
        /// Returns each attribute name once, in order of first appearance across the features.
        /// </summary>
        public static List<string> SearchUnique(List<Feature> LFINAL)
        {
            List<string> l = new List<string>();

            foreach (Feature feature in LFINAL)
                foreach (Attribute item in feature.Attributes)
                    if (!l.Contains(item.Name))
                        l.Add(item.Name);
            return l;
        }

        /// <summary>
        /// Keeps the first attribute seen for each name; its value's runtime type later decides the
        /// default for missing fields.
        /// </summary>
        private static List<Attribute> SearchUnique2(List<object> LFINAL)
        {
            List<Attribute> l = new List<Attribute>();

            foreach (dynamic i in LFINAL)
            {
                foreach (dynamic att in i.Attributes)
                {
                    if (l.Find(x => x.Name == att.Name) == null)
                    {
                        l.Add(new Attribute() { Name = att.Name, Value = att.Value });
                    }
                }
            }
            return l;
        }

        /// <summary>
        /// Rewrites every feature so all share the same attribute names in the same order, taken
        /// from first appearance across the list. The same list is returned, changed in place.
        /// </summary>
        public static List<object> AddMissingFields(this List<object> features)
        {
            Attribute[] u = SearchUnique2(features).ToArray();

            for (int i = 0; i < features.Count; i++)
            {
                Feature feature = (dynamic)features[i];
                Attribute[] att = new Attribute[u.Length];
                for (int j = 0; j < u.Length; j++)
                {
                    Attribute piece = u[j];
                    // Matching is by exact, case-sensitive name; only the first match is kept.
                    int index = feature.Attributes.FindIndex(x => x.Name == piece.Name);
                    
                    if (index == -1)
                        att[j] = new Attribute(piece.Name, piece.Value?.GetType());
                    else
                        att[j] = feature.Attributes[index];
                }
                ((dynamic)features[i]).Attributes.Clear();
                ((dynamic)features[i]).Attributes.AddRange(att);
            }
            return features;
        }
    }
}
