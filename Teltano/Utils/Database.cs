/*
 * Builds an AGKID key by joining client, farm, field, group, type and name with '#'. The passable
 * value is appended as a seventh part only when it is neither null nor empty.
 */
namespace Teltano.Utils
{
    public static class Database
    {
        /// <summary>
        /// AGKID: "CLIENTE#FAZENDA#TALHAO#GRUPO#TIPO#NOME", com "#P"/"#NP" no fim quando há
        /// </summary>
        public static string CreateAGKID(string client, string farm, string field, string group, string type, string name, string passable = null)
        {
            string id = client + "#" + farm + "#" + field + "#" + group + "#" + type + "#" + name;
            if (!string.IsNullOrEmpty(passable)) id += "#" + passable;
            return id;
        }
    }
}
