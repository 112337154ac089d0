// Stand-in for Unity's navigation (UnityEngine.AI.NavMeshAgent) and for the NavMeshComponents
// sample's NavMeshSourceTag: no navigation mesh is baked; an enabled agent walks straight
// toward its destination at its speed, turning to face where it goes, and drops its path when
// it is disabled or its object deactivated.
using UnityEngine;

namespace UnityEngine.AI
{
    public partial class NavMeshAgent : Behaviour
    {
        Vector3 dest;
        bool hasDest;
        public float speed { get; set; } = 3.5f;
        public float radius { get; set; } = 0.5f;
        public Vector3 destination { get => hasDest ? dest : transform.position; set { dest = value; hasDest = true; } }
        static Vector3 Flat(Vector3 v) => new Vector3(v.x, 0, v.z);
        internal override void EngineDisable() => hasDest = false;

        internal void Move(float dt)
        {
            if (!hasDest) return;
            var pos = transform.position;
            var to = Flat(dest) - Flat(pos);
            float dist = to.magnitude;
            if (dist <= 0.01f) return;
            var dir = to / dist;
            transform.position = pos + dir * Mathf.Min(speed * dt, dist);
            transform.rotation = Quaternion.LookRotation(dir);
        }
    }
}

/// <summary>Marks an object as a navigation-mesh source (an obstacle); a plain component here.</summary>
public partial class NavMeshSourceTag : MonoBehaviour { }
