using System;

namespace GarraTix.TAPModels
{
    /// <summary>
    /// Linha-guia de um talhão; GuidanceType AB, Curve, Spiral ou MultiLine
    /// </summary>
    public class GuidanceLine
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string GuidanceType { get; set; }
        public DateTime CreatedAt { get; set; }
    }
}
