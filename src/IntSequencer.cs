/*
 * On each state machine entry, sets the named integer parameter to the next value from min to max
 * inclusive, wrapping back to min. The hash and the current value are kept between entries.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class IntSequencer : StateMachineBehaviour
{
    [SerializeField]
    [Tooltip("Inclusive min")]
    private int min;
    [SerializeField]
    [Tooltip("Inclusive max")]
    private int max = 2;
    [Header("Range (Min, Max)")]
    [SerializeField]
    [Tooltip("Name of integer parameter to set")]
    private string parameterName = String.Empty;

    private int? currentValue;
    private int? parameterHash;
    public override void OnStateMachineEnter(Animator animator, int stateMachinePathHash)
    {
	    if (false == parameterHash.HasValue)
	    {
		    parameterHash = Animator.StringToHash(parameterName);
	    }

	    if (false == currentValue.HasValue)
	    {
		    currentValue = min;
	    }
	    else
	    {
		    currentValue++;

		    // Example with min 0 and max 2: successive entries give 0, 1, 2, 0.
		    if (currentValue.Value > max)
		    {
			    currentValue = min;
		    }
	    }

	    animator.SetInteger(parameterHash.Value, currentValue.Value);
    }
}
