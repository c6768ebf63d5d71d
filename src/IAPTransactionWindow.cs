/*
 * Shows a purchase-success popup that lists the granted rewards. When a list is passed in, that
 * list is displayed. Otherwise OnInit builds one from the verified IAP transactions, claims each
 * product's reward and removes the transactions that were claimed. While the window is open, gem
 * UI reloading on educationNode is stopped and app quit is disabled. CloseBtnEvent starts the gem
 * animation and resumes gem reloading.
 */
using CommonUI;
using FairyGUI;
using System;
using System.Collections.Generic;
using UnityEngine;

using GamePurchasing;
using EducationUI;

public class IAPTransactionWindow : PopupWindow<IAPTransactionMainNode>
{
    private List<ObjectKeyCount> _objectKeyCounts;

    public IAPTransactionWindow()
    {
        PackageName = "CommonUI";
        ResourceName = "IAPTransactionMainNode";

        // Reset to false only in CloseBtnEvent.
        educationNode.StopReloadResourceGemUI = true;
        CanAppQuit = false;
    }
    public IAPTransactionWindow(List<ObjectKeyCount> objectKeyCounts) : this()
    {
        _objectKeyCounts = objectKeyCounts;
    }
    

    protected override void OnInit()
    {
        base.OnInit();

        // Makes the full-screen background ignore touches, leaving getBtn, which runs
        // CloseBtnEvent, as the close control.
        this.mainNode.adapterNode.fullScreenCloseButton.touchable = false;
        this.mainNode.adapterNode.mainNode.getBtn.onClick.Add(CloseBtnEvent);

        this.mainNode.adapterNode.mainNode.titleLabel.text = Common.Common.LocalizedStringForKey("THANK YOU");
        this.mainNode.adapterNode.mainNode.contentLabel.text = Common.Common.LocalizedStringForKey("BUY SUCCESS! YOU ARE THE REAL TYCOON!");

        // Skipped when a list was passed in, so no transactions are claimed in that case.
        if (_objectKeyCounts == null)
        {
            _objectKeyCounts = new List<ObjectKeyCount>();
            var transactions = SingletonData<IAPManager>.Instance.GetVerifiedIAPData();
            if (transactions != null && transactions.Count != 0)
            {
                foreach (var item in transactions)
                {
                    ShopProductConfig shopProductConfig = DataHandler<ShopDataHandler>.Instance.GetConfigData(item.productId.toInt());
                    
                    if (shopProductConfig != null)
                    {
                        // removeAds products add no list row, but their reward is still claimed
                        // below.
                        if (shopProductConfig.Type != "removeAds")
                        {
                            ObjectKeyCount okc = new ObjectKeyCount(shopProductConfig.RewardKeyCount.Key, shopProductConfig.RewardKeyCount.Count);
                            _objectKeyCounts.Add(okc);
                        }

                        bool claimed = educationData.claimShopProductReward(shopProductConfig);
                        // A transaction stays stored when claimShopProductReward returns false. A
                        // product id with no shop config is skipped, neither claimed nor removed.
                        if(claimed) SingletonData<IAPManager>.Instance.RemoveTransaction(item, true);
                    }
                }
            }
        }

        this.mainNode.adapterNode.mainNode.list.itemRenderer = itemRenderer;
        this.mainNode.adapterNode.mainNode.list.numItems = _objectKeyCounts.Count;
    }

    public override void CloseBtnEvent()
    {
        educationNode.runGemAnimation(null, 30);
        TapticEngine.TriggerError();
        educationNode.StopReloadResourceGemUI = false;

        base.CloseBtnEvent();
    }

    /// <summary>
    /// Fills one reward row with the object's icon url, localized title and a count label, for
    /// example +500 for a count of 500.
    /// </summary>
    private void itemRenderer(Int32 index, GObject obj)
    {
        ObjectKeyCount objectKeyCount = _objectKeyCounts[index];
        ObjectConfig item = ConfigHandler<ObjectDataHandler>.Instance.GetObjectConfig(objectKeyCount.Key);
        IAPTransactionRewardIconNode listItemNode = obj as IAPTransactionRewardIconNode;
        listItemNode.cellNode.iconNode.url = item.FullUrl;
        listItemNode.cellNode.nameLabel.text = Common.Common.LocalizedStringForKey(item.Title);
        listItemNode.cellNode.countLabel.text = "+" + objectKeyCount.Count;
    }
}
