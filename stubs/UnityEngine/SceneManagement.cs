// Stand-in for the Unity engine's scene management (UnityEngine.SceneManagement). Scenes are registered by the host
// (Host.AddScene) in build order, each with a builder: code that creates its objects.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal int sceneIndex;
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
        public bool allowSceneActivation = true;
    }
}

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
        internal static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
        static Scene active = new Scene { name = "", buildIndex = -1 };
        static AsyncOperation pending;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static int sceneCountInBuildSettings => scenes.Count;
        public static Scene GetActiveScene() { return active; }

        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(scenes.FindIndex(s => s.Key == sceneName)); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            // An index outside the build throws here, and so does a name that is not in the build,
            // since it gives -1; Unity instead logs an error and returns null.
            if (sceneBuildIndex < 0 || sceneBuildIndex >= scenes.Count) throw new ArgumentException("Scene not in the build: " + sceneBuildIndex);
            pending = new AsyncOperation { sceneIndex = sceneBuildIndex };
            return pending;
        }

        internal static void FrameEnd()
        {
            var op = pending;
            if (op == null) return;
            // Progress rises by a fixed 0.3 at each frame end, capped at 0.9, unlike Unity, where
            // it follows the real loading. With activation allowed, the load runs on the third
            // frame end (0.3, 0.6, 0.9).
            op.progress = Math.Min(0.9f, op.progress + 0.3f);
            if (op.progress >= 0.9f && op.allowSceneActivation)
            {
                pending = null;
                Load(op.sceneIndex);
                op.progress = 1f;
                op.isDone = true;
            }
        }

        internal static void Reset()
        {
            pending = null;
            active = new Scene { name = "", buildIndex = -1 };
        }

        // Destroys the old scene's objects (but DontDestroyOnLoad ones), builds the new one, then Awake and OnEnable.
        internal static void Load(int index)
        {
            Engine.DestroyNow(Engine.objects.Where(o => o.transform.parent == null && !o.dontDestroy).ToList());
            active = new Scene { name = scenes[index].Key, buildIndex = index };
            var before = Engine.objects.Count;
            Engine.building++;
            try
            {
                scenes[index].Value();
            }
            finally
            {
                Engine.building--;
            }
            foreach (var go in Engine.objects.Skip(before).Where(o => o.transform.parent == null).ToList()) Engine.Activate(go);
            sceneLoaded?.Invoke(active, LoadSceneMode.Single);
        }
    }
}
