// Stand-in for Unity's rendering components and assets: Camera (with a real projection), Canvas,
// CanvasGroup, renderers, materials, shaders, textures, sprites, lines and particle systems. They
// keep their state (colours, material properties, line points, whether particles are alive) and
// draw nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

    public class Camera : Behaviour
    {
        [SerializeField] private float m_FieldOfView = 60f;
        [SerializeField] private float m_Aspect = 16f / 9f;
        [SerializeField] private float m_NearClipPlane = 0.3f;
        [SerializeField] private float m_FarClipPlane = 1000f;
        [SerializeField] private bool m_Orthographic;
        [SerializeField] private float m_OrthographicSize = 5f;
        [SerializeField] private int m_CullingMask = -1;
        [SerializeField] private CameraClearFlags m_ClearFlags = CameraClearFlags.Skybox;
        [SerializeField] private Color m_BackgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);

        /// <summary>The first enabled camera tagged "MainCamera" on an active object.</summary>
        public static Camera main
        {
            get
            {
                foreach (Camera c in FindObjectsOfType<Camera>())
                    if (c.enabled && c.CompareTag("MainCamera")) return c;
                return null;
            }
        }

        public float fieldOfView { get { return m_FieldOfView; } set { m_FieldOfView = value; } }
        public float aspect { get { return m_Aspect; } set { m_Aspect = value; } }
        public float nearClipPlane { get { return m_NearClipPlane; } set { m_NearClipPlane = value; } }
        public float farClipPlane { get { return m_FarClipPlane; } set { m_FarClipPlane = value; } }
        public bool orthographic { get { return m_Orthographic; } set { m_Orthographic = value; } }
        public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }
        public int cullingMask { get { return m_CullingMask; } set { m_CullingMask = value; } }
        public CameraClearFlags clearFlags { get { return m_ClearFlags; } set { m_ClearFlags = value; } }
        public Color backgroundColor { get { return m_BackgroundColor; } set { m_BackgroundColor = value; } }

        /// <summary>(0,0) is the bottom left of the view and (1,1) the top right; z is the distance in
        /// front of the camera along its forward axis.</summary>
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float halfHeight = m_Orthographic ? m_OrthographicSize : p.z * (float)Math.Tan(m_FieldOfView * Math.PI / 360.0);
            return new Vector3(0.5f + 0.5f * p.x / (halfHeight * m_Aspect), 0.5f + 0.5f * p.y / halfHeight, p.z);
        }
    }

    public class Canvas : Behaviour
    {
        [SerializeField] private Camera m_WorldCamera;

        public Camera worldCamera { get { return m_WorldCamera; } set { m_WorldCamera = value; } }
    }

    public class CanvasGroup : Component
    {
        [SerializeField] private float m_Alpha = 1f;
        [SerializeField] private bool m_BlocksRaycasts = true;
        [SerializeField] private bool m_Interactable = true;

        public float alpha { get { return m_Alpha; } set { m_Alpha = value; } }
        public bool blocksRaycasts { get { return m_BlocksRaycasts; } set { m_BlocksRaycasts = value; } }
        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
    }

    public class Shader : Object
    {
        private static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();
        private static readonly Dictionary<string, int> s_PropertyIds = new Dictionary<string, int>();

        /// <summary>Every name finds a shader (there are no shader files); the same name gives the same one.</summary>
        public static Shader Find(string name)
        {
            Shader s;
            if (!s_Shaders.TryGetValue(name, out s))
                s_Shaders[name] = s = new Shader { name = name };
            return s;
        }

        public static int PropertyToID(string name)
        {
            int id;
            if (!s_PropertyIds.TryGetValue(name, out id))
                s_PropertyIds[name] = id = s_PropertyIds.Count + 1;
            return id;
        }
    }

    public class Texture : Object { }

    public class Texture2D : Texture { }

    public class Sprite : Object
    {
        /// <summary>Host-facing: a blank sprite with this name (sprites are art, so nothing else).</summary>
        public static Sprite Create(string name) { return new Sprite { name = name }; }
    }

    /// <summary>Properties are kept by their Shader.PropertyToID number in lists. A change replaces the
    /// lists, since Instantiate(material) makes a shallow copy that shares them with the original.</summary>
    public class Material : Object
    {
        [SerializeField] private Shader m_Shader;
        [SerializeField] private Color m_Color = Color.white;
        private List<int> m_FloatIds = new List<int>(), m_TextureIds = new List<int>(), m_OffsetIds = new List<int>();
        private List<float> m_Floats = new List<float>();
        private List<Texture> m_Textures = new List<Texture>();
        private List<Vector2> m_Offsets = new List<Vector2>();

        public Material(Shader shader) { m_Shader = shader; }
        public Material(Material source)
        {
            m_Shader = source.m_Shader;
            m_Color = source.m_Color;
            m_FloatIds = new List<int>(source.m_FloatIds);
            m_Floats = new List<float>(source.m_Floats);
            m_TextureIds = new List<int>(source.m_TextureIds);
            m_Textures = new List<Texture>(source.m_Textures);
            m_OffsetIds = new List<int>(source.m_OffsetIds);
            m_Offsets = new List<Vector2>(source.m_Offsets);
            name = source.name;
        }

        public Shader shader { get { return m_Shader; } set { m_Shader = value; } }
        public Color color { get { return m_Color; } set { m_Color = value; } }

        public void SetFloat(string name, float value) { SetFloat(Shader.PropertyToID(name), value); }
        public void SetFloat(int nameID, float value) { Set(ref m_FloatIds, ref m_Floats, nameID, value); }
        /// <summary>Host-facing (tests): a float property's value, 0 if never set.</summary>
        public float GetFloat(string name) { return GetFloat(Shader.PropertyToID(name)); }
        public float GetFloat(int nameID) { int i = m_FloatIds.IndexOf(nameID); return i < 0 ? 0f : m_Floats[i]; }
        public void SetTexture(string name, Texture value) { Set(ref m_TextureIds, ref m_Textures, Shader.PropertyToID(name), value); }
        public void SetTextureOffset(string name, Vector2 value) { Set(ref m_OffsetIds, ref m_Offsets, Shader.PropertyToID(name), value); }
        /// <summary>Nothing is drawn, so every pass is ready.</summary>
        public bool SetPass(int pass) { return true; }

        private static void Set<T>(ref List<int> ids, ref List<T> values, int id, T value)
        {
            ids = new List<int>(ids);
            values = new List<T>(values);
            int i = ids.IndexOf(id);
            if (i < 0) { ids.Add(id); values.Add(value); }
            else values[i] = value;
        }
    }

    public class Renderer : Component
    {
        [SerializeField] private bool m_Enabled = true;
        [SerializeField] private Material m_Material;
        // True once m_Material is this renderer's own: a copy made by reading material, or set through it.
        private bool m_OwnMaterial;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public Material sharedMaterial { get { return m_Material; } set { m_Material = value; m_OwnMaterial = false; } }
        /// <summary>The first read gives this renderer its own copy of the shared material.</summary>
        public Material material
        {
            get
            {
                if (!m_OwnMaterial && m_Material != null)
                {
                    m_Material = new Material(m_Material);
                    m_Material.name += " (Instance)";
                    m_OwnMaterial = true;
                }
                return m_Material;
            }
            set { m_Material = value; m_OwnMaterial = true; }
        }

        // A clone shares its original's material until it reads material itself.
        internal override void OnAdded() { m_OwnMaterial = false; }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private Color m_Color = Color.white;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public Color color { get { return m_Color; } set { m_Color = value; } }
    }

    public class LineRenderer : Renderer
    {
        private List<Vector3> m_Positions = new List<Vector3>();

        /// <summary>Host-facing: the number of points (Unity 5.3 has no getter for it).</summary>
        public int vertexCount { get { return m_Positions.Count; } }
        /// <summary>Host-facing: one point of the line.</summary>
        public Vector3 GetPosition(int index) { return m_Positions[index]; }

        /// <summary>Keeps the points already set that still fit; new ones start at zero.</summary>
        public void SetVertexCount(int count)
        {
            count = Math.Max(0, count);
            if (count < m_Positions.Count) m_Positions.RemoveRange(count, m_Positions.Count - count);
            while (m_Positions.Count < count) m_Positions.Add(Vector3.zero);
        }

        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= m_Positions.Count)
            {
                Debug.LogError("LineRenderer.SetPosition index out of bounds!");
                return;
            }
            m_Positions[index] = position;
        }
    }

    /// <summary>Particles are not counted one by one: a system knows until when its last particle lives.
    /// While it emits (from Play until Stop, or for duration when not looping) particles keep being born
    /// with emission enabled; each lives startLifetime seconds of game time.</summary>
    public class ParticleSystem : Component
    {
        public struct EmissionModule
        {
            private readonly ParticleSystem m_System;
            internal EmissionModule(ParticleSystem system) { m_System = system; }
            // A default (unbound) module has no system, and setting it does nothing.
            public bool enabled
            {
                get { return m_System != null && m_System.m_EmissionEnabled; }
                set { if (m_System != null) m_System.m_EmissionEnabled = value; }
            }
        }

        public struct VelocityOverLifetimeModule
        {
            private readonly ParticleSystem m_System;
            internal VelocityOverLifetimeModule(ParticleSystem system) { m_System = system; }
            public bool enabled
            {
                get { return m_System != null && m_System.m_VelocityEnabled; }
                set { if (m_System != null) m_System.m_VelocityEnabled = value; }
            }
        }

        private static int s_Frame;

        [SerializeField] private bool m_PlayOnAwake = true;
        [SerializeField] private bool m_Loop = true;
        [SerializeField] private float m_Duration = 5f;
        [SerializeField] private float m_StartLifetime = 5f;
        [SerializeField] private Color m_StartColor = Color.white;
        [SerializeField] private bool m_EmissionEnabled = true;
        [SerializeField] private bool m_VelocityEnabled;

        // The system's own clock, which stops while paused; the emission's end and the last particle's death on it.
        private float m_Clock, m_EmitUntil, m_AliveUntil;
        private bool m_Emitting, m_Paused;
        // The last frame this system was seen active; a gap means it was (re)activated.
        private int m_ActiveFrame = int.MinValue;

        public bool playOnAwake { get { return m_PlayOnAwake; } set { m_PlayOnAwake = value; } }
        public bool loop { get { return m_Loop; } set { m_Loop = value; } }
        /// <summary>The setter is host-facing (Unity sets the duration in the inspector only).</summary>
        public float duration { get { return m_Duration; } set { m_Duration = value; } }
        public float startLifetime { get { return m_StartLifetime; } set { m_StartLifetime = value; } }
        public Color startColor { get { return m_StartColor; } set { m_StartColor = value; } }
        public EmissionModule emission { get { return new EmissionModule(this); } }
        public VelocityOverLifetimeModule velocityOverLifetime { get { return new VelocityOverLifetimeModule(this); } }

        public bool isPlaying { get { Wake(); return !m_Paused && (m_Emitting || HasParticles()); } }
        public bool isStopped { get { Wake(); return !m_Paused && !m_Emitting && !HasParticles(); } }

        public void Play() { Play(true); }
        public void Play(bool withChildren) { foreach (ParticleSystem ps in Family(withChildren)) ps.PlayOne(); }
        public void Stop() { Stop(true); }
        public void Stop(bool withChildren) { foreach (ParticleSystem ps in Family(withChildren)) { ps.Wake(); if (ps.m_Emitting) ps.Born(ps.m_Clock); ps.m_Emitting = false; ps.m_Paused = false; } }
        public void Pause() { Pause(true); }
        public void Pause(bool withChildren) { foreach (ParticleSystem ps in Family(withChildren)) { ps.Wake(); ps.m_Paused = true; } }
        public void Clear() { Clear(true); }
        public void Clear(bool withChildren) { foreach (ParticleSystem ps in Family(withChildren)) { ps.Wake(); ps.m_AliveUntil = ps.m_Clock; } }
        public bool IsAlive() { return IsAlive(true); }
        public bool IsAlive(bool withChildren)
        {
            foreach (ParticleSystem ps in Family(withChildren))
            {
                ps.Wake();
                if (ps.m_Emitting || ps.HasParticles()) return true;
            }
            return false;
        }

        public void Emit(int count)
        {
            Wake();
            if (count > 0) m_AliveUntil = Math.Max(m_AliveUntil, m_Clock + m_StartLifetime);
        }

        // Particles born until time t (with emission on) live until t + startLifetime.
        private void Born(float t) { if (m_EmissionEnabled) m_AliveUntil = Math.Max(m_AliveUntil, t + m_StartLifetime); }

        private ParticleSystem[] Family(bool withChildren) { return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this }; }
        private bool HasParticles() { return m_Clock < m_AliveUntil; }

        private void PlayOne()
        {
            Wake();
            if (!gameObject.activeInHierarchy) return;
            if (m_Paused) { m_Paused = false; return; }
            if (m_Emitting) return;
            m_Emitting = true;
            m_EmitUntil = m_Clock + m_Duration;
            Born(m_Clock);
        }

        private void ResetState()
        {
            m_Clock = m_EmitUntil = m_AliveUntil = 0f;
            m_Emitting = m_Paused = false;
        }

        // A system that was inactive (or is new) starts again from nothing, and plays if playOnAwake.
        private void Wake()
        {
            if (m_GameObject == null || !m_GameObject.activeInHierarchy) return;
            bool woke = m_ActiveFrame < s_Frame - 1;
            m_ActiveFrame = s_Frame;
            if (!woke) return;
            ResetState();
            if (m_PlayOnAwake) PlayOne();
        }

        internal override void OnAdded() { m_ActiveFrame = int.MinValue; ResetState(); }

        private void Step(float dt)
        {
            if (m_Paused) return;
            m_Clock += dt;
            if (!m_Emitting) return;
            float bornUntil = m_Clock;
            if (!m_Loop && m_Clock >= m_EmitUntil)
            {
                bornUntil = m_EmitUntil;
                m_Emitting = false;
            }
            Born(bornUntil);
        }

        /// <summary>Once per frame: active systems age by the scaled frame time.</summary>
        internal static void UpdateAll()
        {
            s_Frame++;
            foreach (ParticleSystem ps in FindObjectsOfType<ParticleSystem>())
            {
                ps.Wake();
                ps.Step(Time.deltaTime);
            }
        }
    }
}
