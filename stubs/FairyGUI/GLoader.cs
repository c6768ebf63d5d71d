// Replacement for the FairyGUI UI library (not available from any registry): image loader and texture wrapper. Draws nothing.
using UnityEngine;

namespace FairyGUI
{
    public class NTexture
    {
        public Texture nativeTexture;
        public NTexture(Texture texture) { nativeTexture = texture; }
    }

    /// <summary>
    /// Models only url and texture. FairyGUI's GLoader also handles fill, alignment and auto
    /// sizing, which this stub lacks.
    /// </summary>
    public class GLoader : GObject
    {
        string _url;
        NTexture _external;
        public NTexture texture;

        public string url
        {
            get => _url;
            set
            {
                if (value == _url) return;
                if (_external != null) { FreeExternal(_external); _external = null; }
                _url = value;
                texture = null;
                if (string.IsNullOrEmpty(value)) return;
                if (value.StartsWith("ui://")) texture = new NTexture(new Texture2D(1, 1)); // package image: blank placeholder
                else LoadExternal();
            }
        }

        protected virtual void LoadExternal()
        {
            var t = Resources.Load<Texture2D>(url);
            if (t != null) onExternalLoadSuccess(new NTexture(t)); else onExternalLoadFailed();
        }

        protected virtual void FreeExternal(NTexture texture) { }

        public void onExternalLoadSuccess(NTexture texture) { this.texture = _external = texture; }
        public void onExternalLoadFailed() { texture = null; }
    }
}
