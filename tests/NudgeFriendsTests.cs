/*
 * Drives the nudge-friends popup end to end against the in-memory game server. Each test logs in
 * through the real start scene, opens the popup and clicks through its UI. It then checks both the
 * rendered rows and the server's state. The helpers find parts of the popup by fixed hierarchy
 * paths and poll with RunUntil until the asynchronous answers have arrived. Tests that edit the
 * server's seed state start the server themselves before logging in, because LogIn starts one only
 * when none exists.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class NudgeFriendsTests : Frame
{
    Transform popup;

    /// <summary>
    /// Every row lookup goes through this path, so a change to the popup's hierarchy breaks every
    /// test here.
    /// </summary>
    Transform List() { return popup.Find("Container/Wrapper/FriendNudge/Content/Wrapper/List"); }

    /// <summary>
    /// A row counts as selected when its Checked image is enabled, so the tests check what is
    /// displayed rather than any stored flag.
    /// </summary>
    bool Checked(Transform row) { return row.Find("CheckBox/Checked").GetComponent<Image>().enabled; }

    bool SelectAllChecked() { return popup.Find("Container/Wrapper/FriendNudge/Content/Wrapper/SelectAll/Checked").GetComponent<Image>().enabled; }

    /// <summary>
    /// The button's listeners are invoked directly, bypassing input, raycasts and the interactable
    /// flag.
    /// </summary>
    static void Click(Transform t) { t.GetComponent<Button>().onClick.Invoke(); }

    // Logs out what an earlier test cached, then logs in through the program's start.
    void LogIn()
    {
        EventCenter.Invoke("Logout");
        // A server that a test has already started and edited is kept, so those edits are what the
        // login sees.
        if (server == null)
            StartServer();
        Host.BuildScene();
        // Waits until Main.OnLogin has stored the uid taken from the login answer.
        RunUntil(() => Global.userData.uid != 0);
    }

    // Logs in, then opens the popup until it lists the friends to recall.
    void Open(int rows, UnityEngine.Events.UnityAction onClose = null)
    {
        LogIn();
        Show(rows, onClose);
        // Show and the popup's Start each fetch the list; every answer must be in before the player acts.
        RunUntil(() => server.received.FindAll(r => r == "callBackAction/getCallBackList").Count == 3);
        Settle();
    }

    void Show(int rows, UnityEngine.Events.UnityAction onClose = null)
    {
        UINudgeFriends.Show(onClose);
        RunUntil(() => Object.FindObjectOfType<UINudgeFriends>() != null);
        popup = Object.FindObjectOfType<UINudgeFriends>().transform;
        // Waits for both the row count and the first row being active, so the rows exist before
        // the tests read them.
        RunUntil(() => List().childCount == rows && List().GetChild(0).gameObject.activeSelf);
    }

    [Fact]
    public void RowsStartSelectedAndFollowTheSelectionRules()
    {
        Open(3);
        Assert.Equal("Cara", List().GetChild(0).Find("Name").GetComponent<Text>().text);
        Assert.Equal("+10", List().GetChild(0).Find("Energy").GetComponent<Text>().text);
        for (int i = 0; i < 3; i++)
            Assert.True(Checked(List().GetChild(i)));
        Assert.True(SelectAllChecked());

        // Deselecting any row clears Select all, and reselecting the only unchecked row sets it
        // again.
        Click(List().GetChild(1));
        Assert.False(Checked(List().GetChild(1)));
        Assert.False(SelectAllChecked());
        Click(List().GetChild(1));
        Assert.True(Checked(List().GetChild(1)));
        Assert.True(SelectAllChecked());

        Transform selectAll = popup.Find("Container/Wrapper/FriendNudge/Content/Wrapper/SelectAll");
        // The first click on a fully checked Select all clears every row, and the second click
        // checks them all again.
        Click(selectAll);
        for (int i = 0; i < 3; i++)
            Assert.False(Checked(List().GetChild(i)));
        Click(selectAll);
        Assert.True(Checked(List().GetChild(2)));
        Assert.Equal(new object[] { true, true, true }, UINudgeFriends.friendsSelectedList.ToArray());
    }

    [Fact]
    public void NudgeRecallsTheSelectedAndRewardsOnceAllAreBack()
    {
        Open(3);
        // Nudging the two friends still selected must open exactly one invite dialog.
        int requests = FacebookDelegate.lastRequest;
        Click(List().GetChild(0));
        Click(popup.Find("Container/Wrapper/FriendNudge/Nudge"));
        Assert.Equal(requests + 1, FacebookDelegate.lastRequest);
        // The deselected first row stays unrecalled, while the other two are marked recalled by
        // uid. One row is left.
        RunUntil(() => (int)server.state["recall"][2]["recalled"] == 1 && List().childCount == 1);
        Assert.Equal(0, (int)server.state["recall"][0]["recalled"]);
        Assert.Equal(1, (int)server.state["recall"][1]["recalled"]);
        Assert.Equal("Cara", List().GetChild(0).Find("Name").GetComponent<Text>().text);
        Assert.Equal(30, Global.wheelData.energy);

        // This second nudge recalls the last friend, so the server's all-recalled answer adds the
        // call reward to the player's energy.
        Click(popup.Find("Container/Wrapper/FriendNudge/Nudge"));
        Transform reward = popup.Find("Container/Wrapper/GetReward");
        RunUntil(() => reward.gameObject.activeSelf && reward.Find("Content").childCount == 1 + 3);
        // The extra frames let the reward reveal reach item 2 and the OK button.
        Run(30);
        Assert.True(reward.Find("Content/2").gameObject.activeSelf && reward.Find("OK").gameObject.activeSelf);
        Assert.Equal("Each friend you bring back brings energy.", reward.Find("Content/1").GetComponent<Text>().text);
        Assert.False(popup.Find("Container/Wrapper/FriendNudge").gameObject.activeSelf);
        RunUntil(() => Global.wheelData.energy == 40);
        Assert.Equal(1, (int)server.state["recall"][0]["recalled"]);
    }

    // A hundred selected friends go out in two invite dialogs of fifty, and every one is recalled.
    [Fact]
    public void NudgeInvitesFiftyFriendsADialog()
    {
        // The server is started first so that the 97 added entries, together with the three seeded
        // ones, are served as 100 rows.
        StartServer();
        for (int i = 0; i < 97; i++)
        {
            LitJson.JsonData friend = new LitJson.JsonData();
            friend["uid"] = (100 + i).ToString();
            friend["name"] = "Friend" + i;
            friend["siteuid"] = "fb" + (100 + i);
            friend["recalled"] = 0;
            server.state["recall"].Add(friend);
        }
        Open(100);
        int requests = FacebookDelegate.lastRequest;
        Click(popup.Find("Container/Wrapper/FriendNudge/Nudge"));
        Assert.Equal(requests + 2, FacebookDelegate.lastRequest);
        RunUntil(() => popup.Find("Container/Wrapper/GetReward").gameObject.activeSelf);
        // Lets the recall answers from both dialogs arrive before the server state is read.
        Settle();
        foreach (LitJson.JsonData friend in server.state["recall"])
            Assert.Equal(1, (int)friend["recalled"]);
    }

    // The back key closes the popup once: one close for the window stack, one close callback.
    [Fact]
    public void BackKeyClosesThePopupOnce()
    {
        int closed = 0;
        BackInfo back = null;
        List<string> closes = new List<string>();
        // Captures the BackInfo the popup registers when it opens, so the test can call its close
        // as the back key would.
        EventCenter.AddListener("WindowChange", info => back = (BackInfo)info);
        EventCenter.AddListener("CloseWindow", info => closes.Add(((BackInfo)info).name));
        Open(3, () => closed++);
        back.close();
        // popup turns null once its object is destroyed, through Unity's overloaded equality on
        // destroyed objects.
        RunUntil(() => popup == null);
        Assert.Equal(1, closed);
        Assert.Equal(new string[] { "UI_FriendsNudge" }, closes);
    }

    [Fact]
    public void CloseButtonOnTheListEndsThePopup()
    {
        bool closed = false;
        Open(3, () => closed = true);
        Click(popup.Find("Close"));
        RunUntil(() => closed);
        Assert.True(popup == null);
    }

    [Fact]
    public void EmptyRecallListShowsEveryFriendIsBack()
    {
        StartServer();
        foreach (LitJson.JsonData friend in server.state["recall"])
            friend["recalled"] = 1;
        LogIn();
        List<string> errors = new List<string>();
        // Errors and exceptions logged while the empty list renders are collected, and there must
        // be none.
        Application.logMessageReceived = (text, stack, type) => { if (type == LogType.Error || type == LogType.Exception) errors.Add(text); };
        UINudgeFriends.Show();
        RunUntil(() => Object.FindObjectOfType<UINudgeFriends>() != null && Object.FindObjectOfType<UINudgeFriends>()._friendNudgedAll.activeSelf);
        Settle();
        Application.logMessageReceived = null;
        Assert.Empty(errors);
        Assert.False(Object.FindObjectOfType<UINudgeFriends>()._mask.activeSelf);
    }

    [Fact]
    public void GuestSeesTheConnectPanel()
    {
        StartServer();
        // The login answer then carries isGuest 1, which makes Main set Global.isGuest.
        server.state["player"]["isGuest"] = 1;
        Host.BuildScene();
        RunUntil(() => Global.isGuest);
        UINudgeFriends.Show();
        RunUntil(() => Object.FindObjectOfType<UINudgeFriends>() != null && Object.FindObjectOfType<UINudgeFriends>()._connectFB.activeSelf);
        UINudgeFriends nudge = Object.FindObjectOfType<UINudgeFriends>();
        Assert.True(nudge._head.TitleFb.activeSelf);
        Assert.False(nudge._friendNudge.activeSelf);
        List<object> bound = new List<object>();
        EventCenter.AddListener("BindAccount", arg => bound.Add(arg));
        Click(nudge.transform.Find("Container/Wrapper/ConnectFB/Connect"));
        // Connect must raise BindAccount exactly once, with the argument 1.
        Assert.Equal(new object[] { 1 }, bound);
    }

    [Fact]
    public void LogoutClearsTheListAndTheNextShowFetchesAgain()
    {
        Open(3);
        Assert.True(UINudgeFriends.canNudgeFriends);
        EventCenter.Invoke("Logout");
        Assert.False(UINudgeFriends.canNudgeFriends);
        // The old popup is destroyed and a frame is run before the popup is shown again.
        Object.Destroy(popup.gameObject);
        Run();
        // With the first friend recalled, the refetch must bring back two rows headed by Dan. That
        // shows the list was fetched anew rather than reused.
        server.state["recall"][0]["recalled"] = 1;
        Show(2);
        Assert.Equal("Dan", List().GetChild(0).Find("Name").GetComponent<Text>().text);
    }
}
