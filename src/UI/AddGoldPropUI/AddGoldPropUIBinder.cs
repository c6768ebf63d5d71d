/*
 * Maps each of the four AddGoldPropUI item URLs to its class so the factory creates these types.
 * It must run before such objects are made, as Global.Awake does.
 */
using FairyGUI;

namespace AddGoldPropUI
{
	public class AddGoldPropUIBinder
	{
		public static void BindAll()
		{
			UIObjectFactory.SetPackageItemExtension(AddGoldMainNode.URL, typeof(AddGoldMainNode));
			UIObjectFactory.SetPackageItemExtension(AddGoldAdapterNode.URL, typeof(AddGoldAdapterNode));
			UIObjectFactory.SetPackageItemExtension(AddGoldContentNode.URL, typeof(AddGoldContentNode));
			UIObjectFactory.SetPackageItemExtension(AddGoldDoubleBtn.URL, typeof(AddGoldDoubleBtn));
		}
	}
}
