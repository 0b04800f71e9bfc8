using UnityEngine;

namespace Managers
{
    /// <summary>
    /// Holds the city's pedestrian waypoints; it sits on the location, which is kept across scenes.
    /// </summary>
    public class TrafficManager : MonoBehaviour
    {
        static TrafficManager instance;
        [SerializeField] Transform[] humanWaypoints;

        public static TrafficManager Instance
        {
            get
            {
                if (instance == null)
                    instance = FindObjectOfType<TrafficManager>();
                return instance;
            }
        }

        /// <summary>
        /// The nearest waypoint ahead of position along direction, leaving out the one it stands at;
        /// null when none lies ahead.
        /// </summary>
        public Transform GetNextHumanWaypoint(Vector3 position, Vector3 direction)
        {
            Transform next = null;

            foreach (Transform waypoint in humanWaypoints)
            {
                Vector3 offset = waypoint.position - position;

                if (offset.sqrMagnitude < 0.01f || Vector3.Dot(offset, direction) <= 0) continue;

                if (next == null || offset.sqrMagnitude < Vector3.SqrMagnitude(next.position - position))
                    next = waypoint;
            }

            return next;
        }
    }
}
