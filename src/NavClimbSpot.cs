/*
 * Draws a climb route through climbPoints in list order before the base link gizmos, then adds a
 * climb icon when the link is valid.
 */
using System.Collections.Generic;
using UnityEngine;

public class NavClimbSpot : CustomOffMeshLink
{
	public List<Transform> climbPoints = new List<Transform>();

	protected override void OnDrawGizmos()
	{
		DrawClimbLine();
		base.OnDrawGizmos();
		if (m_ValidOffMeshLink)
		{
			Gizmos.DrawIcon(transform.position, "GizmoClimbspot");
		}
	}

	protected virtual void DrawClimbLine()
	{
		if (null != climbPoints)
		{
			int count = climbPoints.Count;
			Transform start = null;
			for (int i = 0; i < count; i++)
			{
				Transform point = climbPoints[i];
				// Null entries are skipped without breaking the chain, so A, null, B draws A to B.
				if (null != point)
				{
					if (null != start)
					{
						Gizmos.DrawLine(start.position, point.position);
					}
					start = point;
				}
			}
		}
	}
}
