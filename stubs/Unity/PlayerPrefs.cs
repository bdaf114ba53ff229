// Unity 替身 (stand-in): not the real engine.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    /// <summary>存在数据目录下的一个 JSON 文件 PlayerPrefs.json 里，每次 Set/Delete 都写盘</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> s_Values;

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
        internal static void Reset() => s_Values = null;

        static Dictionary<string, object> Values
        {
            get
            {
                if (s_Values != null) return s_Values;
                s_Values = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                {
                    var loaded = JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath));
                    if (loaded != null)
                        foreach (var p in loaded)
                            s_Values[p.Key] = p.Value is long l ? (int)l : p.Value is double d ? (float)d : p.Value?.ToString();
                }
                return s_Values;
            }
        }

        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FilePath)));
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values, Formatting.Indented));
        }

        /// <summary>
        /// Each Set writes the whole file to disk at once, and so do DeleteKey and DeleteAll,
        /// whereas Unity keeps changes in memory until Save is called or the application quits
        /// normally.
        /// </summary>
        static void Set(string key, object value) { Values[key] = value; Save(); }
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value ?? "");
        public static float GetFloat(string key, float defaultValue = 0f) => Values.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static bool HasKey(string key) => Values.ContainsKey(key);

        public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }
    }
}
