using System;
using System.Collections;
using LitJson;
using UnityEngine;

/// <summary>
/// Posts forms to the game server, whose address is the "server" of Resources/Settings.
/// </summary>
public static class HTTP
{
    public static string server;

    public static HTTPOperation Submit(string path, WWWForm form)
    {
        if (server == null)
            server = JsonUtils.GetString(JsonMapper.ToObject(Resources.Load<TextAsset>("Settings").text), "server");
        return new HTTPOperation(new WWW(server + path, form == null ? new WWWForm() : form));
    }

    // The callback, if any, gets the answer once it is in.
    public static HTTPOperation Submit(string path, WWWForm form, Action<JsonData> callback)
    {
        HTTPOperation http = Submit(path, form);
        CoroutineProxy.Start(Answer(http, callback));
        return http;
    }

    static IEnumerator Answer(HTTPOperation http, Action<JsonData> callback)
    {
        yield return http;
        if (callback != null)
            callback(http.GetJsonData());
    }
}
