/*
 * Config tables for objects and rewards loaded from Resources. Reload must run before any lookup.
 */
using System.Collections.Generic;

public class ObjectConfig
{
    public string Key, Type, Title, Desc, Url, FullUrl;
    public int Id;
}

public class ObjectKeyCount
{
    /// <summary>
    /// Pairs an object key with an amount.
    /// </summary>
    public string Key;
    public double Count;
    public ObjectKeyCount(string Key, double Count)
    {
        this.Key = Key;
        this.Count = Count;
    }
}

public class ObjectDataHandler : ConfigHandler<ObjectDataHandler>
{
    List<ObjectConfig> _configs;
    internal void Reload() => _configs = ModuleManager.Config<List<ObjectConfig>>("object");
    /// <summary>
    /// Returns the first match or null.
    /// </summary>
    public ObjectConfig GetObjectConfig(string key) => _configs.Find(o => o.Key == key);
    public ObjectConfig GetObjectConfig(string type, int id) => _configs.Find(o => o.Type == type && o.Id == id);
}

public class RewardDataHandler : ConfigHandler<RewardDataHandler>
{
    Dictionary<int, List<ObjectKeyCount>> _rewards;
    internal void Reload() => _rewards = ModuleManager.Config<Dictionary<int, List<ObjectKeyCount>>>("reward");
    /// <summary>
    /// An unknown reward id gets a new empty list on each call, and that list is not stored.
    /// </summary>
    public List<ObjectKeyCount> GetRewardList(int rewardId) => _rewards.TryGetValue(rewardId, out var list) ? list : new List<ObjectKeyCount>();
}
