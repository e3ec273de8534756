/*
 * While the state is active, turns the animator's transform toward Player.Instance about the
 * vertical axis at up to 90 degrees per second, ignoring height difference. Nothing happens when
 * there is no player.
 */
using UnityEngine;

public class RotateTowardsPlayer : StateMachineBehaviour
{
    public override void OnStateUpdate (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        var us = animator.transform;
        Player player = Player.Instance;
        if (player == null)
        {
        	return;
        }

        var direction = us.position.NormalizedDirectionTo(player.transform.position);
        direction.y = 0;
        // The flattened direction is zero when the player is straight above or below, and
        // LookRotation needs a non-zero vector.
        if (direction != Vector3.zero)
        {
            us.rotation = Quaternion.RotateTowards(
                us.rotation,
                Quaternion.LookRotation(direction),
                90 * Time.deltaTime);
        }
    }
}
