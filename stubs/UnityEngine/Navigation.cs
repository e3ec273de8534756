// Stand-in for Unity 5.4's navigation: NavMesh, NavMeshPath, NavMeshHit, NavMeshPathStatus,
// OffMeshLink, OffMeshLinkData, OffMeshLinkType and NavMeshAgent. There is no mesh: the ground is
// everywhere, agents walk in straight lines, and the only detours are OffMeshLinks.
// Link rule (NavMesh.Plan): from the current point P toward the destination D, a link (active,
// activated, both ends set, its area in the mask) is taken from start S to end E when
//   |P-S| < |P-D| and |P-S| < |P-E|  (its start is nearer than the destination and than its end),
//   |E-D| < |P-D|  and  |E-D| < |S-D|  (it leads toward the destination);
// a biDirectional link may also be taken from its end to its start. Of those, the one with the
// shortest way P-S-E-D wins; then the rule is applied again from E (at most 8 links).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum NavMeshPathStatus { PathComplete = 0, PathPartial = 1, PathInvalid = 2 }

    public enum OffMeshLinkType { LinkTypeManual = 0, LinkTypeDropDown = 1, LinkTypeJumpAcross = 2 }

    public struct NavMeshHit
    {
        public Vector3 position;
        public float distance;
        public bool hit;
    }

    public sealed class NavMeshPath
    {
        internal Vector3[] m_Corners = new Vector3[0];
        internal NavMeshPathStatus m_Status = NavMeshPathStatus.PathInvalid;

        public Vector3[] corners { get { return (Vector3[])m_Corners.Clone(); } }
        public NavMeshPathStatus status { get { return m_Status; } }
    }

    public class OffMeshLink : Component
    {
        public Transform startTransform;
        public Transform endTransform;
        /// <summary>A NavMesh area number (see NavMesh.GetAreaFromName).</summary>
        public int area;
        public bool biDirectional = true;
        public bool activated = true;
    }

    public struct OffMeshLinkData
    {
        internal Vector3 m_Start, m_End;
        internal OffMeshLink m_Link;

        public Vector3 startPos { get { return m_Start; } }
        public Vector3 endPos { get { return m_End; } }
        public OffMeshLinkType linkType { get { return OffMeshLinkType.LinkTypeManual; } }
        public OffMeshLink offMeshLink { get { return m_Link; } }
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;

        // The project's navigation areas.
        private static readonly string[] s_Areas = { "Walkable", "Not Walkable", "Jump", "Climbspot", "DropOff", "Ladder" };

        public static int GetAreaFromName(string areaName) { return System.Array.IndexOf(s_Areas, areaName); }

        /// <summary>The ground is everywhere: the nearest point is the point itself.</summary>
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { position = sourcePosition, hit = true };
            return true;
        }

        public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
        {
            List<Vector3> points = new List<Vector3> { sourcePosition };
            foreach (Leg leg in Plan(sourcePosition, targetPosition, areaMask, null)) points.Add(leg.point);
            path.m_Corners = points.ToArray();
            path.m_Status = NavMeshPathStatus.PathComplete;
            return true;
        }

        /// <summary>One point of a planned way; `link` is set on a link's start, and `start` reports whether the leg begins it.</summary>
        internal struct Leg
        {
            public Vector3 point;
            public OffMeshLink link;
            public bool start;
        }

        internal static List<Leg> Plan(Vector3 from, Vector3 to, int areaMask, OffMeshLink skip)
        {
            List<Leg> legs = new List<Leg>();
            List<OffMeshLink> used = new List<OffMeshLink>();
            if (skip != null) used.Add(skip);
            OffMeshLink[] links = Object.FindObjectsOfType<OffMeshLink>();
            Vector3 p = from;
            for (int n = 0; n < 8; n++)
            {
                OffMeshLink best = null;
                Vector3 bs = Vector3.zero, be = Vector3.zero;
                float bestCost = float.PositiveInfinity;
                float pd = Vector3.Distance(p, to);
                foreach (OffMeshLink l in links)
                {
                    if (used.Contains(l) || !l.activated || l.startTransform == null || l.endTransform == null || (areaMask & (1 << l.area)) == 0) continue;
                    for (int dir = 0; dir < (l.biDirectional ? 2 : 1); dir++)
                    {
                        Vector3 s = dir == 0 ? l.startTransform.position : l.endTransform.position;
                        Vector3 e = dir == 0 ? l.endTransform.position : l.startTransform.position;
                        float ed = Vector3.Distance(e, to);
                        float sd = Vector3.Distance(p, s);
                        if (sd >= pd || sd >= Vector3.Distance(p, e) || ed >= pd || ed >= Vector3.Distance(s, to)) continue;
                        float cost = sd + Vector3.Distance(s, e) + ed;
                        if (cost < bestCost) { bestCost = cost; best = l; bs = s; be = e; }
                    }
                }
                if (best == null) break;
                used.Add(best);
                legs.Add(new Leg { point = bs, link = best, start = true });
                legs.Add(new Leg { point = be, link = best });
                p = be;
            }
            legs.Add(new Leg { point = to });
            return legs;
        }
    }

    /// <summary>
    /// Walks its planned way (see NavMesh.Plan) at `speed`, without acceleration; stops once the
    /// remaining distance is within stoppingDistance. At a link's start it reports isOnOffMeshLink
    /// and waits for CompleteOffMeshLink (which puts it at the link's end), unless
    /// autoTraverseOffMeshLink lets it cross at its speed. With updatePosition off only nextPosition
    /// moves; with updateRotation on it turns toward its movement at 120 degrees per second.
    /// Disabling the agent drops its way; enabling it places it at the transform. Warp keeps the
    /// destination and plans again from the new place; a link just completed is not planned again
    /// until the next Warp.
    /// </summary>
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public float stoppingDistance;
        public bool autoTraverseOffMeshLink = true;
        public bool updatePosition = true;
        public bool updateRotation = true;
        private const float k_AngularSpeed = 120f;
        private int m_AreaMask = NavMesh.AllAreas;

        private bool m_Placed;
        private Vector3 m_Position;
        private Vector3 m_Velocity;
        private bool m_Stopped;
        private bool m_HasDestination;
        private Vector3 m_Destination;
        private List<NavMesh.Leg> m_Legs = new List<NavMesh.Leg>();
        private bool m_WaitingOnLink;
        private bool m_Crossing;
        private OffMeshLinkData m_LinkData;
        private OffMeshLink m_Completed;

        public bool isOnNavMesh { get { Sync(); return m_Placed; } }
        public bool isOnOffMeshLink { get { Sync(); return m_WaitingOnLink || m_Crossing; } }
        public OffMeshLinkData currentOffMeshLinkData { get { Sync(); return isOnOffMeshLink ? m_LinkData : new OffMeshLinkData(); } }
        public bool pathPending { get { return false; } }
        public NavMeshPathStatus pathStatus { get { return NavMeshPathStatus.PathComplete; } }
        public Vector3 velocity { get { Sync(); return m_Velocity; } }

        public float remainingDistance
        {
            get
            {
                Sync();
                float d = 0f;
                Vector3 p = m_Position;
                foreach (NavMesh.Leg leg in m_Legs) { d += Vector3.Distance(p, leg.point); p = leg.point; }
                return d;
            }
        }

        public Vector3 nextPosition
        {
            get { Sync(); return m_Position; }
            set
            {
                Sync();
                if (!m_Placed) return;
                m_Position = value;
                if (updatePosition) transform.position = value;
            }
        }

        public bool SetDestination(Vector3 target)
        {
            Sync();
            if (!m_Placed) return false;
            m_HasDestination = true;
            m_Destination = target;
            Replan();
            return true;
        }

        public bool Warp(Vector3 newPosition)
        {
            Sync();
            if (!m_Placed) return false;
            m_Position = newPosition;
            if (updatePosition) transform.position = newPosition;
            m_Completed = null;
            Replan();
            return true;
        }

        public void Stop() { Sync(); if (m_Placed) { m_Stopped = true; m_Velocity = Vector3.zero; } }
        public void Resume() { Sync(); if (m_Placed) m_Stopped = false; }

        public void CompleteOffMeshLink()
        {
            Sync();
            if (!m_WaitingOnLink && !m_Crossing) return;
            m_Completed = m_LinkData.m_Link;
            m_WaitingOnLink = m_Crossing = false;
            while (m_Legs.Count > 1 && m_Legs[0].link != null && ReferenceEquals(m_Legs[0].link, m_Completed)) m_Legs.RemoveAt(0);
            m_Position = m_LinkData.m_End;
            if (updatePosition) transform.position = m_Position;
        }

        private void Replan()
        {
            m_WaitingOnLink = m_Crossing = false;
            m_Legs = m_HasDestination ? NavMesh.Plan(m_Position, m_Destination, m_AreaMask, m_Completed) : new List<NavMesh.Leg>();
        }

        /// <summary>Follows enabling and disabling: a disabled agent has no way; an enabled one starts at its transform.</summary>
        private void Sync()
        {
            bool active = isActiveAndEnabled;
            if (active == m_Placed) return;
            m_Placed = active;
            m_HasDestination = m_Stopped = m_WaitingOnLink = m_Crossing = false;
            m_Legs.Clear();
            m_Velocity = Vector3.zero;
            m_Completed = null;
            if (active) m_Position = transform.position;
        }

        internal static void UpdateAll()
        {
            foreach (NavMeshAgent agent in Object.FindObjectsOfType<NavMeshAgent>()) agent.Step(Time.deltaTime);
        }

        private void Step(float dt)
        {
            Sync();
            if (!m_Placed) return;
            if (updatePosition) m_Position = transform.position;
            Vector3 start = m_Position;
            if (!m_Stopped && !m_WaitingOnLink && m_Legs.Count > 0 && (stoppingDistance <= 0f || remainingDistance > stoppingDistance))
            {
                float budget = speed * dt;
                while (budget > 0f && m_Legs.Count > 0)
                {
                    NavMesh.Leg leg = m_Legs[0];
                    float d = Vector3.Distance(m_Position, leg.point);
                    if (d > budget)
                    {
                        m_Position = Vector3.MoveTowards(m_Position, leg.point, budget);
                        break;
                    }
                    m_Position = leg.point;
                    budget -= d;
                    if (m_Legs.Count == 1) break;
                    m_Legs.RemoveAt(0);
                    if (leg.link != null && leg.start)
                    {
                        m_LinkData = new OffMeshLinkData { m_Start = leg.point, m_End = m_Legs[0].point, m_Link = leg.link };
                        if (!autoTraverseOffMeshLink) { m_WaitingOnLink = true; break; }
                        m_Crossing = true;
                    }
                    else if (leg.link != null)
                    {
                        m_Crossing = false;
                    }
                }
            }

            m_Velocity = dt > 0f ? (m_Position - start) / dt : Vector3.zero;
            if (updatePosition) transform.position = m_Position;
            Vector3 flat = new Vector3(m_Velocity.x, 0f, m_Velocity.z);
            if (updateRotation && flat.sqrMagnitude > 1e-8f)
                transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(flat), k_AngularSpeed * dt);
        }
    }
}
