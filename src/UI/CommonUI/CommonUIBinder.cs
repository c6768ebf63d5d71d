/*
 * Registers all twelve CommonUI classes with FairyGUI's UIObjectFactory by URL. Once registered,
 * any object made from one of those package items is created as the mapped class, which is what
 * lets the ConstructFromXML casts in CommonUI succeed. It must therefore run before any CommonUI
 * object is created; Global.Awake calls it before adding the packages.
 */
using FairyGUI;

namespace CommonUI
{
	public class CommonUIBinder
	{
		public static void BindAll()
		{
			UIObjectFactory.SetPackageItemExtension(IAPTransactionMainNode.URL, typeof(IAPTransactionMainNode));
			UIObjectFactory.SetPackageItemExtension(IAPTransactionAdapterNode.URL, typeof(IAPTransactionAdapterNode));
			UIObjectFactory.SetPackageItemExtension(IAPTransactionContentNode.URL, typeof(IAPTransactionContentNode));
			UIObjectFactory.SetPackageItemExtension(IAPTransactionRewardIconNode.URL, typeof(IAPTransactionRewardIconNode));
			UIObjectFactory.SetPackageItemExtension(IAPTransactionRewardCellNode.URL, typeof(IAPTransactionRewardCellNode));
			UIObjectFactory.SetPackageItemExtension(AlertSurePopupNode.URL, typeof(AlertSurePopupNode));
			UIObjectFactory.SetPackageItemExtension(AlertSurePopupAdapterNode.URL, typeof(AlertSurePopupAdapterNode));
			UIObjectFactory.SetPackageItemExtension(AlertConfirmButton.URL, typeof(AlertConfirmButton));
			UIObjectFactory.SetPackageItemExtension(AlertCancelButton.URL, typeof(AlertCancelButton));
			UIObjectFactory.SetPackageItemExtension(AlertNode.URL, typeof(AlertNode));
			UIObjectFactory.SetPackageItemExtension(AlertAdapterNode.URL, typeof(AlertAdapterNode));
			UIObjectFactory.SetPackageItemExtension(AlertContentNode.URL, typeof(AlertContentNode));
		}
	}
}
