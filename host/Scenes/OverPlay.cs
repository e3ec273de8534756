// What sits over the play, each built by one line in the scene that holds it: the back button that
// quits (Splash), the Gear VR back-button menu (World and the levels), the pause menu with the gaze
// pointer that picks its buttons, the cheat signs, the log console and the FPS counter (the levels),
// the wave board's cheat sign, the bow panel and the cursor lock (World), the camera's field-of-view
// and rotation logs (Splash), and the watch for tampered saves (World and the levels).
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static Kit;

public static partial class Scenes
{
    /// <summary>Escape (the Android back button) quits the application.</summary>
    public static void BackButton() { Add<BackButtonQuit>(Obj("Back Button Quit")); }

    /// <summary>The back button as Gear VR wants it: hold for the ring and the global menu, tap twice to quit.</summary>
    public static void UniversalMenu() { Add<AndroidUniversalMenu>(Obj("Android Universal Menu")); }

    /// <summary>Listens for saves changed behind ObscuredPrefs' back; build it before anything that reads a save in Awake.</summary>
    public static void TamperingWatch() { Add<CheatingDetected>(Obj("Cheating Detected")); }

    /// <summary>The main camera's field of view and rotation, logged in a development build.</summary>
    public static void CameraLogs()
    {
        GameObject head = Camera.main.gameObject;
        head.AddComponent<LogCameraFOV>();
        Add<LogRotation>(head, "LogPrefix", "Head rotation: ");
    }

    /// <summary>"NN FPS" at the bottom of the view (hidden in a release build).</summary>
    public static void FpsCounter()
    {
        Canvas canvas = Canvas("FPS Canvas");
        canvas.transform.SetParent(Camera.main.transform, false);
        canvas.transform.localPosition = new Vector3(0f, -0.5f, 1.5f);
        Add<FPSCounter>(canvas.gameObject, "m_FPSText", Label("FPS", canvas.transform, ""));
    }

    /// <summary>The bow panel before the eyes, toggled by Tab or "Button 4", and the cursor lock it frees and locks.</summary>
    public static void BowPanel()
    {
        Add<CursorLocker>(Obj("Cursor Locker"));
        Canvas canvas = Canvas("Bow Panel Canvas");
        canvas.transform.SetParent(Camera.main.transform, false);
        canvas.transform.localPosition = new Vector3(0f, 0f, 1.2f);
        CanvasGroupFader panel = Panel("Bow Panel", canvas.transform, 1f);
        Set(panel, "fadeInDuration", 0.5f, "fadeOutDuration", 0.5f);
        Label("Text", panel.transform, "Bows: Standard Bow");
        panel.gameObject.AddComponent<BowPanelController>();
    }

    /// <summary>
    /// The pause menu ahead of the player's starting pose, on the PauseMenu layer, which the head
    /// draws only while the menu is open: a title and the Resume and Quit buttons, each picked by the
    /// gaze (its trigger's pointer enter and exit wired to OnSelected and OnDeselected).
    /// </summary>
    public static void PauseMenu()
    {
        Camera head = Camera.main;
        head.cullingMask = ~SimplePauseMenu.PauseMenuCullingMask;
        Canvas canvas = Canvas("Pause Menu");
        canvas.transform.position = head.transform.position + new Vector3(0f, 0f, 2.5f);
        GameObject go = canvas.gameObject;
        Animator animator = go.AddComponent<Animator>();
        animator.AddParameter(SimplePauseMenu.showPauseMenuParameterName, AnimatorControllerParameterType.Bool, false);
        animator.AddState("Hidden", 1f, loop: true);
        animator.AddState("Shown", 1f, loop: true);
        animator.AddTransition("Hidden", "Shown", SimplePauseMenu.showPauseMenuParameterName, true);
        animator.AddTransition("Shown", "Hidden", SimplePauseMenu.showPauseMenuParameterName, false);
        SimplePauseMenu menu = Add<SimplePauseMenu>(go, "m_audio", Add<AudioSource>(go, "playOnAwake", false), "m_PauseAnimator", animator,
            "m_openClip", AudioClip.Create("pause-open", 0.5f), "m_closeClip", AudioClip.Create("pause-close", 0.5f));
        Label("Title", canvas.transform, "Paused");
        MenuButton("Resume", canvas.transform, new Vector3(-0.6f, -0.3f, 0f), menu, menu.HidePauseMenu);
        MenuButton("Quit", canvas.transform, new Vector3(0.6f, -0.3f, 0f), menu, menu.ReturnToMainMenu);
        foreach (Transform t in go.GetComponentsInChildren<Transform>(true)) t.gameObject.layer = LayerMask.NameToLayer("PauseMenu");
        Obj("Event System").AddComponent<GazePointer>();
    }

    private static void MenuButton(string name, Transform parent, Vector3 position, SimplePauseMenu menu, UnityAction onClick)
    {
        GameObject go = new GameObject(name + " Button", typeof(RectTransform));
        go.transform.SetParent(parent, false);
        go.transform.localPosition = position;
        Button button = go.AddComponent<Button>();
        button.onClick.AddListener(onClick);
        Label("Text", go.transform, name);
        PointerTarget target = Add<PointerTarget>(go, "size", new Vector2(1f, 0.4f));
        target.onEnter.AddListener(() => menu.OnSelected(button));
        target.onExit.AddListener(() => menu.OnDeselected(button));
    }

    /// <summary>
    /// The cheats, working in a development build: the sign tagged Cheat (which also opens the log
    /// console) shows the three cheat targets: unlimited arrows, invulnerable, skip level.
    /// </summary>
    public static void CheatSigns()
    {
        GameObject go = Obj("Cheats Menu");
        CheatsMenu cheats = go.AddComponent<CheatsMenu>();
        ArrowCollisionTriggerEvents[] targets =
        {
            CheatTarget("Unlimited Arrows", go.transform, new Vector3(-10f, 2.6f, 4f), cheats.UnlimitedArrows),
            CheatTarget("Invulnerable", go.transform, new Vector3(-10f, 2.6f, 1f), cheats.Invulnerable),
            CheatTarget("Skip Level", go.transform, new Vector3(-10f, 2.6f, -2f), cheats.SkipLevel)
        };
        Set(cheats, "cheats", targets);
        GameObject sign = CheatTarget("Cheat Sign", null, new Vector3(-8f, 3.6f, 8f), cheats.StartCheat).gameObject;
        sign.tag = "Cheat";
        sign.SetActive(true);
    }

    private static ArrowCollisionTriggerEvents CheatTarget(string name, Transform parent, Vector3 position, UnityAction handler)
    {
        GameObject go = Obj(name, parent, position);
        Add<BoxCollider>(go, "size", new Vector3(1.5f, 1f, 0.2f));
        go.transform.rotation = Quaternion.LookRotation(go.transform.position - new Vector3(0f, 1.6f, 0f));
        Label("Text", go.transform, name);
        UnityEvent hit = new UnityEvent();
        hit.AddListener(handler);
        ArrowCollisionTriggerEvents events = Add<ArrowCollisionTriggerEvents>(go, "onArrowCollisionEnter", hit);
        go.SetActive(false);
        return events;
    }

    /// <summary>The wave board's cheat sign, above the board: every wave, in a development build.</summary>
    public static void WaveBoardCheat()
    {
        WaveSelectionController board = Object.FindObjectOfType<WaveSelectionController>();
        GameObject go = Obj("Wave Cheat Sign", board.transform, new Vector3(0f, 5.5f, 0f));
        Add<BoxCollider>(go, "size", new Vector3(1.5f, 0.8f, 0.2f));
        Label("Text", go.transform, "All waves");
        UnityEvent hit = new UnityEvent();
        hit.AddListener(board.StartCheat);
        Add<ArrowCollisionTriggerEvents>(go, "onArrowCollisionEnter", hit);
    }

    /// <summary>The development build's log console, beside the cheat sign: the popup with the latest line and its stack trace.</summary>
    public static void LogConsole()
    {
        Canvas canvas = Canvas("Output Console");
        canvas.transform.position = new Vector3(-6f, 2.5f, 6f);
        GameObject popUp = new GameObject("Log Popup", typeof(RectTransform));
        popUp.transform.SetParent(canvas.transform, false);
        Add<OutputConsole>(canvas.gameObject, "condition", Label("Condition", popUp.transform, ""), "stacktrace", Label("Stack Trace", popUp.transform, ""), "popUp", popUp);
        popUp.SetActive(false);
    }
}

/// <summary>
/// The host's stand-in for a button's EventTrigger: its pointer enter and exit events, and the size
/// of the button's rectangle (centred on its transform, facing along its forward axis).
/// </summary>
public class PointerTarget : MonoBehaviour
{
    public Vector2 size = Vector2.one;
    public UnityEvent onEnter = new UnityEvent();
    public UnityEvent onExit = new UnityEvent();
}

/// <summary>
/// The host's stand-in for the EventSystem with a gaze input module and graphic raycaster: each frame
/// the head's gaze is cast on the pointer targets on the layers the head camera draws; entering the
/// nearest raises its onEnter, leaving it its onExit.
/// </summary>
public class GazePointer : MonoBehaviour
{
    private PointerTarget m_Over;

    private void Update()
    {
        Camera head = Camera.main;
        PointerTarget over = null;
        float nearest = float.PositiveInfinity;
        if (head != null)
        {
            Vector3 eye = head.transform.position, gaze = head.transform.forward;
            foreach (PointerTarget t in FindObjectsOfType<PointerTarget>())
            {
                float facing = Vector3.Dot(gaze, t.transform.forward);
                if ((head.cullingMask & (1 << t.gameObject.layer)) == 0 || Mathf.Abs(facing) < 1e-4f) continue;
                float distance = Vector3.Dot(t.transform.position - eye, t.transform.forward) / facing;
                if (distance <= 0f || distance >= nearest) continue;
                Vector3 p = t.transform.InverseTransformPoint(eye + gaze * distance);
                if (Mathf.Abs(p.x) > t.size.x / 2f || Mathf.Abs(p.y) > t.size.y / 2f) continue;
                over = t;
                nearest = distance;
            }
        }
        if (over == m_Over) return;
        if (m_Over != null) m_Over.onExit.Invoke();
        m_Over = over;
        if (over != null) over.onEnter.Invoke();
    }
}
