/*
 * Keeps a single instance that maps a position from 0 to 1 onto a curve through ordered control
 * points. Start gives each point its share of the summed straight-line distance and links it to
 * its predecessor; SplineInterpolate finds the two points that bracket a position and blends them
 * with a cubic Hermite curve. The static NewPosition advances the stored position and returns the
 * new point, and a player reset recentres it at 0.5.
 */
using System.Collections.Generic;
using UnityEngine;

public class SplineWallTraversal : MonoBehaviour
{
    [System.Serializable]
    private class SplineFocus
    {
        [SerializeField]
        private Transform m_SplinePoint;

        [SerializeField]
        private float m_SplineProportion;

        public Transform SplinePoint { get { return m_SplinePoint; } 
                                       set { m_SplinePoint = value; } }
        public float SplineProportion { get { return m_SplineProportion; } 
                                        set { m_SplineProportion = value; } }
        public Vector3 m_LastPoint { get; set; }
        public Vector3 LastPoint { get { return PriorHandle == null ? m_LastPoint : PriorHandle.SplinePoint.position; } 
                                   set { m_LastPoint = value; } }
        public SplineFocus PriorHandle { get; set; }

        /// <summary>
        /// Tangent at this point: the chord from the previous point to it.
        /// </summary>
        public Vector3 ForwardHandle { get { return SplinePoint.position - LastPoint; } }

        public SplineFocus(Transform splinePoint, float splineProportion)
        {
            SplinePoint = splinePoint;
            SplineProportion = splineProportion;
        }
    }

    [SerializeField] List<SplineFocus> m_SplinePoints;
    float EffectTime = 0;
    List<SplineFocus> SplinePoints { get { return m_SplinePoints; } }
    static SplineWallTraversal Instance { get; set; }
    public float PlayerPosition { get; set; }
    [SerializeField] float m_PlayerMoveSpeed = 1.0f;
    float PlayerMoveSpeed { get { return m_PlayerMoveSpeed; } }
    [SerializeField] float m_LocalProportionSpeed = 1.0f;
    float LocalProportionSpeed { get { return m_LocalProportionSpeed; } set { m_LocalProportionSpeed = value; } }
    /// <summary>
    /// Sum of the chord lengths between consecutive points, not the curve's true length.
    /// </summary>
    float TotalDistance { get; set; }

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            // A duplicate removes its whole GameObject and never subscribes to the reset event.
            GameObject.Destroy(this.gameObject);
            return;
        }

        Player.OnReset += OnPlayerReset;
    }

    private void OnDestroy()
    {
        if (Instance == this)
        {
            Player.OnReset -= OnPlayerReset;
        }
    }

    // Use this for initialization
    public void Start ()
    {
        PlayerPosition = .5f;

        SplinePoints[0].SplineProportion = 0;
        // Mirrors the second point through the first so the first tangent equals P1 - P0: P0
        // (0,0,0) and P1 (2,0,0) give LastPoint (-2,0,0) and tangent (2,0,0). Needs at least two
        // points.
        SplinePoints[0].LastPoint = 2.0f * SplinePoints[0].SplinePoint.position - SplinePoints[1].SplinePoint.position;

        TotalDistance = 0;

        // Cumulative distances become proportions after the next loop: points at x 0, 2 and 6 give
        // 0, 2 and 6, then 0, 0.333 and 1.
        for (int i = 1; i < SplinePoints.Count; i++)
        {
            float magnitude = (SplinePoints[i].SplinePoint.position - SplinePoints[i - 1].SplinePoint.position).magnitude;
            TotalDistance += magnitude;
            SplinePoints[i].SplineProportion = TotalDistance;
            SplinePoints[i].PriorHandle = SplinePoints[i - 1];
        }

        foreach (SplineFocus s in SplinePoints)
        {
            s.SplineProportion /= TotalDistance;
        }

        // Converts units per second into proportion per unit of input; with TotalDistance 6 and
        // speed 1 it is about 0.167.
        LocalProportionSpeed = PlayerMoveSpeed / TotalDistance;
    }

    void OnPlayerReset()
    {
        PlayerPosition = 0.5f;
    }

    public void OnDrawGizmos()
    {
        if (SplinePoints == null || SplinePoints.Count < 4)
        {
            return;
        }

        EffectTime = (EffectTime + Time.deltaTime) % 10;

        Gizmos.color = Color.green;

        foreach (SplineFocus s in SplinePoints)
        {
            Gizmos.DrawWireSphere(s.SplinePoint.position, .5f);
        }

        Vector3 previousPoint = SplinePoints[0].SplinePoint.position;

        Gizmos.color = Color.yellow;

        // Samples the curve 1000 times; the handle spheres show whichever segment was computed
        // last, because SplineInterpolate sets Handle1 and Handle2 as a side effect.
        for (float f = 0.0f; f < 1.0f; f += .001f)
        {
            Vector3 point = SplineInterpolate(Mathf.Clamp01(f));
            
            Gizmos.DrawLine(previousPoint, point);
            previousPoint = point;

            Gizmos.DrawWireSphere(Handle1, .1f);
            Gizmos.DrawWireSphere(Handle2, .1f);
        }
    }

    Vector3 Handle1 { get; set; }
    Vector3 Handle2 { get; set; }

    public Vector3 SplineInterpolate(float playerPosition)
    {
        // Positions within 0.01 of either end snap to that end point.
        if (playerPosition < .01f)
        {
            return SplinePoints[0].SplinePoint.position;
        }
        else if (playerPosition > .99f)
        {
            return SplinePoints[SplinePoints.Count - 1].SplinePoint.position;
        }

        int pointToMoveTowards = 0;

        // The segment ends at the first point whose proportion exceeds the position. With
        // proportions 0, 0.333 and 1 and position 0.5 this is index 2, and the local time below is
        // (0.5 - 0.333) / 0.667, about 0.25.
        for (int i = 0; i < SplinePoints.Count; i++)
        {
            if (SplinePoints[i].SplineProportion > playerPosition)
            {
                pointToMoveTowards = i;
                break;
            }
        }

        // Clamping keeps both indices in range, and the Max below avoids dividing by zero when two
        // points share a proportion.
        SplineFocus segmentStart = SplinePoints[Mathf.Clamp(pointToMoveTowards - 1, 0, SplinePoints.Count - 1)];
        SplineFocus segmentEnd = SplinePoints[Mathf.Clamp(pointToMoveTowards, 0, SplinePoints.Count - 1)];

        Handle1 = segmentStart.SplinePoint.position + segmentStart.ForwardHandle;
        Handle2 = segmentEnd.SplinePoint.position + segmentEnd.ForwardHandle;

        return HermiteInterpolate(segmentStart.SplinePoint.position,
                                 segmentEnd.SplinePoint.position,
                                 segmentStart.ForwardHandle,
                                 segmentEnd.ForwardHandle,
                                 ((playerPosition - segmentStart.SplineProportion) / (Mathf.Max(segmentEnd.SplineProportion - segmentStart.SplineProportion, .0001f))));
    }

    /// <summary>
    /// Cubic Hermite basis: at localTime 0 the result is p1 and at 1 it is p2, with tangents tan1
    /// and tan2 used unscaled.
    /// </summary>
    Vector3 HermiteInterpolate(Vector3 p1, Vector3 p2, Vector3 tan1, Vector3 tan2, float localTime)
    {
        return p1 * (2.0f * Mathf.Pow(localTime, 3.0f) - 3.0f * Mathf.Pow(localTime, 2.0f) + 1.0f) + 
               tan1 * (1.0f * Mathf.Pow(localTime, 3.0f) - 2.0f * Mathf.Pow(localTime, 2.0f) + localTime) + 
               p2 * (-2.0f * Mathf.Pow(localTime, 3.0f) + 3.0f * Mathf.Pow(localTime, 2.0f)) + 
               tan2 * (1.0f * Mathf.Pow(localTime, 3.0f) - 1.0f * Mathf.Pow(localTime, 2.0f));
    }

    public static Vector3 NewPosition(float directionalInput)
    {
        // Clamped, so repeated input stops at the ends. Requires Instance to be set.
        Instance.PlayerPosition = Mathf.Clamp01(Instance.PlayerPosition + directionalInput * Instance.LocalProportionSpeed);
        
        return Instance.SplineInterpolate(Instance.PlayerPosition);
    }
}
