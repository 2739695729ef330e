/*
 * Extension methods that convert farm-model spatial points, singly or as a list, into field-data
 * points, reprojecting between two EPSG codes when they differ.
 */
using System.Collections.Generic;
using Teltano.FieldData;
using Tec = Trimble.Ag.FarmModel;
namespace GarraTix.Models
{
    public static class TRIMBLEExtension
    {

        internal static Teltano.FieldData.Point ToTcgPoint(this Tec.Spatial.Point POINT, int EPSG_IN = 4326, int EPSG_OUT = 4326)
        {
            // Altitudes within 0.0001 of zero are set to null on the caller's own point, so the
            // input is changed as well as the output.
            if (POINT.Altitude != null && System.Math.Abs((double)POINT.Altitude) < 0.0001)
                POINT.Altitude = null;

            Teltano.FieldData.Point ptRept = new Teltano.FieldData.Point(POINT.Longitude, POINT.Latitude, POINT.Altitude);

            // Both codes default to 4326, so reprojection runs only when a caller passes two
            // different codes.
            if (EPSG_IN != EPSG_OUT)
                ptRept = Teltano.GeoAPI.CS_Convertion.Reproject(ptRept, EPSG_IN, EPSG_OUT);

            return ptRept;
        }

        internal static List<Teltano.FieldData.Point> ToTcgPoint(this IList<Tec.Spatial.Point> PONTOS, int EPSG_IN = 4326, int EPSG_OUT = 4326)
        {
            List<Teltano.FieldData.Point> retPONTOS = new List<Teltano.FieldData.Point>();
            foreach (Tec.Spatial.Point p in PONTOS)
            {
                retPONTOS.Add(p.ToTcgPoint(EPSG_IN, EPSG_OUT));
            }
            return retPONTOS;
        }
    }
}
