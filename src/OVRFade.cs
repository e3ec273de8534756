using System.Collections;
using UnityEngine;

/// <summary>
/// Fades the screen from a color to clear.
/// This script is only a small sample, and when used in a game
/// would need to handle hardware devices going to sleep, loss of
/// application focus, and level transitions that take a while.
/// </summary>
[RequireComponent( typeof( Camera ) )]
public class OVRFade : MonoBehaviour
{
      // Serialized fields
	[SerializeField]
        Shader            m_FadeShader;

        // Scene mask for any 3D objects we want to environment fade (above objects in the stack)
        int m_CullingMask;

        // Fade material we draw to, to accomplish the fade effect
        Material          m_FadeMaterial;

        // Target fade states (depends on whether Fading In or Out)
        bool              m_IsFading;

        // When GUI mode, we need to render to screen.
        bool              m_IsGUIMode;

        // Assigned in Awake()
        Camera            m_Camera;

        [SerializeField]
        float m_FadeInDuration  = 3.0f;
        [SerializeField]
        float m_FadeOutDuration = 3.0f;

        // Fade Color
        [SerializeField]
        Color m_FadedColor      = new Color(0.01F, 0.01F, 0.01F, 1.0f); // Near black

        CameraClearFlags m_ClearFlags = CameraClearFlags.Color;
        Color m_BackgroundColor = Color.black;

        /// <summary>
        /// The static helpers apply the same action to every OVRFade in the scene, such as one per
        /// eye.
        /// </summary>
        public static void EnterGUIModeAll()
        {
          OVRFade[] instances = FindObjectsOfType(typeof(OVRFade)) as OVRFade[];
          if (instances != null && instances.Length > 0)
          {
            for (int i = 0; i < instances.Length; i++)
            {
              instances[i].EnterGUIMode();
            }
          }
        }

        public static void ExitGUIModeAll()
        {
          OVRFade[] instances = FindObjectsOfType(typeof(OVRFade)) as OVRFade[];
          if (instances != null && instances.Length > 0)
          {
            for (int i = 0; i < instances.Length; i++)
            {
              instances[i].ExitGUIMode();
            }
          }
        }

        public static void BlackOutAll()
        {
          OVRFade[] instances = FindObjectsOfType(typeof(OVRFade)) as OVRFade[];
          if (instances != null && instances.Length > 0)
          {
            for (int i = 0; i < instances.Length; i++)
            {
              instances[i].BlackOut();
            }
          }
        }

        public static void ResetAll()
        {
          OVRFade[] instances = FindObjectsOfType(typeof(OVRFade)) as OVRFade[];
          if (instances != null && instances.Length > 0)
          {
            for (int i = 0; i < instances.Length; i++)
            {
              instances[i].Reset();
            }
          }
        }

        public static void FadeOutAll()
        {
          OVRFade[] instances = FindObjectsOfType(typeof(OVRFade)) as OVRFade[];
          if (instances != null && instances.Length > 0)
          {
            for (int i = 0; i < instances.Length; i++)
            {
              instances[i].FadeOut();
            }
          }
        }

        public static void FadeInAll()
        {
          OVRFade[] instances = FindObjectsOfType(typeof(OVRFade)) as OVRFade[];
          if (instances != null && instances.Length > 0)
          {
            for (int i = 0; i < instances.Length; i++)
            {
              instances[i].FadeIn();
            }
          }
        }

        void Awake()
        {
                // Ensure our fade shader is referenced by our material
			m_FadeMaterial = (m_FadeShader != null) ? new Material(m_FadeShader) : new Material (Shader.Find ("Hidden/Internal-Colored"));

                  // Starting with this camera
			m_Camera = GetComponent<Camera>();

                  // Record the culling mask
                  m_CullingMask = m_Camera.cullingMask;

                // Record the clear flags; we want to see-through black in GUI mode
            m_ClearFlags = m_Camera.clearFlags;
                // Store the background color for restoration after GUI mode
                m_BackgroundColor = m_Camera.backgroundColor;

        }

        public void FadeIn()
        {
                // Begin the fade-in coroutine
                StartCoroutine(FadeInRoutine());
        }

        public void FadeOut()
        {
                // Begin the fade-out coroutine
                StartCoroutine(FadeOutRoutine());
        }

        /// <summary>
        /// Only this camera and UI can get drawn
        /// </summary>
        public void EnterGUIMode()
        {
          m_IsGUIMode = true;

          // Only the UI layer is drawn, over solid black.
          m_Camera.cullingMask = 1 << LayerMask.NameToLayer("UI");
          m_Camera.clearFlags = CameraClearFlags.SolidColor;
          m_Camera.backgroundColor = new Color(0.0f, 0.0f, 0.0f);
        }

        public void ExitGUIMode()
        {
          m_IsGUIMode = false;
          m_Camera.cullingMask = m_CullingMask;
          // Restores the values saved in Awake.
          m_Camera.clearFlags = m_ClearFlags;
          m_Camera.backgroundColor = m_BackgroundColor;
        }

        /// <summary>
        /// Immediately blackout.
        /// </summary>
        public void BlackOut()
        {
                // Shows the faded color until Reset or another fade changes it.
                if ( m_FadeMaterial != null ) {
                        m_FadeMaterial.color = m_FadedColor;
                        m_IsFading = true;
                }
        }

        /// <summary>
        /// Stop fading; stop any coroutine in progress and set our status to none.
        /// </summary>
        public void Reset()
        {
                // End any fade in progress, now reset back to clear.
                StopAllCoroutines();

                // Set our current fade to none
                m_IsFading = false;
        }

        void OnDestroy()
        {
                // Destroy our fade material
                if ( m_FadeMaterial != null ) {
                        // The material was created in Awake, so it is owned and destroyed here.
                        GameObject.Destroy( m_FadeMaterial );
                }
        }

        /// <summary>
        /// Alpha goes from 1 to 0 over m_FadeInDuration; with 3 s, 1.5 s in gives alpha 0.5. The
        /// overlay is turned off when done.
        /// </summary>
        IEnumerator FadeInRoutine()
        {
                // Start from where we currently are
                float t_ElapsedTime = 0.0f;

                // Start from where we currently are with the fade color
                var t_StartingColor = m_FadedColor;

                m_FadeMaterial.color = t_StartingColor;

                Color t_DestinationColor = t_StartingColor;

                m_IsFading = true;


                // Starting a fade while one runs leaves two routines writing the color; Reset
                // stops both.
                while ( t_ElapsedTime < m_FadeInDuration )
                {
                        // We are always at least near the end of the frame when this occurs
                        yield return new WaitForEndOfFrame();

                        // Increase by how long the last frame lasted
                        t_ElapsedTime += Time.deltaTime;

                        // Time is added after the wait, so the last frame reaches alpha 0 exactly
                        // thanks to the clamp.
                        t_DestinationColor.a = 1 - Mathf.Clamp01( t_ElapsedTime / m_FadeInDuration );

                        // Apply the color to our canvas every frame
                        m_FadeMaterial.color = t_DestinationColor;
                }

                // Now that we finished, we are no longer fading
                m_IsFading = false;
        }

        /// <summary>
        /// Alpha goes from 0 to 1 over m_FadeOutDuration and the overlay stays drawn afterwards,
        /// keeping the screen covered until Reset or a fade-in.
        /// </summary>
        IEnumerator FadeOutRoutine()
        {
                    // Initialize some time scale variables
         float t_ElapsedTime = 0.0f;

            // The starting color is fully opaque, so the first frame before the wait ends covers
            // the screen for a moment.
            var t_StartingColor = m_FadedColor;

     m_FadeMaterial.color = t_StartingColor;

     Color t_DestinationColor = t_StartingColor;

            // We are now officially fading
     m_IsFading = true;

     while ( t_ElapsedTime < m_FadeOutDuration ) {
                  // Yield execution for a fraction of a second
         yield return new WaitForEndOfFrame();

                  // Increment 
         t_ElapsedTime += Time.deltaTime;

         t_DestinationColor.a = Mathf.Clamp01( t_ElapsedTime / m_FadeOutDuration );

                  // Update the color
         m_FadeMaterial.color = t_DestinationColor;
        }
        }

        /// <summary>
        /// Raises the post render event.
        /// </summary>
        void OnPostRender() {
                // Draws a full-screen quad in the fade color after the camera renders; GUI mode
                // turns the overlay off.
                if ( !m_IsGUIMode && m_IsFading ) {

                        m_FadeMaterial.SetPass(0);
                        GL.PushMatrix();
                        // Orthographic 0..1 coordinates make the quad cover the whole view.
                        GL.LoadOrtho();
                        GL.Color( m_FadeMaterial.color );
                        GL.Begin(GL.QUADS);
                        GL.Vertex3( 0f, 0f, 0f );
                        GL.Vertex3( 0f, 1f, 0f );
                        GL.Vertex3( 1f, 1f, 0f );
                        GL.Vertex3( 1f, 0f, 0f );
                        GL.End();
                        GL.PopMatrix();
                }
        }
}
