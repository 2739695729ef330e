using System;

namespace GarraTix.TAPModels
{
    /// <summary>
    /// Tarefa (operação) registrada num talhão
    /// </summary>
    public class FieldOperation
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string OperationType { get; set; }
        public DateTime CreatedAt { get; set; }
    }
}
