/// <summary>
/// How an SpAtlas pads around each packed sprite. SpAtlas only stores the default; nothing in the
/// game reads it.
/// </summary>
public enum SpPadStyle
{
    Transparent,
}
