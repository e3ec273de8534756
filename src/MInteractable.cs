/*
 * Relays melee hits: code that detects a hit calls OnHitByMelee, which passes the weapon to every
 * Hit subscriber. It does nothing when there are no subscribers.
 */
using UnityEngine;

[AddComponentMenu("Archery/Melee Interactable")]
public class MInteractable : MonoBehaviour {

    public delegate void HitAction(MeleeWeapon meleeWeapon);
    public event HitAction Hit = null;

    public void OnHitByMelee(MeleeWeapon meleeWeapon) {
        if (Hit != null) {
            Hit(meleeWeapon);
        }
    }
}
