// Replacement for the FairyGUI UI library (not available from any registry): list of item components, all children, no scrolling. Draws nothing.
namespace FairyGUI
{
    public class GList : GComponent
    {
        internal string _item;
        public ListItemRenderer itemRenderer;

        public int numItems
        {
            get => numChildren;
            set
            {
                while (numChildren > value) RemoveChild(GetChildAt(numChildren - 1), true);
                while (numChildren < value) AddChild(_pkg.Create(_item));
                for (int i = 0; i < value; i++) itemRenderer?.Invoke(i, GetChildAt(i));
            }
        }

        public void SetVirtual() { }
        public int ChildIndexToItemIndex(int index) => index;
    }
}
