using LitJson;

/// <summary>
/// One island of the map: the level of the player's ship there, the friends living there, and the money
/// the next ship upgrade costs.
/// </summary>
public class IslandInfo
{
    public int CurrentlLevel;
    public JsonData Friends;
    public long upgradeMoney;
}
