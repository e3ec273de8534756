// Stands in for Unity's PlayerPrefs (kept in a JSON file), PlayerPrefsException, JsonUtility (through
// System.Text.Json), Resources/TextAsset (files under src/Resources/), UnityEngine.Analytics (events printed,
// never sent), UnityEngine.VR (head rotation = the main camera's local rotation), and placeholders for
// UnityEngine.Assertions and UnityEngine.Rendering, which src/ imports without using.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    public class PlayerPrefsException : Exception
    {
        public PlayerPrefsException(string error) : base(error) { }
    }

    /// <summary>Kept in the file named by the PLAYERPREFS_FILE environment variable (default "playerprefs.json" in
    /// the current directory), read on first use after each start (again if the variable changes) and written on
    /// every change.</summary>
    public static class PlayerPrefs
    {
        private class Store
        {
            public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        private static Store s_Store;
        private static string s_Path;

        private static Store Prefs
        {
            get
            {
                string path = Path.GetFullPath(Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "playerprefs.json");
                if (s_Store == null || path != s_Path)
                {
                    s_Path = path;
                    s_Store = null;
                    if (File.Exists(path))
                    {
                        try { s_Store = JsonSerializer.Deserialize<Store>(File.ReadAllText(path)); }
                        catch (JsonException) { Debug.LogWarning("PlayerPrefs: unreadable file " + Path.GetFileName(path) + ", starting empty"); }
                    }
                    if (s_Store == null)
                        s_Store = new Store();
                }
                return s_Store;
            }
        }

        /// <summary>A new start reads the file again, as a new run of the player does.</summary>
        internal static void Forget() { s_Store = null; }

        public static float GetFloat(string key, float defaultValue = 0f) { float v; return Prefs.floats.TryGetValue(key, out v) ? v : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { string v; return Prefs.strings.TryGetValue(key, out v) ? v : defaultValue; }

        /// <summary>
        /// Each set writes the whole file at once, unlike Unity, which keeps changes in memory
        /// until Save is called or the player quits.
        /// </summary>
        public static void SetFloat(string key, float value) { Remove(key); Prefs.floats[key] = value; Save(); }
        public static void SetString(string key, string value) { Remove(key); Prefs.strings[key] = value ?? ""; Save(); }

        public static bool HasKey(string key) { return Prefs.floats.ContainsKey(key) || Prefs.strings.ContainsKey(key); }
        public static void DeleteKey(string key) { Remove(key); Save(); }

        public static void Save()
        {
            Store store = Prefs;
            try { File.WriteAllText(s_Path, JsonSerializer.Serialize(store, new JsonSerializerOptions { WriteIndented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping })); }
            catch (IOException e) { throw new PlayerPrefsException("Could not write PlayerPrefs: " + e.Message); }
            catch (UnauthorizedAccessException e) { throw new PlayerPrefsException("Could not write PlayerPrefs: " + e.Message); }
        }

        private static void Remove(string key)
        {
            Store store = Prefs;
            store.floats.Remove(key);
            store.strings.Remove(key);
        }
    }

    /// <summary>Serializes as Unity does: public fields and [SerializeField] non-public fields, never properties,
    /// static, readonly or [NonSerialized] fields.</summary>
    public static class JsonUtility
    {
        private static JsonSerializerOptions s_Options;

        private static JsonSerializerOptions Options
        {
            get
            {
                if (s_Options == null)
                {
                    var resolver = new DefaultJsonTypeInfoResolver();
                    resolver.Modifiers.Add(UnityFields);
                    s_Options = new JsonSerializerOptions
                    {
                        IncludeFields = true,
                        Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
                        NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals,
                        TypeInfoResolver = resolver,
                    };
                }
                return s_Options;
            }
        }

        private static void UnityFields(JsonTypeInfo info)
        {
            if (info.Kind != JsonTypeInfoKind.Object)
                return;
            for (int i = info.Properties.Count - 1; i >= 0; --i)
            {
                FieldInfo field = info.Properties[i].AttributeProvider as FieldInfo;
                if (field == null || field.IsInitOnly || field.IsDefined(typeof(NonSerializedAttribute), false))
                    info.Properties.RemoveAt(i);
            }
            for (Type t = info.Type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!f.IsDefined(typeof(SerializeField), false) || f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly)
                        continue;
                    FieldInfo field = f;
                    JsonPropertyInfo p = info.CreateJsonPropertyInfo(f.FieldType, f.Name);
                    p.Get = obj => field.GetValue(obj);
                    p.Set = (obj, value) => field.SetValue(obj, value);
                    p.AttributeProvider = field;
                    info.Properties.Add(p);
                }
            }
            // Unity writes fields in declaration order, base class first.
            foreach (JsonPropertyInfo p in info.Properties)
            {
                FieldInfo field = (FieldInfo)p.AttributeProvider;
                int depth = 0;
                for (Type t = field.DeclaringType.BaseType; t != null; t = t.BaseType)
                    depth++;
                p.Order = depth * 0x1000000 + (field.MetadataToken & 0xFFFFFF);
            }
        }

        public static string ToJson(object obj) { return ToJson(obj, false); }

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null)
                return "";
            return JsonSerializer.Serialize(obj, obj.GetType(), prettyPrint ? new JsonSerializerOptions(Options) { WriteIndented = true } : Options);
        }

        public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrWhiteSpace(json))
                return null;
            try { return JsonSerializer.Deserialize(json, type, Options); }
            catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message); }
        }
    }

    public class TextAsset : Object
    {
        private readonly string m_Text;

        public TextAsset(string text) { m_Text = text ?? ""; }

        public string text { get { return m_Text; } }
        public override string ToString() { return m_Text; }
    }

    /// <summary>Loads from the project's src/Resources/ folder, found by walking up from the program's directory
    /// (the files stay where they are; nothing is copied to the output). A path is given without its extension.</summary>
    public static class Resources
    {
        private static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static Object Load(string path, Type systemTypeInstance)
        {
            Object loaded;
            if (!s_Loaded.TryGetValue(path, out loaded) || loaded == null)
            {
                loaded = null;
                string file = Find(path);
                if (file != null)
                {
                    // Every file found loads as a TextAsset, whatever its extension, unlike Unity,
                    // which also loads textures, prefabs and other asset types.
                    loaded = new TextAsset(File.ReadAllText(file));
                    loaded.name = Path.GetFileNameWithoutExtension(file);
                }
                s_Loaded[path] = loaded;
            }
            return loaded != null && systemTypeInstance.IsInstanceOfType(loaded) ? loaded : null;
        }

        private static string Find(string path)
        {
            // Only the first src/Resources folder found on the way up is searched, and a missing
            // subfolder there ends the search; Unity searches every folder named Resources in the
            // project.
            for (DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
            {
                string folder = Path.Combine(dir.FullName, "src", "Resources");
                if (!Directory.Exists(folder))
                    continue;
                string sub = Path.Combine(folder, Path.GetDirectoryName(path.Replace('/', Path.DirectorySeparatorChar)) ?? "");
                if (!Directory.Exists(sub))
                    return null;
                foreach (string file in Directory.GetFiles(sub, Path.GetFileName(path) + ".*"))
                    if (Path.GetFileNameWithoutExtension(file) == Path.GetFileName(path))
                        return file;
                return null;
            }
            return null;
        }
    }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }

    /// <summary>Events are printed ("Analytics: name {key: value, ...}"), never sent.</summary>
    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            var line = new StringBuilder("Analytics: ").Append(customEventName).Append(" {");
            bool first = true;
            if (eventData != null)
            {
                foreach (KeyValuePair<string, object> pair in eventData)
                {
                    line.Append(first ? "" : ", ").Append(pair.Key).Append(": ").Append(Convert.ToString(pair.Value, CultureInfo.InvariantCulture));
                    first = false;
                }
            }
            UnityEngine.Hosting.Engine.Log(line.Append('}').ToString());
            // The result is always Ok here, even with null data; Unity can also report other
            // results, such as NotInitialized or TooManyItems.
            return AnalyticsResult.Ok;
        }
    }
}

namespace UnityEngine.VR
{
    public enum VRNode { LeftEye, RightEye, CenterEye, Head, LeftHand, RightHand }

    public static class InputTracking
    {
        /// <summary>The head (and eyes) turn with the main camera, which the host's `look` command drives.</summary>
        public static Quaternion GetLocalRotation(VRNode node)
        {
            // The node argument is ignored, so the hands and eyes all get the camera's rotation;
            // Unity tracks each node on its own.
            Camera camera = Camera.main;
            if (camera == null)
                return Quaternion.identity;
            return camera.transform.localRotation;
        }
    }
}

namespace UnityEngine.Assertions
{
    /// <summary>Placeholder: src/ imports UnityEngine.Assertions but calls nothing in it.</summary>
    public static class Assert
    {
    }
}

namespace UnityEngine.Rendering
{
    /// <summary>Placeholder so `using UnityEngine.Rendering;` compiles; nothing uses it.</summary>
    public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
}
