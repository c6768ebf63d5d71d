public static class EduParameter
{
    public static float OfflineCF = 0.5f;      // share of the offline output that is paid
    public static double BaseGoldExp = 0.5;    // exp per gold at level 1
    public static double GoldExpCF = 0.8;      // exp per gold shrinks by this each level
    public static double LevelUpBaseGold = 50; // level-up gold is LevelUpBaseGold·LevelUpGoldCF^(new level - 1)
    public static double LevelUpGoldCF = 2;
    public static bool CanShowBuoy;
}

public static class CommonConfig
{
    public static bool canShowFPS;
}

public enum ServerErrorCode { NO_ERROR }

public enum PopupNodeOption { OfflineRewardNode }

public delegate void OnChangeResource(int id);
public delegate void OnChangeUserData();
public delegate void OnChangeLevel(int level);
public delegate void OnExpireChange(ResourceMultipleData data);
public delegate void OnExpireOver(ResourceMultipleData data);
public delegate void OnUnlockBuoy(BuoyData data);
public delegate void OnUpgradeBuoy(BuoyData data);
public delegate void OnUpgradeFishSpeed();
public delegate void OnPrepareAppearAdProp(AdPropConfig config);
public delegate void OnDisappearAdProp(AdPropConfig config);
public delegate void OnMultipleOutput();
public delegate void OnExpChange(double exp);
public delegate void OnRebirthTrigger();
