/*
 * Registers the three TestUI item URLs with the factory; Global.Awake calls it before adding the
 * TestUI package.
 */
using FairyGUI;

namespace TestUI
{
	public class TestUIBinder
	{
		public static void BindAll()
		{
			UIObjectFactory.SetPackageItemExtension(TestNode.URL, typeof(TestNode));
			UIObjectFactory.SetPackageItemExtension(TestMAdapterNode.URL, typeof(TestMAdapterNode));
			UIObjectFactory.SetPackageItemExtension(TestCellNode.URL, typeof(TestCellNode));
		}
	}
}
