/*
 * Rebirth confirm popup. Its ok action runs in a fixed order: save the next scene's key in user
 * defaults, unlock that event, reset education data for it, then rebuild the scene under that key.
 */
using CommonUI;

// Names the next scene; ok moves there.
public class RebirthWindow : SimpleAlertWindow
{
    public RebirthWindow(EventData next) : base(L("rebirth title"), string.Format(L("rebirth content"), L(next.objectConfig.Title)), SimpleAlertWindowType.ConfirmBtn)
    {
        _okEvent += () =>
        {
            Common.Common.SetStringToUserDefaults(next.config.Key, "currentSceneName");
            DataHandler<EventDataHandler>.Instance.unlockEventById(next.id);
            educationData.rebirthReloadData(next);
            PopupManager.Instance.ReloadEducationScene(next.config.Key);
        };
    }
}
