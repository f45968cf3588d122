// Stand-in for Unity's scene loading (UnityEngine.SceneManagement) and Resources. Scenes and prefabs are
// built by the host and registered with the stand-in-only SceneManager.Register and Resources.Register.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> prefabs = new Dictionary<string, Object>();

        // Stand-in only: the prefab leaves the scenes, as an asset does.
        public static void Register(string path, GameObject prefab)
        {
            prefab.sceneName = null;
            prefabs[path] = prefab;
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            // The type argument is ignored, so a registered prefab is returned whatever type is
            // asked for, whereas Unity gives null when the asset at the path is not of that type.
            prefabs.TryGetValue(path, out Object found);
            return found;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        internal const string DontDestroyOnLoad = "DontDestroyOnLoad";
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static string current;
        internal static bool building;

        // Stand-in only: what the scene file would hold, built in code by the host.
        public static void Register(string sceneName, Action build)
        {
            scenes[sceneName] = build;
        }

        /// <summary>
        /// The scene is built and activated at once, before this call returns, whereas Unity's
        /// LoadScene finishes loading in the next frame.
        /// </summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (!scenes.ContainsKey(sceneName))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return;
            }
            Debug.Log("LoadScene " + sceneName + " (" + mode + ")");
            string active = current;
            if (mode == LoadSceneMode.Single)
            {
                foreach (GameObject go in Roots(s => s != DontDestroyOnLoad)) Object.Destroy(go);
                active = sceneName;
            }
            current = sceneName;
            building = true;
            try
            {
                scenes[sceneName]();
            }
            finally
            {
                building = false;
                current = active;
            }
            foreach (GameObject go in Roots(s => s == sceneName))
            {
                if (go.activeInHierarchy) PlayerLoop.Activate(go, true);
            }
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            PlayerLoop.nextFrame.Add(() => LoadScene(sceneName, mode));
            return new AsyncOperation();
        }

        public static bool UnloadScene(string sceneName)
        {
            List<GameObject> roots = Roots(s => s == sceneName);
            foreach (GameObject go in roots) Object.Destroy(go);
            return roots.Count > 0;
        }

        static List<GameObject> Roots(Func<string, bool> inScene)
        {
            return GameObject.all.Where(g => g.transform.parent == null && g.sceneName != null && inScene(g.sceneName)).ToList();
        }
    }
}
