using UnityEngine;
using UnityEngine.SceneManagement;

public class SplashScreen : MonoBehaviour
{
    [SerializeField]
    private float m_Time;
    private float TimeOnScreen { get { return m_Time; } }

    private float Timer;

    private void Start()
    {
        // Unscaled time keeps the splash duration independent of timeScale.
        Timer = Time.unscaledTime + TimeOnScreen;
        // Records level 2 as the next requested level before switching to build index 1.
        LevelLoader.NextRequestedLevel = 2;
    }

    private void Update()
    {
        if (Time.unscaledTime > Timer)
        {
            SceneManager.LoadScene(1);
        }
    }
}
