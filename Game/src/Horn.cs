using UnityEngine;

/// <summary>
/// The server's announcement, scrolling across the top of the screen for a while.
/// </summary>
public class Horn : TimedMessage
{
    static Horn mInstance;

    public static bool visible { get { return mInstance != null && mInstance.gameObject.activeSelf; } }

    public static void Show(string message)
    {
        if (mInstance == null)
        {
            mInstance = Utils.LoadUI<Horn>("Prefabs/UI/Horn");
        }
        mInstance.ShowMessage(message);
    }
}
