/*
 * Toggles a menu panel when the configured button or key is pressed. Opening unlocks the cursor
 * and fades the attached CanvasGroupFader in, and closing locks the cursor and fades it out.
 */
using UnityEngine;

[RequireComponent(typeof(CanvasGroupFader))]
public class BowPanelController : MonoBehaviour 
{
	private CanvasGroupFader m_Fader = null;
	private CanvasGroupFader fader
	{
		get
		{
			if (m_Fader == null)
			{
				m_Fader = GetComponent<CanvasGroupFader>();
			}

			return m_Fader;
		}
	}

	[SerializeField]
	private string menuAxis = "Button 4";
	[SerializeField]
	private KeyCode menuKeycode = KeyCode.Tab;

	private bool m_MenuOpen = false;

	private void Awake()
	{
		m_MenuOpen = false;
		// The menu starts hidden, and SetAlpha(0) snaps it to transparent without a fade.
		fader.StopAllCoroutines();
		fader.SetAlpha(0);
	}

	private void Update()
	{
		if (Input.GetButtonDown(menuAxis) || Input.GetKeyDown(menuKeycode))
		{
			ToggleMenu();
		}
	}

	public void OpenMenu()
	{
		CursorLocker.Instance.UnlockCursor();
		m_MenuOpen = true;
		// Stopping any running fade first keeps an earlier open or close fade from fighting the
		// new one.
		fader.StopAllCoroutines();
		fader.StartCoroutine(fader.FadeInPanelRoutine());
	}

	public void CloseMenu()
	{
		CursorLocker.Instance.LockCursor();
		m_MenuOpen = false;
		fader.StopAllCoroutines();
		fader.StartCoroutine(fader.FadeOutPanelRoutine());
	}

	public void ToggleMenu()
	{
		if (m_MenuOpen == true)
		{
			CloseMenu();
		}
		else
		{
			OpenMenu();
		}
	}
}
