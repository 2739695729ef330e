namespace MELROVAN
{
    /// <summary>
    /// Tabela de textos do plug-in (recurso "MELROVAN.Idioma", Idioma.resx); sem entradas, GetString devolve null
    /// </summary>
    internal class Idioma
    {
    }
}
