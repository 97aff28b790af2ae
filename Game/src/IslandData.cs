using LitJson;

/// <summary>
/// The player's own island and the level of each of its buildings.
/// </summary>
public class IslandData
{
    public int islandId;
    public int[] buildings = new int[0];

    public void ParseBuildings(JsonData planet)
    {
        JsonData[] items = JsonUtils.ToArray(planet);
        buildings = new int[items.Length];
        for (int i = 0; i < items.Length; i++)
            buildings[i] = JsonUtils.GetInt(items[i], "level");
    }
}
