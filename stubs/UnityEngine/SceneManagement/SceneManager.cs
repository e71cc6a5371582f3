// Stand-in for the Unity engine's SceneManager (plain replacement written for this project; not Unity's code).
// A scene is a builder the host registers with Engine.RegisterScene.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        internal static int activeIndex = -1;

        /// <summary>At the end of the frame: destroys the scene's objects not kept by DontDestroyOnLoad, then builds that scene.</summary>
        public static void LoadScene(int sceneBuildIndex) => Engine.RequestScene(sceneBuildIndex);

        public static Scene GetActiveScene() => new Scene { buildIndex = activeIndex };
    }
}
