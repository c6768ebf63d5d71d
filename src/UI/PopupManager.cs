/*
 * Keeps the list of shown popup windows and rebuilds the education scene. ShowWindow adds a window
 * and shows it, and PopupWindow.Dispose takes it out again through RemoveWindow.
 * ReloadEducationScene closes each listed IPopupWindow, disposes the current EducationNode, stores
 * the new scene key and adds a fresh EducationNode to the root. ReloadLoadingScene reruns it with
 * the stored key.
 */
using System.Collections.Generic;
using FairyGUI;
using EducationUI;

public class PopupManager : SingletonData<PopupManager>
{
    private List<Window> _windows = new List<Window>();

    public void ShowWindow(Window window)
    {
        _windows.Add(window);
        window.Show();
    }

    public void RemoveWindow(Window window)
    {
        _windows.Remove(window);
    }

    public void AddPopupOption(PopupNodeOption option)
    {
        // Only OfflineRewardNode is handled; any other option shows nothing.
        if (option == PopupNodeOption.OfflineRewardNode)
        {
            var offline = DataHandler<OfflineDataHandler>.Instance;
            ShowWindow(new OfflineRewardWindow(offline.offlineAddGold, offline.originOfflineAddGold, offline.resourceGoldKey));
        }
    }

    public void ReloadEducationScene(string key)
    {
        // Each window leaves the list as it closes, so a copy is walked.
        foreach (var window in _windows.ToArray())
        {
            (window as IPopupWindow)?.CloseWindowDoEvent();
        }
        EducationNode.Instance?.Dispose();
        SingletonData<SettingManager>.Instance.currentSceneName = key;
        GRoot.inst.AddChild(UIPackage.CreateObject("EducationUI", "EducationNode"));
    }

    public void ReloadLoadingScene()
    {
        ReloadEducationScene(SingletonData<SettingManager>.Instance.currentSceneName);
    }
}
