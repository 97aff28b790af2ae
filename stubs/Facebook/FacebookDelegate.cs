// Stand-in for the Facebook sign-in and social service: every request goes through as if the player
// sent it to everyone asked. Compiled into the game's assembly, since it calls back with the game's
// InviteCallback.
using System;
using System.Collections.Generic;
using LitJson;

public enum FBRequestType
{
    SendSpins,
    Nudge
}

public static class FacebookDelegate
{
    public static int lastRequest;

    // Answers with a JSON result naming the request and the ids it went to.
    public static void AppRequest(FBRequestType type, IEnumerable<string> to, InviteCallback callback)
    {
        string requestId = (++lastRequest).ToString();
        JsonData ids = new JsonData();
        ids.SetJsonType(JsonType.Array);
        foreach (string id in to)
            ids.Add(id);
        JsonData result = new JsonData();
        result["request"] = requestId;
        result["type"] = type.ToString();
        result["to"] = ids;
        callback(result.ToJson(), to, requestId);
    }

    // Calls back as shared.
    public static void Share(string kind, Action callback, string picture)
    {
        callback();
    }
}
