using LitJson;

/// <summary>
/// The player's map, from the "map" of the login answer: how many islands there are, how many are
/// unlocked, and each island's ship, friends and upgrade cost.
/// </summary>
public class MapModel
{
    public static MapModel Instance;
    public int totalMap;
    public int MaxMapNum;
    public IslandInfo[] IslandInfos;

    public MapModel(JsonData json)
    {
        totalMap = JsonUtils.GetInt(json, "total");
        MaxMapNum = JsonUtils.GetInt(json, "unlocked");
        JsonData[] islands = JsonUtils.GetArray(json, "islands");
        IslandInfos = new IslandInfo[totalMap];
        for (int i = 0; i < totalMap; i++)
        {
            JsonData island = i < islands.Length ? islands[i] : null;
            IslandInfos[i] = new IslandInfo();
            IslandInfos[i].CurrentlLevel = JsonUtils.GetInt(island, "level");
            IslandInfos[i].Friends = JsonUtils.GetJson(island, "friends");
            IslandInfos[i].upgradeMoney = JsonUtils.GetLong(island, "upgrade");
        }
    }

    // island is 1-based.
    public long GetMoneyForUpgradeShip(int island)
    {
        return IslandInfos[island - 1].upgradeMoney;
    }
}
