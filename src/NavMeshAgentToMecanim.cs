/*
 * Each LateUpdate feeds the NavMeshAgent's horizontal velocity into two Animator floats: its
 * magnitude and the signed yaw between facing and movement direction. The same values are exposed
 * through read-only properties. Both parameter names are hashed once in Awake, so later name
 * changes have no effect.
 */
using UnityEngine;

public class NavMeshAgentToMecanim : MonoBehaviour
{
    public string speedParameterName = "MovementSpeed";
    public string angleParameterName = "MovementAngle";

    [SerializeField]
    private Enemy m_Enemy;
    [SerializeField]
    private Animator m_Animator;
    [SerializeField]
    private NavMeshAgent m_NavMeshAgent;

    private int m_SpeedId = 0;
    private int m_AngleId = 0;
    private float m_MovementSpeed = 0.0f;
    private float m_MovementAngle = 0.0f;
    public float movementSpeed { get { return m_MovementSpeed; } }
    public float movementAngle { get { return m_MovementAngle; } }

    private Transform m_Transform;
    private Vector3 m_FlatVelocity = Vector3.zero;
    private Vector3 m_FlatDirection = Vector3.zero;
    private Vector3 m_FlatNormalizedVelocity = Vector3.zero;

    void Awake ()
    {
        m_SpeedId = Animator.StringToHash(speedParameterName);
        m_AngleId = Animator.StringToHash(angleParameterName);

        m_Transform = m_NavMeshAgent.transform;
    }
    
    void LateUpdate ()
    {
        // The cached values are zeroed here, but the Animator parameters are not written, so they
        // keep their last values.
        if (m_NavMeshAgent.isActiveAndEnabled == false || m_NavMeshAgent.isOnOffMeshLink || (m_Enemy != null && m_Enemy.canMove == false))
        {
            m_MovementSpeed = 0.0f;
            m_MovementAngle = 0.0f;
            return;
        }

        m_FlatVelocity = m_NavMeshAgent.velocity;
        m_FlatVelocity.y = 0.0f;

        m_MovementSpeed = m_FlatVelocity.magnitude;
        // Speeds under 0.1 count as standing still; both parameters are written as 0.
        if (m_MovementSpeed < 0.1f)
        {
            m_MovementSpeed = 0.0f;
            m_MovementAngle = 0.0f;
            m_Animator.SetFloat(m_SpeedId, 0.0f);
            m_Animator.SetFloat(m_AngleId, 0.0f);
            return;
        }

        m_Animator.SetFloat(m_SpeedId, m_MovementSpeed);

        m_FlatDirection = m_Transform.forward;
        m_FlatDirection.y = 0.0f;
        m_FlatNormalizedVelocity = m_FlatVelocity.normalized;
        m_FlatNormalizedVelocity.y = 0.0f;

        var rotWithVelocityAndDirection = Quaternion.FromToRotation(m_FlatDirection, m_FlatNormalizedVelocity);

        // The Euler yaw lies in 0 to 360 and is remapped to -180 to 180. Example: 270 becomes -90,
        // meaning movement 90 degrees to the left of facing.
        m_MovementAngle = rotWithVelocityAndDirection.eulerAngles.y;
        if (m_MovementAngle > 180.0f)
        {
            m_MovementAngle = m_MovementAngle - 360.0f;
        }

        m_Animator.SetFloat(m_AngleId, m_MovementAngle);
    }
}
