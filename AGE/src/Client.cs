/*
 * Holds a client's name and a list of its farms, which starts empty.
 */
using System.Collections.Generic;

namespace AGE
{
    public class Client
    {
        public string Name { get; set; }
        public List<Farm> Farms { get; set; } = new List<Farm>();

        public Client(string name)
        {
            Name = name;
        }
    }
}
