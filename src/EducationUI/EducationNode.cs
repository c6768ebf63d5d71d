/*
 * Ties the main scene's UI to one EducationData. ConstructFromXML binds the child slots by index.
 * ConstructFromResource then subscribes to the model's events, preloads it, adds the sheep node,
 * fills the menu and sets the labels. Each frame, update advances the model, runs the shearing
 * cycle that pays gold and schedules the grow animation, refreshes the output and FPS labels, and
 * opens a purchase window when verified purchases are waiting. Dispose clears Instance, cancels
 * the grow timer and stops the model.
 */
using System;
using System.Collections.Generic;
using FairyGUI;

namespace EducationUI
{
	// The main scene: sheep, menu, labels and the ad-prop button over one EducationData.
	public class EducationNode : GComponent
	{
		/// <summary>
		/// Points at the most recently constructed node; Dispose sets it back to null.
		/// </summary>
		public static EducationNode Instance;
		public const string URL = "ui://i5c3g3lsedun0dema1";

		public EducationData mainData;
		public FishNode fishNode;
		public GList menuList;
		public GComponent buoyNode;
		public GButton testButton;
		public GGraph shouNode;
		public GTextField goldLabel;
		public GTextField gemLabel;
		public GTextField levelLabel;
		public GTextField outputLabel;
		public GTextField fpsLabel;
		public GButton adPropButton;
		public bool StopReloadResourceGemUI;

		private List<MenuUIData> _rows = new List<MenuUIData>();
		private ShopProductConfig _removeAdConfig;
		private AdPropConfig _adPropConfig;
		private TestUI.TestNode _testNode;
		private IAPTransactionWindow _iapWindow;
		private double _cutTime;
		private TimerCallback _growCallback;

		public bool showShou
		{
			get { return shouNode.visible; }
			set { shouNode.visible = value; }
		}

		private static string L(string key) => Common.Common.LocalizedStringForKey(key);

		public override void ConstructFromResource()
		{
			// Base construction builds the child objects that the bound fields below depend on.
			base.ConstructFromResource();
			Instance = this;
			mainData = new EducationData();
			mainData.mainNode = this;
			mainData.changeResourceEvent += changeResourceEvent;
			mainData.changeUserDataEvent += updateLevelUI;
			// Every level change pays the level-up gold.
			mainData.changeLevelEvent += level => mainData.addGold(mainData.getLevelUpGetGold());
			mainData.unlockBuoyEvent += data => { reloadMenu(); updateOutputUI(); };
			mainData.upgradeBuoyEvent += data => updateOutputUI();
			mainData.prepareAppearAdProp += config => { _adPropConfig = config; adPropButton.visible = true; };
			// Ignores the disappear event for any prop other than the one on show.
			mainData.disappearAdProp += config => { if (config == _adPropConfig) { _adPropConfig = null; adPropButton.visible = false; } };
			mainData.expChangeEvent += exp => mainData.upgradeLevel();
			mainData.preload();
			// firstLogin comes from the last ReloadGameData, which must have run already.
			mainData.preloadOver(ConfigHandler<ModuleManager>.Instance.firstLogin);

			fishNode = FishNode.CreateInstance(mainData.fishUIData);
			AddChild(fishNode);
			// A single stored delegate lets Dispose remove the pending grow timer.
			_growCallback = _ => fishNode.playGrowAni();

			_removeAdConfig = DataHandler<ShopDataHandler>.Instance.shopProductConfigs.Find(c => c.Type == "removeAds");
			// The renderer is set before reloadMenu sets numItems, which is what renders the rows.
			menuList.itemRenderer = renderMenuCell;
			reloadMenu();

			// A missing preference reads as false, which hides the razor node.
			EduParameter.CanShowBuoy = Common.Common.BoolFromUserDefaults(MenuCellNode.SwitchKeyName);
			updateBuoyShow(EduParameter.CanShowBuoy);

			testButton.onClick.Add(testButtonEvent);
			adPropButton.onClick.Add(adPropButtonEvent);

			runGoldAnimation();
			runGemAnimation(null, 0);
			updateLevelUI();
			updateOutputUI();

			mainData.checkPopup();
		}

		public override void ConstructFromXML(FairyGUI.Utils.XML xml)
		{
			base.ConstructFromXML(xml);
			// Slots are bound by position, so the package's child order must match; a wrong type
			// throws InvalidCastException.
			menuList = (GList)GetChildAt(0);
			buoyNode = (GComponent)GetChildAt(1);
			testButton = (GButton)GetChildAt(2);
			shouNode = (GGraph)GetChildAt(3);
			goldLabel = (GTextField)GetChildAt(4);
			gemLabel = (GTextField)GetChildAt(5);
			levelLabel = (GTextField)GetChildAt(6);
			outputLabel = (GTextField)GetChildAt(7);
			fpsLabel = (GTextField)GetChildAt(8);
			adPropButton = (GButton)GetChildAt(9);
		}

		public override void Dispose()
		{
			Instance = null;
			Timers.inst.Remove(_growCallback);
			mainData.stop();
			base.Dispose();
		}

		public void update(float dt)
		{
			mainData.update(dt);

			// Shearing: the cycle runs multipleSpeed times faster under a speed boost.
			_cutTime += dt * mainData.multipleSpeed;
			if (_cutTime >= mainData.fishData.speed)
			{
				// Subtracting keeps the leftover time, but at most one cut runs per frame.
				_cutTime -= mainData.fishData.speed;
				float delay = fishNode.playCutAni();
				fishNode.playDropAni();
				// Gold per cut is per-second output × seconds per cut × output boost. Example:
				// 4/s, 3 s and ×2 give 24.
				mainData.outputAddGold(mainData.getOfflineOutputByTime(1) * mainData.fishData.speed * mainData.multipleOutput);
				// The grow animation starts once the cut animation's length has passed.
				Timers.inst.Add(delay, 1, _growCallback);
			}
			updateOutputUI();

			fpsLabel.visible = CommonConfig.canShowFPS;
			if (fpsLabel.visible)
			{
				// dt of 1/30 shows "FPS 30"; a dt of 0 shows 0.
				fpsLabel.text = string.Format("FPS {0:0}", dt > 0 ? 1 / dt : 0);
			}

			// At most one purchase window is open at a time, and a new one opens only after the
			// last is disposed.
			if (GamePurchasing.IAPManager.Instance.GetVerifiedIAPData().Count > 0 && (_iapWindow == null || _iapWindow.isDisposed))
			{
				_iapWindow = new IAPTransactionWindow();
				PopupManager.Instance.ShowWindow(_iapWindow);
			}
		}

		public void lateUpdate(float dt)
		{
			mainData.lateUpdate(dt);
		}

		private void reloadMenu()
		{
			// Rows go: scene change, fish speed, fish output, one per shown razor, remove ads,
			// switch.
			_rows.Clear();
			_rows.Add(new MenuUIData { type = MenuCellNodeType.ChangeScene });
			_rows.Add(new MenuUIData { type = MenuCellNodeType.FishSpeed });
			_rows.Add(new MenuUIData { type = MenuCellNodeType.FishOutput });
			foreach (BuoyData data in mainData.showBuoyDatas)
			{
				_rows.Add(new MenuUIData { type = MenuCellNodeType.Buoy, buoyData = data });
			}
			_rows.Add(new MenuUIData { type = MenuCellNodeType.RemoveAd });
			_rows.Add(new MenuUIData { type = MenuCellNodeType.Switch });
			menuList.numItems = _rows.Count;
		}

		private void renderMenuCell(int index, GObject obj)
		{
			MenuCellNode cell = (MenuCellNode)obj;
			MenuUIData row = _rows[index];
			switch (row.type)
			{
				case MenuCellNodeType.ChangeScene: cell.reloadChangeSceneData(mainData); break;
				case MenuCellNodeType.FishSpeed: cell.reloadFishSpeedData(mainData.fishData, mainData); break;
				case MenuCellNodeType.FishOutput: cell.reloadFishOutputData(mainData.fishData, mainData); break;
				case MenuCellNodeType.Buoy: cell.reloadBuoyData(row.buoyData, mainData); break;
				case MenuCellNodeType.RemoveAd: cell.reloadRemoveAdData(_removeAdConfig, mainData); break;
				default: cell.reloadSwitch(mainData); break;
			}
			// Removing before adding keeps one handler per cell when the list reuses cells.
			cell.onClick.Remove(cell.buttonEvent);
			cell.onClick.Add(cell.buttonEvent);
		}

		private void changeResourceEvent(int id)
		{
			if (id == 2)
			{
				// Id 2 is gems, and the flag can hold the gem label back; every other id refreshes
				// gold.
				if (!StopReloadResourceGemUI) runGemAnimation(null, 0);
			}
			else
			{
				runGoldAnimation();
			}
		}

		private void updateLevelUI()
		{
			levelLabel.text = string.Format(L("Lv:{0}"), mainData.userData.userLevel);
		}

		private void testButtonEvent()
		{
			if (_testNode == null)
			{
				_testNode = TestUI.TestNode.CreateInstance();
				AddChild(_testNode);
			}
			else
			{
				_testNode.Dispose();
				_testNode = null;
			}
		}

		private void adPropButtonEvent()
		{
			// Capturing the config means the ad callback ends the prop that was clicked, even if
			// another prop has replaced it by then.
			AdPropConfig config = _adPropConfig;
			// Id 3 opens the add-gold window. Id 2 adds speed time and ends the prop only when the
			// ad succeeds. Other ids do nothing.
			if (config.id == 3)
			{
				PopupManager.Instance.ShowWindow(new AddGoldWindow());
			}
			else if (config.id == 2)
			{
				playRewardedVideoAd(ok =>
				{
					if (ok)
					{
						mainData.speedupAddRemainTime();
						mainData.setAdPropOverStatus(config);
					}
				});
			}
		}

		public void playRewardedVideoAd(Action<bool> callback)
		{
			AdsManager.Instance.ShowRewardedVideoAd(callback);
		}

		public void playInterstitialAd()
		{
			// Interstitials are skipped once the remove-ads product has been bought.
			if (!DataHandler<ShopDataHandler>.Instance.adsRemoved)
			{
				AdsManager.Instance.ShowInterstitialAd();
			}
		}

		// No animation here: the label jumps to the new amount.
		public void runGoldAnimation()
		{
			goldLabel.text = mainData.getTotalGold.toMPString();
		}

		public void runGemAnimation(object target, int frames)
		{
			gemLabel.text = mainData.getTotalGem.toMPString();
		}

		public void updateOutputUI()
		{
			// Example: base 4/s with output ×2 and speed ×1.5 shows 12/s.
			double perSecond = mainData.getOfflineOutputByTime(1) * mainData.multipleOutput * mainData.multipleSpeed;
			outputLabel.text = string.Format(L("{0}/s"), perSecond.toMPString());
		}

		public void updateBuoyShow(bool show)
		{
			buoyNode.visible = show;
		}
	}
}
