/*
 * Persistent singleton that keeps a stack of inactive LineRenderer objects parented under itself.
 * Awake preloads preloadCount of them. GetLineRenderer pops one or creates one if none is usable,
 * then activates it. GiveLineRenderer clears, reparents and deactivates a renderer and pushes it
 * back, or destroys it when the pool is already full.
 */
using System.Collections.Generic;
using UnityEngine;

public class LineRendererPool : MonoBehaviour
{
    public static LineRendererPool Instance { get; private set; }

    public int preloadCount = 20;
    public int maxCapacity = 100;

    private Stack<LineRenderer> m_Pool = new Stack<LineRenderer>();

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            // A second pool destroys itself, so the first one stays the only instance across scene
            // loads.
            Destroy(gameObject);
            return;
        }

        DontDestroyOnLoad(gameObject);

        Preload();
    }

    private void Preload()
    {
        for (int i = 0; i < preloadCount; i++)
        {
            m_Pool.Push(CreateNewLineRenderer());
        }
    }

    public LineRenderer GetLineRenderer()
    {
        LineRenderer lineRenderer = null;
        // Unity's == treats destroyed objects as null, so dead entries are popped and discarded
        // until a live one is found.
        while (lineRenderer == null && m_Pool.Count > 0)
        {
            lineRenderer = m_Pool.Pop();
        }

        if (lineRenderer == null)
        {
            lineRenderer = CreateNewLineRenderer();
        }

        lineRenderer.gameObject.SetActive(true);
        return lineRenderer;
    }

    public void GiveLineRenderer(LineRenderer lineRenderer)
    {
        if (lineRenderer == null)
        {
            return;
        }

        // Contains is a linear scan; it keeps one renderer from sitting in the stack twice and
        // being handed to two callers.
        if (m_Pool.Contains(lineRenderer))
        {
            return;
        }

        // The check uses > so the stack can reach maxCapacity + 1: with 100, a return at count 100
        // is pushed and one at 101 is destroyed.
        if (m_Pool.Count > maxCapacity)
        {
            Destroy(lineRenderer.gameObject);
            return;
        }

        // Zero vertices keeps a reused renderer from drawing its previous line.
        lineRenderer.SetVertexCount(0);
        // Reparenting under the persistent pool keeps returned renderers alive across scene loads.
        lineRenderer.transform.SetParent(transform);
        lineRenderer.gameObject.SetActive(false);

        m_Pool.Push(lineRenderer);
    }

    private LineRenderer CreateNewLineRenderer()
    {
        LineRenderer lineRenderer = new GameObject("LineRenderer (instance)", typeof(LineRenderer)).GetComponent<LineRenderer>();
        lineRenderer.transform.SetParent(transform);
        lineRenderer.gameObject.SetActive(false);
        return lineRenderer;
    }
}
