namespace GarraTix.TAPModels
{
    /// <summary>
    /// Parte do limite ou grupo de bandeiras de um talhão
    /// </summary>
    public class Boundary
    {
        public string Id { get; set; }
        public string Name { get; set; }
    }
}
