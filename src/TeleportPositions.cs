/*
 * Exposes the Inspector-assigned Positions through Instance, which finds the scene's
 * TeleportPositions on first access and caches it.
 */
using UnityEngine;

public class TeleportPositions : MonoBehaviour
{
	[SerializeField]
	Position[] m_Positions;

	static TeleportPositions m_Instance = null;
	public static TeleportPositions Instance
	{
		get
		{
			if (m_Instance == null)
			{
				m_Instance = FindObjectOfType<TeleportPositions>();
			}

			return m_Instance;
		}
	}

	public Position[] Positions
	{
		get { return m_Positions; }
	}
}
