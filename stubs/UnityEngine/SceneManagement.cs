// Stand-in for Unity: scenes (SceneManager, Scene, AsyncOperation) built by a builder the host registers.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal bool m_IsDone;
        internal float m_Progress;
        public bool isDone { get { return m_IsDone; } }
        public float progress { get { return m_Progress; } }
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }
        public event Action<AsyncOperation> completed;
        internal void Complete() { m_IsDone = true; m_Progress = 1f; completed?.Invoke(this); }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal int m_Handle;
        internal string m_Name;
        internal int m_BuildIndex;
        public string name { get { return m_Name; } }
        public int buildIndex { get { return m_BuildIndex; } }
        public int handle { get { return m_Handle; } }
        /// <summary>
        /// The path is built from the name under a fixed folder, not taken from the scene's real
        /// asset as in Unity.
        /// </summary>
        public string path { get { return m_Name == null ? "" : "Assets/Scenes/" + m_Name + ".unity"; } }
        public bool isLoaded { get { return m_Handle != 0; } }
        public bool IsValid() { return m_Handle != 0; }
        public int rootCount { get { return GetRootGameObjects().Length; } }
        public GameObject[] GetRootGameObjects()
        {
            List<GameObject> roots = new List<GameObject>();
            foreach (GameObject go in Engine.s_Roots)
                if (!go.m_Destroyed && go.m_Persistent == (m_Handle == SceneManager.s_DontDestroyScene.m_Handle)) roots.Add(go);
            return roots.ToArray();
        }
        public static bool operator ==(Scene a, Scene b) { return a.m_Handle == b.m_Handle; }
        public static bool operator !=(Scene a, Scene b) { return a.m_Handle != b.m_Handle; }
        public override bool Equals(object o) { return o is Scene s && s.m_Handle == m_Handle; }
        public override int GetHashCode() { return m_Handle; }
    }

    public static class SceneManager
    {
        // Stand-in API: the host registers the builder that makes each scene's objects, and the build order.
        public static Action<string> sceneBuilder;
        public static readonly List<string> scenesInBuild = new List<string>();

        static Scene s_Active;
        static int s_NextHandle = 2;
        internal static readonly Scene s_DontDestroyScene = new Scene { m_Handle = 1, m_Name = "DontDestroyOnLoad", m_BuildIndex = -1 };
        static string s_Pending;
        static AsyncOperation s_PendingOp;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;
        public static event Action<Scene, Scene> activeSceneChanged;

        /// <summary>
        /// At most one scene is counted or found by name here, unlike Unity, which tracks every
        /// loaded scene.
        /// </summary>
        public static int sceneCount { get { return s_Active.IsValid() ? 1 : 0; } }
        public static int sceneCountInBuildSettings { get { return scenesInBuild.Count; } }
        public static Scene GetActiveScene() { return s_Active; }
        public static Scene GetSceneByName(string name) { return s_Active.m_Name == name ? s_Active : default(Scene); }

        public static void LoadScene(int sceneBuildIndex) { LoadScene(scenesInBuild[sceneBuildIndex]); }
        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            // The mode is ignored: Load always destroys every non-persistent root and reports
            // Single, whereas Unity's Additive mode keeps the scenes already loaded.
            s_Pending = sceneName;
            s_PendingOp = null;
        }

        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return LoadSceneAsync(scenesInBuild[sceneBuildIndex]); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            s_Pending = sceneName;
            s_PendingOp = new AsyncOperation();
            return s_PendingOp;
        }

        // Called at the end of each frame: an async load climbs to 0.9 over a few frames and waits for allowSceneActivation.
        internal static void ProcessPending()
        {
            if (s_Pending == null) return;
            AsyncOperation op = s_PendingOp;
            if (op != null)
            {
                if (op.m_Progress < 0.9f) { op.m_Progress = Math.Min(0.9f, op.m_Progress + 0.3f); return; }
                if (!op.allowSceneActivation) return;
            }
            string name = s_Pending;
            s_Pending = null;
            s_PendingOp = null;
            Load(name);
            op?.Complete();
        }

        static void Load(string name)
        {
            Scene previous = s_Active;
            foreach (GameObject go in Engine.s_Roots.ToArray())
                if (!go.m_Persistent) Engine.DestroyNow(go);
            PlayerLoop.FlushDestroys();
            if (previous.IsValid()) sceneUnloaded?.Invoke(previous);
            s_Active = new Scene { m_Handle = s_NextHandle++, m_Name = name, m_BuildIndex = scenesInBuild.IndexOf(name) };
            Time.s_LevelLoadTime = Time.time;
            Engine.Suspend();
            try { sceneBuilder?.Invoke(name); }
            catch (Exception e) { Debug.LogException(e); }
            finally { Engine.Resume(); }
            activeSceneChanged?.Invoke(previous, s_Active);
            sceneLoaded?.Invoke(s_Active, LoadSceneMode.Single);
        }

        internal static void Reset()
        {
            s_Active = default(Scene);
            s_Pending = null;
            s_PendingOp = null;
        }
    }
}
