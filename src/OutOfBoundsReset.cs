/*
 * Records the object's position and rotation in Awake. LateUpdate snaps the object back to them
 * once its world y falls to m_ResetAtDepth or below.
 */
using UnityEngine;

public class OutOfBoundsReset : MonoBehaviour
{
    [SerializeField]
    private float m_ResetAtDepth = -50;

    private Transform m_Transform;

    private Vector3 m_AwakePosition = Vector3.zero;
    private Quaternion m_AwakeRotation = Quaternion.identity;

    private void Awake()
    {
        m_Transform = GetComponent<Transform>();
        m_AwakePosition = m_Transform.position;
        m_AwakeRotation = m_Transform.rotation;
    }

    private void LateUpdate()
    {
        // The test is inclusive, so the object resets at exactly -50 as well. LateUpdate sees the
        // movement applied during this frame's Update calls.
        if (m_Transform.position.y <= m_ResetAtDepth)
        {
            m_Transform.position = m_AwakePosition;
            m_Transform.rotation = m_AwakeRotation;
        }
    }
}
