/*
 * The world menu singleton. Start closes the eyes overlay, writes each save slot onto its sign,
 * and resets stats and score. ShowSignsRoutine then waits for the pool, restores the time scale
 * and volume that the loading screen zeroed, opens the eyes, starts music and raises the signs. A
 * sign hit loads that slot's level. A delete hit enters a confirm mode in which sign 1 resets the
 * slot and sign 2 cancels.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WorldMenuController : MonoBehaviour
{
    public static WorldMenuController Instance { get; private set; }

    [SerializeField]
    private worldSign[] m_worldSigns;
    [SerializeField]
    private Animator m_sureSign;
    [SerializeField]
	private Animator[] m_signAnimators;

    private bool m_inDeleteMode = false;
    private int m_selectedIndex = -1;

	void Awake ()
    {
        // The first instance becomes Instance, and any later copy destroys its own GameObject.
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(gameObject);
            return;
        }
        
	}

    void Start()
    {
        EyesOverlay.Instance.CloseEyesInstant();
        ShowSaveGamesOnSigns();
        StatsRecorder.BeginRecordingAndReset();
        ScoreController.Score = 0;
        StartCoroutine(ShowSignsRoutine());
    }

    IEnumerator DeleteRoutine()
    {
        while (m_inDeleteMode)
        {
            yield return null;
        }
    }

    public void OnSignTargetHit(int signIndex)
    {
        if (m_inDeleteMode)
        {
            // In delete mode, sign 1 is labelled Yes and sign 2 NO. Hits on any other sign are
            // ignored, and the mode continues.
            if (signIndex == 1)
            {
                SaveController.ResetSave(m_selectedIndex);
                m_inDeleteMode = false;
                StartCoroutine(GoBackToNormalMode());
            }
            else if (signIndex == 2)
            {
                m_inDeleteMode = false;
                StartCoroutine(GoBackToNormalMode());
            }
            return;
        }

        SaveController.SetCurrentSaveIndex(signIndex);

        Save save = SaveController.GetCurrentSave();
        StartCoroutine(HideSigns());

		// At wave 0 of any level after LevelOne, the save checks the previous level's cutscene
		// flag. For LevelTwo (4), the index is 4-1-3 = 0. If the cutscene is unseen, the save
		// steps back one level with wave set to int.MaxValue.
		if (save.levelIndex != Level.LevelOne && save.wave == 0
			&& !save.hasSeenCutscene[save.levelIndex-1-Level.LevelOne])
        {
            save.levelIndex--;
            save.wave = int.MaxValue;
            SaveController.UpdateCurrentSave(save);
        }

        LevelLoader.NextRequestedLevel = save.levelIndex;
		UnityEngine.SceneManagement.SceneManager.LoadScene(Level.Loading);
    }

    public IEnumerator GoBackToNormalMode()
    {
		// Signs lower 0.25 s apart and are relabelled after a further 0.5 s. They then rise one at
		// a time.
		for (int i = 0; i < m_signAnimators.Length; i++)
        {
			m_signAnimators[i].SetBool("show", false);
			yield return new WaitForSeconds(0.25f);
        }
        yield return new WaitForSeconds(0.5f);

        ShowSaveGamesOnSigns();

		for (int i = 0; i < m_signAnimators.Length; i++)
        {
			yield return new WaitForSeconds(0.25f);
			m_signAnimators[i].SetBool("show", true);
		}
    }

    public void OnSignDeleteHit(int signIndex)
    {
        if (m_inDeleteMode)
        {
            Debug.LogWarning("Going to delete view inception which is really bad");
            return;
        }

        m_inDeleteMode = true;
        m_selectedIndex = signIndex;
        StartCoroutine(GoIntoDeleteMode());
    }


    void ShowSaveGamesOnSigns()
    {
        m_sureSign.SetBool("show", false);

        Save currentSave = null;

        for (int i = 0; i < SaveController.numberOfSaveSlots; i++)
        {
            currentSave = SaveController.GetSave(i);

			// A slot counts as empty only if it is blank, at LevelOne and has a maxWave of 0.
			// Every other slot shows its delete button.
			if (currentSave.isBlank && currentSave.levelIndex == Level.LevelOne && currentSave.maxWave == 0)
            {
                m_worldSigns[i].HideDelete();
                m_worldSigns[i].SetSignText("Empty");
            }
            else if (currentSave.gameCompleted)
            {
                m_worldSigns[i].ShowDelete();
                m_worldSigns[i].SetSignText("Replay Win");
            }
            else
            {
                m_worldSigns[i].ShowDelete();
                // The displayed wave is 1-based: maxWave 2 with previousLevels 5 shows "Wave 8".
                m_worldSigns[i].SetSignText("Wave " + (currentSave.maxWave + currentSave.previousLevels + 1));
            }

        }


    }

    IEnumerator HideSigns()
    {
		for (int i = 0; i < m_signAnimators.Length; i++)
        {
			m_signAnimators[i].SetBool("show", false);
			yield return new WaitForSeconds(0.25f);
		}
    }

    IEnumerator GoIntoDeleteMode()
    {
        yield return HideSigns();

        yield return new WaitForSeconds(0.5f);

        m_sureSign.SetBool("show", true);

        for (int i = 0; i < m_worldSigns.Length; i++)
        {
            worldSign sign = m_worldSigns[i];
            sign.SetSignText(string.Empty);
            sign.HideDelete();
        }
        // Only signs 1 and 2 are raised, as Yes and NO, so both sign arrays need at least three
        // entries.
        m_worldSigns[1].SetSignText("Yes");
        m_worldSigns[2].SetSignText("NO");

		m_signAnimators[1].SetBool("show", true);
		yield return new WaitForSeconds(0.25f);
		m_signAnimators[2].SetBool("show", true);
    }

    IEnumerator ShowSignsRoutine()
    {
        // Checks the pool once per frame until it reports initialised.
        while (!FastPoolManager.Initialized)
        {
            yield return null;
        }

        // Restores the time scale and volume that LevelLoader set to zero.
        Time.timeScale = 1.0f;
        AudioListener.volume = 1.0f;
        WeaponController.Instance.SelectArrow(Arrow.Type.Standard);
        WeaponController.ArrowInfo.StandardOnly = true;

        yield return EyesOverlay.Instance.OpenEyesRoutine();

        SwarmBackgroundMusic.Instance.PlayWaveMusic();

        WaitForSeconds wait = new WaitForSeconds(0.5f);

		for (int i = 0; i < m_signAnimators.Length; i++)
        {
            yield return wait;
			m_signAnimators[i].SetBool("show", true);
        }
    }

    IEnumerator StartGameRountine()
    {
        Save save = SaveController.GetCurrentSave();
        yield return EyesOverlay.Instance.CloseEyesRoutine();

        LevelLoader.NextRequestedLevel = save.levelIndex;
        UnityEngine.SceneManagement.SceneManager.LoadScene(Level.Loading);
    }

    /// <summary>
    /// The wave-selection Back button uses this to raise the signs again.
    /// </summary>
    public void ShowSigns()
    {
        StartCoroutine(ShowSignsRoutine());
    }
}
