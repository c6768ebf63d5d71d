/** FairyGUI code-generator style; layout in Resources/UI/EducationUI.xml. **/
using FairyGUI;
using FairyGUI.Utils;

namespace EducationUI
{
	public enum MenuCellNodeType { ChangeScene, FishSpeed, FishOutput, Buoy, RemoveAd, Switch }

	public partial class SheepNode1 : GComponent
	{
		/// <summary>
		/// The seven SheepNode classes carry only a URL and no fields. EducationUIBinder still
		/// registers each one, so objects created from these items have these types.
		/// </summary>
		public const string URL = "ui://i5c3g3lss1";
	}

	public partial class SheepNode2 : GComponent
	{
		public const string URL = "ui://i5c3g3lss2";
	}

	public partial class SheepNode3 : GComponent
	{
		public const string URL = "ui://i5c3g3lss3";
	}

	public partial class SheepNode4 : GComponent
	{
		public const string URL = "ui://i5c3g3lss4";
	}

	public partial class SheepNode5 : GComponent
	{
		public const string URL = "ui://i5c3g3lss5";
	}

	public partial class SheepNode6 : GComponent
	{
		public const string URL = "ui://i5c3g3lss6";
	}

	public partial class SheepNode7 : GComponent
	{
		public const string URL = "ui://i5c3g3lss7";
	}

	public partial class MenuNode : GComponent
	{
		public Controller status;
		public GLoader iconNode;
		public GTextField unlockLabel;
		public GTextField lockLabel;
		public GTextField nameLabel;
		public GTextField descLabel;
		public GTextField levelLabel;
		public GTextField priceLabel;
		public GTextField removeAdPriceLabel;
		public GTextField switchLabel;
		public const string URL = "ui://i5c3g3lsmn";

		/// <summary>
		/// Binds controller 0 and nine children by position. Children 1 to 8 are all GTextField, so
		/// swapping two of them in the layout silently swaps the labels instead of throwing.
		/// </summary>
		public override void ConstructFromXML(XML xml)
		{
			base.ConstructFromXML(xml);
			status = GetControllerAt(0);
			iconNode = (GLoader)GetChildAt(0);
			unlockLabel = (GTextField)GetChildAt(1);
			lockLabel = (GTextField)GetChildAt(2);
			nameLabel = (GTextField)GetChildAt(3);
			descLabel = (GTextField)GetChildAt(4);
			levelLabel = (GTextField)GetChildAt(5);
			priceLabel = (GTextField)GetChildAt(6);
			removeAdPriceLabel = (GTextField)GetChildAt(7);
			switchLabel = (GTextField)GetChildAt(8);
		}
	}

	public partial class GameInstanceMainNode : GComponent
	{
		/// <summary>
		/// GameInstanceWindow calls start and playCutAni on this node and adds its click handler.
		/// Child 0 must therefore be a GameInstanceSheepNode, which EducationUIBinder registers.
		/// </summary>
		public GameInstanceSheepNode sheepNode;
		public GButton closeButton;
		public const string URL = "ui://i5c3g3lsgm";

		public override void ConstructFromXML(XML xml)
		{
			base.ConstructFromXML(xml);
			sheepNode = (GameInstanceSheepNode)GetChildAt(0);
			// closeButton, child 1, receives GameInstanceWindow's close handler.
			closeButton = (GButton)GetChildAt(1);
		}
	}
}
