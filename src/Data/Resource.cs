/*
 * Keeps resource counts by integer key, the player's level and exp, the offline limits, and
 * unlocks of systems gated by level. Unlocks post a notification and are saved by name.
 */
using System.Collections.Generic;
using System.Linq;
using GameLib.NotificationCenter;
using Newtonsoft.Json.Linq;

public class ResourceData
{
    public double count;
    public void ReloadCount(double count) => this.count = count;
}

/// <summary>Keys: 1 main gold, 2 gems, 2 + n event n's gold.</summary>
public class ResourceDataHandler : DataHandler<ResourceDataHandler>, IDataHandler
{
    Dictionary<int, ResourceData> _datas;

    /// <summary>
    /// An unknown key creates and stores an entry with a count of zero, so that entry is saved too.
    /// </summary>
    public ResourceData GetCacheData(int key) => _datas.TryGetValue(key, out var d) ? d : _datas[key] = new ResourceData();
    public bool CheckEnough(int key, double cost) => GetCacheData(key).count >= cost;
    /// <summary>
    /// Example: cost 100 with 30 held gives 70; with 150 held it gives 0.
    /// </summary>
    public double GetLackCount(int key, double cost) => Mathd.Max(cost - GetCacheData(key).count, 0);

    public void LoadCacheData(JToken data) =>
        _datas = (data ?? ModuleManager.Config<JToken>("resource")).ToObject<Dictionary<int, ResourceData>>();
    public void SaveCacheData() => ModuleManager.Write("resource", _datas);
}

public class GameUserData
{
    public int userLevel = 1;
    public double exp;

    /// <summary>Exp needed to go from level - 1 to level: 50·2^(level-2).</summary>
    public double getLevelExp(int level) => 50 * Mathd.Pow(2, level - 2);
    public void addExp(double exp) => this.exp += exp;
    public void addLevel()
    {
        // Example: level 1 with 70 exp costs getLevelExp(2) = 50, leaving level 2 with 20 exp.
        exp -= getLevelExp(userLevel + 1);
        userLevel++;
    }
}

public class UserDataHandler : DataHandler<UserDataHandler>, IDataHandler
{
    public GameUserData GameUserData;
    /// <summary>
    /// No save means level 1 and 0 exp.
    /// </summary>
    public void LoadCacheData(JToken data) => GameUserData = data?.ToObject<GameUserData>() ?? new GameUserData();
    public void SaveCacheData() => ModuleManager.Write("user", GameUserData);
}

public class OfflineConfig
{
    public int maxTime, minTime; // seconds
}

public class OfflineDataHandler : DataHandler<OfflineDataHandler>
{
    public OfflineConfig offlineConfig;
    public double originOfflineAddGold, offlineAddGold;
    public int resourceGoldKey = 1;
    internal void Reload() => offlineConfig = ModuleManager.Config<OfflineConfig>("offline");
}

public class UnlockSystemData
{
    public string name;
    public int level;
    public bool unlocked;
}

public class UnlockSystemDataHandler : DataHandler<UnlockSystemDataHandler>, IDataHandler
{
    public bool updateUnlockSystem;
    List<UnlockSystemData> _systems;

    /// <summary>Posts "UnlockSystem" (source: its name) once for each system whose level is reached.</summary>
    public void checkUnlockSystemByLevel(int level)
    {
        // Nothing unlocks while this flag is false.
        if (!updateUnlockSystem) return;
        // Systems already unlocked are skipped, so each system posts once across all calls and
        // loads.
        var reached = _systems.FindAll(s => !s.unlocked && s.level <= level);
        foreach (var s in reached)
        {
            s.unlocked = true;
            NotificationCenter.Default.Post("UnlockSystem", s.name, s);
        }
        // The file is written only when something was unlocked.
        if (reached.Count > 0) SaveCacheData();
    }

    public void LoadCacheData(JToken data)
    {
        _systems = ModuleManager.Config<List<UnlockSystemData>>("unlockSystem");
        var unlocked = data?.ToObject<List<string>>() ?? new List<string>();
        // Matching is by name, and saved names no longer in config are dropped at the next save.
        foreach (var s in _systems) s.unlocked = unlocked.Contains(s.name);
    }

    public void SaveCacheData() => ModuleManager.Write("unlockSystem", _systems.Where(s => s.unlocked).Select(s => s.name));
}
