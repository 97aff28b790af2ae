/// <summary>
/// Why the map opens: a plain visit, or to reveal a newly found island.
/// </summary>
public enum ToMapType
{
    Normal,
    FindNewIsland
}
