/*
 * Checks small game components one at a time, all but one without the full scene. Each test builds
 * the objects a component needs, often keeping the object inactive until its fields are set. It
 * then drives the component by setting data, raising events or playing frames, and checks what
 * changed. Private inspector fields are written through Set, and static hooks such as
 * BadGuysItem.onItemClick and Application.logMessageReceived are set inside the test that uses
 * them.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SmallComponentsTests : Frame
{
    [Fact]
    public void ActivityDataParsesFlagsAndHandsOnlineTimeOn()
    {
        ActivityData data = new ActivityData();
        // This entry is expected to be permanent and not done, with action taken from go and
        // expire given as the string 30.
        data.Parse(JsonMapper.ToObject("{\"id\":\"callBack_daily\",\"name\":\"Back\",\"go\":\"open\",\"stay\":2,\"done\":1,\"expire\":\"30\"}"));
        Assert.Equal("Back", data.name);
        Assert.Equal("open", data.action);
        Assert.True(data.permanent);
        Assert.False(data.isDone);
        Assert.Equal(30, data.remainTime);

        // Parsing an olTime entry into the same object is expected to clear permanent, set isDone
        // and hand that same JsonData to OnlineData.content.
        JsonData online = JsonMapper.ToObject("{\"id\":\"olTime\",\"done\":1}");
        data.Parse(online);
        Assert.True(data.isDone);
        Assert.False(data.permanent);
        Assert.Same(online, OnlineData.content);
    }

    [Fact]
    public void BadGuysItemScalesTheRankAndHandsOnItsDataOnClick()
    {
        GameObject row = new GameObject("Row");
        // The row stays inactive while the item's fields are set, so the item wakes with them in
        // place.
        row.SetActive(false);
        BadGuysItem item = row.AddComponent<BadGuysItem>();
        item.rank = Child(row, "Rank").AddComponent<Text>();
        item.nick = Child(row, "Nick").AddComponent<Text>();
        item.attack = Child(row, "Attack").AddComponent<Text>();
        item.button = row.AddComponent<Button>();
        HeadIcon head = Child(row, "Head").AddComponent<HeadIcon>();
        row.SetActive(true);
        List<AttackTargetData> clicked = new List<AttackTargetData>();
        // onItemClick is static, so it is set here and collects every item handed on.
        BadGuysItem.onItemClick = d => clicked.Add(d);

        // A click before any data is set hands nothing on.
        item.button.onClick.Invoke();
        Assert.Empty(clicked);

        // Ranks 7, 123 and 42 are expected to scale the rank text to 1, 0.7 and 0.88. headUrl goes
        // to the HeadIcon, and head number 2 gives the sprite head/2.
        item.data = new AttackTargetData { rank = 7, headUrl = "http://pictures/7.png" };
        Assert.Equal(Vector3.one, item.rank.transform.localScale);
        Assert.Equal("http://pictures/7.png", head.url);
        item.data = new AttackTargetData { rank = 123 };
        Assert.Equal(Vector3.one * 0.7f, item.rank.transform.localScale);
        AttackTargetData data = new AttackTargetData { rank = 42, nick = "Ann", attackCount = 3, head = 2 };
        item.data = data;
        Assert.Equal(Vector3.one * 0.88f, item.rank.transform.localScale);
        Assert.Equal("42", item.rank.text);
        Assert.Equal("Ann", item.nick.text);
        Assert.Equal("3", item.attack.text);
        Assert.Equal("head/2", head.GetComponent<Image>().sprite.name);

        // Turning the row off and on before the click must not add a second listener: exactly one
        // entry, the last data, is expected.
        row.SetActive(false);
        row.SetActive(true);
        item.button.onClick.Invoke();
        Assert.Equal(new[] { data }, clicked);
    }

    [Fact]
    public void CameraMoveEffectLoadsOnceAndFollowsTheMovingFlag()
    {
        Global.uiEffectCamera = new GameObject("UIEffectCamera").AddComponent<Camera>();
        new GameObject("Main Camera").AddComponent<MainCamera>();
        CoroutineProxy.Start(CameraMoveEffect.Init());
        Run(2);
        // A second Init is expected not to load the effect again, leaving one child under the
        // camera.
        CoroutineProxy.Start(CameraMoveEffect.Init());
        Run(2);
        Assert.Equal(1, Global.uiEffectCamera.transform.childCount);
        GameObject particles = Global.uiEffectCamera.transform.GetChild(0).GetChild(0).gameObject;

        // The particles under the loaded effect follow Global.camera.showMovingEffect frame by
        // frame.
        Global.camera.showMovingEffect = true;
        Run();
        Assert.True(particles.activeSelf);
        Global.camera.showMovingEffect = false;
        Run();
        Assert.False(particles.activeSelf);
    }

    [Fact]
    public void CashkingEffectsTurnOnAndOffTogether()
    {
        GameObject go = new GameObject("Cashking");
        CashkingEffectProperty effects = go.AddComponent<CashkingEffectProperty>();
        string[] names = { "CaiDai1", "CaiDai2", "CaiDai3", "Yanhua1", "Yanhua2", "Yanhua3", "Yanhua4", "Yanhua5" };
        // The eight effect fields are private, so Set fills them with child objects of the same
        // names.
        foreach (string name in names)
            Set(effects, name, Child(go, name));

        effects.FindCashking();
        foreach (string name in names)
            Assert.True(go.transform.Find(name).gameObject.activeSelf);
        effects.NoFindCashking();
        foreach (string name in names)
            Assert.False(go.transform.Find(name).gameObject.activeSelf);
    }

    [Fact]
    public void MainInitializesTheEffectPoolsAndHidesTheSharedEffects()
    {
        // Three frames after the scene is built, the pools and shared effects are expected to be
        // ready.
        Host.BuildScene();
        Run(3);
        Effects effects = Object.FindObjectOfType<Effects>();
        HashSet<GameObject> fireworks = new HashSet<GameObject>();
        // Nine retrievals in a row must give nine different objects, each active in the hierarchy.
        for (int i = 0; i < 9; i++)
            fireworks.Add(Effects.fireworksPool.Retrive());
        Assert.Equal(9, fireworks.Count);
        Assert.All(fireworks, f => Assert.True(f.activeInHierarchy));
        // The shared effects sit hidden under the Effects object.
        foreach (GameObject shared in new[] { Effects.buildingLevelUp, Effects.splash, Effects.coinEffect })
        {
            Assert.False(shared.activeSelf);
            Assert.Same(effects.transform, shared.transform.parent);
        }
        Assert.Equal(1, Global.uiEffectCamera.transform.childCount);
    }

    [Fact]
    public void CameraDepthIsSwitchedOnOnlyWhenNoModeIsSet()
    {
        // The plain camera has no depth mode set and is expected to get Depth. The other already
        // has DepthNormals and keeps it; its object stays inactive until that mode is set.
        Camera plain = new GameObject("Plain").AddComponent<EnableCameraDepthInForward>().GetComponent<Camera>();
        GameObject go = new GameObject("Normals");
        go.SetActive(false);
        go.AddComponent<Camera>().depthTextureMode = DepthTextureMode.DepthNormals;
        go.AddComponent<EnableCameraDepthInForward>();
        go.SetActive(true);
        Run();
        Assert.Equal(DepthTextureMode.Depth, plain.depthTextureMode);
        Assert.Equal(DepthTextureMode.DepthNormals, go.GetComponent<Camera>().depthTextureMode);
    }

    [Fact]
    public void GameLoadingFollowsLoadingActiveUntilDestroyed()
    {
        // With loadingActive false, the new loader hides its object as soon as it is added.
        Global.loadingActive = false;
        GameObject go = new GameObject("Loading");
        go.AddComponent<GameLoading>();
        Assert.False(go.activeSelf);
        EventCenter.Invoke("LoadingActive", true);
        Assert.True(go.activeSelf);
        EventCenter.Invoke("LoadingActive", false);
        Assert.False(go.activeSelf);

        // Destroy takes effect at the end of the frame, so one frame is played before checking
        // that the event no longer reaches the object.
        Object.Destroy(go);
        Run();
        EventCenter.Invoke("LoadingActive", true);
        Assert.False(go.activeSelf);
    }

    [Fact]
    public void LookAtCameraZeroesOnlyTheYRotation()
    {
        GameObject go = new GameObject("Sign");
        // Only the Y angle is zeroed after a frame: (10, 45, 5) becomes (10, 0, 5).
        go.transform.eulerAngles = new Vector3(10, 45, 5);
        go.AddComponent<LookAtCamera>();
        Run();
        Assert.Equal(new Vector3(10, 0, 5), go.transform.eulerAngles);
    }

    [Fact]
    public void PetBubbleSpawnsInsideItsRectAndHidesPastTheTop()
    {
        // A 1080 × 1920 canvas with the bubble's rect stretched over it, so its edges lie ±540
        // across and ±960 up and down from the centre.
        Global.canvas = new GameObject("Canvas");
        (Global.canvas.transform as RectTransform).sizeDelta = new Vector2(1080, 1920);
        GameObject go = new GameObject("PetBubble");
        go.SetActive(false);
        RectTransform rect = go.transform as RectTransform;
        rect.SetParent(Global.canvas.transform, false);
        rect.anchorMin = Vector2.zero;
        rect.anchorMax = Vector2.one;
        rect.sizeDelta = Vector2.zero;
        PetBubble bubbles = go.AddComponent<PetBubble>();
        // count, upSpeed and gap are private, so Set writes them before the object wakes; three
        // children are expected as soon as it is enabled.
        Set(bubbles, "count", 3);
        Set(bubbles, "upSpeed", 500f);
        Set(bubbles, "gap", 0.1f);
        go.SetActive(true);
        Assert.Equal(3, rect.childCount);

        // After one 0.2 s frame only the first bubble is out, at the bottom edge (−960), within
        // 520 of the centre across, at 0.3 scale.
        Run(1, 0.2f);
        RectTransform first = rect.GetChild(0) as RectTransform;
        Assert.True(first.gameObject.activeSelf);
        Assert.False(rect.GetChild(1).gameObject.activeSelf);
        Assert.Equal(-960, first.anchoredPosition.y);
        Assert.InRange(first.anchoredPosition.x, -520, 520);
        Assert.Equal(Vector3.one * 0.3f, first.localScale);

        // A gap of 1000 keeps new bubbles back while the first one climbs.
        Set(bubbles, "gap", 1000f);
        // At 500 a second from −960 the bubble would be at 790 after 3.5 s, still under the top at
        // 960, and at 1040 after the next half second, past it; the test expects it shown and
        // grown, then hidden.
        Run(7, 0.5f);
        Assert.True(first.gameObject.activeSelf);
        Assert.True(first.localScale.x > 0.3f);
        Run(1, 0.5f);
        Assert.False(first.gameObject.activeSelf);
    }

    [Fact]
    public void RolePreviewsShareOneTextureAndTheLastOneHidesTheCamera()
    {
        // Each RoleTexture is expected to put the same RenderTexture on its RawImage and on the
        // SharkCamera's target.
        GameObject a = new GameObject("PreviewA");
        a.AddComponent<RoleTexture>();
        GameObject b = new GameObject("PreviewB");
        b.AddComponent<RoleTexture>();
        Texture texture = a.GetComponent<RawImage>().texture;
        Assert.IsType<RenderTexture>(texture);
        Assert.Same(texture, b.GetComponent<RawImage>().texture);
        Assert.Same(texture, SharkCamera.Instance.GetComponent<Camera>().targetTexture);

        // SharkCamera stays active while any preview is active: it turns off only when both are
        // off, and back on with one.
        a.SetActive(false);
        Assert.True(SharkCamera.Instance.gameObject.activeSelf);
        b.SetActive(false);
        Assert.False(SharkCamera.Instance.gameObject.activeSelf);
        a.SetActive(true);
        Assert.True(SharkCamera.Instance.gameObject.activeSelf);
    }

    [Fact]
    public void SurpriseMoneyStopsAtAnIndexOutOfRangeAndLogs()
    {
        GameObject go = new GameObject("Money");
        go.SetActive(false);
        SurpriseMoney money = go.AddComponent<SurpriseMoney>();
        Child(go, "Shadow");
        GameObject bagParent = Child(go, "Bags");
        // Three bags under Bags and two materials, so index 5 lies outside both arrays.
        Renderer[] bags = new Renderer[3];
        for (int i = 0; i < bags.Length; i++)
            bags[i] = Child(bagParent, "Bag" + i).AddComponent<MeshRenderer>();
        Material[] materials = { new Material { name = "Gold" }, new Material { name = "Red" } };
        money.materials = materials;
        go.SetActive(true);
        List<string> errors = new List<string>();
        // Collects error logs from ChangeMaterial; the handler is cleared right after the calls so
        // it does not stay set.
        Application.logMessageReceived = (text, stack, type) => { if (type == LogType.Error) errors.Add(text); };

        // Index 1 for every bag gives all three the Red material, with no errors.
        money.ChangeMaterial(1, 1, 1, 1);
        Assert.All(bags, bag => Assert.Same(materials[1], bag.material));
        Assert.Empty(errors);
        // With 0 then 5, the first bag gets Gold and the change stops at 5 with one error, leaving
        // the last two bags on Red from the call before.
        money.ChangeMaterial(0, 5, 0);
        Application.logMessageReceived = null;
        Assert.Same(materials[0], bags[0].material);
        Assert.Same(materials[1], bags[1].material);
        Assert.Same(materials[1], bags[2].material);
        Assert.Single(errors);
    }

    [Fact]
    public void SurpriseTextSlidesInFromOffScreenMirroredForLeft()
    {
        // The canvas is 1000 wide, so ±528 starts the text more than half the canvas width from
        // the centre.
        GameObject canvas = new GameObject("Canvas");
        (canvas.transform as RectTransform).sizeDelta = new Vector2(1000, 1600);
        foreach (SurpriseText.txtDirection direction in new[] { SurpriseText.txtDirection.left, SurpriseText.txtDirection.right })
        {
            GameObject go = new GameObject("Surprise");
            go.SetActive(false);
            go.transform.SetParent(canvas.transform, false);
            SurpriseText slide = go.AddComponent<SurpriseText>();
            Set(slide, "direction", direction);
            Child(go, "Label").AddComponent<Text>().text = "Surprise";
            go.SetActive(true);
            RectTransform rect = go.transform as RectTransform;
            // Left starts at −528 and right at 528, mirrored, and both are expected at 0 after 40
            // frames.
            Assert.Equal(direction == SurpriseText.txtDirection.left ? -528 : 528, rect.anchoredPosition.x);
            Run(40);
            Assert.Equal(0, rect.anchoredPosition.x);
        }
    }
}
