/*
 * Shows a panel listing friends' free-spin rows from FreeSpinsModel in a VirtualList, with an
 * extra bonus row (Boom) in front at list index 0. The player can collect or send spins one row at
 * a time, or all at once, through the userfriend/get/ and userfriend/send/ endpoints. Initialize
 * must finish before Show for non-guests, because Show uses mInstance without a null check; guests
 * are sent to the friends panel instead. The puid field carries the ids of a send request into its
 * dialog callback. isSendComplete lets DisposeAll wait for a send to finish, and isBeyond passes a
 * partial collect result from GetAll to UpdateTili. Hide drops model.datas, so the next ShowList
 * requests the list again.
 */
using LitJson;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIFreeSpins : MonoBehaviour
{
    private static UIFreeSpins mInstance = null;
    private GameObject itemPrefab;
    private ObjectPool itemPool;
    /// <summary>
    /// Awake assigns a fresh instance here, replacing any one the model getter created earlier.
    /// </summary>
    private static FreeSpinsModel mModel;
    private GameObject boom;
    private GameObject invitePrefab;

    private GameObject ItemPrefab
    {
        get
        {
            if (itemPrefab == null)
            {
                itemPrefab = Resources.Load<GameObject>("Prefabs/UI/UI_FreeSpins_Item");
            }
            return itemPrefab;
        }
    }
    private ObjectPool ItemPool
    {
        get
        {
            if (itemPool == null)
            {
                // Built on first use, so the row prefab is only loaded when the first row is
                // requested.
                itemPool = new ObjectPool(ItemPrefab, 20, false, 5);
            }
            return itemPool;
        }
    }
    private GameObject Boom
    {
        get
        {
            if (boom == null)
            {
                boom = Resources.Load<GameObject>("Prefabs/UI/UI_FreeSpins_Boom");
                // The loaded prefab reference is replaced by a single instance, which stays hidden
                // until the list first asks for the bonus row and is reused after that.
                boom = Instantiate(boom);
                boom.SetActive(false);
            }
            return boom;
        }
    }
    public static FreeSpinsModel model
    {
        get
        {
            return mModel == null ? (mModel = new FreeSpinsModel()) : mModel;
        }
    }

    public VirtualList virtualList;
    public Button disposeAll;
    public Transform list;
    public Text tili;
    public GameObject loading;
    public Popup popUp;

    private IFreeSpinsItem[] items;

    /// <summary>
    /// Set by OnSendAllSpinsCallback or RequestSendAll when a send-all ends, whether it worked or
    /// not; DisposeAll polls it.
    /// </summary>
    private bool isSendComplete;
    /// <summary>
    /// Comma-separated uids of the latest send request; SendAll and HandleSendBtnClick overwrite it
    /// before opening the dialog.
    /// </summary>
    private string puid = string.Empty;
    /// <summary>
    /// True when the server collected fewer entries than GetAll asked for; UpdateTili then shows
    /// the max popup instead of "+N" and clears it.
    /// </summary>
    private bool isBeyond;

    public static void Show()
    {
        if (Global.isGuest)
        {
            // Guests get no collectible count, and the notice badge is refreshed before the
            // friends panel opens.
            model.canGetCount = 0;
            EventCenter.Invoke("UpdateNoticeNum");
            UIFriends.Show();
        }
        else
        {
            mInstance.ShowPanel();
        }
    }

    public static void Hide()
    {
        if (mInstance != null)
        {
            CoroutineProxy.Start(mInstance.HidePanel());
        }
    }

    public static IEnumerator Initialize()
    {
        if (mInstance == null && !Global.isGuest)
        {
            var request = Resources.LoadAsync<GameObject>("Prefabs/UI/UI_FreeSpins");
            yield return request;

            mInstance = (Instantiate(request.asset) as GameObject).GetComponent<UIFreeSpins>();
            mInstance.name = "UI_FreeSpins";
        }
    }

    void Awake()
    {
        // The Popup is expected on the first child of the panel root.
        popUp = transform.GetChild(0).GetComponent<Popup>();
        popUp.hideScale = new Vector3(0.65f, 0.65f, 1.0f);
        mModel = new FreeSpinsModel();

        // VirtualList calls these to build and recycle rows as they come into and leave view.
        virtualList.requestItem = RequestItem;
        virtualList.releaseItem = ReleaseItem;

        var close = transform.Find("Container/Head/Close").GetComponent<Button>();
        close.onClick.AddListener(Hide);
        disposeAll.onClick.AddListener(OnBtnAllClick);
    }

    Transform RequestItem(int index)
    {
        // List index 0 is the bonus row, so shifting by one maps list index n to datas[n-1]; for
        // example, list index 3 shows datas[2].
        index--;
        if (index == -1)
        {
            Boom.SetActive(true);
            var boom = Boom.GetComponent<IFreeSpinsItem>();
            // The bonus row only checks whether its data is non-null, so passing this marks it
            // collectible and null marks it not.
            boom.Init(model.canGetBoom ? this : null);
            // Handlers are added each time a row is requested and removed in ReleaseItem, so a row
            // holds one subscription while it is visible.
            boom.GetBtnClick += HandleGetBtnClick;
            return Boom.transform;
        }
        if (index > model.datas.Length)
        {
            return null;
        }
        var item = ItemPool.Retrive();
        var info = item.GetComponent<IFreeSpinsItem>();
        info.Init(model.datas[index]);
        info.GetBtnClick += HandleGetBtnClick;
        info.SendBtnClick += HandleSendBtnClick;
        return item.transform;
    }

    void ReleaseItem(Transform item, int index)
    {
        // Pooled rows are recognised by "Item" in their name and the bonus row by "Boom"; the
        // bonus row is only unsubscribed, never pooled.
        if (item.name.Contains("Item"))
        {
            ItemPool.Recycle(item.gameObject);
            item.GetComponent<IFreeSpinsItem>().GetBtnClick -= HandleGetBtnClick;
            item.GetComponent<IFreeSpinsItem>().SendBtnClick -= HandleSendBtnClick;
        }
        if (item.name.Contains("Boom"))
        {
            item.GetComponent<IFreeSpinsItem>().GetBtnClick -= HandleGetBtnClick;
        }
    }

    void ShowPanel()
    {
        UpdateTili();
        StartCoroutine(ShowList());
    }

    IEnumerator ShowList()
    {
        if (model.datas == null)
        {
            // The request is started without waiting, so it runs during the popup animation; the
            // requesting loop below waits for it to finish.
            StartCoroutine(model.ReqeustData());
        }
        var info = new BackInfo(name);
        // Hide is given as the close action of the announced window.
        info.close = Hide;
        EventCenter.Invoke("WindowChange", info);
        yield return popUp.Show(false);

        if (model.requesting)
        {
            loading.SetActive(true);
            while (model.requesting)
            {
                yield return 0;
            }
            loading.SetActive(false);
        }

        if (model.datas != null)
        {
            disposeAll.gameObject.SetActive(true);

            // The extra item is the bonus row in front of the data rows.
            virtualList.itemCount = model.datas.Length + 1;
            virtualList.deactiveRelease = model.datas.Length > 40;
        }
        else if (popUp.gameObject.activeSelf)
        {
            NetUtils.BadNetwork();
        }
        UpdateTili();
    }

    IEnumerator HidePanel()
    {
        var info = new BackInfo(name);
        EventCenter.Invoke("CloseWindow", info);
        yield return popUp.Hide(false);
        disposeAll.gameObject.SetActive(false);
        Boom.SetActive(false);
        loading.SetActive(false);

        // Counters and the badge are refreshed before the data is dropped, and the cleared datas
        // makes the next ShowList request again.
        model.UpdateGetNum();
        EventCenter.Invoke("UpdateNoticeNum");

        model.datas = null;
        virtualList.ClearList();
    }

    void OnBtnAllClick()
    {
        StartCoroutine(DisposeAll());
    }

    IEnumerator DisposeAll()
    {
        // Sends first if any row can still be sent and waits for that to end, then collects unless
        // energy is full or the collect limit is reached. If nothing was sent, those limit checks
        // end silently; after a send the max popup or the limit tip explains why collecting was
        // skipped.
        isSendComplete = false;
        bool canSend = CanSend();
        if (canSend)
        {
            SendAll();
            while (!isSendComplete)
            {
                yield return null;
            }
        }
        if (Global.wheelData.energy >= Global.wheelData.maxTili)
        {
            if (canSend)
            {
                UIFreeSpinsMax.Show();
                yield break;
            }
            yield break;
        }
        else if (model.haveGot >= model.maxTiliCanGet)
        {
            if (canSend)
            {
                TopTip.Show(string.Format(Language.GetText("UI.FreeSpins.GetLimit"), model.maxTiliCanGet));
                yield break;
            }
            yield break;
        }
        yield return GetAll();
    }

    IEnumerator GetAll()
    {
        // Builds the uid list of rows with get == 1, plus 0 for the bonus row; for example, rows
        // 12 and 34 plus the bonus give "12,34,0" with askCount 3.
        int askCount = 0;
        string puid = null;
        foreach (var info in model.datas)
        {
            if (info.get == 1)
            {
                if (string.IsNullOrEmpty(puid))
                {
                    puid = info.uid.ToString();
                }
                else
                {
                    puid = string.Format("{0},{1}", puid, info.uid.ToString());
                }
                askCount++;
            }
        }
        if (model.canGetBoom)
        {
            if (string.IsNullOrEmpty(puid))
            {
                puid = "0";
            }
            else
            {
                puid = string.Format("{0},{1}", puid, 0);
            }
            askCount++;
        }
        // An empty list means there was nothing to collect.
        if (string.IsNullOrEmpty(puid))
        {
            TopTip.Show(Language.GetText("UI.FreeSpins.CanNotGet"));
            yield break;
        }
        WWWForm form = new WWWForm();
        form.AddField("puid", puid);
        loading.SetActive(true);
        var http = HTTP.Submit("userfriend/get/", form);
        yield return http;
        loading.SetActive(false);

        JsonData json = http.GetJsonData();
        if (JsonUtils.GetInt(json, "ret") != 0)
        {
            if (popUp.gameObject.activeInHierarchy)
            {
                NetUtils.BadNetwork();
            }
            yield break;
        }
        string succStr = JsonUtils.GetString(json, "succ");
        if (string.IsNullOrEmpty(succStr))
        {
            yield break;
        }
        // The reply's succ field lists the collected ids separated by commas; an entry that fails
        // to parse is logged and skipped.
        var succ = succStr.Split(',');
        int count = succ.Length;
        List<int> succList = new List<int>();
        for (int i = 0; i < count; i++)
        {
            try
            {
                succList.Add(Convert.ToInt32(succ[i]));
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
        }
        // This must be set before UpdateTili below, which reads it to choose between the max popup
        // and the "+N" popup.
        isBeyond = succList.Count < askCount;

        // The bonus id 0 is counted through Collected the same way as friend ids.
        succList.ForEach(model.Collected);
        UpdateTili(JsonUtils.GetInt(json, "tili"));
        // datas may be null if the panel was closed while the request was running, since HidePanel
        // clears it.
        if (model.datas != null)
        foreach (var info in model.datas)
        {
            if (succList.Contains(info.uid))
            {
                info.get = 0;
            }
        }
        // Id 0 in the reply means the bonus was collected, so the bonus row switches to its
        // collected state.
        if (succList.Contains(0))
        {
            Boom.GetComponent<IFreeSpinsItem>().UpdateState(SpinsChangeType.Get);
        }
    }

    /// <summary>
    /// Returns true when at least one row has send == 1, and false for null data or when no row
    /// does.
    /// </summary>
    bool CanSend()
    {
        if (model.datas == null)
        {
            return false;
        }
        int i = 0;
        for (; i < model.datas.Length; i++)
        {
            if (model.datas[i].send == 1)
            {
                break;
            }
        }
        if (i == model.datas.Length)
        {
            return false;
        }
        return true;
    }

    void SendAll()
    {
        // Gathers server uids into puid and platform ids into list for every row with send == 1;
        // the callback later reads puid.
        puid = string.Empty;
        List<string> list = new List<string>();
        foreach (var info in model.datas)
        {
            if (info.send == 1)
            {
                if (string.IsNullOrEmpty(puid))
                {
                    puid = info.uid.ToString();
                }
                else
                {
                    puid = string.Format("{0},{1}", puid, info.uid.ToString());
                }
                list.Add(info.platformUid);
            }
        }
        FacebookDelegate.AppRequest(FBRequestType.SendSpins, list, OnSendAllSpinsCallback);
    }

    void OnSendAllSpinsCallback(string result, IEnumerable<string> to, string requestId)
    {
        // A non-empty result means the dialog went through, so the server is told; otherwise the
        // wait in DisposeAll is ended here.
        if (!string.IsNullOrEmpty(result) && !string.IsNullOrEmpty(puid))
        {
            StartCoroutine(RequestSendAll());
        }
        else
        {
            isSendComplete = true;
        }
    }

    IEnumerator RequestSendAll()
    {
        if (string.IsNullOrEmpty(puid))
        {
            yield break;
        }
        WWWForm form = new WWWForm();
        form.AddField("puid", puid);
        loading.SetActive(true);
        var http = HTTP.Submit("userfriend/send/", form);
        yield return http;
        loading.SetActive(false);
        // Set before the ret check so that DisposeAll stops waiting even when the server reports a
        // failure.
        isSendComplete = true;
        JsonData json = http.GetJsonData();
        if (JsonUtils.GetInt(json, "ret") != 0)
        {
            if (popUp.gameObject.activeInHierarchy)
            {
                NetUtils.BadNetwork();
            }
            yield break;
        }

        Fivethings.ChangeStatus("SendFreeSpins");

        // On success every row is marked as sent, not just the ones in puid, while the panel has them.
        if (model.datas != null)
        foreach (var info in model.datas)
        {
            info.send = 0;
        }
        TopTip.Show(Language.GetText("UI.FreeSpins.SendSucc"));
    }

    void HandleSendBtnClick(int id)
    {
        puid = string.Empty;
        string platformId = string.Empty;
        // Finds the platform id for the clicked uid; if no row matches, no dialog is opened.
        foreach (var info in model.datas)
        {
            if (info.uid == id)
            {
                platformId = info.platformUid;
            }
        }
        if (!string.IsNullOrEmpty(platformId))
        {
            puid = id.ToString();
            FacebookDelegate.AppRequest(FBRequestType.SendSpins, new string[] { platformId }, OnSendSpinsCallback);
        }
    }

    void OnSendSpinsCallback(string result, IEnumerable<string> to, string requestId)
    {
        if (!string.IsNullOrEmpty(result) && !string.IsNullOrEmpty(puid))
        {
            WWWForm form = new WWWForm();
            form.AddField("puid", puid);
            var http = HTTP.Submit("userfriend/send/", form);
            // Parsing puid gives back the id that HandleSendBtnClick stored just before opening
            // the dialog.
            StartCoroutine(Interact(http, int.Parse(puid), SpinsChangeType.Send));
        }
    }

    void HandleGetBtnClick(int id)
    {
        WWWForm form = new WWWForm();
        // The bonus row reports id 0, so the same endpoint collects the bonus.
        form.AddField("puid", id);
        var http = HTTP.Submit("userfriend/get/", form);
        StartCoroutine(Interact(http, id, SpinsChangeType.Get));
    }
    /// <summary>
    /// Shared ending for a single get or send: it shows loading while waiting and the network
    /// message on failure if the panel is still open. On success it updates the matching row or the
    /// bonus row, and a Get also counts the collection and applies the returned energy.
    /// </summary>
    IEnumerator Interact(HTTPOperation http, int id, SpinsChangeType type)
    {
        loading.SetActive(true);
        yield return http;
        loading.SetActive(false);
        JsonData json = http.GetJsonData();
        if (JsonUtils.GetInt(json, "ret") != 0)
        {
            if (popUp.gameObject.activeInHierarchy)
            {
                NetUtils.BadNetwork();
            }
            yield break;
        }

        Fivethings.ChangeStatus("SendFreeSpins");

        // id 0 is the bonus row, which has no entry in model.datas. A closed panel has no list left.
        if (id != 0)
        {
            if (model.datas != null)
            foreach (var info in model.datas)
            {
                if (info.uid == id)
                {
                    switch (type)
                    {
                        case SpinsChangeType.Get:
                            info.get = 0;
                            break;
                        case SpinsChangeType.Send:
                            TopTip.Show(Language.GetText("UI.FreeSpins.SendSucc"));
                            info.send = 0;
                            break;
                    }
                    break;
                }
            }
        }
        else
        {
            Boom.GetComponent<IFreeSpinsItem>().UpdateState(type);
        }
        // Only collecting changes energy, so a send stops after updating the row.
        if (type == SpinsChangeType.Get)
        {
            model.Collected(id);
            UpdateTili(JsonUtils.GetInt(json, "tili"));
        }
    }

    /// <summary>
    /// Does nothing when the returned value equals the current energy. Otherwise it shows the max
    /// popup when isBeyond is set, or else the gain; for example, energy 20 and newTili 25 show
    /// "+5". It then broadcasts AddEnergy with the new total and refreshes the labels.
    /// </summary>
    public void UpdateTili(int newTili)
    {
        if (isBeyond && newTili != 50)
        {
            if (newTili == Global.wheelData.energy)
            {
                return;
            }
        }
        if (newTili == Global.wheelData.energy)
        {
            return;
        }

        if (isBeyond)
        {
            UIFreeSpinsMax.Show();
            isBeyond = false;
        }
        else
        {
            UIFreeSpinsAdd.Show(newTili - Global.wheelData.energy);
        }

        EventCenter.Invoke("AddEnergy", Utils.Hash("energy", newTili));
        UpdateTili();
    }

    public void UpdateTili()
    {
        tili.text = Global.wheelData.energy.ToString();
        // The collect-all button label shows collections made against the limit, for example
        // "3/10"; passing true finds the Text even when it is inactive.
        disposeAll.GetComponentInChildren<Text>(true).text = string.Format("{0}/{1}", model.haveGot, model.maxTiliCanGet);
    }

    public void InviteFriends()
    {
        // Hide only starts the closing coroutine, so the friends panel opens while this one is
        // still animating out.
        Hide();
        UIFriends.Show();
    }

}
