/*
 * Builds one EventData per configured event and restores each from the saved dictionary with the
 * same "id". Saving writes every event and first stamps the current event with the save time. At
 * the next load, refreshOfflineDuration turns that stamp into time away. EventUIData mirrors an
 * event's unlocked status.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

public class EventConfigRoot
{
    public List<EventConfig> Events; // indexed by Id
}

public class EventConfig
{
    public int Id;
    public string Key;
    public int UnlockLevel; // the level needed in this event to move on to the next
    public float Extra;     // output factor
}

public class EventDataHandler : DataHandler<EventDataHandler>, IDataHandler
{
    public EventData[] allEventDataList;

    /// <summary>
    /// Returns the first event whose Key matches, or null.
    /// </summary>
    public EventData getEventData(string key) => Array.Find(allEventDataList, e => e.config.Key == key);

    /// <summary>
    /// The current event is the one whose Key equals the scene name.
    /// </summary>
    EventData current => getEventData(SingletonData<SettingManager>.Instance.currentSceneName);

    public void unlockEventById(int id)
    {
        // The id is used as an array index, so it only works while config ids match their position
        // in Events. Status 2 is what EventUIData reads as unlocked.
        allEventDataList[id].status = 2;
        SaveCacheData();
    }

    public void cleanUIData()
    {
        foreach (var e in allEventDataList) e.uiData = null;
    }

    /// <summary>The current event's time away: now minus the time its module was last saved.</summary>
    public void refreshOfflineDuration()
    {
        var e = current;
        // A stamp of 0 means the event was never saved. Example: saved at 1000 and reloaded at
        // 1600 gives 600 seconds.
        if (e != null && e.lastOfflineTime > 0) e.offlineDuration = (int)ModuleManager.Now - e.lastOfflineTime;
    }

    public void LoadCacheData(JToken data)
    {
        var root = ModuleManager.Config<EventConfigRoot>("event");
        var saved = data?.ToObject<List<Dictionary<string, object>>>() ?? new List<Dictionary<string, object>>();
        allEventDataList = root.Events.ConvertAll(config =>
        {
            var e = new EventData();
            var d = saved.Find(s => DictionaryConvert.intValue(s, "id") == config.Id);
            // Events without a saved entry start from their config.
            if (d != null) e.reloadData(d, root);
            else e.reloadDataByConfig(config);
            return e;
        }).ToArray();
    }

    public void SaveCacheData()
    {
        var e = current;
        // Only the current event's stamp moves, and the others keep their old ones. The stamp is
        // set before the write, so it is part of the same save.
        if (e != null) e.lastOfflineTime = (int)ModuleManager.Now;
        ModuleManager.Write("event", Array.ConvertAll(allEventDataList, d => d.toDictionary()));
    }
}

public class EventUIData
{
    EventData _eventData;
    public bool unlocked;

    public EventUIData(EventData eventData, EducationData eduData)
    {
        _eventData = eventData;
        // The EventData holds a back reference, which cleanUIData clears.
        eventData.uiData = this;
        updateValue();
    }

    public void updateValue() => unlocked = _eventData.status == 2;
}
