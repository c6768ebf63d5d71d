using CommonUI;

// Explains the razor switch on its first tap.
public class SwitchConfirmWindow : AlertSurePopupWindow
{
    public SwitchConfirmWindow() : base(L("razor switch"), L("razor switch confirm"))
    {
    }
}
