// Stand-in for Unity's engine components (Collider, Rigidbody, Renderer, Camera, Animator,
// StateMachineBehaviour, AudioSource): Unity is an engine and is not rebuilt. Nothing is drawn
// or heard. Colliders are boxes on the ground plane (half of the object's scale in x and z) that
// send OnTriggerEnter/Exit; an Animator keeps its parameters (reset when its object is
// deactivated) and calls its StateMachineBehaviours when "state" changes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public partial class ScriptableObject : Object { }

    public partial class Collider : Behaviour
    {
        internal bool Overlaps(Collider o)
        {
            Vector3 a = transform.position, b = o.transform.position;
            Vector3 sa = transform.lossyScale * 0.5f, sb = o.transform.lossyScale * 0.5f;
            return Mathf.Abs(a.x - b.x) <= Mathf.Abs(sa.x) + Mathf.Abs(sb.x) && Mathf.Abs(a.z - b.z) <= Mathf.Abs(sa.z) + Mathf.Abs(sb.z);
        }
    }


    public partial class Renderer : Behaviour
    {
        public Material material { get; set; } = new Material();
    }

    public partial class Camera : Behaviour
    {
        public RenderTexture targetTexture { get; set; }
        /// <summary>Top-down view: one world unit is 60 pixels around the ground point the camera looks at.</summary>
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var c = transform.position; var f = transform.forward;
            if (f.y < -1e-3f) c += f * (-c.y / f.y);
            return new Vector3((p.x - c.x) * 60 + Screen.width / 2f, (p.z - c.z) * 60 + Screen.height / 2f, Vector3.Distance(p, c));
        }
    }

    public partial struct AnimatorStateInfo
    {
        /// <summary>Clips are not played: every state lasts a placeholder second.</summary>
        public float length => 1f;
    }

    public abstract partial class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public partial class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        internal readonly List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();
        public float speed { get; set; } = 1;

        public void SetInteger(string name, int value)
        {
            bool changed = GetInteger(name) != value || !parameters.ContainsKey(name);
            parameters[name] = value;
            if (name == "state" && changed)
            {
                foreach (var b in behaviours.ToArray()) b.OnStateEnter(this, Info(), 0);
            }
        }
        public int GetInteger(string name) => parameters.TryGetValue(name, out var v) && v is int i ? i : 0;
        public void SetFloat(string name, float value) => parameters[name] = value;
        AnimatorStateInfo Info() => new AnimatorStateInfo();
        internal void UpdateStates()
        {
            foreach (var b in behaviours.ToArray()) b.OnStateUpdate(this, Info(), 0);
        }
        internal override void EngineDisable() => parameters.Clear();
    }

    public partial class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public bool mute { get; set; }
        public void Play() { }
        public void Stop() { }
    }
}
