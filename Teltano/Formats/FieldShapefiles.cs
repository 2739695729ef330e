using System.Collections.Generic;
using System.IO;
using Teltano.FieldData;
using Teltano.GeoAPI;
using Teltano.Shapefile;

namespace Teltano
{
    /// <summary>
    /// Um talhão em shapefiles (4326) com os nomes que a importação reconhece: Boundary, AreaFeature, HEX, HIN,
    /// LineFeature (ou um arquivo por grupo de curvas), LAB, CAB e PointFeature
    /// </summary>
    internal static class FieldShapefiles
    {
        internal static void Write(Field field, string folder, bool splitGroups)
        {
            var (bex, bin, hbe, hbi, ada, cab, lab, flg) = field.ToFeatureset(false, false, false, null, false, 4326, 4326, true);
            Save(bex, folder, "Boundary");
            Save(bin, folder, "AreaFeature");
            Save(hbe, folder, "HEX");
            Save(hbi, folder, "HIN");
            Save(cab, folder, "CAB");
            Save(lab, folder, "LAB");
            Save(flg, folder, "PointFeature");
            if (ada == null || ada.Count == 0) return;
            if (!splitGroups)
                Save(ada.Merge(false)[0], folder, "LineFeature");
            else
                for (int g = 0; g < ada.Count; g++)
                    Save(ada[g], folder, "LineFeature_G" + (g + 1));
        }

        static void Save(Featureset fs, string folder, string name)
        {
            if (fs == null) return;
            if (!Writer.SaveAsSHP(fs, Path.Combine(folder, name + ".shp"), 4326))
                throw new IOException(Writer.Error_Message);
        }
    }
}
