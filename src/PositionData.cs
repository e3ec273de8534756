/*
 * A serializable pairing of a Transform with bounds and a debug color.
 */
using UnityEngine;

[System.Serializable]
public class PositionData
{
	public Transform m_Transform;
	public Bounds m_Bounds = new Bounds();
	public Color m_DebugColor = new Color(255f, 0f, 0f, 128 / 255f);
}
