using System;

/// <summary>
/// One source entry of an SpAtlas: an image the atlas packs. SpAtlas only keeps the list; nothing
/// in the game reads an entry.
/// </summary>
[Serializable]
public class SpSource
{
}
