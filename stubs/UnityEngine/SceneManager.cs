// Stand-in for the Unity engine: UnityEngine.SceneManagement (scenes are built by the host's code).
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
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => new Scene { name = Engine.activeScene };

        /// <summary>
        /// Any name gets a queued operation; Unity returns null for a scene it cannot load.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation { scene = sceneName };
            Engine.loading.Add(op);
            return op;
        }

        internal static void OnLoaded(string name) => sceneLoaded?.Invoke(new Scene { name = name }, LoadSceneMode.Single);

        internal static void Reset() => sceneLoaded = null;
    }
}
