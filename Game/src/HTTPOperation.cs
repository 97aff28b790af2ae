using LitJson;
using UnityEngine;

/// <summary>
/// A request in flight; a coroutine that yields it goes on once the answer is in.
/// </summary>
public class HTTPOperation : CustomYieldInstruction
{
    WWW www;

    public HTTPOperation(WWW www)
    {
        this.www = www;
    }

    public override bool keepWaiting { get { return !www.isDone; } }

    // A request that failed, or an answer that is not JSON, reads as refused.
    public JsonData GetJsonData()
    {
        if (string.IsNullOrEmpty(www.error))
        {
            try
            {
                return JsonMapper.ToObject(www.text);
            }
            catch (JsonException e)
            {
                Debug.LogError(e.Message);
            }
        }
        JsonData failed = new JsonData();
        failed["ret"] = -1;
        return failed;
    }
}
