// Replacement for the FairyGUI UI library (not available from any registry): frame-counting movie clip, 30 frames/s. Draws nothing.
using System.Collections.Generic;

namespace FairyGUI
{
    public class GMovieClip : GObject
    {
        static List<GMovieClip> _live; // every clip not yet disposed
        internal static List<GMovieClip> live => _live ??= new List<GMovieClip>();

        public int frames = 1;
        public int frame;
        public bool playing = true;
        int _start, _end = -1, _times, _endAt = -1, _round;
        double _acc;
        EventListener _onPlayEnd;

        public EventListener onPlayEnd => _onPlayEnd ??= new EventListener(this);

        public GMovieClip() { live.Add(this); }

        public void SetPlaySettings(int start, int end, int times, int endAt)
        {
            _start = start; _end = end; _times = times; _endAt = endAt;
            frame = start; _round = 0; _acc = 0; playing = true;
        }

        /// <summary>
        /// Clips advance only when TickAll is called, at a fixed 1/30 s per frame. FairyGUI
        /// advances clips itself, using frame intervals from the package.
        /// </summary>
        internal static void TickAll(float dt)
        {
            foreach (var c in live.ToArray()) if (!c.isDisposed) c.Advance(dt);
        }

        void Advance(float dt)
        {
            if (!playing) return;
            _acc += dt;
            while (playing && _acc >= 1 / 30.0 - 1e-6)
            {
                _acc -= 1 / 30.0;
                int end = _end < 0 || _end >= frames ? frames - 1 : _end;
                if (++frame <= end) continue;
                if (_times > 0 && ++_round >= _times)
                {
                    playing = false;
                    frame = _endAt < 0 ? end : _endAt;
                    _acc = 0;
                    onPlayEnd.Call();
                    return;
                }
                frame = _start;
            }
        }

        public override void Dispose()
        {
            live.Remove(this);
            base.Dispose();
        }
    }
}
