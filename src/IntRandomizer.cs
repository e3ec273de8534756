/*
 * On each state machine entry, sets the named integer parameter to Random.Range(min, max), whose
 * int overload excludes max, so the defaults give 0 or 1. The parameter hash is computed on the
 * first entry and reused.
 */
using System;
using UnityEngine;

public class IntRandomizer : StateMachineBehaviour
{
    [SerializeField]
    [Tooltip("Inclusive min")]
    private int min;
    [SerializeField]
    [Tooltip("Exclusive max")]
    private int max = 2;
    [Header("Range (Min, Max]")]
    [SerializeField]
    [Tooltip("Name of integer parameter to set")]
    private string parameterName = String.Empty;

    private int? parameterHash;
    public override void OnStateMachineEnter(Animator animator, int stateMachinePathHash)
    {
        if (false == parameterHash.HasValue)
        {
            parameterHash = Animator.StringToHash(parameterName);
        }

        animator.SetInteger(parameterHash.Value, UnityEngine.Random.Range(min, max));
    }
}
