/*
 * Each frame after Update, copies the grunt's poison, shock and freeze lerps and its death fade
 * onto the attached explosive; respawning from the pool first resets the explosive completely.
 */
using UnityEngine;

public class DynamiteGrunt : Grunt {
    public override Enemy.Type enemyType { get { return Enemy.Type.DynamiteGrunt; } }

    [SerializeField] private Explosive m_Explosive;

    public override void OnFastInstantiate() {
        base.OnFastInstantiate();
        m_Explosive.ResetCompletely();
    }

    private void LateUpdate() {
        UpdateExplosiveMaterial();
    }

    private void UpdateExplosiveMaterial() {
        // A null driver skips its lerp, leaving the explosive's last value; the destroy lerp is
        // always sent.
        if (poisonDriver != null) {
            m_Explosive.SetPoisonLerp(poisonDriver.poisonLerp);
        }

        if (shockDriver != null) {
            m_Explosive.SetShockLerp(shockDriver.shockLerp);
        }

        if (freezeDriver != null) {
            m_Explosive.SetFreezeLerp(freezeDriver.freezeLerp);
        }

        m_Explosive.SetDestroyLerp(deathFadeOutLerp);
    }
}
