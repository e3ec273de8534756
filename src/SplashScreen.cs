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
        // Records World as the next requested level before switching to the Loading scene.
        LevelLoader.NextRequestedLevel = Level.World;
    }

    private void Update()
    {
        if (Time.unscaledTime > Timer)
        {
            SceneManager.LoadScene(Level.Loading);
        }
    }
}
