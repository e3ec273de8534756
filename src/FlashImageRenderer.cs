using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Effect that flashes from one color to another and back on UI Image components
/// </summary>
[RequireComponent( typeof( Image ) )]
public class FlashImageRenderer : MonoBehaviour
{
    public float flashDuration = 1.0f;


    [HideInInspector]
    public Color originalColor = Color.clear;


    [HideInInspector]
    public Color fadedColor = Color.clear;

    private Image m_ImageView = null;

    private bool m_ReverseFade = false;

    private float m_ElapsedTime = 0.0f;

    // Use this for initialization
    void Awake()
    {
        m_ImageView = GetComponent<Image>();
        originalColor = m_ImageView.color;
        fadedColor = originalColor;
        // The faded colour is the colour the Image has at Awake, with alpha 0.
        fadedColor.a = 0.0f;
    }

    // Update is called once per frame
    void Update()
    {
        // Elapsed time runs up and down between 0 and flashDuration. With flashDuration 1 a full
        // blink takes 2 seconds.
        m_ElapsedTime = ( m_ReverseFade ? m_ElapsedTime - Time.deltaTime : m_ElapsedTime + Time.deltaTime );
        if ( m_ElapsedTime < 0.0f || m_ElapsedTime > flashDuration )
        {
            m_ElapsedTime = Mathf.Clamp( m_ElapsedTime, 0.0f, flashDuration );
            m_ReverseFade = !m_ReverseFade;
        }
        // A ratio of 0 is the original colour and 1 is fully transparent.
        m_ImageView.color = Color.Lerp( originalColor, fadedColor, m_ElapsedTime / flashDuration );
    }

    private void OnValidate()
    {
        // Keeps the divisor in Update above zero for values set in the inspector.
        if ( flashDuration < Mathf.Epsilon )
        {
            flashDuration = Mathf.Epsilon;
        }
    }
}
