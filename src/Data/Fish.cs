/*
 * Keeps the sheep's speed and output levels and derives the current values and upgrade costs from
 * the "main" curve. Only the two levels are saved, and the rest is recomputed from config on each
 * load.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

/// <summary>Each value at level L is a·k^(L-1) from its pair (a, aCF); levels stop at speedMax / outputMax.</summary>
public class FishConfig
{
    public double speed, speedCF, speedCost, speedCostCF, output, outputCF, outputCost, outputCostCF;
    public int speedMax, outputMax;
}

public class FishData
{
    public int speedLevel = 1, outputLevel = 1;
    public double speed;  // seconds per shearing
    public double output; // gold per shearing and razor speed
    public double speedCost, outputCost;
    public bool isSpeedMaxLevel, isOutputMaxLevel;
    FishConfig _config;

    public void updateConfig(FishConfig config)
    {
        _config = config;
        // Example: speed 3, speedCF 0.9, speedLevel 3 gives 3·0.81 = 2.43 seconds per shearing.
        speed = config.speed * Mathd.Pow(config.speedCF, speedLevel - 1);
        speedCost = config.speedCost * Mathd.Pow(config.speedCostCF, speedLevel - 1);
        isSpeedMaxLevel = speedLevel >= config.speedMax;
        output = config.output * Mathd.Pow(config.outputCF, outputLevel - 1);
        outputCost = config.outputCost * Mathd.Pow(config.outputCostCF, outputLevel - 1);
        isOutputMaxLevel = outputLevel >= config.outputMax;
    }

    public void upgradeSpeed()
    {
        // This relies on updateConfig having run once already, since _config is only set there.
        speedLevel++;
        updateConfig(_config);
    }

    public void upgradeOutput()
    {
        outputLevel++;
        updateConfig(_config);
    }
}

public class FishDataHandler : DataHandler<FishDataHandler>, IDataHandler
{
    public FishData fishData;
    public Dictionary<string, FishConfig> fishConfigs;

    public void LoadCacheData(JToken data)
    {
        fishConfigs = ModuleManager.Config<Dictionary<string, FishConfig>>("fish");
        // Only the saved levels matter here, because the next line overwrites every derived field.
        fishData = data?.ToObject<FishData>() ?? new FishData();
        fishData.updateConfig(fishConfigs["main"]);
    }

    public void SaveCacheData() => ModuleManager.Write("fish", new { fishData.speedLevel, fishData.outputLevel });
}

public class FishUIData
{
    public ObjectConfig objectConfig;
    public FishUIData(FishData fishData, EducationData eduData) => objectConfig = ConfigHandler<ObjectDataHandler>.Instance.GetObjectConfig("fish");
}
