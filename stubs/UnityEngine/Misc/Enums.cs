// Stand-in for engine-wide UnityEngine enums and constants (Unity engine): only the members the game names,
// with the engine's numeric values.
namespace UnityEngine
{
    public enum SystemLanguage
    {
        Chinese = 6,
        English = 10,
        French = 14,
        German = 15,
        Italian = 21,
        Japanese = 22,
        Korean = 23,
        Portuguese = 28,
        Spanish = 34,
        ChineseSimplified = 40,
        ChineseTraditional = 41,
        Unknown = 42
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11
    }

    public enum DeviceType
    {
        Unknown = 0,
        Handheld = 1
    }

    public enum TextureFormat
    {
        RGB24 = 3,
        ARGB32 = 5,
        RGB565 = 7
    }

    public enum WrapMode
    {
        Once = 1,
        Loop = 2,
        PingPong = 4,
        Default = 0,
        ClampForever = 8,
        Clamp = 1
    }

    [System.Flags]
    public enum HideFlags
    {
        None = 0,
        DontSave = 52
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }
}
