/*
 * Builds a two-point Bezier path between a start transform and an end transform when asked.
 * EnsureBezierPathManagerComponent uses an assigned or attached BezierPathManager if one exists.
 * Only when none exists does it add a manager, append a point at each end with child control
 * points offset along the link direction, and then ask the manager to calculate the path. Both
 * transforms must be set before the call, because their positions are read directly.
 */
using UnityEngine;
using System.Collections.Generic;
using SWS;


public class LocationLink : MonoBehaviour  
{ 
    #region Public Fields
    public Transform startTransform;
    public Transform endTransform;
    public BezierPathManager pathManager;
    #endregion

    #region Public Methods
    public void EnsureBezierPathManagerComponent()
    {
        // An existing manager, assigned or found on this object, is kept as it is; no points are
        // added to it and its path is not recalculated.
        if(pathManager == null)
        {
            pathManager = GetComponent<BezierPathManager>();

            if(pathManager == null)
            {
                pathManager = gameObject.AddComponent<BezierPathManager>();
                pathManager.showHandles = true;
                pathManager.bPoints = new List<BezierPoint>();

                var startPosition = startTransform.position;
                var endPosition = endTransform.position;
                var toEnd = SimpleMath.NormalizedDirectionTo(startPosition, endPosition);
                var toStart = SimpleMath.NormalizedDirectionTo(endPosition, startPosition);

                // A NaN component, such as normalizing a zero-length direction would give when
                // both ends share a position, is replaced with a fixed forward or back direction
                // so the control points get real positions.
                if (float.IsNaN(toEnd.x) || float.IsNaN(toEnd.y) || float.IsNaN(toEnd.z))
                {
                    toEnd = Vector3.forward;
                }

                if (float.IsNaN(toStart.x) || float.IsNaN(toStart.y) || float.IsNaN(toStart.z))
                {
                    toStart = Vector3.back;
                }

                // The start point is appended before the end point, and CalculatePath runs only
                // after both points and their segment-detail entries exist.
                PlaceBezierPoint(pathManager, startTransform, toStart, toEnd);
                PlaceBezierPoint(pathManager, endTransform, toEnd, toStart);
                pathManager.CalculatePath();
            }
        }
    }

    private void PlaceBezierPoint(BezierPathManager pathManager, Transform waypoint, Vector3 leftTangent, Vector3 rightTangent)
    {
        var bPoint = new BezierPoint();

        bPoint.wp = waypoint;
        bPoint.cp = CreateTangents(waypoint, leftTangent, rightTangent);

        pathManager.bPoints.Add(bPoint);
        // Adds one segmentDetail entry per added point, taken from the manager's pathDetail, so
        // that list grows in step with bPoints.
        pathManager.segmentDetail.Add(pathManager.pathDetail);
    }

    private Transform[] CreateTangents(Transform waypoint, Vector3 leftTangent, Vector3 rightTangent)
    {
        // The control points are children of the waypoint, so moving the waypoint later moves them
        // with it. Their world positions are set after parenting.
        var leftGO = new GameObject("LeftControlPoint");
        leftGO.transform.SetParent(waypoint);
        var rightGO = new GameObject("RightControlPoint");
        rightGO.transform.SetParent(waypoint);

        leftGO.transform.position = waypoint.position + leftTangent;
        rightGO.transform.position = waypoint.position + rightTangent;

        return new Transform[] { leftGO.transform, rightGO.transform };
    }
    #endregion    
}
