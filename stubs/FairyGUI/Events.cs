// Replacement for the FairyGUI UI library (not available from any registry): delegates and click/play-end events. Draws nothing.
using System;
using System.Collections.Generic;

namespace FairyGUI
{
    public delegate void EventCallback0();
    public delegate void EventCallback1(EventContext context);
    public delegate void ListItemRenderer(int index, GObject item);
    public delegate void TimerCallback(object param);
    public delegate void UILoadCallback();

    /// <summary>
    /// Only sender is carried here, whereas FairyGUI's EventContext also has members such as type
    /// and data.
    /// </summary>
    public class EventContext
    {
        public object sender;
    }

    public class EventListener
    {
        GObject _owner;
        List<Delegate> _list = new List<Delegate>();

        public EventListener(GObject owner) { _owner = owner; }

        public void Add(EventCallback0 cb) { Put(cb); }
        public void Add(EventCallback1 cb) { Put(cb); }
        public void Remove(EventCallback0 cb) { _list.Remove(cb); }
        public void Remove(EventCallback1 cb) { _list.Remove(cb); }

        void Put(Delegate d) { if (d != null && !_list.Contains(d)) _list.Add(d); }

        public void Call()
        {
            var ctx = new EventContext { sender = _owner };
            foreach (var d in _list.ToArray())
            {
                if (!_list.Contains(d)) continue; // removed by an earlier callback
                if (d is EventCallback0 a) a(); else ((EventCallback1)d)(ctx);
            }
        }
    }
}
