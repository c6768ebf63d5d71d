using CommonUI;

// Shows the gold earned while away; ok adds it to that scene's gold.
public class OfflineRewardWindow : SimpleAlertWindow
{
    public OfflineRewardWindow(double gold, double originGold, int goldKey) : base(L("offline title"), string.Format(L("offline content"), gold.toMPString()), SimpleAlertWindowType.OnlyOkBtn)
    {
        _okEvent += () => educationData.addGold(gold, goldKey);
    }
}
