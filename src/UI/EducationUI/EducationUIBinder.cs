/*
 * Registers thirteen EducationUI item URLs with UIObjectFactory so objects created from those
 * items get the mapped classes. PopupManager creates EducationNode by name from the EducationUI
 * package, and GameInstanceMainNode casts its first child to GameInstanceSheepNode, so this must
 * run before either happens. Global.Awake calls it before the package is added.
 */
using FairyGUI;

namespace EducationUI
{
	public class EducationUIBinder
	{
		public static void BindAll()
		{
			UIObjectFactory.SetPackageItemExtension(FishNode.URL, typeof(FishNode));
			UIObjectFactory.SetPackageItemExtension(MenuCellNode.URL, typeof(MenuCellNode));
			UIObjectFactory.SetPackageItemExtension(GameInstanceSheepNode.URL, typeof(GameInstanceSheepNode));
			UIObjectFactory.SetPackageItemExtension(EducationNode.URL, typeof(EducationNode));
			UIObjectFactory.SetPackageItemExtension(SheepNode1.URL, typeof(SheepNode1));
			UIObjectFactory.SetPackageItemExtension(SheepNode2.URL, typeof(SheepNode2));
			UIObjectFactory.SetPackageItemExtension(SheepNode3.URL, typeof(SheepNode3));
			UIObjectFactory.SetPackageItemExtension(SheepNode4.URL, typeof(SheepNode4));
			UIObjectFactory.SetPackageItemExtension(SheepNode5.URL, typeof(SheepNode5));
			UIObjectFactory.SetPackageItemExtension(SheepNode6.URL, typeof(SheepNode6));
			UIObjectFactory.SetPackageItemExtension(SheepNode7.URL, typeof(SheepNode7));
			UIObjectFactory.SetPackageItemExtension(MenuNode.URL, typeof(MenuNode));
			UIObjectFactory.SetPackageItemExtension(GameInstanceMainNode.URL, typeof(GameInstanceMainNode));
		}
	}
}
