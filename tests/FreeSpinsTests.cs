/*
 * Plays the free-spins panel against the test server. Open builds the scene, waits for the
 * UIFreeSpins panel, shows it and waits until its list holds three children and the bonus row
 * offers Get. The tests then press buttons and compare the screen, Global.wheelData.energy, the
 * server's state and the request paths it received. Energy starts at 30, a friend gift adds 1 and
 * the bonus adds 5, so collecting all three gives 30 + 1 + 1 + 5 = 37.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class FreeSpinsTests : Frame
{
    Transform panel;

    // Starts the game as the host does, logs in against the server stand-in and opens the panel.
    void Open()
    {
        Host.BuildScene();
        RunUntil(() => Object.FindObjectOfType<UIFreeSpins>() != null);
        panel = Object.FindObjectOfType<UIFreeSpins>().transform;
        UIFreeSpins.Show();
        // The list is expected to reach three children and the bonus Get to show before any test
        // acts.
        RunUntil(() => panel.Find("Container/List").childCount == 3 && Boom().Get.activeSelf);
    }

    UIFreeSpinsItem Row(string name)
    {
        Transform list = panel.Find("Container/List");
        for (int i = 0; i < list.childCount; i++)
        {
            UIFreeSpinsItem row = list.GetChild(i).GetComponent<UIFreeSpinsItem>();
            // Children without UIFreeSpinsItem are skipped; null means no row for that name, which
            // the last test expects after a failed opening.
            if (row != null && row.Data.name == name)
                return row;
        }
        return null;
    }

    UIFreeSpinsBoom Boom() { return panel.GetComponentInChildren<UIFreeSpinsBoom>(); }

    static string Tip() { return TopTip.Instance.text.text; }

    [Fact]
    public void GetRaisesEnergyThenSendMarksTheRow()
    {
        StartServer();
        Open();
        UIFreeSpinsItem anna = Row("Anna");
        Assert.True(anna.Get.gameObject.activeSelf);
        Assert.Equal("head/3", anna.transform.Find("Head").GetComponent<Image>().sprite.name);
        Assert.Equal("http://127.0.0.1/pictures/34.png", Row("Ben").transform.Find("Head").GetComponent<HeadIcon>().url);
        Assert.Equal("30", panel.Find("Container/Head/Tili").GetComponent<Text>().text);

        // Get is expected to add 1 energy, from 30 to 31, show +1 and then offer Send on the same
        // row.
        anna.Get.onClick.Invoke();
        RunUntil(() => anna.Send.gameObject.activeSelf);
        Assert.Equal(31, Global.wheelData.energy);
        Assert.Equal("+1", panel.Find("Container/Add").GetComponent<Text>().text);
        Assert.Equal("31", panel.Find("Container/Head/Tili").GetComponent<Text>().text);

        // Sending marks the row with Hook, hides Send and sets Anna's send flag on the server to
        // 0.
        anna.Send.onClick.Invoke();
        RunUntil(() => anna.Hook.activeSelf);
        Assert.False(anna.Send.gameObject.activeSelf);
        Assert.Equal(0, (int)server.state["friends"][0]["send"]);
        Assert.Equal(Language.GetText("UI.FreeSpins.SendSucc"), Tip());

        // Collects every BindAccount event raised while the Connect button is pressed; exactly
        // one, with argument 1, is expected.
        List<object> bound = new List<object>();
        EventCenter.AddListener("BindAccount", arg => bound.Add(arg));
        panel.Find("Container/Connect/Button").GetComponent<Button>().onClick.Invoke();
        Assert.Equal(new object[] { 1 }, bound);
    }

    [Fact]
    public void AllButtonSendsThenCollectsEveryGift()
    {
        StartServer();
        Open();
        // All is expected to send and collect everything: energy goes from 30 to 37, every hook
        // shows and the server's haveGot reaches 3 for the three gifts.
        panel.Find("Container/All").GetComponent<Button>().onClick.Invoke();
        RunUntil(() => Global.wheelData.energy == 37);
        Assert.Equal("+7", panel.Find("Container/Add").GetComponent<Text>().text);
        Assert.True(Row("Anna").Hook.activeSelf);
        Assert.True(Row("Ben").Hook.activeSelf);
        Assert.True(Boom().Hook.activeSelf);
        Assert.Equal(0, (int)server.state["friends"][0]["send"]);
        Assert.Equal(3, (int)server.state["haveGot"]);
    }

    [Fact]
    public void AllButtonOnlySendsAtFullEnergy()
    {
        StartServer();
        // At 50 energy the All button sends but collects nothing: Anna's get flag stays 1 and
        // energy stays 50.
        server.state["player"]["tili"] = 50;
        Open();
        panel.Find("Container/All").GetComponent<Button>().onClick.Invoke();
        RunUntil(() => Tip() == "Your spins are full.");
        Assert.Equal(0, (int)server.state["friends"][0]["send"]);
        Assert.Equal(1, (int)server.state["friends"][0]["get"]);
        Assert.Equal(50, Global.wheelData.energy);
    }

    // The counter and the all button's cap check follow each gift collected, not only the last fetch.
    [Fact]
    public void CollectingCountsTowardsTheDailyCap()
    {
        StartServer();
        // A haveGot of 9 leaves one gift before the cap of 10 shown in the counter.
        server.state["haveGot"] = 9;
        Open();
        Text counter = panel.Find("Container/All").GetComponentInChildren<Text>(true);
        Assert.Equal("9/10", counter.text);
        Row("Anna").Get.onClick.Invoke();
        RunUntil(() => counter.text == "10/10");

        // At the cap, All still sends but collects nothing more. The server sees only the one get
        // from Anna's row, and Ben's get flag stays 1.
        panel.Find("Container/All").GetComponent<Button>().onClick.Invoke();
        RunUntil(() => Tip() == "You can collect 10 gifts a day.");
        Assert.Equal(0, (int)server.state["friends"][0]["send"]);
        Assert.Single(server.received.FindAll(path => path == "userfriend/get"));
        Assert.Equal(1, (int)server.state["friends"][1]["get"]);
    }

    // A collected bonus gift is no longer counted or asked for, and a reopened panel offers a new one.
    [Fact]
    public void CollectedBonusIsLeftOutUntilTheNextOpening()
    {
        StartServer();
        Open();
        UIFreeSpinsBoom boom = Boom();
        // Collecting the bonus alone adds 5, from 30 to 35.
        boom.Get.GetComponent<Button>().onClick.Invoke();
        RunUntil(() => boom.Hook.activeSelf);
        Assert.Equal(35, Global.wheelData.energy);

        Button all = panel.Find("Container/All").GetComponent<Button>();
        // All then adds only the two friend gifts, +2 to 37, leaving the bonus out. A second All
        // finds nothing left and shows CanNotGet, so the server has seen just two get requests.
        all.onClick.Invoke();
        RunUntil(() => Global.wheelData.energy == 37);
        Assert.Equal("+2", panel.Find("Container/Add").GetComponent<Text>().text);
        all.onClick.Invoke();
        RunUntil(() => Tip() == Language.GetText("UI.FreeSpins.CanNotGet"));
        Assert.Equal(2, server.received.FindAll(path => path == "userfriend/get").Count);

        // Hiding the panel resets canGetCount to 0; with the server's boom flag set again,
        // reopening is expected to offer the bonus unhooked.
        UIFreeSpins.Hide();
        RunUntil(() => !boom.gameObject.activeSelf);
        Assert.Equal(0, UIFreeSpins.model.canGetCount);

        server.state["boom"] = 1;
        UIFreeSpins.Show();
        RunUntil(() => panel.Find("Container/List").childCount == 3 && boom.Get.activeSelf);
        Assert.False(boom.Hook.activeSelf);
    }

    [Fact]
    public void GuestIsSentToTheFriendsScreen()
    {
        StartServer();
        // A guest gets no UIFreeSpins panel, so Show is expected to open the friends popup instead
        // and clear the preset canGetCount of 2.
        server.state["player"]["isGuest"] = 1;
        Host.BuildScene();
        RunUntil(() => Global.isGuest);
        Run(5);
        Assert.Null(Object.FindObjectOfType<UIFreeSpins>());
        UIFreeSpins.model.canGetCount = 2;
        UIFreeSpins.Show();
        Run(20);
        Assert.True(Object.FindObjectOfType<UIFriends>().popUp.gameObject.activeSelf);
        Assert.Equal(0, UIFreeSpins.model.canGetCount);
    }

    [Fact]
    public void RefusedOrFailedRequestsShowTheBadNetworkTip()
    {
        StartServer();
        Open();
        // With Ben's get flag at 0 the server refuses the request; the tip shows BadNetwork and
        // Ben keeps his Get button.
        server.state["friends"][1]["get"] = 0;
        Row("Ben").Get.onClick.Invoke();
        RunUntil(() => Tip() != "");
        Assert.Equal(Language.GetText("Common.BadNetwork"), Tip());
        Assert.True(Row("Ben").Get.gameObject.activeSelf);

        // With the server stopped, 150 frames (3 s) let the tip hide. Reopening then fails, shows
        // BadNetwork again and builds no rows.
        server.Stop();
        UIFreeSpins.Hide();
        Run(150);
        Assert.False(TopTip.Instance.gameObject.activeSelf);
        UIFreeSpins.Show();
        RunUntil(() => TopTip.Instance.gameObject.activeSelf);
        Assert.Equal(Language.GetText("Common.BadNetwork"), Tip());
        Assert.Null(Row("Anna"));
    }
}
