using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using CommonUI;
using FairyGUI;
using GameLib.NotificationCenter;
using UnityEngine;
using Xunit;

// The rules, branches and error paths under the jobs; each test groups the cases of one rule.
public class RuleTests
{
    static int[] Statuses(EducationData d) => Array.ConvertAll(d.buoyDatas, b => b.status);

    [Fact]
    public void OfflineRewardNeedsTheMinimumOutputAndIsPaidOnce()
    {
        Game.Start();
        EducationData d = Game.Data;
        // Leave, pretend the leave was `seconds` ago, come back.
        OfflineRewardWindow Away(int seconds)
        {
            Engine.Focus(false);
            d.currentEventData.lastOfflineTime = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds() - seconds;
            Engine.Focus(true);
            return Game.Window<OfflineRewardWindow>();
        }
        OfflineRewardWindow w = Away(d.offlineMinTime);                // at the minimum: paid
        Assert.NotNull(w);
        Assert.Equal(0, d.currentEventData.offlineDuration);
        Game.Tap(w.ConfirmButton);
        Engine.Focus(true);                                            // the same time away pays once
        Assert.Null(Game.Window<OfflineRewardWindow>());
        Assert.Null(Away(d.offlineMinTime - 1));                       // under it: skipped
        Assert.Equal(0, d.currentEventData.offlineDuration);           // but consumed

        d.buoyDatas[0].status = 2;                                     // no unlocked razor: zero output
        Assert.Null(Away(d.offlineMaxTime));
    }

    [Fact]
    public void RazorChainMovesOneStepAndHidesLockedRazors()
    {
        Game.Start();
        EducationData d = Game.Data;
        BuoyData[] b = d.buoyDatas;
        Assert.Equal(new[] { 3, 2, 1, 1, 1 }, Statuses(d));
        Assert.Equal(new[] { 1, 2 }, d.showBuoyDatas.Select(x => x.id));
        d.addGold(1e9);

        d.upgradeBuoy(b[2]);                                           // locked: nothing changes
        Assert.Equal((1, 1), (b[2].status, b[2].level));

        d.upgradeBuoy(b[1]);                                           // unlock 2: only 3 gets ready
        Assert.Equal(new[] { 3, 3, 2, 1, 1 }, Statuses(d));
        Assert.Equal(new[] { 1, 2, 3 }, d.showBuoyDatas.Select(x => x.id));
        Assert.Equal(3 + 3 + 2, Game.Scene.menuList.numChildren);

        d.uplockingBuoy();                                             // a pass with nothing new
        Assert.Equal(new[] { 3, 3, 2, 1, 1 }, Statuses(d));
        d.unlockBuoy(b[2]);
        Assert.Equal(new[] { 3, 3, 3, 2, 1 }, Statuses(d));
    }

    [Fact]
    public void FreeAdUpgradeCountsOnlyPaidUpgradesAndNeedsMoreGoldThanCost()
    {
        Game.Start();
        EducationData d = Game.Data;
        EducationUI.MenuCellNode speed = Game.Row(1), output = Game.Row(2);
        d.costGold(d.getTotalGold - d.fishData.speedCost);             // gold == cost
        Assert.Equal(d.fishData.speedCost, d.getTotalGold);
        Assert.False(speed.touchable);
        Assert.Equal("notenough", speed.node.status.selectedPage);
        d.addGold(1e9);
        Assert.True(speed.touchable);

        void PaidUpgrades()
        {
            for (int i = 1; i <= 5; i++)
            {
                Game.Tap(speed);
                Assert.Equal(i < 5 ? "unlock" : "adUpgrade", speed.node.status.selectedPage);
            }
        }
        PaidUpgrades();
        d.addGold(1);                                                  // any gold change redraws the rows
        Assert.Equal("unlock", output.node.status.selectedPage);      // counted apart

        int level = d.fishData.speedLevel;
        double gold = d.getTotalGold;
        AdsManager.Instance.rewardedResult = false;                    // ad not watched: offer stays
        Game.Tap(speed);
        Assert.Equal(level, d.fishData.speedLevel);
        Assert.Equal("adUpgrade", speed.node.status.selectedPage);
        AdsManager.Instance.rewardedResult = true;
        Game.Tap(speed);                                               // free, closes the offer
        Assert.Equal((level + 1, gold), (d.fishData.speedLevel, d.getTotalGold));
        Assert.Equal("unlock", speed.node.status.selectedPage);
        PaidUpgrades();                                                // the ad upgrade did not count
    }

    [Fact]
    public void BoostsExtendInsteadOfStackingAndExpireOnce()
    {
        Game.Start();
        EducationData d = Game.Data;
        int over = 0;
        d.expireOverEvent += x => over++;
        d.outputAddRemainTime(false);
        double end = d.multipleOutputData.expireTime;
        d.outputAddRemainTime(false);
        Engine.Frame(0);
        Assert.Equal(2f, d.multipleOutput);                            // not 4
        Assert.Equal(end + d.outputConfig.notAd.duration, d.multipleOutputData.expireTime, 3);

        Engine.Frame(40);
        d.speedupAddRemainTime(false);                                 // 30 s
        Engine.Frame(25);                                              // the speed-up prop shows up
        Assert.True(Game.Scene.adPropButton.visible);
        Assert.Equal(2f, d.multipleSpeed);
        Engine.Frame(10);                                              // boost runs out while it shows
        Assert.Equal((1f, 1), (d.multipleSpeed, over));
        Assert.False(Game.Scene.adPropButton.visible);
        Assert.Equal(2f, d.multipleOutput);
        Engine.Frame(50);
        Engine.Frame(5);
        Assert.Equal((1f, 2), (d.multipleOutput, over));
    }

    [Fact]
    public void AdPropsAppearStayAndWaitAgain()
    {
        Game.Start();
        EducationData d = Game.Data;
        var log = new List<string>();
        double t = 0;
        d.prepareAppearAdProp += c => log.Add("+" + c.id + "@" + Math.Round(t));
        d.disappearAdProp += c => log.Add("-" + c.id + "@" + Math.Round(t));
        var button = Game.Scene.adPropButton;
        void Until(double end)
        {
            for (int n = (int)Math.Round(t * 10); n < end * 10; n++) { Engine.Frame(0.1f); t = (n + 1) / 10.0; }
        }
        Until(61);
        Game.Tap(button);                                              // speed-up taken: hidden, waits anew
        Assert.False(button.visible);
        Until(160);
        Assert.True(button.visible);                                   // add-gold still shows
        Until(200);
        Assert.False(button.visible);
        Assert.Equal(new[] { "+2@60", "-2@61", "+2@121", "+3@150", "-2@151", "-3@180" }, log);
    }

    [Fact]
    public void ResourcesClampAtZeroAndRewardsGoWhereTheyBelong()
    {
        Game.Start();
        PopupManager.Instance.ReloadEducationScene("event1");
        EducationData d = Game.Data;
        ResourceDataHandler res = DataHandler<ResourceDataHandler>.Instance;
        double mainGold = res.GetCacheData(1).count, gem = d.getTotalGem;
        d.claimRewardList(new List<ObjectKeyCount> {
            new("resourceGold", 100), new("resourceGem", 5), new("resourceExp", 10),
            new("event1resourceGold", 7), new("buoy1", 9) });         // the last two are ignored
        Assert.Equal((100.0, 100.0), (d.getRealGold, d.getTotalGold)); // event1's own gold
        Assert.Equal(mainGold, res.GetCacheData(1).count);
        Assert.Equal(gem + 5, d.getTotalGem);
        Assert.Equal(10, d.userData.exp);

        Assert.Equal(ServerErrorCode.NO_ERROR, d.costGold(1e9));
        Assert.Equal((0.0, 0.0), (d.getRealGold, d.getTotalGold));
        Assert.Equal("0", Game.Scene.goldLabel.text);
        d.addGem(-1e9);
        Assert.Equal(0, d.getTotalGem);
        d.costGem(1);
        Assert.Equal(0, d.getTotalGem);
    }

    [Fact]
    public void OneLevelPerCallWithFormulaGoldAndUnlocksPostedOnce()
    {
        Game.Start();
        EducationData d = Game.Data;
        var posts = new List<string>();
        NotificationCenter.Default.Register("UnlockSystem", posts, m => posts.Add((string)m.Source));
        double gold = d.getRealGold;
        double LevelGold(int level) => EduParameter.LevelUpBaseGold * Math.Pow(EduParameter.LevelUpGoldCF, level - 1);

        d.addExp(1000);                                                // enough for levels 2..5
        Assert.Equal(2, d.userData.userLevel);
        Assert.Equal(1000 - d.getNeedExp(2), d.userData.exp);
        Assert.Equal(gold += LevelGold(2), d.getRealGold);
        for (int level = 3; level <= 5; level++)
        {
            d.upgradeLevel();
            Assert.Equal(level, d.userData.userLevel);
            Assert.Equal(gold += LevelGold(level), d.getRealGold);
        }
        d.upgradeLevel();                                              // 250 left, level 6 needs 800
        Assert.Equal(5, d.userData.userLevel);
        Assert.Equal(gold, d.getRealGold);
        Assert.Equal(new[] { "freeUpgrade", "changeScene" }, posts);
    }

    [Fact]
    public void AlertCallbacksRunOnceAcrossTapsAndSceneMoves()
    {
        Game.Start();
        int ok = 0, cancel = 0;
        AlertContentNode C(SimpleAlertWindow w) => w.mainNode.adapterNode.contentNode;
        SimpleAlertWindow Show(SimpleAlertWindow w) { PopupManager.Instance.ShowWindow(w); return w; }

        var a = Show(new SimpleAlertWindow("t", "c", () => ok++, () => cancel++));
        Assert.Equal("confirmBtn", C(a).status.selectedPage);          // both callbacks: two buttons
        Game.Tap(C(a).closeButton);                                    // close confirms
        Assert.Equal((1, 0, false), (ok, cancel, a.isShowing));

        var b = Show(new SimpleAlertWindow("t", "c", () => ok++));
        Assert.Equal("onlyOkBtn", C(b).status.selectedPage);

        var c = Show(new SimpleAlertWindow("t", "c", SimpleAlertWindowType.ConfirmBtn, () => ok++, () => cancel++) { stayAfterCancelEvent = true });
        Game.Tap(C(c).cancelButton);
        Game.Tap(C(c).cancelButton);
        Assert.Equal((1, 1, true), (ok, cancel, c.isShowing));

        var e = Show(new SimpleAlertWindow("t", "c", SimpleAlertWindowType.ConfirmBtn, () => ok++, () => cancel++));
        PopupManager.Instance.ReloadEducationScene("main");            // closes all: no ok, cancel for e only
        Assert.Equal((1, 2), (ok, cancel));
        Assert.False(b.isShowing || c.isShowing || e.isShowing);
    }

    [Fact]
    public void LoaderRefusesBadAnswersRetriesAndCachesDownloads()
    {
        Game.Start();
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        var http = new HttpListener();
        http.Prefixes.Add($"http://127.0.0.1:{port}/");
        http.Start();
        byte[] png = File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "Resources", "Icons", "gold.png"));
        var hits = new ConcurrentDictionary<string, int>();
        Task.Run(async () =>
        {
            while (true)
            {
                HttpListenerContext c;
                try { c = await http.GetContextAsync(); } catch { return; }
                string p = c.Request.Url.AbsolutePath;
                int n = hits.AddOrUpdate(p, 1, (_, v) => v + 1);
                c.Response.StatusCode = p == "/missing" ? 404 : 200;
                bool text = p == "/text" || (p == "/flaky" && n == 1);
                c.Response.OutputStream.Write(text ? System.Text.Encoding.UTF8.GetBytes("not an image") : png);
                c.Response.Close();
            }
        });
        GLoader Load(string url)
        {
            GLoader l = ((EducationUI.MenuNode)UIPackage.CreateObject("EducationUI", "MenuNode")).iconNode;
            l.url = url;
            return l;
        }
        string u = $"http://127.0.0.1:{port}/";
        try
        {
            Assert.Null(Load(u + "missing").texture);                  // 404, even with an image body
            Assert.Null(Load(u + "text").texture);                     // 200 but not an image
            Assert.Null(Load(u + "flaky").texture);                    // first answer: not an image
            GLoader a = Load(u + "flaky"), b = Load(u + "flaky");      // a failure is not cached
            Assert.NotNull(a.texture);
            Assert.Same(a.texture.nativeTexture, b.texture.nativeTexture);
            Assert.Equal(2, hits["/flaky"]);
        }
        finally { http.Stop(); }
    }

    [Fact]
    public void EveryModuleIsSavedAndRestored()
    {
        Game.Start();
        string dir = Game.Dir;
        EducationData d = Game.Data;
        d.addGold(1e6);
        d.addGem(7);
        for (int i = 0; i < 5; i++) Game.Tap(Game.Row(1));             // speed Lv6, free upgrade offered
        Game.Tap(Game.Row(2));
        d.upgradeBuoy(d.buoyDatas[1]);
        d.upgradeBuoy(d.buoyDatas[0]);
        d.outputAddRemainTime();
        d.addExp(200);
        d.upgradeLevel();                                              // level 3: "freeUpgrade" unlocked
        d.claimShopProductReward(DataHandler<ShopDataHandler>.Instance.shopProductConfigs.Find(c => c.Type == "removeAds"));
        DataHandler<EventDataHandler>.Instance.unlockEventById(1);
        Engine.Frame(0);
        foreach (string m in new[] { "adFreeUpgrade", "adProp", "buoy", "event", "fish", "resource", "user", "unlockSystem", "shop" })
            Assert.True(File.Exists(Path.Combine(dir, "db", m + ".json")), m);
        double gold = d.getRealGold, exp = d.userData.exp;

        Game.Start(dir);
        d = Game.Data;
        var posts = new List<string>();
        NotificationCenter.Default.Register("UnlockSystem", posts, m => posts.Add((string)m.Source));
        Assert.Equal((gold, 7.0), (d.getRealGold, d.getTotalGem));
        Assert.Equal((3, exp), (d.userData.userLevel, d.userData.exp));
        Assert.Equal((6, 2), (d.fishData.speedLevel, d.fishData.outputLevel));
        Assert.Equal("adUpgrade", Game.Row(1).node.status.selectedPage);
        Assert.Equal(new[] { 3, 3, 2, 1, 1 }, Statuses(d));
        Assert.Equal(2, d.buoyDatas[0].level);
        Assert.Equal(2f, d.multipleOutput);
        Assert.True(DataHandler<ShopDataHandler>.Instance.adsRemoved);
        Assert.Equal(2, d.allEventDataList[1].status);
        d.addExp(d.getNeedExp(4));                                     // level 4: nothing posted again
        Assert.Equal(4, d.userData.userLevel);
        Assert.Empty(posts);
    }

    [Fact]
    public void NumbersShortenWithSuffixes()
    {
        string Digits(int zeros) => "1" + new string('0', zeros);
        Assert.Equal("999", "999".toMPString());
        Assert.Equal("1K", "1000".toMPString());
        Assert.Equal("1.5K", "1500".toMPString());
        Assert.Equal("1.23K", "1234".toMPString());
        Assert.Equal("10K", "10000".toMPString());
        Assert.Equal("1M", Digits(6).toMPString());
        Assert.Equal("1B", Digits(9).toMPString());
        Assert.Equal("1T", Digits(12).toMPString());
        Assert.Equal("1aa", Digits(15).toMPString());
        Assert.Equal("1ab", Digits(18).toMPString());
        Assert.Equal("1az", Digits(15 + 3 * 25).toMPString());
        Assert.Equal("1ba", Digits(15 + 3 * 26).toMPString());
        Assert.Equal("0", 0.0.toMPString());
        Assert.Equal("2.5", 2.5.toMPString());
        Assert.Equal("1.23M", 1234567.0.toMPString());
        Assert.Equal("1ac", 1e21.toMPString());
        // TestNode.testNumberChange's kind of input: the suffix follows the digit count.
        Assert.Equal("9.99K", "9999".toMPString());
        Assert.EndsWith("K", "999999".toMPString());
        Assert.EndsWith("T", "9999999999999".toMPString());
        Assert.EndsWith("ae", "12345678901234567890123456890".toMPString());
        Assert.Equal("1ct", Digits(228).toMPString());
    }
}
