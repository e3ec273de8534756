/*
 * Wobbles this object's local rotation with Perlin noise around the rotation it held when playback
 * began. Play, Pause and Stop drive a small state machine: Update writes the transform only while
 * Playing, and Stop restores the saved rotation. Range and speed can change instantly through the
 * Change methods or ease over time through coroutines that are started and stopped by name. Each
 * Change or Transition call first stops any routine that would keep writing the same value.
 */
using UnityEngine;
using System.Collections;

public class Writhe : MonoBehaviour
{
    /// <summary>
    /// The values act as bit sets: X is 1, Y is 2 and Z is 4, so XY is 3, XZ is 5, YZ is 6 and XYZ
    /// is 7.
    /// </summary>
    [System.Flags]
    public enum Axis
    {
        None,   // Do not Rotate
        X,      // Pitch
        Y,      // Yaw
        XY,     // Relative Diagonal Up
        Z,      // Roll
        XZ,     // Pitch + Roll
        YZ,     // Yaw + Roll
        XYZ,    // All of the Angles
    }

    private enum State
    {
        Stopped,
        Playing,
        Paused,
    }

    public const string logPrefix = "Writhe: ";

    /// <summary>
    /// Range is an angle in degrees on each side of the base rotation. These bounds feed both the
    /// inspector sliders and ValidateParam.
    /// </summary>
    public const float minRange = 1;
    public const float maxRange = 180;
    public const float minSpeed = 1; // Beats / s
    public const float maxSpeed = 10;
    public const float minPerlin = 0;
    public const float maxPerlin = 100;

    private const float maxTime = 1f;
    private const float minSmoothTime = 0f;
    private const float maxSmoothTime = 100f;
        /// <summary>
        /// These strings must equal the coroutine method names, because the routines are started
        /// and stopped by name.
        /// </summary>
        private const string RangeTransitionRoutineName = "RangeTransitionRoutine";
    private const string SpeedTransitionRoutineName = "SpeedTransitionRoutine";
    private const string StopTransitionRoutineName = "StopTransitionRoutine";

    [SerializeField] private bool m_PlayOnAwake = true;
    [Range(minRange, maxRange)]
    [SerializeField] private float m_Range = 5;
    [Range(minSpeed, maxSpeed)]
    [SerializeField] private float m_Speed = 1;
    [Range(minPerlin, maxPerlin)]
    [SerializeField] private float m_PerlinBase;
    [Range(minPerlin, maxPerlin)]
    [SerializeField] private float m_PerlinAxisSeparation = 25;

    private State     m_State;
    /// <summary>
    /// Captured when playback starts from Stopped. It is the base for every wobble frame and the
    /// rotation that Stop puts back.
    /// </summary>
    private Quaternion    m_LocalRotation = Quaternion.identity;
    private Quaternion    m_WritheRotation = Quaternion.identity;
    private Transform     m_Transform;
    private float         m_PerlinTime;
    private float         m_PerlinValue;
    private float         m_RangeVelocity;
    private float         m_SpeedVelocity;

    void Awake()
    {
        m_Transform = transform;

        if (m_PlayOnAwake) {
            Play ();
        }
    }

    void Update()
    {
        if (m_State != State.Playing) {
            return;
        }

        m_PerlinTime += Time.deltaTime;

        // Mathf.PingPong with length 1 repeats every 2 seconds, so subtracting 2 leaves the output
        // unchanged while keeping the time value small.
        if (m_PerlinTime > 2 * maxTime) {
            m_PerlinTime -= 2 * maxTime;
        }

        // The sample moves from base to base + speed and back again. With base 0 and speed 3, it
        // runs from 0 to 3 over one second, then returns to 0.
        m_PerlinValue = m_PerlinBase + Mathf.PingPong (m_PerlinTime, maxTime) * m_Speed;

        // Each axis samples the noise at a different row (0, the separation, and twice the
        // separation) so the three angles move independently. Noise of about 0 to 1 maps to -range
        // to +range; for example, 0.7 with range 5 gives 0.7*10-5 = 2 degrees. The rotations apply
        // in X, Y, Z order on top of the base rotation.
        m_WritheRotation = m_LocalRotation;
        m_WritheRotation *= Quaternion.AngleAxis (Mathf.PerlinNoise (m_PerlinValue, minPerlin) * m_Range * 2 - m_Range, Vector3.right);
        m_WritheRotation *= Quaternion.AngleAxis (Mathf.PerlinNoise (m_PerlinValue, m_PerlinAxisSeparation) * m_Range * 2 - m_Range, Vector3.up);
        m_WritheRotation *= Quaternion.AngleAxis (Mathf.PerlinNoise (m_PerlinValue, 2 * m_PerlinAxisSeparation) * m_Range * 2 - m_Range, Vector3.forward);

        transform.localRotation = m_WritheRotation;
    }
    
    /// <summary>
    /// Disabling stops playback and restores the base rotation, so a disabled object is left at its
    /// base rotation.
    /// </summary>
    void OnDisable ()
    {
        Stop ();
    }

    /// <summary>
    /// Resuming from Paused keeps the base captured earlier; only a start from Stopped re-reads the
    /// current local rotation.
    /// </summary>
    public void Play ()
    {
        switch (m_State) {
            case State.Playing: {
                return;
            }
            case State.Paused: {
                m_State = State.Playing;
                break;
            }
            case State.Stopped: {
                m_State = State.Playing;
                m_LocalRotation = m_Transform.localRotation;
                break;
            }
            default: {
                Debug.LogWarning (logPrefix + "Unknown .State: " + m_State);
                break;
            }
        }
    }
    
    /// <summary>
    /// Pausing leaves the transform at its last wobbled rotation, because Update simply stops
    /// writing to it. A Stopped object stays Stopped.
    /// </summary>
    public void Pause ()
    {
        switch (m_State) {
            case State.Playing: {
                m_State = State.Paused;
                break;
            }
            case State.Paused: {
                return;
            }
            case State.Stopped: {
                return;
            }
            default: {
                Debug.LogWarning (logPrefix + "Unknown .State: " + m_State);
                break;
            }
        }
    }

    public void Stop ()
    {
        // Running transitions end first, so none of them keeps changing range or speed after the
        // stop.
        StopCoroutine (RangeTransitionRoutineName);
        StopCoroutine (SpeedTransitionRoutineName);
        StopCoroutine (StopTransitionRoutineName);
        
        switch (m_State) {
            case State.Playing:
            case State.Paused: {
                m_State = State.Stopped;
                m_Transform.localRotation = m_LocalRotation;
                break;
            }
            case State.Stopped: {
                return;
            }
            default: {
                Debug.LogWarning (logPrefix + "Unknown .State: " + m_State);
                break;
            }
        }
    }

    public void ChangeRange (float deltaAngle)
    {
        // Cancels a running range transition so it does not overwrite the new value on its next
        // frame.
        StopCoroutine (RangeTransitionRoutineName);
        m_Range = ValidateParam (deltaAngle, minRange, maxRange);
    }

    public void ChangeSpeed (float speed)
    {
        StopCoroutine (SpeedTransitionRoutineName);
        m_Speed = ValidateParam (speed, minSpeed, maxSpeed);
    }

    public void ChangePerlinBase (float perlinBase)
    {
        m_PerlinBase = ValidateParam (perlinBase, minPerlin, maxPerlin);
    }
    
    public void ChangePerlinAxisSeparation (float perlinAxisSeparation)
    {
        m_PerlinAxisSeparation = ValidateParam (perlinAxisSeparation, minPerlin, maxPerlin);
    }

    // Must be Playing
    public void TransitionToRange (float deltaAngle, float smoothTime)
    {
        // Always refresh the previous Transition
        StopCoroutine (RangeTransitionRoutineName);
        // A pending stop fade would pull the range toward zero, against the new target.
        StopCoroutine (StopTransitionRoutineName);
        
        deltaAngle = ValidateParam (deltaAngle, minRange, maxRange);
        smoothTime = ValidateParam (smoothTime, minSmoothTime, maxSmoothTime);
        
        // The string overload of StartCoroutine takes a single argument, so both values travel in
        // one array that the routine unpacks by index.
        StartCoroutine (RangeTransitionRoutineName, new object[] { deltaAngle, smoothTime });
    }
    
    public void TransitionToSpeed (float speed, float smoothTime)
    {
        StopCoroutine (SpeedTransitionRoutineName);
        StopCoroutine (StopTransitionRoutineName);

        speed = ValidateParam (speed, minSpeed, maxSpeed);
        smoothTime = ValidateParam (smoothTime, minSmoothTime, maxSmoothTime);
        
        StartCoroutine (SpeedTransitionRoutineName, new object[] { speed, smoothTime });
    }
    
    public void TransitionToStop (float smoothTime)
    {
        StopCoroutine (SpeedTransitionRoutineName);
        StopCoroutine (RangeTransitionRoutineName);
        
        StartCoroutine (StopTransitionRoutineName, smoothTime);
    }

    IEnumerator RangeTransitionRoutine (object[] options)
    {
        float targetRange = (float) options [0];
        float smoothTime = (float) options [1];
        
        // Each pass waits one frame before acting. While Paused it only waits, and once Stopped
        // the routine quits and leaves the value where it is.
        while (! Mathf.Approximately (m_Range, targetRange)) {
            yield return null;

            switch (m_State) {
                case State.Paused: {
                    break;
                }
                case State.Stopped: {
                    yield break;
                }
                case State.Playing: {
                    m_Range = Mathf.SmoothDampAngle (m_Range, targetRange, ref m_RangeVelocity, smoothTime);
                    break;
                }
            }
        }
        
        // Snaps to the exact target and zeroes the velocity so that a later transition starts from
        // rest.
        m_Range = targetRange;
        m_RangeVelocity = 0;
    }
    
    IEnumerator SpeedTransitionRoutine (object[] options)
    {
        float targetSpeed = (float) options [0];
        float smoothTime = (float) options [1];
        
        while (!Mathf.Approximately (m_Speed, targetSpeed)) {
            yield return null;
            switch (m_State) {
                case State.Paused: {
                    break;
                }
                case State.Stopped: {
                    yield break;
                }
                case State.Playing: {
                    m_Speed = Mathf.SmoothDampAngle (m_Speed, targetSpeed, ref m_SpeedVelocity, smoothTime);
                    break;
                }
            }
        }
        
        m_Speed = targetSpeed;
        m_SpeedVelocity = 0;
    }
    
    IEnumerator StopTransitionRoutine (float smoothTime)
    {
        // Fades speed and range together toward zero until both are approximately zero.
        while (
            !(Mathf.Approximately (m_Speed, 0) && Mathf.Approximately (m_Range, 0))
            ) {
            yield return null;

            switch (m_State) {
                case State.Paused: {
                    break;
                }
                case State.Stopped: {
                    yield break;
                }
                case State.Playing: {
                    m_Speed = Mathf.SmoothDampAngle (m_Speed, 0, ref m_SpeedVelocity, smoothTime);
                    m_Range = Mathf.SmoothDampAngle (m_Range, 0, ref m_RangeVelocity, smoothTime);
                    break;
                }
            }
        }
        
        // Resets both values to their minimums so they stay within bounds for the next Play; Stop
        // then restores the base rotation.
        m_Speed = minSpeed;
        m_Range = minRange;
        m_SpeedVelocity = 0;
        m_RangeVelocity = 0;
        
        Stop ();
    }

    /// <summary>
    /// Maps NaN and negative infinity to min and positive infinity to max, flips negative values to
    /// positive, then clamps into range, logging a warning for each correction. For example, with
    /// bounds 1 to 180, -200 becomes 200 and then clamps to 180.
    /// </summary>
    private static float ValidateParam (float value, float min, float max)
    {

        if (float.IsNaN (value)) {
            Debug.LogWarning (logPrefix + string.Format ("Invalid param of NaN, setting to min ({0})", min));
            return min;
        }
        
        if (float.IsPositiveInfinity (value)) {
            Debug.LogWarning (logPrefix + string.Format ("Invalid param, PositiveInfinity, setting to max ({0})", max));
            return max;
        }
        
        if (float.IsNegativeInfinity (value)) {
            Debug.LogWarning (logPrefix + string.Format ("Invalid param, NegativeInfinity, setting to min ({0})", min));
            return min;
        }
        
        if (Mathf.Approximately (Mathf.Sign (value), -1)) {
            value = Mathf.Abs (value);
            Debug.LogWarning (logPrefix + string.Format ("Invalid param, Negative Value, setting to positive {0}", value));
        }

        if (value < min || value > max) {
            value = Mathf.Clamp (value, min, max);
            Debug.LogWarning (logPrefix + string.Format ("Invalid param, Outside Range ({0}, {1}), clamped to{2}", min, max, value));
        }
        
        return value;
    }
}
