/*
 * Static state shared by every IMPORT form instance: the last folder used, a date format borrowed
 * from Program, attribute field names, flags and a nested string list.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;

namespace GarraTix
{
  public partial class IMPORT : Form
  {
    private static string _lastFolder = "";
    /// <summary>
    /// Captured once at type initialization, so later reassignment of Program._dateFormatInfo is
    /// not seen here.
    /// </summary>
    private static DateTimeFormatInfo _dateFormatInfo = Program._dateFormatInfo;
    private static string lang = "en";
    /// <summary>
    /// Not readonly, so any code in the assembly can change these names.
    /// </summary>
    internal static string SIGNAL_ATT = "Signal_Type";
    internal static string MACHINE_ATT = "MACHINE";
    internal static string ELEVATION_ATT = "Elevation";
    internal static string RATETARGET_ATT = "Rate_Target";
    internal static string RATEACTUAL_ATT = "Rate_Actual";
    internal static bool _CS_ALLOWED = false;
    internal static bool _CS_CHECKED = false;
    internal static int _percent = 100;
    internal static List<List<string>> _LATTs = new List<List<string>>();
    internal static bool _ATTsShow = true;
  }
}
