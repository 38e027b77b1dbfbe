// Stand-in for UnityEngine.AI: a NavMeshAgent walks in a straight line to its destination at its speed, once a
// frame on Host.PhysicsStep (the whole world counts as navigation mesh); a NavMeshObstacle only marks its object.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        private static readonly HashSet<NavMeshAgent> Walking = new HashSet<NavMeshAgent>();
        [NonSerialized] private Vector3? _destination;
        [NonSerialized] private Vector3 _velocity;

        static NavMeshAgent()
        {
            Host.PhysicsStep += Step;
            Host.ResetStatics += Walking.Clear;
        }

        public float speed { get; set; } = 3.5f;
        public Vector3 velocity => _velocity;
        public bool isOnNavMesh => isActiveAndEnabled;

        /// <summary>A path is found at once.</summary>
        public bool pathPending => false;

        public float remainingDistance => _destination.HasValue ? Vector3.Distance(transform.position, _destination.Value) : 0f;

        public bool SetDestination(Vector3 target)
        {
            if (!isOnNavMesh)
            {
                Debug.LogError("\"SetDestination\" can only be called on an active agent that has been placed on a NavMesh.");
                return false;
            }
            _destination = target;
            Walking.Add(this);
            return true;
        }

        public bool Warp(Vector3 newPosition)
        {
            Stop();
            transform.position = newPosition;
            return true;
        }

        private void Stop()
        {
            _destination = null;
            _velocity = Vector3.zero;
            Walking.Remove(this);
        }

        /// <summary>Each walking agent moves speed × deltaTime toward its destination and faces its way; it stops there, or when disabled.</summary>
        private static void Step()
        {
            foreach (NavMeshAgent agent in Walking.ToArray())
            {
                if (!agent.isActiveAndEnabled) { agent.Stop(); continue; }
                Transform t = agent.transform;
                Vector3 from = t.position, to = agent._destination.Value;
                Vector3 next = Vector3.MoveTowards(from, to, agent.speed * Time.deltaTime);
                t.position = next;
                agent._velocity = Time.deltaTime > 0f ? (next - from) / Time.deltaTime : Vector3.zero;
                var flat = new Vector3(to.x - from.x, 0f, to.z - from.z);
                if (flat.sqrMagnitude > 1e-6f) t.rotation = Quaternion.LookRotation(flat);
                if (next == to) agent.Stop();
            }
        }
    }

    public class NavMeshObstacle : Behaviour { }
}
