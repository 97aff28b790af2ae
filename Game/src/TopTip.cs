using UnityEngine;

/// <summary>
/// A short message at the top of the screen that hides itself after a while.
/// </summary>
public class TopTip : TimedMessage
{
    static TopTip mInstance;

    public static TopTip Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = Utils.LoadUI<TopTip>("Prefabs/UI/TopTip");
            }
            return mInstance;
        }
    }

    public static void Show(string message)
    {
        Instance.ShowMessage(message);
    }
}
