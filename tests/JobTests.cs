/*
 * Plays the game through Game the way a player would: each test starts a fresh run, taps rows,
 * buttons and the debug panel, advances frames, and asserts on labels, controller pages, windows
 * on the stage and saved data. The numbers in the asserts follow from the opening state checked in
 * GameStarts and ShearingEarnsGold: 20 gold, and one shearing every 3 s that pays 5 gold and 2.5
 * exp. Tests that reload a run pass Game.Dir back to Game.Start, and tests that need money add
 * gold directly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json.Nodes;
using CommonUI;
using EducationUI;
using FairyGUI;
using GameLib.NotificationCenter;
using Xunit;

// One test per job the game does, each started the way a player starts it.
public class JobTests
{
    static EducationData Data => Game.Data;
    static EducationNode Scene => Game.Scene;
    /// <summary>
    /// The selected page of a row's status controller, read as the row's state; values seen below
    /// are lock, unlocking, unlock, notenough, adUpgrade, maxLevel, switch and removeAd.
    /// </summary>
    static string Page(int row) => Game.Row(row).node.status.selectedPage;
    static int Rows => Scene.menuList.numChildren;

    // Taps a row of the debug panel, opening it with the test button when it is not open.
    static void Panel(int row)
    {
        // Panel rows as the tests use them: 0 gold, 1 gems, 2 hides the test button, 3 restarts, 4
        // server request, 5 rate window, 6 rewarded ad, 7 offline window, 8 output log, 9 unlocks
        // all razors, 10 finger guide, 11 ad props due, 12 FPS, 13 exp, 14 a level, 15 mini-game,
        // and 16 to 22 the scenes main and event1 to event6.
        if (Game.Find<TestUI.TestNode>("TestNode") == null) Game.Tap(Scene.testButton);
        Game.Tap(Game.Find<TestUI.TestNode>("TestNode").adapterNode.list.GetChildAt(row));
    }

    // Exp as shearing would earn it: one level per change.
    static void LevelTo(int level)
    {
        while (Data.userData.userLevel < level) Data.addExp(1e12);
    }

    static string Log(Action action)
    {
        // Debug.Log writes to Console, so swapping Console.Out captures what the action logs; the
        // finally block puts the old writer back even when an assertion inside throws.
        var old = Console.Out;
        var sw = new StringWriter();
        Console.SetOut(sw);
        try { action(); } finally { Console.SetOut(old); }
        return sw.ToString();
    }

    static AlertContentNode Alert(SimpleAlertWindow w) => w.mainNode.adapterNode.contentNode;

    [Fact]
    public void GameStarts()
    {
        Game.Start();
        var fish = Scene.fishNode;
        Assert.Equal((GRoot.inst, Scene, "main", "hold", true), (Scene.parent, fish.parent, fish.status.selectedPage, fish.sheepController.selectedPage, fish.holdAni.playing));
        var names = new List<string>();
        for (int i = 0; i < Rows; i++) names.Add(Game.Row(i).node.nameLabel.text);
        Assert.Equal(new[] { "Black Sheep", "Shearing speed", "Wool value", "Old Razor", "Steel Razor", "Remove ads", "Razor switch" }, names);
        // 1.67/s is 5 gold per 3 s shearing, rounded to two places.
        Assert.Equal(("20", "0", "Lv:1", "1.67/s"), (Scene.goldLabel.text, Scene.gemLabel.text, Scene.levelLabel.text, Scene.outputLabel.text));
    }

    [Fact]
    public void ShearingEarnsGold()
    {
        Game.Start();
        var fish = Scene.fishNode;
        // 2.9 s is 87 frames of 1/30 s, short of the 3 s a shearing takes, so nothing is paid yet.
        Game.Run(2.9f);
        Assert.Equal(("20", "hold"), (Scene.goldLabel.text, fish.sheepController.selectedPage));
        Game.Run(0.2f); // 3 s: output 1·5/3 a second for 3 s
        Assert.Equal(("25", "cut", 2.5), (Scene.goldLabel.text, fish.sheepController.selectedPage, Data.userData.exp));
        Assert.True(fish.cutAni.playing && fish.dropAni.visible && fish.dropAni.playing);
        Game.Run(1.1f);
        Assert.Equal(("grow", false), (fish.sheepController.selectedPage, fish.dropAni.visible));
        Panel(17); // the black sheep: its own gold, output x2
        Game.Run(3);
        // The black sheep starts from 0, and one shearing with output doubled pays 10, while
        // resource 1 keeps the main scene's 25.
        Assert.Equal((10.0, 25.0), (Data.getRealGold, DataHandler<ResourceDataHandler>.Instance.GetCacheData(1).count));
        Data.speedupAddRemainTime(); // twice as fast: two shearings in 3 s
        Game.Run(3);
        // 10 already earned plus two more shearings of 10.
        Assert.Equal("30", Scene.goldLabel.text);
    }

    /// <summary>
    /// Shared walk through an upgrade row: one level is bought from the starting 20 gold, the row
    /// becomes too costly, then with ample gold four more paid levels are bought, the next one
    /// comes from a rewarded ad, and taps go on until the row is no longer touchable at its
    /// maximum.
    /// </summary>
    static void Upgrade(int row, Func<FishData, int> level, Func<FishData, double> cost, string desc, int max)
    {
        Game.Start();
        var cell = Game.Row(row);
        var f = Data.fishData;
        double price = cost(f);
        Assert.Equal(("unlock", price.toMPString()), (Page(row), cell.node.priceLabel.text));
        Game.Tap(cell);
        // Gold is 20 minus the first price, and that is below the next price, so the row turns
        // notenough and untouchable.
        Assert.Equal((20 - price, 2, "Lv:2", desc, "notenough", false), (Data.getRealGold, level(f), cell.node.levelLabel.text, cell.node.descLabel.text, Page(row), cell.touchable));
        Assert.True(cost(f) > price);
        Assert.Equal(cost(f).toMPString(), cell.node.priceLabel.text);
        Data.addGold(1e17);
        for (int i = 0; i < 4; i++) Game.Tap(cell);
        Assert.Equal("adUpgrade", Page(row)); // 5th paid upgrade
        double gold = Data.getRealGold;
        Game.Tap(cell);
        // The ad upgrade costs no gold and, with the rewarded video reported as watched, raises
        // the level from 6 to 7.
        Assert.Equal((gold, 7, "unlock"), (Data.getRealGold, level(f), Page(row)));
        while (cell.touchable) Game.Tap(cell);
        Assert.Equal((max, "MAX", "maxLevel"), (level(f), cell.node.levelLabel.text, Page(row)));
    }

    [Fact]
    public void UpgradeSheepSpeed() => Upgrade(1, f => f.speedLevel, f => f.speedCost, "One shearing every 2.91s", 30);

    [Fact]
    public void UpgradeSheepOutput() => Upgrade(2, f => f.outputLevel, f => f.outputCost, "6 gold per shearing", 100);

    [Fact]
    public void Razors()
    {
        Game.Start();
        Assert.Equal(("notenough", 7), (Page(4), Rows));
        Assert.False(Game.Row(4).touchable);
        Data.addGold(1000);
        Assert.Equal(("unlock", "150"), (Page(4), Game.Row(4).node.priceLabel.text));
        Game.Tap(Game.Row(4)); // status 2: unlock
        // 1020 − 150 = 870, and the unlock adds the next razor as an eighth row.
        Assert.Equal((870.0, 8, "Electric Razor"), (Data.getRealGold, Rows, Game.Row(5).node.nameLabel.text));
        Assert.Equal(("195", "6.67/s"), (Game.Row(4).node.priceLabel.text, Scene.outputLabel.text));
        Game.Tap(Game.Row(3)); // status 3: level up
        // The Old Razor level costs 870 − 859.6 = 10.4; rounding to six places drops the
        // floating-point error of that subtraction.
        Assert.Equal((859.6, "Lv:2", "Speed x1.10"), (Math.Round(Data.getRealGold, 6), Game.Row(3).node.levelLabel.text, Game.Row(3).node.descLabel.text));
        Assert.Equal("6.83/s", Scene.outputLabel.text);
    }

    [Fact]
    public void MoveToNextScene()
    {
        Game.Start();
        Assert.Equal(("lock", "Lv:5"), (Page(0), Game.Row(0).node.lockLabel.text));
        Assert.False(Game.Row(0).touchable);
        for (int id = 1; id <= 5; id++)
        {
            // Each scene's config gives the level that unlocks the next move; the lock labels step
            // through 5, 10, 15, 20, 25 and 30.
            LevelTo(Data.currentEventData.config.UnlockLevel);
            Assert.Equal("unlocking", Page(0));
            Game.Tap(Game.Row(0));
            // Read before the confirm, so this is the scene being left, which must be disposed
            // after the move.
            var fish = Scene.fishNode;
            var w = Game.Window<RebirthWindow>();
            if (id == 1) Assert.Equal("Move on to the Black Sheep? Your gold there starts from zero.", Alert(w).contentLabel.text);
            Game.Tap(w.ConfirmButton);
            Assert.Equal(("event" + id, "event" + id, "0"), (Data.currentEventData.config.Key, Scene.fishNode.status.selectedPage, Scene.goldLabel.text));
            Assert.Equal(("lock", "Lv:" + (5 + 5 * id)), (Page(0), Game.Row(0).node.lockLabel.text));
            Assert.True(fish.isDisposed && Data.getEventUIData(id).unlocked); // the old scene is released
        }
        Assert.Equal("????", Game.Row(0).node.nameLabel.text); // next is scene 6
        // At level 30 the sixth scene is still not playable: tapping shows ComingSoonWindow
        // instead of the rebirth prompt.
        LevelTo(30);
        Game.Tap(Game.Row(0));
        Assert.Null(Game.Window<RebirthWindow>());
        Game.Tap(Game.Window<ComingSoonWindow>().mainNode.adapterNode.mainNode.doubleBtn);
        Assert.Null(Game.Window<ComingSoonWindow>());
    }

    [Fact]
    public void RazorSwitch()
    {
        Game.Start();
        int row = Rows - 1;
        // The last row is the Razor switch; it starts Off with the buoy hidden.
        Assert.Equal(("switch", "Off", false), (Page(row), Game.Row(row).node.switchLabel.text, Scene.buoyNode.visible));
        Game.Tap(Game.Row(row));
        var w = Game.Window<SwitchConfirmWindow>();
        Assert.Equal("Razor switch", w.mainNode.adapterNode.background.text);
        // The first tap only asks; confirming closes the window without switching, and the tap
        // after it turns the switch On.
        Assert.Equal(("Off", false), (Game.Row(row).node.switchLabel.text, Scene.buoyNode.visible));
        Game.Tap(w.ConfirmButton);
        Assert.Null(Game.Window<SwitchConfirmWindow>());
        Game.Tap(Game.Row(row));
        Assert.Equal(("On", true), (Game.Row(row).node.switchLabel.text, Scene.buoyNode.visible));
        Game.Tap(Game.Row(row));
        Assert.Equal(("Off", false), (Game.Row(row).node.switchLabel.text, Scene.buoyNode.visible));
        // Once confirmed, later taps toggle straight away and never ask again.
        Assert.Null(Game.Window<SwitchConfirmWindow>());
    }

    [Fact]
    public void RemoveAds()
    {
        Game.Start();
        Assert.Equal(("removeAd", "$ 2.99"), (Page(5), Game.Row(5).node.removeAdPriceLabel.text));
        // IAPManager.PurchaseProduct refuses every purchase, so the tap ends in the failure alert
        // and ads stay on.
        Game.Tap(Game.Row(5));
        var alert = Alert(Game.Window<SimpleAlertWindow>());
        Assert.Equal(("Purchase failed!", "onlyOkBtn"), (alert.contentLabel.text, alert.status.selectedPage));
        Assert.False(DataHandler<ShopDataHandler>.Instance.adsRemoved);
    }

    [Fact]
    public void PurchaseThankYou()
    {
        Game.Start();
        Game.Tap(Game.Row(1)); // an upgrade asks for an interstitial ad
        Assert.Equal(1, AdsManager.Instance.interstitialCount);
        // Product 2 is the 100-gem pack; a verified transaction is picked up within three frames.
        GamePurchasing.IAPManager.Instance.AddVerifiedTransaction("2");
        Game.Run(0.1f);
        var w = Game.Window<IAPTransactionWindow>();
        var content = w.mainNode.adapterNode.mainNode;
        var cell = ((IAPTransactionRewardIconNode)content.list.GetChildAt(0)).cellNode;
        Assert.Equal((1, "Gems", "+100"), (content.list.numChildren, cell.nameLabel.text, cell.countLabel.text));
        // The gems are already paid and the transaction removed before the player confirms, yet
        // the label stays 0 until then.
        Assert.Equal((100.0, 0, "0"), (Data.getTotalGem, GamePurchasing.IAPManager.Instance.GetVerifiedIAPData().Count, Scene.gemLabel.text));
        // The full-screen close is off, so only the get button closes this window.
        Assert.False(w.mainNode.adapterNode.fullScreenCloseButton.touchable);
        Game.Tap(content.getBtn);
        Assert.Equal("100", Scene.gemLabel.text);
        Assert.Null(Game.Window<IAPTransactionWindow>());
        Data.addGem(1); // the label follows gems again
        Assert.Equal("101", Scene.gemLabel.text);

        GamePurchasing.IAPManager.Instance.AddVerifiedTransaction("1"); // remove ads
        Game.Run(0.1f);
        content = Game.Window<IAPTransactionWindow>().mainNode.adapterNode.mainNode;
        Assert.Equal(0, content.list.numChildren);
        Game.Tap(content.getBtn);
        Data.addGold(100);
        Game.Tap(Game.Row(1));
        // With ads removed, the second upgrade shows no interstitial: the count stays 1.
        Assert.Equal(1, AdsManager.Instance.interstitialCount);
    }

    [Fact]
    public void AdBoosts()
    {
        Game.Start();
        var button = Scene.adPropButton;
        Game.Run(59);
        Assert.False(button.visible);
        Game.Run(1.2f); // speed-up prop due at 60 s
        AdsManager.Instance.rewardedResult = false; // an ad not watched grants nothing
        Game.Tap(button);
        Assert.Equal((1f, true), (Data.multipleSpeed, button.visible));
        AdsManager.Instance.rewardedResult = true;
        Game.Tap(button);
        // 3.33/s is the starting 1.67/s doubled.
        Assert.Equal((2f, false, "3.33/s"), (Data.multipleSpeed, button.visible, Scene.outputLabel.text));
        Game.Run(60.5f); // due again: a second ad extends the boost to 300 s, not its factor
        Game.Tap(button);
        Assert.Equal(2f, Data.multipleSpeed);
        Game.Run(30); // the add-gold prop is shown from 150 s to 180 s
        for (int round = 0; round < 3; round++)
        {
            Game.Tap(button);
            var content = Game.Window<AddGoldWindow>().mainNode.adapterNode.mainNode;
            Assert.Equal("Get X5 200", content.doubleBtn.title); // 60 s of 5/3 a second, x2
            // Rounds 0 and 1 pay through an ad; ads are removed after round 1, so round 2 shows
            // the free button.
            Assert.Equal(round < 2 ? ("ad", "ad") : ("noAd", "free"), (content.adStatus.selectedPage, content.doubleBtn.status.selectedPage));
            double gold = Data.getRealGold;
            int level = Data.userData.userLevel;
            if (round == 0)
            {
                AdsManager.Instance.rewardedResult = false;
                Game.Tap(content.doubleBtn);
                // A refused ad adds no gold and leaves the button up, and the same window content
                // is tapped again below.
                Assert.Equal((gold, true), (Data.getRealGold, button.visible));
                AdsManager.Instance.rewardedResult = true;
            }
            Game.Tap(round == 1 ? content.tripleBtn : content.doubleBtn);
            // Every round pays exactly 200, even through the triple button, plus the level-up gold
            // when the 200 raises the level.
            Assert.Equal(gold + 200 + (Data.userData.userLevel > level ? Data.getLevelUpGetGold() : 0), Data.getRealGold);
            Assert.False(button.visible);
            Assert.Null(Game.Window<AddGoldWindow>());
            if (round == 1)
            {
                GamePurchasing.IAPManager.Instance.AddVerifiedTransaction("1"); // ads removed
                AdsManager.Instance.rewardedResult = false; // no ad is needed then
            }
            Panel(11); // both props due again: the add-gold one shows last
        }
        // Taps, Panel calls and windows run only zero-length frames, so the clock stands at 60.2 s
        // at the first boost, 120.7 s at the second, 150.7 s as the rounds start and 299.7 s here:
        // the boost must still hold, and must end within the next second.
        Game.Run(149);
        Assert.Equal(2f, Data.multipleSpeed);
        Game.Run(1);
        Assert.Equal(1f, Data.multipleSpeed);
    }

    [Fact]
    public void OfflineEarnings()
    {
        Game.Start();
        Game.Run(1);
        // Losing and regaining focus acts as leaving the app, and moving lastOfflineTime back sets
        // how long the player was away.
        UnityEngine.Engine.Focus(false);
        Data.currentEventData.lastOfflineTime -= 30; // under the minimum
        UnityEngine.Engine.Focus(true);
        Assert.Null(Game.Window<OfflineRewardWindow>());
        UnityEngine.Engine.Focus(false);
        Data.currentEventData.lastOfflineTime -= 10000; // clamped to 7200 s: 12000 gold, half of it paid
        UnityEngine.Engine.Focus(true);
        var w = Game.Window<OfflineRewardWindow>();
        Assert.Equal("Your sheep earned 6K gold while you were away.", Alert(w).contentLabel.text);
        double gold = Data.getRealGold;
        Game.Tap(w.ConfirmButton);
        Assert.Equal(gold + 6000, Data.getRealGold);
        Assert.Null(Game.Window<OfflineRewardWindow>());

        Panel(17); // the black sheep, then away from it before a new start
        string file = Path.Combine(Game.Dir, "db", "event.json");
        JsonNode events = JsonNode.Parse(File.ReadAllText(file));
        // Entry 1 of the saved list is rewound by 10000 s on disk, and the restart from the same
        // folder reads it back.
        events[1]["lastOfflineTime"] = (int)events[1]["lastOfflineTime"] - 10000;
        File.WriteAllText(file, events.ToJsonString());
        Game.Start(Game.Dir);
        double main = DataHandler<ResourceDataHandler>.Instance.GetCacheData(1).count;
        Game.Tap(Game.Window<OfflineRewardWindow>().ConfirmButton);
        // The offline pay goes to the current black sheep's gold, which starts from 0, while
        // resource 1, read before the confirm, does not change.
        Assert.Equal((6000.0, main), (Data.getRealGold, DataHandler<ResourceDataHandler>.Instance.GetCacheData(1).count));
    }

    [Fact]
    public void Levels()
    {
        Game.Start();
        var posted = new List<string>();
        NotificationCenter.Default.Register("UnlockSystem", posted, m => posted.Add((string)m.Source));
        Game.Run(59); // 19 shearings: 47.5 exp of 50
        Assert.Equal("Lv:1", Scene.levelLabel.text);
        // 61 s covers the 20th shearing at 60 s: 50 exp reaches level 2.
        Game.Run(2);
        Assert.Equal(("Lv:2", "220"), (Scene.levelLabel.text, Scene.goldLabel.text)); // 20 + 100 earned + 50·2 level-up gold
        Data.outputAddGold(1e6); // exp for many levels raises one
        // Exactly one UnlockSystem message, with freeUpgrade as its source, is posted on reaching
        // level 3.
        Assert.Equal(("Lv:3", "freeUpgrade"), (Scene.levelLabel.text, Assert.Single(posted)));
    }

    [Fact]
    public void Saving()
    {
        Game.Start();
        Data.addGold(1000);
        Game.Tap(Game.Row(1)); // speed Lv:2
        Game.Tap(Game.Row(4)); // razor 2
        Game.Tap(Game.Row(3)); // razor 1 Lv:2
        LevelTo(5);
        Game.Tap(Game.Row(0));
        Game.Tap(Game.Window<RebirthWindow>().ConfirmButton); // to the black sheep
        Data.addGold(7);
        Game.Run(0.1f);
        Func<string> state = () => string.Join("|", Scene.fishNode.status.selectedPage, Scene.goldLabel.text, Scene.levelLabel.text,
            Scene.outputLabel.text, Rows, Game.Row(1).node.levelLabel.text, Game.Row(3).node.descLabel.text, Game.Row(4).node.priceLabel.text,
            DataHandler<ResourceDataHandler>.Instance.GetCacheData(1).count);
        // The state joins the scene page, labels, row count, row texts and resource 1's count, so
        // one string compare checks the whole save.
        string saved = state();
        Game.Start(Game.Dir);
        Assert.Equal("event1|7|Lv:5|14.09/s|8|Lv:2|Speed x1.10|195|2349.6", saved);
        Assert.Equal(saved, state());
        // The restart wipes the save: both the live state and a reload from the same folder match
        // a first start.
        Panel(3); // restart
        Assert.Equal("main|20|Lv:1|1.67/s|7|Lv:1|Speed x1.00|150|20", state());
        Game.Start(Game.Dir);
        Assert.Equal("main|20|Lv:1|1.67/s|7|Lv:1|Speed x1.00|150|20", state());
    }

    [Fact]
    public void Alerts()
    {
        Game.Start();
        int ok = 0, cancel = 0, removed = 0;
        // stayAfterConfirmEvent keeps this window open after a confirm; the asserts below expect
        // one ok from two confirm taps, and then the cancel button closes it.
        var a = new SimpleAlertWindow("T", "C", SimpleAlertWindowType.ConfirmBtn, () => ok++, () => cancel++) { stayAfterConfirmEvent = true };
        PopupManager.Instance.ShowWindow(a);
        Assert.Equal(("T", "C", "confirmBtn", "ok"), (Alert(a).background.text, Alert(a).contentLabel.text, Alert(a).status.selectedPage, a.ConfirmButton.status.selectedPage));
        Game.Tap(a.ConfirmButton);
        Game.Tap(a.ConfirmButton);
        Game.Tap(a.CancelButton);
        Assert.Null(Game.Window<SimpleAlertWindow>());
        // Closing a window that is already closed runs no callback again: the counts stay 1 and 1.
        a.CloseWindowDoEvent();
        Assert.Equal((1, 1), (ok, cancel));

        var b = new SimpleAlertWindow("T2", "C2", SimpleAlertWindowType.OnlyOkBtn, null, () => cancel++);
        // Type 2 has no name here; its page is noBtn, and a null title shows as empty text.
        var c = new SimpleAlertWindow(null, "C3", (SimpleAlertWindowType)2);
        c.SetViewContent("C5"); // before it is shown: kept for the view
        PopupManager.Instance.ShowWindow(b);
        PopupManager.Instance.ShowWindow(c);
        Assert.Equal(("onlyOkBtn", "noBtn", "", "C5"), (Alert(b).status.selectedPage, Alert(c).status.selectedPage, Alert(c).background.text, Alert(c).contentLabel.text));
        // Closing b runs both its cancel action and the given callback, and leaves c as the
        // topmost alert.
        b.CloseWindowDoEvent(() => removed++);
        Assert.Equal((2, 1, c), (cancel, removed, Game.Window<SimpleAlertWindow>()));
        c.CloseWindowDoEvent();

        var d = new AlertSurePopupWindow("T4", "C4", okEvent: () => ok++);
        PopupManager.Instance.ShowWindow(d);
        var n = d.mainNode.adapterNode;
        Assert.Equal(("T4", "C4", "Sure", "sure"), (n.background.text, n.contentLabel.text, d.ConfirmButton.title, d.ConfirmButton.status.selectedPage));
        Game.Tap(d.ConfirmButton);
        Assert.Equal(2, ok);
        Assert.Null(Game.Window<AlertSurePopupWindow>());
    }

    [Fact]
    public void ImageLoader()
    {
        Game.Start();
        var loader = Game.Row(3).node.iconNode;
        Assert.IsType<CustomLoader>(loader);
        loader.url = "Icons/gold";
        Assert.NotNull(loader.texture);

        // Every path answers with the PNG body, but only /sheep.png with status 200.
        string site = Game.Site((path, n) => (path == "/sheep.png" ? 200 : 404, Game.Png), out var hits);
        loader.url = site + "sheep.png";
        Assert.NotNull(loader.texture);
        var other = Game.Row(4).node.iconNode;
        other.url = site + "sheep.png";
        Assert.Same(loader.texture.nativeTexture, other.texture.nativeTexture);
        // One request for two loaders: the second one reuses the first one's texture.
        Assert.Equal(1, hits["/sheep.png"]);
        other.url = site + "missing.png"; // an image, but with 404
        // A PNG sent with status 404 must still give no texture, so the status is checked and not
        // just the bytes.
        Assert.Null(other.texture);
    }

    [Fact]
    public void DebugPanel()
    {
        Game.Start();
        int ads = 0;
        AdsManager.Instance.requestAdResultEvent += (t, r) => ads++;
        Panel(13); // add exp: 100, 50 of it for level 2
        Assert.Equal(23, Game.Find<TestUI.TestNode>("TestNode").adapterNode.list.numChildren);
        Assert.Equal(("Lv:2", 50.0), (Scene.levelLabel.text, Data.userData.exp));
        Panel(14); // add level
        Assert.Equal("Lv:3", Scene.levelLabel.text);
        Panel(0); // add gold
        Assert.Equal("100M", Scene.goldLabel.text);
        Panel(1); // add gem
        Assert.Equal("100M", Scene.gemLabel.text);
        Panel(2); // hide test button
        // Tap checks visible and touchable, not alpha, and the panel is already open, so later
        // Panel calls still work.
        Assert.Equal(0f, Scene.testButton.alpha);
        // HTTPRequest only logs the request, so capturing the console shows that it was made.
        Assert.Contains("HTTP: Pay/googleIapValidating", Log(() => Panel(4))); // server request
        Panel(5); // rate window; ok opens the store
        Game.Tap(Game.Window<RateWindow>().ConfirmButton);
        // Application.OpenURL only records the URL, so the store link is read back from
        // lastOpenedURL.
        Assert.Equal(RateWindow.StoreURL, UnityEngine.Application.lastOpenedURL);
        Panel(6); // rewarded ad
        Assert.Equal(1, ads);
        Panel(7); // offline window
        Assert.Equal("Your sheep earned 100K gold while you were away.", Alert(Game.Window<OfflineRewardWindow>()).contentLabel.text);
        double gold = Data.getRealGold;
        Game.Tap(Game.Window<OfflineRewardWindow>().ConfirmButton);
        // The panel's offline window pays 100K = 1e5 gold on confirm.
        Assert.Equal(gold + 1e5, Data.getRealGold);
        Assert.Contains("i 100 value", Log(() => Panel(8))); // output log
        Panel(9); // unlock all razors
        Assert.Equal(10, Rows);
        Assert.All(Data.buoyDatas, b => Assert.Equal(3, b.status));
        bool finger = Scene.showShou;
        Panel(10); // finger guide
        // The finger guide toggles, so its visibility ends up opposite to the showShou flag read
        // before.
        Assert.Equal(!finger, Scene.shouNode.visible);
        Panel(11); // ad props due
        Assert.True(Scene.adPropButton.visible);
        Panel(12); // FPS
        // One 1/30 s frame is enough for the label to read 30 frames a second.
        Game.Run(1 / 30f);
        Assert.Equal((true, "FPS 30"), (Scene.fpsLabel.visible, Scene.fpsLabel.text));
        Panel(12);
        Assert.False(Scene.fpsLabel.visible);
        Panel(15); // mini-game
        Game.Tap(Game.Window<GameInstanceWindow>().mainNode.closeButton);
        // Panel rows 16 to 22 switch to these scenes in order, including event6, which row 0 never
        // unlocks.
        string[] sheep = { "main", "event1", "event2", "event3", "event4", "event5", "event6" };
        for (int i = 0; i < 7; i++)
        {
            Panel(16 + i);
            Assert.Equal((sheep[i], sheep[i]), (Scene.fishNode.status.selectedPage, Data.currentEventData.config.Key));
        }
    }

    [Fact]
    public void MiniGame()
    {
        Game.Start();
        Panel(15);
        var w = Game.Window<GameInstanceWindow>();
        var sheep = w.mainNode.sheepNode;
        Assert.Equal("hold", sheep.sheepController.selectedPage);
        Game.Tap(sheep);
        Assert.Equal(("cut", true, true), (sheep.sheepController.selectedPage, sheep.cutAni.playing, sheep.dropAni.visible));
        Game.Run(0.5f);
        // 0.5 s is 15 frames into the cut; a second tap must neither restart the animation nor
        // move it.
        int frame = sheep.cutAni.frame;
        Game.Tap(sheep); // cut only once
        Assert.Equal((frame, "cut"), (sheep.cutAni.frame, sheep.sheepController.selectedPage));
        // 1.2 s after the cut in all, the next sheep is on hold and the wool is hidden.
        Game.Run(0.7f); // the next sheep after the cut's delay
        Assert.Equal(("hold", false), (sheep.sheepController.selectedPage, sheep.dropAni.visible));
        Game.Tap(w.mainNode.closeButton);
        Assert.True(Game.Window<GameInstanceWindow>() == null && sheep.isDisposed);
    }
}
