/*
 * Draws a jump link's path as an arc, raising the straight line between the endpoints by jumpCurve
 * scaled by height. Evaluate gives the same point for a fraction of the jump.
 */
using UnityEngine;

public class CyclopsJumpLink : CustomOffMeshLink
{
	public float height = 5;
	public int lineSegments = 10;
	public float timeToTravel = 2;
	public AnimationCurve jumpCurve = new AnimationCurve(new Keyframe[] { new Keyframe(0, 0), new Keyframe(0.5f, 1), new Keyframe(1, 0) });

	protected override void OnDrawGizmos()
	{
		base.OnDrawGizmos();
		if (m_ValidOffMeshLink)
		{
			Gizmos.DrawIcon(transform.position, "GizmoCyclopsJumpSpot");
		}
	}

	protected override void DrawLineGizmo(Transform start, Transform end, Color color)
	{
		if (null == start || null == end)
		{
			return;
		}

		Gizmos.color = color;

		Vector3 startPos = start.position;
		Vector3 endPos = end.position;

		Vector3 lastPos = start.position;

		float t = 0;
		for (int j = 1; j <= lineSegments; j++)
		{
			// With 10 segments, j of 5 gives t of 0.5, where the default curve is 1, which lifts
			// the midpoint by height; zero segments draws nothing.
			t = (float)j / (float)lineSegments;
			Vector3 point = Vector3.Lerp(startPos, endPos, t);
			point.y += jumpCurve.Evaluate(t) * height;

			Gizmos.DrawLine(lastPos, point);
			lastPos = point;
		}
	}

	public Vector3 Evaluate(float lerpAmount)
	{
		if(null == offMeshLink)
		{
			return Vector3.zero;
		}

		// A missing link or endpoint yields Vector3.zero.
		if (null == offMeshLink.startTransform || null == offMeshLink.endTransform)
		{
			return Vector3.zero;
		}

		Vector3 point = Vector3.Lerp(offMeshLink.startTransform.position, offMeshLink.endTransform.position, lerpAmount);
		point.y += jumpCurve.Evaluate(lerpAmount) * height;
		return point;
	}
}
