/*
 * One wave board, with a label, a lock image and shield icons that show a star count. Visibility
 * runs through the animator's isShowing bool. Awake starts each board hidden, locked and with zero
 * stars.
 */
using UnityEngine;
using UnityEngine.UI;

public class WaveSelectionOption : MonoBehaviour
{
    [SerializeField]
    private Text m_OptionText;
    [SerializeField]
    private Image m_LockImage;
    [SerializeField]
    private Image[] m_ShieldImages;
    [SerializeField]
    private Sprite m_emptyShieldSprite;
    [SerializeField]
    private Sprite m_fillShieldSprite;

    private Animator m_boardAnimator;

	void Awake ()
    {
        m_boardAnimator = gameObject.GetComponentInChildren<Animator>();
        m_boardAnimator.SetBool("isShowing", false);
        SetStars(0);
        SetLocked(true);
	}
	
    public void SetText(string newText)
    {
        if (m_OptionText != null)
        {
            m_OptionText.text = newText;
        }
    }

    public void SetShown(bool shown)
    {
        m_boardAnimator.SetBool("isShowing", shown);
    }

    /// <summary>
    /// Locked shows the lock and makes the shields transparent, and unlocked does the reverse. The
    /// shield sprites themselves are not changed.
    /// </summary>
    public void SetLocked(bool isLocked)
    {
        if (isLocked)
        {
            m_LockImage.color = Color.white;
            for (int i = 0; i < m_ShieldImages.Length; i++)
            {
                m_ShieldImages[i].color = Color.clear;
            }
        }
        else
        {
            m_LockImage.color = Color.clear;
            for (int i = 0; i < m_ShieldImages.Length; i++)
            {
                m_ShieldImages[i].color = Color.white;
            }
        }
    }

    public void SetStars(uint starCount)
    {
        ResetStars();
        // The count is capped at 3, so at least as many shield images as the capped count must
        // exist.
        starCount = starCount > 3 ? 3 : starCount;
        for (int i = 0; i < starCount; i++)
        {
            m_ShieldImages[i].sprite = m_fillShieldSprite;
        }
    }

    public void ResetStars()
    {
        for (int i = 0; i < m_ShieldImages.Length; i++)
        {
            m_ShieldImages[i].sprite = m_emptyShieldSprite;
        }
    }
}
