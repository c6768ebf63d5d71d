/** FairyGUI code-generator style; layout in Resources/UI/ComingSoonUI.xml. **/
using FairyGUI;
using FairyGUI.Utils;

namespace ComingSoonUI
{
	public partial class ComingSoonMainNode : GComponent
	{
		public ComingSoonAdapterNode adapterNode;
		public const string URL = "ui://c5oon7uic0";

		/// <summary>
		/// Runs once the children exist; child 0 must be a ComingSoonAdapterNode or the cast
		/// throws.
		/// </summary>
		public override void ConstructFromXML(XML xml)
		{
			base.ConstructFromXML(xml);
			adapterNode = (ComingSoonAdapterNode)GetChildAt(0);
		}
	}

	public partial class ComingSoonAdapterNode : GComponent
	{
		public ComingSoonContentNode mainNode;
		public const string URL = "ui://c5oon7uic1";

		public override void ConstructFromXML(XML xml)
		{
			base.ConstructFromXML(xml);
			mainNode = (ComingSoonContentNode)GetChildAt(0);
		}
	}

	public partial class ComingSoonContentNode : GComponent
	{
		public GButton doubleBtn;
		public const string URL = "ui://c5oon7uic2";

		/// <summary>
		/// doubleBtn is child 0 of the content, bound by position rather than by the child's name
		/// in the layout.
		/// </summary>
		public override void ConstructFromXML(XML xml)
		{
			base.ConstructFromXML(xml);
			doubleBtn = (GButton)GetChildAt(0);
		}
	}
}
