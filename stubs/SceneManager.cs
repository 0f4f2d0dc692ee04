// Stand-in for the Unity engine: scenes, built by the builders the host registers.
using System;
using UnityEngine.Events;

namespace UnityEngine
{
    internal sealed class SceneData
    {
        public string name;
        public bool loaded;
    }
}

namespace UnityEngine.Events
{
    // The type of SceneManager.sceneLoaded.
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal readonly SceneData data;
        internal Scene(SceneData data) { this.data = data; }
        public string name => data?.name;
        public bool isLoaded => data != null && data.loaded;
    }

    // Loads and unloads are carried out at the end of the frame, in the order asked.
    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static int sceneCount => World.scenes.Count;
        public static Scene GetSceneAt(int index) => new Scene(World.scenes[index]);
        public static Scene GetSceneByName(string name) => new Scene(World.scenes.Find(s => s.name == name));
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => World.sceneOps.Add(() => World.Load(sceneName, mode));
        /// <summary>
        /// Both overloads return nothing in this stub, unlike Unity, whose UnloadSceneAsync returns
        /// an AsyncOperation that a coroutine can wait on.
        /// </summary>
        public static void UnloadSceneAsync(string sceneName) => UnloadSceneAsync(GetSceneByName(sceneName));
        public static void UnloadSceneAsync(Scene scene) => World.sceneOps.Add(() => World.Unload(scene.data));

        internal static void Loaded(SceneData s, LoadSceneMode mode)
        {
            try { sceneLoaded?.Invoke(new Scene(s), mode); }
            catch (Exception e) { World.LogException(e); }
        }
        internal static void Clear() => sceneLoaded = null;
    }
}
