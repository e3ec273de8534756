/*
 * Previews an arrow's path by stepping position and velocity under constant gravity and writing
 * each point into a line renderer. Each segment is linecast against a layer mask; the first hit
 * cuts the line at the contact point and moves an optional target marker onto the surface, and
 * with no hit the marker is hidden. HideTrajectory clears the line and marker, and the two setters
 * let the caller swap the renderer and marker per arrow type.
 */
using UnityEngine;

[System.Serializable]
public class BowTrajectory
{
    #region Inspector

    [SerializeField]
    [Tooltip("The line renderer used to show the arrow's trajectory")]
    private LineRenderer m_LineRenderer;

    [SerializeField]
    private int m_MaxSteps = 100;

    [SerializeField]
    private LayerMask m_LayerMask;

    [SerializeField]
    private GameObject m_TargetGameObject;

    #endregion

    #region Cache

    /// <summary>
    /// Vertex count last set by DrawTrajectory, which is m_MaxSteps even when a hit shortens the
    /// line, or 0 after hiding; HideTrajectory checks it to skip repeated clears.
    /// </summary>
    private int m_VertexCount;

    #endregion

    #region Public Functions

    /// <summary>
    /// Draws the trajectory of the arrow using the line renderer.
    /// </summary>
    /// <param name="position">The position of the arrow.</param>
    /// <param name="velocity">The initial velocity of the arrow.</param>
    /// <param name="gravity">How much the arrow continues to accelerate down as its being shot.</param>
    /// <param name="deltaTime">How precise the trajectory is drawn.</param>
    /// <param name="colorLerp">How saturated the trajectory is in terms of charge.</param>
    public void DrawTrajectory(Vector3 position, Vector3 velocity, Vector3 gravity, float deltaTime = 0.05f, float colorLerp = 0)
    {
        if (m_LineRenderer == null)
        {
            return;
        }

        var hit = new RaycastHit();
        bool didHitSomething = false;

        var lastPosition = position;
        // The path covers m_MaxSteps * deltaTime of flight, e.g. 100 steps at 0.05 s span 5
        // seconds.
        m_VertexCount = m_MaxSteps;
        m_LineRenderer.SetVertexCount(m_VertexCount);

        for (int i = 0; i < m_VertexCount; i++)
        {
            m_LineRenderer.SetPosition(i, position);
            // Velocity is updated before position, so gravity already bends the first step.
            velocity += gravity * deltaTime;
            position += velocity * deltaTime;

            // Each step tests only the segment from the previous point, so a hit is found on the
            // first segment that crosses a masked collider.
            if (Physics.Linecast(lastPosition, position, out hit, m_LayerMask))
            {
                didHitSomething = true;
                if (m_TargetGameObject != null)
                {
                    m_TargetGameObject.SetActive(true);
                    // The marker sits 0.05 units off the surface along the normal and is turned to
                    // face out of it.
                    m_TargetGameObject.transform.position = hit.point + (hit.normal * 0.05f);
                    m_TargetGameObject.transform.up = hit.normal;
                }

                // Keeps the vertices 0 to i already placed and adds the hit point as the last one.
                m_LineRenderer.SetVertexCount(i + 2);
                m_LineRenderer.SetPosition(i + 1, hit.point);
                break;
            }
            else
            {
                lastPosition = position;
            }
        }

        if (!didHitSomething && m_TargetGameObject != null)
        {
            m_TargetGameObject.SetActive(false);
        }
    }

    public void HideTrajectory()
    {
        if (m_TargetGameObject != null && m_TargetGameObject.activeSelf)
        {
            m_TargetGameObject.SetActive(false);
        }

        if (m_VertexCount != 0)
        {
            if (m_LineRenderer != null)
            {
                m_VertexCount = 0;
                m_LineRenderer.SetVertexCount(m_VertexCount);
            }
        }
    }

    public void SetTrajectoryLineRenderer(LineRenderer newRenderer)
    {
        m_LineRenderer = newRenderer;
    }

    public void SetTarget(GameObject newTarget)
    {
        // The old marker is hidden before the swap so it does not stay visible once nothing drives
        // it.
        if (m_TargetGameObject != null)
        {
            m_TargetGameObject.SetActive(false);
        }
        m_TargetGameObject = newTarget;
    }

    #endregion
}
