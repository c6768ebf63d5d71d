/*
 * Coordinates the game's runtime state: the current event, buoys, the fisher, resources, timed
 * multipliers, ad-prop timers, offline reward and the user's level. The state is read from
 * DataHandler and ConfigHandler singletons and changed through methods here, which also raise
 * events for the UI. preload wires everything up in a fixed order, update and lateUpdate must be
 * called every frame, and stop undoes the wiring. Every change marks a module name as dirty with
 * addCacheData, and lateUpdateCacheData saves each dirty module once at the end of the frame, or
 * at once when the app loses focus.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using GameLib.NotificationCenter;

public class EducationData
{
    /// <summary>
    /// UI node whose output display is refreshed when a Facebook login event fires; it must be
    /// assigned before such an event arrives, and stop sets it back to null.
    /// </summary>
    public EducationUI.EducationNode mainNode;
    # region 私有属性
    /// <summary>
    /// Set of dirty module names; the stored value is always 1 and only the keys matter. Each key
    /// must exist in ModuleManager.moduleDatas, because lateUpdateCacheData looks it up there by
    /// indexer.
    /// </summary>
    private Dictionary<string, int> _saveCacheCounts;//用于数据更新存储一帧
    # endregion
    # region 有关android，IOS可供使用的UI都在这里注册，以后可以进行扩充
    /// <summary>
    /// 魔法之门数据更新是使用的数据结构，原则上更新时使用赋值。通过事件区通知UI
    /// </summary>
    public AdFreeUpgradeUIData freeUpgradeUIWithSpeedUpData;
    /// <summary>
    /// Built in startFreeUpgrade from the output record of AdFreeUpgradeDataHandler; the speed-up
    /// twin above comes from its speedUpData.
    /// </summary>
    public AdFreeUpgradeUIData freeUpgradeUIWithOutputData;
    /// <summary>
    /// 通过模组广告的相关算法数据
    /// </summary>
    public AdPropUIData speedupUIData;
    /// <summary>
    /// Timed UI entry for addGoldConfig; setAdPropOverStatus reaches it when the config id is 3.
    /// </summary>
    public AdPropUIData addGoldUIData;
    /// <summary>
    /// 浮标可以使用的UI都在这里，以后可以执行数据同步
    /// </summary>
    private Dictionary<int, BuoyUIData> _buoyUIDatas;
    /// <summary>
    /// Buoys listed in the current event's show config, in showList order; ids with no matching
    /// BuoyData are left out.
    /// </summary>
    private List<BuoyData> _currentEventBuoyList;
    /// <summary>
    /// 主事件副事件可以使用的UI都在这里，每个主副事件都是一个UIData，以后可以执行数据同步
    /// </summary>
    private Dictionary<int, EventUIData> _eventUIDatas;
    /// <summary>
    /// 渔夫基础UIData
    /// </summary>
    public FishUIData fishUIData;
    /// <summary>
    /// 离线收益相关的数值，离线收益的处理全部使用秒为单位
    /// </summary>
    public float offlineRate;
    /// <summary>
    /// 资源数据管理数据
    /// </summary>
    public double getTotalGold;
    /// <summary>
    /// Backing field for multipleOutput, so the setter can compare against the old value before
    /// raising multipleOutputEvent.
    /// </summary>
    private float _multipleOutput;
    /// <summary>
    /// Timed multipliers keyed by type: 1 scales output and 2 scales speed. Both entries are
    /// created in startResource, and the multipleOutputData and multipleSpeedupData getters throw
    /// if read before that.
    /// </summary>
    private Dictionary<int, ResourceMultipleData> _multipleDatas;
    /// <summary>
    /// Every AdPropUIData created by startAdProp, so that update and stop can reach all of them.
    /// </summary>
    private List<AdPropUIData> _adPropUIDatas = new List<AdPropUIData>();
    # endregion
    # region 初始化和终止

    public void preload()
    {
        // Must exist before preloadEvent, which already calls addCacheData.
        _saveCacheCounts = new Dictionary<string, int>();
        Global.Instance.OnFocus += OnApplicationFocus;
        // Runs first because startEvent, startBuoy, startFish and startResource all read
        // currentEventData, which this sets.
        preloadEvent();//预加载event的配置
        startEvent();
        startUser();//注册用户数据更新时的相关变更通知
        startResource();//资源数据相关处理（账户金钱、钻石等）
        startFaceBook();//注册FaceBook事件
        startFish();//获得主渔夫数据
        startBuoy();//获得浮标数据，筛选显示相应数据
        startOffline();//获得离线收益的状态
        // Needs _multipleDatas from startResource; it computes the multipliers once so they are
        // valid before the first frame.
        startResourceOver();
        startAdProp();
        startFreeUpgrade();
        // The notification Source is turned into a string module name, and UserInfo is passed on
        // as UnlockSystemData, or null if it is some other type.
        NotificationCenter.Default.Register("UnlockSystem", this, msg => unlockSystem(ObjectConvert.toString(msg.Source, null), msg.UserInfo as UnlockSystemData));
    }

    
    public void preloadOver(bool firstLogin)
    {
        // Only a first login runs the level-based unlock check here; later level-ups reach the
        // same check through onChangeLevelEvent.
        if (firstLogin) {
            DataHandler<UnlockSystemDataHandler>.Instance.checkUnlockSystemByLevel(userData.userLevel);
        }
    }
    public void update(float dt)
    {
        // Multipliers are recomputed before the ad-prop entries advance, so both see the same
        // frame's values.
        updateResource(dt);
        updateFish(dt);
        updateAdProp(dt);//模组广告的更新数据
    }
    public void lateUpdate(float dt)
    {
        // Saving happens here rather than at each change, so several changes to one module in a
        // frame cost a single save.
        lateUpdateCacheData(dt);
    }
    public void stop()
    {
        prepareAppearAdProp = null;
        disappearAdProp = null;

        // Removes every subscriber of the events listed on this line, so UI objects from this
        // session stop receiving calls.
        unlockBuoyEvent = null;upgradeBuoyEvent = null;changeResourceEvent =null;changeUserDataEvent =null;changeLevelEvent= null;expireChangeEvent= null;expireOverEvent= null;multipleOutputEvent=null;expChangeEvent = null;rebirthTriggerEvent=null;
        mainNode = null;
        stopBuoy();
        stopFish();
        stopFaceBook();
        stopUser();
        stopAdProp();
        stopFreeUpgrade();
        // Unsubscribes the same handlers that preload subscribed, so calling stop and then preload
        // again does not register them twice.
        Global.Instance.OnFocus -= OnApplicationFocus;
        NotificationCenter.Default.RemoveRegister("UnlockSystem", this);
    }
    void OnApplicationFocus(bool focusStatus)
    {
        Debug.Log("OnApplicationFocus:" + focusStatus);
        // Only acts when focus returns; see refreshResourceExpireTime.
        refreshResourceExpireTime(focusStatus);
        if (focusStatus)
        {
            // Regaining focus can be the moment to show the offline reward, if an offline duration
            // was recorded.
            checkPopup();
        }
        else
        {
            // On losing focus the dirty modules are saved right away instead of waiting for the
            // next lateUpdate.
            lateUpdateCacheData(0);
        }

        if(!focusStatus && SingletonData<NotificationManager>.Instance.GetNotificationsAllowed())
            SingletonData<NotificationManager>.Instance.ScheduleLogin();
    }
    # endregion
    # region 缓存数据相关
    private void lateUpdateCacheData(float dt)
    {
        if(_saveCacheCounts.Count == 0)
            return;
        
        // The set is cleared only after the loop, because removing keys while enumerating a
        // Dictionary throws.
        foreach(var keyValue in _saveCacheCounts)
        {
            IDataHandler dataHandler = ConfigHandler<ModuleManager>.Instance.moduleDatas[keyValue.Key];
            dataHandler.SaveCacheData();
        }
        _saveCacheCounts.Clear();
    }
    private void addCacheData(string module)
    {
        // Indexer assignment instead of Add, so marking the same module twice in a frame neither
        // throws nor queues it twice.
        _saveCacheCounts[module] = 1;
    }
    private void saveCacheData()
    {
        // Saves every registered module whether dirty or not, then clears the dirty set, which
        // covers anything marked before this call.
        var moduleDatas = ConfigHandler<ModuleManager>.Instance.moduleDatas;
        foreach (var keyValue in moduleDatas)
        {
            keyValue.Value.SaveCacheData();
        }
        _saveCacheCounts.Clear();
    }
    # endregion

    #region 有关解锁系统相关的内容


    private void unlockSystem(string module, UnlockSystemData data)
    {
        
    }
    # endregion
    # region pop相关content
    public void checkPopup()
    {
        checkPopupOffline();
    }
    #endregion
    #region android&ios可使用的功能（AdFreeUpgradUI，MultipleBuff， FreeUpgrade-Old）---------start
    //1.UI显示部分
    private void startFreeUpgrade()
    {
        // One UI data object per record in AdFreeUpgradeDataHandler; each receives this instance
        // to call back into.
        freeUpgradeUIWithSpeedUpData = new AdFreeUpgradeUIData();
        freeUpgradeUIWithSpeedUpData.start(DataHandler<AdFreeUpgradeDataHandler>.Instance.speedUpData,this);
        freeUpgradeUIWithOutputData = new AdFreeUpgradeUIData();
        freeUpgradeUIWithOutputData.start(DataHandler<AdFreeUpgradeDataHandler>.Instance.outputData,this);
    }
    private void stopFreeUpgrade()
    {
        freeUpgradeUIWithSpeedUpData = null;
        freeUpgradeUIWithOutputData = null;
    }
    public void saveAdFreeUpgrade()
    {
        // Marks the module dirty only; the save itself happens at the next lateUpdate.
        addCacheData("adFreeUpgrade");
    }
    #endregion
    //----------------------------------------------------------
    #region android&ios可使用的功能（AdProp- ）---------start
        public AdPropConfig outputConfig
        {
            // Read through the handler on every access, with no local copy, so a replaced config
            // is picked up at once.
            get { return DataHandler<AdPropDataHandler>.Instance.adPropConfig.outputConfig; }
        }
        public AdPropConfig speedupConfig
        {
            get { return DataHandler<AdPropDataHandler>.Instance.adPropConfig.speedupConfig; }
        }
        public AdPropConfig addGoldConfig
        {
            get { return DataHandler<AdPropDataHandler>.Instance.adPropConfig.addGoldConfig; }
        }
        /// <summary>
        /// The speed-up and add-gold configs get a timed UI entry, kept in speedupUIData and addGoldUIData.
        /// </summary>
        private void startAdProp()
        {
            // Cleared first so that a second start does not keep old entries, which would be
            // ticked twice.
            _adPropUIDatas.Clear();
        
            // Holds the speed-up config despite the variable name, and is exposed as
            // speedupUIData.
            AdPropUIData dataOutput = new AdPropUIData();
            dataOutput.startAdProp(speedupConfig, this);
            dataOutput.prepareAppearAdProp+=prepareAppearAdPropEvent;
            dataOutput.disappearAdPropEvent += disappearAdPropEvent;
            _adPropUIDatas.Add(dataOutput);
            speedupUIData = dataOutput;        

            AdPropUIData dataAddGold = new AdPropUIData();
            dataAddGold.startAdProp(addGoldConfig, this);
            dataAddGold.prepareAppearAdProp += prepareAppearAdPropEvent;
            dataAddGold.disappearAdPropEvent += disappearAdPropEvent;
            _adPropUIDatas.Add(dataAddGold);
            addGoldUIData = dataAddGold;
        }
        private void stopAdProp()
        {
            // Unsubscribes without removing the entries from the list; the next startAdProp clears
            // them.
            foreach (AdPropUIData data in _adPropUIDatas)
            {
                data.prepareAppearAdProp-= prepareAppearAdPropEvent;
                data.disappearAdPropEvent -= disappearAdPropEvent;
            }
        }
        private void updateAdProp(float dt)
        {
            foreach (AdPropUIData data in _adPropUIDatas)
            {
                data.updateAdProp(dt);
            }
        }
        
        private void prepareAppearAdPropEvent(AdPropConfig config)
        {
            // Invoked without a null check, so prepareAppearAdProp needs a subscriber before any
            // entry appears; the same holds for disappearAdProp below.
            prepareAppearAdProp(config);
        }
        private void disappearAdPropEvent(AdPropConfig config)
        {
            disappearAdProp(config);
        }
        public void outputAddRemainTime(bool isAd=true)
        {
            addRemainTime(outputConfig, isAd);
        }
        public void speedupAddRemainTime(bool isAd=true)
        {
            addRemainTime(speedupConfig, isAd);
        }
        public void addRemainTime(AdPropConfig config,bool isAd=true)
        {
            // The config id selects the multiplier: 1 → multipleOutputData and 2 →
            // multipleSpeedupData, while other ids only mark adProp dirty. The multiple is
            // replaced, not multiplied, and the duration is added to the remaining time. Example:
            // with ad.extra 2 and ad.duration 300, the call sets the multiple to 2 and adds 300.
            // The isAd flag switches between the ad and notAd pair.
            if (config.id == 1)
            {
                if (isAd)
                {
                    multipleOutputData.multiple = config.ad.extra;
                    multipleOutputData.addRemainTime(config.ad.duration);
                }
                else
                {
                    multipleOutputData.multiple = config.notAd.extra;
                    multipleOutputData.addRemainTime(config.notAd.duration);
                }
            }
            else if (config.id == 2)
            {
                if (isAd)
                {
                    multipleSpeedupData.multiple = config.ad.extra;
                    multipleSpeedupData.addRemainTime(config.ad.duration);
                }
                else
                {
                    multipleSpeedupData.multiple = config.notAd.extra;
                    multipleSpeedupData.addRemainTime(config.notAd.duration);
                }
            }
            addCacheData("adProp");
        }
        public void setAdPropOverStatus(AdPropConfig config)
        {
            // Id 1 leaves the UI as it is, 2 ends the speed-up entry and 3 ends the add-gold
            // entry; onExpireOver sends id 2 here when the speed multiplier runs out.
            if (config.id == 1)
            {
                
            }
            else if (config.id == 2)
            {
                speedupUIData.setAdPropOverStatus();
            }
            else if (config.id == 3)
            {
                addGoldUIData.setAdPropOverStatus();
            }
        }
    #endregion
    #region 有关Buoy的内容

    /// <summary>
    /// 固定5个buoy
    /// </summary>
    public BuoyData[] buoyDatas
    {
        // Full buoy array from the handler, in the order uplockingBuoy uses to find each buoy's
        // predecessor.
        get { return DataHandler<BuoyDataHandler>.Instance.buoyDataArray; }
    }
    /// <summary>
    /// 正在解锁的buoy列表
    /// </summary>
    public List<BuoyData> unlockBuoyDatas
    {
        get
        {
            // UNLOCK is the state counted as unlocked here and in offline output.
            return _currentEventBuoyList.FindAll(x => x.status == (int)BuoyData.BuoyStatus.UNLOCK);
        }
    }

    public BuyoEventShowConfig currentEventShowList
    {
        get; set;
    }

    public List<BuoyData> showBuoyDatas
    {
        get
        {
            // Buoys shown are UNLOCK or ALREADYGET (ready to unlock); LOCK stays hidden.
            List<BuoyData> list = _currentEventBuoyList.FindAll(x =>x.status == (int)BuoyData.BuoyStatus.UNLOCK 
                                                                  ||x.status == (int)BuoyData.BuoyStatus.ALREADYGET);
            return list;
        }
    }
    private void startBuoy()
    {
        _buoyUIDatas = new Dictionary<int, BuoyUIData>();

        // Looks for a show config under the current event's key and falls back to the "main"
        // entry; if both are missing, currentEventShowList stays null and the loop throws.
        currentEventShowList = DictionaryConvert.objectValue<string, BuyoEventShowConfig>(DataHandler<BuoyDataHandler>.Instance.eventShowConfigs,
            currentEventData.config.Key);
        if (currentEventShowList == null)
        {
            currentEventShowList = DictionaryConvert.objectValue<string, BuyoEventShowConfig>(DataHandler<BuoyDataHandler>.Instance.eventShowConfigs,
                "main");
        }
        _currentEventBuoyList = new List<BuoyData>();
        foreach (object id in currentEventShowList.showList)
        {
            // Show-list ids are stored as objects and converted to int before the lookup.
            BuoyData data = DictionaryConvert.objectValue<int, BuoyData>(DataHandler<BuoyDataHandler>.Instance.buoyDatas,
                ObjectConvert.toInt(id));
            if (data != null)
            {
                _currentEventBuoyList.Add(data);
            }
        }
    }



   

    private void stopBuoy()
    {
        // Dropping the cache makes getBuoyUIData build new objects on its next call.
        _buoyUIDatas.Clear();
    }
    /// <summary>
    /// A LOCK buoy becomes ALREADYGET (unlockable) only when the buoy before it in the array is
    /// UNLOCK; index 0 has no predecessor and is skipped. One pass moves each buoy at most
    /// one step.
    /// </summary>
    public void uplockingBuoy()
    {
        // Buoys are scanned left to right. Example: [UNLOCK, LOCK, LOCK] becomes [UNLOCK,
        // ALREADYGET, LOCK], because the newly set buoy is ALREADYGET, not UNLOCK, so it does not
        // qualify the one after it.
        for (int i = 0; i < buoyDatas.Length; i++)
        {
            BuoyData data = buoyDatas[i];
            if (data.status == (int)BuoyData.BuoyStatus.LOCK)
            {
                int unlockIndex = i - 1;
                if (unlockIndex <=-1)
                    continue;

                BuoyData unlockData = buoyDatas[unlockIndex];
                if (unlockData.status == (int)BuoyData.BuoyStatus.UNLOCK)
                {
                    data.status = (int)BuoyData.BuoyStatus.ALREADYGET;
                }
            }
        }
        saveBuoy();
    }

    public void unlockBuoy(BuoyData data)
    {
        // Must run before uplockingBuoy so that this buoy, now UNLOCK, makes its successor
        // unlockable in the same call.
        data.unlock();
        uplockingBuoy();

        //上锁和激活解锁状态会构成新的筛选
        unlockBuoyEvent(data);
        // Marking the module again is harmless, because addCacheData only sets a key.
        saveBuoy();
    }

    public void upgradeBuoy(BuoyData data)
    {
        // ALREADYGET means this tap unlocks; UNLOCK levels up; other statuses change nothing but
        // still reschedule the notification and save.
        if (data.status == (int)BuoyData.BuoyStatus.ALREADYGET)
        {
            unlockBuoy(data);
        }
        else if (data.status == (int)BuoyData.BuoyStatus.UNLOCK)
        {
            data.upgradeLevel();
            upgradeBuoyEvent(data);
        }
        // Reschedules the login notification only when notifications are allowed.
        if(SingletonData<NotificationManager>.Instance.GetNotificationsAllowed())
            SingletonData<NotificationManager>.Instance.ScheduleLogin();
        saveBuoy();
    }

    private void saveBuoy()
    {
        addCacheData("buoy");
    }
    public BuoyUIData getBuoyUIData(BuoyData d)
    {
        BuoyUIData data = null;
        // Built lazily, once per buoy id, and reused until stopBuoy clears the cache.
        if (!_buoyUIDatas.TryGetValue(d.id, out data))
        {
            data = new BuoyUIData(d, this);
            _buoyUIDatas[d.id] = data;
        }
        return data;
    }

    public BuoyUIData getBuoyUIDataById(int id)
    {
        // Looks up the buoy by id through the handler's indexer, which throws for an unknown id.
        BuoyData d = DataHandler<BuoyDataHandler>.Instance.buoyDatas[id];
        return getBuoyUIData(d);
    }
    #endregion

    #region 有关Event的内容

    /// <summary>
    /// Set once in preloadEvent from the current scene name; many getters here dereference it
    /// without a null check.
    /// </summary>
    public EventData currentEventData { get; private set; }
    public EventData[] allEventDataList
    {
        get
        {
            return DataHandler<EventDataHandler>.Instance.allEventDataList;
        }
    }

    private void preloadEvent()
    {
        Debug.Log("preloadEvent:" + SingletonData<SettingManager>.Instance.currentSceneName);
        // The scene name picks the event, and the event's updateUnlockSystem flag is copied to the
        // unlock handler.
        currentEventData = DataHandler<EventDataHandler>.Instance.getEventData(SingletonData<SettingManager>.Instance.currentSceneName);
        DataHandler<UnlockSystemDataHandler>.Instance.updateUnlockSystem = currentEventData.updateUnlockSystem;
        addCacheData("event");
    }

    private void startEvent()
    {
        
        // One UI data object per event, keyed by id; if two events share an id, the later one
        // replaces the earlier.
        _eventUIDatas = new Dictionary<int, EventUIData>();
        EventData[] datas = allEventDataList;
        for (int i = 0; i < datas.Length; ++i)
        {
            EventData d = datas[i];
            EventUIData data = new EventUIData(d, this);
            _eventUIDatas[d.id] = data;
        }
    }

    private void stopEvent()
    {
        _eventUIDatas.Clear();
        DataHandler<EventDataHandler>.Instance.cleanUIData();
    }

    public EventUIData getEventUIData(int id)
    {
        // Throws if the id is unknown; refreshes values on every access.
        EventUIData data = _eventUIDatas[id];
        data.updateValue();
        return data;
    }

    /// <summary>
    /// 找到下一个事件
    /// </summary>
    /// <returns></returns>
    public EventData getNextEventData()
    {
        // The next event is the one whose id is the current id plus one, wherever it sits in the
        // array. Example: current id 3 returns the event with id 4, or null if none has it.
        int nextId = currentEventData.id + 1;
        EventData[] datas = allEventDataList;
        for (int i = 0; i < datas.Length; ++i)
        {
            EventData d = datas[i];
            if (d.id == nextId)
            {
                return d;
            }
        }
        return null;
    }
    #endregion

    #region faceBook相关数据
    private void startFaceBook()
    {
        // All three login events have the same effect: the output display on mainNode is
        // refreshed.
        DataHandler<FacebookManager>.Instance.LoginFailEvent += refreshFacebookMultiply;
        DataHandler<UserBaseDataHandler>.Instance.FacebookLoginFailEvent += refreshFacebookMultiply;
        DataHandler<UserBaseDataHandler>.Instance.FacebookLoginEndEvent += refreshFacebookMultiply;
    }
    private void stopFaceBook()
    {
        DataHandler<FacebookManager>.Instance.LoginFailEvent -= refreshFacebookMultiply;
        DataHandler<UserBaseDataHandler>.Instance.FacebookLoginFailEvent -= refreshFacebookMultiply;
        DataHandler<UserBaseDataHandler>.Instance.FacebookLoginEndEvent -= refreshFacebookMultiply;
    }
    private void refreshFacebookMultiply()
    {
        mainNode.updateOutputUI();
    }
    #endregion
    #region 有关Fish的内容
    public FishData fishData
    {
        get { return DataHandler<FishDataHandler>.Instance.fishData; }
    }

    public FishConfig fishConfig
    {
        get; private set;
    }

    private void startFish()
    {
        fishUIData = new FishUIData(fishData, this);
        // Same fallback as the buoy show list: the current event's key first, then "main". The
        // chosen config is pushed into fishData.
        fishConfig = DictionaryConvert.objectValue<string, FishConfig>(DataHandler<FishDataHandler>.Instance.fishConfigs,
            currentEventData.config.Key);
        if (fishConfig == null)
        {
            fishConfig = DictionaryConvert.objectValue<string, FishConfig>(DataHandler<FishDataHandler>.Instance.fishConfigs,
                "main");
        }
        fishData.updateConfig(fishConfig);
    }

    private void updateFish(float dt)
    {
    }



    private void stopFish()
    {
        fishUIData = null;
    }

    /// <summary>
    /// 计算离线的奖励值
    /// 以秒为单位  1 * 60
    /// </summary>
    /// <param name="time"></param>
    /// <returns></returns>
    public double getOfflineOutputByTime(int time)
    {
        // Sums the speed of UNLOCK buoys, multiplies by fish output divided by fish speed, then by
        // time. Example: buoy speeds 1.5 and 0.5 give 2, and fish output 10 over speed 2 gives 5,
        // so 10 per second and 600 for time 60. multipleOutput and multipleSpeed are not applied.
        double buoyOutput = 0;
        foreach (BuoyData buoy in buoyDatas)
        {
            if (buoy.status == (int)BuoyData.BuoyStatus.UNLOCK)
            {
                buoyOutput += buoy.speed;
            }
        }
        double fishOutput = fishData.output / fishData.speed;
        double outputBySecond = buoyOutput * fishOutput;
        //按照秒来计算，所以这里乘以秒，离线 不乘以发射频率倍数
        double outputByTime = outputBySecond * time;
        return outputByTime;
    }

    private void saveFish()
    {
        addCacheData("fish");
    }

    public void upgradeFishOutput()
    {
        fishData.upgradeOutput();
        saveFish();
    }

    public void upgradeFishSpeed()
    {
        fishData.upgradeSpeed();
        // Unlike upgradeFishOutput, this raises an event, and only when something is subscribed.
        if (upgradeFishSpeedEvent != null)
        {
            upgradeFishSpeedEvent();
        }
        saveFish();
    }
    #endregion

    #region 有关Offline的内容
    public int offlineMaxTime
    {
        get { return DataHandler<OfflineDataHandler>.Instance.offlineConfig.maxTime; }
    }
    public int offlineMinTime
    {
        get { return DataHandler<OfflineDataHandler>.Instance.offlineConfig.minTime; }
    }
    public void startOffline()
    {
        // Constant factor applied to raw offline gold in checkPopupOfflineReward and
        // getMaxOfflineReward.
        offlineRate = EduParameter.OfflineCF;
    }
    public void stopOffline()
    {

    }
    /// <summary>
    /// 只考虑触发条件，不考虑游戏内部结算
    /// </summary>
    private void checkPopupOffline()
    {
        // The stored duration is zeroed and the event marked dirty before the reward checks, so a
        // duration is used at most once, even when no popup follows.
        int time = currentEventData.offlineDuration;
        Debug.Log("EventDataHandler.checkPopupOffline time " + time);
        if (time <= 0)
        {
            return;
        }
        addCacheData("event");
        currentEventData.offlineDuration = 0;
        checkPopupOfflineReward(time);
    }

    private void checkPopupOfflineReward(int time)
    {
        // The time is capped at offlineMaxTime, and the minimum check uses the capped value.
        // Example: time 10000 with max 7200 gives t 7200.
        int t = Mathf.Min(time, offlineMaxTime);
        double gold = getOfflineOutputByTime(t);
        double rGold = gold * offlineRate;
        Debug.Log(string.Format("EventDataHandler.checkPopupOffline:time.{0}, t.{1}, c.{2}, event:{3}", time, t, gold, currentEventData.config.Key));
        // The checks use raw gold, before offlineRate; the popup then gets both the raw and the
        // scaled amounts, plus the gold key of the event they belong to.
        if (gold <= 0)
        {
            return;
        }
        if (t < offlineMinTime)
        {
            return;
        }
        Debug.Log("EventDataHandler.checkPopupOffline 弹出");
        DataHandler<OfflineDataHandler>.Instance.originOfflineAddGold = gold;
        DataHandler<OfflineDataHandler>.Instance.offlineAddGold = rGold;
        DataHandler<OfflineDataHandler>.Instance.resourceGoldKey = currentEventData.goldKey;
        SingletonData<PopupManager>.Instance.AddPopupOption(PopupNodeOption.OfflineRewardNode);
    }

    public double getMaxOfflineReward()
    {
        // Same formula as the popup, at the longest allowed offline time.
        int t = offlineMaxTime;
        double gold = getOfflineOutputByTime(t);
        double rGold = gold * offlineRate;
        return rGold;
    }
    #endregion

    #region 有关Resource
    public void rebirthReloadData(EventData eventData)
    {
        // Only raises rebirthTriggerEvent when subscribed; nothing else happens here.
        if (rebirthTriggerEvent != null)
        {
            rebirthTriggerEvent();
        }
    }

    public int currentGoldKey
    {
        // Resource id of the current event's gold: 1 for event id 0, 2 + id for later events
        // (event 1 → 3), so it never clashes with gem id 2.
        get { return currentEventData.goldKey; }
    }

    public string currentGoldObjectKey
    {
        get { return currentEventData.goldObjectKey; }
    }
    public double getRealGold
    {
        // Stored balance; getTotalGold is the displayed balance, which addGold updates only when
        // updateReal is true.
        get { return DataHandler<ResourceDataHandler>.Instance.GetCacheData(currentGoldKey).count; }
    }
    public double getTotalGem
    {
        get { return DataHandler<ResourceDataHandler>.Instance.GetCacheData(2).count; }
    }

    /// <summary>
    /// Reset to 1 on every updateResource and never changed in this class; addGold multiplies by it
    /// only when asked.
    /// </summary>
    public float multipleGold { get; private set; }
    public float multipleOutput
    {
        get
        {
            return _multipleOutput;
        }
        private set
        {
            // Exact float comparison, so multipleOutputEvent fires only when the value actually
            // changes, not on every frame.
            if (_multipleOutput == value)
            {
                return;
            }
            _multipleOutput = value;
            if (multipleOutputEvent != null)
            {
                multipleOutputEvent();
            }
        }
    }
    public float multipleSpeed { get; private set; }


    public ResourceMultipleData multipleOutputData
    {
        get
        {
            // Type 1 entry; it throws KeyNotFoundException before startResource has run.
            return _multipleDatas[1];
        }
    }
    public ResourceMultipleData multipleSpeedupData
    {
        get
        {
            return _multipleDatas[2];
        }
    }
    private void startResource()
    {
        _multipleDatas = new Dictionary<int, ResourceMultipleData>();
        // Starts at the event's Extra factor before any timed multiplier is applied.
        multipleOutput = currentEventData.config.Extra;
        multipleSpeed = 1f;
        multipleGold = 1f;
        var outputData = new ResourceMultipleData();
        // Module "adProp" makes onExpireChange copy this entry's state back into AdPropDataHandler
        // and mark adProp dirty.
        outputData.module = "adProp";
        outputData.type = 1;
        // The expire time and multiple are restored from the values AdPropDataHandler holds, so a
        // multiplier keeps running across restarts.
        outputData.setExpireTime(DataHandler<AdPropDataHandler>.Instance.goldMultipleExpiredTime);
        outputData.multiple = DataHandler<AdPropDataHandler>.Instance.goldMultiple;
        _multipleDatas[outputData.type] = outputData;

        var speedUpData = new ResourceMultipleData();
        speedUpData.module = "adProp";
        speedUpData.type = 2;
        speedUpData.setExpireTime(DataHandler<AdPropDataHandler>.Instance.speedupMultipleExpiredTime);
        speedUpData.multiple = DataHandler<AdPropDataHandler>.Instance.speedupMultiple;
        _multipleDatas[speedUpData.type] = speedUpData;

        foreach (var v in _multipleDatas)
        {
            v.Value.onExpireChange += onExpireChange;
            v.Value.onExpireOver += onExpireOver;
        }
        // The displayed gold starts equal to the stored gold.
        getTotalGold = getRealGold;
    }
    private void startResourceOver()
    {
        updateResource(0);
    }
    private void updateResource(float dt)
    {
        // Output is the event's Extra times every type-1 multiple, and speed is the product of the
        // type-2 multiples. Example: Extra 1.5 and a gold multiple of 2 give multipleOutput 3.
        float output = currentEventData.config.Extra;
        multipleSpeed = 1f;
        multipleGold = 1f;
        foreach (var v in _multipleDatas)
        {
            v.Value.update(dt);
            if (v.Value.type == 1)
            {
                output *= v.Value.multiple;
            }
            else if (v.Value.type == 2)
            {
                multipleSpeed *= v.Value.multiple;
            }
        }
        multipleOutput = output;
        // A speed product of zero falls back to 1, so the speed multiplier never ends up at zero.
        if (FloatConvert.isAbsZero(multipleSpeed))
        {
            multipleSpeed = 1;
        }

    }

    public void updateResourceStatus()
    {
        foreach (var v in _multipleDatas)
        {
            // Asks each multiplier to raise its remaining-time event, for example when a UI opens.
            v.Value.updateRemainTimeEvent();
        }

    }

    private void rebirthUpdateResourceStatus()
    {
        foreach (var v in _multipleDatas)
        {
            v.Value.rebirthUpdateResourceStatus();
        }

        // Realigns the displayed gold with the stored gold after the multipliers are reset.
        getTotalGold = getRealGold;
    }

    public void addUIGold(double count)
    {
        // Changes only the displayed total and raises changeResourceEvent(1); the stored balance
        // is left as it is.
        getTotalGold += count;
        changeResourceEvent(1);
    }
    /// <summary>
    /// 当前金币是否增加调整
    /// </summary>
    /// <param name="count"></param>
    /// <param name="multiple"></param>
    public void outputAddGold(double count, bool multiple = false, bool updateReal = true)
    {
        addGold(count, currentGoldKey, multiple, updateReal);
        // Experience is based on the count passed in, before any gold multiplier.
        double exp = getGoldExp(count);
        addExp(exp);
    }
    /// <summary>
    /// 当前金币是否增加调整
    /// </summary>
    /// <param name="count"></param>
    /// <param name="multiple"></param>
    public void addGold(double count, bool multiple = false, bool updateReal = true)
    {

        // Targets the current event's gold key.
        addGold(count, currentGoldKey, multiple, updateReal);
    }


    /// <summary>
    /// 更改账户数值的统一接口
    /// </summary>
    /// <param name="count">数值发生变化的数量</param>
    /// <param name="goldKey"> 可以影响的Item(Gold-Gen)发生变化</param>
    /// <param name="multiple">是否按金币倍数加成</param>
    /// <param name="updateReal"> 是否同时更新显示的金币数值</param>
    public void addGold(double count, int goldKey, bool multiple = false, bool updateReal = true)
    {
        // Example: count 100 with multiple true and multipleGold 1 stays 100. There is no floor at
        // zero, unlike costGold. With updateReal true, changeResourceEvent(1) fires twice, once
        // from addUIGold and once from saveResource.
        if (multiple)
        {
            count = count * multipleGold;
        }
        ResourceData rData = DataHandler<ResourceDataHandler>.Instance.GetCacheData(goldKey);
        rData.ReloadCount(rData.count + count);
        if (updateReal)
        {
            addUIGold(count);
        }
        saveResource(1);
    }

    public ServerErrorCode costGold(double count)
    {
        // Does not check the balance itself; checkGoldEnough is separate. Both the stored and the
        // displayed gold are clamped at zero, so 120 taken from 100 leaves 0. The result is always
        // NO_ERROR.
        ResourceData rData = DataHandler<ResourceDataHandler>.Instance.GetCacheData(currentGoldKey);
        rData.ReloadCount(Mathd.Max(rData.count - count, 0));
        getTotalGold = Mathd.Max(getTotalGold - count, 0);
        saveResource(1);
        return ServerErrorCode.NO_ERROR;
    }
    public void addGem(double count)
    {
        // Gems always use resource id 2, and the balance is clamped at zero even for a negative
        // count.
        ResourceData rData = DataHandler<ResourceDataHandler>.Instance.GetCacheData(2);
        rData.ReloadCount(Mathd.Max(rData.count + count, 0));
        saveResource(2);
    }
    public ServerErrorCode costGem(double count)
    {
        ResourceData rData = DataHandler<ResourceDataHandler>.Instance.GetCacheData(2);
        rData.ReloadCount(Mathd.Max(rData.count - count, 0));
        saveResource(2);
        return ServerErrorCode.NO_ERROR;
    }
    public bool checkGoldEnough(double cost)
    {
        return DataHandler<ResourceDataHandler>.Instance.CheckEnough(currentGoldKey, cost);

    }
    public double getGoldLackCount(double cost)
    {
        return DataHandler<ResourceDataHandler>.Instance.GetLackCount(currentGoldKey, cost);
    }
    public bool checkGemEnough(double cost)
    {
        return DataHandler<ResourceDataHandler>.Instance.CheckEnough(2, cost);
    }

    public double getGemLackCount(double cost)
    {
        return DataHandler<ResourceDataHandler>.Instance.GetLackCount(2, cost);
    }
    public void saveResource(int id)
    {
        // The id passed on is the resource that changed: 1 for gold and 2 for gems in this class.
        addCacheData("resource");
        changeResourceEvent(id);
    }
    private void refreshResourceExpireTime(bool focusStatus)
    {
        if (!focusStatus)
        {
            return;
        }
        // After focus returns, each multiplier has its own stored expireTime set again.
        foreach (var v in _multipleDatas)
        {
            v.Value.setExpireTime(v.Value.expireTime);
        }
    }

    private void onExpireChange(ResourceMultipleData data)
    {
        // Mirrors the adProp multipliers into AdPropDataHandler, then marks that module dirty so
        // the new expiry is saved.
        if (data.module == "adProp")
        {
            if (data.type == 1)
            {
                DataHandler<AdPropDataHandler>.Instance.goldMultipleExpiredTime = data.expireTime;
                DataHandler<AdPropDataHandler>.Instance.goldMultiple = data.multiple;
            }
            else if (data.type == 2)
            {
                DataHandler<AdPropDataHandler>.Instance.speedupMultipleExpiredTime = data.expireTime;
                DataHandler<AdPropDataHandler>.Instance.speedupMultiple = data.multiple;
            }
        }
        addCacheData(data.module);
        if (expireChangeEvent != null)
        {
            expireChangeEvent(data);
        }
    }
    private void onExpireOver(ResourceMultipleData data)
    {
        // Only type 2 (speed) has a UI entry to close; the output multiplier just raises the
        // event.
        if (data.type == 2)
        {
            setAdPropOverStatus(speedupConfig);
        }
        if (expireOverEvent != null)
        {
            expireOverEvent(data);
        }
    }

   
    public void claimRewardId(int rewardId)
    {
        // Every claim overload ends in claimRewardByParameters, with the default parameters when
        // none are given.
        claimRewardIdByParameters(rewardId, ClaimRewardParameters.Default);
    }

    public void claimRewardIdByParameters(int rewardId, ClaimRewardParameters parameters)
    {
        claimRewardListByParameters(ConfigHandler<RewardDataHandler>.Instance.GetRewardList(rewardId), parameters);
    }

    public void claimRewardList(List<ObjectKeyCount> list)
    {
        claimRewardListByParameters(list, ClaimRewardParameters.Default);
    }

    public void claimRewardListByParameters(List<ObjectKeyCount> list, ClaimRewardParameters parameters)
    {
        foreach (var objectKeyCount in list)
        {
            claimRewardByParameters(objectKeyCount, parameters);
        }
    }

    public void claimReward(ObjectKeyCount item)
    {
        claimRewardByParameters(item, ClaimRewardParameters.Default);
    }

    public void claimRewardByParameters(ObjectKeyCount item, ClaimRewardParameters parameters)
    {
        // Only objects of type "resource" with the keys resourceGold, resourceExp or resourceGem
        // do anything; gold goes to the current event's gold key and also updates the displayed
        // total.
        ObjectConfig objectData = ConfigHandler<ObjectDataHandler>.Instance.GetObjectConfig(item.Key);
        switch (objectData.Type)
        {
            case "resource":
                if (item.Key == "resourceGold")
                {
                    this.addGold(item.Count, parameters.multiple, true);
                }
                else if (item.Key == "resourceExp")
                {
                    this.addExp(item.Count);
                }
                else if (item.Key == "resourceGem")
                {
                    this.addGem(item.Count);
                }
                break;
            default:
                break;
        }
    }

    public bool claimShopProductReward(ShopProductConfig productConfig)
    {
        // The purchase count is raised before branching; piggyBank and removeAds grant no reward
        // here. The indexer throws for an unknown product id, and the method always returns true.
        ShopProductData data = DataHandler<ShopDataHandler>.Instance.shopProductDatas[productConfig.ProductId];
        data.currentCount += 1;
        if (productConfig.Type == "piggyBank")
        {
            
        }
        else if (productConfig.Type == "removeAds")
        {
            
        }
        else
        {
            claimRewardIdByParameters(productConfig.RewardId, ClaimRewardParameters.Default);
        }
        addCacheData("shop");
        return true;
    }
    #endregion

    #region 有物有关用户数据


    public GameUserData userData
    {
        get { return DataHandler<UserDataHandler>.Instance.GameUserData;}
    }

    private void startUser()
    {
        // startUser subscribes the class to its own event, so every level-up also runs the unlock
        // check in onChangeLevelEvent.
        changeLevelEvent += onChangeLevelEvent;
    }

    private void stopUser()
    {
        changeLevelEvent -= onChangeLevelEvent;
    }

    public double getNeedExp(int level)
    {
        return userData.getLevelExp(level);
    }

    public void addExp(double addExp)
    {
        userData.addExp(addExp);
        if (expChangeEvent != null)
        {
            expChangeEvent(addExp);
        }
        saveUser();
    }

    public void upgradeLevel()    
    {
        // Raises at most one level per call, when exp reaches the requirement of the next level.
        // Example: level 4, exp 500 and getLevelExp(5) = 450 give level 5.
        if (userData.exp >= userData.getLevelExp(userData.userLevel + 1))
        {
            userData.addLevel();
            changeLevelEvent(userData.userLevel);
            saveUser();
			GameSDK.ChannelManager.Instance.TrackingEventLevelAchievedEvent(DataHandler<UserBaseDataHandler>.Instance.GameBaseUserData.userId, userData.userLevel, currentEventData.id);
        }
    }
    private void saveUser()
    {
        addCacheData("user");
        // Invoked without a null check, so changeUserDataEvent needs a subscriber before any exp
        // or level change.
        changeUserDataEvent();
    }

    private void onChangeLevelEvent(int level)
    {
        // Level-up unlocks are checked, and the unlockSystem module is marked dirty.
        DataHandler<UnlockSystemDataHandler>.Instance.checkUnlockSystemByLevel(level);
        addCacheData("unlockSystem");
    }

    public void onChangeLevelEventByUI()
    {
    }


    public double getGoldExp(double gold)
    {
        // The exponent is level − 1, so at level 1 the result is BaseGoldExp × gold, and at level
        // 3 it is also multiplied by GoldExpCF squared.
        double exp = EduParameter.BaseGoldExp * gold;
        int level = userData.userLevel;
        exp = exp * Mathd.Pow(EduParameter.GoldExpCF,level -1);
        return exp;
    }
    public double getLevelUpGetGold()
    {
        // Same growth rule as getGoldExp: LevelUpBaseGold at level 1, times LevelUpGoldCF for each
        // level above it.
        double gold = EduParameter.LevelUpBaseGold;
        int level = userData.userLevel;
        gold = gold * Mathd.Pow(EduParameter.LevelUpGoldCF, level - 1);
        return gold;
    }
    #endregion
    #region event -----------
    /// <summary>
    /// changeResourceEvent, changeUserDataEvent, changeLevelEvent, unlockBuoyEvent,
    /// upgradeBuoyEvent, prepareAppearAdProp and disappearAdProp are invoked without a null check,
    /// so each needs a subscriber before its raising code runs; the others are checked first.
    /// </summary>
    public event OnChangeResource changeResourceEvent;
    public event OnChangeUserData changeUserDataEvent;
    public event OnChangeLevel changeLevelEvent;
    public event OnExpireChange expireChangeEvent;
    public event OnExpireOver expireOverEvent;
    public event OnUnlockBuoy unlockBuoyEvent;
    public event OnUpgradeBuoy upgradeBuoyEvent;
    public event OnUpgradeFishSpeed upgradeFishSpeedEvent;
    public event OnPrepareAppearAdProp prepareAppearAdProp;
    public event OnDisappearAdProp disappearAdProp;
    public event OnMultipleOutput multipleOutputEvent;
    public event OnExpChange expChangeEvent;
    public event OnRebirthTrigger rebirthTriggerEvent;
    #endregion
}

/// <summary>
/// String names for notifications.
/// </summary>
public class EventNotification
{
    public const string UnlockOver = "UnlockOver";
    public const string RefreshOver = "RefreshOver";
}

public struct ClaimRewardParameters
{
    /// <summary>
    /// When true, gold claimed through claimRewardByParameters is scaled by multipleGold.
    /// </summary>
    public bool multiple;

    public ClaimRewardParameters(bool multiple = false)
    {
        this.multiple = multiple;
    }

    public static ClaimRewardParameters Default = new ClaimRewardParameters(false);
}

/// <summary>
/// Per-event saved state. The offline fields round-trip through toDictionary and reloadData, and
/// checkPopupOffline consumes offlineDuration.
/// </summary>
public class EventData
{
    public const int SoonId = 6;
    public int status = 0;//0,sleeping;1坚持;2结束
    public EventUIData uiData;
    public int lastOfflineTime = 0;
    public int offlineDuration = 0;
    private Dictionary<string, object> cacheData;
    public int id { get; private set; }


    public EventConfig config { get; private set; }

    public int goldKey { get; private set; } 
    public string goldObjectKey { get; private set; }

    public bool updateUnlockSystem { get; private set; } = false;

    public ObjectConfig objectConfig;

    public void reloadData(Dictionary<string, object> parameters, EventConfigRoot configRoot)
    {
        //从缓存读取数据
        id = DictionaryConvert.intValue<string, object>(parameters,"id");
        // Reads exactly the four keys that toDictionary writes, then fetches the config by the
        // restored id.
        status = DictionaryConvert.intValue<string, object>(parameters,"status");
        lastOfflineTime = DictionaryConvert.intValue<string, object>(parameters,"lastOfflineTime");
        offlineDuration = DictionaryConvert.intValue<string, object>(parameters,"offlineDuration");
        config = configRoot.Events[id];
        updateValue();
    }
    public void reloadDataByConfig(EventConfig config)
    {
        //从配置读取数据
        this.config = config;
        this.id = this.config.Id;
        // Event 0 starts with status 2 and every other event with status 1.
        this.status = (this.config.Id == 0 ? 2 : 1);
        updateValue();
    }
    private void updateValue()
    {
        // Examples: id 0 → goldKey 1 and goldObjectKey "resourceGold"; id 2 → goldKey 4, and a
        // config key "lake" would give "lakeresourceGold". updateUnlockSystem ends up true in both
        // branches.
        if (this.config.Id >= 1)
        {
            this.goldKey = 2 + id;
            this.goldObjectKey = (config.Key + "resourceGold");
            this.updateUnlockSystem = true;
        }
        else {
            this.goldKey = 1;
            this.goldObjectKey = "resourceGold";
            this.updateUnlockSystem = true;
        }
        objectConfig = ConfigHandler<ObjectDataHandler>.Instance.GetObjectConfig("event", config.Id);


        // A new dictionary per reload; toDictionary then reuses this one instance.
        cacheData = new Dictionary<string, object>();
    }
    /// <summary>
    /// 用于当前数据写入到属性
    /// </summary>
    /// <returns></returns>
    public Dictionary<string, object> toDictionary()
    {
        // Writes into the shared cacheData and returns it, so every caller gets the same
        // dictionary, and a later call overwrites what an earlier caller holds.
        cacheData["status"] = status;
        cacheData["id"] = id;
        cacheData["lastOfflineTime"] = lastOfflineTime;
        cacheData["offlineDuration"] = offlineDuration;

        return cacheData;
    }
}
