// Stand-in for Unity's player loop: the registry of live objects, the frame (fixed steps, Start,
// Update, coroutines, Invoke, LateUpdate, end of frame), destruction, scene loading, and the device
// input that the host feeds in. The host drives it through the public members.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Hosting
{
    public static class Engine
    {
        /// <summary>
        /// Each frame advances game time by exactly 1/60 s, however much real time passes. In
        /// Unity, deltaTime follows the measured length of each real frame.
        /// </summary>
        public const float FrameTime = 1f / 60f;

        public static bool Development { get; set; }
        public static bool QuitRequested { get; set; }
        /// <summary>Where every log line goes (the console by default; tests collect them).</summary>
        public static Action<string> LogWriter = Console.WriteLine;
        public static int ActiveScene { get; private set; } = -1;

        internal static int s_CreatingAssets;
        private static readonly List<GameObject> s_Objects = new List<GameObject>();
        private static List<GameObject> s_Built;
        private static readonly List<KeyValuePair<Object, float>> s_DestroyQueue = new List<KeyValuePair<Object, float>>();
        private static readonly Dictionary<string, MethodInfo> s_Methods = new Dictionary<string, MethodInfo>();
        private static string[] s_SceneNames = new string[0];
        private static Action<int> s_BuildScene;
        private static int s_PendingScene = -1;
        private static AsyncOperation s_PendingOp;
        private static float s_FixedAccumulator;
        private static readonly HashSet<KeyCode> s_ReleaseKeys = new HashSet<KeyCode>();
        private static readonly HashSet<string> s_ReleaseButtons = new HashSet<string>();

        #region Host

        /// <summary>Clears every object, clock and the random sequence, then loads the scene at startScene, as pressing Play does.</summary>
        public static void Start(string[] sceneNames, Action<int> buildScene, int startScene)
        {
            foreach (GameObject go in s_Objects.ToArray()) if (go.transform.parent == null) DestroyNow(go);
            s_Objects.Clear(); s_DestroyQueue.Clear();
            s_SceneNames = sceneNames; s_BuildScene = buildScene;
            s_PendingScene = -1; s_PendingOp = null; s_FixedAccumulator = 0f;
            Time.s_Time = Time.s_UnscaledTime = Time.s_FixedTime = 0f; Time.s_FrameCount = 0; Time.timeScale = 1f;
            Random.Reset();
            Input.s_Held.Clear(); Input.s_ButtonsHeld.Clear(); Input.EndFrame(); Input.s_JoystickNames = new string[0];
            Application.ResetCallbacks();
            PlayerPrefs.Forget();
            QuitRequested = false;
            Load(startScene);
        }

        /// <summary>Makes a prefab: an object outside every scene that receives no messages and is never found.</summary>
        public static GameObject NewAsset(string name)
        {
            s_CreatingAssets++;
            try { return new GameObject(name); } finally { s_CreatingAssets--; }
        }

        public static IEnumerable<GameObject> Objects() { return s_Objects.ToArray(); }

        /// <summary>The application gains or loses focus (the status bar pulled down, another app): OnApplicationFocus to every live behaviour.</summary>
        public static void SetFocus(bool focus) { foreach (MonoBehaviour b in LiveBehaviours()) Message(b, "OnApplicationFocus", focus); }

        public static void Run(float seconds)
        {
            int frames = Mathf.RoundToInt(seconds / FrameTime);
            for (int i = 0; i < frames && !QuitRequested; i++) Step();
        }

        public static void PressKey(KeyCode key) { Input.s_Down.Add(key); Input.s_Held.Add(key); s_ReleaseKeys.Add(key); }
        public static void SetKey(KeyCode key, bool down)
        {
            if (down) { if (Input.s_Held.Add(key)) Input.s_Down.Add(key); }
            else if (Input.s_Held.Remove(key)) Input.s_Up.Add(key);
        }
        public static void PressButton(string name) { Input.s_ButtonsDown.Add(name); Input.s_ButtonsHeld.Add(name); s_ReleaseButtons.Add(name); }
        public static void SetButton(string name, bool down)
        {
            if (down) { if (Input.s_ButtonsHeld.Add(name)) Input.s_ButtonsDown.Add(name); }
            else Input.s_ButtonsHeld.Remove(name);
        }

        /// <summary>Plugs a gamepad in (its name listed) or unplugs it (its entry left empty, as Unity leaves it).</summary>
        public static void SetGamepad(bool connected) { Input.s_JoystickNames = new[] { connected ? "Gamepad" : "" }; }

        /// <summary>One frame of 1/60 s, in Unity's order.</summary>
        public static void Step()
        {
            Time.s_FrameCount++;
            Time.s_UnscaledTime += FrameTime;
            Time.s_Time += FrameTime * Time.timeScale;

            s_FixedAccumulator += FrameTime * Time.timeScale;
            while (s_FixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
            {
                s_FixedAccumulator -= Time.fixedDeltaTime;
                Time.s_FixedTime += Time.fixedDeltaTime;
                Time.s_InFixed = true;
                try
                {
                    Call(LiveBehaviours(), "FixedUpdate");
                    Physics.Simulate();
                    ResumeWaiting(w => w is WaitForFixedUpdate);
                }
                finally { Time.s_InFixed = false; }
            }

            // Start is sent here, after the fixed steps have run. Call skips behaviours that have
            // not started, so a behaviour gets no FixedUpdate in its first frame. Unity calls
            // Start before that object's first FixedUpdate.
            foreach (MonoBehaviour b in LiveBehaviours())
                if (!b.m_Started && b.isActiveAndEnabled) { b.m_Started = true; Message(b, "Start", null); }
            NavMeshAgent.UpdateAll();
            Call(LiveBehaviours(), "Update");
            RunInvokes();
            ResumeWaiting(w => w == null || (w is AsyncOperation && ((AsyncOperation)w).isDone));
            Animator.UpdateAll();
            AudioSource.UpdateAll();
            ParticleSystem.UpdateAll();
            UnityEngine.UI.Graphic.UpdateAll();
            Call(LiveBehaviours(), "LateUpdate");
            ResumeWaiting(w => w is WaitForEndOfFrame);

            ProcessDestroyQueue();
            AdvanceLoad();
            Input.EndFrame();
            foreach (KeyCode k in s_ReleaseKeys) { Input.s_Held.Remove(k); Input.s_Up.Add(k); }
            foreach (string b in s_ReleaseButtons) Input.s_ButtonsHeld.Remove(b);
            s_ReleaseKeys.Clear(); s_ReleaseButtons.Clear();
        }

        #endregion

        #region Messages

        internal static void Log(string line) { LogWriter?.Invoke(line); }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            string key = type.FullName + ":" + name;
            MethodInfo m;
            if (s_Methods.TryGetValue(key, out m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                foreach (MethodInfo candidate in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (candidate.Name == name && candidate.GetParameters().Length <= 1) { m = candidate; break; }
            s_Methods[key] = m;
            return m;
        }

        /// <summary>Calls the named method on one component, as Unity sends a message; false when it has none.</summary>
        internal static bool Message(Component target, string method, object arg)
        {
            MethodInfo m = FindMethod(target.GetType(), method);
            if (m == null) return false;
            try
            {
                object[] args = m.GetParameters().Length == 0 ? null : new[] { arg };
                object result = m.Invoke(target, args);
                if (result is IEnumerator && target is MonoBehaviour) ((MonoBehaviour)target).StartCoroutine((IEnumerator)result);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            catch (ArgumentException e) { Debug.LogException(e); }
            return true;
        }

        private static void Call(List<MonoBehaviour> behaviours, string method)
        {
            foreach (MonoBehaviour b in behaviours)
                if (!b.m_Destroyed && b.m_Started && b.isActiveAndEnabled) Message(b, method, null);
        }

        private static void RunInvokes()
        {
            foreach (MonoBehaviour b in LiveBehaviours())
            {
                if (b.m_Invokes.Count == 0) continue;
                foreach (KeyValuePair<string, float> i in b.m_Invokes.ToArray())
                    if (Time.time >= i.Value && b.m_Invokes.Remove(i)) Message(b, i.Key, null);
            }
        }

        private static void ResumeWaiting(Predicate<object> ready)
        {
            int frame = Time.s_FrameCount;
            foreach (MonoBehaviour b in LiveBehaviours())
                foreach (Coroutine c in b.m_Coroutines.ToArray())
                {
                    object w = c.m_Wait;
                    if (c.m_Done || (c.m_Frame == frame && !(w is WaitForEndOfFrame))) continue;
                    // A WaitForSeconds wakes in whichever ResumeWaiting phase first finds its time
                    // reached. When a fixed step runs, that phase comes after FixedUpdate. Unity
                    // resumes WaitForSeconds only after Update.
                    bool resume = w is WaitForSeconds ? Time.time >= c.m_WakeTime : ready(w);
                    if (resume && !(w is Coroutine)) c.Step();
                }
        }

        #endregion

        #region Registry

        internal static void Register(GameObject go)
        {
            if (go.m_Asset) return;
            s_Objects.Add(go);
            if (s_Built != null) s_Built.Add(go);
        }
        internal static void Unregister(GameObject go) { s_Objects.Remove(go); }

        internal static IEnumerable<Object> Find(Type type)
        {
            foreach (GameObject go in s_Objects.ToArray())
                if (go.activeInHierarchy)
                    foreach (Component c in go.m_Components)
                        if (!c.m_Destroyed && type.IsInstanceOfType(c)) yield return c;
        }

        internal static List<MonoBehaviour> LiveBehaviours()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in s_Objects.ToArray())
                if (go.activeInHierarchy)
                    foreach (Component c in go.m_Components)
                        if (c is MonoBehaviour && !c.m_Destroyed && ((MonoBehaviour)c).m_Awoken) list.Add((MonoBehaviour)c);
            return list;
        }

        internal static void ComponentAdded(Component c)
        {
            MonoBehaviour b = c as MonoBehaviour;
            if (s_Built != null || c.gameObject.m_Asset || !c.gameObject.activeInHierarchy) return;
            if (b == null) c.OnLiveChanged(); else Wake(b);
        }

        private static void Wake(MonoBehaviour b)
        {
            if (!b.m_Awoken) { b.m_Awoken = true; Message(b, "Awake", null); }
            if (b.m_Enabled && !b.m_Destroyed && b.gameObject.activeInHierarchy) Message(b, "OnEnable", null);
        }

        internal static void ActivationChanged(GameObject go, bool active)
        {
            if (go.m_Asset || s_Built != null) return;
            foreach (Component c in go.GetComponentsInChildren<Component>(true))
                if (!(c is MonoBehaviour)) c.OnLiveChanged();
            foreach (MonoBehaviour b in go.GetComponentsInChildren<MonoBehaviour>(true))
            {
                if (b.gameObject != go && !b.gameObject.activeInHierarchy && active) continue;
                if (b.gameObject != go && !BelowActive(b.transform, go) && !active) continue;
                if (active) Wake(b);
                else
                {
                    if (b.m_Awoken && b.m_Enabled) Message(b, "OnDisable", null);
                    b.StopAllCoroutines();
                }
            }
        }

        // Whether every object between t and top is active itself (so top's change reaches t).
        private static bool BelowActive(Transform t, GameObject top)
        {
            for (; t != null && t.gameObject != top; t = t.parent) if (!t.gameObject.m_ActiveSelf) return false;
            return true;
        }

        internal static void EnabledChanged(Behaviour b, bool enabled)
        {
            MonoBehaviour m = b as MonoBehaviour;
            if (m == null || s_Built != null || !m.m_Awoken) return;
            Message(m, enabled ? "OnEnable" : "OnDisable", null);
        }

        #endregion

        #region Destruction

        internal static void QueueDestroy(Object obj, float delay) { s_DestroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay)); }

        private static void ProcessDestroyQueue()
        {
            foreach (KeyValuePair<Object, float> d in s_DestroyQueue.ToArray())
                if (Time.time >= d.Value) { s_DestroyQueue.Remove(d); if (d.Key) DestroyNow(d.Key); }
        }

        internal static void DestroyNow(Object obj)
        {
            GameObject go = obj as GameObject;
            if (go != null)
            {
                bool active = go.activeInHierarchy;
                foreach (MonoBehaviour b in go.GetComponentsInChildren<MonoBehaviour>(true))
                {
                    if (active && b.gameObject.activeInHierarchy && b.m_Awoken && b.m_Enabled) Message(b, "OnDisable", null);
                    if (b.m_Awoken) Message(b, "OnDestroy", null);
                    b.StopAllCoroutines();
                }
                MarkDestroyed(go.transform);
                if (go.transform.parent != null) go.transform.parent.m_Children.Remove(go.transform);
                return;
            }
            Component c = obj as Component;
            if (c != null && !(c is Transform))
            {
                MonoBehaviour b = c as MonoBehaviour;
                if (b != null && b.m_Awoken)
                {
                    if (b.m_Enabled && b.gameObject.activeInHierarchy) Message(b, "OnDisable", null);
                    Message(b, "OnDestroy", null);
                    b.StopAllCoroutines();
                }
                c.gameObject.m_Components.Remove(c);
            }
            obj.m_Destroyed = true;
        }

        private static void MarkDestroyed(Transform t)
        {
            foreach (Transform child in t.m_Children.ToArray()) MarkDestroyed(child);
            foreach (Component c in t.gameObject.m_Components) c.m_Destroyed = true;
            t.gameObject.m_Destroyed = true;
            s_Objects.Remove(t.gameObject);
        }

        #endregion

        #region Scenes

        internal static string SceneName(int index) { return index >= 0 && index < s_SceneNames.Length ? s_SceneNames[index] : ""; }
        internal static int SceneIndex(string name) { return Array.IndexOf(s_SceneNames, name); }

        internal static void RequestLoad(int index, AsyncOperation op)
        {
            if (index < 0 || index >= s_SceneNames.Length) { Debug.LogError("Scene " + index + " couldn't be loaded: it is not in the build settings"); return; }
            s_PendingScene = index;
            s_PendingOp = op;
        }

        private static void AdvanceLoad()
        {
            if (s_PendingScene < 0) return;
            if (s_PendingOp != null)
            {
                // Load progress rises by a fixed 0.9/30 each frame, so it reaches 0.9 after 30
                // frames whatever the scene holds. In Unity, progress tracks the actual loading
                // work.
                s_PendingOp.m_Progress = Mathf.Min(0.9f, s_PendingOp.m_Progress + 0.9f / 30f);
                if (s_PendingOp.m_Progress < 0.9f || !s_PendingOp.allowSceneActivation) return;
            }
            AsyncOperation op = s_PendingOp;
            int index = s_PendingScene;
            s_PendingScene = -1; s_PendingOp = null;
            Load(index);
            if (op != null) op.isDone = true;
        }

        private static void Load(int index)
        {
            foreach (GameObject go in s_Objects.ToArray())
                if (go.transform.parent == null && !go.m_DontDestroy && !go.m_Destroyed) DestroyNow(go);
            s_DestroyQueue.RemoveAll(d => !d.Key);
            ActiveScene = index;
            List<GameObject> built = s_Built = new List<GameObject>();
            try { s_BuildScene(index); }
            finally { s_Built = null; }
            foreach (GameObject go in built)
                if (!go.m_Destroyed && !go.m_Asset && go.activeInHierarchy)
                    foreach (Component c in go.m_Components.ToArray())
                        if (c is MonoBehaviour && !c.m_Destroyed) Wake((MonoBehaviour)c);
                        else if (!c.m_Destroyed) c.OnLiveChanged();
            foreach (MonoBehaviour b in LiveBehaviours()) Message(b, "OnLevelWasLoaded", index);
        }

        #endregion
    }
}
