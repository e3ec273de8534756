/*
 * Logs the object's world rotation every frame, prefixed with LogPrefix, in debug builds with the
 * profiler off.
 */
using UnityEngine;

public class LogRotation : MonoBehaviour
{
    [SerializeField]
    private string LogPrefix = "Log Rotation: ";

    private void Update()
    {
        if (Debug.isDebugBuild && !Profiler.enabled)
        {
            Debug.Log(LogPrefix + transform.rotation);
        }
    }
}
