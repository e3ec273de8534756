/*
 * Cyclops variant reporting itself as a Charger, whose attack update simply calls Attack every
 * time.
 */
using UnityEngine;

public class ChargingCyclops : Cyclops
{
    const string _logPrefix = "Charging Cyclops: ";

    public override string logPrefix
    {
        get { return _logPrefix; }
    }

    public override Enemy.Type enemyType
    {
        get { return Enemy.Type.Charger; }
    }

    protected override void UpdateAttack()
    {
        Attack();
    }
}
