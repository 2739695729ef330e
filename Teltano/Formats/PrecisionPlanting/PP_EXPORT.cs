using System;
using System.Collections.Generic;
using AgGateway.ADAPT.ApplicationDataModel.ADM;
using AgGateway.ADAPT.Plugins;
using Teltano.FieldData;
using Teltano.ISOXML;

namespace Teltano.PrecisionPlanting
{
    /// <summary>
    /// Grava um talhão (em 4326) como arquivo .2020 da pasta pelo plugin ADAPT da Precision Planting (um arquivo por talhão, com o nome dele).
    /// </summary>
    public class PP_EXPORT
    {
        public Exception _exception;
        private readonly string _folder;

        public PP_EXPORT(string secret, string folder, double? rate)
        {
            _folder = folder;
        }

        public bool ExportPP(Field field)
        {
            try
            {
                var adm = new ApplicationDataModel();
                ISOXML_EXPORT.AddFields(adm.Catalog, new List<Field> { field });
                new PluginFactory(null).GetPlugin("Precision_Planting").Export(adm, _folder);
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
