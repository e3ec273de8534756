/*
 * Fungi arrow that poisons a poisonable target it lands on; otherwise it places a pooled fungi
 * mine at the contact point. Either way the arrow then goes back to its pool. If the flight times
 * out, a mine is dropped at the rigidbody's position, facing up.
 */
using System.Collections;
using UnityEngine;

public class FungiArrow : Arrow
{
    [SerializeField] private uint m_DamagePerTick = 50;
    [SerializeField] private uint m_NumberOfTicks = 10;

    public override Type arrowType
    {
        get { return Type.Fungi; }
    }

    private void SpawnMushroom(Collider collider, Vector3 point, Vector3 normal, IPoisonable enemy)
    {
        // A hit on an IPoisonable applies m_DamagePerTick over m_NumberOfTicks ticks (50 and 10 by
        // default) and places no mine.
        if (enemy != null)
        {
            enemy.Poison(m_DamagePerTick, m_NumberOfTicks, m_HitInfo);
        }
        else
        {
            FastPool minePool = EffectPools.GetPool(EffectType.FungiMine);

            if (minePool != null)
            {
                FungiMine mine = minePool.FastInstantiate<FungiMine>();
                mine.AlignToContactPoint(collider, point, normal);
            }
        }
    }

    protected override void OnLanding(Collider collider, Vector3 point, Vector3 normal, IHittable hittable)
    {
        base.OnLanding(collider, point, normal, hittable);

        // The cast yields null for any target that isn't IPoisonable, so such a hit places a mine
        // instead of poisoning.
        SpawnMushroom(collider, point, normal, hittable as IPoisonable);

        AudioEffectsPlayer.Instance.PlayHit(arrowType, transform.position);

        if (!m_Stuck)
        {
            m_Stuck = true;

            gameObject.FastDestroy(arrowType);
        }
    }

    protected override IEnumerator TimeOut()
    {
        yield return waitForSeconds;

        // A null collider makes the mine's AlignToContactPoint call Trigger at once, so a
        // timed-out arrow's mine detonates straight away.
        SpawnMushroom(null, arrowRigidbody.position, Vector3.up, null);

        gameObject.FastDestroy(arrowType);
    }
}
