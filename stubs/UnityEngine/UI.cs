// Stand-in for Unity's UI system (UnityEngine.UI), its events (UnityEngine.Events) and the base of its
// components (UnityEngine.EventSystems). Graphics keep their colour, sprite, fill and text and draw
// nothing; CrossFadeAlpha runs over time; events call their listeners in order.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour { }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    /// <summary>Listeners are kept in a List so that Instantiate gives a clone its own copy. A
    /// persistent (inspector) listener is an AddListener call made by the host when it builds the scene.</summary>
    [Serializable]
    public abstract class UnityEventBase
    {
        internal List<Delegate> m_Calls = new List<Delegate>();

        protected void AddCall(Delegate call) { if (call != null) m_Calls.Add(call); }
        protected void RemoveCall(Delegate call) { m_Calls.Remove(call); }
        // A copy, so a listener may add or remove listeners while the event runs.
        protected Delegate[] Calls() { return m_Calls.ToArray(); }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { AddCall(call); }
        public void RemoveListener(UnityAction call) { RemoveCall(call); }
        public void Invoke() { foreach (Delegate d in Calls()) ((UnityAction)d)(); }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { AddCall(call); }
        public void RemoveListener(UnityAction<T0> call) { RemoveCall(call); }
        public void Invoke(T0 arg0) { foreach (Delegate d in Calls()) ((UnityAction<T0>)d)(arg0); }
    }

    [Serializable]
    public abstract class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) { AddCall(call); }
        public void RemoveListener(UnityAction<T0, T1> call) { RemoveCall(call); }
        public void Invoke(T0 arg0, T1 arg1) { foreach (Delegate d in Calls()) ((UnityAction<T0, T1>)d)(arg0, arg1); }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.EventSystems;
    using UnityEngine.Events;

    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        private static int s_Frame;

        [SerializeField] private Color m_Color = Color.white;
        // The canvas renderer's alpha, which CrossFadeAlpha moves from m_FadeFrom to m_FadeTo.
        private float m_FadeAlpha = 1f;
        private float m_FadeFrom, m_FadeTo, m_FadeDuration, m_FadeElapsed;
        private bool m_Fading, m_FadeUnscaled;
        private int m_FadeFrame;

        public virtual Color color { get { return m_Color; } set { m_Color = value; } }
        public RectTransform rectTransform { get { return transform as RectTransform; } }

        /// <summary>Host-facing: the alpha this graphic is drawn with, its colour's alpha times the
        /// cross-fade alpha (enclosing CanvasGroups not included).</summary>
        public float shownAlpha { get { return m_Color.a * m_FadeAlpha; } }

        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            m_Fading = false;
            if (m_FadeAlpha == alpha) return;
            // The fade runs as a coroutine of this object: an inactive one jumps to the end.
            if (duration <= 0f || !gameObject.activeInHierarchy)
            {
                m_FadeAlpha = alpha;
                return;
            }
            m_Fading = true;
            m_FadeFrom = m_FadeAlpha;
            m_FadeTo = alpha;
            m_FadeDuration = duration;
            m_FadeElapsed = 0f;
            m_FadeUnscaled = ignoreTimeScale;
            m_FadeFrame = s_Frame;
        }

        /// <summary>Once per frame: advances the cross-fades of active graphics. A fade whose object was
        /// inactive for a frame has stopped, as its coroutine would have.</summary>
        internal static void UpdateAll()
        {
            s_Frame++;
            foreach (Graphic g in Object.FindObjectsOfType<Graphic>())
            {
                if (!g.m_Fading) continue;
                if (g.m_FadeFrame != s_Frame - 1) { g.m_Fading = false; continue; }
                g.m_FadeFrame = s_Frame;
                g.m_FadeElapsed += g.m_FadeUnscaled ? Time.unscaledDeltaTime : Time.deltaTime;
                float t = Math.Min(1f, g.m_FadeElapsed / g.m_FadeDuration);
                g.m_FadeAlpha = g.m_FadeFrom + (g.m_FadeTo - g.m_FadeFrom) * t;
                if (t >= 1f) g.m_Fading = false;
            }
        }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private float m_FillAmount = 1f;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Math.Clamp(value, 0f, 1f); } }
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] private string m_Text = "";

        public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
    }

    public class Selectable : UIBehaviour { }

    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }

        [SerializeField] private float m_MinValue = 0f;
        [SerializeField] private float m_MaxValue = 1f;
        [SerializeField] private float m_Value;
        [SerializeField] private SliderEvent m_OnValueChanged = new SliderEvent();

        public SliderEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

        /// <summary>Kept within m_MinValue..m_MaxValue; a change calls onValueChanged with the new value.</summary>
        public virtual float value
        {
            get { return m_Value; }
            set
            {
                float v = Math.Clamp(value, m_MinValue, m_MaxValue);
                if (v == m_Value) return;
                m_Value = v;
                m_OnValueChanged.Invoke(v);
            }
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : UIBehaviour { }

    public class GridLayoutGroup : LayoutGroup
    {
        public enum Constraint { Flexible = 0, FixedColumnCount = 1, FixedRowCount = 2 }

        [SerializeField] private Vector2 m_CellSize = new Vector2(100f, 100f);
        [SerializeField] private Constraint m_Constraint = Constraint.Flexible;
        [SerializeField] private int m_ConstraintCount = 2;

        public Vector2 cellSize { get { return m_CellSize; } set { m_CellSize = value; } }
        public Constraint constraint { get { return m_Constraint; } set { m_Constraint = value; } }
        public int constraintCount { get { return m_ConstraintCount; } set { m_ConstraintCount = Math.Max(1, value); } }
    }
}
