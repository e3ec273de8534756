/*
 * Draws editor gizmos showing whether an off-mesh link's two endpoints sit on the navigation mesh.
 * OnDrawGizmosSelected samples each endpoint and stores the results in the start and end flags.
 * OnDrawGizmos reads those flags and the endpoint transforms to set m_ValidOffMeshLink and show a
 * warning icon. Subclasses override the draw steps and read m_ValidOffMeshLink after calling the
 * base OnDrawGizmos.
 */
using UnityEngine;

[RequireComponent(typeof(OffMeshLink))]
public class CustomOffMeshLink : MonoBehaviour
{
	public const float StartGizmoRadius = .4f;
	public const float EndGizmoRadius = .4f;

	public static readonly Color OnNavMeshColor = new Color(0, 1, 0, 0.25f);
	public static readonly Color OffNavMeshColor = new Color(1, 0, 0, 0.25f);

	public static readonly Color OnNavMeshWireColor = new Color(0, 1, 0, 0.75f);
	public static readonly Color OffNavMeshWireColor = new Color(1, 0, 0, 0.75f);

	public static readonly Color LineColor = new Color(0, 0, 1, 0.7f);

	[HideInInspector]
	public OffMeshLink offMeshLink;

	/// <summary>
	/// Both flags start true and change only while the object is selected, so an unselected link
	/// keeps its last sampled result.
	/// </summary>
	protected bool m_StartIsOnNavMesh = true;
	protected bool m_EndIsOnNavMesh = true;
	protected bool m_ValidOffMeshLink = true;

	protected virtual void Awake()
	{
		offMeshLink = GetComponent<OffMeshLink>();
	}

	protected virtual void OnDrawGizmos()
	{
		if (null != offMeshLink)
		{
			Transform start = offMeshLink.startTransform;
			Transform end = offMeshLink.endTransform;

			if (null == start || null == end || !m_StartIsOnNavMesh || !m_EndIsOnNavMesh)
			{
				Gizmos.DrawIcon(transform.position, "GizmoWarning");
				m_ValidOffMeshLink = false;
			}
			else
			{
				m_ValidOffMeshLink = true;
			}
		}
		else
		{
			// The link is fetched here too, so gizmos still work when Awake has not assigned it;
			// drawing resumes on the next call.
			offMeshLink = GetComponent<OffMeshLink>();
		}
	}

	protected virtual void OnDrawGizmosSelected()
	{
		if (null != offMeshLink)
		{
			Transform start = offMeshLink.startTransform;
			Transform end = offMeshLink.endTransform;

			// Each endpoint is drawn twice, as a wire outline and as a translucent solid sphere,
			// and both passes write the same flag.
			DrawSphereGizmo(start, StartGizmoRadius, ref m_StartIsOnNavMesh);
			DrawSphereGizmo(start, StartGizmoRadius, ref m_StartIsOnNavMesh, false);
			DrawSphereGizmo(end, EndGizmoRadius, ref m_EndIsOnNavMesh);
			DrawSphereGizmo(end, EndGizmoRadius, ref m_EndIsOnNavMesh, false);
			DrawLineGizmo(start, end, LineColor);
		}
		else
		{
			offMeshLink = GetComponent<OffMeshLink>();
		}
	}

	protected virtual void DrawSphereGizmo(Transform point, float radius, ref bool onNavMesh, bool wire = true)
	{
		if (null == point)
		{
			return;
		}

		NavMeshHit hit;
		// An endpoint counts as on the mesh if a mesh point lies within radius, so one 0.3 above
		// the mesh passes with radius 0.4.
		if (NavMesh.SamplePosition(point.position, out hit, radius, NavMesh.AllAreas))
		{
			onNavMesh = true;

			if (wire)
			{
				Gizmos.color = OnNavMeshWireColor;
				Gizmos.DrawWireSphere(point.position, radius);
			}
			else
			{
				Gizmos.color = OnNavMeshColor;
				Gizmos.DrawSphere(point.position, radius);
			}
		}
		else
		{
			onNavMesh = false;
			if (wire)
			{
				Gizmos.color = OffNavMeshWireColor;
				Gizmos.DrawWireSphere(point.position, radius);
			}
			else
			{
				Gizmos.color = OffNavMeshColor;
				Gizmos.DrawSphere(point.position, radius);
			}
		}
	}

	protected virtual void DrawLineGizmo(Transform start, Transform end, Color color)
	{
		if (null == start || null == end)
		{
			return;
		}

		Gizmos.color = color;
		Gizmos.DrawLine(start.position, end.position);
	}
}
