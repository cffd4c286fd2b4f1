// Stand-in for UnityEngine.SceneManagement: a scene is what the builder the host registered for its name creates.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal static readonly Scene DontDestroyOnLoadScene = new Scene("DontDestroyOnLoad");

        internal Scene(string name)
        {
            this.name = name;
        }

        public string name { get; }
    }

    /// <summary>
    /// Only Single is offered here, while Unity's LoadSceneMode also has Additive.
    /// </summary>
    public enum LoadSceneMode
    {
        Single
    }

    public static class SceneManager
    {
        /// <summary>Raised once a loaded scene's objects are awake.</summary>
        public static event System.Action<Scene, LoadSceneMode> sceneLoaded;

        private static readonly Dictionary<string, System.Action> _builders = new Dictionary<string, System.Action>();
        private static string _pending;

        internal static Scene ActiveScene = new Scene("");

        public static void RegisterBuilder(string sceneName, System.Action build)
        {
            _builders[sceneName] = build;
        }

        public static Scene GetActiveScene()
        {
            return ActiveScene;
        }

        /// <summary>
        /// Unity loads a Single scene at the end of the frame; here nothing is loaded until
        /// LoadPending runs.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            if (!_builders.ContainsKey(sceneName))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            _pending = sceneName;
        }

        internal static void LoadPending()
        {
            if (_pending == null) return;
            string sceneName = _pending;
            _pending = null;
            foreach (GameObject go in GameObject.AllInScenes())
            {
                if (go.transform.parent == null && go.Scene.name != Scene.DontDestroyOnLoadScene.name) EngineLoop.DestroyNow(go);
            }
            ActiveScene = new Scene(sceneName);
            Time.timeSinceLevelLoad = 0f;
            _builders[sceneName]();
            sceneLoaded?.Invoke(ActiveScene, LoadSceneMode.Single);
        }

        internal static void Reset()
        {
            _builders.Clear();
            _pending = null;
            sceneLoaded = null;
            ActiveScene = new Scene("");
        }
    }
}
