using System.Globalization;

namespace MELROVAN
{
    /// <summary>
    /// Idioma em uso pelo plug-in: cultura das tabelas de texto (Idioma) e recarga das traduções
    /// </summary>
    public static class Program
    {
        public static CultureInfo myCulture = CultureInfo.CurrentUICulture;

        public static void Load()
        {
            AGK_Translation_Loader.I18n.Load();
        }
    }
}
