/*
 * Draws a trail behind a thrown rock. Awake sets up an ArrowTrail with trailLength 10, bound to
 * this transform and the line renderer. FixedUpdate advances the trail each physics step, and
 * RockThrown and RockLanded start and stop it.
 */
using UnityEngine;

public class ThrownRock : MonoBehaviour
{
    [SerializeField]
    private LineRenderer m_TrailRenderer;

    ArrowTrail m_trail;

    private void Awake()
    {
        m_trail = new ArrowTrail();
        m_trail.trailLength = 10;
        m_trail.Init(transform);
        // The line renderer is assigned before ClearLineRenderer, so the trail starts out empty.
        m_trail.lineRenderer = m_TrailRenderer;
        m_trail.ClearLineRenderer();
    }

    private void FixedUpdate()
    {
        m_trail.UpdateTrail();
    }

    public void RockThrown()
    {
        m_trail.StartTrail();
    }

    public void RockLanded()
    {
        m_trail.StopTrail();
        // Clearing after StopTrail removes the drawn line once the rock has landed.
        m_trail.ClearLineRenderer();
    }
}
