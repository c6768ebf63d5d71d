using System;
using FairyGUI;
using UnityEngine;
using EducationUI;

// The game's start: Unity calls these on the one "Global" object.
public class Global : MonoBehaviour
{
    public static Global Instance;

    public event Action<bool> OnFocus;

    void Awake()
    {
        Instance = this;
        CustomLoaderBinder.BindAll();
        CommonUI.CommonUIBinder.BindAll();
        EducationUI.EducationUIBinder.BindAll();
        TestUI.TestUIBinder.BindAll();
        ComingSoonUI.ComingSoonUIBinder.BindAll();
        AddGoldPropUI.AddGoldPropUIBinder.BindAll();
        UIPackage.AddPackage("UI/CommonUI");
        UIPackage.AddPackage("UI/EducationUI");
        UIPackage.AddPackage("UI/TestUI");
    }

    void Start()
    {
        ConfigHandler<ModuleManager>.Instance.ReloadGameData();
        SingletonData<PopupManager>.Instance.ReloadLoadingScene();
    }

    void Update()
    {
        EducationNode.Instance?.update(Time.deltaTime);
    }

    void LateUpdate()
    {
        EducationNode.Instance?.lateUpdate(Time.deltaTime);
    }

    void OnApplicationFocus(bool focus)
    {
        // Saving the event module stamps the time the player left; regaining focus measures the time away.
        if (!focus)
        {
            ConfigHandler<ModuleManager>.Instance.moduleDatas["event"].SaveCacheData();
        }
        else
        {
            DataHandler<EventDataHandler>.Instance.refreshOfflineDuration();
        }
        OnFocus?.Invoke(focus);
    }
}
