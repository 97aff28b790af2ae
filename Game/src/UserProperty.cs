using LitJson;

/// <summary>
/// Where a property update comes from: an answer to the player's request, or the system.
/// </summary>
public enum UserPropertyType
{
    Default,
    System
}

/// <summary>
/// Applies the server's update of the player's properties (money, energy) to Global.
/// </summary>
public static class UserProperty
{
    public static void Update(JsonData json, UserPropertyType type)
    {
        Global.userData.money = Global.userData.__money = JsonUtils.GetLong(json, "money", Global.userData.money);
        Global.wheelData.energy = JsonUtils.GetInt(json, "tili", Global.wheelData.energy);
    }
}
