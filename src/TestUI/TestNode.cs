/*
 * Builds a debug menu as a FairyGUI component. Each entry in _actions pairs a display title with
 * the name of a private method, and a virtual list renders the titles. A click finds the entry by
 * item index and invokes that method by name through invokeMethod. The handlers change game state
 * directly: adding gold, gems or experience, unlocking buoys, toggling EducationNode flags,
 * opening windows, sending an HTTP request or switching the event scene. ConstructFromXML binds
 * the children first, then ConstructFromResource calls awake to set up the list.
 */
using FairyGUI;
using FairyGUI.Utils;
using System.Collections.Generic;
using UnityEngine;
using Common;
using EducationUI;
using GameLib.NotificationCenter;

namespace TestUI
{
    using Common;
    public class TestNode : GComponent
    {
        public EducationNode eduNode;
        public const string URL = "ui://szy81fhdqqb0g";
        //list
        List<Dictionary<string,object>> _actions;
        public GGraph background;
        public TestMAdapterNode adapterNode;

        public TestNode()
        {
            // Each action value must match a method name in this class exactly, since
            // DispatchTouchEvent calls it by name; entries appear in the order they are added.
            _actions = new List<Dictionary<string, object>>();
           
            _actions.Add(new Dictionary<string, object>{ { "title", "添加金币100000000" }, { "action",  "testAddGold"} });
            _actions.Add(new Dictionary<string, object>{ { "title", "添加宝石100000000" }, { "action",  "testAddGem"} });
            _actions.Add(new Dictionary<string, object>{ { "title", "隐藏测试按钮" }, { "action",  "testTestButton"} });
            _actions.Add(new Dictionary<string, object>{ { "title", "重启游戏" }, { "action",  "testReloadGame"} });
            _actions.Add(new Dictionary<string, object>{ { "title", "testRequest" }, { "action",  "testRequest"} });
            _actions.Add(new Dictionary<string, object>{ { "title", "评价提醒" }, { "action",  "testPopupRateWindow"} });
            _actions.Add(new Dictionary<string, object>{ { "title", "广告" }, { "action",  "testAds"} });
            _actions.Add(new Dictionary<string, object>{ { "title", "OfflineRewardWindow" }, { "action",  "popupOfflineRewardWindow"} });
            _actions.Add(new Dictionary<string, object>{ { "title", "测试羊毛价值" }, { "action",  "testoutput"} });
            _actions.Add(new Dictionary<string, object>{ { "title", "解锁所有刀" }, { "action", "testunlockAllBuoy" } });
            _actions.Add(new Dictionary<string, object> { { "title", "显示拖动手指" }, { "action", "testShowShou" } });
            _actions.Add(new Dictionary<string, object> { { "title", "设置广告道具" }, { "action", "testAdProp" } });
            _actions.Add(new Dictionary<string, object> { { "title", "显示游戏帧数" }, { "action", "TestShowFPS" } });
            _actions.Add(new Dictionary<string, object> { { "title", "添加等级经验值" }, { "action", "TestAddLevelEXP" } });
            _actions.Add(new Dictionary<string, object> { { "title", "添加等级" }, { "action", "TestAddLevel" } });
            _actions.Add(new Dictionary<string, object> { { "title", "副本玩法1" }, { "action", "TestCopyEvent1" } });
            _actions.Add(new Dictionary<string, object> { { "title", "切换到白羊" }, { "action", "testchangeevent1" } });
            _actions.Add(new Dictionary<string, object> { { "title", "切换到黑羊" }, { "action", "testchangeevent2" } });
            _actions.Add(new Dictionary<string, object> { { "title", "切换到金羊" }, { "action", "testchangeevent3" } });
            _actions.Add(new Dictionary<string, object> { { "title", "切换到粉羊" }, { "action", "testchangeevent4" } });
            _actions.Add(new Dictionary<string, object> { { "title", "切换到彩虹羊" }, { "action", "testchangeevent5" } });
            _actions.Add(new Dictionary<string, object> { { "title", "切换到蓝羊" }, { "action", "testchangeevent6" } });
            _actions.Add(new Dictionary<string, object> { { "title", "切换到紫羊" }, { "action", "testchangeevent7" } });
        }

        public static TestNode CreateInstance()
        {
            // Needs the TestUI package loaded and its TestNode resource bound to this class, or
            // the cast fails.
            return (TestNode)UIPackage.CreateObject("TestUI", "TestNode");
        }

        public override void ConstructFromXML(XML xml)
        {
            base.ConstructFromXML(xml);
            // Children are taken by index, so the resource must hold the background graph first
            // and the adapter node second.
            background = (GGraph)GetChildAt(0);
            adapterNode = (TestMAdapterNode)GetChildAt(1);
        }

        public override void ConstructFromResource()
        {
            base.ConstructFromResource();
            // awake runs after base construction, so adapterNode and its list already exist.
            awake();
        }
        public override void Dispose()
        {
            onGObjectDestroy();
            base.Dispose();
        }
        private void awake()
        {
            adapterNode.list.itemRenderer = listItemRenderer;
            // In a virtual list cells are reused, so listItemRenderer can run for the same cell
            // with different indexes.
            adapterNode.list.SetVirtual();
            reload();
            eduNode = EducationNode.Instance;
        }
        private void onGObjectDestroy()
        {
        }
        private void reload()
        {
            adapterNode.versionLabel.text = string.Format("Application version {0}", Application.version);
            adapterNode.list.numItems = _actions.Count;
        }
        private void listItemRenderer(int index, GObject obj)
        {
            Dictionary<string, object> action = _actions.objectValue<Dictionary<string, object>>(index);
            TestCellNode listItem = obj as TestCellNode;
            listItem.title = action.stringValue<string,object>("title");
            // Removing before adding keeps a reused cell from collecting several click handlers,
            // which would run the action more than once.
            listItem.onClick.Remove(DispatchTouchEvent);
            listItem.onClick.Add(DispatchTouchEvent);
        }
        private void DispatchTouchEvent(EventContext context)
        {
            GButton sender = context.sender as GButton;
            // In a virtual list a child index differs from an item index, so it is converted
            // before _actions is indexed; after scrolling, child 0 may show item 5.
            int index = adapterNode.list.ChildIndexToItemIndex(adapterNode.list.GetChildIndex(sender));
            Dictionary<string, object> action = _actions[index];
            string actionName = action.stringValue("action");
            // Passes null for the arguments; every action method listed takes none.
            this.invokeMethod(actionName, null);
        }
        private void testAddGold()
        {
            // 1e8 is 100000000, with the same flags AddGoldWindow passes when it grants gold.
            EducationNode.Instance.mainData.outputAddGold(1e8, false, true);
        }
        private void testAddGem()
        {
            EducationNode.Instance.mainData.addGem(1e8);
        }
        private void popupBoostWindow()
        {
            
        }
        
        private void testRequest() {
            // Sends fixed sample values to googleIapValidating in the Pay module with error popups
            // turned off; the response handler does nothing.
            GameHTTP.HTTPRequest req = new GameHTTP.HTTPRequest("Pay", "googleIapValidating", IAPValidatingHandler);
            req.SetParams("userId", 111);
            req.SetParams("device", "android");
            req.SetParams("transactionId", 1234);
            req.SetParams("storeProductId", 12345);
            req.SetParams("price", "123");
            req.SetParams("currency", "currency");
            req.SetParams("receiptData", "receiptData");
            req.PopupType = GameHTTP.ErrorPopupType.None;
            req.RequestStart();
        }

        private void IAPValidatingHandler(GameHTTP.HTTPRequest request,GameHTTP.HTTPMessage response) {
        }

        private void testTestButton()
        {
            // Toggles between fully visible and fully transparent; any alpha other than 0 becomes
            // 0.
            EducationNode.Instance.testButton.alpha = EducationNode.Instance.testButton.alpha==0? 1: 0;
        }
        private void testRemoveAdsWindow()
        {        
        }
        private void testReloadGame()
        {
            // The database is dropped and game data reloaded before the cache is cleared and the
            // loading scene reloaded.
            ConfigHandler<ModuleManager>.Instance.DropDB();
            ConfigHandler<ModuleManager>.Instance.ReloadGameData();
            SingletonData<SettingManager>.Instance.CleanCacheData();
            SingletonData<PopupManager>.Instance.ReloadLoadingScene();
        }
        /// <summary>
        /// Has no entry in _actions. It logs each sample number string next to its toMPString form,
        /// including very long ones.
        /// </summary>
        private void testNumberChange()
        {
            List<string> nums = new List<string>() { "1000","9999","10000","99999","100000","999999","1000000", "9999999", "10000000", "99999999", "100000000", "999999999", "1000000000", "9999999999", "10000000000", "99999999999" ,"100000000000",
                "999999999999","1000000000000" ,"9999999999999","12345678901234567890123456890", "1234567890123456789012345689012345678901234567890123456890123456789012345678901234568901234567890123456789012345689012345678901234567890123456890123456789012345678901234568901234567890123456789012345689012345678901234567890123456890" };
            foreach (string str in nums)
            {
                Debug.Log(string.Format("number {0}=>{1}", str, str.toMPString()));
            }
        }
        private void testPopupRateWindow()
        {
            RateWindow window = new RateWindow();
            PopupManager.Instance.ShowWindow(window);
        }
        private void testAds()
        {
            AdsManager.Instance.ShowRewardedVideoAd();
        }
        private void popupOfflineRewardWindow()
        {
            OfflineRewardWindow window = new OfflineRewardWindow(1e5f, 1e5f, DataHandler<OfflineDataHandler>.Instance.resourceGoldKey);
            PopupManager.Instance.ShowWindow(window);
        }

        /// <summary>
        /// Logs value = 3 * 1.32^(i-1) for i from 1 to 100; for example i = 1 gives 3 and i = 3
        /// gives about 3 * 1.7424 = 5.2272.
        /// </summary>
        private void testoutput()
        {
            float a = 3f;
            float k = 1.32f;
            for (int i = 1; i <= 100; i++)
            {
                double value = a * Mathd.Pow(k, i - 1);
                Debug.Log("i " + i + " value " + value);
            }

        }

        /// <summary>
        /// Unlocks every buoy in the current event's show list whose status is LOCK or ALREADYGET;
        /// ids are converted with toInt, looked up in buoyDatas, and null entries are skipped.
        /// </summary>
        private void testunlockAllBuoy() {
            BuyoEventShowConfig config = EducationNode.Instance.mainData.currentEventShowList;
            foreach (var buoyId in config.showList)
            {
                BuoyData data = DataHandler<BuoyDataHandler>.Instance.buoyDatas[buoyId.toInt()];
                if (data != null)
                {
                    if (data.status == (int)BuoyData.BuoyStatus.LOCK || data.status == (int)BuoyData.BuoyStatus.ALREADYGET)
                    {
                        EducationNode.Instance.mainData.unlockBuoy(data);
                    }
                }
            }
        }


        /// <summary>
        /// The seven wrappers map menu entries to event names: the first uses main, the others
        /// event1 to event6.
        /// </summary>
        private void testchangeevent1()
        {
            testchangeevent("main");
        }
        private void testchangeevent2()
        {
            testchangeevent("event1");
        }
        private void testchangeevent3()
        {
            testchangeevent("event2");
        }
        private void testchangeevent4()
        {
            testchangeevent("event3");
        }
        private void testchangeevent5()
        {
            testchangeevent("event4");
        }
        private void testchangeevent6()
        {
            testchangeevent("event5");
        }
        private void testchangeevent7()
        {
            testchangeevent("event6");
        }

        /// <summary>
        /// Does nothing when no event has that name. Otherwise it stores the event key under
        /// currentSceneName, unlocks the event and reloads the education scene with that key.
        /// </summary>
        private void testchangeevent(string eventName)
        {
            EventData eventData = DataHandler<EventDataHandler>.Instance.getEventData(eventName);
            if (eventData != null)
            {
                Common.SetStringToUserDefaults(eventData.config.Key, "currentSceneName");
                DataHandler<EventDataHandler>.Instance.unlockEventById(eventData.id);
                PopupManager.Instance.ReloadEducationScene(eventData.config.Key);
            }
        }
        private void testShowShou()
        {
            if (EducationNode.Instance != null)
            {
                bool curStatus = EducationNode.Instance.showShou;
                EducationNode.Instance.showShou = !curStatus;
            }
        }

        private void testAdProp()
        {
            // Returns early when there is no EducationNode; each UI data object is used only when
            // present.
            if (EducationNode.Instance == null)
            {
                return;
            }

            if (EducationNode.Instance.mainData.speedupUIData != null)
            {
                EducationNode.Instance.mainData.speedupUIData.testAdProp();
            }
            if (EducationNode.Instance.mainData.addGoldUIData != null)
            {
                EducationNode.Instance.mainData.addGoldUIData.testAdProp();
            }
        }

        private void TestShowFPS()
        {
            // Flips a static flag held on CommonConfig.
            CommonConfig.canShowFPS = !CommonConfig.canShowFPS;
        }
        private void TestAddLevelEXP()
        {
            EducationNode.Instance.mainData.addExp(100);
        }
        private void TestAddLevel()
        {
            // Adds the same 100 experience as TestAddLevelEXP, then calls upgradeLevel.
            EducationNode.Instance.mainData.addExp(100);
            EducationNode.Instance.mainData.upgradeLevel();
        }

        private void TestCopyEvent1()
        {
            GameInstanceWindow window = new GameInstanceWindow();
            PopupManager.Instance.ShowWindow(window);
        }



    }
}
