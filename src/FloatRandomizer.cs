/*
 * On each state machine entry, sets the named float Animator parameter to Random.Range(min, max).
 */
using UnityEngine;

public class FloatRandomizer : StateMachineBehaviour
{
	[Tooltip("Inclusive min")]
	public float min = 0;
	[Tooltip("Exclusive max")]
	public float max = 1; 
	[Header("Range (Min, Max)")]
	[Tooltip("Name of float parameter to set")]
	public string parameterName;
	/// <summary>
	/// Filled on the first entry and reused, so a later change to parameterName is not picked up.
	/// </summary>
	private int? parameterHash;

	
    public override void OnStateMachineEnter(Animator animator, int stateMachinePathHash)
    {
		if (false == parameterHash.HasValue)
		{
			parameterHash = Animator.StringToHash(parameterName);
		}
		
		animator.SetFloat(parameterHash.Value, UnityEngine.Random.Range(min, max));
    }
}
