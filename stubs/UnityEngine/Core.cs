// Stand-in for Unity's object model (UnityEngine.Object, GameObject, Component, Transform,
// MonoBehaviour, Time, Debug): Unity is an engine and is not rebuilt. Only the members the game
// calls, with Unity's documented behaviour: a destroyed Object equals null, Destroy happens at the
// end of the frame, MonoBehaviour messages (Awake, OnEnable, Start, Update, LateUpdate, OnDisable,
// OnDestroy, OnTriggerEnter/Exit) are found by name and sent by the frame driver.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum Space { World, Self }

    public partial class Object
    {
        static int nextId = 1;
        internal bool destroyed;
        readonly int id = nextId++;
        public virtual string name { get; set; } = "";

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object o) => o is Object u ? this == u : (o == null && IsNull(this));
        public override int GetHashCode() => id;
        public override string ToString() => name;

        public static void Destroy(Object obj) { if (!IsNull(obj)) PlayerLoop.FrameDriver.DestroyLater(obj, 0); }
        public static void Destroy(Object obj, float t) { if (!IsNull(obj)) PlayerLoop.FrameDriver.DestroyLater(obj, t); }
        internal virtual void DestroyNow() { destroyed = true; }

        public static T Instantiate<T>(T original) where T : Object => (T)CloneObject(original, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)CloneObject(original, parent);
        static Object CloneObject(Object original, Transform parent)
        {
            if (original is GameObject go) return go.Clone(parent);
            if (original is Component c) return c.gameObject.Clone(parent).GetComponent(c.GetType());
            return (Object)original.MemberwiseClone();
        }
    }

    public partial class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfFlag = true;
        internal bool isAsset;
        internal View.Node viewNode;
        public string tag { get; set; } = "Untagged";
        public Transform transform { get; private set; }
        public GameObject gameObject => this;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }
        internal GameObject(string name, bool asset)
        {
            this.name = name;
            isAsset = asset;
            // Every object gets a RectTransform here, so casts to RectTransform always succeed; in
            // Unity a plain GameObject has a Transform that is not a RectTransform.
            transform = new RectTransform();
            transform.Attach(this);
            components.Add(transform);
            if (!asset) PlayerLoop.FrameDriver.roots.Add(this);
        }

        public bool activeSelf => activeSelfFlag;
        public bool activeInHierarchy => !destroyed && activeSelfFlag && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        internal bool InScene
        {
            get { var t = transform; while (t.parent != null) t = t.parent; return !t.gameObject.isAsset; }
        }

        public void SetActive(bool value)
        {
            if (activeSelfFlag == value) return;
            bool was = activeInHierarchy;
            activeSelfFlag = value;
            bool now = activeInHierarchy;
            if (was != now && InScene) PlayerLoop.FrameDriver.ActiveChanged(this, now);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type)) return transform;
            var c = (Component)Activator.CreateInstance(type, true);
            c.Attach(this);
            components.Add(c);
            if (InScene && activeInHierarchy) PlayerLoop.FrameDriver.Awaken(c);
            return c;
        }
        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type)
        {
            foreach (var c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T[] GetComponents<T>() => components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray();
        public T GetComponentInChildren<T>() => transform.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => transform.GetComponentsInChildren<T>(includeInactive);

        /// <summary>Finds an active object by name, or by path from a root when the name holds '/'.</summary>
        public static GameObject Find(string name)
        {
            if (name.Contains('/'))
            {
                var parts = name.TrimStart('/').Split('/', 2);
                foreach (var r in PlayerLoop.FrameDriver.roots)
                    if (r.name == parts[0] && r.activeInHierarchy)
                    {
                        var t = parts.Length == 1 ? r.transform : r.transform.Find(parts[1]);
                        if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                    }
                return null;
            }
            foreach (var g in AllInScene()) if (g.name == name && g.activeInHierarchy) return g;
            return null;
        }
        internal static IEnumerable<GameObject> AllInScene()
        {
            foreach (var r in PlayerLoop.FrameDriver.roots.ToArray())
                foreach (var g in r.transform.SelfAndDescendants()) yield return g.gameObject;
        }

        internal GameObject Clone(Transform parent)
        {
            GameObject copy;
            if (viewNode != null) copy = View.Build(viewNode, false, name);
            else
            {
                copy = new GameObject(name);
                copy.activeSelfFlag = false;
                CopyInto(copy);
            }
            copy.name = name + "(Clone)";
            if (parent != null) copy.transform.SetParent(parent, false);
            copy.activeSelfFlag = false;
            copy.SetActiveOnCreate(activeSelfFlag);
            return copy;
        }
        internal void SetActiveOnCreate(bool active)
        {
            activeSelfFlag = false;
            if (active) SetActive(true);
        }
        void CopyInto(GameObject copy)
        {
            copy.tag = tag;
            var t = (RectTransform)transform; var ct = (RectTransform)copy.transform;
            ct.localPosition = t.localPosition; ct.localRotation = t.localRotation; ct.localScale = t.localScale;
            ct.anchoredPosition = t.anchoredPosition; ct.sizeDelta = t.sizeDelta;
            foreach (var c in components)
            {
                if (c is Transform || c.destroyed) continue;
                // Each copied component is a fresh instance with default field values, unlike
                // Unity's Instantiate, which copies each component's serialized fields; only the
                // tag, the transform values and the enabled flags carry over on this path.
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.Attach(copy);
                copy.components.Add(n);
                if (c is Behaviour b) ((Behaviour)n).enabledFlag = b.enabledFlag;
            }
            foreach (var child in t.children)
            {
                var cg = new GameObject(child.name);
                PlayerLoop.FrameDriver.roots.Remove(cg);
                cg.activeSelfFlag = child.gameObject.activeSelfFlag;
                cg.transform.parent_ = ct; ct.children.Add(cg.transform);
                child.gameObject.CopyInto(cg);
            }
        }

        internal override void DestroyNow()
        {
            if (destroyed) return;
            if (InScene && activeInHierarchy) PlayerLoop.FrameDriver.ActiveChanged(this, false);
            foreach (var child in transform.children.ToArray()) child.gameObject.DestroyNow();
            foreach (var c in components.ToArray()) { PlayerLoop.FrameDriver.Send(c, "OnDestroy"); c.destroyed = true; }
            if (transform.parent != null) transform.parent.children.Remove(transform);
            PlayerLoop.FrameDriver.roots.Remove(this);
            destroyed = true;
        }
    }

    public partial class Component : Object
    {
        GameObject go;
        internal void Attach(GameObject g) { go = g; }
        public GameObject gameObject => go;
        public Transform transform => go?.transform;
        public override string name { get => go.name; set => go.name = value; }
        public string tag { get => go.tag; set => go.tag = value; }
        public T GetComponent<T>() => go.GetComponent<T>();
        public Component GetComponent(Type t) => go.GetComponent(t);
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>() => transform.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => transform.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent) { var c = t.gameObject.GetComponent<T>(); if (c != null) return c; }
            return default;
        }
        internal override void DestroyNow()
        {
            if (destroyed) return;
            // Destroying a Transform destroys its whole GameObject here; Unity refuses to destroy
            // a Transform component and logs an error instead.
            if (this is Transform) { go.DestroyNow(); return; }
            if (this is Behaviour b && b.isActiveAndEnabled) PlayerLoop.FrameDriver.Send(this, "OnDisable");
            PlayerLoop.FrameDriver.Send(this, "OnDestroy");
            go.components.Remove(this);
            destroyed = true;
        }
    }

    public partial class Behaviour : Component
    {
        internal bool enabledFlag = true;
        public bool enabled
        {
            get => enabledFlag;
            set
            {
                if (enabledFlag == value) return;
                enabledFlag = value;
                if (gameObject.InScene && gameObject.activeInHierarchy) PlayerLoop.FrameDriver.EnabledChanged(this, value);
            }
        }
        public bool isActiveAndEnabled => enabledFlag && gameObject != null && gameObject.activeInHierarchy;
    }

    public partial class MonoBehaviour : Behaviour
    {
        public static void print(object message) => Debug.Log(message);
    }

    public partial class Transform : Component, IEnumerable
    {
        internal Transform parent_;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent { get => parent_; set => SetParent(value, true); }
        public int childCount => children.Count;
        public Transform GetChild(int i) => children[i];
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
        public int GetSiblingIndex() => parent_ == null ? 0 : parent_.children.IndexOf(this);

        public Vector3 lossyScale => parent_ == null ? localScale : Vector3.Scale(parent_.lossyScale, localScale);
        public Vector3 position
        {
            get => parent_ == null ? localPosition : parent_.TransformPoint(localPosition);
            set => localPosition = parent_ == null ? value : parent_.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => parent_ == null ? localRotation : parent_.rotation * localRotation;
            set => localRotation = parent_ == null ? value : Quaternion.Inverse(parent_.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
        public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;

        public Vector3 TransformPoint(Vector3 p) => rotation * Vector3.Scale(lossyScale, p) + position;
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var s = lossyScale; var l = Quaternion.Inverse(rotation) * (p - position);
            return new Vector3(s.x == 0 ? 0 : l.x / s.x, s.y == 0 ? 0 : l.y / s.y, s.z == 0 ? 0 : l.z / s.z);
        }
        public Vector3 TransformDirection(Vector3 d) => rotation * d;

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == parent_) return;
            Vector3 pos = position; Quaternion rot = rotation; Vector3 sc = lossyScale;
            bool wasActive = gameObject.InScene && gameObject.activeInHierarchy;
            if (parent_ != null) parent_.children.Remove(this);
            else PlayerLoop.FrameDriver.roots.Remove(gameObject);
            parent_ = p;
            if (p != null) p.children.Add(this);
            else if (!gameObject.isAsset) PlayerLoop.FrameDriver.roots.Add(gameObject);
            if (worldPositionStays)
            {
                position = pos; rotation = rot;
                var ps = p == null ? Vector3.one : p.lossyScale;
                localScale = new Vector3(ps.x == 0 ? 0 : sc.x / ps.x, ps.y == 0 ? 0 : sc.y / ps.y, ps.z == 0 ? 0 : sc.z / ps.z);
            }
            bool nowActive = gameObject.InScene && gameObject.activeInHierarchy;
            if (wasActive != nowActive) PlayerLoop.FrameDriver.ActiveChanged(gameObject, nowActive);
        }

        /// <summary>Finds a descendant by a slash path, one child name per step (inactive ones too).</summary>
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (var part in path.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform next = null;
                foreach (var c in t.children) if (c.name == part) { next = c; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }

        public void LookAt(Transform target) => LookAt(target.position);
        public void LookAt(Vector3 worldPosition)
        {
            var d = worldPosition - position;
            if (d.sqrMagnitude > 1e-10f) rotation = Quaternion.LookRotation(d);
        }
        public void Translate(Vector3 translation) => Translate(translation, Space.Self);
        public void Translate(Vector3 translation, Space relativeTo) =>
            position += relativeTo == Space.World ? translation : TransformDirection(translation);
        public void Translate(float x, float y, float z, Space relativeTo = Space.Self) => Translate(new Vector3(x, y, z), relativeTo);

        internal IEnumerable<Transform> SelfAndDescendants()
        {
            yield return this;
            foreach (var c in children.ToArray())
                foreach (var d in c.SelfAndDescendants()) yield return d;
        }
        public new T GetComponentInChildren<T>()
        {
            foreach (var t in SelfAndDescendants())
                if (t.gameObject.activeInHierarchy) { var c = t.gameObject.GetComponent<T>(); if (c != null) return c; }
            return default;
        }
        public new T[] GetComponentsInChildren<T>(bool includeInactive = false) =>
            SelfAndDescendants().Where(t => includeInactive || t.gameObject.activeInHierarchy).SelectMany(t => t.gameObject.GetComponents<T>()).ToArray();
    }

    public partial class RectTransform : Transform
    {
        public Vector2 anchoredPosition { get; set; }
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
        public Vector3 anchoredPosition3D { get => new Vector3(anchoredPosition.x, anchoredPosition.y, localPosition.z); set { anchoredPosition = value; } }
        /// <summary>
        /// The rect is always sizeDelta centred on the origin; in Unity it follows the pivot and,
        /// for stretched anchors, the parent's size, so UIGameProp.CameraTexture gets the sizeDelta
        /// size here.
        /// </summary>
        public Rect rect => new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y);
    }

    public partial struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
        public Vector2 size => new Vector2(width, height);
    }

    public static partial class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float timeScale { get; set; } = 1;
    }

    /// <summary>Appends to the log file named by GAME_LOG; without it the log goes nowhere.</summary>
    public static partial class Debug
    {
        static void Write(string kind, object msg)
        {
            var line = kind + msg;
            var file = Environment.GetEnvironmentVariable("GAME_LOG");
            if (!string.IsNullOrEmpty(file)) System.IO.File.AppendAllText(file, line + Environment.NewLine);
        }
        public static void Log(object message) => Write("", message);
        public static void LogError(object message) => Write("Error: ", message);
        public static void LogException(Exception e) => Write("Exception: ", e);
    }

    public static partial class Screen
    {
        /// <summary>
        /// Fixed at 1920 by 1080, unlike Unity, which reports the current screen or window size.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
    }

    public enum KeyCode { B }
    public static partial class Input
    {
        /// <summary>
        /// Never reports a key press, unlike Unity, which returns true in the frame the key goes
        /// down.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) => false;
    }
}
