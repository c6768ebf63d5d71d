/*
 * Turns the razor configs into BuoyData objects, each of which derives its speed and cost from its
 * level and status. Saved [id, status, level] triples are then applied over those objects, and
 * saving writes the same triples back. BuoyUIData keeps only the razor's ObjectConfig.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

class BuoyConfig
{
    public int id, status, maxLevel;
    public double speed, speedCF, cost, costCF;
}

public class BuyoEventShowConfig
{
    public List<int> showList;
}

public class BuoyData
{
    public enum BuoyStatus { LOCK = 1, ALREADYGET = 2, UNLOCK = 3 }

    public int id, status, level = 1;
    public double speed; // the razor's share of the output
    public double cost;  // to unlock (ALREADYGET), else to reach the next level
    public bool isMaxLevel;
    public ObjectConfig objectConfig;
    BuoyConfig _config;

    internal BuoyData(BuoyConfig config)
    {
        _config = config;
        id = config.id;
        status = config.status;
        // This lookup needs ObjectDataHandler to be reloaded already.
        objectConfig = ConfigHandler<ObjectDataHandler>.Instance.GetObjectConfig("buoy", id);
        refresh();
    }

    internal void refresh()
    {
        // Example: speed 2, speedCF 1.5, level 3 gives 2·1.5² = 4.5.
        speed = _config.speed * Mathd.Pow(_config.speedCF, level - 1);
        // An unlocked razor prices its next level; any other status prices the unlock at level −
        // 1. Example: cost 100, costCF 2, level 1 gives 200 when unlocked and 100 otherwise.
        cost = _config.cost * Mathd.Pow(_config.costCF, status == (int)BuoyStatus.UNLOCK ? level : level - 1);
        isMaxLevel = level >= _config.maxLevel;
    }

    public void unlock()
    {
        status = (int)BuoyStatus.UNLOCK;
        refresh();
    }

    public void upgradeLevel()
    {
        level++;
        refresh();
    }
}

public class BuoyDataHandler : DataHandler<BuoyDataHandler>, IDataHandler
{
    public Dictionary<int, BuoyData> buoyDatas;
    public BuoyData[] buoyDataArray;
    public Dictionary<string, BuyoEventShowConfig> eventShowConfigs;

    public void LoadCacheData(JToken data)
    {
        var config = ModuleManager.Config<JObject>("buoy");
        eventShowConfigs = config["show"].ToObject<Dictionary<string, BuyoEventShowConfig>>();
        // The array keeps the config's order. ToDictionary throws on a duplicate id.
        buoyDataArray = config["razors"].ToObject<List<BuoyConfig>>().ConvertAll(c => new BuoyData(c)).ToArray();
        buoyDatas = buoyDataArray.ToDictionary(b => b.id);
        // Saved as [id, status, level] per razor.
        foreach (var s in data?.ToObject<int[][]>() ?? Array.Empty<int[]>())
        {
            // Saved ids missing from the config are skipped; razors with no saved entry keep their
            // config status and level 1.
            if (!buoyDatas.TryGetValue(s[0], out var b)) continue;
            b.status = s[1];
            b.level = s[2];
            b.refresh();
        }
    }

    public void SaveCacheData() => ModuleManager.Write("buoy", Array.ConvertAll(buoyDataArray, b => new[] { b.id, b.status, b.level }));
}

public class BuoyUIData
{
    public ObjectConfig objectConfig;
    public BuoyUIData(BuoyData buoyData, EducationData eduData) => objectConfig = buoyData.objectConfig;
}
