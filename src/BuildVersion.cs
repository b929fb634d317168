/// <summary>
/// Plain data holder for a four-part version and build time.
/// </summary>
public class BuildVersion
{
    public int majorVersion;
    public int minorVersion;
    public int trivialVersion;
    public int buildNumber;
    public string buildTime = string.Empty;
}
