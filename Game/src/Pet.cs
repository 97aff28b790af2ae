using System.Collections;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// A pet guarding the player's island, by id in datas; its mp and the time it last changed.
/// </summary>
public class Pet
{
    public static Dictionary<int, Pet> datas = new Dictionary<int, Pet>();
    public int id;
    public int mp;
    public long time;

    public void UpdateMpAndTime(JsonData json)
    {
        mp = JsonUtils.GetInt(json, "mp", mp);
        time = JsonUtils.GetLong(json, "time", time);
    }

    // The pets repair the player's island: the buildings the server sends replace the damaged ones.
    public static IEnumerator RepairSelfIsland(JsonData repair)
    {
        if (repair != null)
            Global.islandData.ParseBuildings(repair);
        yield break;
    }
}
