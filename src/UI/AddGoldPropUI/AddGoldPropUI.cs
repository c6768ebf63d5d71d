/** FairyGUI code-generator style; layout in Resources/UI/AddGoldPropUI.xml. **/
using FairyGUI;
using FairyGUI.Utils;

namespace AddGoldPropUI
{
	public partial class AddGoldMainNode : GComponent
	{
		public AddGoldAdapterNode adapterNode;
		public const string URL = "ui://a9g0lduig0";

		/// <summary>
		/// Runs after the children exist and binds them by position, so the layout's first child
		/// must be an AddGoldAdapterNode or the cast throws.
		/// </summary>
		public override void ConstructFromXML(XML xml)
		{
			base.ConstructFromXML(xml);
			adapterNode = (AddGoldAdapterNode)GetChildAt(0);
		}
	}

	public partial class AddGoldAdapterNode : GComponent
	{
		public AddGoldContentNode mainNode;
		public const string URL = "ui://a9g0lduig1";

		public override void ConstructFromXML(XML xml)
		{
			base.ConstructFromXML(xml);
			mainNode = (AddGoldContentNode)GetChildAt(0);
		}
	}

	public partial class AddGoldContentNode : GComponent
	{
		public Controller adStatus;
		public AddGoldDoubleBtn doubleBtn;
		public GButton tripleBtn;
		public const string URL = "ui://a9g0lduig2";

		/// <summary>
		/// Controller 0 becomes adStatus, child 0 doubleBtn and child 1 tripleBtn. Reordering the
		/// layout's children or controllers changes which object each field gets, or makes a cast
		/// throw.
		/// </summary>
		public override void ConstructFromXML(XML xml)
		{
			base.ConstructFromXML(xml);
			adStatus = GetControllerAt(0);
			doubleBtn = (AddGoldDoubleBtn)GetChildAt(0);
			tripleBtn = (GButton)GetChildAt(1);
		}
	}

	public partial class AddGoldDoubleBtn : GButton
	{
		public Controller status;
		public const string URL = "ui://a9g0lduig3";

		/// <summary>
		/// Runs once the button's controllers are built, so status is simply its first controller.
		/// </summary>
		public override void ConstructFromXML(XML xml)
		{
			base.ConstructFromXML(xml);
			status = GetControllerAt(0);
		}
	}
}
