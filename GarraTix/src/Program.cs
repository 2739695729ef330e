using System.Globalization;

namespace GarraTix
{
    /// <summary>
    /// Formato das datas nos rótulos importados
    /// </summary>
    public static class Program
    {
        public static DateTimeFormatInfo _dateFormatInfo = CultureInfo.CurrentCulture.DateTimeFormat;
    }
}
