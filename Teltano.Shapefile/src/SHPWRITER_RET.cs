namespace Teltano.Shapefile
{
    /// <summary>
    /// Dialog result. RETURN is 1 when export was chosen and 0 when cancelled.
    /// </summary>
    public class SHPWRITER_RET
    {
        public string FolderDestination;
        public Separate SeparateObjects;
        public bool SplitFolders;
        public bool FolderNameInSHPName;
        public int RETURN;

        public enum Separate
        {
            CFT = 0,
            TYPE = 1,
            LAYER = 2
        }
    }
}
