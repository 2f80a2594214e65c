// Stand-in for Unity: Debug (the log), Application, Resources (a registry the host fills) and SystemInfo.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17 }
    public enum DeviceType { Unknown, Handheld, Console, Desktop }

    public static class Debug
    {
        // Stand-in API: whether the log is also printed to the console.
        public static bool printToConsole = true;
        /// <summary>
        /// Always true here; Unity gives true only in the editor and in development builds.
        /// </summary>
        public static bool isDebugBuild { get { return true; } }

        public static void Log(object message) { Write(LogType.Log, message, null); }
        /// <summary>
        /// The context object is dropped here; Unity keeps it so the log entry can highlight that
        /// object in the editor.
        /// </summary>
        public static void Log(object message, Object context) { Write(LogType.Log, message, null); }
        public static void LogFormat(string format, params object[] args) { Write(LogType.Log, string.Format(format, args), null); }
        public static void LogWarning(object message) { Write(LogType.Warning, message, null); }
        public static void LogWarning(object message, Object context) { Write(LogType.Warning, message, null); }
        public static void LogWarningFormat(string format, params object[] args) { Write(LogType.Warning, string.Format(format, args), null); }
        public static void LogError(object message) { Write(LogType.Error, message, null); }
        public static void LogError(object message, Object context) { Write(LogType.Error, message, null); }
        public static void LogErrorFormat(string format, params object[] args) { Write(LogType.Error, string.Format(format, args), null); }
        public static void LogException(Exception exception) { LogException(exception, null); }
        public static void LogException(Exception exception, Object context)
        {
            Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace);
        }
        public static void Assert(bool condition) { if (!condition) Write(LogType.Assert, "Assertion failed", null); }
        public static void Assert(bool condition, object message) { if (!condition) Write(LogType.Assert, message, null); }
        /// <summary>
        /// These draw calls and Break do nothing here; Unity draws the lines in the Scene view, and
        /// Break pauses the editor.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f, bool depthTest = true) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f, bool depthTest = true) { }
        public static void Break() { }

        static void Write(LogType type, object message, string stackTrace)
        {
            string text = message == null ? "Null" : message.ToString();
            if (printToConsole) Console.WriteLine(type == LogType.Log ? text : "[" + type + "] " + text + (stackTrace == null ? "" : "\n" + stackTrace));
            Application.RaiseLog(text, stackTrace ?? "", type);
        }
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        internal static void RaiseLog(string condition, string stackTrace, LogType type) { logMessageReceived?.Invoke(condition, stackTrace, type); }

        static string s_PersistentDataPath = Path.Combine(Path.GetTempPath(), "Game", "persistent");
        public static string persistentDataPath
        {
            get { Directory.CreateDirectory(s_PersistentDataPath); return s_PersistentDataPath; }
            set { s_PersistentDataPath = value; }
        }
        public static string dataPath { get { return AppContext.BaseDirectory; } }
        public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        public static bool isMobilePlatform { get { return platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer; } }
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static string version { get; set; } = "1.0";
        public static string productName { get; set; } = "Game";
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }
        /// <summary>
        /// Always English here, whatever the machine's language; Unity reports the operating
        /// system's language.
        /// </summary>
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }

        // Stand-in API: what the game asked for.
        public static readonly List<string> openedURLs = new List<string>();
        public static bool quitRequested;
        /// <summary>
        /// OpenURL and Quit only record the request here; Unity opens the URL and closes the
        /// player.
        /// </summary>
        public static void OpenURL(string url) { openedURLs.Add(url); }
        public static void Quit() { quitRequested = true; }
    }

    public enum SystemLanguage { English = 10 }

    public static class SystemInfo
    {
        public static DeviceType deviceType { get; set; } = DeviceType.Desktop;
        // Stable on a machine, as Unity's is: a hash of the machine's name (string.GetHashCode changes per process).
        public static string deviceUniqueIdentifier { get { return Convert.ToHexString(System.Security.Cryptography.SHA1.HashData(System.Text.Encoding.UTF8.GetBytes(Environment.MachineName))).ToLowerInvariant(); } }
        /// <summary>
        /// A fixed string here, where Unity reports the device's model.
        /// </summary>
        public static string deviceModel { get { return "Stand-in"; } }
        public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> s_Registry = new Dictionary<string, Object>();

        // Stand-in API: what the game may load, by path (without extension), as the project's Resources folders held.
        public static void Register(string path, Object asset) { s_Registry[path] = asset; }
        public static void Clear() { s_Registry.Clear(); }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path, Type systemTypeInstance)
        {
            return s_Registry.TryGetValue(path, out Object asset) ? As(asset, systemTypeInstance) : null;
        }
        public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }
        public static T[] LoadAll<T>(string path) where T : Object { return Array.ConvertAll(LoadAll(path, typeof(T)), o => (T)o); }
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            string folder = path.TrimEnd('/');
            List<Object> list = new List<Object>();
            foreach (KeyValuePair<string, Object> pair in s_Registry)
            {
                bool inside = folder.Length == 0 || pair.Key == folder || pair.Key.StartsWith(folder + "/");
                Object asset = inside ? As(pair.Value, systemTypeInstance) : null;
                if (asset != null) list.Add(asset);
            }
            return list.ToArray();
        }
        /// <summary>
        /// Completes at once and unloads nothing, unlike Unity, which frees assets that are no
        /// longer referenced.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { AsyncOperation op = new AsyncOperation(); op.Complete(); return op; }

        static Object As(Object asset, Type type)
        {
            if (asset == null) return null;
            if (type.IsInstanceOfType(asset)) return asset;
            if (asset is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
            return null;
        }
    }
}
