// Stand-in for the game's server: its state lives in memory, seeded from GameServerState.json beside it,
// and each answer is computed from that state and the posted form.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using LitJson;

public class GameServer
{
    public JsonData state;
    public string url;
    public List<string> received = new List<string>();
    HttpListener listener = new HttpListener();
    List<WebSocket> sockets = new List<WebSocket>();

    public GameServer(int port)
    {
        state = JsonMapper.ToObject(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "GameServerState.json")));
        url = "http://127.0.0.1:" + port + "/";
        listener.Prefixes.Add(url);
    }

    public void Start()
    {
        listener.Start();
        Task.Run(Serve);
    }

    // A socket's link that is already gone can make closing throw; the listener is closed all the same.
    public void Stop()
    {
        try
        {
            listener.Close();
        }
        catch (InvalidOperationException)
        {
        }
    }

    async Task Serve()
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            try
            {
                context = await listener.GetContextAsync();
            }
            catch (Exception)
            {
                return;
            }
            if (context.Request.IsWebSocketRequest)
            {
                Task.Run(() => Talk(context));
                continue;
            }
            string body = new StreamReader(context.Request.InputStream).ReadToEnd();
            JsonData answer;
            lock (received)
                received.Add(context.Request.Url.AbsolutePath.Trim('/'));
            lock (this)
                answer = Answer(context.Request.Url.AbsolutePath.Trim('/'), HttpUtility.ParseQueryString(body));
            byte[] bytes = Encoding.UTF8.GetBytes(answer.ToJson());
            context.Response.ContentType = "application/json";
            context.Response.KeepAlive = false;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
    }

    // The socket: login is answered with LoginSucc and hb with hb. What clients send (socket messages and
    // request paths) is kept in received.
    async Task Talk(HttpListenerContext context)
    {
        WebSocket socket = (await context.AcceptWebSocketAsync(null)).WebSocket;
        lock (sockets)
            sockets.Add(socket);
        byte[] buffer = new byte[8192];
        try
        {
            while (socket.State == WebSocketState.Open)
            {
                WebSocketReceiveResult result = await socket.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None);
                if (result.MessageType == WebSocketMessageType.Close)
                {
                    await socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None);
                    break;
                }
                string message = Encoding.UTF8.GetString(buffer, 0, result.Count);
                lock (received)
                    received.Add(message);
                string type = MessageType(message);
                if (type == "login")
                    Send(socket, "{\"msgType\":\"LoginSucc\"}");
                else if (type == "hb")
                    Send(socket, "{\"msgType\":\"hb\"}");
            }
        }
        catch (WebSocketException)
        {
        }
        lock (sockets)
            sockets.Remove(socket);
    }

    static string MessageType(string message)
    {
        JsonData json = JsonMapper.ToObject(message);
        return json.ContainsKey("msgType") ? (string)json["msgType"] : "";
    }

    static void Send(WebSocket socket, string line)
    {
        lock (socket)
            socket.SendAsync(new ArraySegment<byte>(Encoding.UTF8.GetBytes(line)), WebSocketMessageType.Text, true, CancellationToken.None).Wait();
    }

    // Sends the line to every connected client.
    public void Push(string line)
    {
        lock (sockets)
            foreach (WebSocket socket in sockets)
                Send(socket, line);
    }

    // Drops every client's link, as a server going away does.
    public void DropSockets()
    {
        lock (sockets)
        {
            foreach (WebSocket socket in sockets)
                socket.CloseOutputAsync(WebSocketCloseStatus.EndpointUnavailable, "going away", CancellationToken.None).Wait();
            sockets.Clear();
        }
    }

    JsonData Answer(string path, System.Collections.Specialized.NameValueCollection form)
    {
        JsonData player = state["player"];
        JsonData answer = new JsonData();
        answer["ret"] = 0;
        switch (path)
        {
            case "user/login":
                foreach (string key in player.Keys)
                    answer[key] = player[key];
                answer["socketUrl"] = url.Replace("http:", "ws:") + "socket";
                return answer;
            case "userfriend/list":
                answer["list"] = state["friends"];
                answer["boom"] = state["boom"];
                answer["haveGot"] = state["haveGot"];
                answer["max"] = state["maxGet"];
                return answer;
            case "userfriend/get":
                return Collect(Ids(form["puid"]), answer);
            case "userfriend/send":
                List<int> ids = Ids(form["puid"]);
                if (ids.Count == 0)
                    return Refuse("nobody to send to");
                foreach (JsonData friend in state["friends"])
                    if (ids.Contains((int)friend["uid"]))
                        friend["send"] = 0;
                return answer;
            case "map/fish":
                answer["fish"] = state["fishPerDay"];
                return answer;
            case "surpriseForZp/get":
                player["money"] = long.Parse(player["money"].ToString()) + long.Parse(form["money"] ?? "0");
                answer["data"] = new JsonData();
                answer["data"]["money"] = player["money"];
                answer["data"]["tili"] = player["tili"];
                return answer;
            case "callBackAction/getCallBackList":
                answer["data"] = new JsonData();
                answer["data"].SetJsonType(JsonType.Array);
                foreach (JsonData friend in state["recall"])
                    if ((int)friend["recalled"] == 0)
                        answer["data"].Add(friend);
                answer["reward"] = new JsonData();
                answer["reward"]["callR"] = new JsonData();
                answer["reward"]["callR"]["tili"] = state["callR"];
                answer["reward"]["backR"] = new JsonData();
                answer["reward"]["backR"]["tili"] = state["backR"];
                return answer;
            case "userfriend/callback":
                return Recall(new List<string>((form["fuid"] ?? "").Split(',')), form["flag"] == "1", answer);
        }
        return Refuse("unknown request " + path);
    }

    // Marks the friends recalled; with flag 1 (everyone recalled) the call reward's energy is granted
    // and the new properties answered.
    JsonData Recall(List<string> uids, bool all, JsonData answer)
    {
        foreach (JsonData friend in state["recall"])
            if (uids.Contains((string)friend["uid"]))
                friend["recalled"] = 1;
        if (!all)
        {
            answer["data"] = true;
            return answer;
        }
        JsonData player = state["player"];
        player["tili"] = (int)player["tili"] + (int)state["callR"];
        answer["data"] = new JsonData();
        answer["data"]["tili"] = player["tili"];
        answer["data"]["money"] = player["money"];
        return answer;
    }

    // Each asked gift is collected while today's count is under the cap and energy under the maximum;
    // 0 is the bonus gift.
    JsonData Collect(List<int> ids, JsonData answer)
    {
        JsonData player = state["player"];
        List<string> succ = new List<string>();
        foreach (int id in ids)
        {
            if ((int)state["haveGot"] >= (int)state["maxGet"] || (int)player["tili"] >= (int)player["maxTili"])
                break;
            JsonData friend = Friend(id);
            if (id == 0 ? (int)state["boom"] != 1 : friend == null || (int)friend["get"] != 1)
                continue;
            if (id == 0)
                state["boom"] = 0;
            else
                friend["get"] = 0;
            int tili = (int)player["tili"] + (int)state[id == 0 ? "boomTili" : "giftTili"];
            player["tili"] = Math.Min(tili, (int)player["maxTili"]);
            state["haveGot"] = (int)state["haveGot"] + 1;
            succ.Add(id.ToString());
        }
        if (succ.Count == 0)
            return Refuse("nothing to collect");
        answer["succ"] = string.Join(",", succ);
        answer["tili"] = player["tili"];
        return answer;
    }

    JsonData Friend(int uid)
    {
        foreach (JsonData friend in state["friends"])
            if ((int)friend["uid"] == uid)
                return friend;
        return null;
    }

    static List<int> Ids(string list)
    {
        List<int> ids = new List<int>();
        int id;
        foreach (string part in (list ?? "").Split(','))
            if (int.TryParse(part, out id))
                ids.Add(id);
        return ids;
    }

    static JsonData Refuse(string reason)
    {
        JsonData answer = new JsonData();
        answer["ret"] = 1;
        answer["msg"] = reason;
        return answer;
    }
}
