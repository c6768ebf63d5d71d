// Replacement for the FairyGUI UI library (not available from any registry): windows, the stage root, its ticking behaviour and timers. Draws nothing.
using System.Collections.Generic;
using UnityEngine;

namespace FairyGUI
{
    public interface IUISource
    {
        bool loaded { get; }
        void Load(UILoadCallback callback);
    }

    public class Window : GComponent
    {
        GComponent _contentPane;
        List<IUISource> _sources = new List<IUISource>();
        bool _inited;

        public GComponent contentPane
        {
            get => _contentPane;
            set
            {
                if (_contentPane != null) RemoveChild(_contentPane);
                _contentPane = value;
                if (value != null) AddChild(value);
            }
        }

        public void AddUISource(IUISource source) { _sources.Add(source); }
        public void Show() { GRoot.inst.ShowWindow(this); }
        public void Hide() { GRoot.inst.HideWindow(this); }
        protected virtual void OnInit() { }

        // Loads the sources not yet loaded (they load at once here), then runs OnInit once.
        internal void Prepare()
        {
            foreach (var s in _sources) if (!s.loaded) s.Load(() => { });
            if (!_inited) { _inited = true; OnInit(); }
        }
    }

    public class GRoot : GComponent
    {
        internal static GRoot _inst;

        public static GRoot inst
        {
            get
            {
                if (_inst == null)
                {
                    _inst = new GRoot { name = "GRoot" };
                    new GameObject("Stage").AddComponent<StageBehaviour>().root = _inst;
                }
                return _inst;
            }
        }

        public void ShowWindow(Window win) { win.Prepare(); AddChild(win); }
        public void HideWindow(Window win) { RemoveChild(win, false); }
    }

    // Ticks the timers and the movie clips once a frame for the GRoot it was made for.
    public class StageBehaviour : MonoBehaviour
    {
        internal GRoot root;

        void Update()
        {
            if (root != GRoot._inst) return;
            Timers.inst.Update(Time.deltaTime);
            GMovieClip.TickAll(Time.deltaTime);
        }
    }

    public class Timers
    {
        static Timers _inst;
        public static Timers inst => _inst ??= new Timers();

        class Item { public float interval, elapsed; public int repeat, count; public TimerCallback callback; }
        List<Item> _items = new List<Item>();

        public void Add(float interval, int repeat, TimerCallback callback)
        {
            Remove(callback);
            _items.Add(new Item { interval = interval, repeat = repeat, callback = callback });
        }

        public void Remove(TimerCallback callback) { _items.RemoveAll(t => t.callback.Equals(callback)); }

        internal void Update(float dt)
        {
            foreach (var t in _items.ToArray())
            {
                if (!_items.Contains(t)) continue;
                t.elapsed += dt;
                if (t.elapsed < t.interval) continue;
                t.elapsed = t.interval > 0 ? t.elapsed % t.interval : 0;
                if (t.repeat > 0 && ++t.count >= t.repeat) _items.Remove(t);
                t.callback(null);
            }
        }
    }
}
