using System;
using System.Collections.Generic;
using System.IO;
using AgGateway.ADAPT.ApplicationDataModel.ADM;
using AgGateway.ADAPT.Plugins;
using Teltano.FieldData;
using Teltano.ISOXML;

namespace Teltano.CNH
{
    /// <summary>
    /// Grava os talhões (em 4326) num cartão CNH pelo plugin ADAPT do .cn1: na própria pasta quando ela já é um .cn1, senão em AgroCAD.cn1
    /// dentro dela.
    /// </summary>
    public static class CNH_EXPORT
    {
        public enum ProductType { Planter, Sprayer, Spreader }

        public static Exception _exception;

        public static bool ExportCN1(string secret, string folder, bool segment, double distancia, List<Field> fields, ProductType productType = ProductType.Planter)
        {
            try
            {
                string card = folder.EndsWith("cn1", StringComparison.InvariantCultureIgnoreCase) ? folder : Path.Combine(folder, "AgroCAD.cn1");
                var adm = new ApplicationDataModel();
                ISOXML_EXPORT.AddFields(adm.Catalog, fields);
                new PluginFactory(null).GetPlugin("CN1").Export(adm, card);
                return true;
            }
            catch (Exception ex)
            {
                _exception = ex;
                return false;
            }
        }
    }
}
