// Stand-in for Unity's UnityEngine.SceneManagement: scenes are builders the host registers by name.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        static readonly Dictionary<string, Action> s_builders = new Dictionary<string, Action>();
        static string s_pending;
        static Scene s_active = new Scene { name = "" };

        // Added for the host: the code that makes a scene's objects.
        public static void RegisterScene(string name, Action build) => s_builders[name] = build;

        public static Scene GetActiveScene() => s_active;

        public static void LoadScene(string sceneName)
        {
            // Outside a frame this stub builds the scene at once, unlike Unity, where LoadScene
            // always finishes in the next frame.
            if (EngineLoop.s_inFrame) s_pending = sceneName;
            else { load(sceneName); EngineLoop.compact(); }
        }

        internal static void performPendingLoad()
        {
            string name = s_pending;
            s_pending = null;
            if (name != null) load(name);
        }

        internal static void reset() { s_pending = null; s_active = new Scene { name = "" }; }

        static string lastSegment(string s) => s.Substring(s.LastIndexOf('/') + 1);

        static void load(string sceneName)
        {
            if (!s_builders.TryGetValue(sceneName, out Action build))
                foreach (var pair in s_builders)
                    if (lastSegment(pair.Key) == lastSegment(sceneName)) { build = pair.Value; break; }
            if (build == null)
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            foreach (GameObject go in EngineLoop.s_objects.ToArray())
                if (!go.m_destroyed && go.transform.m_parent == null && !go.m_keep) EngineLoop.destroyNow(go);
            s_active = new Scene { name = lastSegment(sceneName) };
            Time.s_levelLoadTime = Time.s_time;
            // As when Unity loads a scene: every object is made and wired before any Awake.
            EngineLoop.s_deferWake++;
            try { build(); }
            finally { EngineLoop.s_deferWake--; }
            foreach (GameObject go in EngineLoop.s_objects.ToArray())
                if (!go.m_destroyed && go.transform.m_parent == null && go.activeSelf) GameObject.activateTree(go);
        }
    }
}
