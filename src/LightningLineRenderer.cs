/*
 * Draws lightning bolts as two-point lines borrowed from a shared LineRenderer pool, one line per
 * end point. It returns all of them to the pool when hidden, disabled or destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

public class LightningLineRenderer : MonoBehaviour
{
    public Material lightningMaterial;

    private List<LineRenderer> m_LineRenderers = new List<LineRenderer>();

    public void ShowLines(Vector3 start, List<Vector3> endPoints)
    {
        // A null or empty list counts as nothing to draw and returns every line shown so far.
        if (endPoints == null || endPoints.Count == 0)
        {
            HideLines();
            return;
        }

        int count = endPoints.Count;

        // New lines are added to those already shown, and earlier ones aren't returned first, so a
        // caller that wants a fresh set calls HideLines before this.
        for (int i = 0; i < count; i++)
        {
            LineRenderer lr = LineRendererPool.Instance.GetLineRenderer();
            lr.sharedMaterial = lightningMaterial;
            lr.SetVertexCount(2);
            lr.SetPosition(0, start);
            lr.SetPosition(1, endPoints[i]);

            m_LineRenderers.Add(lr);
        }
    }

    public void ShowLines(Vector3 start, Vector3 endPoint)
    {
        // A zero-length bolt counts as nothing to draw and hides every current line.
        if (start == endPoint)
        {
            HideLines();
            return;
        }

        LineRenderer lr = LineRendererPool.Instance.GetLineRenderer();
        lr.sharedMaterial = lightningMaterial;
        lr.SetVertexCount(2);
        lr.SetPosition(0, start);
        lr.SetPosition(1, endPoint);

        m_LineRenderers.Add(lr);
    }

    public void HideLines()
    {
        int count = m_LineRenderers.Count;

        for (int i = 0; i < count; i++)
        {
            LineRendererPool.Instance.GiveLineRenderer(m_LineRenderers[i]);
        }

        // Clearing the list after returning the lines means a second HideLines, such as OnDisable
        // followed by OnDestroy, gives nothing back twice.
        m_LineRenderers.Clear();
    }

    private void OnDisable()
    {
        HideLines();
    }

    private void OnDestroy()
    {
        HideLines();
    }
}
