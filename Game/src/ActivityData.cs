/*
 * Holds one activity entry read from JSON. Parse fills the fields, and an entry whose id is olTime
 * is also handed to OnlineData in a coroutine.
 */
using LitJson;

public class ActivityData
{
    public string id;
    public string name;
    public string action;
    public bool permanent;
    public bool isDone;
    public bool canClaim;
    //是否要显示到UI上
    public bool isShow = true;
    public int remainTime;//剩余时间

    public void Parse(JsonData json)
    {
        id = JsonUtils.GetString(json, "id", string.Empty);
        name = JsonUtils.GetString(json, "name", string.Empty);
        // The action field is read from the "go" key, and the permanent flag from "stay".
        action = JsonUtils.GetString(json, "go", string.Empty);
        permanent = JsonUtils.GetInt(json, "stay", 0) != 0;
        isDone = JsonUtils.GetInt(json, "done", 0) != 0;
        // Any id containing "callBack" is forced to not done, whatever the "done" key said.
        if (id.Contains("callBack"))
            isDone = false;
        remainTime = JsonUtils.GetInt(json, "expire", 0);
        //如果是线上活动 特殊处理
		if (id.Equals("olTime"))
		{
			CoroutineProxy.Start(OnlineData.SetContent(json));
		}
    }
}
