// Engine stand-in: UnityEngine.Resources. Text data comes from src/Resources (copied beside the assembly);
// art that does not exist (prefabs, textures, fonts, sounds, materials) is a blank placeholder of the asked type.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        /// <summary>The folder that holds the game's Resources.</summary>
        public static string root = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null) return null;
            string key = systemTypeInstance.FullName + ":" + path;
            if (loaded.TryGetValue(key, out Object asset) && Object.Alive(asset)) return asset;
            asset = LoadFile(path, systemTypeInstance) ?? Placeholder(path, systemTypeInstance);
            if (asset != null) loaded[key] = asset;
            return asset;
        }

        static Object LoadFile(string path, Type type)
        {
            if (!type.IsAssignableFrom(typeof(TextAsset))) return null;
            string dir = Path.GetDirectoryName(Path.Combine(root, path));
            if (!Directory.Exists(dir)) return null;
            string file = Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path));
            return file == null ? null : new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
        }

        static Object Placeholder(string path, Type type)
        {
            string name = Path.GetFileName(path);
            if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                var go = new GameObject(name, true) { placeholder = true };
                return type == typeof(Object) || type == typeof(GameObject) ? go : (Object)go.GetComponent(type);
            }
            if (type == typeof(Texture) || type == typeof(Texture2D)) return new Texture2D(512, 512) { name = name };
            if (type == typeof(Material)) return new Material((Shader)null) { name = name };
            if (type == typeof(Font)) return new Font { name = name };
            if (type == typeof(AudioClip)) return new AudioClip { name = name };
            if (type == typeof(Mesh)) return new Mesh { name = name };
            return null;
        }

        public static void UnloadAsset(Object assetToUnload)
        {
            foreach (var pair in loaded.Where(p => p.Value == (object)assetToUnload).ToArray()) loaded.Remove(pair.Key);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    /// <summary>There are no scene files: a load destroys the scene's objects but those kept across loads, and the
    /// new scene is empty until sceneLoaded's subscribers (the example, a test) place its objects.</summary>
    public static class SceneManager
    {
        static string active = "";

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() { return new Scene { name = active }; }

        internal static void Reset() { active = ""; }

        /// <summary>Loads at the end of the frame, as the engine does.</summary>
        public static void LoadScene(string sceneName) { Engine.pendingScene = sceneName; }

        internal static void FinishLoad()
        {
            string scene = Engine.pendingScene;
            if (scene == null) return;
            Engine.pendingScene = null;
            Engine.UnloadScene();
            active = scene;
            Debug.Log("Loaded scene " + scene);
            sceneLoaded?.Invoke(GetActiveScene(), LoadSceneMode.Single);
        }
    }
}
