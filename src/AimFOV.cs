/*
 * Switches this camera's field of view each frame between its starting value and a narrowed aim
 * value while AimInput reports aiming.
 */
using System.Collections;
using UnityEngine;

[RequireComponent( typeof( Camera ) )]
public class AimFOV : MonoBehaviour {
  Camera                m_Camera;
  [SerializeField] float m_ZoomAmount = 0.25f;
  float                 m_NormalFOV;
  float                 m_AimFOV;

  void Awake() {
    m_Camera = GetComponent<Camera>();
  }

  IEnumerator Start() {
    yield return new WaitForFixedUpdate();

    m_NormalFOV = m_Camera.fieldOfView;
    // The default 0.25 turns a 60 degree view into 60 - 15 = 45.
    m_AimFOV = m_NormalFOV - m_NormalFOV * m_ZoomAmount;

    while ( true ) {
      yield return null;

      if ( AimInput.IsAiming ) {
        m_Camera.fieldOfView = m_AimFOV;
      }
      else {
        m_Camera.fieldOfView = m_NormalFOV;
      }
    }
  }
}
