// Stands in for Simple Waypoint System's BezierPathManager and BezierPoint (Rebound Games): a curved
// path through bezier points. Each segment between two points is a cubic bezier from a point's wp
// over its out handle cp[1] and the next point's in handle cp[0] to the next wp, sampled in
// max(1, round(10 * detail)) steps, detail being segmentDetail[i] (pathDetail when missing).
// Host: fill `bPoints` (and segmentDetail if a segment needs its own detail) while the object is
// inactive, or call CalculatePath() after changing them; Awake calculates a path not yet calculated.
using System.Collections.Generic;
using UnityEngine;

namespace SWS
{
    [System.Serializable]
    public class BezierPoint
    {
        public Transform wp;
        /// <summary>cp[0]: the handle toward the previous point, cp[1]: toward the next one.</summary>
        public Transform[] cp;

        /// <summary>The SWSEvent that the waypoint object holds, if any.</summary>
        public SWSEvent swsEvent
        {
            get { return wp != null ? wp.GetComponent<SWSEvent>() : null; }
        }
    }

    public class BezierPathManager : PathManager
    {
        public List<BezierPoint> bPoints = new List<BezierPoint>();
        public bool showHandles = true;
        public float pathDetail = 1f;
        public List<float> segmentDetail = new List<float>();
        /// <summary>The sampled curve, every bPoint's wp position included exactly.</summary>
        public Vector3[] pathPoints = new Vector3[0];

        private void Awake()
        {
            if (pathPoints.Length == 0 && bPoints.Count > 0)
                CalculatePath();
        }

        /// <summary>Recomputes pathPoints and sets waypoints to the bPoints' wp transforms.</summary>
        public void CalculatePath()
        {
            waypoints = new Transform[bPoints.Count];
            List<Vector3> points = new List<Vector3>();
            for (int i = 0; i < bPoints.Count; i++)
            {
                waypoints[i] = bPoints[i].wp;
                Vector3 p3 = bPoints[i].wp.position;
                if (i == 0)
                {
                    points.Add(p3);
                    continue;
                }
                Vector3 p0 = bPoints[i - 1].wp.position;
                Vector3 p1 = Handle(bPoints[i - 1], 1, p0);
                Vector3 p2 = Handle(bPoints[i], 0, p3);
                float detail = i - 1 < segmentDetail.Count ? segmentDetail[i - 1] : pathDetail;
                int steps = System.Math.Max(1, (int)System.Math.Round(10f * detail));
                for (int s = 1; s < steps; s++)
                {
                    float t = (float)s / steps, u = 1f - t;
                    points.Add(u * u * u * p0 + 3f * u * u * t * p1 + 3f * u * t * t * p2 + t * t * t * p3);
                }
                points.Add(p3);
            }
            pathPoints = points.ToArray();
        }

        private static Vector3 Handle(BezierPoint point, int index, Vector3 fallback)
        {
            return point.cp != null && point.cp.Length > index && point.cp[index] != null ? point.cp[index].position : fallback;
        }

        public override Vector3[] GetPathPoints(bool local = false)
        {
            if (pathPoints.Length == 0 && bPoints.Count > 0)
                CalculatePath();
            if (!local)
                return (Vector3[])pathPoints.Clone();
            Vector3[] points = new Vector3[pathPoints.Length];
            for (int i = 0; i < points.Length; i++)
                points[i] = transform.InverseTransformPoint(pathPoints[i]);
            return points;
        }
    }
}
