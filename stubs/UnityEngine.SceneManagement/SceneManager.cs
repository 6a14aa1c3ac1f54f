// Stand-in for Unity's SceneManager: the host gives the build list and makes each scene's objects
// when sceneLoaded is raised. Loads happen at the end of the frame; Single destroys every object not
// kept by DontDestroyOnLoad.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }

        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        internal static string[] buildList = new string[0];
        internal static Scene active;
        static readonly List<(Scene scene, LoadSceneMode mode)> queue = new List<(Scene, LoadSceneMode)>();

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() { return active; }

        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            int index = Array.IndexOf(buildList, sceneName);
            if (index < 0) throw new ArgumentException("Scene '" + sceneName + "' is not in the build list");
            queue.Add((new Scene { name = sceneName, buildIndex = index }, mode));
        }

        /// <summary>
        /// Destroys that scene's objects at the end of the frame.
        /// </summary>
        public static void UnloadSceneAsync(int sceneBuildIndex)
        {
            foreach (GameObject go in Engine.objects)
                if (go.transform.parent == null && go.sceneIndex == sceneBuildIndex) Object.Destroy(go);
        }

        internal static void LoadPending()
        {
            var loads = queue.ToArray();
            queue.Clear();
            foreach ((Scene scene, LoadSceneMode mode) in loads)
            {
                if (mode == LoadSceneMode.Single)
                {
                    Engine.DestroyScenes();
                    active = scene;
                }
                Engine.Load(scene.buildIndex, () => sceneLoaded?.Invoke(scene, mode));
            }
        }

        internal static void Clear()
        {
            queue.Clear();
            sceneLoaded = null;
            active = new Scene { name = "", buildIndex = -2 };
        }
    }
}
