// Stand-in for DOTween (DG.Tweening), a tweening library not to be had here: sequences of
// intervals and callbacks, and the transform move the game calls, run over the frames the frame
// driver steps (scaled time, as DOTween's default).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { OutQuad, InExpo }

    public abstract partial class Tween
    {
        internal float elapsed;
        internal bool killed;
        internal Ease ease = Ease.OutQuad;
        internal abstract float Duration();
        /// <summary>Moves the tween to time t (seconds from its start).</summary>
        internal abstract void Goto(float t);
        /// <summary>Runs the tween by dt seconds; false once it has ended.</summary>
        internal bool Advance(float dt)
        {
            if (killed) return false;
            elapsed = Math.Min(elapsed + dt, Duration());
            Goto(elapsed);
            return !killed && elapsed < Duration();
        }
    }

    public partial class Tweener : Tween
    {
        readonly float duration;
        readonly Action<float> apply;
        readonly Action capture;
        bool captured;
        internal Tweener(float duration, Action capture, Action<float> apply) { this.duration = duration; this.capture = capture; this.apply = apply; }
        internal override float Duration() => duration;
        internal override void Goto(float t)
        {
            if (!captured) { captured = true; capture(); }
            float k = duration <= 0 ? 1 : t / duration;
            apply(ease == Ease.InExpo ? (k <= 0 ? 0 : (float)Math.Pow(2, 10 * k - 10)) : 1 - (1 - k) * (1 - k));
        }
    }

    public partial class Sequence : Tween
    {
        readonly List<(float at, TweenCallback callback)> callbacks = new List<(float, TweenCallback)>();
        float end;
        int fired;
        internal override float Duration() => end;
        public Sequence AppendInterval(float interval) { end += interval; return this; }
        public Sequence AppendCallback(TweenCallback cb) { callbacks.Add((end, cb)); return this; }
        internal override void Goto(float t)
        {
            while (fired < callbacks.Count && callbacks[fired].at <= t && !killed) callbacks[fired++].callback();
        }
    }

    public static partial class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
    }

    public static partial class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 from = Vector3.zero;
            var t = new Tweener(duration, () => from = target.position, k => { if (target) target.position = from + (endValue - from) * k; });
            DOTween.running.Add(t);
            return t;
        }
    }

    public static partial class DOTween
    {
        internal static readonly List<Tween> running = new List<Tween>();
        public static Sequence Sequence() { var s = new Sequence(); running.Add(s); return s; }
        /// <summary>Ends every running tween, as a new scene does.</summary>
        public static void KillAll()
        {
            foreach (var t in running) t.killed = true;
            running.Clear();
        }
        /// <summary>Runs the live tweens by dt seconds; called by the frame driver each frame.</summary>
        public static void Tick(float dt)
        {
            foreach (var t in running.ToArray())
                if (!t.Advance(dt)) running.Remove(t);
        }
    }
}

namespace DG.Tweening.Core { internal static class CoreNamespace { } }
namespace DG.Tweening.Plugins.Options { internal static class OptionsNamespace { } }
