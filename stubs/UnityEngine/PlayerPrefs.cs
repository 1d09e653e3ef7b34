// Stand-in for UnityEngine's PlayerPrefs (engine not available here): a JSON file playerprefs.json under Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, JToken> sValues;
        static string sLoadedFrom;

        static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.json");

        static Dictionary<string, JToken> Values
        {
            get
            {
                if (sValues == null || sLoadedFrom != FilePath) Reload();
                return sValues;
            }
        }

        /// <summary>Re-reads the file (hook for tests; also done when persistentDataPath changes).</summary>
        public static void Reload()
        {
            sLoadedFrom = FilePath;
            sValues = new Dictionary<string, JToken>();
            try
            {
                if (File.Exists(sLoadedFrom) && JToken.Parse(File.ReadAllText(sLoadedFrom)) is JObject o)
                    foreach (var p in o.Properties()) sValues[p.Name] = p.Value;
            }
            catch (System.Exception e) { Debug.LogError("PlayerPrefs: cannot read " + sLoadedFrom + ": " + e.Message); }
        }

        static void Write()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            var o = new JObject();
            foreach (var kv in sValues) o[kv.Key] = kv.Value;
            File.WriteAllText(FilePath, o.ToString(Formatting.Indented));
        }

        /// <summary>
        /// Every change rewrites the file at once, unlike Unity, which keeps changes in memory
        /// until PlayerPrefs.Save is called or the application quits.
        /// </summary>
        static void Set(string key, JToken value) { Values[key] = value; Write(); }

        public static void SetString(string key, string value) => Set(key, new JValue(value));
        public static string GetString(string key) => GetString(key, "");
        static string GetString(string key, string defaultValue) =>
            Values.TryGetValue(key, out var v) && v.Type == JTokenType.String ? (string)v : defaultValue;
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteKey(string key) { if (Values.Remove(key)) Write(); }
        public static void DeleteAll() { Values.Clear(); Write(); }
    }
}
