// Stand-in for ForceTouchPlugin (3D Touch plug-in): not supported on this device, so it never calls back and reads no force.
public static class ForceTouchPlugin
{
    public static void SetCallbackMethod(string objectName, string methodName)
    {
    }

    public static void RemoveCallbackMethod()
    {
    }

    /// <summary>The touch's force: no force sensor here, so 0.</summary>
    public static float GetForce(this UnityEngine.Touch touch)
    {
        return 0f;
    }
}
