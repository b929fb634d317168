// Stand-in for UnityEngine.Debug (Unity engine): log lines printed to the console and kept in
// StandInEngine.Log.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        private static string Text(object message)
        {
            return message == null ? "Null" : message.ToString();
        }

        public static void Log(object message)
        {
            StandInEngine.WriteLog("Log", Text(message));
        }

        public static void LogWarning(object message)
        {
            StandInEngine.WriteLog("Warning", Text(message));
        }

        public static void LogError(object message)
        {
            StandInEngine.WriteLog("Error", Text(message));
        }

        public static void LogException(Exception exception)
        {
            StandInEngine.WriteLog("Exception", exception.GetType().FullName + ": " + exception.Message + Environment.NewLine + exception.StackTrace);
        }
    }
}
