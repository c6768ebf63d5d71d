using CommonUI;
using UnityEngine;

// Asks for a rating; ok opens the store page.
public class RateWindow : SimpleAlertWindow
{
    public const string StoreURL = "market://details?id=com.example.education";

    public RateWindow() : base(L("rate title"), L("rate content"), SimpleAlertWindowType.ConfirmBtn, () => Application.OpenURL(StoreURL))
    {
    }
}
