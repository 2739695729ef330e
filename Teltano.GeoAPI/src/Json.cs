/*
 * Writes feature sets as JSON files with the .taf extension into a working directory and reads
 * them back as typed features. Serialize2File writes one file, or several numbered parts when a
 * set reaches the feature limit, and appends each written path to a plain-text index through
 * AddJson2Index. DeserializeIndexFile and DeserializeIndexFileWithJsonReader walk that index and
 * pass each file through a DeserializeFeatureSet overload. That method turns the untyped features
 * into Point, Line, Polygon or MultiPolygon objects according to the set's GeometryType. The index
 * only grows with each write until DeleteJsonFiles removes it along with the .taf files. The
 * static Serialize and Deserialize methods work on strings and ignore instance state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Teltano.FieldData;
using Newtonsoft.Json;
using System.Linq.Expressions;
using static Teltano.GeoAPI.JsonConverters;
using Teltano.Utils;

namespace Teltano.GeoAPI
{
    public class Json
    {
        private string _workingDirectory;
        private string _indexFile;

        /// <summary>
        /// Default index name, kept when the constructor receives a null or empty name.
        /// </summary>
        private string _indexFileName = "json_index.txt";
        private string _extension = ".taf";

        public Json(string workingDirectory, string indexFileName = "")
        {
            _workingDirectory = workingDirectory;
            if (!string.IsNullOrEmpty(indexFileName))
            {
                _indexFileName = indexFileName;
            }

            // The index path is fixed here, so every later write and read on this instance uses
            // the same file.
            _indexFile = Path.Combine(_workingDirectory, _indexFileName);
        }

        public static string Serialize(object obj)
        {
            // Any serialization exception is swallowed, so callers get an empty string instead of
            // an exception.
            string jsonContent = string.Empty;
            try
            {
                jsonContent = JsonConvert.SerializeObject(obj);
            }
            catch
            {
            }          

            return jsonContent;
        }

        public static object Deserialize(string jsonContent)
        {
            object obj = null;
            try
            {
                // Goes through FeaturesetConverter, unlike DeserializeFeatureSet; any failure
                // leaves obj null, so null is the only error signal.
                obj = JsonConvert.DeserializeObject<Featureset>(jsonContent, new FeaturesetConverter());
            }
            catch
            {
            }
            // Forces a full garbage collection on every call, whether or not deserialization
            // succeeded.
            GC.Collect();
            return obj;
        }

        public void Serialize2File(object obj, string fileNameWithoutExtension, int? maxFeatures, bool index = true)
        {
            // Strips any directory and extension from the argument, so "C:\data\roads.json"
            // becomes "roads" and output always lands in the working directory.
            fileNameWithoutExtension = Path.GetFileNameWithoutExtension(fileNameWithoutExtension);
            string extension = this._extension;
            // A null, zero or negative maxFeatures means no practical limit, so the set is written
            // as a single file.
            int max = int.MaxValue;
            if (maxFeatures.HasValue && maxFeatures.Value > 0)
            {
                max = maxFeatures.Value;
            }
            // The cast throws InvalidCastException if obj is not a Featureset, and nothing here
            // catches it.
            Featureset featureset = (Featureset)obj;
            // The comparison is strict, so a set with exactly max features still takes the split
            // path; with max 100, 100 features go to Split(100).
            if (featureset.Features.Count < max)
            {
                string jsonFile = Path.Combine(_workingDirectory, fileNameWithoutExtension + extension);
                JsonSerializer serializer = new JsonSerializer();
                using (StreamWriter sw = new StreamWriter(jsonFile))
                using (JsonWriter writer = new JsonTextWriter(sw))
                {
                    serializer.Serialize(writer, obj);
                }
                if (index)
                {
                    AddJson2Index(_indexFile, jsonFile);
                }
            }
            else
            {
                var featuresets = featureset.Split(max);
                int length = featuresets.Count;
                int i = 0;
                // For whole numbers "00.##" pads to two digits, so part 3 of 12 of "roads" is
                // written as "roads##03_12.taf".
                string format = "00.##";
                // One serializer is reused for every part; each part gets its own writer, closed
                // before the index line is added.
                JsonSerializer serializer = new JsonSerializer();
                for (i = 0; i < length; i++)
                {
                    Featureset newFeatureset = featuresets[i];
                    string jsonFile = Path.Combine(_workingDirectory, fileNameWithoutExtension + "##" + (i + 1).ToString(format) + "_" + length.ToString(format) + extension);

                    using (StreamWriter sw = new StreamWriter(jsonFile))
                    using (JsonWriter writer = new JsonTextWriter(sw))
                    {
                        serializer.Serialize(writer, newFeatureset);
                    }
                    if (index)
                    {
                        AddJson2Index(_indexFile, jsonFile);
                    }
                }
            }
        }

        /// <summary>
        /// The StreamWriter is flushed but not disposed, because disposing it would close the
        /// MemoryStream. The position is rewound so readers start at the first byte, and the caller
        /// owns the returned stream.
        /// </summary>
        private static Stream ToStream(string s)
        {
            var stream = new MemoryStream();
            var writer = new StreamWriter(stream);
            writer.Write(s);
            writer.Flush();
            stream.Position = 0;
            return stream;
        }

        /// <summary>
        /// Se jsonContent for muito grande, retornará out of memory, entao usar classe de leitura/escrita por partes.
        /// </summary>
        /// <param name="jsonContent"></param>
        /// <returns></returns>
        public static dynamic DeserializeFeatureSet(string jsonContent)
        {
            // Declared dynamic, but the value returned is always the Featureset built below, or
            // null if Features was never reached.
            Featureset obj = null;
            try
            {
                List<object> features2 = new List<object>();

                // Features first come back untyped; each item's ToString text is parsed again
                // below into the concrete geometry class.
                obj = JsonConvert.DeserializeObject<Featureset>(jsonContent);
                switch (obj.GeometryType)
                {
                    case GeometryType.Point:
                        {
                            foreach (var item in obj.Features.ToList())
                            {
                                features2.Add(JsonConvert.DeserializeObject<Point>(Convert.ToString(item.ToString())));
                            }
                        }
                        break;
                    case GeometryType.Line:
                        {
                            foreach (var item in obj.Features.ToList())
                            {
                                features2.Add(JsonConvert.DeserializeObject<Line>(Convert.ToString(item.ToString())));
                            }
                        }
                        break;
                    case GeometryType.Polygon:
                        {
                            foreach (var item in obj.Features.ToList())
                            {
                                features2.Add(JsonConvert.DeserializeObject<Polygon>(Convert.ToString(item.ToString())));
                            }
                        }
                        break;
                    case GeometryType.MultiPolygon:
                        {
                            foreach (var item in obj.Features.ToList())
                            {
                                features2.Add(JsonConvert.DeserializeObject<MultiPolygon>(Convert.ToString(item.ToString())));
                            }
                        }
                        break;
                    // Any other GeometryType leaves features2 empty, so the original untyped
                    // features stay unless the set had none.
                    default:
                        break;
                }

                // The list is swapped only when every item was converted. With 5 features of a
                // handled type, all 5 convert and replace the originals.
                if (features2.Count == obj.Features.Count)
                {
                    obj.Features = features2;
                }
            }
            catch (Exception)
            {
                // Exceptions are rethrown unchanged, so unlike Deserialize this method reports bad
                // JSON to the caller.
                throw;
            }

            GC.Collect();
            return obj;
        }

        /// <summary>
        /// Streaming counterpart of the string overload. The supplied serializer reads only the
        /// outer Featureset, and each feature is parsed again with JsonConvert defaults.
        /// </summary>
        public static dynamic DeserializeFeatureSet(JsonSerializer serializer, JsonReader reader)
        {
            Featureset obj = null;
            try
            {
                List<object> features2 = new List<object>();

                // Reads from the reader's current position, so the caller must hand over a reader
                // positioned at the start of a Featureset.
                obj = serializer.Deserialize<Featureset>(reader);

                switch (obj.GeometryType)
                {
                    case GeometryType.Point:
                        {
                            foreach (var item in obj.Features.ToList())
                            {
                                features2.Add(JsonConvert.DeserializeObject<Point>(Convert.ToString(item.ToString())));
                            }
                        }
                        break;
                    case GeometryType.Line:
                        {
                            foreach (var item in obj.Features.ToList())
                            {
                                features2.Add(JsonConvert.DeserializeObject<Line>(Convert.ToString(item.ToString())));
                            }
                        }
                        break;
                    case GeometryType.Polygon:
                        {
                            foreach (var item in obj.Features.ToList())
                            {
                                features2.Add(JsonConvert.DeserializeObject<Polygon>(Convert.ToString(item.ToString())));
                            }
                        }
                        break;
                    case GeometryType.MultiPolygon:
                        {
                            foreach (var item in obj.Features.ToList())
                            {
                                features2.Add(JsonConvert.DeserializeObject<MultiPolygon>(Convert.ToString(item.ToString())));
                            }
                        }
                        break;
                    default:
                        break;
                }

                if (features2.Count == obj.Features.Count)
                {
                    obj.Features = features2;
                }
            }
            catch (Exception)
            {
                throw;
            }

            GC.Collect();
            return obj;
        }

        #region json file index

        /// <summary>
        /// Method responsible for adding content to the index file.
        /// </summary>
        /// <param name="indexFile"></param>
        /// <param name="jsonFile"></param>
        private void AddJson2Index(string indexFile, string jsonFile)
        {
            // Appends one full path per line as UTF-8; the readers below
            // read the file with File.ReadAllLines, which treats each line as a path.
            using (StreamWriter w = new StreamWriter(indexFile, true, new UTF8Encoding(false)))
            {
                // Opening in append mode creates the index if it is absent, so the first write
                // needs no setup.
                w.WriteLine(jsonFile);
            }
        }

        /// <summary>
        /// Method responsible for deleting all files with the extension defined in the _extension field.
        /// </summary>
        public void DeleteJsonFiles()
        {
            // Only the top level of the working directory is searched; .taf files in subfolders
            // are left in place.
            string[] files = Directory.GetFiles(_workingDirectory, "*" + this._extension, SearchOption.TopDirectoryOnly);

            foreach (string item in files)
                File.Delete(item);

            // The index is removed after the data files, so it never lists paths that survived the
            // deletion.
            DeleteIndexFile();
        }

        /// <summary>
        /// Method responsable for deleting the index file that contains all names of .json files.
        /// </summary>
        private void DeleteIndexFile()
        {
            if (File.Exists(_indexFile))
            {
                File.Delete(_indexFile);
            }
        }

        public List<string> ReadIndexFile()
        {
            List<string> results = new List<string>();
            // A missing index yields an empty list, not an exception.
            if (!File.Exists(_indexFile)) { return results; }

            // Lines come back exactly as stored, full paths in write order, blank lines included.
            results = File.ReadAllLines(_indexFile)?.ToList();

            return results;
        }

        public List<Featureset> DeserializeIndexFile()
        {
            List<Featureset> featuresets = new List<Featureset>();
            if (!File.Exists(_indexFile)) { return featuresets; }

            var lines = File.ReadAllLines(_indexFile);
            foreach (var jsonFile in lines)
            {
                // Blank lines and paths whose files no longer exist are skipped, so the result can
                // hold fewer sets than the index has lines.
                if (!string.IsNullOrEmpty(jsonFile))
                {
                    if (File.Exists(jsonFile))
                    {
                        string jsonContent = File.ReadAllText(jsonFile);
                        Featureset obj = DeserializeFeatureSet(jsonContent);
                        // Drops the file text before the collection so the string can be reclaimed
                        // before the next file is read.
                        jsonContent = null;
                        GC.Collect();
                        featuresets.Add(obj);
                    }
                }
            }

            // Several sets are combined with FeaturesetExtensions.Merge (second argument false); a
            // single set is returned as read.
            if (featuresets?.Count > 1) featuresets = FeaturesetExtensions.Merge(featuresets, false);

            return featuresets;
        }

        /// <summary>
        /// Returns one entry per index line without merging, and reads each file through a stream
        /// instead of loading it whole as a string.
        /// </summary>
        public List<object> DeserializeIndexFileWithJsonReader()
        {
            List<object> featuresets = new List<object>();
            if (!File.Exists(_indexFile)) { return featuresets; }

            var lines = File.ReadAllLines(_indexFile);
            foreach (var jsonFile in lines)
            {
                // Each line is opened directly as a path, with no blank-line or existence check,
                // so a missing file makes StreamReader throw.
                using (StreamReader sr = new StreamReader(jsonFile))
                using (JsonReader reader = new JsonTextReader(sr))
                {
                    var features = DeserializeFeatureSet(new JsonSerializer(), reader);
                    featuresets.Add(features);
                }
            }

            GC.Collect();

            return featuresets;
        }
        #endregion
    }
}
