/*
 * Drives the main menu as a set of CanvasGroupFader panels. The ShowFaders coroutine swaps the
 * visible set by fading out panels that are no longer wanted and then fading in the new ones. The
 * two flags m_InTransition and m_LoadingGame make the public actions drop calls that arrive while
 * a swap or scene load is under way. Game cards mirror the save slots from SaveController.
 * Choosing a card with data opens the data panel for resume or delete, and a card without data
 * loads the game at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MainMenuController : MonoBehaviour
{
    public static readonly string logPrefix = "Main Menu Controller: ";

    public CanvasGroupFader mainCardsFader;
    public CanvasGroupFader mainButtonsFader;
    public CanvasGroupFader dataFader;
    public CanvasGroupFader controlsFader;
    public CanvasGroupFader settingsFader;
    public CanvasGroupFader creditsFader;
    public CanvasGroupFader confirmFader;

    public GameCard[] gameCards;

    /// <summary>
    /// While true, calls to ShowFaders and the card, resume and delete actions return without doing
    /// anything; they are dropped, not queued.
    /// </summary>
    bool m_InTransition;
    /// <summary>
    /// Set when a load starts and never cleared here, so once a game starts loading, the menu stays
    /// locked until the scene changes.
    /// </summary>
    bool m_LoadingGame;
    /// <summary>
    /// Card index shared by SelectGameCard, ResumeGame, DeleteGame and LoadNextScene; -1 until a
    /// card is picked, so resume and delete do nothing before then.
    /// </summary>
    int m_LastSelectedCard = -1;

    /// <summary>
    /// Faders ShowFaders last made visible, used to work out what to hide on the next swap.
    /// </summary>
    List<CanvasGroupFader> m_CurrentlyShown = new List<CanvasGroupFader>();

    #region Properties

    public bool InTransition { get { return m_InTransition; } }
    public bool LoadingGame { get { return m_LoadingGame; } }

    #endregion

    #region MonoBehaviour API

    void Start()
    {
        SetGameData();

        // Hides every panel so ShowMainMenu fades them in from invisible; confirmFader is not
        // reset here.
        mainCardsFader.SetAlpha(0);
        mainButtonsFader.SetAlpha(0);
        controlsFader.SetAlpha(0);
        settingsFader.SetAlpha(0);
        creditsFader.SetAlpha(0);
        dataFader.SetAlpha(0);

        FadeInScreen();
    }

    #endregion

    #region Controller API

    public void FadeInScreen()
    {
        OVRFade.BlackOutAll();
        OVRFade.FadeInAll();
        ShowMainMenu();
    }

    public void ShowMainMenu()
    {
        StartCoroutine(ShowFaders(mainCardsFader, mainButtonsFader));
    }

    public void ShowControls()
    {
        StartCoroutine(ShowFaders(controlsFader, mainButtonsFader));
    }

    public void ShowSettings()
    {
        StartCoroutine(ShowFaders(settingsFader, mainButtonsFader));
    }

    public void ShowCredits()
    {
        StartCoroutine(ShowFaders(creditsFader, mainButtonsFader));
    }


    /// <summary>
    /// Select a game card from its index.
    /// </summary>
    public void SelectGameCard(int index)
    {
        if(m_InTransition || m_LoadingGame)
            return;

        m_LastSelectedCard = index;

        // The index is used as given, so it must be a valid gameCards index.
        if (gameCards[m_LastSelectedCard].HasData)
        {
            StartCoroutine(ShowFaders(dataFader, mainButtonsFader));
        }
        else
        {
            StartCoroutine(LoadNextScene(m_LastSelectedCard));
        }
    }

    /// <summary>
    /// Loads the game from the last selected card.
    /// </summary>
    public void ResumeGame()
    {
        if (m_InTransition || m_LoadingGame)
            return;

        // Range check against the save slot count guards the -1 default and any index beyond the
        // slots.
        if (m_LastSelectedCard >= 0 && m_LastSelectedCard < SaveController.numberOfSaveSlots)
        {
            StartCoroutine(LoadNextScene(m_LastSelectedCard));
        }
    }

    /// <summary>
    /// Shows the deletion prompt
    /// </summary>
    public void ShowDeleteConfirm()
    {
        // Show delete confirmation prompt
        StartCoroutine(confirmFader.FadeInPanelRoutine());
    }

    public void CancelDelete()
    {
        StartCoroutine(confirmFader.FadeOutPanelRoutine());
    }

    /// <summary>
    /// Deletes the game from the last selected card.
    /// </summary>
    public void DeleteGame()
    {
        if (m_InTransition || m_LoadingGame)
            return;

        // The confirm prompt fades out separately from the menu swap that follows, because it is
        // not tracked in m_CurrentlyShown.
        StartCoroutine(confirmFader.FadeOutPanelRoutine());

        if (m_LastSelectedCard >= 0 && m_LastSelectedCard < SaveController.numberOfSaveSlots)
        {
            SaveController.ResetSave(m_LastSelectedCard);
            // Refreshes the cards so the wiped slot shows as empty before the main menu fades back
            // in.
            SetGameData();
            ShowMainMenu();
        }
    }

    /// <summary>
    /// Swaps the visible panel set in two phases: fade out panels not requested, wait for the
    /// longest fade-out, then fade in requested panels that are hidden and wait for the longest
    /// fade-in. Panels that stay requested are left alone. Example: going from the main menu
    /// (cards, buttons) to controls (controls, buttons) fades out only the cards, waits their
    /// fadeOutDuration, then fades in controls while the buttons stay on screen.
    /// </summary>
    IEnumerator ShowFaders(params CanvasGroupFader[] faders)
    {
        if (m_InTransition || m_LoadingGame)
            yield break;

        // With no faders, every tracked panel fades out, but m_CurrentlyShown keeps its entries.
        if(faders == null || faders.Length == 0)
        {
            if (m_CurrentlyShown.Count > 0)
            {
                m_InTransition = true;

                float fadeOutTime = 0;

                for (int i = 0; i < m_CurrentlyShown.Count; ++i)
                {
                    CanvasGroupFader fader = m_CurrentlyShown[i];
                    if (fader != null)
                    {
                        fadeOutTime = Mathf.Max(fadeOutTime, fader.fadeOutDuration);
                        StartCoroutine(fader.FadeOutPanelRoutine());
                    }
                }

                yield return new WaitForSeconds(fadeOutTime);

                m_InTransition = false;
            }
            yield break;
        }

        List<CanvasGroupFader> mustShowList = new List<CanvasGroupFader>(faders);
        // Panels shown now but absent from the new request are the ones to hide.
        List<CanvasGroupFader> mustHideList = m_CurrentlyShown.FindAll((obj) => !mustShowList.Contains(obj));

        if (mustHideList.Count > 0)
        {
            m_InTransition = true;

            float fadeOutTime = 0;

            for (int i = 0; i < mustHideList.Count; ++i)
            {
                CanvasGroupFader fader = mustHideList[i];
                if (fader != null)
                {
                    fadeOutTime = Mathf.Max(fadeOutTime, fader.fadeOutDuration);
                    StartCoroutine(fader.FadeOutPanelRoutine());
                }
            }

            if(fadeOutTime > 0)
            {
                yield return new WaitForSeconds(fadeOutTime);
            }
        }

        m_CurrentlyShown.Clear();

        float fadeInTime = 0f;

        for (int i = 0; i < mustShowList.Count; ++i)
        {
            CanvasGroupFader fader = mustShowList[i];
            // A requested panel that is already visible is not faded again but is still recorded
            // as shown; null entries are recorded too.
            if (fader != null && fader.IsHidden)
            {
                fadeInTime = Mathf.Max(fadeInTime, fader.fadeInDuration);
                StartCoroutine(fader.FadeInPanelRoutine());
                // The flag is raised only when something actually fades in, so a request that
                // changes nothing leaves it false.
                m_InTransition = true;
            }
            m_CurrentlyShown.Add(fader);
        }

        if (fadeInTime > 0)
        {
            yield return new WaitForSeconds(fadeInTime);
        }

        m_InTransition = false;
    }

    public void SetGameData()
    {
        // Writes one card per save slot, so gameCards must hold at least
        // SaveController.numberOfSaveSlots entries or indexing throws.
        for(int i = 0; i < SaveController.numberOfSaveSlots; ++i)
        {
            Save saveData = SaveController.GetSave(i);
            this.gameCards[i].SetGameData(saveData);
        }
    }

    IEnumerator LoadNextScene(int saveIndex)
    {
        // Raising the flag first stops any further menu action during the 3 second screen fade.
        m_LoadingGame = true;
        OVRFade.FadeOutAll();
        yield return new WaitForSeconds(3f);

        // Uses the last selected card as the current save slot before its levelIndex is read on
        // the next line.
        SaveController.SetCurrentSaveIndex(m_LastSelectedCard);

        // The Loading scene then loads the save's level, as the world signs do.
        LevelLoader.NextRequestedLevel = SaveController.GetCurrentSave().levelIndex;
        yield return UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(Level.Loading);
    }

    #endregion
}
