using System.IO;
using System.Text.Json;
using UnityEngine;

namespace Assets.Script.Libraries
{
    /// <summary>
    /// Keeps an object's public fields as JSON in a file named after its key, in the player's data
    /// folder.
    /// </summary>
    public class DataSaver
    {
        static JsonSerializerOptions jsoOptions = new JsonSerializerOptions() { IncludeFields = true };

        static string FilePath(string sKey)
        {
            return Path.Combine(Application.persistentDataPath, sKey + ".json");
        }

        public static void saveData<T>(T dataToSave, string sKey)
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath(sKey), JsonSerializer.Serialize(dataToSave, jsoOptions));
        }

        /// <summary>
        /// Gives default(T) when nothing was saved under the key.
        /// </summary>
        public static T loadData<T>(string sKey)
        {
            if (!File.Exists(FilePath(sKey)))
            {
                return default(T);
            }
            return JsonSerializer.Deserialize<T>(File.ReadAllText(FilePath(sKey)), jsoOptions);
        }
    }
}
