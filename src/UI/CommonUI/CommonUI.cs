/** FairyGUI code-generator style; layout in Resources/UI/CommonUI.xml. **/
using FairyGUI;
using FairyGUI.Utils;

namespace CommonUI
{
	public delegate void AlertWindowOkEvent();

	/// <summary>
	/// Button layout passed to SimpleAlertWindow: OfflineRewardWindow uses OnlyOkBtn, while
	/// RateWindow and RebirthWindow use ConfirmBtn.
	/// </summary>
	public enum SimpleAlertWindowType { OnlyOkBtn, ConfirmBtn }

	public partial class IAPTransactionMainNode : GComponent
	{
		public IAPTransactionAdapterNode adapterNode;
		public const string URL = "ui://c0mm0nuia0";

		public override void ConstructFromXML(XML xml)
		{
			base.ConstructFromXML(xml);
			adapterNode = (IAPTransactionAdapterNode)GetChildAt(0);
		}
	}

	public partial class IAPTransactionAdapterNode : GComponent
	{
		/// <summary>
		/// PopupWindow.OnInit finds this button by the layout names adapterNode and
		/// fullScreenCloseButton, not through this field, and adds its close handler to it. If
		/// either name differs, no close handler is added.
		/// </summary>
		public GButton fullScreenCloseButton;
		public IAPTransactionContentNode mainNode;
		public const string URL = "ui://c0mm0nuia1";

		/// <summary>
		/// Child 0 is the close button and child 1 the content; this order must match the layout or
		/// the casts throw.
		/// </summary>
		public override void ConstructFromXML(XML xml)
		{
			base.ConstructFromXML(xml);
			fullScreenCloseButton = (GButton)GetChildAt(0);
			mainNode = (IAPTransactionContentNode)GetChildAt(1);
		}
	}

	public partial class IAPTransactionContentNode : GComponent
	{
		public GTextField titleLabel;
		public GTextField contentLabel;
		public GList list;
		public GButton getBtn;
		public const string URL = "ui://c0mm0nuia2";

		/// <summary>
		/// Children 0 to 3 are bound in layout order, so inserting a child earlier in the layout
		/// shifts every later field and can make a cast throw.
		/// </summary>
		public override void ConstructFromXML(XML xml)
		{
			base.ConstructFromXML(xml);
			titleLabel = (GTextField)GetChildAt(0);
			contentLabel = (GTextField)GetChildAt(1);
			list = (GList)GetChildAt(2);
			getBtn = (GButton)GetChildAt(3);
		}
	}

	public partial class IAPTransactionRewardIconNode : GComponent
	{
		public IAPTransactionRewardCellNode cellNode;
		public const string URL = "ui://c0mm0nuia3";

		/// <summary>
		/// The icon node wraps a single cell; child 0 must be an IAPTransactionRewardCellNode.
		/// </summary>
		public override void ConstructFromXML(XML xml)
		{
			base.ConstructFromXML(xml);
			cellNode = (IAPTransactionRewardCellNode)GetChildAt(0);
		}
	}

	public partial class IAPTransactionRewardCellNode : GComponent
	{
		public GLoader iconNode;
		public GTextField nameLabel;
		public GTextField countLabel;
		public const string URL = "ui://c0mm0nuia4";

		public override void ConstructFromXML(XML xml)
		{
			base.ConstructFromXML(xml);
			iconNode = (GLoader)GetChildAt(0);
			nameLabel = (GTextField)GetChildAt(1);
			countLabel = (GTextField)GetChildAt(2);
		}
	}

	public partial class AlertSurePopupNode : GComponent
	{
		public AlertSurePopupAdapterNode adapterNode;
		public const string URL = "ui://c0mm0nuia5";

		public override void ConstructFromXML(XML xml)
		{
			base.ConstructFromXML(xml);
			adapterNode = (AlertSurePopupAdapterNode)GetChildAt(0);
		}
	}

	public partial class AlertSurePopupAdapterNode : GComponent
	{
		public GTextField background;
		public GTextField contentLabel;
		public AlertConfirmButton confirmButton;
		public const string URL = "ui://c0mm0nuia6";

		/// <summary>
		/// background is cast to GTextField, so the layout's first child must be a text element,
		/// whatever its name suggests.
		/// </summary>
		public override void ConstructFromXML(XML xml)
		{
			base.ConstructFromXML(xml);
			background = (GTextField)GetChildAt(0);
			contentLabel = (GTextField)GetChildAt(1);
			confirmButton = (AlertConfirmButton)GetChildAt(2);
		}
	}

	public partial class AlertConfirmButton : GButton
	{
		public Controller status;
		public const string URL = "ui://c0mm0nuia7";

		/// <summary>
		/// Runs once the controllers exist, so status is the button's first controller.
		/// </summary>
		public override void ConstructFromXML(XML xml)
		{
			base.ConstructFromXML(xml);
			status = GetControllerAt(0);
		}
	}

	public partial class AlertCancelButton : GButton
	{
		/// <summary>
		/// Has no fields to bind, so it keeps the base ConstructFromXML and only its URL is
		/// registered.
		/// </summary>
		public const string URL = "ui://c0mm0nuia8";
	}

	public partial class AlertNode : GComponent
	{
		public AlertAdapterNode adapterNode;
		public const string URL = "ui://c0mm0nuia9";

		public override void ConstructFromXML(XML xml)
		{
			base.ConstructFromXML(xml);
			adapterNode = (AlertAdapterNode)GetChildAt(0);
		}
	}

	public partial class AlertAdapterNode : GComponent
	{
		public AlertContentNode contentNode;
		public const string URL = "ui://c0mm0nuiaa";

		public override void ConstructFromXML(XML xml)
		{
			base.ConstructFromXML(xml);
			contentNode = (AlertContentNode)GetChildAt(0);
		}
	}

	public partial class AlertContentNode : GComponent
	{
		public Controller status;
		public GTextField background;
		public GTextField contentLabel;
		public AlertConfirmButton confirmButton;
		public AlertCancelButton cancelButton;
		public GButton closeButton;
		public const string URL = "ui://c0mm0nuiab";

		/// <summary>
		/// Binds controller 0 and children 0 to 4. The casts to AlertConfirmButton and
		/// AlertCancelButton need those classes registered, so CommonUIBinder.BindAll must run
		/// before this node is created or those casts fail.
		/// </summary>
		public override void ConstructFromXML(XML xml)
		{
			base.ConstructFromXML(xml);
			status = GetControllerAt(0);
			background = (GTextField)GetChildAt(0);
			contentLabel = (GTextField)GetChildAt(1);
			confirmButton = (AlertConfirmButton)GetChildAt(2);
			cancelButton = (AlertCancelButton)GetChildAt(3);
			closeButton = (GButton)GetChildAt(4);
		}
	}
}
