// Stand-in for Everyplay (gameplay recording plug-in): not supported on this device; nothing is recorded and no event fires.
using System;

public class Everyplay
{
    public enum FaceCamPreviewOrigin
    {
        TopRight,
    }

#pragma warning disable 0067
    public static event Action<bool> ReadyForRecording;
    public static event Action RecordingStarted;
    public static event Action RecordingStopped;
    public static event Action<bool> FaceCamRecordingPermission;
#pragma warning restore 0067

    public static bool IsRecordingSupported()
    {
        return false;
    }

    public static bool IsReadyForRecording()
    {
        return false;
    }

    public static bool IsRecording()
    {
        return false;
    }

    public static bool FaceCamIsVideoRecordingSupported()
    {
        return false;
    }

    public static void SetDisableSingleCoreDevices(bool disable)
    {
    }

    public static void SetThumbnailTargetTexture(UnityEngine.Texture2D texture)
    {
    }

    public static void SetMetadata(string key, object value)
    {
    }

    /// <summary>
    /// Empty here, where Everyplay starts capturing gameplay and raises RecordingStarted;
    /// IsRecording stays false.
    /// </summary>
    public static void StartRecording()
    {
    }

    public static void StopRecording()
    {
    }

    public static void TakeThumbnail()
    {
    }

    public static void PlayLastRecording()
    {
    }

    public static void FaceCamSetPreviewVisible(bool visible)
    {
    }

    public static void FaceCamSetPreviewOrigin(FaceCamPreviewOrigin origin)
    {
    }

    public static void FaceCamStartSession()
    {
    }

    public static void FaceCamStopSession()
    {
    }

    public static void FaceCamRequestRecordingPermission()
    {
    }
}
