/*
 * Each test starts the game through the Game harness and drives it by taps, simulated focus
 * changes and timed frames from Engine, then checks the resulting data, windows and row pages. The
 * tests share no state: every one calls Game.Start first. The save test starts a second session
 * from the first one's Game.Dir, so that its checks read only restored data.
 */
using System;
using System.Collections.Generic;
using System.Text;
using CommonUI;
using FairyGUI;
using GameLib.NotificationCenter;
using UnityEngine;
using Xunit;

// The rules, branches and error paths under the jobs; each test groups the cases of one rule.
public class RuleTests
{
    [Fact]
    public void OfflineRewardIsPaidAtTheMinimumAndOnce()
    {
        Game.Start();
        EducationData d = Game.Data;
        // Focus is lost first so that regaining it next is what starts the offline check against
        // lastOfflineTime.
        Engine.Focus(false);
        // Moving the last offline time back by exactly offlineMinTime makes the time away equal
        // the minimum, so the reward must open at the boundary and not only above it.
        d.currentEventData.lastOfflineTime -= d.offlineMinTime;
        Engine.Focus(true);
        Game.Tap(Game.Window<OfflineRewardWindow>().ConfirmButton);   // at the minimum: paid
        Engine.Focus(true);                                            // the same time away pays once
        Assert.Null(Game.Window<OfflineRewardWindow>());
    }

    [Fact]
    public void FreeAdUpgradeNeedsTheCostInGoldAndCountsOnlyPaidUpgrades()
    {
        Game.Start();
        EducationData d = Game.Data;
        EducationUI.MenuCellNode speed = Game.Row(1), output = Game.Row(2);
        // Spending the total minus the cost leaves gold exactly at speedCost, which must still
        // leave the row touchable.
        d.costGold(d.getTotalGold - d.fishData.speedCost);             // gold == cost
        Assert.Equal(d.fishData.speedCost, d.getTotalGold);
        Assert.True(speed.touchable);
        d.addGold(1e9);
        // Five paid speed upgrades turn the speed row to the ad offer while the untouched output
        // row stays on "unlock".
        for (int i = 0; i < 5; i++) Game.Tap(speed);
        d.addGold(1);                                                  // any gold change redraws the rows
        Assert.Equal(("adUpgrade", "unlock"), (speed.node.status.selectedPage, output.node.status.selectedPage)); // counted apart

        int level = d.fishData.speedLevel;
        // A false rewarded result stands for an ad that was not watched, so the level must not
        // change and the row keeps offering.
        AdsManager.Instance.rewardedResult = false;                    // ad not watched: offer stays
        Game.Tap(speed);
        Assert.Equal((level, "adUpgrade"), (d.fishData.speedLevel, speed.node.status.selectedPage));
        AdsManager.Instance.rewardedResult = true;
        Game.Tap(speed);                                               // free, and not counted
        // If the free upgrade were counted, these four paid taps would make five and bring the
        // offer back, so "unlock" proves it was not counted.
        for (int i = 0; i < 4; i++) Game.Tap(speed);
        Assert.Equal("unlock", speed.node.status.selectedPage);
    }

    [Fact]
    public void AdPropsAppearStayAndWaitAgain()
    {
        Game.Start();
        EducationData d = Game.Data;
        var log = new List<string>();
        // t is worked out from the frame index rather than summed, so it does not drift; Until(61)
        // from 0 runs frames 0 to 609, 610 steps of 0.1 s, and ends at exactly 61.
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
        // From these times a prop stays 30 s (121 to 151, 150 to 180), and after being taken at 61
        // it waits 60 s before reappearing at 121.
        Assert.Equal(new[] { "+2@60", "-2@61", "+2@121", "+3@150", "-2@151", "-3@180" }, log);
    }

    [Fact]
    public void AlertCloseButtonConfirmsAndASceneMoveCancelsEachOpenAlertOnce()
    {
        Game.Start();
        int ok = 0, cancel = 0;
        AlertContentNode C(SimpleAlertWindow w) => w.mainNode.adapterNode.contentNode;
        // A window counts as shown while GRoot.inst is its parent.
        bool Shown(Window w) => w.parent == GRoot.inst;
        SimpleAlertWindow Show()
        {
            var w = new SimpleAlertWindow("t", "c", SimpleAlertWindowType.ConfirmBtn, () => ok++, () => cancel++);
            PopupManager.Instance.ShowWindow(w);
            return w;
        }

        var a = Show();
        Game.Tap(C(a).closeButton);                                    // close confirms
        Assert.Equal((1, 0, false), (ok, cancel, Shown(a)));

        var c = Show();
        // With this set, the window stays open after cancel, and the second cancel tap must not
        // call the cancel action again.
        c.stayAfterCancelEvent = true;
        Game.Tap(C(c).cancelButton);
        Game.Tap(C(c).cancelButton);
        Assert.Equal((1, 1, true), (ok, cancel, Shown(c)));

        var e = Show();
        PopupManager.Instance.ReloadEducationScene("main");            // closes all: no ok, cancel for e only
        // c already ran its cancel and a was closed, so the reload adds exactly one cancel, from
        // e.
        Assert.Equal((1, 2), (ok, cancel));
        Assert.False(Shown(c) || Shown(e));
    }

    [Fact]
    public void LoaderAsksAgainAfterAFailedDownload()
    {
        Game.Start();
        // Request 1 gets bytes that are not an image and later requests get a PNG, so b loading
        // the same URL shows the failure was not kept.
        string site = Game.Site((path, n) => (200, n == 1 ? Encoding.UTF8.GetBytes("not an image") : Game.Png), out _);
        GLoader a = Game.Row(3).node.iconNode, b = Game.Row(4).node.iconNode;
        a.url = site + "flaky.png";
        Assert.Null(a.texture);                                        // first answer: not an image
        b.url = site + "flaky.png";
        Assert.NotNull(b.texture);
    }

    [Fact]
    public void EveryModuleIsSavedAndRestored()
    {
        Game.Start();
        string dir = Game.Dir;
        EducationData d = Game.Data;
        d.addGold(1e6);
        d.addGem(7);
        for (int i = 0; i < 5; i++) Game.Tap(Game.Row(1));             // free upgrade offered
        Game.Tap(Game.Row(2));
        d.speedupAddRemainTime();
        d.addExp(200);
        d.upgradeLevel();                                              // level 3: "freeUpgrade" unlocked
        d.claimShopProductReward(DataHandler<ShopDataHandler>.Instance.shopProductConfigs.Find(c => c.Type == "removeAds"));
        DataHandler<EventDataHandler>.Instance.unlockEventById(1);
        Engine.Frame(0);
        double exp = d.userData.exp;

        // Restarting from the saved directory means d must be fetched again, because the earlier
        // reference belongs to the first session.
        Game.Start(dir);
        d = Game.Data;
        var posts = new List<string>();
        // Registering after the load keeps any posts made while restoring out of the list.
        NotificationCenter.Default.Register("UnlockSystem", posts, m => posts.Add((string)m.Source));
        Assert.Equal((7.0, 3, exp, 2), (d.getTotalGem, d.userData.userLevel, d.userData.exp, d.fishData.outputLevel));
        Assert.Equal("adUpgrade", Game.Row(1).node.status.selectedPage);
        // A multiplier of 2 shows that the speed-up from speedupAddRemainTime was restored.
        Assert.Equal(2f, d.multipleSpeed);
        Assert.True(DataHandler<ShopDataHandler>.Instance.adsRemoved);
        // Status 2 is the state that unlockEventById(1) left, read back from the save.
        Assert.Equal(2, d.allEventDataList[1].status);
        d.addExp(d.getNeedExp(4));                                     // level 4: nothing posted again
        Assert.Equal(4, d.userData.userLevel);
        Assert.Empty(posts);
    }
}
