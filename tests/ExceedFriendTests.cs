/*
 * Raises the ExceedFriends event with three friends after a full login and checks the popup's
 * container. The tests cover when it shows, how its rows are filled and the container shrunk, and
 * how closing, sharing or a long busy spell leave it hidden with its first layout. Frames last
 * 0.02 s, so 760 frames are 15.2 s.
 */
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ExceedFriendTests : Frame
{
    Transform container;

    // Logs in through the program's start, which listens for the event, then raises it with three friends.
    void Exceed()
    {
        // Global.busy is static and one test sets it, so it is cleared before each run.
        Global.busy = false;
        StartServer();
        Host.BuildScene();
        RunUntil(() => Global.userData.uid != 0);
        Run(2);
        EventCenter.Invoke("ExceedFriends", JsonMapper.ToObject(
            "[{\"rank\":\"3\",\"name\":\"Anna\",\"fbpic\":\"\"},{\"rank\":\"4\",\"name\":\"Ben\",\"fbpic\":\"\"},{\"rank\":\"5\",\"name\":\"Cara\",\"fbpic\":\"\"}]"));
        Run();
        container = Object.FindObjectOfType<ExceedFriend>().transform.Find("Container");
    }

    /// <summary>
    /// Vertical anchored position of row friend&lt;row&gt; in the container.
    /// </summary>
    float Y(int row) { return (container.Find("friend" + row) as RectTransform).anchoredPosition.y; }

    /// <summary>
    /// The layout the container is expected to return to: hidden, 800 high, with rows 126 apart
    /// from −175.8 down to −427.8.
    /// </summary>
    void AssertLayoutRestored()
    {
        Assert.False(container.gameObject.activeSelf);
        Assert.Equal(800, (container as RectTransform).sizeDelta.y);
        Assert.Equal(-175.8, Y(0), 3);
        Assert.Equal(-301.8, Y(1), 3);
        Assert.Equal(-427.8, Y(2), 3);
    }

    [Fact]
    public void ShowsAfterIdleAndClosesOnlyOnceTheAnimationAllows()
    {
        Exceed();
        // Not shown after 50 frames (1 s), but shown by 80 (1.6 s).
        Run(50);
        Assert.False(container.gameObject.activeSelf);
        Run(30);
        Assert.True(container.gameObject.activeSelf);
        // With three friends the height is 800 − 2 × 126 = 548, and friend3 stays hidden.
        Assert.Equal(800 - 2 * 126, (container as RectTransform).sizeDelta.y);
        Assert.True(container.Find("friend2").gameObject.activeSelf);
        Assert.False(container.Find("friend3").gameObject.activeSelf);
        Assert.Equal("4", container.Find("friend1/RankText").GetComponent<Text>().text);
        Assert.Equal("Cara", container.Find("friend2/name").GetComponent<Text>().text);

        // The first Close only starts an animation: the container stays up, and row 0 moves to
        // −301.8 while row 2 moves to −175.8. A second Close after that hides the container,
        // restores the layout and hides the Mask.
        container.Find("Close").GetComponent<Button>().onClick.Invoke();
        Assert.True(container.gameObject.activeSelf);
        Run(60);
        Assert.Equal(-301.8, Y(0), 3);
        Assert.Equal(-175.8, Y(2), 3);
        container.Find("Close").GetComponent<Button>().onClick.Invoke();
        Run(60);
        AssertLayoutRestored();
        Assert.False(container.parent.Find("Mask").gameObject.activeSelf);
    }

    [Fact]
    public void ShareGoesThroughFacebookAndCloses()
    {
        Exceed();
        // Share is pressed after 150 frames, well after the popup showed at frame 80, and is
        // expected to close it like the second Close.
        Run(150);
        container.Find("Share").GetComponent<Button>().onClick.Invoke();
        Run(60);
        AssertLayoutRestored();
    }

    [Fact]
    public void BusyGameKeepsThePopupBackAndGivesUpAfter15Seconds()
    {
        Exceed();
        // Busy for 760 frames (15.2 s), then 200 free frames: the popup is expected never to
        // appear, since it gives up after 15 s.
        Global.busy = true;
        Run(760);
        Global.busy = false;
        Run(200);
        Assert.False(container.gameObject.activeSelf);
    }
}
