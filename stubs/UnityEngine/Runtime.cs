// Stand-in for the Unity engine's runtime services: Time, Input, Application, scene loading,
// Resources, PlayerPrefs (kept in a file), QualitySettings, Screen, Cursor, Debug and JsonUtility.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Time
    {
        internal static double s_Time, s_Unscaled;
        internal static float s_Delta, s_FixedAccum, s_TimeScale = 1f;
        internal static int s_FrameCount;
        internal static bool s_InFixed;

        internal static void Reset()
        {
            s_Time = s_Unscaled = 0; s_Delta = 0; s_FixedAccum = 0; s_TimeScale = 1f; s_FrameCount = 0; s_InFixed = false;
        }
        internal static void BeginFrame(float frame)
        {
            s_FrameCount++;
            s_Delta = frame * s_TimeScale;
            s_Time += s_Delta;
            s_Unscaled += frame;
        }

        public static float time { get { return (float)s_Time; } }
        public static float deltaTime { get { return s_InFixed ? fixedDeltaTime : s_Delta; } }
        public static float unscaledTime { get { return (float)s_Unscaled; } }
        /// <summary>
        /// Returns the summed unscaled frame time that the host steps, not the wall-clock time
        /// since startup that Unity reports.
        /// </summary>
        public static float realtimeSinceStartup { get { return (float)s_Unscaled; } }
        /// <summary>
        /// Fixed and read-only; in Unity it defaults to the same value but can be set.
        /// </summary>
        public static float fixedDeltaTime { get { return 0.02f; } }
        public static int frameCount { get { return s_FrameCount; } }
        public static float timeScale { get { return s_TimeScale; } set { s_TimeScale = Math.Max(0f, value); } }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        LeftShift = 304, LeftControl = 306,
        Mouse0 = 323, Mouse1, Mouse2
    }

    /// <summary>Key and axis state that the host sets for each frame.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>(), s_Prev = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>(), s_Up = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();

        internal static void Reset()
        {
            s_Held.Clear(); s_Prev.Clear(); s_Down.Clear(); s_Up.Clear(); s_Axes.Clear();
        }
        internal static void BeginFrame()
        {
            s_Down.Clear(); s_Up.Clear();
            foreach (KeyCode k in s_Held) if (!s_Prev.Contains(k)) s_Down.Add(k);
            foreach (KeyCode k in s_Prev) if (!s_Held.Contains(k)) s_Up.Add(k);
            s_Prev.Clear();
            foreach (KeyCode k in s_Held) s_Prev.Add(k);
        }

        // The host's side.
        public static void SetKey(KeyCode key, bool held) { if (held) s_Held.Add(key); else s_Held.Remove(key); }
        public static void SetAxis(string name, float value) { if (value == 0) s_Axes.Remove(name); else s_Axes[name] = value; }

        public static bool GetKey(KeyCode key) { return s_Held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return s_Down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return s_Up.Contains(key); }
        public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
        /// <summary>
        /// Always the centre of the fixed 1280 by 720 screen, since no pointer is tracked; Unity
        /// gives the real mouse position.
        /// </summary>
        public static Vector3 mousePosition { get { return new Vector3(Screen.width / 2f, Screen.height / 2f, 0); } }

        /// <summary>
        /// No smoothing: Unity's GetAxis eases toward the raw value, while here the raw value comes
        /// back at once.
        /// </summary>
        public static float GetAxis(string name) { return GetAxisRaw(name); }
        public static float GetAxisRaw(string name)
        {
            float v;
            if (s_Axes.TryGetValue(name, out v)) return v;
            if (name == "Horizontal") return (GetKey(KeyCode.D) || GetKey(KeyCode.RightArrow) ? 1 : 0) - (GetKey(KeyCode.A) || GetKey(KeyCode.LeftArrow) ? 1 : 0);
            if (name == "Vertical") return (GetKey(KeyCode.W) || GetKey(KeyCode.UpArrow) ? 1 : 0) - (GetKey(KeyCode.S) || GetKey(KeyCode.DownArrow) ? 1 : 0);
            // An axis that is neither set nor one of these two reads 0; Unity throws
            // ArgumentException for an axis not set up in the input manager.
            return 0;
        }
    }

    public enum ThreadPriority { Low, BelowNormal, Normal, High }

    public static class Application
    {
        internal static bool s_Quit;

        public static string absoluteURL { get { return ""; } }
        public static string loadedLevelName { get { return Engine.ActiveSceneName; } }
        public static ThreadPriority backgroundLoadingPriority { get; set; }
        public static void LoadLevel(string name) { Engine.RequestLoad(name); }
        public static void LoadLevel(int index) { Engine.RequestLoad(Engine.SceneNameAt(index) ?? index.ToString()); }
        /// <summary>
        /// Only writes a log line; nothing is opened.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
        public static void Quit() { s_Quit = true; }
        public static bool Quitting { get { return s_Quit; } }
    }

    public static class Resources
    {
        public static Object Load(string path) { return Engine.LoadResource(path); }
        public static T Load<T>(string path) where T : Object { return Engine.LoadResource(path) as T; }
    }

    /// <summary>Real PlayerPrefs, kept in the file that Engine.Configure names.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, JsonElement> s_Values = new Dictionary<string, JsonElement>();

        internal static void Load()
        {
            s_Values = new Dictionary<string, JsonElement>();
            string f = Engine.PrefsFile;
            if (!string.IsNullOrEmpty(f) && File.Exists(f))
            {
                try { s_Values = JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(f)) ?? s_Values; }
                catch (JsonException) { }
            }
        }

        /// <summary>
        /// Every Set writes the whole file at once, where Unity keeps changes in memory until Save
        /// or quit.
        /// </summary>
        static void Set(string key, object value)
        {
            s_Values[key] = JsonSerializer.SerializeToElement(value);
            Save();
        }

        public static void Save()
        {
            string f = Engine.PrefsFile;
            if (!string.IsNullOrEmpty(f)) File.WriteAllText(f, JsonSerializer.Serialize(s_Values));
        }

        public static bool HasKey(string key) { return s_Values.ContainsKey(key); }
        public static void DeleteKey(string key) { if (s_Values.Remove(key)) Save(); }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }

        // A value of another type reads as the default, as in the engine.
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue)
        {
            JsonElement e;
            int v;
            return s_Values.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.Number && e.TryGetInt32(out v) ? v : defaultValue;
        }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue)
        {
            JsonElement e;
            return s_Values.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.Number ? e.GetSingle() : defaultValue;
        }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue)
        {
            JsonElement e;
            return s_Values.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.String ? e.GetString() : defaultValue;
        }
    }

    public static class QualitySettings
    {
        static readonly string[] s_Names = { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };
        static int s_Level;
        internal static void Reset() { s_Level = 3; }
        public static string[] names { get { return (string[])s_Names.Clone(); } }
        public static int GetQualityLevel() { return s_Level; }
        public static void SetQualityLevel(int index) { s_Level = Mathf.Clamp(index, 0, s_Names.Length - 1); }
        public static void IncreaseLevel() { SetQualityLevel(s_Level + 1); }
        public static void DecreaseLevel() { SetQualityLevel(s_Level - 1); }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed size; Unity reports the real window or display size.
        /// </summary>
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }
    }

    public enum CursorLockMode { None, Locked, Confined }

    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; }
        public static bool visible { get; set; } = true;
    }

    public static class Debug
    {
        public static void Log(object message) { Write(message); }
        public static void LogWarning(object message) { Write(message); }
        public static void LogError(object message) { Write("Error: " + message); }
        /// <summary>
        /// Draws nothing; Unity shows the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        static void Write(object message)
        {
            if (Engine.EchoLog) Console.Error.WriteLine("[log] " + (message == null ? "Null" : message.ToString()));
        }
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions s_Options = new JsonSerializerOptions { IncludeFields = true };
        public static T FromJson<T>(string json) { return JsonSerializer.Deserialize<T>(json, s_Options); }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal string m_Name;
        internal int m_Index;
        public string name { get { return m_Name; } }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() { return new Scene { m_Name = Engine.ActiveSceneName, m_Index = Engine.ActiveSceneIndex }; }
        public static void LoadScene(string sceneName) { Engine.RequestLoad(sceneName); }
        public static AsyncOperation LoadSceneAsync(string sceneName) { return Engine.RequestLoad(sceneName); }
    }
}
