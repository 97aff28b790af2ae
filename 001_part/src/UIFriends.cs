using UnityEngine;

/// <summary>
/// The friends screen, where a player invites friends or connects an account.
/// </summary>
public class UIFriends : MonoBehaviour
{
    static UIFriends mInstance;
    public Popup popUp;

    public static void Show()
    {
        if (mInstance == null)
        {
            mInstance = Instantiate(Resources.Load<GameObject>("Prefabs/UI/UIFriends")).GetComponent<UIFriends>();
            if (Global.canvas != null)
                mInstance.transform.SetParent(Global.canvas.transform, false);
        }
        CoroutineProxy.Start(mInstance.popUp.Show());
    }
}
