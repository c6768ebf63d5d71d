/*
 * Supplies lazy singletons, the load and save contract of the saved modules, and ModuleManager.
 * ModuleManager parses config JSON from Resources, reads and writes one JSON file per module, and
 * reloads every handler in a fixed order. SettingManager caches the scene name from PlayerPrefs,
 * and CacheUtils caches downloaded textures by URL.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

public class SingletonData<T> where T : new()
{
    static T _instance;
    /// <summary>
    /// One instance per T is created on first access and is never replaced.
    /// </summary>
    public static T Instance => _instance ??= new T();
}

public class DataHandler<T> : SingletonData<T> where T : new() {}

public class ConfigHandler<T> : SingletonData<T> where T : new() {}

/// <summary>A saved module: LoadCacheData gets its saved JSON (null when none) and fills in the config's defaults.</summary>
public interface IDataHandler
{
    void LoadCacheData(JToken data);
    void SaveCacheData();
}

/// <summary>The "DB": one JSON file per module in &lt;persistentDataPath&gt;/db/.</summary>
public class ModuleManager : ConfigHandler<ModuleManager>
{
    public Dictionary<string, IDataHandler> moduleDatas;
    public bool firstLogin;

    static string DbDir => Path.Combine(Application.persistentDataPath, "db");
    /// <summary>
    /// Unix time in seconds, with a millisecond fraction.
    /// </summary>
    internal static double Now => DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() / 1000.0;
    /// <summary>
    /// Config is parsed again on each call and is not cached.
    /// </summary>
    internal static T Config<T>(string name) => JsonConvert.DeserializeObject<T>(Resources.Load<TextAsset>("Config/" + name).text);

    internal static void Write(string module, object data)
    {
        Directory.CreateDirectory(DbDir);
        // Each save replaces the module's whole file.
        File.WriteAllText(Path.Combine(DbDir, module + ".json"), JsonConvert.SerializeObject(data));
    }

    public void ReloadGameData()
    {
        // Config-only handlers first: events and razors look up their ObjectConfigs while loading.
        ConfigHandler<ObjectDataHandler>.Instance.Reload();
        ConfigHandler<RewardDataHandler>.Instance.Reload();
        DataHandler<OfflineDataHandler>.Instance.Reload();
        moduleDatas = new Dictionary<string, IDataHandler>
        {
            ["adFreeUpgrade"] = DataHandler<AdFreeUpgradeDataHandler>.Instance,
            ["adProp"] = DataHandler<AdPropDataHandler>.Instance,
            ["buoy"] = DataHandler<BuoyDataHandler>.Instance,
            ["event"] = DataHandler<EventDataHandler>.Instance,
            ["fish"] = DataHandler<FishDataHandler>.Instance,
            ["resource"] = DataHandler<ResourceDataHandler>.Instance,
            ["user"] = DataHandler<UserDataHandler>.Instance,
            ["unlockSystem"] = DataHandler<UnlockSystemDataHandler>.Instance,
            ["shop"] = DataHandler<ShopDataHandler>.Instance,
        };
        firstLogin = true;
        foreach (var kv in moduleDatas)
        {
            string file = Path.Combine(DbDir, kv.Key + ".json");
            JToken data = File.Exists(file) ? JToken.Parse(File.ReadAllText(file)) : null;
            // firstLogin stays true only if none of the module files exist.
            firstLogin &= data == null;
            kv.Value.LoadCacheData(data);
        }
        // This runs after every module has loaded, because it reads the event data and the scene
        // name.
        DataHandler<EventDataHandler>.Instance.refreshOfflineDuration();
    }

    public void DropDB()
    {
        // Only the files go; handlers keep their loaded state in memory until ReloadGameData runs.
        if (Directory.Exists(DbDir)) Directory.Delete(DbDir, true);
        // The current scene is saved game state too: a fresh game starts in "main".
        PlayerPrefs.SetString("currentSceneName", "main");
    }
}

public class SettingManager : SingletonData<SettingManager>
{
    string _sceneName;
    public string currentSceneName
    {
        // PlayerPrefs is read once and then cached. The setter changes only the cache, and
        // CleanCacheData forces a new read.
        get => _sceneName ??= PlayerPrefs.GetString("currentSceneName", "main");
        set => _sceneName = value;
    }
    public void CleanCacheData() => _sceneName = null;
}

public class CacheUtils : SingletonData<CacheUtils>
{
    Dictionary<string, Texture2D> _textures = new Dictionary<string, Texture2D>();

    /// <summary>The cached texture for url, else downloads and decodes it; null on any failure.</summary>
    public Texture2D AddImageTexture(string url)
    {
        try
        {
            if (_textures.TryGetValue(url, out var cached)) return cached;
            using var http = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };
            var tex = new Texture2D(2, 2);
            // Blocks the calling thread until the download ends or the 5-second timeout passes.
            // Failures are not cached, so a later call tries again.
            if (!tex.LoadImage(http.GetByteArrayAsync(url).GetAwaiter().GetResult())) return null;
            return _textures[url] = tex;
        }
        catch (Exception e)
        {
            Debug.LogWarning("AddImageTexture " + url + ": " + e.Message);
            return null;
        }
    }
}
