// Stand-in for UnityEngine.SceneManagement: loading a scene runs the builder the host registered under its name.
using System;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    /// <summary>
    /// Only a name and build index here, while Unity's Scene also has ==, IsValid and isLoaded.
    /// </summary>
    public struct Scene
    {
        internal Scene(string name, int buildIndex)
        {
            this.name = name;
            this.buildIndex = buildIndex;
        }

        public string name { get; }
        public int buildIndex { get; }
    }

    public static class SceneManager
    {
        internal static Scene activeScene;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => activeScene;

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);

        public static void LoadScene(string sceneName, LoadSceneMode mode) => EngineHost.RequestScene(sceneName, mode);

        internal static void RaiseLoaded(LoadSceneMode mode) => sceneLoaded?.Invoke(activeScene, mode);
    }
}
