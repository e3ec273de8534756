/*
 * Each time the state is entered, sets the named float parameter to Random.Range(min, max). The
 * parameter hash is computed on the first entry and reused.
 */
using UnityEngine;

public class StateFloatRandomizer : StateMachineBehaviour
{
	[Tooltip("Inclusive min")]
	public float min = 0;
	[Tooltip("Exclusive max")]
	public float max = 1; 
	[Header("Range (Min, Max)")]
	[Tooltip("Name of float parameter to set")]
	public string parameterName;
	private int? parameterHash;

	
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
		if (false == parameterHash.HasValue)
		{
			parameterHash = Animator.StringToHash(parameterName);
		}
		
		animator.SetFloat(parameterHash.Value, UnityEngine.Random.Range(min, max));
    }
}
