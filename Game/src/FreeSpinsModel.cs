using System.Collections;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// The free spins list as the server last sent it, with today's collected count against the cap.
/// </summary>
public class FreeSpinsModel
{
    public FreeSpinsData[] datas;
    public bool requesting;
    public bool canGetBoom;
    // The gifts waiting to be collected, for the notice badge.
    public int canGetCount;
    public int haveGot;
    public int maxTiliCanGet;

    public IEnumerator ReqeustData()
    {
        requesting = true;
        HTTPOperation http = HTTP.Submit("userfriend/list/", null);
        yield return http;
        requesting = false;
        JsonData json = http.GetJsonData();
        if (JsonUtils.GetInt(json, "ret") != 0)
            yield break;
        List<FreeSpinsData> list = new List<FreeSpinsData>();
        foreach (JsonData item in JsonUtils.GetArray(json, "list"))
        {
            FreeSpinsData data = new FreeSpinsData();
            data.uid = JsonUtils.GetInt(item, "uid");
            data.name = JsonUtils.GetString(item, "name", string.Empty);
            data.cur_pic = JsonUtils.GetInt(item, "cur_pic");
            data.fbpic = JsonUtils.GetString(item, "fbpic", string.Empty);
            data.platformUid = JsonUtils.GetString(item, "platformUid", string.Empty);
            data.get = JsonUtils.GetInt(item, "get");
            data.send = JsonUtils.GetInt(item, "send");
            list.Add(data);
        }
        canGetBoom = JsonUtils.GetInt(json, "boom") == 1;
        haveGot = JsonUtils.GetInt(json, "haveGot");
        maxTiliCanGet = JsonUtils.GetInt(json, "max");
        datas = list.ToArray();
        UpdateGetNum();
    }

    // A collected gift counts against today's cap; id 0 is the bonus gift, which is then gone.
    public void Collected(int id)
    {
        haveGot++;
        if (id == 0)
            canGetBoom = false;
    }

    public void UpdateGetNum()
    {
        canGetCount = canGetBoom ? 1 : 0;
        if (datas != null)
            foreach (FreeSpinsData data in datas)
                if (data.get == 1)
                    canGetCount++;
    }
}
