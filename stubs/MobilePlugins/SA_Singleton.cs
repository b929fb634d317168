// Stand-in for the Stan's Assets mobile plug-ins' singleton base (SA_Singleton<T>) and their way of
// answering on a later frame: the singleton is a component on its own DontDestroyOnLoad GameObject.
using System;
using System.Collections;
using UnityEngine;

public abstract class SA_Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T s_Instance;
    private static bool s_IsDestroyed;

    public static T Instance
    {
        get
        {
            if (s_Instance == null)
            {
                GameObject go = new GameObject(typeof(T).Name);
                DontDestroyOnLoad(go);
                s_Instance = go.AddComponent<T>();
                s_IsDestroyed = false;
            }
            return s_Instance;
        }
    }

    public static bool IsDestroyed
    {
        get { return s_IsDestroyed; }
    }

    protected virtual void OnDestroy()
    {
        if (ReferenceEquals(this, s_Instance))
        {
            s_IsDestroyed = true;
        }
    }
}

/// <summary>Runs the plug-ins' answers on a later frame, as the native side would.</summary>
internal sealed class SA_LaterFrame : SA_Singleton<SA_LaterFrame>
{
    public static void Run(Action answer)
    {
        Instance.StartCoroutine(Instance.RunNextFrame(answer));
    }

    private IEnumerator RunNextFrame(Action answer)
    {
        yield return null;
        answer();
    }
}
