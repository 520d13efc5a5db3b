// Plain stand-in for the Unity engine's API (Unity cannot be had here): the navigation agent. There
// is no navmesh: the path is the straight line from the body to the destination.
using System;

namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        Vector3 m_Destination;
        bool m_HasPath;
        Vector3? m_Position;
        public bool updatePosition = true, updateRotation = true, isStopped;
        public float speed = 3.5f, stoppingDistance;

        public bool SetDestination(Vector3 target)
        {
            m_Destination = target;
            m_HasPath = true;
            return true;
        }

        public float remainingDistance => m_HasPath ? Vector3.Distance(nextPosition, m_Destination) : 0;

        // The agent's own position. With updatePosition off it moves on by itself until it is set.
        public Vector3 nextPosition
        {
            get { return updatePosition || m_Position == null ? transform.position : m_Position.Value; }
            set { m_Position = value; }
        }

        // One frame at speed along the line.
        internal override void Tick(float deltaTime)
        {
            if (!m_HasPath || isStopped) return;
            nextPosition += (m_Destination - nextPosition).normalized * Math.Min(speed * deltaTime, remainingDistance);
            if (updatePosition) transform.position = nextPosition;
        }
    }
}
