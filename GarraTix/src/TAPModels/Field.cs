using System.Collections.Generic;

namespace GarraTix.TAPModels
{
    /// <summary>
    /// Talhão: limites e bandeiras (Boundaries; as partes do limite trazem "(Boundary part)" no nome), linhas-guia e tarefas
    /// </summary>
    public class Field
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public List<Boundary> Boundaries { get; set; } = new List<Boundary>();
        public List<GuidanceLine> GuidanceLines { get; set; } = new List<GuidanceLine>();
        public List<FieldOperation> Tasks { get; set; } = new List<FieldOperation>();
    }
}
