/*
 * Offers cheat actions. Activating the linked cheat objects happens only in debug builds.
 * Unlimited arrows, invulnerability and setting Enemy's debug death flag run in any build, and
 * they log only in debug builds while the profiler is off.
 */
using UnityEngine;

public class CheatsMenu : MonoBehaviour {
  [SerializeField] ArrowCollisionTriggerEvents[] cheats = null;

  public void StartCheat() {
    if (Debug.isDebugBuild) {
      for (int i = 0; i < cheats.Length; i++) {
        if ( !cheats[i].gameObject.activeSelf ) { cheats[i].gameObject.SetActive( true ); }
      }
    }
  }

  public void UnlimitedArrows() {
    WeaponController.Instance.CheatArrows();
    if (Debug.isDebugBuild && !Profiler.enabled) Debug.Log( "Unlimited Arrows");
  }

  public void Invulnerable() {
    Player.Instance.unitHealth.isInvulnerable = true;
    if (Debug.isDebugBuild && !Profiler.enabled) Debug.Log( "Invulnerable");
  }
  
  public void SkipLevel() {
    Enemy.m_Debug_Death = true;
    if (Debug.isDebugBuild && !Profiler.enabled) Debug.Log( "Skip Level");
  }
}
