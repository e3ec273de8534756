/*
 * Tracks each frame whether this point sits near the centre of the main camera's view, either in
 * front of the camera (IsInView) or behind it (IsInRearView). At most one flag is true at a time.
 * SetGlowState turns the optional highlight on only when asked and the point is currently in view.
 */
using UnityEngine;

public class Position : MonoBehaviour
{
	[SerializeField]
	private GameObject m_highlightGlow;

	private Camera m_MainCamera;
	private bool m_isInView;
    // A bool for seeing if the position is in the players rear
    private bool m_isInRearView;

	public bool IsInView { get { return m_isInView; } }
    public bool IsInRearView { get { return m_isInRearView; } }

    void Awake ()
	{
		m_MainCamera = Camera.main;

        if (m_highlightGlow != null)
        {
            m_highlightGlow.SetActive(false);
        }
	}

	void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.yellow;
		Gizmos.DrawSphere(transform.position, 1f);
	}

	void OnDrawGizmos ()
	{
		Gizmos.color = Color.grey;
		Gizmos.DrawSphere(transform.position, 1f);
	}

	void Update ()
	{
		UpdateViewStatus();
	}

	void UpdateViewStatus ()
	{
		Vector3 screenPoint = m_MainCamera.WorldToViewportPoint(transform.position);
		// A positive z means the point is in front of the camera. Behind the camera the viewport x
		// and y are a mirrored projection, so the same centre test flags points roughly straight
		// behind.
		if (screenPoint.z > 0)
		{
			screenPoint.z = 0;
			// Zeroing z measures only the x and y distance from the centre. For example, (0.6,
			// 0.6) is about 0.141 away and counts as in view, while (0.5, 0.8) is 0.3 away and
			// does not.
			if (Vector3.Distance(screenPoint, new Vector3(0.5f, 0.5f, 0.0f)) < 0.25f)
			{
				m_isInView = true;
			}
			else
			{
				m_isInView = false;
			}
            m_isInRearView = false;
        }
		else
		{
			screenPoint.z = 0;
            if (Vector3.Distance(screenPoint, new Vector3(0.5f, 0.5f, 0.0f)) < 0.25f)
            {
                m_isInRearView = true;
            }
            else
            {
                m_isInRearView = false;
            }

            m_isInView = false;
		}
	}

    public void SetGlowState(bool state)
    {
        if (m_highlightGlow == null)
        {
            return;
        }

        // The in-view check happens only at call time. A glow switched on stays on after the point
        // leaves view until SetGlowState is called again.
        if (!m_isInView || !state)
        {
            m_highlightGlow.SetActive(false);
        }
        else
        {
            m_highlightGlow.SetActive(true);
        }
    }
}
