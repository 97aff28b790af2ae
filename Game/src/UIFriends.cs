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
            mInstance = Utils.LoadUI<UIFriends>("Prefabs/UI/UIFriends");
        }
        CoroutineProxy.Start(mInstance.popUp.Show());
    }
}
