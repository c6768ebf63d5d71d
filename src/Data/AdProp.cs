/*
 * Keeps the state of the timed ad props and the free-upgrade offer. Config types are filled from
 * JSON resources, and two handlers load and save their module files through ModuleManager.
 * AdPropUIData is a timer that alternates between a hidden wait of appearTime and a shown span of
 * showTime, raising an event at each switch. ResourceMultipleData holds a boost factor that
 * applies only while its countdown runs. AdFreeUpgradeUIData counts paid upgrades, opens the free
 * offer on every Nth one and saves through EducationData.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class AdPropConfigRoot
{
    public AdPropConfig outputConfig, speedupConfig, addGoldConfig;
}

public class AdPropConfig
{
    public int id; // 1 output, 2 speed-up, 3 add-gold
    public AdPropParam ad, notAd;
    public float appearTime, showTime; // seconds until the prop appears, and how long it stays
}

public class AdPropParam
{
    public float duration, extra;
}

public class AdPropDataHandler : DataHandler<AdPropDataHandler>, IDataHandler
{
    public AdPropConfigRoot adPropConfig;
    public float goldMultiple, speedupMultiple;
    public double goldMultipleExpiredTime, speedupMultipleExpiredTime; // Unix seconds

    public void LoadCacheData(JToken data)
    {
        // Defaults are set before PopulateObject, so a save that lacks a field leaves that field
        // at its default instead of keeping a value from an earlier load.
        adPropConfig = ModuleManager.Config<AdPropConfigRoot>("adProp");
        goldMultiple = speedupMultiple = 1;
        goldMultipleExpiredTime = speedupMultipleExpiredTime = 0;
        if (data != null) JsonConvert.PopulateObject(data.ToString(), this);
    }

    /// <summary>
    /// The anonymous object's property names match the fields, which lets PopulateObject in
    /// LoadCacheData map the saved file back onto this handler.
    /// </summary>
    public void SaveCacheData() => ModuleManager.Write("adProp", new { goldMultiple, goldMultipleExpiredTime, speedupMultiple, speedupMultipleExpiredTime });
}

/// <summary>Waits appearTime, shows the prop for showTime (or until setAdPropOverStatus), then waits again.</summary>
public class AdPropUIData
{
    AdPropConfig _config;
    float _time;
    bool _shown;
    public event OnPrepareAppearAdProp prepareAppearAdProp;
    public event OnDisappearAdProp disappearAdPropEvent;

    /// <summary>
    /// Restarts the appear wait from zero with the prop hidden, and raises no disappear event even
    /// if a prop was shown.
    /// </summary>
    public void startAdProp(AdPropConfig config, EducationData eduData)
    {
        _config = config;
        _time = 0;
        _shown = false;
    }

    /// <summary>
    /// With appearTime 10 and showTime 5: after 10 s hidden the prop shows and the timer resets,
    /// after 5 more it hides, so one full cycle lasts 15 s.
    /// </summary>
    public void updateAdProp(float dt)
    {
        _time += dt;
        if (_shown && _time >= _config.showTime)
        {
            setAdPropOverStatus();
        }
        else if (!_shown && _time >= _config.appearTime)
        {
            _shown = true;
            _time = 0;
            prepareAppearAdProp?.Invoke(_config);
        }
    }

    public void setAdPropOverStatus()
    {
        // The timer resets even when nothing is shown, so calling this while hidden restarts the
        // appear wait without raising an event.
        _time = 0;
        if (!_shown) return;
        _shown = false;
        disappearAdPropEvent?.Invoke(_config);
    }

    public void testAdProp()
    {
        // Because the next updateAdProp adds dt before it compares, even a dt of 0 then makes the
        // prop appear.
        if (!_shown) _time = _config.appearTime;
    }
}

/// <summary>A timed boost: multiple applies (else 1) until expireTime; every change raises onExpireChange.</summary>
public class ResourceMultipleData
{
    public string module;
    public int type; // 1 output, 2 speed
    float _multiple = 1;
    double _remain;
    bool _running;
    public event OnExpireChange onExpireChange;
    public event OnExpireOver onExpireOver;

    public float multiple
    {
        // While the countdown is stopped the factor reads as 1, whatever value was stored.
        get => _running ? _multiple : 1;
        set { _multiple = value; changed(); }
    }

    public double expireTime { get; private set; } // Unix seconds

    public void setExpireTime(double time)
    {
        expireTime = time;
        _remain = time - ModuleManager.Now;
        // The |= can start the countdown but never stops it. A time already past stops a running
        // boost through checkOver, while a stopped boost stays stopped and raises no over event.
        _running |= _remain > 0;
        changed();
        checkOver();
    }

    public void addRemainTime(double seconds)
    {
        // A stopped boost restarts from now: adding 60 to a stopped boost gives expireTime = Now +
        // 60 and a remaining time of 60.
        if (!_running)
        {
            _running = true;
            _remain = 0;
            expireTime = ModuleManager.Now;
        }
        _remain += seconds;
        expireTime += seconds;
        changed();
        checkOver();
    }

    public void update(float dt)
    {
        if (!_running) return;
        // The countdown uses frame time and leaves expireTime alone, so the two drift apart when
        // frames pause; rebirthUpdateResourceStatus resyncs them.
        _remain -= dt;
        checkOver();
    }

    public void updateRemainTimeEvent() => changed();

    public void rebirthUpdateResourceStatus() => setExpireTime(expireTime);

    void checkOver()
    {
        if (!_running || _remain > 0) return;
        _running = false;
        // The change event fires before the over event, so listeners already read a multiple of 1
        // when the over event arrives.
        changed();
        onExpireOver?.Invoke(this);
    }

    void changed() => onExpireChange?.Invoke(this);
}

public class AdFreeUpgradeData
{
    public int levelUpCount; // paid upgrades
    public bool isOpen;      // the free ad upgrade is offered
}

public class AdFreeUpgradeDataHandler : DataHandler<AdFreeUpgradeDataHandler>, IDataHandler
{
    public AdFreeUpgradeData speedUpData, outputData;
    internal int every; // every Nth paid upgrade opens the offer

    public void LoadCacheData(JToken data)
    {
        // "every" is read only from config. A value of 0 makes the modulo in setLevelUpCount throw
        // DivideByZeroException.
        every = ModuleManager.Config<JObject>("adFreeUpgrade").Value<int>("every");
        // A missing key or a missing save gives a fresh record with a count of 0 and the offer
        // closed.
        speedUpData = data?["speedUpData"]?.ToObject<AdFreeUpgradeData>() ?? new AdFreeUpgradeData();
        outputData = data?["outputData"]?.ToObject<AdFreeUpgradeData>() ?? new AdFreeUpgradeData();
    }

    public void SaveCacheData() => ModuleManager.Write("adFreeUpgrade", new { speedUpData, outputData });
}

public class AdFreeUpgradeUIData
{
    AdFreeUpgradeData _data;
    EducationData _eduData;

    public void start(AdFreeUpgradeData data, EducationData eduData)
    {
        _data = data;
        _eduData = eduData;
    }

    /// <summary>
    /// Both queries return the flag of whichever record start received.
    /// </summary>
    public bool sheepSpeedup() => _data.isOpen;
    public bool sheepOutput() => _data.isOpen;

    public void setLevelUpCount()
    {
        _data.levelUpCount++;
        // With every = 5, the 5th, 10th, 15th… paid upgrade opens the offer. An offer that is
        // already open stays open until setOverStatus runs.
        if (_data.levelUpCount % DataHandler<AdFreeUpgradeDataHandler>.Instance.every == 0) _data.isOpen = true;
        _eduData.saveAdFreeUpgrade();
    }

    public void setOverStatus()
    {
        _data.isOpen = false;
        _eduData.saveAdFreeUpgrade();
    }
}
