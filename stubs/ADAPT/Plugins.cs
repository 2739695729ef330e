// Stands in for AgGateway ADAPT's plugin interface and plugin factory (AgGateway.ADAPT.PluginManager).
using System;
using System.Collections.Generic;
using System.Linq;
using AgGateway.ADAPT.ApplicationDataModel.ADM;

namespace AgGateway.ADAPT.Plugins
{
    public interface IPlugin
    {
        string Name { get; }
        void Initialize(string args = null);
        bool IsDataCardSupported(string dataPath, Properties properties = null);
        IList<ApplicationDataModel.ADM.ApplicationDataModel> Import(string dataPath, Properties properties = null);
        void Export(ApplicationDataModel.ADM.ApplicationDataModel dataModel, string exportPath, Properties properties = null);
    }

    public class Properties
    {
        readonly Dictionary<string, string> _values = new Dictionary<string, string>();
        public void SetProperty(string key, string value) { _values[key] = value; }
        public string GetProperty(string key) { return _values.TryGetValue(key, out string v) ? v : null; }
    }

    /// <summary>The plugins are built in; the folder is the one the caller would load them from.</summary>
    public class PluginFactory
    {
        static readonly Func<IPlugin>[] _plugins = { () => new ISOv4Plugin.Plugin(),
            () => new CardPlugin("GS3_2630", "GS3_2630", "ADAPT.json"), () => new CardPlugin("GS2_2600", "RCD", "ADAPT.json"),
            () => new CardPlugin("GS2_1800", "GS2_1800", "ADAPT.json"), () => new CardPlugin("GS2_CommandCenter", "Command_Center", "ADAPT.json"),
            () => new CardPlugin("CN1", ".cn1", "ADAPT.json"), () => new CardPlugin("Precision_Planting", null, "*.2020"), () => new CardPlugin("FieldView", null, "*.dat") };
        public string PluginDirectory { get; }

        public PluginFactory(string pluginDirectory) { PluginDirectory = pluginDirectory; }

        /// <summary>
        /// Unlike ADAPT's factory, which lists the plugins it finds in PluginDirectory, this list
        /// is fixed, so any directory, even a missing one, yields the same eight names.
        /// </summary>
        public List<string> AvailablePlugins => _plugins.Select(p => p().Name).ToList();

        public IPlugin GetPlugin(string pluginName)
        {
            return _plugins.Select(p => p()).FirstOrDefault(p => p.Name == pluginName);
        }
    }
}
