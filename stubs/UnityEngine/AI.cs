// Stand-in for Unity's navigation (UnityEngine.AI.NavMeshAgent) and for the NavMeshComponents
// sample's NavMeshSourceTag: no navigation mesh is baked; an enabled agent walks straight
// toward its destination at its speed, turning to face where it goes.
using UnityEngine;

namespace UnityEngine.AI
{
    public partial class NavMeshAgent : Behaviour
    {
        Vector3 dest;
        bool hasDest;
        public float speed { get; set; } = 3.5f;
        public float radius { get; set; } = 0.5f;
        public float angularSpeed { get; set; } = 120;
        public float acceleration { get; set; } = 8;
        public float stoppingDistance { get; set; }
        public bool updateRotation { get; set; } = true;
        public bool isStopped { get; set; }
        public Vector3 velocity { get; private set; }
        public bool hasPath => hasDest;
        public Vector3 destination { get => hasDest ? dest : transform.position; set { dest = value; hasDest = true; } }
        public bool SetDestination(Vector3 target) { destination = target; return true; }
        public void ResetPath() => hasDest = false;
        public bool Warp(Vector3 p) { transform.position = p; hasDest = false; return true; }
        public float remainingDistance => hasDest ? Vector3.Distance(Flat(transform.position), Flat(dest)) : 0;
        static Vector3 Flat(Vector3 v) => new Vector3(v.x, 0, v.z);

        internal void Move(float dt)
        {
            velocity = Vector3.zero;
            if (!hasDest || isStopped) return;
            var pos = transform.position;
            var to = Flat(dest) - Flat(pos);
            float dist = to.magnitude;
            if (dist <= Mathf.Max(stoppingDistance, 0.01f)) return;
            float step = Mathf.Min(speed * dt, dist - stoppingDistance);
            var dir = to / dist;
            transform.position = pos + dir * step;
            velocity = dt > 0 ? dir * (step / dt) : Vector3.zero;
            if (updateRotation) transform.rotation = Quaternion.LookRotation(dir);
        }
    }
}

/// <summary>Marks an object as a navigation-mesh source (an obstacle); a plain component here.</summary>
public partial class NavMeshSourceTag : MonoBehaviour { }
