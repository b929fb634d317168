/*
 * Generic scene singleton base: Instance finds the existing T in the scene on first use, or else
 * creates a new GameObject carrying one, and caches it until that object is destroyed. Each T gets
 * its own static fields.
 */
using UnityEngine;

public class SceneSingleton<T>  : MonoBehaviour where T: MonoBehaviour {

    private static T _instance;
    private static object _lock = new object();
    
    public static bool hasInstance {
        get {
            return _instance != null;
        }
    }
    
    public static T Instance {
        get {
            lock (_lock) {
                if (_instance == null) {
                    _instance = (T)FindObjectOfType(typeof(T));

                    // When duplicates exist, it logs an error and returns the one found without
                    // creating anything.
                    if (FindObjectsOfType(typeof(T)).Length > 1) {
                        Debug.LogError("[Singleton] Something went really wrong " +
                            " - there should never be more than 1 singleton!" +
                            " Reopening the scene might fix it.");
                        return _instance;
                    }
                    
                    if (_instance == null) {
                        GameObject singleton = new GameObject();
                        _instance = singleton.AddComponent<T>();
                        singleton.name = "(singleton)" + typeof(T).ToString();
                    }
                }

                return _instance;
            }
        }
    }
    
    /// <summary>
    /// Clearing the cache lets the next Instance access search or create again; hasInstance reads
    /// only the cache, so it stays false until Instance is first used.
    /// </summary>
    public void OnDestroy() {
        _instance = null;
    }
}
