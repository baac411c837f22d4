// Stand-in for the Unity engine's navigation, and a plain one: there is no baked mesh and no path
// finding. The "NavMesh" is the tops of the scene's static non-trigger colliders (not those of
// Rigidbodies, CharacterControllers or agents), found by a downward ray. A NavMeshAgent walks in a
// straight line at its speed toward its destination, through whatever stands in between, kept on
// the ground below it. Within its stopping distance, or when stopped, it brakes and comes to rest a
// little further on, as the engine's agent does.
using System;
using System.Collections.Generic;

namespace UnityEngine.AI
{
    public struct NavMeshHit
    {
        Vector3 m_Position;
        public Vector3 position { get { return m_Position; } set { m_Position = value; } }
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;

        /// <summary>The ground straight above or below sourcePosition, within maxDistance of it.</summary>
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = default(NavMeshHit);
            Vector3 p;
            if (!(maxDistance >= 0) || !Ground(sourcePosition + Vector3.up * maxDistance, 2 * maxDistance, out p)) return false;
            hit.position = p;
            return true;
        }

        /// <summary>The first walkable top face that a ray straight down from 'from' meets within depth.</summary>
        internal static bool Ground(Vector3 from, float depth, out Vector3 point)
        {
            point = from;
            float best = depth;
            bool found = false;
            Dictionary<Transform, bool> actors = new Dictionary<Transform, bool>();
            foreach (Collider c in Physics.s_Colliders)
            {
                if (c.isTrigger || !Physics.Live(c)) continue;
                float t;
                Vector3 n;
                if (!Physics.RayBox(from, Vector3.down, c.bounds, best, out t, out n) || (found && t >= best)) continue;
                if (!Walkable(c, actors)) continue;
                best = t;
                found = true;
                point = from + Vector3.down * t;
            }
            return found;
        }

        /// <summary>Static ground: not part of a Rigidbody, a CharacterController's object or an agent.</summary>
        static bool Walkable(Collider c, Dictionary<Transform, bool> actors)
        {
            if (c is CharacterController || c.attachedRigidbody != null || c.GetComponentInParent<NavMeshAgent>() != null) return false;
            Transform root = c.transform.root;
            bool actor;
            if (!actors.TryGetValue(root, out actor))
                actors[root] = actor = root.GetComponent<CharacterController>() != null || root.GetComponent<NavMeshAgent>() != null;
            return !actor;
        }
    }

    public class NavMeshAgent : Behaviour, IEngineTick
    {
        public float speed = 3.5f;
        public float angularSpeed = 120f;
        public float stoppingDistance;
        [NonSerialized] Vector3 m_Destination;
        [NonSerialized] bool m_HasPath, m_IsStopped;
        /// <summary>The speed the agent moves at now; it falls at Braking once the agent stops.</summary>
        [NonSerialized] float m_Velocity;

        /// <summary>How high the agent steps up, and how far it may drop, to keep on the ground.</summary>
        const float StepHeight = 0.5f, MaxDrop = 50f;
        /// <summary>Closer than this to its destination the agent has arrived and its path ends.</summary>
        const float Arrived = 0.01f;
        /// <summary>How fast a stopping agent slows down, in m/s², the engine's default acceleration.</summary>
        const float Braking = 8f;

        public bool isOnNavMesh { get { return isActiveAndEnabled; } }
        public bool pathPending { get { return false; } }
        public bool hasPath { get { return m_HasPath; } }

        /// <summary>Sets the destination, put on the ground below the target when there is ground.</summary>
        public bool SetDestination(Vector3 target)
        {
            if (!isOnNavMesh)
            {
                Debug.LogError("\"SetDestination\" can only be called on an active agent that has been placed on a NavMesh.");
                return false;
            }
            Vector3 g;
            if (NavMesh.Ground(target + Vector3.up * StepHeight, StepHeight + MaxDrop, out g)) target = g;
            m_Destination = target;
            m_HasPath = true;
            return true;
        }

        /// <summary>The distance left to the destination, measured along the ground; 0 without a path.</summary>
        public float remainingDistance { get { return m_HasPath ? Flat(m_Destination - transform.position).magnitude : 0f; } }

        /// <summary>The path is one straight line, so its next corner is the destination.</summary>
        public Vector3 steeringTarget { get { return m_HasPath ? m_Destination : transform.position; } }

        [Obsolete] public void Stop() { m_IsStopped = true; }
        [Obsolete] public void Resume() { m_IsStopped = false; }

        public bool Warp(Vector3 newPosition)
        {
            Vector3 g;
            if (NavMesh.Ground(newPosition + Vector3.up * StepHeight, StepHeight + MaxDrop, out g)) newPosition = g;
            transform.position = newPosition;
            m_HasPath = false;
            m_Velocity = 0;
            return true;
        }

        static Vector3 Flat(Vector3 v) { v.y = 0; return v; }

        internal override void OnEngineDisable() { m_HasPath = false; m_Velocity = 0; }

        void IEngineTick.Tick(float dt)
        {
            Transform t = transform;
            Vector3 from = t.position, pos = from;
            if (!m_HasPath) m_Velocity = 0;
            else
            {
                Vector3 to = Flat(m_Destination - pos);
                float dist = to.magnitude;
                if (!m_IsStopped && dist > stoppingDistance) m_Velocity = speed;
                else m_Velocity = Math.Max(0, m_Velocity - Braking * dt);
                if (m_Velocity > 0 && dist > Arrived)
                {
                    Vector3 dir = to / dist;
                    pos += dir * Math.Min(m_Velocity * dt, dist);
                    if (angularSpeed > 0)
                        t.rotation = Quaternion.RotateTowards(t.rotation, Quaternion.LookRotation(dir), angularSpeed * dt);
                }
                if (Flat(m_Destination - pos).magnitude <= Arrived) m_HasPath = false;
            }
            Vector3 g;
            if (NavMesh.Ground(pos + Vector3.up * StepHeight, StepHeight + MaxDrop, out g)) pos.y = g.y;
            if (pos != from) t.position = pos;
        }
    }
}
