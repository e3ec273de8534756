// Stands in for DOTween's path tween (Demigiant): Path (the points and the curve through them),
// PathOptions, and the tweener that DOPath makes. The curve is sampled into a polyline that holds
// every waypoint exactly: straight segments for PathType.Linear, a Catmull-Rom spline through the
// points for PathType.CatmullRom (resolution samples a segment). The target moves along it at a rate
// set by arc length, so with Ease.Linear its speed is constant.
using UnityEngine;

namespace DG.Tweening.Plugins.Core.PathCore
{
    public class Path
    {
        internal PathType type;
        internal int resolution;
        internal Vector3[] wps;                 // the waypoints, the start position first when the target was elsewhere
        internal float[] wpLengths;             // arc length from the start to each waypoint
        internal Vector3[] samples;
        internal float[] sampleLengths;
        internal float length;

        internal Path(PathType type, Vector3[] waypoints, int resolution)
        {
            this.type = type;
            this.wps = waypoints;
            this.resolution = Mathf.Max(1, resolution);
        }

        /// <summary>Samples the curve and measures it.</summary>
        internal void Build()
        {
            int n = wps.Length;
            int steps = type == PathType.CatmullRom ? resolution : 1;
            int count = n <= 1 ? n : (n - 1) * steps + 1;
            samples = new Vector3[count];
            sampleLengths = new float[count];
            wpLengths = new float[n];
            if (n == 0) return;
            samples[0] = wps[0];
            int k = 1;
            for (int i = 0; i < n - 1; i++)
            {
                Vector3 p0 = wps[i > 0 ? i - 1 : i], p1 = wps[i], p2 = wps[i + 1], p3 = wps[i + 2 < n ? i + 2 : i + 1];
                for (int s = 1; s <= steps; s++, k++)
                {
                    samples[k] = s == steps ? p2 : CatmullRom(p0, p1, p2, p3, (float)s / steps);
                    sampleLengths[k] = sampleLengths[k - 1] + Vector3.Distance(samples[k - 1], samples[k]);
                }
                wpLengths[i + 1] = sampleLengths[k - 1];
            }
            length = sampleLengths[count - 1];
        }

        private static Vector3 CatmullRom(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
        {
            float t2 = t * t, t3 = t2 * t;
            return 0.5f * ((2f * p1) + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * t2 + (3f * p1 - p0 - 3f * p2 + p3) * t3);
        }

        /// <summary>The point at arc length s from the start.</summary>
        internal Vector3 PointAt(float s)
        {
            if (samples.Length == 0) return Vector3.zero;
            if (s <= 0f || samples.Length == 1) return samples[0];
            if (s >= length) return samples[samples.Length - 1];
            int lo = 0, hi = samples.Length - 1;
            while (hi - lo > 1)
            {
                int mid = (lo + hi) / 2;
                if (sampleLengths[mid] <= s) lo = mid; else hi = mid;
            }
            float span = sampleLengths[hi] - sampleLengths[lo];
            return span > 0f ? Vector3.Lerp(samples[lo], samples[hi], (s - sampleLengths[lo]) / span) : samples[lo];
        }
    }
}

namespace DG.Tweening.Plugins.Options
{
    public struct PathOptions
    {
        internal bool isClosedPath;
        internal AxisConstraint lockPositionAxis;
        internal AxisConstraint lockRotationAxis;
        internal bool hasLookAt;
        internal float lookAhead;
    }
}

namespace DG.Tweening
{
    using DG.Tweening.Core;
    using DG.Tweening.Plugins.Core.PathCore;
    using DG.Tweening.Plugins.Options;

    /// <summary>
    /// Moves a Transform along a Path. When it starts, the target's position becomes waypoint 0 unless
    /// it already stands on the first point, so OnWaypointChange indices count it (as the callers expect).
    /// OnWaypointChange(i) fires once for every waypoint reached, in the order passed (0 on the first frame).
    /// SetLookAt turns the target toward the point lookAhead (a fraction of the path) further along its
    /// way; AxisConstraint.X in lockRotation keeps it upright, Z is implied (no roll), Y is not handled.
    /// lockPosition axes keep the target's start value.
    /// </summary>
    internal sealed class PathTweener : TweenerCore<Vector3, Path, PathOptions>
    {
        private Vector3[] m_Points;
        private Vector3 m_StartPosition;
        private int m_LastWaypoint = -1;
        private bool m_Silent;

        internal PathTweener(Transform target, Vector3[] points, float duration, PathType pathType, int resolution)
        {
            this.target = target;
            this.duration = duration;
            m_Points = (Vector3[])points.Clone();
            endValue = new Path(pathType, null, resolution);
        }

        internal override void Startup()
        {
            Transform t = (Transform)target;
            m_StartPosition = t.position;
            int extra = m_Points.Length == 0 || Vector3.Distance(m_Points[0], m_StartPosition) > 0.0001f ? 1 : 0;
            int closing = plugOptions.isClosedPath ? 1 : 0;
            Vector3[] wps = new Vector3[m_Points.Length + extra + closing];
            wps[0] = m_StartPosition;
            m_Points.CopyTo(wps, extra);
            if (closing == 1) wps[wps.Length - 1] = wps[0];
            endValue.wps = wps;
            endValue.Build();
            if (isSpeedBased)
                LoopDuration = duration > 0f ? endValue.length / duration : float.PositiveInfinity;
            else
                LoopDuration = duration;
        }

        internal override void ResetWaypoints()
        {
            m_LastWaypoint = -1;
        }

        internal override void Render()
        {
            Transform t = (Transform)target;
            Path path = endValue;
            float s = EasedPosition * path.length;
            Vector3 pos = path.PointAt(s);
            AxisConstraint lockPos = plugOptions.lockPositionAxis;
            if ((lockPos & AxisConstraint.X) != 0) pos.x = m_StartPosition.x;
            if ((lockPos & AxisConstraint.Y) != 0) pos.y = m_StartPosition.y;
            if ((lockPos & AxisConstraint.Z) != 0) pos.z = m_StartPosition.z;
            t.position = pos;

            bool backwards = Backwards;
            if (plugOptions.hasLookAt && path.length > 0f)
            {
                float ahead = Mathf.Max(plugOptions.lookAhead * path.length, 0.01f) * (backwards ? -1f : 1f);
                Vector3 here = path.PointAt(s);
                Vector3 dir = path.PointAt(s + ahead) - here;
                if (dir.sqrMagnitude < 1e-8f)
                    dir = here - path.PointAt(s - ahead); // at the end: keep the heading it arrived with
                if ((plugOptions.lockRotationAxis & AxisConstraint.X) != 0) dir.y = 0f;
                if (dir.sqrMagnitude > 1e-8f)
                    t.rotation = Quaternion.LookRotation(dir);
            }

            // Waypoints reached since the last frame, in the order passed.
            if (m_Silent) return;
            float[] wpl = path.wpLengths;
            int current;
            if (backwards)
            {
                current = wpl.Length - 1;
                while (current > 0 && wpl[current - 1] >= s - 0.0001f) current--;
            }
            else
            {
                current = 0;
                while (current < wpl.Length - 1 && wpl[current + 1] <= s + 0.0001f) current++;
            }
            while (m_LastWaypoint != current && !killed)
            {
                m_LastWaypoint += current > m_LastWaypoint ? 1 : -1;
                if (onWaypointChange != null) onWaypointChange(m_LastWaypoint);
            }
        }

        /// <summary>Jumps to waypoint index (counted as OnWaypointChange counts) and reports it.</summary>
        internal void GotoWaypoint(int index)
        {
            EnsureStarted();
            float[] wpl = endValue.wpLengths;
            if (wpl.Length == 0) return;
            index = Mathf.Clamp(index, 0, wpl.Length - 1);
            float f = endValue.length > 0f ? wpl[index] / endValue.length : 0f;
            float time = InverseEvaluate(f);
            elapsed = (Backwards ? 1f - time : time) * LoopDuration;
            m_Silent = true;
            Render();
            m_Silent = false;
            m_LastWaypoint = index;
            if (!killed && onWaypointChange != null) onWaypointChange(index);
        }
    }
}
