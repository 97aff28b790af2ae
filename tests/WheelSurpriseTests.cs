/*
 * Tests the wheel's surprise reward. Start logs in, waits for WheelSurprise, takes its first child
 * as the popup and sets local money to 1000. Win fakes a wheel gain and calls GetMoney. In the
 * expected flow, the third 200 win raises server money from 50000 to 150000. The popup waits for
 * the wheel to stop, plays its effects, then applies the new money.
 */
using UnityEngine;
using Xunit;

public class WheelSurpriseTests : Frame
{
    Transform popup;

    // Logs in through the program's start, which loads the surprise, and plays wins of 200.
    void Start()
    {
        StartServer();
        Host.BuildScene();
        RunUntil(() => Object.FindObjectOfType<WheelSurprise>() != null);
        Run(10);
        popup = Object.FindObjectOfType<WheelSurprise>().transform.GetChild(0);
        Global.userData.money = 1000;
    }

    static void Win(int gain)
    {
        // Only __money rises; money stays 1000 until the surprise ends, as the assertions show.
        Global.userData.__money = Global.userData.money + gain;
        WheelSurprise.GetMoney();
    }

    long ServerMoney() { return long.Parse(server.state["player"]["money"].ToString()); }


    [Fact]
    public void ThirdWinOfAnAmountPlaysTheSurpriseOnceTheWheelStops()
    {
        Start();
        WheelRotate wheel = Object.FindObjectOfType<WheelRotate>();
        wheel.isFinish = false;
        Win(200);
        Win(200);
        Settle();
        Assert.Equal(50000, ServerMoney());
        Win(200);
        RunUntil(() => ServerMoney() == 150000);
        Settle();
        Assert.False(popup.gameObject.activeSelf);

        wheel.isFinish = true;
        // The popup opens once isFinish is set. The two camera parts, then Boom and RewardMoney,
        // follow at set step counts. Money is applied only when all are gone.
        Run(2);
        Assert.True(popup.gameObject.activeSelf);
        Run(80);
        Assert.Equal("ZhangYu_Part01(Clone)", Global.camera.transform.GetChild(0).name);
        Run(75);
        Assert.Equal("ZhangYu_Part02(Clone)", Global.camera.transform.GetChild(0).name);
        Run(95);
        Assert.NotNull(GameObject.Find("Boom(Clone)"));
        Assert.NotNull(GameObject.Find("RewardMoney(Clone)"));
        Assert.Equal(1000, Global.userData.money);
        Run(70);
        Assert.Equal(0, Global.camera.transform.childCount);
        Assert.Null(GameObject.Find("Boom(Clone)"));
        Assert.Null(GameObject.Find("RewardMoney(Clone)"));
        Assert.False(popup.gameObject.activeSelf);
        Assert.Equal(150000, Global.userData.money);
        Assert.Equal(30, Global.wheelData.energy);
    }

    [Fact]
    public void GainOver5000ClearsTheCounts()
    {
        Start();
        // The 6000 gain is over 5000 and clears the counts, so only the two later 200s count. The
        // sixth win is then the third.
        foreach (int gain in new[] { 200, 200, 6000, 200, 200 })
            Win(gain);
        Settle();
        Assert.Equal(50000, ServerMoney());
        Win(200);
        RunUntil(() => ServerMoney() == 150000);
    }

    [Fact]
    public void FailedAnswerLeavesTheMoneyAsItWas()
    {
        Start();
        // With no server answer, the popup never opens and money stays 1000.
        server.Stop();
        Win(200);
        Win(200);
        Win(200);
        Settle();
        Run(400);
        Assert.False(popup.gameObject.activeSelf);
        Assert.Equal(1000, Global.userData.money);
    }
}
