// Stand-in for UnityEngine.SceneManagement (SceneManager, Scene, LoadSceneMode) and the import-only namespaces UnityEngine.Animations / UnityEngine.Serialization (engine not available here).
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        internal int m_Handle;
        internal Scene(int handle) { m_Handle = handle; }
        public string name => SceneManager.Find(m_Handle)?.Name;
        public bool isLoaded => SceneManager.Find(m_Handle)?.Loaded ?? false;
        public bool IsValid() => SceneManager.Find(m_Handle) != null;
    }

    /// <summary>Scenes have no files here: the host puts up a scene's objects from the sceneLoaded event.</summary>
    public static class SceneManager
    {
        internal sealed class SceneData { public int Handle; public string Name; public bool Loaded; }

        internal const int DontDestroyOnLoadHandle = -1;
        internal const string FirstSceneName = "Main";
        static readonly List<SceneData> sScenes = new List<SceneData>();
        static int sNextHandle = 1;
        static int sActive;
        static int? sCreating;   // the scene being put up in sceneLoaded: new objects join it

        static SceneManager() { ResetScenes(); }

        /// <summary>Raised after a load; GameObjects created by the handlers belong to the loaded scene.</summary>
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        internal static SceneData Find(int handle) => sScenes.FirstOrDefault(s => s.Handle == handle);
        internal static int CreationSceneHandle => sCreating ?? sActive;

        internal static void ResetScenes()
        {
            sScenes.Clear();
            sScenes.Add(new SceneData { Handle = sNextHandle, Name = FirstSceneName, Loaded = true });
            sActive = sNextHandle++;
            sCreating = null;
        }

        /// <summary>Loads at the start of the next frame, as the engine does.</summary>
        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);

        /// <summary>
        /// Any name loads here, since there are no scene files; Unity logs an error for a scene
        /// that is not in the build and loads nothing.
        /// </summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode) => EngineLoop.NextFrame(() => DoLoad(sceneName, mode));

        static void DoLoad(string sceneName, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (var go in GameObject.sLive.Where(g => g.m_Transform.m_Parent == null && g.m_SceneHandle != DontDestroyOnLoadHandle).ToArray())
                    EngineLoop.DestroyNow(go);
                sScenes.Clear();
            }
            var data = new SceneData { Handle = sNextHandle++, Name = sceneName, Loaded = true };
            sScenes.Add(data);
            if (mode == LoadSceneMode.Single) sActive = data.Handle;
            var prev = sCreating;
            sCreating = data.Handle;
            try
            {
                var cb = sceneLoaded;
                if (cb != null)
                    foreach (UnityAction<Scene, LoadSceneMode> h in cb.GetInvocationList())
                    {
                        try { h(new Scene(data.Handle), mode); } catch (System.Exception e) { EngineLoop.LogException(e); }
                    }
            }
            finally { sCreating = prev; }
        }

        /// <summary>An invalid Scene when no loaded scene has that name.</summary>
        public static Scene GetSceneByName(string name)
        {
            var s = sScenes.FirstOrDefault(x => x.Name == name);
            return s == null ? default : new Scene(s.Handle);
        }

        /// <summary>Destroys the scene's root objects next frame and then completes the operation.</summary>
        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            var data = Find(scene.m_Handle);
            if (data == null || sScenes.Count < 2) { Debug.LogError("UnloadSceneAsync: the scene is not valid or is the only loaded scene."); return null; }
            var op = new AsyncOperation();
            EngineLoop.NextFrame(() =>
            {
                foreach (var go in GameObject.sLive.Where(g => g.m_Transform.m_Parent == null && g.m_SceneHandle == data.Handle).ToArray())
                    EngineLoop.DestroyNow(go);
                data.Loaded = false;
                sScenes.Remove(data);
                if (sActive == data.Handle && sScenes.Count > 0) sActive = sScenes[0].Handle;
                op.Complete();
            });
            return op;
        }

        internal static void MoveToDontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.m_GameObject;
            if (!Object.Alive(go) || go.m_IsPrefab) return;
            go.Root.m_SceneHandle = DontDestroyOnLoadHandle;
        }
    }
}

namespace UnityEngine.Animations { internal static class AnimationsNamespacePlaceholder { } }
namespace UnityEngine.Serialization { internal static class SerializationNamespacePlaceholder { } }
