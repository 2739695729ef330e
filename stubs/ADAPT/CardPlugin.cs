// Stands in for the ADAPT plugins of John Deere (GS3 2630, GS2 2600/1800, CommandCenter), CNH (.cn1), Precision Planting and FieldView: the brand's folder layout holding the data model as plain JSON.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using ADM = AgGateway.ADAPT.ApplicationDataModel.ADM.ApplicationDataModel;

namespace AgGateway.ADAPT.Plugins
{
    /// <summary>
    /// Import reads every file matching the pattern below the folder (inside a folder named like the brand's, or ending like it, when it has one);
    /// Export writes the model into the folder it is given, under the plain file name or, for a pattern, the model's first field.
    /// </summary>
    public class CardPlugin : IPlugin
    {
        static readonly JsonSerializerSettings Settings = new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto, Formatting = Formatting.Indented };
        readonly string _folder, _pattern;

        public CardPlugin(string name, string folder, string pattern)
        {
            Name = name;
            _folder = folder;
            _pattern = pattern;
        }

        public string Name { get; }

        public void Initialize(string args = null) { }

        IEnumerable<string> Files(string dataPath) => !Directory.Exists(dataPath) ? Enumerable.Empty<string>()
            : Directory.GetFiles(dataPath, _pattern, SearchOption.AllDirectories)
                .Where(f => _folder == null || f.Substring(dataPath.Length).Split(Path.DirectorySeparatorChar, '\\')
                    .Any(d => d == _folder || _folder.StartsWith(".") && d.EndsWith(_folder, System.StringComparison.OrdinalIgnoreCase))).OrderBy(f => f);

        public bool IsDataCardSupported(string dataPath, Properties properties = null) => Files(dataPath).Any();

        public IList<ADM> Import(string dataPath, Properties properties = null)
        {
            return Files(dataPath).Select(f => JsonConvert.DeserializeObject<ADM>(File.ReadAllText(f), Settings)).ToList();
        }

        public void Export(ADM dataModel, string exportPath, Properties properties = null)
        {
            Directory.CreateDirectory(exportPath);
            string name = _pattern.Contains("*") ? _pattern.Replace("*", string.Join("_", (dataModel.Catalog.Fields.FirstOrDefault()?.Description ?? "Field")
                .Split(Path.GetInvalidFileNameChars()))) : _pattern;
            File.WriteAllText(Path.Combine(exportPath, name), JsonConvert.SerializeObject(dataModel, Settings));
        }
    }
}
