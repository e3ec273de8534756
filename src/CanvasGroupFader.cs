using UnityEngine;
using System.Collections;

/// <summary>
/// Fades a canvas group alpha to a certain value.
/// </summary>
[RequireComponent(typeof(CanvasGroup))]
public class CanvasGroupFader : MonoBehaviour
{
	/// <summary>
	/// How long it takes this GUI to fade in from 0 alpha to 1 alpha in seconds
	/// </summary>
	[Tooltip("How long it takes this GUI to fade in from 0 alpha to 1 alpha in seconds")]
	public float fadeInDuration = 1f;

	/// <summary>
	/// How long it takes this GUI to fade out from 1 alpha to 0 alpha in seconds
	/// </summary>
	[Tooltip("How long it takes this GUI to fade out from 1 alpha to 0 alpha in seconds")]
	public float fadeOutDuration = 1f;

	/// <summary>
	/// If true, will disable canvas interation when alpha is 0 and enable it when alpha is 1.
	/// </summary>
	[Tooltip("If true, will disable canvas interation when alpha is 0 and enable it when alpha is 1.")]
	public bool setInteraction = true;

	/// <summary>
	/// If true, will disable canvas raycast blocking when alpha is 0 and enable it when alpha is 1.
	/// </summary>
	[Tooltip("If true, will disable canvas raycast blocking when alpha is 0 and enable it when alpha is 1.")]
	public bool setBlocking = true;

	/// <summary>
	/// If true, will disable the gameObject when alpha is 0 and enable the gameObject when alpha is set to anything greater than 0.
	/// </summary>
	[Tooltip("If true, will disable the gameObject when alpha is 0 and enable the gameObject when alpha is set to anything greater than 0.")]
	public bool setActive = false;

	/// <summary>
	/// If true, will ignore all effects of time scale (If your menu doesn't fade in this is why).
	/// </summary>
	[Tooltip("If true, will ignore all effects of time scale (If your menu doesn't fade in this is why).")]
	public bool ignoreTimeScale = true;

	private bool m_IsShown = false;
	private bool m_IsHidden = false;
	private bool m_IsRunning = false;

	private CanvasGroup m_CanvasGroup;
	private CanvasGroup canvasGroup
	{
		get
		{
			if(m_CanvasGroup == null)
			{
				m_CanvasGroup = GetComponent<CanvasGroup>();
			}

			return m_CanvasGroup;
		}
	}

	private GameObject m_GameObject;
	private GameObject myGameObject
	{
		get
		{
			if(m_GameObject == null)
			{
				m_GameObject = gameObject;
			}

			return m_GameObject;
		}
	}

	public bool IsShown
	{
		get { return m_IsShown; }
	}

	public bool IsHidden
	{
		get { return m_IsHidden; }
	}

	public bool IsRunning
	{
		get { return m_IsRunning; }
	}

	public float Alpha
	{
		get { return canvasGroup.alpha; }
	}

	/// <summary>
	/// Syncs the shown and hidden flags and the interaction settings with the alpha saved in the
	/// scene.
	/// </summary>
	void Awake()
	{
		CheckFadeState();
	}

	/// <summary>
	/// Coroutine for fading in the canvas group.
	/// </summary>
	/// <returns>The in panel routine.</returns>
	public IEnumerator FadeInPanelRoutine()
	{
		if (setActive == true)
		{
			myGameObject.SetActive(true);
		}

		yield return FadeRoutine(true, fadeInDuration);
	}

	public void SetAlpha(float alpha)
	{
		if (alpha > 0 && setActive == true)
		{
			myGameObject.SetActive(true);
		}

		// Stops fades running on this component so they cannot overwrite the alpha just set.
		StopAllCoroutines();
		m_IsRunning = false;

		canvasGroup.alpha = alpha;
		CheckFadeState();
	}

	/// <summary>
	/// Coroutine for fading out the canvas group.
	/// </summary>
	/// <returns>The out panel routine.</returns>
	public IEnumerator FadeOutPanelRoutine()
	{
		// Reactivates the object when setActive is on, so it stays visible while fading out.
		if (setActive == true)
		{
			myGameObject.SetActive(true);
		}

		yield return FadeRoutine(false, fadeOutDuration);
	}

	/// <summary>
	/// Unity also calls this in the editor when the component is added or reset.
	/// </summary>
	public void Reset()
	{
		SetAlpha(0);
	}

	IEnumerator FadeRoutine(bool opaque, float duration)
	{
		m_IsRunning = true;
		CanvasGroup group = canvasGroup;

		// No fade
		if (duration == 0)
		{
			// A zero duration snaps to the end alpha in the same frame.
			group.alpha = opaque ? 1 : 0;
			CheckFadeState();
			m_IsRunning = false;
			yield break;
		}

		float t_AccumulatedTime = 0f;
		float t_TimeLeft;
		// The fade goes on from the alpha the group has now.
		float t_StartAlpha = group.alpha;

		if (opaque)
		{
			// Only the remaining part of the fade is timed. Fading in from alpha 0.25 with
			// duration 1 takes 0.75 s, and an already opaque group takes 0 s, so the loop is
			// skipped.
			t_TimeLeft = Mathf.InverseLerp(1, 0, group.alpha) * duration;
		}
		else
		{
			t_TimeLeft = Mathf.InverseLerp(0, 1, group.alpha) * duration;
		}

		while (t_AccumulatedTime < t_TimeLeft)
		{
			// Clamping makes the last step land exactly on the end value. Unscaled time keeps
			// fades running when timeScale is 0.
			t_AccumulatedTime = Mathf.Clamp(t_AccumulatedTime + (ignoreTimeScale == true ? Time.unscaledDeltaTime : Time.deltaTime), 0, t_TimeLeft);
			if (opaque == true)
			{
				group.alpha = Mathf.Lerp(t_StartAlpha, 1, t_AccumulatedTime / t_TimeLeft);
			}
			else
			{
				group.alpha = Mathf.Lerp(t_StartAlpha, 0, t_AccumulatedTime / t_TimeLeft);
			}
			yield return null;
		}

		CheckFadeState();
		m_IsRunning = false;
	}

	/// <summary>
	/// Alpha is compared approximately. Between 0 and 1 both flags are false and the interaction
	/// settings keep their previous values.
	/// </summary>
	void CheckFadeState()
	{
		CanvasGroup group = canvasGroup;

		if (Mathf.Approximately(group.alpha, 1))
		{
			m_IsShown = true;
			m_IsHidden = false;

			if (setInteraction == true)
			{
				group.interactable = true;
			}

			if (setBlocking == true)
			{
				group.blocksRaycasts = true;
			}
		}
		else if (Mathf.Approximately(group.alpha, 0))
		{
			m_IsShown = false;
			m_IsHidden = true;

			if (setInteraction == true)
			{
				group.interactable = false;
			}

			if (setBlocking == true)
			{
				group.blocksRaycasts = false;
			}

			if (setActive == true)
			{
				// Deactivating the object also stops any coroutines running on it.
				myGameObject.SetActive(false);
			}
		}
		else
		{
			m_IsShown = false;
			m_IsHidden = false;
		}
	}

	void OnValidate()
	{
		if (fadeInDuration <= 0)
		{
			// A duration of 0 or less becomes float.Epsilon, so that fade completes in one frame.
			fadeInDuration = float.Epsilon;
		}

		if (fadeOutDuration <= 0)
		{
			fadeOutDuration = float.Epsilon;
		}
	}
}
