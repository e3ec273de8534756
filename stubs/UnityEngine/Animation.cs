// Stands in for Unity's Mecanim runtime: Animator, AnimatorStateInfo, AnimatorControllerParameter(+Type),
// StateMachineBehaviour, ScriptableObject, and LODGroup/LOD. An animator controller is an asset, so the host
// gives each Animator its parameters, states (length, tag, loop, clip events, behaviours) and transitions
// through the few public members marked "Host-facing" below. Transitions are instant (never "in transition").
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }

    public class AnimatorControllerParameter
    {
        public string name { get; set; }
        public int nameHash { get { return Animator.StringToHash(name); } }
        public AnimatorControllerParameterType type { get; set; }
        public bool defaultBool { get; set; }
        public float defaultFloat { get; set; }
        public int defaultInt { get; set; }
    }

    public struct AnimatorStateInfo
    {
        private int m_Name;
        private int m_Path;
        private int m_Tag;
        private float m_Length;
        private float m_NormalizedTime;
        private bool m_Loop;

        internal AnimatorStateInfo(int name, int path, int tag, float length, float normalizedTime, bool loop)
        {
            m_Name = name; m_Path = path; m_Tag = tag; m_Length = length; m_NormalizedTime = normalizedTime; m_Loop = loop;
        }

        public int shortNameHash { get { return m_Name; } }
        public int nameHash { get { return m_Path; } }
        public int tagHash { get { return m_Tag; } }
        /// <summary>Duration of the state in seconds (clip length over the state's speed).</summary>
        public float length { get { return m_Length; } }
        /// <summary>Integer part: loops done; fraction: progress in the current loop. Keeps rising past 1 when not looping.</summary>
        public float normalizedTime { get { return m_NormalizedTime; } }
        public bool loop { get { return m_Loop; } }
        public bool IsName(string name) { int h = Animator.StringToHash(name); return h == m_Name || h == m_Path; }
        public bool IsTag(string tag) { return Animator.StringToHash(tag) == m_Tag; }
    }

    public class ScriptableObject : Object
    {
        public ScriptableObject() { }
    }

    /// <summary>Attached to states with AnimatorState.AddBehaviour. A behaviour instance shared by several states
    /// stands for a sub-state machine: OnStateMachineEnter runs when one of its states is entered from a state that
    /// does not hold it (or on the animator's start).</summary>
    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateMachineEnter(Animator animator, int stateMachinePathHash) { }
    }

    /// <summary>Host-facing: a clip event, sent to the Animator's GameObject by name (SendMessage) at `time` seconds into the state.</summary>
    [Serializable]
    public class AnimationClipEvent
    {
        public float time;
        public string function;
        public object argument;
    }

    /// <summary>Host-facing: one state of an animator layer, made by Animator.AddState.</summary>
    [Serializable]
    public class AnimatorState
    {
        public string name;
        public float length;
        public string tag;
        public bool loop;
        /// <summary>State entered when a non-looping state reaches its end (null: stay at the end).</summary>
        public string next;
        /// <summary>Optional float parameter multiplying this state's speed (Unity's state speed multiplier).</summary>
        public string speedParameter;
        public List<AnimationClipEvent> events = new List<AnimationClipEvent>();
        public List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();

        /// <summary>Host-facing: a clip event at `time` seconds; `arg` is an int, float, string or object (or null: no argument).</summary>
        public AnimatorState AddEvent(float time, string function, object arg = null)
        {
            events.Add(new AnimationClipEvent { time = time, function = function, argument = arg });
            return this;
        }

        /// <summary>Host-facing: attaches a behaviour (the same instance on several states makes them one sub-state machine).</summary>
        public AnimatorState AddBehaviour(StateMachineBehaviour behaviour)
        {
            behaviours.Add(behaviour);
            return this;
        }
    }

    [Serializable]
    internal class AnimatorTransitionData
    {
        public string from;     // a state's name or "Any"
        public string to;
        public string parameter;
        public float value;
    }

    [Serializable]
    internal class AnimatorLayerData
    {
        public List<AnimatorState> states = new List<AnimatorState>();
        public List<AnimatorTransitionData> transitions = new List<AnimatorTransitionData>();
        public int current;
        public int previous = -1;
        public float time;          // seconds into the current state's clip
        public bool entered;        // enter callbacks done for the current state
    }

    [Serializable]
    internal class AnimatorParameterData
    {
        public string name;
        public int hash;
        public AnimatorControllerParameterType type;
        public float value;
        public float defaultValue;
    }

    public class Animator : Behaviour
    {
        private static readonly List<Animator> s_All = new List<Animator>();
        private static uint[] s_Crc;

        private List<AnimatorLayerData> m_Layers = new List<AnimatorLayerData>();
        private List<AnimatorParameterData> m_Parameters = new List<AnimatorParameterData>();
        private float m_Speed = 1f;
        private bool m_Live;

        #region Host-facing set-up
        /// <summary>Host-facing: declares a parameter; `defaultValue` is a bool, int or float (null: false/0).
        /// Setting an undeclared parameter does nothing, as for a controller without it.</summary>
        public void AddParameter(string name, AnimatorControllerParameterType type, object defaultValue = null)
        {
            float d = defaultValue == null ? 0f : defaultValue is bool b ? (b ? 1f : 0f) : Convert.ToSingle(defaultValue);
            if (FindParameter(StringToHash(name)) != null)
                return;
            m_Parameters.Add(new AnimatorParameterData { name = name, hash = StringToHash(name), type = type, value = d, defaultValue = d });
        }

        /// <summary>Host-facing: adds a state of `length` seconds to `layer`; the first state of a layer is its default.
        /// A non-looping state with `next` moves to that state at its end.</summary>
        public AnimatorState AddState(string name, float length, string tag = null, bool loop = false, string next = null, int layer = 0)
        {
            while (m_Layers.Count <= layer)
                m_Layers.Add(new AnimatorLayerData());
            var state = new AnimatorState { name = name, length = length, tag = tag, loop = loop, next = next };
            m_Layers[layer].states.Add(state);
            return state;
        }

        /// <summary>Host-facing: on `layer`, moves from state `from` (or "Any") to `to` when `parameter` holds: a trigger
        /// is set (and is used up), a bool equals `value` (default true), an int equals `value`, a float exceeds `value`.
        /// Undeclared parameters are declared (trigger when `value` is null, else by the value's type).
        /// From "Any", only a trigger re-enters the current state. States may be added before or after.</summary>
        public void AddTransition(string from, string to, string parameter, object value = null, int layer = 0)
        {
            var data = m_Layers[layer];
            if (FindParameter(StringToHash(parameter)) == null)
                AddParameter(parameter, value == null ? AnimatorControllerParameterType.Trigger : value is bool ? AnimatorControllerParameterType.Bool
                    : value is int ? AnimatorControllerParameterType.Int : AnimatorControllerParameterType.Float);
            float v = value == null ? 1f : value is bool b ? (b ? 1f : 0f) : Convert.ToSingle(value);
            data.transitions.Add(new AnimatorTransitionData { from = from, to = to, parameter = parameter, value = v });
        }
        #endregion

        #region Unity API
        public bool isInitialized { get { Sync(); return m_Live && m_Layers.Count > 0; } }
        public float speed { get { return m_Speed; } set { m_Speed = value; } }
        public int layerCount { get { return m_Layers.Count; } }

        public AnimatorControllerParameter[] parameters
        {
            get
            {
                var result = new AnimatorControllerParameter[m_Parameters.Count];
                for (int i = 0; i < result.Length; ++i)
                {
                    var p = m_Parameters[i];
                    result[i] = new AnimatorControllerParameter { name = p.name, type = p.type, defaultBool = p.defaultValue != 0f, defaultFloat = p.defaultValue, defaultInt = (int)p.defaultValue };
                }
                return result;
            }
        }

        public static int StringToHash(string name)
        {
            if (s_Crc == null)
            {
                var table = new uint[256];
                for (uint n = 0; n < 256; ++n)
                {
                    uint c = n;
                    for (int k = 0; k < 8; ++k)
                        c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    table[n] = c;
                }
                s_Crc = table;
            }
            uint crc = 0xFFFFFFFFu;
            foreach (char ch in name ?? string.Empty)
                crc = s_Crc[(crc ^ (byte)ch) & 0xFF] ^ (crc >> 8);
            return (int)~crc;
        }

        public bool GetBool(string name) { return GetBool(StringToHash(name)); }
        public bool GetBool(int id) { return GetValue(id) != 0f; }
        public float GetFloat(string name) { return GetFloat(StringToHash(name)); }
        public float GetFloat(int id) { return GetValue(id); }
        public int GetInteger(string name) { return GetInteger(StringToHash(name)); }
        public int GetInteger(int id) { return (int)GetValue(id); }

        public void SetBool(string name, bool value) { SetValue(StringToHash(name), value ? 1f : 0f); }
        public void SetBool(int id, bool value) { SetValue(id, value ? 1f : 0f); }
        public void SetFloat(string name, float value) { SetValue(StringToHash(name), value); }
        public void SetFloat(int id, float value) { SetValue(id, value); }
        public void SetInteger(string name, int value) { SetValue(StringToHash(name), value); }
        public void SetInteger(int id, int value) { SetValue(id, value); }
        public void SetTrigger(string name) { SetValue(StringToHash(name), 1f); }
        public void SetTrigger(int id) { SetValue(id, 1f); }
        public void ResetTrigger(string name) { SetValue(StringToHash(name), 0f); }
        public void ResetTrigger(int id) { SetValue(id, 0f); }

        public bool IsInTransition(int layerIndex) { return false; }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            Sync();
            if (layerIndex < 0 || layerIndex >= m_Layers.Count || m_Layers[layerIndex].states.Count == 0)
                return new AnimatorStateInfo();
            return Info(layerIndex);
        }

        /// <summary>Transitions are instant, so there is never a next state (all hashes 0).</summary>
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(); }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) { Play(StringToHash(stateName), layer, normalizedTime); }

        /// <summary>Enters the state at once; with the default time, a state already playing carries on.</summary>
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            Sync();
            int index = -1;
            int l = layer;
            if (l < 0)
            {
                for (l = 0; l < m_Layers.Count && index < 0; ++l)
                    index = IndexOf(m_Layers[l], stateNameHash);
                l--;
            }
            else if (l < m_Layers.Count)
                index = IndexOf(m_Layers[l], stateNameHash);
            if (index < 0)
            {
                Debug.LogWarning("Animator.GotoState: State could not be found");
                return;
            }
            var data = m_Layers[l];
            if (float.IsNegativeInfinity(normalizedTime))
            {
                if (data.current == index)
                    return;
                normalizedTime = 0f;
            }
            Enter(l, index, normalizedTime * data.states[index].length);
        }

        public void PlayInFixedTime(string stateName, int layer = -1, float fixedTime = float.NegativeInfinity) { PlayInFixedTime(StringToHash(stateName), layer, fixedTime); }

        public void PlayInFixedTime(int stateNameHash, int layer = -1, float fixedTime = float.NegativeInfinity)
        {
            float normalized = fixedTime;
            if (!float.IsNegativeInfinity(fixedTime))
            {
                for (int l = 0; l < m_Layers.Count; ++l)
                {
                    if ((layer < 0 || layer == l) && IndexOf(m_Layers[l], stateNameHash) >= 0)
                    {
                        normalized = fixedTime / Length(m_Layers[l].states[IndexOf(m_Layers[l], stateNameHash)]);
                        break;
                    }
                }
            }
            Play(stateNameHash, layer, normalized);
        }
        #endregion

        #region Engine
        internal override void OnAdded()
        {
            base.OnAdded();
            m_Live = false;
            if (!s_All.Contains(this))
                s_All.Add(this);
            // Each Animator runs its own behaviour instances, as Unity instantiates them per Animator.
            var copies = new Dictionary<StateMachineBehaviour, StateMachineBehaviour>();
            foreach (var layer in m_Layers)
                foreach (var state in layer.states)
                    for (int i = 0; i < state.behaviours.Count; ++i)
                    {
                        var original = state.behaviours[i];
                        if (original == null)
                            continue;
                        StateMachineBehaviour copy;
                        if (!copies.TryGetValue(original, out copy))
                        {
                            copy = (StateMachineBehaviour)Activator.CreateInstance(original.GetType());
                            for (Type t = original.GetType(); t != typeof(ScriptableObject); t = t.BaseType)
                                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                                    f.SetValue(copy, f.GetValue(original));
                            copies[original] = copy;
                        }
                        state.behaviours[i] = copy;
                    }
        }

        /// <summary>Once per frame, after scripts' Update: runs every active Animator.</summary>
        internal static void UpdateAll()
        {
            for (int i = s_All.Count - 1; i >= 0; --i)
            {
                if (s_All[i] == null)
                    s_All.RemoveAt(i);
            }
            foreach (var animator in s_All.ToArray())
            {
                if (animator == null)
                    continue;
                animator.Sync();
                if (!animator.m_Live)
                    continue;
                float dt = Time.deltaTime;
                for (int l = 0; l < animator.m_Layers.Count && animator != null && animator.m_Live; ++l)
                    animator.UpdateLayer(l, dt * animator.m_Speed);
            }
        }

        // An Animator loses its state when disabled and starts again from its defaults when enabled (Unity 5).
        internal override void OnLiveChanged() { Sync(); }

        private void Sync()
        {
            bool live = this != null && isActiveAndEnabled && !gameObject.m_Asset;
            if (live && !m_Live)
            {
                foreach (var p in m_Parameters)
                    p.value = p.defaultValue;
                foreach (var layer in m_Layers)
                {
                    layer.current = 0;
                    layer.previous = -1;
                    layer.time = 0f;
                    layer.entered = false;
                }
            }
            m_Live = live;
        }

        private void UpdateLayer(int l, float dt)
        {
            var data = m_Layers[l];
            if (data.states.Count == 0)
                return;
            if (!data.entered)
                RunEnter(l);
            var state = data.states[data.current];
            int current = data.current;
            float before = data.time;
            float multiplier = string.IsNullOrEmpty(state.speedParameter) ? 1f : GetFloat(state.speedParameter);
            data.time += dt * multiplier;
            SendEvents(state, before, data.time);
            if (this == null || !m_Live || data.current != current)
                return;
            foreach (var b in state.behaviours.ToArray())
                if (b != null)
                    b.OnStateUpdate(this, Info(l), l);
            if (data.current != current)
                return;

            // Transitions: Any State first, then the current state's, then the end of a non-looping clip.
            int target = -1;
            for (int pass = 0; pass < 2 && target < 0; ++pass)
            {
                foreach (var t in data.transitions)
                {
                    if (pass == 0 ? t.from != "Any" : t.from != state.name)
                        continue;
                    int to = IndexOf(data, StringToHash(t.to));
                    var p = FindParameter(StringToHash(t.parameter));
                    if (to < 0 || p == null)
                        continue;
                    if (pass == 0 && to == data.current && p.type != AnimatorControllerParameterType.Trigger)
                        continue;
                    bool holds = p.type == AnimatorControllerParameterType.Float ? p.value > t.value : p.value == t.value;
                    if (holds)
                    {
                        if (p.type == AnimatorControllerParameterType.Trigger)
                            p.value = 0f;
                        target = to;
                        break;
                    }
                }
            }
            if (target < 0 && !state.loop && !string.IsNullOrEmpty(state.next) && data.time >= state.length)
                target = IndexOf(data, StringToHash(state.next));
            if (target >= 0)
            {
                Enter(l, target, 0f);
                RunEnter(l);
            }
        }

        private void Enter(int l, int index, float time)
        {
            var data = m_Layers[l];
            if (data.entered)
                data.previous = data.current;
            data.current = index;
            data.time = time;
            data.entered = false;
        }

        private void RunEnter(int l)
        {
            var data = m_Layers[l];
            data.entered = true;
            var state = data.states[data.current];
            var before = data.previous >= 0 && data.previous < data.states.Count ? data.states[data.previous].behaviours : null;
            var behaviours = state.behaviours.ToArray();
            foreach (var b in behaviours)
                if (b != null && (before == null || !before.Contains(b)))
                    b.OnStateMachineEnter(this, StringToHash(LayerName(l)));
            foreach (var b in behaviours)
                if (b != null)
                    b.OnStateEnter(this, Info(l), l);
        }

        private void SendEvents(AnimatorState state, float from, float to)
        {
            if (state.events.Count == 0 || to <= from)
                return;
            float length = Length(state);
            foreach (var e in state.events.ToArray())
            {
                if (state.loop)
                {
                    for (float k = Mathf.Floor(from / length); k * length + e.time < to; k += 1f)
                        if (k * length + e.time >= from)
                            Fire(e);
                }
                else if (e.time >= from && (e.time < to || (to >= length && e.time <= length)))
                    Fire(e);
                if (this == null || !m_Live)
                    return;
            }
        }

        private void Fire(AnimationClipEvent e)
        {
            gameObject.SendMessage(e.function, e.argument, SendMessageOptions.DontRequireReceiver);
        }

        private AnimatorStateInfo Info(int l)
        {
            var data = m_Layers[l];
            var state = data.states[data.current];
            float multiplier = string.IsNullOrEmpty(state.speedParameter) ? 1f : Mathf.Abs(GetFloat(state.speedParameter));
            float duration = multiplier > 0f ? state.length / multiplier : state.length;
            float normalized = data.time / Length(state);
            return new AnimatorStateInfo(StringToHash(state.name), StringToHash(LayerName(l) + "." + state.name),
                StringToHash(state.tag ?? string.Empty), duration, normalized, state.loop);
        }

        private static string LayerName(int l) { return l == 0 ? "Base Layer" : "Layer " + l; }
        private static float Length(AnimatorState state) { return state.length > 0f ? state.length : 1f; }

        private static int IndexOf(AnimatorLayerData data, int hash)
        {
            for (int i = 0; i < data.states.Count; ++i)
                if (StringToHash(data.states[i].name) == hash)
                    return i;
            return -1;
        }

        private AnimatorParameterData FindParameter(int hash)
        {
            foreach (var p in m_Parameters)
                if (p.hash == hash)
                    return p;
            return null;
        }

        private float GetValue(int hash)
        {
            var p = FindParameter(hash);
            return p == null ? 0f : p.value;
        }

        private void SetValue(int hash, float value)
        {
            Sync();
            var p = FindParameter(hash);
            if (p != null)
                p.value = value;
        }
        #endregion
    }

    public struct LOD
    {
        public float screenRelativeTransitionHeight;
        public Renderer[] renderers;

        public LOD(float screenRelativeTransitionHeight, Renderer[] renderers)
        {
            this.screenRelativeTransitionHeight = screenRelativeTransitionHeight;
            this.renderers = renderers;
        }
    }

    public class LODGroup : Component
    {
        [Serializable]
        private class LodEntry
        {
            public float height;
            public Renderer[] renderers;
        }

        // Kept in plain classes so a clone's renderers point at the clone's own renderers.
        private List<LodEntry> m_Lods = new List<LodEntry>();

        public bool enabled = true;
        public Vector3 localReferencePoint;

        public LOD[] GetLODs()
        {
            var result = new LOD[m_Lods.Count];
            for (int i = 0; i < result.Length; ++i)
                result[i] = new LOD(m_Lods[i].height, m_Lods[i].renderers);
            return result;
        }

        /// <summary>Host-facing (also Unity's): sets the levels of detail, most detailed first.</summary>
        public void SetLODs(LOD[] lods)
        {
            m_Lods.Clear();
            foreach (var lod in lods)
                m_Lods.Add(new LodEntry { height = lod.screenRelativeTransitionHeight, renderers = lod.renderers });
        }
    }
}
