/*
 * Shows one arrow type's HUD slot, made of an icon, a count background and the count text. On
 * Start it subscribes to that type's change event from WeaponController, and OnDestroy
 * unsubscribes. Each event restyles the slot by its unlock, selection and greyed-out state and
 * updates the count. A rising count plays a short flash. Awake captures the default sprites so the
 * unselected state can restore them.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class ArrowPanel : MonoBehaviour {

	[SerializeField]
	private Text m_ArrowText;

	[SerializeField]
	private float m_flashTime = 0.25f;
	[SerializeField]
	private Image m_ArrowImage;
	[SerializeField]
	private Image m_flashImage;

	[SerializeField]
	private Sprite m_selectedSprite;
	[SerializeField]
	private Sprite m_emptySprite;

	[SerializeField]
	private Image m_flashTextImage;
	[SerializeField]
	private Sprite m_textSelectedSprite;
	[SerializeField]
	private Sprite m_textEmptySprite;

	[SerializeField]
	private Image m_textBackground;
	private Sprite m_textDefaultSprite;
	private Sprite m_defaultSprite;

	/// <summary>
	/// Holds the last count shown, which is compared with the next event's count to decide whether
	/// to flash.
	/// </summary>
	private uint m_AmmoCount = 0;
	private float currentTime = 0;

	public Arrow.Type m_ArrowType = Arrow.Type.None;

	private void Awake()
	{
		m_textDefaultSprite = m_textBackground.sprite;

		if(m_ArrowText != null)
		{
			m_ArrowText.color = new Color(1, 1, 1, 0.5f);
			m_ArrowText.text = "0";
		}

		if(m_ArrowImage != null)
		{
			m_defaultSprite = m_ArrowImage.sprite;
		}
	}

	void Start()
	{
		// A panel with no arrow type never subscribes, so it keeps its Awake state; OnDestroy
		// repeats this guard.
		if (m_ArrowType == Arrow.Type.None)
		{
			return;
		}
		WeaponController.ArrowInfo arrowInfo = WeaponController.Instance.GetArrowInfo(m_ArrowType);
		arrowInfo.OnArrowInfoChanged += OnArrowInfoChanged;
	}

	void OnDestroy()
	{
		if (m_ArrowType == Arrow.Type.None)
		{
			return;
		}
		WeaponController.ArrowInfo arrowInfo = WeaponController.Instance.GetArrowInfo(m_ArrowType);
		arrowInfo.OnArrowInfoChanged -= OnArrowInfoChanged;
	}

	/// <summary>
	/// Raises the flash images' alpha from 0 to 1 over m_flashTime and then lowers it back to 0
	/// over the same time. With 0.25 the whole flash lasts about 0.5 seconds, and the RGB values
	/// stay those of the flash image's color at the start.
	/// </summary>
	private IEnumerator flash()
	{
		currentTime = 0;
		
		Color currentColor = m_flashImage.color;

		while (currentTime < m_flashTime)
		{
			currentTime += Time.deltaTime;
			float lerpValue = Mathf.Lerp(0, 1, currentTime / m_flashTime);
			currentColor.a = lerpValue;
			m_flashImage.color = currentColor;
			m_flashTextImage.color = currentColor;
			yield return null;
		}

		currentTime = 0;
		
		while (currentTime < m_flashTime)
		{
			currentTime += Time.deltaTime;
			float lerpValue = Mathf.Lerp(1, 0, currentTime / m_flashTime);
			currentColor.a = lerpValue;
			m_flashImage.color = currentColor;
			m_flashTextImage.color = currentColor;
			yield return null;
		}
	}

	private void OnArrowInfoChanged(bool isUnlocked, bool isGreyedOut, bool isSelected, uint count)
	{
		if (isUnlocked)
		{
			m_ArrowImage.color = Color.white;
			m_textBackground.color = Color.white;

			if (isSelected)
			{
				m_ArrowImage.sprite = m_selectedSprite;
				m_textBackground.sprite = m_textSelectedSprite;

				if(m_ArrowText != null)
				{
					m_ArrowText.color = Color.white;
				}
			}
			else
			{
				if (isGreyedOut)
				{
					m_ArrowImage.sprite = m_emptySprite;
					m_textBackground.sprite = m_textEmptySprite;

					if(m_ArrowText != null)
					{
						m_ArrowText.color = new Color(1, 1, 1, 0.25f);		
					}
				}
				else
				{
					m_ArrowImage.sprite = m_defaultSprite;
					m_textBackground.sprite = m_textDefaultSprite;

					if(m_ArrowText != null)
					{
						m_ArrowText.color = new Color(1, 1, 1, 0.5f);
					}
				}
			}

			if (m_flashImage != null)
			{
				// The flash plays only when the count grows, for example from 3 to 4, and not when
				// it drops or stays the same.
				if (m_AmmoCount < count)
				{
					StartCoroutine(flash());
				}
			}
			
			m_AmmoCount = count;

			if(m_ArrowText != null)
			{
				// Counts above 9 show as "9+" so they fit the slot, while 0 to 9 print as digits.
				if (count > 9)
				{
					m_ArrowText.text = "9+";
				}
				else
				{
					m_ArrowText.text = count.ToString("0");
				}
			}
		}
		else
		{
			// Locked arrows are hidden by making the icon and background transparent and blanking
			// the text.
			m_ArrowImage.color = Color.clear;
			m_textBackground.color = Color.clear;

			if(m_ArrowText != null)
			{
				m_ArrowText.text = string.Empty;
			}
		}
	}
}
