// Stands in for UnityEngine.SceneManagement: scenes are the builders registered with StandIn.Host.
using StandIn;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public struct Scene
    {
        internal string m_name;

        public string name => m_name;
    }

    public static class SceneManager
    {
        public static AsyncOperation LoadSceneAsync(string sceneName) => Host.QueueLoad(sceneName, LoadSceneMode.Single);

        /// <summary>Loads at the end of this frame; null (with an error) for an unknown scene.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) => Host.QueueLoad(sceneName, mode);
        public static Scene GetActiveScene() => new Scene { m_name = Host.s_activeScene };
    }
}
