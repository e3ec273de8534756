/*
 * Cutscene grunt whose public methods set animator flags and triggers for flying, climbing,
 * taunting, falling and a melee attack. The grunt fly sound plays when flight starts.
 */
using UnityEngine;

public class CutsceneFlyingGrunt : MonoBehaviour
{
    [SerializeField]
    private Animator unitAnimator;

    public void StartFlying()
    {
        unitAnimator.SetBool("Flying", true);
        AudioEffectsPlayer.Instance.gruntSoundCues.fly.Play();
    }

    public void StartClimbing()
    {
        unitAnimator.SetBool("Climbing", true);
    }

    public void StopClimbing()
    {
        unitAnimator.SetBool("Climbing", false);
    }

    public void StartTaunting()
    {
        unitAnimator.SetBool("IsTaunting", true);
    }

    public void StartFalling()
    {
        unitAnimator.SetBool("Falling", true);
    }

    public void DoAttack()
    {
        // Clears the taunt flag set by StartTaunting before the attack trigger fires.
        unitAnimator.SetBool("IsTaunting", false);
        unitAnimator.SetTrigger("MeleeAttack");
    }
}
