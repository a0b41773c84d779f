// Stand-in for the engine's scene system (UnityEngine.SceneManagement). The host gives the scenes
// in build order with a builder each; a load takes effect at the end of the frame.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        internal static int active = -1;
        static int pending = -1;

        public static void LoadScene(string sceneName) { pending = Engine.scenes.FindIndex(s => s.name == sceneName); }

        public static void LoadScene(int sceneBuildIndex) { pending = sceneBuildIndex; }

        public static Scene GetActiveScene() => new Scene { name = active < 0 ? null : Engine.scenes[active].name, buildIndex = active };

        internal static void LoadPending()
        {
            if (pending >= 0)
            {
                int index = pending;
                pending = -1;
                Engine.Load(index);
            }
        }

        internal static void Reset()
        {
            active = -1;
            pending = -1;
        }
    }
}
