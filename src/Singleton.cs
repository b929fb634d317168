using UnityEngine;

/// <summary>
/// A component singleton that belongs to no scene: the first access to Instance creates it on a new
/// GameObject, which is kept across scene loads (the stage's score is read again on the result
/// scene). Beside SceneSingleton, whose instance lives and dies with its scene.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T m_Instance;

    public static T Instance
    {
        get
        {
            // Unity's null rule: a destroyed instance compares equal to null and is made again.
            if (m_Instance == null)
            {
                GameObject singleton = new GameObject();
                singleton.name = "(singleton)" + typeof(T).ToString();
                DontDestroyOnLoad(singleton);
                m_Instance = singleton.AddComponent<T>();
            }

            return m_Instance;
        }
    }
}
