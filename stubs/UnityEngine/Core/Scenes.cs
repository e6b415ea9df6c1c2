// Stand-in for Unity's SceneManager, Scene and Application: a scene is a builder the host registers;
// loading one at the end of the frame destroys the roots not kept by DontDestroyOnLoad and runs it.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal Action m_Builder;
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        internal static readonly List<Scene> s_Scenes = new List<Scene>();
        static Scene s_Active = new Scene { name = "", buildIndex = -1 };
        static Scene? s_Pending;

        internal static void Reset()
        {
            s_Scenes.Clear();
            s_Active = new Scene { name = "", buildIndex = -1 };
            s_Pending = null;
        }

        public static Scene GetActiveScene() { return s_Active; }

        public static void LoadScene(string sceneName) { Load(s => s.name == sceneName, "'" + sceneName + "'"); }
        public static void LoadScene(int sceneBuildIndex) { Load(s => s.buildIndex == sceneBuildIndex, "with build index " + sceneBuildIndex); }

        static void Load(Predicate<Scene> match, string what)
        {
            int i = s_Scenes.FindIndex(match);
            if (i < 0) Debug.LogError("Scene " + what + " couldn't be loaded because it has not been added to the build settings");
            else s_Pending = s_Scenes[i];
        }

        internal static void LoadPending()
        {
            if (s_Pending == null) return;
            Scene scene = s_Pending.Value;
            s_Pending = null;
            foreach (GameObject go in Engine.s_Objects.ToArray())
                if (!go.m_Destroyed && go.transform.parent == null && !go.m_KeepOnLoad) Engine.DestroyNow(go);
            s_Active = scene;
            Host.Build(scene.m_Builder);
            Host.Print("scene loaded: " + scene.name);
        }
    }
}

namespace UnityEngine
{
    public static class Application
    {
        // A built game ends after the current frame; the host stops there.
        public static void Quit()
        {
            Host.Print("Application.Quit");
            Host.QuitRequested = true;
        }
    }
}
