// Stands in for Trimble.Ag.FarmModel.TMX: the card's summary and its reader (the card's .tmx files hold the summary as plain JSON).
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace Trimble.Ag.FarmModel.TMX
{
    public class Summary
    {
        public List<Client> Clients { get; set; } = new List<Client>();
        public List<Farm> Farms { get; set; } = new List<Farm>();
        public List<Field> Fields { get; set; } = new List<Field>();
        public List<Task> Tasks { get; set; } = new List<Task>();
    }

    public class TMXReader
    {
        /// <summary>Farm, field and task references and the geometry and pattern types are kept in the file.</summary>
        public static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            TypeNameHandling = TypeNameHandling.Auto, PreserveReferencesHandling = PreserveReferencesHandling.Objects, Formatting = Formatting.Indented
        };

        string _folder;

        public void ValidateFolder(string folder)
        {
            if (!Directory.Exists(folder)) throw new DirectoryNotFoundException(folder);
            _folder = folder;
        }

        /// <summary>Adds the contents of every .tmx below the folder to the summary; none found is an error.</summary>
        public void ReadFiles(Summary summary)
        {
            string[] files = Directory.GetFiles(_folder, "*.tmx", SearchOption.AllDirectories).OrderBy(f => f).ToArray();
            if (files.Length == 0) throw new FileNotFoundException("*.tmx", _folder);
            foreach (string file in files)
            {
                Summary s = JsonConvert.DeserializeObject<Summary>(File.ReadAllText(file), Settings);
                summary.Clients.AddRange(s.Clients);
                summary.Farms.AddRange(s.Farms);
                summary.Fields.AddRange(s.Fields);
                summary.Tasks.AddRange(s.Tasks);
            }
        }

        public static void WriteFile(Summary summary, string file)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, JsonConvert.SerializeObject(summary, Settings));
        }
    }
}
