/*
 * Stand-in for the Unity engine's UnityEngine.SceneManagement: scenes are built by the Player
 * (EngineHost.SceneBuilder) when loaded at the end of the frame.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
        /// <summary>
        /// Always true here.
        /// </summary>
        public bool isLoaded { get { return true; } }
        public bool IsValid() { return name != null; }
    }

    public static class SceneManager
    {
        /// <summary>The scenes in build order (set by the Player).</summary>
        public static List<string> BuildScenes = new List<string>();

        public static event UnityEngine.Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static int sceneCountInBuildSettings { get { return BuildScenes.Count; } }

        public static Scene GetActiveScene()
        {
            return new Scene { name = EngineHost.ActiveScene, buildIndex = IndexOf(EngineHost.ActiveScene) };
        }

        internal static int IndexOf(string name) { return BuildScenes.IndexOf(name); }

        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }

        /// <summary>
        /// The mode is ignored, so Additive loads act like Single, and sceneLoaded always reports
        /// Single.
        /// </summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode) { EngineHost.RequestScene(sceneName); }

        public static void LoadScene(int sceneBuildIndex) { LoadScene(BuildScenes[sceneBuildIndex]); }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            LoadScene(sceneName);
            return new AsyncOperation();
        }

        internal static void RaiseLoaded(string name)
        {
            sceneLoaded?.Invoke(new Scene { name = name, buildIndex = IndexOf(name) }, LoadSceneMode.Single);
        }
    }
}
