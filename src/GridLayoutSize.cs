using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sizes grid cells so the constrained number of cells fills the rect.
/// </summary>
[RequireComponent(typeof(GridLayoutGroup), typeof(RectTransform))]
public class GridLayoutSize : MonoBehaviour {

    public static readonly string logPrefix = "Grid Layout Size: ";

    private GridLayoutGroup m_GridLayoutGroup;
    private RectTransform m_RectTransform;

    [Tooltip("If the GridLayoutGroup has a constraint in the X, then this is the Y constraint, and vice versa.")]
    public int oppositeContraint = 1;
    
	void Awake () 
    {
        m_GridLayoutGroup = GetComponent<GridLayoutGroup>();
        m_RectTransform = GetComponent<RectTransform>();
	}

    void Start()
    {
        // Logs only in debug builds, and not while the profiler is recording.
        if (Debug.isDebugBuild && !UnityEngine.Profiler.enabled)
        {
            Debug.Log(m_RectTransform.sizeDelta.ToString("F6"));
        }

        // Should determine the cell size based on the width or height so that it takes up all space.
        switch (m_GridLayoutGroup.constraint)
        {
            case GridLayoutGroup.Constraint.FixedColumnCount:
				// For example, a width of 400 with 4 columns gives a cell x of 100, and a height of
				// 200 with oppositeContraint 2 gives a cell y of 100.
				m_GridLayoutGroup.cellSize = new Vector2() { x = m_RectTransform.sizeDelta.x / m_GridLayoutGroup.constraintCount, y = m_RectTransform.sizeDelta.y / oppositeContraint }; break;
            case GridLayoutGroup.Constraint.FixedRowCount:
				m_GridLayoutGroup.cellSize = new Vector2() { x = m_RectTransform.sizeDelta.x / oppositeContraint, y = m_RectTransform.sizeDelta.y / m_GridLayoutGroup.constraintCount }; break;
            case GridLayoutGroup.Constraint.Flexible:
            default:
                Debug.LogError(logPrefix + "Cannot set the cellSize of a flexible layout");
                break;
        }
	}
}
