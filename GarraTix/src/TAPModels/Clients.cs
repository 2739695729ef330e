namespace GarraTix.TAPModels
{
    /// <summary>
    /// Recurso "clientes" (GET /cff) pedido por TAP.GetResource
    /// </summary>
    public class Clients
    {
    }
}
