using LitJson;

/// <summary>
/// The shop; a purchase the server confirmed is applied to the player.
/// </summary>
public static class ShopController
{
    public static void OnPaySuccess(JsonData json)
    {
        UserProperty.Update(json, UserPropertyType.Default);
    }
}
