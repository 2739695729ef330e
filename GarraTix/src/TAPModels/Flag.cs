namespace GarraTix.TAPModels
{
    /// <summary>
    /// Grupo de bandeiras (obstáculos) de um talhão
    /// </summary>
    public class Flag
    {
        public string Id { get; set; }
        public string Name { get; set; }
    }
}
