/*
 * Lightning arrow that, on landing, spawns a pooled lightning strike at the contact point and
 * sticks to the collider it hit. A shockable target is struck at once; a miss is struck after
 * missStrikeDelay seconds (1 by default).
 */
using UnityEngine;

public class LightningArrow : Arrow
{
    [SerializeField] private float missStrikeDelay = 1f;

    public override Type arrowType
    {
        get { return Type.Lightning; }
    }

    private void SpawnLightningStrike(Vector3 position, IShockable enemy)
    {
        FastPool lightningPool = EffectPools.GetPool(EffectType.LightningStrike);

        if (lightningPool != null)
        {
            LightningStrike strike = lightningPool.FastInstantiate<LightningStrike>(position, Quaternion.identity);

            if (strike != null)
            {
                if (enemy != null)
                {
                    strike.ExplodeAndDespawn();
                }
                else
                {
                    strike.StrikeWithDelay(missStrikeDelay);
                }
            }
        }
    }

    protected override void OnLanding(Collider collider, Vector3 point, Vector3 normal, IHittable hittable)
    {
        base.OnLanding(collider, point, normal, hittable);

        // The cast yields null for any target that isn't IShockable, and that selects the delayed
        // strike.
        SpawnLightningStrike(point, hittable as IShockable);

        AudioEffectsPlayer.Instance.PlayHit(arrowType, transform.position);

        if (!m_Stuck)
        {
            StickToTransform(collider.transform);
        }
    }
}
