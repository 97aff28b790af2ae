/// <summary>
/// The player's own island.
/// </summary>
public class IslandData
{
    public int islandId;
}
