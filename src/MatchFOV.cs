/*
 * Copies another camera's field of view onto this one every frame; with none linked, the component
 * disables itself at Start.
 */
using UnityEngine;

[RequireComponent( typeof( Camera ) )]
public class MatchFOV : MonoBehaviour {
  [SerializeField] Camera m_OtherCamera;
  Camera m_MyCamera;

  void Awake() {
    m_MyCamera = GetComponent<Camera>();
  }

  void Start() {
    if ( m_OtherCamera == null ) {
      enabled = false;
    }
  }

  void Update() {
    m_MyCamera.fieldOfView = m_OtherCamera.fieldOfView;
  }
}
