// Stand-in for DOTween (DG.Tweening), a tweening library not to be had here: sequences of
// intervals, callbacks and tweens, and the transform tweens the game calls, interpolated over the
// frames the frame driver steps (scaled time, as DOTween's default).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Unset, Linear, InQuad, OutQuad, InOutQuad, InExpo, OutExpo, InOutExpo }

    public abstract partial class Tween
    {
        internal float elapsed;
        internal bool killed, completed;
        internal Ease ease = Ease.OutQuad;
        TweenCallback onComplete;
        public abstract float Duration();
        /// <summary>Moves the tween to time t (seconds from its start).</summary>
        internal abstract void Goto(float t);
        internal bool Advance(float dt)
        {
            if (killed || completed) return false;
            elapsed = Math.Min(elapsed + dt, Duration());
            Goto(elapsed);
            if (killed) return false;
            if (elapsed >= Duration()) { completed = true; onComplete?.Invoke(); return false; }
            return true;
        }
        public void Kill(bool complete = false) { if (complete && !completed) { Goto(Duration()); completed = true; onComplete?.Invoke(); } killed = true; }
        public bool IsActive() => !killed && !completed;
        internal T OnCompleteSet<T>(TweenCallback cb) where T : Tween { onComplete = cb; return (T)this; }
        internal static float Eased(Ease e, float t)
        {
            switch (e)
            {
                case Ease.Linear: return t;
                case Ease.InQuad: return t * t;
                case Ease.InOutQuad: return t < 0.5f ? 2 * t * t : 1 - (float)Math.Pow(-2 * t + 2, 2) / 2;
                case Ease.InExpo: return t <= 0 ? 0 : (float)Math.Pow(2, 10 * t - 10);
                case Ease.OutExpo: return t >= 1 ? 1 : 1 - (float)Math.Pow(2, -10 * t);
                case Ease.InOutExpo: return t <= 0 ? 0 : t >= 1 ? 1 : t < 0.5f ? (float)Math.Pow(2, 20 * t - 10) / 2 : (2 - (float)Math.Pow(2, -20 * t + 10)) / 2;
                default: return 1 - (1 - t) * (1 - t);
            }
        }
    }

    public partial class Tweener : Tween
    {
        readonly float duration;
        readonly Action<float> apply;
        readonly Action capture;
        bool captured;
        internal Tweener(float duration, Action capture, Action<float> apply) { this.duration = duration; this.capture = capture; this.apply = apply; }
        public override float Duration() => duration;
        internal override void Goto(float t)
        {
            if (!captured) { captured = true; capture(); }
            apply(duration <= 0 ? 1 : Eased(ease, t / duration));
        }
    }

    public partial class Sequence : Tween
    {
        readonly List<(float at, Tween tween, TweenCallback callback)> items = new List<(float, Tween, TweenCallback)>();
        float end;
        readonly HashSet<int> fired = new HashSet<int>();
        public override float Duration() => end;
        public Sequence Append(Tween t) { DOTween.Detach(t); items.Add((end, t, null)); end += t.Duration(); return this; }
        public Sequence Insert(float at, Tween t) { DOTween.Detach(t); items.Add((at, t, null)); end = Math.Max(end, at + t.Duration()); return this; }
        public Sequence Join(Tween t) { float at = items.Count > 0 ? items[items.Count - 1].at : 0; return Insert(at, t); }
        public Sequence AppendInterval(float interval) { end += interval; return this; }
        public Sequence AppendCallback(TweenCallback cb) { items.Add((end, null, cb)); return this; }
        internal override void Goto(float t)
        {
            for (int i = 0; i < items.Count && !killed; i++)
            {
                var (at, tween, cb) = items[i];
                if (t < at || (cb != null && fired.Contains(i))) continue;
                if (cb != null) { fired.Add(i); cb(); }
                else if (!tween.killed) { tween.Goto(Math.Min(t - at, tween.Duration())); }
            }
        }
    }

    public static partial class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween => t.OnCompleteSet<T>(action);
    }

    public static partial class ShortcutExtensions
    {
        static Tweener Add(Tweener t) { DOTween.Add(t); return t; }
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 from = Vector3.zero;
            return Add(new Tweener(duration, () => from = target.position, k => { if (target) target.position = from + (endValue - from) * k; }));
        }
        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 from = Vector3.zero;
            return Add(new Tweener(duration, () => from = target.localPosition, k => { if (target) target.localPosition = from + (endValue - from) * k; }));
        }
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 from = Vector3.zero;
            return Add(new Tweener(duration, () => from = target.localScale, k => { if (target) target.localScale = from + (endValue - from) * k; }));
        }
        public static Tweener DOScale(this Transform target, float endValue, float duration) => target.DOScale(new Vector3(endValue, endValue, endValue), duration);
    }

    public static partial class DOTween
    {
        static readonly List<Tween> running = new List<Tween>();
        public static Sequence Sequence() { var s = new Sequence(); running.Add(s); return s; }
        internal static void Add(Tween t) => running.Add(t);
        internal static void Detach(Tween t) => running.Remove(t);
        public static int KillAll(bool complete = false)
        {
            int n = running.Count;
            foreach (var t in running.ToArray()) t.Kill(complete);
            running.Clear();
            return n;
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
