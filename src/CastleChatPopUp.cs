/*
 * Raises an animator's Show flag when a rigidbody tagged Arrow hits this object, and lowers it
 * after the show duration. No new bubble is accepted until the cooldown has also passed.
 */
using System.Collections;
using UnityEngine;

public class CastleChatPopUp : MonoBehaviour {
  [SerializeField] float m_ShowDuration             = 4f;
  [SerializeField] float m_CooldownDuration         = 5f;
  [SerializeField] Animator m_ChatBubbleAnimator    = null;

  int     m_ShowHash;
  bool    m_ShowingChatBubble = false;

  void Awake() {
    m_ShowHash = Animator.StringToHash( "Show" );
  }

  /// <summary>
  /// Disabling stops the bubble routine, so the next hit may show the bubble again.
  /// </summary>
  void OnDisable() {
    m_ShowingChatBubble = false;
  }

  void OnCollisionEnter( Collision collision ) {
    var rigidbody = collision.rigidbody;
    if ( rigidbody != null && rigidbody.CompareTag( "Arrow" ) ) {
      ShowChatBubble();
    }
  }

  public void ShowChatBubble() {
    // A call while the routine runs, or with no animator linked, is ignored.
    if ( m_ShowingChatBubble || ( m_ChatBubbleAnimator == null ) ) {
      return;
    }

    m_ShowingChatBubble = true;
    StartCoroutine( ChatBubbleRoutine() );
  }

  IEnumerator ChatBubbleRoutine() {
    m_ChatBubbleAnimator.SetBool( m_ShowHash, true );
    yield return new WaitForSeconds( m_ShowDuration );
    m_ChatBubbleAnimator.SetBool( m_ShowHash, false );
    yield return new WaitForSeconds( m_CooldownDuration );
    // With the defaults, the next bubble can start 9 seconds (4 + 5) after the last one began.
    m_ShowingChatBubble = false;
  }
}
