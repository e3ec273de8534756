/*
 * Draws a trail behind an arrow with a LineRenderer. Each UpdateTrail call, while enabled, inserts
 * a point 0.8 units behind the arrow along its forward axis at the front of a vertex list capped
 * at trailLength. It then copies the whole list into the renderer. Init supplies the transform,
 * StartTrail and StopTrail gate updates, and ClearLineRenderer empties both the renderer and the
 * list.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ArrowTrail {
    public LineRenderer lineRenderer;

    // PUBLIC GAME PROPERTIES
    public int trailLength = 100;

    // PRIVATE FIELDS
    private bool m_TrailEnabled = false;
    private Transform m_ArrowTransform = null;
    private int m_Index = 0;
    private int m_VertexCount = 0;
    private float m_TrailOffset = -0.8f;
    private List<Vector3> m_VertexPositions = new List<Vector3>();

    public void Init(Transform arrowTransform)
    {
        m_ArrowTransform = arrowTransform;
    }

    public void ClearLineRenderer()
    {
        if (this.lineRenderer != null)
        {
            this.lineRenderer.SetVertexCount(0);
        }

        m_VertexPositions.Clear();
    }

    public void UpdateTrail()
    {
        if (false == m_TrailEnabled || this.lineRenderer == null || m_ArrowTransform == null)
        {
            return;
        }

        m_VertexPositions.Insert(0, m_ArrowTransform.position + (m_ArrowTransform.forward * m_TrailOffset));
        m_VertexCount = m_VertexPositions.Count;
        // Only one vertex is dropped per call, so if trailLength is lowered the list shrinks by
        // one each update.
        if (m_VertexCount > trailLength)
        {
            --m_VertexCount;
            m_VertexPositions.RemoveAt(m_VertexCount);
        }

        this.lineRenderer.SetVertexCount(m_VertexCount);
        for (m_Index = 0; m_Index < m_VertexCount; ++m_Index)
        {
            this.lineRenderer.SetPosition(m_Index, m_VertexPositions[m_Index]);
        }
    }

    public void StopTrail() {
        // The line already drawn stays as it is until ClearLineRenderer runs.
        m_TrailEnabled = false;
    }

    public void StartTrail() {
        m_TrailEnabled = true;
    }
}
