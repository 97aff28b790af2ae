using System.Collections;
using LitJson;

/// <summary>
/// The online-time activity: what the server last sent for it.
/// </summary>
public static class OnlineData
{
    public static JsonData content;

    public static IEnumerator SetContent(JsonData json)
    {
        content = json;
        yield break;
    }
}
