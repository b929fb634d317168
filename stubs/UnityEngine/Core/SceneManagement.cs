// Stand-in for UnityEngine.SceneManagement (Unity engine): a load destroys what is not
// DontDestroyOnLoad and has StandInEngine.SceneLoader create the scene's root objects, at the
// start of the next frame (after the current frame's code has returned), as Unity does.
namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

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

        public bool isLoaded
        {
            get { return !string.IsNullOrEmpty(m_Name); }
        }

        public bool IsValid()
        {
            return !string.IsNullOrEmpty(m_Name);
        }
    }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName)
        {
            LoadScene(sceneName, LoadSceneMode.Single);
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            StandInEngine.RequestSceneLoad(sceneName, mode == LoadSceneMode.Additive, null);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return LoadSceneAsync(sceneName, LoadSceneMode.Single);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            AsyncOperation operation = new AsyncOperation();
            StandInEngine.RequestSceneLoad(sceneName, mode == LoadSceneMode.Additive, operation);
            return operation;
        }

        public static Scene GetActiveScene()
        {
            return new Scene(StandInEngine.ActiveSceneName);
        }
    }
}
