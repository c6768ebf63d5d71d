/*
 * Loads the product configs and the purchase count for each ProductId. Ads count as removed once
 * any "removeAds" product has been bought.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

public class ShopProductConfig
{
    public int ProductId, RewardId;
    public string ProductIdentifier, Type, Price, Title, Desc;
    public ObjectKeyCount RewardKeyCount; // the reward shown after a purchase
}

public class ShopProductData
{
    public int currentCount; // times bought
}

public class ShopDataHandler : DataHandler<ShopDataHandler>, IDataHandler
{
    public List<ShopProductConfig> shopProductConfigs;
    public Dictionary<int, ShopProductData> shopProductDatas;

    public bool adsRemoved => shopProductConfigs.Exists(c => c.Type == "removeAds" && shopProductDatas[c.ProductId].currentCount > 0);

    /// <summary>
    /// Returns null when no product has that id.
    /// </summary>
    public ShopProductConfig GetConfigData(int productId) => shopProductConfigs.Find(c => c.ProductId == productId);

    public void LoadCacheData(JToken data)
    {
        shopProductConfigs = ModuleManager.Config<List<ShopProductConfig>>("shop");
        shopProductDatas = data?.ToObject<Dictionary<int, ShopProductData>>() ?? new Dictionary<int, ShopProductData>();
        // TryAdd gives every configured product an entry, which adsRemoved's indexer needs, and
        // saved counts win.
        foreach (var c in shopProductConfigs) shopProductDatas.TryAdd(c.ProductId, new ShopProductData());
    }

    /// <summary>
    /// Counts are saved by ProductId, including products no longer in config.
    /// </summary>
    public void SaveCacheData() => ModuleManager.Write("shop", shopProductDatas);
}
