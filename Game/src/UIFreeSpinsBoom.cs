/*
 * Drives the bonus row: Init records whether the bonus can be collected, and a coroutine started
 * on enable waits for Init before showing either the collect button with its socket or the hook
 * and plug.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UIFreeSpinsBoom : FreeSpinsBase
{
    private bool isInited;
    private bool canGet;
    private Button btnGet;
    public GameObject Get;
    public GameObject Hook;
    public GameObject socket;
    public GameObject plug;

    Button BtnGet
    {
        get
        {
            if (btnGet == null)
            {
                btnGet = Get.GetComponent<Button>();
            }
            return btnGet;
        }
    }

    public override bool CanGet
    {
        get
        {
            return canGet;
        }
    }

    public override bool CanSend
    {
        get
        {
            return false;
        }
    }

    public override int Puid
    {
        get
        {
            // Id 0 marks the bonus row in server requests and in UIFreeSpins.
            return 0;
        }
    }

    public override void UpdateState(SpinsChangeType type)
    {
        // Only a Get changes this row; it switches to the collected look and clears canGet so the
        // bonus can't be collected again.
        if (type == SpinsChangeType.Get)
        {
            Get.SetActive(false);
            Hook.SetActive(true);
            canGet = false;
            socket.SetActive(false);
            plug.SetActive(true);
        }
    }

    public override void Init(object data)
    {
        // UIFreeSpins passes itself when the bonus is collectible and null when it is not.
        canGet = data != null;
        isInited = true;
    }

    void OnEnable()
    {
        StartCoroutine(InitWidget());
    }

    /// <summary>
    /// Listeners are cleared here because OnEnable adds one on every activation, and the next
    /// activation waits for a fresh Init.
    /// </summary>
    void OnDisable()
    {
        isInited = false;
        BtnGet.onClick.RemoveAllListeners();
        Get.SetActive(false);
        Hook.SetActive(false);
    }

    IEnumerator InitWidget()
    {
        while (!isInited)
        {
            yield return 0;
        }
        if (CanGet)
        {
            Get.SetActive(true);
            BtnGet.onClick.AddListener(GetSpins);
            socket.SetActive(true);
        }
        else
        {
            Hook.SetActive(true);
            plug.SetActive(true);
        }
    }
}
