// Stand-in for UnityEngine.SceneManagement (Unity engine): scenes are names with the objects made in them
// (there is no scene content; the host builds objects in code). Player.Reset starts with one scene, "Main".
// Loading and unloading complete in a later frame, as Unity's async operations do.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal readonly int m_Handle;
        internal Scene(int handle) { m_Handle = handle; }
        public string name => SceneManager.s_Scenes.TryGetValue(m_Handle, out var n) ? n : null;
        public bool isLoaded => SceneManager.s_Scenes.ContainsKey(m_Handle);
        public static bool operator ==(Scene a, Scene b) => a.m_Handle == b.m_Handle;
        public static bool operator !=(Scene a, Scene b) => a.m_Handle != b.m_Handle;
        public override bool Equals(object o) => o is Scene s && s.m_Handle == m_Handle;
        public override int GetHashCode() => m_Handle;
    }

    public static class SceneManager
    {
        internal const int DontDestroyOnLoadHandle = -1;
        internal static readonly Dictionary<int, string> s_Scenes = new Dictionary<int, string>();
        internal static int s_Active, s_Next;

        internal static void Reset()
        {
            s_Scenes.Clear();
            s_Active = Add("Main");
        }
        static int Add(string name)
        {
            s_Scenes[++s_Next] = name;
            return s_Next;
        }

        public static int sceneCount => s_Scenes.Count;
        public static Scene GetSceneAt(int index) => new Scene(s_Scenes.Keys.ElementAt(index));
        public static Scene GetSceneByName(string name) => new Scene(s_Scenes.FirstOrDefault(kv => kv.Value == name).Key);
        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded) return false;
            s_Active = scene.m_Handle;
            return true;
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => Player.Operation(() =>
        {
            if (mode == LoadSceneMode.Single)
                foreach (var h in s_Scenes.Keys.ToArray()) Unload(h);
            int handle = Add(sceneName);
            if (mode == LoadSceneMode.Single) s_Active = handle;
        });

        public static AsyncOperation UnloadSceneAsync(string sceneName) => UnloadSceneAsync(GetSceneByName(sceneName));
        /// <summary>
        /// Unity refuses to unload the last loaded scene. This stub unloads it anyway and leaves
        /// the active handle at 0, which is no scene.
        /// </summary>
        public static AsyncOperation UnloadSceneAsync(Scene scene) => scene.isLoaded ? Player.Operation(() => Unload(scene.m_Handle)) : null;

        static void Unload(int handle)
        {
            Player.DestroyScene(handle);
            s_Scenes.Remove(handle);
            if (s_Active == handle) s_Active = s_Scenes.Keys.FirstOrDefault();
        }
    }
}
