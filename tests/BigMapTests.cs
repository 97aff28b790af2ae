/*
 * Drives the island map through the whole game start against the test server. Open logs in, builds
 * the map object with 14 slots and roads by hand and runs InitIsland. The tests then move, drag or
 * run the map's coroutines frame by frame and compare Rotation with At's value for an island. The
 * sky material and the texture array are kept in fields so the sky test can see which textures the
 * map puts on the material.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class BigMapTests : Frame
{
    BigMapSlideControl map;
    Material sky;
    Texture[] skyTextures = { new Texture { name = "Sky0" }, new Texture { name = "Sky1" }, new Texture { name = "Sky2" }, new Texture { name = "Sky3" } };

    // Logs in through the program's start, which reads the map, then builds the map as the scene holds it.
    void Open(ToMapType toMapType, bool wait = true)
    {
        // Tests that must edit server.state before login call StartServer themselves, so Open
        // starts a server only when none is running.
        if (server == null)
            StartServer();
        Host.BuildScene();
        // Waits for the login answer, which shows as a non-zero uid.
        RunUntil(() => Global.userData.uid != 0);
        GameObject skyObject = new GameObject("Sky_Mod_001");
        // sky keeps the renderer's material so SkyBlendsToTheTextureSlotOfTheRotation can read the
        // textures put on it.
        sky = skyObject.AddComponent<MeshRenderer>().sharedMaterial = new Material();
        GameObject go = new GameObject("BigMap");
        // The object stays inactive while the component's fields are wired, so the component only
        // wakes at SetActive(true), with everything in place.
        go.SetActive(false);
        map = go.AddComponent<BigMapSlideControl>();
        map.bigMap = Child(go, "Map").transform;
        map.isLandRoot = Child(go, "Islands");
        map.shipPosition = Child(go, "ShipPosition");
        map.LuBiaoSAndSenceSRoot = Child(go, "Roads").AddComponent<LuBiaosRoot>();
        map.LuBiaoSAndSenceSRoot.LuBiaoS = new GameObject[14];
        // Fourteen slots and roads, one per island, matching the 14 islands the first test counts;
        // slot i holds the harbour that test reaches through GetChild(i).
        for (int i = 0; i < 14; i++)
        {
            Child(map.shipPosition, "Slot" + i);
            map.LuBiaoSAndSenceSRoot.LuBiaoS[i] = Child(map.LuBiaoSAndSenceSRoot.gameObject, "Road" + i);
        }
        // skyTextures is private, so Set writes it by reflection; four separately named textures
        // let the sky test tell the slots apart by identity.
        Set(map, "skyTextures", skyTextures);
        go.SetActive(true);
        Run(5);
        // InitIsland runs as a coroutine on the map, so it only moves on as frames are played.
        map.StartCoroutine(map.InitIsland(toMapType));
        // FailedBundleLoadIsRetried returns here so it can watch loading stall before its bundles
        // are present.
        if (!wait)
            return;
        RunUntil(() => map.isInitComplete);
        // The map snaps to its first island on its own, as it does while the game is still loading.
        Run(60);
    }

    /// <summary>
    /// The rotation expected for an island, equal to (island − 1) / 13 × 0.34710562 + 0.015: island
    /// 1 gives 0.015, island 2 about 0.0417, and each further island adds about 0.0267.
    /// </summary>
    static float At(int island) { return island / 13f * 0.34710562f - 0.34710562f / 13f + 0.015f; }

    /// <summary>
    /// Islands sit under isLandRoot, each named by its number, so island 3 is the child named 3.
    /// </summary>
    GameObject Island(int island) { return map.isLandRoot.transform.Find(island.ToString()).gameObject; }

    /// <summary>
    /// Holds mouse button 0 with Mouse Y at mouseY for the given frames, so a large value over few
    /// frames is a flick and a small one over many is a slow drag. The axis is then zeroed and 60
    /// frames let the map settle, with the button still held when release is false.
    /// </summary>
    void Drag(float mouseY, int frames, bool release = true)
    {
        Input.mouseButtons[0] = true;
        Input.axes["Mouse Y"] = mouseY;
        Run(frames);
        Input.axes["Mouse Y"] = 0;
        Input.mouseButtons[0] = !release;
        Run(60);
    }

    [Fact]
    public void IslandsLoadAndTheHarboursFollowTheCurrentIsland()
    {
        StartServer();
        // islands[1] gets level 3, which the harbour under Slot1 is expected to show as Ship3
        // instead of Ship1.
        server.state["player"]["map"]["islands"][1]["level"] = 3;
        Open(ToMapType.Normal);
        Assert.Equal(14, map.isLandRoot.transform.childCount);
        Assert.Null(Island(3).GetComponent<FindNewIslandLock>());
        Assert.NotNull(Island(4).GetComponent<FindNewIslandLock>());
        Assert.True(map.LuBiaoSAndSenceSRoot.LuBiaoS[1].activeSelf);
        Assert.False(map.LuBiaoSAndSenceSRoot.LuBiaoS[2].activeSelf);
        Assert.False(UICloud.instance.ShowLoading);
        Assert.Equal(120, MapFishCount.instance.fishNumPerDay);

        // With this state the map is expected to open on island 2.
        Assert.Equal(2, map.GetIsland_For_IntoMap());
        map.MoveToIsLand(map.GetIsland_For_IntoMap());
        Assert.Equal(At(2), map.Rotation, 5);
        Transform harbour = map.shipPosition.transform.GetChild(1).GetChild(0);
        Assert.True(harbour.Find("Ship3").gameObject.activeSelf);
        Assert.False(harbour.Find("Ship1").gameObject.activeSelf);
        Assert.Equal(1, map.shipPosition.transform.GetChild(2).childCount);
        Assert.Equal(0, map.shipPosition.transform.GetChild(3).childCount);

        map.MoveToIsLand(4);
        Assert.Equal("Anna", Island(4).transform.GetChild(0).Find("FriendForMap(Clone)/Head0/Name").GetComponent<UnityEngine.UI.Text>().text);
        // After the move to island 4 and with money at zero, the normal entry island is expected
        // to be 3, while FindNewIsland still gives 2.
        Global.userData.money = 0;
        Assert.Equal(3, map.GetIsland_For_IntoMap());
        Assert.Equal(2, map.GetIsland_For_IntoMap(ToMapType.FindNewIsland));
    }

    [Fact]
    public void DragSnapsToAnIslandAndAFlickJumpsClampedAtTheEnds()
    {
        Open(ToMapType.Normal);
        map.MoveToIsLand(2);
        // A negative Mouse Y turns the rotation up. After release it is expected to rest exactly
        // on some island's At value, not where the drag left it.
        Drag(-1, 40);
        Assert.True(map.Rotation > At(2));
        Assert.Equal(At(map.CurrentIslandNum), map.Rotation, 5);

        int from = map.CurrentIslandNum;
        // A three-frame flick of −10 is expected to carry the map two to four islands on from
        // where it stood.
        Drag(-10, 3);
        Assert.InRange(map.CurrentIslandNum, from + 2, from + 4);
        Assert.Equal(At(map.CurrentIslandNum), map.Rotation, 5);

        // Two flicks the other way from island 2 must stop at island 1, the low end of the range.
        map.MoveToIsLand(2);
        Drag(10, 3);
        Drag(10, 3);
        Assert.Equal(1, map.CurrentIslandNum);
        Assert.Equal(At(1), map.Rotation, 5);
    }

    [Fact]
    public void TouchDragsTheMapOnAndroid()
    {
        // The test feeds the movement through the Mouse Y axis while a moved touch is present.
        Application.platform = RuntimePlatform.Android;
        Open(ToMapType.Normal);
        map.MoveToIsLand(2);
        Input.touches.Add(new Touch { phase = TouchPhase.Moved });
        Input.axes["Mouse Y"] = -10;
        Run(10);
        Assert.True(map.Rotation > At(2));
        // Once the touch is gone, 60 frames are expected to snap the map onto an island beyond 2.
        Input.touches.Clear();
        Run(60);
        Assert.True(map.CurrentIslandNum > 2);
        Assert.Equal(At(map.CurrentIslandNum), map.Rotation, 5);
    }

    [Fact]
    public void SkyBlendsToTheTextureSlotOfTheRotation()
    {
        Open(ToMapType.Normal);
        // Island 5 is expected to show skyTextures[1] as the main texture after 20 frames.
        map.MoveToIsLand(5);
        Run(20);
        Assert.Same(skyTextures[1], sky.GetTexture("_MainTex"));
        // Moving to island 9 puts skyTextures[2] on _EffectTex first, while _MainTex still holds
        // [1]. Ten frames later [2] is the main texture, so the change happens in two steps.
        map.MoveToIsLand(9);
        Run(10);
        Assert.Same(skyTextures[2], sky.GetTexture("_EffectTex"));
        Assert.Same(skyTextures[1], sky.GetTexture("_MainTex"));
        Run(10);
        Assert.Same(skyTextures[2], sky.GetTexture("_MainTex"));
    }

    [Fact]
    public void SlowMovesLockInputUntilTheyArrive()
    {
        Open(ToMapType.Normal);
        map.MoveToIsLand(1);
        // The game holds the map still while it moves it itself.
        map.canMove = false;
        // During the slow move, Global.locked is expected to be set at frame 50 and cleared by
        // frame 80, when the map is on island 3.
        map.StartCoroutine(map.MoveToIsLandSlowly(3));
        Run(50);
        Assert.True(Global.locked);
        Run(30);
        Assert.False(Global.locked);
        Assert.Equal(At(3), map.Rotation, 5);
        // With a second argument of 0, the move back to island 1 is expected to end within 52
        // frames with Global.locked not set.
        map.StartCoroutine(map.MoveToIsLandSlowly(1, 0));
        Run(52);
        Assert.False(Global.locked);
        Assert.Equal(At(1), map.Rotation, 5);
    }

    // Every unlocked island comes from its own bundle; the rest are locked.
    [Fact]
    public void SixUnlockedIslandsLoadFromTheirBundles()
    {
        StartServer();
        server.state["player"]["map"]["unlocked"] = 6;
        Open(ToMapType.Normal);
        for (int island = 1; island <= 6; island++)
            Assert.Null(Island(island).GetComponent<FindNewIslandLock>());
        Assert.NotNull(Island(7).GetComponent<FindNewIslandLock>());
    }

    [Fact]
    public void FindNewIslandRevealsTheNewIslandAlongItsRoad()
    {
        StartServer();
        // The appended island entry carries a friend, Dan, whose head the last step looks for on
        // island 5.
        server.state["player"]["map"]["islands"].Add(LitJson.JsonMapper.ToObject("{\"friends\": [{\"name\": \"Dan\"}]}"));
        Open(ToMapType.FindNewIsland);
        // The cover is a LockIsland3D clone placed directly under isLandRoot, while island 3 and
        // LuBiaoS[2] start hidden.
        GameObject cover = map.isLandRoot.transform.Find("LockIsland3D(Clone)").gameObject;
        Assert.False(Island(3).activeSelf);
        Assert.False(map.LuBiaoSAndSenceSRoot.LuBiaoS[2].activeSelf);
        map.MoveToIsLand(map.GetIsland_For_IntoMap(ToMapType.FindNewIsland));
        map.canMove = false;
        map.StartCoroutine(map.FindNewIslandBuildRoad());
        // After 110 frames the road shows, and the cover's Lock child is hidden but the cover is
        // still up. 150 frames more show island 3, hide the cover and leave the map on island 3.
        Run(110);
        Assert.True(map.LuBiaoSAndSenceSRoot.LuBiaoS[2].activeSelf);
        Assert.False(cover.transform.Find("Lock").gameObject.activeSelf);
        Assert.True(cover.activeSelf);
        Run(150);
        Assert.True(Island(3).activeSelf);
        Assert.False(cover.activeSelf);
        Assert.Equal(At(3), map.Rotation, 5);

        // The cover stays under the islands' root; friends' heads still go to their own island.
        map.canMove = true;
        map.MoveToIsLand(5);
        Assert.Equal("Dan", Island(5).transform.GetChild(0).Find("FriendForMap(Clone)/Head0/Name").GetComponent<UnityEngine.UI.Text>().text);
    }

    [Fact]
    public void FailedBundleLoadIsRetried()
    {
        // root is saved so the finally block can put it back for the other tests even when an
        // assertion fails.
        string root = AssetBundleManager.root;
        // A fresh temp folder for each run, holding only the bundles the test copies in.
        string bundles = Path.Combine(Path.GetTempPath(), "bundles" + System.Guid.NewGuid());
        try
        {
            AssetBundleManager.root = bundles;
            // Only island1 is present at first, so loading is expected to stall rather than
            // finish.
            Copy(root, bundles, "island1");
            Open(ToMapType.Normal, false);
            Run(50);
            Assert.False(map.isInitComplete);
            // Once island2 and island3 appear, init is expected to finish without being started
            // again, which shows the missing loads are retried.
            Copy(root, bundles, "island2");
            Copy(root, bundles, "island3");
            RunUntil(() => map.isInitComplete);
            Assert.Null(Island(2).GetComponent<FindNewIslandLock>());
        }
        finally
        {
            AssetBundleManager.root = root;
            Directory.Delete(bundles, true);
        }
    }

    /// <summary>
    /// A bundle here is a folder holding its Island.json; only that file is copied, into a folder
    /// of the same name.
    /// </summary>
    static void Copy(string from, string to, string bundle)
    {
        Directory.CreateDirectory(Path.Combine(to, bundle));
        File.Copy(Path.Combine(from, bundle, "Island.json"), Path.Combine(to, bundle, "Island.json"));
    }
}
