/*
 * Registers CustomLoader as the type FairyGUI uses for loaders, so BindAll has to run before
 * packages create them.
 */
using FairyGUI;

public class CustomLoaderBinder
{
    public CustomLoaderBinder()
    {
    }

    public static void BindAll()
    {
        UIObjectFactory.SetLoaderExtension(typeof(CustomLoader));
    }
}
