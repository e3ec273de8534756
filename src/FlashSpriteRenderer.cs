/*
 * Pulses a SpriteRenderer's color between its starting color and the same color at zero alpha,
 * with a timer that runs forward and back each frame.
 */
using UnityEngine;

/// <summary>
/// Custom Flashing Effect that changes the color of a SpriteRenderer
/// </summary>
[RequireComponent( typeof( SpriteRenderer ) )]
public class FlashSpriteRenderer : MonoBehaviour
{
    public float flashDuration = 1.0f;


    [HideInInspector]
    public Color originalColor = Color.clear;


    [HideInInspector]
    public Color fadedColor = Color.clear;

    private SpriteRenderer m_SpriteRenderer = null;

    private bool m_ReverseFade = false;

    private float m_ElapsedTime = 0.0f;

    // Use this for initialization
    void Awake()
    {
        m_SpriteRenderer = GetComponent<SpriteRenderer>();
        originalColor = m_SpriteRenderer.color;
        fadedColor = originalColor;
        fadedColor.a = 0.0f;
    }

    // Update is called once per frame
    void Update()
    {
        // When the timer passes either end it is clamped and turned around: with duration 1, 0.98
        // plus 0.05 becomes 1 and then counts down, so a full pulse takes twice flashDuration.
        m_ElapsedTime = ( m_ReverseFade ? m_ElapsedTime - Time.deltaTime : m_ElapsedTime + Time.deltaTime );
        if ( m_ElapsedTime < 0.0f || m_ElapsedTime > flashDuration )
        {
            m_ElapsedTime = Mathf.Clamp( m_ElapsedTime, 0.0f, flashDuration );
            m_ReverseFade = !m_ReverseFade;
        }
        m_SpriteRenderer.color = Color.Lerp( originalColor, fadedColor, m_ElapsedTime / flashDuration );
    }

    private void OnValidate()
    {
        // Keeps flashDuration above zero so the division in Update never divides by zero.
        if ( flashDuration < Mathf.Epsilon )
        {
            flashDuration = Mathf.Epsilon;
        }
    }
}
