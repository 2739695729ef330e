using System.Collections.Generic;
using AgGateway.ADAPT.ApplicationDataModel.ADM;
using AgGateway.ADAPT.ApplicationDataModel.LoggedData;
using AgGateway.ADAPT.ApplicationDataModel.Representations;
using AgGateway.ADAPT.ApplicationDataModel.Shapes;
using AgGateway.ADAPT.Representation.UnitSystem;
using Teltano.FieldData;
using Teltano.GeoAPI;
using AgOps = AgGateway.ADAPT.ApplicationDataModel.LoggedData.OperationData;
using AgGateway.ADAPT.ApplicationDataModel.FieldBoundaries;
using AgGateway.ADAPT.ApplicationDataModel.Logistics;
using AgGateway.ADAPT.ApplicationDataModel.Products;

namespace GarraTix.Models
{
    /// <summary>
    /// Lookups return null when no item has a matching ReferenceId; callers must handle that.
    /// </summary>
    public static class ADAPTExtension
    {

        #region public methods

        /// <summary>
        /// Returns the Farm by its id
        /// </summary>
        /// <param name="id">Farm id</param>
        /// <returns></returns>
        internal static Farm GetFarm(int id, Catalog _catalog)
        {
            //Busca a fazenda pelo id
            // List.Find returns the first match, so duplicate ReferenceIds resolve to the earliest
            // farm in the catalog.
            return _catalog.Farms.Find(x => x.Id.ReferenceId == id);

        }

        /// <summary>
        /// Returns the Grower by its id
        /// </summary>
        /// <param name="id">Grower id</param>
        /// <returns></returns>
        internal static Grower GetGrower(int id, Catalog _catalog)
        {
            //Busca o Grower pelo id
            return _catalog.Growers.Find(x => x.Id.ReferenceId == id);

        }

        internal static Teltano.FieldData.Point ToTcgPoint(this AgGateway.ADAPT.ApplicationDataModel.Shapes.Point POINT, int EPSG_IN = 4326, int EPSG_OUT = 4326)
        {
            // Z is carried through unchanged; reprojection is skipped when both codes are equal,
            // so the default 4326 to 4326 only copies coordinates.
            Teltano.FieldData.Point p = new Teltano.FieldData.Point(POINT.X, POINT.Y, POINT.Z);
            if (EPSG_IN != EPSG_OUT)
                p = CS_Convertion.Reproject(p, EPSG_IN, EPSG_OUT);
            return p;
        }

        /// <summary>
        /// Output keeps input order and count; an empty list gives an empty list.
        /// </summary>
        internal static List<Teltano.FieldData.Point> ToTcgPoint(this List<AgGateway.ADAPT.ApplicationDataModel.Shapes.Point> PONTOS, int EPSG_IN = 4326, int EPSG_OUT = 4326)
        {
            var _Points = new List<Teltano.FieldData.Point>();
            foreach (var POINT in PONTOS)
            {
                _Points.Add(ToTcgPoint(POINT, EPSG_IN, EPSG_OUT));
            }
            return _Points;
        }


        #endregion public methodss
    }
}
