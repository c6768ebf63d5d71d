/*
 * Base class for popups whose content is a component of type T. A subclass sets PackageName and
 * ResourceName in its constructor, and OnInit then creates mainNode from them and makes it the
 * content pane. If the layout has adapterNode and fullScreenCloseButton, OnInit also wires that
 * button to close the window. Closing hides and disposes the window, and Dispose removes it from
 * PopupManager's list.
 */
using FairyGUI;
using EducationUI;

public delegate void OnRemovedFromStageEvent();

// Lets PopupManager close any listed window without knowing its T.
public interface IPopupWindow
{
    void CloseWindowDoEvent(OnRemovedFromStageEvent removedFromStageEvent = null);
}

public class PopupWindow<T> : Window, IPopupWindow where T : GComponent
{
    public string PackageName { get; set; }
    public string ResourceName { get; set; }
    public T mainNode;
    public bool CanAppQuit = true;

    public EducationData educationData => EducationNode.Instance.mainData;
    public EducationNode educationNode => EducationNode.Instance;

    protected static string L(string key) => Common.Common.LocalizedStringForKey(key);

    protected override void OnInit()
    {
        // The cast throws if the created object is not a T, which depends on that package's binder
        // having run.
        mainNode = (T)UIPackage.CreateObject(PackageName, ResourceName);
        contentPane = mainNode;
        mainNode.GetChild("adapterNode")?.asCom?.GetChild("fullScreenCloseButton")?.onClick.Add(CloseBtnEvent);
    }

    public virtual void CloseBtnEvent()
    {
        Hide();
        Dispose();
    }

    public virtual void CloseWindowDoEvent(OnRemovedFromStageEvent removedFromStageEvent = null)
    {
        CloseBtnEvent();
        removedFromStageEvent?.Invoke();
    }

    public override void Dispose()
    {
        PopupManager.Instance.RemoveWindow(this);
        base.Dispose();
    }
}
