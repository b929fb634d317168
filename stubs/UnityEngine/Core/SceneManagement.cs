// Stand-in for UnityEngine.SceneManagement (Unity engine): a load destroys what is not
// DontDestroyOnLoad and has StandInEngine.SceneLoader create the scene's root objects, at the
// start of the next frame (after the current frame's code has returned), as Unity does.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        private readonly string m_Name;

        internal Scene(string name)
        {
            m_Name = name;
        }

        public string name
        {
            get { return m_Name ?? string.Empty; }
        }
    }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName)
        {
            StandInEngine.RequestSceneLoad(sceneName);
        }

        public static Scene GetActiveScene()
        {
            return new Scene(StandInEngine.ActiveSceneName);
        }
    }
}
