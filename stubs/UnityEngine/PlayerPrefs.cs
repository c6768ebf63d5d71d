// Stand-in for Unity's PlayerPrefs: ints and strings kept in <persistentDataPath>/playerprefs.json.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine;

public static class PlayerPrefs
{
    static Dictionary<string, object> _data;
    static string _file;

    // Reloaded whenever persistentDataPath changes.
    static Dictionary<string, object> Data
    {
        get
        {
            string f = Path.Combine(Application.persistentDataPath, "playerprefs.json");
            if (_data != null && f == _file) return _data;
            _file = f;
            _data = new Dictionary<string, object>();
            if (File.Exists(f))
                foreach (var kv in JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(f)))
                    _data[kv.Key] = kv.Value.ValueKind == JsonValueKind.Number ? kv.Value.GetInt32() : kv.Value.GetString();
            return _data;
        }
    }

    public static int GetInt(string key, int defaultValue = 0) => Data.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
    public static string GetString(string key, string defaultValue = "") => Data.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
    public static bool HasKey(string key) => Data.ContainsKey(key);
    /// <summary>
    /// Each set writes the whole file at once, where Unity keeps changes in memory until Save or
    /// quit.
    /// </summary>
    public static void SetInt(string key, int value) { Data[key] = value; Save(); }
    public static void SetString(string key, string value) { Data[key] = value; Save(); }
    public static void Save()
    {
        var d = Data;
        File.WriteAllText(_file, JsonSerializer.Serialize(d));
    }
}
