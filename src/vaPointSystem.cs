using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A position in the arena. The copy constructor copies the position value.
/// </summary>
[System.Serializable]
public class vaPoint
{
    public Vector3 position;

    public vaPoint()
    {
        position = Vector3.zero;
    }

    public vaPoint( Vector3 position )
    {
        this.position = position;
    }

    public vaPoint( vaPoint previousPoint )
    {
        position = previousPoint.position;
    }
}

/// <summary>
/// Points snap together, so positions within granularity of a stored point share it.
/// </summary>
public class vaPointSystem : MonoBehaviour
{
    /// <summary>
    /// Starts with room for 100 points and grows past that.
    /// </summary>
    public List<vaPoint> vaPoints = new List<vaPoint>(100);

    public const float granularity = 0.5f;      // world size granularity in meters


    /// <summary>
    /// Returns an existing point within distanceTolerance (0.5 m by default), or else stores and
    /// returns a new one. The same position never adds twice.
    /// </summary>
    public vaPoint AddPoint( Vector3 position, float distanceTolerance = granularity)
    {
        vaPoint point = GetClosestPoint( position, distanceTolerance );
        if (point == null)
        {
            point = new vaPoint( position );
            vaPoints.Add( point );
        }
        return point;
    }

    public vaPoint GetClosestPoint(Vector3 position, float distanceTolerance = granularity)
    {
        // Linear search that returns the first point in list order within distanceTolerance, not
        // necessarily the nearest, or null.
        return vaPoints.Find( obj => Vector3.Distance( obj.position, position )
                                    <= distanceTolerance );
    }
}
