/*
 * Shows a tutorial sign after the player goes timeToShow seconds without firing, and hides it on
 * the first arrow shot. Start runs as a per-frame coroutine that ends once the static arrow-shot
 * event sets the flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShootTutorialSign : MonoBehaviour
{
    [SerializeField]
    private Animator m_SignAnimator;

    [SerializeField]
    private float timeToShow;

    bool playerHasFired = false;

    float timer;

    IEnumerator Start()
    {
        WeaponController.OnArrowShot += OnArrowShot;

        while (!playerHasFired)
        {
            if (timer < timeToShow)
            {
                timer += Time.deltaTime;
            }
            else
            {
                Show();
            }

            yield return null;
        }

        Hide();
    }

    void OnArrowShot()
    {
        playerHasFired = true;
    }

    /// <summary>
    /// The event is static, so it must be unsubscribed here or it keeps a reference to this object.
    /// </summary>
    void OnDestroy()
    {
        WeaponController.OnArrowShot -= OnArrowShot;
    }

    void Show()
    {
        // Checking the Show parameter stops the sound replaying, since the loop calls Show every
        // frame once the timer has run out.
        if (!m_SignAnimator.GetBool("Show"))
        {
            AudioEffectsPlayer.Instance.signAudio.PlayShow();
            m_SignAnimator.SetBool("Show", true);
        }
    }

    void Hide()
    {
        if (m_SignAnimator.GetBool("Show"))
        {
            AudioEffectsPlayer.Instance.signAudio.PlayHide();
            m_SignAnimator.SetBool("Show", false);
        }
    }
}
