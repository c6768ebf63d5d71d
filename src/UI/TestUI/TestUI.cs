/** FairyGUI code-generator style; layout in Resources/UI/TestUI.xml. **/
using FairyGUI;
using FairyGUI.Utils;

namespace TestUI
{
	public partial class TestMAdapterNode : GComponent
	{
		public GList list;
		public GTextField versionLabel;
		public const string URL = "ui://szy81fhdt0";

		/// <summary>
		/// Child 0 must be a list and child 1 a text field, or the casts throw; both fields are
		/// bound by position.
		/// </summary>
		public override void ConstructFromXML(XML xml)
		{
			base.ConstructFromXML(xml);
			list = (GList)GetChildAt(0);
			versionLabel = (GTextField)GetChildAt(1);
		}
	}

	public partial class TestCellNode : GButton
	{
		public const string URL = "ui://szy81fhdt1";
	}
}
