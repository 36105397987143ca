// Stand-in for Unity's PlayerPrefs (UnityEngine): float preferences kept in a JSON file (PlayerPrefs.FilePath)
// so a restart keeps them.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static string _filePath = "playerprefs.json";
        private static Dictionary<string, float> _values;

        // The file Save() writes and the first read loads; setting it drops what was loaded.
        public static string FilePath
        {
            get { return _filePath; }
            set
            {
                _filePath = value;
                _values = null;
            }
        }

        private static Dictionary<string, float> Values => _values = _values ?? (File.Exists(_filePath)
            ? JsonConvert.DeserializeObject<Dictionary<string, float>>(File.ReadAllText(_filePath)) : null) ?? new Dictionary<string, float>();

        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static float GetFloat(string key) => Values.TryGetValue(key, out var value) ? value : 0f;
        public static void SetFloat(string key, float value) => Values[key] = value;
        public static void Save() => File.WriteAllText(_filePath, JsonConvert.SerializeObject(Values, Formatting.Indented));
    }
}
