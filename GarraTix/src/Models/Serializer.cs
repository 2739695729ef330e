/*
 * Wraps Newtonsoft.Json so callers turn objects into JSON text and back, using its default
 * serializer settings.
 */
using Newtonsoft.Json;

namespace GarraTix.Models
{
    public class Serializer
    {
        public string Serialize<T>(T @object)
        {
            return JsonConvert.SerializeObject(@object);
        }

        public T Deserialize<T>(string @object)
        {
            return JsonConvert.DeserializeObject<T>(@object);
        }
    }
}
