using System.Collections;
using UnityEngine;

/// <summary>
/// Moves the agent across off-mesh links by hand: downward links drop at gravity speed, the Ladder
/// area climbs at ladder speed, anything else at climb speed.
/// </summary>
[RequireComponent(typeof(UnityEngine.NavMeshAgent))]
public class NavDestination : MonoBehaviour
{
	bool m_TraversingLink = false;		//If we are currently traversing the mesh link or not.

	private UnityEngine.NavMeshAgent m_NavMeshAgent;	//Reference to Unity's Nav Mesh Agent.
	private UnityEngine.OffMeshLinkData m_OffMeshLinkData;		//Reference to Unity's Off Mesh Link.

	[SerializeField]
	private float m_ClimbSpeed = 1.78f;		//Default climb up speed in meters.
	[SerializeField]
	private float m_LadderSpeed = 3.21f;		//Default climb up speed in meters.

	private Transform m_DestinationTransform; //the transform of the position
	private Vector3? m_DestinationPoint; //a position if there is no transform
	
	void Awake()
	{
		m_NavMeshAgent = GetComponent<UnityEngine.NavMeshAgent>(); //Get our Nav Mesh Agent.
		// Without this the agent would cross links itself and isOnOffMeshLink would never hold for
		// Update to act on.
		m_NavMeshAgent.autoTraverseOffMeshLink = false; //Turn off auto traverse (we will do this one ourselves).
	}

	void Update()
	{
		// The flag stays set until the traversal coroutine ends, so a link is started only once.
		if (!m_NavMeshAgent.enabled || m_TraversingLink) //If we are traversing the link already straight away return.
			return;

		if (m_NavMeshAgent.isOnOffMeshLink)
		{
			TraversOffMeshLink();
		}
	}

	public void SetDestination(Transform other)
	{
		m_DestinationTransform = other;
		// Restarting by name keeps at most one tracking loop running.
		StopCoroutine("TrackDestination");
		StartCoroutine("TrackDestination");
	}

	public bool SetDestination(Vector3 point)
	{
		StopCoroutine("TrackDestination");
		m_DestinationTransform = null;
		m_DestinationPoint = point;

		if (m_NavMeshAgent.enabled == false)
			return false;
		else
			return m_NavMeshAgent.SetDestination(m_DestinationPoint.Value);
	}

	IEnumerator TrackDestination()
	{
		// Re-targets once a second, so a moving transform is followed with up to one second of
		// lag; the loop ends when the transform is destroyed or cleared.
		while (m_DestinationTransform != null)
		{
			if (m_NavMeshAgent.enabled)
			{
				m_DestinationPoint = m_DestinationTransform.position;
				m_NavMeshAgent.SetDestination(m_DestinationPoint.Value);
			}
			yield return new WaitForSeconds(1);
		}
	}

	void TraversOffMeshLink()
	{
		m_OffMeshLinkData = m_NavMeshAgent.currentOffMeshLinkData;
		m_TraversingLink = true;

		// Links with no OffMeshLink component, such as generated ones, and links ending lower than
		// they start are both treated as drops.
		if(null == m_OffMeshLinkData.offMeshLink || m_OffMeshLinkData.startPos.y > m_OffMeshLinkData.endPos.y)
		{
			StartCoroutine(Drop());
		}
		else if (m_OffMeshLinkData.offMeshLink.area == UnityEngine.NavMesh.GetAreaFromName("Ladder")) //Check if we are on a climbable off mesh link (we could have other mesh links).
		{
			StartCoroutine(Climb(m_LadderSpeed));
		}
		else
		{
			StartCoroutine(Climb(m_ClimbSpeed)); //Start the climb coroutine to climb up the off mesh link.
		}

	}

	IEnumerator Climb(float speed)
	{
		// The agent is disabled so it does not fight the manual position changes.
		PauseNavigation();
		Transform t_Transform = GetComponent<Transform>(); //Get our current transform.
		t_Transform.position = m_OffMeshLinkData.startPos; //Reset our position to the start position.
		yield return null;

		// MoveTowards lands exactly on the target, so this ends rather than hovering within
		// Epsilon.
		while (Vector3.Distance(t_Transform.position, m_OffMeshLinkData.endPos) > Mathf.Epsilon) //Continue until we reach the end position.
		{
			t_Transform.position = Vector3.MoveTowards(t_Transform.position, m_OffMeshLinkData.endPos, speed * Time.deltaTime); //Move to our destination.
			yield return null;
		}
		ResumeNavigation();
		// One frame passes after re-enabling before the flag clears, so Update does not handle the
		// same link again straight away.
		yield return null;
		m_TraversingLink = false;

	}

	IEnumerator Drop()
	{
		PauseNavigation();
		Transform t_Transform = GetComponent<Transform>();
		t_Transform.position = m_OffMeshLinkData.startPos;
		yield return null;

		while (Vector3.Distance(t_Transform.position, m_OffMeshLinkData.endPos) > Mathf.Epsilon) //Continue until we reach the end position.
		{
			// The step is |gravity.y| times deltaTime, a constant speed; with default gravity that
			// is about 9.81 units per second.
			t_Transform.position = Vector3.MoveTowards(t_Transform.position, m_OffMeshLinkData.endPos, Mathf.Abs(Physics.gravity.y * Time.deltaTime)); //Move to our destination.
			yield return null;
		}
		ResumeNavigation();
		yield return null;
		m_TraversingLink = false;

	}

	private void PauseNavigation()
	{
		m_NavMeshAgent.enabled = false;
	}

	private void ResumeNavigation()
	{
		m_NavMeshAgent.enabled = true;
		// Restores the last destination, because the agent drops its path while disabled.
		if (m_DestinationPoint.HasValue)
			m_NavMeshAgent.SetDestination(m_DestinationPoint.Value);
	}

	public void TeleportTo(Vector3 position)
	{
		m_NavMeshAgent.Warp(position);
	}
}
