using UnityEngine;

/// <summary>
/// The quit dialog; forced open when the server asks the player to leave.
/// </summary>
public class UIQuit : MonoBehaviour
{
    static UIQuit mInstance;
    public Popup popUp;

    public static void ShowForce()
    {
        if (mInstance == null)
        {
            mInstance = Utils.LoadUI<UIQuit>("Prefabs/UI/UIQuit");
        }
        CoroutineProxy.Start(mInstance.popUp.Show());
    }
}
