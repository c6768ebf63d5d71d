/*
 * Shows a popup that grants gold equal to the offline output for the configured ad duration
 * multiplied by ad.extra. The gold can come through a rewarded video, directly when ads are
 * removed, or through the second button. Every grant path calls educationData.outputAddGold, marks
 * the ad prop as used on addGoldUIData, sets _getReward and then closes. CloseBtnEvent reads that
 * flag so the gold animation and haptic play only after a grant. OnInit wires both buttons and
 * fills their titles, then picks the controller pages from the ads-removed state.
 */
using CommonUI;
using GameLib.NotificationCenter;
using GameSDK;
using System;
using UnityEngine;

using Common;
using EducationUI;

public class AddGoldWindow : PopupWindow<AddGoldPropUI.AddGoldMainNode>
{
    /// <summary>
    /// Set by every grant path before the window closes, so CloseBtnEvent knows to play the gold
    /// animation; it stays false when the window is dismissed without a reward.
    /// </summary>
    private bool _getReward = false;
    /// <summary>
    /// Added in the constructor and released in Dispose through RemovePackage, so the AddGoldPropUI
    /// package is tied to this window's lifetime.
    /// </summary>
    private BaseUISource _uiSource;
    public AddGoldWindow() : base()
    {
        _uiSource = new BaseUISource(true, new string[] { "AddGoldPropUI" });
        this.AddUISource(_uiSource);

        PackageName = "AddGoldPropUI";
        ResourceName = "AddGoldMainNode";
    }

    public override void Dispose()
    {
        _uiSource.RemovePackage();
        base.Dispose();
    }

    protected override void OnInit()
    {
        base.OnInit();
        this.mainNode.adapterNode.mainNode.doubleBtn.onClick.Add(adBtnEvent);
        this.mainNode.adapterNode.mainNode.tripleBtn.onClick.Add(costGemEvent);
        reloadCostGemView();
        reloadAdBtnStatus();

        // With ads removed, page 0 is selected on adStatus and page 1 on the button status;
        // otherwise the selections are swapped.
        if (DataHandler<ShopDataHandler>.Instance.adsRemoved)
        {
            mainNode.adapterNode.mainNode.adStatus.selectedIndex = 0;
            mainNode.adapterNode.mainNode.doubleBtn.status.selectedIndex = 1;
        }
        else
        {
            mainNode.adapterNode.mainNode.adStatus.selectedIndex = 1;
            mainNode.adapterNode.mainNode.doubleBtn.status.selectedIndex = 0;
        }
    }

    private void reloadAdBtnStatus(NotificationMessage msg = null)
    {
        // Example: with ad.duration 3600 and ad.extra 2, count is twice the offline output for
        // 3600.
        double count = educationData.getOfflineOutputByTime((int)educationData.addGoldConfig.ad.duration) * educationData.addGoldConfig.ad.extra;
        // Both durations are cast to int before dividing, so the result truncates: notAd.duration
        // 7200 over ad.duration 3600 gives 2, and 5000 over 3600 gives 1.
        int times = (int)educationData.addGoldConfig.notAd.duration / (int)educationData.addGoldConfig.ad.duration;
        mainNode.adapterNode.mainNode.doubleBtn.title = String.Format(Common.Common.LocalizedStringForKey("get X{0} {1}"), times, count.toMPString());
        this.mainNode.adapterNode.mainNode.doubleBtn.touchable = true;
    }

    private void playAdResult(bool rewarded)
    {
        // Re-enables the button whatever the outcome, so a skipped video leaves the window open
        // and the button usable.
        reloadAdBtnStatus();
        // Without a reward nothing is granted and the window stays open.
        if (rewarded)
        {
            AdsManager.TrackingAds(EducationNode.Instance.mainData.currentEventData.id, "addGoldprop");
            getAdReward();

            this.CloseBtnEvent();
        }
    }
    private void getAdReward()
    {
        double count = educationData.getOfflineOutputByTime((int)educationData.addGoldConfig.ad.duration) * educationData.addGoldConfig.ad.extra;
        educationData.outputAddGold(count, false, true);
        educationData.addGoldUIData.setAdPropOverStatus();
        _getReward = true;
    }

    private void reloadCostGemView()
    {
        double gem = educationData.getOfflineOutputByTime((int)educationData.addGoldConfig.ad.duration) * educationData.addGoldConfig.ad.extra;
        mainNode.adapterNode.mainNode.tripleBtn.title = string.Format(Common.Common.LocalizedStringForKey("get {0}"), gem.toMPString());
    }
    private void adBtnEvent()
    {
        // With ads removed the reward is granted and the window closes at once; otherwise the
        // grant waits for playAdResult, which closes the window only when the video reports a
        // reward.
        if (DataHandler<ShopDataHandler>.Instance.adsRemoved)
        {
            getAdReward();
            this.CloseBtnEvent();
        }
        else
        {
            EducationNode.Instance.playRewardedVideoAd(playAdResult);
            ChannelManager.Instance.TrackingClickButton(DataHandler<UserBaseDataHandler>.Instance.GameBaseUserData.userId, "ad_offline_click", EducationNode.Instance.mainData.currentEventData.id);
        }
    }
    private void costGemEvent()
    {
        // Uses the same amount as the ad reward.
        double count = educationData.getOfflineOutputByTime((int)educationData.addGoldConfig.ad.duration) * educationData.addGoldConfig.ad.extra;
        educationData.outputAddGold(count, false, true);
        educationData.addGoldUIData.setAdPropOverStatus();
        _getReward = true;
        this.CloseBtnEvent();
    }

    public override void CloseBtnEvent()
    {
        // Only a window that granted gold plays the animation and haptic before the base close
        // runs.
        if (_getReward)
        {
            EducationNode.Instance.runGoldAnimation();
            TapticEngine.TriggerError();
        }
        base.CloseBtnEvent();
    }
}
