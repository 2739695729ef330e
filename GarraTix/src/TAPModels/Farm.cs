using System.Collections.Generic;

namespace GarraTix.TAPModels
{
    /// <summary>
    /// Fazenda de um cliente, com seus talhões
    /// </summary>
    public class Farm
    {
        public string Name { get; set; }
        public List<Field> Fields { get; set; } = new List<Field>();
    }
}
