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
            mInstance = Instantiate(Resources.Load<GameObject>("Prefabs/UI/UIQuit")).GetComponent<UIQuit>();
            if (Global.canvas != null)
                mInstance.transform.SetParent(Global.canvas.transform, false);
        }
        CoroutineProxy.Start(mInstance.popUp.Show());
    }
}
