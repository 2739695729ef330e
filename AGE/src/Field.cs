/*
 * Holds only the name of a single field within a farm.
 */
namespace AGE
{
    public class Field
    {
        public string Name { get; set; }

        public Field(string name)
        {
            Name = name;
        }
    }
}
