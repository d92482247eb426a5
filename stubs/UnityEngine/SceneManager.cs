// Stand-in for UnityEngine.SceneManagement (Unity engine, not available here): scenes are built by the host's registered builders.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using Stubs;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal int m_Handle;
        internal Scene(int handle) { m_Handle = handle; }
        SceneManager.SceneData Data { get { int h = m_Handle; return SceneManager.s_Scenes.FirstOrDefault(s => s.Handle == h && h != 0); } }
        public string name { get { return Data?.Name; } }
        public bool isLoaded { get { return Data != null && Data.Loaded; } }
        public bool IsValid() { return Data != null; }
        public GameObject[] GetRootGameObjects()
        {
            int h = m_Handle;
            return Engine.LiveObjects().Where(o => o.transform.parent == null && o.scene.m_Handle == h).ToArray();
        }
        public static bool operator ==(Scene a, Scene b) { return a.m_Handle == b.m_Handle; }
        public static bool operator !=(Scene a, Scene b) { return a.m_Handle != b.m_Handle; }
        public override bool Equals(object o) { return o is Scene s && s == this; }
        public override int GetHashCode() { return m_Handle; }
    }

    public static class SceneManager
    {
        internal class SceneData { public int Handle; public string Name; public bool Loaded; }
        class Load { public AsyncOperation Op; public string Name; public LoadSceneMode Mode; public SceneData Scene; }

        internal static readonly List<SceneData> s_Scenes = new List<SceneData>();
        static readonly List<Load> s_Loads = new List<Load>();
        static int s_NextHandle = 1;
        static Scene s_Active;
        internal static Scene DontDestroyScene;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        static SceneManager() { ResetScenes(); }

        internal static void ResetScenes()
        {
            s_Scenes.Clear(); s_Loads.Clear();
            s_Active = NewScene("Untitled");
            DontDestroyScene = NewScene("DontDestroyOnLoad");
        }

        static Scene NewScene(string name)
        {
            var data = new SceneData { Handle = s_NextHandle++, Name = name, Loaded = true };
            s_Scenes.Add(data);
            return new Scene(data.Handle);
        }

        public static Scene GetActiveScene() { return s_Active; }
        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded) return false;
            s_Active = scene;
            return true;
        }
        public static Scene GetSceneByName(string name)
        {
            var d = s_Scenes.FirstOrDefault(s => s.Name == name || s.Name == Short(name));
            return d == null ? new Scene(0) : new Scene(d.Handle);
        }

        static string Short(string name) { int i = name.LastIndexOf('/'); return i < 0 ? name : name.Substring(i + 1); }

        /// <summary>
        /// Queues the load, so it completes only after several Tick calls, unlike Unity, which
        /// loads the scene by the next frame.
        /// </summary>
        public static void LoadScene(string sceneName) { LoadSceneAsync(sceneName, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var op = new AsyncOperation();
            if (!Engine.Builders.ContainsKey(sceneName) && !Engine.Builders.ContainsKey(Short(sceneName)))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded: no builder is registered for it");
                return null;
            }
            // Listed at once, as in Unity: GetSceneByName finds it while it loads (isLoaded false).
            var data = new SceneData { Handle = s_NextHandle++, Name = Short(sceneName) };
            s_Scenes.Add(data);
            s_Loads.Add(new Load { Op = op, Name = sceneName, Mode = mode, Scene = data });
            return op;
        }

        public static bool UnloadScene(string sceneName) { return Unload(GetSceneByName(sceneName)); }

        static bool Unload(Scene scene)
        {
            if (!scene.IsValid() || scene == DontDestroyScene) return false;
            foreach (var go in scene.GetRootGameObjects()) Engine.DestroyNow(go);
            s_Scenes.RemoveAll(s => s.Handle == scene.m_Handle);
            // Unloading the last scene gives a new empty "Untitled" scene here, unlike Unity,
            // where the last loaded scene cannot be unloaded.
            if (s_Active == scene) s_Active = s_Scenes.Count > 1 ? new Scene(s_Scenes.First(s => s.Handle != DontDestroyScene.m_Handle).Handle) : NewScene("Untitled");
            return true;
        }

        /// <summary>Each frame: loading operations rise to 0.9, and activate when allowed.</summary>
        internal static void Tick()
        {
            foreach (var load in s_Loads.ToArray())
            {
                if (load.Op.progress < 0.9f) { load.Op.progress = Mathf.Min(0.9f, load.Op.progress + 0.3f); continue; }
                if (!load.Op.allowSceneActivation) continue;
                s_Loads.Remove(load);
                Activate(load);
            }
        }

        static void Activate(Load load)
        {
            var others = s_Scenes.Where(s => s.Handle != DontDestroyScene.m_Handle && s != load.Scene).ToArray();
            load.Scene.Loaded = true;
            var scene = new Scene(load.Scene.Handle);
            if (load.Mode == LoadSceneMode.Single)
            {
                s_Active = scene;
                foreach (var s in others) Unload(new Scene(s.Handle));
            }
            var previous = Engine.CurrentSceneOverride;
            Engine.CurrentSceneOverride = scene;
            try
            {
                Engine.Build(Engine.Builders.TryGetValue(load.Name, out var b) ? b : Engine.Builders[Short(load.Name)]);
            }
            finally { Engine.CurrentSceneOverride = previous; }
            load.Op.Complete();
            sceneLoaded?.Invoke(scene, load.Mode);
        }
    }
}
