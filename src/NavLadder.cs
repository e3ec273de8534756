/*
 * Shows a ladder icon over links the base drawing judged valid.
 */
using UnityEngine;

public class NavLadder : CustomOffMeshLink
{
	protected override void OnDrawGizmos()
	{
		base.OnDrawGizmos();
		if (m_ValidOffMeshLink)
		{
			Gizmos.DrawIcon(transform.position, "GizmoLadder");
		}
	}
}
