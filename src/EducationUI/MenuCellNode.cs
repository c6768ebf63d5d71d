/*
 * Lets one menu button serve several roles. A reload method records the role in _type, clears the
 * data fields of other roles and stores what the role needs. It also subscribes to change events
 * on EducationData, removing the handler first so repeat calls don't stack. reloadView then fills
 * the child MenuNode's labels, icon and status page and sets whether the button can be pressed.
 * buttonEvent branches on the same _type to open windows, spend gold, play rewarded ads or toggle
 * a stored switch, and several of these paths refresh the view afterwards. Dispose unsubscribes
 * and drops the held data.
 */
using FairyGUI;
using UnityEngine;
using UnityEngine.Purchasing;

namespace EducationUI
{
	using Common;
	public class MenuCellNode : GButton
	{
		/// <summary>
		/// Chooses both the reloadView branch and the buttonEvent branch; only the reload methods
		/// set it.
		/// </summary>
		private MenuCellNodeType _type;

		/// <summary>
		/// Used only in the ChangeScene role; null means there is no next event to offer.
		/// </summary>
		private EventData _nextEventData;

		private FishData _fishData;

		private BuoyData _buoyData;

		private ShopProductConfig _shopProductConfig;

		/// <summary>
		/// Kept across reloads: reloadRemoveAdData and reloadSwitch don't replace it, so the last
		/// value set stays subscribed until Dispose.
		/// </summary>
		private EducationData eduData;

		public MenuNode node;
		public const string URL = "ui://i5c3g3lslv78tadiya";

		/// <summary>
		/// User-default key holding the stored on/off state of the switch cell.
		/// </summary>
		public const string SwitchKeyName = "SwitchKeyName";

		/// <summary>
		/// User-default key recording that the switch confirm window has been shown once.
		/// </summary>
		public const string SwitchKeyFirst = "SwitchKeyFirst";

		public override void ConstructFromResource()
		{
			base.ConstructFromResource();
		}
		public override void Dispose()
		{
			// Both handlers are removed whichever role subscribed. Removing a C# event handler
			// that was never added does nothing.
			if (eduData != null)
			{
				eduData.changeResourceEvent -= changeResourceEvent;
				eduData.changeLevelEvent -= changeLevelEvent;
				eduData = null;
			}
			_nextEventData = null;
			_fishData = null;
			_buoyData = null;
			_shopProductConfig = null;

		    // Only reloadChangeSceneData adds this handler; for other cells this removal has no
		    // effect.
		    AdsManager.Instance.requestAdResultEvent -= requestRewardAdResult;
			base.Dispose();
		}

		private void requestRewardAdResult(AdsType type, bool result)
		{
			// Any ad result, for any ad type, re-renders the cell.
			reloadView();
		}

		public void reloadChangeSceneData(EducationData educationData)
		{
			_type = MenuCellNodeType.ChangeScene;

			_fishData = null;
			_buoyData = null;
			_shopProductConfig = null;

			eduData = educationData;
			// Removing then adding keeps exactly one subscription when the cell is reloaded
			// repeatedly.
			eduData.changeLevelEvent -= changeLevelEvent;
			eduData.changeLevelEvent += changeLevelEvent;

            AdsManager.Instance.requestAdResultEvent -= requestRewardAdResult;
            AdsManager.Instance.requestAdResultEvent += requestRewardAdResult;

			// Fetched once here; later level changes re-render with this same next event instead
			// of fetching again.
			_nextEventData =  eduData.getNextEventData();

			reloadView();
		}

		public void reloadFishSpeedData(FishData fishData, EducationData educationData)
		{
			_buoyData = null;
			_fishData = null;
			_shopProductConfig = null;
			_nextEventData = null;

			_type = MenuCellNodeType.FishSpeed;
			_fishData = fishData;
			eduData = educationData;
			eduData.changeResourceEvent -= changeResourceEvent;
			eduData.changeResourceEvent += changeResourceEvent;

			var uiData = eduData.fishUIData;

			// reloadView sets the fixed FishSpeedIcon afterwards, so that is the icon finally
			// shown.
			node.iconNode.url = uiData.objectConfig.Url;

			reloadView();
		}

		public void reloadFishOutputData(FishData fishData, EducationData educationData)
		{
			_buoyData = null;
			_shopProductConfig = null;
			_nextEventData = null;

			_type = MenuCellNodeType.FishOutput;
			_fishData = fishData;
			eduData = educationData;
			eduData.changeResourceEvent -= changeResourceEvent;
			eduData.changeResourceEvent += changeResourceEvent;

			var uiData = eduData.fishUIData;

			node.iconNode.url = uiData.objectConfig.Url;

			reloadView();
		}

		public void reloadBuoyData(BuoyData buoyData, EducationData educationData)
		{
			_fishData = null;
			_shopProductConfig = null;
			_nextEventData = null;

			_type = MenuCellNodeType.Buoy;
			_buoyData = buoyData;
			eduData = educationData;
			eduData.changeResourceEvent -= changeResourceEvent;
			eduData.changeResourceEvent += changeResourceEvent;

			BuoyUIData uiData = eduData.getBuoyUIData(_buoyData);

			// The buoy icon is set only here; reloadView's buoy branch leaves the icon alone.
			node.iconNode.url = uiData.objectConfig.Url;

			reloadView();
		}

		public void reloadRemoveAdData(ShopProductConfig shopProductConfig, EducationData educationData)
		{
			_buoyData = null;
			_fishData = null;
			_nextEventData = null;

			// eduData is not changed here, so it keeps whatever an earlier reload set.
			_shopProductConfig = shopProductConfig;

			_type = MenuCellNodeType.RemoveAd;
			
			reloadView();
		}

		public void reloadSwitch(EducationData educationData)
		{
			_buoyData = null;
			_fishData = null;
			_shopProductConfig = null;
			_nextEventData = null;

			_type = MenuCellNodeType.Switch;

			reloadView();
		}

		private void reloadView()
		{
			if (_type == MenuCellNodeType.ChangeScene)
			{
				// The level gate comes from the current event's config, not the next event's. With
				// UnlockLevel 8, a user at level 5 sees the lock page labelled with 8; at level 8
				// they see the unlocking page.
				var unlockLevel = eduData.currentEventData.config.UnlockLevel;
				// The SoonId event is shown as a locked placeholder and opens a coming-soon window
				// instead.
				if (_nextEventData != null && _nextEventData.id != EventData.SoonId)
				{
					this.touchable = eduData.userData.userLevel >= unlockLevel && _nextEventData != null;
					if (this.touchable)
					{
						node.status.selectedPage = "unlocking";
						node.unlockLabel.text = Common.LocalizedStringForKey("unlock");
					}
					else
					{
						node.status.selectedPage = "lock";
						node.lockLabel.text = string.Format(Common.LocalizedStringForKey("Lv:{0}"), unlockLevel);
					}

					if (_nextEventData != null)
					{
						node.nameLabel.text = Common.LocalizedStringForKey(_nextEventData.objectConfig.Title);
						node.descLabel.text = Common.LocalizedStringForKey(_nextEventData.objectConfig.Desc);

						node.iconNode.url = _nextEventData.objectConfig.Url;
					}
					else
					{
						node.descLabel.text = Common.LocalizedStringForKey(EducationNode.Instance.mainData.currentEventData.objectConfig.Desc);
						node.nameLabel.text = Common.LocalizedStringForKey(EducationNode.Instance.mainData.currentEventData.objectConfig.Title);
						node.iconNode.url = EducationNode.Instance.mainData.currentEventData.objectConfig.Url;
					}
				}
				else if (_nextEventData != null && _nextEventData.id == EventData.SoonId)
				{
					// The placeholder shows question-mark texts, a fixed icon and the lock page,
					// while touchable still follows the level gate so the coming-soon window can
					// open.
					this.touchable = eduData.userData.userLevel >= unlockLevel;
					node.nameLabel.text = "????" ;
					node.descLabel.text = "????";
					node.iconNode.url = "ui://EducationUI/SheepIcon7";
					node.status.selectedPage = "lock";
					node.lockLabel.text = _nextEventData != null ? string.Format(Common.LocalizedStringForKey("Lv:{0}"), unlockLevel) : string.Empty;
				}
				else
				{
					// With no next event, the cell shows the current event, and touchable is left
					// as it was.
					node.descLabel.text = Common.LocalizedStringForKey(EducationNode.Instance.mainData.currentEventData.objectConfig.Desc);
					node.nameLabel.text = Common.LocalizedStringForKey(EducationNode.Instance.mainData.currentEventData.objectConfig.Title);
					node.iconNode.url = EducationNode.Instance.mainData.currentEventData.objectConfig.Url;
				}
			}
			else if (_type == MenuCellNodeType.FishSpeed)
			{
				// In the max-level branch below, this label is overwritten with MAX.
				node.levelLabel.text = string.Format(Common.LocalizedStringForKey("Lv:{0}"), _fishData.speedLevel);
				if (_fishData.isSpeedMaxLevel)
				{
					this.touchable = false;
					node.levelLabel.text = Common.LocalizedStringForKey("MAX");
					node.status.selectedPage = "maxLevel";
				}
				else if (eduData.freeUpgradeUIWithSpeedUpData.sheepSpeedup())
				{
					// A pending free upgrade takes priority over the gold check and shows the ad
					// page even when gold falls short.
					node.status.selectedPage = "adUpgrade";
					this.touchable = true;
				}
				else
				{
					// Pressable only when gold covers the cost; equal amounts are enough. A cost
					// of 100 with 80 gold gives the notenough page.
					this.touchable = _fishData.speedCost <= eduData.getTotalGold;
					node.priceLabel.text = ObjectConvert.toMPString(_fishData.speedCost);
					if (this.touchable)
					{
						node.status.selectedPage = "unlock";
					}
					else
					{
						node.status.selectedPage = "notenough";
					}
				}

				node.iconNode.url = "ui://EducationUI/FishSpeedIcon";

				// The stored speed is divided by the speed multiplier for display and printed with
				// two decimals; a quotient of 1.5 shows as 1.50.
				var speed = _fishData.speed / EducationNode.Instance.mainData.multipleSpeed;
				node.descLabel.text = string.Format(Common.LocalizedStringForKey("sheepSpeedDesc"), speed.ToString("#0.00"));
				node.nameLabel.text = Common.LocalizedStringForKey("sheepSpeedName");
			}
			else if (_type == MenuCellNodeType.FishOutput)
			{
				node.levelLabel.text = string.Format(Common.LocalizedStringForKey("Lv:{0}"), _fishData.outputLevel);
				if (_fishData.isOutputMaxLevel)
				{
					this.touchable = false;
					node.levelLabel.text = Common.LocalizedStringForKey("MAX");
					node.status.selectedPage = "maxLevel";
				}
				else if (eduData.freeUpgradeUIWithOutputData.sheepOutput())
				{
					node.status.selectedPage = "adUpgrade";
					this.touchable = true;
				}
				else
				{
					this.touchable = _fishData.outputCost <= eduData.getTotalGold;
					node.priceLabel.text = ObjectConvert.toMPString(_fishData.outputCost);
					if (this.touchable)
					{
						node.status.selectedPage = "unlock";
					}
					else
					{
						node.status.selectedPage = "notenough";
					}
				}

				node.iconNode.url = "ui://EducationUI/FishOutputIcon";

				// Output is multiplied, not divided, by its multiplier before formatting.
				var output = _fishData.output * EducationNode.Instance.mainData.multipleOutput;
				node.descLabel.text = string.Format(Common.LocalizedStringForKey("sheepOutPutDesc"), ObjectConvert.toMPString(output));
				node.nameLabel.text = Common.LocalizedStringForKey("sheepOutPutName");
			}
			else if (_type == MenuCellNodeType.Buoy)
			{
				node.levelLabel.text = string.Format(Common.LocalizedStringForKey("Lv:{0}"), _buoyData.level);
				node.descLabel.text = string.Format(Common.LocalizedStringForKey(_buoyData.objectConfig.Desc), _buoyData.speed.ToString("#0.00"));
				node.nameLabel.text = Common.LocalizedStringForKey(_buoyData.objectConfig.Title);

				// Max level is checked before lock, so a maxed buoy shows MAX whatever its status.
				if (_buoyData.isMaxLevel)
				{
					this.touchable = false;
					node.levelLabel.text = Common.LocalizedStringForKey("MAX");
					node.status.selectedPage = "maxLevel";
				}
				else if (_buoyData.status == (int)BuoyData.BuoyStatus.LOCK)
				{
					this.touchable = false;
					node.status.selectedPage = "lock";
				}
				else
				{
					this.touchable = _buoyData.cost <= eduData.getTotalGold;
					node.priceLabel.text = ObjectConvert.toMPString(_buoyData.cost);
					if (this.touchable)
					{
						node.status.selectedPage = "unlock";
					}
					else
					{
						node.status.selectedPage = "notenough";
					}
				}

				
			}
			else if (_type == MenuCellNodeType.RemoveAd)
			{
				node.status.selectedPage = "removeAd";

				node.iconNode.url = "ui://EducationUI/RemoveAdIcon";

				Product product = GamePurchasing.IAPManager.Instance.GetProduct(_shopProductConfig.ProductIdentifier);

				// Uses the store's localized price when the product is available; otherwise it
				// formats the configured price.
				node.removeAdPriceLabel.text = ObjectConvert.isNull(product) ? string.Format(Common.LocalizedStringForKey("$ {0}"), _shopProductConfig.Price) : product.metadata.localizedPriceString;
				node.descLabel.text = Common.LocalizedStringForKey(_shopProductConfig.Desc);
				node.nameLabel.text = Common.LocalizedStringForKey(_shopProductConfig.Title);
			}
			else if (_type == MenuCellNodeType.Switch)
			{
				node.status.selectedPage = "switch";

                node.descLabel.text = Common.LocalizedStringForKey("razor switch desc");
                node.nameLabel.text = Common.LocalizedStringForKey("razor switch");

				// The stored value matches EduParameter.CanShowBuoy as buttonEvent last set it.
				var switchOn = Common.BoolFromUserDefaults(SwitchKeyName);
				if (switchOn)
				{
                    node.switchLabel.text = Common.LocalizedStringForKey("on");
                }
				else
				{
                    node.switchLabel.text = Common.LocalizedStringForKey("off");
                }
			}
		}

		public void buttonEvent()
		{
			if (_type == MenuCellNodeType.ChangeScene)
			{
				// With no next event, the press does nothing.
				if (_nextEventData != null && _nextEventData.id != EventData.SoonId)
				{
					var window = new RebirthWindow(_nextEventData);
					PopupManager.Instance.ShowWindow(window);
				}
				else if (_nextEventData != null && _nextEventData.id == EventData.SoonId)
				{
					var window = new ComingSoonWindow();
					PopupManager.Instance.ShowWindow(window);
				}
				
			}
			else if (_type == MenuCellNodeType.Switch)
			{
				// The first press only records the flag and opens the confirm window; the switch
				// flips from the second press on.
				var isfirst = Common.BoolFromUserDefaults(SwitchKeyFirst);
                if (!isfirst)
				{
					Common.SetBoolToUserDefaults(true, SwitchKeyFirst);
					var window = new SwitchConfirmWindow();
					PopupManager.Instance.ShowWindow(window);
				}
				else
				{
                    var switchOn = Common.BoolFromUserDefaults(SwitchKeyName);

					// Both the flag and the stored value get the inverted state; stored false
					// becomes true, and buoys are shown.
					EduParameter.CanShowBuoy = !switchOn;

					Common.SetBoolToUserDefaults(!switchOn, SwitchKeyName);

					EducationNode.Instance.updateBuoyShow(EduParameter.CanShowBuoy);

                    reloadView();
                } 
			}
			else
			{
				if (_type == MenuCellNodeType.FishSpeed)
				{
					// A pending free upgrade goes through a rewarded ad; upgradeSpeedUpAd performs
					// the upgrade only when the ad reports a reward.
					if (eduData.freeUpgradeUIWithSpeedUpData.sheepSpeedup())
                    {
                        Debug.Log("playRewardedVideoAd");

                        EducationNode.Instance.playRewardedVideoAd(upgradeSpeedUpAd);

                        GameSDK.ChannelManager.Instance.TrackingClickButton(DataHandler<UserBaseDataHandler>.Instance.GameBaseUserData.userId,
                            "ad_freeupgrade_click",
                            EducationNode.Instance.mainData.currentEventData.id);
                    }
					else
					{
						upgradeSpeedup(true);
					}
				}
				else if (_type == MenuCellNodeType.FishOutput)
				{
                    if (eduData.freeUpgradeUIWithOutputData.sheepOutput())
                    {
                        Debug.Log("playRewardedVideoAd");

                        EducationNode.Instance.playRewardedVideoAd(upgradeOutputAd);

                        GameSDK.ChannelManager.Instance.TrackingClickButton(DataHandler<UserBaseDataHandler>.Instance.GameBaseUserData.userId,
                            "ad_freeupgrade_click",
                            EducationNode.Instance.mainData.currentEventData.id);
                    }
					else
					{
						upgradeOutput(true);
					}
				}
				else if (_type == MenuCellNodeType.Buoy)
				{
					// There is no gold check here; reloadView has already made an unaffordable
					// cell non-touchable.
					var cost = _buoyData.cost;
					eduData.costGold(cost);
					eduData.upgradeBuoy(_buoyData);

					reloadView();
				}
				else if (_type == MenuCellNodeType.RemoveAd)
				{
					// When the purchase can't start, the alert text depends on whether billing is
					// disabled.
					if (GamePurchasing.IAPManager.Instance.PurchaseProduct(_shopProductConfig.ProductIdentifier) == false)
					{
                        string msg = GamePurchasing.IAPManager.Instance.billingDisabled ? Common.LocalizedStringForKey("Please login to Google Service to make the purchase") : Common.LocalizedStringForKey("Purchase failed!");
                        var window = new CommonUI.SimpleAlertWindow(string.Empty, msg);
						PopupManager.Instance.ShowWindow(window);
					}
				}

				// Runs after every upgrade and purchase branch, including ad-route upgrades and
				// failed purchases, but not for scene-change or switch presses.
				if (EducationNode.Instance != null)
				{
					EducationNode.Instance.playInterstitialAd();
				}
			}
		}

		private void upgradeSpeedUpAd(bool rewarded = true)
		{
			if (rewarded)
			{
				// Called before upgrading, so the refresh at the end of upgradeSpeedup sees the
				// updated free-upgrade state.
				eduData.freeUpgradeUIWithSpeedUpData.setOverStatus();
				upgradeSpeedup(false);

				AdsManager.TrackingAds(EducationNode.Instance.mainData.currentEventData.id, "freeupgrade");
			}
			else
			{
				// Without a reward, nothing is upgraded and the view is only refreshed.
				reloadView();
			}
		}

		private void upgradeOutputAd(bool rewarded = true)
		{
			if (rewarded)
			{
				eduData.freeUpgradeUIWithOutputData.setOverStatus();
				upgradeOutput(false);

				AdsManager.TrackingAds(EducationNode.Instance.mainData.currentEventData.id, "freeupgrade");
			}
			else
			{
				reloadView();
			}
		}

		private void upgradeSpeedup(bool isNeedCost = true)
		{
			// Only paid upgrades spend gold and call setLevelUpCount; ad-rewarded upgrades skip
			// both.
			if (isNeedCost)
			{
				var cost = _fishData.speedCost;
				eduData.costGold(cost);
				eduData.freeUpgradeUIWithSpeedUpData.setLevelUpCount();
			}
			eduData.upgradeFishSpeed();
			reloadView();
		}

		private void upgradeOutput(bool isNeedCost = true)
		{
			if (isNeedCost)
			{
				var cost = _fishData.outputCost;
				eduData.costGold(cost);
				eduData.freeUpgradeUIWithOutputData.setLevelUpCount();
			}
			eduData.upgradeFishOutput();
			reloadView();
		}

		private void changeResourceEvent(int id)
		{
			// Only resource id 1 triggers a refresh.
			if (id == 1)
			{
				reloadView();
			}
		}

		private void changeLevelEvent(int level)
		{
			// Fires for every role but re-renders only a ChangeScene cell.
			if (_type == MenuCellNodeType.ChangeScene)
			{
				reloadView();
			}
		}

		public static MenuCellNode CreateInstance()
		{
			return (MenuCellNode)FairyGUI.UIPackage.CreateObject("EducationUI", "MenuCellNode");
		}

		public override void ConstructFromXML(FairyGUI.Utils.XML xml)
		{
			base.ConstructFromXML(xml);
			// reloadView writes every label, icon and status page through this first child.
			node = (MenuNode)this.GetChildAt(0);
		}
	}
}
