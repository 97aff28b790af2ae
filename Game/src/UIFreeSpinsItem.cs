/*
 * Shows one friend row: Init binds a FreeSpinsData whose get and send flags choose whether the Get
 * button, the Send button, or the hook and plug are shown. The data's OnGetSpins and OnSendSpins
 * callbacks point at this row so a change to the data can refresh it. Button listeners are added
 * on enable and removed on disable, which fits rows being reused from a pool.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIFreeSpinsItem : FreeSpinsBase
{
    public Text Name;
    public Button Get;
    public Button Send;
    public GameObject Hook;
    public GameObject socket;
    public GameObject plug;

    private FreeSpinsData data;
    public FreeSpinsData Data
    {
        get
        {
            return data;
        }
        set
        {
            data = value;
            Name.text = Data.name;
            // The head image is "head/" plus cur_pic when cur_pic is positive, for example 7 gives
            // "head/7"; otherwise it is fbpic. It is broadcast to child components' updateData.
            gameObject.BroadcastMessage("updateData", Utils.Hash("head", data.cur_pic > 0 ? ("head/" + data.cur_pic) : data.fbpic));
        }
    }

    public override void UpdateState(SpinsChangeType type)
    {
        // After a Get the row offers Send if it can still send; after a Send it offers Get if it
        // can still collect. Any other case shows the hook and plug.
        HideAllWidget();
        switch (type)
        {
            case SpinsChangeType.Get:
                Data.isGot = true;
                if (CanSend)
                {
                    Send.gameObject.SetActive(true);
                }
                else
                {
                    Hook.SetActive(true);
                    plug.SetActive(true);
                }
                break;
            case SpinsChangeType.Send:
                if (CanGet)
                {
                    Get.gameObject.SetActive(true);
                }
                else
                {
                    Hook.SetActive(true);
                    plug.SetActive(true);
                    break;
                }
                break;
            default:
                Hook.SetActive(true);
                plug.SetActive(true);
                break;
        }
    }
    public override void Init(object data)
    {
        Data = data as FreeSpinsData;
        // Plain assignment replaces any handlers left on this data by a row that showed it before.
        Data.OnGetSpins = HandleOnGetSpins;
        Data.OnSendSpins = HandleOnSendSpins;
        InitWidget();
    }

    public override bool CanGet
    {
        get
        {
            return Data.get == 1;
        }
    }

    public override bool CanSend
    {
        get
        {
            return Data.send == 1;
        }
    }

    public override int Puid
    {
        get
        {
            return Data.uid;
        }
    }

    void OnEnable()
    {
        // Listeners are added before the null check, so a pooled row that has no data yet still
        // responds once Init runs.
        Get.onClick.AddListener(GetSpins);
        Send.onClick.AddListener(SendSpins);
        if (data == null)
        {
            return;
        }
        InitWidget();
        if (Data != null)
        {
            // Handlers removed in OnDisable are put back on re-enable only if the slot is still
            // empty.
            if (Data.OnGetSpins == null)
            {
                Data.OnGetSpins = HandleOnGetSpins;
            }
            if (Data.OnSendSpins == null)
            {
                Data.OnSendSpins = HandleOnSendSpins;
            }
        }
    }
    void OnDisable()
    {
        Get.onClick.RemoveAllListeners();
        Send.onClick.RemoveAllListeners();
        HideAllWidget();
        if (Data != null)
        {
            Data.OnGetSpins -= HandleOnGetSpins;
            Data.OnSendSpins -= HandleOnSendSpins;
        }
    }
    void HideAllWidget()
    {
        Get.gameObject.SetActive(false);
        Send.gameObject.SetActive(false);
        Hook.SetActive(false);
        socket.SetActive(false);
        plug.SetActive(false);
    }
    void InitWidget()
    {
        HideAllWidget();
        // Get takes priority when both get and send are 1.
        if (CanGet)
        {
            Get.gameObject.SetActive(true);
            socket.SetActive(true);
        }
        else if (CanSend)
        {
            Send.gameObject.SetActive(true);
            socket.SetActive(true);
        }
        else
        {
            Hook.SetActive(true);
            plug.SetActive(true);
        }
    }

    void HandleOnSendSpins()
    {
        UpdateState(SpinsChangeType.Send);
    }
    void HandleOnGetSpins()
    {
        UpdateState(SpinsChangeType.Get);
    }
}
