// Stand-in for UnityEngine.PlayerPrefs (Unity engine): kept in Application.persistentDataPath/PlayerPrefs.json,
// written through on every Set and read again by Player.Reset. Ints, floats and strings keep their kind.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, JToken> s_Values = new Dictionary<string, JToken>();
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        internal static void Load()
        {
            s_Values = new Dictionary<string, JToken>();
            if (File.Exists(FilePath))
                foreach (var p in JObject.Parse(File.ReadAllText(FilePath)).Properties()) s_Values[p.Name] = p.Value;
        }

        static void Write()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, new JObject(s_Values.Select(kv => new JProperty(kv.Key, kv.Value))).ToString(Formatting.Indented));
        }

        static void Set(string key, JToken value)
        {
            s_Values[key] = value;
            // Unity keeps changed values in memory until PlayerPrefs.Save or the player quits, but
            // this stub rewrites the whole file on each set.
            Write();
        }
        static JToken Get(string key, JTokenType type) => s_Values.TryGetValue(key, out var v) && v.Type == type ? v : null;

        public static void SetInt(string key, int value) => Set(key, new JValue(value));
        public static void SetFloat(string key, float value) => Set(key, new JValue((double)value));
        public static void SetString(string key, string value) => Set(key, new JValue(value));
        public static int GetInt(string key, int defaultValue = 0) => Get(key, JTokenType.Integer)?.Value<int>() ?? defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => Get(key, JTokenType.Float)?.Value<float>() ?? defaultValue;
        public static string GetString(string key, string defaultValue = "") => Get(key, JTokenType.String)?.Value<string>() ?? defaultValue;
        public static bool HasKey(string key) => s_Values.ContainsKey(key);
    }
}
