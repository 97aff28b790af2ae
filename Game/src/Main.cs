/*
 * Starts the game as a coroutine. It prepares the effects and the camera, posts the login request
 * and waits for its answer. On success it copies the answer into Global, MapModel and Pet.datas,
 * then initializes the free-spin and wheel features in turn and starts a socket heartbeat. A
 * nonzero ret stops the startup after reporting a bad network. For as long as the object lives, it
 * also copies the energy carried by AddEnergy events into the wheel data.
 */
using System.Collections;
using LitJson;
using UnityEngine;

/// <summary>
/// The start: the object of the first scene that logs in and sets the game's parts going.
/// </summary>
public class Main : MonoBehaviour
{
    void Awake()
    {
        // The listener is paired with the removal in OnDestroy, so a destroyed Main is no longer
        // called by EventCenter.
        EventCenter.AddListener("AddEnergy", OnAddEnergy);
    }

    void OnDestroy()
    {
        EventCenter.RemoveListener("AddEnergy", OnAddEnergy);
    }

    IEnumerator Start()
    {
        FindObjectOfType<Effects>().Initialize();
        yield return CameraMoveEffect.Init();
        HTTPOperation login = HTTP.Submit("user/login", null);
        yield return login;
        JsonData json = login.GetJsonData();
        // A missing ret reads as 0 through GetInt's default, which counts as success here.
        if (JsonUtils.GetInt(json, "ret") != 0)
        {
            NetUtils.BadNetwork();
            yield break;
        }
        OnLogin(json);
        ExceedFriend.AddListener();
        // Each initialization is awaited in turn, so the heartbeat starts only after both have
        // finished.
        yield return UIFreeSpins.Initialize();
        yield return WheelSurprise.Initialize();
        WebScoketClient client = new WebScoketClient();
        CoroutineProxy.Start(client.Heartbeat());
    }

    static void OnLogin(JsonData json)
    {
        Global.userData.uid = JsonUtils.GetLong(json, "uid");
        Global.userData.mtkey = JsonUtils.GetString(json, "mtkey", string.Empty);
        Global.userData.socketUrl = JsonUtils.GetString(json, "socketUrl", string.Empty);
        // Both money and __money start from the same login value.
        Global.userData.money = Global.userData.__money = JsonUtils.GetLong(json, "money");
        Global.wheelData.energy = JsonUtils.GetInt(json, "tili");
        Global.wheelData.maxTili = JsonUtils.GetInt(json, "maxTili");
        Global.islandData.islandId = JsonUtils.GetInt(json, "islandId");
        // Only the value 1 marks a guest. A value of 0 or 2, or a missing key, does not.
        Global.isGuest = JsonUtils.GetInt(json, "isGuest") == 1;
        Global.islandData.ParseBuildings(JsonUtils.GetJson(json, "planet"));
        MapModel.Instance = new MapModel(JsonUtils.GetJson(json, "map"));
        foreach (JsonData item in JsonUtils.GetArray(json, "pets"))
        {
            Pet pet = new Pet();
            pet.id = JsonUtils.GetInt(item, "id");
            pet.UpdateMpAndTime(item);
            // Pets are keyed by id, so a repeated id in the list replaces the earlier pet.
            Pet.datas[pet.id] = pet;
        }
        Debug.Log("Logged in as " + Global.userData.uid);
    }

    // The wheel's energy follows what a screen collected.
    void OnAddEnergy(object args)
    {
        // args must be a Hashtable whose "energy" entry is a boxed int. A boxed long or any other
        // type throws an InvalidCastException in this handler.
        Global.wheelData.energy = (int)((Hashtable)args)["energy"];
    }
}
