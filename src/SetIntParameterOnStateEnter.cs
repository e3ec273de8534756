/*
 * Each time the state is entered, sets the named integer Animator parameter to the fixed value.
 */
using System;
using UnityEngine;

public class SetIntParameterOnStateEnter : StateMachineBehaviour
{
    [Tooltip("On state enter, the parameter will be set to this")]
    [SerializeField]
    private int value;
    [SerializeField]
    [Tooltip("Name of integer parameter to set")]
    private string parameterName = String.Empty;
    /// <summary>
    /// Hashed on the first entry and reused, so a later change to parameterName has no effect.
    /// </summary>
    private int? m_ParameterHash;


    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (m_ParameterHash.HasValue == false)
        {
            m_ParameterHash = Animator.StringToHash(parameterName);
        }
        
        animator.SetInteger(m_ParameterHash.Value, value);
    }
}
