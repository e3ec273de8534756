/*
 * Cutscene mage that taunts, or plays a death animation. After death, a coroutine waits 2 seconds
 * and resets DeathIndex to 0.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CutsceneMage : MonoBehaviour
{
    [SerializeField]
    private Animator unitAnimator;

    public void PlayTaunt()
    {
        unitAnimator.SetBool("IsTaunting", true);
    }

    public void PlayDeath()
    {
        unitAnimator.SetInteger("DeathIndex", 9);
		StartCoroutine(GetBackUp());
    }

	private IEnumerator GetBackUp()
	{
		yield return new WaitForSeconds(2.0f);
		unitAnimator.SetInteger("DeathIndex", 0);
	}
}
