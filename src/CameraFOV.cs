/*
 * Keeps two eye cameras at narrowed aim fields of view while AimInput reports aiming, and at their
 * starting values otherwise, checked every frame; in each vector, x holds the left eye and y the
 * right.
 */
using UnityEngine;
using System.Collections;


public class CameraFOV : MonoBehaviour {
  static readonly string LogPrefix = "Camera FOV: ";

  [SerializeField] Camera         m_LeftEye;
  [SerializeField] Camera         m_RightEye;
  [SerializeField] Vector2        m_ZoomAmount = new Vector2( 0.25f, 0.25f );
  Vector2         m_NormalFOV = Vector2.zero;
  Vector2         m_AimFOV    = Vector2.zero;

  void Awake()
        {
    if ( m_LeftEye == null ) {
      Debug.LogWarning( LogPrefix + "Left Eye Not Linked" );
      // An unlinked eye is found by object name; if no such object exists, the call on the null
      // result throws.
      m_LeftEye = GameObject.Find("LeftEyeAnchor").GetComponent<Camera>();
    }
    if ( m_RightEye == null ) {
      Debug.LogWarning( LogPrefix + "Right Eye Not Linked" );
      m_RightEye = GameObject.Find("RightEyeAnchor").GetComponent<Camera>();
    }
        }

  IEnumerator Start() {
    yield return new WaitForFixedUpdate();

    m_NormalFOV.x = m_LeftEye.fieldOfView;
    m_NormalFOV.y = m_RightEye.fieldOfView;
    // Each eye shrinks by its own fraction: 0.25 of 90 leaves 67.5.
    m_AimFOV.x    = m_NormalFOV.x - m_NormalFOV.x * m_ZoomAmount.x;
    m_AimFOV.y    = m_NormalFOV.y - m_NormalFOV.y * m_ZoomAmount.y;

    while ( true ) {
      yield return null;

      if ( AimInput.IsAiming ) {
        ZoomIn();
      }
      else {
        ZoomOut();
      }
    }
  }

  public void ZoomIn() {
    m_LeftEye.fieldOfView  = m_AimFOV.x;
    m_RightEye.fieldOfView = m_AimFOV.y;
  }

  public void ZoomOut() {
    m_LeftEye.fieldOfView  = m_NormalFOV.x;
    m_RightEye.fieldOfView = m_NormalFOV.y;
  }
}
