// Replacement for the FairyGUI UI library (not available from any registry): UI packages read from Resources/UI/<Package>.xml and the object factory. Draws nothing.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;

namespace FairyGUI
{
    public class UIPackage
    {
        static Dictionary<string, UIPackage> _packages; // by name
        static Dictionary<string, UIPackage> packages => _packages ??= new Dictionary<string, UIPackage>();

        public string id;
        XElement _root;

        public static UIPackage AddPackage(string assetPath)
        {
            var asset = Resources.Load<TextAsset>(assetPath) ?? throw new Exception("UI package not found: " + assetPath);
            var root = XElement.Parse(asset.text);
            string name = (string)root.Attribute("name");
            if (packages.TryGetValue(name, out var old)) return old;
            return packages[name] = new UIPackage { id = (string)root.Attribute("id"), _root = root };
        }

        public static void RemovePackage(string packageName) { packages.Remove(packageName); }

        public static GObject CreateObject(string pkgName, string resName) =>
            packages.TryGetValue(pkgName, out var p) ? p.Create(resName) : null;

        internal GComponent Create(string resName)
        {
            var e = _root.Elements("component").FirstOrDefault(x => (string)x.Attribute("name") == resName);
            if (e == null) return null;
            // Only the Button extension gets its own class here; FairyGUI also builds labels,
            // combo boxes, progress bars, sliders and scroll bars from their extensions, which
            // here come out as plain GComponents.
            GComponent c = UIObjectFactory.extensions.TryGetValue("ui://" + id + (string)e.Attribute("id"), out var t)
                ? (GComponent)Activator.CreateInstance(t)
                : (string)e.Attribute("extension") == "Button" ? new GButton() : new GComponent();
            c.name = resName;
            c._pkg = this;
            c._xml = e;
            c.ConstructFromResource();
            return c;
        }
    }

    public static class UIObjectFactory
    {
        static Dictionary<string, Type> _extensions;
        internal static Dictionary<string, Type> extensions => _extensions ??= new Dictionary<string, Type>();
        static Type _loaderType;

        public static void SetPackageItemExtension(string url, Type type) { extensions[url] = type; }
        public static void SetLoaderExtension(Type type) { _loaderType = type; }
        internal static GLoader NewLoader() => _loaderType == null ? new GLoader() : (GLoader)Activator.CreateInstance(_loaderType);
    }
}

namespace FairyGUI.Utils
{
    public class XML { }
}
