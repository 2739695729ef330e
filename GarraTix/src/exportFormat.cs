/*
 * Declares two export format choices, SHP and GJSON, valued 0 and 1.
 */
namespace GarraTix
{
    internal enum exportFormat
    {
        SHP,
        GJSON
    }
}
