// Stand-in of the Unity engine, not Unity's code: scene loading. A load takes effect at the end of the
// frame (PlayerLoop); sceneLoaded is where a host builds that scene's objects.
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        private static Scene active;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => active;

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);

        /// <summary>Single destroys every object that DontDestroyOnLoad does not keep; Additive keeps them.</summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode) => PlayerLoop.pendingScene = (sceneName, mode);

        internal static void Loaded(string sceneName, LoadSceneMode mode)
        {
            var scene = new Scene { name = sceneName };
            if (mode == LoadSceneMode.Single) active = scene;
            sceneLoaded?.Invoke(scene, mode);
        }
    }
}
