/*
 * Shows one main-menu save slot. UpdateGUI reads the save at gameSaveIndex from SaveController and
 * makes either the new-game group or the continue group visible, with the wave number shown on the
 * continue group. Awake hides both groups so neither shows before Start calls UpdateGUI, and
 * DeleteSave resets the slot and redraws it.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainMenuGameButton : MonoBehaviour 
{
    public int gameSaveIndex;
    public CanvasGroup newGameCanvasGroup;
    public CanvasGroup continueGameCanvasGroup;
    public Text waveTextLabel;

	private MainMenuArrowPanel[] m_ArrowPanels;

    void Awake()
    {
        SetNewGameCanvasGroupAlpha(0f);
        SetContinueGameCanvasGroupAlpha(0f);

		// Passing true also collects arrow panels on inactive children.
		m_ArrowPanels = GetComponentsInChildren<MainMenuArrowPanel> (true);
    }

    void Start()
    {
        UpdateGUI();
    }

    public void UpdateGUI()
    {
        Save save = SaveController.GetSave(gameSaveIndex);

        if (save.isBlank)
        {
            SetNewGameCanvasGroupAlpha(1f);
            SetContinueGameCanvasGroupAlpha(0f);
        }
        else
        {
			SetWaveNumber (save.wave);

            SetNewGameCanvasGroupAlpha(0f);
            SetContinueGameCanvasGroupAlpha(1f);
        }
    }

    private void SetNewGameCanvasGroupAlpha(float alpha)
    {
        if (newGameCanvasGroup == null)
        {
            return;
        }

        newGameCanvasGroup.alpha = alpha;

        // A zero alpha also deactivates the group's GameObject, so a hidden group is turned off
        // rather than just made transparent.
        if (alpha < Mathf.Epsilon)
            newGameCanvasGroup.gameObject.SetActive(false);
        else
            newGameCanvasGroup.gameObject.SetActive(true);
    }

    private void SetContinueGameCanvasGroupAlpha(float alpha)
    {
        if (continueGameCanvasGroup == null)
        {
            return;
        }

        continueGameCanvasGroup.alpha = alpha;

        if (alpha < Mathf.Epsilon)
            continueGameCanvasGroup.gameObject.SetActive(false);
        else
            continueGameCanvasGroup.gameObject.SetActive(true);
    }

    private void SetWaveNumber(int waveIndex)
    {
        if (waveTextLabel != null)
        {
            // The label adds one to the index, so a wave of 0 shows as "1".
            waveTextLabel.text = (waveIndex + 1).ToString();
        }
    }

    private void SetArrowCounts(int[] arrowCounts)
    {
		if (m_ArrowPanels == null || m_ArrowPanels.Length == 0) 
		{
			return;
		}

		// Stops at the shorter of the two arrays, and makes each panel transparent while setting
		// its count.
		for (int i = 0; i < m_ArrowPanels.Length && i < arrowCounts.Length; i++) 
		{
			m_ArrowPanels [i].SetAlpha (0f);
			m_ArrowPanels [i].SetArrowcount (arrowCounts [i]);
		}
    }

    public void DeleteSave()
    {
        SaveController.ResetSave(gameSaveIndex);
        UpdateGUI();
    }
}
