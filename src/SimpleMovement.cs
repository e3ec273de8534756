/*
 * First-person movement for a VR player. Update reads input, from the GvrController touchpad when
 * it is connected or otherwise from head roll and arrow keys, and stores a desired move that is
 * either camera-relative or a step along SplineWallTraversal. FixedUpdate consumes that move: it
 * tilts it toward the ground slope, cancels it if a rigidbody on the PlayerBlocker layer lies
 * ahead, moves the CharacterController, pins the height and advances the footstep cycle.
 */
using System;
using UnityEngine;
using UnityEngine.VR;

/// <summary>
/// Moves a GameObject in first-person, using a CharacterController.
/// </summary>
public class SimpleMovement : MonoBehaviour
{
    public const string logPrefix = "<color=#00ff00ff>SimpleMovement:</color> ";
    /// <summary>
    /// Raised from Update on every frame whose desired move has positive (right) or negative (left)
    /// world x, not once per gesture.
    /// </summary>
    public static Action OnMovedLeft;
    public static Action OnMovedRight;

    [SerializeField] private float moveSpeed = 4f; // In units per second.
    [SerializeField] private float stepInterval = 3f;
    /// <summary>
    /// When the camera's right vector has x below minus this value, the direction of spline travel
    /// for each head roll is reversed.
    /// </summary>
    [SerializeField] private float turnAroundAngle = .3f;
    [SerializeField] private LimitedAudio m_footsteps;
    [SerializeField] private LayerMask walkableMask = ~0;
    [SerializeField] private CharacterController m_CharacterController;
    [SerializeField] private Transform centerEyeCamera;

    private Vector2 m_Input = Vector2.zero;
    private Vector3 m_DesiredMove = Vector3.zero;
    private Vector3 m_MoveDirection = Vector3.zero;
    private int m_MovementMask;
    /// <summary>
    /// Height captured in Awake; FixedUpdate re-applies it after every move so the player keeps
    /// that height.
    /// </summary>
    private float m_OriginalYHeight;
    private float m_StepCycle;
    private float m_NextStep;
    private float m_Speed;
    private Transform m_Transform;
    private bool m_HeadLeft;
    private bool m_HeadRight;
    private Vector3? m_LastPosition = Vector3.zero;

    /// <summary>
    /// Reused buffer for the blocker probe; at most three overlaps are seen per step and nothing is
    /// allocated.
    /// </summary>
    private Collider[] m_OverlapColliders = new Collider[3];

    public LimitedAudio footsteps { get { return m_footsteps; } }

    private void Awake()
    {
        m_Transform = transform;
        m_OriginalYHeight = m_Transform.position.y;
        m_MovementMask = LayerMask.GetMask("PlayerBlocker");

        footsteps.Init();
    }

    private void FixedUpdate()
    {
        RaycastHit hitInfo;

        // The spherecast reaches 0.51 of the height, just past the controller's half-height, to
        // find ground below. Averaging the move with its ground-plane projection halves the
        // off-plane part: on flat ground (0, -0.4, 0.9) becomes (0, -0.2, 0.9), and y is dropped
        // on the next line anyway.
        if (Physics.SphereCast(m_Transform.position, m_CharacterController.radius, Vector3.down, out hitInfo,
                               m_CharacterController.height * .51f, walkableMask))
            m_DesiredMove = (m_DesiredMove + Vector3.ProjectOnPlane(m_DesiredMove, hitInfo.normal)) / 2f;

        m_MoveDirection = new Vector3(m_DesiredMove.x * m_Speed, 0, m_DesiredMove.z * m_Speed);

        if (m_LastPosition != null)
        {
            int size = Physics.OverlapSphereNonAlloc(m_Transform.position + m_MoveDirection * Time.fixedDeltaTime,
                                                     m_CharacterController.radius, m_OverlapColliders, m_MovementMask);

            if (Debug.isDebugBuild && !Profiler.enabled)
            {
                Debug.DrawLine(m_Transform.position, m_Transform.position + m_MoveDirection * Time.fixedDeltaTime, Color.green, .1f);
            }

            for (int i = 0; i < size; i++)
            {
                Rigidbody body = m_OverlapColliders[i].attachedRigidbody;

                if (body != null)
                {
                    // Angle between the direction from the last position to the body and the move
                    // direction: a body straight ahead gives 0 and blocks, one directly beside
                    // gives 90 and does not. Colliders without a rigidbody never block.
                    float angle = Vector3.Angle(SimpleMath.NormalizedDirectionTo(m_LastPosition.Value, body.position), m_MoveDirection.normalized);

                    if (angle < 70)
                    {
                        m_MoveDirection.x = 0;
                        m_MoveDirection.z = 0;
                        break;
                    }
                }
            }
        }

        m_CharacterController.Move(m_MoveDirection * Time.fixedDeltaTime);

        // Undo any vertical change from Move so the height stays at the Awake value.
        Vector3 position = m_Transform.position;
        position.y = m_OriginalYHeight;
        m_Transform.position = position;

        if (m_LastPosition != null)
            ProgressStepCycle((m_LastPosition.Value - position).magnitude, m_Speed);

        m_LastPosition = position;
    }

    private void Update()
    {
        // Runs every rendered frame; FixedUpdate uses whatever m_DesiredMove the latest Update
        // left behind.
        GetMovementInput();
        SetDesiredMove();
    }

    private void SetDesiredMove()
    {
        m_DesiredMove = centerEyeCamera.forward * m_Input.y + centerEyeCamera.right * m_Input.x;

        // Head roll replaces the camera-based move with the displacement to the spline's next
        // point. Each call advances the spline position by fixedDeltaTime times its speed, so
        // progress is counted per rendered frame.
        if (m_HeadLeft)
        {
            m_DesiredMove = SplineWallTraversal.NewPosition((centerEyeCamera.right.x < -turnAroundAngle ? 1 : -1)  * Time.fixedDeltaTime) - m_Transform.position;
        }
        else if (m_HeadRight)
        {
            m_DesiredMove = SplineWallTraversal.NewPosition((centerEyeCamera.right.x < -turnAroundAngle ? -1 : 1) * Time.fixedDeltaTime) - m_Transform.position;
        }

        if (m_DesiredMove.x > Mathf.Epsilon)
        {
            if (SimpleMovement.OnMovedRight != null)
            {
                SimpleMovement.OnMovedRight();
            }
        }
        else if (m_DesiredMove.x < -Mathf.Epsilon)
        {
            if (SimpleMovement.OnMovedLeft != null)
            {
                SimpleMovement.OnMovedLeft();
            }
        }
    }

    void GetMovementInput()
    {
        m_Input = Vector2.zero;
        m_Speed = 0.0f;

        if (Mathf.Abs(Time.timeScale) < float.Epsilon)
        {
            return;
        }

        if (GvrController.State == GvrConnectionState.Connected)
        {
            // Head roll moves only without a controller, so a tilt from before it connected stops.
            m_HeadLeft = m_HeadRight = false;
            if (GvrController.IsTouching)
            {
                // Touch coordinates are recentred and doubled to -1..1 with y inverted, then any
                // axis below 0.5 is zeroed as a dead zone. E.g. TouchPos (0.9, 0.1) gives (0.8,
                // 0.8), whose squared length 1.28 exceeds 1, so it is normalized to about (0.71,
                // 0.71).
                m_Input.x = GvrController.TouchPos.x - 0.5f;
                m_Input.y = -GvrController.TouchPos.y + 0.5f;
                m_Input = m_Input * 2.0f;

                if (Mathf.Abs(m_Input.x) < 0.5f)
                {
                    m_Input.x = 0.0f;
                }

                if (Mathf.Abs(m_Input.y) < 0.5f)
                {
                    m_Input.y = 0.0f;
                }
            }
        }
        else
        {
            Quaternion rotation = InputTracking.GetLocalRotation(VRNode.Head);
            Vector3 eulerAngle = rotation.eulerAngles;
            // Roll between 15 and 180 degrees counts as left and between 180 and 345 as right,
            // leaving 15 degrees either side of level as a dead zone.
            m_HeadRight = (eulerAngle.z > 180 && eulerAngle.z < 345) || Input.GetKey(KeyCode.RightArrow);
            m_HeadLeft = (eulerAngle.z < 180 && eulerAngle.z > 15) || Input.GetKey(KeyCode.LeftArrow);
        }

        m_Speed = moveSpeed;
        if (m_Input.sqrMagnitude > 1) m_Input.Normalize();
    }

    private void ProgressStepCycle(float magnitude, float speed)
    {
        // Only touch input advances the cycle, because head-roll movement leaves m_Input at zero.
        // The gain is distance times speed times fixedDeltaTime: 0.08 units at speed 4 with a 0.02
        // step adds 0.0064.
        if (magnitude > Mathf.Epsilon)
        {
            if (!Mathf.Approximately(m_Input.x, 0f) || !Mathf.Approximately(m_Input.y, 0f))
            {
                m_StepCycle += magnitude * speed * Time.fixedDeltaTime;
            }
        }

        if (!(m_StepCycle > m_NextStep))
        {
            return;
        }

        // m_NextStep starts at zero, so the first advance plays a footstep at once; each later one
        // needs stepInterval more.
        m_NextStep = m_StepCycle + stepInterval;

        footsteps.PlayIfAvailable();
    }
}
