using System.Collections.Generic;

namespace GarraTix.TAPModels
{
    /// <summary>
    /// Cliente da conta, com suas fazendas
    /// </summary>
    public class Client
    {
        public string Name { get; set; }
        public List<Farm> Farms { get; set; } = new List<Farm>();
    }
}
