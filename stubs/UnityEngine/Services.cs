// Stand-in for Unity's engine services (log, application, screen, time, saved preferences, resources,
// input, scenes, analytics), written for this project. PlayerPrefs is a real store kept in one file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }
    public enum KeyCode { None = 0, Escape = 27 }

    public static class Debug
    {
        public static void Log(object message) { Engine.Log(message?.ToString() ?? "Null", Environment.StackTrace, LogType.Log); }
        public static void LogWarning(object message) { Engine.Log(message?.ToString() ?? "Null", Environment.StackTrace, LogType.Warning); }
        /// <summary>
        /// This stub draws nothing, whereas Unity's DrawLine shows the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        public static bool isPlaying { get { return true; } }
        public static void Quit() { Engine.QuitRequested = true; }
        /// <summary>No browser or mail program here: the address is printed.</summary>
        public static void OpenURL(string url) { Engine.Output("OpenURL: " + url); }
        internal static void RaiseLog(string message, string stackTrace, LogType type) { logMessageReceived?.Invoke(message, stackTrace, type); }
    }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed at 1920 by 1080 here, whereas Unity reports the real window or screen
        /// size.
        /// </summary>
        public static int width { get { return 1920; } }
        public static int height { get { return 1080; } }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        /// <summary>
        /// Fixed at 0.02 with no setter, unlike Unity, where fixedDeltaTime can be set.
        /// </summary>
        public static float fixedDeltaTime { get { return 0.02f; } }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> store;

        static string FilePath { get { return Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") is string p && p != "" ? p : "playerprefs.txt"; } }

        static Dictionary<string, string> Store
        {
            get
            {
                if (store != null) return store;
                store = new Dictionary<string, string>();
                if (File.Exists(FilePath))
                    foreach (var line in File.ReadAllLines(FilePath, Encoding.UTF8))
                    {
                        int tab = line.IndexOf('\t');
                        if (tab > 0) store[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
                    }
                return store;
            }
        }

        internal static void Reload() { store = null; }

        static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
        static string Unescape(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
                char c = s[++i];
                sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Every set rewrites the whole store to the file at once; Unity keeps changes in memory
        /// until PlayerPrefs.Save is called or the application quits.
        /// </summary>
        static void Set(string key, string value)
        {
            Store[key] = value;
            var lines = new List<string>();
            foreach (var pair in Store) lines.Add(Escape(pair.Key) + "\t" + Escape(pair.Value));
            File.WriteAllLines(FilePath, lines, new UTF8Encoding(false));
        }

        static string Get(string key, char type) { return Store.TryGetValue(key, out var v) && v.Length > 0 && v[0] == type ? v.Substring(1) : null; }

        public static void SetInt(string key, int value) { Set(key, "i" + value.ToString(System.Globalization.CultureInfo.InvariantCulture)); }
        public static void SetFloat(string key, float value) { Set(key, "f" + value.ToString("R", System.Globalization.CultureInfo.InvariantCulture)); }
        public static void SetString(string key, string value) { Set(key, "s" + value); }
        public static int GetInt(string key, int defaultValue) { var v = Get(key, 'i'); return v == null ? defaultValue : int.Parse(v, System.Globalization.CultureInfo.InvariantCulture); }
        public static float GetFloat(string key, float defaultValue) { var v = Get(key, 'f'); return v == null ? defaultValue : float.Parse(v, System.Globalization.CultureInfo.InvariantCulture); }
        public static string GetString(string key, string defaultValue) { return Get(key, 's') ?? defaultValue; }
        public static void DeleteAll()
        {
            Store.Clear();
            File.WriteAllText(FilePath, "");
        }
    }

    public static class Resources
    {
        public static Object Load(string path) { return Engine.LoadResource(path, null); }
        public static T Load<T>(string path) where T : Object { return (T)Engine.LoadResource(path, typeof(T)); }
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
    }

    public static class Input
    {
        public static bool GetKey(string name) { return Engine.keysDown.Contains(name.ToLowerInvariant()); }
        public static bool GetKey(KeyCode key) { return GetKey(key.ToString()); }
        /// <summary>
        /// This is true for as long as the key is held, like GetKey, whereas Unity's GetKeyDown is
        /// true only in the frame the key goes down.
        /// </summary>
        public static bool GetKeyDown(string name) { return Engine.keysDown.Contains(name.ToLowerInvariant()); }
        public static bool GetKeyDown(KeyCode key) { return GetKeyDown(key.ToString()); }
        public static bool GetMouseButtonDown(int button) { return button == 0 && Engine.mouseDown; }
        public static Touch[] touches { get { return Engine.touches.ToArray(); } }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene { public string name { get; internal set; } }

    public static class SceneManager
    {
        public static Scene GetActiveScene() { return new Scene { name = Engine.activeScene }; }
        public static void LoadScene(string sceneName) { Engine.LoadScene(sceneName); }
    }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }

    /// <summary>Stand-in for Unity's analytics service: it sends nothing.</summary>
    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData) { return AnalyticsResult.Ok; }
    }
}

namespace UnityEngine.Rendering { internal static class Namespace { } }
