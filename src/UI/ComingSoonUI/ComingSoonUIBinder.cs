/*
 * Registers the three ComingSoonUI item URLs with the factory so created objects get these
 * classes; Global.Awake calls it.
 */
using FairyGUI;

namespace ComingSoonUI
{
	public class ComingSoonUIBinder
	{
		public static void BindAll()
		{
			UIObjectFactory.SetPackageItemExtension(ComingSoonMainNode.URL, typeof(ComingSoonMainNode));
			UIObjectFactory.SetPackageItemExtension(ComingSoonAdapterNode.URL, typeof(ComingSoonAdapterNode));
			UIObjectFactory.SetPackageItemExtension(ComingSoonContentNode.URL, typeof(ComingSoonContentNode));
		}
	}
}
