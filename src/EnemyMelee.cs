/*
 * Each frame, asks the serialized melee weapon to attack, doing nothing while no weapon is
 * assigned.
 */
using UnityEngine;

public class EnemyMelee : MonoBehaviour 
{
    [SerializeField]
    protected MeleeWeapon m_MeleeWeapon;

    protected virtual void Update()
    {
        if (m_MeleeWeapon != null)
        {
            m_MeleeWeapon.Attack();
        }
    }
}
