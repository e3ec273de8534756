/*
 * Runs the credits as a coroutine from Start. Each Credit's title and names are written into the
 * shared Text fields. The sign animator then shows them for one padded wait and hides them for
 * another. After the last entry the sign is switched off, and the level cutscene controller, if
 * present, is told the cutscene is done. OpenEyes and CloseEyes forward to the eyes overlay.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;
using DG.Tweening;

public class Credits : MonoBehaviour
{
    // Inspector variables
    [SerializeField] private float m_TimeNamesShown;
    [SerializeField] private float m_TimeBetweenNames;
    [SerializeField] private Animator m_SignAnimator;
    [SerializeField] private GameObject m_TutorialSign;
    [SerializeField] private Text m_Title;
    [SerializeField] private Text[] m_Names;
    [SerializeField] private Credit[] m_Credits;

    // Variables
    private float time;
    private WaitForSeconds timeNamesShown;
    private WaitForSeconds timeBetweenNames;

    // Use this for initialization
    private IEnumerator Start()
    {
        // The sign's show and hide animation lengths pad each wait beyond the inspector value;
        // e.g. m_TimeNamesShown 3 gives a 4.833 s hold.
        timeNamesShown = new WaitForSeconds(m_TimeNamesShown + EnemyDefense.signShowAnimLength);
        timeBetweenNames = new WaitForSeconds(m_TimeBetweenNames + EnemyDefense.signHideAnimLength);
        yield return Play();
    }

    // Loop through the credits
    private IEnumerator Play()
    {
        // While the tutorial sign is still visible, one between-names interval passes before the
        // credit sign is activated.
        if (m_TutorialSign != null && m_TutorialSign.activeSelf)
            yield return timeBetweenNames;

        m_SignAnimator.gameObject.SetActive(true);

        for (int i = 0; i < m_Credits.Length; ++i)
        {
            // Set title and names
            m_Title.text = m_Credits[i].title;
            for (int j = 0; j < m_Names.Length; ++j)
            {
                // Text fields beyond this credit's names are blanked; e.g. three fields with a
                // two-name credit leave the third empty. Names beyond the number of fields are not
                // shown.
                if (j < m_Credits[i].names.Length)
                    m_Names[j].text = m_Credits[i].names[j];
                else
                    m_Names[j].text = string.Empty;
            }

            // Interpolate UI
            AudioEffectsPlayer.Instance.signAudio.PlayShow();
            m_SignAnimator.SetBool("Show", true);
            yield return timeNamesShown;

            AudioEffectsPlayer.Instance.signAudio.PlayHide();
            m_SignAnimator.SetBool("Show", false);
            yield return timeBetweenNames;
        }
        m_SignAnimator.gameObject.SetActive(false);
        // A final hold after the sign is hidden delays the cutscene completion call by one shown
        // interval.
        yield return timeNamesShown;
        
        if (LevelCutsceneController.Instance != null)
        {
            LevelCutsceneController.Instance.CutsceneDone();
        }
    }

    public void OpenEyes()
    {
        EyesOverlay.Instance.OpenEyes();
    }

    public void CloseEyes()
    {
        EyesOverlay.Instance.CloseEyes();
    }

    /// <summary>
    /// Serializable so the credit entries can be edited as an array in the inspector.
    /// </summary>
    [Serializable]
    public struct Credit
    {
        public string title;
        public string[] names;
    }
}
