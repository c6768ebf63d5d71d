/*
 * Shows a static popup from the ComingSoonUI package whose doubleBtn only closes it; the package
 * source added in the constructor is removed again in Dispose.
 */
using ComingSoonUI;
using UnityEngine;

public class ComingSoonWindow : PopupWindow<ComingSoonMainNode>
{
    private BaseUISource _uiSource;
    public ComingSoonWindow() : base()
    {
        _uiSource = new BaseUISource(true,new string[] { "ComingSoonUI"});
        this.AddUISource(_uiSource);

        PackageName = "ComingSoonUI";
        ResourceName = "ComingSoonMainNode";
    }

    public override void Dispose()
    {
        _uiSource.RemovePackage();
        base.Dispose();
    }

    protected override void OnInit()
    {
        base.OnInit();
        this.mainNode.adapterNode.mainNode.doubleBtn.onClick.Add(CloseBtnEvent);
    }
}
