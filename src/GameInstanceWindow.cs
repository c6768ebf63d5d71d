using EducationUI;
using FairyGUI;

// Mini-game: a tap cuts the sheep once, the next sheep starts after the cut.
public class GameInstanceWindow : PopupWindow<GameInstanceMainNode>
{
    private TimerCallback _nextSheep;

    public GameInstanceWindow()
    {
        PackageName = "EducationUI";
        ResourceName = "GameInstanceMainNode";
    }

    protected override void OnInit()
    {
        base.OnInit();
        _nextSheep = _ => mainNode.sheepNode.start(SettingManager.Instance.currentSceneName);
        _nextSheep(null);
        mainNode.sheepNode.onClick.Add(cutEvent);
        mainNode.closeButton.onClick.Add(CloseBtnEvent);
    }

    private void cutEvent()
    {
        // A sheep already cut returns 0 and keeps the pending timer.
        float delay = mainNode.sheepNode.playCutAni();
        if (delay > 0) Timers.inst.Add(delay, 1, _nextSheep);
    }

    public override void Dispose()
    {
        Timers.inst.Remove(_nextSheep);
        base.Dispose();
    }
}
