// A plain stand-in for the Unity engine (UnityEngine.SceneManagement), the host of BRICK BREAKER, which can't be had here.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        static Scene activeScene;

        public static Scene GetActiveScene() => activeScene;

        public static void LoadScene(string sceneName)
        {
            // Loads at once here, unlike Unity, which finishes the load in the next frame.
            Engine.Unload();
            activeScene.name = sceneName;
            Engine.sceneBuilder(sceneName);
        }
    }
}
