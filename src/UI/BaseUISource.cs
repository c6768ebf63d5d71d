using FairyGUI;

// Adds the window's UI packages when it is first shown; the owner removes them when it is disposed.
public class BaseUISource : IUISource
{
    private string[] _packages;

    public bool loaded { get; private set; }

    public BaseUISource(bool isAsync, string[] packages)
    {
        // Packages load at once here, so isAsync changes nothing.
        _packages = packages;
    }

    public void Load(UILoadCallback callback)
    {
        foreach (var name in _packages) UIPackage.AddPackage("UI/" + name);
        loaded = true;
        callback();
    }

    public void RemovePackage()
    {
        foreach (var name in _packages) UIPackage.RemovePackage(name);
        loaded = false;
    }
}
