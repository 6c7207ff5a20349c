// Stand-in for the Unity engine: UnityEngine.SceneManagement. No scene files exist: loading a scene
// adds its name to the loaded scenes and, unless additive, destroys the objects not kept by DontDestroyOnLoad.
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        internal string m_name;

        public string name { get { return m_name; } }

        public bool IsValid() { return m_name != null; }
    }

    public static class SceneManager
    {
        static readonly List<string> s_loaded = new List<string>();

        // Raised once a scene is loaded: the host stands in for the scene's own objects here.
        public static event System.Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetSceneByName(string name)
        {
            return new Scene { m_name = s_loaded.Contains(name) ? name : null };
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (GameObject go in EngineLoop.s_gameObjects.ToArray())
                    if (go.transform.parent == null && !go.m_dontDestroyOnLoad) Object.Destroy(go);
                s_loaded.Clear();
            }
            if (!s_loaded.Contains(sceneName)) s_loaded.Add(sceneName);
            if (sceneLoaded != null) sceneLoaded(new Scene { m_name = sceneName }, mode);
        }

        public static bool UnloadScene(Scene scene) { return s_loaded.Remove(scene.m_name); }

        internal static void Reset()
        {
            s_loaded.Clear();
            sceneLoaded = null;
        }
    }
}
