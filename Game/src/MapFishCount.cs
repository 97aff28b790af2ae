using System.Collections;
using LitJson;

/// <summary>
/// How many fish the player's harbours bring in a day, as the server counts them.
/// </summary>
public class MapFishCount
{
    static MapFishCount mInstance;
    public int fishNumPerDay;

    public static MapFishCount instance
    {
        get
        {
            if (mInstance == null)
                mInstance = new MapFishCount();
            return mInstance;
        }
    }

    public IEnumerator UpdateFishNumPerDay()
    {
        HTTPOperation http = HTTP.Submit("map/fish", null);
        yield return http;
        JsonData json = http.GetJsonData();
        if (JsonUtils.GetInt(json, "ret") == 0)
            fishNumPerDay = JsonUtils.GetInt(json, "fish");
    }
}
