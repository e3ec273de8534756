/*
 * The wave-selection board. Awake flattens every wave of every wave system into one list. The
 * board shows that list ten slots at a time, starting at m_currentOffset. A hit on a slot writes
 * the level and wave into the current save and loads the Loading scene. Previous at offset 0 acts
 * as Back and returns to the world signs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// waveIndex is the wave's index within its system, and levelIndex is the system's position in
/// m_waveSystems. totalWaveIndex is the number of waves in all earlier systems, so every wave of
/// one system shares it.
/// </summary>
public class WaveInfo
{
    public int waveIndex = -1;
    public int totalWaveIndex = -1;
    public int levelIndex = -1;
}

public class WaveSelectionController : MonoBehaviour
{
    [SerializeField]
    private WaveSelectionOption[] m_positions;
    [SerializeField]
    private WaveSelectButton m_previousButton;
    [SerializeField]
    private WaveSelectButton m_nextButton;
    [SerializeField]
    private Archery.WaveSystem.WaveSystem[] m_waveSystems;

    private int m_totalWaveCount;
    private int m_currentOffset;
    private List<WaveInfo> m_waveInfo;
    // Use this for initialization
    void Awake()
    {
        SetupSystem();
    }

    void SetupSystem()
    {
        m_waveInfo = new List<WaveInfo>();
        int levelIndex = 0;

        for (int i = 0; i < m_waveSystems.Length; i++)
        {
            Archery.WaveSystem.WaveSystem waveSystem = m_waveSystems[i];

            for (int j = 0; j < waveSystem.waves.Count;j++)
            {
                // Systems with 3 and 4 waves produce (wave,total,level) entries (0,0,0) to
                // (2,0,0), then (0,3,1) to (3,3,1).
                m_waveInfo.Add(new WaveInfo() { waveIndex = j, totalWaveIndex = m_totalWaveCount, levelIndex = levelIndex });
            }
            levelIndex++;
            m_totalWaveCount += waveSystem.waves.Count; 
        }
    }

    IEnumerator UpdateOptions()
    {
        for (int i = 0; i < m_positions.Length;i++)
        {
            m_positions[i].SetShown(false);
        }

        // All boards hide first, then the labels change after 0.5 s of scaled time.
        yield return new WaitForSeconds(0.5f);

        for (int i = 0; i < m_positions.Length;i++)
        {

            if (i + m_currentOffset > m_waveInfo.Count)
            {
                m_positions[i].SetText(string.Empty);
            }
            else
            {
                // Labels are 1-based: at offset 10, slot i shows 11+i.
                m_positions[i].SetText((i + m_currentOffset + 1).ToString());
                m_positions[i].SetShown(true);
                m_positions[i].SetLocked(false);
            }
        }
    }

    void UpdateButtonStates()
    {
        m_previousButton.gameObject.SetActive(true);

        if (m_currentOffset == 0)
        {
            m_previousButton.SetText("Back");
        }
        else
        {
            
            m_previousButton.SetText("Previous");
        }

        // The entry just past the last wave also counts. With 25 waves, Next hides once the offset
        // reaches 16.
        if (m_currentOffset >= m_waveInfo.Count + 1 - 10)
        {
            
            m_nextButton.gameObject.SetActive(false);
        }
        else
        {
            m_nextButton.gameObject.SetActive(true);
        }
    }

    void SelectLevelFromIndex(int index)
    {
        if (index + m_currentOffset > m_waveInfo.Count)
        {
            return;
        }

        // The slot just after the last listed wave loads LevelFour directly and leaves the save
        // unchanged.
        if (index + m_currentOffset == m_waveInfo.Count)
        {
            LevelLoader.NextRequestedLevel = Level.LevelFour;
            UnityEngine.SceneManagement.SceneManager.LoadScene(Level.Loading);
            return;
        }

		Save save = SaveController.GetCurrentSave ();

        WaveInfo waveInfo = m_waveInfo[index + m_currentOffset];

        // The first wave of a later level is saved as the previous level positioned past its last
        // wave. With levelIndex 1 and 3 earlier waves: levelIndex = LevelOne (3), wave = 3,
        // previousLevels = 0.
        if (waveInfo.levelIndex != 0 && waveInfo.waveIndex == 0)
        {
            Archery.WaveSystem.WaveSystem previousSystem = m_waveSystems[waveInfo.levelIndex - 1].GetComponent<Archery.WaveSystem.WaveSystem>();

			save.levelIndex = waveInfo.levelIndex-1+Level.LevelOne;
			save.wave = previousSystem.waves.Count;
			save.previousLevels = waveInfo.totalWaveIndex - previousSystem.waves.Count;
            SaveController.UpdateCurrentSave(save);

			LevelLoader.NextRequestedLevel = save.levelIndex;
            UnityEngine.SceneManagement.SceneManager.LoadScene(Level.Loading);
        }
        else
        {
			// For entry (1,3,1), this gives wave 1, previousLevels 3 and levelIndex LevelOne+1 =
			// 4.
			save.wave = waveInfo.waveIndex;
			save.previousLevels = waveInfo.totalWaveIndex;
			save.levelIndex = waveInfo.levelIndex+Level.LevelOne;
            SaveController.UpdateCurrentSave(save);

			LevelLoader.NextRequestedLevel = save.levelIndex;
            UnityEngine.SceneManagement.SceneManager.LoadScene(Level.Loading);
        }
    }

    public void HitTarget(int index)
    {
        if (Debug.isDebugBuild && !Profiler.enabled)
            Debug.Log("Got a hit target " + index);

        SelectLevelFromIndex(index);
    }

    public void HitPrevious()
    {
        // At the first page this button is Back: it hides the board and hands control to the world
        // menu.
        if (m_currentOffset == 0)
        {
            m_previousButton.gameObject.SetActive(false);
            m_nextButton.gameObject.SetActive(false);

            for (int i = 0; i < m_positions.Length; i++)
            {
                m_positions[i].SetShown(false);
            }
            WorldMenuController.Instance.ShowSigns();
        }
        else
        {
            m_currentOffset -= 10;

            // Paging backward never goes below offset 0.
            if (m_currentOffset < 0)
                m_currentOffset = 0;

            StartCoroutine(UpdateOptions());
            UpdateButtonStates();
        }

        
    }

    public void HitNext()
    {
        m_currentOffset += 10;

        // A step past the end is undone, so the offset does not change.
        if (m_currentOffset > m_waveInfo.Count)
            m_currentOffset -= 10;

        StartCoroutine(UpdateOptions());
        UpdateButtonStates();
    }

    public void StartCheat()
    {
        // Runs only in debug builds. It selects save slot 0 and shows the first page.
        if (!Debug.isDebugBuild)
            return;
        
        m_currentOffset = 0;

        for (int i = 0; i < m_positions.Length; i++)
        {
            m_positions[i].gameObject.SetActive(true);
        }

		SaveController.SetCurrentSaveIndex (0);

        StartCoroutine(UpdateOptions());
        UpdateButtonStates();
    }

    public void ShowWavesForSave()
    {
        m_currentOffset = 0;

        StartCoroutine(UpdateOptions());
        UpdateButtonStates();
    }
}
