// Plain stand-in for the Unity engine's API (Unity cannot be had here): the navigation agent. There
// is no navmesh: the path is the straight line from the body to the destination.
using System;

namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        Vector3 m_Destination;
        bool m_HasPath;
        public bool updatePosition = true, updateRotation = true, isStopped;
        public float speed = 3.5f, stoppingDistance;

        public bool SetDestination(Vector3 target)
        {
            m_Destination = target;
            m_HasPath = true;
            return true;
        }

        public float remainingDistance => m_HasPath ? Vector3.Distance(transform.position, m_Destination) : 0;

        // One frame at speed along the line.
        public Vector3 nextPosition =>
            transform.position + (m_Destination - transform.position).normalized * Math.Min(speed * Time.deltaTime, remainingDistance);

        internal override void Tick(float deltaTime)
        {
            if (m_HasPath && updatePosition && !isStopped) transform.position = nextPosition;
        }
    }
}
