/*
 * Debug-only singleton that shows Unity log messages in two Text fields, coloured by severity. It
 * freezes on the first assert, error or exception. After each level load it finds the object
 * tagged "Cheat" and hooks its arrow-collision event to open the popup. Outside debug builds, or
 * with the profiler on, Awake never subscribes to the log, so nothing is captured.
 */
using UnityEngine;
using UnityEngine.UI;


public class OutputConsole : MonoBehaviour
{
    private static OutputConsole instance = null;
    private const string cheat = "Cheat";
    [SerializeField]
    private Text condition;
    [SerializeField]
    private Text stacktrace;

    [SerializeField]
    private GameObject popUp;

    private bool errored;

    private ArrowCollisionTriggerEvents arrowEvent;

    private void Awake()
    {
        // Outside debug builds, instance is never set and duplicate consoles are not removed.
        if (Debug.isDebugBuild && !Profiler.enabled)
        {
            if (instance == null)
            {
                instance = this;
            }
            else
            {
                Destroy(gameObject);
                return;
            }

            DontDestroyOnLoad(gameObject);
            // Only the surviving instance subscribes; OnDestroy removes this handler.
            Application.logMessageReceived += CaptureLogThread;
        }
    }

    private void OnLevelWasLoaded(int level)
    {
        if (Debug.isDebugBuild && !Profiler.enabled)
        {
            // Duplicates are destroyed in Awake, so this check keeps them from hooking the new
            // scene's event before they are gone.
            if (instance == this)
            {
                GameObject system = GameObject.FindGameObjectWithTag(cheat);
                if (system != null)
                {
                    arrowEvent = system.GetComponent<ArrowCollisionTriggerEvents>();
                    // The tagged object is searched for again on each load, since the previous
                    // scene's object has been unloaded.
                    arrowEvent.onArrowCollisionEnter.AddListener(ShowLog);
                }
            }
        }
    }

    private void OnDestroy()
    {
        if (Debug.isDebugBuild && !Profiler.enabled)
        {
            if (instance == this)
            {
                Application.logMessageReceived -= CaptureLogThread;
                if (arrowEvent != null)
                {
                    arrowEvent.onArrowCollisionEnter.RemoveListener(ShowLog);
                }
                instance = null;
            }
        }
    }

    public void ShowLog()
    {
        if (Debug.isDebugBuild && !Profiler.enabled)
        {
            popUp.SetActive(true);
        }
    }

    private void CaptureLogThread(string condition, string stacktrace, LogType type)
    {
        // Once an error has been shown, errored is never cleared, so later messages cannot
        // overwrite the first error.
        if (errored)
        {
            return;
        }

        // The parameters shadow the Text fields of the same names, so this. is needed to reach the
        // fields.
        this.condition.text = condition;
        this.stacktrace.text = stacktrace;
        switch (type)
        {
            case LogType.Assert:
            case LogType.Error:
            case LogType.Exception:
                this.condition.color = Color.red;
                errored = true;
                break;
            case LogType.Warning:
                this.condition.color = Color.yellow;
                break;
            default:
                this.condition.color = Color.white;
                break;
        }
    }
}
