// Stands in for Simple Waypoint System's PathManager (Rebound Games): a path given by waypoint
// Transforms. Host: set `waypoints` (the scene's waypoint objects, in order).
using UnityEngine;

namespace SWS
{
    public class PathManager : MonoBehaviour
    {
        public Transform[] waypoints;

        /// <summary>The waypoints' world positions, or positions relative to this object when local.</summary>
        public virtual Vector3[] GetPathPoints(bool local = false)
        {
            Vector3[] points = new Vector3[waypoints.Length];
            for (int i = 0; i < points.Length; i++)
                points[i] = local ? transform.InverseTransformPoint(waypoints[i].position) : waypoints[i].position;
            return points;
        }
    }
}
