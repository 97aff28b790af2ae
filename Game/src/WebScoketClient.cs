/*
 * Keeps one WebSocket connection, held in a static field shared by every instance, to
 * Global.userData.socketUrl, logs in when it opens and dispatches each incoming JSON message by
 * msgType to game state, events and UI. Construction connects at once; Heartbeat, which the caller
 * must run as a coroutine, pings every 15 seconds and reconnects when the socket is gone or
 * closed. The error and close handlers clear the static field, so the next access builds a fresh
 * socket.
 */
using BestHTTP.WebSocket;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class WebScoketClient
{
    /// <summary>
    /// Null means no live connection; OnError, OnClosed and Disconnect reset it so the getter below
    /// builds a new one.
    /// </summary>
    private static WebSocket mSocket;
    private WebSocket socket
    {
        get
        {
            if (mSocket != null)
                return mSocket;

            // Handlers are attached only when a new socket is built, so each socket gets each
            // handler once.
            mSocket = new WebSocket(new Uri(Global.userData.socketUrl));
            mSocket.OnClosed += OnClosed;
            mSocket.OnOpen += OnOpen;
            mSocket.OnError += OnError;
            mSocket.OnMessage += OnMessage;

            return mSocket;
        }
    }

    /// <summary>
    /// With an empty URL nothing is opened, and Connect from Heartbeat also does nothing until a
    /// URL is set.
    /// </summary>
    public WebScoketClient()
    {
        if (!string.IsNullOrEmpty(Global.userData.socketUrl))
            Connect();
        else
            Debug.LogWarning("socket url is empty!!");
    }

    public void Connect(object o = null)
    {
        if (!string.IsNullOrEmpty(Global.userData.socketUrl))
        {
            Debug.Log("Open");
            socket.Open();
        }
    }

    public void Disconnect()
    {
        if (mSocket != null)
        {
            mSocket.Close();
            mSocket = null;
        }
    }

    void OnOpen(WebSocket socket)
    {
        // Double braces escape literal braces; uid is written unquoted and mtkey quoted, so uid 42
        // and mtkey abc give {"msgType":"login", "uid":42, "mtkey":"abc"}.
        socket.Send(
            string.Format(@"{{""msgType"":""login"", ""uid"":{0}, ""mtkey"":""{1}""}}",
            Global.userData.uid, Global.userData.mtkey)
            );
    }

    void OnError(WebSocket socket, Exception ex)
    {
        Debug.LogError("WebSocketClient OnError:" + (ex == null ? "null" : ex.Message));
        mSocket = null;
    }

    void OnClosed(WebSocket socket, UInt16 code, string message)
    {
        Debug.Log("OnClose:" + message);
        mSocket = null;
    }

    //服务器响应
    void OnMessage(WebSocket socket, string message)
    {
        Debug.Log("OnMessage:" + message);
        JsonData json = JsonMapper.ToObject(message);

        // A message without msgType yields an empty string and falls to the default branch, which
        // only logs it.
        string msgType = JsonUtils.GetString(json, "msgType", string.Empty);
        switch (msgType)
        {
            case "LoginSucc":
                Debug.Log("Socket LoginSucc");
                break;
            case "hb"://心跳响应
                break;
            // Applies the attack result, then fires OnlineLoss and flags the BadGuysModel list for
            // refresh.
            case "UserAttack"://被攻击响应
                AudioPlayer.Play("UnderAttack.mp3");
                OnSelfBeAttacked(json);
                EventCenter.Invoke("OnlineLoss");
                BadGuysModel.Instance.needRefresh = true;
                break;
            case "UserSteal":
                AudioPlayer.Play("UnderStole.mp3");
                // The server's curMoney replaces the local balance; stealMoney is only shown in
                // the notice.
                Global.userData.money = JsonUtils.GetLong(json, "curMoney");
                Handheld.Vibrate();
                int stealMoney = JsonUtils.GetInt(json, "stealMoney", 0);
                string name = Utils.ConvertText(JsonUtils.GetString(json, "name", string.Empty));
                CoroutineProxy.Start(UIInform.Show(HandleType.Steal, name, null, false, null, stealMoney));
                EventCenter.Invoke("OnlineLoss");
                break;
            case "NewMessage":
                UIMessage.model.SystemRewardCount++;
                break;
            case "ServerMsg":
                string serverMsgType = JsonUtils.GetString(json, "type", string.Empty);
                // quit shows the message and closes the app after the notice hides; confirm shows
                // it and forces the quit dialog; any other type just shows it.
                switch (serverMsgType)
                {
                    case "quit":
                        CoroutineProxy.Start(OnServerMsgQuit(Utils.ConvertText(JsonUtils.GetString(json, "message", string.Empty))));
                        break;
                    case "confirm":
                        Horn.Show(Utils.ConvertText(JsonUtils.GetString(json, "message", string.Empty)));
                        UIQuit.ShowForce();
                        break;
                    default:
                        Horn.Show(Utils.ConvertText(JsonUtils.GetString(json, "message", string.Empty)));
                        break;
                }
                break;
            case "AddAsset"://充值 发奖后通知
                string reason = JsonUtils.GetString(json, "reason", string.Empty);
                if (!string.IsNullOrEmpty(reason))
                {
                    TopTip.Show(reason);
                }
                string assetType = JsonUtils.GetString(json, "type", string.Empty);
                // Only type pay goes to the shop's payment handler; every other type, including a
                // missing one, updates user properties as a System change.
                if (assetType == "pay")
                {
                    ShopController.OnPaySuccess(json);
                }
                else
                {
                    UserProperty.Update(json,UserPropertyType.System);
                }
                break;
            case "Cashking":
                var info = JsonUtils.GetJson(json, "info");
                // The cash king changes only when info.isChanged is 1 and the new name is
                // non-empty with money above zero; the picture fields come from stealTarget, with
                // cur_pic defaulting to 1.
                if (info != null && JsonUtils.GetInt(info, "isChanged", 0) == 1)
                {
                    var kingName = Utils.ConvertText(JsonUtils.GetString(info, "name", string.Empty));
                    var kingMoney = JsonUtils.GetLong(info, "money", 0);
                    var cur_pic = JsonUtils.GetInt(JsonUtils.GetJson(json, "stealTarget"), "cur_pic", 1);
                    var fbpic = JsonUtils.GetString(JsonUtils.GetJson(json, "stealTarget"), "fbpic", String.Empty);

                    if (!string.IsNullOrEmpty(kingName) && kingMoney>0)
                    {
                        Global.wheelData.cashKing.name = kingName;
                        Global.wheelData.cashKing.money = kingMoney;
                        Global.wheelData.cashKing.cur_pic = cur_pic;
                        Global.wheelData.cashKing.fbpic = fbpic;
                        EventCenter.Invoke("UpdateCashKing");
                    }
                }
                break;
            case "Feedback":
                SettingsPanel.feedbackNoticeVisible = true;
                break;
            case "QuickPay":
                // On Android the server's type and tili override the stored values, which stay as
                // defaults when absent, but payType falls back to official when no SIM is
                // available; every other platform always uses official.
                if (Application.platform == RuntimePlatform.Android)
                {
                    Global.userData.payType = JsonUtils.GetString(json, "type", Global.userData.payType);
                    Global.userData.buyNum = JsonUtils.GetInt(json, "tili", Global.userData.buyNum);
                    if (!Global.userData.isSimAvailiable)
                        Global.userData.payType = "official";
                }
                else
                {
                    Global.userData.payType = "official";
                }
                break;
            default:
                Debug.Log(message);
                break;
        }
    }

	//服务器关闭
    IEnumerator OnServerMsgQuit(string msg)
    {
        Horn.Show(msg);
        // Waits two frames before the first check of Horn.visible, then polls once per frame until
        // the notice is hidden, and only then quits.
        yield return 0;
		yield return 0;
        do
        {
           yield return 0;
        } while (Horn.visible);
		
        Application.Quit();
    }

    //心跳发送
    public IEnumerator Heartbeat()
    {
        while (true)
        {
            yield return new WaitForSeconds(15);

            if (mSocket != null && mSocket.IsOpen)
            {
                socket.Send("{\"msgType\":\"hb\", \"time\":" + Utils.ConvertUTCDateTimeInt(DateTime.UtcNow) + "}");
            }
            else
            {
                // A null or closed socket is torn down, and after a 5 second pause Connect opens a
                // new one; the next check comes 15 seconds later.
                Disconnect();
                yield return new WaitForSeconds(5);
                Connect();
            }
        }
    }

    //被攻击
    public static void OnSelfBeAttacked(JsonData json)
    {
        Handheld.Vibrate();
        string result = JsonUtils.GetString(json, "result", string.Empty);
        // Only result defense counts as shielded; the flag is written into json as defend so
        // SelfBeAttacked listeners receive it.
        bool isShielded = result == "defense";
        json["defend"] = isShielded;

        float delay = 0;
        if (isShielded)
        {
            EventCenter.Invoke("ShieldAttacked");
            // The delay holds the notice back 0.5 seconds after ShieldAttacked; unshielded attacks
            // show it at once.
            delay = 0.5f;
        }

        // Buildings are reparsed only when the message carries a planet field.
        if (json.Keys.Contains("planet"))
        {
            Global.islandData.ParseBuildings(json["planet"]);
        }

        EventCenter.Invoke("SelfBeAttacked", json);

        bool isWanted = false;
        if (JsonUtils.GetInt(json, "tName", 0) == 1)
        {
            isWanted = true;
        }
        HandleType type = HandleType.Attack;
        var petids = new List<int>();
        foreach (var item in JsonUtils.ToArray(JsonUtils.GetJson(json, "petId")))
        {
            petids.Add(JsonUtils.ToInt(item));
            Debug.Log(JsonUtils.ToInt(item));
        }
        // Any result other than defense, damage or destroy, including an empty one, keeps the
        // Attack type.
        switch (result)
        {
            case "defense":
                type = HandleType.Shield;
                break;
            case "damage":
                type = HandleType.Attack;
                break;
            case "destroy":
                {
                    type = HandleType.Destroy;
                }
                break;
        }


        foreach (JsonData item in JsonUtils.GetArray(json, "pet"))
        {
            // Each pet entry's id, defaulting to 0, indexes Pet.datas to update that pet's MP and
            // time.
            Pet.datas[JsonUtils.GetInt(item, "id", 0)].UpdateMpAndTime(item);
        }
        CoroutineProxy.Start(Pet.RepairSelfIsland(JsonUtils.GetJson(json, "repair")));
        // The server's building id is one-based, so id 3 becomes index 2; a missing id gives -1.
        CoroutineProxy.Start(AttackedTips(JsonUtils.GetString(json, "name", string.Empty), isWanted, JsonUtils.GetInt(json, "id", 0) - 1, delay, type, petids));
    }

    //被攻击弹窗提示
    static IEnumerator AttackedTips(string name, bool isWanted, int buildingIndex, float delay, HandleType type, List<int> list)
    {
        yield return new WaitForSeconds(delay);
        // The index picks the localized key, so index 2 reads Common.yourBuildingName2.
        string building = Language.GetText(string.Format("Common.yourBuildingName{0}", buildingIndex));
        CoroutineProxy.Start(UIInform.Show(type, name, list, isWanted, building));
    }


}
