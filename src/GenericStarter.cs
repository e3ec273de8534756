/*
 * Invokes the inspector-assigned onAwake and onStart events at the matching lifecycle points. In
 * debug builds with the profiler off, it also logs Awake, Start and disable.
 */
using UnityEngine;
using UnityEngine.Events;

public class GenericStarter : MonoBehaviour
{
    public UnityEvent onAwake;
    public UnityEvent onStart;

    private void Awake()
    {
        // The field can be null if it was never serialized, so the event is checked before it is
        // invoked.
        if (onAwake != null)
        {
            onAwake.Invoke();
        }
        if (Debug.isDebugBuild && !Profiler.enabled)
        {
            Debug.Log("Generic Awake");
        }
    }
    private void Start()
    {
        if (onStart != null)
        {
            onStart.Invoke();
        }
        if (Debug.isDebugBuild && !Profiler.enabled)
        {
            Debug.Log("Generic Start");
        }
    }

    private void OnDisable()
    {
        if (Debug.isDebugBuild && !Profiler.enabled)
        {
            Debug.Log("Generic Disabled");
        }
    }
}
