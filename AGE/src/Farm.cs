/*
 * Holds a farm's name and a list of its fields, which starts empty.
 */
using System.Collections.Generic;

namespace AGE
{
    public class Farm
    {
        public string Name { get; set; }
        public List<Field> Fields { get; set; } = new List<Field>();

        public Farm(string name)
        {
            Name = name;
        }
    }
}
