/*
 * Logs this camera's field of view at Start, after the first fixed step, at the end of that frame,
 * and in every LateUpdate. It logs only in debug builds while the profiler is off.
 */
using System.Collections;
using UnityEngine;

[RequireComponent( typeof( Camera ) )]
public class LogCameraFOV : MonoBehaviour {
  public const string logPrefix = "LogCameraFOV: ";

  Camera m_camera;

  IEnumerator Start() {
    m_camera = GetComponent<Camera>();

    if (Debug.isDebugBuild && !Profiler.enabled) Debug.Log(logPrefix + " at Start(), " + m_camera.fieldOfView);

    yield return new WaitForFixedUpdate();
    if (Debug.isDebugBuild && !Profiler.enabled) Debug.Log(logPrefix + " at FixedUpdate(), " + m_camera.fieldOfView);

    yield return new WaitForEndOfFrame();
    if (Debug.isDebugBuild && !Profiler.enabled) Debug.Log(logPrefix + " at EndOfFrame, " + m_camera.fieldOfView);
  }

  void LateUpdate()
  {
    if (Debug.isDebugBuild && !Profiler.enabled) Debug.Log(logPrefix + m_camera.fieldOfView);
  }
}
