// Stand-in for UnityEngine.SceneManagement: keeps the loaded scenes' names, fires the scene events, and finishes async loads on a later frame. Scene content is not here.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene : IEquatable<Scene>
    {
        internal int id;
        public string name => SceneManager.Info(id)?.name;
        /// <summary>
        /// Built from the scene name under a fixed Assets/Scenes folder, whereas Unity reports the
        /// scene's own asset path.
        /// </summary>
        public string path => name == null ? null : "Assets/Scenes/" + name + ".unity";
        public int buildIndex => SceneManager.Info(id)?.buildIndex ?? -1;
        public bool isLoaded => SceneManager.Info(id)?.loaded ?? false;
        public bool IsValid() => SceneManager.Info(id) != null;
        public GameObject[] GetRootGameObjects() { var self = this; return GameObject.live.Where(g => g.transform.parent == null && g.scene == self).ToArray(); }
        public bool Equals(Scene other) => id == other.id;
        public override bool Equals(object obj) => obj is Scene s && s.id == id;
        public override int GetHashCode() => id;
        public static bool operator ==(Scene a, Scene b) => a.id == b.id;
        public static bool operator !=(Scene a, Scene b) => a.id != b.id;
    }

    public static class SceneManager
    {
        internal class SceneInfo { public int id; public string name; public int buildIndex; public bool loaded; }
        static readonly List<SceneInfo> scenes = new List<SceneInfo>();
        static int nextId = 1;
        static Scene active;
        // The build's scene list (the scenes are not in this checkout); the host may set it.
        public static List<string> buildScenes = new List<string> { "MainMenuReal" };
        internal static Scene DontDestroyOnLoadScene = Create("DontDestroyOnLoad", -1);

        public static event UnityEngine.Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityEngine.Events.UnityAction<Scene> sceneUnloaded;
        public static event UnityEngine.Events.UnityAction<Scene, Scene> activeSceneChanged;

        internal static SceneInfo Info(int id) => scenes.FirstOrDefault(s => s.id == id);
        static Scene Create(string name, int buildIndex)
        {
            var info = new SceneInfo { id = nextId++, name = name, buildIndex = buildIndex, loaded = true };
            scenes.Add(info);
            return new Scene { id = info.id };
        }
        static Scene[] Loaded => scenes.Where(s => s.loaded && s.id != DontDestroyOnLoadScene.id).Select(s => new Scene { id = s.id }).ToArray();

        public static int sceneCount => Loaded.Length;
        public static int sceneCountInBuildSettings => buildScenes.Count;
        public static Scene GetActiveScene()
        {
            if (!active.IsValid()) active = Create(buildScenes.Count > 0 ? buildScenes[0] : "Untitled", 0);
            return active;
        }
        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded) return false;
            var old = active; active = scene;
            activeSceneChanged?.Invoke(old, scene);
            return true;
        }
        public static Scene GetSceneAt(int index) => Loaded[index];
        public static Scene GetSceneByName(string name) => Loaded.FirstOrDefault(s => s.name == name || s.path == name);
        public static Scene GetSceneByBuildIndex(int buildIndex) => Loaded.FirstOrDefault(s => s.buildIndex == buildIndex);
        static string NameOf(int buildIndex) => buildIndex >= 0 && buildIndex < buildScenes.Count ? buildScenes[buildIndex] : "Scene" + buildIndex;

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(int sceneBuildIndex) => LoadScene(NameOf(sceneBuildIndex), LoadSceneMode.Single);
        /// <summary>
        /// Loads at once: the old scenes unload and sceneLoaded fires before this call returns,
        /// whereas Unity finishes LoadScene on the next frame.
        /// </summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode) => Finish(sceneName, mode);

        static Scene Finish(string sceneName, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
                foreach (var s in Loaded) Unload(s);
            // A name missing from buildScenes still loads here, as a scene with build index -1,
            // while Unity reports an error and loads nothing.
            int index = buildScenes.IndexOf(sceneName);
            var scene = Create(sceneName, index);
            if (mode == LoadSceneMode.Single) SetActiveScene(scene);
            sceneLoaded?.Invoke(scene, mode);
            return scene;
        }

        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var op = new AsyncOperation();
            op.onFinish = () => Finish(sceneName, mode);
            void Check() { if (op.allowSceneActivation) { EngineLoop.Tick -= Check; op.Finish(); } }
            EngineLoop.Tick += Check;
            return op;
        }

        static void Unload(Scene scene)
        {
            foreach (var go in scene.GetRootGameObjects()) go.DestroyNow();
            var info = Info(scene.id);
            if (info != null) info.loaded = false;
            scenes.Remove(info);
            sceneUnloaded?.Invoke(scene);
        }
        public static AsyncOperation UnloadSceneAsync(string sceneName) => UnloadSceneAsync(GetSceneByName(sceneName));
        public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex) => UnloadSceneAsync(GetSceneByBuildIndex(sceneBuildIndex));
        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            // Only invalid scenes are refused here, while Unity also refuses to unload the last
            // loaded scene.
            if (!scene.IsValid()) return null;
            var op = new AsyncOperation();
            op.onFinish = () => Unload(scene);
            void Done() { EngineLoop.Tick -= Done; op.Finish(); }
            EngineLoop.Tick += Done;
            return op;
        }
        public static void MoveGameObjectToScene(GameObject go, Scene scene) { if (scene.IsValid()) go.SetScene(scene); }

        internal static void ResetAll() { scenes.RemoveAll(s => s.id != DontDestroyOnLoadScene.id); active = default; }
    }

    public static class SceneUtility
    {
        public static string GetScenePathByBuildIndex(int buildIndex) =>
            buildIndex >= 0 && buildIndex < SceneManager.buildScenes.Count ? "Assets/Scenes/" + SceneManager.buildScenes[buildIndex] + ".unity" : "";
    }
}
