// Stand-in for Unity's player loop: the frame driver the host steps in place of the Unity player.
// Each step advances Time, sends Start once, then Update, moves NavMeshAgents, runs Animator state
// behaviours and trigger messages, sends LateUpdate, runs the tweens and finishes due destroys.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.PlayerLoop
{
    public static partial class FrameDriver
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        static readonly HashSet<Component> awoken = new HashSet<Component>();
        static readonly HashSet<Component> started = new HashSet<Component>();
        static readonly List<(Object obj, float at)> destroys = new List<(Object, float)>();
        static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Exceptions thrown by game code inside a message, as Unity would log them.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();

        /// <summary>Root objects of the scene, in creation order.</summary>
        public static IReadOnlyList<GameObject> Roots => roots;

        public static void Steps(int frames, float dt = 1f / 30)
        {
            for (int i = 0; i < frames; i++) Step(dt);
        }

        public static void Step(float dt = 1f / 30)
        {
            Time.unscaledTime += dt;
            Time.deltaTime = dt * Time.timeScale;
            Time.time += Time.deltaTime;

            var live = ActiveBehaviours();
            foreach (var b in live)
                if (awoken.Contains(b) && !started.Contains(b) && b.isActiveAndEnabled) { started.Add(b); Send(b, "Start"); }
            // Only Start, Update and LateUpdate are sent each frame; FixedUpdate is never sent,
            // unlike Unity, which calls it on a fixed time step.
            foreach (var b in live) if (b is MonoBehaviour && b.isActiveAndEnabled) Send(b, "Update");
            foreach (var b in ActiveBehaviours())
            {
                if (!b.isActiveAndEnabled) continue;
                if (b is AI.NavMeshAgent agent) Guard(() => agent.Move(Time.deltaTime));
                else if (b is Animator anim) Guard(anim.UpdateStates);
            }
            // Trigger messages run once per frame, after Update and the agent and Animator steps,
            // and OnTriggerStay is never sent. Pairs come from any two enabled colliders, with no
            // Rigidbody check here. Unity runs triggers in its physics step ahead of Update and
            // sends OnTriggerStay while a pair keeps touching.
            Triggers();
            foreach (var b in ActiveBehaviours()) if (b is MonoBehaviour && b.isActiveAndEnabled) Send(b, "LateUpdate");
            Guard(() => DG.Tweening.DOTween.Tick(Time.deltaTime));
            FinishDestroys(false);
        }

        /// <summary>Wipes the scene, the time, the tweens and the loaded resources (a new player session).</summary>
        public static void Reset()
        {
            foreach (var r in roots.ToArray()) r.DestroyNow();
            roots.Clear(); awoken.Clear(); started.Clear(); destroys.Clear(); touching.Clear(); Errors.Clear();
            Time.time = Time.deltaTime = Time.unscaledTime = 0;
            Time.timeScale = 1;
            DG.Tweening.DOTween.KillAll();
            Resources.ClearCache();
        }

        static List<Behaviour> ActiveBehaviours()
        {
            var list = new List<Behaviour>();
            foreach (var r in roots.ToArray())
                foreach (var t in r.transform.SelfAndDescendants())
                    if (t.gameObject.activeInHierarchy)
                        foreach (var c in t.gameObject.components.ToArray())
                            if (c is Behaviour b && !b.destroyed) list.Add(b);
            return list;
        }

        internal static void DestroyLater(Object obj, float delay)
        {
            destroys.Add((obj, Time.time + delay));
        }

        static void FinishDestroys(bool all)
        {
            var due = destroys.Where(d => all || d.at <= Time.time).ToList();
            foreach (var d in due) { destroys.Remove(d); Guard(d.obj.DestroyNow); }
        }

        internal static void Awaken(Component c)
        {
            if (!(c is Behaviour b) || awoken.Contains(c)) return;
            awoken.Add(c);
            Send(c, "Awake");
            if (b.enabledFlag && !b.destroyed && b.gameObject.activeInHierarchy) Enable(b);
        }

        static void Enable(Behaviour b)
        {
            b.EngineEnable();
            Send(b, "OnEnable");
        }

        static void Disable(Behaviour b)
        {
            Send(b, "OnDisable");
            b.EngineDisable();
        }

        internal static void ActiveChanged(GameObject g, bool active)
        {
            foreach (var t in g.transform.SelfAndDescendants().ToList())
            {
                // Objects below an inactive child do not change.
                if (t != g.transform && !t.gameObject.activeSelf) continue;
                if (active && !t.gameObject.activeInHierarchy) continue;
                foreach (var c in t.gameObject.components.ToArray())
                {
                    if (!(c is Behaviour b) || b.destroyed) continue;
                    if (active) { if (!awoken.Contains(c)) Awaken(c); else if (b.enabledFlag) Enable(b); }
                    else if (awoken.Contains(c) && b.enabledFlag) Disable(b);
                }
            }
            if (!active) foreach (var pair in touching.Where(p => p.Item1.gameObject.transform.IsBelow(g.transform) || p.Item2.gameObject.transform.IsBelow(g.transform)).ToList())
                    touching.Remove(pair);
        }

        internal static void EnabledChanged(Behaviour b, bool enabled)
        {
            if (!awoken.Contains(b)) { if (enabled) Awaken(b); return; }
            if (enabled) Enable(b); else Disable(b);
        }

        static void Triggers()
        {
            var cols = new List<Collider>();
            foreach (var r in roots.ToArray())
                foreach (var t in r.transform.SelfAndDescendants())
                    if (t.gameObject.activeInHierarchy)
                        foreach (var c in t.gameObject.components)
                            if (c is Collider col && col.enabled && !col.destroyed) cols.Add(col);
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                    if (cols[i].Overlaps(cols[j])) now.Add((cols[i], cols[j]));
            foreach (var p in now)
                if (!touching.Contains(p)) { Trigger(p.Item1, p.Item2, "OnTriggerEnter"); Trigger(p.Item2, p.Item1, "OnTriggerEnter"); }
            foreach (var p in touching)
                if (!now.Contains(p) && p.Item1 && p.Item2) { Trigger(p.Item1, p.Item2, "OnTriggerExit"); Trigger(p.Item2, p.Item1, "OnTriggerExit"); }
            touching.Clear();
            touching.UnionWith(now);
        }

        static void Trigger(Collider self, Collider other, string message)
        {
            if (!self) return;
            foreach (var c in self.gameObject.components.ToArray())
                if (c is MonoBehaviour m && m.isActiveAndEnabled) Send(m, message, other);
        }

        internal static void Send(GameObject g, string method, object arg)
        {
            foreach (var c in g.components.ToArray()) if (c is MonoBehaviour) Send(c, method, arg);
        }

        /// <summary>Calls a message method found by name (private ones too), as Unity does.</summary>
        internal static void Send(Component c, string method, object arg = null)
        {
            var type = c.GetType();
            if (!methods.TryGetValue((type, method), out var m))
            {
                for (var t = type; t != null && m == null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == method && x.GetParameters().Length <= 1);
                methods[(type, method)] = m;
            }
            if (m == null) return;
            var args = m.GetParameters().Length == 0 ? null : new[] { arg };
            Guard(() => m.Invoke(c, args));
        }

        /// <summary>
        /// Beyond Debug.LogException, each caught exception is also kept in Errors and written to
        /// standard error, with its stack trace.
        /// </summary>
        static void Guard(Action a)
        {
            try { a(); }
            catch (Exception e)
            {
                if (e is TargetInvocationException t && t.InnerException != null) e = t.InnerException;
                Errors.Add(e);
                Debug.LogException(e);
                Console.Error.WriteLine("[game exception] " + e.GetType().Name + ": " + e.Message + Environment.NewLine + e.StackTrace);
            }
        }
    }
}

namespace UnityEngine
{
    public partial class Transform
    {
        internal bool IsBelow(Transform t)
        {
            for (var x = this; x != null; x = x.parent_) if (x == (object)t) return true;
            return false;
        }
    }

    public partial class Behaviour
    {
        internal virtual void EngineEnable() { }
        internal virtual void EngineDisable() { }
    }
}
