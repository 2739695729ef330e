/*
 * Carries legend texts as 24 independent string properties with public getters and setters and no
 * logic; none is initialized, so each stays null until a caller assigns it.
 */
namespace MELROVAN
{
    /// <summary>
    /// Valores da legenda Weltetra (k51951r), um texto por campo
    /// </summary>
    public class LEGENDA_VIR
    {
        public string SF { get; set; }
        public string FA { get; set; }
        public string FU { get; set; }
        public string PR { get; set; }
        public string KM { get; set; }
        /// <summary>
        /// PR_L1, PR_L2 and PR_L3 sit beside PR as separate values; the class neither joins nor
        /// checks them against one another.
        /// </summary>
        public string PR_L1 { get; set; }
        public string PR_L2 { get; set; }
        public string PR_L3 { get; set; }
        public string ACAN { get; set; }
        public string ACAR { get; set; }
        public string ATOT { get; set; }
        public string ESC { get; set; }
        public string UTM { get; set; }
        public string LL { get; set; }
        public string SE { get; set; }
        public string MUN { get; set; }
        public string DAT { get; set; }
        public string REV { get; set; }
        public string TEL { get; set; }
        public string DES { get; set; }
        public string TIP { get; set; }
        public string REF { get; set; }
        public string CSO { get; set; }
        public string UNI { get; set; }
    }
}
