/*
 * Tests the client's socket handling against a test server. Connect routes Unity's log output into
 * a shared list, starts the server and the scene, and waits for the login success line. Push sends
 * a JSON message and runs frames until the client's socket has delivered it. The tests then check
 * game state and UI for each message type. Received counts what the server got. Each test unhooks
 * the log callback at its end.
 */
using System.Collections.Generic;
using System.Reflection;
using BestHTTP.WebSocket;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SocketClientTests : Frame
{
    /// <summary>
    /// Fills from Unity's log once Connect hooks it. The login and reconnect checks count "Socket
    /// LoginSucc" entries here.
    /// </summary>
    List<string> log = new List<string>();

    // Logs in through the program's start, which opens the socket, until the server's LoginSucc is in.
    void Connect()
    {
        Application.logMessageReceived = (text, stack, type) => log.Add(text);
        StartServer();
        Host.BuildScene();
        RunUntil(() => log.Contains("Socket LoginSucc"));
    }

    /// <summary>
    /// Counts by substring with no space after the colon. For example, Received("hb") counts every
    /// received message containing "msgType":"hb".
    /// </summary>
    int Received(string type) { return server.received.FindAll(m => m.Contains("\"msgType\":\"" + type + "\"")).Count; }

    // Pushes the message and plays frames until the client's socket has handed it to the client.
    void Push(string json)
    {
        List<string> arrived = new List<string>();
        // mSocket is a private static field, so it is read by reflection. The handler is attached
        // before the push so the message cannot arrive unseen.
        WebSocket socket = (WebSocket)typeof(WebScoketClient).GetField("mSocket", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        socket.OnMessage += (ws, message) => arrived.Add(message);
        server.Push(json);
        RunUntil(() => arrived.Contains(json));
    }

    static string Inform() { return Object.FindObjectOfType<UIInform>().text.text; }

    [Fact]
    public void LogsInBeatsAndReconnectsAfterTheLinkDrops()
    {
        Connect();
        // The login must carry uid 1001 and mtkey k1001 in exactly this spacing, since Contains
        // matches the raw text.
        Assert.Contains(server.received, m => m.Contains("\"msgType\":\"login\", \"uid\":1001, \"mtkey\":\"k1001\""));
        RunUntil(() => Received("hb") >= 1, 0.1f);
        // After the drop, the client must send a second login and log a second LoginSucc to pass.
        server.DropSockets();
        RunUntil(() => Received("login") >= 2, 0.1f);
        RunUntil(() => log.FindAll(l => l == "Socket LoginSucc").Count >= 2);
        Application.logMessageReceived = null;
    }

    [Fact]
    public void AttacksAndStealsInformThePlayer()
    {
        Connect();
        Push("{\"msgType\":\"UserAttack\",\"result\":\"damage\",\"name\":\"Rex\",\"id\":3,\"tName\":1,\"petId\":[1,2],"
            + "\"planet\":[{\"level\":2},{\"level\":0}],\"pet\":[{\"id\":1,\"mp\":40,\"time\":99}]}");
        RunUntil(() => Object.FindObjectOfType<UIInform>() != null);
        Assert.Equal("Rex attacked your palace! 2 pets fought back.", Inform());
        Assert.True(Object.FindObjectOfType<UIInform>().wanted.activeSelf);
        // The planet levels [2,0] become the island buildings, and the pet entry with id 1 sets
        // that pet's mp to 40.
        Assert.Equal(new[] { 2, 0 }, Global.islandData.buildings);
        Assert.Equal(40, Pet.datas[1].mp);
        Assert.True(BadGuysModel.Instance.needRefresh);

        Push("{\"msgType\":\"UserAttack\",\"result\":\"defense\",\"name\":\"Ivy\",\"id\":1}");
        // The defense notice must not show after 20 more steps but must show within 10 after that.
        Run(20);
        Assert.NotEqual("Your shield stopped Ivy.", Inform());
        Run(10);
        Assert.Equal("Your shield stopped Ivy.", Inform());

        Push("{\"msgType\":\"UserSteal\",\"name\":\"Max\",\"curMoney\":42000,\"stealMoney\":8000}");
        Run();
        Assert.Equal(42000, Global.userData.money);
        Assert.Equal("Max stole 8000 coins from you!", Inform());
        Application.logMessageReceived = null;
    }

    [Fact]
    public void ServerMessagesShowTheHornAndQuitWhenItIsDone()
    {
        Connect();
        int unread = UIMessage.model.SystemRewardCount;
        Push("{\"msgType\":\"NewMessage\"}");
        Assert.Equal(unread + 1, UIMessage.model.SystemRewardCount);
        // In JSON the message holds a backslash followed by n. The Horn assertion shows the client
        // turns it into a real newline.
        Push("{\"msgType\":\"ServerMsg\",\"type\":\"notice\",\"message\":\"Line one\\\\nline two\"}");
        Assert.Equal("Line one\nline two", Object.FindObjectOfType<Horn>().text.text);
        Push("{\"msgType\":\"ServerMsg\",\"type\":\"confirm\",\"message\":\"Update now\"}");
        Run();
        Assert.True(Object.FindObjectOfType<UIQuit>().popUp.gameObject.activeSelf);
        Push("{\"msgType\":\"ServerMsg\",\"type\":\"quit\",\"message\":\"Closing\"}");
        Assert.Equal("Closing", Object.FindObjectOfType<Horn>().text.text);
        // Quit must not be requested within 200 steps but must be within the next 60, by which
        // time the horn is hidden.
        Run(200);
        Assert.False(Application.quitRequested);
        Run(60);
        Assert.False(Horn.visible);
        Assert.True(Application.quitRequested);
        Application.logMessageReceived = null;
    }

    [Fact]
    public void AssetCashKingFeedbackAndPayMessagesUpdateThePlayer()
    {
        Connect();
        Push("{\"msgType\":\"AddAsset\",\"type\":\"pay\",\"reason\":\"Thanks!\",\"money\":90000,\"tili\":50}");
        Assert.Equal(90000, Global.userData.money);
        Assert.Equal("Thanks!", TopTip.Instance.text.text);
        // The gift carries no tili, so energy 50 can only come from the earlier pay message.
        Push("{\"msgType\":\"AddAsset\",\"type\":\"gift\",\"money\":95000}");
        Assert.Equal(95000, Global.userData.money);
        Assert.Equal(50, Global.wheelData.energy);

        // isChanged 1 replaces the cash king, and the fbpic gives cur_pic 1. The next message has
        // isChanged 0, so Kim stays.
        Push("{\"msgType\":\"Cashking\",\"info\":{\"isChanged\":1,\"name\":\"Kim\",\"money\":7000000},\"stealTarget\":{\"fbpic\":\"http://pictures/kim.png\"}}");
        Assert.Equal("Kim", Global.wheelData.cashKing.name);
        Assert.Equal(1, Global.wheelData.cashKing.cur_pic);
        Push("{\"msgType\":\"Cashking\",\"info\":{\"isChanged\":0,\"name\":\"Lou\",\"money\":9000000}}");
        Assert.Equal("Kim", Global.wheelData.cashKing.name);

        Push("{\"msgType\":\"Feedback\"}");
        Assert.True(SettingsPanel.feedbackNoticeVisible);

        Global.userData.isSimAvailiable = true;
        // An sms QuickPay is taken on Android with a SIM. On iPhone the pay type becomes official
        // and buyNum keeps 20.
        Application.platform = RuntimePlatform.Android;
        Push("{\"msgType\":\"QuickPay\",\"type\":\"sms\",\"tili\":20}");
        Assert.Equal("sms", Global.userData.payType);
        Assert.Equal(20, Global.userData.buyNum);
        Application.platform = RuntimePlatform.IPhonePlayer;
        Push("{\"msgType\":\"QuickPay\",\"type\":\"sms\",\"tili\":30}");
        Assert.Equal("official", Global.userData.payType);
        Assert.Equal(20, Global.userData.buyNum);
        Application.logMessageReceived = null;
    }
}
