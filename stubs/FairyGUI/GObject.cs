// Replacement for the FairyGUI UI library (not available from any registry): the object tree, controllers and plain widgets. Draws nothing.
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using FairyGUI.Utils;

namespace FairyGUI
{
    public class GObject
    {
        public string name = "";
        public bool visible = true;
        public float alpha = 1;
        public bool touchable = true;
        public bool isDisposed;
        string _text;
        EventListener _onClick;

        public GComponent parent { get; internal set; }
        public GComponent asCom => this as GComponent;
        /// <summary>
        /// Every object stores its text here. In FairyGUI, the base GObject returns null and
        /// ignores sets, and only subclasses such as text fields and buttons store text.
        /// </summary>
        public virtual string text { get => _text; set => _text = value; }
        public EventListener onClick => _onClick ??= new EventListener(this);

        public virtual void Dispose()
        {
            if (isDisposed) return;
            isDisposed = true;
            parent?.RemoveChild(this);
        }
    }

    public class GComponent : GObject
    {
        List<GObject> _children = new List<GObject>();
        List<Controller> _controllers = new List<Controller>();
        internal UIPackage _pkg;
        internal XElement _xml;

        public int numChildren => _children.Count;
        public int numControllers => _controllers.Count;
        public GObject GetChild(string name) => _children.FirstOrDefault(c => c.name == name);
        public GObject GetChildAt(int index) => _children[index];
        public int GetChildIndex(GObject child) => _children.IndexOf(child);
        public Controller GetController(string name) => _controllers.FirstOrDefault(c => c.name == name);
        public Controller GetControllerAt(int index) => _controllers[index];

        public GObject AddChild(GObject child)
        {
            child.parent?.RemoveChild(child);
            _children.Add(child);
            child.parent = this;
            return child;
        }

        public GObject RemoveChild(GObject child, bool dispose = false)
        {
            if (_children.Remove(child))
            {
                child.parent = null;
                if (dispose) child.Dispose();
            }
            return child;
        }

        // Builds children and controllers from the package element in document order.
        public virtual void ConstructFromResource()
        {
            if (_xml == null) return;
            foreach (var e in _xml.Elements())
            {
                string tag = e.Name.LocalName;
                string A(string n) => (string)e.Attribute(n);
                if (tag == "controller")
                {
                    _controllers.Add(new Controller { name = A("name"), pageNames = (A("pages") ?? "").Split(',').ToList() });
                    continue;
                }
                GObject o = tag switch
                {
                    "component" => _pkg.Create(A("src")) ?? throw new System.Exception("UI component not found: " + A("src")),
                    "text" => new GTextField(),
                    "graph" => new GGraph(),
                    "loader" => UIObjectFactory.NewLoader(),
                    "movieclip" => new GMovieClip { frames = int.Parse(A("frames") ?? "1") },
                    "list" => new GList { _pkg = _pkg, _item = A("item") },
                    _ => null
                };
                if (o == null) continue;
                if (A("name") != null) o.name = A("name");
                if (A("text") != null) o.text = A("text");
                if (A("visible") == "false") o.visible = false;
                AddChild(o);
            }
            ConstructFromXML(new XML());
        }

        public virtual void ConstructFromXML(XML xml) { }

        public override void Dispose()
        {
            if (isDisposed) return;
            foreach (var c in _children.ToArray()) c.Dispose();
            base.Dispose();
        }
    }

    public class Controller
    {
        public string name;
        public List<string> pageNames = new List<string>();
        /// <summary>
        /// A plain field here: setting it raises no change event and updates no children, whereas
        /// FairyGUI's Controller fires onChanged and applies its gears.
        /// </summary>
        public int selectedIndex;

        public string selectedPage
        {
            get => selectedIndex >= 0 && selectedIndex < pageNames.Count ? pageNames[selectedIndex] : null;
            set => selectedIndex = System.Math.Max(0, pageNames.IndexOf(value));
        }
    }

    public class GButton : GComponent
    {
        public string title { get => text; set => text = value; }
    }

    public class GTextField : GObject { }
    public class GGraph : GObject { }
}
