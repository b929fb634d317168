// Stand-in for UnityEngine.AndroidJavaClass and AndroidJavaObject (Unity's bridge to Java on Android).
// There is no Java VM here: each call is logged and answered with a blank value (an object standing
// for the Java result, an empty string, or zero), so the game's code runs on.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        readonly string m_Name;

        public AndroidJavaObject(string className, params object[] args)
        {
            m_Name = className;
        }

        public T GetStatic<T>(string fieldName)
        {
            return Blank<T>(fieldName);
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            return Blank<T>(methodName);
        }

        public T Call<T>(string methodName, params object[] args)
        {
            return Blank<T>(methodName);
        }

        public void Call(string methodName, params object[] args)
        {
            Debug.Log("[Java] " + m_Name + "." + methodName + " (no Java VM)");
        }

        public void Dispose()
        {
        }

        T Blank<T>(string member)
        {
            Debug.Log("[Java] " + m_Name + "." + member + " (no Java VM)");
            if (typeof(T) == typeof(string))
            {
                return (T)(object)string.Empty;
            }
            if (typeof(AndroidJavaObject).IsAssignableFrom(typeof(T)))
            {
                return (T)(object)new AndroidJavaObject(m_Name + "." + member);
            }
            return default(T);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
